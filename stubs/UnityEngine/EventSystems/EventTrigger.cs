// Stand-in for the Unity engine (not rebuilt here): pointer event types and EventTrigger; the host raises the events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerClick = 4 }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers { get; } = new List<Entry>();

		// Stand-in only: what the event system does when this object gets an event of that type.
		public void Raise(EventTriggerType type, BaseEventData data)
		{
			foreach (var entry in triggers.ToArray())
				if (entry.eventID == type && entry.callback != null) entry.callback.Invoke(data);
		}
	}
}
