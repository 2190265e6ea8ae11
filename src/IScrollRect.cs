/*
 * Extends the UI ScrollRect so that each begin-drag, drag, end-drag and scroll event first runs
 * the base ScrollRect handling and then calls DoSomething.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IScrollRect : ScrollRect
{
    public override void OnBeginDrag (PointerEventData eventData)
    {
        // Base handling runs first, so the scroll state is already updated when DoSomething runs.
        base.OnBeginDrag (eventData);
        DoSomething ();
    }

    public override void OnDrag (PointerEventData eventData)
    {
        base.OnDrag (eventData);
        DoSomething ();
    }

    public override void OnEndDrag (PointerEventData eventData)
    {
        base.OnEndDrag (eventData);
        DoSomething ();
    }

    public override void OnScroll (PointerEventData data)
    {
        base.OnScroll (data);
        DoSomething ();
    }

    void DoSomething ()
    {
    }
}
