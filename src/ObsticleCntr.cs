/*
 * Drives one track item (jump pad, ice, obstacle, bonus or rolling ball), and its per-frame
 * behaviour depends on its type. Init must run first. It caches the renderer and the lateral size
 * SizeX, and for pads the collider depth and height, which the other methods read. Process is the
 * per-frame entry point. It scrolls non-ball items toward negative z, drives balls and steers them
 * around items found by a sphere cast, lifts the player along a pad and then launches the jump,
 * and moves items to the Player sorting layer once they pass the player. Coliding applies hit
 * effects; the Colided flag blocks repeats for every type except JumpPad.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ObsticleCntr : MonoBehaviour {

	public enum Type
	{
		JumpPad=0,Ice=1,Obsticle=2,Bonus=3,Ball = 4
	}
	public Type type;
	public Renderer Rend;
	public GameObject Arrow;
	public bool Colided;
	public bool Sorted;
	public float Scale=1f;
	public bool PlayerMovedToThisJumpPad=false;
	public float RadiusBall=0f;
	public ParticleSystem BallTail;
	public Animator BallAnim;
	public GameObject ColidingWith;

	public List<BonusStarsScripts> JumppadBonuses=new List<BonusStarsScripts>();

	/// <summary>
	/// Depth of the pad's box collider along z, set by Init. CheckJumpPad treats it as the ramp
	/// length, and RayCastJumpPad starts its line just beyond it.
	/// </summary>
	private float ColiderLength=0;
	/// <summary>
	/// Height of the pad's box collider. The player reaches this y at the far end of the ramp, and
	/// LeftToGo is measured against it.
	/// </summary>
	private float CollHeight=0;
	private float PlayerHeight = 0.405f;
	/// <summary>
	/// CheckJumpPad overwrites this with 1.7 before each use, so the initial 2.5 is never read
	/// there.
	/// </summary>
	private float JumpMax=2.5f;
	private float JumpDist=2.5f;
	private float SizeX=0;			  // боковой размер объекта
	/// <summary>
	/// Fraction of the pad height still to climb when the player stepped on. Together with speed, a
	/// value above 0.3 selects the jump trick.
	/// </summary>
	private float LeftToGo=4f;

	public bool PlayerIsOnThisJumpPad=false;

	public bool BallSpoted=false;
	public bool BallSpoted1=false;

	public float PlayerStartX=0f;

	public bool TutorialObject=false;
	public TutorialType TutorType;
	public enum TutorialType
	{
		JumpLeft, JumpRight,JumpFlip,Ice,Obsticle,Ball
	}



	/// <summary>
	/// Set when the ball's z tween starts and cleared when its x tween completes. While it is set,
	/// no new dodge is started.
	/// </summary>
	private bool moving = false;
	private float DX=0f;
	private float PlayrStartX=0f;
	private float DistX=0;

	/// <summary>
	/// Ball example: collider radius 0.5, child x scale 1, Scale 0.8 gives RadiusBall 0.4 and SizeX
	/// 0.8. The tail and shadow get sorting order 19 so they draw under the ball at 20.
	/// </summary>
	public void Init()
	{
		switch(type)
		{
		case Type.Ball:
			Scale = Random.Range(0.7f,1f);
			GameObject ball = transform.FindChild("Ball").gameObject;
			MeshRenderer BallRend = ball.GetComponent<MeshRenderer>();
			RadiusBall = ball.GetComponent<SphereCollider>().radius *ball.transform.localScale.x * Scale;
			SizeX = RadiusBall *2;
			Rend = BallRend;
			Rend.sortingOrder = 20;
			Rend.sortingLayerName = "Track";

			MeshRenderer shr = ball.GetComponent<MeshRenderer>();

			shr.sortingOrder = Rend.sortingOrder;
			shr.sortingLayerName = Rend.sortingLayerName;
			BallTail = transform.FindChild("Partcl").gameObject.GetComponent<ParticleSystem>();
			BallTail.startSize =  Scale;
			BallTail.GetComponent<Renderer>().sortingLayerName = Rend.sortingLayerName;
			BallTail.GetComponent<Renderer>().sortingOrder= Rend.sortingOrder-1;

			SpriteRenderer shadow = transform.FindChild("Shadow").gameObject.GetComponent<SpriteRenderer>();
			shadow.sortingOrder = Rend.sortingOrder-1;
			shadow.sortingLayerName = Rend.sortingLayerName;


			break;
		case Type.JumpPad:


			// Tutorial pads animate the "StarTutorial" child instead of "Star". A missing child is
			// simply skipped.
			if(!TutorialObject){
				if(gameObject.transform.FindChild("Star")!=null)
				{
					GameObject StarChldrn = gameObject.transform.FindChild("Star").gameObject;
					SkeletonAnimation anim = StarChldrn.GetComponent<SkeletonAnimation>();
					anim.state.SetAnimation(0, "animation", true);
				}
			}
			else
			{
				if(gameObject.transform.FindChild("StarTutorial")!=null)
				{
					GameObject StarChldrn = gameObject.transform.FindChild("StarTutorial").gameObject;
					SkeletonAnimation anim = StarChldrn.GetComponent<SkeletonAnimation>();
					anim.state.SetAnimation(0, "animation", true);
				}
			}


			ColiderLength = this.gameObject.GetComponent<BoxCollider>().size.z;
			CollHeight = this.gameObject.GetComponent<BoxCollider>().size.y;
			Rend = gameObject.transform.FindChild("Pad").gameObject.GetComponent<SpriteRenderer>();
			SizeX= this.gameObject.GetComponent<BoxCollider>().size.x;
			break;
		case Type.Obsticle:
			Rend = this.gameObject.GetComponent<SpriteRenderer>();
			SizeX= this.gameObject.GetComponent<BoxCollider>().size.x;
			break;
		case Type.Bonus:
			//bonus support
			Rend = this.gameObject.GetComponent<MeshRenderer>();
			SizeX = this.gameObject.GetComponent<BoxCollider>().size.x;
			break;
		case Type.Ice:
			Rend = this.gameObject.GetComponent<SpriteRenderer>();
			SizeX = Rend.bounds.size.x;
			break;
		}
	}

	/// <summary>
	/// Balls are excluded because MoveBall already moves them against the track speed.
	/// </summary>
	private void MoveItem()
	{
		if(type!=Type.Ball)
		{
			Vector3 pos = transform.position;
			pos.z-=Time.deltaTime*TrackCntr.Instance.GetCurrentSpeed();
			transform.position=pos;
		}
	}

	public void Coliding()
	{
		// No effect of any kind applies while the player is blinking.
		if(!Colided && !PlayerCntr.Instance.isBlinking)
		{
			switch (type)
			{
			case Type.Bonus:
			{
				//We catched one
				Colided = true;
				PlaygroundController.Instance.ScoreUp(1);
				TrackCntr.Instance.BonusTutorial=false;
				TrackCntr.Instance.BonusesMissed=0f;

				DestroyBonus();
				break;
			}
			case Type.Ice:
			{
				Colided = true;
				PlayerCntr.Instance.SlowDown();
				break;
			}
			case Type.JumpPad:
			{
				Debug.Log("OnJumpPad");
				PlayerCntr.Instance.isOnJumpPad=true;
				break;
			}
			case Type.Obsticle:
			{
				// A jumping player passes over without setting Colided, so the same obstacle can
				// still trip them on a later frame.
				if(!PlayerCntr.Instance.isJumping)
				{
					Colided = true;
					PlayerCntr.Instance.Fall();
					// Pushes the obstacle 0.5 further from the x=0 centre line and 1 unit back
					// over 0.7 s.
					float dist = transform.position.x>0 ? 0.5f : -0.5f;
					transform.DOMove(new Vector3(transform.position.x+dist,transform.position.y,transform.position.z-1),0.7f);
				}
				break;
			}
			case Type.Ball:
			{
				Colided = true;
				PlayerCntr.Instance.Fall();
				break;
			}
			}
		}
	}

	/// <summary>
	/// Sphere-casts 10 units along +z with the ball's radius on BallCastMask, and dodges the first
	/// non-bonus item hit.
	/// </summary>
	private void RayCastingCollisionBall()
	{
		RaycastHit hit;

		BallSpoted = Physics.SphereCast(transform.FindChild("Ball").position,RadiusBall,new Vector3(0,0,1),out hit,10,PlayerCntr.Instance.BallCastMask);

		if(BallSpoted)
		{
			if(hit.collider.gameObject!=null)
			{

				ColidingWith=hit.collider.gameObject;
				ObsticleCntr ObjectForWay;
				GameObject target = hit.collider.gameObject;

				float distZ = Mathf.Abs(gameObject.transform.position.z-target.transform.position.z);

				// A hit on another ball's "Ball" child resolves to the controller on that child's
				// parent.
				if (target.name.Equals("Ball"))
					ObjectForWay = target.transform.parent.gameObject.GetComponent<ObsticleCntr>();
				else ObjectForWay = target.GetComponent<ObsticleCntr>();

				if(ObjectForWay!=null)
				{

					if(ObjectForWay.type!=Type.Bonus)
					{

						float MoveToX = 0f;
						float MoveToZ = 0f;
						float Dt = 1f;
						int dir = 1;

						if(!moving)
						{
							// Behind z=0 the ball picks its side relative to the player. Otherwise
							// it picks its side relative to the target.
							if(gameObject.transform.position.z<0)
							{
								if(gameObject.transform.position.x < PlayerCntr.Instance.Player.transform.position.x)
									dir = -1;
								else dir = 1;
							}
							else
							{

								if(gameObject.transform.position.x < target.transform.position.x)
									dir=-1;
								else dir=1;
							}


							// Targets closer than 3 units get 0.7 of the normal tween time, so the
							// dodge is faster.
							Dt = (distZ<3f) ? 0.7f : 1f;

							// Above 80% of max speed the ball first steps back 0.6 in z, otherwise
							// only 0.1.
							MoveToZ =   (TrackCntr.Instance.GetCurrentSpeed()>TrackCntr.Instance.MaxSpeed*0.8f) ? 0.6f : 0.1f;

							// Example: target x=1, target SizeX 1, RadiusBall 0.4, dir −1 gives
							// MoveToX = 1 − 1 − 0.4 = −0.4.
							MoveToX = target.transform.position.x + ObjectForWay.SizeX*dir + RadiusBall*dir;

							// The x tween is created inside the z tween's OnStart, so the sideways
							// move begins only once the back step has started.
							transform.DOLocalMoveZ(transform.position.z-MoveToZ,0.3f*Dt).OnStart(()=>	{
								moving=true;

								transform.DOMoveX(MoveToX,0.5f*Dt).SetEase(Ease.InOutCubic).OnComplete(()=>{
									moving = false;
								});

							});
						}
					}
				}

			}

		}
	}
	/// <summary>
	/// The net z speed is 6 minus the track speed. At track speed 10 the ball drifts back at 4
	/// units/s; below speed 6 it pulls ahead.
	/// </summary>
	private void MoveBall()
	{
		Vector3 pos = this.transform.position;
		float speed = 6f;

		pos.z+= Time.deltaTime *speed - TrackCntr.Instance.GetCurrentSpeed()*Time.deltaTime;

		this.transform.position = pos;
	}
	/// <summary>
	/// Reuses a random pooled poof effect at the bonus position on the Track layer, then hides the
	/// bonus. PrefabsPoof must not be empty.
	/// </summary>
	private void DestroyBonus()
	{
		int rndPoof = Random.Range(0,TrackCntr.Instance.PrefabsPoof.Count);

		GameObject poof = TrackCntr.Instance.PrefabsPoof[rndPoof];

		poof.transform.position = this.transform.position;
		poof.SetActive(true);
		poof.GetComponent<ParticleSystem>().Play();
		poof.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder=2;
		poof.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName="Track";
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Pushes the item param units further from x=0 on its own side. An item exactly at x=0 goes
	/// toward negative x.
	/// </summary>
	public void MoveObsticle(float param,float time=0.2f)
	{
		float dist = 0;

		if(transform.position.x>0)
		{

			dist= param;
		}
		else
		{
			dist=	-param;
		}
		transform.DOLocalMoveX(transform.position.x + dist,time);
	}

	/// <summary>
	/// Reports an item that is more than 18 units behind, or a ball that is more than 80 units
	/// ahead.
	/// </summary>
	public bool CheckPozitionZ()
	{
		if(transform.position.z<-18)
		{
			return true;
		}
		if(type==Type.Ball)
		{
			if(transform.position.z>80)
			{
				return true;
			}

		}

		return false;
	}

	void CheckSortingOrder()
	{
		if(!Sorted && type==Type.Obsticle)
		{

			// This runs once per obstacle because Sorted latches. Tutorial obstacles also move all
			// their child sprites.
			if(this.transform.position.z<=PlayerCntr.Instance.Player.transform.position.z)
			{
			Rend.sortingLayerName="Player";
			Sorted = true;
			if(TutorialObject)
				{
					SpriteRenderer[] sprts= this.GetComponentsInChildren<SpriteRenderer>();

					foreach(SpriteRenderer sprt in sprts)
					{
						sprt.sortingLayerName="Player";
					}
				}

			}

		}


	}

	void CheckSortingOrderJumpPad()
	{
		if(!Sorted)
		{
			// The pad and its arrow switch layers only after falling 0.5 behind the player.
			if(this.transform.position.z<=PlayerCntr.Instance.Player.transform.position.z-0.5f && type==Type.JumpPad && !Colided)
			{
				Arrow.GetComponent<SpriteRenderer>().sortingLayerName="Player";
				Rend.sortingLayerName="Player";
				Sorted = true;
			}
		}
	}
	void CheckSortingOrderBall()
	{

		// This is re-evaluated every frame in both directions, so a ball that rolls back ahead of
		// the player returns to the Track layer.
		if(this.transform.position.z<=PlayerCntr.Instance.Player.transform.position.z-0.5f)
		{
			transform.FindChild("Ball").gameObject.GetComponent<MeshRenderer>().sortingLayerName="Player";
			transform.FindChild("Partcl").gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName="Player";
			transform.FindChild("Shadow").gameObject.GetComponent<SpriteRenderer>().sortingLayerName="Player";
		}
		else
		{
			transform.FindChild("Ball").gameObject.GetComponent<MeshRenderer>().sortingLayerName="Track";
			transform.FindChild("Partcl").gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName="Track";
			transform.FindChild("Shadow").gameObject.GetComponent<SpriteRenderer>().sortingLayerName="Track";
		}
	}

	public void CheckJumpPad()
	{
		Vector3 pos = PlayerCntr.Instance.GetPosition();

		float posZ =  this.transform.position.z;

		// The player counts as on the ramp while ZDiff is in [0, ColiderLength). The 0.175 offset
		// shifts the player's reference point forward.
		float ZDiff = (pos.z + 0.175f) - posZ;

		if(PlayerIsOnThisJumpPad && !Colided)
		{
			if(ZDiff>=0f && ZDiff<ColiderLength)
			{
				// The setup runs only on the first ramp frame, because isOnJumpPad stays true
				// afterwards.
				if(!PlayerCntr.Instance.isOnJumpPad)
				{
					PlayerCntr.Instance.JmpBtn.SetTrigger("Blinck");
				   PlayerCntr.Instance.JmpBtn1.SetTrigger("Blinck");

					PlayerCntr.Instance.isOnJumpPad=true;

				ButtonParser.Instance.CombiList.Clear();
				ButtonParser.Instance.LastCombination = ButtonParser.Combination.none;

				PlayerCntr.Instance.NeedJumpAfter=true;
				PlayerCntr.Instance.EnableMoovingX=false;


				//Offset from jump start;

				PlayrStartX =  pos.x;
					DistX = transform.position.x - PlayrStartX;
				JumpMax = 1.7f;
				float JumpMultiplier = TrackCntr.Instance.GetCurrentSpeed() / TrackCntr.Instance.MaxSpeed;
				LeftToGo = (CollHeight-pos.y)/CollHeight;

				// Example: CollHeight 1, entry y 0.2, speed 8 of max 10 gives LeftToGo 0.8 and
				// JumpDist 1.7 × 0.8 × 0.8 = 1.088.
				JumpDist = (JumpMax*(LeftToGo))*JumpMultiplier;

				}

				// Height rises linearly along the ramp. For example, ZDiff 1 on a 2-long ramp of
				// height 1 gives y 0.5.
				float PosRel = (ZDiff)/ColiderLength;
				float y = CollHeight * PosRel;

				pos.y=y;

				PlayerCntr.Instance.Player.transform.position=pos;
			}
			else if(PlayerCntr.Instance.NeedJumpAfter)
			{
				float speed = TrackCntr.Instance.GetCurrentSpeed();
				float EdgeSPeed = TrackCntr.Instance.MaxSpeed*0.8f;

				if(speed>EdgeSPeed && LeftToGo>0.3f)
				{
					print("ACTIVAte JUMP TRick |speed = "+speed+" | Edge= "+EdgeSPeed+" | Left = "+LeftToGo);

					PlayerCntr.Instance.JumpTrick();
				}
				else
				{
					print("ACTIVAte JUMP Regular |speed = "+speed+" | Edge= "+EdgeSPeed+" | Left = "+LeftToGo);

					PlayerCntr.Instance.Jump(JumpDist);
				}
			}


		}


	}

	/// <summary>
	/// Casts a line from 0.2 past the pad's far end to 25 units ahead on JumPadCastMask. It pushes
	/// the first item hit outward by the pad's width, and it does this every frame.
	/// </summary>
	public void RayCastJumpPad()
	{
		RaycastHit hit;

		bool Casted = Physics.Linecast( new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z+ColiderLength+0.2f),
			new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z+25),out hit, PlayerCntr.Instance.JumPadCastMask);

		if(Casted && hit.collider != null)
		{
			if(hit.collider.gameObject!=null)
			{
				GameObject target = hit.collider.gameObject;

			if(target.GetComponent<ObsticleCntr>()!=null || target.name.Equals("Ball"))
					{
						ObsticleCntr ObjectForWay;

						if (target.name.Equals("Ball"))
							ObjectForWay = target.transform.parent.gameObject.GetComponent<ObsticleCntr>();
						else ObjectForWay = target.GetComponent<ObsticleCntr>();


						ObjectForWay.MoveObsticle(SizeX,0.2f);
					}
					else print("Raycast JumppAd "+gameObject.name+" hited "+target.name+" with no ObstcScript attached!!!");
	}
			else print("GameObject colided Not found");
		}
	}

	/// <summary>
	/// Type-specific work runs first. MoveItem and CheckSortingOrder then run for every type, but
	/// each returns early for types it does not handle.
	/// </summary>
	public void Process()
	{
		if(type==Type.Ball)
		{
			MoveBall();
			RayCastingCollisionBall();
			CheckSortingOrderBall();
		}
		if(type == Type.JumpPad)
		{
			CheckJumpPad();
			RayCastJumpPad();
			CheckSortingOrderJumpPad();
		}
		MoveItem();
		CheckSortingOrder();

	}

}
