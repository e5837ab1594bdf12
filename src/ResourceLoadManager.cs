using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches by type and path, so the same path loaded as two different types keeps one entry each.
/// </summary>
public static class ResourceLoadManager {
    private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
    public static T Load<T>(string path) where T : Object {
        string key = typeof(T).FullName + ":" + path;
        if (!resourceCache.ContainsKey(key)) {
            // A missing asset caches null, so later calls return null without trying to load
            // again.
            resourceCache[key] = Resources.Load<T>(path);
        }
        return (T)resourceCache[key];
    }

    /// <summary>
    /// Clears the cache before unloading, so cached references no longer keep those assets alive.
    /// </summary>
    public static void RemoveResource() {
        resourceCache.Clear();
        Resources.UnloadUnusedAssets();
    }
}
