// Stand-in for Unity's Android Java bridge (AndroidJavaClass/AndroidJavaObject), the UniAndroidPermission
// plugin and the ScreenshotManager gallery plugin. There is no Android device here: a Java object
// keeps what its setters are given, a class's static constants are their own names, and an
// activity prints the intent it starts; every permission counts as given, and a saved image goes
// to a folder under the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // A class's static objects, such as the player's current activity.
        private static readonly Dictionary<string, AndroidJavaObject> statics = new Dictionary<string, AndroidJavaObject>();

        public readonly string ClassName;
        /// <summary>What the object was given: an intent's action, type and extras; an activity's started intent.</summary>
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        public void Call(string methodName, params object[] args) { Call<AndroidJavaObject>(methodName, args); }

        /// <summary>A setter (setAction, putExtra) keeps its value and returns the object; startActivity prints the intent.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "putExtra") Values[(string)args[0]] = args[1];
            else if (methodName == "startActivity")
            {
                Values["started"] = args[0];
                Debug.Log("startActivity: " + args[0]);
            }
            else Values[methodName.Substring(3).ToLower()] = args[0];
            return this is T ? (T)(object)this : default(T);
        }

        /// <summary>createChooser: a chooser intent that holds the intent and its title.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            var chooser = new AndroidJavaObject(ClassName);
            chooser.Values["EXTRA_INTENT"] = args[0];
            chooser.Values["EXTRA_TITLE"] = args[1];
            return (T)(object)chooser;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(string)) return (T)(object)fieldName;
            var key = ClassName + "." + fieldName;
            if (!statics.ContainsKey(key)) statics[key] = new AndroidJavaObject(key);
            return (T)(object)statics[key];
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", Values.Select(pair => pair.Key + ": " + pair.Value)) + "}";
        }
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
