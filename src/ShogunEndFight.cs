/*
 * Runs a boss encounter as a per-frame state machine. FrameEvent first advances the shared scenery
 * in DoScene (mech, blocks, platforms, slash sprite, stones and clouds), then dispatches on status
 * through waitintro, intro, PLAY and dying, and finally writes the camera in DoMoveCam. In play,
 * playStatus picks a sub-behaviour that hops between the fixed landing spots in positions, indexed
 * by pathNr, and time counts frames within the current sub-state. DoGetHurt raises stageNr at
 * health thresholds, and each stage unlocks teleports, stone waves or swoosh dashes. Kill tears
 * down every owned object and sound loop.
 */
using UnityEngine;
#pragma warning disable 0618

public class ShogunEndFight : Enemy2 {
	
	private ShogunEndFightSystem system;
	
	private Boing camBoingX;
	private Boing camBoingY;
	private Boing camBoingX2;
	private Boing camBoingY2;
	private Boing camBoingX3;
	private Boing camBoingY3;
	private Boing camBounceX;
	private Boing camBounceY;
	
	private float lastX;
	private float smoothCamX;
	private float smoothCamY;
	
	/// <summary>
	/// Flat x,y pairs of smoke spawn points: twelve numbers make six points, so rockSmokeLength is
	/// 12/2 = 6, and point n is read from indices n*2 and n*2+1.
	/// </summary>
	private int[] rockSmokePos;
	private int rockSmokeLength;
	private int rockSmokeNr;
	
	public Sprite[] sprites;
	
	private Effects effects;
	
	private bool useIntroCam;
	
	private Easing camEaseX;
	private Easing camEaseY;

	private Easing jumpEase;
	
	private AudioSource windSource;
	private bool windOn;
	
	private bool mechOn;
	private SpriteObject mech;
	private Boing mechBoingX;
	private Boing mechBoingY;
	private float mechX;
	private float mechY;
	private SpriteObject mechHead;
	private int mechTime;
	private int mechAnim;
	
	public ShogunEndFightBlocks blocks;
	
	/// <summary>
	/// Index into positions of the spot the boss stands on or is heading to; MoveNext, the attack
	/// starters, DoPortAway and DoDying all rewrite it.
	/// </summary>
	private int pathNr;
	/// <summary>
	/// Eight landing spots filled in the constructor; every jump, dash and teleport in play targets
	/// one of them.
	/// </summary>
	private Vector2[] positions;
	private int moveTimeNr;

	/// <summary>
	/// Frames the boss must idle before DoIdle calls MoveNext; StartJump also reads it and skips
	/// its 20-frame wind-up when it is 0.
	/// </summary>
	private int moveTime;
	/// <summary>
	/// Countdown of the mid-jump strike in DoJump; while it is above 15 the jump clock is held
	/// back.
	/// </summary>
	private int airAttackTime;
	
	private SpriteObject swoosh;
	private int swooshTime;

	/// <summary>
	/// Counts CheckSpecial calls since the last attack3 dash; a new dash needs at least 10 of them.
	/// </summary>
	private int lastAttack3;
	/// <summary>
	/// Counts CheckSpecial calls since the last teleport; only stage 4 acts on it.
	/// </summary>
	private int lastTeleport;

	private AudioSource twirlSource;
	private bool twirlOn;
	
	private float commentTime;
	private int commentNr;
	
	private int yellNr;
	
	private int smokeTime;

	/// <summary>
	/// jumpHeight is the intro hop's peak offset, pathDir is the step (+1 or -1) that MoveNext's
	/// default case adds to pathNr, and jumpLength is recomputed by StartJump as the jump's length
	/// in frames.
	/// </summary>
	private int jumpHeight = -50;
	private int pathDir = 1;
	private float jumpLength = 50;
	
	private DynamicPlatform platform1;
	private DynamicPlatform platform2;
	private DynamicPlatform platform3;
	
	private ShogunStone[] stones;
	private int stoneLength;
	private int stoneNr = -1;
	
	/// <summary>
	/// Set by StartSwooshAttack and cleared once MoveNext settles on a plain jump, so most swoosh
	/// branches in MoveNext do not start a second dash straight after one.
	/// </summary>
	private bool justSwooshed;
	
	/// <summary>
	/// Fight phase: 0 at start; 1 and 3 are reached through damage thresholds in DoGetHurt and
	/// become 2 and 4 in DoPortAway when the stone wave begins.
	/// </summary>
	public int stageNr;
	
	public int attackDir = 1;

	private Sprite[] smokeEffect;
	
	private SpriteObject[] clouds;
	private int cloudLength;
	private SpriteObject[] clouds2;
	private int cloud2Length;
	
	private Sprite[] cloudFrames;
	private Sprite[] cloud2Frames;

	private string swooshVer;

	/// <summary>
	/// Cleared by StartOutro2Cam; DoScene then lets clouds rise higher and hides them instead of
	/// respawning them.
	/// </summary>
	public bool cloudsOn = true;
	private int playerCenterY;
	private float bgFixedY;
	private Easing playerCenterEaseY;

	/// <summary>
	/// Scales the bounce and shake that DoOutroCam adds; at 0 only the eased camera position
	/// remains.
	/// </summary>
	public float camPart = 1;

	/// <summary>
	/// Frame counter for MoveInSky, which stops advancing at 1000.
	/// </summary>
	private int moveInSkyTime;

