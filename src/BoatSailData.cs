/*
 * Holds a boat's sailing tuning from BoatSailSettings plus the live speed that Boat writes each
 * frame and BoatSailSound reads for pitch and volume.
 */
using UnityEngine;

[System.Serializable]
public class BoatSailData
{
    public float maxSpeed;
    public float maxSpeedInverse;
    public float accelerationGain;
    public float decelerationGain;
    public float turnGain;
    public float drag;

    public float strength = 80f;
    public float grip;
    public float damping;
    public float hoverOffset = 0.08f;

    public float currentSpeed;
    public float currentSpeedPerc;

    public string soundSet;
    public BoatSailSound sound;
}
