/*
 * A dropped item paired with a hash string; item starts as an empty ItemModel, never null.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestDropItemModel
{
	public string hash;
	public ItemModel item = new ItemModel();
}
