// Stand-in for Unity's Renderer and MeshRenderer (engine not rebuilt): nothing is drawn; materials and flags keep the
// values set, and bounds is the world box of the object's mesh, which game logic uses for sizes and limits.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Replaced, never changed in place, so a memberwise copy of a renderer never shares later changes.
		private Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				Material[] materials = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				materials[0] = value;
				shared = materials;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// As in Unity, reading material(s) gives this renderer its own copies of the shared materials (made once), so
		// changing them leaves other renderers alone; an assigned material becomes this renderer's own.
		public Material material
		{
			get
			{
				if (shared.Length == 0 || shared[0] == null) { return null; }
				MakeOwn();
				return shared[0];
			}
			set
			{
				if (value != null) { value.owner = this; }
				sharedMaterial = value;
			}
		}

		public Material[] materials
		{
			get
			{
				MakeOwn();
				return (Material[])shared.Clone();
			}
		}

		// The world-space box around the mesh of this object's MeshFilter (all 8 corners of the mesh's box moved by the
		// transform), or, with no mesh, around a unit box at the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 lo = local.min;
				Vector3 hi = local.max;
				Vector3 min = Vector3.zero;
				Vector3 max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
					Vector3 world = transform.TransformPoint(corner);
					min = i == 0 ? world : Vector3.Min(min, world);
					max = i == 0 ? world : Vector3.Max(max, world);
				}
				Bounds result = new Bounds();
				result.SetMinMax(min, max);
				return result;
			}
		}

		private void MakeOwn()
		{
			Material[] materials = null;
			for (int i = 0; i < shared.Length; i++)
			{
				if (shared[i] == null || shared[i].owner == this) { continue; }
				if (materials == null) { materials = (Material[])shared.Clone(); }
				Material instance = new Material(shared[i]);
				instance.name = shared[i].name + " (Instance)";
				instance.owner = this;
				materials[i] = instance;
			}
			if (materials != null) { shared = materials; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
