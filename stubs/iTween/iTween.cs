// Stand-in for the iTween tweening add-on (iTween, iTweenEvent), which is not available here: real
// tweens of position, scale, rotation and plain values, advanced by the engine each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds all running tweens in one static list, advanced each frame by a ticker that the static
/// constructor registers; each tween interpolates from a start value captured at call time. Unlike
/// iTween, which adds a component to the target object, this stub creates no component.
/// </summary>
public class iTween
{
	/// <summary>
	/// Only four ease types exist here, while iTween offers many more.
	/// </summary>
	public enum EaseType { linear, easeOutSine, easeOutExpo, easeOutBounce }
	/// <summary>
	/// There is no pingPong here, unlike iTween.
	/// </summary>
	public enum LoopType { none, loop }

	class Tween
	{
		public GameObject target;
		public string kind;
		public Vector3 from, to;
		public float duration, elapsed;
		public EaseType ease;
		public LoopType loop;
		public string onupdate, oncomplete;
		public GameObject completeTarget;
		public object completeParams;
	}

	static readonly List<Tween> tweens = new List<Tween>();

	static iTween() { Engine.AddTicker(Tick); }

	public static void MoveTo(GameObject target, Vector3 position, float time) =>
		Add(target, "move", target.transform.position, position, new Hashtable { { "time", time } });
	/// <summary>
	/// Only the position key is read here, while iTween also accepts x, y, z and path.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args) =>
		Add(target, "move", target.transform.position, args.ContainsKey("position") ? (Vector3)args["position"] : target.transform.position, args);
	public static void ScaleTo(GameObject target, Hashtable args) =>
		Add(target, "scale", target.transform.localScale, (Vector3)args["scale"], args);
	public static void RotateTo(GameObject target, Hashtable args)
	{
		var to = target.transform.eulerAngles;
		to.y = Convert.ToSingle(args["y"]);
		Add(target, "rotate", target.transform.eulerAngles, to, args);
	}
	public static void ValueTo(GameObject target, Hashtable args) =>
		Add(target, "value", new Vector3(Convert.ToSingle(args["from"]), 0), new Vector3(Convert.ToSingle(args["to"]), 0), args);

	public static void Stop(GameObject target) => tweens.RemoveAll(t => t.target == target);

	static void Add(GameObject target, string kind, Vector3 from, Vector3 to, Hashtable args)
	{
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		if (args.ContainsKey("speed")) time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		tweens.RemoveAll(t => t.target == target && t.kind == kind);
		// A missing easetype gives linear here, while iTween defaults to easeOutExpo.
		tweens.Add(new Tween
		{
			target = target, kind = kind, from = from, to = to, duration = time,
			ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear,
			loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none,
			onupdate = args["onupdate"] as string, oncomplete = args["oncomplete"] as string,
			completeTarget = args["oncompletetarget"] as GameObject ?? target, completeParams = args["oncompleteparams"],
		});
	}

	static void Tick()
	{
		foreach (var t in tweens.ToArray())
		{
			if (t.target == null) { tweens.Remove(t); continue; }
			t.elapsed += Time.deltaTime;
			float done = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
			var value = Vector3.Lerp(t.from, t.to, Ease(t.ease, done));
			switch (t.kind)
			{
				case "move": t.target.transform.position = value; break;
				case "scale": t.target.transform.localScale = value; break;
				case "rotate": t.target.transform.eulerAngles = value; break;
				case "value": if (t.onupdate != null) t.target.SendMessage(t.onupdate, value.x); break;
			}
			if (done < 1) continue;
			if (t.loop == LoopType.loop) { t.elapsed = 0; continue; }
			tweens.Remove(t);
			if (t.oncomplete != null && t.completeTarget != null)
			{
				if (t.completeParams != null) t.completeTarget.SendMessage(t.oncomplete, t.completeParams);
				else t.completeTarget.SendMessage(t.oncomplete);
			}
		}
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			case EaseType.easeOutBounce:
				const float n = 7.5625f, d = 2.75f;
				if (t < 1 / d) return n * t * t;
				if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
				if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
				t -= 2.625f / d; return n * t * t + 0.984375f;
			default: return t;
		}
	}
}

/// <summary>A tween set up on an object (kind and arguments), started by Play().</summary>
public class iTweenEvent : MonoBehaviour
{
	public string tweenType = "MoveTo";
	public Hashtable values = new Hashtable();

	public void Play()
	{
		switch (tweenType)
		{
			case "MoveTo": iTween.MoveTo(gameObject, values); break;
			case "ScaleTo": iTween.ScaleTo(gameObject, values); break;
			case "RotateTo": iTween.RotateTo(gameObject, values); break;
			case "ValueTo": iTween.ValueTo(gameObject, values); break;
		}
	}
}
