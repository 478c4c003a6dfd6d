/*
 * Runs the in-car computer map menu. Init builds the scene, the monitor screen and the dashboard
 * sprites, picks a starting state from the saved map status, and sets up music. Update then
 * advances a string state machine through intro, toArea, area, toBrief, brief, toLevel, level,
 * toGame and toExit. Most states hand per-frame work to the text, noise, flash, area, brief and
 * level helpers, while the transition states run timelines keyed to the shared time counter, which
 * each Start method resets to 0. Keyboard, gamepad and touch input arrive through the overridden
 * Click and Touch methods, which forward to computerKeys or the active helper according to status.
 * Alongside this the page cycles the dashboard lights, fades or swaps music volume, and types text
 * into a target sprite.
 */
using UnityEngine;

/// <summary>
/// Holds the map's scene objects, its helper components and the state they share. status and time
/// are inherited and are read by the helpers through this page.
/// </summary>
public class ComputerMap : MenuPage
{
    /// <summary>
    /// Indices into interactButtons. The same order is used for the prefixArray labels, for the i*2
    /// sprite pairs in interactSprites and for the switch in TouchEnd.
    /// </summary>
    public const int backButton = 0;
    public const int engageButton = 1;
    public const int intelButton = 2;

    /// <summary>
    /// scene is the root that gets placed and eased horizontally. screen is its child and holds the
    /// monitor contents, so moving scene carries the screen and everything parented to it.
    /// </summary>
    public GameObject scene;
    public GameObject screen;
    private SpriteObject logo;
    private SpriteObject carStateHud;
    private SpriteObject carStateButton;
    private SpriteObject carStateLights1;
    private SpriteObject carStateLights2;
    private SpriteObject carSpeedometer;
    private SpriteObject blackTop;
    private SpriteObject blackBottom;
    /// <summary>
    /// Five decoration sprites. Together with blackTop and blackBottom they are created only on
    /// displays taller than 270 units outside arcade, and stay null otherwise, which is why Kill
    /// null-checks them.
    /// </summary>
    private SpriteObject[] extras;
    private SpriteObject pauseButton;
    /// <summary>
    /// Back, engage and intel labels. With touch input, each button's version holds the fingerId
    /// pressing it, or -1 when no finger is on it.
    /// </summary>
    public SpriteObject[] interactButtons;
    /// <summary>
    /// Touch-mode button images, two per button: index i*2 is the normal look and i*2+1 the pressed
    /// look.
    /// </summary>
    public Sprite[] interactSprites;
    /// <summary>
    /// Left and right on-screen arrows for touch. Like interactButtons, their version stores the
    /// fingerId pressing them, or -1.
    /// </summary>
    public SpriteObject[] touchButtons;
    public SpriteObject[] arcadeButtons;
    public SpriteObject arcadeHeadline;
    public SpriteObject highscoreButton;

    /// <summary>
    /// Set to true only around the engage touch button's ClickStart/ClickStartRelease pair, so that
    /// ClickStartRelease calls computerLevel.ClickStart rather than ClickIntel while the level
    /// helper is in "show".
    /// </summary>
    private bool engageForce = false;
    /// <summary>
    /// True only while player 1 uses touch iconography. TouchMove ignores input when false, and
    /// Update only shows the arrows when it is true.
    /// </summary>
    private bool touchButtonsActive = false;
    private SpriteObject levelEngage;
    private Sprite[] levelEngageSprites;

    /// <summary>
    /// Bottom HUD sprites rebuilt by UpdateHud: 5 entries for one player, 7 for two.
    /// </summary>
    private SpriteObject[] hud;
    /// <summary>
    /// Frame counter of its own for DoHudAnimation, so resetting time on state changes does not
    /// restart the dashboard cycle.
    /// </summary>
    private int hudTime;

    /// <summary>
    /// Looping typing-sound source. It is non-null only between StartTypeSound and StopTypeSound,
    /// and that is what keeps StartTypeSound from opening a second loop.
    /// </summary>
    private AudioSource typeSource;

    /// <summary>
    /// Sub-state of the intro sequence. DoIntro dispatches on it only while status is "intro".
    /// </summary>
    private string introStatus;
    public Sprite[] sprites;
    /// <summary>
    /// Slides scene from x 0 to -endX. DoGoToComputer applies it each frame until it reports done.
    /// </summary>
    private Easing easeX;

    public ComputerKeys computerKeys;
    private ComputerText computerText;
    private ComputerNoise computerNoise;
    public ComputerFlash computerFlash;
    private ComputerArea computerArea;
    private ComputerBrief computerBrief;
    private ComputerLevel computerLevel;

    /// <summary>
    /// When true, Init restarts the map music and fades it in from volume 0. When false, the music
    /// already playing is kept at full volume.
    /// </summary>
    public bool restartMusic;
    /// <summary>
    /// While swapMusic is true, Update fades the music out over 60 steps, starts the map track at
    /// step 60, fades it back in up to step 120, then sets musicPlaying to "map".
    /// </summary>
    public bool swapMusic = false;
    public int swapMusicTime = 0;
    public string musicPlaying;
    /// <summary>
    /// FadeVolume sets the current volume, the target and the per-Update step. Update adds the step
    /// until it is within one step of the target, then snaps to the target.
    /// </summary>
    private float musicVolume;
    private float musicVolumeTarget;
    private float musicChangeSpeed;

    /// <summary>
    /// Countdown in Update calls. Touch taps and swipes set it to 5, and when it reaches 0 both
    /// left and right keys are released, so a tap behaves like a five-update key press.
    /// </summary>
    public int releaseKeys = 0;
    public bool leftKeyDown = false;
    public bool rightKeyDown = false;
    /// <summary>
    /// Start position of a drag, which DragEnd compares with the lifting finger. dragId is that
    /// drag's fingerId, or -1 when no drag is active.
    /// </summary>
    public Vector2 drag;
    public int dragId = -1;

    /// <summary>
    /// Typewriter state: the text being typed, a step counter, the sprite whose texture receives
    /// the text, the blinking cursor sprite, and the texture redrawn on each step.
    /// </summary>
    private string printString;
    private int printTime;
    private SpriteObject printTarget;
    private SpriteObject printSign;
    private Texture2D tex;
    public bool dragShort;
    private bool touchSelected = false;
    /// <summary>
    /// True whenever no text is being typed. DoPrint then only blinks the cursor.
    /// </summary>
    private bool printDone = true;
    private bool printLarge = true;
    /// <summary>
    /// Version argument passed to every text and cursor drawing call of the typewriter. SetPrintVer
    /// redraws the cursor, and finished text, when it changes.
    /// </summary>
    private int printVer = 3;

    public bool arcade;

    public ComputerMap(bool inRestartMusic = true)
    {
        // Only stores the music flag. All scene construction waits for Init, which needs Main.
        this.restartMusic = inRestartMusic;
    }

