/*
 * Drives a tank with no player input as a per-frame state machine. It fills an empty target with a
 * body part of the first listed monster, refreshes the target data, and in AIM turns the turret
 * and barrels toward it. When the aim is close enough and no layer-13 hit blocks the last barrel,
 * it fires the main gun on a countdown. MammothTank units also pitch a launcher and fire grenade
 * salvoes on a second countdown. Turret, barrel and timer state all lives in the shared TankData.
 */
using UnityEngine;

public class TankAIController : UnitInputController {

	private enum State {
		INACTIVE,
		IDLE,
		AIM,
		FIRE
	}

	/// <summary>
	/// Starts in IDLE, so a tank begins aiming as soon as a target comes within range.
	/// </summary>
	private State state = State.IDLE;

	Tank tank;
	TankData tankData;

	float deltaTime;

	public HitData hitData;

	/// <summary>
	/// Barrels turn at twice the turret's aim speed, so they settle on the target before the turret
	/// does.
	/// </summary>
	float aimMultiplier = 2f;

	GameObject cameraObject;
	Ray ray;
	RaycastHit rayCastHit;

	LayerMask layerMask;

    public GameObject actualTarget;
    public TargetData targetData;

    public bool grenadeBarrage;
    public int grenades = 10;
    public int sourceGrenades = 10;

	public override void InitializeSpecific() {
		tank = gameObject.GetComponent<Tank>();
		tankData = tank.tankData;
		hitData = new HitData();
		cameraObject = CameraManager.activeCamera;
		ray = new Ray();
		rayCastHit = new RaycastHit();

		layerMask = ProjectileManager.projectileLayerMask;
	}

