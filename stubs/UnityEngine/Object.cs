// Stand-in for the Unity engine's UnityEngine.Object: the base of every engine object. A destroyed
// object compares equal to null and converts to false, as in Unity. Instantiate copies an object
// with its children and components (see World.Clone); Destroy takes effect at the end of the frame.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool dying;          // being destroyed: its OnDisable/OnDestroy are running
        private string objectName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // --- creation and destruction ---

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            copy.dying = false;
            return copy;
        }

        public static Object Instantiate(Object original) { return World.Instantiate(original, null, false, null); }

        public static Object Instantiate(Object original, Transform parent) { return World.Instantiate(original, parent, false, null); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return World.Instantiate(original, parent, instantiateInWorldSpace, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return World.Instantiate(original, null, false, (position, rotation));
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null, false, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)World.Instantiate(original, parent, false, null);
        }

        /// <summary>
        /// Unity refuses to destroy an asset, such as a prefab loaded through Resources, and logs
        /// an error, unless DestroyImmediate is given allowDestroyingAssets. This stub queues or
        /// destroys whatever object it is passed, a Resources prefab included.
        /// </summary>
        public static void Destroy(Object obj) { World.Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { World.Destroy(obj, t); }

        [Obsolete("use Object.Destroy")]
        public static void DestroyObject(Object obj, float t) { World.Destroy(obj, t); }

        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in World.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }
}
