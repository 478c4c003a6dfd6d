/*
 * Runs a platform that carries players between fromY and toY once every active player stands on it
 * and one of them interacts. SetVars builds it, and ActivateObject and SetupElevator place it at
 * fromY and choose the direction. StartElevator switches status from "idle" to "running" and
 * registers it as a move object. During the ride, DoRunning moves the platform while
 * CheckMoveObject keeps riders on it and out of its shaft. On arrival it becomes "done", or, when
 * returns is set, it swaps its ends and goes back to "idle".
 */
using UnityEngine;

public class Elevator : GeneralObject
{
    GameObject elevator;
    GameObject display;
    SpriteRenderer displayR;
    int time;
    string status;
    int version;
    Player player;

    int fromY;
    int toY;
    int leftX;
    int rightX;
    int width;

    /// <summary>
    /// Sprite offsets from the platform top; diffY of -32 draws the elevator 32 pixels above y.
    /// </summary>
    int diffX;
    int diffY;

    /// <summary>
    /// Guards ActivateObject and RemoveRun, so the objects are shown and registered at most once.
    /// </summary>
    bool inOn;
    /// <summary>
    /// When set, the two ends swap on arrival, so the elevator can be ridden back.
    /// </summary>
    bool returns;

    int displayX;
    int displayY;

    float speedY;
    float maxSpeedY = 1;

    int dir;

    /// <summary>
    /// "smoothIn" while speeding up, then "run" while y is moved toward toY.
    /// </summary>
    string moveStatus;

    bool useRain;
    int rainTime;

    /// <summary>
    /// Selects the display animation in DoFrameEvent. "done" matches no branch, so the last sprite
    /// stays.
    /// </summary>
    string displayStatus = "idle";

    Sprite[] frames;
    bool interact = true;
    InteractionSign sign;

    int displayTime = 0;
    protected bool audioEnabled = true;

    /// <summary>
    /// Set by DoRunning and cleared at the end of DoFrameEvent, so DoRunning advances once between
    /// those points even though DoFrameEvent and CheckMoveObject both call it.
    /// </summary>
    bool hasRun = false;
    bool audioLoop;
    AudioSource loopSource;
    float lastElevatorClick;
    /// <summary>
    /// Takes the place of a constructor and must run first. rightX is computed before SetMaterial
    /// because the tile count comes from rightX - leftX.
    /// </summary>
    public void SetVars(Main inMain, int inX, int inFromY, int inToY, int inVersion, bool inUseRain = false, float inMaxSpeed = 1, bool inReturns = false) {

        SetGeneralVars(inMain, inX, inFromY);
        SetTrigger(inX, inToY);

        snd.AddLevelClip("ElevatorStart", "Audio/Effects/Effects/Elevator_Start");
        snd.AddLevelClip("ElevatorLoop", "Audio/Effects/Effects/Elevator_Loop");
        snd.AddLevelClip("ElevatorStop", "Audio/Effects/Effects/Elevator_Stop");
        snd.AddLevelClip("ElevatorDenied", "Audio/Effects/Effects/ElevatorDenied");
        version = inVersion;
        useRain = inUseRain;
        moveVersion = "elevator";
        status = "idle";
        moveStatus = "start";
        width = 80;
        fromY = inFromY;
        toY = inToY;
        returns = inReturns;
        leftX = inX;
        diffY = -32;
        diffX = 0;

        displayX = 72;
        displayY = 5;
        maxSpeedY = inMaxSpeed;
        speedY = 0;
        displayTime = 0;
        
        // Version 0 is 160 pixels wide and version 18 is 64; the rest are 80.
        if (version == 0)
        {
            width = 160;
        }
        else if (version == 1)
        {
            displayX = 15;
        }
        else if (version == 2)
        {
            displayX = 28;
        }
        else if (version == 18)
        {
            width = 64;
            displayX = 28;
        }
        if (main.gameData.areaNr == 3 && version == 1) {
            displayX = 36;
            displayY = 39;
        }
        sign = new InteractionSign(main, leftX + width / 2, fromY - 48);
        rightX = inX + width;
        marginX = width;
        marginY = -diffY + 32;
        frames = gfx.GetLevelGfx("LevelObjects/Elevators/Elevator" + main.gameData.areaNr);

        hitRect = new Rect(leftX, fromY, width, 32);

        // The platform sprite is frames[version] and the display starts with frames[5]; both stay
        // hidden until ActivateObject.
        elevator = gfx.MakeGameObject("elevator " + version, null, inX, inFromY, gfx.levelSprite.transform, "Level", 2);
        gfx.SetSprite(elevator, frames[inVersion]);
        display = gfx.MakeGameObject("elevatorDisplay " + version, null, 0, 0, gfx.levelSprite.transform, "Level", 3);
        displayR = display.GetComponent<SpriteRenderer>();
        displayR.sprite = frames[5];
        display.SetActive(false);
        elevator.SetActive(false);
        SetMaterial(3);
    }

