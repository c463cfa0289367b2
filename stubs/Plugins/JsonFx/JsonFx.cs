// Stand-in for JsonFx.Json (JsonReader/JsonWriter), handing the work on to Newtonsoft.Json. Objects map by
// public fields and properties; members the text has and the class lacks are ignored. Read untyped
// (object or Dictionary<string, object>), objects come back as Dictionary<string, object>, arrays as
// object[], whole numbers as int (long when larger), other numbers as double.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			if (string.IsNullOrEmpty(value)) return null;
			if (type == typeof(object) || type == typeof(Dictionary<string, object>))
				return Plain(JsonConvert.DeserializeObject<JToken>(value, Settings));
			return JsonConvert.DeserializeObject(value, type, Settings);
		}

		static object Plain(JToken token)
		{
			if (token == null) return null;
			switch (token.Type)
			{
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
				case JTokenType.Array:
					return token.Select(Plain).ToArray();
				case JTokenType.Integer:
					object n = ((JValue)token).Value;
					if (n is long l) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
					return Convert.ToDouble(n);
				default:
					return ((JValue)token).Value;
			}
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonReader.Settings);
		}
	}
}
