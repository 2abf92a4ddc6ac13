// Stand-in for the SaveGameFree asset: a small working replacement that writes and reads each object as a
// JSON file (Newtonsoft.Json) under Application.persistentDataPath, at the path GetFilePath gives.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SaveGameFree
{
    public enum PathType
    {
        PersistentDataPath
    }

    public static class Saver
    {
        public static event Action<object> OnSaved;
        public static event Action<object> OnLoaded;

        // JSON is the only format here, so there is no serializer to choose.
        public static void InitializeDefault() { }

        public static string GetFilePath(string name, PathType pathType)
        {
            return Path.Combine(Application.persistentDataPath, name);
        }

        public static void Save(object obj, string name, PathType pathType)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetFilePath(name, pathType), JsonConvert.SerializeObject(obj, Formatting.Indented));
            OnSaved?.Invoke(obj);
        }

        public static T Load<T>(string name, PathType pathType)
        {
            T obj = JsonConvert.DeserializeObject<T>(File.ReadAllText(GetFilePath(name, pathType)));
            OnLoaded?.Invoke(obj);
            return obj;
        }
    }
}
