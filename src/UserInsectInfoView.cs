/*
 * Shows one owned insect's stats and the action buttons for it, raising a callback with the
 * current model for each button. Initialize wires the experience gauge, fills the text, sets
 * button interactivity and then applies the view mode, which picks the buttons that are shown.
 * UpdateUserInsectModel refreshes the text and interactivity but leaves the mode's visibility
 * alone. The gauge reports level changes and completion back through onLevelUp and
 * onCompleteExpUpdate, and ContinueUpdateExpGage and UpdateExpGage drive it from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UserInsectInfoView : MonoBehaviour {
    public enum VIEW_MODE {
        DECK = 1,
        // ホーム画面のデッキから詳細を表示した場合
        VIEW = 2,
        // ホーム画面のストックから詳細を表示した場合
        CHANGE_DECK = 3,
        // デッキ変更で詳細を表示した場合
    }
    
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Image growthBgImage;
    [SerializeField]
    private Text growthText;
    [SerializeField]
    private Text sexText;
    [SerializeField]
    private Image elementImage;
    [SerializeField]
    private Text elementNameText;
    [SerializeField]
    private Text sizeText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private InsectExpSlider expSlider;
    [SerializeField]
    private Text hpText;
    [SerializeField]
    private Slider affectionSlider;

    [SerializeField]
    private Button feedButton;
    [SerializeField]
    private Button evolveButton;
    [SerializeField]
    private Button changeButton;
    [SerializeField]
    private Button byeButton;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private Text backButtonText;

    [SerializeField]
    private Button levelMaxButton;

    private UserInsectModel userInsectModel;

    public System.Action<UserInsectModel> onClickFeedButton;
    public System.Action<UserInsectModel> onClickEvolveButton;
    public System.Action<UserInsectModel> onClickChangeButton;
    public System.Action<UserInsectModel> onClickByeButton;
    public System.Action onClickBackButton;
    public System.Action<UserInsectModel> onClickLevelMaxButton; 
    public System.Action<int> onLevelUp;
    public System.Action<UserInsectModel> onCompleteExpUpdate;

    /// <summary>
    /// Decides which buttons InitializeButtonEnabled shows; it is set by Initialize and by
    /// SetViewMode.
    /// </summary>
    private VIEW_MODE viewMode;

    public void Initialize(UserInsectModel userInsectModel, VIEW_MODE viewMode) {
        this.userInsectModel = userInsectModel;
        this.viewMode = viewMode;

        InitializeExpGage();
        UpdateInsectInfo();
        UpdateButtonsEnabled();
        // Runs after UpdateButtonsEnabled, so on first display in VIEW mode the bye button's
        // interactivity comes from the mode rule, not the tutorial rule.
        SetViewMode(viewMode);
        // The level-max button starts hidden whatever the mode.
        levelMaxButton.gameObject.SetActive(false);
    }

    private void InitializeExpGage() {
        // While the gauge animates across levels, the level text is rewritten for each new level
        // against the cap for the current growth before onLevelUp is raised. Level 12 with a cap
        // of 30 shows the level label followed by "12 / 30".
        expSlider.onLevelUp = delegate (int level) {
            levelText.text = StringDef.GetString(StringDef.TextId.TEXT_LEVEL) + " " + string.Format("{0} / {1}",
                                 level,
                                 InsectUtil.GetMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, userInsectModel.growth));
            if (onLevelUp != null) {
                onLevelUp(level);
            }
        };

        expSlider.onCompleteUpdate = delegate (UserInsectModel model) {
            if (onCompleteExpUpdate != null) {
                onCompleteExpUpdate(userInsectModel);
            }
        };
    }

    /// <summary>
    /// Public so the detail view can switch modes after Initialize; it changes only which buttons
    /// are shown and the back label.
    /// </summary>
    public void SetViewMode(VIEW_MODE viewMode) {
        this.viewMode = viewMode;
        InitializeButtonEnabled();
    }

    private void InitializeButtonEnabled() {
        // DECK offers feed, evolve and change with a close button; VIEW offers feed, evolve and
        // bye with a back button; CHANGE_DECK leaves only back. Any other value changes nothing.
        switch (viewMode) {
            case VIEW_MODE.DECK:
                feedButton.gameObject.SetActive(true);
                evolveButton.gameObject.SetActive(true);
                changeButton.gameObject.SetActive(true);
                byeButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                backButtonText.text = StringDef.GetString(StringDef.TextId.TEXT_CLOSE);
                break;
            case VIEW_MODE.VIEW:
                feedButton.gameObject.SetActive(true);
                evolveButton.gameObject.SetActive(true);
                changeButton.gameObject.SetActive(false);
                byeButton.gameObject.SetActive(true);
                // An insect that is in the deck cannot be released from the stock view, nor any
                // insect before the tutorial is complete.
                if (Singleton<HomeDataManager>.I.homeField.IsInDeckUserInsect(userInsectModel)) {
                    byeButton.interactable = false;
                } else {
                    byeButton.interactable = TutorialUtil.IsCompleteTutorial();
                }
                backButton.gameObject.SetActive(true);
                backButtonText.text = StringDef.GetString(StringDef.TextId.TEXT_BACK);
                break;
            case VIEW_MODE.CHANGE_DECK:
                feedButton.gameObject.SetActive(false);
                evolveButton.gameObject.SetActive(false);
                changeButton.gameObject.SetActive(false);
                byeButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                backButtonText.text = StringDef.GetString(StringDef.TextId.TEXT_BACK);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Refreshes text and interactivity for a new model. Button visibility from the view mode is
    /// not reapplied, so the mode rule for the bye button is not rerun either.
    /// </summary>
    public void UpdateUserInsectModel(UserInsectModel userInsectModel) {
        this.userInsectModel = userInsectModel;
        UpdateInsectInfo();
        UpdateButtonsEnabled();
    }

    private void UpdateInsectInfo() {
        nameText.text = InsectUtil.GetNameString(userInsectModel.insect, userInsectModel.growth, userInsectModel.isGotImago);
        elementImage.sprite = InsectUtil.GetElementSprite(userInsectModel.insect.element);
        elementNameText.text = InsectUtil.GetElementString(userInsectModel.insect.element);

        growthText.text = InsectUtil.GetGrowthString(userInsectModel.growth);
        growthBgImage.color = InsectUtil.GetGrowthColor(userInsectModel.growth);
        sexText.text = InsectUtil.GetSexString(userInsectModel.sex);
        sexText.color = InsectUtil.GetSexColor(userInsectModel.sex);
        sizeText.text = InsectUtil.GetSizeString(userInsectModel.sizeType);

        // Level cap for the insect's growth stage, taken from the global table.
        int maxLevel = InsectUtil.GetMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, userInsectModel.growth);

        // At or past the cap the text reads MAX and the gauge is hidden. Below the cap the gauge
        // is reset to the model.
        if (maxLevel <= userInsectModel.level) {
            levelText.text = StringDef.GetString(StringDef.TextId.TEXT_LEVEL) + " " + StringDef.GetString(StringDef.TextId.TEXT_MAX);
            expSlider.gameObject.SetActive(false);
            
        } else {
            levelText.text = StringDef.GetString(StringDef.TextId.TEXT_LEVEL) + " " + string.Format("{0} / {1}",
                                 userInsectModel.level, maxLevel);
            expSlider.gameObject.SetActive(true);
            expSlider.Initialize(userInsectModel);
        }

        hpText.text = StringDef.GetString(StringDef.TextId.TEXT_HP) + " " + userInsectModel.hp;
        
        // Affection is divided by 256, so 128 gives 0.5 and 64 gives 0.25.
        affectionSlider.value = userInsectModel.affection == 0 ? 0 : (float)userInsectModel.affection / 256f;

    }

    private void UpdateButtonsEnabled() {
        // Feeding is blocked once the insect is at its level cap.
        if (InsectUtil.IsMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, userInsectModel.growth, userInsectModel.level)) {
            feedButton.interactable = false;
        } else {
            feedButton.interactable = true;
        }
        
        // Evolving is blocked when growth is 5.
        if (userInsectModel.growth == 5) {
            evolveButton.interactable = false;
        } else {
            evolveButton.interactable = true;
        }

        // まだ育成編成のチュートリアル中
        int tutorialStatus = UserPrefsManager.GetTutorialStatus();
        // Below COMPLETED the tutorial overrides the checks above: every button is locked and at
        // most one is unlocked for the current tutorial step.
        if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.COMPLETED) {
            // 育成編成の操作の制限を行う
            feedButton.interactable = false;
            evolveButton.interactable = false;
            changeButton.interactable = false;
            byeButton.interactable = false;
            backButton.interactable = false;

            // えさをあたえるボタンをチュートリアル用に有効にする
            if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_FEED_FINISHED) {
                // Statuses are compared in int order. A status below INSECT_FEED_FINISHED unlocks
                // feeding, one from that up to INSECT_EVOLVE_FINISHED unlocks evolving, and any
                // later status before COMPLETED leaves all buttons locked.
                feedButton.interactable = true;
            } else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_EVOLVE_FINISHED) {
                // 進化ボタンをチュートリアル用に有効にする
                evolveButton.interactable = true;
            }
        }

    }

    public void ContinueUpdateExpGage() {
        // Passes straight to the gauge; its level-up and completion events come back through the
        // delegates set in InitializeExpGage.
        expSlider.ContinueUpdateGage();
    }

    public void UpdateExpGage(int addExp, int level, int exp) {
        expSlider.UpdateGage(addExp, level, exp);
    }

    public void OnClickFeedButton() {
        // Every button handler passes the model currently shown, so after UpdateUserInsectModel
        // callers receive the new one.
        if (onClickFeedButton != null) {
            onClickFeedButton(userInsectModel);
        }
    }

    public void OnClickEvolveButton() {
        if (onClickEvolveButton != null) {
            onClickEvolveButton(userInsectModel);
        }
    }

    public void OnClickChangeButton() {
        if (onClickChangeButton != null) {
            onClickChangeButton(userInsectModel);
        }   
    }

    public void OnClickByeButton() {
        if (onClickByeButton != null) {
            onClickByeButton(userInsectModel);
        }
    }

    public void OnClickBackButton() {
        if (onClickBackButton != null) {
            onClickBackButton();
        }
    }

    public void OnClickLevelMaxButton() {
        if (onClickLevelMaxButton != null) {
            onClickLevelMaxButton(userInsectModel);
        }
    }
}
