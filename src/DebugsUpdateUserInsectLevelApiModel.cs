/*
 * Debug request naming one user insect and a level to set; its reply body is empty, leaving only
 * the inherited error block.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsUpdateUserInsectLevelApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/updateUserInsectLevel";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int userInsectId;
		public int level;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
