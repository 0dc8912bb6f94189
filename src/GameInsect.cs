/*
 * Displays one insect on the quest map as a small state machine over VIEW_STATUS. Initialize sizes
 * the object, picks the sprite and attaches an InsectMoveAnimation, and InitStatus then chooses
 * the starting state from the obstacle flag and the model. Update runs only while the game is
 * PLAYING and advances one shared timer. The hide-notice blink, the escape countdown and the
 * periodic escape check all read that timer and reset it. Clicks reveal a hidden insect or start
 * the catch sequence, which reports through onBeginCatchInsect and onCatchInsect, while a finished
 * escape reports through onEscapeInsect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameInsect : MonoBehaviour {

	/// <summary>
	/// Base edge length in pixels, used both to size the RectTransform and to scale the random walk
	/// distance.
	/// </summary>
	private const float INSECT_ORIGIN_SIZE = 150f; // 原画の昆虫サイズ

	/// <summary>
	/// STOP starts at 1. ESCAPE is the timed warning phase run by Update, and ESCAPE_ANIMATION is
	/// the running flee tween.
	/// </summary>
	public enum VIEW_STATUS {
		STOP = 1,
		MOVE,
		HIDE,
		ESCAPE,
		ESCAPE_ANIMATION,
	};

	private const float JUDGE_ESCAPE_DURATION = 3.0f; // 逃げ判定処理の間隔時間
	private const float MIN_HIDE_NOTICE_DURATION = 1.0f; // 隠れた状態の虫のその場に表示される間隔時間の最小値
	private const float MAX_HIDE_NOTICE_DURATION = 5.0f; // 隠れた状態の虫のその場に表示される間隔時間の最大値
	private const float HIDE_NOTICE_DISP_DURATION = 0.5f; // 隠れた状態の虫が表示される間隔時間

	[SerializeField] private Image insectImage;
	[SerializeField] private Image exclamationImage;
	[SerializeField] private Image exclamationBaloonImage;
	[SerializeField] private Image noticeImage;

	private InsectMoveAnimation insectMoveAnimation;

	public QuestMapInsectModel questMapInsectModel;

	public Action<GameInsect, QuestMapInsectModel> onBeginCatchInsect;
	public Action<GameInsect, QuestMapInsectModel> onCatchInsect;
	public Action<QuestMapInsectModel> onEscapeInsect;

	private VIEW_STATUS viewStatus = VIEW_STATUS.STOP;
	private QuestUtil.HIDE_TYPE hideType = QuestUtil.HIDE_TYPE.NOTICE; // 隠れた時の見え方の種類（パーティクルに気付く/シルエット/完全に隠れた状態）
	private bool isReverseImage = false;
	private float noticeInterval; // 隠れた状態の虫が表示される間隔時間
	/// <summary>
	/// Shared timer, reset by the periodic escape check, by the hide-notice blink and on entering
	/// ESCAPE, so only one of these uses it at a time.
	/// </summary>
	private float time; // 経過時間

	void Start () {
	}

	void Update () {
		// Returning before adding deltaTime means every timer here pauses while the game is not
		// PLAYING.
		if (Singleton<GameDataManager>.I.gameStatusNotifObj.Value != GameDef.GAME_STATUS.PLAYING) {
			return;
		}

		time += Time.deltaTime;

		// HIDE and ESCAPE return early, so neither movement nor the escape check runs in those
		// states.
		if (viewStatus == VIEW_STATUS.HIDE) {
			UpdateHideAnimation();
			return;
		}

		if (viewStatus == VIEW_STATUS.ESCAPE) {
			UpdateEscapeAnimation();
			return;
		}

		if (viewStatus == VIEW_STATUS.MOVE) {
			// 移動状態
			insectMoveAnimation.AddTime(Time.deltaTime);
			insectMoveAnimation.UpdateMoveAnimation();
		}

		// Runs every 3 seconds of play; with a 0.016 s frame time that is about every 188 frames.
		// It also resets time in ESCAPE_ANIMATION, where JudgeEscape returns false.
		if (JUDGE_ESCAPE_DURATION <= time) {
			// 逃げる判定を行う
			if (JudgeEscape()) {
				SetViewStatus(VIEW_STATUS.ESCAPE);
			}
			// Also resets time right after entering ESCAPE, so UpdateEscapeAnimation counts its
			// 0.3 s and 0.8 s from zero.
			time = 0f;
		}
	}

	public void Initialize(QuestMapInsectModel questMapInsectModel) {
		this.questMapInsectModel = questMapInsectModel;

		RectTransform orginSizeRectTransform = GetComponent<RectTransform>();
		// Size is derived from the model's sizeRate and size relative to the 150 px base.
		orginSizeRectTransform.sizeDelta = InsectUtil.GetInsectSize(questMapInsectModel.sizeRate, questMapInsectModel.size, INSECT_ORIGIN_SIZE);

		insectImage.sprite = InsectUtil.GetInsectSprite(questMapInsectModel.insect.id, questMapInsectModel.sex, questMapInsectModel.growth, questMapInsectModel.colorId);
		this.time = 0f;

		exclamationImage.gameObject.SetActive(false);
		exclamationBaloonImage.gameObject.SetActive(false);
		SetIsHide(false);

		insectMoveAnimation = InsectMoveAnimation.AddInsectMoveAnimation(this.gameObject, questMapInsectModel.moveType);
		// Keeps isReverseImage in step with the walk animation's flips, so the appear and click
		// tweens keep the insect's current facing.
		insectMoveAnimation.onChangeReverseImage = delegate(bool isReverseImage) {
			this.isReverseImage = isReverseImage;
		};

		// Before the tutorial is complete every insect walks; after it, the move type decides.
		bool isWalk = true;
		if (TutorialUtil.IsCompleteTutorial()) {
			// チュートリアル完了後のみ呼ぶ
			isWalk = QuestUtil.IsWalk(questMapInsectModel.moveType);
		}

		// 画像の向きをランダムに設定
		this.isReverseImage = QuestUtil.IsReverseInsectImage();
		insectMoveAnimation.Initialize(insectImage, isWalk, this.isReverseImage, 1f);

		// アニメーションの初期時間をランダムに設定
		insectMoveAnimation.SetTime(UnityEngine.Random.Range(0f, insectMoveAnimation.GetWalkDuration()));

		// 移動スピードをランダムに設定
		float randomSize = UnityEngine.Random.Range(0.8f, 1.3f);
		// Walk distance ranges from 150 × 0.8 = 120 to 150 × 1.3 = 195.
		float walkMoveValue = INSECT_ORIGIN_SIZE * randomSize;
		insectMoveAnimation.SetWalkMoveValue(walkMoveValue);
	}

	/// <summary>
	/// 昆虫コントローラー初期化後に任意で呼ばれる初期化
	/// ゲームオブジェクトの位置などを反映させた初期化
	/// </summary>
	/// <param name="isBehindObstacle">障害物で隠れているかどうか</param>
	public void InitStatus(bool isBehindObstacle) {
		// Requires Initialize first, since it uses insectMoveAnimation. It records the current
		// position as the walk origin, so the object must already be placed.
		insectMoveAnimation.UpdateOriginPos();
		SetViewStatus(DrawViewStatus(isBehindObstacle));
	}

	/// <summary>
	/// 描画する状態の取得
	/// </summary>
	/// <param name="isBehindObstacle">障害物で隠れているかどうか</param>
	private VIEW_STATUS DrawViewStatus(bool isBehindObstacle) {
		// Precedence is obstacle, then hidden, then escape, then stop or move. For example, an
		// insect that is hidden and also behind an obstacle gets STOP. On the first call
		// viewStatus is still STOP, so JudgeEscape can return true.
		if (isBehindObstacle) {
			return VIEW_STATUS.STOP;
		}

		if (questMapInsectModel.isHide) {
			return VIEW_STATUS.HIDE;
		}

		if (JudgeEscape()) {
			return VIEW_STATUS.ESCAPE;
		}

		if (TutorialUtil.IsCompleteTutorial() && !QuestUtil.IsMoveInsect(questMapInsectModel)) {
			return VIEW_STATUS.STOP;
		}

		return VIEW_STATUS.MOVE;
	}

	/// <summary>
	/// Only HIDE and ESCAPE_ANIMATION have side effects; the other states are just recorded and
	/// read by Update.
	/// </summary>
	private void SetViewStatus(VIEW_STATUS viewStatus) {
		this.viewStatus = viewStatus;
		switch (viewStatus) {
		case VIEW_STATUS.STOP:
			break;
		case VIEW_STATUS.MOVE:
			break;
		case VIEW_STATUS.HIDE:
			SetIsHide(true);
			break;
		case VIEW_STATUS.ESCAPE:
			break;
		case VIEW_STATUS.ESCAPE_ANIMATION:
			StartEscapeAnimation();
			break;
		}
	}

	public Vector2 GetOriginPos() {
		return insectMoveAnimation.GetOriginPos();
	}

	private void SetIsHide(bool value) {
		// 隠れた状態
		if (value) {
			// The hide type is drawn anew on each hide. NOTICE makes the image nearly transparent
			// with a random 1–5 s blink interval, SILHOUETTE tints it, and any other type leaves
			// the color unchanged.
			hideType = QuestUtil.GetHideType();
			switch (hideType) {
			case QuestUtil.HIDE_TYPE.NOTICE:
				noticeInterval = UnityEngine.Random.Range(MIN_HIDE_NOTICE_DURATION, MAX_HIDE_NOTICE_DURATION);
				insectImage.color = new Color(1f, 1f, 1f, 0.01f); // 見えないようにする
				break;
			case QuestUtil.HIDE_TYPE.SILHOUETTE:
				insectImage.color = QuestUtil.GetSilhouetteColor();
				break;
			}

		} else {
			// Un-hiding restores fully opaque white, undoing either the transparency or the
			// silhouette tint.
			insectImage.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// In NOTICE mode, noticeImage alternates between hidden for noticeInterval and shown for 0.5
	/// s, reusing time. With noticeInterval 2.7 it appears at 2.7 s, vanishes at 3.2 s, and the
	/// cycle repeats.
	/// </summary>
	private void UpdateHideAnimation() {
		if (viewStatus != VIEW_STATUS.HIDE) {
			return;
		}

		if (hideType != QuestUtil.HIDE_TYPE.NOTICE) {
			// その場に虫が隠れたパーティクルに気付く状態ではない場合はここで終了
			return;
		}
		if (noticeImage.gameObject.activeSelf) {
			if (HIDE_NOTICE_DISP_DURATION <= time) {
				noticeImage.gameObject.SetActive(false);
				time = 0f;
			}
		} else {
			if (noticeInterval <= time) {
				noticeImage.gameObject.SetActive(true);
				time = 0f;
			}
		}
	}

	// その場に虫が隠れたパーティクルに気付く状態の虫が表示された時の処理
	public void AppearInsect() {
		SetIsHide(false);
		StartAppearAnimation();
	}

	private void StartAppearAnimation() {
		insectImage.gameObject.transform.localScale = new Vector2(0f, 0f);
		// Grows from zero to x = ±1 so the sign keeps the current facing. The exclamation pops in
		// over 0.1 s alongside it.
		iTween.ScaleTo(insectImage.gameObject,
		               iTween.Hash("x", isReverseImage ? -1f : 1f, "y", 1f,
		                           "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack,
		                           "oncomplete", "OnCompleteAppearAnimation", "oncompletetarget", this.gameObject) );

		exclamationImage.gameObject.SetActive(true);
		exclamationImage.gameObject.transform.localScale = new Vector2(0f, 0f);
		iTween.ScaleTo(exclamationImage.gameObject,
			           iTween.Hash("x", 1f, "y", 1f,
		                           "time", 0.1f, "easetype", iTween.EaseType.linear,
		                           "oncomplete", "OnCompleteAppearExclamationAnimation", "oncompletetarget", this.gameObject) );

		Singleton<SoundManager>.I.PlaySE(SoundManager.SE.game_insect_appear);
	}

	public void OnCompleteAppearAnimation() {
		// Once the appear tween ends, walking restarts from the current spot, the state becomes
		// MOVE and the notice marker is cleared.
		insectMoveAnimation.SetOriginPosTime();
		insectMoveAnimation.SetIsWalk(true);
		SetViewStatus(VIEW_STATUS.MOVE);
		noticeImage.gameObject.SetActive(false);
	}

	public void OnCompleteAppearExclamationAnimation() {
		// Removes the exclamation 0.2 s after it finishes popping in.
		CommonUIUtil.InvokeAction(this, HideExclamationImage, 0.2f);
	}

	public void HideExclamationImage() {
		exclamationImage.gameObject.SetActive(false);
	}

	private bool JudgeEscape() {
		// Only a stopped or moving insect can start escaping; QuestUtil.IsEscape makes the actual
		// decision.
		if (viewStatus != VIEW_STATUS.STOP && viewStatus != VIEW_STATUS.MOVE) {
			return false;
		}
		return QuestUtil.IsEscape(questMapInsectModel);
	}

	private void UpdateEscapeAnimation() {
		if (viewStatus != VIEW_STATUS.ESCAPE) {
			return;
		}
		// In the warning phase the balloon shows at 0.3 s and the flee tween starts at 0.8 s.
		// After that the state changes and this method stops acting.
		if (0.3f <= time) {
			exclamationBaloonImage.gameObject.SetActive(true);
		}
		if (0.8f <= time) {
			SetViewStatus(VIEW_STATUS.ESCAPE_ANIMATION);
		}
	}

	private void StartEscapeAnimation() {
		// Shrinks the balloon over 0.2 s while the image slides 2000 units off in one direction
		// over 1 s, then OnCompleteEscapeAnimation fires.
		iTween.ScaleTo(exclamationBaloonImage.gameObject,
			iTween.Hash("x", 0f, "y", 0f,
				"time", 0.2f, "easetype", iTween.EaseType.easeInOutBounce));

		// ランダムに逃げる方向を決める
		Vector2 moveValue = GetEscapeMoveValue();
		RectTransform insectRect = insectImage.GetComponent<RectTransform>();
		iTween.MoveTo(insectImage.gameObject,
			iTween.Hash("x", insectRect.transform.localPosition.x + moveValue.x, "y", insectRect.transform.localPosition.y + moveValue.y,
				"islocal", true, "time", 1f, "easetype", iTween.EaseType.linear,
				"oncomplete", "OnCompleteEscapeAnimation", "oncompletetarget", this.gameObject));
	}

	private Vector2 GetEscapeMoveValue() {
		float MOVE_VALUE = 2000f;

		// The integer Random.Range excludes its upper bound, so select is 1 to 4 and maps to
		// right, left, up or down.
		int select = UnityEngine.Random.Range(1, 5);
		switch (select) {
		case 1:
			return new Vector2(MOVE_VALUE, 0f);
		case 2:
			return new Vector2(-MOVE_VALUE, 0f);
		case 3:
			return new Vector2(0f, MOVE_VALUE);
		case 4:
			return new Vector2(0f, -MOVE_VALUE);
		}
		return new Vector2(0f, 0f);
	}

	public void OnCompleteEscapeAnimation() {
		// Only notifies listeners; this object is not deactivated or destroyed here.
		if (onEscapeInsect != null) {
			onEscapeInsect(questMapInsectModel);
		}
	}

	public bool IsReverseImage() {
		return isReverseImage;
	}

	public void OnClickInsect() {
		// Escaping insects ignore clicks, and a hidden one is revealed instead of caught.
		if (viewStatus == VIEW_STATUS.ESCAPE || viewStatus == VIEW_STATUS.ESCAPE_ANIMATION) {
			return;
		}

		if (viewStatus == VIEW_STATUS.HIDE) {
			// その場に虫が隠れたパーティクルに気付く状態の虫が表示された時の処理
			AppearInsect();
			return;
		}
		Singleton<SoundManager>.I.PlaySE(SoundManager.SE.common_click);

		if (onBeginCatchInsect != null) {
			onBeginCatchInsect(this, questMapInsectModel);
		}

		// When the click tween finishes it calls OnCompleteClickAnimation on this object, which
		// completes the catch.
		AnimationUtil.StartClickAnimation(insectImage.gameObject, isReverseImage, this.gameObject, "OnCompleteClickAnimation");
	}

	public void OnCompleteClickAnimation() {
		// 終わり
		if (onCatchInsect != null) {
			// onCatchInsect fires before the return animation, which has no completion callback.
			onCatchInsect(this, questMapInsectModel);
		}

		AnimationUtil.StartClickBackAnimation(insectImage.gameObject, isReverseImage, null, null);
	}
}
