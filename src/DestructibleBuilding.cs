/*
 * Runs a destructible building as a state machine: Damage sets the state and Update advances it
 * once per unpaused frame. While the mission is not done, a surviving hit above 5 damage goes
 * HIT_SHAKE, SHAKE, then ACTIVE, which snaps the building back to rest and parks it in INACTIVE. A
 * fatal hit goes through HIT_DESTROY, which spawns effects, pickups and score once. It then enters
 * DESTROY, where 0.2 s shakes alternate with 1-unit drops while explosions play at random
 * vertices. Once sunk by its mesh height, it unregisters from DestructibleManager and is
 * destroyed.
 */
using UnityEngine;

public class DestructibleBuilding : Destructible
{
    public enum State
    {
        INACTIVE = 0,
        ACTIVE,
        HIT_SHAKE,
        SHAKE,
        HIT_DESTROY,
        DESTROY,
        DEAD
    }

    /// <summary>
    /// Rest position that every shake offsets from and every fall starts from; each completed drop
    /// lowers its y by one unit.
    /// </summary>
    private Vector3 sourcePosition;


    /// <summary>
    /// Local mesh bounds; the z size is the building height, and the size scales the destruction
    /// emitter and is handed to civilian spawning.
    /// </summary>
    private Bounds bounds = new Bounds();
    public State state;

    /// <summary>
    /// Seconds into the current shake; a shake ends at shakeMaxTime, which starts at 0.3 and is cut
    /// to 0.2 by SetFall for the rest of the building's life.
    /// </summary>
    private float shakeTimer;
    private float shakeMaxTime = 0.3f;
    private Vector3 shakeOffset = Vector3.zero;
    /// <summary>
    /// Random origin in Perlin space so each shake follows a different noise path.
    /// </summary>
    private Vector3 shakeStart = Vector3.zero;
    private float speed = 30.0f;

    /// <summary>
    /// Progress of the current drop, clamped to sourceFallTime, so each 1-unit drop takes 0.1 s.
    /// </summary>
    private float fallTime;
    private float sourceFallTime = 0.1f;

    [HideInInspector]
    public float height;

    private float explodeTimer;
    /// <summary>
    /// Gap between explosions while destroying, 1/12 s, so at most one explosion per frame and
    /// about twelve per second at higher frame rates.
    /// </summary>
    private float sourceExplodeTimer = (1.0f / 12.0f);
    private GameObject destructionEmitter;

    private float deltaTime;

    private SFX3DData explosionSoundData;

    /// <summary>
    /// World y of the rest position at initialization; Fall never changes it, so the distance from
    /// it gives how many units the building has sunk.
    /// </summary>
    private float refY;
    /// <summary>
    /// Lowest y allowed: rest y minus mesh height; reaching it ends destruction.
    /// </summary>
    private float minY;

    private Mesh mesh;
    private System.Collections.Generic.List<Vector3> vertices;
    /// <summary>
    /// Mesh vertices bucketed by local z truncated to an int, used to pick explosion points by
    /// height.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Vector3>> sortedVertices;

    [HideInInspector]
    public MeshCollider meshCollider;

    /// <summary>
    /// Caches mesh data, derives the sink limit and registers the building in
    /// DestructibleManager.buildings, whose list must already exist.
    /// </summary>
    public override bool InitializeSpecific()
    {
        gameObject.layer = LayerMask.NameToLayer("Buildings");
        sourcePosition = gameObject.transform.position;

        mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
        bounds = mesh.bounds;
        // Local z is treated as the height axis, so height and minY both come from bounds.size.z.
        height = bounds.size.z;

        refY = (sourcePosition.y);

        sortedVertices = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Vector3>>();
        vertices = new System.Collections.Generic.List<Vector3>(mesh.vertices);

        int aZ = 0;
        foreach (Vector3 v3 in vertices)
        {
            // The cast truncates toward zero: z 3.7 becomes key 3 and -0.5 becomes key 0, so keys
            // are whole units that need not run from 0 to Count - 1.
            aZ = (int)v3.z;
            if (sortedVertices.ContainsKey(aZ))
            {
                sortedVertices[aZ].Add(v3);
                continue;
            }

            sortedVertices[aZ] = new System.Collections.Generic.List<Vector3>()
            {
                v3
            };
        }

        minY = sourcePosition.y - bounds.size.z;
        meshCollider = gameObject.GetComponent<MeshCollider>();
        refY = sourcePosition.y;
        DestructibleManager.buildings.Add(this);
        return true;
    }

