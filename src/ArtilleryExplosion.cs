/*
 * Plays an artillery shell impact. On start it spawns a dust burst, four dust trails, area damage,
 * a camera shake, a light flash and an explosion sound. Then, on each unpaused frame, it lifts the
 * object from its start point toward a random height and pushes the trails outward along their own
 * forward axes. The rise eases out with a sine curve over timeToHeight seconds, and when it ends
 * only this component is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using Rewired;

public class ArtilleryExplosion : MonoBehaviour
{

    public float maxHeight;
    private float timer;
    public float timeToHeight = 0.35f;
    public float trailDistance = 35f;
    private string areaDamageType = "Artillery";

    private Vector3 sourcePosition;
    public GameObject dustBurst;
    private Dictionary<GameObject, Vector3> trails;

    [HideInInspector]
    public LevelAttackData levelAttackData;

    private void Start()
    {

        // Integer Random.Range excludes its upper bound, so maxHeight is a whole number from 21 to
        // 34.
        maxHeight = 21 + UnityEngine.Random.Range(0, 14);
        sourcePosition = gameObject.transform.position;

        dustBurst = EffectManager.AddEffect("Effects/Special/ArtilleryDustBurst_PS", gameObject.transform.position.AddY(0.5f));

        trails = new Dictionary<GameObject, Vector3>();

        GameObject trail;
        float sourceTrailRotation = UnityEngine.Random.Range(0, 360);
        float trailsSpacing = 120f;
        // Trails are spaced 120 degrees apart, so the fourth (i = 3, 360 degrees) points the same
        // way as the first.
        for (int i = 0; i < 4; i++)
        {
            trail = EffectManager.AddEffect("Effects/Special/ArtilleryDustTrail_PS", gameObject.transform.position);
            trail.transform.Rotate(-35f, sourceTrailRotation + trailsSpacing * i, 0);
            // Each trail's spawn position is kept so Update can offset from it each frame instead
            // of adding up movement.
            trails[trail] = trail.transform.position;
        }

        // Keys containing "Lite" select the "ArtilleryLite" damage type.
        areaDamageType = levelAttackData.key.Contains("Lite") ? areaDamageType + "Lite" : areaDamageType;
        AreaDamage a = AreaDamageManager.AddAreaDamage(areaDamageType, dustBurst.transform.position, gameObject, dustBurst);
        a.areaDamageData.delay = 0f;

        CameraManager.AddShake(gameObject.transform.position, 250f, 2.5f);

        LightFlash lf = LightManager.AddLightFlash("Artillery", sourcePosition);
        lf.transform.ResetToParent(gameObject);
        lf.transform.Translate(0f, 6f, 0f);

        // The integer range 1 to 5 picks one of Explosion1 to Explosion4.
        Scripts.audioManager.PlaySFX3D("Effects/Explosion" + UnityEngine.Random.Range(1, 5), gameObject, "ExplosionArtillery");

    }

    private void Update()
    {

        if (Data.pause)
        {
            return;
        }

        // Clamping the timer at timeToHeight holds perc at its final value.
        timer = Mathf.Min(timeToHeight, timer + Time.deltaTime);
        float perc = timer / timeToHeight;
        // Sine ease-out: at half time (0.175 s), perc = sin(pi/4) ≈ 0.707, so the object is about
        // 71% of maxHeight up.
        perc = Mathf.Sin(perc * Mathf.PI * 0.5f);

        gameObject.transform.position = sourcePosition + new Vector3(0, maxHeight * perc, 0f);

        foreach (KeyValuePair<GameObject, Vector3> trail in trails)
        {
            trail.Key.transform.position = trail.Value + trail.Key.transform.forward * (trailDistance * perc);
        }

        if (perc == 1f)
        {
            DestroyArtilleryExplosion();
        }

    }

    private void DestroyArtilleryExplosion()
    {

        // Destroy(this) removes only this component, so the GameObject and the spawned effects
        // stay in the scene.
        Destroy(this);

    }

}
