/*
 * Cycles the attached UISprite through four frames of a randomly chosen set whenever the object is
 * enabled.
 */
using System.Collections;
using UnityEngine;

public class Crunch : MonoBehaviour {

	private UISprite crunch;
	private int crunchType;

	void OnEnable() {
		crunch = transform.GetComponent<UISprite>();
		// Integer range excludes 4, giving set 1, 2 or 3.
		crunchType = Random.Range(1, 4); 
        StartCoroutine("CrunchSequence");
	}
	
	private IEnumerator CrunchSequence() {
	    for (int t = 0; t < 999; t++) {
		    for (int i = 1; i < 5; i++) {
		        crunch.spriteName = "Crunch" + crunchType + "_" + i;
			    yield return new WaitForSeconds(0.05f);
			}
		}
	}
}
