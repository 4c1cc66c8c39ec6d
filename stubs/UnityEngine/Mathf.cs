// Stand-in for Unity's Mathf (engine not rebuilt): float math helpers with Unity's rules (clamped lerps, banker's rounding, angle wrapping, Perlin noise).
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int aValue) { return Math.Abs(aValue); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		// Math.Round rounds halves to the even neighbour, as Unity's Mathf.Round does.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Clamp(float aValue, float aMin, float aMax)
		{
			if (aValue < aMin) { return aMin; }
			if (aValue > aMax) { return aMax; }
			return aValue;
		}

		public static int Clamp(int aValue, int aMin, int aMax)
		{
			if (aValue < aMin) { return aMin; }
			if (aValue > aMax) { return aMax; }
			return aValue;
		}

		public static float Clamp01(float aValue) { return Clamp(aValue, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }

		// Lerp along the shorter way round the circle (degrees).
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360f);
			if (delta > 180f) { delta -= 360f; }
			return a + delta * Clamp01(t);
		}

		public static float Repeat(float t, float aLength) { return Clamp(t - (float)Math.Floor(t / aLength) * aLength, 0f, aLength); }

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(0.000001f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}

		// Classic gradient (Perlin) noise on a repeating 256 grid, mapped to about 0..1 (0.5 at integer points).
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x) & 255;
			int yi = (int)Math.Floor(y) & 255;
			float xf = x - (float)Math.Floor(x);
			float yf = y - (float)Math.Floor(y);
			float u = Fade(xf);
			float v = Fade(yf);
			int aa = perm[perm[xi] + yi];
			int ab = perm[perm[xi] + yi + 1];
			int ba = perm[perm[xi + 1] + yi];
			int bb = perm[perm[xi + 1] + yi + 1];
			float x1 = LerpUnclamped(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
			float x2 = LerpUnclamped(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
			float noise = LerpUnclamped(x1, x2, v);
			// The result is clamped to 0..1 here, while Unity's PerlinNoise can return values
			// slightly below 0 or above 1.
			return Clamp01((noise + 1f) * 0.5f);
		}

		private static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		private static float Grad(int aHash, float x, float y)
		{
			switch (aHash & 7)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				case 3: return -x - y;
				case 4: return x;
				case 5: return -x;
				case 6: return y;
				default: return -y;
			}
		}

		// A fixed permutation of 0..255 (made once from a seeded generator), doubled to avoid index wrapping.
		private static readonly int[] perm = MakePermutation();

		private static int[] MakePermutation()
		{
			System.Random random = new System.Random(1);
			int[] p = new int[256];
			for (int i = 0; i < 256; i++) { p[i] = i; }
			for (int i = 255; i > 0; i--)
			{
				int j = random.Next(i + 1);
				int swap = p[i];
				p[i] = p[j];
				p[j] = swap;
			}
			int[] doubled = new int[512];
			for (int i = 0; i < 512; i++) { doubled[i] = p[i & 255]; }
			return doubled;
		}
	}
}
