// Stand-in for Unity's Texture, Texture2D and RenderTexture (engine not rebuilt): no pixels, only the width.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int aWidth, int aHeight, int aDepth)
		{
			width = aWidth;
		}
	}
}
