// Stand-in for Unity's Graphics (engine not rebuilt): nothing is drawn, so a blit does nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture aSource, RenderTexture aDestination, Material aMaterial)
		{
		}
	}
}
