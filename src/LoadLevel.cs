/*
 * Shows the loading screen before a level: a scaled area background, an area title, a "loading"
 * label, a load bar and a rotated start button. Each frame, Update advances a per-frame counter
 * and steps a string state machine through fade, loader (or waitDevLoader), startButton, engage
 * and toGame. The loader state starts the game and then waits for game objects, level audio clips,
 * players and a minimum display time. Any key during engage hands control to the game. The counter
 * `time` is shared by all states, so each state resets it when it hands over.
 */
using UnityEngine;

public class LoadLevel : MenuPage
{
    int myRes;
    GameObject background;
    GameObject title;
    GameObject loadbar;
    GameObject startButton;
    SpriteRenderer startButtonR;
    GameObject levelName;
    SpriteRenderer sr;

    Sprite[] buttonAnim;

    int areaNr;
    int levelNr;

    int showTime = 0;

    float testLoadTimer = 0;

    /// <summary>
    /// Upper limit for the load bar while level clips are still loading; DoLoader raises it from
    /// 0.9 toward 1 as clips arrive.
    /// </summary>
    float levelLoaded = 0.9f;
    /// <summary>
    /// Minimum seconds the bar takes to fill, measured from testLoadTimer; it drops to 1 once every
    /// level clip is loaded.
    /// </summary>
    float timeToLoad = 2;
    bool notEnglish;
    string pressButtonString;
    SpriteObject pressButton;

    public override void Init(Main inMain)
    {
        menuId = "LoadLevel";
        base.Init(inMain);

        myRes = gfx.maxRes;

        areaNr = main.gameData.GetAreaNr() + 1;
        levelNr = main.gameData.GetLevelNr();

        string levelNrTxt = inMain.gameText.GetString("loading");

        background = gfx.MakeMenuObject("LoadLevelBackground", "Menu/LoadArea" + areaNr, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -1);
        // Covers the screen with a 512x270 image: 1920x1080 gives max(3.75, 4) = 4, and the
        // overflowing axis is cropped.
        float scale = Mathf.Max(gfx.screenWidth / 512f, gfx.screenHeight / 270f);

        gfx.SetScale(background, scale, scale);

        float height = background.GetComponent<SpriteRenderer>().bounds.size.y;
        // When the scaled image is taller than the screen, the centre is raised by 26% of the
        // overflow, so an overflow of 270 lifts it by about 70.
        if(height > gfx.screenHeight)
        {
            gfx.SetPosY(background, gfx.screenHeight / 2 + (height - gfx.screenHeight) * 0.26f);
            main.Trace("test");
        }

        buttonAnim = Resources.LoadAll<Sprite>("Menu/LoadingTexts");

        title = gfx.MakeMenuObject("GangTitle", "", gfx.screenWidth / 2, gfx.screenHeight - 39 * myRes, main.go.transform, "Menu", 10);
        // areaNr is already 1-based, so the first area uses sprite 12; sprites 0 to 11 are the
        // start button frames.
        title.GetComponent<SpriteRenderer>().sprite = buttonAnim[11 + areaNr];

        int[] textSize = gfx.GetTextSize(levelNrTxt, 0);
        levelName = gfx.MakeMenuObject("StartMenu", null, gfx.screenWidth / 2 - (textSize[0] * 0.5f) * myRes, gfx.screenHeight - 31 * myRes, main.go.transform, "Menu", 10);

        sr = levelName.GetComponent<SpriteRenderer>();
        sr.sprite = gfx.GetTextSprite(levelNrTxt, 0, textSize);
        sr.sortingLayerName = "Menu";

        startButton = gfx.MakeMenuObject("LoadLevelStartButton", null, gfx.screenWidth / 2 - 75 * myRes, gfx.screenHeight - 36 * myRes, main.go.transform, "Menu", 20);
        startButton.SetActive(true);
        startButton.transform.Rotate(new Vector3(0, 0, -90));
        startButtonR = startButton.GetComponent<SpriteRenderer>();
        startButtonR.sprite = buttonAnim[0];

        main.GetFade().FadeOut(null, 30);
        status = "fade";

        loadbar = gfx.MakeMenuObject("LoadLevelLoadbar", "Menu/Loadbar", gfx.screenWidth / 2 - 69 * myRes, gfx.screenHeight - 32 * myRes, main.go.transform, "Menu", 2);
        loadbar.SetActive(true);

        testLoadTimer = Time.time;

        snd.StartLoadLevelMusic(areaNr);

        // Allows 5 seconds when no game object exists yet and 4 otherwise.
        timeToLoad = (main.game == null) ? 5 : 4;

        notEnglish = main.gameText.language != "english";
        // For languages other than English, a text sprite is parented to the start button so it
        // moves and turns with it, and DoEngage blinks it in place of the button frames.
        if(notEnglish)
        {
            pressButtonString = main.gameText.GetString("startlevelbutton");
            textSize = gfx.GetSmallTextSize(pressButtonString, 0);
            Sprite inSprite = gfx.GetSmallTextSprite(pressButtonString, 1, textSize);
            int width = (int)inSprite.bounds.size.x;
            int height2 = (int)inSprite.bounds.size.y;
            pressButton = new SpriteObject(main, "pressbutton", inSprite, 8 - (height2 / 2) + (int)(height2 - inSprite.pivot.y), -(75- (width / 2)), startButtonR.transform, "Menu", 1000);
        }
    }

