/*
 * Runs a two-phase boss fight as a frame-counted state machine. FrameEvent dispatches on status,
 * and DoPlay dispatches on the playStatus string to a Do* handler; each handler advances `time`
 * and, at fixed frames, hands over to a Start* or Check* method that resets `time`, sets a new
 * animation and sets playStatus. The Check* methods share one routing rule: a pending
 * releaseEnemies sends the boss to the background, a close player triggers a melee attack with
 * nextStatus remembered, and otherwise the named move starts. DoGetHurt raises releaseEnemies at
 * health thresholds and, after three releases, turns the killing blow into the scripted rage
 * cutscene (DoTurnToRage). That cutscene ends by resuming play in enemyMode 2 with reduced health.
 * The camera is either eased directly (doCam) or follows GetCamPos weighted by camPart, and the
 * minigun is a separate sprite placed from the boss's current body frame.
 */
using UnityEngine;

/// <summary>
/// Mode 1 uses jumps, dashes, laughs, minigun bursts and enemy releases; mode 2, after the rage
/// cutscene, uses the club throw, fetch and version 2/3 bursts. unholySystem supplies the club, ice
/// peaks and crowd that these moves drive.
/// </summary>
public class UnholyGoalie : Enemy2 {	
	/// <summary>
	/// Counts minigun bursts since the last reset. DoShootExit laughs once it reaches 2 on the
	/// floor, and CheckRageShoot throws once it reaches 3.
	/// </summary>
	int shootCount = 4;
	/// <summary>
	/// Whether DoShoot eases x back while firing; it is set only for version 1 bursts fired on the
	/// floor (y &gt; 370).
	/// </summary>
	bool doSlide = true;
	
	/// <summary>
	/// distX, distY and midY are the box that CheckClose passes to CheckCloseAttack to decide on a
	/// melee attack.
	/// </summary>
	int distX = 100;
	int distY = 70;
	int midY = -30;
	/// <summary>
	/// Arena centre used by the club throw target (middleX + 197 * dir), the fetch end point
	/// (middleX + 194 * dir) and the wall debris position.
	/// </summary>
	int middleX = 308;
	/// <summary>
	/// 1 makes DoGameCam raise camPart toward 1 and lets GetCamPos follow x; 0 makes camPart fall
	/// toward 0 and freezes lastX.
	/// </summary>
	int camToPart = 1;
	/// <summary>
	/// 1 is the normal burst; 2 and 3 are used after rage. The value is appended to animation names
	/// and picks the muzzle offsets in Bullet1 and Bullet2.
	/// </summary>
	int shootVer = 1;
	/// <summary>
	/// Rotating voice indexes: preAttackSnd cycles 2..10, preLaughSnd 1..9 and boostSnd 1..5,
	/// matching the clips registered in the constructor.
	/// </summary>
	int preAttackSnd = 2;
	int preLaughSnd = 1;
	int boostSnd = 1;
	
	/// <summary>
	/// Hit box top heights that UpdateAnim chooses per body frame; the regular height applies in
	/// mode 1 and the rage height in mode 2.
	/// </summary>
	const int regularHeight = 64;
	const int rageHeight = 87;
	const int duckHeight = 50;
	const int rageDuckHeight = 64;
	
	/// <summary>
	/// 1 before the rage cutscene, 2 after it; this changes damage handling, hurt voices and hit
	/// height.
	/// </summary>
	int enemyMode = 1;
	
	UnholySystem unholySystem;
	
	int bulletVer;
	
	/// <summary>
	/// Vertical arc offset that jump code subtracts from easeY each frame, so the boss rises and
	/// falls over a straight eased path.
	/// </summary>
	Easing jumpEase;
	/// <summary>
	/// Consecutive successful close checks; CheckClose uses it to allow at most two melee attacks
	/// in a row.
	/// </summary>
	int closeCount;
	/// <summary>
	/// Move to resume after a close attack or a turn, read by StartNextStatus and CheckTurn.
	/// </summary>
	string nextStatus;
	/// <summary>
	/// Cutscene camera eases, used only while doCam is true.
	/// </summary>
	Easing camEaseX;
	Easing camEaseY;
	bool doCam;
	/// <summary>
	/// 0..1 weight on the boss's pull on the camera in GetCamPos, stepped by 0.01 per frame in
	/// DoGameCam.
	/// </summary>
	float camPart;
	/// <summary>
	/// Time.time stamps that space out voice lines.
	/// </summary>
	float lastPreAttackSnd;
	float lastBoostSnd;
	/// <summary>
	/// Sprite of the character who runs in during the rage cutscene; it is killed and nulled at
	/// frame 800 of DoTurnToRage.
	/// </summary>
	SpriteObject helper;
	/// <summary>
	/// Horizontal step per frame for the helper, computed once when it appears.
	/// </summary>
	float helperSpeedX;
	/// <summary>
	/// Separate sprite drawn over the boss's hands; DoMiniGun places it from the current body
	/// frame.
	/// </summary>
	SpriteObject minigun;
	string helperStatus = "run";
	
