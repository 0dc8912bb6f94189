/*
 * Animates an insect's experience slider one level at a time, with each segment filling the bar
 * toward that level's required exp. UpdateGage starts the first segment, and an iTween value tween
 * drives UpdateExpValue every frame. When a segment ends at the requirement, the remaining addExp
 * is reduced, the level goes up and onLevelUp fires. The caller must then call ContinueUpdateGage,
 * which either animates the next level from zero or, at max level, ends. The run also ends when a
 * segment stops short of the requirement, and onCompleteUpdate then receives the insect model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InsectExpSlider : MonoBehaviour {

	[SerializeField]
	private Slider expSlider;

	private UserInsectModel userInsectModel;
	private int addExp;
	private int currentLevel;
	private InsectLevelModel targetInsectLevelModel;
	/// <summary>
	/// The starting exp of the running segment, used to work out how much of addExp it used up.
	/// </summary>
	private int segmentBeforeExp;

	public Action<UserInsectModel> onCompleteUpdate;
	public Action<int> onLevelUp;

	public void Initialize(UserInsectModel userInsectModel) {
		this.userInsectModel = userInsectModel;
		targetInsectLevelModel = InsectUtil.GetInsectLevelModel (Singleton<GlobalGameData>.I.insectLevels, userInsectModel.level);
		UpdateExpValue (userInsectModel.exp);
	}

	/// <summary>
	/// beforeExp is the exp already inside currentLevel; the target level model is looked up again
	/// so the bar scale matches that level.
	/// </summary>
	public void UpdateGage(int addExp, int currentLevel, int beforeExp) {
		this.addExp = addExp;
		this.currentLevel = currentLevel;
		targetInsectLevelModel = InsectUtil.GetInsectLevelModel (Singleton<GlobalGameData>.I.insectLevels, this.currentLevel);
		StartExpGageAnimation(beforeExp, GetAfterExp(beforeExp));
	}

	public void ContinueUpdateGage() {
		// A new level starts with an empty bar and an animation from zero; at max level the run
		// finishes instead of animating.
		if (!InsectUtil.IsMaxLevel (Singleton<GlobalGameData>.I.insectMaxLevels, this.userInsectModel.growth, this.currentLevel)) {
			UpdateExpValue (0);
			targetInsectLevelModel = InsectUtil.GetInsectLevelModel (Singleton<GlobalGameData>.I.insectLevels, this.currentLevel);
			StartExpGageAnimation (0, GetAfterExp(0));
		} else {
			FinishAnimation ();
		}
	}
	
	public void StartExpGageAnimation(int beforeExp, int afterExp) {
		segmentBeforeExp = beforeExp;
		// The tween runs for one second on a linear ease and passes afterExp to the completion
		// handler, which compares it with the requirement.
		iTween.ValueTo (
			gameObject,
			iTween.Hash (
				"from",
				beforeExp,
				"to",
				afterExp,
				"time", 1.0f,
				"easetype", iTween.EaseType.linear,
				"onupdate", "UpdateExpValue",
				"onupdatetarget", gameObject,
				"oncomplete", "OnCompleteUpdateExpGageAnimation",
				"oncompletetarget", gameObject,
				"oncompleteparams", afterExp
			)
		);
	}

	private void UpdateExpValue(int value) {
		expSlider.value = GetSliderValue (value);
	}

	/// <summary>
	/// Reaching the level's requirement takes the exp this segment added off addExp and raises the
	/// level; the caller must call ContinueUpdateGage to go on.
	/// </summary>
	private void OnCompleteUpdateExpGageAnimation(int value) {	
		if (targetInsectLevelModel != null && targetInsectLevelModel.exp <= value) {
			addExp -= value - segmentBeforeExp;
			currentLevel++;
			if (onLevelUp != null) {
				onLevelUp (currentLevel);
			}
		} else {
			FinishAnimation ();
		}
	}

	private void FinishAnimation() {
		if (onCompleteUpdate != null) {
			onCompleteUpdate (userInsectModel);
		}
	}

	private float GetSliderValue(int value) {
		// Without a level model the fill is 0, otherwise it is exp over requirement; for example,
		// 30 of 120 gives 0.25.
		if (value == 0 || targetInsectLevelModel == null) {
			return 0;
		}
		return (float)value / targetInsectLevelModel.exp;
	}

	/// <summary>
	/// Clamps to the requirement. Example: requirement 100, before 80 and add 50 give 100. On
	/// completion addExp becomes 50 - 20 = 30, and the next level animates from 0 to 30.
	/// </summary>
	private int GetAfterExp(int beforeExp) {
		if (targetInsectLevelModel == null) {
			return 0;
		}
		if (targetInsectLevelModel.exp < beforeExp + addExp) {
			return targetInsectLevelModel.exp;
		}
		return beforeExp + addExp;
	}
}
