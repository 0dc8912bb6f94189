using UnityEngine;

//戦闘のストーリーシーン
[System.Serializable]
public class StorySceneModel {
	/// <summary>
	/// Each side carries both an image id and a name, set independently.
	/// </summary>
	public int leftImageId;            //左側の画像
	public string leftImageName;            //左側の画像名
	public int rightImageId;            //右側の画像
	public string rightImageName;            //右側の画像名
	public string message;          //メッセージ
	public int baloonType;          //吹き出しの向き
};
