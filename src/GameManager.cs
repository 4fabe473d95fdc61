using UnityEngine;

/// <summary>
/// Switches between the four layouts; only the current one is active and processed.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	public enum Scenes {Splash, Menu, Levels, Playground}

	public BaseController Splash, Menu, Levels, Playground;

	private BaseController Current;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Splash.gameObject.SetActive(false);
		Menu.gameObject.SetActive(false);
		Levels.gameObject.SetActive(false);
		Playground.gameObject.SetActive(false);
		LayoutTransition(Scenes.Splash);
	}

	/// <summary>
	/// The same scene again releases and re-inits it.
	/// </summary>
	public void LayoutTransition(Scenes s)
	{
		if (Current != null)
		{
			Current.Release();
			Current.gameObject.SetActive(false);
		}
		Current = GetController(s);
		Current.gameObject.SetActive(true);
		Current.Init();
	}

	private BaseController GetController(Scenes s)
	{
		switch (s)
		{
		case Scenes.Menu:
			return Menu;
		case Scenes.Levels:
			return Levels;
		case Scenes.Playground:
			return Playground;
		default:
			return Splash;
		}
	}

	private void Update()
	{
		if (Current != null)
		{
			Current.Process();
		}
	}

	public void ExitGame()
	{
		PlayerPrefs.Save();
		Application.Quit();
	}
}
