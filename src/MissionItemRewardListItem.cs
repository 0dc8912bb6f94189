/*
 * Shows an item reward that can be bought with mission points: icon, name, description and point
 * cost. The exchange button is enabled only when the current points reach the cost. A click passes
 * the reward model to onClickExchangeButton, which the list dialog sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionItemRewardListItem : MonoBehaviour {

	[SerializeField]
	private Image itemIconImage;
	[SerializeField]
	private Text itemNameText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text pointText;
	[SerializeField]
	private Button exchangeButton;

	private MissionRewardModel missionRewardModel;

	public Action<MissionRewardModel> onClickExchangeButton;
	
	void Start() {
		
	}
	
	public void Initialize(MissionRewardModel missionRewardModel) {
		this.missionRewardModel = missionRewardModel;

		// The icon comes from the item id, and the name and description come straight from the
		// reward's item.
		itemIconImage.sprite = ItemUtil.GetItemSprite (missionRewardModel.item.id);
		itemNameText.text = missionRewardModel.item.name;
		descriptionText.text = missionRewardModel.item.description;
		pointText.text = missionRewardModel.point.ToString () + StringDef.GetString(StringDef.TextId.TEXT_MISSION_POINT_UNIT);
	}
	
	public void UpdateButtonEnabled(int currentPoint) {
		// Points equal to the cost already enable the button; for example, 50 points against a
		// cost of 50 makes it interactable.
		if (missionRewardModel.point <= currentPoint) {
			exchangeButton.interactable = true;
		} else {
			exchangeButton.interactable = false;
		}
	}
	
	public void OnClickExchangeButton() {
		if (onClickExchangeButton != null) {
			onClickExchangeButton (missionRewardModel);
		}
	}
}
