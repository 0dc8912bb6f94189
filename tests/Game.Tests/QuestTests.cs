// Jobs: the Game scene playing a quest, and the rules they rest on (move math, QuestUtil rolls).
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static QuestUtil;
using static TutorialUtil;
using STATUS = GameDef.GAME_STATUS;

[Collection("game")]
public class QuestTests
{
	/// <summary>
	/// Paths of the common input blocker, the black fade, and the result and encountered-user UIs.
	/// </summary>
	const string Colider = "CommonObjects/CommonColider/coliderObj", Black = "GameRoot/blackColider", Result = "GameRoot/gameResultUi/", Met = "GameRoot/gameEncounteredUserUI/";
	static object Lock => Play.Server.Lock;
	static GameDataManager Data => Singleton<GameDataManager>.I;
	/// <summary>
	/// The quest's status and remaining time are read from the GameDataManager's notif objects.
	/// </summary>
	static STATUS Status => Data.gameStatusNotifObj.Value;
	static float Remain => Data.remainTimeNotifObj.Value;
	static GameProgressUI Progress => UnityEngine.Object.FindObjectOfType<GameProgressUI>();
	static MapSpotButton[] Spots() => Play.Find("GameRoot/mapField/fieldObj").GetComponentsInChildren<MapSpotButton>();
	/// <summary>
	/// Field&lt;T&gt; includes inactive objects, so hidden insects under obstacles are found too.
	/// </summary>
	static T[] Field<T>() => Play.Find("GameRoot/gameField/field").GetComponentsInChildren<T>(true);
	static GameInsect Insect(string hash) => Field<GameInsect>().FirstOrDefault(i => i.questMapInsectModel.hash == hash);
	static T Part<T>(Component c, string child) where T : Component => c.transform.Find(child).GetComponent<T>();
	static bool Shown(Component c, string child) => c.transform.Find(child).gameObject.activeSelf;
	static void Enter(MapSpotButton spot) { Play.Tap(spot, "OnClickMapSpotButton"); Play.Wait(0.5f); }
	/// <summary>
	/// The quest counts as started once the GameDataManager exists and its status is PLAYING.
	/// </summary>
	static bool Started() => Play.Find("GameDataManager") != null && Status == STATUS.PLAYING;
	static void Home() => Play.Until(() => StandIn.CurrentScene == "Home", "Home");

	// The server's clock at that hour today (day is 6-18), or back to the real clock.
	static void At(int? hour) => Play.Server.Now = hour == null ? () => DateTimeOffset.Now : () => new DateTimeOffset(DateTime.Today.AddHours(hour.Value));

	// A new player (tutorial done) on a started quest of map 1, with seeded rolls.
	static PlayerState Quest(int? hour = null)
	{
		PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		// Seeding both the server's Random and Unity's Random with 7 makes the map, spots and
		// rolls repeat from run to run.
		lock (Lock) Play.Server.Random = new System.Random(7);
		UnityEngine.Random.InitState(7);
		Singleton<GlobalGameData>.I.currentQuestMapId = 1;
		CommonUIUtil.ChangeScene("Game");
		At(hour);
		// The clock is set only for the start request and is put back even if the start never
		// comes.
		try { Play.Until(Started, "start"); } finally { At(null); }
		return p;
	}

	static QuestMapInsectModel Bug(string hash, int growth, int escapeRate, bool isHide = false, string under = "") =>
		new QuestMapInsectModel { hash = hash, obstacleHash = under, growth = growth, moveType = 2, escapeRate = escapeRate, isHide = isHide };

