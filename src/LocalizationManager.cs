/*
 * Serves UI strings from a JSON text asset at texts/<language> under Resources, loaded on first
 * lookup and reloaded when the language changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class LocalizationManager
{
    public static string TextLocation = "texts/";

    static string currentLocalization = "english";

    static Dictionary<string, string> strings;


    public static string GetString(string key)
    {
        if (strings == null)
            FillStrings();

        string val;
        strings.TryGetValue(key, out val);
        if (val != null)
            return val;

        // A missing key returns a marker text, never null, so the gap shows on screen.
        return "LOC_MISSING: " + key;
    }

    public static string GetFormattedString(string key, params object[] args)
    {
        var baseString = GetString(key);


        
        // Arguments fill {0}, {1} and so on; string.Format throws a FormatException when a
        // placeholder index has no argument.
        return string.Format(baseString, args);
    }

    static void FillStrings()
    {
        strings = new Dictionary<string, string>();
        TextAsset text = Resources.Load<TextAsset>(TextLocation + currentLocalization);
        JObject json = JObject.Parse(text.text);

        foreach (var x in json)
        {
            strings.Add(x.Key, x.Value.ToString());
        }
    }

    public static void ChangeLocalization(string loc)
    {
        currentLocalization = loc;
        FillStrings();
    }
}
