/*
 * Runs a bat-swinging bike enemy with two riders: the constructor registers clips and animations,
 * picks the motocross or moped sound set and rider variants from the alternative value, and builds
 * both riders parked off-screen. The inherited vehicle loop calls CheckTurn, DoRun and DoAttack,
 * which share the target player picked at construction, the facing dir and the speed. StartDying
 * releases the riders and scatters debris, and the spoken comment's voice is stopped or killed
 * when the bike is inactivated or killed.
 */
using System.Linq;
using UnityEngine;

//enemyVersion = 21
public class EnemyMotocross : EnemyVehicleBase
{    // Hurt collider dimensions for bat swing
    /// <summary>
    /// Fixed 70 by 30 swing area, re-centred on the bike only during the hurt frames of the swing.
    /// </summary>
    private Rect hurtCollider;
    /// <summary>
    /// Clip key picked by the alternative; played once per run through engineSource in DoRun.
    /// </summary>
    private string throttleSound;
    /// <summary>
    /// Stays null until the comment is spoken, so cleanup checks it first.
    /// </summary>
    private Voice voice;

    public EnemyMotocross(Main inMain, int inX, int inY,
            int inEnemyVersion = 21, int inAlternative = 0,
            int inLeftTurnX = 0, int inRightTurnX = 2147483647, float inTurnDistance = 300, 
            int inAppear = 0,  int inAppearX = 0, int inAppearY = 0,
            int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
            int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false,
            string inComment = null, int inCommentTime = 0)
    {
        SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 6, false, 
                inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime,
                inBountyHurt, inBountyId, null, 0, null, false,
                inNoTokenDrop, inComment, inCommentTime);

        // Sound
        snd.AddLevelClip("BaseballHit", "Audio/Weapons/BaseballHit");
        snd.AddLevelClip("TireBounce", "Audio/Effects/Environment/TireBounce");

        accelerationSpeed = 0.1f;
        moveMaxSpeed = 4f;
        rightLimit = inRightTurnX;
        leftLimit = inLeftTurnX;
        turnDistance = inTurnDistance;
        healthBarOffset = -6;

        //run
        AddAnim("bikeBatAccelerate", new int[] {0, 6, 6, 8, 1, 9, 11, 25, 6, 10, 0, 32});
        runAnim = "bikeBatAccelerate";

        //turn
        AddAnim("bikeBatTurn", new int[] {12, 10, 13, 30, 14, 15, 901, 1000});
        turnAnim = "bikeBatTurn";
        //fall
        AddAnim("bikeBatFall", new int[] {1, 10, 2, 1000});
        fallAnim = "bikeBatFall";

        // Land
        AddAnim("bikeBatLand", new int[] {3, 4, 4, 3, 0, 3, 5, 9, 901, 1000});
        landAnim = "bikeBatLand";

        // Swing
        AddAnim("bikeBatSwing", new int[] {6, 10, 7, 15, 8, 8, 9, 8, 10, 7, 11, 8, 901, 1000});

        // Alternative 0 uses the motocross clips; any other value uses the moped clips.
        if (inAlternative == 0)
        {
            snd.AddLevelClip("MotocrossAccelerate", "Audio/Enemies/Vehicles/Motocross-Accelerating");
            engineRunSound = "MotocrossAccelerate";
            snd.AddLevelClip("MotocrossBrake", "Audio/Enemies/Vehicles/Motocross-Brake");
            engineEndSound = "MotocrossBrake";
            snd.AddLevelClip("MotocrossJump", "Audio/Enemies/Vehicles/Motocross-Jump");
            landSound = "MotocrossLand";
            snd.AddLevelClip("MotocrossLand", "Audio/Enemies/Vehicles/Motocross-Landing");
            jumpSound = "MotocrossJump";
            snd.AddLevelClip("MotocrossThrottle", "Audio/Enemies/Vehicles/Motocross-Throttle");
            throttleSound = "MotocrossThrottle";
        }
        else
        {
            snd.AddLevelClip("MopedAccelerate", "Audio/Enemies/Vehicles/Moped-Accelerating");
            engineRunSound = "MopedAccelerate";
            snd.AddLevelClip("MopedBrake", "Audio/Enemies/Vehicles/Moped-Brake");
            engineEndSound = "MopedBrake";
            snd.AddLevelClip("MopedJump", "Audio/Enemies/Vehicles/Moped-Jump");
            landSound = "MopedLand";
            snd.AddLevelClip("MopedLand", "Audio/Enemies/Vehicles/Moped-Landing");
            jumpSound = "MopedJump";
            snd.AddLevelClip("MopedThrottle", "Audio/Enemies/Vehicles/Moped-Throttle");
            throttleSound = "MopedThrottle";
        }


