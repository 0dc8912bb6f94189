using UnityEngine;

//ユーザー虫
[System.Serializable]
public class UserInsectModel
{
    public int id;                      //ユーザー虫ID
    public int insectId;                //虫ID
    public int growth;                   //脱皮段階
    public int sex;                    //性別(1=オス, 2=メス)
    public int colorId;
    public int sizeType;
    public int level;                   //現在レベル
    public int exp;                     //経験値(上限値)
    public int affection;                 //なつき度(上限値)
    public int sizeRate;                //サイズ補正
    public int moveType;      //こうどう
    public int hp;            //HP
    public SkillModel skill;  //スキル
    /// <summary>
    /// Stored per insect, apart from the shared SkillModel held in skill.
    /// </summary>
    public int skillParam;    //スキルパラメータ
    public bool isGotImago;                 //成虫フラグ
	public InsectModel insect;  //虫

    /// <summary>
    /// Nested models such as insectEvolve and insectSellItem stay null unless assigned.
    /// </summary>
    public InsectEvolveModel insectEvolve;  //進化情報

    //アイテム情報
    public InsectSellItemModel insectSellItem; //売却額
};
