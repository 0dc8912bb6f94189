/// <summary>
/// Builds and runs the play field for one quest map spot inside a scroll view. It sizes the scroll
/// content to the spot, centres the view, and creates obstacles, insects and drop items from the
/// spot model, placing each one either in a preset area or at random. Each object gets callbacks
/// that remove its entry from the spot model and destroy the object, so the model keeps only what
/// is still on the field. InitializeField supplies the progress UI and the day flag that those
/// callbacks and the catch dialogs rely on. Catching an insect pauses the shared game status and
/// opens a dialog. Confirming that dialog records the insect and then either plays a tutorial story
/// or sets the status back to playing. Switching the shared field type to MAP destroys every
/// spawned object.
/// </summary>
public class GameField : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Margin subtracted from the field size before random placement; insects and obstacles lose it
    /// in both width and height, drop items only in height.
    /// </summary>
    private const float FIELD_SIZE_OFFSET_TOP = 100f;
    private const float APPEAR_POS_X_OFFSET = 50f;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.ScrollRect scrollView;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject contentObj;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject @field;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image bgImage;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image nightBgImage;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject gameUI;
    /// <summary>
    /// These lists track live objects; the Destroy* methods remove entries by matching the model
    /// each object was built from.
    /// </summary>
    private System.Collections.Generic.List<GameInsect> gameInsects = new System.Collections.Generic.List<GameInsect>();
    private System.Collections.Generic.List<GameObstacle> gameObstacles = new System.Collections.Generic.List<GameObstacle>();
    private System.Collections.Generic.List<GameDropItem> gameDropItems = new System.Collections.Generic.List<GameDropItem>();
    private QuestMapSpotModel questMapSpotModel;
    private GameProgressUI gameProgressUI;
    private GameInsectDialog gameInsectDialog;
    private bool isDay;
    public System.Action onClickBackButton;
    public System.Action onFinishTutorial;
    private float time;
    public GameField() {
    }
    private void Update() {
    }
    public void InitializeField(GameProgressUI gameProgressUI, bool isDay) {
        this.isDay = isDay;
        this.gameProgressUI = gameProgressUI;
        // The night overlay is visible only when isDay is false.
        nightBgImage.gameObject.SetActive(!isDay);
    }
    public void Initialize(QuestMapSpotModel questMapSpotModel) {
        this.questMapSpotModel = questMapSpotModel;
        bgImage.sprite = QuestUtil.GetMapSpotBgSprite(questMapSpotModel.imageType, questMapSpotModel.colorType);
        UnityEngine.RectTransform contentRect = contentObj.GetComponent<UnityEngine.RectTransform>();
        UnityEngine.Vector2 fieldSize = Singleton<GameDataManager>.I.mapData.GetSpotFieldSize(this.questMapSpotModel.imageType);
        contentRect.sizeDelta = fieldSize;
        // The content is offset by half its size, e.g. a 2000×1200 field goes to (-1000, 600), and
        // both scroll axes are then set to 0.5 so the view opens on the middle of the field.
        contentRect.localPosition = new UnityEngine.Vector2(-fieldSize.x / 2f, fieldSize.y / 2f);
        scrollView.verticalNormalizedPosition = 0.5f;
        scrollView.horizontalNormalizedPosition = 0.5f;
        NotificationObject<GameDef.FIELD_TYPE> fieldTypeNotifObj = Singleton<GameDataManager>.I.fieldTypeNotifObj;
        // Each call to Initialize adds this handler to the shared notification once more.
        fieldTypeNotifObj.action += OnChangeFieldType;
        CreateGameObjects(fieldSize);
    }
    private void CreateGameObjects(UnityEngine.Vector2 fieldSize) {
        // Obstacles must be created first, because the insect pass below looks up hiding obstacles
        // in gameObstacles.
        foreach (QuestMapObstacleModel obstacleModel in questMapSpotModel.questMapObstacles) {
            GameObstacle gameObstacle = CreateGameObstacle(obstacleModel, fieldSize.x, fieldSize.y);
            gameObstacles.Add(gameObstacle);
        }
        foreach (QuestMapInsectModel insectModel in questMapSpotModel.questMapInsects) {
            GameInsect gameInsect = CreateGameInsect(insectModel, fieldSize.x, fieldSize.y);
            gameInsects.Add(gameInsect);
        }
        foreach (QuestDropItemModel dropItemModel in questMapSpotModel.questDropItems) {
            GameDropItem gameDropItem = CreateGameDropItem(dropItemModel, fieldSize.x, fieldSize.y);
            gameDropItems.Add(gameDropItem);
        }
        foreach (GameInsect gameInsect in gameInsects) {
            GameObstacle hidingObstacle = SearchGameObstacleByHash(gameInsect.questMapInsectModel.obstacleHash);
            // An insect whose obstacleHash matches an obstacle is moved onto that obstacle,
            // started hidden and inactive, and handed to the obstacle. Any other insect starts
            // visible.
            if (hidingObstacle != null) {
                UnityEngine.RectTransform obstacleRect = hidingObstacle.GetComponent<UnityEngine.RectTransform>();
                UnityEngine.RectTransform insectRect = gameInsect.GetComponent<UnityEngine.RectTransform>();
                insectRect.localPosition = obstacleRect.localPosition;
                gameInsect.InitStatus(true);
                gameInsect.gameObject.SetActive(false);
                hidingObstacle.SetHideGameInsect(gameInsect);
            } else {
                gameInsect.InitStatus(false);
            }
        }
        // Runs only after every obstacle exists and every hidden insect has been attached.
        foreach (GameObstacle gameObstacle in gameObstacles) {
            gameObstacle.InitializeGameObstacleGroup();
        }
    }
    /// <summary>
    /// Returns the first insect whose model has the given position, or null if there is none.
    /// </summary>
    private GameInsect SearchGameInsectByPosition(int position) {
        foreach (GameInsect gameInsect in gameInsects) {
            if (position == gameInsect.questMapInsectModel.position) {
                return gameInsect;
            }
        }
        return null;
    }
    /// <summary>
    /// Linear search returning the first obstacle with a matching hash, or null.
    /// </summary>
    private GameObstacle SearchGameObstacleByHash(string obstacleHash) {
        foreach (GameObstacle gameObstacle in gameObstacles) {
            if (obstacleHash.Equals(gameObstacle.questMapObstacleModel.hash)) {
                return gameObstacle;
            }
        }
        return null;
    }
    private GameInsect CreateGameInsect(QuestMapInsectModel model, float fieldWidth, float fieldHeight) {
        GameInsect gameInsect = ObjectUtil.CreateObjectFromPath<GameInsect>("Prefabs/Game/GameInsect", @field.transform);
        gameInsect.Initialize(model);
        gameInsect.onBeginCatchInsect = (GameInsect targetGameInsect, QuestMapInsectModel insectModel) => {
            // Pauses the shared game status; only the dialog's OK handler sets it back to PLAYING,
            // and only when no tutorial story is shown.
            Singleton<GameDataManager>.I.gameStatusNotifObj.Value = GameDef.GAME_STATUS.PAUSE;
        };
        gameInsect.onCatchInsect = (GameInsect targetGameInsect, QuestMapInsectModel insectModel) => {
            // Each catch creates a new dialog and overwrites the stored reference.
            gameInsectDialog = CreateGameInsectDialog(insectModel, targetGameInsect.IsReverseImage(), targetGameInsect.GetOriginPos());
        };
        gameInsect.onEscapeInsect = (QuestMapInsectModel insectModel) => {
            foreach (QuestMapInsectModel spotInsect in questMapSpotModel.questMapInsects) {
                if (spotInsect.Equals(insectModel)) {
                    // The break right after Remove is what keeps the foreach valid, because the
                    // list being iterated has just been modified.
                    questMapSpotModel.questMapInsects.Remove(insectModel);
                    DestroyInsectObject(insectModel);
                    break;
                }
            }
        };
        UnityEngine.RectTransform rectTransform = gameInsect.gameObject.GetComponent<UnityEngine.RectTransform>();
        // A position of 0 means random placement anywhere in the field less the margin; any other
        // value selects a preset rectangle for this spot's image type, and a random point inside
        // it is used.
        if (model.position != 0) {
            UnityEngine.Rect positionRect = QuestUtil.GetInsectPositionForSpot(questMapSpotModel.imageType, model.position);
            rectTransform.localPosition = RectUtil.GetRandomPositonByRect(positionRect);
        } else {
            rectTransform.localPosition = RectUtil.GetRandomPositon(fieldWidth - FIELD_SIZE_OFFSET_TOP, fieldHeight - FIELD_SIZE_OFFSET_TOP, rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        }
        return gameInsect;
    }
    private GameObstacle CreateGameObstacle(QuestMapObstacleModel model, float fieldWidth, float fieldHeight) {
        GameObstacle gameObstacle = ObjectUtil.CreateObjectFromPath<GameObstacle>("Prefabs/Game/GameObstacle", @field.transform);
        gameObstacle.Initialize(model);
        gameObstacle.onClickObstacleButton = (GameObstacle targetGameObstacle, QuestMapObstacleModel questMapObstacleModel) => {
            foreach (QuestMapObstacleModel spotObstacle in questMapSpotModel.questMapObstacles) {
                if (spotObstacle.Equals(questMapObstacleModel)) {
                    questMapSpotModel.questMapObstacles.Remove(questMapObstacleModel);
                    DestroyObstacleObject(questMapObstacleModel);
                    break;
                }
            }
        };
        UnityEngine.RectTransform rectTransform = gameObstacle.gameObject.GetComponent<UnityEngine.RectTransform>();
        if (model.position != 0) {
            // Obstacles use the same per-spot rectangle table as insects.
            UnityEngine.Rect positionRect = QuestUtil.GetInsectPositionForSpot(questMapSpotModel.imageType, model.position);
            rectTransform.localPosition = RectUtil.GetRandomPositonByRect(positionRect);
        } else {
            rectTransform.localPosition = RectUtil.GetRandomPositon(fieldWidth - FIELD_SIZE_OFFSET_TOP, fieldHeight - FIELD_SIZE_OFFSET_TOP, rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        }
        return gameObstacle;
    }
    private GameDropItem CreateGameDropItem(QuestDropItemModel model, float fieldWidth, float fieldHeight) {
        GameDropItem gameDropItem = ObjectUtil.CreateObjectFromPath<GameDropItem>("Prefabs/Game/GameDropItem", @field.transform);
        gameDropItem.Initialize(model);
        gameDropItem.onBeginClickDropItemButton = (GameDropItem targetGameDropItem, QuestDropItemModel questDropItemModel) => {
            // The drop item's hash is recorded in progress when the click begins; the item is
            // removed from the model and destroyed on the full click.
            gameProgressUI.AddDropItemHash(questMapSpotModel.hash, questDropItemModel.hash);
        };
        gameDropItem.onClickDropItemButton = (GameDropItem targetGameDropItem, QuestDropItemModel questDropItemModel) => {
            questMapSpotModel.questDropItems.Remove(questDropItemModel);
            DestroyDropItemObject(questDropItemModel);
        };
        UnityEngine.RectTransform rectTransform = gameDropItem.gameObject.GetComponent<UnityEngine.RectTransform>();
        // Drop items may use the full field width; only the height loses the margin.
        rectTransform.localPosition = RectUtil.GetRandomPositon(fieldWidth, fieldHeight - FIELD_SIZE_OFFSET_TOP, rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        return gameDropItem;
    }
    private GameInsectDialog CreateGameInsectDialog(QuestMapInsectModel model, bool isReverseImage, UnityEngine.Vector2 originPos) {
        // The dialog is parented to this component's own transform rather than the scrolling
        // field.
        GameInsectDialog dialog = ObjectUtil.CreateObjectFromPath<GameInsectDialog>("Prefabs/Game/GameInsectDialog", base.transform);
        dialog.Initialize(questMapSpotModel, model, isReverseImage, originPos, isDay);
        dialog.OpenDialog();
        dialog.onClickOk = (QuestMapInsectModel insectModel) => {
            foreach (QuestMapInsectModel spotInsect in questMapSpotModel.questMapInsects) {
                if (spotInsect.Equals(insectModel)) {
                    // The insect's hash is recorded in progress before the insect is removed from
                    // the spot model and destroyed.
                    gameProgressUI.AddInsectHash(questMapSpotModel.hash, spotInsect.hash);
                    questMapSpotModel.questMapInsects.Remove(insectModel);
                    DestroyInsectObject(insectModel);
                    break;
                }
            }
            // Tutorial gating: below FIRST_QUEST_FINISHED the first story plays, and below
            // SECOND_QUEST_FINISHED the second one does. After its story, each branch saves the
            // new status and invokes onFinishTutorial. Both branches return without setting
            // PLAYING.
            int tutorialStatus = UserPrefsManager.GetTutorialStatus();
            if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.FIRST_QUEST_FINISHED) {
                System.Collections.Generic.List<StorySceneModel> firstStoryScenes = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.FIRST_QUEST_FINISHED);
                CommonUIUtil.OpenStoryBaloonDialog(firstStoryScenes, base.transform, () => {
                    UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.FIRST_QUEST_FINISHED);
                    if (onFinishTutorial != null) {
                        onFinishTutorial.Invoke();
                    }
                });
                return;
            }
            if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.SECOND_QUEST_FINISHED) {
                System.Collections.Generic.List<StorySceneModel> secondStoryScenes = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.SECOND_QUEST_FINISHED);
                CommonUIUtil.OpenStoryBaloonDialog(secondStoryScenes, base.transform, () => {
                    UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.SECOND_QUEST_FINISHED);
                    if (onFinishTutorial != null) {
                        onFinishTutorial.Invoke();
                    }
                });
                return;
            }
            // Reached only once both tutorial stages are saved; it resumes play after the pause
            // set when the catch began.
            Singleton<GameDataManager>.I.gameStatusNotifObj.Value = GameDef.GAME_STATUS.PLAYING;
        };
        return dialog;
    }
    public void DestroyInsectObject(QuestMapInsectModel model) {
        // Destroys whichever tracked insect was built from a model equal to the one given.
        ObjectUtil.DestroyObjectFromArray<GameInsect>(gameInsects, (GameInsect obj) => {
            return obj.questMapInsectModel.Equals(model);
        });
    }
    public void DestroyObstacleObject(QuestMapObstacleModel model) {
        ObjectUtil.DestroyObjectFromArray<GameObstacle>(gameObstacles, (GameObstacle obj) => {
            return obj.questMapObstacleModel.Equals(model);
        });
    }
    public void DestroyDropItemObject(QuestDropItemModel model) {
        ObjectUtil.DestroyObjectFromArray<GameDropItem>(gameDropItems, (GameDropItem obj) => {
            return obj.questDropItemModel.Equals(model);
        });
    }
    public void OnSpotBackButton() {
        if (onClickBackButton != null) {
            onClickBackButton.Invoke();
        }
    }
    public void OnChangeFieldType(GameDef.FIELD_TYPE value) {
        switch (value) {
        // Returning to the map tears down every spawned object; GAME and any other value leave the
        // field unchanged.
        case GameDef.FIELD_TYPE.MAP:
            ObjectUtil.DestroyAllObjectFromArray<GameInsect>(gameInsects);
            ObjectUtil.DestroyAllObjectFromArray<GameObstacle>(gameObstacles);
            ObjectUtil.DestroyAllObjectFromArray<GameDropItem>(gameDropItems);
            break;
        case GameDef.FIELD_TYPE.GAME:
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// Exposes the gameUI transform so other code can parent UI under it.
    /// </summary>
    public UnityEngine.Transform GetUITransform() {
        return gameUI.transform;
    }
}
