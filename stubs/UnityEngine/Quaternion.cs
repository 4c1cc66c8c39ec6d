// Stand-in for Unity's Quaternion (engine not rebuilt): rotations as Unity computes them (Euler order Z, X, Y; left-handed, y up).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Holds a rotation as x, y, z, w and builds it from Euler angles (z about Z, then x about X,
	/// then y about Y), from an angle and axis, or from look and from-to directions. Rotations
	/// combine by multiplication, and eulerAngles turns a rotation back into degrees in 0..360.
	/// Slerp and Lerp flip b when the dot product is negative, so they turn along the shorter arc.
	/// </summary>
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 0.000001f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees in 0..360, decomposed as Unity does: the rotation is z about Z, then x about X, then y about Y.
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float pitch;
				float yaw;
				float roll;
				if (Math.Abs(m12) < 0.999999f)
				{
					pitch = (float)Math.Asin(-m12);
					yaw = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
					roll = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
				}
				else
				{
					// Looking straight up or down: the roll is folded into the yaw.
					pitch = m12 < 0f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
					yaw = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
					roll = 0f;
				}
				return new Vector3(Positive(pitch * Mathf.Rad2Deg), Positive(yaw * Mathf.Rad2Deg), Positive(roll * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}

		private static float Positive(float aDegrees)
		{
			float result = aDegrees % 360f;
			if (result < 0f) { result += 360f; }
			if (result >= 360f) { result -= 360f; }
			return result == 0f ? 0f : result;
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon) { return identity; }
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 anEuler) { return Euler(anEuler.x, anEuler.y, anEuler.z); }

		public static Quaternion AngleAxis(float anAngle, Vector3 anAxis)
		{
			if (anAxis.sqrMagnitude < Mathf.Epsilon) { return identity; }
			Vector3 axis = anAxis.normalized;
			double half = anAngle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion aRotation)
		{
			float sqr = Dot(aRotation, aRotation);
			if (sqr < Mathf.Epsilon) { return identity; }
			return new Quaternion(-aRotation.x / sqr, -aRotation.y / sqr, -aRotation.z / sqr, aRotation.w / sqr);
		}

		public static Quaternion LookRotation(Vector3 aForward) { return LookRotation(aForward, Vector3.up); }

		// The rotation whose forward (z) is aForward and whose up (y) is as close to anUpwards as possible.
		public static Quaternion LookRotation(Vector3 aForward, Vector3 anUpwards)
		{
			// A zero forward gives identity here without any message, while Unity also logs that
			// the look rotation viewing vector is zero.
			if (aForward.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon) { return identity; }
			Vector3 forward = aForward.normalized;
			Vector3 right = Vector3.Cross(anUpwards, forward);
			if (right.sqrMagnitude < Vector3.kEpsilonNormalSqrt)
			{
				// Forward is parallel to up: turn from z to the forward along the shortest arc.
				return FromToRotation(Vector3.forward, forward);
			}
			right = right.normalized;
			Vector3 up = Vector3.Cross(forward, right);
			return FromAxes(right, up, forward);
		}

		// Quaternion of the rotation matrix whose columns are the given orthonormal axes.
		private static Quaternion FromAxes(Vector3 aRight, Vector3 anUp, Vector3 aForward)
		{
			float m00 = aRight.x, m10 = aRight.y, m20 = aRight.z;
			float m01 = anUp.x, m11 = anUp.y, m21 = anUp.z;
			float m02 = aForward.x, m12 = aForward.y, m22 = aForward.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public void SetLookRotation(Vector3 aView) { this = LookRotation(aView, Vector3.up); }

		public static Quaternion FromToRotation(Vector3 aFromDirection, Vector3 aToDirection)
		{
			Vector3 from = aFromDirection.normalized;
			Vector3 to = aToDirection.normalized;
			if (from.sqrMagnitude < Mathf.Epsilon || to.sqrMagnitude < Mathf.Epsilon) { return identity; }
			Vector3 axis = Vector3.Cross(from, to);
			if (axis.sqrMagnitude < Vector3.kEpsilonNormalSqrt)
			{
				if (Vector3.Dot(from, to) > 0f) { return identity; }
				// Opposite directions: half a turn about any axis perpendicular to from.
				axis = Vector3.Cross(from, Math.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up);
			}
			return AngleAxis(Vector3.Angle(from, to), axis);
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float dot = Dot(a, b);
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			if (dot > 0.9995f) { return LerpUnclamped(a, b, t); }
			double theta = Math.Acos(Math.Min(dot, 1f));
			double sinTheta = Math.Sin(theta);
			float wa = (float)(Math.Sin((1.0 - t) * theta) / sinTheta);
			float wb = (float)(Math.Sin(t * theta) / sinTheta);
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		// Normalized linear interpolation along the shorter way.
		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion aRotation, Vector3 aPoint)
		{
			float x2 = aRotation.x * 2f, y2 = aRotation.y * 2f, z2 = aRotation.z * 2f;
			float xx = aRotation.x * x2, yy = aRotation.y * y2, zz = aRotation.z * z2;
			float xy = aRotation.x * y2, xz = aRotation.x * z2, yz = aRotation.y * z2;
			float wx = aRotation.w * x2, wy = aRotation.w * y2, wz = aRotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * aPoint.x + (xy - wz) * aPoint.y + (xz + wy) * aPoint.z,
				(xy + wz) * aPoint.x + (1f - (xx + zz)) * aPoint.y + (yz - wx) * aPoint.z,
				(xz - wy) * aPoint.x + (yz + wx) * aPoint.y + (1f - (xx + yy)) * aPoint.z);
		}

		public bool Equals(Quaternion anOther) { return x.Equals(anOther.x) && y.Equals(anOther.y) && z.Equals(anOther.z) && w.Equals(anOther.w); }
		public override bool Equals(object anOther) { return anOther is Quaternion && Equals((Quaternion)anOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			CultureInfo culture = CultureInfo.InvariantCulture;
			return "(" + x.ToString("F1", culture) + ", " + y.ToString("F1", culture) + ", " + z.ToString("F1", culture) + ", " + w.ToString("F1", culture) + ")";
		}
	}
}
