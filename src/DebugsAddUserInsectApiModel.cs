/*
 * Debug request naming an insect id, growth and sex to add; its reply body is empty and only the
 * inherited error block returns.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugsAddUserInsectApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/debugs/addUserInsect";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int insectId;
		public int growth;
		public int sex;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
