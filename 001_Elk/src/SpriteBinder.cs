/*
 * Answers Unity's late-binding sprite atlas requests by loading an AssetBundle named after the
 * atlas tag from StreamingAssets. It hands back the atlas stored inside as the tag followed by "
 * SD". Loaded bundles are cached with their tags, callbacks and atlases, so a repeated tag reuses
 * its bundle. Requests are answered only while the component is enabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using UnityEngine;
using UnityEngine.U2D;

public class SpriteBinder : MonoBehaviour
{
    /// <summary>
    /// These four lists stay index-aligned, so entry i of each belongs to the same tag.
    /// </summary>
    List<AssetBundle> assetBundles = new List<AssetBundle>();
    List<string> assetBundleTags = new List<string>();
    List<Action<SpriteAtlas>> callbacks = new List<Action<SpriteAtlas>>();
    List<SpriteAtlas> spriteAtlases = new List<SpriteAtlas>();

    int _assetUnloaderIndex;

    Sprite[] _sprites = new Sprite[1];

    static readonly bool DEBUG = true;

    public bool loadBytes = true; //else loads from file

    void OnEnable()
    {
        SpriteAtlasManager.atlasRequested += RequestAtlas;
    }

    void OnDisable()
    {
        SpriteAtlasManager.atlasRequested -= RequestAtlas;
    }

    void RequestAtlas(string tag, Action<SpriteAtlas> callback)
    {
        AssetBundle assetBundle = null;
        for(int i = 0; i < assetBundles.Count; i++)
        {
            if(assetBundleTags[i] == tag)
            {
                // A cached slot whose bundle has been unloaded or destroyed tests as false and is
                // reloaded in place.
                if(assetBundles[i])
                {
                    assetBundle = assetBundles[i];
                }
                else
                {
                    assetBundles[i] = LoadAssetBundle(tag);
                    assetBundle = assetBundles[i];
                }
                break;
            }
        }

        SpriteAtlas spriteAtlas = null;

        if(!assetBundle)
        {
            assetBundle = LoadAssetBundle(tag);
            if (!assetBundle) { return; }

            // New entries go in at _assetUnloaderIndex, which counts inserts. Since only this code
            // adds entries, they land at the end in request order.
            assetBundles.Insert(_assetUnloaderIndex, assetBundle);
            assetBundleTags.Insert(_assetUnloaderIndex, tag);
            callbacks.Insert(_assetUnloaderIndex, callback);
            spriteAtlas = GetSpriteAtlasFromBundle(tag, assetBundle);
            spriteAtlases.Insert(_assetUnloaderIndex, spriteAtlas);
            _assetUnloaderIndex++;
        }
        else
        {
            spriteAtlas = GetSpriteAtlasFromBundle(tag, assetBundle);
        }

        // When the bundle is missing or lacks the atlas, the callback is never invoked.
        if(!spriteAtlas) { return; }

        callback(spriteAtlas);
    }

    AssetBundle LoadAssetBundle(string tag)
    {
        // The file name is the tag in invariant lowercase, so the tag Forest reads
        // AssetBundles/sprites/forest.
        string streamingPath = Path.Combine(Application.streamingAssetsPath, "AssetBundles/sprites/", tag.ToLower(CultureInfo.InvariantCulture));

        if (DEBUG)
        {
            Debug.Log("Requesting atlas: " + tag + " in AssetBundle at path " + streamingPath);
        }

        if (!File.Exists(streamingPath))
        {
            if (DEBUG)
            {
                Debug.LogError("Failed to find atlas: " + tag + " in AssetBundle at path " + streamingPath);
            }

            return null;
        }

        AssetBundle assetBundle;
        // With loadBytes the whole file is read into memory first; otherwise Unity reads the
        // bundle straight from disk.
        if (loadBytes)
        {
            assetBundle = AssetBundle.LoadFromMemory(File.ReadAllBytes(streamingPath));
        }
        else
        {
            assetBundle = AssetBundle.LoadFromFile(streamingPath);
        }

        if (assetBundle == null)
        {
            Debug.LogError("Failed to load AssetBundle from " + streamingPath);
            return null;
        }

        return assetBundle;
    }

    SpriteAtlas GetSpriteAtlasFromBundle(string tag, AssetBundle assetBundle)
    {
        string assetName = tag + " SD";
        SpriteAtlas spriteAtlas = assetBundle.LoadAsset<SpriteAtlas>(assetName);

        if (spriteAtlas)
        {
            if (DEBUG)
            {
                Debug.Log("Loaded atlas " + assetName);
            }
        }
        else
        {
            if (DEBUG)
            {
                Debug.LogError("Tried loading atlas " + assetName + " but no atlas was extracted from AssetBundle.");
            }
        }

        return spriteAtlas;
    }

    void Update()
    {
    }
}
