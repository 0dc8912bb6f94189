/*
 * Serializable master data for one item; param is kept as a raw string.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemModel
{
	public int id;
	public string name;
	public string description;
	public int target;
	public int type;
	public string param;
}