    public override void InitializeShadows()
    {

    }

    /// <summary>
    /// Counts down the hit-flash materials, then runs one step of the state machine; pausing skips
    /// both, so the flash freezes too.
    /// </summary>
    public override void Update()
    {

        if (Data.pause)
        {
            return;
        }
        deltaTime = Time.deltaTime;

        if (hitMaterialsOn)
        {
            hitDuration = Mathf.Max(0, hitDuration - Time.deltaTime);
            // Mathf.Max clamps to exactly 0, which makes this equality test hold on the frame the
            // flash runs out.
            if (hitDuration == 0.0f)
            {
                if (meshRenderer != null)
                {
                    meshRenderer.sharedMaterials = source;
                }
                hitMaterialsOn = false;
            }
        }

        if (state == State.INACTIVE)
        {
            return;
        }

        switch (state)
        {
            // ACTIVE lasts one frame and clears any leftover shake offset before idling.
            case State.ACTIVE:
                gameObject.transform.position = sourcePosition;
                state = State.INACTIVE;
                break;
            case State.HIT_SHAKE:
                AddShake();
                break;
            case State.SHAKE:
                if (shakeTimer < shakeMaxTime)
                {
                    Shake();
                    break;
                }
                state = State.ACTIVE;
                break;
            case State.HIT_DESTROY:
                ProjectileData aData = new ProjectileData();
                aData.damage = 100000;
                DamageChildren(aData, true);

                // From here Damage calls return early; SetFall at the end sets DESTROY again.
                state = State.DESTROY;

                destructibleData.destroyed = true;
                // Spawn destruction emitter
                destructionEmitter = Loader.LoadGameObject("Effects/BuildingDestructionEmitter_PS");
                destructionEmitter.transform.position = gameObject.transform.position;
                destructionEmitter.transform.rotation = gameObject.transform.rotation;
                destructionEmitter.transform.parent = EffectManager.effectHolder.transform;

                Vector3 size = bounds.size;
                destructionEmitter.transform.localScale = new Vector3(size.x, size.y, 1.0f);

                // PickUp surprise
                if (MissionManager.missionData.type != MissionData.Types.Monster && MissionManager.missionData.allowPickups)
                {
                    if (destructibleData.landMark)
                    {
                        PickUpManager.AddPickUp("PickUpMonsterRandomAttack", sourcePosition);
                    }
                    else
                    {
                        PickUpManager.AddPickUp("RandomMonsterPickup", sourcePosition);
                    }
                }

                if (MissionManager.missionData.monsterScoreEnabled)
                {
                    // Score goes only to a monster character that dealt the last hit; an unknown
                    // owner or any other type scores nothing.
                    CharacterData aOwner = CharacterManager.GetCharacter(lastDamagedBy);
                    if (aOwner != null)
                    {
                        if (aOwner.type == CharacterManager.Types.Monster)
                        {
                            MissionManager.AddScore(destructibleData.type, destructibleData.score, aOwner);
                        }
                    }
                }

                Scripts.audioManager.PlaySFX3D("Effects/AttackHit1", gameObject, "DestructibleBuildingDestroy");
                CharacterManager.DisableCollisionWithMonsters(meshCollider);

                // Starts the shake-and-drop cycle; this and later AddShake calls use
                // destructionEmitter, so the emitter must be loaded above first.
                SetFall();
                break;
            case State.DESTROY:
                // Runs on every DESTROY frame; each pass both raises i and lowers the count, so
                // with 5 civilians this frame spawns two and leaves 3.
                for (int i = 1; i < destructibleData.civilians; ++i)
                {
                    destructibleData.civilians--;
                    CivilianManager.SpawnCivilianFromBuilding(sourcePosition, bounds, true);
                }
                if (explodeTimer <= 0.0f)
                {
                    // Whole units sunk so far; explosion keys are drawn at or above it, e.g. after
                    // sinking 3 units with 10 buckets an int key from 3 to 9 is tried.
                    int aHeight = (int)Mathf.Abs(transform.position.y - refY);
                    if (aHeight <= sortedVertices.Count)
                    {
                        aHeight = Mathf.Min(aHeight, sortedVertices.Count);
                        int aRaiseHeight = UnityEngine.Random.Range(aHeight, sortedVertices.Count);
                        // A drawn key may not exist among the truncated z values; then this round
                        // has no explosion but the timer still resets.
                        if (sortedVertices.ContainsKey(aRaiseHeight))
                        {
                            Vector3 aExplosion = sortedVertices[aRaiseHeight][UnityEngine.Random.Range(0, sortedVertices[aRaiseHeight].Count)];
                            EffectManager.AddEffect("Effects/SimpleExplosion_PS", gameObject.transform.TransformPoint(aExplosion));
                            
                            Vector3 aRayDirection = (aExplosion - gameObject.transform.position).normalized;
                            LightManager.AddLightFlash("BuildingExplosion", gameObject.transform.TransformPoint(aExplosion) + aRayDirection * 3.5f);

                            if (explosionSoundData != null)
                            {
                                explosionSoundData.Destroy();
                            }
                            // Int Random.Range excludes the upper bound, so one of Explosion1 to
                            // Explosion4 plays.
                            explosionSoundData = Scripts.audioManager.PlaySFX3D("Effects/Explosion" + UnityEngine.Random.Range(1,5), destructionEmitter, "ExplosionMedium");
                        }
                    }
                    explodeTimer = sourceExplodeTimer;
                }
                else
                {
                    explodeTimer -= deltaTime;
                }

                // Shake runs until it calls SetFall; Fall then runs until its 1-unit drop lands
                // and calls AddShake, restarting the shake.
                if (shakeTimer < shakeMaxTime)
                {
                    Shake();
                }
                else
                {
                    if (fallTime < sourceFallTime)
                    {
                        Fall();
                    }
                }

                if (gameObject.transform.position.y <= minY)
                {
                    DestroyDestructible();
                }
                break;
        }
    }

