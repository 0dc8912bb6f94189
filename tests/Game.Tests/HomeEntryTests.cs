// Jobs: first-run registration, entering Home, the tutorial steps on entering it, name
// registration, greetings/news/purchase setup, analytics; and the network rules they rest on.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Joins the collection that shares one ServerFixture, so every test here talks to the same server
/// object. Tests in it run one after another, which matters because they change static state
/// between them: the game's host, Server.Now and the saved prefs.
/// </summary>
[Collection("game")]
public class HomeEntryTests
{
	/// <summary>
	/// Rebuilt from the live port, so it can point the game back at the test server after
	/// UseClosedPort or a changed host.
	/// </summary>
	static string ServerUrl { get { return "http://127.0.0.1:" + Play.Server.Port + "/"; } }

	/// <summary>Points the game's host at a loopback port nothing listens on.</summary>
	static void UseClosedPort()
	{
		// Port 0 lets the OS pick a free loopback port. The listener is stopped at once, so the
		// port is known but has no listener, and a request sent there fails to connect instead of
		// reaching the test server.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Player.UseServer("http://127.0.0.1:" + port + "/");
	}

	/// <summary>
	/// Taps the story balloon at most 30 times while done() is still false, so a story that never
	/// ends cannot loop forever. Play.Until then gives the condition up to 60 s of frames, for
	/// example for a scene load or a server reply, and fails with a screen dump otherwise.
	/// </summary>
	static void NextUntil(Func<bool> done, string what)
	{
		for (int i = 0; i < 30 && !done(); i++) Play.Send("StoryBaloonDialog", "OnClickNext");
		Play.Until(done, what);
	}

	/// <summary>
	/// Counts which of the five stamina images are drawn in plain white. The test that enters Home
	/// expects 4 for a player with 2 stamina who last used stamina 1500 s ago.
	/// </summary>
	static int LitStaminaImages()
	{
		return Enumerable.Range(1, 5).Count(i => Play.Get<Image>("homeStaminaInfoView/stamina" + i + "Image").color == new Color(1, 1, 1));
	}

	[Fact]
	public void RegistrationPlaysTheStorySavesTheServerTokenAndGoesHome()
	{
		// An empty token makes Boot settle on Introduction rather than Home.
		Play.Fresh();
		Play.Boot("Introduction");
		Play.Send("IntroductionRoot", "OnClickRegisterButton");
		// The start button is already hidden and the first balloon is shown after the one second
		// of frames that Send runs.
		Assert.False(Play.Active("IntroductionRoot/startButton"));
		Assert.Equal("虫が大好きな君。\n今日も街へ虫を探しに来ていた。", Play.Text("StoryBaloonDialog/messageText"));
		NextUntil(() => StandIn.CurrentScene == "Home", "Home");
		// The token the game saved must belong to a player the server knows, so it came from the
		// register reply and was not made up by the client.
		Assert.NotNull(Play.Server.FindByToken(UserPrefsManager.GetUserToken()));
		Assert.Equal(10, UserPrefsManager.GetTutorialStatus());
		Assert.Contains("UpdateTutorialStatus(status=10)", Analytics.Events);
		Play.NoExceptions();
	}

