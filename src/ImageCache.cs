/*
 * Serves an image by URL from three places in turn: the in-memory dictionary, then its file on
 * disk, then a WWW download. A successful download is written to disk and its texture kept in
 * memory. Load runs LoadRoutine as a coroutine on this object, so a cached image answers at once
 * and a download answers later. ContainsUrl looks at memory and disk without loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Evtelio.Utils;
using Services;
using UnityEngine;

/// <summary>
/// Keeps loaded images as files under persistentDataPath/ImageCache, named by the hash of their
/// URL, and in memory once read.
/// </summary>
public class ImageCache : MonoBehaviour
{
    public static ImageCache Instance { get; private set; }

    private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    private static string CachePath
    {
        get { return Filesystem.Combine(Filesystem.PersistentPath, "ImageCache"); }
    }

    void Awake()
    {
        Instance = this;
    }

    private static string FileOf(string url)
    {
        // The SHA-1 of the UTF-8 URL, as 40 hex digits without dashes, gives each URL one fixed
        // file name whatever characters it holds.
        var hash = SHA1.HashData(Encoding.UTF8.GetBytes(url));
        return Filesystem.Combine(CachePath, BitConverter.ToString(hash).Replace("-", string.Empty) + ".img");
    }

    public bool ContainsUrl(string url)
    {
        return !string.IsNullOrEmpty(url) && (textures.ContainsKey(url) || Filesystem.FileExists(FileOf(url)));
    }

    public void Load(string url, Action<ImageLoaderResult> callback)
    {
        StartCoroutine(LoadRoutine(url, callback));
    }

    private IEnumerator LoadRoutine(string url, Action<ImageLoaderResult> callback)
    {
        Texture2D texture;
        if (string.IsNullOrEmpty(url))
        {
            callback(new ImageLoaderResult(url, null, "No image url"));
            yield break;
        }
        // A memory miss with the file present reads the disk once, and the texture is then kept so
        // later calls skip the file.
        if (!textures.TryGetValue(url, out texture) && Filesystem.FileExists(FileOf(url)))
        {
            texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(FileOf(url)));
            textures[url] = texture;
        }
        if (texture != null)
        {
            callback(new ImageLoaderResult(url, texture, null));
            yield break;
        }

        // A failed download or bytes LoadImage can't decode leave error set, so nothing is cached
        // and the callback gets a null texture.
        using (var www = new WWW(url))
        {
            yield return www;
            texture = new Texture2D(2, 2);
            string error = www.error;
            if (string.IsNullOrEmpty(error) && !texture.LoadImage(www.bytes))
            {
                error = "Not an image: " + url;
            }
            if (string.IsNullOrEmpty(error))
            {
                Directory.CreateDirectory(CachePath);
                File.WriteAllBytes(FileOf(url), www.bytes);
                textures[url] = texture;
            }
            callback(new ImageLoaderResult(url, string.IsNullOrEmpty(error) ? texture : null, error));
        }
    }
}
