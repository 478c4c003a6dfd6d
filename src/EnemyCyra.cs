/*
 * Runs a multi-stage boss fight as a per-frame state machine. FrameEvent advances the shared time
 * counter, updates the side objects (background vehicle, vrCyra sprite, copies, snakes) and then
 * dispatches on status; DoPlay then dispatches on playStatus, and most Do methods end by calling a
 * Start method that sets the next playStatus. In the first stage the boss runs fixed paths on
 * three floor rows (y 208, 272 and 336), jumping, shooting, taking cover, teleporting and
 * snake-dashing, until DoGetHurt hands over to the snake stage once health would reach half. The
 * snake objects run from FrameEvent while snakeOn selects them, and StartSnake2, StartDying and
 * DoGetHurtSnake are public entry points for that stage. A sequence driven by DoNextStage turns
 * the boss into a bike that drives, turns, changes rows and fires, with its own camera easing, and
 * Kill releases the owned sprites, loops and helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCyra : Enemy2
{
	/// <summary>
	/// Last playStatus written to the trace log; DoPlay compares against it so each status change
	/// is logged once.
	/// </summary>
	string testStatus;
	/// <summary>
	/// Vertical offset added on top of locY during jumps, close attacks and snake leaps; each rise
	/// is followed by a second Start for the fall.
	/// </summary>
	Easing jumpEase;
	bool hiding;
	int pathNr;
	/// <summary>
	/// Baseline y of the current jump or leap, advanced by speedY each frame while jumpEase
	/// supplies the arc.
	/// </summary>
	float locY;
	/// <summary>
	/// Counter for JumpUpOrDown: values 1 to 3 pick the first target, 4 to 6 the second, then it
	/// resets.
	/// </summary>
	int jumpUpDown;
	/// <summary>
	/// Time.time when the last volley ended; DoRun waits 3 seconds after it before shooting again.
	/// </summary>
	float lastShoot;
	float lastTeleport;
	float lastCover;
	/// <summary>
	/// Set when a turn was started only to face the player, so DoTurn follows it with StartShoot
	/// instead of StartRun.
	/// </summary>
	bool turnShoot;
	/// <summary>
	/// Set by CheckStartCover; while true, DoShoot returns to cover on its frame 91 instead of
	/// running.
	/// </summary>
	bool cover;
	int playerInCoverTime;
	int snakeJumpHeight;
	/// <summary>
	/// Damage taken since the last teleport; more than 80 makes DoRun teleport.
	/// </summary>
	int hurtSinceTeleport;
	/// <summary>
	/// Toggles between 0 and 1 so every second pistol shot gets a vertical spread.
	/// </summary>
	int bulletVer;
	bool jumpKick;
	int jumpHeight;
	int jumpSpeed;
	/// <summary>
	/// Shared counter for both CyraComment (wraps after 8) and CommentBike (wraps after 6) voice
	/// lines.
	/// </summary>
	int commentNr;
	float commentTime;
	bool playerCommentPlayed;
	int kickNr;
	/// <summary>
	/// Frames left before a taunt after a close-attack hit; DoPlay counts it down.
	/// </summary>
	int talkKick;
	SpriteObject vehicle;
	SpriteObject cyraSprite;
	SpriteObject vrCyra;
	/// <summary>
	/// Frames left on the current vridle frame of the vrCyra sprite.
	/// </summary>
	int vrTime;
	int vrFrame;
	/// <summary>
	/// Number of frame/duration pairs in the vridle animation.
	/// </summary>
	int vrMax;
	Boing vBoingX;
	Boing vBoingY;
	int vTime;
	/// <summary>
	/// 0 during the running stage, 1 during the first snake, 2 once StartSnake2 or DoRecharge sets
	/// it; damage, cover and score popups branch on it.
	/// </summary>
	int stageNr;
	/// <summary>
	/// Bike base position before the Boing wobble is added by UpdateVehiclePos.
	/// </summary>
	float vx;
	float vy;
	/// <summary>
	/// Sub-phase of DoDriveX: start, acc, run, slide, endslide, idleslide.
	/// </summary>
	string vStatus;
	int waitShoot;
	/// <summary>
	/// Distance from the target at which the bike stops accelerating and starts sliding.
	/// </summary>
	float vStartSlide;
	/// <summary>
	/// Moves since the last bike volley; more than one forces a shot even when the player is on
	/// another row.
	/// </summary>
	int movesBeforeShot;
	int shotsBeforeMove;
	int shotsBeforeBlast;
	int maxSpeedX;
	int movesBeforeMiddle;
	int movesBeforeDiag;
	bool cyraSpriteOn;
	Easing cyraSpriteEaseX;
	Easing cyraSpriteEaseY;
	Sprite[] diagFlame;
	Sprite[] diagHit;
	Easing camEaseX;
	Easing camEaseY;
	bool doCam;
	string camStatus;
	SpriteObject glass;
	AudioSource bikeLoop;
	float sinceSnakeTime;
	/// <summary>
	/// Pool of five copies created once in the constructor and reused; cyraCopiesActive is
	/// recounted from it each frame.
	/// </summary>
	List<EnemyCyraCopy> cyraCopies;
	int cyraCopiesLength;
	int cyraCopiesActive;
	bool runCopies;
	int copyTime;
	/// <summary>
	/// When set, the next teleport arrival spawns copies instead of reappearing.
	/// </summary>
	bool toCopy;
	EnemyCyraSnake snake;
	/// <summary>
	/// 0 runs no snake, 1 runs snake, 2 runs snake2 in FrameEvent.
	/// </summary>
	int snakeOn;
	EnemyCyraSnake2 snake2;
	SpriteObject coverDoor;
	SpriteObject coverDoor2;
	bool coverDoorOn;
	bool enemiesSent;
	/// <summary>
	/// Area in which DoWaitEnemies waits for all hostiles to be gone.
	/// </summary>
	Rect enemiesRect;
	/// <summary>
	/// Background vehicle position; DoNextStage shifts vehicleX left while the bike starts.
	/// </summary>
	float vehicleX = 3738;
	float vehicleY = 200;
	bool goVehicle = true;
	/// <summary>
	/// Bike rows, each 7 px above the floor rows 208, 272 and 336 that the row choices compare the
	/// player against.
	/// </summary>
	int[] vPosY = new int[] { 201, 265, 329 };
	float[] vPlayerPos = new float[4];
	/// <summary>
	/// Horizontal centre used to place the camera in DoNextStage and to steer the bike's shooting,
	/// diagonal runs and drives.
	/// </summary>
	public int middleX = 2982;
	/// <summary>
	/// Frames until the first throttle sound; DoBikeThrottle then rerolls it.
	/// </summary>
	int bikeThrottleTime = 50;
	/// <summary>
	/// Flat x,y pairs; copy i spawns at pair copyOrder[0][i].
	/// </summary>
	int[] copyPos = new int[] { 3595, 272, 3890, 336, 3520, 208, 3595, 336, 3890, 272 };
	/// <summary>
	/// Holds one order row; StartCyraCopies reads only its first cyraCopiesLength entries.
	/// </summary>
	int[][] copyOrder = new int[1][];
	/// <summary>
	/// Starts at -1 so the first round-robin step in DoCopyEvent checks copy 0.
	/// </summary>
	int copyShootNr = -1;


	/// <summary>
	/// Registers position, hurt handling, intro movement, rooms, sounds and animations, then builds
	/// every helper object up front so later stages only switch them on.
	/// </summary>
	public EnemyCyra(Main inMain)
	{
		SetEnemyVars(inMain, 3100, 272, "EnemyCyra");
		// Passes 160 to the base hurt control.
		SetHurtControl(160);
		SetIntroCenterDiff(-110, 0);
		SetIntroMoveIn(-60, -60, 0, 0);
		landOnDeath = false;
		SetTellEnemiesMyHealth(false);
		// Keeps the x set by SetEnemyVars and moves the body to y 253, the height used by the
		// vrCyra sprite.
		SetPos(x, 253);

		SetEmoticonVars(-2, -25, 200);

		SetPlayerStartPos(2780, 336);

		// Hidden and entrance areas for the base enemy logic; the entrance area spans the arena
		// from x 2656.
		SetHiddenRect(new Rect(2682, 0, 64, 338));
		SetEntranceRect(new Rect(2656, 0, 1000, 340));

		blinkKill = false;
		// Emoticon offsets per entry are all (-2, -25) except entries 41 to 43, the same indices
		// as the first frames of the intro animation, which use x -12.
		emoPos[0] = new Vector2(-2, -25);
		emoPos[1] = new Vector2(-2, -25);
		emoPos[2] = new Vector2(-2, -25);
		emoPos[3] = new Vector2(-2, -25);
		emoPos[4] = new Vector2(-2, -25);
		emoPos[5] = new Vector2(-2, -25);
		emoPos[6] = new Vector2(-2, -25);
		emoPos[7] = new Vector2(-2, -25);
		emoPos[8] = new Vector2(-2, -25);
		emoPos[9] = new Vector2(-2, -25);
		emoPos[10] = new Vector2(-2, -25);
		emoPos[11] = new Vector2(-2, -25);
		emoPos[12] = new Vector2(-2, -25);
		emoPos[13] = new Vector2(-2, -25);
		emoPos[14] = new Vector2(-2, -25);
		emoPos[15] = new Vector2(-2, -25);
		emoPos[16] = new Vector2(-2, -25);
		emoPos[17] = new Vector2(-2, -25);
		emoPos[18] = new Vector2(-2, -25);
		emoPos[19] = new Vector2(-2, -25);
		emoPos[20] = new Vector2(-2, -25);
		emoPos[21] = new Vector2(-2, -25);
		emoPos[22] = new Vector2(-2, -25);
		emoPos[23] = new Vector2(-2, -25);
		emoPos[24] = new Vector2(-2, -25);
		emoPos[25] = new Vector2(-2, -25);
		emoPos[26] = new Vector2(-2, -25);
		emoPos[27] = new Vector2(-2, -25);
		emoPos[28] = new Vector2(-2, -25);
		emoPos[29] = new Vector2(-2, -25);
		emoPos[30] = new Vector2(-2, -25);
		emoPos[31] = new Vector2(-2, -25);
		emoPos[32] = new Vector2(-2, -25);
		emoPos[33] = new Vector2(-2, -25);
		emoPos[34] = new Vector2(-2, -25);
		emoPos[35] = new Vector2(-2, -25);
		emoPos[36] = new Vector2(-2, -25);
		emoPos[37] = new Vector2(-2, -25);
		emoPos[38] = new Vector2(-2, -25);
		emoPos[39] = new Vector2(-2, -25);
		emoPos[40] = new Vector2(-2, -25);

		emoPos[41] = new Vector2(-12, -25);
		emoPos[42] = new Vector2(-12, -25);
		emoPos[43] = new Vector2(-12, -25);

		emoPos[44] = new Vector2(-2, -25);
		emoPos[45] = new Vector2(-2, -25);
		emoPos[46] = new Vector2(-2, -25);
		emoPos[47] = new Vector2(-2, -25);
		emoPos[48] = new Vector2(-2, -25);
		emoPos[49] = new Vector2(-2, -25);
		emoPos[50] = new Vector2(-2, -25);
		emoPos[51] = new Vector2(-2, -25);
		emoPos[52] = new Vector2(-2, -25);
		emoPos[53] = new Vector2(-2, -25);
		emoPos[54] = new Vector2(-2, -25);
		emoPos[55] = new Vector2(-2, -25);
		emoPos[56] = new Vector2(-2, -25);
		emoPos[57] = new Vector2(-2, -25);
		emoPos[58] = new Vector2(-2, -25);
		emoPos[59] = new Vector2(-2, -25);
		emoPos[60] = new Vector2(-2, -25);
		emoPos[61] = new Vector2(-2, -25);
		emoPos[62] = new Vector2(-2, -25);
		emoPos[63] = new Vector2(-2, -25);
		emoPos[64] = new Vector2(-2, -25);
		emoPos[65] = new Vector2(-2, -25);
		emoPos[66] = new Vector2(-2, -25);
		emoPos[67] = new Vector2(-2, -25);
		emoPos[68] = new Vector2(-2, -25);
		emoPos[69] = new Vector2(-2, -25);
		emoPos[70] = new Vector2(-2, -25);
		emoPos[71] = new Vector2(-2, -25);
		emoPos[72] = new Vector2(-2, -25);
		emoPos[73] = new Vector2(-2, -25);
		emoPos[74] = new Vector2(-2, -25);
		emoPos[75] = new Vector2(-2, -25);
		emoPos[76] = new Vector2(-2, -25);
		emoPos[77] = new Vector2(-2, -25);
		emoPos[78] = new Vector2(-2, -25);
		emoPos[79] = new Vector2(-2, -25);
		emoPos[80] = new Vector2(-2, -25);
		emoPos[81] = new Vector2(-2, -25);
		emoPos[82] = new Vector2(-2, -25);
		emoPos[83] = new Vector2(-2, -25);
		emoPos[84] = new Vector2(-2, -25);
		emoPos[85] = new Vector2(-2, -25);
		emoPos[86] = new Vector2(-2, -25);
		emoPos[87] = new Vector2(-2, -25);
		emoPos[88] = new Vector2(-2, -25);
		emoPos[89] = new Vector2(-2, -25);
		emoPos[90] = new Vector2(-2, -25);
		emoPos[91] = new Vector2(-2, -25);
		emoPos[92] = new Vector2(-2, -25);
		emoPos[93] = new Vector2(-2, -25);
		emoPos[94] = new Vector2(-2, -25);
		emoPos[95] = new Vector2(-2, -25);
		emoPos[96] = new Vector2(-2, -25);
		emoPos[97] = new Vector2(-2, -25);
		emoPos[98] = new Vector2(-2, -25);
		emoPos[99] = new Vector2(-2, -25);
		emoPos[100] = new Vector2(-2, -25);
		emoPos[101] = new Vector2(-2, -25);
		emoPos[102] = new Vector2(-2, -25);
		emoPos[103] = new Vector2(-2, -25);
		emoPos[104] = new Vector2(-2, -25);
		emoPos[105] = new Vector2(-2, -25);
		emoPos[106] = new Vector2(-2, -25);
		emoPos[107] = new Vector2(-2, -25);
		emoPos[108] = new Vector2(-2, -25);
		emoPos[109] = new Vector2(-2, -25);
		emoPos[110] = new Vector2(-2, -25);
		emoPos[111] = new Vector2(-2, -25);
		emoPos[112] = new Vector2(-2, -25);
		emoPos[113] = new Vector2(-2, -25);
		emoPos[114] = new Vector2(-2, -25);
		emoPos[115] = new Vector2(-2, -25);
		emoPos[116] = new Vector2(-2, -25);
		emoPos[117] = new Vector2(-2, -25);
		emoPos[118] = new Vector2(-2, -25);
		emoPos[119] = new Vector2(-2, -25);
		emoPos[120] = new Vector2(-2, -25);
		emoPos[121] = new Vector2(-2, -25);
		emoPos[122] = new Vector2(-2, -25);
		emoPos[123] = new Vector2(-2, -25);
		emoPos[124] = new Vector2(-2, -25);
		emoPos[125] = new Vector2(-2, -25);
		emoPos[126] = new Vector2(-2, -25);
		emoPos[127] = new Vector2(-2, -25);
		emoPos[128] = new Vector2(-2, -25);
		emoPos[129] = new Vector2(-2, -25);
		emoPos[130] = new Vector2(-2, -25);
		emoPos[131] = new Vector2(-2, -25);
		emoPos[132] = new Vector2(-2, -25);
		emoPos[133] = new Vector2(-2, -25);
		emoPos[134] = new Vector2(-2, -25);
		emoPos[135] = new Vector2(-2, -25);
		emoPos[136] = new Vector2(-2, -25);
		emoPos[137] = new Vector2(-2, -25);
		emoPos[138] = new Vector2(-2, -25);
		emoPos[139] = new Vector2(-2, -25);
		emoPos[140] = new Vector2(-2, -25);
		emoPos[141] = new Vector2(-2, -25);
		emoPos[142] = new Vector2(-2, -25);
		emoPos[143] = new Vector2(-2, -25);
		emoPos[144] = new Vector2(-2, -25);
		emoPos[145] = new Vector2(-2, -25);
		emoPos[146] = new Vector2(-2, -25);
		emoPos[147] = new Vector2(-2, -25);
		emoPos[148] = new Vector2(-2, -25);
		emoPos[149] = new Vector2(-2, -25);
		emoPos[150] = new Vector2(-2, -25);
		emoPos[151] = new Vector2(-2, -25);
		emoPos[152] = new Vector2(-2, -25);
		emoPos[153] = new Vector2(-2, -25);
		emoPos[154] = new Vector2(-2, -25);
		emoPos[155] = new Vector2(-2, -25);
		emoPos[156] = new Vector2(-2, -25);
		emoPos[157] = new Vector2(-2, -25);
		emoPos[158] = new Vector2(-2, -25);
		emoPos[159] = new Vector2(-2, -25);
		emoPos[160] = new Vector2(-2, -25);
		emoPos[161] = new Vector2(-2, -25);
		emoPos[162] = new Vector2(-2, -25);
		emoPos[163] = new Vector2(-2, -25);
		emoPos[164] = new Vector2(-2, -25);
		emoPos[165] = new Vector2(-2, -25);
		emoPos[166] = new Vector2(-2, -25);
		emoPos[167] = new Vector2(-2, -25);
		emoPos[168] = new Vector2(-2, -25);
		emoPos[169] = new Vector2(-2, -25);
		emoPos[170] = new Vector2(-2, -25);
		emoPos[171] = new Vector2(-2, -25);
		emoPos[172] = new Vector2(-2, -25);
		emoPos[173] = new Vector2(-2, -25);
		emoPos[174] = new Vector2(-2, -25);
		emoPos[175] = new Vector2(-2, -25);
		emoPos[176] = new Vector2(-2, -25);
		emoPos[177] = new Vector2(-2, -25);
		emoPos[178] = new Vector2(-2, -25);
		emoPos[179] = new Vector2(-2, -25);
		emoPos[180] = new Vector2(-2, -25);
		emoPos[181] = new Vector2(-2, -25);
		emoPos[182] = new Vector2(-2, -25);
		emoPos[183] = new Vector2(-2, -25);
		emoPos[184] = new Vector2(-2, -25);
		emoPos[185] = new Vector2(-2, -25);
		emoPos[186] = new Vector2(-2, -25);
		emoPos[187] = new Vector2(-2, -25);
		emoPos[188] = new Vector2(-2, -25);
		emoPos[189] = new Vector2(-2, -25);
		emoPos[190] = new Vector2(-2, -25);
		emoPos[191] = new Vector2(-2, -25);
		emoPos[192] = new Vector2(-2, -25);
		emoPos[193] = new Vector2(-2, -25);
		emoPos[194] = new Vector2(-2, -25);
		emoPos[195] = new Vector2(-2, -25);
		emoPos[196] = new Vector2(-2, -25);
		emoPos[197] = new Vector2(-2, -25);
		emoPos[198] = new Vector2(-2, -25);
		emoPos[199] = new Vector2(-2, -25);
		emoPos[200] = new Vector2(-2, -25);
		emoPos[201] = new Vector2(-2, -25);
		emoPos[202] = new Vector2(-2, -25);
		emoPos[203] = new Vector2(-2, -25);
		emoPos[204] = new Vector2(-2, -25);
		emoPos[205] = new Vector2(-2, -25);
		emoPos[206] = new Vector2(-2, -25);
		emoPos[207] = new Vector2(-2, -25);
		emoPos[208] = new Vector2(-2, -25);
		emoPos[209] = new Vector2(-2, -25);
		emoPos[210] = new Vector2(-2, -25);
		emoPos[211] = new Vector2(-2, -25);
		emoPos[212] = new Vector2(-2, -25);
		emoPos[213] = new Vector2(-2, -25);
		emoPos[214] = new Vector2(-2, -25);
		emoPos[215] = new Vector2(-2, -25);
		emoPos[216] = new Vector2(-2, -25);
		emoPos[217] = new Vector2(-2, -25);
		emoPos[218] = new Vector2(-2, -25);
		emoPos[219] = new Vector2(-2, -25);
		emoPos[220] = new Vector2(-2, -25);
		emoPos[221] = new Vector2(-2, -25);
		emoPos[222] = new Vector2(-2, -25);
		emoPos[223] = new Vector2(-2, -25);
		emoPos[224] = new Vector2(-2, -25);
		emoPos[225] = new Vector2(-2, -25);
		emoPos[226] = new Vector2(-2, -25);
		emoPos[227] = new Vector2(-2, -25);
		emoPos[228] = new Vector2(-2, -25);
		emoPos[229] = new Vector2(-2, -25);

		// Voice lines are registered in numbered sets whose counts match the counters that play
		// them: 8 comments, 4 kicks and attacks, 4 and 6 snake comments.
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClipsFromId("blaster");
		for (int i = 1; i <= 8; i++) snd.AddLevelClip("CyraComment" + i, voiceAddress + "Comment" + i);
		for (int i = 1; i <= 4; i++) 
		{
			snd.AddLevelClip("CommentSnakeA" + i, voiceAddress + "CommentSnakeA" + i);
			snd.AddLevelClip("CyraKick" + i, voiceAddress + "Kick" + i);
			snd.AddLevelClip("CyraAttack" + i, voiceAddress + "Attack" + i);
		}
		for (int i = 1; i <= 6; i++) 
		{
			snd.AddLevelClip("CommentSnakeB" + i, voiceAddress + "CommentSnakeB" + i);
		}

		snd.AddLevelClip("Appear" + enemyVersion, voiceAddress + "Appear");
		snd.AddLevelClip("Disappear" + enemyVersion, voiceAddress + "Disappear");
		snd.AddLevelClip("SnakeLoop", voiceAddress + "SnakeLoop");
		snd.AddLevelClip("TeleportIntro", voiceAddress + "TeleportIntro");
		snd.AddLevelClip("BikeIntro", voiceAddress + "BikeIntro");
		snd.AddLevelClip("BikeLoop", voiceAddress + "BikeLoop");
		snd.AddLevelClip("BigSnakeAppear1", voiceAddress + "BigSnakeAppear1");
		snd.AddLevelClip("BigSnakeAppear2", voiceAddress + "BigSnakeAppear2");
		snd.AddLevelClip("BigSnakeEnter", voiceAddress + "BigSnakeEnter");
		snd.AddLevelClip("BigSnakeCrawl", voiceAddress + "BigSnakeCrawl");
		snd.AddLevelClip("SnakeAppearDoor", voiceAddress + "SnakeAppearDoor");
		snd.AddLevelClip("BigSnakeAttack", voiceAddress + "BigSnakeAttack");
		snd.AddLevelClip("BlueSphere", voiceAddress + "BlueSphere");
		snd.AddLevelClip("BlueShot", voiceAddress + "BlueShot");
		snd.AddLevelClip("BlueSweep", voiceAddress + "BlueSweep");
		snd.AddLevelClip("BlueHit", voiceAddress + "BlueHit");
		snd.AddLevelClip("MaelstromStart", voiceAddress + "MaelstromStart");
		snd.AddLevelClip("MaelstromLoop", voiceAddress + "MaelstromLoop");
		snd.AddLevelClip("MaelstromEnd", voiceAddress + "MaelstromEnd");
		snd.AddLevelClip("MaelstromHit", voiceAddress + "MaelstromHit");
		snd.AddLevelClip("RedSphere", voiceAddress + "RedSphere");
		snd.AddLevelClip("RedShot", voiceAddress + "RedShot");
		snd.AddLevelClip("RedSweep", voiceAddress + "RedSweep");
		snd.AddLevelClip("RedHit", voiceAddress + "RedHit");
		snd.AddLevelClip("BigSnakeLoop", voiceAddress + "BigSnakeLoop");
		snd.AddLevelClip("BigSnakeDying", voiceAddress + "BigSnakeDying");
		snd.AddLevelClip("CyraDying", voiceAddress + "CyraDying");
		snd.AddLevelClip("CommentBike1", voiceAddress + "CommentBike1");
		snd.AddLevelClip("CommentBike2", voiceAddress + "CommentBike2");
		snd.AddLevelClip("CyraIntroA", voiceAddress + "IntroA");
		snd.AddLevelClip("CyraIntroB", voiceAddress + "IntroB");
		for (int i = 1; i <= 3; i++) snd.AddLevelClip("BikeThrottle" + i, voiceAddress + "BikeThrottle" + i);
		for (int i = 1; i <= 2; i++) snd.AddLevelClip("BikeAccelerate" + i, voiceAddress + "BikeAccelerate" + i);
		snd.AddLevelClip("BikeSweep", voiceAddress + "BikeSweep");
		snd.AddLevelClip("BikeLaserLoop", voiceAddress + "BikeLaserLoop");
		snd.AddLevelClip("BikeLaserEnd", voiceAddress + "BikeLaserEnd");

		// Each animation is a flat list of frame index and duration pairs; 930 and 931 are codes
		// handled by ControlFromAnim.
		anims.Add("intro", new int[] { 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 41, 10, 42, 10, 43, 10, -1, 18, 45, 7, 44, 90, 45, 8, -1, 12, 47, 7, 930, 1000 });
		anims.Add("introidle", new int[] { 22, 10, 23, 10, 46, 10, 48, 10, 55, 10 });
		anims.Add("vridle", new int[] { 175, 10, 176, 10, 175, 10, 176, 10, 177, 10, 178, 5, 177, 5, 178, 2, 177, 2, 178, 2, 177, 2, 175, 6, 179, 30, 175, 10, 176, 10, 175, 10, 176, 6, 177, 6, 178, 20, 176, 8 });
		anims.Add("idle", new int[] { 7, 10, 8, 10, 9, 10, 10, 10 });
		anims.Add("run", new int[] { 0, 5, 1, 5, 2, 5, 4, 5, 5, 5, 3, 5 });
		anims.Add("jump", new int[] { 11, 1000 });
		anims.Add("jumpdown", new int[] { 40, 1000 });
		anims.Add("closeattack", new int[] { 36, 10, 37, 10, 38, 6, 39, 1000 });
		anims.Add("aim", new int[] { 12, 4, 13, 4, 14, 3, 15, 3, 16, 3, 17, 1000 });
		anims.Add("shoot", new int[] { 18, 4, 19, 6, 20, 4, 21, 6 });
		anims.Add("returnaim", new int[] { 16, 3, 15, 3, 14, 3, 13, 3, 12, 6, 900, 1000 });
		anims.Add("cover", new int[] { 12, 6, 6, 1000 });
		anims.Add("tosnake", new int[] { 47, 6, 48, 6, 49, 6, 50, 6, 51, 6, 52, 6, 53, 1000 });
		anims.Add("snake", new int[] { 56, 5, 57, 5, 58, 5, 59, 5 });
		anims.Add("snakeaim", new int[] { 53, 1000 });
		anims.Add("snakefly", new int[] { 60, 1000 });
		anims.Add("snakeend", new int[] { 61, 5, 63, 5, 62, 4, 64, 4, 65, 4, -1, 1000 });
		anims.Add("telout", new int[] { 36, 5, 24, 5, 25, 5, 26, 5, 27, 5, 28, 5, 29, 5, 30, 5, -1, 1000 });
		anims.Add("telin", new int[] { 30, 5, 29, 5, 28, 5, 27, 5, 26, 5, 25, 5, 24, 5, 40, 4, 12, 5, 900, 1000 });
		anims.Add("hurt", new int[] { 31, 1000 });
		anims.Add("turn", new int[] { 12, 1000 });
		anims.Add("cyradying", new int[] { 31, 50, 32, 8, 33, 8, 34, 8, 35, 8, -1, 1000 });
		anims.Add("dying", new int[] { 175, 6, 180, 6, 181, 5, 182, 5, 183, 5, 184, 5, 185, 5, 182, 5, 183, 5, 184, 5, 185, 5, 182, 5, 184, 5, 182, 5, 185, 5, 184, 5, 183, 5, 184, 5, 185, 5, 186, 8, 187, 8, 188, 8, 186, 8, 187, 8, 188, 8, 186, 10, 189, 12, 188, 6, 190, 5, 191, 1000 });
		anims.Add("telkick", new int[] { 30, 5, 29, 5, 28, 5, 27, 5, 26, 5, 25, 5, 24, 5, 23, 5, 23, 5, 23, 5, 23, 5, 36, 5, 36, 5, 37, 5, 37, 5, 38, 5, 39, 5, 40, 4, 24, 5, 25, 5, 26, 5, 27, 5, 28, 5, 29, 5, 30, 5 });
		anims.Add("vidle", new int[] { 66, 8, 67, 8, 68, 8, 69, 8 });
		anims.Add("vturn", new int[] { 70, 8, 71, 4, 72, 6, 71, 4, 70, 4, 931, 1000 });
		anims.Add("vtoshoot", new int[] { 73, 1000 });
		anims.Add("vshoot", new int[] { 75, 5, 74, 5 });
		anims.Add("v2toshoot", new int[] { 82, 5, 83, 5, 84, 1000 });
		anims.Add("v2shoot", new int[] { 85, 3, 84, 3 });
		anims.Add("v2endshoot", new int[] { 83, 5, 82, 5, 931, 1000 });
		anims.Add("vdash", new int[] { 94, 1000 });
		anims.Add("vslide", new int[] { 92, 1000 });
		anims.Add("vendslide", new int[] { 93, 1000 });
		anims.Add("vblast", new int[] { 73, 5, 75, 1000 });
		anims.Add("vintro", new int[] { 93, 8, 82, 16, 931, 1000 });


		// The fight starts waiting for the player to enter; the base class moves status on to
		// intro and startPlay.
		status = "waitEntrance";
		playStatus = "idle";
		jumpEase = new Easing(0);
		SetAnim("intro");
		SetDir(-1);
		SetHitSize(10, 10, 40, 0);

		// Background vehicle sprite, animated and drifted by DoVehicle until DoNextStage replaces
		// it with the body itself.
		vehicle = new SpriteObject(main, "vehicle", frames[80], (int)vehicleX, (int)vehicleY, null, "Enemies3");
		// Two slow oscillators shared by the background vehicle and the bike; UpdateVehiclePos
		// scales them differently.
		vBoingY = new Boing(0.001f, 1);
		vBoingY.Start(9);
		vBoingX = new Boing(0.0003f, 1);
		vBoingX.Start(40);

		enemyHealthbar.UpdateHealthbarVersion(6);

		cyraSprite = new SpriteObject(main, "cyraSprite");
		cyraSpriteEaseX = new Easing(0);
		cyraSpriteEaseY = new Easing(0);

		// Frame arrays for the flame trail drawn during the diagonal bike run.
		diagFlame = gfx.GetLevelGfxFrames("Enemies/EnemyCyra", new int[] { 86, 87 });
		diagHit = gfx.GetLevelGfxFrames("Enemies/EnemyCyra", new int[] { 89, 90, 91 });

		// Glass sprite for the window the bike breaks; DoNextStage activates it at frame 211.
		glass = new SpriteObject(main, "glass", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-4", 42), 3692, 146, null, "Level", 0, 1, 1, false);

		camEaseX = new Easing(0);
		camEaseY = new Easing(0);

		// Starting the snake timer now means the first snake dash needs 16 seconds of fight.
		sinceSnakeTime = Time.time;

		// The special player comment is skipped when both variants were already heard earlier in
		// the level.
		playerCommentPlayed = os.levelPersistentFlags.Contains("CyraSpecialComment1") && os.levelPersistentFlags.Contains("CyraSpecialComment2");

		cyraCopiesLength = 5;
		cyraCopiesActive = 0;
		cyraCopies = new List<EnemyCyraCopy>();
		// All five copies are created now and reused by StartCyraCopies; Kill releases them.
		for (int i = 0; i < cyraCopiesLength; i++)
		{
			cyraCopies.Add(new EnemyCyraCopy(main, this, anims, frames));
		}
		copyOrder[0] = new int[] { 0, 1, 2, 3, 4, 5 };

		snake = new EnemyCyraSnake(main, this);
		snake2 = new EnemyCyraSnake2(main, this);

		// The vrCyra sprite cycles vridle while the real body is hidden; vrTime starts with the
		// first frame's duration.
		vrCyra = new SpriteObject(main, "vr", frames[175], 3084, 253, null, "Level", 100, 1, 1, false);
		vrMax = anims["vridle"].Length / 2;
		vrFrame = 0;
		vrTime = anims["vridle"][(vrFrame * 2) + 1];
		// Cover doors start hidden and are raised by DoSnakeIntro at the two cover spots.
		coverDoor = new SpriteObject(main, "coverdoor", frames[195], 2807, 286, null, "Level", 10, 1, 1, false);
		coverDoor2 = new SpriteObject(main, "coverdoor2", frames[195], 3079, 286, null, "Level", 10, 1, 1, false);

		enemiesRect = new Rect(2740, 0, 550, 350);
	}


	/// <summary>
	/// On activation the body is vulnerable but hidden, and only the vrCyra sprite shows until the
	/// intro enables the body.
	/// </summary>
	public override void ActivateObject()
	{
		base.ActivateObject();
		SetCanBeHurt(true);
		SetPos(3100, 253);
		enemy.SetActive(false);
		vrCyra.SetActive(true);
	}


	/// <summary>
	/// Intro cues keyed to the base intro's frame counter: thunder stops at 1, the body teleports
	/// in at 202 and the voice moves to the vrCyra sprite at 310.
	/// </summary>
	protected override void DoIntro()
	{
		base.DoIntro();

		if (time == 1) os.EventCallPlayObjects("thunderstop");
		if (time == 310)
		{
			voice.ReplaceGameObject(vrCyra.sprite);
			voice.Start(180);
		}
		if (time == 202)
		{
			enemy.SetActive(true);
			SetPos(3110, 272);
			snd.PlayLevelGameSound("TeleportIntro");
		}
	}


	/// <summary>
	/// Handles the control codes placed at the end of animations: 930 ends the intro in introidle,
	/// 931 ends bike animations in vidle.
	/// </summary>
	protected override void ControlFromAnim(int inNr)
	{
		if (inNr == 930) SetAnim("introidle");
		if (inNr == 931) SetAnim("vidle");
	}


	/// <summary>
	/// Per-frame entry: time is advanced once here before any handler runs, and helper objects are
	/// updated before the status handler so they react to the last frame's state.
	/// </summary>
	public override bool FrameEvent()
	{
		DoHurtControlFrameEvent();

		time++;
		CheckHitFlash();
		PanVoice();

		// The closest player becomes the target for this frame; several handlers replace it
		// temporarily with the furthest one.
		player = os.GetClosestPlayer(x, y);
		if (player.PlayerInCover()) playerInCoverTime++;

		// goVehicle is cleared when the body becomes the bike, which stops the background vehicle
		// updates.
		if (goVehicle) DoVehicle();
		DoVrCyra();
		DoCyraCopies();
		if (snakeOn == 1) snake.DoFrameEvent();
		else if (snakeOn == 2) snake2.DoFrameEvent();

		// Top-level status; PLAY is the fight itself and the others run entrance, intro, start and
		// dying sequences.
		if (status == PLAY) DoPlay();
		else if (status == "startPlay") DoStartPlay();
		else if (status == "dying") DoDying();
		else if (status == "waitEntrance") DoWaitEntrance();
		else if (status == "intro") DoIntro();
		else if (status == "nextStage") DoNextStage();


		return base.FrameEvent();
	}
	/// <summary>
	/// Shows the body and resets the teleport, cover and comment timers so they count from the
	/// start of the fight.
	/// </summary>
	void DoStartPlay()
	{
		enemy.SetActive(true);
		UpdateAnim();
		status = PLAY;
		SetPos(3100, 272);
		SetDir(-1, true);
		StartRun();
		lastTeleport = Time.time;
		lastCover = Time.time;
		commentTime = Time.time;
		os.EventCallPlayObjects("thunderstop");

		voice.ReplaceGameObject(vrCyra.sprite);
	}


	/// <summary>
	/// Runs one fight frame: taunt countdown, copy timer, the playStatus handler, bike sound
	/// panning, camera and animation, then the boss health bar.
	/// </summary>
	void DoPlay()
	{
		if(testStatus != playStatus)
		{
			main.Trace("playStatus: " + playStatus);
			testStatus = playStatus;
		}

		// A close-attack hit sets talkKick to 50; the taunt plays only if no boss or player voice
		// is playing when it reaches 0, otherwise it is skipped.
		if (talkKick > 0)
		{
			talkKick--;
			if (talkKick == 0 && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
			{
				kickNr++;
				// kickNr runs 1, 2, 3, 4, then wraps to 2, so the first taunt is heard only once.
				if (kickNr > 4) kickNr = 2;
				if (kickNr <= 4)
				{
					PlayVoice("CyraKick" + kickNr, true, true, null);
				}
				commentTime = Time.time;
			}
		}

		// When CheckShot is true and health is 0, no handler runs and time is stepped back, so the
		// current status stays on the same frame.
		if (!CheckShot() || health > 0)
		{
			// runCopies is only set when copies are spawned, after which the copy timer runs every
			// fight frame.
			if (runCopies) DoCopyEvent();
			if (playStatus == "idle") DoIdle();
			else if (playStatus == "run") DoRun();
			else if (playStatus == "jump") DoJump();
			else if (playStatus == "turn") DoTurn();
			else if (playStatus == "closeattack") DoCloseAttack();
			else if (playStatus == "shoot") DoShoot();
			else if (playStatus == "telout") DoTelOut();
			else if (playStatus == "telin") DoTelIn();
			else if (playStatus == "cover") DoCover();
			else if (playStatus == "waitcopies") DoWaitCopies();
			else if (playStatus == "drivex") DoDriveX();
			else if (playStatus == "vshoot") DoVehicleShoot();
			else if (playStatus == "vturn") DoVehicleTurn();
			else if (playStatus == "vmovey") DoVehicleMoveY();
			else if (playStatus == "vendintro") DoVehicleEndIntro();
			else if (playStatus == "vtodiag") DoVehicleToDiag();
			else if (playStatus == "vdiag") DoVehicleDiag();
			else if (playStatus == "venddiag") DoVehicleEndDiag();
			else if (playStatus == "vblast") DoVehicleBlast();
			else if (playStatus == "snake") DoSnake();
			else if (playStatus == "tosnake") DoToSnake();
			else if (playStatus == "snakeattack") DoSnakeAttack();
			else if (playStatus == "nextstage") DoNextStage();
			else if (playStatus == "recharge") DoRecharge();
			else if (playStatus == "tobigsnake") DoToBigSnake();
			else if (playStatus == "snakeintro") DoSnakeIntro();
			else if (playStatus == "waitenemies") DoWaitEnemies();

			// Bike loop pans with the horizontal offset from the players' centre, 150 px giving
			// full 0.5; an offset of 60 px gives 0.4.
			if (bikeLoop != null) bikeLoop.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);

			if (status != "dying" && doCam) DoCam();
			UpdateAnim();
		}
		else time--;

		enemyHealthbar.BossFrameEvent();
	}


	void DoIdle()
	{
	}


	/// <summary>
	/// Places the background vehicle with parallax: it moves 20% of the way toward the screen
	/// centre horizontally and 20% the other way vertically, plus a small Boing wobble.
	/// </summary>
	void DoVehicle()
	{
		float camShakeX = (os.camX + gfx.screenWidth / 2) / (myRes * 1f);
		float camShakeY = (os.camY + gfx.screenHeight / 2) / (myRes * 1f);
		float a = vehicleX + (camShakeX - vehicleX) * 0.2f;
		float b = (vehicleY - (camShakeY - vehicleY) * 0.2f);
		vehicle.SetPos(a + vBoingX.FrameEvent() / 10f, b + vBoingY.FrameEvent() / 3f);

		if (playStatus != "nextstage")
		{
			// Two-frame idle loop of 28 frames, frozen during the nextstage sequence while that
			// sequence sets the vehicle frames itself.
			vTime++;
			if (vTime == 14) vehicle.SetSprite(frames[81]);
			if (vTime >= 28)
			{
				vehicle.SetSprite(frames[80]);
				vTime = 0;
			}
		}
	}


	/// <summary>
	/// Recounts live copies every frame from FrameEvent's return value; the early return relies on
	/// StartCyraCopies setting the count above zero.
	/// </summary>
	void DoCyraCopies()
	{
		if (cyraCopiesActive == 0) return;

		cyraCopiesActive = 0;
		for (int i = 0; i < cyraCopiesLength; i++)
		{
			if (cyraCopies[i].FrameEvent()) cyraCopiesActive++;
		}
	}


	/// <summary>
	/// Damage is added to hurtSinceTeleport; while running, lastShoot is moved 6 seconds back so
	/// the 3-second shoot wait is already over.
	/// </summary>
	protected override void ReactFromHurt(string inVer, int inVal)
	{
		hurtSinceTeleport += inVal;
		if (playStatus == "run") lastShoot = Time.time - 6;
	}


	/// <summary>
	/// Releases every helper and sprite behind null checks, clearing each reference so a second
	/// call skips it; camExtraX is reset so the bike camera offset does not outlive the boss.
	/// </summary>
	public override void Kill()
	{
		snakeOn = 0;
		if (snake != null)
		{
			snake.Kill();
			snake = null;
		}
		if (snake2 != null)
		{
			snake2.Kill();
			snake2 = null;
		}
		if (cyraCopies != null)
		{
			for (int i = 0; i < cyraCopiesLength; i++)
			{
				cyraCopies[i].Kill();
			}
			cyraCopies.Clear();
			cyraCopies = null;
			cyraCopiesLength = 0;
			cyraCopiesActive = 0;
		}

		if (bikeLoop != null)
		{
			snd.ReturnEnemyLoop(bikeLoop, true);
			bikeLoop = null;
		}
		if (vehicle != null)
		{
			vehicle.Kill();
			vehicle = null;
			goVehicle = false;
		}

		if (cyraSprite != null)
		{
			cyraSprite.Kill();
			cyraSprite = null;
			cyraSpriteOn = false;
		}
		if (glass != null)
		{
			glass.Kill();
			glass = null;
		}

		os.camExtraX = 0;
		base.Kill();
		jumpEase = null;
		SetCanBeHurt(false);

		if (vrCyra != null)
		{
			vrCyra.Kill();
			vrCyra = null;
		}
		if (coverDoor != null)
		{
			coverDoor.Kill();
			coverDoor = null;
		}
		if (coverDoor2 != null)
		{
			coverDoor2.Kill();
			coverDoor2 = null;
		}
	}


	/// <summary>
	/// Returns the first active player within 40 px vertically of the boss, checking player A
	/// before B, or null.
	/// </summary>
	Player GetPlayerInSight()
	{
		if (os.playerOnA && Mathf.Abs(y - os.player.locY) < 40) return os.player;
		if (os.playerOnB && Mathf.Abs(y - os.playerB.locY) < 40) return os.playerB;
		return null;
	}


	/// <summary>
	/// Chooses the next run target from a fixed table by row and direction; returns false and
	/// teleports instead when there is no ground 16 px ahead.
	/// </summary>
	bool StartRun()
	{
		waitShoot = 25;

		if (!os.IsLocGround((int)x + 16 * dir, (int)y + 8))
		{
			StartTeleport();
			return false;
		}

		// Facing right: row 208 runs to 2810, row 272 to 2910 and row 336 to 3140; a row-272 start
		// already past 2910 runs to 3140 as path 4.
		if (dir == 1)
		{
			if (y == 208)
			{
				toX = 2810;
				pathNr = 1;
			}
			else if (y == 272)
			{
				toX = 2910;
				pathNr = 2;
			}
			else if (y == 336)
			{
				toX = 3140;
				pathNr = 3;
			}
			// On a row other than 208, 272 or 336, toX and pathNr keep their previous values.
			if (toX < x && y == 272)
			{
				toX = 3140;
				pathNr = 4;
			}
		}
		else
		{
			// Facing left: row 208 runs to 2786 then teleports, row 272 runs to 3036, row 336 to
			// 2824; a row-272 start already left of 3036 goes to 2824 as path 8.
			if (y == 208)
			{
				toX = 2786;
				pathNr = 5;
			}
			else if (y == 272)
			{
				toX = 3036;
				pathNr = 6;
			}
			else if (y == 336)
			{
				toX = 2824;
				pathNr = 7;
			}
			if (toX > x && y == 272)
			{
				toX = 2824;
				pathNr = 8;
			}
		}

		// Caps the speed carried in from a jump or attack; DoRun accelerates from there by 0.1 per
		// frame back up to 2.6.
		if (speedX > 2.6f) speedX = 2.6f;
		SetAnimAndStatus("run");
		return true;
	}


	/// <summary>
	/// Each running frame checks, in order: edge, arrival, close attack, shooting, teleport, cover;
	/// the first that applies starts the next state.
	/// </summary>
	void DoRun()
	{
		if (waitShoot > 0) waitShoot--;
		// A comment can play only on the third frame of a run, at least 8 seconds after the last
		// one and with no voice playing; the lines cycle 1 to 8.
		if (time == 3 && talkKick < 1 && commentTime + 8 < Time.time && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
		{
			commentTime = Time.time;
			commentNr++;
			if (commentNr > 8) commentNr = 1;

			PlayVoice("CyraComment" + commentNr, true, true, null);
		}

		// A gap 8 px ahead ends the run in a teleport rather than walking off the platform.
		if (!os.IsLocGround((int)x + 8 * dir, (int)y + 8))
		{
			StartTeleport();
			return;
		}

		if (speedX < 2.6f) speedX += 0.1f;
		SetPos(x + speedX * dir, y);

		// Reaching toX hands over to DoNext, which picks the jump or teleport for the current
		// pathNr.
		if ((dir == 1 && x >= toX) || (dir == -1 && x <= toX))
		{
			DoNext();
			return;
		}

		// Close attacks are only tried more than 20 px from the run target, and only when the
		// player is ahead in the running direction.
		if (Mathf.Abs(toX - x) > 20)
		{
			if (CheckCloseAttack(60, 30, -15, 0) && player.InPlay(true))
			{
				if ((dir == 1 && x < player.locX) || (dir == -1 && x > player.locX))
				{
					StartCloseAttack();
					return;
				}
			}
		}

		// Shooting needs 3 seconds since the last volley, the boss on screen, the 25-frame
		// waitShoot over and fewer than two copies active; a player behind triggers a turn first.
		if (Time.time > lastShoot + 3 && os.IsInsideScreen(x, y) && waitShoot == 0 && cyraCopiesActive < 2)
		{
			Player p = GetPlayerInSight();
			if (p != null)
			{
				if ((p.locX > x && dir == 1) || (p.locX < x && dir == -1))
				{
					StartShoot();
					return;
				}
				else
				{
					turnShoot = true;
					StartTurn();
					return;
				}
			}
		}

		if (os.IsInsideScreen(x, y))
		{
			// Teleports after 10 seconds, after more than 80 damage since the last teleport, or
			// after 2 seconds when the target stands on the top row.
			if (Time.time > lastTeleport + 10 || hurtSinceTeleport > 80 || (player.locY == 208 && Time.time > lastTeleport + 2))
			{
				StartTeleport();
				return;
			}
		}

		CheckStartCover();
	}


	void StartJumpKick(float inToX, float inToY, bool checkEdge = false)
	{
		if (checkEdge)
		{
			if (dir == 1 && inToX > toX) return;
			if (dir == -1 && inToX < toX) return;
		}

		if (inToX < 3528) return;
		if (inToX > 3920) return;

		StartJump((int)inToX, (int)inToY, 0, true);
		PlayAttackSound();
	}


	/// <summary>
	/// Continues the path chosen by StartRun; paths 3, 4, 7 and 8 pass 9 so the landing turns the
	/// boss around instead of starting a new run.
	/// </summary>
	void DoNext()
	{
		switch (pathNr)
		{
			case 1:
				StartJump(2856, 272);
				break;
			case 2:
				JumpUpOrDown(2978, 336, 3040, 272);
				break;
			case 3:
				StartJump(3180, 272, 9);
				break;
			case 4:
				StartJump(3180, 336, 9);
				break;
			case 5:
				StartTeleport();
				break;
			case 6:
				JumpUpOrDown(3010, 336, 2916, 272);
				break;
			case 7:
				StartJump(2780, 272, 9);
				break;
			case 8:
				StartJump(2780, 336, 9);
				break;
		}
	}


	/// <summary>
	/// Alternates targets in blocks of three: calls 1 to 3 jump to the first point, 4 to 6 to the
	/// second, and the sixth resets the counter.
	/// </summary>
	void JumpUpOrDown(int inX, int inY, int inX2, int inY2)
	{
		jumpUpDown++;
		if (jumpUpDown < 4) StartJump(inX, inY);
		else StartJump(inX2, inY2);
		if (jumpUpDown > 5) jumpUpDown = 0;
	}


	/// <summary>
	/// Plans a jump lasting jumpSpeed * 2 frames with an eased arc peaking at jumpHeight; speedX
	/// and speedY split the distance evenly over those frames.
	/// </summary>
	void StartJump(int inX, int inY, int inPathNr = 0, bool inKick = false)
	{
		toY = inY;
		toX = inX;
		locY = y;
		jumpKick = inKick;

		jumpSpeed = 18;
		jumpHeight = -30;
		// Jumping down uses 16 frames per half instead of 18; jumps longer than 100 px use 24
		// frames and a higher 40 px arc.
		if (inY > y) jumpSpeed = 16;
		if (jumpKick)
		{
			jumpSpeed = 18;
			if (inY > y) jumpHeight = -15;
		}
		if (Mathf.Abs(inX - x) > 100)
		{
			jumpSpeed = 24;
			jumpHeight = -40;
		}

		// Example: from (2910, 272) to (2978, 336) is 68 px and downward, so jumpSpeed 16, speedX
		// = 68 / 32 = 2.125 and speedY = 64 / 32 = 2.
		speedX = Mathf.Abs(toX - x) / (jumpSpeed * 2f);
		speedY = (toY - y) / (jumpSpeed * 2f);
		jumpEase.Start(0, jumpHeight, jumpSpeed, false, false, true);
		SetAnimAndStatus("jump");
		if (inPathNr != 0) pathNr = inPathNr;

		os.AddLandEffect2((int)x, (int)y, dir);
		main.Trace("StartJump: fromX:" + x + ", toX:" + toX + ", fromY:" + y + ", toY:" + toY + ", length:" + Mathf.Abs(toX - x));
	}


	/// <summary>
	/// At time jumpSpeed the arc is restarted from the peak back to 0; at time jumpSpeed * 2 the
	/// position snaps to the exact target to remove rounding drift.
	/// </summary>
	void DoJump()
	{
		if (time == jumpSpeed)
		{
			jumpEase.Start(jumpHeight, 0, jumpSpeed, false, true);
			if (!jumpKick) SetAnim("jumpdown");
		}
		locY += speedY;
		SetPos(x + speedX * dir, locY + jumpEase.FrameEvent());

		if (time == jumpSpeed * 2)
		{
			SetPos(toX, toY);
			// pathNr 9 means the jump crossed to the far side, so the boss turns; otherwise a
			// successful StartRun gets a landing effect and sound.
			if (pathNr == 9)
			{
				StartTurn();
			}
			else
			{
				if (StartRun())
				{
					waitShoot = 25;
					os.AddLandEffect2((int)x, (int)y, dir);
					snd.PlayLevelNoDuck("BountyLanding");
				}
			}
		}

		if (jumpKick)
		{
			if (time == 6)
			{
				SetAnim("closeattack");
			}
			if (time > 14 && time < 25)
			{
				if (CheckCloseAttack(40, 30, -15, 0) && player.InPlay(true, false))
				{
					player.SetHit(dir, 5, -2, 20);
					os.AddLandEffect((int)player.locX, (int)player.locY - 15, dir);
					snd.PlayPunch();
				}
			}
		}
	}


	/// <summary>
	/// The direction is flipped here, so DoTurn's x - speedX * dir keeps sliding the way the boss
	/// was running.
	/// </summary>
	void StartTurn()
	{
		SetAnimAndStatus("turn");
		SetDir(-dir);
		os.AddLandEffect((int)x, (int)y, dir);
	}


	/// <summary>
	/// speedX halves each frame, so the slide dies out quickly; after 10 frames the boss either
	/// shoots at the player it turned for or runs again.
	/// </summary>
	void DoTurn()
	{
		speedX *= 0.5f;
		SetPos(x - speedX * dir, y);

		if (time % 5 == 0) os.AddLandEffect((int)(x - time * dir), (int)y, dir);
		if (time > 10)
		{
			if (turnShoot)
			{
				turnShoot = false;
				StartShoot();
			}
			else StartRun();
		}
	}


	/// <summary>
	/// Lunges 60 px forward, clamped to x 2768 to 3220 so it stays in the arena, covering the
	/// distance in 30 frames with a 16 px hop.
	/// </summary>
	void StartCloseAttack()
	{
		toX = x + 60 * dir;
		if (toX < 2768) toX = 2768;
		if (toX > 3220) toX = 3220;
		speedX = Mathf.Abs(toX - x) / 30f;
		jumpEase.Start(0, -16, 15, false, false, true);
		locY = y;
		toY = y;
		SetAnimAndStatus("closeattack");
		PlayAttackSound();
	}


	/// <summary>
	/// Random.Range with int bounds 1 and 4 picks attack sound 1, 2 or 3, and only when no boss
	/// voice is playing.
	/// </summary>
	void PlayAttackSound()
	{
		if (!voice.IsPlaying()) snd.PlayLevelGameSound("CyraAttack" + Random.Range(1, 4));
	}


	/// <summary>
	/// x is clamped to toX so the lunge cannot overshoot; the hop falls from frame 15 and hits land
	/// between frames 9 and 25.
	/// </summary>
	void DoCloseAttack()
	{
		x += speedX * dir;
		if (dir == 1 && x > toX) x = toX;
		else if (dir == -1 && x < toX) x = toX;
		SetPos(x, locY + jumpEase.FrameEvent());
		if (time == 15) jumpEase.Start(-16, 0, 15, false, true);
		if (time > 8 && time < 26)
		{
			if (CheckCloseAttack(40, 30, -15, 0) && player.InPlay(true, false))
			{
				player.SetHit(dir, 5, -2, 20);
				os.AddLandEffect((int)player.locX, (int)player.locY - 15, dir);
				snd.PlayPunch();
				// A landed hit schedules the taunt played by DoPlay 50 frames later.
				talkKick = 50;
			}
		}
		// After 30 frames y is restored to the start height before running again.
		if (time > 30)
		{
			y = toY;
			if (Mathf.Abs(x - toX) > 1) main.Trace("X after close attack is " + x + " but should be " + toX);
			StartRun();
		}
	}


	/// <summary>
	/// Turns to face the player, then decides between a snake dash and a pistol volley.
	/// </summary>
	void StartShoot()
	{
		LookAtPlayer();
		// The snake dash needs the player below y 304, the boss on row 336, 16 seconds since the
		// last dash and more than 140 px between them.
		if (player.locY > 304 && y == 336 && Time.time > sinceSnakeTime + 16 && Mathf.Abs(x - player.locX) > 140)
		{
			sinceSnakeTime = Time.time;
			playerInCoverTime = 0;
			SetAnimAndStatus("tosnake");
			snd.PlayLevelGameSound("Disappear" + enemyVersion);
		}
		else SetAnimAndStatus("aim", "shoot");
	}


	/// <summary>
	/// Fires six shots at frames 20 to 70, ten frames apart, alternating the two versions.
	/// </summary>
	void DoShoot()
	{
		if (time == 20 || time == 40 || time == 60) DoDualPistolShoot(1);
		else if (time == 30 || time == 50 || time == 70) DoDualPistolShoot(2);

		// With any copy active the volley is cut short after frame 48 by jumping to frame 80, the
		// return animation.
		if (time > 48 && time < 80)
		{
			if (cyraCopiesActive > 0) time = 80;
		}

		if (time == 20) SetAnim("shoot");
		else if (time == 80) SetAnim("returnaim");
		else if (time == 91)
		{
			// At frame 91 the boss goes back into cover if it was already in cover or a cover spot
			// is free.
			if (cover || CheckStartCover())
			{
				InCover = true;
				SetAnimAndStatus("cover");
				return;
			}
		}

		if (time >= 120)
		{
			lastShoot = Time.time;
			StartRun();
		}
	}


	/// <summary>
	/// Every second shot, when bulletVer wraps from 2 to 0, gets spread 0.6; the first shot of a
	/// fight has none.
	/// </summary>
	protected void DoDualPistolShoot(int inVer)
	{
		float sx = 12 * dir;
		float spread = 0;
		bulletVer++;
		if (bulletVer == 2)
		{
			bulletVer = 0;
			spread = 0.6f;
		}
		os.AddEnemyBullet(18, x + 29 * dir, y - 31.5f, sx, spread, dir, 1000, gameValues.GetEnemyWeaponPower("dualpistol"));
		os.effects.AddEffect("blasterfire2", 3, x + 32 * dir, y - 31, 0, 0, dir);
		main.snd.PlayLevelGameSound("Blaster", x - os.GetPlayerCenterX());
	}


	/// <summary>
	/// Only in the first stage, when both boss and player are on row 336, at least 5 seconds after
	/// the last cover and inside one of the two cover spots.
	/// </summary>
	bool CheckStartCover()
	{
		if (stageNr > 0) return false;

		if (player.locY == 336 && y == 336 && Time.time > lastCover + 5)
		{
			// These two windows match the tiles from 2824 and 3096 that DoSnakeIntro removes, so
			// cover ends with the snake stage.
			if ((x > 2824 && x < 2854) || (x > 3096 && x < 3128))
			{
				InCover = true;
				cover = true;
				lastCover = Time.time;
				SetAnimAndStatus("cover");
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Plays the dying animation, then DoToBigSnake hands over to the snake once the voice line is
	/// done.
	/// </summary>
	void StartToBigSnake()
	{
		SetAnimAndStatus("cyradying", "tobigsnake");
		InCover = true;
		snd.PlayLevelGameSound("CyraDying", x - os.GetPlayerCenterX());
	}


	/// <summary>
	/// The boss becomes untouchable and the damage counter resets; DoTelOut then picks where to
	/// reappear.
	/// </summary>
	void StartTeleport()
	{
		InCover = true;
		SetCanBeHurt(false);
		hurtSinceTeleport = 0;
		SetAnimAndStatus("telout");
		snd.PlayLevelGameSound("Disappear" + enemyVersion);

		// The special player comment plays once per level pass: a random variant 1 or 2, swapped
		// if already heard, is stored in the level flags by the furthest player in play.
		if (!playerCommentPlayed && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
		{
			Player p = os.GetFurthestPlayer(x, y);
			if (p.InPlay())
			{
				playerCommentPlayed = true;
				int i = Random.Range(1, 3);
				if (os.levelPersistentFlags.Contains("CyraSpecialComment" + i)) i = i == 1 ? 2 : 1;
				os.levelPersistentFlags.Add("CyraSpecialComment" + i);
				snd.PlayPlayerLevelClip(p, "special", false, true, true, "Cyra" + i);
			}
		}
	}


	/// <summary>
	/// time is incremented here as well as in FrameEvent, so it advances by two per frame; every
	/// value checked below is even, so each is still reached.
	/// </summary>
	void DoSnakeIntro()
	{

		time++;

		float f;
		// Camera shake ramps up over the first 250 time units and back down over the next 250,
		// scaled by the snake's shake oscillator.
		if (time < 250) f = time / 250f;
		else
		{
			f = 1 - Mathf.Max(0, (time - 250) / 250f);
		}
		os.BounceCam(0, snake.camShake.FrameEvent() * f * 2);

		if (time == 130) coverDoor.SetActive(true);
		if (time == 160) coverDoor2.SetActive(true);

		// Removes the three 16 px cover tiles at each cover spot once the doors close them.
		if (time == 160)
		{
			for (int i = 0; i < 3; i++)
			{
				os.RemoveCover(2824 + 16 * i, 336);
				os.RemoveCover(3096 + 16 * i, 336);
			}
		}

		if (time == 120 || time == 150)
		{
			snd.PlayLevelGameSound("SnakeAppearDoor", -0.6f);
		}
		// Each door steps through frames 195 to 200, one per 6 time units after it appears, and
		// bounces the camera when it reaches 200.
		if (time > 130) DoCoverDoor(time - 130, 1);
		if (time > 160) DoCoverDoor(time - 160, 2);

		// Fills the boss bar from 0 to 1 between time 160 and 280.
		if (time > 160 && time <= 280) enemyHealthbar.Show(os.LimitVal((time - 160) / (120f), 0, 1), x, y - healthbarY);

		if (time == 240) StartSnake();
		// bigsnake has no handler in DoPlay; from here the snake objects, run from FrameEvent,
		// drive the fight.
		if (time >= 500) playStatus = "bigsnake";
	}


	/// <summary>
	/// Holds the health bar at 0 during the dying animation and hides the body at frame 240.
	/// </summary>
	void DoToBigSnake()
	{
		enemyHealthbar.Show(0, x, y - healthbarY);

		if (time == 120)
		{
			// If a voice is still playing the counter is set back to 100, retrying every 20 frames
			// until the intro line can start.
			if (voice.IsPlaying())
			{
				time = 100;
				return;
			}
			PlayVoice("CyraIntroA", true, true, null);
		}
		if (time >= 240)
		{
			enemy.SetActive(false);
			snake.StartSnakeSound();
			playStatus = "snakeintro";
			time = 0;
			// Health restarts at half of startHealth for the snake stage; score grows by
			// startHealth / 20 rounded down, times 10, so startHealth 1000 adds 500.
			health = startHealth / 2;
			score.remainingScore += (int)(startHealth / 20f) * 10;
		}
	}


	/// <summary>
	/// Waits at least 240 frames and until no active hostiles remain in enemiesRect, then resumes
	/// teleporting at frame 20 of telout.
	/// </summary>
	void DoWaitEnemies()
	{
		if (time > 240 && os.GetActiveHostilesinRect(enemiesRect) == 0)
		{
			playStatus = "telout";
			time = 20;
		}
	}


	/// <summary>
	/// At frame 40 the boss leaves the screen; from frame 45 it waits for the furthest player to be
	/// on the ground and then picks the landing spot.
	/// </summary>
	void DoTelOut()
	{
		if (time == 40)
		{
			SetPos(x, -100);
			// The first time health is below 70% the boss sends other enemies in and waits for
			// them to be cleared.
			if (!enemiesSent && health < startHealth * 0.7)
			{
				enemiesSent = true;
				os.SetBountyHurt("bounty", 0.3f);
				playStatus = "waitenemies";
			}
		}

		if (time >= 45)
		{
			player = os.GetFurthestPlayer(x, y + 100);
			if (player.status != "ground") return;

			// A player on the top row left of 2826 brings the boss to the fixed point (2760, 208).
			if (player.locY <= 208 && player.locX < 2826)
			{
				toX = 2760;
				toY = 208;
			}
			else
			{
				// Otherwise the boss lands 40 px behind the player on the row nearest the player's
				// height; for a player at (3000, 272) facing right, that is (2960, 272).
				toX = player.locX - 40 * player.playerDir;
				toY = 272;
				if (player.locY < 210) toY = 208;
				else if (player.locY > 275) toY = 336;

				// A wall or missing ground moves the spot 80 px forward along the player's facing,
				// and if there is still no ground it lands 20 px in front of the player.
				if (os.IsLocWall(toX, toY - 8)) toX += 80 * player.playerDir;
				if (!os.IsLocGround((int)toX, (int)toY + 8)) toX += 80 * player.playerDir;
				if (!os.IsLocGround((int)toX, (int)toY + 8)) toX = player.locX + 20 * player.playerDir;
			}

			SetPos(toX, toY);
			if (toCopy)
			{
				toCopy = false;
				playStatus = "waitcopies";
				time = 0;
				runCopies = true;
				copyTime = 0;
				StartCyraCopies();
			}
			else
			{
				SetAnimAndStatus("telin");
				snd.PlayLevelGameSound("Appear" + enemyVersion);
				LookAtPlayer();
			}

		}
	}


	/// <summary>
	/// When a single copy is left the boss takes its place and resumes running; with none left by
	/// frame 500 it teleports in normally.
	/// </summary>
	void DoWaitCopies()
	{
		if (cyraCopiesActive == 1)
		{
			EnemyCyraCopy copy = GetLastCyraCopy();
			toX = copy.sprite.x;
			toY = copy.sprite.y;
			SetPos(toX, toY);
			copy.ClearLastCopy();

			InCover = false;
			LookAtPlayer();
			speedX = 0;
			StartRun();
			lastTeleport = Time.time;
		}
		else
		{
			if (time >= 500)
			{
				SetAnimAndStatus("telin");
				snd.PlayLevelGameSound("Appear" + enemyVersion);
				LookAtPlayer();
			}
		}

	}


	/// <summary>
	/// Every 500 frames inactive copies are respawned; every 180 frames the round-robin index moves
	/// on until it finds a copy ready to shoot, and only that one fires.
	/// </summary>
	void DoCopyEvent()
	{
		copyTime++;
		if (copyTime % 500 == 0) StartCyraCopies();
		if (cyraCopiesActive > 0 && copyTime % 180 == 0)
		{
			for (int i = 0; i < cyraCopiesLength; i++)
			{
				copyShootNr++;
				if (copyShootNr >= cyraCopiesLength) copyShootNr = 0;
				if (cyraCopies[copyShootNr].ReadyToShoot())
				{
					cyraCopies[copyShootNr].StartShoot();
					break;
				}
			}
		}
	}


	/// <summary>
	/// Returns the first active copy, or copy 0 when none is active.
	/// </summary>
	EnemyCyraCopy GetLastCyraCopy()
	{
		for (int i = 0; i < cyraCopiesLength; i++)
		{
			if (cyraCopies[i].IsActive()) return cyraCopies[i];
		}
		return cyraCopies[0];
	}


	/// <summary>
	/// Makes the boss untouchable and in cover while snake takes over the fight.
	/// </summary>
	void StartSnake()
	{
		SetCanBeHurt(false);
		InCover = true;
		StartSnake1();
	}


	void StartSnake1()
	{
		snake.StartSnake();
		snakeOn = 1;
	}


	/// <summary>
	/// Switches stageNr and the frame updates to snake2.
	/// </summary>
	public void StartSnake2()
	{
		stageNr = 2;
		snake2.StartIntro();
		snakeOn = 2;
	}


	/// <summary>
	/// After 43 frames the boss is vulnerable again; on the top row it shoots straight away, on
	/// lower rows it runs.
	/// </summary>
	void DoTelIn()
	{
		if (time >= 43)
		{
			SetCanBeHurt(true);
			InCover = false;

			LookAtPlayer();
			if (y <= 208) StartShoot();
			else StartRun();
			lastTeleport = Time.time;
		}
	}


	/// <summary>
	/// Leaves cover to shoot once 70 frames have passed and a player in sight is ahead; the cover
	/// flag stays set, so DoShoot comes back to cover at frame 91.
	/// </summary>
	void DoCover()
	{
		LookAtPlayer();

		if (time > 70 && os.IsInsideScreen(x, y))
		{
			Player p = GetPlayerInSight();
			if (p != null)
			{
				if ((p.locX > x && dir == 1) || (p.locX < x && dir == -1))
				{
					InCover = false;
					StartShoot();
				}
			}
		}
		// After 6 seconds in cover all timers restart, which also delays the next teleport and
		// shot.
		if (Time.time > lastCover + 6)
		{
			cover = false;
			InCover = false;
			lastCover = Time.time;
			lastTeleport = Time.time;
			lastShoot = Time.time;
			StartRun();
			return;
		}
		// A player stepping close after 20 frames breaks cover with a close attack.
		if (time > 20 && CheckCloseAttack(60, 30, -15, 0) && player.InPlay(true))
		{
			cover = false;
			InCover = false;
			lastCover = Time.time;
			lastTeleport = Time.time;
			StartCloseAttack();
			return;
		}
	}


	/// <summary>
	/// Becomes untouchable at frame 16 of the transform and starts the snake dash 28 px ahead at
	/// frame 41.
	/// </summary>
	void DoToSnake()
	{
		if (time == 16) InCover = true;
		if (time >= 41)
		{
			SetAnimAndStatus("snake");
			snd.PlayLevelGameSound("SnakeLoop");
			SetPos(x + 28 * dir, y);
		}
	}


	/// <summary>
	/// Accelerates by 0.2 per frame up to 4 and leaps once within 110 px of the player or after
	/// passing them.
	/// </summary>
	void DoSnake()
	{
		if (speedX < 4) speedX += 0.2f;
		SetPos(x + speedX * dir, y);

		if (Mathf.Abs(player.locX - x) < 110 || ((dir == 1 && player.locX < x) || (dir == -1 && player.locX > x)))
		{
			StartSnakeAttack();
			return;
		}
	}


	/// <summary>
	/// Leap height is 20 px, or 50 px when the player is above y 300 and the boss is below half
	/// health; the boss first steps back 26 px.
	/// </summary>
	void StartSnakeAttack()
	{
		locY = y;
		speedY = 0;
		snakeJumpHeight = -20;
		if (player.locY < 300 && health < startHealth * 0.5f) snakeJumpHeight = -50;
		jumpEase.Start(0, snakeJumpHeight, 25, false, false, true);
		SetAnimAndStatus("snakeaim", "snakeattack");
		SetPos(x - 26 * dir, y);
	}


	/// <summary>
	/// Frames 1 to 11 slide straight; at 12 the boss jumps 32 px forward and flies at speed 4,
	/// hitting between frames 13 and 39, falling from 37 and reappearing at (2775, 208) facing
	/// right after 70.
	/// </summary>
	void DoSnakeAttack()
	{
		if (time == 12)
		{
			os.AddLandEffect((int)x, (int)y, dir, true, true);
			SetAnim("snakefly");
			SetPos(x + 32 * dir, y);
			speedX = 4;
			snd.PlayLevelGameSound("CyraAttack4");
		}
		if (time > 11)
		{
			locY += speedY;
			SetPos(x + speedX * dir, locY + jumpEase.FrameEvent());
			if (time > 12 && time < 40)
			{
				if (CheckSnakeAttack() && player.InPlay(true, false))
				{
					player.SetHit(dir, 3, -2, 20);
					snd.PlayPunch();
				}
			}
			if (time == 37)
			{
				jumpEase.Start(snakeJumpHeight, 0, 25, false, true);
				SetAnim("snakeend");
			}
			if (time > 70)
			{
				SetPos(2775, 208);
				SetAnimAndStatus("telin");
				snd.PlayLevelGameSound("Disappear" + enemyVersion);
				SetDir(1);
			}
		}
		else SetPos(x + speedX * dir, locY);
	}


	/// <summary>
	/// Hit test 30 px ahead of the boss: within 30 px horizontally and 40 px between the boss's y -
	/// 13 and the player's y - 15.
	/// </summary>
	protected bool CheckSnakeAttack()
	{
		float dx = Mathf.Abs(x + 30 * dir - player.locX);
		if (Mathf.Abs(y - 13 - (player.locY - 15)) > 40) return false;
		if (dx > 30) return false;

		return true;
	}


	/// <summary>
	/// Scales damage to the snakes: 10% during stage 1 with health floored at 35% of startHealth,
	/// 25% after that; the bar is shown against half of startHealth.
	/// </summary>
	public bool DoGetHurtSnake(string inVer, int inVal = 0, int tDir = 0)
	{
		if (stageNr == 1)
		{
			score.AddDamage(killSource, (int)(inVal * 0.1f));
			health = (int)(health - inVal * 0.1f);
			// With startHealth 1000 the snake stage starts at 500 and stage 1 cannot take it below
			// 350, which is bar 0.7.
			if (health < startHealth * 0.35f) health = (int)(startHealth * 0.35f);
		}
		else
		{
			score.AddDamage(killSource, (int)(inVal * 0.25f));
			health = (int)(health - inVal * 0.25f);
		}

		if (health > 0)
		{
			enemyHealthbar.Show(os.LimitVal((health / (startHealth * 0.5f)), 0, 1), x, y - healthbarY);
			return true;
		}
		else
		{
			health = 0;
			StopSoundLoopInstant(true);
			SetCanBeHurt(false);
			status = "waitsnakedying";
			time = 0;
			enemyHealthbar.HideBar();
			os.StopEnemiesHuntMode();
		}
		return false;
	}


	/// <summary>
	/// During the snake stages score popups appear over the active snake instead of the boss body.
	/// </summary>
	protected override void ShowScorePopup(int inVal)
	{
		if (stageNr == 2) os.ShowScorePopup(inVal.ToString(), snake2.x - 30 + Random.Range(-10, 10), snake2.y - 170);
		else if (stageNr == 1) os.ShowScorePopup(inVal.ToString(), snake.x, snake.y);
		else base.ShowScorePopup(inVal);
	}


	/// <summary>
	/// Stops the snake updates and starts the dying status from time 0.
	/// </summary>
	public void StartDying()
	{
		CalculateVictorySoundStart();
		status = "dying";
		time = 0;
		snakeOn = 0;
	}


	/// <summary>
	/// Health relative to the full startHealth, not to the half used by the stage bars.
	/// </summary>
	public float GetHealthPercentage()
	{
		return (health / (startHealth * 1f));
	}


	/// <summary>
	/// First-stage damage: the first drop below 70% teleports away and calls in enemies, and a hit
	/// reaching half health triggers the snake stage instead of applying damage.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
	{
		if (status == "dying" || status == "killed") return false;
		if (stageNr == 0 && !enemiesSent && health < startHealth * 0.7f)
		{
			StartTeleport();
			return true;
		}

		// Burning, flash and buzz effects are cleared so they do not carry over into the
		// transformation.
		if (stageNr == 0 && health - inVal <= startHealth * 0.5f)
		{
			stageNr = 1;
			SetCanBeHurt(false);
			StopBurning();
			flameTime = 0;
			hitInt = 0;
			bzzLength = 0;
			bzzTime = 0;
			StartToBigSnake();
			enemyHealthbar.Show(0, x, y - healthbarY);
			return true;
		}

		bool a = base.DoGetHurt(inVer, inVal);
		if (stageNr == 0)
		{
			// The first-stage bar shows only the upper half of health: with startHealth 1000 and
			// health 850, f = 350 / 500 = 0.7.
			float f = os.LimitVal(((health - startHealth * 0.5f) / (startHealth * 0.5f)), 0, 1);
			enemyHealthbar.Show(f, x, y - healthbarY);
		}
		return a;
	}


	/// <summary>
	/// intro plays the eased camera move; vehicle eases camExtraX toward a quarter of the boss's
	/// offset from the players' centre.
	/// </summary>
	void DoCam()
	{
		if (camStatus == "intro")
		{
			os.camX = camEaseX.FrameEvent();
			os.camY = camEaseY.FrameEvent();
		}
		else if (camStatus == "vehicle")
		{
			toCamX = os.LimitSmoothTo(5 * myRes, toCamX, (((x - os.GetPlayerCenterX()) / 4f) * myRes), 40f, 0.2f);
			os.camExtraX = toCamX;
		}

	}


	/// <summary>
	/// Scripted cut from the running stage to the bike: camera to middleX with black bars, game
	/// paused, the background vehicle animates and breaks the glass, then the body takes over as
	/// the bike.
	/// </summary>
	void DoNextStage()
	{
		if (time == 1)
		{
			main.GetBlackbars().FadeIn(null, 30);

			// Set bounty health bar on top
			enemyHealthbar.SetBossBarTop(true);
			bountyName.SetBossPos(true);

			os.objectMoveCam = true;
			camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
			// Centres the camera on middleX horizontally and on y 190 over 120 frames.
			toCamX = (middleX * myRes) - gfx.screenWidth / 2;
			toCamY = 190 - os.camHeight / 2;
			camEaseX.Start(os.camX, (int)toCamX, 120);
			camEaseY.Start(os.camY, (int)toCamY, 120);
			doCam = true;
			camStatus = "intro";
			os.PauseGame(this);
		}
		if (time == 20)
		{
			snd.PlayLevelGameSound("BikeIntro");
		}
		if (time == 80) vehicle.SetSprite(frames[95]);
		else if (time == 90) vehicle.SetSprite(frames[96]);
		else if (time >= 100 && time <= 196)
		{
			// From frame 100 to 196 the sprite alternates frames 97 and 98 every 6 frames while
			// the vehicle creeps left by 0.2 per frame, about 19 px in total.
			if (time % 12 == 0) vehicle.SetSprite(frames[97]);
			else if (time % 12 == 6) vehicle.SetSprite(frames[98]);
			vehicleX += -0.2f;
		}
		else if (time == 201) vehicle.SetSprite(frames[99]);
		else if (time == 206) vehicle.SetSprite(frames[100]);
		else if (time == 211)
		{
			vehicle.SetSprite(frames[101]);
			os.flyingObjects.StartDebrisExplosion(8, 2922, 3021, 145, 229, 1, 0, true, 0.8f, 1f);
			glass.SetActive(true);
			bikeLoop = snd.StartEnemyLoop("BikeLoop");
		}
		else if (time == 216)
		{
			// At frame 216 the body is the bike at (2966, 214), drawn on Enemies1, and eases 20 px
			// right over 80 frames.
			vx = 2966;
			vy = 214;
			SetDir(-1);
			UpdateVehiclePos();
			enemy.SetLayer("Enemies1");
			goVehicle = false;
			vehicle.SetActive(false);
			SetAnim("vintro");
			enemy.SetActive(true);
			easeX.Start(vx, (int)vx + 20, 80);
		}
		else if (time > 216)
		{
			vx = easeX.FrameEvent();
			UpdateVehiclePos();
		}
		if (time == 246)
		{
			playStatus = "recharge";
			time = 0;
		}
	}


	/// <summary>
	/// Refills the boss bar over 80 frames in 4-frame steps, speaks the first bike line at 100 and
	/// releases the pause at 200.
	/// </summary>
	void DoRecharge()
	{
		if (time == 1)
		{
			enemyHealthbar.UpdateHealthbarVersion(4);
			enemyHealthbar.SetHealth(0, false);
			StartHealthBoostSound();
		}
		if (time > 0 && time <= 80 && time % 4 == 0) enemyHealthbar.SetPart(os.LimitVal(time / 80f, 0, 1), 25);

		if (time == 100)
		{
			commentNr = 1;
			PlayVoice("CommentBike" + commentNr, true, true, null);
		}
		if (time >= 200)
		{
			stageNr = 2;
			os.UnPauseGame();
			main.GetBlackbars().FadeOut(null, 30);
			StartEndVehicleIntro();
			InCover = false;
		}
		// The bike keeps easing while the bar fills, continuing the move started by DoNextStage.
		vx = easeX.FrameEvent();
		UpdateVehiclePos();
	}


	/// <summary>
	/// Eases the camera back to its normal position over 70 frames and brings the bike to the
	/// middle row y 265 over 60.
	/// </summary>
	void StartEndVehicleIntro()
	{
		playStatus = "vendintro";
		time = 0;
		camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
		camEaseX.Start(os.camX, (int)camPos.x, 70);
		camEaseY.Start(os.camY, (int)camPos.y, 70);
		easeY.Start(vy, vPosY[1], 60);
	}


	/// <summary>
	/// Adds the Boing wobble to vx and vy; the scale factors differ from those used for the
	/// background vehicle.
	/// </summary>
	void UpdateVehiclePos()
	{
		SetPos(vx + vBoingX.FrameEvent() / 14f, vy + vBoingY.FrameEvent() / 2f);
	}


	void CheckVehicleHurt()
	{
		if (os.playerOnA) CheckVehicleHurtPlayer(os.player);
		if (os.playerOnB) CheckVehicleHurtPlayer(os.playerB);
	}


	/// <summary>
	/// Hit box is 30 px up and down and reaches 50 px behind and 32 px ahead of the bike; the
	/// player is knocked away from its centre and buzzed for 30.
	/// </summary>
	void CheckVehicleHurtPlayer(Player inPlayer)
	{
		if (!inPlayer.InPlay(true)) return;
		if (inPlayer.locY > y + 30) return;
		if (inPlayer.locY < y - 30) return;
		if (dir == 1)
		{
			if (inPlayer.locX < x - 50) return;
			if (inPlayer.locX > x + 32) return;
		}
		else
		{
			if (inPlayer.locX < x - 32) return;
			if (inPlayer.locX > x + 50) return;
		}
		inPlayer.SetHit((inPlayer.locX > x) ? 1 : -1, 3, -3, 20);
		inPlayer.ApplyEffectBzz(30, 0);
	}


	/// <summary>
	/// Example: a 400 px drive starts sliding within 400 / 1.8 ≈ 222 px of the target and caps
	/// speed at 8 + 10 = 18; the bike lifts 4 px over 40 frames.
	/// </summary>
	void StartDriveX(float inToX)
	{
		playStatus = "drivex";
		time = 0;
		speedX = 0;
		toX = inToX;
		vStartSlide = Mathf.Abs(toX - vx) / 1.8f;
		maxSpeedX = 8 + (int)(Mathf.Abs(toX - vx) / 40);
		vStatus = "start";
		toY = vy;
		easeY.Start(vy, (int)vy - 4, 40);
		snd.PlayLevelGameSound("BikeAccelerate" + Random.Range(1, 3));
	}


	/// <summary>
	/// Phases: creep at 0.06 per frame until speed 1, then +4 per frame up to maxSpeedX, cruise,
	/// then slide, end slide and idle slide toward toX with LimitSmoothTo.
	/// </summary>
	void DoDriveX()
	{
		vy = easeY.FrameEvent();
		if (vStatus == "start")
		{
			if (Mathf.Abs(speedX) < 1)
			{
				speedX += 0.06f * dir;
			}
			else
			{
				SetAnim("vdash");
				vStatus = "acc";
				time = 0;
			}
			vx += speedX;
		}
		else if (vStatus == "acc")
		{
			if (Mathf.Abs(speedX) < maxSpeedX)
			{
				speedX += 4 * dir;
			}
			else
			{
				SetAnim("vdash");
				vStatus = "run";
				time = 0;
			}
			vx += speedX;
		}
		else if (vStatus == "run")
		{
			// The vertical ease is restarted every cruising frame, pulling the bike back down to
			// its starting height.
			easeY.Start(vy, (int)toY, 30);
			vx += speedX;

			if (Mathf.Abs(x - toX) < vStartSlide)
			{
				vStatus = "slide";
				time = 0;
				SetAnim("vslide");
				// speedX is made positive before it is passed to LimitSmoothTo, which approaches
				// toX from either side.
				speedX = Mathf.Abs(speedX);
			}
		}
		else if (vStatus == "slide")
		{
			vx = os.LimitSmoothTo(speedX, vx, toX, 10, 0.2f);
			if (Mathf.Abs(x - toX) < 40)
			{
				vStatus = "endslide";
				time = 0;
				SetAnim("vendslide");

				// The bike line plays only if 8 seconds passed and no voice is playing; commentNr
				// wraps after 6.
				if (commentTime + 8 < Time.time && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying())
				{
					commentTime = Time.time;
					commentNr++;
					if (commentNr > 6) commentNr = 1;

					PlayVoice("CommentBike" + commentNr, true, true, null);
				}
			}
		}
		else if (vStatus == "endslide")
		{
			vx = os.LimitSmoothTo(speedX, vx, toX, 10, 0.2f);
			if (Mathf.Abs(x - toX) < 20)
			{
				vStatus = "idleslide";
				time = 0;
				SetAnim("vidle");
				// The bike turns to face back across the arena during its final settle, then snaps
				// to toX.
				SetDir(-dir);
			}
		}
		else if (vStatus == "idleslide")
		{
			vx = os.LimitSmoothTo(speedX, vx, toX, 10, 0.2f);
			if (Mathf.Abs(vx - toX) < 1)
			{
				vx = toX;
				StartVehicleTurnShootOrMoveY();
			}
		}

		UpdateVehiclePos();
		CheckVehicleHurt();
	}


	/// <summary>
	/// The blast path needs more than three shots since the last blast and stageNr above 2;
	/// otherwise a laser volley starts.
	/// </summary>
	void StartVehicleShoot()
	{
		movesBeforeShot = 0;
		shotsBeforeMove++;
		shotsBeforeBlast++;

		if (shotsBeforeBlast > 3 && stageNr > 2)
		{
			shotsBeforeBlast = 0;
			StartVehicleBlast();
			return;
		}
		playStatus = "vshoot";
		time = 0;
		SetAnim("vtoshoot");
	}


	/// <summary>
	/// Frames 7 to 35 fire five bolts: at 14 and 28 from 48 px with the shoot animation, at 7, 21
	/// and 35 from 54 px.
	/// </summary>
	void DoVehicleShoot()
	{
		DoBikeThrottle();
		if (time == 1) StartSoundLoop("BikeLaserLoop", "");
		if (time >= 0 && time <= 35)
		{
			if (time % 14 == 0)
			{
				SetAnim("vshoot");
				StartVehicleShot(48);
			}
			else if (time % 14 == 7) StartVehicleShot(54);
		}
		else if (time > 70)
		{
			// Near middleX the bike keeps turning and shooting for up to three volleys before
			// driving.
			if (shotsBeforeMove < 1 || (Mathf.Abs(vx - middleX) < 100 && shotsBeforeMove < 3))
			{
				StartVehicleTurnShootOrMoveY();
				return;
			}
			shotsBeforeMove = 0;
			// Within 50 px of the middle it drives 200 px; otherwise every fourth move is a
			// diagonal run, and every third other move is 200 px if the player is within 140 px,
			// else 400 px.
			if (Mathf.Abs(vx - middleX) < 50) StartDriveX(x + 200 * dir);
			else
			{
				movesBeforeDiag++;
				if (movesBeforeDiag > 3)
				{
					movesBeforeDiag = 0;
					StartVehicleToDiag();
				}
				else
				{
					movesBeforeMiddle++;
					if (movesBeforeMiddle > 2 && Mathf.Abs(player.locX - vx) < 140)
					{
						movesBeforeMiddle = 0;
						StartDriveX(x + 200 * dir);
					}
					else StartDriveX(x + 400 * dir);
				}
			}
			return;
		}


		if (loopSource != null) loopSource.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / (250f), -1, 1);
		if (time == 36)
		{
			SetAnim("vtoshoot");
			StopSoundLoop();
			snd.PlayLevelGameSound("BikeLaserEnd", x - os.GetPlayerCenterX());
		}
		if (time == 46) SetAnim("vidle");


		UpdateVehiclePos();
		CheckVehicleHurt();
	}


	/// <summary>
	/// For 70 frames the camera offset follows half the bike's distance from the players' centre
	/// and the eases track the moving target; at 70 the vehicle camera mode takes over.
	/// </summary>
	void DoVehicleEndIntro()
	{
		DoBikeThrottle();
		vy = easeY.FrameEvent();
		vx = easeX.FrameEvent();
		UpdateVehiclePos();
		CheckVehicleHurt();

		if (time <= 70)
		{
			os.camExtraX = ((x - os.GetPlayerCenterX()) / 2) * myRes;
			camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
			camEaseX.UpdateEndValue(camPos.x);
			camEaseY.UpdateEndValue(camPos.y);
			smoothCamPos = camPos;
		}

		if (time == 70)
		{
			os.objectMoveCam = false;
			camStatus = "vehicle";
			toCamX = os.camExtraX;
			StartVehicleTurnShootOrMoveY(true);
		}
	}


	/// <summary>
	/// Takes 90 frames to climb to y 200 and move 270 px behind middleX, so the diagonal run passes
	/// over the centre.
	/// </summary>
	void StartVehicleToDiag()
	{
		toY = 200;
		easeY.Start(vy, (int)toY, 90);
		easeX.Start(vx, middleX - 270 * dir, 90);
		playStatus = "vtodiag";
		time = 0;
	}


	void DoVehicleToDiag()
	{
		DoBikeThrottle();
		vx = easeX.FrameEvent();
		vy = easeY.FrameEvent();
		if (time == 50) SetAnim("v2toshoot");
		if (time >= 90)
		{
			playStatus = "vdiag";
			time = 0;
			speedX = 0;
			speedY = 0;
			SetAnim("v2shoot");
			StartSoundLoop("BikeLaserLoop", "");
			snd.PlayLevelGameSound("BikeSweep");
		}
		UpdateVehiclePos();
		CheckVehicleHurt();
	}


	/// <summary>
	/// time starts at -30 so the bike slides toward toX for 30 frames before the turn;
	/// StartVehicleTurn sets playStatus to vturn, so it is set back to venddiag to make the turn
	/// end in a drive.
	/// </summary>
	void DoVehicleEndDiag()
	{
		DoBikeThrottle();
		vx = os.LimitSmoothTo(speedX, vx, toX, 10, 0.2f);
		UpdateVehiclePos();
		CheckVehicleHurt();

		if (time == 0)
		{
			StartVehicleTurn();
			playStatus = "venddiag";
		}
		if (time >= 0) DoVehicleTurn();
	}


	/// <summary>
	/// Accelerates by 0.1 per frame up to 2 and drops flame effects every 6 frames until 100 px
	/// past middleX, then stops 200 px past it.
	/// </summary>
	void DoVehicleDiag()
	{
		if (speedX < 2) speedX += 0.1f;
		vx += speedX * dir;
		UpdateVehiclePos();
		CheckVehicleHurt();

		if (loopSource != null) loopSource.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 250f, -1, 1);
		if (time % 12 == 0) os.effects.AddEffect(diagFlame, 3, vx + 33 * dir, y + 24, speedX * dir, 0, dir);
		else if (time % 12 == 6) os.effects.AddEffect(diagFlame, 3, vx + 40 * dir, y + 23, speedX * dir, 0, dir);

		if ((dir == 1 && vx > middleX + 100) || (dir == -1 && vx < middleX - 100))
		{
			toX = middleX + 200 * dir;
			playStatus = "venddiag";
			time = -30;
			SetAnim("v2endshoot");
			StopSoundLoop();
			snd.PlayLevelGameSound("BikeLaserEnd", x - os.GetPlayerCenterX());
		}
	}


	/// <summary>
	/// Each bolt gets a random vertical speed between -0.15 and 0.15 when GetRandomNumber returns 0
	/// to 1.
	/// </summary>
	void StartVehicleShot(float inX)
	{
		os.AddEnemyBullet(18, x + inX * dir, y - 19, 12 * dir, -0.15f + os.GetRandomNumber() * 0.3f, dir, 1000, gameValues.GetEnemyWeaponPower("dualpistol"));
		os.effects.AddEffect("blasterfire2", 3, x + inX * dir, y - 19, 0, 0, dir);
	}


	/// <summary>
	/// Counts as a move, so after two moves StartVehicleTurnShootOrMoveY shoots even from another
	/// row.
	/// </summary>
	void StartVehicleTurn()
	{
		SetAnim("vturn", true);
		playStatus = "vturn";
		time = 0;
		movesBeforeShot++;
	}


	/// <summary>
	/// The sprite flips at frame 15 of the turn animation; after 25 frames the next action is
	/// chosen.
	/// </summary>
	void DoVehicleTurn()
	{
		DoBikeThrottle();
		if (time == 15) SetDir(-dir);
		if (time >= 25)
		{
			if (playStatus == "venddiag")
			{
				StartDriveX(x + 200 * dir);
				return;
			}
			StartVehicleTurnShootOrMoveY();
		}
		UpdateVehiclePos();
		CheckVehicleHurt();
	}


	/// <summary>
	/// A player more than 60 px behind makes the bike turn; a player within 40 px vertically, more
	/// than one move since the last shot, or nocheckY makes it shoot; otherwise it moves to the
	/// player's row.
	/// </summary>
	void StartVehicleTurnShootOrMoveY(bool nocheckY = false)
	{
		float dy = Mathf.Abs(player.locY - vy);
		if ((player.locX < vx - 60 && dir == 1) || (player.locX > vx + 60 && dir == -1))
		{
			StartVehicleTurn();
		}
		else if ((dy < 40 || movesBeforeShot > 1) || nocheckY)
		{
			StartVehicleShoot();
		}
		else
		{
			if (player.locY <= 208) toY = vPosY[0];
			else if (player.locY <= 272) toY = vPosY[1];
			else toY = vPosY[2];
			StartVehicleMoveY(toY);
		}
	}


	/// <summary>
	/// Travel time is 0.6 frames per pixel: moving from row 201 to 329 takes about 76 frames.
	/// </summary>
	void StartVehicleMoveY(float inY)
	{
		toY = inY;
		// The start height is read through FrameEvent, which also steps the current ease once.
		int sy = (int)easeY.FrameEvent();
		easeY.Start(sy, (int)toY, (int)(Mathf.Abs(sy - toY) * 0.6f));
		playStatus = "vmovey";
		time = 0;
		movesBeforeShot++;
	}


	void DoVehicleMoveY()
	{
		DoBikeThrottle();
		vy = easeY.FrameEvent();
		UpdateVehiclePos();
		CheckVehicleHurt();

		if (easeY.IsDone())
		{
			StartVehicleTurnShootOrMoveY(true);
		}
	}


	/// <summary>
	/// Starts the charge animation and loop; DoVehicleBlast follows the player's row until the ease
	/// finishes after frame 120.
	/// </summary>
	void StartVehicleBlast()
	{
		playStatus = "vblast";
		time = 0;
		SetAnim("vblast");
		StartSoundLoop("BlasterLoop", "");
		snd.PlayLevelGameSound("BlasterCharge", x - os.GetPlayerCenterX());
	}


	void DoVehicleBlast()
	{
		DoBikeThrottle();
		if (time == 5) os.effects.AddEffect("blasterCharge", 2, 46 * dir, -18, 0, 0, dir, enemy.sprite);
		if (time > 5 && (time - 5) % 3 == 0) os.effects.AddEffect("blasterCharged", 2, 46 * dir, -18, 0, 0, dir, enemy.sprite);

		if (player.locY <= 208) toY = vPosY[0];
		else if (player.locY <= 272) toY = vPosY[1];
		else toY = vPosY[2];
		vy = easeY.FrameEvent();

		if (easeY.IsDone())
		{
			if (time > 120)
			{
				float sx = x + 46 * dir;
				float sy = y - 18;
				// sww starts at the distance to the tile edge and steps 16 px per iteration until
				// a wall or 500 px, giving the beam length for the effect and the laser hurt.
				int sww = -(int)sx % os.tileSize;
				if (dir == 1) sww = 16 + sww;

				StopSoundLoop();
				snd.PlayLevelGameSound("BlasterEnd", x - os.GetPlayerCenterX());
				for (; !os.IsLocHitWall(sx + sww + dir * 8, sy) && Mathf.Abs(sww) < 500; sww += 16 * dir) ;
				os.effects.AddEffect("blasterBlast", 4, 46 * dir, -18, 0, 0, dir, enemy.sprite, "Effects", -1, 0, null, 0, Mathf.Abs(sww));
				os.effects.AddEffect("blasterCharged", 3, 46 * dir + sww, -18, 0, 0, dir, enemy.sprite);
				os.DoBeHurt(new Hurt.Laser(sx, sy, 50, sww, Hurt.Source.hostile, Hurt.Target.everyone));
				os.BounceCam(0, 3);

				StartVehicleTurnShootOrMoveY();
			}
			else
			{
				easeY.Start(vy, (int)toY, 60);
			}
		}
		UpdateVehiclePos();
		CheckVehicleHurt();
	}


	void CheckBlastPlayer(Player p)
	{
		float a, b;
		if (dir == 1)
		{
			a = x;
			b = x + 500;
		}
		else
		{
			a = x - 500;
			b = x;
		}
		if (os.CheckHitPlayer(p, a, b, y - 23, y + 27, dir, 3, -2, 20)) p.ApplyEffectBzz(60, 0);
	}


	void CheckCyraSprite()
	{
		if (cyraSpriteOn) DoCyraSprite();
		else
		{
			if (os.playerOnA) CheckCyraSpritePlayer(os.player, 0);
			if (os.playerOnB) CheckCyraSpritePlayer(os.playerB, 0);
		}
	}


	void CheckCyraSpritePlayer(Player p, int inPos)
	{
		if (p.locX == vPlayerPos[inPos * 2])
		{
			vPlayerPos[(inPos * 2) + 1]++;
			if (stageNr > 2 && vPlayerPos[(inPos * 2) + 1] > 200 && p.status == "ground")
			{
				vPlayerPos[(inPos * 2) + 1] = 0;
				StartCyraSprite(p.locX - p.playerDir * 48, p.locY, p.playerDir);
			}
		}
		else
		{
			vPlayerPos[inPos * 2] = p.locX;
			if (stageNr > 2 && vPlayerPos[(inPos * 2) + 1] > 140) vPlayerPos[(inPos * 2) + 1]--;
		}
	}


	void StartCyraSprite(float inX, float inY, int dir)
	{
		cyraSprite.SetSprite(frames[30]);
		cyraSprite.Start(inX, inY, dir, 0, 0, "Enemies1", 0, 0, 0, 4, false, 1, 1, 480);
		cyraSpriteOn = true;
		cyraSpriteEaseX.Start(inX, (int)inX + 78 * dir, 32);
		cyraSpriteEaseY.Start(inY, (int)inY - 20, 16, false, false, true);
		snd.PlayLevelGameSound("Appear" + enemyVersion, inX - os.GetPlayerCenterX());
	}


	void DoCyraSprite()
	{
		cyraSprite.time++;
		cyraSprite.animTime++;
		if (cyraSprite.animTime >= 4)
		{
			cyraSprite.animTime = 0;
			cyraSprite.animNr++;
			if (cyraSprite.animNr >= 25)
			{
				cyraSprite.SetActive(false);
				cyraSpriteOn = false;
			}
			else cyraSprite.SetSprite(frames[anims["telkick"][cyraSprite.animNr * 2]]);
		}

		if (cyraSprite.time == 40) PlayAttackSound();
		if (cyraSprite.time >= 50) cyraSprite.SetPosX(cyraSpriteEaseX.FrameEvent());
		if (cyraSprite.time >= 46) cyraSprite.SetPosY(cyraSpriteEaseY.FrameEvent());
		if (cyraSprite.time == 62) cyraSpriteEaseY.Start(cyraSprite.y, (int)cyraSprite.y + 20, 12, false, true);
		if (cyraSprite.time >= 62 && cyraSprite.time <= 70)
		{
			if (Mathf.Abs(player.locX - cyraSprite.x + cyraSprite.direction * 20) < 32 && Mathf.Abs(player.locY - cyraSprite.y) < 32 && player.InPlay(true, false))
			{
				player.SetHit(cyraSprite.direction, 5, -2, 20);
				os.AddLandEffect((int)player.locX, (int)player.locY - 15, cyraSprite.direction);
				snd.PlayPunch();
			}
		}
	}


	/// <summary>
	/// Counts down the current vridle frame's duration and then shows the next pair's frame,
	/// wrapping at vrMax.
	/// </summary>
	void DoVrCyra()
	{
		vrTime--;
		if (vrTime < 1)
		{
			vrFrame++;
			if (vrFrame >= vrMax) vrFrame = 0;
			vrTime = anims["vridle"][(vrFrame * 2) + 1];
			vrAnim(anims["vridle"][vrFrame * 2]);
		}
	}


	/// <summary>
	/// Door frame is 195 plus one per 6 time units after the door appears, so it reaches 200 after
	/// 30 units.
	/// </summary>
	void DoCoverDoor(int inTime, int inSprite)
	{
		if (inTime % 6 == 0)
		{
			int f = 195 + (inTime / 6);
			if (f <= 200)
			{
				if (inSprite == 1) coverDoor.SetSprite(frames[f]);
				else coverDoor2.SetSprite(frames[f]);

				if (f == 200)
				{
					os.BounceCam(0, 3);
				}
			}
		}
	}


	void vrAnim(int inNr)
	{
		vrCyra.SetSprite(frames[inNr]);
	}


	/// <summary>
	/// At frame 1 the body takes the place of the vrCyra sprite at (3084, 253); at 180 two effects
	/// and a camera bounce play before the base dying logic continues.
	/// </summary>
	protected override void DoDying()
	{
		if (time == 1)
		{
			enemy.SetDir(1);
			enemy.SetPos(3084, 253);
			enemy.SetActive(true);
			vrCyra.SetActive(false);
		}
		if (time == 180)
		{
			os.effects.AddEffect(gfx.GetSpriteFrames(frames, new int[] { 192 }), 6, 3053, 253);
			os.effects.AddEffect(gfx.GetSpriteFrames(frames, new int[] { 193, 194 }), 5, 3117, 253);
			os.BounceCam(0, 4);
		}

		base.DoDying();
	}
	/// <summary>
	/// Plays a random throttle sound 1 to 3 and waits 30 to 239 frames before the next one.
	/// </summary>
	void DoBikeThrottle()
	{
		bikeThrottleTime--;
		if (bikeThrottleTime <= 0)
		{
			snd.PlayLevelGameSound("BikeThrottle" + Random.Range(1, 4), x - os.GetPlayerCenterX());
			bikeThrottleTime = Random.Range(30, 240);
		}
	}


	#region Cyra Copies
	/// <summary>
	/// Restarts every inactive copy at its copyPos pair, offset horizontally by -20 plus
	/// GetRandomNumber times 40; copy 1 spawns near (3890, 336), and the active count is set to all
	/// five.
	/// </summary>
	void StartCyraCopies()
	{
		int j;
		for (int i = 0; i < cyraCopiesLength; i++)
		{
			j = copyOrder[0][i];
			if (!cyraCopies[i].IsActive()) cyraCopies[i].Start(copyPos[(j * 2)] - 20 + os.GetRandomNumber() * 40, copyPos[(j * 2) + 1], i);
		}
		cyraCopiesActive = cyraCopiesLength;
	}
	#endregion
}
