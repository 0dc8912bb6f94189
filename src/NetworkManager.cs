/*
 * Sends each API call as a JSON POST to the app host from a coroutine and hands back a reply
 * model. Request serializes the parameter, or sends "{}" when there is none. RequestCoroutine then
 * adds the stored user token as a header and checks the WWW once per frame until it finishes or
 * the timeout passes. Finally it fills the model from the reply text or gives it an error code. A
 * token header found in a successful reply is kept in m_TokenTemp.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Sends every API request to the app server and hands the reply model to the caller. The callback
/// always comes, a frame or more later, with a model that is never null: a failed or timed-out
/// request gives a retryable error code.
/// </summary>
public class NetworkManager : Singleton<NetworkManager>
{
    // 登録時にサーバーから返されたトークン (IntroductionRoot saves it after register)
    public string m_TokenTemp;

    public NetworkHost GetHost(string key)
    {
        // A null key falls back to AppDef.HOST_KEY, so RequestCoroutine's GetHost(null) sends
        // every request to the default host.
        return NetworkDef.CreateNetworkHost(key ?? AppDef.HOST_KEY);
    }

    //パラメータなしのリクエスト
    public void Request<TModel>(string url, Action<TModel> onComplete) where TModel : BaseApiModel, new()
    {
        StartCoroutine(RequestCoroutine<TModel>(url, "{}", onComplete));
    }

    //パラメータ付きのリクエスト
    public void Request<TParam, TModel>(string url, TParam param, Action<TModel> onComplete) where TModel : BaseApiModel, new()
    {
        string json = (param == null) ? "{}" : JsonUtility.ToJson(param);
        StartCoroutine(RequestCoroutine<TModel>(url, json, onComplete));
    }

    private IEnumerator RequestCoroutine<TModel>(string url, string json, Action<TModel> onComplete) where TModel : BaseApiModel, new()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        string token = UserPrefsManager.GetUserToken();
        if (!string.IsNullOrEmpty(token))
        {
            headers[NetworkDef.TOKENKEY] = token;
        }

        WWWInfo wwwInfo = new WWWInfo(new WWW(GetHost(null).appHost + url, Encoding.UTF8.GetBytes(json), headers), false, false);
        float elapsed = 0f;
        // The yield comes before the first check, so even a reply that is ready at once reaches
        // the caller a frame later; elapsed adds up scaled game time from Time.deltaTime.
        do
        {
            yield return null;
            elapsed += Time.deltaTime;
        } while (!wwwInfo.www.isDone && elapsed < NetworkDef.APP_REQUEST_TIMEOUT_INTERVAL);

        TModel model = new TModel();
        // A request still running when the timeout passes is handled like one that failed, and
        // both get NETWORK_ERROR.
        if (!wwwInfo.www.isDone || !string.IsNullOrEmpty(wwwInfo.www.error))
        {
            // 通信失敗・タイムアウト
            Debug.Log("[Network] " + url + " failed: " + (wwwInfo.www.isDone ? wwwInfo.www.error : "timeout"));
            SetError(model, NetworkErrorCode.ErrorCode.NETWORK_ERROR);
        }
        else
        {
            foreach (KeyValuePair<string, string> header in wwwInfo.www.responseHeaders)
            {
                // HTTP header names are case-insensitive, so the token is matched without regard
                // to case.
                if (string.Equals(header.Key, NetworkDef.TOKENKEY, StringComparison.OrdinalIgnoreCase))
                {
                    m_TokenTemp = header.Value;
                }
            }
            try
            {
                JsonUtility.FromJsonOverwrite(wwwInfo.www.text, model);
            }
            catch (Exception e)
            {
                // 返答が読めない
                Debug.Log("[Network] " + url + " unreadable reply: " + e.Message);
                // A failed parse can leave the model partly filled, so a fresh model replaces it
                // before the error is set.
                model = new TModel();
                SetError(model, NetworkErrorCode.ErrorCode.NETWORK_INVALID_RESPONSE);
            }
            // A reply with no error object gets an empty one, so callers can read model.error
            // without checking for null.
            if (model.error == null)
            {
                model.error = new BaseApiModel.ErrorResponse();
            }
        }
        wwwInfo.www.Dispose();

        if (onComplete != null)
        {
            onComplete(model);
        }
    }

    private void SetError(BaseApiModel model, NetworkErrorCode.ErrorCode code)
    {
        model.error.ErrorCode = code;
        model.error.errorString = StringDef.GetString(StringDef.TextId.ERROR_NETWORK_COMMON);
    }
}
