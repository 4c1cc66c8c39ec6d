// Stand-in for Unity's Vector4 (engine not rebuilt): four floats (NGUI's drawingDimensions, shader vectors) with Unity's ToString format.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector4 : IEquatable<Vector4>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }

		public static implicit operator Vector4(Vector3 aVector) { return new Vector4(aVector.x, aVector.y, aVector.z, 0f); }
		public static implicit operator Vector3(Vector4 aVector) { return new Vector3(aVector.x, aVector.y, aVector.z); }

		public static bool operator ==(Vector4 a, Vector4 b)
		{
			Vector4 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w < Vector3.kEpsilon * Vector3.kEpsilon;
		}

		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

		public bool Equals(Vector4 anOther) { return x.Equals(anOther.x) && y.Equals(anOther.y) && z.Equals(anOther.z) && w.Equals(anOther.w); }
		public override bool Equals(object anOther) { return anOther is Vector4 && Equals((Vector4)anOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			CultureInfo culture = CultureInfo.InvariantCulture;
			return "(" + x.ToString("F1", culture) + ", " + y.ToString("F1", culture) + ", " + z.ToString("F1", culture) + ", " + w.ToString("F1", culture) + ")";
		}
	}
}
