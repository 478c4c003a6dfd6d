/*
 * Drives one thrown player weapon, with version choosing its behaviour. Start records owner,
 * version and gfx and sets status "start". DoStart then reads the inherited time counter as a
 * wind-up sequence: the sprite follows the player's hand until tick 17, then gets its launch speed
 * and switches to "run". C4 enters a "remote" state through ActivateRemote, and TriggerRemote
 * moves it through waitTrigger, beep and explode. Cluster throws spawn "clusterpart" throwables
 * that skip the wind-up through SetupClusterPart.
 */
using System;
using UnityEngine;

public class Throwable : ThrowableBase
{
    private Player player;

    public Throwable(Main inMain) : base(inMain) { }

    public void Start(Player inPlayer, string inVersion)
    {
        // The player number is cast directly to Hurt.Source, so player numbers must match that
        // enum's values.
        owner = (Hurt.Source)inPlayer.playerNr;
        time = 0;
        version = inVersion;
        status = "start";
        player = inPlayer;

        if (version == "shuriken") weaponPower = main.gameValues.GetPlayerWeaponPower("shuriken");
        // The knife variant picked here is later used as alternative - 1 to index a three-element
        // array, so it must be 1 to 3.
        if (version == "knife") alternative = game.flyingObjects.GetKnifeNr();

        SetupGfx();

        isOK = true;
    }

    /// <summary>
    /// Puts a spawned part straight into "run" with no wind-up. The flash is placed one step ahead
    /// and faces by the sign of speedX, and parts with even nr (0, 2, 4…) also play an animation
    /// effect.
    /// </summary>
    public void SetupClusterPart(float inX, float inY, float inSpeedX, float inSpeedY, int inTime = 0, int inNr = 0)
    {
        x = inX;
        y = inY;
        speedX = inSpeedX;
        speedY = inSpeedY;
        spriteObject.SetPos(x, y);
        spriteObject.SetSprite(gfxArray[1]);
        spriteObject.SetDir(1, false);
        spriteObject.SetActive(true);
        status = "run";
        time = inTime;
        nr = inNr;
        game.effects.AddEffect("clusterflash", 2, x + speedX, y + speedY, speedX, speedY, speedX > 0f ? 1 : -1, null);
        if (nr % 2 == 0) game.flyingObjects.PlayEffectFromAnim(10001, x, y - 10f, true, true);
    }

