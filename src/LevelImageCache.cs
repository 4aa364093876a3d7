/*
 * Holds a process-wide, lazily created map from a file path or Resources key to a loaded texture,
 * shared by the chapter and level cells so an image is loaded once per key. Entries are never
 * removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelImageCache
{
    private Dictionary<string, Texture2D> textures;

    private static LevelImageCache instance = null;

    private LevelImageCache()
    {
        textures = new Dictionary<string, Texture2D>();
    }

    public static LevelImageCache Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelImageCache();
            }
            return instance;
        }
    }

    public void CacheImage(string path, Texture2D texture)
    {
        // Null or empty keys are ignored; a repeated key overwrites its texture, and a null
        // texture may be stored.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        textures[path] = texture;
    }

    public Texture2D GetCachedImage(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        // Returns null both on a miss and for a stored null, so callers treat both as not cached.
        if (textures.ContainsKey(path))
        {
            return textures[path];
        }
        return null;
    }
}