	[Fact]
	public void StartRetriesAnErrorBlocksInputUntilTheReplyThenShowsTheMap()
	{
		PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		// Zero stamina makes the start request fail with a retry prompt.
		lock (Lock) { p.User.stamina = 0; p.User.staminaLastUsed = Play.Server.Now().ToUnixTimeSeconds(); }
		Play.Send("homeField", "OnClickExploreButton");
		Play.Send("QuestListItem#1", "OnClickBgButton");
		Play.Until(() => Play.Find("ConfirmDialog") != null, "retry");
		Assert.StartsWith("スタミナが足りません。", Play.Text("ConfirmDialog/messageText"));
		// The failed start leaves the game READY with no spots and no input block.
		Assert.True(Status == STATUS.READY && Spots().Length == 0 && !Play.Active(Colider));
		lock (Lock) p.User.stamina = 5;
		Play.Find("ConfirmDialog").SendMessage("OnClickYesButton");
		// blocked turns true if any frame while waiting shows both blockers up with no map yet.
		bool blocked = false;
		// Hour 12 is daytime, so no night background is expected.
		At(12);
		try { Play.Until(() => { blocked |= Status == STATUS.READY && Spots().Length == 0 && Play.Active(Colider) && Play.Active(Black); return Started(); }, "start"); }
		finally { At(null); }
		Assert.True(blocked, "input is blocked while the start request is out");
		Assert.False(Play.Active(Colider) || Play.Active(Black) || Play.Active("GameRoot/mapField/nightBgImage"));
		Assert.Equal("Textures/Game/Map/bg_map_1", Play.Get<Image>("GameRoot/mapField/bgImage").sprite.name);
		// Spots 1 to 6 sit where the map-1 layout puts them, in order.
		Assert.Equal(Enumerable.Range(1, 6).Select(n => (Vector3)new GameMapData1().GetSpotPosition(n)), Spots().Select(s => s.transform.localPosition));
		Assert.InRange(Remain, 104f, 105f); // 40 + 30 + 35: the new deck's hp
		Assert.Null(Play.Find("StoryBaloonDialog"));
		Assert.Contains("playing: Sounds/BGM/game (loop)", Play.Screen());
		// The retry spent one of the five stamina and the server holds quest map 1.
		lock (Lock) Assert.Equal((4, 1), (p.User.stamina, p.QuestMapId));
		Play.NoExceptions();
	}

	[Fact]
	public void TheTimerCountsDownWhilePlayingAndAtZeroFinishesTheQuestOnce()
	{
		int finishes = 0;
		// The server log hook counts finish requests, so a second finish at zero would show as 2.
		Play.Server.Log = line => { if (line.Contains("/json/quests/finish")) finishes++; };
		try
		{
			PlayerState p = Quest();
			float start = Remain;
			Play.Wait(2f);
			// Two seconds of waiting take about two seconds off the remaining time, and the text
			// shows it to one decimal.
			Assert.InRange(start - Remain, 1.9f, 2.1f);
			Assert.Equal(Remain.ToString("F1"), Part<Text>(Progress, "remainTimeText").text);
			// The result shows when the timer runs out, within at most 120 seconds.
			Play.Until(() => Play.Active("GameRoot/gameResultUi"), "result", 120f);
			Play.Wait(3f);
			// Three seconds after the result the status is FINISH, the timer reads 0.0 and only
			// one finish was sent.
			Assert.Equal((STATUS.FINISH, 0f, "0.0", 1), (Status, Remain, Part<Text>(Progress, "remainTimeText").text, finishes));
			Assert.Null(Play.Find("ConfirmDialog"));
			// Finishing clears the server's quest map id to 0.
			lock (Lock) Assert.Equal(0, p.QuestMapId);
		}
		finally { Play.Server.Log = null; }
		Play.NoExceptions();
	}

