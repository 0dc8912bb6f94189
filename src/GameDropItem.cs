/*
 * Shows one dropped item as a tappable icon and runs its pickup sequence. A tap passes the
 * isAnimating guard, raises onBeginClickDropItemButton and plays a click animation. When that
 * ends, a "+1" message rises; after a half-second pause a sound plays and the whole object shrinks
 * to zero. Only when the shrink finishes is onClickDropItemButton raised, so its listeners see the
 * item already gone. Initialize must run first, since it sets the model and sprite and clears the
 * guard.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/*
 * ゲーム内で排出：アイテム
 */
public class GameDropItem : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text messageText;

    public QuestDropItemModel questDropItemModel;

	public Action<GameDropItem, QuestDropItemModel> onBeginClickDropItemButton;
    public Action<GameDropItem, QuestDropItemModel> onClickDropItemButton;

    /// <summary>
    /// Set by the first accepted tap and cleared only by Initialize, so each initialization allows
    /// one pickup sequence.
    /// </summary>
    private bool isAnimating = false;

    void Start()
    {
    }

    /*
     * 初期化
     */
    public void Initialize(QuestDropItemModel questDropItemModel)
    {
        this.questDropItemModel = questDropItemModel;

        iconImage.sprite = ItemUtil.GetItemSprite(questDropItemModel.item.id);

        // イベントメッセージ初期化
        messageText.text = "+1";
        messageText.gameObject.SetActive(false);

        isAnimating = false;
    }

    /*
     * メッセージアニメーション開始
     */
    private void ShowMessageAnimation()
    {
        messageText.gameObject.SetActive(true);

        RectTransform messageRect = messageText.GetComponent<RectTransform>();
        // The text starts at local y 30 and is tweened to 30 + 30 = 60 over 0.2 seconds.
        messageRect.localPosition = new Vector3(0, 30f);
        // iTween calls oncomplete by method name on the oncompletetarget object, so
        // OnFinishShowMessage must stay public under this exact name.
        iTween.MoveTo(messageText.gameObject, iTween.Hash(
            "y", messageRect.transform.localPosition.y + 30f,
            "islocal", true,
            "time", 0.2f,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "OnFinishShowMessage",
            "oncompletetarget", gameObject
        ));
    }

    /*
     * メッセージアニメーション完了時に呼ばれる.
     */
    public void OnFinishShowMessage()
    {
        // Waits 0.5 seconds with the message at its raised position before the shrink starts.
        CommonUIUtil.InvokeAction(this, StartHideAnimation, 0.5f);
        Singleton<SoundManager>.I.PlaySE(SoundManager.SE.game_dropitem);
    }

    /*
     * アニメーションスタート
     */
    public void StartHideAnimation()
    {
        messageText.gameObject.SetActive(false);

        // Scales the whole item, icon included, to zero in 0.3 seconds, then calls
        // OnCompleteHideAnimation by name.
        iTween.ScaleTo(gameObject, iTween.Hash(
            "x", 0f,
            "y", 0f,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutCubic,
            "oncomplete", "OnCompleteHideAnimation",
            "oncompletetarget", gameObject
        ));
    }

    /*
     * 消滅アニメーション完了
     */
    public void OnCompleteHideAnimation()
    {
        if (onClickDropItemButton != null)
            onClickDropItemButton(this, questDropItemModel);
    }

    /*
	 * ボタンタップ開始
     */
    public void OnClickDropItemButton()
    {
        if (isAnimating)
        {
            return;
        }

		if (onBeginClickDropItemButton != null)
			onBeginClickDropItemButton(this, questDropItemModel);

        isAnimating = true;
        // The completion callback is passed as a method-name string, so renaming
        // OnCompleteClickAnimation must keep this string in step.
        AnimationUtil.StartClickAnimation(iconImage.gameObject, false, gameObject, "OnCompleteClickAnimation");
    }

    /*
     * ボタンアニメーション完了
     */
    public void OnCompleteClickAnimation()
    {
        AnimationUtil.StartClickBackAnimation(iconImage.gameObject);
        ShowMessageAnimation();
    }
}
