/*
 * ScrollRect that forwards begin-drag, drag and end-drag to optional delegates after the base
 * scrolling logic has run.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
public class UIScrollRect : ScrollRect {
    /// <summary>
    /// Set by callers for their own bookkeeping; nothing in this class reads it.
    /// </summary>
    [UnityEngine.HideInInspector]
    public int Index;
    public delegate void DelegateOnDrag(UIScrollRect obj);
    public delegate void DelegateOnDragBegin(UIScrollRect obj);
    public delegate void DelegateOnDragEnd(UIScrollRect obj);
    
    public DelegateOnDragBegin DelOnDragBegin;
    public DelegateOnDrag DelOnDrag;
    public DelegateOnDragEnd DelOnDragEnd;
    public override void OnEndDrag(PointerEventData eventData)
    {
        // Base runs first, so the delegate sees the scroll state already updated for this event.
        base.OnEndDrag(eventData);
        if (DelOnDragEnd != null)
        {
            DelOnDragEnd(this);
        }
        
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if(DelOnDragBegin!=null)
        {
            DelOnDragBegin(this);
        }
       
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (DelOnDrag!=null)
        {
            DelOnDrag(this); 
        }
        
    }
 
  
 
}
