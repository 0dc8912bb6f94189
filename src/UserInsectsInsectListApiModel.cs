/*
 * Request with no parameters for json/userInsects/insectList; the reply lists every user insect it
 * returns, and the list is null on a fresh instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserInsectsInsectListApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/userInsects/insectList";
	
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
		public List<UserInsectModel> userInsects;
	}
}
