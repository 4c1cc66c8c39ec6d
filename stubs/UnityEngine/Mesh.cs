// Stand-in for Unity's Mesh and MeshFilter (engine not rebuilt): the geometry arrays and bounds are kept and computed
// as in Unity; nothing is drawn, and nothing reads the normals back.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		private int[] m_Triangles = new int[0];

		// The filter that made this mesh its own instance (see MeshFilter.mesh).
		internal MeshFilter owner;

		public Mesh()
		{
		}

		// Getters return copies and setters take copies, as in Unity.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }

		// As in Unity, assigning triangles recalculates the bounds.
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = Copy(value); RecalculateBounds(); }
		}

		public Bounds bounds { get; set; }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Triangles = new int[0];
			bounds = new Bounds();
		}

		// The box around the vertices (an empty box at the origin when there are none).
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = m_Vertices[0];
			Vector3 max = m_Vertices[0];
			foreach (Vector3 vertex in m_Vertices)
			{
				min = Vector3.Min(min, vertex);
				max = Vector3.Max(max, vertex);
			}
			Bounds result = new Bounds();
			result.SetMinMax(min, max);
			bounds = result;
		}

		public void RecalculateNormals()
		{
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name;
			copy.m_Vertices = m_Vertices;
			copy.m_Uv = m_Uv;
			copy.m_Triangles = m_Triangles;
			copy.bounds = bounds;
			return copy;
		}

		private static T[] Copy<T>(T[] anArray)
		{
			return anArray == null ? new T[0] : (T[])anArray.Clone();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// As in Unity, reading mesh gives this filter its own copy of the shared mesh (made once); assigning one makes it
		// the filter's mesh.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh.owner != this)
				{
					Mesh instance = sharedMesh.Copy();
					instance.name = sharedMesh.name + " Instance";
					instance.owner = this;
					sharedMesh = instance;
				}
				return sharedMesh;
			}
			set
			{
				if (value != null) { value.owner = this; }
				sharedMesh = value;
			}
		}
	}
}