	/// <summary>
	/// Registers every sound and animation the fight uses, sets emoticon offsets, and creates the
	/// helper and minigun sprites. It then starts in PLAY with playStatus "start".
	/// </summary>
	public UnholyGoalie (Main inMain, UnholySystem inUnholySystem) {
		
		SetEnemyVars (inMain, 300, 315, "EnemyUnholyGoalie", "нечестивый вратарь", true, 4, 60, 0);
		SetHurtControl (128);
		SetTellEnemiesMyHealth(false);
		
		unholySystem = inUnholySystem;
		
		// Keeps the base class from finishing the boss during mode 1; DoTurnToRage clears it when
		// mode 2 begins.
		dontDie = true;
		
		BossCamCenterY = -60;
		
		string a = "Audio/Weapons/";
		snd.AddLevelClip ("MinigunStart", a + "MinigunStart");
		snd.AddLevelClip ("MinigunLoop", a + "MinigunLoop");
		snd.AddLevelClip ("MinigunStop", a + "MinigunStop");
		
		a = "Audio/Enemies/UnholyGoalie/";
		snd.AddLevelClip ("StaffSwing", a + "StaffSwing");
		snd.AddLevelClip ("StaffThrow", a + "StaffThrow");
		snd.AddLevelClip ("StaffImpact", a + "StaffImpact");
		snd.AddLevelClip ("StaffPull", a + "StaffPull");
		snd.AddLevelClip ("UnholyInject", a + "UnholyInject");
		snd.AddLevelClip ("UnholyDash", a + "UnholyDash");
		snd.AddLevelClip ("UnholyLanding", a + "UnholyLanding");
		snd.AddLevelClip ("UnholyWallCrash", a + "UnholyWallCrash");	
		snd.AddLevelClip ("UnholyCrowdCheer", a + "UnholyCrowdCheer");	
		snd.AddLevelClip ("UnholyCrowdBoo", a + "UnholyCrowdBoo");	

		snd.AddLevelClip ("UnholyAttack1", voiceAddress + "UnholyAttack1");
		snd.AddLevelClip ("UnholyAttack2", voiceAddress + "UnholyAttack2");
		snd.AddLevelClip ("UnholyAttack3", voiceAddress + "UnholyAttack3");
		snd.AddLevelClip ("UnholyGrow", voiceAddress + "UnholyGrow");
		
		// Registers UnholyBoast1..5, the range boostSnd cycles through in CheckBoostSpeech.
		for (int i = 1; i < 6; i ++) {
			snd.AddLevelClip ("UnholyBoast" + i, voiceAddress + "UnholyBoast" + i);
		} 
		
		// UnholyPreAttack2..10 match StartJump's preAttackSnd cycle, which wraps back to 2.
		for (int i = 2; i <= 10; i ++) {
			snd.AddLevelClip ("UnholyPreAttack" + i, voiceAddress + "UnholyPreAttack" + i);
		} 
		
		// UnholyPrelaugh1..9 match StartLaugh's preLaughSnd cycle.
		for (int i = 1; i <= 9; i ++) {
			snd.AddLevelClip ("UnholyPrelaugh" + i, voiceAddress + "UnholyPrelaugh" + i);
		} 
		// UnholyAway1..4 are picked through the shuffled UnholyCommentArray; UnholyReturn1..4
		// below are picked directly by enemyReleaseNr.
		for (int i = 1; i < 5; i ++) {
			snd.AddLevelClip ("UnholyAway" + i, voiceAddress + "UnholyAway" + i);
		} 
		for (int i = 1; i < 5; i ++) {
			snd.AddLevelClip ("UnholyReturn" + i, voiceAddress + "UnholyReturn" + i);
		} 
		// Random.Range(1, 3) with ints returns 1 or 2, so two charge clips are enough.
		for (int i = 1; i < 3; i ++) {
			snd.AddLevelClip ("UnholyCharge" + i, voiceAddress + "UnholyCharge" + i);
		} 
		for (int i = 1; i < 3; i ++) {
			snd.AddLevelClip ("UnholyBigCharge" + i, voiceAddress + "UnholyBigCharge" + i);
		} 
		// UnholyBigAttack1..4 cover both bigAttackNr, which wraps at 5, and Random.Range(1, 5).
		for (int i = 1; i < 5; i ++) {
			snd.AddLevelClip ("UnholyBigAttack" + i, voiceAddress + "UnholyBigAttack" + i);
		} 
		
		snd.AddLevelClip ("UnholyBigBreathing", voiceAddress + "UnholyBigBreathing");
		
		snd.AddLevelClip ("UnholyKnockedOut", voiceAddress + "UnholyKnockedOut");
		// HurtBig1..3 are chosen by hurtNr % 3 + 1 in CommentHurt once in mode 2.
		for (int i = 1; i <= 3; i ++) {
			snd.AddLevelClip ("HurtBig" + i, voiceAddress + "HurtBig" + i);
		} 
		
		// Player cutscene lines use the chosen character's folder; the player-two line is added
		// only with two players here, or later in ChangedPlayerNumber.
		snd.AddLevelClip ("P1_PlayerComment", "Audio/Player/" + main.gameData.player1Character + "/Comments/Cutscenes/Unholy1");
		snd.AddLevelClip ("P1_Unholy2", "Audio/Player/" + main.gameData.player1Character + "/Comments/Cutscenes/Unholy2");
		if (main.gameData.players == 2) {
			snd.AddLevelClip ("P2_Unholy2", "Audio/Player/" + main.gameData.player2Character + "/Comments/Cutscenes/Unholy2");
		}
		
		SetEmoticonVars (0, -70, 200);
			
		
		
		// The intro animations are stepped by IntroEvent; only intro0 is set here.
		anims.Add("intro0", new int[] {2, 53, 3, 10, 5, 54, 3, 96, 4, 45, 3, 8, 0, 19, 1, 89, 0, 8, 3, 1000});
		anims.Add("intro1", new int[] {4, 51, 3, 11, 2, 112, 3, 11, 5, 70, 3, 10, 4, 55, 3, 10, 0, 45, 3, 14, 2, 75, 3, 12, 0, 12, 1, 89, 0, 1000});
		anims.Add("intro2", new int[] {3, 77, 5, 95, 3, 11, 2, 124, 3, 11, 4, 1000});
		anims.Add("intro3", new int[] {3, 11, 5, 65, 3, 11, 2, 10, 3, 10, 5, 9, 3, 9, 2, 98, 3, 11, 5, 161, 3, 1000});
		anims.Add("intro4", new int[] {0, 11, 1, 67, 0, 11, 3, 14, 4, 23, 3, 8, 4, 35, 3, 8, 4, 53, 3, 8, 5, 53, 3, 11, 2, 60, 3, 11, 
				4, 21, 3, 7, 0, 7, 1, 23, 0, 7, 3, 21, 0, 7, 1, 22, 0, 7, 3, 19, 3, 11, 0, 11, 1, 182, 0, 11, 3, 1000});
		anims.Add("intro5", new int[] {5, 87, 6, 67, 9, 11, 7, 9, 8, 9, 7, 9, 8, 9, 7, 9, 8, 9, 7, 9, 8, 9, 7, 9, 8, 9, 7, 1000});
		
		anims.Add("introidle", new int[] {9, 30, 10, 5, 11, 30, 10, 5});

		anims.Add("intro6", new int[] {8, 164, 7, 9, 8, 9, 7, 9, 8, 9, 7, 9, 8, 9, 7, 9, 8, 9, 6, 19, 12, 1000});
		
		anims.Add("intro7", new int[] {23, 16, 26, 7, 27, 12, 26, 123, 29, 11, 28, 11, 18, 11, 19, 11, 43, 11, 23, 11, 19, 11, 18, 1000});
		
		anims.Add("intro8", new int[] {16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 13, 11, 18, 11, 19, 61, 18, 1000});
		
		anims.Add("intro9", new int[] {32, 44, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 17, 
				16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 13, 1000});
		
		anims.Add("gameon", new int[] {18, 10, 19, 33, 18, 11, 
				16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 
				17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 16, 9, 17, 9, 900, 1000});
		
		
		
		
	
		// The entries in these tables are the same numbers used to index frames[], emoPos and the
		// hitTop switch in UpdateAnim.
		anims.Add("idle", new int[] {13, 13, 14, 13, 15, 13, 14, 13});
		anims.Add("laugh", new int[] {16, 8, 17, 8});
		
		anims.Add("chant", new int[] {18, 12, 19, 50, 18, 6});
		
		anims.Add("turn", new int[] {18, 10, 19, 7, 43, 7, 23, 10, 900, 1000});
		
		anims.Add("jumpenter", new int[] {20, 1000});
		anims.Add("jump", new int[] {22, 1000});
		
		anims.Add("fall", new int[] {23, 1000});
		
		anims.Add("landingtoshoot1", new int[] {21, 7, 24, 1000});
		anims.Add("landing", new int[] {26, 7, 27, 12, 26, 10, 29, 17, 28, 21, 900, 1000});
		anims.Add("icefx", new int[] {97, 4, 98, 4, 99, 5, 100, 5, 101, 3});
		
		
		anims.Add("attack1", new int[] {33, 8, 32, 7, 34, 7, 35, 5, 37, 9, 38, 10, 39, 10, 21, 9, 18, 11, 900, 1000});
		anims.Add("attack2", new int[] {32, 5, 33, 5, 41, 8, 42, 11, 32, 10, 
				900, 1000});
		
		anims.Add("dash", new int[] {28, 10, 104, 8, 105, 8, 104, 7, 105, 7, 30, 6, 31, 9, 
				33, 8, 40, 22, 41, 6, 42, 6, 43, 10, 44, 11, 35, 6, 36, 4, 37, 6, 
				36, 10, 37, 8, 36, 10, 37, 7, 39, 5, 21, 7, 18, 7, 900, 1000});
		
		anims.Add("turnattack", new int[] {18, 10, 19, 7, 43, 12, 44, 9, 35, 6, 
				36, 4, 37, 6, 36, 10, 37, 8, 36, 10, 37, 7, 39, 5, 21, 7, 18, 7, 900, 1000});
		
		
		anims.Add("shoot1enter", new int[] {18, 8, 28, 8, 21, 7, 24, 1000});
		anims.Add("shoot1", new int[] {25, 1000});	
		anims.Add("shoot1exit", new int[] {24, 8, 21, 7, 900, 1000});
		
		anims.Add("shoottojump", new int[] {24, 8, 39, 9, 21, 7, 20, 1000});
		
		anims.Add("hurt", new int[] {45, 13, 900, 1000});
		
		anims.Add("bgjump", new int[] {12, 1000});
		anims.Add("bgjumpenter", new int[] {9, 10, 6, 1000});
		anims.Add("bglanding", new int[] {6, 10, 9, 10, 10, 10, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 
				7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 1000});
		
		anims.Add("bgloop", new int[] {9, 12, 10, 12, 11, 12, 10, 12});
		anims.Add("bglooplaugh", new int[] {7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 
				7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 7, 12, 8, 12, 9, 10, 6, 1000});
		
			
		
		
		anims.Add("death1", new int[] {28, 13, 29, 13, 27, 34, 26, 12, 27, 34, 26, 12, 27, 34, 26, 12, 27, 34, 26, 12, 27, 34, 
				26, 12, 27, 23, 26, 10, 27, 16, 45, 12, 46, 14, 129, 14, 46, 11, 129, 17, 130, 13, 
				129, 11, 46, 13, 129, 15, 130, 12, 131, 12, 132, 10, 133, 8, 134, 10, 135, 8, 136, 8, 137, 
				8, 138, 6, 139, 8, 140, 8, 141, 8, 142, 10, 143, 10,
				48, 12, 47, 10, 48, 6, 47, 5, 48, 6, 47, 5, 48, 5, 47, 5, 48, 5, 47, 5, 48, 6, 47, 5, 48, 5, 47, 5, 48, 4, 47, 5,
				48, 8, 47, 9, 48, 10, 47, 10, 48, 8, 47, 9, 48, 10, 47, 14, 48, 8, 47, 9, 48, 10, 
				51, 27, 50, 14, 58, 7, 66, 8, 107, 18, 902, 1000});
		
		anims.Add("misconhelprun", new int[] {83, 10, 84, 10, 85, 10, 86, 10, 87, 10, 88, 10});
		anims.Add("misconhelpinject", new int[] {90, 44, 91, 9, 92, 18, 93, 9, 94, 14, 91, 13, 95, 14, 109, 5, 109, 1000});
		anims.Add("misconidle", new int[] {89, 13, 95, 13});
		anims.Add("idle2", new int[] {49, 13, 50, 13, 51, 13});
		anims.Add("idle3", new int[] {67, 18, 68, 16, 108, 22, 68, 12});
		anims.Add("turn2shoot", new int[] {52, 15, 54, 10, 63, 10, 53, 1000});
		anims.Add("shoot2enter", new int[] {107, 4, 53, 1000});
		anims.Add("shoot2enter2", new int[] {107, 4, 53, 1000});
		anims.Add("instantshoot2enter", new int[] {53, 1000});
		anims.Add("shoot2", new int[] {54, 1000});	
		anims.Add("shoot2exit", new int[] {53, 12, 107, 1000});
		anims.Add("shoot3enter", new int[] {107, 4, 55, 1000});
		anims.Add("instantshoot3enter", new int[] {55, 1000});
		anims.Add("shoot3", new int[] {56, 1000});	
		anims.Add("shoot3exit", new int[] {55, 12, 52, 1000});
		
		
		anims.Add("dash2", new int[] {57, 6, 58, 30, 66, 7, 63, 5, 63, 4, 54, 6, 902, 1000});
		anims.Add("attack3", new int[] {107, 6, 58, 8, 66, 7, 63, 5, 63, 4, 54, 1000});
		
		
		anims.Add("throw", new int[] {50, 10, 51, 10, 52, 6, 58, 6, 106, 20, 58, 3, 59, 2, 61, 1000});
		anims.Add("aimtofetch", new int[] {60, 10, 57, 10, 111, 1000});
		anims.Add("fetch", new int[] {69, 10, 71, 1000});
		anims.Add("fetchcrash", new int[] {72, 20, 60, 10, 112, 1000});
		
		anims.Add("fetchclub", new int[] {62, 10, 64, 7, 65, 7, 64, 7, 65, 10, 64, 8, 63, 10, 902, 1000});
		
		anims.Add("dying", new int[] {78, 40, 79, 15, 80, 12, 81, 8, 70, 8, 82, 10, 110, 10, 82, 10, 70, 12, 82, 10, 110, 10, 82, 10, 70, 12, 82, 12, 110, 14, 82, 16, 70, 1000});
		
		
		// Starts on the first intro animation facing right, before play begins.
		SetAnim("intro0", false);
		
		animate = true;
		SetDir(1, false);
		
		// yOffset is subtracted so the sprite is drawn relative to its foot position.
		enemy.SetPos (x, y - yOffset);
		enemy.SetLayer ("Enemies3");
		enemy.SetActive (true);
		
		// Emoticon offsets keyed by the same numbers as the animation frames; the (-1000, -1000)
		// entries put the emoticon far off screen for those frames.
		emoPos [0] = new Vector2(-4, -63);
		emoPos [1] = new Vector2(-4, -65);
		emoPos [2] = new Vector2(-4, -62);
		emoPos [3] = new Vector2(-4, -62);
		emoPos [4] = new Vector2(-4, -62);
		emoPos [5] = new Vector2(-1, -63);		
		emoPos [6] = new Vector2(12, -53);
		emoPos [7] = new Vector2(5, -66);
		emoPos [8] = new Vector2(5, -66);
		emoPos [9] = new Vector2(1, -59);
		emoPos [10] = new Vector2(1, -59);
		emoPos [11] = new Vector2(1, -59);
		emoPos [12] = new Vector2(7, -78);
		emoPos [13] = new Vector2(0, -65);
		emoPos [14] = new Vector2(0, -65);
		emoPos [15] = new Vector2(0, -65);
		emoPos [16] = new Vector2(-10, -69);
		emoPos [17] = new Vector2(-10, -69);
		emoPos [18] = new Vector2(2, -62);
		emoPos [19] = new Vector2(11, -69);
		emoPos [20] = new Vector2(13, -51);
		emoPos [21] = new Vector2(3, -58);
		emoPos [22] = new Vector2(17, -70);
		emoPos [23] = new Vector2(4, -73);
		emoPos [24] = new Vector2(13, -45);
		emoPos [25] = new Vector2(13, -45);
		emoPos [26] = new Vector2(13, -45);
		emoPos [27] = new Vector2(13, -45);
		emoPos [28] = new Vector2(8, -56);
		emoPos [29] = new Vector2(14, -50);
		emoPos [30] = new Vector2(14, -50);
		emoPos [31] = new Vector2(9, -54);
		emoPos [32] = new Vector2(4, -66);
		emoPos [33] = new Vector2(2, -58);
		emoPos [34] = new Vector2(-1000, -1000);
		emoPos [35] = new Vector2(-1000, -1000);
		emoPos [36] = new Vector2(15, -46);
		emoPos [37] = new Vector2(15, -46);
		emoPos [38] = new Vector2(15, -46);
		emoPos [39] = new Vector2(13, -49);
		emoPos [40] = new Vector2(-3, -65);
		emoPos [41] = new Vector2(1, -70);
		emoPos [42] = new Vector2(-5, -70);
		emoPos [43] = new Vector2(6, -82);
		emoPos [44] = new Vector2(6, -82);
		emoPos [45] = new Vector2(-2, -60);
		emoPos [46] = new Vector2(2, -67);
		emoPos [47] = new Vector2(3, -94);
		emoPos [48] = new Vector2(3, -94);		
		emoPos [49] = new Vector2(7, -89);
		emoPos [50] = new Vector2(7, -89);
		emoPos [51] = new Vector2(7, -89);
		emoPos [52] = new Vector2(5, -85);
		emoPos [53] = new Vector2(6, -82);
		emoPos [54] = new Vector2(-2, -83);
		emoPos [55] = new Vector2(-4, -66);
		emoPos [56] = new Vector2(-3, -62);
		emoPos [57] = new Vector2(-1, -75);
		emoPos [58] = new Vector2(-3, -81);
		emoPos [59] = new Vector2(-1000, -1000);
		emoPos [60] = new Vector2(3, -77);
		emoPos [61] = new Vector2(4, -83);
		emoPos [62] = new Vector2(0, -87);
		emoPos [63] = new Vector2(-3, -97);
		emoPos [64] = new Vector2(1, -91);
		emoPos [65] = new Vector2(1, -91);
		emoPos [66] = new Vector2(1, -87);
		emoPos [67] = new Vector2(10, -76);
		emoPos [68] = new Vector2(10, -76);
		emoPos [69] = new Vector2(9, -77);
		emoPos [70] = new Vector2(1, -69);
		emoPos [71] = new Vector2(3, -60);
		emoPos [72] = new Vector2(-6, -67);
		emoPos [78] = new Vector2(15, -79);
		emoPos [79] = new Vector2(-9, -75);
		emoPos [80] = new Vector2(-13, -85);
		emoPos [81] = new Vector2(11, -59);
		emoPos [82] = new Vector2(39, -18);
		emoPos [104] = new Vector2(-1, -57);
		emoPos [105] = new Vector2(-1, -57);
		emoPos [106] = new Vector2(-7, -79);
		emoPos [107] = new Vector2(0, -75);
		emoPos [108] = new Vector2(12, -74);
		emoPos [110] = new Vector2(45, -16);
		emoPos [111] = new Vector2(-4, -82);
		emoPos [112] = new Vector2(10, -83);
		
		// Shared by every jump; each Start* call restarts it with its own height and length.
		jumpEase = new Easing (0);
		
		// playStatus "start" makes DoStart run first, which waits 60 frames before the first move.
		status = PLAY;
		playStatus = "start";
		
		time = 0;
		
		camEaseX = new Easing(0);
		camEaseY = new Easing(0);
		
		//helper 
		helper = new SpriteObject (main, "helper", frames[83], 290, 400, gfx.levelSprite.transform, "Enemies2");
		//minigun
		minigun = new SpriteObject (main, "minigun", frames[102], 0, 0, gfx.levelSprite.transform, "Enemies1", 4);
		
		SetHitSize(15, 15, 64, 0, true);
		
		// Flash frames that DoCheer scatters over the crowd area.
		cameraFlashSprites = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_arena", new int[] {4, 5, 6, 3});
		
		// Order of the four "away" voice lines, indexed by enemyReleaseNr in DoBackWait so each
		// release uses a different line.
		UnholyCommentArray = new int[] {1, 2, 3, 4};
		ShuffleCommentArray ();
		
		// Three animated debris sets thrown by StartWallDebris when the boss hits a wall.
		debris1 = gfx.GetSpriteFrames (frames, new int[] {114, 115, 116});
		debris2 = gfx.GetSpriteFrames (frames, new int[] {117, 118, 119, 120, 121, 122});
		debris3 = gfx.GetSpriteFrames (frames, new int[] {123, 124, 125, 126, 127, 128});
		
	}
	
