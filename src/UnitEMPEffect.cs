/*
 * Keeps a unit's controller disabled for five seconds while an EMP particle effect plays on its
 * Smoke_Dummy child. ResetTimer restarts the full five seconds. Destroy clears empEffect and
 * enables the controller again.
 */
using UnityEngine;

public class UnitEMPEffect : MonoBehaviour
{
	private Unit unit;
	private UnitData unitData;
	private GameObject referenceObject;
	private GameObject effect;
	private float timer;
	private float maxTimer = 5f;

	public UnitEMPEffect()
	{
	}

	public void Initialize(Unit anUnit)
	{
		this.unit = anUnit;
		this.unitData = this.unit.unitData;
		this.unitData.empEffect = true;
		string name = this.unitData.prefab + "Smoke_Dummy";
		this.referenceObject = GenericFunctionsScript.FindChild(base.gameObject, name);
		if(this.referenceObject == null) {
			this.Destroy();
		} else {
			this.effect = Loader.LoadGameObject("Effects/EMPDisabled_PS");
			this.effect.transform.ResetToParent(this.referenceObject);
			this.timer = this.maxTimer;
		}
	}

	private void Update()
	{
		if(Data.pause) {
			return;
		}
		// Disabling the controller every frame keeps it off even if something else enables it
		// meanwhile; paused frames neither count down nor disable it again.
		this.unit.controller.enabled = false;
		this.timer -= Time.deltaTime;
		if(this.timer < 0f) {
			this.Destroy();
		}
	}

	public void ResetTimer()
	{
		this.timer = this.maxTimer;
	}

	public void Destroy()
	{
		if(this.effect != null) {
			this.effect.StopInChildren();
			this.effect.AddComponent<DestroyOnParticlesDone>().Initialize();
		}
		this.unitData.empEffect = false;
		this.unit.controller.enabled = true;
		UnityEngine.Object.Destroy(this);
	}
}
