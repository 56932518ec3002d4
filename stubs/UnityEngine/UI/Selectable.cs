// Stand-in for the Unity engine (not rebuilt here): UI controls (Selectable, Button, Slider, Toggle, ScrollRect) keep their state; clicks and drags come from the host.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }
	}

	// UI objects carry a RectTransform.
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		// Listeners added at run time are not cloned by Instantiate (as in Unity).
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float m_MaxValue = 1f;
		float m_Value;

		// Serialized, so a scene that leaves it unset gets a blank placeholder like the game's own fields.
		[field: SerializeField] public RectTransform fillRect { get; set; }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }
		public SliderEvent onValueChanged { get; } = new SliderEvent();

		// Clamps to [0, maxValue]; listeners hear only real changes.
		void Set(float v)
		{
			v = v < 0f ? 0f : v > m_MaxValue ? m_MaxValue : v;
			if (v == m_Value) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;

		public ToggleEvent onValueChanged { get; } = new ToggleEvent();
		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour
	{
		[field: SerializeField] public RectTransform content { get; set; } // placeholder-filled like Slider.fillRect
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		// No layout here: the position stays 0.
		public float horizontalNormalizedPosition => 0f;
	}
}
