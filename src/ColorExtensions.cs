using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorExtensions
{
	/// <summary>
	/// An opaque colour from 0-255 channel values, for example (15, 13, 9) for a near black. The
	/// colour it is called on is not used.
	/// </summary>
	public static Color RGB(this Color aColor, int aRed, int aGreen, int aBlue)
	{
		return new Color(aRed / 255f, aGreen / 255f, aBlue / 255f, 1f);
	}
}
