/*
 * Attribute carrying one boolean, canNull, set only through its constructor.
 */
using System;

public class ApiCanNullAttribute : Attribute
{
	public bool canNull;

	public ApiCanNullAttribute(bool canNull){
		this.canNull = canNull;
	}
}
