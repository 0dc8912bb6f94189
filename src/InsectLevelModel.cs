/*
 * Serializable pair holding a level and the exp value tied to it.
 */
using System;
using UnityEngine;

[Serializable]
public class InsectLevelModel
{
	public int level;
	public int exp;
}
