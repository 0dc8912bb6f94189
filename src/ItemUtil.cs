/*
 * Static helpers that find a user's item entry by item id, returning the first match or null, and
 * load item sprites from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemUtil {

	public static UserItemModel GetUserItemModel(int targetItemId, List<UserItemModel> userItemModels) {
		foreach (UserItemModel userItemModel in userItemModels) {
			if (targetItemId == userItemModel.item.id) {
				return userItemModel;
			}
		}
		return null;
	}

	public static Sprite GetItemSprite(int itemId) {
		// Ids 200 through 299 all share the one sprite 201; any other id loads the texture named
		// after itself.
		bool isAnimal = (200 <= itemId && itemId < 300);
		if (isAnimal) {
			return Resources.Load<Sprite>("Textures/Item/201");
		} else {
			return Resources.Load<Sprite>("Textures/Item/" + itemId);
		}
	}
}
