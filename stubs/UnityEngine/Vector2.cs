// Stand-in for Unity's Vector2 (engine not rebuilt): the 2D vector struct with Unity's operators and ToString format.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public const float kEpsilon = 0.00001f;

		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public Vector2 normalized
		{
			get
			{
				float mag = magnitude;
				return mag > kEpsilon ? this / mag : zero;
			}
		}

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		/// <summary>
		/// Only exact equality is offered in this stub; Unity's Vector2 also defines == and != with
		/// a small tolerance.
		/// </summary>
		public bool Equals(Vector2 anOther) { return x.Equals(anOther.x) && y.Equals(anOther.y); }
		public override bool Equals(object anOther) { return anOther is Vector2 && Equals((Vector2)anOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		public override string ToString()
		{
			CultureInfo culture = CultureInfo.InvariantCulture;
			return "(" + x.ToString("F1", culture) + ", " + y.ToString("F1", culture) + ")";
		}
	}
}