	/// <summary>
	/// Swaps each position with a random position anywhere in the array, so the order changes while
	/// the contents stay the values 1..4.
	/// </summary>
	void ShuffleCommentArray () {
		for (int i = 0; i < UnholyCommentArray.Length; i++) {
			int rnd = Random.Range (0, UnholyCommentArray.Length);
			int tempGO = UnholyCommentArray[rnd];
			UnholyCommentArray[rnd] = UnholyCommentArray[i];
			UnholyCommentArray[i] = tempGO;
		}
	}
	
	/// <summary>
	/// Loads the second player's cutscene line when a second player joins mid-fight, since the
	/// constructor registers it only for two players.
	/// </summary>
	public override void ChangedPlayerNumber (int inCount) {
		base.ChangedPlayerNumber (inCount);
		if (inCount == 2) {
			snd.AddLevelClip ("P2_Unholy2", "Audio/Player/" + main.gameData.player2Character + "/Comments/Cutscenes/Unholy2");
		}
	}
	
	/// <summary>
	/// Releases the extra sprites and the system reference after the base cleanup; the null checks
	/// matter because the cutscene already kills and nulls helper.
	/// </summary>
	public override void Kill () {

		base.Kill ();
		unholySystem = null;
		if (helper != null) {
			helper.Kill ();
			helper = null;
		}
		if (minigun != null) {
			minigun.Kill ();
			minigun = null;
		}
		
	}
	
	/// <summary>
	/// Lets the intro sequence advance the animation without running any fight logic.
	/// </summary>
	public void IntroEvent () {
		UpdateAnim ();
	}	
	
	

	/// <summary>
	/// Handles hurt control first, then runs the handler for the current status. Camera work
	/// follows for every status except dying, using the eased cutscene camera when doCam is set and
	/// the follow camera otherwise.
	/// </summary>
	public override bool FrameEvent () {
	
		DoHurtControlFrameEvent ();
		
		if (status ==	PLAY) {
			DoPlay ();
		} else if (status == "torage") {
			DoToRage ();
		} else if (status == "dying") {
			DoDying ();
		}
		if (status != "dying") {
			if (doCam == true) { 
				DoCam ();
			} else { 
				DoGameCam ();
			}
		}
		return base.FrameEvent ();
		
	}
	
	
	
	/// <summary>
	/// Main fight tick: advances time, retargets the closest player, and runs the current
	/// playStatus handler. Contact pushes, animation, health bar, minigun and crowd flashes follow
	/// every frame.
	/// </summary>
	void DoPlay () {
		
		time ++;
		
		CheckHitFlash ();
		
		player = os.GetClosestPlayer (x, y, true);
		
		// Handlers run unless CheckShot reports true while health is at or below zero; in that
		// case time is rolled back so the current phase holds on its frame.
		if (CheckShot () == false || health > 0) {
		
			if (playStatus == "start") {			
				DoStart ();
			} else if (playStatus == "dash") {				
				DoDash ();
			} else if (playStatus == "showdash") {				
				DoShowDash ();
			} else if (playStatus == "dash2") {				
				DoDash2 ();
			} else if (playStatus == "shoot") {				
				DoShoot ();
			} else if (playStatus == "shootexit") {				
				DoShootExit ();
			} else if (playStatus == "jump") {				
				DoJump ();
			} else if (playStatus == "laugh") {				
				DoLaugh ();
			} else if (playStatus == "turnattack") {				
				DoTurnAttack ();
			} else if (playStatus == "attack1") {				
				DoAttack1 ();
			} else if (playStatus == "turn") {				
				DoTurn ();
			} else if (playStatus == "jumptoback") {		
				DoJumpToBack ();
			} else if (playStatus == "backwait") {
				DoBackWait ();			
			} else if (playStatus == "jumptofront") {				
				DoJumpToFront ();
			} else if (playStatus == "throw") {				
				DoThrow ();
			} else if (playStatus == "fetch") {				
				DoFetch ();
			
			} else if (playStatus == "waitshoot3") {
				DoWaitShoot3 ();
			} else if (playStatus == "waitdash2") {
				DoWaitDash2 ();
			} else if (playStatus == "attack3") {
				DoAttack3 ();
			}
		} else {
			time --;
		} 
		
		CheckClosePlayerHit ();
		
		UpdateAnim ();	
			
		enemyHealthbar.BossFrameEvent ();
		
		DoMiniGun ();
		
		if (doCheer == true) {
			DoCheer ();
		}
	}
	
	/// <summary>
	/// Runs only the two rage-transition phases, without contact pushes, minigun updates or crowd
	/// flashes.
	/// </summary>
	void DoToRage () {
		
		time ++;
		
		CheckHitFlash ();
		
		if (playStatus == "jumptorage") {
			DoJumpToRage ();
		} else if (playStatus == "turntorage") {
			DoTurnToRage ();
		}
		
		UpdateAnim ();	
			
		enemyHealthbar.BossFrameEvent ();
		
	}
	
	/// <summary>
	/// Frame 1 snaps the camera to its target; from frame 60 CheckShoot always starts another move,
	/// so it runs only once here.
	/// </summary>
	void DoStart () {
		
		if (time == 1) {
			GetCamPos (true);
		}
		if (time >= 60) {
			CheckShoot ();
		}
		
	}
	
	/// <summary>
	/// Idles for 60 frames in DoWaitDash2, then dashes toward x 140 or 460 depending on facing.
	/// </summary>
	void StartDash2 () {
		time = 0;
		SetAnim ("idle2", false);
		playStatus = "waitdash2";
	}
	
	void DoWaitDash2 () {
		if (time >= 60) {
			time = 0;
			SetAnim ("dash2", false);
			playStatus = "dash2";
			if (dir == -1) {
				toX = 140;
			} else {
				toX = 460;
			}
		}
		
	}
	
	/// <summary>
	/// From frame 6 the boss faces left and eases to toX over 37 frames, checking for player hits
	/// while moving; frame 37 adds a staff hit, frame 48 turns and frame 160 starts the club throw.
	/// </summary>
	void DoDash2 () {
	
		if (time >= 6) {
			if (time == 6) {
				SetDir (-1, false);
				easeX.Start (x, (int) toX, 37, true, false, false);
				snd.PlayLevelGameSound ("UnholyDash", x - os.GetPlayerCenterX());
			} else if (time > 6 && time < 43) {	
				x = easeX.FrameEvent ();
				if (os.CheckHitPlayers (x - 25 + dir * 20, x + 25 + dir * 20, y - 40, y + 20, dir, 5, -5, 30)) {
					StartCheer ();
				}
				
			} else if (time == 48) {
				SetDir (-dir, false);
			}
			if (time == 37) {			
				if (CheckHit (x, y - 60, 90, 80, -1, -7, 20)) {
					StartCheer ();
				}
			}
			
			if (time >= 160) {
				StartThrow ();
			}
			
			enemy.SetPosX (x);
		}
	}
	
	/// <summary>
	/// Club throw sequence; DoThrow releases the club at frame 56 and moves on to the fetch at
	/// frame 145.
	/// </summary>
	void StartThrow () {
		SetAnim ("throw", false);
		time = 0;
		playStatus = "throw";		
	}
	
	void DoThrow () {
		
		if (time == 56) {
			// The club leaves from the hand (20 px ahead, 34 px up) toward a point 197 px from
			// centre; with middleX 308 and dir 1 that is x 505.
			unholySystem.club.Start (x + 20 * dir, y - 34, middleX + 197 * dir, dir);
		} 
		if (time == 74) {
			SetAnim ("idle3", false);
		}
		if (time == 60) {
			snd.PlayLevelGameSound ("UnholyBigBreathing", x - os.GetPlayerCenterX());
		}
		
		if (time == 120) {
			snd.PlayLevelGameSound ("UnholyBigCharge" + Random.Range (1, 3), x - os.GetPlayerCenterX());
		}
		// Starts the fetch by easing 20 px back over 50 frames as a wind-up.
		if (time >= 145) {
			SetAnim ("aimtofetch", false);
			time = 0;
			playStatus = "fetch";
			easeX.Start (x, (int) x - 20 * dir, 50, false, false, false);
		}
		
	}
	