    /// <summary>
    /// Marks one row of 16-pixel tiles at the current y; for example, width 80 gives 5 tiles and
    /// width 160 gives 10.
    /// </summary>
    void SetMaterial(int inMaterial) {
        int blocks = Mathf.RoundToInt((rightX - leftX) / 16f);
        for (int i = 0; i < blocks; i++)
        {
            os.SetTileMaterialFromLoc((int)x + i * 16, (int)y, inMaterial);
        }
    }

    /// <summary>
    /// audioLoop keeps start and stop paired, so a repeated start or stop does nothing.
    /// </summary>
    public void StartSoundLoop() {
        if (audioLoop) return;

        loopSource = snd.StartEnemyLoop("ElevatorLoop", 0, "level",1, "ElevatorStart");
        audioLoop = true;
    }

    public void StopSoundLoop() {
        if (!audioLoop) return;
        snd.StopEnemyLoopInstant(loopSource, "ElevatorStop");
        audioLoop = false;
        loopSource = null;
    }

    /// <summary>
    /// Drops the loop without playing the stop clip.
    /// </summary>
    public void StopSoundLoopInstant() {
        if (audioLoop) {
            snd.ReturnEnemyLoop(loopSource, true);
            audioLoop = false;
            loopSource = null;
        }
    }

    /// <summary>
    /// StopSoundLoopInstant runs even after an earlier call has cleared the objects, and does
    /// nothing once the loop is gone.
    /// </summary>
    override public void Kill() {
        if (elevator) {
            os.DestroyGameObject(elevator);
            os.DestroyGameObject(display);
            sign.Kill();
            sign = null;
            elevator = null;
            display = null;
            main = null;
            os = null;
            gfx = null;
            status = "killed";
            frames = null;
        }
        StopSoundLoopInstant();
    }

    /// <summary>
    /// Registers as a move object only while a ride is under way.
    /// </summary>
    override public void ActivateObject() {
        if (inOn) return;
        elevator.SetActive(true);
        display.SetActive(true);
        if (status != "idle" && status != "done")
        {
            os.AddMoveObject(this);
        }
        inOn = true;
        SetupElevator();
    }

    public override void InactivateObject()
    {
        RemoveRun();
    }

    void RemoveRun()
    {
        if (!inOn) return;
        elevator.SetActive(false);
        display.SetActive(false);
        os.RemoveMoveObject(this);
        inOn = false;
    }

    /// <summary>
    /// Only an idle elevator is reset to fromY. dir 1 means travelling toward a larger y and pairs
    /// with the "downidle" display.
    /// </summary>
    void SetupElevator()
    {
        if (status != "idle") return;
        player = os.GetClosestPlayer(x, fromY, true);
        y = fromY;
        if (fromY < toY)
        {
            dir = 1;
            displayStatus = "downidle";
        }
        else
        {
            dir = -1;
            displayStatus = "upidle";
        }
        UpdatePos();
    }

