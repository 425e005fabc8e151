using System.IO;
using UnityEngine;

namespace FrameWork
{
    public class FileManager
    {
        /// <summary>
        /// A file in the game's own folder, beside the executable.
        /// </summary>
        public static string getAppPath(string fileName)
        {
            return Path.Combine(Path.GetDirectoryName(Application.dataPath), fileName);
        }

        /// <summary>
        /// A file in the player's data folder.
        /// </summary>
        public static string getDataPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static bool isExists(string fileName)
        {
            return File.Exists(getAppPath(fileName));
        }
    }
}
