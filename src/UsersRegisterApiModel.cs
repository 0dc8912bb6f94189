/*
 * Registers a new user by name; the reply body is empty, so only the inherited error block reports
 * the outcome.
 */
using System;
using UnityEngine;

[Serializable]
public class UsersRegisterApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/users/register";
	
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
	}
}
