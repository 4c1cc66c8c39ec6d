/*
 * Turns its camera into a skybox camera that draws only the Skybox layer, behind other cameras,
 * and copies the rotation and field of view of a linked camera.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SkyBoxScript : MonoBehaviour
{
    private Camera pLinkedToCamera;

    public SkyBoxScript()
    {
    }
    
    private void Awake()
    {
		gameObject.layer = LayerMask.NameToLayer("Skybox");
		GetComponent<Camera>().cullingMask = 1 << gameObject.layer;
        // A depth of -2 renders it before any camera with a higher depth.
        GetComponent<Camera>().depth = -2f;
        GetComponent<Camera>().nearClipPlane = 1f;
        GetComponent<Camera>().farClipPlane = 100f;
    }

    private void LateUpdate()
    {
		// LinkToCamera must be called before the first LateUpdate, because pLinkedToCamera starts
		// unset.
		transform.rotation = pLinkedToCamera.transform.rotation;
        if (!Mathf.Approximately(GetComponent<Camera>().fieldOfView, pLinkedToCamera.fieldOfView))
        {
            GetComponent<Camera>().fieldOfView = pLinkedToCamera.fieldOfView;
        }
    }

    public void LinkToCamera(Camera aCamera)
    {
        pLinkedToCamera = aCamera;
        GetComponent<Camera>().fieldOfView = aCamera.fieldOfView;
    }
}
