/*
 * Serializable master data for one insect: id, element, name and description.
 */
using System;
using UnityEngine;

[Serializable]
public class InsectModel
{
	public int id;
	public int element;
	public string name;
	public string description;
}
