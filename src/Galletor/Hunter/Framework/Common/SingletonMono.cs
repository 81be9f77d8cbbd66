using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// The single instance of a MonoBehaviour marked [SingletonMono]: the one already in the scene,
    /// else one made on a new object named after the class, kept across scene loads.
    /// </summary>
    public static class SingletonMono
    {
        private static readonly Dictionary<Type, MonoBehaviour> mInstances = new Dictionary<Type, MonoBehaviour>();

        public static T GetInstance<T>() where T : MonoBehaviour
        {
            MonoBehaviour instance;
            // A destroyed instance compares equal to null and is replaced.
            if (mInstances.TryGetValue(typeof(T), out instance) && instance != null)
            {
                return (T)instance;
            }
            if (!Attribute.IsDefined(typeof(T), typeof(SingletonMonoAttribute)))
            {
                Debug.LogError(typeof(T).Name + " is not marked [SingletonMono]");
            }
            T found = UnityEngine.Object.FindObjectOfType<T>();
            if (found == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                found = go.AddComponent<T>();
            }
            mInstances[typeof(T)] = found;
            return found;
        }
    }
}
