using UnityEngine;

/// <summary>
/// A pickup lying in the level. It spins, and while pickUpActive the first eligible character that
/// reaches it collects it: men only, monsters only, or both, after pickUpData.target. Collecting
/// hands the reward on through PickUpManager.PickUpReward. A lifeTime above 0 makes it expire
/// uncollected; -1 keeps it forever. With the magnet on it drifts toward a character in range.
/// </summary>
public class PickUp : MonoBehaviour
{
	public PickUpData pickUpData;
	public bool pickUpActive;
	
	// How far beyond a character's controller radius it still reaches the pickup, as for rescuing
	// a civilian.
	public float pickUpRadius = 2f;
	public float magnetSpeed = 15f;
	// One of several pickups dropped together hops up once when it appears.
	public float hopHeight = 1.5f;
	public float hopTime = 0.5f;
	
	private float lifeTime;
	private float hopTimer;
	private Vector3 basePosition;
	
	/// <summary>
	/// aPercentageModifier scales the pickup: 1 for man pickups, 2 for the rest, times the data's
	/// scaleMultiplier.
	/// </summary>
	public void Initialize(PickUpData aPickUpData, Vector3 aPosition, bool aMultiple, float aPercentageModifier)
	{
		pickUpData = aPickUpData;
		pickUpActive = true;
		lifeTime = pickUpData.lifeTime;
		
		gameObject.SetLayerRecursively(PickUpManager.pickupLayer);
		basePosition = aPosition;
		gameObject.transform.position = aPosition;
		gameObject.transform.localScale = Vector3.one * pickUpData.scaleMultiplier * aPercentageModifier;
		hopTimer = aMultiple ? hopTime : 0f;
	}
	
	private void Update()
	{
		if (Data.pause) return;
		
		float deltaTime = Time.deltaTime;
		
		gameObject.transform.Rotate(0f, pickUpData.rotationSpeed * deltaTime, 0f);
		
		if (hopTimer > 0)
		{
			hopTimer = Mathf.Max(0f, hopTimer - deltaTime);
		}
		
		if (pickUpActive)
		{
			if (lifeTime > 0)
			{
				lifeTime -= deltaTime;
				if (lifeTime <= 0)
				{
					Remove();
					return;
				}
			}
			
			if (CheckCharacters(deltaTime)) return;
		}
		
		// The hop rises and falls back over hopTime.
		gameObject.transform.position = basePosition + Vector3.up * (Mathf.Sin(hopTimer / hopTime * Mathf.PI) * hopHeight);
	}
	
	/// <summary>
	/// Collects the pickup for the first eligible character that reaches it and returns true. Dead
	/// characters and a man inside a vehicle (inactive) are skipped.
	/// </summary>
	private bool CheckCharacters(float aDeltaTime)
	{
		if (pickUpData.target != TargetManager.Targets.Monster)
		{
			foreach (Man man in CharacterManager.men)
			{
				if (man == null || !man.gameObject.activeInHierarchy || man.manData.dead) continue;
				if (CheckCharacter(man.gameObject, man.characterController, aDeltaTime)) return true;
			}
		}
		if (pickUpData.target != TargetManager.Targets.Man)
		{
			foreach (Monster monster in CharacterManager.monsters)
			{
				if (monster == null || !monster.gameObject.activeInHierarchy || monster.monsterData.dead) continue;
				if (CheckCharacter(monster.gameObject, monster.characterController, aDeltaTime)) return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A character reaches the pickup when it lies within the controller's radius plus pickUpRadius
	/// on the ground plane, and between its feet and the top of its controller. Controller sizes
	/// scale with the character, so a large monster reaches further.
	/// </summary>
	private bool CheckCharacter(GameObject aCharacter, CharacterController aController, float aDeltaTime)
	{
		if (aController == null) return false;
		
		float scale = aCharacter.transform.localScale.x;
		Vector3 offset = basePosition - aCharacter.transform.position;
		float reach = aController.radius * scale + pickUpRadius;
		float flatDistance = offset.Flatten().magnitude;
		
		if (flatDistance <= reach && offset.y >= -pickUpRadius && offset.y <= aController.height * scale + pickUpRadius)
		{
			CharacterData characterData = CharacterManager.GetCharacter(aCharacter);
			if (characterData == null) return false;
			Collect(characterData, aCharacter);
			return true;
		}
		
		if (PickUpManager.pickUpMagnetActive && flatDistance <= PickUpManager.magnetActivateDistance)
		{
			basePosition = Vector3.MoveTowards(basePosition, aCharacter.transform.position.SetY(basePosition.y), magnetSpeed * aDeltaTime);
		}
		return false;
	}
	
	private void Collect(CharacterData aCharacterData, GameObject aCharacter)
	{
		PickUpManager.PickUpReward(pickUpData, aCharacterData);
		
		if (pickUpData.sound != "None")
		{
			Scripts.audioManager.PlaySFX3D("PickUps/" + pickUpData.sound, aCharacter);
		}
		if (pickUpData.effect != "None")
		{
			EffectManager.AddEffect("Effects/" + pickUpData.effect + "_PS", gameObject.transform.position);
		}
		
		Remove();
	}
	
	/// <summary>
	/// Leaves the manager's list and its per-type count before the object goes, since
	/// GetHealthInRange reads every listed pickup.
	/// </summary>
	private void Remove()
	{
		pickUpActive = false;
		PickUpManager.helperData.Remove(pickUpData.type);
		PickUpManager.pickUps.Remove(gameObject);
		Destroy(gameObject);
	}
}
