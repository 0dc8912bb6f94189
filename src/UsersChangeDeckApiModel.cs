/*
 * Swaps a source user insect and a target user insect in the deck; the reply returns the updated
 * deck.
 */
using System;
using UnityEngine;

[Serializable]
public class UsersChangeDeckApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/users/changeDeck";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int srcUserInsectId;
		public int dstUserInsectId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public UserDeckModel userDeck;
	}
}
