// Stand-in for UnityEngine.Random (engine random numbers): a seedable xorshift128 generator; Random.InitState(seed)
// fixes the sequence so tests can repeat it.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static uint s0, s1, s2, s3;

		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			// The state words are spread from the seed with the same multiplier scheme as a Mersenne seed.
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		private static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>A number in 0..1, both ends included.</summary>
		public static float value => (NextUInt() & 0x7FFFFF) / (float)0x7FFFFF;

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		/// <summary>An int from min up to, but not including, max (min when they are equal).</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			if (maxExclusive > minInclusive)
				return (int)(minInclusive + (long)(NextUInt() % (ulong)((long)maxExclusive - minInclusive)));
			return (int)(minInclusive - (long)(NextUInt() % (ulong)((long)minInclusive - maxExclusive)));
		}
	}
}
