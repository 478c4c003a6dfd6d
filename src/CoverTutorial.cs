/*
 * Drives a scripted cover tutorial built around an armed truck that sits beyond the tutorial area
 * and blocks the way. It waits for a player to cross a trigger line. The first time this happens
 * in a level, it plays a paused, camera-led intro with voices and a demonstration M60 burst. On
 * later passes it goes straight to the "run" state, where the M60 and the rider sprites on the
 * truck fire at players, a moving sign teaches hiding, and voice lines are queued by player
 * position and exposure. FrameEvent animates the rider sprites from flags that DoRun sets. DoDying
 * turns the riders into live EnemyRun corpses in timed blasts, and Kill releases every child
 * object and pooled audio source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoverTutorial : EnemyBase
{
	/// <summary>
	/// Decor sprites owned by the truck, indexed by the constants below: seven riders, then the
	/// cover, the M60 and the door.
	/// </summary>
	private SpriteObject[] objects;

	/// <summary>
	/// Live rider enemies kept inactive at their sprites' positions; they are only woken in
	/// DoDying, and each slot is nulled once it has been used.
	/// </summary>
	private EnemyRun[] riders;
	private EnemyHideControlled[] grunts;

	/// <summary>
	/// World x the camera may not scroll past while GoCam runs, set 30 units left of the truck.
	/// </summary>
	private int cameraHinderX;

	private const int riderHeadbang = 0;
	private const int riderRaise = 1;
	private const int riderBat = 2;
	private const int riderKnife = 3;
	private const int riderPistol = 4;
	private const int riderShotgun = 5;
	private const int riderUzi = 6;
	private const int cover = 7;
	private const int m60 = 8;
	private const int door = 9;

	/// <summary>
	/// Handle returned by os.AddCheckpoint, passed back to os.SetCheckpoint when the intro starts.
	/// </summary>
	private int checkpointId;
    /// <summary>
    /// Guard so AddWall only builds the hidden area and wall tiles once, whether it is reached from
    /// the intro or from StartFromCheckpoint.
    /// </summary>
    private bool useHiddenRect;
    /// <summary>
    /// World x of the column of wall tiles that AddWall retextures.
    /// </summary>
    public const int lockWallX = 4048;

    /// <summary>
    /// Flags set in DoRun to start one firing cycle for the pistol, shotgun and uzi riders;
    /// FrameEvent clears each one when its cycle ends.
    /// </summary>
    private bool pistolFire;
    private bool shotgunFire;
    private bool uziFire;

    private Emoticon emoticon;

    private AudioSource voiceSource;
    private AudioSource screamSource;
    private AudioSource weaponSource;

    /// <summary>
    /// Shot counter for the uzi rider: it counts 1, then reaches 2 and resets to 0, so the vertical
    /// speed alternates between 0 and -0.2.
    /// </summary>
    private int uziBulletver;
    private AudioSource uziSource;

    private PoliceNpc[] police;

	/// <summary>
	/// True only when this playthrough showed the intro; it also silences the scream loop until
	/// returnTime.
	/// </summary>
	private bool cutscene;
	private float shootX = 0f;
	private int bulletVer = 0;
	private bool hitVoicePlayed = false;
	private bool copCommenPlayed = false;

	/// <summary>
	/// Frames since the current M60 burst began, or -1 when the gun is idle.
	/// </summary>
	private int shootTime = -1;

	protected Vector2 camPos;
	protected Vector2 smoothCamPos;

	private Easing camEaseX;
	private Easing camEaseY;

	private float lastX = 0;
	private bool goCam = false;

	private float camX;
	private float camY;
	private float smoothCamX;
	private float smoothCamY;

	private Rect hiddenRect = Rect.zero;

	/// <summary>
	/// World x a player must pass to trigger the tutorial; GetX reports this value instead of the
	/// truck's position.
	/// </summary>
	private const int activationX = 4084;

	/// <summary>
	/// Intro frame at which the wall is added and the camera starts easing back; DoRun also uses it
	/// as the length of the firing cycle.
	/// </summary>
	private const int returnTime = 250;

    private TutorialSign sign;
    /// <summary>
    /// World x of each sign stop, in the order the sign visits them; signIndex reaching 5 ends the
    /// sign sequence.
    /// </summary>
    private int[] signX = { 4170, 4324, 4470, 4614, 4760 };
    private int signIndex = 0;
    /// <summary>
    /// Frames since the current sign stop was cleared, or -1 while waiting for the player to clear
    /// it.
    /// </summary>
    private int signTime = -1;

    /// <summary>
    /// True while PlayVoiceFromAssetBundle is loading a clip, which blocks both PlayVoice and a new
    /// VoiceIsPlaying check.
    /// </summary>
    private bool voiceLoading;
    private int commenStage = 0;
    /// <summary>
    /// Rises while the furthest player stays exposed and falls while anyone hides; reaching 3
    /// triggers a "go for cover" voice line.
    /// </summary>
    private float goForCoverValue = 0;

    public CoverTutorial(Main inMain)
    {
        // The truck's x grows with the view width so it stays just beyond the wider screen.
        // Example: viewWidth 640 gives 5007 + 80 = 5087, so cameraHinderX becomes 5057.
        SetEnemyVars(inMain, 5007 + (inMain.gfx.viewWidth - 480) / 2, 320, 42, 0, 6, false);
        keepActive = true;

        cameraHinderX = (int)x - 30;

        SetHitSize(20, 20, 80);

        camEaseX = new Easing(0);
        camEaseY = new Easing(0);

        // Registers the level clips that later calls fetch by key; PlayVoice(string) indexes
        // snd.levelClips directly, so every voice name passed to it must be added here.
        snd.AddLevelClip("EnemyM60Loop", "Audio/Enemies/Enemies/M60Loop_Enemy");
        snd.AddLevelClip("EnemyM60End", "Audio/Enemies/Enemies/M60End_Enemy");
        snd.AddLevelClip("Shotgun_attack", "Audio/Enemies/Enemies/Enemy3Shotgun");
        snd.AddLevelClip("EnemyUziLoop", "Audio/Enemies/Enemies/Enemy_Uzi_Loop");
        snd.AddLevelClip("EnemyUziEnd", "Audio/Enemies/Enemies/Enemy_Uzi_End");
		snd.AddLevelClip("TaxiScream", "Audio/Enemies/Enemies/TaxiMob");
        snd.AddLevelClip("CoverUziIntro", "Audio/Voices/CoverTutorial/UziIntro");
        snd.AddLevelClip("CoverButterflyIntro", "Audio/Voices/CoverTutorial/ButterflyIntro");
        snd.AddLevelClip("CoverWarCry", "Audio/Voices/CoverTutorial/WarCry");

        // Loads CopCover1 to CopCover4, the four variants DoRun picks from with continueDeaths %
        // 4.
        for (int i = 1; i <= 4; i++)
        {
            snd.AddLevelClip("CopCover" + i, "Audio/Voices/CoverTutorial/CopCover" + i);
        }
        snd.AddLevelClip("CoverWarCry", "Audio/Voices/CoverTutorial/WarCry");

        // Two police NPCs stand in the play area at frame 29. Only police[0] is kept active,
        // because the intro later makes it run into the M60 fire.
        police = new PoliceNpc[2];
        police[0] = new PoliceNpc(main, "29", 4360, (int)y, 1, "none", "none", 40);
        police[1] = new PoliceNpc(main, "1_3", 4308, (int)y, 1, "none", "none", 40);
        os.AddLevelObject(police[0]);
        police[0].SetFrame(29);
        police[0].keepActive = true;
        police[0].body.SetLayer("Enemies2");
        police[0].body.SetSortingOrder(-10);
        police[1].body.SetLayer("Enemies2");
        police[1].body.SetSortingOrder(-10);


        os.AddLevelObject(police[1]);
        police[1].SetFrame(29);

        playStatus = "waitPlayer";
        time = 0;

        // Registers this object as a checkpoint owner, so StartFromCheckpoint is called when play
        // resumes here.
        checkpointId = os.AddCheckpoint(this);
        animate = false;
        enemy.SetSprite(frames[0]);
        enemy.SetSortingOrder(11);
        enemy.SetLayer("Enemies2");
        enemy.SetActive(true);

        // Every child sprite is placed by an offset from the truck's own x and y, so moving the
        // truck moves the whole set.
        objects = new SpriteObject[10];
        objects[8] = new SpriteObject(main, "CTm60", frames[12], (int)x + 17, (int)y - 31, null, "Enemies2", 13);
        objects[7] = new SpriteObject(main, "Cover", frames[6], (int)x - 9, (int)y - 46, null, "Enemies2", 12);
        objects[9] = new SpriteObject(main, "Door", frames[30], (int)x + 30, (int)y, null, "Enemies2", 13);

        objects[0] = new SpriteObject(main, "RiderHeadbang", frames[14], (int)x + 19, (int)y - 99, null, "Enemies2", 12);
        objects[1] = new SpriteObject(main, "RiderRaise", frames[18], (int)x + 8, (int)y - 85, null, "Enemies2", 12);
        objects[2] = new SpriteObject(main, "RiderBat", frames[22], (int)x + 53, (int)y - 90, null, "Enemies2", 12);
        objects[3] = new SpriteObject(main, "RiderKnife", frames[26], (int)x + 111, (int)y - 40, null, "Enemies2", 12);
        objects[4] = new SpriteObject(main, "RiderPistol", frames[31], (int)x + 36, (int)y - 13, null, "Enemies2", 12);
        objects[5] = new SpriteObject(main, "RiderShotgun", frames[38], (int)x + 54, (int)y, null, "Enemies2", 12);
        objects[6] = new SpriteObject(main, "RiderUzi", frames[43], (int)x + 75, (int)y - 61, null, "Enemies2", 12);

        riders = new EnemyRun[7];
        // Each rider enemy starts at its decor sprite's position (with small offsets for some), so
        // swapping sprite for enemy in DoDying looks continuous.
        riders[0] = new EnemyRun(main, (int)objects[0].x + 12, (int)objects[0].y + 11, 4, 2, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
        riders[1] = new EnemyRun(main, (int)objects[1].x, (int)objects[1].y, 1, 2, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
        riders[2] = new EnemyRun(main, (int)objects[2].x, (int)objects[2].y, 7, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
        riders[3] = new EnemyRun(main, (int)objects[3].x - 12, (int)objects[3].y, 6, 2, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
        riders[4] = new EnemyRun(main, (int)objects[4].x, (int)objects[4].y, 1, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
        riders[5] = new EnemyRun(main, (int)objects[5].x, (int)objects[5].y, 3, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
        riders[6] = new EnemyRun(main, (int)objects[6].x + 12, (int)objects[6].y + 5, 2, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);

		grunts = new EnemyHideControlled[2];
		// The two grunts are handed to the level object list, which owns their updates; this class
		// only changes their sprite during the intro.
		grunts[0] = new EnemyHideControlled(main, 4591, (int)y, 1, 0, null, 0, 0, 0, true, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);
		grunts[1] = new EnemyHideControlled(main, 4736, (int)y, 2, 2, "uzi", 37, 0, 0, true, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false);

        for (int i = 0; i < grunts.Length; i++)
        {
            os.AddLevelObject(grunts[i]);
        }

        // The sign starts at the first stop with the down-arrow hint; CheckSign switches it to the
        // "coverUp" graphic after the first stop, which is prepared here for one or two players.
        sign = new TutorialSign(main, 4170, y - 48, "coverDown", "↓");

        main.gfx.GetSignGfx("coverUp", 1, "↑", 4);
        if (main.gameData.players == 2)
        {
            main.gfx.GetSignGfx("coverUp", 2, "↑", 4);
        }

        emoticon = new Emoticon(main, enemy.sprite, 0, -40, "!", null, 2);

        killValue = 0;

        // Picks a random start stage for the voice sequence based on how often the full dialogue
        // has already played. With count n, the chance is sqrt(n * 0.1): n = 0 always starts at
        // stage 0, n = 3 gives about 55%, and n >= 10 nearly always skips to a shootout line
        // (stage 5 to 7).
        commenStage = Mathf.Sqrt(os.GetLevelPersistentInt("CoverTutorialBabbel") * 0.1f) > Random.value ? Random.Range(5, 8) : 0;
    }

    public override bool FrameEvent()
    {
        // Idle loops run 32 frames: case 33 resets time to 0, and the next increment lands on case
        // 1, which restores the first frame. Each frame is held for 8 ticks.
        if (objects[0].isActive)
        {
            switch (++objects[0].time)
            {
                case 1:
                    objects[0].SetSprite(frames[14]);
                    break;
                case 9:
                    objects[0].SetSprite(frames[15]);
                    break;
                case 17:
                    objects[0].SetSprite(frames[16]);
                    break;
                case 25:
                    objects[0].SetSprite(frames[17]);
                    break;
                case 33:
                    objects[0].time = 0;
                    break;
            }
        }

        if (objects[1].isActive)
        {
            switch (++objects[1].time)
            {
                case 1:
                    objects[1].SetSprite(frames[18]);
                    break;
                case 9:
                    objects[1].SetSprite(frames[19]);
                    break;
                case 17:
                    objects[1].SetSprite(frames[20]);
                    break;
                case 25:
                    objects[1].SetSprite(frames[21]);
                    break;
                case 33:
                    objects[1].time = 0;
                    break;
            }
        }

        // The bat rider holds its first frame for 59 ticks, then swings through three quick
        // frames, for a 79-tick loop.
        if (objects[2].isActive)
        {
            switch (++objects[2].time)
            {
                case 1:
                    objects[2].SetSprite(frames[22]);
                    break;
                case 60:
                    objects[2].SetSprite(frames[23]);
                    break;
                case 67:
                    objects[2].SetSprite(frames[24]);
                    break;
                case 74:
                    objects[2].SetSprite(frames[25]);
                    break;
                case 80:
                    objects[2].time = 0;
                    break;
            }
        }

        if (objects[3].isActive)
        {
            switch (++objects[3].time)
            {
                case 1:
                    objects[3].SetSprite(frames[26]);
                    break;
                case 9:
                    objects[3].SetSprite(frames[27]);
                    break;
                case 17:
                    objects[3].SetSprite(frames[28]);
                    break;
                case 25:
                    objects[3].SetSprite(frames[29]);
                    break;
                case 33:
                    objects[3].time = 0;
                    break;
            }
        }

        if (objects[4].isActive)
        {
            // One pistol cycle fires a single bullet at tick 10 (with shell, muzzle flash and
            // sound), then clears pistolFire at tick 43, and the idle loop restarts from tick 1.
            if (pistolFire)
            {
                switch (++objects[4].time)
                {
                    case 1:
                        objects[4].SetSprite(frames[31]);
                        break;
                    case 10:
                        objects[4].SetSprite(frames[35]);
                        os.AddEnemyBullet(0, objects[4].x - 19, objects[4].y - 16, -10, .6f, -1, 1000, os.gameValues.GetEnemyWeaponPower("pistol"), true, 1, true);
                        os.flyingObjects.StartShell(2, objects[4].x - 10, objects[4].y - 16, 1.5f + Random.value * 1f, -(1.5f + Random.value * 2));
                        os.effects.AddEffect("gunfire1", 3, -17, -16, 0, 0, -1, objects[4].sprite, "Effects");
                        snd.PlayGameSound("EnemyPistol", objects[4].x - os.GetPlayerCenterX());
                        break;
                    case 20:
                        objects[4].SetSprite(frames[36]);
                        break;
                    case 24:
                        objects[4].SetSprite(frames[37]);
                        break;
                    case 30:
                        objects[4].SetSprite(frames[33]);
                        break;
                    case 43:
                        objects[4].time = 0;
                        pistolFire = false;
                        break;
                }
            }
            else
            {
                switch (++objects[4].time)
                {
                    case 1:
                        objects[4].SetSprite(frames[31]);
                        break;
                    case 9:
                        objects[4].SetSprite(frames[32]);
                        break;
                    case 17:
                        objects[4].SetSprite(frames[33]);
                        break;
                    case 25:
                        objects[4].SetSprite(frames[34]);
                        break;
                    case 33:
                        objects[4].time = 0;
                        break;
                }
            }
        }

        // An uzi cycle fires six shots (ticks 11 to 36). The first shot starts a shared looping
        // sound that is stopped with an end clip at tick 39. The flag clears at tick 90, so 51
        // quiet ticks follow each burst.
        if (objects[6].isActive)
        {
            if (uziFire)
            {
                switch (++objects[6].time)
                {
                    case 1:
                        objects[6].SetSprite(frames[48]);
                        break;
                    case 11:
                    case 17:
                    case 23:
                    case 29:
                    case 31:
                    case 36:
                        if (uziSource == null)
                        {
                            uziSource = snd.StartEnemyLoop("EnemyUziLoop", x - os.GetPlayerCenterX());
                        }
                        objects[6].SetSprite(frames[49]);
                        float bulletHor = 0;
                        ++uziBulletver;
                        if (uziBulletver == 2)
                        {
                            uziBulletver = 0;
                            bulletHor = (uziBulletver % 3) * .3f - .2f;
                        }
                        os.AddEnemyBullet(0, objects[6].x - 17, objects[6].y - 8, -10, bulletHor, -1, 1002, os.gameValues.GetEnemyWeaponPower("uzi"), true, 1, true);
                        os.flyingObjects.StartShell(2, objects[6].x - 6, objects[6].y - 9, 1.5f + Random.value * 1f, -(1.5f + Random.value * 2));
                        os.effects.AddEffect("gunfire1", 2, -14, -10, 0, 0, -1, objects[6].sprite, "Effects");
                        break;
                    case 14:
                    case 20:
                    case 26:
                    case 32:
                    case 34:
                        objects[6].SetSprite(frames[47]);
                        break;
                    case 39:
                        objects[6].SetSprite(frames[47]);
                        snd.StopEnemyLoop(uziSource, "EnemyUziEnd", objects[6].x - os.GetPlayerCenterX());
                        uziSource = null;
                        break;
                    case 90:
                        objects[6].time = 0;
                        uziFire = false;
                        break;
                }
            }
            else
            {
                switch (++objects[6].time)
                {
                    case 1:
                        objects[6].SetSprite(frames[43]);
                        break;
                    case 9:
                        objects[6].SetSprite(frames[44]);
                        break;
                    case 17:
                        objects[6].SetSprite(frames[45]);
                        break;
                    case 25:
                        objects[6].SetSprite(frames[46]);
                        break;
                    case 33:
                        objects[6].time = 0;
                        break;
                }
            }
        }

        if (objects[5].isActive)
        {
            // The shotgun rider only animates while shotgunFire is set. At tick 18 it fires three
            // pellets with vertical speeds -0.5, 0 and 0.5, at tick 58 it ejects a shell, and at
            // tick 69 it returns to rest.
            if (shotgunFire)
            {
                switch (++objects[5].time)
                {
                    case 1:
                        objects[5].SetSprite(frames[39]);
                        break;
                    case 11:
                        objects[5].SetSprite(frames[40]);
                        break;
                    case 18:
                        objects[5].SetSprite(frames[41]);
                        float sx = objects[5].x - 12;
                        float sy = objects[5].y - 16;
                        os.AddEnemyBullet(0, sx, sy, -10, -0.5f, -1, 1001, 1, true, 1, true);
                        os.AddEnemyBullet(0, sx, sy, -10, 0, -1, 1001, 1, true, 1, true);
                        os.AddEnemyBullet(0, sx, sy, -10, 0.5f, -1, 1001, 1, true, 1, true);
                        os.effects.AddEffect("gunfire2", 3, -11, -15, 0, 0, -1, objects[5].sprite, "Effects");
                        snd.PlayLevelGameSound("Shotgun_attack", objects[5].x - os.GetPlayerCenterX());
                        break;
                    case 22:
                        objects[5].SetSprite(frames[38]);
                        break;
                    case 31:
                        objects[5].SetSprite(frames[39]);
                        break;
                    case 39:
                        objects[5].SetSprite(frames[40]);
                        break;
                    case 58:
                        objects[5].SetSprite(frames[42]);
                        os.flyingObjects.StartShell(1, objects[5].x, objects[5].y - 15, 1.5f + Random.value * 1f, -(1.5f + Random.value * 2));
                        break;
                    case 69:
                        objects[5].SetSprite(frames[38]);
                        objects[5].time = 0;
                        shotgunFire = false;
                        break;
                }
            }
        }
        DoGrunts();

        // After the base update, the M60 and cover sprites copy the truck's material and colour,
        // so any effect base applied to the truck this frame also shows on them.
        if (base.FrameEvent())
        {
            objects[8].renderer.material = enemy.renderer.material;
            objects[7].renderer.material = enemy.renderer.material;

            objects[8].renderer.color = enemy.renderer.color;
            objects[7].renderer.color = enemy.renderer.color;

            return true;
        }
        return false;
    }

    public void DoGrunts()
    {
    }

    /// <summary>
    /// Tears down everything this object created: the sign, the emoticon, all decor sprites, any
    /// unused rider enemies (slots already spent in DoDying are null and skipped), the police, and
    /// all four pooled audio sources, before the base Kill runs.
    /// </summary>
    public override void Kill()
    {
        os.RemoveMoveObject(this);

        if (sign != null)
        {
            sign.Kill();
            sign = null;
        }

        if (emoticon != null)
        {
            emoticon.Kill();
            emoticon = null;
        }

        if (objects != null)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].Kill();
            }
            objects = null;
        }

        if (riders != null)
        {
            for (int i = 0; i < riders.Length; i++)
            {
                if (riders[i] != null)
                {
                    riders[i].Kill();
                }
            }
            riders = null;
        }

        grunts = null;


        if (police != null)
        {
            for (int i = 0; i < police.Length; i++)
            {
                police[i].Kill();
            }
            police = null;
        }

        if (uziSource != null)
        {
            snd.ReturnEnemyLoop(uziSource);
            uziSource = null;
        }
        if (weaponSource != null)
        {
            snd.ReturnEnemyLoop(weaponSource);
            weaponSource = null;
        }

        if (screamSource != null)
        {
            snd.ReturnEnemyLoop(screamSource);
            screamSource = null;
        }

        if (voiceSource != null)
        {
            snd.ReturnEnemyLoop(voiceSource);
            voiceSource = null;
        }

        base.Kill();
    }

    /// <summary>
    /// The truck can only be hurt while it is near the visible screen. The off test and the on test
    /// pass different third arguments (20 and 10) to os.IsObjectInVisibleScreenRange.
    /// </summary>
    protected override void DoPlay()
    {
        if (canBeHurt && !os.IsObjectInVisibleScreenRange(x, y, 20, 40))
        {
            SetCanBeHurt(false);
        }
        else if (!canBeHurt && os.IsObjectInVisibleScreenRange(x, y, 10, 40))
        {
            SetCanBeHurt(true);
        }

        switch (playStatus)
        {
            case "waitPlayer":
                DoWaitPlayer();
                break;
            case "intro":
                DoIntro();
                break;
            case "run":
                DoRun();
                break;
        }

        // The scream loop is created on first use and kept for the object's life; only its pan and
        // volume change each frame.
        if (screamSource == null)
        {
            screamSource = snd.StartEnemyLoop("TaxiScream", x - os.GetPlayerCenterX());
        }
        // Pan follows the truck's offset from the camera centre in world units (camX / myRes +
        // camWidth / 2), scaled by 500 and clamped to ±0.9; for example, 250 units right of centre
        // gives 0.5.
        screamSource.panStereo = Mathf.Clamp((x - (os.camX / myRes + os.camWidth / 2)) / 500, -0.9f, 0.9f);

        // Silent while waiting for the player. Otherwise the volume fades with distance, using a
        // last argument of 0 during the intro before returnTime and 0.3 after it.
        screamSource.volume = playStatus == "waitPlayer" ? 0 : snd.GetDistanceVolume(x - (os.camX / myRes + os.camWidth / 2), 450, 1.3f, cutscene && time < returnTime ? 0 : 0.3f);

        if (voiceSource != null)
        {
            // PlayVoice starts the voice at volume 0, and this line raises it to at least 0.7
            // every frame, with the same pan as the scream.
            voiceSource.volume = Mathf.Max(screamSource.volume, 0.7f);
            voiceSource.panStereo = screamSource.panStereo;
        }

        if (goCam)
        {
            GoCam();
        }
    }

    /// <summary>
    /// Stops the M60, returns the scream and voice sources, and removes the truck from the
    /// move-object list, so CheckMoveObject no longer holds players back. All of this happens
    /// before the base dying logic starts DoDying.
    /// </summary>
    protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
    {
        StopShoot();

        if (screamSource != null)
        {
            snd.ReturnEnemyLoop(screamSource);
            screamSource = null;
        }

        if (voiceSource != null)
        {
            snd.ReturnEnemyLoop(voiceSource);
            voiceSource = null;
        }

        os.RemoveMoveObject(this);

        base.StartDying(inVer, inVal, inDir);

    }

    /// <summary>
    /// A small blast at the given point, plus two pieces of spinning debris. The debris starts at
    /// the truck's x, not at inX, with random sideways speed between -3 and 3 and upward speed
    /// between -5 and -3.
    /// </summary>
    public void VisualExplosion(int inX, int inY)
    {
        os.StartBigExplosion(inX, inY, 2, 0, 0, "Walls");
        os.flyingObjects.StartLargeDebris(new Sprite[] { frames[65], frames[66], frames[67], frames[68], frames[69], frames[70] },
            x, inY - 20, Random.Range(-3f, 3f), Random.Range(-5f, -3f), Random.value > .5f ? -1 : 1, 0, 8).SetAnimation(4, true, true).SetLayer("Effects", 15);

        os.flyingObjects.StartLargeDebris(new Sprite[] { frames[71], frames[72], frames[73], frames[74], frames[75], frames[76] },
            x, inY - 20, Random.Range(-3f, 3f), Random.Range(-5f, -3f), Random.value > .5f ? -1 : 1, 0, 8).SetAnimation(4, true, true).SetLayer("Effects", 15);
    }

    /// <summary>
    /// Destruction runs on a 20-frame stagger: blasts at frames 1, 21, 41 and 61 free two riders
    /// each (from 21 on), and the final blast at 81 frees the last rider, throws the door and
    /// scatters debris.
    /// </summary>
    protected override void DoDying()
    {
        switch (time)
        {
            case 1:
                VisualExplosion((int)x - 27, (int)y - 20);
                break;
            case 21:
                VisualExplosion((int)x + 20, (int)y - 65);

                // Each freed rider hides its decor sprite, is activated and started, takes the
                // truck's kill attribution so the kill is credited to the same source, and is sent
                // flying with a "bomb" death. Its slot is then nulled so Kill will not kill it
                // again.
                objects[1].SetActive(false);
                os.ActivateObject(riders[1]);
                riders[1].ActivateObject();
                riders[1].StartEnemy();
                riders[1].killSource = killSource;
                riders[1].killType = killType;
                riders[1].killWeapon = killWeapon;
                riders[1].StartEnemyDying(-2, 2, "bomb", true);
                riders[1] = null;

                objects[2].SetActive(false);
                os.ActivateObject(riders[2]);
                riders[2].ActivateObject();
                riders[2].StartEnemy();
                riders[2].killSource = killSource;
                riders[2].killType = killType;
                riders[2].killWeapon = killWeapon;
                riders[2].StartEnemyDying(.5f, 2.5f, "bomb", true);
                riders[2] = null;
                break;

            case 41:
                VisualExplosion((int)x + 35, (int)y - 10);

                objects[4].SetActive(false);
                os.ActivateObject(riders[4]);
                riders[4].ActivateObject();
                riders[4].StartEnemy();
                riders[4].killSource = killSource;
                riders[4].killType = killType;
                riders[4].killWeapon = killWeapon;
                riders[4].StartEnemyDying(-2, 3, "bomb", true);
                riders[4] = null;

                objects[5].SetActive(false);
                os.ActivateObject(riders[5]);
                riders[5].ActivateObject();
                riders[5].StartEnemy();
                riders[5].killSource = killSource;
                riders[5].killType = killType;
                riders[5].killWeapon = killWeapon;
                riders[5].StartEnemyDying(2, 2.5f, "bomb", true);
                riders[5] = null;
                break;
            case 61:
                VisualExplosion((int)x + 85, (int)y - 25);

                objects[3].SetActive(false);
                os.ActivateObject(riders[3]);
                riders[3].ActivateObject();
                riders[3].StartEnemy();
                riders[3].killSource = killSource;
                riders[3].killType = killType;
                riders[3].killWeapon = killWeapon;
                riders[3].StartEnemyDying(2, 3, "bomb", true);
                riders[3] = null;

                objects[6].SetActive(false);
                os.ActivateObject(riders[6]);
                riders[6].ActivateObject();
                riders[6].StartEnemy();
                riders[6].killSource = killSource;
                riders[6].killType = killType;
                riders[6].killWeapon = killWeapon;
                riders[6].StartEnemyDying(1.5f, 3.5f, "bomb", true);
                riders[6] = null;
                break;
            case 81:
                os.ActivateObject(riders[0]);
                riders[0].lastThrow = os.gameTime;
                riders[0].ActivateObject();
                riders[0].StartEnemy();
                riders[0].killSource = killSource;
                riders[0].killType = killType;
                riders[0].killWeapon = killWeapon;
                riders[0].StartEnemyDying(-1.5f, 2, "bomb", true);
                riders[0] = null;

                // The door sprite is hidden and relaunched as a single piece of debris at its own
                // position.
                objects[9].SetActive(false);
                os.flyingObjects.StartLargeDebris(new Sprite[] { objects[9].GetSprite() }, objects[9].x, objects[9].y, -.5f, -4, 1).SetLayer("Enemies1");

                os.BounceCam(5, 20);
                os.StartBigExplosion(x + 20, y, 1);
                enemy.SetSprite(frames[1]);
                // Hides every decor sprite, including the cover and M60, since the truck sprite
                // has just switched to its wreck frame.
                for (int o = 0; o < objects.Length; o++)
                {
                    objects[o].SetActive(false);
                }
                for (int i = 0; i < 4; i++)
                {
                    os.flyingObjects.StartLargeDebris(new Sprite[] { frames[50], frames[51], frames[52], frames[53], frames[54], frames[55], frames[56], frames[57] },
                        x + 20, y - 30, Random.Range(-3f, 3f), Random.Range(-5f, -3f), Random.value > .5f ? -1 : 1, Random.Range(0, 2), 8, 13, .4f).SetAnimation(7, true, true).SetSortingOrder(Random.Range(5, 20));

                    os.flyingObjects.StartLargeDebris(new Sprite[] { frames[58], frames[59], frames[60], frames[61], frames[62], frames[63], frames[64] },
                        x + 20, y - 30, Random.Range(-3f, 3f), Random.Range(-5f, -3f), Random.value > .5f ? -1 : 1, 1000, 4, 4, .5f).SetAnimation(6, true, true).SetSortingOrder(Random.Range(5, 20));
                }

                for (int i = 0; i < 8; i++)
                {
                    os.flyingObjects.StartLargeDebris(new Sprite[] { frames[65], frames[66], frames[67], frames[68], frames[69], frames[70] },
                        x + 20, y - 30, Random.Range(-3f, 3f), Random.Range(-5f, -3f), Random.value > .5f ? -1 : 1, Random.Range(0, 2), 2, 2, .6f).SetAnimation(4, true, true).SetSortingOrder(Random.Range(5, 20));

                    os.flyingObjects.StartLargeDebris(new Sprite[] { frames[71], frames[72], frames[73], frames[74], frames[75], frames[76] },
                        x + 20, y - 30, Random.Range(-3f, 3f), Random.Range(-5f, -3f), Random.value > .5f ? -1 : 1, 0, 8, 0, 0).SetAnimation(4, true, true).SetSortingOrder(Random.Range(5, 20));
                }
                // Holds generic comments for 120 frames and schedules a random player's
                // "EncounterHoodlums" line after the same delay, so the debris sound at frame 120
                // and the voice line line up.
                snd.SetGenericCommentTime(120);
                os.GetRandomPlayer().StartVoiceDelayed("special", "EncounterHoodlums", 120, true, -0.5f, 0.5f);
                break;
            case 120:
                snd.PlayGameSound("DebrisMetal", 0.4f, 1);
                break;
        }
    }

    private void DoWaitPlayer()
	{
        // A player who is already past 4484 before reaching the trigger skips the tutorial. This
        // sets status, not playStatus.
        if (CheckStartAction(4484))
        {
            status = "skipped";
            time = 0;
            return;
        }
		// The first trigger in a level shows the intro. The persistent flag is added immediately,
		// so any retry in the same level goes straight to StartRun, and only the intro path sets
		// the checkpoint.
		if(CheckStartAction(activationX))
		{
			// start tutorial
			cutscene = !os.levelPersistentFlags.Contains("CoverTutorialIntro");
            if (cutscene)
            {
                os.levelPersistentFlags.Add("CoverTutorialIntro");
            }

            if (cutscene)
            {
                os.SetCheckpoint(checkpointId, false, false);
                playStatus = "intro";
                time = 0;
            }
            else
            {
                StartRun();
            }
        }
	}

	private void DoIntro()
	{
		// Intro frame 1 pauses the game, locks input, hands the camera to this object, fades in
		// the black bars, and starts a 180-frame pan that centres on x - 60 but is clamped so it
		// never passes the level's right edge.
		if(time == 1)
		{
			camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
			os.ResetPlayersKeys();
			os.PauseGame(this, true);
			os.SetMoveOK(false, true);
			os.objectMoveCam = true;

            main.GetBlackbars().FadeIn(null, 30);

			camEaseX.Start((int)os.camX, Mathf.Min((int)((x - 60) * myRes - gfx.screenWidth / 2), gfx.levelWidth*myRes - gfx.screenWidth), 180, false, false, false);
			camEaseY.Start((int)os.camY, (int)os.camY, 180, false, false, false);

            // Swaps the cover to its intro pose, hides the M60 until its rise animation, and sets
            // the grunts to frame 29 for the cutscene.
            objects[7].SetSprite(frames[2]);
            objects[8].SetSprite(null);

            for(int i=0;i<grunts.Length;i++)
            {
                if (grunts[i] != null)
                    grunts[i].SetSprite(29);
            }
		}
        if (time == 150)
        {
            PlayVoice("CoverUziIntro", 6, true, main.gameText.GetSubtitle("tutorialCoverUzi"));
        }

		// At frame 180 the players walk to the trigger line. With two players, whoever is further
		// right takes 4089 and the other 4079, so their paths don't cross.
		if(time == 180 )
		{
			if(os.playerOnA && os.playerOnB)
			{
				if (os.player.locX > os.playerB.locX)
				{
					os.player.MoveToPoint(4089, y, 1);
					os.playerB.MoveToPoint(4079, y, 1);
				}
				else
				{
					os.player.MoveToPoint(4079, y, 1);
					os.playerB.MoveToPoint(4089, y, 1);
				}
			}
			else
			{
				if (os.playerOnA)
				{
					os.player.MoveToPoint(activationX, y, 1);
				}
				if (os.playerOnB)
				{
					os.playerB.MoveToPoint(activationX, y, 1);
				}
			}
		}

		// Camera position in the intro comes only from the easing values plus any bounce offset,
		// which works because objectMoveCam was set on frame 1.
		os.camX = camEaseX.FrameEvent() + os.camBoingX.FrameEvent();
		os.camY = camEaseY.FrameEvent() + os.camBoingY.FrameEvent();

        if (time == 224)
        {
            PlayVoice("CoverButterflyIntro", 3, true, main.gameText.GetSubtitle("tutorialCoverButterFly"));
        }

		// Cover animation on frames 170, 175, 180 and 185, with a reload sound on the first.
		switch(time - 170)
		{
			case 0:
				objects[7].SetSprite(frames[3]);
                snd.PlayGameSound("ReloadRifles", 0, 1);
				break;
			case 5:
				objects[7].SetSprite(frames[4]);
				break;
			case 10:
				objects[7].SetSprite(frames[5]);
				break;
			case 15:
				objects[7].SetSprite(frames[6]);
				break;
		}

		// The M60 rises over frames 216 to 236, 4 frames per step, ending on its rest sprite 10
		// frames before it fires.
		switch(time - 246)
		{
			case -30:
				objects[8].SetSprite(frames[7]);
				break;
			case -26:
				objects[8].SetSprite(frames[8]);
				break;
			case -22:
				objects[8].SetSprite(frames[9]);
				break;
			case -18:
				objects[8].SetSprite(frames[10]);
				break;
			case -14:
				objects[8].SetSprite(frames[11]);
				break;
			case -10:
				objects[8].SetSprite(frames[12]);
				break;
		}

		// The demo burst starts at 246 and stops once shootTime reaches 32, so DoShoot fires at
		// shootTime 1, 9, 17 and 25: four rounds.
		if(time == 246)
		{
			StartShoot();
		}
		if(shootTime >= 32)
		{
			StopShoot();
		}
		else if(shootTime >= 0)
		{
			DoShoot();
		}

		// At returnTime the wall goes up and the camera eases back over 160 frames toward the
		// normal player camera; after that frame the easing end value is refreshed every frame,
		// since that target can move.
		if(time == returnTime)
		{
			AddWall();

            camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
			camEaseX.Start((int)os.camX, (int)camPos.x, 160, false, false, false);
			camEaseY.Start((int)os.camY, (int)camPos.y, 160, false, false, false);
		}

		if(time == 290)
		{
			// police[0] gets health equal to four M60 hits and starts running. It is stepped by
			// hand here whenever gameStatus is not "play".
			police[0].SetCanBeHurt(true);
			police[0].status = "run";
			police[0].time = 0;
			police[0].health = main.gameValues.GetEnemyWeaponPower("m60") * 4;
			police[0].startHealth = police[0].health;
		}
		if(time > returnTime)
		{
			camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
			camEaseX.UpdateEndValue(camPos.x);
			camEaseY.UpdateEndValue(camPos.y);
			if(os.gameStatus != "play")
			{
				police[0].FrameEvent();
			}
		}
		// Control is handed back at 390, and the run state starts 20 frames later at 410.
		if(time == 390)
		{
			os.UnPauseGame();
			os.SetMoveOK(true, true);
			main.GetBlackbars().FadeOut(null, 30);
		}

		if(time == 410)
		{
			StartRun();
		}
	}

	/// <summary>
	/// Releases the camera and enters the run state. time starts at 120, which puts the first
	/// scheduled burst 81 frames away (when time % 250 exceeds 200). The truck is registered as a
	/// move object, so CheckMoveObject applies.
	/// </summary>
	private void StartRun()
	{
		os.objectMoveCam = false;
		playStatus = "run";
		time = 120;
		isHostile = true;
		SetCanBeHurt(true);
		os.AddMoveObject(this);
	}

	private void DoRun()
	{
        // One cop comment per life, chosen by continueDeaths % 4 (for example, 6 deaths plays
        // CopCover3). It only plays once no player or truck voice is playing and the closest
        // player is past 4220.
        if (!copCommenPlayed && !snd.PlayerVoiceIsPlaying() && (voiceSource == null || !voiceSource.isPlaying) && os.GetClosestPlayer(x, y).locX > 4220)
        {
            police[1].PlayVoice("CopCover" + (1 + (os.continueDeaths % 4)));
            copCommenPlayed = true;
        }

        // Plays one of UziHit1 to UziHit3 once police[0] has been dead for more than 30 frames.
        if (!hitVoicePlayed && police[0].status == "dead" && police[0].time > 30)
        {
            PlayVoiceAsync("UziHit" + Random.Range(1, 4), 6);
            hitVoicePlayed = true;
        }

        Player furthestPlayer = os.GetFurthestPlayer(x, y);

        // Exposure meter: 0 while the furthest player is left of 4424. After that it drops 0.01
        // per frame while any player hides and rises 0.01 otherwise, clamped to -0.5 to 4, so from
        // 0 it takes 300 exposed frames to reach 3.
        goForCoverValue = furthestPlayer.locX < 4424 ? 0 : ((os.playerOnA && os.player.hideVal > 0) || (os.playerOnB && os.playerB.hideVal > 0)) ? goForCoverValue - .01f :
                goForCoverValue + .01f;
        goForCoverValue = Mathf.Clamp(goForCoverValue, -.5f, 4);
            
        // With every player down or absent, the truck plays its war cry whenever its voice is
        // free, and the other voice branches are skipped.
        if ((!os.playerOnA || os.player.health <= 0) && (!os.playerOnB || os.playerB.health <= 0))
        {
            if (!VoiceIsPlaying())
                PlayVoice("CoverWarCry", -1, false);
        }
        else if (goForCoverValue >= 3)
        {
            // The cover prompt plays only if os.CheckGotShot finds nothing in the 200-unit box
            // ahead of the furthest player. Resetting to -0.5 means the next prompt needs at least
            // 350 exposed frames.
            if (os.CheckGotShot(3, furthestPlayer.locX, furthestPlayer.locX + 200, furthestPlayer.locY - 43, furthestPlayer.locY + 5, false) == null)
            {
                snd.PlayPlayerLevelClip(furthestPlayer, "special", false, true, true, "GoForCover" + Random.Range(1, 6));
                goForCoverValue = -0.5f;
            }
        }
        else if (!snd.PlayerVoiceIsPlaying())
        {
            // Stages 0 to 4 play a fixed Uzi and ButterFly dialogue, gated by player position and
            // by the previous line finishing. Lines use player A's character if A is in play,
            // otherwise B's.
            switch (commenStage)
            {
                case 0:
                    if (player.locX > 4530)
                    {
                        if(os.playerOnA)
                        {
                            PlayVoiceAsync("Uzi" + main.game.player.character.ToString() + "1", 6);
                        }
                        else if(os.playerOnB)
                        {
                            PlayVoiceAsync("Uzi" + main.game.playerB.character.ToString() + "1", 6);
                        }
                        commenStage++;
                    }
                    break;

                case 1:
                    if (!VoiceIsPlaying())
                    {
                        if (os.playerOnA)
                        {
                            PlayVoiceAsync("ButterFly" + main.game.player.character.ToString() + "1", 3);
                        }
                        else if (os.playerOnB)
                        {
                            PlayVoiceAsync("ButterFly" + main.game.playerB.character.ToString() + "1", 3);
                        }
                        // Counting the completed opening exchange feeds the constructor's chance
                        // of skipping straight to the shootout lines next time.
                        os.AddLevelPersistentInt("CoverTutorialBabbel", 1);
                        commenStage++;
                    }
                    break;

                case 2:
                    if (player.locX > 4690 && !VoiceIsPlaying() )
                    {
                        if (os.playerOnA)
                        {
                            PlayVoiceAsync("Uzi" + main.game.player.character.ToString() + "2", 6);
                        }
                        else if (os.playerOnB)
                        {
                            PlayVoiceAsync("Uzi" + main.game.playerB.character.ToString() + "2", 6);
                        }
                        commenStage++;
                    }
                    break;
                case 3:
                    if (!VoiceIsPlaying())
                    {
                        if (os.playerOnA)
                        {
                            PlayVoiceAsync("ButterFly" + main.game.player.character.ToString() + "2", 3);
                        }
                        else if (os.playerOnB)
                        {
                            PlayVoiceAsync("ButterFly" + main.game.playerB.character.ToString() + "2", 3);
                        }
                        commenStage++;
                    }
                    break;
                case 4:
                    if (!VoiceIsPlaying())
                    {
                        if (os.playerOnA)
                        {
                            PlayVoiceAsync("Uzi" + main.game.player.character.ToString() + "3", 6);
                        }
                        else if (os.playerOnB)
                        {
                            PlayVoiceAsync("Uzi" + main.game.playerB.character.ToString() + "3", 6);
                        }
                        commenStage++;
                    }
                    break;
                // From stage 5 on, it cycles UziShootout1 to 3 with (stage - 5) % 3 + 1 (5 gives
                // 1, 7 gives 3, 8 gives 1 again), and also waits for snd.CheckAnyCommentTime(2).
                default:
                    if (player.locX > 4690 && !VoiceIsPlaying() && snd.CheckAnyCommentTime(2))
                    {
                        PlayVoiceAsync("UziShootout" + ((commenStage - 5) % 3 + 1), 6);
                        commenStage++;
                    }
                    break;
            }
        }

        // A burst starts when the truck is hurtable and either time % 250 is above 200 (a 49-frame
        // window each cycle) or the player is within 100 units plus hitLeft of the truck.
        // Otherwise a running burst is stopped once it has lasted 40 frames.
        if (canBeHurt && (time % returnTime > 200 || player.locX > x - 100 - hitLeft))
        {
            if (shootTime == -1)
            {
                StartShoot();
            }
        }
        else if (shootTime >= 40)
        {
            StopShoot();
        }

        if (shootTime >= 0)
        {
            DoShoot();
        }

        // Once the player is past the midpoint between the trigger line and the truck (about 4585
        // when x is 5087), the riders join each burst: the uzi at shootTime 1, the shotgun at 5
        // and the pistol at 25.
        if (player.locX > (x + activationX) / 2)
        {
            switch(shootTime)
            {
                case 1:
                    uziFire = true;
                    objects[6].time = 0;
                    break;
                case 5:
                    shotgunFire = true;
                    objects[5].time = 0;
                    break;
                case 25:
                    pistolFire = true;
                    objects[4].time = 0;
                    break;
            }
        }

        CheckShot();
        sign.FrameEvent();
        CheckSign();
	}

    /// <summary>
    /// A sign stop is cleared by reaching signX - 32 while hiding, or by passing signX + 32. Forty
    /// frames later the sign moves to the next stop. The first move also switches it to the up
    /// arrow, and moves stop after the fifth stop.
    /// </summary>
    private void CheckSign()
    {
        if (signIndex < signX.Length && signTime == -1)
        {
            if (CheckStartActionCover(signX[signIndex] - 32) || CheckStartAction(signX[signIndex] + 32))
            {
                signTime = 0;
            }
        }
        if (signTime >= 0)
        {
            signTime++;
            if (signTime == 40)
            {
                if (signIndex == 0)
                {
                    sign.ChangeSign("coverUp", "↑");
                }
                signIndex++;
                signTime = -1;
                if (signIndex < signX.Length)
                {
                    sign.SetPos(signX[signIndex], y - 54);
                }
            }
        }
        // Each player's prompt shows while the sign is settled and that player is either not
        // hiding or still left of the current stop.
        sign.interactOn = signIndex < signX.Length && signTime == -1 && os.playerOnA && (os.player.hideVal == 0 || os.player.locX < signX[signIndex]);
        sign.interactOn2 = signIndex < signX.Length && signTime == -1 && os.playerOnB && (os.playerB.hideVal == 0 || os.playerB.locX < signX[signIndex]);
    }

	/// <summary>
	/// Only starts the loop sound. Panning then comes from DoShoot, and StopShoot is the only place
	/// that ends the loop and resets shootTime.
	/// </summary>
	private void StartShoot()
	{
		shootTime = 0;
		weaponSource = snd.StartEnemyLoop("EnemyM60Loop", 0);
	}

	private void StopShoot()
	{
		shootTime = -1;
		objects[8].SetSprite(frames[12]);
		if(weaponSource != null)
		{
			snd.StopEnemyLoop(weaponSource, "EnemyM60End", shootX - os.GetPlayerCenterX());
			weaponSource = null;
		}
	}

	/// <summary>
	/// Advances a burst one frame. Bullets spawn at shootX, which is 300 units ahead of the player
	/// or 25 units past the right screen edge (whichever is further) but never beyond the muzzle at
	/// x - 17. Example: a player at 4500 with the screen edge at 4600 gives max(4800, 4625) = 4800.
	/// </summary>
	private void DoShoot()
	{
		shootTime++;

		shootX = Mathf.Min(Mathf.Max(player.locX + 300, os.camX / myRes + os.camWidth + 25), x - 17);

		if(weaponSource != null)
		{
			weaponSource.panStereo = (shootX - os.GetPlayerCenterX()) / 250;
		}
		// Fires on ticks 1, 9, 17 and so on, and clears the flash on ticks 5, 13 and so on.
		// Vertical speed cycles -0.1, about 0.067 and about 0.233 with bulletVer % 3.
		if(shootTime%8==1)
		{
			objects[8].SetSprite(frames[13]);
			bulletVer++;
			os.AddEnemyBullet(1, shootX, y - 27, -10, -.1f + (bulletVer%3)/6f, -1, 1004, main.gameValues.GetEnemyWeaponPower("m60"), true, 1, true);
			os.effects.AddEffect("gunfire2", 2, shootX + 8, y-27, 0, 0, -1, null, "Effects");
            os.flyingObjects.StartShell(2, x + 4, y - 26, 1.5f + Random.value * 1f, -(1.5f + Random.value * 2));
		}
		else if(shootTime%8==5)
		{
			objects[8].SetSprite(frames[12]);
		}
	}

    /// <summary>
    /// True if any active player is right of inX; with two players, either one is enough.
    /// </summary>
    private bool CheckStartAction(float inX)
    {
        if (os.TwoActivePlayers())
        {
            if (os.player.locX > inX || os.playerB.locX > inX)
            {
                return true;
            }
            else return false;
        }
        else
        {
            return os.GetSingleActivePlayer().locX > inX;
        }
    }

    /// <summary>
    /// Like CheckStartAction, but the player past inX must also be hiding (hideVal not 0).
    /// </summary>
    private bool CheckStartActionCover(float inX)
    {
        if (os.TwoActivePlayers())
        {
            if (os.player.locX > inX && os.player.hideVal != 0 || os.playerB.locX > inX && os.playerB.hideVal != 0)
            {
                return true;
            }
            else return false;
        }
        else
        {
            return os.GetSingleActivePlayer().locX > inX && os.GetSingleActivePlayer().hideVal != 0;
        }
    }

    protected override void ReactToShot(int[] inHurtArray)
    {
        snd.PlayHitMetal(x - os.GetPlayerCenterX());
        os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
    }

    /// <summary>
    /// Reports playing while a clip is still loading, so callers don't start a second line during
    /// the load.
    /// </summary>
    public bool VoiceIsPlaying()
    {
        if (voiceLoading)
            return true;
        else if (voiceSource == null)
        {
            return false;
        }
        else
        {
            return voiceSource.isPlaying;
        }
    }

    /// <summary>
    /// Plays a truck voice on a pooled source taken on first use. It does nothing while a clip is
    /// playing or loading, so lines are dropped, not queued. inSource 3 or 6 picks the emoticon
    /// portrait and position; other values leave the last settings.
    /// </summary>
    public void PlayVoice(AudioClip inClip, int inSource, bool showEmoji = true, GameText.Subtitle[] inSubtitle = null)
    {
        if (voiceSource == null)
        {
            voiceSource = snd.GetEnemyAudioSource();
        }
        else if (voiceSource.isPlaying)
        {
            return;
        }
        
        if (voiceLoading)
            return;

        voiceSource.clip = inClip;
        switch (inSource)
		{
			case 3: emoticon.posX = 91; emoticon.posY = -75; emoticon.SetPortrait("6_2", 2); break;
			case 6: emoticon.posX = 73; emoticon.posY = -87; emoticon.SetPortrait("2", 2); break;
		}

        if(showEmoji)
        {
            // The emoticon duration is the clip length at 60 frames per second, for example a 2.5
            // s clip shows for 150 frames.
            emoticon.Start((int)(inClip.length * 60), inSubtitle);
        }
        else
        {
            emoticon.Stop();
        }

        voiceSource.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 150, -.5f, .5f);

        // The cast applies to the length before the multiply, so a 2.7 s clip ducks music for 2 *
        // 60 = 120 frames.
        snd.DuckMusic((int)voiceSource.clip.length * 60);

        voiceSource.Play();

        voiceSource.volume = 0;

        snd.SetCommentTime(voiceSource.clip.length);
    }

    public void PlayVoice(string inAudio, int inSource, bool showEmoji = true, GameText.Subtitle[] inSubtitle = null)
    {
        PlayVoice(snd.levelClips[inAudio], inSource, showEmoji, inSubtitle);
    }

    /// <summary>
    /// The load runs as a coroutine on snd, because this class itself doesn't host coroutines.
    /// </summary>
    public void PlayVoiceAsync(string inName, int inSource, bool showEmoji = true)
    {
        snd.StartCoroutine(PlayVoiceFromAssetBundle(inName, inSource, showEmoji));
    }

    /// <summary>
    /// Reuses an already loaded bundle whose name equals the path, or else loads it from streaming
    /// assets. It then loads the named clip and plays it through PlayVoice. voiceLoading is cleared
    /// even when the clip isn't found, and the bundle is unloaded with false, which keeps the
    /// loaded clip alive.
    /// </summary>
    IEnumerator PlayVoiceFromAssetBundle(string inName, int inSource, bool showEmoji = true)
    {
        voiceLoading = true;
        
        string path = Application.streamingAssetsPath + "/audio/voices/covertutorial";

        AssetBundle[] tBundles = Resources.FindObjectsOfTypeAll<AssetBundle>() as AssetBundle[] ;
        AssetBundle tAssetBundle = null;

        for (int i = 0; i < tBundles.Length; i++)
        {
            if(tBundles[i].name == path)
            {
                tAssetBundle = tBundles[i];
            }
        }

        if (tAssetBundle == null)
        {
            AssetBundleCreateRequest tReq = AssetBundle.LoadFromFileAsync(path);
            yield return tReq;

            tAssetBundle = tReq.assetBundle;
        }

        AssetBundleRequest tBundleRequest = tAssetBundle.LoadAssetAsync<AudioClip>(inName);
        yield return tBundleRequest;

        var tVoiceClip = tBundleRequest.asset as AudioClip;
        voiceLoading = false;
        if (tVoiceClip != null)
        {
            PlayVoice(tVoiceClip, inSource, showEmoji);
        }
        tAssetBundle.Unload(false);
    }

    /// <summary>
    /// Holds any player at 20 units left of the truck; this is only active between StartRun and
    /// StartDying, while the truck is a move object.
    /// </summary>
    public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
		if(inPlayer.locX >= x - 20)
		{
			inPlayer.MovePlayer(x - 20, inY);
		}
	}

    /// <summary>
    /// Resuming at this checkpoint costs a continue in Arcade mode. It also rebuilds the wall,
    /// since the intro that would add it doesn't run again.
    /// </summary>
    public override void StartFromCheckpoint()
    {
        if (main.gameData.gameMode == GameMode.Arcade)
        {
            os.RemoveContinue();
        }

        AddWall();
        main.mainMenu.canChangePlayers = true;

        os.timerActive = true;
    }

    /// <summary>
    /// Adds a hidden area 64 wide from x 3984 to the wall column, spanning y 160 to 340. It then
    /// sets ten tiles at lockWallX, from y 320 up to 176 in 16-unit steps, to material 3.
    /// </summary>
    public void AddWall()
    {
        if (useHiddenRect) return;

        useHiddenRect = true;

        hiddenRect = new Rect(3984, GetY() - 160, 64, 180);
        os.AddHiddenAreaX(hiddenRect);

        for (int i = 0; i < 10; i++)
        {
            os.SetTileMaterialFromLoc(lockWallX, (int)GetY() - 16 * i, 3);
            os.SetTileMaterialFromLoc(lockWallX, (int)GetY() - 16 * i, 3);
        }
    }

    public override float GetX()
    {
        return activationX;
    }

    public override float GetY()
    {
        return 320;
    }

    public override void UpdateSigns()
    {
        sign.UpdateSignSprite();
    }

    /// <summary>
    /// While goCam is set, the camera slides 10% per frame toward the player camera, but never past
    /// lockX, the left edge that puts the screen's right edge at cameraHinderX.
    /// </summary>
    private void GoCam()
	{			
		int lockX = cameraHinderX * myRes - gfx.screenWidth;

		lastX = os.LimitSmoothTo(3 * myRes, lastX, lockX, 10, 0.2f);

        camPos = os.GetCamValues(1, 0, 0, false, 1, -1);

        os.camX = Mathf.Min((os.camX * 9 + camPos.x) / 10, lockX) + os.camBoingX.FrameEvent();
        os.camY = camPos.y + os.camBoingY.FrameEvent();
    }
}
