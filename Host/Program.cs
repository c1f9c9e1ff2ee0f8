using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine host's part. It registers the scenes and prefabs, loads the start scene, then runs the
/// commands of a script (the file named by the argument, else standard input), one a line.
/// </summary>
public static class Program
{
    static bool registered;

    public static void Main(string[] args)
    {
        Start();
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            string output = Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!Engine.QuitRequested) Application.Quit();
    }

    /// <summary>Registers the scenes and prefabs (once) and loads the start scene.</summary>
    public static void Start()
    {
        if (!registered) Scenes.Register();
        registered = true;
        Application.LoadLevel(Scenes.Start);
    }

    /// <summary>Runs one command of a script and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, 2);
        string rest = w.Length > 1 ? w[1].Trim() : "";
        int last = rest.LastIndexOf(' '), first = rest.IndexOf(' ');
        string name = last < 0 ? rest : rest.Substring(0, last), value = last < 0 ? "" : rest.Substring(last + 1);
        if (w[0].StartsWith("#")) return "";
        try
        {
            switch (w[0])
            {
                case "": return "";
                case "wait": Wait(Number(rest)); return "";
                case "press": Engine.Press(Key(rest)); return "";
                case "release": Engine.Release(Key(rest)); return "";
                case "touch": Engine.Touch(new Vector2(Number(name), Number(value))); return "";
                case "untouch": Engine.Untouch(); return "";
                case "show": return Show();
                case "quit": Application.Quit(); return "";
                case "click":
                    Button b = Find<Button>(rest);
                    if (b == null) return "no button " + rest;
                    b.onClick.Invoke();
                    return "";
                case "toggle":
                    Toggle t = Find<Toggle>(name);
                    if (t == null) return "no toggle " + name;
                    t.isOn = value == "on";
                    return "";
                case "slide":
                    Slider s = Find<Slider>(name);
                    if (s == null) return "no slider " + name;
                    s.value = Number(value);
                    return "";
                case "type":
                    InputField f = Find<InputField>(first < 0 ? rest : rest.Substring(0, first));
                    if (f == null) return "no input field " + rest;
                    f.text = first < 0 ? "" : rest.Substring(first + 1);
                    f.onEndEdit.Invoke(f.text);
                    return "";
                default: return "unknown command " + w[0];
            }
        }
        catch (FormatException) { return "bad number in: " + line; }
        catch (ArgumentException) { return "unknown key in: " + line; }
        catch (Exception e) { return "Error: " + (e.InnerException ?? e); }
    }

    /// <summary>Runs the frames of that many seconds, each giving outside work (the server's replies) a millisecond.</summary>
    static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--) { Engine.RunFrames(1); System.Threading.Thread.Sleep(1); }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }

    /// <summary>The active, interactable control of that name that the game keeps on the screen.</summary>
    static T Find<T>(string name) where T : Selectable
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && c.enabled && c.interactable && Shown(c));
    }

    /// <summary>Not moved off the screen: from wherever it is anchored, its offset (its own and its parents') stays
    /// within the screen's width and height. FindObjectsOfType already leaves out the inactive.</summary>
    static bool Shown(Component c)
    {
        Vector2 p = Vector2.zero;
        for (Transform t = c.transform; t != null; t = t.parent) if (t is RectTransform) p += ((RectTransform)t).anchoredPosition;
        return Mathf.Abs(p.x) <= Screen.width && Mathf.Abs(p.y) <= Screen.height;
    }

    /// <summary>The loaded scene, then what a player reads: every Text shown, with its object's path.</summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder("scene: " + Application.loadedLevelName);
        foreach (Text t in Object.FindObjectsOfType<Text>())
            if (t.enabled && Shown(t) && !string.IsNullOrEmpty(t.text))
                s.Append("\n" + Path(t.transform) + ": " + t.text);
        return s.ToString();
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
