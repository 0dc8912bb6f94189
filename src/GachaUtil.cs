/*
 * Loads gacha banner sprites from Resources by appending the gacha id to a fixed path; missing
 * assets give null.
 */
using UnityEngine;

/// <summary>
/// ガチャユーティリティ
/// </summary>
public class GachaUtil
{
	public static Sprite GetGachaBannerSprite (int gachaId)
	{
		return Resources.Load<Sprite> ("Textures/Gacha/bnr_" + gachaId);
	}

	public static Sprite GetGachaNoticeBannerSprite (int gachaId)
	{
		return Resources.Load<Sprite> ("Textures/Gacha/bnr_notice_" + gachaId);
	}


}
