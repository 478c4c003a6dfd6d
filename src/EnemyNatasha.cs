/*
 * Drives a boss enemy that skates across two platforms. FrameEvent dispatches on status
 * ("waitEntrance", "intro", "startPlay", play, "dying"); in play, DoPlay dispatches on playStatus
 * to rush, turn, jump, break armour, go to the door, wait out the laser start-up, or leave.
 * DoGetHurt advances stageNr from 1 to 4 as health falls. The stages flicker a background, strip
 * the armour, send the enemy through a door while a NatashaLaser starts, and raise movement speeds
 * through SetSpeed. Each Start* method writes the shared fields (time, speedX, toX/toY,
 * platformNr, leftX/rightX) that its Do* counterpart reads on later frames. A goal object past the
 * right edge reacts to players, and Kill releases the sprite objects built in the constructor.
 */
using UnityEngine;

public class EnemyNatasha : Enemy2
{
    /// <summary>
    /// Floor y of each platform, indexed by platformNr. The moves in this class use index 1 (y 192)
    /// and index 2 (y 256), and StartBreakArmor and DoBreakArmor compare y against those same two
    /// values.
    /// </summary>
    private int[] platformYArray = new int[] { 128, 192, 256 };
    /// <summary>
    /// Horizontal bounds per platform, indexed like platformYArray. DoRush starts a turn 32 px
    /// inside them, and StartJumpToPlatform clamps a landing to 20 px inside them.
    /// </summary>
    private int[] leftXArray = new int[] { 6680, 6574, 6494 };
    private int[] rightXArray = new int[] { 6770, 6994, 7020 };
    /// <summary>
    /// Starting tuning values. SetSpeed overwrites all four: SetSpeed(0) gives 4, 0.1, 10 and 40,
    /// and SetSpeed(1) gives 2.6, 0.05, 6 and 30.
    /// </summary>
    private float maxSpeed = 2.6f;
    private float acceleration = 0.05f;
    private int slideTime = 10;
    /// <summary>
    /// Frame length of a jump; DoRush also uses it as the interval between skate step sounds.
    /// </summary>
    private int jumpTime = 40;
    private int platformNr;
    private int leftX;
    private int rightX;
    /// <summary>
    /// Last y at which the player stood on the ground, so that jump choices in DoRush ignore the
    /// player's airborne height.
    /// </summary>
    private float playerGroundY;
    /// <summary>
    /// While true, the Start* methods leave the attack animation running instead of switching it;
    /// ReturnFromAttackAnim clears the flag and restores the movement animation.
    /// </summary>
    private bool attacking;
    private int attackTime;
    /// <summary>
    /// Counts melee hits landed while the player's gameStatus is not "play"; DoAttack uses it to
    /// limit further attacks per health third.
    /// </summary>
    private int attackCount;
    /// <summary>
    /// Set to 80 by a melee hurt; DoAttack starts no new attack until DoPlay has counted it down to
    /// zero.
    /// </summary>
    private int hurtTime;
    /// <summary>
    /// Set to 60 by each jump; while above zero, DoRush skips jump decisions, door routing and
    /// skate sounds.
    /// </summary>
    private int noJump;
    /// <summary>
    /// Countdown in rush frames until the next spoken comment; StartRush sets it and DoRush
    /// decrements it.
    /// </summary>
    private int talkInt;
    private int talkNr;
    private float lastTalk;
    private Easing jumpEase;
    private int rushTime;
    private NatashaLaser laser;
    private const float ArmorPercentage = 0.45f;
    public Sprite[] frames2;
    private SpriteObject goal;
    private int goalTime;
    private Sprite[] bulbSprites;
    /// <summary>
    /// Fight phase from 1 to 4, advanced only in DoGetHurt.
    /// </summary>
    private int stageNr = 1;
    private string goalStatus = "idle";
    private Sprite[] helmetSprites;
    private int[] armorSpritesNr;
    private SpriteObject background;
    private bool doBackground;
    private int bgNr;
    private int bgTime;
    /// <summary>
    /// Set when the armour breaks. It switches DoRush to door routing and makes DoGetHurt apply
    /// fixed damage.
    /// </summary>
    private bool toDoor;
    private int doorX = 6908;
    private SpriteObject door;
    private SpriteObject window;
    private SpriteObject healthBarBehindArmor;
    private SpriteObject healthLine;
    private bool healthBarBehindArmorOn = true;
    /// <summary>
    /// Defers StartBreakArmor until DoJump lands when the armour breaks mid-jump.
    /// </summary>
    private bool breakAtLanding;
    private bool doorOn;
    private int doorTime;
    private string doorStatus;
    private int waitComment;
    private int startComment;
    private int scoreComment;
    /// <summary>
    /// Cleared at the armour break and set again once DoLeave passes x 6950; while false, DoAttack
    /// does nothing.
    /// </summary>
    private bool closeAttack = true;
    /// <summary>
    /// Time of the last throwable-triggered attack, used for a 4 second cooldown.
    /// </summary>
    private float lastHitThrowable;

