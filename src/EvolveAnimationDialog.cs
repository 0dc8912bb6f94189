/*
 * Plays an evolution sequence for a user insect. The image flickers between the before and after
 * models for seven seconds, and the flicker speeds up over time. Then the result is revealed with
 * its growth label and name, an optional new-insect effect, a rotating effect image and an OK
 * button. Initialize must run first: it stores both models, sets the labels, creates the
 * new-insect effect and registers the static interstitial ad callbacks. OpenDialog then starts the
 * timer that Update advances each frame. OK raises onClickOk and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvolveAnimationDialog : MonoBehaviour
{
    private const float INSECT_ORIGIN_SIZE = 400.0f;
    private const float EVOLVE_ANIMATION_START_DURATION = 0.8f;
    private const float EVOLVE_ANIMATION_TOTAL_DURATION = 7.0f;
    private const float EVOLVE_ANIMATION_ORIGINAL_IMAGE_DURATION = 0.1f;

    private const float EVOLVE_ANIMATION_ADD_TIME = 0.09f;
    private const float EVOLVE_ANIMATION_MIN_TIME = 0.05f;

    [SerializeField]
    private Image insectImage;

    [SerializeField]
    private Image effectImage;

    [SerializeField]
    private GameObject newEffectGroup;

    [SerializeField]
    private Image insectInfoBgImage;

    [SerializeField]
    private Image growthBgImage;

    [SerializeField]
    private Text growthText;

    [SerializeField]
    private Text insectNameText;

    [SerializeField]
    private Button okButton;

    private NewInsectEffect newInsectEffect;

    private UserInsectModel beforeUserInsectModel;

    private UserInsectModel afterUserInsectModel;

    private bool isNew;
    public System.Action onClickOk;

    /// <summary>
    /// Animation state: time counts toward the seven-second total, displayTime counts toward the
    /// next image switch, and animationCount shortens each later stretch of the before image.
    /// </summary>
    bool isEvolve = false;
    bool isOriginalImage;
    int animationCount;
    float time;
    float displayTime;

    AdstirInterstitial interstitial;
    /// <summary>
    /// Set by the load callback and cleared on failure, cancel or close. FinishEvolveAnimation
    /// shows the ad only while this is true.
    /// </summary>
    bool adLoaded;

    public void OnApplicationPause() {
        Debug.Log("AndroidPause.");
        isPause = true;
        AdstirInterstitial.AndroidPause();
    }

    bool isPause;
    void Update()
    {
        // The first Update after OnApplicationPause calls AndroidResume once and clears the flag.
        if (isPause) {
            Debug.Log("AndroidResume.");
            isPause = false;
            AdstirInterstitial.AndroidResume();
        }
        
        if (!isEvolve) return;

        time += Time.deltaTime;
        displayTime += Time.deltaTime;
        // The before image stays until displayTime reaches 0.8 s. Then the after image is shown
        // with the evolve sound and displayTime restarts from 0.
        if (isOriginalImage) {
            if (EVOLVE_ANIMATION_START_DURATION <= displayTime) {
                SoundManager.I.PlaySE(SoundManager.SE.insect_evolve);
                isOriginalImage = false;
                UpdateInsectImage();
                displayTime = 0;
            }
        } else {
            if (EVOLVE_ANIMATION_ORIGINAL_IMAGE_DURATION <= displayTime) {
                isOriginalImage = true;
                UpdateInsectImage();
                // After 0.1 s the before image returns, but displayTime starts at 0.09 ×
                // animationCount, capped at 0.75. Its next stretch therefore lasts 0.8 s minus
                // that: 0.8, 0.71, 0.62 and so on, down to 0.08 at count 8 and 0.05 from count 9
                // on.
                float plusTime = EVOLVE_ANIMATION_ADD_TIME * animationCount;
                if (0.75f < plusTime) {
                    plusTime = 0.75f;
                }
                displayTime = plusTime;
                animationCount++;
            }
        }

        // Checked every frame whichever image is showing. FinishEvolveAnimation sets the after
        // image itself.
        if (EVOLVE_ANIMATION_TOTAL_DURATION <= time) {
            FinishEvolveAnimation();
        }
    }

    void Start () {
    }

    public void Initialize(UserInsectModel beforeUserInsectModel, UserInsectModel afterUserInsectModel, bool isNew, bool isGotImago)
    {
        this.beforeUserInsectModel = beforeUserInsectModel;
        this.afterUserInsectModel = afterUserInsectModel;
        this.isNew = isNew;
        newInsectEffect = CreateNewInsectEffect();
        growthText.text = InsectUtil.GetGrowthString(afterUserInsectModel.growth);
        growthBgImage.color = InsectUtil.GetGrowthColor(afterUserInsectModel.growth);
        insectNameText.text = InsectUtil.GetNameString(afterUserInsectModel.insect, afterUserInsectModel.growth, isGotImago);
        this.insectInfoBgImage.gameObject.SetActive(false);
        this.effectImage.gameObject.SetActive(false);
        this.okButton.gameObject.SetActive(false);

        AdstirInterstitial.Init("YOUR_ADSTIR_MEDIA_ID", new int[] { 2 });
        AdstirInterstitial.OnLoad = OnLoadAdstirInterstitial;
        AdstirInterstitial.OnFailToLoad = OnFailToLoadAdstirInterstitial;
        AdstirInterstitial.OnCancel = OnCancelAdstirInterstitial;
        AdstirInterstitial.OnClose = OnCloseAdstirInterstitial;

        LoadAdstirInterstitial();
    }

    public void LoadAdstirInterstitial() {
        // No new load is requested while adLoaded is true.
        if (!adLoaded) {
            AdstirInterstitial.Load(2);
        }
    }

    // The ad callbacks are static, so they are released with the dialog.
    void OnDestroy() {
        AdstirInterstitial.OnLoad = null;
        AdstirInterstitial.OnFailToLoad = null;
        AdstirInterstitial.OnCancel = null;
        AdstirInterstitial.OnClose = null;
    }

    public NewInsectEffect CreateNewInsectEffect()
    {
        var item = ObjectUtil.CreateObjectFromPath<NewInsectEffect>("Prefabs/Home/NewInsectEffect", newEffectGroup.transform);
        item.Initialize();
        return item;
    }

    public void OpenDialog()
    {
        StartEvolveAnimation();
    }

    private void UpdateInsectImage()
    {
        RectTransform rectTransform = insectImage.GetComponent<RectTransform>();
        // isOriginalImage selects the before or after model for both the sprite and the size.
        if (isOriginalImage) {
            insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(beforeUserInsectModel);
            rectTransform.sizeDelta = InsectUtil.GetInsectSize(beforeUserInsectModel.sizeRate, 3, INSECT_ORIGIN_SIZE);
        } else {
            insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(afterUserInsectModel);
            rectTransform.sizeDelta = InsectUtil.GetInsectSize(afterUserInsectModel.sizeRate, 3, INSECT_ORIGIN_SIZE);
        }
    }

    private void StartEvolveAnimation() {
        SoundManager.I.StopBGM();
        isEvolve = true;
        time = 0;
        displayTime = 0;
        isOriginalImage = true;
        animationCount = 0;
        UpdateInsectImage();
    }

    private void FinishEvolveAnimation() {
        SoundManager.I.PlaySE(SoundManager.SE.insect_evolve_finish);
        SoundManager.I.PlayBGM(SoundManager.BGM.home);
        isEvolve = false;
        this.insectInfoBgImage.gameObject.SetActive(true);
        this.effectImage.gameObject.SetActive(true);
        // Spins the effect image 720 degrees over 20 seconds in a linear loop.
        iTween.RotateTo(effectImage.gameObject, iTween.Hash("z", 720, "islocal", true, "time", 20.0f, "loopType", "loop", "easetype", iTween.EaseType.linear));
        isOriginalImage = false;
        UpdateInsectImage();
        if (isNew) {
            newInsectEffect.StartAnimation();
        }
        // During the tutorial no ad is shown and OK appears at once. Afterwards the ad is shown
        // only if it has loaded, and OK is enabled later through InvokeAction with 3.
        if (TutorialUtil.IsCompleteTutorial()) {
            if (adLoaded) {
                AdstirInterstitial.Show(2);
            }
            CommonUIUtil.InvokeAction(this, SetActiveOkButton, 3);
        } else {
            SetActiveOkButton();
        }
    }

    void SetActiveOkButton() {
        this.okButton.gameObject.SetActive(true);
    }

    //  OK押下
    public void OnClickOKButton()
    {
        // The callback runs before the object is destroyed. OnDestroy then clears the static ad
        // callbacks.
        if (onClickOk != null) {
            onClickOk();
        }
        Destroy(this.gameObject);
    }

    public void OnLoadAdstirInterstitial(int spot)
    {
        Debug.Log("Loaded.");
        adLoaded = true;
    }

    public void OnFailToLoadAdstirInterstitial(int spot)
    {
        Debug.Log("Failed to load.");
        adLoaded = false;
    }

    /// <summary>
    /// Cancel and close both clear the flag and start loading the next ad. A failed load only
    /// clears the flag and does not retry.
    /// </summary>
    public void OnCancelAdstirInterstitial(int spot)
    {
        Debug.Log("Canceled.");
        adLoaded = false;
        LoadAdstirInterstitial();
    }

    public void OnCloseAdstirInterstitial(int spot)
    {
        Debug.Log("Interstitial Closed.");
        adLoaded = false;
        LoadAdstirInterstitial();
    }
}
