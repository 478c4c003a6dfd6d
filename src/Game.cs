/*
 * Runs one play session for one or two players, driven by the string gameStatus. Init starts the
 * InitGame coroutine, which builds the camera, HUD, level, players and effects across several
 * frames and then sets "waitplay". StartPlayGame switches to PLAY, and PauseGame/UnPauseGame move
 * between "pause" and PLAY. CheckGameOver and ResetGame route a death or a quit to a checkpoint
 * restart, the continue menu, the highscore screens or the boss, and RestartGameAsync rebuilds the
 * level. Rolling histories keyed by levelTime record kills, weapon swaps, bomb kills and medpack
 * pickups, and they feed combo counts and the easy-mode medkit odds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Game : MonoBehaviour
{
    private Main main;
    /// <summary>
    /// Pixel scale divisor taken from gfx; screen sizes and level sizes are divided by it to get
    /// camera units.
    /// </summary>
    private int myRes;
    private Gfx gfx;
    private Snd snd;
    public GameValues gameValues;
    private Keyboard keyboard;
    private GamePad gamepad;
    private TouchButtons touchButtons;
    public Hud hud;
    public Level level;
    public Player player;
    public Player playerB;
    public RevivePlayer revivePlayer;
    public LevelObjects levelObjects;
    private BulletEffects bulletEffects;
    public Shoot shoot;
    public string gameStatus;
    public bool objectsLoaded;
    public bool active;
    public int player1Score;
    public int player2Score;
    public int player1ScoreBonus;
    public int player2ScoreBonus;
    public int deadPlayer1Score;
    public int deadPlayer2Score;
    public int deadPlayer1ScoreBonus;
    public int deadPlayer2ScoreBonus;
    public int scoreMultiplier;
    public int player1Kills;
    public int player2Kills;
    public int recentMultiCounter;
    public int recentMultiTime;
    /// <summary>
    /// Window, in levelTime ticks, within which CheckSwapCombo keeps earlier kill methods for a
    /// combo.
    /// </summary>
    public const int multiplierMaxTime = 300;
    public int unclaimedKills;
    public bool killsComplete;
    public int killsNeeded;
    private float lastKickTime;
    public bool skipTouchMove;
    public int gameTime;
    public int levelTime;
    public int camWidth;
    public int camHeight;
    public Boing camBoingX;
    public Boing camBoingY;
    private float toCamX;
    public float camSpeedY;
    public float camX;
    public float camAddX;
    public float camAddY;
    public int deaths;
    public int continueDeaths;
    public int continueTime;
    public float lastSmoothCamX;
    private int midMaxX;
    private int levelMidY;
    private int midMidY;
    public int maxX;
    public int maxY;
    private int playerCenterX;
    public int playerCenterY;
    public int camLimitX;
    public float camLimitY;
    public int camLimitLeftX;
    // member variables to avoid GC
    private int goX;
    private int goXB;
    private int goJump;
    private int goJumpB;
    private int goDuck;
    private int goDuckB;
    private bool goAction;
    private bool goActionB;
    private bool goThrow;
    private bool goThrowB;
    private bool goDash;
    private bool goDashB;
    // member variables for other objects
    public int goXO;
    public int goXBO;
    public int goJumpO;
    public int goJumpBO;
    public int goDuckO;
    public int goDuckBO;

    public float guideCamY;
    private int guideCamNr;
    private List<UnityEngine.Rect> guideCamArray;
    private int guideCamLength;
    public bool guideCamOn;
    private Easing guideCamEase;
    private UnityEngine.Rect guideCamRect;
    public int reverbId;
    public UnityEngine.Rect reverbRect;
    public bool reverbOn;
    private List<UnityEngine.Rect> reverbArray;
    private List<int> reverbIdArray;
    private int reverbLength;
    private int reverbNr;
    public bool okMove;
    public int playerALimitX;
    public int playerBLimitX;
    public bool rightKey;
    public bool rightKeyB;
    public bool leftKey;
    public bool leftKeyB;
    public bool jumpKey;
    public bool jumpKeyB;
    public bool dashKey;
    public bool dashKeyB;
    public bool shootKey;
    public bool shootKeyB;
    public bool throwKey;
    public bool throwKeyB;
    public bool actionKey;
    public bool actionKeyB;
    public bool duckKey;
    public bool duckKeyB;
    public bool coverKey;
    public bool coverKeyB;
    public int shootHold;
    public int shootHoldB;
    private bool actionKeyOn;
    /// <summary>
    /// Starts false, so player two's action key begins released.
    /// </summary>
    private bool actionKeyOnB = false;
    public bool throwOn;
    private bool rightBtn;
    private bool leftBtn;
    private bool jumpBtn;
    private bool shootBtn;
    private bool actionBtn;
    private bool throwBtn;
    private bool dashBtn;
    private int lastKey;
    private int lastKeyTime;
    private int lastKeyB;
    private int lastKeyTimeB;

    public bool demoLevelDone;

    public bool playerOnB;

    public float midMovePartX = 2;
    public float midMovePartY = 2;
    public float bgMovePartX = 4;
    public float bgMovePartY = 4;
    public float midHorizontalSpeed;
    public float bgHorizontalSpeed;
    public bool atBounty;
    private int next3;
    private Dictionary<string, float> bountyHurt;

    private int time;
    private Vector2 touchPos;

    public FlyingObjects flyingObjects;
    public Effects effects;
    public Flames flames;
    public bool flamesOn;
    private Dictionary<string, int> weaponPower;
    private int playLength;
    public int objectLength;
    public int idleObjectLength;
    private int idleObjectPos;
    private int moveObjectLength;
    private int movePlayObjectLength;
    private int hidePositionLength;
    private int aimObjectLength;
    private int canBeHurtLength;
    private int hurtLoopIndex;
    /// <summary>
    /// Pool of score popups, filled by SetScorePopups at the end of InitGame.
    /// </summary>
    private ScorePopup[] scorePopupArray;
    private int scorePopupLength;
    private int scorePopupNr;
    private float scorePopupTime;
    private int scorePopupPosNr;
    private BigExplosion[] bigExplosionArray;
    private int bigExplosionLength;
    private int bigExplosionNr;
    public int bulletLength;
    private int[] levelMaterial;
    private int[] levelTint;
    private int tileLengthX;
    public bool doTest;
    public int testFrameNr;
    private float hiddenX;
    private bool doEaseFromHiddenX;
    private Easing easeFromHiddenX;
    public int toHiddenXTime;
    private int hiddenAreasXLength;
    private int hiddenAreasYLength;
    public ActionButton actionButton;
    public int doorBreached;
    public ShowMessage showMessage;
    public bool showMessageOn;
    public bool objectMoveCam;
    public float camExtraX;
    private float bloodTime;
    private GeneralObject pauseObject;
    public int lastDeadPlayer;

    public bool restartFromCheckpoint;
    public List<GeneralObject> checkpointList;
    public SurgeryVehicle surgeryVehicle;
    private bool runPlayersDuringPause;
    public StashOpen stashOpen;
    public bool fps30;
    public int checkInWater;
    private bool camPoiOn;
    public CamPoi camPoi;
    public float camPoiX;
    public float camPoiY;

    public bool gameInitiated;
    public bool levelInitiated;
    public bool playersInitiated;
    public bool levelObjectsLoaded;
    public bool useTint;
    public bool levelIntro;
    public bool bountyDead;

    private int easeTopYTime;
    private float easeTopYTo;
    private float easeTopYFrom;
    private float easeTopYVal;
    private int easeTopYVer;
    private bool easeTopY;
    public float barrelKicked;

    public bool IsActive()
    {
        return active;
    }
    
    /// <summary>
    /// Walks killHistory from newest to oldest and sums the value of entries from inSource within
    /// the last inTime ticks. It stops at the first older entry, so the list must be in ascending
    /// time order. Example: at levelTime 1000 with inTime 300, entries at 700 or later count, and
    /// an entry at 699 ends the walk.
    /// </summary>
    public int GetKillHistory(Hurt.Source inSource, int inTime) {
    	int vOut = 0;
        for (int i=killHistory.Count-1; i>=0; i--) {
            if (killHistory[i].time < levelTime - inTime) {
                return vOut;
            }
            if (killHistory[i].source == inSource) {
                vOut += killHistory[i].value;
            }
        }

        return vOut;
    }
    
    /// <summary>
    /// Works the same way as GetKillHistory, but it sums kills credited to either player source.
    /// </summary>
    public int GetPlayersKillHistory(int inTime) {
    	int vOut = 0;
        for (int i=killHistory.Count-1; i>=0; i--) {
            if (killHistory[i].time < levelTime - inTime) {
                return vOut;
            }
            if (killHistory[i].source == Hurt.Source.player1 || 
                killHistory[i].source == Hurt.Source.player2
                ) 
            {
                vOut += killHistory[i].value;
            }
        }

        return vOut;
    }
    
    /// <summary>
    /// Returns how many different kill methods (type plus weapon) this player used within
    /// multiplierMaxTime, or 0 when the combo does not grow. Kicks and dashes never count.
    /// </summary>
    int CheckSwapCombo (KillPoint inNew) {
        if (inNew.killType == "kick" || inNew.killType == "dash") {
            return 0;
        }
        // Uses source minus one as the index, so player1 and player2 must map to lists 0 and 1.
        List<KillPoint> swaps = playerSwapHistory[(int)inNew.source - 1];
        for (int i=swaps.Count-1; i>=0; i--) {
            // The first entry outside the window also drops every older entry. Example: at
            // levelTime 400 with entries at 50 and 200, the entry at 50 (before 100) is removed,
            // the new kill is added and the count is 2.
            if (swaps[i].time < levelTime - multiplierMaxTime) {
                swaps.RemoveRange(0, i+1);
                break;
            }
            else if (swaps[i].killType == inNew.killType && swaps[i].killWeapon == inNew.killWeapon) {
                // A second kill by the same method on the same tick merges into the existing entry
                // and keeps the combo. The same method on an earlier tick returns 0 and leaves the
                // list as it is.
                if (swaps[i].time == inNew.time) {
                    inNew.value += swaps[i].value;
                    swaps[i] = inNew;
                    return swaps.Count;
                }
                return 0;
            }
        }
        swaps.Add(inNew);
        return swaps.Count;
    }
    
    /// <summary>
    /// Returns the total bomb kills by this player within the last 60 ticks, including the new
    /// kill. Any kill type other than "bomb" returns 0 and is not recorded.
    /// </summary>
    int CheckBombCombo (KillPoint inNew) {
        if (inNew.killType != "bomb") {
            return 0;
        }
        List<KillPoint> bombs = playerBombHistory[(int)inNew.source - 1];
        bool mergingWithLast = false;
        int killsNow = 0;
        for (int i=bombs.Count-1; i>=0; i--) {
            // Example: at levelTime 500 with entries at 430 (value 2) and 460 (value 1), the walk
            // counts 1 from 460, prunes 430 (before 440), then adds the new kill of value 1, for 2
            // in total.
            if (bombs[i].time < levelTime - 1 * 60) {
                bombs.RemoveRange(0, i+1);
                break;
            }
            else {
                // Only the newest entry on the same tick is merged, and its combined value then
                // counts in place of the new kill. For example, value 2 and new value 1 give 3,
                // and the new kill is not appended again.
                if (!mergingWithLast && bombs[i].time == inNew.time) {
                    inNew.value += bombs[i].value;
                    bombs[i] = inNew;
                    mergingWithLast = true;
                }
                killsNow += bombs[i].value;
            }
        }
        if (!mergingWithLast) {
            bombs.Add(inNew);
            killsNow += inNew.value;
        }
        return killsNow;
    }

    public void AddMedpackEvent() {
        medpackHistory.Add(levelTime);
    }

    /// <summary>
    /// Gives a time-weighted count of recent medpack pickups: a pickup now counts as 1 and falls
    /// linearly toward 0 at the edge of the window. Example: with inTime 3600, a pickup 900 ticks
    /// ago adds 1 - 0.25 = 0.75.
    /// </summary>
    public float GetMedpacksHistory(int inTime) {
        float vOut = 0;
        for (int i=medpackHistory.Count-1; i>=0; i--) {
            if (medpackHistory[i] < levelTime - inTime) {
                return vOut;
            }
            vOut += 1 + (medpackHistory[i] - levelTime) / (float)inTime;
        }

        return vOut;
    }
    
    /// <summary>
    /// Easy-difficulty roll for a medkit drop. The chance grows with the health missing from the
    /// active players and with continueDeaths, and it shrinks with recent pickups. On success it
    /// records a pickup, so later rolls get harder.
    /// </summary>
    public bool CheckPickupMedkitEasy () {
        if (main.gameData.Difficulty != 0) {
            return false;
        }
        // Starting at -1 means up to one point of missing health adds nothing. Example: one player
        // missing 1.5 gives 0.5 before the clamp.
        float healthMod = -1;
        if (playerOnA) {
            healthMod += player.startHealth - player.health;
        }
        if (playerOnB) {
            healthMod += playerB.startHealth - playerB.health;
        }
        
        // Continuing the example with no continue deaths and one pickup 900 ticks ago: 0.5 * (1.5
        // - 0.75) = 0.375 is the bar the random number must not exceed.
        healthMod = Mathf.Clamp(healthMod, 0, 2) * (1.5f + continueDeaths * 0.25f - GetMedpacksHistory(3600));

        if (GetRandomNumber() > healthMod) {
            return false;
        }
        
        AddMedpackEvent();
        return true;
    }
    
    /// <summary>
    /// Inserts or overwrites a per-level counter; ResetLevelProgress clears these counters.
    /// </summary>
    public void SetLevelPersistentInt(string inKey, int inVal) {
        if (!levelPersistentInt.ContainsKey(inKey))
        {
            levelPersistentInt.Add(inKey, inVal);
        }
        else
        {
            levelPersistentInt[inKey] = inVal;
        }
    }
    /// <summary>
    /// Accumulates onto a per-level counter, and a missing key starts at inVal.
    /// </summary>
    public void AddLevelPersistentInt(string inKey, int inVal) {
        if (!levelPersistentInt.ContainsKey(inKey))
        {
            levelPersistentInt.Add(inKey, inVal);
        }
        else
        {
            levelPersistentInt[inKey] += inVal;
        }
    }
    /// <summary>
    /// Returns 0 for a key that was never set, so callers cannot tell "unset" from 0.
    /// </summary>
    public int GetLevelPersistentInt(string inKey) {
        if (levelPersistentInt.ContainsKey(inKey)) {
            return levelPersistentInt[inKey];
        }
        return 0;
    }

    /// <summary>
    /// Flips the shared god-mode flag in gameData and plays a different sound for on and off.
    /// </summary>
    public void ToggleGodMode()
    {
        if (!main.gameData.godMode)
        {
            main.gameData.godMode = true;
            snd.PlayGameSound("gold");
        }
        else
        {
            main.gameData.godMode = false;
            snd.PlayPunch();
        }
    }
    /// <summary>
    /// Caches shared services and starts setup as a coroutine, so the game is not usable when Init
    /// returns; check gameInitiated or IsGameReady first.
    /// </summary>
    public void Init( Main inMain )
    {
        main = inMain;
        gfx = main.gfx;
        myRes = gfx.myRes;
        snd = main.snd;
        fps30 = main.fps30;
        StartCoroutine(InitGame());
    }

    /// <summary>
    /// Each yield spreads the setup across frames. The order matters: hud, stashOpen,
    /// checkpointList and camPoi must exist before ResetLevelValues uses them, and bountyHurt must
    /// exist before InitLevel clears it.
    /// </summary>
    private IEnumerator InitGame()
    {
        float tTime = Time.time;
        keyboard = main.keyboard;
        keyboard.SetGame(this);
        gamepad = main.gamepad;
        gamepad.SetGame(this);
        touchButtons = main.touchButtons;
        touchButtons.SetGame(this);
        yield return 0;

        gameValues = main.gameValues;
        camPoi = new CamPoi(main);
        // Integer division. Example: a 1920×1080 screen with myRes 4 gives a 480×270 camera.
        camWidth = gfx.screenWidth / myRes;
        camHeight = gfx.screenHeight / myRes;
        guideCamEase = new Easing(0);
        easeFromHiddenX = new Easing(0);
        playerCenterX = camWidth / 2;
        hud = new Hud(main);
        showMessage = new ShowMessage(main);
        StartCoroutine(ShowMessageInit());
        yield return 0;

        // make level
        level = new Level(main);

        // The level is built and started before any player or level objects are created; areaNr is
        // zero-based here, so 1 is added.
        level.MakeLevel(main.gameData.areaNr + 1);
        yield return 0;
        level.StartLevel(main.gameData.areaNr + 1);
        yield return 0;

        // create shoot
        shoot = new Shoot(main);
        surgeryVehicle = new SurgeryVehicle(main, this);
        
        // boing for cam
        camBoingX = new Boing(0.2f, 0.9f);
        // Created before InitLevel runs, which resets them only when they are not null.
        camBoingY = new Boing(0.4f, 0.8f);
        yield return 0;

        // create player
        player = new Player(main, 1);
        // Player one always exists at game start; player two is added below only for two-player
        // games.
        playerOnA = true;
        main.loadManager.AddLoadTime("player: " + main.loadManager.GetMs(Time.time - tTime));
        yield return 0;
        
        stashOpen = new StashOpen(main);
        revivePlayer = new RevivePlayer(main);
        actionButton = new ActionButton(main);
        // add effects
        effects = new Effects(main, this);
        flames = new Flames(main);
        // bullet effects
        bulletEffects = new BulletEffects(main, this,effects);
        checkpointList = new List<GeneralObject>();
        bountyHurt = new Dictionary<string, float>();
        yield return 0;

        ResetLevelValues();
        // second player
        if (main.gameData.players == 2)
        {
            AddPlayerTwo();
        }
        
        SetSkipTouchMove();
        yield return 0;
        
        InitLevel();
        yield return 0;
        SetScorePopups();
        SetExplosions();

        // Play does not start here; StartPlayGame later moves the status from "waitplay" to PLAY.
        gameStatus = "waitplay";
        main.loadManager.AddLoadTime("game done: " + main.loadManager.GetMs(Time.time - tTime));
        gameInitiated = true;
    }

    /// <summary>
    /// Pass false to ignore whether the player avatars have finished building their tiles.
    /// </summary>
    public bool IsGameReady(bool includePlayer = true) {
        if (includePlayer && !playersInitiated) {
            return false;
        }
        return gameInitiated && levelInitiated;
    }
    
    /// <summary>
    /// Full wipe for a new run. Unlike ResetLevelValues, it also clears the dead-player scores,
    /// death counters, game time, per-level flags and counters, and all 32 stash slots.
    /// </summary>
    public void ResetLevelProgress() {
        ClearCheckPoint();
        ClearPlayersData();
        deaths = 0;
        continueDeaths = 0;
        player1Score = 0;
        player2Score = 0;
        player1ScoreBonus = 0;
        player2ScoreBonus = 0;
        deadPlayer1Score = 0;
        deadPlayer2Score = 0;
        deadPlayer1ScoreBonus = 0;
        deadPlayer2ScoreBonus = 0;
        scoreMultiplier = 1;
        player1Kills = 0;
        player2Kills = 0;
        recentMultiCounter = 0;
        recentMultiTime = 0;
        unclaimedKills = 0;
        killsComplete = false;
        continueTime = 0;
        gameTime = 0;
        levelPersistentFlags.Clear();
        levelPersistentInt.Clear();
        stashTaken = new bool[32];
        
        hud.Reset();
    }
    /// <summary>
    /// Resets the camera and wakes idle objects before the fade. A start weapon other than
    /// "maingun" is given to each player in the game.
    /// </summary>
    public void StartPlayGame()
    {
        gameStatus = PLAY;
        gameValues.introPlayed = false;
        InstantCam();
        GoAllIdleObjects();
        if (main.gameData.startWeapon != "maingun") {
            SetStartWeapon(player);
            if (main.gameData.players == 2) {
                SetStartWeapon(playerB);
            }
        }
        // On boss levels in co-op, the two players are moved 10 units apart on either side of
        // their spawn.
        if (gameValues.GetIsBossLevel()) {
            main.GetFade().WaitFadeOut(40, null, -1);
            restartFromCheckpoint = false;
            if (main.gameData.players == 2) {
                player.MoveToPoint(player.locX + 10, player.locY, 1);
                playerB.MoveToPoint(playerB.locX - 10, playerB.locY, 1);
            }
        } else {
            // checkpointId -1 means no checkpoint reached, so the run starts at the level start
            // with the timer off.
            if (checkpointId == -1) {
                // dont play time if player comes from first checkpoint
                timerActive = false;
                main.GetFade().WaitFadeOut(40, null, -1);
            }
            else {
                main.GetFade().FadeOut(null, 40);
            }
            // Cleared in both branches, so the next death decides the restart mode again.
            restartFromCheckpoint = false;
        }
    }
    
    /// <summary>
    /// Uses the same height ratio as SetPlayerCenterY, 0.66 plus 0.09 for every 90 rows over 200,
    /// with bounds 0.66 and 0.75. Example: camHeight 245 gives 0.705 and cHeight 172. The leftover
    /// band is then converted by myRes and gfx.cm and compared with 2.7.
    /// </summary>
    public void SetSkipTouchMove() {
        int cHeight = (int)(camHeight * LimitVal(0.66f + (camHeight - 200) / 90f * 0.09f, 0.66f, 0.75f));
        float gap = (camHeight - cHeight) * gfx.myRes / gfx.cm;
        skipTouchMove = gap > 2.7f;
    }
    
    /// <summary>
    /// Touch play keeps the player at 0.66 of the camera height unless skipTouchMove is set, in
    /// which case the taller ratio is used just as for other input.
    /// </summary>
    public void SetPlayerCenterY(bool inTouch) {
        if (inTouch && !skipTouchMove) {
            playerCenterY = (int)(camHeight * 0.66f);
        }
        else {
            playerCenterY = (int)(camHeight *  LimitVal(0.66f + (camHeight - 200) / 90f * 0.09f, 0.66f, 0.75f));
        }
        camPoi.UpdateTouch(inTouch);
    }

    /// <summary>
    /// Weapon loops, bullets and special-weapon fire always stop. With inRunPlayersDuringPause
    /// true, the players keep running and are neither paused nor have their flash stopped.
    /// </summary>
    public void PauseGame(GeneralObject inPauseObj, bool inRunPlayersDuringPause = false)
    {
        snd.StopWeaponLoops();
        ClearBullets();
        gameStatus = "pause";
        pauseObject = inPauseObj;
        runPlayersDuringPause = inRunPlayersDuringPause;
        revivePlayer.Pause();
        hud.ResetPopups();
        if (playerOnA)
        {
            player.CancelSpecialWeaponFire();
        }
        if (playerOnB)
        {
            playerB.CancelSpecialWeaponFire();
        }
        if (!runPlayersDuringPause)
        {
            PausePlayers();
            if (playerOnA) { 
                player.StopFlash();
            }
            if (playerOnB)
            {
                playerB.StopFlash();
            }
        }
    }
    
    /// <summary>
    /// Reuses runPlayersDuringPause from the last PauseGame call, so pause and unpause must come in
    /// pairs.
    /// </summary>
    public void UnPauseGame()
    {
        gameStatus = PLAY;
        pauseObject = null;
        revivePlayer.Unpause();
        if (!runPlayersDuringPause)
        {
            UnPausePlayers();
        }
    }
    
    /// <summary>
    /// Per-level reset. It leaves deaths, continues and the dead-player scores alone, so a
    /// checkpoint restart keeps them.
    /// </summary>
    void ResetLevelValues()
    {
    	player1Score = 0;
    	player2Score = 0;
    	player1ScoreBonus = 0;
    	player2ScoreBonus = 0;
        scoreMultiplier = 1;
        player1Kills = 0;
        player2Kills = 0;
        recentMultiCounter = 0;
        recentMultiTime = 0;
        unclaimedKills = 0;
        timerActive = false;

        hud.UpdateKills();
        hud.ShowContinues(false);
        
        stashOpen.Reset();

        checkpointList.Clear();
        okMove = true;
        camExtraX = 0;
        camPoi.Clear();
        camPoiOn = false;
        camPoiX = 0;
        camPoiY = 0;
        checkInWater = 0;
        bountyDead = false;
    }

    /// <summary>
    /// Goes by the player objects and their health, not by the playerOnA/playerOnB flags.
    /// </summary>
    public bool playersNotDead()
    {
        if (player != null && player.health > 0)
        {
            return true;
        }
        if (playerB != null && playerB.health > 0)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Arcade mode never refills health at a checkpoint.
    /// </summary>
    public void CheckpointFullHealth()
    {
        if (main.gameData.gameMode == GameMode.Arcade) {
            return;
        }

        if (playerOnA) {
            player.SetFullHealth();
        }
        if (playerOnB) {
            playerB.SetFullHealth();
        }
    }
    
    public void AddContinue()
    {
        main.gameData.continues++;
        hud.ShowContinues(false);
    }
    
    /// <summary>
    /// Also resets the revive state, so a pending revive does not survive using up a continue.
    /// </summary>
    public void RemoveContinue()
    {
        main.gameData.continues--;
        hud.ShowContinues(false);
        revivePlayer.Reset();
    }
    
    /// <summary>
    /// -1 is the "no checkpoint" marker tested by StartPlayGame, InitLevel and
    /// MovePlayersToCheckPoint.
    /// </summary>
    public void ClearCheckPoint()
    {
        checkpointId = -1;
        atBounty = false;
    }

    /// <summary>
    /// Works only during play. The state change happens only if FadeIn accepts the request, so
    /// repeated clicks during a fade do nothing.
    /// </summary>
    public void ClickResetGame()
    {
        if (gameStatus == PLAY)
        {
            if (main.GetFade().FadeIn("ForceResetGame"))
            {
                restartFromCheckpoint = false;
                gameStatus = "gameover";
                main.mainMenu.canChangePlayers = false;
                time = 0;
            }
        }
    }
    /// <summary>
    /// Unlike ClickResetGame, this does not check gameStatus and asks for a checkpoint restart.
    /// </summary>
    public void ClickRestartLevel()
    {
        if (main.GetFade().FadeIn("RestartGame"))
        {
            restartFromCheckpoint = true;
            gameStatus = "gameover";
            main.mainMenu.canChangePlayers = false;
            time = 0;
        }
    }
    
    /// <summary>
    /// Returns true only when every player in the game is dead. In co-op, while one player lives, a
    /// dead partner is stored and removed, and then revived unless it fell more than 60 below the
    /// level height or is marked dontRevive.
    /// </summary>
    public bool CheckGameOver(bool inFall = false)
    {
        if (gameStatus == "levelDone") {
            return false;
        }
        if (playerOnA && player.gameStatus != "dead") {
            if (playerOnB) {
                if (playerB.gameStatus == "dead") {
                    if (playerB.locY <= gfx.levelHeight + 60 && !playerB.dontRevive) {
                        revivePlayer.Start(playerB);
                    }
                    // The partner's score is kept in the dead fields so ResetGame can still add it
                    // to the total after removal.
                    deadPlayer2Score = player2Score;
                    deadPlayer2ScoreBonus = player2ScoreBonus;
                    RemovePlayerTwo();
                }
            }
            return false;
        }
        if (playerOnB && playerB.gameStatus != "dead") {
            if (playerOnA) {
                if (player.gameStatus == "dead") {
                    if (player.locY <= gfx.levelHeight + 60 && !player.dontRevive) {
                        revivePlayer.Start(player);
                    }
                    deadPlayer1Score = player1Score;
                    deadPlayer1ScoreBonus = player1ScoreBonus;
                    RemovePlayerOne();
                }
            }
            return false;
        }
        
        time = 0;
        TellEnemiesPlayersDead();
        // continue menu in arcade mode
        if (main.gameData.gameMode == GameMode.Arcade) {
            // has continue
            if (main.gameData.continues > 0) {
                restartFromCheckpoint = true;
            }
            // no continue
            else {
                restartFromCheckpoint = false;
                PauseGame(null, true);
                gameStatus = "gameMenu";
                main.mainMenu.StartContinueMenu();
                snd.StopTrapSound();
                snd.StopJetSound();
                EventCallActiveObjects("leveldone");
                return true;
            }
        }
        // adventure mode
        else {
            restartFromCheckpoint = true;
        }
        // A fall death waits 110 before the fade instead of 40. If the fade cannot start, the
        // status freezes as "gameoverfreeze" rather than "gameover".
        bool tFadeOut = main.GetFade().FadeIn("ResetGame", inFall ? 110 : 40);
        if (tFadeOut) {
            gameStatus = "gameover";
        } else {
            gameStatus = "gameoverfreeze";
        }
        return true;
    }

    /// <summary>
    /// Stores player data before the reset, so ResetGame("gotoboss") keeps the level music and
    /// hands over to StartGoToBoss with the checkpoint cleared.
    /// </summary>
    public void GoToBoss()
    {
        main.analytics.StartBoss();
        StorePlayersData(false, true);
        gameStatus = "gotoboss";
        time = 0;
        restartFromCheckpoint = false;
        ResetGame("gotoboss");
    }

    // quit game from pause menu
    public void ForceResetGame()
    {
        ResetGame("mainmenu");
    }

    /// <summary>
    /// inContinue picks the follow-up: "gameover", "mainmenu", "reloadlevel",
    /// "levelcomplete"/"areacomplete" or "gotoboss". The music is kept for checkpoint restarts and
    /// for the boss, and it is not touched at all for "levelcomplete".
    /// </summary>
    public void ResetGame(string inContinue = "gameover")
    {
        active = false;

        hud.Reset();
        hud.SetFade(0);
        
        if (!(inContinue == "levelcomplete") )
        {
            if (!restartFromCheckpoint && gameStatus != "gotoboss") {
                snd.ClearMusic();
            } else {
                snd.GotoLevelMusic();
            }
        }
        //kill boss health bar
        main.KillBlackbars();

        // Taken before the players are reset or ResetLevelProgress runs, because both can clear
        // these scores.
        int addScore = player1Score + player2Score + deadPlayer1Score + deadPlayer2Score;
        // player gameover
        if ( playerOnA )
        {
            // this way the weapon is the only thing that gets reset, seem to be bugs when players gets destroyed during weaponmode
            EndSwapWeapon( player );
            player.ResetGame();
        }
        // add player one again
        else
        {
            // Player one must exist after a reset, so a removed player one is added back at the
            // origin.
            AddPlayerOne(0,0,false);
        }
        // kill player 2
        if ( playerOnB )
        {
            // Player two is always removed here; RestartGameAsync adds it again for two-player
            // games.
            RemovePlayerTwo();
        }

        // free level
        ClearForResetGame(true);
        
        // always reset level unless we are going to the checkpoint, since checkpoint never gets resettet by default
        if (!restartFromCheckpoint)
        {
            level.ClearLevel();
            // A full reset also returns main.levelNr to 1.
            main.levelNr = 1;
        }

        if ( inContinue == "gameover" )
        {
            // Every "gameover" counts a death, whether the run restarts from a checkpoint or from
            // the start.
            main.gameData.GetPlayerData(1).health = 100;
            deaths++;
            continueDeaths++;
            // if game is restarting from last level (main menu or level complete
            if (!restartFromCheckpoint) {
                main.gameData.continues = 0;
                main.gameData.totalScore += addScore;
                ClearPlayersData();
                ClearCheckPoint();
                if (main.gameData.gameMode == GameMode.Arcade) {
                    gameStatus = "gameMenu";
                    main.gameData.ReportScore();
                    // A highscore is offered only for a positive total above the area's lowest
                    // stored score; otherwise the area highscores are shown with a fade.
                    if (main.gameData.totalScore > 0 && main.gameData.totalScore > main.gameData.GetAreaLowestScoreInt(main.gameData.areaNr)) {
                        main.mainMenu.StartSubmitHighscore();
                    }
                    else {
                        main.mainMenu.StartHighscore((main.gameData.areaNr));
                        main.GetFade().FadeOut(null, 40);
                    }
                }
                else
                {
                    main.mainMenu.StartGameOver();
                }
                ResetLevelProgress();
            }
            // if game is just restarting from checkpoint
            else {
                main.StartRestartFromCheckPoint();
            }
        }
        else if ( inContinue == "mainmenu" )
        {
            ClearPlayersData();
            ClearCheckPoint();
            gameStatus = "gameMenu";
            main.mainMenu.StartLogoMenu(false);
        }
        else if (inContinue == "reloadlevel") {
            ClearPlayersData();
            ClearCheckPoint();
            main.mainMenu.StartLoadLevel(-1, -1);
        }
        else if ( inContinue == "levelcomplete" || inContinue == "areacomplete" )
        {
            ClearPlayersData();
            ClearCheckPoint();
        }
        else if (inContinue == "gotoboss") {
            //clear checkpoint
            ClearCheckPoint();
            main.StartGoToBoss();
        }
    }
    
    /// <summary>
    /// Resets input, revive, messages, level objects, effects, flames, bullets and HUD timers. Pass
    /// false to keep the values that ResetLevelValues would clear.
    /// </summary>
    public void ClearForResetGame(bool resetLevelValues = true) {
        revivePlayer.Reset();
        showMessage.Reset();
        ResetKeys();
        gamepad.Reset();
        touchButtons.ResetButtons();
        if (resetLevelValues) {
            ResetLevelValues();
        }
        ClearLevelObjects();
        gameValues.ResetHealthPickup();
        effects.Reset();
        flames.Reset();
        flamesOn = false;
        flyingObjects.Reset();
        ClearBullets();
        surgeryVehicle.Reset();
        hud.ShowGameTime(true);
        hud.ClearPortraits();
        snd.StopTrapSound();
        snd.StopJetSound();
    }
    
    /// <summary>
    /// In a two-player game, re-adds a missing player 15 units to the left of the other and pauses
    /// it, so both objects exist again. The other player must exist.
    /// </summary>
    public void CheckStartDeadSecondPlayer() {
        if (main.gameData.players == 1) {
            return;
        }
        if (playerOnA && playerOnB) {
            return;
        }
        if (!playerOnA) {
            AddPlayerOne(playerB.locX - 15, playerB.locY, false);
            player.Pause();
        }
        if (!playerOnB) {
            AddPlayerTwo(player.locX - 15, player.locY, false);
            playerB.Pause();
        }
    }
    
    /// <summary>
    /// levelInitiated is cleared only for a full restart; a checkpoint restart keeps the built
    /// level.
    /// </summary>
    public void RestartGame(bool inFetchPlayersData = true)
    {
        if (!restartFromCheckpoint) {
            levelInitiated = false;
        }
        gameStatus = "restart";
        main.mainMenu.canChangePlayers = false;
        StartCoroutine(RestartGameAsync(inFetchPlayersData));
    }
    
    public void CheckAddPlayerTwo () {
        if (main.gameData.players == 2) {
            AddPlayerTwo();
        }
    }
    
    /// <summary>
    /// Waits frame by frame until the avatars are built, rebuilds the level for a full restart,
    /// then runs InitLevel and waits for the level objects before placing the players and the
    /// camera.
    /// </summary>
    private IEnumerator RestartGameAsync(bool inFetchPlayersData = true)
    {
        if (main.gameData.players == 2) {
            AddPlayerTwo();
            // Polls every frame because avatar tiles are built over several frames by InitPlayer.
            while (!playersInitiated) {
                UpdatePlayersInitiated();
                yield return null;
            }
        }

        if (!restartFromCheckpoint) {
            hud.ShowContinues(false);
            yield return null;
            level.MakeLevel(main.gameData.areaNr + 1);
            yield return null;
            //global graphics need to start before level objects since they are all grouped in atlases
            level.StartLevel(main.gameData.areaNr + 1);
            yield return null;
        }
        InitLevel();
    
        // InitLevel clears levelInitiated before it starts loading objects, so this waits for that
        // loading to report back.
        while (!levelInitiated || !objectsLoaded) {
            yield return null;
        }
            
        if (restartFromCheckpoint) {
            MovePlayersToCheckPoint();
        }
            
        if (inFetchPlayersData) {
            FetchPlayersData();
        }
        InstantCam();
        GoCam();
        gameStatus = "waitplay";
        gameInitiated = true;
    }

    /// <summary>
    /// Like the two methods below, this visits only the first objectLength entries of objectArray.
    /// </summary>
    public void StopEnemiesHuntMode () {
        for (int i=0; i<objectLength; i++) {
            objectArray[i].StopHuntMode();
        }
    }
    public void TellEnemiesPlayersDead () {
        for (int i=0; i<objectLength; i++) {
            objectArray[i].PlayersDead();
        }
    }
    public void StartEnemiesFromAnim (string enemyId) {
        for (int i=0; i<objectLength; i++) {
            objectArray[i].StartFromAnim(enemyId);
        }
    }
    
    /// <summary>
    /// With a checkpoint, places the players at checkpointList[checkpointId]; without one, places
    /// them at the level start and uses up a continue. Ends with InstantCam so the camera does not
    /// ease to the new spot.
    /// </summary>
    private void MovePlayersToCheckPoint() {
        if (checkpointId > -1) {
            float objectX;
            float objectY;
            GeneralObject tCheckpoint = checkpointList[checkpointId];

            objectX = tCheckpoint.GetX();
            objectY = tCheckpoint.GetY();
            int tObjectDir = tCheckpoint.GetDir();

            tCheckpoint.StartFromCheckpoint();
            if (tCheckpoint is Checkpoint) {
                if (playerOnA) {
                    // Offsets are mirrored by the checkpoint's direction. Example: x 1000 facing
                    // -1 puts player one at 866 and player two at 886.
                    player.StartWaitSurgeryVehicle(tCheckpoint.x + 134 * tObjectDir, tCheckpoint.y);
                }
                if (playerOnB) {
                    playerB.StartWaitSurgeryVehicle(tCheckpoint.x + 114 * tObjectDir, tCheckpoint.y);
                }
            }
            else {
                if (atBounty && main.game.continueDeaths == 5) {
                    main.gameData.UnlockAchievement(Achievement.BossDeath, 100);
                }
                if (playerOnA) {
                    // Around any other object, the players stand 10 units either side of it along
                    // its facing.
                    player.MoveToPoint(objectX + 10 * tObjectDir, objectY, tObjectDir);
                }
                if (playerOnB) {
                    playerB.MoveToPoint(objectX - 10 * tObjectDir, objectY, tObjectDir);
                }
            }
        }
        // player at start
        else {
            float tMainX = level.startX;
            float tMainY = level.startY;
            int tMainDir = 1;
            // Goes by the configured player count, not by the playerOn flags, so both players must
            // exist in a two-player game.
            if (main.gameData.players == 2) {
                player.MoveToPoint(tMainX + 10, tMainY, tMainDir);
                playerB.MoveToPoint(tMainX - 10, tMainY, tMainDir);
            } else {
                player.MoveToPoint(tMainX, tMainY, tMainDir);
            }
            RemoveContinue();
        }
        
        InstantCam();
    }
    
    /// <summary>
    /// Sets per-level state: tile bounds, camera limits, reverb, player layout, enemy reaction time
    /// and lazily created helpers. It then starts level object loading, which later sets
    /// levelInitiated.
    /// </summary>
    void InitLevel()
    {
        active = true;

        // Bounds are the last valid tile indices, one less than the tile counts.
        maxX = level.tileLengthX - 1;
        maxY = level.tileLengthY - 1;
        
        rndNr = -1;
        
        guideCamY = 0;
        guideCamArray = new List<UnityEngine.Rect>();
        guideCamNr = 0;
        guideCamLength = 0;
        guideCamOn = false;
        doEaseFromHiddenX = false;
        // Reset before ClearMapHistory, so the seeded medpack entry lands at time 0.
        levelTime = 0;

        easeTopY = false;
        
        ClearMapHistory();
        
        snd.ResetClipTimeTrackers();

        // REVERB
        reverbIdDefault = gameValues.reverbDefault[main.gameData.areaNr][main.gameData.levelNr];
        reverbId = 0;
        reverbArray = new List<UnityEngine.Rect>();
        reverbIdArray = new List<int>();
        reverbOn = false;
        snd.SetReverbInstant(reverbIdDefault);
        
        levelMaterial = level.levelMaterial;
        levelTint = level.levelTint;
        tileLengthX = level.tileLengthX;
        useTint = levelTint != null;
        
        // init players

        if (playerOnA)
        {
            player.InitLevel(0, 0, false, false);
        }
        if (playerOnB)
        {
            playerB.InitLevel(0, 0, false, false);
        }
        SetPlayerCenterY(gfx.GetUsesIconography(1) == IconographyType.Touch);

        // The furthest right the camera's left edge may go. Example: level width 8000, myRes 4 and
        // camWidth 480 give 1520.
        camLimitX = level.levelSizeX / myRes - camWidth;
        camLimitY = level.levelSizeY  / myRes - camHeight;
        camLimitLeftX = 0;
        if (camBoingX != null) {
            camBoingX.Reset();
            camBoingY.Reset();
        }
        
        //for checking co levels that dont have camera borders
        camPoi.InitLevel();

        toHiddenXTime = 0;

        // These level names get wider camera bounds: two screen widths more on each side, or only
        // the left limit moved for the third name.
        if (main.devLevelName == "4-5a_no1_suspects" || main.devLevelName == "dev_test1") {
            camLimitLeftX = -camWidth * 2;
            camLimitX = camLimitX + camWidth * 2;
        }
        else if (main.devLevelName == "3-2_heatseekers") {
            camLimitLeftX = -64 * myRes;
        }

        objectMoveCam = false;
        midMaxX = level.midMaxX;

        int tGateworldHeight = level.tileLengthY * myRes * tileSize;
        levelMidY = (tGateworldHeight / 2) - (gfx.screenHeight / 2) + gfx.midLevelAddY * myRes;

        // The switch uses the 1-based area number; areas without a case get a reaction time of 0.
        switch (main.gameData.areaNr + 1) {
            case 2:
                enemyReactionTime = 0.2f;
                break;
            case 3:
                enemyReactionTime = 0.5f;
                break;
            case 4:
                enemyReactionTime = 1f;
                break;
            default:
                enemyReactionTime = 0;
                break;
        }

       coverSorting = -20000;
       bountyHurt.Clear();
    
       midMidY = (int)(level.midMaxY * 0.25); 
       
       // Created once and reused on restarts; only StartLevel runs again.
       if (flyingObjects == null) {
           flyingObjects = new FlyingObjects(main, this);
       }
       flyingObjects.StartLevel(main.gameData.areaNr + 1);
       
       if (levelObjects == null) {
           levelObjects = main.go.AddComponent<LevelObjects>();
           levelObjects.Init(main);
       }
       levelInitiated = false;
       StartCoroutine(levelObjects.AddLevelObjects(main.gameData.areaNr + 1));
       // The level intro runs only when no checkpoint is set.
       if (checkpointId == -1) {
           new LevelIntro(main);
       }
       
       // The kill target depends on area, level and whether the mode is Arcade.
       killsNeeded = main.gameValues.GetLevelKills(main.gameData.areaNr, main.gameData.levelNr, main.gameData.gameMode == GameMode.Arcade);
       hud.UpdateHud();
       hud.SetFade(1f);
       actionButton.StartLevel();
       shoot.InitLevel();
       
       surgeryVehicle.InitLevel();
       lastDeadPlayer = 0;
       
       if (gfx.GetUsesIconography(1) == IconographyType.Touch) {
           touchButtons.SetVisible(true);
       }
    }
    
    /// <summary>
    /// Clears all rolling histories and seeds one medpack at the current time. The first medkit
    /// rolls of a level therefore already count one fresh pickup, which lowers their chance.
    /// </summary>
    public void ClearMapHistory() {
        killHistory.Clear();
        playerSwapHistory[0].Clear();
        playerSwapHistory[1].Clear();
        playerBombHistory[0].Clear();
        playerBombHistory[1].Clear();
        medpackHistory.Clear();
        medpackHistory.Add(levelTime);
    }
    
    /// <summary>
    /// Clears playersInitiated before building, so IsGameReady waits for this avatar.
    /// </summary>
    public void StartInitPlayer(Player inP)
    {
        playersInitiated = false;
        StartCoroutine(InitPlayer(inP));
    }
    
    /// <summary>
    /// Builds the avatar one tile step per frame with an increasing index until the avatar reports
    /// that it is initiated.
    /// </summary>
    private IEnumerator InitPlayer(Player inP)
    {
        int i = 0;
        while (!inP.avatar.initiated)
        {
            inP.avatar.InitTiles(i);
            i++;
            yield return null;
        }
        UpdatePlayersInitiated();
    }

    /// <summary>
    /// True only when player one's avatar is built (if player one is active) and, in two-player
    /// games, player two's avatar also exists and is built.
    /// </summary>
    private void UpdatePlayersInitiated() {
        playersInitiated = false;
        if (playerOnA && !player.avatar.initiated) {
            return;
        }
        if (main.gameData.players == 2) {
            if (playerB == null || playerB.avatar == null || !playerB.avatar.initiated) {
                return;
            }
        }

        playersInitiated = true;
    }
    
    /// <summary>
    /// Pauses only the players currently active.
    /// </summary>
    public void PausePlayers()
    {
        if (playerOnA)
        {
            player.Pause();
        }
        if (playerOnB)
        {
            playerB.Pause();
        }
    }

    public void UnPausePlayers()
    {
        if (playerOnA)
        {
            player.UnPause();
        }
        if (playerOnB)
        {
            playerB.UnPause();
        }
    }
}
