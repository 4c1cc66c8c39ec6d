/*
 * Maps a named event to a pair of controller rumble settings, and pushes a distance-scaled rumble
 * to every character near an explosion. GetData builds a fresh RumbleData for each call, so a
 * caller can scale it without touching the table. Explosion calls GetData once per character,
 * fades the settings linearly with distance, and hands them to that character's controller.
 */
using UnityEngine;

public static class Rumble
{
    /// <summary>
    /// The switch matches the name exactly and is case-sensitive. A name with no case, including
    /// null, returns a RumbleData that keeps only its type, with the arrays left as the RumbleData
    /// constructor set them. Each case builds a new two-entry array for each side, so callers can
    /// change the arrays they get back. Across the table, the first entries run from 0.09 to 1.0.
    /// The second entries run from 0.1 up to 10 (DeathRay).
    /// </summary>
    public static RumbleData GetData(string aType)
    {
        RumbleData data = new RumbleData();
        data.type = aType;

        switch (aType)
        {
            // These are the turret entries. MissileTurret holds the same numbers as
            // MammothTankSecondary, but the two are separate literals, so editing one leaves the
            // other unchanged.
            case "GunTurret":
                data.rumbleLeft = new float[2] { 0.8f, 0.1f };
                data.rumbleRight = new float[2] { 0.3f, 0.15f };
                break;
            case "LaserTurret":
                data.rumbleLeft = new float[2] { 0.35f, 0.1f };
                data.rumbleRight = new float[2] { 0.25f, 0.15f };
                break;
            case "MissileTurret":
                data.rumbleLeft = new float[2] { 0.9f, 0.15f };
                data.rumbleRight = new float[2] { 0.5f, 0.25f };
                break;
            case "TeslaCoil":
                data.rumbleLeft = new float[2] { 0.7f, 0.2f };
                data.rumbleRight = new float[2] { 0.3f, 0.5f };
                break;

            // Tank holds the same numbers as ManRocketLauncher and Hit. Of all the first entries,
            // only HeavyTank and the non-vehicle events use the full 1.0.
            case "Tank":
                data.rumbleLeft = new float[2] { 0.9f, 0.2f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;
            case "HeavyTank":
                data.rumbleLeft = new float[2] { 1f, 0.2f };
                data.rumbleRight = new float[2] { 0.3f, 0.2f };
                break;
            case "MammothTank":
                data.rumbleLeft = new float[2] { 0.4f, 0.15f };
                data.rumbleRight = new float[2] { 0.25f, 0.35f };
                break;
            case "MammothTankSecondary":
                data.rumbleLeft = new float[2] { 0.9f, 0.15f };
                data.rumbleRight = new float[2] { 0.5f, 0.25f };
                break;

            // HeavyBoat, HeavyHelicopter and ManHeavyGun share one set of values.
            // HeavyBoatSecondary and HeavyHelicopterSecondary share another. Tune each case on its
            // own.
            case "Boat":
                data.rumbleLeft = new float[2] { 0.25f, 0.1f };
                data.rumbleRight = new float[2] { 0.25f, 0.15f };
                break;
            case "HeavyBoat":
                data.rumbleLeft = new float[2] { 0.5f, 0.1f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;
            case "HeavyBoatSecondary":
                data.rumbleLeft = new float[2] { 0.7f, 0.15f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;

            // Helicopter, JetFighter and ManMinigun all use the same low values, { 0.12, 0.1 } and
            // { 0.2, 0.1 }.
            case "Helicopter":
                data.rumbleLeft = new float[2] { 0.12f, 0.1f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;
            case "HeavyHelicopter":
                data.rumbleLeft = new float[2] { 0.5f, 0.1f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;
            case "HeavyHelicopterSecondary":
                data.rumbleLeft = new float[2] { 0.7f, 0.15f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;

            case "JetFighter":
                data.rumbleLeft = new float[2] { 0.12f, 0.1f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;
            case "JetFighterSecondary":
                data.rumbleLeft = new float[2] { 0.55f, 0.12f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;

            case "Zeppelin":
                data.rumbleLeft = new float[2] { 0.75f, 0.15f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;

            // These are the hand-weapon entries. ManShotgun and ManLightningGun have the same left
            // side and differ only in the second entry on the right.
            case "ManGun":
                data.rumbleLeft = new float[2] { 0.11f, 0.19f };
                data.rumbleRight = new float[2] { 0.15f, 0.1f };
                break;
            case "ManHeavyGun":
                data.rumbleLeft = new float[2] { 0.5f, 0.1f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;
            case "ManShotgun":
                data.rumbleLeft = new float[2] { 0.7f, 0.2f };
                data.rumbleRight = new float[2] { 0.3f, 0.15f };
                break;
            case "ManLaser":
                data.rumbleLeft = new float[2] { 0.35f, 0.15f };
                data.rumbleRight = new float[2] { 0.25f, 0.15f };
                break;
            case "ManRocketLauncher":
                data.rumbleLeft = new float[2] { 0.9f, 0.2f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;
            case "ManLightningGun":
                data.rumbleLeft = new float[2] { 0.7f, 0.2f };
                data.rumbleRight = new float[2] { 0.3f, 0.3f };
                break;
            case "ManMinigun":
                data.rumbleLeft = new float[2] { 0.12f, 0.1f };
                data.rumbleRight = new float[2] { 0.2f, 0.1f };
                break;


            // These are the non-vehicle events. Roar, ChargeBurst, Fart, DeathRay, PreMinion and
            // Minion carry second entries of 1 or more, well above the turret and vehicle cases.
            // Burst matches SpinAttack, and StompBoth matches SlamAttack.
            case "Land":
                data.rumbleLeft = new float[2] { 1.0f, 0.5f };
                data.rumbleRight = new float[2] { 0.8f, 0.6f };
                break;
            case "Roar":
                data.rumbleLeft = new float[2] { 0.8f, 1.8f };
                data.rumbleRight = new float[2] { 1f, 2f };
                break;
            case "FootStep":
                data.rumbleLeft = new float[2] { 0.55f, 0.18f };
                data.rumbleRight = new float[2] { 0.25f, 0.15f };
                break;
            case "Stomp":
                data.rumbleLeft = new float[2] { 0.9f, 0.4f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;
            case "StompBoth":
                data.rumbleLeft = new float[2] { 1.0f, 0.7f };
                data.rumbleRight = new float[2] { 0.8f, 0.55f };
                break;
            case "Punch":
                data.rumbleLeft = new float[2] { 0.15f, 0.15f };
                data.rumbleRight = new float[2] { 0.25f, 0.15f };
                break;
            case "PunchHit":
                data.rumbleLeft = new float[2] { 1.0f, 0.2f };
                data.rumbleRight = new float[2] { 0.4f, 0.25f };
                break;
            case "Hit":
                data.rumbleLeft = new float[2] { 0.9f, 0.2f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;
            case "Projectile":
                data.rumbleLeft = new float[2] { 0.7f, 0.25f };
                data.rumbleRight = new float[2] { 0.4f, 0.15f };
                break;
            case "ChargeBurst":
                data.rumbleLeft = new float[2] { 0.09f, 2.5f };
                data.rumbleRight = new float[2] { 0.25f, 2.5f };
                break;
            case "Burst":
                data.rumbleLeft = new float[2] { 1.0f, 0.35f };
                data.rumbleRight = new float[2] { 0.5f, 0.45f };
                break;
            case "SpinAttack":
                data.rumbleLeft = new float[2] { 1.0f, 0.35f };
                data.rumbleRight = new float[2] { 0.5f, 0.45f };
                break;
            case "SlamAttack":
                data.rumbleLeft = new float[2] { 1.0f, 0.7f };
                data.rumbleRight = new float[2] { 0.8f, 0.55f };
                break;
            case "Fart":
                data.rumbleLeft = new float[2] { 0.5f, 0.15f };
                data.rumbleRight = new float[2] { 0.5f, 1.75f };
                break;
            case "Dash":
                data.rumbleLeft = new float[2] { 0.5f, 0.15f };
                data.rumbleRight = new float[2] { 0.5f, 0.35f };
                break;
            case "DeathRay":
                data.rumbleLeft = new float[2] { 0.15f, 10f };
                data.rumbleRight = new float[2] { 0.35f, 10f };
                break;
            case "PreMinion":
                data.rumbleLeft = new float[2] { 0.1f, 0.15f };
                data.rumbleRight = new float[2] { 0.35f, 1f };
                break;
            case "Minion":
                data.rumbleLeft = new float[2] { 0.5f, 0.2f };
                data.rumbleRight = new float[2] { 0.35f, 1f };
                break;

            // Both sides rise with size: the left first entry goes 0.7, 0.9, 1.0, and the second
            // entries go 0.2, 0.4, 0.8. ExplosionLarge is the only one with equal left and right
            // values.
            case "ExplosionSmall":
                data.rumbleLeft = new float[2] { 0.7f, 0.2f };
                data.rumbleRight = new float[2] { 0.3f, 0.2f };
                break;
            case "ExplosionMedium":
                data.rumbleLeft = new float[2] { 0.9f, 0.4f };
                data.rumbleRight = new float[2] { 0.5f, 0.4f };
                break;
            case "ExplosionLarge":
                data.rumbleLeft = new float[2] { 1.0f, 0.8f };
                data.rumbleRight = new float[2] { 1.0f, 0.8f };
                break;
        }
        return data;
    }

    /// <summary>
    /// Loops over CharacterManager.characters. Men are measured from the man's transform and every
    /// other type from the monster's. Only characters strictly inside aRange get a rumble, and the
    /// rumble always starts from the ExplosionMedium settings whatever the range. anOriginalShake
    /// is not read here.
    /// </summary>
    public static void Explosion(Vector3 aPosition, float aRange, float anOriginalShake)
    {
        RumbleData data;
        float distance;
        float intensity;

        foreach (CharacterData characterData in CharacterManager.characters)
        {
            // Each character's rumble is scaled from the unscaled settings.
            data = GetData("ExplosionMedium");
            if (characterData.type == CharacterData.TYPES.Man)
            {
                distance = Vector3.Distance(characterData.man.transform.position, aPosition);
                if (distance < aRange)
                {
                    // Intensity falls off linearly from 1 at the centre to 0 at the edge. For
                    // example, distance 10 with range 40 gives 1 - 10/40 = 0.75, so
                    // ExplosionMedium is scaled by 0.75 before it is sent.
                    intensity = Mathf.Max(0f, 1f - distance / aRange);
                    if (intensity == 0) return;

                    data.Scale(intensity);
                    characterData.man.controller.Rumble(data);
                }
            }
            else
            {
                // Any character whose type is not Man takes this branch, so it needs a monster
                // reference with a transform and a controller.
                distance = Vector3.Distance(characterData.monster.transform.position, aPosition);
                if (distance < aRange)
                {
                    intensity = Mathf.Max(0f, 1f - distance / aRange);
                    if (intensity == 0) return;

                    data.Scale(intensity);
                    characterData.monster.controller.Rumble(data);
                }
            }

        }
    }
}
