/*
 * Serializable data for one quest map: its id, its type and its name.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestMapModel
{
	public int id;
	public int type;
	public string name;
}
