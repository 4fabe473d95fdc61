using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonClickSound : MonoBehaviour {
	private string ClickSound = "Button - Click";

	/// <summary>
	/// Calling it has no effect, so buttons wired to it make no sound.
	/// </summary>
	public void PlaySound() {
	}
}
