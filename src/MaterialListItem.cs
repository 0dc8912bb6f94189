/*
 * Shows one material a recipe needs, with the required count, the count owned, and colors that
 * mark whether the player has enough.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MaterialListItem : MonoBehaviour {

	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private Text itemNameText;
	[SerializeField]
	private Text ownNumText;

	private InsectEvolveItemModel insectEvolveItemModel;
	private UserItemModel userItemModel;

	public Action<UserItemModel> onClickBg;

	void Start() {
		
	}

	public void Initialize(InsectEvolveItemModel insectEvolveItemModel, UserItemModel userItemModel) {
		this.insectEvolveItemModel = insectEvolveItemModel;
		this.userItemModel = userItemModel;
		itemNameText.text = FormatUtil.GetItemNumString (insectEvolveItemModel.itemName, insectEvolveItemModel.num, "x");
		// Enough means owning at least the required count: dark brown text on a white background.
		// Otherwise the text is red on a gray background.
		if (userItemModel != null && insectEvolveItemModel.num <= userItemModel.num) {
			ownNumText.color = new Color (0.3f, 0.1f, 0.0f);
			bgImage.color = new Color (1, 1, 1, 1);
		} else {
			ownNumText.color = new Color (1, 0, 0);
			bgImage.color = new Color (0.8f, 0.8f, 0.8f, 1);
		}

		// A missing user item counts as zero owned and always takes the not-enough colors.
		int ownNum = userItemModel == null ? 0 : userItemModel.num;
		ownNumText.text = ownNum.ToString ();
	}
}
