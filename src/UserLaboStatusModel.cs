using UnityEngine;

//ユーザーラボ情報
[System.Serializable]
public class UserLaboStatusModel
{
    //溜まっているラボEXP (0の場合はない)
    public int havingExp;
}
