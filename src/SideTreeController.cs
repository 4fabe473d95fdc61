/*
 * Keeps a pool of side sprites on both sides of the track, places a fixed start set, then on each
 * Process call moves the active ones, returns those past the near edge to the pool, and spawns new
 * ones at the far end. Init must run before Process, because it fills the pool and places the
 * start set. PrevRndLeft and PrevRndRight hold the last sprite name used on each side, so the next
 * sprite on that side differs from it. Whenever fewer than two pooled items remain, the pool grows
 * by ten.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using DG.Tweening;

public class SideTreeController : MonoBehaviour {
	
	public static SideTreeController Instance;
	
	
	public string PrevRndLeft = string.Empty;
	public string PrevRndRight = string.Empty;
	                                  
	/// <summary>
	/// Distance covered since the last spawn on each side. It is compared with dist_gen_left or
	/// dist_gen_right, the randomly chosen gap before the next spawn.
	/// </summary>
	private float curdistLeft = 4;
	private float curdistRight = 4;
	private float dist_gen_left;
	private float dist_gen_right;
	
	
	public GameObject Prefab;
	public GameObject SidesTrack;
	
	/// <summary>
	/// Far z used for spawning and for parking pooled items.
	/// </summary>
	private float deepEnd = 60;
    
	
	private List<SideTreeScript> TreesPool = new List<SideTreeScript>();
	private List<SideTreeScript> Trees = new List<SideTreeScript>();	
	
	public List<GameObject> StartTrees = new List<GameObject>();
	
	public List<Sprite> ItemSprites = new List<Sprite>();
	
	public int Counter=0;
	
	
	private void Awake()	{
		Instance  = this;
	}
	
	public void Init()	{	
		dist_gen_left = 4;
		dist_gen_right = 4;
		CreatePool();
		PrewarmTrack();
	}
	
	private void PrewarmTrack()	{
		// The first half of StartTrees goes on the left and the rest on the right. With an odd
		// count, the right side gets the extra one.
		for(int i=0;i< StartTrees.Count/2;i++)	{
			
			// The int overload excludes the max, so x falls in -30..-7.
			float rndX =Random.Range(-30,-6);
			float rndZ =Random.Range(60,0);
			GameObject go = StartTrees[i];
			go.name = "TreeLeftStart " + i;
			
			SideTreeScript comp = go.GetComponent<SideTreeScript>();
			
			// Start items may never have been pooled, in which case Remove changes nothing.
			TreesPool.Remove(comp);
			Trees.Add(comp);
			comp.Init ();
			Vector3 to = new Vector3(rndX,0,rndZ);
			go.transform.position = to;
			
			comp.ChangeSprite(PrevRndLeft);
			PrevRndLeft = comp.Render.sprite.name;
			Vector3 s = Vector3.one;
			// Items nearer the track (x from -21 to -7) are shrunk to 0.65–0.9, while farther ones
			// keep full scale.
			if(to.x > -22)	{
				s = Vector3.one*Random.Range(0.65f,0.9f);
			}
			// A zero-duration tween sets the scale at once instead of growing it.
			go.transform.DOScale(s,0).SetEase(Ease.OutCubic);
			
			go.SetActive(true);
		}
		
		for(int i=StartTrees.Count/2;i< StartTrees.Count;i++)	{
			
			float rndX =Random.Range(30,6);
			float rndZ =Random.Range(60,0);
			GameObject go = StartTrees[i];
			go.name = "TreeRightStart " + i;
			
			SideTreeScript comp = go.GetComponent<SideTreeScript>();
			
			Trees.Add(comp);
			TreesPool.Remove(comp);
			
			comp.Init ();
			Vector3 to = new Vector3(rndX,0,rndZ);
			go.transform.position = to;
			
			comp.ChangeSprite(PrevRndRight);
			PrevRndRight = comp.Render.sprite.name;
			Vector3 s = Vector3.one;
			if(to.x < 22)	{
				s = Vector3.one*Random.Range(0.65f,0.9f);
			}
			go.transform.DOScale(s,0).SetEase(Ease.OutCubic);
			
			go.SetActive(true);
		}
		
		
	}
	
	private void CreatePool()	{
		// Counter keeps counting across calls, so names stay unique when the pool is refilled.
		for(int i=0; i< 10;i++)	{
			Counter++;
			GameObject go = Instantiate(Prefab);	
			go.transform.parent = SidesTrack.transform;
			// Pooled items start at zero scale, and the spawn tween later grows them.
			go.transform.localScale = Vector3.zero;
			SideTreeScript comp = go.GetComponent<SideTreeScript>();
			TreesPool.Add(comp);
			
			go.name = "Tree " + Counter;
            go.transform.position = new Vector3(0,0,0);
			go.SetActive(false);
		}	
	}
	
	
	
	private void GenerateLeftItemsOnTrack()	{
		
		float rndX =Random.Range(-30,-6);
		int rand = Random.Range(0,TreesPool.Count);
		GameObject go = TreesPool[rand].gameObject;
		SideTreeScript comp = TreesPool[rand];
		
		TreesPool.Remove(comp);
		Trees.Add(comp);
		// Refilling here keeps at least one entry for the next random pick, which would otherwise
		// index an empty list.
		if(TreesPool.Count < 2)	{
			CreatePool();
		}
		comp.Init ();
		// Left items spawn 10 units deeper than right ones.
		Vector3 to = new Vector3(rndX,0,deepEnd+10);
		go.transform.position = to;
		comp.ChangeSprite(PrevRndLeft);
		PrevRndLeft = comp.Render.sprite.name;

		
		go.SetActive(true);
		
		Vector3 s = Vector3.one;
		if(to.x > -22)	{
			s = Vector3.one*Random.Range(0.65f,0.9f);
		}
		float speed = TrackCntr.Instance.GetCurrentSpeed();
		// Clamping to 5 caps the grow time. With MaxSpeed 20 and speed 2, the speed becomes 5 and
		// the tween lasts 4 s.
		if(speed < 5)
			speed = 5;
		float duration = TrackCntr.Instance.MaxSpeed/speed;
		go.transform.DOScale(s,duration).SetEase(Ease.OutCubic);
		
		// The counter resets so the next left spawn waits for a new random gap of 0.5–5.
		curdistLeft = 0;
		dist_gen_left = Random.Range(0.5f,5f);
	}
	
	private void GenerateRightItemsOnTrack()	{
		
		float rndX =Random.Range(20,6);
		int rand = Random.Range(0,TreesPool.Count);
		GameObject go = TreesPool[rand].gameObject;
		SideTreeScript comp = TreesPool[rand];
		
		TreesPool.Remove(comp);
		Trees.Add(comp);
		if(TreesPool.Count < 2)	{
			CreatePool();
		}
		comp.Init ();
		Vector3 to = new Vector3(rndX,0,deepEnd);
		go.transform.position = to;
		comp.ChangeSprite(PrevRndRight);
		PrevRndRight = comp.Render.sprite.name;
		
		
		go.SetActive(true);
		Vector3 s = Vector3.one;
		if(to.x < 22)	{
			s = Vector3.one*Random.Range(0.65f,0.9f);
		}
		float speed = TrackCntr.Instance.GetCurrentSpeed();
		if(speed < 5)
			speed = 5;
		
		float duration = TrackCntr.Instance.MaxSpeed/speed;
		go.transform.DOScale(s,duration).SetEase(Ease.OutCubic);
		
		curdistRight = 0;
		dist_gen_right = Random.Range(0.5f,4.5f);
	}
	
	public void Release()	{
		// Backward iteration, because BackToPool removes each entry from Trees.
		for(int i=Trees.Count-1;i>=0;i--)	{
			BackToPool(Trees[i].gameObject);
		}
	}
	
	private void BackToPool(GameObject Item)	{
		SideTreeScript comp = Item.GetComponent<SideTreeScript>();
		Item.SetActive(false);
		Item.transform.localScale = Vector3.one;
		Trees.Remove(comp);
		TreesPool.Add(comp);
		Vector3 pos = new Vector3(0,0,deepEnd);
		// Parked items are hidden at zero scale at z = deepEnd until reused.
		Item.transform.localScale = Vector3.zero;
		Item.transform.position = pos;
	}
	
	
	public void Process()	{
		if(Trees.Count >0)	{
			// Backward iteration lets BackToPool remove entries without shifting those still to
			// visit.
			for(int i=Trees.Count-1; i>=0;i--)	{
				if(Trees[i].CheckPozitionZ())	{
					BackToPool(Trees[i].gameObject);
				}
				// A tree just returned to the pool is skipped, so the next one is not processed twice.
				else if(Trees.Count > 0 && Trees.Count-1>=i)	{
					Trees[i].Process();
				}
			}
		}
		
		
		curdistLeft += TrackCntr.Instance.Speed*Time.deltaTime;
		// At most one item spawns per side each frame, however far the track moved.
		if(curdistLeft > dist_gen_left)	{
			GenerateLeftItemsOnTrack();
		}
		
		curdistRight += TrackCntr.Instance.Speed*Time.deltaTime;
		if(curdistRight > dist_gen_right)	{
			GenerateRightItemsOnTrack();
		}
	}
	
	
}
