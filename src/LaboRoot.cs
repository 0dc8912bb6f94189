/*
 * Entry component of the labo scene: on Start it plays the labo BGM, requests all labo data and
 * finishes scene loading. A successful response is written into GlobalGameData before LaboField is
 * initialized, so LaboField can read userName and maxLaboLevel; the entry tutorial follows.
 * Failures show a retry dialog, or during maintenance a dialog whose close runs
 * NetworkUtil.ForceFinish.
 */
using UnityEngine;
using System.Collections.Generic;

//ラボのオーケストレータ
public class LaboRoot : MonoBehaviour
{
  [SerializeField] private GameObject blackColider;
  [SerializeField] private LaboField laboField;
  private UserInsectListDialog userInsectListDialog;

  void Update () {

  }

  void Start () {
    Singleton<SoundManager>.I.PlayBGM(SoundManager.BGM.labo, true, null);
    RequestLabosAllInfo();
    Singleton<SceneManager>.I.FinishLoading(() => {
    });
  }

  //ラボエリア表示時の処理
  private void InitializeLaboField () {
  }

  //ラボ入場時のチュートリアルを表示する処理
  private void ShowEnterTutorial () {
    int progress = UserPrefsManager.GetTutorialStatus();
    // The story shows only while the stored tutorial progress is below LABO_LEVELUP_FINISHED.
    if (progress < (int)TutorialUtil.TUTORIAL_STATUS.LABO_LEVELUP_FINISHED) {
      List<StorySceneModel> storySceneModels =
        TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.SECOND_LABO);
      CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, base.transform, () => {
      });
    }
  }

  //ラボ全体情報の通信リクエスト
  public void RequestLabosAllInfo () {
    LabosAllInfoApiModel model = new LabosAllInfoApiModel();
    Singleton<NetworkManager>.I.Request<LabosAllInfoApiModel>(model.url, (LabosAllInfoApiModel ret) => {
      NetworkUtil.ErrorType error = NetworkUtil.CheckErrorCode(ret.error.errorCode);
      if (error == NetworkUtil.ErrorType.SUCCESS) {
        // The global values must be set before laboField.Initialize, which reads userName and
        // maxLaboLevel.
        Singleton<GlobalGameData>.I.userId = ret.content.user.id;
        Singleton<GlobalGameData>.I.userName = ret.content.user.name;
        Singleton<GlobalGameData>.I.maxLaboLevel = ret.content.maxLaboLevel;
        Singleton<GlobalGameData>.I.laboLevels = ret.content.laboLevels;
        laboField.Initialize(ret.content.user, ret.content.userLaboStatus, ret.content.isReleaseInsectBook);
        ShowEnterTutorial();
      } else {
        string text = ret.error.errorString;
        if (ret.error.errorCode == (int)NetworkErrorCode.ErrorCode.MAINTENANCE) {
          // メンテナンスモード中
          CommonUIUtil.OpenCommonDialog(text, base.transform, () => {
            NetworkUtil.ForceFinish();
          });
        } else {
          NetworkUtil.OpenRetryDialog(text, base.transform, () => {
            // Retry issues the same request again, which turns both blockers back on.
            RequestLabosAllInfo();
          }, null);
        }
      }
      // Both blockers are turned on after the request is issued and off here for every outcome,
      // covering input while the response is pending.
      this.blackColider.SetActive(false);
      Singleton<CommonColider>.I.SetEnabled(false);
    });
    this.blackColider.SetActive(true);
    Singleton<CommonColider>.I.SetEnabled(true);
  }
}
