/*
 * Starts a quest on the map with the given id; the reply returns the user's deck, the map, its
 * spots, and whether it is day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuestsStartApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/quests/start";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int questMapId;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public UserDeckModel userDeck;
		public QuestMapModel questMap;
		public List<QuestMapSpotModel> questMapSpots;
		public bool isDay;
	}
}
