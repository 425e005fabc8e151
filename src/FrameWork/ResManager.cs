using UnityEngine;

namespace FrameWork
{
    public class ResManager
    {
        /// <summary>
        /// An instance of the prefab at a Resources path, named by the path's last part. Missing art
        /// gives an empty object of that name.
        /// </summary>
        public static GameObject createSingle(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
            go.name = Utils.getNameByPath(path);
            return go;
        }

        public static Texture2D loadIcon(string path)
        {
            return Resources.Load<Texture2D>(path);
        }
    }
}
