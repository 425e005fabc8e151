using FrameWork;

namespace Game
{
    /// <summary>
    /// Item event ids, under the EventID that each one's meaning and payload match.
    /// </summary>
    public class ItemEventType
    {
        // Dragging the inventory strip pauses the camera, as the camera pause event does.
        public const int LOCK_CAMERA = EventID.EV_CAMER_PAUSE;
        public const int RELEASE_CAMERA = EventID.EV_CAMER_RESUME;
    }

    public class PickItemEventType
    {
        public const int PICK_ITEM = EventID.EV_PICK_ITEM;
    }

    public class PlaceItemEventType
    {
        public const int USE_NOTIFY = EventID.EV_USE_ITEM;
    }

    public enum EWINDOWS_EVENT
    {
        ITEM_SELECTED = EventID.EV_SELECT_ITEM
    }

    public enum ItemType
    {
        POWER = 1
    }
}
