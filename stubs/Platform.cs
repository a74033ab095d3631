// Stand-in for Unity's platform services (Debug, Application, PlayerPrefs, Input, Resources,
// TextAsset): not the real Unity. Logs go to the console, prefs to a JSON file, resources are
// read from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Error: " + exception);
    }

    public static class Application
    {
        /// <summary>
        /// Settable here and defaults to a folder under the system temp directory. In Unity,
        /// persistentDataPath and version are read-only, and version comes from the player settings
        /// rather than a fixed "1.0".
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string version { get; set; } = "1.0";

        /// <summary>
        /// Only prints the URL, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Input
    {
        /// <summary>
        /// Settable so the host can place the pointer; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    // Kept in persistentDataPath/PlayerPrefs.json, written on every change and read again
    // whenever persistentDataPath changes.
    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            store = new Store();
            loadedFrom = FilePath;
            Write();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    // Reads AppContext.BaseDirectory/Resources. Text files load as TextAsset, JSON files as
    // ScriptableObjects of the asked type; art types come back as blank objects with the name.
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        static Object Load(string path, Type type)
        {
            string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            string file = Directory.Exists(dir) ? Files(dir, stem + ".*", SearchOption.TopDirectoryOnly).FirstOrDefault() : null;
            return Make(file, stem, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            var list = new List<T>();
            if (!Directory.Exists(dir)) return list.ToArray();
            bool json = typeof(ScriptableObject).IsAssignableFrom(typeof(T));
            foreach (var f in Files(dir, "*", SearchOption.AllDirectories))
            {
                if (json && !f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) continue;
                if (Make(f, Path.GetFileNameWithoutExtension(f), typeof(T)) is T o) list.Add(o);
            }
            return list.ToArray();
        }

        static IEnumerable<string> Files(string dir, string pattern, SearchOption option) =>
            Directory.GetFiles(dir, pattern, option).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);

        /// <summary>
        /// A path with no matching file still yields a blank object named after it for any type
        /// other than TextAsset, ScriptableObject, GameObject, components and abstract types. Unity
        /// returns null in that case. GameObject and component types give null here even when a
        /// file exists, while Unity can load prefabs.
        /// </summary>
        static Object Make(string file, string name, Type type)
        {
            Object o;
            if (type == typeof(TextAsset))
            {
                if (file == null) return null;
                o = new TextAsset(File.ReadAllText(file));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                o = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
            }
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract)
            {
                return null;
            }
            else
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            o.name = name;
            return o;
        }
    }
}
