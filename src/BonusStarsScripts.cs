using UnityEngine;

/// <summary>
/// A star above or past a jump pad; the player catches it once, then it hides until the pad goes
/// back to the pool.
/// </summary>
public class BonusStarsScripts : MonoBehaviour
{
	public Renderer Rend;
	public bool Colided;

	public void Coliding()
	{
		if (!Colided)
		{
			Colided = true;
			AudioController.PlaySound(PlayerCntr.Instance.BonusSound, Vector3.zero);
			TrackCntr.Instance.AddNewScore(1);
			// The tutorial's goal counts these captures.
			if (TrackCntr.Instance.Tutorial)
			{
				TrackCntr.Instance.TuttorialCapchured++;
			}
			gameObject.SetActive(false);
		}
	}
}
