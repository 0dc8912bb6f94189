/*
 * Serializable reward entry; it may hold an item, a gacha, or both, alongside its type and point
 * cost.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionRewardModel
{
	public int id;
	public int type;
	public int point;
	public int level;
	public ItemModel item;
	public GachaModel gacha;
}
