using UnityEngine;

/// <summary>
/// A player camera. Follow: the pivot (follow.cameraTarget) sits at the target plus targetOffset
/// and is turned by the mouse angles; the camera eases to positionOffset behind the pivot and looks
/// at the pivot plus lookAtOffset. LookAt: the camera stays at lookAt.sourcePosition and aims at
/// the target, leaving the field of view to its caller. Free: a fly camera for test mode.
/// CameraManager fills the settings from the "Cameras" table; callers change them every frame.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraScript : MonoBehaviour
{
	public CameraSettingsFollow follow = new CameraSettingsFollow();
	public CameraSettingsLookAt lookAt = new CameraSettingsLookAt();
	public CameraSettingsMouse mouseSettings = new CameraSettingsMouse();
	public CameraSettingsData cameraData = new CameraSettingsData();
	
	// The object followed, and the object the setting was given (its facing turns the camera
	// when there is no mouse look). They differ when the setting's targetName picked a child.
	internal GameObject target;
	internal GameObject targetRoot;
	internal GameObject skyBoxCamera;
	// Depth of field focus, eased towards the distance CameraManager.SetFocusDistance gives.
	internal float focusDistance = 1000f;
	// The retro effect this camera draws with; CameraManager sets it from the graphics settings.
	internal GraphicsSettings.RetroModes retroMode;
	
	private Camera attachedCamera;
	// The camera position before the shake is added.
	private Vector3 followPosition;
	// False until the camera was placed once, so the first frame does not sweep across the city.
	private bool placed = false;
	// The rotation this script last gave the pivot. A different one was set by a caller.
	private Quaternion pivotRotation = Quaternion.identity;
	
	private Vector3 shake;
	private float shakeDuration;
	private float shakeTimer;
	
	private float focusTarget = 1000f;
	private float focusSpeed;
	
	private bool nearClipOverridden = false;
	private float sourceNearClip;
	
	private Vector3 lastMousePosition;
	
	void Awake()
	{
		attachedCamera = GetComponent<Camera>();
		followPosition = transform.position;
		
		follow.cameraTarget = new GameObject(gameObject.name + "Target");
		follow.cameraTarget.transform.parent = transform.parent;
		follow.cameraPosition = new GameObject(gameObject.name + "Position");
		follow.cameraPosition.transform.parent = transform.parent;
	}
	
	void OnDestroy()
	{
		if(follow.cameraTarget != null) Destroy(follow.cameraTarget);
		if(follow.cameraPosition != null) Destroy(follow.cameraPosition);
		if(skyBoxCamera != null) Destroy(skyBoxCamera);
	}
	
	/// <summary>
	/// Runs after every Update, so it uses the values callers wrote this frame.
	/// </summary>
	void LateUpdate()
	{
		if(Data.pause) return;
		
		float deltaTime = Time.deltaTime;
		
		switch(cameraData.type)
		{
		case CameraSettingsData.Types.Follow:
			UpdateFollow(deltaTime);
			UpdateShake(deltaTime);
			break;
		case CameraSettingsData.Types.LookAt:
			UpdateLookAt();
			UpdateShake(deltaTime);
			break;
		case CameraSettingsData.Types.Free:
			UpdateFree();
			break;
		}
		
		UpdateNearClip();
		focusDistance = Mathf.Lerp(focusDistance, focusTarget, Mathf.Min(1f, focusSpeed * deltaTime));
	}
	
	/// <summary>
	/// Turns the pivot to the target's facing and places the camera without easing, e.g. after a
	/// spawn. A Man faces away from his root's forward (Man.ResetManOnSpawnLocation turns it half
	/// a turn from the spawn's), so his camera turns half a turn more.
	/// </summary>
	public void ResetNonParentedRotation()
	{
		placed = false;
		if(targetRoot == null) return;
		
		mouseSettings.x = FacingYaw();
		mouseSettings.y = Mathf.Clamp(NormalizeAngle(targetRoot.transform.eulerAngles.x), mouseSettings.minY, mouseSettings.maxY);
		
		pivotRotation = Quaternion.Euler(mouseSettings.y, mouseSettings.x, 0f);
		follow.cameraTarget.transform.rotation = pivotRotation;
	}
	
	/// <summary>
	/// Switches to the fly camera (test mode): WASD, Q and E move, Shift is faster, the left mouse
	/// button looks around. With aAtTarget the flight starts at the target.
	/// </summary>
	public void InitializeFree(bool aAtTarget)
	{
		cameraData.type = CameraSettingsData.Types.Free;
		cameraData.allowInput = true;
		if(aAtTarget && target != null) transform.position = target.transform.position;
		lastMousePosition = Input.mousePosition;
	}
	
	internal void AddShake(Vector3 anOffset, float aDuration)
	{
		// A shake weaker than what is left of the current one does not replace it.
		Vector3 current = shakeTimer > 0f ? shake * (shakeTimer / shakeDuration) : Vector3.zero;
		if(anOffset.sqrMagnitude < current.sqrMagnitude) return;
		
		shake = anOffset;
		shakeDuration = Mathf.Max(0.001f, aDuration);
		shakeTimer = shakeDuration;
	}
	
	internal void SetFocusDistance(float aDistance, float aSpeed)
	{
		focusTarget = aDistance;
		focusSpeed = aSpeed;
	}
	
	private void UpdateFollow(float aDeltaTime)
	{
		// Without a target (or once it is destroyed) the camera holds still.
		if(target == null) return;
		
		// A Man's camera is placed behind him where he stands now: at his first spawn he is put on
		// his spawn after his camera setting is given.
		if(!placed && targetRoot != null && targetRoot.GetComponent<Man>() != null) ResetNonParentedRotation();
		
		Transform pivot = follow.cameraTarget.transform;
		// A caller turned the pivot itself, e.g. to face forward in first person: its rotation
		// becomes the mouse angles.
		if(Quaternion.Angle(pivot.rotation, pivotRotation) > 0.01f)
		{
			mouseSettings.x = pivot.eulerAngles.y;
			mouseSettings.y = NormalizeAngle(pivot.eulerAngles.x);
		}
		
		if(cameraData.allowInput)
		{
			if(mouseSettings.mouseLookX) mouseSettings.x += mouseSettings.xInput * mouseSettings.mouseSensitivity.x;
			float pitch = mouseSettings.yInput * mouseSettings.mouseSensitivity.y;
			mouseSettings.y += mouseSettings.invertMouse ? pitch : -pitch;
		}
		// Without mouse look the yaw follows the target's facing.
		if(!mouseSettings.mouseLookX && targetRoot != null) mouseSettings.x = FacingYaw();
		mouseSettings.y = Mathf.Clamp(mouseSettings.y, mouseSettings.minY, mouseSettings.maxY);
		
		pivotRotation = Quaternion.Euler(mouseSettings.y, mouseSettings.x, 0f);
		pivot.position = target.transform.position + Quaternion.Euler(0f, mouseSettings.x, 0f) * follow.targetOffset;
		pivot.rotation = pivotRotation;
		
		// Positive z of the position offset is the distance behind the pivot.
		Vector3 idealPosition = pivot.position + pivotRotation * new Vector3(follow.positionOffset.x, follow.positionOffset.y, -follow.positionOffset.z);
		Vector3 lookAtPoint = pivot.position + pivotRotation * follow.lookAtOffset;
		follow.cameraPosition.transform.position = idealPosition;
		follow.cameraPosition.transform.rotation = pivotRotation;
		follow.cameraDirectionFromHelpers = GetDirection(idealPosition, lookAtPoint, pivotRotation);
		
		if(!placed)
		{
			followPosition = idealPosition;
			placed = true;
		}
		else
		{
			followPosition.x = Mathf.Lerp(followPosition.x, idealPosition.x, Mathf.Min(1f, follow.lerpMultiplier.x * aDeltaTime));
			followPosition.y = Mathf.Lerp(followPosition.y, idealPosition.y, Mathf.Min(1f, follow.lerpMultiplier.y * aDeltaTime));
			followPosition.z = Mathf.Lerp(followPosition.z, idealPosition.z, Mathf.Min(1f, follow.lerpMultiplier.z * aDeltaTime));
		}
		
		transform.position = followPosition;
		transform.rotation = Quaternion.LookRotation(GetDirection(followPosition, lookAtPoint, pivotRotation));
		attachedCamera.fieldOfView = follow.fov;
	}
	
	/// <summary>
	/// The field of view is left alone here; the caller of a look-at setting frames its target.
	/// </summary>
	private void UpdateLookAt()
	{
		followPosition = lookAt.sourcePosition;
		transform.position = followPosition;
		if(target != null)
		{
			Vector3 lookAtPoint = target.transform.position + follow.lookAtOffset;
			transform.rotation = Quaternion.LookRotation(GetDirection(followPosition, lookAtPoint, transform.rotation));
		}
		
		follow.cameraPosition.transform.position = transform.position;
		follow.cameraPosition.transform.rotation = transform.rotation;
		follow.cameraDirectionFromHelpers = transform.forward;
	}
	
	/// <summary>
	/// Uses unscaled time, so the fly camera keeps moving when test mode changes the time scale.
	/// </summary>
	private void UpdateFree()
	{
		Vector3 mousePosition = Input.mousePosition;
		if(Input.GetMouseButton(0))
		{
			Vector3 mouseDelta = mousePosition - lastMousePosition;
			Vector3 angles = transform.eulerAngles;
			float pitch = Mathf.Clamp(NormalizeAngle(angles.x) - mouseDelta.y * 0.2f, -89f, 89f);
			transform.rotation = Quaternion.Euler(pitch, angles.y + mouseDelta.x * 0.2f, 0f);
		}
		lastMousePosition = mousePosition;
		
		Vector3 move = Vector3.zero;
		if(Input.GetKey(KeyCode.W)) move += Vector3.forward;
		if(Input.GetKey(KeyCode.S)) move += Vector3.back;
		if(Input.GetKey(KeyCode.A)) move += Vector3.left;
		if(Input.GetKey(KeyCode.D)) move += Vector3.right;
		if(Input.GetKey(KeyCode.E)) move += Vector3.up;
		if(Input.GetKey(KeyCode.Q)) move += Vector3.down;
		float speed = Input.GetKey(KeyCode.LeftShift) ? 200f : 50f;
		transform.position += transform.rotation * move * speed * Time.unscaledDeltaTime;
		
		follow.cameraPosition.transform.position = transform.position;
		follow.cameraDirectionFromHelpers = transform.forward;
	}
	
	/// <summary>
	/// Adds a random offset in camera space that fades out linearly over the shake's duration.
	/// </summary>
	private void UpdateShake(float aDeltaTime)
	{
		if(shakeTimer <= 0f) return;
		
		shakeTimer -= aDeltaTime;
		float strength = Mathf.Max(0f, shakeTimer / shakeDuration);
		Vector3 offset = new Vector3(Random.Range(-1f, 1f) * shake.x, Random.Range(-1f, 1f) * shake.y, Random.Range(-1f, 1f) * shake.z);
		transform.position += transform.rotation * (offset * strength);
	}
	
	/// <summary>
	/// While the override is on, the near clip plane is replaced; the previous value comes back
	/// when it goes off.
	/// </summary>
	private void UpdateNearClip()
	{
		if(cameraData.nearClipOverride)
		{
			if(!nearClipOverridden)
			{
				sourceNearClip = attachedCamera.nearClipPlane;
				nearClipOverridden = true;
			}
			attachedCamera.nearClipPlane = cameraData.nearClipOverrideValue;
		}
		else if(nearClipOverridden)
		{
			attachedCamera.nearClipPlane = sourceNearClip;
			nearClipOverridden = false;
		}
	}
	
	/// <summary>
	/// The target's facing as the camera's yaw, half a turn more for a Man.
	/// </summary>
	private float FacingYaw()
	{
		return targetRoot.transform.eulerAngles.y + (targetRoot.GetComponent<Man>() != null ? 180f : 0f);
	}
	
	private Vector3 GetDirection(Vector3 aFrom, Vector3 aTo, Quaternion aFallback)
	{
		Vector3 direction = aTo - aFrom;
		if(direction.sqrMagnitude < 0.0001f) return aFallback * Vector3.forward;
		return direction.normalized;
	}
	
	/// <summary>
	/// 350 becomes -10, so pitch limits can be compared.
	/// </summary>
	private float NormalizeAngle(float anAngle)
	{
		anAngle = anAngle % 360f;
		if(anAngle > 180f) anAngle -= 360f;
		if(anAngle < -180f) anAngle += 360f;
		return anAngle;
	}
}

