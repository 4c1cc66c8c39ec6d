using UnityEngine;

/// <summary>
/// Controller vibration for one event. Index 0 of each array is the motor level (0 to 1) and index
/// 1 the duration in seconds. Both arrays start at zero, so an unknown event does not vibrate.
/// </summary>
[System.Serializable]
public class RumbleData
{
	public string type = "None";
	public float[] rumbleLeft = new float[2];
	public float[] rumbleRight = new float[2];
	
	/// <summary>
	/// Scales both motor levels, e.g. by distance to an explosion. Durations stay as they are.
	/// </summary>
	public void Scale(float aFactor)
	{
		rumbleLeft[0] *= aFactor;
		rumbleRight[0] *= aFactor;
	}
}
