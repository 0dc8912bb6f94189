/*
 * Greets another user on a given quest map at json/quests/greet; the reply returns the greet
 * reward, an item with its count.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestsGreetApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/quests/greet";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int targetUserId;
		public int questMapId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public QuestGreetRewardModel greetReward;
	}
}
