// Jobs: Home's presents, missions (list, daily receive, point exchange), quest list, news and
// options; then the rules they rest on.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Uses the same shared server collection as HomeEntryTests, so these tests also run one at a time.
/// </summary>
[Collection("game")]
public class HomeMenuTests
{
	/// <summary>
	/// Server state keeps mission status as an int, so the enum values are cast once here for
	/// comparing and assigning.
	/// </summary>
	const int Clear = (int)GameDef.MISSION_STATUS.CLEAR, Received = (int)GameDef.MISSION_STATUS.RECEIVED;

	/// <summary>A player past the tutorial on Home, the news closed (which starts the store).</summary>
	static PlayerState Home(Action<PlayerState> setup = null)
	{
		// setup runs under the lock before Boot, so the first Home load sees it. Changes made
		// after Home() need Edit, and either a new Boot or a screen that asks the server again.
		PlayerState p = Play.NewPlayer();
		if (setup != null) lock (Play.Server.Lock) setup(p);
		Play.Boot("Home");
		Play.Send("WebViewDialog", "OnClickCloseButton");
		return p;
	}

	static void Edit(PlayerState p, Action<PlayerState> change) { lock (Play.Server.Lock) change(p); }

	static string[] Rows(string content)
	{
		// Lists the content's direct children in order. The "(Clone)" that Instantiate appends is
		// removed, so the rows compare with prefab names.
		return Play.Find(content).transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray();
	}

	/// <summary>The child of the row at path ("Row#n" picks the n-th row).</summary>
	static GameObject At(string row, string child) { return Play.Find(row).transform.Find(child).gameObject; }

	static string TextAt(string row, string child) { return At(row, child).GetComponent<Text>().text; }

	/// <summary>Opens the mission dialog and steps through the mission tutorial if it shows.</summary>
	static void OpenMissions()
	{
		Play.Send("homeField", "OnClickMissionButton");
		Story();
	}

	/// <summary>
	/// The path is limited to the mission dialog's balloon, so no other story balloon on Home is
	/// tapped.
	/// </summary>
	static void Story() { Play.Stories("MissionListDialog/StoryBaloonDialog"); }

	// ---- the jobs ----

	[Fact]
	public void PresentsListReceiveOneAtATimeAndTheButtonHidesWhenNoneAreLeft()
	{
		PlayerState p = Home();
		Play.Send("homeField", "OnClickPresentButton");
		// A new player starts with two presents, and item 123 is the first one.
		Assert.Equal("チョウの大きなえさ x 1", TextAt("PresentListItem#1", "itemNameText"));
		Assert.Equal("むしマスター！2へようこそ！", TextAt("PresentListItem#1", "messageText"));
		Assert.Equal("Textures/Item/123", At("PresentListItem#1", "itemIconImage").GetComponent<Image>().sprite.name);
		Play.Send("PresentListItem#1", "OnClickReceiveButton");
		Assert.Equal(new[] { "PresentListItem" }, Rows("PresentListDialog/contentObj"));
		Assert.Equal("きれいな石 x 2", Play.Text("PresentListItem/itemNameText"));
		// The present button stays visible while at least one present is left.
		Assert.True(Play.Active("homeField/presentButton"));
		Play.Send("PresentListItem", "OnClickReceiveButton");
		Assert.Empty(Rows("PresentListDialog/contentObj"));
		Assert.False(Play.Active("homeField/presentButton"));
		Assert.False(Play.Active("homeField/presentNoticeImage"));
		// The server's inventory now holds 1 of item 123 and 2 of item 302, and no presents are
		// left.
		lock (Play.Server.Lock) { Assert.Empty(p.Presents); Assert.Equal((1, 2), (p.Items[123], p.Items[302])); }
		Play.NoExceptions();
	}

