// Stand-in for Unity's Bounds (engine not rebuilt): an axis-aligned box (center, extents) with Contains, Encapsulate, Expand, Intersects, ClosestPoint, SqrDistance.
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 aCenter, Vector3 aSize)
		{
			m_Center = aCenter;
			m_Extents = aSize * 0.5f;
		}

		/// <summary>
		/// These are read-only here, while Unity's Bounds also lets center, size, extents, min and
		/// max be set.
		/// </summary>
		public Vector3 center { get { return m_Center; } }
		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 extents { get { return m_Extents; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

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
	}
}
