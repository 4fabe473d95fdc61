/*
 * Runs an endless track by spawning pooled obstacle objects ahead of the player, moving them each
 * frame and recycling them once they pass, in either an arcade mode with a goal distance and a
 * bonus quota or a timed free-ride mode. Init picks level settings and builds the first pool, and
 * Process is then called once per frame to add distance, spawn, accelerate, move items and check
 * how the run ends. GenerateItemsOnTrack takes items out of ItemsPool into Items, and BackToPool
 * moves them back, resetting their render layers and counting missed bonuses. Release destroys
 * every pooled and live item and clears per-run counters, so Init can start a new run.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
public class TrackCntr : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other scripts reach the current track through it; a second instance
    /// replaces the first.
    /// </summary>
    public static TrackCntr Instance;
    public float Speed;
    public float MaxSpeed;
    public float GoalDistance;
    /// <summary>
    /// Acceleration in speed units per second used by IncraiseSpeed; at 1.5 a run starting from 0
    /// reaches a MaxSpeed of 15 after 10 seconds.
    /// </summary>
    private float TimeFactor = 1.5f;
    public float BonusesCreated;
    public float BonusesMissed;
    public float BonusesCapchured;
    public float BonusesPerLevel;
    public float LaunchCount;
    /// <summary>
    /// Distance to travel before the next spawn; GenerateItemsOnTrack redraws it between
    /// dist_gen_min and dist_gen_max after every spawn.
    /// </summary>
    public float dist_gen;
    public float dist_gen_min;
    public float dist_gen_max;
    /// <summary>
    /// Distance since the last bonus spawn, compared with distGenBonusCurrent to decide when a
    /// bonus is due.
    /// </summary>
    public float curBonusDist;
    /// <summary>
    /// Track distance covered this run; Process only adds to it while PauseShow is true, and both
    /// modes read it to decide win, difficulty steps and bonus spacing.
    /// </summary>
    public float AllDistOnTrack;
    public float AllScoreFreRide;

    /// <summary>
    /// Scratch list rebuilt on each regular spawn with the pooled items that may be picked.
    /// </summary>
    private List<ObsticleCntr> ItemsToChoose = new List<ObsticleCntr>();
    /// <summary>
    /// Inactive items ready to spawn; Items holds the ones currently on the track, and each item is
    /// in one list or the other.
    /// </summary>
    private List<ObsticleCntr> ItemsPool = new List<ObsticleCntr>();
    private List<ObsticleCntr> Items = new List<ObsticleCntr>();
    public List<GameObject> PrefabsDefault = new List<GameObject>();
    public List<GameObject> Prefabs = new List<GameObject>();
    public List<GameObject> PrefabsPoof = new List<GameObject>();
    public List<Sprite> ObsticlesSprites = new List<Sprite>();

    public GameObject Objects;
    public GameObject ScoreBoard;
    public GameObject PingiUI;
    public GameObject MorgUi;
    public GameObject BearUI;
    public int Counter;
    public Text DistanceArcade;
    public Text ScoreTextFreeRide;
    public Text DistanceBestFreeRide;
    public Text LevelNameWin;
    public Text LevelNameLost;
    public Text TimerUi;
    private GameObject Table;

    /// <summary>
    /// Type of the last regular spawn, used to avoid placing two items of the same type in a row.
    /// </summary>
    ObsticleCntr.Type PrewType = ObsticleCntr.Type.Ball;
    public int LevelIndex;
    public LevelSettings Currentsettings;

    public LevelSettings FreeRideLevel;
    public LevelSettings FreeRideTutorLevel;
    bool EnableGenerating;
    bool Initialized;
    public bool Tutorial;
    public bool TutorialOver;
    public bool EnableClosestHint;
    public float Timer;
    public float LevelTimer;
    public Image LeveltimerImg;
    public Image ScoreImg;
    public Image PingiImg;
    public Image MorgImg;
    public Image BearImg;
    public float TimeForFreeride;
    public bool EnableTimer;
    public bool BonusTutorial;
    public GameObject Adder;
    public GameObject AdderScore;
    public GameObject AdderNewScore;
    public GameObject PreLoadTable;
    public GameObject AnimalsLeftTable;
    public GameObject PingiText;
    public GameObject WalrusText;
    public GameObject BearText;
    public Animator ScoreAnim;

    ObsticleCntr ClosestObstcl;
    GameObject CurrentTutorial;
    string PrewCloseObj;
    int JumppadCreated;
    public int TutorialGoal;
    public int TuttorialCapchured;

    bool TableCreated;
    /// <summary>
    /// Guard so each free-ride difficulty step is applied once while the distance sits inside its
    /// 10-unit window.
    /// </summary>
    bool Change;
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Distance since the last spawn; a spawn happens once it passes dist_gen, and then it is reset
    /// to 0.
    /// </summary>
    public float curdist = 1;

    /// <summary>
    /// Standard spacing between bonuses in arcade mode, computed in Init from the goal distance and
    /// bonus count.
    /// </summary>
    public float distGenBonus = 60;
    public float distGenBonusCurrent = 60;

    /// <summary>
    /// Z position where new items appear and where recycled items are parked.
    /// </summary>
    public float deepEnd = 60;

    /// <summary>
    /// Needs Currentsettings (arcade) or the free-ride level assets set beforehand.
    /// LoadLevelSettings fills Prefabs, and CreatePool then instantiates one of each, so the
    /// settings have to load before the pool is built.
    /// </summary>
    public void Init()
    {
        curdist = 0;
        if (!PlaygroundController.Instance.Arcade)
        {
            if (!TutorialOver)
            {
                // Free ride runs the tutorial level for the first launches, while LaunchCount is
                // still 5 or less, unless TutorialOver is already set.
                if (LaunchCount <= 5)
                {
                    FreerideTutorialSettings();
                }
                else
                {
                    FreerideSettings();
                }
            }
            else
            {
                FreerideSettings();
            }
            LevelTimer = TimeForFreeride;
        }
        else
        {

            LoadLevelSettings(Currentsettings);
            LevelNameWin.text = Currentsettings.Settings.LevelName;
            LevelNameLost.text = Currentsettings.Settings.LevelName;

            if (Currentsettings.Settings.BonusCount == 0)
            {
                print("Warning || ERROR: BONUS COUNT 0 !!! ");
            }
            SettingUI();
            // Bonuses are spread over the first 80% of the goal, e.g. goal 1000 and 4 bonuses give
            // one every 200 units. With BonusCount 0 the division gives infinity for a positive
            // goal, and no bonus is ever spawned because BonusesCreated < 0 is false.
            distGenBonus = (float)Currentsettings.Settings.GoalDist * 0.8f / (float)Currentsettings.Settings.BonusCount;
            distGenBonusCurrent = distGenBonus;
            // The score text shows how many bonuses are still to catch.
            int val = ((int)Currentsettings.Settings.BonusCount - (int)BonusesCapchured);
            PlaygroundController.Instance.ScoreTxt.text = val.ToString();
        }
        CheckPointsController.Instance.GeneratePoint();
        EnableGenerating = true;
        CreatePool();
        // Counts every launch and stores it in PlayerPrefs, so the tutorial check above sees the
        // total from earlier sessions once it is loaded back.
        LaunchCount++;
        PlayerPrefs.SetFloat("LaunchCount", LaunchCount);
        // Initialized only turns true a second later (or on the first spawn), and the arcade win
        // check and tutorial finish check wait for it.
        DOVirtual.DelayedCall(1f, delegate ()
        {
            Initialized = true;
        }
        );
    }

    /// <summary>
    /// Swaps in the free-ride level and rebuilds Prefabs from its obstacle list only.
    /// </summary>
    public void FreerideSettings()
    {
        Currentsettings = FreeRideLevel;
        LoadLevelSettings(Currentsettings);
        Prefabs.Clear();
        for (int i = 0; i < FreeRideLevel.Obsticles.Count; i++)
        {
            Prefabs.Add(FreeRideLevel.Obsticles[i]);
        }
    }

    /// <summary>
    /// Shows only the counter, icon and text for the level's bonus animal and points ScoreImg at
    /// that icon's fill image. A preload panel then stays up for 5 seconds, and one second after it
    /// hides the animals-left panel appears and the arcade tutorial starts when the level name is
    /// "Tutorial".
    /// </summary>
    void SettingUI()
    {
        PingiUI.SetActive(false);
        MorgUi.SetActive(false);
        BearUI.SetActive(false);
        PingiText.SetActive(false);
        WalrusText.SetActive(false);
        BearText.SetActive(false);

        GameObject BonusText = null;
        if (Currentsettings.Type == LevelSettings.BonusType.Bear)
        {
            BearImg.fillAmount = 0;
            BearUI.SetActive(true);
            BonusText = BearText;
            ScoreImg = BearImg;
        }
        if (Currentsettings.Type == LevelSettings.BonusType.Morg)
        {
            MorgImg.fillAmount = 0;
            MorgUi.SetActive(true);
            BonusText = WalrusText;
            ScoreImg = MorgImg;
        }
        if (Currentsettings.Type == LevelSettings.BonusType.Pingvin)
        {
            PingiImg.fillAmount = 0;
            PingiUI.SetActive(true);
            BonusText = PingiText;
            ScoreImg = PingiImg;
        }
        // Exactly one of the three bonus types has to match; if none does, BonusText stays null.
        BonusText.SetActive(true);

        ShowPreloadTable(true);
        ShowAnimalsTable(false);
        DOVirtual.DelayedCall(5, delegate ()
        {
            ShowPreloadTable(false);
            DOVirtual.DelayedCall(1f, delegate ()
            {
                if (Currentsettings.LevelName.text.Equals("Tutorial"))
                {
                    PlaygroundController.Instance.TutorialBasicArcade();
                }
                ShowAnimalsTable(true);
            }
            );
        }
        );
    }

    /// <summary>
    /// Activates the panel before it grows, but deactivates it only after the shrink tween ends, so
    /// the shrink stays visible.
    /// </summary>
    void ShowPreloadTable(bool param)
    {
        if (param)
        {
            PreLoadTable.SetActive(param);
        }
        Vector3 scaleTo = param ? Vector3.one : Vector3.zero;
        float dur = param ? 0.7f : 0.4f;
        PreLoadTable.transform.DOScale(scaleTo, dur).OnComplete(delegate ()
        {
            if (!param)
            {
                PreLoadTable.SetActive(param);
            }
        }
        );
    }
    /// <summary>
    /// Same show and hide order as ShowPreloadTable, with a fixed one-second tween both ways.
    /// </summary>
    void ShowAnimalsTable(bool param)
    {
        if (param)
        {
            AnimalsLeftTable.SetActive(param);
        }
        Vector3 scaleTo = param ? Vector3.one : Vector3.zero;
        float dur = 1f;
        AnimalsLeftTable.transform.DOScale(scaleTo, dur).OnComplete(delegate ()
        {
            if (!param)
            {
                AnimalsLeftTable.SetActive(param);
            }
        }
        );
    }

    /// <summary>
    /// Like FreerideSettings but with the tutorial level, and it also sets Tutorial, which makes
    /// CreatePool count jump pads for the tutorial goal and lets Process show hints.
    /// </summary>
    public void FreerideTutorialSettings()
    {
        Tutorial = true;
        Currentsettings = FreeRideTutorLevel;
        LoadLevelSettings(Currentsettings);
        Prefabs.Clear();
        for (int i = 0; i < FreeRideTutorLevel.Obsticles.Count; i++)
        {
            Prefabs.Add(FreeRideTutorLevel.Obsticles[i]);
        }
        PlaygroundController.Instance.TutorialBasic();
    }

    void ClosestTutorObstcl()
    {
        // Only tutorial objects ahead of the player and closer than 70 units are considered.
        // ClosestObstcl is cleared first, so it is null once no such object is left.
        ClosestObstcl = null;
        float minDist = 70;
        for (int i = Items.Count - 1; i >= 0; i--)
        {
            if (Items[i].TutorialObject == true)
            {
                float newDist = Items[i].gameObject.transform.position.z - PlayerCntr.Instance.Player.transform.position.z;
                if (newDist > 0)
                {
                    if (minDist > newDist)
                    {
                        minDist = newDist;
                        ClosestObstcl = Items[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches the on-screen hint only when the closest tutorial object changes. CreatePool names
    /// pooled items with a running counter, so comparing names tells them apart. When no object is
    /// near, the current hint is turned off.
    /// </summary>
    void ShowNextHint()
    {
        if (ClosestObstcl != null)
        {
            if (ClosestObstcl.gameObject.name != PrewCloseObj)
            {
                PrewCloseObj = ClosestObstcl.gameObject.name;
                if (CurrentTutorial != null)
                {
                    CurrentTutorial.GetComponent<Animator>().SetBool("Enable", false);
                    CurrentTutorial.SetActive(false);
                }
                if (ClosestObstcl.TutorType == ObsticleCntr.TutorialType.Obsticle)
                {
                    CurrentTutorial = PlaygroundController.Instance.Obsticletutorial;
                }
                if (ClosestObstcl.TutorType == ObsticleCntr.TutorialType.Ice)
                {
                    CurrentTutorial = PlaygroundController.Instance.IceTutorial;
                }
                if (ClosestObstcl.TutorType == ObsticleCntr.TutorialType.JumpFlip)
                {
                    CurrentTutorial = PlaygroundController.Instance.JumpFlipTutorial;
                }
                if (ClosestObstcl.TutorType == ObsticleCntr.TutorialType.JumpLeft)
                {
                    CurrentTutorial = PlaygroundController.Instance.JumpLefttutorial;
                }
                if (ClosestObstcl.TutorType == ObsticleCntr.TutorialType.JumpRight)
                {
                    CurrentTutorial = PlaygroundController.Instance.JumpRightTutorial;
                }
                if (ClosestObstcl.TutorType == ObsticleCntr.TutorialType.Ball)
                {
                    CurrentTutorial = PlaygroundController.Instance.BallTutorial;
                }
                // The hint object comes from PlaygroundController by tutorial type and is both
                // activated and animated in through its "Enable" flag.
                CurrentTutorial.SetActive(true);
                CurrentTutorial.GetComponent<Animator>().SetBool("Enable", true);
            }
        }
        else
        {
            if (CurrentTutorial != null)
            {
                CurrentTutorial.GetComponent<Animator>().SetBool("Enable", false);
                CurrentTutorial.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Copies speed limit, spawn spacing range, goal distance and bonus quota from the level, and
    /// appends the obstacles of Currentsettings, not of Level, to Prefabs.
    /// </summary>
    public void LoadLevelSettings(LevelSettings Level)
    {
        MaxSpeed = (float)Level.Settings.Speed;
        dist_gen_min = (float)Level.Settings.DistMin;
        dist_gen_max = (float)Level.Settings.DistMax;
        GoalDistance = (float)Level.Settings.GoalDist;
        BonusesPerLevel = (int)Level.Settings.BonusCount;
        for (int i = 0; i < Currentsettings.Obsticles.Count; i++)
        {

            Prefabs.Add(Currentsettings.Obsticles[i]);
        }
    }

    /// <summary>
    /// Pauses (false) or resumes (true) the ball animators and trail particles of every live item;
    /// in arcade mode bonus items also have their SkeletonAnimation timeScale set to 0 or 1.
    /// </summary>
    public void AnimateObsticles(bool param)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].BallAnim != null)
            {
                Items[i].BallAnim.enabled = param;
            }
            if (Items[i].BallTail != null)
            {
                if (param)
                    Items[i].BallTail.Play();
                else
                    Items[i].BallTail.Pause();
            }

        }
        if (PlaygroundController.Instance.Arcade)
        {
            for (int i = 0; i < Items.Count; i++)
            {

                if (param)
                {
                    if (Items[i].type == ObsticleCntr.Type.Bonus)
                    {
                        Items[i].gameObject.GetComponent<SkeletonAnimation>().timeScale = 1;
                    }
                }
                else
                {
                    if (Items[i].type == ObsticleCntr.Type.Bonus)
                    {
                        Items[i].gameObject.GetComponent<SkeletonAnimation>().timeScale = 0;
                    }
                }
            }
        }

    }
    public float GetCurrentSpeed()
    {
        return Speed;
    }
    public void DecraiceSpeed(float value)
    {

        Speed -= value;
        if (Speed - value < 0)
        {
            Speed = 0;
        }
    }
    /// <summary>
    /// Acceleration stops while the player has won, passed the level, fallen or is on ice, and
    /// Speed is clamped to MaxSpeed instead of going past it.
    /// </summary>
    void IncraiseSpeed()
    {
        if (!PlaygroundController.Instance.Winner && !PlayerCntr.Instance.levelPassed && !PlayerCntr.Instance.isFallen && !PlayerCntr.Instance.isOnIce)
        {
            if (Speed + Time.deltaTime * TimeFactor >= MaxSpeed)
            {
                Speed = MaxSpeed;
            }
            else
            {
                Speed += Time.deltaTime * TimeFactor;
            }
        }
    }


    /// <summary>
    /// Instantiates one copy of each entry in Prefabs, hidden at zero scale, inactive and parked at
    /// the origin, and adds it to ItemsPool. Each name is the item type plus the running Counter,
    /// e.g. "JumpPad 7".
    /// </summary>
    void CreatePool()
    {

        for (int i = 0; i < Prefabs.Count; i++)
        {
            Counter++;
            GameObject g = Instantiate(Prefabs[i]);
            g.transform.parent = Objects.transform;
            g.transform.localScale = Vector3.zero;
            ObsticleCntr prefObscl = g.GetComponent<ObsticleCntr>();
            if (Tutorial && prefObscl.type == ObsticleCntr.Type.JumpPad)
            {
                JumppadCreated++;
            }
            ItemsPool.Add(prefObscl);
            g.name = prefObscl.type + " " + Counter;
            g.transform.position = new Vector3(0f, 0f, 0f);
            g.SetActive(false);

        }
        if (Tutorial)
        {
            // JumppadCreated keeps counting over every call in the run, so each refill raises the
            // goal: 3 jump pads give 12, and a refill with 3 more gives 24.
            TutorialGoal = JumppadCreated * 4;
        }
    }

    /// <summary>
    /// Deactivates an item, moves it from Items to ItemsPool and resets its collision flags and
    /// every sorting layer back to "Track". Bonus objects, though spawned by Instantiate, are also
    /// added here, but the spawner never picks Bonus items from the pool.
    /// </summary>
    void BackToPool(ObsticleCntr ItemRef)
    {
        GameObject g = ItemRef.gameObject;
        if (g != null)
        {
            g.SetActive(false);
            g.transform.localScale = Vector3.one;
            Items.Remove(ItemRef);
            ItemsPool.Add(ItemRef);
            // Read before the reset just below, so a bonus passed without a hit can still be
            // counted as missed.
            bool wasColided = ItemRef.Colided;
            ItemRef.Colided = false;
            ItemRef.Sorted = false;
            ItemRef.PlayerIsOnThisJumpPad = false;
            ItemRef.Rend.sortingLayerName = "Track";
            if (ItemRef.TutorialObject)
            {
                var children = ItemRef.gameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer s in children)
                {
                    s.sortingLayerName = "Track";
                }
            }
            if (ItemRef.JumppadBonuses.Count > 0)
            {
                for (int i = 0; i < ItemRef.JumppadBonuses.Count; i++)
                {
                    ItemRef.JumppadBonuses[i].Rend.sortingLayerName = "Track";
                }
            }
            if (ItemRef.type == ObsticleCntr.Type.JumpPad)
            {
                ItemRef.Arrow.GetComponent<SpriteRenderer>().sortingLayerName = "Track";
                if (g.transform.FindChild("Star") != null)
                {
                    g.transform.FindChild("Star").gameObject.SetActive(true);
                }
            }

            if (ItemRef.type == ObsticleCntr.Type.Bonus)
            {
                if (g.transform.FindChild("Tutorial") != null)
                {
                    g.transform.FindChild("Tutorial").gameObject.SetActive(false);
                }


                if (!wasColided)
                {
                    BonusesMissed++;
                    // After two missed bonuses, bonuses spawned later show their "Tutorial" child.
                    if (BonusesMissed >= 2)
                    {
                        BonusTutorial = true;
                    }
                }
            }
            if (ItemRef.type == ObsticleCntr.Type.Ball)
            {
                // The particle renderer and shadow are put on the ball's layer one sorting order
                // below it, so they draw under the ball.
                g.transform.FindChild("Partcl").gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = ItemRef.Rend.sortingLayerName;
                g.transform.FindChild("Partcl").gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = ItemRef.Rend.sortingOrder - 1;
                g.transform.FindChild("Shadow").gameObject.GetComponent<SpriteRenderer>().sortingOrder = ItemRef.Rend.sortingOrder - 1;
                g.transform.FindChild("Shadow").gameObject.GetComponent<SpriteRenderer>().sortingLayerName = ItemRef.Rend.sortingLayerName;
            }
            // Jump pad bonus stars are re-enabled and un-collided so the pad can be reused with
            // its stars.
            if (ItemRef.JumppadBonuses.Count > 0)
            {
                foreach (BonusStarsScripts i in ItemRef.JumppadBonuses)
                {
                    i.Colided = false;
                    i.gameObject.SetActive(true);
                }
            }
            Vector3 pos = new Vector3(0, 0, deepEnd);
            g.transform.localScale = Vector3.zero;
            g.transform.position = pos;

            // In the tutorial, each recycled item re-checks whether enough has been caught to
            // finish it.
            if (Tutorial && Initialized)
            {
                if (TuttorialCapchured >= TutorialGoal)
                {
                    PlaygroundController.Instance.FinishTutorial();
                }
            }
        }

    }
    /// <summary>
    /// Places one item at deepEnd: a bonus when enough distance has passed since the last one and
    /// the quota is not met, otherwise a pooled item. It then grows the item in, re-rolls the
    /// spacing and resets curdist. Does nothing while EnableGenerating is false.
    /// </summary>
    void GenerateItemsOnTrack()
    {
        if (EnableGenerating)
        {
            float pos_x;
            float pos_x2;

            // Integer overloads with an exclusive upper bound, so obstacles get x from -4 to 3 and
            // jump pads and bonuses x from -2 to 1.
            pos_x = Random.Range(-4, 4);
            pos_x2 = Random.Range(-2, 2);

            GameObject g = null;
            ObsticleCntr ItemRef = null;
            if (distGenBonusCurrent < curBonusDist && BonusesCreated < Currentsettings.Settings.BonusCount)
            {

                // How far the run is past the point where this bonus was due. E.g. AllDistOnTrack
                // 450, distGenBonus 200, one bonus already made: 450 - 200 - 200 = 50, so the next
                // bonus comes after 150 units instead of 200. When the result is not positive, the
                // previous spacing is kept.
                var dist = AllDistOnTrack - distGenBonus * BonusesCreated - distGenBonus;

                print("AllDist = " + AllDistOnTrack + " standart distGen " + distGenBonus + " bonus -- " + BonusesCreated + " || diference = " + dist);
                if (dist > 0)
                {
                    distGenBonusCurrent = distGenBonus - dist;
                    print("diferrence ---- " + dist);
                }
                else
                {
                    print("TOO SMALL DIFERENCE");
                }

                curBonusDist = 0;
                if (Currentsettings.Type == LevelSettings.BonusType.Pingvin)
                {
                    g = Instantiate(LevelsController.Instance.PinvinBonus);
                }
                if (Currentsettings.Type == LevelSettings.BonusType.Morg)
                {
                    g = Instantiate(LevelsController.Instance.MorgBonus);
                }
                if (Currentsettings.Type == LevelSettings.BonusType.Bear)
                {
                    g = Instantiate(LevelsController.Instance.BearBonus);
                }
                g.transform.parent = Objects.transform;
                ItemRef = g.GetComponent<ObsticleCntr>();

            }
            else
            {
                ItemsToChoose.Clear();
                if (ItemsPool.Count > 1)
                {
                    for (int i = 0; i < ItemsPool.Count; i++)
                    {

                        // Leaves out the previous type so items of that type don't follow each
                        // other, except plain obstacles, which may repeat.
                        if (ItemsPool[i].type != PrewType || ItemsPool[i].type == ObsticleCntr.Type.Obsticle)
                        {
                            if (ItemsPool[i].type != ObsticleCntr.Type.Bonus)
                            {
                                ItemsToChoose.Add(ItemsPool[i]);
                            }
                        }

                    }
                }
                else
                {
                    ItemsToChoose.Add(ItemsPool[0]);
                }
                // If every pooled item matches PrewType, or is a Bonus, any item but a Bonus is
                // taken, whatever its type.
                if (ItemsToChoose.Count == 0) ItemsToChoose.AddRange(ItemsPool.FindAll(i => i.type != ObsticleCntr.Type.Bonus));
                int choose = Random.Range(0, ItemsToChoose.Count);
                g = ItemsToChoose[choose].gameObject;
                ItemRef = ItemsToChoose[choose];
                PrewType = ItemRef.type;
                ItemsPool.Remove(ItemRef);
            }



            // Both branches end here with the item in Items, so Process moves it and BackToPool
            // later returns it.
            Items.Add(ItemRef);
            if (!Initialized)
            {
                Initialized = true;
            }
            // The pool is refilled with a full copy of Prefabs whenever fewer than 3 items other
            // than bonuses (never taken from it) are left, so it keeps growing while items are on
            // screen.
            if (ItemsPool.FindAll(i => i.type != ObsticleCntr.Type.Bonus).Count < 3)
            {
                CreatePool();
            }
            Vector3 pos;
            if (ItemRef.type == ObsticleCntr.Type.JumpPad || ItemRef.type == ObsticleCntr.Type.Bonus)
            {
                pos = new Vector3(pos_x2, 0, deepEnd);
            }
            else
            {
                pos = new Vector3(pos_x, 0, deepEnd);
            }
            g.transform.position = pos;
            g.SetActive(true);

            if (ItemRef.type == ObsticleCntr.Type.Bonus)
            {
                BonusesCreated++;
                print("BonusesCreated levelName = " + Currentsettings.LevelName.text);
                if (BonusTutorial || Currentsettings.LevelName.text.Equals("Tutorial"))
                {
                    g.transform.FindChild("Tutorial").gameObject.SetActive(true);
                    print("BonusesCreated Inside");
                }
                else
                {
                    g.transform.FindChild("Tutorial").gameObject.SetActive(false);
                }
            }
            ItemRef.Init();
            if (ItemRef.type == ObsticleCntr.Type.Ball)
            {
                ItemRef.BallAnim.SetFloat("position", 5);
            }
            // Grow-in time is slower the further Speed is below MaxSpeed and is capped at 2
            // seconds: MaxSpeed 15 at Speed 10 gives about 1.5, at Speed 5 it gives 3, capped to
            // 2; at Speed 0 the quotient is infinite and also becomes 2.
            float time = ((MaxSpeed / GetCurrentSpeed()) + Time.deltaTime);
            if (time > 2)
            {
                time = 2;
            }
            g.transform.DOScale(Vector3.one * ItemRef.Scale, time).SetEase(Ease.OutCubic);
            curdist = 0;
            dist_gen = Random.Range(dist_gen_min, dist_gen_max);
        }
    }

    /// <summary>
    /// Adds 10 seconds to the free-ride timer and plays a "+" popup: the Adder text resets
    /// position, fades in and out, and floats up while it swells and shrinks back.
    /// </summary>
    public void AddTime()
    {
        LevelTimer += 10;
        Adder.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * 1.5f, 0);
        Adder.GetComponent<Text>().DOFade(1, 0.1f).OnComplete(delegate ()
        {
            Adder.GetComponent<Text>().DOFade(0, 0.4f).SetEase(Ease.InCirc).OnComplete(delegate ()
            {
                Adder.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * 1.5f, 0);
            }
            );
        }
        );
        Adder.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * 3, 0.8f).OnStart(delegate ()
        {
            Adder.GetComponent<RectTransform>().DOScale(Vector3.one * 0.015f, 0.5f).OnComplete(delegate ()
            {
                Adder.GetComponent<RectTransform>().DOScale(Vector3.one * 0.01f, 0.3f);
            }
            );
        }
        );

    }

    /// <summary>
    /// Adds to the free-ride score kept here and animates a "+amount" popup toward the score. The
    /// score counter's "Add" trigger fires only after the popup has shrunk back, at the end of the
    /// animation.
    /// </summary>
    public void AddScore(float Ammount)
    {
        AllScoreFreRide += Ammount;

        print("ADDSCORE " + Ammount);

        AdderScore.GetComponent<Text>().text = "+" + Ammount.ToString();
        AdderScore.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0);
        AdderScore.GetComponent<Text>().DOFade(1, 0.2f).OnComplete(delegate ()
        {
            AdderScore.GetComponent<Text>().DOFade(0, 0.8f).SetEase(Ease.InCirc).OnComplete(delegate ()
            {
                AdderScore.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * 1.5f, 0);
            }
            );
        }
        );
        AdderScore.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-4f, 3f), 1).OnStart(delegate ()
        {
            AdderScore.GetComponent<RectTransform>().DOScale(Vector3.one * 0.025f, 0.5f).OnComplete(delegate ()
            {
                AdderScore.GetComponent<RectTransform>().DOScale(Vector3.one * 0.01f, 0.5f).OnComplete(delegate ()
                {
                    ScoreAnim.SetTrigger("Add");
                }
                );
            }
            );
        }
        );
    }
    /// <summary>
    /// Same popup as AddScore, but the amount goes to PlaygroundController.ScoreFreeRide, not
    /// AllScoreFreRide.
    /// </summary>
    public void AddNewScore(int Ammount)
    {
        PlaygroundController.Instance.ScoreFreeRide += Ammount;

        print("ADDSCORE " + Ammount);

        AdderNewScore.GetComponent<Text>().text = "+" + Ammount.ToString();
        AdderNewScore.GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0);
        AdderNewScore.GetComponent<Text>().DOFade(1, 0.2f).OnComplete(delegate ()
        {
            AdderNewScore.GetComponent<Text>().DOFade(0, 0.8f).SetEase(Ease.InCirc).OnComplete(delegate ()
            {
                AdderNewScore.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * 1.5f, 0);
            }
            );

        }
        );
        AdderNewScore.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-4f, 3f), 1).OnStart(delegate ()
        {
            AdderNewScore.GetComponent<RectTransform>().DOScale(Vector3.one * 0.025f, 0.5f).OnComplete(delegate ()
            {
                AdderNewScore.GetComponent<RectTransform>().DOScale(Vector3.one * 0.01f, 0.5f).OnComplete(delegate ()
                {
                    ScoreAnim.SetTrigger("Add");
                }
                );
            }
            );
        }
        );
    }


    /// <summary>
    /// Resets per-run counters, flags, texts and panels, and destroys every pooled and live item
    /// and the best-score table. Prefabs is cleared too, so the next Init has to load settings
    /// again before it builds a pool.
    /// </summary>
    public void Release()
    {
        BonusesCreated = 0;
        LeveltimerImg.fillAmount = 0;
        TimerUi.text = ((int)TimeForFreeride).ToString();
        BonusesCapchured = 0;
        AllDistOnTrack = 0;
        curBonusDist = 0;
        AllScoreFreRide = 0;
        JumppadCreated = 0;
        Tutorial = false;
        if (CurrentTutorial != null)
        {
            CurrentTutorial.SetActive(false);
        }
        TutorialGoal = 0;
        TuttorialCapchured = 0;
        Initialized = false;
        TableCreated = false;
        ScoreTextFreeRide.text = "0";
        Timer = 0;
        EnableTimer = false;
        BonusesMissed = 0;
        BonusTutorial = false;
        Prefabs.Clear();
        if (Table != null)
        {
            Destroy(Table);
        }
        Speed = 0;
        PreLoadTable.SetActive(false);
        AnimalsLeftTable.transform.localScale = Vector3.zero;
        AnimalsLeftTable.SetActive(false);
        for (int i = ItemsPool.Count - 1; i >= 0; i--)
        {
            Destroy(ItemsPool[i].gameObject);
        }
        for (int i = Items.Count - 1; i >= 0; i--)
        {
            Destroy(Items[i].gameObject);
        }
        ItemsPool.Clear();
        Items.Clear();
        DistanceArcade.text = "0";
    }

    /// <summary>
    /// TableCreated keeps this to one table per run until Release. The grow-in time follows the
    /// same MaxSpeed / Speed rule, capped at 2 seconds, as item spawns.
    /// </summary>
    public void LastBestScoreTable()
    {
        if (!TableCreated)
        {
            TableCreated = true;
            Table = Instantiate(ScoreBoard);
            Table.GetComponent<scoreBoard>().Init();
            float time = ((MaxSpeed / GetCurrentSpeed()) + Time.deltaTime);
            if (time > 2)
            {
                time = 2;
            }
            Table.transform.DOScale(Vector3.one, time).SetEase(Ease.OutCubic);
        }
    }

    /// <summary>
    /// Free-ride frame logic: shows the score, runs the countdown, ends the run when time is up,
    /// shows the best-distance table and raises difficulty at fixed distances.
    /// </summary>
    void ControlsForFreeRide()
    {
        ScoreTextFreeRide.text = ((int)AllScoreFreRide).ToString();


        if (EnableTimer)
        {
            Timer += Time.deltaTime;
            LevelTimer -= Time.deltaTime;
        }
        TimerUi.text = ((int)LevelTimer).ToString();
        // Fill grows as time is used: with 60 seconds allowed and 45 left it is 15 / 60 = 0.25.
        LeveltimerImg.fillAmount = (TimeForFreeride - LevelTimer) / TimeForFreeride;
        if (LevelTimer < 0)
        {
            LevelTimer = 0;
            // EnableTimer is cleared inside this branch, so the end sequence (no more spawns, win,
            // speed to 0, level complete after 3 s) runs once even though LevelTimer stays at 0.
            // The final true argument makes the delay ignore Time.timeScale.
            if (EnableTimer)
            {
                EnableGenerating = false;
                EnableTimer = false;
                PlayerCntr.Instance.Winner();
                DecraiceSpeed(GetCurrentSpeed());
                DOVirtual.DelayedCall(3, delegate ()
                {
                    PlaygroundController.Instance.LevelCompleate();
                }
                , true);
            }
        }
        // Shows the table as the best distance comes into view: it compares the spawn depth plus 7
        // ahead of the covered distance, e.g. best 500 and covered 434 gives 434 + 60 + 7 = 501.
        // Bests of 50 or less show no table.
        if (AllDistOnTrack + deepEnd + 7f > PlaygroundController.Instance.BestDist && PlaygroundController.Instance.BestDist > 50)
            LastBestScoreTable();

        if (!Tutorial)
        {
            // Difficulty steps at 2000, 3500, 5000 and 7000 units raise MaxSpeed and shorten spawn
            // spacing; each step only applies while the distance is inside its 10-unit window.
            if (AllDistOnTrack > 2000f && AllDistOnTrack < 2010)
            {
                if (!Change)
                {
                    MaxSpeed = 15;
                    dist_gen_min = 13;
                    dist_gen_max = 20;
                    Change = true;
                }
            }
            if (AllDistOnTrack > 3500 && AllDistOnTrack < 3510)
            {
                if (!Change)
                {
                    MaxSpeed = 16;
                    dist_gen_min = 10;
                    dist_gen_max = 18;
                    Change = true;
                }
            }
            if (AllDistOnTrack > 5000 && AllDistOnTrack < 5010)
            {
                if (!Change)
                {
                    MaxSpeed = 17;
                    dist_gen_min = 9;
                    dist_gen_max = 15;
                    Change = true;
                }
            }
            if (AllDistOnTrack > 7000 && AllDistOnTrack < 7010)
            {
                if (!Change)
                {
                    MaxSpeed = 18;
                    dist_gen_min = 8;
                    dist_gen_max = 10;
                    Change = true;
                }
            }
            if (AllDistOnTrack > 2010 || AllDistOnTrack > 3510 || AllDistOnTrack > 5010 || AllDistOnTrack > 7010)
            {
                if (Change)
                {
                    Change = false;
                }
            }
        }
    }
    /// <summary>
    /// Arcade frame logic, run only after Initialized and until the level is passed: shows the
    /// distance left to the goal and, once it reaches 0, stops spawning and waits for every item
    /// still on the track to be recycled before the win.
    /// </summary>
    void ControlsForArcade()
    {
        if (Initialized && !PlayerCntr.Instance.levelPassed)
        {
            float DistanceLeft = GoalDistance - AllDistOnTrack;
            if (DistanceLeft <= 0)
            {
                PlaygroundController.Instance.HidePause(true, 0.2f);
                DistanceLeft = 0;
                EnableGenerating = false;
                if (Items.Count == 0)
                {
                    PlayerCntr.Instance.Winner();
                    DOVirtual.DelayedCall(3, delegate ()
                    {
                        print("Level Compleate from Arcale Controls Distance:" + DistanceLeft);
                        PlaygroundController.Instance.LevelCompleate();
                    }
                    , true);
                }
            }

            DistanceArcade.text = ((int)DistanceLeft).ToString();
        }
    }

    /// <summary>
    /// Per-frame driver for the whole track. The order matters: distance first, then a spawn check,
    /// acceleration, tutorial hints, moving and recycling items, and finally the mode's win and
    /// timer logic.
    /// </summary>
    public void Process()
    {
        curdist += Speed * Time.deltaTime;


        // Run distance, bonus spacing and free-ride score only grow while PauseShow is true, while
        // curdist above always grows, so spawning goes on either way.
        if (PlaygroundController.Instance.PauseShow)
        {
            curBonusDist += Speed * Time.deltaTime;
            AllDistOnTrack += Speed * Time.deltaTime;
            AllScoreFreRide += Speed * Time.deltaTime;
        }
        if (curdist > dist_gen)
        {
            GenerateItemsOnTrack();
        }
        if (Speed < MaxSpeed)
        {
            IncraiseSpeed();
        }
        if (Tutorial && EnableClosestHint)
        {
            ClosestTutorObstcl();
            ShowNextHint();
        }
        if (Items.Count > 0)
        {
            // Iterates backward because BackToPool removes the item from Items, which would skip
            // the next entry in a forward loop.
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                if (Items[i].CheckPozitionZ())
                {
                    BackToPool(Items[i]);
                }
                else
                {
                    if (Items.Count > 0)
                    {
                        Items[i].Process();
                    }
                }
            }
        }
        if (PlaygroundController.Instance.Arcade)
        {
            ControlsForArcade();
        }
        else
        {
            ControlsForFreeRide();
        }
    }
}
