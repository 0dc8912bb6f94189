/*
 * Holds quest rules and lookups: the starting time taken from the deck, dice rolls that decide
 * whether a map insect escapes, moves, walks or is mirrored, how an obstacle hides an insect, and
 * which sprites, map data and spawn rectangles belong to a map or spot. Each roll draws
 * UnityEngine.Random.Range(0, 100), which gives 0 to 99, so a rate of N passes N times in 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestUtil {

	public enum OBSTACLE_GROUP_TYPE {
		NONE = 1,
		SILHOUETTE = 2,
		HIDE = 3,
		HOLE = 4,
	};

	public enum HIDE_TYPE {
		NOTICE = 1,
		SILHOUETTE = 2,
	};

	/// <summary>
	/// Percent chances compared against that 0 to 99 roll.
	/// </summary>
	private const int INSECT_MOVE_RATE = 70;
	private const int INSECT_IMAGE_REVERSE_RATE = 50;
	private const int INSECT_WALK_RATE = 50;

	/// <summary>
	/// Sums hp over deck slots 0 to 2 and skips empty slots, so hp 30, an empty slot and hp 20 give
	/// 50.
	/// </summary>
	public static int GetInitRemainTime(UserDeckModel userDeckModel) {
		int remainTime = 0;
		for (int i = 0; i < 3; i++) {
			UserInsectModel userInsectModel = InsectUtil.GetUserInsectModelFromDeck(userDeckModel, i);
			if (userInsectModel == null) {
				continue;
			}

			remainTime += userInsectModel.hp;
		}
		return remainTime;
	}

	public static Color GetSilhouetteColor() {
		return new Color(0f, 0f, 0f, 0.2f);
	}

	public static bool IsEscape(QuestMapInsectModel questMapInsect) {
		// Growth 1 and 4 never escape; otherwise an escapeRate of 30 gives a 30 in 100 chance.
		if (questMapInsect.growth == 1 || questMapInsect.growth == 4) {
			return false;
		}
		return UnityEngine.Random.Range(0, 100) < questMapInsect.escapeRate;
	}

	public static bool IsMoveInsect(QuestMapInsectModel questMapInsect) {
		if (questMapInsect.growth == 1 || questMapInsect.growth == 4) {
			return false;
		}
		return UnityEngine.Random.Range(0, 100) < INSECT_MOVE_RATE;
	}

	public static bool IsReverseInsectImage() {
		return UnityEngine.Random.Range(0, 100) < INSECT_IMAGE_REVERSE_RATE;
	}

	public static bool IsWalk(int moveType) {
		// Move type 1 never walks.
		if (moveType == 1) {
			return false;
		}
		return UnityEngine.Random.Range(0, 100) < INSECT_WALK_RATE;
	}

	public static HIDE_TYPE GetHideType() {
		if (UnityEngine.Random.Range(0, 100) < 50) {
			return HIDE_TYPE.NOTICE;
		} else {
			return HIDE_TYPE.SILHOUETTE;
		}
	}

	public static OBSTACLE_GROUP_TYPE GetObstacleGroupType(QuestMapObstacleModel questMapObstacleModel, bool isHideInsect) {
		// A visible insect only ever gets HOLE, when the obstacle lists it, or NONE.
		if (!isHideInsect) {
			if (questMapObstacleModel.hideTypes.Contains((int)OBSTACLE_GROUP_TYPE.HOLE)) {
				return OBSTACLE_GROUP_TYPE.HOLE;
			}
			return OBSTACLE_GROUP_TYPE.NONE;
		} else {
			List<OBSTACLE_GROUP_TYPE> typeList = new List<OBSTACLE_GROUP_TYPE>();
			// Hide type ints are cast straight to the enum, so a value listed twice is twice as
			// likely to be picked below.
			foreach (int hideType in questMapObstacleModel.hideTypes) {
				typeList.Add((OBSTACLE_GROUP_TYPE) hideType);
			}

			// An obstacle with no hide types yields NONE instead of indexing an empty list.
			if (typeList.Count <= 0) {
				return OBSTACLE_GROUP_TYPE.NONE;
			}

			// Integer Range excludes its max, so idx stays within the list.
			int idx = UnityEngine.Random.Range(0, typeList.Count);
			return typeList[idx];
		}
	}

	public static Sprite GetMapBgSprite(int questMapId) {
		return Resources.Load<Sprite>("Textures/Game/Map/bg_map_" + questMapId);
	}

	public static Sprite GetMapIconSprite(int questMapId) {
		return Resources.Load<Sprite>("Textures/Game/Map/ic_map_" + questMapId);
	}

	public static Sprite GetMapSpotSprite(int imageType, int colorType) {
		return Resources.Load<Sprite>("Textures/Game/Spot/ic_spot_" + imageType + "_" + colorType);
	}

	public static Sprite GetMapSpotBgSprite(int imageType, int colorType) {
		return Resources.Load<Sprite>("Textures/Game/Spot/bg_spot_" + imageType + "_" + colorType);
	}

	public static Sprite GetMapObstacleSprite(int obstacleId) {
		return Resources.Load<Sprite>("Textures/Game/Spot/ic_obstacle_" + obstacleId);
	}

	public static Sprite GetMapSmallObstacleSprite(int imageType, int colorType) {
		return Resources.Load<Sprite>("Textures/Game/Spot/ic_small_obstacle_" + imageType + "_" + colorType);
	}

	public static BaseGameMapData CreateGameMapData(int questMapId) {
		// Tutorial ids map to their own data classes; any other unlisted id returns null.
		switch (questMapId) {
			case 1:
				return new GameMapData1();
			case 2:
				return new GameMapData2();
			case 3:
				return new GameMapData3();
			case 4:
				return new GameMapData4();
			case TutorialUtil.TUTORIAL_QUEST_MAP_ID:
				return new GameMapDataTutorial1();
			case TutorialUtil.TUTORIAL_QUEST_MAP_ID2:
				return new GameMapDataTutorial2();
			default:
				return null;
		}
	}

	public static Rect GetInsectPositionForSpot(int spotImageType, int position) {
		// Each Rect is built from a position and a size. Spot types 1 and 2 use the same table,
		// position 3 shares its rect with unknown positions, and unknown spot types get the
		// position 1 rect.
		switch (spotImageType) {
			case 1:
				switch (position) {
					case 1:
						return new Rect(new Vector2(-300f, 100f), new Vector2(200f, 500f));
					case 2:
						return new Rect(new Vector2(-100f, 400f), new Vector2(350f, 600f));
					case 3:
					default:
						return new Rect(new Vector2(-280f, 100f), new Vector2(-300f, 100f));
				}
			case 2:
				switch (position) {
					case 1:
						return new Rect(new Vector2(-300f, 100f), new Vector2(200f, 500f));
					case 2:
						return new Rect(new Vector2(-100f, 400f), new Vector2(350f, 600f));
					case 3:
					default:
						return new Rect(new Vector2(-280f, 100f), new Vector2(-300f, 100f));
				}
			default:
				return new Rect(new Vector2(-300f, 100f), new Vector2(200f, 500f));
		}
	}
}