    public EnemyNatasha(Main inMain)
    {
        SetEnemyVars(inMain, 6811, 191, "EnemyNatasha", null, false, 3, 60, ArmorPercentage);
        SetHurtControl(128f);
        SetIntroMoveIn(-60, 30, 0, 0);
        snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
        snd.AddLevelClip("rollerbladesBackgroundbounty", "Audio/Enemies/Natasha/rollerblades_bakgrund");
        snd.AddLevelClip("rollerbladesStep1bounty", "Audio/Enemies/Natasha/rollerblades_bentag1");
        snd.AddLevelClip("rollerbladesStep2bounty", "Audio/Enemies/Natasha/rollerblades_bentag2");
        snd.AddLevelClip("rollerbladesStep3bounty", "Audio/Enemies/Natasha/rollerblades_bentag3");
        snd.AddLevelClip("rollerbladesStep4bounty", "Audio/Enemies/Natasha/rollerblades_bentag4");
        snd.AddLevelClip("rollerbladesJumpbounty", "Audio/Enemies/Natasha/rollerblades_hoppar");
        snd.AddLevelClip("rollerbladesBrakebounty", "Audio/Enemies/Natasha/rollerblades_inbromsning");
        snd.AddLevelClip("rollerbladesLandbounty", "Audio/Enemies/Natasha/rollerblades_landar");
        snd.AddLevelClip("WelderAttack", "Audio/Enemies/Natasha/WelderAttack");
        snd.AddLevelClip("WelderLong", "Audio/Enemies/Natasha/WelderLong");
        snd.AddLevelClip("WelderShort", "Audio/Enemies/Natasha/WelderShort");
        snd.AddLevelClip("SlamHit", "Audio/Enemies/Natasha/SlamHit");
        snd.AddLevelClip("LightsOff", "Audio/Effects/Environment/LightsOff");
        snd.AddLevelClip("HockeyScore", "Audio/Effects/Effects/HockeyScore");
        for (int i = 1; i <= 12; i++)
            snd.AddLevelClip("Comment" + (object)i + enemyVersion, voiceAddress + "Comment" + (object)i);
        for (int i = 1; i <= 2; i++)
        {
            // Two variants each. DoAttack picks the "Ha" clips at random, and waitComment,
            // startComment and scoreComment each cycle through 1 and 2.
            snd.AddLevelClip("Ha" + (object)i, voiceAddress + "Ha" + (object)i);
            snd.AddLevelClip("NadjaScore" + (object)i, voiceAddress + "Score" + (object)i);
            snd.AddLevelClip("NadjaWait" + (object)i, voiceAddress + "Wait" + (object)i);
            snd.AddLevelClip("NadjaStartLaser" + (object)i, voiceAddress + "StartLaser" + (object)i);
        }
        snd.AddLevelClip("NadjaStage2Begin", voiceAddress + "Stage2Begin");
        SetEmoticonVars(-10f, -48f, 200);
        emoPos[0] = new Vector2(2f, -52f);
        emoPos[1] = new Vector2(2f, -52f);
        emoPos[2] = new Vector2(2f, -52f);
        emoPos[3] = new Vector2(2f, -52f);
        emoPos[4] = new Vector2(2f, -52f);
        emoPos[5] = new Vector2(2f, -52f);
        emoPos[6] = new Vector2(-1000f, -1000f);
        emoPos[14] = new Vector2(2f, -48f);
        emoPos[15] = new Vector2(4f, -47f);
        emoPos[16] = new Vector2(9f, -45f);
        emoPos[17] = new Vector2(6f, -47f);
        emoPos[18] = new Vector2(11f, -45f);
        emoPos[19] = new Vector2(6f, -43f);
        emoPos[20] = new Vector2(3f, -43f);
        emoPos[21] = new Vector2(-2f, -47f);
        emoPos[22] = new Vector2(6f, -43f);
        emoPos[23] = new Vector2(6f, -43f);
        emoPos[24] = new Vector2(-9f, -45f);
        emoPos[25] = new Vector2(-9f, -45f);
        emoPos[26] = new Vector2(-9f, -45f);
        emoPos[27] = new Vector2(-9f, -45f);
        emoPos[28] = new Vector2(-9f, -45f);
        emoPos[49] = new Vector2(3f, -51f);
        emoPos[50] = new Vector2(1f, -52f);
        emoPos[51] = new Vector2(1f, -52f);
        emoPos[52] = new Vector2(2f, -50f);
        emoPos[53] = new Vector2(1f, -50f);
        emoPos[63] = new Vector2(12f, -47f);
        emoPos[64] = new Vector2(7f, -37f);
        emoPos[65] = new Vector2(8f, -32f);
        emoPos[66] = new Vector2(7f, -22f);
        emoPos[67] = new Vector2(2f, -31f);
        emoPos[68] = new Vector2(0f, -35f);
        emoPos[69] = new Vector2(5f, -4f);
        emoPos[70] = new Vector2(10f, -4f);
        emoPos[71] = new Vector2(15f, -4f);
        emoPos[72] = new Vector2(15f, -4f);
        emoPos[73] = new Vector2(15f, -4f);
        emoPos[74] = new Vector2(11f, -3f);
        SetPlayerStartPos(6520f, 256f, 1);
        SetHiddenRect(new Rect(6394f, 0.0f, 64f, 300f));
        SetEntranceRect(new Rect(6416f, 0.0f, 1000f, 300f));
        status = "waitEntrance";
        anims.Add("intro", new int[8] { 24, 16, 25, 16, 26, 16, 25, 16 });
        anims.Add("introtalk", new int[6] { 27, 16, 28, 205, 27, 16 });
        anims.Add("idle", new int[36] { 0, 10, 1, 14, 2, 10, 3, 10, 4, 14, 5, 10, 0, 10, 1, 14, 2, 10, 3, 10, 4, 14, 5, 10, 0, 10, 1, 14, 2, 10, 3, 10, 4, 74, 5, 10 });
        anims.Add("rush", new int[12] { 14, 7, 17, 7, 16, 12, 17, 7, 14, 7, 15, 12 });
        anims.Add("turn", new int[4] { 20, 6, 21, 1000 });
        anims.Add("jump", new int[2] { 22, 1000 });
        anims.Add("attack", new int[8] { 18, 14, 19, 16, 15, 8, 901, 1000 });
        anims.Add("hurt", new int[4] { 6, 20, 901, 1000 });
        anims.Add("dying", new int[8] { 10, 125, 11, 10, 12, 10, 13, 1000 });
        anims.Add("todoor", new int[8] { 49, 5, 50, 5, 51, 5, -1, 1000 });
        anims.Add("leave", new int[4] { 52, 10, 20, 1000 });
        anims.Add("break", new int[8] { 63, 6, 64, 6, 65, 6, 66, 1000 });
        anims.Add("breakup", new int[4] { 67, 10, 68, 1000 });
        SetAnim("intro", false);
        animate = true;
        SetDir(1, false);
        // The sprite is drawn at y minus yOffset, so a jump arc lifts only the visual while y
        // stays on the straight jump path.
        enemy.SetPos(x, y - yOffset);
        // Starts on platform 1, which loads its bounds 6574 to 6994 into leftX and rightX.
        SetPlatformNr(1);
        jumpEase = new Easing(0.0f);
        enemy.SetLayer("Enemies1");
        SetHitSize(30, 30, 50, 0, true);
        SetBulletHitSize(20, 20, 50, 0, null, 0, false);
        // Second sprite sheet. The goal, window and background read from it, and StartBreakArmor
        // swaps frames to it.
        frames2 = gfx.GetLevelGfx("Enemies/EnemyNatasha2");
        laser = new NatashaLaser(main, this);
        goal = new SpriteObject(main, "goal", frames2[45], 7053, 216, null, "Enemies1", 1000, 1f, 1f, false);
        bulbSprites = gfx.GetLevelGfxFrames("Enemies/EnemyNatasha2", new int[16]
        {
      41,
      42,
      43,
      44,
      41,
      42,
      43,
      44,
      41,
      42,
      43,
      44,
      41,
      42,
      43,
      44
        });
        background = new SpriteObject(main, "background", frames2[24], 6566, 0, null, "Level", 0, 1f, 1f, false);
        helmetSprites = gfx.GetLevelGfxFrames("Enemies/EnemyNatasha", new int[2] { 29, 30 });
        // Indexes into frames at the armour break. DoGetHurt spawns this debris before
        // StartBreakArmor replaces frames, so these indexes refer to the first sheet.
        armorSpritesNr = new int[3] { 31, 32, 33 };
        // Door and window start with no sprite; DoDoor and DoStartLaser set a sprite when they
        // show them.
        door = new SpriteObject(main, "door", null, 6894, 142, null, "Level", 10, 1f, 1f, false);
        window = new SpriteObject(main, "window", null, 6938, 141, null, "Level", 10, 1f, 1f, false);
        // Both are parented to the boss health bar background, so their positions are local to it.
        // DoHealthBarBehindArmor moves healthLine and hides both once the armour is gone.
        healthBarBehindArmor = new SpriteObject(main, "healthBarBehindArmor", os.hud.GetHealthbar(8), 6, 3, enemyHealthbar.healthbarBg.sprite.transform, "GUI", -19, 139f, 1f, true);
        healthLine = new SpriteObject(main, "healthBarLine", gfx.blackSprite, 140, 3, enemyHealthbar.healthbarBg.sprite.transform, "GUI", -16, 1f, 5f, true);
    }

