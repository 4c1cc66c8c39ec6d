/*
 * Drops a line of bombs across the first monster, one at a time. Warning fixes the target and lays
 * the drop points out in a queue. LaunchAttack turns on UpdateSpecifics, which the base Update
 * then ticks each frame. It drops one queued bomb whenever the per-bomb timer runs out and stops
 * once the queue is empty, and a manually called strike also deactivates itself then.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelAttackAirstrike : LevelAttackData {
    
    public int amountOfBombs = 10;
    public float timePerBomb = 0.1f;
    public float bombOffset = 15f;

    public Vector3 targetPosition;
    public Vector3 targetOffset;
    
    private List<Vector3> positions;
    private float sourceTimePerBomb;
    private int sourceAmountOfBombs;

    private LayerMask layerMask = (1 << 0) | (1 << 11) | (1 << 13);

    private RaycastHit rayCastHit;
    private Ray rayCastRay;
    private bool hitResult;

    public override void Initialize()
    {
        base.Initialize();
        target = Targets.Monster;
        sourceTimePerBomb = timePerBomb;
        sourceAmountOfBombs = amountOfBombs;
    }

    public override void Warning()
    {
        base.Warning();        

        // Get the monster target        
        GetTargetOffset();
        GetTargetPosition();
        // GetTargetPositions spreads the bombs along targetOffset, so the offset call above has to
        // run first.
        GetTargetPositions();

        Debug.Log("<color=red>[LevelAttackAirstrike] TargetPosition has been set to " + targetPosition.ToString("F4") + "</color>");
    }

    public override void LaunchAttack()
    {        
        updateSpecifics = true;
    }

    public override void UpdateSpecifics(float deltaTime)
    {
        // The timer is clamped at zero so the equality check is exact. At most one bomb drops per
        // frame, so ten bombs at 0.1 seconds each take at least a second.
        timePerBomb = Mathf.Max(0, timePerBomb - deltaTime);        
        if(timePerBomb == 0) 
        {        
            DropBomb();    
            timePerBomb = sourceTimePerBomb;
        }

        if(positions.Count == 0) 
        {
            if(calledManually) Deactivate();
        
            updateSpecifics = false;
        }
    }

    public void GetTargetPosition() 
    {
        if(CharacterManager.monsters.Count > 0) 
        {
            // Use the first monster in the list
            targetPosition =  CharacterManager.monsters[0].transform.position.SetY(0);            
        }
        else 
        {
            targetPosition = Vector3.zero;
        }
    }

    public void GetTargetPositions()
    {
        positions = new List<Vector3>();
        Vector3 position;

        // With the defaults, 10 bombs at 15 apart give totalOffset 150 and firstOffset -75, so
        // bombs sit at -75, -60 and so on up to 60 along targetOffset from targetPosition.
        float totalOffset = (amountOfBombs * bombOffset);
        float firstOffset = totalOffset * -0.5f;

        for (int i = 0; i < amountOfBombs; i++)
        {
            position = targetPosition + targetOffset * (firstOffset + (i * bombOffset));
            positions.Add(position);
        }
    }

    public void GetTargetOffset()
    {
        // The right vector of the first man's camera is used, or the first monster's camera when
        // there are no men, so the bomb line runs sideways across that view.
        if(CharacterManager.men.Count > 0) 
        {
            // Use the first man in the list
            targetOffset =  CharacterManager.men[0].manData.camera.transform.right;
        }
        else 
        {
            // Use the first monster in the list
            targetOffset =  CharacterManager.monsters[0].monsterData.camera.transform.right;
        }
    }

    private void DropBomb() 
    {        
        Vector3 position = positions[0];            
        // The ray is cast down from height 300 over 350 units, so a hit on the masked layers
        // between y 300 and y -50 sets the bomb height; without a hit the queued height is kept.
        rayCastRay = new  Ray(position.SetY(300), Vector3.down);
        hitResult = Physics.Raycast(rayCastRay, out rayCastHit, 350, layerMask);        
        if(hitResult) position = position.SetY(rayCastHit.point.y);

        GameObject fx = EffectManager.AddEffect("Effects/Special/AirstrikeExplosion_PS", position);
        AirstrikeExplosion explosion = fx.AddComponent<AirstrikeExplosion>();
        explosion.levelAttackData = this;
        // Positions work as a queue, and emptying it is what ends the run in UpdateSpecifics.
        positions.RemoveAt(0);
    }

    public override void ResetSpecifics() 
    {
        amountOfBombs = sourceAmountOfBombs;
        timePerBomb = sourceTimePerBomb;
    }

} // LevelAttackAirstrike
