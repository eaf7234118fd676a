// Stand-in for HOTween (Holoville.HOTween, v1 API): a small working tweener stepped on the engine
// clock. Properties and fields are found by name and set by reflection; Vector3, Vector2, Color,
// float (also into a Vector3) and Quaternion (from Euler angles) are tweened, with the ease curves
// of EaseType, delays, loops, OnComplete, sequences, Kill and Complete.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using UnityEngine;
using UnityEngine.StandIn;

namespace Holoville.HOTween
{
	/// <summary>The ease curves the scripts use.</summary>
	public enum EaseType { Linear, EaseInOutSine, EaseOutQuad, EaseInOutCubic, EaseInQuart, EaseOutBack, EaseOutElastic, EaseOutBounce }

	/// <summary>
	/// Only Restart and Yoyo exist in this stub, while HOTween also has YoyoInverse and
	/// Incremental.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();

		static HOTween()
		{
			Engine.OnFrame += Update;
			Engine.Resetting += () => tweens.Clear();
		}

		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }
		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}
		public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }

		static Tweener Add(Tweener t)
		{
			tweens.Add(t);
			t.Goto(0);
			return t;
		}
		internal static void Add(Sequence s) { if (!tweens.Contains(s)) tweens.Add(s); }

		/// <summary>Kills every tween, in or out of a sequence, that works on the target.</summary>
		public static int Kill(object target)
		{
			int n = 0;
			foreach (var t in AllTweeners().Where(t => Equals(t.target, target)).ToList()) { t.Kill(); n++; }
			return n;
		}

		/// <summary>Completes the tweens with that id, firing their OnComplete.</summary>
		public static int Complete(string id)
		{
			var list = tweens.Where(t => t.id == id && !t.destroyed).ToList();
			foreach (var t in list) t.Complete();
			return list.Count;
		}

		static IEnumerable<Tweener> AllTweeners()
		{
			foreach (var t in tweens.ToList())
			{
				if (t is Tweener) yield return (Tweener)t;
				var s = t as Sequence;
				if (s != null) foreach (var c in s.Tweeners()) yield return c;
			}
		}

		static void Update()
		{
			foreach (var t in tweens.ToList())
				if (!t.destroyed && !t.isPaused) t.Goto(t.elapsed + Time.deltaTime);
			tweens.RemoveAll(t => t.destroyed);
		}
	}

	public abstract class ABSTweenComponent
	{
		internal string id = "";
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;
		internal float elapsed;
		internal bool isPaused, isComplete, killed;
		public bool destroyed { get; internal set; }
		internal abstract float duration { get; }
		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

		public void Play() { isPaused = false; }
		public void Pause() { isPaused = true; }
		public void Kill() { killed = destroyed = true; HOTween.tweens.Remove(this); }
		public void Complete()
		{
			if (destroyed || loops < 0) return;
			Goto(fullDuration);
		}

		// Moves the tween to a time, from its start; at the end it fires OnComplete and is gone.
		internal void Goto(float time)
		{
			if (destroyed) return;
			elapsed = time;
			float t = time - delay;
			if (t < 0) return;
			bool end = loops >= 0 && t >= duration * loops;
			float local;
			int cycle;
			if (duration <= 0) { cycle = end ? Math.Max(loops - 1, 0) : 0; local = 1; }
			else if (end) { cycle = loops - 1; local = 1; }
			else { cycle = (int)(t / duration); local = (t - cycle * duration) / duration; }
			Render(cycle, local);
			if (killed) return;
			if (end)
			{
				isComplete = true;
				destroyed = true;
				if (onComplete != null) onComplete();
			}
		}

		internal abstract void Render(int cycle, float fraction);
	}

	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		readonly float m_Duration;
		readonly List<TweenParms.Property> props;
		readonly EaseType ease;
		readonly float amplitude, period;
		readonly bool from;
		bool started;

		internal Tweener(object target, float duration, TweenParms p, bool from)
		{
			this.target = target;
			m_Duration = duration;
			props = p.props.Select(x => x.Copy()).ToList();
			ease = p.ease; amplitude = p.amplitude; period = p.period;
			id = p.id; loops = p.loops == 0 ? 1 : p.loops; loopType = p.loopType; delay = p.delay; onComplete = p.onComplete;
			this.from = from;
			if (from) Start();
		}

		internal override float duration { get { return m_Duration; } }

		void Start()
		{
			started = true;
			foreach (var pr in props) pr.Capture(target, from);
		}

		internal override void Render(int cycle, float fraction)
		{
			if (target is UnityEngine.Object && (UnityEngine.Object)target == null) { Kill(); return; }
			if (!started) Start();
			bool back = loopType == LoopType.Yoyo && cycle % 2 == 1;
			float f = back ? 1 - fraction : fraction;
			float e = Ease.Apply(ease, f, amplitude, period);
			foreach (var pr in props) pr.Apply(target, e);
		}
	}

	public class TweenParms
	{
		internal readonly List<Property> props = new List<Property>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float amplitude = 1.70158f, period;
		internal string id = "";
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string name, object endValue) { return Prop(name, endValue, false); }
		public TweenParms Prop(string name, object endValue, bool isRelative)
		{
			props.Add(new Property { name = name, end = endValue, relative = isRelative });
			return this;
		}
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Ease(EaseType easeType, float amplitude, float period) { ease = easeType; this.amplitude = amplitude; this.period = period; return this; }
		public TweenParms Loops(int loops) { this.loops = loops; return this; }
		public TweenParms Loops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		public TweenParms Id(string id) { this.id = id; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }

		// One animated member: its start and end as float arrays, set back in the member's type.
		internal class Property
		{
			internal string name;
			internal object end;
			internal bool relative;
			float[] a, b;
			bool euler, beyond360;
			MemberInfo member;

			internal Property Copy() { return new Property { name = name, end = end, relative = relative }; }

			Type MemberType { get { return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType; } }
			object Get(object t) { return member is FieldInfo ? ((FieldInfo)member).GetValue(t) : ((PropertyInfo)member).GetValue(t, null); }
			void Set(object t, object v) { if (member is FieldInfo) ((FieldInfo)member).SetValue(t, v); else ((PropertyInfo)member).SetValue(t, v, null); }

			internal void Capture(object target, bool from)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				member = (MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
				// A name that matches no property or field throws here, unlike HOTween, which logs
				// a warning and leaves that member out of the tween.
				if (member == null) throw new ArgumentException("HOTween: no property or field '" + name + "' on " + target.GetType().Name);
				var type = MemberType;
				var plug = end as PlugQuaternion;
				object endValue = plug != null ? plug.endEuler : end;
				if (plug != null) { relative = plug.relative; beyond360 = plug.beyond360; }
				euler = type == typeof(Quaternion);
				float[] cur = euler ? Floats(((Quaternion)Get(target)).eulerAngles) : Floats(Get(target));
				float[] given = Floats(endValue);
				if (given.Length == 1 && cur.Length > 1) given = Enumerable.Repeat(given[0], cur.Length).ToArray();
				if (relative) given = given.Select((v, i) => v + cur[i]).ToArray();
				if (euler && !beyond360 && !relative)
					for (int i = 0; i < 3; i++)
					{
						float d = (given[i] - cur[i]) % 360f;
						if (d > 180) d -= 360; else if (d < -180) d += 360;
						given[i] = cur[i] + d;
					}
				if (from) { a = given; b = cur; Apply(target, 0); }
				else { a = cur; b = given; }
			}

			internal void Apply(object target, float t)
			{
				var v = new float[a.Length];
				for (int i = 0; i < v.Length; i++) v[i] = a[i] + (b[i] - a[i]) * t;
				var type = MemberType;
				if (euler) Set(target, Quaternion.Euler(v[0], v[1], v[2]));
				else if (type == typeof(Vector3)) Set(target, new Vector3(v[0], v[1], v[2]));
				else if (type == typeof(Vector2)) Set(target, new Vector2(v[0], v[1]));
				else if (type == typeof(Color)) Set(target, new Color(v[0], v[1], v[2], v[3]));
				else if (type == typeof(int)) Set(target, (int)Math.Round(v[0]));
				else Set(target, v[0]);
			}

			/// <summary>
			/// Only Vector3, Vector2, Color and plain numbers are read in this stub, so a Rect,
			/// Vector4, Color32 or string member fails in Convert.ToSingle, whereas HOTween tweens
			/// those through its plugins.
			/// </summary>
			static float[] Floats(object v)
			{
				if (v is Vector3) { var x = (Vector3)v; return new[] { x.x, x.y, x.z }; }
				if (v is Vector2) { var x = (Vector2)v; return new[] { x.x, x.y }; }
				if (v is Color) { var x = (Color)v; return new[] { x.r, x.g, x.b, x.a }; }
				return new[] { Convert.ToSingle(v) };
			}
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;
		public SequenceParms Loops(int loops) { this.loops = loops; return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	/// <summary>Made paused: Play starts it. The tweens it takes over run on its time line.</summary>
	public class Sequence : ABSTweenComponent
	{
		class Item { public float at; public Tweener tween; public TweenDelegate.TweenCallback callback; public bool fired; }
		readonly List<Item> items = new List<Item>();
		float length;

		public Sequence() : this(new SequenceParms()) { }
		public Sequence(SequenceParms p)
		{
			loops = p.loops == 0 ? 1 : p.loops; loopType = p.loopType; onComplete = p.onComplete;
			isPaused = true;
			HOTween.Add(this);
		}

		internal override float duration { get { return length; } }
		internal IEnumerable<Tweener> Tweeners() { return items.Where(i => i.tween != null).Select(i => i.tween); }

		public float Append(Tweener t) { return Insert(length, t); }
		public float Insert(float time, Tweener t)
		{
			HOTween.tweens.Remove(t);
			items.Add(new Item { at = time, tween = t });
			length = Math.Max(length, time + t.fullDuration);
			return length;
		}
		public float AppendInterval(float interval) { length += interval; return length; }
		public float InsertCallback(float time, TweenDelegate.TweenCallback callback)
		{
			items.Add(new Item { at = time, callback = callback });
			length = Math.Max(length, time);
			return length;
		}

		int lastCycle = -1;
		internal override void Render(int cycle, float fraction)
		{
			if (cycle != lastCycle) { foreach (var i in items) i.fired = false; lastCycle = cycle; }
			bool back = loopType == LoopType.Yoyo && cycle % 2 == 1;
			float time = (back ? 1 - fraction : fraction) * length;
			foreach (var i in items.ToList())
			{
				if (time < i.at) continue;
				if (i.callback != null) { if (!i.fired) { i.fired = true; i.callback(); } continue; }
				if (i.tween.killed || i.fired) continue;
				i.tween.destroyed = i.tween.isComplete = false;
				i.tween.Goto(time - i.at);
				i.fired = i.tween.isComplete;
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>Tweens a rotation through Euler angles; Beyond360 turns the whole way round.</summary>
	public class PlugQuaternion
	{
		internal readonly Vector3 endEuler;
		internal readonly bool relative;
		internal bool beyond360;
		/// <summary>
		/// The easeType argument is ignored in this stub, so the rotation follows the tween's own
		/// ease, unlike HOTween, where the plugin's ease applies to it.
		/// </summary>
		public PlugQuaternion(Vector3 endValue, EaseType easeType, bool isRelative) { endEuler = endValue; relative = isRelative; }
		public PlugQuaternion Beyond360() { beyond360 = true; return this; }
	}
}

namespace Holoville.HOTween.Core.Easing
{
	/// <summary>The ease curves: a fraction of the time (0 to 1) to a fraction of the change.</summary>
	public static class Ease
	{
		const float HalfPi = (float)(Math.PI / 2);

		public static float Apply(EaseType type, float t, float amplitude, float period)
		{
			switch (type)
			{
				case EaseType.EaseInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
				case EaseType.EaseOutQuad: return 1 - (1 - t) * (1 - t);
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
				case EaseType.EaseInQuart: return t * t * t * t;
				case EaseType.EaseOutBack: { float u = t - 1; return u * u * ((amplitude + 1) * u + amplitude) + 1; }
				case EaseType.EaseOutElastic: return OutElastic(t, amplitude, period);
				case EaseType.EaseOutBounce: return OutBounce(t);
				default: return t;
			}
		}

		// A decaying sine that starts at 0 and settles at 1; the amplitude is at least 1.
		static float OutElastic(float t, float amplitude, float period)
		{
			if (t <= 0) return 0;
			if (t >= 1) return 1;
			if (period <= 0) period = 0.3f;
			float a = Math.Max(amplitude, 1f);
			float s = period / (2 * (float)Math.PI) * (float)Math.Asin(1 / a);
			return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * (2 * Math.PI) / period) + 1;
		}

		static float OutBounce(float t)
		{
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
