/*
 * Runs the gameplay screen in two modes, arcade and free ride, chosen by the Arcade flag. Init
 * sets up the UI, lives and the sub-controllers. Each Process call moves the camera and scenery
 * and drives the other controllers while the game is not paused, and Release restores everything
 * for the next run. Score and lives change through ScoreUp, PlusLife and MinusLife, which can end
 * the run via LevelCompleate and the animated win screen. The shared Winner flag keeps
 * FinishTutorial and LevelCompleate from running twice.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class PlaygroundController : BaseController
{
	#region variables
	/// <summary>
	/// Assigned in Awake, so other scripts can only use it after this object has woken.
	/// </summary>
	public static PlaygroundController Instance;
	[HideInInspector] public bool PausePressed;
	/// <summary>
	/// Set by FinishTutorial and LevelCompleate and cleared by Init and Release. While it is true,
	/// both end-of-run methods do nothing.
	/// </summary>
	[HideInInspector] public bool Winner;
	public bool Advanced = false; 
	public Sprite Mountains1;
	public Sprite Mountains2;
	public int Score;
	public int BestDist;
	public int BestScore;
	public GameObject WinBoard;
	public GameObject WinGround;
	public GameObject WinSnow;
	public Text ScoreTxt;
	public Text ScorefreeRideTxt;
	public Text ScoreStarsTxt;
	[HideInInspector] public string PlayerName;
	public GameObject Mountains;
	[Space(10)]
	[Header ("GUI")]
	public GameObject WinScreen;
	public GameObject PauseFade;
	public GameObject PauseFade1;
	public GameObject JumpBtn1;
	public GameObject JumpBtn2;
	public GameObject PauseBtn;
	public GameObject ArcadeUI;
	public GameObject FreeRideUI;
	public GameObject WinArcadeUI;
	public GameObject LostArcadeUI;
	public GameObject WinFreeRideUI;
	public GameObject GuiPlaying;
	public GameObject DistanceFreeRideUiGroup;
	public GameObject DistanceArcadeUiGroup;
	public GameObject HeightScore;
	[Space(10)]
	[Header ("Tutorials")]
	public GameObject TutorialLabel;
	public GameObject FallingTutorial;
	public GameObject BallTutorial;
	public GameObject MoovingTutorial;
	public GameObject JumpingTutorial;
	public GameObject JumpRightTutorial;
	public GameObject JumpLefttutorial;
	public GameObject JumpFlipTutorial;
	public GameObject Obsticletutorial;
	public GameObject IceTutorial;
	public GameObject TutorialOver;
	public GameObject TutorialTable;
	public GameObject TutorialFade;
	public GameObject TutorialFade1;
	public GameObject LifeTutorial;
	public GameObject Timetutorial;
	[Space(10)]
	public Camera TrackCam;
	public Text FreeRideLifes;
	public Text FreeRideBestScore;
	public Image FreeLideLifeStatus;
	public ButtonController MusicBtnCntrl;
	public ButtonController SoundBtnCntrl;
	public Text YoureScore;
	public Text BestScoreTxt;
	[Space(10)]
	public List<Image> Lifes = new List<Image>();
	public List<Image> Stars = new List<Image>();
	public List<GameObject> Clouds = new List<GameObject>();
	/// <summary>
	/// Init and Release reset this to 3. In arcade it is also the index, plus one, of the next life
	/// icon to drain.
	/// </summary>
	public int LifesLeft;
	[Space(10)]
	private GameObject Buffer;
	private ButtonController PauseBtnCntrl;
	public ParticleSystem SnowDrops;
	private SpriteRenderer BufferRend;
	[HideInInspector] public bool Arcade = false;
	[Space(10)]
	public AudioSource PlaygroundFonSource;
	public AudioClip PlaygroundMusic;
	public AudioClip BoardFall;
	public AudioClip Horay;
	public AudioClip AddLifeSound;

    [HideInInspector] public bool PauseShow = false;
	#endregion

	#region Camera
	/// <summary>
	/// The Z target runs from CameraMinZ at standstill to CameraMaxZ at TrackCntr's MaxSpeed, so
	/// the camera pulls back as speed rises.
	/// </summary>
	public float CameraMaxZ = -13f;
	public float CameraMinZ = -11f;
    public float CameraMaxY = 4.0f;
    public float CameraMinY = 2.45f;
	/// <summary>
	/// Shared scratch values for MoveCamera and MoveCameraY. Each method recomputes both before
	/// use, so neither depends on the other's leftovers.
	/// </summary>
	private int Direction = 1;
	private float Speed4Cam = 4.0f; 
	private float fault = 0.01f;
	private float FinishCameraPoint = -10.9f;
	/// <summary>
	/// Sized for 14 clouds. Init records each cloud's start local position here, and Release puts
	/// the clouds back from it.
	/// </summary>
	private Vector3[] CloudsPos = new Vector3[14];
    /// <summary>
    /// The player Y range mapped onto the CameraMinY to CameraMaxY range in GetCameraPozitionY.
    /// </summary>
    private float PlayerMaxY = 3.5f;
    private float PlayerMinY = 1.5f;
    [HideInInspector] public ParticleSystem HeightScoreStars;
	#endregion

	public Vector3 MountainsStartPos;
    [HideInInspector] public int ScoreFreeRide = 0;
    /// <summary>
    /// Set only when LevelCompleate stores a new free-ride best. ShowWinscreen reads it to show the
    /// high-score badge and then clears it.
    /// </summary>
    private bool BestScoreBool = false;

	/// <summary>
	/// Stars needed for the next free-ride life. It starts at 50 and PlusLife raises it by 15 each
	/// time, giving 50, 65, 80 and so on.
	/// </summary>
	private float Stars4Life = 50f;
    /// <summary>
    /// Blocks Pause from re-entering while its open or close slide runs. Taps during the animation
    /// are ignored.
    /// </summary>
    private bool PauseInProcess = false;

	#region Awake / Init / Reset

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Each sequence runs 8 yoyo loops of 0.3 s before its OnComplete fades the sprite back to full
	/// opacity. JumpBtn1 dips to fully transparent, while JumpBtn2 dips only to half alpha.
	/// </summary>
	public void ButtonBlink() {
		JumpBtn1.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(() => {
            JumpBtn1.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).SetEase(Ease.InCirc);
        }).SetEase(Ease.InCirc).SetLoops(8, LoopType.Yoyo);
		JumpBtn2.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.3f).OnComplete(() => {
            JumpBtn2.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).SetEase(Ease.OutCirc);
        }).SetEase(Ease.InCirc).SetLoops(8, LoopType.Yoyo);
	}

	public void FinishTutorial()
	{
        print("FinishTutorial");
        // The Winner guard makes repeat calls harmless and also blocks LevelCompleate from firing
        // after the tutorial ends.
        if(!Winner)
        {
    		Winner = true;
    		TrackCntr.Instance.Tutorial = false;
    		TrackCntr.Instance.TutorialOver = true;
    		TrackCntr.Instance.EnableClosestHint = false;
    		PlayerCntr.Instance.levelPassed = true;
    		// Passes the current Speed to TrackCntr's DecraiceSpeed and then locks sideways
    		// movement, so the player stops steering during the end sequence.
    		TrackCntr.Instance.DecraiceSpeed(TrackCntr.Instance.Speed);
    		PlayerCntr.Instance.EnableMoovingX = false;
            TutorialOver.SetActive(true);
            TutorialFade.SetActive(true);
            TutorialFade.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.2f);
            TutorialFade1.SetActive(true);
            // The scene transition waits until the table has scaled up (0.4 s) plus 3 s. Arcade is
            // cleared first, so the reloaded Playground starts in free ride.
            TutorialTable.transform.DOScale(Vector3.one* 100, 0.4f).OnComplete(()=>
            {
                DOVirtual.DelayedCall(3, () => 
    			{
                    Arcade = false;
    				GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
    			});
            });
    		
    		HidePause(true, 0.2f);
            // Stops and hides every poof effect so none stays visible over the end screen.
            foreach(GameObject o in TrackCntr.Instance.PrefabsPoof)
            {
                o.GetComponent<ParticleSystem>().Stop();
                o.SetActive(false);
            }
        }
	}


    public void TutorialBasic()
    {
        // The hints run one after another on DOVirtual delays: label at 0.5 s, moving at 4.5 s,
        // jumping at 9.5 s, life at 13.5 s, time at 17.5 s, ending at 21.5 s. These are tweens, so
        // Pause's DOTween.PauseAll also freezes this timeline.
        DOVirtual.DelayedCall(0.5f, () => 
        {
			TutorialLabel.SetActive(true);
            TutorialLabel.GetComponent<Animator>().SetBool("Enable", true);
            DOVirtual.DelayedCall(4f, () =>
            {
                TutorialLabel.GetComponent<Animator>().SetBool("Enable", false);
                TutorialLabel.SetActive(false);

                MoovingTutorial.SetActive(true);
                MoovingTutorial.GetComponent<Animator>().SetBool("Enable", true);
                DOVirtual.DelayedCall(5f, () =>
                {
                    MoovingTutorial.GetComponent<Animator>().SetBool("Enable", false);
                    MoovingTutorial.SetActive(false);
                    
                    JumpingTutorial.SetActive(true);
                    JumpingTutorial.GetComponent<Animator>().SetBool("Enable", true);
                    DOVirtual.DelayedCall(4, () =>
                    {
                        JumpingTutorial.GetComponent<Animator>().SetBool("Enable", false);
                        JumpingTutorial.SetActive(false);

                        LifeTutorial.SetActive(true);
                        LifeTutorial.GetComponent<Animator>().SetBool("Enable", true);
                        DOVirtual.DelayedCall(4, () =>
                        {
                            LifeTutorial.GetComponent<Animator>().SetBool("Enable", false);
                            LifeTutorial.SetActive(false);
                            
                            Timetutorial.SetActive(true);
                            Timetutorial.GetComponent<Animator>().SetBool("Enable", true);
                            DOVirtual.DelayedCall(4, () =>
                            {
                                Timetutorial.GetComponent<Animator>().SetBool("Enable", false);
                                Timetutorial.SetActive(false);

                                // The closest-object hint is enabled only if the tutorial is still
                                // running a second after the chain of hints ends, since
                                // FinishTutorial may have turned it off meanwhile.
                                if(TrackCntr.Instance.Tutorial)
                                {
                                    DOVirtual.DelayedCall(1, () => 
                                    {
                                        // Assigns the live Tutorial value rather than true, so a
                                        // tutorial that ended during the extra second leaves the
                                        // hint off.
                                        TrackCntr.Instance.EnableClosestHint = TrackCntr.Instance.Tutorial;   
                                    });
                                }

                            });
                        });
                    });
                });
            });
        });
    }

    public void TutorialBasicArcade()
    {
        // A shorter sequence: moving hint at 0.5 s, jumping hint at 4.5 s, both gone by 8 s. After
        // one more second the hint is switched on if the outer check found the tutorial running.
        DOVirtual.DelayedCall(0.5f, () => 
        {
                MoovingTutorial.SetActive(true);
                MoovingTutorial.GetComponent<Animator>().SetBool("Enable", true);
                DOVirtual.DelayedCall(4f, () =>
                {
                    MoovingTutorial.GetComponent<Animator>().SetBool("Enable", false);
                    MoovingTutorial.SetActive(false);
                    
                    JumpingTutorial.SetActive(true);
                    JumpingTutorial.GetComponent<Animator>().SetBool("Enable", true);
                    DOVirtual.DelayedCall(3.5f, () =>
                    {
                        JumpingTutorial.GetComponent<Animator>().SetBool("Enable", false);
                        JumpingTutorial.SetActive(false);

                                if(TrackCntr.Instance.Tutorial)
                                {
                                    DOVirtual.DelayedCall(1, () => 
                                    {
                                        TrackCntr.Instance.EnableClosestHint = true;   
                                    });
                                }
                    });
                });
        });
    }



	public override void Init()
	{
		// Init and Release together set up one run. Init reads the saved bests and wires the UI,
		// and Release undoes per-run changes.
		Score = 0;
		HideWinscreen();
		GuiPlaying.SetActive(true);
		BestDist = PlayerPrefs.GetInt("BestDist", 0);
		BestScore = PlayerPrefs.GetInt("BestScore", 0);
		PlayerName = PlayerPrefs.GetString("Player", "Player");
        FreeRideBestScore.text = BestScore.ToString();
		Winner = false;
		LifesLeft = 3;
		UpdateLifes();
		ScoreTxt.text = Score.ToString();
		// Random.Range with int bounds returns 0 or 1, so each backdrop sprite has an even chance.
		if (UnityEngine.Random.Range(0, 2) > 0)
			Mountains.GetComponent<SpriteRenderer> ().sprite = Mountains1;
		else
			Mountains.GetComponent<SpriteRenderer> ().sprite = Mountains2;
		// The sub-controllers are initialised before the mode-specific UI and the player.
		// PlayerCntr.Init runs last of the three.
		TrackCntr.Instance.Init();
		SideTreeController.Instance.Init();
        if (Arcade) {
            ArcadeUI.SetActive(true);
            FreeRideUI.SetActive(false);
        } else {
            ArcadeUI.SetActive(false);
            FreeRideUI.SetActive(true);
            FreeRideLifes.text = LifesLeft.ToString();
        }
		PlayerCntr.Instance.Init();
		// The snow particles are put on the Interface sorting layer at order 6.
		SnowDrops.GetComponent<Renderer>().sortingOrder = 6;
		SnowDrops.GetComponent<Renderer>().sortingLayerName = "Interface";
		Buffer = PauseBtn.transform.parent.gameObject;
		BufferRend = Buffer.transform.FindChild("Table").GetComponent<SpriteRenderer>();
		PauseBtnCntrl = PauseBtn.GetComponent<ButtonController>();
		PauseBtnCntrl.Init();
		MusicBtnCntrl.Init();
		SoundBtnCntrl.Init();
		// Shows the pause button instantly (duration 0) and shifts the distance readouts right to
		// make room for it.
		HidePause(false, 0f);
		// Records where each cloud starts so that Release can restore it after MoveClouds has
		// shifted it.
		for (int i = 0; i < Clouds.Count; i++)
		{
			CloudsPos[i] = Clouds[i].transform.localPosition;
		}
		
		for (int i = 0; i < Stars.Count; i++)
		{
			// A zero-duration fill tween empties every win-screen star at once.
			Stars[i].DOFillAmount(0, 0f);
		}
		AudioController.PlayMusic(PlaygroundFonSource, PlaygroundMusic, true);
	}
	#endregion

	#region Camera moving
	/// <summary>
	/// Steps the camera's Z toward the speed-based target at Speed4Cam units per second. The clamp
	/// keeps it from overshooting. Example: z = -11.5, target -12, deltaTime 0.02 gives -11.58,
	/// which stays within [-12, -11.5].
	/// </summary>
	private void MoveCamera()
	{
		Vector3 pos = TrackCam.transform.position;
		FinishCameraPoint = GetCameraPozitionZ();
		Direction = pos.z > FinishCameraPoint?-1:1;
		float tmp = pos.z + Time.deltaTime * Speed4Cam * Direction;
		if (Direction == 1)
			pos.z = Mathf.Clamp(tmp, pos.z, FinishCameraPoint);
		else
			pos.z = Mathf.Clamp(tmp, FinishCameraPoint, pos.z);
		TrackCam.transform.position = pos;
	}

	public float GetCameraPozitionZ()
	{
		// Linear interpolation by speed ratio, not clamped. With Min -11, Max -13 and half of
		// MaxSpeed, the result is -11 + 0.5 × -2 = -12.
		return CameraMinZ + (TrackCntr.Instance.GetCurrentSpeed()/TrackCntr.Instance.MaxSpeed)*(CameraMaxZ-CameraMinZ);
	}

    /// <summary>
    /// Same stepping as MoveCamera, applied to Y with the player-height target.
    /// </summary>
    private void MoveCameraY()
    {
        Vector3 pos = TrackCam.transform.position;
        FinishCameraPoint = GetCameraPozitionY();
        Direction = pos.y > FinishCameraPoint ? -1 : 1;
        float tmp = pos.y + Time.deltaTime * Speed4Cam * Direction;
        if (Direction == 1)
            pos.y = Mathf.Clamp(tmp, pos.y, FinishCameraPoint);
        else
            pos.y = Mathf.Clamp(tmp, FinishCameraPoint, pos.y);
        TrackCam.transform.position = pos;
    }

    public float GetCameraPozitionY()
    {
        // Clamp01 keeps the result within 2.45 to 4.0. Example: player y 2.5 gives (2.5 - 1.5) / 2
        // = 0.5, so 2.45 + 0.5 × 1.55 = 3.225.
        return CameraMinY + Mathf.Clamp01((PlayerCntr.Instance.Player.transform.position.y - PlayerMinY)/(PlayerMaxY-PlayerMinY))*(CameraMaxY - CameraMinY);
    }
	#endregion

	private void EnablePauseFade(bool param)
	{
		// On show, PauseFade fades to full alpha while PauseFade1 fades to zero.
		if (param)
		{
			PauseFade.SetActive(true);
			PauseFade.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
			PauseFade1.SetActive(true);
			PauseFade1.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
		}
		else
		{
			// When hiding, the objects are deactivated only in OnComplete, so they stay visible
			// for the 0.2 s fade-out.
			PauseFade.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).OnComplete(() => {
				PauseFade.SetActive(false);
			});
			PauseFade1.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).OnComplete(() => {
				PauseFade1.SetActive(false);
			});
		}
	}

	#region LifeController
	private void UpdateLifes() {
        for (int i = 0; i < Lifes.Count; i++) {
            // Refills every life icon instantly, which restores the display to full lives.
            Lifes[i].DOFillAmount(1f, 0f); 
        }
    }

	public void MinusLife()
	{
        // In arcade the icon at LifesLeft - 1 drains over 0.3 s, and the counter drops only when
        // that tween completes. Example: with 3 lives, Lifes[2] empties and LifesLeft becomes 2.
        // LevelCompleate therefore runs after the last icon has emptied.
        if (Arcade) {
            Lifes[LifesLeft - 1].DOFillAmount(0f, 0.3f).OnComplete(() => 
            {
                LifesLeft--;
                if (LifesLeft == 0)
                {
                    LevelCompleate();
                }
            });
        } else {
            // Free ride shows lives as a number and decrements immediately. Reaching zero ends the
            // run.
            LifesLeft--;
            FreeRideLifes.text = LifesLeft.ToString();
            FreeRideLifes.gameObject.GetComponent<Animator>().SetTrigger("Add");
            if (LifesLeft == 0)
            {
                LevelCompleate();
            }
        }
	}
	public void PlusLife()
	{
        FreeRideLifes.gameObject.GetComponent<Animator>().SetTrigger("Add");
        LifesLeft++;
        AudioController.PlaySound(AddLifeSound, Vector3.zero);
        FreeRideLifes.text = LifesLeft.ToString();
        // Each earned life makes the next one cost 15 more stars. The star counter Score restarts
        // at 0, while ScoreFreeRide keeps the running total.
        Stars4Life += 15;
        Score = 0;
	}
	#endregion

    private void MoveMountains()
    {
        Vector3 pos = Mountains.transform.position;
        // The mountains rise in proportion to TrackCntr's Speed and stop for good once they reach
        // y = 5.
        if (pos.y < 5.0f)
        {
            pos.y += Time.deltaTime * 0.008f * TrackCntr.Instance.Speed;
            Mountains.transform.position = pos;
        }
    }

    private void MoveClouds()
    {
        for (int i = 0; i < Clouds.Count; i++)
        {
            Vector3 pos = Clouds[i].transform.localPosition;
            // Each cloud rises and comes toward the camera in proportion to the current speed. At
            // y = 52 it wraps back to y 0, z 82, keeping its X.
            if (pos.y < 52f)
            {
                pos.y += Time.deltaTime * 0.1f * TrackCntr.Instance.GetCurrentSpeed();
                pos.z -= Time.deltaTime * 0.2f * TrackCntr.Instance.GetCurrentSpeed();
            }
            else
            {
                pos.y = 0;
                pos.z = 82;
            }
            Clouds[i].transform.localPosition = pos;
        }
        
    }

    public void ScoreUp(int i = 1)
    {
        AudioController.PlaySound(PlayerCntr.Instance.BonusSound, Vector3.zero);
        // Free ride fills the life bar. Example: Stars4Life 50 and Score 48; one star gives Score
        // 49, the text shows 1 left and the fill is 0.98. Stars4Life is a float, so the division
        // is not integer division.
        if (!Arcade) {
            Score += i;
            ScoreFreeRide += i;
            float val = Stars4Life - Score;
            if (val < 0) {
                val = 0f;
            }
            ScoreStarsTxt.text = val.ToString();
            ScorefreeRideTxt.text = ScoreFreeRide.ToString();
            float currScore = Score / Stars4Life;
            FreeLideLifeStatus.DOFillAmount(currScore, 0.4f).OnComplete(() => { 
                // Checked after the bar tween ends; reaching Stars4Life fills the bar and grants
                // the life.
                if (Score >= Stars4Life) {
                    PlusLife();
                    FreeLideLifeStatus.DOFillAmount(0f, 0.4f); 
                } 
            });
        } else {
            // Arcade counts captured bonuses against the level's BonusCount. Example: 4 of 10
            // captured shows 6 remaining and fills the bar to 0.4. A negative remainder is shown
            // as 0.
            TrackCntr.Instance.BonusesCapchured++;
            int val = (int)TrackCntr.Instance.Currentsettings.Settings.BonusCount - (int)TrackCntr.Instance.BonusesCapchured;
            if (val <= 0) {
                print("Warning || Bonuses Created More Than Needed || Score = " + val);
                val = 0;
            }
            float currScore = TrackCntr.Instance.BonusesCapchured / (float)TrackCntr.Instance.Currentsettings.Settings.BonusCount;
            TrackCntr.Instance.ScoreImg.DOFillAmount(currScore, 0.5f);
            ScoreTxt.text = val.ToString();
        }
    }
        
	public void LevelCompleate()
	{
        // Winner is set only after speed is cut and steering is locked, but the guard still keeps
        // all of this to one run per call chain.
        if (!Winner)
        {
            TrackCntr.Instance.DecraiceSpeed(TrackCntr.Instance.Speed);
            PlayerCntr.Instance.EnableMoovingX = false;

            Winner = true;
            GuiPlaying.SetActive(false);
            if (!Arcade) {
                // GetInt without a default returns 0 when nothing is saved. The run's totals are
                // cast to int before being compared and stored.
                BestScore = PlayerPrefs.GetInt("BestScore");
                if (BestScore < TrackCntr.Instance.AllScoreFreRide) {
                    BestScore = (int)TrackCntr.Instance.AllScoreFreRide;
                    PlayerPrefs.SetInt("BestScore", BestScore);
                    // Tells ShowWinscreen to play the new-best badge.
                    BestScoreBool = true;
                }
                BestDist = PlayerPrefs.GetInt("BestDist");
                if (BestDist < TrackCntr.Instance.AllDistOnTrack) {
                    BestDist = (int)TrackCntr.Instance.AllDistOnTrack;
                    PlayerPrefs.SetInt("BestDist", BestDist);
                }
                BestScoreTxt.text = BestScore.ToString();
                YoureScore.text = ((int)TrackCntr.Instance.AllScoreFreRide).ToString();
            }
            ShowWinscreen();
            foreach(GameObject o in TrackCntr.Instance.PrefabsPoof)
            {
                o.GetComponent<ParticleSystem>().Stop();
                o.SetActive(false);
            }
        }
	}

    private void ShowStars(int param)
	{
		float tim = 0.3f;
        // Each star starts its 0.3 s fill 0.3 s after the previous one. For param 3, the stars
        // start at 0, 0.3 and 0.6 s. param must not exceed Stars.Count.
        for (int i = 0; i < param; ++i)
		{
			Stars[i].DOFillAmount(1f, tim).SetDelay(tim*i);
		}
	}

	private void ShowWinscreen()
	{
        // Stays 0 outside a passed arcade level. The board-landing callback captures it to know
        // how many stars to fill.
        int starsCount = 0;
        if (Arcade) {
            if (PlayerCntr.Instance.levelPassed) {
                WinArcadeUI.SetActive(true);
                WinFreeRideUI.SetActive(false);
                LostArcadeUI.SetActive(false);
                starsCount = LevelsController.Instance.CountStarsForLevel();
                // Stars are saved only when they beat the stored count for this level. NeedMove is
                // set in memory and in PlayerPrefs together.
                if (starsCount > TrackCntr.Instance.Currentsettings.Settings.Stars) {
                    TrackCntr.Instance.Currentsettings.Settings.Stars = starsCount;
                    LevelsController.Instance.SaveToLevel(TrackCntr.Instance.Currentsettings.Settings);
                    LevelsController.Instance.SaveLevels();
                    LevelsController.Instance.NeedMove = true;
                    PlayerPrefs.SetInt("NeedMove", 1);
                }
            } else {
                WinArcadeUI.SetActive(false);
                WinFreeRideUI.SetActive(false);
                LostArcadeUI.SetActive(true);
                if (BestScoreBool) {
                    HeightScore.SetActive(true);
                    HeightScore.transform.DOScale(Vector3.one, 0.4f);
                    HeightScoreStars.GetComponent<Renderer>().sortingLayerName = "Interface";
                    HeightScoreStars.GetComponent<Renderer>().sortingOrder = 7;
                    HeightScoreStars.Play();    
                    BestScoreBool = false;
                }
            }
        } else {
            WinArcadeUI.SetActive(false);
            WinFreeRideUI.SetActive(true);
            LostArcadeUI.SetActive(false);
            if (BestScoreBool) {
                HeightScore.SetActive(true);
                HeightScore.transform.DOScale(Vector3.one, 0.4f);
                HeightScoreStars.GetComponent<Renderer>().sortingLayerName = "Interface";
                HeightScoreStars.GetComponent<Renderer>().sortingOrder = 7;
                HeightScoreStars.Play();
                BestScoreBool = false;
            }
        }
		WinScreen.SetActive(true);
		// The ground rises to y 0 over 1.2 s. Only after that does the fullscreen banner request
		// go out.
		WinGround.transform.DOMoveY(0f, 1.2f, false).SetEase(Ease.OutBack).OnComplete(() => {
            ManagerGoogle.Instance.ShowFullscreenBanner();
        
        });
		AudioController.PlaySound(BoardFall);
		// The board drops in after 0.2 s from where HideWinscreen placed it. On landing it grows
		// the snow, fills the stars, rocks to 15° and back, and freezes the player animation.
		WinBoard.transform.DOMove(new Vector3(0.4f, -3.25f, 0), 0.65f, false).SetDelay(0.2f).SetEase(Ease.InBack).OnComplete(() => {
			WinSnow.transform.DOScale(Vector3.one, 0.2f).OnComplete(() => {
				if (Arcade) {
				ShowStars(starsCount);
				}
				SnowDrops.Play();
			});
			WinBoard.transform.DORotate(new Vector3(0, 0, 15), 0.35f).SetEase(Ease.OutCirc).OnComplete(() => {
				WinBoard.transform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.OutCirc);
			});
            PlayerCntr.Instance.PlayerAnim.timeScale = 0f;
			PlayerCntr.Instance.PlayerStars.Stop();
		});
        
	}

	private void HideWinscreen()
	{
		// Parks the win-screen pieces offscreen: ground at the bottom edge, board at the top edge
		// tilted to 345°, snow at zero scale. ShowWinscreen animates from these poses.
		WinGround.transform.position = new Vector3(0f, GetScreen.bottom, 0f);
		WinBoard.transform.position = new Vector3(2.14f, GetScreen.top, 0f);
		WinBoard.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 345f));
		WinSnow.transform.localScale = Vector3.zero;
		WinScreen.SetActive(false);
	}

	#region Reset control
	/// <summary>
	/// Returns the screen to its pre-run state. The values match Init's, such as Stars4Life 50 and
	/// the "3" lives text. It also releases the track, checkpoint, tree and player controllers.
	/// </summary>
	public override void Release()
	{
        PausePressed = false;
		Score = 0;
		ScoreFreeRide = 0;
		Stars4Life = 50f;
		ScoreTxt.text = string.Empty;
		YoureScore.text = string.Empty;
		FreeRideLifes.text = "3";
		Winner = false;
		HideWinscreen();
        // BufferRend is cached in Init, so Release assumes Init has run at least once.
        BufferRend.DOFade(0f, 0f);
        FreeLideLifeStatus.fillAmount = 0f;
		HeightScore.transform.localScale = Vector3.zero;
        // Undoes ShowWinscreen's move of the badge stars to the Interface layer.
        HeightScoreStars.GetComponent<Renderer>().sortingLayerName = "Track";
        HeightScoreStars.GetComponent<Renderer>().sortingOrder = 3;
        HeightScoreStars.Stop();
		HeightScore.SetActive(false);
        BestScoreBool = false;
		UpdateLifes();
        PauseShow = false;
		EnablePauseFade(false);
		GuiPlaying.SetActive(true);

        TutorialFade.GetComponent<SpriteRenderer>().DOFade(0f, 0f);
        TutorialFade1.GetComponent<SpriteRenderer>().DOFade(0f, 0f);
        TutorialFade.SetActive(false);
        TutorialFade1.SetActive(false);
        TutorialTable.transform.localScale = Vector3.one*0.01f;
        TutorialOver.SetActive(false);

		// Snaps the camera to its standstill pose so MoveCamera and MoveCameraY start from the
		// near, low position.
		TrackCam.transform.position = new Vector3(TrackCam.transform.position.x, CameraMinY, CameraMinZ);
		Mountains.transform.localPosition = MountainsStartPos;
		HidePause(true, 0);
		TrackCntr.Instance.Release();
		CheckPointsController.Instance.Relese();
		SideTreeController.Instance.Release();
		PlayerCntr.Instance.Release();
		for (int i = 0; i < Clouds.Count; i++)
		{
			Clouds[i].transform.localPosition = CloudsPos[i];
		}

		for (int i = 0; i < Stars.Count; i++)
		{
			Stars[i].fillAmount = 0f;
		}
        foreach(GameObject o in TrackCntr.Instance.PrefabsPoof)
        {
            o.GetComponent<ParticleSystem>().Stop();
            o.SetActive(false);
        }

	}
	
	public void HidePause(bool param, float time = 0.2f)
	{
		if (param)
		{
			// true slides the pause panel fully past the left edge by its own width and pulls the
			// distance readouts to the edge. false shows the panel at the edge and offsets the
			// readouts by the pause button's width plus 0.4.
			Buffer.transform.DOMoveX(GetScreen.left - BufferRend.bounds.size.x, time, false);
			DistanceFreeRideUiGroup.transform.DOMoveX(GetScreen.left, time, false);
			DistanceArcadeUiGroup.transform.DOMoveX(GetScreen.left, time, false);
		}
		else
		{
			Buffer.transform.DOMoveX(GetScreen.left, time, false);
			DistanceFreeRideUiGroup.transform.DOMoveX(GetScreen.left + 0.4f + PauseBtn.GetComponent<SpriteRenderer>().bounds.size.x, time, false);
			DistanceArcadeUiGroup.transform.DOMoveX(GetScreen.left + 0.4f + PauseBtn.GetComponent<SpriteRenderer>().bounds.size.x, time, false);
		}
	}

	#endregion

	#region Pause Fuctions
	public void Pause()
	{
        if (!PauseInProcess) {
            PauseInProcess = true;
            if (!PausePressed) {
				PausePressed = true;
				// Freezes every running tween, including tutorial delays and win-screen
				// animations. The pause panel tweens are created afterwards, so they still run.
				DOTween.PauseAll();
				EnablePauseFade(true);
				DOTween.Play(PauseFade.GetComponent<SpriteRenderer>());
				TrackCntr.Instance.AnimateObsticles(false);
				PlayerCntr.Instance.PlayerAnim.timeScale = 0f;
                PlayerCntr.Instance.PlayerPartcl.Pause();
                // PauseInProcess is cleared only when the fade completes, so a second tap during
                // the 0.4 s slide-in is ignored.
                BufferRend.DOFade(1f, 0.2f).OnStart(() => {
					Buffer.transform.DOMoveX(GetScreen.left + BufferRend.bounds.size.x - PauseBtn.GetComponent<SpriteRenderer>().bounds.size.x - 1f, 0.4f, false);
                }).OnComplete(() => {
                    PauseInProcess = false;
                });
            } else {
				// Resumes the panel's tweens that PauseAll may have frozen before animating it
				// back out.
				DOTween.Play(Buffer.transform);
				DOTween.Play(BufferRend);
                Buffer.transform.DOMoveX(GetScreen.left, 0.4f, false).SetDelay(0.2f).OnStart(() => {
					BufferRend.DOFade(0f, 0.2f);
					EnablePauseFade(false);
				}).OnComplete(() => {
					// Resumes everything only after the panel has slid back, including the player
					// particles and animation speed.
					PausePressed = false;
					DOTween.PlayAll();
                    PlayerCntr.Instance.PlayerPartcl.Play();
                    PlayerCntr.Instance.PlayerAnim.timeScale = 1f;
                    PauseInProcess = false;
					TrackCntr.Instance.AnimateObsticles(true);
				});
			}
        }
	}
	#endregion

	#region Process
	public override void Process()
	{
        // Nothing advances while paused. The camera moves before PlayerCntr.Process, so it targets
        // the player height from before this call's update.
        if (!PausePressed) {
            MoveCamera();
            MoveCameraY();
            PlayerCntr.Instance.Process();
            TrackCntr.Instance.Process();
            ButtonParser.Instance.Process();
            SideTreeController.Instance.Process();
            MoveMountains();
            MoveClouds();
        }
	}
	#endregion
}