    /// <summary>
    /// Runs for each player move during a ride: DoRunning goes first, then the player's target is
    /// adjusted and passed to MovePlayer. Going up, a player still below toY is kept between leftX
    /// + 10 and rightX - 10 and cannot end below the platform top.
    /// </summary>
    override public void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
    {
        if (status == "running")
        {
            DoRunning();
            if (status != "running") return;

            if (dir == -1)
            {
                if (inPlayer.locY > toY)
                {
                    if (inX < leftX + 10)
                    {
                        inX = leftX + 10;
                    }
                    if (inX > rightX - 10)
                    {
                        inX = rightX - 10;
                    }
                }
                // A target exactly at y shifts the platform 0.01 lower, so the following test
                // leaves that target as it is.
                if (inY == y) y += 0.01f;
                if (inY >= y)
                {
                    inY = y;
                }
            }
            else
            {
                // Going down, a player still above fromY + 32 is kept inside the sides and held to
                // the platform when no more than maxSpeedY above it.
                if (inPlayer.locY < fromY + 32)
                {
                    if (inX < leftX + 10)
                    {
                        inX = leftX + 10;
                    }
                    if (inX > rightX - 10)
                    {
                        inX = rightX - 10;
                    }
                    if (inY == y) y += 0.01f;
                    if (inY >= y - maxSpeedY)
                    {
                        inY = y;
                    }
                }
                else if (inPlayer.locY > y + 16)
                {
                    // A player more than 16 pixels below the platform who walks into the shaft is
                    // set just outside it, at leftX - 1 or rightX + 1.
                    if (inPlayer.speedX > 0 && inX < rightX - 16 && inX > leftX - 1)
                    {
                        inX = leftX - 1;
                    }
                    if (inPlayer.speedX < 0 && inX > leftX + 16 && inX < rightX + 1)
                    {
                        inX = rightX + 1;
                    }
                }
                else
                {
                    // Near platform level, a player moving toward an edge with a wall beyond it is
                    // held 10 pixels inside that edge.
                    if (inPlayer.speedX > 0 && inPlayer.locX > rightX - 10 && inPlayer.locX < rightX)
                    {
                        if (os.IsLocWall(rightX + 8, y - 16, true, false, false))
                        {
                            inX = rightX - 10;
                        }
                    }
                    else if (inPlayer.speedX < 0 && inPlayer.locX < leftX + 10 && inPlayer.locX > leftX)
                    {
                        if (os.IsLocWall(leftX - 8, y - 16, true, false, false))
                        {
                            inX = leftX + 10;
                        }
                    }

                    if (inX > leftX && inX < rightX)
                    {
                        if (inY == y) y += 0.01f;
                        if (inY >= y - maxSpeedY)
                        {
                            inY = y;
                        }
                        if (inPlayer.gameStatus == "slide")
                        {
                            inY = y;
                        }
                    }
                }
            }
            inPlayer.MovePlayer(inX, inY, 0, 0);
            inPlayer.idleTime = 0;
        }
    }