    public override bool FrameEvent()
    {
        DoHurtControlFrameEvent();
        ++time;
        CheckHitFlash();
        PanVoice();
        // The target is re-picked every frame, so with two players the enemy follows whichever
        // player is closer.
        player = os.GetClosestPlayer(x, y, true);
        if (doorOn)
            DoDoor();
        if (status == Enemy2.PLAY)
            DoPlay();
        else if (status == "startPlay")
        {
            DoStartPlay();
        }
        else
        {
            if (status == "waitEntrance")
            {
                DoWaitEntrance();
                return base.FrameEvent();
            }
            if (status == "intro")
                DoIntro();
            else if (status == "dying")
                DoDying();
        }
        return base.FrameEvent();
    }

    private void DoStartPlay()
    {
        // Runs once, on the frame time reaches 1, then hands over to play status with an initial
        // rush.
        if (time == 1)
        {
            lastTalk = Time.time;
            status = Enemy2.PLAY;
            StartRush();
        }
        UpdateAnim();
    }

    public override void ActivateObject()
    {
        base.ActivateObject();
        // The laser and goal are activated together with the enemy.
        laser.ActivateObject();
        goal.SetActive(true);
    }

    private void DoPlay()
    {
        // Records the player's height only while on the ground; see playerGroundY.
        if (player.status == "ground")
            playerGroundY = player.locY;
        laser.DoPlay();
        DoGoal();
        if (doBackground)
            DoBackground();
        // Behaviour is skipped only when CheckShot returns true with health at zero outside
        // "startlaser". In that case time is decremented to cancel the increment in FrameEvent,
        // which freezes every timed step, while position and the health bar still update below.
        if (playStatus == "startlaser" || !CheckShot() || health > 0)
        {
            if (playStatus == "rush")
                DoRush();
            else if (playStatus == "turn")
                DoTurn();
            else if (playStatus == "jump")
                DoJump();
            else if (playStatus == "todoor")
                DoToDoor();
            else if (playStatus == "leave")
                DoLeave();
            else if (playStatus == "startlaser")
                DoStartLaser();
            else if (playStatus == "break")
                DoBreakArmor();
            // Runs every frame whatever playStatus is, so the enemy can attack during rushes,
            // turns and jumps; closeAttack gates it.
            DoAttack();
            if (hurtTime > 0)
                --hurtTime;
            if (noJump > 0)
                --noJump;
            UpdateAnim();
        }
        else
            --time;
        enemy.SetPos(x, y - yOffset);
        enemyHealthbar.BossFrameEvent();
        if (!healthBarBehindArmorOn)
            return;
        DoHealthBarBehindArmor();
    }

    private void StartRush()
    {
        if (!attacking)
            SetAnim("rush", false);
        playStatus = "rush";
        // New comments are scheduled only if more than 8 seconds have passed since the last one.
        // Random.Range with int arguments excludes the upper bound, so the delay is 8 to 14 rush
        // frames.
        if ((double)Time.time - (double)lastTalk <= 8.0)
            return;
        lastTalk = Time.time;
        talkInt = Random.Range(8, 15);
    }

