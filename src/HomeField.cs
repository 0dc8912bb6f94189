/*
 * Builds and drives the home screen, which shows the user's name, level, stamina, the insects in
 * slots 0–2 of the deck, and the menu buttons. Initialize stores the user, deck and item models
 * and spawns one HomeInsect per filled slot. It also enables buttons according to tutorial
 * progress. Clicking an insect opens a detail view, and closing that view rebuilds the clicked
 * insect in place. Most buttons forward to the public Action hooks that the owning screen sets.
 * Labo, news and options are handled directly here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeField : MonoBehaviour {

  [SerializeField]
  private Image nightBgImage = null;

  [SerializeField]
  private GameObject homeInsectsObj = null;

  [SerializeField]
  private Text userNameText = null;

  [SerializeField]
  private Text userLevelText = null;

  [SerializeField]
  private HomeStaminaInfoView homeStaminaInfoView = null;

  [SerializeField]
  private Button laboButton = null;

  [SerializeField]
  private Button exploreButton = null;

  [SerializeField]
  private Button gachaButton = null;

  [SerializeField]
  private Button insectListButton = null;

  [SerializeField]
  private Button missionButton = null;

  [SerializeField]
  private Image missionNoticeImage = null;

  [SerializeField]
  private Button newsButton = null;

  [SerializeField]
  private Button optionButton = null;

  [SerializeField]
  private Button presentButton = null;

  [SerializeField]
  private Button debugButton = null;

  [SerializeField]
  private Image presentNoticeImage = null;

  [SerializeField]
  private GameObject homeUIObj = null;

  public UserDeckModel userDeckModel = null;
  private UserModel userModel = null;
  private List<UserItemModel> userItems = null;
  private List<UserPresentModel> userPresents = null;
  private List<HomeInsect> homeInsects = new List<HomeInsect>();
  private bool isDay;

  /// <summary>
  /// Each OnClick handler calls its hook only when it is non-null, so an unset hook makes its
  /// button do nothing.
  /// </summary>
  public Action onClickExploreButton = null;
  public Action onClickGachaButton = null;
  public Action onClickInsectListButton = null;
  public Action onClickMissionButton = null;
  public Action<List<UserPresentModel>> onClickPresentButton = null;
  public Action onClickDebugButton = null;
  /// <summary>
  /// Forwarded unchanged from both kinds of insect detail view.
  /// </summary>
  public Action<UserInsectModel> onByeInsect = null;
  public Action onClickRecoverStaminaButton = null;
  public Action onClickRestoreButton = null;

  /// <summary>
  /// Holds the most recently opened options dialog; the restore closure reads this field when it is
  /// clicked.
  /// </summary>
  private OptionsDialog optionsDialog = null;

  private void Update() {
  }

  /// <summary>
  /// Must run before the other update methods, since they rely on the stored models and on
  /// homeInsects. The present list is stored only through UpdatePresentButtonDisplay, which runs
  /// only on the completed-tutorial path.
  /// </summary>
  public void Initialize(UserModel userModel, UserDeckModel userDeckModel, List<UserItemModel> userItems, List<UserPresentModel> userPresents, bool isDay, bool isMissionNotice) {
    this.userDeckModel = userDeckModel;
    this.userModel = userModel;
    this.userItems = userItems;
    this.isDay = isDay;

    // The name stays blank until the tutorial is finished.
    if (TutorialUtil.IsCompleteTutorial()) {
      this.userNameText.text = this.userModel.name;
    } else {
      this.userNameText.text = string.Empty;
    }

    this.userLevelText.text = this.userModel.level.ToString();
    this.homeStaminaInfoView.Initialize(userModel);
    // The hook is read when the click happens, so assigning onClickRecoverStaminaButton after
    // Initialize still takes effect.
    this.homeStaminaInfoView.onClickRecoverStamina = () => {
      if (this.onClickRecoverStaminaButton != null) {
        this.onClickRecoverStaminaButton();
      }
    };
    this.homeInsects = this.CreateHomeInsects(userDeckModel);

    this.nightBgImage.gameObject.SetActive(!isDay);
    this.missionNoticeImage.gameObject.SetActive(isMissionNotice);
    this.UpdateButtonEnabled(userPresents);
  }

  /// <summary>
  /// After the tutorial, every main button is enabled. During the tutorial, everything is disabled
  /// or hidden except the one step currently being taught.
  /// </summary>
  private void UpdateButtonEnabled(List<UserPresentModel> userPresents) {
    if (TutorialUtil.IsCompleteTutorial()) {
      this.laboButton.interactable = true;
      this.exploreButton.interactable = true;
      this.gachaButton.interactable = true;
      this.insectListButton.interactable = true;
      this.missionButton.gameObject.SetActive(true);
      this.newsButton.gameObject.SetActive(true);
      this.optionButton.gameObject.SetActive(true);
      this.UpdatePresentButtonDisplay(userPresents);
    } else {
      this.laboButton.interactable = false;
      this.exploreButton.interactable = false;
      this.gachaButton.interactable = false;
      this.insectListButton.interactable = false;
      this.missionButton.gameObject.SetActive(false);
      this.newsButton.gameObject.SetActive(false);
      this.optionButton.gameObject.SetActive(false);
      this.presentButton.gameObject.SetActive(false);

      var tutorialSatus = UserPrefsManager.GetTutorialStatus();
      // The ranges depend on the numeric order of the tutorial statuses. From
      // SECOND_QUEST_FINISHED up to LABO_LEVELUP_FINISHED, only labo is usable. From there up to
      // GACHA_FINISHED, only gacha is usable. Outside these ranges, nothing is usable.
      if (tutorialSatus >= (int)TutorialUtil.TUTORIAL_STATUS.SECOND_QUEST_FINISHED) {
        if (tutorialSatus < (int)TutorialUtil.TUTORIAL_STATUS.LABO_LEVELUP_FINISHED) {
          this.laboButton.interactable = true;
        } else if (tutorialSatus < (int)TutorialUtil.TUTORIAL_STATUS.GACHA_FINISHED) {
          this.gachaButton.interactable = true;
        }
      }
    }

    // The debug button is hidden in both branches.
    this.debugButton.gameObject.SetActive(false);
  }

  /// <summary>
  /// Stores the list that OnClickPresentButton later passes on. The button and its notice badge are
  /// shown together only when the list is non-empty.
  /// </summary>
  public void UpdatePresentButtonDisplay(List<UserPresentModel> userPresents) {
    this.userPresents = userPresents;

    if (0 < userPresents.Count) {
      this.presentButton.gameObject.SetActive(true);
      this.presentNoticeImage.gameObject.SetActive(true);
    } else {
      this.presentButton.gameObject.SetActive(false);
      this.presentNoticeImage.gameObject.SetActive(false);
    }
  }

  public int GetDisplayedStamina() {
    return this.homeStaminaInfoView.GetDisplayedStamina();
  }

  private List<HomeInsect> CreateHomeInsects(UserDeckModel userDeckModel) {
    List<HomeInsect> result = new List<HomeInsect>();
    // The home screen shows deck slots 0–2. Empty slots are skipped, so the result can hold fewer
    // than three insects, and list position does not equal slot number.
    for (int i = 0; i < 3; i++) {
      UserInsectModel userInsect = InsectUtil.GetUserInsectModelFromDeck(userDeckModel, i);
      if (userInsect == null) {
        continue;
      }
      HomeInsect homeInsect = this.CreateHomeInsect(i, userInsect);
      result.Add(homeInsect);
    }
    return result;
  }

  private HomeInsect CreateHomeInsect(int index, UserInsectModel userInsectModel) {
    // Each insect is parented under homeInsectsObj, which UpdateUserDeck and UpdateUserInsect rely
    // on when they destroy and replace insects.
    var homeInsect = ObjectUtil.CreateObjectFromPath<HomeInsect>("Prefabs/Home/HomeInsect", this.homeInsectsObj.transform);
    homeInsect.Initialize(userInsectModel, index);
    homeInsect.onClickInsect = (model) => {
      this.CreateHomeInsectDetailView(model);
    };

    RectTransform rect = homeInsect.gameObject.GetComponent<RectTransform>();
    // Fixed layout: slot 0 is centred below, and slots 1 and 2 sit above it to the left and right
    // at ±150. Any other index keeps the prefab position.
    switch (index) {
      case 0:
        rect.localPosition = new Vector3(0f, -120f, 0f);
        break;
      case 1:
        rect.localPosition = new Vector3(-150f, 100f, 0f);
        break;
      case 2:
        rect.localPosition = new Vector3(150f, 100f, 0);
        break;
      default:
        break;
    }
    // Called after localPosition is set, so the animation sees the final slot position.
    homeInsect.UpdateOriginPos();
    return homeInsect;
  }

  public HomeInsectDetailView CreateHomeInsectDetailView(UserInsectModel model) {
    var insectDetailView = ObjectUtil.CreateObjectFromPath<HomeInsectDetailView>("Prefabs/Home/HomeInsectDetailView", this.transform);
    insectDetailView.Initialize(model, this.userItems);
    insectDetailView.StartAppearInsectAnimation();
    // The returned item list is ignored. Only the insect is rebuilt, and UpdateUserInsect does
    // nothing if the insect is no longer on the home screen.
    insectDetailView.onClickBackButton = (UserInsectModel userInsectModel, List<UserItemModel> userItemModels) => {
      this.UpdateUserInsect(userInsectModel);
    };
    insectDetailView.onByeInsect = (userInsectModel) => {
      if (this.onByeInsect != null) {
        this.onByeInsect(userInsectModel);
      }
    };
    return insectDetailView;
  }

  /// <summary>
  /// Works the same way as CreateHomeInsectDetailView, but uses a different prefab and passes a
  /// view mode.
  /// </summary>
  public UserInsectDetailView CreateUserInsectDetailView(UserInsectModel model, UserInsectDetailView.VIEW_MODE viewMode) {
    var userInsectDetailView = ObjectUtil.CreateObjectFromPath<UserInsectDetailView>("Prefabs/Home/UserInsectDetailView", this.transform);
    userInsectDetailView.Initialize(model, this.userItems, viewMode);
    userInsectDetailView.StartAppearInsectAnimation();
    userInsectDetailView.onClickBackButton = (UserInsectModel userInsectModel, List<UserItemModel> userItemModels) => {
      this.UpdateUserInsect(userInsectModel);
    };
    userInsectDetailView.onByeInsect = (userInsectModel) => {
      if (this.onByeInsect != null) {
        this.onByeInsect(userInsectModel);
      }
    };
    return userInsectDetailView;
  }

  /// <summary>
  /// Destroys every current insect and rebuilds from the new deck. This is used when slots change,
  /// rather than rebuilding insects one by one.
  /// </summary>
  public void UpdateUserDeck(UserDeckModel userDeckModel) {
    this.userDeckModel = userDeckModel;
    foreach (HomeInsect homeInsect in this.homeInsects) {
      Destroy(homeInsect.gameObject);
    }
    this.homeInsects.Clear();

    this.homeInsects = this.CreateHomeInsects(userDeckModel);
  }

  /// <summary>
  /// Rebuilds one insect with fresh model data, keeping its deck slot and therefore its position.
  /// </summary>
  public void UpdateUserInsect(UserInsectModel userInsectModel) {
    HomeInsect homeInsect = this.SearchHomeInsect(userInsectModel);
    if (homeInsect == null) {
      return;
    }

    int index = homeInsect.GetDeckIndex();
    HomeInsect newHomeInsect = this.CreateHomeInsect(index, userInsectModel);
    // Insert comes before Remove so the new insect takes the old one's list position. For example,
    // replacing B in [A,B] gives [A,N,B] and then [A,N].
    this.homeInsects.Insert(this.homeInsects.IndexOf(homeInsect), newHomeInsect);
    this.homeInsects.Remove(homeInsect);
    Destroy(homeInsect.gameObject);
  }

  public void UpdateUserItems(List<UserItemModel> userItems) {
    this.userItems = userItems;
  }

  public void UpdateStaminaInfo(UserModel user) {
    this.userModel = user;
    this.homeStaminaInfoView.UpdateStaminaInfo(user);
  }

  public bool IsInDeckUserInsect(UserInsectModel userInsectModel) {
    if (this.SearchHomeInsect(userInsectModel) != null) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Matches by id rather than by reference, so a newly fetched model still finds its insect. The
  /// first match is returned, and null means the insect is not shown.
  /// </summary>
  private HomeInsect SearchHomeInsect(UserInsectModel userInsectModel) {
    foreach (HomeInsect homeInsect in this.homeInsects) {
      UserInsectModel checkModel = homeInsect.GetUserInsectModel();
      if (userInsectModel.id == checkModel.id) {
        return homeInsect;
      }
    }
    return null;
  }

  private OptionsDialog CreateOptionsDialog() {
    var optionsDialog = ObjectUtil.CreateObjectFromPath<OptionsDialog>("Prefabs/Home/OptionsDialog", this.transform);
    // The restore option is offered only when running on iOS.
    bool createRestore = (AppDef.GetOsType() == AppDef.OS_TYPE_IOS) ? true : false;
    optionsDialog.Initialize(createRestore);
    optionsDialog.OpenDialog();
    // The closure uses the field, not the local variable. OnClickOptionButton assigns the field
    // once this method returns, so the field already holds this dialog when restore is clicked.
    optionsDialog.onClickRestore = () => {
      if (this.onClickRestoreButton != null) {
        this.onClickRestoreButton();
      }
      this.optionsDialog.CloseDialog();
    };
    return optionsDialog;
  }

  public void OnClickExploreButton() {
    if (this.onClickExploreButton != null) {
      this.onClickExploreButton();
    }
  }

  public void OnClickLaboButton() {
    CommonUIUtil.ChangeScene("Labo");
  }

  public void OnClickGachaButton() {
    if (this.onClickGachaButton != null) {
      this.onClickGachaButton();
    }
  }

  public void OnClickInsectListButton() {
    if (this.onClickInsectListButton != null) {
      this.onClickInsectListButton();
    }
  }

  public void OnClickMissionButton() {
    if (this.onClickMissionButton != null) {
      this.onClickMissionButton();
    }
    // The mission notice badge is hidden once the mission screen has been requested.
    this.missionNoticeImage.gameObject.SetActive(false);
  }

  public void OnClickNewsButton() {
    var host = Singleton<NetworkManager>.I.GetHost(null);
    // The notices page URL is the current host's appHost followed by the fixed web path.
    var webPath = host.appHost + AppDef.WEB_NOTICES_PATH;
    CommonUIUtil.OpenWebviewDialog(webPath, this.transform, null);
  }

  public void OnClickOptionButton() {
    this.optionsDialog = this.CreateOptionsDialog();
  }

  public void OnClickPresentButton() {
    if (this.onClickPresentButton != null) {
      this.onClickPresentButton(this.userPresents);
    }
  }

  public void OnClickDebugButton() {
    if (this.onClickDebugButton != null) {
      this.onClickDebugButton();
    }
  }

}
