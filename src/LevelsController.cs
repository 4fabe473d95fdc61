/*
 * Drives a level-select screen where level panels slide horizontally past a rotating planet, one
 * panel centered at a time. Init loads saved per-level state from PlayerPrefs as LitJson text,
 * places panels left (x = -16), centered or right (x = 16) around the last unlocked-and-open
 * level, and sets the arrow buttons. Right and Left move the centered index and start DOTween
 * slides whose duration shrinks while earlier slides are still running. SaveToLevel updates one
 * level's state in memory and enables the next level. Release writes the state back and resets the
 * panels to level 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;

public class LevelsController : BaseController
{
    /// <summary>
    /// Set in Awake, so it is only valid once this component has awoken.
    /// </summary>
    public static LevelsController Instance;

    public List<GameObject> Levels = new List<GameObject>();
    /// <summary>
    /// Filled only by initLevels, so Process does nothing until Init has run.
    /// </summary>
    private List<LevelSettings> LevelsScr = new List<LevelSettings>();
    private List<LevelPref> Settings = new List<LevelPref>();

    public int Currentlevel;
    public int LastLevelPlayed;
    public bool NeedMove;

    private float Defaulttime;
    public float MovingSpeed;
    public float MovingSpeedLimit;
    public int Clicked;

    public GameObject LeftBtn;
    public GameObject RightBtn;
    public GameObject MenuBtn;

    public GameObject Planet;

    /// <summary>
    /// Xmax and Rmax map an x offset linearly to degrees in GetRotationForLevel.
    /// </summary>
    private float Xmax = 56f;
    private float Rmax = 90f;

    public GameObject PinvinBonus;
    public GameObject MorgBonus;
    public GameObject BearBonus;

    public AudioSource LevelSource;
    public AudioClip LevelSound;

    void Awake()
    {
        Instance = this;
    }

    public override void Init()
    {
        Defaulttime = 3f;
        Currentlevel = 0;
        MovingSpeedLimit = 0.25f;

        LeftBtn.GetComponent<ButtonController>().Init();
        RightBtn.GetComponent<ButtonController>().Init();
        MenuBtn.GetComponent<ButtonController>().Init();

        // Any non-zero stored value sets the flag; it makes the screen advance one level
        // automatically after Init.
        NeedMove = PlayerPrefs.GetInt("NeedMove", 0) != 0;
        initLevels();
        // LastLevelPlayed ends on the highest index that is enabled and not closed; if none
        // qualify, it keeps whatever value it already had.
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].GetComponent<LevelSettings>().Settings.Enable == 1 && Levels[i].GetComponent<LevelSettings>().Settings.Closed == 0)
            {
                LastLevelPlayed = i;
            }
        }
        for (int i = 0; i < LastLevelPlayed; i++)
        {
            Levels[i].transform.position = new Vector3(-16f, 0, 0);
        }
        Levels[LastLevelPlayed].transform.DOKill();
        Levels[LastLevelPlayed].transform.position = Vector3.zero;
        Currentlevel = LastLevelPlayed;
        Levels[LastLevelPlayed].transform.rotation = Quaternion.Euler(Vector3.zero);

        for (int i = LastLevelPlayed + 1; i < Levels.Count; i++)
        {
            Levels[i].transform.position = new Vector3(16f, 0, 0);
        }

        LeftBtn.SetActive(true);
        RightBtn.SetActive(true);

        // With a single level both checks match, and the second wins, leaving Left shown and Right
        // hidden.
        if (Currentlevel == 0)
        {
            LeftBtn.SetActive(false);
            RightBtn.SetActive(true);
        }
        if (Currentlevel == Levels.Count - 1)
        {
            LeftBtn.SetActive(true);
            RightBtn.SetActive(false);
        }

        if (NeedMove)
        {
            BlockButtons(true);
            // Buttons stay blocked for the 0.7 s delay, then the flag is cleared in memory and in
            // PlayerPrefs so the move happens once.
            DOVirtual.DelayedCall(0.7f, () =>
            {
                Right();
                BlockButtons(false);
                NeedMove = false;
                PlayerPrefs.SetInt("NeedMove", 0);
            });
        }

        AudioController.PlayMusic(LevelSource, LevelSound, true);
    }

    void initLevels()
    {
        // The default "0" marks that nothing has been saved; the panels then keep the LevelPref
        // values they already hold.
        string setting = PlayerPrefs.GetString("Settings", "0");
        if (setting != "0") LoadLevels(); else print("Load Levels Fail! No Saved data Detected!");
        LevelsScr.Clear();
        for (int i = 0; i < Levels.Count; i++)
        {
            LevelsScr.Add(Levels[i].GetComponent<LevelSettings>());
            Levels[i].GetComponent<LevelSettings>().Init();
        }
        // An enabled, open level hides its lock, a disabled level is closed, and an enabled but
        // still closed level shows its lock until PassToCenter opens it.
        for (int i = 0; i < LevelsScr.Count; i++)
        {
            if (LevelsScr[i].Settings.Enable == 1 && LevelsScr[i].Settings.Closed == 0)
            {
                LevelsScr[i].CanvaLock.SetActive(false);
                LevelsScr[i].CanvaLock.GetComponent<Animator>().SetTrigger("Stable");
            }
            if (LevelsScr[i].Settings.Enable == 0)
            {
                LevelsScr[i].CloseLevel();
            }
            if (LevelsScr[i].Settings.Enable == 1 && LevelsScr[i].Settings.Closed == 1)
            {
                LevelsScr[i].CanvaLock.SetActive(true);
                LevelsScr[i].CanvaLock.GetComponent<Animator>().SetTrigger("Stable");
            }
            LevelsScr[i].FilTheStars();
        }
    }

    public void SaveLevels()
    {
        // LevelPref is a struct, so the list holds copies taken at save time, serialized in Levels
        // order.
        Settings.Clear();
        for (int i = 0; i < Levels.Count; i++)
        {
            Settings.Add(Levels[i].GetComponent<LevelSettings>().Settings);
        }
        string jsonString = JsonMapper.ToJson(Settings);
        PlayerPrefs.SetString("Settings", jsonString);
    }
    /// <summary>
    /// Matches by LevelName and replaces that level's state, then enables the following level.
    /// Nothing is written to PlayerPrefs here; that happens in SaveLevels, called from Release.
    /// </summary>
    public void SaveToLevel(LevelPref CurrLevel)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].GetComponent<LevelSettings>().Settings.LevelName.Equals(CurrLevel.LevelName))
            {
                Levels[i].GetComponent<LevelSettings>().Settings = CurrLevel;
                if (i + 1 < Levels.Count)
                {
                    Levels[i + 1].GetComponent<LevelSettings>().Settings.Enable = 1;
                }
            }
        }
    }
    public void LoadLevels()
    {
        // Entries are assigned by index, so the saved list needs at least Levels.Count entries in
        // the same order.
        Settings = JsonMapper.ToObject<List<LevelPref>>(PlayerPrefs.GetString("Settings"));
        for (int i = 0; i < Levels.Count; i++)
        {
            Levels[i].GetComponent<LevelSettings>().Settings = Settings[i];
        }
    }

    /// <summary>
    /// Example: Xcurrent 28 gives 28 / 56 × 90 = 45 degrees; the result is not clamped.
    /// </summary>
    public float GetRotationForLevel(float Xcurrent)
    {
        return (Xcurrent / Xmax) * Rmax;
    }

    /// <summary>
    /// Weight gets 10 for more than one life left and 10 for each capture-ratio threshold passed,
    /// for at most 90. Example: lives 2, 45 captured of 100 created passes 0.2, 0.3 and 0.4, so
    /// Weight is 40, which is not above 40, so 2 stars. Weight 0 still returns 1.
    /// </summary>
    public int CountStarsForLevel()
    {
        float Weight = 0;
        float Compare = TrackCntr.Instance.BonusesCapchured;
        float All = TrackCntr.Instance.BonusesCreated;

        if (PlaygroundController.Instance.LifesLeft > 1)
        {
            Weight += 10f;
        }
        if (Compare > All * 0.2f) { Weight += 10f; }
        if (Compare > All * 0.4f) { Weight += 10f; }
        if (Compare > All * 0.3f) { Weight += 10f; }
        if (Compare > All * 0.5f) { Weight += 10f; }
        if (Compare > All * 0.6f) { Weight += 10f; }
        if (Compare > All * 0.7f) { Weight += 10f; }
        if (Compare > All * 0.8f) { Weight += 10f; }
        if (Compare > All * 0.9f) { Weight += 10f; }

        if (Weight > 80) return 5;
        if (Weight > 60) return 4;
        if (Weight > 40) return 3;
        if (Weight > 20) return 2;
        if (Weight > 0) return 1;
        print("LEVEL WEIGHT = " + Weight);
        return 1;
    }

    /// <summary>
    /// Incrementing Clicked before DOKill matters: killing the outgoing panel's running slide fires
    /// its OnKill and decrements Clicked, and the resulting count then sets MovingSpeed.
    /// </summary>
    public void Right()
    {
        if (Currentlevel < Levels.Count - 1)
        {
            Clicked++;
            Levels[Currentlevel].transform.DOKill();
            PassLeft(Levels[Currentlevel]);
            Currentlevel++;
            PassToCenter(Levels[Currentlevel]);
            if (Currentlevel == 1)
            {
                LeftBtn.SetActive(true);
            }
            if (Currentlevel == Levels.Count - 1)
            {
                RightBtn.SetActive(false);
            }
        }
    }
    public void Left()
    {
        if (Currentlevel > 0)
        {
            Clicked++;
            // Leaving the last level makes a next level available again.
            if (Currentlevel == Levels.Count - 1)
            {
                RightBtn.SetActive(true);
            }
            Levels[Currentlevel].transform.DOKill();
            PassRight(Levels[Currentlevel]);
            Currentlevel--;
            PassToCenter(Levels[Currentlevel]);
            if (Currentlevel == 0)
            {
                LeftBtn.SetActive(false);
            }
        }
    }

    void PassLeft(GameObject obj)
    {
        // Duration is 3 s minus 0.1 s per running slide, floored at 0.25 s. Example: Clicked 5
        // gives 2.5 s; Clicked 28 gives 0.2, raised to 0.25.
        MovingSpeed = Defaulttime - (Clicked * 0.1f);
        if (MovingSpeed < MovingSpeedLimit) MovingSpeed = MovingSpeedLimit;
        // The planet tween is killed first so rapid clicks restart the 30-degree turn from the
        // current angle.
        Planet.transform.DOKill();
        Planet.transform.DORotate(Planet.transform.eulerAngles + Vector3.forward * 30f, MovingSpeed, RotateMode.FastBeyond360);
        // Clicked goes up once per move and down when the outgoing panel arrives or its slide is
        // stopped, so it counts slides still running.
        obj.transform.DOMove(new Vector3(-16f, 0, 0), MovingSpeed).OnKill(() =>
        {
            Clicked--;
            if (Clicked < 0) Clicked = 0;
        });
    }
    void PassRight(GameObject obj)
    {
        MovingSpeed = Defaulttime - (Clicked * 0.1f);
        if (MovingSpeed < MovingSpeedLimit) MovingSpeed = MovingSpeedLimit;
        Planet.transform.DOKill();
        // Turns the planet the opposite way to PassLeft, so one Right and one Left cancel out.
        Planet.transform.DORotate(Planet.transform.eulerAngles - Vector3.forward * 30f, MovingSpeed, RotateMode.FastBeyond360);
        obj.transform.DOMove(new Vector3(16f, 0, 0), MovingSpeed).OnKill(() =>
        {
            Clicked--;
            if (Clicked < 0) Clicked = 0;
        });
    }

    void PassToCenter(GameObject obj)
    {
        // A struct copy taken now, so both callbacks test the state at the start of the move.
        LevelPref ObjSet = obj.GetComponent<LevelSettings>().Settings;
        MovingSpeed = Defaulttime - (Clicked * 0.1f);
        if (MovingSpeed < MovingSpeedLimit) MovingSpeed = MovingSpeedLimit;
        obj.transform.DOMove(new Vector3(0, 0, 0), MovingSpeed).OnStart(() =>
        {
            // An enabled but closed level blocks the arrows during its slide in, and its lock is
            // opened on arrival.
            if (ObjSet.Enable == 1 && ObjSet.Closed == 1) BlockButtons(true);
        }).OnComplete(() =>
        {
            if (ObjSet.Enable == 1 && ObjSet.Closed == 1)
            {
                obj.GetComponent<LevelSettings>().OpenLevel();
                print("OPENLEVEL");
            }
        });
    }

    public void BlockButtons(bool param)
    {
        // Only the colliders are switched, so the buttons stay visible but ignore clicks.
        LeftBtn.GetComponent<BoxCollider2D>().enabled = !param;
        RightBtn.GetComponent<BoxCollider2D>().enabled = !param;
    }

    public override void Release()
    {
        // Saves before resetting, so the stored state matches the levels' current values.
        SaveLevels();
        Settings.Clear();
        Currentlevel = 0;
        Levels[0].transform.DOKill();
        Levels[0].transform.position = Vector3.zero;
        Levels[0].transform.rotation = Quaternion.Euler(Vector3.zero);

        // Every other panel has its tweens stopped and is parked at the right.
        for (int i = 1; i < Levels.Count; i++)
        {
            Levels[i].transform.DOKill();
            Levels[i].transform.position = new Vector3(16f, 0, 0);
        }
    }

    public override void Process()
    {
        for (int i = 0; i < LevelsScr.Count; i++)
        {
            LevelsScr[i].Process();
        }
    }

    /// <summary>
    /// Enable and Closed are used as 0/1 flags; the remaining fields are carried through saving and
    /// loading but not read here.
    /// </summary>
    [System.Serializable]
    public struct LevelPref
    {
        public string LevelName;
        public double Enable;
        public double Closed;
        public double Stars;

        public double Speed;
        public double DistMin;
        public double DistMax;
        public double GoalDist;
        public double BonusCount;
    }
}
