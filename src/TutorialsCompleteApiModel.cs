/*
 * Finishes the tutorial by sending the chosen user name; the reply returns the updated user.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialsCompleteApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/tutorials/complete";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public string userName;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public UserModel user;
	}
}