/// <summary>
/// Look-at settings: the camera stays at sourcePosition. Whoever moves the camera in this mode sets
/// sourcePosition to match.
/// </summary>
[System.Serializable]
public class CameraSettingsLookAt
{
	public Vector3 sourcePosition = Vector3.zero;
}

/// <summary>
/// Mouse look. x (yaw) and y (pitch, positive looks down) are the orbit angles in degrees; xInput
/// and yInput are this frame's look axes, set by the controllers. Without mouseLookX the yaw
/// follows the target's facing and xInput is not used.
/// </summary>
[System.Serializable]
public class CameraSettingsMouse
{
	public float x;
	public float y;
	public float xInput;
	public float yInput;
	public bool mouseLookX = true;
	public bool invertMouse = false;
	public Vector2 mouseSensitivity = new Vector2(2f, 2f);
	public float minY = -70f;
	public float maxY = 70f;
}

/// <summary>
/// General settings of a camera. settings is the name of the "Cameras" entry in use. The shake
/// multiplier scales every shake this camera gets.
/// </summary>
[System.Serializable]
public class CameraSettingsData
{
	public enum Types { Follow, LookAt, Free }
	
	public string settings = "None";
	public Types type = Types.Follow;
	public bool allowInput = true;
	public float shakeMultiplier = 1f;
	public bool nearClipOverride = false;
	public float nearClipOverrideValue = 0.3f;
}
