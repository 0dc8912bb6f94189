/*
 * Animates the lab experience slider over one second with iTween. Initialize looks up the current
 * level's record, whose exp is the slider's full scale. UpdateGage tweens to the new exp, or to
 * that full exp on a level-up. iTween calls OnUpdateExpValue and CompleteUpdateExpValue by name,
 * so the strings must match the method names. A level-up only raises onLevelUp; otherwise the bar
 * resets to 0 and onCompleteUpdate receives the new user.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaboExpSlider : MonoBehaviour
{

	[SerializeField]
	Slider expSlider;

	private UserModel userModel;

	private UserModel afterUserModel;
	private bool isLevelUp;
	private LaboLevelModel targetLaboLevelModel;

	public System.Action<UserModel> onCompleteUpdate;
	public System.Action<int,int> onUpdateExpValue;
	public System.Action onLevelUp;

	public void Initialize(UserModel userModel) {
		this.userModel = userModel;
		this.afterUserModel = userModel;
		isLevelUp = false;
		targetLaboLevelModel = UserUtil.GetLaboLevelModel (Singleton<GlobalGameData>.I.laboLevels, this.userModel.level);
		UpdateExpValue (this.userModel.exp);
	}

	public void UpdateGage(UserModel afterUserModel, bool isLevelUp) {
		this.isLevelUp = isLevelUp;
		this.afterUserModel = afterUserModel;
		int exp = isLevelUp ? targetLaboLevelModel.exp : afterUserModel.exp;
		UpdateExpGage (userModel.exp, exp);
	}
	public void UpdateExpGage (int beforeExp, int afterExp)
	{
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", beforeExp,
			"to", afterExp,
			"time", 1f,
			"easetype", iTween.EaseType.linear,
			"onupdate", "OnUpdateExpValue",
			"onupdatetarget", gameObject,
			"oncomplete", "CompleteUpdateExpValue",
			"oncompletetarget", gameObject,
			"oncompleteparams", afterExp
		));
	}

	private void OnUpdateExpValue (int value)
	{
		if (onUpdateExpValue != null) {
			// The second argument is the exp gained since the start; from 40 to 55 it is 15.
			onUpdateExpValue (value, value - userModel.exp);
		}
		UpdateExpValue (value);
	}

	private void UpdateExpValue (int value)
	{
		expSlider.value = GetSliderValue (value);
	}

	private void CompleteUpdateExpValue (int value)
	{
		if (isLevelUp) {
			if (onLevelUp != null) {
				onLevelUp ();
			}
			return;
		}

		FinishAnimation ();

	}

	private void FinishAnimation ()
	{

		UpdateExpValue (0);
		if (onCompleteUpdate != null) {
			onCompleteUpdate (afterUserModel);
		}
	}

	private float GetSliderValue (int value)
	{
		// Returns the fraction of the level's exp; 30 of 120 gives 0.25.
		if (value == 0 || targetLaboLevelModel == null) {
			return 0.0f;
		}
		return (float)value / targetLaboLevelModel.exp;
	}
}