    private void DoRush()
    {
        ++rushTime;
        // The countdown pauses while a player voice is playing. When it reaches zero, talkNr wraps
        // from 12 back to 1, and the comment is skipped if this enemy's voice is already busy.
        if (!toDoor && talkInt > 0 && !snd.PlayerVoiceIsPlaying())
        {
            --talkInt;
            if (talkInt == 0)
            {
                ++talkNr;
                if (talkNr > 12)
                    talkNr = 1;
                if (!voice.IsPlaying())
                    PlayVoice("Comment" + (object)talkNr + enemyVersion, true, true, null);
            }
        }
        // Linear acceleration up to maxSpeed. For example, from 0 at 0.05 per frame the cap of 2.6
        // is reached after 52 frames.
        if ((double)speedX < (double)maxSpeed)
            speedX += acceleration;
        x += speedX * (float)dir;
        // The turn starts 32 px before the platform edge, and StartTurn slides the rest of the way
        // to the edge itself.
        if (dir > 0 && (double)x > (double)(rightX - 32))
        {
            StartTurn(rightX);
            return;
        }
        if (dir < 0 && (double)x < (double)(leftX + 32))
        {
            StartTurn(leftX);
            return;
        }
        float distX = player.locX - x;
        // Returning here also skips the skate sound loop and step sounds for the rest of the
        // noJump window.
        if (noJump > 0)
            return;
        if (toDoor)
        {
            // Door routing. On platform 2, inside the given x window for the current direction,
            // jump down to platform 1. On platform 1, heading left between 6670 and 6840, turn
            // back toward the door. Within 40 px short of doorX in the travel direction, stop at
            // the door.
            if (platformNr == 2 && (dir == -1 && (double)x > 6680.0 || dir == 1 && (double)x < 6930.0))
            {
                StartJumpToPlatform(1);
                return;
            }
            if (platformNr == 1 && dir == -1 && ((double)x < 6840.0 && (double)x > 6670.0))
            {
                StartTurn((int)x - 32);
                return;
            }
            if (platformNr == 1 && (dir == 1 && (double)x > (double)(doorX - 40) && (double)x < (double)doorX || dir == -1 && (double)x < (double)(doorX + 40) && (double)x > (double)doorX))
            {
                StartToDoor();
                return;
            }
        }
        else if ((double)speedX > (double)maxSpeed * 0.800000011920929)
        {
            // If the player's ground y differs by more than 15, the enemy jumps toward the
            // player's platform when the player is ahead within 160 px. On the same level, it
            // jumps away when the player is more than 220 px ahead or more than 20 px behind.
            if ((double)Mathf.Abs(playerGroundY - y) > 15.0)
            {
                if (dir == 1 && (double)distX > 0.0 && ((double)distX < 160.0 && StartJumpToPlayer()) || dir == -1 && (double)distX < 0.0 && ((double)distX > -160.0 && StartJumpToPlayer()))
                    return;
            }
            else
            {
                if (dir == 1 && (double)distX > 220.0 && StartJumpAwayFromPlayer() || dir == -1 && (double)distX < -220.0 && StartJumpAwayFromPlayer() || (dir == 1 && (double)distX < -20.0 && StartJumpAwayFromPlayer() || dir == -1 && (double)distX > 20.0 && StartJumpAwayFromPlayer()))
                    return;
            }
        }
        if (!audioLoop)
            StartSoundLoop("rollerbladesBackgroundbounty", "");
        // Stereo pan follows the horizontal offset from the player centre: 125 px to the right
        // gives 0.5, and 250 px gives full right.
        loopSource.panStereo = (x - os.GetPlayerCenterX()) / 250f;
        // Step sound every jumpTime rush frames, for example every 40 frames at the starting
        // tuning.
        if (rushTime % jumpTime != 0)
            return;
        snd.PlayLevelGameSound("rollerbladesStep" + (object)Random.Range(1, 5) + "bounty", x - os.GetPlayerCenterX(), 1f);
    }

    private bool StartJumpToPlayer()
    {
        // Jumps to platform 2 only when the player's ground y is greater than this y, and to
        // platform 1 only when it is smaller; otherwise it returns false and DoRush carries on
        // rushing.
        if (platformNr == 1)
        {
            if ((double)playerGroundY > (double)y)
                return StartJumpToPlatform(platformNr + 1);
        }
        else if (platformNr == 2 && (double)playerGroundY < (double)y)
            return StartJumpToPlatform(platformNr - 1);
        return false;
    }

    private bool StartJumpAwayFromPlayer()
    {
        // Switches to the other platform regardless of where the player is; it returns false only
        // if StartJumpToPlatform rejects the landing.
        if (platformNr == 1)
            return StartJumpToPlatform(platformNr + 1);
        if (platformNr == 2)
            return StartJumpToPlatform(platformNr - 1);
        return false;
    }

