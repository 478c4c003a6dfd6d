/*
 * A crab-like drone enemy that patrols around its spawn x, spots the player and fires bursts of
 * bullets, and shocks the player at close range. DoPlay dispatches each frame on playStatus to one
 * Do method, and each Start method sets the next animation and status, so the enemy is a
 * string-keyed state machine driven by the shared time counter. Idle and run both call
 * CheckStartAttack, which leads through alarm, fold-up, attack and fold-down back to idle. Close
 * range preempts idle, run, alarm, fold-up and attack. lastShot, written when fold-down ends,
 * keeps a new attack from starting within half a second.
 */
using UnityEngine;

public class EnemyCrabDrone : EnemyBase {
    private Easing easeSpeed;
    /// <summary>
    /// Bursts fired in the current attack; the fifth burst ends the attack and resets it to zero.
    /// </summary>
    private int shootCount;
    /// <summary>
    /// Home x: while within 20 px of it the drone wanders in short walks, and farther out it walks
    /// back toward it.
    /// </summary>
    private float startX;
    /// <summary>
    /// Frames to stay idle before moving; rolled once here, so every idle pause of this drone is
    /// the same length.
    /// </summary>
    private int idleTime;
    /// <summary>
    /// Frame limit for the current walk; DoRun and DoCrabIntro stop when time reaches it.
    /// </summary>
    private int runTime;
    /// <summary>
    /// Horizontal bullet speed, multiplied by dir in StartShot.
    /// </summary>
    private float shootSpeed;
    /// <summary>
    /// Time.time when the last attack finished folding down; CheckStartAttack waits half a second
    /// past it.
    /// </summary>
    private float lastShot;

public EnemyCrabDrone(Main inMain, int inX, int inY, int inAlternative = 0, int inDir = 1, 
    bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
    int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false) {

    SetEnemyVars(inMain, inX, inY, 40, inAlternative, 7, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime,
        inBountyHurt, inBountyId, null, 0, inBountyId, false, inNoTokenDrop);
    SetHitSize(12, 12, 26, 10);

    healthBarOffset = -8;

    // Store all sounds to be played for this bounty
    string path = "Audio/Enemies/Drones/";
    snd.AddLevelClip("CrabIdle", path + "CrabIdle");
    snd.AddLevelClip("CrabFire", path + "CrabFire");
    snd.AddLevelClip("DroneOpen", path + "DroneOpen");
    snd.AddLevelClip("DroneClose", path + "DroneClose");
    snd.AddLevelClip("DroneAlert", path + "DroneAlert");
    snd.AddLevelClip("DroneImpact", path + "DroneImpact");
    snd.AddLevelClip("CrabLookout", "Audio/Effects/Parts/NumberOnes/CrabLookout");
    for (int i = 1; i <= 5; i++) {
        snd.AddLevelClip("CrabWalk" + i, path + "CrabWalk" + i);
    }
    snd.AddLevelClip("ElectricBlast", "Audio/Enemies/Enemies/ElectricBlast");

    // Each array pairs a frame index with a hold length: crabidle holds frame 8 for 60 and frame 9
    // for 3, the same 63-frame blink the intro crab times by hand, and 1000 keeps a final frame
    // up.
    AddAnim("crabidle", new int[] { 8, 60, 9, 3 });
    AddAnim("crabrun", new int[] { 0, 3, 1, 3, 2, 3, 3, 3, 4, 3, 5, 3, 6, 3, 7, 3 });
    AddAnim("crabturn", new int[] { 11, 1000 });
    AddAnim("crabalarm", new int[] { 10, 3, 8, 3 });
    AddAnim("crabfoldup", new int[] { 12, 5, 13, 5, 14, 5, 15, 1000 });
    AddAnim("crabattack", new int[] { 15, 6, 16, 4, 15, 7 });
    AddAnim("crabfolddown", new int[] { 14, 5, 13, 5, 12, 1000 });
    AddAnim("crabdead", new int[] { 20, 1000 });
    AddAnim("crabcloseattack", new int[] { 18, 3, 19, 6, 18, 3, 17, 3, 8, 3, 17, 3, 8, 3, 17, 3, 8, 3, 17, 3, 9, 3, 8, 3, 9, 3, 8, 3,
                                        9, 3, 8, 3, 9, 3, 8, 3, 9, 3, 8, 1000 });

    startX = inX;
    // 90 frames plus a random amount scaled by 40, so drones placed together do not all move at
    // the same moment.
    idleTime = 90 + (int)(os.GetRandomNumber() * 40);
    killValue = 0;
    StartIdle();
}

protected override void StartFromAppear() {
    base.StartFromAppear();
    LookAtPlayer();
    // A drone whose bountyId is crabcrate walks in from its appear point instead of standing idle.
    if (bountyId == "crabcrate") {
        StartIntro();
    } else {
        StartIdle();
    }
}

protected override void DoPlay() {
    if (playStatus == "run") {
        DoRun();
    } else if (playStatus == "idle") {
        DoIdle();
    } else if (playStatus == "turn") {
        DoTurn();
    } else if (playStatus == "attack") {
        DoAttack();
    } else if (playStatus == "closeattack") {
        DoCloseAttack();

    } else if (playStatus == "alarm") {
        DoAlarm();

    } else if (playStatus == "foldup") {
        DoFoldUp();

    } else if (playStatus == "folddown") {
        DoFoldDown();

    } else if (playStatus == "intro") {
        DoCrabIntro();
    }
}

private void StartIntro() {
    SetDir(-1);
    SetAnimPlayStatus("crabidle", "intro");
    runTime = 40;
    // Negative time delays the walk: DoCrabIntro waits 20 frames, switches to the run animation at
    // 0 and walks 40 frames at 1.5 px, 60 px to the left in all, without any ground checks.
    time = -20;
}

private void DoCrabIntro() {
    if (time < 0) return;
    if (time == 0) {
        SetAnim("crabrun");
    }
    // Walk sound every 10 frames at frames 1, 11, 21 and so on, panned by the offset from the
    // player; Range(1, 5) with ints picks 1 to 4.
    if (time % 10 == 1) {
        snd.PlayLevelGameSound("CrabWalk" + UnityEngine.Random.Range(1, 5), x - os.GetPlayerCenterX(), GetVol());
    }
    float nextX = x + 1.5f * dir;
    if (time >= runTime) {
        StartIdle();
        return;
    } else {
        SetPos(nextX, y);
    }
}

private void StartRun() {
    // If the way ahead is blocked the drone turns instead, and runTime keeps its previous value.
    if (CheckCanRun()) {
        SetAnimPlayStatus("crabrun", "run");
        runTime = 60;
    } else {
        StartTurn();
    }
}

