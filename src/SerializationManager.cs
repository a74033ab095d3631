using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saves one value a key as JSON in persistentDataPath/KEY.dat. Type names are written so
/// ReadFileObject gives back the saved type; a missing file gives the default.
/// </summary>
public static class SerializationManager
{
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.All,
        // Saved strings stay strings, even when they look like dates.
        DateParseHandling = DateParseHandling.None
    };

    static string FilePath(string key)
    {
        return Path.Combine(Application.persistentDataPath, key + ".dat");
    }

    public static void SaveFile(string key, object value)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath(key), JsonConvert.SerializeObject(value, typeof(object), settings));
    }

    public static object ReadFileObject(string key, object defaultValue)
    {
        if (!File.Exists(FilePath(key)))
        {
            return defaultValue;
        }

        return JsonConvert.DeserializeObject(File.ReadAllText(FilePath(key)), settings);
    }

    public static bool ReadFileBool(string key, bool defaultValue)
    {
        return System.Convert.ToBoolean(ReadFileObject(key, defaultValue));
    }

    // Whole numbers come back from JSON as long, so they are converted.
    public static int ReadFileInt(string key, int defaultValue)
    {
        return System.Convert.ToInt32(ReadFileObject(key, defaultValue));
    }
}