	[Fact]
	public void EnteringASpotFadesInWhatItHoldsAndLeavingDestroysIt()
	{
		// Hour 22 is night, so both the map and the spot show the night background.
		Quest(22);
		Assert.True(Play.Active("GameRoot/mapField/nightBgImage"));
		// A spot with an insect under an obstacle is picked so the hidden-insect rule below can be
		// checked.
		MapSpotButton spot = Spots().First(s => s.questMapSpotModel.questMapInsects.Any(i => i.obstacleHash != ""));
		QuestMapSpotModel model = spot.questMapSpotModel;
		spot.gameObject.SendMessage("OnClickMapSpotButton");
		// Five frames after the tap the black fade is partly dark, neither clear nor full.
		StandIn.Frames(5);
		Image black = Play.Get<Image>(Black);
		Assert.True(black.gameObject.activeSelf && 0f < black.color.a && black.color.a < 1f, "the black fade darkens");
		Play.Wait(1.5f);
		Assert.Equal((false, GameDef.FIELD_TYPE.GAME, true), (black.gameObject.activeSelf, Data.fieldTypeNotifObj.Value, Play.Active("GameRoot/gameField/nightBgImage")));
		Assert.Equal("Textures/Game/Spot/bg_spot_" + model.imageType + "_" + model.colorType, Play.Get<Image>("GameRoot/gameField/bgImage").sprite.name);
		Assert.Equal(new Vector2(1300f, 1600f), Play.Get<RectTransform>("GameRoot/gameField/contentObj").sizeDelta);
		Assert.Equal("gameUI", Progress.transform.parent.name);
		// Field objects come out in the model's order: obstacles, then insects, then drop items.
		Assert.Equal(model.questMapObstacles.Select(o => o.hash).Concat(model.questMapInsects.Select(i => i.hash)).Concat(model.questDropItems.Select(d => d.hash)), Field<GameObstacle>()
			.Select(o => o.questMapObstacleModel.hash).Concat(Field<GameInsect>().Select(i => i.questMapInsectModel.hash)).Concat(Field<GameDropItem>().Select(d => d.questDropItemModel.hash)));
		// Insects under an obstacle start inactive; all others start active.
		Assert.All(Field<GameInsect>(), i => Assert.Equal(i.questMapInsectModel.obstacleHash == "", i.gameObject.activeSelf));

		Play.Tap(Play.Get<GameField>("GameRoot/gameField"), "OnSpotBackButton");
		Play.Wait(0.5f);
		// Leaving switches back to the map, hides the spot field and moves the progress UI back to
		// the map UI.
		Assert.Equal((GameDef.FIELD_TYPE.MAP, false, "mapUI"), (Data.fieldTypeNotifObj.Value, Play.Active("GameRoot/gameField"), Progress.transform.parent.name));
		// Every insect, obstacle and drop item of the spot is destroyed, inactive ones included.
		Assert.Empty(Field<GameInsect>().Cast<Component>().Concat(Field<GameObstacle>()).Concat(Field<GameDropItem>()));
		Play.NoExceptions();
	}

	[Fact]
	public void InsectsStopMoveHideAndEscapeJudgedEveryThreeSeconds()
	{
		Quest();
		QuestMapSpotModel model = Spots()[0].questMapSpotModel;
		model.questMapObstacles.Clear();
		model.questDropItems.Clear();
		// Growth 4 never moves or escapes; the rest are adults, hide starts hidden, flee always
		// escapes and move never does at first.
		model.questMapInsects = new[] { Bug("stop", 4, 100), Bug("hide", 5, 100, true), Bug("flee", 5, 100), Bug("move", 5, 0) }.ToList();
		// Seeding here fixes the rolls made while the spot is built.
		UnityEngine.Random.InitState(3);
		Enter(Spots()[0]);
		// flee is judged at once on entry, so its balloon already shows.
		GameInsect stop = Insect("stop"), hide = Insect("hide"), move = Insect("move"), flee = Insect("flee");
		Vector3 stopAt = stop.transform.localPosition, moveAt = move.transform.localPosition, moveImage = move.transform.Find("insectImage").localPosition;
		Assert.True(Shown(flee, "exclamationBaloonImage"), "an escaping insect's balloon shows");
		// Raising the rate after entry means only the next judgement can make this insect flee.
		move.questMapInsectModel.escapeRate = 100;
		Play.Wait(0.9f); // 2.4 s since the spot was built: not judged yet
		// Unity's == reports a destroyed object as null, which is how a removed insect is
		// detected.
		Assert.True(flee == null, "it ran off and was removed");
		Assert.False(Shown(move, "exclamationBaloonImage"));
		Assert.True(move.transform.localPosition != moveAt || move.transform.Find("insectImage").localPosition != moveImage, "the mover moves");
		Play.Wait(1f);
		// At 3.4 seconds the three-second judgement has run and the mover now flees.
		Assert.True(Shown(move, "exclamationBaloonImage"), "the 3 s judgement makes it flee");
		Play.Wait(5f);
		Assert.True(move == null);
		// The fled insects are removed from the spot model too, leaving stop and hide.
		Assert.Equal(new[] { "stop", "hide" }, model.questMapInsects.Select(i => i.hash));
		Assert.Equal(stopAt, stop.transform.localPosition);
		// The hidden insect stays tinted while nobody taps it.
		Assert.NotEqual(Color.white, Part<Image>(hide, "insectImage").color);
		Play.NoExceptions();
	}

