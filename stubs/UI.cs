// Stand-in for the game engine's UI and events (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): Text, Image, Button, the event system's selection, EventTrigger entries
// run by pointer events, UnityEvent. Nothing is drawn; the host reads the values.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { listeners.Add(a); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		// The one event system of the game (it needs no object in a scene here).
		public static EventSystem current { get; } = new EventSystem();
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is dropped, so the data keeps nothing of it, unlike Unity,
		/// which stores it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, BeginDrag, EndDrag }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		/// <summary>
		/// Only pointer down, up and click reach this, so entries of other types never run here,
		/// while Unity dispatches each type.
		/// </summary>
		void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == id) e.callback?.Invoke(data);
		}
		public virtual void OnPointerDown(BaseEventData data) { Execute(EventTriggerType.PointerDown, data); }
		public virtual void OnPointerUp(BaseEventData data) { Execute(EventTriggerType.PointerUp, data); }
		public virtual void OnPointerClick(BaseEventData data) { Execute(EventTriggerType.PointerClick, data); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		[SerializeField] float fill = 1f;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
		public Type type;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		/// <summary>
		/// Nothing here invokes onClick on a click or checks interactable; Unity's button does
		/// both.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
