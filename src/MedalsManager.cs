/*
 * Supplies the game-specific hooks for MedalsBaseManager. The query hooks return null for every
 * medal. The update hook handles only the two seventh achievements: it keeps their progress as a
 * capped running maximum in GameData.medalProgression and returns null for every other medal.
 * MedalObtained passes the enum member's name to SteamWrapper.
 */
using UnityEngine;

public class MedalsManager : MedalsBaseManager 
{
	//These enums correspond with the achievement names in Steam.
	public enum Medal
	{
		/// <summary>
		/// Values start at 1, so the man medals are 1–10 and the monster medals are 11–20.
		/// </summary>
		MAN_ACHIEVEMENT_1 = 1,
		MAN_ACHIEVEMENT_2,
		MAN_ACHIEVEMENT_3,
		MAN_ACHIEVEMENT_4,
		MAN_ACHIEVEMENT_5,
		MAN_ACHIEVEMENT_6,
		MAN_ACHIEVEMENT_7,
		MAN_ACHIEVEMENT_8,
		MAN_ACHIEVEMENT_9,
		MAN_ACHIEVEMENT_10,
		
		MONSTER_ACHIEVEMENT_1,
		MONSTER_ACHIEVEMENT_2,
		MONSTER_ACHIEVEMENT_3,
		MONSTER_ACHIEVEMENT_4,
		MONSTER_ACHIEVEMENT_5,
		MONSTER_ACHIEVEMENT_6,
		MONSTER_ACHIEVEMENT_7,
		MONSTER_ACHIEVEMENT_8,
		MONSTER_ACHIEVEMENT_9,
		MONSTER_ACHIEVEMENT_10
	}
	
	protected override bool? IsMedalObtainedSpecific( int aMedal )
	{
		switch( aMedal )
		{
		default:
			return null;
		}
	}
	
	protected override string GetMedalProgressionSpecific( int aMedal )
	{
		switch( aMedal )
		{
		default:
			return null;
		}
	}
	
	protected override float? GetMedalProgressionFloatSpecific( int aMedal )
	{
		switch( aMedal )
		{
		default:
			return null;
		}
	}

	protected override void CheatNearlyGetAllMedalsSpecific()
	{
	}

	protected override bool? UpdateMedalSpecific( int aMedal, int aValue, string aString )
	{
		// Keys look like "Medal7" or "Medal17", and the same key is used for the cap in the shared
		// Medals data.
		string medalName = "Medal" + aMedal;
		switch ( aMedal )
		{
		case ( int )MedalsManager.Medal.MAN_ACHIEVEMENT_7 :
			// Progress never goes down and never passes the cap. Example: stored 3, new 8, cap 5
			// stores 5.
			int value = GameData.medalProgression[ "Medal" + aMedal ];
			value = Mathf.Max( value, aValue );
			if ( value > Data.Shared[ "Medals" ].d[ medalName ].d[ "Data" ].i )
			{
				value = Data.Shared[ "Medals" ].d[ medalName ].d[ "Data" ].i;
			}
			GameData.medalProgression[ medalName ] = value;
			break;	
		case ( int )MedalsManager.Medal.MONSTER_ACHIEVEMENT_7 :
			value = GameData.medalProgression[ "Medal" + aMedal ];
			value = Mathf.Max( value, aValue );
			if ( value > Data.Shared[ "Medals" ].d[ medalName ].d[ "Data" ].i )
			{
				value = Data.Shared[ "Medals" ].d[ medalName ].d[ "Data" ].i;
			}
			GameData.medalProgression[ medalName ] = value;
			break;	
		default:
			return null;
		}
		return true;
	}
	
	protected override void MedalObtained( int aMedal )
	{
		// Casting to Medal and adding "" gives the member name, so 7 becomes "MAN_ACHIEVEMENT_7";
		// a value outside 1–20 gives its digits.
		SteamWrapper.SetAchievement( ( Medal )aMedal + "" );
	}
}
