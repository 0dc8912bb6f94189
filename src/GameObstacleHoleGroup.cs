/*
 * Shows an obstacle button that may hold a hidden insect image and animates it in two stages when
 * clicked. Unlike the other obstacle groups, it applies no image rotation and no random insect
 * offset, and it animates with the click and click-back animations driven by isReverseImage.
 * Clicks are locked out by isAnimating from the click until the back animation completes. The back
 * animation then hides the insect image, clears the reference and raises
 * onCompleteClickedAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameObstacleHoleGroup : GameObstacleGroup {

	[SerializeField]
	private Button obstacleButton;

	[SerializeField]
	private Image hideInsectImage;

	private GameInsect hideGameInsect;

	private bool isAnimating;

	public void Initialize(QuestMapObstacleModel questMapObstacleModel, GameInsect hideGameInsect) {
		this.questMapObstacleModel = questMapObstacleModel;
		this.hideGameInsect = hideGameInsect;

		obstacleButton.image.sprite = QuestUtil.GetMapObstacleSprite ( questMapObstacleModel.id );

		// The insect image keeps its prefab position here, because it is only given a sprite and a
		// size.
		if ( hideGameInsect != null ) {
			hideInsectImage.sprite = InsectUtil.GetInsectSprite ( hideGameInsect.questMapInsectModel.insectId, hideGameInsect.questMapInsectModel.sex, hideGameInsect.questMapInsectModel.growth, hideGameInsect.questMapInsectModel.colorId );

			var hideInsectImageRectTransform = hideInsectImage.GetComponent<RectTransform>();
			hideInsectImageRectTransform.sizeDelta = InsectUtil.GetInsectSize ( hideGameInsect.questMapInsectModel.sizeRate, hideGameInsect.questMapInsectModel.size, INSECT_ORIGIN_SIZE );
		} else {
			hideInsectImage.gameObject.SetActive ( false );
		}

		this.isAnimating = false;
	}

	//	ボタン押下時
	//
	public void	OnClickObstacleButton() {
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
		// The first stage reports back through the method-name string, which must match
		// OnCompleteObstacleMoveAnimation.
		AnimationUtil.StartClickAnimation ( obstacleButton.gameObject, isReverseImage, gameObject, "OnCompleteObstacleMoveAnimation" );
	}

	//	地形を移動させるアニメーション完了時
	//
	public void	OnCompleteObstacleMoveAnimation() {
		if ( onCompleteHalfOfClickedAnimation != null ) {
			onCompleteHalfOfClickedAnimation();
		}

		// The back stage is started directly from this handler, after the half-way callback has
		// run.
		AnimationUtil.StartClickBackAnimation ( obstacleButton.gameObject, isReverseImage, gameObject, "OnCompleteObstacleMoveBackAnimation" );
	}

	//	地形を移動させる戻りのアニメーション完了時
	//
	public void	OnCompleteObstacleMoveBackAnimation() {
		// The insect is hidden and the reference dropped before the final callback, so listeners
		// see the obstacle as emptied.
		hideInsectImage.gameObject.SetActive ( false );

		hideGameInsect = null;
		
		if ( onCompleteClickedAnimation != null ) {
			onCompleteClickedAnimation();
		}

		// Clearing the lock last keeps re-entrant clicks from the callback ignored.
		isAnimating = false;
	}

}