	public ShogunEndFight (Main inMain, ShogunEndFightSystem inSystem) {
		SetHurtControl(160);
		SetEnemyVars(inMain, (int)(8.5f*40), (int)(6.8f*40), "EnemyShogunEndFight", null, true, 4, 60);
		SetTellEnemiesMyHealth(false);
		gfx.GetLevelGfx("LevelObjects/Anims/Ending");
		
		system = inSystem;
		
		SetPlayerStartPos(344, 384);

		effects = os.effects;

		sprites = gfx.GetLevelGfx("LevelObjects/Anims/level_4-5b");

		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		
		string add = "Audio/Enemies/ShogunEndFight/";

		snd.AddLevelClip("CockpitOpens", add+"CockpitOpens");

		snd.AddLevelClip("ShogunWind", add+"Wind");

		snd.AddLevelClip("ShogunAttack3", add+"ShogunAttack3");

		snd.AddLevelClip("ShogunAttack4", add+"ShogunAttack4");

		snd.AddLevelClip("ShogunWhirlLoop", add+"ShogunWhirlLoop");

		snd.AddLevelClip("ShogunWhirlEnd", add+"ShogunWhirlEnd");
		
		// These keys carry enemyVersion, so StartPort and DoPortAway build the same suffixed names
		// when they play them.
		snd.AddLevelClip("Appear"+enemyVersion, add+"Appear");
		snd.AddLevelClip("Disappear"+enemyVersion, add+"Disappear");

		snd.AddLevelClip("MonoKatanaHit", "Audio/Weapons/MonoKatanaHit");
		
		for (int i = 1; i <= 3; i++) {
			snd.AddLevelClip("Swoosh"+i+enemyVersion, add+"Swoosh"+i);

		}
		
		snd.AddLevelClip("CrashFinal", add+"CrashFinal");
		
		snd.AddLevelClip("ShogunRumble", add+"ShogunRumble");

		
		for (int i = 1; i <= 4; i++) {
			snd.AddLevelClip("Outro"+i+enemyVersion, voiceAddress+"Outro"+i);
		}
		
		snd.AddLevelClip("hurtlast", voiceAddress + "HurtLast");
		
		for (int i = 1; i <= 14; i++) {
			snd.AddLevelClip("Comment"+i+enemyVersion, voiceAddress+"Comment"+i);
		}
		
		for (int i = 1; i <= 4; i++) {
			snd.AddLevelClip("Attack"+i+enemyVersion, voiceAddress+"Attack"+i);
		}
		
		snd.AddLevelClip("TonyFlyBy", voiceAddress+"TonyFlyBy");
		
		for (int i = 1; i <= 3; i++) {
			snd.AddLevelClip("Rocks"+i, "Audio/Enemies/Dean/Rocks"+i);
		}		
		
		
		SetEmoticonVars(0, -70, 200);
		
		os.flyingObjects.SetWind(0, -40);
		os.flyingObjects.ClearHiddenAreas();
		os.flyingObjects.SetScale(1, 2);
		
		rockSmokePos = new int[]{306, 112, 360, 280, 360, 390, 496, 344, 630, 296, 630, 408};
		rockSmokeLength = rockSmokePos.Length/2;

		// Each anim is a list of frame,duration pairs. The trailing 1000 durations hold the last
		// frame for a long time, and the 910 entries are the value ControlFromAnim checks to
		// switch to idlespin after an attack.
		anims.Add("idle", new int[]{0, 10, 1, 10, 2, 10, 3, 10});
		anims.Add("idlespin", new int[]{6, 5, 7, 5, 8, 5});
		anims.Add("guard", new int[]{6, 2, 7, 2, 8, 2});
		anims.Add("land", new int[]{12, 1000});
		anims.Add("smash", new int[]{18, 6, 19, 1000});
		anims.Add("jumpup", new int[]{16, 1000});
		anims.Add("jumpdown", new int[]{17, 1000});
		anims.Add("attack1", new int[]{25, 14, 26, 22, 910, 1000});
		anims.Add("dying", new int[]{0, 1000});
		anims.Add("mechintro", new int[]{39, 30, 40, 1000});
		anims.Add("mechland", new int[]{19, 30, 20, 10, 12, 10, 910, 1000});
		anims.Add("airattack", new int[]{11, 10, 27, 5, 28, 5, 17, 1000});
		anims.Add("attack3aim", new int[]{4, 3, 5, 3});
		anims.Add("attack3", new int[]{21, 5, 22, 5, 23, 10, 22, 5, 21, 5, 24, 20, 12, 10, 910, 1000});
		anims.Add("fall", new int[]{48, 1000});
		anims.Add("stuckfall", new int[]{47, 1000});
		anims.Add("diefall", new int[]{47, 10, 48, 60, 49, 6, 50, 6, 51, 6, 52, 6, 53, 6, 54, 6, 55, 5, 56, 5, 57, 1000});

		anims.Add("hang", new int[]{41, 10, 42, 10, 43, 60, 44, 10, 45, 10, 46, 30, 44, 10, 45, 10, 46, 70});

		anims.Add("portaway", new int[]{17, 5, 30, 10, 31, 5, 32, 5, 33, 5, 34, 5, 23, 1000});
		anims.Add("portback", new int[]{34, 5, 33, 15, 15, 3, 29, 7, 16, 10, 18, 6, 19, 60, 20, 10, 12, 10, 910, 1000});
		
		anims.Add("h_downcharge", new int[]{63, 3, 64, 3});
		anims.Add("h_down", new int[]{65, 5, 66, 5, 67, 5, 66, 5, 65, 5, 68, 15, 24, 5, 900, 1000});
		
		anims.Add("h_upcharge", new int[]{12, 3, 38, 3});
		anims.Add("h_up", new int[]{69, 5, 70, 5, 71, 5, 70, 5, 69, 5, 72, 15, 72, 5, 900, 1000});
		
		anims.Add("h_straightcharge", new int[]{4, 5});
		anims.Add("h_straight", new int[]{21, 5, 22, 5, 23, 10, 22, 5, 21, 5, 24, 15, 12, 5, 900, 1000});
		
		anims.Add("h_turn", new int[]{6, 1000});
		

		SetAnim("idle");

		animate = true;
		SetDir(-1);
		enemy.SetPos(x, y);
		enemy.SetLayer("Enemies2");
		enemy.SetActive(true);
		// Per-frame offsets keyed by the same frame indices used in the anims above; frames
		// without an entry are not set here.
		emoPos[0] = new Vector2(0, -1.35f*40);
		emoPos[1] = new Vector2(0, -1.35f*40);
		emoPos[2] = new Vector2(0, -1.35f*40);
		emoPos[3] = new Vector2(0, -1.35f*40);
		emoPos[4] = new Vector2(-5, -49);
		emoPos[5] = new Vector2(-5, -1.25f*40);
		emoPos[6] = new Vector2(-5, -51);
		emoPos[7] = new Vector2(-5, -51);
		emoPos[8] = new Vector2(-5, -51);
		emoPos[11] = new Vector2(4, -62);
		emoPos[12] = new Vector2(-3, -49);
		emoPos[13] = new Vector2(5, -61);
		emoPos[14] = new Vector2(5, -61);
		emoPos[16] = new Vector2(11, -62);
		emoPos[17] = new Vector2(2, -1.4f*40);
		emoPos[18] = new Vector2(5, -47);
		emoPos[19] = new Vector2(16, -27);
		emoPos[20] = new Vector2(12, -34);
		emoPos[21] = new Vector2(-17, -41);
		emoPos[22] = new Vector2(-17, -41);
		emoPos[24] = new Vector2(3, -43);
		emoPos[25] = new Vector2(-1, -48);
		emoPos[26] = new Vector2(13, -47);
		emoPos[27] = new Vector2(1, -50);
		emoPos[28] = new Vector2(9, -53);
		emoPos[29] = new Vector2(11, -57);
		emoPos[30] = new Vector2(-2, -39);
		emoPos[31] = new Vector2(-2, -39);
		emoPos[32] = new Vector2(-2, -39);
		emoPos[33] = new Vector2(-2, -39);
		emoPos[34] = new Vector2(-2, -39);
		emoPos[35] = new Vector2(-2, -39);
		emoPos[38] = new Vector2(-3, -47);
		emoPos[39] = new Vector2(-6, -0.9f*40);
		emoPos[40] = new Vector2(8, -39);
		emoPos[41] = new Vector2(-2, -1.6f*40);
		emoPos[42] = new Vector2(-2, -1.6f*40);
		emoPos[43] = new Vector2(-2, -1.6f*40);
		emoPos[44] = new Vector2(-2, -1.6f*40);
		emoPos[45] = new Vector2(-2, -1.6f*40);
		emoPos[46] = new Vector2(-2, -1.6f*40);
		emoPos[47] = new Vector2(-2, -1.6f*40);
		emoPos[48] = new Vector2(-2, -1.525f*40);
		emoPos[49] = new Vector2(0, -1.45f*40);
		emoPos[50] = new Vector2(0, -1.35f*40);
		emoPos[51] = new Vector2(-2, -1.25f*40);
		emoPos[52] = new Vector2(-5, -1.125f*40);
		emoPos[53] = new Vector2(-11, -0.85f*40);
		emoPos[54] = new Vector2(-12, -23);
		emoPos[55] = new Vector2(-14, -0.3f*40);
		emoPos[56] = new Vector2(-12, -11);
		emoPos[57] = new Vector2(-8, -6);
		emoPos[63] = new Vector2(-8, -51);
		emoPos[64] = new Vector2(-8, -51);
		emoPos[65] = new Vector2(11, -31);
		emoPos[66] = new Vector2(11, -31);
		emoPos[67] = new Vector2(-25*40, -25*40);
		emoPos[68] = new Vector2(11, -43);
		emoPos[69] = new Vector2(8, -49);
		emoPos[70] = new Vector2(8, -49);
		emoPos[71] = new Vector2(-25*40, -25*40);
		emoPos[72] = new Vector2(2, -47);
		
		
		// The fight starts parked in waitintro; StartIntro moves it to intro and the end of
		// DoIntro calls StartPlay.
		status = "waitintro";
		playStatus = "start";
		
		time = 0;
		
		os.objectMoveCam = true;
		
		// Three layered Boing pairs make the constant camera shake that DoMoveCam and DoOutroCam
		// add together; camBounceX/Y start at 0 and only move when BounceCam kicks them.
		camBoingX = new Boing(0.001f, 1);
		camBoingY = new Boing(0.001f, 1);
		camBoingX.Start(200);
		camBoingY.Start(200);

		camBoingX2 = new Boing(0.002f, 1);
		camBoingY2 = new Boing(0.0025f, 1);
		camBoingX2.Start(200);
		camBoingY2.Start(200);
		
		camBoingX3 = new Boing(0.4f, 1);
		camBoingY3 = new Boing(0.6f, 1);
		camBoingX3.Start(20);
		camBoingY3.Start(20);
		
		mechBoingX = new Boing(0.002f, 1);
		mechBoingY = new Boing(0.0025f, 1);
		mechBoingX.Start(20);
		mechBoingY.Start(4);
		
		camBounceX = new Boing(0.2f, 0.9f);
		camBounceY = new Boing(0.4f, 0.8f);
		camBounceX.Start(0);
		camBounceY.Start(0);
		
		mechX = 536;
		mechY = 154;
		// The mech is parented to the level on the Enemies3 layer; DoMech animates it and, once
		// mechTime is nonzero, lifts it away and kills it.
		mech = new SpriteObject(main, "mech", sprites[2], (int)mechX, (int)mechY, gfx.levelSprite.transform, "Enemies3", 0);
		mech.SetDir(-1);
		mechOn = true;
		
		mechHead = new SpriteObject(main, "mechHead", frames[58], 76, 30, mech.GetTransform(), "Enemies3", 10);
		
		camEaseX = new Easing((int)0);
		camEaseY = new Easing((int)0);
		
		// Centre on the boss horizontally but clamp so the view's right edge stops at the level's
		// right edge; the 1-frame eases just hold these values until DoIntro retargets them.
		float camX = Mathf.Min(x*myRes-gfx.screenWidth/2, gfx.levelWidth*myRes-gfx.screenWidth);
		float camY = y - 48 - os.camHeight/2;
		camEaseX.Start(camX, (int)camX, 1);
		camEaseY.Start(camY, (int)camY, 1);
		useIntroCam = true;

		blocks = new ShogunEndFightBlocks(main, this);

		// Smaller y is higher up: spot 0 (y 272) is the highest and spot 7 (y 448) the lowest.
		positions = new Vector2[8];
		positions[0] = new Vector2(9*40, 6.8f*40);
		positions[1] = new Vector2(232, 320);
		positions[2] = new Vector2(360, 384);
		positions[3] = new Vector2(496, 336);
		positions[4] = new Vector2(632, 288);
		positions[5] = new Vector2(760, 336);
		positions[6] = new Vector2(632, 384);
		positions[7] = new Vector2(496, 448);

		jumpEase = new Easing(0);
		
		// One shared slash sprite, positioned relative to the boss, reused by StartSwoosh and
		// hidden by DoScene once swooshTime runs out.
		swoosh = new SpriteObject(main, "swoosh", frames[37], 0, 0, enemy.GetTransform(), "Enemies2", 1000, 1, 1, false);
		swooshTime = 0;
		
		SetHitSize(15, 15, 50, 0, true);

		// Each platform writes material 7 into a run of tiles while alive; platform1 covers tile
		// columns 12 to 17 on row 20.
		platform1 = new DynamicPlatform(main, "shogunplatform02", 175, 317, 12, 20, 6);
		platform2 = new DynamicPlatform(main, "shogunplatform05", 431, 428, 27, 28, 8);
		platform3 = new DynamicPlatform(main, "shogunplatform07", 704, 336, 44, 21, 6);
		
		// A fixed pool of 16 stones that DoStones reuses round-robin.
		stoneLength = 16;
		stones = new ShogunStone[stoneLength];	
		Sprite[] stoneFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5b", new int[]{65, 66, 67, 68, 69});
		for (int i = 0; i < stoneLength; i++) {
			stones[i] = new ShogunStone(main, this, stoneFrames);
		}
		
		smokeEffect = gfx.GetEffectFrames(new int[]{10, 11, 12, 13, 14, 15, 16, 17});
		
		cloudLength = 8;
		cloudFrames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5b", new int[]{73, 74, 75});
		clouds = new SpriteObject[cloudLength];
		for (int i = 0; i < cloudLength; i++) {
			// Even-indexed clouds start in a left band (x 150 to 249) and odd ones in a right band
			// (x 800 to 899), each rising 10 to 11 pixels a frame.
			clouds[i] = new SpriteObject(main, "clouds", cloudFrames[Random.Range(0, 3)], (i%2==0 ? Random.Range(150, 250) : Random.Range(800, 900)), Random.Range(0, 700), null, "Effects", -1000+i);
			clouds[i].speedY = -(10+Random.Range(0, 1f));
		}
		
		cloud2Length = 16;
		cloud2Frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-5b", new int[]{70, 71, 72});
		clouds2 = new SpriteObject[cloud2Length];
		for (int i = 0; i < cloud2Length; i++) {
			// Background clouds start 50 pixels apart vertically and rise more slowly, 3 to 3.5
			// pixels a frame.
			clouds2[i] = new SpriteObject(main, "clouds2", cloud2Frames[Random.Range(0, 3)], Random.Range(200, 850), i*50, null, "Enemies3", -1000+i);
			clouds2[i].speedY = -(3+Random.Range(0, 0.5f));
		}

		// Saved here so Kill can put os.playerCenterY back.
		playerCenterY = os.playerCenterY;
		playerCenterEaseY = new Easing(0);

		SetBgPos(0);
	}

