// Stand-in for DOTween's shortcut extensions (DG.Tweening ShortcutExtensions and DOTweenModuleUI): the DO* tweens the game starts on transforms, UI graphics, canvas groups and texts, plus the ease curves.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float k)
		{
			return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
		}

		internal static Vector2 Lerp(Vector2 a, Vector2 b, float k)
		{
			return new Vector2(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k);
		}

		internal static float Lerp(float a, float b, float k)
		{
			return a + (b - a) * k;
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return Tweener.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerp);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return Tweener.Make(t, () => t.position, v => t.position = v, endValue, duration, Lerp);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return Tweener.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Lerp);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
		{
			// snapping is not read here; DOTween with snapping set rounds the tweened value to
			// whole numbers.
			return Tweener.Make(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration, Lerp);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return Tweener.Make(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, Lerp);
		}

		static float Shortest(float d)
		{
			d %= 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		// Fast turns each axis the short way round; FastBeyond360 goes to the given angles as written.
		static Tweener Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
		{
			// LocalAxisAdd is handled here like FastBeyond360 and ends at the given angles as
			// written; in DOTween it adds the value around the transform's local axes.
			Func<Vector3, Vector3, float, Vector3> lerp = (a, b, k) => Lerp(a, mode == RotateMode.Fast ? new Vector3(a.x + Shortest(b.x - a.x), a.y + Shortest(b.y - a.y), a.z + Shortest(b.z - a.z)) : b, k);
			if (local)
			{
				return Tweener.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, lerp);
			}
			return Tweener.Make(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, lerp);
		}

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(t, false, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(t, true, endValue, duration, mode);
		}

		/// <summary>Adds the rotation bit by bit, so other tweens on the same transform add up.</summary>
		public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 applied = Vector3.zero;
			return Tweener.Make(t, () => applied, v =>
			{
				t.localEulerAngles = t.localEulerAngles + (v - applied);
				applied = v;
			}, byValue, duration, Lerp);
		}

		/// <summary>Moves along straight lines from the current position through the given points, at even speed.</summary>
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear)
		{
			List<Vector3> pts = new List<Vector3>();
			List<float> len = new List<float>();
			Tweener tw = Tweener.Make(t, () => 0f, k =>
			{
				if (pts.Count < 2)
				{
					return;
				}
				float total = len[len.Count - 1], d = Math.Max(0f, Math.Min(1f, k)) * total;
				int i = 1;
				while (i < pts.Count - 1 && len[i] < d)
				{
					i++;
				}
				float seg = len[i] - len[i - 1];
				t.position = Lerp(pts[i - 1], pts[i], seg > 0f ? (d - len[i - 1]) / seg : 1f);
			}, 1f, duration, Lerp);
			tw.setup = isFrom =>
			{
				pts.Add(t.position);
				pts.AddRange(path);
				len.Add(0f);
				for (int i = 1; i < pts.Count; i++)
				{
					len.Add(len[i - 1] + (pts[i] - pts[i - 1]).magnitude);
				}
			};
			return tw;
		}

		/// <summary>
		/// Returns nothing here, while DOTween's DOKill returns how many tweens it killed.
		/// </summary>
		public static void DOKill(this Component target, bool complete = false)
		{
			DOTween.KillTarget(target, complete);
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Tweener.Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, ShortcutExtensions.Lerp);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Tweener.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, ShortcutExtensions.Lerp);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			// snapping is not read here either, unlike DOTween, where it rounds the value to whole
			// numbers.
			return Tweener.Make(target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, ShortcutExtensions.Lerp);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return Tweener.Make(target, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, ShortcutExtensions.Lerp);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return Tweener.Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, ShortcutExtensions.Lerp);
		}

		/// <summary>Types the new text in from the left over the old one; a rich-text tag counts as no letters and is copied whole (the game always has rich text on).</summary>
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
		{
			// DOTween's DOText also takes a scramble mode and scramble characters; this one has
			// neither.
			string start = "";
			endValue = endValue ?? "";
			int visible = 0;
			for (int i = 0; i < endValue.Length; i++)
			{
				// richTextEnabled is never read, so a '<' with a later '>' always starts a tag
				// here; DOTween with richTextEnabled false types such tags out letter by letter.
				int close = endValue[i] == '<' ? endValue.IndexOf('>', i) : -1;
				if (close > 0)
				{
					i = close;
				}
				else
				{
					visible++;
				}
			}
			Tweener tw = Tweener.Make(target, () => 0f, k =>
			{
				int n = (int)Math.Round(Math.Max(0f, Math.Min(1f, k)) * visible), shown = 0, pos = 0;
				StringBuilder sb = new StringBuilder();
				while (pos < endValue.Length && (shown < n || endValue[pos] == '<'))
				{
					int close = endValue[pos] == '<' ? endValue.IndexOf('>', pos) : -1;
					if (close > 0)
					{
						sb.Append(endValue, pos, close - pos + 1);
						pos = close + 1;
						continue;
					}
					sb.Append(endValue[pos++]);
					shown++;
				}
				if (k < 1f && start.Length > sb.Length)
				{
					sb.Append(start, sb.Length, start.Length - sb.Length);
				}
				target.text = k >= 1f ? endValue : sb.ToString();
			}, 1f, duration, ShortcutExtensions.Lerp);
			Action<bool> setup = tw.setup;
			tw.setup = isFrom =>
			{
				start = target.text ?? "";
				setup(isFrom);
			};
			return tw;
		}
	}

	/// <summary>The ease curves: time fraction 0..1 to progress (Back overshoots).</summary>
	internal static class Eases
	{
		const float C1 = 1.70158f, C3 = C1 + 1f;

		internal static float Evaluate(Ease e, float t)
		{
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
				case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, 3);
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
				case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10f * t - 10f);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
				case Ease.InBack: return C3 * t * t * t - C1 * t * t;
				case Ease.OutBack: return 1f + C3 * (float)Math.Pow(t - 1f, 3) + C1 * (float)Math.Pow(t - 1f, 2);
				case Ease.InBounce: return 1f - OutBounce(1f - t);
				case Ease.OutBounce: return OutBounce(t);
				default: return 1f - (1f - t) * (1f - t);   // OutQuad, the default; OutFlash is taken as OutQuad
			}
		}

		static float OutBounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d)
			{
				return n * t * t;
			}
			if (t < 2f / d)
			{
				t -= 1.5f / d;
				return n * t * t + 0.75f;
			}
			if (t < 2.5f / d)
			{
				t -= 2.25f / d;
				return n * t * t + 0.9375f;
			}
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}
	}
}
