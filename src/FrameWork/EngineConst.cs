/*
 * Shared constants, including '/' as the path separator.
 */
using UnityEngine;

namespace FrameWork
{
    public class EngineConst
    {
        public const string GESTURE_LISTENER = "GestureListener";
        public const char PATH_SEPARATOR = '/';
    }
}
