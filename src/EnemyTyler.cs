/*
 * Runs a two-stage boss fight. On foot, the boss runs, moonwalks, jumps between platforms, fires a
 * revolver, kicks and makes special upward volleys. When a hit would bring health to
 * heliStartHealth or lower, he makes his way to a helicopter, lifts off and fights from the air by
 * tossing crates, cops, dog cages and mine boxes and by firing a minigun. FrameEvent runs once per
 * frame and branches on status, then, during play, on playStatus. bodyStatus runs a separate
 * upper-body shooting state machine on top of the leg movement. The counters time, bodyTime,
 * hoverTime and minigunTime are reset by each state and compared against fixed frame numbers. The
 * constructor builds the pooled sprites and helper enemies, and Kill releases them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTyler : Enemy2
{
    /// <summary>
    /// Index (0 to 2) into platformYArray, leftXArray and rightXArray for the platform the boss
    /// stands on. It is set together with leftX and rightX whenever a jump starts.
    /// </summary>
    private int platformNr;

    /// <summary>
    /// Ground Y of each platform, sharing its index with leftXArray and rightXArray. Larger indices
    /// are lower on screen, so "playerGroundY &gt; y" in StartJumpToPlayer means the player stands
    /// on a higher-numbered platform.
    /// </summary>
    private int[] platformYArray = new int[3]
    {
        224,
        288,
        352
    };

    /// <summary>
    /// Left edge of each platform. Index 1 also sets the camera's left clamp and the centre used
    /// for special jumps and bullet targets. StartJumpToPlatform refuses index 0.
    /// </summary>
    private int[] leftXArray = new int[3]
    {
        0,
        7712,
        7712
    };

    private int[] rightXArray = new int[3]
    {
        10,
        8096,
        8096
    };

    /// <summary>
    /// 1 while on foot, 2 after StartHeli. It switches lamp sprites, pilot animation, shot
    /// reactions and the damage rules in DoGetHurt.
    /// </summary>
    private int stage = 1;

    /// <summary>
    /// Special attacks still available. The constructor sets it to 3, CheckSpecial lowers it, and
    /// GetNextSpecialTrigger turns it into a health threshold.
    /// </summary>
    private int special;

    private const int specials = 3;

    /// <summary>
    /// Latched in DoGetHurt on the first stage-1 hit that would bring health to heliStartHealth or
    /// below. From then on run, idle, jump and attack logic steer toward the helicopter instead of
    /// the player.
    /// </summary>
    private bool goToHeli;

    private const int heliJumpX = 7980;

    /// <summary>
    /// Frames before moonwalking may start again. DoPlay pins it at 120 while the player is hidden
    /// and counts it down otherwise. DoRun sets it to 60 when a moonwalk is dropped.
    /// </summary>
    private int dontMoonwalk = 100;

    private float maxSpeed;

    /// <summary>
    /// Frames left during which DoRun will not start a jump toward the player. StartJump sets it to
    /// 120, and DoPlay counts it down.
    /// </summary>
    private int noJump;

    /// <summary>
    /// Pixels past rightXArray[1] that the camera may show. DoHeliLift widens it from 64 to 192
    /// while the helicopter rises.
    /// </summary>
    private float camLimitRight = 64f;

    /// <summary>
    /// Number of 32-frame shooting cycles completed since the last reset. At 2 the body goes back
    /// to idle or turns forward.
    /// </summary>
    private int shootTimes;

    private bool moonwalk;

    /// <summary>
    /// Damage taken since the last platform jump. Once it exceeds 140 while idle or running,
    /// DoGetHurt tries StartJumpAwayFromPlayer.
    /// </summary>
    private int accumulatedDamageSinceJump;

    private const int introDelay = 17;

    private Sprite[] bridgeFrames;

    private SpriteObject[] bridge;

    /// <summary>
    /// Health level at which stage 1 ends. It is also the floor of GetNextSpecialTrigger, and it
    /// stops the special volley early once health drops under it.
    /// </summary>
    private float heliStartHealth;

    private const int minigunStopTime = 140;

    /// <summary>
    /// Medkits dropped in stage 2 that still exist. DoHeli prunes it every frame, and
    /// GetHealthPickup drops nothing while it is non-empty.
    /// </summary>
    private List<Pickup> activeHealth = new List<Pickup>();

    private int yellIndex = 1;

    /// <summary>
    /// Camera follow position that trails x by a limited step each frame in GetCamPos.
    /// </summary>
    private float lastX;

    private float smoothCamX;

    /// <summary>
    /// Y of the closest player the last time that player was on the ground. Jump direction and the
    /// crate's target platform are chosen from it.
    /// </summary>
    private float playerGroundY;

    /// <summary>
    /// Left bound of the current platform. It clamps turns and attacks, and DoRun turns or stops 16
    /// pixels before it.
    /// </summary>
    private int leftX;

    private int rightX;

    /// <summary>
    /// Upper-body state driven in DoPlay and DoSpecial, independent of playStatus. DisableLegs sets
    /// it to "none" during jumps and kicks.
    /// </summary>
    private string bodyStatus = "none";

    /// <summary>
    /// Health fraction at the moment the helicopter healthbar swaps in. DoHeliLift refills the bar
    /// from it up to full.
    /// </summary>
    private float hpFillStart;

    /// <summary>
    /// Counts goodies dropped from stage-2 boxes. Specific counts map to weapon pickups, and the
    /// rest fall through to GetHealthPickup.
    /// </summary>
    private int droppedGoodieIndex;

    /// <summary>
    /// Mini medkits dropped so far. It raises both the waiting time and the health deficit that
    /// GetHealthPickup needs.
    /// </summary>
    private int droppedHealth;

    private int crateRandomIndex = 10;

    /// <summary>
    /// When set, the periodic stage-1 taunt timer in DoPlay pauses. Specials and the move to the
    /// helicopter set it.
    /// </summary>
    private bool commentBlock;

    private int commentTime;

    private bool playerCommentPlayed;

    /// <summary>
    /// Starts at a random 1 to 5 and selects the Special voice clip modulo 6, so successive
    /// specials cycle through all six clips.
    /// </summary>
    private int specialComment;

    /// <summary>
    /// Rotates 0 to 3 after each plain-box fetch line that actually played.
    /// </summary>
    private int fetchComment;

    private bool fetchIntroPlayed;

    private bool crashingPlayed;

    /// <summary>
    /// Frame counter for the current bodyStatus. SetBodySprite resets it to 0, and DoJump sets it
    /// to -10 to delay the landing stance change.
    /// </summary>
    private int bodyTime;

    /// <summary>
    /// Produces yOffset for vertical arcs. The intro drop runs 56 to 0, and jumps run 0 to 30 then
    /// 30 to 0, each over 20 frames.
    /// </summary>
    private Easing jumpEase;

    private SpriteObject legs;

    /// <summary>
    /// Vertical offset of the legs sprite: 21 standing, 18 mid-change, 11 crouched, 0 with legs
    /// off. The body is drawn at y - yOffset - legsY, and revolver bullets subtract it too, so
    /// crouching lowers the shots.
    /// </summary>
    private int legsY;

    private Sprite[] groundHit;

    /// <summary>
    /// Pool of 50 special-attack bullets. bulletDir marks each as rising (-1) or falling toward a
    /// platform (1).
    /// </summary>
    private SpriteObject[] bullets;

    private sbyte[] bulletDir;

    private int bulletshootIndex;

    /// <summary>
    /// Sweep direction for falling special bullets, set by the first bullet to turn. 1 spreads
    /// targets from the left of platform 1 to the right, and -1 from right to left.
    /// </summary>
    private int bulletFireDir;

    /// <summary>
    /// Frames spent in stage 2. GetHealthPickup converts it to seconds by dividing by 60.
    /// </summary>
    private int heliStageTime;

    /// <summary>
    /// Free-running counter for lamp blinks and rotor frames, advanced in every status.
    /// </summary>
    private int heliAnimTime;

    private Sprite[] helicopterFrames;

    /// <summary>
    /// Helicopter parts indexed by the heli constants. Index 0 is the body, and the constructor
    /// parents every other part to its transform.
    /// </summary>
    private SpriteObject[] helicopter;

    private SpriteObject crate;

    /// <summary>
    /// Landing point of a thrown crate: the player's x clamped onto the chosen platform.
    /// </summary>
    private float crateTargetX;

    private float crateTargetY;

    private float crateStartX;

    private float crateStartY;

    /// <summary>
    /// Position in a 12-step toss cycle. Step 2 is a barrel, 5 a mine box, 8 a cop and 11 a cage,
    /// and every other step is a plain box.
    /// </summary>
    private int crateIndex;

    /// <summary>
    /// Cops thrown so far. The cop step is skipped once it reaches 4, the size of the cops pool.
    /// </summary>
    private int copIndex;

    private EnemyRun[] cops;

    /// <summary>
    /// Counts down from dogs.Length. The fetch decrements it before the cage lands, so the first
    /// cage uses dogs[2], and the cage step is skipped at 0.
    /// </summary>
    private int dogIndex;

    private EnemyDog[] dogs;

    /// <summary>
    /// Mine boxes thrown. Once it is above 0 the mine step is skipped, so at most one mine box is
    /// thrown.
    /// </summary>
    private int mineIndex;

    /// <summary>
    /// Unused Mine objects remaining. DoMines takes them from the end of the array.
    /// </summary>
    private int minesLeft;

    private SpriteObject[] flyMines;

    private Mine[] mines;

    /// <summary>
    /// Frames since the last goodie. A plain box only drops one after more than 300.
    /// </summary>
    private int goodieTime;

    /// <summary>
    /// Thrown object kind ("Barrel", "Box", "Cop", "Cage"). It is combined into the animation name
    /// "throw" + kind + optional "Fast".
    /// </summary>
    private string tossStatus;

    /// <summary>
    /// Set when health is under 65% as a fetch begins. It selects the shorter throw animations and
    /// release frames, and allows the random animal surprises.
    /// </summary>
    private bool tossFast;

    /// <summary>
    /// Helicopter attack phase in DoHeli: enter, idle, fetch, toss.
    /// </summary>
    private string flyStatus = "enter";

    /// <summary>
    /// Stage-2 frame counter. Its value modulo 600 schedules the platform swaps and minigun bursts,
    /// and modulo 360 animates the pilot.
    /// </summary>
    private int hoverTime;

    private const int platformSwapTime = 600;

    /// <summary>
    /// -1 while the minigun is idle. Otherwise it counts the frames of a burst until it reaches 202
    /// and resets.
    /// </summary>
    private int minigunTime = -1;

    /// <summary>
    /// Cycles 0 to 4 to vary minigun bullet type and vertical speed.
    /// </summary>
    private int minigunBV;

    /// <summary>
    /// Set to true when a burst starts and cleared if any player's noHurt is above 0 during it.
    /// Only a burst that ends with it false can trigger the pilot's miss comment.
    /// </summary>
    private bool minigunHit = true;

    /// <summary>
    /// Platform whose Y the helicopter drifts toward. DoHeli toggles it between 1 and 2.
    /// </summary>
    private int targetPlatform = 1;

    /// <summary>
    /// Payload of the next box, checked when the crate lands. The fetch sets it to "none" or
    /// "mines".
    /// </summary>
    private string boxContent = "none";

    /// <summary>
    /// Single audio loop slot reused in turn by the pistol loop in specials, the new helicopter
    /// loop during lift-off and the minigun loop in stage 2.
    /// </summary>
    private AudioSource specialSource;

    /// <summary>
    /// Helicopter idle loop. Every frame FrameEvent resets its volume from distance and pans it by
    /// horizontal offset.
    /// </summary>
    private AudioSource heliSource;
    /// <summary>
    /// Index names for the helicopter array.
    /// </summary>
    private class heli
    {
        public const int body = 0;
        public const int nose = 1;
        public const int wheels = 2;
        public const int blade1 = 3;
        public const int blade2 = 4;
        public const int lamp1 = 5;
        public const int lamp2 = 6;
        public const int lamp3 = 7;
        public const int minigun = 8;
        public const int pilot1 = 9;
        public const int pilot2 = 10;
    }

    /// <summary>
    /// Builds the boss at its fixed start spot. It registers animations and sound clips, creates
    /// every helper object up front and parks the pooled enemies off screen at x -1000. The boss
    /// starts in "waitEntrance", frozen and raised by yOffset 56, and the intro lowers him.
    /// </summary>
    public EnemyTyler(Main inMain)
    {
        SetEnemyVars(inMain, 8005, 288, "EnemyTyler");
        SetHurtControl(128f);
        SetIntroMoveIn(0, -150);
        heliStartHealth = 200f;
        controlCam = true;
        dontDie = true;
        runPlayersDuringIntro = true;
        os.camLimitX += os.camWidth * 2;
        SetEmoticonVars(0f, -50f);
        // Emoticon offsets keyed by sprite frame. The index ranges match the frame numbers used by
        // the shoot (12-19) and shootBack (20-27) animations below.
        emoPos[12] = emoPos[13] = emoPos[14] = emoPos[15] = emoPos[16] = emoPos[17] = emoPos[18] = emoPos[19] = new Vector2(3f, -24f);
        emoPos[20] = emoPos[21] = emoPos[22] = emoPos[23] = emoPos[24] = emoPos[25] = emoPos[26] = emoPos[27] = new Vector2(-1f, -24f);
        emoPos[28] = new Vector2(2f, -25f);
        emoPos[29] = new Vector2(4f, -25f);
        emoPos[30] = new Vector2(3f, -25f);
        emoPos[31] = new Vector2(3f, -26f);
        emoPos[32] = new Vector2(4f, -26f);
        emoPos[37] = emoPos[38] = emoPos[39] = emoPos[40] = emoPos[41] = new Vector2(0f, -26f);
        emoPos[42] = new Vector2(4f, -29f);
        emoPos[43] = new Vector2(-5f, -46f);
        emoPos[44] = new Vector2(5f, -45f);
        emoPos[45] = new Vector2(7f, -42f);
        emoPos[51] = emoPos[70] = emoPos[71] = emoPos[72] = emoPos[73] = emoPos[74] = emoPos[83] = new Vector2(-3f, -36f);
        emoPos[52] = new Vector2(-2f, -47f);
        emoPos[53] = new Vector2(-2f, -38f);
        emoPos[54] = emoPos[55] = emoPos[56] = emoPos[57] = emoPos[58] = emoPos[59] = emoPos[60] = emoPos[61] = new Vector2(-2f, -48f);
        emoPos[75] = new Vector2(4f, -40f);
        emoPos[76] = new Vector2(-6f, -45f);
        emoPos[77] = emoPos[78] = emoPos[79] = new Vector2(0f, -39f);
        SetPlayerStartPos(7750f, 288f);
        SetEntranceRect(new Rect(7610f, 0f, 1000f, 320f));
        SetTellEnemiesMyHealth(false);
        status = "waitEntrance";
        // Each animation array holds pairs of frame number and hold time in frames. A final hold
        // of 1000 or more keeps the last frame until another SetAnim call.
        anims.Add("introFreeze", new int[2] { 83, 1000 });
        anims.Add("intro", new int[16]
        {
            70, 6, 71, 6, 72, 6, 73, 6, 74, 6,
            51, 6, 52, 20, 53, 1000
        });
        anims.Add("introIdle", new int[8] { 54, 8, 55, 8, 56, 8, 57, 8 });
        anims.Add("introCape", new int[10]
        {
            58, 10, 59, 10, 60, 40, 61, 26, 28, 10000
        });
        anims.Add("reload", new int[16]
        {
            30, 7, 13, 8, 30, 7, 15, 8, 30, 7,
            17, 8, 30, 7, 19, 8
        });
        anims.Add("idle", new int[8] { 30, 10, 31, 10, 32, 10, 33, 10 });
        anims.Add("turn", new int[4] { 29, 10, 28, 1000 });
        anims.Add("jump", new int[2] { 44, 1000 });
        anims.Add("jumpDown", new int[2] { 75, 1000 });
        anims.Add("jumpDownLong", new int[2] { 76, 1000 });
        anims.Add("land", new int[4] { 45, 6, 900, 1000 });
        anims.Add("attack", new int[6] { 43, 20, 44, 9, 45, 1000 });
        anims.Add("shoot", new int[16]
        {
            12, 4, 13, 4, 14, 4, 15, 4, 16, 4,
            17, 4, 18, 4, 19, 4
        });
        anims.Add("shootBack", new int[16]
        {
            20, 4, 21, 4, 22, 4, 23, 4, 24, 4,
            25, 4, 26, 4, 27, 4
        });
        anims.Add("shootSpecial", new int[8] { 38, 3, 39, 3, 40, 3, 41, 3 });
        anims.Add("turnBack", new int[4] { 29, 8, 28, 1000 });
        anims.Add("turnForward", new int[4] { 28, 8, 29, 1000 });
        anims.Add("changeStance", new int[2] { 29, 1000 });
        anims.Add("changeStanceSpecial", new int[6] { 29, 11, 28, 11, 37, 1000 });
        anims.Add("changeBack", new int[6] { 37, 14, 28, 11, 29, 1000 });
        anims.Add("heliLift", new int[6] { 77, 10, 78, 10, 79, 1000 });
        anims.Add("heliIdle", new int[8] { 17, 8, 18, 8, 19, 8, 20, 8 });
        anims.Add("fetch", new int[10]
        {
            21, 8, 22, 8, 23, 8, 24, 10, 25, 1000
        });
        anims.Add("throwBarrel", new int[16]
        {
            35, 14, 34, 10, 33, 35, 34, 10, 35, 15,
            26, 15, 27, 10, 28, 1000
        });
        anims.Add("throwBox", new int[16]
        {
            31, 14, 30, 10, 29, 35, 30, 10, 31, 15,
            26, 15, 27, 10, 28, 1000
        });
        anims.Add("throwCage", new int[16]
        {
            39, 14, 38, 10, 37, 35, 38, 10, 39, 15,
            26, 15, 27, 10, 28, 1000
        });
        anims.Add("throwCop", new int[16]
        {
            77, 14, 76, 10, 75, 35, 76, 10, 77, 15,
            26, 15, 27, 10, 28, 1000
        });
        anims.Add("throwBarrelFast", new int[14]
        {
            34, 5, 33, 5, 34, 8, 35, 7, 26, 15,
            27, 5, 28, 1000
        });
        anims.Add("throwBoxFast", new int[14]
        {
            30, 5, 29, 5, 30, 8, 31, 7, 26, 15,
            27, 5, 28, 1000
        });
        anims.Add("throwCageFast", new int[14]
        {
            38, 5, 37, 5, 38, 8, 39, 7, 26, 15,
            27, 5, 28, 1000
        });
        anims.Add("throwCopFast", new int[14]
        {
            76, 5, 75, 5, 76, 8, 77, 7, 26, 15,
            27, 5, 28, 1000
        });
        anims.Add("dying", new int[18]
        {
            92, 42, 93, 17, 94, 6, 95, 12, 94, 70,
            96, 10, 97, 10, 98, 10, 99, 1000
        });
        groundHit = gfx.GetSpriteFrames(frames, 84, 85, 86, 87, 88, 89, 90, 91);
        bridgeFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-2", 47, 48, 49);
        snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
        snd.AddLevelClip("Revolver", "Audio/Enemies/Enemies/Revolver");
        snd.AddLevelClip("RevolverReload", "Audio/Enemies/Enemies/Revolver_Reload");
        snd.AddLevelClip("TylerPistolLoop", "Audio/Enemies/Enemies/TylerPistolLoop");
        snd.AddLevelClip("TylerPistolEnd", "Audio/Enemies/Enemies/TylerPistolEnd");
        snd.AddLevelClip("HelicopterIdle", "Audio/Effects/Environment/HelicopterIdle");
        snd.AddLevelClip("HeliTurbine", "Audio/Enemies/Vehicles/HeliTurbine");
        snd.AddLevelClip("Enemies/Vehicles/HeliLoop", "Audio/Enemies/Vehicles/HeliLoop");
        snd.AddLevelClip("HeliStart", "Audio/Enemies/Vehicles/HeliStart");
        snd.AddLevelClip("HelicopterGunsStart", "Audio/Enemies/Enemies/HeliGunsStart");
        snd.AddLevelClip("HelicopterGunsLoop", "Audio/Enemies/Enemies/HeliGunsLoop");
        snd.AddLevelClip("HelicopterGunsEnd", "Audio/Enemies/Enemies/HeliGunsEnd");
        // Clip counts match how the clips are picked later: Comment 1-8 by modulo 8, Attack 1-3 by
        // yellIndex, Special 1-6 by modulo 6. Boss clips carry the enemyVersion suffix.
        for (int j = 1; j <= 8; j++)
        {
            snd.AddLevelClip("Comment" + j + enemyVersion, voiceAddress + "Comment" + j);
        }
        for (int i = 1; i <= 3; i++)
        {
            snd.AddLevelClip("Attack" + i + enemyVersion, voiceAddress + "Attack" + i);
        }
        for (int k = 1; k <= 6; k++)
        {
            snd.AddLevelClip("Special" + k + enemyVersion, voiceAddress + "Special" + k);
        }
        for (int l = 1; l <= 3; l++)
        {
            snd.AddLevelClip("PilotLiftComment" + l, voiceAddress + "PilotFlyComment1_" + l);
        }
        snd.AddLevelClip("Stage2Comment", voiceAddress + "FlyComment2");
        for (int m = 2; m <= 4; m++)
        {
            snd.AddLevelClip("PilotHeliComment" + m, "Audio/Voices/PoliceHelicopter/PilotComment" + m);
        }
        snd.AddLevelClip("PilotMissComment", voiceAddress + "PilotFlyComment2");
        snd.AddLevelClip("PilotCrashComment", voiceAddress + "PilotFlyComment4");
        snd.AddLevelClip("Goat", voiceAddress + "Goat");
        snd.AddLevelClip("RotorHit", voiceAddress + "RotorHit");
        snd.AddLevelClipsFromId("minigun");
        snd.AddLevelClipsFromId("m2");
        snd.AddLevelClipsFromId("howitzer");
        SetAnim("introFreeze");
        yOffset = 56f;
        // Bridge sprites shown during the intro. They slide apart in DoIntro and are removed on
        // the first frame of DoStartPlay.
        bridge = new SpriteObject[3]
        {
            new SpriteObject(main, "bridgeLeft", bridgeFrames[0], 7594, 288),
            new SpriteObject(main, "bridgeRight", bridgeFrames[1], 7727, 288, null, "Level", 1),
            new SpriteObject(main, "bridgeCover", bridgeFrames[2], 7760, 288)
        };
        helicopterFrames = gfx.GetLevelGfx("Enemies/" + enemyVersion + "2");
        // The body sprite is placed at world coordinates. All other parts sit at offsets from its
        // transform, so moving helicopter[0] carries the whole aircraft.
        helicopter = new SpriteObject[11];
        helicopter[0] = new SpriteObject(main, "Helicopter", helicopterFrames[0], 7981, 276, null, "Level", 1);
        helicopter[1] = new SpriteObject(main, "Nose", null, 0, 0, helicopter[0].GetTransform(), "Enemies1", -1);
        helicopter[2] = new SpriteObject(main, "Wheels", helicopterFrames[7], -8, 12, helicopter[0].GetTransform());
        helicopter[3] = new SpriteObject(main, "BladeFront", helicopterFrames[1], 78, -144, helicopter[0].GetTransform());
        helicopter[4] = new SpriteObject(main, "BladeBack", helicopterFrames[1], -75, -165, helicopter[0].GetTransform());
        helicopter[5] = new SpriteObject(main, "Lamp1", null, -30, -32, helicopter[0].GetTransform());
        helicopter[6] = new SpriteObject(main, "Lamp2", null, 45, -80, helicopter[0].GetTransform());
        helicopter[7] = new SpriteObject(main, "Lamp3", null, -44, -84, helicopter[0].GetTransform());
        helicopter[8] = new SpriteObject(main, "minigun", null, 39, -43, helicopter[0].GetTransform(), "Enemies1", 2);
        helicopter[9] = new SpriteObject(main, "pilot1", helicopterFrames[78], 73, -67, helicopter[0].GetTransform());
        helicopter[10] = new SpriteObject(main, "pilot2", helicopterFrames[82], 95, -68, helicopter[0].GetTransform());
        crate = new SpriteObject(main, "crate");
        crate.SetLayer("Enemies1");
        crate.SetSortingOrder(5);
        legs = new SpriteObject(main, "TylerLegs");
        legs.SetParent(enemy.GetTransform());
        legs.Start(0f, 21f, 0f, 0f, 0, "Enemies1");
        legs.SetSortingOrder(-1);
        legs.SetSprite(frames[34]);
        legs.SetActive(false);
        // Every special bullet is created hidden so DoSpecial can reuse them by index without
        // allocating during play.
        bullets = new SpriteObject[50];
        bulletDir = new sbyte[bullets.Length];
        for (int n = 0; n < bullets.Length; n++)
        {
            bullets[n] = new SpriteObject(main, "TylerSpecialBullet");
            bullets[n].Start(x, y, 0f, 0f, 0, "Enemies1");
            bullets[n].SetSortingOrder(1);
            bullets[n].SetActive(false);
        }
        // Cops are parked far off screen and only activated when thrown in DoHeli.
        cops = new EnemyRun[4]
        {
            new EnemyRun(main, -1000, 0, 29),
            new EnemyRun(main, -1000, 0, 29),
            new EnemyRun(main, -1000, 0, 29),
            new EnemyRun(main, -1000, 0, 29)
        };
        cops[0].downTime = 41;
        cops[1].downTime = 41;
        cops[2].downTime = 41;
        cops[3].downTime = 41;
        dogs = new EnemyDog[3]
        {
            new EnemyDog(main, -1000, 0, 3, 1),
            new EnemyDog(main, -1000, 0, 4, 1),
            new EnemyDog(main, -1000, 0, 3, 1)
        };
        // Starting dogIndex at the array length makes the decrement-then-use order in DoHeli cover
        // indices 2, 1, 0.
        dogIndex = dogs.Length;
        dogs[0].noTokenDrop = true;
        dogs[1].noTokenDrop = true;
        dogs[2].noTokenDrop = true;
        mines = new Mine[4]
        {
            new Mine(main, -1000, 0, 1),
            new Mine(main, -1000, 0, 1),
            new Mine(main, -1000, 0, 1),
            new Mine(main, -1000, 0, 1)
        };
        minesLeft = mines.Length;
        flyMines = new SpriteObject[mines.Length];
        for (int num = 0; num < flyMines.Length; num++)
        {
            flyMines[num] = new SpriteObject(main, "flyingMine");
        }
        animate = true;
        SetDir(1, false);
        enemy.SetPos(x, y - yOffset);
        SetPlatformNr(1);
        jumpEase = new Easing(0f);
        enemy.SetLayer("Enemies1");
        // Three specials, which GetNextSpecialTrigger spaces evenly between full health and
        // heliStartHealth.
        special = 3;
        specialComment = Random.Range(1, 6);
        // The player's special comment is stored as a level-persistent flag, so it plays at most
        // once per level even across retries.
        playerCommentPlayed = os.levelPersistentFlags.Contains("TylerSpecialComment");
        SetHitSize(12, 12, 46, 0, true);
    }

    /// <summary>
    /// Starts the helicopter loop silently the first time the boss activates. FrameEvent sets the
    /// real volume every frame.
    /// </summary>
    public override void ActivateObject()
    {
        base.ActivateObject();
        if (heliSource == null)
        {
            heliSource = snd.StartEnemyLoop("HelicopterIdle", 0f);
            heliSource.volume = 0f;
        }
    }

    public override void InactivateObject()
    {
        base.InactivateObject();
        if (heliSource != null)
        {
            snd.StopEnemyLoopInstant(heliSource);
        }
    }

    /// <summary>
    /// Snaps the camera straight to the boss position instead of easing in from a stale one.
    /// </summary>
    public override void StartFromCheckpoint()
    {
        base.StartFromCheckpoint();
        camPos = GetCamPos(inInstant: true);
    }

    /// <summary>
    /// Jumps straight to the post-intro state. Movement is locked while the players are placed 10
    /// pixels either side of the start point, and the boss stands facing left with legs on and the
    /// body idle.
    /// </summary>
    protected override void SkipIntro()
    {
        os.SetMoveOK(false);
        if (os.playerOnA)
        {
            os.player.MovePausedPlayerToPoint(playerStartX + 10f, playerStartY, playerStartDir);
        }
        if (os.playerOnB)
        {
            os.playerB.MovePausedPlayerToPoint(playerStartX - 10f, playerStartY, playerStartDir);
        }
        ActivateLegs();
        SetDir(-1);
        enemy.SetPos(x, y - yOffset - (float)legsY);
        base.SkipIntro();
        SetAnim("idle");
        bodyStatus = "idle";
        os.SetMoveOK(true);
    }

    /// <summary>
    /// During "startBountyMusic" the intro is a script keyed to exact values of time. Frames 38 to
    /// 57 ease yOffset from 56 down to 0 to drop him in. x steps 1 pixel left on five of those
    /// frames. From frame 282 the legs attach and the reload starts.
    /// </summary>
    protected override void DoIntro()
    {
        if (introStatus == "startBountyMusic")
        {
            // After frame 400 plus any extra intro time, the left bridge piece slides left 1 pixel
            // per frame. The right piece slides right 0.6 pixels per frame, capped at 7759.
            if (time > 400 + extraIntroTime)
            {
                bridge[0].SetPosX(bridge[0].x - 1f);
                bridge[1].SetPosX(Mathf.Clamp(bridge[1].x + 0.6f, 0f, 7759f));
            }
            if (time == 37)
            {
                jumpEase.Start(56f, 0f, 20);
            }
            if (time == 38 || time == 39 || time == 41 || time == 44 || time == 47)
            {
                x -= 1f;
            }
            if (time > 37 && time <= 57)
            {
                yOffset = jumpEase.FrameEvent();
                enemy.SetPos(x, y - yOffset);
            }
            if (time == 70)
            {
                SetAnim("introIdle");
            }
            if (time == 197)
            {
                SetAnim("introCape");
            }
            if (time == 217)
            {
                os.flyingObjects.StartLargeDebris(new Sprite[3] { frames[62], frames[63], frames[64] }, x, y - 30f, 0f, 0f, 1, 1000, 23).SetAnimation(20);
            }
            if (time == 282)
            {
                ActivateLegs();
                SetDir(-1);
                enemy.SetPos(x, y - yOffset - (float)legsY);
            }
            if (time == 293)
            {
                SetAnim("reload");
                bodyStatus = "reload";
            }
            if (time == 354)
            {
                SetAnim("idle");
                bodyStatus = "idle";
            }
            // animTime equal to the current frame's hold time minus one is the last tick of that
            // frame. The reload click therefore plays once per animation frame rather than every
            // tick.
            if (bodyStatus == "reload" && animTime == animArray[animFrame * 2 + 1] - 1)
            {
                snd.PlayLevelGameSound("RevolverReload", x - os.GetPlayerCenterX());
            }
        }
        base.DoIntro();
    }

    /// <summary>
    /// Per-frame driver. It updates hurt control, the clock, hit flash and voice panning. It picks
    /// the closest player, sets helicopter audio, runs the current status, checks shots, then
    /// animates helicopter lamps, rotors and pilots.
    /// </summary>
    public override bool FrameEvent()
    {
        DoHurtControlFrameEvent();
        time++;
        CheckHitFlash();
        PanVoice();
        player = os.GetClosestPlayer(x, y);
        if (heliSource != null)
        {
            // While dying, the helicopter loop fades by 0.01 per frame. Otherwise its volume
            // follows distance. The pan is the horizontal offset divided by 500, so a helicopter
            // 250 pixels to the right pans 0.5.
            if (status == "dying")
            {
                heliSource.volume -= 0.01f;
            }
            else
            {
                heliSource.volume = snd.GetDistanceVolume(helicopter[0].x - os.GetPlayerCenterX());
            }
            heliSource.panStereo = (helicopter[0].x - os.GetPlayerCenterX()) / 500f;
        }
        if (status == Enemy2.PLAY)
        {
            DoPlay();
        }
        else if (status == "startPlay")
        {
            DoStartPlay();
        }
        else if (status == "waitEntrance")
        {
            DoWaitEntrance();
        }
        else if (status == "intro")
        {
            DoIntro();
        }
        else if (status == "dying")
        {
            DoDying();
        }
        if (canBeHurt)
        {
            CheckShot();
        }
        heliAnimTime++;
        // 60-frame lamp cycle: lamp 1 shows from frames 10 to 15 and flashes at 39-43 and 50-55,
        // lamp 2 at 20-25, and lamp 3 at 30-35. Stage 2 uses the second set of lamp frames.
        switch (heliAnimTime % 60)
        {
            case 10:
                helicopter[5].SetSprite((stage == 1) ? helicopterFrames[3] : helicopterFrames[11]);
                break;
            case 39:
            case 50:
                helicopter[5].SetSprite((stage == 1) ? helicopterFrames[4] : helicopterFrames[13]);
                break;
            case 15:
            case 43:
            case 55:
                helicopter[5].SetSprite(null);
                break;
            case 20:
                helicopter[6].SetSprite((stage == 1) ? helicopterFrames[5] : helicopterFrames[12]);
                break;
            case 25:
                helicopter[6].SetSprite(null);
                break;
            case 30:
                helicopter[7].SetSprite((stage == 1) ? helicopterFrames[6] : helicopterFrames[10]);
                break;
            case 35:
                helicopter[7].SetSprite(null);
                break;
        }
        // Each rotor flips between frames 1 and 2 every 4 frames. The back rotor is offset by 2
        // frames so the two never change together.
        helicopter[3].SetSprite(helicopterFrames[1 + (heliAnimTime / 4 % 2)]);
        helicopter[4].SetSprite(helicopterFrames[1 + ((heliAnimTime + 2) / 4 % 2)]);
        if (stage == 2)
        {
            heliStageTime++;
            // Stage-2 pilot animation is keyed to hoverTime modulo 360. It steps forward through
            // frames 87-90 at 5-20 and back through 89-86 at 180-195.
            switch (hoverTime % 360)
            {
                case 5:
                    helicopter[9].SetSprite(helicopterFrames[87]);
                    break;
                case 10:
                    helicopter[9].SetSprite(helicopterFrames[88]);
                    break;
                case 15:
                    helicopter[9].SetSprite(helicopterFrames[89]);
                    break;
                case 20:
                    helicopter[9].SetSprite(helicopterFrames[90]);
                    break;
                case 180:
                    helicopter[9].SetSprite(helicopterFrames[89]);
                    break;
                case 185:
                    helicopter[9].SetSprite(helicopterFrames[88]);
                    break;
                case 190:
                    helicopter[9].SetSprite(helicopterFrames[87]);
                    break;
                case 195:
                    helicopter[9].SetSprite(helicopterFrames[86]);
                    break;
            }
        }
        else
        {
            // In stage 1 both pilots turn to track the player. The player's x minus 50, relative
            // to the pilot, is divided by 55 (or 40), offset by 2 and clamped to 0-3. For example,
            // a difference of -60 truncates to -1, which selects the second frame. A difference of
            // -54 truncates to 0, which selects the third.
            helicopter[9].SetSprite(helicopterFrames[78 + Mathf.Clamp(2 + (int)((player.locX - 50f - (helicopter[0].x + helicopter[9].x)) / 55f), 0, 3)]);
            helicopter[10].SetSprite(helicopterFrames[82 + Mathf.Clamp(2 + (int)((player.locX - 50f - (helicopter[0].x + helicopter[10].x)) / 40f), 0, 3)]);
        }
        return base.FrameEvent();
    }

    /// <summary>
    /// Handoff from the intro to combat, done on the first frame. It removes the bridge and sets
    /// nine tiles left of platform 1 to material 0, at leftXArray[1] minus 16 to 144 pixels. The
    /// camera moves to the boss instantly and play starts in idle facing left.
    /// </summary>
    private void DoStartPlay()
    {
        if (time == 1)
        {
            if (bridge != null)
            {
                for (int i = 0; i < bridge.Length; i++)
                {
                    bridge[i].Kill();
                }
                bridge = null;
            }
            for (int j = 1; j < 10; j++)
            {
                os.SetTileMaterialFromLoc(leftXArray[1] - j * 16, platformYArray[1], 0);
            }
            os.objectMoveCam = true;
            camPos = GetCamPos(inInstant: true);
            yOffset = 0f;
            SetDir(-1);
            enemy.SetPos(x, y - yOffset - (float)legsY);
            status = Enemy2.PLAY;
            StartIdle();
        }
        UpdateAnim();
    }

    /// <summary>
    /// Play-state frame. It records player state, runs the playStatus handler, ticks the jump and
    /// taunt timers, advances the upper-body state machine, then updates bullets, mines and camera
    /// and draws the body.
    /// </summary>
    private void DoPlay()
    {
        if (player.status == "ground")
        {
            playerGroundY = player.locY;
        }
        // A hidden player keeps moonwalking suppressed for 120 frames after reappearing.
        if (player.hideVal != 0)
        {
            dontMoonwalk = 120;
        }
        else if (dontMoonwalk > 0)
        {
            dontMoonwalk--;
        }
        if (playStatus == "run")
        {
            DoRun();
        }
        else if (playStatus == "turn")
        {
            DoTurn();
        }
        else if (playStatus == "idle")
        {
            DoIdle();
        }
        else if (playStatus == "jump")
        {
            DoJump();
        }
        else if (playStatus == "attack")
        {
            DoCloseAttack();
        }
        else if (playStatus == "special")
        {
            DoSpecial();
        }
        else if (playStatus == "heliLift")
        {
            DoHeliLift();
        }
        else if (playStatus == "heli")
        {
            DoHeli();
        }
        if (noJump > 0)
        {
            noJump--;
        }
        // Every 360 eligible frames in stage 1, a taunt plays from a level-persistent index modulo
        // 8. Retries therefore continue the sequence instead of repeating the first line.
        if (stage == 1 && !commentBlock && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying() && !goToHeli)
        {
            commentTime++;
            if (commentTime % 360 == 0)
            {
                PlayVoice("Comment" + (1 + os.GetLevelPersistentInt("TylerCommentIndex") % 8) + enemyVersion, true);
                os.AddLevelPersistentInt("TylerCommentIndex", 1);
            }
        }
        // Stance change: frame 1 shows the half-crouch (legsY 18). Frame 11 settles into a crouch
        // (11) if the player ducks, otherwise standing (21). Then the boss shoots if a player is
        // in front, or turns toward them unless heading to the helicopter.
        if (bodyStatus == "changeStance")
        {
            bodyTime++;
            if (bodyTime == 1)
            {
                legs.SetSprite(frames[10]);
                legsY = 18;
                legs.SetPosY(legsY);
            }
            if (bodyTime == 11)
            {
                if (player.IsDucking())
                {
                    legs.SetSprite(frames[35]);
                    legsY = 11;
                    legs.SetPosY(legsY);
                }
                else
                {
                    legs.SetSprite(frames[34]);
                    legsY = 21;
                    legs.SetPosY(legsY);
                }
                if (bodyStatus == "idle")
                {
                    shootTimes = 0;
                }
                if (CheckPlayerInfront())
                {
                    SetBodySprite("shoot");
                }
                else if (!goToHeli)
                {
                    StartTurn((int)(x + speedX * (float)dir));
                }
            }
        }
        // An idle body waits 120 frames before firing again. It turns first if a player is behind.
        if (bodyStatus == "idle")
        {
            bodyTime++;
            if (bodyTime > 120)
            {
                shootTimes = 0;
                if (CheckPlayerBehind())
                {
                    SetBodySprite("turnBack");
                }
                else
                {
                    SetBodySprite("shoot");
                }
            }
        }
        // The shoot animation has eight frames of 4 ticks. Shots fire on the last tick of frames
        // 0, 2, 4 and 6, giving four shots per 32-tick loop. Each uses its own muzzle offset,
        // lowered by legsY, so a crouched boss fires lower.
        if (bodyStatus == "shoot")
        {
            bodyTime++;
            if (animTime == animArray[animFrame * 2 + 1] - 1)
            {
                switch (animFrame)
                {
                    case 0:
                        os.effects.AddEffect("gunfire1", 3, 22 * dir, -14f, 0f, 0f, dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(21 * dir), y - 34f + 21f - (float)legsY, 10 * dir, 0f, dir, 1005, 20, false, 3);
                        break;
                    case 2:
                        os.effects.AddEffect("gunfire1", 3, 23 * dir, -5f, 0f, 0f, dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(24 * dir), y - 26f + 21f - (float)legsY, 10 * dir, 0f, dir, 1005, 20, false, 3);
                        break;
                    case 4:
                        os.effects.AddEffect("gunfire1", 3, 13 * dir, -7f, 0f, 0f, dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(14 * dir), y - 28f + 21f - (float)legsY, 10 * dir, 0f, dir, 1005, 20, false, 3);
                        break;
                    case 6:
                        os.effects.AddEffect("gunfire1", 3, 23 * dir, -10f, 0f, 0f, dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(24 * dir), y - 31f + 21f - (float)legsY, 10 * dir, 0f, dir, 1005, 20, false, 3);
                        break;
                }
            }
            // One decision per animation loop. A crouched boss stands back up if the player
            // stopped ducking. After two loops he idles. Otherwise he turns back if a player is
            // behind.
            if (bodyTime % 32 == 0)
            {
                shootTimes++;
                if (legsY == 11 && !player.IsDucking())
                {
                    SetBodySprite("changeStance");
                }
                else if (shootTimes >= 2)
                {
                    SetBodySprite("idle");
                }
                else if (CheckPlayerBehind())
                {
                    SetBodySprite("turnBack");
                }
            }
        }
        if (bodyStatus == "turnBack")
        {
            bodyTime++;
            if (bodyTime >= 15)
            {
                SetBodySprite("shootBack");
            }
        }
        // Alternates directions: frames 0 and 4 shoot forward, and frames 2 and 6 shoot backward
        // with -dir. This covers players on both sides.
        if (bodyStatus == "shootBack")
        {
            bodyTime++;
            if (animTime == animArray[animFrame * 2 + 1] - 1)
            {
                switch (animFrame)
                {
                    case 0:
                        os.effects.AddEffect("gunfire1", 3, 22 * dir, -12f, 0f, 0f, dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(21 * dir), y - 32f + 21f - (float)legsY, 10 * dir, 0f, dir, 1005, 20, false, 3);
                        break;
                    case 2:
                        os.effects.AddEffect("gunfire1", 3, 28 * -dir, -13f, 0f, 0f, -dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(29 * -dir), y - 34f + 21f - (float)legsY, 10 * -dir, 0f, -dir, 1005, 20, false, 3);
                        break;
                    case 4:
                        os.effects.AddEffect("gunfire1", 3, 23 * dir, -5f, 0f, 0f, dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(24 * dir), y - 26f + 21f - (float)legsY, 10 * dir, 0f, dir, 1005, 20, false, 3);
                        break;
                    case 6:
                        os.effects.AddEffect("gunfire1", 3, 25 * -dir, -6f, 0f, 0f, -dir, enemy.sprite);
                        snd.PlayLevelGameSound("Revolver", x - os.GetPlayerCenterX());
                        os.AddEnemyBullet(20, x + (float)(26 * -dir), y - 27f + 21f - (float)legsY, 10 * -dir, 0f, -dir, 1005, 20, false, 3);
                        break;
                }
            }
            // Turns forward again after two loops, or as soon as nobody is behind.
            if (bodyTime % 32 == 0)
            {
                shootTimes++;
                if (legsY == 11 && !player.IsDucking())
                {
                    SetBodySprite("changeStance");
                }
                else if (shootTimes >= 2 || !CheckPlayerBehind())
                {
                    SetBodySprite("turnForward");
                }
            }
        }
        // After the 15-frame turn, he idles if two loops were already fired, otherwise goes back
        // to shooting forward.
        if (bodyStatus == "turnForward")
        {
            bodyTime++;
            if (bodyTime >= 15)
            {
                if (shootTimes >= 2)
                {
                    SetBodySprite("idle");
                }
                else
                {
                    SetBodySprite("shoot");
                }
            }
        }
        DoBullets();
        DoMines();
        DoMoveCam();
        // Copying the body's material keeps legs and, in stage 2, helicopter parts flashing
        // together with the body on hits.
        legs.renderer.material = enemy.renderer.material;
        if (stage == 2)
        {
            for (int j = 0; j < helicopter.Length; j++)
            {
                helicopter[j].renderer.material = enemy.renderer.material;
            }
        }
        enemy.SetPos(x, y - yOffset - (float)legsY);
        UpdateAnim();
        enemyHealthbar.BossFrameEvent();
    }

    private void DoMoveCam()
    {
        camPos = GetCamPos();
        os.camX = camPos.x + os.camBoingX.FrameEvent();
        os.camY = camPos.y + os.camBoingY.FrameEvent();
    }

    /// <summary>
    /// Two-step camera smoothing. lastX trails x by at most 3 * myRes per step. The camera is
    /// clamped between 64 pixels left of platform 1 and camLimitRight past its right edge.
    /// smoothCamX then eases toward that with factor 8. inInstant snaps all three values so the
    /// next frame starts settled.
    /// </summary>
    protected override Vector2 GetCamPos(bool inInstant = false)
    {
        lastX = inInstant ? x : os.LimitSmoothTo(3 * myRes, lastX, x, 20f);
        camPos = os.GetCamValues(0, lastX, 500f);
        camPos.x = Mathf.Clamp(camPos.x, (leftXArray[1] - 64) * myRes, (rightXArray[1] + camLimitRight) * (float)myRes - gfx.screenWidth);
        smoothCamX = os.SmoothTo(smoothCamX, camPos.x, 8f);
        smoothCamPos.x = smoothCamX;
        smoothCamPos.y = camPos.y;
        if (inInstant)
        {
            lastX = x;
            smoothCamX = camPos.x;
            smoothCamPos = camPos;
        }
        return smoothCamPos;
    }

    /// <summary>
    /// Blocks taunts for the rest of stage 1. Off platform 1 the boss jumps there first; on it, he
    /// runs toward the helicopter.
    /// </summary>
    private void StartToHeli()
    {
        commentBlock = true;
        if (platformNr != 1 && StartJumpToHeli())
        {
            return;
        }
        StartRun();
    }

    /// <summary>
    /// When heading to the helicopter, the boss faces away from x 7980 and moonwalks. The backward
    /// motion then carries him toward it: at x 8050 he faces right and moves left.
    /// </summary>
    private void StartRun()
    {
        time = 0;
        playStatus = "run";
        if (bodyStatus == "none")
        {
            SetBodySprite("idle");
        }
        ActivateLegs();
        legs.SetSprite(frames[34]);
        if (goToHeli)
        {
            if (x > 7980f)
            {
                SetDir(1);
            }
            else
            {
                SetDir(-1);
            }
            moonwalk = true;
        }
    }

    /// <summary>
    /// Order matters. The helicopter check and special check can take over first. Then the moonwalk
    /// mode is updated, the legs animated and a kick tried. Only then does he move and handle the
    /// platform edges.
    /// </summary>
    private void DoRun()
    {
        if (CheckJumpHeli())
        {
            return;
        }
        if (CheckSpecial())
        {
            return;
        }
        // Starts moonwalking when x is within 130 horizontally of the player's x minus 50 times
        // the player's speed, and within 40 vertically, with the cooldown expired.
        if (!moonwalk && Mathf.Abs(x + player.speedX * 50f - player.locX) < 130f && Mathf.Abs(y - player.locY) < 40f && dontMoonwalk == 0)
        {
            moonwalk = true;
        }
        else if (moonwalk && (player.hideVal != 0 || Mathf.Abs(x - player.locX) > 200f) && !goToHeli)
        {
            moonwalk = false;
            dontMoonwalk = 60;
        }
        if (moonwalk)
        {
            maxSpeed = 1.2f;
            switch (time % 49)
            {
                case 1:
                    legs.SetSprite(frames[6]);
                    break;
                case 13:
                    legs.SetSprite(frames[7]);
                    break;
                case 19:
                    legs.SetSprite(frames[8]);
                    break;
                case 25:
                    legs.SetSprite(frames[9]);
                    break;
                case 37:
                    legs.SetSprite(frames[10]);
                    break;
                case 43:
                    legs.SetSprite(frames[11]);
                    break;
            }
        }
        else
        {
            maxSpeed = 1f;
            legs.SetSprite(frames[time / 8 % 6]);
        }
        if (CheckCloseAttack(35, 25, -15, 0) && !goToHeli)
        {
            StartCloseAttack();
            return;
        }
        // Movement direction: dir when running, -dir when moonwalking, so a moonwalk backs away
        // while still facing the same way.
        int num = dir * ((!moonwalk) ? 1 : (-1));
        // Speeds up by 0.05 per frame up to 1.2 when moonwalking or 1 when running. From
        // standstill, a run reaches full speed after 20 frames.
        speedX = Mathf.Min(speedX + 0.05f, maxSpeed);
        x += speedX * (float)num;
        // Within 16 pixels of the edge, a running boss turns at the edge. A moonwalking boss stops
        // in idle. On platform 0 he first tries to jump toward the player.
        if (num > 0 && x > (float)(rightX - 16))
        {
            if (platformNr == 0 && StartJumpToPlayer())
            {
                return;
            }
            if (moonwalk)
            {
                StartIdle();
                return;
            }
            StartTurn(rightX);
        }
        else if (num < 0 && x < (float)(leftX + 16))
        {
            if (moonwalk)
            {
                StartIdle();
            }
            else
            {
                StartTurn(leftX);
            }
        }
        else
        {
            if (noJump > 0 || goToHeli)
            {
                return;
            }
            // A catch-up jump is only tried on the exact frame the idle body reaches bodyTime 80,
            // and only when no player is at his height.
            if (!CheckPlayerOnHeight() && bodyStatus == "idle" && bodyTime == 80)
            {
                StartJumpToPlayer();
            }
        }
    }

    /// <summary>
    /// Halts in place with legs standing. The first time health is under 60% and no voice is
    /// playing, the furthest player says the special line. A persistent flag keeps it from
    /// repeating.
    /// </summary>
    private void StartIdle()
    {
        time = 0;
        playStatus = "idle";
        speedX = 0f;
        if (bodyStatus == "none")
        {
            SetBodySprite("idle");
        }
        if (!playerCommentPlayed && (float)health / (float)startHealth < 0.6f && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
        {
            Player furthestPlayer = os.GetFurthestPlayer(x, y);
            if (furthestPlayer.InPlay())
            {
                playerCommentPlayed = true;
                os.levelPersistentFlags.Add("TylerSpecialComment");
                snd.PlayPlayerLevelClip(furthestPlayer, "special", false, true, true, "Tyler1");
            }
        }
        ActivateLegs();
        legs.SetSprite(frames[34]);
    }

    /// <summary>
    /// Idle decisions in priority order: go to the helicopter, start a special, kick, jump or run
    /// toward a player on another height at bodyTime 80, then adjust stance for ducking players.
    /// </summary>
    private void DoIdle()
    {
        if (goToHeli)
        {
            StartToHeli();
            return;
        }
        if (CheckSpecial())
        {
            return;
        }
        if (CheckCloseAttack(35, 25, -15, 0))
        {
            StartCloseAttack();
            return;
        }
        if (bodyStatus == "idle")
        {
            if (bodyTime == 80 && !CheckPlayerOnHeight())
            {
                if (StartJumpToPlayer())
                {
                    return;
                }
                StartRun();
                return;
            }
            else if (bodyTime > 40 && ((legsY == 21 && player.IsDucking() && Mathf.Abs(playerGroundY - y) < 15f) || (legsY == 11 && !player.IsDucking())))
            {
                SetBodySprite("changeStance");
            }
        }
        // Near the player or in the first 60 frames, he stays idle for 180 frames before running.
        // Farther away, he runs at once. He never leaves idle while crouched or mid stance change.
        if (time < 60 || Mathf.Abs(x - player.locX) <= 130f)
        {
            if (time >= 180 && legsY != 11 && bodyStatus != "changeStance")
            {
                StartRun();
            }
        }
        else if (legsY != 11 && bodyStatus != "changeStance")
        {
            StartRun();
        }
    }

    /// <summary>
    /// Starts the special sequence: voice line, reload, legs standing, taunts blocked.
    /// bulletFireDir is reset so the coming volley picks a fresh sweep direction.
    /// </summary>
    private void StartSpecial()
    {
        time = 0;
        playStatus = "special";
        PlayVoice("Special" + (1 + specialComment % 6) + enemyVersion, true);
        specialComment++;
        SetBodySprite("reload");
        ActivateLegs();
        legs.SetSprite(frames[34]);
        commentBlock = true;
        bulletFireDir = 0;
    }

    /// <summary>
    /// Special phases: reload (60 frames), crouch into stance (shoot starts at frame 40),
    /// shootSpecial, then changeBack (30 frames). Each phase returns early so only one runs per
    /// frame.
    /// </summary>
    private void DoSpecial()
    {
        if (bodyStatus == "reload")
        {
            bodyTime++;
            if (animTime == animArray[animFrame * 2 + 1] - 1)
            {
                snd.PlayLevelGameSound("RevolverReload", x - os.GetPlayerCenterX());
            }
            if (bodyTime >= 60)
            {
                SetBodySprite("changeStanceSpecial");
            }
            return;
        }
        if (bodyStatus == "changeStanceSpecial")
        {
            bodyTime++;
            if (bodyTime == 1)
            {
                legs.SetSprite(frames[10]);
                legsY = 18;
                legs.SetPosY(legsY);
            }
            if (bodyTime == 11)
            {
                legs.SetSprite(frames[35]);
                legsY = 11;
                legs.SetPosY(legsY);
            }
            if (bodyTime == 40)
            {
                SetBodySprite("shootSpecial");
            }
            return;
        }
        if (bodyStatus == "shootSpecial")
        {
            if (bodyTime == 0)
            {
                // bodyTime is still 0 on the first shooting frame, so the pistol loop starts
                // exactly once per volley.
                specialSource = snd.StartEnemyLoop("TylerPistolLoop", x - os.GetPlayerCenterX());
            }
            bodyTime++;
            if (animTime == animArray[animFrame * 2 + 1] - 1)
            {
                // Each animation frame change, every 3 ticks, launches one bullet straight up from
                // one of four muzzle points around the raised gun. The pool index wraps modulo 50.
                int num = bulletshootIndex % bullets.Length;
                bullets[num].SetActive(true);
                bullets[num].SetRotation(90);
                bullets[num].SetSprite(frames[65]);
                bulletDir[num] = -1;
                switch (animFrame)
                {
                    case 0:
                        bullets[num].SetPos(x - (float)(12 * dir), y - 51f);
                        break;
                    case 1:
                        bullets[num].SetPos(x - (float)(6 * dir), y - 60f);
                        break;
                    case 2:
                        bullets[num].SetPos(x + (float)(6 * dir), y - 59f);
                        break;
                    case 3:
                        bullets[num].SetPos(x + (float)(12 * dir), y - 53f);
                        break;
                }
                os.effects.AddEffect("gunfire1", 3, bullets[num].x - x, bullets[num].y - y + 21f, 0f, 0f, 1, enemy.sprite, "Effects", 0, 90);
                bulletshootIndex++;
                // The volley ends after all 50 bullets, or early once health drops under
                // heliStartHealth. The pistol loop then ends with its tail sound.
                if (bulletshootIndex >= bullets.Length || health < heliStartHealth)
                {
                    if (specialSource != null)
                    {
                        snd.StopEnemyLoop(specialSource, "TylerPistolEnd", x - os.GetPlayerCenterX());
                        specialSource = null;
                    }
                    SetBodySprite("changeBack");
                    bulletshootIndex = 0;
                }
            }
            return;
        }
        if (bodyStatus == "changeBack")
        {
            bodyTime++;
            if (bodyTime == 11)
            {
                legs.SetSprite(frames[35]);
                legsY = 11;
                legs.SetPosY(legsY);
            }
            if (bodyTime == 14)
            {
                legs.SetSprite(frames[10]);
                legsY = 18;
                legs.SetPosY(legsY);
            }
            // Before returning to idle, CheckSpecial is called until it returns false. When the
            // boss is in place on platform 2, each passing call lowers special, so thresholds
            // crossed during this volley are used up instead of triggering another special.
            if (bodyTime == 30)
            {
                commentBlock = false;
                legsY = 21;
                while (CheckSpecial())
                {
                }
                SetBodySprite("idle");
                StartIdle();
            }
        }
    }

    /// <summary>
    /// Jumps one platform toward the player's last ground height. A move from platform 1 to 0 is
    /// refused, so only jumps between 1 and 2 happen.
    /// </summary>
    private bool StartJumpToPlayer()
    {
        if (playerGroundY > y && platformNr < 2)
        {
            return StartJumpToPlatform(platformNr + 1);
        }
        if (playerGroundY < y && platformNr > 0)
        {
            if (platformNr == 1)
            {
                return false;
            }
            return StartJumpToPlatform(platformNr - 1);
        }
        return false;
    }

    /// <summary>
    /// Jumps to the platform the player is not on: from 1 down to 2 if the player is at or above
    /// platform 1, from 2 up to 1 if the player is below it.
    /// </summary>
    private bool StartJumpAwayFromPlayer()
    {
        if (player.locY <= (float)platformYArray[1] && platformNr == 1)
        {
            return StartJumpToPlatform(platformNr + 1);
        }
        if (player.locY > (float)platformYArray[1] && platformNr == 2)
        {
            return StartJumpToPlatform(platformNr - 1);
        }
        return false;
    }

    /// <summary>
    /// Picks a landing point and starts the jump, or returns false. Running adds speedX * 30 ahead,
    /// otherwise 10 pixels. The point is clamped 10 inside the target platform. If clamping puts it
    /// behind the boss, the jump is refused: facing right at x 8090 gives 8120, clamped to 8086,
    /// which is behind him.
    /// </summary>
    private bool StartJumpToPlatform(int inPlatformNr)
    {
        if (inPlatformNr == 0)
        {
            return false;
        }
        accumulatedDamageSinceJump = 0;
        toY = platformYArray[inPlatformNr];
        bool flag = playStatus == "run" && !moonwalk;
        toX = x + (float)((!flag) ? (10 * dir) : (speedX * 30f * (float)dir));
        if (toX > (float)(rightXArray[inPlatformNr] - 10))
        {
            toX = rightXArray[inPlatformNr] - 10;
        }
        else if (toX < (float)(leftXArray[inPlatformNr] + 10))
        {
            toX = leftXArray[inPlatformNr] + 10;
        }
        if ((toX < x && dir == 1) || (toX > x && dir == -1))
        {
            return false;
        }
        platformNr = inPlatformNr;
        leftX = leftXArray[inPlatformNr];
        rightX = rightXArray[inPlatformNr];
        StartJump();
        return true;
    }

    /// <summary>
    /// Jumps to platform 1, moving at most 120 toward x 7980. From 8090 he lands on 7980; from 7750
    /// on 7870. Facing is flipped to match.
    /// </summary>
    private bool StartJumpToHeli()
    {
        toY = platformYArray[1];
        toX = x - Mathf.Clamp(x - 7980f, -120f, 120f);
        if (toX < x && dir == 1)
        {
            SetDir(-1);
        }
        if (toX > x && dir == -1)
        {
            SetDir(1);
        }
        platformNr = 1;
        leftX = leftXArray[1];
        rightX = rightXArray[1];
        StartJump();
        return true;
    }

    /// <summary>
    /// Jumps to platform 2, moving at most 120 toward the middle of platform 1, (7712 + 8096) / 2 =
    /// 7904. It always returns true.
    /// </summary>
    private bool StartJumpToSpecial()
    {
        toY = platformYArray[2];
        toX = x - Mathf.Clamp(x - (float)(rightXArray[1] + leftXArray[1]) * 0.5f, -120f, 120f);
        if (toX < x && dir == 1)
        {
            SetDir(-1);
        }
        if (toX > x && dir == -1)
        {
            SetDir(1);
        }
        platformNr = 2;
        leftX = leftXArray[2];
        rightX = rightXArray[2];
        StartJump();
        return true;
    }

    /// <summary>
    /// Speeds are chosen so x and y reach toX and toY on frame 40 of DoJump. For example, 80 pixels
    /// across gives speedX 2. jumpEase adds a 30-pixel hop on top. Downward jumps faster than 0.5
    /// per frame use the long pose.
    /// </summary>
    private void StartJump()
    {
        jumpEase.Start(0f, 30f, 20);
        speedX = Mathf.Abs((toX - x) / 40f);
        speedY = (toY - y) / 40f;
        os.AddLandEffect2((int)x, (int)y, dir);
        SetAnim((toY > y) ? ((speedX > 0.5f) ? "jumpDownLong" : "jumpDown") : "jump");
        playStatus = "jump";
        DisableLegs();
        time = 0;
        noJump = 120;
    }

    /// <summary>
    /// Frames 0-20 rise and 20-40 fall through jumpEase. On frame 40 he snaps to the exact target.
    /// </summary>
    private void DoJump()
    {
        yOffset = jumpEase.FrameEvent();
        if (time == 20)
        {
            jumpEase.Start(30f, 0f, 20);
        }
        x += speedX * (float)dir;
        y += speedY;
        if (time == 40)
        {
            x = toX;
            y = toY;
            yOffset = 0f;
            // toY of 228 is only set by CheckJumpHeli, so it marks the hop into the helicopter.
            if (toY == 228f && goToHeli)
            {
                StartHeliLift();
            }
            else if (goToHeli)
            {
                StartToHeli();
            }
            else
            {
                // A normal landing starts crouched with bodyTime -10. The changeStance steps at
                // bodyTime 1 and 11 therefore run 10 frames later than usual.
                StartIdle();
                SetBodySprite("changeStance");
                legs.SetSprite(frames[35]);
                legsY = 11;
                legs.SetPosY(legsY);
                bodyTime = -10;
            }
            os.AddLandEffect2((int)x, (int)y, dir);
            snd.PlayLevelNoDuck("BountyLanding");
        }
    }

    /// <summary>
    /// Boards the helicopter. The turbine sound plays, and a second idle loop starts in
    /// specialSource for a cross-fade. Level frame 3 is hidden and taunts stay blocked.
    /// </summary>
    private void StartHeliLift()
    {
        SetBodySprite("heliLift");
        playStatus = "heliLift";
        time = 0;
        y = 232f;
        snd.PlayLevelGameSound("HeliTurbine", x - os.GetPlayerCenterX());
        if (specialSource != null)
        {
            snd.ReturnEnemyLoop(specialSource);
        }
        specialSource = snd.StartEnemyLoop("HelicopterIdle", 0f);
        gfx.levelFrame[3].SetActive(false);
        commentBlock = true;
    }

    /// <summary>
    /// Scripted 360-frame lift-off. Boss and helicopter rise 0.5 pixels per frame and drift right
    /// by sin(t/20) * t/100 + (t/40)^3. At t = 120 that is about -0.3 + 27, roughly 27 pixels. The
    /// camera limit widens to 192 by frame 256.
    /// </summary>
    private void DoHeliLift()
    {
        float num = Mathf.Sin((float)time / 20f) * ((float)time / 100f) + Mathf.Pow((float)time / 40f, 3f);
        helicopter[0].SetPos(7981f + num, 276f - (float)time / 2f);
        x = 8004f + num;
        y = 232f - (float)time / 2f;
        camLimitRight = Mathf.Min(64 + time / 2, 192);
        if (time == 110)
        {
            string text = "PilotLiftComment" + Random.Range(1, 4);
            PlayVoice(text, false);
            os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips[text].length * 60f));
        }
        if (time == 7 || time == 18 || time == 23)
        {
            helicopter[0].SetPosY(helicopter[0].y + 1f);
        }
        // From frame 180 the bar switches to the helicopter version and damage is blocked. It
        // refills linearly over 80 frames, updated every 4. With hpFillStart 0.25, frame 220 shows
        // 0.25 + 0.5 * 0.75 = 0.625.
        if (time == 180)
        {
            hpFillStart = (float)health / (float)startHealth;
            enemyHealthbar.UpdateHealthbarVersion(6);
            enemyHealthbar.SetHealth(hpFillStart);
            canBeHurt = false;
        }
        else if (time > 180 && time <= 260 && time % 4 == 0)
        {
            enemyHealthbar.SetPart(hpFillStart + (float)(time - 180) / 80f * (1f - hpFillStart));
        }
        // Cross-fade: the new loop ramps to the distance volume over 240 frames. FrameEvent resets
        // heliSource each frame before this runs, so the old loop plays at (240 - t) / 120 of the
        // distance volume, for example half at t = 180. At 240 the new loop becomes heliSource.
        if (time < 240)
        {
            if (specialSource != null)
            {
                specialSource.volume = heliSource.volume * Mathf.Clamp((float)time / 240f, 0f, 1f);
            }
            if (time > 120)
            {
                heliSource.volume *= (float)(120 - (time - 120)) / 120f;
            }
        }
        else if (time == 240)
        {
            snd.ReturnEnemyLoop(heliSource);
            heliSource = specialSource;
            specialSource = null;
        }
        if (time == 360)
        {
            StartHeli();
        }
    }

    /// <summary>
    /// Stage 2 setup. frames now points at the helicopter sheet, so the stage-2 animations index
    /// into it. The helicopter is rebuilt facing left at 8700. Health resets to the TylerHeli value
    /// times healthModifier. The boss may now die.
    /// </summary>
    private void StartHeli()
    {
        stage = 2;
        SetDir(-1);
        frames = helicopterFrames;
        emoPos.Clear();
        SetEmoticonVars(-1f, -40f);
        helicopter[0].SetPos(8700f, 208f);
        helicopter[0].SetDir(-1);
        helicopter[0].SetSprite(frames[8]);
        helicopter[0].SetLayer("Enemies1");
        helicopter[1].SetLayer("Level");
        helicopter[1].SetSprite(frames[9]);
        helicopter[1].SetPos(-27f, -24f);
        helicopter[2].SetSprite(null);
        helicopter[3].SetPos(31f, -170f);
        helicopter[4].SetActive(false);
        helicopter[9].SetPos(46f, -87f);
        helicopter[9].SetSprite(frames[90]);
        helicopter[9].SetLayer("Enemies1");
        helicopter[10].SetActive(false);
        helicopter[5].SetPos(-80f, -60f);
        helicopter[5].SetLayer("Enemies1");
        helicopter[6].SetPos(14f, -116f);
        helicopter[7].SetPos(-145f, 116f);
        helicopter[7].SetLayer("Enemies1");
        startHealth = (int)((float)main.gameValues.GetEnemyHP("TylerHeli") * healthModifier);
        health = startHealth;
        // Adds the new health above 200 as score, rounded down to tens. A startHealth of 1000 adds
        // 80 * 10 = 800.
        score.remainingScore += (int)((float)(startHealth - 200) / 10f) * 10;
        canBeHurt = true;
        dontDie = false;
        SetAnimAndStatus("heliIdle", "heli");
        PlayVoice("Stage2Comment", true);
    }

    /// <summary>
    /// Stage-2 frame. It runs the fly state machine, flies any thrown crate and resolves its
    /// landing, schedules platform swaps and minigun bursts, then places the helicopter, the boss
    /// on it and the hit box.
    /// </summary>
    private void DoHeli()
    {
        hoverTime++;
        goodieTime++;
        // Runs backwards so RemoveAt does not shift entries not yet checked.
        for (int num = activeHealth.Count - 1; num >= 0; num--)
        {
            if (activeHealth[num] == null || !activeHealth[num].isOK)
            {
                activeHealth.RemoveAt(num);
            }
        }
        // Position within the 600-frame cycle, shifted to range -120 to 479. A value of 0 swaps
        // the target platform, and 80 starts the minigun.
        int num2 = hoverTime % 600 - 120;
        float num3 = 8200f;
        // y eases 1/40 of the way toward the target platform's Y + 8 each frame, with a slight
        // sine bob. From 208 toward 296 the first step gives 210.2.
        float num4 = (helicopter[0].y * 39f + (float)platformYArray[targetPlatform] + 8f) / 40f + Mathf.Sin(hoverTime / 30f) * 0.05f;
        // Extra x that slides the boss along the helicopter during fetch and toss. It also widens
        // the hit box.
        float num5 = 0f;
        if (hoverTime == 160 && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
        {
            string text = "PilotHeliComment" + Random.Range(2, 5);
            PlayVoice(text, false);
            os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips[text].length * 60f));
        }
        if (!crashingPlayed && (float)health / (float)startHealth < 0.2f && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
        {
            PlayVoice("PilotCrashComment", false);
            os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotCrashComment"].length * 60f));
            crashingPlayed = true;
        }
        switch (flyStatus)
        {
            case "enter":
                // Enters from the right, covering 1/70 of the remaining distance plus 1 pixel per
                // frame, until within a pixel of x 8200.
                num3 = (helicopter[0].x * 69f + num3) / 70f - 1f;
                if (num3 < 8201f)
                {
                    flyStatus = "idle";
                    time = 0;
                }
                break;
            case "idle":
                // Waits 104 times the health fraction in frames (104 at full, 52 at half). A fetch
                // never starts at cycle positions 60 to 220 around the minigun burst.
                if ((float)time >= 104f * (float)health / (float)startHealth && (num2 < -60 || num2 > 100))
                {
                    flyStatus = "fetch";
                    SetAnim("fetch");
                    time = 0;
                }
                break;
            case "fetch":
                if (time == 1)
                {
                    tossFast = (float)health / (float)startHealth < 0.65f;
                    boxContent = "none";
                    // Skips unavailable steps by 3. Steps 5, 8 and 11 lead on to step 2, which is
                    // always a barrel, so the loop ends.
                    while ((crateIndex == 5 && mineIndex > 0) || (crateIndex == 8 && copIndex >= 4) || (crateIndex == 11 && dogIndex == 0))
                    {
                        crateIndex = (crateIndex + 3) % 12;
                    }
                    switch (crateIndex)
                    {
                        case 2:
                            tossStatus = "Barrel";
                            break;
                        case 5:
                            tossStatus = "Box";
                            boxContent = "mines";
                            mineIndex++;
                            break;
                        case 8:
                            tossStatus = "Cop";
                            break;
                        case 11:
                            tossStatus = "Cage";
                            dogIndex--;
                            // Setting -1 before the increment below restarts the cycle at 0 after
                            // a cage.
                            crateIndex = -1;
                            break;
                        default:
                            tossStatus = "Box";
                            break;
                    }
                    crateIndex++;
                }
                if (!voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
                {
                    if (!fetchIntroPlayed)
                    {
                        PlayVoiceAsync("FlyComment3_" + Random.Range(1, 3), true);
                        fetchIntroPlayed = true;
                    }
                    else
                    {
                        int num6 = 0;
                        if (tossStatus == "Barrel")
                        {
                            num6 = 9;
                        }
                        else if (tossStatus == "Cage")
                        {
                            num6 = 12;
                        }
                        else if (tossStatus == "Box" && (boxContent == "grenades" || boxContent == "mines"))
                        {
                            num6 = Random.Range(10, 12);
                        }
                        else if (tossStatus == "Cop")
                        {
                            num6 = Random.Range(13, 17);
                        }
                        else if (fetchComment == 0)
                        {
                            num6 = Random.Range(1, 5);
                        }
                        else
                        {
                            num6 = fetchComment + 4;
                        }
                        if (PlayVoiceAsync("FetchComment" + num6, true))
                        {
                            fetchComment = (fetchComment + 1) % 4;
                        }
                    }
                }
                // The boss slides 2.2 pixels per frame from frame 15, is hidden from 40 to 68,
                // then reappears and throws.
                if (time > 15)
                {
                    num5 = (float)(time - 15) * 2.2f;
                }
                if (time == 40)
                {
                    enemy.SetActive(false);
                }
                if (time == 68)
                {
                    enemy.SetActive(true);
                    flyStatus = "toss";
                    SetAnim("throw" + tossStatus + (tossFast ? "Fast" : ""));
                    time = 0;
                }
                break;
            case "toss":
                {
                    if (time < 20)
                    {
                        num5 = (float)(20 - time) * 2.2f;
                    }
                    // Release frame: 31 for fast throws, 83 for slow ones. Each thrown cop gets a
                    // higher throw speed of 2.5 plus its index.
                    if (time == (tossFast ? 31 : 83))
                    {
                        if (!voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
                        {
                            PlayVoiceAsync("Throw" + Random.Range(1, 7), false);
                        }
                        if (tossStatus == "Cop")
                        {
                            cops[copIndex].x = x - 20f;
                            cops[copIndex].y = y - 10f;
                            os.ActivateObject(cops[copIndex]);
                            cops[copIndex].ActivateObject();
                            cops[copIndex].StartEnemy();
                            cops[copIndex].StartEnemyThrown(dir, 2.5f + (float)copIndex, 2f, "throwBack");
                            copIndex++;
                        }
                        else
                        {
                            crate.SetActive(true);
                            crate.time = 0;
                            crate.SetPos(x - 20f, y - 10f);
                            crateStartX = crate.x;
                            crateStartY = crate.y;
                            // The crate aims at platform 1 only when the player last stood exactly
                            // on it, otherwise at platform 2. Its x is the player's x clamped to
                            // that platform.
                            int num7 = ((playerGroundY == (float)platformYArray[1]) ? 1 : 2);
                            crateTargetY = platformYArray[num7];
                            crateTargetX = Mathf.Clamp(player.locX, leftXArray[num7], rightXArray[num7]);
                            crateRandomIndex = (crateRandomIndex + 1) % 100;
                            crate.status = boxContent;
                            string text = tossStatus;
                            if (!(text == "Box"))
                            {
                                if (text == "Barrel")
                                {
                                    crate.SetSprite(frames[36]);
                                    crate.version = 1;
                                }
                                else if (text == "Cage")
                                {
                                    crate.SetSprite(frames[40]);
                                    crate.version = 2;
                                }
                            }
                            else
                            {
                                crate.SetSprite(frames[32]);
                                crate.version = 0;
                            }
                        }
                    }
                    // After the throw, below 35% health he fetches again at once and skips the
                    // idle wait.
                    if (time == (tossFast ? 60 : 120))
                    {
                        if ((float)health / (float)startHealth < 0.35f)
                        {
                            flyStatus = "fetch";
                            SetAnim("fetch");
                            time = 0;
                        }
                        else
                        {
                            SetAnim("heliIdle");
                            flyStatus = "idle";
                            time = 0;
                        }
                    }
                    break;
                }
        }
        // Mine and grenade boxes fly to a point 170 left of and 150 above the helicopter in 40
        // frames. Others arc to the target over 25 + distance / 5 frames, peaking at distance / 10
        // + 40. A 200-pixel throw takes 65 frames and rises 60.
        if (crate.isActive)
        {
            crate.time++;
            float num8;
            if (crate.status == "grenades" || crate.status == "mines")
            {
                num8 = (float)crate.time / 40f;
                crate.SetPos(Mathf.Lerp(crateStartX, helicopter[0].x - 170f, num8), Mathf.Lerp(crateStartY, helicopter[0].y - 150f, num8));
            }
            else
            {
                float num9 = Mathf.Abs(crateStartX - crateTargetX);
                num8 = (float)crate.time / (25f + num9 / 5f);
                crate.SetPos(Mathf.Lerp(crateStartX, crateTargetX, num8), Mathf.Lerp(crateStartY, crateTargetY, num8) - Mathf.Sin(num8 * Mathf.PI) * (num9 / 10f + 40f));
            }
            if (num8 >= 1f)
            {
                switch (crate.version)
                {
                    case 0:
                        // Remembers whether the landing box hurt a player. A hit box never drops a
                        // goodie.
                        bool flag = os.CheckRectHurtPlayers(new Rect(crate.x - 19f, crate.y - 24f, 38f, 26f), -1, 2f, -2f, 20, 3, false, false, false, Hurt.Source.hostile, false);
                        os.effects.AddEffect("smoke3", 4, crate.x, crate.y - 9f, 0f, 0f, (Random.value > 0.5) ? 1 : (-1));
                        if (crate.status == "grenades")
                        {
                            snd.PlayLevelGameSound("RotorHit", crate.x - os.GetPlayerCenterX());
                            for (int j = 0; j < 4; j++)
                            {
                                os.flyingObjects.StartEnemyThrowable("grenade", (int)crate.x, (int)crate.y - 8, 0.8f - (float)j * 1.85f, 0f);
                            }
                        }
                        else if (crate.status == "mines")
                        {
                            snd.PlayLevelGameSound("RotorHit", crate.x - os.GetPlayerCenterX());
                            // The mines burst out with horizontal speeds 0, -1.4, -2.8, -4.2.
                            // DoMines handles their flight.
                            for (int i = 0; i < flyMines.Length; i++)
                            {
                                flyMines[i].SetActive(true);
                                flyMines[i].SetPos((int)crate.x, (int)crate.y - 8);
                                flyMines[i].speedX = (float)(-i) * 1.4f;
                                flyMines[i].speedY = 0f;
                            }
                        }
                        else if (goodieTime > 300 && !flag)
                        {
                            switch (droppedGoodieIndex)
                            {
                                case 0:
                                    activeHealth.Add(gfx.GetPickup("medkitfull", crate.x, crate.y));
                                    break;
                                case 1:
                                    gfx.GetPickup("ak47", crate.x, crate.y, ScoreType.None, "", (main.gameData.players == 1) ? 30 : 40);
                                    break;
                                case 4:
                                    gfx.GetPickup("m2", crate.x, crate.y, ScoreType.None, "", (main.gameData.players == 1) ? 17 : 22);
                                    break;
                                case 6:
                                    gfx.GetPickup("uzi", crate.x, crate.y, ScoreType.None, "", (main.gameData.players == 1) ? 37 : 48);
                                    break;
                                case 9:
                                    gfx.GetPickup("shotgun", crate.x, crate.y, ScoreType.None, "", (main.gameData.players == 1) ? 10 : 13);
                                    break;
                                case 12:
                                    gfx.GetPickup("minigun", crate.x, crate.y, ScoreType.None, "", (main.gameData.players == 1) ? 80 : 100);
                                    break;
                                case 16:
                                    gfx.GetPickup("howitzer", crate.x, crate.y, ScoreType.None, "", 4);
                                    break;
                                default:
                                    GetHealthPickup();
                                    break;
                            }
                            goodieTime = 0;
                            droppedGoodieIndex++;
                        }
                        else if (tossFast)
                        {
                            if (Random.value < 0.1f)
                            {
                                for (int l = 0; l < 2; l++)
                                {
                                    os.flyingObjects.StartLargeDebris(new Sprite[4] { frames[65], frames[66], frames[67], frames[66] }, crate.x + Random.Range(-4f, 4f), crate.y + Random.Range(-10f, 0f), Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f) - 2f, (Random.value > 0.5f) ? 1 : (-1)).SetAnimation(3, inLoop: true);
                                }
                                for (int k = 0; k < 6; k++)
                                {
                                    os.effects.AddAnim("feather0" + Random.Range(1, 8), (int)(crate.x + Random.Range(-8f, 8f)), (int)(crate.y + Random.Range(0f, 16f)), (Random.value > 0.5f) ? 1 : (-1));
                                }
                            }
                            else if (Random.value < 0.1f)
                            {
                                snd.PlayLevelGameSound("Goat", crate.x - os.GetPlayerCenterX());
                                os.flyingObjects.StartLargeDebris(new Sprite[4] { frames[68], frames[69], frames[70], frames[69] }, crate.x, crate.y + 5f, Random.Range(-1.5f, 1.5f), -3f, (Random.value > 0.5f) ? 1 : (-1)).SetAnimation(4, inLoop: true);
                            }
                        }
                        // Every plain box breaks into two rows of five wooden debris pieces,
                        // spread so the middle ones fly highest.
                        for (int m = -2; m <= 2; m++)
                        {
                            os.flyingObjects.StartLargeDebris(new Sprite[5] { frames[41], frames[42], frames[43], frames[44], frames[45] }, crate.x + (float)(m * 4), crate.y - Random.Range(2f, 18f), ((float)m + Random.Range(-1f, 1f)) * 1.5f, ((float)(2 - Mathf.Abs(m)) + Random.Range(-1f, 1f)) * -1.5f, (Random.value > 0.5f) ? 1 : (-1)).SetAnimation(5, inLoop: true);
                            os.flyingObjects.StartLargeDebris(new Sprite[5] { frames[47], frames[48], frames[49], frames[50], frames[51] }, crate.x + (float)(m * 4), crate.y - Random.Range(2f, 18f), ((float)m + Random.Range(-1f, 1f)) * 1.5f, ((float)(2 - Mathf.Abs(m)) + Random.Range(-1f, 1f)) * -1.5f, (Random.value > 0.5f) ? 1 : (-1)).SetAnimation(5, inLoop: true);
                        }
                        snd.PlayGameSound("DebrisWood", crate.x - os.GetPlayerCenterX());
                        os.BounceCam(2f, 5f);
                        break;
                    case 1:
                        os.StartBigExplosion(new Hurt.Bomb(crate.x, crate.y, 100, Hurt.Source.hostile, Hurt.Target.everyone, -1f), 1);
                        break;
                    case 2:
                        os.CheckRectHurtPlayers(new Rect(crate.x - 19f, crate.y - 24f, 38f, 26f), -1, 2f, -2f, 20, 3, false, false, false, Hurt.Source.hostile, false);
                        os.effects.AddEffect("smoke3", 4, crate.x, crate.y - 9f, 0f, 0f, (Random.value > 0.5f) ? 1 : (-1));
                        // The dog drops at the crate x with y snapped down to a tile boundary.
                        // dogIndex was already decremented when the cage was picked.
                        dogs[dogIndex].x = crate.x;
                        dogs[dogIndex].y = (int)(crate.y / os.tileSize) * os.tileSize;
                        os.ActivateObject(dogs[dogIndex]);
                        dogs[dogIndex].ActivateObject();
                        dogs[dogIndex].StartDown();
                        for (int n = -2; n <= 2; n++)
                        {
                            os.flyingObjects.StartLargeDebris(new Sprite[5] { frames[59], frames[60], frames[61], frames[62], frames[63] }, crate.x + (float)(n * 4), crate.y - Random.Range(2f, 18f), ((float)n + Random.Range(-1f, 1f)) * 1.5f, ((float)(2 - Mathf.Abs(n)) + Random.Range(-1f, 1f)) * -1.5f, (Random.value > 0.5f) ? 1 : (-1)).SetAnimation(5, inLoop: true);
                            os.flyingObjects.StartLargeDebris(new Sprite[5] { frames[54], frames[54], frames[55], frames[56], frames[57] }, crate.x + (float)(n * 4), crate.y - Random.Range(2f, 18f), ((float)n + Random.Range(-1f, 1f)) * 1.5f, ((float)(2 - Mathf.Abs(n)) + Random.Range(-1f, 1f)) * -1.5f, (Random.value > 0.5f) ? 1 : (-1)).SetAnimation(5, inLoop: true);
                        }
                        snd.PlayGameSound("DebrisMetal", crate.x - os.GetPlayerCenterX());
                        break;
                }
                crate.SetActive(false);
            }
        }
        // Swaps the hover platform every 600 frames, skipping the first cycle point at hoverTime
        // 120.
        if (num2 == 0 && hoverTime > 150)
        {
            targetPlatform = ((targetPlatform == 1) ? 2 : 1);
        }
        if (num2 == 80)
        {
            minigunTime = 0;
        }
        if (minigunTime >= 0)
        {
            // The gun's child offset is negated because the helicopter faces left after StartHeli.
            float num10 = helicopter[0].x + helicopter[8].x * -1f;
            float num11 = helicopter[0].y + helicopter[8].y;
            if (minigunTime == 0 && specialSource == null)
            {
                minigunHit = true;
                specialSource = snd.StartEnemyLoop("HelicopterGunsLoop", num10 - os.GetPlayerCenterX(), "level", 1f, "HelicopterGunsStart");
            }
            minigunTime++;
            if (os.playerOnA && os.player.noHurt > 0)
            {
                minigunHit = false;
            }
            if (os.playerOnB && os.playerB.noHurt > 0)
            {
                minigunHit = false;
            }
            // A burst runs 202 frames. Muzzle flicker spins up on frames 1-58, firing fills
            // 60-139, the loop stops at 139, and flicker winds down until 201. At 202 the gun
            // idles, and if minigunHit is false there is a 30% chance of the pilot's miss comment.
            switch (minigunTime)
            {
                case 1:
                case 15:
                case 28:
                case 37:
                case 45:
                case 51:
                case 56:
                case 142:
                case 146:
                case 152:
                case 161:
                case 167:
                case 178:
                case 192:
                    helicopter[8].SetSprite(frames[14]);
                    break;
                case 8:
                case 22:
                case 33:
                case 41:
                case 48:
                case 54:
                case 58:
                case 140:
                case 144:
                case 149:
                case 155:
                case 163:
                case 172:
                case 185:
                case 201:
                    helicopter[8].SetSprite(null);
                    break;
                case 139:
                    if (specialSource != null)
                    {
                        snd.StopEnemyLoopInstant(specialSource, "HelicopterGunsEnd", num10 - os.GetPlayerCenterX());
                        specialSource = null;
                    }
                    break;
                case 202:
                    minigunTime = -1;
                    if (!minigunHit && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying() && Random.value > 0.7f)
                    {
                        PlayVoice("PilotMissComment", false);
                        os.hud.ShowPortrait(2, "Pilot", (int)(snd.levelClips["PilotMissComment"].length * 60f));
                    }
                    break;
            }
            // minigunBV rises every firing frame and wraps through the default branch. On each
            // third frame the bullet takes a vertical speed from 0.3, 0.4, 0.2, 0.5 or -0.1, so
            // the stream fans slightly.
            if (minigunTime >= 60 && minigunTime < 140)
            {
                helicopter[8].SetSprite(frames[14 + minigunTime / 2 % 2]);
                minigunBV++;
                if (minigunTime % 3 == 0)
                {
                    float speedY = 0.3f;
                    switch (minigunBV)
                    {
                        case 1:
                            speedY = 0.3f;
                            break;
                        case 2:
                            speedY = 0.4f;
                            break;
                        case 3:
                            speedY = 0.2f;
                            break;
                        case 4:
                            speedY = 0.5f;
                            break;
                        default:
                            minigunBV = 0;
                            speedY = -0.1f;
                            break;
                    }
                    os.AddEnemyBullet(7 + minigunBV, num10 - 20f, num11 + 12f, -16f, speedY, -1, 1008, gameValues.GetEnemyWeaponPower("minigun"), true, 1);
                }
                // Every 8 frames a faster bullet (speed -32) fires with random vertical drift
                // between -1 and 1, along with a flash. Every 4 frames a shell is ejected.
                if (minigunTime % 8 == 1)
                {
                    float num12 = -1f + os.GetRandomNumber() * 2f;
                    os.AddEnemyBullet(12, num10 - 20f, num11 + 12f + num12 * 4f, -32f, num12, -1, 1008, gameValues.GetEnemyWeaponPower("minigun"), true, 1);
                    os.effects.AddEffect("gunfire2", 2, num10 - 15f, num11 + 12f + num12, 0f, 0f, -1);
                }
                if (minigunTime % 4 == 0)
                {
                    os.flyingObjects.StartShell(2, num10 + 9f, num11 + 13f, 0.4f + Random.value * 0.6f, (0f - Random.value) * 2f);
                }
            }
        }
        // The boss rides 10 + num5 right of and 64 above the helicopter body. The hit box grows
        // with the fetch slide.
        helicopter[0].SetPos(num3, num4);
        x = helicopter[0].x + 10f + num5;
        y = helicopter[0].y - 64f;
        SetHitSize(50 + (int)num5, 90 - (int)num5, 60, 46, true);
    }

    /// <summary>
    /// Drops a mini medkit only when none is on the ground and at least 20 seconds of stage 2 have
    /// passed per earlier drop. The players' missing health minus 0.4 per earlier drop must reach 2
    /// before 30 seconds per drop, or 1 after. With one earlier drop at 25 seconds, the players
    /// need 2.4 missing health.
    /// </summary>
    private void GetHealthPickup()
    {
        if (activeHealth.Count > 0 || (float)heliStageTime / 60f < 20f * (float)droppedHealth)
        {
            return;
        }
        float num = -((float)droppedHealth * 0.4f);
        if (os.playerOnA)
        {
            num += (float)(os.player.startHealth - os.player.health);
        }
        if (os.playerOnB)
        {
            num += (float)(os.playerB.startHealth - os.playerB.health);
        }
        if (num >= (float)(((float)heliStageTime / 60f < 30f * (float)droppedHealth) ? 2 : 1))
        {
            activeHealth.Add(gfx.GetPickup("medkitmini", crate.x, crate.y));
            droppedHealth++;
        }
    }

    /// <summary>
    /// Spreads the specials between full and heli health: h + special / 4 * (1 - h), where h =
    /// heliStartHealth / startHealth. With startHealth 1000, h is 0.2 and the triggers are 0.8, 0.6
    /// and 0.4 for special 3, 2 and 1.
    /// </summary>
    private float GetNextSpecialTrigger()
    {
        return heliStartHealth / (float)startHealth + (float)special / 4f * ((float)(startHealth - heliStartHealth) / (float)startHealth);
    }

    /// <summary>
    /// Steers toward the helicopter while goToHeli is set. Off platform 1 he jumps there. Within 5
    /// pixels of 7980 he hops to 8004, 228. A moonwalk heading the wrong way turns around.
    /// </summary>
    private bool CheckJumpHeli()
    {
        if (!goToHeli)
        {
            return false;
        }
        if (platformNr != 1 && StartJumpToHeli())
        {
            return true;
        }
        if (Mathf.Abs(x - 7980f) < 5f && platformNr == 1)
        {
            toX = 8004f;
            toY = 228f;
            SetDir(1);
            StartJump();
            return true;
        }
        if (moonwalk && playStatus == "run")
        {
            if (dir < 0 && x > 7980f)
            {
                StartTurn((int)x + 5);
                return true;
            }
            if (dir > 0 && x < 7980f)
            {
                StartTurn((int)x - 5);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts a special once the health fraction falls under the next trigger. If he is not on
    /// platform 2 between x 7780 and 8000, he jumps there first and returns true without using the
    /// special. The check fires again after landing.
    /// </summary>
    private bool CheckSpecial()
    {
        if (goToHeli)
        {
            return false;
        }
        if ((float)health / (float)startHealth < GetNextSpecialTrigger())
        {
            if (x < 7780f || x > 8000f || platformNr != 2)
            {
                if (StartJumpToSpecial())
                {
                    return true;
                }
            }
            special--;
            if (playStatus != "special")
            {
                StartSpecial();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// With two players, either player behind counts, so the boss can turn even while another
    /// player is in front.
    /// </summary>
    private bool CheckPlayerBehind()
    {
        if (os.TwoActivePlayers())
        {
            if ((dir == -1 && (os.player.locX > x || os.playerB.locX > x)) || (dir == 1 && (os.player.locX < x || os.playerB.locX < x)))
            {
                return true;
            }
        }
        else if ((dir == -1 && os.GetSingleActivePlayer().locX > x) || (dir == 1 && os.GetSingleActivePlayer().locX < x))
        {
            return true;
        }
        return false;
    }

    private bool CheckPlayerInfront()
    {
        if (os.TwoActivePlayers())
        {
            if ((dir == 1 && (os.player.locX > x || os.playerB.locX > x)) || (dir == -1 && (os.player.locX < x || os.playerB.locX < x)))
            {
                return true;
            }
        }
        else if ((dir == 1 && os.GetSingleActivePlayer().locX > x) || (dir == -1 && os.GetSingleActivePlayer().locX < x))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A player counts as on his height within 15 pixels vertically.
    /// </summary>
    private bool CheckPlayerOnHeight()
    {
        if (os.TwoActivePlayers())
        {
            return Mathf.Abs(os.player.locY - y) < 15f || Mathf.Abs(os.playerB.locY - y) < 15f;
        }
        return Mathf.Abs(os.GetSingleActivePlayer().locY - y) < 15f;
    }

    /// <summary>
    /// The slide target is clamped to the platform, so a turn near the edge cannot carry him off
    /// it.
    /// </summary>
    private void StartTurn(int inX)
    {
        playStatus = "turn";
        time = 0;
        toX = Mathf.Clamp(inX, leftX, rightX);
        SetBodySprite("turn");
    }

    /// <summary>
    /// Slides toward toX for 20 frames, kicking up dust every 10. He then flips, runs the other way
    /// and shoots or turns back depending on where players are.
    /// </summary>
    private void DoTurn()
    {
        x = os.LimitSmoothTo(speedX, x, toX, 10f);
        if (time % 10 == 0)
        {
            os.AddLandEffect((int)x + dir * 16, (int)y, dir);
        }
        if (time == 20)
        {
            speedX = 0f;
            time = 0;
            SetDir(-dir);
            StartRun();
            shootTimes = 0;
            if (CheckPlayerInfront())
            {
                SetBodySprite("shoot");
            }
            else
            {
                SetBodySprite("turnBack");
            }
        }
    }

    private void StartCloseAttack()
    {
        SetAnim("attack");
        playStatus = "attack";
        time = 0;
        DisableLegs();
    }

    /// <summary>
    /// The kick lands on frame 1 only, using a larger 50 x 30 check than the 35 x 25 trigger. He
    /// steps forward 1 pixel per frame for 9 frames and recovers after 42.
    /// </summary>
    private void DoCloseAttack()
    {
        if (time == 1)
        {
            if (!voice.IsPlaying())
            {
                PlayVoice("Attack" + yellIndex + enemyVersion, false);
                yellIndex = 1 + yellIndex % 3;
            }
            LookAtPlayer();
            if (CheckCloseAttack(50, 30, -15, 0))
            {
                os.DoBeHurt(new Hurt.Melee("kick", player.locX, player.locY - 20f, (float)dir * 2f, -2f));
            }
        }
        if (time < 10)
        {
            x = Mathf.Clamp(x + (float)dir, leftX, rightX);
        }
        if (time > 42)
        {
            if (CheckPlayerInfront())
            {
                SetBodySprite("shoot");
            }
            else
            {
                SetBodySprite("turnBack");
            }
            if (goToHeli)
            {
                StartToHeli();
            }
            else
            {
                StartIdle();
            }
        }
    }

    private void SetPlatformNr(int inNr)
    {
        platformNr = inNr;
        leftX = leftXArray[platformNr];
        rightX = rightXArray[platformNr];
    }

    /// <summary>
    /// Death sequence. The body arcs from the helicopter seat onto platform 1 at x 8046 over 42
    /// frames, rising 20 pixels at the peak, then slides left at 2.65, 1 and 0.5 pixels per frame
    /// until frame 60. The helicopter drifts right and sinks faster each frame, exploding every 50
    /// frames; the first blast shatters the nose.
    /// </summary>
    protected override void DoDying()
    {
        if (time == 1)
        {
            legs.SetActive(false);
            crateStartX = helicopter[0].x + 10f;
            crateStartY = helicopter[0].y - 64f;
            crateTargetX = 8046f;
            crateTargetY = platformYArray[1];
            os.StartBigExplosion(x, y, 1);
            if (crate.isActive)
            {
                os.flyingObjects.StartLargeDebris(new Sprite[1] { crate.renderer.sprite }, crate.x, crate.y, -3f);
                crate.SetActive(false);
            }
            if (stage == 2)
            {
                for (int i = 0; i < helicopter.Length; i++)
                {
                    gfx.SetNormalColor(helicopter[i].renderer);
                }
            }
            PlayVoiceAsync("FlyCommentDeath", false);
            enemy.SetActive(true);
            helicopter[8].SetActive(false);
            helicopter[9].SetActive(false);
            if (specialSource != null)
            {
                snd.StopEnemyLoopInstant(specialSource, "HelicopterGunsEnd", x - os.GetPlayerCenterX());
                specialSource = null;
            }
        }
        if (time <= 42)
        {
            float progress = (float)time / 42f;
            enemy.SetPos(Mathf.Lerp(crateStartX, crateTargetX, progress), Mathf.Lerp(crateStartY, crateTargetY, progress) - Mathf.Sin(progress * Mathf.PI) * 20f);
        }
        else if (time <= 52)
        {
            enemy.SetPos(enemy.x - 2.65f, platformYArray[1]);
        }
        else if (time <= 56)
        {
            enemy.SetPos(enemy.x - 1f, platformYArray[1]);
        }
        else if (time <= 60)
        {
            enemy.SetPos(enemy.x - 0.5f, platformYArray[1]);
        }
        if (time % 50 == 0)
        {
            if (time == 50)
            {
                float num = helicopter[0].x - 40f;
                float num2 = helicopter[0].y - 40f;
                snd.PlayHitGlass(num - os.GetPlayerCenterX());
                for (int i = 0; i < 5; i++)
                {
                    os.flyingObjects.StartDebris(3, num, num2, -0.2f - Random.value * 3f, -3f + Random.value * 3f);
                    os.flyingObjects.StartDebris(2, num, num2, -0.2f - Random.value * 3f, -3f + Random.value * 3f);
                }
                helicopter[1].SetSprite(frames[91]);
                os.StartBigExplosion(num, num2, 1);
            }
            else
            {
                os.StartBigExplosion(helicopter[0].x - Random.Range(-110f, 100f), helicopter[0].y - Random.Range(25f, 125f), 1);
            }
        }
        helicopter[0].SetPos(helicopter[0].x + 1f, helicopter[0].y + (float)time * 0.01f);
        base.DoDying();
    }

    /// <summary>
    /// Returns both audio loops and kills every sprite and helper enemy this boss created. Each
    /// array is nulled after its members are killed.
    /// </summary>
    public override void Kill()
    {
        base.Kill();
        os.objectMoveCam = false;
        if (specialSource != null)
        {
            snd.ReturnEnemyLoop(specialSource);
            specialSource = null;
        }
        if (heliSource != null)
        {
            snd.ReturnEnemyLoop(heliSource);
            heliSource = null;
        }
        helicopterFrames = null;
        bridgeFrames = null;
        groundHit = null;
        if (bridge != null)
        {
            for (int i = 0; i < bridge.Length; i++)
            {
                bridge[i].Kill();
            }
            bridge = null;
        }
        if (legs != null)
        {
            legs.Kill();
            legs = null;
        }
        if (bullets != null)
        {
            for (int j = 0; j < bullets.Length; j++)
            {
                bullets[j].Kill();
            }
            bullets = null;
        }
        if (helicopter != null)
        {
            for (int k = 0; k < helicopter.Length; k++)
            {
                helicopter[k].Kill();
            }
            helicopter = null;
        }
        if (cops != null)
        {
            for (int l = 0; l < cops.Length; l++)
            {
                if (cops[l] != null)
                {
                    cops[l].Kill();
                }
            }
            cops = null;
        }
        if (dogs != null)
        {
            for (int m = 0; m < dogs.Length; m++)
            {
                if (dogs[m] != null)
                {
                    dogs[m].Kill();
                }
            }
            dogs = null;
        }
        if (flyMines != null)
        {
            for (int n = 0; n < flyMines.Length; n++)
            {
                flyMines[n].Kill();
            }
            flyMines = null;
        }
        if (crate != null)
        {
            crate.Kill();
            crate = null;
        }
    }

    /// <summary>
    /// Standing legs height. The body sits 21 pixels higher through the draw formula.
    /// </summary>
    private void ActivateLegs()
    {
        legs.SetActive(true);
        legsY = 21;
        legs.SetPosY(legsY);
    }

    /// <summary>
    /// Hides the legs for whole-body animations. Setting bodyStatus to "none" stops the upper-body
    /// machine in DoPlay.
    /// </summary>
    private void DisableLegs()
    {
        bodyStatus = "none";
        legs.SetActive(false);
        legsY = 0;
    }

    private void SetBodySprite(string sprite)
    {
        bodyStatus = sprite;
        SetAnim(sprite);
        bodyTime = 0;
    }

    /// <summary>
    /// In stage 1, any hit that would bring health to heliStartHealth or below starts the
    /// helicopter run and is halved. Health 230 taking 60 ends at 200. Below 200, a halved hit that
    /// would leave 110 or less is capped at 10: health 120 taking 40 loses 10.
    /// </summary>
    protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
    {
        if ((float)health - (float)inVal <= heliStartHealth && stage == 1)
        {
            if (!goToHeli)
            {
                PlayVoiceAsync("FlyComment1_" + Random.Range(1, 5), true);
            }
            goToHeli = true;
            inVal /= 2;
            if ((float)health - (float)inVal <= 110f && (float)health < heliStartHealth)
            {
                inVal = Mathf.Min(inVal, 10);
            }
            if ((float)health - (float)inVal <= 0f)
            {
                // When a stage-1 hit would reach zero, the bar shows a tiny sliver instead,
                // because dontDie keeps stage 1 alive.
                enemyHealthbar.Show(0.007246377f, x, y - healthbarY);
            }
        }
        bool result = base.DoGetHurt(inVer, inVal);
        if (stage == 1)
        {
            // Big damage in a short span makes him jump away. This is only tried while idle or
            // running in stage 1.
            accumulatedDamageSinceJump += inVal;
            if (status == Enemy2.PLAY && (playStatus == "idle" || playStatus == "run") && accumulatedDamageSinceJump > 140)
            {
                StartJumpAwayFromPlayer();
            }
        }
        return result;
    }

    /// <summary>
    /// In stage 2 shots spark off metal instead of the base hit reaction.
    /// </summary>
    protected override void ReactToShot(int[] inHurtArray)
    {
        if (stage == 2)
        {
            snd.PlayHitMetal((float)inHurtArray[2] - os.GetPlayerCenterX());
            os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
        }
        else
        {
            base.ReactToShot(inHurtArray);
        }
    }

    /// <summary>
    /// Moves special bullets. Rising ones climb 10 per frame until a height that depends on which
    /// side of x 7840 the boss is on. They then turn toward points across platform 1 at speed 10.
    /// Falling ones land on a platform or vanish below y 600. Any bullet touching a player is
    /// removed with smoke.
    /// </summary>
    private void DoBullets()
    {
        Rect hitRect = new Rect(0f, 0f, 6f, 6f);
        for (int i = 0; i < bullets.Length; i++)
        {
            if (!bullets[i].isActive)
            {
                continue;
            }
            if (bulletDir[i] == -1)
            {
                bullets[i].SetPosY(bullets[i].y - 10f);
                if ((x < 7840f && bullets[i].y < 117f) || (x >= 7840f && bullets[i].y < 147f))
                {
                    if (bulletFireDir == 0)
                    {
                        float inX = 0f;
                        if (os.TwoActivePlayers())
                        {
                            inX = (os.player.locX + os.playerB.locX) / 2f;
                        }
                        else if (os.playerOnA)
                        {
                            inX = os.player.locX;
                        }
                        else if (os.playerOnB)
                        {
                            inX = os.playerB.locX;
                        }
                        if (inX > (float)(leftXArray[1] + rightXArray[1]) / 2f)
                        {
                            bulletFireDir = 1;
                        }
                        else
                        {
                            bulletFireDir = -1;
                        }
                    }
                    bulletDir[i] = 1;
                    bullets[i].SetPosX(x);
                    // Targets sweep across platform 1, inset 32, by bullet index. With
                    // bulletFireDir 1, bullet 25 of 50 aims near x 7904, plus or minus 16 random,
                    // clamped to the inset range.
                    float num = Mathf.Clamp(Mathf.Lerp(leftXArray[1] + 32, rightXArray[1] - 32, (bulletFireDir == 1) ? ((float)i / (float)bullets.Length) : (1f - (float)i / (float)bullets.Length)) + (os.GetRandomNumber() * 32f - 16f), leftXArray[1] + 32, rightXArray[1] - 32);
                    float num2 = platformYArray[1];
                    Vector2 vector = new Vector2(num, num2) - new Vector2(bullets[i].x, bullets[i].y);
                    vector.Normalize();
                    bullets[i].x = x;
                    bullets[i].speedX = vector.x * 10f;
                    bullets[i].speedY = vector.y * 10f;
                    // The sprite is picked by horizontal speed: |speedX| of 6 gives 65 + (int)3 =
                    // 68, so steeper shots use lower frames.
                    bullets[i].SetSprite(frames[65 + (int)(Mathf.Abs(bullets[i].speedX) / 8f * 4f)]);
                    int num3 = ((!(bullets[i].speedX < 0f)) ? 1 : (-1));
                    bullets[i].SetDir(-num3);
                    if (num3 == 1)
                    {
                        bullets[i].SetRotation(90);
                    }
                    else
                    {
                        bullets[i].SetRotation(270);
                    }
                    os.effects.AddRichochet((int)bullets[i].x, (int)bullets[i].y, i % 2 * 2 - 1);
                }
            }
            else
            {
                // Every third bullet stops on platform 1, and the rest fall through to platform 2,
                // so the rain hits both levels.
                int num4 = ((i % 3 == 0) ? 1 : 2);
                bullets[i].SetPosY(bullets[i].y + bullets[i].speedY);
                bullets[i].SetPosX(bullets[i].x + bullets[i].speedX);
                if (bullets[i].y > (float)platformYArray[num4] && bullets[i].x > (float)leftXArray[num4] && bullets[i].x < (float)rightXArray[num4])
                {
                    bullets[i].SetActive(false);
                    bullets[i].SetDir(1);
                    os.effects.AddEffect(groundHit, 2, bullets[i].x, platformYArray[num4]);
                    snd.PlayRicochet(bullets[i].x - main.game.GetPlayerCenterX());
                    os.flyingObjects.StartDebris(10, bullets[i].x + Random.Range(-4f, 4f), bullets[i].y + Random.Range(-8f, 8f), Random.Range(-2f, 2f), -1f - Random.value * 3f);
                }
                else if (bullets[i].y > 600f)
                {
                    bullets[i].SetActive(false);
                    bullets[i].SetDir(1);
                }
            }
            hitRect.x = bullets[i].x - 3f;
            hitRect.y = bullets[i].y - 3f;
            if (os.CheckRectHurtPlayers(hitRect, dir, 2f, -2f, 20, 2, false, false, false, Hurt.Source.hostile, true))
            {
                os.effects.AddEffect("smoke1", 4, bullets[i].x, bullets[i].y);
                bullets[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flies the mines from a burst box. Even indices land on platform 2 and odd ones on platform
    /// 1. They fall with gravity 0.1 and slow by 1% per frame horizontally. Each impact reverses
    /// 40% of the speed, so a landing at 2 rebounds at -0.8. Once slower than 0.2, each turns into
    /// a real Mine taken from the end of the pool.
    /// </summary>
    private void DoMines()
    {
        for (int i = 0; i < flyMines.Length; i++)
        {
            if (!flyMines[i].isActive)
            {
                continue;
            }
            if (flyMines[i].speedY >= 0f && flyMines[i].y >= (float)platformYArray[1 + (i + 1) % 2])
            {
                flyMines[i].y = (int)(flyMines[i].y / os.tileSize) * os.tileSize;
                if (flyMines[i].speedY < 0.2f)
                {
                    flyMines[i].SetActive(false);
                    if (minesLeft > 0)
                    {
                        minesLeft--;
                        mines[minesLeft].SetPos((int)flyMines[i].x, (int)flyMines[i].y);
                        mines[minesLeft].keepActive = true;
                        os.ActivateObject(mines[minesLeft]);
                        mines[minesLeft].ActivateObject();
                    }
                }
                else
                {
                    flyMines[i].speedY *= -0.4f;
                }
            }
            else
            {
                flyMines[i].speedY += 0.1f;
                flyMines[i].speedX *= 0.99f;
            }
            flyMines[i].SetPos(flyMines[i].x + flyMines[i].speedX, flyMines[i].y + flyMines[i].speedY);
            flyMines[i].time++;
            flyMines[i].SetSprite(helicopterFrames[71 + (flyMines[i].time + i * 7) / 5 % 4]);
        }
    }
}
