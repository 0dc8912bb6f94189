/*
 * Serializable data for one daily mission: progress counts, the target, and the quest map and
 * insect it points to.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyMissionModel
{
	public int type;
	public int point;
	public int count;
	public int target;
	public int sex;
	public QuestMapModel questMap;
	public int insectId;
	public int growth;
	public int colorType;
}