	[Fact]
	public void MissionsClearTheBadgeAndListTargetsFirstThenProgressPointsAndRewards()
	{
		PlayerState p = Home();
		// Edit runs after Home() has already loaded, so Home is booted again to show the badge.
		// Index n of DailyMissions appears as the n-th DailyMissionListItem, after the target row.
		Edit(p, s => { s.DailyMissions[1].status = Clear; s.DailyMissions[1].count = 3; s.MissionStatus.point = 20; });
		Play.Boot("Home");
		Assert.True(Play.Active("homeField/missionNoticeImage"));
		OpenMissions();
		// Opening the mission dialog clears the badge.
		Assert.False(Play.Active("homeField/missionNoticeImage"));
		Assert.Equal("今日のミッション", Play.Text("MissionListDialog/titleText"));
		Assert.Equal("20", Play.Text("MissionListDialog/pointText"));
		Assert.Equal(new[] { "TargetDailyMissionListItem" }.Concat(Enumerable.Repeat("DailyMissionListItem", 5)), Rows("missionListContentObj"));
		Assert.Equal("Textures/Insect/2_1_5_1", Play.Get<Image>("TargetDailyMissionListItem/insectImage").sprite.name);
		// A cleared mission at count 3 shows 3 / 3 and a receive button. An uncleared one shows 0
		// / 1 and its progress bar instead.
		Assert.Equal(("3 / 3", "10pt"), (TextAt("DailyMissionListItem#1", "progressText"), TextAt("DailyMissionListItem#1", "pointText")));
		Assert.True(At("DailyMissionListItem#1", "receiveButton").activeInHierarchy);
		Assert.Equal("0 / 1", TextAt("DailyMissionListItem#2", "progressText"));
		Assert.False(At("DailyMissionListItem#2", "receiveButton").activeInHierarchy);
		Assert.True(At("DailyMissionListItem#2", "progressBg").activeInHierarchy);

		Assert.Equal(new[] { "MissionGachaRewardListItem", "MissionItemRewardListItem", "MissionItemRewardListItem" }, Rows("rewardListContentObj"));
		Assert.Equal("森と水辺のたまご", Play.Text("MissionGachaRewardListItem/gachaNameText"));
		// At 20 points only the first item reward can be exchanged. The exchange test shows the
		// gacha costs 50 (70 to 20) and that item costs 20 (20 to 0).
		Assert.False(Play.Get<Button>("MissionGachaRewardListItem/exchangeButton").interactable);
		Assert.True(At("MissionItemRewardListItem#1", "exchangeButton").GetComponent<Button>().interactable);
		Assert.False(At("MissionItemRewardListItem#2", "exchangeButton").GetComponent<Button>().interactable);
		Play.NoExceptions();
	}

	[Fact]
	public void ReceivingADailyRewardCountsThePointsUpAndStampsTheRow()
	{
		PlayerState p = Home();
		// No new Boot is needed: the mission dialog shows the edited status when it opens.
		Edit(p, s => { s.DailyMissions[2].status = Clear; s.DailyMissions[2].count = 1; });
		OpenMissions();
		Play.Send("DailyMissionListItem#2", "OnClickReceiveButton");
		// The extra second lets the point count-up and the stamp animation finish. The stamp
		// settles at scale 1.
		Play.Wait(1f);
		Assert.Equal("20", Play.Text("MissionListDialog/pointText"));
		Assert.True(At("DailyMissionListItem#2", "receivedImage").activeInHierarchy);
		Assert.False(At("DailyMissionListItem#2", "receiveButton").activeInHierarchy);
		Assert.Equal(1f, At("DailyMissionListItem#2", "receivedImage").transform.localScale.x);
		// On the server the mission is marked received and the points go from 0 to 20.
		lock (Play.Server.Lock) Assert.Equal((Received, 20), (p.DailyMissions[2].status, p.MissionStatus.point));
		Play.NoExceptions();
	}

	[Fact]
	public void ExchangingPointsShowsTheServersMessageThenUpdatesPointsAndItemsAndDropsTheGachaRow()
	{
		PlayerState p = Home();
		Edit(p, s => s.MissionStatus.point = 70);
		OpenMissions();
		Play.Send("MissionListDialog", "OnClickRewardListButton");
		Play.Send("MissionGachaRewardListItem", "OnClickExchangeButton");
		// The server's message is shown while the points still read 70. The new total is shown
		// only after OK.
		Assert.Equal("「森と水辺のたまご」\nが解放されました！", Play.Text("CommonDialog/messageText"));
		Assert.Equal("70", Play.Text("MissionListDialog/pointText"));
		Play.Send("CommonDialog", "OnClickOkButton");
		Play.Wait(1f);
		Assert.Equal("20", Play.Text("MissionListDialog/pointText"));
		// Exchanging the gacha removes its row, leaving only the two item rows.
		Assert.Equal(new[] { "MissionItemRewardListItem", "MissionItemRewardListItem" }, Rows("rewardListContentObj"));
		// The next points change must not reach the removed gacha row.
		Play.Send("MissionItemRewardListItem#1", "OnClickExchangeButton");
		Assert.Equal("コウチュウの大きなえさ x 1\nを手に入れました！", Play.Text("CommonDialog/messageText"));
		Play.Send("CommonDialog", "OnClickOkButton");
		Play.Wait(1f);
		Assert.Equal("0", Play.Text("MissionListDialog/pointText"));
		// At 0 points the 20-point item can no longer be exchanged.
		Assert.False(At("MissionItemRewardListItem#1", "exchangeButton").GetComponent<Button>().interactable);
		// The server ends with 0 points, gacha 2 unlocked and a count of 2 for item 113.
		lock (Play.Server.Lock) Assert.Equal((0, true, 2), (p.MissionStatus.point, p.UnlockedGachaIds.Contains(2), p.Items[113]));
		Play.NoExceptions();
	}

