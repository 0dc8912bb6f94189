// Stand-in for the iTween plug-in: each call adds a tween component to the target that, every frame
// after "delay", moves the value linearly from its current (or "from") value to the target over
// "time", sending "onstart", "onupdate" and "oncomplete" by name to their targets. "looptype" loop
// and pingpong repeat and never complete. A new tween replaces a running one of the same kind.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutBack, easeOutBack, easeInOutBounce, spring, easeInQuad, easeOutQuad, easeInOutQuad }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Scale, Move, Rotate, Value }

	Kind kind;
	Hashtable args;
	float delay, duration, elapsed;
	bool started, local, replaced;
	string loopType = "none";
	Vector3 from, to;
	object valueFrom, valueTo;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) table[e.Key] = e.Value;
		// A new tween replaces a running one of the same kind on the target.
		foreach (iTween running in target.GetComponentsInChildren<iTween>(true))
			if (running.gameObject == target && running.kind == kind) { running.replaced = true; Destroy(running); }
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = table;
		tween.duration = table.ContainsKey("time") ? Convert.ToSingle(table["time"]) : 1f;
		tween.delay = table.ContainsKey("delay") ? Convert.ToSingle(table["delay"]) : 0f;
		tween.local = table.ContainsKey("islocal") && (bool)table["islocal"];
		if (table.ContainsKey("looptype")) tween.loopType = table["looptype"].ToString().ToLowerInvariant();
		if (kind == Kind.Value) { tween.valueFrom = table["from"]; tween.valueTo = table["to"]; }
	}

	void Update()
	{
		if (replaced) return;
		if (elapsed + Time.deltaTime < delay) { elapsed += Time.deltaTime; return; }
		if (!started) { Begin(); }
		elapsed += Time.deltaTime;
		float t = duration <= 0f ? 1f : (elapsed - delay) / duration;
		bool done = t >= 1f;
		if (done && loopType != "none")
		{
			float cycles = (float)Math.Floor(t);
			t -= cycles;
			if (loopType == "pingpong" && ((int)cycles) % 2 == 1) t = 1f - t;
			done = false;
		}
		Apply(Mathf.Clamp01(t));
		if (done)
		{
			Destroy(this);
			Send("oncomplete", args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null);
		}
	}

	void Begin()
	{
		started = true;
		Transform tr = transform;
		Vector3 current = kind == Kind.Scale ? tr.localScale : kind == Kind.Rotate ? (local ? tr.localEulerAngles : tr.eulerAngles) : (local ? tr.localPosition : tr.position);
		from = current;
		to = current;
		if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
		Send("onstart", args.ContainsKey("onstartparams") ? args["onstartparams"] : null);
	}

	void Apply(float t)
	{
		// The easetype argument is never read, so every tween in this stub is linear; iTween
		// itself applies the requested ease and defaults to easeOutExpo when none is given.
		Vector3 v = Vector3.LerpUnclamped(from, to, t);
		switch (kind)
		{
			case Kind.Scale: transform.localScale = v; break;
			case Kind.Rotate: if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
			case Kind.Move: if (local) transform.localPosition = v; else transform.position = v; break;
			case Kind.Value: Send("onupdate", ValueAt(t)); break;
		}
		if (kind != Kind.Value && args.ContainsKey("onupdate")) Send("onupdate", args.ContainsKey("onupdateparams") ? args["onupdateparams"] : null);
	}

	object ValueAt(float t)
	{
		if (valueFrom is Vector3 a && valueTo is Vector3 b) return Vector3.LerpUnclamped(a, b, t);
		if (valueFrom is Vector2 c && valueTo is Vector2 d) return (Vector2)Vector3.LerpUnclamped(c, d, t);
		if (valueFrom is Color e && valueTo is Color f) return new Color(e.r + (f.r - e.r) * t, e.g + (f.g - e.g) * t, e.b + (f.b - e.b) * t, e.a + (f.a - e.a) * t);
		// This stub handles only Vector3, Vector2, Color and numbers. A Rect from/to, which iTween
		// itself interpolates, reaches Convert.ToSingle here and throws InvalidCastException.
		float x = Convert.ToSingle(valueFrom), y = Convert.ToSingle(valueTo);
		return x + (y - x) * t;
	}

	void Send(string key, object value)
	{
		if (!args.ContainsKey(key)) return;
		object target = args.ContainsKey(key + "target") ? args[key + "target"] : gameObject;
		GameObject go = target as GameObject ?? (target as Component)?.gameObject;
		if (go == null) return;
		foreach (Component c in go.GetComponentsInChildren<MonoBehaviour>(true))
			if (c.gameObject == go) StandIn.CallByName(c, args[key].ToString(), value, true);
	}
}
