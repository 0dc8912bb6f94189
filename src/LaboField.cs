/*
 * Drives the labo screen: level and exp labels, the exp gauge, the tips balloon and the feeding,
 * insect-book and home buttons. LaboRoot calls Initialize with the first server data. Feeding
 * sends a request whose response replaces the user and status models and starts the gauge
 * animation. The gauge's callbacks chain the level-up effect, a delayed FinishGageUpdate, the
 * story balloon from that response and finally an optional review prompt. The insect-book button
 * fetches dictionary groups and builds the list and detail views.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

//ラボエリアの制御を行います
public class LaboField : MonoBehaviour
{
  [SerializeField] private GameObject laboUIObj;
  [SerializeField] private Text levelText;
  [SerializeField] private LaboExpSlider laboExpSlider;
  [SerializeField] private Text currentExpText;
  [SerializeField] private Text baloonMessageText;
  [SerializeField] private GameObject tipsGroup;
  [SerializeField] private GameObject insectBookGroup;
  [SerializeField] private Image levelUpImage;
  [SerializeField] private Button fillingButton;
  [SerializeField] private Button insectBookButton;
  [SerializeField] private Button homeButton;

  private UserModel userModel;
  private UserLaboStatusModel userLaboStatusModel;
  /// <summary>
  /// Status from before the latest feeding; onUpdateExpValue subtracts from it to count the shown
  /// exp down while the gauge fills.
  /// </summary>
  private UserLaboStatusModel beforeUserLaboStatusModel;
  /// <summary>
  /// Set only by a successful feeding response and read in FinishGageUpdate.
  /// </summary>
  private List<StorySceneModel> storySceneModels;
  private bool isReleaseInsectBook = false;
  /// <summary>
  /// Also set from the feeding response; decides whether ReviewRequest runs after the story balloon
  /// closes.
  /// </summary>
  private bool isReviewRequest = false;

  private LaboLevelModel targetLaboLevelModel;
  private DictionaryListView dictionaryListView;

  void Update () {
  }

  //外部から呼び出される初期化処理
  public void Initialize (UserModel userModel, UserLaboStatusModel userLaboStatusModel, bool isReleaseInsectBook) {
    // Models must be stored before the helpers run, because each of them reads userModel or
    // userLaboStatusModel.
    this.userModel = userModel;
    this.userLaboStatusModel = userLaboStatusModel;
    this.isReleaseInsectBook = isReleaseInsectBook;
    levelUpImage.gameObject.SetActive(false);
    InitializeExpSlider();
    UpdateExpInfo();
    UpdateBaloonMessage();
    UpdateButtonEnabled();
  }

  //TIPSの情報を更新します
  private void UpdateBaloonMessage () {
    // The tips group is hidden during the tutorial, but the message text is still filled in below.
    if (TutorialUtil.IsCompleteTutorial() == false) {
      tipsGroup.SetActive(false);
    }

    string tipsMessage = StoryUtil.GetTipsMessage();
    // The user name comes from GlobalGameData, which LaboRoot fills before calling Initialize.
    tipsMessage = tipsMessage.Replace("<USER_NAME>", Singleton<GlobalGameData>.I.userName);

    baloonMessageText.text = tipsMessage;
  }

  //ボタンの情報を更新します
  private void UpdateButtonEnabled () {
    // After the tutorial, feeding needs stored exp and a level below the maximum; with havingExp 0
    // or level equal to maxLaboLevel the button is disabled.
    if (TutorialUtil.IsCompleteTutorial()) {
      if ((0 < userLaboStatusModel.havingExp) && (userModel.level < Singleton<GlobalGameData>.I.maxLaboLevel)) {
        fillingButton.interactable = true;
      } else {
        fillingButton.interactable = false;
      }
      insectBookButton.gameObject.SetActive(true);
      homeButton.interactable = true;
    } else {
      fillingButton.interactable = false;
      insectBookButton.gameObject.SetActive(false);
      homeButton.interactable = false;
      // During the tutorial, progress below LABO_LEVELUP_FINISHED enables only feeding; progress
      // at or above it but below COMPLETED enables only home; otherwise all three stay disabled.
      int progress = UserPrefsManager.GetTutorialStatus();
      if (progress < (int)TutorialUtil.TUTORIAL_STATUS.LABO_LEVELUP_FINISHED) {
        fillingButton.interactable = true;
      } else if (progress < (int)TutorialUtil.TUTORIAL_STATUS.COMPLETED) {
        homeButton.interactable = true;
      }
    }

    if (this.isReleaseInsectBook) {
      insectBookGroup.SetActive(true);
    } else {
      insectBookGroup.SetActive(false);
    }
  }


  //経験値ゲージの初期化処理
  private void InitializeExpSlider () {
    laboExpSlider.Initialize(userModel);
    // Fires when the gauge fills: the level-up image grows from scale 0 to 1 in 0.3 seconds, and
    // iTween then calls OnCompleteLevelUpAnimation on this GameObject by name, so renaming that
    // method breaks the chain.
    laboExpSlider.onLevelUp = () => {
      // スライダーがMAXになったのでレベルアップ演出を表示する
      this.levelUpImage.gameObject.SetActive(true);
      this.levelUpImage.transform.localScale = new Vector2(0, 0);
      Singleton<SoundManager>.I.PlaySE(SoundManager.SE.labo_levelup, false, 0f);
      iTween.ScaleTo(this.levelUpImage.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.3f, "easetype", iTween.EaseType.easeInOutBounce, "oncomplete", "OnCompleteLevelUpAnimation", "oncompletetarget", this.gameObject));

      // スライダーを更新する
      laboExpSlider.Initialize(userModel);
      // 経験値の情報を更新する
      UpdateExpInfo();
    };
    laboExpSlider.onUpdateExpValue = (int value, int addValue) => {
      // Shows stored exp counting down as the gauge fills: with 50 before feeding and addValue 20,
      // the label reads 30.
      int tmpExp = beforeUserLaboStatusModel.havingExp - addValue;
      currentExpText.text = tmpExp.ToString();
    };
    // Runs after the gauge animation ends; it hides the level-up image and resets the gauge from
    // the model it is given.
    laboExpSlider.onCompleteUpdate = (UserModel model) => {
      levelUpImage.gameObject.SetActive(false);
      laboExpSlider.Initialize(model);
    };
  }

  //レベルアップ演出アニメーション後の処理
  public void OnCompleteLevelUpAnimation () {
    // Holds the level-up image on screen for 2.5 seconds before FinishGageUpdate.
    CommonUIUtil.InvokeAction(this, () => FinishGageUpdate(), 2.5f);
  }

  //レベルアップ演出終了時の処理
  public void FinishGageUpdate () {
    this.levelUpImage.gameObject.SetActive(false);
    // Reaching level 2 marks the tutorial step LABO_LEVELUP_FINISHED, which UpdateButtonEnabled
    // reads next.
    if (userModel.level == 2) {
      // このレベルアップでチュートリアル完了
      UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.LABO_LEVELUP_FINISHED);
    }
    UpdateButtonEnabled();
    // Relies on storySceneModels having been set by a successful feeding response; the review
    // prompt runs only from the balloon's close callback, so it needs at least one story scene.
    if (0 < storySceneModels.Count) {
      CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, base.transform, () => {
        if (this.isReviewRequest) {
          ReviewRequest();
        }
      });
    }
  }

  //レビューリクエスト処理
  private void ReviewRequest () {
    // A stored 1 means the user has already answered the prompt.
    if (UserPrefsManager.GetReviewRequest() == 1) {
      return;
    }
    string url = AppDef.GetStoreUrl();
    if (url == null) {
      return;
    }
    string text = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_REVIEW_REQUEST), AppDef.APP_NAME);
    CommonUIUtil.OpenConfirmDialog(text, base.transform, () => {
      Application.OpenURL(url);
      // Both accepting and declining store 1, so once either is chosen later calls return early.
      UserPrefsManager.SaveReviewRequest(1);
    }, () => {
      UserPrefsManager.SaveReviewRequest(1);
    });
  }

  //経験値の情報を更新します
  private void UpdateExpInfo () {
    currentExpText.text = userLaboStatusModel.havingExp.ToString();
    // At max level this shows the MAX label, hides the slider and disables feeding; below it,
    // feeding needs stored exp.
    if (Singleton<GlobalGameData>.I.maxLaboLevel <= userModel.level) {
      levelText.text = StringDef.GetString(StringDef.TextId.TEXT_MAX);
      laboExpSlider.gameObject.SetActive(false);
      fillingButton.interactable = false;
    } else {
      levelText.text = userModel.level.ToString();
      laboExpSlider.gameObject.SetActive(true);
      fillingButton.interactable = 0 < userLaboStatusModel.havingExp;
    }
  }

  //経験値ゲージの値を取得します
  private float GetSliderValue (int value) {
    // Zero returns 0 without dividing; otherwise the result is the share of the target level's
    // exp, such as 30 of 120 giving 0.25.
    if (value == 0) {
      return 0f;
    }
    return ((float)value / (float)targetLaboLevelModel.exp);
  }

  //虫図鑑一覧リストの生成処理
  private void CreateDictionaryListView (List<UserDictionaryGroupModel> userDictionaryGroupModels) {
    // The list view is kept in a field so the detail view's close button can destroy it.
    dictionaryListView =
      ObjectUtil.CreateObjectFromPath<DictionaryListView>("Prefabs/Labo/DictionaryListView", this.transform);
    dictionaryListView.Initialize(userDictionaryGroupModels);
    dictionaryListView.onClickCloseButton = () => {
    };
    dictionaryListView.onClickBgButton = (UserDictionaryGroupModel model) => {
      CreateDetailDictionaryView(model);
    };
  }

  //虫図鑑詳細ビューの生成処理
  private void CreateDetailDictionaryView (UserDictionaryGroupModel userDictionaryGroupModel) {
    DictionaryDetailView detailView =
      ObjectUtil.CreateObjectFromPath<DictionaryDetailView>("Prefabs/Labo/DictionaryDetailView", this.transform);
    detailView.Initialize(userDictionaryGroupModel);
    detailView.onClickBackButton = () => {
    };
    detailView.onClickCloseButton = () => {
      // Closing from the detail view destroys the list view as well.
      GameObject.Destroy(dictionaryListView.gameObject);
    };
  }

  //エサやりの通信リクエスト
  public void RequestLabosFillInfo () {
    LabosFillApiModel model = new LabosFillApiModel();
    // The shared collider is enabled right after the request is issued and disabled in this
    // callback on success and failure alike.
    Singleton<NetworkManager>.I.Request<LabosFillApiModel>(model.url, (LabosFillApiModel ret) => {
      NetworkUtil.ErrorType error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
      if (error == NetworkUtil.ErrorType.SUCCESS) {
        this.userModel = ret.content.user;
        // The old status must be saved before it is replaced, because onUpdateExpValue counts down
        // from it.
        this.beforeUserLaboStatusModel = this.userLaboStatusModel;
        this.userLaboStatusModel = ret.content.userLaboStatus;
        this.storySceneModels = ret.content.storyScenes;
        this.isReleaseInsectBook = ret.content.isReleaseInsectBook;
        this.isReviewRequest = ret.content.isReviewRequest;
        Singleton<SoundManager>.I.PlaySE(SoundManager.SE.insect_feed, false, 0f);
        // Starts the gauge animation; its callbacks lead on to the level-up effect and
        // FinishGageUpdate.
        laboExpSlider.UpdateGage(ret.content.user, ret.content.isLevelUp);
        fillingButton.interactable = (0 < this.userLaboStatusModel.havingExp)? true: false;
      } else {
        string text = ret.error.errorString;
        NetworkUtil.OpenRetryDialog(text, base.transform, () => {
          // Retry issues the same request again, which enables the collider again.
          RequestLabosFillInfo();
        }, null);
      }
      Singleton<CommonColider>.I.SetEnabled(false);
    });
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  //虫図鑑一覧情報の通信リクエスト
  public void RequestDictionariesListInfo () {
    DictionariesAllInfoApiModel model = new DictionariesAllInfoApiModel();
    Singleton<NetworkManager>.I.Request<DictionariesAllInfoApiModel>(model.url, (DictionariesAllInfoApiModel ret) => {
      NetworkUtil.ErrorType error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
      if (error == NetworkUtil.ErrorType.SUCCESS) {
        CreateDictionaryListView(ret.content.userDictionaryGroups);
      } else {
        string text = ret.error.errorString;
        NetworkUtil.OpenRetryDialog(text, base.transform, () => {
          RequestDictionariesListInfo();
        }, null);
      }
      Singleton<CommonColider>.I.SetEnabled(false);
    });
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  //ホームボタン押下時の処理
  public void OnClickBackButton () {
    CommonUIUtil.ChangeScene("Home");
  }

  //エサをあげるボタン押下時の処理
  public void OnClickFillingButton () {
    RequestLabosFillInfo();
  }

  //虫図鑑ボタン押下時の処理
  public void OnClickInsectBookButton () {
    RequestDictionariesListInfo();
  }
}
