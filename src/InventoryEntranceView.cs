/*
 * Toggles the collection panel. Each showCollection call dispatches SHOW_RESET_TRIGGER when
 * opening or HIDE_RESET_TRIGGER when closing, tells ViewManager the new state and flips isShow;
 * InventoryMask also resets isShow when it closes the panel.
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using FrameWork;
using Game;

public class InventoryEntranceView : BaseEntity
{
    UIButton objInventory;

    public bool isShow = false;

    public InventoryEntranceView()
    {
    }

    public override void init()
    {       

    }

    public void showCollection()
    {
        if (!isShow)
        {
            EventManager.dispatchEvent(EventKey.SHOW_RESET_TRIGGER);
        }
        else
        {
            EventManager.dispatchEvent(EventKey.HIDE_RESET_TRIGGER);
        }

        // The new state !isShow is passed before the flag flips.
        ViewManager.GetInstance().showCollection(!isShow);

        isShow = !isShow;
    }
}
