// Stand-in for DOTween's Tween, Tweener, Sequence, Ease, RotateMode and TweenCallback (real tweens on the engine stand-in's clock).
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic,
		InQuart, OutQuart,
		InExpo, OutExpo,
		OutCirc,
		InBack, OutBack,
		OutBounce,
	}

	public enum RotateMode
	{
		Fast,           // the shortest way to the end rotation
		FastBeyond360,  // the full angle difference, so whole turns are made
	}

	/// <summary>A tween: after its delay it runs its duration, then calls OnComplete once.</summary>
	public abstract class Tween
	{
		internal object target;
		internal float delay;
		internal float duration;
		internal Ease ease = Ease.OutQuad;   // DOTween's default ease
		internal AnimationCurve curve;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal TweenState state = TweenState.Waiting;
		internal float position;             // time since the tween began, delay included

		/// <summary>Moves the tween to a time (delay included); true once it is complete or killed.</summary>
		internal bool GoTo(float pos)
		{
			if (state >= TweenState.Complete) return true;
			if (target is UnityEngine.Object o && o == null) { state = TweenState.Killed; return true; } // destroyed target: stop quietly
			position = pos;
			if (pos < delay) return false;
			if (state == TweenState.Waiting) { state = TweenState.Running; Startup(); }
			float local = pos - delay;
			bool done = local >= duration;
			Render(local, done);
			if (state == TweenState.Killed) return true;
			if (onUpdate != null) onUpdate();
			if (done && state == TweenState.Running)
			{
				state = TweenState.Complete;
				if (onComplete != null) onComplete();
			}
			return done;
		}

		internal abstract void Startup();
		internal abstract void Render(float local, bool done);

		internal float Eased(float local)
		{
			float t = duration > 0f ? local / duration : 1f;
			if (curve != null) return curve.Evaluate(t);
			return EaseFunctions.Evaluate(ease, t);
		}

		/// <summary>Stops the tween; with complete it first jumps to its end and calls OnComplete.</summary>
		internal void Kill(bool complete)
		{
			if (complete && state < TweenState.Complete) GoTo(float.PositiveInfinity);
			state = TweenState.Killed;
		}
	}

	/// <summary>Moves one value from its value at start to the end value.</summary>
	public class Tweener : Tween
	{
		readonly Func<Action<float>> setup;  // reads the start value, gives the setter of an eased progress
		Action<float> apply;

		internal Tweener(object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			DOTween.Add(this);
		}

		internal override void Startup() { apply = setup(); }

		internal override void Render(float local, bool done) { apply(done ? 1f : Eased(local)); }
	}

	/// <summary>Plays its parts one after another, each from where the one before it ended.</summary>
	public class Sequence : Tween
	{
		readonly List<Tween> parts = new List<Tween>();
		readonly List<float> starts = new List<float>();

		internal Sequence() { DOTween.Add(this); }

		internal void Append(Tween t)
		{
			DOTween.Remove(t);
			parts.Add(t);
			starts.Add(duration);
			duration += t.delay + t.duration;
		}

		internal override void Startup() { }

		internal override void Render(float local, bool done)
		{
			for (int i = 0; i < parts.Count && state == TweenState.Running; i++)
			{
				Tween t = parts[i];
				if (t.state < TweenState.Complete) t.GoTo(done ? float.PositiveInfinity : local - starts[i]);
			}
		}
	}

	internal static class EaseFunctions
	{
		const float Back = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
				case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1f - u * u); }
				case Ease.InBack: return t * t * ((Back + 1f) * t - Back);
				case Ease.OutBack: { float u = t - 1f; return u * u * ((Back + 1f) * u + Back) + 1f; }
				case Ease.OutBounce:
					if (t < 1f / 2.75f) return 7.5625f * t * t;
					if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				default: return t;
			}
		}
	}
}
