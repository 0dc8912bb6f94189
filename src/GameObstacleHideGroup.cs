/*
 * Shows a clickable obstacle sprite that can cover a randomly offset insect image, and plays a
 * two-stage move animation when it is clicked. A click sets isAnimating and raises
 * onClickObstacleButton. StartObstacleMoveAnimation then moves the button. Its completion raises
 * onCompleteHalfOfClickedAnimation and starts the move back. When the move back completes, the
 * insect image and reference are cleared, onCompleteClickedAnimation is raised and clicks are
 * accepted again. The completion handlers are passed to AnimationUtil as method-name strings, so
 * renaming one means updating those strings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameObstacleHideGroup : GameObstacleGroup {

	[SerializeField]
	private Button obstacleButton;

	[SerializeField]
	private Image hideInsectImage;

	private GameInsect hideGameInsect;

	/// <summary>
	/// Set by a click and cleared only at the end of the move back, so it spans the whole click
	/// sequence.
	/// </summary>
	private bool isAnimating;

	public void Initialize(QuestMapObstacleModel questMapObstacleModel, GameInsect hideGameInsect) {
		this.questMapObstacleModel = questMapObstacleModel;
		this.hideGameInsect = hideGameInsect;

		obstacleButton.image.sprite = QuestUtil.GetMapObstacleSprite ( questMapObstacleModel.id );

		var obstacleButtonRectTransform = obstacleButton.GetComponent<RectTransform>();
		InitializeObstacleImageRotate( obstacleButtonRectTransform );

		if ( hideGameInsect != null ) {
			hideInsectImage.sprite = InsectUtil.GetInsectSprite ( hideGameInsect.questMapInsectModel.insectId, hideGameInsect.questMapInsectModel.sex, hideGameInsect.questMapInsectModel.growth, hideGameInsect.questMapInsectModel.colorId );

			var hideInsectImageRectTransform = hideInsectImage.GetComponent<RectTransform>();
			hideInsectImageRectTransform.sizeDelta = InsectUtil.GetInsectSize ( hideGameInsect.questMapInsectModel.sizeRate, hideGameInsect.questMapInsectModel.size, INSECT_ORIGIN_SIZE );

			// Each axis gets an independent value in [-30, 30], so the insect may sit anywhere
			// within a 60 by 60 square around the centre, for example (12.4, -27.1).
			var distance = 30f;
			hideInsectImageRectTransform.localPosition = new Vector2 ( UnityEngine.Random.Range(-distance, distance), UnityEngine.Random.Range(-distance, distance) );
		} else {
			// With no insect the image is hidden up front, so the later SetActive(false) after the
			// move back changes nothing.
			hideInsectImage.gameObject.SetActive ( false );
		}

		this.isAnimating = false;
	}

	//	ボタン押下時
	//
	public void	OnClickObstacleButton() {
		// Clicks during any stage of the sequence are dropped, so the callbacks cannot start
		// overlapping animations.
		if ( isAnimating ) {
			return;
		}

		isAnimating = true;

		if ( onClickObstacleButton != null ) {
			onClickObstacleButton();
		}
	}
	
	//	地形を移動させるアニメーション開始
	//
	public override void StartObstacleMoveAnimation() {
		var obstacleButtonRectTransform = obstacleButton.GetComponent<RectTransform>();

		// The move starts from the button's current local position, and completion is routed to
		// OnCompleteObstacleMoveAnimation on this group's gameObject.
		AnimationUtil.StartClickMoveAnimation ( obstacleButton.gameObject, obstacleButtonRectTransform.transform.localPosition, 40f, 0f, gameObject, "OnCompleteObstacleMoveAnimation" );
	}

	//	地形を移動させるアニメーション完了時
	//
	public void	OnCompleteObstacleMoveAnimation() {
		if ( onCompleteHalfOfClickedAnimation != null ) {
			onCompleteHalfOfClickedAnimation();
		}

		StartObstacleMoveBackAnimation();
	}

	//	地形を移動させる戻りのアニメーション開始
	//
	public void StartObstacleMoveBackAnimation() {
		var obstacleButtonRectTransform = obstacleButton.GetComponent<RectTransform>();

		AnimationUtil.StartClickMoveBackAnimation ( obstacleButton.gameObject, obstacleButtonRectTransform.transform.localPosition, 40f, 0f, gameObject, "OnCompleteObstacleMoveBackAnimation" );
	}

	//	地形を移動させる戻りのアニメーション完了時
	//
	public void	OnCompleteObstacleMoveBackAnimation() {
		// The insect is cleared before onCompleteClickedAnimation runs, so that callback already
		// sees an empty obstacle.
		hideInsectImage.gameObject.SetActive ( false );

		hideGameInsect = null;

		if ( onCompleteClickedAnimation != null ) {
			onCompleteClickedAnimation();
		}

		// The flag is cleared last, so a click raised from inside the callbacks is still ignored.
		isAnimating = false;
	}
}