    protected override void DoStart()
    {
        // Cancels the throw if the player or avatar is gone, or the player is no longer throwing.
        if (player == null || player.avatar == null)
        {
            Clear();
            return;
        }

        if (player.throwing < 1)
        {
            Clear();
            return;
        }

        // Jumping time to 18 makes this same call skip the hand phases and run the launch block at
        // the end. Tomahawk, knife and boomerang instead jump to 13, so they first show the raised
        // hand pose until tick 17.
        if (time == 2 && version == "shuriken")     // shuriken ------------------------------
        {
            time = 18;
            spriteObject.Start(player.locX, player.locY,0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
            spriteObject.SetSprite(gfxArray[0]);
        }

        if (time == 1 && (version == "grenade" || version == "cluster"))    // grenade ------------------------------
        {
            time = 18;
            dir = player.playerDir;
            x = (int)player.locX - 26 * dir;
            // Throwable y is stored as the negated player y, so offsets here are in that flipped
            // axis.
            y = -(int)player.locY + 20;
            spriteObject.Start(x, y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
            spriteObject.SetSprite(gfxArray[0]);
            main.snd.PlayGameSound("Swoosh", 0f, 1f);
        }

        if (time == 1 && (version == "tomahawk" ||
                          version == "knife" ||
                          version == "boomerang"))      // other items ------------------------------
        {
            weaponPower = main.gameValues.GetPlayerWeaponPower(version);
            time = 13;
            dir = player.playerDir;
            x = (int)player.locX - 26 * dir;
            y = -(int)player.locY + 20;
            spriteObject.Start(x, y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
            spriteObject.SetSprite(gfxArray[0]);
            spriteObject.SetDir(dir, false);
            fallY = -1000f;
        }

        if (time < 7) return;
        if (time == 7)
        {
            dir = player.playerDir;
            spriteObject.Start(player.locX, player.locY, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
            spriteObject.SetSprite(gfxArray[0]);
            spriteObject.SetDir(dir, false);
            if (version == "molotov") main.snd.PlayLevelGameSound("MolotovThrow", 0f, 1f);
        }
        else if (dir != player.playerDir)
        {
            dir = player.playerDir;
            spriteObject.SetDir(dir, false);
        }

        // The hand position comes from the top body part in the listed movement states, and from
        // the legs otherwise.
        Vector3 oldPos = player.avatar.playerTop.transform.localPosition;
        if (player.gameStatus != "play" && 
            player.gameStatus != "slide" && 
            player.gameStatus != "coverslide" && 
            player.gameStatus != "dash" && 
            player.gameStatus != "explosion") oldPos = player.avatar.playerLegs.transform.localPosition;

        // Ticks 7–11 hold the item low at (11, 20), ticks 12–16 hold it raised at (14, 12), and
        // tick 17 or later launches. For example, dir -1 with oldPos.x 100 gives x 89.
        if (time < 12)
        {
            x = (int)oldPos.x + 11 * dir;
            y = -(int)oldPos.y + 20;
            spriteObject.SetPos(x, y);
        }
        else if (time < 17)
        {
            x = (int)oldPos.x + 14 * dir;
            y = -(int)oldPos.y + 12;
            spriteObject.SetPos(x, y);
        }
        else
        {
            bounceVal = 1f;
            if (version == "tomahawk")	// tomahawk
            {
                target = game.GetBestAimTarget(player.locX, player.locY, dir);
                if (player.throwVersion == 0)
                {
                    // Abs with dir always adds 80% of the player's speed in the throw direction.
                    // For example, dir 1 and player speedX -2 give 4.5 + 1.6 = 6.1.
                    speedX = 4.5f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                    speedY = -2.5f;
                    gravity = 0.1f;
                }
                else
                {
                    speedX = 4.5f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                    speedY = -2.5f;
                    gravity = 0.1f;
                }
                x = (int)oldPos.x + 20 * dir;
                y = -(int)oldPos.y + 15;
                if (target != null)
                {
                    // A voice line plays only outside a bounty, 12 s after a generic comment and 1
                    // s after any comment, and then with 45% chance.
                    if (!game.atBounty && main.snd.CheckGenericCommentTime(12f) && main.snd.CheckAnyCommentTime(1f) && UnityEngine.Random.value < 0.45f)
                    {
                        main.snd.PlayPlayerLevelClip(player, "ThrowingSpecial", false, true, true );
                        main.snd.SetGenericCommentTime(0);
                    }
                    // The easings are created once and reused by later throws. The aim point sits
                    // above the target's y by the hit height for its move version.
                    if (easeX == null) easeX = new Easing(0f);
                    if (easeY == null) easeY = new Easing(0f);
                    if (easeHeight == null) easeHeight = new Easing(0f);
                    targetHeight = main.gameValues.GetHitHeight(target.moveVersion);
                    targetX = target.x;
                    targetY = target.y - targetHeight;
                    targetStartY = targetY;
                }
                loop = main.snd.StartEnemyLoop("AxeThrow");
                loop.loop = false;
                targetSpeedY = 0f;
                tomahawkStartSpeedX = 0f;
            }
            else if (version == "boomerang")	// boomerang
            {
                speedX = 6f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                speedY = 0f;
                x = (int)oldPos.x + 20 * dir;
                y = -(int)oldPos.y + 14;
                // For the boomerang, the gravity field holds the launch y instead of an
                // acceleration.
                gravity = y;
                // Since && binds tighter than ||, each test pairs a player number with that
                // player's key. Duck sends the boomerang down at 1, cover sends it up at -1, and
                // otherwise it drifts at 0.3.
                if (player.playerNr == 1 && game.duckKey || player.playerNr == 2 && game.duckKeyB) speedY = 1f;
                else if (player.playerNr == 1 && game.coverKey || player.playerNr == 2 && game.coverKeyB) speedY = -1f;
                else speedY = 0.3f;
                loop = main.snd.StartEnemyLoop("BoomerangLoop");
            }
            else if (version == "knife")     // knife
            {
                // Alternatives 1, 2 and 3 map through {1,3,2} to speeds 5.5, 6.5 and 6, with
                // speedY -0.05, 0 and 0.05. For example, alternative 2 with dir 1 spawns 12 +
                // 1.5×26 = 51 px ahead. Player speed is added after the offset, so running does
                // not shift the spawn point.
                speedX = (5f + (new int[] { 1, 3, 2 })[alternative - 1] * 0.5f) * dir;
                speedY = -0.05f + (alternative - 1) * 0.05f;
                x = (int)oldPos.x + 12 * dir + (speedX - (5f * dir)) * 26f;
                y = -(int)oldPos.y + 18 + speedY * 10f;
                speedX += (Mathf.Abs(player.speedX) * dir * 0.8f);
                // A knife whose spawn point lies inside a wall is removed before its sound starts.
                if (game.IsLocWall(x, y, true, false, false))
                {
                    Clear();
                    return;
                }
                loop = main.snd.StartEnemyLoop("KnifeThrow");
                loop.loop = false;
            }
            else if (version == "grenade" || version == "molotov" || version == "cluster")     // grenade, molotov & cluster
            {
                // Version 0 is a higher lob and version 1 a flatter, faster throw. Both add 30% of
                // the player's vertical speed.
                if (player.throwVersion == 0)
                {
                    speedX = 2.5f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                    speedY = -4f + player.speedY * 0.3f;
                }
                else
                {
                    speedX = 3f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                    speedY = -2.5f + player.speedY * 0.3f;
                }
                if (version == "cluster")
                {
                    // For example, a standing throw of version 0 with dir 1 gives a cluster speed
                    // of (2.0, -4.8).
                    speedY *= 1.2f;
                    speedX *= 0.8f;
                }
                x = (int)oldPos.x + 10 * dir;
                y = -(int)oldPos.y + 15;
            }
            else if (version == "shuriken")		// shuriken
            {
                speedX = 5f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                speedY = -0.1f + (game.GetRandomNumber() * 0.2f);
                x = (int)oldPos.x + 20 * dir;
                y = -(int)oldPos.y + 14;
            }
            else if (version == "c4" || version == "sentrygun")		// c4 & sentry gun
            {
                // C4 and sentry gun bounce at 0.4 instead of the default 1 set above.
                bounceVal = 0.4f;
                speedX = 2f * dir + (Mathf.Abs(player.speedX) * dir * 0.8f);
                speedY = -1.5f;
                x = (int)oldPos.x + 20 * dir;
                y = -(int)oldPos.y + 5;
            }
            
            spriteObject.SetPos(x, y);
            spriteObject.SetSprite(gfxArray[1]);
            spriteObject.SetDir(1, false);
            // topY and startY record the launch height. Random.Range with ints excludes the upper
            // bound, so the first frame is 1 to 5.
            topY = y;
            startY = y;
            status = "run";
            time = 0;
            frameNr = UnityEngine.Random.Range(1, 6);
            frameTime = frameSpeed;
            if (version == "cluster") time = 100;
        }
    }

    protected override bool DoCheckForTargetCollision()
    {
        return (game.CheckIfDoBeHurt(x, y, "checkhit"));
    }

    protected override void ActivateRemote()
    {
        if (version == "c4")
        {
            game.hud.SetThrowableGfx(player.playerNr, gfx.GetLevelGfxFrame("Pickups/c4", 9));
            main.snd.PlayLevelGameSound("RemoteBombArmed", 0f, 1f);
        }
        status = "remote";
        runStatus = "waitTrigger";
        time = 0;
    }

    protected override void DoRemote()
    {
        if (version == "c4") DoRemoteC4();
    }

    /// <summary>
    /// Applies 0.15 gravity per tick. On ground, y snaps down to a tile boundary (tileSize 16: y
    /// 37.4 becomes 32) and moving tiles carry the object at 0.8 of their value. In the air, speedX
    /// decays 10% per tick and is applied while above 0.1.
    /// </summary>
    private void CheckGround()
    {
        speedY += 0.15f;
        y += speedY;
        moveRect = game.GetMoveObjectRect(x, y, 5);
        if (moveRect == game.nullRect) doMoveRect = false;
        else doMoveRect = true;
        if (game.IsLocGround((int)x, (int)y, false))
        {
            y = (int)(y / game.tileSize) * game.tileSize;
            speedY = 0f;
            int add = game.GetTileMoving(x, y + 8f);
            if (add != 0)
            {
                speedX = add * 0.8f;
                x += speedX;
            }
        }
        else { 
            speedX *= 0.9f;
            if (speedX > 0.1)
            {
                x += speedX;
            }
        }

        // Landing on a moving object's rect overrides y to its top.
        if (doMoveRect)
        {
            y = moveRect.yMin;
            doMoveRect = false;
            speedY = 0f;
        }
        spriteObject.SetPos(x, y);
    }

    private void DoRemoteC4()
    {
        // The C4 only falls while its tile row is within maxY.
        if ((y / game.tileSize) <= game.maxY) CheckGround();

        if (runStatus == "waitTrigger")
        {
            // In each 20-tick cycle, the bomb and HUD icon turn red at tick 9 and back to normal
            // at tick 19.
            if (time % 20 == 9)
            {
                game.hud.SetThrowableGfx(player.playerNr, gfx.GetLevelGfxFrame("Pickups/c4", 18));
                gfx.SetRedColor(spriteObject.renderer);
            }
            if (time % 20 == 19)
            {
                game.hud.SetThrowableGfx(player.playerNr, gfx.GetLevelGfxFrame("Pickups/c4", 9));
                gfx.SetNormalColor(spriteObject.renderer);
            }
        }
        else if (runStatus == "beep")
        {
            if (time == 1)
            {
                main.snd.PlayGameSound("Grenade_Beep", (x - game.GetPlayerCenterX()), 1f);
            }
            // Once time passes 4, the remote is removed from the player and the next DoRemote call
            // explodes.
            if (time > 4)
            {
                player.RemoveRemote("c4");
                runStatus = "explode";
                time = 0;
            }
        }
        else if (runStatus == "explode")
        {
            // The explosion sound is panned by half the horizontal offset. The blast uses c4 power
            // and is credited to owner, and the throwable is then cleared and marked not OK.
            main.snd.PlayLevelGameSound("Explosion_C4", (x - game.GetPlayerCenterX()) / 2f, 1f);
            game.StartBigExplosion(new Hurt.Bomb(x, y, main.gameValues.GetPlayerWeaponPower("c4"), owner), 3);
            Clear();
            isOK = false;
        }
    }

    /// <summary>
    /// Without force, this acts only while the C4 is in "remote" status and starts the beep
    /// countdown. Forcing skips the beep and sets status "remote", so DoRemote explodes it on its
    /// next call.
    /// </summary>
    public void TriggerRemote(bool inForce = false)
    {
        if (!inForce && status != "remote") return;

        if (version == "c4")
        {
            if (inForce)
            {
                player.RemoveRemote("c4");
                runStatus = "explode";
                status = "remote";
                time = 0;
            }
            else
            {
                game.hud.SetThrowableGfx(player.playerNr, gfx.GetLevelGfxFrame("Pickups/c4", 9));
                runStatus = "beep";
                time = 0;
            }
        }
    }

    // Cluster ---------------------------

    protected override void StartCluster(int inNr, float inSpeedX, float inSpeedY)
    {
        if (inNr == 1) main.snd.PlayLevelGameSound("ClusterRelease", (x - game.GetPlayerCenterX()), 1f);
        // Each part's speed is shifted by part number. For example, with dir 1, part 1 gets
        // inSpeedX - 0.8 and inSpeedY - 1.4, and part 5 gets inSpeedX and inSpeedY - 3. Only part
        // 1 plays the release sound.
        StartClusterPart(inSpeedX + (-1f + inNr * 0.2f) * dir, inSpeedY - (1f + inNr * 0.4f), 10 + inNr * 5, inNr);
    }

    private void StartClusterPart(float inSpeedX, float inSpeedY, int inTime, int inNr)
    {
        // The part is spawned at this throwable's current position and owned by the same player.
        game.flyingObjects.StartThrowable(player, "clusterpart").SetupClusterPart(x, y, inSpeedX, inSpeedY, 0, inNr);
    }
}
