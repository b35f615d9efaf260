// Stand-in for Unity's Object.Instantiate: a deep clone of a GameObject tree (or of the tree of a component's
// object, returning the matching component). Each component is created fresh (its field initializers run) and gets
// the fields Unity would serialize: public or [SerializeField] fields of primitives, enums, strings, Unity structs,
// UnityEngine.Object references, arrays and List<T> of those. References into the cloned tree point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Clone
	{
		internal static Object Of(Object original)
		{
			GameObject go = (original is Component) ? ((Component)original).gameObject : original as GameObject;
			if (go == null) return original;        // plain assets are shared
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Node(go, null, map);
			root.transform.localPosition = go.transform.position;
			foreach (KeyValuePair<object, object> p in map)
			{
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			}
			// the clone is a scene root; Awake runs at once on its active components
			if (root._active_self) Engine.AwakeTree(root);
			return (Object)map[original];
		}

		static GameObject Node(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject((parent == null) ? src.name + "(Clone)" : src.name, parent == null);
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst._active_self = src._active_self;
			dst.transform.CopyLocal(src.transform);
			if (parent != null)
			{
				dst.transform._parent = parent;
				parent._children.Add(dst.transform);
			}
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Engine.Attach(dst, n);
				map[c] = n;
			}
			foreach (Transform child in src.transform._children)
			{
				if (!child._destroyed) Node(child.gameObject, dst.transform, map);
			}
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Engine.DECLARED))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!Serialized(f.FieldType)) continue;
					f.SetValue(dst, Map(f.GetValue(src), map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Single(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Single(t.GetGenericArguments()[0]);
			return Single(t);
		}

		static bool Single(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine");
		}

		// copies arrays and lists; references into the cloned tree go to the clones
		static object Map(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in (IList)v) l.Add(Map(x, map));
				return l;
			}
			return v;
		}
	}
}
