/*
 * Request with no parameters listing gachas; the reply also returns a product id, whether a movie
 * can be used, and the ticket count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GachasGachaListApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/gachas/gachaList";
	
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
		public List<GachaModel> gachas;
		public string productId;
		public bool canUseMovie;
		public int ticketNum;
	}
}
