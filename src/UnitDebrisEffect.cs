using UnityEngine;

/// <summary>
/// A part of a destroyed unit that flies off as debris. It is moved off the unit, which is destroyed
/// in the same frame, gets a rigidbody and a push out and up, and after lifeTime seconds shrinks
/// away over shrinkTime and is destroyed.
/// </summary>
public class UnitDebrisEffect : MonoBehaviour
{
	public float lifeTime = 3f;
	public float shrinkTime = 0.5f;
	
	private float timer;
	private Vector3 sourceScale;
	
	public void Initialize()
	{
		gameObject.transform.parent = EffectManager.debrisHolder.transform;
		gameObject.layer = LayerMask.NameToLayer("Debris");
		sourceScale = gameObject.transform.localScale;
		
		// A rigidbody needs a convex mesh collider, as for destructibles sent flying.
		MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
		if (meshCollider != null) meshCollider.convex = true;
		else if (gameObject.GetComponent<Collider>() == null) gameObject.AddComponent<BoxCollider>();
		
		Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
		if (rigidbody == null) rigidbody = gameObject.AddComponent<Rigidbody>();
		// The mass follows the part's size as for units sent flying: bounds volume times 3, capped at 30.
		Vector3 size = gameObject.GetComponent<Renderer>().bounds.size;
		rigidbody.mass = Mathf.Clamp(size.x * size.y * size.z * 3f, 0.1f, 30f);
		rigidbody.isKinematic = false;
		
		// Out and up as for gibs, with the same force range, scaled by mass so heavy parts fly too.
		Vector3 direction = Random.onUnitSphere.AbsY();
		direction += Vector3.up;
		direction.Normalize();
		rigidbody.AddForce(direction * Random.Range(300, 1900) * rigidbody.mass);
		rigidbody.AddTorque(Random.onUnitSphere * 1000f * rigidbody.mass);
	}
	
	private void Update()
	{
		if (Data.pause) return;
		
		timer += Time.deltaTime;
		if (timer < lifeTime) return;
		
		float shrink = Mathf.Min(1f, (timer - lifeTime) / shrinkTime);
		gameObject.transform.localScale = sourceScale * (1f - shrink);
		if (shrink == 1f) Destroy(gameObject);
	}
}
