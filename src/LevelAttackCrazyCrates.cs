/*
 * When launched, it hands off to CrateManager.ForceCrazyCrates; it targets the man side and keeps
 * no state of its own.
 */
using UnityEngine;

[System.Serializable]
public class LevelAttackCrazyCrates : LevelAttackData {    

    public override void Initialize()
    {
        base.Initialize();
        target = Targets.Man;
    }

    public override void LaunchAttack()
    {   
        base.LaunchAttack();        
        CrateManager.ForceCrazyCrates();    
    }

} // LevelAttackCrazyCrates
