// Stand-in for Unity's Android Java bridge (AndroidJavaClass/AndroidJavaObject), the UniAndroidPermission
// plugin and the ScreenshotManager gallery plugin. There is no Android device here: Java calls are
// recorded and do nothing, every permission counts as given, and a saved image goes to a folder
// under the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string ClassName;
        public readonly List<string> Calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        public void Call(string methodName, params object[] args) { Calls.Add(methodName); }
        public T Call<T>(string methodName, params object[] args) { Calls.Add(methodName); return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { Calls.Add(methodName); return default(T); }
        public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(string) ? (T)(object)fieldName : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    public static bool IsPermitted(AndroidPermission permission) { return true; }

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny) { onAllow(); }
}

public static class ScreenshotManager
{
    public static event Action<string> OnImageSaved;

    public static void SaveImage(UnityEngine.Texture2D texture, string fileName, string albumName, string fileType)
    {
        var folder = Path.Combine(UnityEngine.Application.persistentDataPath, albumName);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, fileName + "." + fileType);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        if (OnImageSaved != null) OnImageSaved(path);
    }
}
