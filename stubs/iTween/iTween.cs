// Small working replacement of iTween, written from the game's calls: each tween is an iTween
// component on the tweened object that advances in its Update (the engine stand-in's frame loop).
// Hash keys: from, to, position, islocal, scale, amount, alpha, time, speed, delay, easetype,
// looptype, name, onupdate/oncomplete (a method name, called on every component of the object,
// or of onupdatetarget/oncompletetarget) with onupdateparams/oncompleteparams. onupdate gets the
// current value when no params are given. A missing receiver is skipped.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	private enum Kind
	{
		Value,
		Move,
		Scale,
		PunchScale,
		Fade,
		Stab
	}

	private const float DEFAULT_TIME = 1f;
	private const EaseType DEFAULT_EASE = EaseType.easeOutExpo;

	#region Tween state

	private Kind mKind;
	private Hashtable mArgs;
	private string mName;
	private float mDelay;
	private float mDuration;
	private EaseType mEase;
	private LoopType mLoop;
	private bool mIsLocal;

	private float mClock;
	private bool mStarted;
	private bool mStopped;
	private bool mBackwards;

	private object mFrom;
	private object mTo;
	private Renderer[] mRenderers;

	#endregion

	#region Tweens

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);

		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}

		return hash;
	}

	/// <summary>
	/// Nothing to prepare: a tween sets itself up when it starts.
	/// </summary>
	public static void Init(GameObject target)
	{
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		bool isLocal = args["islocal"] is bool && (bool)args["islocal"];
		Hashtable to = (Hashtable)args.Clone();
		to["position"] = isLocal ? target.transform.localPosition : target.transform.position;

		if (isLocal)
		{
			target.transform.localPosition = (Vector3)args["position"];
		}
		else
		{
			target.transform.position = (Vector3)args["position"];
		}

		Launch(target, to, Kind.Move);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Hashtable to = (Hashtable)args.Clone();
		to["scale"] = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];

		Launch(target, to, Kind.Scale);
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchScale);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Fade);
	}

	/// <summary>
	/// Plays a sound at the object after the delay.
	/// </summary>
	public static void Stab(GameObject target, AudioClip clip, float delay)
	{
		Launch(target, Hash("audioclip", clip, "delay", delay, "time", 0f), Kind.Stab);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.mName == name)
			{
				tween.Dispose();
			}
		}
	}

	#endregion

	#region Immediate updates

	/// <summary>
	/// One frame's step of a float toward a target: the speed is the share of the gap closed per second.
	/// </summary>
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		float step = Math.Min(1f, speed * Time.deltaTime);
		return currentValue + (targetValue - currentValue) * step;
	}

	/// <summary>
	/// One frame's step of the object's position toward a target that it would reach in the given time.
	/// </summary>
	public static void MoveUpdate(GameObject target, Vector3 position, float time)
	{
		float step = time > 0f ? Math.Min(1f, Time.deltaTime / time) : 1f;
		Vector3 current = target.transform.position;
		target.transform.position = current + (position - current) * step;
	}

	#endregion

	#region Frame loop

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mArgs = args;
		tween.mName = args["name"] as string;
		tween.mDelay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.mIsLocal = args["islocal"] is bool && (bool)args["islocal"];

		EaseType ease;
		tween.mEase = args["easetype"] != null && Enum.TryParse(args["easetype"].ToString(), out ease) ? ease : DEFAULT_EASE;

		LoopType loop;
		tween.mLoop = args["looptype"] != null && Enum.TryParse(args["looptype"].ToString(), out loop) ? loop : LoopType.none;
	}

	private void Update()
	{
		if (mStopped)
		{
			return;
		}

		mClock += Time.deltaTime;

		if (mClock < mDelay)
		{
			return;
		}

		if (!mStarted)
		{
			Begin();
			mStarted = true;
		}

		float t = mDuration > 0f ? (mClock - mDelay) / mDuration : 1f;

		if (t < 1f)
		{
			Step(t);
			return;
		}

		if (mLoop == LoopType.none)
		{
			Step(1f);
			Dispose();
			Call("oncomplete", null, false);
			return;
		}

		Step(1f);
		mClock = mDuration > 0f ? mDelay + (mClock - mDelay) % mDuration : mDelay;

		if (mLoop == LoopType.pingPong)
		{
			mBackwards = !mBackwards;
		}
	}

	/// <summary>
	/// Reads where the tween starts, once its delay is over.
	/// </summary>
	private void Begin()
	{
		Transform t = transform;

		switch (mKind)
		{
			case Kind.Value:
				mFrom = mArgs["from"];
				mTo = mArgs["to"];

				if (!(mFrom is Vector2 || mFrom is Vector3 || mFrom is Color))
				{
					mFrom = Convert.ToSingle(mFrom);
					mTo = Convert.ToSingle(mTo);
				}
				break;
			case Kind.Move:
				mFrom = mIsLocal ? t.localPosition : t.position;
				mTo = (Vector3)mArgs["position"];
				break;
			case Kind.Scale:
				mFrom = t.localScale;
				mTo = (Vector3)mArgs["scale"];
				break;
			case Kind.PunchScale:
				mFrom = t.localScale;
				mTo = (Vector3)mArgs["amount"];
				break;
			case Kind.Fade:
				mRenderers = GetComponentsInChildren<Renderer>();
				mFrom = mRenderers.Length > 0 ? mRenderers[0].material.color.a : 1f;
				mTo = Convert.ToSingle(mArgs["alpha"]);
				break;
			case Kind.Stab:
				AudioSource.PlayClipAtPoint((AudioClip)mArgs["audioclip"], t.position);
				break;
		}

		if (mArgs.ContainsKey("speed") && mKind != Kind.Stab)
		{
			mDuration = Distance(mFrom, mTo) / Convert.ToSingle(mArgs["speed"]);
		}
		else
		{
			mDuration = mArgs.ContainsKey("time") ? Convert.ToSingle(mArgs["time"]) : DEFAULT_TIME;
		}
	}

	/// <summary>
	/// Puts the object where the tween is at time t (0 to 1) and hands the value to onupdate.
	/// </summary>
	private void Step(float t)
	{
		if (mKind == Kind.Stab)
		{
			return;
		}

		object value;

		if (mKind == Kind.PunchScale)
		{
			// A shake that dies away and ends where it began.
			float shake = (float)(Math.Sin(t * Math.PI * 4.0) * (1.0 - t));
			value = (Vector3)mFrom + (Vector3)mTo * shake;
		}
		else
		{
			float p = Ease(mEase, t);
			value = Lerp(mFrom, mTo, mBackwards ? 1f - p : p);
		}

		switch (mKind)
		{
			case Kind.Move:
				if (mIsLocal)
				{
					transform.localPosition = (Vector3)value;
				}
				else
				{
					transform.position = (Vector3)value;
				}
				break;
			case Kind.Scale:
			case Kind.PunchScale:
				transform.localScale = (Vector3)value;
				break;
			case Kind.Fade:
				foreach (Renderer renderer in mRenderers)
				{
					Color color = renderer.material.color;
					color.a = (float)value;
					renderer.material.color = color;
				}
				break;
		}

		Call("onupdate", value, true);
	}

	private void Dispose()
	{
		mStopped = true;
		Destroy(this);
	}

	/// <summary>
	/// Calls the method named under the key on every component of the object that has it (or of
	/// key + "target"), with key + "params", else with the value when one is given.
	/// </summary>
	private void Call(string key, object value, bool hasValue)
	{
		string method = mArgs[key] as string;

		if (method == null)
		{
			return;
		}

		GameObject target = mArgs[key + "target"] as GameObject;

		if (target == null)
		{
			target = gameObject;
		}

		if (mArgs.ContainsKey(key + "params"))
		{
			value = mArgs[key + "params"];
			hasValue = true;
		}

		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			MethodInfo receiver = FindReceiver(behaviour.GetType(), method, value, hasValue);

			if (receiver != null)
			{
				receiver.Invoke(behaviour, receiver.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	private static MethodInfo FindReceiver(Type type, string method, object value, bool hasValue)
	{
		for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo info in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (info.Name != method)
				{
					continue;
				}

				ParameterInfo[] parameters = info.GetParameters();

				if (parameters.Length == 0 || (parameters.Length == 1 && hasValue && (value == null || parameters[0].ParameterType.IsInstanceOfType(value))))
				{
					return info;
				}
			}
		}

		return null;
	}

	#endregion

	#region Maths

	private static object Lerp(object from, object to, float p)
	{
		if (from is Vector3)
		{
			Vector3 a = (Vector3)from;
			return a + ((Vector3)to - a) * p;
		}

		if (from is Vector2)
		{
			Vector2 a = (Vector2)from;
			return a + ((Vector2)to - a) * p;
		}

		if (from is Color)
		{
			Color a = (Color)from;
			Color b = (Color)to;
			return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
		}

		float f = (float)from;
		return f + ((float)to - f) * p;
	}

	private static float Distance(object from, object to)
	{
		if (from is Vector3)
		{
			return ((Vector3)to - (Vector3)from).magnitude;
		}

		if (from is Vector2)
		{
			return ((Vector2)to - (Vector2)from).magnitude;
		}

		if (from is Color)
		{
			Color a = (Color)from;
			Color b = (Color)to;
			return (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a));
		}

		return Math.Abs((float)to - (float)from);
	}

	/// <summary>
	/// The share of the way covered at time t (0 to 1) for each curve: 0 at the start, 1 at the end;
	/// back and elastic overshoot, punch returns to 0.
	/// </summary>
	private static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return In(t, 2);
			case EaseType.easeOutQuad: return Out(t, 2);
			case EaseType.easeInOutQuad: return InOut(t, 2);
			case EaseType.easeInCubic: return In(t, 3);
			case EaseType.easeOutCubic: return Out(t, 3);
			case EaseType.easeInOutCubic: return InOut(t, 3);
			case EaseType.easeInQuart: return In(t, 4);
			case EaseType.easeOutQuart: return Out(t, 4);
			case EaseType.easeInOutQuart: return InOut(t, 4);
			case EaseType.easeInQuint: return In(t, 5);
			case EaseType.easeOutQuint: return Out(t, 5);
			case EaseType.easeInOutQuint: return InOut(t, 5);
			case EaseType.easeInSine: return (float)(1.0 - Math.Cos(t * Math.PI / 2.0));
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2.0);
			case EaseType.easeInOutSine: return (float)((1.0 - Math.Cos(t * Math.PI)) / 2.0);
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return t < 0.5f ? (float)(Math.Pow(2.0, 20.0 * t - 10.0) / 2.0) : (float)((2.0 - Math.Pow(2.0, -20.0 * t + 10.0)) / 2.0);
			case EaseType.easeInCirc: return (float)(1.0 - Math.Sqrt(1.0 - t * t));
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1.0 - (t - 1.0) * (t - 1.0));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (float)((1.0 - Math.Sqrt(1.0 - 4.0 * t * t)) / 2.0) : (float)((Math.Sqrt(1.0 - Math.Pow(-2.0 * t + 2.0, 2.0)) + 1.0) / 2.0);
			case EaseType.linear: return t;
			case EaseType.spring: return (float)(1.0 - Math.Cos(t * Math.PI * 2.5) * Math.Pow(1.0 - t, 2.0));
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return Back(t);
			case EaseType.easeOutBack: return 1f - Back(1f - t);
			case EaseType.easeInOutBack: return t < 0.5f ? Back(2f * t) / 2f : 1f - Back(2f - 2f * t) / 2f;
			case EaseType.easeInElastic: return 1f - Elastic(1f - t);
			case EaseType.easeOutElastic: return Elastic(t);
			case EaseType.easeInOutElastic: return t < 0.5f ? (1f - Elastic(1f - 2f * t)) / 2f : (1f + Elastic(2f * t - 1f)) / 2f;
			case EaseType.punch: return (float)(Math.Sin(t * Math.PI * 4.0) * (1.0 - t));
		}

		return t;
	}

	private static float In(float t, int power)
	{
		return (float)Math.Pow(t, power);
	}

	private static float Out(float t, int power)
	{
		return 1f - (float)Math.Pow(1f - t, power);
	}

	private static float InOut(float t, int power)
	{
		return t < 0.5f ? In(2f * t, power) / 2f : 1f - In(2f - 2f * t, power) / 2f;
	}

	/// <summary>
	/// Goes a little behind the start before it sets off.
	/// </summary>
	private static float Back(float t)
	{
		const float overshoot = 1.70158f;
		return t * t * ((overshoot + 1f) * t - overshoot);
	}

	/// <summary>
	/// Falls to the end and bounces on it, each bounce lower.
	/// </summary>
	private static float Bounce(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// <summary>
	/// Shoots past the end and swings about it, dying away.
	/// </summary>
	private static float Elastic(float t)
	{
		if (t <= 0f || t >= 1f)
		{
			return t <= 0f ? 0f : 1f;
		}
		return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t * 10.0 - 0.75) * (2.0 * Math.PI / 3.0)) + 1.0);
	}

	#endregion
}
