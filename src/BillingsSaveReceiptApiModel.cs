/*
 * Request fields for saving a purchase receipt at json/billings/saveReceipt; the reply body is
 * empty, so only the inherited error block reports the outcome.
 */
using System;
using UnityEngine;

[Serializable]
public class BillingsSaveReceiptApiModel : BaseApiModel
{
	[NonSerialized]
	public string url = "json/billings/saveReceipt";

	//Apiに渡すパラメータ群.
	[Serializable]
	public class Parameter
	{
		public string productId;
		public float yen;
		public string transactionId;
		public string receipt;
		public string option;
	}

	//Apiの返答.
	public Response content = new Response();
	[Serializable]
	public class Response
	{
	}
}
