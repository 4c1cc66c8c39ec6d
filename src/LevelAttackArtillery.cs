/*
 * Fires a barrage of shells scattered at random around a target. LaunchAttack enables
 * UpdateSpecifics, which the base Update ticks each frame. When the shell timer runs out, it
 * re-aims at the first monster (a manual call keeps its given position), scatters one shell and
 * rearms the timer. After the last shell it stops and refills its count and timer.
 */
using UnityEngine;

[System.Serializable]
public class LevelAttackArtillery : LevelAttackData {
    
    public int amountOfShells = 20;
    public float timePerShell = 0.15f;
    public int[] minMaxOffset = { 10, 50 };

    public Vector3 targetPosition;
    
    private float sourceTimePerShell;
    private int sourceAmountOfShells;
    private Vector3 shellPosition;
    private LayerMask layerMask = (1 << 0) | (1 << 11) | (1 << 13);

    private RaycastHit rayCastHit;
    private Ray rayCastRay;
    private bool hitResult;

    public override void Initialize()
    {
        base.Initialize();
        target = Targets.Monster;
        sourceTimePerShell = timePerShell;
        sourceAmountOfShells = amountOfShells;
    }

    public override void Warning()
    {
        base.Warning();

        Debug.Log("<color=red>[LevelAttackArtillery] TargetPosition has been set to " + targetPosition.ToString("F4") + "</color>");
    }

    public override void LaunchAttack()
    {   
        updateSpecifics = true;
    }

    public override void UpdateSpecifics(float deltaTime)
    {
        timePerShell = Mathf.Max(0, timePerShell - deltaTime);        
        if(timePerShell == 0) 
        {
            // Get random position        
            if(!calledManually) GetTargetPosition();

            GetShellPosition();

            FireShell();

            // Random.Range with ints returns 0 to 3 here, so with the default 0.15 the next gap is
            // 0.15, 0.25, 0.35 or 0.45 seconds.
            timePerShell = sourceTimePerShell + Random.Range(0, 4) * 0.1f;
        }

        if(amountOfShells == 0) 
        {
            if(calledManually) Deactivate();
        
            updateSpecifics = false;
            // updateSpecifics was cleared just above, so this call passes the guard in
            // ResetSpecifics and refills the shells.
            ResetSpecifics();
        }
    }

    private void GetTargetPosition() 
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

    private void GetShellPosition() 
    {
        // Get random position
        shellPosition = targetPosition + Random.insideUnitSphere.SetY(0) * Random.Range(minMaxOffset[0], minMaxOffset[1]);        
    }

    private void FireShell() 
    {
        // Correct the position height        
        Vector3 position = shellPosition;        
        // This is the same ground-snapping cast as the airstrike: from y 300 down 350 units on the
        // masked layers.
        rayCastRay = new  Ray(shellPosition.SetY(300), Vector3.down);
        hitResult = Physics.Raycast(rayCastRay, out rayCastHit, 350, layerMask);
        if(hitResult) position = shellPosition.SetY(rayCastHit.point.y);

        GameObject fx = EffectManager.AddEffect("Effects/Special/ArtilleryExplosion_PS", position);
        ArtilleryExplosion explosion = fx.AddComponent<ArtilleryExplosion>();
        explosion.levelAttackData = this;

        amountOfShells--;
    }

    public override void ResetSpecifics() 
    {
        // A running barrage keeps its count; it is refilled when the barrage ends.
        if(updateSpecifics) return;
        amountOfShells = sourceAmountOfShells;
        timePerShell = sourceTimePerShell;
    }

} // LevelAttackArtillery
