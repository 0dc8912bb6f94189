/*
 * Tracks the insects and drop items collected during play, together with the remaining time, and
 * shows both on the HUD. Each Add method records a spot/hash pair and pops the matching icon. The
 * count text is refreshed only when that pop finishes, after which the icon is animated back.
 * Remaining time arrives through a subscription to GameDataManager's remaining-time notifier made
 * in Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameProgressUI : MonoBehaviour {
	[SerializeField]
	private Text remainTimeText;

	[SerializeField]
	private Image insectIconImage;

	[SerializeField]
	private Text insectNumText;

	[SerializeField]
	private Image itemIconImage;

	[SerializeField]
	private Text itemNumText;


	/// <summary>
	/// Both lists start empty and only grow, so each count shown is simply the number of Add calls.
	/// </summary>
	private List<QuestResultHashModel> insectHashes = new List<QuestResultHashModel>();
	private List<QuestResultHashModel> dropItemHashes = new List<QuestResultHashModel>();

	// Use this for initialization
	void Start () {
		
	}

	//	初期化
	//
	public void	Initialize() {
		SetInsectNumText();
		SetItemNumText();

		var remainTimeNotifObj = Singleton<GameDataManager>.I.remainTimeNotifObj;
		// Every call adds another handler, so calling Initialize twice would update the time text
		// twice per change.
		remainTimeNotifObj.action += OnChangeRemainTime;
	}

	//	抽出したHashの記録
	//
	public void	AddInsectHash( string spotHash, string insectHash ) {
		var questResultHashModel = new QuestResultHashModel();
		questResultHashModel.spotHash = spotHash;
		questResultHashModel.hash = insectHash;

		this.insectHashes.Add ( questResultHashModel );

		// The count text still shows the old value until OnCompleteAddedInsectAnimation runs.
		AnimationUtil.StartBigClickAnimation ( insectIconImage.gameObject, false, gameObject, "OnCompleteAddedInsectAnimation" );
	}

	//	抽出したHashの取得
	//
	public List<QuestResultHashModel>	GetInsectHashes () {
		// Returns the live list rather than a copy, so later Add calls show up in what the caller
		// holds.
		return insectHashes;
	}

	//	残り時間を表示
	//
	public void	SetTimeDisplay(float time) {
		// The time is shown with one decimal place, so 9.96 becomes "10.0" and 3.14 becomes "3.1".
		remainTimeText.text = string.Format("{0:F1}", time);
	}

	//	虫のテキスト表示
	//
	public void	SetInsectNumText() {
		insectNumText.text = insectHashes.Count.ToString();
	}

	//	入手したドロップアイテムHashの記録
	//
	public void	AddDropItemHash( string spotHash, string itemHash ) {
		var questResultHashModel = new QuestResultHashModel();
		questResultHashModel.spotHash = spotHash;
		questResultHashModel.hash = itemHash;

		this.dropItemHashes.Add ( questResultHashModel );

		AnimationUtil.StartBigClickAnimation ( itemIconImage.gameObject, false, gameObject, "OnCompleteAddedDropItemAnimation" );
	}

	//	入手したドロップアイテムHashの取得
	//
	public List<QuestResultHashModel>	GetDropItemHashes () {
		return dropItemHashes;
	}

	//	アイテムのテキスト表示
	//
	public void	SetItemNumText() {
		itemNumText.text = dropItemHashes.Count.ToString();
	}

	//	虫追加アニメーション完了時
	//
	public void	OnCompleteAddedInsectAnimation() {
		SetInsectNumText();

		// Reverses the pop started in AddInsectHash, using the same non-reversed setting.
		AnimationUtil.StartClickBackAnimation ( insectIconImage.gameObject, false );
	}

	//	アイテム追加アニメーション完了時
	//
	public void	OnCompleteAddedDropItemAnimation() {
		SetItemNumText();
	
		// Undoes the icon pop started in AddDropItemHash.
		AnimationUtil.StartClickBackAnimation ( itemIconImage.gameObject, false );
	}

	//	残り時間が変更になった時
	//
	public void OnChangeRemainTime(float value) {
		SetTimeDisplay ( value );
	}
}
