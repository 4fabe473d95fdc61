using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// One level: its saved settings, bonus animal and obstacles, and its panel on the level select.
/// </summary>
public class LevelSettings : MonoBehaviour
{
	public enum BonusType {Pingvin, Morg, Bear}

	public LevelsController.LevelPref Settings;
	public BonusType Type;
	public Text LevelName;
	public GameObject CanvaLock;
	public List<GameObject> Obsticles = new List<GameObject>();
	public List<Image> Stars = new List<Image>();

	public void Init()
	{
		LevelName.text = Settings.LevelName;
		transform.rotation = Quaternion.Euler(Vector3.zero);
	}

	public void CloseLevel()
	{
		CanvaLock.SetActive(true);
		Settings.Closed = 1;
	}

	/// <summary>
	/// The lock plays its opening; after it (1 s) the lock is hidden, the arrows work again and
	/// the levels are saved.
	/// </summary>
	public void OpenLevel()
	{
		CanvaLock.GetComponent<Animator>().SetTrigger("Open");
		Settings.Closed = 0;
		DOVirtual.DelayedCall(1f, () =>
		{
			CanvaLock.SetActive(false);
			LevelsController.Instance.BlockButtons(false);
			LevelsController.Instance.SaveLevels();
		});
	}

	public void FilTheStars()
	{
		for (int i = 0; i < Stars.Count; i++)
		{
			Stars[i].fillAmount = i < Settings.Stars ? 1f : 0f;
		}
	}

	public void Process()
	{
		// The panel turns with the planet as it slides: x = 16 gives -25.7 degrees.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, -LevelsController.Instance.GetRotationForLevel(transform.position.x)));
	}
}
