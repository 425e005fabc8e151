using UnityEngine;
using UnityEngine.UI;

namespace FrameWork
{
    public static class Utils
    {
        /// <summary>
        /// Sets the font of every Text in the loaded scene.
        /// </summary>
        public static void ChangeFont(Font font)
        {
            if (font == null)
            {
                return;
            }
            foreach (Text text in Object.FindObjectsOfType<Text>())
            {
                text.font = font;
            }
        }

        /// <summary>
        /// The path of a file shipped with the game, in StreamingAssets.
        /// </summary>
        public static string getAppPath(string fileName)
        {
            return System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        }
    }
}
