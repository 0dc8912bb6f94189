/*
 * Shows one item obtained in a quest: Initialize sets the icon from the item id and the count text
 * with an "x" prefix, e.g. num 3 gives "x3".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト終了時の獲得アイテム表示のリストアイテム.
/// </summary>
public class QuestResultItemListItem : MonoBehaviour {
	[SerializeField]
	private Text itemNumText;
	[SerializeField]
	private Image itemIconImage;
	private QuestResultItemModel questResultItemModel;

	void Start() {
	}

	/// <summary>
	/// 初期化を行う.
	/// </summary>
	public void Initialize(QuestResultItemModel questResultItemModel) {
		this.questResultItemModel = questResultItemModel;

		itemIconImage.sprite = ItemUtil.GetItemSprite(questResultItemModel.item.id);
		itemNumText.text = "x" + questResultItemModel.num;
	}
}
