/*
 * Options dialog showing the app version and, when allowed, restore controls. It also has buttons
 * for terms, the store page, support mail and closing. OpenMailer builds a prefilled support mail
 * with device details and the user id. Restore presses go to the owner through onClickRestore.
 */
using UnityEngine;
using System;

public class OptionsDialog : Dialog {

	[SerializeField]
	private UnityEngine.UI.Button restoreButton;
	[SerializeField]
	private UnityEngine.UI.Text restoreDescriptionText;
	[SerializeField]
	private UnityEngine.UI.Text versionText;

	public Action onClickRestore;

	void Start() {
		
	}

	/// <summary>
	/// The version shown is AppDef.APP_VERSION, as in OpenMailer. Restore controls
	/// appear only when canRestore is true.
	/// </summary>
	public void Initialize(bool canRestore) {
		this.versionText.text = StringDef.GetString (StringDef.TextId.TEXT_VERSION) + ": " + AppDef.APP_VERSION;
		this.restoreButton.gameObject.SetActive (canRestore);
		this.restoreDescriptionText.gameObject.SetActive (canRestore);
	}


	public void OpenMailer() {
		string deviceModel = SystemInfo.deviceModel;
		string osSystem = SystemInfo.operatingSystem;
		string version = AppDef.APP_VERSION;
		string language = Application.systemLanguage.ToString ();

		// The current Unix time is added to the subject, so separate inquiries get different
		// subjects.
		long currentUnixTime = DateUtil.ToUnixTimeFromDateTime (System.DateTime.UtcNow);
		string title = "むしマスター！2 に関するお問い合わせ : " + currentUnixTime;

		// The body starts with blank lines for the user's message, then a fixed header line
		// followed by version, device, OS, language and the user id.
		string body = "\n\n---------以下の内容はそのまま送信ください---------\n\n";
		body += "Version  : " + version + "\n";
		body += "Device   : " + deviceModel + "\n";
		body += "OS       : " + osSystem + "\n";
		body += "Language : " + language + "\n";
		body += Singleton<GlobalGameData>.I.userId + "\n";

		// Both parts are percent-encoded so newlines, spaces and non-ASCII text survive inside the
		// mailto query string.
		body = System.Uri.EscapeDataString (body);
		title = System.Uri.EscapeDataString (title);

		Application.OpenURL ("mailto:support@mail.example" + "?subject=" + title + "&body=" + body);
	}

	public void OnClickCloseButton() {
		CloseDialog ();
	}

	public void OnClickTermsButton() {
		NetworkHost host = Singleton<NetworkManager>.I.GetHost (null);
		// The terms page is the network host's app host plus the terms path, opened in an in-app
		// webview.
		string url = host.appHost + AppDef.WEB_TERMS_PATH;
		CommonUIUtil.OpenWebviewDialog (url, this.transform, null);
	}

	public void OnClickTokusyoButton() {
		string url = AppDef.GetStoreUrl ();
		// Nothing opens when no store URL is returned.
		if (url == null) {
			return;
		}
		Application.OpenURL (url);
	}

	public void OnClickInquiryButton() {
		OpenMailer ();
	}

	public void OnClickRestoreButton() {
		if (onClickRestore != null) {
			onClickRestore ();
		}
	}
}
