// Stand-in for Unity's Rect (engine not rebuilt): a 2D rectangle (x, y, width, height) with its edges, Contains and Unity's ToString format.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public float xMin { get { return m_XMin; } }
		public float yMin { get { return m_YMin; } }
		public float xMax { get { return m_XMin + m_Width; } }
		public float yMax { get { return m_YMin + m_Height; } }

		public Vector2 center { get { return new Vector2(m_XMin + m_Width * 0.5f, m_YMin + m_Height * 0.5f); } }

		public bool Contains(Vector2 aPoint)
		{
			return aPoint.x >= xMin && aPoint.x < xMax && aPoint.y >= yMin && aPoint.y < yMax;
		}

		public bool Contains(Vector3 aPoint) { return Contains(new Vector2(aPoint.x, aPoint.y)); }

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

		public bool Equals(Rect anOther)
		{
			return m_XMin.Equals(anOther.m_XMin) && m_YMin.Equals(anOther.m_YMin) && m_Width.Equals(anOther.m_Width) && m_Height.Equals(anOther.m_Height);
		}

		public override bool Equals(object anOther) { return anOther is Rect && Equals((Rect)anOther); }
		public override int GetHashCode() { return m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1); }

		public override string ToString()
		{
			CultureInfo culture = CultureInfo.InvariantCulture;
			return "(x:" + m_XMin.ToString("F2", culture) + ", y:" + m_YMin.ToString("F2", culture) + ", width:" + m_Width.ToString("F2", culture) + ", height:" + m_Height.ToString("F2", culture) + ")";
		}
	}
}
