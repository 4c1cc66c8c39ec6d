/*
 * Runs setup for individual missions by reflection. Initialize builds the name "Mission" plus the
 * number and invokes a matching private instance method, so mission numbers without such a method
 * do nothing. Mission2 destroys destructibles by object name.
 */
using UnityEngine;

public class MissionSpecifics 
{
	private int missionNumber;

	public MissionSpecifics ()
	{

	}

	public void Initialize (int aMisionNumber)
	{
		Debug.Log("[MissionSpecifics] Initialize(). aMissionNumber was " + aMisionNumber.ToString());
		missionNumber = aMisionNumber;

		string missionMethodName = "Mission" + missionNumber.ToString();

		// NonPublic | Instance finds only non-public instance methods. Invoke is called with null
		// arguments, so the method must take no parameters.
		var mi = this.GetType().GetMethod(missionMethodName, 
		                                  System.Reflection.BindingFlags.NonPublic | 
		                                  System.Reflection.BindingFlags.Instance);
		
		if (mi != null)  
		{  
			mi.Invoke(this, null);  
		}
	}

	void Mission2()
	{
		Debug.Log("<color=yellow>[MissionSpecifics] Mission"+missionNumber+"(). </color>");
		var objects = Object.FindObjectsOfType<Destructible>();

		foreach(Destructible go in objects)
		{
			// The name must match exactly, so an instance with a changed name, such as a "(Clone)"
			// suffix, is not removed.
			if(go.gameObject.name == "MiscBillboardNorronor_Prefab")
			{
				Object.Destroy(go.gameObject);
			}
		}
	}
}
