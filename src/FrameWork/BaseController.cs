using System.Collections.Generic;

namespace FrameWork
{
    /// <summary>
    /// Base for controllers. EventManager hands it the events in EventList and sets CurrentEntity
    /// to the view whose ControllerType is this type.
    /// </summary>
    public class BaseController : IController
    {
        private IEntity _currentEntity;

        public virtual List<int> EventList
        {
            get
            {
                return null;
            }
        }

        public IEntity CurrentEntity
        {
            get
            {
                return _currentEntity;
            }
            set
            {
                _currentEntity = value;
            }
        }

        public virtual void handleEvent(int eventID, params object[] paramList)
        {
            // do nothing
        }

        protected void sendEvent(int eventID, params object[] paramList)
        {
            EventManager.dispatchEvent(eventID, paramList);
        }
    }
}
