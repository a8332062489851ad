using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This component allows a button with an attached script to be highlighted and have focus while the cursor
/// is hovering over it with the mouse and unfocused when the mouse leaves.
/// </summary>

[RequireComponent(typeof(Selectable))]
public class HighlightFix : MonoBehaviour, IPointerEnterHandler, IDeselectHandler
{
	public void OnPointerEnter(PointerEventData eventData)
	{
		// Skipped while the EventSystem is already changing selection, as selecting during that is
		// not allowed.
		if (!EventSystem.current.alreadySelecting) { EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public void OnDeselect(BaseEventData eventData)
	{
		// Deselecting clears the highlight as if the pointer had left.
		GetComponent<Selectable>().OnPointerExit(null);
	}
}
