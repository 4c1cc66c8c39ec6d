/*
 * Drives one pooled civilian from spawn to removal. Initialize attaches a pooled model under the
 * proxy and faces it away from its run direction. Update then runs a small state machine: idle
 * civilians start to panic, and panicking ones run and bounce off obstacles until they sink low
 * enough to float. Each frame Update also restores the hit flash, checks for a nearby man to pick
 * the civilian up, and counts down the lifetime. Every exit path ends in DestroyCivilian, which
 * removes the proxy from CivilianManager.civilians and returns both pooled objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Civilian : MonoBehaviour
{
  /// <summary>
  /// Each civilian gets its own instance from CivilianManager.AddCivilian, so changes to speed,
  /// health, lifeTime and dead affect only this civilian.
  /// </summary>
  public CivilianData civilianData;

  internal GameObject civilianRoot;
  internal GameObject civilian;
  internal Animation animator;
  internal BoxCollider boxCollider;
  internal Rigidbody rigidBody;

  internal Vector3 direction = Vector3.zero;
  public bool civilianActive = true;
  public State state = State.IDLE;
  internal Vector3 velocity;
  internal float deltaTime;
  internal float timer;
  public bool checkForMen;
  internal Material source;
  internal Material hit;
  internal Renderer meshRenderer;
  internal float hitDuration;
  /// <summary>
  /// Number of frames the hit material stays on. Damage turns it into a duration using the frame
  /// time at the moment of the hit.
  /// </summary>
  internal int hitFrames = 4;

  /// <summary>
  /// Can run more than once on the same pooled proxy, so it resets state and fetches a fresh model
  /// each time.
  /// </summary>
  public void Initialize(CivilianData aCivilianData, Vector3 aPosition, Vector3 aDirection)
  {
    civilianActive = true;
    state = State.IDLE;
    civilianData = aCivilianData;

    rigidBody = gameObject.GetComponent<Rigidbody>();
    rigidBody.useGravity = true;
    rigidBody.freezeRotation = true;

    // Gameobject
    civilianRoot = PoolManager.GetObjectFromPool("Civilians/", civilianData.prefab + "_Prefab", true);
    civilianRoot.transform.parent = gameObject.transform;
    // Tilts the pooled model upright relative to the proxy.
    civilianRoot.transform.Rotate(-90.0f, 0.0f, 0.0f);
    civilian = civilianRoot.transform.GetChild(0).gameObject;
    boxCollider = civilian.GetComponent<BoxCollider>();
    boxCollider.enabled = true;

    animator = civilianRoot.GetComponent<Animation>();

    // Transform
    gameObject.transform.position = aPosition + new Vector3(0.0f, 0.2f, 0.0f);
    direction = aDirection.Flatten().normalized;
    // Looks at a point behind the run direction, so the proxy faces -direction, matching the
    // rotation used in PANIC.
    gameObject.transform.LookAt(gameObject.transform.position - (direction * 10));
    gameObject.SetLayerRecursively(LayerMask.NameToLayer("Civilians"));
    gameObject.tag = "DamageDynamic";

    // Men can collect civilians only when the player chose the man side.
    checkForMen = GameData.manOrMonster == "Man";
    // Integer Range with an exclusive upper bound, so speed changes by -2 to +6. For example, the
    // default 3 becomes between 1 and 9.
    civilianData.speed += UnityEngine.Random.Range(-2, 7);
    meshRenderer = civilian.GetComponent<MeshRenderer>();
    // Kept so the original material can be put back after a hit flash and before the object
    // returns to the pool.
    source = meshRenderer.material;
    hit = Loader.LoadMaterial("Misc/CiviliansHit_Material");
  }
	
  protected virtual void Update()
  {
    // While paused, nothing advances, including lifetime and the hit flash.
    if (Data.pause) return;
    
    // Get velocity
    velocity = rigidBody.velocity;
    deltaTime = Time.deltaTime;
    timer += deltaTime;
    
    switch (state)
    {
      case State.INACTIVE:
        break;

      case State.IDLE:
        // An active idle civilian starts panicking on the next frame. SetCivilianActive(false)
        // sends it back to IDLE.
        if (civilianActive)
          if (state != State.FLOATING && state != State.CAPTURED)
            state = State.PANIC;
        break;
      
      case State.PANIC:
        Quaternion rotation = Quaternion.LookRotation(-direction);
        // Slerp factor speed*deltaTime. At speed 5 and 60 fps, that is about 0.083 of the
        // remaining turn per frame.
        gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, rotation, civilianData.speed * deltaTime);
        gameObject.transform.position += direction * civilianData.speed * deltaTime;
        // Crossing y -0.5 while running switches to floating. The animation is frozen at a panic
        // pose, gravity is turned off and the height is pinned so the civilian stops sinking.
        if (gameObject.transform.position.y <= -0.5f)
        {
          AnimationState civilianPanic = animator["CiviliansPanic_Animation"];
          civilianPanic.time = 0.03f; // Panic idle
          animator.Sample();
          animator.Stop();
          rigidBody.useGravity = false;
          rigidBody.velocity = Vector3.zero;
          gameObject.transform.position = gameObject.transform.position.Flatten(-0.5f);
          state = State.FLOATING;
          
          EffectManager.AddEffect("Effects/WaterSplashSmall_PS", gameObject.transform.position.Flatten(0.0f));
          Scripts.audioManager.PlaySFX3D("Effects/WaterSplash", gameObject, "Small");
        }
        break;

      case State.FLOATING:
        // The bob is applied per frame and is not scaled by deltaTime, so its size depends on
        // frame rate.
        gameObject.transform.position += new Vector3(0.0f, 1.0f, 0.0f) * (Mathf.Cos(timer) * 0.003f);
        break;

      case State.CAPTURED:
        // The civilian is parented by CivilianCaptured, so this jitters it each frame within a
        // radius-2 sphere around a fixed local offset.
        gameObject.transform.localPosition = new Vector3(-5.0f, -1.5f, 0.0f) + (UnityEngine.Random.insideUnitSphere * 2.0f);
        break;
    }
    
    if (hitDuration > 0.0f)
    {
      hitDuration = Mathf.Max(0.0f, hitDuration - Time.deltaTime);
    }
    // The flash ends once hitDuration reaches exactly 0. Mathf.Max above clamps it there, so the
    // equality check is reached.
    if (hitDuration == 0.0f && meshRenderer.sharedMaterial != source)
    {
      meshRenderer.sharedMaterial = source;
    }
    
    // The nearest-man search runs only every sixth frame.
    if (checkForMen && Time.frameCount % 6 == 0)
    {
      Man closestMan = CharacterManager.GetClosestMan(gameObject.transform.position);
      if (closestMan != null)
      {
        // A squared distance of 4 or less means within 2 units.
        if ((closestMan.transform.position - gameObject.transform.position).sqrMagnitude <= 4.0f)
        {
          if (MissionManager.missionData.manScoreEnabled) MissionManager.AddScore("Civilian", civilianData.score, CharacterManager.GetCharacter(closestMan.gameObject));
          
          GameObject effect = EffectManager.AddEffect("Effects/PickUpCivilian_PS", gameObject.transform.position + (Vector3.up * 0.5f));
          // The pickup effect is parented to the man so it follows him.
          effect.transform.ResetToParent(closestMan.gameObject);
          
          DestroyCivilian(false, null);
        }
      }
    }
    
    // A lifeTime of 0 or less (the default is -1) means the civilian never expires. A positive
    // value counts down and removes the civilian once it drops below zero.
    if (civilianData.lifeTime > 0.0f)
    {
      civilianData.lifeTime -= deltaTime;
      if (civilianData.lifeTime < 0.0f)
      {
        DestroyCivilian(false, null);
      }
    }
    
    // Catches civilians that fall far below the level.
    if (gameObject.transform.position.y <= -10.0f)
    {
      DestroyCivilian(false, null);
    }
  }

  private void OnCollisionEnter(Collision collision)
  {
    GameObject go = collision.collider.gameObject;
    // Collisions on layer 16 count only when men collect civilians. The score goes to the man
    // currently using the unit found on the top DamageDynamic parent.
    if (go.layer == 16 && checkForMen)
    {
      go = go.FindTopParentWithTag("DamageDynamic");
      Unit unit = go.GetComponent<Unit>();
      if (unit.unitInUseData.inUse)
      {
        if (MissionManager.missionData.manScoreEnabled) MissionManager.AddScore("Civilian", civilianData.score, CharacterManager.GetCharacter(unit.unitInUseData.man.gameObject));
        EffectManager.AddEffect("Effects/PickUpCivilian_PS", gameObject.transform.position + (Vector3.up * 0.5f));
        DestroyCivilian(false, null);
      }
    }
    else if (state == State.PANIC)
    {
      // While panicking, the run direction is mirrored off the first contact normal and kept
      // horizontal, so the civilian bounces off walls.
      direction = Vector3.Reflect(direction, collision.contacts[0].normal).Flatten().normalized;
    }
  }

  /// <summary>
  /// Parents the civilian to aParent and zeroes its speed and velocity. The collider is disabled so
  /// the captured civilian no longer collides. Update then jitters it in place.
  /// </summary>
  public virtual void CivilianCaptured(GameObject aParent)
  {
    state = State.CAPTURED;
    animator.Stop();
    gameObject.transform.parent = aParent.transform;
    gameObject.transform.localRotation = Quaternion.identity;
    gameObject.transform.localPosition = Vector3.zero;
    gameObject.transform.localScale = Vector3.one;
    civilianData.speed = 0.0f;
    rigidBody.velocity = Vector3.zero;
    boxCollider.enabled = false;
  }

  public virtual void SetCivilianActive(bool aBool)
  {
    civilianActive = aBool;
    if (!civilianActive) state = State.IDLE;
  }

  public virtual void Damage(ProjectileData aProjectileData)
  {
    // The dead flag stops a second hit from destroying the civilian twice.
    if (civilianData.dead) return;
    civilianData.health -= aProjectileData.damage;
    meshRenderer.sharedMaterial = hit;
    // The flash lasts hitFrames times the current frame time. At 60 fps that is about 0.067 s.
    hitDuration = Time.deltaTime * hitFrames;
    if (civilianData.health <= 0.0f)
    {
      civilianData.dead = true;
      DestroyCivilian(true, aProjectileData.owner);
    }
  }

  public virtual void DestroyCivilian(bool aBool, GameObject aDamagedByObject)
  {
    DestroyCivilian(aBool, aDamagedByObject, false);
  }

  public virtual void DestroyCivilian(bool aBool, GameObject aDamagedByObject, bool eatenBy)
  {
    // aBool selects a violent death: effect, 1 to 7 gibs and one of three death sounds.
    // Non-violent removals skip all of these.
    if (aBool)
    {
      CharacterData character = CharacterManager.GetCharacter(aDamagedByObject);
      GameObject effect = EffectManager.AddEffect("Effects/" + civilianData.effect + "_PS", gameObject.transform.position, Vector3.up);
      int gibAmount = UnityEngine.Random.Range(1, 8);
      for (int i = 0; i < gibAmount; ++i)
      {
        // The upward bias is 1 when eaten and 3 otherwise, which changes how steeply the gibs fly.
        EffectManager.AddGib(gameObject.transform.position + new Vector3(0.0f, 1.0f, 0.0f), eatenBy ? 1.0f : 3.0f);
      }
      Scripts.audioManager.PlaySFX3D("Misc/CivilianDeath" + UnityEngine.Random.Range(1, 4), effect, "Civilian");
    }

    // Restores the normal material before pooling, so a reused civilian does not start flashed.
    meshRenderer.sharedMaterial = source;
    CivilianManager.civilians.Remove(gameObject);

    // Both the model and the proxy go back to the pool under their own names. Initialize fetches a
    // new model on reuse.
    PoolManager.ReturnObjectToPool(civilianRoot.name, civilianRoot);
    PoolManager.ReturnObjectToPool(gameObject.name, gameObject);
  }

  public enum State
  {
    INACTIVE,
    IDLE,
    PANIC,
    CAPTURED,
    FLOATING
  }
}
