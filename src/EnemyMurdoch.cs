/*
 * Runs a two-stage boss fight on three floor heights (y 240, 304 and 368). In stage 0 the boss
 * jumps between fixed positions through a jump graph, hides at cover spots, fires M16 bursts and
 * single thumper grenades, and talks between moves. Once health falls below 60%, the next
 * completed jump switches to stage 1. The boss then runs along a floor while firing, turns at
 * walls and at set x limits, jumps gaps, crates and floors, and fires volleys of arcing grenades
 * from a pool of nine. FrameEvent sends each frame to a Do method picked by status and then
 * playStatus. Each Start method resets the shared time counter that those Do methods key their
 * frame timings on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyMurdoch : Enemy2
{
    /// <summary>
    /// Jump graph indexed by position number; each entry lists the positions reachable on the same
    /// floor, on the floor above and on the floor below.
    /// </summary>
    private JumpPath[] paths;
    /// <summary>
    /// Index into positions and paths of the spot the boss is at or jumping to; only StartJump sets
    /// it.
    /// </summary>
    private int pathNr;
    /// <summary>
    /// Landing spots used by StartJump; each y is one of the three floor heights, which DoJump
    /// compares exactly.
    /// </summary>
    private Vector2[] positions;
    /// <summary>
    /// Position numbers where a finished jump puts the boss into cover instead of idle.
    /// </summary>
    private int[] covers;
    private int randomPath;
    private bool hiding;
    private Easing jumpEase;
    /// <summary>
    /// Cycles 1..5 then 0 in Shoot to give successive bullets a repeating vertical spread.
    /// </summary>
    private int bulletVer;
    /// <summary>
    /// Burst length in frames; DoShoot fires every 6 frames up to this value and can shorten it
    /// when it turns mid-burst.
    /// </summary>
    private int shootLength;
    /// <summary>
    /// Step counter for StartShoot's 11-value cycle (1..10, then 0) that picks the next attack.
    /// </summary>
    private int shootRandom;
    /// <summary>
    /// Rotates the idle voice lines Horrors1..Horrors8.
    /// </summary>
    private int horrors;
    /// <summary>
    /// Counts non-bullet hurt comments so that only every fourth one, starting with the first, says
    /// Medic.
    /// </summary>
    private int sayMedic;

    /// <summary>
    /// Idle durations in frames before the boss moves; StartIdle steps through them in order.
    /// </summary>
    private int[] moveTimeArray;
    private int moveTimeNr;
    private int moveTime;
    /// <summary>
    /// Counts StartShoot calls made while the player is in cover; every second such call can switch
    /// to a thumper shot.
    /// </summary>
    private int coverTime;
    private SpriteObject skeleton;
    private int skeletonTime;
    private int shootTime;
    /// <summary>
    /// Counts frames the player spends just below the boss's y; read by CheckPlayerJumpShoot.
    /// </summary>
    private int playerJumpShoot;
    /// <summary>
    /// Set once the player's special remark has played, so it plays only once.
    /// </summary>
    private bool playerCommentPlayed;
    /// <summary>
    /// Floor the boss runs on in stage 1: 1 for y 240, 2 for y 304, 3 for y 368.
    /// </summary>
    private int runLevel;
    /// <summary>
    /// Frames spent running, used to space out hunting jumps toward the player's floor to more than
    /// 180 frames apart.
    /// </summary>
    private int huntPlayer;
    /// <summary>
    /// 0 while jumping between positions, 1 once the running stage begins; stage 1 also turns on
    /// grenade updates and screams in FrameEvent.
    /// </summary>
    private int stageNr;
    /// <summary>
    /// Raised by 10 on each hurt in stage 1; at 20 or more, DoRun tries a floor jump and
    /// StartJumpGap clears it.
    /// </summary>
    private int tryJumpFromShot;
    /// <summary>
    /// Frames since the last grenade volley; DoRun allows a new volley only after 400.
    /// </summary>
    private int lastThumper;
    /// <summary>
    /// Shot index within a volley; its /3 and %3 pick the distance band and the floor lane of each
    /// grenade.
    /// </summary>
    private int thumperShootNr;
    /// <summary>
    /// Pool of grenade sprites reused in ring order through thumperNr.
    /// </summary>
    private Thumper[] thumpers;
    private int thumperNr;
    /// <summary>
    /// Target and launch data worked out at frame 50 of a volley shot and used at frame 56 by
    /// StartThumperBullet.
    /// </summary>
    private NextShot nextShot;
    /// <summary>
    /// Time.time of the last stage-1 scream; DoScream waits at least 2 seconds after it.
    /// </summary>
    private float screamTime;
    /// <summary>
    /// Frames of silence counted by DoScream before the next scream.
    /// </summary>
    private int silcenceTime;
    /// <summary>
    /// Floor offset for each lane (shotNr % 3): one floor up, same floor, one floor down, in
    /// 64-pixel floor steps.
    /// </summary>
    private int[] thumperPosY = new int[]
    {
        -1,
        0,
        1
    };

    /// <summary>
    /// Per-lane values copied into each launched grenade's explodeY, indexed the same way as
    /// thumperPosY.
    /// </summary>
    private int[] thumperExplodeY = new int[]
    {
        240,
        304,
        368
    };

    /// <summary>
    /// Allows one stop-and-shoot turn per running leg; cleared after gap jumps, completed turns and
    /// finished volleys.
    /// </summary>
    private bool runTurned;
    /// <summary>
    /// Pool size; with thumperMax 8 a volley fires shots 0 through 8, which is nine grenades.
    /// </summary>
    private int thumperCount = 9;
    private int thumperMax = 8;
    /// <summary>
    /// Areas paired by index with materials; TestExplosion uses the first area containing a blast
    /// to choose the debris version.
    /// </summary>
    private Rect[] materialRects;
    private int[] materials;
    /// <summary>
    /// Next Contact clip number for DoScream; it starts at 3 and wraps from 9 back to 1.
    /// </summary>
    private int stage2Screams = 3;
    /// <summary>
    /// Loads this boss's sounds, animations, jump graph, positions and grenade pool, then waits
    /// behind the door for the player to enter.
    /// </summary>
    public EnemyMurdoch(Main inMain, int inX, int inY) : base()
    {
        SetEnemyVars(inMain, inX, inY, "EnemyMurdoch");
        SetHurtControl(128f);
        SetIntroMoveIn(-100, 60);
        snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
        snd.AddLevelClip("EnemyM16Loop", "Audio/Enemies/Enemies/EnemyM16Loop");
        snd.AddLevelClip("EnemyM16End", "Audio/Enemies/Enemies/EnemyM16End");
        snd.AddLevelClip("Sawed_Off_Load1", "Audio/Enemies/Enemies/Sawed_Off_Load1");
        snd.AddLevelClip("Sawed_Off_Load2", "Audio/Enemies/Enemies/Sawed_Off_Load2");
        snd.AddLevelClip("Effects/Environment/DoorSliding", "Audio/Effects/Environment/DoorSliding");
        // Contact1..9 serve both StartShoot's burst calls and DoScream's stage-1 cycle.
        for (int i = 1; i <= 9; i++)
        {
            snd.AddLevelClip("Contact" + i, voiceAddress + "Contact" + i);
        }
        snd.AddLevelClip("Medic", voiceAddress + "Medic");
        for (int i = 1; i <= 8; i++)
        {
            snd.AddLevelClip("Horrors" + i, voiceAddress + "Horrors" + i);
        }
        for (int i = 1; i <= 2; i++)
        {
            snd.AddLevelClip("Attack" + i + enemyVersion, voiceAddress + "Attack" + i);
        }
        SetEmoticonVars(4f, -50f, 160);
        emoPos[0] = new Vector2(-1f, -39f);
        emoPos[1] = new Vector2(-15f, -21f);
        emoPos[2] = new Vector2(-24f, -9f);
        emoPos[3] = new Vector2(-3f, -46f);
        emoPos[4] = new Vector2(14f, -41f);
        emoPos[5] = new Vector2(0f, -45f);
        emoPos[6] = new Vector2(-1f, -47f);
        emoPos[7] = new Vector2(-1f, -47f);
        emoPos[8] = new Vector2(3f, -45f);
        emoPos[9] = new Vector2(5f, -44f);
        emoPos[10] = new Vector2(7f, -49f);
        emoPos[11] = new Vector2(4f, -38f);
        emoPos[12] = new Vector2(2f, -45f);
        emoPos[13] = new Vector2(7f, -43f);
        emoPos[14] = new Vector2(7f, -43f);
        emoPos[15] = new Vector2(6f, -43f);
        emoPos[16] = new Vector2(7f, -43f);
        emoPos[17] = new Vector2(7f, -43f);
        emoPos[18] = new Vector2(6f, -43f);
        emoPos[19] = new Vector2(2f, -46f);
        emoPos[24] = new Vector2(-6f, -47f);
        emoPos[28] = new Vector2(-5f, -47f);
        emoPos[29] = new Vector2(-4f, -44f);
        emoPos[30] = new Vector2(3f, -44f);
        emoPos[31] = new Vector2(3f, -44f);
        emoPos[32] = new Vector2(3f, -44f);
        emoPos[33] = new Vector2(3f, -44f);
        emoPos[34] = new Vector2(3f, -44f);
        emoPos[35] = new Vector2(3f, -44f);
        emoPos[36] = new Vector2(0f, -44f);
        emoPos[37] = new Vector2(0f, -44f);
        emoPos[38] = new Vector2(5f, -43f);
        emoPos[39] = new Vector2(5f, -43f);
        emoPos[40] = new Vector2(5f, -43f);
        emoPos[41] = new Vector2(5f, -43f);
        SetPlayerStartPos(5356f, 368f, 1);
        SetHiddenRect(new Rect(5168f, 64f, 64f, 320f));
        anims.Add("door", new[]
        {
            20,
            1000
        });
        anims.Add("intro", new[]
        {
            21,
            10,
            22,
            10,
            23,
            10,
            10,
            10,
            900,
            1000
        });
        anims.Add("idle", new[]
        {
            6,
            10,
            7,
            10,
            8,
            10,
            9,
            10,
            8,
            10,
            7,
            10
        });
        anims.Add("introtalk", new[]
        {
            8,
            10,
            9,
            130,
            900,
            1000
        });
        anims.Add("land", new[]
        {
            11,
            1000
        });
        anims.Add("jump", new[]
        {
            10,
            1000
        });
        anims.Add("cover", new[]
        {
            12,
            6,
            19,
            1000
        });
        anims.Add("toidle", new[]
        {
            12,
            10,
            900,
            1000
        });
        anims.Add("attack1", new[]
        {
            12,
            10,
            3,
            10,
            4,
            10,
            5,
            10,
            3,
            10,
            900,
            1000
        });
        anims.Add("toshoot", new[]
        {
            13,
            1000
        });
        anims.Add("aftershoot", new[]
        {
            5,
            12,
            12,
            12,
            900,
            1000
        });
        anims.Add("thumperload", new[]
        {
            13,
            4,
            15,
            6,
            16,
            10,
            17,
            5,
            18,
            10,
            16,
            5,
            15,
            1000
        });
        anims.Add("reload", new[]
        {
            15,
            3,
            16,
            4,
            17,
            5,
            18,
            5,
            16,
            5,
            15,
            4
        });
        anims.Add("thumpershoot", new[]
        {
            13,
            6,
            14,
            4,
            15,
            6,
            13,
            1000
        });
        anims.Add("upthumpershoot", new[]
        {
            36,
            6,
            37,
            4,
            36,
            6,
            15,
            1000
        });
        anims.Add("downthumpershoot", new[]
        {
            38,
            6,
            39,
            4,
            38,
            6,
            15,
            1000
        });
        anims.Add("shoot", new[]
        {
            14,
            3,
            13,
            3
        });
        anims.Add("closeattack", new[]
        {
            3,
            10,
            4,
            10,
            5,
            10,
            3,
            10,
            900,
            1000
        });
        anims.Add("dying", new[]
        {
            0,
            125,
            1,
            20,
            2,
            1000
        });
        anims.Add("run", new[]
        {
            30,
            6,
            31,
            6,
            32,
            4,
            33,
            6,
            34,
            6,
            35,
            4
        });
        anims.Add("turn", new[]
        {
            28,
            1000
        });
        // Example: from position 0 at (5696, 304) the boss can land on 7 or 11 on the same floor,
        // 9 or 10 above (y 240) and 1 or 2 below (y 368). Every entry has a non-empty same list,
        // so MoveRandomNext always has at least one target.
        paths = new JumpPath[15];
        paths[0] = SetJumpPath(new[]
            {
                7,
                11
            }, new[]
            {
                9,
                10
            }, new[]
            {
                1,
                2
            });
        paths[1] = SetJumpPath(new[]
            {
                6,
                2
            }, new[]
            {
                7,
                0
            }, null);
        paths[2] = SetJumpPath(new[]
            {
                1,
                12
            }, new[]
            {
                0,
                11
            }, null);
        paths[3] = SetJumpPath(new[]
            {
                12
            }, null, new[]
            {
                12
            });
        paths[4] = SetJumpPath(new[]
            {
                13
            }, null, new[]
            {
                5,
                14
            });
        paths[5] = SetJumpPath(new[]
            {
                14
            }, new[]
            {
                4
            }, new[]
            {
                8,
                6
            });
        paths[6] = SetJumpPath(new[]
            {
                1,
                14
            }, new[]
            {
                14,
                7
            }, null);
        paths[7] = SetJumpPath(new[]
            {
                14,
                0
            }, new[]
            {
                13,
                9
            }, new[]
            {
                6,
                1
            });
        paths[8] = SetJumpPath(new[]
            {
                5
            }, new[]
            {
                5
            }, null);
        paths[9] = SetJumpPath(new[]
            {
                13,
                10
            }, null, new[]
            {
                0,
                7
            });
        paths[10] = SetJumpPath(new[]
            {
                9
            }, null, new[]
            {
                0,
                11
            });
        // new int[1] holds a single 0, so position 11's only same-floor target is position 0.
        paths[11] = SetJumpPath(new int[1], new[]
            {
                10
            }, new[]
            {
                2,
                12
            });
        paths[12] = SetJumpPath(new[]
            {
                2
            }, new[]
            {
                11,
                3
            }, null);
        paths[13] = SetJumpPath(new[]
            {
                4,
                9
            }, null, new[]
            {
                14,
                7
            });
        paths[14] = SetJumpPath(new[]
            {
                5,
                7
            }, new[]
            {
                4
            }, new[]
            {
                6
            });
        positions = new Vector2[15];
        positions[0] = new Vector2(5696f, 304f);
        positions[1] = new Vector2(5634f, 368f);
        positions[2] = new Vector2(5768f, 368f);
        positions[3] = new Vector2(5978f, 304f);
        positions[4] = new Vector2(5464f, 240f);
        positions[5] = new Vector2(5416f, 304f);
        positions[6] = new Vector2(5522f, 368f);
        positions[7] = new Vector2(5590f, 304f);
        positions[8] = new Vector2(5365f, 368f);
        positions[9] = new Vector2(5694f, 240f);
        positions[10] = new Vector2(5780f, 240f);
        positions[11] = new Vector2(5800f, 304f);
        positions[12] = new Vector2(5882f, 368f);
        positions[13] = new Vector2(5576f, 240f);
        positions[14] = new Vector2(5506f, 304f);
        // StartIdle increments moveTimeNr before indexing, so idles after the first use 40, 200,
        // 60, 40 and so on; the first idle uses the 40 set below.
        moveTimeArray = new[]
        {
            60,
            40,
            200
        };
        moveTimeNr = 0;
        moveTime = 40;
        covers = new[]
        {
            1,
            2,
            3
        };
        // The boss starts drawn with the door frame and waits for the base entrance logic, which
        // uses the entrance rect set below.
        enemy.SetSprite(frames[20]);
        enemy.SetPos(x - 28f, y - 65f);
        enemy.SetLayer("Enemies2");
        SetAnim("door");
        SetEntranceRect(new Rect(5158f, 0f, 1000f, 500f));
        status = "waitEntrance";
        jumpEase = new Easing(0f);
        skeletonTime = 0;
        // Separate sprite drawn behind the boss at sort order -80; the intro swaps its frames.
        skeleton = new SpriteObject(main, "MurdochSkeleton");
        skeleton.SetLayer("Enemies2");
        skeleton.SetSortingOrder(-80);
        skeleton.SetPos(x - 87f, y - 89f);
        skeleton.SetActive(true);
        skeleton.SetSprite(frames[25]);
        SetHitSize(10, 10, 40, 0, true);
        // Each pool slot gets its own sprite up front; StartThumperBullet only repositions and
        // shows them.
        thumpers = new Thumper[thumperCount];
        for (int j = 0; j < thumperCount; j++)
        {
            Thumper item = new Thumper();
            item.sprite = new SpriteObject(main, "thumper", null, 0, 0, null, "Effects");
            thumpers[j] = item;
        }
        nextShot = default(NextShot);
        materialRects = new[]
        {
            new Rect(5565f, 244f, 70f, 62f),
            new Rect(5296f, 304f, 47f, 71f),
            new Rect(5567f, 244f, 240f, 64f),
            new Rect(5888f, 244f, 109f, 64f),
            new Rect(5597f, 182f, 134f, 60f),
            new Rect(5396f, 308f, 438f, 68f)
        };
        materials = new[]
        {
            8,
            6,
            7,
            7,
            2,
            3
        };
        // If os.levelPersistentFlags already holds the flag, a new instance starts with the remark
        // marked as played.
        playerCommentPlayed = os.levelPersistentFlags.Contains("MurdochSpecialComment");
        enemy.SetSortingOrder(-100);
    }

    /// <summary>
    /// The grenade update and screams run after the status dispatch whenever stageNr is above 0, so
    /// grenades already in flight keep moving during dying.
    /// </summary>
    public override bool FrameEvent()
    {
        time++;
        CheckHitFlash();
        PanVoice();
        player = os.GetClosestPlayer(x, y, true);
        if (status == PLAY)
        {
            DoPlay();
        }
        else if (status == "startPlay")
        {
            DoStartPlay();
        }
        else if (status == "dying")
        {
            DoDying();
        }
        else if (status == "waitEntrance")
        {
            DoWaitEntrance();
        }
        else if (status == "intro")
        {
            DoIntro();
        }
        if (stageNr > 0)
        {
            DoThumpers();
            DoScream();
        }
        return base.FrameEvent();
    }

    protected override void DoIntro()
    {
        // The base intro runs first; nothing here runs once it has reached fadeOut.
        base.DoIntro();
        if (introStatus == "fadeOut")
        {
            return;
        }
        if (introStatus == "startBountyMusic" && time == 29)
        {
            SetDir(-1);
        }
        skeletonTime++;
        // Skeleton timing counts from the intro's start: the door sound plays at 180 frames and
        // the landing dust and thud at 230.
        if (skeletonTime == 180)
        {
            snd.PlayLevelNoDuck("Effects/Environment/DoorSliding");
        }
        if (skeletonTime == 230)
        {
            os.AddLandEffect((int) x - 12, (int) y, -1);
            os.AddLandEffect((int) x + 12, (int) y, -1);
            snd.PlayLevelNoDuck("BountyLanding");
        }
        if (introStatus == "startBountyMusic")
        {
            // The skeleton sprite steps through frames 26 and 27; StartPlay sets 27 directly so
            // both paths end on the same frame.
            if (time == 406)
            {
                skeleton.SetSprite(frames[26]);
            }
            if (time == 412)
            {
                skeleton.SetSprite(frames[27]);
            }
        }
    }

    public override void StartPlay()
    {
        base.StartPlay();
        skeleton.SetSprite(frames[27]);
    }

    /// <summary>
    /// A one-frame step into PLAY that also zeroes time for the first idle.
    /// </summary>
    private void DoStartPlay()
    {
        UpdateAnim();
        status = PLAY;
        time = 0;
    }

    private void DoPlay()
    {
        DoHurtControlFrameEvent();
        // When a hit leaves health at zero or below, time-- cancels this frame's increment and the
        // behavior dispatch is skipped, so the boss holds still.
        if (CheckShot() && health <= 0)
        {
            time--;
        }
        else
        {
            if (playStatus == "idle")
            {
                DoIdle();
            }
            else if (playStatus == "jump")
            {
                DoJump();
            }
            else if (playStatus == "thumper")
            {
                DoThumper();
            }
            else if (playStatus == "shoot")
            {
                DoShoot();
            }
            else if (playStatus == "waitshoot")
            {
                DoWaitShoot();
            }
            else if (playStatus == "cover")
            {
                DoCover();
            }
            else if (playStatus == "closeattack")
            {
                DoCloseAttack();
            }
            else if (playStatus == "run")
            {
                DoRun();
            }
            else if (playStatus == "turn")
            {
                DoTurn();
            }
            else if (playStatus == "jumpgap")
            {
                DoJumpGap();
            }
            else if (playStatus == "spray")
            {
                DoSprayThumper();
            }
            else if (playStatus == "stop")
            {
                DoTurn();
            }
            else if (playStatus == "stopshoot")
            {
                DoStopShoot();
            }
            UpdateAnim();
        }
        enemyHealthbar.BossFrameEvent();
    }

    /// <summary>
    /// Cover lasts up to 180 frames; leaving it by any path puts the sprite back on layer Enemies1
    /// at order 0, undoing the layer set in DoJump.
    /// </summary>
    private void DoCover()
    {
        if (CheckCloseAttack())
        {
            enemy.SetLayer("Enemies1");
            enemy.SetSortingOrder(0);
            InCover = false;
            StartCloseAttack();
            return;
        }
        if (time >= 180)
        {
            enemy.SetLayer("Enemies1");
            enemy.SetSortingOrder(0);
            StartIdle();
            InCover = false;
        }
        // Checked at frames 59, 119 and 179, so the boss peeks out to fire at most once a second
        // while hidden.
        if (time % 60 == 59 && PlayerInSight(true))
        {
            StartWaitShoot();
            return;
        }
    }

    /// <summary>
    /// Passes 40 and 25, plus the modifiers, to the base check with offsets -15 and dir * 18; for
    /// example CheckCloseAttack(-20) passes 20 and 25.
    /// </summary>
    protected bool CheckCloseAttack(int inXModified = 0, int inYModified = 0)
    {
        return CheckCloseAttack(40 + inXModified, 25 + inYModified, -15, dir * 18);
    }

    private void StartCloseAttack()
    {
        SetAnim("closeattack");
        playStatus = "closeattack";
        time = 0;
    }

    /// <summary>
    /// Frame 1 plays the swoosh, frame 10 lands the kick, and after 60 frames the boss returns to
    /// running in stage 1 or to idle in stage 0.
    /// </summary>
    private void DoCloseAttack()
    {
        if (time == 1)
        {
            snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX());
        }
        // The range is checked again at the hit frame with a slightly larger box (45 by 30), so a
        // player who stepped away in the meantime is not hit.
        if (time == 10 && CheckCloseAttack(5, 5))
        {
            // The kick is placed 10 pixels toward the boss from the player and 20 up.
            os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * dir, player.locY - 20f, 2f, -2f));
        }
        if (time > 60)
        {
            if (stageNr == 1)
            {
                StartRun(runLevel);
                return;
            }
            StartIdle();
        }
    }

    /// <summary>
    /// Each idle takes the next moveTimeArray entry, so the wait before moving changes from one
    /// idle to the next.
    /// </summary>
    private void StartIdle()
    {
        playStatus = "idle";
        SetAnim("idle");
        time = 0;
        moveTimeNr++;
        moveTime = moveTimeArray[moveTimeNr % 3];
    }

    /// <summary>
    /// Returns true after starting a jump. The band player.locY in (y, y + 30) is the player just
    /// below the boss's feet. More than 50 frames there, with more than 20 frames into the state,
    /// force a move; the counter is not reset when the player leaves the band.
    /// </summary>
    private bool CheckPlayerJumpShoot()
    {
        if (player.locY > y && player.locY < y + 30f)
        {
            playerJumpShoot++;
            if (playerJumpShoot > 50 && time > 20)
            {
                playerJumpShoot = 0;
                MoveRandomNext();
                return true;
            }
        }
        // Below 60% health every call forces a jump. In stage 0, the landing of that jump starts
        // the running stage.
        if (health < startHealth * 0.6f)
        {
            MoveRandomNext();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checked in order each frame: close kick, a 10-frame settle, moving once moveTime passes and
    /// the voice is silent, a forced jump, shooting when the player is in sight, then idle chatter.
    /// </summary>
    private void DoIdle()
    {
        if (CheckCloseAttack())
        {
            StartCloseAttack();
            return;
        }
        if (time < 10)
        {
            return;
        }
        if (time > moveTime && !voice.IsPlaying())
        {
            MoveTowardsPlayer();
            return;
        }
        if (CheckPlayerJumpShoot())
        {
            return;
        }
        if (PlayerInSight(true))
        {
            StartWaitShoot();
            return;
        }
        if (time > 20 && !voice.IsPlaying())
        {
            // horrors % 8 + 1 cycles Horrors1..Horrors8, one line each time the voice falls
            // silent.
            int inClipNr = horrors % 8 + 1;
            PlayVoice("Horrors" + inClipNr);
            horrors++;
        }
    }

    /// <summary>
    /// Timeline: frames 1..10 crouch in the land pose set by StartJump, 11..50 fly one fortieth of
    /// the distance per frame, 50 lands, 58 adds the second dust puff, and 60 decides the next
    /// state.
    /// </summary>
    private void DoJump()
    {
        if (time == 10)
        {
            SetAnim("jump");
            // Set only while airborne and cleared at frame 60.
            dontDie = true;
        }
        if (time > 10 && time < 51)
        {
            // The ease rises 0 to 30 over the first 20 flight frames; at frame 30 it restarts from
            // 30 down to 0, drawing the boss higher than its x/y track.
            yOffset = jumpEase.FrameEvent();
            if (time == 30)
            {
                jumpEase.Start(30f, 0f, 20, false, true, false);
            }
            x += speedX;
            y += speedY;
            enemy.SetPos(x, y - yOffset);
        }
        if (time == 50)
        {
            // Snapping to the exact target removes float drift from 40 additions, so the y ==
            // 240/304/368 tests below can match.
            x = toX;
            y = toY;
            enemy.SetPos(x, y);
            SetAnim("land");
            os.AddLandEffect((int) x - 10, (int) y, -1);
            snd.PlayLevelNoDuck("BountyLanding");
            // Positive speedY means the jump went down a floor, and only that shakes the camera.
            if (speedY > 0f)
            {
                os.BounceCam(1f, 4f);
            }
        }
        if (time == 58)
        {
            os.AddLandEffect((int) x + 10, (int) y, 1);
        }
        if (time != 60)
        {
            return;
        }
        dontDie = false;
        time = 0;
        speedX = 0f;
        speedY = 0f;
        // The switch to stage 1 happens only here, at a landing, and the boss starts running on
        // the floor it landed on.
        if (stageNr == 0 && health < startHealth * 0.6f)
        {
            stageNr = 1;
            runTurned = false;
            if (y == 240f)
            {
                StartRun(1);
                return;
            }
            if (y == 304f)
            {
                StartRun(2);
                return;
            }
            if (y == 368f)
            {
                StartRun(3);
                return;
            }
        }
        // Landing on a cover position hides the boss behind scenery by moving it to layer Enemies2
        // at order -100.
        if (Array.IndexOf(covers, pathNr) != -1)
        {
            LookAtPlayer();
            enemy.SetLayer("Enemies2");
            enemy.SetSortingOrder(-100);
            SetAnim("cover");
            playStatus = "cover";
            InCover = true;
            return;
        }
        StartIdle();
    }

    private void StartThumper()
    {
        time = 0;
        SetAnim("thumperload");
        LookAtPlayer();
        playStatus = "thumper";
    }

    /// <summary>
    /// Single aimed grenade used in stage 0: load sounds at frames 15 and 30, a last turn toward
    /// the player at 40, fire at 50, and the wait-to-shoot state at 85.
    /// </summary>
    private void DoThumper()
    {
        if (CheckCloseAttack())
        {
            StartCloseAttack();
            return;
        }
        if (time == 15)
        {
            snd.PlayLevelGameSound("Sawed_Off_Load1", x - os.GetPlayerCenterX());
        }
        if (time == 30)
        {
            snd.PlayLevelGameSound("Sawed_Off_Load1", x - os.GetPlayerCenterX());
        }
        if (time == 40)
        {
            LookAtPlayer();
        }
        if (time == 50)
        {
            SetAnim("thumpershoot");
            snd.PlayLevelGameSound("Thumper", x - os.GetPlayerCenterX());
            Bullet bullet = gfx.GetBullet();
            // Vertical launch speed: -1 by default, -2 when the player is more than 210 away, and
            // +1 when the player is lower and within 220 (the last test wins). Example: a player
            // 230 away on a lower floor gets -2.
            float num = -1f;
            if (Mathf.Abs(player.locX - x) > 210f)
            {
                num = -2f;
            }
            if (player.locY > y && Mathf.Abs(player.locX - x) < 220f)
            {
                num = 1f;
            }
            bullet.Start(3, x + 28 * enemy.direction, y - 26f, 5 * enemy.direction, num, enemy.direction, 0, player.weaponDamage, null, 9, 400);
            os.effects.AddEffect("thumperfire", 4, bullet.x, bullet.y, 0f, 0f, dir, null, "Effects", 50);
            bullet.SetLiveOffScreen();
            os.bulletArray.Add(bullet);
            os.bulletLength++;
        }
        if (time >= 85)
        {
            StartWaitShoot();
        }
    }

    /// <summary>
    /// Faces the player and gives DoWaitShoot a fresh 20-frame wind-up.
    /// </summary>
    private void StartWaitShoot()
    {
        LookAtPlayer();
        playStatus = "waitshoot";
        time = 0;
    }

    /// <summary>
    /// Fires only after 20 frames and once the current voice line has ended, so a spoken line
    /// always finishes before the burst.
    /// </summary>
    private void DoWaitShoot()
    {
        if (time >= 20 && !voice.IsPlaying())
        {
            InCover = false;
            enemy.SetLayer("Enemies1");
            StartShoot();
        }
    }

    /// <summary>
    /// A player behind cover draws a thumper shot every second call, if in sight. Otherwise
    /// shootRandom steps 1..10 then 0: 1..6 give 30-frame bursts, 7 and 10 move, 8 and 9 give 240-
    /// and 300-frame bursts with a call-out, and 0 fires a thumper.
    /// </summary>
    private void StartShoot()
    {
        if (player.PlayerInCover())
        {
            coverTime++;
            if (coverTime > 1)
            {
                coverTime = 0;
                if (PlayerInSight(true))
                {
                    StartThumper();
                    return;
                }
            }
        }
        shootRandom++;
        if (shootRandom > 10)
        {
            shootRandom = 0;
        }
        switch (shootRandom)
        {
            case 0:
                StartThumper();
                break;
            case 7:
            case 10:
                MoveTowardsPlayer();
                break;
            default:
                shootLength = 30;
                ToShoot();
                break;
            case 8:
                shootLength = 240;
                if (!voice.IsPlaying())
                {
                    PlayVoice("Contact2");
                }
                ToShoot();
                break;
            case 9:
                shootLength = 300;
                if (!voice.IsPlaying())
                {
                    PlayVoice("Contact3");
                }
                ToShoot();
                break;
        }
    }

    private void ToShoot()
    {
        time = 0;
        SetAnim("toshoot");
        playStatus = "shoot";
        LookAtPlayer();
    }

    /// <summary>
    /// Handles the M16 burst, including turning around mid-burst, then waits and returns to idle.
    /// </summary>
    private void DoShoot()
    {
        if (CheckCloseAttack(-20))
        {
            StopM16();
            StartCloseAttack();
            return;
        }
        // time only reaches 0 here after a mid-burst turn set it to -19; the boss then flips and
        // goes back to the aiming pose.
        if (time == 0 && animVer == "turn")
        {
            SetDir(-dir);
            SetAnim("toshoot");
        }
        if (time < 6)
        {
            return;
        }
        if (time == 6)
        {
            StartSoundLoop("EnemyM16Loop", "EnemyM16End");
            SetAnim("shoot");
        }
        // Fires every 6 frames up to shootLength; for example a 30-frame burst fires at 6, 12, 18,
        // 24 and 30.
        if (time % 6 == 0 && time < shootLength + 1)
        {
            // A frame divisible by both 6 and 32 is a multiple of 96, so only bursts of 108 frames
            // or more can turn.
            if (time % 32 == 0 && shootLength - time >= 12)
            {
                int num = ((x > player.locX) ? (-1) : 1);
                if (num != dir && Mathf.Abs(x - player.locX) > 20f)
                {
                    SetAnim("turn");
                    // The burst keeps its remaining length. Example: shootLength 240 and turning
                    // at 96 leaves 144, and after 19 frames of turn plus the 6-frame wind-up it
                    // fires again up to time 144.
                    shootLength -= time;
                    time = -19;
                    Debug.Log("shootTime:" + shootLength);
                    StopM16();
                    return;
                }
            }
            Shoot();
        }
        // At frame 110 of a long burst, a random player in play says the special remark once, and
        // the level flag keeps it from repeating.
        if (time == 110 && !playerCommentPlayed && !snd.PlayerVoiceIsPlaying())
        {
            Player randomPlayer = os.GetRandomPlayer();
            if (randomPlayer.InPlay())
            {
                playerCommentPlayed = true;
                os.levelPersistentFlags.Add("MurdochSpecialComment");
                snd.PlayPlayerLevelClip(randomPlayer, "special", false, true, true, "Murdoch1");
            }
        }
        // shootLength + 5 drops the gun and stops the loop; shootLength + 65 returns to idle.
        if (time == shootLength + 5)
        {
            SetAnim("idle");
            StopM16();
        }
        if (time == shootLength + 65)
        {
            StopM16();
            StartIdle();
        }
        else if (time <= shootLength || !CheckPlayerJumpShoot())
        {
            if (player.locY > y && player.locY < y + 30f)
            {
                playerJumpShoot++;
            }
        }
    }

    /// <summary>
    /// Fires one M16 bullet with a spread that repeats every six shots, plus muzzle flash and a
    /// falling shell.
    /// </summary>
    private void Shoot()
    {
        // Vertical speeds after * 2.5 run 0.75, 1, 0.5, -0.75, 0, -0.5; in stage 1 the * 0.4
        // narrows them, for example 0.3 becomes 0.3 after both factors instead of 0.75.
        float num = 0f;
        bulletVer++;
        if (bulletVer == 1)
        {
            num = 0.3f;
        }
        else if (bulletVer == 2)
        {
            num = 0.4f;
        }
        else if (bulletVer == 3)
        {
            num = 0.2f;
        }
        else if (bulletVer == 4)
        {
            num = -0.3f;
        }
        else if (bulletVer == 5)
        {
            num = 0f;
        }
        else
        {
            bulletVer = 0;
            num = -0.2f;
        }
        if (stageNr > 0)
        {
            num *= 0.4f;
        }
        int num2 = enemy.direction;
        os.AddEnemyBullet(21, x + 29 * num2, y - 27f, 10 * num2, num * 2.5f, num2, 1004, gameValues.GetEnemyWeaponPower("m16"));
        os.effects.AddEffect("gunfire2", 2, x + 28 * num2, y - 28f, 0f, 0f, num2);
        // The shell is thrown back against the facing direction, and half of speedY is added to
        // its upward speed.
        os.flyingObjects.StartShell(2, x + 6 * num2, y - 28f, -(1.5f + UnityEngine.Random.value * 1f) * num2,
                                 -(1.5f + UnityEngine.Random.value * 2f) + speedY * 0.5f);
    }

    /// <summary>
    /// While idle, a hit makes the boss jump away when os.GetRandomNumber() is above 0.6 and
    /// otherwise start shooting. In stage 1 each hit adds 10, so two hits make DoRun try a floor
    /// jump.
    /// </summary>
    protected override void ReactFromHurt(string inVer, int inVal)
    {
        if (playStatus == "idle")
        {
            if (os.GetRandomNumber() > 0.6f)
            {
                MoveRandomNext();
            }
            else
            {
                StartWaitShoot();
            }
        }
        else if (stageNr == 1)
        {
            tryJumpFromShot += 10;
        }
    }

    /// <summary>
    /// The end sound plays only if a loop was running, so calling this repeatedly does not repeat
    /// the tail.
    /// </summary>
    private void StopM16(bool inStopVoice = false)
    {
        if (audioLoop)
        {
            snd.PlayLevelGameSound("EnemyM16End", x - os.GetPlayerCenterX());
        }
        StopSoundLoopInstant(inStopVoice);
    }

    /// <summary>
    /// Pools every neighbour of the current position across all three floors and picks one with
    /// Random.Range, whose int upper bound is exclusive.
    /// </summary>
    private void MoveRandomNext()
    {
        StopM16();
        List<int> list = new List<int>();
        JumpPath jumpPath = paths[pathNr];
        if (jumpPath.same != null)
        {
            int num = jumpPath.same.Length;
            for (int i = 0; i < num; i++)
            {
                list.Add(jumpPath.same[i]);
            }
        }
        if (jumpPath.up != null)
        {
            int num2 = jumpPath.up.Length;
            for (int i = 0; i < num2; i++)
            {
                list.Add(jumpPath.up[i]);
            }
        }
        if (jumpPath.down != null)
        {
            int num3 = jumpPath.down.Length;
            for (int i = 0; i < num3; i++)
            {
                list.Add(jumpPath.down[i]);
            }
        }
        randomPath++;
        int count = list.Count;
        StartJump(list[UnityEngine.Random.Range(0, count)]);
    }

    /// <summary>
    /// Climbs when the player is higher (smaller y), drops when lower, otherwise stays on the
    /// floor, choosing randomly within that group.
    /// </summary>
    private void MoveTowardsPlayer()
    {
        JumpPath jumpPath = paths[pathNr];
        List<int> list = new List<int>();
        if (y > player.locY && jumpPath.up != null)
        {
            int num = jumpPath.up.Length;
            for (int i = 0; i < num; i++)
            {
                list.Add(jumpPath.up[i]);
            }
            StartJump(list[UnityEngine.Random.Range(0, num)]);
            return;
        }
        if (y < player.locY && jumpPath.down != null)
        {
            int num2 = jumpPath.down.Length;
            for (int i = 0; i < num2; i++)
            {
                list.Add(jumpPath.down[i]);
            }
            StartJump(list[UnityEngine.Random.Range(0, num2)]);
            return;
        }
        if (jumpPath.same != null)
        {
            int num3 = jumpPath.same.Length;
            for (int i = 0; i < num3; i++)
            {
                list.Add(jumpPath.same[i]);
            }
            StartJump(list[UnityEngine.Random.Range(0, num3)]);
            return;
        }
        MoveRandomNext();
    }

    private bool MoveToCoverIfAvailable()
    {
        JumpPath jumpPath = paths[pathNr];
        if (jumpPath.same != null)
        {
            int num = jumpPath.same.Length;
            for (int i = 0; i < num; i++)
            {
                int num2 = jumpPath.same[i];
                if (Array.IndexOf(covers, num2) != -1)
                {
                    StartJump(num2);
                    return true;
                }
            }
        }
        if (jumpPath.up != null)
        {
            int num3 = jumpPath.up.Length;
            for (int i = 0; i < num3; i++)
            {
                int num4 = jumpPath.up[i];
                if (Array.IndexOf(covers, num4) != -1)
                {
                    StartJump(num4);
                    return true;
                }
            }
        }
        if (jumpPath.down != null)
        {
            int num5 = jumpPath.down.Length;
            for (int i = 0; i < num5; i++)
            {
                int num6 = jumpPath.down[i];
                if (Array.IndexOf(covers, num6) != -1)
                {
                    StartJump(num6);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Speeds are a fortieth of the distance because DoJump moves the boss for exactly 40 frames. A
    /// jump with zero x distance faces left.
    /// </summary>
    private void StartJump(int inPath)
    {
        pathNr = inPath;
        playStatus = "jump";
        time = 0;
        toX = positions[pathNr].x;
        toY = positions[pathNr].y;
        // Starts the rising half of the hop; DoJump starts the falling half at frame 30.
        jumpEase.Start(0f, 30f, 20, false, false, true);
        speedX = (toX - x) / 40f;
        speedY = (toY - y) / 40f;
        if (speedX > 0f)
        {
            SetDir(1);
        }
        else
        {
            SetDir(-1);
        }
        SetAnim("land");
    }

    /// <summary>
    /// Only in stage 0, at most once every 3000 ms (Time.time * 1000). A non-bullet hit says Medic
    /// on the 1st, 5th, 9th... such hit; other hits alternate Hurt1 and Hurt2 if the voice is free.
    /// </summary>
    protected override void CommentHurt(string inVer, int inVal)
    {
        if (stageNr > 0)
        {
            return;
        }
        float num = Time.time * 1000f;
        if (!(num > voiceTime + 3000f))
        {
            return;
        }
        // The timestamp is taken even when no line ends up playing, so the 3-second gap still
        // applies.
        voiceTime = num;
        if (inVer != "bullet")
        {
            sayMedic++;
            if (sayMedic % 4 == 1)
            {
                PlayVoice("Medic");
                return;
            }
        }
        hurtCount++;
        int num2 = hurtCount % 2 + 1;
        if (!voice.IsPlaying())
        {
            PlayVoice("Hurt" + num2 + enemyVersion, false, true, null);
        }
    }

    /// <summary>
    /// Stops the gun loop and the voice, then releases the helper sprites and grenade pool; after
    /// this FrameEvent must not run again.
    /// </summary>
    public override void Kill()
    {
        StopM16(true);
        base.Kill();
        paths = null;
        positions = null;
        covers = null;
        jumpEase = null;
        skeleton.Kill();
        skeleton = null;
        KillThumpers();
    }

    /// <summary>
    /// Stage-1 taunts: once the voice is silent and 2 seconds have passed since the last one, 80
    /// counted frames must pass; the count carries over if the voice interrupts.
    /// </summary>
    private void DoScream()
    {
        if (health < 1)
        {
            return;
        }
        if (!voice.IsPlaying() && Time.time > screamTime + 2f)
        {
            silcenceTime++;
            if (silcenceTime < 80)
            {
                return;
            }
            silcenceTime = 0;
            PlayVoice("Contact" + stage2Screams);
            screamTime = Time.time;
            // Clips go Contact3..9 and then 1..9 repeatedly.
            stage2Screams++;
            if (stage2Screams > 9)
            {
                stage2Screams = 1;
            }
        }
    }

    private JumpPath SetJumpPath(int[] inSame, int[] inUp, int[] inDown)
    {
        JumpPath jumpPath = new JumpPath();
        jumpPath.same = inSame;
        jumpPath.up = inUp;
        jumpPath.down = inDown;
        return jumpPath;
    }

    /// <summary>
    /// The gun loop starts only if it is not already running, so coming back to run does not
    /// restart the sound.
    /// </summary>
    private void StartRun(int inRunLevel)
    {
        runLevel = inRunLevel;
        SetAnimAndStatus("run");
        if (!audioLoop)
        {
            StartSoundLoop("EnemyM16Loop", "EnemyM16End");
        }
    }

    /// <summary>
    /// The stop uses DoTurn's slide; when speedX reaches 0 DoTurn flips dir and hands over to
    /// StartStopShoot.
    /// </summary>
    private void StartStop()
    {
        StopM16();
        SetAnimAndStatus("turn", "stop");
    }

    private void StartStopShoot()
    {
        speedX = 0f;
        playStatus = "stopshoot";
        time = 0;
    }

    /// <summary>
    /// Standing burst of nine shots at frames 6..54, the turn pose at 60, then running again at 66.
    /// </summary>
    private void DoStopShoot()
    {
        if (time == 1)
        {
            StartSoundLoop("EnemyM16Loop", "EnemyM16End");
            SetAnim("shoot");
        }
        if (time > 0 && time < 60 && time % 6 == 0)
        {
            Shoot();
        }
        if (time == 60)
        {
            StopM16();
            SetAnim("turn");
        }
        if (time < 66)
        {
            return;
        }
        // DoTurn already reversed dir at the end of the slide, so the burst faced away from the
        // run direction; flipping back resumes the original heading.
        SetDir(-dir);
        StartRun(runLevel);
    }

    /// <summary>
    /// Runs on one floor while firing, and each frame checks in order: walls and floor limits,
    /// hunting jumps, hurt-triggered jumps, grenade volleys, crates, gaps, a close kick, and one
    /// stop-and-shoot.
    /// </summary>
    private void DoRun()
    {
        // Accelerates 0.08 per frame up to 2, reaching full speed after 25 frames.
        if (speedX < 2f)
        {
            speedX += 0.08f;
            if (speedX > 2f)
            {
                speedX = 2f;
            }
        }
        x += speedX * dir;
        enemy.SetPos(x, y);
        if (time % 6 == 0)
        {
            Shoot();
        }
        if (time % 20 == 1)
        {
            snd.PlayEnemyStep(x - os.GetPlayerCenterX(), y - os.GetPlayerCenterY());
        }
        // The wall probe looks further ahead at higher speed: 25 pixels when starting, 55 at full
        // speed.
        if (os.IsLocWall(x + (speedX * 15f + 25f) * dir, y - 8f))
        {
            StopM16();
            SetAnimAndStatus("turn");
            return;
        }
        // Extra turn limits: the middle floor turns when heading left past 5325, and the top floor
        // turns outside 5440..5760.
        if (runLevel == 2 && dir == -1 && x < 5325f)
        {
            StopM16();
            SetAnimAndStatus("turn");
            return;
        }
        if (runLevel == 1 && ((dir == -1 && x < 5440f) || (dir == 1 && x > 5760f)))
        {
            StopM16();
            SetAnimAndStatus("turn");
            return;
        }
        huntPlayer++;
        // After more than 180 frames, when the player is on another floor (more than 32 apart
        // vertically) and more than 50 ahead, the boss jumps one floor toward them.
        if (huntPlayer > 180 && x < 5930f && Mathf.Abs(player.locY - y) > 32f && ((dir == 1 && player.locX > x + 50f) || (dir == -1 && player.locX < x - 50f)))
        {
            int num = ((player.locY > y) ? 1 : (-1));
            if (CheckJumpToOK(x + 40 * dir, y + 64 * num))
            {
                // 40 frames of this jump cover 40 pixels forward and 1.6 * 40 = 64 pixels
                // vertically, the gap between floors, matching the spot CheckJumpToOK tested.
                StartJumpGap(1f, num * 1.6f);
                huntPlayer = 0;
                return;
            }
        }
        // After two hits the top floor drops, the bottom floor climbs, and the middle floor tries
        // up before down.
        if (tryJumpFromShot >= 20)
        {
            if (runLevel == 1)
            {
                if (CheckJumpToOK(x + 40 * dir, y + 64f))
                {
                    StartJumpGap(1f, 1.6f);
                    return;
                }
            }
            else if (runLevel == 2)
            {
                if (CheckJumpToOK(x + 40 * dir, y - 64f))
                {
                    StartJumpGap(1f, -1.6f);
                    return;
                }
                if (CheckJumpToOK(x + 40 * dir, y + 64f))
                {
                    StartJumpGap(1f, 1.6f);
                    return;
                }
            }
            else if (runLevel == 3 && CheckJumpToOK(x + 40 * dir, y - 64f))
            {
                StartJumpGap(1f, -1.6f);
                return;
            }
        }
        lastThumper++;
        // Volleys start only in fixed x windows per floor and direction, with the player ahead;
        // the top-floor cases also need the player more than 250 away.
        if (lastThumper > 400)
        {
            if (runLevel == 1 && dir == 1 && x > 5426f && x < 5450f && player.locX > x + 250f)
            {
                StartSprayThumper();
                return;
            }
            if (runLevel == 1 && dir == -1 && x < 5782f && x > 5745f && player.locX < x - 250f)
            {
                StartSprayThumper();
                return;
            }
            if (runLevel == 2 && dir == -1 && x > 5945f && x < 5950f && player.locX < x)
            {
                StartSprayThumper();
                return;
            }
            if (runLevel == 2 && dir == 1 && x < 5330f && x > 5310f && player.locX > x)
            {
                StartSprayThumper();
                return;
            }
            if (runLevel == 3 && dir == -1 && x < 5910f && x > 5850f && player.locX < x)
            {
                StartSprayThumper();
                return;
            }
            if (runLevel == 3 && dir == 1 && x < 5340f && player.locX > x)
            {
                StartSprayThumper();
                return;
            }
        }
        // Past x 5966 the crate, gap, kick and stop checks below are skipped.
        if (x > 5966f)
        {
            return;
        }
        // A crate just ahead is cleared with a flat hop of 1.7 per frame, 68 pixels over 40
        // frames.
        if (os.GetMoveObjectType(x + 12 * dir, y) == "crate")
        {
            StartJumpGap(1.7f, 0f);
            return;
        }
        // Gap checks run on the middle floor heading right or within 5370..5950, and on the top
        // floor within 5440..5655.
        if ((runLevel == 2 && (dir == 1 || (x < 5950f && x > 5370f))) || (runLevel == 1 && x > 5440f && x < 5655f))
        {
            if (!os.IsLocGround((int) x + 10 * dir, (int) y + 4))
            {
                // Scans ahead in 16-pixel steps up to 144 pixels for ground; for example ground at
                // step 3 is 48 away, giving speedX 1.2.
                for (int i = 1; i < 10; i++)
                {
                    if (os.IsLocGround((int) x + i * 16 * dir, (int) y + 4))
                    {
                        toX = (int) x + i * 16 * dir;
                        // Dividing by 40 pairs with the time-40 landing check in DoJumpGap.
                        StartJumpGap(Mathf.Abs(toX - x) / 40f, 0f);
                        return;
                    }
                }
            }
        }
        if (CheckCloseAttack(-20))
        {
            StopM16();
            StartCloseAttack();
        }
        else if (!runTurned && player.locY == y && Mathf.Abs(player.locX - x) < 100f && os.IsLocGround((int)x + dir * 20, (int)y + 8))
        {
            runTurned = true;
            StartStop();
        }
    }

    /// <summary>
    /// Stops the gun, sets the jump speeds and starts the rising hop, and clears the hurt and turn
    /// counters so the new leg starts fresh.
    /// </summary>
    private void StartJumpGap(float inSpeedX, float inSpeedY)
    {
        StopM16();
        speedX = inSpeedX;
        speedY = inSpeedY;
        yOffset = 0f;
        jumpEase.Start(0f, 30f, 20, false, false, true);
        SetAnimAndStatus("jump", "jumpgap");
        os.AddLandEffect((int) x, (int) y, -1);
        tryJumpFromShot = 0;
        runTurned = false;
    }

    /// <summary>
    /// A landing is accepted only with ground at the spot and 30 pixels beyond, no wall at body
    /// height at either, and no crate there.
    /// </summary>
    private bool CheckJumpToOK(float inX, float inY)
    {
        if (!os.IsLocGround((int) inX, (int) inY + 4))
        {
            return false;
        }
        if (!os.IsLocGround((int)inX + 30 * dir, (int)inY + 4))
        {
            return false;
        }
        if (os.IsLocWall(inX, inY - 8f))
        {
            return false;
        }
        if (os.IsLocWall(inX + 30 * dir, inY - 8f))
        {
            return false;
        }
        if (os.GetMoveObjectType(inX, y) == "crate")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// At time 20 the hop reverses; from time 40 the boss lands and takes its run floor from y.
    /// </summary>
    private void DoJumpGap()
    {
        yOffset = jumpEase.FrameEvent();
        if (time == 20)
        {
            jumpEase.Start(30f, 0f, 20, false, true);
        }
        x += speedX * dir;
        y += speedY;
        enemy.SetPos(x, y - yOffset);
        if (time >= 40)
        {
            SetAnim("land");
            os.AddLandEffect((int) x - 12, (int) y, -1);
            os.AddLandEffect((int) x + 12, (int) y, -1);
            snd.PlayLevelNoDuck("BountyLanding");
            // 272 and 336 lie midway between the floors, so a landing slightly off a floor height
            // still maps to the right floor.
            if (y < 272f)
            {
                runLevel = 1;
            }
            else if (y > 336f)
            {
                runLevel = 3;
            }
            else
            {
                runLevel = 2;
            }
            StartRun(runLevel);
            // Forty additions of 1.6 can leave y slightly off 240, 304 or 368; rounding restores
            // an exact floor height for later equality tests.
            if (speedY != 0f)
            {
                y = Mathf.RoundToInt(y);
            }
        }
    }

    /// <summary>
    /// Shared by "turn" and "stop": slides, dropping speed 0.08 per frame (25 frames from full
    /// speed) with alternating dust, then flips dir.
    /// </summary>
    private void DoTurn()
    {
        if (time == 1)
        {
            snd.PlayGameSound("Slide", x - os.GetPlayerCenterX());
        }
        if (time % 8 == 0)
        {
            os.AddLandEffect((int) x - UnityEngine.Random.Range(4, 12), (int) y, dir);
        }
        if (time % 8 == 3)
        {
            os.AddLandEffect((int) x + UnityEngine.Random.Range(4, 12), (int) y, dir);
        }
        if (speedX > 0f)
        {
            speedX -= 0.08f;
            x += speedX * dir;
            if (speedX <= 0f)
            {
                speedX = 0f;
                SetDir(-dir);
                // A stop leads into the standing burst; a plain turn clears the hurt counter and
                // resumes running the other way.
                if (playStatus == "stop")
                {
                    StartStopShoot();
                    return;
                }
                tryJumpFromShot = 0;
                StartRun(runLevel);
                runTurned = false;
            }
        }
        enemy.SetPos(x, y);
    }

    /// <summary>
    /// Starts a volley: the gun loop stops, the 400-frame volley timer resets, and a player may
    /// shout a warning no more often than every 10 seconds.
    /// </summary>
    private void StartSprayThumper()
    {
        StopM16();
        lastThumper = 0;
        SetAnimAndStatus("thumperload", "spray");
        if (main.snd.CheckGenericCommentTime(10f))
        {
            Player randomPlayer = os.GetRandomPlayer();
            if (randomPlayer.InPlay())
            {
                snd.PlayPlayerLevelClip(randomPlayer, "special", false, true, true, "GoForCover1");
                main.snd.SetGenericCommentTime();
            }
        }
    }

    /// <summary>
    /// Starting at time 14 makes later shots load at 15, so each reload cycle is 52 frames instead
    /// of the first shot's 66.
    /// </summary>
    private void ReloadThumper()
    {
        SetAnimAndStatus("reload", "spray");
        time = 14;
    }

    /// <summary>
    /// Each volley shot lets the boss finish sliding, loads at frames 15 and 30, aims at 50,
    /// launches at 56 and moves on at 66.
    /// </summary>
    private void DoSprayThumper()
    {
        if (speedX > 0f)
        {
            if (time % 8 == 0)
            {
                os.AddLandEffect((int) x - UnityEngine.Random.Range(4, 12), (int) y, dir);
            }
            if (time % 8 == 3)
            {
                os.AddLandEffect((int) x + UnityEngine.Random.Range(4, 12), (int) y, dir);
            }
            speedX -= 0.08f;
            x += speedX * dir;
            if (speedX <= 0f)
            {
                speedX = 0f;
            }
            enemy.SetPos(x, y);
        }
        if (CheckCloseAttack())
        {
            StartCloseAttack();
            return;
        }
        if (time == 15)
        {
            snd.PlayLevelGameSound("Sawed_Off_Load1", x - os.GetPlayerCenterX());
        }
        if (time == 30)
        {
            snd.PlayLevelGameSound("Sawed_Off_Load1", x - os.GetPlayerCenterX());
        }
        if (time == 50)
        {
            // num is the distance band 1..3 (150 pixels each); num2 picks the lane. Shots 0..8 go
            // near-mid-far in groups of three, each group covering up, same and down.
            int num = thumperShootNr / 3 + 1;
            int num2 = thumperShootNr % 3;
            nextShot.explodeY = thumperExplodeY[num2];
            int num3 = thumperPosY[num2];
            // On the bottom floor lanes shift to -2..0, and on the top floor to 0..2, so targets
            // stay on the three floors.
            if (y == 368f)
            {
                num3--;
            }
            else if (y == 240f)
            {
                num3++;
            }
            nextShot.toX = x + 150 * num * dir;
            nextShot.toY = y + num3 * 64;
            // Up shots use the upward pose; down shots use the downward pose only in band 1; all
            // others fly level and 75 pixels further.
            if (num3 < 0)
            {
                nextShot.shootAngle = 1;
            }
            else if (num3 > 0 && num < 2)
            {
                nextShot.shootAngle = 2;
            }
            else
            {
                nextShot.toX += 75 * dir;
                nextShot.shootAngle = 0;
            }
            // Flight time grows with distance: 34, 48 or 62 frames.
            nextShot.shootLength = 20 + num * 14;
            if (nextShot.shootAngle == 0)
            {
                nextShot.x = x + 28 * enemy.direction;
                nextShot.y = y - 26f;
                SetAnim("thumpershoot");
            }
            else if (nextShot.shootAngle == 1)
            {
                nextShot.x = x + 14 * enemy.direction;
                nextShot.y = y - 34f;
                SetAnim("upthumpershoot");
            }
            else if (nextShot.shootAngle == 2)
            {
                nextShot.x = x + 19 * enemy.direction;
                nextShot.y = y - 22f;
                SetAnim("downthumpershoot");
            }
            snd.PlayLevelGameSound("Thumper", x - os.GetPlayerCenterX());
            // On the middle and bottom floors, a target within 50 of a listed x is moved to a
            // fixed x next to it; the first match in order wins.
            if (nextShot.toY == 304f)
            {
                if (Mathf.Abs(nextShot.toX - 5680f) < 50f)
                {
                    nextShot.toX = 5630f;
                }
                else if (Mathf.Abs(nextShot.toX - 5710f) < 50f)
                {
                    nextShot.toX = 5760f;
                }
                else if (Mathf.Abs(nextShot.toX - 5955f) < 50f)
                {
                    nextShot.toX = 5905f;
                }
                else if (Mathf.Abs(nextShot.toX - 5990f) < 50f)
                {
                    nextShot.toX = 6040f;
                }
            }
            else if (nextShot.toY == 368f)
            {
                if (Mathf.Abs(nextShot.toX - 5620f) < 50f)
                {
                    nextShot.toX = 5570f;
                }
                else if (Mathf.Abs(nextShot.toX - 5660f) < 50f)
                {
                    nextShot.toX = 5710f;
                }
                else if (Mathf.Abs(nextShot.toX - 5740f) < 50f)
                {
                    nextShot.toX = 5690f;
                }
                else if (Mathf.Abs(nextShot.toX - 5770f) < 50f)
                {
                    nextShot.toX = 5820f;
                }
            }
        }
        if (time == 56)
        {
            StartThumperBullet();
        }
        if (time < 66)
        {
            return;
        }
        // After shot 8 the counter wraps and running resumes; otherwise the next shot reloads.
        thumperShootNr++;
        if (thumperShootNr > thumperMax)
        {
            thumperShootNr = 0;
            runTurned = false;
            StartRun(runLevel);
        }
        else
        {
            ReloadThumper();
        }
    }

    /// <summary>
    /// Launches the grenade from nextShot into the next ring slot; a slot is reused even if its
    /// grenade is still flying.
    /// </summary>
    private void StartThumperBullet()
    {
        SpriteObject spriteObject = thumpers[thumperNr].sprite;
        thumpers[thumperNr].isActive = true;
        thumpers[thumperNr].explodeY = nextShot.explodeY;
        thumpers[thumperNr].x = (spriteObject.x = nextShot.x);
        thumpers[thumperNr].y = (spriteObject.y = nextShot.y);
        thumpers[thumperNr].length = nextShot.shootLength;
        // Straight-line speeds reach the target in exactly shootLength frames; DoThumpers adds the
        // arc height on top.
        spriteObject.speedX = (nextShot.toX - nextShot.x) / nextShot.shootLength;
        spriteObject.speedY = (nextShot.toY - nextShot.y) / nextShot.shootLength;
        spriteObject.time = 0;
        spriteObject.animNr = 0;
        spriteObject.animTime = 0;
        spriteObject.SetDir(dir);
        spriteObject.SetSprite(gfx.GetEffectFrame(232));
        spriteObject.SetActive(true);
        thumperNr++;
        if (thumperNr >= thumperCount)
        {
            thumperNr = 0;
        }
        os.effects.AddEffect("thumperfire", 4, spriteObject.x, spriteObject.y, 0f, 0f, dir, null, "Effects", 50);
    }

    /// <summary>
    /// Picks debris for a blast from the first material area containing it. Areas overlap, so order
    /// matters: a point at (5600, 260) lies in areas 0 and 2 and gets material 8.
    /// </summary>
    private void TestExplosion(float inX, float inY)
    {
        Vector2 vector = new Vector2(inX, inY);
        for (int i = 0; i < 6; i++)
        {
            if (materialRects[i].Contains(vector))
            {
                DoExplosion(inX, inY, materials[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Scatters debris over an 18 by 18 box (30 * 0.6) centered on the blast.
    /// </summary>
    private void DoExplosion(float inX, float inY, int inVer)
    {
        float num = 30f;
        float num2 = 30f;
        os.flyingObjects.StartDebrisExplosion(inVer, inX - num / 2f * 0.6f, inX + num / 2f * 0.6f, inY - num2 / 2f * 0.6f,
                                           inY + num2 / 2f * 0.6f, 6);
    }

    /// <summary>
    /// Kills every pool sprite and drops the array; the null check allows repeated calls.
    /// </summary>
    private void KillThumpers()
    {
        if (thumpers != null)
        {
            for (int i = 0; i < thumperCount; i++)
            {
                thumpers[i].sprite.Kill();
            }
            thumpers = null;
        }
    }

    /// <summary>
    /// Moves each active grenade along its straight track, raises it on an arc, trails smoke, and
    /// explodes it on a wall, a player, or the end of its flight.
    /// </summary>
    private void DoThumpers()
    {
        for (int i = 0; i < thumperCount; i++)
        {
            Thumper thumper = thumpers[i];
            SpriteObject sprite = thumper.sprite;
            if (!thumper.isActive)
            {
                continue;
            }
            sprite.time++;
            bool flag = true;
            if (sprite.time <= thumper.length)
            {
                // Arc peak is 8 plus half the flight, in integer math: length 48 peaks at 32
                // pixels; it eases up over the first half and down over the second.
                float num = 8 + thumper.length / 2;
                float num2;
                if (sprite.time <= thumper.length / 2)
                {
                    num2 = os.EaseOut(sprite.time, 0f, num, thumper.length / 2);
                }
                else
                {
                    num2 = os.EaseIn(sprite.time - thumper.length / 2, num, 0f, thumper.length / 2);
                }
                thumpers[i].x += sprite.speedX;
                thumpers[i].y += sprite.speedY;
                sprite.SetPos(thumpers[i].x, thumpers[i].y - num2);
                sprite.UpdatePos();
                if (sprite.time % 2 == 0)
                {
                    os.effects.AddEffect("smoke4", 3, sprite.x, sprite.y, 1f, UnityEngine.Random.Range(-0.3f, 0.3f), 1);
                }
                // The wall probe is 4 pixels ahead in the sprite's direction at the arced
                // position.
                if (os.IsLocWall(sprite.x + 4 * sprite.direction, sprite.y) || os.CheckPointCollidePlayers(sprite.x, sprite.y))
                {
                    flag = false;
                }
            }
            else
            {
                flag = false;
            }
            if (!flag)
            {
                // The blast sits 5 pixels above the grenade and targets everyone, then
                // TestExplosion adds material debris.
                Hurt.Bomb inBomb = new Hurt.Bomb(sprite.x, sprite.y - 5f, 60, Hurt.Source.hostile, Hurt.Target.everyone, -1f, true, false);
                os.StartBigExplosion(inBomb, 1);
                TestExplosion(sprite.x, sprite.y);
                sprite.SetActive(false);
                thumpers[i].isActive = false;
            }
        }
    }

    /// <summary>
    /// Launch point, target and flight length for one volley shot, carried from frame 50 to frame
    /// 56.
    /// </summary>
    private struct NextShot
    {
        public float x;

        public float y;

        public float toX;

        public float toY;

        public int shootLength;

        public int shootAngle;

        public int explodeY;
    }

    /// <summary>
    /// One pooled grenade; x and y are its straight ground track, and the drawn sprite sits above
    /// them by the current arc height.
    /// </summary>
    private struct Thumper
    {
        public bool isActive;

        public SpriteObject sprite;

        public int explodeY;

        public float x;

        public float y;

        public int length;
    }
}
