// Stand-in for Unity's Rect (engine not rebuilt): a 2D rectangle (x, y, width, height) with Unity's ToString format.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Holds a rectangle as its corner x, y and its width and height. Unlike Unity's Rect, x, y,
	/// width and height are read-only here once constructed.
	/// </summary>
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

		public float x { get { return m_XMin; } }
		public float y { get { return m_YMin; } }
		public float width { get { return m_Width; } }
		public float height { get { return m_Height; } }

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
