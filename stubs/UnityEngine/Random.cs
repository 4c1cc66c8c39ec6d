// Stand-in for Unity's Random (engine not rebuilt): one seedable System.Random behind Unity's API (int Range max-exclusive, float Range inclusive).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static int currentSeed = Environment.TickCount;
		private static System.Random generator = new System.Random(currentSeed);

		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		public static void InitState(int aSeed)
		{
			currentSeed = aSeed;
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

		// Uniformly distributed rotation (Shoemake's method).
		public static Quaternion rotation
		{
			get
			{
				double u1 = generator.NextDouble();
				double u2 = generator.NextDouble() * Math.PI * 2.0;
				double u3 = generator.NextDouble() * Math.PI * 2.0;
				double a = Math.Sqrt(1.0 - u1);
				double b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
