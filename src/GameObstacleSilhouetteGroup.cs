/*
 * Shows a rotated obstacle button hiding an insect drawn as a tinted silhouette, and plays a
 * two-stage move animation on click. It matches the hide variant except that the insect image gets
 * QuestUtil's silhouette colour and keeps its prefab position. A click locks further clicks and
 * raises onClickObstacleButton. The move raises the half-way callback and starts the move back.
 * The move back clears the insect and unlocks.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameObstacleSilhouetteGroup : GameObstacleGroup {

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

		var obstacleButtonRectTransform = obstacleButton.GetComponent<RectTransform>();
		InitializeObstacleImageRotate( obstacleButtonRectTransform );

		if ( hideGameInsect != null ) {
			hideInsectImage.sprite = InsectUtil.GetInsectSprite ( hideGameInsect.questMapInsectModel.insectId, hideGameInsect.questMapInsectModel.sex, hideGameInsect.questMapInsectModel.growth, hideGameInsect.questMapInsectModel.colorId );
			// The tint is applied over the normal insect sprite, so the silhouette look depends
			// entirely on the colour returned here.
			hideInsectImage.color = QuestUtil.GetSilhouetteColor();

			var hideInsectImageRectTransform = hideInsectImage.GetComponent<RectTransform>();
			// The image is sized from the insect's size rate and size relative to the base
			// 120-unit origin size.
			hideInsectImageRectTransform.sizeDelta = InsectUtil.GetInsectSize ( hideGameInsect.questMapInsectModel.sizeRate, hideGameInsect.questMapInsectModel.size, INSECT_ORIGIN_SIZE );
		} else {
			// Without an insect only the obstacle shows, and the later hide step has no effect.
			hideInsectImage.gameObject.SetActive ( false );
		}

		this.isAnimating = false;
	}

	//	ボタン押下時
	//
	public void	OnClickObstacleButton() {
		// Ignores clicks until OnCompleteObstacleMoveBackAnimation clears the flag.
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

		AnimationUtil.StartClickMoveAnimation ( obstacleButton.gameObject, obstacleButtonRectTransform.transform.localPosition, 40f, 0f, gameObject, "OnCompleteObstacleMoveAnimation" );
	}

	//	地形を移動させるアニメーション完了時
	//
	public void	OnCompleteObstacleMoveAnimation() {
		if ( onCompleteHalfOfClickedAnimation != null ) {
			onCompleteHalfOfClickedAnimation();
		}

		// Chains straight into the return move, so the half-way callback runs between the two
		// stages.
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
		// The silhouette is removed only after the obstacle has returned, and before listeners are
		// told the sequence ended.
		hideInsectImage.gameObject.SetActive ( false );

		hideGameInsect = null;

		if ( onCompleteClickedAnimation != null ) {
			onCompleteClickedAnimation();
		}

		// Unlocking last means clicks raised from inside the callback are still ignored.
		isAnimating = false;
	}
}
