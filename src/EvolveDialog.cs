/*
 * Shows what an insect needs to evolve: the maximum level for its growth stage, its current level,
 * and one MaterialListItem per required material paired with the player's owned item. Initialize
 * fills everything in and decides whether the evolve button can be used. The button only reports
 * the insect through onClickEvolve and leaves evolving and closing to the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EvolveDialog : Dialog {

    [SerializeField]
    private GameObject contentObj;

    [SerializeField]
    private Image levelBgImage;

    [SerializeField]
    private Text levelTitleText;
         
    [SerializeField]
    private Text ownLevelText;
     
    [SerializeField]
    private Button evolveButton;

    private List<MaterialListItem> materialListItems = new List<MaterialListItem>();

    private List<UserItemModel> userItemModels;

    private UserInsectModel userInsectModel;

    public System.Action<UserInsectModel> onClickEvolve;

    void Start () {
	}

    public void Initialize(List<UserItemModel> userItemModels, UserInsectModel userInsectModel)
    {
        this.userItemModels = userItemModels;
        this.userInsectModel = userInsectModel;
        levelTitleText.text = StringDef.GetString(StringDef.TextId.TEXT_INSECT_LEVEL) + " " + InsectUtil.GetMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, userInsectModel.growth);
        // At max level the level is drawn dark on white. Below max level it is drawn red on grey,
        // marking the unmet requirement.
        if (InsectUtil.IsMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, userInsectModel.growth, userInsectModel.level)) {
            ownLevelText.color = new Color(0.3f, 0.1f, 0);
            levelBgImage.color = new Color(1, 1, 1, 1);
        } else {
            ownLevelText.color = new Color(1, 0, 0);
            levelBgImage.color = new Color(0.8f, 0.8f, 0.8f, 1);
        }
        ownLevelText.text = userInsectModel.level.ToString();
        CreateMaterialListItems();
        SetButtonsEnabled();
    }

    private void SetButtonsEnabled()
    {
        // Turns the button off if any material is missing or owned in a smaller number than
        // required, or if the insect is below max level for its growth. This method never turns
        // the button on, so when every check passes the button keeps its current state.
        foreach (var itemModel in userInsectModel.insectEvolve.materialItems) {
            UserItemModel userItemModel = ItemUtil.GetUserItemModel(itemModel.itemId, userItemModels);
            if (userItemModel == null || userItemModel.num < itemModel.num) {
                this.evolveButton.interactable = false;
            }
        }
        if (!InsectUtil.IsMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, userInsectModel.growth, userInsectModel.level)) {
            this.evolveButton.interactable = false;
        }
    }

    private void CreateMaterialListItems()
    {
        int index = 0;
        foreach (var itemModel in userInsectModel.insectEvolve.materialItems) {
            // userItemModel is null when the player owns none of this item, and it is passed on as
            // is.
            UserItemModel userItemModel = ItemUtil.GetUserItemModel(itemModel.itemId, userItemModels);
            MaterialListItem item = CreateMaterialListItem(
                index,
                itemModel,
                userItemModel);
            materialListItems.Add(item);
            index++;
        }
    }

    private MaterialListItem CreateMaterialListItem(int index, InsectEvolveItemModel insectEvolveItemModel, UserItemModel userItemModel)
    {
        var item = ObjectUtil.CreateObjectFromPath<MaterialListItem>("Prefabs/Home/MaterialListItem", contentObj.transform);
        item.Initialize(insectEvolveItemModel, userItemModel);
        return item;
    }

    public void OnClickCloseButton()
    {
        this.CloseDialog();
    }

    public void OnClickEvolveButton()
    {
        if (onClickEvolve != null) {
            onClickEvolve(userInsectModel);
        }
    }
}
