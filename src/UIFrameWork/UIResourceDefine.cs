/*
 * Names the game's scenes as SceneID values, and SceneInBuild gives each id its scene name in the
 * build; a new scene needs both an enum member and a dictionary entry, or indexing the dictionary
 * with its id throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace UIFrameWork
{
    public enum SceneID
    {
        SceneID_Logo,
        SceneID_Logo2,
        SceneID_Chapter0,
        SceneID_Chapter1,
        SceneID_FCGame
    }

    public class UIResourceDefine
    {
        /// <summary>
        /// The scene names of the build.
        /// </summary>
        public static Dictionary<SceneID, string> SceneInBuild = new Dictionary<SceneID, string>()
        {
            { SceneID.SceneID_Logo, "Logo" },
            { SceneID.SceneID_Logo2, "Logo2" },
            { SceneID.SceneID_Chapter0, "Chapter0" },
            { SceneID.SceneID_Chapter1, "Chapter1" },
            { SceneID.SceneID_FCGame, "FCGame" }
        };
    }
}
