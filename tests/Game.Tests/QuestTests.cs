// Issue 7's jobs: the Game scene playing a quest (start, countdown, spots, insects, obstacles, catches,
// drop items, results, encounter and greet), and the rules they rest on (move math, QuestUtil rolls).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using STATUS = GameDef.GAME_STATUS;

[Collection("game")]
public class QuestTests
{
	static GameDataManager Data { get { return Singleton<GameDataManager>.I; } }
	static STATUS Status { get { return Data.gameStatusNotifObj.Value; } }
	static GameProgressUI Progress { get { return UnityEngine.Object.FindObjectOfType<GameProgressUI>(); } }
	static MapSpotButton[] Spots() { return Play.Find("GameRoot/mapField/fieldObj").GetComponentsInChildren<MapSpotButton>(); }
	static T[] Field<T>() { return Play.Find("GameRoot/gameField/field").GetComponentsInChildren<T>(true); }
	static T Part<T>(Component c, string child) where T : Component { return c.transform.Find(child).GetComponent<T>(); }
	static void Tap(Component c, string method) { c.gameObject.SendMessage(method); Play.Wait(1f); }
	static void Enter(MapSpotButton spot) { Tap(spot, "OnClickMapSpotButton"); Play.Wait(0.5f); }
	static bool Started() { return Play.Find("GameDataManager") != null && Status == STATUS.PLAYING; }

	/// <summary>The server's clock at that hour today (day is 6-18), or back to the real clock.</summary>
	static void At(int? hour)
	{
		DateTime t = DateTime.Today.AddHours(hour ?? 0);
		Play.Server.Now = hour == null ? () => DateTimeOffset.Now : () => new DateTimeOffset(t, TimeZoneInfo.Local.GetUtcOffset(t));
	}