    /// <summary>
    /// Builds the page and picks its starting state. It must run before Update, input handling or
    /// Kill, because those dereference the helpers and car sprites created here without null
    /// checks.
    /// </summary>
    public override void Init(Main inMain)
    {
        menuId = "ComputerMap";
        base.Init(inMain);

        // Arcade uses the "BaseArcade" set and story mode the set named after player 1's
        // character. Both are read by fixed index, up to 321 for the tall-screen extras.
        arcade = main.gameData.gameMode == GameMode.Arcade;
        string currentStatus = main.gameData.GetMapStatus();
        
        sprites = Resources.LoadAll<Sprite>("Menu/ComputerMap/Base" +
            (arcade ? "Arcade" : main.gameData.player1Character.ToString()));
        scene = gfx.MakeMenuObject("ComputerMap", null, 0, 0, main.go.transform, "Menu", 50);

        screen = gfx.MakeMenuObject("ComputerScreen", null,
            430 * maxRes, 38 * maxRes, scene.transform, "Menu", -100);
        gfx.SetSprite(screen, sprites[24]);

        // endX is how far the scene slides left to bring the monitor into view; endY centres the
        // 270-unit art vertically. Example with maxRes 2 and a 960x540 screen: endX = 1096 - 480 =
        // 616, which lies inside the 1524..1600 clamp, and endY = 0. Arcade replaces endX with 596
        // * maxRes minus half the width.
        float endX = 548 * maxRes - gfx.screenWidth / 2;
        float endY = -(270 * maxRes - gfx.screenHeight) / 2;
        // Clamp so that endX plus the screen width lands between 762 and 800 art units scaled by
        // maxRes.
        if (endX + gfx.screenWidth < 762 * maxRes)
            endX = 762 * maxRes - gfx.screenWidth;
        if (endX + gfx.screenWidth > 800 * maxRes)
            endX = 800 * maxRes - gfx.screenWidth;
        // Keep the scene from being pushed down so far that its 245-unit mark falls below the
        // screen bottom.
        if (endY + 245 * maxRes > gfx.screenHeight)
            endY = gfx.screenHeight - 245 * maxRes;
        if (arcade)
            endX = 596 * maxRes - gfx.screenWidth / 2;

        // Truncate both offsets to whole multiples of maxRes; for example 617 with maxRes 2
        // becomes 616.
        endX = (int)(endX / maxRes) * maxRes;
        endY = (int)(endY / maxRes) * maxRes;

        gfx.SetPos(scene, 0, endY);

        easeX = new Easing(0);
        // The ease runs from 0 to -endX with a length argument of 180. Skip paths set scene
        // straight to -endX or to easeX.endVal instead.
        easeX.Start(0, -(int)endX, 180);
        main.GetFade().FadeOut();

        // The screen starts with the "initializing" text. DoToBrief restarts the same text at the
        // same coordinates.
        computerText = new ComputerText(main, this, screen.transform);
        computerText.StartText("initializing", 8 * 13 + 12, 8 * 10 + 1);

        computerKeys = new ComputerKeys(main, this);
        computerNoise = new ComputerNoise(main, this);
        computerFlash = new ComputerFlash(main, this);
        computerArea = new ComputerArea(main, this);
        computerBrief = new ComputerBrief(main, this);
        computerLevel = new ComputerLevel(main, this);

        carStateHud = new SpriteObject(main, "carStateHud", sprites[2],
        -293, 8 + 4, screen.transform, "Menu", 51);
        carStateButton = new SpriteObject(main, "carStateButton", sprites[14],
        -364, 32 + 8 + 5, screen.transform, "Menu", 51);
        carStateLights1 = new SpriteObject(main, "carStateLights1", sprites[6],
        -312, 64, screen.transform, "Menu", 51);
        carStateLights2 = new SpriteObject(main, "carStateLights2", sprites[15],
        -319, 64, screen.transform, "Menu", 51);
        carSpeedometer = new SpriteObject(main, "carSpeedometer", sprites[17],
        -230, 93, screen.transform, "Menu", 51);
        
        // Created with no sprite and inactive; UpdateInteractionButtons gives them their images
        // and positions.
        interactButtons = new SpriteObject[3];
        interactButtons[0] = new SpriteObject(main, "BackButton", null,
            0, 0, screen.transform, "Menu", 80, 1, 1, false);
        interactButtons[1] = new SpriteObject(main, "engageButton", null,
            0, 0, screen.transform, "Menu", 80, 1, 1, false);
        interactButtons[2] = new SpriteObject(main, "intelButton", null,
            0, 0, screen.transform, "Menu", 80, 1, 1, false);
        // The arcade engage button is parented to scene rather than screen, so
        // UpdateInteractionButtons positions it from the scene's world position.
        levelEngage = new SpriteObject(main, "levelEngageButton", null,
            0, 0, scene.transform, "Menu", 90, 1, 1, false);
        
        // Area buttons exist only in arcade when the saved status is area or arearestore.
        // Otherwise arcadeButtons stays null and UpdateArcadeButtons and ShowArcadeButtons do
        // nothing.
        if (arcade && (currentStatus == "area" || currentStatus == "arearestore"))
        {
            arcadeButtons = new SpriteObject[4];
            for (int i = 0; i < 4; i++)
                arcadeButtons[i] = new SpriteObject(main, "Area" + (i + 1) + "Button", null,
                    0, 0, screen.transform, "Menu", 80, 1, 1, false);
            UpdateArcadeButtons();
            ShowArcadeButtons(true);
        }

        // version -1 means no finger holds the button. UpdateInteractionButtons uses this to
        // choose the normal touch sprite.
        for (int i = 0; i < interactButtons.Length; i++)        
            interactButtons[i].version = -1;        

        touchButtons = new SpriteObject[2];
        // The left arrow's x converts endX into menu units and measures from the left edge of the
        // view. The right arrow is placed 293 units to its right.
        touchButtons[0] = new SpriteObject(main, "touchButtonLeft", mainMenu.hudSprites[108],
            -(int)(endX / gfx.myRes) + 259 + 174 - gfx.screenWidth / gfx.myRes / 2, -20,
            mainMenu.go.transform, "Menu", 80);
        touchButtons[0].version = -1;
        touchButtons[1] = new SpriteObject(main, "touchButtonRight", mainMenu.hudSprites[109],
            (int)touchButtons[0].x + 293, -20,
            mainMenu.go.transform, "Menu", 80);
        touchButtons[1].version = -1;
        // Must come after touchButtons and levelEngage exist, because it deactivates them before
        // rebuilding the labels.
        UpdateInteractionButtons();


        // The logo starts hidden. DoNoise2 shows it and DoLogo hides it again.
        logo = new SpriteObject(main, "logo", sprites[23], 78, 33, screen.transform, "Menu", 1, 1, 1, false);

        // Black bars and the five extras cover the area outside the 270-unit art when the display
        // is taller. Arcade never creates them.
        if (gfx.screenHeight > 270 * gfx.myRes && !arcade)
        {
            blackTop = new SpriteObject(main, "btop", gfx.blackSprite, 0, 0, scene.transform, "Menu", 40,
            800, -30);
            blackBottom = new SpriteObject(main, "bBottom", gfx.blackSprite, 0, 270, scene.transform, "Menu", 40,
            800, 30);
            extras = new SpriteObject[5];
            extras[0] = new SpriteObject(main, "ex", sprites[317], 89, -18, scene.transform, "Menu", 50);
            extras[1] = new SpriteObject(main, "ex", sprites[318], 268, 270, scene.transform, "Menu", 50);
            extras[2] = new SpriteObject(main, "ex", sprites[319], 324, 270, scene.transform, "Menu", 50);
            extras[3] = new SpriteObject(main, "ex", sprites[320], 614, 270, scene.transform, "Menu", 50);
            extras[4] = new SpriteObject(main, "ex", sprites[321], 758, 270, scene.transform, "Menu", 50);
        }

        // Arcade has no background sprite on scene.
        gfx.SetSprite(scene, arcade? null : sprites[0]);

        // Defaults to the intro sequence starting in waitIntro. The switch below overrides this
        // for any other saved status.
        time = 0;
        status = "intro";
        introStatus = "waitIntro";
        swapMusic = false;
        swapMusicTime = 0;
        musicVolume = 1;
        musicVolumeTarget = 1;
        musicPlaying = "map";
        switch (currentStatus)
        {
            // The intro plays once. Storing "area" makes the next Init take the default area
            // branch.
            case "intro":
                main.gameData.SetMapStatus("area");
                break;
            // After game completion the monitor is hidden and the brief opens at once, with keys
            // disabled. An empty musicPlaying keeps map music from starting below.
            case "gamecomplete":
                screen.SetActive(false);
                gfx.SetSprite(scene, null);
                computerBrief.Start(true);
                status = "brief";
                time = 0;
                computerKeys.InActivateKeys();
                musicPlaying = "";
                break;
            // skipIntro keeps the slide: Update routes this status to DoGoToComputer, which then
            // leads to the area or the level list.
            case "skipIntro":
                UpdateHud();
                status = "skipIntro";
                computerText.HideText();
                break;
            // The level-list statuses place scene at the computer immediately with no slide. The
            // stage-complete pair sets musicPlaying to "level" so the map track is not started
            // below.
            case "level":
            case "levelrestore":
            case "stagecomplete":
            case "stagealreadycomplete":
                UpdateHud();
                status = "level";
                gfx.SetPosX(scene, -(int)endX);
                gfx.SetSprite(screen, null);
                computerText.HideText();
                computerLevel.Start();
                if (currentStatus == "stagecomplete" || currentStatus == "stagealreadycomplete")
                    musicPlaying = "level";
                musicVolumeTarget = 1;
                musicVolume = 1;
                mainMenu.PromptPlayerTwo(false);
                break;
            // Restores straight into the area screen, without the noise transition that the
            // default branch goes through via toArea.
            case "arearestore":
                UpdateHud();
                status = "area";
                gfx.SetPosX(scene, -(int)endX);
                computerText.HideText();
                gfx.SetSprite(screen, null);
                computerNoise.Stop();
                computerArea.Start();
                computerKeys.SetExitButton(true);
                musicVolumeTarget = 1;
                musicVolume = 1;
                mainMenu.PromptPlayerTwo(false);
                break;
            // Unrecognised statuses also land here. areacomplete first steps areaNr back by one
            // and marks musicPlaying as "area" so the map track is not restarted.
            case "area":
            case "areacomplete":
            default:
                GoToUnlockedArea();
                UpdateHud();
                status = "toArea";
                gfx.SetPosX(scene, -(int)endX);
                computerText.HideText();

                if (currentStatus == "areacomplete")
                {
                    main.gameData.SetAreaNr(main.gameData.areaNr - 1);
                    musicPlaying = "area";
                }

                musicVolumeTarget = 1;
                musicVolume = 1;
                mainMenu.PromptPlayerTwo(false);
                break;
        }

        // Music is touched only while musicPlaying is still "map". Branches that set it to level,
        // area or an empty string leave the current music alone.
        if (musicPlaying == "map")
        {
            if (restartMusic)
            {
                if (arcade)
                    snd.StartMusic("Audio/Music/MainMenu_Arcade", 0);
                else
                    snd.StartMusic("Audio/Music/ComputerTheme", 0);
                FadeVolume(0, 1, 60);
            }
            else
            {
                musicVolumeTarget = 1;
                musicVolume = 1;
            }
        }

        // The car-interior sound plays except after game completion and in arcade.
        if (currentStatus != "gamecomplete" && !arcade)
            snd.PlaySoundFromAssetBundle("Audio/GUI/ComputerMap/ComputerMap", "carinside",1, true);

        // The headline is created only with the arcade area buttons, so DoToArcadeLevel assumes it
        // exists when arcade moves to a level from the area screen.
        if (arcade && (currentStatus == "area" || currentStatus == "arearestore"))
        {
            MakeArcadeHeadline();
        }
    }

    /// <summary>
    /// Creates the choose-area title, centred on screen x 167. On displays shorter than 270 units
    /// it is moved down by boost, which is capped at 18 and gets 10 more under touch iconography.
    /// </summary>
    public void MakeArcadeHeadline()
    {
        int boost = 0;
        if (gfx.screenHeight / maxRes < 270)
        {
            boost = Mathf.Min((int)(270 - gfx.screenHeight / maxRes / 60f), 18);
            if (gfx.GetUsesIconography(1) == IconographyType.Touch)
                boost += 10;
        }

        string txt = main.gameText.GetString("chooseArea");
        int[] size = gfx.GetTitleSize(txt);
        int yPos = 22;

        arcadeHeadline = new SpriteObject(main, "Headline",
            gfx.GetTitleSprite(txt, size),
            167 - size[0] / 2, 55 - (yPos + size[3] + 32) + boost, screen.transform, "Menu", 62);
    }

