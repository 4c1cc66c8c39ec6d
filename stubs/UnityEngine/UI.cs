// Stand-in for Unity's UnityEngine.UI (engine not rebuilt): nothing is drawn and no pointer reaches it; graphics and
// selectables keep the values set.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual bool raycastTarget { get; set; } = true;
	}

	public class Text : Graphic
	{
	}

	public class Image : Graphic
	{
	}

	public class Selectable : MonoBehaviour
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
