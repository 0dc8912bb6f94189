/*
 * Debug request that sends a mission point amount; its reply body is empty, so only the inherited
 * error block comes back.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsAddMissionPointApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/addMissionPoint";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int point;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
