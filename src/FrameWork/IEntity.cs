using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// A view that EventManager delivers its listed events to, and hands to its controller.
    /// </summary>
    public interface IEntity
    {
        List<int> EventList { get; }

        IController Controller { get; }

        System.Type ControllerType { get; }

        void init();

        void open();

        void finishOpen();

        void close();

        void finishClose();

        void sendCommand(ICommand cmd);

        void handleEvent(int eventID, params object[] paramList);
    }
}
