// Stand-in for the Unity engine: UnityEngine.UI graphics, selectables and layout (state only, nothing is drawn).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		protected Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Text : MaskableGraphic
	{
		protected string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }

		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white,
					highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
				};
			}
		}
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		Navigation m_Navigation = Navigation.defaultNavigation;
		ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		bool m_Interactable = true;
		Graphic m_TargetGraphic;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		/// <summary>
		/// Unlike Unity, whose IsInteractable also needs every enclosing CanvasGroup to allow
		/// interaction, this stub returns the field alone. The field has no public setter here, so
		/// it stays true.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }

		public virtual void Select()
		{
			var es = EventSystem.current;
			if (es == null || es.alreadySelecting)
				return;
			es.SetSelectedGameObject(gameObject);
		}

		public virtual Selectable FindSelectableOnLeft() { return Find(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, -1f, 0f); }
		public virtual Selectable FindSelectableOnRight() { return Find(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, 1f, 0f); }
		public virtual Selectable FindSelectableOnUp() { return Find(m_Navigation.selectOnUp, Navigation.Mode.Vertical, 0f, 1f); }
		public virtual Selectable FindSelectableOnDown() { return Find(m_Navigation.selectOnDown, Navigation.Mode.Vertical, 0f, -1f); }

		// Explicit navigation names the neighbour; automatic navigation takes the selectable that lies
		// most nearly in the direction (projection over squared distance, as Unity scores it).
		Selectable Find(Selectable explicitTarget, Navigation.Mode axis, float dx, float dy)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return explicitTarget;
			if ((m_Navigation.mode & axis) == 0)
				return null;
			Selectable best = null;
			float bestScore = 0f;
			// Unlike Unity, which turns the direction by this object's rotation and measures from
			// the edge of its rect, this stub measures centre to centre along world axes. Rotated
			// or large selectables can therefore get a different neighbour than in Unity.
			Vector3 pos = transform.position;
			foreach (var s in FindObjectsOfType<Selectable>())
			{
				if (s == this || !s.IsActive() || !s.IsInteractable() || s.m_Navigation.mode == Navigation.Mode.None)
					continue;
				Vector3 p = s.transform.position;
				float x = p.x - pos.x, y = p.y - pos.y;
				float dot = dx * x + dy * y;
				if (dot <= 0f)
					continue;
				float score = dot / (x * x + y * y);
				if (score > bestScore)
				{
					bestScore = score;
					best = s;
				}
			}
			return best;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable target = null;
			switch (eventData.moveDir)
			{
				case MoveDirection.Left: target = FindSelectableOnLeft(); break;
				case MoveDirection.Right: target = FindSelectableOnRight(); break;
				case MoveDirection.Up: target = FindSelectableOnUp(); break;
				case MoveDirection.Down: target = FindSelectableOnDown(); break;
			}
			if (target != null && target.IsActive())
				eventData.selectedObject = target.gameObject;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}

		/// <summary>
		/// Unlike Unity, where these handlers update the pressed and selected state and its colour
		/// transition, all three do nothing in this stub. The colors block is stored but never
		/// applied.
		/// </summary>
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		void InternalToggle()
		{
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		// The range is Unity's default, 0 to 1: nothing in the game sets another.
		float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public float normalizedValue
		{
			get { return m_Value; }
			set { Set(value); }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp01(input);
			if (m_Value == v)
				return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}

		// Left and right step the value by a tenth of the range unless an
		// explicit neighbour lies that way.
		public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft(); }
		public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight(); }

		public override void OnMove(AxisEventData eventData)
		{
			const float step = 0.1f;
			if (!IsActive() || !IsInteractable())
				base.OnMove(eventData);
			else if (eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null)
				Set(m_Value - step);
			else if (eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null)
				Set(m_Value + step);
			else
				base.OnMove(eventData);
		}
	}

	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		Vector2 m_CellSize = new Vector2(100f, 100f);

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class LayoutElement : UIBehaviour
	{
		float m_MinHeight = -1f;

		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
	}

	public class ScrollRect : UIBehaviour
	{
		float m_HorizontalNormalizedPosition;
		float m_VerticalNormalizedPosition = 1f;

		/// <summary>
		/// Unlike Unity, where these positions are worked out from the content and setting one
		/// moves the content, this stub only stores the numbers.
		/// </summary>
		public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }
		public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }
	}
}
