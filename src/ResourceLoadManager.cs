using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches by path only, so loading the same path as two different types casts the first cached
/// object and can throw.
/// </summary>
public static class ResourceLoadManager {
    private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
    public static T Load<T>(string path) where T : Object {
        if (!resourceCache.ContainsKey(path)) {
            // A missing asset caches null, so later calls return null without trying to load
            // again.
            resourceCache[path] = Resources.Load<T>(path);
        }
        return (T)resourceCache[path];
    }

    /// <summary>
    /// Clears the cache before unloading, so cached references no longer keep those assets alive.
    /// </summary>
    public static void RemoveResource() {
        resourceCache.Clear();
        Resources.UnloadUnusedAssets();
    }
}
