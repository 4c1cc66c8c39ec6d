/*
 * Builds the man and monster pickup settings for one game mode from the shared PickUpSpawnData
 * table.
 */
using UnityEngine;


[System.Serializable]
public class PickUpSpawnData : object {
    public enum SpawnTypes { Campaign, Versus }
    public PickUpManSpawnData man;
    public PickUpMonsterSpawnData monster;

    public void Initialize(SpawnTypes aSpawnType)
    {
        man = new PickUpManSpawnData();
        monster = new PickUpMonsterSpawnData();
        // Section keys are the mode name plus a suffix, e.g. Campaign reads CampaignMan,
        // CampaignManChance, CampaignMonster and CampaignMonsterChance.
        man = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PickUpSpawnData"].d[aSpawnType.ToString() + "Man"].d, string.Empty, man) as PickUpManSpawnData;
        // The chance section is parsed into the object returned by the first parse, layering
        // chances onto the switches already read.
        man = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PickUpSpawnData"].d[aSpawnType.ToString() + "ManChance"].d, string.Empty, man) as PickUpManSpawnData;
        monster = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PickUpSpawnData"].d[aSpawnType.ToString() + "Monster"].d, string.Empty, monster) as PickUpMonsterSpawnData;
        monster = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["PickUpSpawnData"].d[aSpawnType.ToString() + "MonsterChance"].d, string.Empty, monster) as PickUpMonsterSpawnData;
        // The pickup lists are built only after both settings sections have been parsed.
        man.Initialize();
        monster.Initialize();
    }
}
