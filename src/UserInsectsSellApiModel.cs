/*
 * Sells the user insect with the given id; the reply names the item received with its count, plus
 * the updated item list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInsectsSellApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/userInsects/sell";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int userInsectId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public InsectSellItemModel insectSellItem;
		public List<UserItemModel> userItems;
	}
}
