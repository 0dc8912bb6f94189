/*
 * Runs the home screen. On Start it wires the HomeField button callbacks, then fetches the user's
 * full info from the server. From that response it fills the GlobalGameData singleton, initializes
 * the field, plays the tutorial step for the stored status and, once the tutorial is complete,
 * shows greet rewards and then the notice before setting up in-app purchases. Every server request
 * turns on the shared CommonColider right after sending and turns it off in its response callback,
 * and most failures open a retry dialog that reissues the same request. Purchases and restores go
 * through the IAPManager singleton and set isIapProccessing; its callbacks turn a successful store
 * purchase into a gacha or stamina server request, and ConfirmPendingPurchase finalizes the store
 * transaction only while that flag is set. Dialogs kept in fields are reused by later responses,
 * so those responses expect the matching dialog to have been created first.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

/// <summary>
/// ホーム画面のルート処理です.
/// </summary>
public class HomeRoot : MonoBehaviour
{
    /// <summary>通信エラーに対応するための黒コライダー</summary>
    [SerializeField]
    private GameObject blackColider;
    /// <summary>ホームフィールド</summary>
    [SerializeField]
    private HomeField homeField;

    /// <summary>育成支度ダイアログ</summary>
    private UserInsectListDialog userInsectListDialog;
    /// <summary>プレゼントボックスダイアログ</summary>
    private PresentListDialog presentListDialog;
    /// <summary>図鑑ダイアログ</summary>
    private GachaListDialog gachaListDialog;
    /// <summary>ユーザ名登録ダイアログ</summary>
    private UserNameRegisterDialog userNameRegisterDialog;
    /// <summary>ミッション画面ダイアログ</summary>
    private MissionListDialog missionListDialog;

    /// <summary>アプリ内課金の処理中かどうか</summary>
    private bool isIapProccessing;

    /// <summary>
    /// 更新処理です.
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 初期化処理です.
    /// </summary>
    void Start()
    {
        // Starts the home BGM before the field or any server data is set up.
        Singleton<SoundManager>.I.PlayBGM(SoundManager.BGM.home, true, null);
        // Callbacks are assigned before homeField receives its server data, so a handler is
        // already in place by the time the field is initialized from the response.
        InitializeHomeField();
        // Registers this scene's field on HomeDataManager so code outside this class can reach it.
        Singleton<HomeDataManager>.I.homeField = homeField;
        // The request is asynchronous; homeField.Initialize and the tutorial, greet and notice
        // flow all run later, in its callback.
        RequestUserAllInfo();
        // Loading finishes without waiting for the server; blackColider, switched on inside
        // RequestUserAllInfo, covers the screen until the response arrives.
        Singleton<SceneManager>.I.FinishLoading(() => { });
    }

    /// <summary>
    /// ホームフィールドの初期化をします.
    /// </summary>
    private void InitializeHomeField()
    {
        // Explore, gacha, insect list and mission buttons only send a request; each dialog is
        // created in that request's success callback, never directly here.
        homeField.onClickExploreButton = () =>
        {
            RequestQuestListInfo();
        };
        homeField.onClickGachaButton = () =>
        {
            RequestGachaListInfo();
        };
        homeField.onClickInsectListButton = () =>
        {
            RequestUserInsectListInfo();
        };
        homeField.onClickMissionButton = () =>
        {
            RequestMissionListInfo();
        };
        // The present button needs no request, because the field hands over its own present list,
        // and the dialog is stored so RequestReceivePresent can refresh it.
        homeField.onClickPresentButton = (List<UserPresentModel> userPresents) =>
        {
            presentListDialog = CreatePresentListDialog(userPresents);
        };
        homeField.onClickDebugButton = () =>
        {
            CreateDebugDialog();
        };
        // Closes the dialog held in userInsectListDialog, which is only assigned in
        // RequestUserInsectListInfo's success path, so this expects the insect list to have been
        // opened already.
        homeField.onByeInsect = (UserInsectModel userInsectModel) =>
        {
            userInsectListDialog.CloseDialog();
        };
        // スタミナ回復
        homeField.onClickRecoverStaminaButton = () =>
        {
            // The localized price comes from staminaProduct, which is only set in
            // OnCompleteIapInitialize after the store has initialized; the literal 5 fills the
            // message's second placeholder.
            var message = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_CONFIRM_RECOVER_STAMINA), Singleton<GlobalGameData>.I.staminaProduct.metadata.localizedPriceString, 5);
            ShowConfirmRecoverStaminaDialog(message);
        };
        // リストア
        homeField.onClickRestoreButton = () =>
        {
            // RestoreProduct checks reachability and starts an IAPManager restore; its outcome
            // arrives in OnRestoreSucceed or OnRestoreFailed.
            RestoreProduct();
        };
    }

    /// <summary>
    /// スタミナ回復の確認ダイアログを表示します.
    /// </summary>
    private void ShowConfirmRecoverStaminaDialog(string message)
    {
        // The cancel action is empty, so declining simply closes the dialog.
        CommonUIUtil.OpenConfirmDialog(message, transform, () =>
        {
            // When the OS type is unknown the store is skipped and the server recovers stamina
            // directly; otherwise the store purchase runs and RequestRecoverStamina is reached
            // later through OnPurchaseSucceed and DepositForPurchase.
            if (AppDef.GetOsType() == AppDef.OS_TYPE_UNKNOWN)
            {
                RequestRecoverStamina();
            }
            else
            {
                // Stamina purchases carry an empty option string; only gacha purchases put a value
                // there.
                PurchaseProduct(Singleton<GlobalGameData>.I.staminaProductId, string.Empty);
            }
        },
        () => { });
    }

    /// <summary>
    /// 探索ダイアログを作成します.
    /// </summary>
    private QuestListDialog CreateQuestListDialog(List<QuestMapModel> questMapModels, NextQuestMapModel nextQuestMapModel)
    {
        // Each dialog in this class is instantiated from a prefab under Prefabs/Home and parented
        // to homeField's transform.
        var questListDialog = ObjectUtil.CreateObjectFromPath<QuestListDialog>("Prefabs/Home/QuestListDialog", homeField.transform);
        questListDialog.Initialize(questMapModels, nextQuestMapModel);
        questListDialog.OpenDialog();
        questListDialog.onClickClose = () =>
        {

        };
        // Reads the stamina shown on the field, not a fresh server value; at 0 or below the
        // recovery confirmation opens instead of a quest.
        questListDialog.onClickQuestList = (model) =>
        {
            var staminaNum = homeField.GetDisplayedStamina();
            if (staminaNum <= 0)
            {
                var message = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_QUEST_CONFIRM_RECOVER_STAMINA), Singleton<GlobalGameData>.I.staminaProduct.metadata.localizedPriceString, 5);
                ShowConfirmRecoverStaminaDialog(message);
                return;
            }

            // The chosen map id is stored globally before the scene change, since that is the only
            // way it reaches the Game scene.
            Singleton<GlobalGameData>.I.currentQuestMapId = model.id;
            CommonUIUtil.ChangeScene("Game");
        };
        return questListDialog;
    }

    /// <summary>
    /// 図鑑ダイアログを作成します.
    /// </summary>
    private GachaListDialog CreateGachaListDialog(List<GachaModel> gachaModels, bool canUseMovie, int ticketNum, string productId)
    {
        // The local variable hides the field of the same name; RequestGachaListInfo stores the
        // returned dialog in the field.
        var gachaListDialog = ObjectUtil.CreateObjectFromPath<GachaListDialog>("Prefabs/Home/GachaListDialog", homeField.transform);
        gachaListDialog.Initialize(gachaModels, canUseMovie, ticketNum);
        gachaListDialog.OpenDialog();
        // Calls IAPManager.Initialize directly, unlike InitializeIap, so isIapProccessing is not
        // reset and no callbacks are reassigned here.
        gachaListDialog.onClickOpen = () =>
        {
            Singleton<IAPManager>.I.Initialize(Singleton<GlobalGameData>.I.productIds);
        };
        gachaListDialog.onClickClose = () =>
        {
        };
        // Movie and ticket buttons go straight to the server with useMovie or useTicket set;
        // neither involves the store.
        gachaListDialog.onClickGachaMovieButton = (model) =>
        {
            RequestExecGacha(model.id, true, false);
        };
        gachaListDialog.onClickGachaTicketButton = (model) =>
        {
            RequestExecGacha(model.id, false, true);
        };
        // Paid draw: with an unknown OS the server is asked without a store purchase; otherwise
        // the store purchase comes first.
        gachaListDialog.onClickGachaPurchaseButton = (model) =>
        {
            if (AppDef.GetOsType() == AppDef.OS_TYPE_UNKNOWN)
            {
                RequestExecGacha(model.id, false, false);
            }
            else
            {
                // The gacha id is saved in prefs before the purchase starts, so DepositForPurchase
                // and CheckRemainPurchase can read it back once the store reports a result.
                UserPrefsManager.SaveTargetGachaId(model.id);
                // The gacha id also travels as the purchase option string, for example model.id 12
                // becomes "12".
                PurchaseProduct(Singleton<GlobalGameData>.I.gachaProductId, model.id.ToString());
            }
        };
        return gachaListDialog;
    }

    /// <summary>
    /// ガチャ結果ダイアログを作成します.
    /// </summary>
    private GachaResultDialog CreateGachaResultDialog(UserInsectModel userInsectModel, bool isNew, bool isGotImago)
    {
        var gachaResultDialog = ObjectUtil.CreateObjectFromPath<GachaResultDialog>("Prefabs/Home/GachaResultDialog", homeField.transform);
        gachaResultDialog.Initialize(userInsectModel, isNew, isGotImago);
        gachaResultDialog.OpenDialog();
        // Only does something while the tutorial is incomplete; after completion, pressing OK
        // triggers no further action from here.
        gachaResultDialog.onClickOk = () =>
        {
            if (!TutorialUtil.IsCompleteTutorial())
            {
                var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.GACHA_FINISHED);
                CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
                {
                    // Closes the list held in the gachaListDialog field, then opens name
                    // registration and stores it so RequestTutorialsComplete can close it later.
                    gachaListDialog.CloseDialog();
                    this.userNameRegisterDialog = CreateUserNameRegisterDialog();
                });
            }
        };
        return gachaResultDialog;
    }

    /// <summary>
    /// 育成支度ダイアログを作成します.
    /// </summary>
    private UserInsectListDialog CreateUserInsectListDialog(List<UserInsectModel> userInsectModels, bool isDeck)
    {
        // The local hides the field; RequestUserInsectListInfo stores the returned dialog so
        // onByeInsect can close it.
        var userInsectListDialog = ObjectUtil.CreateObjectFromPath<UserInsectListDialog>("Prefabs/Home/UserInsectListDialog", homeField.transform);
        userInsectListDialog.Initialize(userInsectModels, isDeck);
        userInsectListDialog.OpenDialog();
        userInsectListDialog.onClickClose = () =>
        {
        };
        // Details open on the home field in VIEW mode rather than inside this dialog.
        userInsectListDialog.onClickDetailButton = (model) =>
        {
            homeField.CreateUserInsectDetailView(model, UserInsectDetailView.VIEW_MODE.VIEW);
        };
        return userInsectListDialog;
    }

    /// <summary>
    /// ミッションダイアログを作成します.
    /// </summary>
    private MissionListDialog CreateMissionListDialog(UserMissionStatusModel userMissionStatus, List<UserDailyMissionModel> userDailyMissions, List<MissionRewardModel> missionRewards)
    {
        // The caller stores this dialog so the daily receive and reward exchange responses can
        // update it.
        var missionListDialog = ObjectUtil.CreateObjectFromPath<MissionListDialog>("Prefabs/Home/MissionListDialog", homeField.transform);
        missionListDialog.Initialize(userMissionStatus, userDailyMissions, missionRewards);
        missionListDialog.OpenDialog();
        missionListDialog.onClickClose = () =>
        {
        };
        // Daily missions are identified by slot, while exchange rewards are identified by reward
        // id.
        missionListDialog.onClickMissionReceiveButton = (model) =>
        {
            RequestMissionDailyReceive(model.slot);
        };
        missionListDialog.onClickExchangeRewardButton = (model) =>
        {
            RequestMissionExchangeReward(model.id);
        };
        return missionListDialog;
    }

    /// <summary>
    /// プレゼントボックスダイアログを作成します.
    /// </summary>
    private PresentListDialog CreatePresentListDialog(List<UserPresentModel> userPresentModels)
    {
        var presentListDialog = ObjectUtil.CreateObjectFromPath<PresentListDialog>("Prefabs/Home/PresentListDialog", homeField.transform);
        presentListDialog.Initialize(userPresentModels);
        presentListDialog.OpenDialog();
        presentListDialog.onClickClose = () =>
        {
        };
        // Receiving a present sends only its id; the refreshed item and present lists come back in
        // the response.
        presentListDialog.onClickReceive = (model) =>
        {
            RequestReceivePresent(model.id);
        };
        return presentListDialog;
    }

    /// <summary>
    /// ユーザ名登録ダイアログを作成します.
    /// </summary>
    /// <returns>ダイアログ</returns>
    private UserNameRegisterDialog CreateUserNameRegisterDialog()
    {
        var userNameRegisterDialog = ObjectUtil.CreateObjectFromPath<UserNameRegisterDialog>("Prefabs/Home/UserNameRegisterDialog", homeField.transform);
        userNameRegisterDialog.Initialize();
        userNameRegisterDialog.OpenDialog();
        // The entered name is sent with the tutorial completion request, so registering the name
        // and completing the tutorial succeed or fail together.
        userNameRegisterDialog.onClickOkButton = (userName) =>
        {
            RequestTutorialsComplete(userName);
        };
        return userNameRegisterDialog;
    }
    
    /// <summary>
    /// 挨拶報酬一覧ダイアログを作成します.
    /// </summary>
    private GreetRewardListDialog CreateGreetRewardListDialog(int greetNum, List<QuestGreetRewardModel> questGreetRewardModels, int serverNoticeVersion)
    {
        // Created only after the tutorial is complete and only when there is at least one greet
        // reward.
        GreetRewardListDialog greetRewardListDialog =   ObjectUtil.CreateObjectFromPath<GreetRewardListDialog>("Prefabs/Home/GreetRewardListDialog", homeField.transform);
        greetRewardListDialog.Initialize(greetNum, questGreetRewardModels);
        greetRewardListDialog.OpenDialog();
        // Closing the rewards continues into the notice check, which leads to IAP initialization,
        // so IAP setup waits for this dialog to close.
        greetRewardListDialog.onClickClose = () =>
        {
            ShowNoticeDialog(serverNoticeVersion);
        };
        return greetRewardListDialog;
    }
    
    /// <summary>
    /// お知らせダイアログを表示します.
    /// </summary>
    private void ShowNoticeDialog(int serverNoticeVersion)
    {
        // Shows the notice when no version is stored (-1) or the stored one is older; for example
        // stored 3 and server 4 shows it, while stored 4 and server 4 skips it.
        int noticeVersion = UserPrefsManager.GetNoticeVersion();
        if (noticeVersion == -1 || noticeVersion < serverNoticeVersion)
        {
            // The page URL is the app host from NetworkManager plus a fixed path from AppDef.
            NetworkHost host = Singleton<NetworkManager>.I.GetHost(null);
            string url = host.appHost + AppDef.WEB_NOTICES_PATH;
            // IAP setup is deferred until the webview closes, so store callbacks cannot fire over
            // the notice.
            CommonUIUtil.OpenWebviewDialog(url, transform, () => 
            {
                InitializeIap(Singleton<GlobalGameData>.I.productIds);
            });
            // The version is saved as soon as the webview opens, not when it closes.
            UserPrefsManager.SaveNoticeVersion(serverNoticeVersion);
        }
        else
        {
            // Each path through this method initializes IAP exactly once: directly here, or when
            // the webview closes.
            InitializeIap(Singleton<GlobalGameData>.I.productIds);
        }
    }

    /// <summary>
    /// デバッグダイアログを作成します.
    /// </summary>
    private DebugDialog CreateDebugDialog()
    {
        // Opened from the field's debug button; the result is not stored and closing it does
        // nothing extra.
        var debugDialog = ObjectUtil.CreateObjectFromPath<DebugDialog>("Prefabs/Home/DebugDialog", homeField.transform);
        debugDialog.Initialize();
        debugDialog.OpenDialog();
        debugDialog.onClickClose = () =>
        {
        };
        return debugDialog;
    }

    /// <summary>
    /// シーン開始時に表示するチュートリアルを表示します.
    /// </summary>
    private void ShowEnterTutorial()
    {
        // The else-if chain picks the first stage threshold the stored status is below, so the
        // branches depend on the enum values rising in the listed order; at or above COMPLETED
        // nothing is shown.
        var tutorialStatus = UserPrefsManager.GetTutorialStatus();
        if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.FIRST_QUEST_FINISHED)
        {
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_EXPLANATION);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
            {
                // The tutorial's fixed quest map id is stored before switching to Game, the same
                // way a normally chosen quest is.
                Singleton<GlobalGameData>.I.currentQuestMapId = TutorialUtil.TUTORIAL_QUEST_MAP_ID;
                CommonUIUtil.ChangeScene("Game");
            });
        }
        else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_FEED_FINISHED)
        {
            // After the first quest, the story ends by opening the home detail view for the insect
            // at deck index 0.
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_FIRST_QUEST_FINISHED);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () => 
            {
                var userInsectModel = InsectUtil.GetUserInsectModelFromDeck(homeField.userDeckModel, 0);
                homeField.CreateHomeInsectDetailView(userInsectModel);
            });
        }
        else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.INSECT_EVOLVE_FINISHED)
        {
            // The evolve stage shows the same story and opens the same deck index 0 insect as the
            // feed stage.
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_FIRST_QUEST_FINISHED);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () => 
            {
                var userInsectModel = InsectUtil.GetUserInsectModelFromDeck(homeField.userDeckModel, 0);
                homeField.CreateHomeInsectDetailView(userInsectModel);
            });
        }
        else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.SECOND_QUEST_FINISHED)
        {
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_EVOLVE_FINISHED);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
            {
                // The second tutorial quest uses its own map id, again stored before the scene
                // change.
                Singleton<GlobalGameData>.I.currentQuestMapId = TutorialUtil.TUTORIAL_QUEST_MAP_ID2;
                CommonUIUtil.ChangeScene("Game");
            });
        }
        else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.LABO_LEVELUP_FINISHED)
        {
            // After the second quest and after the lab level-up, only a story is shown, with no
            // follow-up action.
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_SECOND_QUEST_FINISHED);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
            {

            });
        }
        else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.GACHA_FINISHED)
        {
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_LABO_LEVEL_UP_FINISHED);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
            {

            });
        }
        else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.COMPLETED)
        {
            // A player who finished the gacha step but not registration gets the name dialog after
            // the story, the same dialog the gacha result OK path opens.
            var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.HOME_GACHA_FINISHED);
            CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
            {
                this.userNameRegisterDialog = CreateUserNameRegisterDialog();
            });
        }
    }

    /// <summary>
    /// ユーザ全情報取得依頼を送ります.
    /// </summary>
    public void RequestUserAllInfo()
    {
        var model = new UsersAllInfoApiModel();
        // Every outcome of this callback ends by hiding both colliders, including when a
        // maintenance or retry dialog is opened.
        Singleton<NetworkManager>.I.Request<UsersAllInfoApiModel>(model.url, (UsersAllInfoApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                // Maintenance offers no retry: closing the server's message ends the app through
                // NetworkUtil.ForceFinish.
                if (ret.error.errorCode == (int)NetworkErrorCode.ErrorCode.MAINTENANCE)
                {
                    CommonUIUtil.OpenCommonDialog(ret.error.errorString, transform, () =>
                    {
                        NetworkUtil.ForceFinish();
                    });
                }
                else
                {
                    // Retry calls this method again, which re-enables the colliders before the new
                    // response arrives; the cancel action is null.
                    NetworkUtil.OpenRetryDialog(
                        ret.error.errorString,
                        transform,
                        () =>
                        {
                            RequestUserAllInfo();
                        },
                        null
                    );
                }
            }
            else
            {
                AnalyticsUtil.SendBootApp(ret.content.user.level);
                // These globals feed later steps: productIds go to InitializeIap, and the gacha
                // and stamina product ids are what every IAP callback compares products against.
                Singleton<GlobalGameData>.I.userId = ret.content.user.id;
                Singleton<GlobalGameData>.I.userName = ret.content.user.name;
                Singleton<GlobalGameData>.I.productIds = ret.content.productIds;
                Singleton<GlobalGameData>.I.gachaProductId = ret.content.gachaProductId;
                Singleton<GlobalGameData>.I.staminaProductId = ret.content.staminaProductId;
                Singleton<GlobalGameData>.I.insectLevels = ret.content.insectLevels;
                Singleton<GlobalGameData>.I.insectMaxLevels = ret.content.insectMaxLevels;
                // The field is only populated here, so GetDisplayedStamina and userDeckModel are
                // meaningful only after this response.
                homeField.Initialize(ret.content.user, ret.content.userDeck, ret.content.userItems, ret.content.userPresents, ret.content.isDay, ret.content.isMissionNotice);

                // The tutorial story runs first; greet rewards, the notice and IAP setup follow
                // only when the tutorial is complete, so during the tutorial IAP is never
                // initialized from this path.
                ShowEnterTutorial();
                if (TutorialUtil.IsCompleteTutorial())
                {
                    // When rewards exist, the notice is chained to the reward dialog's close;
                    // otherwise it opens immediately.
                    if (0 < ret.content.greetRewards.Count)
                    {
                        CreateGreetRewardListDialog(ret.content.greetNum, ret.content.greetRewards, ret.content.noticeVersion);
                    }
                    else
                    {
                        ShowNoticeDialog(ret.content.noticeVersion);
                    }
                }
            }

            Singleton<CommonColider>.I.SetEnabled(false);
            blackColider.SetActive(false);
        });
        // Both colliders are enabled right after sending; blackColider is used only by this
        // request, while the other requests toggle only CommonColider.
        Singleton<CommonColider>.I.SetEnabled(true);
        blackColider.SetActive(true);
    }

    /// <summary>
    /// 探索画面情報取得依頼を送ります.
    /// </summary>
    public void RequestQuestListInfo()
    {
        var model = new QuestsQuestListApiModel();
        Singleton<NetworkManager>.I.Request<QuestsQuestListApiModel>(model.url, (QuestsQuestListApiModel ret) =>
        {
            // Unlike the full-info request, failures here have no maintenance branch; every
            // non-success code opens the retry dialog.
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestQuestListInfo();
                    },
                    null
                );
            }
            else
            {
                // The quest dialog is not kept in a field; nothing later in this class updates it.
                CreateQuestListDialog(ret.content.questMaps, ret.content.nextQuestMap);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// 図鑑画面取情報得依頼を送ります.
    /// </summary>
    public void RequestGachaListInfo()
    {
        var model = new GachasGachaListApiModel();
        Singleton<NetworkManager>.I.Request<GachasGachaListApiModel>(model.url, (GachasGachaListApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestGachaListInfo();
                    },
                    null
                );
            }
            else
            {
                // Kept in a field because gacha execution, purchase deposit and IAP initialization
                // all act on the open list.
                this.gachaListDialog = CreateGachaListDialog(ret.content.gachas, ret.content.canUseMovie, ret.content.ticketNum, ret.content.productId);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// ガチャ実行依頼を送ります.
    /// </summary>
    /// <param name="gachaId">ガチャID</param>
    /// <param name="useMovie">動画を見てガチャを回すかどうか</param>
    /// <param name="useTicket">チケットを使ってガチャを回すかどうか</param>
    public void RequestExecGacha(int gachaId, bool useMovie, bool useTicket)
    {
        var model = new GachasExecGachaApiModel();
        var param = new GachasExecGachaApiModel.Parameter();
        param.gachaId = gachaId;
        param.useMovie = useMovie;
        param.useTicket = useTicket;
        // The two-type-argument Request overload sends param with the call, unlike the plain list
        // requests.
        Singleton<NetworkManager>.I.Request<GachasExecGachaApiModel.Parameter, GachasExecGachaApiModel>(model.url, param, (GachasExecGachaApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                // ALREADY_RECEIPT still confirms the pending store purchase and reads canUseMovie
                // and ticketNum from ret.content, refreshing the buttons without showing a result.
                if (ret.error.errorCode == (int)NetworkErrorCode.ErrorCode.ALREADY_RECEIPT)
                {
                    ConfirmPendingPurchase(true);
                    gachaListDialog.UpdateButtonEnabledStatus(ret.content.canUseMovie, ret.content.ticketNum);
                }
                else
                {
                    // Here cancelling the retry also cancels the store purchase and ends the app,
                    // since the draw may already be paid for.
                    NetworkUtil.OpenRetryDialog(
                        ret.error.errorString,
                        transform,
                        () =>
                        {
                            RequestExecGacha(gachaId, useMovie, useTicket);
                        },
                        () =>
                        {
                            CancelPurchase();
                            NetworkUtil.ForceFinish();
                        }
                    );
                }
            }
            else
            {
                // Passing true makes ConfirmPendingPurchase reset the saved target gacha id to 0,
                // but only if a store purchase is in progress.
                ConfirmPendingPurchase(true);
                var tutorialStatus = UserPrefsManager.GetTutorialStatus();
                // The status only moves forward: a player already past GACHA_FINISHED keeps the
                // higher value.
                if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.GACHA_FINISHED)
                {
                    UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.GACHA_FINISHED);
                }
                CreateGachaResultDialog(ret.content.userInsect, ret.content.isNew, ret.content.isGotImago);
                // These updates use the gachaListDialog field, which every caller of this method
                // expects to be open already; DepositForPurchase checks for null before calling.
                gachaListDialog.UpdateButtonEnabledStatus(ret.content.canUseMovie, ret.content.ticketNum);
                gachaListDialog.SetItemCount(gachaId, ret.content.itemCount, ret.content.getCount);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// 育成支度画面情報取得依頼を送ります.
    /// </summary>
    public void RequestUserInsectListInfo()
    {
        var model = new UserInsectsInsectListApiModel();
        Singleton<NetworkManager>.I.Request<UserInsectsInsectListApiModel>(model.url, (UserInsectsInsectListApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestUserInsectListInfo();
                    },
                    null
                );
            }
            else
            {
                // Passing false for isDeck opens the plain list rather than deck selection.
                this.userInsectListDialog = CreateUserInsectListDialog(ret.content.userInsects, false);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// プレゼントアイテム受け取り依頼を送ります.
    /// </summary>
    public void RequestReceivePresent(int userPresentId)
    {
        var model = new UserPresentsReceiveApiModel();
        var param = new UserPresentsReceiveApiModel.Parameter();
        param.userPresentId = userPresentId;
        Singleton<NetworkManager>.I.Request<UserPresentsReceiveApiModel.Parameter, UserPresentsReceiveApiModel>(model.url, param, (UserPresentsReceiveApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestReceivePresent(userPresentId);
                    },
                    null
                );
            }
            else
            {
                // Item counts on the field, the open present list and the present button all
                // refresh from the same response; presentListDialog is the one stored by the
                // present button handler.
                homeField.UpdateUserItems(ret.content.userItems);
                presentListDialog.UpdateUserPresents(ret.content.userPresents);
                homeField.UpdatePresentButtonDisplay(ret.content.userPresents);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// スタミナ回復依頼を送ります.
    /// </summary>
    public void RequestRecoverStamina()
    {
        var model = new UsersRecoverStaminaApiModel();
        Singleton<NetworkManager>.I.Request<UsersRecoverStaminaApiModel>(model.url, (UsersRecoverStaminaApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                // ALREADY_RECEIPT only confirms the pending purchase; the stamina display and
                // message are skipped.
                if (ret.error.errorCode == (int)NetworkErrorCode.ErrorCode.ALREADY_RECEIPT)
                {
                    ConfirmPendingPurchase(true);
                }
                else
                {
                    NetworkUtil.OpenRetryDialog(
                        ret.error.errorString,
                        transform,
                        () =>
                        {
                            RequestRecoverStamina();
                        },
                        () =>
                        {
                            // The cancel path cancels the store purchase and ends the app, as in
                            // RequestExecGacha.
                            CancelPurchase();
                            NetworkUtil.ForceFinish();
                        }
                    );
                }
            }
            else
            {
                // Passes true even for stamina, so when a purchase is in progress the saved target
                // gacha id is also reset to 0.
                ConfirmPendingPurchase(true);
                homeField.UpdateStaminaInfo(ret.content.user);
                // Success shows a fixed message whose placeholder is filled with the literal 5.
                CommonUIUtil.OpenCommonDialog(
                    string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_FINISH_RECOVER_STAMINA), 5), 
                    transform, 
                    () => { }
                );
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// チュートリアル完了依頼を送ります.
    /// </summary>
    /// <param name="userName">ユーザ名</param>
    public void RequestTutorialsComplete(string userName)
    {
        var model = new TutorialsCompleteApiModel();
        var param = new TutorialsCompleteApiModel.Parameter();
        param.userName = userName;
        Singleton<NetworkManager>.I.Request<TutorialsCompleteApiModel.Parameter, TutorialsCompleteApiModel>(model.url, param, (TutorialsCompleteApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestTutorialsComplete(userName);
                    },
                    null
                );
            }
            else
            {
                // Closes the dialog stored from CreateUserNameRegisterDialog, then records
                // completion locally and takes the name the server returned.
                userNameRegisterDialog.CloseDialog();
                UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.COMPLETED);
                Singleton<GlobalGameData>.I.userName = ret.content.user.name;
                var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.USER_NAME_REGISTERED);
                CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () =>
                {
                    // Reloading Home runs Start again with the tutorial complete, so greet
                    // rewards, the notice and IAP setup happen on that pass.
                    CommonUIUtil.ChangeScene("Home");
                });
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// ミッション画面取情報得依頼を送ります.
    /// </summary>
    public void RequestMissionListInfo()
    {
        var model = new MissionsMissionListApiModel();
        Singleton<NetworkManager>.I.Request<MissionsMissionListApiModel>(model.url, (MissionsMissionListApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestMissionListInfo();
                    },
                    null
                );
            }
            else
            {
                // Stored because RequestMissionDailyReceive and RequestMissionExchangeReward
                // update this dialog from their responses.
                this.missionListDialog = CreateMissionListDialog(ret.content.userMissionStatus, ret.content.userDailyMissions, ret.content.missionRewards);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// ミッション日次受取依頼を送ります.
    /// </summary>
    public void RequestMissionDailyReceive(int slot)
    {
        var model = new MissionsDailyReceiveApiModel();
        var param = new MissionsDailyReceiveApiModel.Parameter();
        param.slot = slot;
        Singleton<NetworkManager>.I.Request<MissionsDailyReceiveApiModel.Parameter, MissionsDailyReceiveApiModel>(model.url, param, (MissionsDailyReceiveApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestMissionDailyReceive(slot);
                    },
                    null
                );
            }
            else
            {
                missionListDialog.UpdateUserMissionStatus(ret.content.userMissionStatus, true);
                // The slot from the request is reused to refresh the matching daily mission entry.
                missionListDialog.UpdateDailyMissionItemDisplay(slot);
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// ミッション交換報酬受取依頼を送ります.
    /// </summary>
    public void RequestMissionExchangeReward(int missionRewardId)
    {
        var model = new MissionsExchangeRewardApiModel();
        var param = new MissionsExchangeRewardApiModel.Parameter();
        param.missionRewardId = missionRewardId;
        Singleton<NetworkManager>.I.Request<MissionsExchangeRewardApiModel.Parameter, MissionsExchangeRewardApiModel>(model.url, param, (MissionsExchangeRewardApiModel ret) =>
        {
            var error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            if (error != NetworkUtil.ErrorType.SUCCESS)
            {
                NetworkUtil.OpenRetryDialog(
                    ret.error.errorString,
                    transform,
                    () =>
                    {
                        RequestMissionExchangeReward(missionRewardId);
                    },
                    null
                );
            }
            else
            {
                // Items and mission state update only after the player closes the message, but the
                // collider is disabled right away because the line after this block runs without
                // waiting for the dialog.
                CommonUIUtil.OpenCommonDialog(ret.content.receivedMessage, transform, () =>
                {
                    homeField.UpdateUserItems(ret.content.userItems);
                    missionListDialog.UpdateUserMissionStatus(ret.content.userMissionStatus, true);
                    missionListDialog.DeleteMissionRewardList(missionRewardId);
                });
            }

            Singleton<CommonColider>.I.SetEnabled(false);
        });
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// アプリ内課金を初期化します.
    /// </summary>
    private void InitializeIap(List<string> productIds)
    {
        // The flag is cleared and every callback assigned before Initialize, so the initialization
        // callback and any pending-purchase callback find their handlers registered.
        isIapProccessing = false;
        Singleton<IAPManager>.I.onCompleteInitialize = OnCompleteIapInitialize;
        Singleton<IAPManager>.I.onPurchaseSucceed = OnPurchaseSucceed;
        Singleton<IAPManager>.I.onPurchaseFailed = OnPurchaseFailed;
        Singleton<IAPManager>.I.onPurchased = OnPurchased;
        Singleton<IAPManager>.I.onRestoreSucceed = OnRestoreSucceed;
        Singleton<IAPManager>.I.onRestoreFailed = OnRestoreFailed;
        Singleton<IAPManager>.I.Initialize(productIds);
    }

    /// <summary>
    /// プロダクトの購入処理を始めます.
    /// </summary>
    private void PurchaseProduct(string productId, string option)
    {
        // No store call is made while offline; the player only sees a connection error.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_CONNECTION_ERROR), transform, () => { });
            return;
        }
        // PurchaseItem reports whether the purchase started; on true the flag and collider stay on
        // until a purchase, failure or confirm path clears them.
        var result = Singleton<IAPManager>.I.PurchaseItem(productId, transform, option);
        if (result)
        {
            isIapProccessing = true;
            Singleton<CommonColider>.I.SetEnabled(true);
        }
        else
        {
            // When the purchase does not start, the collider is left untouched and the flag stays
            // as it was.
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_FAILED), transform, () => { });
        }
    }

    /// <summary>
    /// プロダクトのリストア処理を始めます.
    /// </summary>
    private void RestoreProduct()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_CONNECTION_ERROR), transform, () => { });
            return;
        }
        // Restore returns no result, so the flag and collider are set without checking anything;
        // OnRestoreSucceed or OnRestoreFailed clears them.
        Singleton<IAPManager>.I.RestoreItem();
        isIapProccessing = true;
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    /// <summary>
    /// 支払い処理の途中で溜まっているアイテムがあるかどうかを確認をします.
    /// </summary>
    private void CheckRemainPurchase(Product processedProduct)
    {
        // Left-over purchases are ignored during the tutorial.
        if (!TutorialUtil.IsCompleteTutorial())
        {
            return;
        }
        // A left-over gacha purchase with no gacha list open just opens the list, returning before
        // the prompt, so the product is not forwarded on this path.
        if (processedProduct.definition.id == Singleton<GlobalGameData>.I.gachaProductId)
        {
            if (gachaListDialog == null)
            {
                RequestGachaListInfo();
                return;
            }
        }
        // After the player acknowledges, the product is forwarded with the option it was bought
        // with: the saved gacha id or an empty string.
        CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_REMAIN_PRODUCT), transform, () => 
        {
            if (processedProduct.definition.id == Singleton<GlobalGameData>.I.gachaProductId)
            {
                ForwardRemainPurchase(processedProduct, Singleton<GlobalGameData>.I.gachaProductId, UserPrefsManager.GetTargetGachaId().ToString());
            }
            else if (processedProduct.definition.id == Singleton<GlobalGameData>.I.staminaProductId)
            {
                ForwardRemainPurchase(processedProduct, Singleton<GlobalGameData>.I.staminaProductId, string.Empty);
            }
        });
    }

    /// <summary>
    /// 支払いをキャンセルをします.
    /// </summary>
    private void CancelPurchase()
    {
        Singleton<IAPManager>.I.CancelPurchase();
    }

    /// <summary>
    /// 溜まっているアイテムの購入手続きを進めます.
    /// </summary>
    private void ForwardRemainPurchase(Product processedProduct, string productId, string option)
    {
        // ForwardRemainProcess reports success the same way PurchaseItem does, and the flag and
        // collider are handled in the same way.
        var result = Singleton<IAPManager>.I.ForwardRemainProcess(productId, transform, option);
        if (result)
        {
            isIapProccessing = true;
            Singleton<CommonColider>.I.SetEnabled(true);
        }
        else
        {
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_FAILED), transform, () => { });
        }
    }

    /// <summary>
    /// 購入したアイテムの付与処理を行います.
    /// </summary>
    private void DepositForPurchase(Product product)
    {
        // The gacha branch only acts when the gacha list dialog exists; otherwise nothing is
        // requested and the collider and flag are left unchanged.
        if (product.definition.id == Singleton<GlobalGameData>.I.gachaProductId)
        {
            if (this.gachaListDialog != null)
            {
                // Reads the id saved by the purchase button handler or kept from an earlier run
                // and looks it up in the open list.
                int gachaId = UserPrefsManager.GetTargetGachaId();
                var model = this.gachaListDialog.FindGachaByGachaId(gachaId);
                // An id not found in the list shows a selection message and releases the collider,
                // but isIapProccessing stays true, so a later ConfirmPendingPurchase can still
                // confirm the transaction.
                if (model == null)
                {
                    CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_SELECT_GACHA), transform, () =>
                    {

                    });
                    Singleton<CommonColider>.I.SetEnabled(false);
                    return;
                }
                // Both flags false asks the server for a paid draw; its success path then confirms
                // the store purchase.
                RequestExecGacha(gachaId, false, false);
            }
        }
        else if (product.definition.id == Singleton<GlobalGameData>.I.staminaProductId)
        {
            // Stamina purchases need no extra state; the server recovers stamina and confirms
            // through the same flag.
            RequestRecoverStamina();
        }
    }

    /// <summary>
    /// ペンディング中のアイテムを確定します.
    /// </summary>
    public void ConfirmPendingPurchase(bool isGacha)
    {
        // Without this guard, requests made with no store purchase in progress (the unknown OS
        // paths) would confirm a transaction that does not exist; repeat calls after the first
        // also return here.
        if (!isIapProccessing)
        {
            return;
        }
        Singleton<IAPManager>.I.ConfirmPendingPurchase();
        if (isGacha)
        {
            // Resets the saved target gacha id to 0 so a confirmed draw is not replayed as a
            // left-over purchase.
            UserPrefsManager.SaveTargetGachaId(0);
        }
        isIapProccessing = false;
    }

    /// <summary>
    /// アプリ内課金の初期化が完了した際に呼び出されます.
    /// </summary>
    private void OnCompleteIapInitialize(Product[] products, Product processedProduct)
    {
        // Only the gacha and stamina products are kept globally; any other product in the array is
        // ignored.
        foreach (Product product in products)
        {
            if (product.definition.id == Singleton<GlobalGameData>.I.gachaProductId)
            {
                Singleton<GlobalGameData>.I.gachaProduct = product;
            }
            else if(product.definition.id == Singleton<GlobalGameData>.I.staminaProductId)
            {
                Singleton<GlobalGameData>.I.staminaProduct = product;
            }
        }
        // A non-null processedProduct is a purchase left over from earlier that now goes through
        // the remaining-purchase check.
        if (processedProduct != null)
        {
            CheckRemainPurchase(processedProduct);
        }
        // When the gacha list is already open, it refreshes its product display now that
        // gachaProduct is set.
        if (this.gachaListDialog != null)
        {
            this.gachaListDialog.SetGachaProduct();
        }
    }

    /// <summary>
    /// 購入処理中の商品がもしあった場合、受け取り完了時に呼び出されます.
    /// </summary>
    private void OnPurchased(Product processedProduct, bool isProccessing)
    {
        // Left-over purchases are only handled when the manager reports that nothing is in
        // progress.
        if (!isProccessing && processedProduct != null)
        {
            CheckRemainPurchase(processedProduct);
        }
    }

    /// <summary>
    /// アプリ内課金が成功した際に呼び出されます.
    /// </summary>
    private void OnPurchaseSucceed(Product product)
    {
        // Success only starts the server request; the store confirmation happens later in that
        // request's callback through ConfirmPendingPurchase.
        DepositForPurchase(product);
    }

    /// <summary>
    /// アプリ内課金が失敗した際に呼び出されます.
    /// </summary>
    private void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // A user cancel closes silently; every other reason shows the generic failure message.
        if (reason != PurchaseFailureReason.UserCancelled)
        {
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_FAILED), transform, () => { });
        }
        // Clearing the flag here makes a later ConfirmPendingPurchase return without confirming.
        isIapProccessing = false;
        Singleton<CommonColider>.I.SetEnabled(false);
    }

    /// <summary>
    /// アプリ内課金の復元が成功した際に呼び出されます.
    /// </summary>
    private void OnRestoreSucceed(Product purchasedProduct)
    {
        // The collider is released before branching, so it is off in both branches.
        Singleton<CommonColider>.I.SetEnabled(false);
        // A null product means nothing needed restoring, so the flag is cleared and a success
        // message is shown.
        if (purchasedProduct == null)
        {
            isIapProccessing = false;
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_RESTORE_SUCCEED), transform, () => { });
        }
        else
        {
            // A restored product follows the same left-over path as at startup, and the flag stays
            // set so that path can forward and confirm it.
            CheckRemainPurchase(purchasedProduct);
        }
    }

    /// <summary>
    /// アプリ内課金の復元が失敗した際に呼び出されます.
    /// </summary>
    private void OnRestoreFailed()
    {
        // Failure releases the collider and the flag, then shows a message with an empty close
        // action.
        Singleton<CommonColider>.I.SetEnabled(false);
        isIapProccessing = false;
        CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_RESTORE_FAILED), transform, () => 
        {

        });
    }
}
