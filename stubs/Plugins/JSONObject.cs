// Replacement of the JSON DOM asset: a parsed JSON value (Newtonsoft.Json) with its fields, its items (list), string and number.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public string str;
	public double n;

	readonly JToken token;

	public JSONObject(string json) : this(JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })) { }

	JSONObject(JToken token)
	{
		this.token = token;
		foreach (JToken child in token is JObject ? ((JObject)token).PropertyValues() : token.Children())
			list.Add(new JSONObject(child));
		if (token.Type == JTokenType.String)
			str = (string)token;
		else if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
			n = (double)token;
	}

	// The field of that name, or null when there is none.
	public JSONObject this[string key]
	{
		get
		{
			JToken value = token is JObject ? token[key] : null;
			return value == null ? null : new JSONObject(value);
		}
	}
}
