/*
 * Finds classes by reflection: GetAssignableTypes scans every assembly loaded in the current
 * AppDomain and keeps the concrete, closed classes that IsAssignable accepts. IsAssignable is
 * Type.IsAssignableFrom with the base first, so baseType itself is included when it is a concrete
 * class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FrameWork
{
    public static class TypeUtils
    {
        public static bool IsAssignable(Type baseType, Type t)
        {
            return baseType.IsAssignableFrom(t);
        }

        /// <summary>
        /// The concrete classes of the loaded assemblies that can be assigned to baseType.
        /// </summary>
        public static List<Type> GetAssignableTypes(Type baseType)
        {
            List<Type> list = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // When some types fail to load, GetTypes throws, and e.Types holds null in
                    // their places; the types that did load are still scanned.
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    if (t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && IsAssignable(baseType, t))
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }
    }
}
