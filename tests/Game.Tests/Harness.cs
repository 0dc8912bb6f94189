// Test helpers: one server stand-in for the whole run, and each test starting the game from
// nothing through the player's scene table.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ServerFixture : IDisposable
{
	public static GameServer.Server Server;

	public ServerFixture()
	{
		if (Server == null)
		{
			Server = new GameServer.Server(0);
			Server.Start();
			Player.UseServer("http://127.0.0.1:" + Server.Port + "/");
			Player.RegisterScenes();
		}
	}

	public void Dispose() { }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

/// <summary>Drives the game as the player does.</summary>
public static class Play
{
	public static GameServer.Server Server { get { return ServerFixture.Server; } }

	/// <summary>
	/// Forgets every object and starts a fresh PlayerPrefs file. UserPrefsManager caches PlayerPrefs
	/// in statics, so its state is set through its own Save methods.
	/// </summary>
	public static void Fresh(string token = "", int tutorialStatus = 0)
	{
		StandIn.Reset();
		StandIn.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "insect2-test-" + Guid.NewGuid().ToString("N") + ".json");
		UnityEngine.Analytics.Analytics.Events.Clear();
		UserPrefsManager.SaveUserToken(token);
		UserPrefsManager.SaveTutorialStatus(tutorialStatus);
		UserPrefsManager.SaveBooted(0);
		UserPrefsManager.SaveBootDate("");
		UserPrefsManager.SaveNoticeVersion(-1);
		UserPrefsManager.SaveTargetGachaId(0);
		UserPrefsManager.SaveReviewRequest(0);
		UserPrefsManager.SaveMissionTutorial(0);
		UnityEngine.Analytics.Analytics.Events.Clear();
	}

	/// <summary>
	/// A player registered on the server stand-in (as the Introduction does), whose token and tutorial
	/// status are then saved as the game saves them. From 999 on, the server also has the tutorial done.
	/// </summary>
	public static GameServer.PlayerState NewPlayer(int tutorialStatus = 999, string name = "テスト")
	{
		using var http = new HttpClient();
		HttpResponseMessage reply = http.PostAsync("http://127.0.0.1:" + Server.Port + "/json/users/register", new StringContent("{}")).Result;
		string token = reply.Headers.GetValues(NetworkDef.TOKENKEY).First();
		GameServer.PlayerState state = Server.FindByToken(token);
		if (tutorialStatus >= 999)
		{
			lock (Server.Lock) { state.TutorialCompleted = true; state.User.name = name; }
		}
		Fresh(token, tutorialStatus);
		return state;
	}

	/// <summary>Loads Boot and runs until the scene settles on sceneName.</summary>
	public static void Boot(string sceneName)
	{
		StandIn.LoadSceneNow("Boot");
		Until(() => StandIn.CurrentScene == sceneName, "scene " + sceneName);
		StandIn.RunFor(2f);
	}

	public static void Wait(float seconds) { StandIn.RunFor(seconds); }

	public static void Until(Func<bool> condition, string what, float seconds = 60f)
	{
		if (!StandIn.RunUntil(condition, seconds)) Assert.Fail("waited in vain for " + what + "\n" + StandIn.Show());
	}

	/// <summary>A tap on a button wired to method (SendMessage), then a second of frames.</summary>
	public static void Send(string path, string method, object arg = null)
	{
		GameObject go = Found(path);
		go.SendMessage(method, arg);
		StandIn.RunFor(1f);
	}

	/// <summary>A tap on a button of that component wired to method, then a second of frames.</summary>
	public static void Tap(Component c, string method) { c.gameObject.SendMessage(method); StandIn.RunFor(1f); }

	/// <summary>Taps through the story balloons at path until none is left.</summary>
	public static void Stories(string path = "StoryBaloonDialog")
	{
		for (int i = 0; i < 60 && StandIn.Find(path) != null; i++) Send(path, "OnClickNext");
	}

	public static GameObject Find(string path) { return StandIn.Find(path); }
	static GameObject Found(string path)
	{
		GameObject go = StandIn.Find(path);
		if (go == null) Assert.Fail("no object at " + path + "\n" + StandIn.Show());
		return go;
	}
	public static T Get<T>(string path) where T : Component
	{
		return Found(path).GetComponent<T>();
	}
	public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
	public static bool Active(string path) { GameObject go = StandIn.Find(path); return go != null && go.activeInHierarchy; }
	public static string Screen() { return StandIn.Show(); }

	/// <summary>Fails on any exception a script threw during the frames.</summary>
	public static void NoExceptions() { Assert.Empty(StandIn.Exceptions()); }
}
