/*
 * Runs a rollerblading stick enemy as a state machine keyed on enemyStatus. It cruises at half
 * speed, rushes the player at full speed, swings, tackles toward a ledge, brakes to turn around
 * and hops crates. DoEnemy advances enemyTime, records the player's last grounded height and calls
 * the current state's handler. Handlers change state through StartValue or the Start methods, and
 * most of them reset behindTime. The moving states share SafeMove, the ground and wall probes
 * ahead of the feet, and InteractWithObjects, whose true result ends that frame's handler.
 */
using UnityEngine;

public class EnemyStick : Enemy
{

    private int behindTime;
    private int fightTime;
    private Easing easeBack;
    private int groundY;
    private int stepNr;
    private float lastPlayerGroundY;

    public EnemyStick(
        Main inMain,
        int inX,
        int inY,
        bool inFallable = false,
        bool inWaitDoor = false,
        int inAlternative = 0,
        bool shooting = false,
        int inAppear = 0,
        int inAppearX = 0,
        int inAppearY = 0,
        int inAppearWidth = 0,
        int inAppearHeight = 0,
        int inAppearTime = 0,
        string inWeapon = null,
        int inAmmo = 0,
        int inBountyHurt = 0,
        string inBountyId = null,
        bool inJumpable = false,
        bool inHealthPickup = false,
        bool inNoTokenDrop = false,
        int inArmor = 0,
        bool inCoop = false)
    {
        SetEnemyVars(
            inMain,
            inX,
            inY,
            11,
            inAlternative,
            inWeapon: inWeapon,
            inAmmo: inAmmo,
            inFallable: inFallable,
            inWaitDoor: inWaitDoor,
            inAppear: inAppear,
            inAppearX: inAppearX,
            inAppearY: inAppearY,
            inAppearWidth: inAppearWidth,
            inAppearHeight: inAppearHeight,
            inAppearTime: inAppearTime,
            inBountyHurt: inBountyHurt,
            inBountyId: inBountyId,
            inJumpable: inJumpable,
            inHealthPickup: inHealthPickup,
            inNoTokenDrop: inNoTokenDrop,
            inArmor: inArmor,
            inCoop: inCoop
        );

        // Walk cycles through the Skate1-6 clips and rush through SkateHard1-6.
        for (int nr = 1; nr <= 6; nr++)
        {
            snd.AddLevelClip("Skate" + nr, "Audio/Enemies/Rollerblades/Skate" + nr);
            snd.AddLevelClip("SkateHard" + nr, "Audio/Enemies/Rollerblades/SkateHard" + nr);
        }
        snd.AddLevelClip("SkateJump", "Audio/Enemies/Rollerblades/SkateJump");
        snd.AddLevelClip("SkateLand", "Audio/Enemies/Rollerblades/SkateLand");
        snd.AddLevelClip("SkateTurn", "Audio/Enemies/Rollerblades/SkateTurn");
        snd.AddLevelClip("HockeyStickHit", "Audio/Weapons/HockeyStickHit");
        // The walk value is set first and the status then overridden, so the enemy starts in
        // stick_waitPlayer, which SetupAppear receives.
        StartValue("stick_walk");
        enemyStatus = "stick_waitPlayer";
        easeBack = new Easing(0);
        SetupAppear(enemyStatus);
        // Each enemy gets a slightly different top speed, and walking aims at half of it.
        runSpeed = 2.7f + os.GetRandomNumber() * 0.3f;
        marginX = 200;
    }

    public override void ActivateObject()
    {
        base.ActivateObject();
        // The point 8 pixels above the feet is probed for water only when the enemy is not already
        // flagged in water.
        if (!inWater)
        {
            if (os.IsLocWater(x, y - 8))
            {
                SetInWater(true);
            }
        }
    }

