// Stand-in for Unity's script attributes (engine not rebuilt): inspector hints carry their values only; RequireComponent is honoured by AddComponent.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string aHeader) { header = aHeader; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float aMin, float aMax)
		{
			min = aMin;
			max = aMax;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type aRequiredComponent) { m_Type0 = aRequiredComponent; }

		public RequireComponent(Type aRequiredComponent, Type aRequiredComponent2)
		{
			m_Type0 = aRequiredComponent;
			m_Type1 = aRequiredComponent2;
		}
	}
}
