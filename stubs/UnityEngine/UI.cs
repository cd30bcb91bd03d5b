// Stand-in for Unity's UI and event system components (UnityEngine.UI, UnityEngine.EventSystems): values only, no drawing.
using System;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Slider : Component
	{
		public float value, minValue, maxValue = 1f;
	}

	public class Button : Component
	{
		public class ButtonClickedEvent
		{
			event Action listeners;
			public void AddListener(Action call) => listeners += call;
			public void Invoke() => listeners?.Invoke();
		}

		// Not serialized: a copied button starts with no listeners.
		ButtonClickedEvent clicked = new ButtonClickedEvent();
		public ButtonClickedEvent onClick => clicked;
		public Image image => GetComponent<Image>();
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseInputModule
	{
		// A host command drags the slider from begin to end at once, so no drag is left to end.
		public void DeactivateModule() { }
	}

	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		public BaseInputModule currentInputModule = new BaseInputModule();
		void OnEnable() => current = this;
	}
}
