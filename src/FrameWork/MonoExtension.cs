using UnityEngine;

namespace FrameWork
{
    public static class MonoExtension
    {
        public static T Get<T>(this Component cmpt)
        {
            return cmpt.GetComponent<T>();
        }
    }
}
