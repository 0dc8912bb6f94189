/*
 * Runs a gacha chosen by id, with flags to pay by movie or by ticket; the reply returns the insect
 * drawn, whether it is new, and the updated ticket, movie and count values.
 */
using System;
using UnityEngine;

[Serializable]
public class GachasExecGachaApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/gachas/execGacha";
	
	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public int gachaId;
		public bool useMovie;
		public bool useTicket;
	}
	
	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
		public bool isNew;
		public bool isGotImago;
		public UserInsectModel userInsect;
		public bool canUseMovie;
		public int ticketNum;
		public int itemCount;
		public int getCount;
	}
}
