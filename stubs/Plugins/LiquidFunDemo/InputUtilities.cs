// Plug-in stand-in: the LiquidFun demo's input helper, one pointer from the first touch or else the mouse.
using UnityEngine;

public static class InputUtilities
{
    /// <summary>
    /// Whether the pointer is pressed, and its screen position.
    /// </summary>
    public static void GetMouseInput(out bool isDown, out Vector3 position)
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            isDown = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
            position = new Vector3(touch.position.x, touch.position.y, 0f);
            return;
        }
        isDown = Input.GetMouseButton(0);
        position = Input.mousePosition;
    }
}
