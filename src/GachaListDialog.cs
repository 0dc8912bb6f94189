/*
 * Shows a scrollable list of gachas, one GachaListItem prefab per model, and sends each item's
 * movie, ticket and purchase clicks on to this dialog's public callbacks. Initialize stores the
 * models, the movie permission and the ticket count. It then builds the items, sets up the
 * rewarded-video ad when movies are allowed, and schedules the tutorial. The product,
 * allowUseMovie, adLoaded and ticketNum are pushed to every item through
 * UpdateListItemButtonEnabled. The static AdstirVideoReward callbacks drive adLoaded, and a movie
 * gacha is reported to onClickGachaMovieButton only when the ad closes, using the model remembered
 * when it was shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GachaListDialog : Dialog {


	//=========================================================================
	// Serializeフィールド
	//=========================================================================
	[SerializeField]
	private GameObject contentObj;

	// Private Field
	// =============================================================================
	private List<GachaListItem>									gachaListItems = new List<GachaListItem>();
	/// <summary>
	/// Models passed to Initialize; CreateGachaListItems builds one item per entry, in this order.
	/// </summary>
	private List<GachaModel>									gachaModels;
	private bool												allowUseMovie;
	private int													ticketNum;
	// Ad
	private UnityEngine.Purchasing.Product						gachaProduct;
	/// <summary>
	/// Model whose movie button started the ad now showing; OnCloseAdstirVideoReward passes it on,
	/// and it keeps its last value between ads.
	/// </summary>
	private GachaModel											targetGachaModel;
	private AdstirVideoReward									videoReward;
	/// <summary>
	/// True from a successful load until the next fail, complete, cancel or close; items enable the
	/// movie button only when this and allowUseMovie are both true.
	/// </summary>
	private bool												adLoaded;
	private bool												isPause;

	// Public Field
	// =============================================================================
	// Callback
	public System.Action<GachaModel>							onClickGachaMovieButton;
	public System.Action<GachaModel>							onClickGachaTicketButton;
	public System.Action<GachaModel>							onClickGachaPurchaseButton;

	// Override MonoBehaviour
	public void OnApplicationPause() {
		Debug.Log("AndroidPause.");
		// Update sees this flag on its next frame and sends the matching resume notice.
		isPause = true;
		AdstirVideoReward.AndroidPause();
	}

	public void Update() {
		// The flag is cleared before notifying, so AndroidResume is sent once per pause.
		if (isPause) {
			Debug.Log("AndroidResume.");
			isPause = false;
			AdstirVideoReward.AndroidResume();
		}
	}

	//=========================================================================
	// UnityEvents
	//=========================================================================
	/// <summary>
	/// ガチャリストダイアログの初期化
	/// </summary>
	/// <param name="gachaModels">Gacha models.</param>
	/// <param name="allowUseMovie">Allow use movie.</param>
	/// <param name="ticketNum">Ticket num.</param>
	public void Initialize(List<GachaModel> gachaModels, bool allowUseMovie, int ticketNum) {
		this.gachaModels = gachaModels;
		this.allowUseMovie = allowUseMovie;
		this.ticketNum = ticketNum;
		// The items must exist before InitializeAdstir, because loading the ad calls
		// UpdateListItemButtonEnabled, which walks gachaListItems.
		CreateGachaListItems();
		InitializeAdstir();
		// Delayed by half a second so the balloon opens after the list has been built.
		CommonUIUtil.InvokeAction(this, ShowTutorial, 0.5f);
	}

	private void ShowTutorial() {
		int tutorialSatus = UserPrefsManager.GetTutorialStatus();
		// Explains the gacha only while the saved status is below GACHA_FINISHED; the close
		// callback is empty, so the status is not advanced here.
		if (tutorialSatus < (int)TutorialUtil.TUTORIAL_STATUS.GACHA_FINISHED) {
			// チュートリアル
			List<StorySceneModel> storySceneModels = TutorialUtil.GetTutorialStoryScenes(TutorialUtil.TUTORIAL_STORY_ID.GACHA_EXPLANATION);
			CommonUIUtil.OpenStoryBaloonDialog(storySceneModels, transform, () => {

			});
		}
	}

	//=========================================================================
	// Privateメソッド
	//=========================================================================
	private void CreateGachaListItems() {
		// Contentのサイズを調整する
		RectTransform contentRectTransform = contentObj.GetComponent<RectTransform>();
		// Resets the content to a fixed starting offset before the items are added under it.
		contentRectTransform.localPosition = new Vector3(0, -800f, 0);

		int index = 0;
		foreach (GachaModel gachaModel in gachaModels) {
			GachaListItem gachaListItem = CreateGachaListItem(index, gachaModel);
			gachaListItems.Add(gachaListItem);
			index++;
		}
	}

	private GachaListItem CreateGachaListItem(int index, GachaModel gachaModel) {
		// Each item is created as a child of contentObj, in the order of gachaModels.
		GachaListItem gachaListItem = ObjectUtil.CreateObjectFromPath<GachaListItem>("Prefabs/Home/GachaListItem", contentObj.transform);
		// The item starts with no product and no ad, so movie and purchase stay unusable until the
		// dialog pushes the real state.
		gachaListItem.Initialize(gachaModel, ticketNum);
		gachaListItem.onClickMovieButton = ((GachaModel model) => {
			// A click while no ad is loaded does nothing; the model is kept so the close callback
			// can report which gacha the video was for.
			if (adLoaded) {
				AdstirVideoReward.Show(3);
				targetGachaModel = model;
			}
		});
		// Ticket clicks are forwarded at once, if a callback is set.
		gachaListItem.onClickTicketButton = ((GachaModel model) => {
			if (onClickGachaTicketButton != null) {
				onClickGachaTicketButton(model);
			}
		});
		gachaListItem.onClickPurchaseButton = ((GachaModel model) => {
			if (onClickGachaPurchaseButton != null) {
				onClickGachaPurchaseButton(gachaModel);
			}
		});
		return gachaListItem;
	}

	/// <summary>
	/// Call after the movie permission or the ticket count changes; the product and the ad state
	/// are kept as they are.
	/// </summary>
	public void UpdateButtonEnabledStatus(bool allowUseMovie, int ticketNum) {
		this.allowUseMovie = allowUseMovie;
		this.ticketNum = ticketNum;
		UpdateListItemButtonEnabled();
	}

	public void UpdateListItemButtonEnabled() {
		foreach (GachaListItem gachaListItem in gachaListItems) {
			gachaListItem.UpdateButtonEnabled(gachaProduct, allowUseMovie, adLoaded, ticketNum);
		}
	}

	/// <summary>
	/// Updates only the first item whose model id matches; an unknown id changes nothing.
	/// </summary>
	public void SetItemCount(int gachaId, int itemCount, int getCount) {
		foreach (GachaListItem gachaListItem in gachaListItems) {
			if (gachaId == gachaListItem.gachaModel.id) {
				gachaListItem.SetItemCount(itemCount, getCount);
				break;
			}
		}
	}
	
	//=========================================================================
	// UI操作時に呼ばれるメソッド
	//=========================================================================
	/// <summary>
	/// 特商法ボタンが押されたときに呼ばれるメソッド
	/// </summary>
	public void OnClickTokusyoButton() {
		// Webダイアログを出す
		NetworkHost host = Singleton<NetworkManager>.I.GetHost(null);
		// The legal page path is joined to the host that NetworkManager returns for a null
		// argument.
		string url = host.appHost + AppDef.WEB_TOKUSYO_PATH;
		CommonUIUtil.OpenWebviewDialog(url, transform, null);
	}

	/// <summary>
	/// 閉じるボタンが押されたときに呼ばれるメソッド.
	/// </summary>
	public void OnClickCloseButton() {
		CloseDialog();
	}

	public void SetGachaProduct() {
		// Until this runs, items with no tickets show a disabled purchase button with a dash as
		// the price.
		gachaProduct = Singleton<GlobalGameData>.I.gachaProduct;
		UpdateListItemButtonEnabled();
	}

	/// <summary>
	/// Returns the model of the first item with that id, or null when none matches.
	/// </summary>
	public GachaModel FindGachaByGachaId(int gachaId) {
		foreach (GachaListItem gachaListItem in gachaListItems) {
			if (gachaListItem.gachaModel.id == gachaId) {
				return gachaListItem.gachaModel;
			}
		}
		return null;
	}
	
	//=========================================================================
	// 動画広告
	//=========================================================================
	// アドスターの設定をします。
	private void InitializeAdstir() {
		// With movies disallowed, no handlers are set and adLoaded stays false, so movie buttons
		// stay disabled.
		if (allowUseMovie) {
			// Registers spot 3, the same number that Load and Show use below.
			AdstirVideoReward.Init("YOUR_ADSTIR_MEDIA_ID", 
			                       new int[]{3});
			
			// Instance methods are hooked to static delegates, so only the most recently
			// initialized dialog receives them.
			AdstirVideoReward.OnLoad = OnLoadAdstirVideoReward;
			AdstirVideoReward.OnFailToLoad = OnFailToLoadAdstirVideoReward;
			AdstirVideoReward.OnComplete = OnCompleteAdstirVideoReward;
			AdstirVideoReward.OnCancel = OnCancelAdstirVideoReward;
			AdstirVideoReward.OnClose = OnCloseAdstirVideoReward;
			
			LoadAdstirVideoReward();
		}
	}

	// The ad callbacks are static, so they are released with the dialog.
	void OnDestroy() {
		AdstirVideoReward.OnLoad = null;
		AdstirVideoReward.OnFailToLoad = null;
		AdstirVideoReward.OnComplete = null;
		AdstirVideoReward.OnCancel = null;
		AdstirVideoReward.OnClose = null;
	}

	private void LoadAdstirVideoReward() {
		// Loading is skipped while an ad is already loaded; the refresh shows the not-yet-loaded
		// title on movie buttons until OnLoad fires.
		if (!adLoaded) {
			AdstirVideoReward.Load(3);
			UpdateListItemButtonEnabled();
		}
	}

	// 動画広告ロード成功時
	public void OnLoadAdstirVideoReward(int spot) 
	{
		Debug.Log("Loaded.");
		// Movie buttons become usable only after this callback.
		adLoaded = true;
		UpdateListItemButtonEnabled();
	}
	
	// 動画広告ロード失敗時
	public void OnFailToLoadAdstirVideoReward(int spot) 
	{
		Debug.Log("Failed to load.");
		// Marks the ad unavailable; a new load starts only after a cancel or a close.
		adLoaded = false;
	}
	
	// 動画広告再生完了時
	public void OnCompleteAdstirVideoReward(int spot) 
	{
		Debug.Log("Rewarded");
		// The movie gacha itself is reported in OnCloseAdstirVideoReward, not here.
		adLoaded = false;
	}
	
	// 動画広告中断時
	public void OnCancelAdstirVideoReward(int spot)
	{
		Debug.Log("Canceled.");
		adLoaded = false;
		// Requests the next ad so the movie buttons can be used again.
		LoadAdstirVideoReward();
	}
	
	// 動画広告クローズ時
	public void OnCloseAdstirVideoReward(int spot) 
	{
		Debug.Log("Interstitial Closed.");
		adLoaded = false;
		LoadAdstirVideoReward();

		// 動画ガチャボタンが押された時に呼ばれるメソッドを呼ぶ
		if (onClickGachaMovieButton != null) {
			// Reports the gacha remembered when Show was called; this method does so on every
			// close, whether or not OnComplete ran first.
			onClickGachaMovieButton(targetGachaModel);
		}
	}
}
