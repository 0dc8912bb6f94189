/*
 * Plain serializable data for one gacha: id, texts, and its item count and got count.
 */
using System;
using UnityEngine;

[Serializable]
public class GachaModel
{
	public int id;
	public string name;
	public string description;
	public int itemCount;
	public int getCount;
}
