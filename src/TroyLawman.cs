/*
 * Runs a boss fight in which a rider inside a walking mech carries a detachable shield, driven by
 * a timed state machine. Each frame, FrameEvent advances time and DoPlay calls the handler named
 * by playStatus; each handler acts on exact tick values, then hands over by setting playStatus and
 * resetting time. Hits drain the shield while it is attached. Once it is broken, a short delay has
 * passed and no missile is live, the shield drops to the ground as a platform and the rider climbs
 * out, where he can be hurt. Missiles, mortar shells and their markers are fixed pools owned here
 * and moved in FrameEvent. Falling shells follow a separate clock, mortarTime, which DoMortar
 * arms.
 */
using System;
using UnityEngine;

public class TroyLawman : Enemy2
{
    private TroySystem troySystem;

    /// <summary>
    /// Full shield health at the current difficulty. DoNewShield refills shieldHealth to it, and
    /// UpdateMaxHp and UpdateShieldHp scale against it.
    /// </summary>
    private int baseShieldHealth;

    /// <summary>
    /// True while the shield rides on the mech. While it is set, hits go to shieldHealth,
    /// SetMechSprite moves the shield with each pose, and CheckDropShield may start a drop. Tick 1
    /// of DoDropShield clears it and tick 40 of DoNewShield sets it again.
    /// </summary>
    private bool shieldAttached;

    /// <summary>
    /// True while the dropped shield lies on the ground as a platform. DoShoot then fires missiles
    /// in pairs, and FrameEvent shatters the shield once one of them reaches it.
    /// </summary>
    private bool shieldPlatformActive;

    /// <summary>
    /// Copy of shieldLandX taken when the platform turns on. Turning it off then restores the same
    /// tiles that were changed.
    /// </summary>
    private int shieldPlatformX;

    /// <summary>
    /// Can go below zero, because DoGetHurt subtracts each whole hit. Every test reads a value of 0
    /// or less as broken, and UpdateShieldHp clamps the bar width at 0.
    /// </summary>
    private int shieldHealth;

    private Rect shieldCollider;

    private SpriteObject shield;

    private SpriteObject shieldShine;

    private SpriteObject mech;

    private SpriteObject gunHatch;

    private SpriteObject mortar;

    private SpriteObject[] missiles;

    private SpriteObject[] shells;

    private TargetMarker[] markers;

    private SpriteObject shieldHp;

    private SpriteObject healthFade;

    private SpriteObject healthBorder;

    /// <summary>
    /// Frames left in the hit flash after a shield hit. DoGetHurt sets it to 3 and DoPlay counts it
    /// down, restoring normal colours once it reaches 0. The start value of -1 means no flash is
    /// pending.
    /// </summary>
    private int shieldBlinkTime = -1;

    /// <summary>
    /// -1 walks left and 1 walks right. It changes only at tick 1 of DoWalk, so a walk always ends
    /// in the direction it began.
    /// </summary>
    private int walkingDirection = -1;

    /// <summary>
    /// Ticks each walk frame is held. One walk lasts 12 * walkSpeed ticks: 84 at 7, or 60 once
    /// DoGetHurt lowers it to 5.
    /// </summary>
    private int walkSpeed = 7;

    /// <summary>
    /// Next slot in the four-missile pool. DoShoot also uses it to stagger each missile's launch
    /// point.
    /// </summary>
    private int missileIndex;

    /// <summary>
    /// Next slot in the six-shell ring. Rising shells from StartShell and falling shells from
    /// FrameEvent share it, so a falling shell may take over a slot whose rising shell is still
    /// active.
    /// </summary>
    private int shellIndex;

    /// <summary>
    /// Frames the broken shield stays on before CheckDropShield acts. Any shield hit landing while
    /// shieldHealth is still above 0 resets it to 60, and that includes the hit that breaks the
    /// shield.
    /// </summary>
    private int dropDelay;

    /// <summary>
    /// Time.time of the last shield hit. It starts at the lowest float so the eight-second test in
    /// DoMolotov passes before any hit.
    /// </summary>
    private float shieldLastShot = -3.4028235E+38f;

    /// <summary>
    /// Final x of the dropped shield after its slide, worked out at tick 1 of DoDropShield.
    /// </summary>
    private int shieldLandX;

    /// <summary>
    /// Two sprite sets for the small fragments thrown when the grounded shield shatters.
    /// </summary>
    private Sprite[][] debrisFrames;

    /// <summary>
    /// shieldEaseX and shieldEaseY drive the dropped shield's fall, bounce and slide in
    /// DoDropShield.
    /// </summary>
    private Easing shieldEaseX;

    private Easing shieldEaseY;

    /// <summary>
    /// Drives the rider's fall to y 448 in DoDying.
    /// </summary>
    private Easing fallEase;

    /// <summary>
    /// World position where the mech sprite is created.
    /// </summary>
    public const int startX = 656;

    public const int startY = 448;

    /// <summary>
    /// Recomputed every frame in DoPlay: false while the shield is attached, true otherwise.
    /// DoGetHurt and ReactToShot use it to send a hit to the rider or to the shield.
    /// </summary>
    private bool targetRider;

    /// <summary>
    /// True while the rider is out of the hatch. DoGetHurt ignores rider damage while it is false,
    /// and DoPlay gives the rider a hit box only while it is true.
    /// </summary>
    private bool outside;

    /// <summary>
    /// Counts the attack choices made in DoDuck. Until a shield has been lost, its parity
    /// alternates between shoot and molotov.
    /// </summary>
    private int attackIndex;

    /// <summary>
    /// Cycles 1..4 through the rocket-attack voice clips.
    /// </summary>
    private int rocketVoiceIndex;

    /// <summary>
    /// Cycles 1..5 through the shield-down voice clips.
    /// </summary>
    private int shieldVoiceIndex;

    /// <summary>
    /// Cycles 1..5 through the coming-out clips, starting from a random one. It also picks the
    /// matching entry in comingOutOffset.
    /// </summary>
    private int exitVoiceIndex;

    /// <summary>
    /// commentIndex points into commentOrder for the next PlayComment. Both are set in the
    /// constructor from a level-persistent count of comments already played.
    /// </summary>
    private int commentIndex;

    private int[] commentOrder;

    /// <summary>
    /// Missiles left in the current DoShoot volley. It is 4 normally, and 2 while the platform is
    /// active or when DoEnterMech starts the volley.
    /// </summary>
    private int chamberedMissiles;

    /// <summary>
    /// DoShoot step (time - 60) at which the gun lid starts closing. When the platform shatters,
    /// FrameEvent jumps time to 232 so the following frames run straight on toward this step.
    /// </summary>
    private const int stopShootTime = 233;

    /// <summary>
    /// Rider health below which a drop phase ends early. CheckDropShield sets it from shieldKills.
    /// </summary>
    private int escapeHealth;

    /// <summary>
    /// Engine audio. It plays the start clip once; FrameEvent then swaps in the looping clip
    /// through StartEngineLoop.
    /// </summary>
    private AudioSource engineSource;

    /// <summary>
    /// Looping riot source created once by StartRiot and handed back in Kill.
    /// </summary>
    public AudioSource riot;

    /// <summary>
    /// Number of shield drops so far. It lowers escapeHealth, and once it is above 0, DoDuck
    /// chooses mortar or shoot instead of molotov.
    /// </summary>
    private int shieldKills;

    /// <summary>
    /// Backup calls left. It starts at 3 (see stages), falls by one per DoBackup, and sets both the
    /// health threshold in DoDuck and the bounty fraction.
    /// </summary>
    private int stage;

    private const int stages = 3;

    /// <summary>
    /// Level time of the last backup. Starting far in the past lets the first call happen at once;
    /// after that, DoDuck waits more than 800 ticks of levelTime between calls.
    /// </summary>
    private int lastBackup = -9000;

    /// <summary>
    /// Counts toward the shine that draws attention to the grounded shield. It stays -1 until tick
    /// 79 of DoDropShield.
    /// </summary>
    private int shieldHintTimer = -1;

    /// <summary>
    /// Limits the rarer player remark in DoMolotov to one per fight.
    /// </summary>
    private bool playerCommentPlayed;

    /// <summary>
    /// Armed at tick 1 of DoDropShield so the exit voice plays once per drop.
    /// </summary>
    private bool playComingOut;

    /// <summary>
    /// How many ticks before the hatch opens (tick 280) each coming-out clip starts, indexed by
    /// exitVoiceIndex - 1. Clip 1 starts at 280 - 168 = 112, and clip 5 at 160.
    /// </summary>
    private int[] comingOutOffset = new int[]
    {
        168,
        186,
        156,
        168,
        120
    };

    /// <summary>
    /// DoDropShield tick at which the hatch opens. It is held back while any shell is still active.
    /// </summary>
    private const int comingOutDelay = 280;

    /// <summary>
    /// Clock for falling mortar shells, advanced once per FrameEvent. DoMortar sets it to -20; when
    /// it reaches 0, and every 40 ticks up to 280, a shell drops. Starting at 3000 keeps it past
    /// every case until the first barrage.
    /// </summary>
    private int mortarTime = 3000;

    /// <summary>
    /// x of the furthest player, taken when mortarTime reaches 0. Later shells in the same barrage
    /// land around it.
    /// </summary>
    private float mortarTarget = -1f;

    /// <summary>
    /// DoMortar tick at which the cannon starts closing. A broken shield also makes DoMortar jump
    /// to it.
    /// </summary>
    private const int mortarCloseTime = 310;

    /// <summary>
    /// Position in shootOffset. The constructor seeds it from the continue-death count, and each
    /// shell after the first in a barrage advances it.
    /// </summary>
    private int shootOffsetIndex;

    /// <summary>
    /// Spread of follow-up shells in 24-pixel steps around mortarTarget, so an entry of 6 lands 144
    /// pixels to the right and -6 lands 144 to the left.
    /// </summary>
    private readonly int[] shootOffset = new int[]
    {
        2,
        -4,
        4,
        -1,
        -6,
        5,
        -3,
        3,
        -5,
        1,
        -2,
        6
    };

    /// <summary>
    /// Smoothed camera target and smoothed camera x, kept between frames by GetCamPos.
    /// </summary>
    private float lastX = 0f;

    private float smoothCamX = 0f;

