/*
 * Checks how MonsterBuilder turns a monster's data into a model and stats. Most tests boot the
 * game with Boot, which prepares the Zilla rig and part prefabs, initialises the builder and
 * returns Browser's custom data. Others play a mission through MonsterTests.Play and set GameData
 * or the builder's data in the settings action that runs before the level loads. Part and skin
 * changes are checked on the model and on the MonsterData, and saving, growth, difficulty, names
 * and special-name bonuses are checked on the stats they derive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Monsters built from their part sets and skins (MonsterBuilder), as CharacterManager.AddCharacter builds
/// them for the level and as the customise menu would change them; names from the localization table; upgrades
/// and growth.
/// </summary>
public class MonsterBuilderTests
{
	/// <summary>
	/// The game booted to the menu, with the monster assets; the builder reads the profile (as the customise
	/// menu starts it) and Browser's data is returned.
	/// </summary>
	static MonsterData Boot(bool aKeepSave = false)
	{
		// With aKeepSave true, the profile saved by an earlier boot is kept, so the test of the
		// saved profile can read back its own change.
		GameHost.Boot(aKeepSave);
		// The rig and part sets are prepared before the builder runs, so building Browser finds
		// the Zilla bones and part meshes.
		MonsterTests.Assets("Zilla");
		MonsterBuilder.Initialize();
		return MonsterBuilder.GetCustomMonsterData("Browser");
	}

	/// <summary>
	/// The tests expect null here once a part has been removed from the model.
	/// </summary>
	static GameObject Part(GameObject aModel, string aName)
	{
		return GenericFunctionsScript.FindChild(aModel, aName);
	}

	[Fact]
	public void TheLevelsMonsterIsBuiltFromItsPartSetUnderTheRigsBonesWithOneSkinMaterial()
	{
		Monster monster = MonsterTests.Play();
		Material skin = null;
		// Each MonsterBodyParts key starting with "Zilla" lists part names, and Substring(5) drops
		// those five letters to give the tag every listed part must carry.
		foreach (KeyValuePair<string, DicEntry> bodyPart in Data.Shared["MonsterBodyParts"].d)
		{
			if (!bodyPart.Key.StartsWith("Zilla")) continue;
			foreach (DicEntry spawn in bodyPart.Value.l)
			{
				// A listed name such as "Zilla_Pelvis_" plus the set number gives
				// "Zilla_Pelvis_1", and its second '_' piece, "Pelvis", names the parent bone
				// "ZillaPelvis".
				GameObject part = Part(monster.monsterObject, spawn.s + "1");
				Assert.Equal("Zilla" + spawn.s.Split('_')[1], part.transform.parent.name);
				Assert.Equal(bodyPart.Key.Substring(5), part.tag);
				// The first part's material becomes the reference, and Assert.Same then requires
				// every part to share that one instance.
				skin = skin ?? part.GetComponent<MeshRenderer>().sharedMaterial;
				Assert.Same(skin, part.GetComponent<MeshRenderer>().sharedMaterial);
			}
		}
		Assert.Equal("Zilla1Skin1_Material", skin.name);
		Assert.Equal("Zilla1Skin1_Texture", skin.mainTexture.name);
	}

	[Fact]
	public void ANewPartSetReplacesTheOldPartsIsSavedAndAddsItsBonus()
	{
		MonsterData data = Boot();
		GameObject model = MonsterBuilder.BuildMonster("Browser", true).gameObject;
		Assert.Equal(1000, data.health);

		Assert.True(MonsterBuilder.BuildMonsterPart(data, model, "body", 2));
		GameHost.Frames(1);
		Assert.Null(Part(model, "Zilla_Pelvis_1"));
		Assert.Equal("ZillaPelvis", Part(model, "Zilla_Pelvis_2").transform.parent.name);
		Assert.Equal("Zilla2Skin1_Material", Part(model, "Zilla_Neck_2").GetComponent<MeshRenderer>().sharedMaterial.name);
		Assert.Equal(2, data.typeData.body);
		// BodyType2: 250 more health, 2 less speed.
		Assert.Equal(1250, data.health);
		// The default speed of 20, less BodyType2's 2, gives 18.
		Assert.Equal(18, data.speed);
		Assert.False(MonsterBuilder.BuildMonsterPart(data, model, "body", 2));

		// Restoring resets the stored custom data, so reading it again gives body 1 and 1000
		// health.
		MonsterBuilder.RestoreCustomDataToDefaultData("Browser");
		MonsterData restored = MonsterBuilder.GetCustomMonsterData("Browser");
		Assert.Equal(1, restored.typeData.body);
		Assert.Equal(1000, restored.health);
	}

	[Fact]
	public void ASkinRetexturesEveryVisiblePartAndAddsItsBonus()
	{
		MonsterData data = Boot();
		GameObject model = MonsterBuilder.BuildMonster("Browser", true).gameObject;
		// A new skin keeps part set 1, which gives "Zilla1Skin2", and its 100 health raises 1000
		// to 1100.
		MonsterBuilder.UpdateMonsterSkin(data, model, 2);
		Material skin = Part(model, "Zilla_Head_1").GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal("Zilla1Skin2_Material", skin.name);
		Assert.Equal("Zilla1Skin2_Texture", skin.mainTexture.name);
		Assert.Same(skin, Part(model, "Zilla_RLegFoot_1").GetComponent<MeshRenderer>().sharedMaterial);
		Assert.Equal(2, data.typeData.skin);
		Assert.Equal(1100, data.health);
	}

	[Fact]
	public void ACustomisedMonsterIsKeptInTheSavedProfile()
	{
		MonsterData data = Boot();
		MonsterBuilder.BuildMonsterPart(data, MonsterBuilder.BuildMonster("Browser", true).gameObject, "leftArm", 2);
		ProfileManager.SaveUserProfile();

		MonsterData loaded = Boot(true);
		Assert.Equal(2, loaded.typeData.leftArm);
		Assert.Equal("Browser", loaded.nameData.name);
		Assert.Equal(MonsterNameData.Types.Default, loaded.nameData.type);
		Assert.Equal(25, MonsterBuilder.BuildMonster("Browser", true).data.primaryDamage);
		// The AI's monster is the default one.
		Assert.Equal(20, MonsterBuilder.BuildMonster("Browser", false).data.primaryDamage);
	}

	[Fact]
	public void AGrownMonsterIsBuiltBiggerAndSlowerButNeverSlowerThanFive()
	{
		Monster monster = MonsterTests.Play("Browser", () =>
		{
			MonsterBuilder.Initialize();
			// The settings action runs before the level loads, so the monster the level builds
			// already has scale step 2.
			MonsterBuilder.GetCustomMonsterData("Browser").scaleStep = 2;
		});
		// Each step adds a quarter of scale and takes off 5 speed, so step 2 gives 1 + 0.5 = 1.5
		// and 20 - 10 = 10.
		Assert.Equal(1.5f, monster.monsterData.scale);
		Assert.Equal(Vector3.one * 1.5f, monster.transform.localScale);
		Assert.Equal(10, monster.monsterData.speed);
		Assert.Equal(180, monster.civilianData.grabDistance);

		MonsterData data = MonsterBuilder.GetCustomMonsterData("Browser");
		data.scaleStep = 4;
		// EvaluateMonster recomputes the derived stats. At step 4 the scale is 2, and speed 20 -
		// 20 = 0 is held at 5.
		MonsterBuilder.EvaluateMonster(data);
		Assert.Equal(2, data.scale);
		Assert.Equal(5, data.speed);
	}

	[Theory]
	[InlineData("Easy", 1500)]
	[InlineData("Hard", 750)]
	public void TheMonsterMissionsDifficultySetsThePlayedMonstersHealth(string aDifficulty, float aHealth)
	{
		// The difficulty scales the base 1000 health: Easy gives 1500 and Hard 750.
		Monster monster = MonsterTests.Play("Browser", () => GameData.monsterDifficulty = aDifficulty);
		Assert.Equal(aHealth, monster.monsterData.maxHealth);
		Assert.Equal(aHealth, monster.monsterData.health);
	}

	[Fact]
	public void MonstersAreNamedFromTheLocalizationTable()
	{
		Boot();
		Assert.Equal("Ape", MonsterBuilder.GetDefaultMonsterData("Ape").displayName);
		Localization.language = "Dutch";
		Assert.Equal("Aap", MonsterBuilder.GetDefaultMonsterData("Ape").displayName);

		// Reads the three localisation entries key1 to key3, each a ", "-separated word list, and
		// joins them into one list.
		Func<string, List<string>> words = key =>
		{
			List<string> list = new List<string>();
			for (int i = 1; i <= 3; i++) list.AddRange(Localization.Get(key + i).Split(new[] { ", " }, StringSplitOptions.None));
			return list;
		};
		// The accepted names are the specials alone plus every base, with or without a prefix and
		// a suffix.
		HashSet<string> names = new HashSet<string>(words("NameSpecials"));
		foreach (string baseName in words("NameBases"))
		{
			names.Add(baseName);
			foreach (string suffix in words("NameSuffixes")) names.Add(baseName + " " + suffix);
			foreach (string prefix in words("NamePrefixes"))
			{
				names.Add(prefix + " " + baseName);
				foreach (string suffix in words("NameSuffixes")) names.Add(prefix + " " + baseName + " " + suffix);
			}
		}
		for (int i = 0; i < 50; i++) Assert.Contains(MonsterBuilder.GenerateMonsterName(), names);
	}

	[Fact]
	public void ASpecialNameDoublesTheBonusesOfSkinPartsAndGrowthButNoMoreThanDouble()
	{
		MonsterData data = Boot();
		data.typeData.skin = 2;
		data.scaleStep = 1;
		MonsterNameData name = new MonsterNameData(null);
		while (name.type != MonsterNameData.Types.Special) name.Generate();
		data.nameData = name;
		MonsterBuilder.EvaluateMonster(data);
		// Skin2's 100 health, growth's quarter scale and 5 less speed, each doubled.
		Assert.Equal(1200, data.health);
		Assert.Equal(1.5f, data.scale);
		Assert.Equal(10, data.speed);

		// Raising the multiplier to 3 still gives 1200, because the bonus is held at double.
		name.healthMultiplier = 3;
		MonsterBuilder.EvaluateMonster(data);
		Assert.Equal(1200, data.health);
	}
}
