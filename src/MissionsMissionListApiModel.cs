/*
 * Request with no parameters for json/missions/missionList; the reply carries the mission status,
 * the list of daily missions, and the rewards that can be exchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionsMissionListApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/missions/missionList";
	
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
		public UserMissionStatusModel userMissionStatus;
		public List<UserDailyMissionModel> userDailyMissions;
		public List<MissionRewardModel> missionRewards;
	}
}