	[Fact]
	public void TappingRevealsAHiddenInsectAndSearchingAnObstacleTheOneUnderIt()
	{
		Quest();
		QuestMapSpotModel model = Spots()[0].questMapSpotModel;
		model.questDropItems.Clear();
		// Obstacle types 3 and 4 each hide one insect; hideTypes = { t } adds t to the model's own
		// list.
		model.questMapObstacles = new[] { 3, 4 }.Select(t => new QuestMapObstacleModel { hash = "rock" + t, hideTypes = { t } }).ToList();
		model.questMapInsects = new[] { Bug("hidden", 5, 0, true), Bug("under3", 5, 0, false, "rock3"), Bug("under4", 5, 0, false, "rock4") }.ToList();
		Enter(Spots()[0]);
		Play.Tap(Insect("hidden"), "OnClickInsect");
		// A tap turns the hidden insect white but does not catch it.
		Assert.Equal(Color.white, Part<Image>(Insect("hidden"), "insectImage").color);
		Assert.True(Status == STATUS.PLAYING && Play.Find("GameInsectDialog") == null, "a reveal is no catch");

		foreach (var (hash, slides) in new[] { ("rock3", true), ("rock4", false) }) // 3: GameObstacleHideGroup, 4: GameObstacleHoleGroup
		{
			GameObstacle obstacle = Field<GameObstacle>().First(o => o.questMapObstacleModel.hash == hash);
			GameObstacleGroup g = obstacle.GetComponentsInChildren<GameObstacleGroup>().Single();
			Transform button = g.transform.Find("obstacleButton");
			float x = button.localPosition.x, slid = 0, grew = 0;
			g.gameObject.SendMessage("OnClickObstacleButton");
			// Over 30 frames the largest rightward slide and largest scale of the obstacle button
			// are kept.
			for (int i = 0; i < 30; i++) { StandIn.Step(); slid = Math.Max(slid, button.localPosition.x - x); grew = Math.Max(grew, Math.Abs(button.localScale.x)); }
			// Type 3 slides 40 to the right at scale 1; type 4 does not slide but grows to 1.2.
			Assert.Equal(slides ? (40, 1) : (0, 1.2), (Math.Round(slid), Math.Round(grew, 2)));
			GameInsect insect = Insect("under" + hash.Last());
			Assert.True(insect.gameObject.activeSelf, "the insect under the obstacle appears");
			// The revealed insect takes the obstacle's position as its origin.
			Assert.Equal((Vector2)obstacle.transform.localPosition, insect.GetOriginPos());
			Assert.False(Shown(g, "hideInsectImage"));
		}
		Play.NoExceptions();
	}

	[Fact]
	public void CatchingAnInsectPausesShowsItAndOkRecordsAndRemovesIt()
	{
		Quest();
		MapSpotButton spot = Spots()[0];
		QuestMapSpotModel m = spot.questMapSpotModel;
		QuestMapInsectModel bug = m.questMapInsects.First(i => i.insectId == 2);
		// With escape rate 0 the butterfly cannot run before it is tapped.
		bug.escapeRate = 0;
		Enter(spot);
		Play.Tap(Insect(bug.hash), "OnClickInsect");
		// Catching pauses the quest, and two seconds of waiting take nothing off the timer.
		Assert.Equal(STATUS.PAUSE, Status);
		float remain = Remain;
		Play.Wait(2f);
		Assert.Equal(remain, Remain);
		string d = "GameRoot/gameField/GameInsectDialog(Clone)/";
		// The dialog shows the species, sex mark, stage, size string, exp with a trailing space
		// and the material.
		Assert.Equal(new[] { "チョウの成虫", bug.sex == 1 ? "♂" : "♀", "成虫", InsectUtil.GetSizeString(bug.size), bug.exp + " ", "ふしぎな葉っぱ" },
			new[] { "nameText", "sexText", "growthText", "sizeText", "expText", "itemText" }.Select(t => Play.Text(d + t)));
		Assert.True(Play.Active(d + "okButton"));

		Play.Send(d.TrimEnd('/'), "OnClickOkButton");
		Assert.True(Play.Find("GameInsectDialog") == null && Status == STATUS.PLAYING);
		// OK records one catch under this spot's hash and the insect's hash.
		Assert.Equal((m.hash, bug.hash), (Progress.GetInsectHashes().Single().spotHash, Progress.GetInsectHashes().Single().hash));
		Assert.True(!m.questMapInsects.Contains(bug) && Insect(bug.hash) == null, "the insect is removed");
		// The progress UI counts the one catch.
		Assert.Equal("1", Part<Text>(Progress, "insectNumText").text);
		Play.NoExceptions();
	}

