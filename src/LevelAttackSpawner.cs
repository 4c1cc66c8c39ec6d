/*
 * Per-frame driver for all level attacks. Each unpaused frame it follows
 * MissionManager.missionActive, activating or deactivating every attack when that flag changes. It
 * then updates each attack while active, and manually called attacks even while inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelAttackSpawner : MonoBehaviour 
{
    public bool active = false;

    private float deltaTime;

    public List<LevelAttackData> availableAttacks;

	public void Initialize()
    {        
        // This shares the manager's list rather than holding a separate one, so attacks added by
        // the Call methods are picked up.
        availableAttacks = LevelAttackManager.availableAttacks;
    }

    void Update()
    {
        if(Data.pause) return;

        deltaTime = Time.deltaTime;

        if(MissionManager.missionActive && !active) 
        {
            Debug.Log("[LevelAttackSpawner] Update(). We are activated! Beware!");
            Activate();
        }
        if(!MissionManager.missionActive && active) 
        {
            Debug.Log("[LevelAttackSpawner] Update(). We are DEactivated!");
            Deactivate();
        }

        foreach(LevelAttackData data in availableAttacks) 
        {
            if(active || data.calledManually)
                data.Update(deltaTime);
        }
    }

    public void Activate()
    {        
        active = true;
        foreach(LevelAttackData data in availableAttacks) 
        {
            data.Activate();
        }
    }

    public void Deactivate()
    {
        active = false;
        foreach(LevelAttackData data in availableAttacks) 
        {
            data.Deactivate();
        }
    }

    public void Destroy()
    {
        // Because this method takes no arguments, the call resolves to Object.Destroy and removes
        // only this component.
        Destroy(this);
    }

} // LevelAttackSpawner
