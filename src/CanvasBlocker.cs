using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Full-screen blocker behind a panel; a click on it raises OnClick.
/// </summary>
public class CanvasBlocker : MonoBehaviour, IPointerClickHandler
{
	public delegate void Callback();
	public static event Callback OnClick;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (OnClick != null)
			OnClick();
	}
}
