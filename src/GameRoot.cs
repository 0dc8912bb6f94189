/*
 * Runs one quest scene from start to finish. Start defaults the map id to 1 when it is 0, then
 * sets the status to READY and the field to MAP. It also wires the result and encountered-user
 * screens, builds the progress UI and sends the quest start request. The start response sets the
 * remaining time and builds both fields, then switches the status to PLAYING, after which Update
 * counts the shared remaining time down. A timeout, the end of the tutorial or the back button
 * calls FinishGame, which sets FINISH and posts the collected hashes. The finish response opens
 * the result screen, and from there either the encountered-user screen with its greet request
 * leads on, or the scene returns to Home. Switching between the map and game fields goes through a
 * fade of the black overlay, and each request shows the overlay and the common collider after
 * sending and hides them in its response handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ゲーム画面のルート.
/// </summary>
public class GameRoot : MonoBehaviour {
	[SerializeField]
	private GameObject blackColider;
	[SerializeField]
	private MapField mapField;
	[SerializeField]
	private GameField gameField;
	[SerializeField]
	private GameResultUI gameResultUi;
	[SerializeField]
	private GameEncounteredUserUI gameEncounteredUserUI;
	/// <summary>
	/// Not serialized: it is created in Start and moved between the map and game UI roots by
	/// ChangeField.
	/// </summary>
	private GameProgressUI gameProgressUI;
	private float time;
	/// <summary>
	/// Set only by the finish response; the result OK and encountered-user Yes handlers read it, so
	/// they depend on that response having arrived.
	/// </summary>
	private QuestsFinishApiModel.Response questsFinishApiResponse;
	/// <summary>
	/// Taken from the start response and forwarded to the encountered-user screen.
	/// </summary>
	private bool isDay;

	// Update is called once per frame
	void Update() {
		// Time only passes while PLAYING. The status is READY until the start response arrives and
		// FINISH after FinishGame, so FinishGame cannot fire again from here.
		if (Singleton<GameDataManager>.I.gameStatusNotifObj.Value != GameDef.GAME_STATUS.PLAYING) {
			return;
		}

		float remainTime = Singleton<GameDataManager>.I.remainTimeNotifObj.Value;

		// チュートリアルを終えていなければ時間経過しない
		if (TutorialUtil.IsCompleteTutorial()) {
			// Before the tutorial is complete the timer is frozen, though the timeout check below
			// still runs.
			remainTime -= Time.deltaTime;
		}

		// 残り時間が0になったら終了処理
		if (remainTime < 0.0f) {
			remainTime = 0.0f;
			FinishGame();
		}

		Singleton<GameDataManager>.I.remainTimeNotifObj.Value = remainTime;
	}

	void Start() {
		// A map id of 0 is replaced by 1 before the map data, background and start request use it.
		if (Singleton<GlobalGameData>.I.currentQuestMapId == 0) {
			Singleton<GlobalGameData>.I.currentQuestMapId = 1;
		}

		// 地図上のノード情報をマップIDから全て生成しておく
		Singleton<GameDataManager>.I.mapData = QuestUtil.CreateGameMapData(Singleton<GlobalGameData>.I.currentQuestMapId);

		// ゲームの状態を初期化
		Singleton<GameDataManager>.I.gameStatusNotifObj.Value = GameDef.GAME_STATUS.READY;
		// The scene opens on the map field; ChangeField toggles between MAP and GAME from this
		// value.
		Singleton<GameDataManager>.I.fieldTypeNotifObj.Value = GameDef.FIELD_TYPE.MAP;

		// ゲーム結果画面を初期化
		gameResultUi.gameObject.SetActive(false);
		gameResultUi.onClickOk = () => {
			// An encountered user counts only when it is non-null and its id is not 0; otherwise
			// OK goes straight to Home.
			if (questsFinishApiResponse.encounteredUser != null && questsFinishApiResponse.encounteredUser.id != 0) {
				gameEncounteredUserUI.gameObject.SetActive(true);
				gameEncounteredUserUI.Initialize(questsFinishApiResponse.encounteredUser, questsFinishApiResponse.encounteredUserDeck, this.isDay);
				gameEncounteredUserUI.OpenUI();
				gameResultUi.gameObject.SetActive(false);
			} else {
				TransitHomeScene();
			}
		};

		// 遭遇ユーザー画面を初期化
		gameEncounteredUserUI.gameObject.SetActive(false);
		gameEncounteredUserUI.onClickYes = () => {
			RequestQuestGreet(questsFinishApiResponse.encounteredUser.id);
		};
		gameEncounteredUserUI.onClickNo = () => {
			TransitHomeScene();
		};

		// ゲーム進捗画面を生成
		gameProgressUI = CreateGameProgressUI();
		// Created under mapField.transform, then moved under the map's UI root, which matches the
		// MAP field type set above.
		gameProgressUI.gameObject.transform.SetParent(mapField.GetUITransform());

		// The status stays READY until this response reaches InitializeMap, so the timer does not
		// run before then.
		RequestQuestStart();

		// BGM再生
		Singleton<SoundManager>.I.PlayBGM(SoundManager.BGM.game);

		Singleton<SceneManager>.I.FinishLoading(() => {
		});
	}

	/// <summary>
	/// 進捗UIを作成する.
	/// </summary>
	private GameProgressUI CreateGameProgressUI() {
		var gameProgressUI = ObjectUtil.CreateObjectFromPath<GameProgressUI>("Prefabs/Game/GameProgressUI", mapField.transform);
		gameProgressUI.Initialize();
		return gameProgressUI;
	}

	/// <summary>
	/// マップを初期化する.
	/// </summary>
	private void InitializeMap(List<QuestMapSpotModel> questMapSpotModels, bool isDay) {
		// The map and game fields are given the same progress UI instance.
		mapField.InitializeField(questMapSpotModels, gameProgressUI, isDay);
		// Tapping a spot loads that spot into the game field and starts the fade. The actual field
		// switch happens only when the fade reaches full black.
		mapField.onClickMapSpotButton = (questMapSpotModel) => {
			gameField.Initialize(questMapSpotModel);
			ColiderFadeIn();
		};
		gameField.InitializeField(gameProgressUI, isDay);
		gameField.onClickBackButton = () => {
			ColiderFadeIn();
		};
		gameField.onFinishTutorial = () => {
			FinishGame();
		};

		// Set last so that Update starts the timer only after both fields are ready.
		Singleton<GameDataManager>.I.gameStatusNotifObj.Value = GameDef.GAME_STATUS.PLAYING;
	}

	/// <summary>
	/// クエスト(ゲーム)を終了する.
	/// </summary>
	public void FinishGame() {
		// FINISH is set before the request, so Update stops ticking and cannot call FinishGame a
		// second time.
		Singleton<GameDataManager>.I.gameStatusNotifObj.Value = GameDef.GAME_STATUS.FINISH;
		RequestQuestFinish();
	}

	/// <summary>
	/// ホーム画面へ遷移する.
	/// </summary>
	public void TransitHomeScene() {
		CommonUIUtil.ChangeScene("Home");
	}

	/// <summary>
	/// フィールドを切り替える.
	/// </summary>
	public void ChangeField() {
		switch (Singleton<GameDataManager>.I.fieldTypeNotifObj.Value) {
			case GameDef.FIELD_TYPE.MAP:
				Singleton<GameDataManager>.I.fieldTypeNotifObj.Value = GameDef.FIELD_TYPE.GAME;
				// The shared progress UI follows the visible field: here it moves under the game
				// field's UI root.
				gameProgressUI.gameObject.transform.SetParent(gameField.GetUITransform());
				gameField.gameObject.SetActive(true);

				// チュートリアル状態が初回クエスト終了までであれば、ラベルを飛ばすチュートリアルを行う
				int tutorialStatus = UserPrefsManager.GetTutorialStatus();
				// Only players who have not finished the first quest see the FIRST_QUEST2 story
				// when they enter the game field.
				if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.FIRST_QUEST_FINISHED) {
					var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.FIRST_QUEST2);
					CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, this.transform, () => {
					});
				}

				break;
			case GameDef.FIELD_TYPE.GAME:
				Singleton<GameDataManager>.I.fieldTypeNotifObj.Value = GameDef.FIELD_TYPE.MAP;
				gameProgressUI.gameObject.transform.SetParent(mapField.GetUITransform());
				gameField.gameObject.SetActive(false);
				break;
			default:
				break;
		}
		// The fade-out starts after every switch, the default case included, and its final update
		// hides the overlay.
		ColiderFadeOut();
	}

	/// <summary>
	/// フィールドの切替が終了した.
	/// </summary>
	public void FinishChangeField() {
		switch (Singleton<GameDataManager>.I.fieldTypeNotifObj.Value) {
			case GameDef.FIELD_TYPE.MAP:
				break;
			case GameDef.FIELD_TYPE.GAME:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 背景を暗くしていく.
	/// </summary>
	private void ColiderFadeIn() {
		blackColider.SetActive(true);
		// Resets alpha to 0 so the fade starts from transparent whatever a previous fade left
		// behind.
		SetBlackColiderAlpha(0);

		// The overlay is the tween target, while each updated value from 0 to 1 over 0.5 s is sent
		// to SetBlackColiderFadeInValue on this object.
		iTween.ValueTo(blackColider, iTween.Hash(
			"from", 0.0f,
			"to", 1.0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.linear,
			"onupdate", "SetBlackColiderFadeInValue",
			"onupdatetarget", gameObject
		));
	}

	/// <summary>
	/// 背景の明るさを戻していく.
	/// </summary>
	private void ColiderFadeOut() {
		// Does not activate the overlay; it is reached from ChangeField, after the fade-in has
		// left the overlay active at alpha 1.
		iTween.ValueTo(blackColider, iTween.Hash(
			"from", 1.0f,
			"to", 0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.linear,
			"onupdate", "SetBlackColiderFadeOutValue",
			"onupdatetarget", gameObject
		));
	}

	/// <summary>
	/// 背景を暗くする値をセットする.
	/// </summary>
	private void SetBlackColiderFadeInValue(float alpha) {
		SetBlackColiderAlpha(alpha);

		// フィールド変更を行う
		if (alpha == 1) {
			ChangeField();
		}
	}

	/// <summary>
	/// 背景を暗くする値をセットする.
	/// </summary>
	private void SetBlackColiderFadeOutValue(float alpha) {
		SetBlackColiderAlpha(alpha);

		// フィールド変更が終了
		if (alpha == 0) {
			blackColider.SetActive(false);
			FinishChangeField();
		}
	}

	/// <summary>
	/// アルファ値を設定する.
	/// </summary>
	private void SetBlackColiderAlpha(float alpha) {
		// Only the alpha changes; the overlay image keeps its RGB.
		var image = blackColider.GetComponent<Image>();
		var imageColor = image.color;
		image.color = new Color(
			imageColor.r, 
			imageColor.g,
			imageColor.b,
			alpha
			);
	}

	/// <summary>
	/// クエスト(ゲーム)を開始する.
	/// </summary>
	public void RequestQuestStart() {
		var model = new QuestsStartApiModel();
		var param = new QuestsStartApiModel.Parameter();
		param.questMapId = Singleton<GlobalGameData>.I.currentQuestMapId;
		Singleton<NetworkManager>.I.Request<QuestsStartApiModel.Parameter, QuestsStartApiModel>(model.url, param, (ret) => {
			// リトライ表示
			var isSuccess = NetworkUtil.ErrorType.SUCCESS == NetworkUtil.CheckErrorCode(ret.error.errorCode);
			// On failure a retry dialog calls RequestQuestStart again, and the overlays are hidden
			// until that new request shows them again.
			if (!isSuccess) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, () => {
					RequestQuestStart();
				});

				Singleton<CommonColider>.I.SetEnabled(false);
				blackColider.SetActive(false);
				return;
			}

			// ゲーム画面制御
			Singleton<GameDataManager>.I.remainTimeNotifObj.Value = QuestUtil.GetInitRemainTime(ret.content.userDeck);
			isDay = ret.content.isDay;
			// InitializeMap ends by setting PLAYING, so the countdown can begin from here.
			InitializeMap(ret.content.questMapSpots, ret.content.isDay);

			// ユーザー情報生成
			Singleton<GameDataManager>.I.userDeckModel = ret.content.userDeck;
			Singleton<GameDataManager>.I.deckIndexNotifObj.Value = 0;

			// チュートリアル状態に応じてストーリーを表示する
			int tutorialStatus = UserPrefsManager.GetTutorialStatus();
			// Below FIRST_QUEST_FINISHED the FIRST_QUEST story opens, below SECOND_QUEST_FINISHED
			// the SECOND_QUEST story opens, and any later status shows no story.
			if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.FIRST_QUEST_FINISHED) {
				var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.FIRST_QUEST);
				CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, this.transform, () => {
				});
			} else if (tutorialStatus < (int)TutorialUtil.TUTORIAL_STATUS.SECOND_QUEST_FINISHED) {
				var storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.SECOND_QUEST);
				CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, this.transform, () => {
				});
			}

			Singleton<CommonColider>.I.SetEnabled(false);
			blackColider.SetActive(false);
		});

		// Runs right after the request is handed off; the response handler turns both off again.
		Singleton<CommonColider>.I.SetEnabled(true);
		blackColider.SetActive(true);
	}

	/// <summary>
	/// クエスト(ゲーム)を終了する.
	/// </summary>
	public void RequestQuestFinish() {
		var model = new QuestsFinishApiModel();
		var param = new QuestsFinishApiModel.Parameter();
		// The insect and drop item hashes gathered by the progress UI during the quest are sent to
		// the server.
		param.insectHashes = gameProgressUI.GetInsectHashes();
		param.itemHashes = gameProgressUI.GetDropItemHashes();
		Singleton<NetworkManager>.I.Request<QuestsFinishApiModel.Parameter, QuestsFinishApiModel>(model.url, param, (ret) => {
			// リトライ表示
			var isSuccess = NetworkUtil.ErrorType.SUCCESS == NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (!isSuccess) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, () => {
					RequestQuestFinish();
				});

				Singleton<CommonColider>.I.SetEnabled(false);
				blackColider.SetActive(false);
				return;
			}

			// Stored before the result screen opens, because that screen's OK handler reads it.
			questsFinishApiResponse = ret.content;

			// 結果を表示
			gameResultUi.gameObject.SetActive(true);
			gameResultUi.Initialize(ret.content.insectNum, ret.content.insectItems, ret.content.dropItems, ret.content.exp);
			gameResultUi.OpenUI();

			Singleton<CommonColider>.I.SetEnabled(false);
			blackColider.SetActive(false);
		});

		Singleton<CommonColider>.I.SetEnabled(true);
		blackColider.SetActive(true);
	}

	/// <summary>
	/// クエストの挨拶を行う.
	/// </summary>
	public void RequestQuestGreet(int targetUserId) {
		var model = new QuestsGreetApiModel();
		var param = new QuestsGreetApiModel.Parameter();
		param.questMapId = Singleton<GlobalGameData>.I.currentQuestMapId;
		param.targetUserId = targetUserId;
		Singleton<NetworkManager>.I.Request<QuestsGreetApiModel.Parameter, QuestsGreetApiModel>(model.url, param, (ret) => {
			// リトライ表示
			var isSuccess = NetworkUtil.ErrorType.SUCCESS == NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (!isSuccess) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, () => {
					RequestQuestGreet(targetUserId);
				});

				Singleton<CommonColider>.I.SetEnabled(false);
				blackColider.SetActive(false);
				return;
			}

			// 挨拶報酬をゲットした表示
			var itemString = string.Empty;
			// The reward line is the item's name when an item with a non-zero id is present.
			// Otherwise it is the exp label followed by the count, e.g. itemNum 50 gives "<label>
			// : 50".
			if (ret.content.greetReward.item != null && ret.content.greetReward.item.id != 0) {
				itemString = ret.content.greetReward.item.name;
			} else {
				itemString = StringDef.GetString(StringDef.TextId.TEXT_LABO_EXP_NAME_FULL) + " : " + ret.content.greetReward.itemNum.ToString();
			}
			var meesage = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_QUEST_GREET_REWARDS), itemString);
			// Closing the reward dialog is the only path on to Home after a greet.
			CommonUIUtil.OpenCommonDialog(meesage, this.transform, () => {
				// ホーム画面に遷移
				TransitHomeScene();
			});

			Singleton<CommonColider>.I.SetEnabled(false);
			blackColider.SetActive(false);
		});

		Singleton<CommonColider>.I.SetEnabled(true);
		blackColider.SetActive(true);
	}

	/// <summary>
	/// 戻るボタンを押したときのコールバック.
	/// </summary>
	public void OnClickBackButton() {
		// Ends the quest early through the same path as a timeout.
		FinishGame();
	}
}
