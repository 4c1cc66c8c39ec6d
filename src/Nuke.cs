/*
 * Animates a nuclear blast using four child particle systems. When delayUntilExplosion runs out it
 * fires once: it moves the blast child under the area damage holder, adds area damage, a light
 * flash and a sound, and shakes the camera. The object then rises toward maxHeight while the cloud
 * slows, darkens and widens and the column narrows. After timer passes totalDuration, particle
 * systems stop looping, and the object destroys itself once none of them is alive or has
 * particles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using Rewired;

public class Nuke : MonoBehaviour
{

    private ParticleSystem column, cloud;

    private ParticleSystem blast;

    private GameObject blastObject;

    private Renderer blastRenderer;

    private ParticleSystem foot;

    [Header("Vars")]
    [ReadOnly]
    public float timer;

    public float delayUntilExplosion = 0.5f;

    public float totalDuration = 10f;

    public float maxHeight = 120f;

    private float startY;

    private float endY;

    public float upwardSpeed = 30f;

    [ReadOnly]
    public float heightPerc = 1f;

    private float colorToBlack = 1f;

    public float lightDelay = 5f;

    [ReadOnly]
    public bool resize;

    [ReadOnly]
    public bool scaleDone;

    [Header("Light control")]
    private Light directionalLight;

    public float startIntensity;

    public float intDifference;

    private float sourceLightDelay;

    public Vector3 targetPosition;
    private Color blackColor;

    private bool areaDamageCalled;

    [Header("Damage")]
    public float damageTime = 1.5f;

    public float damage = 1500f;

    public List<GameObject> damagedObjects = new List<GameObject>();

    private string areaDamageType = "Nuke";

    [HideInInspector]
    public LevelAttackData levelAttackData;

    private void Start()
    {

        // Child order matters: index 0 is the cloud, 1 the column, 2 the blast and 3 the foot.
        cloud = transform.GetChild(0).GetComponent<ParticleSystem>();
        column = transform.GetChild(1).GetComponent<ParticleSystem>();
        blastObject = transform.GetChild(2).gameObject;
        blast = blastObject.GetComponent<ParticleSystem>();
        blastRenderer = blast.GetComponent<Renderer>();
        foot = transform.GetChild(3).GetComponent<ParticleSystem>();

        ParticleSystem.EmissionModule em = cloud.emission;
        em.enabled = true;
        em = column.emission;
        em.enabled = true;
        em = foot.emission;
        em.enabled = true;

        startY = transform.position.y;
        // endY is the top of the rise, used to compute heightPerc.
        endY = startY + maxHeight;

        sourceLightDelay = lightDelay;

        // This is the colour the cloud's start colour is blended toward near the top.
        blackColor = ColorExtensions.RGB(default(Color), 15, 13, 9);

        directionalLight = GameObject.Find("SunLight").GetComponent<Light>();

        startIntensity = AmbientManager.ambientLightIntensity;
        intDifference = 8f - startIntensity;

        areaDamageType = levelAttackData.key.Contains("Lite") ? areaDamageType + "Lite" : areaDamageType;

    }

    private void Update()
    {

        if (Data.pause)
        {
            return;
        }

        float delta = Time.deltaTime;

        delayUntilExplosion -= delta;

        timer += delta;

        float lightPerc;

        if (delayUntilExplosion < 0)
        {
            if (!areaDamageCalled)
            {

                // Moving the blast under another parent stops it being a child of this object. The
                // rise then does not carry it, and the final child scan and Destroy no longer
                // include it.
                blastObject.transform.parent = AreaDamageManager.areaDamageHolder.transform;

                AreaDamage a = AreaDamageManager.AddAreaDamage(areaDamageType, blastObject.transform.position, gameObject, blastObject);
                a.areaDamageData.delay = 0f;

                // The flag makes damage, flash and sound fire only on the first frame after the
                // delay.
                areaDamageCalled = true;

                LightFlash lf = LightManager.AddLightFlash("Nuke", gameObject.transform.position);
                lf.transform.ResetToParent(gameObject);
                lf.transform.localScale = Vector3.one;
                // The flash offset scales with this object's x scale.
                lf.transform.Translate(0f, 7f * transform.localScale.x, 0f);

                Scripts.audioManager.PlaySFX3D("Effects/Nuke", gameObject, "Nuke");

            }

            // Speed is scaled by heightPerc = 1 - y / endY. With startY 0 and endY 120, at y = 60
            // the speed is 30 × 0.5 = 15 units per second, slowing as it nears the top.
            gameObject.transform.position += (Vector3.up * upwardSpeed) * (heightPerc) * delta;

            heightPerc = 1 - (transform.position.y / endY);

            ParticleSystem.MainModule mm = cloud.main;
            // Cloud start speed decays by 10% every frame after the explosion.
            mm.startSpeedMultiplier *= 0.9f;

            // heightPerc ≤ 0.2 means y has reached at least 80% of endY (96 of 120 in the example
            // above).
            if (heightPerc <= 0.2f)
            {

                mm.startLifetimeMultiplier *= 1.01f;

                if (mm.startLifetimeMultiplier > 3f)
                {
                    mm.startLifetimeMultiplier = 3f;
                    ParticleSystem.EmissionModule em = cloud.emission;
                    em.rateOverTimeMultiplier *= 0.995f;
                }

                // The blend factor is 1 - 0.85^n: 0.15 after one frame, about 0.56 after five.
                colorToBlack *= 0.85f;
                mm.startColor = Color.Lerp(Color.white, blackColor, Mathf.Min(1, 1f - colorToBlack));

                mm.gravityModifierMultiplier *= 0.95f;
                // Gravity eases down 5% per frame and is floored at 0.2.
                if (mm.gravityModifierMultiplier <= 0.2f)
                {
                    mm.gravityModifierMultiplier = 0.2f;
                }

            }

            lightDelay -= delta;
            lightPerc = 1f - (lightDelay / sourceLightDelay);
        }
        else
        {
            lightPerc = 1f - (delayUntilExplosion / 0.5f);
        }

        ParticleSystem.ShapeModule sm = cloud.shape;

        // On the first frame after the delay, the cloud radius resets to 3 and a strong shake
        // starts.
        if (delayUntilExplosion < 0f && !resize)
        {
            resize = true;
            sm.radius = 3f;

            CameraManager.AddShake(gameObject.transform.position, 500f, 5f);
        }

        if (resize)
        {

            if (!scaleDone)
            {
                // The radius grows 10% per frame up to 10, taking 13 frames from 3 (3 × 1.1^13 ≈
                // 10.4 is clamped), then creeps up by 0.01 per frame.
                sm.radius *= 1.1f;
                sm.radius = Mathf.Min(10, sm.radius);
                if (sm.radius == 10)
                {
                    scaleDone = true;
                }
            }
            else
            {
                sm.radius += 0.01f;
            }

            ParticleSystem.EmissionModule em = column.emission;

            ParticleSystem.EmissionModule cem = cloud.emission;

            // Column emission turns off once the object is in the top 20% of its rise.
            if (heightPerc <= 0.2f)
            {
                em.enabled = false;
            }
            else
            {
                em.enabled = true;
            }
        }

        sm = column.shape;
        if (delayUntilExplosion < 0f)
        {
            // After the explosion the column radius shrinks 2.5% per frame and is floored at 0.5.
            sm.radius *= 0.975f;
        }
        sm.radius = Mathf.Max(0.5f, sm.radius);

        // Passing true includes inactive children in the scan.
        ParticleSystem[] particlesSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        ParticleSystem.MainModule par;
        foreach (ParticleSystem ps in particlesSystems)
        {

            par = ps.main;
            // Past totalDuration, looping is turned off so the systems can run out.
            if (timer > totalDuration)
            {
                if (par.loop == true)
                {
                    par.loop = false;
                }
            }

            // While a system is still alive, Update returns here, so the Destroy below is reached
            // only on a frame when no system is alive or has particles.
            if (ps.IsAlive() || ps.particleCount > 0)
            {
                return;
            }

        }

        Destroy(gameObject);

        return;

    }

}
