/*
 * Ends a quest by sending the hashes of caught insects and picked-up items; the reply returns the
 * insect count, the items gained from insects and drops, the exp earned, and any user met on the
 * way with that user's deck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuestsFinishApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/quests/finish";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public List<QuestResultHashModel> insectHashes;
		public List<QuestResultHashModel> itemHashes;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public int insectNum;
		public List<QuestResultItemModel> insectItems;
		public List<QuestResultItemModel> dropItems;
		public int exp;
		public UserModel encounteredUser;
		public UserDeckModel encounteredUserDeck;
	}
}
