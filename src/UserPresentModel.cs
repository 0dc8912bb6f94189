/*
 * Serialized present for the user: an item with its quantity, message and creation time.
 */
using UnityEngine;

//ユーザープレゼント情報
[System.Serializable]
public class UserPresentModel
{
	public ItemModel item;  //アイテム
	public int id;
	public int num;
	public string message;  //メッセージ
	public long created;
};
