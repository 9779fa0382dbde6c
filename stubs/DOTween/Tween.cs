// Stand-in for DOTween's core (DG.Tweening): Tween, Tweener, Sequence, DOTween.Sequence/To, the enums and delegates the game names; tweens advance on the engine's frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Only these eases exist here; DOTween has many more, such as InOutSine, the Circ and Elastic
	/// families, and Flash.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad, OutCubic, InOutCubic, OutQuart, InExpo, OutExpo, InBack, OutBack, InBounce, OutBounce, OutFlash }
	/// <summary>
	/// DOTween also has Yoyo, which plays every other loop backwards; it is absent here.
	/// </summary>
	public enum LoopType { Restart, Incremental }
	/// <summary>
	/// DOTween also has WorldAxisAdd.
	/// </summary>
	public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
	/// <summary>
	/// DOTween also has curved paths such as CatmullRom; only straight lines exist here.
	/// </summary>
	public enum PathType { Linear }

	public static class DOTween
	{
		internal const float Eps = 1e-5f;
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		public static Sequence Sequence()
		{
			return Register(new Sequence());
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Tweener.Make(null, () => getter(), v => setter(v), endValue, duration, ShortcutExtensions.Lerp);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Tweener.Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, k) => (int)Math.Round(a + (b - a) * k));
		}

		internal static T Register<T>(T t) where T : Tween
		{
			if (!hooked)
			{
				hooked = true;
				EngineLoop.Update += Update;
				EngineLoop.Reset += tweens.Clear;
			}
			tweens.Add(t);
			return t;
		}

		internal static void Remove(Tween t)
		{
			tweens.Remove(t);
		}

		internal static void KillTarget(object target, bool complete)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (ReferenceEquals(t.target, target))
				{
					if (complete)
					{
						t.DoComplete();
					}
					t.DoKill();
				}
			}
		}

		static void Update()
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && t.parent == null)
				{
					t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
				}
			}
		}
	}

	/// <summary>A tween's timeline: delay, loops, position, callbacks. Subclasses render a position within one loop.</summary>
	public abstract class Tween
	{
		public bool active { get; internal set; } = true;
		public bool playedOnce { get; internal set; }
		public float position { get; internal set; }
		internal float duration;
		internal float delay;
		internal float elapsedDelay;
		internal int loops = 1;
		internal int completedLoops;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled;
		internal bool isComplete;
		internal bool started;
		internal bool locked;
		internal object target;
		internal Sequence parent;
		internal TweenCallback onComplete;

		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal bool TargetGone
		{
			get { return target is UnityEngine.Object o && o == null; }
		}

		internal void Tick(float dt)
		{
			if (TargetGone)
			{
				DoKill();
				return;
			}
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay - DOTween.Eps)
				{
					return;
				}
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			Goto(completedLoops * duration + position + dt, true);
		}

		/// <summary>Moves to a time since start (delay excluded), firing callbacks passed when fire is set.</summary>
		internal void Goto(float t, bool fire)
		{
			locked = true;
			if (!started)
			{
				started = true;
				Startup();
			}
			playedOnce = true;
			bool done = duration <= 0f || t >= FullDuration - DOTween.Eps;
			int toLoop = done ? (loops < 0 ? completedLoops + 1 : loops) : (int)(t / duration);
			float toPos = done ? duration : t - toLoop * duration;
			while (completedLoops < toLoop)
			{
				Render(duration, fire);
				if (!active)
				{
					return;
				}
				completedLoops++;
				if (completedLoops == toLoop && done)
				{
					break;
				}
				NewLoop();
				position = 0f;
				Render(0f, fire);
				if (!active)
				{
					return;
				}
			}
			if (done)
			{
				position = duration;
				isComplete = true;
				if (fire || parent == null)
				{
					onComplete?.Invoke();
				}
				if (parent == null && active)
				{
					DoKill();
				}
				return;
			}
			Render(toPos, fire);
			position = toPos;
		}

		/// <summary>Back to the start of the first loop, values restored (a restarting parent sequence).</summary>
		internal virtual void Rewind()
		{
			completedLoops = 0;
			position = 0f;
			isComplete = false;
		}

		internal virtual void Startup()
		{
		}

		internal virtual void NewLoop()
		{
		}

		/// <summary>Shows position to within the current loop (time only moves forward within a loop).</summary>
		internal abstract void Render(float to, bool fire);

		internal void DoKill()
		{
			active = false;
			DOTween.Remove(this);
		}

		internal void DoComplete()
		{
			if (!active || isComplete || loops < 0 || parent != null)
			{
				return;
			}
			elapsedDelay = delay;
			Goto(FullDuration, false);
		}
	}

	/// <summary>A single value tween: the shortcut fills in how to read the start and show a point between start and end.</summary>
	public class Tweener : Tween
	{
		internal Action<bool> setup;
		internal Action<float> apply;
		bool setupDone;

		internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			Tweener tw = new Tweener();
			tw.target = target;
			tw.duration = Math.Max(0f, duration);
			T a = default(T), b = endValue;
			tw.setup = from =>
			{
				a = get();
				if (from)
				{
					b = a;
					a = endValue;
					set(a);
				}
			};
			tw.apply = k => set(lerp(a, b, k));
			return DOTween.Register(tw);
		}

		internal void SetupFrom()
		{
			setupDone = true;
			setup(true);
		}

		internal override void Startup()
		{
			if (!setupDone)
			{
				setupDone = true;
				setup(false);
			}
		}

		internal override void Render(float to, bool fire)
		{
			if (TargetGone)
			{
				return;
			}
			float k = duration > 0f ? Eases.Evaluate(ease, Math.Min(1f, to / duration)) : 1f;
			apply(loopType == LoopType.Incremental ? completedLoops + k : k);
		}

		internal override void Rewind()
		{
			base.Rewind();
			if (started && !TargetGone)
			{
				apply(0f);
			}
		}
	}

	/// <summary>A timeline of nested tweens and callbacks, each at its insert time.</summary>
	public sealed class Sequence : Tween
	{
		internal sealed class Item
		{
			internal float at;
			internal Tween tween;
			internal TweenCallback callback;
			internal bool fired;
		}

		internal readonly List<Item> items = new List<Item>();
		internal float lastInsert;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		internal void Add(float at, Tween t, TweenCallback cb)
		{
			if (t != null)
			{
				DOTween.Remove(t);
				at += t.delay;
				t.delay = t.elapsedDelay = 0f;
				t.parent = this;
				t.locked = true;
				if (t.loops < 0)
				{
					t.loops = 1;
				}
			}
			lastInsert = at;
			items.Add(new Item { at = at, tween = t, callback = cb });
			duration = Math.Max(duration, at + (t != null ? t.FullDuration : 0f));
		}

		internal override void Render(float to, bool fire)
		{
			foreach (Item it in items.ToArray())
			{
				if (!active)
				{
					return;
				}
				if (it.at > to + DOTween.Eps)
				{
					continue;
				}
				if (it.callback != null)
				{
					if (fire && !it.fired)
					{
						it.fired = true;
						it.callback();
					}
				}
				else if (it.tween.active && !it.tween.isComplete)
				{
					if (it.tween is Tweener && it.tween.TargetGone)
					{
						items.Remove(it);
						if (items.Count == 0)
						{
							DoKill();
						}
						continue;
					}
					it.tween.Goto(Math.Max(0f, to - it.at), fire);
				}
			}
		}

		internal override void NewLoop()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				items[i].fired = false;
				Tween t = items[i].tween;
				if (t != null && t.started)
				{
					t.Rewind();
				}
			}
		}

		internal override void Rewind()
		{
			base.Rewind();
			NewLoop();
		}
	}
}
