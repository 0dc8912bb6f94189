/*
 * Request with no parameters for json/quests/questList; the reply returns the list of quest maps
 * and the next map, with its level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuestsQuestListApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/quests/questList";
	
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
		public List<QuestMapModel> questMaps;
		public NextQuestMapModel nextQuestMap;
	}
}
