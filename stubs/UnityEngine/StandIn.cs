// Not part of Unity: the stand-in's own driver. It does what the engine's player loop does (frames,
// life cycle calls, coroutines, Invoke, scene loads through a registered scene table, deferred
// Destroy) and lets the player program and the tests step frames and read what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class StandIn
	{
		public static float DeltaTime = 1f / 30f;
		public static float GameTime { get; private set; }
		public static string PlayerPrefsPath = Environment.GetEnvironmentVariable("INSECT2_PLAYERPREFS");
		// Game host prefix -> real prefix, e.g. https://insect2.example/ -> http://127.0.0.1:8080/
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> LogLines = new List<string>();
		public static string CurrentScene { get; private set; }

		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static string s_PendingScene;
		static AsyncOperation s_PendingOp;
		internal static readonly List<WWW> InFlight = new List<WWW>();

		class Timed { public float at; public Action action; }
		static readonly List<Timed> s_Timed = new List<Timed>();

		class Routine
		{
			public MonoBehaviour owner; public string name; public Coroutine handle = new Coroutine();
			public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public float waitUntil;
		}
		static readonly List<Routine> s_Routines = new List<Routine>();

		// ---- set-up ----

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		/// <summary>Forgets every object, timer and coroutine (tests start each case from nothing).</summary>
		public static void Reset()
		{
			foreach (GameObject root in s_Roots.ToArray()) root.DestroyNow();
			s_Roots.Clear(); s_DestroyQueue.Clear(); s_Timed.Clear(); s_Routines.Clear(); InFlight.Clear();
			s_PendingScene = null; s_PendingOp = null; CurrentScene = null;
			OpenedUrls.Clear(); LogLines.Clear();
			PlayerPrefs.Reload();
		}

		internal static string MapUrl(string url)
		{
			foreach (var pair in HostMap) if (url.StartsWith(pair.Key)) return pair.Value + url.Substring(pair.Key.Length);
			return url;
		}

		internal static void Log(string kind, object message)
		{
			string line = kind + ": " + message;
			LogLines.Add(line);
			if (LogLines.Count > 5000) LogLines.RemoveAt(0);
			if (kind == "Exception") Console.Error.WriteLine(line);
		}

		// ---- scenes ----

		public static void LoadSceneNow(string name) { LoadScene(name); FinishSceneLoad(); }

		internal static AsyncOperation LoadScene(string name)
		{
			if (!s_Scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the scene table");
			s_PendingScene = name;
			s_PendingOp = new AsyncOperation();
			return s_PendingOp;
		}

		static void FinishSceneLoad()
		{
			string name = s_PendingScene;
			AsyncOperation op = s_PendingOp;
			s_PendingScene = null; s_PendingOp = null;
			foreach (GameObject root in s_Roots.ToArray()) if (!root.m_DontDestroy) Object.Destroy(root);
			FlushDestroy();
			CurrentScene = name;
			Log("Scene", name);
			s_Scenes[name]();
			op.m_Done = true;
		}

		// ---- frames ----

		public static void Step()
		{
			if (InFlight.Count > 0)
				Task.WaitAny(InFlight.Select(w => w.Task).ToArray(), 20);
			GameTime += DeltaTime;

			List<MonoBehaviour> behaviours = ActiveBehaviours();
			List<Routine> routines = s_Routines.ToList(); // as in Unity, one started or yielding during this frame resumes next frame
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.m_Started && mb.m_Awoken && mb.enabled && mb && mb.gameObject.activeInHierarchy) { mb.m_Started = true; Guard(() => CallByName(mb, "Start", null, true, true)); }
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_Started && mb.enabled && mb && mb.gameObject.activeInHierarchy) Guard(() => CallByName(mb, "Update", null, true));

			foreach (Timed t in s_Timed.Where(t => t.at <= GameTime).OrderBy(t => t.at).ToList())
			{
				s_Timed.Remove(t);
				Guard(t.action);
			}
			foreach (Routine r in routines) if (s_Routines.Contains(r) && Ready(r)) Guard(() => Advance(r), r);
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_Started && mb.enabled && mb && mb.gameObject.activeInHierarchy) Guard(() => CallByName(mb, "LateUpdate", null, true));

			FlushDestroy();
			if (s_PendingScene != null) FinishSceneLoad();
		}

		/// <summary>As in Unity, an exception in one script is logged and the frame goes on (a failing coroutine ends).</summary>
		static void Guard(Action action, Routine routine = null)
		{
			try { action(); }
			catch (Exception e)
			{
				Log("Exception", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				if (routine != null) Finish(routine);
			}
		}

		/// <summary>The exceptions logged so far (tests expect none).</summary>
		public static IEnumerable<string> Exceptions() { return LogLines.Where(l => l.StartsWith("Exception")); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunFor(float seconds) { float end = GameTime + seconds; while (GameTime < end - 1e-4f) Step(); }

		/// <summary>Steps frames until the condition holds; false when maxSeconds of game time pass first.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 120f)
		{
			float end = GameTime + maxSeconds;
			while (!condition()) { if (GameTime >= end) return false; Step(); }
			return true;
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject root in s_Roots.ToArray())
				foreach (Component c in root.GetComponentsInChildren(typeof(MonoBehaviour), false)) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static void Schedule(float seconds, Action action) { s_Timed.Add(new Timed { at = GameTime + seconds, action = action }); }

		// ---- objects ----

		internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !s_Roots.Contains(go)) s_Roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
		public static IEnumerable<GameObject> Roots() { return s_Roots.ToArray(); }

		internal static void QueueDestroy(Object obj) { s_DestroyQueue.Add(obj); }
		static void FlushDestroy()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in batch) o.DestroyNow();
			}
		}

		internal static void Awaken(Component c)
		{
			if (c is Behaviour b && c is MonoBehaviour mb && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallByName(mb, "Awake", null, true, true);
				if (b.enabled && !mb.m_Destroyed) CallByName(mb, "OnEnable", null, true);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), false).ToArray())
			{
				var mb = (MonoBehaviour)c;
				if (!mb.m_Awoken) Awaken(mb);
				else if (mb.enabled) CallByName(mb, "OnEnable", null, true);
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.GetComponentsInChildren(typeof(MonoBehaviour), true).ToArray())
			{
				var mb = (MonoBehaviour)c;
				if (!mb.m_Awoken) continue;
				StopCoroutines(mb, null);
				if (mb.enabled) CallByName(mb, "OnDisable", null, true);
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(StandIn).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		// The scene or prefab layout that is not written: each empty [SerializeField] field of a GameObject
		// or Component type gets a blank placeholder child named after the field, carrying that component
		// (the game's public fields of those types are references it sets itself). As Unity's serializer
		// does, empty serialized strings, arrays and lists are made empty rather than null.
		internal static void FillLayout(Component c, int depth)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(c);
				if (typeof(Object).IsAssignableFrom(ft))
				{
					if ((value as Object) != null || depth > 6 || !f.IsDefined(typeof(SerializeField))) continue;
					if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
					if (ft.IsAbstract) continue;
					var child = new GameObject(f.Name, c.gameObject.m_IsAsset) { m_Placeholder = true };
					child.transform.SetParentInternal(c.transform, false);
					if (!c.gameObject.m_IsAsset) RemoveRoot(child);
					object made = ft == typeof(GameObject) ? child
						: typeof(Transform).IsAssignableFrom(ft) ? child.transform
						: AddNested(child, ft, depth);
					f.SetValue(c, made);
				}
				else if (value == null)
				{
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
		}
		static Component AddNested(GameObject child, Type type, int depth)
		{
			Component nc = (Component)Activator.CreateInstance(type, true);
			nc.m_GameObject = child;
			child.m_Components.Add(nc);
			FillLayout(nc, depth + 1);
			if (child.activeInHierarchy) Awaken(nc);
			return nc;
		}

		internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (v is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			return v;
		}

		// ---- methods named in strings ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				if (m != null) return m;
			}
			return null;
		}

		internal static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Calls a method by name with one argument converted to its parameter type; false when none.</summary>
		public static bool CallByName(object target, string name, object value, bool optional, bool lifeCycle = false)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object result;
			try { result = m.Invoke(target, ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (lifeCycle && result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, name);
			return true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var r = new Routine { owner = owner, name = name };
			r.stack.Push(routine);
			s_Routines.Add(r);
			Advance(r);
			return r.handle;
		}

		static bool Ready(Routine r)
		{
			switch (r.wait)
			{
				case WaitForSeconds _: return GameTime >= r.waitUntil;
				case WWW w: return w.isDone;
				case AsyncOperation op: return op.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}

		static void Advance(Routine r)
		{
			while (true)
			{
				if (!r.owner) { Finish(r); return; }
				IEnumerator top = r.stack.Peek();
				if (!top.MoveNext())
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { Finish(r); return; }
					continue;
				}
				object y = top.Current;
				r.wait = y;
				if (y is IEnumerator nested) { r.stack.Push(nested); r.wait = null; continue; }
				if (y is WaitForSeconds ws) r.waitUntil = GameTime + ws.seconds;
				return;
			}
		}
		static void Finish(Routine r) { s_Routines.Remove(r); r.handle.done = true; }

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Routine r in s_Routines.Where(r => r.owner == (object)owner && (name == null || r.name == name)).ToList()) Finish(r);
		}

		// ---- what is on screen ----

		/// <summary>Finds an object by hierarchy path from a root ("A/B/C"), active or not.</summary>
		public static GameObject FindPath(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject root in s_Roots.Where(r => r.name == parts[0]))
			{
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// The object at a path from a root, else the active objects whose path ends with it ("(Clone)"
		/// may be left out): the last one, or the n-th with a "#n" suffix.
		/// </summary>
		public static GameObject Find(string path)
		{
			GameObject exact = FindPath(path);
			if (exact != null) return exact;
			int nth = 0;
			int hash = path.LastIndexOf('#');
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
			string want = "/" + path.Replace("(Clone)", "").Trim('/');
			var matches = new List<GameObject>();
			foreach (GameObject root in s_Roots)
				foreach (Component t in root.GetComponentsInChildren(typeof(Transform), false))
					if (("/" + PathOf(t.gameObject).Replace("(Clone)", "")).EndsWith(want)) matches.Add(t.gameObject);
			if (matches.Count == 0) return null;
			return nth > 0 ? (nth <= matches.Count ? matches[nth - 1] : null) : matches[matches.Count - 1];
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>The hierarchy below path (all roots without one), one line per active object with what it shows.</summary>
		public static string Show(string path = null, bool includeInactive = false)
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene: " + CurrentScene + "  time: " + GameTime.ToString("0.0") + "s");
			IEnumerable<GameObject> tops = path == null ? s_Roots : new[] { Find(path) }.Where(g => g != null);
			foreach (GameObject go in tops) Describe(go, 0, includeInactive, sb);
			foreach (string media in Media()) sb.AppendLine(media);
			return sb.ToString();
		}

		static void Describe(GameObject go, int depth, bool includeInactive, StringBuilder sb)
		{
			if (!go.activeSelf && !includeInactive) return;
			sb.Append(' ', depth * 2).Append(go.name);
			if (!go.activeSelf) sb.Append(" [inactive]");
			foreach (Component c in go.m_Components)
			{
				string d = c is IShown shown ? shown.Describe() : null;
				if (!string.IsNullOrEmpty(d)) sb.Append("  ").Append(d);
			}
			sb.AppendLine();
			foreach (Transform t in go.transform.Children()) Describe(t.gameObject, depth + 1, includeInactive, sb);
		}

		static IEnumerable<string> Media()
		{
			foreach (GameObject root in s_Roots)
				foreach (Component c in root.GetComponentsInChildren(typeof(AudioSource), false))
				{
					var a = (AudioSource)c;
					if (a.isPlaying) yield return "playing: " + a.clip.name + (a.loop ? " (loop)" : "");
					foreach (string shot in a.m_OneShots) yield return "sound: " + shot;
					a.m_OneShots.Clear();
				}
			foreach (GameObject root in s_Roots)
				foreach (Component c in root.GetComponentsInChildren(typeof(WebViewObject), false))
				{
					var w = (WebViewObject)c;
					if (w.visibility) yield return "web view: " + w.url;
				}
			if (OpenedUrls.Count > 0) yield return "opened: " + OpenedUrls[OpenedUrls.Count - 1];
		}
	}

	/// <summary>A component that has something to show in StandIn.Show.</summary>
	public interface IShown { string Describe(); }
}
