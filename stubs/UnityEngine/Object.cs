// Stand-in of the Unity engine: UnityEngine.Object, the base of engine objects, with its fake null, Destroy and Instantiate
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] internal readonly int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return this == other as Object; }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj) { if (obj && !Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are gathered, so FindObjectsOfType<GameObject>() gives an empty
            // array and FindObjectOfType<GameObject>() gives null here, whereas Unity returns the
            // active GameObjects.
            return Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static Object Instantiate(Object original) { return Clone(original, null, Quaternion.identity); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

        // Clones the hierarchy of a GameObject (or of a Component's object), remaps references into it, then wakes it
        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject o = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject c = CloneTree(o, null, map);
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component) CopyFields(p.Key, p.Value, typeof(Component), map);
            c.name = o.name + "(Clone)";
            c.transform.position = position ?? o.transform.position;
            c.transform.rotation = position == null ? o.transform.rotation : rotation;
            c.SetActive(o.prefab || o.activeSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject c = new GameObject(o.name);
            c.active = parent != null && o.activeSelf;
            c.tag = o.tag;
            c.layer = o.layer;
            map[o] = c;
            foreach (Component k in o.components)
                map[k] = k is Transform && k.GetType() == typeof(Transform) ? c.transform : c.Attach(k.GetType());
            if (parent != null) c.transform.Attach(parent);
            foreach (Transform child in o.transform) CloneTree(child.gameObject, c.transform, map);
            return c;
        }

        // Unity's serialization rules: engine types keep all their fields, scripts their public serializable ones
        static void CopyFields(object src, object dst, Type stop, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != stop && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (engine || f.IsPublic && !f.IsInitOnly && Serialized(f.FieldType)))
                        f.SetValue(dst, Copy(f.GetValue(src), map));
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
                || t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) { Object r; return map.TryGetValue(o, out r) ? r : o; }
            if (v == null || v is string || v.GetType().IsValueType) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            Type t = v.GetType();
            if (v is IList && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(Copy(e, map));
                return n;
            }
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return v;
            object d = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, d, typeof(object), map);
            return d;
        }
    }
}
