// Stand-in for the Unity engine (not rebuilt): builds a prefab template from the plain JSON form that replaces
// Unity's prefab files here:
//   { "name": "Wnd", "active": true, "components": { "Type": { "field": value, ... } }, "children": [ ... ] }
// An object carries one component of each type named; a list of field sets ("Type": [ { ... }, { ... } ]) adds one each.
// A serialized field (public or [SerializeField], the fields Instantiate copies; else a settable property) of a GameObject/Component type, or an array/List of them,
// takes a path below the prefab root ("" is the root) or "@path" of another prefab; any other field its literal value
// (objects set members by name, arrays fill arrays/Lists or a vector's fields in order).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static int s_ScannedAssemblies;

		/// <summary>The prefab of the file (or of the text given, the file naming it in messages).</summary>
		internal static GameObject Build(string file, Action<GameObject> register, string text = null)
		{
			using JsonDocument doc = JsonDocument.Parse(text ?? File.ReadAllText(file),
				new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
			GameObject root = BuildNode(doc.RootElement, null, pending, file);
			root.m_IsAsset = true;
			register(root);
			foreach (KeyValuePair<Component, JsonElement> p in pending)
				foreach (JsonProperty field in p.Value.EnumerateObject())
					SetMember(p.Key, field.Name, field.Value, root, file);
			return root;
		}

		static GameObject BuildNode(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string file)
		{
			GameObject go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
				go.m_IsAsset = false;
			}
			if (node.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
			if (node.TryGetProperty("components", out JsonElement components))
				foreach (JsonProperty c in components.EnumerateObject())
				{
					Type type = FindComponentType(c.Name);
					if (type == null)
					{
						Debug.LogError(file + ": no component type " + c.Name);
						continue;
					}
					if (c.Value.ValueKind == JsonValueKind.Array)
					{
						foreach (JsonElement each in c.Value.EnumerateArray())
							pending.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(type), each));
						continue;
					}
					Component comp = type == typeof(Transform) ? go.transform : null;
					foreach (Component existing in go.m_Components)
						if (existing.GetType() == type) comp = existing;
					if (comp == null) comp = go.AddComponent(type);
					if (c.Value.ValueKind == JsonValueKind.Object) pending.Add(new KeyValuePair<Component, JsonElement>(comp, c.Value));
				}
			if (node.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray())
					BuildNode(child, go.transform, pending, file);
			return go;
		}

		static void SetMember(object target, string name, JsonElement value, GameObject root, string file)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null && !f.IsStatic)
				{
					if (target is Component && t.Assembly != typeof(Component).Assembly && !Cloner.IsSerialized(f))
						Debug.LogError(file + ": " + t.Name + "." + name + " is not a serialized field (public or [SerializeField]); Instantiate would not copy it");
					else
						f.SetValue(target, Convert(value, f.FieldType, root, file));
					return;
				}
				// Unity's serializer fills only fields, but here a settable, non-indexed property
				// of that name is set as well when no field matches.
				PropertyInfo p = t.GetProperty(name, Members);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					p.SetValue(target, Convert(value, p.PropertyType, root, file));
					return;
				}
			}
			Debug.LogError(file + ": " + target.GetType().Name + " has no field " + name);
		}

		static object Convert(JsonElement v, Type t, GameObject root, string file)
		{
			Type nullable = Nullable.GetUnderlyingType(t);
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType && nullable == null ? Activator.CreateInstance(t) : null;
			if (nullable != null) t = nullable;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return Reference(v.GetString(), t, root, file);
			if (typeof(Object).IsAssignableFrom(t))
			{
				string path = v.GetString();
				return Resources.Load(path.StartsWith("@") ? path.Substring(1) : path, t);
			}
			if (t.IsArray && v.ValueKind == JsonValueKind.Array)
			{
				Type element = t.GetElementType();
				Array array = Array.CreateInstance(element, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) array.SetValue(Convert(e, element, root, file), i++);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array)
			{
				Type element = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, element, root, file));
				return list;
			}
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(float) || t == typeof(double)) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDecimal(), t, CultureInfo.InvariantCulture);
			object obj = Activator.CreateInstance(t, true);
			if (v.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, root, file);
				return obj;
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
					if (i < fields.Length) { fields[i].SetValue(obj, Convert(e, fields[i].FieldType, root, file)); i++; }
				return obj;
			}
			Debug.LogError(file + ": cannot read " + v.GetRawText() + " as " + t.Name);
			return t.IsValueType ? obj : null;
		}

		static object Reference(string path, Type t, GameObject root, string file)
		{
			GameObject go;
			if (path.StartsWith("@")) go = Resources.Load<GameObject>(path.Substring(1));
			else go = path.Length == 0 ? root : root.transform.Find(path)?.gameObject;
			if (go == null)
			{
				Debug.LogError(file + ": no object at " + path);
				return null;
			}
			if (t == typeof(GameObject)) return go;
			Component c = go.GetComponent(t);
			if (c == null) Debug.LogError(file + ": no " + t.Name + " on " + path);
			return c;
		}

		static Type FindComponentType(string name)
		{
			lock (s_Types)
			{
				if (s_Types.TryGetValue(name, out Type found)) return found;
				foreach (string assembly in new[] { "Assembly-CSharp", "NGUI" })
					try { Assembly.Load(assembly); } catch (Exception) { }
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				if (assemblies.Length != s_ScannedAssemblies)
				{
					s_ScannedAssemblies = assemblies.Length;
					foreach (Assembly a in assemblies)
					{
						Type[] types;
						try { types = a.GetTypes(); }
						catch (ReflectionTypeLoadException e) { types = e.Types; }
						foreach (Type t in types)
							if (t != null && !t.IsAbstract && typeof(Component).IsAssignableFrom(t))
							{
								// A short name shared by types in several namespaces keeps the
								// first type scanned; the full name always picks one exactly.
								// Unity resolves a prefab's scripts by asset reference rather than
								// by name.
								if (!s_Types.ContainsKey(t.Name)) s_Types[t.Name] = t;
								if (t.FullName != null) s_Types[t.FullName] = t;
							}
					}
				}
				return s_Types.TryGetValue(name, out found) ? found : null;
			}
		}
	}
}