    protected override void DoEnemy()
    {
        enemyTime++;
        // Only grounded heights are kept, so a jumping player still counts as being on the level
        // they left.
        if (player.status == "ground")
        {
            lastPlayerGroundY = player.locY;
        }
        if (enemyStatus == "stick_walk")
        {
            DoWalk();
        }
        else if (enemyStatus == "stick_rush")
        {
            DoRush();
        }
        else if (enemyStatus == "stick_attack")
        {
            DoStickAttack();
        }
        else if (enemyStatus == "stick_waitPlayer")
        {
            DoWaitPlayer();
        }
        else if (enemyStatus == "stick_turn")
        {
            DoTurn();
        }
        else if (enemyStatus == "stick_jumpcrate")
        {
            DoJumpCrate();
        }
        else if (enemyStatus == "stick_tackle")
        {
            DoTackle();
        }
        // Being shot pushes fightTime past the 240 limit, so the next walk frame that counts it
        // makes the enemy turn toward or rush the player.
        if (CheckShot())
        {
            fightTime = 1000;
        }
    }

    protected override bool InteractWithObjects()
    {
        string inter = GetInteractiveObject();
        // Outside the swing, a throwable in the 80 by 60 box reaching 50 pixels ahead starts a
        // quick stick attack.
        if (enemyStatus != "stick_attack")
        {
            if (os.flyingObjects.CheckHitThrowable(animDir, animDir == 1 ? x - 30 : x - 50, y - 50, 80, 60, 4 * animDir, -3, Hurt.Source.hostile))
            {
                StartStickAttack(true);
                return true;
            }
        }
        if (inter == null) return false;
        if (inter == "crate")
        {
            StartCrateJump();
            return true;
        }
        if (inter == "door")
        {
            StartTurn();
            return true;
        }
        return false;
    }

    private void StartCrateJump()
    {
        // groundY keeps the take-off height so the descent eases back to exactly that height.
        groundY = (int)y;
        enemyStatus = "stick_jumpcrate";
        enemyTime = 0;
        jumpKicked = false;
        snd.PlayLevelGameSound("SkateJump", x - os.GetPlayerCenterX(), GetVol());
        if (inWater)
        {
            SetInWater(false, true);
        }
    }

