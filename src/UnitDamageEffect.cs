/*
 * Shows smoke from a unit's Smoke_Dummy child while it is damaged and switches once to fire when
 * health drops to 5 or below. Initialize sets damageEffect and starts with smoke only. Destroy
 * stops emission and leaves DestroyOnParticlesDone to clear the particles.
 */
using UnityEngine;

public class UnitDamageEffect : MonoBehaviour
{
	private Unit unit;
	private UnitData unitData;
	private GameObject referenceObject;
	private GameObject effect;
	private GameObject fire;
	private GameObject smoke;
	private bool onFire;

	public UnitDamageEffect()
	{
	}

	public void Initialize(Unit anUnit)
	{
		this.unit = anUnit;
		this.unitData = this.unit.unitData;
		this.unitData.damageEffect = true;
		this.onFire = false;
		string name = this.unitData.prefab + "Smoke_Dummy";
		this.referenceObject = GenericFunctionsScript.FindChild(base.gameObject, name);
		if(this.referenceObject == null) {
			this.Destroy();
		} else {
			this.effect = Loader.LoadGameObject("Effects/UnitDamageEffect_PS");
			this.effect.transform.ResetToParent(this.referenceObject);
			this.smoke = GenericFunctionsScript.FindChild(this.effect, "Smoke");
			this.smoke.SetEmissionInChildren(true);
			this.fire = GenericFunctionsScript.FindChild(this.effect, "Fire");
			this.fire.SetEmissionInChildren(false);
		}
	}

	private void Update()
	{
		if(Data.pause) {
			return;
		}
		// The onFire flag makes the switch happen once, and fire never turns back to smoke even if
		// health rises again.
		if(unitData.health <= 5f && !this.onFire) {
			this.AddFire("Fire");
		}
	}

	private void AddFire(string aType)
	{
		this.smoke.SetEmissionInChildren(false);
		this.fire.SetEmissionInChildren(true);
		this.onFire = true;
	}

	public void Destroy()
	{
		if(this.effect != null) {
			this.effect.StopInChildren();
			this.effect.AddComponent<DestroyOnParticlesDone>().Initialize();
		}
		UnityEngine.Object.Destroy(this);
	}
}