	[Fact]
	public void QuestListShowsTheNextMapsLevelAndPickingAMapStartsTheGameScene()
	{
		Home();
		Play.Send("homeField", "OnClickExploreButton");
		// A level 1 player sees a row for the next map, locked until level 2, above the one map
		// that is open.
		Assert.Equal("Lv 2 で解放されます", Play.Text("QuestListDialog/contentObj/NextQuestListItem/descriptionText"));
		Assert.Equal(new[] { "NextQuestListItem", "QuestListItem" }, Rows("QuestListDialog/contentObj"));
		Assert.Equal("花壇", Play.Text("QuestListItem/nameText"));
		Play.Send("QuestListItem", "OnClickBgButton");
		// Picking a map sets the quest map id before the Game scene loads.
		Assert.Equal(1, Singleton<GlobalGameData>.I.currentQuestMapId);
		Play.Until(() => StandIn.CurrentScene == "Game", "the Game scene");
	}

	[Fact]
	public void QuestListWithNoStaminaOffersTheRecoveryPurchaseInstead() // also the stamina purchase
	{
		// 0 stamina, used just now, so no point has been regained yet.
		Home(p => { p.User.stamina = 0; p.User.staminaLastUsed = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); });
		Play.Send("homeField", "OnClickExploreButton");
		Play.Send("QuestListItem", "OnClickBgButton");
		// The price comes from the stamina product that was set up when Home() closed the news.
		string price = Singleton<GlobalGameData>.I.staminaProduct.metadata.localizedPriceString;
		Assert.Equal("スタミナが足りません。\n\n" + price + " でスタミナを +5 しますか？", Play.Text("ConfirmDialog/messageText"));
		// Nothing is confirmed, so the game stays on Home and no quest map is picked.
		Play.Wait(2f);
		Assert.Equal("Home", StandIn.CurrentScene);
		Assert.Equal(0, Singleton<GlobalGameData>.I.currentQuestMapId);
		Play.NoExceptions();
	}

	[Fact]
	public void NewsOpensTheNoticesPageInTheWebView()
	{
		Home();
		// Closing the news in Home() left no WebViewObject, so the one found after the tap is new.
		Assert.Null(Play.Find("WebViewObject"));
		Play.Send("homeField", "OnClickNewsButton");
		var web = Play.Get<WebViewObject>("WebViewObject");
		Assert.Equal("https://insect2.example/web/notices?apv=5&osType=2", web.url);
		Assert.True(web.visibility);
	}

	[Fact]
	public void OptionsShowTheVersionNoRestoreOnAndroidAndOpenTermsStoreAndInquiryMail()
	{
		PlayerState p = Home();
		Play.Send("homeField", "OnClickOptionButton");
		Assert.Equal("Version: 1.2.0", Play.Text("OptionsDialog/versionText"));
		// The test platform is Android, so the restore button and its text are hidden.
		Assert.False(Play.Active("OptionsDialog/restoreButton"));
		Assert.False(Play.Active("OptionsDialog/restoreDescriptionText"));
		Play.Send("OptionsDialog", "OnClickTermsButton");
		Assert.Equal("https://insect2.example/web/options/terms?apv=5&osType=2", Play.Get<WebViewObject>("WebViewObject").url);
		Play.Send("OptionsDialog", "OnClickTokusyoButton");
		// Opened URLs are recorded by the test platform, so the last one is the link the button
		// just opened.
		Assert.Equal(AppDef.STORE_SCHEME_URL_ANDROID, StandIn.OpenedUrls.Last());
		Play.Send("OptionsDialog", "OnClickInquiryButton");
		string mail = StandIn.OpenedUrls.Last();
		Assert.StartsWith("mailto:support@mail.example?subject=", mail);
		// The 6 skipped characters are "&body=". The rest is unescaped before the text is
		// compared.
		string body = Uri.UnescapeDataString(mail.Substring(mail.IndexOf("&body=") + 6));
		Assert.Contains("Version  : 1.2.0\nDevice   : StandIn Phone\nOS       : Android OS 10 / API-29\nLanguage : Japanese\n" + p.User.id + "\n", body);
		Play.NoExceptions();
	}

	[Fact]
	public void LaboButtonChangesToTheLaboScene()
	{
		Home();
		Play.Send("homeField", "OnClickLaboButton");
		Play.Until(() => StandIn.CurrentScene == "Labo", "the Labo scene");
	}

	// ---- the rules they rest on ----

	[Fact]
	public void MissionTutorialShowsUntilTheRewardTutorialSavesItsFlagAndTabsSwitchLists()
	{
		Home();
		Play.Send("homeField", "OnClickMissionButton");
		Assert.True(Play.Active("MissionListDialog/StoryBaloonDialog"));
		Story();
		// The mission list story does not save the flag. Only the reward list story does, which
		// sets it to 1.
		Assert.Equal(0, UserPrefsManager.GetMissionTutorial());
		Play.Send("MissionListDialog", "OnClickRewardListButton");
		Assert.Equal("ポイント交換", Play.Text("MissionListDialog/titleText"));
		Assert.True(Play.Active("MissionListDialog/rewardListGroup") && Play.Active("MissionListDialog/missionListButton"));
		Assert.False(Play.Active("MissionListDialog/missionListGroup") || Play.Active("MissionListDialog/rewardButton"));
		Story();
		Assert.Equal(1, UserPrefsManager.GetMissionTutorial());
		Play.Send("MissionListDialog", "OnClickMissionListButton");
		Assert.Equal("今日のミッション", Play.Text("MissionListDialog/titleText"));
		Assert.True(Play.Active("MissionListDialog/missionListGroup") && !Play.Active("MissionListDialog/rewardListGroup"));

		Play.Send("MissionListDialog", "OnClickCloseButton");
		Play.Send("homeField", "OnClickMissionButton");
		Play.Send("MissionListDialog", "OnClickRewardListButton");
		// With the flag saved, opening the reward list again shows no story.
		Assert.Null(Play.Find("MissionListDialog/StoryBaloonDialog"));
		Play.NoExceptions();
	}

	[Fact]
	public void EachListIsPlacedOnItsOwnContent()
	{
		Home();
		OpenMissions();
		// Each list has its own content object at its own height.
		Assert.Equal(-600f, Play.Find("MissionListDialog/missionListContentObj").transform.localPosition.y);
		Assert.Equal(-700f, Play.Find("MissionListDialog/rewardListContentObj").transform.localPosition.y);
	}

	[Fact]
	public void QuestListHasNoNextRowPastTheLastMapAndListsEveryOpenMap()
	{
		// At level 5 every map is open, so there is no next-map row. The first row is not the map
		// that level 1 shows.
		Home(p => p.User.level = 5);
		Play.Send("homeField", "OnClickExploreButton");
		Assert.Equal(Enumerable.Repeat("QuestListItem", 4), Rows("QuestListDialog/contentObj"));
		Assert.Equal("田んぼ", Play.Text("QuestListItem/nameText"));
	}

	[Fact]
	public void AServerRefusalOpensTheRetryDialogAndChangesNothing()
	{
		PlayerState p = Home();
		// Asks to receive slot 2, which is not cleared. The server refuses, its message opens the
		// retry dialog, and the server's status and points stay 0.
		UnityEngine.Object.FindObjectOfType<HomeRoot>().RequestMissionDailyReceive(2);
		Play.Wait(1f);
		Assert.StartsWith("まだ達成していません。\n\n", Play.Text("ConfirmDialog/messageText"));
		lock (Play.Server.Lock) Assert.Equal((0, 0), (p.DailyMissions[2].status, p.MissionStatus.point));
	}
}
