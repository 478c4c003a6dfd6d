/*
 * Runs a boss fight in which a vehicle carrying a lance drives back and forth over a fixed stretch
 * of road, with looping traffic below, falling rocks, collapsing platforms and engine and traffic
 * audio. FrameEvent dispatches on status (waitEntrance, intro, startPlay, play, dying), and in
 * play DoPlay dispatches again on playStatus, which cycles forward, then turn or quickturn, then
 * roof or forward. locX/locY hold the base position, eased by turnEase and levelEase, and DoBoing
 * adds wobble to produce x/y each frame. speedpart is recomputed from health at each phase start
 * and scales most frame timings, so phases shorten as health drops, while stageNr unlocks quick
 * turns, chained roof rides and rock-hit platforms.
 */
using UnityEngine;
using System.Collections.Generic;

// Boss - Level Ground4 - 7600
public class EnemyDean : Enemy2
{
	/// <summary>
	/// Base position before wobble; DoBoing derives x/y from these every frame.
	/// </summary>
	private float locX;
	private float locY;
	private Boing boingX;
	private Boing boingY;
	/// <summary>
	/// Camera follow position, moved toward x each frame in GetCamPos and snapped to x on instant
	/// requests.
	/// </summary>
	private float lastX;
	private float smoothCamX;

	/// <summary>
	/// The effective cap is divided by speedpart in DoForward, so at speedpart 0.7 it becomes about
	/// 11.4.
	/// </summary>
	private float maxSpeedX = 8;
	/// <summary>
	/// turnEase drives locX during turns and roof rides; levelEase drives locY in every play phase.
	/// </summary>
	private Easing turnEase;
	private Easing levelEase;
	/// <summary>
	/// Set once the turn animation has started during a forward run, so DoForward starts it only
	/// once per run.
	/// </summary>
	private bool turn;
	/// <summary>
	/// Starts at -1 so the first StartTurn makes it 0; its parity picks roof or forward after a
	/// normal turn and feeds the quick-turn pattern.
	/// </summary>
	private int turns = -1;

	/// <summary>
	/// StartRock cycles through indices 0 to 3 only; the last rock is used by StartRockHit.
	/// </summary>
	private EnemyDeanRock[] rocks;
	private int rocksCount = 5;
	private int rockNr;
	/// <summary>
	/// Frame offsets (scaled by speedpart) at which DoRoof drops a rock, indexed by rockNr. Each
	/// group of four ascends, so one roof ride passes through one group and the next ride starts on
	/// the following group.
	/// </summary>
	private int[] rockPos = new int[] { 85, 105, 125, 150, 75, 103, 147, 166 };
	/// <summary>
	/// X positions that trigger a rock hit on a roof ride; hitRocks indexes them and stops at 3.
	/// </summary>
	private int[] hitRockPos = new int[] { 7641, 7865, 7760 };
	/// <summary>
	/// Swapped in for rockPos at the start of a stage-3 roof ride heading right while rockPosNr is
	/// 1.
	/// </summary>
	private int[] rockPos2 = new int[] { 80, 108, 137, 164, 78, 105, 136, 160 };
	private int rockPosNr = 1;

	private SpriteObject[] cars;
	private int carCount;
	private SpriteObject leftWall;
	private SpriteObject rightWall;
	private Sprite[] carframes;

	private AudioSource trafficLoop;
	private AudioSource engineLoop;
	private AudioSource engine2Loop;
	private bool engineOn;
	private bool engine2On;
	private bool trafficLoopOn;
	/// <summary>
	/// Fade level from 0 to 100, turned into a volume fraction in FadeUpTrafficSound.
	/// </summary>
	private int trafficVol;
	/// <summary>
	/// Ranges from 0.7 at zero health to 1.0 at full health; see UpdateSpeedPart.
	/// </summary>
	private float speedpart = 1;
	/// <summary>
	/// Time of the last horn, so DoTraffickHit plays it at most once per 5 seconds.
	/// </summary>
	private float hornTime;
	private float yellTime;
	private int yellNr;
	private int commentNr;
	private float commentTime;
	/// <summary>
	/// SayComment increments this before use, so the value -1 set in UpdateSpeedPart makes the next
	/// line the level intro clip.
	/// </summary>
	private int zoeyNr;
	private string zoeyComment = "ZoeyCheer";
	private int commentStageNr;
	private int turnTime;
	private Sprite[] groundSprites;
	/// <summary>
	/// Four x positions; a player in the traffic lane is knocked toward the nearest one.
	/// </summary>
	private int[] landPosX = new int[] { 7609,7698,7825,7914 };
	/// <summary>
	/// Toggles the quick-turn lane between high (320) and low (370).
	/// </summary>
	private int quickUpDown;
	/// <summary>
	/// 1 to 3, raised at health thresholds in UpdateSpeedPart and never lowered.
	/// </summary>
	private int stageNr = 1;
	private int roofRides;
	private bool roofHit;
	private int smokeVer = 0;
	private int hitRocks;
	private EnemyDeanGround[] platforms;
	private int platformCount = 3;
	/// <summary>
	/// Its parity picks the speaker in SayComment: odd for the companion, even for the boss.
	/// </summary>
	private int commentVer;

	private SubAnimLoop lance;
	/// <summary>
	/// Both maps are keyed by animation frame number and give the speech position for that frame;
	/// key 17 has no entry in either.
	/// </summary>
	protected Dictionary<int, Vector2> zoeyEmoPos;
	protected Dictionary<int, Vector2> deanEmoPos;

