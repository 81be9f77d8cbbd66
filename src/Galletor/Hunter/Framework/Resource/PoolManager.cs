using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// Keeps instances of prefabs for reuse, one pool per Resources path. A recovered object
    /// waits inactive under the pool's root until GetObject hands it out again.
    /// </summary>
    public class PoolManager : Singleton<PoolManager>
    {
        private readonly Dictionary<string, Stack<GameObject>> mPools = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> mPaths = new Dictionary<GameObject, string>();
        private Transform mRoot;

        /// <summary>
        /// An active instance of the prefab at path, with no parent.
        /// </summary>
        public GameObject GetObject(string path)
        {
            GameObject go = null;
            Stack<GameObject> pool;
            if (mPools.TryGetValue(path, out pool))
            {
                // Pooled objects destroyed with a scene are skipped.
                while (go == null && pool.Count > 0)
                    go = pool.Pop();
            }

            if (go == null)
            {
                GameObject prefab = ResourcesUtil.Load(path) as GameObject;
                if (prefab == null)
                    return null;
                go = (GameObject)Object.Instantiate(prefab);
                go.name = prefab.name;
                mPaths[go] = path;
            }

            go.transform.SetParent(null, false);
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// The T component of an instance from GetObject, added when the prefab has none.
        /// </summary>
        public T GetObject<T>(string path) where T : Component
        {
            GameObject go = GetObject(path);
            if (go == null)
                return null;
            T component = go.GetComponent<T>();
            if (component == null)
                component = go.AddComponent<T>();
            return component;
        }

        /// <summary>
        /// Takes back an object that GetObject handed out; one the pool doesn't know is destroyed.
        /// </summary>
        public void RecoverObject(GameObject go)
        {
            string path;
            if (go != null && mPaths.TryGetValue(go, out path))
                RecoverObject(path, go);
            else if (go != null)
                Object.Destroy(go);
        }

        /// <summary>
        /// Puts go in the pool of path. It leaves its parent at once.
        /// </summary>
        public void RecoverObject(string path, GameObject go)
        {
            if (go == null)
                return;

            Stack<GameObject> pool;
            if (!mPools.TryGetValue(path, out pool))
            {
                pool = new Stack<GameObject>();
                mPools.Add(path, pool);
            }
            if (pool.Contains(go))
                return;

            mPaths[go] = path;
            go.SetActive(false);
            go.transform.SetParent(Root, false);
            pool.Push(go);
        }

        private Transform Root
        {
            get
            {
                if (mRoot == null)
                {
                    GameObject root = new GameObject("PoolManager");
                    root.SetActive(false);
                    Object.DontDestroyOnLoad(root);
                    mRoot = root.transform;
                }
                return mRoot;
            }
        }
    }
}
