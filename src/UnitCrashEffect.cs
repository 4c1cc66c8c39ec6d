/*
 * Turns a unit into a falling wreck. Initialize marks the unit destroyed, swaps in an empty
 * controller, attaches crash particles and sounds, and removes any damage effect. Each unpaused
 * frame the fire sound's pitch rises, an occupying player may exit with Use, and the wreck ends
 * quietly once below y -50. The first collision while destroyed explodes it, and Destroy lets the
 * particles fade on their own.
 */
using UnityEngine;
using Rewired;

public class UnitCrashEffect : MonoBehaviour
{
	private Unit unit;
	private UnitData unitData;
	private GameObject referenceObject;
	private GameObject effect;
	private Player playerInput;
	private SFX3DData crashSoundData;

	public UnitCrashEffect()
	{
	}

	public void Initialize(Unit anUnit, Player aPlayer)
	{
		this.unit = anUnit;
		this.unitData = this.unit.unitData;
		this.unitData.crashEffect = true;
		this.playerInput = aPlayer;
		// The "<prefab>Smoke_Dummy" child anchors the effect; without it the component removes
		// itself before loading any effect or sound.
		string name = this.unitData.prefab + "Smoke_Dummy";
		this.referenceObject = GenericFunctionsScript.FindChild(base.gameObject, name);
		if(this.referenceObject == null) {
			this.Destroy();
		} else {
			if(this.unitData.prefab == "Zeppelin") {
				this.effect = Loader.LoadGameObject("Effects/UnitCrashEffectZeppelin_PS");
				// The Zeppelin effect attaches to the object's first child instead of the dummy.
				this.effect.transform.ResetToParent(base.gameObject.transform.GetChild(0).gameObject);
			} else {
				this.effect = Loader.LoadGameObject("Effects/UnitCrashEffect_PS");
				this.effect.transform.ResetToParent(this.referenceObject);
			}
			Scripts.audioManager.PlaySFX3D("Effects/AttackHit2", base.gameObject, "UnitDeath");
			this.crashSoundData = Scripts.audioManager.PlaySFX3D("Projectiles/FireBall", base.gameObject, "UnitCrashEffect");
			this.unitData.destroyed = true;
			this.unit.AddController(UnitManager.CONTROLLER.Empty, null);
			if(this.unitData.damageEffect) {
				this.unitData.unitDamageEffect.Destroy();
			}
		}
	}

	private void Update()
	{
		if(Data.pause) {
			return;
		}
		if(this.crashSoundData.audioSource != null) {
			// Pitch climbs 0.9 per second up to 3.0, so from pitch 1 it reaches the cap after
			// about 2.2 seconds.
			this.crashSoundData.audioSource.pitch = Mathf.Min(3.0f, this.crashSoundData.audioSource.pitch + 0.9f * Time.deltaTime);
		}
		this.unit.UpdateCrashEffect();
		if(this.playerInput != null && this.unit.unitInUseData.inUse && this.playerInput.GetButtonDown("Use")) {
			this.unit.ExitUnit();
		}
		if(base.gameObject.transform.position.y <= -50f) {
			this.unit.Destroy(false);
			this.Destroy();
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if(this.unitData.destroyed) {
			// The explosion name is set before Unit.Destroy runs, and the first contact's normal
			// is passed with it.
			this.unitData.explosion = "AerialGroundDefault";
			this.unit.Destroy(true, collision.contacts[0].normal);
			this.Destroy();
		} else {
			return;
		}
	}

	public void Destroy()
	{
		if(this.effect != null) {
			// Moving the particles under the explosion holder takes them off the unit, so they can
			// finish fading while the unit is removed.
			this.effect.transform.parent = ExplosionManager.explosionHolder.transform;
			this.effect.StopInChildren();
			this.effect.AddComponent<DestroyOnParticlesDone>().Initialize();
		}
		if(this.crashSoundData != null) {
			this.crashSoundData.Destroy();
		}
		UnityEngine.Object.Destroy(this);
	}
}
