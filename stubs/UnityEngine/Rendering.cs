// Stand-in for Unity's UnityEngine.Rendering enums (engine not rebuilt): the values callers name or print.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1
	}

	// The stand-in has no graphics device, so SystemInfo reports Null.
	public enum GraphicsDeviceType
	{
		Null = 4
	}
}