    /// <summary>
    /// Offsets the building from sourcePosition along its right and up axes by Perlin noise that
    /// fades linearly to zero over shakeMaxTime; a third of the way in, amplitude is 2/3, so each
    /// offset stays within about ±0.67.
    /// </summary>
    private void Shake()
    {
        float shakeX;
        float shakeZ;

        Vector3 shake = new Vector3();

        shakeTimer += deltaTime;

        // Clamping to 1 lets the exact time == 1 test below fire on the last frame.
        float time = Mathf.Min(1.0f, (shakeTimer / shakeMaxTime));
        float timeAmplitude = (1.0f - time);

        float speed2 = speed * time;

        float x = shakeStart.x + (speed2);
        float z = shakeStart.z + (speed2);

        // PerlinNoise gives about 0 to 1; times 2 minus 1 centres it on zero, and x and z read
        // along separate noise axes so the offsets differ.
        shakeX = Mathf.PerlinNoise(x, 0.0f) * 2.0f - 1.0f;
        shakeZ = Mathf.PerlinNoise(0.0f, z) * 2.0f - 1.0f;

        shakeX *= shakeOffset.x * timeAmplitude;
        shakeZ *= shakeOffset.z * timeAmplitude;

        shake += gameObject.transform.right * shakeX;
        shake += gameObject.transform.up * shakeZ;

        gameObject.transform.position = sourcePosition + shake;

        // Outside DESTROY the shake ends the reaction; during destruction it hands over to the
        // next drop.
        if (time == 1.0f)
        {
            if (state != State.DESTROY)
            {
                state = State.ACTIVE;
                return;
            }

            SetFall();
        }
    }

    /// <summary>
    /// Restarts the shake with a new noise origin and full amplitude; during destruction it turns
    /// the emitter back on, and SetFall turns it off when this shake ends.
    /// </summary>
    private void AddShake()
    {
        shakeTimer = 0.0f;
        shakeOffset = Vector3.one * 1.0f;
        shakeStart = new Vector3(UnityEngine.Random.Range(-1000.0f, 1000.0f), UnityEngine.Random.Range(-1000.0f, 1000.0f), 0.0f);
        if (state != State.DESTROY)
        {
            state = State.SHAKE;
        }
        else 
        {
            destructionEmitter.SetEmissionInChildren(true);
        }
        Scripts.audioManager.PlaySFX3D("Effects/AttackHit2", gameObject, "DestructibleBuildingShake");
        // Int Random.Range excludes the upper bound and the loop starts at 1, so aAmount - 1
        // civilians spawn: with 10 inside that is 0 to 3 per shake.
        int aAmount = UnityEngine.Random.Range(1, Mathf.Min(5, destructibleData.civilians));

        aAmount = Mathf.Min(aAmount, destructibleData.civilians);
        for (int i = 1; i < aAmount; ++i)
        {
            destructibleData.civilians--;
            CivilianManager.SpawnCivilianFromBuilding(sourcePosition.Flatten(refY), bounds, true);
        }
    }

