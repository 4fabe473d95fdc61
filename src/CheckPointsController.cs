/*
 * Spawns checkpoint objects at the track's far end and keeps the live ones in CheckPoints, which
 * CheckPointLine and Relese both change.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CheckPointsController : MonoBehaviour {
	public static CheckPointsController Instance;
	public GameObject Prefab;
	public List<GameObject> CheckPoints = new List<GameObject>();
	private int counter = 1;

	private void Awake()
	{
		Instance = this;
	}

	public void GeneratePoint(){
		GameObject CheckPoint = Instantiate (Prefab);
		CheckPoint.name = "Check Point " + counter;
		CheckPoint.SetActive (false);
		CheckPoint.transform.position = new Vector3 (0, 0, TrackCntr.Instance.deepEnd);
		// For the 0.5 s before this callback runs, the point is not in CheckPoints. A Relese call
		// in that window misses it, and the point is added and enabled afterwards.
		DOVirtual.DelayedCall (0.5f, delegate {
			CheckPoints.Add (CheckPoint);
			CheckPoint.SetActive (true);
			CheckPoint.GetComponent<CheckPointLine>().Enable = true;
		});
	}

	/// <summary>
	/// Destroys every tracked point, walking from the last index down, and empties the list.
	/// </summary>
	public void Relese()
	{
		for (int i = CheckPoints.Count - 1; i >= 0; i--) {
			Destroy (CheckPoints [i]);
		}
		CheckPoints.Clear();
	}
}