    /// <summary>
    /// Sets up the boss in the play state with the intro walk at time 0. It creates the mech and
    /// the shield, shine, hatch and mortar sprites as its children, the HUD bars, the missile and
    /// shell pools, and the sound clips. The rider sprite is parented to the mech and hidden until
    /// a hatch opens.
    /// </summary>
    public TroyLawman(Main inMain, TroySystem inTroySystem) : base()
    {
        this.SetEnemyVars(inMain, 5, -112, "EnemyTroyLawman", null, true, 6, 60, 0f);
        base.SetHurtControl(113f);
        base.SetHealthToAttack(200);
        base.SetTellEnemiesMyHealth(false);
        this.troySystem = inTroySystem;
        this.status = Enemy2.PLAY;
        this.playStatus = "introwalk";
        this.time = 0;
        base.SetHitSize(20, 20, 20, 0, true);
        this.os.AddMoveObject(this);
        this.shieldAttached = true;
        // Shield health comes from the game's value table; UpdateMaxHp rescales it later.
        this.baseShieldHealth = this.main.gameValues.GetEnemyHP("TroyShield", true);
        this.shieldHealth = this.baseShieldHealth;
        this.shieldEaseX = new Easing(0f);
        this.shieldEaseY = new Easing(0f);
        this.fallEase = new Easing(0f);
        this.shieldCollider = new Rect(0f, 0f, 60f, 50f);
        this.extraOutroTime = 60;
        base.SetEmoticonVars(0f, -70f, 200);
        // Each array holds pairs of values. Most sequences end on a pair with 1000, a count far
        // longer than any phase that plays them.
        this.anims.Add("closed", new int[] { 70, 1000 });
        this.anims.Add("idle", new int[]
        {
            70,
            10,
            71,
            10,
            72,
            10,
            73,
            10,
            72,
            10,
            71,
            10
        });
        this.anims.Add("appear", new int[]
        {
            49,
            10,
            50,
            10,
            51,
            10,
            52,
            10,
            53,
            10,
            54,
            10,
            55,
            10,
            56,
            10,
            57,
            10,
            58,
            10,
            59,
            1000
        });
        this.anims.Add("startDrink", new int[]
        {
            60,
            10,
            61,
            10,
            62,
            10,
            63,
            1000
        });
        this.anims.Add("drink", new int[]
        {
            64,
            15,
            63,
            35
        });
        this.anims.Add("stopDrink", new int[]
        {
            62,
            10,
            61,
            10,
            60,
            10,
            59,
            1000
        });
        this.anims.Add("disappear", new int[]
        {
            58,
            10,
            54,
            10,
            53,
            10,
            52,
            10,
            51,
            10,
            49,
            1000
        });
        this.anims.Add("throwMolotov", new int[]
        {
            65,
            10,
            66,
            20,
            67,
            10,
            68,
            10,
            69,
            1000
        });
        this.anims.Add("aim", new int[]
        {
            79,
            10,
            75,
            10,
            76,
            10,
            77,
            1000
        });
        this.anims.Add("shoot", new int[]
        {
            78,
            3,
            79,
            6,
            75,
            10,
            76,
            10,
            77,
            1000
        });
        this.anims.Add("stopAim", new int[]
        {
            75,
            10,
            79,
            1000
        });
        this.anims.Add("dying", new int[]
        {
            83,
            110,
            84,
            10,
            85,
            10,
            86,
            10,
            87,
            10,
            88,
            1000
        });
        this.anims.Add("falling", new int[]
        {
            89,
            1000
        });
        this.anims.Add("landing", new int[]
        {
            90,
            7,
            91,
            6,
            92,
            9,
            93,
            7,
            92,
            1000
        });
        // The rider stays hidden until DoDropShield or DoMolotov opens the hatch.
        base.SetAnim("idle", false);
        this.enemy.SetVisible(false);
        this.animate = true;
        base.SetDir(1, false);
        this.snd.AddLevelClip("Riot", "Audio/Effects/Environment/Riot");
        this.snd.AddLevelClip("Revolver", "Audio/Enemies/Enemies/Revolver");
        this.snd.AddLevelClip("RevolverReload", "Audio/Enemies/Enemies/Revolver_Reload");
        this.snd.AddLevelClip("EnemyFireball", "Audio/Enemies/Enemies/EnemyFireball");
        this.snd.AddLevelClip("MolotovThrow", "Audio/Enemies/Enemies/Molotov_Throw");
        this.snd.AddLevelClip("MolotovBurn", "Audio/Enemies/Enemies/Molotov_Burn");
        this.snd.AddLevelClip("LAW", "Audio/Weapons/LAW");
        string text = "Audio/Enemies/TroyLawman/";
        this.snd.AddLevelClip("MechEngineLoop", text + "MechEngineLoop");
        this.snd.AddLevelClip("MechEngineStart", text + "MechEngineStart");
        this.snd.AddLevelClip("MechEngineStop", text + "MechEngineStop");
        this.snd.AddLevelClip("GunLidClose", text + "GunLidClose");
        this.snd.AddLevelClip("GunLidOpen", text + "GunLidOpen");
        this.snd.AddLevelClip("TroyHatchClose", text + "HatchClose");
        this.snd.AddLevelClip("TroyHatchOpen", text + "HatchOpen");
        this.snd.AddLevelClip("MechStepStart", text + "MechStepStart");
        this.snd.AddLevelClip("MechStepStop", text + "MechStepStop");
        this.snd.AddLevelClip("ShieldGround", text + "ShieldGround");
        this.snd.AddLevelClip("ShieldPickup", text + "ShieldPickup");
        this.snd.AddLevelClip("TroyDrinking", text + "TroyDrinking");
        this.snd.AddLevelClip("MortarClose", text + "MortarClose");
        this.snd.AddLevelClip("MortarFire", text + "MortarFire");
        this.snd.AddLevelClip("MortarIncoming", text + "MortarIncoming");
        this.snd.AddLevelClip("MortarOpen", text + "MortarOpen");
        // Clip names are built as prefix plus number. The index cycles elsewhere stay inside these
        // ranges, e.g. TroyBackup uses Random.Range(1, 5), whose integer form excludes 5 and so
        // picks 1..4.
        for (int i = 1; i <= 5; i++)
        {
            this.snd.AddLevelClip("ShieldDebris" + i, text + "ShieldDebris" + i);
        }
        for (int j = 1; j <= 4; j++)
        {
            this.snd.AddLevelClip("TroyBackup" + j, this.voiceAddress + "Backup" + j);
        }
        for (int k = 1; k <= 5; k++)
        {
            this.snd.AddLevelClip("TroyComingOut" + k, this.voiceAddress + "ComingOut" + k);
        }
        for (int l = 1; l <= 7; l++)
        {
            this.snd.AddLevelClip("TroyComment" + l, this.voiceAddress + "Comment" + l);
        }
        for (int m = 1; m <= 4; m++)
        {
            this.snd.AddLevelClip("TroyRocketAttack" + m, this.voiceAddress + "RocketAttack" + m);
        }
        for (int n = 1; n <= 5; n++)
        {
            this.snd.AddLevelClip("TroyShieldDown" + n, this.voiceAddress + "ShieldDown" + n);
        }
        this.rocketVoiceIndex = 1;
        this.shieldVoiceIndex = 1;
        // The integer Random.Range excludes its upper bound, so the first exit clip is 1..5.
        this.exitVoiceIndex = UnityEngine.Random.Range(1, 6);
        // Once three or more comments have played in this level, the order is shuffled and starts
        // from 0. Before that, the sorted order resumes at the stored count.
        if (this.os.GetLevelPersistentInt("TroyComment") >= 3)
        {
            this.commentIndex = 0;
            this.commentOrder = this.snd.GetMixedIntArray(6);
        }
        else
        {
            this.commentIndex = this.os.GetLevelPersistentInt("TroyComment");
            this.commentOrder = this.snd.GetSortedIntArray(6);
        }
        // The shield, shine, gun hatch and mortar are children of the mech's transform, so they
        // follow it as it walks. Their positions are local offsets.
        this.mech = new SpriteObject(this.main, "MechSuit", this.frames[23], startX, startY, null, "Enemies2", -3, 1f, 1f, true);
        this.mech.SetDir(-1, false);
        this.shield = new SpriteObject(this.main, "Shield", null, 0, 0, this.mech.GetTransform(), "Enemies2", -2, 1f, 1f, true);
        this.shieldShine = new SpriteObject(this.main, "ShieldShine", null, -46, -48, this.shield.GetTransform(), "Enemies2", -1, 1f, 1f, true);
        // The shield bar is a separate GUI sprite placed on the boss health bar. UpdateShieldHp
        // sets its width from shieldHealth.
        this.shieldHp = new SpriteObject(this.main, "ShieldHp", this.os.hud.GetHealthbar(6), 0, 0, null, "GUI", -13, 1f, 1f, true);
        this.shieldHp.SetParent(null, false);
        this.shieldHp.SetPos((int)this.enemyHealthbar.healthbar.x, (int)this.enemyHealthbar.healthbar.y);
        this.shieldHp.SetScaleY((float)this.myRes);
        // Border drawn at the right end of the shield bar and hidden once the shield is broken.
        this.healthBorder = new SpriteObject(this.main, "HealthFade", this.frames[82], 0, 0, null, "GUI", -13, 1f, 1f, true);
        this.healthBorder.SetParent(null, false);
        this.healthBorder.SetPos(0f, (float)((int)this.enemyHealthbar.healthbar.y + this.myRes));
        this.healthBorder.SetScaleX((float)this.myRes);
        this.healthBorder.SetScaleY((float)(this.myRes * 4));
        this.UpdateShieldHp();
        // The boss bar starts on health-bar style 8. Tick 320 of DoDropShield switches it to style
        // 0 while the rider is out, and tick 51 of DoEnterMech switches it back.
        this.enemyHealthbar.healthbar.SetSprite(this.os.hud.GetHealthbar(8));
        // Half-transparent strip, 139 * myRes wide, laid over the health bar. It is created
        // inactive.
        this.healthFade = new SpriteObject(this.main, "HealthFade", this.frames[82], 0, 0, null, "GUI", -14, 1f, 1f, false);
        this.healthFade.SetParent(null, false);
        this.healthFade.SetPos((int)this.enemyHealthbar.healthbar.x, (int)this.enemyHealthbar.healthbar.y + this.myRes);
        this.healthFade.SetScaleX((float)(139 * this.myRes));
        this.healthFade.SetScaleY((float)(4 * this.myRes));
        this.healthFade.SetAlpha(0.5f);
        this.debrisFrames = new Sprite[2][];
        this.debrisFrames[0] = new Sprite[]
        {
            this.frames[135],
            this.frames[136],
            this.frames[137],
            this.frames[138],
            this.frames[139],
            this.frames[140],
            this.frames[141]
        };
        this.debrisFrames[1] = this.gfx.GetEffectFrames(new int[]
        {
            495,
            496,
            497,
            498,
            499,
            500
        });
        this.gunHatch = new SpriteObject(this.main, "gunHatch", null, 0, 0, this.mech.GetTransform(), "Enemies2", -1, 1f, 1f, true);
        this.gunHatch.SetVisible(false);
        this.mortar = new SpriteObject(this.main, "mortarCannon", null, -27, -108, this.mech.GetTransform(), "Enemies2", -1, 1f, 1f, true);
        // Four reusable missiles. DoShoot activates them in turn and FrameEvent moves them.
        this.missiles = new SpriteObject[4];
        for (int num = 0; num < this.missiles.Length; num++)
        {
            this.missiles[num] = new SpriteObject(this.main, "missile", this.frames[121], 0, 0, null, "Enemies1", 0, 1f, 1f, false);
            this.missiles[num].SetDir(-1, false);
        }
        // Shells and markers are parallel arrays: marker i shows where shell i will land, and both
        // are stopped together when the shell hits the ground.
        this.shells = new SpriteObject[6];
        this.markers = new TargetMarker[this.shells.Length];
        for (int num2 = 0; num2 < this.shells.Length; num2++)
        {
            this.shells[num2] = new SpriteObject(this.main, "mortarShell", this.frames[133], 0, 0, null, "Enemies1", 0, 1f, 1f, false);
            this.shells[num2].SetDir(-1, false);
            this.markers[num2] = new TargetMarker(this.main);
        }
        // Seeding from the continue-death count starts each retry at a different point of the
        // spread pattern, e.g. 14 deaths start at entry 2.
        this.shootOffsetIndex = this.os.continueDeaths % this.shootOffset.Length;
        // The rider sprite is placed relative to the mech, so its x and y act as offsets from
        // mech.x and mech.y.
        this.enemy.SetParent(this.mech.GetTransform(), false);
        this.enemy.SetPos(this.x, this.y - this.yOffset);
        this.enemy.SetLayer("Enemies2");
        this.enemy.SetActive(true);
        this.stage = 3;
        this.landOnDeath = false;
    }

