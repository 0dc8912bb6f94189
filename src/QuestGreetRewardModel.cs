/*
 * Serializable greet reward: the item given and how many of it.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestGreetRewardModel
{
	public ItemModel item;
	public int itemNum;
}
