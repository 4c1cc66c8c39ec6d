/*
 * Caches the Explosive component and its data at initialization. Its per-frame switch has empty
 * branches, leaving all timing and triggering to Explosive.
 */
using UnityEngine;

public class ExplosiveAIController : UnitInputController
{
private Explosive explosive;
private ExplosiveData explosiveData;

public override void InitializeSpecific()
{
    explosive = gameObject.GetComponent<Explosive>();
    explosiveData = explosive.explosiveData;
}

public override void Update()
{
    switch (explosive.unitData.typeSetting)
	{
		case "Watermine":
		break;

		case "Mine":
		break;

        case "RedBarrel":
        break;

        case "TNT":
        break;
	}
}

}