	/// <summary>
	/// Fetch timeline. Frames 60..110 rush to the wall with non-hurting ice peaks behind and a body
	/// hit box. Frame 110 crashes into the wall, frames 140..198 pull the club free, and frame 253
	/// turns into a version 3 burst.
	/// </summary>
	void DoFetch () {
		
		if (time >= 60 && time <= 110) {
			// time % 10 == 1 inside 60..110 spawns peaks at frames 61, 71, 81, 91 and 101, 26 px
			// behind the boss.
			if (time % 10 == 1) {
				unholySystem.ice.StartPeak (x - 26 * dir, 0, false);
			}
			if (os.CheckHitPlayers (x - 80, x + 40, y - 40, y + 20, dir, 4, -8, 20)) {
				StartCheer ();
			}
		}
		if (time == 30) {
			// Cycles 1..4 so the big attack lines play in order.
			bigAttackNr ++;
			if (bigAttackNr >= 5) {
				bigAttackNr = 1;
			}
			snd.PlayLevelGameSound ("UnholyBigAttack" + bigAttackNr, x - os.GetPlayerCenterX());
			snd.PlayLevelGameSound ("UnholyDash", x - os.GetPlayerCenterX());
		}
		
		if (time == 50) {
			easeX.Start (x, (int) x + 20 * dir, 10, false, true, false);
			SetAnim ("fetch", false);
		} else if (time == 60) {
			// Setting easeX.time to 20 on a 70-frame ease leaves 50 frames, so the rush ends at
			// frame 110, the last frame easeX drives x and the frame the crash fires.
			easeX.Start (x, (int) middleX + 194 * dir, 70, false, true, false);
			easeX.time = 20;
		} else if (time == 70) {
			SetAnim ("fetchcrash", false);
		} else if (time == 110) {
			snd.PlayLevelGameSound ("UnholyWallCrash", x - os.GetPlayerCenterX());
			os.BounceCam (250, 20);
			// Debris flies from the wall on the boss's side: left of centre gives 1, otherwise -1.
			StartWallDebris ((x < middleX) ? 1 : -1);	
			for (int i = 0; i < 3; i ++) {
				os.effects.AddEffect ("smoke3", 4, x + 20 * dir + Random.Range (-6, 6), y - 30 - i * 20, 0, 0, dir, null, "Effects", 10 - i);
			}
		}
		
		if (time <= 110) {
			x = easeX.FrameEvent ();
		}
		
		if (time == 140) {
			SetAnim ("fetchclub", false);
			x -= 6 * dir;
		} else if (time == 149) {
			x -= 30 * dir;
		} else if (time == 185) {
			snd.PlayLevelGameSound ("StaffPull");
		} else if (time == 188) {
			unholySystem.club.DoDebris ();
			unholySystem.club.Stop ();
			os.BounceCam (50, 5);
		} else if (time == 198) {
			x -= 30 * dir;
		} else if (time == 211) {
			SetAnim ("turn2shoot", false);
		} else if (time == 245) {
			SetDir (-dir, false);
		} else if (time == 253) {
			// StartShoot increments shootCount, so the burst counts as 1 for CheckRageShoot.
			shootCount = 0;
			StartShoot (3);
		}
		
		enemy.SetPosX (x);
	}
	
	/// <summary>
	/// Starts a version 3 burst once time is at least 30; this is the phase DoTurnToRage sets when
	/// mode 2 begins.
	/// </summary>
	void DoWaitShoot3 () {
		if (time >= 30) {
			StartShoot (3);
		}
	}
	
	/// <summary>
	/// Charge with a telegraph. DoShowDash steps 10 px back and forward before the real dash toward
	/// x 140 (facing left) or 460 (facing right).
	/// </summary>
	void StartDash () {
		snd.PlayLevelGameSound ("UnholyCharge" + Random.Range (1, 3), x - os.GetPlayerCenterX());
		time = 0;
		SetAnim ("dash", false);
		playStatus = "showdash";
		easeX.Start (x, (int) x - 10 * dir, 20, false, false, false);
		if (dir == -1) {
			toX = 140;
		} else {
			toX = 460;
		}
	}
	
	/// <summary>
	/// Wind-up: eases 10 px back over 20 frames, then 10 px forward. At frame 42 it hands over to
	/// DoDash with time set to 16, so DoDash's windows (time &gt; 16) begin on the next frame.
	/// </summary>
	void DoShowDash () {
		
		x = easeX.FrameEvent ();
		enemy.SetPosX (x);
		
		if (time == 20) {
			easeX.Start (x, (int) x + 10 * dir, 23, false, true, false);
		}
		
		if (time >= 42) {
			playStatus = "dash";
			time = 16;
			// A 43-frame ease; DoDash drives it while 16 < time <= 60, which covers it completely.
			easeX.Start (x, (int) toX, 43, true, false, false);
			snd.PlayLevelGameSound ("UnholyDash", x - os.GetPlayerCenterX());
		}
		
	}
	
	/// <summary>
	/// Ground slam used when a player stays close after a version 3 burst.
	/// </summary>
	void StartAttack3 () {
		SetAnimAndStatus ("attack3");
		snd.PlayLevelGameSound ("UnholyBigAttack" + Random.Range (1, 5), x - os.GetPlayerCenterX());
	}
	
	/// <summary>
	/// A single wide hit check at frame 15 covers 220 px centred 30 px behind the boss; shooting
	/// resumes at frame 36.
	/// </summary>
	void DoAttack3 () {
		
		if (time == 15) {
			if (os.CheckHitPlayers (x - 110 - dir * 30, x + 110 - dir * 30,  y - 90, y + 20, dir, 6, -6, 40)) {
				StartCheer ();
			}
		}
		
		if (time >= 36) {
			StartShoot (3);
		}
		
	}
	
	/// <summary>
	/// Throws 12 pieces of ice debris from the floor line (y 400) in the facing direction; DoDash
	/// calls it every 6 frames and DoJump calls it on floor landings.
	/// </summary>
	void DoDashIce () {
		for (int i = 0; i < 2; i ++) {
			os.flyingObjects.StartDebris (2, x, 400, Random.Range (0f, 3f) * dir, -Random.Range (1, 3), 0); 
			os.flyingObjects.StartDebris (3, x, 400, Random.Range (0f, 3f) * dir, -Random.Range (1, 3), 0); 
			
			os.flyingObjects.StartDebris (3, x, 400, Random.Range (0f, 3f) * dir, -Random.Range (1, 4), 0); 
			os.flyingObjects.StartDebris (2, x, 400, Random.Range (0f, 3f) * dir, -Random.Range (1, 4), 0); 
			os.flyingObjects.StartDebris (3, x, 400, Random.Range (0f, 3f) * dir, -Random.Range (1, 4), 0); 
			os.flyingObjects.StartDebris (3, x, 400, Random.Range (0f, 3f) * dir, -Random.Range (1, 4), 0); 
		}
	}		
	
	/// <summary>
	/// Dash timeline: frames 17..60 rush with body hits and ice spray, 58 swings the staff, and 90
	/// turns around, slams and raises ice peaks. Frame 180 chooses the next move.
	/// </summary>
	void DoDash () {
		
		if (time > 16 && time <= 60) {
			x = easeX.FrameEvent ();
			if (time % 6 == 1) {
				DoDashIce ();
			}
		}
		
		if (time > 16 && time < 58) {
			if (os.CheckHitPlayers (x - 25 + dir * 20, x + 25 + dir * 20, y - 40, y + 20, dir, 6, -5, 30)) {
				StartCheer ();
			}
		}
		
		if (time == 40) {
			PlayVoice ("UnholyAttack" + Random.Range (1, 4), false);
		}
		if (time == 55) {
			snd.PlayLevelGameSound ("StaffSwing");
		} else if (time == 58) {			
			if (CheckHit (x, y - 60, 80, 60, 4, -5, 20)) {
				StartCheer ();
			}
		} else if (time == 74) {
			x -= 4 * dir;	
		} else if (time == 80) {
			x -= 20 * dir;	
		} else if (time == 86) {
			snd.PlayLevelGameSound ("StaffImpact");
		} else if (time == 90) {
			// The facing flips first, so the 20 px step, the hit box and the peaks are all placed
			// on the new facing side.
			SetDir (-dir, false);			
			os.BounceCam (dir, 20);
			x += 20 * dir;
			if (CheckHit (x + 20 * dir, y - 60, 60, 60, 3, -5, 20)) {
				StartCheer ();
			}		
			StartIcePeaks (x + 30 * dir);
		} else if (time == 120) {
			CheckBoostSpeech ();		
		} else if (time >= 180) {
			// Below 40% health the boss dashes twice in a row, unless an enemy release is pending.
			// For example, with startHealth 1000, any health under 400 with dashInRow 0 triggers
			// the repeat dash.
			if (health < startHealth * 0.4f && dashInRow == 0) {
				if (releaseEnemies == true) {
					StartJumpToBack ();
				} else {
					dashInRow ++;
					StartDash ();
				}
			} else {
				if (dashInRow > 0) {
					dashInRow = 0;
				}
				// A player more than 32 px above or below the boss leads to a jump toward them;
				// otherwise it shoots.
				if (Mathf.Abs (player.locY - y) > 32) {
					CheckJump ();
				} else {
					CheckShoot ();
				}
			}
		}
		enemy.SetPosX (x);
	}
	
	/// <summary>
	/// Boasts only if some player was hit and at least 4 seconds have passed since the last boast,
	/// cycling UnholyBoast1..5.
	/// </summary>
	void CheckBoostSpeech () {
		if (os.AnyPlayerGotHit () && Time.time > lastBoostSnd + 4) {
			PlayVoice ("UnholyBoast" + boostSnd);
			lastBoostSnd = Time.time;
			boostSnd ++;
			if (boostSnd > 5) {
				boostSnd = 1;
			}	
		}
	}
	
	/// <summary>
	/// Mode 2 follow-up: fewer than three bursts with the player to the left fires again, version 3
	/// if the player is low (locY &gt; 370, y grows downward) and version 2 otherwise. Any other
	/// case throws the club.
	/// </summary>
	void CheckRageShoot () {
		if (shootCount < 3 && player.locX < x) {
			if (player.locY > 370) {
				shootVer = 3;
			} else {
				shootVer = 2;
			}
			StartShoot (shootVer);
		} else {
			StartThrow ();
		}
	}
	
	/// <summary>
	/// Raises a peak at inX at once, then pairs spreading outward 28 px apart, each 8 frames later.
	/// With inLength 5 the offsets reach ±112 px and the delays run 8..40 frames.
	/// </summary>
	void StartIcePeaks (float inX, bool inHurt = true, int inLength = 5) {
		unholySystem.ice.StartPeak (inX, 0, inHurt);
		for (int i = 0; i < inLength; i ++) {
			CheckStartIcePeak (inX + i * 28, 8 + i * 8, inHurt);
			CheckStartIcePeak (inX - (i * 28), 8 + i * 8, inHurt);
		}
	}
	
	/// <summary>
	/// Skips peaks outside x 90..538 so they stay inside the arena.
	/// </summary>
	void CheckStartIcePeak (float inX, int inDelay, bool inHurt) {
		if (inX > 90 && inX < 538) {
			unholySystem.ice.StartPeak (inX, inDelay, inHurt);
		}
	}
	
