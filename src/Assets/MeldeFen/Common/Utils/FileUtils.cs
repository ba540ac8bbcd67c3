using System.IO;
using JsonFx.Json;
using UnityEngine;

namespace Assets.MeldeFen.Common.Utils
{
    /// <summary>
    /// JSON files through JsonFx. A plain path such as "save.json" lives in
    /// Application.persistentDataPath.
    /// </summary>
    public class FileUtils
    {
        public static T LoadAndDeserializeFromAsset<T>(TextAsset asset)
        {
            return JsonReader.Deserialize<T>(asset.text);
        }

        /// <summary>
        /// Returns null when the file is missing.
        /// </summary>
        public static T LoadAndDeserialize<T>(string path) where T : class
        {
            var fullPath = Path.Combine(Application.persistentDataPath, path);
            if (!File.Exists(fullPath))
                return null;
            return JsonReader.Deserialize<T>(File.ReadAllText(fullPath));
        }

        /// <summary>
        /// Writes a temporary file first and then replaces the old one, so a failed write never
        /// leaves a half-written file behind.
        /// </summary>
        public static void SafeWriteToFile(object obj, string path)
        {
            var fullPath = Path.Combine(Application.persistentDataPath, path);
            var tmpPath = fullPath + ".tmp";
            File.WriteAllText(tmpPath, JsonWriter.Serialize(obj));
            File.Move(tmpPath, fullPath, true);
        }

        public static void SaveToResources(object obj, string name)
        {
            SafeWriteToFile(obj, Path.Combine(Application.dataPath, "Resources", name));
        }
    }
}