    private bool StartJumpToPlatform(int inPlatformNr)
    {
        toY = platformYArray[inPlatformNr];
        // The landing is predicted by carrying the current speed for jumpTime frames, then clamped
        // 20 px inside the target platform. For example, x 6700, speedX 2.5, jumpTime 40 and dir 1
        // give 6800, which lies within platform 2's 6494 to 7020.
        toX = x + speedX * jumpTime * dir;
        if ((double)toX > (double)(rightXArray[inPlatformNr] - 20))
            toX = rightXArray[inPlatformNr] - 20;
        else if ((double)toX < (double)(leftXArray[inPlatformNr] + 20))
            toX = leftXArray[inPlatformNr] + 20;
        // If clamping leaves less than 10 px of forward travel, the jump is rejected and no state
        // has been changed yet.
        if ((double)toX < (double)x + 10.0 && dir == 1 || (double)toX > (double)x - 10.0 && dir == -1)
            return false;
        platformNr = inPlatformNr;
        leftX = leftXArray[inPlatformNr];
        rightX = rightXArray[inPlatformNr];
        // The easing adds a 0 to 30 px arc over the first half. speedX and speedY are chosen so
        // that straight-line motion reaches toX and toY in exactly jumpTime frames.
        jumpEase.Start(0.0f, 30f, jumpTime / 2, false, false, true);
        speedX = Mathf.Abs(((float)toX - x) / (float)jumpTime);
        speedY = ((float)toY - y) / (float)jumpTime;
        os.AddLandEffect2((int)x + dir * 4, (int)y, dir, true, true);
        if (!attacking)
            SetAnim("jump", false);
        playStatus = "jump";
        snd.PlayLevelGameSound("rollerbladesJumpbounty", x - os.GetPlayerCenterX(), 1f);
        // Resets time because DoJump's half-way and landing checks count from 0.
        time = 0;
        noJump = 60;
        return true;
    }

    private void DoJump()
    {
        yOffset = jumpEase.FrameEvent();
        // At half time the arc is restarted from 30 back down to 0, completing the hop.
        if (time == jumpTime / 2)
            jumpEase.Start(30f, 0.0f, jumpTime / 2, false, true, false);
        x += speedX * dir;
        y += speedY;
        // The landing sound is played at 80% of the jump, for example frame 32 of 40.
        if (time == (int)(jumpTime * 0.8f))
            snd.PlayLevelGameSound("rollerbladesLandbounty", x - os.GetPlayerCenterX(), 1f);
        if (time < jumpTime)
            return;
        // Snaps to the exact target to remove float drift accumulated from adding the per-frame
        // speeds.
        x = (float)toX;
        y = (float)toY;
        yOffset = 0.0f;
        os.AddLandEffect2((int)x + dir * 4, (int)y, dir, true, true);
        snd.PlayLevelNoDuck("BountyLanding", 1f);
        if (breakAtLanding)
        {
            breakAtLanding = false;
            StartBreakArmor();
        }
        else
            StartRush();
    }

    private void StartBreakArmor()
    {
        frames = frames2;
        SetAnimAndStatus("break", null, false);
        PlayVoice("Hurt2" + enemyVersion, false, true, null);
        // Folds the current arc height into y so the sprite does not jump when yOffset is cleared.
        // The enemy then falls to the floor below: y above 192 lands on 256, otherwise on 192,
        // spread over 20 frames.
        y -= yOffset;
        yOffset = 0.0f;
        if ((double)y > 192.0)
            toY = 256;
        else
            toY = 192;
        speedY = (toY - y) / 20f;
    }

    private void DoBreakArmor()
    {
        // The fall lasts 20 frames, and on frame 20 y is snapped to toY so the exact comparisons
        // at frame 80 match.
        if (time <= 20)
        {
            if ((double)toY > (double)y)
                y += speedY;
            else
                y = toY;
        }
        if (time == 20)
            y = toY;
        // Keeps the previous x so the friction step can be undone if it carries the enemy outside
        // the bounds of the platform it is landing on.
        float x = this.x;
        // Friction multiplies speed by 0.95 per frame, and speed is zeroed once it falls to 0.2 or
        // below.
        if ((double)speedX > 0.200000002980232)
            speedX *= 0.95f;
        else
            speedX = 0.0f;
        this.x += speedX * dir;
        if ((toY == 192 && ((double)this.x < leftXArray[1] || (double)this.x > rightXArray[1]) || toY == 256 && ((double)this.x < leftXArray[2] || (double)this.x > rightXArray[2])))
            this.x = x;
        // Frame 60 starts the get-up animation. A wait comment plays only when the enemy is left
        // of x 6730, alternating between the two clips.
        if (time == 60)
        {
            SetAnim("breakup", false);
            if ((double)this.x < 6730.0)
            {
                ++waitComment;
                if (waitComment > 2)
                    waitComment = 1;
                PlayVoice("NadjaWait" + (object)waitComment, true, true, null);
            }
        }
        if (time < 80)
            return;
        SetAnim("rush", false);
        speedX = 0.0f;
        speedY = 0.0f;
        // At frame 80 the enemy faces back if it is near either end (past 6980 heading right, or
        // before 6850 heading left). platformNr is derived from the exact floor y.
        if (dir == 1 && (double)this.x > 6980.0 || dir == -1 && (double)this.x < 6850.0)
            SetDir(-dir, false);
        if ((double)y == 192.0)
            platformNr = 1;
        else if ((double)y == 256.0)
            platformNr = 2;
        StartRush();
    }

    private void StartToDoor()
    {
        // The enemy cannot be hurt from reaching the door until DoStartLaser brings it back out.
        SetCanBeHurt(false);
        playStatus = "todoor";
        time = 0;
        toX = doorX;
        SetAnim("idle", false);
    }

    private void DoToDoor()
    {
        if ((double)speedX < (double)maxSpeed)
            speedX += acceleration;
        x = os.LimitSmoothTo(speedX, x, toX, 10f, 0.2f);
        if (animVer == "idle" && (double)Mathf.Abs(x - toX) < 2.0)
        {
            SetAnim("todoor", false);
            time = 1000;
            ++startComment;
            if (startComment > 2)
                startComment = 1;
            PlayVoice("NadjaStartLaser" + (object)startComment, true, true, null);
        }
        if (time == 1015)
        {
            enemy.SetActive(false);
        }
        else
        {
            if (time < 1045)
                return;
            // Moves the enemy 500 units away while hidden; DoStartLaser adds the 500 back when the
            // enemy reappears.
            y -= 500f;
            attacking = false;
            toDoor = false;
            playStatus = "startlaser";
            time = 0;
            doorStatus = "close";
            doorTime = 0;
        }
    }

