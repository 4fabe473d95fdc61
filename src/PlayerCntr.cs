/*
 * Runs the player each frame of a lane-based runner. An outside caller invokes Process, which
 * casts a capsule to hit track objects, slides the player along x by the newest entry in StekDir,
 * drives trick jumps when flagged and picks a lean animation from the x-band the player is in.
 * Jumps, trick jumps, falls, getting up and ice run as DOTween tweens and delayed calls that set
 * and later clear shared flags (isJumping, isFallen, isOnIce, EnableMoovingX, isBlinking), and
 * those flags gate one another. Jump height, duration and sideways speed scale with TrackCntr's
 * current-to-maximum speed ratio. Init sets the starting speed and clip, and Release puts flags
 * and transform back for a new run.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class PlayerCntr : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last PlayerCntr to wake is the one other scripts reach.
	/// </summary>
	public static PlayerCntr Instance; 
	public GameObject Player;
	public GameObject PlayerBuffer;
	/// <summary>
	/// Band limits mirrored around x = 0. Centre band is |x| &lt; line1x, then up to line2x, then
	/// up to line3x, then beyond; each side maps to its own run or bonus clip.
	/// </summary>
	public float line1x = 0.5f;
	public float line2x = 1.3f;
	public float line3x = 2.2f;

	public float PlayerSpeed;
	public bool isFallen, isOnIce, isBlinking;
	public bool isOnJumpPad, isJumping;
	public bool levelPassed;
	public bool NeedJumpAfter;
	public bool HandsUp = false;

	/// <summary>
	/// MoveX multiplies by the last element. Jump compares the first element with 1 and -1.
	/// RemoveDir deletes the first matching value.
	/// </summary>
	public List<int> StekDir = new List<int> ();
	public bool EnableMoovingX = true;
	private bool spoted;
	bool isFalling, isGettingUp;
	private bool initializedPlayer;

	public Transform sighStart, sighEnd;
	public Gyroscope gyro;
	public Animator JmpBtn, JmpBtn1;

	public LayerMask TrackCastMasck;
	public LayerMask JumPadCastMask;
	public LayerMask BallCastMask;

	public SkeletonAnimation PlayerAnim;

	public string LastAnimation;

	public AudioClip BonusSound, JumpSound, FallSound1, FallSound2, FallSound, LandSound, onIceSound;
	public Text StekUi, ButtonUp;
	public ParticleSystem PlayerPartcl;
	public ParticleSystem PlayerStars;

	public bool AnimatingTrick = false;
	public bool JumpingTrick = false;
	public bool ContinueJumpingTrick = false;
	public bool IsGoingToJumpTrick = false;
	float TrickJumpDist;
	/// <summary>
	/// Half-duration of a trick jump, written by JumpTrick and reused by TrickAnimation. Jump
	/// declares a local of the same name, so it never touches this field.
	/// </summary>
	private float Time4Jump;
	private float MaxTime4Jump = 0.5f;
	/// <summary>
	/// Counts seconds of the trick rise while JumpingTrick is set, so TrickAnimation can work out
	/// how much rise time remains.
	/// </summary>
	float TrickJumpingTimer = 0f;

	public Toggle FallTr, Ice, MovingTr;

	void Awake ()
	{
		Instance = this;
	}

	public void Init ()
	{
		PlayerSpeed = 2.5f;
		PlayerStars.GetComponent<Renderer> ().sortingLayerName = "Player";
		PlayerStars.GetComponent<Renderer> ().sortingOrder = 20;
		levelPassed = false;
		PlayerAnim.state.SetAnimation (0, "Start4", false);
		LastAnimation = "Start4";
	}

	public Vector3 GetPosition ()
	{
		return Player.transform.position;
	}

	/// <summary>
	/// Per-frame lateral step. Example: ratio 0.9 while grounded, pos 1, PlayerSpeed 2.5, deltaTime
	/// 0.02 gives 0.02*2.5*0.9*1 = 0.045, then x is clamped to [-4, 4]. An empty StekDir gives pos
	/// 0, so the player stays put.
	/// </summary>
	public void MoveX ()
	{
		int pos;
		if (StekDir.Count == 0)
			pos = 0;
		else
			pos = StekDir [StekDir.Count - 1];


		if (EnableMoovingX) {
			float speed = TrackCntr.Instance.GetCurrentSpeed () / TrackCntr.Instance.MaxSpeed;

			// A floor of 0.7 keeps steering responsive at low track speed.
			if (speed < 0.7f)
				speed = 0.7f;

			// In the air the factor becomes 0.5 or 0.8, so the 0.7 floor above turns into 0.5
			// while jumping.
			if (isJumping) {
				if (speed < 0.8f)
					speed = 0.5f;
				else
					speed = 0.8f;
			}

			Vector3 pl = Player.transform.position;

			pl.x += Time.deltaTime * PlayerSpeed * speed * pos;

			if (pl.x > 4)
				pl.x = 4;
			if (pl.x < -4)
				pl.x = -4;

			Player.transform.position = pl;
		}
	}

	/// <summary>
	/// Tweens only x over 0.4 s. MoveX also writes x every frame while EnableMoovingX is set.
	/// </summary>
	public void MoveOnPos (float pos)
	{
		Player.transform.DOMoveX (pos, 0.4f);
	}

	/// <summary>
	/// Picks a looping run clip from the player's x-band. Only switches when LastAnimation differs,
	/// so the loop is not restarted every frame. With defaults, x = 1.0 falls in [0.5, 1.3] and
	/// plays Run5.
	/// </summary>
	public void AnimationMoovingCorrection ()
	{


		if (!PlaygroundController.Instance.PausePressed && !PlaygroundController.Instance.Winner && !isOnJumpPad && !isJumping && !isOnIce && !isFallen && !levelPassed) {

			// In the centre band with Run4 already playing, neither branch returns. The later band
			// checks then all fail, so nothing changes.
			if (Player.transform.position.x > -line1x && Player.transform.position.x < line1x) {


				// Coming from Start4, Run4 is queued with AddAnimation, so the start clip finishes
				// before the run loop begins.
				if (LastAnimation.Equals ("Start4")) {
					PlayerAnim.state.AddAnimation (0, "Run4", true, 0f);
					LastAnimation = "Run4";
					return;
				}
				if (!LastAnimation.Equals ("Run4")) {
					PlayerAnim.state.SetAnimation (0, "Run4", true);
					LastAnimation = "Run4";
					return;
				}
			}


			if (Player.transform.position.x >= line1x && Player.transform.position.x <= line2x) {

				if (!LastAnimation.Equals ("Run5")) {
					PlayerAnim.state.SetAnimation (0, "Run5", true);
					LastAnimation = "Run5";
				}
				return;
			}

			if (Player.transform.position.x <= -line1x && Player.transform.position.x >= -line2x) {

				if (!LastAnimation.Equals ("Run3")) {
					PlayerAnim.state.SetAnimation (0, "Run3", true);
					LastAnimation = "Run3";
				}
				return;
			}

			if (Player.transform.position.x < -line2x && Player.transform.position.x > -line3x) {

				if (!LastAnimation.Equals ("Run2")) {
					PlayerAnim.state.SetAnimation (0, "Run2", true);
					LastAnimation = "Run2";
				}
				return;
			}

			if (Player.transform.position.x > line2x && Player.transform.position.x < line3x) {

				if (!LastAnimation.Equals ("Run6")) {
					PlayerAnim.state.SetAnimation (0, "Run6", true);
					LastAnimation = "Run6";
				}
				return;
			}

			if (Player.transform.position.x >= line3x) {

				if (!LastAnimation.Equals ("Run7")) {
					PlayerAnim.state.SetAnimation (0, "Run7", true);
					LastAnimation = "Run7";
				}
				return;
			}

			if (Player.transform.position.x <= -line3x) {

				if (!LastAnimation.Equals ("Run1")) {
					PlayerAnim.state.SetAnimation (0, "Run1", true);
					LastAnimation = "Run1";
				}
				return;
			}
		}
	}

	/// <summary>
	/// Same bands as AnimationMoovingCorrection but with Bonus clips. It does not check
	/// levelPassed, so Winner can still call it after setting that flag.
	/// </summary>
	public void AnimationMoovingCorrectionBonus ()
	{



		if (!PlaygroundController.Instance.PausePressed && !PlaygroundController.Instance.Winner && !isOnJumpPad && !isJumping && !isOnIce && !isFallen) {

			if (Player.transform.position.x > -line1x && Player.transform.position.x < line1x) {


				if (LastAnimation.Equals ("Start4")) {
					PlayerAnim.state.AddAnimation (0, "Bonus4", true, 0f);
					LastAnimation = "Bonus4";
					return;
				}
				if (!LastAnimation.Equals ("Bonus4")) {
					PlayerAnim.state.SetAnimation (0, "Bonus4", true);
					LastAnimation = "Bonus4";
					return;
				}
			}


			if (Player.transform.position.x >= line1x && Player.transform.position.x <= line2x) {

				if (!LastAnimation.Equals ("Bonus5")) {
					PlayerAnim.state.SetAnimation (0, "Bonus5", true);
					LastAnimation = "Bonus5";
				}
				return;
			}

			if (Player.transform.position.x <= -line1x && Player.transform.position.x >= -line2x) {

				if (!LastAnimation.Equals ("Bonus3")) {
					PlayerAnim.state.SetAnimation (0, "Bonus3", true);
					LastAnimation = "Bonus3";
				}
				return;
			}

			if (Player.transform.position.x < -line2x && Player.transform.position.x > -line3x) {

				if (!LastAnimation.Equals ("Bonus2")) {
					PlayerAnim.state.SetAnimation (0, "Bonus2", true);
					LastAnimation = "Bonus2";
				}
				return;
			}

			if (Player.transform.position.x > line2x && Player.transform.position.x < line3x) {

				if (!LastAnimation.Equals ("Bonus6")) {
					PlayerAnim.state.SetAnimation (0, "Bonus6", true);
					LastAnimation = "Bonus6";
				}
				return;
			}

			if (Player.transform.position.x >= line3x) {

				if (!LastAnimation.Equals ("Bonus7")) {
					PlayerAnim.state.SetAnimation (0, "Bonus7", true);
					LastAnimation = "Bonus7";
				}
				return;
			}

			if (Player.transform.position.x <= -line3x) {

				if (!LastAnimation.Equals ("Bonus1")) {
					PlayerAnim.state.SetAnimation (0, "Bonus1", true);
					LastAnimation = "Bonus1";
				}
				return;
			}
		}
	}




	/// <summary>
	/// Removes the first occurrence only. It does nothing if the value is absent.
	/// </summary>
	public void RemoveDir (int param)
	{
		StekDir.Remove (param);

	}

	/// <summary>
	/// Jump input. It is ignored once the level is passed, gets up when fallen, and otherwise
	/// starts a plain jump unless already airborne, on ice or on a jump pad.
	/// </summary>
	public void Jumpping ()
	{
		if (!levelPassed) {
			if (isFallen) {
				GetUp ();
				return;
			}

			if (!isJumping && !isOnIce) {
				if (isOnJumpPad) {
					print ("IsOnJumppad");
					return;
				} else {
					Jump (0f);
				}
			}
		}
	}

	/// <summary>
	/// Height and duration scale with speed. Example: ratio 0.6 and JDist 0 give JDist 1.02, cof
	/// 0.6 and time 0.5*0.6*0.6 = 0.18, raised to 0.25. At ratio 1: JDist 1.7, time 0.5. Rise and
	/// fall each take that time.
	/// </summary>
	public void Jump (float JDist)
	{
		
		if (!isJumping) {
			isJumping = true;
			NeedJumpAfter = false;
			isOnJumpPad = false;
			EnableMoovingX = true;

			JmpBtn.SetTrigger ("Normal");
			JmpBtn1.SetTrigger ("Normal");

			float f_Dist = 1.7f;
			float f_Time = 0.5f;
			float speed = TrackCntr.Instance.GetCurrentSpeed () / TrackCntr.Instance.MaxSpeed;

			if (JDist == 0)
				JDist = f_Dist * speed;

			// Every jump rises at least one unit, even at very low speed.
			if (JDist < 1)
				JDist = 1;

			float cof = JDist / f_Dist;
			float Time4Jump = f_Time * speed * cof;



			if (Time4Jump < 0.25f)
				Time4Jump = 0.25f;
			

			PlayerAnim.state.SetAnimation (0, "Up", false);

			// At high speed the clip runs 1.5x. It is swapped for a side flip when StekDir's first
			// entry is 1 or -1; otherwise "Up" stays.
			if (speed >= 0.8f) {
				PlayerAnim.timeScale = 1.5f;
				if (StekDir.Count > 0) {
					if (StekDir [0] == 1) {
						PlayerAnim.state.SetAnimation (0, "Fint1Right", false);
					}
					if (StekDir [0] == -1) {
						PlayerAnim.state.SetAnimation (0, "Fint1Left", false);
					}
				}
			} else {
				PlayerAnim.state.SetAnimation (0, "Fly", false);
				LastAnimation = "Fly";
			}
			AudioController.PlaySound (JumpSound, Vector3.zero);
			// The landing callback of the nested fall tween is the only place a plain jump clears
			// isJumping and resets the time scale.
			Player.transform.DOMoveY (JDist, Time4Jump).SetEase (Ease.OutQuad).OnComplete (delegate {
				Player.transform.DOMoveY (0f, Time4Jump).SetEase (Ease.InQuad).OnComplete (delegate {

					isJumping = false;
					EnableMoovingX = true;
					PlayerAnim.timeScale = 1f;
					PlayerAnim.state.SetAnimation (0, "Down", false);
					LastAnimation = "Down";
					AudioController.PlaySound (LandSound, Vector3.zero);

				});

			});
		}
	}

	/// <summary>
	/// Starts the higher base rise (3.5) and sets IsGoingToJumpTrick, so Process polls
	/// TrickAnimation while rising. Example: ratio 0.5 gives TrickJumpDist 1.75, cof 0.5 and time
	/// 0.125, raised to 0.3.
	/// </summary>
	public void JumpTrick ()
	{
		JmpBtn.SetTrigger ("Normal");
		JmpBtn1.SetTrigger ("Normal");
		isOnJumpPad = false;
		EnableMoovingX = true;

		float f_Dist = 3.5f;
		isJumping = true;
		NeedJumpAfter = false;

		AnimatingTrick = false;
		TrickJumpingTimer = 0f;

		PlayerAnim.state.SetAnimation (0, "Fly", false);
		IsGoingToJumpTrick = true;
		float speed = TrackCntr.Instance.GetCurrentSpeed () / TrackCntr.Instance.MaxSpeed;
		TrickJumpDist = f_Dist * speed;

		if (TrickJumpDist < 1)
			TrickJumpDist = 1;

		float cof = TrickJumpDist / f_Dist;
		Time4Jump = MaxTime4Jump * speed * cof;


		if (Time4Jump < 0.3f) {
			Time4Jump = 0.3f;
			print ("TimeCorrected at .3f");
		}

		// OnStart sets JumpingTrick, which makes TrickAnimation begin accumulating
		// TrickJumpingTimer.
		Player.transform.DOMoveY (TrickJumpDist, Time4Jump).SetEase (Ease.OutQuad).OnStart (delegate {
			JumpingTrick = true;
			PlayerAnim.state.AddAnimation (0, "Fly", true, 0f);
			LastAnimation = "Fly";
		}).OnComplete (delegate {
			// Reaching the top with no trick entered clears IsGoingToJumpTrick, so TrickAnimation
			// stops being called and the plain descent follows.
			print ("JumpTrick first - delegate OnCompleate MoveUp");
			JumpingTrick = false;


			PlayerAnim.timeScale = 1f;

			IsGoingToJumpTrick = false;
			EnableMoovingX = true;
			Player.transform.DOMoveY (0f, Time4Jump).SetEase (Ease.InQuad).OnComplete (delegate {
				PlayerAnim.state.AddAnimation (0, "Down", false, 0f);
				LastAnimation = "Down";
				EnableMoovingX = true;
				print ("JumpTrick first - Ended");
				AudioController.PlaySound (LandSound, Vector3.zero);
				isJumping = false;
				AnimatingTrick = false;
			});
		});
	}







	/// <summary>
	/// Polled every frame during a trick rise. When ButtonParser holds a combination, it takes the
	/// newest one and sets AnimatingTrick, so later calls do nothing until landing. It then
	/// restarts the rise toward a new height over the remaining time. Example: Time4Jump 0.5 and
	/// timer 0.2 leave 0.3 s, so timeCof is about 1.67; FrontFlip's SpeedCof 3 then sets timeScale
	/// to about 5.
	/// </summary>
	public void TrickAnimation ()
	{
		if (!AnimatingTrick) {
			float f_dist = 3.5f;
			string animationName = string.Empty;
			float SpeedCof = 1f;
			float BonusScoreAmmount = 0f;
			int LifeAmmunt = 0;

			if (JumpingTrick)
				TrickJumpingTimer += Time.deltaTime;

			// With no combination, AnimatingTrick stays false and ContinueJumpingTrick is not set,
			// so this frame only advances the timer.
			if (ButtonParser.Instance.CombiList.Count > 0) {
				AnimatingTrick = true;
				ContinueJumpingTrick = true;

				ButtonParser.Combination comb = ButtonParser.Instance.CombiList [ButtonParser.Instance.CombiList.Count - 1];
				switch (comb) {
				// FrontFlip rises to 4.9 times the ratio, plays its clip at triple speed and
				// freezes sideways motion until the re-rise completes.
				case ButtonParser.Combination.FrontFlip:
					SpeedCof = 3f;
					animationName = "Fint5";
					f_dist = 4.9f;
					BonusScoreAmmount = 150;
					LifeAmmunt = 10;
					EnableMoovingX = false;
					break;

				case ButtonParser.Combination.IndiGrabLeft:
					animationName = "Fint2Left";
					BonusScoreAmmount = 100;
					LifeAmmunt = 5;
					break;
				case ButtonParser.Combination.IndiGrabRight:
					BonusScoreAmmount = 100;
					LifeAmmunt = 5;
					animationName = "Fint2Right";
					break;

				case ButtonParser.Combination.SideGrabLeft:
					BonusScoreAmmount = 100;
					LifeAmmunt = 5;
					animationName = "Fint3Left";
					break;
				case ButtonParser.Combination.SideGrabRight:
					BonusScoreAmmount = 100;
					LifeAmmunt = 5;
					animationName = "Fint3Right";
					break;

				case ButtonParser.Combination.SideJumpLeft:
					BonusScoreAmmount = 50f;
					animationName = "Fint1Left";
					break;
				case ButtonParser.Combination.SideJumpRight:
					BonusScoreAmmount = 50;
					animationName = "Fint1Right";
					break;
				}
			} else {
				AnimatingTrick = false;
				animationName = "Fly";
			}

			if (ContinueJumpingTrick) {
				ContinueJumpingTrick = false;
				float speed = TrackCntr.Instance.GetCurrentSpeed () / TrackCntr.Instance.MaxSpeed;
				TrickJumpDist = f_dist * speed;

				float TrickJumpAfterTime = Time4Jump - TrickJumpingTimer;
				print ("TrickJumpAFterTime = " + TrickJumpAfterTime + " time " + Time4Jump + " TrickJumpingTimer " + TrickJumpingTimer);
				// Remaining rise time never drops below 0.2 s, even when the timer has passed
				// Time4Jump.
				if (TrickJumpAfterTime < 0.2f) {
					TrickJumpAfterTime = 0.2f;
					print ("TimeCorrected at .2f");
				}

				// Speeds up the clip by the ratio of full to remaining rise time, so the trick
				// fits the shortened rise.
				float timeCof = Time4Jump / TrickJumpAfterTime;
				print ("Cof " + timeCof);
				PlayerAnim.timeScale = SpeedCof * timeCof;
				PlayerAnim.state.SetAnimation (0, animationName, false);
				// Killing the running tween means JumpTrick's OnComplete chain never fires. This
				// sequence's own callbacks do the landing cleanup instead.
				Player.transform.DOKill ();
				Player.transform.DOMoveY (TrickJumpDist, TrickJumpAfterTime).SetEase (Ease.OutQuad).OnStart (delegate {
					PlayerAnim.state.AddAnimation (0, "Fly2", true, 0f);

					LastAnimation = "Fly2";
					JumpingTrick = false;


				}).OnComplete (delegate {
					// Score is added when the re-rise reaches its top, and only when the
					// combination carries a nonzero amount.
					if (BonusScoreAmmount != 0) {
						TrackCntr.Instance.AddScore (BonusScoreAmmount);

					}

					print ("JumpTrick - delegate OnCompleate MoveUp");

					IsGoingToJumpTrick = false;
					EnableMoovingX = true;

					PlayerAnim.timeScale = 1f;


					// Descent uses the full Time4Jump, not the shortened rise time.
					Player.transform.DOMoveY (0f, Time4Jump).SetEase (Ease.InQuad).OnComplete (delegate {

						PlayerAnim.state.AddAnimation (0, "Down", false, 0f);
						LastAnimation = "Down";
						AudioController.PlaySound (LandSound, Vector3.zero);
						EnableMoovingX = true;
						isJumping = false;
						AnimatingTrick = false;
						TrickJumpingTimer = 0f;

						print ("JumpTrick - Ended");
					});

				});
			}
		}
	}






	/// <summary>
	/// Ignored while jumping. isFallen stays set until GetUp, and isFalling blocks GetUp for the
	/// first second. A fall costs a life, plays one of three sounds (Random.Range with ints
	/// excludes 3, so r is 0 to 2) and passes TrackCntr.Speed to DecraiceSpeed.
	/// </summary>
	public void Fall ()
	{
		print ("Fall");
		if (!isJumping) {
			print ("Fall ");
			isFalling = true;
			isFallen = true;
			JmpBtn.SetTrigger ("Blinck");
			JmpBtn1.SetTrigger ("Blinck");

			PlayerStars.gameObject.SetActive (true);
			PlayerStars.Play ();
			EnableMoovingX = false;
			PlayerAnim.state.SetAnimation (0, "ShutDown", false);
			LastAnimation = "ShutDown";
			Player.transform.DOMoveY (0f, 0.3f);
			isJumping = false;
			isOnJumpPad = false;
			// In the tutorial, the falling overlay shows for 4 s and closest hints are switched
			// off until it closes.
			if (TrackCntr.Instance.Tutorial) {
				TrackCntr.Instance.EnableClosestHint = false;
				PlaygroundController.Instance.FallingTutorial.SetActive (true);
				PlaygroundController.Instance.FallingTutorial.GetComponent<Animator> ().SetBool ("Enable", true);
				DOVirtual.DelayedCall (4f, () => {
					PlaygroundController.Instance.FallingTutorial.GetComponent<Animator> ().SetBool ("Enable", false);
					PlaygroundController.Instance.FallingTutorial.SetActive (false);
					TrackCntr.Instance.EnableClosestHint = true;

				});
			}


			PlaygroundController.Instance.MinusLife ();

			int r = Random.Range (0, 3);
			if (r == 0)
				AudioController.PlaySound (FallSound, Vector3.zero);
			if (r == 1)
				AudioController.PlaySound (FallSound1, Vector3.zero);
			if (r == 2)
				AudioController.PlaySound (FallSound2, Vector3.zero);







			TrackCntr.Instance.DecraiceSpeed (TrackCntr.Instance.Speed);
			DOVirtual.DelayedCall (1, () => {
				isFalling = false;
				print ("isFallsen -- False ");
			});
		}
	}

	/// <summary>
	/// Reached only through Jumpping. It is refused after a win, within a second of falling, or
	/// while a previous get-up is running. isGettingUp clears after 0.83 s, and a 1 s blink starts.
	/// </summary>
	void GetUp ()
	{
		print ("GetUp");
		if (!PlaygroundController.Instance.Winner) {
			print ("GetUp false -Winner");
			if (!isFalling) {
				print ("GetUp isFalling -false");
				if (!isGettingUp) {
					print ("GetUp Inside");
					EnableMoovingX = true;

					PlayerStars.Stop ();
					PlayerStars.gameObject.SetActive (false);

					JmpBtn.SetTrigger ("Normal");
					JmpBtn1.SetTrigger ("Normal");
					isFallen = false;
					isOnIce = false;
					isJumping = false;
					isGettingUp = true;



					Player.transform.DOMoveY (0f, 0.1f);
					PlayerAnim.state.SetAnimation (0, "WakeUp", false);
					print ("AnimationWakeUp");
					LastAnimation = "WakeUp";

					DOVirtual.DelayedCall (0.83f, () => {
						isFallen = false;
						print ("isFallen - false");
						isGettingUp = false;

						EnableMoovingX = true;
					});

					Blinck ();
				}
			}
		}
	}

	/// <summary>
	/// isOnIce blocks Jumpping and the run-clip correction for 0.99 s. DecraiceSpeed receives half
	/// the current speed.
	/// </summary>
	public void SlowDown ()
	{
		print ("SlowDown");
		isOnIce = true;

		float SetSp = TrackCntr.Instance.GetCurrentSpeed () / 2;

		PlayerAnim.state.SetAnimation (0, "Ice", true);
		LastAnimation = "Ice";
		TrackCntr.Instance.DecraiceSpeed (SetSp);
		AudioController.PlaySound (onIceSound, Vector3.zero);
		DOVirtual.DelayedCall (0.99f, () => {
			isOnIce = false;
		});
	}

	/// <summary>
	/// isBlinking holds for one second; every call schedules its own clear.
	/// </summary>
	public void Blinck ()
	{
		isBlinking = true;
		DOVirtual.DelayedCall (1, () => {
			isBlinking = false;
		});
	}

	/// <summary>
	/// Sweeps a 0.35-radius capsule between sighStart and sighEnd 0.2 units forward on
	/// TrackCastMasck. Since it runs every frame, Coliding is called on every frame the hit
	/// persists.
	/// </summary>
	private void RayCastingCollision ()
	{

		RaycastHit raycastHit;


		spoted = Physics.CapsuleCast (sighStart.position, sighEnd.position, 0.35f, transform.forward, out raycastHit, 0.2f, TrackCastMasck);
		ObsticleCntr Obs;
		BonusStarsScripts BSC;

		if (spoted) {
			
			{
				if (raycastHit.collider.gameObject != null) {
					GameObject target = raycastHit.collider.gameObject;
					// A hit on an object named "Ball" uses the ObsticleCntr on its parent instead
					// of the object itself.
					if (target.name.Equals ("Ball")) {
						Obs = target.transform.parent.gameObject.GetComponent<ObsticleCntr> ();
						print ("COLIDING WITH BALL " + target.name); 
					} else
						Obs = target.GetComponent<ObsticleCntr> ();

					if (Obs != null) {
						// Jump pads are only marked as occupied; every other obstacle type
						// receives Coliding.
						if (Obs.type != ObsticleCntr.Type.JumpPad)
							Obs.Coliding ();
						else {
							Obs.PlayerIsOnThisJumpPad = spoted;
						}
					} else {
						
						if (target.GetComponent<BonusStarsScripts> () != null) {
							BSC = target.GetComponent<BonusStarsScripts> ();
							BSC.Coliding ();
						} else{
							print ("BonusScript " + target.name + " =NULL");
							return;
						}
					}
				} else {
					print ("GameObject colided Not found");

				}
			} 

		}
	}

	/// <summary>
	/// Runs once. levelPassed stops Process's collision, movement and animation correction, so the
	/// bonus clip is chosen just this one time.
	/// </summary>
	public void Winner ()
	{
		if (!levelPassed) {
			
			print ("PlayerCntr - Winner");
			levelPassed = true;
			AnimationMoovingCorrectionBonus ();
		}
	}

	/// <summary>
	/// Clears the action flags and puts the player at (0, 0, -7) turned 45 degrees about y.
	/// levelPassed is reset by Init, not here.
	/// </summary>
	public void Release ()
	{
		isFallen = false;
		PlayerStars.gameObject.SetActive (false);
		PlayerStars.Stop ();
		isJumping = false;
		EnableMoovingX = true;
		isOnIce = false;
		isBlinking = false;
		isOnJumpPad = false;
		IsGoingToJumpTrick = false;

		PlayerAnim.timeScale = 1f;
		Player.transform.rotation = Quaternion.Euler (new Vector3 (0, 45, 0));
		Player.transform.position = new Vector3 (0, 0, -7);
	}

	/// <summary>
	/// Collision runs before movement each frame, and both stop once levelPassed is set. The
	/// particle and toggle updates below still run. Example: at half of MaxSpeed the particle
	/// playback speed is 0.5*5.5 = 2.75.
	/// </summary>
	public void Process ()
	{
		if (!levelPassed) {
			RayCastingCollision ();
			MoveX ();


			if (IsGoingToJumpTrick) {
				TrickAnimation ();
			}

			if (!HandsUp)
				AnimationMoovingCorrection ();
			else
				AnimationMoovingCorrectionBonus ();
		}
		PlayerPartcl.playbackSpeed = TrackCntr.Instance.Speed / TrackCntr.Instance.MaxSpeed * 5.5f;

		// Particles get zero start size while fallen, airborne or on a jump pad. The
		// non-short-circuit & gives the same result on bools.
		if (!isFallen & !isJumping & !isOnJumpPad)
			PlayerPartcl.startSize = 0.3f;
		else
			PlayerPartcl.startSize = 0;


		// The UI toggles mirror the fallen, ice and lateral-movement flags every frame.
		FallTr.isOn = isFallen;
		Ice.isOn = isOnIce;
		MovingTr.isOn = EnableMoovingX;
	}
}
