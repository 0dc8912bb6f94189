/*
 * Serializable data for the next quest map: id, type, name and its level.
 */
using System;
using UnityEngine;

[Serializable]
public class NextQuestMapModel
{
	public int id;
	public int type;
	public string name;
	public int level;
}
