// Stand-in for the Unity engine (not rebuilt): JsonUtility (public and [SerializeField] fields, as Unity writes them),
// StackTraceUtility and the Profiler.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj);
			return prettyPrint ? System.Text.Json.JsonSerializer.Serialize(System.Text.Json.JsonDocument.Parse(sb.ToString()).RootElement, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }) : sb.ToString();
		}

		static void WriteObject(StringBuilder sb, object obj)
		{
			sb.Append('{');
			bool first = true;
			for (Type t = obj.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Cloner.IsSerialized(f)) continue;
					if (!first) sb.Append(',');
					first = false;
					sb.Append(System.Text.Json.JsonSerializer.Serialize(f.Name)).Append(':');
					WriteValue(sb, f.GetValue(obj), f.FieldType);
				}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object value, Type type)
		{
			switch (value)
			{
				case null: sb.Append(type == typeof(string) ? "\"\"" : typeof(IList).IsAssignableFrom(type) ? "[]" : typeof(Object).IsAssignableFrom(type) ? "{\"instanceID\":0}" : "{}"); break;
				case string s: sb.Append(System.Text.Json.JsonSerializer.Serialize(s)); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case Enum e: sb.Append(Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture)); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
				case Object o: sb.Append("{\"instanceID\":").Append(o.GetInstanceID()).Append('}'); break;
				case IConvertible c when value.GetType().IsPrimitive: sb.Append(c.ToString(CultureInfo.InvariantCulture)); break;
				case IList list:
					sb.Append('[');
					for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); WriteValue(sb, list[i], list[i]?.GetType() ?? typeof(object)); }
					sb.Append(']');
					break;
				default: WriteObject(sb, value); break;
			}
		}
	}

	public static class StackTraceUtility
	{
		/// <summary>
		/// Frames come out in .NET's own text format, whereas Unity writes each as Class:Method
		/// (args) (at file:line).
		/// </summary>
		public static string ExtractStackTrace() { return new System.Diagnostics.StackTrace(1, true).ToString(); }
	}

	public static class Profiler
	{
		/// <summary>
		/// Always 0 in this stub, whereas Unity returns the object's native memory use in the
		/// Editor and development players.
		/// </summary>
		public static int GetRuntimeMemorySize(UnityEngine.Object o) { return 0; }
	}
}
