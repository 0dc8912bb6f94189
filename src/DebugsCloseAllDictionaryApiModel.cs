/*
 * Debug request with no parameters for closeAllDictionary; the reply body is empty, leaving only
 * the inherited error block.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsCloseAllDictionaryApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/closeAllDictionary";
	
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
