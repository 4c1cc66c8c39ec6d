// Stand-in for the Post-Processing Stack's GraphicsUtils (package not included): only Destroy, which destroys the object.
namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		public static void Destroy(Object anObject)
		{
			if (anObject != null) { Object.Destroy(anObject); }
		}
	}
}
