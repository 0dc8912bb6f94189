/*
 * Pairs a map spot hash with the hash of a crossing result.
 */
using UnityEngine;

//クエスト結果スポットハッシュ
[System.Serializable]
public class QuestResultHashModel {
	public string spotHash; //マップスポットハッシュ
	public string hash;     //掛け合わせ結果のハッシュ
};
