/*
 * Serialized deck holding three user insect slots.
 */
using UnityEngine;

//デッキ情報モデル
[System.Serializable]
public class UserDeckModel {
	public UserInsectModel userInsect1; //ユーザー虫1
	public UserInsectModel userInsect2; //ユーザー虫2
	public UserInsectModel userInsect3; //ユーザー虫3
};
