// Stand-in for the Unity engine (not rebuilt here): UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// In [0, 1], both ends included, as Unity's float Range.
		public static float value => rng.Next(0x1000001) / 16777216f;

		public static float Range(float min, float max) => min + (max - min) * value;

		// max excluded; returns min when max <= min.
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}
}
