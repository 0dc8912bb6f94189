/*
 * Builds and opens the quest result panel. Initialize fills in the three deck insects, the drop
 * item and material list entries, and the insect-count and experience labels, and hides the OK
 * button. OpenUI scales the panel up from zero. When that finishes, it plays a sound, shows the OK
 * button and schedules the finish sound 1.2 seconds later. OnClickOkButton then raises onClickOk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameResultUI : MonoBehaviour {
	
	[SerializeField]
	private GameObject questResultGroupObj;

	[SerializeField]
	private Text insectNumText;

	[SerializeField]
	private GameObject dropItemGroupObj;

	[SerializeField]
	private GameObject materialItemGroupObj;

	[SerializeField]
	private GameResultInsect gameResultInsect1;	

	[SerializeField]
	private GameResultInsect gameResultInsect2;	

	[SerializeField]
	private GameResultInsect gameResultInsect3;

	[SerializeField]
	private Text expText;
	
	[SerializeField]
	private Button okButton;

	private List<QuestResultItemModel>	insectItems = new List<QuestResultItemModel>();
	private List<QuestResultItemModel> dropItems = new List<QuestResultItemModel>();

	private int insectNum;

	private int exp;

	public Action onClickOk;


	// Use this for initialization
	void Start () {
	
	}

	//	初期化
	//
	public void Initialize( int insectNum, List<QuestResultItemModel> insectItems, List<QuestResultItemModel> dropItems, int exp ) {
		this.insectNum = insectNum;
		// The caller's lists are kept by reference rather than copied, so the caller should not
		// change them before the entries are built just below.
		this.insectItems = insectItems;
		this.dropItems = dropItems;
		this.exp = exp;

		// OK stays hidden until the open animation completes, so it cannot be pressed
		// mid-animation.
		okButton.gameObject.SetActive ( false );

		// Deck slots 0, 1 and 2 go to the three result insect views in order.
		var userInsect1 = InsectUtil.GetUserInsectModelFromDeck ( Singleton<GameDataManager>.I.userDeckModel, 0 );
		this.gameResultInsect1.Initialize ( userInsect1 );

		var userInsect2 = InsectUtil.GetUserInsectModelFromDeck ( Singleton<GameDataManager>.I.userDeckModel, 1 );
		this.gameResultInsect2.Initialize ( userInsect2 );

		var userInsect3 = InsectUtil.GetUserInsectModelFromDeck ( Singleton<GameDataManager>.I.userDeckModel, 2 );
		this.gameResultInsect3.Initialize ( userInsect3 );

		// Each call adds one prefab instance per model under its group, so calling Initialize
		// again would add duplicates instead of replacing them.
		CreateDropItemListItems();
		CreateMaterialItemListItems();

		// For example, 5 insects shows "5" followed by a space and the localized insect unit.
		this.insectNumText.text = insectNum.ToString() + " " + StringDef.GetString ( StringDef.TextId.TEXT_INSECT_UNIT );
		this.expText.text = exp.ToString() + " " + StringDef.GetString ( StringDef.TextId.TEXT_LABO_EXP_UNIT );
	}

	//	ドロップアイテムのリストを生成
	//
	private void	CreateDropItemListItems () {
		var index = 0;
		foreach ( var dropItem in dropItems ) {
			CreateDropItemListItem ( index, dropItem );
			index++;
		}
	}

	//	ドロップアイテム素材リストアイテムを生成
	//
	private QuestResultItemListItem	CreateDropItemListItem ( int index, QuestResultItemModel questResultItemModel ) {
		// Entries are appended under dropItemGroupObj in list order, so the layout order follows
		// dropItems.
		var questResultItemListItem = ObjectUtil.CreateObjectFromPath<QuestResultItemListItem>( "Prefabs/Game/QuestResultItemListItem", dropItemGroupObj.transform );
		questResultItemListItem.Initialize ( questResultItemModel );

		return questResultItemListItem;
	}

	//	虫素材リストを生成
	//
	private void	CreateMaterialItemListItems () {
		var index = 0;
		foreach ( var insectItem in insectItems ) {
			CreateMaterialItemListItem ( index, insectItem );
			index++;
		}
	}

	//	虫素材リストアイテムを生成
	//
	private QuestResultMaterialItemListItem	CreateMaterialItemListItem ( int index, QuestResultItemModel questResultItemModel ) {
		// Material entries come from insectItems, not dropItems, and go under
		// materialItemGroupObj.
		var questResultMaterialItemListItem = ObjectUtil.CreateObjectFromPath<QuestResultMaterialItemListItem>( "Prefabs/Game/QuestResultMaterialItemListItem", materialItemGroupObj.transform );
		questResultMaterialItemListItem.Initialize ( questResultItemModel );

		return questResultMaterialItemListItem;
	}

	//	開く
	//
	public void	OpenUI() {
		StartOpenAnimation();
	}

	//	開くアニメーション開始
	//
	private void StartOpenAnimation() {
		// The panel starts at zero scale so the tween below grows it into view.
		questResultGroupObj.transform.localScale = new Vector2 ( 0f, 0f );

		// The panel scales to full size over 0.5 seconds with a back ease that overshoots. It then
		// calls OnCompleteOpenAnimation on this object by name.
		iTween.ScaleTo ( questResultGroupObj, iTween.Hash ( "x", 1f, "y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack, "oncomplete", "OnCompleteOpenAnimation", "oncompletetarget", gameObject ) );
	}

	//	開くアニメーション完了時
	//
	public void	OnCompleteOpenAnimation() {
		Singleton<SoundManager>.I.PlaySE( SoundManager.SE.levelup_end );
		okButton.gameObject.SetActive ( true );

		// The finish sound is delayed 1.2 seconds, so it follows the level-up sound rather than
		// overlapping it at once.
		CommonUIUtil.InvokeAction ( this, PlayFinishSound, 1.2f );
	}

	//	終了サウンド再生
	//
	public void	PlayFinishSound() {
		Singleton<SoundManager>.I.PlaySE ( SoundManager.SE.game_result );
	}

	//	OKボタン押下時
	//
	public void	OnClickOkButton() {
		// Nothing happens if no listener has been assigned.
		if ( onClickOk != null ) {
			onClickOk();
		}
	}

}
