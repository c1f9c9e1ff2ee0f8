using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// A persistent listener of a button, toggle, slider or input field, as a scene file holds one: a target, a method and
/// a fixed argument (or the event's own value when Dynamic). Being fields, it is copied and remapped with its object.
/// </summary>
public class Wire : MonoBehaviour
{
    public Object Target;
    public string Method;
    public string Arg;
    public bool Dynamic;

    void Awake()
    {
        // Runtime listeners are not part of an object's data: a clone starts with none but its wires
        Button b = GetComponent<Button>();
        Toggle t = GetComponent<Toggle>();
        Slider s = GetComponent<Slider>();
        InputField f = GetComponent<InputField>();
        if (b) b.onClick.AddListener(() => Call(null));
        if (t) t.onValueChanged.AddListener(v => Call(v));
        if (s) s.onValueChanged.AddListener(v => Call(v));
        if (f) f.onEndEdit.AddListener(v => Call(v));
    }

    void Call(object value)
    {
        object[] args = Dynamic ? new[] { value } : Arg == null ? new object[0] : new object[] { Arg };
        var m = Target.GetType().GetMethods().First(x => x.Name == Method && x.GetParameters().Length == args.Length);
        if (!Dynamic && Arg != null) args[0] = Convert.ChangeType(Arg, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
        m.Invoke(Target, args);
    }
}

/// <summary>Names a copy made at run time after its place under its parent (PerkChoice1 ...), so a script can click one.</summary>
public class PlaceName : MonoBehaviour
{
    public string Prefix;

    void OnEnable()
    {
        for (int i = 0; transform.parent != null && i < transform.parent.childCount; i++)
            if (transform.parent.GetChild(i) == transform) name = Prefix + (i + 1);
    }
}

/// <summary>
/// Small builders for scene objects and prefabs. Roots are made inactive, so nothing wakes before its fields are set;
/// Wake activates the roots of a scene at the end of its builder.
/// </summary>
static class Build
{
    static readonly List<GameObject> roots = new List<GameObject>();

    public static GameObject Go(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name);
        if (parent == null) { go.SetActive(false); roots.Add(go); }
        else go.transform.SetParent(parent);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        return Go(name, parent, new[] { typeof(RectTransform) }.Concat(types).ToArray());
    }

    public static Transform Group(string name, Transform parent, params Type[] types) { return Ui(name, parent, types).transform; }
    public static T Get<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }
    public static T Add<T>(string name, Transform parent) where T : Component { return Ui(name, parent, typeof(T)).GetComponent<T>(); }
    public static GameObject Off(GameObject go) { go.SetActive(false); return go; }
    public static T Art<T>(string path) where T : Object { return Resources.Load<T>(path); }

    /// <summary>A label: a SweetText showing the text of a key, or a plain Text that code fills.</summary>
    public static Text Txt(Transform parent, string name, string key = null)
    {
        Text t = Ui(name, parent, key == null ? typeof(Text) : typeof(SweetText)).GetComponent<Text>();
        t.text = key ?? "";
        return t;
    }

    public static Wire On(Component c, Object target, string method, object arg = null, bool dynamic = false)
    {
        Wire w = c.gameObject.AddComponent<Wire>();
        w.Target = target; w.Method = method; w.Dynamic = dynamic;
        w.Arg = arg == null ? null : Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
        return w;
    }

    /// <summary>A button with a label (key null: a plain Text that code fills), calling target.method(arg).</summary>
    public static Button Btn(Transform parent, string name, string key, Object target = null, string method = null, object arg = null)
    {
        Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        Txt(b.transform, "Label", key);
        if (target != null) On(b, target, method, arg);
        return b;
    }

    public static Text Label(Component c) { return c.transform.GetChild(0).GetComponent<Text>(); }

    /// <summary>A toggle, slider or input field whose new value goes to target.method(value).</summary>
    public static T Control<T>(Transform parent, string name, Object target, string method) where T : Component
    {
        T c = Add<T>(name, parent);
        On(c, target, method, null, true);
        return c;
    }

    public static AnimationCurve Linear() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

    public static void Wake()
    {
        GameObject[] all = roots.ToArray();
        roots.Clear();
        foreach (GameObject go in all) go.SetActive(true);
    }

    /// <summary>Turns a root built here into a prefab asset, loadable by path when one is given.</summary>
    public static GameObject Prefab(GameObject go, string path = null)
    {
        roots.Remove(go);
        if (path == null) Engine.MakePrefab(go); else Engine.RegisterPrefab(path, go);
        return go;
    }
}