        // Both riders wait unactivated at x -1000 until StartDying moves them onto the bike and
        // starts them.
        riders = new EnemyRun[2];
        if (inAlternative == 0)
        {
            riders[0] = new EnemyRun(main, -1000, 0, 3);
            riders[1] = new EnemyRun(main, -1000, 0, 7);
        }
        else
        {
            riders[0] = new EnemyRun(main, -1000, 0, 3, 3);
            riders[1] = new EnemyRun(main, -1000, 0, 7, 4);
        }
        riders[0].downTime = 41;
        riders[1].downTime = 41;
        // Riders copy the bike's token-drop setting, so the flag covers all three enemies.
        riders[0].noTokenDrop = noTokenDrop;
        riders[1].noTokenDrop = noTokenDrop;

        killValue = 0;
        // Gives each bike its own sorting order, and the sprite sits one step below that value.
        sortingOrder = -(int)(os.GetRandomNumber() * 100);
        enemy.SetLayer("Enemies1");
        enemy.SetSortingOrder(sortingOrder - 1);
        SetHitSize(20, 20, 55);
        hurtCollider = new Rect(0, 0, 70, 30);

        SetAnimPlayStatus(runAnim, "run");
        speedY = 0;
        // The target player is fixed here; CheckTurn, DoAttack and the voice volume all read its
        // position.
        player = os.GetClosestPlayer(x, y);
        SetDir(-1);
    }

    public override void ActivateObject()
    {
        base.ActivateObject();
        // Keeps the object active past the turn range, for example 300 + 200 = 500 with the
        // default turn distance.
        marginX = (int)(turnDistance + 200);
    }

    public override void InactivateObject()
    {
        base.InactivateObject();
        if (voice != null)
        {
            voice.Stop();
        }
    }

    protected override bool CheckTurn()
    {
        float useLeftLimit = leftLimit;
        float useRightLimit = rightLimit;

        // Start turning towards player and toward players
        if (time > 60)
        {
            // After 60 ticks the limits close in around the player without passing the configured
            // ones, e.g. player at 1000, limits 0 and max give 700 to 1300, so the bike weaves
            // past the player.
            useLeftLimit = Mathf.Max(player.locX - turnDistance, useLeftLimit);
            useRightLimit = Mathf.Min(player.locX + turnDistance, useRightLimit);
        }

        // The wall probe looks further ahead at higher speed: facing right at speedX 4 it checks
        // 32 + 64 = 96 px ahead, 8 px up.
        if ((dir == -1 && x < useLeftLimit) ||
            (dir == 1 && x > useRightLimit) ||
            os.IsLocWall(x + dir * 32 + speedX * 16, y - 8, true, false, true))
        {
            // Returning true tells the caller a turn has begun, with the brake sound played.
            SetAnimPlayStatus(turnAnim, "turn");
            BreakSound();
            return true;
        }
        return false;
    }

    protected override void DoRun()
    {
        base.DoRun();

        // Add smoke
        if (time % 7 == 3)
        {
            os.effects.AddEffect("smoke2", UnityEngine.Random.Range(4, 7), x - dir * 22, y - 18 + UnityEngine.Random.Range(-3f, 0f), 0.5f * dir * UnityEngine.Random.value, UnityEngine.Random.Range(-0.02f, 0), (UnityEngine.Random.value > 0.5 ? 1 : -1), null, "Effects");
        }
        if (time % 7 == 1)
        {
            os.effects.AddEffect("smoke3", UnityEngine.Random.Range(4, 7), x - dir * 22, y - 11 + UnityEngine.Random.Range(-3f, 0f), 0.5f * dir * UnityEngine.Random.value, UnityEngine.Random.Range(-0.5f, 0), (UnityEngine.Random.value > 0.5 ? 1 : -1), null, "Effects");
        }
        if (time % 9 == 1)
        {
            // Burnout is attached to the bike sprite, so its offset is relative to the sprite
            // rather than world space.
            os.effects.AddEffect("burnout", 3, -dir * 19, 0, 0, 0, -dir, enemy.sprite, "Enemies1");
        }
        // The throttle burst starts at one fixed animation moment and only while no engine source
        // is held; it does not loop.
        if (animFrameNr == 6 && animTime == 7 && engineSource == null)
        {
            engineSource = snd.GetEnemyAudioSource();
            engineSource.clip = snd.levelClips[throttleSound];
            engineSource.loop = false;
            engineSource.Play();
        }


        // Make comment as we get close
        if (sayComment && os.IsObjectInVisibleScreenRange(x, y, 10, 10))
        {
            // The delay counts down only while the bike is on screen, then the comment plays once,
            // and only if the bike still has health.
            if (commentTime > 0)
            {
                commentTime--;
            }
            else
            {
                sayComment = false;
                if (health > 0)
                {
                    voice = new Voice(main, enemy.sprite, 0, -45, "!");
                    snd.PlayVoice(comment, voice, true);

                }
            }
        }
        if (voice != null && voice.source != null)
        {
            // Pan is the distance to the player's centre over 150, clamped to ±0.5. Volume falls
            // off over 400 px with vertical gaps counted double, e.g. dx 100 and dy 20 give
            // (400-100)/400 = 0.75.
            voice.source.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
            voice.source.volume = Mathf.Clamp((400f - Mathf.Max(Mathf.Abs(x - player.locX), Mathf.Abs(y - player.locY) * 2f)) / 400f, 0f, 1f);
        }
    }

    protected override void DoAttack()
    {
        if (animVer != "bikeBatSwing")
        {
            // Swings only at a player ahead of the bike, within 30*|speedX| horizontally (120 px
            // at speed 4) and within 24 px of y+16 vertically.
            if ((dir == 1 && x < player.locX || dir == -1 && x > player.locX) && (Mathf.Abs(player.locX - x) < 30 * Mathf.Abs(speedX) && Mathf.Abs(player.locY - (y + 16)) < 24))
            {
                SetAnim("bikeBatSwing");
            }
        }
        else
        {
            // Only frames 2 and 3 hurt; the box is centred on x and ends 10 px above y, i.e. from
            // (x-35, y-40).
            if (animFrame > 1 && animFrame < 4)
            {
                hurtCollider.x = x - hurtCollider.width * 0.5f;
                hurtCollider.y = y - hurtCollider.height - 10;
                if (os.CheckRectHurtPlayers(hurtCollider, dir, dir * speedX / 3, -3, 20))
                {
                    snd.PlayLevelGameSound("BaseballHit", x - os.GetPlayerCenterX());
                }
            }
            // animTime 1 limits the swoosh to the first tick of frame 2.
            if (animFrame == 2 && animTime == 1)
            {
                snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX());
            }
        }
    }

    protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
    {
        base.StartDying(inVer, inVal, inDir);

        // Start explosion
        os.StartBigExplosion(x, y - 20, UnityEngine.Random.Range(1, 3), 0, 0, "Effects");

        // Throw lead rider forward
        // Throw other rider back
        int leadRider = -1;
        // Rider 0 leads when the bike faces the player; otherwise, including when the player is
        // exactly at x, rider 1 leads.
        if (Mathf.Sign(os.GetPlayerCenterX() - x) * dir == 1)
        {
            leadRider = 0;
        }
        else
        {
            leadRider = 1;
        }
        if (riders != null)
        {
            for (int i = 0; i < riders.Length; i++)
            {
                // Rider 0 starts 5 px behind the bike's centre and rider 1 starts 1 px ahead of
                // it.
                riders[i].x = x + (i == 0 ? -5 : 1) * dir;
                riders[i].y = y - 4;
                // Activate the enemy
                os.ActivateObject(riders[i]);
                riders[i].ActivateObject();
                riders[i].StartEnemy();
                riders[i].killSource = killSource;
                riders[i].killType = killType;
                riders[i].killWeapon = killWeapon;
                // A hit value of 130 or more kills both riders; otherwise only the lead dies.
                // Bombs try gore first and fall back to dying if gore is refused.
                if (inVal >= 130 || leadRider == i)
                {
                    if (!(inVer == "bomb" && riders[i].StartEnemyGored(dir, -health)))
                    {
                        riders[i].StartEnemyDying(Mathf.Abs(speedX) * 0.5f + 1f, 3, "bomb");
                    }
                }
                else
                {
                    // Surviving riders get 20 health and are thrown harder and higher the larger
                    // their index.
                    riders[i].health = 20;
                    riders[i].StartEnemyThrown(dir, Mathf.Abs(speedX) * 0.5f + 1f + i, 2.5f + i * 0.5f, "throwBack");
                }
            }
            // Clearing riders means a repeated StartDying call cannot release them again.
            riders = null;
        }

        // Start debris
        os.flyingObjects.StartLargeDebris(new Sprite[] { frames[15] }, x, y - 8, speedX * (0.5f + UnityEngine.Random.value), speedY * 0.25f - 2.5f, dir, 0, 8);
        // The same frame is launched twice as bouncing debris, one forward and one backward at
        // half speed.
        os.flyingObjects.StartLargeDebris(new Sprite[] { frames[16] }, x, y - 8, speedX + UnityEngine.Random.value * dir, -3, dir, 1, 12, 0, 0.6f).SetBounceSound("TireBounce", "level");
        os.flyingObjects.StartLargeDebris(new Sprite[] { frames[16] }, x, y - 8, (-speedX - UnityEngine.Random.value * dir) * 0.5f, -1, -dir, 1, 12, 0, 0.6f).SetBounceSound("TireBounce", "level");
    }

    protected override void DoDying()
    {
        // The bike has no dying phase of its own and is removed at once.
        Kill();
    }
    public override void Kill()
    {
        // Releases the voice before the base Kill so the comment cannot keep playing.
        if (voice != null)
        {
            voice.Kill();
            voice = null;
        }
        base.Kill();
    }
}
