/*
 * Passes a drag that starts on this element to whatever lies under it and accepts drags, so this
 * element does not swallow the gesture. Start registers a BeginDrag entry on an EventTrigger that
 * calls DragBegine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

public class PresetScrollViewButton : MonoBehaviour
{
	void Start()
	{
        EventTrigger et = gameObject.GetComponent<EventTrigger>();
        if( et == null )
		{
            et = gameObject.AddComponent<EventTrigger>();
        }
		
        if( et.triggers == null )
		{
            et.triggers = new List<EventTrigger.Entry>();
        }
        
		EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.BeginDrag;
        entry.callback.AddListener( ( eventData ) => DragBegine( eventData ) );
        et.triggers.Add( entry );
	}
	
    void DragBegine( BaseEventData data ) 
    {
        PointerEventData pedata = data as PointerEventData;
        
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll( pedata , result );
        
        foreach (RaycastResult r in result) {
        
            // 自分じゃないほう & うけてもいいほうを使用する
            if (gameObject != r.gameObject && ExecuteEvents.CanHandleEvent<IBeginDragHandler>(r.gameObject)) {
                pedata.pointerDrag = r.gameObject;
                ExecuteEvents.Execute<IBeginDragHandler>(pedata.pointerDrag, pedata, (x,y)=>x.OnBeginDrag((PointerEventData)y));
                return;
            }
        }
    }
}
