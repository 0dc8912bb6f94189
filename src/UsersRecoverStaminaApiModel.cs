/*
 * Request with no parameters that restores stamina; the reply returns the updated user.
 */
using System;
using UnityEngine;

[Serializable]
public class UsersRecoverStaminaApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/users/recoverStamina";
	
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
	}
}
