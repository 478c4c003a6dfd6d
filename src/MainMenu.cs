/*
 * Runs the menu layer as a Unity component. It keeps one active MenuPage with a stack of paused
 * pages beneath it. Each frame it animates shared sprites, eases the screen fade, counts the
 * speedrun timer, times out pending storage events, and turns keyboard, gamepad and touch input
 * into Click and Touch calls on the active page. Start methods clear the current session with
 * ClearSession, choose a background with StartBackground and install a new page. AddSubMenu pushes
 * the active page onto the paused list and Resume pops it back, handing control to the game when
 * the list is empty. Init must run first, because it supplies the Main references, the fade sprite
 * and the root object that later sprites are parented to.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Updates after Game (as PauseMenu.ClickBack expects), so the key that closes an in-game menu is
// not read by the game too.
[DefaultExecutionOrder(1)]
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Builds a symmetric frame of shaft, architrave and capital sprites under a branch object
    /// borrowed from the owning MainMenu. Start and Kill are guarded by the active flag, so
    /// repeated Start calls do not stack duplicate sprites and repeated Kill calls do nothing. Kill
    /// hands the branch back to the pool for the next GetBranch.
    /// </summary>
    public class PillarBackground
    {
        public void Start(Main inMain)
        {
            // StartBackground(2) calls Start on every visit, so an already built frame must be
            // left as it is.
            if (active)
                return;
            main = inMain;
            Gfx gfx = inMain.gfx;
            Sprite[] sprites = main.mainMenu.sprites;
            branch = main.mainMenu.GetBranch();
            // Both values are the screen size divided by gfx.myRes, using integer division; the
            // sprite positions below are computed from them.
            int horRes = gfx.screenWidth / gfx.myRes;
            int verRes = gfx.screenHeight / gfx.myRes;

            // Shafts come in left and right pairs stacked 64 apart. For example, verRes 270 gives
            // (270 - 104) / 64 = 2.59, rounded up to 3 rows, so 6 objects.
            int shaftCount = Mathf.CeilToInt((verRes - 104) / 64f);
            shafts = new SpriteObject[shaftCount * 2];
            // Even indices sit at x -128 mirrored with scale -1, odd ones at +128. Row i/2 starts
            // at -(verRes/2 - 52), so with verRes 270 the rows are at y -83, -19 and 45.
            for (int i = 0; i < shafts.Length; i++)
                shafts[i] = new SpriteObject(main, "BackgroundShaft", sprites[88], (i % 2 == 0) ? -128 : 128, i / 2 * 64 - (int)(verRes / 2f - 52), branch.transform, "Menu", -3, (i % 2 == 0) ? -1 : 1, 1, true);

            // The division by 32 is done on integers before CeilToInt sees it. A width of 480
            // units gives 15, which becomes 32 architraves after doubling and adding 2.
            int architraveCount = Mathf.CeilToInt(gfx.screenWidth / gfx.myRes / 32);
            architraves = new SpriteObject[architraveCount * 2 + 2];
            // Even indices run along y -verRes/2 and odd ones along verRes/2 - 36. Pairs step 32
            // in x from -horRes/2, so with horRes 480 they span x -240 to 240.
            for (int i = 0; i < architraves.Length; i++)
                architraves[i] = new SpriteObject(main, "BackgroundArchitrave", sprites[89], -Mathf.CeilToInt(horRes / 2) + i / 2 * 32, (int)((i % 2 == 0) ? -(verRes / 2f) : verRes / 2f - 36), branch.transform, "Menu", -1, 1, 1, true);

            capitals = new SpriteObject[4];
            // Index parity picks the left or right side, with a horizontal mirror. An index of 2
            // or more picks positive y with a vertical flip; lower indices take negative y.
            for (int i = 0; i < capitals.Length; i++)
                capitals[i] = new SpriteObject(main, "BackgroundCapital", sprites[90], (i % 2 == 0) ? -128 : 128, ((i >= 2) ? 1 : -1) * (verRes / 2 - 36), branch.transform, "Menu", -2, i % 2 == 0 ? -1 : 1, (i >= 2) ? 1 : -1, true);

            active = true;
        }
        
        /// <summary>
        /// Kills every pillar sprite, drops the arrays and returns the branch to MainMenu's pool.
        /// The arrays are only non-null while active is true, so the guard keeps the loops from
        /// reading null.
        /// </summary>
        public void Kill()
        {
            if (!active)
                return;

            for (int i = 0; i < shafts.Length; i++)
                shafts[i].Kill();
            shafts = null;

            for (int i = 0; i < architraves.Length; i++)
                architraves[i].Kill();
            architraves = null;

            for (int i = 0; i < capitals.Length; i++)
                capitals[i].Kill();
            capitals = null;

            active = false;

            // The branch is returned after its sprites are killed, so GetBranch hands out an
            // emptied object next time.
            main.mainMenu.ReturnBranch(branch);
            branch = null;
        }

        private bool active = false;
        private Main main;
        private GameObject branch;

        private SpriteObject[] shafts;
        private SpriteObject[] architraves;
        private SpriteObject[] capitals;
    }

    /// <summary>
    /// Column indices into the second dimension of gamepadPressed. The ten constants 0 to 9 match
    /// that array's width of 10.
    /// </summary>
    private class GamepadButton
    {
        public const int Up = 0;
        public const int Down = 1;
        public const int Right = 2;
        public const int Left = 3;
        public const int Start = 4;
        public const int Action1 = 5;
        public const int Action2 = 6;
        public const int Back = 7;
        public const int Enter = 8;
        public const int Exit = 9;
    }

    private Main main;
    private Gfx gfx;
    private Keyboard keyboard;
    private GamePad gamepad;
    /// <summary>
    /// The page that receives input. It is null while the game runs with no menu open, and
    /// UpdateMenu switches to RunDuringGame in that case.
    /// </summary>
    public MenuPage active;
    public Sprite[] sprites;
    public Sprite[] hudSprites;
    /// <summary>
    /// Five rows of 11 sprites, filled in Init from runs of hudSprites.
    /// </summary>
    public Sprite[,] hudNumbers;
    public Sprite[] skullSprites;
    public Sprite[] saveSprites;
    public GameObject go;
    public GameObject background;
    public GameObject manhole1;
    public GameObject manhole2;
    public SpriteObject selectorSkull;
    public SpriteObject saveIcon;
    public SpriteObject joinButton;
    public SpriteObject fade;
    public SpriteObject blackTop;
    public SpriteObject blackBottom;
    public PillarBackground pillars;
    /// <summary>
    /// Borrowed from main.snd by GetTransferableAudioSource. UpdateMenu destroys it once it is no
    /// longer playing.
    /// </summary>
    private AudioSource transferableSource;
    /// <summary>
    /// Counts menu ticks only while a page is active. The manhole, selector skull and save icon
    /// animations take their frames from it.
    /// </summary>
    public int animTime;
    /// <summary>
    /// Chooses whether fadeAlpha rises toward 0.7 or falls toward 0 each tick. AddSubMenu, Resume,
    /// Replace, StartPauseMenu and ClearSession set it.
    /// </summary>
    private bool fadeActive;
    private float fadeAlpha;
    /// <summary>
    /// Consumed by Resume when control returns to the game: it enables the hud skip button and then
    /// clears itself.
    /// </summary>
    public bool activateSkipOnResume;
    /// <summary>
    /// Set when Resume hands control back to the game. RunDuringGame ignores player two's Start
    /// until DoStart(false) reads released, so the press that closed a menu cannot reopen one.
    /// </summary>
    private bool p2ButtonUpBeforeDownFix;
    public bool speedrunTimerActive;
    public int speedrunTimer;
    public int speedrunTime;
    /// <summary>
    /// Time.time of the most recent SetAsyncEventActive. UpdateMenu fails the pending events 15
    /// seconds after it.
    /// </summary>
    private float asyncStart;

    /// <summary>
    /// Wires references to Main and resets the gamepad. It loads the HUD sprites, builds the number
    /// table and the root "Menu" object, creates the fade once and loads preferences. Passing
    /// inStart false leaves no page active, so the caller chooses the first one.
    /// </summary>
    public void Init(Main inMain, bool inStart = true)
    {
        main = inMain;
        gfx = main.gfx;
        keyboard = main.keyboard;
        gamepad = main.gamepad;

        gamepad.Reset();

        hudSprites = Resources.LoadAll<Sprite>("GUI/Hud");
        // Columns 0 to 9 of each row take ten consecutive hudSprites, starting at 0, 10, 166, 120
        // and 93. Column 10 is filled separately below.
        hudNumbers = new Sprite[5, 11];
        for (int i = 0; i < hudNumbers.GetLength(1); i++)
        {
            hudNumbers[0, i] = hudSprites[i];
            hudNumbers[1, i] = hudSprites[10 + i];
            hudNumbers[2, i] = hudSprites[166 + i];
            hudNumbers[3, i] = hudSprites[120 + i];
            hudNumbers[4, i] = hudSprites[93 + i];
        }
        hudNumbers[0, 10] = hudSprites[20];
        hudNumbers[1, 10] = hudSprites[22];
        hudNumbers[2, 10] = hudSprites[176];
        hudNumbers[3, 10] = hudSprites[119];
        hudNumbers[4, 10] = hudSprites[92];

        // The root is scaled by maxRes and centred on the screen. Children placed with SetPos
        // under it use unscaled offsets from the centre.
        go = new GameObject("Menu");
        gfx.SetScale(go, gfx.maxRes, gfx.maxRes);
        gfx.SetPos(go, main.gfx.screenWidth / 2, main.gfx.screenHeight / 2);
        // The fade is created only when missing, so a second Init keeps the existing sprite and
        // reapplies the current fadeAlpha.
        if (fade == null)
        {
            if (main == null)
                Debug.Log("Main is null");
            if (hudSprites == null)
                Debug.Log("hudSprites is null");
            if (gfx == null)
                Debug.Log("gfx is null");
            if (go.transform == null)
                Debug.Log("go.transform is null");

            // The fade starts 2 units beyond the left and bottom half-screen and is scaled to
            // cover the screen plus 4 units, divided by 7. For example, width 1920 at maxRes 4
            // gives x -242 and horizontal scale (480 + 4) / 7, about 69.1.
            fade = new SpriteObject(main, "MenuFade", hudSprites[65], -gfx.screenWidth / (gfx.maxRes * 2) - 2, -gfx.screenHeight / (gfx.maxRes * 2) - 2, go.transform, "Menu", 100, (gfx.screenWidth / gfx.maxRes + 4) / 7f, (gfx.screenHeight / gfx.maxRes + 4) / 7f, true);
            fade.SetAlpha(fadeAlpha);
        }

        main.preferences.LoadSettings();

        if (inStart)
            StartLogoMenu();
    }

    /// <summary>
    /// Tears down the menu session and shared sprites, clears gamepad state and returns to the logo
    /// page.
    /// </summary>
    public void Reset()
    {
        Unload();
        gamepad.Reset();
        StartLogoMenu();
    }
    
    /// <summary>
    /// Ends the session and releases the shared menu sprites: the skull, save icon, join prompt,
    /// background, manholes and letterbox bars. It leaves the fade, the pillars and the root object
    /// in place. Resume calls it when the last page closes.
    /// </summary>
    public void Unload()
    {
        ClearSession();
        skullSprites = null;
        if (selectorSkull != null)
        {
            selectorSkull.Kill();
            selectorSkull = null;
        }
        saveSprites = null;
        if (saveIcon != null)
        {
            saveIcon.Kill();
            saveIcon = null;
        }
        RemovePlayerTwoPrompt();
        sprites = null;
        Destroy(background);
        background = null;
        Destroy(manhole1);
        manhole1 = null;
        Destroy(manhole2);
        manhole2 = null;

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
    }

    /// <summary>
    /// Paused pages in push order; the last entry is the page Resume brings back next.
    /// </summary>
    public List<MenuPage> paused = new List<MenuPage>();
    /// <summary>
    /// Pool of spare branch objects handed out by GetBranch and refilled by ReturnBranch.
    /// </summary>
    List<GameObject> branch = new List<GameObject>();
    
    /// <summary>
    /// Played when a start, back or exit click handler returns true.
    /// </summary>
    public string startSound = "Proceed";
    public string selectSound = "Select";
    /// <summary>
    /// Game status saved by StartPauseMenu and written back by Resume, unless the game is in
    /// "gameover".
    /// </summary>
    public string storedGameStatus = "play";
    /// <summary>
    /// Storage operations in flight. SetAsyncEventActive does not add an event that is already
    /// listed.
    /// </summary>
    List<AsyncEvent> asyncEvents = new List<AsyncEvent>();
    /// <summary>
    /// Last seen pressed state per player (row 0 or 1) and per GamepadButton column.
    /// InteractGamepad compares against it, so a held button fires one press and one release.
    /// </summary>
    bool[,] gamepadPressed = new bool[2, 10] { { false, false, false, false, false, false, false, false, false, false }, { false, false, false, false, false, false, false, false, false, false } };
    public bool canChangePlayers = true;

    /// <summary>
    /// In 30 fps mode a second tick runs without reading controls. Fades, timers and animations
    /// advance twice per frame, but input is handled only once.
    /// </summary>
    public void Update()
    {
        UpdateMenu();
        if (main.fps30)
            UpdateMenu(false);
    }
    
    /// <summary>
    /// One menu tick. Housekeeping runs on every tick; input handling only when inUpdateControls is
    /// true. When no page is active, RunDuringGame takes over while a game exists.
    /// </summary>
    public void UpdateMenu(bool inUpdateControls = true)
    {
        // Frees the borrowed source once its clip has finished.
        if (transferableSource != null && !transferableSource.isPlaying)
        {
            Destroy(transferableSource);
            transferableSource = null;
        }
        if (fade != null)
		{
            // Moves the fade by 0.0233 per tick and clamps it. Going from 0 to 0.7 takes 31 ticks,
            // since 30 steps reach only 0.699.
            if (fadeActive)
            {
                fadeAlpha += 0.0233f;
                if (fadeAlpha > 0.7f)
                    fadeAlpha = 0.7f;
            }
            else
            {
                fadeAlpha -= 0.0233f;
                if (fadeAlpha < 0)
                    fadeAlpha = 0;
            }
            fade.SetAlpha(fadeAlpha);
        }

        //update speedrun timer
        if (speedrunTimerActive && (active == null || active.menuId != "LoadLevel" || active.GetStatus() == "fade" || active.GetStatus() == "engage" || active.GetStatus() == "toGame"))
            speedrunTimer++;

        // Watchdog for storage calls that never report back. The save icon exists while events are
        // pending, and 15 seconds after the last event started the pending ones are treated as
        // failed.
        if (saveIcon != null && saveIcon.isActive && Time.time > asyncStart + 15)
        {
            for (int i = 0; i < asyncEvents.Count; i++)
            {
                // Known events tell gameData they failed, then stack an error message page. Other
                // event types, such as LoadHighscore, get only a generic timeout message.
                switch (asyncEvents[i])
                {
                    case AsyncEvent.LoadInfo:
                        main.gameData.CompleteLoadInfo(false);
                        AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadInfo")), true);
                        break;
                    case AsyncEvent.LoadSlot:
                        main.gameData.CompleteLoadSlot(false);
                        AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadSlot")), true);
                        break;
                    case AsyncEvent.SaveInfo:
                        main.gameData.CompleteSaveInfo(false);
                        AddSubMenu(new MessageMenu(main.gameText.GetString("failedSaveInfo")), true);
                        break;
                    case AsyncEvent.SaveSlot:
                        main.gameData.CompleteSaveSlot(false);
                        AddSubMenu(new MessageMenu(main.gameText.GetString("failedSaveSlot")), true);
                        break;
                    case AsyncEvent.DeleteSlot:
                        main.gameData.CompleteDeleteSlot(false, -1);
                        AddSubMenu(new MessageMenu(main.gameText.GetString("failedDeleteSlot")), true);
                        break;
                    default:
                        AddSubMenu(new MessageMenu("error: asynchronous event timeout: " + asyncEvents[i]), true);
                        break;
                }
                // Removing the event can empty the list, which also kills the save icon and ends
                // the watchdog.
                SetAsyncEventInactive(asyncEvents[i]);
            }
        }

        // Any of player one's keys, or Return or Backspace, switches player one's on-screen
        // prompts to keyboard icons. Player two's check below leaves out Return and Backspace.
        if (main.gfx.GetUsesIconography(1) != IconographyType.Keyboard && GetKeysDown(keyboard.ShootKey_p0, keyboard.JumpKey_p0, keyboard.ThrowKey_p0, keyboard.ActionKey_p0, keyboard.LeftKey_p0, keyboard.RightKey_p0, keyboard.UpKey_p0, keyboard.DownKey_p0, KeyCode.Return, KeyCode.Backspace))
            main.gfx.SetUsesIconography(1, IconographyType.Keyboard);
        if (main.gfx.GetUsesIconography(2) != IconographyType.Keyboard && GetKeysDown(keyboard.ShootKey_p1, keyboard.JumpKey_p1, keyboard.ThrowKey_p1, keyboard.ActionKey_p1, keyboard.LeftKey_p1, keyboard.RightKey_p1, keyboard.UpKey_p1, keyboard.DownKey_p1))
            main.gfx.SetUsesIconography(2, IconographyType.Keyboard);

        if (active != null)
        {
            animTime++;
            // Manhole frames change every 7 ticks and cycle through 7 sprites. At animTime 56, 56
            // / 7 % 7 = 1, so the manholes show sprites[24] and sprites[10].
            if (background != null && background.activeSelf && animTime % 7 == 0)
            {
                gfx.SetSprite(manhole1, sprites[23 + animTime / 7 % 7]);
                gfx.SetSprite(manhole2, sprites[9 + animTime / 7 % 7]);
            }
            // The skull cycles 8 frames, one every 6 ticks, and the save icon 8 frames, one every
            // 10 ticks. The skull is created with no sprite and gets its first frame here.
            if (skullSprites != null && animTime % 6 == 0)
                selectorSkull.SetSprite(skullSprites[animTime / 6 % 8]);
            if (saveSprites != null && animTime % 10 == 0)
                saveIcon.SetSprite(saveSprites[animTime / 10 % 8]);
            // Gamepad input is polled only on control ticks, so the second 30 fps tick sees no new
            // gamepad state.
            if (inUpdateControls)
                gamepad.GetInput();
            active.Update(inUpdateControls);
        }
        else if (main.game != null && RunDuringGame())
            return;

        // Reached when a page is active, when no game exists, or when RunDuringGame returned
        // false. Touch is handled before the check on active.
        if (inUpdateControls)
        {
            InteractTouch();

            // Any key press is offered to pages that react to "press any key", before the specific
            // key handling below.
            if (active != null && Input.anyKeyDown)
                active.ClickAnykey();
            if (active == null)
                return;

            // Until player one has a controller it keeps searching for one. Once found,
            // InteractGamepad forwards edges, and any gamepad press also counts as any-key.
            if (!gamepad.GetPlayerHasController(0))
                gamepad.SearchForPlayerController(0);
            else if (InteractGamepad() && active != null)
                active.ClickAnykey();

            // Join offer for a single player, shown only while the join prompt is visible and no
            // page is stacked. A newly found second controller, player two's Jump key, or a fresh
            // player-two Start opens the question. Marking Start as pressed stops
            // InteractGamepad(2) from reading the same hold as a new press, and the return keeps
            // the rest of this tick's input away from the question.
            if (main.gameData.players == 1 && joinButton != null && paused.Count == 0)
            {
                if ((gamepad.GetPlayerHasController(0) && gamepad.SearchForPlayerController(1)) || (Input.GetKeyDown(keyboard.JumpKey_p1) || (gamepad.GetPlayerHasController(1) && gamepad.DoStart(false) && !gamepadPressed[1, GamepadButton.Start])))
                {
                    gamepadPressed[1, GamepadButton.Start] = true;
                    QuestionJoin();
                    return;
                }
            }
            else if (main.gameData.players == 2)
            {
                // With two players, player two's controller is sought again if lost. Player two's
                // Action key or a fresh Back press opens the leave question.
                if (!gamepad.GetPlayerHasController(1))
                    gamepad.SearchForPlayerController(1);
                if (joinButton != null && paused.Count == 0 && (Input.GetKeyDown(keyboard.ActionKey_p1) || (gamepad.GetPlayerHasController(1) && gamepad.DoBack(false) && !gamepadPressed[1, GamepadButton.Back])))
                {
                    gamepadPressed[1, GamepadButton.Back] = true;
                    QuestionLeave(true);
                    return;
                }
            }
            if (gamepad.GetPlayerHasController(1))
                InteractGamepad(2);

            // Player one's mapped key, or the arrow key, counts as player one. If player two has
            // that arrow mapped, the arrow counts for player one only while the active page's
            // controller is 1; on such a page a shared arrow press also reaches player two below.
            // Each call rechecks active because a handler can close the page.
            if (active != null && (Input.GetKeyDown(keyboard.UpKey_p0) || (Input.GetKeyDown(KeyCode.UpArrow) && (keyboard.UpKey_p1 != KeyCode.UpArrow || active.controller == 1))))
                active.ClickUp(1);
            if (active != null && (Input.GetKeyUp(keyboard.UpKey_p0) || (Input.GetKeyUp(KeyCode.UpArrow) && (keyboard.UpKey_p1 != KeyCode.UpArrow || active.controller == 1))))
                active.ClickUpRelease(1);
            if (active != null && (Input.GetKeyDown(keyboard.DownKey_p0) || (Input.GetKeyDown(KeyCode.DownArrow) && (keyboard.DownKey_p1 != KeyCode.DownArrow || active.controller == 1))))
                active.ClickDown(1);
            if (active != null && (Input.GetKeyUp(keyboard.DownKey_p0) || (Input.GetKeyUp(KeyCode.DownArrow) && (keyboard.DownKey_p1 != KeyCode.DownArrow || active.controller == 1))))
                active.ClickDownRelease(1);
            
            if (active != null && (Input.GetKeyDown(keyboard.RightKey_p0) || (Input.GetKeyDown(KeyCode.RightArrow) && (keyboard.RightKey_p1 != KeyCode.RightArrow || active.controller == 1))))
                active.ClickRight(1);
            if (active != null && (Input.GetKeyUp(keyboard.RightKey_p0) || (Input.GetKeyUp(KeyCode.RightArrow) && (keyboard.RightKey_p1 != KeyCode.RightArrow || active.controller == 1))))
                active.ClickRightRelease(1);
            if (active != null && (Input.GetKeyDown(keyboard.LeftKey_p0) || (Input.GetKeyDown(KeyCode.LeftArrow) && (keyboard.LeftKey_p1 != KeyCode.LeftArrow || active.controller == 1))))
                active.ClickLeft(1);
            if (active != null && (Input.GetKeyUp(keyboard.LeftKey_p0) || (Input.GetKeyUp(KeyCode.LeftArrow) && (keyboard.LeftKey_p1 != KeyCode.LeftArrow || active.controller == 1))))
                active.ClickLeftRelease(1);

            // Jump or Return is start action 0, Shoot is action 1 and Throw is action 2. Only
            // action 0 plays the confirm sound when accepted.
            if (active != null && GetKeysDown(keyboard.JumpKey_p0, KeyCode.Return) && active.ClickStart(1, 0))
                main.snd.PlayMenuSound(startSound);
            if (active != null && GetKeysUp(keyboard.JumpKey_p0, KeyCode.Return) )
                active.ClickStartRelease(1, 0);
            if (active != null && Input.GetKeyDown(keyboard.ShootKey_p0))
                active.ClickStart(1, 1);
            if (active != null && Input.GetKeyUp(keyboard.ShootKey_p0))
                active.ClickStartRelease(1, 1);
            if (active != null && Input.GetKeyDown(keyboard.ThrowKey_p0))
                active.ClickStart(1, 2);
            if (active != null && Input.GetKeyUp(keyboard.ThrowKey_p0))
                active.ClickStartRelease(1, 2);
            
            // Backspace doubles as player one's back key. Escape is an exit key for player one
            // only.
            if (active != null && GetKeysDown(keyboard.ActionKey_p0, KeyCode.Backspace) && active.ClickBack(1))
                main.snd.PlayMenuSound(startSound);
            if (active != null && GetKeysUp(keyboard.ActionKey_p0, KeyCode.Backspace))
                active.ClickBackRelease(1);
            if (active != null && Input.GetKeyDown(KeyCode.Escape) && active.ClickExit(1))
                main.snd.PlayMenuSound(startSound);
            if (active != null && Input.GetKeyUp(KeyCode.Escape))
                active.ClickExitRelease(1);
            
            // Player two's keys have no arrow fallback and no exit key.
            if (active != null && Input.GetKeyDown(keyboard.UpKey_p1))
                active.ClickUp(2);
            if (active != null && Input.GetKeyUp(keyboard.UpKey_p1))
                active.ClickUpRelease(2);
            if (active != null && Input.GetKeyDown(keyboard.DownKey_p1))
                active.ClickDown(2);
            if (active != null && Input.GetKeyUp(keyboard.DownKey_p1))
                active.ClickDownRelease(2);

            if (active != null && Input.GetKeyDown(keyboard.RightKey_p1))
                active.ClickRight(2);
            if (active != null && Input.GetKeyUp(keyboard.RightKey_p1))
                active.ClickRightRelease(2);
            if (active != null && Input.GetKeyDown(keyboard.LeftKey_p1))
                active.ClickLeft(2);
            if (active != null && Input.GetKeyUp(keyboard.LeftKey_p1))
                active.ClickLeftRelease(2);

            if (active != null && Input.GetKeyDown(keyboard.JumpKey_p1) && active.ClickStart(2, 0))
                main.snd.PlayMenuSound(startSound);
            if (active != null && Input.GetKeyUp(keyboard.JumpKey_p1))
                active.ClickStartRelease(2, 0);
            if (active != null && Input.GetKeyDown(keyboard.ShootKey_p1))
                active.ClickStart(2, 1);
            if (active != null && Input.GetKeyUp(keyboard.ShootKey_p1))
                active.ClickStartRelease(2, 1);
            if (active != null && Input.GetKeyDown(keyboard.ThrowKey_p1))
                active.ClickStart(2, 2);
            if (active != null && Input.GetKeyUp(keyboard.ThrowKey_p1))
                active.ClickStartRelease(2, 2);

            if (active != null && Input.GetKeyDown(keyboard.ActionKey_p1) && active.ClickBack(2))
                main.snd.PlayMenuSound(startSound);
            if (active != null && Input.GetKeyUp(keyboard.ActionKey_p1))
                active.ClickBackRelease(2);

            // Counts down the delay set by TouchEndSound and plays the touch-end sound when it
            // reaches zero. It counts only on control ticks.
            if (touchEnd > 0)
            {
                touchEnd--;
                if (touchEnd == 0)
                    main.snd.TouchEnd();
            }
        }
    }

    /// <summary>
    /// Handles input while the game runs with no menu. Player two's Start or Jump can pause the
    /// game and go straight to the join or change-player option. It returns true to stop
    /// UpdateMenu, or false to let its input handling continue.
    /// </summary>
    bool RunDuringGame()
    {
        // While player two's Start is still held after a resume, this returns false and nothing
        // else is checked. The flag clears on the first tick where Start reads released.
        if (p2ButtonUpBeforeDownFix)
        {
            if (!gamepad.DoStart(false))
                p2ButtonUpBeforeDownFix = false;
            else
                return false;
        }

        // Finding player one's controller during play switches player one's prompts to gamepad
        // icons.
        if (gamepad.GetPlayerHasController(0) == false && gamepad.SearchForPlayerController(0))
            main.gfx.SetUsesIconography(1, IconographyType.Gamepad);
        if (gamepad.GetPlayerHasController(0))
        {
            // Player two's controller is searched for only after player one has one. The calls on
            // active expect PauseGame, when it returns true, to have opened a page; entry 2 is
            // then selected and clicked as player two.
            if (!gamepad.GetPlayerHasController(1))
                gamepad.SearchForPlayerController(1);
            else if (gamepad.DoStart(false) && main.gameData.players == 1 && canChangePlayers && main.game.gameStatus == "play" && main.game.PauseGame())
            {
                main.gfx.SetUsesIconography(2, IconographyType.Keyboard);

                active.SetSelection(2);
                active.ClickStart(2, 0);
                return false;
            }
        }
        // Player two's Jump key or controller Start in single-player mode pauses the game. If the
        // page that opens is a PauseMenu, player one clicks its change-player button.
        if (main.gameData.players == 1 && (Input.GetKeyDown(keyboard.JumpKey_p1) || (gamepad.GetPlayerHasController(1) && gamepad.DoStart(false))))
        {
            if (canChangePlayers && main.game.gameStatus == "play" && main.game.PauseGame())
            {
                if (active is PauseMenu)
                {
                    PauseMenu pause = (PauseMenu)active;
                    active.SetSelection(pause.GetChangePlayerButton());
                    active.ClickStart(1, 0);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Forwards each touch to the active page. The y coordinate is shifted by the screen offset and
    /// height, so the top edge maps to 0 and the bottom to -screenHeight. Began and Ended play
    /// touch sounds when the page reports the touch was used; Stationary touches are ignored.
    /// </summary>
    void InteractTouch()
    {
        int touches = Input.touchCount;
        // Any touch, even with no page active, switches player one's prompts to touch icons.
        if (touches > 0)
            main.gfx.SetUsesIconography(1, IconographyType.Touch);
        for (int i = 0; i < touches; i++)
        {
            Touch touch = Input.GetTouch(i);
            touch.position = new Vector3(touch.position.x - gfx.screenXOffset, touch.position.y - gfx.screenYOffset - gfx.screenHeight, 0);
            TouchPhase touchPhase = touch.phase;
            if (active != null)
            {
                switch (touchPhase)
                {
                    case TouchPhase.Began:
                        if (active.TouchBegin(touch))
                            TouchStartSound();
                        break;
                    case TouchPhase.Moved:
                        active.TouchMove(touch);
                        break;
                    case TouchPhase.Ended:
                        if (active.TouchEnd(touch))
                            TouchEndSound();
                        break;
                    case TouchPhase.Canceled:
                        active.TouchCancel(touch);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Edge-detects the ten gamepad buttons for one player against gamepadPressed. A press calls
    /// the matching Click method and a release calls its Release. State is stored only while a page
    /// is active; if a click closes the page, later buttons in this call stay unrecorded and are
    /// compared again on the next tick. It returns true if a press edge happened or the gamepad
    /// reports any button held.
    /// </summary>
    bool InteractGamepad(int inPlayer = 1)
    {
        bool isPlayerOne = inPlayer == 1;
        bool buttonPressed;
        bool hasPressed = false;

        buttonPressed = gamepad.DoUp(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Up] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Up] = buttonPressed;
            if (buttonPressed)
                active.ClickUp(inPlayer);
            else
                active.ClickUpRelease(inPlayer);
        }

        buttonPressed = gamepad.DoDown(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Down] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Down] = buttonPressed;
            if (buttonPressed)
                active.ClickDown(inPlayer);
            else
                active.ClickDownRelease(inPlayer);
        }

        buttonPressed = gamepad.DoRight(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Right] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Right] = buttonPressed;
            if (buttonPressed)
                active.ClickRight(inPlayer);
            else
                active.ClickRightRelease(inPlayer);
        }

        buttonPressed = gamepad.DoLeft(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Left] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Left] = buttonPressed;
            if (buttonPressed)
                active.ClickLeft(inPlayer);
            else
                active.ClickLeftRelease(inPlayer);
        }

        // Start, Action1 and Action2 map to ClickStart actions 0, 1 and 2, matching the keyboard
        // Jump, Shoot and Throw. Only Start plays the confirm sound.
        buttonPressed = gamepad.DoStart(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Start] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Start] = buttonPressed;
            if (buttonPressed)
            {
                if (active.ClickStart(inPlayer, 0))
                    main.snd.PlayMenuSound(startSound);
                hasPressed = true;
            }
            else
                active.ClickStartRelease(inPlayer, 0);
        }

        buttonPressed = gamepad.DoAction1(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Action1] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Action1] = buttonPressed;
            if (buttonPressed)
            {
                active.ClickStart(inPlayer, 1);
                hasPressed = true;
            }
            else
                active.ClickStartRelease(inPlayer, 1);
        }

        buttonPressed = gamepad.DoAction2(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Action2] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Action2] = buttonPressed;
            if (buttonPressed)
            {
                active.ClickStart(inPlayer, 2);
                hasPressed = true;
            }
            else
                active.ClickStartRelease(inPlayer, 2);
        }

        buttonPressed = gamepad.DoBack(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Back] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Back] = buttonPressed;
            if (buttonPressed)
            {
                if (active.ClickBack(inPlayer))
                    main.snd.PlayMenuSound(startSound);
                hasPressed = true;
            }
            else
                active.ClickBackRelease(inPlayer);
        }

        // Enter goes to ClickGamepadStart instead of ClickStart, so pages can tell it apart from
        // the Jump-mapped start.
        buttonPressed = gamepad.DoEnter(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Enter] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Enter] = buttonPressed;
            if (buttonPressed)
            {
                if (active.ClickGamepadStart(inPlayer))
                    main.snd.PlayMenuSound(startSound);
                hasPressed = true;
            }
            else
                active.ClickGamepadStartRelease(inPlayer);
        }

        buttonPressed = gamepad.DoExit(isPlayerOne);
        if (active != null && gamepadPressed[inPlayer - 1, GamepadButton.Exit] != buttonPressed)
        {
            gamepadPressed[inPlayer - 1, GamepadButton.Exit] = buttonPressed;
            if (buttonPressed)
            {
                if (active.ClickExit(inPlayer))
                    main.snd.PlayMenuSound(startSound);
                hasPressed = true;
            }
            else
                active.ClickExitRelease(inPlayer);
        }

        return hasPressed || gamepad.GetAnyButton(inPlayer - 1);
    }

    /// <summary>
    /// Copies the current button state into gamepadPressed without firing clicks. A button held
    /// when a page opens, such as the Start that paused the game, then triggers nothing until it is
    /// released and pressed again.
    /// </summary>
    public void SetGamepad(int inPlayer = 1)
    {
        bool isPlayerOne = inPlayer == 1;

        gamepadPressed[inPlayer - 1, GamepadButton.Up] = gamepad.DoUp(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Down] = gamepad.DoDown(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Right] = gamepad.DoRight(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Left] = gamepad.DoLeft(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Start] = gamepad.DoStart(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Action1] = gamepad.DoAction1(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Action2] = gamepad.DoAction2(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Back] = gamepad.DoBack(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Enter] = gamepad.DoEnter(isPlayerOne);
        gamepadPressed[inPlayer - 1, GamepadButton.Exit] = gamepad.DoExit(isPlayerOne);
    }

    /// <summary>
    /// True if any listed key went down this frame; false for an empty list.
    /// </summary>
    bool GetKeysDown(params KeyCode[] inKeys)
    {
        for (int i = 0, len = inKeys.Length; i < len; i++)
        {
            if (Input.GetKeyDown(inKeys[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True if any listed key was released this frame; false for an empty list.
    /// </summary>
    bool GetKeysUp(params KeyCode[] inKeys)
    {
        for (int i = 0, len = inKeys.Length; i < len; i++)
        {
            if (Input.GetKeyUp(inKeys[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Version 0 shows no background, 1 shows the menu picture with manholes and letterbox bars,
    /// and 2 shows the pillar frame. Everything is hidden first; pillars are killed unless version
    /// 2 is requested. The other objects are kept hidden for reuse, and sprites load lazily.
    /// </summary>
    public void StartBackground(int inVer)
    {
        if (background != null)
            background.SetActive(false);
        if (selectorSkull != null)
            selectorSkull.SetActive(false);
        if (blackTop != null)
            blackTop.SetActive(false);
        if (blackBottom != null)
            blackBottom.SetActive(false);

        if (inVer != 2 && pillars != null)
            pillars.Kill();

        if (inVer == 1)
        {
            if (sprites == null)
                sprites = Resources.LoadAll<Sprite>("Menu/MainMenu");

            if (background == null)
            {
                // The background and its two manholes are created once and reused. The manholes
                // are children of the background, so hiding it hides them too.
                background = main.gfx.MakeMenuObject("Background", null, main.gfx.screenWidth / 2, main.gfx.screenHeight / 2, go.transform, "Menu", -3);
                gfx.SetSprite(background, sprites[0]);

                manhole1 = main.gfx.MakeMenuObject("Manhole1", null, 0, 0, background.transform, "Menu", -1);
                manhole2 = main.gfx.MakeMenuObject("Manhole2", null, 0, 0, background.transform, "Menu", -1);
                gfx.SetPos(manhole1, 95, 92);
                gfx.SetPos(manhole2, -156, 72);
            }
            background.SetActive(true);

            // Letterbox bars appear only when the screen is taller than 270 * myRes. Height 1080
            // at myRes 3 gives (360 - 270) / 2 + 4 = 49 units per bar. The bars keep the height
            // from their first creation.
            if (gfx.screenHeight > 270 * gfx.myRes)
            {
                int verOffset = (gfx.screenHeight / gfx.myRes - 270) / 2 + 4;
                if (blackTop == null)
                    blackTop = new SpriteObject(main, "blacktop", gfx.blackSprite, -256, -135, go.transform, "Menu", -3, 512, -verOffset, false);
                if (blackBottom == null)
                    blackBottom = new SpriteObject(main, "blackBottom", gfx.blackSprite, -256, 135, go.transform, "Menu", -3, 512, verOffset, false);
                
                blackTop.SetActive(true);
                blackBottom.SetActive(true);
            }
        }
        else if (inVer == 2)
        {
            if (sprites == null)
                sprites = Resources.LoadAll<Sprite>("Menu/MainMenu");
            if (pillars == null)
                pillars = new PillarBackground();
            pillars.Start(main);
        }
    }
    
    /// <summary>
    /// Like most Start methods below: end the session, pick a background, create the page and Init
    /// it. Init runs after active is assigned, so the page can reach MainMenu.active during setup.
    /// </summary>
    public void StartVignette()
    {
        ClearSession();
        StartBackground(0);
        active = new Vignettes();
        active.Init(main);
    }

    public void StartIntro()
    {
        ClearSession();
        StartBackground(0);
        active = new Intro();
        active.Init(main);
    }

    public void StartConnectControllerAppleTV()
    {
        ClearSession();
        StartBackground(0);
        active = new ConnectControllerAppleTV();
        active.Init(main);
    }

    public void StartPreloader()
    {
        ClearSession();
        StartBackground(0);
        active = new PreLoader();
        active.Init(main);
    }

    public void StartPayWall(string inVersion)
    {
    }

    public void StartTestPathMenu()
    {
        ClearSession();
        StartBackground(1);
        active = new TestPathMenu();
        active.Init(main);
    }

    /// <summary>
    /// Clearing the active save slot first makes the logo screen start without a loaded slot; the
    /// start and slot menus do the same.
    /// </summary>
    public void StartLogoMenu(bool inFast = false)
    {
        main.gameData.ClearActiveSlot();
        ClearSession();
        StartBackground(1);
        if (selectorSkull != null)
            selectorSkull.SetActive(false);
        active = new LogoMenu(inFast);
        active.Init(main);
    }

    public void StartStartMenu()
    {
        main.gameData.ClearActiveSlot();
        ClearSession();
        StartBackground(1);
        active = new StartMenu();
        active.Init(main);
    }

    /// <summary>
    /// The slot menu shows the player-two prompt in its join-or-leave form.
    /// </summary>
    public void StartSlotMenu()
    {
        main.gameData.ClearActiveSlot();
        ClearSession();
        StartBackground(1);
        if (selectorSkull != null)
            selectorSkull.SetActive(false);
        PromptPlayerTwo(true);
        active = new SlotMenu();
        active.Init(main);
    }

    public void StartCarIntro(string voicePrompt = null)
    {
        ClearSession();
        StartBackground(0);
        if (selectorSkull != null)
            selectorSkull.SetActive(false);
        active = new CarIntro(voicePrompt);
        active.Init(main);
    }

    public void StartOptionMenu()
    {
        ClearSession();
        StartBackground(1);
        active = new OptionMenu(true);
        active.Init(main);
    }

    public void StartChoosePlayerMenu(string inOrigin)
    {
        ClearSession();
        StartBackground(0);
        PromptPlayerTwo(true);
        active = new ChoosePlayerMenu(inOrigin);
        active.Init(main);
    }

    public void StartDifficultyUnlocked()
    {
        ClearSession();
        StartBackground(0);
        active = new DifficultyUnlocked();
        active.Init(main);
    }

    public void StartGameModeMenu()
    {
        ClearSession();
        StartBackground(1);
        active = new GameModeMenu();
        active.Init(main);
    }

    public void StartContinueMenu()
    {
        ClearSession();
        StartBackground(0);
        active = new ContinueMenu();
        active.Init(main);
    }

    public void StartDifficultyMenu()
    {
        ClearSession();
        StartBackground(1);
        active = new DifficultyMenu();
        active.Init(main);
    }

    public void StartComputerMap(bool clearMusic = true)
    {
        ClearSession();
        StartBackground(0);
        active = new ComputerMap(clearMusic);
        active.Init(main);
    }

    /// <summary>
    /// Arcade mode gets its own level-complete page; other modes get the story page.
    /// </summary>
    public void StartLevelComplete()
    {
        ClearSession();
        StartBackground(0);
        if (main.gameData.gameMode == GameMode.Arcade)
            active = new LevelCompleteArcade();
        else
            active = new LevelCompleteStory();
        active.Init(main);
    }

    public void StartGameOver()
    {
        ClearSession();
        StartBackground(0);
        active = new GameOverMenu();
        active.Init(main);
    }

    public void StartSubmitHighscore()
    {
        ClearSession();
        // Score submission and the high-score pages use the pillar frame.
        StartBackground(2);
        active = new SubmitScoreMenu();
        active.Init(main);
    }

    public void StartHighscoreFromComputerMap()
    {
        ClearSession();
        StartBackground(2);
        active = new HighscoreMenu(main.gameData.areaNr, -1, true);
        active.Init(main);
    }

    public void StartHighscore(int inAreaNr, int inNewScorePos = -1)
    {
        ClearSession();
        StartBackground(2);
        active = new HighscoreMenu(inAreaNr, inNewScorePos, false);
        active.Init(main);
    }
    
    public void StartCredits(string callback = "LogoMenu")
    {
        ClearSession();
        StartBackground(0);
        active = new Credits(callback);
        active.Init(main);
    }

    /// <summary>
    /// Opens the pause menu only when no page is active, unless forced; it returns whether it
    /// opened. Both players' gamepad states are snapshotted so the held Start does not click the
    /// new menu. The game status is saved only if not already "gameMenu", so a forced reopen does
    /// not overwrite it.
    /// </summary>
    public bool StartPauseMenu(bool force = false)
    {
        if (active != null && !force)
            return false;

        SetGamepad(1);
        SetGamepad(2);
        ClearSession();
        StartBackground(0);
        if (main.game.gameStatus != "gameMenu")
        {
            storedGameStatus = main.game.gameStatus;
            main.game.gameStatus = "gameMenu";
        }
        fadeActive = true;
        active = new PauseMenu();
        active.Init(main);
        return true;
    }

    public void StartReplayList()
    {
        ClearSession();
        StartBackground(0);
        active = new ReplayMenu();
        active.Init(main);
    }
    
    public void StartTestGreeting()
    {
        ClearSession();
        StartBackground(0);
        active = new TestGreetingMenu();
        active.Init(main);
    }

    /// <summary>
    /// Reloads using the existing devLevelName without choosing a background. Player changes are
    /// disabled, and storedGameStatus is set to "play" for the later Resume.
    /// </summary>
    public void StartReloadLevel()
    {
        if (selectorSkull != null)
            selectorSkull.SetActive(false);

        ClearSession();
        main.devMode = true;
        canChangePlayers = false;
        storedGameStatus = "play";
        active = new LoadLevel();
        active.Init(main);
    }

    /// <summary>
    /// -1 means the current area or level from gameData. The level becomes 1-based for the name, so
    /// area 2, level 0 gives "3-1_heatseekers". Area numbers outside 0 to 5 leave devLevelName
    /// unchanged.
    /// </summary>
    public void StartLoadLevel(int areaNr = -1, int levelNr = -1)
    {
        if (selectorSkull != null)
            selectorSkull.SetActive(false);

        ClearSession();
        if (areaNr == -1)
            areaNr = main.gameData.GetAreaNr();
        if (levelNr == -1)
            levelNr = main.gameData.GetLevelNr();
        levelNr += 1;
        switch (areaNr)
        {
            case 0:
                main.devLevelName = "1-" + levelNr + "_hoodlum"; break;
            case 1:
                main.devLevelName = "2-" + levelNr + "_misconducts"; break;
            case 2:
                main.devLevelName = "3-" + levelNr + "_heatseekers"; break;
            case 3:
                main.devLevelName = "4-" + levelNr + "_no1_suspects"; break;
            case 4:
                main.devLevelName = "5-" + levelNr + "_warlords"; break;
            case 5:
                main.devLevelName = "6-" + levelNr + "_test"; break;
        }

        StartLoadLevel(main.devLevelName);
    }

    /// <summary>
    /// Derives areaNr from a keyword in the name, tested in the order shown, and levelNr from the
    /// third character. For "3-1_heatseekers", inLevel[2] is '1', giving levelNr 0. Only digits 1
    /// to 9 change levelNr, and the name needs at least three characters.
    /// </summary>
    public void StartLoadLevel(string inLevel)
    {
        main.devLevelName = inLevel;
        if (inLevel.Contains("hoodlum"))
            main.gameData.areaNr = 0;
        else if (inLevel.Contains("misconducts"))
            main.gameData.areaNr = 1;
        else if (inLevel.Contains("heatseekers"))
            main.gameData.areaNr = 2;
        else if (inLevel.Contains("no1"))
            main.gameData.areaNr = 3;
        else if (inLevel.Contains("warlords"))
            main.gameData.areaNr = 4;
        else if (inLevel.Contains("test"))
            main.gameData.areaNr = 5;

        switch (inLevel[2])
        {
            case '1':
                main.gameData.levelNr = 0;
                break;
            case '2':
                main.gameData.levelNr = 1;
                break;
            case '3':
                main.gameData.levelNr = 2;
                break;
            case '4':
                main.gameData.levelNr = 3;
                break;
            case '5':
                main.gameData.levelNr = 4;
                break;
            case '6':
                main.gameData.levelNr = 5;
                break;
            case '7':
                main.gameData.levelNr = 6;
                break;
            case '8':
                main.gameData.levelNr = 7;
                break;
            case '9':
                main.gameData.levelNr = 8;
                break;
        }
        
        main.devMode = true;
        canChangePlayers = false;
        storedGameStatus = "play";
        active = new LoadLevel();
        active.Init(main);
    }

    /// <summary>
    /// Pushes the current page under a new one. The old page is paused and hidden, and the new page
    /// sorts 100 above it: offset 0, then 100, then 200. The controller is read before the push so
    /// the new page can inherit it. An active page is required, and the join prompt is hidden while
    /// pages are stacked.
    /// </summary>
    public void AddSubMenu(MenuPage inMenu, bool inheritController = true)
    {
        if (joinButton != null)
            joinButton.SetVisible(false);

        int inputController = active.controller;

        active.Paused();
        paused.Add(active);

        int offset = active.orderOffset;
        active.SetVisible(false);

        active = inMenu;
        if (inheritController)
            active.controller = inputController;
        active.orderOffset = offset + 100;
        active.Init(main);
        fadeActive = active.UseFade();
    }

    /// <summary>
    /// Pops every paused page, then calls Resume once more. With an empty stack that call unloads
    /// the menu and returns control to the game.
    /// </summary>
    public void CompleteResume()
    {
        while (paused.Count > 0)
            Resume();
        Resume();
    }

    /// <summary>
    /// Closes the pause menu and every page above it. If the pause page is at index i of the stack,
    /// Resume repeats while the count is at least i. For paused [A, Pause, B] with C active, this
    /// runs three times and leaves A active. When i is 0, the last call empties the stack and
    /// returns to the game, and the null check ends the loop.
    /// </summary>
    public bool UnpauseResume()
    {
        if (active.menuId == "PauseMenu" || active.menuId == "MapPauseMenu")
        {
            Resume();
            return true;
        }
        for (int i = paused.Count - 1; i >= 0; i--)
        {
            if (paused[i].menuId == "PauseMenu" || paused[i].menuId == "MapPauseMenu")
            {
                while (paused.Count >= i)
                {
                    Resume();
                    if (active == null)
                        break;
                }
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// With pages stacked, kills the active page and restores the top paused one: it is
    /// repositioned, shown, given its fade, refreshed and notified. With nothing stacked, it
    /// unloads the menu and hands control back to the game.
    /// </summary>
    public void Resume()
	{
        if (paused.Count == 0)
        {
            // When the closing page is the level loader, restoring sound, controls, game status
            // and fade is skipped; only the clip check below runs.
            bool wasLoadingLevel = active != null && active.menuId == "LoadLevel";
            Unload();
            if (!wasLoadingLevel)
            {
                main.snd.SetMuteEffects(false);
                gamepad.SetGameControls();
                if (main.game.gameStatus != "gameover")
                    main.game.gameStatus = storedGameStatus;
                storedGameStatus = "play";
                fadeActive = false;

                if (activateSkipOnResume)
                {
                    main.game.hud.skipButton.Enable();
                    activateSkipOnResume = false;
                }
            }

            // If the level's audio clips are not loaded yet, the game is paused again behind a
            // loading page. Otherwise the guard against a still-held Start is armed for
            // RunDuringGame.
            if (!main.loadManager.IsLevelClipsLoaded())
            {
                main.game.PauseGame(true);
                main.mainMenu.AddSubMenu(new LoadingResources());
            }
            else
            {
                p2ButtonUpBeforeDownFix = true;
            }
            return;
        }
        else
        {
            if (active != null)
            {
                active.Kill();
                active = null;
            }
            if (selectorSkull != null)
                selectorSkull.SetActive(false);
            active = paused[paused.Count - 1];
            paused.RemoveAt(paused.Count - 1);
            active.AdjustPosition();
            active.SetVisible(true);

            if (active.UseFade())
            {
                fadeActive = true;
            }
            else
            {
                fadeActive = false;
            }
            
            // The join prompt becomes visible again only when the bottom page is back on top,
            // mirroring AddSubMenu hiding it.
            if (paused.Count == 0 && joinButton != null)
                joinButton.SetVisible(true);

            active.UpdateList();
            active.Resumed();
        }
    }

    /// <summary>
    /// Swaps a page for a new one in place, keeping its sort offset. The new page is initialised
    /// before the old one is killed. Only swapping the active page updates the fade, since the fade
    /// follows the active page. It returns false if the old page is not in the session.
    /// </summary>
    public bool Replace(MenuPage inOld, MenuPage inNew)
    {
        if (active == inOld)
        {
            active = inNew;
            inNew.orderOffset = inOld.orderOffset;
            inNew.Init(main);
            fadeActive = inNew.UseFade();
            inOld.Kill();
            return true;
        }
        for (int i = 0; i < paused.Count; i++)
        {
            if (paused[i] == inOld)
            {
                paused[i] = inNew;
                inNew.orderOffset = inOld.orderOffset;
                inNew.Init(main);
                inOld.Kill();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Closes one page. If it is active, normal Resume applies; if it is paused, it is killed and
    /// removed without changing the active page. It returns false if the page is not found.
    /// </summary>
    public bool Resume(MenuPage inMenu)
    {
        if (active == inMenu)
        {
            Resume();
            return true;
        }
        for (int i = 0; i < paused.Count; i++)
        {
            if (paused[i] == inMenu)
            {
                paused[i].Kill();
                paused.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Kills the active page, every paused page and the join prompt, and stops the fade. Shared
    /// sprites and backgrounds are left for StartBackground or Unload.
    /// </summary>
    public void ClearSession()
	{
        if (active != null)
        {
            active.Kill();
            active = null;
        }
        foreach (MenuPage p in paused)
            p.Kill();
        paused.Clear();
        fadeActive = false;
        if (joinButton != null)
        {
            joinButton.Kill();
            joinButton = null;
        }
    }

    /// <summary>
    /// Moves the shared selector skull into inTransform at the given position. It sorts 100 above
    /// the active page's offset, or at 100 with no page. It is created on first use with no sprite;
    /// UpdateMenu assigns a frame within 6 ticks.
    /// </summary>
    public void SetSkullPosition(int inX, int inY, Transform inTransform)
    {
        if (skullSprites == null)
            skullSprites = Resources.LoadAll<Sprite>("Menu/SelectionSkull");
        if (selectorSkull == null)
            selectorSkull = new SpriteObject(main, "SelectorSkull", null, inX, inY, inTransform, "Menu", active != null ? active.orderOffset + 100 : 100, 1, 1, true);
        else
        {
            selectorSkull.sprite.transform.SetParent(inTransform);
            selectorSkull.SetPos(inX, inY);
            selectorSkull.SetActive(true);
            selectorSkull.SetSortingOrder(active != null ? active.orderOffset + 100 : 100);
        }
    }

    /// <summary>
    /// True while the save icon exists, which starts with SetAsyncEventActive and ends when the
    /// last event is marked inactive or the menu unloads.
    /// </summary>
    public bool GetSaveActive()
    {
        return saveIcon != null;
    }
    
    /// <summary>
    /// Shows the save icon, 25 units in from the positive-x edge and 49 from the negative-y edge,
    /// and restarts the 15-second watchdog. The restart happens even for a duplicate event, which
    /// is then only logged.
    /// </summary>
    public void SetAsyncEventActive(AsyncEvent inEvent)
    {
        if (saveSprites == null)
            saveSprites = Resources.LoadAll<Sprite>("Menu/Saving");
        if (saveIcon == null)
            saveIcon = new SpriteObject(main, "SaveIcon", null, gfx.screenWidth / (gfx.maxRes * 2) - 25, -gfx.screenHeight / (gfx.maxRes * 2) + 49, go.transform, "Menu", 140, 1, 1, false);
        saveIcon.SetActive(true);

        asyncStart = Time.time;
        if (asyncEvents.Contains(inEvent))
        {
            Debug.LogWarning("Warning: There is already a " + inEvent + " async event running!");
            return;
        }
        asyncEvents.Add(inEvent);
    }

    /// <summary>
    /// Removing an event that is not listed does nothing. When none remain, the icon and its frames
    /// are released.
    /// </summary>
    public void SetAsyncEventInactive(AsyncEvent inEvent)
    {
        asyncEvents.Remove(inEvent);
        if (asyncEvents.Count == 0)
        {
            saveSprites = null;
            if (saveIcon != null)
            {
                saveIcon.Kill();
                saveIcon = null;
            }
        }
    }

    bool showRemovePrompt = false;
    /// <summary>
    /// Builds the corner prompt telling player two how to join, or how to leave when showRemove is
    /// set and two are playing. The key or button token replaces "#0#" in the localized text. With
    /// no text the prompt object is still created, with a null sprite and zero width. The mode is
    /// kept in showRemovePrompt so language, icon and gamepad changes rebuild the same prompt.
    /// </summary>
    public void PromptPlayerTwo(bool showRemove = false)
	{
        showRemovePrompt = showRemove;
        string questionText = null;
        int lineOffset = 10;
        if (main.gameData.players == 1)
        {
            // A touch-icon player two switches to gamepad icons when at least two controllers are
            // available; otherwise the prompt stays empty.
            if (main.gfx.GetUsesIconography(2) == IconographyType.Touch)
            {
                if (gamepad.AvailableControllerCount(false) >= 2)
                    main.gfx.SetUsesIconography(2, IconographyType.Gamepad);
                else
                    questionText = null;
            }
            if (main.gfx.GetUsesIconography(2) == IconographyType.Keyboard)
                questionText = main.gameText.GetString("playerJoinPC").Replace("#0#", KeyCodeToString(keyboard.JumpKey_p1));
            else if (main.gfx.GetUsesIconography(2) == IconographyType.Gamepad)
            {
                // Gamepad join text appears only once player two has a controller assigned.
                if (gamepad.GetPlayerHasController(1))
                    questionText = main.gameText.GetString("playerJoinConsole").Replace("#0#", StringToButtonCode(gamepad.GetAssignedJumpButton(false, true)));
            }
        }
        else if (showRemove)
        {
            if (main.gfx.GetUsesIconography(2) != IconographyType.Gamepad)
                questionText = main.gameText.GetString("playerLeavePC").Replace("#0#", KeyCodeToString(keyboard.ActionKey_p1));
            else
                questionText = main.gameText.GetString("playerLeaveConsole").Replace("#0#", StringToButtonCode(gamepad.GetAssignedActionButton(false, true)));
        }
        // The player-two button texture is set before the text sprite is built and reset
        // afterwards.
        gfx.SetPlayerButtonTexture(2);

        Sprite questionSprite = null;
        int[] stringSize = new int[4] { 0, 0, 0, 0 };
        if (questionText != null)
        {
            stringSize = gfx.GetSmallTextSize(questionText, 4);
            questionSprite = gfx.GetSmallTextSprite(questionText, 4, stringSize);
            // The prompt sits 32 units up instead of 10 when player one uses touch, except on the
            // ComputerMap page.
            if (main.gfx.GetUsesIconography(1) == IconographyType.Touch && !(active is ComputerMap))
                lineOffset = 32;
        }
        if (joinButton == null)
            joinButton = new SpriteObject(main, "PressbuttonText", null, 0, 0, go.transform, "Menu", 101, 1, 1, true);
        // Right-aligned: the text's left edge is its width plus 10 units in from the positive-x
        // edge.
        joinButton.SetPos(gfx.screenWidth / (gfx.maxRes * 2) - stringSize[0] - 10, -gfx.screenHeight / (gfx.maxRes * 2) + lineOffset);
        joinButton.SetSprite(questionSprite);

        gfx.ResetButtonTexture();
    }

    public void RemovePlayerTwoPrompt()
    {
        if (joinButton != null)
        {
            joinButton.Kill();
            joinButton = null;
        }
    }

    /// <summary>
    /// Borrows a menu audio source from main.snd on first request and reuses it until it stops
    /// playing.
    /// </summary>
    public AudioSource GetTransferableAudioSource()
    {
        if (transferableSource == null)
            transferableSource = main.snd.GetMenuAudioSource();
        return transferableSource;
    }

    /// <summary>
    /// A different source that was already held is handed back to main.snd first, so only one is
    /// kept.
    /// </summary>
    public void SetTransferableAudioSource(AudioSource inSource)
    {
        if (transferableSource != null && transferableSource != inSource)
            main.snd.ReturnMenuLoop(transferableSource);
        transferableSource = inSource;
    }

    /// <summary>
    /// Controller 0 is passed, so DisplayQuestion calls AddSubMenu without inheriting the current
    /// controller. The answer comes back through AnswerQuestion with "JoinPl2".
    /// </summary>
    public void QuestionJoin()
    {
        DisplayQuestion("JoinPl2", main.gameText.GetString("joinPlayer2Message"), null, 0);
    }

    public void QuestionLeave(bool p2Activated = false)
    {
        DisplayQuestion("RemovePl2", main.gameText.GetString(p2Activated ? "leavePlayer2Message" : "kickPlayer2Message"), null, 0);
    }

    public void DisplayQuestion(string inCallback, string inQustion, string[] inSubheading = null, int inController = 1, string inYes = "yes", string inNo = "no")
    {
        // AddSubMenu needs an active page, so with no menu open the question is dropped.
        if (active == null)
            return;
        AddSubMenu(new QuestionMenu(inCallback, inQustion, inSubheading, inController, inYes, inNo), inController != 0);
    }

    /// <summary>
    /// Applies the join and leave answers to the player setup, then passes the answer to the paused
    /// pages, bottom first, and to the active page. The active page is checked again because its
    /// handler can close it.
    /// </summary>
    public void AnswerQuestion(string inCallback, bool inAnswer)
    {
        if (inCallback == "RemovePl2" && inAnswer)
        {
            ChangePlayerNumber(1);
            gamepad.ClearAssignedController(1);
        }
        if (inCallback == "JoinPl2" && inAnswer)
        {
            // If player two has no character yet and the game is running or the pause menu is
            // open, a character chooser is stacked, pausing the game first if needed. Otherwise
            // the player count changes directly.
            if (main.gameData.player2Character == Character.None && (active == null || active.menuId == "PauseMenu"))
            {
                if (active == null)
                    main.game.PauseGame(true);
                AddSubMenu(new SubChoosePlayerMenu(), true);
            }
            else
                ChangePlayerNumber(2);
        }
        if (active != null)
        {
            for (int i = 0; i < paused.Count; i++)
                paused[i].AnswerQuestion(inCallback, inAnswer);

            active.AnswerQuestion(inCallback, inAnswer);
            if (active != null)
                active.UpdateList();
        }
    }

    /// <summary>
    /// Applies a new player count to gameData and the running game. It closes a pause menu first.
    /// Then it tells the active page; if that page does not handle the change, it walks down the
    /// paused stack until one does.
    /// </summary>
    public void ChangePlayerNumber(int inVal)
    {
        main.gameData.players = inVal;

        if (main.mainMenu.active != null && (main.mainMenu.active.menuId == "PauseMenu" || main.mainMenu.active.menuId == "MapPauseMenu"))
        {
            main.snd.ResumeMusic();
            Resume();
        }

        if (main.gameData.players == 1)
        {
            if (main.game != null)
            {
                // Player two's kills are merged into player one's, so 12 and 5 become 17 and 0,
                // before player two's data is stored and the character removed.
                main.game.player1Kills = main.game.player1Kills + main.game.player2Kills;
                main.game.player2Kills = 0;
                main.game.StorePlayerData(main.game.playerB, 1, false);
                main.game.RemovePlayerTwo();
                main.game.PlayerChange();
            }
        }
        else if (main.gameData.player2Character == Character.None)
        {
            // Without a character for player two, the chooser opens only when a save slot is
            // loaded. The map status is set to "level" unless it is "area", and a pending level
            // complete is continued first.
            if (main.gameData.slotId != -1)
            {
                if (main.gameData.GetMapStatus() != "area")
                    main.gameData.SetMapStatus("level");
                if (main.game != null)
                    main.game.ContinueLevelComplete(true);
                main.mainMenu.StartChoosePlayerMenu(active == null ? "Game" : active.menuId);
            }
        }
        else
        {
            if (active == null)
            {
                if (main.game != null)
                {
                    float tempX = main.game.player.locX;
                    float tempY = main.game.player.locY;
                    // Player two spawns at player one's position, or 15 units to the left if
                    // IsLocGround reports ground there. At locX 200 it checks (185, y) and spawns
                    // at 185 if true.
                    main.game.JoinPlayerTwo(tempX + (main.game.IsLocGround((int)tempX - 15, (int)tempY) ? -15 : 0), tempY);
                    // If player one is paused, player two takes player one's stored temp position
                    // and pauses too.
                    if (main.game.player.gameStatus == "pause")
                    {
                        main.game.playerB.locX = main.game.player.tempX;
                        main.game.playerB.locY = main.game.player.tempY;
                        main.game.playerB.Pause();
                    }
                    main.game.PlayerChange();
                }
                main.snd.InitTwoPlayerSound();
                main.snd.InitCharacterSound();
                // Two-player sounds and level clip bundles start loading; if the clips are not
                // ready, the game pauses behind a loading page.
                main.loadManager.StartLoadLevelClipBundles();
                if (!main.loadManager.IsLevelClipsLoaded())
                {
                    main.game.PauseGame(true);
                    main.mainMenu.AddSubMenu(new LoadingResources());
                }
            }
        }
        if (active != null && !active.ChangedPlayerNumber())
        {
            for (int i = paused.Count - 1; i >= 0; i--)
            {
                if (paused[i].ChangedPlayerNumber())
                    break;
            }
        }
    }

    /// <summary>
    /// Pauses the game if no menu is open, then stacks the signed-out message over whatever is
    /// showing.
    /// </summary>
    public void ActiveUserSignedOut()
    {
        main.snd.PlayMenuSound(main.mainMenu.startSound);

        if (active == null)
            main.game.PauseGame(true);
        AddSubMenu(new UserSignedOut(), true);
    }

    /// <summary>
    /// Same flow as a sign-out, with the storage-disconnected page.
    /// </summary>
    public void StorageDisposed()
    {
        main.snd.PlayMenuSound(main.mainMenu.startSound);

        if (active == null)
            main.game.PauseGame(true);
        AddSubMenu(new StorageDisconnected(), true);
    }

    /// <summary>
    /// Passes the sign-in result to the active page and every paused page.
    /// </summary>
    public void UserSignIn(bool success, string inName = "")
    {
        if (active != null)
            active.UserSignIn(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].UserSignIn(success);
    }

    /// <summary>
    /// Marks the event done before notifying pages, so the save icon can disappear first.
    /// </summary>
    public void StorageInitiated(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.InitiateStorage);
        if (active != null)
            active.StorageInitiated(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].StorageInitiated(success);
    }

    /// <summary>
    /// After the pages are told the result, a failure adds a message. Corrupt data gets its own
    /// text, NotFound shows nothing, and any other code shows the generic load failure.
    /// </summary>
    public void CompletedLoadInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.LoadInfo);
        if (active != null)
            active.CompletedLoadInfo(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompletedLoadInfo(success);
        if (!success)
        {
            if (returnCode == AsyncReturnCode.CorruptData)
                AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadCorruptData")), true);
            else if (returnCode != AsyncReturnCode.NotFound)
                AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadInfo")), true);
        }
    }

    public void CompletedLoadSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        // Loading a slot turns off and clears the speedrun timer, whatever the result.
        DisableSpeedrunTimer();
        SetAsyncEventInactive(AsyncEvent.LoadSlot);
        if (active != null)
            active.CompletedLoadSlot(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompletedLoadSlot(success);
        if (!success)
        {
            if (returnCode == AsyncReturnCode.CorruptData)
                AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadCorruptData")), true);
            else if (returnCode != AsyncReturnCode.NotFound)
                AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadSlot")), true);
        }
    }

    public void CompletedLoadHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.LoadHighscore);
        if (active != null)
            active.CompletedLoadHighscore(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompletedLoadHighscore(success);
        if (!success)
        {
            if (returnCode == AsyncReturnCode.CorruptData)
                AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadCorruptData")), true);
            else if (returnCode != AsyncReturnCode.NotFound)
                AddSubMenu(new MessageMenu(main.gameText.GetString("failedLoadHighscore")), true);
        }
    }

    public void CompleteSaveInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.SaveInfo);
        if (active != null)
            active.CompleteSaveInfo(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompleteSaveInfo(success);
        // Space and corrupt-data failures are shown by SaveErrorHandle. Other failures get a retry
        // page for the same action.
        if (!success && !SaveErrorHandle(returnCode, AsyncActionCode.SaveInfo))
            AddSubMenu(new RetryMessageMenu(AsyncActionCode.SaveInfo, main.gameText.GetString("failedSaveInfo")), true);
    }

    public void CompleteSaveSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.SaveSlot);
        if (active != null)
            active.CompleteSaveSlot(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompleteSaveSlot(success);
        if (!success && !SaveErrorHandle(returnCode, AsyncActionCode.SaveSlot))
            AddSubMenu(new RetryMessageMenu(AsyncActionCode.SaveSlot, main.gameText.GetString("failedSaveSlot")), true);
    }

    public void CompleteSaveHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.SaveHighscore);
        if (active != null)
            active.CompleteSaveHighscore(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompleteSaveHighscore(success);
        if (!success && !SaveErrorHandle(returnCode, AsyncActionCode.SaveSlot))
            AddSubMenu(new RetryMessageMenu(AsyncActionCode.SaveSlot, main.gameText.GetString("failedSaveSlot")), true);
    }

    /// <summary>
    /// Delete failures that SaveErrorHandle does not cover get a plain message with no retry.
    /// </summary>
    public void CompleteDeleteSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
    {
        SetAsyncEventInactive(AsyncEvent.DeleteSlot);
        if (active != null)
            active.CompleteDeleteSlot(success);
        for (int i = 0; i < paused.Count; i++)
            paused[i].CompleteDeleteSlot(success);
        if (!success && !SaveErrorHandle(returnCode, AsyncActionCode.DeleteSlot))
            AddSubMenu(new MessageMenu(main.gameText.GetString("failedDeleteSlot")), true);
    }

    /// <summary>
    /// Shows a retry page for not enough space, or a message for corrupt data, and returns true;
    /// other codes return false so the caller picks its own message.
    /// </summary>
    bool SaveErrorHandle(AsyncReturnCode returnCode, AsyncActionCode actionCode = AsyncActionCode.None)
    {
        if (returnCode == AsyncReturnCode.NotEnoughSpace)
        {
            AddSubMenu(new RetryMessageMenu(actionCode, main.gameText.GetString("failedSaveSpace")), true);
            return true;
        }
        if (returnCode == AsyncReturnCode.CorruptData)
        {
            AddSubMenu(new MessageMenu(main.gameText.GetString("failedSaveCorruptData")), true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hands out a pooled branch object, taking the oldest returned one first, or creates one under
    /// the root. Its local position is reset to zero on each hand-out.
    /// </summary>
    public GameObject GetBranch()
    {
        GameObject temp;
        if (branch.Count == 0)
        {
            temp = new GameObject("MenuBranch");
            temp.transform.SetParent(go.transform, false);
        }
        else
        {
            temp = branch[0];
            branch.RemoveAt(0);
        }
        temp.transform.localPosition = Vector3.zero;
        return temp;
    }

    /// <summary>
    /// Null and already pooled branches are ignored, so returning one twice cannot hand it out
    /// twice.
    /// </summary>
    public void ReturnBranch(GameObject inBranch)
    {
        if (inBranch != null && !branch.Contains(inBranch))
            branch.Add(inBranch);
    }

    /// <summary>
    /// Minutes and seconds with hundredths: 125.5 gives "2:05.50".
    /// </summary>
    public string ToTimeString(float inTime)
    {
        return ((int)inTime / 60).ToString("0") + ":" + (inTime % 60).ToString("00.00");
    }

    /// <summary>
    /// Whole seconds: 125 gives "2:05".
    /// </summary>
    public string ToTimeString(int inTime)
    {
        return (inTime / 60).ToString("0") + ":" + (inTime % 60).ToString("00");
    }

    /// <summary>
    /// Sets the fade at once. The next UpdateMenu tick moves it again toward 0.7 or 0, depending on
    /// fadeActive.
    /// </summary>
    public void SetFadeAlpha(float inAlpha = 0.7f)
    {
        fadeAlpha = inAlpha;
        if (fade != null)
            fade.SetAlpha(fadeAlpha);
    }
    
    /// <summary>
    /// UpdateMenu adds one per tick while the timer is on. It pauses while a LoadLevel page is in a
    /// status other than fade, engage or toGame. With fps30 it counts twice per frame.
    /// </summary>
    public void StartSpeedrunTimer()
    {
        speedrunTimerActive = true;
        speedrunTimer = 0;
        speedrunTime = 0;
    }

    public void DisableSpeedrunTimer()
    {
        speedrunTimerActive = false;
        speedrunTimer = 0;
        speedrunTime = 0;
    }

    /// <summary>
    /// Captures the current count into speedrunTime.
    /// </summary>
    public void SetSpeedrunTime()
    {
        speedrunTime = speedrunTimer;
    }

    /// <summary>
    /// Maps a gamepad button name to the inline token drawn by the text renderer; unknown names get
    /// a fallback token.
    /// </summary>
    public string StringToButtonCode(string inString)
    {
        switch (inString)
        {
            case "Fire": return "#bC#";
            case "Fire2": return "#bB#";
            case "Jump": return "#bA#";
            case "Action": return "#bD#";
            case "Dash": return "#bE#";
            case "B8": return "#bF#";
            case "B9": return "#bG#";
            case "B10": return "#bH#";
            case "Start": return "#bX#";
            case "Back": return "#bY#";
            default: return "#bØ#";
        }
    }

    /// <summary>
    /// Maps the same button names to a second set of tokens, with its own fallback.
    /// </summary>
    public string StringToOrangeButtonCode(string inString)
    {
        switch (inString)
        {
            case "Fire": return "#bĊ#";
            case "Fire2": return "#bḂ#";
            case "Jump": return "#bȦ#";
            case "Action": return "#bḊ#";
            case "Dash": return "#bĖ#";
            case "B8": return "#bḞ#";
            case "B9": return "#bĠ#";
            case "B10": return "#bḢ#";
            case "Start": return "#bẊ#";
            case "Back": return "#bẎ#";
            default: return "#bǾ#";
        }
    }

    /// <summary>
    /// Returns the localized action name for a button; unlisted buttons, such as B8, return an
    /// empty string.
    /// </summary>
    public string ButtonToString(string inString)
    {
        switch (inString)
        {
            case "Start": return main.gameText.GetString("pause");
            case "Fire": return main.gameText.GetString("shoot");
            case "Fire2": return main.gameText.GetString("action");
            case "Jump": return main.gameText.GetString("jump");
            case "Action": return main.gameText.GetString("throw");
            case "Dash": return main.gameText.GetString("dash");
            default: return "";
        }
    }

    /// <summary>
    /// Builds a key token for inline text. Listed keys have fixed tokens. Others use the lowercased
    /// key name with "keypad" turned into "num", "alpha" removed, and left or right shortened.
    /// Keypad5 gives "#knum5#", Alpha1 gives "#k1#" and LeftShift gives "#kl.shift#".
    /// </summary>
    public string KeyCodeToString(KeyCode inKey)
    {
        switch (inKey)
        {
            case KeyCode.Delete: return "#kdel#";
            case KeyCode.Return: return "#kenter#";
            case KeyCode.LeftControl: return "#kl.ctrl#";
            case KeyCode.RightControl: return "#kr.ctrl#";
            case KeyCode.AltGr: return "#kalt.gr#";
            case KeyCode.Menu: return "#ksys.rq#";
            case KeyCode.SysReq: return "#kprt.sc#";
            case KeyCode.Escape: return "#kesc#";
            case KeyCode.Insert: return "#kins#";
            case KeyCode.Numlock: return "#knum.lk#";
            case KeyCode.ScrollLock: return "#kscr.lk#";
            case KeyCode.Comma: return "#k,#";
            case KeyCode.LeftArrow: return "#k←#";
            case KeyCode.RightArrow: return "#k→#";
            case KeyCode.UpArrow: return "#k↑#";
            case KeyCode.DownArrow: return "#k↓#";
            default:
                string buffer = inKey.ToString().ToLower();
                buffer = buffer.Replace("keypad", "num").Replace("alpha", "").Replace("left", "l.").Replace("right", "r.");
                return "#k" + buffer + "#";
        }
    }

    /// <summary>
    /// The prompt is rebuilt only for a change to player two's icons, then the active and paused
    /// pages are notified.
    /// </summary>
    public void IconographyUpdated(int inPlayer)
    {
        if (joinButton != null && inPlayer == 2)
            PromptPlayerTwo(showRemovePrompt);

        if (active != null)
            active.IconographyUpdated(inPlayer);
        for (int i = 0; i < paused.Count; i++)
            paused[i].IconographyUpdated(inPlayer);
    }

    /// <summary>
    /// Rebuilds the prompt in its stored join-or-leave mode so the new language's text is used,
    /// then notifies the pages.
    /// </summary>
    public void LanguageUpdated()
    {
        if (joinButton != null)
            PromptPlayerTwo(showRemovePrompt);

        if (active != null)
            active.LanguageUpdated();
        for (int i = 0; i < paused.Count; i++)
            paused[i].LanguageUpdated();
    }

    public void GamepadChange()
    {
        if (joinButton != null)
            PromptPlayerTwo(showRemovePrompt);

        if (active != null)
            active.GamepadChange();
        for (int i = 0; i < paused.Count; i++)
            paused[i].GamepadChange();
    }

    /// <summary>
    /// Time.time of the last touch-start sound; touchEnd counts down the ticks until the end sound.
    /// </summary>
    public float touchStart;
    public int touchEnd;

    public void TouchStartSound()
    {
        main.snd.TouchStart();
        touchStart = Time.time;
    }

    /// <summary>
    /// Keeps at least 0.12 s between touch-start and touch-end sounds. Released after 0.05 s, 0.07
    /// s remain, which is ceil(4.2) = 5 ticks of delay at 60 per second. A longer touch plays the
    /// end sound at once.
    /// </summary>
    public void TouchEndSound()
    {
        float touchLeft = 0.12f - (Time.time - touchStart);
        if (touchLeft > 0)
            touchEnd = Mathf.CeilToInt(touchLeft * 60);
        else
        {
            touchEnd = 0;
            main.snd.TouchEnd();
        }
    }
}
