/*
 * Moves one side sprite toward negative z each frame, sets its draw order from its depth, and
 * reports when it has passed z -11. Init must run before ChangeSprite, which writes through
 * Render.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public class SideTreeScript : MonoBehaviour 
{
	
	public SpriteRenderer Render;
	
	public bool Sorted;
	float SpeedFactor = 1.5f;
	public float Speed;
	
	public bool Print;
	
	public void Init()	{
		Render = gameObject.GetComponent<SpriteRenderer>();
		
	}
	
	void MoveItem()	{
		Vector3 tpos = transform.position;
		// The per-frame step is 1.5 times the track speed times deltaTime.
		Speed = Time.deltaTime*TrackCntr.Instance.GetCurrentSpeed()*SpeedFactor;
		
		if(Print && gameObject!=null)
			print(gameObject.name + " speed= " + Speed);
		
		tpos.z -= Speed;
		transform.position = tpos;	
	}
	
	public void ChangeSprite(string name)	{
		int rand = Random.Range(0,SideTreeController.Instance.ItemSprites.Count);
		// If the random pick matches the previous name, the next index is used, wrapping to 0.
		// This prevents an immediate repeat only when the list holds two or more sprites.
		if(SideTreeController.Instance.ItemSprites[rand].name.Equals(name))	{
			if(rand+1< SideTreeController.Instance.ItemSprites.Count)	{
				rand++;
			}else	{
				rand= 0;
			}
		}
		Render.sprite = SideTreeController.Instance.ItemSprites[rand];
	}
	
	public bool CheckPozitionZ()	{
		if(transform.position.z < -11)	{
       		return true;
		}
		return false;
	}
	
	
	private void CheckSortingOrder()	{
		// Lower z gets a higher order and draws on top: z = 10 gives -1100, while z = -5 gives
		// 450.
		float depth = -transform.position.z*100 - Mathf.Abs(transform.position.z*10);
		Render.sortingOrder = (int)depth;
	}
	
	public void Process()	{
		MoveItem();
		CheckSortingOrder();
		CheckPozitionZ();
	}
}