    /// <summary>
    /// Rebuilds the back, engage and intel labels for player 1's input type. Keyboard and gamepad
    /// get a key or button prefix in front of the text, while touch gets freshly drawn button
    /// textures. The engage label depends on status, so this runs again after each change of state,
    /// language or iconography.
    /// </summary>
    public void UpdateInteractionButtons(bool inTouchEngage = false)
    {
        // Hide the touch arrows and the arcade engage button first; only the touch branch switches
        // them back on.
        touchButtonsActive = false;
        touchButtons[0].SetActive(false);
        touchButtons[1].SetActive(false);
        levelEngage.SetActive(false);

        string[] prefixArray = new string[interactButtons.Length];
        UpdateTouchPauseButton();

        if (gfx.GetUsesIconography(1) == IconographyType.Keyboard)
        {
            prefixArray[0] = mainMenu.KeyCodeToString(main.keyboard.ActionKey_p0) + " ";
            prefixArray[1] = mainMenu.KeyCodeToString(main.keyboard.JumpKey_p0) + " ";
            prefixArray[2] = mainMenu.KeyCodeToString(main.keyboard.ThrowKey_p0) + " ";
        }
        else if (gfx.GetUsesIconography(1) == IconographyType.Touch)
        {
            touchButtonsActive = true;
            // A new sprite array is built on every call, two images per button.
            interactSprites = new Sprite[interactButtons.Length * 2];

            int[][] size = new int[interactButtons.Length][];

            prefixArray[0] = main.gameText.GetString("back");
            prefixArray[1] = main.gameText.GetString(inTouchEngage ? "engage" : "enter");
            prefixArray[2] = main.gameText.GetString("intel");
            
            for (int i = 0; i < interactButtons.Length; i++)
            {
                size[i] = gfx.GetSmallTextSize(prefixArray[i], SmallFontType.ConsoleText);
                Texture2D[] tex = new Texture2D[2];
                for (int j = 0; j < 2; j++)
                {
                    // Width is the text width plus 30, matching the 15-pixel text inset on each
                    // side. Height is 21, the height of the copied frame columns.
                    tex[j] = new Texture2D(size[i][0] + 30, 21, TextureFormat.ARGB32, false);
                    tex[j].filterMode = FilterMode.Point;
                    tex[j].wrapMode = TextureWrapMode.Clamp;
                }

                // j = 0 builds the normal image from hudSprites[89] and j = 1 the pressed image
                // from hudSprites[90].
                for (int j = 0; j < 2; j++)
                {
                    Sprite sprite = mainMenu.hudSprites[89 + j];

                    // Copies the source sprite's first 1x21 column to both the left and right
                    // edges of the new texture.
                    Graphics.CopyTexture(sprite.texture, 0, 0, (int)sprite.textureRect.x, (int)sprite.textureRect.y,
                        1, 21, tex[j], 0, 0, 0, 0);
                    Graphics.CopyTexture(sprite.texture, 0, 0, (int)sprite.textureRect.x, (int)sprite.textureRect.y,
                        1, 21, tex[j], 0, 0, tex[j].width - 1, 0);

                    // Repeats the source's second column across every interior column, so the
                    // frame stretches to any label width.
                    for (int x = 1; x < tex[0].width - 1; x++)
                        Graphics.CopyTexture(sprite.texture, 0, 0, (int)sprite.textureRect.x + 1, (int)sprite.textureRect.y,
                            1, 21, tex[j], 0, 0, x, 0);

                    // Draws the label at (15, 7), passing version 3 for the normal image and 5 for
                    // the pressed one.
                    gfx.AddSmallText(tex[j], prefixArray[i], 15, 7, j == 0 ? 3 : 5, "left", size[i], true);
                    
                    // Interior pixels that are still more than half transparent after the text is
                    // drawn get a half-transparent brown fill, giving the label a solid backing.
                    // The one-pixel border keeps the copied frame.
                    Color32 c = new Color32(80, 35, 9, 128);
                    for (int x = 1; x < tex[j].width - 1; x++)
                        for (int y = 1; y < tex[j].height - 1; y++)
                        {
                            if (tex[j].GetPixel(x, y).a < 0.5f)
                                tex[j].SetPixel(x, y, c);
                        }

                    tex[j].Apply();

                    // The pivot is 5 pixels from the left and 4 of 21 from the bottom, at 1 pixel
                    // per unit.
                    interactSprites[i * 2 + j] = Sprite.Create(tex[j],
                        new Rect(0, 0, tex[0].width, tex[0].height), new Vector2((float)5 / tex[j].width, 4f / 21), 1);                    
                }

                // If a finger already holds this button (version >= 0), the pressed image is kept.
                interactButtons[i].SetSprite(interactSprites[i * 2 + (interactButtons[i].version < 0 ? 0 : 1)]);
            }

            // Back and engage get 10000 added to y in arcade, and intel always gets it, so those
            // labels are moved far away rather than deactivated. Engage ends at x 269 whatever its
            // width.
            interactButtons[0].SetPos(23f, 158 + (arcade ? 10000 : 0));
            interactButtons[1].SetPos(269 - size[1][0], 158 + (arcade ? 10000 : 0));
            interactButtons[2].SetPos(281 - size[1][0] - size[2][0], 160 + 10000);

            string currentStatus = main.gameData.GetMapStatus();

            // In arcade, only the level list gets the large engage button. Its two sprites are
            // built once and reused until Kill clears them.
            if (arcade && (currentStatus == "level" || currentStatus == "stagecomplete"))
            {
                if (levelEngageSprites == null)
                {
                    levelEngageSprites = new Sprite[2];
                    levelEngageSprites[0] = gfx.GetTextButtonSprite(main.gameText.GetString("engage"), 0);
                    levelEngageSprites[1] = gfx.GetTextButtonSprite(main.gameText.GetString("engage"), 1);
                }
                levelEngage.SetSprite(levelEngageSprites[0]);

                // Centres the button in the visible part of the scene: undo scene's x offset, add
                // half the screen width, subtract half the button width, then convert to menu
                // units. The y places it 50 units above the screen bottom.
                float x = (-scene.transform.position.x + gfx.screenWidth / 2 -
                    levelEngage.renderer.bounds.size.x / 2) / maxRes;
                float y = (scene.transform.position.y + gfx.screenHeight) / maxRes - 50;
                levelEngage.SetPos(x, y);
                levelEngage.SetActive(true);
            }
            // Touch skips the shared text-sprite step below, because its textures are already
            // built.
            return;
        }
        else
        {
            // Gamepad prefixes are the glyph codes of the buttons assigned to action, jump and
            // throw.
            prefixArray[0] = mainMenu.StringToOrangeButtonCode(main.gamepad.GetAssignedActionButton(true)) + " ";
            prefixArray[1] = mainMenu.StringToOrangeButtonCode(main.gamepad.GetAssignedJumpButton(true)) + " ";
            prefixArray[2] = mainMenu.StringToOrangeButtonCode(main.gamepad.GetAssignedThrowButton(true)) + " ";
        }

        // Text follows the prefix. Engage reads "enter" while status is "area" or "show", and
        // "engage" otherwise.
        prefixArray[0] += main.gameText.GetString("back");
        prefixArray[1] += main.gameText.GetString(status == "area" || status == "show" ? "enter" : "engage");
        prefixArray[2] += main.gameText.GetString("intel");

        int[][] size2 = new int[interactButtons.Length][];
        for (int i = 0; i < interactButtons.Length; i++)
        {
            size2[i] = gfx.GetSmallTextSize(prefixArray[i], SmallFontType.LevelText);
            interactButtons[i].SetSprite(gfx.GetSmallTextSprite(prefixArray[i], SmallFontType.LevelText, size2[i]));
        }
        
        // Back is left-aligned at 17 and engage right-aligned to 292. Intel sits just left of
        // engage, ending at 281 minus engage's width.
        interactButtons[0].SetPos(17, 154 + (arcade ? 10000 : 0));
        interactButtons[1].SetPos(292 - size2[1][0], 154 + (arcade ? 10000 : 0));
        interactButtons[2].SetPos(281 - size2[1][0] - size2[2][0], 154 + (arcade ? 10000 : 0));
    }

    /// <summary>
    /// Lays the four area buttons out 85 units apart (x 0, 85, 170, 255) at y 150. The one matching
    /// inArea gets full alpha and the rest 0.6. An inArea outside 0..3 dims all four.
    /// </summary>
    public void UpdateArcadeButtons(int inArea = 0)
    {
        if (arcadeButtons != null)        
            for (int i = 0; i < 4; i++)
            {
                arcadeButtons[i].SetSprite(sprites[36 + i]);
                arcadeButtons[i].SetPos(i * 85, 150);
                if (inArea != i)
                    arcadeButtons[i].SetAlpha(0.6f);
                else
                    arcadeButtons[i].SetAlpha(1);
            }        
    }

    /// <summary>
    /// Shows or hides the arcade area buttons. It does nothing when they were never created.
    /// </summary>
    public void ShowArcadeButtons(bool inVer = true)
    {
        if (arcadeButtons != null)
            for (int i = 0; i < 4; i++)
                arcadeButtons[i].SetActive(inVer);
    }

    /// <summary>
    /// Maps the current status to the map status to restore on return. Level-related states give
    /// "levelrestore"; everything else, including the intro and skipIntro, gives "arearestore".
    /// </summary>
    public string GetCallbackState()
    {
        switch (status)
        {
            case "level":
            case "toLevel":
            case "toGame":
            case "toExit":
            case "brief":
                return "levelrestore";
            case "area":
            case "toArea":
                return "arearestore";
            default:
                return "arearestore";
        }
    }

    /// <summary>
    /// Starts typing inString into inTarget's sprite. It allocates a blank texture sized to the
    /// whole string, creates a fresh cursor on the target, and lets DoPrint draw a longer prefix on
    /// each Update.
    /// </summary>
    public void StartPrint(SpriteObject inTarget, string inString, bool inLarge = true)
    {
        printTarget = inTarget;
        printString = inString;
        printLarge = inLarge;
        printTime = 0;
        printDone = false;
        // Large text uses the console speech font and small text the console small font. The same
        // choice is repeated in DoPrint and SetPrintVer, so the measured size and the drawing
        // always match.
        int[] size = printLarge ? 
            gfx.GetTextSize(printString, FontType.ConsoleSpeech) :
            gfx.GetSmallTextSize(printString, SmallFontType.ConsoleText);

        tex = new Texture2D(size[0], size[1], TextureFormat.ARGB32, false);
        tex.filterMode = FilterMode.Point;
        tex.wrapMode = TextureWrapMode.Clamp;
        // clearPixels is kept so that each DoPrint step, and SetPrintVer, can wipe the texture
        // before drawing the longer prefix.
        clearPixels = gfx.GetClearPixels(size[0], size[1], Color.clear);
        tex.SetPixels(clearPixels);
        tex.Apply();

        // Only one cursor exists at a time; the previous one is destroyed.
        if (printSign != null)
            printSign.Kill();

        printSign = new SpriteObject(main, "printSign",
            inLarge ? gfx.GetTextSprite("■", printVer) : gfx.GetSmallTextSprite("■", printVer),
            0, 0, printTarget.GetTransform(), "Menu", 29);

        // The pivot is on the left edge, at 1 - size[3]/height measured up from the bottom.
        printTarget.SetSprite(Sprite.Create(tex, 
            new Rect(0, 0, tex.width, tex.height), new Vector2(0, 1 - (float)size[3] / tex.height), 1));
    }

    /// <summary>
    /// Shows only a blinking cursor at (inX, inY) on the target. printDone is true and printString
    /// empty, so DoPrint blinks it straight away and SetPrintVer never redraws text.
    /// </summary>
    public void StartPrint(SpriteObject inTarget, int inX = 0, int inY = 0, bool inLarge = true)
    {
        printTarget = inTarget;
        printString = "";
        printLarge = inLarge;
        printTime = 0;
        printDone = true;
        if (printSign != null)
            printSign.Kill();

        printSign = new SpriteObject(main, "printSign",
            inLarge ? gfx.GetTextSprite("■", printVer) : gfx.GetSmallTextSprite("■", printVer)
            , inX, inY, printTarget.GetTransform(), "Menu", 33);
    }

