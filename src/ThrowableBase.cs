/*
 * Simulates a single thrown weapon per instance, such as an axe, boomerang, knife, shuriken,
 * grenade, cluster bomb, molotov, C4 or sentry gun. The version string, set before SetupGfx, picks
 * the sprite frames, the animation speed and which movement routine DoRun uses. The caller invokes
 * FrameEvent once per frame. It increments time and dispatches on status; each run routine moves x
 * and y, spins the sprite, asks game for hits and walls, and finishes by calling Clear and
 * dropping isOK, which FrameEvent hands back. The empty virtual hooks (DoStart, DoRemote,
 * ActivateRemote, StartCluster, DoCheckForTargetCollision) are meant to be overridden, and
 * bullet-style hit tests read GetBulletHurtArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




/// <summary>
/// Several fields mean different things per version: gravity is a per-frame speed gain for the
/// tomahawk but the base y of the boomerang's eased path, and speedY is a velocity everywhere
/// except the boomerang, where it scales that path's drop.
/// </summary>
public class ThrowableBase
{
    protected Main main;
    protected Gfx gfx;
    protected Game game;
    protected SpriteObject spriteObject;
    protected Sprite[] gfxArray;
    /// <summary>
    /// Facing, 1 or -1; wall probes look at x + size * dir, and SetDir mirrors the sprite with it.
    /// </summary>
    protected int dir;
    public float x;
    public float y;
    /// <summary>
    /// Tomahawk track y without the arc; while following a target, y = fromY + the easeHeight
    /// offset.
    /// </summary>
    public float fromY;
    protected float speedX;
    protected float speedY;
    /// <summary>
    /// Highest point (smallest y, since y grows downward) since the last landing; ground counts
    /// only once y has passed below it again, so a rising grenade can pass up through platforms.
    /// </summary>
    protected float topY;
    /// <summary>
    /// Compared with y for player grenades: when startY is greater (lower on screen), the grenade
    /// was thrown upward and may fall through a platform.
    /// </summary>
    protected float startY;
    /// <summary>
    /// Frames left until AnimateRotation shows the next frame; refilled from frameSpeed.
    /// </summary>
    protected int frameTime;
    /// <summary>
    /// Frames counted by FrameEvent; reset to 0 by HitThrowable and jumped ahead by the bounce and
    /// tomahawk logic to shorten fuses or throws.
    /// </summary>
    public int time;
    protected int nr;
    public string status;
    /// <summary>
    /// Cleared when the throw ends; FrameEvent returns it so the owner knows to stop updating.
    /// </summary>
    protected bool isOK = true;
    /// <summary>
    /// Index into gfxArray kept in 1..frameMax; index 0 is the resting frame HitThrowable shows, so
    /// gfxArray needs at least frameMax + 1 entries.
    /// </summary>
    protected int frameNr = 1;
    protected int frameSpeed = 4;
    protected int frameMax = 6;
    /// <summary>
    /// Horizontal offset in pixels from x to the point probed for walls.
    /// </summary>
    protected int size = 3;
    /// <summary>
    /// Multiplier on both speeds at every bounce.
    /// </summary>
    protected float bounceVal = 1f;
    /// <summary>
    /// First entry of the array GetBulletHurtArray returns.
    /// </summary>
    protected int weaponPower = 10;
    /// <summary>
    /// Rectangle of a movable object near the bouncer, or game.nullRect when there is none; used as
    /// an extra landing surface.
    /// </summary>
    protected Rect moveRect;
    protected bool doMoveRect;
    /// <summary>
    /// 120 frames: the grenade fuse, the lifetime of the knife, shuriken and tomahawk, a debris
    /// argument, and a probe distance in the boomerang.
    /// </summary>
    private const int detonationTime = 120;
    public string version;
    public int alternative;
    public Hurt.Source owner;
    public string runStatus;
    /// <summary>
    /// Time.time of the last shuriken hit effect, so effects repeat at most every 0.2 seconds of
    /// real time.
    /// </summary>
    private float lastHit;
    /// <summary>
    /// Largest downward step per frame seen while the tomahawk follows a target.
    /// </summary>
    protected float fallY;
    protected float gravity;
    protected GeneralObject target;
    protected Easing easeX;
    protected Easing easeY;
    protected Easing easeHeight;
    protected float targetX;
    protected float targetY;
    protected float targetSpeedY;
    protected float targetStartY;
    /// <summary>
    /// Frames the tomahawk takes to reach its catch point, found by the search at time 1.
    /// </summary>
    protected int throwLength;
    /// <summary>
    /// Subtracted from the target's y so the axe aims above the target's base position.
    /// </summary>
    protected int targetHeight;
    /// <summary>
    /// Looping sound whose pan, and for the boomerang also volume and pitch, follow x; handed back
    /// with ReturnEnemyLoop in Clear.
    /// </summary>
    protected AudioSource loop;
    /// <summary>
    /// Horizontal eased speed captured at time 2; the tomahawk's slowdown checks compare against
    /// it.
    /// </summary>
    protected float tomahawkStartSpeedX;

    /// <summary>
    /// Set on the first water entry in DoRunBounce; silences bounce sounds, douses a molotov, and
    /// makes ExplodeGrenade add a splash and lift the blast.
    /// </summary>
    private bool inWater;
    private SpriteObject trail;
    private int trailNr;
    private Sprite[] trailGfx;

    // Boomerang stuff
    public List<GeneralObject> targetsHit;

    /// <summary>
    /// Tomahawk speeds from time 2, restored when the axe stops following its target.
    /// </summary>
    protected float startSpeedX, startSpeedY;

    /// <summary>
    /// Set on the first floor landing; a player grenade can drop through a platform only before
    /// this.
    /// </summary>
    protected bool grenadeBounced;

    /// <summary>
    /// The sprite object is made once here and kept between throws; SetupGfx and Clear reuse it,
    /// and only Kill destroys it.
    /// </summary>
    public ThrowableBase(Main inMain)
    {
        this.main = inMain;
        this.gfx = this.main.gfx;
        this.game = this.main.game;

        this.spriteObject = new SpriteObject(this.main, "Throwable");
    }

    /// <summary>
    /// Call after version is set. Speeds are reset to 4 and 6 first, so sentrygun, c4 and molotov
    /// keep those defaults. A trail or targetsHit list left from a previous throw is released
    /// before new ones may be created.
    /// </summary>
    protected void SetupGfx()
    {
        this.frameSpeed = 4;
        this.frameMax = 6;

        if (this.trail != null)
        {
            this.trail.Kill();
            this.trail = null;
        }

        if (this.targetsHit != null)
        {
            this.targetsHit.Clear();
            this.targetsHit = null;
        }

        if (this.version == "boomerang")
        {
            // Listed frames become gfxArray in order, so index 0 is the first number; the
            // boomerang cycles indices 1..8 every frame.
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/boomerang", new int[] { 9, 10, 11, 12, 13, 14, 15, 16, 17 });
            this.frameSpeed = 1;
            this.frameMax = 8;
            this.targetsHit = new List<GeneralObject>();
        }
        else if (this.version == "knife")
        {
            // DoRunKnife never spins the knife; at time 1 it picks one of indices 1..3 at random
            // and keeps it.
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/knife", new int[] { 9, 11, 10, 12 });
            this.frameSpeed = 2;
            this.frameMax = 3;
        }
        else if (this.version == "tomahawk")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/tomahawk", new int[] { 9, 10, 11, 12, 13, 14, 15, 16, 17 });
            this.frameSpeed = 2;
            this.frameMax = 8;
        }
        else if (this.version == "grenade")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/Grenade", new int[] { 9, 10, 11, 12, 13, 14, 15 });
            this.frameSpeed = 4;
            this.frameMax = 6;
        }
        else if (this.version == "cluster")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/Cluster", new int[] { 9, 10, 11, 12, 13, 14, 15 });
            this.frameSpeed = 4;
            this.frameMax = 6;
        }
        else if (this.version == "shuriken")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/shuriken", new int[] { 9, 10, 11, 12, 13 });
            this.frameSpeed = 4;
            this.frameMax = 3;
            // Four trail frames; DoRunShuriken steps through them in step with the shuriken's own
            // frame changes.
            this.trailGfx = this.gfx.GetLevelGfxFrames("Pickups/shuriken", new int[] { 14, 15, 16, 17 });
            // Parented to the shuriken's transform at offset -4 so it moves with it; DoRunShuriken
            // shows it from time 6.
            this.trail = new SpriteObject(this.main, "shurikentrail", this.trailGfx[0], -4, 0, this.spriteObject.GetTransform(), "Enemies1", -1, 1f, 1f, false);
            this.targetsHit = new List<GeneralObject>();
        }
        else if (this.version == "sentrygun")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/sentrygun", new int[] { 9, 10, 11, 12, 13, 14, 15 });
        }
        else if (this.version == "c4")
        {
            // Index 7 is the frame shown once the C4 has settled and goes remote.
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/c4", new int[] { 10, 11, 12, 13, 14, 15, 16, 17 });
        }
        else if (this.version == "molotov")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/molotov", new int[] { 9, 10, 11, 12, 13, 14, 15, 16, 17 });
        }
        else if (this.version == "clusterpart")
        {
            this.gfxArray = this.gfx.GetLevelGfxFrames("Pickups/Cluster", new int[] { 16, 17, 18, 19, 20, 21, 22, 23 });
            this.frameSpeed = 3;
            this.frameMax = 7;
        }
    }

    /// <summary>
    /// time is incremented before the dispatch, so the first frame of a routine sees time == 1,
    /// which the routines use for one-time setup. After isOK drops, time no longer advances. A
    /// status other than the three listed only counts time.
    /// </summary>
    public bool FrameEvent()
    {
        if (!this.isOK)
        {
            return this.isOK;
        }

        this.time++;
        if (this.status == "run")
        {
            this.DoRun();
        }
        else if (this.status == "start")
        {
            this.DoStart();
        }
        else if (this.status == "remote")
        {
            this.DoRemote();
        }

        return this.isOK;
    }

    protected virtual void DoStart()
    {
    }

    /// <summary>
    /// Called on landing before speedY is reversed, so it uses the impact speed: below 0.3 it is
    /// silent, from 0.3 up to 1 the volume equals the speed (0.6 plays at 0.6), and at 1 or more it
    /// plays at full volume. Pan is the offset from the player's centre x.
    /// </summary>
    private void PlayBounceSound()
    {
        if (this.inWater)
        {
            return;
        }

        float speed = Mathf.Abs(this.speedY);
        if (speed > 0.3f)
        {
            float vol = 1f;
            if (speed < 1f)
            {
                vol = speed;
            }

            this.main.snd.PlayGameSound("Grenade_Bounce", this.x - this.game.GetPlayerCenterX(), vol);
        }
    }

    /// <summary>
    /// A version not listed here does not move at all.
    /// </summary>
    private void DoRun()
    {
        switch (this.version)
        {
            case "tomahawk":
                this.DoRunTomahawk();
                break;
            case "boomerang":
                this.DoRunBoomerang();
                break;
            case "knife":
                this.DoRunKnife();
                break;
            case "grenade":
            case "sentrygun":
            case "c4":
            case "cluster":
            case "molotov":
                this.DoRunBounce(false, false);
                break;
            case "clusterpart":
                // Cluster parts ignore movable objects, and those with an even nr collide only
                // with walls and fall through ground; for example, part 4 is walls-only and part 3
                // is not.
                this.DoRunBounce(true, (this.nr % 2 == 0));
                break;
            case "shuriken":
                this.DoRunShuriken();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only the four fused bouncers can be knocked away. They take the new direction and speeds,
    /// return to frame 0 with normal colour, and restart their fuse from time 0. A non-hostile
    /// hitter becomes the new owner, except on C4. With inHit false, it only reports that the
    /// object is hittable and changes nothing.
    /// </summary>
    public bool HitThrowable(int inDir, float inSpeedX, float inSpeedY, Hurt.Source inOwner = Hurt.Source.hostile, bool inHit = true)
    {
        if (this.version == "grenade" || this.version == "molotov" || this.version == "c4" || this.version == "cluster")
        {
            if (inHit == false)
            {
                return true;
            }

            this.dir = inDir;
            this.spriteObject.SetDir(this.dir);
            this.speedX = inSpeedX;
            this.speedY = inSpeedY;
            this.spriteObject.SetSprite(this.gfxArray[0]);
            this.gfx.SetNormalColor(this.spriteObject.renderer);
            this.time = 0;
            if (this.version != "c4")
            {
                if (inOwner != Hurt.Source.hostile)
                {
                    this.owner = inOwner;
                }
            }
            this.game.AddHitFlash(this.x, this.y);
            return true;
        }
        else
        {
            return false;   // Boomerang goes through enemy and keeps going
        }
    }

    private void DoRunTomahawk()
    {
        // The previous position is kept to measure this frame's steps and to roll back when
        // following stops.
        float lx = this.x;
        float ly = this.y;

        if (this.time == 1)
        {
            this.spriteObject.SetDir(this.dir);
        }

        // Check for target
        bool followTarget = false;
        if (this.target != null)
        {
            // Calculate enemy speed and tomahawk speed to get travel length in frames

            // Get target speed
            float targSpeed = this.target.x - this.targetX;
            // Get new target position
            this.targetX = this.target.x;
            // Check for height if the target moving vertically.
            this.targetY = this.target.y - this.target.yOffset - this.targetHeight;
            // Since y grows downward, this keeps the aim at most 20 px below where the target
            // started.
            if (this.targetY > this.targetStartY + 20)
            {
                this.targetY = this.targetStartY + 20;
            }

            if (this.time == 1)
            {
                bool foundDirCatch = false;
                // Finds the first frame i at which an axe moving 5 px per frame passes the
                // target's predicted x. Example: dir 1, x 0, target at 100 moving 1 px per frame
                // gives 100 + i < 5i, so i = 26 becomes throwLength. If nothing is found within 90
                // frames, the axe flies unguided.
                for (int i = 0; i < 90; i++)
                {
                    if ((this.dir == 1 && this.targetX + (targSpeed * i) < this.x + (5 * i) * this.dir) ||
                        (this.dir == -1 && this.targetX + (targSpeed * i) > this.x + (5 * i) * this.dir))
                    {
                        this.throwLength = i;
                        foundDirCatch = true;
                        break;
                    }
                }

                if (foundDirCatch)
                {
                    // Arc height grows with the square of the throw length and is capped at 25: a
                    // length of 26 gives (26/7)^2 ≈ 13.8, which becomes 13, and 35 or more gives
                    // 25.
                    int height = (int)Mathf.Clamp(this.throwLength / 7f * (this.throwLength / 7f), 0, 25f);
                    // Start throw
                    this.easeX.Start(this.x, (int)(this.targetX + (targSpeed * this.throwLength)), this.throwLength, true);
                    this.easeY.Start(this.y, (int)this.targetY, this.throwLength, true);
                    // Height eases to a negative offset, which is upward, over the first half of
                    // the throw.
                    this.easeHeight.Start(0f, -height, this.throwLength / 2, false, false, true);
                    this.fromY = this.y;
                }
                else
                {
                    this.target = null;
                }
            }
            else if (this.time < this.throwLength && this.target.health > 0)
            {
                // Every frame, the easing restarts from the current position with the remaining
                // frame count and a re-predicted end point, which keeps the axe on a target that
                // changes speed.
                this.easeX.Start(this.x, (int)(this.targetX + (targSpeed * (this.throwLength - (this.time - 1)))), this.throwLength - (this.time - 1), true);
                this.easeY.Start(this.fromY, (int)this.targetY, this.throwLength - (this.time - 1), true);
                // At the halfway frame, the arc switches from rising to falling back to 0 over the
                // second half plus one frame.
                if (this.time - 1 == this.throwLength / 2)
                {
                    // Start height down
                    this.easeHeight.Start(this.easeHeight.endVal, 0f, (this.throwLength / 2) + 1, false, true, false);
                }

                float thisX = this.easeX.FrameEvent();
                float thisY = this.easeY.FrameEvent();

                // Easing value minus current position gives this frame's step.
                float newSpeedX = thisX - this.x;
                float newSpeedY = thisY - this.fromY;

                // The time 1 branch does no easing, so time 2 is the first frame with a measured
                // eased speed.
                if (this.time == 2)
                {
                    this.startSpeedX = newSpeedX;
                    this.startSpeedY = newSpeedY;

                    this.tomahawkStartSpeedX = newSpeedX;
                }

                // Final check that target isn't too far away from the easing.
                // Go to the next throw stage to let speed settle before hitting.
                if (Mathf.Abs(newSpeedX) > 1.5f && Mathf.Abs(newSpeedX) < 8)
                {
                    // Following continues through the first half, and after that only while the
                    // axe moves more sideways than vertically.
                    if (this.time - 1 <= this.throwLength / 2 || Mathf.Abs(newSpeedX) >= Mathf.Abs(newSpeedY))
                    {
                        // The easing now defines real speed, this makes the axe stick better to moving targets.
                        this.speedX = newSpeedX;

                        if (this.time < this.throwLength - 1)
                        {
                            this.speedY = newSpeedY;
                        }

                        this.x += this.speedX;
                        // The straight track moves; the arc offset is then added to give the drawn
                        // y.
                        this.fromY += this.speedY;

                        float add = this.easeHeight.FrameEvent();
                        this.y = this.fromY + add;
                        // Total vertical step including the arc, handed to speedY if the axe drops
                        // out of following.
                        this.targetSpeedY = this.y - ly;

                        // When the eased step has slowed below 70, 40 or 20 percent of the
                        // starting speed, time jumps 1, 2 or 3 extra frames (never past
                        // throwLength - 2), shrinking the remaining frames so the next easing
                        // moves faster. Example: starting speed 5 and step 1.8 is under 3.5 and 2
                        // but not 1, so 2 frames are skipped.
                        if (Mathf.Abs(newSpeedX) < Mathf.Abs(this.tomahawkStartSpeedX) * 0.7f && this.time < this.throwLength - 2)
                        {
                            this.time++;
                            if (Mathf.Abs(newSpeedX) < Mathf.Abs(this.tomahawkStartSpeedX) * 0.4f && this.time < this.throwLength - 2)
                            {
                                this.time++;
                                if (Mathf.Abs(newSpeedX) < Mathf.Abs(this.tomahawkStartSpeedX) * 0.2f && this.time < this.throwLength - 2)
                                {
                                    this.time++;
                                }
                            }
                        }

                        followTarget = true;
                    }
                }

                // On dropping out, the axe goes back to its starting horizontal speed and keeps
                // its last vertical step; late in the throw it also loses 40 percent of its
                // horizontal speed, for example at time 15 of a 20-frame throw, since 15 > 14.
                if (!followTarget)
                {
                    this.target = null;
                    this.speedX = this.startSpeedX;
                    if (this.targetSpeedY != 0f)
                    {
                        this.speedY = this.targetSpeedY;
                        this.targetSpeedY = 0f;
                    }

                    if (this.time > this.throwLength * 0.7f)
                    {
                        this.speedX = this.speedX * 0.6f;
                    }
                }
            }
            else
            {
                // The throw length is used up or the target is dead, so the axe hands over its
                // vertical step and flies unguided.
                if (this.targetSpeedY != 0f)
                {
                    this.speedY = this.targetSpeedY;
                    this.targetSpeedY = 0f;
                }

                this.target = null;
            }
        }

        if (this.target != null)
        {
            // Once the axe has been moving down and now steps up, it stops following and returns
            // to last frame's position, so the unguided step below starts from there instead of
            // climbing.
            float checkDist = this.y - ly;
            if (checkDist > this.fallY)
            {
                this.fallY = checkDist;
            }
            else if (this.fallY > 0f && checkDist < 0f)
            {
                this.target = null;
                this.x = lx;
                this.y = ly;
            }
        }

        // Unguided flight: gravity is added to speedY before moving.
        if (this.target == null)
        {
            this.speedY += this.gravity;
            this.x += this.speedX;
            this.y += this.speedY;
        }

        this.spriteObject.SetPos(this.x, this.y);

        // Spin is forced forward whatever the sign of speedX, because SetDir already mirrors the
        // sprite.
        this.AnimateRotation(true);

        if (this.loop != null)
        {
            float xDif = this.x - this.game.GetPlayerCenterX();
            // Pan is the offset divided by 150, clamped to ±0.6; 75 px right of the player gives
            // 0.5.
            this.loop.panStereo = this.game.LimitVal(xDif / 150, -0.6f, 0.6f);
        }

        if (this.game.DoBeHurt(new Hurt.Throwable(this)))
        {
            this.game.effects.AddEffect("axehit", 3, this.x, this.y, this.speedX * 0.25f, this.speedY * 0.25f, this.dir);
            this.main.snd.PlayLevelGameSound("AxeHit", this.x - this.game.GetPlayerCenterX(), 1f);

            this.Clear();
            this.isOK = false;
            this.game.BounceCam(1f, 3f);
        }
        else
        {
            if (this.time > 3) // Bugfix for start on wall
            {
                if (this.game.IsLocHitWall(this.x + (this.size * this.dir), this.y))
                {
                    bool endOK = false;
                    int frame = 18;
                    // Embeds with frame 19 when the spot 8 px above the probe is open and the spot
                    // behind the blade, at size - 16 = -13 px, is wall.
                    if (!this.game.IsLocWall((int)this.x + (this.size * this.dir), (int)this.y - 8, true, false) &&
                        this.game.IsLocWall((int)this.x + ((this.size - 16) * this.dir), (int)this.y, true, false))
                    {
                        endOK = true;
                        frame = 19;
                    }

                    // It also embeds, keeping frame 18 unless already 19, when the spot behind the
                    // blade is not a hittable wall; otherwise it breaks with an effect.
                    if (!this.game.IsLocHitWall((int)this.x + ((this.size - 16) * this.dir), (int)this.y))
                    {
                        endOK = true;
                    }

                    if (endOK)
                    {
                        if (this.speedX < 0)
                        {
                            // Moving left, x snaps up to the next 16 px boundary from the probe
                            // point: x 35, size 3 gives (35 - 3) / 16 = 2, so x becomes 32. Moving
                            // right, x is shifted by a random offset.
                            this.x = Mathf.CeilToInt((this.x + (this.size * this.dir)) / 16f) * 16;
                        }
                        else
                        {
                            this.x = this.x + (this.game.GetRandomNumber() * 8) - 4;
                        }

                        // The stuck axe is left behind as a static bullet-hole sprite while this
                        // object ends.
                        this.game.flyingObjects.AddObjectAsBulletHole(this.gfx.GetLevelGfxFrame("Pickups/tomahawk", frame), this.x, this.y, this.dir);

                        this.main.snd.PlayLevelGameSound("AxeHit", this.x - this.game.GetPlayerCenterX(), 1f);
                        this.game.BounceCam(1f, 3f);
                        for (int i = 0; i < 3; i++)
                        {
                            this.game.flyingObjects.StartDebris(12, this.x - 4 * this.dir, this.y, UnityEngine.Random.Range(1f, 2f) * -this.dir, UnityEngine.Random.Range(-1f, 1f), 10, i, ThrowableBase.detonationTime);
                            this.game.flyingObjects.StartDebris(6, this.x - 4 * this.dir, this.y, UnityEngine.Random.Range(1f, 2f) * -this.dir, UnityEngine.Random.Range(-1f, 1f), 10, i, ThrowableBase.detonationTime);
                            this.game.flyingObjects.StartDebris(6, this.x - 4 * this.dir, this.y, UnityEngine.Random.Range(1f, 2f) * -this.dir, UnityEngine.Random.Range(-1f, 1f), 10, i, ThrowableBase.detonationTime);
                        }

                        this.Clear();
                        this.isOK = false;
                        return;
                    }
                    else
                    {
                        this.game.effects.AddEffect("axehit", 3, this.x, this.y, this.speedX * 0.25f, this.speedY * 0.25f, this.dir);
                        this.main.snd.PlayLevelGameSound("AxeHit", this.x - this.game.GetPlayerCenterX(), 1f);

                        this.Clear();
                        this.isOK = false;
                        return;
                    }
                }
            }

            if (this.time > ThrowableBase.detonationTime)
            {
                this.Clear();
                this.game.effects.AddEffect("axehit", 3, this.x, this.y, this.speedX * 0.25f, this.speedY * 0.25f, this.dir);
                this.isOK = false;
            }
        }
    }

    /// <summary>
    /// x moves at constant speed for 20 frames, then speedX drifts 0.15 per frame against dir,
    /// clamped to ±6, so the boomerang turns back: from 5 it reaches 0 about 34 frames later and
    /// then speeds up to 6 the other way. y is set from easing, not from speedY.
    /// </summary>
    private void DoRunBoomerang()
    {
        this.AnimateRotation(true);

        this.x += this.speedX;

        if (this.time > 20) // Fly forward for a time
        {
            this.speedX = this.game.LimitVal(this.speedX - (0.15f * this.dir), -6, 6);
        }

        if (this.time == 15)
        {
            // Probes 120 px ahead along dir; a wall there sets speedY to 0.3, which makes the drop
            // 9.6 px on each leg.
            if (this.game.IsLocWall(this.x + (ThrowableBase.detonationTime * this.dir), this.y + (32 * this.speedY)))
            {
                this.speedY = 0.3f;
            }
        }

        if (this.time > 15)
        {
            if (this.time <= 65)
            {
                // y eases from gravity (the base y) down by 32 * speedY over frames 16–65, then by
                // the same amount again over frames 66–115, and stays there afterward. Example:
                // base 200 and speedY 0.5 give 200, then 216, then 232.
                this.y = this.game.EaseIn(this.time - 15, this.gravity, this.gravity + (32 * this.speedY), 50);
            }
            else if (this.time <= 115)
            {
                this.y = this.game.EaseOut(this.time - 65, this.gravity + (32 * this.speedY), this.gravity + (64 * this.speedY), 50);
            }

            if (this.time == 65)
            {
                // The return leg starts with an empty targetsHit list.
                this.targetsHit.Clear();
            }
        }

        this.spriteObject.SetPos(this.x, this.y);

        if (this.loop != null)
        {
            float xDif = this.x - this.game.GetPlayerCenterX();
            this.loop.panStereo = this.game.LimitVal(xDif / 150, -0.6f, 0.6f);
            // Volume falls linearly with distance: 1 at 0 px, 0.5 at 100 px, and the 0.2 floor
            // from 160 px. Pitch drops by an eighth of the volume loss, so volume 0.5 gives pitch
            // 0.9375.
            this.loop.volume = Mathf.Clamp(1f - Mathf.Abs(xDif) / 200f, 0.2f, 1f);
            this.loop.pitch = 1f - ((1f - this.loop.volume) / 8);
        }

        // Check for returning to saw jaw
        if (this.time > 65)
        {
            Player player = this.game.GetClosestPlayer(this.x, this.y, true);

            // The catch window is 20 px sideways and 16 px vertically around the point 20 px above
            // the player's locY, and only applies on the return leg after time 65.
            if (player.character == Character.SawJaw && Mathf.Abs(this.x - player.locX) < 20f && Mathf.Abs(this.y - (player.locY - 20f)) < 16f && player.hideVal != 3 && player.InPlay())
            {
                player.PickupBoomerang();
                this.Clear();
                this.isOK = false;
                return;
            }
        }

        bool checkGround = false;
        if (this.game.DoBeHurt(new Hurt.Throwable(this)))
        {
            string type = this.game.GetMoveObjectType(this.x, this.y);
            // Hitting a crate or carcrate counts as hitting a wall and ends the flight below; any
            // other hit only plays a sound, and the boomerang flies on.
            if (type == "crate" || type == "carcrate")
            {
                checkGround = true;
            }
            else
            {
                this.main.snd.PlayLevelGameSound("BoomerangHit", this.x - this.game.GetPlayerCenterX(), 1f);
            }
        }

        if (this.time > 3 && (checkGround || this.game.IsLocWall(this.x + (this.size * this.dir), this.y))) // Bugfix for start on wall
        {
            this.main.snd.PlayLevelGameSound("BoomerangHit", this.x - this.game.GetPlayerCenterX(), 1f);
            this.game.effects.AddEffect("axehit", 3, this.x, this.y, this.speedX * 0.25f, this.speedY * 0.25f, this.dir);

            this.Clear();
            this.isOK = false;
            return;
        }

        // After 120 frames, it ends only once it is outside the game's screen range.
        if (this.time > ThrowableBase.detonationTime)
        {
            if (!this.game.IsObjectInScreenRange(this.x, this.y))
            {
                this.Clear();
                this.isOK = false;
            }
        }
    }

    /// <summary>
    /// Moves in a straight line with no gravity, ending on lifetime, on leaving the screen range,
    /// on a hit or at a wall.
    /// </summary>
    private void DoRunKnife()
    {
        this.x += this.speedX;
        this.y += this.speedY;

        this.spriteObject.SetPos(this.x, this.y);

        if (this.time == 1)
        {
            // Random.Range with int arguments excludes the maximum, so one of frames 1, 2 or 3 is
            // chosen; the hit sound likewise picks KnifeHit1 to KnifeHit3.
            this.spriteObject.SetSprite(this.gfxArray[UnityEngine.Random.Range(1, 4)]);
            this.spriteObject.SetDir(this.dir);
        }

        if (this.time > ThrowableBase.detonationTime || !this.game.IsObjectInScreenRange(this.x, this.y))
        {
            this.Clear();
            this.isOK = false;
        }
        else
        {
            if (this.game.DoBeHurt(new Hurt.Throwable(this)))
            {
                this.main.snd.PlayLevelGameSound("KnifeHit" + UnityEngine.Random.Range(1, 4), this.x - this.game.GetPlayerCenterX(), 1f);

                this.Clear();
                this.isOK = false;
            }

            if (this.game.IsLocHitWall((int)this.x + this.size * this.dir, (int)this.y))
            {
                if (this.speedX < 0)
                {
                    // Same snapping as the tomahawk: moving left lands on the next 16 px boundary
                    // from the probe point.
                    this.x = Mathf.CeilToInt((this.x + (this.size * this.dir)) / 16f) * 16;
                }
                else
                {
                    this.x = this.x + (this.game.GetRandomNumber() * 8) - 4;
                }

                // The stuck knife and debris are added only when the spot 8 px behind the snapped
                // x is open.
                if (!this.game.IsLocWall((int)this.x - (8 * this.dir), (int)this.y))
                {
                    this.game.flyingObjects.AddObjectAsBulletHole(this.gfx.GetLevelGfxFrame("Pickups/knife", 13), this.x, this.y, this.dir);
                    this.main.snd.PlayLevelGameSound("KnifeHit" + UnityEngine.Random.Range(1, 4), this.x - this.game.GetPlayerCenterX(), 1f);

                    for (int i = 0; i < 3; i++)
                    {
                        this.game.flyingObjects.StartDebris(6, this.x - 4 * this.dir, this.y, UnityEngine.Random.Range(1f, 2f) * -this.dir, UnityEngine.Random.Range(-1f, 1f), 10, i, ThrowableBase.detonationTime);
                    }
                }

                this.Clear();
                this.isOK = false;
            }
        }
    }

    private void DoRunShuriken()
    {
        if (this.time == 1)
        {
            this.main.snd.PlayLevelGameSound("Shuriken", this.x - this.game.GetPlayerCenterX());
        }

        // At time 6 the trail appears; for a leftward throw it is flipped and moved to +4,
        // mirroring its -4 offset.
        if (this.time == 6)
        {
            this.trail.SetActive(true);
            if (this.speedX < 0)
            {
                this.trail.SetDir(-1);
                this.trail.SetPosX(4f);
            }
        }

        this.x += this.speedX;
        this.y += this.speedY;

        this.spriteObject.SetPos(this.x, this.y);

        // AnimateRotation returns true only on frames where it changed the sprite, so the trail
        // advances in step, cycling frames 0..3.
        if (this.AnimateRotation())
        {
            this.trailNr++;
            if (this.trailNr >= 4)
            {
                this.trailNr = 0;
            }

            this.trail.SetSprite(this.trailGfx[this.trailNr]);
        }

        if (this.time > ThrowableBase.detonationTime)
        {
            this.Clear();
            this.isOK = false;
        }
        else
        {
            // Check for hits
            this.game.DoBeHurt(new Hurt.Throwable(this));

            if (this.game.IsLocHitWall((int)this.x + this.size * this.dir, (int)this.y))
            {
                if (this.speedX < 0)
                {
                    this.x = Mathf.CeilToInt((this.x + (this.size * this.dir)) / 16f) * 16;
                }
                else
                {
                    this.x = this.x + (this.game.GetRandomNumber() * 8) - 4;
                }

                // Frame 4 of gfxArray, one past the spin frames, is the embedded shuriken.
                this.game.flyingObjects.AddObjectAsBulletHole(this.gfxArray[4], this.x, this.y, this.dir);
                this.main.snd.PlayLevelGameSound("ShurikenWallhit", this.x - this.game.GetPlayerCenterX(), 1f);

                this.game.effects.AddEffect("bzz", 3, this.x, this.y, 0, 0, this.dir);

                for (int i = 0; i < 6; i++)
                {
                    this.game.flyingObjects.StartDebris(12, this.x - 4 * this.dir, this.y, UnityEngine.Random.Range(1f, 2f) * -this.dir, UnityEngine.Random.Range(-1f, 1f), 10, i, ThrowableBase.detonationTime);
                }

                this.Clear();
                this.isOK = false;
            }
        }
    }

    /// <summary>
    /// Gravity of 0.15 per frame is added before moving. Collision tests compare the new position
    /// with the previous one (lx, ly) so that an object already inside a wall is not pushed back
    /// into it.
    /// </summary>
    private void DoRunBounce(bool inSkipMovable = false, bool inWallsOnly = false)
    {
        float lx = this.x;
        float ly = this.y;

        this.speedY += 0.15f;
        this.y += this.speedY;
        this.x += this.speedX;

        // A movable object near the new position becomes a landing surface unless inSkipMovable is
        // set.
        this.moveRect = this.game.GetMoveObjectRect(this.x, this.y, 5);
        if (this.moveRect == this.game.nullRect)
        {
            this.doMoveRect = false;
        }
        else
        {
            this.doMoveRect = true;
        }

        if (inSkipMovable)
        {
            this.doMoveRect = false;
        }

        // This local dir, taken from the sign of speedX, shadows the dir field for the side-wall
        // probe.
        int dir = 1;
        if (this.speedX < 0)
        {
            dir = -1;
        }

        bool done = false;

        // A C4 that falls to or below the bottom row of the level goes remote at once.
        if (this.version == "c4" && this.y / this.game.tileSize >= this.game.maxY)
        {
            this.ActivateRemote();
            return;
        }

        // Left/right
        if (this.game.IsLocWall((int)this.x + (this.size * dir), (int)ly, true, false))
        {
            // Moving right, x returns to its previous value. Moving left, x snaps to the start of
            // its tile plus size: tileSize 16 and x 30 give 16 + 3 = 19. Either way speedX flips.
            if (!this.game.IsLocWall((int)lx, (int)ly, true, false)) // Get out of wall if already in!
            {
                if (this.speedX > 0)
                {
                    this.x = lx;
                    this.speedX = -this.speedX;
                    done = true;
                }
                else
                {
                    this.x = (int)(this.x / (float)this.game.tileSize) * this.game.tileSize + this.size;
                    this.speedX = -this.speedX;
                    done = true;
                }
            }
        }

        // Down
        if (this.speedY > 0)
        {
            // A side-wall bounce does not count as landing, so done is reset before the floor
            // check.
            done = false;

            // Ground counts only below topY and when not walls-only, while solid wall always
            // counts.
            if ((!inWallsOnly && this.y > this.topY && this.game.IsLocGround((int)this.x, (int)this.y)) || this.game.IsLocWall((int)this.x, (int)this.y, true, false))
            {
                // Top edge of the tile containing y.
                int floorY = (int)(this.y / this.game.tileSize) * this.game.tileSize;

                if (!this.game.IsLocWall((int)this.x, (int)this.y + 4, true, false))
                {
                    // A player's grenade that is above its thrower, was thrown upward and has not
                    // bounced yet falls through a thin platform (no wall 4 px below) when no enemy
                    // is in a 140×50 box reaching 110 px ahead and 30 px back, from 40 px above to
                    // 10 px below.
                    if (((this.owner == Hurt.Source.player1 && this.y < this.game.player.locY) || (this.owner == Hurt.Source.player2 && this.y < this.game.playerB.locY)) && this.startY > this.y && !this.grenadeBounced)
                    {
                        // If player grenade, check for enemies below the bounce point.

                        if (!this.game.IsAnyEnemyInRect(new Rect(this.x - (this.dir == -1 ? 110 : 30), this.y - 40, 140, 50)))
                        {
                            floorY = -1;
                            done = false;   // Skip floor check, so it keeps going.
                        }
                    }
                }

                // Lands only if the floor top is not above the previous y, so a grenade already
                // below that edge is not pulled up: ly 95, y 98.2 and tile 16 give floorY 96, so y
                // becomes 96.
                if (floorY >= ly)
                {
                    this.y = floorY;
                    done = true;
                    this.grenadeBounced = true;
                }
            }
            else
            {
                if (!this.inWater)
                {
                    if (this.game.IsLocWater(this.x, this.y))
                    {
                        this.inWater = true;
                        // fy starts at the next 16 px boundary below y; the loop then subtracts 0,
                        // 16 and 32 in turn (from y 40: 48, 32, 0), splashing at each of those
                        // heights that has water 8 px above.
                        int fy = (int)((this.y / 16f) + 1) * 16;
                        for (int i = 0; i < 3; i++)
                        {
                            fy -= i * 16;
                            if (this.game.IsLocWater(this.x, fy - 8))
                            {
                                this.game.effects.AddEffect("watersplash2", 4, this.x, fy + 3, 0f, 0f, 1, null, "Walls", -999, 0, null, 0, 1, 1f);
                                this.main.snd.PlayWaterSplashSmall(this.x - this.game.GetPlayerCenterX(), 1f);
                            }
                        }

                        // Entering water caps the sinking speed at 1 and keeps 30 percent of the
                        // horizontal speed.
                        if (this.speedY > 1f)
                        {
                            this.speedY = 1f;
                        }

                        this.speedX = this.speedX * 0.3f;
                    }
                }
            }

            if (this.doMoveRect && !done && this.version != "molotov")
            {
                // The grenade lands on top of the movable object only if its previous position was
                // not already inside the rectangle.
                if (!this.moveRect.Contains(new Vector2(this.x, ly)))   // Check if not jumped up out of the object
                {
                    this.y = this.moveRect.yMin;
                    done = true;
                    this.doMoveRect = false;
                }
            }

            if (done)
            {
                // A moving tile underneath carries the grenade by 0.8 of its movement, undone if
                // there is no ground below the new x or there is a wall 8 px above.
                int crateMove = this.game.GetTileMoving(this.x, this.y + 8);
                if (crateMove != 0)
                {
                    float tormx = this.x;
                    this.x = this.x + (crateMove * 0.8f);

                    // Check if landed on solid ground
                    if ((!inWallsOnly && !this.game.IsLocGround((int)this.x, (int)this.y + 8)) || this.game.IsLocWall(this.x, this.y - 8, true, false))
                    {
                        this.x = tormx;
                    }
                }

                if (this.version == "molotov")
                {
                    // A molotov ends at its first landing: in water it just vanishes, otherwise it
                    // bursts into fire.
                    if (this.inWater)
                    {
                        this.Clear();
                    }
                    else
                    {
                        this.ExplodeMolotov();
                    }

                    return;
                }

                this.topY = this.y;

                if (this.speedY > 2f)
                {
                    this.game.AddLandEffect((int)this.x, (int)this.y, this.dir, true);
                }

                if (this.version != "clusterpart")
                {
                    this.PlayBounceSound();
                }

                // Vertical speed reverses keeping 0.4 + 0.2 × GetRandomNumber() of itself, and
                // horizontal speed keeps 0.5 + 0.2 × GetRandomNumber(); both are scaled by
                // bounceVal. If GetRandomNumber returns 0.5, a speedY of 3 becomes -1.5.
                this.speedY = -this.speedY * (0.4f + (this.game.GetRandomNumber() * 0.2f)) * this.bounceVal;
                this.speedX = this.speedX * (0.5f + (this.game.GetRandomNumber() * 0.2f)) * this.bounceVal;

                this.frameSpeed = this.gfx.GetRotationSpeed();
                this.frameTime = this.frameSpeed;

                // A cluster's first landing moves its fuse to at least 100, leaving 20 frames
                // before it splits; a cluster part detonates on its first landing.
                if (this.version == "cluster" && this.time < 100)
                {
                    this.time = 100;
                }

                if (this.version == "clusterpart" && this.time < ThrowableBase.detonationTime)
                {
                    this.time = ThrowableBase.detonationTime;
                }
            }
        }
        else if (this.speedY < 0)
        {
            done = false;
            if (this.y < this.topY)
            {
                this.topY = this.y;
            }

            // Rising into a ceiling it was not in last frame, y returns to the previous value and
            // speedY is turned downward.
            if (this.game.IsLocWall((int)this.x, (int)this.y) && !this.game.IsLocWall((int)this.x, (int)ly))
            {
                this.y = ly;
                this.speedY = Mathf.Abs(this.speedY);
                done = true;
            }
        }

        this.spriteObject.SetPos(this.x, this.y);

        this.AnimateRotation(false);

        if (this.version == "grenade" || this.version == "cluster" || this.version == "clusterpart")
        {
            // Being shot inside a box 20 px wide, from size * 2 + 5 px above to 5 px below,
            // detonates the grenade immediately.
            if (this.game.CheckGotShot(1, this.x - 10, this.x + 10, this.y - ((this.size * 2) + 5), this.y + 5, true) != null)
            {
                this.time = ThrowableBase.detonationTime;
            }
            else
            {
                if ((this.owner == Hurt.Source.hostile ? this.time < 82 : this.time < 109) && this.DoCheckForTargetCollision())  // Target collision is done in child classes
                {
                    // Hostile grenades then have 38 frames left and player grenades 11.
                    this.time = (this.owner == Hurt.Source.hostile ? 82 : 109);
                }
            }

            if (this.version != "cluster" && this.version != "clusterpart")
            {
                // Only a plain grenade blinks: it beeps and turns red at 101, 109 and 116, and
                // returns to normal colour at 106, 112 and 120.
                switch (this.time)
                {
                    case 101:
                    case 109:
                    case 116:
                        this.main.snd.PlayGameSound("Grenade_Beep", this.x - this.game.GetPlayerCenterX(), 1f);
                        this.gfx.SetRedColor(this.spriteObject.renderer);
                        break;

                    case 106:
                    case 112:
                    case 120:
                        this.gfx.SetNormalColor(this.spriteObject.renderer);
                        break;

                    default:
                        break;
                }
            }

            if (this.time >= ThrowableBase.detonationTime && this.version != "cluster")
            {
                this.ExplodeGrenade();
                this.Clear();
                this.isOK = false;
            }
            else
            {
                if (this.time >= ThrowableBase.detonationTime)
                {
                    // From time 120, a cluster spawns a part every 3 frames, numbered (time - 120)
                    // / 3 + 1: time 120 gives 1, 123 gives 2, and 147 gives 10, after which it
                    // ends.
                    int newVal = this.time - ThrowableBase.detonationTime;

                    if (newVal % 3 == 0)
                    {
                        newVal = (newVal / 3) + 1;
                        this.StartCluster(newVal, this.speedX, this.speedY);
                        this.spriteObject.SetActive(false);

                        if (newVal >= 10)
                        {
                            this.Clear();
                            this.isOK = false;
                        }
                    }
                }
            }
        }
        else if (this.version == "sentrygun")
        {
            if (this.time >= 200 || Mathf.Abs(this.speedX) < 0.2f)
            {
                // Settled (at time 200 or with speed under 0.2), it becomes a SentryGun at the
                // integer position, handed the player found from the owner's numeric value.
                this.game.ActivateObject(new SentryGun(this.main, (int)this.x, (int)this.y, this.dir, this.game.GetPlayerFromNr((int)this.owner)));
                this.Clear();
                this.isOK = false;
            }
        }
        else if (this.version == "c4")
        {
            if (this.time >= 200 || Mathf.Abs(this.speedX) < 0.2f)
            {
                // C4 settles by the same rule, shows its armed frame and calls ActivateRemote; it
                // is not cleared here.
                this.spriteObject.SetSprite(this.gfxArray[7]);
                this.ActivateRemote();
            }
        }
    }

    private void ExplodeMolotov()
    {
        // The last argument is true only when a player owns the molotov; a 50-strength flame hurt
        // is also applied 15 px above the impact point.
        this.game.StartMolotovFire(this.x, this.y, this.owner, this.dir, 240, true, (this.owner == Hurt.Source.player1 || this.owner == Hurt.Source.player2));
        this.game.DoBeHurt(new Hurt.Flame(50, this.x, this.y - 15, Hurt.Target.everyone, this.owner));
        this.Clear();
        this.isOK = false;
    }

    /// <summary>
    /// To be used by child classes
    /// </summary>
    protected virtual bool DoCheckForTargetCollision()
    {
        return false;
    }

    /// <summary>
    /// When the countdown falls below 1, it refills from frameSpeed and steps frameNr forward (for
    /// speedX &gt; 0 or when forced) or backward (for speedX &lt; 0), wrapping within 1..frameMax;
    /// with speedX 0 and no force, the same frame is set again. It returns true only on frames
    /// where it sets a sprite.
    /// </summary>
    private bool AnimateRotation(bool inForceForward = false)
    {
        this.frameTime--;

        if (this.frameTime < 1)
        {
            this.frameTime = this.frameSpeed;

            if (this.speedX > 0 | inForceForward)  // Turn right
            {
                this.frameNr++;
                if (this.frameNr > this.frameMax)
                {
                    this.frameNr = 1;
                }
            }
            else if (this.speedX < 0)
            {
                this.frameNr--;
                if (this.frameNr < 1)
                {
                    this.frameNr = this.frameMax;
                }
            }

            this.spriteObject.SetSprite(this.gfxArray[this.frameNr]);
            return true;
        }

        return false;
    }

    protected void ExplodeGrenade()
    {
        if (this.inWater)
        {
            // Same stepping as the water entry splash, but only the first height with water gets a
            // splash; the blast is then lifted 16 px.
            int fy = (int)((this.y / 16f) + 1) * 16;
            for (int i = 0; i < 3; i++)
            {
                fy -= i * 16;
                if (this.game.IsLocWater(this.x, fy - 8))
                {
                    this.game.effects.AddEffect("watersplash1", 4, this.x, fy + 3, 0f, 0f, 1, null, "Walls", -999, 0, null, 0, 1, 1f);
                    break;
                }
            }

            this.y -= 16;
        }

        if (this.version == "clusterpart")
        {
            // Only part 1 plays the cluster sound, so ten parts do not stack it.
            if (this.nr == 1)
            {
                this.main.snd.PlayLevelGameSound("ClusterExplosion", this.x - this.game.GetPlayerCenterX(), 1f);
            }

            // Each part explodes at a random offset within 40 px wide and 30 px tall above its
            // position, so the blasts spread out.
            this.game.StartBigExplosion(new Hurt.Bomb(this.x - 20 + (this.game.GetRandomNumber() * 40), this.y - 30 + (this.game.GetRandomNumber() * 30), 100, this.owner, Hurt.Target.everyone, (this.owner == Hurt.Source.hostile ? -1 : 60), false, false), 2, 0, 0);
        }
        else if (this.version != "cluster")
        {
            this.game.StartBigExplosion(new Hurt.Bomb(this.x, this.y - 10, 100, this.owner, Hurt.Target.everyone, (this.owner == Hurt.Source.hostile ? -1 : 60), false, false), 1, 0, 0, "Effects", true);
        }
    }

    /// <summary>
    /// Receives the part number, 1 to 10, and the cluster's current speeds.
    /// </summary>
    protected virtual void StartCluster(int inVal, float inSpeedX, float inSpeedY)
    {
    }

    /// <summary>
    /// Returns null unless the object lies inside the queried box. The side it moves away from is
    /// widened by this frame's speedX, so a fast throwable is not skipped: with speedX 6 and a box
    /// from 100 to 110, x 114 still counts. A hit returns an 11-entry array of power, direction,
    /// position, time, the version code, owner and knockback.
    /// </summary>
    public int[] GetBulletHurtArray(int inVer, float inX1, float inX2, float inY1, float inY2, bool inKill, int inMinDist = 0)
    {
        if (this.y < inY1)
        {
            return null;
        }

        if (this.y > inY2)
        {
            return null;
        }

        if (this.speedX >= 0)
        {
            if (this.x < inX1)
            {
                return null;
            }

            if (this.x > inX2 + speedX)
            {
                return null;
            }
        }
        else
        {
            if (this.x < inX1 + speedX)
            {
                return null;
            }

            if (this.x > inX2)
            {
                return null;
            }
        }

        int killFrame = 5000;
        if (this.version == "tomahawk")
        {
            killFrame = 5001;
        }
        else if (this.version == "boomerang")
        {
            killFrame = 5002;
        }
        else if (this.version == "knife")
        {
            killFrame = 5003;
        }
        else if (this.version == "shuriken")
        {
            // The shuriken hit effects are throttled by real time, not by frames, so every query
            // still counts as a hit but effects play at most every 0.2 seconds.
            float hitFrame = Time.time;
            if (hitFrame - this.lastHit > 0.2f)
            {
                this.lastHit = hitFrame;
                this.main.snd.PlayLevelGameSound("ShurikenHit", this.x - this.game.GetPlayerCenterX(), 1f);
                this.game.effects.AddEffect("smoke2", 4, this.x - 8, this.y - 8);

                for (int i = 0; i < 6; i++)
                {
                    this.game.flyingObjects.StartDebris(12, this.x - 4 * this.dir, this.y, UnityEngine.Random.Range(1f, 2f) * -this.dir, UnityEngine.Random.Range(-1f, 1f), 10, i, ThrowableBase.detonationTime);
                }

                this.game.effects.AddRichochet((int)this.x, (int)this.y, this.dir);
            }
        }

        return new int[]
        {
                this.weaponPower, (this.version == "boomerang" && this.time > 65) ? -this.dir : this.dir,
                (int)this.x, (int)this.y, -1,
                this.time, killFrame, killFrame, (int)this.owner,
                this.main.gameValues.GetPlayerWeaponKnockBack(this.version, this.time), 0
        };
    }

    protected virtual void ActivateRemote()
    {
    }

    protected virtual void DoRemote()
    {
    }

    /// <summary>
    /// Ends a throw but keeps the sprite object so the instance can be set up again with SetupGfx.
    /// The easings are released only when a target is still set. The bool test on loop is Unity's
    /// object check. The water and bounce flags are reset for the next throw.
    /// </summary>
    public void Clear()
    {
        if (this.spriteObject != null)
        {
            this.gfx.SetNormalColor(this.spriteObject.renderer);
            this.spriteObject.Clear();
        }

        if (this.trail != null)
        {
            this.trail.Kill();
            this.trail = null;
        }

        if (this.targetsHit != null)
        {
            this.targetsHit.Clear();
            this.targetsHit = null;
        }

        if (this.target != null)
        {
            this.target = null;
            this.easeX = null;
            this.easeY = null;
            this.easeHeight = null;
        }

        if (this.loop)
        {
            this.main.snd.ReturnEnemyLoop(this.loop);
            this.loop = null;
        }

        this.gfxArray = null;

        this.isOK = false;
        this.inWater = false;
        this.grenadeBounced = false;
    }

    /// <summary>
    /// Final teardown: unlike Clear, the sprite object itself is killed and dropped, so this
    /// instance cannot be drawn again.
    /// </summary>
    public void Kill()
    {
        if (this.spriteObject != null)
        {
            this.spriteObject.Kill();
            this.spriteObject = null;
        }

        if (this.trail != null)
        {
            this.trail.Kill();
            this.trail = null;
        }

        if (this.targetsHit != null)
        {
            this.targetsHit.Clear();
            this.targetsHit = null;
        }

        this.gfxArray = null;
        this.isOK = false;
    }
}
