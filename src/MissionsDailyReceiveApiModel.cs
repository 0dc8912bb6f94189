/*
 * Sends a slot number to json/missions/dailyReceive; the reply returns the updated mission status
 * and the daily mission record for that slot.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionsDailyReceiveApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/missions/dailyReceive";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int slot;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public UserMissionStatusModel userMissionStatus;
		public UserDailyMissionModel userDailyMission;
	}
}
