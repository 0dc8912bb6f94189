/*
 * Serialized weekly point total for the user.
 */
using UnityEngine;

//ユーザー週間・演習指令情報
[System.Serializable]
public class UserMissionStatusModel
{
	public int point;                   //今週獲得点数
};
