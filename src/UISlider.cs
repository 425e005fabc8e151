/*
 * Slider that calls an optional parameterless callback after base pointer-up handling, once the
 * value has been set.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISlider : Slider 
{
   

    public LifeCircleCallback onCustomerPointerUp;

    public delegate void LifeCircleCallback();

    public override void OnPointerUp( PointerEventData eventData )
    {
        base.OnPointerUp(eventData);
        if( onCustomerPointerUp != null )
        {
            onCustomerPointerUp();
        }
    }
}
