/*
 * Serialized quest map spot: its hash, name, image and colour types, plus the insects, obstacles
 * and drop items placed there. The three lists have no initializers, so they are null on a newly
 * constructed instance.
 */
using UnityEngine;
using System.Collections.Generic;

//クエスト地図情報
[System.Serializable]
public class QuestMapSpotModel
{
    public string hash;                                         //ハッシュ
    public string name;                                         //マップスポット名
    public int imageType;                                       //画像タイプ
    public int colorType;                                       //カラータイプ
    public List<QuestMapInsectModel> questMapInsects;          //クエスト地図の虫
    public List<QuestMapObstacleModel> questMapObstacles;      //クエスト地図の障害物
    public List<QuestDropItemModel> questDropItems;            //クエスト地図のドロップアイテム
};