	[Fact]
	public void TutorialQuestsTellTheirStoryAndACatchSaves20Or50AndFinishes()
	{
		// Statuses 10 and 40 run the first and second tutorial quests, save 20 and 50, and use
		// maps 9901 and 9902.
		foreach (var (status, saved, map, story) in new[] { (10, 20, 9901, TUTORIAL_STORY_ID.FIRST_QUEST), (40, 50, 9902, TUTORIAL_STORY_ID.SECOND_QUEST) })
		{
			Play.NewPlayer(status);
			Play.Boot("Home");
			// Story balloons at Home are stepped through until the game moves on to the Game
			// scene.
			Play.Until(() => { if (Play.Find("StoryBaloonDialog") != null) Play.Send("StoryBaloonDialog", "OnClickNext"); return StandIn.CurrentScene == "Game"; }, "Game");
			Play.Until(Started, "start");
			Play.Wait(0.5f);
			// The quest opens on the first scene of its tutorial story.
			Assert.Equal((map, GetTutorialStoryScenes(story)[0].message), (Singleton<GlobalGameData>.I.currentQuestMapId, Play.Text("GameRoot/StoryBaloonDialog(Clone)/messageText")));
			Play.Stories();
			Enter(Spots().Single());
			Play.Stories();
			// Each tutorial spot's obstacles are searched so its single insect can be tapped.
			foreach (GameObstacle o in Field<GameObstacle>()) Play.Tap(o.GetComponentsInChildren<GameObstacleGroup>().Single(), "OnClickObstacleButton");
			Play.Tap(Field<GameInsect>().Single(), "OnClickInsect");
			Play.Wait(1f);
			Play.Send("GameInsectDialog", "OnClickOkButton");
			Play.Stories();
			Play.Wait(1f);
			Assert.Equal((saved, "1 匹"), (UserPrefsManager.GetTutorialStatus(), Play.Text(Result + "insectNumText")));
			Assert.InRange(Remain, 104.9f, 115f); // the clock stands still in the tutorial
			// OK on the result returns to Home, ready for the next tutorial case.
			Play.Send("gameResultUi", "OnClickOkButton");
			Home();
		}
		Play.NoExceptions();
	}

	[Fact]
	public void PickingUpADropItemRecordsItShowsPlusOneAndRemovesIt()
	{
		Quest();
		// A spot with a drop item is chosen, so its single item can be picked up.
		MapSpotButton spot = Spots().First(s => s.questMapSpotModel.questDropItems.Count > 0);
		QuestMapSpotModel m = spot.questMapSpotModel;
		QuestDropItemModel drop = m.questDropItems[0];
		Enter(spot);
		GameDropItem item = Field<GameDropItem>().Single();
		Text plus = Part<Text>(item, "messageText");
		item.gameObject.SendMessage("OnClickDropItemButton");
		// Two taps on the same item still leave a single record.
		item.gameObject.SendMessage("OnClickDropItemButton");
		Assert.Equal((m.hash, drop.hash), (Progress.GetDropItemHashes().Single().spotHash, Progress.GetDropItemHashes().Single().hash));
		Play.Until(() => plus.gameObject.activeSelf, "+1");
		float y = plus.transform.localPosition.y;
		Play.Wait(0.3f);
		// Within 0.3 seconds the +1 rises from below 60 to exactly 60.
		Assert.True(plus.text == "+1" && y < 60f && plus.transform.localPosition.y == 60f, "+1 rises");
		Play.Wait(1.5f);
		// After the pop the item is destroyed and removed from the model, while the record stays.
		Assert.True(item == null && m.questDropItems.Count == 0 && Progress.GetDropItemHashes().Count == 1, "the item is removed");
		Assert.Equal("1", Part<Text>(Progress, "itemNumText").text);
		Play.NoExceptions();
	}

