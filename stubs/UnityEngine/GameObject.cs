// Stand-in for the Unity engine's GameObject: a named, tagged object in the scene with a Transform
// and a list of components, active flags, lookups by name, path and tag, and messages by method name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;      // DontDestroyOnLoad
        internal bool inRoots;         // a root of the scene (Resources assets and copies being built are not)
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (inScene) World.AddRoot(this);
        }

        public Transform transform { get { return tr; } }

        public string tag
        {
            get { return tagName; }
            // Any string is taken as a tag here, and null becomes "Untagged"; Unity throws when
            // the tag is not defined in the project's tag list.
            set { tagName = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag) { return tagName == tag; }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; t != null; t = t.parentTr)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            bool wasLive = World.IsLive(this);
            activeSelfFlag = value;
            bool live = World.IsLive(this);
            if (wasLive != live) World.LiveChanged(this, live);
        }

        // --- components ---

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Depth first, on active objects only.
        public T GetComponentInChildren<T>()
        {
            foreach (GameObject g in World.Subtree(this))
            {
                if (!g.activeInHierarchy) continue;
                T found = g.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject g in World.Subtree(this))
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                    if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return World.MakeRectTransform(this);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.required) == null) AddComponent(req.required);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) World.Register(mb);
            return c;
        }

        // --- lookups ---

        public static GameObject Find(string name) { return World.FindByPath(name); }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in World.SceneObjects())
                if (g.tagName == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }

        // --- messages (to every script on the object with a method of that name; none to an
        // inactive object) ---

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            if (activeInHierarchy && !World.SendTo(this, methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }

        public void BroadcastMessage(string methodName, object value)
        {
            bool received = false;
            foreach (GameObject g in World.Subtree(this))
                if (g.activeInHierarchy) received |= World.SendTo(g, methodName, value);
            if (!received && activeInHierarchy) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }
}
