using UnityEngine;

public class UnderWaterPostEffect : MonoBehaviour
{
    //A material for post-processing Overlay rendering
    public Material postUnderWaterMaterial;
	
	public UnderWaterPostEffect Initialize()
	{
		postUnderWaterMaterial = Loader.LoadMaterial("Effects/PostUnderWater_Material", true) as Material;	
		// Starts disabled so OnRenderImage does not run until UnderWater turns it on.
		enabled = false;
		
		return this;
	}
	
	/// <summary>
	/// Unity only calls this while the component is enabled.
	/// </summary>
	void OnRenderImage(RenderTexture tSource, RenderTexture tDestination)
	{
		// Send post-process rendering to an overlay
		Graphics.Blit(tSource, tDestination, postUnderWaterMaterial);
	}
}
