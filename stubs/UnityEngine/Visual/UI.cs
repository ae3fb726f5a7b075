// Stands in for the game engine's UI components (UnityEngine.UI): the values and events of texts, images, buttons,
// sliders and input fields; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		string value = "";
		public virtual string text { get { return value; } set { this.value = value ?? ""; } }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
		public virtual bool IsInteractable() { return interactable; }
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	// The value stays within minValue..maxValue; a change calls onValueChanged.
	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float min, max = 1f, current;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return min; } set { if (min != value) { min = value; Set(current); } } }
		public float maxValue { get { return max; } set { if (max != value) { max = value; Set(current); } } }
		public virtual float value { get { return current; } set { Set(value); } }

		void Set(float input) {
			float v = Mathf.Clamp(input, min, max);
			if (v == current) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}

	// Setting text calls onValueChanged when it changes; onEndEdit is called by whoever ends the editing.
	public class InputField : Selectable {
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string value = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public string text {
			get { return value; }
			set {
				string v = value ?? "";
				if (v == this.value) return;
				this.value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
