/*
 * Runs one enemy missile strike in phases that DoPlay advances once per frame. First the missile
 * climbs in the fixed background layer, leaving a growing trail. At frame 160 it moves to the
 * level layer, picks a landing height from ground rows under targetX and the nearest player, and
 * falls from the top of the camera while a TargetMarker shows the spot. Once it passes that height
 * it explodes, and it goes inactive 20 frames later. Start resets all state so one instance can be
 * reused, and Kill releases its sprites and marker.
 */
using System.Collections.Generic;
using UnityEngine;

class Missile {
    private Main main;
    private Game game;
    private Gfx gfx;
    private TargetMarker marker;
    public bool active;
    public bool background = true;
    public bool exploding;
    private float x;
    private float targetX;
    private float targetY;
    private float y;
    private int time;
    private const int trailLength = 100;
    private int trailTime;
    private int trailStage;
    private SpriteObject missile;
    private SpriteObject missileFire;
    private SpriteObject trail;
    private SpriteObject trailFire;
    private Sprite[] frames;
    private Player player;
    /// <summary>
    /// Candidate landing heights, filled at the switch to the level layer: 400 first, then any
    /// ground rows from 256 up to 192.
    /// </summary>
    private List<int> targetsY = new List<int>();

    /// <summary>
    /// The trail sprites are parented to the fixed background sprite. The missile and missileFire
    /// are reparented in Start and again at frame 160.
    /// </summary>
    public Missile(Main inMain) {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        frames = gfx.GetLevelGfx("Effects/Missile");
        marker = new TargetMarker(main);
        
        missile = new SpriteObject(main, "EnemyMissile");
        missile.Start(x, y, 0, 0, inSorting:"Background", inLiveTime:480);
        
        missileFire = new SpriteObject(main, "MissileFire");
        missileFire.Start(x, y, 0, 0, inSorting:"Layer", inLiveTime:480);
        
        trail = new SpriteObject(main, "MissileTrail", frames[4], 0, 0, main.gfx.bgFixedSprite.transform);
        trail.Start(x, y, 0, 0, inSorting:"Background", inLiveTime:480);
        trail.SetSortingOrder(-51);
        
        trailFire = new SpriteObject(main, "MissileFire", null, 0, 0, main.gfx.bgFixedSprite.transform);
        trailFire.Start(x, y, 0, 0, inSorting:"Background", inLiveTime:480);
        trailFire.SetSortingOrder(-51);
        
        main.snd.AddLevelClip("EnemyMissileStart", "Audio/Enemies/Enemies/MissileStart");
        main.snd.AddLevelClip("EnemyMissileLand", "Audio/Enemies/Enemies/MissileLand");
        main.snd.AddLevelClip("Explosion_C4", "Audio/Effects/Effects/Explosion_C4");
    }

    /// <summary>
    /// inX is the launch column in background coordinates and inTargetX is the column where the
    /// missile lands; the climb starts at y 160.
    /// </summary>
    public void Start(float inX, float inTargetX) {
        active = true;
        exploding = false;
        background = true;
        
        missile.SetActive(true);
        missile.SetParent(main.gfx.bgFixedSprite.transform, false);
        missile.SetLayer("Background");
        missile.SetSortingOrder(-50);
        missile.SetSprite(frames[0]);
        
        missileFire.SetActive(false);
        
        trail.SetActive(true);
        trail.SetPos(inX, 160);
        trailFire.SetActive(false);
        trailFire.SetSprite(frames[9]);
        
        x = inX;
        targetX = inTargetX;
        targetY = 400;
        targetsY.Clear();
        y = 160;
        time = 0;
        trailTime = 0;
        trailStage = 0;
        main.snd.PlayLevelGameSound("EnemyMissileStart", 0);
    }
    
