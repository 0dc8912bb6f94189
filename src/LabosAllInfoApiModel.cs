/*
 * Request with no parameters for json/labos/allInfo; the reply gathers the user, the labo status,
 * owned items, the insect-book flag, and the labo level table with its maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LabosAllInfoApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/labos/allInfo";
	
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
		public UserLaboStatusModel userLaboStatus;
		public List<UserItemModel> userItems;
		public bool isReleaseInsectBook;
		public int maxLaboLevel;
		public List<LaboLevelModel> laboLevels;
	}
}