    /// <summary>
    /// Calls the base first, then sets the health-to-attack value of 200 again so it stands after
    /// the player-count change.
    /// </summary>
    public override void ChangedPlayerNumber(int inCount)
    {
        base.ChangedPlayerNumber(inCount);
        base.SetHealthToAttack(200);
    }

    /// <summary>
    /// Keeps the shield's health fraction across a max-HP change. For example, 30 of 60 is 0.5; if
    /// the new base is 90, shieldHealth becomes 45.
    /// </summary>
    public override void UpdateMaxHp()
    {
        base.UpdateMaxHp();
        float num = (float)this.shieldHealth / (float)this.baseShieldHealth;
        this.baseShieldHealth = (int)((float)this.main.gameValues.GetEnemyHP("TroyShield", true) * this.healthModifier);
        this.shieldHealth = Mathf.RoundToInt(num * (float)this.baseShieldHealth);
        this.UpdateShieldHp();
    }

    /// <summary>
    /// Creates the looping riot source once at the given volume. Later calls do nothing while riot
    /// is set.
    /// </summary>
    public void StartRiot(float inVol = 0f)
    {
        if (this.riot != null)
        {
            return;
        }
        this.riot = this.snd.GetEnemyAudioSource();
        this.riot.clip = this.snd.levelClips["Riot"];
        this.riot.loop = true;
        this.riot.volume = inVol;
        this.riot.Play();
    }

    /// <summary>
    /// Hands camera control to this object and computes the camera position at once, without
    /// smoothing.
    /// </summary>
    public void StartPlayCam()
    {
        this.os.objectMoveCam = true;
        this.camPos = this.GetCamPos(true);
    }

    /// <summary>
    /// Releases everything this boss owns: the sprites, both audio sources, the three pools and the
    /// HUD pieces. Then it calls the base Kill.
    /// </summary>
    public override void Kill()
    {
        this.troySystem = null;
        this.os.RemoveMoveObject(this);
        if (this.mech != null)
        {
            this.mech.Kill();
            this.mech = null;
        }
        // Restores the ground tiles while shieldPlatformX is still valid, before the shield sprite
        // goes.
        if (this.shieldPlatformActive)
        {
            this.SetShieldPlatformActive(false);
        }
        if (this.shield != null)
        {
            this.shield.Kill();
            this.shield = null;
        }
        if (this.shieldShine != null)
        {
            this.shieldShine.Kill();
            this.shieldShine = null;
        }
        if (this.gunHatch != null)
        {
            this.gunHatch.Kill();
            this.gunHatch = null;
        }
        if (this.mortar != null)
        {
            this.mortar.Kill();
            this.mortar = null;
        }
        // Hands back the engine source without its stop sound.
        this.StopEngineLoopInstant();
        if (this.riot != null)
        {
            this.snd.ReturnEnemyLoop(this.riot, true);
            this.riot = null;
        }
        for (int i = 0; i < this.missiles.Length; i++)
        {
            this.missiles[i].Kill();
        }
        for (int i = 0; i < this.shells.Length; i++)
        {
            this.shells[i].Kill();
        }
        for (int i = 0; i < this.markers.Length; i++)
        {
            this.markers[i].Kill();
        }
        if (this.shieldHp != null)
        {
            this.shieldHp.Kill();
            this.shieldHp = null;
        }
        if (this.healthFade != null)
        {
            this.healthFade.Kill();
            this.healthFade = null;
        }
        if (this.healthBorder != null)
        {
            this.healthBorder.Kill();
            this.healthBorder = null;
        }
        base.Kill();
    }

    /// <summary>
    /// Keeps players out of the mech's body: any living player at or right of mech.x - 70 is moved
    /// a quarter of the way back toward that line. With mech.x 500 and inX 450, the new x is (430 +
    /// 1350) / 4 = 445.
    /// </summary>
    public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
    {
        if (inPlayer.locX >= this.mech.x - 70f && inPlayer.health > 0)
        {
            inX = (this.mech.x - 70f + inX * 3f) / 4f;
            inPlayer.MovePlayer(inX, inY, 0f, 0f, null);
            // The mech deals contact damage only while walking left, and only after the first tick
            // of a walk.
            if (this.playStatus == "walk" && this.walkingDirection == -1 && this.time > 1)
            {
                inPlayer.SetHit(-1, 4f, -2f, 20, false, Hurt.Source.hostile, false);
            }
        }
    }

    public void IntroEvent()
    {
        this.UpdateAnim();
    }

    /// <summary>
    /// Plays the next comment only when neither this voice nor a player voice is playing, then
    /// counts it in the level-persistent total. The index wraps over 1..5, so 0 -&gt; 1, 4 -&gt; 5,
    /// 5 -&gt; 1, and slot 0 is used at most once.
    /// </summary>
    private void PlayComment()
    {
        if (!this.voice.IsPlaying() && !this.snd.PlayerVoiceIsPlaying())
        {
            base.PlayVoice("TroyComment" + this.commentOrder[this.commentIndex], false, true, null);
            this.commentIndex = this.commentIndex % (this.commentOrder.Length - 1) + 1;
            this.os.AddLevelPersistentInt("TroyComment", 1);
        }
    }

