/*
 * Base of every API model: each reply carries an error block whose stored integer is also shown as
 * the error enum.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseApiModel
{
	public ErrorResponse error = new ErrorResponse();

	[Serializable]
	public class ErrorResponse
	{
		public int errorCode;
		public string errorString = string.Empty;
		
		/// <summary>
		/// Both directions are plain casts, so codes outside the enum still round-trip.
		/// </summary>
		public NetworkErrorCode.ErrorCode ErrorCode { get {return (NetworkErrorCode.ErrorCode)errorCode;} set {errorCode = (int)value;} }
	}
}
