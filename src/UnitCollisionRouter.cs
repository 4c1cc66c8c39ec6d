/*
 * Builds a trigger-only copy of a unit's collision mesh and turns contacts from layer 11 objects
 * into damage both ways. Initialize must run first, since OnTriggerEnter reads the unit it stores.
 */
using UnityEngine;

public class UnitCollisionRouter : MonoBehaviour
{
	private Unit unit;
	private bool kamikazeDamageDone;

	public UnitCollisionRouter()
	{
	}

	public void Initialize(GameObject aPrefab)
	{
		this.unit = aPrefab.GetComponent<Unit>();
		MeshCollider meshCollider = base.gameObject.AddComponent<MeshCollider>();
		meshCollider.sharedMesh = aPrefab.transform.GetChild(0).GetComponent<MeshCollider>().sharedMesh;
		// A mesh collider must be convex to act as a trigger, and the kinematic Rigidbody added
		// below lets trigger events fire without physics moving the object.
		meshCollider.convex = true;
		meshCollider.isTrigger = true;
		base.gameObject.layer = LayerMask.NameToLayer("Misc");
		base.gameObject.transform.ResetToParent(aPrefab);
		base.gameObject.transform.position = aPrefab.transform.GetChild(0).transform.position;
		base.gameObject.transform.localScale = Vector3.one * 0.9f;
		Rigidbody rigidbody = base.gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		if(unit.unitData.prefab == "Helicopter") {
			base.gameObject.transform.Translate(0f, 0.05f, 0f);
		}
	}

	public void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.layer != 11) {
			return;
		}
		ProjectileData projectileData = new ProjectileData();
		// The flag limits the hit Monster to one blow equal to the unit's max health; later
		// contacts only hurt the unit.
		if(!this.kamikazeDamageDone) {
			GameObject gameObject = GenericFunctionsScript.FindTopParentWithTag(collider.gameObject, "DamageDynamic");
			Monster component = gameObject.GetComponent<Monster>();
			projectileData.damage = unit.unitData.maxHealth;
			component.Damage(collider.gameObject, projectileData);
			this.kamikazeDamageDone = true;
		}
		if(unit.unitData.destroyed) {
			unit.Destroy();
		} else {
			// A live unit takes 10000 damage, while an already destroyed one is destroyed
			// directly.
			projectileData.damage = 10000f;
			unit.Damage(projectileData);
		}
	}
}
