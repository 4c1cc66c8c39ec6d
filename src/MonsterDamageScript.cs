/*
 * Turns a limb object into a trigger hit volume for a monster's hand or tail attacks. Initialize
 * must run first. It adds a kinematic rigidbody and a sphere trigger for names containing "Hand",
 * otherwise a box trigger, and prepares reusable projectile and hit records plus a muted particle
 * effect. setDamage opens or closes an attack window. While it is open, Update tracks the limb's
 * movement direction, and trigger contacts call ApplyDamage, which hits each object once per
 * window through ProjectileManager, then plays a sound, shakes the camera and rumbles the
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterDamageScript : MonoBehaviour {
	
	private Monster monster;
	private GameObject owner;
	
	public enum DamageType
	{
		Hand,
		Tail
	}
	
	public bool doDamage = false;
	public DamageType damageType;
	
	private float damage = 100;
	private float damageMultiplier = 1f;
	
	private string skeleton;
	private string sound;
	private string soundSet;
	
	private List<GameObject> damagedList;
	private ProjectileData projectileData;
	private HitData hitData;
	
	private Vector3 direction = Vector3.up;
	private Vector3 previousPosition = Vector3.zero;
	
	private GameObject effectObject;
	
	private float range;
	private Vector3 offset;
	
	private bool effect = true;
	
	public void Initialize(Monster aMonster, float aDamage, DamageType aDamageType, string aSkeleton)
	{	
		monster = aMonster;
		owner = aMonster.gameObject;
		
		// Unity raises trigger events only when one of the pair has a rigidbody; kinematic keeps
		// physics from moving the limb.
		Rigidbody monsterDamageRigidBody = gameObject.AddComponent<Rigidbody>();
		monsterDamageRigidBody.isKinematic = true;
		
		if(gameObject.name.Contains("Hand"))
		{
			SphereCollider collider = gameObject.AddComponent<SphereCollider>();
			collider.isTrigger = true;
		}
		else
		{
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			collider.isTrigger = true;
		}
		
		gameObject.layer = LayerMask.NameToLayer("Monster");
		
		damage = aDamage;
		damagedList = new List<GameObject>();
		damageType = aDamageType;
		
		skeleton = aSkeleton;
		
		projectileData = new ProjectileData();
		projectileData.sender = projectileData.owner = owner;

		hitData = new HitData();
		
		effectObject = Loader.LoadGameObject("Effects/MonsterDamageEffect_PS");
		effectObject.transform.ResetToParent(gameObject);
		if(gameObject.name.Contains("Hand"))
		{
			effectObject.transform.localPosition = gameObject.GetComponent<SphereCollider>().center;
			// The effect scales with the collider, e.g. radius 2 gives scale 0.7.
			effectObject.transform.localScale = Vector3.one * (gameObject.GetComponent<SphereCollider>().radius * 0.35f);
		}
		else
		{
			effectObject.transform.localPosition = gameObject.GetComponent<BoxCollider>().center;
			effectObject.transform.localScale = Vector3.one * (gameObject.GetComponent<BoxCollider>().size.magnitude * 0.35f);
		}
		effectObject.SetEmissionInChildren(false);
	}
	
	private void Update()
	{
		if(doDamage)
		{
			// Direction is this frame's displacement. On the first frame of a window,
			// previousPosition still holds the last tracked position, or Vector3.zero initially.
			direction = (gameObject.transform.position - previousPosition).normalized;
			previousPosition = gameObject.transform.position;
		}
	}
	
	public void setDamage(bool aState)
	{
		setDamage(aState, string.Empty, string.Empty, 0, Vector3.zero);	
	}
	
	public void setDamage(bool aState, string aSound, string aSoundSet, float aRange, Vector3 anOffset)
	{
		// A call with the current state changes nothing, so the hit list and sound settings
		// survive.
		if(doDamage == aState) return;
		
		doDamage = aState;
		sound = aSound;
		soundSet = aSoundSet;
		range = aRange;
		offset = anOffset;
		
		if(doDamage == true)
		{
			// Clearing lets each new window hit the same targets again.
			damagedList.Clear();
		}
		else
		{
			if(effect)
				effectObject.SetEmissionInChildren(false);
		}
	}
	
	public void setDamageMultiplier(float aMultiplier)
	{
		damageMultiplier = aMultiplier;
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(!doDamage) return;
		
		ApplyDamage(collider);
		if(effect)
			effectObject.SetEmissionInChildren(true);
	}
	
	private void OnTriggerStay(Collider collider)
	{
		// Stay also covers objects already overlapping when the window opens, which get no Enter
		// event.
		if(!doDamage) return;
		
		ApplyDamage(collider);
		if(effect)
			effectObject.SetEmissionInChildren(true);
	}
	
	private void OnTriggerExit(Collider collider)
	{
		if(effect)
			effectObject.SetEmissionInChildren(false);
	}
	
	private	void ApplyDamage(Collider collider)
	{
		// This local shadows the component's gameObject; this.gameObject below is the limb.
		GameObject gameObject = collider.gameObject;
		
		if(damagedList.Contains(gameObject))
			return;
		
		// For example, damage 100 with multiplier 1.5 gives damage 150 and strength 37.5.
		projectileData.damage = (this.damage * this.damageMultiplier);
		projectileData.strength = (25f * damageMultiplier);
		projectileData.direction = direction;
		projectileData.target = gameObject;
		
		hitData.gameObject = gameObject;
		
		ProjectileManager.ProjectileDamage(projectileData, hitData);
		
		damagedList.Add(gameObject);
		
		// Sound, set, range and offset come from the last state-changing setDamage call; the
		// one-argument overload passes empty strings and zeros.
		Scripts.audioManager.PlaySFX3D(sound, collider.gameObject, soundSet);
		CameraManager.AddShake(this.gameObject.transform.position, range, offset);
		monster.controller.Rumble(monster.rumblePunchHit);
	}
}