    public bool DoPlay(bool miss = false) {
        if (!active) return false;
        
        time++;
        trailTime++;
        
        player = game.GetClosestPlayer(x, y, true);
        
        // Rises 1.5 units per frame from 160, since a smaller y is higher once SpriteObject
        // negates it. The land sound plays at trailTime 94 (y 19), and the trail hides once it
        // passes −125 at trailTime 191.
        int trailY = 160 - (int) (trailTime * 1.5f);
        
        if (trail.isActive) {
            if (trailY < -125) {
                trail.SetActive(false);
                trailFire.SetActive(false);
            }
            else {
                if (trailStage == 0 && trailY <= 20) {
                    trailStage++;
                    main.snd.PlayLevelGameSound("EnemyMissileLand", targetX - game.GetPlayerCenterX());
                }
                
                if (trailY <= 60) trailFire.SetActive(true);
                
                trail.SetPosY(trailY);
                // Trail length grows with the distance travelled and stops at trailLength 100.
                trail.SetScaleY(Mathf.Min(-(trailY - 160), trailLength));
                trailFire.SetPos(x, Mathf.Min(trailY + trailLength, 135));
                trailFire.SetSprite(frames[9 + time / 2 % 3]);
            }
        }

        if (background) {
            // The sprite is placed at last frame's y before y is updated, so it lags the trail
            // head by one step.
            missile.SetPos(x + 0.5f, y);
            y = trailY;
            
            if (trailY < 153) missile.SetSprite(frames[2 + (time / 2) % 2]);
            else if (trailY < 155) {
                missile.SetSprite(frames[1]);
            }
            
            if (time == 160) {
                missile.SetParent(gfx.levelGfx.transform, false);
                missile.SetLayer("Level");
                missile.SetSortingOrder(0);
                missile.SetSprite(frames[12]);
                
                missileFire.SetParent(gfx.levelGfx.transform, false);
                missileFire.SetActive(true);
                
                // Scans rows 256, 240, 224, 208 and 192 and stores each ground row. targetY ends
                // at the smallest row at or below the player (locY ≤ row); e.g. a player at 230
                // with ground at 256 and 208 gives 256, and with no ground row it stays 400.
                Player targetPlayer = game.GetClosestPlayer(targetX, y, true);
                targetsY.Add(400);
                targetY = 400;
                for (int i = 256; i >= 192; i-=16) {
                    if (game.IsLocGround((int) targetX, i, false)) {
                        targetsY.Add(i);
                        if (targetPlayer.locY <= i) targetY = i;
                    }
                }
                marker.Start(targetX, targetY);
                
                background = false;
                // The fall starts from the camera's top edge.
                y = game.camY;
            }
        }
        else if (exploding) {
            // time was reset to 0 on impact, so this runs on the first exploding frame; with miss
            // the explosion carries no Hurt.
            if (time == 1) {
                missile.SetActive(false);
                missileFire.SetActive(false);
                trail.SetActive(false);
                trailFire.SetActive(false);
                
                if (miss)
                    game.StartBigExplosion(targetX, y, 3, 0f, -1, "Effects");
                else game.StartBigExplosion(new Hurt.Bomb(targetX, y, 80, Hurt.Source.undefined, Hurt.Target.everyone, 65), 3, 0f, -1, "Effects");
                game.BounceCam(2, 5);
                main.snd.PlayLevelGameSound("Explosion_C4", (targetX - game.GetPlayerCenterX()) / 2);
            }
            else if (time == 20) {
                active = false;
            }
        }
        else {
            marker.DoPlay();
            
            // Falls 4 units per frame toward targetY.
            y += 4;
            missile.SetPos(targetX + 0.5f, y);
            missile.SetSprite(frames[12 + (time / 5) % 4]);
            
            missileFire.SetPos(targetX, y - 46);
            missileFire.SetSprite(frames[7 + (time / 2) % 2]);
            
            Player targetPlayer = game.GetClosestPlayer(targetX, y, true);
            float oldTargetY = targetY;
            // Re-picks the landing height each frame as the player moves, using the same
            // smallest-row-at-or-below rule; if no row qualifies, targetY keeps its previous
            // value.
            for (int i = 0; i < targetsY.Count; i++) {
                if (targetPlayer.locY <= targetsY[i]) targetY = targetsY[i];
            }
            if (targetY != oldTargetY) marker.SetPos(targetX, targetY);
            
            // Passing targetY switches to exploding and restarts time for the explosion timing.
            if (y > targetY) {
                exploding = true;
                marker.Stop();
                time = 0;
            }
        }
        
        // Returns true while the strike runs and false only when active was already cleared before
        // the call.
        return true;
    }
    
    /// <summary>
    /// After this every sprite and the marker are null, so Start and DoPlay cannot run again.
    /// </summary>
    public void Kill() {
        frames = null;
        marker.Kill();
        marker = null;
        missile.Kill();
        missile = null;
        missileFire.Kill();
        missileFire = null;
        trail.Kill();
        trail = null;
        trailFire.Kill();
        trailFire = null;
        main = null;
    }
}
