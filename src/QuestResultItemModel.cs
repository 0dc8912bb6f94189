/*
 * An item count together with its item; item starts as a new ItemModel, not null.
 */
using UnityEngine;

//クエスト結果アイテム
[System.Serializable]
public class QuestResultItemModel {
	public int num;
	public ItemModel item = new ItemModel();     //アイテム
};
