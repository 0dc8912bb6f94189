/*
 * Debug request that sends a single level value; its reply body is empty, so only the inherited
 * error block comes back.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsUpdateLaboLevelApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/updateLaboLevel";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int level;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
