/*
 * Fires the ion cannon prefab at a monster. Warning fixes the first monster as the target, both
 * its object and its ground-level position. LaunchAttack then spawns the prefab there under the
 * effect holder and hands it the target and this data.
 */
using UnityEngine;

[System.Serializable]
public class LevelAttackIonCannon : LevelAttackData {
    
    public Vector3 targetPosition;    
    public GameObject targetObject;

    public override void Initialize()
    {
        base.Initialize();
        target = Targets.Monster;
    }

    public override void Warning()
    {
        base.Warning();

        GetTargetPosition();

        Debug.Log("<color=red>[LevelAttackIonCannon] TargetPosition has been set to " + targetPosition.ToString("F4") + "</color>");
    }

    private void GetTargetPosition() 
    {
        if(CharacterManager.monsters.Count > 0) 
        {
            // Use the first monster in the list
            targetObject = CharacterManager.monsters[0].gameObject;
            // The height is zeroed, so the cannon spawns at y 0.
            targetPosition =  targetObject.transform.position.SetY(0);                        
        }
        else 
        {
            targetObject = null;
            targetPosition = Vector3.zero;
        }
    }

    public override void LaunchAttack()
    {
        base.LaunchAttack();

        GameObject instance = Loader.LoadGameObject("Effects/Special/IonCannon_Prefab");
        instance.transform.position = targetPosition;
        instance.transform.parent = EffectManager.effectHolder.transform;

        // The prefab must carry an IonCannon component. It gets the target object, which is null
        // when Warning found no monster.
        IonCannon ionCannon = instance.GetComponent<IonCannon>();
        ionCannon.target = targetObject;
        ionCannon.levelAttackData = this;

        // Manual levelattack
        if(calledManually) Deactivate();        
    }

} // LevelAttackIonCannon
