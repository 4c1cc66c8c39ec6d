// Stand-in for Unity's Vector3 (engine not rebuilt): the 3D vector struct with Unity's operators, statics and ToString format.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 0.00001f;
		public const float kEpsilonNormalSqrt = 1e-15f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Normalize() { this = Normalize(this); }

		public static Vector3 Normalize(Vector3 aValue)
		{
			float mag = Magnitude(aValue);
			return mag > kEpsilon ? aValue / mag : zero;
		}

		public static float Magnitude(Vector3 aVector) { return (float)Math.Sqrt(aVector.x * aVector.x + aVector.y * aVector.y + aVector.z * aVector.z); }
		public static float SqrMagnitude(Vector3 aVector) { return aVector.x * aVector.x + aVector.y * aVector.y + aVector.z * aVector.z; }
		public static float Distance(Vector3 a, Vector3 b) { return Magnitude(a - b); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		// Angle in degrees (0..180) between two directions.
		public static float Angle(Vector3 aFrom, Vector3 aTo)
		{
			float denominator = (float)Math.Sqrt(aFrom.sqrMagnitude * aTo.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt) { return 0f; }
			float dot = Mathf.Clamp(Dot(aFrom, aTo) / denominator, -1f, 1f);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards(Vector3 aCurrent, Vector3 aTarget, float aMaxDistanceDelta)
		{
			Vector3 toTarget = aTarget - aCurrent;
			float distance = toTarget.magnitude;
			if (distance <= aMaxDistanceDelta || distance == 0f) { return aTarget; }
			return aCurrent + toTarget / distance * aMaxDistanceDelta;
		}

		public static Vector3 Reflect(Vector3 anInDirection, Vector3 anInNormal)
		{
			return anInNormal * (-2f * Dot(anInNormal, anInDirection)) + anInDirection;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static bool operator ==(Vector3 a, Vector3 b) { return SqrMagnitude(a - b) < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public bool Equals(Vector3 anOther) { return x.Equals(anOther.x) && y.Equals(anOther.y) && z.Equals(anOther.z); }
		public override bool Equals(object anOther) { return anOther is Vector3 && Equals((Vector3)anOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string aFormat)
		{
			CultureInfo culture = CultureInfo.InvariantCulture;
			return "(" + x.ToString(aFormat, culture) + ", " + y.ToString(aFormat, culture) + ", " + z.ToString(aFormat, culture) + ")";
		}
	}
}
