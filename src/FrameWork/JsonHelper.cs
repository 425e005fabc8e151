using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// JSON files in the player's data folder.
    /// </summary>
    public static class JsonHelper
    {
        private static object _lock = new object();

        /// <summary>
        /// Null when the file does not exist.
        /// </summary>
        public static JsonData readFile(string fileName)
        {
            string path = FileManager.getDataPath(fileName);
            lock (_lock)
            {
                if (!File.Exists(path))
                {
                    return null;
                }
                return JsonMapper.ToObject(File.ReadAllText(path));
            }
        }

        public static bool Contains(this JsonData data, string key)
        {
            return ((IDictionary)data).Contains(key);
        }

        public static void writeFile(string fileName, string text)
        {
            string path = FileManager.getDataPath(fileName);
            lock (_lock)
            {
                File.WriteAllText(path, text);
            }
        }

        /// <summary>
        /// Writes beside the game's executable, where FileManager.isExists looks.
        /// </summary>
        public static void writeFileUnderExe(string fileName, string text)
        {
            File.WriteAllText(FileManager.getAppPath(fileName), text);
        }
    }
}
