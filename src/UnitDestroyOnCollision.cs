using UnityEngine;

/// <summary>
/// Added by Unit.AirDamage to a dynamic unit sent flying at 0 health: the unit is destroyed when it
/// next collides.
/// </summary>
public class UnitDestroyOnCollision : MonoBehaviour
{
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
	
	private void OnCollisionEnter(Collision collision)
	{
		if (unit == null) return;
		
		Vector3 normal = collision.contacts.Length > 0 ? collision.contacts[0].normal : Vector3.up;
		unit.Destroy(true, normal);
		// Cleared so a second contact in the same frame does not destroy the unit again.
		unit = null;
		Destroy(this);
	}
}
