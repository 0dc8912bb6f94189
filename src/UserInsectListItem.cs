/*
 * One owned-insect row in the insect list. Initialize fills in the sprite, size, level, element,
 * name, growth, sex, HP and affection from the model, marks insects that are in the home deck, and
 * then sets the buttons for the list's mode. The detail and change buttons report the stored model
 * through their callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInsectListItem : MonoBehaviour {
    /// <summary>
    /// Base size handed to GetInsectSize together with the model's sizeRate to scale the insect
    /// image.
    /// </summary>
    protected const float INSECT_ORIGIN_SIZE = 80.0f;
    
    [SerializeField]
    private Image insectImage;
    [SerializeField]
    private Image inDeckBg;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text nameText;
    [SerializeField] 
    private Image elmentIconImage;
    [SerializeField]
    private Text sexText;
    [SerializeField]
    private Image growthBgImage;
    [SerializeField]
    private Text growthText;
    [SerializeField]
    private Text hpText;
    [SerializeField]
    private Slider affectionSlider;
    [SerializeField]
    private Button detailButton;
    [SerializeField]
    private Button changeButton;

    private UserInsectModel userInsectModel;
    private bool isChangeDeck;

    public System.Action<UserInsectModel> onClickDetailButton;
    public System.Action<UserInsectModel> onClickChangeButton; 
    
    private void Start() {
	}

    public void Initialize(UserInsectModel userInsectModel, bool isChangeDeck) {
    	this.userInsectModel = userInsectModel;
    	this.isChangeDeck = isChangeDeck;

    	insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(userInsectModel);
    	RectTransform rectTransform = insectImage.GetComponent<RectTransform>();
    	rectTransform.sizeDelta = InsectUtil.GetInsectSize(userInsectModel.sizeRate, 3, INSECT_ORIGIN_SIZE);

        int maxLevel = InsectUtil.GetMaxLevel(Singleton<GlobalGameData>.I.insectMaxLevels, this.userInsectModel.growth);
        // At or past the growth stage's level cap, only the MAX text is shown instead of the
        // number.
        if (maxLevel <= this.userInsectModel.level) {
            levelText.text = StringDef.GetString(StringDef.TextId.TEXT_MAX);
        } else {
            levelText.text = this.userInsectModel.level.ToString();
        }

    	elmentIconImage.sprite = InsectUtil.GetElementSprite(userInsectModel.insect.element);
        nameText.text = InsectUtil.GetNameString(userInsectModel.insect, userInsectModel.growth, userInsectModel.isGotImago);
    	growthText.text = InsectUtil.GetGrowthString(userInsectModel.growth);
        growthBgImage.color = InsectUtil.GetGrowthColor(userInsectModel.growth);
    	sexText.text = InsectUtil.GetSexString(userInsectModel.sex);
        sexText.color = InsectUtil.GetSexColor(userInsectModel.sex);
        hpText.text = this.userInsectModel.hp.ToString();
        // Same affection scale as the detail view: 256 maps to 1, so 64 shows as 0.25.
        affectionSlider.value = userInsectModel.affection == 0 ? 0 : (float)userInsectModel.affection / 256f;
    	
        // The deck background marks insects already placed in the home deck.
        if (Singleton<HomeDataManager>.I.homeField.IsInDeckUserInsect(userInsectModel)) {
            inDeckBg.gameObject.SetActive(true);
        } else {
            inDeckBg.gameObject.SetActive(false);
        }

        SetButtonEnabled();
    }

    private void SetButtonEnabled() {
        // Details can be opened in either mode.
        detailButton.interactable = true;
        // In change-deck mode every row shows the change button, but an insect already in the deck
        // cannot be picked again. Outside that mode the button is hidden.
        if (isChangeDeck) {
            changeButton.gameObject.SetActive(true);
            if (Singleton<HomeDataManager>.I.homeField.IsInDeckUserInsect(userInsectModel)) {
                changeButton.interactable = false;
            } else {
                changeButton.interactable = true;
            }
        } else {
            changeButton.gameObject.SetActive(false);
        } 
    }

    public void OnClickDetailButton() {
        // Both handlers pass the model given to Initialize; with no callback set, a tap does
        // nothing.
        if (onClickDetailButton != null) {
            onClickDetailButton(userInsectModel);
        }
    }

    public void OnClickChangeButton() {
    	if (onClickChangeButton != null) {
    		onClickChangeButton(userInsectModel);
    	}
    }
}