	public EnemyDean(Main inMain)
	{
		SetEnemyVars(inMain, 8000, 344, "EnemyDean", null, false, 2, 70);
		SetHurtControl(128);
		SetIntroMoveIn(-120, 0, 0 ,0);
		controlCam = true;
		landOnDeath = false;
		noAim = true;
		carframes = gfx.GetLevelGfx("LevelObjects/Anims/level_3-1");

		for (int i = 1; i <= 4; i++)
		{
			snd.AddLevelClip("Comment"+i+enemyVersion, voiceAddress + "Comment"+i);
		}
		for (int i = 1; i <= 3; i++)
		{
			snd.AddLevelClip("Attack"+i+enemyVersion, voiceAddress + "Attack"+i);
		}
		for (int i = 1; i <= 3; i++)
		{
			snd.AddLevelClip("ZoeyCheer" + i, voiceAddress + "ZoeyCheer" + i);
		}
		for (int i = 1; i <= 3; i++)
		{
			snd.AddLevelClip("ZoeyComon" + i, voiceAddress + "ZoeyComon" + i);
		}
		snd.AddLevelClip("ZoeyLevelIntro4", voiceAddress + "ZoeyLevelIntro4");
		for (int i = 1; i <= 3; i++)
		{
			// The key is one above the file number, so ZoeyFaster2 to 4 come from files 1 to 3 and
			// ZoeyFaster1 is filled below, giving each comment set keys 1 to 4 to match the zoeyNr
			// cycle in SayComment.
			snd.AddLevelClip("ZoeyFaster" + (i + 1), voiceAddress + "ZoeyFaster" + i);//split up wrong order
		}
		// The fourth entries of the cheer and come-on sets both come from the KillEm clips.
		snd.AddLevelClip("ZoeyCheer4", voiceAddress + "ZoeyKillEm1");
		snd.AddLevelClip("ZoeyComon4", voiceAddress + "ZoeyKillEm2");
		snd.AddLevelClip("ZoeyFaster1", voiceAddress + "ZoeyKillEm3");
		for (int i = 1; i <=2; i++)
		{
			snd.AddLevelClip("ZoeyHurt" + i, voiceAddress + "ZoeyHurt" + i);
		}

		string dirName = "Audio/Enemies/Dean/";
		snd.AddLevelClip("Freeway", dirName+"Freeway");
		snd.AddLevelClip("TruckHorn", dirName+"TruckHorn");
		snd.AddLevelClip("LanceScraping", dirName+"LanceScraping");
		snd.AddLevelClip("DeanAttack", dirName+"DeanAttack");
		snd.AddLevelClip("DeanIdle", dirName+"DeanIdle");
		snd.AddLevelClip("DeanRam", dirName+"DeanRam");
		snd.AddLevelClip("DeanThrottle", dirName+"DeanThrottle");
		for (int i = 1; i <= 3; i++)
		{
			snd.AddLevelClip("Rocks" + i, dirName+"Rocks" + i);
		}

		SetEmoticonVars(2, -68, 200);

		deanEmoPos = new Dictionary<int, Vector2>();
		deanEmoPos[0] = new Vector2(-10, -55);//normal
		deanEmoPos[1] = new Vector2(-10, -55);//laugh
		deanEmoPos[2] = new Vector2(-10, -55);//?
		deanEmoPos[3] = new Vector2(-4, -49);//confuzzled
		deanEmoPos[4] = new Vector2(-4, -49);//annoyed
		deanEmoPos[5] = new Vector2(9, -49);//pop eyes
		deanEmoPos[6] = new Vector2(-9, -54);//surprised
		deanEmoPos[7] = new Vector2(-12, -55);//bwah
		deanEmoPos[8] = new Vector2(-12, -55);
		deanEmoPos[9] = new Vector2(-3, -49);//angry
		deanEmoPos[10] = new Vector2(-3, -49);//thistled
		deanEmoPos[11] = new Vector2(-10, -77);//Normal - white
		deanEmoPos[12] = new Vector2(-10, -77);//laugh
		deanEmoPos[13] = new Vector2(-10, -77);//?
		deanEmoPos[14] = new Vector2(-10, -77);
		deanEmoPos[15] = new Vector2(-10, -77);
		deanEmoPos[16] = new Vector2(-13, -65);//Bwuah
		deanEmoPos[18] = new Vector2(3, -52);//boo
		deanEmoPos[19] = new Vector2(3, -52);//ouch
		deanEmoPos[20] = new Vector2(3, -52);

		zoeyEmoPos = new Dictionary<int, Vector2>();
		zoeyEmoPos[0] = new Vector2(-28, -51);//normal
		zoeyEmoPos[1] = new Vector2(-28, -51);//"HAA-hoo!
		zoeyEmoPos[2] = new Vector2(-28, -51);//like
		zoeyEmoPos[3] = new Vector2(-15, -48);//doesnt:/
		zoeyEmoPos[4] = new Vector2(-11, -48);//boo
		zoeyEmoPos[5] = new Vector2(20, -47);//woo!
		zoeyEmoPos[6] = new Vector2(-28, -51);//zuprice
		zoeyEmoPos[7] = new Vector2(-34, -46);//hey!
		zoeyEmoPos[8] = new Vector2(-34, -46);//HEY!
		zoeyEmoPos[9] = new Vector2(-28, -51);
		zoeyEmoPos[10] = new Vector2(-28, -51);
		zoeyEmoPos[11] = new Vector2(-28, -51);
		zoeyEmoPos[12] = new Vector2(-28, -51);
		zoeyEmoPos[13] = new Vector2(-28, -51);
		zoeyEmoPos[14] = new Vector2(-28, -51);
		zoeyEmoPos[15] = new Vector2(-28, -51);
		zoeyEmoPos[16] = new Vector2(-28, -51);//normal
		zoeyEmoPos[18] = new Vector2(-32, -62);//meh
		zoeyEmoPos[19] = new Vector2(-32, -62);//ouch
		zoeyEmoPos[20] = new Vector2(-32, -62);
		// The boss positions are active first; SayComment swaps maps whenever the speaker changes.
		emoPos = deanEmoPos;

		//(7501, 347 - 7521,407)
		SetPlayerStartPos(7600, 352);
		SetHiddenRect(new Rect(7336, 0, 64, 512));
		SetEntranceRect(new Rect(7342, 0, 1000, 512));
		// The base position is seeded from the current x/y, so the first DoBoing keeps the body in
		// place.
		locX = x; locY = y;
		status = "waitEntrance";
		// Body animations list pairs of numbers per frame, while the lance animations prefixed
		// with "l" list four numbers per frame.
		anims.Add("introsit"	,new int[] { 14, 6, 16, 11, 900, 1000 });
		anims.Add("intro"		,new int[] { 11, 8, 12, 8, 13, 8, 14, 8});
		anims.Add("idle"		,new int[] { 0, 8, 1, 8, 2, 8, 6, 8 });
		anims.Add("forward"		,new int[] { 0, 7, 1, 7, 2, 7, 6, 7 });
		anims.Add("forwardup"	,new int[] { 7, 6, 8, 6 });
		anims.Add("turn"		,new int[] { 3, 8, 4, 8, 5, 1000 });
		anims.Add("turndone"	,new int[] { 6, 8, 0, 1000 });
		anims.Add("startforward",new int[] { 6, 1000 });
		anims.Add("roof"		,new int[] { 0, 7, 1, 7, 2, 7, 6, 7 });
		anims.Add("dying"		,new int[] { 18, 8, 19, 8, 20, 8 });
		anims.Add("lidle"		,new int[] { 21, 8, -17, -27, 21, 8, -17, -28, 21, 8, -17, -27, 21, 8, -17, -26 });
		anims.Add("lintrosit"	,new int[] { 24, 6, 12, -51, 23, 6, 3, -36, 22, 1000, -13, -37});
		anims.Add("lintro"		,new int[] { 21, 8, -18, -47, 21, 8, -19, -47, 21, 8, -18, -48, 21, 8, -17, -47});
		anims.Add("lintroswing"	,new int[] { 22, 4, -12, -47, 23, 4, 5, -45, 24, 4, 12, -53, 25, 3, 10, -54, 26, 3, 10, -42, 27, 3, -3, -33, 28, 3, -23, -46, 21, 8, -17, -47, 22, 4, -12, -47, 23, 4, 5, -45, 24, 4, 12, -53, 25, 3, 10, -54, 26, 3, 10, -42, 27, 3, -3, -33, 28, 3, -23, -46, 21, 3, -17, -47, 22, 4, -12, -47, 23, 4, 5, -45, 24, 4, 12, -53, 25, 9, 10, -54, 25, 8, 11, -54, 25, 1000, 11, -53});
		anims.Add("lintroh"		,new int[] { 25, 16, 10, -54, 25, 8, 11, -54, 25, 8, 11, -53});
		anims.Add("ldown"		,new int[] { 22, 5, -9, -24, 23, 5, 7, -24, 24, 5, 13, -31, 25, 6, 11, -33, 26, 1000, 11, -21});
		anims.Add("lroofstart"	,new int[] { 22, 7, -9, -24, 23, 1000, 7, -24});
		anims.Add("lroof"		,new int[] { 23, 4, 8, -23, 23, 3, 6, -22, 23, 2, 4, -20, 23, 2, 6, -22, 23, 3, 8, -23, 23, 7, 6, -22});
		anims.Add("lswing"		,new int[] { 22, 2, -10, -24, 23, 3, 6, -24, 27, 3, -3, -12, 28, 3, -24, -28, 21, 3, -17, -28, 22, 3, -10, -24, 23, 3, 7, -24, 24, 3, 13, -32, 25, 3, 11, -33, 25, 1000, 13, -33});
		anims.Add("lturn"		,new int[] { 23, 7, 0, -24, 22, 7, 0, -24, 21, 1000, -17, -27});
		anims.Add("lswinglow"	,new int[] { 22, 2, -10, -24, 23, 3, 6, -24, 27, 3, -3, -12, 28, 3, -24, -28, 21, 3, -17, -28, 22, 3, -10, -24, 23, 3, 7, -24, 24, 3, 13, -32, 25, 3, 11, -33, 25, 3, 13, -33, 26, 1000, 11, -21});

		// The lance is a sub-animation parented to the body's transform, so it follows the body
		// without separate positioning.
		lance = gfx.GetSubAnim(anims["lidle"], frames, 0, 0, "Enemies1", 10);
		lance.so.SetParent(enemy.GetTransform(), false);

		SetAnim("intro");
		SetLanceAnim("lintro");
		animate = true;
		SetDir(-1);
		enemy.SetPos(x, y);
		enemy.SetLayer("Enemies1");
		enemy.SetSortingOrder(100000);
		// Two wobble springs started with offsets; DoBoing scales their output by 0.1.
		boingX = new Boing(0.0005f, 1);
		boingX.Start(-40);
		boingY = new Boing(0.005f, 1);
		boingY.Start(10);
		turnEase = new Easing();
		levelEase = new Easing();
		rocks = new EnemyDeanRock[rocksCount];
		for (int i = 0; i < rocksCount; i++)
		{
			rocks[i] = new EnemyDeanRock(main, frames);
		}
		carCount = 12;
		cars = new SpriteObject[carCount];
		// Each car's sprite is carframes[50 + version]; versions 0 and 3 also emit exhaust in
		// DoCars.
		int[] vers = new int[] { 0, 2, 3, 0, 3, 1, 1, 1, 1, 4, 5, 6 };
		int[] carsX = new int[] { 6220, 6390, 6530, 6760, 6960, 6320, 6510, 6740, 9080, 9200, 9600, 9900 };
		SpriteObject newSprite;
		for (int i = 0; i < carCount; i++)
		{
			newSprite = new SpriteObject(main, "car", carframes[50 + vers[i]], carsX[i], 432, gfx.levelSprite.transform, "Enemies1", i);
			newSprite.speedX = 4;
			// Cars 9 to 11 drive left at -3 on another layer, cars 5 to 8 drive right at 6, and
			// cars 0 to 4 drive right at 4.
			if (i > 8)
			{
				newSprite.speedX = -3;
				newSprite.SetLayer("Enemies3");
				newSprite.SetDir(-1);
			}
			else if (i>4)
			{
				newSprite.speedX = 6;
			}
			newSprite.version = vers[i];
			cars[i] = newSprite;
		}
		leftWall = new SpriteObject(main, "leftwall");
		leftWall.SetSprite(carframes[57]);
		leftWall.SetPos(7380, 351);
		leftWall.SetActive(true);
		leftWall.SetLayer("Walls");
		rightWall = new SpriteObject(main, "rightwall");
		rightWall.SetSprite(carframes[58]);
		rightWall.SetPos(8144, 282);
		rightWall.SetActive(true);
		rightWall.SetLayer("Walls");
		SetHitSize(10, 10, 60, 0, true);

		groundSprites = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_3-1", new int[] { 35, 36, 37, 38, 39, 40 });
		// Three platforms, one for each hitRockPos entry, matching platformCount.
		platforms = new EnemyDeanGround[3];
		for (int i = 0; i < 3; i++)
		{
			platforms[i] = new EnemyDeanGround(main, groundSprites, i);
		}
	}

