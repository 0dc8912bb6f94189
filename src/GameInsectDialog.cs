/*
 * Shows a close-up dialog of a caught insect with its stats and held item. Initialize fills every
 * label and sprite, zooms the spot background around the insect's map position and hides the info
 * panels and OK button. OpenDialog starts a chain of tweens: the dialog scales in, the info panels
 * appear, and the item strip stretches open. Only then does the OK button show and the insect
 * animation start. OK shrinks the dialog, reports through onClickOk and destroys the object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameInsectDialog : MonoBehaviour {

	[SerializeField] private Image dialogBg;
	[SerializeField] private Image foundationImage;
	[SerializeField] private Image nightBgImage;
	[SerializeField] private Image insectImage;
	[SerializeField] private Image elementImage;
	[SerializeField] private Text nameText;
	[SerializeField] private Text sexText;
	[SerializeField] private Image growthBgImage;
	[SerializeField] private Text growthText;
	[SerializeField] private Text sizeText;
	[SerializeField] private Text expText;
	[SerializeField] private Text itemText;
	[SerializeField] private GameObject insectInfoObj;
	[SerializeField] private GameObject itemInfoObj;
	[SerializeField] private Button okButton;

	private InsectMoveAnimation insectMoveAnimation;

	public QuestMapSpotModel questMapSpotModel;
	public QuestMapInsectModel questMapInsectModel;
	public bool isReverseImage;
	/// <summary>
	/// Set only when the last opening tween ends. It gates both the insect animation in Update and
	/// the OK button.
	/// </summary>
	public bool isFinishOpenAnimation = false;

	public Action<QuestMapInsectModel> onClickOk = null;

	void Start () {
	}

	void OnDestroy() {
	}

	void Update() {
		if (!isFinishOpenAnimation) {
			return;
		}
		// Runs the animation at 1/1.3 speed; for example, a 0.013 s frame advances it by 0.01.
		insectMoveAnimation.AddTime(Time.deltaTime / 1.3f);
		insectMoveAnimation.UpdateMoveAnimation();
	}

	/// <summary>
	/// Must run before OpenDialog, because Update relies on the move animation created here once
	/// opening finishes.
	/// </summary>
	public void Initialize(QuestMapSpotModel questMapSpotModel, QuestMapInsectModel questMapInsectModel, bool isReverseImage, Vector2 originPos, bool isDay) {
		this.questMapSpotModel = questMapSpotModel;
		this.questMapInsectModel = questMapInsectModel;
		this.isReverseImage = isReverseImage;

		foundationImage.sprite = QuestUtil.GetMapSpotBgSprite(questMapSpotModel.imageType, questMapSpotModel.colorType);
		
		RectTransform rectTransform = foundationImage.GetComponent<RectTransform>();
		
		Vector2 size = Singleton<GameDataManager>.I.mapData.GetSpotFieldSize(this.questMapSpotModel.imageType);

		// sizeDelta doubles the field and localScale doubles it again, so the offset uses
		// scaleSize twice. For example, originPos (100, -50) gives a localPosition of (-400, 200).
		float scaleSize = 2f;
		rectTransform.sizeDelta = new Vector2(size.x * scaleSize, size.y * scaleSize);
		rectTransform.localPosition = new Vector2(-originPos.x * scaleSize * scaleSize, -originPos.y * scaleSize * scaleSize);
		rectTransform.localScale = new Vector2(scaleSize, scaleSize);
		
		insectImage.sprite = InsectUtil.GetInsectSprite(questMapInsectModel.insect.id, questMapInsectModel.sex, questMapInsectModel.growth, questMapInsectModel.colorId);
		elementImage.sprite = InsectUtil.GetElementSprite(questMapInsectModel.insect.element);
		// Mirrors on x to match the facing the insect had on the map.
		if (this.isReverseImage) {
			insectImage.transform.localScale = new Vector3(-1, 1);
		} else {
			insectImage.transform.localScale = new Vector3(1, 1);
		}

		nameText.text = InsectUtil.GetNameString(this.questMapInsectModel.insect, questMapInsectModel.growth, questMapInsectModel.isGotImago);

		sexText.text = InsectUtil.GetSexString(questMapInsectModel.sex);
		sexText.color = InsectUtil.GetSexColor(questMapInsectModel.sex);

		growthText.text = InsectUtil.GetGrowthString(questMapInsectModel.growth);
		growthBgImage.color = InsectUtil.GetGrowthColor(questMapInsectModel.growth);

		sizeText.text = InsectUtil.GetSizeString(questMapInsectModel.size);

		expText.text = questMapInsectModel.exp + " "+ StringDef.GetString(StringDef.TextId.TEXT_LABO_EXP_UNIT);

		// A null or empty item name shows the "none" text.
		if (!string.IsNullOrEmpty(questMapInsectModel.item.name)) {
			itemText.text = questMapInsectModel.item.name;
		} else {
			itemText.text = StringDef.GetString(StringDef.TextId.TEXT_NONE);
		}


		insectMoveAnimation = InsectMoveAnimation.AddInsectMoveAnimation(this.gameObject, questMapInsectModel.moveType);
		// Created without walking and at scale 2, starting from time zero, unlike the random start
		// used on the map.
		insectMoveAnimation.Initialize(insectImage, false, this.isReverseImage, 2f);
		insectMoveAnimation.SetTime(0f);

		// The night overlay shows only when isDay is false.
		nightBgImage.gameObject.SetActive(!isDay);

		isFinishOpenAnimation = false;

		// Kept hidden until the open animation reveals them in order.
		insectInfoObj.SetActive(false);
		itemInfoObj.SetActive(false);
		okButton.gameObject.SetActive(false);
	}

	public void OpenDialog() {
		StartOpenAnimation();
	}

	private void StartOpenAnimation() {
		dialogBg.gameObject.transform.localScale = new Vector2(0, 0);
		iTween.ScaleTo(dialogBg.gameObject,
			iTween.Hash("x", 1f, "y", 1f,
			            "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack,
			            "oncomplete", "OnCompleteOpenAnimation", "oncompletetarget", this.gameObject) );
	}

	public void OnCompleteOpenAnimation() {
		Singleton<SoundManager>.I.PlaySE(SoundManager.SE.levelup_end);

		insectInfoObj.SetActive(true);
		itemInfoObj.SetActive(true);
		StartItemInfoAnimation();
	}

	public void StartItemInfoAnimation() {
		// Starting x at 0 makes the strip stretch horizontally, after a 0.3 s delay.
		itemInfoObj.transform.localScale = new Vector2(0, 1);
		iTween.ScaleTo(itemInfoObj,
						iTween.Hash("x", 1f, "y", 1f,
						            "time", 0.3f, "delay", 0.3f, "easetype", iTween.EaseType.easeInOutBack,
						            "oncomplete", "OnCompleteItemInfoAnimation", "oncompletetarget", this.gameObject) );
	}

	public void OnCompleteItemInfoAnimation() {
		okButton.gameObject.SetActive(true);
		isFinishOpenAnimation = true;
	}

	public void OnClickOkButton() {
		StartCloseAnimation();
	}

	public void StartCloseAnimation() {
		iTween.ScaleTo(dialogBg.gameObject,
			iTween.Hash("x", 0f, "y", 0f,
				"time", 0.3f, "easetype", iTween.EaseType.easeOutCubic,
				"oncomplete", "OnCompleteCloseAnimation", "oncompletetarget", this.gameObject) );
	}

	public void OnCompleteCloseAnimation() {
		// The callback runs before Destroy, so listeners still see this object; Destroy takes
		// effect at the end of the frame.
		if (onClickOk != null) {
			onClickOk(questMapInsectModel);
		}
		
		Destroy(this.gameObject);
	}
}
