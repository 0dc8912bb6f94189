/// <summary>
/// Shows another player's encounter panel: a background sized to the current map field, the
/// player's name and level, up to three of their deck insects, and a short reveal animation with
/// yes/no buttons. Initialize must run before OpenUI, because it records the title's layout
/// position and hides every part of the panel. OpenUI first scales the title in at the centre. Its
/// iTween completion calls OnCompleteAppearTitleAnimation, which slides the title back to its
/// recorded place and shows the background after one second. The next completion,
/// OnCompleteOpenAnimation, reveals the insects and the action area, whose buttons forward to the
/// optional onClickYes and onClickNo callbacks.
/// </summary>
public class GameEncounteredUserUI : UnityEngine.MonoBehaviour {
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image bgImage;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image nightBgImage;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text userNameText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text userLevelText;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject userInsectsObj;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject titleInfoObj;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject actionInfoObj;
    /// <summary>
    /// Layout position of the title, captured in Initialize; its y is where the title returns after
    /// appearing at the centre.
    /// </summary>
    private UnityEngine.Vector2 titleInfoPosition;
    private UserModel userModel;
    private UserDeckModel userDeckModel;
    /// <summary>
    /// When false, ShowBgImage also turns on the night overlay.
    /// </summary>
    private bool isDay;
    /// <summary>
    /// Holds only the insects actually created; empty deck slots are skipped, so it can hold fewer
    /// than three.
    /// </summary>
    private System.Collections.Generic.List<GameEncounteredUserInsect> gameEncounteredUserInsects;
    public System.Action onClickYes;
    public System.Action onClickNo;
    public GameEncounteredUserUI() {
    }
    private void Start() {
    }
    public void Initialize(UserModel userModel, UserDeckModel userDeckModel, bool isDay) {
        this.userModel = userModel;
        this.userDeckModel = userDeckModel;
        this.isDay = isDay;
        SetBgImage();
        gameEncounteredUserInsects = CreateGameEncounteredUserInsects(userDeckModel);
        userNameText.text = this.userModel.name;
        userLevelText.text = StringDef.GetString(StringDef.TextId.TEXT_LEVEL) + " " + this.userModel.level.ToString();
        UnityEngine.RectTransform titleRect = titleInfoObj.GetComponent<UnityEngine.RectTransform>();
        // Must be read before StartOpenAnimation moves the title to (0,0), otherwise the
        // slide-back target would be the centre itself.
        titleInfoPosition = titleRect.localPosition;
        // Everything starts hidden; the OpenUI animation chain turns the parts on in order.
        bgImage.gameObject.SetActive(false);
        nightBgImage.gameObject.SetActive(false);
        titleInfoObj.SetActive(false);
        userInsectsObj.SetActive(false);
        actionInfoObj.SetActive(false);
    }
    private void SetBgImage() {
        bgImage.sprite = QuestUtil.GetMapBgSprite(Singleton<GlobalGameData>.I.currentQuestMapId);
        float fieldWidth = Singleton<GameDataManager>.I.mapData.GetFieldWidth();
        float fieldHeight = Singleton<GameDataManager>.I.mapData.GetFieldHeight();
        UnityEngine.RectTransform bgRect = bgImage.GetComponent<UnityEngine.RectTransform>();
        bgRect.sizeDelta = new UnityEngine.Vector2(fieldWidth, fieldHeight);
    }
    private System.Collections.Generic.List<GameEncounteredUserInsect> CreateGameEncounteredUserInsects(UserDeckModel userDeckModel) {
        System.Collections.Generic.List<GameEncounteredUserInsect> userInsects = new System.Collections.Generic.List<GameEncounteredUserInsect>();
        // Walks deck slots 0 to 2; an empty slot is skipped but the slot index, not the list
        // position, is passed on, so slot 2 keeps its place even if slot 1 is empty.
        for (int index = 0; index < 3; index++) {
            UserInsectModel userInsectModel = InsectUtil.GetUserInsectModelFromDeck(userDeckModel, index);
            if (userInsectModel == null) {
                continue;
            }
            userInsects.Add(CreateGameEncounteredUserInsect(index, userInsectModel));
        }
        return userInsects;
    }
    private GameEncounteredUserInsect CreateGameEncounteredUserInsect(int index, UserInsectModel userInsectModel) {
        GameEncounteredUserInsect userInsect = ObjectUtil.CreateObjectFromPath<GameEncounteredUserInsect>("Prefabs/Game/GameEncounteredUserInsect", userInsectsObj.transform);
        userInsect.Initialize(userInsectModel, index);
        UnityEngine.RectTransform rectTransform = userInsect.gameObject.GetComponent<UnityEngine.RectTransform>();
        // Triangle layout: slot 0 sits low at centre (0,-120), and slots 1 and 2 sit above it at x
        // -175 and +175, y 120.
        switch (index) {
        case 0:
            rectTransform.localPosition = new UnityEngine.Vector3(0f, -120f, 0f);
            break;
        case 1:
            rectTransform.localPosition = new UnityEngine.Vector3(-175f, 120f, 0f);
            break;
        case 2:
            rectTransform.localPosition = new UnityEngine.Vector3(175f, 120f, 0f);
            break;
        default:
            break;
        }
        // Called after positioning so the stored origin is the slot position rather than the
        // prefab default.
        userInsect.UpdateOriginPos();
        // Moving each new insect to sibling index 0 draws it behind the ones created before it, so
        // slot 0 ends up on top.
        userInsect.transform.SetSiblingIndex(0);
        return userInsect;
    }
    public void OpenUI() {
        StartOpenAnimation();
    }
    private void StartOpenAnimation() {
        titleInfoObj.SetActive(true);
        Singleton<SoundManager>.I.PlaySE(SoundManager.SE.game_encount_user, false, 0f);
        UnityEngine.RectTransform titleRect = titleInfoObj.GetComponent<UnityEngine.RectTransform>();
        titleRect.localPosition = new UnityEngine.Vector2(0f, 0f);
        // The title starts collapsed horizontally (x scale 0) and grows to full width over 0.3 s
        // with an overshooting ease.
        titleInfoObj.transform.localScale = new UnityEngine.Vector2(0f, 1f);
        // iTween finds the completion method by name on this GameObject, so renaming
        // OnCompleteAppearTitleAnimation silently breaks the chain.
        iTween.ScaleTo(titleInfoObj, iTween.Hash("x", 1f, "y", 1f, "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack, "oncomplete", "OnCompleteAppearTitleAnimation", "oncompletetarget", base.gameObject));
    }
    public void OnCompleteAppearTitleAnimation() {
        // After a one-second hold, the title slides linearly over one second to x 0 and the
        // recorded y; the background is timed to appear at the start of that slide.
        iTween.MoveTo(titleInfoObj, iTween.Hash("x", 0f, "y", titleInfoPosition.y, "delay", 1f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteOpenAnimation", "oncompletetarget", base.gameObject));
        CommonUIUtil.InvokeAction(this, ShowBgImage, 1f);
    }
    public void ShowBgImage() {
        bgImage.gameObject.SetActive(true);
        nightBgImage.gameObject.SetActive(!isDay);
    }
    public void OnCompleteOpenAnimation() {
        Singleton<SoundManager>.I.PlaySE(SoundManager.SE.game_encount_user_finish, false, 0f);
        // The insects and buttons appear only once the title has finished moving, so no choice can
        // be made mid-animation.
        userInsectsObj.SetActive(true);
        actionInfoObj.SetActive(true);
    }
    public void OnClickYesButton() {
        // Both callbacks are optional; with none assigned, the button does nothing.
        if (onClickYes != null) {
            onClickYes.Invoke();
        }
    }
    public void OnClickNoButton() {
        if (onClickNo != null) {
            onClickNo.Invoke();
        }
    }
}
