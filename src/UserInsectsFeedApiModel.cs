/*
 * Feeds one item to a user insect; the reply returns the insect before and after, the exp it
 * gained, and the remaining items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInsectsFeedApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/userInsects/feed";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int userInsectId;
		public int useItemId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public List<UserItemModel> userItems;
		public UserInsectModel userInsect;
		public UserInsectModel beforeUserInsect;
		public int addExp;
	}
}
