/*
 * A daily mission row that, on top of the base row, shows the mission's map background and its
 * target insect.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetDailyMissionListItem : DailyMissionListItem {
    [SerializeField]
    private Image targetBgImage;
    [SerializeField]
    private Image insectImage;

    private void Start() {
    }

    public void Initialize(UserDailyMissionModel userDailyMissionModel) {
        base.Initialize(userDailyMissionModel);
        
        // 対象クエストのイメージを表示する
        targetBgImage.sprite = QuestUtil.GetMapBgSprite(userDailyMissionModel.dailyMission.questMap.id);
        // Map data is built only to read the field size, and the background is drawn at half of
        // it: a 1200 by 800 field gives a 600 by 400 image.
        BaseGameMapData gameMapData = QuestUtil.CreateGameMapData(userDailyMissionModel.dailyMission.questMap.id);
        RectTransform rectTransform = targetBgImage.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(gameMapData.GetFieldWidth() / 2f, gameMapData.GetFieldHeight() / 2f);

        // 対象昆虫のイメージを表示する
        int sex = userDailyMissionModel.dailyMission.sex != 0 ? userDailyMissionModel.dailyMission.sex : (int)GameDef.INSECT_SEX.MALE;
        // The mission sex falls back to male for the sprite when it is 0.
        insectImage.sprite = InsectUtil.GetInsectSprite(userDailyMissionModel.dailyMission.insectId, sex, userDailyMissionModel.dailyMission.growth, userDailyMissionModel.dailyMission.colorType);
    }
}
