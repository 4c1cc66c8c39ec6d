// Stand-in for Unity's Color (engine not rebuilt): RGBA floats with Unity's named colours, Lerp and ToString format.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Color, no == or arithmetic operators are defined here, so comparing two
	/// colours with == does not compile.
	/// </summary>
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public bool Equals(Color anOther) { return r.Equals(anOther.r) && g.Equals(anOther.g) && b.Equals(anOther.b) && a.Equals(anOther.a); }
		public override bool Equals(object anOther) { return anOther is Color && Equals((Color)anOther); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		public override string ToString()
		{
			CultureInfo culture = CultureInfo.InvariantCulture;
			return "RGBA(" + r.ToString("F3", culture) + ", " + g.ToString("F3", culture) + ", " + b.ToString("F3", culture) + ", " + a.ToString("F3", culture) + ")";
		}
	}
}
