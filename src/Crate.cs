/*
 * Controls a supply crate dropped from height. Update steps through fall, parachute deploy, float
 * and land states, and OnCollisionEnter moves a falling or floating crate to LAND. Shooting the
 * parachute drops the crate into free fall. Shooting the crate destroys it, removes it from
 * CrateManager.crates and spawns a pickup for the shooter.
 */
using UnityEngine;
using System;

public class Crate : MonoBehaviour
{
  public string pickupToSpawn;
  public State state = State.FALL;

  private GameObject crate;
  private GameObject parachute;
  private Rigidbody rigidBody;
  
  private bool parachuteDeployed;
  private bool parachuteAvailable = true;

  private float deltaTime;
  /// <summary>
  /// Seconds of free fall before the parachute opens.
  /// </summary>
  private float timeToDeploy = 1.5f;
  /// <summary>
  /// Height the crate always starts at, whatever the y of the requested position.
  /// </summary>
  private float spawnOffset = 175.0f;

  private bool destroyed;

  public void Initialize(Vector3 aPosition, string aPickUp, bool aParachute)
  {
    pickupToSpawn = aPickUp;
    parachuteAvailable = aParachute;
    gameObject.SetLayerRecursively(LayerMask.NameToLayer("Crates"));
    gameObject.tag = "DamageDynamic";
    gameObject.transform.position = new Vector3(aPosition.x, spawnOffset, aPosition.z);
    crate = gameObject;

    BoxCollider crateCollider = crate.AddComponent<BoxCollider>();
    rigidBody = crate.AddComponent<Rigidbody>();
    // Puts the center of mass at the collider's center, so the crate does not tumble around an
    // offset point.
    rigidBody.centerOfMass = crateCollider.center;
    rigidBody.angularDrag = 0.0f;

    parachute = crate.transform.GetChild(0).gameObject;
    if (parachuteAvailable)
    {
      // The chute is hidden until DEPLOY but gets its own collider, so shots can hit it.
      parachute.GetComponent<MeshRenderer>().enabled = false;
      parachute.AddComponent<BoxCollider>();
    }
    else
    {
      Destroy(parachute);

      // This fixes the issue with crates going through
      // the terrain, but not entirely.
      rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    }
  }

  private void Update()
  {
    if (Data.pause) return;

    deltaTime = Time.deltaTime;
    
    switch (state)
    {
      case State.IDLE:
        break;

      case State.FALL:
        rigidBody.drag = 0.0f;
        timeToDeploy -= deltaTime;
        // parachuteDeployed stops the chute from reopening after it has been shot away.
        if (timeToDeploy <= 0.0f && !parachuteDeployed && parachuteAvailable)
        {
          state = State.DEPLOY;
        }
        break;
      
      case State.DEPLOY:
        parachute.GetComponent<MeshRenderer>().enabled = true;
        parachuteDeployed = true;
        // Drag 4 slows the fall while the crate hangs from the chute.
        rigidBody.drag = 4.0f;
        Scripts.audioManager.PlaySFX3D("PickUps/PickUpParachute", parachute, "Medium");
        state = State.FLOAT;
        break;

      case State.FLOAT:
        break;

      case State.LAND:
        // Resets drag and removes any remaining chute, so the crate lies in the physics world like
        // a normal object.
        rigidBody.drag = 0.0f;
        if (parachuteAvailable)
          DestroyParachute();
        Scripts.audioManager.PlaySFX3D("PlayerMan/ManLand", crate, "Medium");
        EffectManager.AddEffect("Effects/ManLandSmoke_PS", crate.transform.position);
        state = State.IDLE;
        break;
    }
  }

  private void OnCollisionEnter(Collision collision)
  {
    // Only the first impact while airborne triggers landing. Later bumps in IDLE are ignored.
    if (state == State.FLOAT || state == State.FALL)
    {
      state = State.LAND;
    }
  }

  public void Damage(ProjectileData aProjectileData, HitData aHitData)
  {
    // Hitting the chute only cuts it loose. Any other hit destroys the crate.
    if (aHitData.gameObject == parachute)
    {
      DestroyParachute();
    }
    else
    {
      DestroyCrate(aProjectileData.owner);
    }
  }

  private void DestroyParachute()
  {
    GameObject effect = DestructionManager.AddDestruction(parachute);
    Scripts.audioManager.PlaySFX3D("Effects/Swish" + UnityEngine.Random.Range(1, 5), effect);
    // After the chute is gone the crate falls fast, so continuous collision detection is used to
    // keep it from passing through the ground.
    rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    Destroy(parachute);
    parachuteDeployed = true;
    parachuteAvailable = false;
    if (state == State.FLOAT)
    {
      // Losing the chute mid-air sends the crate back to free fall.
      state = State.FALL;
    }
  }

  private void DestroyCrate(GameObject aDestroyer)
  {
    // Guards against a second hit before the deferred Destroy takes effect.
    if (destroyed) return;
    destroyed = true;

    if (parachuteAvailable)
      DestroyParachute();

    // The position is captured before the crate is destroyed, so the pickup appears at the crate's
    // visual center.
    Vector3 cratePosition = crate.GetComponent<Renderer>().bounds.center;    

    GameObject effect = DestructionManager.AddDestruction(crate);
    Scripts.audioManager.PlaySFX3D("Effects/Explosion" + UnityEngine.Random.Range(1, 5), effect);

    CrateManager.crates.Remove(gameObject);

    GameObject.Destroy(gameObject);

    // The pickup is credited to the shooter.
    PickUpManager.AddPickUp("RandomManPickup", cratePosition, aDestroyer);

    Scripts.interfaceScript.UpdateMedals("ManCrate");
  }

  public enum State
  {
    IDLE,
    FALL,
    DEPLOY,
    FLOAT,
    LAND
  }
}
