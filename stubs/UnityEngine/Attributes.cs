// Stand-in for the Unity engine: the attributes that scripts put on classes, fields and methods.
// They only mark; RequireComponent is honoured by AddComponent, SerializeField by the scene wiring.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Header, Space and Tooltip derive straight from System.Attribute here; Unity derives them
	/// from PropertyAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : System.Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : System.Attribute
	{
		public readonly float height;

		public SpaceAttribute(float height)
		{
			this.height = height;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : System.Attribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : System.Attribute
	{
		public readonly string menuItem;

		public ContextMenu(string itemName)
		{
			menuItem = itemName;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		internal readonly Type[] mTypes;

		public RequireComponent(Type requiredComponent)
		{
			mTypes = new Type[] { requiredComponent };
		}

		/// <summary>
		/// Unity also offers a three-type constructor; this stub stops at two.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			mTypes = new Type[] { requiredComponent, requiredComponent2 };
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : System.Attribute
	{
		public string fileName { get; set; }

		public string menuName { get; set; }

		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : System.Attribute
	{
	}
}
