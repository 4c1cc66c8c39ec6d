// Stand-in for Unity's Texture, Texture2D and RenderTexture (engine not rebuilt): no pixels, only the size.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int aWidth, int aHeight)
		{
			width = aWidth;
			height = aHeight;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int aWidth, int aHeight, int aDepth)
		{
			width = aWidth;
			height = aHeight;
			depth = aDepth;
		}

		public int depth { get; set; }
	}
}
