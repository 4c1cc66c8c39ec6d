using UnityEngine;

/// <summary>
/// Added by Unit.AirDamage to a dynamic unit sent flying at 0 health: the unit is destroyed when it
/// next collides. Contacts in the first graceTime seconds are ignored, since the unit may still
/// touch the ground it was launched from. A unit that never lands is removed after timeOut, and one
/// that falls out of the level is removed without an explosion, as a crashing unit is.
/// </summary>
public class UnitDestroyOnCollision : MonoBehaviour
{
	public float graceTime = 0.2f;
	public float timeOut = 5f;
	
	private Unit unit;
	
	public void Initialize(Unit aUnit)
	{
		// AirDamage can run again before the unit lands; the first component is kept.
		if (gameObject.GetComponents<UnitDestroyOnCollision>().Length > 1)
		{
			Destroy(this);
			return;
		}
		unit = aUnit;
	}
	
	private void Update()
	{
		if (Data.pause || unit == null) return;
		
		float deltaTime = Time.deltaTime;
		graceTime = Mathf.Max(0, graceTime - deltaTime);
		timeOut -= deltaTime;
		
		if (gameObject.transform.position.y <= -50f)
		{
			unit.Destroy(false);
			unit = null;
			Destroy(this);
		}
		else if (timeOut <= 0)
		{
			unit.Destroy();
			unit = null;
			Destroy(this);
		}
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		if (unit == null || graceTime > 0) return;
		
		Vector3 normal = collision.contacts.Length > 0 ? collision.contacts[0].normal : Vector3.up;
		unit.Destroy(true, normal);
		// Cleared so a second contact in the same frame does not destroy the unit again.
		unit = null;
		Destroy(this);
	}
}
