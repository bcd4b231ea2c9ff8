// Stand-in for the AssetBundleManager sample's load operations: coroutines that are already done.
using System.Collections;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;

        public bool MoveNext() => false;

        public void Reset()
        {
        }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly UnityEngine.Object asset;

        internal AssetBundleLoadAssetOperation(UnityEngine.Object asset) { this.asset = asset; }

        public T GetAsset<T>() where T : UnityEngine.Object => asset as T;
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
    {
        /// <summary>
        /// GetAsset gives null here, not the bundle manifest the sample loads.
        /// </summary>
        internal AssetBundleLoadManifestOperation() : base(null) { }
    }
}
