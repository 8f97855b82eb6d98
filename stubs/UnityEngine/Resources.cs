// Stand-in for the Unity engine's Resources. Unity loads assets from the build's
// Resources folders; here the host fills a table of assets by path with Resources.Add (the stand-in's
// own member). A missing asset loads as null. A GameObject put in the table leaves the scene: it
// is a prefab, found by no lookup and sent no message, and Instantiate makes live copies of it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        private static string Normal(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        /// <summary>
        /// The host's way to provide an asset at a path such as "Prefabs/Cube" (no extension). An
        /// asset with no name takes the last part of the path. Build a prefab's components after
        /// adding it, so that they get no Awake/OnEnable of their own.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            path = Normal(path);
            if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            if (asset is GameObject go) World.Detach(go.transform);
            assets.RemoveAll(a => a.Key == path);
            assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        private static Object Pick(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normal(path);
            foreach (KeyValuePair<string, Object> a in assets)
                if (a.Key == path && Pick(a.Value, systemTypeInstance) != null) return Pick(a.Value, systemTypeInstance);
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // Every asset of type T at the path or in the folder it names (and below).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normal(path);
            List<T> list = new List<T>();
            foreach (KeyValuePair<string, Object> a in assets)
            {
                if (path.Length > 0 && a.Key != path && !a.Key.StartsWith(path + "/")) continue;
                if (Pick(a.Value, typeof(T)) is T t) list.Add(t);
            }
            return list.ToArray();
        }
    }
}
