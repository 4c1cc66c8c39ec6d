// Stand-in for Unity's LayerMask (engine not rebuilt): a layer bit mask, int conversions, and name<->number lookups over a fixed layer table.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the game's layers. 11..21 are the numbers CameraCullingHelper and the
		// hard-coded masks in src use; MonsterParent and Skybox are named in src without a number, so they take free slots.
		private static readonly string[] layerNames = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Skybox", "MonsterParent", "", "Monster", "Man", "Buildings", "Misc", "Projectiles",
			"Units", "Minions", "Civilians", "PickUps", "Crates", "Debris", "", "",
			"", "", "", "", "", "", "", ""
		};

		private int m_Mask;

		public static implicit operator int(LayerMask aMask) { return aMask.m_Mask; }

		public static implicit operator LayerMask(int aValue)
		{
			LayerMask mask;
			mask.m_Mask = aValue;
			return mask;
		}

		// -1 when no layer has that name.
		public static int NameToLayer(string aLayerName)
		{
			if (string.IsNullOrEmpty(aLayerName)) { return -1; }
			for (int i = 0; i < layerNames.Length; i++)
			{
				if (layerNames[i] == aLayerName) { return i; }
			}
			return -1;
		}

		// "" for an unnamed or out-of-range layer.
		public static string LayerToName(int aLayer)
		{
			if (aLayer < 0 || aLayer >= layerNames.Length) { return ""; }
			return layerNames[aLayer];
		}
	}
}
