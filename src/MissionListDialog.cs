/*
 * Dialog with two tabs: daily missions, and rewards bought with mission points. Initialize stores
 * the data, builds one row per mission and per gacha or item reward, and shows the point total.
 * After half a second it may play a tutorial. Row clicks are forwarded through
 * onClickMissionReceiveButton and onClickExchangeRewardButton. The owner then reports results back
 * through UpdateUserMissionStatus, UpdateDailyMissionItemDisplay and DeleteMissionRewardList.
 * Every change to the points re-checks which exchange buttons can be used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionListDialog : Dialog {

	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text pointText;
	[SerializeField]
	private Button rewardButton;
	[SerializeField]
	private Button missionListButton;
	[SerializeField]
	private GameObject missionListGroup;
	[SerializeField]
	private GameObject rewardListGroup;
	[SerializeField]
	private GameObject missionListContentObj;
	[SerializeField]
	private GameObject rewardListContentObj;

	private UserMissionStatusModel userMissionStatus;
	private List<UserDailyMissionModel> userDailyMissions;
	private List<MissionRewardModel> missionRewards;

	/// <summary>
	/// True while the mission tab is shown, false while the reward tab is shown.
	/// </summary>
	private bool isShowMissionList;

	private List<DailyMissionListItem> missionListItems = new List<DailyMissionListItem>();
	private List<MissionGachaRewardListItem> gachaRewardListItems = new List<MissionGachaRewardListItem>();
	private List<MissionItemRewardListItem> itemRewardListItems = new List<MissionItemRewardListItem>();

	public Action<UserDailyMissionModel> onClickMissionReceiveButton;
	public Action<MissionRewardModel> onClickExchangeRewardButton;

	public void Initialize(UserMissionStatusModel userMissionStatus, List<UserDailyMissionModel> userDailyMissions,
	                       List<MissionRewardModel> missionRewards) {
		this.userMissionStatus = userMissionStatus;
		this.userDailyMissions = userDailyMissions;
		this.missionRewards = missionRewards;
		SetShowMissionList (true);
		CreateMissionListItems ();
		CreateRewardListItems ();
		// Runs without animation, which writes the plain point number that a later animated update
		// parses as its starting value.
		UpdateUserMissionStatus (userMissionStatus, false);
		CommonUIUtil.InvokeAction (this, delegate {
			ShowTutorial();
		}, 0.5f);
	}

	public void UpdateUserMissionStatus(UserMissionStatusModel userMissionStatus, bool isAnimation) {
		this.userMissionStatus = userMissionStatus;
		// Buttons are updated at once to the new points, even when the text is still counting up.
		UpdateButtonsEnabled ();
		if (isAnimation) {
			StartChangePointAnimation (userMissionStatus.point);
		} else {
			pointText.text = userMissionStatus.point.ToString ();
		}
	}

	private void StartChangePointAnimation(int toPoint) {
		// The start value is parsed from the current text, so pointText must hold a plain integer.
		// After a 0.5 second delay, the count runs for one second. Callbacks go to the dialog's
		// own object.
		iTween.ValueTo(pointText.gameObject, iTween.Hash("from", int.Parse(pointText.text), "to", toPoint, "delay", 0.5f,
		                                                 "time", 1.0f,
		                                                 "easetype", iTween.EaseType.linear,
		                                                 "onupdate", "OnUpdateChangePointAnimation",
		                                                 "onupdatetarget", base.gameObject,
		                                                 "oncomplete", "OnCompleteChangePointAnimation",
		                                                 "oncompletetarget", base.gameObject));
	}

	private void OnUpdateChangePointAnimation(float value) {
		pointText.text = ((int)value).ToString ();
	}

	private void OnCompleteChangePointAnimation() {
		// The exact stored point is written at the end, since each frame's value is truncated from
		// a float.
		pointText.text = userMissionStatus.point.ToString ();
	}

	public void UpdateDailyMissionItemDisplay(int slot) {
		// Only the first row with a matching slot plays its received animation; if no slot
		// matches, nothing changes.
		foreach (DailyMissionListItem missionListItem in missionListItems) {
			if (missionListItem.userDailyMissionModel.slot == slot) {
				missionListItem.StartAppearReceivedImageAnimation();
				break;
			}
		}
	}

	/// <summary>
	/// Only gacha reward rows are searched; the removed row also leaves gachaRewardListItems.
	/// </summary>
	public void DeleteMissionRewardList(int missionRewardId) {
		foreach (MissionGachaRewardListItem item in gachaRewardListItems) {
			if (item.missionRewardModel.id == missionRewardId) {
				// The loop exits right after Remove, because changing a List during foreach would
				// throw on the next step.
				gachaRewardListItems.Remove (item);
				Destroy (item.gameObject);
				break;
			}
		}
	}

	private void SetShowMissionList(bool showMissionList) {
		isShowMissionList = showMissionList;
		// Exactly one group and one of the two switch buttons is visible at a time, and the title
		// follows the active tab.
		if (isShowMissionList) {
			missionListGroup.SetActive (true);
			rewardListGroup.SetActive (false);
			missionListButton.gameObject.SetActive (false);
			rewardButton.gameObject.SetActive (true);
			titleText.text = StringDef.GetString (StringDef.TextId.TEXT_MISSION_LIST_TITLE);
		} else {
			missionListGroup.SetActive (false);
			rewardListGroup.SetActive (true);
			missionListButton.gameObject.SetActive (true);
			rewardButton.gameObject.SetActive (false);
			titleText.text = StringDef.GetString (StringDef.TextId.TEXT_MISSION_REWARD_TITLE);
		}
	}

	private void UpdateButtonsEnabled() {
		foreach (MissionGachaRewardListItem item in gachaRewardListItems) {
			item.UpdateButtonEnabled (userMissionStatus.point);
		}
		foreach (MissionItemRewardListItem item in itemRewardListItems) {
			item.UpdateButtonEnabled (userMissionStatus.point);
		}
	}

	private void ShowTutorial() {
		int missionTutorial = UserPrefsManager.GetMissionTutorial();
		// Plays while the saved flag is not 1. This callback does not save the flag, so the
		// mission tutorial repeats on each open until the reward tutorial is finished.
		if (missionTutorial != 1) {
			List<StorySceneModel> scenes = TutorialUtil.GetTutorialStoryScenes (TutorialUtil.TUTORIAL_STORY_ID.MISSION_TUTORIAL);
			CommonUIUtil.OpenStoryBaloonDialog (scenes, transform, delegate {
				
			});
		}
	}

	private void CreateMissionListItems() {
		RectTransform contentTrans = missionListContentObj.GetComponent<RectTransform> ();
		// The content is reset to a fixed position before rows are added.
		contentTrans.localPosition = new Vector3 (0, -600, 0);

		int index = 0;
		// Rows for missions of type TARGET are created first, then all other missions, so targets
		// appear at the top in list order.
		foreach (UserDailyMissionModel userDailyMissionModel in userDailyMissions) {
			if (userDailyMissionModel.dailyMission.type == (int)GameDef.DAILY_MISSION_TYPE.TARGET) {
				DailyMissionListItem item = CreateTargetDailyMissionListItem(index, userDailyMissionModel);
				missionListItems.Add (item);
				index++;
			}
		}
		foreach (UserDailyMissionModel userDailyMissionModel in userDailyMissions) {
			if (userDailyMissionModel.dailyMission.type != (int)GameDef.DAILY_MISSION_TYPE.TARGET) {
				DailyMissionListItem item = CreateDailyMissionListItem(index, userDailyMissionModel);
				missionListItems.Add (item);
				index++;
			}
		}
	}

	private TargetDailyMissionListItem CreateTargetDailyMissionListItem(int index, UserDailyMissionModel userDailyMissionModel) {
		// TARGET missions use their own prefab. Both creators forward receive clicks to the
		// dialog's callback, if one is set.
		TargetDailyMissionListItem item = ObjectUtil.CreateObjectFromPath<TargetDailyMissionListItem> ("Prefabs/Home/TargetDailyMissionListItem", missionListContentObj.transform);
		item.Initialize (userDailyMissionModel);
		item.onClickReceiveButton = delegate(UserDailyMissionModel model) {
			if (onClickMissionReceiveButton != null) {
				onClickMissionReceiveButton(model);
			}
		};
		return item;
	}

	private DailyMissionListItem CreateDailyMissionListItem(int index, UserDailyMissionModel userDailyMissionModel) {
		DailyMissionListItem item = ObjectUtil.CreateObjectFromPath<DailyMissionListItem> ("Prefabs/Home/DailyMissionListItem", missionListContentObj.transform);
		item.Initialize (userDailyMissionModel);
		item.onClickReceiveButton = delegate(UserDailyMissionModel model) {
			if (onClickMissionReceiveButton != null) {
				onClickMissionReceiveButton(model);
			}
		};
		return item;
	}

	private void CreateRewardListItems() {
		RectTransform contentTrans = rewardListContentObj.GetComponent<RectTransform> ();
		contentTrans.localPosition = new Vector3 (0, -700, 0);

		int index = 0;
		// Rewards of type 2 become gacha rows first, then type 1 become item rows; other types get
		// no row.
		foreach (MissionRewardModel missionRewardModel in missionRewards) {
			if (missionRewardModel.type == 2) {
				MissionGachaRewardListItem item = CreateMissionGachaRewardListItem(index, missionRewardModel);
				gachaRewardListItems.Add (item);
				index++;
			}
		}
		foreach (MissionRewardModel missionRewardModel in missionRewards) {
			if (missionRewardModel.type == 1) {
				MissionItemRewardListItem item = CreateMissionItemRewardListItem(index, missionRewardModel);
				itemRewardListItems.Add (item);
				index++;
			}
		}
	}

	private MissionGachaRewardListItem CreateMissionGachaRewardListItem(int index, MissionRewardModel missionRewardModel) {
		MissionGachaRewardListItem item = ObjectUtil.CreateObjectFromPath<MissionGachaRewardListItem> ("Prefabs/Home/MissionGachaRewardListItem", rewardListContentObj.transform);
		item.Initialize (missionRewardModel);
		item.onClickExchangeButton = delegate(MissionRewardModel model) {
			if (onClickExchangeRewardButton != null) {
				onClickExchangeRewardButton(model);
			}
		};
		return item;
	}

	private MissionItemRewardListItem CreateMissionItemRewardListItem(int index, MissionRewardModel missionRewardModel) {
		MissionItemRewardListItem item = ObjectUtil.CreateObjectFromPath<MissionItemRewardListItem> ("Prefabs/Home/MissionItemRewardListItem", rewardListContentObj.transform);
		item.Initialize (missionRewardModel);
		item.onClickExchangeButton = delegate(MissionRewardModel model) {
			if (onClickExchangeRewardButton != null) {
				onClickExchangeRewardButton(model);
			}
		};
		return item;
	}

	public void OnClickMissionListButton() {
		SetShowMissionList (true);
	}

	public void OnClickRewardListButton() {
		// The flag is saved as 1 only after the reward tutorial's balloon dialog finishes, which
		// also stops the mission tutorial from showing.
		SetShowMissionList (false);
		int missionTutorial = UserPrefsManager.GetMissionTutorial();
		if (missionTutorial != 1) {
			
			List<StorySceneModel> scenes = TutorialUtil.GetTutorialStoryScenes (TutorialUtil.TUTORIAL_STORY_ID.MISSION_REWARD_TUTORIAL);
			CommonUIUtil.OpenStoryBaloonDialog (scenes, transform, delegate {
				UserPrefsManager.SaveMissionTutorial(1);
			});
		}
	}

	public void OnClickCloseButton() {
		CloseDialog ();
	}
}
