/*
 * Request with no parameters whose reply lists the user's dictionary groups; that list has no
 * initializer, so a freshly built reply holds null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DictionariesAllInfoApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/dictionaries/allInfo";
	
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
		public List<UserDictionaryGroupModel> userDictionaryGroups;
	}
}
