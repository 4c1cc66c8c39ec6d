// Stand-in for Unity's Random (engine not rebuilt): one seedable System.Random behind Unity's API (int Range max-exclusive, float Range inclusive).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random(Environment.TickCount);

		public static void InitState(int aSeed)
		{
			generator = new System.Random(aSeed);
		}

		// 0..1, both ends included.
		public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float aMin, float aMax) { return aMin + (aMax - aMin) * value; }

		// aMin included, aMax excluded; equal bounds give aMin; reversed bounds give a value in (aMax, aMin].
		public static int Range(int aMin, int aMax)
		{
			if (aMin < aMax) { return aMin + generator.Next(aMax - aMin); }
			if (aMin > aMax) { return aMin - generator.Next(aMin - aMax); }
			return aMin;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (point.sqrMagnitude <= 1f) { return point; }
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 point = insideUnitSphere;
					float sqr = point.sqrMagnitude;
					if (sqr > 0.0001f) { return point / (float)Math.Sqrt(sqr); }
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 point = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (point.sqrMagnitude <= 1f) { return point; }
				}
			}
		}
	}
}
