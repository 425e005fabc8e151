using System.Collections.Generic;
using System.Globalization;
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

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.SetCursor(texture, hotspot, cursorMode);
        }

        public static bool equalFloat(float a, float b)
        {
            return Mathf.Abs(a - b) < 1E-06f;
        }

        /// <summary>
        /// The names from the root down to the object, joined by '/'.
        /// </summary>
        public static string getGameobjectPath(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        /// <summary>
        /// The last part of a Resources path: "Effect/sign_open" gives "sign_open".
        /// </summary>
        public static string getNameByPath(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// "1,2,3" for [1, 2, 3], and "" for an empty list.
        /// </summary>
        public static string listToString(List<int> list)
        {
            return string.Join(",", list);
        }

        /// <summary>
        /// Even-odd test of a point against a closed polygon.
        /// </summary>
        public static bool pointInPolygon(Vector2 point, Vector2[] polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if ((polygon[i].y > point.y) != (polygon[j].y > point.y)
                    && point.x < (polygon[j].x - polygon[i].x) * (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// The outline of a line drawn width wide: one side from the first point to the last, then
        /// the other side back, so point i faces point 2N-1-i.
        /// </summary>
        public static Vector2[] line2Poly(float width, Vector2[] line)
        {
            int n = line.Length;
            Vector2[] poly = new Vector2[n * 2];
            for (int i = 0; i < n; i++)
            {
                Vector2 dir = i < n - 1 ? line[i + 1] - line[i] : line[i] - line[i - 1];
                Vector2 normal = new Vector2(-dir.y, dir.x).normalized * (width / 2f);
                poly[i] = line[i] + normal;
                poly[n * 2 - 1 - i] = line[i] - normal;
            }
            return poly;
        }

        public static int toInt(string str)
        {
            return str.toInt();
        }

        public static short toShort(string str)
        {
            return short.Parse(str);
        }

        public static float toFloat(string str)
        {
            return float.Parse(str, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The parts of str between separators; "" gives none.
        /// </summary>
        public static string[] toArray(string str, char separator)
        {
            return str.Split(new char[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        public static int[] toIntArr(string str, char separator)
        {
            return System.Array.ConvertAll(toArray(str, separator), toInt);
        }

        public static float[] toFloatArr(string str, char separator)
        {
            return System.Array.ConvertAll(toArray(str, separator), toFloat);
        }

        public static Vector3 toVector3(string str, char separator)
        {
            float[] values = toFloatArr(str, separator);
            return new Vector3(values[0], values[1], values[2]);
        }
    }
}
