// Stand-in for UnityEngine.Object, GameObject and Component: objects with a name, a tag, a
// hierarchy of Transforms, an active flag and their components, as the Unity engine keeps them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Flags the root of whatever hierarchy holds the target, even for a child object,
            // unlike Unity, which applies DontDestroyOnLoad only to root GameObjects and
            // components on them and gives a warning for a child.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        private static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.GetComponent(original.GetType());
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindAll(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T)).Cast<T>().ToArray();
        }

        private static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Engine.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public override string ToString()
        {
            // Gives the short type name, as in "Player (GameObject)", unlike Unity, which prints
            // the namespace-qualified name, as in "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        private bool active = true;
        private readonly Transform ownTransform;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            // Every object here gets a RectTransform, unlike Unity, where a new GameObject starts
            // with a plain Transform.
            ownTransform = new RectTransform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public string tag { get; set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            foreach (GameObject g in transform.Descendants()) Engine.Refresh(g);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            Engine.Refresh(this, c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return (Component)GetComponentsInChildren<Component>().FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.Descendants().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
                received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == path[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal virtual void Attach(GameObject gameObject)
        {
            owner = gameObject;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type t) { return owner.GetComponentInChildren(t); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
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
                Engine.Refresh(gameObject, this);
            }
        }
    }

    /// <summary>Copies a GameObject tree as Unity's Instantiate does: every component of every
    /// object, with its serialized fields, references into the copied tree pointed at the copies.</summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, parent, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                // A Transform's place in the tree and its layout were set by CopyTree.
                if (!(pair.Key is Component from) || from is Transform) continue;
                CopyFields(from, pair.Value, from.GetType(), map);
            }
            foreach (GameObject g in root.transform.Descendants()) Engine.Refresh(g);
            return root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            Engine.creating++;
            try
            {
                if (!source.activeSelf) copy.SetActive(false);
                map[source] = copy;
                map[source.transform] = copy.transform;
                foreach (Component c in source.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            finally { Engine.creating--; }
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            ((RectTransform)copy.transform).CopyLayout((RectTransform)source.transform);
            foreach (Transform child in source.transform.children.ToList())
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) : !IsSerialized(f)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map, 0));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (value is System.Array array)
            {
                var copy = System.Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
