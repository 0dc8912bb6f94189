/*
 * Evolution data: the growth value reached next, plus a list of material items, each with an id, a
 * name and a count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InsectEvolveModel
{
	public int nextGrowth;
	public List<InsectEvolveItemModel> materialItems;
}

[Serializable]
public class InsectEvolveItemModel
{
	public int itemId;
	public string itemName;
	public int num;
}
