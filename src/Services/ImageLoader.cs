using System;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// An image as ImageLoader hands it over: the texture, or the error that kept it from loading.
    /// </summary>
    public class ImageLoaderResult
    {
        public ImageLoaderResult(string url, Texture2D texture, string error)
        {
            Url = url;
            Texture = texture;
            Error = error;
        }

        public string Url { get; private set; }
        public Texture2D Texture { get; private set; }
        public string Error { get; private set; }

        public bool IsValid()
        {
            return string.IsNullOrEmpty(Error) && Texture != null;
        }

        public Sprite AsSprite()
        {
            return IsValid() ? Sprite.Create(Texture, new Rect(0, 0, Texture.width, Texture.height), new Vector2(0.5f, 0.5f)) : null;
        }
    }

    /// <summary>
    /// Loads an image by URL through the scene's ImageCache.
    /// </summary>
    public static class ImageLoader
    {
        public static void GetImage(string url, Action<ImageLoaderResult> callback)
        {
            ImageCache.Instance.Load(url, callback);
        }
    }
}
