// Replacement of the JSON DOM asset: a parsed JSON value with its children, string and number.
using System.Collections.Generic;

public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public string str;
	public double n;

	public JSONObject(string json) { }

	public JSONObject this[string key] { get { return null; } }
}