	/// <summary>A registered player (tutorial done) on the quest map, started as Home's quest list starts it.</summary>
	static GameServer.PlayerState Quest(int mapId, int seed = 7)
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		lock (Play.Server.Lock) Play.Server.Random = new System.Random(seed);
		UnityEngine.Random.InitState(seed);
		Singleton<GlobalGameData>.I.currentQuestMapId = mapId;
		CommonUIUtil.ChangeScene("Game");
		Play.Until(Started, "the quest to start");
		return p;
	}

	/// <summary>Taps through the story balloons on screen.</summary>
	static void Stories()
	{
		while (Play.Find("StoryBaloonDialog") != null) Play.Send("StoryBaloonDialog", "OnClickNext");
	}

	static QuestMapInsectModel Bug(string hash, int growth, int escapeRate, bool isHide = false, string under = "")
	{
		return new QuestMapInsectModel
		{
			hash = hash, obstacleHash = under, insectId = 2, growth = growth, sex = 1, colorId = 1, size = 3, sizeRate = 100,
			moveType = 2, position = 1, escapeRate = escapeRate, isHide = isHide, exp = 10,
			insect = new InsectModel { id = 2, element = 2, name = "モンシロチョウ" }, item = new ItemModel(),
		};
	}

	// ---- jobs ------------------------------------------------------------------------------

	[Fact]
	public void StartingFromTheQuestListBlocksInputUntilTheReplyThenShowsTheMapAndPlays()
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		Play.Send("homeField", "OnClickExploreButton");
		Play.Find("QuestListItem#1").SendMessage("OnClickBgButton");
		bool blocked = false;
		At(12);
		try
		{
			Play.Until(() =>
			{
				if (StandIn.CurrentScene == "Game" && Play.Find("GameDataManager") != null && Status == STATUS.READY && Spots().Length == 0
					&& Play.Active("CommonObjects/CommonColider/coliderObj") && Play.Active("GameRoot/blackColider")) blocked = true;
				return Started();
			}, "PLAYING");
		}
		finally { At(null); }
		Assert.True(blocked, "input is blocked while the start request is out");
		Assert.False(Play.Active("CommonObjects/CommonColider/coliderObj"));
		Assert.False(Play.Active("GameRoot/blackColider"));
		Assert.Equal("Textures/Game/Map/bg_map_1", Play.Get<Image>("GameRoot/mapField/bgImage").sprite.name);
		var map = new GameMapData1();
		MapSpotButton[] spots = Spots();
		Assert.Equal(6, spots.Length);
		for (int i = 0; i < 6; i++) Assert.Equal((Vector3)map.GetSpotPosition(i + 1), spots[i].transform.localPosition);
		Assert.False(Play.Active("GameRoot/mapField/nightBgImage"));
		Assert.InRange(Data.remainTimeNotifObj.Value, 104f, 105f); // 40 + 30 + 35: the new deck's hp
		Assert.True(Play.Get<Button>("GameRoot/mapField/finishButton").interactable);
		Assert.Null(Play.Find("StoryBaloonDialog"));
		Assert.Contains("playing: Sounds/BGM/game (loop)", Play.Screen());
		lock (Play.Server.Lock) Assert.Equal((4, 1), (p.User.stamina, p.QuestMapId));
		Play.NoExceptions();
	}

	[Fact]
	public void AStartErrorOffersARetryAndTheTutorialStatusPicksTheStory()
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		lock (Play.Server.Lock) { p.User.stamina = 0; p.User.staminaLastUsed = Play.Server.Now().ToUnixTimeSeconds(); }
		Singleton<GlobalGameData>.I.currentQuestMapId = 1;
		CommonUIUtil.ChangeScene("Game");
		Play.Until(() => Play.Find("ConfirmDialog") != null, "the retry dialog");
		Assert.StartsWith("スタミナが足りません。", Play.Text("ConfirmDialog/messageText"));
		Assert.Equal(STATUS.READY, Status);
		Assert.Empty(Spots());
		Assert.False(Play.Active("CommonObjects/CommonColider/coliderObj"));
		lock (Play.Server.Lock) p.User.stamina = 5;
		Play.Send("ConfirmDialog", "OnClickYesButton");
		Play.Until(Started, "the retried start");
		Assert.Equal(6, Spots().Length);

		foreach (var (status, map, story) in new[] { (10, 9901, TutorialUtil.TUTORIAL_STORY_ID.FIRST_QUEST), (30, 9902, TutorialUtil.TUTORIAL_STORY_ID.SECOND_QUEST) })
		{
			Play.NewPlayer(status);
			Play.Boot("Home");
			Stories();
			Singleton<GlobalGameData>.I.currentQuestMapId = map;
			CommonUIUtil.ChangeScene("Game");
			Play.Until(Started, "the tutorial quest");
			Play.Wait(0.5f);
			Assert.Equal(TutorialUtil.GetTutorialStoryScenes(story)[0].message, Play.Text("GameRoot/StoryBaloonDialog(Clone)/messageText"));
			Assert.False(Play.Get<Button>("GameRoot/mapField/finishButton").interactable);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void TheTimerCountsDownWhilePlayingAndAtZeroFinishesTheQuestOnce()
	{
		int finishes = 0;
		Play.Server.Log = line => { if (line.Contains("/json/quests/finish")) System.Threading.Interlocked.Increment(ref finishes); };
		try
		{
			GameServer.PlayerState p = Quest(1);
			float start = Data.remainTimeNotifObj.Value;
			Play.Wait(2f);
			Assert.InRange(start - Data.remainTimeNotifObj.Value, 1.9f, 2.1f);
			Assert.Equal(Data.remainTimeNotifObj.Value.ToString("F1"), Play.Text("GameRoot/mapField/mapUI/GameProgressUI(Clone)/remainTimeText"));
			Play.Until(() => Play.Active("GameRoot/gameResultUi"), "the result", 120f);
			Play.Wait(3f);
			Assert.Equal(STATUS.FINISH, Status);
			Assert.Equal(0f, Data.remainTimeNotifObj.Value);
			Assert.Equal("0.0", Play.Text("GameRoot/mapField/mapUI/GameProgressUI(Clone)/remainTimeText"));
			Assert.Equal(1, finishes);
			Assert.Null(Play.Find("ConfirmDialog"));
			lock (Play.Server.Lock) Assert.Equal(0, p.QuestMapId);
		}
		finally { Play.Server.Log = null; }
		Play.NoExceptions();
	}

	[Fact]
	public void EnteringASpotFadesToItsFieldWithWhatItHoldsAndLeavingDestroysThem()
	{
		At(22);
		try { Quest(1); } finally { At(null); }
		Assert.True(Play.Active("GameRoot/mapField/nightBgImage"));
		MapSpotButton spot = Spots().First(s => s.questMapSpotModel.questMapObstacles.Count > 0 && s.questMapSpotModel.questMapInsects.Any(i => i.obstacleHash != ""));
		QuestMapSpotModel model = spot.questMapSpotModel;
		spot.SendMessage("OnClickMapSpotButton");
		StandIn.Frames(5);
		Image black = Play.Get<Image>("GameRoot/blackColider");
		Assert.True(black.gameObject.activeSelf && 0f < black.color.a && black.color.a < 1f, "the black fade darkens");
		Play.Wait(1.5f);
		Assert.False(black.gameObject.activeSelf);
		Assert.Equal(GameDef.FIELD_TYPE.GAME, Data.fieldTypeNotifObj.Value);
		Assert.True(Play.Active("GameRoot/gameField/nightBgImage"));
		Assert.Equal("Textures/Game/Spot/bg_spot_" + model.imageType + "_" + model.colorType, Play.Get<Image>("GameRoot/gameField/bgImage").sprite.name);
		Assert.Equal(new Vector2(1300f, 1600f), Play.Get<RectTransform>("GameRoot/gameField/contentObj").sizeDelta);
		Assert.Equal("gameUI", Progress.transform.parent.name);
		Assert.Equal(model.questMapObstacles.Select(o => o.hash), Field<GameObstacle>().Select(o => o.questMapObstacleModel.hash));
		Assert.Equal(model.questMapInsects.Select(i => i.hash), Field<GameInsect>().Select(i => i.questMapInsectModel.hash));
		Assert.Equal(model.questDropItems.Select(d => d.hash), Field<GameDropItem>().Select(d => d.questDropItemModel.hash));
		Assert.All(Field<GameInsect>(), i => Assert.Equal(i.questMapInsectModel.obstacleHash == "", i.gameObject.activeSelf));

		Tap(Play.Get<GameField>("GameRoot/gameField"), "OnSpotBackButton");
		Play.Wait(0.5f);
		Assert.Equal(GameDef.FIELD_TYPE.MAP, Data.fieldTypeNotifObj.Value);
		Assert.False(Play.Active("GameRoot/gameField"));
		Assert.Equal("mapUI", Progress.transform.parent.name);
		Assert.Empty(Field<GameInsect>());
		Assert.Empty(Field<GameObstacle>());
		Assert.Empty(Field<GameDropItem>());
		Play.NoExceptions();
	}

	[Fact]
	public void InsectsStopMoveHideAndEscapeByTheirRollsEveryThreeSeconds()
	{
		Quest(1);
		MapSpotButton spot = Spots()[0];
		spot.questMapSpotModel.questMapObstacles.Clear();
		spot.questMapSpotModel.questDropItems.Clear();
		spot.questMapSpotModel.questMapInsects = new[] { Bug("stop", 4, 100), Bug("hide", 5, 100, true), Bug("flee", 5, 100), Bug("move", 5, 0) }.ToList();
		UnityEngine.Random.InitState(3);
		Enter(spot);
		GameInsect Get(string hash) { return Field<GameInsect>().FirstOrDefault(i => i.questMapInsectModel.hash == hash); }
		GameInsect stop = Get("stop"), hide = Get("hide"), move = Get("move"), flee = Get("flee");
		Vector3 stopAt = stop.transform.localPosition, moveAt = move.transform.localPosition, moveImage = Part<Image>(move, "insectImage").transform.localPosition;
		Assert.True(Part<Image>(flee, "exclamationBaloonImage").gameObject.activeSelf, "an escaping insect's balloon shows");
		Assert.NotEqual(Color.white, Part<Image>(hide, "insectImage").color);
		move.questMapInsectModel.escapeRate = 100;
		Play.Wait(0.9f); // 2.4 s since the spot was built: not judged yet
		Assert.True(flee == null, "it ran off and was removed");
		Assert.False(Part<Image>(move, "exclamationBaloonImage").gameObject.activeSelf);
		Assert.True(move.transform.localPosition != moveAt || Part<Image>(move, "insectImage").transform.localPosition != moveImage, "the mover moves");
		Play.Wait(1f);
		Assert.True(Part<Image>(move, "exclamationBaloonImage").gameObject.activeSelf, "the 3 s judgement makes it flee");
		Play.Wait(5f);
		Assert.Null(Get("move"));
		Assert.Equal(new[] { "stop", "hide" }, spot.questMapSpotModel.questMapInsects.Select(i => i.hash));
		Assert.Equal(stopAt, stop.transform.localPosition);
		Assert.NotEqual(Color.white, Part<Image>(hide, "insectImage").color);
		Play.NoExceptions();
	}

	[Fact]
	public void TappingAHiddenInsectRevealsItAndSearchingAnObstacleShowsTheInsectUnderIt()
	{
		Quest(1);
		MapSpotButton spot = Spots()[0];
		QuestMapSpotModel model = spot.questMapSpotModel;
		model.questDropItems.Clear();
		model.questMapObstacles = new[] { 3, 4 }.Select(t => new QuestMapObstacleModel { hash = "rock" + t, id = t, name = "石", position = 1, hideTypes = { t } }).ToList();
		model.questMapInsects = new[] { Bug("hidden", 5, 0, true), Bug("under3", 5, 0, false, "rock3"), Bug("under4", 5, 0, false, "rock4") }.ToList();
		Enter(spot);
		GameInsect Get(string hash) { return Field<GameInsect>().First(i => i.questMapInsectModel.hash == hash); }

		Tap(Get("hidden"), "OnClickInsect");
		Assert.Equal(Color.white, Part<Image>(Get("hidden"), "insectImage").color);
		Assert.Equal(STATUS.PLAYING, Status);
		Assert.Null(Play.Find("GameInsectDialog"));

		foreach (var (hash, group) in new[] { ("rock3", typeof(GameObstacleHideGroup)), ("rock4", typeof(GameObstacleHoleGroup)) })
		{
			GameObstacle obstacle = Field<GameObstacle>().First(o => o.questMapObstacleModel.hash == hash);
			GameObstacleGroup g = obstacle.GetComponentsInChildren<GameObstacleGroup>().Single();
			Assert.IsType(group, g);
			Transform button = g.transform.Find("obstacleButton");
			Vector3 at = button.localPosition;
			float slid = 0, grew = 0;
			g.SendMessage("OnClickObstacleButton");
			for (int i = 0; i < 30; i++) { StandIn.Step(); slid = Math.Max(slid, button.localPosition.x - at.x); grew = Math.Max(grew, Math.Abs(button.localScale.x)); }
			if (group == typeof(GameObstacleHideGroup)) Assert.InRange(slid, 39f, 41f); else Assert.InRange(grew, 1.19f, 1.21f);
			GameInsect insect = Get(hash == "rock3" ? "under3" : "under4");
			Assert.True(insect.gameObject.activeSelf, "the insect under the obstacle appears");
			Assert.Equal((Vector2)obstacle.transform.localPosition, insect.GetOriginPos());
			Assert.False(g.transform.Find("hideInsectImage").gameObject.activeSelf);
			Assert.Equal(Color.white, Part<Image>(insect, "insectImage").color);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void CatchingAnInsectPausesShowsItAndOkRecordsAndRemovesIt()
	{
		Quest(1);
		MapSpotButton spot = Spots()[0];
		QuestMapInsectModel bug = spot.questMapSpotModel.questMapInsects.First(i => i.insectId == 2);
		bug.escapeRate = 0;
		Enter(spot);
		GameInsect insect = Field<GameInsect>().First(i => i.questMapInsectModel == bug);
		Tap(insect, "OnClickInsect");
		Assert.Equal(STATUS.PAUSE, Status);
		float remain = Data.remainTimeNotifObj.Value;
		Play.Wait(2f);
		Assert.Equal(remain, Data.remainTimeNotifObj.Value);
		string d = "GameRoot/gameField/GameInsectDialog(Clone)/";
		Assert.Equal("チョウの成虫", Play.Text(d + "nameText"));
		Assert.Equal(bug.sex == 1 ? "♂" : "♀", Play.Text(d + "sexText"));
		Assert.Equal("成虫", Play.Text(d + "growthText"));
		Assert.Equal(InsectUtil.GetSizeString(bug.size), Play.Text(d + "sizeText"));
		Assert.Equal(bug.exp + " ", Play.Text(d + "expText"));
		Assert.Equal("ふしぎな葉っぱ", Play.Text(d + "itemText"));
		Assert.True(Play.Active(d + "okButton"));

		Play.Send(d.TrimEnd('/'), "OnClickOkButton");
		Assert.Null(Play.Find("GameInsectDialog"));
		Assert.Equal(STATUS.PLAYING, Status);
		Assert.Equal((spot.questMapSpotModel.hash, bug.hash), (Progress.GetInsectHashes().Single().spotHash, Progress.GetInsectHashes().Single().hash));
		Assert.DoesNotContain(bug, spot.questMapSpotModel.questMapInsects);
		Assert.DoesNotContain(Field<GameInsect>(), i => i.questMapInsectModel == bug);
		Assert.Equal("1", Play.Text("GameRoot/gameField/gameUI/GameProgressUI(Clone)/insectNumText"));
		Play.NoExceptions();
	}

	[Fact]
	public void TutorialCatchesSave20Then50AndFinishTheQuest()
	{
		foreach (var (status, saved, map) in new[] { (10, 20, 9901), (40, 50, 9902) })
		{
			GameServer.PlayerState p = Play.NewPlayer(status);
			Play.Boot("Home");
			Play.Until(() => { if (Play.Find("StoryBaloonDialog") != null) Play.Send("StoryBaloonDialog", "OnClickNext"); return StandIn.CurrentScene == "Game"; }, "the Home story to lead into the quest");
			Play.Until(Started, "the tutorial quest");
			Assert.Equal(map, Singleton<GlobalGameData>.I.currentQuestMapId);
			Stories();
			Enter(Spots().Single());
			Stories();
			foreach (GameObstacle o in Field<GameObstacle>()) Tap(o.GetComponentsInChildren<GameObstacleGroup>().Single(), "OnClickObstacleButton");
			Tap(Field<GameInsect>().Single(), "OnClickInsect");
			Play.Wait(1f);
			Play.Send("GameInsectDialog", "OnClickOkButton");
			Assert.Equal(status, UserPrefsManager.GetTutorialStatus());
			Stories();
			Play.Wait(1f);
			Assert.Equal(saved, UserPrefsManager.GetTutorialStatus());
			Assert.True(Play.Active("GameRoot/gameResultUi"));
			Assert.Equal("1 匹", Play.Text("GameRoot/gameResultUi/insectNumText"));
			lock (Play.Server.Lock) Assert.Contains(p.Insects, i => i.insectId == (map == 9901 ? 2 : 5) && i.growth == 5);
			Assert.InRange(Data.remainTimeNotifObj.Value, 104.9f, 115f); // the clock stands still in the tutorial
			Play.Send("gameResultUi", "OnClickOkButton");
			Play.Until(() => StandIn.CurrentScene == "Home", "Home");
		}
		Play.NoExceptions();
	}

	[Fact]
	public void PickingUpADropItemRecordsItsHashShowsPlusOneAndRemovesIt()
	{
		Quest(1);
		MapSpotButton spot = Spots().First(s => s.questMapSpotModel.questDropItems.Count > 0);
		QuestDropItemModel drop = spot.questMapSpotModel.questDropItems[0];
		Enter(spot);
		GameDropItem item = Field<GameDropItem>().First(i => i.questDropItemModel == drop);
		Text plus = Part<Text>(item, "messageText");
		item.SendMessage("OnClickDropItemButton");
		item.SendMessage("OnClickDropItemButton");
		Assert.Equal((spot.questMapSpotModel.hash, drop.hash), (Progress.GetDropItemHashes().Single().spotHash, Progress.GetDropItemHashes().Single().hash));
		Play.Until(() => plus.gameObject.activeSelf, "+1");
		Assert.Equal("+1", plus.text);
		float y = plus.transform.localPosition.y;
		Play.Wait(0.3f);
		Assert.Equal(60f, plus.transform.localPosition.y);
		Assert.True(y < 60f, "+1 rises");
		Play.Wait(1.5f);
		Assert.True(item == null, "the item is removed");
		Assert.DoesNotContain(drop, spot.questMapSpotModel.questDropItems);
		Assert.Single(Progress.GetDropItemHashes());
		Assert.Equal("1", Play.Text("GameRoot/gameField/gameUI/GameProgressUI(Clone)/itemNumText"));
		Play.NoExceptions();
	}

	[Fact]
	public void FinishingShowsTheResultsAndTheServerKeepsWhatWasCaught()
	{
		GameServer.PlayerState p = Quest(1);
		MapSpotButton spot = Spots().First(s => s.questMapSpotModel.questDropItems.Count > 0 && s.questMapSpotModel.questMapInsects.Any(i => i.insectId == 2));
		QuestMapInsectModel bug = spot.questMapSpotModel.questMapInsects.First(i => i.insectId == 2);
		ItemModel dropped = spot.questMapSpotModel.questDropItems[0].item;
		bug.escapeRate = 0;
		int insects, items, material, exp;
		lock (Play.Server.Lock) { insects = p.Insects.Count; p.Items.TryGetValue(dropped.id, out items); p.Items.TryGetValue(301, out material); exp = p.LaboStatus.havingExp; }
		Enter(spot);
		Tap(Field<GameInsect>().First(i => i.questMapInsectModel == bug), "OnClickInsect");
		Play.Wait(1f);
		Play.Send("GameInsectDialog", "OnClickOkButton");
		Tap(Field<GameDropItem>()[0], "OnClickDropItemButton");
		Play.Wait(1f);
		Tap(Play.Get<GameField>("GameRoot/gameField"), "OnSpotBackButton");
		Play.Send("GameRoot", "OnClickBackButton");
		Play.Until(() => Play.Active("GameRoot/gameResultUi/okButton"), "the result");

		string r = "GameRoot/gameResultUi/";
		Assert.Equal("1 匹", Play.Text(r + "insectNumText"));
		Assert.Equal(bug.exp + " ", Play.Text(r + "expText"));
		Assert.Equal("ふしぎな葉っぱ x 1", Play.Text(r + "materialItemGroupObj/QuestResultMaterialItemListItem(Clone)/nameText"));
		Assert.Equal("x1", Play.Text(r + "dropItemGroupObj/QuestResultItemListItem(Clone)/itemNumText"));
		UserDeckModel deck = Data.userDeckModel;
		for (int i = 0; i < 3; i++)
			Assert.Equal(InsectUtil.GetInsectSpriteByUserInsectModel(InsectUtil.GetUserInsectModelFromDeck(deck, i)), Play.Get<Image>(r + "gameResultInsect" + (i + 1) + "/insectImage").sprite);
		lock (Play.Server.Lock)
		{
			Assert.Equal(insects + 1, p.Insects.Count);
			UserInsectModel got = p.Insects.Last();
			Assert.Equal((2, 5, bug.sex, bug.colorId, bug.size), (got.insectId, got.growth, got.sex, got.colorId, got.sizeType));
			Assert.Equal(items + (dropped.id == 301 ? 2 : 1), p.Items[dropped.id]);
			Assert.Equal(material + (dropped.id == 301 ? 2 : 1), p.Items[301]);
			Assert.Equal(exp + bug.exp, p.LaboStatus.havingExp);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void TheMetPlayerIsShownAndYesGreetsForARewardWhileNoGoesHome()
	{
		foreach (bool yes in new[] { true, false })
		{
			GameServer.PlayerState p = Quest(1);
			Play.Send("GameRoot", "OnClickBackButton");
			Play.Until(() => Play.Active("GameRoot/gameResultUi/okButton"), "the result");
			Play.Send("gameResultUi", "OnClickOkButton");
			Play.Until(() => Play.Active("GameRoot/gameEncounteredUserUI/actionInfoObj"), "the encounter");
			GameServer.PlayerState met = Play.Server.FindById(p.EncounteredUserId);
			int greets, held;
			lock (Play.Server.Lock) { greets = met.GreetNum; held = p.Items.Values.Sum() + p.LaboStatus.havingExp; }
			Assert.Equal(met.User.name, Play.Text("GameRoot/gameEncounteredUserUI/userNameText"));
			Assert.Equal("Lv " + met.User.level, Play.Text("GameRoot/gameEncounteredUserUI/userLevelText"));
			Assert.Equal(met.Deck.Length, Play.Find("GameRoot/gameEncounteredUserUI/userInsectsObj").GetComponentsInChildren<GameEncounteredUserInsect>().Length);
			Assert.False(Play.Active("GameRoot/gameResultUi"));
			if (yes)
			{
				Play.Send("gameEncounteredUserUI", "OnClickYesButton");
				Assert.EndsWith("を手に入れた！", Play.Text("CommonDialog/messageText"));
				Play.Send("CommonDialog", "OnClickOkButton");
			}
			else Play.Send("gameEncounteredUserUI", "OnClickNoButton");
			Play.Until(() => StandIn.CurrentScene == "Home", "Home");
			lock (Play.Server.Lock)
			{
				Assert.Equal(greets + (yes ? 1 : 0), met.GreetNum);
				Assert.Equal(yes, p.Items.Values.Sum() + p.LaboStatus.havingExp > held);
			}
		}
		Play.NoExceptions();
	}

	// ---- rules -----------------------------------------------------------------------------

	[Fact]
	public void WalkersPingPongAroundTheirOriginFacingTheWayTheyGoAndJumpersHopInSteps()
	{
		Play.Fresh();
		InsectMoveAnimation Mover(int moveType)
		{
			var go = new GameObject("mover");
			go.transform.localPosition = new Vector3(100f, 50f);
			var image = new GameObject("image").AddComponent<Image>();
			image.transform.SetParent(go.transform, false);
			InsectMoveAnimation m = InsectMoveAnimation.AddInsectMoveAnimation(go, moveType);
			m.Initialize(image, true, false, 1f);
			m.SetWalkMoveValue(150f);
			return m;
		}
		float X(InsectMoveAnimation m, float t) { m.SetTime(t); m.UpdateMoveAnimation(); return m.transform.localPosition.x; }

		InsectMoveAnimation walk = Mover(2);
		Assert.IsType<WalkInsectMoveAnimation>(walk);
		float d = walk.GetWalkDuration();
		Assert.Equal(new[] { 25f, 62.5f, 100f, 175f, 100f, 25f }, new[] { 0f, d / 8, d / 4, d / 2, d * 3 / 4, d }.Select(t => (float)Math.Round(X(walk, t), 3)));
		X(walk, d / 4);
		Assert.True(walk.IsReverseImage() && walk.transform.Find("image").localScale.x < 0, "faces back on the way out");
		X(walk, d * 3 / 4);
		Assert.False(walk.IsReverseImage());
		walk.SetOriginPosTime();
		walk.UpdateMoveAnimation();
		Assert.Equal(100f, walk.transform.localPosition.x, 3);

		InsectMoveAnimation jump = Mover(4);
		Assert.Equal(new[] { 25f, 50f, 75f, 175f, 100f }, new[] { 0f, 1f, 2f, 6f, 9f }.Select(t => (float)Math.Round(X(jump, t), 3)));

		InsectMoveAnimation still = Mover(2);
		still.SetIsWalk(false);
		Assert.Equal(100f, X(still, d / 2));
		Assert.Equal(new[] { typeof(NoneInsectMoveAnimation), typeof(ScaleInsectMoveAnimation), typeof(LarvaInsectMoveAnimation), typeof(JumpInsectMoveAnimation), typeof(FloatFlyInsectMoveAnimation), typeof(BeeFlyInsectMoveAnimation), typeof(LinearFlyInsectMoveAnimation), typeof(LarvaInsectMoveAnimation) },
			new[] { 0, 1, 3, 4, 5, 6, 7, 99 }.Select(t => InsectMoveAnimation.AddInsectMoveAnimation(new GameObject("t"), t).GetType()));
	}

	[Fact]
	public void QuestUtilRollsEscapeMoveWalkHideAndObstacleKindsAtTheirRates()
	{
		UnityEngine.Random.InitState(11);
		int Rolls(Func<bool> roll) { int n = 0; for (int i = 0; i < 2000; i++) if (roll()) n++; return n; }
		QuestMapInsectModel bug = Bug("b", 5, 30);
		Assert.InRange(Rolls(() => QuestUtil.IsEscape(bug)), 500, 700);
		Assert.InRange(Rolls(() => QuestUtil.IsMoveInsect(bug)), 1300, 1500);
		bug.escapeRate = 100;
		Assert.Equal(2000, Rolls(() => QuestUtil.IsEscape(bug)));
		foreach (int growth in new[] { 1, 4 })
		{
			bug.growth = growth;
			Assert.Equal(0, Rolls(() => QuestUtil.IsEscape(bug) || QuestUtil.IsMoveInsect(bug)));
		}
		Assert.Equal(0, Rolls(() => QuestUtil.IsWalk(1)));
		Assert.InRange(Rolls(() => QuestUtil.IsWalk(2)), 900, 1100);
		Assert.InRange(Rolls(() => QuestUtil.GetHideType() == QuestUtil.HIDE_TYPE.NOTICE), 900, 1100);

		QuestUtil.OBSTACLE_GROUP_TYPE Kind(bool insect, params int[] types) { return QuestUtil.GetObstacleGroupType(new QuestMapObstacleModel { hideTypes = types.ToList() }, insect); }
		Assert.Equal(QuestUtil.OBSTACLE_GROUP_TYPE.HOLE, Kind(false, 1, 4));
		Assert.Equal(QuestUtil.OBSTACLE_GROUP_TYPE.NONE, Kind(false, 1, 2, 3));
		Assert.Equal(QuestUtil.OBSTACLE_GROUP_TYPE.NONE, Kind(true));
		Assert.Equal(new[] { QuestUtil.OBSTACLE_GROUP_TYPE.SILHOUETTE, QuestUtil.OBSTACLE_GROUP_TYPE.HIDE }, Enumerable.Range(0, 200).Select(_ => Kind(true, 2, 3)).Distinct().OrderBy(k => k));

		var deck = new UserDeckModel { userInsect1 = new UserInsectModel { hp = 40 }, userInsect3 = new UserInsectModel { hp = 35 } };
		Assert.Equal(75, QuestUtil.GetInitRemainTime(deck));
		Assert.Equal(new[] { 6, 10, 11, 10, 1, 1 }, new[] { 1, 2, 3, 4, 9901, 9902 }.Select(id =>
		{
			BaseGameMapData map = QuestUtil.CreateGameMapData(id);
			return Enumerable.Range(1, 20).TakeWhile(n => map.GetSpotPosition(n) != Vector2.zero).Count();
		}));
		Assert.Null(QuestUtil.CreateGameMapData(5));
	}
}
