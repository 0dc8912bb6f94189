/*
 * Story dialog that shows one scene per tap. Each scene sets the left and/or right speaker
 * portraits, the balloon style and the message, with <USER_NAME> replaced by the player's name.
 * Initialize stores the scenes, shows the first one and starts a looping fade on the next-arrow,
 * and OnClickNext advances. A tap after the last scene fires onFinishedStory and closes the
 * dialog, and later taps are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoryBaloonDialog : Dialog
{
	//左側のキャラクター画像
	[SerializeField]
	private Image leftTellerImage;
	//右側のキャラクター画像
	[SerializeField]
	private Image rightTellerImage;
	//吹き出しの背景画像
	[SerializeField]
	private Image baloonBgImage;

	//吹き出しの向きを調整する画像
	[SerializeField]
	private Image baloonDirectionImage;

	//名前の枠の背景画像
	[SerializeField]
	private Image nameFrameBgImage;
	//名前のテキスト
	[SerializeField]
	private Text nameText;
	//メッセージのテキスト
	[SerializeField]
	private Text messageText;
	//メッセージを進めるボタンの矢印画像
	[SerializeField]
	private Image nextArrowImage;

	//ストーリーのインデックス
	private int storyIndex;
	//ストーリー再生終了
	private bool isFinishAnimation;

	//ストーリーの情報
	private List<StorySceneModel> storyScenes = new List<StorySceneModel> ();

	/// <summary>
	/// Invoked once, before the dialog closes, on the first tap after the last scene.
	/// </summary>
	public System.Action onFinishedStory;

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="storyScenes">ストーリー情報</param>
	public void Initialize (List<StorySceneModel> storyScenes)
	{
		// Scene 0 is shown immediately, so an empty list closes the dialog inside Initialize.
		this.storyScenes = storyScenes;
		storyIndex = 0;
		isFinishAnimation = false;

		UpdateStoryScene ();
		StartArrowAnimation ();
	}

	//矢印の点滅
	private void StartArrowAnimation ()
	{
		SetArrowImageColor (0f);
		// Alpha goes from 0 to 1 every 1.5 seconds and restarts instead of fading back; iTween
		// calls OnUpdatedArrowAnimation on this dialog's GameObject at each step.
		iTween.ValueTo (nextArrowImage.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 1.5f, "loopType", "loop", "easetype", iTween.EaseType.linear, "onupdate", "OnUpdatedArrowAnimation", "onupdatetarget", gameObject));
	}

	private void OnUpdatedArrowAnimation (float alpha)
	{
		SetArrowImageColor (alpha);
	}

	//矢印の透明度更新
	private void SetArrowImageColor (float alpha)
	{
		Color originalColor = nextArrowImage.color;
		nextArrowImage.color = new Color (originalColor.r, originalColor.g, originalColor.b, alpha);
	}

	//ストーリー再生
	private void UpdateStoryScene ()
	{
		//ストーリーを見終わっている場合は処理を終了
		if (isFinishAnimation) {
			return;
		}
		//読むものが無くなった場合はダイアログを終了する
		if (storyScenes.Count <= storyIndex) {
			//ストーリー終了処理があれば、発火して処理を行う
			if (onFinishedStory != null) {
				onFinishedStory ();
			} 
			isFinishAnimation = true;
			this.CloseDialog ();
			return;
		}
		//ストーリー更新
		StorySceneModel storyModel = storyScenes [storyIndex];
		//名前の表示を気にしない吹き出しかどうか
		if (storyModel.baloonType == 1) {
			// Balloon type 1 shows the name frame and the direction pointer; other types hide
			// both.
			nameFrameBgImage.gameObject.SetActive (true);
			baloonDirectionImage.gameObject.SetActive (true);
		} else {
			nameFrameBgImage.gameObject.SetActive (false);
			baloonDirectionImage.gameObject.SetActive (false);
		}
		//左側のテキスト担当者がいるかどうか
		if (storyModel.leftImageId != 0) {
			leftTellerImage.gameObject.SetActive (true);
			leftTellerImage.sprite = StoryUtil.GetTellerSprite (storyModel.leftImageId);
			baloonDirectionImage.sprite = Resources.Load<Sprite> ("Textures/Story/ic_baloon_left");
			nameText.text = storyModel.leftImageName;
		} else {
			leftTellerImage.gameObject.SetActive (false);
		}
		//右側のテキスト担当者がいるかどうか
		if (storyModel.rightImageId != 0) {
			// When both speakers are set, the right side's pointer sprite and name win because
			// they are applied last.
			rightTellerImage.gameObject.SetActive (true);
			rightTellerImage.sprite = StoryUtil.GetTellerSprite (storyModel.rightImageId);
			baloonDirectionImage.sprite = Resources.Load<Sprite> ("Textures/Story/ic_baloon_right");
			nameText.text = storyModel.rightImageName;
		} else {
			rightTellerImage.gameObject.SetActive (false);
		}
		baloonBgImage.gameObject.SetActive (true);
		baloonBgImage.sprite = StoryUtil.GetBaloonSprite (storyModel.baloonType);
		// storyIndex advances only after a scene is shown, so it always points at the next scene
		// to display.
		messageText.text = storyModel.message.Replace ("<USER_NAME>", Singleton<GlobalGameData>.I.userName);
		storyIndex++;
	}

	/// <summary>
	/// メッセージをタップして、次に進む
	/// </summary>
	public void OnClickNext ()
	{
		UpdateStoryScene ();
	}
}