    override public void DoFrameEvent() {
        sign.FrameEvent();
        if (status == "idle")
        {
            CheckSign();
        }
        else if (status == "running")
        {
            DoRunning();
        }
        if (useRain)
        {
            // Every 10 frames, a rain splash appears at a random x across the platform.
            rainTime--;
            if (rainTime <= 0)
            {
                rainTime = 10;
                os.effects.AddEffect("rainGround", 4, Random.Range(leftX, rightX), y, 0, speedY * dir, 1, null, "Effects", 0, 0, null, 0, 1, 1);
            }
        }
        if (audioLoop) {
            // Pan follows the elevator's offset from the players' centre; for example, 125 pixels
            // gives 0.5.
            loopSource.panStereo = (x - os.GetPlayerCenterX()) / 250f;
            loopSource.volume = snd.GetDistanceVolume(x - os.GetPlayerCenterX(), 400, 1.3f);
        }
        displayTime++;

        // Moving animation over 60 frames. Resetting to -1 at 59 makes the next increment give 0,
        // so frames 3 to 7 show at 0, 10, 20, 30 and 40 and the display clears at 50. "down" does
        // the same with frames 13 to 17.
        if (displayStatus == "up") {
            if (displayTime % 10 == 0)
            {
                if (displayTime < 50)
                {
                    displayR.sprite = frames[3 + displayTime / 10];
                }
                else
                {
                    displayR.sprite = null;
                }
            }
            if (displayTime > 58)
            {
                displayTime = -1;
            }
        }
        else if (displayStatus == "down")
        {
            if (displayTime % 10 == 0)
            {
                if (displayTime < 50)
                {
                    displayR.sprite = frames[13 + displayTime / 10];
                }
                else
                {
                    displayR.sprite = null;
                }
            }
            if (displayTime > 58 )
            {
                displayTime = -1;
            }
        }
        else if (displayStatus == "upidle")
        {
            // Idle blink over 60 frames: frame 9 shows from count 1 and clears at 30.
            if (displayTime == 1) displayR.sprite = frames[9]; 
            if (displayTime == 30) displayR.sprite = null;
            if (displayTime > 59)
            {
                displayTime = 0;
            }
        }
        else if (displayStatus == "downidle") {
            if (displayTime == 1) displayR.sprite = frames[9];
            if (displayTime == 30) displayR.sprite = null;
            if (displayTime > 59)
            {
                displayTime = 0;
            }
        }
        hasRun = false;
    }

    /// <summary>
    /// The sign turns on with the stricter PlayerOnBoard test and off only with the looser
    /// PlayerOffBoard test. PlayerOffBoard does no null check, but it is only reached after
    /// PlayerOnBoard returned true for that player.
    /// </summary>
    void CheckSign()
    {
        if (!sign.interactOn)
        {
            if (PlayerOnBoard(os.player)) {
                sign.interactOn = true;
                os.actionButton.StartGeneralObject(this, 1);
            }
        }
        else
        {
            if (PlayerOffBoard(os.player)) {
                sign.interactOn = false;
                os.actionButton.EndGeneralObject(1);
            }
        }
        if (!sign.interactOn2)
        {
            if (PlayerOnBoard(os.playerB))
            {
                sign.interactOn2 = true;
                os.actionButton.StartGeneralObject(this, 2);
            }
        }
        else
        {
            if (PlayerOffBoard(os.playerB))
            {
                sign.interactOn2 = false;
                os.actionButton.EndGeneralObject(2);
            }
        }
    }

    /// <summary>
    /// With every active player on board, both signs are cleared and the ride starts. Otherwise the
    /// flag turns false only if every active player is off the platform, and the denied sound plays
    /// at most every 0.5 seconds. With two players, the one on board may speak a waiting line.
    /// </summary>
    public override bool Interact(int inPlayerNr)
    {
        if (status == "idle")
        {
            if (AllPlayersOnBoard())
            {
                if (sign.interactOn) {
                    os.actionButton.EndGeneralObject(1);
                    sign.interactOn = false;
                }
                if (sign.interactOn2) {
                    os.actionButton.EndGeneralObject(2);
                    sign.interactOn2 = false;
                }
                StartElevator();
                interact = false;
            }
            else {
                if (os.playerOnA ? PlayerOffBoard(os.player) : true) {
                    if (os.playerOnB ? PlayerOffBoard(os.playerB) : true) {
                        interact = false;
                    }
                }
                if (Time.time - lastElevatorClick > 0.5f) {
                    lastElevatorClick = Time.time;
                    snd.PlayLevelGameSound("ElevatorDenied", x - os.GetPlayerCenterX(), 1);
                    if (os.TwoActivePlayers() && snd.CheckAnyCommentTime(2)) {
                        snd.PlayPlayerLevelClip(PlayerOnBoard(os.player) ? os.player : os.playerB, "WaitingElevator");
                    }
                }
            }
        }
        return interact;
    }

    public override bool InteractOff()
    {
        return interact;
    }

