/*
 * Simulates a boat engine from its live speed: each frame it picks a gear, derives an rpm for the
 * driving loop's pitch, and crossfades between idle and driving loops by speed. Initialize must
 * run before the first Update, since Update reads the data and both sounds it sets.
 */
using UnityEngine;

public class BoatSailSound : MonoBehaviour
{
    [HideInInspector]
    private BoatSailData boatSailData;
    private UnitInputController controller;
     
    public SFX3DData idleSound;
    public SFX3DData drivingSound;

    private float gearSwitch;
    private float rpm;

    private float currentVolume = 1;

    public float maxPitch = 5f;
    public float pitchMultiplier = 1.6f;
    public int gears = 3;

    private int currentGear = 1;

    public void Initialize(string aSoundTag, BoatSailData aBoatSailData, UnitInputController aController)
    {
        boatSailData = aBoatSailData;
        controller = aController;
        
        idleSound = Scripts.audioManager.PlaySFX3D("Vehicles/" + aSoundTag + "Loop", gameObject, aSoundTag);
        drivingSound = Scripts.audioManager.PlaySFX3D("Vehicles/" + aSoundTag + "Loop", gameObject, aSoundTag);
    }
    
    private void Update()
    {
        if (Data.pause) return;

        // With 3 gears, gear 1 tops out at a third of max speed; shifting up also needs forward
        // input.
        gearSwitch = (float) currentGear / gears;

        if (boatSailData.currentSpeedPerc > gearSwitch)
        {
            if(controller.verMoveAxis > 0)
            {
                if (currentGear < gears) currentGear++;
            }
        }
        else if (boatSailData.currentSpeedPerc < (currentGear - 1) * 20 / 100f) // Changes Down As Soon As The Required Amount Is Lower Than Previous Gear Arrival Multiply By 20%
        {
            if (currentGear > 1) currentGear--;
        }

        // rpm climbs within each gear, e.g. speed 0.5 in gear 2 of 3 gives 0.5 / 0.667 × 1.2 =
        // 0.9.
        rpm = Mathf.Abs(boatSailData.currentSpeedPerc / gearSwitch) * 1.2f;

        if (controller.verMoveAxis > 0)
        {
            // Lerp from the target with factor 0.01 lands 99% of the way to it, so volume follows
            // input almost at once.
            currentVolume = Mathf.Lerp(1, currentVolume, 0.01f);
        }
        else
        {
            currentVolume = Mathf.Lerp(0.5f, currentVolume, 0.01f);
        }

        drivingSound.audioSource.pitch = Mathf.Min(maxPitch, rpm * pitchMultiplier);

        var dumbShit = Mathf.Abs(boatSailData.currentSpeed) * 4f;
        // Driving volume reaches its 0.7 peak at speed 2.5, and the idle loop fades out completely
        // at speed 10.
        drivingSound.audioSource.volume = currentVolume * Mathf.Min(1, dumbShit / 10f) * 0.7f;
        idleSound.audioSource.volume = 1f - Mathf.Min(1, dumbShit / 40f);
    }

    public void Destroy()
    {
        idleSound.Destroy();
        drivingSound.Destroy();

        Destroy(this);
    }
}
