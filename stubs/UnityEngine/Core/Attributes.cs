// Stand-in for Unity's inspector/serialisation attributes (UnityEngine.SerializeField, HideInInspector, Header, ...).
using System;
namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// Header, Range and Tooltip drop their arguments here, unlike Unity, which keeps them in
	/// public fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public sealed class MultilineAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public sealed class RequireComponent : Attribute { internal readonly Type m_Type; public RequireComponent(Type type) { m_Type = type; } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class DisallowMultipleComponent : Attribute { }
}