    /// <summary>
    /// Changes the version used for the cursor and the text. A print still in progress picks up the
    /// new version on its next DoPrint step; finished text is redrawn here and the cursor moved to
    /// its end.
    /// </summary>
    public void SetPrintVer(int inVer)
    {
        if (inVer == printVer)
            return;

        printVer = inVer;
        if (printTarget != null && printSign != null)
        {
            printSign.SetSprite(printLarge ? gfx.GetTextSprite("■", printVer) : gfx.GetSmallTextSprite("■", printVer));

            if (printDone && printString != "")
            {
                tex.SetPixels(clearPixels);
                int[] size;
                if (printLarge)
                {
                    size = gfx.GetTextSize(printString, FontType.ConsoleSpeech);
                    gfx.AddText(tex, printString, 0, 0, printVer, "left");
                }
                else
                {
                    size = gfx.GetSmallTextSize(printString, SmallFontType.ConsoleText);
                    gfx.AddSmallText(tex, printString, 0, 0, printVer, "left");
                }
                printSign.SetPosX(size[0]);
                tex.Apply();
            }
        }
    }

    /// <summary>
    /// Advances the typewriter by one Update. While typing it draws the first show-1 characters
    /// with show = (printTime + 1) / 2, so one more character appears every two updates. Once
    /// finished, it only blinks the cursor.
    /// </summary>
    private void DoPrint()
    {
        printTime++;

        if (printDone)
        {
            if (printSign != null)
            {
                // Blinking after completion: on every fourth step the cursor is shown when
                // printTime % 8 is 4 and hidden when it is 0, so it toggles every 4 updates.
                if (printTime % 4 == 0)
                {
                    printSign.SetActive(printTime % 8 / 4 == 1);
                }
            }
            return;
        }

        // Without a target there is nothing to draw into, so printing ends and the cursor is
        // removed.
        if (printTarget == null)
        {
            StopPrint();
            return;
        }

        // The looping type sound starts on the first step, and stops when the text completes or
        // StopPrint runs.
        if (printTime == 1)
            StartTypeSound();

        // Example for "abc": printTime 1 gives show 1 and an empty prefix; 3 gives "a"; 5 gives
        // "ab"; 7 gives show 4 and draws "abc".
        int show = (printTime + 1) / 2;

        tex.SetPixels(clearPixels);
        int[] size;
        string s = printString.Substring(0, show - 1);
        if (printLarge)
        {
            size = gfx.GetTextSize(s, FontType.ConsoleSpeech);
            gfx.AddText(tex, s, 0, 0, printVer, "left");
        }
        else
        {
            size = gfx.GetSmallTextSize(s, SmallFontType.ConsoleText);
            gfx.AddSmallText(tex, s, 0, 0, printVer, "left");
        }
        // The cursor sits right after the drawn prefix, at its measured width.
        printSign.SetPosX(size[0]);
        tex.Apply();

        // Finish once show passes the length. printTime resets to 0, so the blink timing starts
        // fresh.
        if (show > printString.Length)
        {
            printDone = true;
            StopTypeSound();
            printTime = 0;
        }
    }

    /// <summary>
    /// Ends typing immediately and removes the cursor. The texture keeps whatever prefix was drawn
    /// last.
    /// </summary>
    public void StopPrint()
    {
        printDone = true;
        StopTypeSound();
        printTime = 0;
        if (printSign != null)
        {
            printSign.Kill();
            printSign = null;
        }
    }

    /// <summary>
    /// Only one type loop exists at a time. The "TypeSignal" clip must already be loaded into
    /// snd.audioClips, or no sound is played.
    /// </summary>
    public void StartTypeSound()
    {
        if (typeSource == null && snd.audioClips.ContainsKey("TypeSignal"))
        {
            typeSource = snd.GetMenuAudioSource();
            typeSource.clip = snd.audioClips["TypeSignal"];
            typeSource.loop = true;
            typeSource.Play();
        }
    }

    /// <summary>
    /// Returns the loop source to the sound system and forgets it, so StartTypeSound may create a
    /// new one.
    /// </summary>
    public void StopTypeSound()
    {
        snd.ReturnMenuLoop(typeSource);
        typeSource = null;
    }

    /// <summary>
    /// Tears down in order: the type sound, the per-page sprites, the helper components, the car
    /// and screen sprites, then the scene and screen GameObjects, and finally the base page. The
    /// helpers and car sprites are not null-checked, so this expects a completed Init.
    /// </summary>
    public override void Kill()
    {
        StopTypeSound();

        if (hud != null)
        {
            for (int i = 0; i < hud.Length; i++)
                hud[i].Kill();
            hud = null;
        }

        if (interactButtons != null)
        {
            for (int i = 0; i < interactButtons.Length; i++)
                interactButtons[i].Kill();
            interactButtons = null;
        }

        interactSprites = null;

        if (touchButtons != null)
        {
            for (int i = 0; i < touchButtons.Length; i++)
                touchButtons[i].Kill();
            touchButtons = null;
        }

        if (printSign != null)
        {
            printSign.Kill();
            printSign = null;
        }

        if (levelEngage != null)
        {
            levelEngage.Kill();
            levelEngage = null;
        }
        levelEngageSprites = null;
        
        // Each helper is killed before screen and scene are destroyed, because their objects were
        // built with this page and its transforms.
        computerKeys.Kill();
        computerKeys = null;
        computerNoise.Kill();
        computerNoise = null;
        computerFlash.Kill();
        computerFlash = null;
        computerArea.Kill();
        computerArea = null;
        computerText.Kill();
        computerText = null;
        computerBrief.Kill();
        computerBrief = null;
        computerLevel.Kill();
        computerLevel = null;
        carStateHud.Kill();
        carStateHud = null;
        carStateButton.Kill();
        carStateButton = null;
        carStateLights1.Kill();
        carStateLights1 = null;
        carStateLights2.Kill();
        carStateLights2 = null;
        carSpeedometer.Kill();
        carSpeedometer = null;
        if (pauseButton != null)
        {
            pauseButton.Kill();
            pauseButton = null;
        }
        logo.Kill();
        logo = null;

        if (extras != null)
        {
            for (int i = 0; i < 5; i++)
                extras[i].Kill();
            extras = null;
        }

        if (blackTop != null)
        {
            blackTop.Kill();
            blackTop = null;
        }

        if (blackBottom != null)
        {
            blackBottom.Kill();
            blackBottom = null;
        }

        if (arcadeButtons != null)
        {
            for (int i = 0; i < arcadeButtons.Length; i++)
                arcadeButtons[i].Kill();
            arcadeButtons = null;
        }

        if (arcadeHeadline != null)
        {
            arcadeHeadline.Kill();
            arcadeHeadline = null;
        }

        if (highscoreButton != null)
        {
            highscoreButton.Kill();
            highscoreButton = null;
        }


        // Destroying the GameObjects removes anything still parented under screen or scene.
        Object.Destroy(screen);
        screen = null;
        Object.Destroy(scene);
        scene = null;
        sprites = null;
        base.Kill();
    }

    /// <summary>
    /// Runs one frame: the HUD cycle, then the handler for the current status, then music volume,
    /// delayed key release, touch arrow visibility and the typewriter. Statuses with no branch,
    /// such as "killed", run only the shared parts.
    /// </summary>
    public override void Update(bool inUpdateControls)
    {
        time++;
        DoHudAnimation();

        if (status == "intro")
        {
            DoIntro();
        }
        else if (status == "skipIntro")
        {
            DoGoToComputer();
        }
        else if (status == "toArea")
        {
            DoToArea();
        }
        else if (status == "area")
        {
            DoArea();
        }
        else if (status == "toBrief")
        {
            DoToBrief();
        }
        else if (status == "brief")
        {
            DoBrief();
        }
        else if (status == "toLevel")
        {
            DoToLevel();
        }
        else if (status == "level")
        {
            DoLevel();
        }
        else if (status == "toGame")
        {
            DoToGame();
        }
        else if (status == "toExit")
        {
            DoToExit();
        }

        // A handler that ends this page leaves main null, and the remaining per-frame work must
        // not run on it.
        if (main == null)
        {
            return;
        }

        // Example: FadeVolume(0, 1, 60) sets a step of 1/60, so the volume reaches 1 after 60
        // updates, with the last step snapped exactly onto the target.
        if (musicVolume != musicVolumeTarget)
        {
            musicVolume += musicChangeSpeed;
            if (Mathf.Abs(musicVolume - musicVolumeTarget) <= Mathf.Abs(musicChangeSpeed))
                musicVolume = musicVolumeTarget;
            snd.SetMusicVolume(musicVolume);
        }
        // swapMusicTime 1 to 59 scales the volume down to near zero; step 60 starts the map track;
        // steps 61 to 120 scale it back up to musicVolume; step 121 finishes the swap.
        if (swapMusic)
        {
            swapMusicTime++;
            if (swapMusicTime < 60)
            {
                snd.SetMusicVolume((1 - (float)swapMusicTime / 60) * musicVolume);
            }
            else if (swapMusicTime == 60)
            {
                if (arcade)
                    snd.StartMusic("Audio/Music/MainMenu_Arcade", 0);
                else
                    snd.StartMusic("Audio/Music/ComputerTheme", 0);
            }
            else if (swapMusicTime <= 120)
            {
                snd.SetMusicVolume((float)(swapMusicTime - 60) / 60 * musicVolume);
            }
            else
            {
                musicPlaying = "map";
                swapMusic = false;
                swapMusicTime = 0;
            }
        }

        // Releases both virtual keys together when the countdown ends, even when only one of them
        // was pressed by a tap.
        if (releaseKeys > 0)
        {
            releaseKeys--;
            if (releaseKeys == 0)
            {
                rightKeyDown = false;
                computerKeys.RightReleased();
                leftKeyDown = false;
                computerKeys.LeftReleased();
            }
        }

        // In story mode the touch arrows mirror whether the computer's left and right keys are
        // currently active.
        if (touchButtonsActive && !arcade)
        {
            touchButtons[0].SetActive(computerKeys.leftKey.isActive);
            touchButtons[1].SetActive(computerKeys.rightKey.isActive);
        }

        // Runs last, after any state change made this frame, including a StopPrint called by a
        // Start method.
        DoPrint();
    }

    /// <summary>
    /// A 27-step dashboard cycle. At steps 0, 9 and 18 the HUD frame and both light sprites rotate,
    /// and the speedometer flickers at 4, 14 and 22. Example: hudTime 31 gives 31 % 27 = 4, so only
    /// the speedometer changes.
    /// </summary>
    private void DoHudAnimation()
    {
        hudTime++;
        switch (hudTime % 27)
        {
            case 0:
                carStateHud.SetSprite(sprites[2]);
                carSpeedometer.SetSprite(null);

                carStateButton.SetSprite(null);
                carStateLights1.SetSprite(sprites[6]);
                carStateLights2.SetSprite(sprites[15]);
                break;
            case 4:
                carSpeedometer.SetSprite(sprites[13]);
                break;
            case 9:
                carStateHud.SetSprite(sprites[11]);
                carSpeedometer.SetSprite(null);

                carStateLights1.SetSprite(sprites[10]);
                carStateLights2.SetSprite(sprites[6]);
                break;
            case 14:
                carSpeedometer.SetSprite(sprites[13]);
                break;
            case 18:
                carStateHud.SetSprite(sprites[41]);
                carSpeedometer.SetSprite(sprites[17]);

                carStateLights1.SetSprite(sprites[15]);
                carStateLights2.SetSprite(sprites[10]);
                break;
            case 22:
                carSpeedometer.SetSprite(sprites[13]);
                break;
        } 
    }

