/*
 * Shows one daily mission row. Initialize stores the user's mission model, fills in the
 * description, the "done / target" progress and the point reward, then passes the model's status
 * to UpdateReceiveButtonStatus. That method chooses which parts are visible and tints the
 * background. A tap on the receive button hands the stored model to whatever onClickReceiveButton
 * holds. StartAppearReceivedImageAnimation shows the received stamp with a shrinking scale tween
 * and a delayed sound, and applies the full RECEIVED layout when the tween ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 日課ミッション進捗のリスト項目.
/// </summary>
public class DailyMissionListItem : MonoBehaviour {
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Text progressText;
	[SerializeField]
	private Text pointText;
	[SerializeField]
	private Text progressTitle;
	[SerializeField]
	private Image progressBg;
	[SerializeField]
	private Button receiveButton;
	[SerializeField]
	private Image receivedImage;
	[SerializeField]
	private Image bgImage;
	/// <summary>
	/// Set by Initialize and passed back unchanged through onClickReceiveButton when the receive
	/// button is tapped.
	/// </summary>
	public UserDailyMissionModel userDailyMissionModel;
	public Action<UserDailyMissionModel> onClickReceiveButton;

	void Start() {
	}

	/// <summary>
	/// 初期化を行う.
	/// </summary>
	public void Initialize(UserDailyMissionModel userDailyMissionModel) {
		this.userDailyMissionModel = userDailyMissionModel;

		// 情報をセット
		descriptionText.text = MissionUtil.GetDailyMissionDescription(userDailyMissionModel.dailyMission);
		// The user's count is shown against the mission's target count, e.g. user count 3 and
		// mission count 5 give "3 / 5".
		progressText.text = userDailyMissionModel.count.ToString() + " / " + userDailyMissionModel.dailyMission.count.ToString();
		pointText.text = userDailyMissionModel.dailyMission.point.ToString() + StringDef.GetString(StringDef.TextId.TEXT_MISSION_POINT_UNIT);

		UpdateReceiveButtonStatus(userDailyMissionModel.status);
	}

	public void UpdateReceiveButtonStatus(int status) {
		// The int status is cast to the enum. A value outside the three listed cases reaches
		// default and leaves the current visibility and background color as they were.
		switch((GameDef.MISSION_STATUS)status) {
			case GameDef.MISSION_STATUS.NOT_CLEAR:
				receiveButton.gameObject.SetActive(false);
				progressTitle.gameObject.SetActive(true);
				progressBg.gameObject.SetActive(true);
				receivedImage.gameObject.SetActive(false);
				// Only the uncleared state uses a white background. The CLEAR and RECEIVED cases
				// share the same green tint (0.7, 0.95, 0.55).
				bgImage.color = new Color(1.0f, 1.0f, 1.0f);
				break;
			case GameDef.MISSION_STATUS.CLEAR:
				receiveButton.gameObject.SetActive(true);
				progressTitle.gameObject.SetActive(false);
				progressBg.gameObject.SetActive(false);
				receivedImage.gameObject.SetActive(false);
				bgImage.color = new Color(0.7f, 0.95f, 0.55f);
				break;
			case GameDef.MISSION_STATUS.RECEIVED:
				receiveButton.gameObject.SetActive(false);
				progressTitle.gameObject.SetActive(false);
				progressBg.gameObject.SetActive(false);
				receivedImage.gameObject.SetActive(true);
				bgImage.color = new Color(0.7f, 0.95f, 0.55f);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 受け取りボタンをタップして再表示された際のアニメーションを開始する.
	/// </summary>
	public void StartAppearReceivedImageAnimation() {
		receiveButton.gameObject.SetActive(false);
		receivedImage.gameObject.SetActive(true);
		// The stamp starts at 3x so the tween below shrinks it to 1x over 0.5 s, with
		// easeInOutBack easing.
		receivedImage.gameObject.transform.localScale = new Vector2(3.0f, 3.0f);
		// iTween calls the oncomplete method by its name string on gameObject, so the string must
		// stay equal to the name of OnCompleteAppearReceivedImageAnimation.
		iTween.ScaleTo(receivedImage.gameObject, iTween.Hash(
			"x", 1.0f,
			"y", 1.0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInOutBack,
			"oncomplete", "OnCompleteAppearReceivedImageAnimation",
			"oncompletetarget", gameObject
		));

		// PlayAppearSE is handed to CommonUIUtil.InvokeAction with 0.3, which falls partway
		// through the 0.5 s scale tween.
		CommonUIUtil.InvokeAction(this, PlayAppearSE, 0.3f);
	}

	/// <summary>
	/// Scale To アニメーションが終了時のコールバック.
	/// </summary>
	public void OnCompleteAppearReceivedImageAnimation() {
		// Reapplies the whole RECEIVED layout once the stamp settles: it hides the progress parts
		// and sets the green tint that the animation method leaves unchanged.
		UpdateReceiveButtonStatus((int)GameDef.MISSION_STATUS.RECEIVED);
	}

	/// <summary>
	/// StampのSEを再生する.
	/// </summary>
	public void PlayAppearSE() {
		Singleton<SoundManager>.I.PlaySE(SoundManager.SE.mission_received);
	}

	/// <summary>
	/// 受け取りボタンを押したときのコールバック.
	/// </summary>
	public void OnClickReceiveButton() {
		// With no handler assigned, the tap does nothing.
		if (onClickReceiveButton != null) {
			onClickReceiveButton(this.userDailyMissionModel);
		}
	}
}
