/*
 * Builds the quest map list inside a scroll content from prefabs: an optional upcoming-quest entry
 * first, then one entry per quest map. Clicks on quest entries are forwarded to onClickQuestList
 * with their map. The upcoming entry gets no click handler and is not kept in questListItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestListDialog : Dialog {
	[SerializeField] 
	private GameObject contentObj;

	List<QuestListItem> questListItems = new List<QuestListItem>();

    private List<QuestMapModel> questMapModels;
    private NextQuestMapModel nextQuestMapModel;
    public System.Action<QuestMapModel> onClickQuestList;
    
    private void Start() {
    }

    public void Initialize(List<QuestMapModel> questMapModels, NextQuestMapModel nextQuestMapModel) {
        this.questMapModels = questMapModels;
        this.nextQuestMapModel = nextQuestMapModel;
        CreateQuestListItems();
    }

    private void CreateQuestListItems() {
        RectTransform rectTransform = contentObj.GetComponent<RectTransform>();
        // Resets the content to y -600 before filling it, so the list opens at the same scroll
        // position each time.
        rectTransform.localPosition = new Vector3(0, -600f, 0);

        // An id of 0 is treated the same as having no upcoming quest.
        if (nextQuestMapModel != null && nextQuestMapModel.id != 0) {
            CreateNextQuestListItem(nextQuestMapModel);
        }

        // Entries are only added here, so calling Initialize twice stacks a second copy of the
        // list.
        foreach (QuestMapModel questMapModel in questMapModels) {
            QuestListItem questListItem = CreateQuestListItem(questMapModel, contentObj.transform);
            questListItems.Add(questListItem);
        }
    }
    
    private QuestListItem CreateQuestListItem(QuestMapModel questMapModel, Transform parentTransform) {
        QuestListItem questListItem = ObjectUtil.CreateObjectFromPath<QuestListItem>("Prefabs/Home/QuestListItem", parentTransform);
        questListItem.Initialize(questMapModel);
        questListItem.onClickBg = delegate(QuestMapModel model) {
            if (onClickQuestList != null) {
                onClickQuestList(model);
            }
        };
        return questListItem;
    }

    private NextQuestListItem CreateNextQuestListItem(NextQuestMapModel nextQuestMapModel) {
        NextQuestListItem nextQuestListItem = ObjectUtil.CreateObjectFromPath<NextQuestListItem>("Prefabs/Home/NextQuestListItem", contentObj.transform);
        nextQuestListItem.Initialize(nextQuestMapModel);
        return nextQuestListItem;
    }

    public void OnClickCloseButton() {
        CloseDialog();
    }
}
