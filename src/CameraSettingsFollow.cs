using UnityEngine;

/// <summary>
/// Follow settings of a CameraScript, filled from the "follow" part of a "Cameras" entry. The
/// live values (fov and offsets) are read every frame, and callers ease them towards the source*
/// values, which keep what the setting gave.
/// targetOffset moves the pivot from the target, turned with the camera's yaw. positionOffset
/// places the camera from the pivot in the pivot's space, with positive z behind it. The camera
/// looks at the pivot plus lookAtOffset.
/// </summary>
[System.Serializable]
public class CameraSettingsFollow
{
	public float fov = 60f;
	public float sourceFov = 60f;
	
	public Vector3 targetOffset = Vector3.zero;
	public Vector3 sourceTargetOffset = Vector3.zero;
	public Vector3 positionOffset = new Vector3(0f, 0f, 10f);
	public Vector3 sourcePositionOffset = new Vector3(0f, 0f, 10f);
	public Vector3 lookAtOffset = Vector3.zero;
	public Vector3 sourceLookAtOffset = Vector3.zero;
	
	// Per axis share of the way the camera moves to its ideal position per second.
	public Vector3 lerpMultiplier = Vector3.one * 15f;
	
	// The pivot, turned by the mouse angles, and the ideal camera position. Both are free-standing
	// helpers, not parented to the target.
	[HideInInspector] public GameObject cameraTarget;
	[HideInInspector] public GameObject cameraPosition;
	// From the ideal camera position to the look-at point, normalised.
	[HideInInspector] public Vector3 cameraDirectionFromHelpers = Vector3.forward;
}
