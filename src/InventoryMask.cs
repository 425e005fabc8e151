/*
 * Click catcher for the collection panel. It closes the panel only while the sibling
 * InventoryEntrance reports it shown: it hides its own parent, dispatches HIDE_RESET_TRIGGER and
 * clears the entrance's isShow, so the next showCollection opens the panel again. The parent's
 * parent must have a child named InventoryEntrance with an InventoryEntranceView.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using FrameWork;
using Game;

public class InventoryMask: BaseEvent
{
    public InventoryMask()
    { }

    public override void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("collection mask clicked");
        if (this.transform.parent.parent.FindChild("InventoryEntrance").GetComponent<InventoryEntranceView>().isShow)
        {
            transform.parent.gameObject.SetActive(false);
            EventManager.dispatchEvent(EventKey.HIDE_RESET_TRIGGER);
            this.transform.parent.parent.FindChild("InventoryEntrance").GetComponent<InventoryEntranceView>().isShow = false;
        }
        else
        {
            // With the panel already closed, a click does nothing.
            return;
        }
    }

}
