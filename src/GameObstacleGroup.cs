/*
 * Base class for the obstacle visuals created by GameObstacle. It holds the model and the three
 * callbacks that GameObstacle assigns, and subclasses override the move animation.
 */
using UnityEngine;
using System;

public class GameObstacleGroup : MonoBehaviour {

	protected const float INSECT_ORIGIN_SIZE = 150f; // 原画の昆虫サイズ

	public QuestMapObstacleModel questMapObstacleModel;
	protected bool isReverseImage;

	public Action onClickObstacleButton = null;
	public Action onCompleteHalfOfClickedAnimation = null;
	public Action onCompleteClickedAnimation = null;

	public virtual void StartObstacleMoveAnimation() {
	}

	protected void InitializeObstacleImageRotate(RectTransform rectTransform) {
		isReverseImage = QuestUtil.IsReverseInsectImage();
		float scaleX = isReverseImage ? -1f : 1f;
		rectTransform.localScale = new Vector2(scaleX, 1f);

		// The integer Random.Range excludes 15, so the tilt is -15 to 14 degrees.
		int eulerZ = UnityEngine.Random.Range(-15, 15);
		rectTransform.eulerAngles = new Vector3(0, 0, eulerZ);
	}

}
