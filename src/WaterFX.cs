using UnityEngine;

/// <summary>
/// Reflective water on "Effects/Water/WaterFX_Prefab". A reflection camera mirrors the active
/// camera below the water plane (y of this object) and renders reflectLayers into a texture of
/// textureSize, which the material reads as "_ReflectionTex" (sampled flipped). waterColor tints
/// the material. Options sets all three per water quality.
/// </summary>
public class WaterFX : MonoBehaviour
{
	public Color waterColor = Color.white;
	public int textureSize = 256;
	public LayerMask reflectLayers = -1;
	
	private Camera reflectionCamera;
	private RenderTexture reflectionTexture;
	private MeshRenderer meshRenderer;
	
	void OnEnable()
	{
		meshRenderer = GetComponent<MeshRenderer>();
		
		GameObject cameraObject = new GameObject(gameObject.name + "ReflectionCamera");
		reflectionCamera = cameraObject.AddComponent<Camera>();
		// Drawn before the player cameras, which then show the texture on the water.
		reflectionCamera.depth = -3f;
	}
	
	void OnDisable()
	{
		if(reflectionCamera != null) Destroy(reflectionCamera.gameObject);
		if(reflectionTexture != null) Destroy(reflectionTexture);
		reflectionCamera = null;
		reflectionTexture = null;
	}
	
	void LateUpdate()
	{
		if(CameraManager.activeCamera == null || reflectionCamera == null) return;
		Camera viewCamera = CameraManager.activeCamera.GetComponent<Camera>();
		
		// A new size (another water quality) needs a new texture.
		if(reflectionTexture == null || reflectionTexture.width != textureSize)
		{
			if(reflectionTexture != null) Destroy(reflectionTexture);
			reflectionTexture = new RenderTexture(textureSize, textureSize, 16);
			reflectionCamera.targetTexture = reflectionTexture;
		}
		
		// Mirrored about the plane: the height is flipped and the pitch negated, so the camera
		// looks up at what the view camera sees reflected.
		float waterHeight = transform.position.y;
		Vector3 position = viewCamera.transform.position;
		position.y = 2f * waterHeight - position.y;
		Vector3 angles = viewCamera.transform.eulerAngles;
		reflectionCamera.transform.position = position;
		reflectionCamera.transform.rotation = Quaternion.Euler(-angles.x, angles.y, -angles.z);
		reflectionCamera.fieldOfView = viewCamera.fieldOfView;
		reflectionCamera.farClipPlane = viewCamera.farClipPlane;
		// The water layer (4) never reflects itself.
		int layers = reflectLayers;
		reflectionCamera.cullingMask = layers & ~(1 << 4);
		
		if(meshRenderer != null)
		{
			meshRenderer.material.color = waterColor;
			meshRenderer.material.SetTexture("_ReflectionTex", reflectionTexture);
		}
	}
}
