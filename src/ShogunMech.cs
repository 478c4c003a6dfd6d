/*
 * Runs a boss fight in three stages: scripted appearances while the players climb, an intro
 * landing, and a play loop. In the first stage, rectangle triggers start a wall breach with
 * stingers and a side minigun, then a strafing pass along two rows of windows from behind.
 * FrameEvent dispatches on status, and once in play DoPlay dispatches on playStatus. Each phase
 * counts the shared time field and moves on by starting easeX, easeY or shootEaseX and switching
 * state. gameStatus flips at every takeoff, so landings alternate between a hatch-guarded rooftop
 * shootout and a drone round with plow and sword attacks. Kill releases every owned sprite, loop,
 * pool and pre-built enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShogunMech : Enemy2
{
	private EnemyShogunMechSystem system;
	private ShogunMechDrones drones;
	
	/// <summary>
	/// Index of the sword frame pair in swordFrames, or -1 while no pair has been chosen. DoSword
	/// shows frames[swordFrames[swordNr*2]] and frames[swordFrames[swordNr*2+1]].
	/// </summary>
	private int swordNr = -1;
	/// <summary>
	/// Frame indices into frames, read in pairs. DoSword alternates the two entries of the current
	/// pair every two ticks while the animation frame holds.
	/// </summary>
	private int[] swordFrames = {48,71,49,73,50,70,51,72};
	/// <summary>
	/// Trigger areas for the three appearances, checked against player positions. appearNr selects
	/// the active one and starts at -1, so the first SetNextAppear picks index 0.
	/// </summary>
	private Rect[] appearRects;
	private Rect appearRect;
	private int appearNr;
	/// <summary>
	/// Reused by CheckAppear for the Rect.Contains test, so no new Vector2 is built each frame.
	/// </summary>
	private Vector2 appearCheckPos;
	/// <summary>
	/// Horizontal centre of the arena. Landing spots, shootout sweeps, plow stop points and the
	/// dying fall are all placed relative to it.
	/// </summary>
	public int middleX = 480;

	private Effects effects;
	
	private int waitTime;

	/// <summary>
	/// Pooled stingers. StartStinger moves one from the idle list to the use list, and DoStingers
	/// moves it back when it finishes. stingerUseLength must always equal stingerUseList.Count.
	/// </summary>
	private List<Stinger> stingerIdleList;
	private List<Stinger> stingerUseList;
	private int stingerUseLength;

	private Boing boingX;
	private Boing boingY;
	/// <summary>
	/// Camera position recorded by ResetCam and DoBackCam. It is used to measure how far the camera
	/// moved since the previous frame.
	/// </summary>
	private float lastCamX;
	private float lastCamY;
	/// <summary>
	/// camSpeedX/Y hold the per-frame drift. camX/camY hold the drift accumulated since ResetCam,
	/// which is added to locX/locY whenever the boss hovers in the background.
	/// </summary>
	private float camSpeedX;
	private float camSpeedY;
	private float locX;
	private float locY;
	private float camX;
	private float camY;

	private ShogunMechHatch[] hatch;
	/// <summary>
	/// World x of the three roof hatches. DoShootOut treats ±24 around each as a hatch hit and ±36
	/// as the zone that shields players.
	/// </summary>
	private float[] hatchX; 

	private ShogunMechMissile[] missiles;
	private bool missilesOn;

	/// <summary>
	/// Enemies built in the constructor and handed out one at a time by StartEnemy. enemyNr is the
	/// next one to release. DoToBack and DoMissiles compare it with enemyLength to decide whether
	/// another shootout is needed.
	/// </summary>
	private EnemyRun[] enemies;
	private int enemyNr;
	private int enemyLength;
	/// <summary>
	/// Follow-up DoBackMove runs after its 120-frame move, either "missiles" or "tofront".
	/// </summary>
	private string moveDone;
	/// <summary>
	/// Current x of the strafing impact point, read from shootEaseX each firing frame.
	/// </summary>
	private float shootX;
	private Easing shootEaseX;
	private Easing camEaseY;
	private AudioSource shootLoop;
	private bool shootOn;
	private AudioSource idleLoop;
	private bool idleLoopOn;
	private Easing idleEase;
	/// <summary>
	/// Last value of idleEase, kept on a 0–100 scale. DoIdleLoop divides it by 100 for the
	/// AudioSource volume, and SetIdleVolume starts new ramps from it.
	/// </summary>
	private float idleVolume;

	private Easing chainEase;
	private bool chainOn;
	private Boing chainBoing;

	private WallStone[] wallStones;
	private SpriteObject wall;

	private int shootOutTimes;
	private SpriteObject sword;

	private int lastFrame;
	/// <summary>
	/// Maps an animation frame index to {sword pair, local x, local y}. DoSword negates the y value
	/// when placing the sword sprite.
	/// </summary>
	private Dictionary<int, int[]> swordAnims;
	private int swordTime;

	private Sprite[] shootFrames;
	private Sprite[] smokeFrames;
	public Sprite[] groundHitFrames;
	private SpriteObject groundHit;
	/// <summary>
	/// Counts ticks for the four-tick frame steps of the ground-hit animation in DoGroundHit.
	/// </summary>
	private int groundHitTime;

	private SpriteObject[] windows;
	/// <summary>
	/// Single-frame sprite thrown as large debris when a window finishes cracking.
	/// </summary>
	private Sprite[] windowCrash;
	
	/// <summary>
	/// Number of plows started. StartPlow uses it to choose the stop point, and DoAttack allows
	/// combo attacks only once it is above 1.
	/// </summary>
	private int roundNr;

	/// <summary>
	/// Mode for the next landing. StartTakeOff swaps "shootout" and "drones", and StartPlay leaves
	/// it alone, so the first round after the intro is a shootout.
	/// </summary>
	public string gameStatus = "shootout";
	/// <summary>
	/// X of the eight window columns. Windows i and i+8 share column i, with the second row 128
	/// units lower.
	/// </summary>
	private int[] windowPos = new int[]{225, 288, 352, 416, 496, 560, 624, 688};
	private int hatchTime;
	private int attackCount;
	
	/// <summary>
	/// Advanced every frame of DoSideShoot and tested every third frame to pick the slow bullet's
	/// vertical speed.
	/// </summary>
	private int bulletVer;
	private int droneVersion;
	private bool attackToIdle;

	/// <summary>
	/// Voice line counters. shootComment runs 1..5, and each wrap flips shootCommentVer between "B"
	/// and "A". shootWindowNr steps 0→1→2 through the two lines of the window pass.
	/// </summary>
	private int shootComment;
	private int shootOutNr = 1;
	private int shootWindowNr;
	private string shootCommentVer = "B";
	
	/// <summary>
	/// Sword voice line counter. DoAttack increments it before use and wraps it from 16 back to 1.
	/// </summary>
	private int attackNr;
	private int droneComment;
	private int plowComment;
	private int curlTime;

	private AdditionalHitbox swordHitBox;

	public ShogunMech(Main inMain, EnemyShogunMechSystem inSystem) : base()
	{
		SetHurtControl(160f);
		
		SetEnemyVars( inMain, 640, -500, "EnemyShogunMech", null, true, 4, 80, 0 );
		SetTellEnemiesMyHealth(false);

		system = inSystem;
		
		SetPlayerStartPos( 380, 48, 1 );
		
		effects = os.effects;
		
		// The level clips registered below must cover every name later built by string
		// concatenation, or PlayVoice and PlayLevelGameSound would ask for a clip that was never
		// added.
		snd.AddLevelClip( "Comment1" + enemyVersion, voiceAddress + "Comment1" );

		string inAdditional = "Audio/Enemies/ShogunMech/";
		snd.AddLevelClip("ShogunChainswordStart", inAdditional + "ChainswordStart");
		snd.AddLevelClip("ShogunChainswordLoop", inAdditional + "ChainswordLoop");
		snd.AddLevelClip("ShogunChainswordEnd", inAdditional + "ChainswordEnd");
		snd.AddLevelClip("ShogunChainswordImpact", inAdditional + "ChainswordImpact");
		snd.AddLevelClip("ShogunChainswordSwoosh", inAdditional + "ChainswordSwoosh");
		snd.AddLevelClip("ShogunChainswordCombo", inAdditional + "ChainswordCombo");
		snd.AddLevelClip("ShogunChainswordIdle", inAdditional + "ChainswordIdle");
		snd.AddLevelClip("ShogunGunBackEnd", inAdditional + "GunBackEnd");
		snd.AddLevelClip("ShogunGunBackLoop", inAdditional + "GunBackLoop");
		snd.AddLevelClip("ShogunGunOpen", inAdditional + "GunOpen");
		snd.AddLevelClip("ShogunGunClose", inAdditional + "GunClose");
		snd.AddLevelClip("ShogunGunEnd", inAdditional + "GunEnd");
		snd.AddLevelClip("ShogunGunLoop", inAdditional + "GunLoop");
		snd.AddLevelClip("ShogunJetLanding", inAdditional + "JetLanding");
		snd.AddLevelClip("ShogunJetLoop", inAdditional + "JetLoop");
		snd.AddLevelClip("ShogunJetTakeOff", inAdditional + "JetTakeOff");
		snd.AddLevelClip("EnemyMissileStart", "Audio/Enemies/Enemies/MissileStart");
		snd.AddLevelClip("Stinger", "Audio/Enemies/Enemies/StingerFire");
		snd.AddLevelClip("StingerLoop", "Audio/Enemies/Enemies/StingerLoop");
		snd.AddLevelClip("SawDroneStart", inAdditional + "SawDroneStart");
		snd.AddLevelClip("SawDroneLoop", inAdditional + "SawDroneLoop");
		snd.AddLevelClip("SawDroneIdle", inAdditional + "SawDroneIdle");
		snd.AddLevelClip("SawDroneHit", inAdditional + "SawDroneHit");
		snd.AddLevelClip("SawDroneGround", inAdditional + "SawDroneGround");
		snd.AddLevelClip("SawDroneDive", inAdditional + "SawDroneDive");
		
		// The numbered ranges match their users. ShogunWall 1..3 matches Random.Range(1,4).
		// Windows A/B 1..5 matches the 2..5 pick in DoWindowShoot1 and the 1..5 cycle in
		// DoShootOut. Sword 1..15, DronePun 1..9 and SawRoof 1..8 match the wrap limits in
		// DoAttack, DoWaitDrones and StartPlow.
		for(int i=1;i<=3;i++) {
			snd.AddLevelClip( "ShogunWall"+i, voiceAddress+"ShogunWall"+i );
		}
		for(int i=1;i<=5;i++) {
			main.Trace("ShogunWindowsA" + i);
			snd.AddLevelClip( "ShogunWindowsA"+i, voiceAddress+"ShogunWindowsA"+i );
			snd.AddLevelClip( "ShogunWindowsB"+i, voiceAddress+"ShogunWindowsB"+i );
		}
		for(int i=1;i<=15;i++) {
			snd.AddLevelClip( "ShogunSword"+i, voiceAddress+"ShogunSword"+i );
		}
		// The int overload of Random.Range excludes the upper bound, so this gives 1..14. DoAttack
		// increments before playing, so the first sword line is one of 2..15.
		attackNr = UnityEngine.Random.Range(1, 15);
		for(int i=1;i<=9;i++) {
			snd.AddLevelClip( "ShogunDronePun"+i, voiceAddress+"ShogunDronePun"+i );
		}
		for(int i=1;i<=8;i++) {
			snd.AddLevelClip( "ShogunSawRoof"+i, voiceAddress+"ShogunSawRoof"+i );
		}
		
		string address = "Audio/Effects/Environment/";
		snd.AddLevelClip( "Effects/Environment/HatchOpen", address + "HatchOpen" );
		
		address = "Audio/Enemies/ShogunMech/";
		snd.AddLevelClip( "MissileLoaded", address + "MissilesLoaded" );

		// Appends the second sprite sheet after the existing frames. Frame indices at or past the
		// old frames.Length, such as 113–119 in "attack", address this sheet.
		Sprite[] temp1 = gfx.GetLevelGfx("Enemies/EnemyShogunMech2");
		Sprite[] temp2 = new Sprite[frames.Length + temp1.Length];
		frames.CopyTo(temp2,0);
		temp1.CopyTo(temp2,frames.Length);
		
		frames = temp2;
		temp2 = null;
		temp1 = null;
		
		SetEmoticonVars( 0, -150f, 200 );

		// Each list alternates a frame index with a hold count. DoSword, CheckShot and emoPos key
		// on the frame values, so renumbering a frame here means updating swordAnims, emoPos and
		// the 21–35 test in CheckShot.
		anims.Add( "idle", new int[] { 0,10,1,10,2,10,3,10 } );
		anims.Add( "takeoff", new int[] { 5,10,4,20,18,1000 } );
		anims.Add( "air", new int[] { 18,1000 } );
		anims.Add( "land", new int[] { 4,40,5,10,900,1000 } );
		anims.Add( "attack", new int[] { 10,7,16,7,11,7,12,10,14,12,117,4,113,4,114,4,115,4,8,3,116,3,13,3,118,3,119,3,15,6,7,6,6,5,900,1000 } );
		anims.Add( "plowstart", new int[] { 16,10,17,10,19,10,20,10,21,30,23,5,24,1000 } );
		anims.Add( "plowwalk", new int[] { 25,10,26,10,27,10,28,10,29,10,30,10,31,10,22,10,23,10,24,10 } );
		anims.Add( "plowstop", new int[] { 32,1000 } );
		anims.Add( "plowend", new int[] { 24,10,21,6,20,6,19,6,17,6,16,6,900,1000 } );
		anims.Add( "stuck", new int[] { 33,3,34,3 } );
		anims.Add( "toside", new int[] { 35,10,37,10,38,10,41,10,42,10,43,10,44,1000 } );
		anims.Add( "side", new int[] { 44,1000 } );
		anims.Add( "sideopen", new int[] { 45,1000 } );
		anims.Add( "sideshoot", new int[] { 46,3,45,3 } );
		anims.Add( "backair", new int[] { 35,10,42,10,43,10,42,10 } );
		anims.Add( "backmove", new int[] { 37,10,38,1000 } );
		anims.Add( "backstop", new int[] { 37,10,35,1000 } );
		anims.Add( "backshoot", new int[] { 36,5,38,2 } );
		anims.Add( "missiles", new int[] { 39,10,41,10,40,10,41,35,39,10,35,1000 } );
		anims.Add( "dying", new int[] { 20,8,47,1000 } );
		
		// The boss starts hidden-ready in the side pose facing left. Positions and activity are
		// overwritten by whichever appearance or intro runs first.
		SetAnim( "side" );
		animate = true;
		SetDir( -1 );

		enemy.SetPos( x, y );
		enemy.SetLayer( "Enemies2" );
		enemy.SetActive( true );
		
		playStatus = "start";
		time = 0;
		
		camEaseY = new Easing(0);
		
		// Four ints per enemy. The first is the enemy type and, together with the fourth, picks
		// the weapon name in GetEnemyWeapon. The second, third and fourth are passed through to
		// EnemyRun at their own argument positions. Blank lines only group records visually.
		// enemyLength is derived from this length.
		int[] enData = { 
			29, 0,0,0,
			29, 0,0,50,
			29, 0,0,0,
			24, 0,0,0,
			
			34, 0,0,40,
			24, 2,1,0,
			7, 5,1,0,
			7, 8,0,0,
			7, 5,0,0,
			
			29, 0,1,0,
			36, 0,0,60,
			29, 0,0,0,
			24, 2,0,0,
			24, 0,0,0,
			24, 2,1,0,
			
			29, 0,0,0,
			29, 0,0,60,
			29, 0,0,0,
			7, 8,0,0,
			7, 5,1,0,
			7, 5,0,0,
			
			29, 0,0,50,
			29, 0,1,0,
			36, 0,0,0,
			36, 0,0,60,
			29, 0,0,0,
			
			34, 0,0,40,
			29, 0,0,40,
			29, 0,0,0,
			29, 0,1,0,
			7, 5,1,0,
			7, 8,0,0,
			7, 5,0,0,
			
			29, 0,0,0,
			29, 0,0,60,
			29, 0,1,0,
			34, 0,0,90,
			36, 0,0,0,
			
			34, 0,0,0,
			29, 0,0,0,
			29, 0,0,0,
			29, 0,0,0,
			7, 5,0,0,
			7, 8,0,0,
			7, 5,1,0,
			

			29, 0,0,0,
			29, 0,1,60,
			29, 0,0,0,
			36, 0,0,0,
			29, 0,1,0,
			
			34, 0,0,0,
			7, 5,1,0,
			7, 8,0,0,
			7, 5,0,0,
			29, 0,0,0,
			29, 0,1,0,
			
			29, 0,0,0,
			7, 5,1,0,
			7, 8,0,0,
			7, 5,0,0,
			29, 0,0,0,
			
			36, 0,0,0,
			29, 0,0,0,
			34, 0,0,0,
			29, 0,0,0,
			34, 0,0,0,
			7, 5,1,0,
			7, 8,0,0,
			7, 5,0,0,
			

			29, 0,0,0,
			29, 0,0,0,
			29, 0,0,0
		};

		enemyLength = enData.Length / 4;
		enemies = new EnemyRun[enemyLength];
		
		string name;
		bool isCommando;
		for(int i=0;i<enemyLength;i++) {
			isCommando = false;
			name = GetEnemyWeapon(enData[i*4], enData[i*4+3]);
			// The commando flag goes to every record whose index is a multiple of four (0, 4, 8,
			// …), counted over the flat list. The visual grouping above plays no part.
			if((i % 4) == 0) {
				isCommando = true;
			}
			// The 200,48 start point is temporary. StartEnemy overwrites x and sets y to 48 when
			// the enemy is released.
			enemies[i] = new EnemyRun(main, 200, 48, enData[i*4], enData[i*4+1], name, enData[i*4+3], 0,0,false,false, false, 1, 0, 0, 10000, 10000, 0, 0, null, false, isCommando, true, enData[i*4+2], false);
		}

		// Six missiles, always launched in mirrored left/right pairs by DoMissiles and
		// DoToBackDrones.
		missiles = new ShogunMechMissile[6];
		for(int i=0;i<6;i++) {
			missiles[i] = new ShogunMechMissile(main,this); 
		}
		
		stingerIdleList = new List<Stinger>();
		stingerUseList = new List<Stinger>();
		// Four stingers are pre-built. StartStinger builds more with the same frames if the idle
		// pool is empty.
		for(int i=0;i<4;i++)  {
			stingerIdleList.Add(new Stinger(main, new Sprite[]{ frames[56], frames[57], frames[58], frames[59] }));
		}
		
		// Two independent oscillators for the hover wobble. Callers scale their output (0.1–0.4)
		// before adding it to the position.
		boingX = new Boing(0.0001f, 1);
		boingX.Start(-20);
		boingY = new Boing(0.0005f, 1);
		boingY.Start(16);
		
		hatch = new ShogunMechHatch[]{
			new ShogunMechHatch(main, this, 0),
			new ShogunMechHatch(main, this, 1),
			new ShogunMechHatch(main, this, 2)
		};
		hatchX = new float[]{ 308, 478, 648 };
		shootEaseX = new Easing(0);

		// The third rect is a full-width strip from y 0 to 48.1. Reaching it ends the approach and
		// leads into the intro.
		appearRects = new Rect[]{ 
			new Rect(650,1600,146,116),
			new Rect(700,1340,20,120),
			new Rect(0,0,1024,48.1f)
		};
		appearNr = -1;
		appearCheckPos = new Vector2(0,0);
		// Must run after appearRects is assigned. It raises appearNr from -1 to 0 and puts the
		// boss in "waitAppear".
		SetNextAppear();
		
		chainEase = new Easing(0f);
		chainOn = false;
		chainBoing = new Boing(0.001f, 1);
		
		// Even slots use frames 40–42 and odd slots frames 48–49, 52. DoAppear1 launches slots
		// 5,4,1,0 first and 2,3,6,7 seven frames later.
		wallStones = new WallStone[8];
		for(int i=0;i<4;i++) {
			wallStones[i*2] = new WallStone(main, i*2, gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5a", new int[]{ 40,41,42 }));
			wallStones[i*2+1] = new WallStone(main, i*2+1, gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5a", new int[]{ 48,49,52 }));
		}

		// Emoticon offset per animation frame index, matching the frames used in anims. Entries at
		// (-1000,-1000) park the emoticon far outside the arena for those frames.
		emoPos[0] = new Vector2(7f,-110f);
		emoPos[1] = new Vector2(7f,-110f);
		emoPos[2] = new Vector2(7f,-110f);
		emoPos[3] = new Vector2(7f,-110f);
		emoPos[4] = new Vector2(8f,-82f);
		emoPos[5] = new Vector2(7f,-94f);
		emoPos[6] = new Vector2(9f,-112f);
		emoPos[7] = new Vector2(4f,-115f);
		emoPos[8] = new Vector2(45f,-93f);
		emoPos[10] = new Vector2(37f,-105f);
		emoPos[11] = new Vector2(49f,-100f);
		emoPos[12] = new Vector2(44f,-99f);
		emoPos[13] = new Vector2(43f,-89f);
		emoPos[14] = new Vector2(43f,-100f);
		emoPos[15] = new Vector2(9f,-116f);
		emoPos[16] = new Vector2(-1000f,-1000f);
		emoPos[17] = new Vector2(16f,-103f);
		emoPos[18] = new Vector2(13f,-136f);
		emoPos[19] = new Vector2(22f,-114f);
		emoPos[20] = new Vector2(-1000f,-1000f);
		emoPos[21] = new Vector2(26f,-131f);
		emoPos[22] = new Vector2(30f,-124f);
		emoPos[23] = new Vector2(33f,-116f);
		emoPos[24] = new Vector2(34f,-109f);
		emoPos[25] = new Vector2(28f,-125f);
		emoPos[26] = new Vector2(29f,-132f);
		emoPos[27] = new Vector2(31f,-134f);
		emoPos[28] = new Vector2(30f,-125f);
		emoPos[29] = new Vector2(31f,-122f);
		emoPos[30] = new Vector2(30f,-123f);
		emoPos[31] = new Vector2(28f,-127f);
		emoPos[32] = new Vector2(33f,-110f);
		emoPos[33] = new Vector2(36f,-108f);
		emoPos[34] = new Vector2(-1000f,-1000f);
		emoPos[35] = new Vector2(1f,-94f);
		emoPos[36] = new Vector2(8f,-77f);
		emoPos[37] = new Vector2(5f,-71f);
		emoPos[38] = new Vector2(8f,-78f);
		emoPos[39] = new Vector2(1f,-93f);
		emoPos[40] = new Vector2(1f,-93f);
		emoPos[41] = new Vector2(1f,-93f);
		emoPos[42] = new Vector2(1f,-93f);
		emoPos[43] = new Vector2(1f,-93f);
		emoPos[44] = new Vector2(13f,-139f);
		emoPos[45] = new Vector2(9f,-139f);
		emoPos[46] = new Vector2(9f,-139f);
		emoPos[47] = new Vector2(-1000f,-1000f);
		
		emoPos[113] =  new Vector2(44f,-98f);
		emoPos[114] =  new Vector2(45f,-98f);
		emoPos[115] =  new Vector2(47f,-97f);
		emoPos[116] =  new Vector2(45f,-92f);
		emoPos[117] =  new Vector2(44f,-99f);
		emoPos[118] =  new Vector2(27f,-96f);
		emoPos[119] =  new Vector2(20f,-105f);

		// The wall piece that DoAppear1 breaks. Its sprite is swapped to frame 1 of the same sheet
		// at the second blast.
		wall = new SpriteObject( main, "wall", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-5a", 0), 752, 1600, gfx.levelSprite.transform, "Level", 0, 1f, 1f, true );
				
		// Created with the enemy's transform as parent, so the offsets DoSword passes to SetPos
		// are relative to the boss.
		sword = new SpriteObject( main, "sword", frames[48], 0, 0, enemy.GetTransform(), "Enemies2", 100, 1f, 1f, false );

		swordAnims = new Dictionary<int, int[]>();
		// Keys 7, 15, 12, 14 and 117 come from the "attack" animation, and 21–34 from the plow
		// animations. Keys 22–33 share one pair so the blade keeps flickering while plowing.
		swordAnims.Add( 7, new int[]{ 0, 0-93, 177 } );
		swordAnims.Add( 15, new int[]{ 0, 0-96, 179 } );
		swordAnims.Add( 12, new int[]{ 1, 0-96, 110 } );
		swordAnims.Add( 14, new int[]{ 1, 0-102, 114 } );
		swordAnims.Add( 21, new int[]{ 2, 28, 167 } );
		swordAnims.Add( 22, new int[]{ 3,73,73 } );
		swordAnims.Add( 23, new int[]{ 3,73,75 } );
		swordAnims.Add( 24, new int[]{ 3,73,73 } );
		swordAnims.Add( 25, new int[]{ 3,73,73 } );
		swordAnims.Add( 26, new int[]{ 3,73,73 } );
		swordAnims.Add( 27, new int[]{ 3,73,73 } );
		swordAnims.Add( 28, new int[]{ 3,73,73 } );
		swordAnims.Add( 29, new int[]{ 3,73,73 } );
		swordAnims.Add( 30, new int[]{ 3,73,73 } );
		swordAnims.Add( 31, new int[]{ 3,73,73 } );
		swordAnims.Add( 32, new int[]{ 3,73,73 } );
		swordAnims.Add( 33, new int[]{ 3,73,73 } );
		swordAnims.Add( 34, new int[]{ 3,75,73 } );
		swordAnims.Add( 117, new int[]{ 1, 0-96, 110 } );
		
		shootFrames = gfx.GetSpriteFrames( frames, new int[]{ 67, 68, 69 } );
		smokeFrames = gfx.GetSpriteFrames( frames, new int[]{ 60, 61, 62, 63, 64, 65, 66 } );
		groundHitFrames = gfx.GetSpriteFrames( gfx.GetLevelGfx("LevelObjects/Anims/level_4-5a"), new int[]{ 53, 54, 55, 56, 57, 58, 59, 60 } );
		// Turned on only during the plow. DoGroundHit moves it in front of the boss and steps its
		// frames.
		groundHit = new SpriteObject(main, "groundhit", groundHitFrames[0], 0,0,null,null, 0);

		windows = new SpriteObject[16];
		// Window i sits at column i%8 and row i/8. For example, i = 13 gives x = windowPos[5] =
		// 560 and y = 1232 + 128 = 1360. CheckHitWindow treats an inactive window as intact and
		// activates it to show the crack.
		for(int i=0;i<16;i++) {
			windows[i] = new SpriteObject(main, "window", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-5a", 64), windowPos[i %8], 1232 + i/8*128, null,"Level", -100);
		}
		windowCrash = new Sprite[]{ gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-5a", 66) };
		
		SetHitSize(70, 70, 138);
		SetBulletHitSize(40, 40, 138);
		swordHitBox = new AdditionalHitbox(main, this);
		// The sword hitbox reacts to shots only through DoSwordShot. CheckShot enables it only
		// while the animation shows frames 22–34.
		swordHitBox.SetBulletHitSize(100, 100, 70, 0, new Hurtable.ReactShotAction(DoSwordShot));
		
		drones = new ShogunMechDrones(main, this, frames);
	}
	
	/// <summary>
	/// Returns a weapon name only when the record carries ammo above zero. For example, (29, 50)
	/// gives "aug", (34, 40) gives "autoshotgun", and (7, 0) or any unlisted type gives null.
	/// </summary>
	private string GetEnemyWeapon(int inEnemyNr, int inWeaponAmmo) {
		if(inWeaponAmmo <= 0) {
			return null;
		}
		if(inEnemyNr == 29) {
			return "aug";
		}
		if(inEnemyNr == 34) {
			return "autoshotgun";
		}
		if(inEnemyNr == 36) {
			return "blaster";
		}
		return null;
	}

	/// <summary>
	/// Resumes directly at the grounded pre-fight pose at x 540. The appearance sequence is
	/// skipped, and the idle loop restarts through StartSoundLoops, which does nothing if it is
	/// already running.
	/// </summary>
	public override void StartFromCheckpoint( ) 
	{
		base.StartFromCheckpoint();
		StartSoundLoops();

		SetPos( 540, 48 );
		SetAnim( "idle" );
		SetDir( -1 );
		enemy.SetActive( true );
		system.StartIntro(true);

		os.flyingObjects.SetWind(15f,2f);
		os.flyingObjects.ClearHiddenAreas();

	}
	/// <summary>
	/// Each owned object is killed and its reference nulled behind a null check, so a repeated call
	/// skips what is already gone. Released EnemyRun slots were nulled by StartEnemy and are not
	/// killed here. Running loops are cut instantly rather than faded.
	/// </summary>
	public override void Kill( ) 
	{
		base.Kill();
		system = null;
		
		if(drones != null) {
			drones.Kill();
			drones = null;
		}

		if(enemies!=null) {
			for(int i=0;i<enemyLength;i++) {
				if(enemies[i]!=null) {
					enemies[i].Kill();
				}
			}
			enemies = null;

		}
		if(windows != null) {
			for(int i=0;i<16;i++) {
				windows[i].Kill();
			}
			windows = null;
			windowCrash = null;
		}

		if(swordHitBox != null) {
			swordHitBox.Kill();
			swordHitBox = null;
		}

		// KillStingers runs unconditionally and kills both the in-use and idle stinger pools.
		KillStingers();
		
		if(hatch != null) {
			hatch[0].Kill();
			hatch[1].Kill();
			hatch[2].Kill();
			hatch = null;
		}
		if(sword != null) {
			sword.Kill();
			sword = null;
			swordNr = -1;
			swordAnims = null;
		}
		if(missiles != null) {
			for(int i=0;i<6;i++) {
				missiles[i].Kill();
			}
			missiles = null;
			missilesOn = false;
		}
		if(idleLoopOn) {
			idleLoopOn = false;
			snd.StopEnemyLoopInstant(idleLoop, "", 0,1f);
			idleLoop = null;
		}
		if(shootOn) {
			shootOn = false;
			snd.StopEnemyLoopInstant(shootLoop, "", 0,1f);
			shootLoop = null;
		}
		// The wall sprite is released under the wallStones check because the two are built and
		// used together.
		if(wallStones != null) {
			wall.Kill();
			wall = null;
			for(int i=0;i<wallStones.Length;i++) {
				wallStones[i].Kill();
			}
			wallStones = null;
		}
		shootFrames = null;
		smokeFrames = null;
		if(groundHit != null) {
			groundHit.Kill();
			groundHit = null;
			groundHitFrames = null;
		}
	}
	
	
	
	public void IntroEvent()
	{
		UpdateAnim();
	}
	/// <summary>
	/// Hurt control runs first and the closest player is refreshed before any phase reads player.
	/// "waitintro", set by StartAppear, has no branch, so the boss only hovers until StartIntro
	/// switches it to "intro". The drones keep updating in every status.
	/// </summary>
	public override bool FrameEvent() 
	{	
		DoHurtControlFrameEvent();
		
		player = os.GetClosestPlayer(x,y, true);

		if(status == Enemy2.PLAY) {
			DoPlay();
		} else if(status == "dying") {
			DoDying();
		} else if(status == "waitAppear") {
			DoWaitAppear();
		} else if(status == "intro") {
			DoIntro();
		} else if(status == "appear1") {
			DoAppear1();
		} else if(status == "sideshoot") {
			DoSideShoot();
		} else if(status == "sideleave") {
			DoSideLeave();
		} else if(status == "appear2") {
			DoAppear2();
		} else if(status == "windowshoot1") {
			DoWindowShoot1();
		}
		if(drones != null) {
			drones.FrameEvent();
		}
		return base.FrameEvent();
	}
	/// <summary>
	/// Advances to the next trigger rect and waits. appearNr must stay below appearRects.Length,
	/// which is three.
	/// </summary>
	private void SetNextAppear() {
		appearNr++;
		appearRect = appearRects[appearNr];

		time = 0;
		status = "waitAppear";
	}
	
	
	
	
	
	private void DoChain() {
	}

	private void SetChainPitch(float inPitch, int time) {
	}

	private void DoWaitAppear() {
		// Shortcut while one of the first two triggers is pending: once the players' centre y is
		// at or above 1200, appearNr is forced to 1 so SetNextAppear jumps straight to the final
		// top-strip trigger.
		if(appearNr < 2) {
			if(os.GetPlayerCenterY() <= 1200) {
				appearNr = 1;
				SetNextAppear();
				return;
			}
		}
		
		float parallax;
		if(os.TwoActivePlayers()) {
			CheckAppear(os.player);
			CheckAppear(os.playerB);
			// Wind scales with height. (2160 − locY)/2160 is 0.5 at y 1080, giving wind (8, 1.2),
			// and 1 at y 0, giving (16, 2.4). With two players only player A's height is used.
			parallax = (2160 - os.player.locY)/2160f;
		}
		else {
			player = os.GetClosestPlayer(x,y,true);
			
			CheckAppear(player);
			parallax = (2160 - player.locY)/2160f;
		}
		os.flyingObjects.SetWind(parallax*16, parallax*2.4f);

	}

	private void CheckAppear(Player inPlayer) {
		appearCheckPos.x = inPlayer.locX;
		appearCheckPos.y = inPlayer.locY;
		if(appearRect.Contains( appearCheckPos )) {
			StartAppear();
		}
	}
	/// <summary>
	/// Chooses the scripted entrance for the trigger that fired. Index 0 is the wall breach and
	/// index 1 the window pass. Index 2 ends the approach: the boss is shown in the air facing
	/// left, and system.StartIntro(false) takes over.
	/// </summary>
	private void StartAppear() {
		time = 0;
		if(appearNr==0) {
			status = "appear1";
			return;
		}
		if(appearNr==1) {
			status = "appear2";
			return;
		}
		
		SetAnim( "air" );
		status = "waitintro";
		system.StartIntro(false);
		os.StopEnemiesHuntMode();
		os.flyingObjects.SetWind(15f,2f);
		os.flyingObjects.ClearHiddenAreas();
		enemy.SetActive( true );
		enemy.SetDir(-1);
	}
	
	/// <summary>
	/// Rises from y 1550 to 1430 at x 750 over 80 frames on the front layer, then starts the gun
	/// loop and the window strafing pass.
	/// </summary>
	private void DoAppear2() {
		time++;
		if(time == 1) {
			enemy.SetActive(true);
			enemy.SetLayer( "Enemies3" );
			SetAnim("backair");
			SetPos(750,1550);
			easeY.Start(1550,1430,80,false,         false,false);
			easeX.Start(750,750,80,false,           false,false);
		}
		enemy.SetPos(easeX.FrameEvent() + boingX.FrameEvent()*0.4f, easeY.FrameEvent() + boingY.FrameEvent()*0.2f);
		if(time >= 80) {
			status = "windowshoot1";
			time = 0;
			shootLoop = snd.StartEnemyLoop("ShogunGunBackLoop", x-os.GetPlayerCenterX(), "level");
			shootOn = true;
		}
	}
	
	private void CheckHitWindow(float inX, int inYPos) {
		// Column is (x − 225)/66 in integer division, plus 8 for the lower row. For example, x =
		// 400 on row 1 gives 175/66 = 2, so window 10. Callers only pass x inside insideWindow's
		// spans, which keeps the column within 0..7.
		int nr = ((int)(inX - 225))/66 + inYPos*8;
		if(nr < 0 || nr >= 16) {
			return;
		}
		// An active window is already cracked, so each window breaks once.
		if(windows[nr].isActive) {
			return;
		}
		windows[nr].status = "run";
		windows[nr].time = 0;
		windows[nr].SetActive(true);

		os.flyingObjects.StartDebrisExplosion(8, windows[nr].x, windows[nr].x+64, windows[nr].y, windows[nr].y +96, 1,0,true, 0.8f,1f);
		
		// Window 14 also sets off a bomb hurt at 662,1456, so breaking it damages everyone nearby.
		if(nr==14) {
			os.DoBeHurt( new Hurt.Bomb( 662,1456,40,Hurt.Source.hostile, Hurt.Target.everyone,-1, false, false ) );
		}
	}
	
	/// <summary>
	/// Called once per frame while shootLoop is set. inGroundY is the impact row, the boss's target
	/// height plus 26. A target of 1302 gives 1328, which maps to window row 0 and player band
	/// 1200–1344. A target of 1430 gives 1456, which maps to row 1 and band 1344–1470.
	/// </summary>
	private void DoWindowShoot(int inGroundY) {
		shootX = shootEaseX.FrameEvent();
			
		shootLoop.panStereo = (x - os.GetPlayerCenterX())/400;
					
		// The impact point is processed every fourth tick. Inside a window span it breaks glass
		// and hits players; outside it only sparks off concrete at half loop volume.
		if((time % 4) == 0) {
			float allX = (int) shootX;
			if(insideWindow(allX)) {
				shootLoop.volume = 1;
				
				if((time % 8) == 0) {
					CheckHitWindow(allX, inGroundY > 1335 ? 1 : 0);
			
					effects.AddAnim("roofsmokerug", (int)shootX, inGroundY, dir, 0, 40);
					effects.AddAnim("roofsmokefx1", (int)shootX, inGroundY, dir, 0, 50);
					effects.AddAnim("roofsmokefx2", (int)shootX, inGroundY, dir, 0, 60);

					if((time%16) == 0) {
						effects.AddEffect("smoke2", 4, -8 + (int)(shootX - UnityEngine.Random.Range(70,120)*dir) ,-8 + inGroundY - UnityEngine.Random.Range(10,60), 0,0,dir, null, "Effects", 1000);
					}
					if((time%16) == 0) {	
						effects.AddEffect("gunhit", 3, shootX - UnityEngine.Random.Range(60,140)*dir, inGroundY - UnityEngine.Random.Range(10,40), 0,0,1, null, "Effects", 1001);
					}

					DoBulletDebris(shootX, inGroundY, true);
				}
				
				
				int enemyY1 = inGroundY < 1344 ? 1200 : 1344;
				int enemyY2 = inGroundY < 1344 ? 1344 : 1470;
				// Player hits cover the 30 units behind the impact point in the firing direction.
				// If that point leaves the window span, the segment shrinks to 5 units so walls
				// between windows stop the bullets.
				if(dir == 1) {
					allX = shootX - 30;
					if(!insideWindow(allX)) {
						allX = shootX - 5;
					}
					os.CheckHitPlayers(allX,shootX,  enemyY1,enemyY2,  dir, 2f,-2f,40,false,false,false);
				} else {
					allX = shootX + 30;
					if(!insideWindow(allX)) {
						allX = shootX + 5;
					}
					os.CheckHitPlayers( shootX,allX,    enemyY1,enemyY2,  dir, 2f,-2f,40,false,false,false);
				}
			
			} else {
				shootLoop.volume = 0.5f;
				float groundY = inGroundY - UnityEngine.Random.Range(10, 30);
				effects.AddEffect("smoke2", 4, 0-8+shootX ,-10+groundY, -1,0,1, null, "Enemies3");
				effects.AddEffect("hitconcrete", 4, shootX + UnityEngine.Random.Range(0,4),groundY + UnityEngine.Random.Range(-2,2), 0,0,dir, null, "Enemies3");
				snd.PlayRicochet(x-os.GetPlayerCenterX());
				snd.PlayHitConcrete(x-os.GetPlayerCenterX());

			}
			
			allX = (int)shootX - UnityEngine.Random.Range(10,80)*dir;
			if(insideWindow(allX)) {
				effects.AddAnim("roofshotfx2", (int)allX, inGroundY, dir, 2, 90);
			}
			
			allX = (int)shootX - UnityEngine.Random.Range(10,80)*dir;
			if(insideWindow(allX)) {
				effects.AddAnim("roofshotfx2", (int)allX, inGroundY, dir, 0, 90);
			}
		}
		// Cracking animation for every broken window. Eight ticks after breaking, it switches to
		// the shattered sprite, marks the window "done" so this runs once, and throws the crash
		// debris.
		for(int i=0;i<16;i++) {
			if(windows[i].isActive) {
				windows[i].time++;
				int time = windows[i].time;
				string status = windows[i].status;
				
				if(status == "run") {
					if(time == 8) {
						windows[i].SetSprite( gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-5a", 65) );
						windows[i].status = "done";
		
						os.flyingObjects.StartLargeDebris( windowCrash, windows[i].x + 4, windows[i].y + 5, 0, 0, 1, 0,8, 0,0).SetLayer("Level").SetSortingOrder(-1000);
					}
				}
			}
		}
	}
	private bool insideWindow(float inX) {
		// The two glass spans, exclusive at their ends. Anything between 460 and 542 or outside
		// 242–742 counts as wall.
		return (inX > 242 && inX < 460) || (inX > 542 && inX < 742);	
	}
	
	/// <summary>
	/// Loops a 520-frame back-and-forth strafe until a player climbs above y 1330 to the right of x
	/// 750. Setting time to 600 then starts a 240-frame descent, and at 840 the boss hides and the
	/// next trigger is armed.
	/// </summary>
	private void DoWindowShoot1() {
		time++;
		
		if(time < 600) {
			if(shootWindowNr==0) {
				if(time == 30) {
					shootWindowNr=1;
					PlayVoice("ShogunWindowsA" + UnityEngine.Random.Range(2,6), false);
				}
			} else if(shootWindowNr==1) {
				if(enemy.y < 1305) {
					if(!voice.IsPlaying()) {
						shootWindowNr=2;
						PlayVoice("ShogunWindowsB" + UnityEngine.Random.Range(2,6), false);
					}
				}
			}
			
			// The C# remainder is zero for negative multiples as well, so muzzle flashes fire at
			// time 4, 11, 18 and every 7 ticks from there, not only from 130 on.
			if(((time-130)%7) == 0) {
				os.effects.AddEffect(shootFrames, 2, -16*dir, -63, 0,0,1, enemy.sprite, "Level", -100);
				os.effects.AddEffect(shootFrames, 2, 27*dir, -61, 0,0,1, enemy.sprite, "Level", -100);
			}
			
			
			// Tracks the player's floor only while they stand on ground: target 1302 above y 1400,
			// otherwise 1430. The easing restarts only when the target changes, so a steady player
			// does not reset the move.
			if(player.status == "ground") {
				if(player.locY < 1400) {
					if(easeY.endVal != 1302) {
						easeY.Start(easeY.endVal, 1302, 120, false);
					}
				} else {
					if(easeY.endVal != 1430) {
						easeY.Start(easeY.endVal, 1430, 120, false);
					}
				} 
					
			}
			
			if(time == 1) {
				SetDir(-1);
				SetAnim("backshoot");
				// First half of the loop: the boss drifts left from 750 to 230 while the impact
				// point sweeps from 750 to 30. At 261 both reverse, and setting time to 0 at 520
				// makes the next frame restart at 1.
				shootEaseX.Start(750,30,260,true,false,false);
				easeX.Start(750,230,260,false,false,false);
			}
			DoWindowShoot((int)easeY.endVal + 26);
			
			if(time == 261) {
				SetDir(1);
				shootEaseX.Start(230,950,260,true,false,false);
				easeX.Start(230,750,260,false,false,false);
			}
			if(time == 520) {
				time = 0;
			}

			
			if(player.locY < 1330 && player.locX > 750) {
				time = 600;
				
				SetAnim("backair");
				easeY.Start(easeY.endVal,1560,240,false,false,false);
				
				snd.StopEnemyLoopInstant(shootLoop, "ShogunGunBackEnd");
				shootLoop = null;
				shootOn = false;
			}
		}
		
		enemy.SetPos(easeX.FrameEvent() + boingX.FrameEvent()*0.4f, easeY.FrameEvent() + boingY.FrameEvent()*0.2f);

		UpdateAnim();
		
		
		// Reached only after the exit branch pushed time to 600. That branch also nulls shootLoop,
		// which DoWindowShoot is no longer called with.
		if(time > 840) {
			enemy.SetActive(false);
			SetNextAppear();
		}
	}
	
	/// <summary>
	/// Closes the gun at 20, ignites the jets at 40, and from 50 flies 200 up and to the right over
	/// 60 frames before hiding at 100 and arming the next trigger.
	/// </summary>
	private void DoSideLeave() {
		time++;
		
		if(time==20) {
			snd.PlayLevelGameSound("ShogunGunClose", 800-os.GetPlayerCenterX());
			SetAnim("side");
		}
		
		enemy.SetPos(easeX.FrameEvent() + boingX.FrameEvent()*0.2f, easeY.FrameEvent() + boingY.FrameEvent()*0.1f);
		UpdateAnim();

		if(time==40) {
			snd.PlayLevelGameSound("ShogunJetTakeOff", 800-os.GetPlayerCenterX());
		}

		if(time==50) {
			easeX.Start(enemy.x,(int)enemy.x + 200,60,false,false,false);
			easeY.Start(enemy.y,(int)enemy.y - 200,60,false,false,false);
			SetAnim("dying");
		}

		if(time >= 100) {
			enemy.SetActive(false);
			SetNextAppear();
		}
	}
	/// <summary>
	/// Timed wall-breach script around the wall at (790, 1678). DoStingers is called here because
	/// DoPlay, which normally updates stingers, is not running yet.
	/// </summary>
	private void DoAppear1() {
		DoStingers();
		
		int objX = 790;
		int objY = 1678;
		int objY2 = 1678+34;
		
		time++;
		if(time == 1) {
			// Two stingers fly in from 240 units to the right at angles 180 and 170. Their volume
			// ramps over 40 frames; for example, at time 20 it is 0.5.
			StartStinger(objX+240,objY-50,0,0,180);
			StartStinger(objX+240, objY,0,0,170);
			SetStingerVolume(0);
			UnPauseStingers();
			SetStingerLayer("Enemies3","Enemies3");
		}
		if(time < 40) {
			SetStingerVolume(((float)time)/40f);	
		}
		if(time == 40) {
			SetNormalStingerVolume();
		}
		// Frame 56 stops the stingers as they hit. Stones 5,4,1,0 fly, with explosion and debris.
		// Frame 63 adds the second blast, launches stones 2,3,6,7 and swaps the wall to its broken
		// sprite.
		if(time == 56) {
			StopStingers();
			wallStones[5].Start(objX,objY-20,objY2,-1, 4f, -2);
			wallStones[4].Start(objX,objY+10,objY2,-1, 6f, -2);
			wallStones[1].Start(objX,objY-15,objY2,-1, 8f, -2);
			wallStones[0].Start(objX,objY+15,objY2,-1, 7f, -2);

			os.StartBigExplosion(objX,objY,1,-1,0, "Effects", true);
			
			for(int i=0;i<8;i++) {
				os.flyingObjects.StartDebris( UnityEngine.Random.Range(4,7),objX+8 + UnityEngine.Random.value*16 ,objY+8 - UnityEngine.Random.value*32, dir*(3 + UnityEngine.Random.value*9),-2 - UnityEngine.Random.value*3,0,0,480 );
				os.flyingObjects.StartLargeDebris( gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5a", new int[]{43}), objX + UnityEngine.Random.Range(-10f,10f),objY +UnityEngine.Random.Range(-10f,10f), -UnityEngine.Random.Range(3f,9f), UnityEngine.Random.Range(-4f,-1f), dir, 3,12, 12, 0.5f).SetRotation(10, dir);
				os.flyingObjects.StartLargeDebris( gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5a", new int[]{44}), objX + UnityEngine.Random.Range(-10f,10f),objY +UnityEngine.Random.Range(-10f,10f), -UnityEngine.Random.Range(3f,9f), UnityEngine.Random.Range(-4f,-1f), dir, 3,6, 6, 0.5f).SetRotation(10, dir);
			}
		}
		if(time == 60) {
			os.StartBigExplosion(objX+20,objY-10,1,-1,0, "Effects");
		}
		if(time == 62) {
			os.StartBigExplosion(objX+20,objY+10,1,0,0, "Effects");
		}
		if(time == 63) {
			os.StartBigExplosion(780,1666,2,-1,0, "Effects");
			
			wallStones[2].Start(objX,objY-10,objY2,-1, 3f, -3);
			wallStones[3].Start(objX,objY+20,objY2,-1, 3f, -1.5f);
			wallStones[6].Start(objX,objY-15,objY2,-1, 6f, -3);
			wallStones[7].Start(objX,objY+15,objY2,-1, 9f, -1.5f);
			
			for(int i=0;i<8;i++) {
				os.flyingObjects.StartDebris( UnityEngine.Random.Range(4,7),objX+8 + UnityEngine.Random.value*16 ,objY+8 - UnityEngine.Random.value*32, dir*(3+UnityEngine.Random.value*6),-2 - UnityEngine.Random.value*3,0,0,480 );
			}
			wall.SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-5a", 1));
		}
		if(time == 70) {
			os.StartBigExplosion(774,1688,3,-1,0, "Effects");
		}
		// Placed after the breach checks but runs at frame 10: the boss is shown at x 1090 and
		// eases to 875 over 160 frames, behind the wall area on the front layer.
		if(time == 10) {
			easeX.Start(objX+495,objX+85,160,false,false,false);
			enemy.SetLayer( "Enemies3" );
			enemy.SetPos(objX+300, objY+60);
			enemy.SetDir(-1);
			SetAnim("side");
			enemy.SetActive(true);
		}
		if(time == 100) {
			PlayVoice("ShogunWall" + UnityEngine.Random.Range(1,4));
		}
		if(time > 10) {
			enemy.SetPos(easeX.FrameEvent() + boingX.FrameEvent()*0.2f, objY+114 + boingY.FrameEvent()*0.1f);
			UpdateAnim();
		}
		
		if(time == 150) {
			SetAnim("sideopen");
			snd.PlayLevelGameSound("ShogunGunOpen", 800-os.GetPlayerCenterX());
		}
			
		// Hands over to DoSideShoot. easeY gets a one-frame easing to the current y so later
		// FrameEvent calls return a steady value.
		if(time == 180) {
			status = "sideshoot";
			time = 0;
			
			easeY.Start(enemy.y, (int)enemy.y, 1);
		}
	}
	
	/// <summary>
	/// Fires for 228 frames (108 + endTime) from a fixed muzzle point, then closes the gun and
	/// hands over to DoSideLeave.
	/// </summary>
	private void DoSideShoot() {
		int objX = 790;
		int objY = 1678;

		time++;
		int endTime = 120;
		
		if(time == 1) {
			SetAnim("sideshoot");
			
			shootLoop = snd.StartEnemyLoop("ShogunGunBackLoop", objX-os.GetPlayerCenterX(), "level");
			shootOn = true;
		}
		
		if(time < 108 + endTime) {
			// bulletVer advances every frame but is read every third. Starting from 0, the reads
			// see 3 (ySpeed 0.2, bullet type 10) and then 6, which resets it (ySpeed −0.1, type
			// 7), so those two alternate.
			bulletVer++;
			
			if(time % 3==0)  {
				float ySpeed;
				switch(bulletVer) {
					case 1: ySpeed = 0.3f; break;
					case 2: ySpeed = 0.4f; break;
					case 3: ySpeed = 0.2f; break;
					case 4: ySpeed = 0.5f; break;
					default: bulletVer = 0; ySpeed = -0.1f; break;
				}
				
				os.AddEnemyBullet(  7 + bulletVer,  objX,objY,    16*dir, ySpeed,    dir,   1008,   gameValues.GetEnemyWeaponPower("shogunminigun"), true,1, true);
				StartBulletAtEnemy(objX, objY,   16*dir, ySpeed);
			}
			// Every fifth frame fires a fast bullet with a vertical spread of ±8 units, plus a
			// muzzle flash and a small camera bounce. A second, visual bullet starts alongside
			// each shot.
			if(time % 5 == 1) {
				float randomY = (float)(-1 + os.GetRandomNumber()*2);
				os.AddEnemyBullet(12,objX,objY+randomY*8,    32*dir, randomY,    dir,   1008,  gameValues.GetEnemyWeaponPower("shogunminigun"), true,1, true);
				os.effects.AddEffect("gunfire2", 2, objX-26*dir, objY-2, 0,0,dir);
				StartBulletAtEnemy(objX, objY + randomY*8,   32*dir, randomY);
				
				os.BounceCam(1f,5);
			}
			
			// After ten frames, impacts rotate through three wall x ranges. Each frame places the
			// hole in one range and the land effect in another.
			if(time > 10) {
				switch(time % 3){
					case 0:  WallHit(UnityEngine.Random.Range(520,610), UnityEngine.Random.Range(1655,1700)); os.AddLandEffect(UnityEngine.Random.Range(520,610), UnityEngine.Random.Range(1655,1700), -1, false, true);  break;
					case 1:  WallHit(UnityEngine.Random.Range(670,740), UnityEngine.Random.Range(1655,1700)); os.AddLandEffect(UnityEngine.Random.Range(395,466), UnityEngine.Random.Range(1655,1700), -1, false, true); break;
					case 2:  WallHit(UnityEngine.Random.Range(395,466), UnityEngine.Random.Range(1655,1700)); os.AddLandEffect(UnityEngine.Random.Range(670,740), UnityEngine.Random.Range(1655,1700), -1, false, true); break;
				}
			}
		}
		if(time == 108 + endTime) {
			SetAnim("sideopen");
			snd.StopEnemyLoop(shootLoop, "ShogunGunBackEnd",objX-os.GetPlayerCenterX());
			shootLoop = null;
			shootOn = false;

			status = "sideleave";
			time = 0;
		}
			
		enemy.SetPos(easeX.FrameEvent() + boingX.FrameEvent()*0.2f, objY+114 + boingY.FrameEvent()*0.1f);
		UpdateAnim();
	}
	
	/// <summary>
	/// Spawns a bullet from the gun. x is capped at 30 units past the right screen edge; for
	/// example, camX 0, width 1920 and myRes 2 cap it at 990. bulletArray and bulletLength must
	/// grow together.
	/// </summary>
	private void StartBulletAtEnemy(float inX, float inY, float inSpeedX, float inSpeedY) {
		float maxX =  (os.camX + gfx.screenWidth)/myRes+30;
		if(inX > maxX) {
			inX = maxX;
		}
		
		Bullet bullet = gfx.GetBullet();
		bullet.Start( 12,  inX,inY, inSpeedX,inSpeedY,  -1, 0,1000,   player,  15,300, 0,0,0,false);
		os.bulletArray.Add(bullet);
		os.bulletLength++;

	}
	
	private void WallHit(int inX, int inY) {
		effects.AddRichochet(inX,inY,-1);
		os.flyingObjects.AddBulletHole( 2, inX + (int)UnityEngine.Random.Range(0,4), inY + (int)UnityEngine.Random.Range(-2,2));
		effects.AddEffect("hitconcrete", 4, inX + UnityEngine.Random.Range(0,4),inY + UnityEngine.Random.Range(-2,2), 0,0,1);
	}
	
	
	/// <summary>
	/// Drops from (600, −500) to (540, 48) over 120 frames. DoIntro only begins stepping these
	/// eases at time 60.
	/// </summary>
	public void StartIntro() 
	{
		x = 600;
		toX = 540;
		y = 0-500;
		toY = 48;
		easeX.Start( x, (int)toX, 120, true,    false,false );
		easeY.Start( y, (int)toY, 120, false,   true,false );
		
		StartSoundLoops();
		
		introStatus = "fall";
		status = "intro";
	}
	/// <summary>
	/// Jumps to the grounded pose, saves the checkpoint, and goes straight to the name display,
	/// silencing any speech already playing.
	/// </summary>
	public void StartSkipIntro( )
	{
		SetPos( 520, 48 );
		SetAnim( "idle" );
		
		os.SetCheckpoint( checkpointId, true, true );
		
		introStatus = "waitshowname";
		
		status = "intro";
		voice.Stop();
		snd.StopPlayersComment();
		
		system.intro.SkipIntro();
	}
	
	/// <summary>
	/// Creates the idle loop and idleEase once, at volume 0. It must run before DoIdleLoop or
	/// SetIdleVolume use idleEase.
	/// </summary>
	private void StartSoundLoops() {
		if(idleLoopOn == false) {
			idleLoopOn = true;

			idleLoop = snd.StartEnemyLoop("ShogunChainswordIdle", x-os.GetPlayerCenterX(), "level", 0);
			idleLoop.volume = 0;
			idleEase = new Easing(0);
			idleEase.Start(0,0,0);
		}
	}
	
	
	/// <summary>
	/// Maps the 0–100 ease value to AudioSource volume. For example, SetIdleVolume(100, 60) from 0
	/// reaches full volume after 60 calls.
	/// </summary>
	private void DoIdleLoop() {
		if(!idleLoopOn) {
			return;
		}
		idleVolume = idleEase.FrameEvent();
		idleLoop.volume = idleVolume/100f;
	}
	
	private void SetIdleVolume(int inVol, int inDur = 30) {
		idleEase.Start(idleVolume, inVol, inDur);
	}
	
	protected void DoIntro() 
	{
		time++;
		
		if(introStatus == "fall") {
			if(time == 30) {
				if(os.playerOnA) {
					os.player.SetPlayerDir(1, true);
				}
				if(os.playerOnB) {
					os.playerB.SetPlayerDir(1, true);
				}
			}	
			if(time == 55) {
				snd.PlayLevelGameSound("ShogunJetLanding", x-os.GetPlayerCenterX());
			}
			// For the first 59 frames the boss is held off-screen while game music fades as 1 −
			// t/60 (t = 30 gives 0.5). This early return also skips DoIdleLoop.
			if(time < 60) {
				snd.SetGameMusicVolume(1f-(((float)time)/60));	
				return;
			}
			SetPos( easeX.FrameEvent(), easeY.FrameEvent() );
			
			// On touchdown the checkpoint is saved and the idle loop ramps up over 60 frames.
			// Arcade mode skips both speeches and goes straight to the name display.
			if(easeY.IsDone()) {
				SetAnim( "land" );
				introStatus = "welcome";
				time = 0;
				
				os.BounceCam(2,20);
				os.SetCheckpoint(checkpointId, true, true);
				snd.StopMusic();
				SetIdleVolume(100, 60);

				for (int i=0;i<10;i++) {
					os.effects.AddEffect("smoke1", UnityEngine.Random.Range(2,10), x + UnityEngine.Random.Range(-60,60), y- UnityEngine.Random.Range(0,20), -1 + (i/5f) ,-UnityEngine.Random.Range(0.2f,0.5f), 1, null,"Effects", i);
				}
				os.flyingObjects.StartDebrisGroup(0,x-50,x+50,y-20,y,5, new int[]{ 4,5,6,15 } );
				
				if(main.gameData.gameMode == GameMode.Arcade) {
					introStatus = "waitshowname";
					time = 0;
					
					system.intro.StartShowName();
					return;
				} else {
					snd.PlayStreamedSound("Audio/Music/ShogunIntro2",1f);
				}
			}
		} else if(introStatus == "welcome") {
			if(time == 80) {
				PlayVoice("Intro" + enemyVersion, false, true, main.gameText.GetSubtitle("bounty4-5_1"));
			}
			// Waits at least 300 frames and then until the boss's voice ends. The comment step
			// does the same for both player voices before showing the name.
			if(time > 300) {
				if(!voice.IsPlaying()) {
					introStatus = "comment";
					time = 0;
				}
			}
		} else if(introStatus == "comment") {
			if(time == 20) {
				if(os.playerOnA) {
					snd.PlayPlayerLevelClip(os.player, "cutscenes", false,true,true, "Shogun3", main.gameText.GetSubtitle("bounty4-5" + main.gameData.player1Character));
				} else {
					snd.PlayPlayerLevelClip(os.playerB, "cutscenes", false,true,true, "Shogun3", main.gameText.GetSubtitle("bounty4-5" + main.gameData.player2Character));
				}
			}
			if(time > 300) {
				if(!snd.PlayerVoiceIsPlaying(1) && !snd.PlayerVoiceIsPlaying(2)) {
					introStatus = "waitshowname";
					time = 0;
					
					system.intro.StartShowName();
				}
			}
		}
		DoIdleLoop();
	}
	
	/// <summary>
	/// Fixed per-frame order: shared systems (hatches, curl, missiles, stingers and CheckShot's
	/// sword hitbox toggle) before the phase step, then UpdateAnim, then DoSword. DoSword therefore
	/// sees the frame the phase just chose.
	/// </summary>
	private void DoPlay() {
		time++;
		CheckHitFlash();
		DoIdleLoop();
		for(int i=0;i<3;i++) {
			hatch[i].FrameEvent();
		}
		DoCurl();
		
		if(missilesOn) {
			RunMissiles();
		}
		
		DoStingers();
		
		CheckShot();
		
		if(playStatus == "takeoff") {
			DoTakeOff();
		} else if(playStatus == "landing") {
			DoLanding();
			
		} else if(playStatus == "plow") {
			DoPlow();
		} else if(playStatus == "plowstop") {
			DoPlowStop();
		} else if(playStatus == "attack") {
			DoAttack();
			
		} else if(playStatus == "tobackshootout") {
			DoToBackShootOut();
		} else if(playStatus == "tobackdrones") {
			DoToBackDrones();
		} else if(playStatus == "waitdrones") {
			DoWaitDrones();
		} else if(playStatus == "toback") {
			DoToBack();
		} else if(playStatus == "tofront") {
			DoToFront();
		} else if(playStatus == "backmove") {
			DoBackMove();
		} else if(playStatus == "missiles") {
			DoMissiles();
		} else if(playStatus == "shootout") {
			DoShootOut();
		} else if(playStatus == "movetoshootout") {
			DoMoveToShootOut();
		} else if(playStatus == "waittoshootout") {
			DoWaitToShootOut();
		} else if(playStatus == "nextshootout") {
			DoNextShootOut();
		}

		if(chainOn) {
			if(audioLoop) {
				DoChain();
			}
		}
		
		UpdateAnim();
		
		DoSword();
		
		enemyHealthbar.BossFrameEvent();
	}
	
	/// <summary>
	/// First takeoff after the intro. Unlike StartTakeOff it does not flip gameStatus and makes the
	/// boss hurtable.
	/// </summary>
	public override void StartPlay()
	{
		status = Enemy2.PLAY;
		playStatus = "takeoff";
		time = 0;

		toY = -1*500;
		toX = x + 30*dir;
		
		easeX.Start(x,(int)toX,60,false);
		easeY.Start(y,(int)toY,60,false);
		
		StartSoundLoops();
		SetIdleVolume(0, 10);
		SetCanBeHurt(true);
	}
	/// <summary>
	/// Setting time to −30 makes DoTakeOff wait 30 extra grounded frames before lift-off.
	/// gameStatus flips here, so the mode chosen at frame 80 is the opposite of the round just
	/// played.
	/// </summary>
	private void StartTakeOff() {
		SetIdleVolume(0, 10);
		StopSoundLoopInstant(true);
		chainOn = false;
		
		playStatus = "takeoff";
		time = 0;
		snd.PlayLevelGameSound("ShogunJetTakeOff", x-os.GetPlayerCenterX());
		
		toY = -1*400;
		toX = x + 30*dir;
		
		easeX.Start(x, (int)toX, 60, false);
		easeY.Start(y, (int)toY, 60, false);
		time = 0-30;

		if(gameStatus == "shootout") {
			gameStatus = "drones";
		} else if(gameStatus == "drones") {
			gameStatus = "shootout";
		}
	}
	/// <summary>
	/// Lift-off happens at 30 with smoke and debris. The jet blast hits players only from 30 to 39.
	/// At 80 the boss becomes unhurtable and in cover, then heads to the background for the current
	/// mode.
	/// </summary>
	private void DoTakeOff() {
		
		if(time == 1) {
			SetAnim("takeoff");
		}
		
		if(time < 30) {
			return;
		}
		if(time==30) {
			os.BounceCam(2,15);
			for (int i=0;i<10;i++) {
				os.effects.AddEffect("smoke1", UnityEngine.Random.Range(2,10), x + UnityEngine.Random.Range(-60,60), y- UnityEngine.Random.Range(0,20), -1 + (i/5f) ,-UnityEngine.Random.Range(0.2f,0.5f), 1, null,"Effects", i);
			}
			
			// Random.Range(1,3) yields 1 or 2, giving an even chance of debris flying left or
			// right.
			int inDir = UnityEngine.Random.Range(1,3) == 1 ? -1 : 1;
			os.flyingObjects.StartDebrisGroup(inDir, x-30, x+30, y-20, y, 10, new int[]{4,5,6} );
		}
		if(time < 40) {
			os.CheckHitPlayers( x-60, x+60 ,y-200,y+20, dir, 3.0f, -3.0f, 40, false, false, true );
		}
		SetPos(easeX.FrameEvent(), easeY.FrameEvent());
		
		if(time == 80) {
			SetCanBeHurt(false);
			InCover = true;
		
			if(gameStatus == "shootout") {
				StartHatches();
				StartToBackShootOut();
			} else if(gameStatus == "drones"){
				StartToBackDrones();
			}
		}
	}
	
	/// <summary>
	/// Falls from y −300 to 48 over 60 frames. The boss is hurtable again and out of cover for the
	/// whole ground round.
	/// </summary>
	private void StartLanding() {
		y = 0-300;
		toY = 48;
		
		SetAnimAndStatus("air","landing");

		easeY.Start(y,(int)toY,60,false,true,false);
		SetCanBeHurt(true);
		InCover = false;
	}
	private void DoLanding() {
		
		SetPos(x,easeY.FrameEvent());
		
		// Faces the players' side and lands behind centre. For example, a player centre of 600 >
		// 480 gives dir 1 and x = 360 in a shootout (330 for drones). Drone rounds alternate
		// version 1 and 2.
		if(time == 1) {
			if(os.GetPlayerCenterX() > middleX) {
				SetDir(1);
			} else {
				SetDir(-1);
			}
			if(gameStatus == "shootout") {
				x = middleX - 120*dir;
			} else if(gameStatus == "drones") {
				x = middleX - 150*dir;
				droneVersion++;
				if(droneVersion > 2) {
					droneVersion = 1;
				}
				drones.StartDrones(droneVersion, dir);
			}
			// With two players, if either stands more than 110 beyond centre on the side opposite
			// the facing, the landing spot moves out to ±160.
			if(os.TwoActivePlayers()) {
				if(dir == -1) {
					if(os.player.locX > middleX+110 || os.playerB.locX > middleX+110) {
						x = middleX + 160;
						return;
					}
				}
				if(dir == 1) {
					if(os.player.locX < middleX-110 || os.playerB.locX < middleX-110) {
						x = middleX - 160;
						return;
					}
				}
				
			}
		}
		if(time > 36) {
			os.CheckHitPlayers( x-60, x+60 ,y-200,y+20, dir, 3.0f, -3.0f, 40, false, false, true );
		}
		// Touchdown at 62. Drone rounds then wait for a player to come close, while shootout
		// rounds attack at 100.
		if(time == 62) {
		
			SetIdleVolume(100, 10);
			SetAnim("land");
			os.BounceCam(2,20);
			
			for (int i=0;i<10;i++) {
				os.effects.AddEffect("smoke1", UnityEngine.Random.Range(2,10), x + UnityEngine.Random.Range(-60,60), y- UnityEngine.Random.Range(0,20), -1 + (i/5f) ,-UnityEngine.Random.Range(0.2f,0.5f), 1, null,"Effects", i);
			}
			if(gameStatus == "drones") {
				playStatus = "waitdrones";
				time = 0;
				return;
			}
		}
		if(time == 100) {
			if(gameStatus == "shootout") {
				StartAttack();
			}
		}
	}
	
	private void DoWaitDrones() {
		if(time == 20) {
			if(!voice.IsPlaying()) {
				droneComment++;
				if(droneComment > 9) {
					droneComment = 1;
				}
				PlayVoice("ShogunDronePun" + droneComment);
			}
		}
		// After 80 frames, a player in play within 160 units triggers an attack. attackToIdle
		// makes DoAttack return here instead of taking off.
		if(time > 80) {
			if(UnityEngine.Mathf.Abs(player.locX - x) < 160) {
				if(player.InPlay(false, true)) {
					StartAttack();
					attackToIdle=true;
				}
			}
		}
	}
	public bool WaitingDrones() {
		return playStatus == "waitdrones";
	}
	
	/// <summary>
	/// Ignored once health is zero or below. The stop point depends on how many plows came before:
	/// round 0 stops at middleX − 26·dir, round 1 at +26·dir, and later rounds at +65·dir. For
	/// example, dir 1 on round 2 gives 545.
	/// </summary>
	public void StartPlow() {
		if(health<=0) {
			return;
		}
		if(!voice.IsPlaying()) {
			plowComment++;
			if(plowComment > 8) {
				plowComment = 1;
			}
			PlayVoice("ShogunSawRoof" + plowComment);
		}
		
		SetAnimAndStatus("plowstart","plow");
		
		if(roundNr == 0) {
			toX = middleX - 26*dir;
		} else if(roundNr == 1) {
			toX = middleX+ 26*dir;
		} else {
			toX = middleX+ 65*dir;
		}

		StartSoundLoop("ShogunChainswordStart", "ShogunChainswordLoop");
		chainOn = true;
		chainEase.Start(1000,1000,1,true);
		SetIdleVolume(0, 30);

		roundNr++;
	}
	private void DoPlow() {
		// The blade strikes the ground at 70. From then on the hit zone widens to ±100 and reaches
		// 500 up, with debris and a "hitobject" event every 10 frames.
		if(time == 70) {
			os.BounceCam(2,10);
			snd.PlayLevelGameSound("ShogunChainswordImpact", x-os.GetPlayerCenterX());
			groundHit.SetActive(true);
			groundHitTime = 0;
		}
		if(time > 70) {
			os.CheckHitPlayers( x-100, x+100 ,y-500,y+20, dir, 3.0f, -3.0f, 40, false, false, false );
			DoGroundHit();
			
			if(time%10 == 1) {
				os.flyingObjects.StartDebrisGroup(dir,x+80*dir,x+100*dir,y-20,y,2, new int[]{ 2,4,5,7,14,15 }  );
				os.EventCallActiveObjects("hitobject", new float[]{x-100,x+100,y-40,y+20,(float)dir});
			}
		} else {
			os.CheckHitPlayers( x-60,x+60 ,y-200,y+20, dir, 3.0f, -3.0f, 40, false, false, false );
		}
		
		if(time < 105) {
			return;
		}
		if(time == 105) {
			SetAnim("plowwalk");
		}
		if(((time-105)%100) == 40 || ((time-105)%100) == 90) {
			os.BounceCam(1,4);
		}
		// Walking starts at 105 with speed rising by 0.05 per frame until it reaches 1. The boss
		// stops once x passes toX in the facing direction and plays the chainsword end clip once.
		if(speedX < 1f) {
			speedX += 0.05f;
		}
		SetPos(x + speedX*dir, y);
		if(dir == 1) {
			if(x >= toX) {
				SetAnimAndStatus("plowstop",null);

				loopSource.clip = snd.levelClips["ShogunChainswordEnd"];
				loopSource.loop = false;
				loopSource.Play();
			}
		} else {
			if(x <= toX) {
				SetAnimAndStatus("plowstop",null);

				loopSource.clip = snd.levelClips["ShogunChainswordEnd"];
				loopSource.loop = false;
				loopSource.Play();

			}
		}
		
	}
	/// <summary>
	/// Shows frame groundHitTime/4 every fourth tick. At 28 it shows frame 7 and the counter
	/// resets, so frames 1–7 loop and index 7 stays within the eight loaded frames.
	/// </summary>
	private void DoGroundHit() {
		groundHit.SetPos(x + 84*dir, y);
		
		groundHitTime++;
		if((groundHitTime % 4) == 0) {
			groundHit.SetSprite(groundHitFrames[groundHitTime/4]);
			if(groundHitTime >= 4 * 7) {
				groundHitTime = 0;
			}
		}
	}

	/// <summary>
	/// Stuck for 120 frames with shaking, debris and the wide hit zone, then the blade is pulled
	/// out. At 185 the attack counter resets and the sword attack begins.
	/// </summary>
	private void DoPlowStop() {
		if(time == 10) {
			SetAnim("stuck");
		}

		if(time < 120) {
			if((time % 6) == 2) {
				os.BounceCam(1,2);
			}
			if((time % 6) == 1) {
				os.flyingObjects.StartDebrisGroup(dir*2,x+80*dir,x+100*dir,y-20,y,2, new int[]{ 2,4,5,7,14,15 }  );
			}
			os.CheckHitPlayers( x-100, x+100 ,y-200,y+20, dir, 3.0f, -3.0f, 40, false, false, false );
			DoGroundHit();
		}
		if(time == 110) {
			SetIdleVolume(100, 20);
		}
		if(time == 120) {
			SetAnim("plowend");
			groundHit.SetActive(false);
		}
		if(time > 120) {
			os.CheckHitPlayers( x-60, x+60 ,y-200,y+20, dir, 3.0f, -3.0f, 40, false, false, true );
		}

		
		if(time >= 120+65) {
			
			attackCount=0;
			SetIdleVolume(0, 20);
			SetAnimAndStatus("attack");
		}
	}
	/// <summary>
	/// A single swing. The body hurts on contact every frame, and at 67 a low band 196 units either
	/// side is hit and nearby objects are struck.
	/// </summary>
	private void DoAttack() {
		if(time==1) {
			snd.PlayLevelGameSound("ShogunChainswordSwoosh", x-os.GetPlayerCenterX());
		
			attackCount++;
			if(!voice.IsPlaying()) {
				attackNr++;
				if(attackNr>15) {
					attackNr=1;
				}
				PlayVoice("ShogunSword" + attackNr);
			}
		}
		os.CheckHitPlayers( x-60, x+60 ,y-200,y+20, dir, 3.0f, -3.0f, 40, false, false, true );
		
		if(time >= 66 && time <= 71) {
			int inDir = UnityEngine.Random.Range(1,3);
			os.flyingObjects.StartDebrisGroup(dir*inDir, x+50*dir,x+150*dir+ 46*dir,y-20,y,5, new int[]{4,5,6,15,14,16} );
		}
		

		if(time == 67) {
			os.CheckHitPlayers( x-150-46,x+150+46 ,y-34,y+20,  dir,2f,-5f,40,false,false,false );
			os.EventCallActiveObjects("hitobject", new float[]{x-150-46,x+150+46,y-40,y+20,(float)dir});
		}
		if(time == 66) {
			snd.PlayGameSound("DebrisStones", x-os.GetPlayerCenterX());
			for(int i=0;i<5;i++) {
				os.flyingObjects.StartLargeDebris( gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5a", new int[]{43}), x + (150f + UnityEngine.Random.Range(-10f,10f))*dir, y - UnityEngine.Random.Range(10f,20f), UnityEngine.Random.Range(3f,9f)*dir, -UnityEngine.Random.Range(2f,5f), dir,3,12, 12,0.5f).SetRotation(10, dir);
				os.flyingObjects.StartLargeDebris( gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5a", new int[]{44}), x + (150f + UnityEngine.Random.Range(-10f,10f))*dir, y - UnityEngine.Random.Range(10f,20f), UnityEngine.Random.Range(3f,9f)*dir, -UnityEngine.Random.Range(2f,5f), dir, 3,6, 6,0.5f).SetRotation(10, dir);
			}
			os.BounceCam(3,10);
		}
		if(time == 64) {
			SetIdleVolume(100, 20);
		}
		
		if(time == 90) {
			if(attackToIdle) {
				attackToIdle = false;
				playStatus = "waitdrones";
				time = 0;
				return;
			}
		}
		// Combo rule after the second plow: below 60% health one extra swing is allowed, below 40%
		// two. For example, 350/1000 health with attackCount 2 gives 0.35 < 0.4, so it swings
		// again.
		if(time == 91) {
			if(roundNr > 1) {
				if((health/(startHealth*1f) < 0.6f && attackCount < 2) || (health/(startHealth*1f) < 0.4f && attackCount < 3)) {
					StartAttack();
					return;
				}
			}
		}
		if(time > 100) {
			StartTakeOff();
		}
	}
	private void StartAttack() {
		SetAnimAndStatus("attack","attack", true);
		SetIdleVolume(0, 20);
	}
	/// <summary>
	/// Sets the background hover x to 180 units on the facing side and rises to y 0 over 120 frames
	/// before DoToBackShootOut.
	/// </summary>
	private void StartToBackShootOut() {
		locX = middleX + 180*dir;
		
		ResetCam();
		easeY.Start(y, 0, 120, false, false, true);
		SetAnimAndStatus("backair","tobackshootout");
	}
	
	private void StartToBackDrones() {
		locX = middleX;
		
		ResetCam();
		easeY.Start(y, 0, 120, false, false, true);
		SetAnimAndStatus("backair","tobackdrones");
	}
	/// <summary>
	/// Starts camera compensation from the current camera position, so only later camera movement
	/// shifts the background boss.
	/// </summary>
	private void ResetCam() {
		lastCamX = os.camX;
		lastCamY = os.camY;
		camSpeedX=0;
		camSpeedY=0;
		camX=0;
		camY=0;	
	}
	/// <summary>
	/// Places the boss 70% of the way from centre toward the players; for example, a centre of 680
	/// gives 620.
	/// </summary>
	private void StartToBack() {
		if(x > middleX) {
			SetDir(-1);
		} else {
			SetDir(1);
		}
		x = middleX + (os.GetPlayerCenterX() - middleX)*0.7f;
		ResetCam();

		toY = 0;

		locX = x;
		locY = y;
		easeY.Start(y,(int)toY,70,false,false,true);
		SetAnimAndStatus("backair","toback");
		SetCanBeHurt(false);
		
		InCover = true;
	}


	private void DoBackCam() {
		// Half of each frame's camera movement, in world units, is accumulated. For example, a
		// 20-pixel move at myRes 2 shifts the boss 5 units, so it drifts like a distant layer.
		camSpeedX = (os.camX - lastCamX)/myRes*0.5f;
		camSpeedY = (os.camY - lastCamY)/myRes*0.5f;
		lastCamX = os.camX;
		lastCamY = os.camY;
		
		camX += camSpeedX;
		camY += camSpeedY;
	}
	
	private void DoToBack() {
		DoBackCam();
		locY = easeY.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
		
		if(time == 71) {
			// While pre-built enemies remain, every return to the background leads to another
			// shootout before missiles.
			if(enemyNr < enemyLength) {
				StartMoveToShootOut();
				return;
			}
			
			CheckBackMoveToPlayer();
		}
	}
	
	
	/// <summary>
	/// Compares the on-screen x (locX + camX) with the players' centre. If it differs by more than
	/// 100, the boss moves so that locX + camX lands on the centre; for example, centre 700 and
	/// camX 10 give toX 690. Otherwise missiles fire at once.
	/// </summary>
	private void CheckBackMoveToPlayer() {
		float red = (locX + camX) - os.GetPlayerCenterX();
		if(UnityEngine.Mathf.Abs(red) > 100) {
			toX = middleX + (os.GetPlayerCenterX() - middleX) - camX;
			
			easeX.Start(locX,(int)toX,120,false);
			if(red > 0) {
				SetDir(-1);
			} else {
				SetDir(1);
			}
			SetAnimAndStatus("backmove");
			moveDone = "missiles";
			
			return;
		}
		StartMissiles();
	}
	
	/// <summary>
	/// Stops at 70, turns around at 90 (with the missiles-loaded sound when missiles follow), and
	/// runs the queued follow-up after 120.
	/// </summary>
	private void DoBackMove() {
		DoBackCam();
		locX = easeX.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);

		if(time == 90) {
			if(moveDone == "missiles") {
				snd.PlayLevelGameSound("MissileLoaded", x-os.GetPlayerCenterX());
			}
		}
		if(time == 70) {
			SetAnim("backstop");
		}
		if(time == 90) {
			SetDir(-dir);
		}
		if(time > 120) {
			if(moveDone == "missiles") {
				StartMissiles();

			} else if(moveDone == "tofront") {
				StartToFront();
			}
		}
	}
	
	private void StartMissiles() {
		SetAnimAndStatus("missiles");
	}
	/// <summary>
	/// Three missile pairs fire at 20, 25 and 30. A 10-unit recoil eases out and back between 20
	/// and 100 on top of the hover position. Missiles update until 145.
	/// </summary>
	private void DoMissiles() {
		DoBackCam();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
		
		if(time == 20) {
			snd.PlayLevelGameSound("EnemyMissileStart", x-os.GetPlayerCenterX());
		
			missilesOn = true;
			missiles[0].Start(locX-16, locY-76, locX - 450,locY -300);
			missiles[1].Start(locX+16, locY-76, locX + 450,locY -300);
			os.effects.AddEffect(smokeFrames, 4, -16*dir, -82, -0.2f, -1f,1, enemy.sprite,"Enemies2", 500);
			os.effects.AddEffect(smokeFrames, 4, 16*dir, -82, 0.2f, -1f,1, enemy.sprite,"Enemies2", 500);
			easeY.Start(0, 10,20,false,false,true);
		}
		
		if(time == 40) {
			easeY.Start(10, 0,60,false);
		}
		if(time >= 20 && time <= 100) {
			enemy.SetPosY(y + easeY.FrameEvent());
		}
		
		if(time == 25) {
			missiles[2].Start(locX-16, locY-70, locX - 400,locY -300);
			missiles[3].Start(locX+16, locY-70, locX + 400,locY -300);
		}
		
		if(time == 30) {
			missiles[4].Start(locX-16, locY-70, locX - 350,locY -350);
			missiles[5].Start(locX+16, locY-70, locX + 350,locY -350);
		}

		if(time == 76) {
			SetAnim("backair");
		}

		if(time == 145) {
			missilesOn = false;
		}
		
		// Reached only while stingers are still in use after frame 200. At half health or below, a
		// shootout is forced instead of returning to the front.
		if(time == 305) {	
			if(enemyNr < enemyLength) {
				float halfHealth = startHealth/2f;
				if(health <= halfHealth) {
					shootOutTimes-=2;
					StartMoveToShootOut();
				}
			}
			
		}

		if(time > 200) {
			if(stingerUseLength == 0) {
				StartToFront();
			}
		}
	}
	
	
	/// <summary>
	/// Exits 200 units toward the players' side and up to −400 over 120 frames, after a 30-frame
	/// hover from the negative time. shootOutTimes resets here.
	/// </summary>
	private void StartToFront() {
		if(os.GetPlayerCenterX() < middleX) {
			SetDir(-1);
		} else {
			SetDir(1);
		}

		easeY.Start(locY,0-400,120,false,true,false);
		easeX.Start(locX, (int)locX + 200*dir, 120, true);
		
		SetAnimAndStatus("backmove","tofront");
		shootOutTimes=0;
		
		time = 0-30;
	}
	
	private void DoToFront() {
		DoBackCam();
		
		if(time < 0) {
			SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
			return;
		}
		if(time == 0) {
			SetAnimAndStatus("backmove","tofront");
		}

		locX = easeX.FrameEvent();
		locY = easeY.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
		
		
		// The exit eases end at 120, so frames 121–200 pass off-screen before StartLanding.
		if(time > 200) {
			StartLanding();
		}
	}
	
	
	
	private void ContinueShootOut() {
	}
	
	
	/// <summary>
	/// Staggers the three hatches by 0, 90 and 180. Odd shootOutNr starts with hatch 2 (x 648) and
	/// even with hatch 0 (x 308), so the opening order alternates each shootout.
	/// </summary>
	private void StartHatches() {
		if(shootOutNr % 2 == 1) {
			hatch[0].StartWaitHatch(180);
			hatch[1].StartWaitHatch(90);
			hatch[2].StartWaitHatch(0);
		} else {
			hatch[0].StartWaitHatch(0);
			hatch[1].StartWaitHatch(90);
			hatch[2].StartWaitHatch(180);
		}
	}
	private void SetNextShootOut() {
		shootOutNr++;
		
	}
	

	
	private void DoToBackShootOut() {
		DoBackCam();
		if(time == 1) {
			if(x > middleX) {
				SetDir(-1);
			} else {
				SetDir(1);
			}
		}
		locY = easeY.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
		
		if(time >= 300) {
			StartShootOut();
		}
	}
	
	/// <summary>
	/// Drone-round launch from the centre of the background: three narrowing missile pairs at 120,
	/// 130 and 140, a climb off the top from 170, and landing at 215.
	/// </summary>
	private void DoToBackDrones() {
		DoBackCam();
		if(time == 1) {
			SetDir(1);
		}

		locY = easeY.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
		
		if(time == 120) {
			snd.PlayLevelGameSound("EnemyMissileStart", x-os.GetPlayerCenterX());
		
			missilesOn = true;
			missiles[0].Start(locX-16, locY-86, locX - 350,locY -350);
			missiles[1].Start(locX+16, locY-86, locX + 350,locY -350);
			os.effects.AddEffect(smokeFrames, 4, -16*dir, -92, -0.2f, -1f,1, enemy.sprite,"Enemies2", 500);
			os.effects.AddEffect(smokeFrames, 4, 16*dir, -92, 0.2f, -1f,1, enemy.sprite,"Enemies2", 500);
			easeY.Start(easeY.FrameEvent(), 15,120,false);
			
		}
		
		if(time == 130) {
			missiles[2].Start(locX-16, locY-80, locX - 250, locY -350);
			missiles[3].Start(locX+16, locY-80, locX + 250, locY -350);
		}
		
		if(time == 140) {
			missiles[4].Start(locX-16, locY-83, locX - 150, locY -500);
			missiles[5].Start(locX+16, locY-83, locX + 150, locY -500);
		}
		if(time == 170) {
			easeY.Start(easeY.FrameEvent(),0-400,60,false,true,false);
		}
		if(time == 155) {
			snd.PlayLevelGameSound("ShogunJetLanding", x-os.GetPlayerCenterX());
		}
		if(time == 215) {
			StartLanding();
		}
		
	}
	
	
	/// <summary>
	/// Odd numbers face left and even face right. toX subtracts camX so the boss shows at middleX ±
	/// 250 after drift; for example, shootOutNr becoming 3 gives 230 − camX.
	/// </summary>
	private void StartMoveToShootOut() {
		shootOutNr++;
		if(shootOutNr % 2 == 1) {
			SetDir(-1);
		} else {
			SetDir(1);
		}
		
		toX = middleX + 250*dir - camX;
		
		StartHatches();
		
		SetAnimAndStatus("backmove","movetoshootout");
		easeX.Start(locX, (int)toX, 120);
	}
	
	private void StartShootOut() {
		SetNextShootOut();
		toX = middleX + 180*dir - camX;
		
		easeX.Start(locX, (int)toX, 120);
		
		SetAnimAndStatus("backmove","shootout");
	}
	/// <summary>
	/// Releases the next pre-built enemy at inX on ground level 48 and nulls its slot, so Kill no
	/// longer owns it. Calls after the last enemy do nothing.
	/// </summary>
	public void StartEnemy(float inX) {
		if(enemyNr < enemyLength) {
			EnemyRun enemy = enemies[enemyNr];
			enemies[enemyNr] = null;
			enemy.x = inX;
			enemy.y = 48;
			os.ActivateObject( enemy );
			enemy.ActivateObject();
			enemy.StartEnemy();
			enemyNr++;
		}
	}
	
	private void DoMoveToShootOut() {
		DoBackCam();
		locX = easeX.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);

		if(time == 80) {
			SetAnim("backair");
		}
		
		if(time >= 360) {
			playStatus = "shootout";
			time = 0;
		}
	}
	
	private void DoWaitToShootOut() {
		DoBackCam();
		
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);

		if(time == 1) {
			SetAnim("backair");
		}
		if(time >= 300) {
			SetAnimAndStatus("backmove","shootout");
		}
	}
	/// <summary>
	/// From the left half, the boss drifts to middleX + 180 over 250 frames while the impact point
	/// sweeps from −180 to +280 over 120 frames; the right half mirrors this. Firing covers frames
	/// 80–185, the climb starts at 160, and StartLanding follows at 220.
	/// </summary>
	private void DoShootOut() {
		
		if(time == 1) {	
			if(x > middleX) {
				SetDir(-1);
			} else {
				SetDir(1);
			}

			SetAnim("backshoot");
		
			shootLoop = snd.StartEnemyLoop("ShogunGunBackLoop", locX-middleX, "level");
			shootOn = true;
			shootOutTimes++;
			
			if(locX < middleX) {
				toX = middleX + 180;
				shootEaseX.Start(middleX - 180, middleX + 280, 120, true);
			} else {
				toX = middleX - 180;
				shootEaseX.Start(middleX + 180, middleX - 280, 120, true);
			}
			easeX.Start(locX, (int)toX, 250);
		}
		if(time == 10) {
			shootComment++;
			if(shootComment > 5) {
				shootComment = 1;
				shootCommentVer = shootCommentVer == "B" ? "A" : "B";
			}
			PlayVoice("ShogunWindows" + shootCommentVer + shootComment, false);
		}
		if(time == 160) {
			easeY.Start(locY, (int)locY - 500,100,false,true,false);
		}
		if(time >= 160) {
			locY = easeY.FrameEvent();
		}
		if(time == 160) {
			
			snd.PlayLevelGameSound("ShogunJetLanding", x-os.GetPlayerCenterX());
		}
		if(time == 220) {
			StartLanding();
			return;
		}
		
		
		DoBackCam();
		locX = easeX.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);
		
		if(time <= 185) {
			if(((time-130)%7) == 0) {
				os.effects.AddEffect(shootFrames, 2, -16*dir, -63, 0,0,1, enemy.sprite, "Effects", 0);
				os.effects.AddEffect(shootFrames, 2, 27*dir, -61, 0,0,1, enemy.sprite, "Effects", 0);
			}
		}

		if(time >= 80 && time <= 185) {
			shootX =  shootEaseX.FrameEvent();
			
			shootLoop.panStereo = (locX - middleX)/400;
						
			
			if((time % 4) == 0) {
				if((time%8) == 0) {
					effects.AddAnim("roofsmokerug", (int)shootX, 48, dir, 0, 40);
					effects.AddAnim("roofsmokefx1", (int)shootX, 48, dir, 0, 50);
					effects.AddAnim("roofsmokefx2", (int)shootX, 48, dir, 0, 60);
	
					if((time%16) == 0) {
						effects.AddEffect("smoke2", 4, -8 + (int)(shootX - UnityEngine.Random.Range(70,120)*dir) ,40 - UnityEngine.Random.Range(10,60), 0,0,dir, null, "Effects", 1000);
					}
					if((time%16) == 0) {	
						effects.AddEffect("gunhit", 3, shootX - UnityEngine.Random.Range(60,140)*dir, 48 - UnityEngine.Random.Range(10,40), 0,0,1, null, "Effects", 1001);
					}
					
					DoBulletDebris(shootX, 48);
				}

				
				// Impacts within ±24 of a hatch ricochet and close it. The 24–36 margin does
				// nothing, and only open roof outside all hatch zones hits players.
				if(shootX > hatchX[0] - 36 && shootX < hatchX[0] + 36) {
					if(shootX > hatchX[0] - 24 && shootX < hatchX[0] + 24) {
						ShowHit(shootX,16);
						snd.PlayRicochetH(shootX-os.GetPlayerCenterX());
						hatch[0].CloseHatch();
					}
				} else if(shootX > hatchX[1] - 36 && shootX < hatchX[1] + 36) {
					if(shootX > hatchX[1] - 24 && shootX < hatchX[1] + 24) {	
						ShowHit(shootX,16);
						snd.PlayRicochetH(shootX-os.GetPlayerCenterX());
						hatch[1].CloseHatch();
					}
				} else if(shootX > hatchX[2] - 36 && shootX < hatchX[2] + 36) {
					if(shootX > hatchX[2] - 24 && shootX < hatchX[2] + 24) {
						ShowHit(shootX,16);
						snd.PlayRicochetH(shootX-os.GetPlayerCenterX());
						hatch[2].CloseHatch();
					}
				} else {			
					effects.AddAnim("roofshotfx2", (int)shootX - UnityEngine.Random.Range(10,80)*dir, 48, dir, 2, 90);
					effects.AddAnim("roofshotfx2", (int)shootX - UnityEngine.Random.Range(10,80)*dir, 48, dir, 0, 90);
					
					if((time% 8) == 0) {
						effects.AddAnim("roofshotfx1", (int)shootX, 48, dir, 0, 100);
					}

					// The 30-unit hit segment behind the impact point is cut at the edge of any
					// hatch zone it reaches into. For example, dir 1 with shootX 360 gives hitX
					// 330, which is moved to 344, so hatches shield players.
					float hitX;
					if(dir == 1) {
						hitX = shootX - 30;
						if(shootX > hatchX[0] - 36 && hitX < hatchX[0] + 36) {
							hitX = hatchX[0] + 36;
						}
						if(shootX > hatchX[1] - 36 && hitX < hatchX[1] + 36) {
							hitX = hatchX[1] + 36;
						}
						if(shootX > hatchX[2] - 36 && hitX < hatchX[2] + 36) {
							hitX = hatchX[2] + 36;
						}
						
						if(os.CheckHitPlayers(hitX, shootX, -500, 60, dir,2f,-2f,40,false,false,false )) {
							player = os.GetClosestPlayer(hitX, 60, true);
							os.effects.AddEffect("airhit", 2, player.locX, player.locY - 24, 0,0,1);
						}
					} else {
						hitX = shootX + 30;
						
						if(shootX < hatchX[0] + 36 && hitX > hatchX[0] - 36) {
							hitX = hatchX[0] - 36;
						}
						if(shootX < hatchX[1] + 36 && hitX > hatchX[1] - 36) {
							hitX = hatchX[1] - 36;
						}
						if(shootX < hatchX[2] + 36 && hitX > hatchX[2] - 36) {
							hitX = hatchX[2] - 36;
						}
						
						if(os.CheckHitPlayers(shootX, hitX,  -500, 60, dir,2f,-2f,40,false,false,false )) {
							player = os.GetClosestPlayer(hitX, 60, true);
							os.effects.AddEffect("airhit", 2, player.locX, player.locY - 24, 0,0,1);
						}
					}
				} 
				
			}
		}
		// The gun loop stops at 200, after firing ended at 185 and before the 220 landing.
		if(time == 200) {
			snd.StopEnemyLoop(shootLoop, "ShogunGunBackEnd");	
			shootLoop = null;
			shootOn = false;
			SetAnim("backair");
		}
	}
	/// <summary>
	/// Turns and re-arms the hatches at 120. At 360 it re-enters the shootout at time 120, skipping
	/// its time-1 setup and the comment at 10.
	/// </summary>
	private void DoNextShootOut() {
		DoBackCam();
		locX = easeX.FrameEvent();
		SetPos(locX + camX + boingX.FrameEvent()*0.2f, locY + camY + boingY.FrameEvent()*0.2f);

		if(time == 120) {
			SetDir(-dir);
			StartHatches();
		}
		
		if(time == 360) {
			playStatus = "shootout";
			time = 120;
		}
	}
	
	private void ShowHit(float inX, float inY) {
		effects.AddRichochetH( (int) inX, (int)inY,dir);

		effects.AddEffect("smoke2", 4, 0-8+inX ,0-10+inY, -1,0,1);
		effects.AddEffect("hitconcrete", 4, inX + UnityEngine.Random.Range(0,4),inY + UnityEngine.Random.Range(-2,2), 0,0,1);
	}
	
	
	
	/// <summary>
	/// Missiles receive the same camera offset as the background boss, so they stay aligned with
	/// it.
	/// </summary>
	private void RunMissiles() {
		for(int i=0;i<6;i++) {
			missiles[i].FrameEvent(camX, camY);
		}
	}
	
	private void StartStinger(float inX, float inY, float inSpeedX, float inSpeedY, float inAngle) {
		Stinger stinger;
		if(stingerIdleList.Count == 0) {
			stinger = new Stinger(main, new Sprite[]{ frames[56], frames[57], frames[58], frames[59] });
		} else {
			stinger = stingerIdleList[0];
			stingerIdleList.RemoveAt(0);
		}
		stinger.Start(inX,inY,inSpeedX, inSpeedY,inAngle,true);
		stinger.addedTime = 240;
		
		stingerUseList.Add(stinger);

		stingerUseLength++;
	}
	
	/// <summary>
	/// Finished stingers return to the idle pool. i is stepped back after RemoveAt so the element
	/// that shifted into slot i is not skipped.
	/// </summary>
	private void DoStingers() {
		Stinger stinger;
		for(int i=0;i<stingerUseLength;i++) {
			stinger = stingerUseList[i];
			if( !stinger.DoPlay()) {
				stingerIdleList.Add(stinger);
				stingerUseList.RemoveAt(i);
				stingerUseLength--;
				i--;
			}	
		}
	}
	
	
	/// <summary>
	/// These helpers act only on stingers currently in use; pooled idle ones are untouched.
	/// </summary>
	private void UnPauseStingers() {
		for(int i=0;i<stingerUseLength;i++) {
			stingerUseList[i].paused = false;
		}
	}
	
	private void StopStingers() {
		for(int i=0;i<stingerUseLength;i++) {
			stingerUseList[i].StopStinger();
		}
	}
	
	private void SetStingerLayer(string inLayer, string inSmokeLayer)
	{
		for(int i=0;i<stingerUseLength;i++) {
			stingerUseList[i].SetLayers(inLayer, inSmokeLayer);
		}
	}
	
	private void SetStingerVolume(float inVolume) 
	{
		for(int i=0;i<stingerUseLength;i++) {
			stingerUseList[i].SetVolume(inVolume);
		}
	}

	private void SetNormalStingerVolume() 
	{
		for(int i=0;i<stingerUseLength;i++) {
			stingerUseList[i].SetRegularVolume();
		}
	}
	
	/// <summary>
	/// Kills both pools and empties them. A later StartStinger would build a fresh stinger.
	/// </summary>
	private void KillStingers() 
	{
		int l = stingerUseLength;
		int i = 0;
		for(;i<l;i++) {
			stingerUseList[i].Kill();
		}
		
		l = stingerIdleList.Count;
		i=0;
		for(;i<l;i++) {
			stingerIdleList[i].Kill();
		}
		
		stingerUseLength = 0;
		stingerUseList.Clear();
		stingerIdleList.Clear();
	}

	protected override bool CheckShot() {
		// The sword can deflect shots only on frames 22–34, the frames where the blade is shown
		// during the plow.
		if(animFrameNr > 21 && animFrameNr < 35) {
			swordHitBox.SetCanBeHurt(true);
		} else {
			swordHitBox.SetCanBeHurt(false);
		}
		return base.CheckShot();
	}
	
	/// <summary>
	/// Elements 2 and 3 of the hurt data are the ricochet position and element 1 its direction, in
	/// the same order AddRichochet takes in WallHit.
	/// </summary>
	protected virtual void DoSwordShot(int[] inHurtArray) 
	{
		effects.AddRichochet(inHurtArray[2],inHurtArray[3],inHurtArray[1]);
		snd.PlayRicochet(0);
	}
	
	protected override void DoDying() {
		time ++;
		
		float oldX = enemy.x;
		float oldY = enemy.y;
		
		// Stops drones, sword and ground hit, and blasts the boss 300 back and 300 up over 80
		// frames. The crash music is streamed when base music volume is zero, otherwise it
		// replaces the game music.
		if(time == 1) {
			drones.ShogunDying();
			
			if(groundHit.isActive) {
				groundHit.SetActive(false);
			}
			if(sword.isActive) {
				sword.SetActive(false);
			}
			chainOn = false;
			SetAnim("dying");
			easeX.Start( x, (int)x - 300*dir, 80);
			easeY.Start( y, (int)y - 300, 80);
			if(snd.GetBaseMusicVolume() == 0) {
				snd.PlayStreamedSound("Audio/Music/Crash",1f);
			} else {
				snd.StartGameMusicFromAddress("Audio/Music/Crash",1f,false,true);
				snd.SetPlayingSpecialMusic(false);
			}
			
		
		}
		if(time == 5) {
			gfx.SetNormalColor(enemy.renderer);
		}
		UpdateAnim();
		
		
		// ending
			
		if(time == 500) {
			enemy.SetRotation(180);
			SetPos( middleX-300*dir,   y - 100);
			easeX.Start( x, (int)middleX, 50, true,false,false );
			easeY.Start( y, 20,      50, true,false,false );
			enemy.SetLayer("Enemies3");
		}
		SetPos(easeX.FrameEvent(),easeY.FrameEvent());
		
		if(time == 500) {
			oldX = enemy.x;
			oldY = enemy.y;
		}
		
		if(time == 540) {
			os.BounceCam(10, 40);
			main.GetFade().FadeIn(null, 20,0);
			main.GetFade().UseWhite();
			
		}
		
		// The white flash at 540 leads into the scene change at 570. The return keeps this frame
		// from spawning more effects.
		if(time == 570) {
			os.gameValues.SetBossVersion("ShogunEndFight");
			main.devLevelName = "4-5b_no1_suspects";
			os.gameValues.playBossIntro = true;
			os.GoToBoss();
			return;
		}
		
		
		// Explosions and smoke inherit half of this frame's movement. They sit 50 above the body
		// before 500 and 75 below it once flipped; for example, time 510 gives y + 75.
		float boostX = (enemy.x - oldX) * 0.5f;
		float boostY = (enemy.y - oldY) * 0.5f;
		
		if((time%10) == 0) {
			os.StartBigExplosion(enemy.x + UnityEngine.Random.Range(-20,20) + 30*dir, enemy.y+UnityEngine.Random.Range(-20,20) - 50*(time<500 ? 1f : -1.5f) , 1, boostX, boostY, "Enemies2", false, 0, 0, 0f, false);
		}
		if((time%5)==2) {
			os.effects.AddEffect("smoke3",4, enemy.x + UnityEngine.Random.Range(-30,30) + 30*dir , enemy.y + UnityEngine.Random.Range(-30,30) - 50*(time<500 ? 1f : -1.5f), boostX,boostY,1);
		}
		
	}
	/// <summary>
	/// While the animation frame holds, the sword flickers between its pair: frame two ticks in,
	/// back after four. A new frame with an entry shows the sword at the mapped offset, restarting
	/// the flicker only when the pair changes; frames without an entry hide it.
	/// </summary>
	private void DoSword() {
		if(lastFrame == animFrameNr) {
			if(swordNr != -1) {
				swordTime++;
				if(swordTime == 2) {
					sword.SetSprite( frames[swordFrames[swordNr*2]] );
				} else if(swordTime == 4) {
					sword.SetSprite( frames[swordFrames[swordNr*2 + 1]] );
					swordTime=0;
				}
			}
			return;
		}

		lastFrame = animFrameNr;
		if(swordAnims.ContainsKey(animFrameNr)) {
			if(!sword.isActive) {
				sword.SetActive(true);
			}

			int[] info = swordAnims[animFrameNr];
			
			if(info[0] != swordNr) {
				swordNr = info[0];
				swordTime = 0;
			}
			sword.SetSprite( frames[swordFrames[swordNr*2]] );
			sword.SetPos( info[1], 0-info[2] );
		} else {
			if(sword.isActive) {
				sword.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Nine debris pieces per call in three bursts. Debris type is drawn from 3..8, or 2..8 when
	/// includeGlass is set.
	/// </summary>
	private void DoBulletDebris(float inX, float inY, bool includeGlass = false) {
		int l = 3;
		if(includeGlass) {
			l = 2;
		}
		for(int i =0;i<3;i++) {
			os.flyingObjects.StartDebris(UnityEngine.Random.Range(l,9), inX, inY, UnityEngine.Random.Range(0f,5f)*(UnityEngine.Random.Range(0,2) == 0 ? 1 : -1),-UnityEngine.Random.Range(3,5),0,0,480);
			os.flyingObjects.StartDebris(UnityEngine.Random.Range(l,9), inX, inY, UnityEngine.Random.Range(0f,5f)*(UnityEngine.Random.Range(0,2) == 0 ? 1 : -1),-UnityEngine.Random.Range(3,6),0,0,480);
			os.flyingObjects.StartDebris(UnityEngine.Random.Range(l,9), inX, inY, UnityEngine.Random.Range(0f,5f)*(UnityEngine.Random.Range(0,2) == 0 ? 1 : -1),-UnityEngine.Random.Range(3,6),0,0,480);
		}
			
	}

	/// <summary>
	/// Jumps straight to the final trigger: appearNr is set to 1 and SetNextAppear raises it to 2.
	/// </summary>
	public void Cheat() {
		appearNr = 1;
		SetNextAppear();
	}
	
	/// <summary>
	/// Counts 0..90 and wraps, ticking once per DoPlay frame for Curl.
	/// </summary>
	private void DoCurl() {
		curlTime++;
		if(curlTime > 90) {
			curlTime = 0;
		}
	}
	
	/// <summary>
	/// Phase (curlTime + 10·inNr) % 90 rises from 0 to 1 over 45 ticks and falls back. For example,
	/// inNr 2 at curlTime 50 gives phase 70, which is 1 − EaseInOut(25) ≈ 0.395.
	/// </summary>
	public float Curl(int inNr) {
		int currentState = (int) ((curlTime + inNr*10)%90);
		if(currentState <= 45) {
			return EaseInOut(currentState, 0,1,45);
		} else {
			return 1-EaseInOut(currentState - 45, 0,1,45);
		}
	}
	
	/// <summary>
	/// Quadratic ease-in-out from inStart to inStart + inEnd. The value is half at half duration
	/// and full at inDuration; for example, 45 of 45 gives 1.
	/// </summary>
	private float EaseInOut(float inTime, float inStart, float inEnd, float inDuration) {
		float speed = inTime / (inDuration / 2);
		if (speed < 1) return inEnd / 2 * speed * speed + inStart;
		return -inEnd / 2 * ((speed - 1) * (speed - 3) - 1) + inStart;
	}

}
