/*
 * One row of the gacha list: it shows a banner and an obtained/total count for one GachaModel. It
 * turns the product, movie and ticket state into which buttons are shown and usable. Initialize
 * fills the row with no product and no ad, and the owning dialog calls UpdateButtonEnabled again
 * whenever that state changes. Each button handler passes this row's model to the matching
 * callback, if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// 捕獲チャンスのアイテムクラス.
/// </summary>
public class GachaListItem : MonoBehaviour {


    //=========================================================================
    // Serializeフィールド
    //=========================================================================
    [SerializeField]
    private Image bannerImage;
	[SerializeField]
	private Button movieButton;
	[SerializeField]
	private Text movieButtonText;
	[SerializeField]
	private Button purchaseButton;
	[SerializeField]
	private Text purchasePriceText;
	[SerializeField]
	private Button ticketButton;
	[SerializeField]
	private Text ticketNumText;
	[SerializeField]
	private Text itemCountText;

	// Public Fields
	// =============================================================================
	public GachaModel											gachaModel;

	// Private Field
	// =============================================================================
	private Product												gachaProduct;
	/// <summary>
	/// True only when movies are allowed and an ad is loaded.
	/// </summary>
	private bool												canUseMovie;
	private int													ticketNum;

	// Public Field
	// =============================================================================
	// Callback
	public System.Action<GachaModel>							onClickMovieButton;
	public System.Action<GachaModel>							onClickTicketButton;
	public System.Action<GachaModel>							onClickPurchaseButton;

	void Start () {
    }

	public void Initialize(GachaModel gachaModel, int ticketNum) {
		this.gachaModel = gachaModel;
		bannerImage.sprite = GachaUtil.GetGachaBannerSprite(gachaModel.id);
		SetItemCount(gachaModel.itemCount, gachaModel.getCount);
		// Null and false keep purchase and movie unusable until the dialog sends real values.
		UpdateButtonEnabled(null, false, false, ticketNum);
	}

	public void SetItemCount(int itemCount, int getCount) {
		// The obtained count comes first; getCount 3 and itemCount 10 give "3 / 10".
		itemCountText.text = string.Format("{0:D} / {1:D}", getCount, itemCount);
	}

	public void UpdateButtonEnabled(UnityEngine.Purchasing.Product gachaProduct, bool allowUseMovie, bool adLoaded, int ticketNum) {
		this.gachaProduct = gachaProduct;
		canUseMovie = (allowUseMovie && adLoaded) ? true : false;
		this.ticketNum = ticketNum;
		// Before the tutorial is complete, movie is disabled and purchase hidden, while the ticket
		// button is made usable but its active state is left unchanged.
		if (!TutorialUtil.IsCompleteTutorial()) {
			movieButton.interactable = false;
			purchaseButton.gameObject.SetActive(false);
			ticketButton.interactable = true;
			ticketNumText.text = this.ticketNum + StringDef.GetString(StringDef.TextId.TEXT_TICKET_UNIT);
		} else {
			movieButton.interactable = canUseMovie;
			// Allowed but not yet loaded shows the loading title; disallowed shows the normal
			// title on a disabled button.
			if (allowUseMovie && !adLoaded) {
				movieButtonText.text = StringDef.GetString(StringDef.TextId.MOVIE_YET_LOAD_TITLE);
			} else {
				movieButtonText.text = StringDef.GetString(StringDef.TextId.MOVIE_NORMAL_TITLE);
			}
			// Any ticket hides purchase and shows the ticket button; at zero or below, purchase
			// takes its place.
			if (0 < this.ticketNum) {
				purchaseButton.gameObject.SetActive(false);
				ticketButton.gameObject.SetActive(true);
				ticketNumText.text = this.ticketNum + StringDef.GetString(StringDef.TextId.TEXT_TICKET_UNIT);
			} else {
				purchaseButton.gameObject.SetActive(true);
				ticketButton.gameObject.SetActive(false);
				// With no store product, the button is shown but disabled, with a dash as the
				// price.
				if (this.gachaProduct != null) {
					purchaseButton.interactable = true;
					purchasePriceText.text = this.gachaProduct.metadata.localizedPriceString;
				} else {
					purchaseButton.interactable = false;
					purchasePriceText.text = "-";
				}
			}
		}
	}

	public void OnClickMovieButton() {
		if (onClickMovieButton != null) {
			onClickMovieButton(gachaModel);
		}
	}

	public void OnClickTicketButton() {
		if (onClickTicketButton != null) {
			onClickTicketButton(gachaModel);
		}
	}

	public void OnClickPurchaseButton() {
		if (onClickPurchaseButton != null) {
			onClickPurchaseButton(gachaModel);
		}
	}

}
