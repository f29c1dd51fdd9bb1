// Stand-in for the Unity engine: the UI event system (EventSystem, input modules, event data, ExecuteEvents, handlers).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual void Reset() { m_Used = false; }
		/// <summary>
		/// Nothing in this stub sets m_Used to true because it has no Use method, so used stays
		/// false after Reset. In Unity, Use marks the event as used.
		/// </summary>
		public virtual bool used { get { return m_Used; } }
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

		public GameObject selectedObject
		{
			get { return m_EventSystem.currentSelectedGameObject; }
			set { m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveDir = MoveDirection.None; }

		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>
		/// Only Left is defined in this stub. Unity's InputButton also has Right and Middle.
		/// </summary>
		public enum InputButton { Left = 0 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public InputButton button { get; set; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove((AxisEventData)d);
		public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
		public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

		// The enabled components of an active target that implement T, in component order.
		static List<T> GetHandlers<T>(GameObject target) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (target == null || !target.activeInHierarchy)
				return list;
			foreach (var c in target.GetComponents<Component>())
			{
				var b = c as Behaviour;
				if (c is T && (b == null || b.enabled))
					list.Add((T)(object)c);
			}
			return list;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handlers = GetHandlers<T>(target);
			// A handler that throws stops this loop, and the exception reaches the caller in this
			// stub. Unity's ExecuteEvents.Execute catches each handler's exception, logs it and
			// goes on to the next handler.
			foreach (var h in handlers)
				functor(h, eventData);
			return handlers.Count > 0;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				m_EventSystems.RemoveAll(e => e == null);
				return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
			}
			// Setting an EventSystem that is not in the list does nothing in this stub, while
			// Unity logs an error for an unknown EventSystem.
			set
			{
				if (m_EventSystems.Remove(value))
					m_EventSystems.Insert(0, value);
			}
		}

		GameObject m_FirstSelected;
		bool m_sendNavigationEvents = true;
		[System.NonSerialized]
		GameObject m_CurrentSelected;
		[System.NonSerialized]
		BaseInputModule m_CurrentInputModule;

		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool alreadySelecting { get; private set; }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			alreadySelecting = true;
			if (selected != m_CurrentSelected)
			{
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			alreadySelecting = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		protected override void OnEnable()
		{
			m_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			ChangeEventModule(null);
			m_EventSystems.Remove(this);
		}

		void ChangeEventModule(BaseInputModule module)
		{
			if (m_CurrentInputModule == module)
				return;
			if (m_CurrentInputModule != null)
				m_CurrentInputModule.DeactivateModule();
			if (module != null)
				module.ActivateModule();
			m_CurrentInputModule = module;
		}

		// Ticks the enabled modules, switches to the first one that wants to take over (or the first
		// supported one when none is active), and lets the active module process the frame.
		protected virtual void Update()
		{
			if (current != this)
				return;
			var modules = new List<BaseInputModule>();
			foreach (var m in GetComponents<BaseInputModule>())
			{
				if (m.IsActive())
				{
					m.UpdateModule();
					modules.Add(m);
				}
			}
			if (m_CurrentInputModule != null && !modules.Contains(m_CurrentInputModule))
				ChangeEventModule(null);

			bool changed = false;
			foreach (var m in modules)
			{
				if (m.IsModuleSupported() && m.ShouldActivateModule())
				{
					if (m_CurrentInputModule != m)
					{
						ChangeEventModule(m);
						changed = true;
					}
					break;
				}
			}
			if (m_CurrentInputModule == null)
			{
				foreach (var m in modules)
				{
					if (m.IsModuleSupported())
					{
						ChangeEventModule(m);
						changed = true;
						break;
					}
				}
			}
			if (!changed && m_CurrentInputModule != null)
				m_CurrentInputModule.Process();
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		[System.NonSerialized]
		EventSystem m_EventSystem;
		[System.NonSerialized]
		BaseEventData m_BaseEventData;
		[System.NonSerialized]
		AxisEventData m_AxisEventData;

		protected EventSystem eventSystem
		{
			get
			{
				if (m_EventSystem == null)
					m_EventSystem = GetComponent<EventSystem>();
				return m_EventSystem;
			}
		}

		public abstract void Process();
		public virtual void UpdateModule() { }
		public virtual bool IsModuleSupported() { return true; }
		public virtual bool ShouldActivateModule() { return IsActive(); }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }

		protected virtual BaseEventData GetBaseEventData()
		{
			if (m_BaseEventData == null)
				m_BaseEventData = new BaseEventData(eventSystem);
			m_BaseEventData.Reset();
			return m_BaseEventData;
		}

		protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			if (m_AxisEventData == null)
				m_AxisEventData = new AxisEventData(eventSystem);
			m_AxisEventData.Reset();
			m_AxisEventData.moveVector = new Vector2(x, y);
			m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
			return m_AxisEventData;
		}

		protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
		{
			if (x * x + y * y < deadZone * deadZone)
				return MoveDirection.None;
			if (Mathf.Abs(x) > Mathf.Abs(y))
				return x > 0 ? MoveDirection.Right : MoveDirection.Left;
			return y > 0 ? MoveDirection.Up : MoveDirection.Down;
		}
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		protected void ClearSelection()
		{
			eventSystem.SetSelectedGameObject(null, GetBaseEventData());
		}
	}

	/// <summary>
	/// The values follow Unity's numbering, but this stub leaves out the enter, exit, drag, drop,
	/// scroll and related members, so numbers such as 0, 1, 5 to 7 and 12 to 14 have no name here.
	/// </summary>
	public enum EventTriggerType
	{
		PointerDown = 2, PointerUp = 3, PointerClick = 4, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11,
		Submit = 15, Cancel = 16
	}

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
		IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
	{
		[System.Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke(eventData);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
		public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
		public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
		public virtual void OnMove(AxisEventData eventData) { Execute(EventTriggerType.Move, eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
		public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }
	}
}
