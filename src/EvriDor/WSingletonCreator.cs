/*
 * Creates the objects behind WSingleton.Instance and WMonoSingleton.Instance. An instance already
 * in the scene is used as it is. Otherwise a new GameObject gets the script: at the class's
 * WMonoSingletonPath path, whose missing objects are created on the way, or named after the class
 * when it carries no path; that object's root is kept across scene loads. Before OnSingletonInit
 * runs, the new instance is stored in the class's static mInstance, so a singleton that reaches
 * back to this one from its own init (GlobalManager and GameController do) gets it instead of a
 * second init.
 */
using System.Reflection;
using UnityEngine;

namespace EvriDor
{
    public static class WSingletonCreator
    {
        /// <summary>
        /// 单元测试模式：Dispose 时立即销毁单例对象及其所有父节点
        /// </summary>
        public static bool IsUnitTestMode { get; set; }

        public static T CreateMonoSingleton<T>() where T : MonoBehaviour, ISingleton
        {
            T instance = Object.FindObjectOfType<T>();

            if (instance == null)
            {
                GameObject obj;
                object[] attributes = typeof(T).GetCustomAttributes(typeof(WMonoSingletonPath), true);
                if (attributes.Length > 0)
                {
                    obj = FindOrCreatePath(((WMonoSingletonPath)attributes[0]).PathInHierarchy);
                }
                else
                {
                    obj = new GameObject(typeof(T).Name);
                }

                instance = obj.AddComponent<T>();
                Object.DontDestroyOnLoad(obj.transform.root.gameObject);
            }

            SetStaticInstance(instance);
            instance.OnSingletonInit();
            return instance;
        }

        /// <summary>
        /// Walks the path's names ("A/B/C") from a root object down, creating each one that is
        /// missing, and returns the last.
        /// </summary>
        private static GameObject FindOrCreatePath(string path)
        {
            string[] names = path.Split('/');
            GameObject current = null;

            foreach (string name in names)
            {
                if (string.IsNullOrEmpty(name))
                    continue;

                Transform child = null;
                if (current == null)
                {
                    GameObject root = GameObject.Find(name);
                    if (root != null)
                        child = root.transform;
                }
                else
                {
                    child = current.transform.Find(name);
                }

                if (child == null)
                {
                    GameObject created = new GameObject(name);
                    if (current != null)
                        created.transform.SetParent(current.transform);
                    child = created.transform;
                }

                current = child.gameObject;
            }

            return current;
        }

        /// <summary>
        /// Sets the static mInstance that WSingleton and WMonoSingleton declare for T.
        /// </summary>
        private static void SetStaticInstance<T>(T instance)
        {
            for (System.Type type = typeof(T); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(null, instance);
                    return;
                }
            }
        }
    }
}