	private void SetBgPos(float inVal) {
		// Shifts the fixed background up by inVal*242*myRes from bgFixedY; MoveInSky feeds values
		// from 0 up to 1.
		gfx.SetPosY(gfx.bgFixedSprite, bgFixedY-inVal*242*myRes);
	}

	/// <summary>
	/// A checkpoint reload restarts the intro, with the background reset to its start offset.
	/// </summary>
	public override void StartFromCheckpoint() {
		base.StartFromCheckpoint();
		SetAnim("idle");
		SetDir(-1);
		enemy.SetActive(true);
		
		system.StartIntro(true);

		SetBgPos(0);
	}
	
	/// <summary>
	/// A zero argument leaves that axis's bounce running instead of restarting it at 0.
	/// </summary>
	public void BounceCam(float inX, float inY) {
		if (inX != 0) {
			camBounceX.Start(inX);
		}
		if (inY != 0) {
			camBounceY.Start(inY);
		}
	}
	
	private void PlayComment() {
		// At most one comment every 8 seconds of real time and none over the player's voice;
		// numbers cycle 1 to 14 and then wrap to 1.
		if (Time.time <= commentTime+8f || snd.PlayerVoiceIsPlaying()) return;
		commentTime = Time.time;
		commentNr++;
		if (commentNr > 14) {
			commentNr = 1;
		}
		PlayVoice("Comment"+commentNr+enemyVersion, true, true, null);
	}
	
	/// <summary>
	/// Each owned object is killed and its reference nulled, so a repeated call skips it. Setting
	/// stoneLength to 0 also keeps DoScene's stone loop off the released array.
	/// </summary>
	public override void Kill() {
		SetBgPos(0);
		os.playerCenterY = playerCenterY;
		base.Kill();
		if (stones != null) {
			for (int i = 0; i < stoneLength; i++) {
				stones[i].Kill();
			}
			stones = null;
			stoneLength = 0;
		}
		if (platform1 != null) {
			platform1.Kill();
			platform1 = null;
		}
		if (platform2 != null) {
			platform2.Kill();
			platform2 = null;
		}
		if (platform3 != null) {
			platform3.Kill();
			platform3 = null;
		}
		if (mech != null) {
			mech.Kill();
			mech = null;
			mechOn = false;
		}
		if (mechHead != null) {
			mechHead.Kill();
			mechHead = null;
		}
		if (blocks != null) {
			blocks.Kill();
			blocks = null;
		}
		if (windSource != null) {
			snd.ReturnEnemyLoop(windSource);
			windSource = null;
			windOn = false;
		}
		cloudFrames = null;
		if (clouds != null) {
			for (int i = 0; i < cloudLength; i++) {
				clouds[i].Kill();
			}
			clouds = null;
		}
		cloud2Frames = null;
		if (clouds2 != null) {
			for (int i = 0; i < cloud2Length; i++) {
				clouds2[i].Kill();
			}
			clouds2 = null;
		}
		system = null;
	}
	
	public void IntroEvent() {
		UpdateAnim();
	}

	/// <summary>
	/// Scenery runs before the state step so platforms, stones and clouds keep moving during intro
	/// and dying; the camera is written last so it follows this frame's position.
	/// </summary>
	public override bool FrameEvent() {
		DoHurtControlFrameEvent();
		DoScene();
		if (status == PLAY) {
			DoPlay();
		} else if (status == "dying") {
			DoDying();
		} else if (status == "intro") {
			DoIntro();
		} else if (status == "waitintro") {
			DoWaitIntro();
		}
		DoMoveCam();
		return base.FrameEvent();
	}
	
	/// <summary>
	/// Repeats the request every frame until StartIntro moves status on.
	/// </summary>
	private void DoWaitIntro() {
		system.StartIntro(false);
	}
	
	/// <summary>
	/// The boss is hidden until it climbs out of the mech; the wind loop starts at volume 0 and
	/// DoIntro ramps it up, and the round timer stays off until play begins.
	/// </summary>
	public void StartIntro() {
		enemy.SetActive(false);
		introStatus = "rocks";
		status = "intro";
		
		blocks.StartIntro();
		
		windSource = snd.StartEnemyLoop("ShogunWind", 0, "level", 0);
		windOn = true;
		os.timerActive = false;
	}

	public void SetWindVolume(float inVol) {
		if (windSource != null) {
			windSource.volume = inVol;
		}
	}


	private void DoOutro() {
		system.outro.FrameEvent();
	}
	
	/// <summary>
	/// Jumps straight to the startgame step with the cockpit already open. mechTime 1 makes DoMech
	/// start lifting the mech away, and the wind loop is started only when it is not already
	/// running.
	/// </summary>
	public void StartContinue(bool inContinue=false) {
		mechHead.SetSprite(frames[62]);
		enemy.SetActive(true);
		status = "intro";
		introStatus = "startgame";
		time = 0;
		ActivateObject();
		if (mechTime == 0)
			mechTime = 1;
		if (!windOn) {
			windSource = snd.StartEnemyLoop("ShogunWind", 0, "level", 1);
			windOn = true;
		}
	}
	
	/// <summary>
	/// Intro timeline in frames. rocks: wind fades in over 60 frames and the cockpit opens at 480.
	/// mechopen: the head sprite steps every 10 frames, the boss appears inside the mech at 40 and
	/// jumps out at 80.
	/// </summary>
	protected void DoIntro() {
		time++;
		if (introStatus == "rocks") {
			if (time <= 60) {
				// Dividing by 60f keeps the volume fractional; integer division would stay 0 until
				// frame 60.
				windSource.volume = time/60f;
			}
			if (time == 8*60) {
				introStatus = "mechopen";
				time = 0;
				snd.PlayLevelNoDuck("CockpitOpens", 1);
			}
		} else if (introStatus == "mechopen") {
			if (time == 10) {
				mechHead.SetSprite(frames[59]);
			} else if (time == 20) {
				mechHead.SetSprite(frames[60]);
			} else if (time == 30) {
				mechHead.SetSprite(frames[61]);
			} else if (time == 40) {
				mechHead.SetSprite(frames[62]);
				enemy.SetActive(true);
				SetAnim("mechintro");
				SetDir(1);
				enemy.SetParent(mech.GetTransform());
				SetPos(102, 70);
				enemy.SetLayer("Enemies2");
			} else if (time == 80) {
				SetAnim("jumpup");
				enemy.SetParent(gfx.levelSprite.transform);
				SetDir(-1);
				// The 50-frame X and Y eases give the ground track, while jumpEase adds a 25-frame
				// rise to jumpHeight and, from frame 105, a 25-frame fall back to 0.
				easeX.Start(mechX-128, 352, 50, true);
				easeY.Start(mechY+1.75f*40, 272, 50, false, true);
				jumpEase.Start(0, jumpHeight, 25, false, false, true);
			}
			if (time == 105) {
				jumpEase.Start(jumpHeight, 0, 25, false, true);
				SetAnim("jumpdown");
				mechTime = 1;
			}
			// Position is driven from frame 80 through 130, the span of the 50-frame eases.
			if (time > 79 && time < 131) {
				SetPos(easeX.FrameEvent(), easeY.FrameEvent() + jumpEase.FrameEvent());
			}
			// Landing shows the name, sets the checkpoint, shakes the camera and starts the music.
			if (time == 130) {
				SetAnim("mechland");
				system.intro.StartShowName();
				os.SetCheckpoint(checkpointId, true, true);
				os.AddLandEffect((int)x+10, (int)y, 1, true);
				BounceCam(2,20);
				snd.PlayLevelNoDuck("BountyLanding", 1);
				snd.StartGameMusic(false);
			}
		} else if (introStatus == "startgame") {
			if (time == 20) {
				PlayVoice("Intro"+enemyVersion, true, true, main.gameText.GetSubtitle("bounty4-5_2"));
				windSource.volume = 1;
			}
			// At 60 the camera starts a 120-frame ease from the intro view to the live follow
			// position; afterwards the end value keeps tracking GetCamPos so the pan finishes on a
			// moving target.
			if (time == 60) {
				camPos = GetCamPos(true);
				float camX = camEaseX.FrameEvent();
				float camY = camEaseY.FrameEvent();
				camEaseX.Start(camX, (int)camPos.x, 120);
				camEaseY.Start(camY, (int)camPos.y, 120);
			}
			if (time > 60) {
				camPos = GetCamPos(true);
				camEaseX.UpdateEndValue(camPos.x);
				camEaseY.UpdateEndValue(camPos.y);
			}
			// 151 is 60+91; the black bars fade over 30 frames and finish at 181, when play
			// starts.
			if (time == 60+91) {
				os.hud.HideKills();
				main.GetBlackbars().FadeOut(null, 30);
				if (main.gameData.gameMode == GameMode.Arcade && os.TwoActivePlayers()) {
					bountyName.StartFadeOut();
				}
			}
			if (time >= 60+91) {
				bountyName.FrameEvent();
			}
			// Hands control back: full health, stored player data, movement and timer on, then
			// StartPlay and the live follow camera.
			if (time == 181) {
				os.CheckpointFullHealth();
				os.StorePlayersData(true, true);
				bountyName.SetBossPos(false);
				enemyHealthbar.SetBossBarTop(false);
				os.SetMoveOK(true, true);
				os.timerActive = true;
				main.mainMenu.canChangePlayers = true;
				StartPlay();
				system.EndIntro();
				useIntroCam = false;
			}
		}
		UpdateAnim();
	}

	public void MoveOutMech() {
		// Each call lifts the mech by time/100 pixels, so repeated calls climb faster as the
		// current frame counter grows.
		mechY -= time/100f;
	}
	
	/// <summary>
	/// inFrame indexes the boss frames, the position is relative to the boss transform, and DoScene
	/// hides the sprite inTime frames later.
	/// </summary>
	private void StartSwoosh(int inFrame, int inX, int inY, int inTime=5) {
		swoosh.SetSprite(frames[inFrame]);
		swoosh.SetPos(inX, inY);
		swoosh.SetActive(true);
		swooshTime = inTime;
	}
	

	private void DoMoveCam() {
		// Shake grows as health drops: healthScale falls from 0.04 at full health to 0, so the
		// factor 0.06-healthScale rises from 0.02 to 0.06, and at half health it is 0.04. Only the
		// X shake is scaled by myRes.
		float healthScale = health/(startHealth*1f)*0.04f;
		if (useIntroCam) {
			os.camX = camBounceX.FrameEvent()+camEaseX.FrameEvent()+(camBoingX.FrameEvent()+camBoingX2.FrameEvent()+camBoingX3.FrameEvent())*myRes*(0.06f-healthScale);
			os.camY = camBounceY.FrameEvent()+camEaseY.FrameEvent()+(camBoingY.FrameEvent()+camBoingY2.FrameEvent()+camBoingY3.FrameEvent())*(0.06f-healthScale);
		} else {
			camPos = GetCamPos();
			os.camX = camBounceX.FrameEvent()+camPos.x+(camBoingX.FrameEvent()+camBoingX2.FrameEvent()+camBoingX3.FrameEvent())*myRes*(0.06f-healthScale);
			os.camY = camBounceY.FrameEvent()+camPos.y+(camBoingY.FrameEvent()+camBoingY2.FrameEvent()+camBoingY3.FrameEvent())*(0.06f-healthScale);
		}
	}
	
