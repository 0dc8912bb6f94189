/*
 * Shows one map spot. Initialize stores the spot model and chooses its icon from the image and
 * color types. A tap hands that model to onClickMapSpotButton, which MapField fills with a
 * forwarder to its own handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地図スポットボタン.
/// </summary>
public class MapSpotButton : MonoBehaviour {
	[SerializeField]
	private Image iconImage;
	public QuestMapSpotModel questMapSpotModel;
	public Action<QuestMapSpotModel> onClickMapSpotButton;

	void Start() {
	}

	/// <summary>
	/// 初期化を行う.
	/// </summary>
	public void Initialize(QuestMapSpotModel questMapSpotModel) {
		this.questMapSpotModel = questMapSpotModel;

		// アイコンをセット
		iconImage.sprite = QuestUtil.GetMapSpotSprite(questMapSpotModel.imageType, questMapSpotModel.colorType);
	}

	/// <summary>
	/// マップスポットボタンを押したときのコールバック.
	/// </summary>
	public void OnClickMapSpotButton() {
		// A tap does nothing while no handler is assigned.
		if (onClickMapSpotButton != null) {
			onClickMapSpotButton(questMapSpotModel);
		}
	}
}