	/// <summary>
	/// Increments time before dispatching, so a handler sees time == 1 on its first frame after a
	/// reset to 0. The target player is re-picked as the closest one every frame.
	/// </summary>
	public override bool FrameEvent()
	{
		DoHurtControlFrameEvent();
		time++;
		CheckHitFlash();
		PanVoice();
		player = os.GetClosestPlayer(x, y);
		if (lance != null)
		{
		lance.FrameEvent();
		}
		if (status == PLAY)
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
		return base.FrameEvent();
	}

	/// <summary>
	/// Starts the freeway loop only once, but sets the volume on every call.
	/// </summary>
	private void StartTrafficSound(float inVol = 0)
	{
		if (!trafficLoopOn)
		{
			trafficLoop = snd.StartEnemyLoop("Freeway", 0, "level");
			trafficLoopOn = true;
		}
		trafficLoop.volume = inVol;
	}

	/// <summary>
	/// The first call starts the loop at volume 0, and each later call adds 1%, so it reaches full
	/// volume about 100 calls later.
	/// </summary>
	private void FadeUpTrafficSound()
	{
		if (!trafficLoopOn)
		{
			StartTrafficSound(0);
		}
		else if (trafficVol < 100)
		{
			trafficVol++;
			trafficLoop.volume = trafficVol / 100f;
		}
	}

