// Stands in for the Unity engine: Random.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Draws from System.Random.Shared, not Unity's own seedable generator.
	/// </summary>
	public static class Random
	{
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = (float)System.Random.Shared.NextInt64(0, (1L << 24) + 1) / (1 << 24);
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				return (int)System.Random.Shared.NextInt64(minInclusive, maxExclusive);
			}
			if (minInclusive > maxExclusive)
			{
				return (int)System.Random.Shared.NextInt64((long)maxExclusive + 1, (long)minInclusive + 1);
			}
			return minInclusive;
		}
	}
}
