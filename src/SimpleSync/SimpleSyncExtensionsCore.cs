/*
 * Extension methods that read or write a reflected member the same way whether it is a property or
 * a field. Any other member kind reads as null and is ignored on write.
 */
using System.Reflection;
using UnityEngine;

namespace SimpleSync
{
	public static class SimpleSyncExtensionsCore
	{
		public static object GetValue(this MemberInfo _memberInfo, object _obj)
		{
			if (_memberInfo is PropertyInfo)
				return ((PropertyInfo)_memberInfo).GetValue(_obj, null);

			if (_memberInfo is FieldInfo)
				return ((FieldInfo)_memberInfo).GetValue(_obj);

			return null;
		}

		public static void SetValue(this MemberInfo _memberInfo, object _obj, object _value)
		{
			if (_memberInfo is PropertyInfo)
			{
				((PropertyInfo)_memberInfo).SetValue(_obj, _value, null);
				return;
			}

			if (_memberInfo is FieldInfo)
				((FieldInfo)_memberInfo).SetValue(_obj, _value);
		}
	}
}
