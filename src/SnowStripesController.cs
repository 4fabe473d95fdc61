/*
 * Lays the stripes end to end along local z, then moves each Water script every frame unless pause
 * is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SnowStripesController : MonoBehaviour 
{
	
	public static SnowStripesController Instance;
	public GameObject Prefab;
	
	public float WaweLength;
	
	public List<GameObject> Stripes = new List<GameObject>();
	public List<Water> StripesScr = new List<Water>();
	
	private void Awake()	{
		Instance  = this;
	}
	
	private void Start()	{
		WaweLength = Prefab.GetComponent<SpriteRenderer>().bounds.size.x;
		GenerateStripes();
	}
	
	private void GenerateStripes()	{
		// With a stripe width of 4, the centres are placed at -9, -5, -1 and so on.
		float from = -11 + WaweLength*0.5f;
		
		for(int i=0;i<Stripes.Count;i++)	{
			Stripes[i].transform.DOLocalMoveZ(from,0, false);
			from +=WaweLength;
		}
	}
	
	void Update()	{
		if(!PlaygroundController.Instance.PausePressed)	{
			for(int i=0; i< StripesScr.Count; i++)	{
				StripesScr[i].Move();
			}
		}
	}
	
}
