/*
 * Recycles scene objects by name. GetObj returns a waiting inactive instance if there is one;
 * otherwise it clones a prefab that is loaded once through ResourcesManager and then cached.
 * RecycleObj deactivates an object, moves it under the ObjectPool parent created in Start, and
 * files it under its current name. An instance must therefore keep the name GetObj gave it to be
 * reused for the same key. The idle lists and the prefab cache live on the singleton instance, so
 * every caller shares them.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;


namespace EvriDor.Pool
{
    public class WObjectPool : WSingleton<WObjectPool>
    {
        /// <summary>
        /// Idle instances keyed by object name; a key can stay behind with an empty list after all
        /// its instances are taken, which is why GetObj also checks Count.
        /// </summary>
        private Dictionary<string, List<GameObject>> pool;
        private Dictionary<string, GameObject> prefabs;
        WObjectPool()
        {
            pool = new Dictionary<string, List<GameObject>>();
            prefabs = new Dictionary<string, GameObject>();
        }
        public GameObject ObjectPool { get; set; }

        /// <summary>
        /// Runs on Unity's Start, and RecycleObj depends on it: before Start, ObjectPool is null
        /// and reading its transform throws.
        /// </summary>
        void Start()
        {
            ObjectPool = new GameObject();
            ObjectPool.name = "ObjectPool";
        }

        /// <summary>
        /// 从对象池中初始化一个物体
        /// </summary>
        /// <param name="objName"></param>
        /// <returns></returns>
        public GameObject GetObj(string objName)
        {
            GameObject target = null;
            // Takes the first idle instance; it stays parented under ObjectPool, so a caller that
            // needs another parent must set it.
            if (pool.ContainsKey(objName) && pool[objName].Count > 0)
            {
                target = pool[objName][0];
                target.SetActive(true);
                pool[objName].Remove(target);
                return target;
            }

            GameObject prefab = null;
            if (prefabs.ContainsKey(objName))
            {
                prefab = prefabs[objName];
            }
            else
            {
                prefab = WSingleton<ResourcesManager>.Instance.CreateGameObject(objName);
                prefabs.Add(objName, prefab);
            }

            target = GameObject.Instantiate(prefab);
            // Replaces Unity's "(Clone)" suffix so that RecycleObj, which keys by obj.name, files
            // this instance back under objName.
            target.name = objName;
            return target;
        }

        /// <summary>
        /// 回收物体
        /// </summary>
        /// <param name="obj"></param>
        public void RecycleObj(GameObject obj)
        {
            //判断对象池是否有对象
            obj.transform.SetParent(ObjectPool.transform);
            obj.SetActive(false);

            //判断对象池中是否已经有这个物体
            if (pool.ContainsKey(obj.name))
            {
                //如果有的话 直接加入
                pool[obj.name].Add(obj);
            }
            else
            {
                //如果没有就创建一个list 将物体加入后再将list放进字典中
                pool.Add(obj.name, new List<GameObject>() { obj });
            }
        }

        public GameObject GetPrefab(string objName)
        {
            GameObject prefab = null;
            if (prefabs.ContainsKey(objName))
            {
                prefab = prefabs[objName];
            }
            else
            {
                prefab = WSingleton<ResourcesManager>.Instance.CreateGameObject(objName);
                prefabs.Add(objName, prefab);
            }
            return prefab;
        }


    }
}
