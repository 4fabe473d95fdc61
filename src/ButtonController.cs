/*
 * Turns touches on a button into game actions chosen by its Type. Steering and jump buttons act at
 * once on touch down: they add a direction to PlayerCntr's StekDir or call Jumpping, and raise
 * ButtonParser flags. EndHold clears these on touch up or exit. Every other button acts in Action,
 * only on a touch up that follows its own touch down, so sliding a finger off cancels it. Music
 * and Sound buttons toggle the AudioController setting and show it by their transparency.
 */
using UnityEngine;

/// <summary>
/// Every button of the game. Buttons act on touch up while pressed; steering and jump buttons act
/// on touch down and end on touch up or exit.
/// </summary>
public class ButtonController : InputBase
{
	public enum ButtonType {FreeRide, Arcade, Exit, ExitYes, ExitNo, Left, Right, Menu, Play, Pause, Restart, Music, Sound, SteerLeft, SteerRight, JumpLeft, JumpRight}

	public ButtonType Type;

	/// <summary>
	/// Set by OnTouchDown and cleared by touch up or exit, so Action or EndHold runs at most once
	/// per press.
	/// </summary>
	private bool Pressed;

	public void Init()
	{
		// Clearing it here keeps a press left open when the layout closed from firing on the next
		// touch up.
		Pressed = false;
		if (Type == ButtonType.Music)
		{
			ShowEnabled(AudioController.IsMusicEnabled());
		}
		if (Type == ButtonType.Sound)
		{
			ShowEnabled(AudioController.IsSoundsEnabled());
		}
	}

	public override bool OnTouchDown(Vector2 point)
	{
		Pressed = true;
		switch (Type)
		{
		case ButtonType.SteerLeft:
			// Each press adds one -1 entry, matched by RemoveDir(-1) in EndHold.
			PlayerCntr.Instance.StekDir.Add(-1);
			ButtonParser.Instance.LeftBtn = true;
			ButtonParser.Instance.Counter = true;
			break;
		case ButtonType.SteerRight:
			PlayerCntr.Instance.StekDir.Add(1);
			ButtonParser.Instance.RightBtn = true;
			ButtonParser.Instance.Counter = true;
			break;
		case ButtonType.JumpLeft:
			ButtonParser.Instance.JmpLeftBtn = true;
			PlayerCntr.Instance.Jumpping();
			break;
		case ButtonType.JumpRight:
			ButtonParser.Instance.JmpRightBtn = true;
			PlayerCntr.Instance.Jumpping();
			break;
		}
		// Every type reports the touch as used, even types that do nothing on touch down.
		return true;
	}

	public override bool OnTouchUp(Vector2 point)
	{
		if (Pressed)
		{
			Pressed = false;
			Action();
		}
		return true;
	}

	public override bool OnTouchExit(Vector2 point)
	{
		// A finger that slides off ends steering and jump but does not press the button.
		if (Pressed)
		{
			Pressed = false;
			EndHold();
		}
		return true;
	}

	private void Action()
	{
		switch (Type)
		{
		case ButtonType.FreeRide:
			GetComponent<ButtonStart>().BreackButton();
			// Free ride clears Arcade before the transition; Play sets it, and Restart leaves it
			// as it is.
			PlaygroundController.Instance.Arcade = false;
			GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
			break;
		case ButtonType.Arcade:
			GameManager.Instance.LayoutTransition(GameManager.Scenes.Levels);
			break;
		case ButtonType.Exit:
			// One button both opens and closes the exit screen by passing the opposite of
			// ExitScreen.
			MenuController.Instance.ShowExitGame(!MenuController.Instance.ExitScreen);
			break;
		case ButtonType.ExitYes:
			MenuController.Instance.ExitingGame(true);
			break;
		case ButtonType.ExitNo:
			MenuController.Instance.ExitingGame(false);
			break;
		case ButtonType.Left:
			LevelsController.Instance.Left();
			break;
		case ButtonType.Right:
			LevelsController.Instance.Right();
			break;
		case ButtonType.Menu:
			GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
			break;
		case ButtonType.Play:
			Play();
			break;
		case ButtonType.Pause:
			PlaygroundController.Instance.Pause();
			break;
		case ButtonType.Restart:
			// Arcade is left as it is, so the same mode plays again.
			GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
			break;
		case ButtonType.Music:
			// The setting is read back after the toggle, so the button shows the stored value;
			// EnableMusic also stops or restarts the current music.
			AudioController.EnableMusic(!AudioController.IsMusicEnabled());
			ShowEnabled(AudioController.IsMusicEnabled());
			break;
		case ButtonType.Sound:
			AudioController.EnableSounds(!AudioController.IsSoundsEnabled());
			ShowEnabled(AudioController.IsSoundsEnabled());
			break;
		// Steering and jump buttons end here, so lifting the finger ends their hold.
		default:
			EndHold();
			break;
		}
	}

	private void EndHold()
	{
		switch (Type)
		{
		case ButtonType.SteerLeft:
			PlayerCntr.Instance.RemoveDir(-1);
			ButtonParser.Instance.LeftBtn = false;
			break;
		case ButtonType.SteerRight:
			PlayerCntr.Instance.RemoveDir(1);
			ButtonParser.Instance.RightBtn = false;
			break;
		case ButtonType.JumpLeft:
			ButtonParser.Instance.JmpLeftBtn = false;
			break;
		case ButtonType.JumpRight:
			ButtonParser.Instance.JmpRightBtn = false;
			break;
		}
	}

	/// <summary>
	/// Plays the centred level if it is enabled and open.
	/// </summary>
	private void Play()
	{
		LevelSettings level = LevelsController.Instance.Levels[LevelsController.Instance.Currentlevel].GetComponent<LevelSettings>();
		// A disabled or locked level does nothing: no transition and no change of settings.
		if (level.Settings.Enable == 1 && level.Settings.Closed == 0)
		{
			// The level is stored before LayoutTransition, which runs the Playground's Init.
			TrackCntr.Instance.Currentsettings = level;
			PlaygroundController.Instance.Arcade = true;
			GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
		}
	}

	/// <summary>
	/// A disabled setting shows its button half transparent.
	/// </summary>
	private void ShowEnabled(bool param)
	{
		SpriteRenderer rend = GetComponent<SpriteRenderer>();
		Color color = rend.color;
		// A disabled setting gives alpha 0.5; an enabled one gives 1.
		color.a = param ? 1f : 0.5f;
		rend.color = color;
	}
}
