// The start: a console program that plays Unity's part for the game. It registers the scene table,
// loads Boot, runs frames and reads commands from standard input (see Help below). By default it
// starts the server stand-in in-process and points the game's host at it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	public const string GameHost = "https://insect2.example/";

	/// <summary>What each scene of the game holds at its root.</summary>
	public static void RegisterScenes()
	{
		StandIn.RegisterScene("Boot", () =>
		{
			// CommonObjects is kept across scenes, so a return to Boot finds it already there.
			if (GameObject.Find("CommonObjects") == null)
			{
				var common = new GameObject("CommonObjects");
				common.AddComponent<UnDestroyObject>();
				// The loading overlay waits hidden until a scene change shows it.
				foreach (Transform overlay in Child<SceneManager>(common).transform) overlay.gameObject.SetActive(false);
				Child<SoundManager>(common);
				Child<NetworkManager>(common);
				Child<GlobalGameData>(common);
				Child<IAPManager>(common);
				Child<CommonColider>(common);
			}
			Root<BootSceneChecker>();
			Root<BootController>();
		});
		StandIn.RegisterScene("Introduction", () => Root<IntroductionRoot>());
		StandIn.RegisterScene("Home", () => { Root<HomeRoot>(); Root<HomeDataManager>(); });
		StandIn.RegisterScene("Game", () => { Root<GameRoot>(); Root<GameDataManager>(); });
		StandIn.RegisterScene("Labo", () => { Root<LaboRoot>(); Root<LaboDataManager>(); });
	}

	static T Root<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }
	static T Child<T>(GameObject parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>Points the game's host at a server (e.g. http://127.0.0.1:8080/).</summary>
	public static void UseServer(string url) { StandIn.HostMap[GameHost] = url.EndsWith("/") ? url : url + "/"; }

	const string Help = @"commands:
  send <path> <method> [arg]  a tap on a button wired to <method> (SendMessage on the object at <path>)
  click <path>                invoke the Button's onClick at <path>
  type <path> <text>          set the InputField at <path>
  wait <seconds>              run frames for that much game time
  show [-a] [path]            print the screen (the hierarchy below path, or all; -a adds inactive objects)
  log [n]                     print the last n log lines (default 20)
  help, quit
A path goes from a root (IntroductionRoot/startButton) or is the end of one (startButton); ""(Clone)"" may be left out,
and #n picks the n-th match (PresentListItem#2).
Each send, click and type runs one second of frames afterwards.";

	public static int Main(string[] args)
	{
		string server = null, prefs = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server") server = args[++i];
			else if (args[i] == "--prefs") prefs = args[++i];
		}
		GameServer.Server local = null;
		if (server == null)
		{
			local = new GameServer.Server(0);
			local.Start();
			server = "http://127.0.0.1:" + local.Port + "/";
		}
		// A fresh PlayerPrefs file unless one is named: the in-process server forgets its players on exit.
		StandIn.PlayerPrefsPath = prefs ?? Path.Combine(Path.GetTempPath(), "insect2-prefs-" + Guid.NewGuid().ToString("N") + ".json");
		UseServer(server);
		RegisterScenes();
		Console.WriteLine("server: " + server + "  prefs: " + StandIn.PlayerPrefsPath);
		StandIn.LoadSceneNow("Boot");
		StandIn.RunFor(2f);
		Console.WriteLine("scene: " + StandIn.CurrentScene + " (type help for commands)");

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			if (line == "quit" || line == "exit") break;
			try { Console.Write(Run(line)); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		PlayerPrefs.Save();
		local?.Dispose();
		return 0;
	}

	/// <summary>Runs one command and returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words[0];
		string output = "";
		switch (verb)
		{
			case "send":
				Object(words, 3).SendMessage(words[2].Split(' ')[0], words[2].Contains(' ') ? words[2].Substring(words[2].IndexOf(' ') + 1) : null);
				break;
			case "click":
				Object(words, 2).GetComponent<Button>().onClick.Invoke();
				break;
			case "type":
				Object(words, 3).GetComponent<InputField>().text = words[2];
				break;
			case "wait":
				StandIn.RunFor(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				return Exceptions();
			case "show":
				bool all = words.Length > 1 && words[1] == "-a";
				string[] path = words.Skip(all ? 2 : 1).ToArray();
				return StandIn.Show(path.Length > 0 ? string.Join(" ", path) : null, all);
			case "log":
				int n = words.Length > 1 ? int.Parse(words[1]) : 20;
				return string.Join(Environment.NewLine, StandIn.LogLines.Skip(Math.Max(0, StandIn.LogLines.Count - n))) + Environment.NewLine;
			case "help":
				return Help + Environment.NewLine;
			default:
				return "unknown command: " + verb + " (help lists them)" + Environment.NewLine;
		}
		StandIn.RunFor(1f);
		return output + Exceptions();
	}

	static int s_Reported;
	static string Exceptions()
	{
		var all = StandIn.Exceptions().ToList();
		string text = string.Concat(all.Skip(Math.Min(s_Reported, all.Count)).Select(e => "!! " + e.Split('\n')[0] + Environment.NewLine));
		s_Reported = all.Count;
		return text;
	}

	static GameObject Object(string[] words, int count)
	{
		if (words.Length < count) throw new ArgumentException("missing arguments (help lists them)");
		GameObject go = StandIn.Find(words[1]);
		if (go == null) throw new ArgumentException("no object at " + words[1]);
		return go;
	}
}
