/*
 * Spins a Rigidbody wheel about its local x axis from the up and down arrow keys, and passes its
 * spin rate, scaled and clamped, to a shader float on a motion-vector renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
	private static class Uniforms
	{
		internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	}

	Rigidbody m_Rigidbody;

	public float acceleration;
	public Renderer motionVectorRenderer;

	void Start()
	{
		m_Rigidbody = GetComponent<Rigidbody>();
		m_Rigidbody.maxAngularVelocity = 100f;
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.UpArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
		else if (Input.GetKey(KeyCode.DownArrow))
			m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

		// Dividing by 100 and clamping to ±0.25 saturates at 25 rad/s: an x spin of -10 gives 0.1,
		// while -40 gives 0.4, which is clamped to 0.25.
		float amount = -(m_Rigidbody.angularVelocity.x / 100f);

		if (motionVectorRenderer)
			motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
	}
}
