using UnityEngine;

//技モデル
[System.Serializable]
public class SkillModel {
	/// <summary>
	/// Used by UserInsectModel.skill, with the per-insect value kept in skillParam.
	/// </summary>
	public int id;                  //技ID
	public string name;             //技名
	public string description;      //説明文
	public int type;                //技強さ+属性
	public int target;              //対象
};