    private void SetFall()
    {
        fallTime = 0.0f;
        shakeMaxTime = 0.2f;
        destructionEmitter.SetEmissionInChildren(false);
        state = State.DESTROY;
    }

    /// <summary>
    /// Eases the building down exactly one unit over sourceFallTime with sin(progress * pi / 2),
    /// which rises fast then flattens: halfway through it is already down about 0.71 units.
    /// </summary>
    private void Fall()
    {
        fallTime = Mathf.Min(sourceFallTime, fallTime + deltaTime);
        float aValue = fallTime / sourceFallTime;
        aValue = Mathf.Sin(aValue * 3.14159265f / 2.0f); // =) ease out

        float aHeight = 0.0f;
        aHeight = Mathf.Lerp(aHeight, 1.0f, aValue);

        Vector3 pos = sourcePosition - new Vector3(0.0f, aHeight, 0.0f);

        gameObject.transform.position = pos;

        if (aValue == 1.0f)
        {
            // The landed height becomes the new rest position so the next shake and drop start
            // from it.
            sourcePosition.y = pos.y;
            AddShake();
        }
    }

    private void UpdateList()
    {
        System.Collections.Generic.List<Vector3> aVertices = new System.Collections.Generic.List<Vector3>();

        foreach (Vector3 v in vertices)
        {
            if (gameObject.transform.TransformPoint(v).y > refY)
            {
                aVertices.Add(v);
            }
        }

        vertices = new System.Collections.Generic.List<Vector3>(aVertices);
    }

    public override void Damage(ProjectileData aProjectileData)
    {
        Damage(aProjectileData, false);
    }

    /// <summary>
    /// Applies a hit unless DESTROY is under way, records the attacker for scoring and flashes the
    /// hit materials; the next Update acts on the state set here.
    /// </summary>
    public override void Damage(ProjectileData aProjectileData, bool aState)
    {
        if (state == State.DESTROY) 
        {
            return;
        }

        float aDamage = aProjectileData.damage;

        DamageChildren(aProjectileData);

        lastDamagedBy = aProjectileData.owner;

        // Damage is capped at remaining health so the mission tally gets the health actually lost:
        // with 30 left, a 50 hit reports 30.
        if (aDamage >= destructibleData.health)
        {
            aDamage = destructibleData.health;
        }
        destructibleData.health = Mathf.Max(0.0f, destructibleData.health - aDamage);
        MissionManager.UpdateBuildingsHealth(aDamage, name);

        meshRenderer.sharedMaterials = hit;
        hitMaterialsOn = true;
        // The flash lasts about hitFrames frames at the current frame time.
        hitDuration = Time.deltaTime * hitFrames;

        if (MissionManager.missionDone)
        {
            state = State.HIT_DESTROY;
            return;
        }

        if (destructibleData.health > 0.0f)
        {
            // Hits of 5 or less lower health but trigger no shake.
            if (aDamage > 5.0f)
            {
                state = State.HIT_SHAKE;
            }

            return;
        }

        state = State.HIT_DESTROY;
    }

    /// <summary>
    /// Stops emission and lets the emitter linger 1 s, unregisters the building from both manager
    /// lists, updates medals in monster missions, then destroys the building.
    /// </summary>
    public override void DestroyDestructible()
    {
        var aEmission = destructionEmitter.GetComponent<ParticleSystem>().emission;
        aEmission.enabled = false;

        Destroy(destructionEmitter, 1.0f);

        DestructibleManager.buildings.Remove(this);
        DestructibleManager.destructibles.Remove(gameObject);

        if (MissionManager.missionData.type == MissionData.Types.Monster)
        {
            Scripts.interfaceScript.UpdateMedals("MonsterBuilding");
        }

        Destroy(gameObject);
    }
}
