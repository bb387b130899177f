// Stand-in for DOTween's DG.Tweening.Plugins.Options and DG.Tweening.Plugins.Core.PathCore namespaces (shake options; no paths).
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
	/// <summary>A shake: vibrato * duration jumps (at least two) to random points in the XY plane, each turned
	/// from the reverse of the last by up to randomness degrees, shrinking to nothing if fadeOut; the last is zero.</summary>
	internal sealed class ShakeOptions
	{
		static readonly System.Random random = new System.Random(7);
		readonly Vector3[] points;

		internal ShakeOptions(float strength, int vibrato, float randomness, bool fadeOut, float duration)
		{
			int n = Math.Max(2, (int)Math.Round(vibrato * duration));
			points = new Vector3[n + 1];
			double angle = random.NextDouble() * 360.0;
			for (int i = 0; i < n; i++)
			{
				float size = fadeOut ? strength * (n - i) / n : strength;
				double rad = angle * Math.PI / 180.0;
				points[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0f);
				angle += 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
			}
			points[n] = new Vector3(0f, 0f, 0f);
		}

		/// <summary>The offset at progress e (0..1): from zero through each point in turn, back to zero.</summary>
		internal Vector3 OffsetAt(float e)
		{
			if (e <= 0f) return new Vector3(0f, 0f, 0f);
			if (e >= 1f) return points[points.Length - 1];
			float f = e * points.Length;
			int i = (int)f;
			Vector3 a = i == 0 ? new Vector3(0f, 0f, 0f) : points[i - 1];
			return Lerp.Of(a, points[i], f - i);
		}
	}
}

namespace DG.Tweening.Plugins.Core.PathCore
{
	/// <summary>Marks the namespace that src/ imports; no path tweens are called.</summary>
	internal static class PathCoreNamespace
	{
	}
}
