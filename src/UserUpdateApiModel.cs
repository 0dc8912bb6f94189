/*
 * Sends a stage id and a score string; unlike the others, it names its reply field result.
 */
using UnityEngine;

public class UserUpdateApiModel : BaseApiModel
{
	public string url = "json/burger/update";
	
	//Apiに渡すパラメータ群.
	public class Parameter
	{
		//レベル.
		public int currentStageId;
		
		//スコア.
		public string scores;
	}
	
	//Apiの返答.
	public Response result = new Response();
	public class Response
	{
	}
}
