// Stand-in for Unity's CharacterController and CollisionFlags (engine not rebuilt): an upright capsule that Move displaces, stopped only by what is below it.
using System;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; } = Vector3.zero;
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public float skinWidth { get; } = 0.08f;

		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		private float fallSpeed;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float r = ScaledRadius(scale);
				return new Bounds(transform.TransformPoint(center), new Vector3(r, HalfHeight(scale), r) * 2f);
			}
		}

		private float ScaledRadius(Vector3 aScale) { return radius * Math.Max(Math.Abs(aScale.x), Math.Abs(aScale.z)); }
		private float HalfHeight(Vector3 aScale) { return Math.Max(height * Math.Abs(aScale.y) * 0.5f, ScaledRadius(aScale)); }

		// The stand-in's rule (no collision solving): the transform moves by the whole motion, except that a motion with
		// y <= 0 does not take the capsule's bottom below the floor under it. The floor is the highest of the ground plane
		// y = 0 and the first solid collider that a ray cast straight down from the capsule's centre (at the motion's new
		// x/z) meets within half the height + the drop + skinWidth; the controller's own hierarchy, triggers and colliders
		// ignored against it (Physics.IgnoreCollision) are not floors. When the bottom ends within skinWidth of the floor it
		// is put on it, and the move reports CollisionFlags.Below and isGrounded. Sideways and upward motion is never blocked.
		public CollisionFlags Move(Vector3 aMotion)
		{
			if (!enabled || !gameObject.activeInHierarchy) { return CollisionFlags.None; }
			Transform t = transform;
			Vector3 start = t.position;
			Vector3 target = start + aMotion;
			CollisionFlags flags = CollisionFlags.None;
			if (aMotion.y <= 0f)
			{
				Vector3 scale = t.lossyScale;
				float halfHeight = HalfHeight(scale);
				Vector3 capsuleCenter = t.TransformPoint(center);
				float bottomOffset = capsuleCenter.y - halfHeight - start.y;
				float floor = 0f;
				Ray down = new Ray(capsuleCenter + new Vector3(aMotion.x, 0f, aMotion.z), Vector3.down);
				RaycastHit hit;
				if (Physics.RaycastColliders(down, out hit, halfHeight - aMotion.y + skinWidth, Physics.AllLayers, this))
				{
					floor = Math.Max(floor, hit.point.y);
				}
				if (target.y + bottomOffset <= floor + skinWidth)
				{
					target.y = floor - bottomOffset;
					flags |= CollisionFlags.Below;
				}
			}
			t.position = target;
			float deltaTime = Time.deltaTime;
			velocity = deltaTime > 0f ? (target - start) / deltaTime : Vector3.zero;
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}

		// Moves at aSpeed (units per second, y ignored) for this frame with gravity added; true when grounded after.
		public bool SimpleMove(Vector3 aSpeed)
		{
			float deltaTime = Time.deltaTime;
			fallSpeed = isGrounded ? 0f : fallSpeed + Physics.gravity.y * deltaTime;
			Move(new Vector3(aSpeed.x, fallSpeed, aSpeed.z) * deltaTime);
			return isGrounded;
		}
	}
}
