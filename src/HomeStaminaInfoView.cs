/*
 * Shows a stamina gauge of five icons, plus a countdown to the next point or a MAX label, and
 * enables a recover button. The stored stamina and last-use time come from a UserModel through
 * Initialize or UpdateStaminaInfo. Once initialized, Update refreshes the current time every frame
 * and calls UpdateDisplay. UpdateDisplay computes the stamina earned back since last use, then
 * redraws the icons, the text and the button state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HomeStaminaInfoView : MonoBehaviour {

	[SerializeField]
	private Image stamina1Image;
	[SerializeField]
	private Image stamina2Image;
	[SerializeField]
	private Image stamina3Image;
	[SerializeField]
	private Image stamina4Image;
	[SerializeField]
	private Image stamina5Image;
	[SerializeField]
	private Button recoverButton;
	[SerializeField]
	private Text staminaInfoText;

	private int stamina;
	/// <summary>
	/// Unix time of the last use; together with currentUnixTime it decides how many ten-minute
	/// steps have passed.
	/// </summary>
	private long staminaLastUsed;
	/// <summary>
	/// Holds the value computed by the latest UpdateDisplay; GetDisplayedStamina returns it without
	/// recomputing.
	/// </summary>
	private int displayedStamina;

	public Action onClickRecoverStamina;

	private long currentUnixTime;

	private bool isInitialized;

	private float time;

	/// <summary>
	/// Until Initialize runs, the button stays disabled and the text shows a dash.
	/// </summary>
	void Start() {
		recoverButton.interactable = false;
		staminaInfoText.text = "-";
	}
	
	void Update () {
		if (!isInitialized) {
			return;
		}
		// The time is refreshed every frame so the countdown text ticks and recovered points
		// appear without new server data.
		currentUnixTime = DateUtil.ToUnixTimeFromDateTime (DateTime.UtcNow);
		UpdateDisplay ();
	}

	public void Initialize(UserModel userModel) {
		// The stored values are loaded before the flag is set, so the first Update never works on
		// empty state.
		UpdateStaminaInfo (userModel);
		isInitialized = true;
	}

	public void UpdateStaminaInfo(UserModel userModel) {
		stamina = userModel.stamina;
		staminaLastUsed = userModel.staminaLastUsed;
		currentUnixTime = DateUtil.ToUnixTimeFromDateTime (DateTime.UtcNow);
		UpdateDisplay ();
	}

	public int GetDisplayedStamina() {
		return displayedStamina;
	}

	/// <summary>
	/// The recover button is disabled during the tutorial, and while no stamina product is loaded or
	/// stamina is at least five.
	/// </summary>
	private void UpdateDisplay() {
		displayedStamina = GetCurrentStamina ();
		UpdateStaminaImages (displayedStamina);
		UpdateStaminaInfoText (displayedStamina);
		if(!TutorialUtil.IsCompleteTutorial()){
			recoverButton.interactable = false;
		} else {
			recoverButton.interactable = Singleton<GlobalGameData>.I.staminaProduct != null && displayedStamina < 5;
		}
	}

	private int GetCurrentStamina() {

		// Stored stamina of five or more is returned as is, so a value above five survives and
		// shows as MAX+n.
		int currentStamina = this.stamina;
		if (5 <= currentStamina) {
			return currentStamina;
		}
		// A last-use time of zero or less counts as full.
		if (staminaLastUsed <= 0) {
			return 5;
		}
		// Example: stored 2 and 1300 seconds elapsed gives 2 + 2 = 4; 3000 seconds gives 7, which
		// is capped at 5.
		long diff = currentUnixTime - staminaLastUsed;
		currentStamina += (int)(diff / 600);  // 10分間隔で1回復
		if (5 < currentStamina) {
			currentStamina = 5;
		}
		return currentStamina;
	}

	private void UpdateStaminaImages(int currentStamina) {
		UpdateStaminaImage (currentStamina, 1, stamina1Image);
		UpdateStaminaImage (currentStamina, 2, stamina2Image);
		UpdateStaminaImage (currentStamina, 3, stamina3Image);
		UpdateStaminaImage (currentStamina, 4, stamina4Image);
		UpdateStaminaImage (currentStamina, 5, stamina5Image);
	}

	/// <summary>
	/// Slots up to staminaNum are drawn white and the rest gray; with 3, icons 1 to 3 are white and
	/// 4 to 5 are gray.
	/// </summary>
	private void UpdateStaminaImage(int staminaNum, int targetNum, Image staminaImage) {
		if (targetNum <= staminaNum) {
			staminaImage.color = new Color (1, 1, 1);
		} else {
			staminaImage.color = new Color (0.5f, 0.5f, 0.5f);
		}
	}

	private void UpdateStaminaInfoText(int currentStamina) {
		// At five or more the text is MAX, with "+n" for any excess; for example, 7 shows MAX+2.
		if (5 <= currentStamina) {
			long overAmount = currentStamina - 5;
			if (0 < overAmount) {
				staminaInfoText.text = StringDef.GetString (StringDef.TextId.TEXT_MAX) + "+" + overAmount.ToString ();
			} else {
				staminaInfoText.text = StringDef.GetString (StringDef.TextId.TEXT_MAX);
			}
			return;
		}
		// Example: 130 seconds since use leaves 470 seconds, shown as "07:50"; an exact multiple
		// of 600 leaves 600, shown as "10:00".
		long diff = currentUnixTime - staminaLastUsed;
		long interval = 600 - (diff % 600);  // 10分間隔
		int min = 0;
		if (interval != 0) {
			min = (int)(interval / 60);
		}
		int sec = (int)(interval - (60 * min));
		staminaInfoText.text = string.Format ("{0:00}:{1:00}", min, sec);
	}

	public void OnClickRecoverButton() {
		if (onClickRecoverStamina != null) {
			onClickRecoverStamina ();
		}
	}
}
