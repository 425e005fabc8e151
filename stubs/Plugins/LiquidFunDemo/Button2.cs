// Plug-in stand-in: the LiquidFun demo's on-screen button, which TouchManager presses and releases; a subclass says
// what a press does.
using UnityEngine;

public class Button2 : MonoBehaviour
{
    public bool On;

    /// <summary>
    /// Presses the button and returns the button to release later.
    /// </summary>
    public virtual Button2 BeOnClicked()
    {
        On = true;
        return this;
    }

    public virtual void BeOffClicked()
    {
        On = false;
    }
}
