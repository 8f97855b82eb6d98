// Part of the Unity engine stand-in (no Unity counterpart): the one scene of this process. It keeps
// the root objects and every MonoBehaviour, sends the engine's messages by reflection in Unity's
// order, activates and deactivates hierarchies, copies objects for Instantiate, destroys objects at
// the end of the frame and carries out a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// Start, per-frame messages and OnPostRender reach behaviours in the order they were added
        /// to this list. Unity orders them by the Script Execution Order settings and
        /// DefaultExecutionOrder, which play no part here.
        /// </summary>
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static string pendingScene;
        internal static string activeScene = "";

        // --- scene membership ---

        internal static void AddRoot(GameObject go)
        {
            if (go.inRoots) return;
            roots.Add(go);
            go.inRoots = true;
        }

        internal static void Detach(Transform t)
        {
            if (t.parentTr != null) t.parentTr.children.Remove(t);
            else if (t.go.inRoots)
            {
                roots.Remove(t.go);
                t.go.inRoots = false;
            }
            t.parentTr = null;
        }

        internal static GameObject Root(GameObject go)
        {
            Transform t = go.tr;
            while (t.parentTr != null) t = t.parentTr;
            return t.go;
        }

        // In the scene (not a Resources asset, not a copy being built) and active in hierarchy.
        internal static bool IsLive(GameObject go)
        {
            return (object)go != null && !go.destroyed && go.activeInHierarchy && Root(go).inRoots;
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(go.tr, list, false);
            return list;
        }

        // Pre-order; with activeOnly, branches below an inactive child are left out.
        private static void AddSubtree(Transform t, List<GameObject> list, bool activeOnly)
        {
            list.Add(t.go);
            foreach (Transform child in t.children.ToArray())
                if (!activeOnly || child.go.activeSelfFlag) AddSubtree(child, list, activeOnly);
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) AddSubtree(r.tr, list, false);
            return list;
        }

        internal static GameObject FindByPath(string path)
        {
            bool fromRoot = path.StartsWith("/");
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                Transform t = g.tr;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.go.name == parts[i])
                {
                    i--;
                    if (i >= 0) t = t.parentTr;
                }
                if (i < 0 && (!fromRoot || t.parentTr == null)) return g;
            }
            return null;
        }

        internal static RectTransform MakeRectTransform(GameObject go)
        {
            if (go.tr is RectTransform already) return already;
            Transform old = go.tr;
            RectTransform rt = new RectTransform();
            rt.go = go;
            rt.localPos = old.localPos;
            rt.localRot = old.localRot;
            rt.localScl = old.localScl;
            rt.parentTr = old.parentTr;
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.parentTr = rt;
                rt.children.Add(child);
            }
            old.children.Clear();
            go.tr = rt;
            go.components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        // --- messages ---

        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length > 1 || m.IsGenericMethodDefinition) continue;
                    if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                }
            }
            methods[key] = found;
            return found;
        }

        private static object Call(MonoBehaviour mb, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return null;
        }

        // Unity logs an exception thrown by a script and carries on with the frame.
        internal static void Report(Exception e)
        {
            Console.Out.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static bool Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return false;
            Call(mb, m, null);
            return true;
        }

        internal static bool SendTo(GameObject go, string message, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), message);
                if (m == null) continue;
                received = true;
                Call(mb, m, value);
            }
            return received;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string methodName)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Call(mb, m, null) as IEnumerator;
        }

        // --- lifecycle ---

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (IsLive(mb.go)) Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.onEnableSent && !mb.destroyed && IsLive(mb.go))
            {
                mb.onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableSent) return;
            mb.onEnableSent = false;
            Send(mb, "OnDisable");
        }

        // go's liveness changed: every object below it whose own flags are on changed with it.
        internal static void LiveChanged(GameObject go, bool live)
        {
            List<GameObject> changed = new List<GameObject>();
            AddSubtree(go.tr, changed, true);
            foreach (GameObject g in changed)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (live)
                    {
                        if (IsLive(g)) Activate(mb);
                    }
                    else
                    {
                        Coroutines.StopAll(mb);
                        Disable(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || !IsLive(mb.go)) return;
            if (mb.enabledFlag) Activate(mb);
            else Disable(mb);
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledFlag && IsLive(mb.go);
        }

        internal static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || !Runs(mb)) continue;
                    mb.started = true;
                    any = true;
                    Send(mb, "Start");
                }
                if (!any) return;
            }
        }

        internal static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || FindMethod(mb.GetType(), message) == null || !Runs(mb)) continue;
                Send(mb, message);
            }
        }

        internal static void RunPostRender()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (FindMethod(mb.GetType(), "OnPostRender") == null || !Runs(mb)) continue;
                Camera cam = mb.go.GetComponent<Camera>();
                if (cam != null && cam.enabledFlag) Send(mb, "OnPostRender");
            }
        }

        // --- Instantiate ---

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component comp ? comp.go : original as GameObject;
            if (source == null)
            {
                Object plain = original.ShallowCopy();
                plain.name = original.name + "(Clone)";
                return plain;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) Copier.CopyFields(p.Key, p.Value, map);
            copy.name = source.name + "(Clone)";

            // The copy keeps the original's local values under a given parent; otherwise it takes
            // the original's world values (or the given pose).
            Transform t = copy.tr;
            bool placeInWorld = pose.HasValue || parent == null || worldSpace;
            Vector3 wp = pose.HasValue ? pose.Value.position : source.tr.position;
            Quaternion wr = pose.HasValue ? pose.Value.rotation : source.tr.rotation;
            Vector3 ws = pose.HasValue ? source.tr.localScl : source.tr.LossyScale;
            if (parent != null)
            {
                t.parentTr = parent;
                parent.children.Add(t);
            }
            else AddRoot(copy);
            if (placeInWorld)
            {
                t.position = wp;
                t.rotation = wr;
                if (!pose.HasValue)
                {
                    Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.LossyScale;
                    t.localScl = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
                }
            }

            foreach (GameObject g in Subtree(copy))
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (IsLive(copy)) LiveChanged(copy, true);
            return original is Component ? map[original] : copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(source.name, false);
            g.tag = source.tag;
            g.activeSelfFlag = source.activeSelfFlag;
            g.hideFlags = source.hideFlags;
            if (source.tr is RectTransform) MakeRectTransform(g);
            g.tr.localPos = source.tr.localPos;
            g.tr.localRot = source.tr.localRot;
            g.tr.localScl = source.tr.localScl;
            map[source] = g;
            map[source.tr] = g.tr;
            pairs.Add(new KeyValuePair<Component, Component>(source.tr, g.tr));
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.tr.children)
            {
                GameObject cg = CloneTree(child.go, map, pairs);
                cg.tr.parentTr = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        // --- destruction and scene loading ---

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.now + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed || obj.dying) return;
            // An object that is neither a GameObject nor a component is only marked destroyed and
            // gets no message. Unity sends a ScriptableObject OnDisable and OnDestroy when it is
            // destroyed.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> nodes = Subtree(go);
            foreach (GameObject g in nodes)
            {
                g.dying = true;
                foreach (Component c in g.components) c.dying = true;
            }
            foreach (GameObject g in nodes)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    Coroutines.StopAll(mb);
                    Coroutines.CancelInvokes(mb);
                    Disable(mb);
                }
            }
            foreach (GameObject g in nodes)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            Detach(go.tr);
            foreach (GameObject g in nodes)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.dying = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Coroutines.CancelInvokes(mb);
                Disable(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        internal static void EndOfFrame()
        {
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                pendingDestroys.RemoveAll(p =>
                {
                    if (p.Value > Time.now) return false;
                    due.Add(p.Key);
                    return true;
                });
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
            // Every root not kept on load is destroyed, whatever the name. In Unity, a name
            // missing from the build settings only logs an error and leaves the current scene in
            // place.
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject r in roots.ToArray())
                    if (!r.keptOnLoad) DestroyNow(r);
                activeScene = scene;
            }
            behaviours.RemoveAll(mb => mb.destroyed);
        }
    }
}
