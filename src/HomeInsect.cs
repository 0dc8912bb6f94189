/*
 * Shows one deck insect on the home screen, sized from its model and moved every frame by an
 * InsectMoveAnimation. Initialize must run before the first Update. When clicked after the
 * tutorial, the insect plays a 0.1 s enlarge tween. The tween's completion callback reports the
 * click to onClickInsect and then shrinks the insect back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HomeInsect : MonoBehaviour {

  protected const float INSECT_ORIGIN_SIZE = 240f;

  [SerializeField]
  private Image insectImage = null;

  private InsectMoveAnimation insectMoveAnimation = null;

  private UserInsectModel userInsectModel = null;
  private int deckIndex;

  public Action<UserInsectModel> onClickInsect = null;

  private void Start() {
  }

  private void Update() {
    // Dividing by 1.3 slows the animation, so 1.3 s of real time advances it by 1 s.
    this.insectMoveAnimation.AddTime(Time.deltaTime / 1.3f);
    this.insectMoveAnimation.UpdateMoveAnimation();
  }

  public void Initialize(UserInsectModel userInsectModel, int deckIndex) {
    this.userInsectModel = userInsectModel;
    this.deckIndex = deckIndex;
    this.insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel(userInsectModel);

    RectTransform rect = this.GetComponent<RectTransform>();
    // Size is derived from the model's size rate and type, starting from a 240-unit base.
    rect.sizeDelta = InsectUtil.GetInsectSize(userInsectModel.sizeRate, userInsectModel.sizeType, INSECT_ORIGIN_SIZE);

    this.insectMoveAnimation = InsectMoveAnimation.AddInsectMoveAnimation(this.gameObject, userInsectModel.moveType);
    this.insectMoveAnimation.Initialize(this.insectImage, true, false, 1.5f);
    // A random start point within one walk cycle keeps the deck insects from moving in step.
    this.insectMoveAnimation.SetTime(UnityEngine.Random.Range(0f, this.insectMoveAnimation.GetWalkDuration()));
    this.insectMoveAnimation.SetWalkMoveValue(100f);
  }

  public void UpdateOriginPos() {
    this.insectMoveAnimation.UpdateOriginPos();
  }

  public UserInsectModel GetUserInsectModel() {
    return this.userInsectModel;
  }

  public int GetDeckIndex() {
    return this.deckIndex;
  }

  public void OnClickInsect() {
    if (!TutorialUtil.IsCompleteTutorial()) {
      return;
    }

    Singleton<SoundManager>.I.PlaySE(SoundManager.SE.common_click, false, 0f);

    // The negative x scale keeps a mirrored image facing the same way while it grows.
    float scaleX = this.insectMoveAnimation.IsReverseImage() ? -1.2f : 1.2f;
    iTween.ScaleTo(
        this.insectImage.gameObject,
        iTween.Hash("x", scaleX, "y", 1.2f, "time", 0.1f, "easetype", iTween.EaseType.linear,
                    "oncomplete", "OnClickedAnimationFinish", "oncompletetarget", this.gameObject));
  }

  public void OnClickedBackAnimationFinish() {
    float scaleX = this.insectMoveAnimation.IsReverseImage() ? -1f : 1f;
    iTween.ScaleTo(
        this.insectImage.gameObject,
        iTween.Hash("x", scaleX, "y", 1f, "time", 0.1f, "easetype", iTween.EaseType.linear));
  }

  /// <summary>
  /// Runs when the enlarge tween finishes. It reports the click and then starts the 0.1 s shrink
  /// back to normal size.
  /// </summary>
  public void OnClickedAnimationFinish() {
    if (this.onClickInsect != null) {
      this.onClickInsect(this.userInsectModel);
    }
    this.OnClickedBackAnimationFinish();
  }
}
