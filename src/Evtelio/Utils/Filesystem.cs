/*
 * Wrappers over System.IO, Newtonsoft.Json and Unity Resources. The two-argument overloads join
 * folder and file name with Path.Combine and then delegate to the one-argument forms. The JSON
 * methods serialize to text and from text through the text methods. SaveText writes only when
 * overwrite is set or the file is absent, and it creates the folder first.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Evtelio.Utils
{
    /// <summary>
    /// File helpers over the app's persistent data folder and the Resources folder.
    /// </summary>
    public static class Filesystem
    {
        public static string PersistentPath
        {
            // Unity's per-app writable folder, which persists between runs of the app.
            get { return Application.persistentDataPath; }
        }

        public static string Combine(string path, string name)
        {
            return Path.Combine(path, name);
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public static bool FileExists(string path, string filename)
        {
            return File.Exists(Combine(path, filename));
        }

        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public static void CreateDirectory(string path, bool recursive)
        {
            // Directory.CreateDirectory also makes every missing parent folder, and does nothing
            // when the folder already exists.
            Directory.CreateDirectory(path);
        }

        public static void DeleteFile(string path, string filename)
        {
            // File.Delete does not throw for a file that is absent, only for a folder that is
            // missing.
            File.Delete(Combine(path, filename));
        }

        public static string LoadText(string path)
        {
            // File.ReadAllText throws FileNotFoundException when the file does not exist.
            return File.ReadAllText(path);
        }

        public static string LoadText(string path, string filename)
        {
            return LoadText(Combine(path, filename));
        }

        public static void SaveText(ref string content, string path, string filename, bool overwrite)
        {
            string file = Combine(path, filename);
            // With overwrite false, an existing file is left untouched and nothing signals that
            // the content was not written.
            if (overwrite || !File.Exists(file))
            {
                // Creating the folder here lets a first save go into a folder that does not exist
                // yet.
                Directory.CreateDirectory(path);
                File.WriteAllText(file, content);
            }
        }

        public static T LoadJson<T>(string path, string filename)
        {
            return JsonConvert.DeserializeObject<T>(LoadText(path, filename));
        }

        public static void SaveJson<T>(ref T data, string path, string filename, bool overwrite, bool indented)
        {
            string content = JsonConvert.SerializeObject(data, indented ? Formatting.Indented : Formatting.None);
            SaveText(ref content, path, filename, overwrite);
        }

        /// <summary>
        /// Reads a text asset from Resources; the path keeps its extension, as in
        /// "MockupData/Categories.json".
        /// </summary>
        public static string LoadTextFromResourcePath(string resourcePath)
        {
            var asset = Resources.Load<TextAsset>(resourcePath);
            if (asset == null)
            {
                // Resources.Load returns null for a missing asset; this turns that into an
                // exception naming the path.
                throw new FileNotFoundException("Resource not found: " + resourcePath);
            }
            return asset.text;
        }
    }
}
