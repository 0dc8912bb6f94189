/*
 * Shows one present: item icon, item name with its count, and a message. A receive press sends the
 * present's model to onClickReceiveButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PresentListItem : MonoBehaviour {

	[SerializeField]
	private Image itemIconImage;
	[SerializeField]
	private Text itemNameText;
	[SerializeField]
	private Text messageText;

	private UserPresentModel userPresentModel;

	public Action<UserPresentModel> onClickReceiveButton;

	void Start() {
		
	}

	public void Initialize(UserPresentModel userPresentModel) {
		this.userPresentModel = userPresentModel;
		itemIconImage.sprite = ItemUtil.GetItemSprite (userPresentModel.item.id);
		// Name and count are joined by FormatUtil using "x" as the separator.
		itemNameText.text = FormatUtil.GetItemNumString (userPresentModel.item.name, userPresentModel.num, "x");
		messageText.text = userPresentModel.message;
	}

	public void OnClickReceiveButton() {
		// The model stored by Initialize is passed on; with no callback set, nothing happens.
		if (onClickReceiveButton != null) {
			onClickReceiveButton (userPresentModel);
		}
	}
}