    /// <summary>
    /// Per-frame driver. It runs the state for the current status, pans the voice and engine, moves
    /// missiles and shells, and steps the mortar clock. Because DoPlay runs first, any time jump
    /// made by a handler is already in place when the missile and shell code below checks time.
    /// </summary>
    public override bool FrameEvent()
    {
        base.DoHurtControlFrameEvent();
        this.time++;
        if (this.status == Enemy2.PLAY)
        {
            this.DoPlay();
        }
        else if (this.status == "dying")
        {
            this.DoDying();
        }
        if (this.voice != null && (UnityEngine.Object)this.voice.source != (UnityEngine.Object)null)
        {
            // Pans the voice by the rider's offset from the players' centre: 150 pixels gives a
            // full 1, which is clamped to the ±0.5 limit.
            this.voice.source.panStereo = this.os.LimitVal((this.mech.x + (float)this.x - (float)this.os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
        }
        if (this.engineSource != null)
        {
            // The engine start clip does not loop. When it ends, the source is set to loop and
            // StartEngineLoop swaps in the loop clip.
            if (!this.engineSource.isPlaying)
            {
                this.engineSource.loop = true;
                this.StartEngineLoop();
            }
            this.engineSource.panStereo = (this.mech.x - this.os.GetPlayerCenterX()) / 250f;
        }
        bool flag = false;
        // Missiles travel 6 pixels left per frame. The flag records that one reached the grounded
        // shield, which is then handled once for the whole pool.
        for (int i = 0; i < this.missiles.Length; i++)
        {
            if (this.missiles[i].isActive)
            {
                this.missiles[i].SetPosX(this.missiles[i].x - 6f);
                // While the platform is active, a missile within 25 pixels of the shield's x ends
                // the scan. The block below then detonates every active missile at once.
                if (this.shieldPlatformActive && this.missiles[i].x <= this.shield.x + 25f)
                {
                    flag = true;
                    break;
                }
                // Otherwise a missile explodes when it passes x 80 or touches a player.
                if (this.missiles[i].x <= 80f || this.os.CheckPointCollidePlayers(this.missiles[i].x, this.missiles[i].y, true, true))
                {
                    this.missiles[i].SetActive(false);
                    this.os.StartBigExplosion(new Hurt.Bomb(this.missiles[i].x, this.missiles[i].y, 60, Hurt.Source.hostile, Hurt.Target.everyone, -1f, false, false), 2, 0f, 0f, "Effects", true, 90, 0, 1f, true);
                }
                else
                {
                    this.missiles[i].time++;
                    // Smoke every second frame, wobbling by the cosine of the missile's own time.
                    if (this.missiles[i].time % 2 == 0)
                    {
                        this.os.effects.AddEffect("smoke4", 4, this.missiles[i].x + 14f, this.missiles[i].y + Mathf.Cos((float)this.missiles[i].time / 3f), 0f, 0f, (UnityEngine.Random.value > 0.5f) ? 1 : -1, null, "Effects", 0, UnityEngine.Random.Range(0, 4) * 90, null, 0, 1f, 1f);
                    }
                }
            }
        }
        // Shatters the grounded shield: explodes all live missiles, throws five large pieces with
        // their own bounce sounds, three and four small pieces from debrisFrames, and 14 debris
        // bits, then hides the shield and removes the platform.
        if (flag)
        {
            for (int j = 0; j < this.missiles.Length; j++)
            {
                if (this.missiles[j].isActive)
                {
                    this.missiles[j].SetActive(false);
                    this.os.StartBigExplosion(new Hurt.Bomb(this.missiles[j].x, this.missiles[j].y, 60, Hurt.Source.hostile, Hurt.Target.everyone, -1f, false, false), 2, 0f, 0f, "Effects", true, 90, 0, 1f, true);
                }
            }
            this.snd.PlayGameSound("DebrisMetal", 0f, 1f);
            this.os.flyingObjects.StartLargeDebris(new Sprite[]
            {
                this.frames[44],
                this.frames[94],
                this.frames[95],
                this.frames[96],
                this.frames[97]
            }, this.shield.x - 5f, this.shield.y, UnityEngine.Random.Range(-3f, -1f), -UnityEngine.Random.Range(3.5f, 3.9f), -1, 1, 25, 0, 0.3f).SetLayer("Walls", 100).SetAnimation(6, true, true, true).SetBounceSound("ShieldDebris1", "level");
            this.os.flyingObjects.StartLargeDebris(new Sprite[]
            {
                this.frames[45],
                this.frames[98],
                this.frames[99],
                this.frames[100],
                this.frames[101]
            }, this.shield.x, this.shield.y - 10f, UnityEngine.Random.Range(-5f, -3f), -UnityEngine.Random.Range(4.5f, 4.9f), -1, 1, 20, 0, 0.4f).SetLayer("Walls", 100).SetAnimation(5, true, true, true).SetBounceSound("ShieldDebris2", "level");
            this.os.flyingObjects.StartLargeDebris(new Sprite[]
            {
                this.frames[46],
                this.frames[102],
                this.frames[103],
                this.frames[104],
                this.frames[105]
            }, this.shield.x + 5f, this.shield.y - 10f, UnityEngine.Random.Range(-3f, 0f), -UnityEngine.Random.Range(5f, 5.5f), -1, 1, 23, 0, 0.5f).SetLayer("Walls", 100).SetAnimation(5, true, true, true).SetBounceSound("ShieldDebris3", "level");
            this.os.flyingObjects.StartLargeDebris(new Sprite[]
            {
                this.frames[47],
                this.frames[106],
                this.frames[107],
                this.frames[108],
                this.frames[109]
            }, this.shield.x + 5f, this.shield.y - 5f, UnityEngine.Random.Range(0f, 1f), -UnityEngine.Random.Range(4.5f, 3.9f), -1, 1, 23, 0, 0.4f).SetLayer("Walls", 100).SetAnimation(4, true, true, true).SetBounceSound("ShieldDebris4", "level");
            this.os.flyingObjects.StartLargeDebris(new Sprite[]
            {
                this.frames[48],
                this.frames[110],
                this.frames[111],
                this.frames[112],
                this.frames[113]
            }, this.shield.x + 5f, this.shield.y - 5f, UnityEngine.Random.Range(1f, 2f), -UnityEngine.Random.Range(3f, 3.4f), -1, 1, 18, 0, 0.3f).SetLayer("Walls", 100).SetAnimation(4, true, true, true).SetBounceSound("ShieldDebris5", "level");
            for (int k = 0; k < 3; k++)
            {
                this.os.flyingObjects.StartLargeDebris(this.debrisFrames[0], this.shield.x, this.shield.y - 5f, UnityEngine.Random.Range(-5f, 2f), -UnityEngine.Random.Range(3f, 6f), (UnityEngine.Random.value > 0.5f) ? -1 : 1, UnityEngine.Random.Range(0, 2), 7, 0, 0.3f).SetLayer("Walls", 100).SetAnimation(4, true, true, true);
            }
            for (int l = 0; l < 4; l++)
            {
                this.os.flyingObjects.StartLargeDebris(this.debrisFrames[1], this.shield.x, this.shield.y - 5f, UnityEngine.Random.Range(-5f, 2f), -UnityEngine.Random.Range(3f, 6f), (UnityEngine.Random.value > 0.5f) ? -1 : 1, UnityEngine.Random.Range(0, 2), 7, 0, 0.3f).SetLayer("Walls", 100).SetAnimation(4, true, true, true);
            }
            for (int m = 0; m < 14; m++)
            {
                this.os.flyingObjects.StartDebris((UnityEngine.Random.value >= 0.8f) ? 14 : 11, this.shield.x, this.shield.y - 5f, UnityEngine.Random.Range(-5f, 4f), -UnityEngine.Random.Range(3f, 6f), 3, 0, 480);
            }
            this.shield.SetVisible(false);
            this.shieldShine.SetSprite(null);
            this.SetShieldPlatformActive(false);
            // If a missile volley is still counting, jumping to 232 puts DoShoot past every firing
            // step (the last is at time 163). The gun lid closes on the following frames.
            if (this.playStatus == "shoot" && this.time < 232)
            {
                this.time = 232;
            }
        }
        // Falling-shell schedule. Case 0 picks the target and cases 40..280 drop seven more shells
        // around it, eight in all per barrage, reusing the six slots in turn.
        this.mortarTime++;
        switch (this.mortarTime)
        {
            // The first shell falls straight onto the furthest player's x from y 0 at 5 pixels per
            // frame, and its marker appears at ground level (mech.y).
            case 0:
                this.mortarTarget = this.os.GetFurthestPlayer(this.x, this.y).locX;
                this.shells[this.shellIndex].SetPos(this.mortarTarget, 0f);
                this.markers[this.shellIndex].Start(this.shells[this.shellIndex].x, this.mech.y);
                this.shells[this.shellIndex].SetActive(true);
                this.shells[this.shellIndex].SetSprite(this.frames[134]);
                this.shells[this.shellIndex].speedX = 0f;
                this.shells[this.shellIndex].speedY = 5f;
                this.snd.PlayLevelGameSound("MortarIncoming", this.shells[this.shellIndex].x - (float)this.os.GetPlayerCenterX(), 1f);
                this.shellIndex = (this.shellIndex + 1) % this.shells.Length;
                // Roughly one barrage in ten makes a random player warn of incoming fire, subject
                // to the shared comment cooldown.
                if (UnityEngine.Random.value < 0.1f && this.main.snd.CheckGenericCommentTime(10f))
                {
                    Player randomPlayer = this.os.GetRandomPlayer();
                    if (randomPlayer.InPlay(false, true))
                    {
                        this.main.snd.PlayPlayerLevelClip(randomPlayer, "special", false, true, true, "Incoming" + UnityEngine.Random.Range(1, 4), null);
                        this.main.snd.SetGenericCommentTime(0);
                    }
                }
                break;
            case 40:
            case 80:
            case 120:
            case 160:
            case 200:
            case 240:
            case 280:
                // Follow-up shells land at mortarTarget plus the next shootOffset entry times 24,
                // e.g. entry -4 puts a shell 96 pixels left of the target.
                this.shells[this.shellIndex].SetPos(this.mortarTarget + (float)this.shootOffset[this.shootOffsetIndex] * 24f, 0f);
                this.shootOffsetIndex = (this.shootOffsetIndex + 1) % this.shootOffset.Length;
                this.markers[this.shellIndex].Start(this.shells[this.shellIndex].x, this.mech.y);
                this.shells[this.shellIndex].SetActive(true);
                this.shells[this.shellIndex].SetSprite(this.frames[134]);
                this.shells[this.shellIndex].speedX = 0f;
                this.shells[this.shellIndex].speedY = 5f;
                this.snd.PlayLevelGameSound("MortarIncoming", this.shells[this.shellIndex].x - (float)this.os.GetPlayerCenterX(), 1f);
                this.shellIndex = (this.shellIndex + 1) % this.shells.Length;
                break;
        }
        // Every active shell moves by its speed. Falling shells have speedY 5 and explode on
        // reaching ground level.
        for (int i = 0; i < this.shells.Length; i++)
        {
            if (this.shells[i].isActive)
            {
                this.shells[i].SetPos(this.shells[i].x + this.shells[i].speedX, this.shells[i].y + this.shells[i].speedY);
                // Rising shells from StartShell have a negative speedY and never meet this test,
                // so they stay active until their slot is reused for a falling shell.
                if (this.shells[i].y >= this.mech.y)
                {
                    this.shells[i].SetActive(false);
                    this.markers[i].Stop();
                    this.os.StartBigExplosion(new Hurt.Bomb(this.shells[i].x, this.mech.y - 5f, 80, Hurt.Source.hostile, Hurt.Target.everyone, 50f, false, false), 1, 0f, 0f, "Effects", true, 0, 0, 1f, true);
                }
            }
            // Markers are advanced for every slot, not only active ones, so a stopped marker can
            // finish its own display.
            this.markers[i].DoPlay();
        }
        return base.FrameEvent();
    }

    /// <summary>
    /// Sets this frame's hit box and hit routing from the shield and rider state, then lets
    /// CheckDropShield take priority over the current state handler. It finishes with animation,
    /// the health bar and the camera.
    /// </summary>
    private void DoPlay()
    {
        this.CheckHitFlash();
        this.player = this.os.GetClosestPlayer(this.mech.x, this.mech.y, true);
        if (this.shieldAttached)
        {
            this.targetRider = false;
            // The shield sprite is empty until SetMechSprite gives it a pose (intro poses 25–27 do
            // not). Until then the box spans 67 pixels either side of mech.x and 105 pixels above
            // mech.y. SetHitSize takes distances from (x - xOffset, y - yOffset) to the box edges.
            if (this.shield.renderer.sprite == null)
            {
                base.SetHitSize((int)((float)this.x - this.xOffset - (this.mech.x - 67f)), (int)(-((float)this.x - this.xOffset) + (this.mech.x + 67f)), (int)((float)this.y - this.yOffset - (this.mech.y - 105f)), (int)(-((float)this.y - this.yOffset) + this.mech.y), true);
            }
            else
            {
                // The box reaches from 120 pixels left of mech.x + shield.x to half the shield's
                // drawn width past it, and from the shield's drawn height above mech.y + shield.y
                // down to that line. Renderer bounds are divided by myRes to get game pixels.
                base.SetHitSize((int)((float)this.x - this.xOffset - (this.mech.x + this.shield.x - 120f)), (int)(-((float)this.x - this.xOffset) + (this.mech.x + this.shield.x + this.shield.renderer.bounds.size.x / (float)(2 * this.myRes))), (int)((float)this.y - this.yOffset - (this.mech.y + this.shield.y - this.shield.renderer.bounds.size.y / (float)this.myRes)), (int)(-((float)this.y - this.yOffset) + (this.mech.y + this.shield.y)), true);
            }
            this.shieldBlinkTime--;
            // A broken shield flickers every four frames: hit colour on ticks divisible by 4,
            // normal two ticks later.
            if (this.shieldHealth <= 0)
            {
                if (this.time % 4 == 0)
                {
                    this.gfx.SetHitColor(this.shield.renderer);
                    this.gfx.SetHitColor(this.shieldShine.renderer);
                    this.gfx.SetHitColor(this.shieldHp.renderer);
                }
                else if (this.time % 4 == 2)
                {
                    this.gfx.SetNormalColor(this.shield.renderer);
                    this.gfx.SetNormalColor(this.shieldShine.renderer);
                    this.gfx.SetNormalColor(this.shieldHp.renderer);
                }
            }
            else if (this.shieldBlinkTime <= 0)
            {
                this.gfx.SetNormalColor(this.shield.renderer);
                this.gfx.SetNormalColor(this.shieldShine.renderer);
                this.gfx.SetNormalColor(this.shieldHp.renderer);
            }
            // The shield box takes shots here, and DoGetHurt subtracts their damage from
            // shieldHealth.
            this.CheckShot();
        }
        else
        {
            this.targetRider = true;
            this.gfx.SetNormalColor(this.shield.renderer);
            this.gfx.SetNormalColor(this.shieldShine.renderer);
            this.gfx.SetNormalColor(this.shieldHp.renderer);
            // The rider can be hit only while he is out of the hatch. A shot may kill him inside
            // CheckShot, so the rest of this frame is skipped once the status is dying.
            if (this.outside)
            {
                base.SetHitSize((int)((float)this.x - this.xOffset - (this.mech.x - ((float)this.x - this.xOffset) - 20f)), (int)(-((float)this.x - this.xOffset) + (this.mech.x - ((float)this.x - this.xOffset) + 20f)), (int)((float)this.y - this.yOffset - (this.mech.y + ((float)this.y - this.yOffset) - 20f)), (int)(-((float)this.y - this.yOffset) + (this.mech.y + ((float)this.y - this.yOffset) + 5f)), true);
                this.CheckShot();
                if (this.status == "dying")
                {
                    return;
                }
            }
            else
            {
                // A zero-size box while the rider is inside, so only the metal deflection below
                // reacts.
                base.SetHitSize(0, 0, 0, 0, true);
            }
            // Shots striking the mech body between mech.x - 40 and mech.x + 30 only ricochet. They
            // do no damage.
            int[] array = this.os.CheckGotShot(1, this.mech.x - 40f, this.mech.x + 30f, this.mech.y + this.y + (float)this.hitBottom - this.yOffset, this.mech.y - this.yOffset, true, 0, false);
            if (array != null)
            {
                this.snd.PlayHitMetal(array[2] - this.os.GetPlayerCenterX());
                this.os.effects.AddRichochet(array[2], array[3], array[1]);
            }
        }
        // When CheckDropShield starts a drop it returns true, and no state handler runs this
        // frame.
        if (!this.CheckDropShield())
        {
            if (this.playStatus == "walk")
            {
                this.DoWalk();
            }
            else if (this.playStatus == "introwalk")
            {
                this.DoIntroWalk();
            }
            else if (this.playStatus == "dropShield")
            {
                this.DoDropShield();
            }
            else if (this.playStatus == "enterMech")
            {
                this.DoEnterMech();
            }
            else if (this.playStatus == "duck")
            {
                this.DoDuck();
            }
            else if (this.playStatus == "shoot")
            {
                this.DoShoot();
            }
            else if (this.playStatus == "mortar")
            {
                this.DoMortar();
            }
            else if (this.playStatus == "molotov")
            {
                this.DoMolotov();
            }
            else if (this.playStatus == "backup")
            {
                this.DoBackup();
            }
            else if (this.playStatus == "stand")
            {
                this.DoStand();
            }
            else if (this.playStatus == "newShield")
            {
                this.DoNewShield();
            }
        }
        this.UpdateAnim();
        this.enemyHealthbar.BossFrameEvent();
        this.DoMoveCam();
    }

    /// <summary>
    /// A hit on the rider draws blood at his world position, which is mirrored from the mech
    /// because it faces left. Any other hit makes a metal sound and a ricochet.
    /// </summary>
    protected override void ReactToShot(int[] inHurtArray)
    {
        if (this.targetRider)
        {
            this.os.StartBlood(this.mech.x - (float)this.x, (float)inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000, false);
            return;
        }
        this.snd.PlayHitMetal(inHurtArray[2] - this.os.GetPlayerCenterX());
        this.os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
    }

    public override bool CheckIfHurtable()
    {
        return base.CheckIfHurtable();
    }

    /// <summary>
    /// Rider damage counts only while he is outside. Shield damage is always accepted, and the
    /// method returns true for it.
    /// </summary>
    protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
    {
        if (this.targetRider)
        {
            if (!this.outside)
            {
                return false;
            }
            bool result = base.DoGetHurt(inVer, inVal, inDir);
            // Below 42% health the walk speeds up to 5 ticks a frame. For example, at 410 of 1000
            // health (0.41) a walk drops from 84 to 60 ticks.
            if ((float)((float)this.health / (float)this.startHealth) < 0.42f)
            {
                this.walkSpeed = 5;
            }
            return result;
        }
        else
        {
            // The test comes before the subtraction, so the hit that breaks the shield still
            // starts the 60-frame delay, while later hits on a broken shield do not renew it.
            if (this.shieldHealth > 0)
            {
                this.dropDelay = 60;
            }
            this.shieldHealth -= inVal;
            this.shieldBlinkTime = 3;
            this.gfx.SetHitColor(this.shield.renderer);
            this.gfx.SetHitColor(this.shieldShine.renderer);
            this.gfx.SetHitColor(this.shieldHp.renderer);
            this.os.BounceCam(-2f, 0f);
            this.shieldLastShot = Time.time;
            this.UpdateShieldHp();
            return true;
        }
    }

    /// <summary>
    /// Plays three intro poses 10 ticks apart. At tick 31 it hands over to the walk with time = 9 *
    /// walkSpeed - 1 (62 at speed 7), so the next tick, 63, shows walk frame 9 and the first walk
    /// is short.
    /// </summary>
    public void DoIntroWalk()
    {
        int num = this.time;
        if (num == 1)
        {
            this.SetMechSprite(25);
            return;
        }
        if (num == 11)
        {
            this.SetMechSprite(26);
            return;
        }
        if (num == 21)
        {
            this.SetMechSprite(27);
            return;
        }
        if (num != 31)
        {
            return;
        }
        this.playStatus = "walk";
        this.time = this.walkSpeed * 9 - 1;
    }

    /// <summary>
    /// One walk plays 12 frames of walkSpeed ticks each, moving the mech a set distance per frame,
    /// then stomps and hands over to duck at tick 12 * walkSpeed.
    /// </summary>
    public void DoWalk()
    {
        // Direction is chosen only at the start of a walk: turn right once left of x 450 while
        // walking left, turn left once right of x 480 while walking right.
        if (this.time == 1)
        {
            if (this.walkingDirection < 0 && this.mech.x < 450f)
            {
                this.walkingDirection = 1;
            }
            else if (this.walkingDirection > 0 && this.mech.x > 480f)
            {
                this.walkingDirection = -1;
            }
        }
        if (this.time == 12 * this.walkSpeed)
        {
            this.snd.PlayLevelGameSound("MechStepStop", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
            this.os.AddLandEffect2((int)this.mech.x + 40 * this.walkingDirection + 5, (int)this.mech.y, -1, true, true);
            this.os.BounceCam(0f, 8f);
            this.playStatus = "duck";
            this.time = 0;
            return;
        }
        // About one tick in a hundred throws a burst of sparks from a random point on the mech.
        if ((double)UnityEngine.Random.value < 0.01)
        {
            this.snd.PlaySpark(this.mech.x - (float)this.os.GetPlayerCenterX());
            float num = this.mech.x + UnityEngine.Random.Range(-30f, 30f);
            float num2 = this.mech.y - UnityEngine.Random.Range(10f, 80f);
            for (int i = 0; i < 10; i++)
            {
                float num3 = UnityEngine.Random.Range(-3f, 3f);
                this.os.flyingObjects.StartDebris((UnityEngine.Random.value >= 0.3f) ? 12 : 15, num + num3 * 2f, num2 + UnityEngine.Random.Range(-2f, 2f) - 40f, num3 / 3f, UnityEngine.Random.Range(1f, 2.5f), 10, i * 2, 120);
            }
        }
        // Walking left, the frame counts up as time / walkSpeed. Walking right it counts down: at
        // speed 7, time 7 gives (84 - 7) / 7 % 12 = 11, and time 77 gives 1.
        if (this.time % this.walkSpeed == 0)
        {
            int num4;
            if (this.walkingDirection == -1)
            {
                num4 = this.time / this.walkSpeed;
            }
            else
            {
                num4 = (12 * this.walkSpeed - this.time) / this.walkSpeed % 12;
            }
            this.SetMechSprite(num4);
            // Lift sounds come on frames 1 and 7 walking left, or 11 and 5 walking right. Frames 0
            // and 6 are footfalls with a land effect and a camera bounce.
            if ((this.walkingDirection == -1 && (num4 == 1 || num4 == 7)) || (this.walkingDirection == 1 && (num4 == 11 || num4 == 5)))
            {
                this.snd.PlayLevelGameSound("MechStepStart", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
            }
            if (num4 == 0 || num4 == 6)
            {
                this.snd.PlayLevelGameSound("MechStepStop", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                this.os.AddLandEffect2((int)this.mech.x + 30 * this.walkingDirection + 5, (int)this.mech.y, -1, true, true);
                this.os.BounceCam(0f, 6f);
            }
            // Walking right reads the step table one frame ahead, so each step is replayed in
            // reverse order. A walk covers frames 1..11: with walkSpeed 7, ticks 7..77 move 106
            // pixels left, or 104 pixels right because key 1 is skipped.
            switch ((this.walkingDirection == -1) ? num4 : ((num4 + 1) % 12))
            {
                case 0:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 2));
                    break;
                case 1:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 4));
                    break;
                case 2:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 24));
                    break;
                case 3:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 14));
                    break;
                case 4:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 7));
                    break;
                case 5:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 5));
                    break;
                case 6:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 5));
                    break;
                case 7:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 5));
                    break;
                case 8:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 7));
                    break;
                case 9:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 10));
                    break;
                case 10:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 19));
                    break;
                case 11:
                    this.mech.SetPosX(this.mech.x + (float)(this.walkingDirection * 6));
                    break;
            }
        }
    }

    /// <summary>
    /// Decides whether a broken shield drops now. It waits out dropDelay (playing a shield-down
    /// line on its first frame if the voice is free), then waits for every missile to finish. Only
    /// then does it start DoDropShield.
    /// </summary>
    public bool CheckDropShield()
    {
        if (this.shieldHealth > 0)
        {
            return false;
        }
        if (this.dropDelay > 0)
        {
            if (this.dropDelay == 60 && !this.voice.IsPlaying())
            {
                base.PlayVoice("TroyShieldDown" + this.shieldVoiceIndex, false, true, null);
                this.shieldVoiceIndex = this.shieldVoiceIndex % 5 + 1;
            }
            this.dropDelay--;
            return false;
        }
        for (int i = 0; i < this.missiles.Length; i++)
        {
            if (this.missiles[i].isActive)
            {
                return false;
            }
        }
        if (this.shieldAttached && this.shieldHealth <= 0 && this.playStatus != "dropShield")
        {
            this.shieldKills++;
            this.enemy.SetVisible(false);
            this.playStatus = "dropShield";
            this.time = 0;
            // The exit threshold falls with each drop. For a start health of 1000 it is 665 after
            // the first, 330 after the second and -5 after the third.
            this.escapeHealth = (int)((float)this.startHealth * (1f - (float)this.shieldKills * 0.335f));
            this.outside = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Timeline of one shield drop. The shield falls, bounces and slides into place as a platform,
    /// the hatch opens, the rider drinks and fires three revolver shots, then climbs back in at
    /// tick 801. He climbs back in sooner if his health falls below escapeHealth from tick 480.
    /// </summary>
    public void DoDropShield()
    {
        // Plays the chosen exit clip at 280 minus its offset, then moves to the next clip for the
        // following drop.
        if (this.time == comingOutDelay - this.comingOutOffset[this.exitVoiceIndex - 1] && this.playComingOut)
        {
            base.PlayVoice("TroyComingOut" + this.exitVoiceIndex, false, true, null);
            this.exitVoiceIndex = this.exitVoiceIndex % 5 + 1;
            this.playComingOut = false;
        }
        if (this.time <= 200 && UnityEngine.Random.value < 0.02f)
        {
            float num = this.mech.x - 70f;
            float num2 = this.mech.y - 30f;
            for (int i = 0; i < 5; i++)
            {
                this.os.flyingObjects.StartDebris(12, num, num2 + UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-5f, -1f), UnityEngine.Random.Range(1f, 2.5f), 10, i / 3, 120);
            }
        }
        // Frame 81 is shown for one tick only; the next tick puts pose 17 back.
        if (this.mech.renderer.sprite == this.frames[81])
        {
            this.SetMechSprite(17);
        }
        if (this.time > 31 && this.time < 840 && UnityEngine.Random.value < 0.004f)
        {
            this.SetMechSprite(81);
            float num3 = this.mech.x - 20f;
            float num4 = this.mech.y - 20f;
            for (int j = 0; j < 7; j++)
            {
                this.os.flyingObjects.StartDebris(12, num3, num4 + UnityEngine.Random.Range(-2f, 2f), -UnityEngine.Random.value * 5f, UnityEngine.Random.Range(1f, 2.5f), 10, j / 3, 120);
            }
        }
        int num5 = this.time;
        switch (num5)
        {
            case 1:
                // Detaches the shield and reparents it to the level. Its x becomes mech.x minus
                // its old local x, because the mech faces left.
                this.shieldAttached = false;
                this.shield.SetLayer("Enemies2");
                this.shield.SetSortingOrder(-2);
                this.shield.SetParent(this.gfx.levelSprite.transform, false);
                this.shield.SetDir(-1, true);
                this.shield.SetSprite(this.frames[39]);
                this.shield.SetPosX(this.mech.x - this.shield.x);
                // The first ease aims 130 pixels left of the shield, and the slide ends 30 pixels
                // further. A slide end strictly between 155 and 340 is moved to one of those ends.
                int num6 = (int)(this.shield.x - 130f);
                this.shieldLandX = num6 - 30;
                // Example: shield at 423 gives 293 and 263. The threshold is 340 + ceil(30 * 77 /
                // 90) = 366. Since 263 >= 247 and 423 >= 366, the shield eases to 366 and slides
                // to 340. A shield at 390 would give 230 and go to 185 and 155.
                if (this.shieldLandX > 155 && this.shieldLandX < 340)
                {
                    int num7 = 340 + Mathf.CeilToInt(Mathf.Lerp(0f, 30f, (float)(340 - this.shieldLandX) / 90f));
                    if (this.shieldLandX >= 247 && this.shield.x >= (float)num7)
                    {
                        num6 = num7;
                        this.shieldLandX = 340;
                    }
                    else
                    {
                        num6 = 185;
                        this.shieldLandX = 155;
                    }
                }
                // Neither the ease target nor the slide end goes left of 130.
                num6 = Mathf.Max(num6, 130);
                this.shieldLandX = Mathf.Max(this.shieldLandX, 130);
                this.shieldEaseX.Start(this.shield.x, (float)num6, 45, true, false, false);
                // The vertical fall takes 30 ticks down to y 448, which is why the ground hit is
                // staged at tick 31.
                this.shieldEaseY.Start(this.mech.y + this.shield.y - 16f, 448f, 30, false, true, false);
                this.os.BounceCam(5f, 5f);
                this.playComingOut = true;
                float num8 = this.mech.x - 60f;
                float num9 = this.mech.y - 60f;
                for (int k = 0; k < 30; k++)
                {
                    float num10 = UnityEngine.Random.Range(-5f, 2f);
                    this.os.flyingObjects.StartDebris(12, num8 + num10 * 2f, num9 + UnityEngine.Random.Range(-2f, 2f), num10 / 2f, UnityEngine.Random.Range(1f, 2.5f), 10, k / 2, 120);
                }
                this.SetMechSprite(1);
                // The engine stops with its stop sound. DoEnterMech restarts it at tick 59.
                this.StopEngineLoop();
                break;
            case 11:
                this.SetMechSprite(15);
                break;
            case 14:
                this.shield.SetSprite(this.frames[40]);
                break;
            case 21:
                this.SetMechSprite(16);
                break;
            case 23:
                this.shield.SetSprite(this.frames[41]);
                break;
            case 31:
                this.SetMechSprite(17);
                this.snd.PlayLevelGameSound("ShieldGround", this.shield.x - (float)this.os.GetPlayerCenterX(), 1f);
                this.shield.SetSprite(this.frames[43]);
                // A short bounce: up to 438 over 7 ticks, then back down to 448 from tick 38.
                this.shieldEaseY.Start(448f, 438f, 7, false, false, true);
                this.os.BounceCam(-2f, 10f);
                break;
            case 37:
                this.shield.SetSprite(this.frames[41]);
                break;
            case 38:
                this.shieldEaseY.Start(438f, 448f, 7, false, true, false);
                break;
            case 44:
                this.shield.SetSprite(this.frames[42]);
                break;
            case 45:
                // The slide to shieldLandX takes 23 ticks, and the platform tiles switch on at its
                // start.
                this.shieldEaseX.Start(this.shield.x, (float)this.shieldLandX, 23, false, false, true);
                this.snd.PlayLevelGameSound("ShieldGround", this.shield.x - (float)this.os.GetPlayerCenterX(), 1f);
                this.SetShieldPlatformActive(true);
                break;
            case 50:
                this.shield.SetSprite(this.frames[41]);
                break;
            case 57:
                this.shield.SetSprite(this.frames[43]);
                break;
            case 73:
                this.shield.SetSprite(this.frames[41]);
                break;
            case 79:
                this.shield.SetSprite(this.frames[42]);
                // Arms the shine hint once the shield has settled.
                this.shieldHintTimer = 0;
                break;
            // Each active shell pushes time back by one, so the hatch waits until none is in
            // flight. With three active shells, time drops to 277 and climbs back to 280 to test
            // again.
            case comingOutDelay:
                for (int l = 0; l < this.shells.Length; l++)
                {
                    if (this.shells[l].isActive)
                    {
                        this.time--;
                    }
                }
                if (this.time == comingOutDelay)
                {
                    this.SetPos(42f, -65f);
                    this.enemy.SetVisible(true);
                    this.SetAnim("appear", true);
                    this.snd.PlayLevelGameSound("TroyHatchOpen", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                }
                break;
            // From here the rider can be hit, and the boss bar changes style to show it.
            case 320:
                this.outside = true;
                this.enemyHealthbar.healthbar.SetSprite(this.os.hud.GetHealthbar(0));
                break;
            case 330:
                // If the rider is still untouched ten ticks after coming out, a random player
                // makes a remark.
                if (this.health == this.startHealth)
                {
                    Player randomPlayer = this.os.GetRandomPlayer();
                    if (randomPlayer.InPlay(false, true))
                    {
                        this.snd.PlayPlayerLevelClip(randomPlayer, "special", false, true, true, "Troy1", null);
                    }
                }
                break;
            case 390:
                this.SetAnim("startDrink", false);
                break;
            case 430:
                this.SetAnim("drink", false);
                base.PlayVoice("TroyDrinking", false, true, null);
                break;
            case 480:
                this.SetAnim("stopDrink", false);
                break;
            case 520:
                this.SetAnim("aim", false);
                break;
            case 540:
                this.snd.PlayLevelGameSound("RevolverReload", this.mech.x - (float)this.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            // Three revolver shots 75 ticks apart, each fired as a leftward enemy bullet from the
            // rider's mirrored position.
            case 592:
            case 667:
            case 742:
                this.SetAnim("shoot", true);
                this.os.effects.AddEffect("gunfire2", 3, this.mech.x - 118f, this.mech.y - 13f, 0f, 0f, -1, this.enemy.sprite, "Effects", 0, 0, null, 0, 1f, 1f);
                this.snd.PlayLevelGameSound("Revolver", this.mech.x - (float)this.x - (float)this.os.GetPlayerCenterX(), 1f);
                this.os.AddEnemyBullet(20, this.mech.x - (float)this.x - 34f, this.mech.y + (float)this.y - 13f, -10f, 0f, -1, 1005, 20, false, 3, true);
                break;
            case 801:
                this.playStatus = "enterMech";
                this.time = 0;
                this.shieldShine.SetSprite(null);
                return;
        }
        // Once drinking ends (tick 480), losing health below escapeHealth sends the rider back in
        // early.
        if (this.time >= 480 && this.health < this.escapeHealth)
        {
            this.playStatus = "enterMech";
            this.time = 0;
            this.shieldShine.SetSprite(null);
            return;
        }
        // Before tick 45 both eases move the shield. After that only x is updated, and y stays
        // where the bounce left it, at 448.
        if (this.time < 45)
        {
            this.shield.SetPos(this.shieldEaseX.FrameEvent(), this.shieldEaseY.FrameEvent());
        }
        else
        {
            this.shield.SetPosX(this.shieldEaseX.FrameEvent());
            if (!this.shieldEaseX.IsDone())
            {
                this.os.flyingObjects.StartDebris(10, this.shield.x - UnityEngine.Random.Range(10f, 30f), 448f, UnityEngine.Random.Range(-2f, 1f), -2f + UnityEngine.Random.value * 1.5f, 0, 0, 480);
            }
        }
        // While the closest player is anywhere but y 400, the counter runs. Ticks 121..149 show
        // shine frames 115..119 (six ticks each), and at 150 the shine clears and the cycle
        // restarts.
        if (this.player.locY != 400f && this.time >= 79)
        {
            this.shieldHintTimer++;
            if (this.shieldHintTimer == 150)
            {
                this.shieldShine.SetSprite(null);
                this.shieldHintTimer = 0;
                return;
            }
            if (this.shieldHintTimer > 120)
            {
                this.shieldShine.SetSprite(this.frames[115 + (this.shieldHintTimer - 120) / 6]);
            }
        }
    }

    /// <summary>
    /// Closes the hatch and restarts the engine. At tick 159 it starts DoShoot with time 60, so
    /// DoShoot's first step skips the tick-1 voice and reload, leaving the preset two missiles.
    /// </summary>
    public void DoEnterMech()
    {
        switch (this.time)
        {
            case 1:
                this.SetAnim("stopAim", false);
                break;
            case 11:
                this.snd.PlayLevelGameSound("TroyHatchClose", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            case 21:
                this.SetAnim("disappear", false);
                break;
            case 51:
                this.outside = false;
                this.enemyHealthbar.healthbar.SetSprite(this.os.hud.GetHealthbar(8));
                break;
            case 59:
                this.StartEngineLoop();
                break;
            case 119:
                this.SetMechSprite(16);
                this.enemy.SetVisible(false);
                break;
            case 139:
                this.SetMechSprite(80);
                break;
            case 149:
                this.SetMechSprite(14);
                break;
            case 159:
                this.playStatus = "shoot";
                this.time = 60;
                this.chamberedMissiles = 2;
                this.missileIndex = 0;
                break;
        }
    }

    /// <summary>
    /// With the hatch open from ticks 41 to 210, the rider throws a molotov at tick 141. At 310 the
    /// mech goes on to newShield if the shield is on the ground, or to stand otherwise.
    /// </summary>
    public void DoMolotov()
    {
        switch (this.time)
        {
            case 1:
                this.SetPos(18f, -87f);
                this.enemy.SetVisible(true);
                this.SetAnim("appear", true);
                this.snd.PlayLevelGameSound("TroyHatchOpen", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            case 41:
                this.outside = true;
                // If the shield has not been hit for more than eight seconds, a player line plays.
                // Otherwise, once per fight, a 30% chance plays a different line, but only after
                // the rider has taken damage.
                if (Time.time - this.shieldLastShot > 8f)
                {
                    Player randomPlayer = this.os.GetRandomPlayer();
                    if (randomPlayer.InPlay(false, true))
                    {
                        this.snd.PlayPlayerLevelClip(randomPlayer, "CutScenes", false, true, true, "Troy2", null);
                    }
                }
                else if (!this.playerCommentPlayed && UnityEngine.Random.value < 0.3f && this.health != this.startHealth)
                {
                    this.playerCommentPlayed = true;
                    Player randomPlayer2 = this.os.GetRandomPlayer();
                    if (randomPlayer2.InPlay(false, true))
                    {
                        this.snd.PlayPlayerLevelClip(randomPlayer2, "CutScenes", false, true, true, "Troy3", null);
                    }
                }
                break;
            case 111:
                this.SetAnim("throwMolotov", false);
                break;
            case 141:
                this.snd.PlayLevelGameSound("MolotovThrow", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                Molotov molotov = new Molotov(this.main);
                // The throw is faster from x 460 and beyond (-4.1 against -2.5), so it reaches
                // further left.
                molotov.Start(this.mech.x, this.mech.y - 85f - 20f, -1, (this.mech.x >= 460f) ? -4.1f : -2.5f, -1.6f, 0f, Hurt.Source.hostile);
                this.os.ActivatePlayObject(molotov);
                break;
            case 170:
                this.snd.PlayLevelGameSound("TroyHatchClose", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            case 180:
                this.SetAnim("disappear", false);
                break;
            case 210:
                this.outside = false;
                break;
            case 310:
                this.enemy.SetVisible(false);
                if (!this.shieldAttached)
                {
                    this.playStatus = "newShield";
                }
                else
                {
                    this.playStatus = "stand";
                }
                this.time = 0;
                break;
        }
    }

    /// <summary>
    /// Calls for backup, lowers stage and records the time, then waits until at most one hostile is
    /// active (no earlier than tick 360) or until tick 900 before moving on.
    /// </summary>
    public void DoBackup()
    {
        switch (this.time)
        {
            case 60:
                base.PlayVoice("TroyBackup" + UnityEngine.Random.Range(1, 5), false, true, null);
                break;
            case 120:
                // With no stage left, this frame returns early. Time still advances, so the exit
                // check below runs on later frames.
                if (this.stage < 1)
                {
                    return;
                }
                this.stage--;
                // The bounty fraction steps 2/3, 1/3, 0 as stage falls.
                this.os.SetBountyHurt("bounty", (float)this.stage / 3f);
                this.lastBackup = this.os.levelTime;
                break;
        }
        if (this.time >= 360 && (this.os.GetActiveHostiles() <= 1 || this.time >= 900))
        {
            if (!this.shieldAttached)
            {
                this.playStatus = "newShield";
            }
            else
            {
                this.playStatus = "stand";
            }
            this.time = 0;
        }
    }

    /// <summary>
    /// Crouches over three poses, then picks the next state at tick 30.
    /// </summary>
    public void DoDuck()
    {
        switch (this.time)
        {
            case 1:
                this.SetMechSprite(12);
                break;
            case 10:
                this.SetMechSprite(14);
                break;
            case 20:
                this.SetMechSprite(13);
                break;
            case 30:
                // Backup comes first when the health fraction is below stage / 4 and the cooldown
                // is over. At stage 3 and a start health of 1000, that means health under 750.
                if ((float)((float)this.health / (float)this.startHealth) < (float)this.stage / 4f && (long)this.os.levelTime > (long)(this.lastBackup + 800))
                {
                    this.playStatus = "backup";
                }
                else
                {
                    this.attackIndex++;
                    if (this.shieldKills > 0)
                    {
                        // After a shield has been lost, the mortar is used only when walking right
                        // past x 480; otherwise the mech shoots.
                        this.playStatus = ((this.walkingDirection == 1 && this.mech.x > 480f) ? "mortar" : "shoot");
                    }
                    else
                    {
                        this.playStatus = ((this.attackIndex % 2 == 0) ? "shoot" : "molotov");
                    }
                }
                this.time = 0;
                this.SetMechSprite(14);
                break;
        }
    }

    /// <summary>
    /// Missile volley timed by num = time - 60. Normally four missiles fire at num 30, 40, 90 and
    /// 100, the lid closes from 233, and at 330 the mech goes on to newShield or stand. While the
    /// platform is active, it fires pairs in a loop until the grounded shield shatters.
    /// </summary>
    public void DoShoot()
    {
        // Loads the volley and plays a rare taunt or the next rocket line. Entry from DoEnterMech
        // starts at time 60 and skips this.
        if (this.time == 1)
        {
            if (this.shieldPlatformActive)
            {
                this.chamberedMissiles = 2;
            }
            else
            {
                this.chamberedMissiles = 4;
            }
            if (UnityEngine.Random.value <= 0.05f && !this.snd.PlayerVoiceIsPlaying())
            {
                base.PlayVoice("TroyComment7", false, true, null);
            }
            else
            {
                base.PlayVoice("TroyRocketAttack" + this.rocketVoiceIndex, false, true, null);
                this.rocketVoiceIndex = this.rocketVoiceIndex % 4 + 1;
            }
        }
        int num = this.time - 60;
        switch (num)
        {
            case 1:
                this.snd.PlayLevelGameSound("GunLidOpen", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                this.gunHatch.SetSprite(this.frames[35]);
                this.gunHatch.SetPos(-8f, -12f);
                this.missileIndex = 0;
                break;
            case 11:
                this.gunHatch.SetSprite(this.frames[36]);
                break;
            case 21:
                this.gunHatch.SetSprite(this.frames[37]);
                break;
            case 30:
            case 40:
            case 90:
            case 100:
                {
                    // A broken but still attached shield stops further launches, so
                    // CheckDropShield is not held up by new missiles.
                    if (this.shieldAttached && this.shieldHealth <= 0)
                    {
                        break;
                    }
                    this.chamberedMissiles--;
                    this.SetMechSprite(22);
                    this.gunHatch.SetSprite(this.frames[38]);
                    this.gunHatch.SetPos(-7f, -12f);
                    // Missiles 2 and 3 start 3 pixels further left, and odd slots start 8 pixels
                    // lower, so back-to-back launches do not overlap.
                    int num2 = (this.missileIndex > 1) ? -3 : 0;
                    int num3 = this.missileIndex % 2 * 8;
                    this.missiles[this.missileIndex].SetActive(true);
                    this.missiles[this.missileIndex].SetPos(this.mech.x + (float)num2, this.mech.y - 26f + (float)num3);
                    this.snd.PlayLevelGameSound("LAW", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                    this.os.effects.AddEffect("gunfire1", 2, (float)(13 + num2), (float)(-27 + num3), 0f, 0f, -1, this.mech.sprite, "Effects", 0, 0, null, 0, 1f, 1f);
                    this.os.effects.AddEffect("gunfire3", 4, (float)(75 + num2), (float)(-27 + num3), 0f, 0f, 1, this.mech.sprite, "Enemies2", -4, 0, null, 0, 1f, 1f);
                    this.os.effects.AddEffect("fireblow", 3, (float)(75 + num2), (float)(-27 + num3), 2f, 0f, 1, this.mech.sprite, "Enemies2", -3, 0, null, 0, 1f, 1f);
                    this.os.BounceCam(5f, 2f);
                    this.missileIndex = (this.missileIndex + 1) % 4;
                    // With the platform active and a missile left, time steps back 2, so the same
                    // case fires again two ticks later and makes a pair.
                    if (!this.shieldPlatformActive || this.chamberedMissiles <= 0)
                    {
                        break;
                    }
                    this.time -= 2;
                    break;
                }
            case 33:
            case 43:
            case 93:
            case 103:
                this.SetMechSprite(14);
                this.gunHatch.SetSprite(this.frames[37]);
                this.gunHatch.SetPos(-8f, -12f);
                // With the platform active, time is set to 103 (num 43), so the next pair fires at
                // num 90. This repeats until FrameEvent shatters the shield, clears the platform
                // and jumps time to 232.
                if (this.shieldPlatformActive)
                {
                    this.chamberedMissiles = 2;
                    this.missileIndex = 0;
                    this.time = 103;
                    break;
                }
                // At num 103 (time 163) with missiles left, time goes back to 103 for another pass
                // through num 90 and 100.
                if (this.time == 163 && this.chamberedMissiles > 0)
                {
                    this.time = 103;
                    break;
                }
                // The volley is spent: jump to num 103 and try a comment.
                if (this.chamberedMissiles <= 0)
                {
                    this.time = 163;
                    this.PlayComment();
                    break;
                }
                break;
            case stopShootTime:
                this.snd.PlayLevelGameSound("GunLidClose", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                this.gunHatch.SetSprite(this.frames[37]);
                break;
            case 243:
                this.gunHatch.SetSprite(this.frames[36]);
                break;
            case 253:
                this.gunHatch.SetSprite(this.frames[35]);
                break;
            case 263:
                this.gunHatch.SetSprite(this.frames[34]);
                break;
            case 330:
                if (!this.shieldAttached)
                {
                    this.playStatus = "newShield";
                }
                else
                {
                    this.playStatus = "stand";
                }
                this.time = 0;
                break;
        }
    }

    /// <summary>
    /// Opens the mortar, launches six shells upward from ticks 145 to 165 and arms mortarTime for
    /// the falling barrage. It closes at 310 and returns to stand at 610 if the shield is intact.
    /// </summary>
    public void DoMortar()
    {
        // A broken shield cuts the mortar short, and the jump matches the closing pose to the
        // current opening pose. Ticks 61–62 go to 317–318, 63–65 to 313–315, 66–68 to 310–312, and
        // anything from 69 to 309 goes straight to 310. Before the cannon opens, time jumps to
        // 1000, past every case.
        if (this.shieldHealth <= 0)
        {
            if (this.time <= 60)
            {
                this.time = 1000;
            }
            else if (this.time < 63)
            {
                this.time += 256;
            }
            else if (this.time < 66)
            {
                this.time += 250;
            }
            else if (this.time < 69)
            {
                this.time += 244;
            }
            else if (this.time < mortarCloseTime)
            {
                this.time = mortarCloseTime;
            }
        }
        switch (this.time)
        {
            case 1:
                if (UnityEngine.Random.value <= 0.05f && !this.snd.PlayerVoiceIsPlaying())
                {
                    base.PlayVoice("TroyComment7", false, true, null);
                }
                else
                {
                    base.PlayVoice("TroyRocketAttack" + this.rocketVoiceIndex, false, true, null);
                    this.rocketVoiceIndex = this.rocketVoiceIndex % 4 + 1;
                }
                break;
            case 60:
                this.mortar.SetActive(true);
                this.mortar.SetSprite(this.frames[122]);
                this.snd.PlayLevelGameSound("MortarOpen", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            case 63:
                this.mortar.SetSprite(this.frames[123]);
                break;
            case 66:
                this.mortar.SetSprite(this.frames[124]);
                break;
            case 69:
                this.mortar.SetSprite(this.frames[125]);
                break;
            case 85:
                this.mortar.SetSprite(this.frames[126]);
                break;
            case 90:
                this.mortar.SetSprite(this.frames[127]);
                break;
            case 95:
                this.mortar.SetSprite(this.frames[128]);
                break;
            case 100:
                this.mortar.SetSprite(this.frames[129]);
                break;
            case 105:
                this.mortar.SetSprite(this.frames[130]);
                break;
            case 110:
                this.mortar.SetSprite(this.frames[131]);
                break;
            case 115:
                this.mortar.SetSprite(this.frames[132]);
                break;
            case 140:
                this.mortar.SetSprite(this.frames[131]);
                break;
            case 145:
                this.mortar.SetSprite(this.frames[130]);
                this.StartShell(this.mech.x - 13f, this.mech.y - 103f);
                // The falling shells start when mortarTime reaches 0, about 20 ticks after this
                // first launch.
                this.mortarTime = -20;
                this.snd.PlayLevelGameSound("MortarFire", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            case 150:
                this.mortar.SetSprite(this.frames[129]);
                this.StartShell(this.mech.x - 18f, this.mech.y - 99f);
                break;
            case 155:
                this.mortar.SetSprite(this.frames[128]);
                this.StartShell(this.mech.x - 23f, this.mech.y - 95f);
                this.StartShell(this.mech.x + 12f, this.mech.y - 102f);
                break;
            case 160:
                this.mortar.SetSprite(this.frames[127]);
                this.StartShell(this.mech.x + 7f, this.mech.y - 98f);
                break;
            case 165:
                this.mortar.SetSprite(this.frames[126]);
                this.StartShell(this.mech.x + 2f, this.mech.y - 94f);
                break;
            case 170:
                this.mortar.SetSprite(this.frames[125]);
                break;
            case mortarCloseTime:
                this.mortar.SetSprite(this.frames[124]);
                this.snd.PlayLevelGameSound("MortarClose", this.mech.x - (float)this.os.GetPlayerCenterX(), 1f);
                break;
            case 313:
                this.mortar.SetSprite(this.frames[123]);
                break;
            case 316:
                this.mortar.SetSprite(this.frames[122]);
                break;
            case 319:
                this.mortar.SetActive(false);
                if (this.shieldHealth > 0)
                {
                    this.PlayComment();
                }
                break;
            // With a broken shield, the mech stays in this state until CheckDropShield takes over.
            case 610:
                if (this.shieldHealth > 0)
                {
                    this.playStatus = "stand";
                    this.time = 0;
                }
                break;
        }
    }

    /// <summary>
    /// Launches a shell up and to the left from the barrel. The start point subtracts one frame of
    /// speed because FrameEvent moves it again this frame. With speed (-3, -5), it is placed at
    /// (inX + 1, inY + 2) and ends this frame at (inX - 2, inY - 3).
    /// </summary>
    public void StartShell(float inX, float inY)
    {
        this.shells[this.shellIndex].SetActive(true);
        this.shells[this.shellIndex].SetSprite(this.frames[133]);
        this.shells[this.shellIndex].speedX = -3f;
        this.shells[this.shellIndex].speedY = -5f;
        this.shells[this.shellIndex].SetPos(inX - 2f - this.shells[this.shellIndex].speedX, inY - 3f - this.shells[this.shellIndex].speedY);
        this.os.effects.AddEffect("smoke4", 6, inX, inY, 0f, 0f, (UnityEngine.Random.value > 0.5f) ? 1 : -1, null, "Effects", 0, UnityEngine.Random.Range(0, 4) * 90, null, 0, 1f, 1f);
        this.shellIndex = (this.shellIndex + 1) % this.shells.Length;
    }

    /// <summary>
    /// Stands up over two poses, then starts a new walk at tick 20.
    /// </summary>
    public void DoStand()
    {
        int num = this.time;
        if (num == 1)
        {
            this.SetMechSprite(13);
            return;
        }
        if (num == 10)
        {
            this.SetMechSprite(12);
            return;
        }
        if (num != 20)
        {
            return;
        }
        this.playStatus = "walk";
        this.time = 0;
    }

    /// <summary>
    /// Reattaches the shield at tick 40 with full health and the bar refilled, then walks again at
    /// tick 80. The platform switch is left unchanged.
    /// </summary>
    public void DoNewShield()
    {
        int num = this.time;
        switch (num)
        {
            case 1:
                this.SetMechSprite(18);
                this.snd.PlayLevelGameSound("ShieldPickup", 0f, 1f);
                return;
            case 10:
                this.SetMechSprite(19);
                return;
            case 20:
                this.SetMechSprite(20);
                return;
            case 30:
                this.SetMechSprite(21);
                return;
            case 40:
                this.shield.SetVisible(true);
                this.shield.SetLayer("Enemies2");
                this.shield.SetSortingOrder(-2);
                this.shield.SetParent(this.mech.GetTransform(), false);
                this.shieldAttached = true;
                this.shieldHealth = this.baseShieldHealth;
                this.UpdateShieldHp();
                this.SetMechSprite(13);
                return;
            case 70:
                this.SetMechSprite(12);
                return;
            case 80:
                this.playStatus = "walk";
                this.time = 0;
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// When a source exists, it swaps in the loop clip and plays it; FrameEvent calls this when the
    /// start clip ends. Otherwise it starts a new source on the non-looping start clip.
    /// </summary>
    public void StartEngineLoop()
    {
        if (this.engineSource != null)
        {
            this.engineSource.clip = this.snd.levelClips["MechEngineLoop"];
            this.engineSource.Play();
            return;
        }
        this.engineSource = this.snd.StartEnemyLoop("MechEngineStart", 0f, "level", 1f, null);
        this.engineSource.loop = false;
    }

    /// <summary>
    /// Stops the engine with its stop clip and drops the reference, so the next StartEngineLoop
    /// begins from the start clip again.
    /// </summary>
    public void StopEngineLoop()
    {
        if (this.engineSource != null)
        {
            this.snd.StopEnemyLoopInstant(this.engineSource, "MechEngineStop");
            this.engineSource = null;
        }
    }

    /// <summary>
    /// Returns the engine source without the stop clip.
    /// </summary>
    public void StopEngineLoopInstant()
    {
        if (this.engineSource != null)
        {
            this.snd.ReturnEnemyLoop(this.engineSource, true);
            this.engineSource = null;
        }
    }

    /// <summary>
    /// Death sequence. At tick 1 the mech is drawn above the level and the rider moves into world
    /// space. At 160 he falls to y 448 over 15 ticks, at 169 he lands, and after 185 the mech fades
    /// out over 40 ticks, reaching alpha 0 at 225.
    /// </summary>
    protected override void DoDying()
    {
        if (this.time == 1)
        {
            this.mech.SetLayer("Menu");
            this.mech.SetSortingOrder(1001);
            this.enemy.SetParent(this.gfx.levelSprite.transform, false);
            this.enemy.SetDir(-1, false);
            // The rider's world x mirrors his offset from the mech, matching how other code in
            // this file reads his position.
            this.SetPos(this.mech.x - (float)this.x, this.mech.y + (float)this.y);
        }
        else if (this.time == 160)
        {
            this.SetPos(this.x, this.y + 29f);
            this.SetAnim("falling", false);
            this.fallEase.Start(this.y, 448f, 15, false, true, false);
        }
        else if (this.time > 160)
        {
            this.enemy.SetPosY(this.fallEase.FrameEvent());
        }
        if (this.time == 169)
        {
            this.SetAnim("landing", false);
        }
        if (this.time > 185)
        {
            this.mech.SetAlpha(1f - (float)(this.time - 185) / 40f);
        }
        base.DoDying();
    }

    /// <summary>
    /// Sets a mech pose. While the shield is attached, each walk, duck and firing pose also gets a
    /// matching shield frame and offset; other poses leave the shield as it is. The gun hatch shows
    /// only in poses 14 and 22, and pose 14 also resets the hatch to its closed frame.
    /// </summary>
    public void SetMechSprite(int id)
    {
        this.mech.SetSprite(this.frames[id]);
        if (this.shieldAttached)
        {
            switch (id)
            {
                case 0:
                    this.shield.SetSprite(this.frames[32]);
                    this.shield.SetPos(65f, -7f);
                    break;
                case 1:
                    this.shield.SetSprite(this.frames[32]);
                    this.shield.SetPos(62f, -3f);
                    break;
                case 2:
                    this.shield.SetSprite(this.frames[33]);
                    this.shield.SetPos(61f, -3f);
                    break;
                case 3:
                    this.shield.SetSprite(this.frames[32]);
                    this.shield.SetPos(62f, -4f);
                    break;
                case 4:
                    this.shield.SetSprite(this.frames[31]);
                    this.shield.SetPos(61f, -4f);
                    break;
                case 5:
                    this.shield.SetSprite(this.frames[30]);
                    this.shield.SetPos(64f, -5f);
                    break;
                case 6:
                    this.shield.SetSprite(this.frames[29]);
                    this.shield.SetPos(65f, -2f);
                    break;
                case 7:
                    this.shield.SetSprite(this.frames[30]);
                    this.shield.SetPos(67f, -2f);
                    break;
                case 8:
                    this.shield.SetSprite(this.frames[31]);
                    this.shield.SetPos(64f, -2f);
                    break;
                case 9:
                    this.shield.SetSprite(this.frames[33]);
                    this.shield.SetPos(63f, -2f);
                    break;
                case 10:
                    this.shield.SetSprite(this.frames[33]);
                    this.shield.SetPos(59f, -3f);
                    break;
                case 11:
                    this.shield.SetSprite(this.frames[33]);
                    this.shield.SetPos(61f, -3f);
                    break;
                case 12:
                    this.shield.SetSprite(this.frames[32]);
                    this.shield.SetPos(70f, -15f);
                    break;
                case 13:
                    this.shield.SetSprite(this.frames[28]);
                    this.shield.SetPos(57f, -4f);
                    break;
                case 14:
                    this.shield.SetSprite(this.frames[28]);
                    this.shield.SetPos(57f, -5f);
                    this.gunHatch.SetSprite(this.frames[34]);
                    this.gunHatch.SetPos(-8f, -12f);
                    break;
                case 22:
                    this.shield.SetSprite(this.frames[28]);
                    this.shield.SetPos(56f, -5f);
                    break;
            }
        }
        if (id == 14 || id == 22)
        {
            this.gunHatch.SetVisible(true);
            return;
        }
        this.gunHatch.SetVisible(false);
    }

    /// <summary>
    /// Applies the computed camera position plus the current camera bounce offsets.
    /// </summary>
    private void DoMoveCam()
    {
        this.camPos = this.GetCamPos(false);
        this.os.camX = this.camPos.x + this.os.camBoingX.FrameEvent();
        this.os.camY = this.camPos.y + this.os.camBoingY.FrameEvent();
    }

    /// <summary>
    /// Follows 50 pixels left of the mech. The follow point moves at most 3 * myRes per frame, then
    /// the camera x is smoothed again. Vertically the view is centred on y 388. With inInstant,
    /// both smoothers are reset to the current values.
    /// </summary>
    protected override Vector2 GetCamPos(bool inInstant = false)
    {
        this.lastX = this.os.LimitSmoothTo(3f * (float)this.myRes, this.lastX, this.mech.x - 50f, 20f, 0.2f);
        this.camPos = this.os.GetCamValues(0, this.lastX, 0f, true, 0.8f, -1f);
        this.smoothCamX = this.os.SmoothTo(this.smoothCamX, this.camPos.x, 8f, 0.2f);
        this.smoothCamPos.x = this.smoothCamX;
        if (inInstant)
        {
            this.lastX = this.mech.x - 50f;
            this.smoothCamX = this.os.camX;
            this.smoothCamPos = this.camPos;
        }
        this.smoothCamPos.y = (float)(388 - this.os.camHeight / 2);
        return this.smoothCamPos;
    }

    /// <summary>
    /// Public access to the protected camera calculation.
    /// </summary>
    public Vector2 GetPublicCamPos(bool inInstant = false)
    {
        return this.GetCamPos(inInstant);
    }

    /// <summary>
    /// Turns the ground tiles at y 400 under the dropped shield to material 1, or back to 0. With
    /// shieldLandX 340, the four points are 381, 365, 349 and 333. Turning it off also clears blood
    /// from 325 to 392.
    /// </summary>
    public void SetShieldPlatformActive(bool inActive)
    {
        this.shieldPlatformActive = inActive;
        if (inActive)
        {
            this.shieldPlatformX = this.shieldLandX;
            this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 4, 400, 1);
            this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 20, 400, 1);
            this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 36, 400, 1);
            this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 52, 400, 1);
            return;
        }
        this.os.flyingObjects.ClearBloodBetween(this.shieldPlatformX - 7 - 8, this.shieldPlatformX + 44 + 8);
        this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 4, 400, 0);
        this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 20, 400, 0);
        this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 36, 400, 0);
        this.os.SetTileMaterialFromLoc(this.shieldPlatformX + 45 - 52, 400, 0);
    }

    /// <summary>
    /// The bar width is 139 units times the health fraction, truncated and then scaled by myRes.
    /// For example, 45 of 90 gives 69.5, truncated to 69. The border hides at zero and sits at the
    /// bar's right end.
    /// </summary>
    public void UpdateShieldHp()
    {
        this.shieldHp.SetScaleX(Mathf.Max((int)((float)(139 * this.shieldHealth) / (float)this.baseShieldHealth) * this.gfx.myRes, 0));
        this.healthBorder.SetActive(this.shieldHealth > 0);
        this.healthBorder.SetPosX(this.shieldHp.x + this.shieldHp.GetTransform().localScale.x);
    }

    /// <summary>
    /// Shows the score at the rider's mirrored world position, 15 pixels up, with an x jitter of
    /// -5..4.
    /// </summary>
    protected override void ShowScorePopup(int inVal)
    {
        this.os.ShowScorePopup(inVal.ToString(), this.mech.x - (float)this.x + (float)UnityEngine.Random.Range(-5, 5), this.mech.y + (float)this.y - 15f, 1, false, null, 10000);
    }

    /// <summary>
    /// An empty override: resuming from a checkpoint runs no extra setup for this boss.
    /// </summary>
    public override void StartFromCheckpoint()
    {
    }
}
