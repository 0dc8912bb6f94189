/*
 * Serialized user progress on one daily mission slot, along with the mission's details.
 */
using UnityEngine;

[System.Serializable]
public class UserDailyMissionModel
{
    public int slot;           //0~9
    public int status;         //ミッションステータス
    public int count;          //達成度
    public DailyMissionModel dailyMission;  //デイリーミッション情報
};
