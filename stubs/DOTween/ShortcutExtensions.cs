// Stand-in for DOTween's shortcut tweens on Transform, RectTransform, Camera, Material, SpriteRenderer, UI Image and AudioSource.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Each shortcut makes a Tweener on its target. The Tweener's setup reads the start value only
	/// when the tween starts, after any delay, and returns a setter that writes the eased progress
	/// into the target. DOTween.Kill(target) finds these tweens by that same object.
	/// </summary>
	public static class ShortcutExtensions
	{
		static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }

		// Transform: position, rotation, scale

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.position.y;
				return e => { Vector3 p = target.position; p.y = Lerp.Of(from, endValue, e); target.position = p; };
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Vector3 from = target.localPosition;
				return e => target.localPosition = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.localPosition.x;
				return e => { Vector3 p = target.localPosition; p.x = Lerp.Of(from, endValue, e); target.localPosition = p; };
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () => {
				float from = target.localPosition.y;
				return e => { Vector3 p = target.localPosition; p.y = Snap(Lerp.Of(from, endValue, e), snapping); target.localPosition = p; };
			});
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return new Tweener(target, duration, () => {
				Func<float, Quaternion> turn = EulerTurn(target.eulerAngles, endValue, mode);
				return e => target.rotation = e == 1f ? Quaternion.Euler(endValue) : turn(e);
			});
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(target, duration, () => {
				Func<float, Quaternion> turn = EulerTurn(target.localEulerAngles, endValue, mode);
				return e => target.localRotation = e == 1f ? Quaternion.Euler(endValue) : turn(e);
			});
		}

		/// <summary>The rotation part way from start to end euler angles; Fast takes each axis the short way.</summary>
		static Func<float, Quaternion> EulerTurn(Vector3 from, Vector3 to, RotateMode mode)
		{
			Vector3 change = new Vector3(to.x - from.x, to.y - from.y, to.z - from.z);
			if (mode == RotateMode.Fast) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
			return e => Quaternion.Euler(new Vector3(from.x + change.x * e, from.y + change.y * e, from.z + change.z * e));
		}

		static float Shortest(float angle)
		{
			angle %= 360f;
			if (angle > 180f) angle -= 360f;
			if (angle < -180f) angle += 360f;
			return angle;
		}

		public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Quaternion from = target.rotation;
				return e => target.rotation = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Quaternion from = target.localRotation;
				return e => target.localRotation = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Vector3 from = target.localScale;
				return e => target.localScale = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.localScale.x;
				return e => { Vector3 s = target.localScale; s.x = Lerp.Of(from, endValue, e); target.localScale = s; };
			});
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.localScale.y;
				return e => { Vector3 s = target.localScale; s.y = Lerp.Of(from, endValue, e); target.localScale = s; };
			});
		}

		// RectTransform: anchored position and size

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Vector2 from = target.anchoredPosition;
				return e => target.anchoredPosition = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.anchoredPosition.x;
				return e => { Vector2 p = target.anchoredPosition; p.x = Lerp.Of(from, endValue, e); target.anchoredPosition = p; };
			});
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () => {
				float from = target.anchoredPosition.y;
				return e => { Vector2 p = target.anchoredPosition; p.y = Snap(Lerp.Of(from, endValue, e), snapping); target.anchoredPosition = p; };
			});
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () => {
				Vector2 from = target.sizeDelta;
				return e => {
					Vector2 s = Lerp.Of(from, endValue, e);
					target.sizeDelta = new Vector2(Snap(s.x, snapping), Snap(s.y, snapping));
				};
			});
		}

		// Camera

		public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.orthographicSize;
				return e => target.orthographicSize = Lerp.Of(from, endValue, e);
			});
		}

		/// <summary>Shakes the camera's local position about where it was, fading out if asked; ends where it began.</summary>
		public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
		{
			Tweener t = new Tweener(target, duration, () => {
				Transform tr = target.transform;
				Vector3 from = tr.localPosition;
				ShakeOptions shake = new ShakeOptions(strength, vibrato, randomness, fadeOut, duration);
				return e => {
					Vector3 o = shake.OffsetAt(e);
					tr.localPosition = e >= 1f ? from : new Vector3(from.x + o.x, from.y + o.y, from.z + o.z);
				};
			});
			return t.SetEase(Ease.Linear);
		}

		// Colours

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Color from = target.color;
				return e => target.color = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Color from = target.color;
				return e => target.color = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Color from = target.color;
				return e => target.color = Lerp.Of(from, endValue, e);
			});
		}

		// Audio

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			// The end volume is not clamped in this stub, unlike DOTween, which keeps it within 0
			// to 1.
			return new Tweener(target, duration, () => {
				float from = target.volume;
				return e => target.volume = Lerp.Of(from, endValue, e);
			});
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.color.a;
				return e => { Color c = target.color; c.a = Lerp.Of(from, endValue, e); target.color = c; };
			});
		}
	}
}
