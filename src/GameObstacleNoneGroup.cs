/*
 * Shows an obstacle button with no hidden insect and plays the same two-stage move animation as
 * the other obstacle groups when it is clicked. A click is accepted only while isAnimating is
 * false. The move then raises onCompleteHalfOfClickedAnimation and starts the move back. The move
 * back raises onCompleteClickedAnimation and re-enables clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameObstacleNoneGroup : GameObstacleGroup {

	[SerializeField]
	private Button obstacleButton;

	private bool isAnimating;

	public void Initialize(QuestMapObstacleModel questMapObstacleModel) {
		this.questMapObstacleModel = questMapObstacleModel;

		obstacleButton.image.sprite = QuestUtil.GetMapObstacleSprite ( questMapObstacleModel.id );

		var obstacleButtonRectTransform = obstacleButton.GetComponent<RectTransform>();
		// The obstacle sprite's rotation is set up by the base group from the button's
		// RectTransform.
		InitializeObstacleImageRotate( obstacleButtonRectTransform );

		this.isAnimating = false;
	}

	//	ボタン押下時
	//
	public void	OnClickObstacleButton() {
		// This guard blocks repeat clicks from the first click until the move-back completion.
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

		// The move starts from wherever the button currently sits, and the string names the
		// completion handler below.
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
		// Here only the final callback and unlocking remain, because this group has no insect to
		// hide.
		if ( onCompleteClickedAnimation != null ) {
			onCompleteClickedAnimation();
		}

		isAnimating = false;
	}
}
