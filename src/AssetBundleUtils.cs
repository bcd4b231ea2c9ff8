/*
 * Builds file URLs under the StreamingAssets AssetBundles folder and drives AssetBundleManager
 * through coroutines run on a caller's MonoBehaviour. Initialize points the manager at that folder
 * and waits for its manifest operation. The load methods ask the manager for a GameObject or
 * Sprite by bundle and asset name, wait on the returned operation, then pass the asset to a
 * callback. All waiting happens inside coroutines, so results arrive in later frames rather than
 * when the method returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using UnityEngine;

public class AssetBundleUtils
{
    /// <summary>
    /// Maps the running platform to its bundle subfolder name. The Windows editor and player share
    /// one folder, as do the OSX editor and player, and any other platform yields null.
    /// </summary>
    private static string GetPlatformFolderName(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "IOS";
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return "Windows";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                return "OSX";
            default:
                return null;
        }
    }

    /// <summary>
    /// Turns every backslash into a forward slash, so "a\b" becomes "a/b"; a path with no
    /// backslashes is returned unchanged.
    /// </summary>
    private static string StandardPath(string oldPath)
    {
        string newPath = oldPath;
        if (oldPath.Contains("\\"))
        {
            newPath = oldPath.Replace("\\", "/");
        }
        return newPath;
    }
    private static string GetAppFilePath()
    {
        return "file://" + Application.streamingAssetsPath + "/AssetBundles/";
    }

    /// <summary>
    /// Joins the streaming-assets URL, which already ends in a slash, with the platform folder and
    /// normalizes separators, giving for example a URL ending in "/AssetBundles/Android" on
    /// Android.
    /// </summary>
    public static string GetAssetBundlePath()
    {
        string platform = GetPlatformFolderName(Application.platform);
        return StandardPath(Path.Combine(GetAppFilePath(), platform));
    }

    public static void Initialize(MonoBehaviour mono)
    {
        mono.StartCoroutine(InitializeRoutine(mono));
    }

    private static IEnumerator InitializeRoutine(MonoBehaviour mono)
    {
        // Points the manager at the AssetBundles root, not at the platform subfolder that
        // GetAssetBundlePath adds.
        AssetBundleManager.SetSourceAssetBundleURL(GetAppFilePath());
        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
        if (request != null)
        {
            // Yielding the nested coroutine keeps this routine suspended until the manifest
            // operation finishes.
            yield return mono.StartCoroutine(request);
        }
    }


    public static void LoadObjectFromBundle1(MonoBehaviour mono, string assetBundleName, string assetName, Action<GameObject> callback)
    {
        mono.StartCoroutine(LoadObjectFromBundleRoutine(mono, assetBundleName, assetName, callback));
    }
    public static void LoadSpriteFromBundle1(MonoBehaviour mono, string assetBundleName, string assetName, Action<Sprite> callback)
    {
        Debug.Log(GetAssetBundlePath() + "/" + assetBundleName);
        mono.StartCoroutine(LoadSpriteFromBundleRoutine(mono, assetBundleName, assetName, callback));
    }

    private static IEnumerator LoadObjectFromBundleRoutine(MonoBehaviour mono, string assetBundleName, string assetName, Action<GameObject> callback)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        // With no operation to wait on, the routine ends and the callback is not invoked.
        if (request == null)
            yield break;

        yield return mono.StartCoroutine(request);

        if (callback != null)
            callback(request.GetAsset<GameObject>());
    }
    private static IEnumerator LoadSpriteFromBundleRoutine(MonoBehaviour mono, string assetBundleName, string assetName, Action<Sprite> callback)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Sprite));
        if (request == null)
            yield break;

        yield return mono.StartCoroutine(request);

        if (callback != null)
            callback(request.GetAsset<Sprite>());
    }
}