    /// <summary>
    /// Plays the engage sound and asks the main menu to load the level at once, without the toGame
    /// fade.
    /// </summary>
    public void StartGame()
    {
        snd.PlayMenuSound("Engage");
        mainMenu.StartLoadLevel();
    }

    /// <summary>
    /// Fades music to 0 over 60 updates, but starts loading at update 40, before the fade
    /// completes. Setting status to "killed" stops any further state handler.
    /// </summary>
    private void DoToGame()
    {
        if (time == 1)
            FadeVolume(0, 60);
        if (time >= 40)
        {
            status = "killed";
            mainMenu.StartLoadLevel();
        }
    }

    /// <summary>
    /// Stops typing, plays the shutdown voice and fades the screen in. DoToExit then fades music,
    /// stops it at update 60 and returns to the main menu at 90.
    /// </summary>
    public void StartExit()
    {
        StopPrint();
        snd.PlaySoundFromAssetBundle( "audio/gui/computermap/voice", "ShuttingDown");
        status = "toExit";
        time = 0;
        main.GetFade().FadeIn();
    }

    private void DoToExit()
    {
        if (time == 1)
            FadeVolume(0, 60);

        if (time == 60)
        {
            snd.StopMusic();
        }

        if (time >= 90)
        {
            status = "killed";
            main.StartMainMenu();
        }
    }

    /// <summary>
    /// Removes the player-two prompt and disables keys before the brief transition, so input during
    /// the timeline reaches nothing.
    /// </summary>
    public void StartToBrief()
    {
        mainMenu.RemovePlayerTwoPrompt();
        computerKeys.InActivateKeys();
        StopPrint();
        status = "toBrief";
        time = 0;
    }

    /// <summary>
    /// Brief transition timeline: at update 5 the monitor sprite and "initializing" text reappear;
    /// at 30 the text hides and noise starts; at 49 noise stops; at 50 the brief starts and time
    /// resets.
    /// </summary>
    private void DoToBrief()
    {
        computerText.FrameEvent();
        computerNoise.FrameEvent();
        if (time == 5)
        {
            gfx.SetSprite(screen, sprites[24]);
            computerText.StartText("initializing", 8 * 13 + 12, 8 * 10 + 1);
        }
        if (time == 30)
        {
            computerText.HideText();
            computerNoise.Start();
        }
        if (time == 49)
        {
            computerNoise.Stop();
        }
        if (time == 50)
        {
            computerBrief.Start(false);
            status = "brief";
            time = 0;
        }
    }

    private void DoBrief()
    {
        computerBrief.FrameEvent();
    }

    /// <summary>
    /// Starts the area transition with keys disabled. DoStartArea turns the exit button back on.
    /// </summary>
    public void StartToArea()
    {
        StopPrint();
        status = "toArea";
        time = 0;
        computerKeys.InActivateKeys();
    }

    /// <summary>
    /// Arcade starts the area on the first update and fades the screen out. Story mode shows noise
    /// first and starts the area at update 20.
    /// </summary>
    private void DoToArea()
    {
        if (arcade && time == 1)
        {
            DoStartArea();
            main.GetFade().FadeOut();
        }
        else
        {
            computerNoise.FrameEvent();
            if (time == 1)
            {
                computerNoise.Start();
            }
            if (time == 20)
            {
                DoStartArea();
            }
        }
    }
    
    /// <summary>
    /// Reports the score, then opens the area screen. In arcade with a completed area it hands over
    /// to highscore submission instead, and status stays "toArea".
    /// </summary>
    private void DoStartArea()
    {
        main.gameData.ReportScore();

        if (arcade && main.gameData.GetMapStatus() == "areacomplete")
        {
            main.mainMenu.StartSubmitHighscore();
            return;
        }

        gfx.SetSprite(screen, null);
        // Stops the noise started by DoToArea. The arcade path never started it.
        computerNoise.Stop();
        computerArea.Start();
        computerKeys.SetExitButton(true);
        status = "area";
        time = 0;

        // Labels are rebuilt after status becomes "area", so engage reads "enter".
        UpdateInteractionButtons();
    }

    /// <summary>
    /// Starts the move to the level list. DoToLevel runs the noise timeline, or the fade timeline
    /// in arcade.
    /// </summary>
    public void StartToLevel()
    {
        StopPrint();
        status = "toLevel";
        time = 0;
    }

    /// <summary>
    /// Story timeline: noise from update 1 to 19, then the level list opens at 20.
    /// </summary>
    private void DoToLevel()
    {
        if (arcade)
        {
            DoToArcadeLevel();
            return;
        }
        
        computerNoise.FrameEvent();
        if (time == 1)
        {
            computerNoise.Start();
        }
        if (time == 19)
        {
            computerNoise.Stop();
        }
        if (time == 20)
        {
            DoStartLevel();
        }
    }

    /// <summary>
    /// Picks which level the list opens on. The default is 0. If the level helper reports that the
    /// bounty comes last, its bountyNr is used, except that level 4 falls back to 0 when its state
    /// is "killed".
    /// </summary>
    private void DoStartLevel()
    {
        main.gameData.SetLevelNr(0);
        if (computerLevel.BountyLast())
        {
            main.gameData.SetLevelNr(computerLevel.bountyNr);
            if (main.gameData.levelNr == 4 && main.gameData.GetCurrentLevelState() == "killed")
                main.gameData.SetLevelNr(0);
        }
        gfx.SetSprite(screen, null);
        computerLevel.Start();
        status = "level";
        time = 0;

        // Labels are rebuilt after status becomes "level", so engage reads "engage" unless the
        // level helper's status is "show".
        UpdateInteractionButtons();
    }

    /// <summary>
    /// Arcade transition: hide the headline and area buttons and fade in over 20 updates; at update
    /// 20 open the level list and fade out over 20.
    /// </summary>
    private void DoToArcadeLevel()
    {
        if (time == 1)
        {
            arcadeHeadline.SetActive(false);
            ShowArcadeButtons(false);
            main.GetFade().FadeIn(null, 20);
        }
        if (time == 20)
        {
            DoStartLevel();
            main.GetFade().FadeOut(null, 20);
        }
    }

    private void DoLevel()
    {
        computerFlash.FrameEvent();
        computerLevel.FrameEvent();
    }

    /// <summary>
    /// Fixed positions in the loaded sprite set, which the level and area helpers can ask for.
    /// </summary>
    public Sprite GetSkullSprite()
    {
        return sprites[45];
    }

    public Sprite GetLockSprite()
    {
        return sprites[46];
    }

    /// <summary>
    /// The text helper animates on every intro update, whatever the sub-state.
    /// </summary>
    private void DoIntro()
    {
        computerText.FrameEvent();

        if (introStatus == "waitIntro")
        {
            DoWaitIntro();
        }
        else if (introStatus == "goToComputer")
        {
            DoGoToComputer();
        }
        else if (introStatus == "noise1")
        {
            DoNoise1();
        }
        else if (introStatus == "password")
        {
            DoPassword();
        }
        else if (introStatus == "noise2")
        {
            DoNoise2();
        }
        else if (introStatus == "logo")
        {
            DoLogo();
        }
    }

    /// <summary>
    /// Holds the still scene for 60 updates before the slide begins.
    /// </summary>
    private void DoWaitIntro()
    {
        if (time > 60)
        {
            introStatus = "goToComputer";
            time = 0;
        }
    }

    /// <summary>
    /// Applies the slide each update. When it ends, skipIntro leads to the area or the level list,
    /// and the normal intro continues into noise1. The skipIntro branch sets introStatus so that
    /// later frames never return to noise1.
    /// </summary>
    private void DoGoToComputer()
    {
        gfx.SetPosX(scene, easeX.FrameEvent());
        if (easeX.IsDone())
        {
            if (status == "skipIntro")
            {
                UpdateHud();
                introStatus = "logo";
                gfx.SetSprite(screen, null);

                // A skipIntro map status is used up here and replaced with "area" before the area
                // transition starts.
                if (main.gameData.GetMapStatus() == "skipIntro")
                {
                    main.gameData.SetMapStatus("area");
                    StartToArea();
                }
                else
                {
                    status = "level";
                    time = 0;
                }
                return;
            }

            computerNoise.Start();
            introStatus = "noise1";
            time = 0;
            computerText.HideText();
        }
    }

    /// <summary>
    /// Noise for 30 updates, then the password line appears.
    /// </summary>
    private void DoNoise1()
    {
        computerNoise.FrameEvent();
        if (time == 30)
        {
            computerNoise.Stop();
            introStatus = "password";
            time = 0;
            computerText.StartText("password: **********", 35, 27, false);
        }
    }

    /// <summary>
    /// Password timeline: "connecting" at update 30, its text animated only between updates 41 and
    /// 54, the welcome line at 70, then noise2 starts at 120.
    /// </summary>
    private void DoPassword()
    {
        if (time == 30)
        {
            computerText.StartText("connecting............................", 35, 35, false);
        }
        if (time > 40 && time < 55)
        {
            computerText.FrameEvent();
        }
        if (time == 70)
        {
            computerText.StartText("welcome to shimamoto network", 35, 35, false);
        }
        if (time == 120)
        {
            computerNoise.Start();
            introStatus = "noise2";
            time = 0;
            computerText.HideText();
        }
    }

    /// <summary>
    /// Noise for 20 updates, then the logo appears with the welcome voice.
    /// </summary>
    private void DoNoise2()
    {
        computerNoise.FrameEvent();
        if (time >= 20)
        {
            computerNoise.Stop();
            time = 0;
            introStatus = "logo";
            logo.SetActive(true);
            snd.PlaySoundFromAssetBundle( "Audio/GUI/ComputerMap/Voice", "Welcome");
        }
    }

    /// <summary>
    /// The logo stays for 100 updates; at 110 the HUD is built and the area screen opens.
    /// </summary>
    private void DoLogo()
    {
        if (time == 100)
        {
            logo.SetActive(false);
        }
        if (time == 110)
        {
            UpdateHud();
            SetMapStart();
        }
    }

