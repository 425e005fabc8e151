/*
 * A lazy generic singleton. The first read of Instance finds T's parameterless non-public
 * constructor by reflection, invokes it and caches the object in a static field. Each closed T
 * gets its own field. init and clear are empty virtual hooks for subclasses.
 */
using System;
using System.Reflection;

namespace FrameWork
{
    public abstract class Singleton<T> where T : Singleton<T>
    {
        protected Singleton()
        {
        }

        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null && !TypeUtils.IsAssignable(typeof(UnityEngine.MonoBehaviour), typeof(T)))
                {
                    // Only non-public instance constructors are searched, so a type whose
                    // parameterless constructor is public ends in the exception below.
                    var ctors = typeof(T).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance);
                    var ctor = Array.Find(ctors, c => c.GetParameters().Length == 0);
                    if (ctor == null)
                    {
                        throw new Exception("Non-public constructor not found!");
                    }

                    _instance = ctor.Invoke(null) as T;
                }

                return _instance;
            }
        }

        public static T GetInstance()
        {
            return Instance;
        }

        public virtual void init(params object[] paraList) { }
        public virtual void clear() { }
    }
}
