using UnityEngine;

/// <summary>
/// One snow stripe; SnowStripesController moves it while the game is not paused.
/// </summary>
public class Water : MonoBehaviour
{
	public void Move()
	{
		Vector3 pos = transform.localPosition;
		pos.z -= Time.deltaTime * TrackCntr.Instance.GetCurrentSpeed();
		// Once past z = -11 by half a stripe it goes behind the last stripe.
		if (pos.z < -11 - SnowStripesController.Instance.WaweLength * 0.5f)
		{
			pos.z += SnowStripesController.Instance.WaweLength * SnowStripesController.Instance.Stripes.Count;
		}
		transform.localPosition = pos;
	}
}
