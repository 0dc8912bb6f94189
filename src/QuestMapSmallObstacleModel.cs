/*
 * Serialized image and colour types for a small obstacle.
 */
using UnityEngine;

//クエスト地図の小さい障害
[System.Serializable]
public class QuestMapSmallObstacleModel {
	public int imageType;  //画像タイプ
	public int colorType;   //カラータイプ
};
