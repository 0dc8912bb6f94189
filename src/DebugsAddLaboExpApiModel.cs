/*
 * Debug request that sends an exp amount; its reply body is empty, so only the inherited error
 * block comes back.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsAddLaboExpApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/addLaboExp";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int exp;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