	/// <summary>
	/// Stores the move to resume afterwards. A raised boss with the player below jumps down;
	/// otherwise it attacks, turning first (turnattack) when the player is behind.
	/// </summary>
	void StartCloseAttack (string inNextStatus) {
		nextStatus = inNextStatus;
		if (y < 370 && player.locY > y) {
			StartJump ();
		} else {
			if ((player.locX > x && dir == -1) || (player.locX < x && dir == 1)) {
				playStatus = "turnattack";
				SetAnim ("turnattack", false);
			} else {
				playStatus = "attack1";	
				SetAnim ("attack1", false);
				
			}
			time = 0;
		}
	}

	
	/// <summary>
	/// After 34 frames it laughs if at least two bursts were fired on the floor (resetting the
	/// count), and jumps otherwise.
	/// </summary>
	void DoShoot2Exit () {
		if (time >= 34) {
			if (shootCount >= 2 && y >= 370) {
				shootCount = 0;
				CheckLaugh ();
			} else {
				CheckJump ();			
			} 
		}
	}
	
	/// <summary>
	/// When the previous animation is the matching exit pose, the instant enter animation is used
	/// so the gun stays raised between bursts. The minigun starts spinning up here.
	/// </summary>
	void StartShoot (int inVer) {
		shootVer = inVer;
		shootCount ++;
		if ((animVer == "shoot2exit" && inVer == 2) || (animVer == "shoot3exit" && inVer == 3)) {
			SetAnim ("instantshoot" + shootVer + "enter", false);
		} else {
			SetAnim ("shoot" + shootVer + "enter", false);
		}
		playStatus = "shoot";
		time = 0;
		RunMiniGun (true);
	}
	
	/// <summary>
	/// Burst timeline: frames 1..59 face the centre and spin up, 60..110 fire, 114 ends the sound
	/// loop and spins down, and 120 switches to the exit.
	/// </summary>
	void DoShoot () {
		
		if (time == 1) {
			// x 255 acts as the dividing line: right of it faces left, otherwise faces right, so
			// shots always head toward the arena's middle.
			if (x > 255) {
				SetDir (-1, true);
			} else {
				SetDir (1, true);
			}
			StartSoundLoop ("MinigunStart", "MinigunLoop", "MinigunStop");
		}
		
		if (time < 60) {
			return;
		}
		if (time % 10 == 0) {
			os.BounceCam (dir * 2, 0);
		}
		
		if (time == 60) {
			if (x > 255) {
				SetDir (-1, false);
			} else {
				SetDir (1, false);
			}
			SetAnim ("shoot" + shootVer, false);
			doSlide = true;
			// Only version 1 on the floor slides 26 px back over 60 frames as recoil; other
			// versions stay put.
			if (y > 370 && shootVer == 1) {
				easeX.Start (x, (int) (x - 26 * dir), 60, false, false, true);
			} else {
				doSlide = false;
			}
			
			ShootMiniGun ();
		}
		if (time <= 110) {
			if (doSlide == true) {
				x = easeX.FrameEvent ();
				enemy.SetPosX (x);
			
			} 
			// Between frames 60 and 110 this gives 17 Bullet1 shots (every 3rd frame) and 6
			// Bullet2 shots (frames 65, 73 … 105).
			if (time % 3 == 0) {
				Bullet1 (shootVer);
			} 
			if (time % 8 == 1) {
				Bullet2 (shootVer);
				
			}
		}
		if (time == 114) {
			StopShootLoop ();
			RunMiniGun ();
		}
		if (time >= 120) {
			SetAnim ("shoot" + shootVer + "exit", false);
			playStatus = "shootexit";
			time = 0;
			StopMiniGun ();
		}
		
	}
	
	/// <summary>
	/// Stops the loop started by StartSoundLoop at once and plays its end sound; the flag check
	/// keeps a second call from doing anything.
	/// </summary>
	void StopShootLoop () {
		if (audioLoop == true) {
			snd.StopEnemyLoopInstant (loopSource);
			PlayLevelSound (loopEndSound);
			loopSource = null;
			audioLoop = false;
		}
	}
	
