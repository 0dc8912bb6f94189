/*
 * Serializable pair holding a labo level and the exp value tied to it.
 */
using System;
using UnityEngine;

[Serializable]
public class LaboLevelModel
{
	public int level;
	public int exp;
}
