// Stand-in for the Unity engine (namespace UnityEngine): the object model, life cycle, coroutines,
// transforms, time, resources, PlayerPrefs, JsonUtility, WWW and audio, each done in a plain way so
// that the game's scripts run without Unity. StandIn.cs drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		private string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Unity destroys at the end of the frame; t delays it by game seconds.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (t > 0f) { StandIn.Schedule(t, () => Destroy(obj)); return; }
			if (obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = true;
			StandIn.QueueDestroy(obj);
		}

		internal virtual void DestroyNow() { m_Destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)CloneOf(original, position, rotation); }

		static Object CloneOf(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = GameObject.Clone(go, position, rotation);
			if (original is GameObject) return clone;
			return clone.GetComponent(original.GetType());
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject root in StandIn.Roots())
				foreach (Component c in root.GetComponentsInChildren(type, false))
					return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_IsAsset;      // a prefab or placeholder asset: never in the scene, never awake
		internal bool m_Placeholder;  // blank placeholder (or its clone): GetComponent<T> adds a missing T
		private readonly RectTransform m_Transform;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Transform.name = name;
			m_Components.Add(m_Transform);
			if (!asset) StandIn.AddRoot(this);
		}

		public override string name { get { return base.name; } set { base.name = value; if (m_Transform != null) m_Transform.name = value; } }
		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_IsAsset || m_Destroyed || !m_ActiveSelf) return false;
				Transform p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		internal bool IsAssetTree { get { return m_Transform.root.gameObject.m_IsAsset; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) StandIn.Activate(this);
			else if (was && !now) StandIn.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			c.name = name;
			m_Components.Add(c);
			StandIn.FillLayout(c, 0);
			if (activeInHierarchy) StandIn.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			// A placeholder from Resources.Load, or a clone of one, adds a missing concrete
			// component here, so GetComponent on it never returns null for such a type. Unity
			// returns null when the component is absent.
			if (m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		internal List<Component> GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list;
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) return;
			foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform t in go.m_Transform.Children()) Collect(t.gameObject, type, includeInactive, list);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) found |= StandIn.CallByName(c, methodName, value, false);
			// With no receiver this stub throws MissingMethodException. Unity, under the default
			// RequireReceiver option, logs an error instead of throwing.
			if (!found) throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string path)
		{
			// Here the first part of the path must name a root object. Unity's GameObject.Find
			// without a leading slash matches an active object of that name anywhere in the
			// hierarchy.
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject root in StandIn.Roots())
			{
				if (root.name != parts[0] || !root.activeInHierarchy) continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			foreach (Transform child in m_Transform.Children()) child.gameObject.DestroyNow();
			foreach (Component c in m_Components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			m_Transform.SetParentInternal(null, false);
			StandIn.RemoveRoot(this);
			m_Transform.m_Destroyed = true;
			m_Destroyed = true;
		}

		// Instantiate: copies the hierarchy and every component's serialized fields, pointing references
		// inside the copied hierarchy at their copies.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject clone = CopyTree(original, null, map);
			clone.name = original.name + "(Clone)";
			clone.m_Placeholder = original.m_Placeholder;
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) StandIn.CopyFields(src, (Component)pair.Value, map);
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			StandIn.AddRoot(clone);
			if (clone.activeInHierarchy) StandIn.Activate(clone);
			return clone;
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_Transform.CopyFrom(src.m_Transform);
			if (parent != null) go.m_Transform.SetParentInternal(parent, false);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				nc.name = go.name;
				if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.m_Transform.Children()) CopyTree(child.gameObject, go.m_Transform, map);
			go.m_IsAsset = false;
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { base.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is Transform) { m_GameObject.DestroyNow(); return; }
			if (this is MonoBehaviour mb)
			{
				StandIn.StopCoroutines(mb, null);
				if (mb.m_Awoken) StandIn.CallByName(mb, "OnDestroy", null, true);
			}
			m_GameObject.m_Components.Remove(this);
			m_Destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		/// <summary>
		/// Setting enabled only stores the flag here. Unity also calls OnEnable or OnDisable when
		/// the component's object is active in the hierarchy.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return StandIn.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = StandIn.FindMethod(GetType(), methodName);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { StandIn.Convert(value, m.GetParameters()[0].ParameterType) });
			return StandIn.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { StandIn.StopCoroutines(this, methodName); }
		public void Invoke(string methodName, float time) { StandIn.Schedule(time, () => { if (this) StandIn.CallByName(this, methodName, null, true); }); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal IEnumerable<Transform> Children() { return m_Children.ToArray(); }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		public Vector3 position
		{
			// World position here is scaled only by the parents' lossy scales and ignores
			// rotation. Unity also rotates the local position by the parent's rotation.
			get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
			set { localPosition = m_Parent == null ? value : Vector3.Unscale(value - m_Parent.position, m_Parent.lossyScale); }
		}
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Quaternion rotation
		{
			// World rotation adds the Euler angles of parent and child, where Unity multiplies the
			// quaternions. The two agree for rotations about one shared axis, not in general.
			get { return m_Parent == null ? localRotation : Quaternion.Euler(m_Parent.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = m_Parent == null ? value : Quaternion.Euler(value.eulerAngles - m_Parent.rotation.eulerAngles); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool was = gameObject.activeInHierarchy;
			SetParentInternal(p, worldPositionStays);
			if (p == null) StandIn.AddRoot(gameObject); else StandIn.RemoveRoot(gameObject);
			bool now = gameObject.activeInHierarchy;
			if (!was && now) StandIn.Activate(gameObject);
			else if (was && !now) StandIn.Deactivate(gameObject);
		}
		internal void SetParentInternal(Transform p, bool worldPositionStays)
		{
			Vector3 world = position; Vector3 scale = lossyScale;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			if (worldPositionStays) { position = world; localScale = p == null ? scale : Vector3.Unscale(scale, p.lossyScale); }
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.m_Children.FirstOrDefault(c => c.name == part && !c.m_Destroyed);
				if (t == null) return null;
			}
			return t;
		}

		internal virtual void CopyFrom(Transform src) { localPosition = src.localPosition; localScale = src.localScale; localRotation = src.localRotation; }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// The rect comes from sizeDelta and pivot alone. In Unity it also depends on the anchors
		/// and the parent's size, and it matches this only when the anchors meet at one point.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			if (src is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; }
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Unscale(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
		internal static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
	}

	// Rotations are kept as Euler angles; the game only sets and reads them.
	public struct Quaternion
	{
		private Vector3 m_Euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { m_Euler = euler }; }
		public Vector3 eulerAngles { get { return m_Euler; } set { m_Euler = value; } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && c == this; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode(); }
		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public override string ToString() { return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public Vector2 position { get { return new Vector2(x, y); } }
		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
	}

	public static class Random
	{
		internal static System.Random s_Random = new System.Random();
		public static void InitState(int seed) { s_Random = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { StandIn.Log("Log", message); }
		public static void LogError(object message) { StandIn.Log("Error", message); }
	}

	public static class Time
	{
		public static float deltaTime { get { return StandIn.DeltaTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Japanese = 22 }

	// Platform facts are plain constants of an Android phone.
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		/// <summary>
		/// OpenURL only records the address in StandIn.OpenedUrls and logs it; no browser is
		/// opened.
		/// </summary>
		public static void OpenURL(string url) { StandIn.OpenedUrls.Add(url); StandIn.Log("OpenURL", url); }
		public static void LoadLevel(string name) { StandIn.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return StandIn.LoadScene(name); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 640 by 1136, where Unity reports the device's resolution.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }
	/// <summary>
	/// Unload destroys only the bundle object and ignores its argument. Unity, given true, also
	/// unloads the assets loaded from the bundle.
	/// </summary>
	public class AssetBundle : Object { public void Unload(bool unloadAllLoadedObjects) { Destroy(this); } }

	// Blank placeholders named after their path, one per path and type.
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// Without a type, clips under Sounds/ are audio clips and the rest are prefabs.
		public static Object Load(string path) { return Load(path, path.StartsWith("Sounds/") ? typeof(AudioClip) : typeof(GameObject)); }
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (s_Loaded.TryGetValue(key, out Object asset)) return asset;
			// Every path yields an asset, so Load never returns null here. Unity returns null when
			// no resource lies at the path.
			if (type == typeof(GameObject)) asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true) { m_Placeholder = true };
			else { asset = (Object)Activator.CreateInstance(type, true); asset.name = path; }
			s_Loaded[key] = asset;
			return asset;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		internal bool m_Playing;
		internal readonly List<string> m_OneShots = new List<string>();
		/// <summary>
		/// isPlaying stays true after Play until Stop is called, because no clip time passes here.
		/// Unity clears it when a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get { return m_Playing; } }
		public float time;
		public void Play() { m_Playing = clip != null; time = 0f; }
		public void Stop() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) m_OneShots.Add(clip.name); }
		/// <summary>
		/// The volume scale is ignored, and one-shots are only recorded by clip name in m_OneShots.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
	}

	// Kept in a JSON file whose path StandIn.PlayerPrefsPath names.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_Prefs == null)
				{
					string path = StandIn.PlayerPrefsPath;
					s_Prefs = path != null && File.Exists(path)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
				}
				return s_Prefs;
			}
		}
		internal static void Reload() { s_Prefs = null; }

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) ? System.Convert.ToInt32(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) ? System.Convert.ToString(v) : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static void Save()
		{
			if (StandIn.PlayerPrefsPath != null) File.WriteAllText(StandIn.PlayerPrefsPath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}
	}

	// Unity's rules (public and [SerializeField] fields, not properties, not [NonSerialized]) on Newtonsoft.Json.
	public static class JsonUtility
	{
		class UnityContract : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var list = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (StandIn.IsSerialized(f)) list.Add(f);
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContract(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static string ToJson(object obj) { return obj == null ? "" : JsonConvert.SerializeObject(obj, s_Settings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
	}

	// Real HTTP through HttpClient; StandIn.HostMap points the game's hosts at this machine.
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly Task m_Task;
		string m_Text = "";
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public string url { get; private set; }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, StandIn.MapUrl(url));
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) { request.Content ??= new ByteArrayContent(new byte[0]); request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
			m_Task = Send(request);
			StandIn.InFlight.Add(this);
		}
		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false);
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(",", h.Value);
				m_Headers = headers;
				m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { m_Error = e.Message; }
		}
		internal Task Task { get { return m_Task; } }
		public bool isDone { get { return m_Task.IsCompleted; } }
		public string text { get { return isDone ? m_Text : ""; } }
		public string error { get { return isDone ? m_Error : null; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? m_Headers : new Dictionary<string, string>(); } }
		public void Dispose() { StandIn.InFlight.Remove(this); }
	}

	/// <summary>Thrown, as Unity does, when a script uses a destroyed object.</summary>
	public class MissingReferenceException : SystemException { public MissingReferenceException(string message) : base(message) { } }
}

// The game imports these namespaces without using a member of them.
namespace UnityEngine.SceneManagement { internal static class Imported { } }
namespace UnityEngine.Sprites { internal static class Imported { } }
