// Jobs: the gacha list and its ticket, movie and paid draws, stamina recovery, left-over
// purchases, with the billing stand-in declining unless a test approves.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class GachaPurchaseTests
{
	/// <summary>
	/// These are the product ids of the egg gacha and the stamina recovery, matched against server
	/// receipts by Receipts below.
	/// </summary>
	const string Gacha = "insect2.gacha.egg", Stamina = "insect2.stamina.recover";
	static readonly string IapFailed = StringDef.GetString(StringDef.TextId.MESSAGE_IAP_FAILED);

	/// <summary>A registered player entering Home (news already read, so the store starts at once).</summary>
	static GameServer.PlayerState Home(int tutorialStatus = 999, Action<GameServer.PlayerState> setup = null)
	{
		GameServer.PlayerState p = Play.NewPlayer(tutorialStatus);
		UserPrefsManager.SaveNoticeVersion(Play.Server.Seed.noticeVersion);
		// Setup runs under the server lock and before Play.Boot, so the game starts from the
		// changed player state.
		if (setup != null) lock (Play.Server.Lock) setup(p);
		Play.Boot("Home");
		Play.Stories();
		return p;
	}

	static void OpenGachaList() { Play.Send("homeField", "OnClickGachaButton"); Play.Wait(1f); }
	/// <summary>
	/// Waits until the result dialog's OK button is active, the point at which a draw is taken as
	/// finished.
	/// </summary>
	static void Result() { Play.Until(() => Play.Active("GachaResultDialog/okButton"), "the draw's result"); }
	static void EmptyTickets(GameServer.PlayerState p) { p.Tickets = 0; }
	/// <summary>
	/// Sets stamina to 2 with its last use stamped now. Adding five gives the 7 that the recovery
	/// tests expect, which the gauge shows as MAX+2.
	/// </summary>
	static void LowStamina(GameServer.PlayerState p) { p.User.stamina = 2; p.User.staminaLastUsed = DateTimeOffset.Now.ToUnixTimeSeconds(); }
	/// <summary>
	/// Counts only the receipts marked delivered for that product, reading them under the server
	/// lock.
	/// </summary>
	static int Receipts(GameServer.PlayerState p, string id) { lock (Play.Server.Lock) return p.Receipts.Count(r => r.ProductId == id && r.Delivered); }

	[Fact]
	public void GachaListShowsBannerCountsTicketsMovieAndTheLegalNotice()
	{
		Home();
		OpenGachaList();
		Assert.Equal("Textures/Gacha/bnr_1", Play.Get<Image>("GachaListItem/bannerImage").sprite.name);
		Assert.Equal("3 / 5", Play.Text("GachaListItem/itemCountText"));
		Assert.Equal("1枚", Play.Text("GachaListItem/ticketNumText"));
		Assert.True(Play.Active("GachaListItem/ticketButton") && !Play.Active("GachaListItem/purchaseButton"));
		Assert.True(Play.Get<Button>("GachaListItem/movieButton").interactable);
		Assert.Equal("1日1回\n動画でGet", Play.Text("GachaListItem/movieButtonText"));
		// With the default tutorial status, no story balloon opens on the list, unlike the status
		// 60 test below.
		Assert.Null(Play.Find("GachaListDialog/StoryBaloonDialog"));
		Play.Send("GachaListDialog", "OnClickTokusyoButton");
		Assert.StartsWith("https://insect2.example/web/options/tokusyo?", Play.Get<WebViewObject>("WebViewObject").url);
		Play.NoExceptions();
	}

	[Fact]
	public void TicketDrawInTheTutorialShowsTheNewInsectSetsStatus70AndOkLeadsToTheNameDialog()
	{
		// Clearing the dictionary makes whatever the ticket draws count as new, which the
		// NewInsectEffect check below depends on.
		var p = Home(60, x => x.Dictionary.Clear());
		OpenGachaList();
		Assert.Contains("新しい虫の卵", Play.Text("GachaListDialog/StoryBaloonDialog/messageText"));
		Play.Stories();
		Play.Send("GachaListItem", "OnClickTicketButton");
		Result();
		UserInsectModel drawn;
		// The drawn insect is the last one added, and the single ticket has been spent.
		lock (Play.Server.Lock) { drawn = p.Insects.Last(); Assert.Equal(0, p.Tickets); }
		Assert.Equal(InsectUtil.GetElementString(drawn.insect.element) + "の卵", Play.Text("GachaResultDialog/nameText"));
		Assert.Equal("Textures/Element/ic_element_" + drawn.insect.element, Play.Get<Image>("GachaResultDialog/elmentIconImage").sprite.name);
		Assert.Equal(drawn.sex == 1 ? "♂" : "♀", Play.Text("GachaResultDialog/sexText"));
		Assert.Equal(InsectUtil.GetSizeString(drawn.sizeType), Play.Text("GachaResultDialog/sizeText"));
		Assert.True(Play.Active("NewInsectEffect/newImage"));
		Assert.Equal("0枚", Play.Text("GachaListItem/ticketNumText"));
		Assert.Equal("1 / 5", Play.Text("GachaListItem/itemCountText"));
		// The draw made during tutorial status 60 moves the status to 70.
		Assert.Equal(70, UserPrefsManager.GetTutorialStatus());

		Play.Send("GachaResultDialog", "OnClickOKButton");
		Play.Stories();
		Play.Wait(1f);
		Assert.Null(Play.Find("GachaListDialog"));
		Assert.True(Play.Active("UserNameRegisterDialog/userNameInputField"));
		Play.NoExceptions();
	}

	[Fact]
	public void MovieDrawShowsTheAdThenDrawsOncePerDay()
	{
		var p = Home();
		OpenGachaList();
		// A video the player cancels is followed by a new one, so the button comes back.
		AdstirVideoReward.OnCancel(3);
		Play.Wait(0.5f);
		Assert.True(Play.Get<Button>("GachaListItem/movieButton").interactable);
		int shown = AdstirVideoReward.Shown;
		Play.Send("GachaListItem", "OnClickMovieButton");
		Result();
		Assert.Equal(shown + 1, AdstirVideoReward.Shown);
		// A movie draw adds a fourth insect to the three a new player has, keeps the ticket count
		// at 1 and records the day's use, which then disables the button.
		lock (Play.Server.Lock) { Assert.Equal(4, p.Insects.Count); Assert.Equal(1, p.Tickets); Assert.NotNull(p.MovieUsedDate); }
		Assert.False(Play.Get<Button>("GachaListItem/movieButton").interactable);
		Play.NoExceptions();
	}

	[Fact]
	public void PaidDrawIsDeclinedByTheStoreAndWithApprovalSavesTheReceiptDrawsAndConfirms()
	{
		// With no tickets, the purchase button is the one offered.
		var p = Home(setup: EmptyTickets);
		OpenGachaList();
		Assert.True(Play.Get<Button>("GachaListItem/purchaseButton").interactable);
		Assert.Equal(StandInStore.Price, Play.Text("GachaListItem/purchasePriceText"));
		Play.Send("GachaListItem", "OnClickPurchaseButton");
		Assert.Equal(IapFailed, Play.Text("CommonDialog/messageText"));
		Play.Send("CommonDialog", "OnClickOkButton");
		lock (Play.Server.Lock) Assert.Empty(p.Receipts);
		// The declined purchase leaves no receipt but still saves gacha 1 as the target, which a
		// completed purchase clears back to 0.
		Assert.Equal(1, UserPrefsManager.GetTargetGachaId());

		StandInStore.Current.Approve();
		Play.Send("GachaListItem", "OnClickPurchaseButton");
		Result();
		Assert.Equal(1, Receipts(p, Gacha));
		lock (Play.Server.Lock) Assert.Equal(4, p.Insects.Count);
		Assert.Single(StandInStore.Current.Confirmed);
		Assert.Equal(0, UserPrefsManager.GetTargetGachaId());
		// A purchase made outside the tutorial leaves status 999 as it was.
		Assert.Equal(999, UserPrefsManager.GetTutorialStatus());
		Play.NoExceptions();
	}

	[Fact]
	public void StaminaRecoveryIsDeclinedByTheStoreAndWithApprovalAddsFiveAndRefreshesTheGauge()
	{
		var p = Home(setup: LowStamina);
		Assert.True(Play.Get<Button>("homeStaminaInfoView/recoverButton").interactable);
		Play.Send("homeStaminaInfoView", "OnClickRecoverButton");
		Assert.Equal("¥120 でスタミナを +5 しますか？", Play.Text("ConfirmDialog/messageText"));
		Play.Send("ConfirmDialog", "OnClickYesButton");
		Assert.Equal(IapFailed, Play.Text("CommonDialog/messageText"));
		Play.Send("CommonDialog", "OnClickOkButton");

		StandInStore.Current.Approve();
		Play.Send("homeStaminaInfoView", "OnClickRecoverButton");
		Play.Send("ConfirmDialog", "OnClickYesButton");
		// After approval, the test waits for the message dialog to appear instead of reading it at
		// once.
		Play.Until(() => Play.Find("CommonDialog") != null, "the recovery message");
		Assert.Equal("スタミナを +5 しました。", Play.Text("CommonDialog/messageText"));
		// 2 + 5 gives stamina 7, which the gauge shows as MAX+2, together with one delivered
		// stamina receipt.
		Assert.Equal("MAX+2", Play.Text("homeStaminaInfoView/staminaInfoText"));
		lock (Play.Server.Lock) Assert.Equal(7, p.User.stamina);
		Assert.Equal(1, Receipts(p, Stamina));
		Assert.Single(StandInStore.Current.Confirmed);
		Play.NoExceptions();
	}

	[Fact]
	public void LeftOverGachaPurchaseOpensTheListAndIsDeliveredToTheSavedGacha()
	{
		var p = Home();
		// The target gacha is saved before the left-over purchase arrives, so the purchase can go
		// to gacha 1 once OK is pressed.
		UserPrefsManager.SaveTargetGachaId(1);
		StandInStore.Current.DeliverUnfinished(Gacha);
		Play.Wait(2f);
		Assert.NotNull(Play.Find("GachaListDialog"));
		Assert.Equal(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_REMAIN_PRODUCT), Play.Text("CommonDialog/messageText"));
		Play.Send("CommonDialog", "OnClickOkButton");
		Result();
		Assert.Equal(1, Receipts(p, Gacha));
		Assert.Single(StandInStore.Current.Confirmed);
		Assert.Equal(0, UserPrefsManager.GetTargetGachaId());
		Play.NoExceptions();
	}

	// ---- the rules the jobs rest on ------------------------------------------------------

	[Fact]
	public void GachaListItemChoosesItsButtonsByTutorialTicketsProductAndAd()
	{
		Home();
		Product product = Singleton<GlobalGameData>.I.gachaProduct;
		Assert.NotNull(product);
		// The row is made at the scene root, so its parts are found as row/..., and it tests the
		// button rules without a list dialog.
		var row = new GameObject("row").AddComponent<GachaListItem>();
		row.Initialize(new GachaModel { id = 1, itemCount = 5, getCount = 2 }, 0);
		Func<string, bool> on = name => Play.Get<Button>("row/" + name).interactable;

		// The arguments are a product, two flags and a ticket count. With 2 tickets, the ticket
		// button replaces purchase and the movie button is on.
		row.UpdateButtonEnabled(product, true, true, 2);
		Assert.True(Play.Active("row/ticketButton") && !Play.Active("row/purchaseButton") && on("movieButton"));
		Assert.Equal("2枚", Play.Text("row/ticketNumText"));

		// With 0 tickets, purchase is offered at the store price, and the movie button is off and
		// shows the not-yet-loaded title.
		row.UpdateButtonEnabled(product, true, false, 0);
		Assert.True(!Play.Active("row/ticketButton") && on("purchaseButton") && !on("movieButton"));
		Assert.Equal(StandInStore.Price, Play.Text("row/purchasePriceText"));
		Assert.Equal(StringDef.GetString(StringDef.TextId.MOVIE_YET_LOAD_TITLE), Play.Text("row/movieButtonText"));

		// Without a product, purchase is disabled and the price shows a dash. With both flags
		// false, the movie title is the normal one.
		row.UpdateButtonEnabled(null, false, false, 0);
		Assert.False(on("purchaseButton"));
		Assert.Equal("-", Play.Text("row/purchasePriceText"));
		Assert.Equal(StringDef.GetString(StringDef.TextId.MOVIE_NORMAL_TITLE), Play.Text("row/movieButtonText"));

		UserPrefsManager.SaveTutorialStatus(60);
		// At tutorial status 60, the ticket button is on even with 0 tickets, purchase is hidden,
		// and the movie button is off although its flag is true.
		row.UpdateButtonEnabled(product, true, true, 0);
		Assert.True(on("ticketButton") && !Play.Active("row/purchaseButton") && !on("movieButton"));
	}

	[Fact]
	public void AReceiptAlreadyDeliveredIsConfirmedWithoutASecondDraw()
	{
		// The store's next transaction id is already on the server, delivered (a purchase sent twice).
		var p = Home(setup: x => { EmptyTickets(x); x.Receipts.Add(new GameServer.Receipt { ProductId = Gacha, TransactionId = "standin-1", Delivered = true }); });
		OpenGachaList();
		StandInStore.Current.Approve();
		Play.Send("GachaListItem", "OnClickPurchaseButton");
		Play.Wait(2f);
		Assert.Null(Play.Find("GachaResultDialog"));
		// There is no result dialog, still three insects and one receipt. The repeated receipt is
		// only confirmed to the store, and the target gacha is cleared.
		lock (Play.Server.Lock) { Assert.Equal(3, p.Insects.Count); Assert.Single(p.Receipts); }
		Assert.Single(StandInStore.Current.Confirmed);
		Assert.Equal(0, UserPrefsManager.GetTargetGachaId());
		Play.NoExceptions();
	}

	[Fact]
	public void LeftOverPurchasesNeedAKnownGachaAndRecoverStaminaAtOnce()
	{
		// Without a saved gacha the player is asked to choose one and the purchase stays unconfirmed.
		var p = Home();
		OpenGachaList();
		StandInStore.Current.DeliverUnfinished(Gacha);
		// Pressing OK on the left-over notice without a saved gacha leads to the choose-a-gacha
		// message rather than a draw.
		Play.Send("CommonDialog", "OnClickOkButton");
		Assert.Equal(StringDef.GetString(StringDef.TextId.MESSAGE_IAP_SELECT_GACHA), Play.Text("CommonDialog/messageText"));
		Assert.Empty(StandInStore.Current.Confirmed);
		lock (Play.Server.Lock) Assert.Equal(3, p.Insects.Count);

		// A left-over stamina purchase is prompted at once and adds five.
		p = Home(setup: LowStamina);
		// The stamina case uses a second player from another Home call, and its left-over purchase
		// needs no saved gacha.
		StandInStore.Current.DeliverUnfinished(Stamina);
		Play.Send("CommonDialog", "OnClickOkButton");
		Play.Until(() => Play.Find("CommonDialog") != null, "the recovery message");
		Assert.Equal("スタミナを +5 しました。", Play.Text("CommonDialog/messageText"));
		lock (Play.Server.Lock) Assert.Equal(7, p.User.stamina);
		Assert.Single(StandInStore.Current.Confirmed);
		Play.NoExceptions();
	}
}
