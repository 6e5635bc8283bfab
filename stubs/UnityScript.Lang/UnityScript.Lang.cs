// A small replacement for the UnityScript runtime library (see README.md): the dynamic array and
// the late-bound calls that the scripts make, done by reflection by member name.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityScript.Lang
{
	public class Array : ArrayList { }

	public static class UnityRuntimeServices
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public;

		// Calls the named public method with the given arguments.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType) =>
			target.GetType().GetMethods(Members).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);

		// Reads the named public field or property; on a GameObject, from the first of its
		// components that has one (null when none has).
		public static object GetProperty(object target, string name)
		{
			if (target is UnityEngine.GameObject go)
			{
				foreach (UnityEngine.Component c in go.GetComponentsInChildren(typeof(UnityEngine.Component)).Where(c => c.gameObject == go))
					if (Member(c, name, out object found)) return found;
				return null;
			}
			return Member(target, name, out object value) ? value : null;
		}

		static bool Member(object target, string name, out object value)
		{
			Type type = target.GetType();
			FieldInfo field = type.GetField(name, Members);
			PropertyInfo property = field == null ? type.GetProperty(name, Members) : null;
			value = field != null ? field.GetValue(target) : property?.GetValue(target);
			return field != null || property != null;
		}
	}
}