    private void DoJumpCrate()
    {
        // DoEnemy has already advanced enemyTime to 1, so this jumps straight to the take-off
        // frame.
        if (enemyTime == 1)
        {
            enemyTime = 10;
        }
        if (enemyTime == 10)
        {
            animNew = "stick_jumpup";
            toY = y;
            os.effects.AddEffect("smoke2", 4, x - 8, y - 16, animDir * -0.5f, 0, 1);
        }
        // The rise per frame shrinks from 2.45 at frame 11 to 1.8 at frame 24, lifting 29.75
        // pixels in total. The enemy then hangs until frame 30.
        if (enemyTime > 10 && enemyTime < 25)
        {
            y -= 2.5f - (enemyTime - 10) / 20f;
        }
        if (enemyTime == 30)
        {
            easeBack.Start(y, groundY, 20, false, true, false);
            animNew = "stick_jumpdown";
        }

        if (enemyTime > 30)
        {
            // The crate jump cleared inWater, so water is rechecked on the way down while y
            // follows the 20-frame ease.
            if (!inWater && os.IsLocWater(x, y))
            {
                SetInWater(true, true);
            }
            y = easeBack.FrameEvent();
            if (easeBack.IsDone())
            {
                snd.PlayLevelGameSound("SkateLand", x - os.GetPlayerCenterX(), GetVol());
                if (speedX > 2)
                {
                    speedX = 2;
                }
                StartRush();
                return;
            }
            else
            {
                // A player jump attack is answered once per jump, and only if the player is ahead,
                // not more than 16 pixels above y, and flameLength is 0.
                if (!jumpKicked && CheckPlayerJumpMelee())
                {
                    if ((animDir == 1 && x < player.locX) || (animDir == -1 && x > player.locX))
                    {
                        jumpKicked = true;
                        if (player.locY > y-16 && flameLength == 0)
                        {                         
                            os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * animDir, player.locY - 20, 3, -3, null));
                            os.effects.AddEffect("smoke2", 4, player.locX - 16, player.locY - 24, 0, 0, 1);
                        }
                    }
                }
            }
        }
        // The 1.5-pixel drift runs for the whole jump; only the landing frame returns before it.
        x += animDir * 1.5f;
    }

    private void DoWalk()
    {
        // Speed drifts toward half of runSpeed in 0.02 steps and holds inside a 0.02 band above
        // that target.
        if (speedX < runSpeed/2)
        {
            speedX += 0.02f;
        }
        else if (speedX > (runSpeed /2) + 0.02f)
        {
            speedX -= 0.02f;
        }
        if (inWater && speedX >= 0.22f)
        {
            speedX = 0.22f;
        }

        SafeMove(0);
        // The outer test probes 40 * speedX and 16 pixels ahead, but a turn needs ground missing
        // 15 pixels ahead too. At speed 1.35 the far probe sits 54 pixels ahead.
        if (!os.IsLocGround((int)(x + 40 * speedX * animDir), (int)y + 8) || !os.IsLocGround((int)(x + 16 * animDir), (int)y + 8))
        {
            if (!os.IsLocGround((int)(x + 15 * animDir), (int)y + 8))
            {
                StartTurn();
                UpdatePos();
                return;
            }
        }

        if (os.IsLocWall((int)(x + 40 * speedX * animDir), (int)y - 8, true))
        {
            StartTurn();
        }
        else
        {
            if (InteractWithObjects()) return;
            // behindTime grows only while the player is behind at the enemy's exact ground height.
            // Past 80, the enemy turns if the player is still behind.
            if (animDir == -1 && player.locX > x || animDir == 1 && player.locX < x)
            {
                if ((int)lastPlayerGroundY == (int)y)
                {
                    behindTime++;
                }
            }
            if (behindTime > 80)
            {
                if (animDir == -1 && player.locX > x || animDir == 1 && player.locX < x)
                {
                    StartTurn();
                }
            }
            // The fight logic runs only on frames without a step sound. fightTime counts frames
            // with the player within 12 pixels vertically.
            if (enemyTime % 20 == 1)
            {
                stepNr++;
                if (stepNr > 6) stepNr = 1;
                snd.PlayLevelGameSound("Skate" + stepNr, x - os.GetPlayerCenterX(), GetVol());
            }
            else if (Mathf.Abs(lastPlayerGroundY - y) < 12f)
            {
                fightTime++;
                if (fightTime > 240)
                {
                    fightTime = 0;
                    if (animDir == -1 && player.locX > x || animDir == 1 && player.locX < x)
                    {
                        StartTurn();
                    }
                    else
                    {
                        StartRush();
                    }
                }
                else
                {
                    // Below the 240 limit, a player ahead and within 150 pixels triggers a rush.
                    if ((animDir == -1 && player.locX < x || animDir == 1 && player.locX > x) && Mathf.Abs(player.locX - x) < 150)
                    {
                        StartRush();
                    }
                }
            }
        }
        UpdatePos();
    }

    private void DoRush()
    {
        // Speed climbs by 0.1 and may end just above runSpeed. Water caps it at 0.5.
        if (speedX < runSpeed)
        {
            speedX += 0.1f;
        }
        if (inWater && speedX >= 0.5f)
        {
            speedX = 0.5f;
        }
        SafeMove(8);
        // Rush probes further than walk and turns when ground is missing, or a wall stands, 32 or
        // 64 pixels ahead.
        if (!os.IsLocGround((int)(x + 64 * animDir), (int)y + 8) || !os.IsLocGround((int)(x + 32 * animDir), (int)y + 8))
        {
            StartTurn();
        }
        else if (os.IsLocWall((int)(x + 64 * animDir), (int)y - 8, true) || os.IsLocWall((int)(x + 32 * animDir), (int)y - 8, true))
        {
            StartTurn();
        }
        else
        {
            if (InteractWithObjects()) return;
            // Unlike walk, a player behind counts at any height, and 40 such frames force a turn.
            if (animDir == -1 && player.locX > x || animDir == 1 && player.locX < x)
            {
                behindTime++;
            }
            if (behindTime > 40)
            {
                behindTime = 0;
                StartTurn();
            }
            if (enemyTime % 20 == 1)
            {
                stepNr++;
                if (stepNr > 6) stepNr = 1;
                snd.PlayLevelGameSound("SkateHard" + stepNr, x - os.GetPlayerCenterX(), GetVol());
            }
            if ((Mathf.Abs(lastPlayerGroundY - y) < 32f) && player.InPlay() && waitCloseAttack == 0)
            {
                float playerDist = Mathf.Abs(player.locX - x);
                bool fast = false;
                // A player dashing toward the enemy is measured from 40 pixels ahead of them, and
                // the attack becomes fast. Player at 100 and enemy at 170 give min(70, 30) = 30,
                // under 40.
                if (player.IsDashing())
                {
                    if (player.playerDir == 1 && player.locX < x || player.playerDir == -1 && player.locX > x)
                    {
                        float pDist = Mathf.Abs((player.locX + 40 * player.playerDir) - x);
                        if (pDist < playerDist)
                        {
                            playerDist = pDist;
                        }
                        fast = true;
                    }
                }

                // Under 40 pixels the enemy always attacks. Up to 70 it attacks when the player's
                // speedX is zero or opposite the facing direction.
                if (playerDist < 40)
                {
                    StartStickAttack(fast);
                }
                else if (animDir == -1 && player.speedX >= 0)
                {
                    if (playerDist < 70)
                    {
                        StartStickAttack(fast);
                    }
                }
                else if (animDir == 1 && player.speedX <= 0)
                {
                    if (playerDist < 70)
                    {
                        StartStickAttack(fast);
                    }
                }
            }
        }
        UpdatePos();
    }

    private bool SafeMove(int inDist)
    {
        // Moves by speedX, then undoes the move and returns false if the new spot lacks ground or
        // has a wall inDist pixels ahead.
        float saveX = x;
        x += speedX * animDir;
        if (!os.IsLocGround((int)(x + inDist * animDir), (int)y + 8) || os.IsLocWall((int)(x + inDist * animDir), (int)y - 8, true))
        {
            x = saveX;
            return false;
        }
        return true;
    }

    private void DoStickAttack()
    {
        // A dash toward the enemy in the first 10 frames switches to the quick swing. From 11, hit
        // frame 17 comes 6 frames later.
        if (enemyTime < 11)
        {
            if (player.IsDashing())
            {
                if (player.playerDir == 1 && player.locX < x || player.playerDir == -1 && player.locX > x)
                {
                    StartValue("stick_qattack", "stick_attack");
                    enemyTime = 11;
                }
            }

        }
        if (InteractWithObjects()) return;
        if (speedX < 2) speedX += 0.1f;
        if (!SafeMove(8))
        {
            speedX *= 0.2f;
        }
        // Past frame 40 the swing ends. If speed is below 1, the enemy also reverses before
        // walking again.
        if (enemyTime > 40)
        {
            if ((int)speedX == 0)
            {
                SetDir(-animDir);
                behindTime = 0;
            }
            ReturnRun();
        }
        // Frame 17 resolves the swing. Struck throwables play the hit sound, and a player within
        // 50 vertically and 40 horizontally of a point 20 pixels ahead is hurt. The swoosh plays
        // either way.
        if (enemyTime == 17)
        {
            if (os.flyingObjects.CheckHitThrowable(animDir, animDir == 1 ? x - 30 : x - 50, y - 50, 80, 60, 4 * animDir, -3, Hurt.Source.hostile, true))
            {
                snd.PlayLevelGameSound("HockeyStickHit", x - os.GetPlayerCenterX(), GetVol());
            }
            if (Mathf.Abs(y - player.locY) < 50 && Mathf.Abs(x + 20 * animDir - player.locX) < 40)
            {
                os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * animDir, player.locY - 20, 3, -3, null));
                os.effects.AddEffect("smoke2", 4, player.locX - 16, player.locY - 24, 0, 0, 1);
            }
            snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX(), GetVol());
        }
        UpdatePos();
    }

    private void StartStickAttack(bool inFast = false)
    {
        // Ten points are sampled speedX * 4 apart ahead, 8 pixels apart at speed 2. At the first
        // one without ground, the enemy tackles to the sample before it instead of swinging.
        for (int eCnt = 0; eCnt < 10; eCnt++)
        {
            if (!os.IsLocGround((int)(x + speedX * animDir * 4 * eCnt), (int)y + 8, false))
            {
                StartTackle((int)(x + speedX * animDir * 4 * (eCnt - 1)));
                return;
            }
        }
        if (flameLength > 0) return;
        if (inFast)
        {
            StartValue("stick_qattack", "stick_attack");
            enemyTime = 11;
        }
        else
        {
            StartValue("stick_attack");
        }
    }

    private void StartRush()
    {
        behindTime = 0;
        StartValue("stick_rush");
    }

    private void StartTackle(float inToX)
    {
        behindTime = 0;
        toX = inToX;
        StartValue("stick_turn", "stick_tackle");
        snd.PlayLevelGameSound("SkateTurn", x - os.GetPlayerCenterX(), GetVol());
    }

    private void DoTackle()
    {
        if (InteractWithObjects()) return;
        // The enemy slides toward the edge point from StartStickAttack. Within 2 pixels of it, the
        // enemy stops, reverses and walks.
        x = os.LimitSmoothTo(runSpeed, x, toX, 10f, 0.2f);
        if (Mathf.Abs(x - toX) < 2)
        {
            speedX = 0;
            SetDir(-animDir);
            behindTime = 0;
            speedX = 0;
            StartValue("stick_walk");
        }
        else
        {
            // The tackle hits a tighter box than the swing, 30 by 20 around a point 10 pixels
            // ahead, and passes -2 instead of -3 to the hurt.
            if (player.InPlay() && Mathf.Abs(y - player.locY) < 30 && Mathf.Abs(x + 10 * animDir - player.locX) < 20)
            {
                os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * animDir, player.locY - 20, 3, -2, null));
                os.effects.AddEffect("smoke2", 4, player.locX - 16, player.locY - 24, 0, 0, 1);
            }
            // speedX is untouched while tackling, so this effect depends on the speed carried into
            // the tackle.
            if (enemyTime % 10 == 1 && speedX > 0.6f)
            {
                os.AddLandEffect((int)x, (int)y, animDir, true);
            }
        }
    }

    private void StartTurn()
    {
        behindTime = 0;
        StartValue("stick_turn");
        snd.PlayLevelGameSound("SkateTurn", x - os.GetPlayerCenterX(), GetVol());
    }

    private void DoTurn()
    {
        if (InteractWithObjects()) return;
        // Braking multiplies speed by 0.92 per frame. From 3.0 it takes about 41 frames to reach
        // 0.1, after which the enemy stops, reverses and walks.
        if (speedX > 0.1f)
        {
            speedX *= 0.92f;
        }
        else
        {
            speedX = 0;
            SetDir(-animDir);
            behindTime = 0;
            speedX = 0;
            StartValue("stick_walk");
        }
        // The enemy keeps sliding while braking, and a blocked move cuts speed to 30 percent.
        if (!SafeMove(0))
        {
            speedX *= 0.3f;
        }

        if (enemyTime % 10 == 1 && speedX > 0.6f)
        {
            os.AddLandEffect((int)x, (int)y, animDir, true);
        }
    }

    private void DoWaitPlayer()
    {
        // The status is set directly, so on its first frame the enemy faces the player and starts
        // walking at 0.8 without a StartValue call.
        LookAtPlayer();
        speedX = 0.8f;
        enemyStatus = "stick_walk";
    }

    protected override void ReturnRun()
    {
        StartValue("stick_walk");
    }

}
