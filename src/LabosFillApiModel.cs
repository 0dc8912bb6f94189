/*
 * Request with no parameters for json/labos/fill; the reply reports level-up, book and review
 * flags along with the updated user, the labo status and any story scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LabosFillApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/labos/fill";
	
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
		public bool isLevelUp;
		public bool isReleaseInsectBook;
		public bool isReviewRequest;
		public UserModel user;
		public UserLaboStatusModel userLaboStatus;
		public List<StorySceneModel> storyScenes;
	}
}
