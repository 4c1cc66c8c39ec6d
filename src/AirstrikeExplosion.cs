/*
 * Drives one airstrike explosion. On its first frame it spawns the dust burst, the debris, the
 * area damage, a camera shake, a light flash and a sound. Then, on each unpaused frame, it lifts
 * the object from its start point along a sine ease-out curve. The light flash is parented to this
 * object, so it rises with it. levelAttackData must be assigned before Start runs, because Start
 * reads its key.
 */
using UnityEngine;

public class AirstrikeExplosion : MonoBehaviour {
	
	public float timeToOffset = 0.75f;
	public float maxOffset;
	public Vector3 offsetVector;
	private float offsetTimer;
	
	public float timeToHeight = 1.5f;
	public float maxHeight;
	private float heightTimer;
	
	private Vector3 sourcePosition;
	
	public GameObject dustBurst;
	
	private int amountOfDebris;
	
	[HideInInspector]public LevelAttackData levelAttackData;
	private string areaDamageType = "Airstrike";
	
	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the maximum, so the peak height is 21 to 34.
		maxHeight = 21 + Random.Range(0, 14);
		maxOffset = 35.0f;
		
		offsetVector = CameraManager.activeCamera.transform.right;
		
		sourcePosition = this.gameObject.transform.position;
		
		dustBurst = EffectManager.AddEffect("Effects/Special/AirstrikeBurst_PS", this.gameObject.transform.position.AddY(0.5f));
		
		// This is an integer range too, so 3, 4 or 5 debris objects are made.
		amountOfDebris = Random.Range(3, 6);
		for(int i = 1; i <= amountOfDebris; i++) {
			GameObject debris = new GameObject("AirstrikeDebris" + i);
			debris.transform.position = this.transform.position;
			debris.transform.localScale = Vector3.one * (0.75f + GenericFunctionsScript.RandomPercentage());
			debris.AddComponent<ExplosionDebris>().Initialize("Airstrike");
		}
		
		// Any attack key containing "Lite" switches to the "AirstrikeLite" area damage type.
		areaDamageType = levelAttackData.key.Contains("Lite") ? areaDamageType + "Lite" : areaDamageType;
		AreaDamage ad = AreaDamageManager.AddAreaDamage(areaDamageType, dustBurst.transform.position, this.gameObject, dustBurst);
		ad.areaDamageData.delay = 0;
		
		CameraManager.AddShake(this.gameObject.transform.position, 100, 2.0f);
		LightFlash lf = LightManager.AddLightFlash("Airstrike", sourcePosition);
		lf.transform.ResetToParent(this.gameObject);
		lf.transform.Translate(0, 8.5f, 0);
		
		Scripts.audioManager.PlaySFX3D("Effects/Explosion" + Random.Range(1, 5), this.gameObject, "ExplosionAirstrike");
	}
	
	// Update is called once per frame
	void Update () {
		if(Data.pause) return;
		
		heightTimer = Mathf.Min(timeToHeight, heightTimer + Time.deltaTime);
		float heightDelta = heightTimer / timeToHeight;
		// Sine easing rises fast and flattens at the top: at half the time, 0.75 of 1.5 seconds,
		// sin(π/4) gives about 0.71 of the full height.
		heightDelta = Mathf.Sin(heightDelta * Mathf.PI * 0.5f);
		
		offsetTimer = Mathf.Min(timeToOffset, offsetTimer + Time.deltaTime);
		float offsetDelta = offsetTimer / timeToOffset;
		offsetDelta = Mathf.Sin(offsetDelta * Mathf.PI * 0.5f);
		
		Vector3 position = offsetVector * (maxOffset * heightDelta);
		position.y = maxHeight * heightDelta;
		
		this.gameObject.transform.position = sourcePosition + position;
		
		// Both timers are clamped to their limits, so the ratios stop growing. Once both eased
		// values reach 1, only this component is removed, and the GameObject stays where it ended.
		if(heightDelta == 1 && offsetDelta == 1) DestroyArtilleryExplosion();
	}
	
	private void DestroyArtilleryExplosion() {
		Destroy(this);
	}
}