	/// <summary>
	/// Centres the outro camera on the average of the boss and the active players. Boss at
	/// (600,400) with one player at (500,400) gives (550,400), and the returned point is (550-500,
	/// 400-256) = (50,144).
	/// </summary>
	public Vector2 StartOutroCam() {
		int totalPlayers = 1;
		float avgX = x;
		float avgY = y;
		if (os.playerOnA) {
			avgX += os.player.locX;
			avgY += os.player.locY;
			totalPlayers++;
		}
		if (os.playerOnB) {
			avgX += os.playerB.locX;
			avgY += os.playerB.locY;
			totalPlayers++;
		}
		
		avgX /= totalPlayers;
		avgY /= totalPlayers;
		
		float camX = Mathf.Min(avgX*myRes-gfx.screenWidth/2, gfx.levelWidth*myRes-gfx.screenWidth);
		float camY = avgY - 36 - os.camHeight/2;
		camPos = GetCamPos();
		camEaseX.Start(camPos.x, (int)camX, 1);
		camEaseY.Start(camPos.y, (int)camY, 1);
		
		return new Vector2(avgX-500, avgY-6.4f*40);
	}
	
	/// <summary>
	/// Outro camera with a fixed 0.02 shake, where camPart scales both bounce and shake. Smoke
	/// puffs repeat every 220 frames at offsets 40, 140 and 180, the same rhythm as in DoDying.
	/// </summary>
	public void DoOutroCam(bool inDoSmoke=false) {
		DoScene();
		os.camX = camEaseX.FrameEvent()+(camBounceX.FrameEvent()+(camBoingX.FrameEvent()+camBoingX2.FrameEvent()+camBoingX3.FrameEvent())*myRes*0.02f)*camPart;
		os.camY = camEaseY.FrameEvent()+(camBounceY.FrameEvent()+(camBoingY.FrameEvent()+camBoingY2.FrameEvent()+camBoingY3.FrameEvent())*0.02f)*camPart;
		
		UpdateAnim();
		
		smokeTime++;
		if (smokeTime % 220 == 40) {
			os.AddLandEffect((int)x+18, (int)y-48, 1, true, false);
		}
		if (smokeTime % 220 == 140 || smokeTime % 220 == 180) {
			os.AddLandEffect((int)x-18, (int)y-48, 1, true, false);
		}
	}
	
	/// <summary>
	/// Pans the camera 300 pixels up over 240 frames.
	/// </summary>
	public void StartOutro2Cam() {
		float camY = camEaseY.FrameEvent();
		camEaseY.Start(camY, (int)camY-300, 240);
		cloudsOn = false;
	}
	
	protected override Vector2 GetCamPos(bool inInstant=false) {
		// lastX follows x with a limited smoothing step. With inInstant, every smoothed value is
		// snapped to the current position so the next smoothed frames start there instead of
		// sweeping in.
		lastX = inInstant ? x : os.LimitSmoothTo(3*myRes, lastX, x, 20, 0.2f);
		camPos = os.GetCamValues(0, lastX, y, false, 0.4f, -1);
		smoothCamX = os.SmoothTo(smoothCamX, camPos.x, 8, 0.2f);
		smoothCamY = os.SmoothTo(smoothCamY, camPos.y, 8, 0.2f);
		smoothCamPos.x = smoothCamX;
		smoothCamPos.y = smoothCamY;
		if (inInstant) {
			lastX = x;
			smoothCamX = camPos.x;
			smoothCamY = camPos.y;
			smoothCamPos = camPos;
		}
		return smoothCamPos;
	}
	
	/// <summary>
	/// mechAnim changes the sprite every 6 counts: 6 shows sprites[3], 12 shows sprites[4] and
	/// resets the counter to -6, then 0 shows sprites[2], so the loop is 2, 3, 4.
	/// </summary>
	private void DoMech() {
		if (!mechOn) return;
		mechAnim++;
		if (mechAnim % 6 == 0) {
			mech.SetSprite(sprites[2+mechAnim/6]);
			if (mechAnim >= 12) {
				mechAnim = -6;
			}
		}
		// Once mechTime is nonzero the mech rises faster each frame (mechTime/300 pixels) and is
		// killed after 480 frames; mechOn false stops every later call.
		if (mechTime > 0) {
			mechTime++;
			mechY -= mechTime/300f;
			if (mechTime > 8*60) {
				mech.Kill();
				mech = null;
				mechOn = false;
				return;
			}
		}
		// The Boing values add a small bob, damped by /8 horizontally and /2 vertically.
		mech.SetPos(mechX + mechBoingX.FrameEvent()/8, mechY + mechBoingY.FrameEvent()/2);
	}
		
	#region Play
	
	/// <summary>
	/// Enables damage, switches to PLAY and idles; commentTime is reset so the first taunt waits
	/// the full 8 seconds.
	/// </summary>
	public override void StartPlay() {
		SetCanBeHurt(true);
		status = PLAY;
		time = 0;
		toY = -500;
		toX = x+30*dir;
		easeX.Start(x, (int)toX, 60);
		easeY.Start(y, (int)toY, 60);
		StartIdle();
		commentTime = Time.time;
	}

	/// <summary>
	/// One animated smoke puff plus two rounds of four debris particles, each scattered up to 20
	/// pixels and thrown upward.
	/// </summary>
	public void StartSmoke(float inX, float inY, int inTime, string inLayer, int inSort) {
		os.effects.AddEffect(smokeEffect, 5, inX, inY, 0, -0.5f, 1, null, "Effects", inSort, 0, null, inTime);
		for (int i = 0; i < 2; i++) {
			os.effects.AddEffect(gfx.GetEffectFrames(new int[]{Random.Range(534, 538)}), 60, inX + Random.Range(-20f, 20f), inY+Random.Range(-20,20), Random.Range(-2f, 2f), -Random.Range(4f, 6f), 1, null, inLayer, 0);
			os.effects.AddEffect(gfx.GetEffectFrames(new int[]{Random.Range(539, 542)}), 60, inX + Random.Range(-20f, 20f), inY+Random.Range(-20,20), Random.Range(-2f, 2f), -Random.Range(7f, 8f), 1, null, inLayer, 0);
			os.effects.AddEffect(gfx.GetEffectFrames(new int[]{Random.Range(74, 81)}), 60, inX + Random.Range(-20f, 20f), inY+Random.Range(-20,20), Random.Range(-2f, 2f), -Random.Range(4f, 6f), 1, null, inLayer, 0);
			os.effects.AddEffect(gfx.GetEffectFrames(new int[]{Random.Range(125, 129)}), 60, inX + Random.Range(-20f, 20f), inY+Random.Range(-20,20), Random.Range(-2f, 2f), -Random.Range(4f, 6f), 1, null, inLayer, 0);
		}
	}
	
	/// <summary>
	/// time is bumped before the sub-state runs, so a state that sets time to -N waits N frames
	/// before its frame-0 step.
	/// </summary>
	private void DoPlay() {
		time++;
		CheckHitFlash();
		player = os.GetClosestPlayer(x, y, true);
		if (playStatus == "idle") {
			DoIdle();
		} else if (playStatus == "jump") {
			DoJump();
		} else if (playStatus == "smash") {
			DoSmash();
		} else if (playStatus == "attack1") {
			DoAttack1();
		} else if (playStatus == "guard") {
			DoGuard();
		} else if (playStatus == "attack3") {
			DoAttack3();
		} else if (playStatus == "portaway") {
			DoPortAway();
		} else if (playStatus == "portback") {
			DoPortBack();
		} else if (playStatus == "stones") {
			DoStones();
		} else if (playStatus == "swooshattack") {
			DoSwooshAttack();
		} else if (playStatus == "h_turn") {
			DoTurn();
		}
		system.SetSentryInfo(x, y, health);
		UpdateAnim();
		CheckShot();
		enemyHealthbar.BossFrameEvent();
	}
	
	/// <summary>
	/// Chooses a special move when a move ends, counting calls rather than frames. In stage 4 a
	/// teleport fires once more than two calls have passed since the last one, which is every third
	/// call. Attack3 dashes happen only in stages 0 and 1, at least 10 calls apart, when the player
	/// is across a gap from the current spot.
	/// </summary>
	private bool CheckSpecial() {
		lastAttack3++;
		lastTeleport++;
		if (lastTeleport > 2 && stageNr > 3) {
			lastTeleport = 0;
			StartPort();
			return true;
		}
		if (lastAttack3 < 10 || stageNr > 1) return false;
		float pX = player.locX;
		float pY = player.locY;
		// Each branch pairs the current spot with a target across a gap: from spot 0 the dash goes
		// to 4 when the player is high (y at most 288) and to the right.
		if (pathNr == 0 && pY <= 288 && pX > x) {
			StartAttack3(4);
		} else if (pathNr == 4 && pY <= 288 && pX < x) {
			StartAttack3(0);
		} else if (pathNr == 1 && pY >= 290 && pX > x && pX < 530) {
			StartAttack3(3);
		} else if (pathNr == 3 && pY >= 290 && pX < x) {
			StartAttack3(1);
		} else if (pathNr == 3 && pY >= 290 && pX > x) {
			StartAttack3(5);
		} else if (pathNr == 5 && pY >= 290 && pX < x && pX > 430) {
			StartAttack3(3);
		} else if (pathNr == 2 && pY >= 290 && pX > x) {
			StartAttack3(6);
		} else if (pathNr == 6 && pY >= 290 && pX < x) {
			StartAttack3(2);
		} else {
			return false;
		}
		return true;
	}
	
	private void StartAttack3(int inToPathNr) {
		// toX holds the target spot index here, not a coordinate; DoAttack3 copies it back into
		// pathNr at frame 205.
		toX = inToPathNr;
		int attackX = (int)positions[inToPathNr].x;
		int attackY = (int)positions[inToPathNr].y;
		SetAnimAndStatus("idlespin", "attack3");
		easeX.Start(x, attackX, 30);
		easeY.Start(y, attackY, 30);
		if (attackX > x) {
			SetDir(1);
		} else {
			SetDir(-1);
		}
	}
	
