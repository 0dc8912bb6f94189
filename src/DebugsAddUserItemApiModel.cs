/*
 * Debug request sending an item id and a count; its reply body is empty, so only the inherited
 * error block comes back.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsAddUserItemApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/addUserItem";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int itemId;
		public int num;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
