/*
 * Shows one encountered insect with a looping move animation and remembers its model and deck
 * slot. Initialize sets the sprite and sizes the RectTransform from the model's size values
 * against a 400 base. It then attaches and configures the move animation. Update advances that
 * animation every frame, so Initialize must run before the first Update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/*
 * ゲーム内出現モンスター
 */
public class GameEncounteredUserInsect : MonoBehaviour
{
    protected const float INSECT_ORIGIN_SIZE = 400;

    [SerializeField]
    private Image insectImage;

    private InsectMoveAnimation insectMoveAnimation;

    private UserInsectModel userInsectModel;             // 表示中のモンスターモデル
    private int deckIndex;

    public Action<UserInsectModel> onClickInsect;

    void Start()
    {
    }

    void Update()
    {
        // Dividing by 1.3 slows the animation, so one real second advances it by about 0.77
        // seconds.
        insectMoveAnimation.AddTime(Time.deltaTime / 1.3f);
        insectMoveAnimation.UpdateMoveAnimation();
    }

    /*
     * 初期化
     */
    public void Initialize(UserInsectModel userInsectModel, int deckIndex)
    {
        this.userInsectModel = userInsectModel;
        this.deckIndex = deckIndex;

        insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(userInsectModel);
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = InsectUtil.GetInsectSize(userInsectModel.sizeRate, userInsectModel.sizeType, INSECT_ORIGIN_SIZE);

        // 移動アニメーション
		insectMoveAnimation = InsectMoveAnimation.AddInsectMoveAnimation(gameObject, userInsectModel.moveType);
        insectMoveAnimation.Initialize(insectImage, false, false, 1.5f);
        // A random start point within the walk cycle keeps several insects from moving in step.
        insectMoveAnimation.SetTime(UnityEngine.Random.Range(0f, insectMoveAnimation.GetWalkDuration()));
        insectMoveAnimation.SetWalkMoveValue(100f);
    }

    public void UpdateOriginPos()
    {
        // Passes through to the animation so that it records the current position as its new
        // origin.
        insectMoveAnimation.UpdateOriginPos();
    }

    public UserInsectModel GetUserInsectModel()
    {
        return userInsectModel;
    }

    public int GetDeckIndex()
    {
        return deckIndex;
    }
}
