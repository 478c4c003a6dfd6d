/*
 * Runs a scripted police helicopter boss across one level section. It waits until players pass set
 * x positions, then either plays an intro (with a one-time cutscene) or joins mid-level, and
 * chases and machine-guns exposed players. When a player reaches the end it fires a rocket barrage
 * and flies off. FrameEvent advances a string state machine ("wait", "intro", "run", "forward",
 * "outro", "done") once per frame, and the shared `time` counter is reset on each transition so
 * every Do* method can key its timeline off it. Alongside the state handlers, FrameEvent also
 * animates lamps and rotors, schedules voice lines, keeps the engine loop panned, and plays the
 * blink-out of destroyed covers.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The rectangles in safeZones are areas where a player counts as hidden: the gun does not engage,
/// and shots landing inside them only ricochet. Covers are breakable sprites that absorb shots
/// until their damage counter reaches 3.
/// </summary>
public class PoliceHeli : GeneralObject
{
    private SpriteObject body;
    private SpriteObject tyler;
    private SpriteObject rotorBack;
    private SpriteObject rotorFront;
    private SpriteObject[] lamps;
    private Sprite[] frames;
    private Sprite[] coverFrames;
    private Rect[] safeZones;
    private SpriteObject[] covers;
    private bool[] coversHit;
    private int[] coversHitTime;
    /// <summary>
    /// Frame count, held in each cover's `time`, at which the blink phase of a destroyed cover
    /// ends; from this count on the cover no longer stops bullets.
    /// </summary>
    private const int coverBlinkTime = 83;
    private BackgroundRicochet ricochet;
    private bool audioLoop;
    private AudioSource loopSource;
    private AudioSource weaponSource;
    private float speedX;
    private float speedY;
    private int time;
    private bool attacking;
    private int timeSinceAttack;
    private float aimX;
    private bool explosiveRounds;
    private int shootIndex;
    private int attackTime;
    private int rotorTime;
    private int lampTime;
    private int coverId;
    private float commentTime;
    private int commentTimer;
    private bool rocketCommentStarted;
    private bool rocketIntro;
    private int exposedTime;
    private Boing boingX;
    private Boing boingY;
    private Easing easeX;
    private Easing easeY;
    private Easing camEaseX;
    private Easing camEaseY;
    private Player player;
    private Emoticon emoticon;
    private bool cutscene;
    /// <summary>
    /// One of "wait", "intro", "run", "forward", "outro", "done"; FrameEvent dispatches on it, and
    /// "done" makes FrameEvent return at once.
    /// </summary>
    private string status = "wait";
    /// <summary>
    /// -1 means no camera ease-back is running; otherwise it counts frames since the ease-back
    /// started (see DoIntro).
    /// </summary>
    private int easeBackTime = -1;
    /// <summary>
    /// -1 until the rider's climb-in animation starts; then it counts frames of that animation.
    /// </summary>
    private int tylerEnterTime = -1;
    /// <summary>
    /// Integer Random.Range excludes the upper bound, so the first rider comment is 2, 3 or 4.
    /// </summary>
    private int commentId = Random.Range(2, 5);
    /// <summary>
    /// Last pilot reply number played, kept so the next random reply can differ from it.
    /// </summary>
    private int lastCommentResponse = 5;
    /// <summary>
    /// -1 when the rocket-section dialogue is idle; otherwise the frame counter of that dialogue.
    /// </summary>
    private int rocketCommentTime = -1;
    private float activationX = 2150f;
    /// <summary>
    /// Hover target relative to the chased player: 90 px behind and 60 px above. Its doubled
    /// magnitudes (180, 120) also cap the spring pull in DoHover.
    /// </summary>
    private Vector2 hoverOffset = new Vector2(-90f, -60f);

    public PoliceHeli(Main inMain, int inX = 2100, int inY = 501)
    {
        // Registers voice clips under the keys used later by PlayLevelGameSound and levelClips
        // lookups. For some sets the key differs from the file path (e.g. key "PilotRocketComment"
        // loads "PoliceRocketComment"), so lookups must use the key form.
        SetGeneralVars(inMain, inX, inY);
        snd.AddLevelClip("Enemies/Vehicles/HeliLoop", "Audio/Enemies/Vehicles/HeliLoop");
        snd.AddLevelClip("HeliStart", "Audio/Enemies/Vehicles/HeliStart");
        snd.AddLevelClip("HeliGunsLoop", "Audio/Enemies/Enemies/HeliGunsLoop");
        snd.AddLevelClip("HeliGunsEnd", "Audio/Enemies/Enemies/HeliGunsEnd");
        for (int i = 1; i <= 2; i++)
        {
            snd.AddLevelClip("TylerIntroComment" + i, "Audio/Voices/PoliceHelicopter/TylerIntroComment" + i);
        }
        for (int i = 1; i <= 4; i++)
        {
            snd.AddLevelClip("PilotIntroComment" + i, "Audio/Voices/PoliceHelicopter/PilotIntroComment" + i);
        }
        for (int i = 1; i <= 5; i++)
        {
            snd.AddLevelClip("TylerHeliComment" + i, "Audio/Voices/PoliceHelicopter/TylerComment" + i);
        }
        for (int i = 1; i <= 5; i++)
        {
            snd.AddLevelClip("PilotHeliComment" + i, "Audio/Voices/PoliceHelicopter/PilotComment" + i);
        }
        for (int i = 1; i <= 4; i++)
        {
            snd.AddLevelClip("TylerRocketComment" + i, "Audio/Voices/PoliceHelicopter/TylerRocketComment" + i);
        }
        for (int i = 1; i <= 3; i++)
        {
            snd.AddLevelClip("PilotRocketComment" + i, "Audio/Voices/PoliceHelicopter/PoliceRocketComment" + i);
        }
        for (int i = 1; i <= 4; i++)
        {
            snd.AddLevelClip("PilotRocketFireComment" + i, "Audio/Voices/PoliceHelicopter/PoliceRocketFireComment" + i);
        }
        for (int i = 1; i <= 2; i++)
        {
            snd.AddLevelClip("PilotLandComment" + i, "Audio/Voices/PoliceHelicopter/PilotLandComment" + i);
        }
        snd.AddLevelClip("TylerLandComment", "Audio/Voices/PoliceHelicopter/TylerLandComment");
        // Indices into this sheet used by the class: 0–5 body poses, 6–7 rotor blur, 8–10 lamp
        // flash, 11–13 muzzle flash, 14–20 bullet impact, 22–23 rocket-firing poses, 24–31 the
        // rider.
        frames = Resources.LoadAll<Sprite>("Enemies/PoliceHeli");
        // Cover frames: 0 intact, 1–3 damage stages set by the hit counter, 4 and 5 shown after
        // the blink phase.
        coverFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-2", new int[] {4, 5, 6, 7, 8, 9});
        body = new SpriteObject(main, "PoliceHelicopter", frames[3], (int)x, (int)y);
        body.SetLayer("Level");
        body.SetSortingOrder(-100);
        keepActive = true;
        easeX = new Easing(0);
        easeY = new Easing(0);
        camEaseX = new Easing(0);
        camEaseY = new Easing(0);
        // Two springs with different stiffness and start amplitude give the hover a non-repeating
        // sway; their output is added to the speed in DoHover.
        boingX = new Boing(0.0008f, 1f);
        boingX.Start(140f);
        boingY = new Boing(0.0005f, 1f);
        boingY.Start(85f);
        // Player positions inside any of these rectangles are treated as hidden from the gun. The
        // last rectangle's x is also used as a bound in DoRun.
        safeZones = new Rect[13];
        safeZones[0] = new Rect(0, 0, 1662, 512);
        safeZones[1] = new Rect(2448, 0, 422, 512);
        safeZones[2] = new Rect(3248, 0, 96, 512);
        safeZones[3] = new Rect(3820, 0, 32, 512);
        safeZones[4] = new Rect(4286, 0, 354, 512);
        safeZones[5] = new Rect(4992, 256, 64, 256);
        safeZones[6] = new Rect(5149, 0, 274, 512);
        safeZones[7] = new Rect(5846, 0, 282, 512);
        safeZones[8] = new Rect(6112, 192, 32, 330);
        safeZones[9] = new Rect(6240, 44, 32, 468);
        safeZones[10] = new Rect(6368, 166, 32, 346);
        safeZones[11] = new Rect(6496, 44, 32, 468);
        safeZones[12] = new Rect(6704, 192, 32, 320);
        // Each cover's SpriteObject.time field serves as its damage counter: 0 is undamaged, 1–3
        // are hit stages, and past 3 it becomes a frame counter for the destruction blink handled
        // in FrameEvent.
        covers = new SpriteObject[6];
        coversHit = new bool[covers.Length];
        coversHitTime = new int[covers.Length];
        covers[0] = new SpriteObject(main, "cover", coverFrames[0], 2280, 320, null, "Level", 0, 1, 1, true);
        covers[1] = new SpriteObject(main, "cover", coverFrames[0], 3000, 320, null, "Level", 0, 1, 1, true);
        covers[2] = new SpriteObject(main, "cover", coverFrames[0], 3652, 288, null, "Level", 0, 1, 1, true);
        covers[3] = new SpriteObject(main, "cover", coverFrames[0], 3967, 288, null, "Level", 0, 1, 1, true);
        covers[4] = new SpriteObject(main, "cover", coverFrames[0], 5038, 240, null, "Level", 0, 1, 1, true);
        covers[5] = new SpriteObject(main, "cover", coverFrames[0], 6990, 368, null, "Level", 0, 1, 1, true);
        ricochet = new BackgroundRicochet(main);

        // Rotors and lamps are parented to the body, so the SetPos calls in SetBodySprite are
        // offsets local to the body, not world positions.
        rotorFront = new SpriteObject(main, "FrontRotor");
        rotorFront.SetSortingOrder(-98);
        rotorFront.Start(x, y, 0, 0, 0, "Level", 0, 0, 0, 4, false, 1, 1, 480);
        rotorFront.SetSprite(frames[6]);
        rotorFront.SetParent(body.GetTransform(), false);
        rotorBack = new SpriteObject(main, "BackRotor");
        rotorBack.SetSortingOrder(-98);
        rotorBack.Start(x, y, 0, 0, 0, "Level", 0, 0, 0, 4, false, 1, 1, 480);
        rotorBack.SetSprite(frames[6]);
        rotorBack.SetParent(body.GetTransform(), false);
        // Mirrors the back rotor so the same rotor frames read as the opposite blade.
        rotorBack.SetDir(-1, false);
        lamps = new SpriteObject[3];
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i] = new SpriteObject(main, "HeliLamp");
            lamps[i].SetSortingOrder(-99);
            lamps[i].Start(x, y, 0, 0, 0, "Level", 0, 0, 0, 4, false, 1, 1, 480);
            lamps[i].SetParent(body.GetTransform(), false);
        }
        emoticon = new Emoticon(main, os.hud.GetPortrait("Tyler"), 2);
        // Places rotors and lamps for the starting pose; this must come after they are created,
        // because SetBodySprite positions all of them.
        SetBodySprite(3);
    }

    public override bool FrameEvent()
    {
        // Once finished, the helicopter does nothing more, including lamps, sounds and cover
        // blinking.
        if (status == "done")
        {
            return isOK;
        }
        time++;
        for (int i = 0; i < lamps.Length; i++)
        {
            // Each lamp flashes for four frames every 120, offset by 30 frames per lamp. Lamp 1 at
            // lampTime 30 gives 0 (frame 8), at 32 frame 9, at 33 frame 10, and at 34 it is
            // hidden. While lampTime < i*30 the C# remainder is negative, so no case matches and
            // the lamp stays dark.
            switch ((lampTime - i * 30) % 120)
            {
                case 0:
                    lamps[i].SetSprite(frames[8]);
                    break;
                case 2:
                    lamps[i].SetSprite(frames[9]);
                    break;
                case 3:
                    lamps[i].SetSprite(frames[10]);
                    break;
                case 4:
                    lamps[i].SetSprite(null);
                    break;
            }
        }

        lampTime++;
        if (status == "run")
        {
            DoRun();
        }
        else if (status == "forward")
        {
            DoForward();
        }
        else if (status == "intro")
        {
            DoIntro();
        }
        else if (status == "outro")
        {
            DoOutro();
        }
        else if (status == "wait")
        {
            DoWait();
        }

        // Child sprites follow the body through parenting, so only the body needs its position
        // pushed each frame.
        body.SetPos(x, y);
        // A 12-frame rotor cycle that alternates which rotor shows a blade frame, switching at 0,
        // 2, 4 and 8.
        switch (rotorTime)
        {
            case 0:
                rotorFront.SetSprite(frames[7]);
                rotorBack.SetSprite(null);
                break;
            case 2:
                rotorFront.SetSprite(null);
                rotorBack.SetSprite(frames[7]);
                break;
            case 4:
                rotorFront.SetSprite(frames[6]);
                rotorBack.SetSprite(null);
                break;
            case 8:
                rotorFront.SetSprite(null);
                rotorBack.SetSprite(frames[6]);
                break;
        }
        rotorTime = (rotorTime + 1) % 12;
        // The rocket-section dialogue starts once when either player passes x 4720. DoWait sets
        // rocketCommentStarted when skipping the fight, which blocks it.
        if (!rocketCommentStarted && CheckAnyonePassed(4720f))
        {
            rocketCommentTime = 0;
            rocketCommentStarted = true;
        }
        if (rocketCommentTime >= 0)
        {
            // Refreshing commentTime on every frame of this sequence keeps DoRun's 15-second gate
            // from starting gun chatter over it.
            commentTime = Time.time;
            rocketCommentTime++;
            switch (rocketCommentTime)
            {
                case 1:
                    snd.PlayLevelGameSound("TylerRocketComment1");
                    os.hud.ShowPortrait(2, "Tyler", (int)(snd.levelClips["TylerRocketComment1"].length * 60f));
                    break;
                case 100:
                    snd.PlayLevelGameSound("TylerRocketComment2");
                    os.hud.ShowPortrait(2, "Tyler", (int)(snd.levelClips["TylerRocketComment2"].length * 60f));
                    break;
                case 340:
                {
                    // Integer Random.Range(1, 4) picks reply 1, 2 or 3.
                    var clip = "PilotRocketComment" + Random.Range(1, 4);
                    snd.PlayLevelGameSound(clip);
                    os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips[clip].length * 60f));
                    break;
                }
                case 466:
                    snd.PlayLevelGameSound("TylerRocketComment4");
                    os.hud.ShowPortrait(2, "Tyler", (int)(snd.levelClips["TylerRocketComment4"].length * 60f));
                    // Returning to -1 ends the sequence, and rocketCommentStarted keeps it from
                    // restarting.
                    rocketCommentTime = -1;
                    break;
            }
        }
        // rocketIntro marks the stretch past 5100 where DoHover stops engaging players beyond x
        // 5300 and DoOutro opens with its barrage.
        if (!rocketIntro && CheckAnyonePassed(5100f) && status != "outro" && status != "done")
        {
            rocketIntro = true;
        }
        // Reaching 5640 starts the exit barrage and silences the gun loop so it does not keep
        // playing under the outro.
        if (rocketIntro && status != "outro" && status != "done" && CheckAnyonePassed(5640f))
        {
            var rand = Random.Range(1, 5);
            snd.PlayLevelGameSound("PilotRocketFireComment" + rand);
            lastCommentResponse = rand;
            status = "outro";
            time = 0;
            if (weaponSource != null)
            {
                snd.StopEnemyLoopInstant(weaponSource, "HeliGunsEnd");
                weaponSource = null;
            }
        }

        // Set in DoRun to the length in frames of the rider's comment, so the pilot answers once
        // the rider finishes speaking.
        if (commentTimer > 0)
        {
            commentTimer--;
            if (commentTimer == 0)
            {
                int newResponse;
                // Rerolls until the reply differs from the last one; this terminates because five
                // choices exist and only one is excluded.
                do
                {
                    newResponse = Random.Range(1, 6);
                } while (newResponse == lastCommentResponse);

                snd.PlayLevelGameSound("PilotHeliComment" + newResponse);
                os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotHeliComment" + newResponse].length * 60f));
                lastCommentResponse = newResponse;
                commentTime = Time.time;
            }
        }

        // The engine loop begins with the one-shot start clip. When that stops, StartSoundLoop
        // (with audioLoop already true) swaps in the looping clip.
        if (audioLoop && status != "done")
        {
            if (!loopSource.isPlaying)
            {
                loopSource.loop = true;
                StartSoundLoop();
            }

            // Pan and volume follow the offset from the players' center, so a helicopter 250 px to
            // the right pans fully right.
            loopSource.panStereo = (x - os.GetPlayerCenterX()) / 250;
            loopSource.volume = snd.GetDistanceVolume(x - os.GetPlayerCenterX(), 500, 1.3f, 0);
        }

        for (int i = 0; i < covers.Length; i++)
        {
            // Destroyed covers (counter 3 or more) count up every frame. They flash the hit color
            // at counts 4, 10, 16 … up to 82, switch to frame 4 at 83 and to frame 5 at 93.
            if (covers[i].time >= 3)
            {
                covers[i].time++;
                if (covers[i].time < coverBlinkTime)
                {
                    if ((covers[i].time - 4) % 6 == 0)
                    {
                        gfx.SetHitColor(covers[i].renderer);
                        coversHitTime[i] = 2;
                    }
                }
                else if (covers[i].time == coverBlinkTime)
                {
                    covers[i].SetSprite(coverFrames[4]);
                }
                else if (covers[i].time == 93)
                {
                    covers[i].SetSprite(coverFrames[5]);
                }
            }

            // coversHitTime is a short flash timer: 2 gives three frames of hit color before the
            // normal color returns at -1.
            if (coversHitTime[i] >= 0)
            {
                coversHitTime[i]--;
                if (coversHitTime[i] < 0)
                {
                    gfx.SetNormalColor(covers[i].renderer);
                }
            }
        }

        ricochet.DoPlay();
        return isOK;
    }

    /// <summary>
    /// Twelve-step jitter pattern for gun impacts; each value times 8 moves a shot between 0 and 88
    /// px behind the sweep position.
    /// </summary>
    private readonly int[] shootOffset = new[] { 0, -4, -9, -2, -6, -11, -1, -8, -10, -7, -5, -3 };

    /// <summary>
    /// Moves the helicopter toward its hover point over the closest player and reports whether that
    /// player is exposed. It also updates coverId, exposedTime and timeSinceAttack for DoRun. It
    /// can switch status to "forward" and return false.
    /// </summary>
    bool DoHover()
    {
        player = os.GetClosestPlayer(x, y, true);
        var playerPos = new Vector2(player.locX, player.locY);
        // Exposure needs the helicopter on screen for over 60 frames and a player who is not
        // reviving. In the rocket stretch the player must also be left of x 5300.
        bool byPlayer = time > 60 && (!rocketIntro || playerPos.x < 5300) && !player.IsReviving();
        coverId = -1;
        for (int i = 0; i < safeZones.Length; i++)
        {
            if (safeZones[i].Contains(playerPos))
            {
                byPlayer = false;
                // Being inside a safe zone refreshes exposedTime, so the hint timer in DoRun
                // measures time spent out of cover.
                exposedTime = os.gameTime;
                coverId = i;
                break;
            }
        }

        // timeSinceAttack counts consecutive frames without an exposed target; DoRun stops firing
        // once it passes 80.
        if (byPlayer)
        {
            timeSinceAttack = 0;
        }
        else
        {
            timeSinceAttack++;
        }

        // Example: a player at (3000, 400) with playerDir 1 gives a target of (2950, 340).
        var targetPos = playerPos + hoverOffset + player.playerDir * 40 * Vector2.right;
        // When the player hides in a wide zone and has moved past its left edge, the helicopter
        // either swings ahead of the zone ("forward") or, if the target is not ahead, holds its x
        // and climbs 40 px to wait.
        if (status == "run" && !attacking && coverId > -1 && safeZones[coverId].width > 256 && player.locX > safeZones[coverId].x)
        {
            if (targetPos.x > x)
            {
                status = "forward";
                time = 0;
                // Easing from the current value to itself makes the position hold still until
                // DoForward starts the real move at its time 21.
                easeX.Start(x, (int)x, 220, false, false, true);
                easeY.Start(y, (int)y, 220, false, false, true);
                return false;
            }
            targetPos = new Vector2(x, targetPos.y - 40);
        }

        // The pull grows as distance^1.6 but the distance is capped at 180 px horizontally and 120
        // px vertically. At 100 px the added speed is about 0.106 px per frame; at the 180 px cap
        // it is about 0.27. The 0.9 damping keeps the motion from overshooting much.
        float amountX = Mathf.Min(Mathf.Abs(x - targetPos.x), -hoverOffset.x * 2);
        float amountY = Mathf.Min(Mathf.Abs(y - targetPos.y), -hoverOffset.y * 2);
        speedX = speedX * 0.9f - Mathf.Sign(x - targetPos.x) * Mathf.Pow(amountX, 1.6f) / 15000 + boingX.FrameEvent() / 5000;
        speedY = speedY * 0.9f - Mathf.Sign(y - targetPos.y) * Mathf.Pow(amountY, 1.6f) / 25000 + boingY.FrameEvent() / 5000;
        x += speedX;
        y += speedY;
        return byPlayer;
    }

    /// <summary>
    /// Gun phase: builds up exposure before opening fire, then fires a shot every 4 frames that
    /// sweeps along the ground toward the player until the player stays hidden for 80 frames. It
    /// also plays the move-to-cover hint when the player stays out of cover.
    /// </summary>
    void DoRun()
    {
        var playerShooting = DoHover();
        if (!attacking)
        {
            if (playerShooting)
            {
                // attackTime first counts consecutive exposed frames as a warm-up. Once attacking
                // it becomes the shot clock, and it is reset to 0 at each switch.
                attackTime++;
                int limit = 10;
                // A longer warm-up of 150 frames applies while os.revivePlayer has a player number
                // above 0.
                if (os.revivePlayer.playerNr > 0)
                {
                    limit = 150;
                }

                if (attackTime >= limit)
                {
                    attacking = true;
                    if (explosiveRounds && player.locX > 5950 && player.locX < safeZones[safeZones.Length - 1].x)
                    {
                        explosiveRounds = false;
                    }

                    attackTime = 0;
                    aimX = player.locX;
                    // Chatter at most once every 15 seconds of game time, and only while the aim
                    // point is left of x 4500.
                    if (commentTime + 15 <= Time.time && aimX < 4500)
                    {
                        if (explosiveRounds)
                        {
                            int rand;
                            do
                            {
                                rand = Random.Range(1, 5);
                            } while (rand == lastCommentResponse);
                            snd.PlayLevelGameSound("PilotRocketFireComment" + rand);
                            os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotRocketFireComment" + rand].length * 60f));
                            lastCommentResponse = rand;
                            commentTime = Time.time;
                        }
                        else
                        {
                            snd.PlayLevelGameSound("TylerHeliComment" + commentId);
                            os.hud.ShowPortrait(2, "Tyler", (int)(snd.levelClips["TylerHeliComment" + commentId].length * 60f));
                            // commentTimer schedules the pilot's reply in FrameEvent for when this
                            // clip ends.
                            commentTimer = (int)(snd.levelClips["TylerHeliComment" + commentId].length * 60f);
                            // Cycles the rider comment index 1→2→3→4→1; for example 4 % 4 + 1 = 1.
                            commentId = commentId % 4 + 1;
                            commentTime = Time.time;
                        }
                    }
                }
            }
            else
            {
                attackTime = 0;
            }
        }

        if (attacking)
        {
            // Shots fall on attack frames 0, 4, 8 …; frame 2 of each cycle restores the idle pose.
            if (attackTime % 4 == 0)
            {
                if (weaponSource == null)
                {
                    weaponSource = snd.StartEnemyLoop("HeliGunsLoop", 1f, "level");
                }

                weaponSource.panStereo = (x - os.GetPlayerCenterX()) / 250;
                SetBodySprite(1);
                os.effects.AddEffect(new[] { frames[11], frames[12], frames[12], frames[13] }, 1, 0, -0.5f, 0, 0, 1, body.sprite);
                // The sweep starts 180 px behind the aim point and advances 2.1 px per frame, 8.4
                // px per shot. For aimX 3000 at attackTime 40, targetX is 2904.
                float targetX = (int)(aimX + attackTime * 2.1f) - 180;

                // Once the sweep passes 100 px beyond the player, it restarts behind the player's
                // current position and clears coversHit, so each cover can take one more damage
                // step per sweep.
                if (targetX > player.locX + 100)
                {
                    for (int i = 0; i < coversHit.Length; i++)
                    {
                        coversHit[i] = false;
                    }

                    attackTime = 0;
                    aimX = player.locX;
                    targetX = aimX - 180;
                }

                targetX += shootOffset[shootIndex % shootOffset.Length] * 8 - os.GetRandomNumber() * 4;
                shootIndex++;
                bool hitSomething = false;
                // Scans down from three tiles above the player's tile row in 16 px steps, stopping
                // before y 384. The bullet lands on the first ground spot with no wall 16 px above
                // it; if none is found, this shot hits nothing.
                for (float floor = (Mathf.CeilToInt(player.locY / os.tileSize) - 3) * os.tileSize; floor < 384; floor += 16)
                {
                    if (os.IsLocGround((int)targetX, (int)floor, false) && !os.IsLocWall(targetX, floor - 16))
                    {
                        var newLoc = new Vector2(targetX, floor);

                        int i;
                        for (i = 0; i < safeZones.Length; i++)
                        {
                            if (safeZones[i].Contains(newLoc))
                            {
                                hitSomething = true;
                                // The ricochet flies out from the nearer edge of the zone: left
                                // (180) for hits in the left half, right (0) otherwise.
                                if (targetX <= safeZones[i].x + safeZones[i].width / 2)
                                {
                                    ricochet.Start(4, safeZones[i].x, Random.Range(floor - 50, floor - 10), 180);
                                }
                                else
                                {
                                    ricochet.Start(4, safeZones[i].x + safeZones[i].width, Random.Range(floor - 50, floor - 10), 0);
                                }

                                snd.PlayHitConcrete(x - os.GetPlayerCenterX());
                                break;
                            }
                        }


                        for (i = 0; i < covers.Length; i++)
                        {
                            // A cover catches shots from 4 px left of its x to 100 px right of it,
                            // and in the 80 px above its base. Covers at or past the blink end no
                            // longer catch shots.
                            if (covers[i].time < coverBlinkTime && targetX >= covers[i].x - 4 && targetX <= covers[i].x + 84 + 12 + 4 && floor >= covers[i].y - 80 && floor <= covers[i].y)
                            {
                                hitSomething = true;
                                if (targetX <= covers[i].x + 42)
                                {
                                    ricochet.Start(12, covers[i].x, Random.Range(floor - 50, floor - 10), 180);
                                }
                                else
                                {
                                    ricochet.Start(4, covers[i].x + 84, Random.Range(floor - 50, floor - 10), 0);
                                }

                                // The first hit on an undamaged cover scatters debris to both
                                // sides with a spark sound. Later hits only make a metal sound.
                                if (covers[i].time == 0)
                                {
                                    for (int j = 0; j < 25; j++)
                                    {
                                        os.flyingObjects.StartDebris(4, covers[i].x, covers[i].y - Random.Range(16f, 80f), Random.Range(-4f, -0.5f), Random.Range(-3f, 3f), 10, j / 3, 120);
                                    }

                                    for (int j = 0; j < 10; j++)
                                    {
                                        os.flyingObjects.StartDebris(12, covers[i].x + 84, covers[i].y - Random.Range(16f, 80f), Random.Range(0.5f, 4f), Random.Range(-3f, 3f), 10, j / 3, 120);
                                    }

                                    snd.PlaySpark(x - os.GetPlayerCenterX());
                                }
                                else
                                {
                                    snd.PlayHitMetal(x - os.GetPlayerCenterX());
                                }

                                // At most one damage step per cover per sweep, up to stage 3.
                                // Reaching 3 starts the blink countdown in FrameEvent.
                                if (!coversHit[i] && covers[i].time < 3)
                                {
                                    coversHit[i] = true;
                                    covers[i].time++;
                                    covers[i].SetSprite(coverFrames[covers[i].time]);
                                    gfx.SetHitColor(covers[i].renderer);
                                    coversHitTime[i] = 2;
                                }

                                break;
                            }
                        }

                        // A shot that reaches open ground hurts only non-players and crates at
                        // that spot. Players are checked separately below.
                        if (!hitSomething)
                        {
                            os.effects.AddEffect(new[] { frames[14], frames[15], frames[16], frames[17], frames[18], frames[19], frames[20] }, 4, targetX, floor, 0, 0, 1, null, "Effects", 0);
                            os.DoBeHurt(new Hurt.Bullet(new[] { 30, 1, (int)targetX, (int)floor, -1, 100, 1008, 0, 3, 0, 0 }, Hurt.Target.nonPlayers, Hurt.Source.hostile));
                            os.DoBeHurt(targetX, floor, "killcrate", Hurt.Source.hostile, Hurt.Target.nonPlayers, false);
                        }
                        else
                        {
                            // Blocked shots make smoke slightly above the impact, and debris only
                            // when that smoke point is not inside a wall.
                            float smokeY = floor - Random.Range(10f, 50f);
                            os.effects.AddEffect("smoke2", 4, targetX, smokeY, 0, 0, 1, null, "Level", 1);
                            if (!os.IsLocWall(targetX, smokeY))
                            {
                                for (int j = 0; j < 2; j++)
                                {
                                    os.flyingObjects.StartDebris(5, targetX - 12 + Random.value * 24, smokeY - 6 + Random.value * 16, -1.5f + Random.value * 3, -4 + Random.value * 3, 0, 0, 480);
                                    os.flyingObjects.StartDebris(6, targetX - 12 + Random.value * 24, smokeY - 6 + Random.value * 16, -1.5f + Random.value * 3, -4 + Random.value * 3, 0, 0, 480);
                                }
                            }
                        }

                        break;
                    }
                }

                if (playerShooting && !hitSomething)
                {
                    // A player hit by the shot's strip (12 px wide, 400 tall) has a 30% chance to
                    // clear HeliHint, which lets the hint voice play again later; exposedTime is
                    // reset so the next hint waits another 480 frames.
                    if (os.CheckRectHurtPlayers(new Rect(targetX - 12, 0, 12, 400), 1, 2, -2, 20) && Random.value < 0.3f)
                    {
                        os.levelPersistentFlags.Remove("HeliHint");
                        exposedTime = os.gameTime;
                    }
                }
            }

            if (attackTime % 4 == 2)
            {
                SetBodySprite(0);
                // Firing stops only on a cycle's idle frame, after more than 80 frames with no
                // exposed target.
                if (timeSinceAttack > 80)
                {
                    attacking = false;
                    attackTime = 0;
                    if (weaponSource != null)
                    {
                        snd.StopEnemyLoopInstant(weaponSource, "HeliGunsEnd");
                        weaponSource = null;
                    }
                }
            }

            attackTime++;
        }
        else if (body.GetSprite() != frames[0])
        {
            SetBodySprite(0);
        }

        // After 480 frames out of cover, a random in-play player voices the move-to-cover hint
        // once. The HeliHint flag blocks repeats until a hit clears it.
        if (os.gameTime - exposedTime > 480 && !os.levelPersistentFlags.Contains("HeliHint"))
        {
            Player startPlayer = os.GetRandomPlayer();
            if (startPlayer.InPlay())
            {
                exposedTime = os.gameTime;
                snd.PlayPlayerLevelClip(startPlayer, "special", false, true, true, "MoveHelicopter");
                os.levelPersistentFlags.Add("HeliHint");
            }
        }
    }

    /// <summary>
    /// Swing-ahead move toward a cover: tilts through poses 2–5 at 10-frame steps. From frame 21 it
    /// eases over 200 frames to 70 px past the right edge of the zone chosen in DoHover, rising 40
    /// px. It relies on coverId staying as DoHover left it, since DoHover is not called here.
    /// </summary>
    private void DoForward()
    {
        if (time == 1)
        {
            SetBodySprite(2);
        }

        if (time == 11)
        {
            SetBodySprite(3);
        }

        if (time == 21)
        {
            SetBodySprite(4);
            easeX.Start(x, (int)(safeZones[coverId].x + safeZones[coverId].width + 70), 200, false, false, false);
            easeY.Start(y, (int)y - 40, 200, false, true, false);
        }

        if (time == 31)
        {
            SetBodySprite(5);
        }

        if (time == 201)
        {
            SetBodySprite(4);
        }

        if (time == 211)
        {
            SetBodySprite(3);
        }

        if (time == 221)
        {
            SetBodySprite(3);
        }

        x = easeX.FrameEvent();
        y = easeY.FrameEvent();
        // easeY was restarted at frame 21 with 200 frames, so the move ends around frame 221 and
        // the gun phase resumes.
        if (easeY.IsDone())
        {
            SetBodySprite(0);
            status = "run";
            time = 0;
        }
    }

    /// <summary>
    /// Exit sequence in two parts. While rocketIntro is set, the helicopter hovers and fires
    /// rockets that walk left along the ground. Afterwards it climbs away off the top of the screen
    /// while three closing lines play, then marks itself "done" and stops the engine sound.
    /// </summary>
    private void DoOutro()
    {
        if (rocketIntro)
        {
            DoHover();
            // A volley every 14 frames (time 1, 15, 29 …) alternating between the right-side and
            // left-side launcher poses; the pose returns to idle 6 frames after each volley.
            if ((time - 1) % 14 == 0)
            {
                if ((time - 1) / 14 % 2 == 0)
                {
                    SetBodySprite(23);
                    os.effects.AddEffect(new[] { frames[11], frames[12], frames[13] }, 2, 31.5f, -23.5f, 0, 0, 1, body.sprite);
                }
                else
                {
                    SetBodySprite(22);
                    os.effects.AddEffect(new[] { frames[11], frames[12], frames[13] }, 2, -31.5f, -23.5f, 0, 0, 1, body.sprite);
                }

                // Volley n lands at 5876 - 26n on y 368. The check at 5396 is first met at n = 19
                // (x 5382), so there are 20 volleys in all.
                int targetX = 5876 - (time - 1) / 14 * 26;
                int floor = 368;
                bool hitSomething = false;

                if (os.IsLocGround(targetX, floor, false) && !os.IsLocWall(targetX, floor - 16))
                {
                    var newLoc = new Vector2(targetX, floor);
                    for (int i = 0; i < safeZones.Length; i++)
                    {
                        if (safeZones[i].Contains(newLoc))
                        {
                            hitSomething = true;
                            break;
                        }
                    }

                    // Out of a safe zone the blast damages everyone. Inside one, the same
                    // explosion plays with smoke and no damage.
                    if (!hitSomething)
                    {
                        os.StartBigExplosion(new Hurt.Bomb(targetX, floor, 80, Hurt.Source.hostile, Hurt.Target.everyone, 30, false, false), 2, 0, 0, "Effects");
                    }
                    else
                    {
                        os.StartBigExplosion(targetX, floor, 2, 0, 0);
                        float smokeY = floor - Random.Range(10f, 50f);
                        os.effects.AddEffect("smoke2", 4, targetX, smokeY, 0, 0, 1, null, "Level", 1);
                        if (!os.IsLocWall(targetX, smokeY))
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                os.flyingObjects.StartDebris(5, targetX - 12 + Random.value * 24, smokeY - 6 + Random.value * 16, -1.5f + Random.value * 3, -4 + Random.value * 3, 0, 0, 480);
                                os.flyingObjects.StartDebris(6, targetX - 12 + Random.value * 24, smokeY - 6 + Random.value * 16, -1.5f + Random.value * 3, -4 + Random.value * 3, 0, 0, 480);
                            }
                        }
                    }
                }

                if (targetX <= 5396)
                {
                    rocketIntro = false;
                    time = 0;
                    // Freezes the position for up to 220 frames until the departure ease begins at
                    // frame 21 of the next part.
                    easeX.Start(x, (int)x, 220, false, false, true);
                    easeY.Start(y, (int)y, 220, false, false, true);
                }
            }
            else if ((time - 1) % 14 == 6)
            {
                SetBodySprite(0);
            }
        }
        else
        {
            x = easeX.FrameEvent();
            y = easeY.FrameEvent();
            switch (time)
            {
                case 1:
                    SetBodySprite(2);
                    break;
                case 11:
                    SetBodySprite(3);
                    break;
                case 21:
                    SetBodySprite(4);
                    // Flies to x 7800 and y -100 over 440 frames; completion of the y ease ends
                    // the whole sequence.
                    easeX.Start(x, 7800, 440, false, true, false);
                    easeY.Start(y, -100, 440, false, true, false);
                    break;
                case 31:
                    SetBodySprite(5);
                    break;
                case 5:
                    snd.PlayLevelGameSound("PilotLandComment1", x - os.GetPlayerCenterX());
                    os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotLandComment1"].length * 60f));
                    break;
                case 144:
                    snd.PlayLevelGameSound("TylerLandComment", x - os.GetPlayerCenterX());
                    os.hud.ShowPortrait(2, "Tyler", (int)(snd.levelClips["TylerLandComment"].length * 60f));
                    break;
                case 260:
                    snd.PlayLevelGameSound("PilotLandComment2", x - os.GetPlayerCenterX());
                    os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotLandComment2"].length * 60f));
                    break;
            }

            if (easeY.IsDone())
            {
                status = "done";
                time = 0;
                StopSoundLoopInstant();
            }
        }
    }

    /// <summary>
    /// Entrance: rises into view with the rider aboard, plays the intro dialogue, and has the rider
    /// climb in. On the first visit it runs as a cutscene that pauses the game and drives the
    /// camera. It hands over to "run" after frame 800 once any camera ease-back has finished.
    /// </summary>
    void DoIntro()
    {
        if (time == 1)
        {
            tyler = new SpriteObject(main, "TylerRiding");
            tyler.SetSortingOrder(-98);
            tyler.Start(x - 31.5f, y - 46.5f, 0, 0, 0, "Level", 0, 0, 0, 4, false, 1, 1, 480);
            tyler.SetSprite(frames[26]);
            tyler.SetParent(body.GetTransform(), false);
            // The persistent flag makes the cutscene play only once; later entrances skip its
            // dialogue and reach the rider's lines sooner.
            cutscene = !os.levelPersistentFlags.Contains("PoliceHeliIntro");
            if (cutscene)
            {
                os.levelPersistentFlags.Add("PoliceHeliIntro");
                os.ResetPlayersKeys();
                os.PauseGame(this);
                os.SetMoveOK(false);
                os.objectMoveCam = true;
                main.GetBlackbars().FadeIn();
                // The camera eases over 100 frames to center horizontally on the helicopter in
                // screen pixels and to a fixed height.
                camEaseX.Start(os.camX, (int)(x * myRes - gfx.screenWidth / 2), 100, false, false, false);
                int camTargetY = 240 - os.camHeight / 2 - 15;

                camEaseY.Start(os.camY, camTargetY, 100, false, false, false);
                os.hud.skipButton.Enable();
            }


            easeX.Start(x, (int)x + 20, 220, false, false, true);
            // Rises 241 px (181 plus the 60 px hover height) and moves 20 px right over 220
            // frames; after that DoHover takes over.
            easeY.Start(y, (int)(y - 181f + hoverOffset.y), 220, false, false, true);
            StartSoundLoop();
        }

        if (os.hud.skipButton.FrameEvent())
        {
            cutscene = false;
            os.hud.skipButton.Disable();
            easeBackTime = 0;
            var camTarget = os.GetCamValues(1);
            camEaseX.Start(camEaseX.FrameEvent(), (int)camTarget.x, 120, false, false, false);
            camEaseY.Start(camEaseY.FrameEvent(), (int)camTarget.y, 120, false, false, false);
            // Skipping jumps the timeline to frame 660, the rider's second line, unless it is
            // already at or past that point.
            if (time >= 111 && time < 660)
            {
                time = 660;
            }
        }

        if (easeY.IsDone())
        {
            DoHover();
        }
        else
        {
            x = easeX.FrameEvent();
            y = easeY.FrameEvent();
        }

        switch (time)
        {
            case 80:
                SetBodySprite(2);
                break;
            case 110:
                // Duplicate case labels would not compile, so the labels are out of numeric order;
                // the timeline still runs by value of time.
                SetBodySprite(0);
                break;
            case 77:
                if (!cutscene)
                {
                    tylerEnterTime = 0;
                }

                break;
            case 111:
                if (!cutscene)
                {
                    // Without the cutscene, the dialogue between 111 and 659 is skipped; the
                    // increment in FrameEvent makes the next frame 660.
                    time = 659;
                }

                break;
            case 60:
                if (cutscene)
                {
                    snd.PlayLevelGameSound("PilotIntroComment1");
                }

                break;
            case 78:
                if (cutscene)
                {
                    os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotIntroComment1"].length * 60f) - 18,
                        main.gameText.GetSubtitle("helicopter-Pilot1"));
                }

                break;
            case 210:
                snd.PlayLevelGameSound("TylerIntroComment1");
                emoticon.Start("!", tyler.sprite, -7, -21.5f, (int)(snd.levelClips["TylerIntroComment1"].length * 60f),
                    cutscene ? main.gameText.GetSubtitle("helicopter-Tyler1") : null);
                break;
            case 510:
                snd.PlayLevelGameSound("PilotIntroComment2");
                os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotIntroComment2"].length * 60f), cutscene ? main.gameText.GetSubtitle("helicopter-Pilot2") : null);
                break;
            case 600:
                if (tylerEnterTime == -1)
                {
                    tylerEnterTime = 0;
                }

                break;
            case 660:
                os.hud.skipButton.Disable();
                if (tylerEnterTime == -1)
                {
                    tylerEnterTime = 0;
                }

                snd.PlayLevelGameSound("TylerIntroComment2");
                os.hud.ShowPortrait(2, "Tyler", (int)(snd.levelClips["TylerIntroComment2"].length * 60f), cutscene ? main.gameText.GetSubtitle("helicopter-Tyler2") : null);
                break;
            case 800:
                var newTime = Random.Range(3, 5);
                snd.PlayLevelGameSound("PilotIntroComment" + newTime);
                os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotIntroComment" + newTime].length * 60f),
                    cutscene ? main.gameText.GetSubtitle("helicopter-Pilot" + newTime) : null);
                if (cutscene)
                {
                    easeBackTime = 0;
                    var camTarget = os.GetCamValues(1);
                    camEaseX.Start(camEaseX.FrameEvent(), (int)camTarget.x, 80, false, false, false);
                    camEaseY.Start(camEaseY.FrameEvent(), (int)camTarget.y, 80, false, false, false);
                }

                break;
        }

        if (tylerEnterTime >= 0)
        {
            tylerEnterTime++;
            switch (tylerEnterTime)
            {
                case 1:
                    tyler.SetSprite(frames[27]);
                    break;
                case 7:
                    tyler.SetSprite(frames[28]);
                    break;
                case 13:
                    tyler.SetSprite(frames[29]);
                    break;
                case 20:
                    tyler.SetSprite(frames[30]);
                    break;
                case 27:
                    tyler.SetSprite(frames[31]);
                    break;
                case 34:
                    tyler.SetActive(false);
                    break;
            }
        }
        else
        {
            // While waiting, the rider cycles frames 24–26, changing every 5 frames.
            tyler.SetSprite(frames[24 + time / 5 % 3]);
        }

        // The ease-back re-targets the current camera position every frame so it keeps up with a
        // moving player. Control returns at frame 50 and the ease ends at 80, which then lets the
        // handover below happen.
        if (easeBackTime >= 0)
        {
            var camTarget = os.GetCamValues(1);
            camEaseX.UpdateEndValue(camTarget.x);
            camEaseY.UpdateEndValue(camTarget.y);
            os.camX = camEaseX.FrameEvent();
            os.camY = camEaseY.FrameEvent();
            easeBackTime++;
            if (easeBackTime == 50)
            {
                main.GetBlackbars().FadeOut(null);
                os.UnPauseGame();
                os.objectMoveCam = false;
                os.SetMoveOK(true);
            }

            if (easeBackTime == 80)
            {
                easeBackTime = -1;
            }
        }
        else if (cutscene)
        {
            os.camX = camEaseX.FrameEvent();
            os.camY = camEaseY.FrameEvent();
        }

        if (time > 800 && easeBackTime == -1)
        {
            status = "run";
            // Adds 120 frames to the first hint delay, so the hint waits 600 frames instead of
            // 480.
            exposedTime = os.gameTime + 120;
            time = 0;
            commentTime = Time.time;
            os.GetRandomPlayer().StartVoiceDelayed("special", "GoForCover1", 50);
        }
    }

    /// <summary>
    /// Checks the farthest threshold first, so a party already far along skips earlier phases. Past
    /// 7000 the fight is skipped entirely. Past 4500 the helicopter appears at x 4400 straight in
    /// "run". Past activationX the intro begins.
    /// </summary>
    void DoWait()
    {
        if (CheckPlayersPassed(7000))
        {
            status = "done";
            time = 0;
            // Also blocks the rocket-section dialogue in FrameEvent for a skipped fight.
            rocketCommentStarted = true;
        }
        else if (CheckPlayersPassed(4500))
        {
            x = 4400;
            status = "run";
            time = 0;
            body.SetActive(true);
            StartSoundLoop();
        }
        else if (CheckPlayersPassed(activationX))
        {
            status = "intro";
            time = 0;
            body.SetActive(true);
            easeX.Start(x, (int)x, 10, false, false, true);
            easeY.Start(y, (int)y, 10, false, false, true);
        }
    }

    /// <summary>
    /// With two active players it uses the midpoint of their x positions. For example, players at
    /// 2000 and 2400 give 2200, which passes 2150. Otherwise it uses the single active player.
    /// </summary>
    bool CheckPlayersPassed(float inX)
    {
        if (os.TwoActivePlayers())
        {
            if ((os.player.locX + os.playerB.locX) / 2 > inX)
            {
                return true;
            }
        }
        else
        {
            if (os.GetSingleActivePlayer().locX > inX)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike CheckPlayersPassed, this is true as soon as either player crosses inX.
    /// </summary>
    bool CheckAnyonePassed(float inX)
    {
        if (os.TwoActivePlayers())
        {
            if (os.player.locX > inX || os.playerB.locX > inX)
            {
                return true;
            }
        }
        else
        {
            if (os.GetSingleActivePlayer().locX > inX)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// First call: starts the one-shot start clip at volume 0 (FrameEvent sets the real volume) and
    /// sets audioLoop. Later calls replace the clip with the looping engine sound and replay it on
    /// the same source.
    /// </summary>
    public void StartSoundLoop()
    {
        if (!audioLoop)
        {
            loopSource = snd.StartEnemyLoop("HeliStart", 0f, "level");
            loopSource.loop = false;
            audioLoop = true;
        }
        else
        {
            loopSource.clip = snd.levelClips["Enemies/Vehicles/HeliLoop"];
            loopSource.Play();
        }
    }

    public void StopSoundLoopInstant()
    {
        if (audioLoop)
        {
            snd.ReturnEnemyLoop(loopSource, true);
            audioLoop = false;
            loopSource = null;
        }
    }

    /// <summary>
    /// Releases both audio sources and every owned sprite, and drops the frame and zone arrays.
    /// Fields are nulled after release so a second call skips them.
    /// </summary>
    public override void Kill()
    {
        if (weaponSource != null)
        {
            snd.ReturnEnemyLoop(weaponSource, true);
            weaponSource = null;
        }
        StopSoundLoopInstant();
        if (ricochet != null)
        {
            ricochet.Kill();
            ricochet = null;
        }

        if (lamps != null)
        {
            for (int i = 0; i < lamps.Length; i++)
            {
                lamps[i].Kill();
            }

            lamps = null;
        }

        if (rotorFront != null)
        {
            rotorFront.Kill();
            rotorFront = null;
        }

        if (rotorBack != null)
        {
            rotorBack.Kill();
            rotorBack = null;
        }

        if (tyler != null)
        {
            tyler.Kill();
            tyler = null;
        }

        if (body != null)
        {
            body.Kill();
            body = null;
        }

        if (emoticon != null)
        {
            emoticon.Kill();
            emoticon = null;
        }

        if (covers != null)
        {
            for (int i = 0; i < covers.Length; i++)
            {
                covers[i].Kill();
            }

            covers = null;
        }

        coverFrames = null;
        safeZones = null;
        frames = null;
        isOK = false;
        status = "killed";
    }
    
    /// <summary>
    /// Sets the body pose and moves rotors and lamps to match it. Only poses 0–5, 22 and 23 have
    /// layouts; any other frame keeps the previous offsets.
    /// </summary>
    public void SetBodySprite(int frame)
    {
        body.SetSprite(frames[frame]);
        switch(frame)
        {
            case 0:
            case 1:
            case 22:
            case 23:
                rotorFront.SetPos(-2, -62);
                rotorBack.SetPos(2, -99);
                lamps[0].SetPos(0, -103.5f);
                lamps[1].SetPos(-29, -61.5f);
                lamps[2].SetPos(29, -61.5f);
                break;
            case 2:
                rotorFront.SetPos(-2, -52);
                rotorBack.SetPos(2, -113);
                lamps[0].SetPos(0, -116.5f);
                lamps[1].SetPos(-29, -52.5f);
                lamps[2].SetPos(29, -52.5f);
                break;
            case 3:
                rotorFront.SetPos(-2, -53);
                rotorBack.SetPos(2, -120);
                lamps[0].SetPos(0, -120.5f);
                lamps[1].SetPos(-29, -51.5f);
                lamps[2].SetPos(29, -51.5f);
                break;
            case 4:
                rotorFront.SetPos(26, -65);
                rotorBack.SetPos(12, -126);
                lamps[0].SetPos(15.5f, -127.5f);
                lamps[1].SetPos(-6.5f, -66.5f);
                lamps[2].SetPos(41.5f, -54.5f);
                break;
            case 5:
                rotorFront.SetPos(50, -70);
                rotorBack.SetPos(25, -138);
                lamps[0].SetPos(24.5f, -137.5f);
                lamps[1].SetPos(12.5f, -61.5f);
                lamps[2].SetPos(62.5f, -48.5f);
                break;
        }
    }
}
