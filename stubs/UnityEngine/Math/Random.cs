// Stand-in for UnityEngine.Random: a deterministic System.Random, seed 0 by default so runs repeat exactly.
namespace UnityEngine
{
	public static class Random
	{
		static int s;
		static System.Random rng = new System.Random(0);

		public static int seed { get { return s; } set { s = value; rng = new System.Random(value); } }

		// 0..1, both ends included, like Unity.
		public static float value { get { return rng.Next(0x1000001) / 16777216f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max is excluded; when max < min the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (max > min) return min + rng.Next(max - min);
			if (max < min) return min - rng.Next(min - max);
			return min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
