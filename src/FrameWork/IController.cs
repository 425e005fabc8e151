using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// Receives the events it lists and holds the entity whose ControllerType names it.
    /// </summary>
    public interface IController
    {
        List<int> EventList { get; }

        IEntity CurrentEntity { get; set; }

        void handleEvent(int eventID, params object[] paramList);
    }
}
