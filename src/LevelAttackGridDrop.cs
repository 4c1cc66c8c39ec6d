/*
 * When launched, it hands off to CrateManager.ForceGridDrop; it targets the man side and keeps no
 * state of its own.
 */
using UnityEngine;

[System.Serializable]
public class LevelAttackGridDrop : LevelAttackData {    

    public override void Initialize()
    {
        base.Initialize();
        target = Targets.Man;
    }

    public override void LaunchAttack()
    {   
        base.LaunchAttack();        
        CrateManager.ForceGridDrop();    
    }

} // LevelAttackGridDrop
