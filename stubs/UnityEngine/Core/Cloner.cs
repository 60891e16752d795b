// Stand-in for the Unity engine (not rebuilt): Object.Instantiate. Copies a GameObject tree with its components'
// serialized fields (public or [SerializeField], as Unity serializes them); references to objects inside the
// copied tree point at their copies, references outside stay as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowClone();
				if (original.GetType().Assembly == typeof(Object).Assembly)
					for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(Fields))
							f.SetValue(copy, CopyEngineValue(f.GetValue(original), new Dictionary<Object, Object>(), 0));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			EngineLoop.s_Building++;
			try
			{
				clone = CloneTree(source, map);
				clone.m_IsAsset = true;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyComponent(c, (Component)pair.Value, map);
				clone.name = source.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, worldSpace);
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
				clone.m_IsAsset = false;
			}
			finally { EngineLoop.s_Building--; }
			EngineLoop.SyncTree(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, true);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			go.transform.CopyLocal(source.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(childCopy.transform);
				childCopy.m_IsAsset = false;
			}
			return go;
		}

		static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
		{
			if (source is Behaviour b) ((Behaviour)target).enabled = b.enabled;
			bool engineType = source.GetType().Assembly == typeof(Component).Assembly;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (engineType) f.SetValue(target, CopyEngineValue(f.GetValue(source), map, 0));
					else if (IsSerialized(f)) f.SetValue(target, CloneValue(f.GetValue(source), f.FieldType, map, 0));
				}
		}

		/// <summary>The stand-in's own components: every field is copied, its collections and helper objects deeply.</summary>
		static object CopyEngineValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value is Delegate || depth > 10) return value;
			if (value is Object) return Remap(value, map);
			Type t = value.GetType();
			if (t.IsValueType) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyEngineValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IDictionary dict)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyEngineValue(e.Value, map, depth + 1);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyEngineValue(item, map, depth + 1));
				return copy;
			}
			if (t.Assembly != typeof(Object).Assembly) return value;
			object obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(Fields))
					f.SetValue(obj, CopyEngineValue(f.GetValue(value), map, depth + 1));
			return obj;
		}

		/// <summary>Whether Unity would serialize (and so copy) this field of a script.</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Arrays or lists of arrays or lists pass this check too, though Unity does not
			// serialize such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsPointer) return false;
			// Every other value type counts as serializable here, while Unity serializes only
			// structs marked [Serializable] and its own built-in ones; CloneValue then copies such
			// a value whole, fields Unity would skip included.
			if (t.IsValueType) return true;
			return t.IsClass && t.IsSerializable && !t.IsAbstract && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
		}

		static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			// A null stays null in this stub, while Unity's serialization gives a null array, list
			// or custom serializable class field of a script a new empty instance in the copy.
			if (value == null) return null;
			if (value is Object) return Remap(value, map);
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (value is Array array)
			{
				Type element = t.GetElementType();
				Array copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), element, map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = t.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CloneValue(item, element, map, depth));
				return copy;
			}
			if (depth >= 10) return null;
			object obj = Activator.CreateInstance(t, true);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(Fields))
					if (IsSerialized(f)) f.SetValue(obj, CloneValue(f.GetValue(value), f.FieldType, map, depth + 1));
			return obj;
		}
	}
}
