/*
 * Serialized data for one quest map obstacle, whose list of hide types starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

//クエスト地図の障害
[System.Serializable]
public class QuestMapObstacleModel
{
    public string hash;     //障害ハッシュ
    public int id;          //障害ID
    public string name;     //障害名
    public int position;    //障害場所
    public List<int> hideTypes = new List<int>();
};
