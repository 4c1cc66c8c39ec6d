// Stand-in for Rewired's controller maps (ControllerMap, KeyboardMap, MouseMap, JoystickMap; Rewired not rebuilt): the action bindings live in Rewired's editor data, so a map only records its category, layout and enabled flag.
namespace Rewired
{
	public class ControllerMap
	{
		public string categoryName { get; private set; }
		public string layoutName { get; private set; }
		public bool enabled { get; set; }

		internal ControllerMap(string aCategoryName, string aLayoutName)
		{
			categoryName = aCategoryName;
			layoutName = aLayoutName;
		}
	}

	public sealed class KeyboardMap : ControllerMap
	{
		internal KeyboardMap(string aCategoryName, string aLayoutName) : base(aCategoryName, aLayoutName)
		{
		}
	}

	public sealed class MouseMap : ControllerMap
	{
		internal MouseMap(string aCategoryName, string aLayoutName) : base(aCategoryName, aLayoutName)
		{
		}
	}

	public sealed class JoystickMap : ControllerMap
	{
		internal JoystickMap(string aCategoryName, string aLayoutName) : base(aCategoryName, aLayoutName)
		{
		}
	}
}
