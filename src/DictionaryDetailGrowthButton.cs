/*
 * A picture-book detail button for one sex, growth and color variant of an insect. Initialize
 * fills in the fixed parts and leaves the button disabled, so the variant stays hidden behind a
 * question icon until SetEnabled(true) is called. UpdateDisplay redraws everything from isEnabled.
 * A click on an enabled, unselected button plays a sound and reports the variant through
 * onClickInsectButton. The button never selects itself, so the owner must mark the choice with
 * SetSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class DictionaryDetailGrowthButton : MonoBehaviour {
    private const float INSECT_ORIGIN_SIZE = 300.0f;
    
    [SerializeField]
    private Button insectButton;
    [SerializeField]
    private Image insectImage;
    [SerializeField]
    private Image growthImage;
    [SerializeField]
    private Text growthText;
    [SerializeField]
    private Image arrowImage;
    [SerializeField]
    private Image selectedBgImage;
    
    private InsectModel insectModel;
    public int sex;
    public int growth;
    public int colorId;
    private bool isEnabled;
    private bool selected;
    
    public System.Action<int, int, int> onClickInsectButton;

    public void Initialize(InsectModel insectModel, int sex, int growth, int colorId, bool showArrow) {
        this.insectModel = insectModel;
        this.sex = sex;
        this.growth = growth;
        this.colorId = colorId;

        if (showArrow) {
            arrowImage.gameObject.SetActive(true);
        } else {
            arrowImage.gameObject.SetActive(false);
        }

        growthText.text = InsectUtil.GetGrowthString(growth);
        selectedBgImage.gameObject.SetActive(false);
        selected = false;

        // Every variant starts hidden; the caller decides which ones are unlocked by calling
        // SetEnabled afterwards.
        isEnabled = false;
        UpdateDisplay();
    }

    private void UpdateDisplay() {
        if (isEnabled) {
            insectImage.sprite = InsectUtil.GetInsectSprite(insectModel.id, sex, growth, colorId);
            insectImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            growthImage.color = InsectUtil.GetGrowthColor(growth);
            insectButton.image.color = new Color(1.0f, 1.0f, 1.0f);
            insectButton.interactable = true;
        } else {
            // Disabled look: the question icon at half alpha, a grey growth badge and a dimmed
            // button that ignores taps.
            insectImage.sprite = Resources.Load<Sprite>("Textures/Common/ic_question");
            insectImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            growthImage.color = new Color(0.5f, 0.5f, 0.5f);
            insectButton.image.color = new Color(0.7f, 0.7f, 0.7f);
            insectButton.interactable = false;
        }
    }

    public void SetEnabled(bool isEnabled) {
        this.isEnabled = isEnabled;
        UpdateDisplay();
    }

    public void SetSelected(bool selected) {
        // A hidden variant cannot be highlighted, so selected keeps its previous value.
        if (!isEnabled) {
            return;
        }

        this.selected = selected;

        selectedBgImage.gameObject.SetActive(selected);
    }

    public void OnClickInsectButton() {
        if (!isEnabled || selected) {
            return;
        }

        Singleton<SoundManager>.I.PlaySE(SoundManager.SE.common_click, false, 0f);

        if (onClickInsectButton != null) {
            onClickInsectButton(sex, growth, colorId);
        }
    }
}
