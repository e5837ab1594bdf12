// Stand-in for Unity's AssetBundle loading (plain .NET): there are no bundles here, so every load ends at once with no bundle.
namespace UnityEngine {
    public sealed class AssetBundle : Object {
        public static AssetBundle LoadFromFile(string path) {
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) {
            var request = new AssetBundleCreateRequest();
            request.Complete();
            return request;
        }

        public T LoadAsset<T>(string name) where T : Object {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects) {
            Destroy(this);
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation {
        public AssetBundle assetBundle { get { return null; } }
    }

    public sealed class AssetBundleManifest : Object {
    }

    public static class Caching {
        public static bool ready { get { return true; } }
    }
}
