/*
 * Pairs a loaded Unity object with the bundle it came from, and builds resource paths for food
 * assets; AssetsModel keys many such results by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetModel : BaseApiModel
{
	public UnityEngine.Object asset;
	public AssetBundle assetBundle;

	public void UnloadAssetBundle(bool unloadAllLoadedObjects)
	{
		// Models that hold only an asset and no bundle skip the unload.
		if (assetBundle != null)
		{
			assetBundle.Unload(unloadAllLoadedObjects);
		}
	}

	public static class FoodData
	{
		public static string GetAssetPath(int foodId)
		{
			// D8 pads the id to eight digits: 42 gives Food/00000042.asset.
			return string.Format("Food/{0:D8}.asset", foodId);
		}

		public static string GetUnionAssetPath()
		{
			return string.Format("Food");
		}
	}
}

public class AssetsModel : BaseApiModel
{
	public Dictionary<string, AssetModel> results = new Dictionary<string, AssetModel>();
}
