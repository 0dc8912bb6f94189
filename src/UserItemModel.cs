using UnityEngine;

//ユーザーアイテム情報
[System.Serializable]
public class UserItemModel
{
	/// <summary>
	/// Serializable so JsonUtility fills these fields when nested in a reply.
	/// </summary>
	public ItemModel item;  //アイテム
	public int num;         //所持数
};
