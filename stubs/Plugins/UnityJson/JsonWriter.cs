// Stand-in for UnityJson's JsonWriter (a LitJson-style writer into a StringBuilder). Only flat objects are
// written: {"name":value,...}, values as JSON (strings quoted, numbers invariant, true/false, null).
using System.Text;
using Newtonsoft.Json;

namespace UnityJson
{
	public class JsonWriter
	{
		readonly StringBuilder sb;
		bool first;

		public JsonWriter(StringBuilder sb) { this.sb = sb; }

		public void WriteObjectStart() { sb.Append('{'); first = true; }

		public void WriteObjectEnd() { sb.Append('}'); first = false; }

		public void WritePropertyName(string name)
		{
			if (!first) sb.Append(',');
			first = false;
			sb.Append(JsonConvert.ToString(name)).Append(':');
		}

		public void Write(bool value) { sb.Append(value ? "true" : "false"); }

		public void Write(object value) { sb.Append(JsonConvert.SerializeObject(value)); }
	}
}
