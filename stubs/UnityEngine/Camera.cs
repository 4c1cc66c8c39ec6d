// Stand-in for Unity's Camera (engine not rebuilt): nothing is drawn; the settings keep the values set, and the point
// conversions use a real perspective projection from the camera's transform, fieldOfView, aspect and clip planes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		private float[] cullDistances = new float[32];

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; } = RenderingPath.UsePlayerSettings;

		// The player settings' path is forward rendering.
		public RenderingPath actualRenderingPath
		{
			get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; }
		}

		// One distance per layer (0 = the far clip plane). As in Unity the getter returns a copy, so a change applies only
		// once the array is assigned back.
		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set
			{
				float[] distances = new float[32];
				Array.Copy(value, distances, Math.Min(32, value.Length));
				cullDistances = distances;
			}
		}

		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }

		public float aspect
		{
			get { return (pixelWidth > 0f && pixelHeight > 0f) ? pixelWidth / pixelHeight : 1f; }
		}

		// The first enabled camera tagged "MainCamera", else the first enabled camera (scenes are not loaded, so nothing
		// may carry the tag).
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				foreach (Camera camera in cameras)
				{
					if (camera.gameObject.tag == "MainCamera") { return camera; }
				}
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		// The enabled cameras of active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled) { result.Add(camera); }
				}
				return result.ToArray();
			}
		}

		// x and y in 0..1 over the camera's rect, z the distance in front of the camera (negative behind it).
		public Vector3 WorldToViewportPoint(Vector3 aPosition)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (aPosition - transform.position);
			float halfHeight = HalfHeightAt(local.z);
			float halfWidth = halfHeight * aspect;
			return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		// z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 aPosition)
		{
			float halfHeight = HalfHeightAt(aPosition.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((aPosition.x - 0.5f) * 2f * halfWidth, (aPosition.y - 0.5f) * 2f * halfHeight, aPosition.z);
			return transform.position + transform.rotation * local;
		}

		// From the near clip plane, through the point.
		public Ray ViewportPointToRay(Vector3 aPosition)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(aPosition.x, aPosition.y, nearClipPlane));
			return new Ray(origin, origin - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 aPosition)
		{
			return ViewportPointToRay(ScreenToViewport(aPosition));
		}

		private Vector3 ScreenToViewport(Vector3 aPosition)
		{
			float width = pixelWidth > 0f ? pixelWidth : 1f;
			float height = pixelHeight > 0f ? pixelHeight : 1f;
			return new Vector3((aPosition.x - Screen.width * rect.x) / width, (aPosition.y - Screen.height * rect.y) / height, aPosition.z);
		}

		private float HalfHeightAt(float aDistance)
		{
			return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aDistance;
		}
	}
}
