using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonClickSound : MonoBehaviour {
	private string ClickSound = "Button - Click";

	/// <summary>
	/// Plays the click sound, loaded by its name, through AudioController.
	/// </summary>
	public void PlaySound() {
		AudioController.PlaySound(Resources.Load<AudioClip>(ClickSound));
	}
}