	/// <summary>
	/// Intro timeline driven by the frame counter: cars appear on frame 1, the lance swings at 256
	/// with swooshes at 260 and 290, holds at 353, and the boss sits at 480.
	/// </summary>
	protected override void DoIntro()
	{
		if (!engineOn)
		{
			engineLoop = snd.StartEnemyLoop("DeanIdle", 0, "level");
			engineOn = true;
		}
		FadeUpTrafficSound();
		if (time == 1)
		{
			for (int i = 0; i < carCount; i++)
			{
				cars[i].SetActive(true);
			}
		}
		if (time == 260 || time == 290)
		{
			snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX());
		}
		if (time == 256)
		{
			SetLanceAnim("lintroswing");
		}
		if (time == 353)
		{
			SetLanceAnim("lintroh");
		}
		if (time == 480)
		{
			SetAnim("introsit");
			SetLanceAnim("lintrosit");
		}
		DoCars();
		DoBoing();
		enemy.SetPos(x, y);
		DoIdleSmoke();
		//boss enters (179, 344) 14p
		//looksaround/idle boingY (15%)59p - idle (213,332)
		//sits , 145p, morelooking, (273,344) 74p, boingy (347, 332) 74p idle((350, 332) 8p)(480)

		base.DoIntro();
	}

	/// <summary>
	/// Skips the intro: the camera snaps, traffic starts at full volume, and cars move 1100 px
	/// along their direction. DoCars wraps any car left outside its 1050 px loop, for example car 0
	/// goes from 6220 to 7320.
	/// </summary>
	public override void StartFromCheckpoint()
	{
		base.StartFromCheckpoint();
		camPos = GetCamPos(true);
		StartTrafficSound(1);
		if (!engineOn)
		{
			engineLoop = snd.StartEnemyLoop("DeanIdle", 0, "level");
			engineOn = true;
		}
		for (int i = 0; i < carCount; i++)
		{
			cars[i].SetActive(true);
			if (i < 9)
			{
				cars[i].SetPosX(cars[i].x + 1100);
			}
			else
			{
				cars[i].SetPosX(cars[i].x - 1100);
			}
		}
	}

	/// <summary>
	/// On its first frame it takes control of the camera, switches to play/waitplayer, resets time
	/// and eases locY toward 260 over 100 frames.
	/// </summary>
	private void DoStartPlay()
	{
		if (time == 1)
		{
			os.objectMoveCam = true;
			camPos = GetCamPos(true);
			status = PLAY;
			playStatus = "waitplayer";
			time = 0;
			levelEase.Start(locY, 260, 100, false, false);
		}
		UpdateAnim();
	}

	/// <summary>
	/// Hurting the boss while it waits for the player starts the fight at once.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		if (playStatus == "waitplayer")
		{
			playStatus = "introplay";
			time = 0;
		}
		return base.DoGetHurt(inVer, inVal, inDir);
	}

	/// <summary>
	/// Wobble runs before the phase handler, so x/y this frame come from the locX/locY left by the
	/// previous frame.
	/// </summary>
	private void DoPlay()
	{
		DoBoing();
		DoRocks();
		DoCars();
		if (playStatus == "forward")
		{
			DoForward();
		}
		else if (playStatus == "roof")
		{
			DoRoof();
		}
		else if (playStatus == "turn")
		{
			DoTurn();
		}
		else if (playStatus == "quickturn")
		{
			DoQuickTurn();
		}
		else if (playStatus == "introplay")
		{
			DoIntroPlay();
		}
		else if (playStatus == "waitplayer")
		{
			DoWaitPlayer();
		}
		else if (playStatus == "quickroofturn")
		{
			DoQuickRoofTurn();
		}
		DoMoveCam();
		enemy.SetPos(x, y);
		UpdateAnim();
		enemyHealthbar.BossFrameEvent();
		CheckShot();
	}

	private void DoMoveCam()
	{
		camPos = GetCamPos();
		os.camX = camPos.x;
		os.camY = camPos.y;
	}

	/// <summary>
	/// Unless inInstant is set, lastX chases x through LimitSmoothTo, and the camera x is then
	/// smoothed again with SmoothTo. With inInstant, all stored values snap to the target so no
	/// smoothing carries over after a start or checkpoint.
	/// </summary>
	protected override Vector2 GetCamPos(bool inInstant = false)
	{
		lastX = inInstant ? x : os.LimitSmoothTo(3 * myRes, lastX, x, 20);
		camPos = os.GetCamValues(0, lastX, 500, true, 0.8f, -1);
		smoothCamX = os.SmoothTo(smoothCamX, camPos.x, 8);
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
	/// speedpart = 0.7 + 0.3 * health / startHealth, so full health gives 1.0, half gives 0.85 and
	/// zero gives 0.7. The ifs run in sequence, so one call can move stageNr from 1 straight to 3.
	/// </summary>
	private void UpdateSpeedPart()
	{
		speedpart = 0.7f + health / (startHealth * 1f) * 0.3f;
		if (stageNr == 1 && health < startHealth * 0.5)
		{
			stageNr = 2;
		}
		if (stageNr == 2 && health < startHealth * 0.2)
		{
			stageNr = 3;
		}
		// Below 70% health the companion switches to the come-on set and restarts with the intro
		// clip. Below 20% she switches to the faster set without a restart.
		if (commentStageNr == 0 && health < startHealth * 0.7)
		{
			commentStageNr = 1;
			zoeyComment = "ZoeyComon";
			zoeyNr = -1;
		}
		if (commentStageNr == 1 && health < startHealth * 0.2)
		{
			commentStageNr = 2;
			zoeyComment = "ZoeyFaster";
		}
	}

	/// <summary>
	/// Forward run: crawl from speed 0.1, ease locY to 364 over 80 * speedpart frames, and drop the
	/// lance.
	/// </summary>
	private void StartForward()
	{
		UpdateSpeedPart();
		speedX = 0.1f;
		toX = 0;
		playStatus = "forward";
		time = 0;
		levelEase.Start(locY, 364, (int)(80 * speedpart));
		SetLanceAnim("ldown");
		turn = false;
		smokeVer = 1;
	}

	/// <summary>
	/// Roof ride: rise to 260 and travel to 7500, or to 8020 when facing right, over 240 *
	/// speedpart frames.
	/// </summary>
	private void StartRoof()
	{
		UpdateSpeedPart();
		SetLanceAnim("lroofstart");
		speedX = 0.1f / speedpart;
		toX = 0;
		SetAnimAndStatus("roof", null as string);
		time = 0;
		levelEase.Start(locY, 260, (int)(70 * speedpart));
		int rightSide = 7500;
		if (dir == 1)
		{
			rightSide = 8020;
		}
		turnEase.Start(locX, rightSide, (int)(240 * speedpart));
		turn = false;
	}

	/// <summary>
	/// At speedpart 1 the timeline is: idle at 20, scraping from 40, descent to 280 from 150, turn
	/// at 180, flip at 204, then throttle at 240 and forward at 260. At 0.7 these become 14, 28,
	/// 105, 126, 150, 186 and 206.
	/// </summary>
	private void DoRoof()
	{
		locX = turnEase.FrameEvent();
		if (time == 1)
		{
			StartEngine2("DeanRam", 1 / speedpart);
			if (stageNr == 3 && rockPosNr == 1)
			{
				if (dir == 1)
				{
					rockPos = rockPos2;
				}
			}
		}
		if (time == (int)(40f * speedpart))
		{
			SetLanceAnim("lroof");
			snd.PlayLevelGameSound("LanceScraping");
		}
		if (time > (int)(20f * speedpart))
		{
			locY = levelEase.FrameEvent();
		}
		if (time == (int)(150 * speedpart))
		{
			levelEase.Start(locY, 280, (int)(90 * speedpart));
		}
		if (time == (int)(180 * speedpart))
		{
			SetAnim("turn");
			SetLanceAnim(null);
		}
		// The 24-frame gap is not scaled, so it matches the unscaled length of the turn
		// animation's frames.
		if (time == (int)(180 * speedpart) + 24)
		{
			SetAnim("turndone");
			SetLanceAnim("lturn");
			SetDir(-dir);
		}
		if (time < (int)(200 * speedpart) && time % 6 == 0 || (time < (int)(170*speedpart) && time > (int)(40 * speedpart) && time % 6 == 3))
		{
			os.effects.AddEffect("smoke4", 4, x - 66 * enemy.direction, y - 18, Random.Range(-0.2f, 0.2f), Random.Range(-0.6f, 0));
			os.effects.AddEffect("smoke4", 4, x + 18 * enemy.direction, y - 4, Random.Range(-0.2f, 0.2f), Random.Range(-0.6f, 0));
		}
		if (time == (int)(rockPos[rockNr] * speedpart))
		{
			StartRock();
		}
		if (time > (int)(70 * speedpart) && time < (int)(170 * speedpart) && time % 5 == 0)
		{
			os.AddLandEffect((int)(x + 45 * dir + Random.Range(0f, 2f)), (int)(y - 50 + Random.Range(0f, 4f)));
		}
		
		// Compared without truncation, so this fires only when 140 * speedpart comes out as a
		// whole number.
		if (time == 140 * speedpart)
		{
			SayComment();
		}
		if (time > (int)(180 * speedpart + 60) && time % (int)(6 * speedpart) == 0)
		{
			os.effects.AddEffect("smoke4", 4, x - 66 * enemy.direction, y - 18, -dir, Random.Range(-0.6f, 0));
			os.effects.AddEffect("smoke4", 4, x + 18 * enemy.direction, y - 4, -dir, Random.Range(-0.6f, 0));
		}
		// From stage 2, only on the first ride of a set and at most once per ride, a rock hit
		// fires when x passes the next hitRockPos in the travel direction. This happens at most
		// three times in total.
		if (roofRides == 0 && stageNr > 1 && !roofHit && hitRocks < 3)
		{
			if (dir == 1 && x >= hitRockPos[hitRocks] || dir == -1 && x <= hitRockPos[hitRocks])
			{
				roofHit = true;
				StartRockHit(hitRocks);
				hitRocks++;
			}
		}
		// In stage 3 the roof ride repeats for three rides. Before each repeat, dir is pointed
		// away from the side past 7760 so that StartRoof targets the far end.
		if (stageNr == 3 && time == (int)(180 * speedpart + 60))
		{
			roofRides++;
			if (roofRides < 3)
			{
				if (roofRides == 2)
				{
					roofHit = false;
				}
				if ((dir == 1 && x > 7760) || (dir == -1 && x < 7760))
				{
					SetDir(-dir);
				}
				StartRoof();
				return;
			}
			else
			{
				roofRides = 0;
				roofHit = false;
			}
		}
		if (time == (int)(180 * speedpart + 60))
		{
			roofHit = false;
			snd.PlayLevelGameSound("DeanThrottle");
		}
		// The restart flag stops the SetAnim override from switching the lance to lidle, so it
		// keeps the roof pose.
		if (time == (int)(20 * speedpart))
		{
			SetAnim("idle", true);
		}
		if (time == (int)(180 * speedpart + 80))
		{
			StartForward();
		}
	}

	/// <summary>
	/// Only one second-engine clip plays at a time, because the previous source is returned first.
	/// Pitch 1/speedpart raises it up to about 1.43 at low health.
	/// </summary>
	private void StartEngine2(string inVer, float inPitch = 1)
	{
		if (engine2On)
		{
			snd.ReturnEnemyLoop(engine2Loop, true);
		}
		engine2Loop = snd.StartEnemyLoop(inVer, 0, "level");
		engine2Loop.loop = false;
		engine2Loop.pitch = inPitch;
		engine2On = true;
	}

	/// <summary>
	/// After 50 * speedpart frames, speed rises by 0.2/speedpart per frame up to the cap; at
	/// speedpart 1 it goes from 0.1 to 8 in about 40 frames.
	/// </summary>
	private void DoForward()
	{
		if (speedX < maxSpeedX / speedpart)
		{
			if (time > 50 * speedpart)
			{
				speedX = speedX + 0.2f / speedpart;
			}
		}
		if (time == (int)(20 * speedpart))
		{
			SetAnim("forward");
		}
		if (time == (int)(30 * speedpart))
		{
			StartEngine2("DeanAttack", 1 / speedpart);
		}
		// StartForward targets 364, so this branch applies only after a quick turn re-targets
		// levelEase to the current high lane.
		if (time == (int)(60 * speedpart) && levelEase.endVal < 360)
		{
			smokeVer = 2;
			SetAnim("forwardup");
		}
		// Attack yells cycle 1 to 3 and play at most once per 10 seconds.
		if (time == (int)(80 * speedpart))
		{
			if (Time.time - yellTime > 10)
			{
				yellNr++;
				if (yellNr > 3)
				{
					yellNr = 1;
				}
				yellTime = Time.time;
				PlayVoice("Attack"+yellNr+enemyVersion);
			}
		}

		if (time <= (int)(60 * speedpart) && time % 6 == 0)
		{
			os.effects.AddEffect("smoke4", 3, x - 66 * enemy.direction, y - 18, -dir, Random.Range(-0.6f, 0));
			os.effects.AddEffect("smoke4", 3, x + 18 * enemy.direction, y - 4, -dir, Random.Range(-0.6f, 0));
		}
		if (time > (int)(60 * speedpart) && time < (int)(260 * speedpart))
		{
			//55, 50, 430 - (8 - 37), 20, (40 - 73)
			os.effects.AddEffect("smoke4", 6, x - (smokeVer == 2 ? 59 : 66) * enemy.direction, y - (smokeVer == 2 ? 1 : 18), Random.Range(-0.2f, 0.2f), Random.Range(-0.6f, 0));
			if (time % 3 == 0)
			{
				os.effects.AddEffect("smoke4", 3, x + (smokeVer == 2 ? 24 : 18) * enemy.direction, y - (smokeVer == 2 ? 8 : 4), Random.Range(-0.2f, 0.2f), Random.Range(-0.6f, 0));
			}
		}
		locX = locX + speedX * dir;
		locY = levelEase.FrameEvent();
		if (!turn)
		{
			//7501-7521, 8312, 7512
			if (dir == 1 && locX > 7800 || dir == -1 && locX < 7720)
			{
				turn = true;
				SetAnim("turn");
				SetLanceAnim(null);
			}
		}
		if (dir == -1 && locX < 7620 || dir == 1 && locX > 7900)
		{
			StartTurn();
			return;
		}
		// A hit on a player while riding exactly at 320 has a 50% chance to clear the duck flag,
		// which lets the duck line play again.
		if (os.CheckRectHurtPlayers(new Rect(x - 50, y - 42, 100, 42), dir, 3, -3, 20, 2) && locY == 320)
		{
			if (os.levelPersistentFlags.Contains("DeanDuck") && Random.value < 0.5f)
			{
				os.levelPersistentFlags.Remove("DeanDuck");
			}
		}
	}

	/// <summary>
	/// In stage 2, even turns are quick; in stage 3, turns%4 of 0 to 2 are quick, which is three
	/// out of four. Quick turns alternate between 320 and 370. Normal turns ease to 290 and take 80
	/// frames on odd turns (then roof) or 60 frames on even turns (then forward).
	/// </summary>
	private void StartTurn()
	{
		UpdateSpeedPart();
		if (dir == -1)
		{
			turnEase.Start(locX, 7500, (int)(60 * speedpart), false, false, true);
		}
		else
		{
			turnEase.Start(locX, 8020, (int)(60 * speedpart), false, false, true);
		}
		time = 0;
		turns++;
		if ((stageNr == 2 && turns % 2 < 1)|| (stageNr == 3 && turns % 4 < 3))
		{
			playStatus = "quickturn";
			if (quickUpDown == 0)
			{
				quickUpDown = 1;
				levelEase.Start(locY, 320, (int)(60 * speedpart));	
			}
			else
			{
				quickUpDown = 0;
				levelEase.Start(locY, 370, (int)(60 * speedpart));
			}
			SayComment();
		}
		else 
		{
			if (quickUpDown != 0)
			{
				quickUpDown = 0;
			}
			playStatus = "turn";
			int endVal;
			if (turns % 2 == 1)
			{
				turnTime = 80;
				endVal = 290;
			}
			else
			{
				turnTime = 60;
				endVal = 290;
			}
			levelEase.Start(locY, endVal, (int)(turnTime * speedpart));
		}
		SetLanceAnim(null);
	}

	/// <summary>
	/// The body flips at 8 * speedpart frames, idles at 40, and at turnTime * speedpart hands over
	/// to roof or forward using the same turn parity that StartTurn used.
	/// </summary>
	private void DoTurn()
	{
		locY = levelEase.FrameEvent();
		if (time == (int)(8 * speedpart))
		{
			SetAnim("turndone");
			SetLanceAnim("lturn");
			SetDir(-dir);
		}
		if (time > (int)(8 * speedpart))
		{
			DoIdleSmoke();
		}
		if (time == (int)(40 * speedpart))
		{
			SetAnim("idle");
		}
		locX = turnEase.FrameEvent();
		if (time == (int)(30 * speedpart))
		{
			SayComment();
		}
		if (time == (int)(turnTime * speedpart))
		{
			speedX = 0;
			if (turns % 2 == 1)
			{
				StartRoof();
				return;
			}
			else
			{
				StartForward();
				return;
			}
		}
	}

	/// <summary>
	/// At most one hurt line per 8 seconds, measured in milliseconds. hurtNr advances even when the
	/// voice is busy, and the clip index (hurtNr % hurtCount) + 1 ranges from 1 to hurtCount.
	/// </summary>
	protected override void CommentHurt(string inVer, int inVal)
	{
		float bTime = Time.time * 1000;
		if (bTime > voiceTime + 8000)
		{
			voiceTime = bTime;
			hurtNr++;
			int hurtInt = (hurtNr % hurtCount) + 1;
			if (!voice.IsPlaying())
			{
				PlayVoice("Hurt"+hurtInt+enemyVersion);
			}
		}
	}

	/// <summary>
	/// Cooldown is 5 * speedpart seconds, and nothing plays while a player voice is playing. Each
	/// speaker cycles clips 1 to 4, and the speech bubble is placed from the active map at the
	/// current animation frame.
	/// </summary>
	private void SayComment()
	{
		if (Time.time - commentTime > 5 * speedpart && !snd.PlayerVoiceIsPlaying())
		{
			commentVer++;
			if (commentVer % 2 == 1)
			{
				zoeyNr++;
				if (zoeyNr > 4)
				{
					zoeyNr = 1;
				}
				emoPos = zoeyEmoPos;
				voice.SetPos(emoPos[animFrameNr].x, emoPos[animFrameNr].y);
				voice.SetPortrait("Zoe", 2);
				if (zoeyNr == 0)
				{
					PlayVoice("ZoeyLevelIntro4", true);
				}
				else
				{
					PlayVoice(zoeyComment + zoeyNr, true);
					main.Trace("Zoey says:" + zoeyComment + zoeyNr);
				}
								
			}
			else
			{
				commentNr++;
				if (commentNr > 4)
				{
					commentNr = 1;
				}
				emoPos = deanEmoPos;
				voice.SetPos(emoPos[animFrameNr].x, emoPos[animFrameNr].y);
				voice.SetPortrait("Dean", 2);
				PlayVoice("Comment"+commentNr+enemyVersion, true);
				
			}
			commentTime = Time.time;
		}
	}

	/// <summary>
	/// On frame 15, when heading for the high lane and the duck flag is clear, the furthest player
	/// gets a duck line (Random.Range(1, 3) gives 1 or 2) and the flag is set.
	/// </summary>
	private void DoQuickTurn()
	{
		locY = levelEase.FrameEvent();
		if (time == 15 && levelEase.endVal == 320 && !os.levelPersistentFlags.Contains("DeanDuck"))
		{
			Player p = os.GetFurthestPlayer(x,y);
			if (p.InPlay())
			{
				snd.PlayPlayerLevelClip(p, "special", false, true, true, "Duck" + Random.Range(1, 3), null);
				os.levelPersistentFlags.Add("DeanDuck");
			}
		}
		if (time == (int)(8 * speedpart))
		{
			SetAnim("turndone");
			SetDir(-dir);
			// The low swing goes with the low lane (quickUpDown 0, target 370).
			SetLanceAnim(quickUpDown == 0 ? "lswinglow" : "lswing");
		}
		if (time > (int)(8 * speedpart))
		{
			DoIdleSmoke();
		}
		locX = turnEase.FrameEvent();
		if (time == (int)(30 * speedpart))
		{
			StartEngine2("DeanAttack", 1 / speedpart);
		}
		// time is set to floor(59 * speedpart) so DoForward's start steps are skipped and its
		// 60-frame step runs on the next frame; at 0.7, 41 becomes 42, which equals (int)42. The
		// level ease then holds the current lane.
		if (time == (int)(60 * speedpart))
		{
			speedX = 0;
			toX = 0;
			playStatus = "forward";
			time = Mathf.FloorToInt(59 * speedpart);
			levelEase.Start(locY, (int)locY, (int)(90 * speedpart));
			turn = false;
			if (quickUpDown == 1)
			{
				SetAnim("forwardup");
				smokeVer = 2;
			}
			else
			{
				smokeVer = 1;
			}
		}
	}

	/// <summary>
	/// Same timing as DoQuickTurn, but it hands over to the roof phase instead, without the lance
	/// swing or duck line.
	/// </summary>
	private void DoQuickRoofTurn()
	{
		locY = levelEase.FrameEvent();
		if (time == (int)(8 * speedpart))
		{
			SetAnim("turndone");
			SetDir(-dir);
		}
		if (time > (int)(8 * speedpart))
		{
			DoIdleSmoke();
		}
		locX = turnEase.FrameEvent();
		if (time == (int)(30 * speedpart))
		{
			StartEngine2("DeanAttack", 1 / speedpart);
		}
		if (time == (int)(60 * speedpart))
		{
			speedX = 0;
			toX = 0;
			playStatus = "roof";
			time = Mathf.FloorToInt(59 * speedpart);
			levelEase.Start(locY, (int)locY, (int)(90 * speedpart));
			turn = false;
		}
	}

	/// <summary>
	/// Exhaust puffs every 10 frames from the two pipe offsets, mirrored by the facing direction.
	/// </summary>
	private void DoIdleSmoke()
	{
		if (time % 10 == 0)
		{
			os.effects.AddEffect("smoke4", 3, x - 66 * enemy.direction, y - 18, -dir, Random.Range(-0.6f, 0));
			os.effects.AddEffect("smoke4", 3, x + 18 * enemy.direction, y - 4, -dir, Random.Range(-0.6f, 0));
		}
	}

	/// <summary>
	/// Moves on when the closest player is within 320 px horizontally, or after 60 frames.
	/// </summary>
	private void DoWaitPlayer()
	{
		locY = levelEase.FrameEvent();
		DoIdleSmoke();
		if (Mathf.Abs(player.locX - x) < 320 || time > 60)
		{
			playStatus = "introplay";
			time = 0;
		}
	}

	private void DoIntroPlay()
	{
		if (time == 1)
		{
			SetAnim("turndone");
		}
		if (time == 30)
		{
			StartForward();
		}
	}

	/// <summary>
	/// The wobble is scaled by 0.1 and by inPart, then added to the base position.
	/// </summary>
	private void DoBoing(float inPart = 1)
	{
		x = locX + boingX.FrameEvent() * 0.1f * inPart;
		y = locY + boingY.FrameEvent() * 0.1f * inPart;
	}

	/// <summary>
	/// Each loop is returned only if its flag is on, so calling this twice does no harm.
	/// </summary>
	private void StopLoops()
	{
		if (trafficLoopOn)
		{
			trafficLoopOn = false;
			snd.ReturnEnemyLoop(trafficLoop, true);
			trafficLoop = null;
		}
		if (engineOn)
		{
			engineOn = false;
			snd.ReturnEnemyLoop(engineLoop, true);
			engineLoop = null;
		}
		if (engine2On)
		{
			engine2On = false;
			snd.ReturnEnemyLoop(engine2Loop, true);
			engine2Loop = null;
		}
	}

	/// <summary>
	/// Arrays are nulled after their members are killed, so a second Kill skips them; the leftWall
	/// check covers both walls.
	/// </summary>
	public override void Kill()
	{
		carframes = null;
		StopLoops();
		os.objectMoveCam = false;
		if (rocks != null)
		{
			for (int i = 0; i < rocksCount; i++)
			{
				rocks[i].Kill();
			}
			rocks = null;
		}
		if (platforms != null)
		{
			for (int i = 0; i < platformCount; i++)
			{
				platforms[i].Kill();
			}
			platforms = null;
		}
		if (cars != null)
		{
			for (int i = 0; i < carCount; i++)
			{
				cars[i].Kill();
			}
			cars = null;
		}
		if (leftWall != null)
		{
			leftWall.Kill();
			rightWall.Kill();
			leftWall = null;
			rightWall = null;
		}
		if (lance != null)
		{
			gfx.ReturnSubAnim(lance);
			lance = null;
		}
		base.Kill();
	}

	/// <summary>
	/// Cars move by speedX and wrap over 1050 px: right-moving cars past 8250 go back to 7200, and
	/// left-moving cars below 7272 go to 8322. Exhaust timing is staggered by index so cars don't
	/// puff on the same frame.
	/// </summary>
	private void DoCars()
	{
		if (cars == null)
		{
			return;
		}
		SpriteObject car;
		for (int i = 0; i < carCount; i++)
		{
			car = cars[i];
			car.SetPosX(car.x += car.speedX);
			if (car.speedX > 0)
			{
				if (car.x > 8250)
				{
					car.SetPosX(car.x -= 1050);
				}
			}
			else if (car.speedX < 0)
			{
				if (car.x < 7272)//7500 - 228
				{
					car.SetPosX(car.x += 1050);
				}
			}
			if ((time + i) % 5 == 1)
			{
				if (car.version == 0)
				{
					os.effects.AddEffect("smoke3", 4, car.x - car.direction * 100 + Random.Range(0, 6), car.y - 10 - Random.Range(0, 6));
				}
				else if (car.version == 3)
				{
					os.effects.AddEffect("smoke3", 4, car.x - car.direction * 50 + Random.Range(0, 6), car.y - 10 - Random.Range(0, 6));
				}
			}
		}
		// Traffic hits players only during play, not during the intro or dying.
		if (status == PLAY)
		{
			if (os.player != null)
			{
				CheckTrafficHit(os.player);
			}
			if (os.playerB != null)
			{
				CheckTrafficHit(os.playerB);
			}
		}
	}

	private void CheckTrafficHit(Player p)
	{
		// Only players at locY 424 or lower on screen, in the traffic lane, are hit.
		if (p.locY < 424)
		{
			return;
		}
		DoTraffickHit(p);
	}

	/// <summary>
	/// A dead player is marked not to revive. Otherwise the player is knocked toward the nearest
	/// landPosX at dist/45; for example, at 7760 the nearest is 7698, 62 px away, so speed is about
	/// 1.38 and dir is -1.
	/// </summary>
	private void DoTraffickHit(Player p)
	{
		if (p.health <= 0)
		{
			p.dontRevive = true;
			return;
		}
		int dir;
		float dist = 1000;
		float testDist;
		int num = 0;
		float speed;
		for (int i = 0; i < 4; i++)
		{
			testDist = Mathf.Abs(p.locX - landPosX[i]);
			if (testDist < dist)
			{
				dist = testDist;
				num = i;
			}
		}
		speed = dist / 45f;
		if (landPosX[num] > p.locX)
		{
			dir = 1;
		}
		else
		{
			dir = -1;
		}
		os.effects.AddEffect("smoke2", 4, p.locX - 16, p.locY - 24);
		p.SetHit(dir, speed, -5, 60, false, Hurt.Source.hostile, true);
		if (Time.time - hornTime > 5)
		{
			hornTime = Time.time;
			snd.PlayLevelGameSound("TruckHorn");
		}
	}

	/// <summary>
	/// Spawns at height 200 around x, offset by GetRandomNumber() * 8 - 4. rockNr cycles 0 to 7 to
	/// index rockPos, while % 4 keeps the spawn among rocks 0 to 3.
	/// </summary>
	private void StartRock()
	{
		rocks[rockNr % 4].Start(x - 4 + os.GetRandomNumber() * 8, 200);
		rockNr++;
		if (rockNr > 7)
		{
			rockNr = 0;
		}
	}

	private void StartRockHit(int inNr)
	{
		// Reads hitRocks before DoRoof increments it, so the rock position and platform inNr refer
		// to the same entry.
		rocks[rocksCount - 1].StartHit(hitRockPos[hitRocks], 200);
		platforms[inNr].Start((int)(95 * speedpart));
	}

	/// <summary>
	/// Updates every rock and platform. An active rock trails smoke while above 304 and kicks the
	/// closest player away from its x on contact.
	/// </summary>
	private void DoRocks()
	{
		EnemyDeanRock rock;
		for (int i = 0; i < rocksCount; i++)
		{
			rock = rocks[i];
			if (rock.FrameEvent(speedpart))
			{
				if (time % 6 == 0 && rock.status == "play" && rock.y < 304)
				{
					os.effects.AddEffect("smoke4", 3, rock.x + Random.Range(-6f, 6f), rock.y - Random.Range(4f, 16f), Random.Range(-0.3f, 0.3f), rock.speedY / 2);
				}
				if (status == PLAY)
				{
					if (CheckPlayerHit(rock.x, rock.y, 16, 16))
					{
						float dir;
						if (player.locX > rock.x)
						{
							dir = 1;
						}
						else
						{
							dir = -1;
						}
						if (os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * dir, player.locY - 20, 2, -2)))
						{
							os.effects.AddEffect("smoke3", 4, player.locX - 16, player.locY - 24);
							os.AddLandEffect((int)rock.x, (int)rock.y, 1, true, true);
						}
					}
				}
			}
		}
		for (int j = 0; j < platformCount; j++)
		{
			platforms[j].FrameEvent();
		}
	}

	/// <summary>
	/// Switching to idle also resets the lance to idle, unless restartAnim is set.
	/// </summary>
	public override void SetAnim(string inVer, bool restartAnim = false)
	{
		base.SetAnim(inVer, restartAnim);
		if (inVer == "idle" && !restartAnim)
		{
			SetLanceAnim("lidle");
		}
	}

	/// <summary>
	/// A null name hides the lance; any other name must be a key in anims.
	/// </summary>
	private void SetLanceAnim(string inVer)
	{
		if (inVer == null)
		{
			lance.so.SetActive(false);
		}
		else
		{
			if (!lance.so.isActive)
			{
				lance.so.SetActive(true);
			}
			lance.SetAnimArray(anims[inVer]);
		}
	}

	/// <summary>
	/// On frame 1 the body moves to the effects layer, explodes, and starts a 180-frame drop to
	/// 384, while the loops stop and the lance hides. Voice cues follow at frames 10, 30 and 80.
	/// </summary>
	protected override void DoDying()
	{
		base.DoDying();
		DoRocks();
		DoCars();
		if (time == 1)
		{
			enemy.SetLayer("Effects");
			enemy.SetSortingOrder(0);
			os.StartBigExplosion(x + 30 * dir, y - 30, 1);
			speedX = 0;
			speedY = 0;
			landEaseY = new Easing();
			landEaseY.Start(y, 384, 180);
			StopLoops();
			SetLanceAnim(null);
		}
		if (time == 10)
		{
			snd.PlayLevelGameSound("ZoeyHurt1", x - os.GetPlayerCenterX());
		}
		if (time == 80)
		{
			snd.PlayLevelGameSound("ZoeyHurt2", x - os.GetPlayerCenterX());
		}
		if (time == 30)
		{
			snd.PlayLevelGameSound("DeanThrottle", x - os.GetPlayerCenterX());
		}

		// An explosion every 16 frames; the last argument is true only on every third one before
		// frame 140.
		if (time % 16 == 0)
		{
			os.StartBigExplosion(x + Random.Range(-20, 20) + 30 * dir, y + Random.Range(-20, 20) - 30, 1, speedX * dir, speedY, "Enemies1", time % 48 == 0 && time < 140);
		}
		// Drift speeds up by 0.04 per frame in the facing direction while y follows the drop
		// easing.
		if (time > 0)
		{
			speedX = speedX + 0.04f;
			SetPos(x + speedX * dir, landEaseY.FrameEvent());
		}
	}
}