	[Fact]
	public void RegistrationErrorOffersARetryWhoseNoGoesToBootAndYesRetries()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		try
		{
			// The host is switched after Boot, so only the register request goes to the dead port.
			UseClosedPort();
			Play.Send("IntroductionRoot", "OnClickRegisterButton");
			NextUntil(() => Play.Find("ConfirmDialog") != null, "retry dialog");
			Assert.Equal("通信に失敗しました。\n\nリトライしますか？", Play.Text("ConfirmDialog/messageText"));
			// Sent directly rather than through Play.Send, so the scene change is awaited with
			// Until instead of a fixed second.
			Play.Find("ConfirmDialog").SendMessage("OnClickNoButton");
			Play.Until(() => StandIn.CurrentScene == "Boot", "Boot");
			// Boot leads back to Introduction because no token was saved by the failed attempt.
			Play.Until(() => StandIn.CurrentScene == "Introduction", "Introduction again");
			Assert.Equal("", UserPrefsManager.GetUserToken());

			Play.Wait(2f);
			Play.Send("IntroductionRoot", "OnClickRegisterButton");
			NextUntil(() => Play.Find("ConfirmDialog") != null, "retry dialog");
			// The host is restored before Yes, so the retried request reaches the test server.
			// This shows that the retry uses the current host, not the one the failed request had.
			Player.UseServer(ServerUrl);
			Play.Send("ConfirmDialog", "OnClickYesButton");
			Play.Until(() => StandIn.CurrentScene == "Home", "Home");
			Assert.NotNull(Play.Server.FindByToken(UserPrefsManager.GetUserToken()));
		}
		finally { Player.UseServer(ServerUrl); }
		Play.NoExceptions();
	}

	[Fact]
	public void EnteringHomeShowsTheServersPlayerAndFillsGlobalGameData()
	{
		GameServer.PlayerState state = Play.NewPlayer(name: "ハナコ");
		var now = DateTimeOffset.Now;
		// The finally block below puts Server.Now back on the real clock, because the server is
		// shared with every later test.
		try
		{
			// Server state is changed under Server.Lock, like every other edit of a PlayerState in
			// these tests.
			lock (Play.Server.Lock)
			{
				// Pins the server clock to 22:00 today, so Home shows its night background.
				Play.Server.Now = () => new DateTimeOffset(now.Year, now.Month, now.Day, 22, 0, 0, now.Offset);
				state.User.level = 3;
				state.User.stamina = 2;
				// The stamina rule is one point per 600 s. With 1500 s elapsed, 2 points are
				// regained (2 + 2 = 4) and 300 s remain to the next one. That gives 4 lit images
				// and a countdown near 05:00, which the frames run by Boot bring to 04:5x.
				state.User.staminaLastUsed = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1500;
				// The mission date is the server's today, so the cleared mission counts and Home
				// shows the mission badge.
				state.MissionDate = Play.Server.Now().ToString("yyyy-MM-dd");
				state.DailyMissions.Add(new UserDailyMissionModel { slot = 0, status = (int)GameDef.MISSION_STATUS.CLEAR, dailyMission = new DailyMissionModel() });
			}
			Play.Boot("Home");
			Assert.Contains("playing: Sounds/BGM/home (loop)", Play.Screen());
			Transform field = Play.Find("homeField/homeInsectsObj").transform;
			var insects = Enumerable.Range(0, field.childCount).Select(i => field.GetChild(i).Find("insectImage").GetComponent<Image>().sprite.name);
			Assert.Equal(new[] { "Textures/Insect/1_1_1_1", "Textures/Insect/2_2_1_1", "Textures/Insect/3_1_1_1" }, insects);
			Assert.Equal("3", Play.Text("homeField/userLevelText"));
			Assert.Equal("ハナコ", Play.Text("homeField/userNameText"));
			Assert.Equal(4, LitStaminaImages());
			Assert.Matches("^0[45]:[0-5][0-9]$", Play.Text("homeStaminaInfoView/staminaInfoText"));
			Assert.True(Play.Active("homeField/nightBgImage"));
			Assert.True(Play.Active("homeField/missionNoticeImage"));
			// The present button shows because a newly registered player already has presents.
			// HomeMenuTests receives two of them.
			Assert.True(Play.Active("homeField/presentButton"));
			var data = Singleton<GlobalGameData>.I;
			Assert.Equal((state.User.id, "ハナコ", "insect2.stamina.recover"), (data.userId, data.userName, data.staminaProductId));
			Assert.Equal(Play.Server.Seed.productIds, data.productIds);
			Assert.NotEmpty(data.insectLevels);
			Assert.NotEmpty(data.insectMaxLevels);

			// By day, with no presents and no cleared mission, the three are hidden.
			lock (Play.Server.Lock)
			{
				// Noon, no presents and an uncleared mission: each of the three flags is flipped,
				// and a second Boot reloads the data from the server.
				Play.Server.Now = () => new DateTimeOffset(now.Year, now.Month, now.Day, 12, 0, 0, now.Offset);
				state.Presents.Clear();
				state.DailyMissions[0].status = (int)GameDef.MISSION_STATUS.NOT_CLEAR;
			}
			Play.Boot("Home");
			Assert.False(Play.Active("homeField/nightBgImage"));
			Assert.False(Play.Active("homeField/missionNoticeImage"));
			Assert.False(Play.Active("homeField/presentButton"));
		}
		finally { Play.Server.Now = () => DateTimeOffset.Now; }
		Play.NoExceptions();
	}

	[Fact]
	public void UnknownTokenShowsTheServersMessageAndGoesBackToBoot()
	{
		// A token the server does not know makes its error reply show in CommonDialog. That error
		// is not the retryable kind, so no ConfirmDialog appears.
		Play.Fresh(token: "nobody");
		Play.Boot("Home");
		Assert.StartsWith("ユーザー情報が見つかりません。", Play.Text("CommonDialog/messageText"));
		Assert.Null(Play.Find("ConfirmDialog"));
		Play.Find("CommonDialog").SendMessage("OnClickOkButton");
		Play.Until(() => StandIn.CurrentScene == "Boot", "Boot");
		Play.NoExceptions();
	}

	[Fact]
	public void EnteringHomeInTheTutorialRunsItsStoryThenTheFirstQuest()
	{
		// Status 10 is what registration saves, so this is the first Home visit of the tutorial.
		Play.NewPlayer(tutorialStatus: 10);
		Play.Boot("Home");
		Assert.Equal("ここは<color=#ff4040>ファーム</color>だよ！", Play.Text("StoryBaloonDialog/messageText"));
		// During this part of the tutorial, exploring is disabled and the news web view is not
		// opened.
		Assert.False(Play.Get<Button>("homeField/exploreButton").interactable);
		Assert.Null(Play.Find("WebViewDialog"));
		NextUntil(() => StandIn.CurrentScene == "Game", "the Game scene");
		Assert.Equal(9901, Singleton<GlobalGameData>.I.currentQuestMapId);
	}

	[Fact]
	public void NameRegistrationCompletesTheTutorialAndReloadsHome()
	{
		GameServer.PlayerState state = Play.NewPlayer(tutorialStatus: 70);
		Play.Boot("Home");
		NextUntil(() => Play.Find("UserNameRegisterDialog") != null, "the name dialog");
		// Terms open in a web view that has to be closed before the name dialog can be used again.
		Play.Send("UserNameRegisterDialog", "OnClickTermsButton");
		Assert.Contains("web view: https://insect2.example/web/options/terms?", Play.Screen());
		Play.Send("WebViewDialog", "OnClickCloseButton");

		// OK with an empty name field shows the input error and sends nothing: the server's
		// tutorial flag stays false.
		Play.Send("UserNameRegisterDialog", "OnClickOkButton");
		Assert.Equal(StringDef.GetString(StringDef.TextId.ERROR_INPUT_NAME), Play.Text("CommonDialog/messageText"));
		Play.Send("CommonDialog", "OnClickOkButton");
		Assert.False(state.TutorialCompleted);

		// Keeps the current HomeRoot so the reload can be detected later as a different object
		// under the same path.
		GameObject home = Play.Find("HomeRoot");
		Play.Get<InputField>("userNameInputField").text = "むしお";
		Play.Send("UserNameRegisterDialog", "OnClickOkButton");
		Play.Until(() => Play.Find("StoryBaloonDialog/messageText") != null, "the story");
		Assert.Equal("ありがとう、むしお！\nこれからもよろしくね！", Play.Text("StoryBaloonDialog/messageText"));
		// One accepted name updates three places: the server player, the saved tutorial status and
		// the analytics event, all set to 999.
		Assert.True(state.TutorialCompleted);
		Assert.Equal("むしお", state.User.name);
		Assert.Equal(999, UserPrefsManager.GetTutorialStatus());
		Assert.Contains("UpdateTutorialStatus(status=999)", Analytics.Events);
		// Home is reloaded when HomeRoot is a new object and the scene is Home again. The extra
		// two seconds let the fresh data reach the name text.
		NextUntil(() => Play.Find("HomeRoot") != home && StandIn.CurrentScene == "Home", "Home reloaded");
		Play.Wait(2f);
		Assert.Equal("むしお", Play.Text("homeField/userNameText"));
		Play.NoExceptions();
	}

	[Fact]
	public void GreetRewardsThenNewsThenPurchaseSetup()
	{
		GameServer.PlayerState state = Play.NewPlayer();
		lock (Play.Server.Lock)
		{
			// GreetNum feeds the dialog title. The first reward uses item 111 from the server's
			// seed data; the second has no item, which is listed as a plain count of 30.
			state.GreetNum = 2;
			state.GreetRewards.Add(new QuestGreetRewardModel { item = Play.Server.Seed.items.Find(i => i.id == 111), itemNum = 1 });
			state.GreetRewards.Add(new QuestGreetRewardModel { item = null, itemNum = 30 });
		}
		Play.Boot("Home");
		Assert.Equal("2 回あいさつされました！", Play.Text("GreetRewardListDialog/titleText"));
		// "#1" and "#2" pick the first and second match of the path.
		Assert.Equal("コウチュウのえさ x 1", Play.Text("GreetRewardListItem/itemNameText#1"));
		Assert.Equal("研究データ : 30", Play.Text("GreetRewardListItem/itemNameText#2"));
		// News waits until the greeting dialog is closed.
		Assert.Null(Play.Find("WebViewDialog"));

		Play.Send("GreetRewardListDialog", "OnClickCloseButton");
		Assert.Contains("web view: https://insect2.example/web/notices?", Play.Screen());
		// Showing the news saves the server's notice version, so the same news is not shown on the
		// next Boot.
		Assert.Equal(Play.Server.Seed.noticeVersion, UserPrefsManager.GetNoticeVersion());
		var data = Singleton<GlobalGameData>.I;
		// The store products are still unset while the news is open. Closing it is the step that
		// fills both of them.
		Assert.Null(data.staminaProduct);
		Play.Send("WebViewDialog", "OnClickCloseButton");
		Assert.Equal("insect2.gacha.egg", data.gachaProduct.definition.id);
		Assert.Equal("insect2.stamina.recover", data.staminaProduct.definition.id);

		// The saved version is not newer: no greeting, no news, the products are stored at once.
		data.gachaProduct = data.staminaProduct = null;
		Play.Boot("Home");
		Assert.Null(Play.Find("GreetRewardListDialog"));
		Assert.Null(Play.Find("WebViewDialog"));
		Assert.Equal("insect2.stamina.recover", data.staminaProduct.definition.id);
		Play.NoExceptions();
	}

	[Fact]
	public void BootAppIsSentOnceADayAfterAllInfo()
	{
		Play.NewPlayer();
		// Two Boots on the same day must send BootApp only once.
		Play.Boot("Home");
		Play.Boot("Home");
		Assert.Equal(new[] { "BootApp(userLevel=1)" }, Analytics.Events.Where(e => e.StartsWith("BootApp")));
		// An earlier saved boot date makes the next Boot count as a new day, so a second event is
		// sent.
		UserPrefsManager.SaveBootDate("20000101");
		Play.Boot("Home");
		Assert.Equal(2, Analytics.Events.Count(e => e.StartsWith("BootApp")));
	}

	[Fact]
	public void StaminaRefillsOnePointPer600SecondsUpToFiveAndGatesTheRecoverButton()
	{
		Play.NewPlayer();
		Play.Boot("Home");
		var view = Play.Get<HomeStaminaInfoView>("homeStaminaInfoView");
		var recover = Play.Get<Button>("homeStaminaInfoView/recoverButton");
		// One fixed now for every call, so each elapsed time below is exact apart from the clock
		// tick noted in the test.
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// Feeds a made-up UserModel straight to the view and returns the stamina it shows plus the
		// countdown text.
		Func<int, long, (int, string)> show = (stamina, lastUsed) =>
		{
			view.UpdateStaminaInfo(new UserModel { stamina = stamina, staminaLastUsed = lastUsed });
			return (view.GetDisplayedStamina(), Play.Text("homeStaminaInfoView/staminaInfoText"));
		};
		// The clock may tick a second between the two reads.
		Assert.Contains(show(2, now), new[] { (2, "10:00"), (2, "09:59") });
		// 660 s is one full 600 s point plus 60 s, so the count is 3 and 540 s remain, shown as
		// 09:00.
		Assert.Contains(show(2, now - 660), new[] { (3, "09:00"), (3, "08:59") });
		// 5000 s would give 8 points, so the count is capped at 5. A staminaLastUsed of 0 also
		// means full.
		Assert.Equal((5, "MAX"), show(2, now - 5000));
		Assert.Equal((5, "MAX"), show(0, 0));
		// Stamina above the cap is kept, not cut to 5, and the surplus is written after MAX.
		Assert.Equal((7, "MAX+2"), show(7, now));

		// Disabled without a stamina product (before IAP is set up), at five or more, and in the tutorial.
		show(2, now);
		Assert.False(recover.interactable);
		// Boot leaves the news dialog open. Closing it sets up the store products, after which the
		// button can be enabled.
		Play.Send("WebViewDialog", "OnClickCloseButton");
		Assert.NotNull(Singleton<GlobalGameData>.I.staminaProduct);
		show(2, now);
		Assert.True(recover.interactable);
		show(5, now);
		Assert.False(recover.interactable);
		// Saving a tutorial status below 999 disables the button again, even with 2 stamina and a
		// product.
		UserPrefsManager.SaveTutorialStatus(70);
		show(2, now);
		Assert.False(recover.interactable);
		Play.NoExceptions();
	}

	[Fact]
	public void FailedOrTimedOutRequestsCallBackWithARetryableNetworkError()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		// DeltaTime is saved here and put back in the finally block, because it is shared by every
		// later test.
		float delta = StandIn.DeltaTime;
		try
		{
			UsersAllInfoApiModel got = null;
			UseClosedPort();
			// The request goes straight through NetworkManager. A failed connect still calls back
			// with a filled model whose error is the retryable kind.
			Singleton<NetworkManager>.I.Request<UsersAllInfoApiModel>(new UsersAllInfoApiModel().url, m => got = m);
			Play.Until(() => got != null, "the callback");
			Assert.Equal((NetworkUtil.ErrorType.RETRY, "通信に失敗しました。"), (NetworkUtil.CheckErrorCode(got.error.errorCode), got.error.errorString));

			// The server holds the request past the timeout (60 s of game time, in large frames).
			Player.UseServer(ServerUrl);
			got = null;
			// With 0.5 s frames, 60 s of game time takes about 120 frames, so the wait stays
			// short.
			StandIn.DeltaTime = 0.5f;
			// The request is made and awaited while the test holds Server.Lock, so no reply comes
			// back. After 55 s there is no callback yet; within the next 10 s the game's own
			// timeout calls back.
			lock (Play.Server.Lock)
			{
				Singleton<NetworkManager>.I.Request<UsersAllInfoApiModel>(new UsersAllInfoApiModel().url, m => got = m);
				Play.Wait(55f);
				Assert.Null(got);
				Play.Until(() => got != null, "the callback", 10f);
			}
			// This check runs after the lock is released, once the timed-out callback has been
			// received.
			Assert.Equal(NetworkUtil.ErrorType.RETRY, NetworkUtil.CheckErrorCode(got.error.errorCode));
		}
		finally { StandIn.DeltaTime = delta; Player.UseServer(ServerUrl); }
		Play.NoExceptions();
	}

	[Fact]
	public void ErrorCodesSplitIntoSuccessRetryAndError()
	{
		// Only these sample codes are checked. For example, 100001 is retryable but 100002 is not,
		// and both 200000 and 250000 are retryable.
		Assert.Equal(NetworkUtil.ErrorType.SUCCESS, NetworkUtil.CheckErrorCode(0));
		foreach (int code in new[] { 100000, 100001, 200000, 250000 })
			Assert.Equal(NetworkUtil.ErrorType.RETRY, NetworkUtil.CheckErrorCode(code));
		foreach (int code in new[] { -1, 9005, 9101, 100002, 150000, 199999 })
			Assert.Equal(NetworkUtil.ErrorType.ERROR, NetworkUtil.CheckErrorCode(code));
	}
}