    // AREA
    private void GoToUnlockedArea()
    {
        // Arcade keeps the current area number and only re-applies it. Story mode picks the
        // highest area that is not "locked", scanning down from the last. Index 0 is never tested
        // and is the fallback; for example, with states unlocked, unlocked, unlocked, locked,
        // locked the result is 2.
        if (main.gameData.gameMode == GameMode.Arcade)
        {
            main.gameData.SetAreaNr(main.gameData.areaNr);    
            return;
        }

        main.gameData.SetAreaNr(0);
        for (int i = main.gameData.areaData.Count - 1; i > 0; i--)
        {
            if (main.gameData.GetAreaState(i) != "locked")
            {
                main.gameData.SetAreaNr(i);
                break;
            }
        }
    }

    /// <summary>
    /// Opens the area screen at the end of the intro, with the exit button on and the player-two
    /// prompt turned off.
    /// </summary>
    private void SetMapStart()
    {
        GoToUnlockedArea();
        time = 0;
        gfx.SetSprite(screen, null);
        computerArea.Start();
        computerKeys.SetExitButton(true);
        mainMenu.PromptPlayerTwo(false);
        status = "area";

        UpdateInteractionButtons();
    }

    private void DoArea()
    {
        computerFlash.FrameEvent();
        computerArea.FrameEvent();
    }

    // Controls
    protected override bool InputDenied(int player)
    {
        // Input is accepted from any player when controller is 0. Otherwise only the owning
        // controller's input passes.
        if (player != controller && controller != 0)
            return true;
        return false;
    }

    /// <summary>
    /// Left and right are ignored in the arcade level list. leftKeyDown and rightKeyDown record the
    /// held state for the computer keys.
    /// </summary>
    public override bool ClickLeft(int player)
    {
        if (InputDenied(player))
            return false;
        if (arcade && status == "level")
            return false;
        leftKeyDown = true;
        computerKeys.LeftClicked();
        return true;
    }

    public override bool ClickRight(int player)
    {
        if (InputDenied(player))
            return false;
        if (arcade && status == "level")
            return false;
        rightKeyDown = true;
        computerKeys.RightClicked();
        return true;
    }

    /// <summary>
    /// Up and down presses only animate the computer keys. The level helper acts on the release.
    /// </summary>
    public override bool ClickUp(int player)
    {
        if (InputDenied(player))
            return false;
        computerKeys.UpClicked();
        return true;
    }

    public override bool ClickDown(int player)
    {
        if (InputDenied(player))
            return false;
        computerKeys.DownClicked();
        return true;
    }

    public override bool ClickLeftRelease(int player)
    {
        if (InputDenied(player))
            return false;
        if (arcade && status == "level")
            return false;
        leftKeyDown = false;
        computerKeys.LeftReleased();
        return true;
    }

    public override bool ClickRightRelease(int player)
    {
        if (InputDenied(player))
            return false;
        if (arcade && status == "level")
            return false;
        rightKeyDown = false;
        computerKeys.RightReleased();
        return true;
    }

    /// <summary>
    /// The level selection changes on release, and only while status is "level".
    /// </summary>
    public override bool ClickUpRelease(int player)
    {
        if (InputDenied(player))
            return false;
        if (status == "level")
            computerLevel.ChangeUp();
        computerKeys.UpReleased();
        return true;
    }

    public override bool ClickDownRelease(int player)
    {
        if (InputDenied(player))
            return false;
        if (status == "level")
            computerLevel.ChangeDown();
        computerKeys.DownReleased();
        return true;
    }

    /// <summary>
    /// Button 2 opens intel in the level list, or the highscore screen in the arcade area screen.
    /// Only button 0 goes on to the enter key. In the brief, skipTrigger fires once per press
    /// because skipClicked stays set until the release clears it.
    /// </summary>
    public override bool ClickStart(int player, int button)
    {
        if (InputDenied(player))
            return false;
        if (button == 2 && status == "level")
        {
            computerLevel.ClickIntel();
            return false;
        }
        if (arcade && button == 2 && status == "area")
        {
            main.mainMenu.StartHighscoreFromComputerMap();
            return true;
        }
        if (button != 0)
            return false;
        
        computerKeys.EnterClicked();
        if (status == "brief")
        {
            if (!computerBrief.skipClicked)
                computerBrief.skipTrigger = true;
            computerBrief.skipClicked = true;
        }

        return false;
    }

    /// <summary>
    /// A release is ignored unless a matching enter press was registered, so a stray release cannot
    /// trigger an action. In the level list under touch, status "show" opens intel unless
    /// engageForce asks for a start.
    /// </summary>
    public override bool ClickStartRelease(int player, int button)
    {
        if (InputDenied(player) || button != 0 || !computerKeys.enterPressed)
            return false;

        computerKeys.EnterReleased();
        if (status == "area")
            computerArea.ClickStart();
        else if (status == "brief")
        {
            computerBrief.skipClicked = false;
            computerKeys.InActivateKeys();
        }
        else if (status == "level")
        {
            if (computerLevel.status == "show" && touchButtonsActive && !engageForce)
                computerLevel.ClickIntel();
            else
                computerLevel.ClickStart();
        }
        return true;
    }

    /// <summary>
    /// Only marks the back key pressed. The action happens in ClickBackRelease, after checking that
    /// this page is still the active menu.
    /// </summary>
    public override bool ClickBack(int player)
    {
        if (InputDenied(player))
            return false;
        computerKeys.BackClicked();
        return false;
    }

    /// <summary>
    /// Arcade always pauses. Story mode asks before leaving from the area screen, with music
    /// paused, and passes back to the level helper from the level list.
    /// </summary>
    public override bool ClickBackRelease(int player)
    {
        if (InputDenied(player) || !computerKeys.backPressed)
            return false;
        computerKeys.BackReleased();
        if (mainMenu.active != this)
            return false;

        if (arcade)
        {
            StartPause();
        }
        else if (status == "area")
        {
            snd.PauseMusic(true);
            mainMenu.DisplayQuestion("ToMenu", main.gameText.GetString("exitMapMessage"));
        }
        else if (status == "level")
        {
            computerLevel.ClickBack();
        }
        return true;
    }

