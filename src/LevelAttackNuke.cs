/*
 * Drops the nuke prefab on a monster. Warning fixes the target at the first monster's ground-level
 * position, so a monster that moves during the launch delay is not followed. LaunchAttack spawns
 * the prefab there under the effect holder and passes it this data.
 */
using UnityEngine;

[System.Serializable]
public class LevelAttackNuke : LevelAttackData {
    
    public Vector3 targetPosition;

    public override void Initialize()
    {
        base.Initialize();
        target = Targets.Monster;
    }

    public override void Warning()
    {
        base.Warning();

        if(CharacterManager.monsters.Count > 0) 
        {
            // Use the first monster in the list
            targetPosition =  CharacterManager.monsters[0].transform.position.SetY(0);            
        }
        else 
        {
            // With no monsters, the nuke falls at the world origin.
            targetPosition = Vector3.zero;
        }

        Debug.Log("<color=red>[LevelAttackNuke] TargetPosition has been set to " + targetPosition.ToString("F4") + "</color>");
    }

    public override void LaunchAttack()
    {
        base.LaunchAttack();

        GameObject instance = Loader.LoadGameObject("Effects/Special/Nuke_Prefab");
        instance.transform.position = targetPosition;
        instance.transform.parent = EffectManager.effectHolder.transform;

        Nuke nuke = instance.GetComponent<Nuke>();
        nuke.levelAttackData = this;

        // Manual levelattack
        if(calledManually) Deactivate();        
    }

} // LevelAttackNuke
