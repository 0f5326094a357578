// Stand-in for Unity's UnityEngine.EventSystems: event data, EventTrigger (its entries are really called), ExecuteEvents (calls the handler interface on the target's components) and EventSystem (nothing to hit: no raycasts).
using System.Collections.Generic;
using UnityEngine.Events;
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public GameObject pointerDrag;
		public GameObject pointerPress;
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public enum EventTriggerType { PointerExit, PointerDown, PointerUp, PointerClick, BeginDrag }

	public class EventTrigger : MonoBehaviour, IBeginDragHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			if (triggers == null) return;
			foreach (var e in triggers.ToArray())
				if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
		}
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag((PointerEventData)d);

		static List<T> Handlers<T>(GameObject target)
		{
			var l = new List<T>();
			if (target == null || !target.activeInHierarchy) return l;
			foreach (var c in target.GetComponents(typeof(Component)))
				if (c is T h && (!(c is Behaviour b) || b.enabled)) l.Add(h);
			return l;
		}
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
		{
			var l = Handlers<T>(target);
			foreach (var h in l) functor(h, eventData);
			return l.Count > 0;
		}
		public static bool CanHandleEvent<T>(GameObject go) { return Handlers<T>(go).Count > 0; }
	}

	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_Current;
		public static EventSystem current
		{
			get
			{
				// An EventSystem is made on first use here; Unity's EventSystem.current is null
				// while none exists.
				if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
		}
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}
}
