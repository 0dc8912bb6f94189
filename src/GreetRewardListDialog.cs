/*
 * Lists the rewards for a greeting. The title puts the greet count into a localized message, and
 * one GreetRewardListItem prefab per reward model is created under contentObj, in list order.
 * Close only closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GreetRewardListDialog : Dialog {


	//=========================================================================
	// Serializeフィールド
	//=========================================================================
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private GameObject contentObj;

	// Private Field
	// =============================================================================
	private List<GreetRewardListItem> 							greetRewardListItems = new List<GreetRewardListItem>();
	private List<QuestGreetRewardModel>							questGreetRewardModels;

	void Start () {
    }

	public void Initialize(int greetNum, List<QuestGreetRewardModel> questGreetRewardModels) {
		this.questGreetRewardModels = questGreetRewardModels;
		// greetNum fills the {0} slot of the localized message.
		titleText.text = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_GREETED), greetNum);
		CreateGreetRewardListItems();
	}

	private void CreateGreetRewardListItems() {
		int index = 0;
		foreach (QuestGreetRewardModel questGreetRewardModel in questGreetRewardModels) {
			GreetRewardListItem greetRewardListItem = CreateGreetRewardListItem(index, questGreetRewardModel);
			// The list only grows, so a second Initialize adds a second set of items instead of
			// replacing the first.
			greetRewardListItems.Add(greetRewardListItem);
			index++;
		}
	}

	private GreetRewardListItem CreateGreetRewardListItem(int index, QuestGreetRewardModel questGreetRewardModel) {
		// Each item is parented under contentObj, in the order of the reward models.
		GreetRewardListItem greetRewardListItem = ObjectUtil.CreateObjectFromPath<GreetRewardListItem>("Prefabs/Home/GreetRewardListItem", contentObj.transform);
		greetRewardListItem.Initialize(questGreetRewardModel);
		return greetRewardListItem;
	}

	//=========================================================================
	// UI操作時に呼ばれるメソッド
	//=========================================================================
	/// <summary>
	/// 閉じるボタンが押されたときに呼ばれるメソッド.
	/// </summary>
	public void OnClickCloseButton() {
		CloseDialog();
	}

}
