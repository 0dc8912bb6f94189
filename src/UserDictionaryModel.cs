/*
 * Serialized per-insect user dictionary progress, with separate lists of completed growths and
 * found colours for males and females.
 */
using UnityEngine;
using System.Collections.Generic;

//ユーザー図鑑情報(子)
[System.Serializable]
public class UserDictionaryModel
{
    public int insectId;                 //虫ID
    //オスの脱皮終わりリスト
    public List<int> maleGrowths;
    //オスの見つけたことある虫リスト
    public List<int> maleColorIds;
    //メスの脱皮終わりリスト
    public List<int> femaleGrowths;
    //メスの見つけたことある虫リスト
    public List<int> femaleColorIds;
};
