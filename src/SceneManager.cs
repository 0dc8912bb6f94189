/*
 * Runs one scene change at a time. LoadScene stores the old and new targets and starts a coroutine
 * that fades a full-screen image to opaque, begins an async level load, and then waits.
 * FinishLoading must then be called from outside; it ends the wait and stores a callback. The
 * image then fades out, and the callback runs once. A FinishLoading call that comes before the
 * async load starts is undone when the coroutine sets its wait flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class SceneManager : Singleton<SceneManager>
{

    [SerializeField]
    GameObject fadeObject;

    [SerializeField]
    GameObject loadingIconObj;

    [SerializeField]
    GameObject loadingTextObj;

    Image fadeImg;
    string prevScene;
    string nextScene;
    Color fadeSpeed;
    bool isLoading;
    bool isLoadWaiting;
    System.Action onFinishLoadingFade;

    void Start()
    {
        fadeImg = this.fadeObject.GetComponent<Image>();
        // Black has zero RGB, so adding or subtracting this colour changes alpha only, by 0.1 each
        // frame: about ten frames from clear to opaque.
        fadeSpeed = Color.black;
        fadeSpeed.a = 0.1f;
    }

    public void LoadScene(string scene)
    {
        // A request made while a change is running is dropped, not queued.
        if (this.isLoading)
        {
            return;
        }

        // Before the second load this is null, since nextScene begins unset.
        this.prevScene = this.nextScene;
        this.nextScene = scene;
        this.isLoadWaiting = false;
        StartCoroutine("StartLoadScene");
    }

    IEnumerator StartLoadScene()
    {
        this.isLoading = true;

        this.loadingIconObj.SetActive(true);
        this.loadingTextObj.SetActive(true);

        this.fadeObject.SetActive(true);
        while (fadeImg.color.a < 1f)
        {
            fadeImg.color += fadeSpeed;
            yield return null;
        }

        Application.LoadLevelAsync(this.nextScene);
        // Only FinishLoading clears this flag, so the coroutine waits here until it is called.
        this.isLoadWaiting = true;

        //シーン移動が終わるまで待つ.
        while (this.isLoadWaiting)
        {
            yield return null;
        }

        //多少待つ.
        yield return new WaitForSeconds(0.2f);

        this.loadingIconObj.SetActive(false);
        this.loadingTextObj.SetActive(false);

        while (fadeImg.color.a > 0f)
        {
            fadeImg.color -= fadeSpeed;
            yield return null;
        }
        this.fadeObject.SetActive(false);

        if (this.onFinishLoadingFade != null)
        {
            this.onFinishLoadingFade();
            // Cleared after one run, so a later load does not call it again.
            this.onFinishLoadingFade = null;
        }
        this.isLoading = false;
    }

    public void FinishLoading(System.Action onFinishLoadingFade)
    {
        this.onFinishLoadingFade = onFinishLoadingFade;
        this.isLoadWaiting = false;
    }

    public void LoadPrevScene()
    {
        this.LoadScene(prevScene);
    }
}