    void DoRunning() {
        if (hasRun) return;
        hasRun = true;
        time++;
        // Within 12 pixels of the target, the loop is stopped with its stop clip.
        if (audioEnabled && audioLoop && Mathf.Abs(y - toY) < 12) {
            StopSoundLoop();
        }
        if (moveStatus == "smoothIn")
        {
            // Speed grows by maxSpeedY / 120 per frame, so maxSpeedY 1 gains 1/120 each frame and
            // takes about 120 frames to reach full speed.
            if (speedY < maxSpeedY)
            {
                speedY += maxSpeedY / 120;
                y += speedY * dir;
            }
            else
            {
                moveStatus = "run";
            }
        }
        else if (moveStatus == "run")
        {
            y = os.LimitSmoothTo(maxSpeedY, y, toY, 10, 0.2f);

            // Snaps to toY once closer than 0.4 pixels.
            if (Mathf.Abs(y - toY) < 0.4f)
            {
                y = toY;
                speedY = 0;
                // The old start becomes the target and the arrival height becomes fromY. The sign
                // moves there, and the floor tiles are marked again at the new y.
                if (returns)
                {
                    toY = fromY;
                    fromY = (int)y;
                    sign.SetPos(leftX + width / 2, fromY - 48);
                    status = "idle";
                    SetupElevator();
                    SetMaterial(3);
                    interact = true;
                }
                else {
                    status = "done";
                    displayStatus = "done";
                    displayR.sprite = frames[12];
                }
                // In both cases the elevator stops handling player moves.
                os.RemoveMoveObject(this);
            }
        }
        UpdatePos();
    }

    /// <summary>
    /// True if any active player is off the platform.
    /// </summary>
    bool playerOffBoard()
    {
        if (os.playerOnA && PlayerOffBoard(os.player)) return true;
        if (os.playerOnB && PlayerOffBoard(os.playerB)) return true;
        return false;
    }

    /// <summary>
    /// Inactive players are ignored, so with none active the result is true.
    /// </summary>
    bool AllPlayersOnBoard()
    {
        if (os.playerOnA && !PlayerOnBoard(os.player)) return false;
        if (os.playerOnB && !PlayerOnBoard(os.playerB)) return false;
        return true;
    }

    /// <summary>
    /// Off means beyond either side by the 10-pixel margin, more than 16 pixels below the top, or
    /// out of play.
    /// </summary>
    bool PlayerOffBoard(Player inP)
    {
        if (inP.locX < leftX + 10) return true;
        if (inP.locX > rightX - 10) return true;
        if (inP.locY > y + 16) return true;
        return !inP.InPlay(false, true);
    }

    /// <summary>
    /// On also requires a player standing on ground no more than 64 pixels above the top.
    /// </summary>
    bool PlayerOnBoard(Player inP)
    {
        if (inP == null) return false;
        if (inP.locX < leftX + 10) return false;
        if (inP.locX > rightX - 10) return false;
        if (inP.locY > y + 16) return false;
        if (inP.locY < y - 64) return false;
        if (inP.status != "ground") return false;
        return inP.InPlay(false, true);
    }

    /// <summary>
    /// Tiles are cleared only for a downward ride. The display switches to its moving animation
    /// without resetting displayTime.
    /// </summary>
    public virtual void StartElevator()
    {
        os.AddMoveObject(this);
        status = "running";
        moveStatus = "smoothIn";
        time = 0;
        if (displayStatus == "upidle") displayStatus = "up";
        if (displayStatus == "downidle") displayStatus = "down";
        if (audioEnabled && !audioLoop) {
            StartSoundLoop();
        }
        os.StopEnemiesHuntMode();
        if (dir == 1) { 
            SetMaterial(0);
        }
    }

    void UpdatePos()
    {
        gfx.SetPos(elevator, x + diffX, y + diffY);
        gfx.SetPos(display, x + diffX + displayX, y + diffY + displayY);
        // Keeps the hit area at the platform's current height during a ride.
        hitRect.y = y;
    }

    public override void UpdateSigns()
    {
        sign.UpdateSignSprite();
    }
}
