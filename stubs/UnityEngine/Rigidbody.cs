// Stand-in for Unity's Rigidbody and its enums (engine not rebuilt): keeps every setting; forces change velocity at once; nothing integrates motion.
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2
	}

	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public Vector3 centerOfMass { get; set; }

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value) { constraints |= RigidbodyConstraints.FreezeRotation; }
				else { constraints &= ~RigidbodyConstraints.FreezeRotation; }
			}
		}

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// centerOfMass is relative to the transform's position, turned with its rotation.
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

		public void MoveRotation(Quaternion aRotation) { transform.rotation = aRotation; }

		// Force: dv = F / mass * Time.fixedDeltaTime; Acceleration: dv = F * Time.fixedDeltaTime; Impulse: dv = F / mass; VelocityChange: dv = F.
		// A kinematic body ignores forces.
		public void AddForce(Vector3 aForce, ForceMode aMode = ForceMode.Force)
		{
			if (isKinematic) { return; }
			velocity += Change(aForce, aMode);
		}

		public void AddRelativeForce(Vector3 aForce, ForceMode aMode = ForceMode.Force) { AddForce(transform.rotation * aForce, aMode); }

		// Torque acts as a force on angularVelocity with the inertia taken as the mass about every axis.
		public void AddTorque(Vector3 aTorque, ForceMode aMode = ForceMode.Force)
		{
			if (isKinematic) { return; }
			angularVelocity += Change(aTorque, aMode);
		}

		public void AddRelativeTorque(Vector3 aTorque, ForceMode aMode = ForceMode.Force) { AddTorque(transform.rotation * aTorque, aMode); }

		// The force at the centre of mass plus the torque of its lever arm.
		public void AddForceAtPosition(Vector3 aForce, Vector3 aPosition, ForceMode aMode = ForceMode.Force)
		{
			AddForce(aForce, aMode);
			AddTorque(Vector3.Cross(aPosition - worldCenterOfMass, aForce), aMode);
		}

		public Vector3 GetPointVelocity(Vector3 aWorldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, aWorldPoint - worldCenterOfMass);
		}

		private Vector3 Change(Vector3 anAmount, ForceMode aMode)
		{
			float safeMass = mass > 0f ? mass : 1f;
			switch (aMode)
			{
				case ForceMode.Force: return anAmount * (Time.fixedDeltaTime / safeMass);
				case ForceMode.Acceleration: return anAmount * Time.fixedDeltaTime;
				case ForceMode.Impulse: return anAmount / safeMass;
				default: return anAmount;
			}
		}
	}
}
