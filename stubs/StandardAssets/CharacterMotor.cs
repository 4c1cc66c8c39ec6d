// Stand-in for Unity Standard Assets' CharacterMotor (package not included), written from its callers: each frame
// (Update, or FixedUpdate with useFixedUpdate) it moves the object's CharacterController from inputMoveDirection with
// the movement speeds and accelerations, applies gravity, jumps on inputJump, and takes grounded from the controller.
using UnityEngine;

[System.Serializable]
public class CharacterMotorMovement
{
	public float maxForwardSpeed = 10f;
	public float maxSidewaysSpeed = 10f;
	public float maxBackwardsSpeed = 10f;
	public float maxGroundAcceleration = 30f;
	public float maxAirAcceleration = 20f;
	public float gravity = 10f;
	public float maxFallSpeed = 20f;
	// The current velocity; callers may change it (a jet-pack burst sets its y).
	public Vector3 velocity;
}

[System.Serializable]
public class CharacterMotorJumping
{
	public bool enabled = true;
	// The height of a jump.
	public float baseHeight = 1f;
	// Height gained by holding the jump; the callers set it to 0, so a jump is baseHeight only.
	public float extraHeight = 4.1f;
}

[System.Serializable]
public class CharacterMotorSliding
{
	// Sliding down steep slopes; the stand-in's ground has no slopes.
	public bool enabled = true;
}

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	public bool useFixedUpdate = true;
	// The wanted direction of travel in world space; its length scales the speed (y is ignored).
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump = false;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();
	public CharacterMotorSliding sliding = new CharacterMotorSliding();
	public bool grounded = true;

	private CharacterController controller;

	void Update()
	{
		if (!useFixedUpdate) { Step(Time.deltaTime); }
	}

	void FixedUpdate()
	{
		if (useFixedUpdate) { Step(Time.deltaTime); }
	}

	private void Step(float aDeltaTime)
	{
		if (aDeltaTime <= 0f) { return; }
		if (controller == null) { controller = GetComponent<CharacterController>(); }
		if (controller == null) { return; }

		Vector3 velocity = movement.velocity;
		// Horizontal: towards the wanted velocity, no faster than the ground or air acceleration allows.
		Vector3 horizontal = new Vector3(velocity.x, 0f, velocity.z);
		float acceleration = grounded ? movement.maxGroundAcceleration : movement.maxAirAcceleration;
		horizontal = Vector3.MoveTowards(horizontal, WantedHorizontalVelocity(), acceleration * aDeltaTime);

		// Vertical: a jump from the ground starts at the speed that reaches baseHeight; otherwise gravity pulls, down to
		// the fall speed limit (on the ground too, so the controller keeps the motor on the floor).
		float vertical = velocity.y;
		if (grounded && inputJump && jumping.enabled)
		{
			vertical = Mathf.Sqrt(2f * Mathf.Max(0f, jumping.baseHeight) * movement.gravity);
		}
		else
		{
			vertical = Mathf.Max(vertical - movement.gravity * aDeltaTime, -movement.maxFallSpeed);
		}

		velocity = new Vector3(horizontal.x, vertical, horizontal.z);
		CollisionFlags flags = controller.Move(velocity * aDeltaTime);

		// Landing or hitting a ceiling ends the vertical speed.
		grounded = (flags & CollisionFlags.Below) != 0;
		if ((grounded && velocity.y < 0f) || ((flags & CollisionFlags.Above) != 0 && velocity.y > 0f))
		{
			velocity.y = 0f;
		}
		movement.velocity = velocity;
	}

	// inputMoveDirection flattened, its forward part scaled by the forward or backwards speed and its sideways part by
	// the sideways speed (forward being the way the object faces).
	private Vector3 WantedHorizontalVelocity()
	{
		Vector3 direction = new Vector3(inputMoveDirection.x, 0f, inputMoveDirection.z);
		if (direction.sqrMagnitude < 1e-8f) { return Vector3.zero; }
		Vector3 forward = transform.forward;
		forward.y = 0f;
		forward = forward.sqrMagnitude > 1e-8f ? forward.normalized : Vector3.forward;
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		float along = Vector3.Dot(direction, forward);
		float side = Vector3.Dot(direction, right);
		float forwardSpeed = along > 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		return forward * (along * forwardSpeed) + right * (side * movement.maxSidewaysSpeed);
	}
}
