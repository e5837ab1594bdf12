using System.Collections;
using System.Collections.Generic;
using System.IO;
using Better;
using UnityEngine;

/// <summary>
/// Registers itself as the shared instance in Awake, so callers must not reach Instance before this
/// object has woken.
/// </summary>
public sealed class AssetBundleManager : SingletonGeneric<AssetBundleManager>
{
  /// <summary>
  /// 이미 로드된 번들 리스트
  /// </summary>
  /// <remarks>
  /// <para>번들 객체를 사용할 수 있다. 즉 로드가 선행되여야 사용할 수 있음</para>
  /// </remarks>
  public Better.Dictionary<string, AssetBundle>     dependencyBundle = new Better.Dictionary<string, AssetBundle>();  
  /// <summary>
  /// Every bundle loaded on demand is cached here under its name; the Get methods serve from this
  /// cache first and only read the file when the name is missing.
  /// </summary>
  public Better.Dictionary<string,BundleNode>        bundleData       = new Better.Dictionary<string, BundleNode>();    

  void Awake()
  {
    SingletonGeneric<AssetBundleManager>.Instance = this;
  }

  /// <summary>
  /// 번들 객체만 얻어온다.
  /// </summary>
  /// <param name="bundleName"></param>
  /// <returns></returns>
  public AssetBundle GetAssetBundle(string bundleName)
  {
    if(bundleData.ContainsKey(bundleName))
        return bundleData[bundleName].GetBundle();      

    return null;
  }

  /// <summary>
  /// 번들에서 Asset 얻어오기
  /// </summary>
  /// <param name="bundleName"></param>
  /// <param name="AssetName"></param>
  /// <returns></returns>
  public Object GetBundleAsset(string bundleName,string AssetName)
  {
    // RemoveAssetBundle drops the entry, so a removed bundle is read from its file again.
    if (bundleData.ContainsKey(bundleName))
      return bundleData[bundleName].GetAsset(AssetName);
   
    // Loads synchronously from StreamingAssets; a missing file gives null and nothing is cached,
    // so the next call tries the file again.
    AssetBundle bundle = LoadAssetBundleNonAsync(bundleName);

    if(bundle != null)
    {
      AddBundle(bundleName, bundle);
      return bundleData[bundleName].GetAsset(AssetName);
    }

    return null;
  }

  /// <summary>
  /// The caller must check the name first, because Dictionary.Add throws on a duplicate key.
  /// </summary>
  private void AddBundle(string bundleName,AssetBundle bundle)
  {
    bundleData.Add(bundleName, new BundleNode(bundle));

    // Asks every bundle for an asset named "AssetBundleManifest"; in an ordinary content bundle
    // this simply yields null.
    AssetBundleManifest manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
    bundleData[bundleName].manifest = manifest;
  }

  public GameObject GetBundleAssetGameObject(string bundleName, string AssetName ,bool Async = false )
  {
    if (bundleData.ContainsKey(bundleName))
      return bundleData[bundleName].GetAssetGameObject(AssetName);   

    AssetBundle bundle = LoadAssetBundleNonAsync(bundleName);

    if(bundle != null)
    {
      AddBundle(bundleName, bundle);
      return bundleData[bundleName].GetAssetGameObject(AssetName);
    }

    return null;
  }

  public Sprite GetBundleAssetSprite(string bundleName, string AssetName)
  {
    if (bundleData.ContainsKey(bundleName))
      return bundleData[bundleName].GetAssetSprite(AssetName);

    AssetBundle bundle = LoadAssetBundleNonAsync(bundleName);

    if (bundle != null)
    {
      AddBundle(bundleName, bundle);
      return bundleData[bundleName].GetAssetSprite(AssetName);
    }

    return null;
  }



  /// <summary>
  /// 에셋번들을 메모리에서 아예 삭제한다.
  /// 이미 사용중인 에셋번들에 대해서 삭제를
  /// 요청하면, 에셋리스트에는 있지만 번들이 메모리에
  /// 존재하지 않아서 null 참조 되어 버림.
  /// </summary>
  /// <returns>The asset bundle.</returns>
  /// <param name="bundleName">Bundle name.</param>
  public bool RemoveAssetBundle(string bundleName , bool removeState = false)
  {
    // Unloads the bundle and drops its node, so HasAssetBundle reports false afterwards and the Get
    // methods load it again.
    if (bundleData.ContainsKey(bundleName))
    {
      bundleData[bundleName].RemoveBundle(removeState);
      bundleData.Remove(bundleName);
      return true;
    }

    return false;
  }

  /// <summary>
  /// 할당된 번들을 모두삭제
  /// </summary>
  /// <param name="removeState"></param>
  /// <returns></returns>
  public bool RemoveAssetBundleAll(bool removeState)
  {
    if (bundleData.Count <= 0)
      return false;

    //번들을 모두 삭제한다.
    foreach(KeyValuePair<string, BundleNode> node in bundleData)
    {
      node.Value.RemoveBundle(removeState);
    }

    // Clearing after the loop keeps the dictionary from being changed while it is being
    // enumerated.
    bundleData.Clear();

    return true;
  }


  /// <summary>
  /// 번들이 있는지 체크
  /// </summary>
  /// <param name="bundleName"></param>
  /// <returns></returns>
  public bool HasAssetBundle(string bundleName)
  {
    if (bundleData.ContainsKey(bundleName))
      return true;

    return false;
  }

  /// <summary>
  /// 할당된 번들개수 
  /// </summary>
  /// <returns></returns>
  public int GetBundleCount()
  {
    return bundleData.Count;
  }


  /// <summary>
  /// 매쉬가 생성되는 위치를 계산할 때 배치되는 지형을 로드시에 한다.
  /// </summary>
  /// <param name="bundleName"></param>
  public void DedependencyBundleLoadNonAsync(string bundleName)
  {
    // The first bundle loaded under a name wins, and later calls with the same name are ignored.
    if (dependencyBundle.ContainsKey(bundleName))
      return;

    dependencyBundle.Add(bundleName, AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundleName)));
  }

  public void AddDedependencyBundle(string bundleName,AssetBundle bundle)
  {
    if (dependencyBundle.ContainsKey(bundleName))
      return;

    dependencyBundle.Add(bundleName, bundle);
  }

  private AssetBundle LoadAssetBundleNonAsync(string bundleName)
  {
    return AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath,bundleName));
  }

  public IEnumerator<float> LoadAssetBundle() {
    bool cachingReady = Caching.ready;

    yield return 0f;
  }
}
