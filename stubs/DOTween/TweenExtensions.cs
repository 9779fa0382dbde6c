// Stand-in for DOTween's settings and control extensions (DG.Tweening): Append/Join/Insert..., SetEase/SetLoops/SetDelay/SetUpdate/From/OnComplete, Kill/Complete (null-safe, as extensions), IsComplete/CompletedLoops.
using System;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		// A sequence takes no more items once it started or was nested, nor a tween already nested or killed.
		static bool CanAdd(Sequence s, Tween t)
		{
			return s != null && s.active && !s.locked && (t == null || (t.active && t.parent == null && t != s));
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			if (CanAdd(s, t))
			{
				s.Add(s.duration, t, null);
			}
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			if (CanAdd(s, t))
			{
				s.Add(s.lastInsert, t, null);
			}
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			if (CanAdd(s, t))
			{
				s.Add(atPosition, t, null);
			}
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (CanAdd(s, null))
			{
				s.lastInsert = s.duration;
				s.duration += interval;
			}
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			return s.InsertCallback(s.duration, callback);
		}

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
		{
			if (CanAdd(s, null) && callback != null)
			{
				s.Add(atPosition, null, callback);
			}
			return s;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
			{
				t.ease = ease;
			}
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			if (t != null && !t.locked)
			{
				t.loops = loops < 0 ? -1 : Math.Max(1, loops);
				t.loopType = loopType;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && !t.locked)
			{
				t.delay = delay;
			}
			return t;
		}

		/// <summary>isIndependentUpdate: the tween runs on unscaled time.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null)
			{
				t.unscaled = isIndependentUpdate;
			}
			return t;
		}

		/// <summary>Plays from the given value to the target's current one; the target jumps to the given value now.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			if (t != null && !t.locked)
			{
				t.SetupFrom();
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onComplete = action;
			}
			return t;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween where it is (the game only passes complete = false).</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
			{
				t.DoKill();
			}
		}

		public static void Complete(this Tween t)
		{
			if (t != null)
			{
				t.DoComplete();
			}
		}

		public static bool IsComplete(this Tween t)
		{
			return t != null && t.isComplete;
		}

		public static int CompletedLoops(this Tween t)
		{
			return t == null ? 0 : t.completedLoops;
		}
	}
}
