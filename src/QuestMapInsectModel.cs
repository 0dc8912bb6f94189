/*
 * Serializable data for one insect placed on a quest map, with hashes that name it and an
 * obstacle.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestMapInsectModel
{
	public string hash;
	public string obstacleHash;
	public int insectId;
	public int growth;
	public int sex;
	public int colorId;
	public int size;
	public int sizeRate;
	public int moveType;
	public int position;
	public int escapeRate;
	public bool isHide;
	public bool isGotImago;
	public int exp;
	/// <summary>
	/// Both nested models start as empty objects, so code reading them before data arrives never
	/// meets null.
	/// </summary>
	public InsectModel insect = new InsectModel();
	public ItemModel item = new ItemModel();
}
