/*
 * Drives the insect detail screen: it shows one user insect's sprite, sized from the insect's size
 * data, and builds a UserInsectInfoView below it. It answers that view's buttons by opening feed,
 * evolve, insect-list and release dialogs and sending the matching server requests. Feed and
 * evolve results wait in addExp and the after-models until the joy, exp-gauge or evolve animation
 * finishes, and are then committed to this view and to HomeDataManager. Tutorial status from
 * UserPrefsManager decides which story balloons follow. Back and release end by notifying the home
 * screen and destroying this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// 昆虫詳細画面
/// </summary>
public class HomeInsectDetailView : MonoBehaviour {
  //-----------------------------------------------------------
  // Const
  //-----------------------------------------------------------
  protected const float INSECT_ORIGIN_SIZE = 300f;

  /// <summary>
  /// えさを食べた時のJOYアニメーションの1セット時間
  /// </summary>
  protected const float FEED_ANIMATION_ONE_DURATION = 0.6f;

  /// <summary>
  /// えさを食べた時のJOYアニメーションの全体の時間
  /// </summary>
  protected const float FEED_ANIMATION_TOTAL_DURATION = 1.8f;

  //-----------------------------------------------------------
  // Serialize Field
  //-----------------------------------------------------------
  [SerializeField] protected Image insectImage = null;

  /// <summary>
  /// 昆虫の喜びのアニメーションのImage
  /// </summary>
  [SerializeField] protected Image joyImage = null;

  /// <summary>
  /// レベルアップのアニメーションImage
  /// </summary>
  [SerializeField] protected Image levelUpImage = null;

  /// <summary>
  /// UI生成オブジェクト
  /// </summary>
  [SerializeField] protected GameObject uiObj = null;

  /// <summary>
  /// コライダー
  /// </summary>
  [SerializeField] protected GameObject coliderObj = null;

  //-----------------------------------------------------------
  // Property
  //-----------------------------------------------------------
  /// <summary>
  /// 昆虫モデル
  /// </summary>
  protected UserInsectModel userInsectModel = null;

  /// <summary>
  /// ユーザアイテムモデルリスト
  /// </summary>
  protected List<UserItemModel> userItemModels = null;

  // ダイアログ
  protected FeedItemDialog feedItemDialog = null;
  /// <summary>
  /// Each dialog field holds the latest instance created, so a successful request callback can
  /// close that dialog.
  /// </summary>
  protected EvolveDialog evolveDialog = null;
  protected EvolveAnimationDialog evolveAnimationDialog = null;
  protected UserInsectListDialog userInsectListDialog = null;

  // 昆虫情報画面
  protected UserInsectInfoView userInsectInfoView;

  //-----------------------------------------------------------
  // Action
  //-----------------------------------------------------------
  /// <summary>
  /// 戻るボタンをクリックしたイベント通知
  /// </summary>
  public System.Action<UserInsectModel, List<UserItemModel>> onClickBackButton;

  /// <summary>
  /// 放す時に通知
  /// </summary>
  public System.Action<UserInsectModel> onByeInsect;

  //-----------------------------------------------------------
  // Feed Animation Property
  //-----------------------------------------------------------
  /// <summary>
  /// 増加した経験値
  /// </summary>
  protected int addExp = 0;

  /// <summary>
  /// 飼育後に変更された昆虫モデル
  /// </summary>
  protected UserInsectModel afterUserInsectModel = null;

  /// <summary>
  /// 飼育した後のユーザアイテムモデルリスト
  /// </summary>
  protected List<UserItemModel> afterUserItemModels = null;

  /// <summary>
  /// 餌付けのアニメーション中か
  /// </summary>
  protected bool isFeed = false;

  /// <summary>
  /// 餌付けのSEが鳴った回数
  /// </summary>
  protected int feedSoundCount = 0;

  /// <summary>
  /// 餌付けのアニメーションを行っている経過時間
  /// </summary>
  protected float time = 0f;


  //-----------------------------------------------------------
  // Update
  //-----------------------------------------------------------
  /// <summary>
  /// 更新
  /// </summary>
  private void Update() {
    // isFeed is set only by StartFeedAnimation and cleared by FinishFeedAnimation, so the
    // per-frame work runs only during one feed animation.
    if (isFeed == false) {
      return;
    }

    // time counts seconds since StartFeedAnimation reset it to 0, and both the sound and the scale
    // are derived from it.
    time += Time.deltaTime;

    // SEを鳴らす
    if ((feedSoundCount == 0) || (feedSoundCount == 1 && FEED_ANIMATION_ONE_DURATION <= time) || 
        (feedSoundCount == 2 && (FEED_ANIMATION_ONE_DURATION * 2f) <= time)) {
      // The conditions play the feed SE on the first animated frame, again once time reaches 0.6 s
      // and again at 1.2 s. With a 1.8 s total, that marks the start of three 0.6 s sets. Each
      // frame can raise feedSoundCount by at most one, and once it passes 2 no further sound
      // plays.
      Singleton<SoundManager>.I.PlaySE(SoundManager.SE.insect_feed);
      feedSoundCount++;
    }

    // 拡大率計算
    float rate = AnimationUtil.GetLinearLoopAnimationRate(time, FEED_ANIMATION_ONE_DURATION, true);
    // The scale is 1 plus 0.2 times the loop rate from AnimationUtil. For example, a rate of 0.5
    // gives a scale of 1.1. The x and y axes get the same factor.
    float scaleRate = 1f + (0.2f * rate);
    insectImage.transform.localScale = new Vector3(scaleRate, scaleRate, 1f);

    // アニメーション終了チェック
    if (FEED_ANIMATION_TOTAL_DURATION <= time) {
      // The end check comes after the scale update, so the frame that crosses 1.8 s still applies
      // its scale before FinishFeedAnimation runs.
      FinishFeedAnimation();
    }
  }

  //-----------------------------------------------------------
  // Initialize
  //-----------------------------------------------------------
  /// <summary>
  /// 初期化
  /// </summary>
  public void Initialize(UserInsectModel userInsectModel, List<UserItemModel> userItemModels) {
    // Later changes replace these through UpdateUserInsectModel and UpdateUserItemsModel, which
    // also push them to HomeDataManager.
    this.userInsectModel = userInsectModel;
    this.userItemModels = userItemModels;
    
    // Resetting feed state keeps Update idle until a feed request succeeds.
    isFeed = false;
    feedSoundCount = 0;

    // 昆虫画像
    UpdateInsectImage();

    // Both images start hidden; only StartFeedAnimation and StartLevelUpAnimation show them.
    joyImage.gameObject.SetActive(false);
    levelUpImage.gameObject.SetActive(false);

    // coliderObj is active only from StartFeedAnimation until the info view reports that the exp
    // gauge has finished.
    coliderObj.SetActive(false);

    // 昆虫詳細情報
    userInsectInfoView = CreateUserInsectInfoView(userInsectModel, UserInsectInfoView.VIEW_MODE.DECK);
  }

  /// <summary>
  /// 昆虫画像情報を更新
  /// </summary>
  protected void UpdateInsectImage() {
    // The sprite and size both come from the current userInsectModel, so this must run after that
    // field is replaced. INSECT_ORIGIN_SIZE is the base size handed to InsectUtil together with
    // sizeRate and sizeType.
    insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(userInsectModel);
    RectTransform rectTransform = insectImage.GetComponent<RectTransform>();
    rectTransform.sizeDelta = InsectUtil.GetInsectSize(userInsectModel.sizeRate, userInsectModel.sizeType, INSECT_ORIGIN_SIZE);
  }

  //-----------------------------------------------------------
  // AppearAnimation
  //-----------------------------------------------------------
  /// <summary>
  /// 昆虫が現れるアニメーション開始
  /// </summary>
  public void StartAppearInsectAnimation() {
    // The image starts 800 units below its local origin. iTween then moves it up to local y =
    // INSECT_ORIGIN_SIZE (300) after a 0.2 s delay, over 0.4 s, with easeOutBack overshooting
    // before it settles.
    RectTransform rectTransform = insectImage.GetComponent<RectTransform>();
    rectTransform.localPosition = new Vector3(0f, -800f);
    // iTween calls the oncomplete method by its name string on this.gameObject, so renaming
    // OnCompleteAppearInsectAnimation would silently drop the callback.
    iTween.MoveTo(insectImage.gameObject
                  , iTween.Hash("y",  INSECT_ORIGIN_SIZE
                   , "islocal", true
                   , "delay", 0.2f
                   , "time", 0.4f
                   , "easetype", iTween.EaseType.easeOutBack
                   , "oncomplete", "OnCompleteAppearInsectAnimation"
                   , "oncompletetarget", this.gameObject));
  }

  /// <summary>
  /// 昆虫が現れるアニメーション完了イベント
  /// </summary>
  protected void OnCompleteAppearInsectAnimation() {
    // ==== チュートリアルフラグを見て、説明を行っていない場合は説明を開始する ==== //
    int tutorialStatus = UserPrefsManager.GetTutorialStatus();

    // 昆虫詳細画面の説明
    if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_FEED_FINISHED) {
      // The feed explanation is shown while the status is below INSECT_FEED_FINISHED. The status
      // is saved only in the exp-gauge completion handler, so the explanation repeats on each
      // appearance until a feed completes.
      List<StorySceneModel> storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.FEED_EXPLANATION);
      CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () => {
      });
      return;
    }
  }

  //-----------------------------------------------------------
  // データの更新
  //-----------------------------------------------------------
  /// <summary>
  /// デッキ情報を更新
  /// </summary>
  protected void UpdateUserDeckModel(UserDeckModel userDeckModel) {
    // Deck changes go only to HomeDataManager's homeField; this view keeps no deck state of its
    // own.
    Singleton<HomeDataManager>.I.homeField.UpdateUserDeck(userDeckModel);
  }

  /// <summary>
  /// 昆虫情報を更新
  /// </summary>
  protected void UpdateUserInsectModel(UserInsectModel userInsectModel) {
    // Replaces the displayed insect in the field, the shared home data, the sprite and size, and
    // the info view, all in one step. This is used after a feed, an evolve and a deck change.
    this.userInsectModel = userInsectModel;
    Singleton<HomeDataManager>.I.homeField.UpdateUserInsect(userInsectModel);
    UpdateInsectImage();
    userInsectInfoView.UpdateUserInsectModel(userInsectModel);
  }

  /// <summary>
  /// アイテム情報を更新
  /// </summary>
  protected void UpdateUserItemsModel(List<UserItemModel> userItemModels) {
    // Items are kept here, where later dialogs and the back callback read them, and also in
    // HomeDataManager.
    this.userItemModels = userItemModels;
    Singleton<HomeDataManager>.I.homeField.UpdateUserItems(userItemModels);
  }

  /// <summary>
  /// 昆虫リストが交換用か？
  /// </summary>
  protected virtual bool IsChangeDeckInUserInsectList() {
    // Read when the insect list arrives and passed to the list dialog as its change-deck flag. The
    // method is virtual so subclasses can return another value.
    return true;
  }


  //-----------------------------------------------------------
  // LevelUp Animation
  //-----------------------------------------------------------
  /// <summary>
  /// レベルアップアニメーション開始
  /// </summary>
  protected void StartLevelUpAnimation(int level) {
    // The level-up image pops from scale 0 to 1 in 0.3 s, and the level argument is not used. When
    // the pop finishes, iTween calls OnCompleteLevelUpAnimation by name.
    levelUpImage.gameObject.SetActive(true);
    levelUpImage.transform.localScale = new Vector2(0f, 0f);

    Singleton<SoundManager>.I.PlaySE(SoundManager.SE.levelup);

    iTween.ScaleTo(levelUpImage.gameObject
                   , iTween.Hash("x", 1f
                   , "y", 1f
                   , "time", 0.3f
                   , "easetype", iTween.EaseType.easeInOutBounce
                   , "oncomplete", "OnCompleteLevelUpAnimation"
                   , "oncompletetarget", this.gameObject)); 
  }

  /// <summary>
  /// レベルアップアニメーション終了
  /// </summary>
  public void OnCompleteLevelUpAnimation() {
    // Keeps the level-up image on screen for 1 s. ContinueUpdateLevelGage then hides it and lets
    // the info view continue its exp gauge.
    CommonUIUtil.InvokeAction(this, ContinueUpdateLevelGage, 1f);
  }

  /// <summary>
  /// レベルアップが完了したら次の経験値アニメーションを再開する
  /// </summary>
  public void ContinueUpdateLevelGage() {
    levelUpImage.gameObject.SetActive(false);
    userInsectInfoView.ContinueUpdateExpGage();
  }


  //-----------------------------------------------------------
  // FeedAnimation
  //-----------------------------------------------------------
  /// <summary>
  /// 餌付けのアニメーション開始
  /// </summary>
  protected void StartFeedAnimation() {
    // Showing the joy image and restarting the timer and sound counter lets Update run the 1.8 s
    // joy animation from its start. coliderObj stays on until the gauge completes.
    coliderObj.SetActive(true);
    joyImage.gameObject.SetActive(true);

    isFeed = true;
    time = 0f;
    feedSoundCount = 0;
  }

  /// <summary>
  /// 餌付けのアニメーションを終了
  /// </summary>
  protected void FinishFeedAnimation() {
    // isFeed is cleared first so Update does not call this again. The gauge is then given addExp
    // together with the pre-feed level and exp, because userInsectModel still holds the old
    // values; the after-model is committed only in onCompleteExpUpdate.
    isFeed = false;

    // 画像OFF
    joyImage.gameObject.SetActive(false);

    // 経験値ゲージを動かす
    userInsectInfoView.UpdateExpGage(addExp, userInsectModel.level, userInsectModel.exp);
  }

  //-----------------------------------------------------------
  // Bye
  //-----------------------------------------------------------
  protected void ShowByeDialog() {
    // The text combines the insect's name, built from its kind, growth and imago flag, with the
    // sell item's name and count joined by "x". Only the OK path sends the sell request.
    string message = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_CONFIRM_BYE_INSECT),
                                    InsectUtil.GetNameString(userInsectModel.insect, userInsectModel.growth, userInsectModel.isGotImago),
                                    FormatUtil.GetItemNumString(userInsectModel.insectSellItem.itemName, userInsectModel.insectSellItem.itemNum, "x"));
    CommonUIUtil.OpenConfirmDialog(message, transform, ()=> {
      RequestUserInsectsSell(userInsectModel);
    }, ()=> {});
  }

  /// <summary>
  /// Runs 0.5 s after a successful sell and shows the same name and item text. On close it notifies
  /// the home screen with the released insect and then destroys this view.
  /// </summary>
  protected void ShowByeFnishDialog() {
    string message = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_FINISH_BYE_INSECT),
                                    InsectUtil.GetNameString(userInsectModel.insect, userInsectModel.growth, userInsectModel.isGotImago),
                                    FormatUtil.GetItemNumString(userInsectModel.insectSellItem.itemName, userInsectModel.insectSellItem.itemNum, "x"));
    CommonUIUtil.OpenCommonDialog(message, transform, ()=> {
      // ホーム画面に通知
      if (onByeInsect != null) {
        onByeInsect(userInsectModel);
      }

      Destroy(this.gameObject);
    });
  }

  //-----------------------------------------------------------
  // 昆虫詳細
  //-----------------------------------------------------------
  /// <summary>
  /// 昆虫情報生成
  /// </summary>
  protected virtual UserInsectInfoView CreateUserInsectInfoView(UserInsectModel userInsectModel, UserInsectInfoView.VIEW_MODE viewMode) {
    // Instantiates the info view prefab under uiObj and wires every one of its events back into
    // this screen. The method is virtual so subclasses can build the view differently; Initialize
    // calls it once.
    UserInsectInfoView infoView = ObjectUtil.CreateObjectFromPath<UserInsectInfoView>("Prefabs/Home/UserInsectInfoView", uiObj.transform);
    infoView.Initialize(userInsectModel, viewMode);

    // レベルアップアニメーションイベント設定
    infoView.onLevelUp = (int level) => {
      // Each level-up reported by the gauge starts the level-up pop. That pop's completion chain,
      // after a 1 s wait, resumes the gauge.
      StartLevelUpAnimation(level);
    };

    // 経験値アニメーションの完了通知
    infoView.onCompleteExpUpdate = (model) => {
      // 昆虫情報を更新する
      UpdateUserInsectModel(afterUserInsectModel);
      // Items from the feed response are committed together with the insect. Only after that is
      // coliderObj turned off, which ends the sequence that RequestUserInsectsFeed began.
      UpdateUserItemsModel(afterUserItemModels);
      coliderObj.SetActive(false);

      // ==== チュートリアルフラグを見て、説明を行っていない場合は説明を開始する ==== //
      int tutorialStatus = UserPrefsManager.GetTutorialStatus();

      // 昆虫えさやり終わり
      if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_FEED_FINISHED) {
        // The status is saved before the story opens, so neither the feed explanation nor this
        // finish story is shown again.
        UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.INSECT_FEED_FINISHED);
        List<StorySceneModel> storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.FEED_FINISHED);
        CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () => {
          // Once the story closes, the info view is refreshed with the model that has just been
          // committed.
          userInsectInfoView.UpdateUserInsectModel(this.userInsectModel);
        });
        return;
      }
    };

    // 餌やりボタンクリック通知
    infoView.onClickFeedButton = (model) => {
      CreateFeedItemDialog();
    };

    // 進化ボタンクリック通知
    infoView.onClickEvolveButton = (model) => {
      CreateEvolveDialog();
    };

    // 交換ボタンクリック通知
    infoView.onClickChangeButton = (model) => {
      // The change button first fetches the user's insect list from the server; the list dialog
      // opens only after that request succeeds.
      RequestUserInsectListInfo();
    };

    // 手放すボタンクリック通知
    infoView.onClickByeButton = (model) => {
      ShowByeDialog();
    };

    // 戻るボタンクリック通知
    infoView.onClickBackButton = () => {
      // ホーム画面に通知
      if (onClickBackButton != null) {
        // The home screen receives the current, committed insect and item models, and then this
        // screen destroys itself.
        onClickBackButton(this.userInsectModel, userItemModels);
      }

      Destroy(this.gameObject);
    };

    infoView.onClickLevelMaxButton = (model) => {
      // Asks the server to set level 99 for the insect whose button was pressed.
      RequestUpdateUserInsectLevel(model.id, 99);
    };

    RectTransform rectTransform = infoView.gameObject.GetComponent<RectTransform>();
    // Places the info view 288 units below uiObj's origin.
    rectTransform.localPosition = new Vector3(0f, -288f, 0f);
    return infoView;
  }

  //-----------------------------------------------------------
  // 餌ダイアログ
  //-----------------------------------------------------------
  /// <summary>
  /// 餌ダイアログ作成
  /// </summary>
  protected void CreateFeedItemDialog() {
    // Each call creates a new dialog and overwrites feedItemDialog, which the feed response closes
    // on success. The dialog starts from the current item and insect models.
    feedItemDialog = ObjectUtil.CreateObjectFromPath<FeedItemDialog>("Prefabs/Home/FeedItemDialog", uiObj.transform);
    feedItemDialog.Initialize(userItemModels, userInsectModel);
    feedItemDialog.OpenDialog();

    // 閉じるボタンをクリックしたイベント
    feedItemDialog.onClickClose = () => {
      // 無し
    };

    // 餌を使用したイベント登録
    feedItemDialog.onClickFeed = (userItemModel) => {
      // The handler reads the userInsectModel field at click time and sends it with the chosen
      // item.
      RequestUserInsectsFeed(userInsectModel, userItemModel);
    };
  }

  //-----------------------------------------------------------
  // 進化ダイアログ
  //-----------------------------------------------------------
  /// <summary>
  /// 進化ダイアログ作成
  /// </summary>
  protected void CreateEvolveDialog() {
    // Each call creates a new dialog and overwrites evolveDialog, which the evolve response closes
    // on success.
    evolveDialog = ObjectUtil.CreateObjectFromPath<EvolveDialog>("Prefabs/Home/EvolveDialog", uiObj.transform);
    evolveDialog.Initialize(userItemModels, userInsectModel);
    evolveDialog.OpenDialog();

    // 閉じるボタンをクリックしたイベント登録
    evolveDialog.onClickClose = () => {
      // 無し
    };

    // 進化するボタンをクリックしたイベント登録
    evolveDialog.onClickEvolve = (model) => {
      // The dialog passes back the model to evolve; only its id is sent.
      RequestUserInsectsEvolve(model);
    };
  }

  /// <summary>
  /// 進化のアニメーションダイアログ作成
  /// </summary>
  protected void CreateEvolveAnimationDialog(bool isNew, bool isGotImago) {
    // The dialog needs both the current userInsectModel and afterUserInsectModel. For that reason
    // the commit waits until OK is clicked.
    evolveAnimationDialog = ObjectUtil.CreateObjectFromPath<EvolveAnimationDialog>("Prefabs/Home/EvolveAnimationDialog", uiObj.transform);
    evolveAnimationDialog.Initialize(userInsectModel, afterUserInsectModel, isNew, isGotImago);
    evolveAnimationDialog.OpenDialog();

    // OKをクリックしたイベント登録
    evolveAnimationDialog.onClickOk = () => {
      // 昆虫情報を更新する
      UpdateUserInsectModel(afterUserInsectModel);
      // Items from the evolve response are committed alongside the evolved insect.
      UpdateUserItemsModel(afterUserItemModels);


      // ==== チュートリアルフラグを見て、説明を行っていない場合は説明を開始する ==== //
      int tutorialStatus = UserPrefsManager.GetTutorialStatus();

      // 進化完了
      if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_EVOLVE_FINISHED) {
        // On the first evolve the status is saved and the finish story is shown. Closing the story
        // sets the tutorial's second quest map and switches to the Game scene, skipping the rest
        // of this screen.
        UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.INSECT_EVOLVE_FINISHED);

        List<StorySceneModel> storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.EVOLVE_FINISHED);
        CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () => {
          Singleton<GlobalGameData>.I.currentQuestMapId = TutorialUtil.TUTORIAL_QUEST_MAP_ID2;
          CommonUIUtil.ChangeScene("Game");
        });
        return;
      }
    };
  }

  /// <summary>
  ///  昆虫詳細情報生成(ダイアログじゃない方)
  /// </summary>
  protected void CreateUserInsectDetailView(UserInsectModel model) {
    // Opens a separate UserInsectDetailView in CHANGE_DECK mode for an insect picked from the
    // list, using this screen's items. Its back callback is empty.
    UserInsectDetailView detailView = ObjectUtil.CreateObjectFromPath<UserInsectDetailView>("Prefabs/Home/UserInsectDetailView", uiObj.transform);
    detailView.Initialize(model, this.userItemModels, UserInsectDetailView.VIEW_MODE.CHANGE_DECK);
    detailView.StartAppearInsectAnimation();

    // 戻るボタンをクリックしたイベント登録
    detailView.onClickBackButton = (userInsectModel, userItemModels) => {};
  }

  //-----------------------------------------------------------
  // 昆虫リストダイアログ
  //-----------------------------------------------------------
  /// <summary>
  /// 昆虫リストダイアログ作成
  /// </summary>
  protected void CreateUserInsectListDialog(List<UserInsectModel> userInsectModels, bool isChangeDeck) {
    // The reference is kept so that a successful deck change can close this dialog.
    userInsectListDialog = ObjectUtil.CreateObjectFromPath<UserInsectListDialog>("Prefabs/Home/UserInsectListDialog", uiObj.transform);
    userInsectListDialog.Initialize(userInsectModels, isChangeDeck);
    userInsectListDialog.OpenDialog();

    // 閉じるボタンをクリックしたイベント
    userInsectListDialog.onClickClose = () => {
      // 無し
    };

    // 詳細ボタンクリック通知
    userInsectListDialog.onClickDetailButton = (model) => {
      CreateUserInsectDetailView(model);
    };

    // 交換ボタンクリック通知
    userInsectListDialog.onClickChangeButton = (model) => {
      // The insect shown on this screen is the source of the swap, and the one picked in the list
      // is the destination.
      RequestChangeDeck(userInsectModel.id, model.id);
    };
  }

  //-----------------------------------------------------------
  // API呼び出し
  //-----------------------------------------------------------
  /// <summary>
  /// ユーザ昆虫餌やりAPI送信
  /// </summary>
  protected void RequestUserInsectsFeed(UserInsectModel userInsectModel, UserItemModel userItemModel) {
    // 選択したアイテムを使用する
    UserInsectsFeedApiModel apiModel = new UserInsectsFeedApiModel();
    // Sends the insect id and the item kind (item.id). CommonColider is enabled right after the
    // request is sent and disabled again in the callback on both outcomes: before returning on
    // success, or after the retry dialog opens on failure.
    UserInsectsFeedApiModel.Parameter param = new UserInsectsFeedApiModel.Parameter();
    param.userInsectId = userInsectModel.id;
    param.useItemId    = userItemModel.item.id;

    // 餌送信
    Singleton<NetworkManager>.I.Request<UserInsectsFeedApiModel.Parameter, UserInsectsFeedApiModel>(apiModel.url, param, (UserInsectsFeedApiModel ret)=> {
      // The error code is classified first; only SUCCESS applies the response.
      NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);

      // 成功した場合のみ呼ばれる
      if (errorType == NetworkUtil.ErrorType.SUCCESS) {
        // On success the dialog closes and the response is stored but not applied. addExp and the
        // after-models wait until the joy animation and the exp gauge have finished.
        feedItemDialog.CloseDialog();

        // 食事後の情報で保存
        afterUserInsectModel = ret.content.userInsect;
        afterUserItemModels = ret.content.userItems;
        addExp = ret.content.addExp;
        StartFeedAnimation();

        // ボタンを押せるようにする
        Singleton<CommonColider>.I.SetEnabled(false);

        // リクエスト成功
        return;

      }else {
        // The retry button resends the same insect and item; the cancel callback is null.
        NetworkUtil.OpenRetryDialog(ret.error.errorString, transform, () => {
          RequestUserInsectsFeed(userInsectModel, userItemModel);
        }, null);
      }

      // ボタンを押せるようにする
      Singleton<CommonColider>.I.SetEnabled(false);
    });

    // ボタンを押せなくさせる
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  /// <summary>
  /// ユーザ昆虫進化API送信
  /// </summary>
  protected void RequestUserInsectsEvolve(UserInsectModel userInsectModel) {
    // Only the insect id is sent, and CommonColider is handled in the same enable-then-disable
    // order as the feed request.
    UserInsectsEvolveApiModel apiModel = new UserInsectsEvolveApiModel();
    UserInsectsEvolveApiModel.Parameter param = new UserInsectsEvolveApiModel.Parameter();
    param.userInsectId = userInsectModel.id;

    Singleton<NetworkManager>.I.Request<UserInsectsEvolveApiModel.Parameter, UserInsectsEvolveApiModel>(apiModel.url, param, (UserInsectsEvolveApiModel ret) => {
      NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);

      // 成功
      if (errorType == NetworkUtil.ErrorType.SUCCESS) {
        // The dialog closes and the result is held in the after-models for the animation dialog.
        // isNew and isGotImago from the response are passed straight through to it.
        evolveDialog.CloseDialog();

        // 進化後のデータを保存
        afterUserInsectModel = ret.content.userInsect;
        afterUserItemModels = ret.content.userItems;

        CreateEvolveAnimationDialog(ret.content.isNew, ret.content.isGotImago);
        
        // ボタンを押せるようにする
        Singleton<CommonColider>.I.SetEnabled(false);
        return;

      // 失敗
      }else {
        // The retry button resends the evolve for the same insect.
        NetworkUtil.OpenRetryDialog(ret.error.errorString, transform, () => {
          RequestUserInsectsEvolve(userInsectModel);
        }, null);
      }
      // ボタンを押せるようにする
      Singleton<CommonColider>.I.SetEnabled(false);
    });

    // ボタンを押せなくさせる
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  /// <summary>
  /// ユーザ昆虫売却API送信
  /// </summary>
  protected void RequestUserInsectsSell(UserInsectModel userInsectModel) {
    // Only the insect id is sent, and the insect is chosen through ShowByeDialog's confirmation.
    UserInsectsSellApiModel apiModel = new UserInsectsSellApiModel();
    UserInsectsSellApiModel.Parameter param = new UserInsectsSellApiModel.Parameter();
    param.userInsectId = userInsectModel.id;

    Singleton<NetworkManager>.I.Request<UserInsectsSellApiModel.Parameter, UserInsectsSellApiModel>(apiModel.url, param, (UserInsectsSellApiModel ret) => {
      NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);

      // 成功
      if (errorType == NetworkUtil.ErrorType.SUCCESS) {
        // アイテム情報を更新する
        userItemModels = ret.content.userItems;
        // Items from the sell response are applied at once, since no animation sits in between.
        // userInsectModel is left unchanged, so the finish dialog can still name the released
        // insect.
        Singleton<HomeDataManager>.I.homeField.UpdateUserItems(userItemModels);

        // SE: 昆虫売却
        Singleton<SoundManager>.I.PlaySE(SoundManager.SE.insect_sell);

        // 終わったことをお知らせ
        CommonUIUtil.InvokeAction(this, ShowByeFnishDialog, 0.5f);
        
        // ボタンを押せるようにする
        Singleton<CommonColider>.I.SetEnabled(false);
        return;

      // 失敗
      }else {
        // The retry button resends the sell for the same insect.
        NetworkUtil.OpenRetryDialog(ret.error.errorString, transform, () => {
          RequestUserInsectsSell(userInsectModel);
        }, null);
      }
      // ボタンを押せるようにする
      Singleton<CommonColider>.I.SetEnabled(false);
    });

    // ボタンを押せなくさせる
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  /// <summary>
  /// デッキ交換API送信
  /// </summary>
  protected void RequestChangeDeck(int srcUserInsectId, int dstUserInsectId) {
    // The source is the insect on this screen and the destination is the one picked in the list
    // dialog.
    UsersChangeDeckApiModel apiModel = new UsersChangeDeckApiModel();
    UsersChangeDeckApiModel.Parameter param = new UsersChangeDeckApiModel.Parameter();
    param.srcUserInsectId = srcUserInsectId;
    param.dstUserInsectId = dstUserInsectId;

    Singleton<NetworkManager>.I.Request<UsersChangeDeckApiModel.Parameter, UsersChangeDeckApiModel>(apiModel.url, param, (UsersChangeDeckApiModel ret) => {
      NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);

      // 成功
      if (errorType == NetworkUtil.ErrorType.SUCCESS) {
        // The newly shown insect is looked up in the returned deck by the destination id. It
        // becomes this screen's insect before the deck is stored and the list dialog closes.
        UserInsectModel userInsectModel = InsectUtil.GetUserInsectModelFromDeckByUserInsectId(ret.content.userDeck, dstUserInsectId);
        UpdateUserInsectModel(userInsectModel);
        UpdateUserDeckModel(ret.content.userDeck);
        userInsectListDialog.CloseDialog();

        // ボタンを押せるようにする
        Singleton<CommonColider>.I.SetEnabled(false);
        return;

      // 失敗
      }else {
        // The retry button resends the same source and destination ids.
        NetworkUtil.OpenRetryDialog(ret.error.errorString, transform, () => {
          RequestChangeDeck(srcUserInsectId, dstUserInsectId);
        }, null);
      }
      // ボタンを押せるようにする
      Singleton<CommonColider>.I.SetEnabled(false);
    });

    // ボタンを押せなくさせる
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  /// <summary>
  /// ユーザ昆虫リスト取得API送信
  /// </summary>
  protected virtual void RequestUserInsectListInfo() {
    // This request has no parameters; the response carries the user's insects for the list dialog.
    UserInsectsInsectListApiModel apiModel = new UserInsectsInsectListApiModel();

    Singleton<NetworkManager>.I.Request<UserInsectsInsectListApiModel>(apiModel.url, (UserInsectsInsectListApiModel ret) => {
      NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);

      // 成功
      if (errorType == NetworkUtil.ErrorType.SUCCESS) {
        // Read at response time, so an override decides how the list dialog treats its change
        // button.
        bool isChangeDeck = IsChangeDeckInUserInsectList();

        CreateUserInsectListDialog(ret.content.userInsects, isChangeDeck);

        // ボタンを押せるようにする
        Singleton<CommonColider>.I.SetEnabled(false);
        return;

      // 失敗
      }else {
        NetworkUtil.OpenRetryDialog(ret.error.errorString, transform, () => {
          RequestUserInsectListInfo();
        }, null);
      }
      // ボタンを押せるようにする
      Singleton<CommonColider>.I.SetEnabled(false);
    });

    // ボタンを押せなくさせる
    Singleton<CommonColider>.I.SetEnabled(true);
  }

  /// <summary>
  /// Sends the insect id and the target level, with CommonColider handled in the same
  /// enable-then-disable order as the other requests.
  /// </summary>
  private void RequestUpdateUserInsectLevel(int userInsectId, int level) {
    DebugsUpdateUserInsectLevelApiModel apiModel = new DebugsUpdateUserInsectLevelApiModel();
    DebugsUpdateUserInsectLevelApiModel.Parameter param = new DebugsUpdateUserInsectLevelApiModel.Parameter();
    param.userInsectId = userInsectId;
    param.level = level;

    Singleton<NetworkManager>.I.Request<DebugsUpdateUserInsectLevelApiModel.Parameter, DebugsUpdateUserInsectLevelApiModel>(apiModel.url, param, (ret) => {
      NetworkUtil.ErrorType errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);

      // 成功
      if (errorType == NetworkUtil.ErrorType.SUCCESS) {
        // 情報を更新する
        userInsectModel.level = level;
        // Only the level field of the local model changes, and the info view is refreshed from it;
        // HomeDataManager is not touched here.
        userInsectInfoView.UpdateUserInsectModel(userInsectModel);

        // ボタンを押せるようにする
        Singleton<CommonColider>.I.SetEnabled(false);
        return;

      // 失敗
      } else {
        // The retry button resends the same id and level.
        NetworkUtil.OpenRetryDialog(ret.error.errorString, transform, () => {
          RequestUpdateUserInsectLevel(userInsectId, level);
        }, null);
      }
      // ボタンを押せるようにする
      Singleton<CommonColider>.I.SetEnabled(false);    
    });

    // ボタンを押せなくさせる
    Singleton<CommonColider>.I.SetEnabled(true);
  }
}
