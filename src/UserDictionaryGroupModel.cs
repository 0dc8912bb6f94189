/*
 * Serialized dictionary entry for one insect. It pairs the insect's data and display order with
 * growth, size-rate and colour data, and with the user's own progress in userDictionary.
 */
using UnityEngine;
using System.Collections.Generic;

//ユーザー図鑑情報(親)
[System.Serializable]
public class UserDictionaryGroupModel
{
    //虫
    public InsectModel insect;
    //図鑑順番
    public int dictionaryOrder;
    //脱皮率(0のとき作れない)
    public List<int> growths;
    //性別サイズ比(1~15)
    public List<int> maleSizeRates;
    public List<int> femaleSizeRates;
    //カラー数
    public int colorNum;
    //成虫完全体フラグ
    public bool isComplete;
    //成虫フラグ
    public bool isGotImago;
    //ユーザーの図鑑詳細・子
    public UserDictionaryModel userDictionary;
};
