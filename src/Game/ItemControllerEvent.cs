/*
 * Names the item events of ItemController with enum members that carry the matching FrameWork
 * EventID item ids as their values.
 */
using FrameWork;

namespace Game
{
    public partial class ItemController
    {
        /// <summary>
        /// The item events, under the EventID item ids.
        /// </summary>
        public enum EItemSatuts
        {
            /// <summary>
            /// Each member's value is the EventID constant itself, so casting a member to int gives
            /// that event id.
            /// </summary>
            ItemPick = EventID.EV_PICK_ITEM,
            ItemSelect = EventID.EV_SELECT_ITEM,
            ItemUse = EventID.EV_USE_ITEM,
            ItemUseEnd = EventID.EV_USE_OVER,
            ItemUnSelect = EventID.EV_UNSELECT_ITEM,
            ItemSetShow = EventID.EV_HIDE_ITEM,
            ItemAllClear = EventID.EV_DESTROY_ALL_ITEM,
            ItemClearGlobe = EventID.EV_DESTROY_ITEM
        }
    }
}
