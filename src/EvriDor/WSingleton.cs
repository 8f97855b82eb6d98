/*
 * Same lazy singleton as WMonoSingleton, but as a concrete class with a public constructor.
 * Instance creates the object through WSingletonCreator on first use, or after the cached object
 * was destroyed. Dispose destroys it, in unit-test mode together with its whole ancestor chain at
 * once, and OnDestroy clears the static cache.
 */
using UnityEngine;

namespace EvriDor
{
    public class WSingleton<T> : MonoBehaviour, ISingleton where T : WSingleton<T>
    {
        protected static T mInstance;

        public WSingleton()
        {
        }

        public static T Instance
        {
            get
            {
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
            // On the normal Dispose path, Destroy takes effect later and then triggers this, which
            // is what finally clears the cache.
            mInstance = null;
        }
        

    }
}
