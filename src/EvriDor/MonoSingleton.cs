/*
 * Lazy singleton base for MonoBehaviour scripts. The first read of Instance asks
 * WSingletonCreator.CreateMonoSingleton<T> for the object and caches it in the static mInstance.
 * OnDestroy or Dispose clears that cache, so the next read creates a fresh one. The
 * WMonoSingletonPath attribute and its subclass only carry a hierarchy path string for a class.
 */
using System;
using UnityEngine;

namespace EvriDor
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WMonoSingletonPath : Attribute
    {
        string mPathInHierarchy;

        /// <summary>
        /// 构建单例管理脚本对象
        /// </summary>
        /// <param name="pathInHierarchy">在场景中的路径</param>
        public WMonoSingletonPath(string pathInHierarchy)
        {
            mPathInHierarchy = pathInHierarchy;
        }

        /// <summary>
        /// 单例管理脚本对象路径
        /// </summary>
        public string PathInHierarchy
        {
            get { return mPathInHierarchy; }
        }
    }

    /// <summary>
    /// 添加 C# 特性
    /// 在场景下创建 GameObject
    /// 将脚本添加到 父节点->新创建出来的GameObject
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WMonoSingletonAttribute : WMonoSingletonPath
    {
        public WMonoSingletonAttribute(string pathInHierarchy) : base(pathInHierarchy)
        {

        }
    }

    public abstract class WMonoSingleton<T> : MonoBehaviour, ISingleton where T : WMonoSingleton<T>
    {
        //if Replace, you must make sure the variable name is mInstance 
        //否则 替换为真实特征变量名的时候 会失败
        protected static T mInstance;

        protected WMonoSingleton()
        {
        }

        public static T Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed object as null, so an instance
                // destroyed elsewhere is created again here rather than returned.
                if (mInstance == null)
                {
                    mInstance = WSingletonCreator.CreateMonoSingleton<T>();
                }

                return mInstance;
            }
        }
        public virtual void OnSingletonInit()
        {
        }

        public virtual void Dispose()
        {
            if (WSingletonCreator.IsUnitTestMode)
            {
                Transform current = gameObject.transform;
                // Walks upward, immediately destroying this object and then each ancestor; next is
                // read first because the current transform is gone after DestroyImmediate.
                do
                {
                    var next = current.parent;
                    DestroyImmediate(current.gameObject);
                    current = next;
                } while (current != null);

                mInstance = null;
            }
            else
            {
                GameObject.Destroy(gameObject);
            }

        }

        protected virtual void OnDestroy()
        {
            mInstance = null;
        }
        
    }
}
