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
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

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

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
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

		// Spherical interpolation: the direction turns along the arc, the length changes linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float lengthA = a.magnitude;
			float lengthB = b.magnitude;
			if (lengthA < kEpsilon || lengthB < kEpsilon) { return LerpUnclamped(a, b, t); }
			Vector3 directionA = a / lengthA;
			Vector3 directionB = b / lengthB;
			float length = lengthA + (lengthB - lengthA) * t;
			float angle = (float)Math.Acos(Mathf.Clamp(Dot(directionA, directionB), -1f, 1f));
			if (angle < 0.0001f) { return LerpUnclamped(directionA, directionB, t).normalized * length; }
			Vector3 axis = Cross(directionA, directionB);
			if (axis.sqrMagnitude < kEpsilonNormalSqrt)
			{
				// Opposite directions: turn about any axis perpendicular to a.
				axis = Cross(directionA, Math.Abs(directionA.x) < 0.9f ? right : up);
			}
			return Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis) * directionA * length;
		}

		public static Vector3 MoveTowards(Vector3 aCurrent, Vector3 aTarget, float aMaxDistanceDelta)
		{
			Vector3 toTarget = aTarget - aCurrent;
			float distance = toTarget.magnitude;
			if (distance <= aMaxDistanceDelta || distance == 0f) { return aTarget; }
			return aCurrent + toTarget / distance * aMaxDistanceDelta;
		}

		public static Vector3 SmoothDamp(Vector3 aCurrent, Vector3 aTarget, ref Vector3 aCurrentVelocity, float aSmoothTime)
		{
			return SmoothDamp(aCurrent, aTarget, ref aCurrentVelocity, aSmoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 aCurrent, Vector3 aTarget, ref Vector3 aCurrentVelocity, float aSmoothTime, float aMaxSpeed)
		{
			return SmoothDamp(aCurrent, aTarget, ref aCurrentVelocity, aSmoothTime, aMaxSpeed, Time.deltaTime);
		}

		// Critically damped spring towards the target, as Mathf.SmoothDamp, on the whole vector.
		public static Vector3 SmoothDamp(Vector3 aCurrent, Vector3 aTarget, ref Vector3 aCurrentVelocity, float aSmoothTime, float aMaxSpeed, float aDeltaTime)
		{
			aSmoothTime = Math.Max(0.0001f, aSmoothTime);
			float omega = 2f / aSmoothTime;
			float step = omega * aDeltaTime;
			float exp = 1f / (1f + step + 0.48f * step * step + 0.235f * step * step * step);
			Vector3 change = ClampMagnitude(aCurrent - aTarget, aMaxSpeed * aSmoothTime);
			Vector3 originalTarget = aTarget;
			aTarget = aCurrent - change;
			Vector3 temp = (aCurrentVelocity + change * omega) * aDeltaTime;
			aCurrentVelocity = (aCurrentVelocity - temp * omega) * exp;
			Vector3 output = aTarget + (change + temp) * exp;
			if (Dot(originalTarget - aCurrent, output - originalTarget) > 0f)
			{
				output = originalTarget;
				aCurrentVelocity = aDeltaTime > 0f ? (output - originalTarget) / aDeltaTime : zero;
			}
			return output;
		}

		public static Vector3 ClampMagnitude(Vector3 aVector, float aMaxLength)
		{
			if (aVector.sqrMagnitude > aMaxLength * aMaxLength) { return aVector.normalized * aMaxLength; }
			return aVector;
		}

		public static Vector3 Project(Vector3 aVector, Vector3 anOnNormal)
		{
			float sqrMag = Dot(anOnNormal, anOnNormal);
			if (sqrMag < Mathf.Epsilon) { return zero; }
			return anOnNormal * (Dot(aVector, anOnNormal) / sqrMag);
		}

		public static Vector3 ProjectOnPlane(Vector3 aVector, Vector3 aPlaneNormal) { return aVector - Project(aVector, aPlaneNormal); }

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
