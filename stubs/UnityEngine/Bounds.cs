// Stand-in for Unity's Bounds (engine not rebuilt): an axis-aligned box (center, extents) with Contains, Encapsulate, Expand, Intersects, ClosestPoint, SqrDistance.
using System;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 aCenter, Vector3 aSize)
		{
			m_Center = aCenter;
			m_Extents = aSize * 0.5f;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 aMin, Vector3 aMax)
		{
			m_Extents = (aMax - aMin) * 0.5f;
			m_Center = aMin + m_Extents;
		}

		public bool Contains(Vector3 aPoint)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return aPoint.x >= lo.x && aPoint.x <= hi.x && aPoint.y >= lo.y && aPoint.y <= hi.y && aPoint.z >= lo.z && aPoint.z <= hi.z;
		}

		public void Encapsulate(Vector3 aPoint) { SetMinMax(Vector3.Min(min, aPoint), Vector3.Max(max, aPoint)); }

		public void Encapsulate(Bounds aBounds)
		{
			Encapsulate(aBounds.min);
			Encapsulate(aBounds.max);
		}

		public void Expand(float anAmount) { m_Extents += new Vector3(anAmount, anAmount, anAmount) * 0.5f; }
		public void Expand(Vector3 anAmount) { m_Extents += anAmount * 0.5f; }

		public bool Intersects(Bounds aBounds)
		{
			Vector3 lo = min, hi = max, otherLo = aBounds.min, otherHi = aBounds.max;
			return lo.x <= otherHi.x && hi.x >= otherLo.x && lo.y <= otherHi.y && hi.y >= otherLo.y && lo.z <= otherHi.z && hi.z >= otherLo.z;
		}

		// The point itself when inside, else the nearest point on the box.
		public Vector3 ClosestPoint(Vector3 aPoint)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return new Vector3(Mathf.Clamp(aPoint.x, lo.x, hi.x), Mathf.Clamp(aPoint.y, lo.y, hi.y), Mathf.Clamp(aPoint.z, lo.z, hi.z));
		}

		public float SqrDistance(Vector3 aPoint) { return (ClosestPoint(aPoint) - aPoint).sqrMagnitude; }

		public static bool operator ==(Bounds a, Bounds b) { return a.m_Center == b.m_Center && a.m_Extents == b.m_Extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }

		public bool Equals(Bounds anOther) { return m_Center.Equals(anOther.m_Center) && m_Extents.Equals(anOther.m_Extents); }
		public override bool Equals(object anOther) { return anOther is Bounds && Equals((Bounds)anOther); }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString(); }
	}
}