    /// <summary>
    /// The gamepad start button pauses only in area, level or brief. During transitions it is
    /// refused.
    /// </summary>
    public override bool ClickGamepadStart(int player)
    {
        if (InputDenied(player))
            return false;

        if (status == "area" || status == "level" || status == "brief")
        {            
            StartPause();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Exit goes straight to pause from area or brief, or from the level list when the area is not
    /// shown. Any other case is handled as a normal back release.
    /// </summary>
    public override bool ClickExitRelease(int player)
    {
        if (InputDenied(player))
            return false;

        if (computerKeys.backPressed)
        {
            if (status == "area" || status == "brief" || 
                (status == "level" && !main.gameData.GetAreaShown()))
            {
                computerKeys.BackReleased();
                StartPause();
                return true;
            }
        }
        return ClickBackRelease(player);
    }

    /// <summary>
    /// Music pauses here. AnswerQuestion, or the pause menu, has to resume it.
    /// </summary>
    public void StartPause()
    {
        snd.PauseMusic(true);
        mainMenu.AddSubMenu(new MapPauseMenu(), true);
    }

    /// <summary>
    /// Tests whether the touch falls within the monitor's 311x171 region, measured right of and
    /// below the screen object's position in touch coordinates.
    /// </summary>
    private bool TouchInScreen(Touch touch)
    {
        Vector2 butPos = new Vector2(screen.transform.position.x, screen.transform.position.y);
        if (touch.position.x > butPos.x && touch.position.y < butPos.y &&
            touch.position.x < butPos.x + 311 * gfx.myRes && touch.position.y > butPos.y - 171 * gfx.myRes)
            return true;
        return false;
    }

    /// <summary>
    /// Ends a drag. Outside area and level, any drag counts as an enter tap. A move of more than a
    /// quarter of gfx.cm to the left steps right, one to the right steps left, and anything shorter
    /// is a tap, which presses enter only when dragShort is set.
    /// </summary>
    private void DragEnd(Touch touch)
    {
        dragId = -1;

        if (status != "area" && status != "level")
        {
            ClickStart(1, 0);
            ClickStartRelease(1, 0);
            return;
        }

        if (drag.x > touch.position.x + gfx.cm * 0.25f)
        {
            if (status == "area" && computerArea.status == "selectStage")
            {
                computerArea.StartMoveRight();
                computerArea.DragEnd();
            }
            if (status == "level" &&
                (computerLevel.status == "show" || computerLevel.status == "brief"))
            {
                computerLevel.ClickRight();
                computerLevel.DragEnd();
            }
        }
        else if (drag.x < touch.position.x - gfx.cm * 0.25f)
        {
            if (status == "area" && computerArea.status == "selectStage")
            {
                computerArea.StartMoveLeft();
                computerArea.DragEnd();
            }
            if (status == "level" && computerLevel.status == "show")
            {
                computerLevel.ClickLeft();
                computerLevel.DragEnd();
            }
        }
        else
        {
            if (status == "area")
                computerArea.DragEnd();
            if (status == "level")
                computerLevel.DragEnd();

            if (dragShort)
            {
                dragShort = false;
                SetPrintVer(3);
                ClickStart(1, 0);
                ClickStartRelease(1, 0);
            }
        }
    }

    /// <summary>
    /// A new touch is handled like a move so that button highlighting begins at once. It never
    /// reports the touch as handled.
    /// </summary>
    public override bool TouchBegin(Touch touch)
    {
        TouchMove(touch);
        return false;
    }
    /// <summary>
    /// Tracks a finger over the screen. It highlights the arrow or label under it, starts or ends
    /// drag-selection in the middle zone, treats any touch in the brief as enter, and highlights
    /// the arcade engage button. Returns true only when a label, the engage button or the brief
    /// handled it.
    /// </summary>
    public override bool TouchMove(Touch touch)
    {
        if (!touchButtonsActive)
            return false;

        float x = touch.position.x;
        float y = touch.position.y;
        // Converts to screen-local menu units: sX to the right of the screen object and sY
        // downward, so 0 < sY < 129 is the monitor's upper band.
        int sX = (int)((x - screen.transform.position.x) / gfx.maxRes);
        int sY = -(int)((y - screen.transform.position.y) / gfx.maxRes);

        int onButton = -1;

        // Zones in that band: active left arrow at -30..80, active right arrow at 240..350, and
        // the middle 80..240 as the drag area. The arrows are checked first, and only while
        // active.
        if (sY > 0 && sY < 129)
        {
            if (touchButtons[0].isActive && sX > -30  && sX < 80)
            {
                onButton = 1000;
            }
            else if (touchButtons[1].isActive && sX < 350 && sX > 240)
            {
                onButton = 1001;
            }
            else if (sX >= 80 && sX <= 240)
            {
                onButton = 1002;
            }
        }

        // Each arrow remembers one fingerId. It shows the pressed image while that finger is over
        // it and reverts as soon as the finger leaves.
        if (onButton == 1000 && touchButtons[0].version != touch.fingerId)
        {
            touchButtons[0].version = touch.fingerId;
            touchButtons[0].SetSprite(mainMenu.hudSprites[110]);
        }
        else if (onButton != 1000 && touchButtons[0].version == touch.fingerId)
        {
            touchButtons[0].version = -1;
            touchButtons[0].SetSprite(mainMenu.hudSprites[108]);
        }

        if (onButton == 1001 && touchButtons[1].version != touch.fingerId)
        {
            touchButtons[1].version = touch.fingerId;
            touchButtons[1].SetSprite(mainMenu.hudSprites[111]);
        }
        else if (onButton != 1001 && touchButtons[1].version == touch.fingerId)
        {
            touchButtons[1].version = -1;
            touchButtons[1].SetSprite(mainMenu.hudSprites[109]);
        }

        // Labels hit-test in world units with 12 units of slack. Pressing one clears the others,
        // so at most one label is held; a finger that slides off releases its label.
        for (int i = 0; i < interactButtons.Length; i++)
        {
            if (Mathf.Abs(interactButtons[i].renderer.bounds.center.x - x) < interactButtons[i].renderer.bounds.extents.x + 12 &&
                    Mathf.Abs(interactButtons[i].renderer.bounds.center.y - y) < interactButtons[i].renderer.bounds.extents.y + 12)
            {
                interactButtons[i].version = touch.fingerId;
                interactButtons[i].SetSprite(interactSprites[i * 2 + 1]);
                for (int j = 0; j < interactButtons.Length; j++)
                    if (j != i)
                    {
                        interactButtons[j].version = -1;
                        interactButtons[j].SetSprite(interactSprites[j * 2]);
                    }
                return true;
            }
            else if (interactButtons[i].version == touch.fingerId)
            {
                interactButtons[i].version = -1;
                interactButtons[i].SetSprite(interactSprites[i * 2]);
            }
        }


        // Entering the middle zone starts a drag-select only if the helper accepts it. Leaving the
        // zone ends the selection, and in the level list the cursor version is reset to 3.
        if (status == "area")
        {
            if (onButton == 1002 && !touchSelected && computerArea.StartDrag())            
                touchSelected = true;            
            else if (onButton != 1002 && touchSelected)
            {
                computerArea.DragEnd();
                touchSelected = false;
            }

            if (arcade)
                computerArea.TouchMoveArcade(touch);
        }
        else if (status == "level")
        {
            if (onButton == 1002 && !touchSelected && computerLevel.StartDrag())
                touchSelected = true;
            else if(onButton != 1002 && touchSelected)
            {
                computerLevel.DragEnd();
                SetPrintVer(3);
                touchSelected = false;
            }
        }

        // Any touch in the brief is enter press plus release. The release is skipped if the press
        // changed status to "kill".
        if (status == "brief")
        {
            bool handled = ClickStart(1, 0);
            if (status != "kill")
                ClickStartRelease(1, 0);
            return handled;
        }

        // The engage button's pressed area extends 70 units either side of its centre and 40 units
        // above and below.
        if (arcade && status == "level" && levelEngage.isActive)
        {
            if (Mathf.Abs(x - levelEngage.renderer.bounds.center.x) / maxRes < 70)
            {
                if (Mathf.Abs(y - levelEngage.renderer.bounds.center.y) / maxRes < 40)
                {
                    levelEngage.SetSprite(levelEngageSprites[1]);
                    return true;
                }
            }
            levelEngage.SetSprite(levelEngageSprites[0]);
        }

        return false;
    }
    /// <summary>
    /// Resolves a lifted finger in order: arcade highscore zone, pause corner, arrows, touch
    /// labels, level or arcade hits, drag-select, drag end, and finally the on-screen computer
    /// keys. The first match handles the touch.
    /// </summary>
    public override bool TouchEnd(Touch touch)
    {
        float x = touch.position.x;
        float y = touch.position.y;

        // In the arcade area screen, a tap in the middle third of the screen width opens the
        // highscore screen.
        if (arcade && status == "area")
        {
            float w = gfx.screenWidth / 3;
            if (x > w && x < w * 2)
                if (y > -30 * maxRes)
                {
                    main.mainMenu.StartHighscoreFromComputerMap();
                    return true;
                }
        }

        // A lift with x in the last 30 units of the screen width (scaled by maxRes) pauses the
        // game and clears the right arrow's pressed state.
        if (x > gfx.screenWidth - 30 * gfx.maxRes && y > -30 * gfx.maxRes)
        {
            touchButtons[1].version = -1;
            touchButtons[1].SetSprite(mainMenu.hudSprites[109]);
            StartPause();
            return true;
        }

        // Lifting the finger that held an arrow acts as a key press. releaseKeys lets it go five
        // updates later.
        if (touchButtons[0].version == touch.fingerId)
        {
            touchButtons[0].version = -1;
            touchButtons[0].SetSprite(mainMenu.hudSprites[108]);
            releaseKeys = 5;
            return ClickLeft(1);
        }
        else if (touchButtons[1].version == touch.fingerId)
        {
            touchButtons[1].version = -1;
            touchButtons[1].SetSprite(mainMenu.hudSprites[109]);
            releaseKeys = 5;
            return ClickRight(1);
        }


        // Label actions fire only if no drag is in progress (dragId -1).
        if (touchButtonsActive)
        {
            for (int i = 0; i < interactButtons.Length; i++)
            {
                if (interactButtons[i].version == touch.fingerId)
                {
                    interactButtons[i].version = -1;
                    interactButtons[i].SetSprite(interactSprites[i * 2]);
                    if (dragId == -1)
                    {
                        switch (i)
                        {
                            case 0:
                                bool handled = ClickBack(1);
                                if (status != "kill")
                                    ClickBackRelease(1);
                                return handled;
                            // Engage: in the level helper's info or brief state it acts as enter;
                            // in any other level state it opens intel; elsewhere it forces a start
                            // through engageForce, which is cleared again right after.
                            case 1:
                                if (computerLevel.status == "info" || computerLevel.status == "brief")
                                {
                                    handled = ClickStart(1, 0);
                                    if (status != "kill")
                                        ClickStartRelease(1, 0);
                                    return handled;
                                }
                                if (status == "level")
                                {
                                    computerLevel.ClickIntel();
                                    return false;
                                }
                                engageForce = true;
                                handled = ClickStart(1, 0);
                                if (status != "kill")
                                    ClickStartRelease(1, 0);
                                engageForce = false;
                                return handled;
                            case 2:
                                if (status == "level")
                                {
                                    computerLevel.ClickIntel();
                                }
                                return false;
                        }
                    }
                }
            }

            // Taps inside the monitor in the level list go to the level helper first, after
            // resetting the cursor version to 3.
            if (status == "level" && TouchInScreen(touch))
            {
                SetPrintVer(3);
                if (computerLevel.TouchEnd(touch))
                    return true;
            }

            if (status == "area" && arcade && computerArea.TouchEnd(touch))
                return true;

            if (arcade && status == "level" && levelEngage.isActive)
            {
                if (Mathf.Abs(x - levelEngage.renderer.bounds.center.x) / maxRes < 70)
                {
                    if (Mathf.Abs(y - levelEngage.renderer.bounds.center.y) / maxRes < 40)
                    {
                        computerLevel.ClickStart();
                        return true;
                    }
                }
            }
        }

        // Lifting after a drag-select confirms it: the level list releases the held bounty and
        // opens intel, the area screen presses enter, and a brief in the level helper also gets
        // enter.
        if (touchSelected)
        {
            touchSelected = false;
            if (status == "level")
            {
                computerLevel.UnHoldBounty();
                computerLevel.ClickIntel();
            }
            if (status == "area")
            {
                ClickStart(1, 0);
                if (status != "kill")
                    ClickStartRelease(1, 0);
            }
            if (computerLevel != null && computerLevel.status == "brief")
            {
                ClickStart(1, 0);
                if (status != "kill")
                    ClickStartRelease(1, 0);
            }
            return false;
        }

        // A touch that is not the tracked drag is tested against the four computer keys' sprite
        // bounds.
        if (dragId == touch.fingerId)
        {
            DragEnd(touch);
        }
        else
        {
            if (Mathf.Abs(computerKeys.leftKey.renderer.bounds.center.x - x) < computerKeys.leftKey.renderer.bounds.extents.x &&
                    Mathf.Abs(computerKeys.leftKey.renderer.bounds.center.y - y) < computerKeys.leftKey.renderer.bounds.extents.y)
            {
                releaseKeys = 5;
                ClickLeft(1);
                return true;
            }
            if (Mathf.Abs(computerKeys.rightKey.renderer.bounds.center.x - x) < computerKeys.rightKey.renderer.bounds.extents.x &&
                    Mathf.Abs(computerKeys.rightKey.renderer.bounds.center.y - y) < computerKeys.rightKey.renderer.bounds.extents.y)
            {
                releaseKeys = 5;
                ClickRight(1);
                return true;
            }
            if (Mathf.Abs(computerKeys.backKey.renderer.bounds.center.x - x) < computerKeys.backKey.renderer.bounds.extents.x &&
                    Mathf.Abs(computerKeys.backKey.renderer.bounds.center.y - y) < computerKeys.backKey.renderer.bounds.extents.y)
            {
                ClickBack(1);
                ClickBackRelease(1);
                return true;
            }
            if (Mathf.Abs(computerKeys.enterKey.renderer.bounds.center.x - x) < computerKeys.enterKey.renderer.bounds.extents.x &&
                    Mathf.Abs(computerKeys.enterKey.renderer.bounds.center.y - y) < computerKeys.enterKey.renderer.bounds.extents.y)
            {
                bool handled = ClickStart(1, 0);
                if (status != "kill")
                    ClickStartRelease(1, 0);
                return handled;
            }
        }

        return false;
    }

    /// <summary>
    /// A swipe mostly along x acts as left or right with the delayed release; a negative width
    /// gives right. Otherwise a non-negative height gives up and a negative one gives down.
    /// </summary>
    public override void Swipe(float inWidth, float inHeight)
    {
        if (Mathf.Abs(inWidth) >= Mathf.Abs(inHeight))
        {
            releaseKeys = 5;
            if (inWidth < 0)
                ClickRight(1);
            else
                ClickLeft(1);
        }
        else
        {
            if (inHeight >= 0)
                ClickUp(1);
            else
                ClickDown(1);
        }

    }

    /// <summary>
    /// During waitIntro or goToComputer, any key skips the rest of the slide: the scene jumps to
    /// the end of the ease and the area transition begins. Later intro sub-states are not
    /// skippable.
    /// </summary>
    public override bool ClickAnykey()
    {
        if (status == "intro")
        {
            if (introStatus == "waitIntro" || introStatus == "goToComputer")
            {
                GoToUnlockedArea();
                UpdateHud();
                status = "toArea";
                time = 0;
                gfx.SetPosX(scene, easeX.endVal);
                computerText.HideText();
            }
        }
        return base.ClickAnykey();
    }

    /// <summary>
    /// Switching to two players with no character chosen for player two opens the character menu.
    /// Otherwise the prompt is cleared and the HUD rebuilt for the new player count.
    /// </summary>
    public override bool ChangedPlayerNumber()
    {
        if (main.gameData.players == 2 && main.gameData.player2Character == Character.None)
        {
            mainMenu.StartChoosePlayerMenu(menuId);
            return true;
        }

        mainMenu.PromptPlayerTwo(false);
        UpdateHud();

        return false;
    }

    /// <summary>
    /// The shared selector skull is hidden while this page is listed.
    /// </summary>
    public override void UpdateList()
    {
        if (mainMenu.selectorSkull != null)
            mainMenu.selectorSkull.SetActive(false);
    }

    /// <summary>
    /// Answering yes to the exit question starts the exit. No resumes music only when no pause menu
    /// remains open.
    /// </summary>
    public override void AnswerQuestion(string inCallback, bool inAnswer)
    {
        if (inCallback == "ToMenu")
        {
            if (inAnswer)
            {
                StartExit();
                return;
            }
            else if (mainMenu.paused.Count == 0)
            {
                snd.ResumeMusic();
            }
        }
    }

    /// <summary>
    /// Rebuilds the bottom HUD from scratch and then refreshes the pause button. Positions are in
    /// menu units, where screenWidth / (maxRes * 2) is half the view width, so the negative value
    /// is the left edge.
    /// </summary>
    public void UpdateHud()
    {
        string s;
        int[] size;
        Sprite sprite;
        if (hud != null)
        {
            for (int i = 0; i < hud.Length; i++)
                hud[i].Kill();
            hud = null;
        }

        
        // One player gets 5 entries; two players get 7, with player two's icon and name
        // right-aligned at indices 5 and 6.
        if (main.gameData.players == 1)
        {
            hud = new SpriteObject[5];
            s = "×" + main.gameData.continues.ToString();
            size = gfx.GetSmallTextSize(s, SmallFontType.ConsoleText);
        }
        else
        {
            hud = new SpriteObject[7];

            if (main.gameData.player2Character == Character.Mamba)
            {
                sprite = mainMenu.hudSprites[54];
                s = "p2 анна конда";
            }
            else if (main.gameData.player2Character == Character.SawJaw)
            {
                sprite = mainMenu.hudSprites[55];
                s = "p2 джон резчик";
            }
            else if (main.gameData.player2Character == Character.MowMan)
            {
                sprite = mainMenu.hudSprites[56];
                s = "p2 косильщик";
            }
            else
            {
                sprite = null;
                s = "";
            }
            size = gfx.GetSmallTextSize(s, SmallFontType.ConsoleText);
            // Right-aligned: the text ends 10 units from the right edge and the icon sits 19 units
            // left of it. An unknown character gives a null icon and empty text.
            hud[5] = new SpriteObject(main, "p1Icon", sprite,
                gfx.screenWidth / (gfx.maxRes * 2) - size[0] - 29, 
                -gfx.screenHeight / (gfx.maxRes * 2) + 6, mainMenu.go.transform, "Menu", 101);
            hud[6] = new SpriteObject(main, "p1Text",
                gfx.GetSmallTextSprite(s, SmallFontType.ConsoleText, size),
                gfx.screenWidth / (gfx.maxRes * 2) - size[0] - 10,
                -gfx.screenHeight / (gfx.maxRes * 2) + 10, mainMenu.go.transform, "Menu", 101);
        }

        // Continues are shown as two digits, e.g. 3 becomes "×03". Icon and text end just left of
        // centre, both created inactive.
        s = "×" + main.gameData.continues.ToString("00");
        size = gfx.GetSmallTextSize(s, SmallFontType.ConsoleText);
        hud[0] = new SpriteObject(main, "ContinueIcon", mainMenu.hudSprites[52], 
            0 - size[0] - 34, -gfx.screenHeight / (gfx.maxRes * 2) + 5, mainMenu.go.transform, "Menu", 101, 1, 1, false);
        hud[1] = new SpriteObject(main, "ContinueText", 
            gfx.GetSmallTextSprite(s, SmallFontType.ConsoleText, size),
            0 - size[0] - 10, -gfx.screenHeight / (gfx.maxRes * 2) + 10, mainMenu.go.transform, "Menu", 101, 1, 1, false);
        // The score sprite starts empty. Its width is measured from a seven-digit placeholder to
        // centre it, and it is active only in arcade.
        s = "#0#" + main.gameText.GetString("highscore") + ": 0000000";
        size = gfx.GetSmallTextSize(s, SmallFontType.HudBlack);
        hud[2] = new SpriteObject(main, "ScoreText", null, -size[0] / 2, 
            -gfx.screenHeight / (gfx.maxRes * 2) + 10, 
            mainMenu.go.transform, "Menu", 101, 1, 1, main.gameData.gameMode == GameMode.Arcade);

        if (main.gameData.player1Character == Character.Mamba)
        {
            sprite = mainMenu.hudSprites[54];
            s = "анна конда";
        }
        else if (main.gameData.player1Character == Character.SawJaw)
        {
            sprite = mainMenu.hudSprites[55];
            s = "джон резчик";
        }
        else if (main.gameData.player1Character == Character.MowMan)
        {
            sprite = mainMenu.hudSprites[56];
            s = "косильщик";
        }
        else
        {
            sprite = null;
            s = "";
        }
        // With two players the player one name gets a "p1 " prefix, matching "p2 " on the right.
        if (main.gameData.players == 2)
        {
            s = "p1 " + s;
        }
        size = gfx.GetSmallTextSize(s, SmallFontType.ConsoleText);
        hud[3] = new SpriteObject(main, "p1Icon", sprite, 
            -gfx.screenWidth / (gfx.maxRes * 2) + 4, 
            -gfx.screenHeight / (gfx.maxRes * 2) + 6, mainMenu.go.transform, "Menu", 101);
        hud[4] = new SpriteObject(main, "p1Text", 
            gfx.GetSmallTextSprite(s, SmallFontType.ConsoleText, size),
            -gfx.screenWidth / (gfx.maxRes * 2) + 23, 
            -gfx.screenHeight / (gfx.maxRes * 2) + 10, mainMenu.go.transform, "Menu", 101);

        UpdateTouchPauseButton();
    }

    /// <summary>
    /// Sets a linear fade that Update advances. The step is (stop - start) / inSpeed, so inSpeed is
    /// the number of updates the fade takes.
    /// </summary>
    public void FadeVolume(float inStart, float inStop, int inSpeed)
    {
        musicVolume = inStart;
        musicVolumeTarget = inStop;
        musicChangeSpeed = (musicVolumeTarget - musicVolume) / inSpeed;
        snd.SetMusicVolume(musicVolume);
    }

    /// <summary>
    /// Fades from the current volume.
    /// </summary>
    public void FadeVolume(float inStop, int inSpeed)
    {
        FadeVolume(musicVolume, inStop, inSpeed);
    }

    /// <summary>
    /// Sets the volume immediately and cancels any fade in progress, because Update only steps
    /// while volume and target differ.
    /// </summary>
    public void SetVolume(float inVol)
    {
        musicVolume = inVol;
        musicVolumeTarget = inVol;
        snd.SetMusicVolume(musicVolume);
    }

    /// <summary>
    /// Only player 1's iconography affects these labels.
    /// </summary>
    public override void IconographyUpdated(int inPlayer)
    {
        if (inPlayer <= 1)
            UpdateInteractionButtons();
    }

    public override void LanguageUpdated()
    {
        UpdateInteractionButtons();
    }

    /// <summary>
    /// The looping type sound stops while paused, and the brief's own timing pauses with it.
    /// </summary>
    public override void Paused()
    {
        StopTypeSound();
        if (status == "brief")
            computerBrief.Pause();
        base.Paused();
    }

    public override void Resumed()
    {
        if (status == "brief")
            computerBrief.UnPause();
        base.Resumed();
    }

    /// <summary>
    /// Shows a touch pause button only for a single touch player without a controller, and only
    /// while the join button is absent or has no sprite. It is created once and then only shown or
    /// hidden.
    /// </summary>
    public void UpdateTouchPauseButton()
    {
        if (gfx.GetUsesIconography(1) == IconographyType.Touch && main.gameData.players < 2
            && !main.gamepad.GetPlayerHasController(1))
        {
            if (mainMenu.joinButton == null || mainMenu.joinButton.renderer.sprite == null)
            {
                if (pauseButton == null)
                {
                    pauseButton = new SpriteObject(main, "pause", mainMenu.hudSprites[24],
                        gfx.screenWidth - 22 * gfx.maxRes, 8 * gfx.maxRes, main.go.transform, "Menu", 101, gfx.maxRes, gfx.maxRes);
                }
                else
                {
                    pauseButton.SetActive(true);
                }
                return;
            }
        }
        if (pauseButton != null)
            pauseButton.SetActive(false);
    }

    /// <summary>
    /// Plays a looping frame animation on a background sprite. anim holds (sprite index, duration)
    /// pairs, where index -1 shows nothing. Because this is a struct, Update's progress sticks only
    /// to the storage it is called on.
    /// </summary>
    public struct BcAnim
    {
        public int time;
        public int index;
        public int[] anim;
        public SpriteObject obj;
        public Sprite[] sprites;

        public BcAnim(Main inMain, Sprite[] inSprites, Transform inTransform, int inX, int inY, params int[] inAnim)
        {
            time = 0;
            index = 0;
            anim = inAnim;
            sprites = inSprites;
            // The first pair's sprite is shown at creation, so anim needs at least one full pair.
            obj = new SpriteObject(inMain, "BackgroundAnimation", anim[0] == -1? null : sprites[anim[0]],
                inX, inY, inTransform, "Menu", 10);
        }

        /// <summary>
        /// Counts up to the current pair's duration, then moves to the next pair, wrapping around.
        /// Example: anim {3, 10, -1, 5} shows sprite 3 for 10 updates, then nothing for 5, and
        /// repeats.
        /// </summary>
        public void Update()
        {
            time++;
            if (time >= anim[index * 2 + 1])
            {
                time = 0;
                index = (index + 1) % (anim.Length / 2);
                obj.SetSprite(anim[index * 2] == -1 ? null : sprites[anim[index * 2]]);
            }
        }
        /// <summary>
        /// Returns a copy carrying the same SpriteObject, which allows chaining when initialising a
        /// field.
        /// </summary>
        public BcAnim SetOrder(int order)
        {
            obj.SetSortingOrder(order);
            return this;
        }
    }
}