    private void DoRun() {
        // Attack checks run before moving, so spotting the player ends the walk on the same frame.
        if (CheckStartAttack()) return;

        if (time % 10 == 1) {
            snd.PlayLevelGameSound("CrabWalk" + UnityEngine.Random.Range(1, 5), x - os.GetPlayerCenterX(), GetVol());
        }
        float nextX = x + 1.5f * dir;
        // Stops at the frame limit or when CheckCanRun sees a ledge, wall or crate one step ahead;
        // from idle the next StartRun will then turn.
        if (time >= runTime || !CheckCanRun()) {
            StartIdle();
        } else {
            SetPos(nextX, y);
        }
    }

private bool CheckCanRun() {
    float nextX = x + 1.5f * dir;
    // Probes 16 px past the next position: there must be ground 4 px below y, no wall 4 px above
    // it and no crate at y, or the step is refused.
    if (!os.IsLocGround((int)nextX + 16 * dir, (int)y + 4) || os.IsLocWall(nextX + 16 * dir, y - 4, true) || os.GetMoveObjectType(nextX + 16 * dir, y) == "crate") return false;
    return true;
}

private void StartTurn() {
    SetAnimPlayStatus("crabturn", "turn");
}

private void DoTurn() {
    // Direction flips at frame 7 of the 12-frame turn, so the sprite faces the new way for the
    // last frames before idling.
    if (time == 7) {
        SetDir(-dir);
    } else if (time >= 12) {
        StartIdle();
    }
}

private void StartIdle() {
    SetAnimPlayStatus("crabidle", "idle");
}

