/*
 * Serializable record of an item id, its name and the count returned by a sale.
 */
using System;
using UnityEngine;

[Serializable]
public class InsectSellItemModel
{
	public int itemId;
	public string itemName;
	public int itemNum;
}
