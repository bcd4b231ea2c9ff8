// Stand-in for Unity's AssetBundleManager sample: assets come from the same registry as Resources (by asset
// name), so every load is done at once.
using System;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleManager
    {
        // No bundles are downloaded here, so the address is not needed.
        public static void SetSourceAssetBundleURL(string absolutePath)
        {
        }

        public static AssetBundleLoadManifestOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation();
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            var asset = Resources.Load<UnityEngine.Object>(assetName);
            return new AssetBundleLoadAssetOperation(type.IsInstanceOfType(asset) ? asset : null);
        }
    }
}