	public override void Update() {
        // A target is only picked when none is held, so the tank keeps its current target for as
        // long as that reference is not null.
        if(CharacterManager.monsters.Count > 0 && actualTarget == null)
        {
            actualTarget = UnitManager.GetBodyPartAsTarget(CharacterManager.monsters[0].gameObject);
        }
        targetData = TargetManager.GetTargetData(gameObject, actualTarget);
        deltaTime = Time.deltaTime;
		
        switch (state) {
			case State.INACTIVE: {
                    break;
                }
			case State.IDLE: {
                    // Compared with leveled distance, so height differences alone do not keep a
                    // tank from aiming.
                    if (targetData.distanceLeveled <= tankData.idleToAimRange) {
                        state = State.AIM;
					}
					break;
                }
			case State.AIM: {
                    if (targetData.distanceLeveled > tankData.idleToAimRange) {
                        state = State.IDLE;
                        break;
					}
					// Flatten is given the turret's height, so the look direction is taken at
					// turret level and the turret only turns about its vertical axis.
					Vector3 center = targetData.position.Flatten(tankData.turret.transform.position.y);
					Vector3 direction = Vector3.Normalize(center - tankData.turret.transform.position);
					Quaternion look = Quaternion.LookRotation(direction);
					tankData.turret.transform.rotation =  Quaternion.Slerp(tankData.turret.transform.rotation, look, tankData.aimSpeed * deltaTime);
					// Measured after the Slerp step, this is the error that remains this frame,
					// and it gates firing below.
					tankData.currentAngle = Quaternion.Angle(look, tankData.turret.transform.rotation);
					foreach (GameObject barrel in tankData.barrels) {
						look = Quaternion.LookRotation(targetData.position - barrel.transform.position);
						barrel.transform.rotation = Quaternion.Slerp(barrel.transform.rotation, look, tankData.aimSpeed * aimMultiplier * deltaTime);
						Vector3 euler = barrel.transform.eulerAngles;
						euler.y = tankData.turret.transform.eulerAngles.y;
						// Each barrel's yaw is overwritten with the turret's, so barrels only
						// pitch on their own and stay aligned with the turret heading.
						barrel.transform.eulerAngles = euler;
					}
					bool building = false;
                    if(unit.checkForBuildings) {
                        // Only the last barrel is tested, within aim range; a hit on layer 13
                        // holds fire but does not stop aiming.
                        GameObject barrel = tankData.barrels[tankData.barrels.Count - 1];
                        ray = new Ray(barrel.transform.position, barrel.transform.forward);
                        if (Physics.Raycast(ray, out rayCastHit, tankData.idleToAimRange, layerMask))
                        {
                            building = rayCastHit.collider.gameObject.layer == 13;
                        }
                    }
                    if(tank.unitData.typeSetting == "MammothTank")
                    {
                        Vector3 direction2;

                        if (targetData.gameObject != null)
                            {
                            direction2 = targetData.position - tankData.launcher.transform.position;
                            float distance = direction2.magnitude;
                            // Adding the horizontal-plus-vertical length to the height gives a
                            // lob. A level target 20 units away yields (20, 20, 0) after
                            // normalizing, about 45 degrees up.
                            direction2.y += distance;
                        }
                        else
                        {
                            direction2 = tankData.turret.transform.forward;
                        }
                        Quaternion look2 = Quaternion.LookRotation(direction2.normalized);
                        tankData.launcher.transform.rotation = Quaternion.Lerp(tankData.launcher.transform.rotation, look2, tankData.aimSpeed * deltaTime);
                        tankData.launcher.transform.eulerAngles = tankData.launcher.transform.eulerAngles.Flatten(tankData.turret.transform.eulerAngles.y);
                    }

					// While the aim is within tolerance the main-gun countdown runs. Firing also
					// needs no building in the way, but the countdown keeps running while blocked.
					if (tankData.currentAngle <= tankData.aimToFireAngle) {
						tankData.currentRof -= deltaTime;
                        if (tankData.currentRof <= 0f && !building)
                        {
                            if (tank.unitData.typeSetting == "MammothTank" && tankData.currentBarrel == 1)
                            {
                                // With rof 2, a MammothTank whose current barrel is 1 waits only
                                // 0.2 seconds before its next shot.
                                tankData.currentRof = tankData.rof * 0.1f;
                            }
                            else
                            {
                                tankData.currentRof = tankData.rof;
                            }
                            hitData = new HitData();
                            hitData.gameObject = targetData.gameObject;
                            tank.Fire1(hitData);
                        }
                        if (tank.unitData.typeSetting == "MammothTank")
                        {
                            tankData.currentRof2 -= deltaTime;


                            // The salvo begins once the long rof2 countdown expires. From then on
                            // currentRof2 is reused as the short gap between grenades.
                            if (grenadeBarrage == false)
                            {
                                {
                                if (tankData.currentRof2 <= 0f )
                                       grenadeBarrage = true; // salvo
                                }
                            }

                            else
                            {
                                if (tankData.currentRof2 <= 0f)
                                {
                                    grenades--;
                                    hitData = new HitData();
                                    hitData.gameObject = targetData.gameObject;
                                    hitData.position = targetData.gameObject != null ? targetData.gameObject.transform.position : targetData.position;
                                    tank.Fire2(hitData);
                                    // With rof2 4, grenades leave every 0.1 seconds, so a full
                                    // salvo of 10 takes about one second.
                                    tankData.currentRof2 = tankData.rof2 * 0.025f; 
                                }

                                if (grenades == 0)
                                {
                                    // After the last grenade the count is refilled and the full
                                    // rof2 wait restarts before the next salvo.
                                    grenades = sourceGrenades;
                                    grenadeBarrage = false;
                                    tankData.currentRof2 = tankData.rof2;
                                }
                            }
                        }
                    }
					else {
						// Zeroing the timer lets the first shot go on the first frame the aim is
						// back in tolerance, while the salvo timer restarts at its full length.
						tankData.currentRof = 0f;
                        if (tank.unitData.typeSetting == "MammothTank")
                        {
                            tankData.currentRof2 = tankData.rof2;
                        }
                       
					}
                    break;
                }
		}
	}
}
