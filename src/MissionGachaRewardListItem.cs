/*
 * Shows a gacha reward that can be bought with mission points: its banner, name and point cost.
 * The exchange button is enabled only when the points given cover the cost, and a press hands the
 * reward model to onClickExchangeButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionGachaRewardListItem : MonoBehaviour {

	[SerializeField]
	private Image bannerImage;
	[SerializeField]
	private Text gachaNameText;
	[SerializeField]
	private Text pointText;
	[SerializeField]
	private Button exchangeButton;

	/// <summary>
	/// Public because MissionListDialog reads its id to find the row to remove after an exchange.
	/// </summary>
	public MissionRewardModel missionRewardModel;

	public Action<MissionRewardModel> onClickExchangeButton;

	void Start() {
		
	}

	public void Initialize(MissionRewardModel missionRewardModel) {
		this.missionRewardModel = missionRewardModel;

		bannerImage.sprite = GachaUtil.GetGachaNoticeBannerSprite (missionRewardModel.gacha.id);
		gachaNameText.text = missionRewardModel.gacha.name;
		pointText.text = missionRewardModel.point.ToString () + StringDef.GetString(StringDef.TextId.TEXT_MISSION_POINT_UNIT);
	}

	public void UpdateButtonEnabled(int currentPoint) {
		// Equal points are enough; for example, a cost of 30 with 30 points enables the button.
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
