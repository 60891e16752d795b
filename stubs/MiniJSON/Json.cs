// Replacement for MiniJSON (outside code, absent from the project), written from its callers
// (the iOS Link purchase wrapper): the work is handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Parses JSON into plain values: objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;,
		/// integers as long, other numbers as double, strings, bools and null. Returns null on malformed input.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				return ToPlain(JToken.Parse(json));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		/// <summary>Writes a value (dictionaries, lists, strings, numbers, bools, null) as JSON.</summary>
		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
				case JTokenType.Array:
					return token.Select(ToPlain).ToList();
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Null:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
