/*
 * Title screen that plays the home music, blinks the start text and, on tap, plays the
 * introduction story and then registers a temporary user. Registration repeats through a retry
 * dialog until the server returns success and a token is available. The token is then saved, the
 * tutorial status moves to TEMP_REGISTER_FINISHED and the Home scene is loaded. A shared input
 * blocker is turned on when the request is sent and turned off when its response arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IntroductionRoot: MonoBehaviour
{
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Text startButtonText;
  
    private void Update() {
    }

    void Start()
    {
        Singleton<SoundManager>.I.PlayBGM(SoundManager.BGM.home, true, null);
        StartStartButtonAnimation();
        Singleton<SceneManager>.I.FinishLoading(() => {

        });
    }

    private void StartStartButtonAnimation() {
        // Start fully transparent so the text does not show at full alpha before the first tween
        // update.
        SetStartButtonTextColor(0f);
        // Tweens a value from 0 to 1 over one second on a loop and sends it by name to
        // OnStartButtonTextAnimation on this object. The text fades in and snaps back to clear on
        // every cycle.
        iTween.ValueTo(startButtonText.gameObject, iTween.Hash(
           "from", 0f,
           "to", 1f,
           "time", 1f,
           "loopType", "loop",
           "easetype", iTween.EaseType.linear,
           "onupdate", "OnStartButtonTextAnimation",
           "onupdatetarget", gameObject
        ));
    }

    private void OnStartButtonTextAnimation(float alpha) {
        SetStartButtonTextColor(alpha);
    }

    private void SetStartButtonTextColor(float alpha) {
        Color fromColor = startButtonText.color;
        startButtonText.color = new Color(fromColor.r, fromColor.g, fromColor.b, alpha);
    }

    private void ShowIntroductionStory() {
        List<StorySceneModel> tutorialStory = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.INTRODUCTION);
        CommonUIUtil.OpenStoryBaloonDialog(tutorialStory, this.transform, () => {
            RequestUserRegister();
        });
    }

    private void ForwardNextScene() {
        UserPrefsManager.SaveTutorialStatus((int)TutorialUtil.TUTORIAL_STATUS.TEMP_REGISTER_FINISHED);
        CommonUIUtil.ChangeScene("Home");
    }

    public void RequestUserRegister() {
        var api = new UsersRegisterApiModel();
        var parameter = new UsersRegisterApiModel.Parameter();
        parameter.userName = "temp_name";
        
        Singleton<NetworkManager>.I.Request(api.url, parameter,
            (UsersRegisterApiModel ret) => {
            var errorCode = NetworkUtil.CheckErrorCode(ret.error.errorCode);
            // The do/while(false) lets the error branch break out past the token check while still
            // reaching the input unblock below.
            do {
                if (errorCode != NetworkUtil.ErrorType.SUCCESS) {
                    // リトライ処理
                    NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, () => {
                        RequestUserRegister();
                    }, null);
                    break;
                }

                if (!string.IsNullOrEmpty(Singleton<NetworkManager>.I.m_TokenTemp)) {
                    UserPrefsManager.SaveUserToken(Singleton<NetworkManager>.I.m_TokenTemp);
                    ForwardNextScene();
                } else {
                    // リトライ処理
                    NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, () => {
                        RequestUserRegister();
                    }, null);
                }
            } while (false);
            // 入力禁止終了
                    Singleton<CommonColider>.I.SetEnabled(false);
        });

        // 入力禁止開始
        Singleton<CommonColider>.I.SetEnabled(true);
    }

    public void OnClickRegisterButton() {
        ShowIntroductionStory();
        startButton.gameObject.SetActive(false);
    }
}
