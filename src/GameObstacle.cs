/*
 * Represents one obstacle on the quest map, with an optional insect hidden behind it. The expected
 * order is Initialize, then SetHideGameInsect, then InitializeGameObstacleGroup. This order
 * matters because the group prefab is chosen by whether an insect is set. Clicking the group
 * starts its move animation. Halfway through, the hidden insect is activated, moved to the
 * obstacle and revealed, and at the end the reference is cleared so the reveal happens once.
 */
using UnityEngine;
using System;

public class GameObstacle : MonoBehaviour {

	[SerializeField] private GameObject obstacleGroupObj;

	private GameObstacleGroup gameObstacleGroup;

	public QuestMapObstacleModel questMapObstacleModel;
	/// <summary>
	/// Cleared when the group's animation completes; null means nothing is hidden or it was already
	/// revealed.
	/// </summary>
	public GameInsect hideGameInsect; // 障害物の後ろに隠れている虫ゲームオブジェクト

	public Action<GameObstacle, QuestMapObstacleModel> onClickObstacleButton = null;

	void Start () {
	}

	public void Initialize(QuestMapObstacleModel questMapObstacleModel) {
		this.questMapObstacleModel = questMapObstacleModel;
	}

	public void SetHideGameInsect(GameInsect hideGameInsect) {
		this.hideGameInsect = hideGameInsect;
	}

	public void InitializeGameObstacleGroup() {
		gameObstacleGroup = CreateGameObstacleGroup();
		// The group's own click starts its move animation; the obstacle adds nothing else to it.
		gameObstacleGroup.onClickObstacleButton = delegate {
			gameObstacleGroup.StartObstacleMoveAnimation();
		};

		gameObstacleGroup.onCompleteHalfOfClickedAnimation = delegate {
			// 障害物が画面からなくなった時のコールバック
			if (hideGameInsect != null) {
				// hideGameInsect使用後はnullになっている

				hideGameInsect.gameObject.SetActive(true);
				RectTransform questObstacleMapRect = this.GetComponent<RectTransform>();
				RectTransform rectTransform = hideGameInsect.GetComponent<RectTransform>();
				// Copies the obstacle's localPosition into the insect's, placing the insect where
				// the obstacle stands in local coordinates.
				rectTransform.localPosition = questObstacleMapRect.localPosition;
				hideGameInsect.AppearInsect();
			}
		};

		gameObstacleGroup.onCompleteClickedAnimation = delegate {
			hideGameInsect = null;
		};
	}

	private GameObstacleGroup CreateGameObstacleGroup() {
		// 障害物の種類に合わせてプレハブからゲームオブジェクトを生成し、
		// 初期化してリストに設定する
		bool isAlertInsect = (hideGameInsect != null) ? true : false;
		// Each prefab is instantiated under obstacleGroupObj. The silhouette, hide and hole groups
		// also receive the insect, while NONE and unknown types get only the model.
		switch (QuestUtil.GetObstacleGroupType(questMapObstacleModel, isAlertInsect)) {
		case QuestUtil.OBSTACLE_GROUP_TYPE.NONE: {
			GameObstacleNoneGroup gameObstacleNoneGroup = ObjectUtil.CreateObjectFromPath<GameObstacleNoneGroup>("Prefabs/Game/GameObstacleNoneGroup", obstacleGroupObj.transform);
			gameObstacleNoneGroup.Initialize(questMapObstacleModel);
			return gameObstacleNoneGroup;
		}
		case QuestUtil.OBSTACLE_GROUP_TYPE.SILHOUETTE: {
				GameObstacleSilhouetteGroup gameObstacleSilhouetteGroup = ObjectUtil.CreateObjectFromPath<GameObstacleSilhouetteGroup>("Prefabs/Game/GameObstacleSilhouetteGroup", obstacleGroupObj.transform);
				gameObstacleSilhouetteGroup.Initialize(questMapObstacleModel, hideGameInsect);
				return gameObstacleSilhouetteGroup;
			}
			
		case QuestUtil.OBSTACLE_GROUP_TYPE.HIDE: {
				GameObstacleHideGroup gameObstacleHideGroup = ObjectUtil.CreateObjectFromPath<GameObstacleHideGroup>("Prefabs/Game/GameObstacleHideGroup", obstacleGroupObj.transform);
				gameObstacleHideGroup.Initialize(questMapObstacleModel, hideGameInsect);
				return gameObstacleHideGroup;
			}
		case QuestUtil.OBSTACLE_GROUP_TYPE.HOLE: {
				GameObstacleHoleGroup gameObstacleHoleGroup = ObjectUtil.CreateObjectFromPath<GameObstacleHoleGroup>("Prefabs/Game/GameObstacleHoleGroup", obstacleGroupObj.transform);
				gameObstacleHoleGroup.Initialize(questMapObstacleModel, hideGameInsect);
				return gameObstacleHoleGroup;
			}
		default: {
				GameObstacleNoneGroup gameObstacleNoneGroup = ObjectUtil.CreateObjectFromPath<GameObstacleNoneGroup>("Prefabs/Game/GameObstacleNoneGroup", obstacleGroupObj.transform);
				gameObstacleNoneGroup.Initialize(questMapObstacleModel);
				return gameObstacleNoneGroup;
			}
		}
	}
}
