/*
 * Shortcut extensions for Unity objects, where F, GetChild, GetChildren and GetParent on a
 * Component forward to their GameObject counterparts in GoExtension. Those counterparts do the
 * work with Transform.Find, GetComponent and walks up or down the hierarchy. The path and
 * hierarchy lookups give null or default(T) when nothing is found rather than throwing. Two small
 * helpers, isPtrEmpty and toInt, sit beside them for pointers and strings.
 */
using System;
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// Component lookups by place in the hierarchy: a path below, the children, the parents or the
    /// siblings.
    /// </summary>
    public static class MonoExtension
    {
        public static T Get<T>(this Component cmpt)
        {
            return cmpt.GetComponent<T>();
        }

        /// <summary>
        /// obj is ignored, so the result depends only on T, through ABootStrap.GetInstance.
        /// </summary>
        public static T Boot<T>(this object obj) where T : ABootStrap
        {
            return ABootStrap.GetInstance<T>();
        }

        public static GameObject F(this Component cmpt, string path)
        {
            return cmpt.gameObject.F(path);
        }

        public static T F<T>(this Component cmpt, string path)
        {
            return cmpt.gameObject.F<T>(path);
        }

        public static T GetChild<T>(this Component cmpt)
        {
            return cmpt.gameObject.GetChild<T>();
        }

        public static T[] GetChildren<T>(this Component cmpt)
        {
            return cmpt.gameObject.GetChildren<T>();
        }

        public static T GetParent<T>(this Component cmpt)
        {
            return cmpt.gameObject.GetParent<T>();
        }

        /// <summary>
        /// The T of every child of this object's parent, this object included.
        /// </summary>
        public static T[] GetSiblings<T>(this Component cmpt)
        {
            Transform parent = cmpt.transform.parent;
            // With no parent there are no siblings to scan, so only the components on this object
            // itself are returned.
            if (parent == null)
            {
                return cmpt.GetComponents<T>();
            }
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            // Iterating a Transform yields its direct children in hierarchy order, so this
            // object's own components appear at its place among them.
            foreach (Transform child in parent)
            {
                list.AddRange(child.GetComponents<T>());
            }
            return list.ToArray();
        }

        public static bool H<T>(this Component cmpt)
        {
            return cmpt.GetComponent<T>() != null;
        }

        public static bool isPtrEmpty(this IntPtr ptr)
        {
            return ptr == IntPtr.Zero;
        }

        public static int toInt(this string str)
        {
            // int.Parse throws on null, empty or non-numeric text and reads digits by the current
            // culture.
            return int.Parse(str);
        }
    }

    public static class GoExtension
    {
        public static T Get<T>(this GameObject go)
        {
            return go.GetComponent<T>();
        }

        /// <summary>
        /// The child at a path of names separated by '/', or null.
        /// </summary>
        public static GameObject F(this GameObject go, string path)
        {
            // Transform.Find resolves a '/' separated path relative to this object and also finds
            // inactive children; it gives null when any step of the path is missing.
            Transform t = go.transform.Find(path);
            return t != null ? t.gameObject : null;
        }

        public static T F<T>(this GameObject go, string path)
        {
            GameObject child = go.F(path);
            // default(T) when the path is missing; when the child exists but lacks T,
            // GetComponent's own empty result comes back.
            return child != null ? child.GetComponent<T>() : default(T);
        }

        /// <summary>
        /// The first T below this object.
        /// </summary>
        public static T GetChild<T>(this GameObject go)
        {
            foreach (Transform child in go.transform)
            {
                // Each direct child's whole subtree is searched, inactive objects included, before
                // the next child, and the object's own components are never checked. For example,
                // a T deep under the first child wins over one on the second child itself.
                T found = child.GetComponentInChildren<T>(true);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The T of this object and everything below it.
        /// </summary>
        public static T[] GetChildren<T>(this GameObject go)
        {
            // Unlike GetChild, this includes the object's own components, and inactive descendants
            // too.
            return go.GetComponentsInChildren<T>(true);
        }

        /// <summary>
        /// The T of the nearest parent that has one.
        /// </summary>
        public static T GetParent<T>(this GameObject go)
        {
            // The walk starts at the parent, so a T on this object itself is skipped.
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static T addCmpt<T>(this GameObject go) where T : Component
        {
            T cmpt = go.GetComponent<T>();
            // A component is added only when none exists, so repeated calls never stack duplicates
            // of T.
            if (cmpt == null)
            {
                cmpt = go.AddComponent<T>();
            }
            return cmpt;
        }

        public static void setParent(this GameObject go, Transform parent, bool worldPositionStays = false)
        {
            // With worldPositionStays false, the local position, rotation and scale are kept, so
            // the object moves with its new parent.
            go.transform.SetParent(parent, worldPositionStays);
        }
    }
}
