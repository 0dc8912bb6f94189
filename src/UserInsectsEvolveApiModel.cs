/*
 * Evolves the user insect with the given id; the reply returns the insect before and after,
 * whether it is new or got its imago, and the updated items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInsectsEvolveApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/userInsects/evolve";
	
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
		public bool isNew;
		public bool isGotImago;
		public List<UserItemModel> userItems;
		public UserInsectModel userInsect;
		public UserInsectModel beforeUserInsect;
	}
}
