/*
 * Request with no parameters for json/users/allInfo. The reply gathers the user, deck, items and
 * presents, greet data, day and notice flags, store product ids, and the insect level tables. The
 * list and model fields have no initializers, so they are null on a fresh reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UsersAllInfoApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/users/allInfo";
	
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
		public UserModel user;
		public UserDeckModel userDeck;
		public List<UserItemModel> userItems;
		public List<UserPresentModel> userPresents;
		public int greetNum;
		public List<QuestGreetRewardModel> greetRewards;
		public bool isDay;
		public int noticeVersion;
		public bool isMissionNotice;
		public List<string> productIds;
		public string gachaProductId;
		public string staminaProductId;
		public List<InsectMaxLevelModel> insectMaxLevels;
		public List<InsectLevelModel> insectLevels;
	}
}
