/*
 * Finds the lab level model whose level equals the requested one by a linear scan, returning the
 * first match.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * ユーザー情報用Util
 */
public class UserUtil
{
	/// <summary>
	/// 現状の研究所レベルモデルを取得
	/// </summary>
	/// <returns>currentLaboLevelModel</returns>
	public static LaboLevelModel GetLaboLevelModel(List<LaboLevelModel> laboLevels, int targetLevel)
	{
		foreach (LaboLevelModel laboLevel in laboLevels)
		{
			if (laboLevel.level == targetLevel)
			{
				return laboLevel;
			}
		}
		// Reached when nothing matches, including an empty list, so the result needs a null check.
		return null;
	}
}
