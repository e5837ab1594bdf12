// The game's loaded asset bundle entry for AssetBundleManager: the bundle, its manifest, and asset lookups.
using UnityEngine;

public class BundleNode
{
    public AssetBundleManifest manifest;
    AssetBundle bundle;

    public BundleNode(AssetBundle bundle)
    {
        this.bundle = bundle;
    }

    public AssetBundle GetBundle()
    {
        return bundle;
    }

    public Object GetAsset(string assetName)
    {
        return bundle.LoadAsset<Object>(assetName);
    }

    public GameObject GetAssetGameObject(string assetName)
    {
        return bundle.LoadAsset<GameObject>(assetName);
    }

    public Sprite GetAssetSprite(string assetName)
    {
        return bundle.LoadAsset<Sprite>(assetName);
    }

    // Unloads the bundle; removeState also unloads the assets already taken from it.
    public void RemoveBundle(bool removeState)
    {
        bundle.Unload(removeState);
        bundle = null;
    }
}
