/*
 * Dialog that lists a user's presents, one PresentListItem per model, in list order. Receive
 * clicks from any row are passed to onClickReceive. UpdateUserPresents rebuilds the whole list
 * from new data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PresentListDialog : Dialog {

	[SerializeField]
	private GameObject contentObj;

	private List<UserPresentModel> userPresentModels;

	/// <summary>
	/// Set by the owner; each row's receive click is forwarded here.
	/// </summary>
	public Action<UserPresentModel> onClickReceive;

	private List<PresentListItem> presentListItems = new List<PresentListItem>();

	void Start() {

	}

	public void Initialize(List<UserPresentModel> userPresentModels) {
		this.userPresentModels = userPresentModels;
		CreateUserPresentListItems ();
	}

	/// <summary>
	/// Every old row is destroyed and the tracking list is cleared before new rows are built, so
	/// rows never pile up across updates.
	/// </summary>
	public void UpdateUserPresents(List<UserPresentModel> userPresentModels) {
		this.userPresentModels = userPresentModels;
		foreach (PresentListItem item in presentListItems) {
			Destroy (item.gameObject);
		}
		presentListItems.Clear ();
		CreateUserPresentListItems ();
	}

	private void CreateUserPresentListItems() {
		int index = 0;
		// An empty list leaves the dialog with no rows.
		foreach (UserPresentModel userPresentModel in userPresentModels) {
			PresentListItem item = CreatePresentListItem (index, userPresentModel);
			presentListItems.Add (item);
			index++;
		}
	}

	private PresentListItem CreatePresentListItem(int index, UserPresentModel userPresentModel) {
		// Rows are created under contentObj, so they appear in the list's order.
		PresentListItem item = ObjectUtil.CreateObjectFromPath<PresentListItem> ("Prefabs/Home/PresentListItem", contentObj.transform);
		item.Initialize (userPresentModel);
		item.onClickReceiveButton = delegate(UserPresentModel model) {
			if (onClickReceive != null) {
				onClickReceive(model);
			}
		};
		return item;
	}

	public void OnClickCloseButton() {
		CloseDialog ();
	}
}
