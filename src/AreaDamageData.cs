using System;

/// <summary>
/// Settings for one area damage from the shared "AreaDamage" data. The defaults apply to fields the
/// entry does not set, and to a type that has no entry.
/// </summary>
[Serializable]
public class AreaDamageData
{
	// Seconds before damage starts, so a shockwave hurts once its ring has spread. Level attacks
	// set it to 0 because their effect is already at the impact.
	public float delay = 0f;
	public float damage = 10f;
	// Knockback handed on with the damage; dynamic props and units are launched by it.
	public float strength = 0f;
	// Used when there is no effect whose size the area can follow.
	public float radius = 10f;
	// Seconds of damage after the delay.
	public float duration = 0.5f;
	// Units in the area also get the EMP effect.
	public bool emp = false;
}
