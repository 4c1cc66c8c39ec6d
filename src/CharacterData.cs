using UnityEngine;

/// <summary>
/// One registered character, a man or a monster, as CharacterManager builds it. GetCharacter finds it
/// by the man's or the monster proxy's object.
/// </summary>
public class CharacterData
{
	/// <summary>
	/// The character types under the name Rumble compares with; they are the CharacterManager.Types
	/// values, so they compare with type directly.
	/// </summary>
	public static class TYPES
	{
		public const CharacterManager.Types Man = CharacterManager.Types.Man;
	}
	
	public CharacterManager.Types type;
	public string name;
	// Null for an AI monster, which has no camera.
	public GameObject camera;
	public Man man;
	public ManData manData;
	public Monster monster;
	public MonsterData monsterData;
	public Rewired.Player player;
	public GameObject currentObjectUnderMouse;
	
	private ViewportPanel viewportPanelReference;
	
	/// <summary>
	/// The character's viewport, set by GamePanel when it builds the viewports. The man or monster
	/// reads the same panel through its own viewportPanel field, so setting it here sets that too.
	/// </summary>
	public ViewportPanel viewPortPanel
	{
		get { return viewportPanelReference; }
		set
		{
			viewportPanelReference = value;
			if (man != null) man.viewportPanel = value;
			if (monster != null) monster.viewportPanel = value;
		}
	}
}
