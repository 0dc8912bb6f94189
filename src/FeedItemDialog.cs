/*
 * Lists the items the player can feed to one insect, one FeedListItem each, and shows an empty
 * message when none qualify. A tap on an item is forwarded through onClickFeed with that item, and
 * the dialog itself stays open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FeedItemDialog : Dialog {

    [SerializeField]
    private GameObject contentObj;

    [SerializeField]
    private Text emptyText;

    private List<FeedListItem> feedListItems = new List<FeedListItem>();

    private List<UserItemModel> userItemModels;

    private UserInsectModel userInsectModel;

    public System.Action<UserItemModel> onClickFeed;

    void Start () {
	}

    public void Initialize(List<UserItemModel> userItemModels, UserInsectModel userInsectModel)
    {
        this.userItemModels = userItemModels;
        this.userInsectModel = userInsectModel;
        CreateFeedItemListItems();
        if (0 < feedListItems.Count) {
            emptyText.gameObject.SetActive(false);
        } else {
            emptyText.gameObject.SetActive(true);
        }
    }

    private void CreateFeedItemListItems()
    {
        List<UserItemModel> usableItemModels = new List<UserItemModel>();
        foreach (var itemModel in userItemModels) {
            // Only items of type 1 qualify, and only if their target matches the insect's element
            // and at least one is owned. Before the tutorial is completed, the id must also end in
            // 3: for example, 103 is listed while 101 is skipped.
            if (itemModel.item.type == 1 && itemModel.item.target == userInsectModel.insect.element && 0 < itemModel.num) {
                int status = UserPrefsManager.GetTutorialStatus();
                if (status < (int)TutorialUtil.TUTORIAL_STATUS.COMPLETED && itemModel.item.id % 10 != 3) {
                    continue;
                }
                usableItemModels.Add(itemModel);
            }
        }
        int index = 0;
        foreach (var itemModel in usableItemModels) {
            FeedListItem item = CreateFeedListItem(
                index,
                itemModel);
            feedListItems.Add(item);
            index++;
        }
    }

    private FeedListItem CreateFeedListItem(int index, UserItemModel userItemModel)
    {
        var item = ObjectUtil.CreateObjectFromPath<FeedListItem>("Prefabs/Home/FeedListItem", contentObj.transform);
        item.Initialize(userItemModel);
        item.onClickFeedButton = (model) => {
            if (onClickFeed != null) {
                onClickFeed(model);
            }
        };
        return item;
    }

    public void OnClickCloseButton()
    {
        this.CloseDialog();
    }
}
