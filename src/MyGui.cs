/*
 * Runs the game's whole screen flow and HUD with Unity's immediate-mode GUI, switching on the
 * static status field. OnGUI draws the screen for the current status each time it is called, and
 * buttons only change status, so the new screen appears on the next call. The flow goes Start to
 * VehicleChoice, then into Playing through InitPlayingVars. There Update counts down
 * Global.TotalTime until DrawPlaying switches to MenuWin and pays out cash. Cash and owned car
 * level sit in Global and are written to PlayerPrefs. Pause and win menus reload scene 0, and
 * status, being static, tells the reloaded instance which screen to start on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(MusicPlayer))]
[RequireComponent(typeof(AudioSource))]
public class MyGui : MonoBehaviour {

    private MyCarController myCarController;
    private MySoundPlayer mySoundPlayer;

    public  AudioSource buySound;

    /// <summary>
    /// Static, so it survives Application.LoadLevel; InitElements reads it to decide whether the
    /// reloaded scene starts driving at once or shows the menus.
    /// </summary>
    public static Status status;
    /// <summary>
    /// Pool that ChooseNextPassenger picks from; Global.CurPassengerIndex stores a position in this
    /// list, not in the filtered subset.
    /// </summary>
    public List<GameObject> Passengers;

    public ChooseCamera chooseCameraScript;
    public CarCamera carCameraScript;
    public CameraController cameraControllerScript;

    public Transform innerCamera;
    public Transform mainCamera;

    /// <summary>
    /// Scale of level buttons relative to the default button, plus the grid shape InitLevelButtons
    /// lays them out in; LevelChooseColumns must be positive because it is used as an integer
    /// divisor.
    /// </summary>
    public float LevelButtonSizeCoeff = 1.0f;
    public int LevelChooseColumns = 3;
    public int LevelChooseRows = 1;

    private float defaultButtonSizeX;
    private float defaultButtonSizeY;

    private float bannerSizeX;
    private float bannerSizeY;
    
    private float logoSizeX;
    private float logoSizeY;

    private float ControlButtonSizeX;
    private float ControlButtonSizeY;

    private float levelButtonSizeX;
    private float levelButtonSizeY;

    public Texture2D MainMenuBackground;
    public Texture2D MainMenuTitle;
    public Texture2D[] Levels;
    public Texture2D LockedButton;
    public Texture2D CloseButton;
    public Texture2D Banner;
    public Texture2D MusicButtonOn;
    public Texture2D SoundButtonOn;
    public Texture2D MusicButtonOff;
    public Texture2D SoundButtonOff;
    public Texture2D BackButton;
    public Texture2D OptionsButton;
    public Texture2D PlayButtonRu;
    public Texture2D PlayButtonEn;
    public Texture2D BuyButtonRu;
    public Texture2D BuyButtonEn;
    public Texture2D NextButtonRu;
    public Texture2D NextButtonEn;

    private Texture2D PlayButton;
    private Texture2D BuyButton;
    private Texture2D NextButton;

    private Rect centerButton;
    private Rect centerLeftButton;
    private Rect centerRightButton;
    private Rect leftTopButton;
    private Rect leftTopLabel;
    private Rect rightTopButton;
    private Rect[] levelsRects;
    private Rect playRect;
    
    public Texture2D logo;

    public Texture2D pauseButton;
    public Texture2D menuButton;
    public Texture2D replayButton;
    public Texture2D resumeButton;

    private Rect bannerRect;
    private Rect logoRect;
    private Rect fullScreen;
    private Rect titleScreen;
    
    private Rect paramsRect;
    private Rect costRect;
    
    private Rect center0Button;
    private Rect center0LeftButton;
    private Rect center0RightButton;

    private Rect center1Button;
    private Rect center1LeftButton;
    private Rect center1RightButton;

    public GUISkin guiSkin;

    public string gameOverRu;
    public string gameOverEn;
    private string gameOver;

    public string youWinRu;
    public string youWinEn;
    private string youWin;

    public string scoreRu;
    public string scoreEn;
    private string score;

    // status vars

    public List<Vehicle> vehicles;
    Color contentColor;
    Color speedColor;
    Color gameOverColor;
    Color grayContentColor;
    float scoreTime;
    Rect scoresRect;
    Rect gameOverRect;

    //Menu vars

    public Texture2D changeViewTexture;
    Rect changeViewRect;

    public Texture2D ThrottleTexture;
    Rect throttleRect;

    public Texture2D SpeedoTexture;
    Rect speedoRect;

    public string veloFormatRu;
    public string veloFormatEn;
    /// <summary>
    /// Passed to string.Format with the speed in km/h as argument {0}; InitGUI replaces it with the
    /// localized format.
    /// </summary>
    string veloFormat = "{0}";
    Rect veloRect;
    Rect totalTimeRect;
    Rect pgrsCntRect;

    public Texture2D armFwdTexture;
    public Texture2D armRearTexture;
    Rect armRect;

    public Texture2D BreakTexture;
    Rect breakRect;

    ArrowDirection arrowDirection;

    /// <summary>
    /// Static, so the banner setting carries over scene reloads; InitGUI and OnGUI both read it.
    /// </summary>
    public static bool isBanner = true;

    /// <summary>
    /// Awake runs again on every scene load, so each round starts with no delivered passengers and
    /// 150 seconds on the clock.
    /// </summary>
    void Awake()
    {
        Global.PassengersCounter = 0;
        Global.TotalTime = 150;
    }

    void Start()
    {
        // Pause and win set timeScale to 0 before reloading the scene, and timeScale is global, so
        // it must be restored here or the reloaded round stays frozen.
        Time.timeScale = 1;

        InitProgress();
        InitElements();
    }

    /// <summary>
    /// On first launch seeds 90 cash and car level 0, then mirrors both saved values into Global,
    /// where the menus read and change them.
    /// </summary>
    void InitProgress()
    {
        // init cash playerpref

        if (!PlayerPrefs.HasKey("Cash"))
        {
            PlayerPrefs.SetInt("Cash", 90);
            PlayerPrefs.Save();
        }
        if (!PlayerPrefs.HasKey("CarLevel"))
        {
            PlayerPrefs.SetInt("CarLevel", 0);
            PlayerPrefs.Save();
        }
        Global.Cash = PlayerPrefs.GetInt("Cash");
        Global.CarLevel = PlayerPrefs.GetInt("CarLevel");
    }

    void InitElements()
    {
        arrowDirection = GetComponentInChildren<ArrowDirection>();

        // vehicles keeps the same order as cameraControllerScript.cars, so Global.BusIndex indexes
        // both lists consistently.
        foreach (var car in cameraControllerScript.cars)
        {
            vehicles.Add(car.GetComponent<Vehicle>());
        }

        mySoundPlayer = GetComponent<MySoundPlayer>();

        // Status is Playing here only after a replay reload, so driving setup runs immediately.
        // Otherwise the far menu camera is shown and the direction arrow hidden.
        if (status == Status.Playing)
        {
            InitPlayingVars();
        }
        else
        {
            chooseCameraScript.isFar = true;
            chooseCameraScript.enabled = true;
            carCameraScript.enabled = false;

            arrowDirection.SetActive(false);
        }

        InitGUI();
        
    }

    /// <summary>
    /// Sizes everything from the shorter screen side. For example, at 1280x720 the base is 720, so
    /// a button is 90, a control button 180, the HUD unit width 135 and the banner 720*50/320 =
    /// 112.5 high.
    /// </summary>
    void InitGUI()
    {
        contentColor    = GUI.contentColor;
        speedColor      = new Color(0.3f, 0.3f, 0.3f, 1.0f);
        gameOverColor   = new Color(1.0f, 1.0f, 0.8f, 1.0f);
        grayContentColor = new Color(0.5f, 0.5f, 0.5f, 0.7f);

        float defaultButtonSize = Mathf.Min(Screen.width, Screen.height);

        defaultButtonSizeX = defaultButtonSize / 8.0f;
        defaultButtonSizeY = defaultButtonSize / 8.0f;
        ControlButtonSizeX = defaultButtonSizeX * 2.0f;
        ControlButtonSizeY = defaultButtonSizeY * 2.0f;

        float width = defaultButtonSizeX * 1.5f;
        float height = defaultButtonSizeY * 1.5f;

        bannerSizeX = Screen.width;
        bannerSizeY = defaultButtonSize * 50.0f / 320.0f;

        // Banner strip along the bottom edge, full screen width.
        bannerRect = new Rect(0, Screen.height - bannerSizeY, bannerSizeX, bannerSizeY);

        fullScreen = new Rect(0, 0, Screen.width, Screen.height);
        titleScreen = new Rect(defaultButtonSizeX / 2, 0, Screen.width - defaultButtonSizeX / 2, Screen.height - defaultButtonSizeY * 2);


        // Two rows of three buttons straddle the vertical center: row 0 sits 0.75 button heights
        // above it (y = 360 - 67.5 = 292.5 at 720 high) and row 1 the same distance below; side
        // buttons are offset by 1.25 and 0.75 button widths respectively.
        center0Button = new Rect(
            Screen.width / 2 - defaultButtonSizeX / 2,
            Screen.height / 2 - defaultButtonSizeY * 0.75f,
            defaultButtonSizeX,
            defaultButtonSizeY);

        center0LeftButton = new Rect(
            center0Button.x - defaultButtonSizeX * 1.25f,
            center0Button.y,
            defaultButtonSizeX,
            defaultButtonSizeY);

        center0RightButton = new Rect(
            center0Button.x + center0Button.width * 1.25f,
            center0Button.y,
            defaultButtonSizeX,
            defaultButtonSizeY);


        center1Button = new Rect(
            Screen.width / 2 - defaultButtonSizeX / 2,
            Screen.height / 2 + defaultButtonSizeY * 0.75f,
            defaultButtonSizeX,
            defaultButtonSizeY);

        center1LeftButton = new Rect(
            center1Button.x - defaultButtonSizeX * 0.75f,
            center1Button.y,
            defaultButtonSizeX,
            defaultButtonSizeY);

        center1RightButton = new Rect(
            center1Button.x + center1Button.width * 0.75f,
            center1Button.y,
            defaultButtonSizeX,
            defaultButtonSizeY);


        leftTopButton = new Rect(
            10,
            10,
            defaultButtonSizeX,
            defaultButtonSizeY);

        leftTopLabel = new Rect(
            10,
            10,
            120,
            40);
        
        rightTopButton = new Rect(
            Screen.width - defaultButtonSizeX - 10,
            10,
            defaultButtonSizeX,
            defaultButtonSizeY);

        float paramsRectWidth;
        float paramsRectHeight;

        // Half the shorter side wide and an eighth of it high: 360 by 90 at 1280x720.
        paramsRectWidth = defaultButtonSize/ 2;
        paramsRectHeight = defaultButtonSize / 8;

        paramsRect = new Rect(
            Screen.width / 2 - paramsRectWidth / 2,
            paramsRectHeight * 0.5f,
            paramsRectWidth,
            paramsRectHeight * 1.5f);

        costRect = new Rect(
            Screen.width / 2 - paramsRectWidth / 2,
            Screen.height - paramsRectHeight * 3.5f,
            paramsRectWidth,
            paramsRectHeight);

        // Without the banner adjustment below, at 720 high this y is 660 - 162 + 112.5 = 610.5;
        // the banner branch subtracts 112.5 back to 498.
        playRect = new Rect(
            Screen.width / 2  - paramsRectWidth / 2,
            Screen.height * 55f / 60 - paramsRectHeight * 1.8f + bannerSizeY,
            paramsRectWidth,
            paramsRectHeight);


        // Throttle and brake are not pushed down by bannerSizeY here, unlike the HUD rects after
        // them, so the banner branch lifts these two a full banner height above their base
        // position.
        throttleRect = new Rect(Screen.width * 0.96f - 1*ControlButtonSizeX, Screen.height / 2f - 0.5f * ControlButtonSizeY, ControlButtonSizeX, ControlButtonSizeY*2);
        breakRect = new Rect(Screen.width * 0.04f, Screen.height / 2f - 0.5f * ControlButtonSizeY, ControlButtonSizeX, ControlButtonSizeY);
        speedoRect = new Rect(width * 0.25f, Screen.height / 2f + 0.25f * height + bannerSizeY, width * 3, height * 1.5f);
        veloRect = new Rect(width * 1.75f, Screen.height * 0.75f - 0.48f * height + bannerSizeY, 150, 30);
        totalTimeRect = new Rect(width * 1.4f, Screen.height * 0.75f - 0.10f * height + bannerSizeY, 80, 30);
        pgrsCntRect = new Rect(width * 0.75f, Screen.height * 0.75f - 0.48f * height + bannerSizeY, 80, 30);
        changeViewRect = new Rect(Screen.width - 1.75f * ControlButtonSizeX, Screen.height / 2f - ControlButtonSizeY * 2.5f + bannerSizeY, ControlButtonSizeX, ControlButtonSizeY);
        armRect = new Rect(Screen.width - 1.75f * ControlButtonSizeX, Screen.height / 2f - ControlButtonSizeY * 1f + bannerSizeY, ControlButtonSizeX, ControlButtonSizeY);

        // For the rects that added bannerSizeY above, this subtraction cancels it, so they stay at
        // their base height when the banner shows and sit one banner lower when it does not.
        if (isBanner)
        {
            playRect.y -= bannerSizeY;
            
            throttleRect.y -= bannerSizeY;
            breakRect.y -= bannerSizeY;

            speedoRect.y -= bannerSizeY;
            veloRect.y -= bannerSizeY;
            totalTimeRect.y -= bannerSizeY;
            pgrsCntRect.y -= bannerSizeY;
            changeViewRect.y -= bannerSizeY;
            armRect.y -= bannerSizeY;
        }

        // Only a Russian system language picks the Ru textures and strings; any other language
        // gets the En set. A '|' in the win text becomes a line break.
        if (Application.systemLanguage.Equals(SystemLanguage.Russian))
        {
            PlayButton = PlayButtonRu;
            BuyButton = BuyButtonRu;
            NextButton = NextButtonRu;
            youWin = youWinRu.Replace('|', '\n');
            veloFormat = veloFormatRu;
        }
        else
        {
            PlayButton = PlayButtonEn;
            BuyButton = BuyButtonEn;
            NextButton = NextButtonEn;
            youWin = youWinEn.Replace('|', '\n');
            veloFormat = veloFormatEn;
        }
        
        int gameOverRectWidth = 400;
        int gameOverRectHeight = 100;

        // Fixed 400x100 pixels regardless of screen size, centered horizontally with its top two
        // rect heights above screen center.
        gameOverRect = new Rect(Screen.width / 2 - gameOverRectWidth / 2, Screen.height / 2 - gameOverRectHeight * 2, gameOverRectWidth, gameOverRectHeight);

    }

    /// <summary>
    /// Lays the level textures out in a centered grid whose cell pitch is a level button plus half
    /// a default button. For example, with coefficient 1, 3 columns and 90 px buttons at 1280 wide,
    /// the pitch is 135, leftX = 640 - 202.5 = 437.5, and the x positions are 437.5, 572.5 and
    /// 707.5.
    /// </summary>
    void InitLevelButtons()
    {
        if (Levels.Length > 0)
        {
            levelsRects = new Rect[Levels.Length];

            levelButtonSizeX = defaultButtonSizeX * LevelButtonSizeCoeff;
            levelButtonSizeY = defaultButtonSizeY * LevelButtonSizeCoeff;
            float leftX = Screen.width / 2 - LevelChooseColumns * (levelButtonSizeX + defaultButtonSizeX / 2) / 2;
            float TopY = Screen.height / 2 - LevelChooseRows * (levelButtonSizeY + defaultButtonSizeY / 2) / 2;

            for (int i = 0; i < Levels.Length; i++)
            {
                // Fills row by row; levels beyond Columns*Rows continue into extra rows below the
                // grid, which the centering does not account for.
                int row = i / LevelChooseColumns;
                int column = i % LevelChooseColumns;

                float x = leftX + (levelButtonSizeX + defaultButtonSizeX / 2) * column;
                float y = TopY + (levelButtonSizeY + defaultButtonSizeY / 2) * row;

                levelsRects[i] = new Rect(x, y, levelButtonSizeX, levelButtonSizeY);
            }
        }
    }

    /// <summary>
    /// Toggles the static music and sound flags; the sound change is also pushed to mySoundPlayer
    /// so the already playing sources are muted or unmuted.
    /// </summary>
    void DrawOptions()
    {
        if (GetMusicButton())
        {
            if (MusicPlayer.Enabled)
            {
                MusicPlayer.Enabled = false;
            }
            else
            {
                MusicPlayer.Enabled = true;
            }
        }
        if (GetSoundButton())
        {
            if (SoundPlayer.Enabled)
            {
                SoundPlayer.Enabled = false;
            }
            else
            {
                SoundPlayer.Enabled = true;
            }
            mySoundPlayer.SoundOnOff(SoundPlayer.Enabled);
        }

        if (GUI.Button(rightTopButton, BackButton))
        {
            MyGui.status = Status.Start;
        }
        

    }

    /// <summary>
    /// Draws the icon matching the current state and returns whether it was clicked this call.
    /// </summary>
    bool GetMusicButton()
    {
        if (MusicPlayer.Enabled)
        {
            return GUI.Button(center1LeftButton, MusicButtonOn);
        }
        else
        {
            return GUI.Button(center1LeftButton, MusicButtonOff);
        }
    }

    bool GetSoundButton()
    {
        if (SoundPlayer.Enabled)
        {
            return GUI.Button(center1RightButton, SoundButtonOn);
        }
        else
        {
            return GUI.Button(center1RightButton, SoundButtonOff);
        }
    }

    /// <summary>
    /// Global.BusIndex selects which vehicle's name, cost and buttons are shown; indices up to
    /// Global.CarLevel are owned.
    /// </summary>
    void DrawVehicleChoice()
    {
        GUI.Label(leftTopLabel, "$ " + Global.Cash.ToString());

        GUI.Label(paramsRect, vehicles[Global.BusIndex].Name.ToString());
        // A locked vehicle shows its cost and a Buy button instead of Next.
        if (Global.BusIndex > Global.CarLevel)
        {
            GUI.Label(costRect, "$ " + vehicles[Global.BusIndex].Cost.ToString());
            
            // Only the vehicle right after the highest owned one can be bought, and only with
            // enough cash. For example, with CarLevel 0 only index 1 is buyable.
            if (Global.Cash >= vehicles[Global.BusIndex].Cost && Global.BusIndex == Global.CarLevel + 1)
            {
                GUI.contentColor = contentColor;
                if (GUI.Button(playRect, BuyButton))
                {
                    // CarLevel is raised first, so it now equals BusIndex; on the next GUI call
                    // the vehicle counts as owned and Next appears.
                    Global.CarLevel++;
                    Global.Cash -= vehicles[Global.BusIndex].Cost;
                    
                    PlayerPrefs.SetInt("CarLevel", Global.CarLevel);
                    PlayerPrefs.SetInt("Cash", Global.Cash);
                    PlayerPrefs.Save();

                    buySound.Play();
                }
            }
            else
            {
                // The grayed Buy button's result is ignored, so it is drawn but does nothing.
                GUI.contentColor = grayContentColor;
                GUI.Button(playRect, BuyButton);
                GUI.contentColor = contentColor;
            }
        }
        else
        {
            if (GUI.Button(playRect, NextButton))
            {
                MyGui.status = Status.Playing;
                InitPlayingVars();
            }
        }

        

        if (GUI.Button(rightTopButton, BackButton))
        {
            MyGui.status = Status.Start;
            // Switches the menu camera back to its far view for the start screen.
            chooseCameraScript.isFar = true;
        }
    }

    /// <summary>
    /// Clicking a level stores its index as the route and starts playing at once.
    /// </summary>
    void DrawLevelChoice()
    {
        for (int i = 0; i < Levels.Length; i++)
        {
            if (GUI.Button(levelsRects[i], Levels[i]))
            {
                MyGui.status = Status.Playing;
                Global.RouteIndex = i;
                InitPlayingVars();
            }
        }

        if (GUI.Button(rightTopButton, BackButton))
        {
            MyGui.status = Status.VehicleChoice;
        }



    }

    /// <summary>
    /// Switches from the menu camera to the chase camera on cars[BusIndex] and hands that car
    /// control and physics.
    /// </summary>
    void InitPlayingVars()
    {
        chooseCameraScript.isFar = false;
        chooseCameraScript.enabled = false;
        carCameraScript.enabled = true;
        
        carCameraScript.target = cameraControllerScript.cars[Global.BusIndex].transform;
        
        
        var car = carCameraScript.target;

        myCarController = car.GetComponent<MyCarController>();
        myCarController.enabled = true;
        // Cars stay kinematic in the menus; physics acts on the chosen car only from here.
        car.rigidbody.isKinematic = false;

        // The car needs a child named DriverSeat; the inner camera is snapped to its exact
        // position and rotation.
        var driverSeat = car.FindChild("DriverSeat");
        innerCamera.parent = driverSeat;

        innerCamera.localPosition = Vector3.zero;
        innerCamera.localRotation = Quaternion.identity;

        arrowDirection.SetActive(true);
        
        
        // The passenger search reads vehicles[BusIndex]'s position; the other cars are hidden
        // afterwards and the sound player is given the car last.
        ChooseNextPassenger();
        HideNonActiveCars();

        mySoundPlayer.vehicle = car;
        mySoundPlayer.InitEngineSound();

    }

    /// <summary>
    /// Deactivates every vehicle except the one at Global.BusIndex.
    /// </summary>
    public void HideNonActiveCars()
    {
        for (int i = 0; i < vehicles.Count; i++)
        {
            if (i == Global.BusIndex)
            {
                continue;
            }
            vehicles[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Picks a random passenger near the active car, activates it and points the direction arrow at
    /// it.
    /// </summary>
    public void ChooseNextPassenger()
    {
        bool isChosen = false;

        Vector3 carPos = vehicles[Global.BusIndex].transform.position;
        // Deferred LINQ query: every Count and ElementAt call below runs the distance filter over
        // Passengers again.
        var passengers = Passengers.Where(p => (p.transform.position - carPos).magnitude < 500);

        int passengersCount = passengers.Count();

        // Widens the radius from 500 to 1000 units only when nothing is in range.
        if (passengersCount == 0)
        {
            passengers = Passengers.Where(p => (p.transform.position - carPos).magnitude < 1000);
            passengersCount = passengers.Count();
        }

        // With no candidate within 1000 units, the current target and arrow stay unchanged.
        if (passengersCount == 0)
        {
            return;
        }

        // chosenP in [0, count) selects index floor(chosenP); skipping the current passenger (an
        // index into Passengers) makes the next one take its slot, so a different passenger is
        // picked when possible.
        float chosenP = Random.value * passengersCount;
        for (int i = 0; i < passengersCount; i++)
        {
            int index = Passengers.IndexOf(passengers.ElementAt(i));
            // Example with 3 candidates where the current one is candidate 1: chosenP 1.7 skips
            // slot 1 and lands on slot 2. If the current one were candidate 2, chosenP 2.4 would
            // reach the end unchosen.
            if (passengersCount > 1 && index == Global.CurPassengerIndex)
            {
                continue;
            }
            if (chosenP < i + 1)
            {
                Global.CurPassengerIndex = index;
                isChosen = true;

                // The chosen passenger is only activated here; no other passenger is deactivated.
                passengers.ElementAt(i).SetActive(true);
                arrowDirection.target = passengers.ElementAt(i).transform;

                break;
            }
        }

        // Retries with a new random value when the draw fell on the skipped last slot.
        if (!isChosen)
        {
            ChooseNextPassenger();
        }
    }

    /// <summary>
    /// Play moves to vehicle choice with the near menu camera, and the top-right button quits the
    /// application.
    /// </summary>
    void DrawStartMenu()
    {
        if (GUI.Button(playRect, PlayButton))
        {
            status = Status.VehicleChoice;
            chooseCameraScript.isFar = false;
        }
        if (GUI.Button(rightTopButton, CloseButton))
        {
            Application.Quit();
        }

        if (GUI.Button(leftTopButton, OptionsButton))
        {
            status = Status.Options;
        }

    }

    bool GetArmButton()
    {
        if (Global.ArmForward)
        {
            return GUI.Button(armRect, armFwdTexture);
        }
        else 
        {
            return GUI.Button(armRect, armRearTexture);
        }
    }

    void DrawPlaying()
    {
        // Once the clock runs out, the status change means later OnGUI calls go to DrawMenuWin, so
        // the reward is paid only once.
        if (Global.TotalTime <= 0)
        {
            status = Status.MenuWin;
            // Pays 10 for the first passenger, 20 for the second and so on, a triangular sum. For
            // example, 4 passengers give 10*5*4/2 = 100. n*(n+1) is always even, so the integer
            // division is exact.
            Global.Cash += 10 * (Global.PassengersCounter + 1) * Global.PassengersCounter / 2;
            PlayerPrefs.SetInt("Cash", Global.Cash);
            PlayerPrefs.Save();
            // Freezes physics and Update's countdown until Resume or a scene reload sets timeScale
            // back to 1.
            Time.timeScale = 0;
        }

        if (GUI.Button(rightTopButton, pauseButton))
        {
            status = Status.MenuPause;
            Time.timeScale = 0;
        }

        // RepeatButton returns true on every GUI call while it is held, so Global.Throttle stays
        // true only while pressed.
        if (GUI.RepeatButton(throttleRect, ThrottleTexture))
        {
            Global.Throttle = true;
        }
        else
        {
            Global.Throttle = false;
        }
        GUI.Label(speedoRect, SpeedoTexture);
        if (myCarController != null)
        {
                GUI.contentColor = speedColor;
                guiSkin.label.fontSize = 25;

                // Rigidbody speed is in m/s; multiplying by 3.6 gives km/h.
                GUI.Label(veloRect, string.Format(veloFormat, myCarController.rigidbody.velocity.magnitude * 3.6f));

                // Uses a DateTime only to format minutes and seconds: 150 seconds becomes 2 and
                // 30, shown as 02:30. The minutes must stay below 60 for this constructor.
                System.DateTime tdt = new System.DateTime(1, 1, 1, 1, (int)Global.TotalTime / 60, ((int)Global.TotalTime) % 60);
                GUI.Label(totalTimeRect, tdt.ToString("mm:ss"));
                GUI.Label(pgrsCntRect, Global.PassengersCounter.ToString());
                GUI.contentColor = contentColor;
                // The skin is shared by all screens, so the HUD's size 25 is set back to 30 for
                // later labels.
                guiSkin.label.fontSize = 30;
        }

        if (GUI.RepeatButton(breakRect, BreakTexture))
        {
            Global.Brake = true;
        }
        else
        {
            Global.Brake = false;
        }
    }

    void DrawLoading()
    {
        if (GUI.Button(rightTopButton, pauseButton))
        {
            status = Status.MenuPause;
            Time.timeScale = 0;
        }
    }

    void DrawMenuPause()
    {
        // The pause button is drawn grayed as a placeholder; its click result is ignored.
        GUI.contentColor = grayContentColor;
        GUI.Button(rightTopButton, pauseButton);
        GUI.contentColor = contentColor;

        if (GetMusicButton())
        {    
            if (MusicPlayer.Enabled)
            {
                MusicPlayer.Enabled = false;
            }
            else
            {
                MusicPlayer.Enabled = true;
            }
        }
        if (GetSoundButton())
        {
            if (SoundPlayer.Enabled)
            {
                SoundPlayer.Enabled = false;
            }
            else
            {
                SoundPlayer.Enabled = true;
            }
            mySoundPlayer.SoundOnOff(SoundPlayer.Enabled);
        }
        if (GUI.Button(center0Button, menuButton))
        {
            status = Status.Start;
            Application.LoadLevel(0);
        }
        // Keeps status Playing across the reload so InitElements starts driving straight away.
        if (GUI.Button(center0LeftButton, replayButton))
        {
            status = Status.Playing;
            
            carCameraScript.target.rigidbody.isKinematic = true;
            Application.LoadLevel(0);
        }
        if (GUI.Button(center0RightButton, resumeButton))
        {
            // Undoes the pause freeze and returns to the HUD without reloading.
            Time.timeScale = 1;
            status = Status.Playing;
        }
    }

    void DrawMenuWin()
    {
        // The grayed pause and resume buttons keep the pause layout but do nothing.
        GUI.contentColor = grayContentColor;
        GUI.Button(rightTopButton, pauseButton);
        GUI.Button(center0RightButton, resumeButton);
        GUI.contentColor = gameOverColor;
        // youWin must contain a {0} placeholder for the passenger count.
        GUI.Label(gameOverRect, string.Format(youWin, Global.PassengersCounter));
        GUI.contentColor = contentColor;

        if (GUI.Button(center0Button, menuButton))
        {
            status = Status.Start;
            Application.LoadLevel(0);
        }
        // Clears the delivered count and keeps status Playing so the reloaded scene starts a new
        // round directly.
        if (GUI.Button(center0LeftButton, replayButton))
        {
            Global.PassengersCounter = 0;
            Global.TotalTime = 30;

            status = Status.Playing;

            Application.LoadLevel(0);
        }

    }

    void Update()
    {
        // The clock runs only while playing and stops once it reaches zero or just below;
        // DrawPlaying then ends the round.
        if (status == Status.Playing)
        {
            if (Global.TotalTime > 0)
            {
                Global.TotalTime -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Unity calls OnGUI several times per frame, once per GUI event, so each Draw method may run
    /// more than once per frame.
    /// </summary>
    void OnGUI() {
        GUI.skin = guiSkin;

        switch (status)
        {
            case Status.Start:
                DrawStartMenu();
                break;
            case Status.Options:
                DrawOptions();
                break;
            case Status.VehicleChoice:
                DrawVehicleChoice();
                break;
            case Status.LevelChoice:
                DrawLevelChoice();
                break;
            case Status.Playing:
                DrawPlaying();
                break;
            case Status.Loading:
                DrawLoading();
                break;
            case Status.MenuPause:
                DrawMenuPause();
                break;
            case Status.MenuWin:
                DrawMenuWin();
                break;
            default:
                break;
        }

        // Drawn after the current screen, so the banner covers anything placed in the bottom
        // strip.
        if (isBanner)
        {
            GUI.DrawTexture(bannerRect, Banner, ScaleMode.StretchToFill);
        }
    }

}
