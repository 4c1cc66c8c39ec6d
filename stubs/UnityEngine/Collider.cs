// Stand-in for Unity's Collider, BoxCollider, SphereCollider and MeshCollider (engine not rebuilt): shapes as world-space bounds for the physics queries.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World-space axis-aligned box around the shape; a plain Collider is the unit box of its transform.
		public virtual Bounds bounds { get { return LocalBoxToWorld(Vector3.zero, Vector3.one); } }

		public Vector3 ClosestPointOnBounds(Vector3 aPosition) { return bounds.ClosestPoint(aPosition); }

		// This collider only, ignoring layers; no hit when the ray starts inside the shape.
		public bool Raycast(Ray aRay, out RaycastHit aHitInfo, float aMaxDistance)
		{
			aHitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!RayShape(aRay, out distance, out normal) || distance > aMaxDistance) { return false; }
			aHitInfo.m_Point = aRay.GetPoint(distance);
			aHitInfo.m_Normal = normal;
			aHitInfo.m_Distance = distance;
			aHitInfo.m_Collider = this;
			return true;
		}

		// Slab test of the ray against the world bounds; the normal is that of the face entered.
		internal virtual bool RayShape(Ray aRay, out float aDistance, out Vector3 aNormal)
		{
			aDistance = 0f;
			aNormal = Vector3.zero;
			Bounds box = bounds;
			Vector3 lo = box.min;
			Vector3 hi = box.max;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = aRay.origin[axis];
				float direction = aRay.direction[axis];
				if (Math.Abs(direction) < 1e-9f)
				{
					if (origin < lo[axis] || origin > hi[axis]) { return false; }
					continue;
				}
				float t1 = (lo[axis] - origin) / direction;
				float t2 = (hi[axis] - origin) / direction;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					aNormal = Vector3.zero;
					aNormal[axis] = direction > 0f ? -1f : 1f;
				}
				exit = Math.Min(exit, t2);
				if (enter > exit) { return false; }
			}
			if (enter < 0f) { return false; }
			aDistance = enter;
			return true;
		}

		internal virtual bool OverlapsSphere(Vector3 aPosition, float aRadius) { return bounds.SqrDistance(aPosition) <= aRadius * aRadius; }

		// World bounds of a box given in this transform's local space (rotation and scale included).
		protected Bounds LocalBoxToWorld(Vector3 aCenter, Vector3 aSize)
		{
			Transform t = transform;
			Vector3 e = aSize * 0.5f;
			Bounds result = new Bounds(t.TransformPoint(aCenter), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = aCenter + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				result.Encapsulate(t.TransformPoint(corner));
			}
			return result;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds { get { return LocalBoxToWorld(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; } = Vector3.zero;
		public float radius { get; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius();
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}

		// The radius scales with the largest axis of the transform's scale, as in Unity.
		private float WorldRadius()
		{
			Vector3 scale = transform.lossyScale;
			return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
		}

		internal override bool RayShape(Ray aRay, out float aDistance, out Vector3 aNormal)
		{
			aDistance = 0f;
			aNormal = Vector3.zero;
			Vector3 worldCenter = transform.TransformPoint(center);
			float r = WorldRadius();
			Vector3 offset = aRay.origin - worldCenter;
			float b = Vector3.Dot(offset, aRay.direction);
			float c = offset.sqrMagnitude - r * r;
			if (c < 0f) { return false; }
			float discriminant = b * b - c;
			if (discriminant < 0f) { return false; }
			float t = -b - (float)Math.Sqrt(discriminant);
			if (t < 0f) { return false; }
			aDistance = t;
			aNormal = (aRay.GetPoint(t) - worldCenter).normalized;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 aPosition, float aRadius)
		{
			float reach = WorldRadius() + aRadius;
			return (transform.TransformPoint(center) - aPosition).sqrMagnitude <= reach * reach;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		// The mesh's local bounds carried to world space; without a mesh, the unit box of the transform.
		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null) { return LocalBoxToWorld(Vector3.zero, Vector3.one); }
				Bounds local = sharedMesh.bounds;
				return LocalBoxToWorld(local.center, local.size);
			}
		}
	}
}
