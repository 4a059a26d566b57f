/*
 * Boots the game, then runs a per-frame state machine driven by the static SCR. Start sets up the
 * camera scale, background and camera at once, and the Load coroutine creates the other subsystems
 * while filling the loading bar, ending in Begin. Update then sends each frame to the subsystems
 * that the current SCR needs. DoChangeHalf and DoChangeScene move between states through timed
 * fades counted in frames, sharing NextSCR and CurrentTimeChange. Game and sleepy timers run
 * through InvokeRepeating, and game data is saved on quit or pause in play states.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts;
using System;

public class Main : MonoBehaviour
{
    // Use this for animation
    public AnimationCurve ChangeSceneCurve;

    // A link to logic unit

    CameraScripts _Camera;

    public BackGround _BackGround;

    public Button _Button;

    public GetInput _Input;

    public GameManage _GameManage;

    public ChangeScene _ChangeScene;

    public Tutorial _Tutorial;

    public Music _Music;

    /// <summary>
    /// Counts the once-per-second calls to UpdateSleepySound; when it reaches 10, a sleepy voice
    /// line plays and it goes back to 0.
    /// </summary>
    public int TimeSleepy;

    //Face Script
    public FaceScript _Face;

    public enum State
    {
        None,
        Menu,
        Game,
        ChangeScene,
        Choose,
        ChangeHalf,
        ChooseYesNo,
        Win,
        Lose,
        Pause,
        Tutorial,
        Information,
        Treasure,
        EndTreasure,
        FaceBG,
        Warning
    };

    /// <summary>
    /// Until Begin's half change ends, this holds None (the enum default), so Update does nothing
    /// while loading.
    /// </summary>
    public static State SCR;

    /// <summary>
    /// The state that a running transition will switch to once its countdown ends.
    /// </summary>
    private State NextSCR;

    /// <summary>
    /// The state in effect when DoChangeHalf was called; it is handed to ChangeScene so the half
    /// change knows where it came from.
    /// </summary>
    public static State LastSCR;

    //Time change Scene
    public static int TimeChangeScene = 50;

    /// <summary>
    /// Frame countdown shared by both transition kinds; only one runs at a time because SCR holds a
    /// single state.
    /// </summary>
    int CurrentTimeChange;

    /// <summary>
    /// Length of the current half change, used as the denominator that turns the countdown into a
    /// 0..1 value.
    /// </summary>
    int TimeHalfChange;

    //Device system
    public enum DeviceSystem
    {
        IOS, Android, None
    }
    public static DeviceSystem Device = DeviceSystem.Android;

    private void LoadBanner()
    { //load quang cao
        // Registers publisher keys for both platforms and starts caching ads; Device is then set
        // to Android whatever the platform.
        AdBuddizBinding.SetAndroidPublisherKey("YOUR_ANDROID_PUBLISHER_KEY");
        AdBuddizBinding.SetIOSPublisherKey("TEST_PUBLISHER_KEY_IOS");
        AdBuddizBinding.CacheAds();

        Device = DeviceSystem.Android;

    }

    //Load scene when start
    void Start()
    {
        // Background and camera are loaded here, before the coroutine, because the coroutine
        // updates the background's loading bar.
        FirstSet();
        LoadBackGround();
        LoadCamera();

        // Started by name, so renaming Load without updating this string breaks startup.
        StartCoroutine("Load");

    }
    IEnumerator Load()
    {
        
        // Each step waits 0.1 s so the bar can redraw; eleven waits give at least about 1.1 s of
        // loading.
        yield return new WaitForSeconds(0.1f);
        LoadMusic();
        _BackGround.SetLoadingBarIn(0.1f);

        yield return new WaitForSeconds(0.1f);
        LoadBanner();
        _BackGround.SetLoadingBarIn(0.2f);

        yield return new WaitForSeconds(0.1f);
        _BackGround.SetLoadingBarIn(0.3f);


        yield return new WaitForSeconds(0.1f);
        LoadEffect();
        _BackGround.SetLoadingBarIn(0.4f);

        yield return new WaitForSeconds(0.1f);
        LoadButton();
        _BackGround.SetLoadingBarIn(0.5f);

        yield return new WaitForSeconds(0.1f);
        // Input has to exist before GameManage, because LoadGameManage passes _Input to it.
        LoadInput();
        _BackGround.SetLoadingBarIn(0.6f);

        yield return new WaitForSeconds(0.1f);
        LoadGameManage();
        _BackGround.SetLoadingBarIn(0.7f);

        yield return new WaitForSeconds(0.1f);
        LoadChangeScene();
        _BackGround.SetLoadingBarIn(0.8f);

        yield return new WaitForSeconds(0.1f);
        LoadTutorial();
        _BackGround.SetLoadingBarIn(0.9f);

        yield return new WaitForSeconds(0.1f);
        LoadFace();
        _BackGround.SetLoadingBarIn(1f);

        yield return new WaitForSeconds(0.1f);
        Begin();

    }

    void Begin()
    {
        // Setting None first means DoChangeHalf records LastSCR as None.
        SCR = State.None;
        _BackGround.SetState(State.Menu);
        _Button.SetState(State.Menu);
        _Camera.SetState(State.Menu);
        _GameManage.SetState(State.Menu);
        // With TimeChangeScene at 50, the opening half change lasts 25 frames.
        DoChangeHalf(State.Menu, TimeChangeScene / 2);
    }
    /// <summary>
    /// Pushes S to all six subsystems without touching SCR; UpdateChangeScene calls it at the
    /// midpoint while SCR is still ChangeScene.
    /// </summary>
    void SetState(State S)
    {
        _BackGround.SetState(S);
        _Button.SetState(S);
        _Camera.SetState(S);
        _GameManage.SetState(S);
        _Tutorial.SetState(S);
        _Input.SetState(S);
    }

    //Update per frame
    void Update()
    {
        switch (SCR)
        {
            case State.Choose:
            case State.ChooseYesNo:
            case State.Win:
            case State.Lose:
            case State.Pause:
            case State.Information:
            case State.Treasure:
                _GameManage.UpdateHelix();
                _Input.Update(SCR);
                break;
            case State.Warning:
                 _GameManage.UpdateHelix();
                _Input.Update(SCR);
                break;
            case State.Game:
                // After this switch to Warning, the rest of this frame's game update still runs;
                // from the next frame on, the Warning branch applies.
                if (Button.WarningBoard.activeSelf)
                {
                    SCR = State.Warning;
                    StopTimeGame();
                }

                _Input.ResetGamePosition();
                _Input.Update(SCR);
                _GameManage.UpdateGame();
                _Button.SetLifeText();
                _Button.SetScoreText();
                _Button.SetUndoButton();
                _GameManage.UpdateHelix();
                break;
            case State.FaceBG:
                // While logged in, the name is fetched and the text is refreshed on every frame.
                if (FB.IsLoggedIn)
                {
                    _Face.GetName();
                    _Button.UpdateFaceText(_Face.fbname.ToUpper(), true);
                }
                else
                {
                    _Button.UpdateFaceText("YOU ARE NOT LOGGED IN", false);
                }

                _Input.Update(SCR);
                break;


            case State.Menu:
                _Input.Update(SCR);
                break;
            case State.ChangeScene:
                _GameManage.UpdateHelix();
                UpdateChangeScene();

                break;
            case State.ChangeHalf:
                UpdateHalfChange();
                break;
            case State.Tutorial:
                _Input.Update(SCR);
                _Tutorial.UpdateTutorial();
                _GameManage.UpdateHelix();
                break;
            case State.EndTreasure:
                _GameManage.UpdateHelix();
                _Button.UpdateTreasure();
                break;

            default:
                break;
        }
    }
    void UpdateSleepySound()
    {
        // Called once per second by InvokeRepeating, so a line plays about every ten seconds.
        TimeSleepy++;
        if (TimeSleepy == 10)
        {
            Music.PlaySleepySound();
            TimeSleepy = 0;
        }
    }

    //Init some things

    void LoadFace()
    {
        _Face = new FaceScript();
        _Face.Load();
    }

    void LoadEffect()
    {
        // The instance is not kept after Load.
        Effect E = new Effect();
        E.Load();
    }
    void LoadGameManage()
    {
        _GameManage = new GameManage();
        _GameManage.Load(_Input);
    }
    void LoadInput()
    {
        _Input = new GetInput();
        _Input.Load();
    }
    void LoadTutorial()
    {
        // Only constructed here; no Load call.
        _Tutorial = new Tutorial();
    }
    void LoadChangeScene()
    {
        _ChangeScene = new ChangeScene();
        _ChangeScene.Load(ChangeSceneCurve);
    }
    void LoadButton()
    {
        _Button = new Button();
        _Button.Load();
    }
    void LoadMusic()
    {
        _Music = new Music();
        _Music.Load();
    }

    void FirstSet()
    {
        // Transitions are counted in frames, so at this target the 50-frame scene change takes
        // about one second.
        Application.targetFrameRate = 50;
        Time.fixedDeltaTime = 0.01f;
        //camera scalling 
        float f = 1024 / (float)Screen.height;
        // The size works out to 7.5·768·height/(1024·width), which keeps the visible width at
        // 11.25 units. For example, 768×1024 gives 7.5 and 1080×1920 gives 10.
        Camera.main.orthographicSize = 7.5f * (768 / (Screen.width * f));
        // The main camera's first child must hold a Camera; it gets the same size so both views
        // cover the same area.
        Camera.main.transform.GetChild(0).GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;

    }
    void LoadBackGround()
    {
        _BackGround = new BackGround();
        _BackGround.Load();
    }
    void LoadCamera()
    {
        _Camera = new CameraScripts();
        _Camera.Load();
    }

    //Change scene 
    public void DoChangeHalf(State S, int TimeChange)
    {
        LastSCR = SCR;
        NextSCR = S;
        SCR = State.ChangeHalf;
        TimeHalfChange = TimeChange;
        CurrentTimeChange = TimeChange;
        // ChangeScene gets both the target and the previous state; GameManage is told the target
        // right away, not when the fade ends.
        _ChangeScene.SetHalfChange(S, LastSCR);
        _GameManage.SetHalfState(NextSCR);
    }
    void UpdateHalfChange()
    {
        if (CurrentTimeChange > 0)
        {
            CurrentTimeChange--;
            // Goes from (T−1)/T down to 0. For T = 25, frames give 24/25 … 0, and one more frame
            // then makes NextSCR current.
            float t = (float)CurrentTimeChange / TimeHalfChange;
            _ChangeScene.UpdateHalfChange(t);
        }
        else SCR = NextSCR;
    }

    public void DoChangeScene(State S)
    {
        NextSCR = S;
        SCR = State.ChangeScene;
        CurrentTimeChange = TimeChangeScene;
        // Only Game, Menu and Tutorial get a label; other targets leave it unset.
        string str = string.Empty;
        switch (NextSCR)
        {
            case State.Game:
                if (_GameManage.IsContinueGame)
                {
                    str = "CONTINUE";
                }
                else str = "LEVEL " + (GameManage.CurrentMap + 1);
                break;
            case State.Menu:
                str = "MENU";
                break;
            case State.Tutorial:
                str = "TUTORIAL";
                break;
        }

        _ChangeScene.ChangeSceneImage(str, NextSCR);
        // Starts the black overlay value at 1 before the first countdown frame.
        _ChangeScene.UpdateBlack(1f);
    }
    void UpdateChangeScene()
    {
        if (CurrentTimeChange > TimeChangeScene / 2)
        {
            CurrentTimeChange--;
            // The first half runs the value down: with 50 frames, counts 49 to 25 give 24/25 down
            // to 0.
            float t = (float)(CurrentTimeChange - TimeChangeScene / 2) / (TimeChangeScene / 2);

            _ChangeScene.UpdateBlack(t);
        }
        else if (CurrentTimeChange == TimeChangeScene / 2)
        {
            // At the midpoint the subsystems take on the new state while the value is at 0; SCR
            // only changes when the countdown ends.
            SetState(NextSCR);
            CurrentTimeChange--;
            float t = (float)(TimeChangeScene / 2 - CurrentTimeChange) / (TimeChangeScene / 2);
            _ChangeScene.UpdateBlack(t);
        }
        else if (CurrentTimeChange > 0)
        {
            CurrentTimeChange--;
            // The second half runs the value back up, from 1/25 at count 24 to 1 at count 0.
            float t = (float)(TimeChangeScene / 2 - CurrentTimeChange) / (TimeChangeScene / 2);
            _ChangeScene.UpdateBlack(t);
            if (CurrentTimeChange == 0)
            {
                // At zero the target state becomes current and the overlay is turned off.
                SCR = NextSCR; _ChangeScene.SetBlack(false);
            }
        }


    }


    //Updatetime
    public void ResetTimeGame()
    {
        GameManage.TimeGame = 0;
        GameManage.NumberOfMove = 0;
    }
    public void StopTimeGame()
    {
        // Cancels every Invoke on this behaviour, so UpdateTime and UpdateSleepySound both stop.
        CancelInvoke();
    }
    public void StartSleepyTime()
    {
        ResetTimeGame();
        StopTimeGame();
        // Unlike StartTimeGame, only the sleepy counter runs; game time and move count stay at
        // zero.
        InvokeRepeating("UpdateSleepySound", 1, 1);
    }
    public void StartTimeGame()
    {
        // Cancelling first stops repeats from piling up when this is called more than once; both
        // timers first fire after 1 s, then every second.
        StopTimeGame();
        InvokeRepeating("UpdateTime", 1, 1);
        InvokeRepeating("UpdateSleepySound", 1, 1);
    }
    void UpdateTime()
    {
        GameManage.TimeGame++;

    }

    //Game close
    void OnApplicationQuit()
    {
        // Saves only while in Game, Win or Treasure.
        if (SCR == State.Game || SCR == State.Win || SCR == State.Treasure)
        {
            _GameManage.SaveAllData();
        }
    }
    void OnApplicationPause()
    {
        if (SCR == State.Game || SCR == State.Win || SCR == State.Treasure)
        {
            _GameManage.SaveAllData();
        }
    }

    //Share
    public void Share()
    {
  
        // Passes the score and the one-based level number to the screenshot coroutine.
        StartCoroutine(_Face.TakeScreenshot(GameManage.Score,GameManage.CurrentMap+1));
    }

}
