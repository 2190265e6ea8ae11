/*
 * A ScrollRect that, at each drag stage, also notifies the other scripts on its GameObject by
 * SendMessage (OnBeginDragging, OnDragging, OnRelease, with no receiver required). It forwards the
 * same event to horizontalScrollRect when one is set, so one drag can scroll both views.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyScrollRect : ScrollRect
{
    /// <summary>
    /// SetMSR assigns this in Awake.
    /// </summary>
    public MyScrollRect horizontalScrollRect;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        SendMessage("OnBeginDragging", SendMessageOptions.DontRequireReceiver);
        if (horizontalScrollRect != null)
        {
            horizontalScrollRect.OnBeginDrag(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        SendMessage("OnDragging", SendMessageOptions.DontRequireReceiver);
        if (horizontalScrollRect != null)
        {
            horizontalScrollRect.OnDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
        if (horizontalScrollRect != null)
        {
            horizontalScrollRect.OnEndDrag(eventData);
        }
    }

    public override void OnScroll(PointerEventData data)
    {
        base.OnScroll(data);
    }

}