	[Fact]
	public void FinishingShowsTheResultsAndTheServerKeepsTheCatch()
	{
		PlayerState p = Quest();
		QuestMapSpotModel m = Spots().Select(s => s.questMapSpotModel).First(s => s.questDropItems.Count > 0 && s.questMapInsects.Any(i => i.insectId == 2));
		QuestMapInsectModel bug = m.questMapInsects.First(i => i.insectId == 2);
		int drop = m.questDropItems[0].item.id; // 111 or 121: a new player holds 3 of each, 2 of 301
		// Adding hashes directly counts as a catch and a pick-up without tapping them.
		Progress.AddInsectHash(m.hash, bug.hash); // as a catch and a pick-up record them
		Progress.AddDropItemHash(m.hash, m.questDropItems[0].hash);
		// Back ends the quest early and opens the result.
		Play.Send("GameRoot", "OnClickBackButton");
		Play.Until(() => Play.Active(Result + "okButton"), "result");

		Assert.Equal(new[] { "1 匹", bug.exp + " ", "ふしぎな葉っぱ x 1", "x1" }, new[] { "insectNumText", "expText",
			"materialItemGroupObj/QuestResultMaterialItemListItem(Clone)/nameText", "dropItemGroupObj/QuestResultItemListItem(Clone)/itemNumText" }.Select(t => Play.Text(Result + t)));
		// Result insects 1 to 3 show the sprites of deck slots 0 to 2.
		Assert.Equal(new[] { 0, 1, 2 }.Select(i => InsectUtil.GetInsectSpriteByUserInsectModel(InsectUtil.GetUserInsectModelFromDeck(Data.userDeckModel, i))),
			new[] { 1, 2, 3 }.Select(i => Play.Get<Image>(Result + "gameResultInsect" + i + "/insectImage").sprite));
		lock (Lock)
		{
			UserInsectModel got = p.Insects.Last();
			// The server adds one insect to the three owned, a species 2 adult with the bug's sex,
			// colour and size.
			Assert.Equal((4, 2, 5, bug.sex, bug.colorId, bug.size), (p.Insects.Count, got.insectId, got.growth, got.sex, got.colorId, got.sizeType));
			// The drop item goes from 3 to 4 and 301 from 2 to 3; the catch's exp is what the Labo
			// store holds.
			Assert.Equal((4, 3, bug.exp), (p.Items[drop], p.Items[301], p.LaboStatus.havingExp));
		}
		Play.NoExceptions();
	}

	[Fact]
	public void TheMetPlayerIsShownYesGreetsForARewardNoGoesHome()
	{
		foreach (bool yes in new[] { true, false })
		{
			// Each answer runs on a new quest, since each pass ends back at Home.
			PlayerState p = Quest();
			Play.Send("GameRoot", "OnClickBackButton");
			Play.Until(() => Play.Active(Result + "okButton"), "result");
			Play.Send("gameResultUi", "OnClickOkButton");
			Play.Until(() => Play.Active(Met + "actionInfoObj"), "encounter");
			PlayerState met = Play.Server.FindById(p.EncounteredUserId);
			int greets, held;
			// Greet count and held items plus stored exp are taken before answering, to compare
			// after Home.
			lock (Lock) { greets = met.GreetNum; held = p.Items.Values.Sum() + p.LaboStatus.havingExp; }
			// The met player's name, level and three deck insects are shown.
			Assert.Equal((met.User.name, "Lv " + met.User.level, 3), (Play.Text(Met + "userNameText"), Play.Text(Met + "userLevelText"),
				Play.Find(Met + "userInsectsObj").GetComponentsInChildren<GameEncounteredUserInsect>().Length));
			if (yes)
			{
				Play.Send("gameEncounteredUserUI", "OnClickYesButton");
				Assert.EndsWith("を手に入れた！", Play.Text("CommonDialog/messageText"));
				Play.Send("CommonDialog", "OnClickOkButton");
			}
			else Play.Send("gameEncounteredUserUI", "OnClickNoButton");
			Home();
			// Only Yes raises the met player's greet count by one and the player's holdings.
			lock (Lock) Assert.Equal((greets + (yes ? 1 : 0), yes), (met.GreetNum, p.Items.Values.Sum() + p.LaboStatus.havingExp > held));
		}
		Play.NoExceptions();
	}

