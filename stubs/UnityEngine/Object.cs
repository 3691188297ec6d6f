// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
// Plain C#: a destroyed Object compares equal to null, Instantiate copies a hierarchy and remaps
// references into the copy, and the lifecycle messages are sent by Player (Player.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static void Destroy(Object obj) { Player.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { Player.DestroyNow(obj); }
        /// <summary>
        /// This stub does nothing here. In Unity the object would survive a scene load, but
        /// Player.Reset clears every object regardless.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Cloner.Clone(go);
            if (original is Component c) return Cloner.Clone(c.gameObject).GetComponent(c.GetType());
            // Any other Object comes back as the same instance in this stub. Unity's Instantiate
            // returns a new copy of it.
            return original;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Every new GameObject gets a RectTransform in this stub. Unity's new GameObject gets a
        /// plain Transform.
        /// </summary>
        public GameObject(string name) { this.name = name; Attach(new RectTransform()); Player.Register(this); }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Player.Activated(this);
            else if (was && !now) Player.Deactivated(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            Player.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { foreach (Component c in components) if (!c.destroyed && c is T t) return t; return default(T); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// If no script has the method, this stub skips it silently, while Unity's SendMessage logs
        /// an error by default. Also, only methods with exactly one parameter are found here,
        /// whereas Unity also calls a same-named method that takes no parameters.
        /// </summary>
        public void SendMessage(string method, object arg) { foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) Player.Send(mb, method, arg); }

        /// <summary>Active objects only; a path "a/b/c" is followed from a root object.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Player.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (parts.Length == 1)
                {
                    GameObject hit = FindActiveByName(root, name);
                    if (hit != null) return hit;
                }
                else if (root.name == parts[0])
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        private static GameObject FindActiveByName(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform) { GameObject hit = FindActiveByName(child.gameObject, name); if (hit != null) return hit; }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public RectTransform rectTransform { get { return go.transform as RectTransform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken) Player.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time, -1); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }

    /// <summary>Copies a hierarchy as Instantiate does: fields that a scene would serialize are copied,
    /// and every reference into the copied hierarchy is pointed at the copy.</summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            using (Player.Suspend())
            {
                copy = CopyObjects(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component src && !(src is Transform && !(src is RectTransform)))
                        CopyFields(src, (Component)pair.Value, map);
            }
            if (copy.activeInHierarchy) Player.Activated(copy);
            return copy;
        }

        private static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.SetActive(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components.Skip(1))
                if (!c.destroyed) map[c] = dst.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            if (parent != null) dst.transform.SetParent(parent, false);
            foreach (Transform child in src.transform.Cast<Transform>().ToList())
                CopyObjects(child.gameObject, dst.transform, map);
            return dst;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("DG."));
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "go" || f.IsInitOnly && !engineType || f.IsNotSerialized) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = f.GetValue(src);
                    object copied = CopyValue(value, map, engineType);
                    if (copied != Skip) f.SetValue(dst, copied);
                }
            }
        }

        private static readonly object Skip = new object();

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            // Delegate fields are copied into the clone with their targets remapped. Unity's
            // Instantiate does not serialize delegates, so in Unity those fields keep the values
            // the new instance was constructed with.
            if (value is Delegate d) return Remap(d, map);
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, engineType), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, engineType));
                return copy;
            }
            if (value is Events.UnityEventBase ev) return ev.CloneRemapped(d2 => Remap(d2, map));
            if (engineType || t.IsSerializable)
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, engineType));
                return copy;
            }
            return Skip;
        }

        private static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            if (d == null) return null;
            Delegate[] parts = d.GetInvocationList();
            Delegate result = null;
            foreach (Delegate p in parts)
            {
                Delegate r = p;
                if (p.Target is Object target && map.TryGetValue(target, out Object mapped))
                    r = Delegate.CreateDelegate(p.GetType(), mapped, p.Method);
                result = Delegate.Combine(result, r);
            }
            return result;
        }
    }
}
