/*
 * Joins name, delimiter and count with spaces, e.g. "Seed", "x", 3 gives "Seed x 3".
 */
using System;
using Debug = UnityEngine.Debug;

/// <summary>
/// フォーマットユーティリティ
/// </summary>
public class FormatUtil
{

	public static String GetItemNumString (String itemName, int itemNum, String delimiter)
	{
		return String.Format ("{0} {1} {2}", itemName, delimiter, itemNum);
	}

}
