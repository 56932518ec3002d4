// Stand-in for the Unity engine (not rebuilt here): Mathf with Unity's formulas.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Floor(float f) => (float)Math.Floor(f);
		// Math.Round rounds half to even, as Unity's Mathf.Round does.
		public static float Round(float f) => (float)Math.Round(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}

		/// <summary>
		/// DeltaAngle below, built on Repeat, gives -180 for a half turn either way (180 →
		/// Repeat(360, 360) = 0 → -180), where Unity's Mathf.DeltaAngle gives 180.
		/// </summary>
		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
		// The shortest turn from current to target, between -180 and 180 degrees.
		public static float DeltaAngle(float current, float target) => Repeat(target - current + 180f, 360f) - 180f;

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Math.Abs(t - length);
		}
	}
}
