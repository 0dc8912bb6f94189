/*
 * Shows one feed item's icon, name and owned count, and on tap passes that item to
 * onClickFeedButton, which FeedItemDialog assigns.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedListItem : MonoBehaviour {

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Text itemNameText;

    [SerializeField]
    private Text itemNumText;

    private UserItemModel userItemModel;

    public System.Action<UserItemModel> onClickFeedButton;

    void Start () {
	}

    public void Initialize(UserItemModel userItemModel)
    {
        this.userItemModel = userItemModel;
        iconImage.sprite = ItemUtil.GetItemSprite(userItemModel.item.id);
        itemNameText.text = userItemModel.item.name;
        itemNumText.text = userItemModel.num.ToString();
    }

    public void OnClickFeedButton()
    {
        // Nothing happens if no handler has been assigned.
        if (onClickFeedButton != null) {
            onClickFeedButton(userItemModel);
        }
    }
}
