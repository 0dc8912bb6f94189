/*
 * Dialog for entering a user name, with a link to the web terms; OK hands the typed name to
 * onClickOkButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UserNameRegisterDialog : Dialog {
    [SerializeField]
    private InputField userNameInputField;

    public System.Action<string> onClickOkButton; 

    private void Start() {
    }

    public void Initialize() {

    }

    public void OnClickTermsButton() {
        var networkHost = Singleton<NetworkManager>.I.GetHost(null);
        // The terms address is the app host plus a fixed path.
        string url = networkHost.appHost + AppDef.WEB_TERMS_PATH;
        CommonUIUtil.OpenWebviewDialog(url, this.transform, null);
    }

    public void OnClickOkButton() {
        string userName = userNameInputField.text;
        // An empty field shows an error dialog and stops there. The text is passed on as typed, so
        // a name of only spaces is not rejected.
        if (string.IsNullOrEmpty(userName)) {
            CommonUIUtil.OpenCommonDialog(StringDef.GetString(StringDef.TextId.ERROR_INPUT_NAME), this.transform, delegate {
            });
            return;
        }

        if (onClickOkButton != null) {
            onClickOkButton(userName);
        }
    }
}
