/*
 * Turns the underwater post effect on when the object goes below yToggle inside the world ground's
 * bounds, and off when it rises above it or leaves them.
 */
using UnityEngine;

public class UnderWater : MonoBehaviour 
{
	private UnderWaterPostEffect underWaterEffect;
	
	public bool underWater = false;
	public bool insideWorld = false;
	public bool forceOn = false;
	
	private Bounds bounds;
	private float yToggle;
	
	public void Initialize(UnderWaterPostEffect anEffect)
	{
		underWaterEffect = anEffect;
		
		//find limit of world
		GameObject ground = GameObject.Find("WorldGround1");
		bounds = ground.GetComponent<MeshRenderer>().bounds;
		//expand in y and scale
		bounds.Expand(new Vector3(0f,(bounds.size.x+bounds.size.z)*0.5f,0f));
	}
	
	void Update()
	{
		insideWorld = bounds.Contains(gameObject.transform.position);
		Vector3 currentPos = gameObject.transform.position;
		
		if(currentPos.y < yToggle && !underWater && insideWorld)
		{
			//enter
			SetEffects(true);
		}
		else if(currentPos.y > yToggle || !insideWorld)
		{
			//exit
			if(underWater)
			{ 
				SetEffects(false);
			}
		}
		
		// Runs after the checks, so it overrides any exit made this frame.
		if(forceOn) { SetEffects(true); }
	}
	
	void SetEffects(bool aState)
	{
		underWaterEffect.enabled = aState;
		if(aState)
		{
			underWaterEffect.postUnderWaterMaterial.SetColor("_AmbientColor", RenderSettings.ambientLight);
		}
		underWater = aState;
	}
}