	/// <summary>
	/// Until frame 105 a close player can still trigger attack1. The aim pose comes at 45, a
	/// 30-frame hitting dash runs from 105 to 135, and the next move is chosen at 205.
	/// </summary>
	private void DoAttack3() {
		if (time < 105) {
			if (CheckAttack()) return;
		}
		if (time == 45) {
			SetAnim("attack3aim");
			snd.PlayLevelGameSound("ShogunAttack3", x - main.game.GetPlayerCenterX());
		}
		if (time == 105) {
			SetAnim("attack3");
			lastAttack3 = 0;
		}
		if (time >= 105 && time <= 135) {
			SetPos(easeX.FrameEvent(), easeY.FrameEvent());
			if (CheckCloseAttack(30, 40, -10, 20*dir)) {
				if (player.InPlay(true)) {
					player.SetHit(dir, 3f, -3f, 20);
				}
			}
		}
		if (time >= 205) {
			pathNr = (int)toX;
			if (!CheckSpecial()) {
				StartIdle();
			}
		}
	}
	
	/// <summary>
	/// The hit lands on frame 15 together with the slash sprite, and the boss moves on at 90.
	/// </summary>
	private void DoAttack1() {
		if (time == 1) {
			snd.PlayLevelGameSound("MonoKatanaHit", x - main.game.GetPlayerCenterX());
		}
		if (time == 15) {
			StartSwoosh(37, 12, -9);
			if (CheckCloseAttack(50, 40, -10, 20*dir)) {
				if (player.InPlay(true, true)) {
					os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10*enemy.direction, player.locY - 0.5f*40, 2, -2));
				}
			}
		}
		if (time == 90) {
			MoveNext();
		}
	}
	
	/// <summary>
	/// moveTime 0 lets DoIdle move on as soon as time passes 0, and StartJump then skips its
	/// wind-up.
	/// </summary>
	private void StartIdle() {
		SetAnimAndStatus("idle");
		moveTime = 0;
		if (!voice.IsPlaying()) {
			PlayComment();
		}
	}
	
	private void DoIdle() {
		if (CheckAttack()) return;
		if (time > moveTime) {
			MoveNext();
		}
	}
	
	/// <summary>
	/// Two slash sprites alternate every 9 frames (at 3 and at 6), each shown for 3 frames. Leaving
	/// guard, by attacking or after 60 frames, stops the whirl loop.
	/// </summary>
	private void DoGuard() {
		if (time % 9 == 3) {
			StartSwoosh(10, 13, 0, 3);
		}
		if (time % 9 == 6) {
			StartSwoosh(9, 10, 0, 3);
		}
		LookAtPlayer();
		if (CheckAttack()) {
			StopTwirlSound();
			return;
		}
		if (time > 60) {
			StopTwirlSound();
			MoveNext();
		}
	}
	
	/// <summary>
	/// Skips when any voice is playing, so the counter only advances for yells that play; lines
	/// cycle 1 to 4.
	/// </summary>
	private void StartYell() {
		if (voice.IsPlaying()) return;
		yellNr++;
		if (yellNr > 4) {
			yellNr = 1;
		}
		PlayVoice("Attack"+yellNr+enemyVersion);
	}
	
	/// <summary>
	/// The boss cannot be hurt from here until frame 40 of DoPortBack.
	/// </summary>
	private void StartPort() {
		SetCanBeHurt(false);
		SetAnimAndStatus("portaway");
		snd.PlayLevelGameSound("Disappear"+enemyVersion, x - main.game.GetPlayerCenterX());
	}
	
	/// <summary>
	/// At 40 the boss hides. At 50, in stage 1 or 3, the stage advances and a stone wave runs,
	/// which returns here at time 120. After 60 the boss waits for the player to be on the ground,
	/// then reappears 60 pixels back from and 20 above the spot nearest the player, facing the
	/// player's direction.
	/// </summary>
	private void DoPortAway() {
		if (time == 40) {
			enemy.SetActive(false);
		} else if (time == 50) { 
			if (stageNr == 1 || stageNr == 3) {
				stageNr++;
				StartStones();
			}
		} else if (time > 60 && player.status == "ground") {
			pathNr = GetClosestPathNr(player.locX, player.locY, false);
			SetDir(player.playerDir);
			toX = positions[pathNr].x;
			toY = positions[pathNr].y;
			easeX.Start(toX-60*dir, (int)toX, 26, false, true);
			easeY.Start(toY-20, (int)toY, 26, false, true);
			SetPos(toX-60*dir, toY-20);
			SetAnimAndStatus("portback");
			enemy.SetActive(true);
			snd.PlayLevelGameSound("Appear"+enemyVersion, x - main.game.GetPlayerCenterX());
		}	
	}
	
	/// <summary>
	/// Frames 21 to 46 play the 26-frame ease onto the spot. Damage is enabled again at 40, contact
	/// hits are live from 41 to 59, the impact comes at 46 and the next move at 90.
	/// </summary>
	private void DoPortBack() {
		if (time > 20 && time < 47) {
			SetPos(easeX.FrameEvent(), easeY.FrameEvent());
		}
		if (time == 20) {
			StartYell();
		}
		if (time == 40) {
			SetCanBeHurt(true);
		}
		if (time > 40 && time < 60) {
			if (CheckCloseAttack(30, 50, -10, 20*dir)) {
				if (player.InPlay(true)) {
					player.SetHit(dir, 3f, -3f, 20);
				}
			}
		}
		if (time == 46) {
			StartSwoosh(36, 26, -2);
			os.AddLandEffect((int)x+10, (int)y, 1, true);
			BounceCam(2, 20);
			snd.PlayLevelGameSound("MonoKatanaHit", x - main.game.GetPlayerCenterX());
		}
		if (time >= 90) {
			if (!CheckSpecial()) {
				StartIdle();
			}
		}
	}
	
	private bool NextSwoosh() {
		float pX = player.locX;
		float pY = player.locY;
		switch (pathNr) {
		case 0:
			if (pX > 14*40 && pY < 9*40) {
				pathNr = 4;
			} else if (pX < x) {
				pathNr = 1;
			} else {
				pathNr = 3;
			}
			break;
		case 1:
			if (pX > 10.5f*40 && pY < 10*40) {
				pathNr = 3;
			} else if (pY < 7.25f*40) {
				pathNr = 0;
			} else {
				pathNr = 2;
			}
			break;
		case 2:
			if (pX > 14*40 && pY > 8.25f*40) {
				pathNr = 6;
			} else if (pX < x) {
				if (pY < 8*40) {
					pathNr = 3;
				} else {
					pathNr = 1;
				}	
			} else if (pY > 10.2f*40) {
				pathNr = 7;
			} else {
				pathNr = 3;
			}
			break;
		case 3:
			if (pX < 7.375f*40) {
				pathNr = 1;
			} else if (pX > 17.25f*40) {
				pathNr = 5;
			} else {
				if (pX > x) {
					if (pY < 7.25f*40) {
						pathNr = 4;
						pathDir = 1;
					} else {
						pathNr = 6;
						pathDir = -1;
					}
				} else {
					if (pY < 6.85f*40) {
						pathNr = 0;
						pathDir = 1;
					} else {
						pathNr = 2;
						pathDir = -1;
					}	
				}
			}	
			break;
		case 4:
			if (pX < 10.5f*40) {
				pathNr = 0;
			} else if (pX < x) {
				pathNr = 3;
			} else {
				pathNr = 5;
			}
			break;
		case 5:
			if (pX < 14*40 && pY < 10*40) {
				pathNr = 3;
			} else if (pY < 7.25f*40) {
				pathNr = 4;
			} else {
				pathNr = 6;
			}
			break;
		case 6:
			if (pX < 10.5f*40) {
				pathNr = 2;
			} else if (pX > x) {
				if (pY < 8*40) {
					pathNr = 3;
				} else {
					pathNr = 5;
				}	
			} else if (pY > 10.75f*40) {
				pathNr = 7;
			} else {
				pathNr = 3;
			}
			break;
		case 7:
			if (pX > 12.05f*40) {
				pathNr = 6;
			} else {
				pathNr = 2;
			}
			break;
		}
		StartSwooshAttack(pathNr);
		return true;
	}
	
	/// <summary>
	/// Facing is set before the 24-pixel offset, so the dash ends just past the spot in its travel
	/// direction. The variant is down when the target is more than 30 pixels lower, up when it is
	/// more than 20 higher, otherwise straight; time -30 gives a 30-frame charge pose.
	/// </summary>
	private void StartSwooshAttack(int inToPathNr) {
		justSwooshed = true;
		toX = inToPathNr;
		int attackX = (int)positions[inToPathNr].x;
		int attackY = (int)positions[inToPathNr].y;
		
		if (attackX > x) {
			SetDir(1);
		} else {
			SetDir(-1);
		}
		
		attackX += 24*dir;
		
		easeX.Start(x, attackX, 30);
		easeY.Start(y, attackY, 30);
		
		snd.PlayLevelGameSound("ShogunAttack4", x - main.game.GetPlayerCenterX());
		
		swooshVer = "straight";
		if (attackY > y + 0.75f*40) {
			swooshVer = "down";
		} else if (attackY < y - 0.5f*40) {
			swooshVer = "up";
		}
		
		SetAnimAndStatus("h_"+swooshVer+"charge", "swooshattack");
		time = -30;
	}
	
	/// <summary>
	/// The anim swaps at 0, the 30-frame ease and hit checks run from 0 to 30, and at 50 the boss
	/// takes the target spot as pathNr and turns.
	/// </summary>
	private void DoSwooshAttack() {
		if (time == 0) {
			SetAnim("h_"+swooshVer);
		}
		if (time >= 0 && time <= 30) {
			SetPos(easeX.FrameEvent(), easeY.FrameEvent());
			if (CheckCloseAttack(20, 40, -10, 20*dir)) {
				if (player.InPlay(true)) {
					player.SetHit(dir, 3f, -3f, 20);
				}
			}
		}
		if (time >= 50) {
			pathNr = (int)toX;
			SetAnimAndStatus("h_turn");
		}
	}

	/// <summary>
	/// Melee check shared by idle, guard and the start of attack3; true tells the caller the state
	/// has already changed.
	/// </summary>
	private bool CheckAttack() { 
		if (CheckCloseAttack(50, 40, -15, 20*dir)) {
			if (player.InPlay(true, true)) {
				LookAtPlayer();
				SetAnimAndStatus("attack1");
				StartYell();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Facing flips at frame 5 and the boss idles at 10.
	/// </summary>
	private void DoTurn() {
		if (time == 5) {
			SetDir(-dir);
		}
		if (time >= 10) {
			StartIdle();
		}
	}
	
	/// <summary>
	/// Picks the next spot from the player's position. Spots 1, 2, 3, 5 and 6 have their own rules;
	/// from stage 2 these may start a swoosh dash instead, returning before justSwooshed is
	/// cleared. Spots 0, 4 and 7 fall to the default case.
	/// </summary>
	private void MoveNext() {
		float pX = player.locX;
		float pY = player.locY;
		switch (pathNr) {
		case 1:
			if (stageNr > 1) {
				if (pY <= 384 && pX > 10.5f*40) {
					pathDir = 1;
					StartSwooshAttack(3);
					return;
				} else if (pY > 384 && !justSwooshed) {
					pathDir = 1;
					StartSwooshAttack(7);
					return;
				}
			}
			if (pY < 7.25f*40) {
				pathNr = 0;
				pathDir = -1;
			} else {
				pathNr = 2;
				pathDir = 1;
			}
			break;
		case 2:
			if (stageNr > 1) {
				if (pX > 10.5f*40 && !justSwooshed) {
					pathDir = 1;
					if (pY <= 8.4f*40) {
						StartSwooshAttack(4);
					} else {
						StartSwooshAttack(6);
					}
					return;
				}
			}
			if (pX < x) {
				if (pY < 8*40) {
					pathNr = 3;
					pathDir = 1;
				} else {
					pathNr = 1;
					pathDir = -1;
				}	
			} else if (pY > 10.2f*40) {
				pathNr = 7;
				pathDir = -1;
			} else {
				pathNr = 3;
				pathDir = 1;
			}
			break;
		case 3:
			if (stageNr > 1) {
				if (pX < 7.375f*40 && !justSwooshed) {
					pathDir = -1;
					StartSwooshAttack(1);
					return;
				} else if (pX > 17.25f*40 && !justSwooshed) {
					pathDir = 1;
					StartSwooshAttack(5);
					return;
				}
			}
			if (pX > x) {
				if (pY < 7.25f*40) {
					pathNr = 4;
					pathDir = 1;
				} else {
					pathNr = 6;
					pathDir = -1;
				}
			} else {
				if (pY < 6.85f*40) {
					pathNr = 0;
					pathDir = 1;
				} else {
					pathNr = 2;
					pathDir = -1;
				}	
			}	
			break;
		case 5:
			if (stageNr > 1) {
				if (pX < 17.25f*40 && !justSwooshed) {
					if (pY <= 8.4f*40) {
						pathDir = -1;
						StartSwooshAttack(3);
					} else {
						pathDir = 1;
						StartSwooshAttack(7);
					}
					return;
				}
			}
	
			if (pY < 7.25f*40) {
				pathNr = 4;
				pathDir = -1;
			} else {
				pathNr = 6;
				pathDir = 1;
			}
			break;
		case 6:
			if (stageNr > 1) {
				if (pX < 14*40 && !justSwooshed) {
					pathDir = -1;
					if (pY <= 8.4f*40) {
						StartSwooshAttack(0);
					} else {
						StartSwooshAttack(2);
					}
					return;
				}
			}
			if (pX > x) {
				if (pY < 8*40) {
					pathNr = 3;
					pathDir = 1;
				} else {
					pathNr = 5;
					pathDir = -1;
				}	
			} else if (pY > 10.75f*40) {
				pathNr = 7;
				pathDir = 1;
			} else {
				pathNr = 3;
				pathDir = -1;
			}
			break;
		default:
			if (stageNr > 1) {
				if (pathNr == 0 && pX > 10.5f*40 && !justSwooshed) {
					if (pY <= 7.5f*40) {
						pathDir = 1;
						StartSwooshAttack(4);
					} else {
						pathDir = -1;
						StartSwooshAttack(6);
					}
					return;
				} else if (pathNr == 4 && pX < 14*40 && !justSwooshed) {
					if (pY <= 288) {
						pathDir = 1;
						StartSwooshAttack(0);
					} else {
						pathDir = -1;
						StartSwooshAttack(2);
					}
					return;
				} else if (pathNr == 7) {
					if (pX < 10.5f*40 && !justSwooshed) {
						pathDir = -1;
						StartSwooshAttack(1);
						return;
					} else if (pX > 14*40 && !justSwooshed) {
						pathDir = -1;
						StartSwooshAttack(5);
						return;
					}
				}
			}
			
			// Steps by pathDir, mapping -1 to 3 and 8 to 2: from spot 0 with pathDir -1 the next
			// spot is 3, and from 7 with pathDir 1 it is 2.
			pathNr += pathDir;
			if (pathDir == 1 && pathNr == 7) {
				pathNr = 3;
			} else if (pathDir == -1 && pathNr == -1) {
				pathNr = 3;
			} else if (pathNr == 8) {
				pathNr = 2;
			}
			
			break;
		}
		justSwooshed = false;
		StartJump(pathNr);
	}
	
	/// <summary>
	/// The landing x moves half a tile (20 pixels) to the side of the spot where the closest player
	/// is, so the boss lands on the player's side.
	/// </summary>
	private void StartJump(int inPath) {
		pathNr = inPath;
		playStatus = "jump";
		time = 0-20-0;
		toX = positions[pathNr].x;
		toY = y;
		if (toX > x) {
			SetDir(1);
			if (os.GetClosestPlayer(toX+0.5f*40*dir, toY, true).locX > toX) {
				toX += 0.5f*40;
			} else {
				toX -= 0.5f*40;
			}
		} else {
			SetDir(-1);
			if (os.GetClosestPlayer(toX+0.5f*40*dir, toY, true).locX < toX) {
				toX -= 0.5f*40;
			} else {
				toX += 0.5f*40;
			}
		}
		// With moveTime 0 the jump starts on the next frame; otherwise the land pose is held and
		// time starts at -20.
		if (moveTime == 0) {
			time = -1;
		} else {
			SetAnim("land");
		}
		
		// Horizontal distance counts four times. With dx 136 and dy 48, tDist is 592 and
		// (592-100)/800*20/4 = 3.075, truncated to 3, so jumpLength is 52. It is always 40 plus a
		// multiple of 4, so halves and the == checks in DoJump fall on whole frames.
		float tDist = Mathf.Abs(toX - x) * 4 + Mathf.Abs(toY - y);
		jumpLength = 40 + (int)((tDist - 100)/800f*20/4f)*4;
		
		main.Trace("tDist:"+tDist+",     jumpLength:"+jumpLength);
		
		// Per-frame steps that cover the distance to toX and to the spot's y in exactly jumpLength
		// frames.
		speedX = (toX - x)/(jumpLength*1f);
		speedY = (positions[pathNr].y - y)/(jumpLength*1f);
	}
		
	private void DoJump() {
		if (time < 0) {
			return;
		} else if (time == 0) {
			SetAnim("jumpup");

		}
		// A mid-air strike pauses the jump: time-- cancels DoPlay's increment for 14 frames
		// (airAttackTime 29 to 16), and hits are checked only on the first 9 of them (29 to 21).
		if (airAttackTime > 0) {
			airAttackTime--;
			if (airAttackTime > 15) {
				if (airAttackTime > 20) {
					if (CheckCloseAttack(30, 40, -10, 0)) {
						if (player.locY < y && player.status == "ground") {
							//no hit
						} else {
							os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10*enemy.direction, player.locY - 0.5f*40, 2, -2));
						}
					}	
				}
				time--;
				return;
			}
		} else {
			// A strike can start only in the middle half of the jump, and a grounded player above
			// the boss is ignored.
			if (time > jumpLength/4f && time < jumpLength - jumpLength/4f) {
				if (CheckCloseAttack(30, 40, -10, 0)) {
					if (player.InPlay(true, true)) {
						if (player.locY < y && player.status == "ground") {
							//no hit
						} else {
							StartYell();
							SetAnim("airattack", true);
							airAttackTime = 30;
							snd.PlayLevelGameSound("MonoKatanaHit", x - main.game.GetPlayerCenterX());
						}
					}
				}
			}
		}
		
		
		
		if (time == jumpLength/2f) {
			if (animVer == "jumpup") {
				if (speedY <= 0) {
					SetAnim("jumpdown");
				}	
			}
		}
		// toY is the start height. Linear travel toward the target plus an ease out to -50 and
		// back makes the arc; at time jumpLength both parts land exactly on the spot's y.
		if (time <= jumpLength/2f) {
			y = toY + speedY*time + os.EaseOut(time, 0, -50, jumpLength/2f);
		} else if (time <= jumpLength) {
			y = toY + speedY*time + os.EaseIn(time-(int)(jumpLength/2f), -50, 0, jumpLength/2f);
		} else {
			// After landing, leftover horizontal drift shrinks by 80% a frame.
			speedX *= 0.2f;
		}
		x += speedX;
		enemy.SetPos(x, y);
		// Downward jumps switch to smash 5 frames before landing; DoSmash then finishes the same
		// descent with a contact hit.
		if (speedY > 0) {
			if (time == jumpLength - 5f) {
				playStatus = "smash";
				SetAnim("smash");
				moveTime = 20;
				snd.PlayLevelGameSound("MonoKatanaHit", x - main.game.GetPlayerCenterX());
				StartYell();
			}
		}
		if (time == jumpLength) {
			x = toX;
			y = positions[pathNr].y;
			enemy.SetPos(x, y);
			SetAnim("land");
			os.AddLandEffect((int)x-10, (int)y, -1, true);
			snd.PlayLevelNoDuck("BountyLanding", 1);
			if (speedY > 0) {
				BounceCam(1,4);
			}
		}
		if (time == jumpLength+8) {
			os.AddLandEffect((int)x+10, (int)y, 1, true);
		}
		// Ten frames after landing the jump counter resets and the boss picks a special move or
		// idles.
		if (time == jumpLength+10) {
			time = 0;
			if (!CheckSpecial()) {
				StartIdle();
			}
		}
	}
	
	/// <summary>
	/// Continues DoJump's second-half descent to the landing frame, with hits live on the way down;
	/// the impact comes at jumpLength, then a comment at +10 and idle with moveTime 20 at +30.
	/// </summary>
	private void DoSmash() {
		if (time <= jumpLength) {
			y = toY + speedY*time + os.EaseIn(time-(int)(jumpLength/2f), -50, 0, jumpLength/2f);
			x += speedX;
			enemy.SetPos(x, y);
			if (CheckCloseAttack(30, 40, -20, 10*dir)) {
				if (player.InPlay(true)) {
					player.SetHit(dir, 3f, -3f, 20);
				}
			}
		}
		if (time == jumpLength) {
			StartSwoosh(36, 26, -2);
			os.AddLandEffect((int)x+10, (int)y, 1, true);
			BounceCam(2,20);
		}
		if (time == jumpLength+8) {
			os.AddLandEffect((int)x+10, (int)y, 1, true);
		}
		if (time == jumpLength+10) {
			if (!voice.IsPlaying()) {
				PlayComment();
			}
		}
		if (time == jumpLength+30) {
			if (!CheckSpecial()) {
				SetAnimAndStatus("idle");
				moveTime = 20;
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Drops 37 pixels (0.925*40) over 12 frames; DoDieFall drives the rest.
	/// </summary>
	public void StartDieFall() {
		SetAnim("fall");
		time = 0;
		toY = y+0.925f*40;
		easeY.Start(y, (int)toY, 12, false, true);
	}
	
	/// <summary>
	/// Stuck pose at 12, death anim and voice at 80 with a slow 30-pixel sink, a 300-pixel rise
	/// from 140 and the boss hidden at 200. From 80 it also drifts right by (time-80)/50 pixels a
	/// frame.
	/// </summary>
	public void DoDieFall() {
		time++;
		if (time <= 12) {
			SetPos(x, easeY.FrameEvent());
		}
		if (time == 12) {
			SetAnim("stuckfall");
		}
		if (time == 80) {
			SetAnim("diefall");
			PlayVoice("Dying"+enemyVersion);
			easeY.Start(y, (int)y+30, 60);
		}
		if (time == 140) {
			easeY.Start(y, (int)y-300, 60, false, true);
		}
		if (time == 200) {
			enemy.SetActive(false);
		}
		if (time >= 80 && time <= 200) {
			x += (time-80)/50f;
			SetPos(x, easeY.FrameEvent());
		}
	}
	
	/// <summary>
	/// Falls to 48 pixels below the nearest spot at or below the boss, hangs from 41 and starts
	/// fading at 100. At 160, under the fade, boss and players are moved to fixed outro places and
	/// the outro starts.
	/// </summary>
	protected override void DoDying() {
		time++;
		if (time == 1) {
			SetAnim("fall");
			PlayVoice("hurtlast");
			pathNr = GetClosestPathNr(x, y, true);
			toX = positions[pathNr].x;
			toY = positions[pathNr].y+1.2f*40;
			easeX.Start(x, (int)toX, 40, true);
			easeY.Start(y, (int)toY, 40, false, true);
			enemy.SetLayer("Default");
			gfx.SetNormalColor(enemy.renderer);
			// Writes material 0 and then 1 over two index ranges; the float upper bounds are
			// compared against an int counter, so both ends are included.
			for (int i = 48*40; i <= 49.6f*40; i++) {
				os.SetLevelmaterial(i, 0);
			}
			for (int i = 2432; i <= 62.4f*40; i++) {
				os.SetLevelmaterial(i, 1);
			}
			main.mainMenu.SetSpeedrunTime();
		}
		if (time <= 41) {
			SetPos(easeX.FrameEvent(), easeY.FrameEvent());
		}
		if (time == 41) {
			SetAnim("hang");
			snd.PlayGameSound("Victory");
			snd.StopMusic();
		}
		if (time == 100) {
			main.GetFade().FadeIn(null, 20, 0);
		}
		if (time == 160) {
			SetPos(16.6f*40, 10.8f*40);
			if (os.playerOnA) {
				os.player.locX = 14.8f*40;
				os.player.locY = 383;
				os.player.SetPlayerDir(1);
			}
			if (os.playerOnB) {
				os.playerB.locX = 12.5f*40;
				os.playerB.locY = 11.175f*40;
				os.playerB.SetPlayerDir(1);
			}
			os.InstantCam();
			system.StartOutro();
			main.GetFade().FadeOut(null, 30, 0);
		}
		
		// The same 220-frame smoke rhythm as DoOutroCam, starting once the hang begins.
		if (time > 40) {
			if (time % 220 == 40) {
				os.AddLandEffect((int)x + 18, (int)y - 48, 1, true, false);
			}
			if (time % 220 == 140 || time % 220 == 180) {
				os.AddLandEffect((int)x - 18, (int)y - 48, 1, true, false);
			}
		}
		
		UpdateAnim();
	}
	
	/// <summary>
	/// Eases the background offset from 0 to 1 over 1000 calls and then stops changing it.
	/// </summary>
	public void MoveInSky() {
		if (moveInSkyTime < 1000) {
			moveInSkyTime++;
			SetBgPos(os.EaseOut(moveInSkyTime, 0, 100, 1000)/100f);
		}
	}
	
	public void DoScene() {
		DoMech();

		blocks.FrameEvent();

		if (platform1 != null) {
			platform1.FrameEvent();
		}
		if (platform2 != null) {
			platform2.FrameEvent();
		}
		if (platform3 != null) {
			platform3.FrameEvent();
		}
		
		if (swooshTime > 0) {
			swooshTime--;
			if (swooshTime == 0) {
				swoosh.SetActive(false);
			}
		}
		
		// stoneLength is 0 after Kill, so this loop does nothing then.
		for (int i = 0; i < stoneLength; i++) {
			stones[i].FrameEvent();
		}
		
		for (int i = 0; i < cloudLength; i++) {
			// Clouds rise until above y -50 (-200 once cloudsOn is false), then either respawn 700
			// to 800 pixels down with a new frame or are hidden.
			if (clouds[i].y > (cloudsOn ? -1.25f : -5)*40) {
				clouds[i].SetPosY(clouds[i].y + clouds[i].speedY);
			} else {
				if (cloudsOn) {
					clouds[i].SetPos(GetRandomX(), Random.Range(17.5f,20)*40);
					clouds[i].SetSprite(cloudFrames[Random.Range(0, 3)]);
				} else {
					if (clouds[i].isActive) {
						clouds[i].SetActive(false);
					}
				}
			}
		}
		
		for (int i = 0; i < cloud2Length; i++) {
			if (clouds2[i].y > (cloudsOn ? -1.25f : -5)*40) {
				clouds2[i].SetPosY(clouds2[i].y + clouds2[i].speedY);
			} else {
				if (cloudsOn) {
					// Background clouds respawn anywhere across the current view width, converted
					// from screen to level pixels, with up to 30 pixels of jitter.
					clouds2[i].SetPos((os.camX+gfx.screenWidth*Random.value)/(myRes*1f) + Random.Range(-0.75f,0.75f)*40, Random.Range(17.5f,20)*40);
					clouds2[i].SetSprite(cloud2Frames[Random.Range(0, 3)]);
				} else {
					if (clouds2[i].isActive) {
						clouds2[i].SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Half the time the x is just left of the camera view, half the time just right. Values within
	/// 250 pixels (6.25*40) of the players' centre are pushed out to exactly 250 pixels on the same
	/// side.
	/// </summary>
	public float GetRandomX() {
		float plusX;
		if (Random.value < 0.5f) {
			plusX = os.camX/(myRes*1f) + Random.Range(-2,0.5f)*40;
		} else {
			plusX = (os.camX+gfx.screenWidth)/(myRes*1f) + Random.Range(-0.5f,2)*40;
		}
		
		float playerCenter = main.game.GetPlayerCenterX();
		if (plusX > playerCenter && plusX < playerCenter+6.25f*40) {
			plusX = playerCenter+6.25f*40;
		} else if (plusX < playerCenter && plusX > playerCenter-6.25f*40) {
			plusX = playerCenter-6.25f*40;
		}
		
		return plusX;
	}
	
	private bool AnyActiveStones() {
		for (int i = 0; i < stoneLength; i++) {
			if (stones[i].IsActive()) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// time -60 gives a 60-frame rumble before any stone spawns.
	/// </summary>
	private void StartStones() {
		playStatus = "stones";
		time = 0-60-0;
		snd.PlayLevelGameSound("ShogunRumble", 0);
	}
	
	/// <summary>
	/// Rumble strength s eases from 1 to 15 over 30 frames and back to 0 over 30. A camera kick
	/// fires when -time%20 is 1, at time -41, -21 and -1.
	/// </summary>
	private void DoStones() {
		if (time < 0) {
			float s = 1;
			int t = 60+time;
			if (t < 30) {
				s = os.EaseInOut(t, 1, 15, 30);
			} else {
				s = os.EaseInOut(t-30, 15, 0, 30);
			}
			if ((0-time)%20 == 1) {
				BounceCam(s/3,s);
			}
			return;
		}
		// One stone every 40 frames, or every 20 from stage 3, for the first 600 frames: 15 or 30
		// launches, so at the faster rate the 16-stone pool is reused.
		int speedNr = 40;
		if (stageNr > 2) {
			speedNr = 20;
		}
		if (time < 600 && time % speedNr == 0) {
			stoneNr++;
			if (stoneNr >= stoneLength) {
				stoneNr = 0;
			}
			// Stones start 30 pixels below the bottom of the view, and ShogunStone.Start raises
			// this to at least 550. Even slots aim at the closest player's x, and odd slots use
			// 210 plus 570 times os.GetRandomNumber().
			float yPos = (os.camY+gfx.screenHeight/myRes)+0.75f*40;
			if (stoneNr % 2 == 0) {
				stones[stoneNr].Start((int)os.GetClosestPlayer(490, 336, true).locX, 0, yPos);
			} else {
				stones[stoneNr].Start(210+(int)(570*os.GetRandomNumber()), 0, yPos);
			}
		}
		// From 760 the wave ends once every stone is idle, handing back to portaway at time 120 so
		// the reappearance step runs next.
		if (time >= 760) {
			if (!AnyActiveStones()) {
				playStatus = "portaway";
				time = 120;
			}
		}
	}
	
	#region JumpPaths

	/// <summary>
	/// Uses Manhattan distance to each spot. With noUp, spots higher than the boss's own y are
	/// skipped; ties keep the lower index, and 0 is returned when every spot is skipped.
	/// </summary>
	private int GetClosestPathNr(float inX, float inY, bool noUp) {
		int nr = 0;
		float dist = 100000;
		for (int i = 0; i < 8; i++) {
			if (noUp) {
				if (positions[i].y < y) continue;
			}
			float tDist = Mathf.Abs(inX - positions[i].x) + Mathf.Abs(inY - positions[i].y);
			if (tDist < dist) {
				dist = tDist;
				nr = i;
			}
		}
		return nr;
	}
	
	private JumpPath SetJumpPath(int[] inSame, int[] inUp, int[] inDown) {
		JumpPath path = new JumpPath();
		path.same = inSame;
		path.up = inUp;
		path.down = inDown;
		return path;
	}
	
	#endregion
	
	private void DoRockSmoke() {
		for (int i = 0; i < 2; i++) {
			rockSmokeNr++;
			if (rockSmokeNr >= rockSmokeLength) {
				rockSmokeNr = 0;
			}
			float tX = rockSmokePos[rockSmokeNr*2]-10;
			float tY = rockSmokePos[rockSmokeNr*2+1];
			if (tX != 0) {
				os.effects.AddEffect("smoke2", 4, tX+os.GetRandomNumber()*30, tY, 0, -4, 1, null, "Enemies3", 0);
			}
		}
		if (mechOn) {
			if (time % 4 == 0) {
				os.effects.AddEffect("smoke3", 4, mech.x-90+os.GetRandomNumber()*40, mech.y+40, 0, -4, 1, null, "Enemies3", -1000);
			}
		}
	}
	
	private void StopPlatform(int inNr) {
		if (inNr == 1 && platform1 != null) {
			platform1.Kill();
			platform1 = null;
		} else if (inNr == 2 && platform2 != null) {
			platform2.Kill();
			platform2 = null;
		} else if (inNr == 3 && platform3 != null) {
			platform3.Kill();
			platform3 = null;
		}
	}
		
	
	private void CheckStartGuard() {
		LookAtPlayer();
		snd.PlayRicochetH(x - main.game.GetPlayerCenterX());
		if (playStatus != "guard") {
			SetAnimAndStatus("guard");
			if (!twirlOn) {
				twirlOn = true;
				twirlSource = snd.StartEnemyLoop("ShogunWhirlLoop", x - main.game.GetPlayerCenterX(), "level");
			}
		}
	}
	
	private void StopTwirlSound() {
		if (twirlOn) {
			twirlOn = false;
			snd.ReturnEnemyLoop(twirlSource);
			snd.PlayLevelGameSound("ShogunWhirlEnd", x - main.game.GetPlayerCenterX());
			twirlSource = null;
		}
	}
	
	protected override void ControlFromAnim(int inNr) {
		if (inNr == 910) {
			SetAnim("idlespin");
		}
	}
	
	/// <summary>
	/// Idle and guard block every hit by twirling, and portaway and stones ignore hits. A hit that
	/// would cross 65% (stage 0) or 30% (stage 2) is trimmed to stop there: with startHealth 1000,
	/// health 700 and damage 100, the damage becomes 50 and health ends at 650.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal=0, int inDir=0) {
		if (playStatus == "portaway" || playStatus == "stones") {
			return false;
		} else if (playStatus == "idle" || playStatus == "guard") {
			CheckStartGuard();
			return false;
		}
		float thisHealth = health - inVal;
		if (stageNr == 0 && thisHealth/startHealth <= 0.65f) {
			stageNr = 1;
			inVal = (int)(health - startHealth*0.65f);
		} else if (stageNr == 2 && thisHealth/startHealth <= 0.3f) {
			stageNr = 3;
			inVal = (int)(health - startHealth*0.3f);
		}
		bool doReturn = base.DoGetHurt(inVer, inVal, inDir);
		// In stage 1 or 3, any hit that leaves the boss alive starts the teleport that leads into
		// the stone wave.
		if (health > 0) {
			if (!(playStatus == "portaway") && !(playStatus == "stones")) {
				if (stageNr == 1 || stageNr == 3) {
					StartPort();
				}
			}
		}
		return doReturn;
	}

	/// <summary>
	/// Uses the same blocking rules as DoGetHurt; otherwise it spawns blood from the hurt array and
	/// teleports in stage 1 or 3.
	/// </summary>
	protected override void ReactToShot(int[] inHurtArray) { 
		if (playStatus == "portaway" || playStatus == "stones") {
			return;
		} else if (playStatus == "idle" || playStatus == "guard") {
			CheckStartGuard();
			return;
		}
		os.StartBlood(x, inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000, false); 
		if (stageNr == 1 || stageNr == 3) {
			StartPort();
		}
	}
	
	#region DynamicPlatform
	
	/// <summary>
	/// Owns one animated platform and a run of tile materials: construction writes 7 into
	/// tileLength tiles starting at (tileX, tileY), and Kill writes 0 back.
	/// </summary>
	private class DynamicPlatform {
	
		private Main main;
		private Gfx gfx;
		private Game game;
		
		private SubAnimLoop anim;
		private int tileX;
		private int tileY;
		private int tileLength;
		
		public DynamicPlatform(Main inMain, string inAnim, int inX, int inY, int inTileX, int inTileY, int inTileLength) {
			main = inMain;
			game = main.game;
			gfx = main.gfx;
			tileX = inTileX;
			tileY = inTileY;
			tileLength = inTileLength;
			
			AnimValues.AnimData animData = gfx.GetAnimData(inAnim);
			Sprite[] frames = gfx.GetLevelGfx("LevelObjects/Anims/"+animData.gfxName);
			anim = gfx.GetSubAnim(animData.anim, frames, inX, inY, animData.layer, animData.sorting, animData.move, 1, 0, animData.sorting);
			SetTiles(7);
		}
		
		private void SetTiles(int inNr) {
			for (int i = 0; i < tileLength; i++) {
				game.SetTileMaterialFromXY(tileX+i, tileY, inNr);
			}
		}
		
		public void FrameEvent() {
			if (anim != null) {
				anim.FrameEvent();
			}
		}
		
		public void Kill() {
			SetTiles(0);
			if (anim != null) {
				gfx.ReturnSubAnim(anim);
				anim = null;
			}
			main = null;
			game = null;
			gfx = null;
		}
	}
	
	#endregion

	#region ShogunStone
	
	/// <summary>
	/// Pooled stone that stays idle until Start, can wait hidden, then rises each frame, bounces
	/// off ground with smoke, hurts players it touches, and goes idle once above tile row 4.
	/// </summary>
	private class ShogunStone {
		private Main main;
		private Gfx gfx;
		private Game game;
		private Snd snd;
		private ShogunEndFight shogun;
		private Sprite[] frames;
		private SpriteObject sprite;
		
		private string status;
		private int time;
		private int animSpeed = 4;
		private int hitY;
		private float speedY;
		private int hitInt;
		
		public ShogunStone(Main inMain, ShogunEndFight inShogun, Sprite[] inFrames) {
			main = inMain;
			gfx = main.gfx;
			game = main.game;
			snd = main.snd;
			shogun = inShogun;
			frames = inFrames;
			sprite = new SpriteObject(main, "stones");
			sprite.SetLayer("Effects");
			sprite.SetSortingOrder(10000);
			status = "idle";
		}
		
		/// <summary>
		/// An inWaitTime of 0 shows the stone at once; otherwise it stays hidden for that many
		/// frames. The 550 floor keeps the start low even when inMinY is smaller.
		/// </summary>
		public void Start(int inX, int inWaitTime=0, float inMinY=550) {
			status = "run";
			time = 0;
			sprite.SetSprite(frames[0]);
			sprite.SetPos(inX, Mathf.Max(inMinY, 550));
			hitY = 10000;
			speedY = 3;
			if (inWaitTime > 0) {
				time = inWaitTime;
				status = "wait";
				sprite.SetActive(false);
			} else {
				sprite.SetActive(true);
			}
			animSpeed = 8;
		}
		
		public void FrameEvent() {
			if (status == "idle") {
				return;
			} else if (status == "run") {
				DoRun();
			} else if (status == "wait") {
				time--;
				if (time == 0) {
					sprite.SetActive(true);
					status = "run";
				}
			}
		}
		
		public bool IsActive() {
			return status != "idle";
		}
		
		private void DoRun() {
			time++;

			if (hitInt > 0) {
				hitInt--;
				if (hitInt == 0) {
					gfx.SetNormalColor(sprite.renderer);
				}
			}

			// A ground hit drops speedY to 0.3, and it climbs back by 0.1 a frame, taking about 27
			// frames to reach 3 again.
			if (speedY < 3) {
				speedY += 0.1f;
			}
			sprite.SetPosY(sprite.y - speedY);
			// Five-frame cycle in which each frame lasts animSpeed ticks; every ground hit toggles
			// animSpeed between 8 and 3.
			int animTime = time%(5*animSpeed);
			if (animTime % animSpeed == 0) {
				sprite.SetSprite(frames[animTime/animSpeed]);
			}
			// Tile row of a point 20 pixels above the stone; rows below 4 (y under 84) end the run
			// further down.
			int tileY = (int)((sprite.y-20)/16f);
			// hitY stops the same ledge from being hit again: the next ground check runs only once
			// the stone is more than 32 pixels above the last hit.
			if (sprite.y < hitY-32) {
				if (game.IsLocGround((int)sprite.x-20, (int)sprite.y) || game.IsLocGround((int)sprite.x+20, (int)sprite.y)) {
					hitY = (int)sprite.y;
					shogun.StartSmoke(sprite.x, sprite.y, 0, "Level", 0);
					shogun.StartSmoke(sprite.x, sprite.y-24, 10, "Level", 10);
					shogun.StartSmoke(sprite.x, sprite.y-6, 18, "Level", 20);
					speedY = 0.3f;
					hitInt = 4;
					gfx.SetHitColor(sprite.renderer);
					snd.PlayLevelGameSound("Rocks"+Random.Range(1,4), sprite.x - main.game.GetPlayerCenterX());
					if (animSpeed == 8) {
						animSpeed = 3;
					} else {
						animSpeed = 8;
					}
				}
			}
			// Knockback direction comes from the boss's current target player, while the hit is
			// placed on the player closest to the stone; Target.everyone lets it hurt any player.
			if (shogun.CheckPlayerHit(sprite.x, sprite.y, 20, 20, true)) {
				float stoneDir;
				Player goingHit = game.GetClosestPlayer(sprite.x, sprite.y, true);
				if (shogun.player.locX > sprite.x) {
					stoneDir = 1;
				} else {
					stoneDir = -1;
				}
				Hurt.Melee hit = new Hurt.Melee("kick", goingHit.locX - 10*stoneDir, goingHit.locY - 0.5f*40, 2, -2);
				hit.target = Hurt.Target.everyone;
				game.DoBeHurt(hit);
				game.effects.AddEffect("smoke3", 4, goingHit.locX-0.4f*40, goingHit.locY - 0.6f*40, 0, 0, 1, null, "Effects");
				game.AddLandEffect((int)sprite.x, (int)sprite.y, 1, true);
			}
			if (tileY < 4) { //off screen
				sprite.SetActive(false);
				status = "idle";
			}
		}
		
		public void Kill() {
			if (sprite != null) {
				sprite.Kill();
				sprite = null;
			}
			main = null;
			gfx = null;
			game = null;
			snd = null;
			shogun = null;
			frames = null;
		}
	}
	
	#endregion
}