    private void DoLeave()
    {
        if ((double)speedX < (double)maxSpeed)
            speedX += acceleration;
        x += speedX * dir;
        // After the exit the enemy skates right until x passes 6950, then melee attacks resume and
        // it turns at rightX.
        if ((double)x <= 6950.0)
            return;
        closeAttack = true;
        StartTurn(rightX);
    }

    private void StartTurn(int inX)
    {
        // Below a third of maxSpeed (0.87 at 2.6) the enemy flips on the spot. Otherwise it brakes
        // into a slide toward inX, which DoTurn finishes.
        if ((double)speedX < (double)maxSpeed / 3.0)
        {
            SetDir(-dir, false);
            StartRush();
            rushTime = 0;
        }
        else
        {
            if (!attacking)
                SetAnim("turn", false);
            playStatus = "turn";
            snd.PlayLevelGameSound("rollerbladesBrakebounty", x - os.GetPlayerCenterX(), 1f);
            time = 0;
            toX = inX;
        }
    }

    private void DoTurn()
    {
        x = os.LimitSmoothTo(speedX, x, toX, slideTime, 0.2f);
        // Slide dust appears every 10 frames, and the turn completes once within 1 px of toX.
        if (time % 10 == 0)
            os.AddSlideEffect((int)x + dir * 6, (int)y, dir, true, true);
        if ((double)Mathf.Abs(x - toX) >= 1.0)
            return;
        speedX = 0.0f;
        time = 0;
        SetDir(-dir, false);
        StartRush();
    }

