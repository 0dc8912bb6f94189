/*
 * Debug request with no parameters for json/debugs/resetMission; the reply body is empty, leaving
 * only the inherited error block.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsResetMissionInfoApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/resetMission";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
