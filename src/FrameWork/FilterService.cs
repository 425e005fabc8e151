/*
 * Holds input-gating state as a single instance: a list of BaseEvent subclass types that may
 * respond to clicks, plus flags for masking, dragging, triggers, colliders and keyboard blocking.
 * init restores the defaults and can be called again to reset. canClick lets any type outside the
 * BaseEvent hierarchy through. It allows every BaseEvent subclass while the list is empty, and
 * otherwise only the exact types listed.
 */
using System;
using System.Collections.Generic;

namespace FrameWork
{
    public class FilterService : IFilterService
    {
        /// <summary>
        /// The instance is created when the type is first initialised, and the constructor applies
        /// the defaults through init.
        /// </summary>
        public static FilterService instance = new FilterService();

        private List<Type> _clickTypes;

        private FilterService()
        {
            init();
        }
        public void init()
        {
            if (_clickTypes == null)
            {
                _clickTypes = new List<Type>();
            }
            // The existing list is cleared and reused; IsModuleOpen is not touched by init, so it
            // keeps its current value.
            _clickTypes.Clear();
            InMask = false;
            CanDrag = true;
            CanTrigger = true;
            CanCollider = true;
            BlockKeyboard = false;
        }

        public void addResponseType<T>() where T : BaseEvent
        {
            Type checkType = typeof(T);
            if (!_clickTypes.Contains(checkType))
            {
                _clickTypes.Add(checkType);
            }
        }

        public void removeResponseType<T>() where T : BaseEvent
        {
            Type checkType = typeof(T);
            if (_clickTypes.Contains(checkType))
            {
                _clickTypes.Remove(checkType);
            }
        }
        
        public bool canClick(Type checkType)
        {
            // IsSubclassOf is false for BaseEvent itself, so BaseEvent and any unrelated type
            // always return true.
            if (checkType.IsSubclassOf(typeof (BaseEvent)))
            {
                if (_clickTypes.Count == 0)
                {
                    return true;
                }
                // This is an exact match: with the list holding A, a type B derived from A returns
                // false.
                foreach (Type type in _clickTypes)
                {
                    if (type == checkType)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        public bool InMask { get; set; }

        public bool IsModuleOpen { get; set; }

        public bool CanDrag { get; set; }

        public bool CanTrigger { get; set; }

        public bool CanCollider { get; set; }

        public bool BlockKeyboard { get; set; }
    }
}
