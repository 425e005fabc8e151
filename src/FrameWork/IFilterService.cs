/*
 * Contract for an input filter: BaseEvent subclasses are added or removed as response types by
 * generic parameter, canClick takes a Type, and six settable flags sit beside them.
 */
using System;

namespace FrameWork
{
    public interface IFilterService
    {
        void init();

        void addResponseType<T>() where T : BaseEvent;

        void removeResponseType<T>() where T : BaseEvent;

        bool canClick(Type checkType);

        bool InMask { get; set; }

        bool IsModuleOpen { get; set; }

        bool CanDrag { get; set; }

        bool CanTrigger { get; set; }

        bool CanCollider { get; set; }

        bool BlockKeyboard { get; set; }
    }
}
