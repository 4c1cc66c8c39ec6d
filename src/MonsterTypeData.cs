/*
 * Part and skin variant numbers for a monster; MonsterUpgradeData compares each part with baseType
 * to decide which bonuses apply.
 */
using System;

[Serializable]
public class MonsterTypeData
{
    public int baseType = 1;
    public int head = 1;
    public int body = 1;
    public int tail = 1;
    public int leftLeg = 1;
    public int rightLeg = 1;
    public int leftArm = 1;
    public int rightArm = 1;
    public int skin = 1; // material

    public void Clone(MonsterTypeData aSource)
    {
        baseType = aSource.baseType;
        head = aSource.head;
        body = aSource.body;
        tail = aSource.tail;
        leftLeg = aSource.leftLeg;
        rightLeg = aSource.rightLeg;
        leftArm = aSource.leftArm;
        rightArm = aSource.rightArm;
        skin = aSource.skin;
    }
}
