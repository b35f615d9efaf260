// A start in a process that has run the game before (the tests start it again and again) begins, like a new
// process, with the game's static fields as they were before its first start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

static class Statics
{
	static Dictionary<FieldInfo, object> _first;

	public static void Restore()
	{
		IEnumerable<FieldInfo> fields = typeof(Statics).Assembly.GetTypes()
			.Where(t => t.Namespace == null && !t.IsGenericTypeDefinition && t != typeof(Statics))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (_first == null)
		{
			_first = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> f in _first) f.Key.SetValue(null, Copy(f.Value));
	}

	// arrays and lists (Happy's shared add_point list) are filled in place, so each start gets a fresh copy
	static object Copy(object value)
	{
		Array a = value as Array;
		if (a != null) return a.Clone();
		if (value is System.Collections.ArrayList) return new System.Collections.ArrayList((System.Collections.ArrayList)value);
		return value;
	}
}
