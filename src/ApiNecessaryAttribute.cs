/*
 * Attribute carrying one boolean, necessary, set only through its constructor.
 */
using System;

public class ApiNecessaryAttribute : Attribute
{
	public bool necessary;

	public ApiNecessaryAttribute(bool necessary){
		this.necessary = necessary;
	}
}
