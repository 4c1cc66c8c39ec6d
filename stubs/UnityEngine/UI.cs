// Stand-in for Unity's UnityEngine.UI (engine not rebuilt): nothing is drawn and no pointer reaches it; graphics and
// selectables keep the values set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual bool raycastTarget { get; set; } = true;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
	}

	public class Image : MaskableGraphic
	{
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}

	public class Button : Selectable
	{
	}

	public class InputField : Selectable
	{
	}
}
