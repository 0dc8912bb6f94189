/*
 * Static helpers for scene changes, dialogs and delayed calls. Each dialog opener creates its
 * prefab under the given transform, assigns any callback it was given, initializes the dialog and
 * starts its open animation. The callbacks fire later from the dialog's own button or close
 * handling. ChangeScene finds the SceneManager component under CommonObjects by path, so that
 * object must exist in the running scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// 共通UIユーティルクラス
public class CommonUIUtil
{
  // シーン遷移
    public static void ChangeScene(string sceneName)
    {
        SceneManager sceneManager = GameObject.Find("CommonObjects/SceneManager").GetComponent<SceneManager>();
        sceneManager.LoadScene(sceneName);
    }

    // 共通ダイアログを開く
    public static void OpenCommonDialog(string message, Transform transform, Action onComplete = null)
    {
        // フロントにダイアログモーダルウィンドウを作る
        CommonDialog commonDialog = ObjectUtil.CreateObjectFromPath<CommonDialog>("Prefabs/Common/CommonDialog", transform);

        // Only a non-null callback is assigned, so passing none leaves onClickOk as the prefab has
        // it.
        if (onComplete != null)
        {
            commonDialog.onClickOk = onComplete;
        }

        // Initialize
        commonDialog.Initialize(message);

        // 開く
        commonDialog.OpenDialog();
    }

    // 確認ボタンつき共通ダイアログを開く
    public static void OpenConfirmDialog(string message, Transform transform, Action onClickYes = null, Action onClickNo = null)
    {
        // フロントにダイアログモーダルウィンドウを作る
        ConfirmDialog confirmDialog = ObjectUtil.CreateObjectFromPath<ConfirmDialog>("Prefabs/Common/ConfirmDialog", transform);

        if (onClickYes != null)
        {
            confirmDialog.onClickYes = onClickYes;
        }

        if (onClickNo != null)
        {
            confirmDialog.onClickNo = onClickNo;
        }

        // Initialize
        confirmDialog.Initialize(message);

        // 開く
        confirmDialog.OpenDialog();
    }

    // ストーリーダイアログを開く
    public static void OpenStoryBaloonDialog(List<StorySceneModel> storyScenes, Transform transform, Action onComplete = null)
    {
        // フロントにダイアログモーダルウィンドウを作る
        StoryBaloonDialog storyBaloonDialog = ObjectUtil.CreateObjectFromPath<StoryBaloonDialog>("Prefabs/Common/StoryBaloonDialog", transform);

        if (onComplete != null)
        {
            storyBaloonDialog.onFinishedStory = onComplete;
        }

        // Initialize
        storyBaloonDialog.Initialize(storyScenes);

        // 開く
        storyBaloonDialog.OpenDialog();
    }

    // Webviewダイアログを開く
    public static void OpenWebviewDialog(string url, Transform transform, Action onComplete = null)
    {
        // フロントにWebViewダイアログモーダルウィンドウを作る
        WebViewDialog webViewDialog = ObjectUtil.CreateObjectFromPath<WebViewDialog>("Prefabs/Common/WebViewDialog", transform);
        webViewDialog.Initialize(url);

        // 開く
        webViewDialog.OpenDialog();

        // This is assigned after OpenDialog and still takes effect, because onClickClose is read
        // only when the close animation finishes.
        if (onComplete != null)
        {
            webViewDialog.onClickClose = onComplete;
        }
    }

    // 遅延メソッド呼び出し
    public static void InvokeAction(MonoBehaviour monoBehaviour, Action action, float time)
    {
        // Only the delegate's method name is used: Unity's Invoke calls a method of that name on
        // monoBehaviour after the given number of seconds, so the action must name a method of
        // that component.
        monoBehaviour.Invoke(action.Method.Name, time);
    }
};
