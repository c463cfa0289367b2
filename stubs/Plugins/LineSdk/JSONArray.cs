// Stand-in for the JSONArray class that comes with the LINE game SDK (global namespace): a list whose
// ToString is its JSON text, e.g. ["id"].
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONArray
{
	readonly JArray items = new JArray();

	public void Add(object item) { items.Add(item); }

	public override string ToString() { return items.ToString(Formatting.None); }
}