    private void StartAttack()
    {
        attackTime = 0;
        attacking = true;
        SetAnim("attack", false);
        snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX(), 1f);
        if (voice.IsPlaying())
            return;
        // The roll is 0 to 3: 1 plays Ha1, 2 plays Ha2, and 0 or 3 stay silent. That gives a 50%
        // chance of a laugh when the voice is free.
        int roll = Random.Range(0, 4);
        if (roll == 1)
            snd.PlayLevelGameSound("Ha1", x - os.GetPlayerCenterX(), 1f);
        if (roll != 2)
            return;
        snd.PlayLevelGameSound("Ha2", x - os.GetPlayerCenterX(), 1f);
    }

    private void DoAttack()
    {
        float distX = player.locX - x;
        float distY = player.locY - (y - yOffset);
        if (!closeAttack)
            return;
        if (!attacking && hurtTime == 0)
        {
            if (player.gameStatus != "play")
            {
                // While the player's gameStatus is not "play", one hit is allowed above 66% health
                // and two above 33%. Below that, the limit no longer applies.
                if ((double)health > (double)startHealth * 0.660000026226044 && attackCount > 0 || (double)health > (double)startHealth * 0.330000013113022 && attackCount > 1)
                    return;
            }
            // Skipped only when the player is more than 70 above and at least 32 px to the right.
            // Otherwise the attack starts if the player is within 64 px ahead.
            if ((double)distY > -70.0 || (double)distX < 32.0)
            {
                if (dir == 1 && (double)distX > 0.0 && (double)distX < 64.0 || dir == -1 && (double)distX < 0.0 && (double)distX > -64.0)
                {
                    StartAttack();
                    return;
                }
            }
            // Looks for throwables in a 160 by 90 box in front: from x-30 to x+130 facing right,
            // or from x-130 to x+30 facing left. A throwable-triggered attack is allowed once per
            // 4 seconds.
            float checkX = dir != 1 ? x - 130f : x - 30f;
            if (!os.flyingObjects.CheckHitThrowable(dir, checkX, y - 60f, 160f, 90f, 10f * dir, -3f, Hurt.Source.hostile, false) || (double)Time.time <= (double)lastHitThrowable + 4.0)
                return;
            lastHitThrowable = Time.time;
            StartAttack();
        }
        else
        {
            if (!attacking)
                return;
            ++attackTime;
            // On attack frame 10, a larger box in front is checked again; the hit sound plays when
            // that call returns true.
            if (attackTime == 10)
            {
                float checkX = dir != 1 ? x - 100f : x - 50f;
                if (os.flyingObjects.CheckHitThrowable(dir, checkX, y - 80f, 150f, 110f, 10f * dir, -3f, Hurt.Source.hostile, true))
                    snd.PlayLevelGameSound("HockeyStickHit", x - os.GetPlayerCenterX(), 1f);
            }
            // The melee lands only on frame 17, with the player within 50 px horizontally and
            // distY strictly between -40 and 10.
            if (attackTime != 17 || (double)Mathf.Abs(x - player.locX) >= 50.0 || ((double)distY <= -40.0 || (double)distY >= 10.0))
                return;
            float inSpeedX = 4f;
            float inSpeedY = -3f;
            // Facing right on the lower platform (y above 220), the knockback is stronger: 10 by
            // -2 instead of 4 by -3.
            if (dir == 1 && (double)y > 220.0)
            {
                inSpeedX = 10f;
                inSpeedY = -2f;
            }
            os.DoBeHurt(new Hurt.Melee("kick", player.locX - (float)(10 * dir), player.locY - 20f, inSpeedX, inSpeedY, null, false));
            snd.PlayLevelGameSound("SlamHit", x - os.GetPlayerCenterX(), 1f);
            os.effects.AddEffect("smoke2", 4, player.locX - 16f, player.locY - 24f, 0.0f, 0.0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
            // Hits landed while the player is in "play" reset the counter, so only hits outside
            // "play" count toward the limit checked above.
            if (player.gameStatus != "play")
                ++attackCount;
            else
                attackCount = 0;
        }
    }

    protected override void ReturnFromAttackAnim()
    {
        // Restores the movement animation that the Start* methods skipped while attacking was
        // true.
        if (playStatus == "rush")
            SetAnim("rush", false);
        if (playStatus == "jump")
            SetAnim("jump", false);
        attacking = false;
    }

    private void SetSpeed(float inPart)
    {
        // Linear in inPart. For example, inPart 0.5 gives maxSpeed 3.3, acceleration 0.075,
        // slideTime 8 and jumpTime 35.
        maxSpeed = 4f - 1.4f * inPart;
        acceleration = 0.1f - 0.05f * inPart;
        slideTime = 10 - (int)(4f * inPart);
        jumpTime = 40 - (int)(10f * inPart);
    }

    protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
    {
        // No damage is taken during the laser start-up, while the enemy is hidden.
        if (playStatus == "startlaser")
            return false;
        // During door routing every hit counts as 10, and damage stops once health is below 49% of
        // startHealth.
        if (toDoor)
        {
            inVal = 10;
            if ((double)health < (double)startHealth * 0.490000009536743)
                return false;
        }
        bool result = base.DoGetHurt(inVer, inVal, 0);
        if (inVer == "bullet" && stageNr < 4)
            snd.PlayImpact(x - player.locX, true);
        // At most one stage advances per hit because of the else-if chain. Stage 2 waits for the
        // health bar to report the armour gone, and stage 4 starts below 30%.
        if (stageNr == 1 && (double)health <= (double)startHealth * 0.75)
        {
            stageNr = 2;
            StartBackground(1);
        }
        else if (stageNr == 2 && !enemyHealthbar.armorOn)
        {
            stageNr = 3;
            snd.PlayAudioNoDuck("ArmorBrake", 1f);
            os.flyingObjects.StartLargeDebris(helmetSprites, x, y - 50f, 2f * dir, -3.5f, dir, 1000, 8, 4, 0.3f).SetAnimation(5, true, true, true).SetRotation(10, 1).SetBounceSound("HelmetBounce", null);
            closeAttack = false;
            toDoor = true;
            doorStatus = "open";
            doorTime = 0;
            doorOn = true;
            // Spawns the three armour pieces here, before StartBreakArmor swaps frames to frames2.
            for (int index = 0; index < 3; ++index)
                os.flyingObjects.StartLargeDebris(new Sprite[1]
                {
          frames[armorSpritesNr[index]]
                }, x - dir * Random.Range(2f, 3f), y - (float)Random.Range(20, 40), (float)((double)Random.Range(-4f, -2f) * (double)dir), (float)Random.Range(-3, -2), dir, Random.Range(1, 3), 8, 8, 0.4f).SetRotation(Random.Range(5, 10), dir);
            // Mid-jump the armour break is deferred to the landing, so the fall in StartBreakArmor
            // does not fight the jump motion.
            if (playStatus == "jump")
                breakAtLanding = true;
            else
                StartBreakArmor();
        }
        else if (stageNr == 3 && (double)health < (double)startHealth * 0.300000011920929)
        {
            laser.SetPositions(1);
            stageNr = 4;
        }
        if (stageNr > 1 && (double)health < (double)startHealth * 0.550000011920929)
        {
            // The fraction of 55% health remaining, minus 0.1, floored at 0. At 55% health inPart
            // is 0.9 (maxSpeed 2.74); at 27.5% it is 0.4; at 5.5% or below it is 0 (maxSpeed 4).
            // Speeds therefore rise as health falls.
            float inPart = Mathf.Max(health / (startHealth * 0.55f) - 0.1f, 0.0f);
            laser.SetSpeed(inPart);
            SetSpeed(inPart);
        }
        if (inVer == "melee")
        {
            // A melee hit cancels the enemy's own attack and blocks new ones for 80 frames through
            // hurtTime.
            attacking = false;
            hurtTime = 80;
            SetAnim("hurt", false);
            for (int index = 0; index < 4; ++index)
            {
                os.flyingObjects.StartDebris(3, x + dir * 6f + Random.value * 4f, y - 38f - Random.value * 4f, (float)(-(double)dir * 2.0 - (double)Random.value * 2.0), (float)(-2.0 + (double)Random.value * 2.0), 0, 0, 480);
                os.flyingObjects.StartDebris(2, x + dir * 6f + Random.value * 4f, y - 38f - Random.value * 4f, (float)(-(double)dir * 2.0 - (double)Random.value * 2.0), (float)(-2.0 + (double)Random.value * 2.0), 0, 0, 480);
            }
            os.StartBlood(x, y - 30f, -dir, 100, 1000, false);
        }
        return result;
    }

    private void SetPlatformNr(int inNr)
    {
        // Loads the platform's edge limits together with its number, so DoRush turns at the right
        // bounds.
        platformNr = inNr;
        leftX = leftXArray[platformNr];
        rightX = rightXArray[platformNr];
    }

    private void DoGoal()
    {
        if (os.playerOnA)
            CheckGoalPlayer(os.player);
        if (os.playerOnB)
            CheckGoalPlayer(os.playerB);
        // The goal animation advances every 5 frames: goalTime 5 shows frame 47 and 10 shows frame
        // 48. At 15 the frame would be 49, so it resets to 45, returns to idle and plays a score
        // comment if the voice is free.
        if (!(goalStatus == "goal"))
            return;
        ++goalTime;
        if (goalTime % 5 != 0)
            return;
        int inFrame = 46 + goalTime / 5;
        if (inFrame > 48)
        {
            inFrame = 45;
            goalStatus = "idle";
            if (!voice.IsPlaying())
            {
                ++scoreComment;
                if (scoreComment > 2)
                    scoreComment = 1;
                PlayVoice("NadjaScore" + (object)scoreComment, true, true, null);
            }
        }
        goal.SetSprite(frames2[inFrame]);
        os.effects.AddEffect(bulbSprites, 5, 7044f, 211f, 0.0f, 0.0f, 1, null, "Level", 100, 0, null, 0, 1f, 1f);
    }

    private void CheckGoalPlayer(Player inP)
    {
        // Only a player in "explosion" state moving right at 0.1 or more, past x 7010 and at or
        // below y 215, is considered. Slow downward motion in the upper area is replaced with
        // speedY 3, pushing the player down toward the goal.
        if (inP.gameStatus != "explosion" || inP.speedX < 0.1f || inP.locX < 7010f || inP.locY < 215f)
            return;
        if (inP.locY < 250f && inP.speedY < 1f)
            inP.speedY = 3f;
        if (inP.locX > 7050f && inP.speedY < 1f && inP.locY < 238f)
            inP.speedY = 3f;
        // Scores when the player will pass x 7060 within one frame's movement. Requiring "idle"
        // prevents a second score while the goal animation plays.
        if (inP.locX <= 7060f - inP.speedX || goalStatus != "idle")
            return;
        goalTime = 0;
        goalStatus = "goal";
        goal.SetSprite(frames2[46]);
        inP.speedX = -speedX * 0.05f;
        snd.PlayLevelGameSound("HockeyScore", 1f, 1f);
        main.gameData.UnlockAchievement(Achievement.Goal, 100U);
    }

    private void StartBackground(int inNr)
    {
        // Stores which background sequence DoBackground runs on later frames.
        bgNr = inNr;
        bgTime = 0;
        doBackground = true;
    }

    private void DoBackground()
    {
        ++bgTime;
        if (bgNr == 1)
        {
            // Sequence 1 flickers the background on and off on a fixed schedule (frames 1, 4, 12,
            // 26, 28 and 30), then stops and leaves it off.
            if (bgTime == 1)
                background.SetActive(true);
            else if (bgTime == 4)
                background.SetActive(false);
            else if (bgTime == 12)
                background.SetActive(true);
            else if (bgTime == 26)
                background.SetActive(false);
            else if (bgTime == 28)
            {
                background.SetActive(true);
            }
            else
            {
                if (bgTime != 30)
                    return;
                background.SetActive(false);
                doBackground = false;
            }
        }
        else
        {
            if (bgNr != 2)
                return;
            // Sequence 2 runs in a single frame: lights-off sound, background left on, and the
            // laser start-up.
            snd.PlayLevelGameSound("LightsOff", 0.0f, 1f);
            background.SetActive(true);
            laser.StartStartUp();
            doBackground = false;
        }
    }

    private void DoDoor()
    {
        ++doorTime;
        if (doorStatus == "open")
        {
            // Opening shows frame 29, then frame 30 after 10 frames. doorOn stays true afterwards,
            // so doorTime keeps counting until a close resets it.
            if (doorTime == 1)
            {
                door.SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/Level_2-2", 29));
                door.SetActive(true);
            }
            else
            {
                if (doorTime != 10)
                    return;
                door.SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/Level_2-2", 30));
            }
        }
        else
        {
            if (!(doorStatus == "close"))
                return;
            // Closing shows frame 29, then hides the door after 10 frames and stops DoDoor by
            // clearing doorOn.
            if (doorTime == 1)
                door.SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/Level_2-2", 29));
            else if (doorTime == 10)
            {
                door.SetActive(false);
                doorOn = false;
            }
        }
    }

    private void DoStartLaser()
    {
        // Steps the window through frames 69 to 76 at fixed times while the enemy is hidden.
        switch (time)
        {
            case 10:
                window.SetSprite(frames[69]);
                window.SetActive(true);
                break;
            case 20:
                window.SetSprite(frames[70]);
                break;
            case 30:
                window.SetSprite(frames[71]);
                break;
            case 60:
                window.SetSprite(frames[72]);
                break;
            case 70:
                window.SetSprite(frames[73]);
                break;
            case 100:
                window.SetSprite(frames[74]);
                break;
            case 110:
                window.SetSprite(frames[75]);
                break;
            case 120:
                window.SetSprite(frames[76]);
                break;
        }
        // At 70 the lights go out and the laser starts up; at 250 the door reopens for the exit at
        // 280.
        if (time == 70)
            StartBackground(2);
        if (time == 250)
        {
            doorOn = true;
            doorStatus = "open";
            doorTime = 0;
        }
        if (time != 280)
            return;
        // Undoes the 500-unit offset applied in DoToDoor and sends the enemy out facing right into
        // DoLeave, vulnerable again.
        y += 500f;
        speedX = 1f;
        enemy.SetDir(1, false);
        SetDir(1, false);
        enemy.SetActive(true);
        SetAnim("leave", false);
        playStatus = "leave";
        time = 0;
        PlayVoice("NadjaStage2Begin", true, true, null);
        SetCanBeHurt(true);
    }

    private void DoHealthBarBehindArmor()
    {
        // Once the armour is gone both overlays are hidden, and the cleared flag stops DoPlay from
        // calling this method again.
        if (!enemyHealthbar.armorOn)
        {
            healthBarBehindArmor.SetActive(false);
            healthLine.SetActive(false);
            healthBarBehindArmorOn = false;
        }
        else
            healthLine.SetPosX(6f + enemyHealthbar.healthbar.GetTransform().localScale.x / myRes);
    }

    public override void Kill()
    {
        // Each owned object is killed and its reference cleared; the null checks make a repeated
        // Kill skip objects already released.
        if (background != null)
        {
            background.Kill();
            background = null;
        }
        if (goal != null)
        {
            goal.Kill();
            goal = null;
        }
        if (window != null)
        {
            window.Kill();
            window = null;
        }
        bulbSprites = null;
        helmetSprites = null;
        if (laser != null)
        {
            laser.Kill();
            laser = null;
        }
        if (door != null)
        {
            door.Kill();
            door = null;
        }
        if (healthBarBehindArmor != null)
        {
            healthBarBehindArmor.Kill();
            healthBarBehindArmor = null;
        }
        if (healthLine != null)
        {
            healthLine.Kill();
            healthLine = null;
        }
        base.Kill();
    }
}
