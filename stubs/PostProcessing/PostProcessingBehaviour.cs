// Stand-in for the Post-Processing Stack's camera behaviour, its profile and the profile's effect models (package not
// included): nothing is drawn; each model keeps whether it is on and the settings set, where the camera's drawing
// would read them.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : ScriptableObject
	{
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public BloomModel bloom = new BloomModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
		public MotionBlurModel motionBlur = new MotionBlurModel();
	}

	public abstract class PostProcessingModel
	{
		public bool enabled { get; set; }
	}

	public class AntialiasingModel : PostProcessingModel
	{
		public enum FxaaPreset
		{
			ExtremePerformance,
			Performance,
			Default,
			Quality,
			ExtremeQuality
		}

		public struct FxaaSettings
		{
			public FxaaPreset preset;
		}

		public struct Settings
		{
			public FxaaSettings fxaaSettings;
		}

		public Settings settings { get; set; }
	}

	public class AmbientOcclusionModel : PostProcessingModel
	{
		public enum SampleCount
		{
			Lowest = 3,
			Low = 6,
			Medium = 10,
			High = 16
		}

		public struct Settings
		{
			public SampleCount sampleCount;
		}

		public Settings settings { get; set; }
	}

	public class BloomModel : PostProcessingModel
	{
	}

	public class DepthOfFieldModel : PostProcessingModel
	{
	}

	public class MotionBlurModel : PostProcessingModel
	{
	}
}
