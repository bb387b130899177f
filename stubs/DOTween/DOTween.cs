// Stand-in for DOTween's static DOTween class and its tween settings (runs every live tween each frame of the engine stand-in).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> live = new List<Tween>();

		static DOTween()
		{
			Engine.PostUpdate += Update;
			Engine.Resetting += Clear;
		}

		internal static void Add(Tween t) { live.Add(t); }
		internal static void Remove(Tween t) { live.Remove(t); }

		/// <summary>Advances every live tween by the frame's time; tweens made meanwhile start next frame.</summary>
		static void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in live.ToArray())
				if (t.state < TweenState.Complete) t.GoTo(t.position + dt);
			live.RemoveAll(t => t.state >= TweenState.Complete);
		}

		static void Clear()
		{
			foreach (Tween t in live) t.state = TweenState.Killed;
			live.Clear();
		}

		public static DG.Tweening.Sequence Sequence() { return new DG.Tweening.Sequence(); }

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return new Tweener(null, duration, () => {
				int from = getter();
				return e => setter(e == 1f ? endValue : (int)Math.Round(from + (endValue - from) * e));
			});
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return new Tweener(null, duration, () => {
				Color from = getter();
				return e => setter(Lerp.Of(from, endValue, e));
			});
		}

		/// <summary>Kills the live tweens whose target is the given object; returns how many.</summary>
		public static int Kill(object target, bool complete = false)
		{
			int n = 0;
			if (target == null) return n;
			foreach (Tween t in live.ToArray())
			{
				if (t.state >= TweenState.Complete || !ReferenceEquals(t.target, target)) continue;
				t.Kill(complete);
				n++;
			}
			live.RemoveAll(t => t.state >= TweenState.Complete);
			return n;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }

		public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }

		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		/// <summary>Adds the tween at the end of the sequence; the sequence runs it from then on.</summary>
		public static Sequence Append(this Sequence s, Tween t) { s.Append(t); return s; }
	}

	/// <summary>Unclamped interpolation that gives the end value exactly at progress 1.</summary>
	internal static class Lerp
	{
		internal static float Of(float a, float b, float e) { return e == 1f ? b : a + (b - a) * e; }
		internal static Vector2 Of(Vector2 a, Vector2 b, float e) { return new Vector2(Of(a.x, b.x, e), Of(a.y, b.y, e)); }
		internal static Vector3 Of(Vector3 a, Vector3 b, float e) { return new Vector3(Of(a.x, b.x, e), Of(a.y, b.y, e), Of(a.z, b.z, e)); }
		internal static Color Of(Color a, Color b, float e) { return new Color(Of(a.r, b.r, e), Of(a.g, b.g, e), Of(a.b, b.b, e), Of(a.a, b.a, e)); }

		/// <summary>Spherical interpolation along the shorter arc, unclamped so overshooting eases overshoot.</summary>
		internal static Quaternion Of(Quaternion a, Quaternion b, float e)
		{
			if (e == 1f) return b;
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float sign = dot < 0f ? -1f : 1f;
			dot *= sign;
			float wa, wb;
			if (dot > 0.9995f) { wa = 1f - e; wb = e; }
			else
			{
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = (float)(Math.Sin((1 - e) * angle) / sin);
				wb = (float)(Math.Sin(e * angle) / sin);
			}
			wb *= sign;
			float x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
			float len = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
			return new Quaternion(x / len, y / len, z / len, w / len);
		}
	}
}
