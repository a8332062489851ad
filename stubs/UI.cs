// Stand-in for Unity's UI and event system packages and for TextMesh Pro: images, selectable
// buttons whose clicks the host wires, the selection and its deselect events, and text labels.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Selectable : Component, IPointerEnterHandler
	{
		/// <summary>
		/// Highlighted while the pointer is over it.
		/// </summary>
		public bool isPointerInside { get; private set; }

		public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);

		public void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;

		public void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
	}

	public class Button : Selectable
	{
		public ButtonClickedEvent onClick = new();

		public class ButtonClickedEvent
		{
			Action calls;

			public void AddListener(Action call) => calls += call;

			public void Invoke() => calls?.Invoke();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IDeselectHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public class EventSystem : Component
	{
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();

		public bool alreadySelecting { get; private set; }
		public GameObject currentSelectedGameObject { get; private set; }

		/// <summary>
		/// The old selection's IDeselectHandler components hear OnDeselect.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (alreadySelecting || selected == currentSelectedGameObject) return;
			alreadySelecting = true;
			var old = currentSelectedGameObject;
			currentSelectedGameObject = selected;
			if (old) foreach (var handler in old.GetComponents<IDeselectHandler>()) handler.OnDeselect(new BaseEventData());
			alreadySelecting = false;
		}
	}
}

namespace TMPro
{
	public class TMP_Text : UnityEngine.Component
	{
		public string text = "";
		public UnityEngine.Color color = UnityEngine.Color.white;
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }
}