	[Fact]
	public void WalkersPingPongFacingTheirWayAndJumpersHopInSteps()
	{
		Play.Fresh();
		InsectMoveAnimation Mover(int moveType)
		{
			var go = new GameObject("mover");
			// Movers start at x 100, so a walk over 150 swings between 25 and 175.
			go.transform.localPosition = new Vector3(100f, 50f);
			var image = new GameObject("image").AddComponent<Image>();
			image.transform.SetParent(go.transform, false);
			InsectMoveAnimation m = InsectMoveAnimation.AddInsectMoveAnimation(go, moveType);
			m.Initialize(image, true, false, 1f);
			m.SetWalkMoveValue(150f);
			return m;
		}
		// X jumps the mover to time t and rounds x to three decimals.
		float X(InsectMoveAnimation m, float t) { m.SetTime(t); m.UpdateMoveAnimation(); return (float)Math.Round(m.transform.localPosition.x, 3); }

		InsectMoveAnimation walk = Mover(2);
		float d = walk.GetWalkDuration();
		// Walking is a linear ping-pong: 25 at the start, 62.5 at d/8, 175 at d/2 and 25 again at
		// d.
		Assert.Equal(new[] { 25f, 62.5f, 100f, 175f, 100f, 25f }, new[] { 0f, d / 8, d / 4, d / 2, d * 3 / 4, d }.Select(t => X(walk, t)));
		X(walk, d / 4);
		// Moving in +x the image is mirrored (negative x scale); on the way back it is not.
		Assert.True(walk.IsReverseImage() && walk.transform.Find("image").localScale.x < 0, "faces back on the way out");
		X(walk, d * 3 / 4);
		Assert.False(walk.IsReverseImage());
		// A jumper moves in steps of 25 each second at first: 25, 50, 75, reaching 175 and 100
		// later.
		Assert.Equal(new[] { 25f, 50f, 75f, 175f, 100f }, new[] { 0f, 1f, 2f, 6f, 9f }.Select(t => X(Mover(4), t)));
		// An unknown move type falls back to the larva animation.
		Assert.IsType<LarvaInsectMoveAnimation>(Mover(99));
	}

	[Fact]
	public void QuestUtilRollsAtItsRatesAndPicksObstacleKinds()
	{
		UnityEngine.Random.InitState(11);
		// Each rate counts hits in 2000 rolls, rounded to one decimal.
		double Rate(Func<bool> roll) => Math.Round(Enumerable.Range(0, 2000).Count(_ => roll()) / 2000.0, 1);
		QuestMapInsectModel bug = Bug("b", 5, 30);
		// Escape rate 30 escapes three times in ten and moves seven in ten; IsWalk(2) is a coin
		// toss, IsWalk(1) never walks.
		Assert.Equal((0.3, 0.7, 0.5, 0.0), (Rate(() => IsEscape(bug)), Rate(() => IsMoveInsect(bug)), Rate(() => IsWalk(2)), Rate(() => IsWalk(1))));
		bug.escapeRate = 100;
		Assert.Equal(1.0, Rate(() => IsEscape(bug)));
		foreach (int growth in new[] { 1, 4 })
		{
			bug.growth = growth;
			// Eggs (growth 1) and growth 4 never escape or move, whatever their escape rate.
			Assert.Equal(0.0, Rate(() => IsEscape(bug) || IsMoveInsect(bug)));
		}

		OBSTACLE_GROUP_TYPE Kind(bool insect, params int[] types) => GetObstacleGroupType(new QuestMapObstacleModel { hideTypes = types.ToList() }, insect);
		// With no insect, hide types 1 and 4 give a hole but 1, 2 and 3 give none; an insect with
		// no hide types gives none.
		Assert.Equal((OBSTACLE_GROUP_TYPE.HOLE, OBSTACLE_GROUP_TYPE.NONE, OBSTACLE_GROUP_TYPE.NONE), (Kind(false, 1, 4), Kind(false, 1, 2, 3), Kind(true)));
		// For an insect, hide types 2 and 3 yield both silhouette and hide over 200 picks.
		Assert.Equal(new[] { OBSTACLE_GROUP_TYPE.SILHOUETTE, OBSTACLE_GROUP_TYPE.HIDE }, Enumerable.Range(0, 200).Select(_ => Kind(true, 2, 3)).Distinct().OrderBy(k => k));
		// 40 + 35 = 75: the empty second slot adds nothing.
		Assert.Equal(75, GetInitRemainTime(new UserDeckModel { userInsect1 = new UserInsectModel { hp = 40 }, userInsect3 = new UserInsectModel { hp = 35 } }));
	}
}
