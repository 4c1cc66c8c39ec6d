using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Medal progress is kept in GameData.medalProgression under "Medal" + number, against the target
/// in the shared "Medals" table (Medals["MedalN"]["Data"]). A medal is obtained once its progress
/// reaches its target. The subclass answers single medals in the *Specific hooks; a null answer
/// leaves the decision to these base rules.
/// </summary>
[System.Serializable]
public abstract class MedalsBaseManager
{
	/// <summary>
	/// Every medal of the shared table gets a progress entry, so the subclass can index them
	/// directly.
	/// </summary>
	public MedalsBaseManager()
	{
		if (GameData.medalProgression == null)
		{
			GameData.medalProgression = new Dictionary<string, int>();
		}
		foreach (string medalName in Data.Shared["Medals"].d.Keys)
		{
			if (!GameData.medalProgression.ContainsKey(medalName))
			{
				GameData.medalProgression[medalName] = 0;
			}
		}
	}

	protected abstract bool? IsMedalObtainedSpecific(int aMedal);
	protected abstract string GetMedalProgressionSpecific(int aMedal);
	protected abstract float? GetMedalProgressionFloatSpecific(int aMedal);
	protected abstract void CheatNearlyGetAllMedalsSpecific();
	protected abstract bool? UpdateMedalSpecific(int aMedal, int aValue, string aString);

	/// <summary>
	/// Called once, when an update makes a medal obtained.
	/// </summary>
	protected virtual void MedalObtained(int aMedal)
	{
		Debug.Log("[MedalsBaseManager] Medal obtained: " + aMedal);
	}

	public bool IsMedalObtained(int aMedal)
	{
		bool? obtained = IsMedalObtainedSpecific(aMedal);
		if (obtained.HasValue) return obtained.Value;
		return GetProgress(aMedal) >= GetTarget(aMedal);
	}

	/// <summary>
	/// By default the progress goes up by aValue and stops at the target; aString is the event key
	/// that caused the update. The progress is saved with the profile by the caller.
	/// </summary>
	public void UpdateMedal(int aMedal, int aValue, string aString)
	{
		bool wasObtained = IsMedalObtained(aMedal);
		if (!UpdateMedalSpecific(aMedal, aValue, aString).HasValue)
		{
			GameData.medalProgression["Medal" + aMedal] = Mathf.Min(GetTarget(aMedal), GetProgress(aMedal) + aValue);
		}
		if (!wasObtained && IsMedalObtained(aMedal))
		{
			MedalObtained(aMedal);
		}
	}

	/// <summary>
	/// For example "3 / 10".
	/// </summary>
	public string GetMedalProgression(int aMedal)
	{
		string progression = GetMedalProgressionSpecific(aMedal);
		if (progression != null) return progression;
		return GetProgress(aMedal) + " / " + GetTarget(aMedal);
	}

	/// <summary>
	/// A progress loaded from an older profile may lack the medal; it counts as 0.
	/// </summary>
	private int GetProgress(int aMedal)
	{
		int progress;
		GameData.medalProgression.TryGetValue("Medal" + aMedal, out progress);
		return progress;
	}

	private int GetTarget(int aMedal)
	{
		return Data.Shared["Medals"].d["Medal" + aMedal].d["Data"].i;
	}
}
