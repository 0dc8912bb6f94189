/*
 * Plays a reveal sequence for one obtained insect, then shows its details and an OK button.
 * Initialize fills the name, element, sex and size views, creates the new-entry effect and hides
 * everything; OpenDialog then starts the timeline that Update advances each frame. After a
 * one-second delay come two scale pulses with a sound each, then a final sound. Once the total
 * time has passed, an iTween scale-in shows the info panel, spins the effect image and, for a new
 * entry, starts the new-entry effect. OK calls onClickOk and destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 昆虫取得報告ダイアログクラス.
/// </summary>
public class GachaResultDialog : MonoBehaviour {

    //=========================================================================
    // 定数
    //=========================================================================
    protected const float FIRST_DELAY_DURATION = 1.0f;
    protected const float SCALE_ANIMATION_DURATION = 0.5f;
    protected const float STOP_ANIMATION_DURATION = 0.5f;
    /// <summary>
    /// Two pulses; UpdateScaleAnimation gives a maxScale only for indices 0 and 1.
    /// </summary>
    protected const int SCALE_ANIMATION_NUM = 2;


    //=========================================================================
    // Serializeフィールド
    //=========================================================================
    [SerializeField]
    private Image insectImage;
    [SerializeField]
    private Image effectImage;
    [SerializeField]
    private Image explanationImage;
    [SerializeField]
    private GameObject newEffectGroup;

    [SerializeField]
    private Image insectInfoBgImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Image elmentIconImage;
    [SerializeField]
    private Text sexText;
    [SerializeField]
    private Text sizeText;
    [SerializeField]
    private Button okButton;

    // Publicフィールド
    // ========================================
    /// <summary>
    /// OKが押されたときに呼ばれるメソッド.
    /// </summary>
    public System.Action onClickOk;

    // Privateフィールド
    // ========================================
    /// <summary>
    /// データ.
    /// </summary>
    private UserInsectModel userInsectModel;

	/// <summary>
	/// 図鑑登録フラグ.
	/// </summary>
	private bool isNew;
	// 図鑑登録エフェクト
	private NewInsectEffect newInsectEffect;
	// 位置
	private Vector2 originPos;
	// アニメーション中か
	private bool isAnimating = false;
	// SEをならした回数
	private int soundCount = 0;

	/// <summary>
	/// Elapsed seconds, added to by Update while isAnimating is set.
	/// </summary>
	private float time = 0;

	void Start() {
	}

    //=========================================================================
    // UnityEvents
    //=========================================================================
    /// <summary>
    /// 昆虫捕獲報告ダイアログの初期化
    /// </summary>
	public void Initialize(UserInsectModel userInsectModel, bool isNew, bool isGotImago) {
		this.userInsectModel = userInsectModel;
		this.isNew = isNew;
		this.newInsectEffect = this.CreateNewInsectEffect();
		// 画像
		this.insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(userInsectModel);
		// 属性
		this.elmentIconImage.sprite = InsectUtil.GetElementSprite(userInsectModel.insect.element);
		// 名前
		this.nameText.text = InsectUtil.GetNameString(userInsectModel.insect, userInsectModel.growth, isGotImago);
		// 性別
		this.sexText.text = InsectUtil.GetSexString(userInsectModel.sex);
		// 性別の色
		this.sexText.color = InsectUtil.GetSexColor(userInsectModel.sex);
		// サイズ
		this.sizeText.text = InsectUtil.GetSizeString(userInsectModel.sizeType);

		// 昆虫の画像の入る部分の位置を取得
		RectTransform insectRectTransform = this.insectImage.GetComponent<RectTransform>();
		// Stored but never read.
		this.originPos = (Vector2)insectRectTransform.localPosition;

		// 最初は隠しておく
		this.isAnimating = false;
		this.soundCount = 0;
		this.insectImage.gameObject.SetActive(false);
		this.explanationImage.gameObject.SetActive(false);
		this.insectInfoBgImage.gameObject.SetActive(false);
		this.effectImage.gameObject.SetActive(false);
		// OK stays hidden until the appear tween completes, so onClickOk cannot run mid-sequence.
		this.okButton.gameObject.SetActive(false);
	}

	public NewInsectEffect CreateNewInsectEffect() {
		// 図鑑追加のエフェクト
		NewInsectEffect newInsectEffect = ObjectUtil.CreateObjectFromPath<NewInsectEffect>("Prefabs/Home/NewInsectEffect", this.newEffectGroup.transform);
		newInsectEffect.Initialize();

		return newInsectEffect;
	}

	public void OpenDialog() {
		// アニメーションを開始する
		this.isAnimating = true;
		// Resetting soundCount lets each pulse sound play once.
		this.soundCount = 0;
	}

	// ================================================================ //
	// METHOD
	// ================================================================ //
    /// <summary>
    /// 昆虫の登場演出
    /// </summary>
	private void UpdateScaleAnimation(float currentTime) {
		this.insectImage.gameObject.SetActive(true);
		float scale = 0;
		// Each pulse lasts one second: the first half hidden with the explanation shown, the
		// second half growing and shrinking.
		float duration = 1f; //（膨らませて戻す時間+待機時間）
		for (int i = 0; i < SCALE_ANIMATION_NUM; i++) {
			// Pulse i covers currentTime from i to i+1; at 1.7 it is pulse 1 with t 0.7, so the
			// scale is GetScale(0.2, 0.6, 0.5), which is 0.24.
			float maxtime = duration * (i + 1);
			if (currentTime < maxtime) {
				float t = currentTime % duration;
				if (t < 0.5f) {
					// soundCount equals i only on the first matching frame of pulse i, so each
					// pulse plays its sound once.
					if (this.soundCount == i) {
						// 昆虫が出る音
						Singleton<SoundManager>.I.PlaySE(SoundManager.SE.game_insect_appear, false, 0f);
						this.soundCount++;
					}
					this.explanationImage.gameObject.SetActive(true);
					this.insectImage.gameObject.transform.localScale = new Vector2(0, 0);
				} else {
					this.explanationImage.gameObject.SetActive(false);
					float maxScale = 0;
					switch (i) {
					case 0:
						maxScale = 0.3f;
						break;
					case 1:
						maxScale = 0.6f;
						break;
					}
					// The peak is half of maxScale at mid-pulse, so 0.15 and then 0.3.
					scale = GetScale(t - 0.5f, maxScale, 0.5f);
					this.insectImage.gameObject.transform.localScale = new Vector2(scale, scale);
				}
				return;
			}
		}

		// After both pulses, a third sound plays once and the insect stays hidden until Update
		// starts the appear tween.
		if (this.soundCount == SCALE_ANIMATION_NUM) {
			// 昆虫が出る音
			Singleton<SoundManager>.I.PlaySE(SoundManager.SE.game_insect_appear, false, 0f);
			this.soundCount++;
		}
		this.explanationImage.gameObject.SetActive(true);
		insectImage.gameObject.transform.localScale = new Vector2(0, 0);
	}

	private float GetScale(float currentTime, float maxScale, float duration) {
		float scale = 0;
		float t = currentTime % duration;
		// A zero ratio gives scale 0; the scale rises linearly to maxScale*0.5 at mid-duration,
		// then falls (ratio 0.8 gives maxScale*0.2).
		float ratio = (t == 0) ? 0 : t / duration;
		if (ratio < 0.5f) {
			scale = (ratio == 0) ? 0 : maxScale * ratio;
		} else {
			scale = maxScale * (1-ratio);
		}

		return scale;
	}

	private void StartAppearInsectAnimation() {
		this.explanationImage.gameObject.SetActive(false);
		insectImage.gameObject.transform.localScale = new Vector2(0, 0);

		// Grows from zero to full size over 0.5 s after a 0.2 s delay; iTween then calls
		// OnCompleteAppearInsectAnimation on this object by name, so renaming that method breaks
		// the callback.
		iTween.ScaleTo(this.insectImage.gameObject, iTween.Hash("x", 1f, "y", 1f,
		                                                        "time", 0.5f,
		                                                        "delay", 0.2f,
		                                                        "easetype", iTween.EaseType.easeInOutBack,
		                                                        "oncomplete", "OnCompleteAppearInsectAnimation",
		                                                        "oncompletetarget", this.gameObject));
	}

	private void OnCompleteAppearInsectAnimation() {
		Singleton<SoundManager>.I.PlaySE(SoundManager.SE.levelup_end, false, 0f);
		this.okButton.gameObject.SetActive(true);

		// 情報ダイアログを出す
		this.effectImage.gameObject.SetActive(true);
		this.insectInfoBgImage.gameObject.SetActive(true);

		// 回転させる
		iTween.RotateTo(this.effectImage.gameObject, iTween.Hash("z", 720, "islocal", true,
		                                                         "time", 20f,
		                                                         "loopType", "loop",
		                                                         "easetype", iTween.EaseType.linear));

		if (this.isNew) {
			// 図鑑登録のエフェクトを出す
			newInsectEffect.StartAnimation();
		}
	}

	/// <summary>
	/// OKボタンが押された時に呼ばれれるメソッド.
	/// </summary>
	public void OnClickOKButton() {
		if (this.onClickOk != null) {
			this.onClickOk();
		}
		// The dialog removes itself after notifying, so it is not reused after OK.
		Destroy(this.gameObject);
	}

	void Update() {
		if (!this.isAnimating) {
			return;
		}
		this.time += Time.deltaTime;
		// 1 + (0.5 + 0.5) * 2 + 0.5 = 3.5 seconds: delay, two pulses, then a half-second pause
		// before the appear tween.
		float totalTime = FIRST_DELAY_DURATION + (SCALE_ANIMATION_DURATION + STOP_ANIMATION_DURATION) * SCALE_ANIMATION_NUM + STOP_ANIMATION_DURATION;
		if (totalTime <= this.time) {
			this.StartAppearInsectAnimation();
			// Clearing the flag stops Update, so the tween starts only once.
			this.isAnimating = false;
		} else {
			// Nothing is shown during the first second.
			if (this.time < FIRST_DELAY_DURATION) {
				return;
			}
			this.UpdateScaleAnimation(this.time - FIRST_DELAY_DURATION);
		}
	}
}
