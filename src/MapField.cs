/*
 * Builds the map screen for a quest. InitializeField keeps the shared progress UI and sets the
 * background sprite for the current map id. It then sizes the content from the map data in
 * GameDataManager, creates one spot button per spot model and shows the night layer when isDay is
 * false. That map data must be stored before InitializeField is called. Each button's tap is
 * forwarded to onClickMapSpotButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 地図フィールド.
/// </summary>
public class MapField : MonoBehaviour {
	[SerializeField]
	private GameObject mapUI;
	[SerializeField]
	private GameObject fieldContent;
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private GameObject fieldObj;
	[SerializeField]
	private Image nightBgImage;
	[SerializeField]
	private Button finishButton;
	private List<MapSpotButton> mapSpotButtons = new List<MapSpotButton>();
	private GameProgressUI gameProgressUI;
	public Action<QuestMapSpotModel> onClickMapSpotButton;

	void Update() {
	}

	/// <summary>
	/// 初期化を行う.
	/// </summary>
	public void InitializeField(List<QuestMapSpotModel> questMapSpotModels, GameProgressUI gameProgressUI, bool isDay) {
		this.gameProgressUI = gameProgressUI;

		// 背景を設定
		bgImage.sprite = QuestUtil.GetMapBgSprite(Singleton<GlobalGameData>.I.currentQuestMapId);

		// フィールドサイズを設定
		this.SetFieldSize();

		// ステージを生成
		InitializeStage(questMapSpotModels);

		// 背景の夜を表示に設定
		nightBgImage.gameObject.SetActive(!isDay);

		// With the tutorial unfinished, the finish button is made non-interactable.
		if(!TutorialUtil.IsCompleteTutorial()){
			finishButton.interactable = false;
		}
	}

	/// <summary>
	/// フィールドのサイズを設定する.
	/// </summary>
	private void SetFieldSize() {
		float width = Singleton<GameDataManager>.I.mapData.GetFieldWidth();
		float height = Singleton<GameDataManager>.I.mapData.GetFieldHeight();
		RectTransform contentRect = fieldContent.GetComponent<RectTransform>();
		contentRect.sizeDelta = new Vector2(width, height);
		// Content is sized to the map and shifted by half its size, e.g. a 2000x1200 map gives
		// position (-1000, 600).
		contentRect.localPosition = new Vector2(-width / 2, height / 2);
		RectTransform bgImageRect = bgImage.GetComponent<RectTransform>();
		bgImageRect.sizeDelta = new Vector2(width, height);
	}

	/// <summary>
	/// ステージ(ボタン)を生成
	/// </summary>
	public void InitializeStage(List<QuestMapSpotModel> questMapSpotModels) {
		// Indices are 1-based: the first spot model takes position 1 from the map data, the second
		// takes position 2, and so on.
		int index = 1;
		foreach (var questMapSpotModel in questMapSpotModels) {
			var button = CreateMapSpotButton(questMapSpotModel, index, fieldObj.transform);
			// The list is only appended to, so calling InitializeStage again adds more buttons
			// without removing the old ones.
			this.mapSpotButtons.Add(button);
			index++;
		}
	}

	/// <summary>
	/// マップスポットボタンを作成する.
	/// </summary>
	private MapSpotButton CreateMapSpotButton(QuestMapSpotModel questMapSpotModel, int index, Transform parentTransform) {
		var button = ObjectUtil.CreateObjectFromPath<MapSpotButton>("Prefabs/Game/MapSpotButton", parentTransform);
		button.Initialize(questMapSpotModel);
		// The field's handler is read at tap time, so a handler assigned after the buttons are
		// built, as GameRoot does, is still used.
		button.onClickMapSpotButton = (model) => {
			if (onClickMapSpotButton != null) {
				onClickMapSpotButton(model);
			}
		};

		var buttonRect = button.gameObject.GetComponent<RectTransform>();
		buttonRect.localPosition = Singleton<GameDataManager>.I.mapData.GetSpotPosition(index);
		return button;
	}

	/// <summary>
	/// This root is where GameRoot parents the progress UI while the map field is shown.
	/// </summary>
	public Transform GetUITransform() {
		return mapUI.transform;
	}
}
