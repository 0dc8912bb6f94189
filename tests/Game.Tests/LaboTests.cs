// Jobs: entering the Labo, transferring stored data, the insect book and one species, back
// home; then the rules they rest on (LaboField's tutorial buttons, the exp gauge, dictionary paging).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class LaboTests
{
	/// <summary>
	/// Path of the Labo field, which owns the level text, gauge, stored amount and the buttons
	/// checked here.
	/// </summary>
	const string Field = "LaboRoot/laboField";

	/// <summary>A registered player with this labo state, taken from Home's Labo button into the Labo.</summary>
	static GameServer.PlayerState EnterLabo(int tutorialStatus, int level, int exp, int havingExp, string name = "ラボ太")
	{
		GameServer.PlayerState p = Play.NewPlayer(tutorialStatus, name);
		// Level, level exp and stored data are written under the server lock before boot, so Home
		// and the Labo read them from the start.
		lock (Play.Server.Lock) { p.User.level = level; p.User.exp = exp; p.LaboStatus.havingExp = havingExp; }
		Play.Boot("Home");
		Assert.True(Play.Get<Button>("HomeRoot/homeField/laboButton").interactable);
		Play.Send("HomeRoot/homeField", "OnClickLaboButton");
		// The Labo is ready once the scene is Labo and its black cover has gone.
		Play.Until(() => StandIn.CurrentScene == "Labo" && !Play.Active("LaboRoot/blackColider"), "the Labo");
		return p;
	}

	static bool Interactable(string button) { return Play.Get<Button>(Field + "/" + button).interactable; }
	static T At<T>(Component c, string child) where T : Component { return c.transform.Find(child).GetComponent<T>(); }
	/// <summary>
	/// A growth button counts as selected when its selectedBgImage is active.
	/// </summary>
	static bool Selected(DictionaryDetailGrowthButton b) { return b.transform.Find("selectedBgImage").gameObject.activeSelf; }

	static void Record(GameServer.PlayerState p, int insectId, int[] male, int[] female, int[] femaleColors)
	{
		// Each call replaces the player's whole dictionary record for that species; male colour
		// ids stay empty.
		lock (Play.Server.Lock)
			p.Dictionary[insectId] = new UserDictionaryModel
			{
				insectId = insectId, maleGrowths = male.ToList(), maleColorIds = new List<int>(),
				femaleGrowths = female.ToList(), femaleColorIds = femaleColors.ToList(),
			};
	}

	[Fact]
	public void EnteringShowsLevelGaugeStoredDataATipWithTheNameAndTheButtons()
	{
		EnterLabo(999, level: 1, exp: 40, havingExp: 70);
		Assert.Equal("1", Play.Text(Field + "/levelText"));
		// 40 exp at level 1 gives 0.4, so level 1 spans 100 in the default data; the tutorial test
		// lifting 130 stored to level 2 with 30 left agrees.
		Assert.Equal(0.4f, Play.Get<Slider>(Field + "/laboExpSlider/expSlider").value, 3);
		// The stored amount is shown as the raw number, here 70.
		Assert.Equal("70", Play.Text(Field + "/currentExpText"));
		Assert.True(Interactable("fillingButton") && Interactable("homeButton") && Play.Active(Field + "/insectBookButton"));
		// At level 1 after the tutorial the tips show but the insect book group does not.
		Assert.True(Play.Active(Field + "/tipsGroup"));
		Assert.False(Play.Active(Field + "/insectBookGroup"));
		Assert.Null(Play.Find("StoryBaloonDialog"));
		// The tip is picked at random; a new allInfo picks again until one names the player.
		var root = Play.Get<LaboRoot>("LaboRoot");
		// At most 60 fresh allInfo requests, each waiting for the black cover to clear, until a
		// tip naming the player comes up.
		for (int i = 0; i < 60 && !Play.Text(Field + "/baloonMessageText").Contains("ラボ太"); i++)
		{
			root.RequestLabosAllInfo();
			Play.Until(() => !Play.Active("LaboRoot/blackColider"), "allInfo");
		}
		Assert.Contains("ラボ太", Play.Text(Field + "/baloonMessageText"));
		// The name is substituted for the placeholder token rather than shown next to it.
		Assert.DoesNotContain("<USER_NAME>", Play.Text(Field + "/baloonMessageText"));
		Play.NoExceptions();
	}

	[Fact]
	public void TransferCountsDownLevelsUpTellsTheStoryAndAsksForAReviewOnce()
	{
		GameServer.PlayerState p = EnterLabo(999, level: 2, exp: 150, havingExp: 100);
		// Level 2 with 150 exp needs 50 more, so the 100 stored fill it and 50 stay stored.
		Play.Find(Field).SendMessage("OnClickFillingButton");
		var counts = new List<int>();
		// Read without Play.Text/Until: their failure messages show the screen, which takes the sounds.
		System.Func<string, string> read = path => StandIn.Find(Field + "/" + path).GetComponent<Text>().text;
		// Every frame for up to 10 seconds the stored amount is noted until the level text reads
		// 3.
		Assert.True(StandIn.RunUntil(() =>
		{
			counts.Add(int.Parse(read("currentExpText")));
			return read("levelText") == "3";
		}, 10f));
		Assert.Contains("sound: Sounds/SE/labo_levelup", Play.Screen());
		// More than three distinct readings show the amount ran down over frames instead of
		// jumping.
		Assert.True(counts.Distinct().Count() > 3, "the stored amount counts down");
		Assert.Equal(counts.OrderByDescending(x => x), counts);
		// The count stops at 100 - 50 = 50.
		Assert.Equal(50, counts.Last());
		Assert.True(Play.Active(Field + "/levelUpImage"));
		// The level-up image is gone within three seconds.
		Play.Wait(3f);
		Assert.False(Play.Active(Field + "/levelUpImage"));
		Assert.Equal("50", Play.Text(Field + "/currentExpText"));
		Assert.True(Interactable("fillingButton"));
		Assert.Equal("研究所がレベル3になったよ！", Play.Text("StoryBaloonDialog/messageText"));
		// Two Next taps end the level story, after which the review request opens.
		Play.Send("StoryBaloonDialog", "OnClickNext");
		Play.Send("StoryBaloonDialog", "OnClickNext");
		Play.Until(() => Play.Find("ConfirmDialog") != null, "the review request");
		Assert.Contains("評価・レビュー", Play.Text("ConfirmDialog/messageText"));
		Play.Send("ConfirmDialog", "OnClickYesButton");
		// Yes opens the Android store link and saves the review request as 1, so it is not asked
		// again.
		Assert.Equal(AppDef.STORE_SCHEME_URL_ANDROID, StandIn.OpenedUrls.Last());
		Assert.Equal(1, UserPrefsManager.GetReviewRequest());
		// The server agrees: level 3, no exp in the new level, 50 still stored.
		lock (Play.Server.Lock) Assert.Equal((3, 0, 50), (p.User.level, p.User.exp, p.LaboStatus.havingExp));
		Play.NoExceptions();
	}

	[Fact]
	public void TutorialLabTellsItsStoryAndReachingLevelTwoSaves60AndLeavesOnlyHome()
	{
		// Status 50 with 130 stored at level 1 is the tutorial's Labo visit.
		GameServer.PlayerState p = EnterLabo(50, level: 1, exp: 0, havingExp: 130);
		Assert.Equal("ようこそ！\nここがぼくの研究所だよ！", Play.Text("LaboRoot/StoryBaloonDialog/messageText"));
		// At most ten Next taps, stopping once the cloned balloon is gone.
		for (int i = 0; i < 10 && Play.Find("LaboRoot/StoryBaloonDialog(Clone)") != null; i++)
			Play.Send("LaboRoot/StoryBaloonDialog(Clone)", "OnClickNext");
		// In this tutorial step only filling works; Home is disabled and the book button and tips
		// are hidden.
		Assert.True(Interactable("fillingButton") && !Interactable("homeButton"));
		Assert.False(Play.Active(Field + "/insectBookButton") || Play.Active(Field + "/tipsGroup"));
		Play.Send(Field, "OnClickFillingButton");
		// Four seconds let the fill finish: 100 of the 130 reach level 2.
		Play.Wait(4f);
		Assert.Equal(60, UserPrefsManager.GetTutorialStatus());
		Assert.Equal("2", Play.Text(Field + "/levelText"));
		// After the level-up filling is off although 30 remain, and only Home is left to tap.
		Assert.True(!Interactable("fillingButton") && Interactable("homeButton"));
		Assert.True(Play.Active(Field + "/insectBookGroup"));
		Assert.Equal("研究所がレベル2になったよ！", Play.Text("StoryBaloonDialog/messageText"));
		// 130 - 100 = 30 stay stored on the server.
		lock (Play.Server.Lock) Assert.Equal((2, 30), (p.User.level, p.LaboStatus.havingExp));
		Play.NoExceptions();
	}

	[Fact]
	public void UnknownUserShowsTheMessageAndGoesToBoot()
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		// Removing the token from the server makes the Labo's request find no user.
		lock (Play.Server.Lock) Play.Server.Players.Remove(p.Token);
		Play.Send("HomeRoot/homeField", "OnClickLaboButton");
		Play.Until(() => Play.Find("LaboRoot/CommonDialog(Clone)") != null, "the error dialog");
		Assert.Equal("ユーザー情報が見つかりません。\nタイトルに戻ります。", Play.Text("CommonDialog/messageText"));
		Play.Find("CommonDialog").SendMessage("OnClickOkButton");
		// OK on the error sends the game back to the Boot scene.
		Play.Until(() => StandIn.CurrentScene == "Boot", "Boot");
	}

	[Fact]
	public void InsectBookShowsSixRowsAPageAndTheArrowsPage()
	{
		GameServer.PlayerState p = EnterLabo(999, level: 2, exp: 0, havingExp: 0);
		// A female adult (growth 5, colour 2) of species 8 is recorded; no male stage is.
		Record(p, 8, new int[0], new[] { 5 }, new[] { 2 });
		Play.Send(Field, "OnClickInsectBookButton");
		var rows = Play.Find("DictionaryListView/contentObj").GetComponentsInChildren<DictionaryListItem>();
		// A page holds six rows, and two pages reach species order 9.
		Assert.Equal(6, rows.Length);
		Assert.Equal("1/2", Play.Text("DictionaryListView/pageText"));
		Assert.False(Play.Active("DictionaryListView/leftArrowButton"));
		Assert.Equal("No 001", At<Text>(rows[0], "noText").text);
		// The first species shows its sprite and a coloured male-egg badge but a hidden name; its
		// female-egg badge is grey.
		Assert.Equal("Textures/Insect/1_1_1_1", At<Image>(rows[0], "insectImage").sprite.name);
		Assert.Equal("？？？？？？", At<Text>(rows[0], "nameText").text);
		var badges = rows[0].GetComponentsInChildren<DictionaryListGrowthImage>();
		Assert.Equal(InsectUtil.GetGrowthColor(1), At<Image>(badges.First(b => b.sex == 1 && b.growth == 1), "bgImage").color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), At<Image>(badges.First(b => b.sex == 2 && b.growth == 1), "bgImage").color);
		// The fourth row shows the question icon and its detail cannot be opened.
		Assert.Equal("Textures/Common/ic_question", At<Image>(rows[3], "insectImage").sprite.name);
		Assert.False(At<Button>(rows[3], "detailButton").interactable);

		Play.Send("DictionaryListView", "OnClickRightArrowButton");
		Assert.Equal("2/2", Play.Text("DictionaryListView/pageText"));
		// On the last page the left arrow shows and the right arrow hides.
		Assert.True(Play.Active("DictionaryListView/leftArrowButton") && !Play.Active("DictionaryListView/rightArrowButton"));
		rows = Play.Find("DictionaryListView/contentObj").GetComponentsInChildren<DictionaryListItem>();
		// Order 8 has no species: a placeholder row keeps its number.
		Assert.Equal(new[] { "No 007", "No 008", "No 009" }, rows.Select(r => At<Text>(r, "noText").text));
		// The order 8 placeholder row cannot open a detail.
		Assert.False(At<Button>(rows[1], "detailButton").interactable);
		Assert.Equal("シオカラトンボ", At<Text>(rows[2], "nameText").text);
		// Species 8 sits at No 009 and shows the recorded female adult in colour 2.
		Assert.Equal("Textures/Insect/8_2_5_2", At<Image>(rows[2], "insectImage").sprite.name);
		Play.Send("DictionaryListView", "OnClickLeftArrowButton");
		Assert.Equal("1/2", Play.Text("DictionaryListView/pageText"));
		Play.Send("DictionaryListView", "OnClickCloseButton");
		Assert.Null(Play.Find("DictionaryListView"));
		Play.NoExceptions();
	}

	[Fact]
	public void SpeciesDetailShowsTheSpeciesAndPickingAStageMovesTheSelectionAndImage()
	{
		GameServer.PlayerState p = EnterLabo(999, level: 2, exp: 0, havingExp: 0);
		// Recording the male egg as well gives the detail a stage to open on.
		Record(p, 8, new[] { 1 }, new[] { 5 }, new[] { 2 });
		Play.Send(Field, "OnClickInsectBookButton");
		Play.Send("DictionaryListView", "OnClickRightArrowButton");
		Play.Tap(Play.Find("DictionaryListView/contentObj").GetComponentsInChildren<DictionaryListItem>()[2], "OnClickDetailButton");
		const string View = "DictionaryDetailView";
		Assert.Equal("No 009", Play.Text(View + "/noText"));
		Assert.Equal("シオカラトンボ", Play.Text(View + "/nameText"));
		Assert.Equal("水辺をすいすい飛ぶトンボ。", Play.Text(View + "/descriptionText"));
		Assert.Equal("Textures/Element/ic_element_6", Play.Get<Image>(View + "/elementImage").sprite.name);
		var image = Play.Get<Image>(View + "/insectImage");
		// The detail opens on the male egg, the first recorded stage.
		Assert.Equal("Textures/Insect/8_1_1_1", image.sprite.name);
		var buttons = Play.Find(View).GetComponentsInChildren<DictionaryDetailGrowthButton>();
		// Ten growth buttons are laid out for this species.
		Assert.Equal(10, buttons.Length);
		DictionaryDetailGrowthButton egg = buttons.First(b => b.sex == 1 && b.growth == 1);
		Assert.True(Selected(egg));
		// A stage not reached stays grey and cannot be picked.
		DictionaryDetailGrowthButton larva = buttons.First(b => b.sex == 1 && b.growth == 2);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), At<Image>(larva, "growthImage").color);
		Assert.False(At<Button>(larva, "insectButton").interactable);

		DictionaryDetailGrowthButton adult = buttons.First(b => b.sex == 2 && b.growth == 5 && b.colorId == 1);
		// Tapping the female adult in colour 1 switches the big image to that sprite and moves the
		// selection off the egg.
		Play.Tap(adult, "OnClickInsectButton");
		Assert.Equal("Textures/Insect/8_2_5_1", image.sprite.name);
		Assert.True(Selected(adult) && !Selected(egg));
		// The female adult has its own size rate (95, the male's is 100).
		Assert.Equal(InsectUtil.GetInsectSize(95, 3, 300f), image.GetComponent<RectTransform>().sizeDelta);

		// Back returns to the still-open list; Close instead shuts both views.
		Play.Send(View, "OnClickBackButton");
		Assert.Null(Play.Find(View));
		Assert.NotNull(Play.Find("DictionaryListView"));
		Play.Tap(Play.Find("DictionaryListView/contentObj").GetComponentsInChildren<DictionaryListItem>()[2], "OnClickDetailButton");
		Play.Send(View, "OnClickCloseButton");
		Assert.Null(Play.Find(View));
		Assert.Null(Play.Find("DictionaryListView"));

		// A male record of growth 0 has no button: the detail opens on the question icon.
		Record(p, 8, new[] { 0 }, new[] { 5 }, new[] { 2 });
		Play.Send(Field, "OnClickInsectBookButton");
		Play.Send("DictionaryListView", "OnClickRightArrowButton");
		Play.Tap(Play.Find("DictionaryListView/contentObj").GetComponentsInChildren<DictionaryListItem>()[2], "OnClickDetailButton");
		Assert.Equal("Textures/Common/ic_question", Play.Get<Image>(View + "/insectImage").sprite.name);
		Assert.DoesNotContain(Play.Find(View).GetComponentsInChildren<DictionaryDetailGrowthButton>(), Selected);
		Play.NoExceptions();
	}

	[Fact]
	public void BackButtonGoesHome()
	{
		EnterLabo(999, level: 1, exp: 0, havingExp: 0);
		Play.Send(Field, "OnClickBackButton");
		// Back ends in Home once its field is built.
		Play.Until(() => StandIn.CurrentScene == "Home" && Play.Find("HomeRoot/homeField") != null, "Home");
		Play.NoExceptions();
	}

	[Fact]
	public void ButtonsFollowTheTutorialStatusStoredDataLevelCapAndRelease()
	{
		EnterLabo(999, level: 1, exp: 0, havingExp: 0);
		var field = Play.Get<LaboField>(Field);
		// The level cap comes from the global data, so the MAX case follows whatever that value
		// is.
		int max = Singleton<GlobalGameData>.I.maxLaboLevel;
		// (status, level, stored, released) -> fill, home, book button, book group
		var cases = new (int, int, int, bool, bool, bool, bool, bool)[]
		{
			(999, 1, 0, false, false, true, true, false),
			(999, 1, 5, true, true, true, true, true),
			(999, max, 5, true, false, true, true, true),
			(59, 1, 0, false, true, false, false, false),
			(60, 1, 5, true, false, true, false, true),
		};
		// Each row saves the tutorial status first and then re-runs Initialize on the live field,
		// since the results differ by saved status alone (59, 60 and 999).
		foreach (var (status, level, stored, released, fill, home, book, group) in cases)
		{
			UserPrefsManager.SaveTutorialStatus(status);
			field.Initialize(new UserModel { level = level }, new UserLaboStatusModel { havingExp = stored }, released);
			// The status/level/stored label names the failing row in the assertion message.
			string what = status + "/" + level + "/" + stored;
			Assert.True((fill, home, book, group) == (Interactable("fillingButton"), Interactable("homeButton"),
				Play.Active(Field + "/insectBookButton"), Play.Active(Field + "/insectBookGroup")), what);
			// Only at the cap does the level read MAX, and there the exp gauge is hidden.
			Assert.Equal(level == max ? "MAX" : "1", Play.Text(Field + "/levelText"));
			Assert.Equal(level != max, Play.Active(Field + "/laboExpSlider"));
		}
		// After these Initialize calls the tips group is hidden, though it showed on entry.
		Assert.False(Play.Active(Field + "/tipsGroup"));
	}

	[Fact]
	public void ExpGaugeAnimatesToTheNewExpOrFillsAndReportsALevelUp()
	{
		Play.Fresh();
		// Booting Introduction sets up the singletons without entering the Labo.
		Play.Boot("Introduction");
		// Level 1 needs 120 and level 2 needs 200, replacing the loaded level table.
		Singleton<GlobalGameData>.I.laboLevels = new List<LaboLevelModel> { new LaboLevelModel { level = 1, exp = 120 }, new LaboLevelModel { level = 2, exp = 200 } };
		var gauge = new GameObject("gauge").AddComponent<LaboExpSlider>();
		var slider = gauge.GetComponentsInChildren<Slider>()[0];
		gauge.Initialize(new UserModel { level = 1, exp = 30 });
		// 30 / 120 = 0.25.
		Assert.Equal(0.25f, slider.value, 3);

		var gains = new List<int>();
		UserModel done = null;
		int levelUps = 0;
		gauge.onUpdateExpValue = (value, gain) => gains.Add(gain);
		gauge.onCompleteUpdate = m => done = m;
		gauge.onLevelUp = () => levelUps++;
		var after = new UserModel { level = 1, exp = 90 };
		// Without a level-up the gauge runs from 0.25 towards 90 / 120 = 0.75, so halfway through
		// it sits between 0.3 and 0.7.
		gauge.UpdateGage(after, false);
		Play.Wait(0.5f);
		Assert.InRange(slider.value, 0.3f, 0.7f);
		Play.Wait(1f);
		// onCompleteUpdate gets the very model passed in; the gain reported last is 90 - 30 = 60,
		// with no level-up.
		Assert.Same(after, done);
		Assert.Equal(0f, slider.value);
		Assert.Equal(60, gains.Last());
		Assert.Equal(0, levelUps);

		done = null;
		gains.Clear();
		gauge.Initialize(new UserModel { level = 1, exp = 30 });
		// Passing true runs the gauge up to a level-up instead of a plain update.
		gauge.UpdateGage(new UserModel { level = 2, exp = 0 }, true);
		Play.Wait(1.5f);
		// The level-up fires once, the gauge stops full, onCompleteUpdate is not called, and the
		// gain is 120 - 30 = 90.
		Assert.Equal(1, levelUps);
		Assert.Null(done);
		Assert.Equal(1f, slider.value, 3);
		Assert.Equal(90, gains.Last());
		Play.NoExceptions();
	}

	[Fact]
	public void PagesRunToTheHighestOrderWithARecordAndGapsGetPlaceholderRows()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		// Each group has an order and species id; got decides whether its record holds a male egg
		// or nothing.
		System.Func<int, int, bool, UserDictionaryGroupModel> group = (order, id, got) => new UserDictionaryGroupModel
		{
			insect = new InsectModel { id = id, element = 1, name = "x" }, dictionaryOrder = order, growths = new List<int> { 1, 5 },
			maleSizeRates = new List<int> { 50, 100 }, femaleSizeRates = new List<int> { 50, 100 }, colorNum = 1,
			userDictionary = new UserDictionaryModel { insectId = got ? id : 0, maleGrowths = got ? new List<int> { 1 } : new List<int>(),
				maleColorIds = new List<int>(), femaleGrowths = new List<int>(), femaleColorIds = new List<int>() },
		};
		// Cases are (groups, page text, rows on the first page).
		var cases = new (List<UserDictionaryGroupModel>, string, int)[]
		{
			(new List<UserDictionaryGroupModel>(), "1/0", 0),
			(new List<UserDictionaryGroupModel> { group(6, 6, true), group(7, 7, false) }, "1/1", 6),
			(new List<UserDictionaryGroupModel> { group(1, 1, true), group(13, 13, true) }, "1/3", 6),
		};
		foreach (var (groups, pages, rows) in cases)
		{
			var view = new GameObject("book").AddComponent<DictionaryListView>();
			view.Initialize(groups);
			Assert.Equal(pages, view.GetComponentsInChildren<Text>().First(t => t.name == "pageText").text);
			Assert.Equal(rows, view.GetComponentsInChildren<DictionaryListItem>().Length);
			// Destroy takes effect at the end of a frame, so one Step clears the old view before
			// the next case builds its own.
			Object.Destroy(view.gameObject);
			StandIn.Step();
		}
		Play.NoExceptions();
	}
}
