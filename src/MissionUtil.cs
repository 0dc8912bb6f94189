/*
 * Builds the player-facing daily mission text by switching on the mission type and filling its
 * count, target element or map name into rich-text strings, with the key parts wrapped in color
 * tags. An unrecognized type yields an empty string.
 */
using UnityEngine;

public class MissionUtil {

	public static string GetDailyMissionDescription(DailyMissionModel dailyMissionModel) {
		switch ((GameDef.DAILY_MISSION_TYPE) dailyMissionModel.type) {
			case GameDef.DAILY_MISSION_TYPE.FEED_COUNT:
				return string.Format("虫にえさを<color=#ff4040>{0}回</color>あげよう！", dailyMissionModel.count);
			case GameDef.DAILY_MISSION_TYPE.EVOLVE_COUNT:
				// A positive target names the specific element to evolve through InsectUtil; zero
				// or less falls back to the generic wording.
				if (0 < dailyMissionModel.target) {
					return string.Format("<color=#ff4040>{0}</color>を進化させよう！", InsectUtil.GetElementString(dailyMissionModel.target));
				} else {
					return "虫を進化させよう！";
				}
			case GameDef.DAILY_MISSION_TYPE.GREET_COUNT:
				string descriptionGreet = string.Format("<color=#ff4040>{0}回</color>あいさつしよう！", dailyMissionModel.count);
				// The map name is prefixed only when a map is set and its id is nonzero, so an id
				// of 0 gives the wording without a map.
				if (dailyMissionModel.questMap != null && dailyMissionModel.questMap.id != 0) {
					return string.Format("<color=#ff4040>{0}</color>で", dailyMissionModel.questMap.name) + descriptionGreet;
				} else {
					return descriptionGreet;
				}
			case GameDef.DAILY_MISSION_TYPE.QUEST_COUNT:
				string descriptionSearch = string.Format("<color=#ff4040>{0}回</color>探索しよう！", dailyMissionModel.count);
				if (dailyMissionModel.questMap != null && dailyMissionModel.questMap.id != 0) {
					return string.Format("<color=#ff4040>{0}</color>を", dailyMissionModel.questMap.name) + descriptionSearch;
				} else {
					return descriptionSearch;
				}
			case GameDef.DAILY_MISSION_TYPE.TARGET:
				return string.Format("<color=#ff4040>{0}</color>で<color=#ff4040>ターゲットの虫</color>をスキャンしよう！", dailyMissionModel.questMap.name);
		}
		return string.Empty;
	}
}
