using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets from Resources by path. An asset that can't be found is logged and comes back
/// null.
/// </summary>
public static class ResourcesUtil
{
    public static Object Load(string path)
    {
        return Checked(Resources.Load(path), path);
    }

    public static Object Load(string path, Type type)
    {
        return Checked(Resources.Load(path, type), path);
    }

    public static Sprite LoadSprite(string path)
    {
        return Load(path, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Instantiates the prefab at path under parent and returns its T component, added when
    /// the prefab has none.
    /// </summary>
    public static T LoadInstantiate<T>(string path, Transform parent) where T : Component
    {
        GameObject prefab = Load(path) as GameObject;
        if (prefab == null)
            return null;

        GameObject go = (GameObject)Object.Instantiate(prefab, parent, false);
        go.name = prefab.name;
        T component = go.GetComponent<T>();
        if (component == null)
            component = go.AddComponent<T>();
        return component;
    }

    private static Object Checked(Object asset, string path)
    {
        if (asset == null)
            Debug.LogWarning("ResourcesUtil: can't load " + path);
        return asset;
    }
}
