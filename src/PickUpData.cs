/*
 * Describes one pickup kind: its prefab, category, value, target, sound, effect and display values
 * such as scale and spin. Clone copies every one of the eleven fields from another instance, and
 * because strings and the enum are immutable the copy shares nothing that can change.
 */
using UnityEngine;


[System.Serializable]
public class PickUpData{
    /// <summary>
    /// sound and effect default to "None" rather than empty, unlike the other strings.
    /// </summary>
    public string type = string.Empty, prefab = string.Empty, category = string.Empty, pickUp = string.Empty, sound = "None", effect = "None";
    public int value;
    public float scaleMultiplier = 1, rotationSpeed = 50, lifeTime = -1;

    public TargetManager.Targets target = TargetManager.Targets.Man;

    public void Clone(PickUpData aSource)
    {
        type = aSource.type;
        prefab = aSource.prefab;
        category = aSource.category;
        value = aSource.value;
        pickUp = aSource.pickUp;
        scaleMultiplier = aSource.scaleMultiplier;
        rotationSpeed = aSource.rotationSpeed;
        lifeTime = aSource.lifeTime;
        target = aSource.target;
        sound = aSource.sound;
        effect = aSource.effect;
    }
}