    private void DoIdle() {
        if (CheckStartAttack()) return;

        if (time > idleTime) {
            // Within 20 px of home it wanders; farther out it first turns to face home if needed,
            // then walks back.
            if (Mathf.Abs(x - startX) < 20) {
                StartRun();
            } else if ((dir == 1 && startX < x) || (dir == -1 && startX > x)) {
                StartTurn();
            } else {
                StartRun();
                // Walk length is the frames needed to reach home at 1.5 px per frame, passed
                // through os.LimitInt with 20 and the 60 StartRun set: 90 px away gives 60 frames,
                // 45 px gives 30.
                runTime = os.LimitInt((int)(Mathf.Abs(startX - x) / 1.5f), 20, runTime);
            }
        } else {
            // Idle chirp plays at frame 60 of every 63, in step with the blink in crabidle.
            if (time % 63 == 60) {
                snd.PlayLevelGameSound("CrabIdle", x - os.GetPlayerCenterX(), GetVol());
            }
        }
    }

private bool CheckStartAttack() {
    if (CheckStartCloseAttack()) return true;
    // The player must be within 66 px vertically and 160 px horizontally and in play; a player
    // behind the drone makes it turn first, which also counts as started.
    if (player.locY > y + 66 || player.locY < y - 66) return false;
    if (Mathf.Abs(player.locX - x) > 160) return false;
    if (!player.InPlay()) return false;
    if ((player.locX > x && dir == -1) || (player.locX < x && dir == 1)) {
        StartTurn();
        return true;
    }
    // After a full attack the drone needs 0.5 s before raising the alarm again, though it may
    // still turn toward the player.
    if (Time.time < lastShot + 0.5f) return false;

    StartAlarm();
    return true;
}

private void StartAlarm() {
    SetAnimPlayStatus("crabalarm", "alarm");
    snd.PlayLevelGameSound("DroneAlert", x - os.GetPlayerCenterX(), GetVol());
}

private void DoAlarm() {
    if (CheckStartCloseAttack()) return;

    // 30 frames of alarm, then the 40-frame fold-up before shooting.
    if (time >= 30) {
        SetAnimPlayStatus("crabfoldup", "foldup");
        snd.PlayLevelGameSound("DroneOpen", x - os.GetPlayerCenterX(), GetVol());
    }
}

    private void DoFoldUp() {
        if (CheckStartCloseAttack()) return;

        if (time >= 40) {
            // Speed grows with horizontal distance: 100 px gives 100 / 28.6 ≈ 3.5, passed through
            // os.LimitVal with 2.4 and 6, plus 1 when the player is more than 16 px below.
            shootSpeed = os.LimitVal(Mathf.Abs(player.locX - x) / 28.6f, 2.4f, 6f);
            if (player.locY > y + 16) shootSpeed++;
            SetAnimPlayStatus("crabattack", "attack");
        }
    }

private void DoAttack() {
    if (CheckStartCloseAttack()) return;

    if (time == 1) {
        snd.PlayLevelGameSound("CrabFire", x - os.GetPlayerCenterX(), GetVol());
    }

        if (time == 6) {
            // Recomputed on the first shot frame of every burst from the current distance, shifted
            // by (r - 0.5) * 0.5 for the random number r, so each burst lands a little
            // differently.
            shootSpeed = os.LimitVal(Mathf.Abs(player.locX - x) / 28.6f, 2.4f, 6f) + (-0.5f + os.GetRandomNumber()) * 0.5f;
        }
    // Four shots two frames apart; (time - 6) / 2 gives variants 0 to 3, which pick bullet types
    // 14 to 17.
    if (time == 6 || time == 8 || time == 10 || time == 12) {
        StartShot((time - 6) / 2);

    } else if (time >= 17) {
        // Resetting time replays the burst, so one attack fires five bursts of four, twenty
        // bullets, before folding down.
        shootCount++;
        if (shootCount < 5) {
            time = 0; 

        } else {
            shootCount = 0;
            SetAnimPlayStatus("crabfolddown", "folddown");
            snd.PlayLevelGameSound("DroneClose", x - os.GetPlayerCenterX(), GetVol());
        }
    }
}

private void StartShot(int inVer) {
    float cSpeed = shootSpeed ;
        // Fired from 22 px above y with vertical speed -8 and horizontal speed signed by dir,
        // toward the facing side.
        os.AddEnemyBullet(14 + inVer, x + 2 * dir, y - 22, cSpeed * dir, -8, dir, 1013, 20, true);
}

private void DoFoldDown() {
    if (time >= 15) {
        // lastShot is stamped here, not at the first shot, so the 0.5 s cooldown counts from the
        // end of the fold-down.
        lastShot = Time.time;
        StartIdle();
    }
}

private bool CheckStartCloseAttack() {
    // Triggers on CheckCloseAttack(20, 30, -14); the hit at frame 4 re-tests with 24 in place of
    // 20, so the player's position is checked again after the wind-up.
    if (player.InPlay() && CheckCloseAttack(20, 30, -14)) {
        SetAnimPlayStatus("crabcloseattack", "closeattack");
        snd.PlayLevelGameSound("ElectricBlast", x - os.GetPlayerCenterX());
        return true;
    }
    return false;
}

private void DoCloseAttack() {
    if (time == 4) {
        if (CheckCloseAttack(24, 30, -14)) {
            // Knocks the player away from the drone and places the land effect 30 px to that side.
            int cDir = x < player.locX ? 1 : -1;
            player.SetHit(cDir, 3, -3, 40);
            player.ApplyEffectBzz(30);
            os.AddLandEffect((int)x + 30 * cDir, (int)y);
        }
    }
    if (time >= 24) {
        StartIdle();
    }
}

