/*
 * Serializable pair tying a growth value to its highest allowed level.
 */
using System;
using UnityEngine;

[Serializable]
public class InsectMaxLevelModel
{
	public int growth;
	public int maxLevel;
}
