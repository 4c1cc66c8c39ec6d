// Stand-in for Unity's Ray (engine not rebuilt): an origin and a normalized direction, with GetPoint.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 anOrigin, Vector3 aDirection)
		{
			m_Origin = anOrigin;
			m_Direction = aDirection.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }

		public Vector3 GetPoint(float aDistance) { return m_Origin + m_Direction * aDistance; }
	}
}
