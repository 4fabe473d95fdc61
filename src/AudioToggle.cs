/*
 * Binds a UI Toggle to an AudioController setting, where a checked toggle means that kind of audio
 * is off. OnEnable loads the current state into the toggle, and a value passed to Action is
 * inverted and written back; Vibro changes nothing in either direction.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class AudioToggle : MonoBehaviour {
	public enum Toggles {Music, Sounds, Vibro}

	public Toggles ToggleType;

	private Toggle toggle_cmp;

	void OnEnable() {
		Init();
	}

	void Init() {
		toggle_cmp = GetComponent<Toggle>();
		bool on = false;

		switch (ToggleType)
		{
		case Toggles.Music:
			on = !AudioController.IsMusicEnabled();
			break;

		case Toggles.Sounds:
			on = !AudioController.IsSoundsEnabled();
			break;

		case Toggles.Vibro:
			break;
		}

		//disable the callback temporarily
		var old_listener = toggle_cmp.onValueChanged;
		// An empty event is swapped in so that setting isOn does not trigger the listeners, which
		// could call Action and write the same state back.
		toggle_cmp.onValueChanged = new Toggle.ToggleEvent();

		//set the value
		toggle_cmp.isOn = on;

		//enable the callback
		toggle_cmp.onValueChanged = old_listener;
	}

	public void Action(bool param) {
		switch (ToggleType)
		{
		case Toggles.Music:
			AudioController.EnableMusic(!param);
			break;
			
		case Toggles.Sounds:
			AudioController.EnableSounds(!param);
			break;
			
		case Toggles.Vibro:
			break;
		}
	}
}
