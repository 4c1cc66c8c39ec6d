// Stand-in for Unity's QualitySettings and its enums (engine not rebuilt): nothing is drawn; the settings keep the
// values set.
namespace UnityEngine
{
	public enum ColorSpace
	{
		Uninitialized = -1,
		Gamma = 0,
		Linear = 1
	}

	public enum ShadowProjection
	{
		CloseFit = 0,
		StableFit = 1
	}

	public enum ShadowResolution
	{
		Low = 0,
		Medium = 1,
		High = 2,
		VeryHigh = 3
	}

	public static class QualitySettings
	{
		private static int level = 5;

		// Unity's default quality levels; the last one is the player's default.
		public static string[] names
		{
			get { return new string[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; }
		}

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int anIndex, bool anApplyExpensiveChanges = true)
		{
			level = Mathf.Clamp(anIndex, 0, names.Length - 1);
		}

		public static int pixelLightCount { get; } = 4;
		public static int vSyncCount { get; set; } = 1;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static int shadowCascades { get; set; } = 4;
		public static float shadowDistance { get; set; } = 150f;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.VeryHigh;
		public static float shadowNearPlaneOffset { get; set; } = 3f;
		public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.067f, 0.2f, 0.467f);

		// The project's colour space; nothing renders, so the desired one is the active one.
		public static ColorSpace desiredColorSpace { get { return ColorSpace.Gamma; } }
		public static ColorSpace activeColorSpace { get { return desiredColorSpace; } }
	}
}
