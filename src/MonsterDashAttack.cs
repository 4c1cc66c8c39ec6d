/*
 * Runs a short area attack added to a monster. Initialize stores the player camera's fov and
 * blocks camera input, builds a collider-less sphere as the damage centre (visible only with
 * debug), and sets a countdown. Each unpaused Update zooms a player camera out while the dash is
 * active and back in afterwards. While active, it damages every collider in the sphere once. Layer
 * 13 objects go through DestructibleBuilding, and all others go through ProjectileManager. When
 * the timer runs out or Stop is called, AI monsters drop the component at once, while player
 * monsters keep it until the camera is restored and input is re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterDashAttack : MonoBehaviour {
	
	private Monster monster;
	
	public List<GameObject> damagedList;
	public ProjectileData projectileData;
	public HitData hitData;
	
	public LayerMask layerMask = ProjectileManager.projectileLayerMask;
	public float radius = 17.5f;
	
	private bool debug = false;
	
	private GameObject dashObject;
	private Material dashMaterial;
	
	public bool dashActive = true;
	
	private float timer;
	
	private CameraScript cameraScript;
	private float sourceFov;
	
	public void Initialize(Monster aMonster)
	{
		monster = aMonster;
		
		if(!monster.monsterData.AI)
		{
			cameraScript = monster.monsterData.cameraScript;
			cameraScript.cameraData.allowInput = false;
			sourceFov = cameraScript.follow.fov;
		}
		
		damagedList = new List<GameObject>();
		// Removes layer index 11 from the mask taken from ProjectileManager.
		layerMask &= ~(1 << 11);
		projectileData = new ProjectileData();

		hitData = new HitData();
		
		dashObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		dashObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		dashMaterial = Object.Instantiate(Loader.LoadMaterial("Effects/AreaDamageDebug_Material")) as Material;
		Color tmpColor = dashMaterial.color;
		tmpColor.a = 0.1f;
		dashMaterial.color = tmpColor;
		dashObject.GetComponent<Renderer>().material = dashMaterial;
		Destroy(dashObject.GetComponent<Collider>());
		dashObject.transform.ResetToParent(gameObject);
		dashObject.transform.localScale = Vector3.one * radius * 2f * gameObject.transform.localScale.x;
		dashObject.transform.localPosition = new Vector3(5f, 15f, -17f);
		dashObject.SetActive(debug);
		
		// The dash lasts the monster's animationCounter plus a third of a second, counted down
		// only on unpaused frames.
		timer = monster.animationCounter + 0.3333f;
	}
	
	void Update() 
	{
		if(Data.pause)
			return;
		
		if(!monster.monsterData.AI)
		{
			float lerp = 1f;
			float value = 20f;

			if(dashActive) //Cam zoom out
			{
				if(cameraScript.follow.lerpMultiplier.x > 1f)
				{
					// Zoom out shrinks the multiplier by 15% per frame, e.g. 15 becomes 12.75,
					// giving lerp 0.15 and fov source+3. At or below 1, the fov holds at
					// source+20.
					cameraScript.follow.lerpMultiplier *= 0.85f;
					lerp = Mathf.Min(1f, 1f - (cameraScript.follow.lerpMultiplier.x / 15f));
					cameraScript.follow.fov = sourceFov + value * lerp;
				}
				else
					cameraScript.follow.fov = sourceFov + value;
			}
			else //Cam zoom in
			{
				if(cameraScript.follow.lerpMultiplier.x < 15f)
				{
					// After the dash, sourceFov is the zoomed value. Growing the multiplier 1.7x
					// per frame moves the fov back by up to 20 toward the original. Once x passes
					// 15, it is clamped, input returns and the component removes itself.
					cameraScript.follow.lerpMultiplier *= 1.7f;
					lerp = Mathf.Min(1f, (cameraScript.follow.lerpMultiplier.x / 15f));
					cameraScript.follow.fov = sourceFov - value * lerp;
					
					if(cameraScript.follow.lerpMultiplier.x > 15f)
					{
						cameraScript.follow.lerpMultiplier = Vector3.one * 15f;
						cameraScript.cameraData.allowInput = true;
						this.Destroy();
					}
				}
			}
		}
		
		monster.characterController.stepOffset = 5f;
		monster.characterController.slopeLimit = 91f;
		
		if(dashActive)
		{
			//Damage objects in radius
			Collider[] hitColliders = Physics.OverlapSphere(dashObject.transform.position, radius, layerMask);
			int i = hitColliders.Length-1;
			while (i >= 0) 
			{
				GameObject colliderGameObject = hitColliders[i].gameObject;
				if(damagedList.Contains(colliderGameObject) == false)
				{
					// Buildings get a convex trigger collider and a fixed 1000 damage. Shake and
					// rumble occur only if the hit did not tag the building for destruction.
					if(colliderGameObject.layer == 13)
					{
						MeshCollider destructibleCollider = colliderGameObject.GetComponent<MeshCollider>();
						destructibleCollider.convex = true;
						destructibleCollider.isTrigger = true;
						
						DestructibleBuilding destructibleBuilding= colliderGameObject.GetComponent<DestructibleBuilding>();
						projectileData.damage = 1000f;
						destructibleBuilding.Damage(projectileData);

						if(destructibleBuilding.destructibleData.taggedForDestruction == false)
						{
							CameraManager.AddShake(colliderGameObject.transform.position, 150f, 1.2f * monster.monsterData.scale);
							monster.controller.Rumble(monster.rumblePunchHit);
						}
					}
					else
					{	
						projectileData.damage = 1000f;
						projectileData.direction = (colliderGameObject.transform.position - gameObject.transform.position).normalized;
						projectileData.sender = projectileData.owner = gameObject;
						// Knockback scales with monster size, e.g. scale 2 gives 110.
						projectileData.strength = 55f * monster.monsterData.scale;
						
						hitData.gameObject = colliderGameObject;
						
						ProjectileManager.ProjectileDamage(projectileData, hitData);
					}
					// Each object is hit at most once per dash, since the list is never cleared.
					damagedList.Add(colliderGameObject);
				}
				i--;
			}
		}
		
		if(dashActive && timer <= 0f)
		{
			dashActive = false;
			Destroy(dashObject);
			Destroy(dashMaterial);
			if(monster.monsterData.AI)
				this.Destroy();
			else
				sourceFov = cameraScript.follow.fov;
		}
		else
		{
			timer -= Time.deltaTime;
		}
	}
	
	public void Stop()
	{
		// Ends the dash the same way timer expiry does; a player monster keeps the component until
		// the zoom-in completes.
		dashActive = false;
		Destroy(dashObject);
		Destroy(dashMaterial);
		if(monster.monsterData.AI)
		{	
			this.Destroy();
		}
		else
		{
			sourceFov = cameraScript.follow.fov;
		}
	}
	
	public void Destroy()
	{	
		// Clears the monster's flag before removing this component.
		monster.dashAttackActive = false;
		Destroy(this);
	}
}
