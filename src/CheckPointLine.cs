/*
 * Scrolls a checkpoint toward the player along negative z at the track's current speed. It runs
 * only while Enable is set and the game is not paused. When the checkpoint reaches the player
 * before the level is passed, it starts the track timer and reveals the pause control.
 */
using UnityEngine;
using DG.Tweening;

public class CheckPointLine : MonoBehaviour {
	public bool Enable;

	private void MoveItem()
	{
		Vector3 position = transform.position;
		position.z -= Time.deltaTime * TrackCntr.Instance.GetCurrentSpeed();

		// Past z = -30 the point is removed from the controller's list before being destroyed, so
		// Relese never touches a destroyed object.
		if (position.z < -30) {
			
			CheckPointsController.Instance.CheckPoints.Remove(gameObject);
			Destroy (gameObject);
		}

		//pause
		if (!PlayerCntr.Instance.levelPassed) {
		if (position.z < PlayerCntr.Instance.Player.transform.position.z + 1) {
            TrackCntr.Instance.EnableTimer = true;
            PlaygroundController.Instance.HidePause(false, 0.4f);
                // Once the point is past the player, this block runs every frame. The PauseShow
                // flag limits the cheer sound and the one-second HandsUp to the first time.
                if (!PlaygroundController.Instance.PauseShow)
                {
                    PlaygroundController.Instance.PauseShow = true;
                        PlaygroundController.Instance.HidePause(false, 0.2f);
                        PlayerCntr.Instance.HandsUp = true;
		            DOVirtual.DelayedCall (1f, delegate {
		            PlayerCntr.Instance.HandsUp = false;
		        });
		        AudioController.PlaySound(PlaygroundController.Instance.Horay, new Vector3 ());
                }
			}
		} 
		transform.position = position;
	}

	// Update is called once per frame
	void Update () {
		if (!PlaygroundController.Instance.PausePressed && Enable) {
			MoveItem ();
		}
	}
}
