/*
 * Receives the present with the given id; the reply returns the refreshed lists of presents and of
 * user items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserPresentsReceiveApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/userPresents/receive";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int userPresentId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public List<UserPresentModel> userPresents;
		public List<UserItemModel> userItems;
	}
}
