/*
 * Shows one obtained material as a single text line, with the name and count combined by
 * FormatUtil.GetItemNumString using the "x" marker; no icon is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト終了時の獲得素材アイテム表示のリストアイテム.
/// </summary>
public class QuestResultMaterialItemListItem : MonoBehaviour {
	[SerializeField]
	private Text nameText;
	private QuestResultItemModel questResultItemModel;

	void Start() {
	}

	/// <summary>
	/// 初期化を行う.
	/// </summary>
	public void Initialize(QuestResultItemModel questResultItemModel) {
		this.questResultItemModel = questResultItemModel;

		nameText.text = FormatUtil.GetItemNumString(questResultItemModel.item.name, questResultItemModel.num, "x");
	}
}
