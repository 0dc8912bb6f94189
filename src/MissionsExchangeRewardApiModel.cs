/*
 * Sends a mission reward id to exchange at json/missions/exchangeReward; the reply returns the
 * updated mission status, a message to show, and the user's item list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionsExchangeRewardApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/missions/exchangeReward";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int missionRewardId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public UserMissionStatusModel userMissionStatus;
		public string receivedMessage;
		public List<UserItemModel> userItems;
	}
}
