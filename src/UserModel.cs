using UnityEngine;

//ユーザー情報
[System.Serializable]
public class UserModel
{
    public int id;              //ユーザーID
    public string name;           //ユーザー名
    public int level;           //ユーザーレベル
    public int exp;             //経験値
    public int stamina;         //スタミナ(上限値)
    /// <summary>
    /// A long rather than an int, so a large time stamp does not overflow.
    /// </summary>
    public long staminaLastUsed;			//スタミナ最終使用日時
    public string comment;        //コメント
};