    protected override bool CheckHurtStandard(Hurt.Standard inHurt) {
        // A dash within 28 px vertically and 40 px horizontally counts as a kick with value 20,
        // pushed away from the dash's side; returning true skips the base handling.
        if (inHurt.type == "dash") {
            float cDist = Mathf.Abs(inHurt.x - x);
            if (Mathf.Abs(inHurt.y - y) < 28 && cDist < 40) {
                int inDir = -1;
                if (inHurt.x < x) inDir = 1;
                os.effects.AddEffect("smoke2", 4, x - 10 * dir, y - 20, 0, 0, dir);
                DoGetHurt("kick", 20, inDir);
                snd.PlayKick();
                return true;
            }
        }
        return base.CheckHurtStandard(inHurt);
    }

    protected override void ReactToShot(int[] inHurtArray) {
        // Shots ring off metal and spawn a ricochet from entries 2, 3 and 1 of the hurt array, in
        // place of the base reaction.
        snd.PlayHitMetal(x - os.GetPlayerCenterX());
        os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
    }

protected override void DoDying() {
    // One-time death setup on frame 1: explosion, the arcade-only 250 score reward, then eight
    // spinning debris pieces and the shell.
    if (time == 1) {
        SetAnim("crabdead");
        enemy.SetSprite(null);
        os.StartBigExplosion(x, y - 16, 1);
        if (main.gameData.gameMode == GameMode.Arcade) {
            os.AddToGameScore((int)killSource, 250, 0);
            os.ShowScorePopup(250.ToString(), x, y - 40);
            gfx.GetPickup("score", x, y, ScoreType.SilverCircuit, "", 0);
        }
        Sprite[] cFrames = gfx.GetSpriteFrames(frames, new int[] { 21, 22, 23, 24, 25, 26, 27, 28 });
        int cYSpeed = 0;
        for (int i = 0; i < 4; i++) {
            // Even pieces get cYSpeed 1 and odd ones -1, so the debris splits left and right; i %
            // 5 == 0 holds only for i = 0.
            if (i % 2 == 0) {
                cYSpeed = 1;
            } else {
                cYSpeed = -1;
            }
            os.flyingObjects.StartLargeDebris(cFrames, x + UnityEngine.Random.Range(-10f, 10f), y - UnityEngine.Random.Range(4, 16), 
                UnityEngine.Random.Range(1f, 3f) * cYSpeed, -UnityEngine.Random.Range(2f, 3f), cYSpeed, i % 5 == 0 ? 1 : 0, 4, 4)
                .SetAnimation(UnityEngine.Random.Range(3, 7), true);
        }
        cFrames = gfx.GetSpriteFrames(frames, new int[] { 29, 30, 31, 32, 33, 34, 35, 36 });
        for (int i = 0; i < 4; i++) {
            if (i % 2 == 0) {
                cYSpeed = 1;
            } else {
                cYSpeed = -1;
            }
            os.flyingObjects.StartLargeDebris(cFrames, x + UnityEngine.Random.Range(-10f, 10f), y - UnityEngine.Random.Range(4, 16),
                UnityEngine.Random.Range(1f, 3f) * cYSpeed, -UnityEngine.Random.Range(2f, 3f), cYSpeed, i % 5 == 0 ? 1 : 0, 4, 4)
                .SetAnimation(UnityEngine.Random.Range(3, 7), true);
        }
        // Frame 20, the dead shell, is thrown away from the player.
        os.flyingObjects.StartLargeDebris(gfx.GetSpriteFrames(frames, new int[] { 20 }), x, y - 10, (player.locX > x ? -1 : 1) * 1f, -1f, dir, 1000, 15);
    }
    // For 30 frames the position is offset upward by os.EaseIn; at frame 30 a land effect is added
    // and status dead ends the dying state.
    if (time <= 30) {
        EnemySetPos(x, y - os.EaseIn(time, 24, 0, 30));
        if (time == 30) {
            os.AddLandEffect2((int)x, (int)y);
            status = "dead";
        }
    }
}

}
