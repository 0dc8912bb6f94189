/*
 * Shows one greeting reward as a single text line: either an item name with its count, or an
 * amount of experience.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// あいさつ報酬のアイテムクラス.
/// </summary>
public class GreetRewardListItem : MonoBehaviour {


    //=========================================================================
    // Serializeフィールド
    //=========================================================================
    [SerializeField]
    private Text itemNameText;

	// Private Field
	// =============================================================================
	private QuestGreetRewardModel								questGreetRewardModel;

	void Start() {
    }

	public void Initialize(QuestGreetRewardModel questGreetRewardModel) {
		this.questGreetRewardModel = questGreetRewardModel;
		string itemName = string.Empty;
		// A null item or an item id of 0 means experience; itemNum 50 then shows the localized
		// experience name followed by " : 50".
		if (questGreetRewardModel.item != null && questGreetRewardModel.item.id != 0) {
			itemName = questGreetRewardModel.item.name + " x " + questGreetRewardModel.itemNum;
		} else {
			// 経験値
			itemName = StringDef.GetString(StringDef.TextId.TEXT_LABO_EXP_NAME_FULL) + " : " + questGreetRewardModel.itemNum;
		}
		itemNameText.text = itemName;
	}
}
