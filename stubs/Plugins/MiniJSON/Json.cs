// Stand-in for MiniJSON's Json (Serialize/Deserialize), on Newtonsoft.Json. Deserialize gives what MiniJSON
// gives: Dictionary<string, object>, List<object>, long, double, string, bool or null, and null for text that
// is not JSON.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return Plain(JsonConvert.DeserializeObject<JToken>(json, Settings)); }
			catch (JsonException) { return null; }
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		static object Plain(JToken token)
		{
			if (token == null) return null;
			switch (token.Type)
			{
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
				case JTokenType.Array:
					return token.Select(Plain).ToList();
				case JTokenType.Integer:
					object n = ((JValue)token).Value;
					return n is long ? n : Convert.ToDouble(n);
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