	/// <summary>
	/// Version 3 with a close player becomes a slam. Version 1 jumps at frame 1 when fewer than two
	/// bursts were fired or the boss is raised, and otherwise laughs at frame 8. Versions 2 and 3
	/// go to CheckRageShoot at frame 8.
	/// </summary>
	void DoShootExit () {
		
		if (shootVer == 3 && CheckClose ()) {
			StartAttack3 ();
		} else {
			if (time == 1 && shootVer == 1) {
				if (shootCount < 2 || y < 370) {
					CheckJump ();
				}
			}
			
			if (time >= 8) {
				
				if (shootVer == 1) {
					if (shootCount >= 2 && y >= 370) {
						shootCount = 0;
						CheckLaugh ();
					} else {
						CheckJump ();				
					}
				} else {
					CheckRageShoot ();
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// bulletVer cycles 1..4 and then wraps to 0, so five vertical speeds repeat: 0.3, 0.4, 0.2,
	/// 0.5, -0.1. The bullet type 7 + bulletVer runs 8..11 and then 7 on the fifth shot.
	/// </summary>
	void Bullet1 (int inVer) {
		
		float gunY = 0;
		bulletVer ++;
		if (bulletVer == 1) {
			gunY = 0.3f;
		} else if (bulletVer == 2) {
			gunY = 0.4f;
		} else if (bulletVer == 3){
			gunY = 0.2f;
		} else if (bulletVer == 4) {
			gunY = 0.5f;
		}
		
		// Syncs dir with the sprite's direction before the muzzle offsets are mirrored.
		dir = enemy.direction;
		if (bulletVer > 4) {
			bulletVer = 0;
			gunY = -0.1f;
		}
		// Muzzle offset per burst version, because each version has a different gun pose.
		float posX = 76;
		float posY = 27;
		if (inVer == 2) {
			posX = 66;
			posY = 77;
		} else if (inVer == 3) {
			posX = 62;
			posY = 25;
		}
		
		os.AddEnemyBullet (7 + bulletVer, x + posX * dir, y - posY, 16 * dir, gunY, dir, 1004, gameValues.GetEnemyWeaponPower ("minigun"), true, 1, true);
		
	}
	
	/// <summary>
	/// Fast spread shot with a muzzle flash. The random value shifts both start height and vertical
	/// speed; with y1 = 0.5 the bullet starts 2 px lower and drifts down 0.5 per frame.
	/// </summary>
	void Bullet2 (int inVer) {
		float y1 = -1 + os.GetRandomNumber () * 2;
		float posX = 69;
		float posY = 28;
		if (inVer == 2) {
			posX = 59;
			posY = 78;
		} else if (inVer == 3) {
			posX = 59;
			posY = 24;
		}
		os.effects.AddEffect ("gunfire2", 2, x + posX * dir, y - posY, 0, 0, dir);
		os.AddEnemyBullet (12, x + (posX + 13) * dir, y - posY + y1 * 4, 32 * dir, y1, dir, 1004, gameValues.GetEnemyWeaponPower ("minigun"), true, 1, true);
		
	}
	
	/// <summary>
	/// Leaps into the crowd to release enemies. camToPart 0 lets the camera weight fade, lastX pins
	/// the follow point here, and the boss eases to (288, 314) over 60 frames with a 200 px arc.
	/// </summary>
	void StartJumpToBack () {
		camToPart = 0;
		lastX = x;
		easeX.Start (x, 288, 60, true, false, false);
		easeY.Start (y, 314, 60, true, false, false);
		
		jumpEase.Start (0, 200, 30, false, false, true);
		
		
		SetAnim ("jumpenter", false);
		playStatus = "jumptoback";		
		time = 0;
		
		StartIcePeaks (x + 20 * dir, false, 3);
		
	}
	
	/// <summary>
	/// Frame 11 takes off facing the centre. Frame 40 switches to the background sprite under the
	/// front crowd transform and restarts easeY (20 to -5) for the fall. Frame 70 lands.
	/// </summary>
	void DoJumpToBack () {
		if (time == 9) {
			snd.PlayLevelGameSound ("UnholyLanding", x - os.GetPlayerCenterX());
		}
		if (time >= 11) {
			if (time == 11) {
				SetAnim ("jump", false);
				if (x < 288) {
					SetDir (1, false);
				} else {
					SetDir (-1, false);
				}
				os.BounceCam (2, 20);
			} 
			if (time == 40) {
				jumpEase.Start (200, 0, 30, false, true, false);
				SetAnim ("bgjump", false);
				enemy.SetLayer ("Enemies3");
				enemy.SetParent (unholySystem.crowd.GetFrontCrowdTransform (), true);
		
				easeY.Start (20, -5, 30, true, false, false);
			} 
			if (time >= 10 && time <= 70) {
				y = easeY.FrameEvent () - jumpEase.FrameEvent ();
				x = easeX.FrameEvent ();
				enemy.SetPos (x, y);
			} 
			if (time == 68) {
				snd.PlayLevelGameSound ("UnholyLanding", x - os.GetPlayerCenterX());
				os.BounceCam (0, 6);
			}
			if (time >= 70) {
				SetAnim ("bglanding", false);
				playStatus = "backwait";
				time = 0;
			}
		} 
	}
	
	/// <summary>
	/// Background timeline: frame 10 plays an away line, 20 releases enemies and clears the flag,
	/// and 260 plays the return line. From frame 462 the boss waits and then jumps back at 482.
	/// </summary>
	void DoBackWait () {
		if (time == 210) {
			SetAnim ("bgloop", false);
		}
		if (time == 10) {
			PlayVoice ("UnholyAway" + UnholyCommentArray[enemyReleaseNr], false);		
		} 
		if (time == 20) {
			StartEnemies ();
			releaseEnemies = false;			
		}
		if (time == 260) {
			PlayVoice ("UnholyReturn" + enemyReleaseNr, false);
		}
		if (time == 400) {
			SetAnim ("bglooplaugh", false);
		}
		if (time == 462) {
			// Decrementing time holds this frame, since DoPlay adds one again, so the check
			// repeats every frame until hostiles drop to one or fewer.
			if (os.GetActiveHostiles () > 1) {				
				SetAnim ("bgloop", false);
				time --;			
			} else {
				SetAnim ("bgjumpenter", false);
			}	
		}
		if (time >= 482) {
			StartJumpToFront ();
		}
	}
	
	/// <summary>
	/// Each release lowers the bounty value passed on: release 1 gives 0.89, release 2 gives 0.79
	/// and release 3 gives 0.69.
	/// </summary>
	void StartEnemies () {
		float ffHealth;
		enemyReleaseNr ++;
		ffHealth = 1.0f - (enemyReleaseNr * 0.1f + 0.01f);
		
		os.SetBountyHurt ("bounty", ffHealth);
		
	}
	
	/// <summary>
	/// Lands at x 440 when the player is left of 310; otherwise it faces left and lands at x 180,
	/// with the same 200 px arc as the jump back.
	/// </summary>
	void StartJumpToFront () {
		
		if (player.locX < 310) {
			easeX.Start (x, 440, 60, true, false, false);
		} else {
			SetDir (-1, false);			
			easeX.Start (x, 180, 60, true, false, false);
		}
		
		easeY.Start (y, 20, 60, true, false, false);

		jumpEase.Start (0, 200, 30, false, false, true);
		
		SetAnim ("bgjump", false);
		playStatus = "jumptofront";
		time = 0;
		
	}
	
	/// <summary>
	/// Frame 30 returns the boss to the front layer and level transform for the fall, and restores
	/// camera weight. Frame 60 lands with peaks, and frame 90 resumes the fight.
	/// </summary>
	void DoJumpToFront () {
		if (time == 30) {
			jumpEase.Start (200, 0, 30, false, true, false);
			SetAnim ("fall", false);
			enemy.SetLayer ("Enemies1");
			minigun.SetLayer ("Enemies1");
			enemy.SetParent (gfx.levelSprite.transform, true);
			easeY.Start (330, 400, 30, true, false, false);
			SetDir ((easeX.endVal > 300) ? 1 : -1, false);
			camToPart = 1;
		}
		if (time <= 60) {
			y = easeY.FrameEvent () - jumpEase.FrameEvent ();
			x = easeX.FrameEvent ();
			enemy.SetPos (x, y);
		} 
		if (time == 58) {
			snd.PlayLevelGameSound ("UnholyLanding", x - os.GetPlayerCenterX());
		}
		if (time == 60) {
			SetAnim ("landing", false);
			
			os.BounceCam (2, 20);
			StartIcePeaks (x + 20 * dir);

		} 
		if (time >= 90) {
			// Setting shootCount to 4 means the next version 1 burst ends in a laugh rather than a
			// jump.
			shootCount = 4;
			CheckBoostSpeech ();
			nextStatus = "shoot";
			CheckTurn ();			
		} 
	}
	
	/// <summary>
	/// Makes the boss invulnerable, stops the gun, and takes over the camera: doCam eases it to
	/// centre x 320 * myRes and y 350 over 120 frames while the boss leaps to (466, 400).
	/// </summary>
	void StartJumpToRage () {
		SetCanBeHurt (false);
		camToPart = 0;
		easeX.Start (x, 466, 120, true, false, false);
		easeY.Start (y, 400, 120, true, false, false);
		jumpEase.Start (0, 200, 60, false, false, true);
		
		SetAnim ("jumpenter", false);
		playStatus = "jumptorage";
		status = "torage";
		time = 0;
		StopShootLoop ();
		StopMiniGun ();		
		os.objectMoveCam = true;
		camPos = os.GetCamValues (1, 0, 0, false, 1, -1);
		toCamX = 320 * myRes - gfx.screenWidth / 2;
		toCamY = 350 - os.camHeight / 2;
		camEaseX.Start (os.camX, (int) toCamX, 120, false, false, false);
		camEaseY.Start (os.camY, (int) toCamY, 120, false, false, false);
		doCam = true;		
	}
	
	/// <summary>
	/// Forcing time to 11 skips the take-off crouch. Frame 130 lands, plays the knockout animation,
	/// freezes input, pauses the game and starts the cutscene.
	/// </summary>
	void DoJumpToRage () {
		if (time < 11) {
			time = 11;
		}		
		if (time == 11) {
			SetAnim ("jump", false);
			camToPart = 0;
		} 
		if (time == 70) {
			jumpEase.Start (200, 0, 60, false, true, false);
			SetAnim ("fall", false);
			enemy.SetLayer ("Enemies1");
			minigun.SetLayer ("Enemies1");
			SetDir (-1, true);
		}
		if (time >= 10 && time <= 130) {
			y = easeY.FrameEvent () - jumpEase.FrameEvent ();
			x = easeX.FrameEvent ();
			enemy.SetPos (x, y);
		} 
		
		if (time == 128) {
			snd.PlayLevelGameSound ("UnholyLanding", x - os.GetPlayerCenterX());
		}
		if (time == 130) {
			SetAnim ("death1", false);
							
			os.SetMoveOK (false, true);
			main.GetBlackbars ().FadeIn (null, 30);
			os.BounceCam (2, 20);
			StartIcePeaks (x + 20 * dir);	
			MakePlayersMoveToLeftSide ();
			os.PauseGame (this, true);
			time = 0;
			playStatus = "turntorage";
			
			enemyHealthbar.SetBossBarTop (true);
			bountyName.SetBossPos (true);

			SetDir (-1, true);
			
			os.timerActive = false;
			
			os.hud.skipButton.Enable ();
			
		} 
	}
	
	void PlayLevelSound (string inVer, int inDuck = 0) {
		snd.PlayLevelGameSound (inVer, x - os.GetPlayerCenterX());
	}
	
	/// <summary>
	/// Cutscene camera: eased position plus the shared shake offsets.
	/// </summary>
	void DoCam () {
		
		os.camX = camEaseX.FrameEvent () + os.camBoingX.FrameEvent ();
		os.camY = camEaseY.FrameEvent () + os.camBoingY.FrameEvent ();
		
	}
	
	/// <summary>
	/// Steps camPart by 0.01 per frame, so a full blend takes about 100 frames; the camera shake is
	/// added on top.
	/// </summary>
	void DoGameCam () {
		if (camToPart == 0) {
			if (camPart > 0) {
				camPart -= 0.01f;
			}
		}
		if (camToPart == 1) {
			if (camPart < 1f) {
				camPart += 0.01f;
			}
		}
		camPos = GetCamPos (false);
		os.camX = camPos.x + os.camBoingX.FrameEvent ();
		os.camY = camPos.y + os.camBoingY.FrameEvent ();
	}
	
	void MakePlayersMoveToLeftSide () {
		if (os.playerOnA == true) {
			CheckMovePlayerToLeftSide (os.player);
		}
		if (os.playerOnB == true) {
			CheckMovePlayerToLeftSide (os.playerB);
		}
		
	}
	
	void MakePlayersLookDir (int inDir = 1) {
		if (os.playerOnA == true) {
			os.player.SetPlayerDir (inDir, true);
			os.ResetPlayerLastKey (1);
		}
		if (os.playerOnB == true) {
			os.playerB.SetPlayerDir (inDir, true);
			os.ResetPlayerLastKey (2);
		}
	}
	
	/// <summary>
	/// Pushes players right of x 260 to the left without damage, harder the further right they are.
	/// At locX 400, ff1 is 0.5, giving speeds 3 and -2.5.
	/// </summary>
	void CheckMovePlayerToLeftSide (Player inP) {
		if (inP.locX > 260) {
			float ff1 = (inP.locX - 260) / (280);
			inP.SetHit (-1, 2 + 2 * ff1, -2 - 1 * ff1, 0, false, Hurt.Source.hostile);
		}
	}
	
	/// <summary>
	/// A boss on the floor (y &gt; 370) jumps up to y 336; a raised boss drops to the floor at y
	/// 400, shifted 20 px back. The target x is 177 on the left half and 430 on the right, facing
	/// inward.
	/// </summary>
	void StartJump () {
		int tY = 400;
		int tX = 0;
		
		if (y > 370) {
			tY = 336;		
			tX = 0;
		} else {
			tX = -20 * dir;
		}
	
		if (x < 255) {
			SetDir (1, true);
			easeX.Start (x, 177 + tX, 40, true, false, false);
		} else {
			SetDir (-1, true);
			easeX.Start (x, 430 + tX, 40, true, false, false);			
		}
		
		easeY.Start (y, tY, 40, true, false, false);
		jumpEase.Start (0, 40, 20, false, false, true);
		
		// The pre-attack line plays only if 5 seconds have passed since both the last pre-attack
		// line and the last boast.
		if (Time.time > lastPreAttackSnd + 5 && Time.time > lastBoostSnd + 5) {
			lastPreAttackSnd = Time.time;
			PlayVoice ("UnholyPreAttack" + preAttackSnd, (preAttackSnd != 3), true, null);
			voice.endTime = 105;
			preAttackSnd ++;
			if (preAttackSnd > 10) {
				preAttackSnd = 2;
			}
		}
		
		SetAnim ("jumpenter", false);
		playStatus = "jump";
		time = 0;
		
	}
	
	/// <summary>
	/// Frames 1..10 are the crouch. Frame 30 sets the draw layer from the destination height and
	/// starts the fall. The position is driven up to frame 50 (duckHeight used as a frame limit),
	/// and landing picks the next move.
	/// </summary>
	void DoJump () {
		if (time < 11) {
			return;
		}
		if (time == 11) {			
			SetAnim ("jump", false);
		}
		if (time == 30) {
			if (easeY.endVal < 370) {
				enemy.SetLayer ("Enemies2");
				minigun.SetLayer ("Enemies2");
			} else {
				enemy.SetLayer ("Enemies1");
				minigun.SetLayer ("Enemies1");
			}
		}
		
		if (time == 30) {
			jumpEase.Start (40, 0, 20, false, true, false);
			SetAnim ("fall", false);
		}
		
		if (time >= 10 && time <= duckHeight) {
			y = easeY.FrameEvent () - jumpEase.FrameEvent ();
			x = easeX.FrameEvent ();
			enemy.SetPos (x, y);
		} 
		if (time == 48) {
			snd.PlayLevelGameSound ("UnholyLanding", x - os.GetPlayerCenterX());
		}
		if (time >= duckHeight) {
			if (y > 380) {
				DoDashIce ();
				os.BounceCam (dir, 20);
			} else {
				os.AddLandEffect ((int) x, (int) y, dir);
				os.BounceCam (dir, 15);
			}
			CheckLandToShoot ();
		}
		
	}
	
	/// <summary>
	/// Returns true at most twice in a row; a third close result returns false and resets the
	/// count. Three close checks give true, true, false.
	/// </summary>
	bool CheckClose () {
		if (CheckCloseAttack (distX, distY, midY, 0) == true && closeCount < 2) {
			closeCount ++;
			return true;
		} else {
			closeCount = 0;
			return false;			
		}
		
	}
	
	/// <summary>
	/// Melee if close; otherwise fires straight out of the landing with the current shootVer, doing
	/// StartShoot's bookkeeping with a landing animation.
	/// </summary>
	void CheckLandToShoot () {

		if (CheckClose () == true) {
			StartCloseAttack ("shoot");
		} else {
			shootCount ++;
			SetAnim ("landingtoshoot1", false);
			time = 0;
			playStatus = "shoot";
			RunMiniGun (true);
		}
		
	}
	
	/// <summary>
	/// The Check* methods share one order: pending release first, then close melee (remembering the
	/// intended move), then the move itself.
	/// </summary>
	void CheckShoot () {
		if (releaseEnemies == true) {
			StartJumpToBack ();
		} else {			
			if (CheckClose () == true) {
				StartCloseAttack ("shoot");
			} else {
				StartShoot (shootVer);
			}
		}
	}
	
	void CheckJump () {
		if (releaseEnemies == true) {
			StartJumpToBack ();
		} else {			
			if (CheckClose () == true) {
				StartCloseAttack ("jump");
			} else {
				StartJump ();
			}
		}
	}
	
	void CheckDash () {
		if (releaseEnemies == true) {
			StartJumpToBack ();
		} else {		
			if (CheckClose () == true) {
				StartCloseAttack ("dash");
			} else {
				StartDash ();
			}
		}
	}
	
	void CheckLaugh () {
		if (releaseEnemies == true) {
			StartJumpToBack ();
		} else {			
			if (CheckClose () == true) {
				StartCloseAttack ("laugh");
			} else {
				StartLaugh ();
			}
		}
	}
	
	/// <summary>
	/// With no release or close player, plays the turn; DoTurn then resumes nextStatus through
	/// StartNextStatus.
	/// </summary>
	void CheckTurn () {
		
		if (releaseEnemies == true) {
			StartJumpToBack ();
		} else {		
			if (CheckClose () == true) {
				StartCloseAttack (nextStatus);
			} else {
					
				playStatus = "turn";
				SetAnim ("turn", false);
				time = 0;
			}
		}
		
	}
	
	/// <summary>
	/// Runs every play frame. A player overlapping the boss gets a silent kick from a point 10 px
	/// beyond them on the side away from the boss, pushing them clear.
	/// </summary>
	void CheckClosePlayerHit () {
		float tDir;
		if (CheckCloseAttack (30, 30, -26, 0) == true) {				
			tDir = 10;
			if (player.locX > x) {
				tDir = -10;
			}
			os.DoBeHurt (new Hurt.Melee ("silentkick", player.locX - tDir, player.locY - 20, 2, -2));
		}
		
	}
	
	/// <summary>
	/// The laugh line waits 2 seconds after a boast and cycles UnholyPrelaugh1..9.
	/// </summary>
	void StartLaugh () {
		SetAnim ("laugh", false);
		playStatus = "laugh";		
		time = 0;
		if (Time.time > lastBoostSnd + 2) {
			PlayVoice ("UnholyPrelaugh" + preLaughSnd, false);
			preLaughSnd ++;
			if (preLaughSnd > 9) {
				preLaughSnd = 1;
			}	
		}
	}
	
	void DoLaugh () {
		if (time == 96) {
			SetAnim ("idle", false);
		}
		if (time >= 120) {
			CheckDash ();
		}
	}

	/// <summary>
	/// Staff slam at frame 22 after a 10 px step; ice peaks appear only when the boss stands
	/// exactly on the floor at y 400. Frame 100 resumes the stored move.
	/// </summary>
	void DoAttack1 () {
		
		if (time == 20) {
			snd.PlayLevelGameSound ("StaffImpact");
		}
		
		if (time == 22) {
			SetPos (x + 10 * dir, y);
			if (CheckHit (x + 20 * dir, y - 60, 70, 60, 3, -5, 20)) {
				StartCheer ();
			}		
			if ((int) y == 400) {
				StartIcePeaks (x + 20 * dir);
			}
			
			os.BounceCam (6, 25);
		} 
		  
		if (time >= 100) {
			CheckBoostSpeech ();
			StartNextStatus ();
		}
		
	}

	/// <summary>
	/// Flips at frame 24 and resumes the stored move at 40.
	/// </summary>
	void DoTurn () {
		
		if (time == 24) {
			SetDir (-dir, true);
		}
		
		if (time >= 40) {
			StartNextStatus ();
		}
		
	}
	
	/// <summary>
	/// Flips at frame 37 and strikes on the new facing side; the stored move resumes at 120.
	/// </summary>
	void DoTurnAttack () {
		
		if (time == 35) {
			snd.PlayLevelGameSound ("StaffImpact");
		}
		
		if (time == 37) {
			SetDir (-dir, false);
			if (CheckHit (x + 20 * dir, y - 60, 70, 60, 5, -5, 20)) {
				StartCheer ();
			}		
			if ((int) y == 400) {
				StartIcePeaks (x + 20 * dir);
			}
			os.BounceCam (6, 25);
		} 
		
		if (time == 100) {
			CheckBoostSpeech ();
		}
		
		if (time >= 120) {
			StartNextStatus ();
		}
		
	}
	
	/// <summary>
	/// Hits the closest player unless they are dashing. During a dash before frame 70, a player
	/// more than 10 px behind the boss gets the knockback direction reversed. For example, facing
	/// left at x 300 with the player at 320, the push is reversed.
	/// </summary>
	bool CheckHit (float inX, float inY, float inDistX, float inDistY, float inSpeedX, float inSpeedY, int inHurt = 20) {
		if (CheckPlayerHit (inX, inY, inDistX, inDistY) == true) {
			if (player.IsDashing () == false) {
				snd.PlayPunch ();
				if (playStatus == "dash" && time < 70) {
					if ((dir == - 1 && x + 10 < player.locX) || (dir == 1 && x - 10 > player.locX)) {
						inSpeedX = -inSpeedX;
					}
				}
				player.SetHit (dir, inSpeedX, inSpeedY, inHurt, false, Hurt.Source.hostile);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A boss facing the near wall (left of 255 facing left, or right of 250 facing right) turns
	/// first; otherwise the stored move starts through its Check* method.
	/// </summary>
	void StartNextStatus () {
		
		if ((x < 255 && dir == -1) || (x > 250 && dir == 1)) {
			CheckTurn ();
		} else {
			if (nextStatus == "shoot") {
				CheckShoot ();
			} else if (nextStatus == "jump") {
				CheckJump ();
			} else if (nextStatus == "dash") {
				CheckDash ();
			} else if (nextStatus == "laugh") {
				CheckLaugh ();
			}	
		}
		
	}	
	
	/// <summary>
	/// Set by DoGetHurt at each health threshold and cleared in DoBackWait; every Check* method
	/// tests it first.
	/// </summary>
	bool releaseEnemies = false;
	int reactCount;
	int enemyReleaseNr;
	
	/// <summary>
	/// Mode 1 only. Release thresholds at 80%, 55% and 30% of startHealth are compared with health
	/// before this hit, one per release done so far. A lethal hit is cut to leave 1 health; after
	/// three releases it starts the rage leap and skips the base damage.
	/// </summary>
	protected override bool DoGetHurt  (string inVer, int inVal = 0, int tDir = 0) {
		float ffHealth;
		if (enemyMode == 1) {
			ffHealth = health - inVal;

			if (enemyReleaseNr == 0 && health < startHealth * 0.8f ||
				enemyReleaseNr == 1 && health < startHealth * 0.55f || 
				enemyReleaseNr == 2 && health < startHealth * 0.3f) {
					releaseEnemies = true;
			}
			
			if (ffHealth <= 0) {
				// For example, health 10 and a hit of 25 becomes a hit of 9, leaving the boss at
				// 1.
				inVal = health - 1;				
				if (enemyReleaseNr > 2) {
					StartJumpToRage ();
					return true;
				}
			}
		}

		return base.DoGetHurt (inVer, inVal, 0);

	}
  
	/// <summary>
	/// Every sixth hurt reaction makes the crowd boo.
	/// </summary>
	protected override void ReactFromHurt (string inVer, int inVal) {

		reactCount ++;
		if (reactCount >= 6) {
			reactCount = 0;
			StartBoo ();
		}
		
	}
	
	/// <summary>
	/// Cutscene timeline while the game is paused. The helper appears at 92 and injects at 211.
	/// Music fades out over 201..240, switches track at 241 and fades in over 301..360. The health
	/// bar refills over 500..620, the helper is destroyed at 800, and play resumes at 861.
	/// </summary>
	void DoTurnToRage () {
		
		unholySystem.ice.FrameEvent ();
		unholySystem.crowd.FrameEvent ();
	
		if (time == 40) {
			PlayVoice ("UnholyKnockedOut", false);
		}
		
		
		if (time == 268) {
			PlayLevelSound ("UnholyInject");
		} else if (time == 250) {
			MakePlayersLookDir ();
		} else if (time == 330) {
			PlayLevelSound ("UnholyGrow");
		}
		
		if (time == 861) {
			
			camToPart = 1;
			
			enemyHealthbar.SetBossBarTop (false);
			bountyName.SetBossPos (false);
			
			os.SetMoveOK (true, true);
			os.objectMoveCam = true;
			os.timerActive = true;
			main.mainMenu.canChangePlayers = true;
			camPos = GetCamPos (true);
			doCam = false;
			status = PLAY;
			shootCount = 3;
			playStatus = "waitshoot3";
			enemyMode = 2;
			dontDie = false;
			
			// Mode 2 starts at 70% of the old maximum. The remaining score grows by that health
			// rounded down to tens; for example, 315 becomes 220 health and adds 220.
			startHealth = (int) (startHealth * 0.7f);
			health = startHealth;
			
			score.remainingScore += (int) (startHealth / 10) * 10;
			
			reactCount = 0;
			
			SetCanBeHurt (true);
		} 
		
		// The eased camera starts toward the follow position at 800, and its end point is
		// refreshed each frame up to 860, so the hand-over at 861 is smooth.
		if (time == 800) {
			camPos = GetCamPos (true);
			camEaseX.Start ((int) os.camX, (int) camPos.x, 60, false, false, false);
			camEaseY.Start ((int) os.camY, (int) camPos.y, 60, false, false, false);
		} else if (time > 800 && time <= 860) {
			camPos = GetCamPos (true);
			camEaseX.UpdateEndValue (camPos.x);
			camEaseY.UpdateEndValue (camPos.y);
		} 
		
		
		if (time == 830) {
			Player p = os.GetRandomPlayer ();
			if (p.InPlay ()) {
				snd.PlayPlayerLevelClip (p, "Unholy2");
			}
			main.GetBlackbars ().FadeOut (null, 30);
		}
		
		// Every other frame from 500 to 620 sets the bar to (time - 500) / 120, from 0 to 1.
		if (time >= 500 && time <= 620 && (time - 500) % 2 == 0) {
			enemyHealthbar.SetPart ((time - 500) / 120f);
		}
		
		if (time > 200 && time < 241) {
			snd.SetMusicVolume (1 - (time - 200) / 40f);
		} else if (time > 300 && time < 361) {
			snd.SetMusicVolume ((time - 300) / 60f);
		}
		if (time == 241) {
			snd.StartGameMusicFromAddress ("Audio/Music/UnholyCrazy", 1f, true, false, 0f);
			snd.SetMusicVolume (0);
		}
		
		if (time == 32) {
		 	os.effects.AddEffect ("appear3shd", 10, 274, 400, 0, 0, 1, null, "Enemies2", -100);
		}
		
		if (time == 72) {
		 	os.effects.AddEffect ("appear3", 10, 274, 400, 0, 0, 1, null, "Enemies2", -100);
		}
		if (time == 92) {
			helper.SetActive (true);
			// Chosen so 129 steps would reach 32 px left of the boss; with the helper at 290 and
			// the boss at 466, it moves about 1.12 px per frame.
			helperSpeedX = ((x - 32) - helper.x) / 129; 
		}
		if (time > 92 & time < 212) {
			helper.SetPosX (helper.x + helperSpeedX);
		}
		if (time == 211) {
			helperStatus = "inject";
			helperTime = 0;
			helper.SetSprite (frames[89]);			
		}
		
		if (time == 350) {
			helper.SetDir (-1, false);
			helper.SetPosX (helper.x - 4);
		}
		
		if (time > 92 && time < 800) {
			AnimateHelper ();
		}
		
		if (time == 780) {
			snd.PlayLevelGameSound ("StaffSwing");
		}
		if (time == 800) {
			// The helper is replaced by a spawned standing enemy that dies at once, blown up or
			// gored depending on the gore setting.
			EnemyStand eStand = new EnemyStand (main, (int) helper.x, (int) helper.y, 8, 2, "uzi", 40);
			os.ActivateObject (eStand);
			eStand.StartEnemy ();
			if (gfx.gore < 2) {
				eStand.StartEnemyDying (-7, -6, "bomb", true);
			} else {
				eStand.StartEnemyGored (-1, 300);
			}
			helper.Kill ();
			helper = null;
			snd.PlayKick ();
			os.UnPauseGame ();
		}
	}
	
	Sprite[] debris1;
	Sprite[] debris2;
	Sprite[] debris3;
	
	/// <summary>
	/// Throws two rounds of the three large debris sets, 16 small pieces and an explosion from the
	/// wall line. With middleX 308 and inDir 1, the pieces start at about x 89..93 and y 326..398.
	/// </summary>
	void StartWallDebris (int inDir) {
		for (int i = 0; i < 2; i ++) {
			os.flyingObjects.StartLargeDebris (debris1, middleX - Random.Range (215f, 219f) * inDir, Random.Range (326, 398), inDir * Random.Range (3f, 6f), 
				Random.Range (-3f, -1f), inDir, 2, 8, 8, 0.2f).SetAnimation (Random.Range (2, 5), true, true, true); 
			os.flyingObjects.StartLargeDebris (debris2, middleX - Random.Range (215f, 219f) * inDir, Random.Range (326, 398), inDir * Random.Range (3f, 6f), 
				Random.Range (-3f, -1f), inDir, 2, 8, 8, 0.2f).SetAnimation (Random.Range (2, 5), true, true, true); 
			os.flyingObjects.StartLargeDebris (debris3, middleX - Random.Range (215f, 219f) * inDir, Random.Range (326, 398), inDir * Random.Range (3f, 6f), 
				Random.Range (-3f, -1f), inDir, 2, 8, 8, 0.2f).SetAnimation (Random.Range (2, 5), true, true, true); 
			
		}
		for (int i = 0; i < 8; i ++) {			
			os.flyingObjects.StartDebris (Random.Range (4, 7), middleX - Random.Range (215f, 219f) * inDir, Random.Range (326, 398), inDir * Random.Range (3f, 6f), 
				-2 - Random.value * 3, 0);
			os.flyingObjects.StartDebris (Random.Range (14, 16), middleX - Random.Range (215f, 219f) * inDir, Random.Range (326, 398), inDir * Random.Range (3f, 6f), 
				-2 - Random.value * 3, 0);
		}
		os.flyingObjects.StartDebrisExplosion (1, middleX - 215 * inDir, middleX - 215 * inDir, 326, 398, 2, inDir, false, 2.4f, 0.4f);
	}
	
	int helperTime = 0;
    int helperFrame = 0;
	
    /// <summary>
    /// Run cycle uses frames 83..88, stepping every 6 ticks: tick 6 shows 84, tick 30 shows 88, and
    /// tick 36 resets to 0 and shows 83. The inject animation runs for 130 ticks, then idle loops.
    /// </summary>
    void AnimateHelper () {
        helperTime ++;
        if (helperStatus == "run") {
            if (helperTime % 6 == 0) {
                if (helperTime == 36) {
                    helperTime = 0;
                }
                int frm = 83 + helperTime / 6;
                helper.SetSprite (frames[frm]);
            }
        } else if (helperStatus == "inject") {
            AnimateHelperFrames ("misconhelpinject");
            if (helperTime >= 130) {
                helperStatus = "idle";
            }
        } else if (helperStatus == "idle") {
            AnimateHelperFrames ("misconidle");
        }
    }

    /// <summary>
    /// Sets the sprite only when the table frame changes.
    /// </summary>
    void AnimateHelperFrames (string inAnim) {
        int frm = gfx.GetAnimFrame (anims[inAnim], helperTime);
        if (frm != helperFrame) {
            helperFrame = frm;
            helper.SetSprite (frames[helperFrame]);
        }
    }
	
	float lastCheer;
	
	/// <summary>
	/// The crowd sound and cheer play at most once per 2 seconds. Each call restarts the 120-frame
	/// flash window, with the first flash 8..19 frames later.
	/// </summary>
	public void StartCheer () {
		if (Time.time > lastCheer + 2) {
			snd.PlayLevelGameSound ("UnholyCrowdCheer");
			unholySystem.crowd.Cheer ();
			lastCheer = Time.time;
		}
		doCheer = true;
		cheerTime = 0;
		nextCheer = Random.Range (8, 20);
		
	}
	
	void StartBoo () {
		unholySystem.crowd.Cheer ();
		snd.PlayLevelGameSound ("UnholyCrowdBoo");
	}
	
	/// <summary>
	/// On the first dying frame, stops the crowd chant and hides the minigun, then defers to the
	/// base dying logic.
	/// </summary>
	protected override void DoDying () {
		
		time ++;
		
		if (time == 1) {
			
			unholySystem.crowd.StopChant ();
			
			if (minigun != null) {
				minigun.SetActive (false);
			}
		}
		
	
		
		base.DoDying ();
	}
	
	public override void StartFromCheckpoint () {
		
	}
	
	int minigunTime;
	int minigunSpeed;
	int minigunAdd;
	
	/// <summary>
	/// "idle" skips DoMiniGun entirely, "run" spins the barrel, and "shoot" ejects shells.
	/// </summary>
	string minigunStatus = "idle";
	int minigunframe;
	
	

	
	
	/// <summary>
	/// Places the gun over the hands for the frames that show it and moves it off screen for any
	/// other frame. It then either spins the barrel or ejects shells.
	/// </summary>
	void DoMiniGun () {
		
		if (minigunStatus == "idle") {
			return;
		}
		
		if (animFrameNr == 24) {
		    SetMiniGunPos (43, -30);
		} else if (animFrameNr == 25) {
		    SetMiniGunPos (44, -30);
		} else if (animFrameNr == 54) {
		    SetMiniGunPos (30, -80);
		} else if (animFrameNr == 53) {
		    SetMiniGunPos (40, -77);
		} else if (animFrameNr == 55) {
		    SetMiniGunPos (32, -26);
		} else if (animFrameNr == 56) {
		    SetMiniGunPos (30, -26);
		} else {
		    SetMiniGunPos (-1000, -1000);
		}
		
		minigunTime ++;
		
		if (minigunStatus == "run") {
		
		    minigunSpeed += minigunAdd;
		    if (minigunSpeed > 30) {
		        minigunSpeed = 30;
		    }
		    if (minigunSpeed < 1) {
		        minigunSpeed = 1;
		    }
		
		    // The frame gap shrinks as speed rises: speed 1 waits about 19.4 ticks per flip, speed
		    // 30 waits 2.
		    if (minigunTime >= 20 - minigunSpeed / 30f * 18) {
		        minigunTime = 0;
		        minigunframe ++;
		        if (minigunframe >= 2) {
		            minigunframe = 0;
		            minigun.SetSprite (null);
		        } else {
		            minigun.SetSprite (frames[101]);
		        }
		    }
		
		    return;
		}
		
		// Each 5-tick cycle shows frame 102 with a shell at tick 2 and frame 103 with another
		// shell at tick 5.
		if (minigunStatus == "shoot") {
		    if (minigunTime == 2) {
				minigun.SetSprite (frames[102]);
		        os.flyingObjects.StartShell (2, minigun.x - 6 * dir, minigun.y + 5, (1 + Random.value * 3) * dir, -0.8f - Random.value * 4);
		    }
		    if (minigunTime > 4) {
		        os.flyingObjects.StartShell (2, minigun.x - 6 * dir, minigun.y + 5, (1 + Random.value * 3) * dir, -0.8f - Random.value * 4);
		        minigunTime = 0;
				minigun.SetSprite (frames[103]);
		         
		    }
		}
	
	
	}			
	
	/// <summary>
	/// Mirrors the offset by facing, relative to the boss sprite's position.
	/// </summary>
	void SetMiniGunPos (float inX, float inY) {
		minigun.SetPos (enemy.x + inX * dir, enemy.y + inY);
	}
	
	/// <summary>
	/// With inActivate the gun shows and spins up from speed 0; without it the gun spins down.
	/// DoMiniGun runs at once so the position is right on this frame.
	/// </summary>
	void RunMiniGun (bool inActivate = false) {
		minigunStatus = "run";
		DoMiniGun ();
		minigun.SetDir (dir);
		if (inActivate == true) {
			minigunAdd = 1;
			minigunSpeed = 0;
			minigun.SetActive (true);
		} else {
			minigunAdd = -1;
		}
		minigunTime = 0;
	}
	
	void ShootMiniGun () {
		minigun.SetDir (dir);
		minigunStatus = "shoot";
	}
	
	void StopMiniGun () {
		minigun.SetActive (false);
		minigunStatus = "idle";
	}
	
	/// <summary>
	/// When camToPart is 1, lastX trails the boss at a limited speed. The target is weighted by
	/// 0.94 * camPart and smoothed; inInstant snaps everything to the boss's current x with no
	/// smoothing.
	/// </summary>
	protected override Vector2 GetCamPos (bool inInstant = false) {
		
		if (camToPart == 1) {
			lastX = os.LimitSmoothTo (3 * myRes, lastX, x, 20);
		}
		camPos = os.GetCamValues (0, lastX, 500, false, 0.94f * camPart, 0);

		smoothCamX = os.SmoothTo (smoothCamX, camPos.x, 8, 0.2f);
		smoothCamY = os.SmoothTo (smoothCamY, camPos.y, 8, 0.2f);
		smoothCamPos.x = smoothCamX;
		smoothCamPos.y = smoothCamY;
		
		if (inInstant == true) {
			lastX = x; 
			camPos = os.GetCamValues (0, lastX, 500, false, 0.94f * camPart, 0);
			smoothCamX = camPos.x;
			smoothCamY = camPos.y;
			smoothCamPos = camPos;
		}
		return smoothCamPos;
	}
	
	/// <summary>
	/// Speaks at most once every 3 seconds and only if no line is playing; hurtNr still advances
	/// while silent. Mode 1 uses the base hurt clips and mode 2 uses HurtBig1..3.
	/// </summary>
	protected override void CommentHurt (string inVer, int inVal) {
		
		float time1 = Time.time * 1000;
		if (time1 > voiceTime + 3000) {
			voiceTime = time1;
			hurtNr ++;
			if (voice.IsPlaying () == false) {
				if (enemyMode == 1) {
					PlayVoice ("Hurt" + (hurtNr % hurtCount + 1) + enemyVersion, false);
				} else {
					PlayVoice ("HurtBig" + (hurtNr % 3 + 1), false);
				}
				
			}
		}

	}
	
	float lastX;
	
	float smoothCamX;
	float smoothCamY;
	
	Sprite[] cameraFlashSprites;
	
	bool doCheer;
	int cheerTime;
	int nextCheer;
	
	int[] UnholyCommentArray;
	
	int dashInRow;
	
	/// <summary>
	/// While active, fires two camera flashes at random crowd spots each time the countdown drops
	/// below 1, then waits 1..5 frames; it stops after 120 frames.
	/// </summary>
	void DoCheer () {
		
		cheerTime ++;
		nextCheer --;
		
		if (nextCheer < 1) {
			os.effects.AddEffect (cameraFlashSprites, 2, Random.Range (80, 480), Random.Range (220, 300), 0, 0, 1, null, "Level", 1000);
			os.effects.AddEffect (cameraFlashSprites, 2, Random.Range (80, 480), Random.Range (220, 300), 0, 0, 1, null, "Level", 1000);
			nextCheer = Random.Range (1, 6);
		}
		if (cheerTime > 120) {
			doCheer = false;
		}
		
	}
	
	int bigAttackNr;
	
	/// <summary>
	/// After the base animation step, sets the hit box height from the shown frame: crouch frames
	/// get duckHeight, the jump frames 22 and 23 get their own heights, and listed frames use
	/// regularHeight even in mode 2. Other frames follow the mode. The bullet collider copies the
	/// result.
	/// </summary>
	public override void UpdateAnim () {
		
		base.UpdateAnim ();
		
		switch (animFrameNr) {
			default :
				if (enemyMode == 2) {
					hitTop = rageHeight;
				} else {
					hitTop = regularHeight;
				}
				break;	
			case 20:
			case 21:
			case 24:
			case 25:
			case 26:
			case 27:
			case 30:
			case 31:
			case 35:
			case 36:
			case 37:
			case 38:
			case 39:
				hitTop = duckHeight;
				break;
			case 22:
				hitTop = 89;
				break;
			case 23:
				hitTop = 74;
				break;
			case 55:
			case 56:
			case 67:
			case 68:
				hitTop = regularHeight;
				break;
			case 70:
			case 71:
			case 72:
				hitTop = regularHeight;
				break;
			case 104:
			case 105:
				hitTop = 57;
				break;
			case 108:
				hitTop = regularHeight;
				break;
		}
		 
		bulletCollider.hitTop = hitTop;
		
	}	
	
}