    /// <summary>
    /// Destroys every object this page made and clears its reference, then lets the base page
    /// finish its own cleanup.
    /// </summary>
    public override void Kill()
    {
        if (levelName != null)
        {
            UnityEngine.Object.Destroy(levelName);
            levelName = null;
        }

        if (background != null)
        {
            UnityEngine.Object.Destroy(background);
            background = null;
        }

        if (title != null)
        {
            UnityEngine.Object.Destroy(title);
            title = null;
        }

        if (loadbar != null)
        {
            UnityEngine.Object.Destroy(loadbar);
            loadbar = null;
        }

        if (startButton != null)
        {
            UnityEngine.Object.Destroy(startButton);
            startButton = null;
        }

        if(pressButton != null)
        {
            pressButton.Kill();
            pressButton = null;
        }

        sr = null;

        base.Kill();
    }

    /// <summary>
    /// Called once the fade has run for 30 frames. Background loading gets high priority here, and
    /// DoStartButton sets it back to Normal. In dev mode the status becomes waitDevLoader, which
    /// Update does not handle, so the page waits until the dev loader calls ContinueFromDevLoader
    /// through the reference set below.
    /// </summary>
    public void StartLoadLevel()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;

        gfx.InitGameGfxOneTime();

        time = 0;
        status = "loader";
        if (main.devMode)
        {
            status = "waitDevLoader";
            main.StartDevLoader();
            main.devLoader.loadLevel = this;
        }
    }

    public void ContinueFromDevLoader()
    {
        status = "loader";
        time = 0;
    }

    /// <summary>
    /// Bar width is 139 units times myRes at full value, so 0.5 gives 69 * myRes.
    /// </summary>
    void SetLoadbar(float inVal)
    {
        gfx.SetScaleX(loadbar, (int)(139 * inVal) * myRes);
    }

    public override void Update(bool inUpdateControls)
    {
        if (loadbar != null)
        {
            // The bar shows elapsed time as a fraction of timeToLoad, capped by levelLoaded: 2 s
            // into a 4 s load gives min(0.5, 0.9) = 0.5.
            float testVal = Mathf.Min(Time.time - testLoadTimer, timeToLoad) / timeToLoad;
            gfx.SetScaleX(loadbar, (int)(139 * Mathf.Min(testVal, levelLoaded)) * myRes);
        }

        // Until global audio is loaded, only the bar moves and the state machine is frozen.
        if (!main.loadManager.globalAudioLoaded) return;

        time++;

        if (status == "fade" && time >= 30)
        {
            StartLoadLevel();
        }else
        if(status == "loader")
        {
            DoLoader();
        }else
        if (status == "startButton")
        {
            DoStartButton();
        }else
        if(status == "engage")
        {
            DoEngage();
        }else
        if (status == "toGame")
        {
            DoToGame();
        }

    }

    /// <summary>
    /// Update increments time before this runs, so the game starts on frame 3. From then on time is
    /// pushed back to 3 each frame until the game and its objects are ready. StartGame is therefore
    /// called once, and the time == 4 block runs only on the first ready frame.
    /// </summary>
    void DoLoader()
    {
        if (time == 3)
        {
            levelLoaded = 0.9f;
            snd.InitGameSound(false);
            main.StartGame();
        }

        if (time > 3)
        {
            if (!main.game.IsGameReady(false) || !main.game.objectsLoaded)
            {
                time = 3;
            }
        }

        if (time == 4)
        {
            main.analytics.StartLevel();
            SetNextLoaderShow();
            main.loadManager.StartLoadLevelClipBundles();

            if (main.devMode) main.devLoader.Kill();

            loadbar.SetActive(true);
        }

        if (time > 5)
        {
            // Leaves loading only when clips are loaded, the minimum time has passed and players
            // exist; otherwise the bar limit eases toward 0.9 plus 10% of the clip progress.
            if(main.loadManager.IsLevelClipsLoaded() && Time.time - testLoadTimer >= timeToLoad && main.game.playersInitiated)
            {
                snd.ClearUnusedLevelClips();
                gfx.ClearUnusedLevelGfx();
                SetLoadbar(1);
                status = "startButton";
                time = 0;
                startButton.SetActive(true);
                main.gamepad.Reset();
                main.ResetFPS(false);
            }else
            {
                float clipLoadedPercentage = main.loadManager.GetLevelClipsLoadedPercentage();

                if (clipLoadedPercentage == 1)
                {
                    timeToLoad = 1;
                }

                levelLoaded = main.game.SmoothTo(levelLoaded, 0.9f + (clipLoadedPercentage * 0.1f), 2, 0.01f);
            }
        }
        
    }

    /// <summary>
    /// time rises by two per frame here, once in Update and once below, so only even checkpoints
    /// are reached. Frames 0 to 10 are shown every 10 counts. For languages other than English, the
    /// jump to 140 at count 60 skips frames 4 to 10 and goes straight into engage.
    /// </summary>
    void DoStartButton()
    {
        time++;

        if (time == 2)
        {
            snd.PlayMenuSound(snd.audioClips["BtnPressAnyButton"], 1);
        }

        if (time == 10) startButtonR.sprite = buttonAnim[1];
        if (time == 20) startButtonR.sprite = buttonAnim[2];
        if (time == 30) startButtonR.sprite = buttonAnim[3];

        if (time == 60)
        {
            if (notEnglish) time = 140;
            startButtonR.sprite = buttonAnim[4];
        }

        if (time == 70) startButtonR.sprite = buttonAnim[5];
        if (time == 80) startButtonR.sprite = buttonAnim[6];
        if (time == 90) startButtonR.sprite = buttonAnim[7];
        if (time == 100) startButtonR.sprite = buttonAnim[8];
        if (time == 110) startButtonR.sprite = buttonAnim[9];
        if (time == 120) startButtonR.sprite = buttonAnim[10];

        if (time >= 140)
        {
            startButtonR.sprite = buttonAnim[11];
            time = 0;
            status = "engage";
            main.ResetFPS(false);
            Application.backgroundLoadingPriority = ThreadPriority.Normal;
        }
    }

    /// <summary>
    /// Toggles every 20 counts, giving a 40-count blink between frames 10 and 11 or the localised
    /// text shown and hidden.
    /// </summary>
    void DoEngage()
    {
        if (time == 20)
        {
            if(notEnglish)
            {
                pressButton.SetActive(true);
            }else
            {
                startButtonR.sprite = buttonAnim[10];
            }
        }

        if (time == 40)
        {
            time = 0;

            if(notEnglish)
            {
                pressButton.SetActive(false);
            }else
            {
                startButtonR.sprite = buttonAnim[11];
            }
        }
    }

    /// <summary>
    /// Only the engage state accepts a key. The gamepad is reset afterwards so the same press is
    /// not read again.
    /// </summary>
    public override bool ClickAnykey()
    {
        if (status != "engage") return false;

        StartGame();
        main.gamepad.Reset();


        return true;
    }

    /// <summary>
    /// Removes the loading visuals, starts play and puts each present player into waitLevelIntro
    /// before the toGame state runs.
    /// </summary>
    void StartGame()
    {
        if (levelName != null)
        {
            UnityEngine.Object.Destroy(levelName);
            levelName = null;
        }

        snd.PlayMenuSound(snd.audioClips["StartMission"], 1);
        snd.SetMuteEffects(false);

        UnityEngine.Object.Destroy(background);
        UnityEngine.Object.Destroy(title);
        UnityEngine.Object.Destroy(loadbar);
        UnityEngine.Object.Destroy(startButton);

        main.game.StartPlayGame();

        status = "toGame";
        if (main.game.playerOnA) main.game.player.gameStatus = "waitLevelIntro";
        if (main.game.playerOnB) main.game.playerB.gameStatus = "waitLevelIntro";
        status = "toGame";
        time = 0;
    }

    void DoToGame()
    {
        if (time == 2)
        {
            snd.StartGameMusic(true);
        }

        // At count 80 the level music continues, except in Story mode at the first level of areas
        // 2, 3 and 4. Area index 1 and level index 0 give area 2, level 1, which skips
        // ContinueMusic. Resume runs in every case.
        if (time == 80)
        {
            int currentArea = main.gameData.areaNr + 1;
            int currentLevel = main.gameData.levelNr + 1;

            if(main.gameData.gameMode != GameMode.Story || 
                (currentArea != 2 || currentLevel != 1 ) && 
                (currentArea != 3 || currentLevel != 1 ) && 
                (currentArea != 4 || currentLevel != 1)) snd.ContinueMusic();
            Resume();
        }
    }

    void SetNextLoaderShow()
    {
        // Random.value lies in [0, 1], so showTime is from 0 to 20.
        showTime = (int)(Random.value * 20);
    }
}
