using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The best-distance board: it stands where the best run ended and comes toward the player with
/// the track.
/// </summary>
public class scoreBoard : MonoBehaviour
{
	public Text Label;

	public void Init()
	{
		Label.text = PlaygroundController.Instance.BestDist.ToString();
		Vector3 pos = transform.position;
		// The rider stands at distance AllDistOnTrack, so the board passes it when the best is reached.
		pos.z = PlayerCntr.Instance.GetPosition().z + PlaygroundController.Instance.BestDist - TrackCntr.Instance.AllDistOnTrack;
		transform.position = pos;
	}

	void Update()
	{
		if (!PlaygroundController.Instance.PausePressed)
		{
			Vector3 pos = transform.position;
			pos.z -= Time.deltaTime * TrackCntr.Instance.GetCurrentSpeed();
			transform.position = pos;
		}
	}
}
