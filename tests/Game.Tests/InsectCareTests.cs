// Jobs: caring for insects at Home (detail, feed, evolve, swap, owned list, release) and
// the rules they rest on (feed list, evolve button, exp gauge level by level).
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class InsectCareTests
{
	/// <summary>
	/// Path prefix for the shared info view's children; the Home detail and the owned-list detail
	/// both read their labels through it, as Info plus a child name.
	/// </summary>
	const string Info = "UserInsectInfoView/";

	/// <summary>
	/// Deck holds user insect ids rather than models, so slot i is resolved by matching that id in
	/// the player's Insects.
	/// </summary>
	static UserInsectModel Slot(PlayerState p, int i) { return p.Insects.Find(x => x.id == p.Deck[i]); }

	/// <summary>
	/// Runs the change while holding Play.Server.Lock, the same lock other tests take before
	/// reading or writing server-side player state.
	/// </summary>
	static void Set(PlayerState p, Action change) { lock (Play.Server.Lock) change(); }

	/// <summary>An owned insect outside the deck (the server fills the rest from the seed).</summary>
	static int AddInsect(PlayerState p, int insectId)
	{
		// Ids start at 900000 plus the current count: a new player owns three insects, so the
		// first added insect gets 900003 and a second one 900004.
		int id = 900000 + p.Insects.Count;
		// Growth 1 and level 1 make a fresh egg, and colorId 1 with sex 1 gives the bee's field
		// sprite 4_1_1_1 checked in the swap test.
		Set(p, () => p.Insects.Add(new UserInsectModel { id = id, insectId = insectId, growth = 1, sex = 1, colorId = 1, sizeType = 3, level = 1 }));
		return id;
	}

	/// <summary>Taps Next until no story balloon is left.</summary>
	static void Story()
	{
		// Play.Stories taps through the balloons; the assertion makes a story that stalls fail
		// here instead of in a later lookup.
		Play.Stories();
		Assert.Null(Play.Find("StoryBaloonDialog"));
	}

	/// <summary>Taps the field insect of that user insect id.</summary>
	static void TapInsect(int userInsectId)
	{
		// First throws when no field insect carries that user insect id, so tapping an insect
		// outside the deck fails at once.
		var insect = Play.Find("homeInsectsObj").GetComponentsInChildren<HomeInsect>().First(h => h.GetUserInsectModel().id == userInsectId);
		// SendMessage calls the click handler directly, skipping pointer input, and RunFor then
		// gives the detail view a second of frames to open.
		insect.gameObject.SendMessage("OnClickInsect");
		StandIn.RunFor(1f);
	}

	static GameObject Row(string name)
	{
		// GetComponentsInChildren leaves out inactive rows, and First takes the earliest row in
		// hierarchy order whose nameText matches, throwing if none does.
		return Play.Find("UserInsectListDialog/contentObj").GetComponentsInChildren<UserInsectListItem>()
			.Select(c => c.gameObject).First(r => r.transform.Find("nameText").GetComponent<Text>().text == name);
	}

	/// <summary>
	/// Button.interactable does not depend on whether the button is active, so tests that care
	/// about visibility also check Play.Active, as the release-button checks do.
	/// </summary>
	static bool Interactable(string path) { return Play.Get<Button>(path).interactable; }

	static string[] Texts(string parent, string child)
	{
		// Only active Text objects with that exact name are collected, in hierarchy order, so
		// array assertions also check row order and skip hidden rows.
		return Play.Find(parent).GetComponentsInChildren<Text>().Where(t => t.gameObject.name == child).Select(t => t.text).ToArray();
	}

	/// <summary>Runs frames until the feed is applied, noting the level text at each level-up pop.</summary>
	static List<string> FeedPops(Func<bool> done)
	{
		// Pops collects one level text per level-up image shown, which the feed tests compare
		// against the expected run of levels.
		var pops = new List<string>();
		bool shown = false;
		// At most 1800 steps run; the loop also ends as soon as done() turns true.
		for (int i = 0; i < 30 * 60 && !done(); i++)
		{
			StandIn.Step();
			bool now = Play.Active("HomeInsectDetailView/levelUpImage");
			// Only the frame where the image turns on adds an entry, so an image that stays up for
			// many frames counts as one level-up.
			if (now && !shown) pops.Add(Play.Text(Info + "levelText"));
			shown = now;
		}
		// done() is checked again after the loop so a timeout fails with a screen dump rather than
		// returning a short list.
		Assert.True(done(), "the feed did not finish\n" + Play.Screen());
		return pops;
	}

	[Fact]
	public void DeckInsectDetailShowsTheInsectAndBackReturnsItToTheField()
	{
		var p = Play.NewPlayer();
		// The affection slider below expects 0.5 for 128, so the gauge puts 128 at half its range.
		Set(p, () => Slot(p, 0).affection = 128);
		Play.Boot("Home");
		TapInsect(p.Deck[0]);
		Assert.Equal("コウチュウの卵", Play.Text(Info + "nameText"));
		// The seeded first deck insect is a male beetle egg at level 1 of 5 with 40 HP.
		Assert.Equal(new[] { "卵", "♂", "コウチュウ", "Mサイズ", "Lv 1 / 5", "HP 40" },
			new[] { "growthText", "sexText", "elementNameText", "sizeText", "levelText", "hpText" }.Select(n => Play.Text(Info + n)));
		Assert.True(Play.Active(Info + "expSlider"));
		Assert.Equal(0.5f, Play.Get<Slider>(Info + "affectionSlider").value, 3);
		// All three action buttons are enabled even for a level 1 egg, while the release button
		// stays hidden in the Home detail.
		Assert.True(Interactable(Info + "feedButton") && Interactable(Info + "evolveButton") && Interactable(Info + "changeButton"));
		Assert.False(Play.Active(Info + "byeButton"));

		// Back closes the detail and the three deck insects are on the field again.
		Play.Send("UserInsectInfoView", "OnClickBackButton");
		Assert.Null(Play.Find("HomeInsectDetailView"));
		Assert.Equal(3, Play.Find("homeInsectsObj").GetComponentsInChildren<HomeInsect>().Length);
		Play.NoExceptions();
	}

	[Fact]
	public void DetailShowsMaxWithoutGaugeAndIgnoresTapsDuringTheTutorial()
	{
		var p = Play.NewPlayer();
		// Level 5 is the egg's cap (Lv x / 5), so the label reads MAX, the exp gauge hides and
		// feeding is disabled.
		Set(p, () => Slot(p, 1).level = 5);
		Play.Boot("Home");
		TapInsect(p.Deck[1]);
		Assert.Equal("Lv MAX", Play.Text(Info + "levelText"));
		Assert.False(Play.Active(Info + "expSlider"));
		Assert.False(Interactable(Info + "feedButton"));
		Play.Send("UserInsectInfoView", "OnClickBackButton");

		// Saving tutorial status 60 after boot makes the next insect tap open nothing.
		UserPrefsManager.SaveTutorialStatus(60);
		TapInsect(p.Deck[0]);
		Assert.Null(Play.Find("HomeInsectDetailView"));
	}

	[Fact]
	public void TutorialFeedLevelsUpOneLevelAtATimeThenSaves30AndTellsFeedFinished()
	{
		// Status 20 boots Home straight into the feeding story with the first insect's detail
		// already open.
		var p = Play.NewPlayer(20);
		Play.Boot("Home");
		Story();
		Assert.True(Play.Active("HomeInsectDetailView"));
		Assert.False(Interactable(Info + "evolveButton"));
		Play.Send("UserInsectInfoView", "OnClickFeedButton");
		// During this tutorial step the feed list holds only the single large feed.
		Assert.Equal(new[] { "コウチュウの大きなえさ" }, Texts("FeedItemDialog", "itemNameText"));

		Play.Find("FeedListItem").SendMessage("OnClickFeedButton");
		// The feed counts as finished when the next story balloon appears; FeedPops records one
		// pop per level, here 2 through 5.
		List<string> pops = FeedPops(() => Play.Find("StoryBaloonDialog") != null);
		Assert.Equal(new[] { "Lv 2 / 5", "Lv 3 / 5", "Lv 4 / 5", "Lv 5 / 5" }, pops);
		Assert.Equal(30, UserPrefsManager.GetTutorialStatus());
		Assert.Contains("えさ", Play.Text("StoryBaloonDialog/messageText"));
		Assert.Equal("Lv MAX", Play.Text(Info + "levelText"));
		// The insect reached its cap of 5 and the player no longer holds item 113.
		Assert.Equal((5, false), (Slot(p, 0).level, p.Items.ContainsKey(113)));
		Story();
		// At the level cap feeding turns off and evolving turns on.
		Assert.False(Interactable(Info + "feedButton"));
		Assert.True(Interactable(Info + "evolveButton"));
		Play.NoExceptions();
	}

	[Fact]
	public void FeedListHoldsOnlyHeldFeedOfTheInsectsElement()
	{
		var p = Play.NewPlayer();
		// Removing item 131 leaves the third deck insect with no feed of its element, so its list
		// below comes out empty.
		Set(p, () => p.Items.Remove(131));
		Play.Boot("Home");
		TapInsect(p.Deck[0]);
		Play.Send("UserInsectInfoView", "OnClickFeedButton");
		Assert.Equal(new[] { "コウチュウのえさ", "コウチュウの大きなえさ" }, Texts("FeedItemDialog", "itemNameText"));
		// Counts follow the names in the same order: three of the first feed and one of the large
		// feed.
		Assert.Equal(new[] { "3", "1" }, Texts("FeedItemDialog", "itemNumText"));
		Assert.False(Play.Active("FeedItemDialog/emptyText"));
		Play.Send("FeedItemDialog", "OnClickCloseButton");
		Play.Send("UserInsectInfoView", "OnClickBackButton");

		TapInsect(p.Deck[2]);
		Play.Send("UserInsectInfoView", "OnClickFeedButton");
		Assert.Empty(Texts("FeedItemDialog", "itemNameText"));
		// An empty list shows emptyText instead of rows.
		Assert.True(Play.Active("FeedItemDialog/emptyText"));
	}

	[Fact]
	public void RefusedFeedOffersARetryThatSendsTheSameFeedAgain()
	{
		var p = Play.NewPlayer();
		Play.Boot("Home");
		TapInsect(p.Deck[0]);
		Play.Send("UserInsectInfoView", "OnClickFeedButton");
		// Item 111 is taken away after the list is built, so the list still offers it and the
		// server refuses the feed.
		Set(p, () => p.Items.Remove(111));
		Play.Send("FeedListItem#1", "OnClickFeedButton");
		Assert.StartsWith("そのえさを持っていません。", Play.Text("ConfirmDialog/messageText"));
		Assert.True(Play.Active("FeedItemDialog"));
		// The refusal leaves the feed dialog open and the insect at level 1.
		Assert.Equal(1, Slot(p, 0).level);

		// One 111 is given back before Yes, so the retry sends that same feed again and succeeds.
		Set(p, () => p.Items[111] = 1);
		Play.Send("ConfirmDialog", "OnClickYesButton");
		// The detail view's coliderObj being inactive is the sign used here that the feed has
		// finished.
		Play.Until(() => !Play.Active("HomeInsectDetailView/coliderObj"), "the feed");
		// The retried feed lifts the insect from 1 to 3 and uses the only 111, so the key is gone
		// from Items.
		Assert.Equal((3, false), (Slot(p, 0).level, p.Items.ContainsKey(111)));
		Assert.Null(Play.Find("FeedItemDialog"));
	}

	[Fact]
	public void ExpGaugeCarriesTheRestIntoEachFurtherLevel()
	{
		// Larva Lv5 with 45 of 50, fed 150: 5 to 6 takes 5, 6 to 7 takes 60, 7 to 8 takes 70, 15 is left.
		var p = Play.NewPlayer();
		// Growth 2 is a larva, whose cap is 10, and 45 exp at level 5 sits against the 50 that
		// level needs.
		Set(p, () => { Slot(p, 0).growth = 2; Slot(p, 0).level = 5; Slot(p, 0).exp = 45; });
		Play.Boot("Home");
		TapInsect(p.Deck[0]);
		var slider = Play.Get<Slider>(Info + "expSlider/expSlider");
		// 45 / 50 = 0.9.
		Assert.Equal(0.9f, slider.value, 3);
		Play.Send("UserInsectInfoView", "OnClickFeedButton");
		// The second row is the feed worth 150 in the comment above: 5 + 60 + 70 = 135 spent on
		// three levels, 150 - 135 = 15 left.
		Play.Send("FeedListItem#2", "OnClickFeedButton");
		List<string> pops = FeedPops(() => !Play.Active("HomeInsectDetailView/coliderObj"));
		Assert.Equal(new[] { "Lv 6 / 10", "Lv 7 / 10", "Lv 8 / 10" }, pops);
		// The 15 left over is shown against level 8's need of 80.
		Assert.Equal(15f / 80f, slider.value, 3);
		Assert.Equal((8, 15), (Slot(p, 0).level, Slot(p, 0).exp));
		Play.NoExceptions();
	}

	[Fact]
	public void TutorialEvolvePlaysTheAnimationSaves40AndStartsQuest9902()
	{
		// Status 30 is what the tutorial feed saved; level 5 puts the egg at its cap so it can
		// evolve.
		var p = Play.NewPlayer(30);
		Set(p, () => Slot(p, 0).level = 5);
		Play.Boot("Home");
		Story();
		Play.Send("UserInsectInfoView", "OnClickEvolveButton");
		// The evolve dialog lists the material needed twice and shows the two held.
		Assert.Equal(("ふしぎな葉っぱ x 2", "2"), (Play.Text("MaterialListItem/itemNameText"), Play.Text("MaterialListItem/ownNumText")));
		Assert.True(Interactable("EvolveDialog/evolveButton"));
		// The interstitial counter is read before evolving so the later check shows no ad during
		// the tutorial evolve.
		int ads = AdstirInterstitial.Shown;

		Play.Send("EvolveDialog", "OnClickEvolveButton");
		// OK stays hidden until the evolve animation finishes.
		Assert.False(Play.Active("EvolveAnimationDialog/okButton"));
		Play.Until(() => Play.Active("EvolveAnimationDialog/okButton"), "OK");
		Assert.Equal(("幼虫", "コウチュウの幼虫"), (Play.Text("EvolveAnimationDialog/growthText"), Play.Text("EvolveAnimationDialog/insectNameText")));
		Assert.True(Play.Active("NewInsectEffect/newImage"));
		Assert.Equal(ads, AdstirInterstitial.Shown);

		Play.Send("EvolveAnimationDialog", "OnClickOKButton");
		Assert.Equal(40, UserPrefsManager.GetTutorialStatus());
		Assert.Equal("Lv 1 / 10", Play.Text(Info + "levelText"));
		// Evolving raises growth to 2 and uses both held 301, so the key is removed.
		Assert.Equal((2, false), (Slot(p, 0).growth, p.Items.ContainsKey(301)));
		Story();
		// After the story the tutorial moves on by itself to the Game scene on quest map 9902.
		Play.Until(() => StandIn.CurrentScene == "Game", "the Game scene");
		Assert.Equal(9902, Singleton<GlobalGameData>.I.currentQuestMapId);
		Play.NoExceptions();
	}

	[Fact]
	public void EvolveAfterTheTutorialShowsTheInterstitialAndOkStillAppliesIt() // also the evolve ad
	{
		var p = Play.NewPlayer();
		Set(p, () => Slot(p, 0).level = 5);
		Play.Boot("Home");
		TapInsect(p.Deck[0]);
		Play.Send("UserInsectInfoView", "OnClickEvolveButton");
		// Outside the tutorial the same evolve shows exactly one interstitial, after which OK
		// still appears and applies the evolve.
		int ads = AdstirInterstitial.Shown;
		Play.Send("EvolveDialog", "OnClickEvolveButton");
		Play.Until(() => Play.Active("EvolveAnimationDialog/okButton"), "OK after the ad");
		Assert.Equal(ads + 1, AdstirInterstitial.Shown);
		Play.Send("EvolveAnimationDialog", "OnClickOKButton");
		Assert.Null(Play.Find("EvolveAnimationDialog"));
		Assert.Equal(("幼虫", "Lv 1 / 10"), (Play.Text(Info + "growthText"), Play.Text(Info + "levelText")));
		// 999 is the status a player from NewPlayer() without an argument has, and evolving leaves
		// it unchanged.
		Assert.Equal(999, UserPrefsManager.GetTutorialStatus());
		Assert.Equal("Home", StandIn.CurrentScene);
		Play.NoExceptions();
	}

	[Fact]
	public void EvolveButtonNeedsEveryMaterialAndMaxLevel()
	{
		// 301 x1 held: the beetle egg needs x2, a ladybird egg x1; the second ladybird is below max.
		var p = Play.NewPlayer();
		// One 301 is held: the beetle egg needs two; deck insects 1 and 2 become species 5, whose
		// egg needs one, but only the first of them is at level 5.
		Set(p, () => { p.Items[301] = 1; Slot(p, 0).level = 5; Slot(p, 1).insectId = 5; Slot(p, 1).level = 5; Slot(p, 2).insectId = 5; });
		Play.Boot("Home");
		// The dialog marks a missing material or an unmet level by colouring its text this red.
		var red = new Color(1, 0, 0);
		// Each tuple is (user insect id, evolve enabled, material count red, level red).
		var cases = new[] { (p.Deck[0], false, true, false), (p.Deck[1], true, false, false), (p.Deck[2], false, false, true) };
		foreach (var (id, enabled, materialRed, levelRed) in cases)
		{
			TapInsect(id);
			Play.Send("UserInsectInfoView", "OnClickEvolveButton");
			// All three dialogs list 301 and show the one held.
			Assert.Equal("1", Play.Text("MaterialListItem/ownNumText"));
			Assert.Equal(enabled, Interactable("EvolveDialog/evolveButton"));
			Assert.Equal(materialRed, Play.Get<Text>("MaterialListItem/ownNumText").color == red);
			Assert.Equal(levelRed, Play.Get<Text>("EvolveDialog/ownLevelText").color == red);
			Play.Send("EvolveDialog", "OnClickCloseButton");
			Play.Send("UserInsectInfoView", "OnClickBackButton");
		}
	}

	[Fact]
	public void SwapPutsThePickedInsectInTheDeckShowsItAndRebuildsTheField()
	{
		var p = Play.NewPlayer();
		// The bee is owned but outside the deck, so its row can be picked in the swap list.
		int bee = AddInsect(p, 4);
		Play.Boot("Home");
		TapInsect(p.Deck[0]);
		Play.Send("UserInsectInfoView", "OnClickChangeButton");
		// The first row is the insect already in the slot, and its change button is disabled.
		Assert.False(Interactable("UserInsectListItem/changeButton#1"));
		GameObject row = Row("ハチの卵");
		Assert.True(row.transform.Find("changeButton").GetComponent<Button>().interactable);
		row.SendMessage("OnClickChangeButton");
		StandIn.RunFor(1f);

		// The swap writes the bee's id into deck slot 0 on the server.
		Assert.Equal(bee, p.Deck[0]);
		Assert.Null(Play.Find("UserInsectListDialog"));
		Assert.Equal("ハチの卵", Play.Text(Info + "nameText"));
		var sprites = Play.Find("homeInsectsObj").GetComponentsInChildren<HomeInsect>()
			.Select(h => h.transform.Find("insectImage").GetComponent<Image>().sprite.name).OrderBy(s => s);
		// Sorted names compare as a set: the beetle's sprite is gone and the bee's 4_1_1_1 has
		// joined the other two deck insects.
		Assert.Equal(new[] { "Textures/Insect/2_2_1_1", "Textures/Insect/3_1_1_1", "Textures/Insect/4_1_1_1" }, sprites);
		Play.NoExceptions();
	}

	[Fact]
	public void OwnedListShowsARowPerInsectAndARowOpensTheViewDetail()
	{
		var p = Play.NewPlayer();
		// The extra bee gives a fourth row after the three deck insects.
		AddInsect(p, 4);
		Play.Boot("Home");
		Play.Send("homeField", "OnClickInsectListButton");
		Assert.Equal(new[] { "コウチュウの卵", "チョウの卵", "バッタの卵", "ハチの卵" }, Texts("UserInsectListDialog", "nameText"));
		Assert.Equal(new[] { "1", "1", "1", "1" }, Texts("UserInsectListDialog", "levelText"));
		Assert.Equal(new[] { "♂", "♀", "♂", "♂" }, Texts("UserInsectListDialog", "sexText"));
		// The bee's 30 HP was not set by AddInsect; the server filled it.
		Assert.Equal(new[] { "40", "30", "35", "30" }, Texts("UserInsectListDialog", "hpText"));
		// Only the three deck insects get the in-deck background.
		Assert.Equal(new[] { true, true, true, false }, Play.Find("UserInsectListDialog/contentObj").GetComponentsInChildren<UserInsectListItem>().Select(r => r.transform.Find("inDeckBg").gameObject.activeSelf));
		// When the list is opened from the Home field, no row shows a change button.
		Assert.False(Play.Active("UserInsectListItem/changeButton#1"));

		// A row's detail opens a separate view whose release button is shown but disabled for a
		// deck insect, with no change button.
		Play.Send("UserInsectListItem#1", "OnClickDetailButton");
		Assert.Equal("コウチュウの卵", Play.Text("UserInsectDetailView/uiObj/UserInsectInfoView/nameText"));
		Assert.True(Play.Active(Info + "byeButton"));
		Assert.False(Interactable(Info + "byeButton"));
		Assert.False(Play.Active(Info + "changeButton"));
		// Back closes only that detail; the owned list stays open.
		Play.Send("UserInsectInfoView", "OnClickBackButton");
		Assert.Null(Play.Find("UserInsectDetailView"));
		Assert.NotNull(Play.Find("UserInsectListDialog"));
		Play.NoExceptions();
	}

	[Fact]
	public void ReleaseRemovesTheInsectGivesItsItemAndOkClosesTheList()
	{
		var p = Play.NewPlayer();
		int bee = AddInsect(p, 4);
		Play.Boot("Home");
		Play.Send("homeField", "OnClickInsectListButton");
		Row("ハチの卵").SendMessage("OnClickDetailButton");
		StandIn.RunFor(1f);
		// The bee is outside the deck, so its release button is enabled.
		Assert.True(Interactable(Info + "byeButton"));
		Play.Send("UserInsectInfoView", "OnClickByeButton");
		Assert.Contains("虫の思い出 x 1", Play.Text("ConfirmDialog/messageText"));
		// Play.Screen takes the sounds gathered so far, so the next screen dump shows only what
		// the release played.
		Play.Screen();
		Play.Send("ConfirmDialog", "OnClickYesButton");
		Assert.Contains("sound: Sounds/SE/insect_sell", Play.Screen());
		Assert.DoesNotContain(p.Insects, x => x.id == bee);
		// Releasing gives one item 201, which the player did not hold before.
		Assert.Equal(1, p.Items[201]);
		Assert.StartsWith("ハチの卵を自然に帰してあげた。", Play.Text("CommonDialog/messageText"));

		// OK on the result closes both the detail and the owned list.
		Play.Send("CommonDialog", "OnClickOkButton");
		Assert.Null(Play.Find("UserInsectDetailView"));
		Assert.Null(Play.Find("UserInsectListDialog"));
		Play.NoExceptions();
	}
}
