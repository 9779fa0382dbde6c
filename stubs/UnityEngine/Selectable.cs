// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle, InputField, Scrollbar, ScrollRect; the player presses, types and drags them.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		// Nothing is drawn, so the sprites are not kept.
		public Sprite highlightedSprite
		{
			set { }
		}

		public Sprite pressedSprite
		{
			set { }
		}

		public Sprite disabledSprite
		{
			set { }
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;

		// Interactable and not turned off by a CanvasGroup above it.
		public virtual bool IsInteractable()
		{
			if (!interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.interactable)
					{
						return false;
					}
					if (g.ignoreParentGroups)
					{
						return true;
					}
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// eventData is ignored, so a click with any pointer button presses the button; Unity's
		/// Button reacts only to the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField]
		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn != value)
				{
					m_IsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		/// <summary>
		/// eventData is ignored here too, while Unity's Toggle flips only on a left-button click.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		[SerializeField]
		private string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text != value)
				{
					m_Text = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class Scrollbar : Selectable
	{
		// Nothing is drawn, so the size is not kept.
		public float size
		{
			set { }
		}
	}

	// Dragging moves the content, kept inside the viewport as Unity's clamped movement does.
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		private RectTransform View
		{
			get { return viewport != null ? viewport : (RectTransform)transform; }
		}

		public Vector2 normalizedPosition
		{
			get
			{
				Rect v = View.rect, c = ContentBounds();
				return new Vector2(Normalized(v.xMin, c.xMin, c.width - v.width), Normalized(v.yMin, c.yMin, c.height - v.height));
			}
		}

		private static float Normalized(float viewMin, float contentMin, float extra)
		{
			if (Mathf.Abs(extra) < 0.001f)
			{
				return viewMin > contentMin ? 1f : 0f;
			}
			return (viewMin - contentMin) / extra;
		}

		// The content's rect in the viewport's space, grown to at least the viewport's size around its pivot.
		private Rect ContentBounds()
		{
			Rect r = content.rect;
			Vector2 a = View.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
			Vector2 b = View.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
			Vector2 min = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
			Vector2 size = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y)) - min;
			Vector2 view = View.rect.size;
			Vector2 grow = new Vector2(Mathf.Max(0f, view.x - size.x), Mathf.Max(0f, view.y - size.y));
			min -= grow * content.pivot;
			return new Rect(min, size + grow);
		}

		/// <summary>
		/// Empty, while Unity records the pointer's and the content's start positions here. This
		/// stub instead moves the content by each event's delta.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		/// <summary>
		/// Movement is always clamped at once, with no elastic overshoot or inertia, whatever the
		/// movement type; Unity's ScrollRect defaults to Elastic. Unlike Unity, a drag with any
		/// pointer button scrolls.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null || !IsActive())
			{
				return;
			}
			Vector2 delta = eventData.delta;
			delta = new Vector2(horizontal ? delta.x : 0f, vertical ? delta.y : 0f);
			Rect v = View.rect, c = ContentBounds();
			c.position += delta;
			Vector2 fix = Vector2.zero;
			if (c.xMin > v.xMin)
			{
				fix.x = v.xMin - c.xMin;
			}
			else if (c.xMax < v.xMax)
			{
				fix.x = v.xMax - c.xMax;
			}
			if (c.yMax < v.yMax)
			{
				fix.y = v.yMax - c.yMax;
			}
			else if (c.yMin > v.yMin)
			{
				fix.y = v.yMin - c.yMin;
			}
			delta += fix;
			if (delta != Vector2.zero)
			{
				content.anchoredPosition += delta;
				onValueChanged.Invoke(normalizedPosition);
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}
