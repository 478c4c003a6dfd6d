/*
 * Runs a boss that fights in three stages across a fixed arena, driven once per frame by
 * FrameEvent. The outer status handles entrance, intro, play and dying, and during play a second
 * playStatus string picks one Do method per frame. Stage 1 keeps the boss behind a shelter that
 * only bombs, throwables and checkhit can damage. Breaking the shelter starts stage 2, where the
 * boss hops between six spots and throws or shoots, and dropping below half health starts stage 3,
 * which adds dynamite volleys. A pool of dynamites and a single missile are updated every frame
 * whatever the status, so thrown objects keep flying during other actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyRandy : Enemy2 {

	/// <summary>
	/// Last y at which the closest player stood on ground; cover, shot and throw choices compare
	/// against it, so it keeps its old value while the player is airborne.
	/// </summary>
	float playerGroundY;
	float lastTalk;
	/// <summary>
	/// Frame count at which the current shelter idle ends and the shoot-or-throw choice is made.
	/// </summary>
	int waitTime;

	SpriteObject shelter;

	/// <summary>
	/// Fixed pool used round-robin by StartDynamite; if more than dynamiteCount are live, the
	/// oldest slot is reused.
	/// </summary>
	Dynamite[] dynamites;
	int dynamiteCount = 15;
	int dynamiteNr;
	/// <summary>
	/// Frames per tumble frame, indexed by bounceVer (0 slow, 1 fast).
	/// </summary>
	int[] dynamiteFrameSpeed = new int[] { 10, 5 };
	int[] dynamiteFrameStartSpeed = new int[] { 8, 2 };
	Sprite[] dynamiteSprites;
	/// <summary>
	/// Pixels from a dynamite's y to its lowest point for each of the ten dynamiteSprites frames,
	/// used when snapping it onto the floor.
	/// </summary>
	int[] dynamiteFrameBottom =	{ 8, 7, 2, 7, 8, 7, 2, 6, 2, 0 };
	int dynamiteStartNr;
	Sprite[] fuseSprites;
	/// <summary>
	/// Tumble frames on which a slow dynamite may not come to rest; the frame keeps advancing until
	/// another one is reached.
	/// </summary>
	List<int> dynamiteNoStopFrames = new List<int>()
	{
		0,4
	};

	/// <summary>
	/// Frames left of the hit flash on shelter and boss; DoPlay restores normal colour when it
	/// reaches zero.
	/// </summary>
	int shelterHurt;
	int shelterHealth;
	int startShelterHealth;

	Missile[] missiles;

	/// <summary>
	/// A value type, so code that copies an element out of dynamites must write changes back
	/// through dynamites[d]; the sprite, fuse and easing fields are shared object references.
	/// </summary>
	struct Dynamite {
		public bool isActive;
		public SpriteObject sprite;
		public SpriteObject fuse;
		public int bounceVer;
		public int frameTime;
		public bool animate;
		public bool tostop;
		public float bounceY;
		public string status;
		public int fuseTime;
		public Easing fuseEaseX;
		public Easing fuseEaseY;
		public int bounces;
	};

	struct Missile {
		public SpriteObject sprite;
		public SpriteObject flame;
		public float y;
		public Boing boing;
	}	

	/// <summary>
	/// 1 means shelter, 2 means free movement after the shelter breaks, 3 means below half health
	/// with dynamite volleys.
	/// </summary>
	int stageNr = 1;
	/// <summary>
	/// Six x,y pairs forming a ring: indexes 0 to 2 run down the left column (y 224, 288, 352) and
	/// 3 to 5 run back up the right column.
	/// </summary>
	int[] positions = new int[] {
		6252, 224, 6204, 288, 6252, 352,
		6524, 352, 6556, 288, 6524, 224
	};
	int position;
	/// <summary>
	/// +1 or -1; GoToNextPos flips it after posRuns moves so the boss changes direction around the
	/// ring.
	/// </summary>
	int posDir = 1;


	float maxSpeed = 2f;
	float acceleration = .15f;
	Easing jumpEase;
	int jumpSpeed = 25;
	int jumpHeight = -40;

	float locY;

	string statusAfter;

	float lastCloseAttack;
	float lastShoot;
	float lastThrow;
	int posRuns = 8;
	int shots;

	int talkHit;
	int talkAttack;
	int talkPreAttack;
	int stepNr;

	/// <summary>
	/// Registers sounds, emoticon offsets and animations, builds the shelter, dynamite pool and
	/// missile, and leaves the boss waiting for the player to enter.
	/// </summary>
	public EnemyRandy (Main inMain) {
		SetEnemyVars (inMain, 6400, 224, "EnemyRandy", null, false, 3, 60, 0);
		SetHurtControl(128);
		SetIntroMoveIn(0, 100, 0, 48);
		SetTellEnemiesMyHealth(false);

		snd.AddLevelClip("Goalie_taunt", "Audio/Enemies/Enemies/Goalie_taunt");
		snd.AddLevelClip("Goalie_hitgranade", "Audio/Enemies/Enemies/Goalie_hitgranade");
		snd.AddLevelClip("Fuse", "Audio/Enemies/Enemies/Fuse");
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip("Bounce", "Audio/Effects/Effects/Bounce");
		snd.AddLevelClipsFromId ("law");

		snd.AddLevelClip("Attack1" + enemyVersion, voiceAddress + "Attack1");
		snd.AddLevelClip("Attack2" + enemyVersion, voiceAddress + "Attack2");
		snd.AddLevelClip("Attack3" + enemyVersion, voiceAddress + "Chase1");
		snd.AddLevelClip("Attack4" + enemyVersion, voiceAddress + "Chase2");
		snd.AddLevelClip("ThrowMany", voiceAddress + "Throwing");
		snd.AddLevelClip("Win" + enemyVersion, voiceAddress + "Win");
		for (int i = 1; i <= 5; i++) {
			snd.AddLevelClip("Hit" + i + enemyVersion, voiceAddress + "Hit" + i);
			snd.AddLevelClip("PreAttack" + i, voiceAddress + "PreAttack" + i);
		}

		string adress = "Audio/Enemies/Natasha/";
		snd.AddLevelClip("rollerbladesStep1bounty", adress + "rollerblades_bentag1");
		snd.AddLevelClip("rollerbladesStep2bounty", adress + "rollerblades_bentag2");
		snd.AddLevelClip("rollerbladesStep3bounty", adress + "rollerblades_bentag3");
		snd.AddLevelClip("rollerbladesStep4bounty", adress + "rollerblades_bentag4");
		snd.AddLevelClip("rollerbladesJumpbounty", adress + "rollerblades_hoppar");
		snd.AddLevelClip("rollerbladesBrakebounty", adress + "rollerblades_inbromsning");
		snd.AddLevelClip("rollerbladesLandbounty", adress + "rollerblades_landar");

		SetPlayerStartPos(6240, 352, 1);
		SetHiddenRect(new Rect(6085, 68, 64, 300));
		SetEntranceRect(new Rect((int)6102, (int)128, (int)1000, 256));

		// The emoPos indices match the frame numbers used in the animation tables below.
		SetEmoticonVars(0, -48, 200);
		emoPos[0] = new Vector2(-1, -43);
		emoPos[1] = new Vector2(-1, -43);
		emoPos[2] = new Vector2(-1, -43);
		emoPos[3] = new Vector2(-1, -43);
		emoPos[4] = new Vector2(-1, -43);
		emoPos[5] = new Vector2(-1, -43);
		emoPos[6] = new Vector2(-2, -52);
		emoPos[7] = new Vector2(-1, -45);
		emoPos[8] = new Vector2(-19, -22);
		emoPos[9] = new Vector2(-14, -11);
		emoPos[10] = new Vector2(0, -47);
		emoPos[11] = new Vector2(7, -42);
		emoPos[12] = new Vector2(21, -29);
		emoPos[13] = new Vector2(19, -10);
		emoPos[14] = new Vector2(-1, -43);
		emoPos[15] = new Vector2(-4, -31);
		emoPos[16] = new Vector2(-4, -31);
		emoPos[17] = new Vector2(-3, -44);
		emoPos[19] = new Vector2(-1, -43);
		emoPos[20] = new Vector2(8, -42);
		emoPos[21] = new Vector2(3, -43);
		emoPos[22] = new Vector2(-4, -33);
		emoPos[23] = new Vector2(-1, -43);
		emoPos[24] = new Vector2(-1, -43);
		emoPos[25] = new Vector2(-1, -43);
		emoPos[26] = new Vector2(-1, -47);
		emoPos[27] = new Vector2(3, -36);
		emoPos[28] = new Vector2(-3, -32);
		emoPos[29] = new Vector2(-1, -43);
		emoPos[30] = new Vector2(-1, -43);
		emoPos[31] = new Vector2(-1, -43);
		emoPos[32] = new Vector2(6, -42);
		emoPos[33] = new Vector2(9, -40);
		emoPos[34] = new Vector2(8, -39);
		emoPos[35] = new Vector2(-7, -33);
		emoPos[36] = new Vector2(-7, -33);
		emoPos[37] = new Vector2(-7, -33);
		emoPos[38] = new Vector2(-7, -33);
		emoPos[39] = new Vector2(0, -37);
		emoPos[40] = new Vector2(-1, -42);
		emoPos[41] = new Vector2(-1, -43);
		emoPos[42] = new Vector2(-1, -43);
		emoPos[43] = new Vector2(-1, -43);
		emoPos[44] = new Vector2(-1, -43);
		emoPos[45] = new Vector2(-4, -31);
		emoPos[46] = new Vector2(-4, -31);
		emoPos[47] = new Vector2(-4, -31);
		emoPos[48] = new Vector2(1, -35);
		emoPos[49] = new Vector2(9, -35);
		emoPos[50] = new Vector2(9, -35);
		emoPos[58] = new Vector2(-3, -43);
		emoPos[59] = new Vector2(10, -40);
		emoPos[79] = new Vector2(-4, -31);
		emoPos[80] = new Vector2(-4, -31);
		emoPos[81] = new Vector2(0, -37);
		emoPos[82] = new Vector2(0, -47);
		emoPos[83] = new Vector2(0, -47);
		emoPos[84] = new Vector2(0, -47);
		emoPos[89] = new Vector2(1, -46);

		status = "waitEntrance";

		// Each table lists a frame number followed by a frame count.
		anims.Add ("intro", new int[] { 82, 18, 83, 10, 89, 18, 83, 10 });
		anims.Add ("exitintro", new int[] { 84, 10, 29, 10, 23, 10, 900, 1000 });
		anims.Add ("idle", new int[] { 0, 30, 1, 12, 24, 40 });
		anims.Add ("run", new int[] { 1, 10, 2, 20, 1, 10, 0, 10, 3, 10, 4, 10, 3, 10, 0, 40 });
		anims.Add ("stop", new int[] { 7, 8, 5, 1000 });		
		anims.Add ("startjump", new int[] { 2, 1000 });
		anims.Add ("jump", new int[] { 26, 1000 });
		anims.Add ("jumpdown", new int[] { 7, 1000 });
		anims.Add ("land", new int[] { 27, 10, 2, 10, 24, 10, 900, 1000 });
		anims.Add ("throw", new int[] { 14, 5, 31, 5, 30, 10, 32, 5, 33, 8, 34, 5, 2, 5, 900, 1000 });
		anims.Add ("throwmany", new int[] { 14, 5, 19, 10, 58, 20, 59, 5, 34, 5, 2, 5, 900, 1000 });
		anims.Add ("shoot", new int[] { 23, 5, 29, 5, 35, 5, 36, 15, 37, 8, 38, 5, 39, 5, 40, 5, 41,5, 42, 5, 43, 10, 44, 5, 29, 5, 23, 5, 900, 1000 });
		anims.Add ("closeattack", new int[] { 19, 10, 21, 5, 20, 5, 21, 1000 });
		anims.Add ("cover", new int[] { 24, 10, 17, 1000 });
		anims.Add ("endcover", new int[] { 24, 10, 900, 1000 });

		anims.Add ("shelterthrow", new int[] { 47, 8, 48, 6, 49, 5, 50, 7, 46, 7, 45, 1000 });
		anims.Add ("shelteridle", new int[] { 45, 15, 79, 15, 80, 15 });
		anims.Add ("shelterturn", new int[] { 46, 1000 });
		anims.Add ("sheltershoot", new int[] { 28, 10, 15, 40, 16, 10, 22, 10, 28, 10, 45, 1000 });
		anims.Add ("toshelter", new int[] { 17, 10, 81, 1000 });
		anims.Add ("endshelter", new int[] { 81, 10, 17, 10, 900, 1000 });

		anims.Add ("dying", new int[] { 11, 125, 12, 10, 13, 1000 });

		SetAnimAndStatus ("intro");
		animate = true;
		SetDir (-1);
		enemy.SetPos (x, y);
		enemy.SetLayer ("Enemies2");
		jumpEase = new Easing();
		SetHitSize (40, 40, 50);

		// The shelter is placed just left of the boss's spawn x, before SetPos moves the boss to
		// 6460; DoToShelter later runs him back to 6400.
		shelter = new SpriteObject(main, "shelter", frames[54], (int)x - 3, (int)y, null, "Level", 10, 1f, 1f, true);		
		dynamiteSprites = gfx.GetSpriteFrames(frames, new int[] { 71, 72, 73, 74, 75, 76, 77, 78, 53, 52 });
		dynamites = new Dynamite[dynamiteCount];
		for (int i = 0; i<dynamiteCount; i++) {
			Dynamite tDyn = new Dynamite();
			tDyn.sprite = new SpriteObject (main, "dynamite");
			tDyn.fuse = new SpriteObject (main, "fuse");
			tDyn.fuseEaseX = new Easing ();
			tDyn.fuseEaseY = new Easing ();
			dynamites[i] = tDyn;
		}
		fuseSprites = gfx.GetSpriteFrames(frames, new int[] { 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70 });

		SetPos(6460, y);		

		missiles = new Missile[1];
		for (int i = 0; i<1; i++) {
			Missile tMissile = new Missile ();
			tMissile.sprite = new SpriteObject (main, "missile", frames [18], 0, 0, null, "Enemies2", 0, 1f, 1f, false);
			tMissile.flame = new SpriteObject (main, "flame", frames [85], 0, 0, null, "Enemies2", -1, 1f, 1f, false);
			tMissile.boing = new Boing (.01f, 1f);
			missiles[i] = tMissile;
		}
		enemyHealthbar.UpdateHealthbarVersion (6);
	}

	/// <summary>
	/// Order matters: time is incremented before the status handlers, so a handler that sets time
	/// to 0 or below sees its first frame as 1 or negative on the next call.
	/// </summary>
	public override bool FrameEvent () {
		DoHurtControlFrameEvent();
		time ++;
		CheckHitFlash();
		PanVoice();
		player = os.GetClosestPlayer(x, y);

		if (status == Enemy2.PLAY) {
			DoPlay();
		} else if (status == "startPlay") {
			DoStartPlay();
		} else if (status == "waitEntrance") {
			DoWaitEntrance();
		} else if (status == "intro") {
			DoIntro();
		} else if (status == "dying") {
			DoDying();
		}

		// Runs after the status handlers so projectiles keep moving during any action, including
		// dying.
		DoDynamites();
		DoMissiles();
		return base.FrameEvent ();
	}

	void DoStartPlay () {
		// Runs only on the first frame: makes the boss invulnerable until DoToShelter finishes,
		// switches to play and sets the shelter's health pool scaled by the difficulty modifier.
		if (time == 1) {
			SetCanBeHurt(false);
			lastTalk = Time.time;
			status = Enemy2.PLAY;
			SetAnimAndStatus ("exitintro", "toshelter");
			shelterHealth = (int)(main.gameValues.GetEnemyHP ("RandyShelter")*healthModifier);
			startShelterHealth = shelterHealth;
		}
		UpdateAnim();
	}

	/// <summary>
	/// Runs each play frame: fades the shelter hit flash, pushes players off the shelter in stage
	/// 1, records the player's floor and dispatches on playStatus.
	/// </summary>
	void DoPlay () {
		if (shelterHurt > 0) {
			shelterHurt--;
			if (shelterHurt == 0) {
				gfx.SetNormalColor(shelter.renderer);
				gfx.SetNormalColor(enemy.renderer);
			}
		}
		if (stageNr == 1) CheckShelterHurt();
		if (player.status == "ground") playerGroundY = player.locY;
		// When CheckShot is true and health is no longer positive, the action is not run and time
		// is decremented to cancel this frame's increment, so the current action stays frozen.
		if (!CheckShot() || health > 0) {
			if (playStatus == "run") {
				DoRun ();
			} else if (playStatus == "stop") {
				DoStop ();
			} else if (playStatus == "jump") {
				DoJump ();
			} else if (playStatus == "shoot") {
				DoShoot ();
			} else if (playStatus == "idle") {
				DoIdle ();
			} else if (playStatus == "land") {
				DoLand ();
			} else if (playStatus == "cover") {
				DoCover ();
			} else if (playStatus == "throw") {
				DoThrow ();
			} else if (playStatus == "throwmany") {
				DoThrowMany ();
			} else if (playStatus == "closeattack") {
				DoCloseAttack ();
			} else if (playStatus == "shelteridle") {
				DoShelterIdle ();
			} else if (playStatus == "shelterthrow") {
				DoShelterThrow ();
			} else if (playStatus == "sheltershoot") {
				DoShelterShoot ();
			} else if (playStatus == "shelterturn") {
				DoShelterTurn ();
			} else if (playStatus == "toshelter") {
				DoToShelter ();
			} else if (playStatus == "endshelter") {
				DoEndShelter ();
			}

			UpdateAnim ();
		} else {
			time --;
		}
		enemy.SetPos (x, y - yOffset);
		enemyHealthbar.BossFrameEvent();
	}

	/// <summary>
	/// Picks the next spot on the ring, or with next false re-targets the current one, then jumps
	/// if the height differs or runs if only x differs. Example: from position 0 (6252,224) with
	/// posDir 1, position becomes 1 (6204,288); y differs, so StartJump.
	/// </summary>
	void GoToNextPos (bool next = true) {
		if (next) {
			position += posDir;
			if (position > 5) {
				position = 0;
			} else if (position < 0) {
				position = 5;
			}
			posRuns --;
			if (posRuns < 1) {
				// Sets the next reversal to come after 5 plus a scaled random number of moves.
				posRuns = 5+(int)(os.GetRandomNumber()*5);
				posDir = -posDir;
			}
		}
		toX = positions[position*2];
		toY = positions[position*2+1];
		if (toY != y) {
			StartJump();
		} else if (toX != x) {
			StartRun();
		} else {
			// Already at the target, so advance to the following spot; DoCover relies on this by
			// calling with next false every frame.
			GoToNextPos(true);
		}
	}

	/// <summary>
	/// Sets up a jump arc of jumpSpeed frames up and jumpSpeed frames down, with linear drift
	/// toward the target. Example: from (6252,224) to (6204,288), speedX = 48/50 = 0.96 (dir is -1)
	/// and speedY = 64/50 = 1.28.
	/// </summary>
	void StartJump () {

		if (toX > x) {
			SetDir (1);
		} else {
			SetDir (-1);
		}
		locY = y;
		SetAnimAndStatus ("startjump", "jump");
		// A negative start holds the crouch frame for 10 frames before DoJump moves anything.
		time = -10;
		jumpEase.Start (0, jumpHeight, jumpSpeed, false, false, true);
		speedX = Mathf.Abs (toX-x)/(jumpSpeed*2);
		speedY = (toY-y)/(jumpSpeed*2);
		os.AddLandEffect2((int)x, (int)y, dir, true, true);
		// During the jump the boss is drawn on Enemies1; DoJump moves him back to Enemies2 on
		// landing.
		enemy.SetLayer ("Enemies1");
		snd.PlayLevelGameSound("rollerbladesJumpbounty", x-os.GetPlayerCenterX (), 1);
	}

	/// <summary>
	/// At time 0 the arc starts, at jumpSpeed the easing reverses to bring the offset back to 0,
	/// and at jumpSpeed*2 the position is snapped to the exact target to remove rounding drift.
	/// </summary>
	void DoJump () {
		if (time < 0) return;
		if (time == 0) {
			SetAnim ("jump");
		}
		if (time == jumpSpeed) {
			jumpEase.Start (jumpHeight, 0, jumpSpeed, false, true, false);
			SetAnim ("jumpdown");
		}
		locY += speedY;
		SetPos (x+speedX*dir, locY+jumpEase.FrameEvent ());
		if (time == jumpSpeed*2) {
			SetPos (toX, toY);
			os.AddLandEffect2((int)x, (int)y, dir, true, true);
			snd.PlayLevelGameSound("rollerbladesLandbounty", x-os.GetPlayerCenterX (), 1);
			SetAnimAndStatus ("land");
			// Dropping to a lower floor shakes the camera harder (5) than jumping up (2).
			os.BounceCam (1, speedY > 0 ? 5 : 2);
			enemy.SetLayer ("Enemies2");
		}
	}

	public override void PlayersDead () {
		if (!voice.IsPlaying ()) {
			PlayVoice ("Win" + enemyVersion, true, true, null);
		}
	}
		
	/// <summary>
	/// Only speaks when a player was hit, no line is playing and the boss has more than 10% health;
	/// cycles Hit1 to Hit5.
	/// </summary>
	void CheckSayHit () {
		if (!os.AnyPlayerGotHit()) return;
		if (!voice.IsPlaying() && health > startHealth*.1f) {
			talkHit ++;
			if (talkHit > 5) talkHit = 1;
			PlayVoice("Hit" + talkHit + enemyVersion, true, true, null);
		}
	}

	/// <summary>
	/// After 30 frames of landing, picks the next action by stage. In stage 2 a throw is allowed
	/// once health fraction times 4 seconds have passed since the last one, for example 2 seconds
	/// at half health.
	/// </summary>
	void DoLand () {
		if (time >= 30) {
			LookAtPlayer();
			if (stageNr == 2 && Time.time > lastThrow + (health/(startHealth*1f))*4) {
				StartThrow ();
			} else if (stageNr == 3 && (position == 0 || position == 5 || position == 2 || position == 3)) {
				SetDir (position == 0 || position == 2 ? 1 : -1);
				StartThrowMany ();
			} else if (Mathf.Abs(playerGroundY - y) < 16) {
				StartCover (120);
			} else {
				StartIdle();
			}
		}
	}

	void StartRun () {
		if (toX > x) {
			SetDir (1);
		} else {
			SetDir (-1);
		}
		SetAnimAndStatus ("run");
	}
	/// <summary>
	/// Accelerates by acceleration per frame until speedX reaches maxSpeed, with dust every fifth
	/// frame while speeding up. Within 50 px of the target he brakes; otherwise a close attack or,
	/// after 20 frames, a shot may interrupt the run.
	/// </summary>
	void DoRun () {
		if (speedX < maxSpeed) {
			speedX += acceleration;
			if (time%5 == 1) os.AddLandEffect2((int)x, (int)y, dir, true, true);
		}
		SetPos (x+speedX*dir, y);
		if (Mathf.Abs(toX-x) < 50) {
			snd.PlayLevelGameSound("rollerbladesBrakebounty", x-os.GetPlayerCenterX (), 1);
			SetAnimAndStatus ("stop");
		} else if (CheckCloseAttack(50, 30, -15, 0)) {
			StartCloseAttack("run");
		} else if (time > 20 && CheckShootPlayers ("run")) {
			return;
		} 
		// Step sounds play on frames 1 and 50, cycling through four clips.
		if (time == 1 || time == 50) {
			stepNr ++;
			if (stepNr > 4) stepNr = 1;
			snd.PlayLevelGameSound("rollerbladesStep"+stepNr+"bounty", x-os.GetPlayerCenterX(), 1);
		}
	}

	void SayAttack () {
		if (!voice.IsPlaying()) {
			talkAttack ++;
			if (talkAttack > 4) talkAttack = 1;
			PlayVoice("Attack" + talkAttack + enemyVersion, false, true, null);
		}
	}

	/// <summary>
	/// Does nothing if the last close attack began less than 2 seconds ago, so callers keep their
	/// current action; inStatus is the action to resume afterwards.
	/// </summary>
	void StartCloseAttack (string inStatus="idle") {
		if (Time.time < lastCloseAttack + 2) return;
		statusAfter = inStatus;
		SetAnimAndStatus ("closeattack");
		lastCloseAttack = Time.time;
		SayAttack();
	}

	/// <summary>
	/// Keeps gliding toward toX while speed remains, lands the kick on frame 10 if the player is
	/// within 50 px horizontally and 30 px vertically, then resumes at frame 28.
	/// </summary>
	void DoCloseAttack () {
		if (speedX > 0) {
			x = os.LimitSmoothTo(speedX, x, toX, 6f, 0.2f);
			enemy.SetPosX(x);
		}
		if (time == 10) {
			float dist = Mathf.Abs(x-player.locX);
			float heightDif = Mathf.Abs(y-player.locY);
			if (dist < 50 && heightDif < 30) {
				os.DoBeHurt (new Hurt.Melee("kick", player.locX-10*dir, y-20f, 4f, -3f, null, true));
			}
		}
		if (time >= 28) {
			ContinueFromStatusAfter();
		}
	}

	/// <summary>
	/// A null or unknown statusAfter falls to the default case and starts idling; statusAfter is
	/// cleared so a stale value cannot leak into a later action.
	/// </summary>
	void ContinueFromStatusAfter () {
		switch (statusAfter) {
		default:
		case ("idle"): StartIdle(); break;
		case ("run"): StartRun(); break;
		}
		statusAfter = null;
	}
	/// <summary>
	/// Eases x toward toX and snaps once within half a pixel, then covers if the player shares the
	/// floor or idles otherwise.
	/// </summary>
	void DoStop () {
		if (time < 50 && time%5 == 0) os.AddLandEffect2((int)x, (int)y, 1, true, true);
		x = os.LimitSmoothTo(maxSpeed, x, toX, 6f, .2f);
		if (Mathf.Abs(toX - x) < .5f) {
			x = toX;
			LookAtPlayer();
			if (Mathf.Abs(playerGroundY - y) < 16) {
				StartCover(120);
			} else {
				StartIdle();
			}
		}
		enemy.SetPosX(x);
	}

	/// <summary>
	/// Sets time negative so the cover lasts inWaitTime frames and ends when time reaches 0.
	/// </summary>
	void StartCover (int inWaitTime=50) {
		SetAnimAndStatus ("cover");
		time = -inWaitTime;
	}
	/// <summary>
	/// In the last 40 frames before time 0 the boss may break cover to shoot. CheckIfShootable
	/// rejects hits during cover. Past frame 10, GoToNextPos(false) re-targets, and since he
	/// already stands there it moves on to the next spot.
	/// </summary>
	void DoCover () {
		if (time > -40 && CheckShootPlayers("idle")) return;
		if (time == 0) {
			SetAnim ("endcover");
		} else {
			if (CheckCloseAttack(50, 30, -15, 0)) {
				StartCloseAttack ("idle");
			}
			if (time > 10) GoToNextPos(false);
		}
	}

	/// <summary>
	/// Records lastThrow so DoLand's stage-2 throw cooldown counts from here.
	/// </summary>
	void StartThrow () {
		LookAtPlayer();
		lastThrow = Time.time;
		SetAnimAndStatus ("throw");
		SayPreAttack();
	}
	/// <summary>
	/// Releases one dynamite on frame 24 with random forward and upward speed, set to land on the
	/// player's last floor, then covers for 160 frames.
	/// </summary>
	void DoThrow () {
		if (time == 10) snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX ());
		if (time == 24) StartDynamite (x+30*dir, y-50f, 1f+3f*os.GetRandomNumber(), -1f-os.GetRandomNumber()*3, playerGroundY, 160);
		if (time >= 60) {
			StartCover (160);
		}
	}

	/// <summary>
	/// Speaks at most once every 8 seconds and never over another line, cycling PreAttack1 to
	/// PreAttack5.
	/// </summary>
	void SayPreAttack () {
		if (voice.IsPlaying()) return;
		if (Time.time > lastTalk + 8f) {
			lastTalk = Time.time;
			talkPreAttack ++;
			if (talkPreAttack > 5) talkPreAttack = 1;
			PlayVoice("PreAttack" + talkPreAttack, true, true, null);
		}
	}

	void StartThrowMany () {
		SetAnimAndStatus ("throwmany");
		SayPreAttack();
	}
	/// <summary>
	/// On frame 34 throws eight dynamites, two at each of the upper floors and several at the
	/// lowest, with fuses 30 frames apart (160 to 370), so they go off one after another. The speed
	/// set depends on whether the boss stands on the top floor (y below 288).
	/// </summary>
	void DoThrowMany () {
		float tX = x+20*dir;
		float tY = y-35;
		if (time == 30) {
			snd.PlayLevelGameSound("ThrowMany", x-os.GetPlayerCenterX (), 1);
		}
		if (time == 34) {
			if (y < 288f) {
				StartDynamite (tX, tY, 1.5f, -1f, 224, 160);
				StartDynamite (tX, tY, 2f, -3f, 224, 190);
				StartDynamite (tX, tY, 3f, -3f, 224, 220);
				StartDynamite (tX, tY, 3.2f, -4f, 288, 250);
				StartDynamite (tX, tY, 4.3f, -3f, 288, 280);
				StartDynamite (tX, tY, 3f, -5f, 352, 310);
				StartDynamite (tX, tY, 1.5f, -2f, 352, 340);
				StartDynamite (tX, tY, .8f, -1, 352, 370);
			} else {
				StartDynamite (tX, tY, .5f, -5f, 224, 160);
				StartDynamite (tX, tY, 2f, -5f, 224, 190);
				StartDynamite (tX, tY, 4f, -5f, 224, 220);
				StartDynamite (tX, tY, 4f, -4f, 288, 250);
				StartDynamite (tX, tY, 4.2f, -5f, 288, 280);
				StartDynamite (tX, tY, 3f, -5f, 352, 310);
				StartDynamite (tX, tY, 2f, -2f, 352, 340);
				StartDynamite (tX, tY, .8f, -1, 352, 370);
			}
		}

		if (time >= 50) {
			StartCover (320);
		}
	}

	/// <summary>
	/// The pause shrinks with shelter health: 160 frames when intact, 100 at half and 40 when
	/// nearly broken.
	/// </summary>
	void StartShelterIdle () {
		StartValue("shelteridle");
		waitTime = 40+(int)((shelterHealth/(startShelterHealth*1f))*120);
	}


	/// <summary>
	/// Turns to face the player 20 frames before the choice. At waitTime he shoots if he has fired
	/// fewer than two missiles in a row, the player stands on the top floor (224) and is not in
	/// cover; otherwise he throws and the shot count resets.
	/// </summary>
	void DoShelterIdle () {
		if (time == waitTime-20) {
			if ((player.locX < x && dir == 1) || (player.locX > x && dir == -1)) {
				SetAnimAndStatus ("shelterturn");
			}
		} else if (time == waitTime) {
			if (shots < 2 && playerGroundY == 224 && !player.PlayerInCover()) {
				SetAnimAndStatus ("sheltershoot");
				shots ++;
			} else {
				snd.PlayGameSound("Swoosh", x-os.GetPlayerCenterX ());
				SetAnimAndStatus ("shelterthrow");
				shots = 0;
				SayPreAttack();
			}
		}
	}

	/// <summary>
	/// After the 10-frame turn, flips direction and restarts the idle with time set 10 frames
	/// before the choice, which skips the turn check at waitTime-20.
	/// </summary>
	void DoShelterTurn () {
		if (time >= 10) {
			SetDir (-dir);
			StartShelterIdle();
			time = waitTime-10;
		}
	}

	/// <summary>
	/// Fires the missile on frame 49 and returns to shelter idle on frame 79.
	/// </summary>
	void DoShelterShoot () {
		if (time == 49) {
			snd.PlayLevelGameSound("LAW", x-os.GetPlayerCenterX (), 1);
			StartMissile (x+18*dir, y-22, dir);
			os.effects.AddEffect ("gunfire3", 4, x-15*dir, y-29, 0, 0, -dir, null, "Effects", 0);
		}
		if (time >= 79) StartShelterIdle();
	}

	/// <summary>
	/// On frame 13 throws one dynamite with a 220-frame fuse. If the player is on the top floor,
	/// speed grows with distance (150 px gives 0.2 + 1.5 = 1.7); otherwise it is random. While the
	/// shelter has more than 60% health, throws aimed at the top floor are set to land on the 288
	/// floor.
	/// </summary>
	void DoShelterThrow () {
		if (time == 13) {
			float tSpeedX;
			float explodeY = playerGroundY;
			if (explodeY == 224) {
				tSpeedX = .2f+Mathf.Abs(player.locX-x)/100;
			} else {
				tSpeedX = 1+5*os.GetRandomNumber();
			}
			if (explodeY == 224 && shelterHealth > startShelterHealth*.6f) {
				explodeY = 288;
			}
			StartDynamite (x+35*dir, y-40f, tSpeedX, -1f-os.GetRandomNumber()*2, explodeY, 220);
		}
		if (time >= 40) {
			StartShelterIdle();
		}
	}

	/// <summary>
	/// Clears horizontal speed so a following run starts accelerating from zero.
	/// </summary>
	protected void StartIdle () {
		speedX = 0;
		StartValue("idle");
		waitTime = (30+(int)(Random.value*30));
	}
	/// <summary>
	/// May shoot after 10 frames, may close-attack during the first 20 frames, and leaves for the
	/// next spot from frame 20 onward.
	/// </summary>
	void DoIdle () {
		if (time > 10 && CheckShootPlayers("idle")) return;
		if (time < 20) {
			if (CheckCloseAttack(50, 30, -15, 0)) {
				StartCloseAttack ("idle");
			}
		} else {
			GoToNextPos();
		}
	}

	/// <summary>
	/// The shot cooldown is the health fraction times 6 seconds (6 seconds at full health, 3 at
	/// half). Player A is checked before player B.
	/// </summary>
	bool CheckShootPlayers (string inStatusAfter) {
		if (Time.time - lastShoot >= (health/(startHealth*1f))*6) {
			if (os.playerOnA && CheckShoot (os.player, inStatusAfter)) return true;
			if (os.playerOnB && CheckShoot (os.playerB, inStatusAfter)) return true;
		}
		return false;
	}
	/// <summary>
	/// Fires only if the player is within 40 px vertically and not behind the boss; a player at the
	/// same x counts as in front.
	/// </summary>
	bool CheckShoot (Player player, string inStatusAfter) {
		if (Mathf.Abs(player.locY -y) <= 40 && !(dir == -1 && player.locX > x) && !(dir == 1 && player.locX < x)) {
			statusAfter = inStatusAfter;
			StartShoot();
			return true;
		}
		return false;
	}

	/// <summary>
	/// After 40 frames of the intro exit, runs to x 6400 over 60 frames, plays the take-cover
	/// animation at 90, and at 110 starts the shelter loop and becomes vulnerable.
	/// </summary>
	void DoToShelter () {
		if (time == 40) {
			SetAnim ("run");
			easeX.Start (x, 6400, 60);
		}
		if (time > 40) {
			SetPos (easeX.FrameEvent (), y);
		}
		if (time == 90) {
			SetAnim ("toshelter");
		}
		if (time >= 110) {
			StartShelterIdle();
			SetCanBeHurt (true);
		}
	}

	/// <summary>
	/// Moves to stage 2, changes the hit box and healthbar style, and resets lastThrow so the first
	/// stage-2 throw waits a full cooldown.
	/// </summary>
	void StartEndShelter () {
		enemyHealthbar.UpdateHealthbarVersion(4);
		SetAnimAndStatus ("endshelter");
		stageNr = 2;
		SetHitSize (10, 10, 40);
		lastThrow = Time.time;
		SayAttack();
	}

	/// <summary>
	/// Swaps the shelter to three broken frames with debris on frame 10, then leaves for the first
	/// spot on frame 50. playStatus stays endshelter until GoToNextPos starts a jump or run.
	/// </summary>
	void DoEndShelter () {
		switch (time) {
		case 1:
			shelter.SetSprite(frames[55]); break;
		case 10:
			shelter.SetSprite(frames[56]);
			os.flyingObjects.StartDebrisExplosion(2, x - 20, x + 20, y - 30, y, 2);
			break;
		case 20:
			shelter.SetSprite(frames[57]); break;
		case 50:
			GoToNextPos(false); break;
		default: break;
		}
	}

	void StartShoot () {
		SetAnimAndStatus("shoot");
	}

	/// <summary>
	/// Any leftover glide decays by 4% per frame. The missile fires on frame 29 with camera recoil,
	/// and lastShoot is only updated when the shot ends on frame 100.
	/// </summary>
	void DoShoot () {
		if (speedX > 0) {
			speedX *= .96f;
			x = os.LimitSmoothTo(speedX, x, toX, 6f, .2f);
			enemy.SetPosX (x);
		}
		if (time == 29) {
			snd.PlayLevelGameSound("LAW", x-os.GetPlayerCenterX (), 1);
			StartMissile (x+12*dir, y-22, dir);
			os.BounceCam (-dir, 3);
			os.effects.AddEffect ("gunfire3", 4, x-18*dir, y-28, 0, 0, -dir, null, "Effects", 0);
		} else if (time == 70) {
			snd.PlayLevelGameSound("LAWReload", x-os.GetPlayerCenterX (), 1);
		} else if (time >= 100) {
			lastShoot = Time.time;
			ContinueFromStatusAfter();
		}
	}

	/// <summary>
	/// Restarts the single pooled missile, so firing again replaces any missile still in flight.
	/// The boing starts at -6 to give a vertical wobble around y.
	/// </summary>
	void StartMissile (float inX, float inY, int inDir) {
		Missile tMissile = missiles[0];
		tMissile.sprite.SetActive(true);
		tMissile.flame.SetActive(true);
		tMissile.sprite.SetPos(inX, inY);
		tMissile.sprite.SetDir(inDir);
		tMissile.sprite.time = 0;
		tMissile.flame.SetPos(inX-10*dir, inY);
		tMissile.flame.SetDir(inDir);
		tMissile.boing.Start (-6);
		// Written through the array because tMissile is a copy of the struct and assigning its y
		// would be lost.
		missiles[0].y = inY;
		tMissile.sprite.SetLayer("Enemies2");
		tMissile.flame.SetLayer("Enemies2");
		tMissile.flame.animTime = 0;
	}
	/// <summary>
	/// Moves a live missile with growing speed (0.05 + time/7 px per frame: 1.05 at frame 7, 5.05
	/// at frame 35), wobbles it around its start y, trails smoke every second frame, and explodes
	/// it on a wall 4 px ahead or on contact with a player.
	/// </summary>
	void DoMissiles () {
		Missile tMissile = missiles[0];
		if (tMissile.sprite.isActive) {
			tMissile.sprite.time ++;
			SpriteObject tSprite = tMissile.sprite;
			SpriteObject tFlame = tMissile.flame;
			float tY = tMissile.y + tMissile.boing.FrameEvent ();

			tFlame.animTime ++;
			if (tFlame.animTime >= 3) {
				tFlame.animNr ++;
				if (tFlame.animNr >= 4) tFlame.animNr = 0;
				tFlame.SetSprite (frames[85+tFlame.animNr]);
			}
			float tSpeedX = (.05f+tSprite.time/7f)*tSprite.direction;
			tSprite.SetPos(tSprite.x+tSpeedX, tY);
			tFlame.SetPos(tFlame.x+tSpeedX, tY);
			// After 15 frames the missile and flame move to the Effects layer.
			if (tSprite.time == 15) {
				tSprite.SetLayer("Effects");
				tFlame.SetLayer("Effects");
			}
			if (tSprite.time%2 == 0) {
				os.effects.AddEffect ("smoke4", 4, tSprite.x, tSprite.y, Random.Range(-.2f, .2f), Random.Range(-.6f, 0), 1, null, "Enemies1", 0);
			}

			bool hitWall = os.IsLocWall (tSprite.x+4*tSprite.direction, tSprite.y);
			if (hitWall || os.CheckPointCollidePlayers (tSprite.x, tSprite.y)) {
				tSprite.SetActive (false);
				tFlame.SetActive (false);
				os.StartBigExplosion(new Hurt.Bomb(tSprite.x, tSprite.y, 100, Hurt.Source.hostile, Hurt.Target.everyone, hitWall ? 30: -1), 1, -tSprite.direction, 0, "Effects", true);
				CheckSayHit();
			}
		}
	}

	/// <summary>
	/// Fills the next pool slot and advances the ring index. dynamiteStartNr alternates 0 and 1 so
	/// consecutive throws start with different bounce styles. inSpeedX is given relative to facing
	/// and multiplied by dir.
	/// </summary>
	void StartDynamite (float inX, float inY, float inSpeedX, float inSpeedY, float inBounceY, int inFuseTime=180) {
		SpriteObject tSprite = dynamites[dynamiteNr].sprite;

		dynamiteStartNr ++;
		if (dynamiteStartNr > 1) dynamiteStartNr = 0;

		dynamites[dynamiteNr].isActive = true;
		dynamites[dynamiteNr].bounceY = inBounceY;
		dynamites[dynamiteNr].animate = true;
		dynamites[dynamiteNr].tostop = false;
		dynamites[dynamiteNr].status = "throw";
		dynamites[dynamiteNr].bounceVer = dynamiteStartNr;
		// Random.Range with ints excludes the upper bound, giving 2 to 10 frames per tumble frame.
		dynamites[dynamiteNr].frameTime = Random.Range(2, 11);
		dynamites[dynamiteNr].fuseTime = inFuseTime;
		dynamites[dynamiteNr].bounces = 0;

		tSprite.x = inX;
		tSprite.y = inY;
		tSprite.speedX = inSpeedX*dir;
		tSprite.speedY = inSpeedY;
		tSprite.time = 0;
		tSprite.bounce = 0;
		tSprite.animNr = 0;
		tSprite.animTime = 0;
		tSprite.SetDir (dir);
		tSprite.SetSprite (dynamiteSprites[0]);
		tSprite.SetActive(true);

		dynamiteNr ++;
		if (dynamiteNr >= dynamiteCount) dynamiteNr = 0;
	}

	/// <summary>
	/// Updates each live dynamite: throw state covers tumbling, gravity, wall and floor bounces;
	/// fuse state burns down and explodes. tDynamite is a copy taken at the start of the iteration,
	/// so writes go through dynamites[d] while reads of tDynamite see the values from that moment.
	/// </summary>
	void DoDynamites () {

		for (int d=0; d<dynamiteCount; d++) {
			Dynamite tDynamite = dynamites[d];
			SpriteObject tSprite = tDynamite.sprite;

			if (tDynamite.isActive) {
				// The fuse counts down from the throw onward, not just after the dynamite settles.
				dynamites[d].fuseTime --;

				// With the default 160-frame fuse this fires on the first frame; longer fuses play
				// it when their countdown passes 159.
				if (dynamites[d].fuseTime == 159) {
					snd.PlayLevelGameSound("Fuse", tSprite.x-os.GetPlayerCenterX (), 1);
				}

				
				tSprite.time ++;

				if (tDynamite.status == "throw") {

					if (tDynamite.animate) {
						tSprite.animTime ++;
						if (tSprite.animTime >= tDynamite.frameTime) {
							// Once combined speed drops below 0.6 on a frame other than 0 or 4,
							// the dynamite lies down on frame 8 (flipped if it was on frames 0 to
							// 3) and stops tumbling.
							if (Mathf.Abs (tSprite.speedX)+Mathf.Abs (tSprite.speedY) < .6f && !dynamiteNoStopFrames.Contains(tSprite.animNr)) {
								if (tSprite.animNr < 4) tSprite.SetDir (-tSprite.direction);
								tSprite.animNr = 8;
								dynamites[d].animate = false;																
							} else {
								tSprite.animTime = 0;
								tSprite.animNr ++;
								if (tSprite.animNr > 7) {
									tSprite.animNr = 0;
								}
							}
							tSprite.SetSprite (dynamiteSprites[tSprite.animNr]);
						}
					}

					tSprite.speedY += .12f;					

					tSprite.x += tSprite.speedX;
					tSprite.y += tSprite.speedY;

					// Side walls of the arena: the dynamite is clamped and rebounds at 80% of its
					// horizontal speed.
					if (tSprite.x < 6176) {
						tSprite.x = 6176;
						tSprite.speedX *= -.8f;
						tSprite.SetDir (-tSprite.direction);
					} else if (tSprite.x > 6606) {
						tSprite.x = 6606;
						tSprite.speedX *= -.8f;
						tSprite.SetDir (-tSprite.direction);
					}

					int tBottom = dynamiteFrameBottom[tSprite.animNr];

					// Ground is only tested once the dynamite is falling and within 10 px above
					// its target floor, so it passes through floors above its target.
					if (tSprite.speedY > 0 && tSprite.y >= tDynamite.bounceY-10) {
						if (os.IsLocGround ((int)tSprite.x, (int)tSprite.y+tBottom, false)) {
							dynamites[d].bounces ++;
							// Rounds the bottom down to the 16 px tile grid; for example a bottom
							// at 357 gives 352.
							int groundTop = ((int)((tSprite.y+tBottom)/16))*16;
							tSprite.speedY *= .3f;
							tSprite.speedX *= .8f;
							if (tDynamite.animate) {
								float totSpeed = Mathf.Abs (tSprite.speedX)+Mathf.Abs (tSprite.speedY);
								int tSign = tSprite.speedX > 0 ? 1 : -1;
								if (totSpeed > 1) snd.PlayLevelGameSound("Bounce", tSprite.x-os.GetPlayerCenterX (), 1);
								// While tumbling, the damped speed is split between forward and
								// up. Example: falling at (2, 3) damps to (1.6, 0.9), total 2.5;
								// style 1 gives (1.5, -1.0) and style 0 gives (0.75, -1.75).
								if (tDynamite.bounceVer == 1) {
									tSprite.speedX = totSpeed*.6f*tSign;
									tSprite.speedY = -(totSpeed*.4f);
								} else {
									tSprite.speedX = totSpeed*.3f*tSign;
									tSprite.speedY = -(totSpeed*.7f);									
								}
							} else {
								// Lying dynamite halves its bounces and switches to the fuse state
								// once combined speed drops below 0.2.
								tSprite.speedX *= .5f;
								tSprite.speedY = -tSprite.speedY*.5f;
								if (Mathf.Abs(tSprite.speedX)+Mathf.Abs(tSprite.speedY) < .2f) {
									tSprite.animNr = 9;
									tSprite.SetSprite(dynamiteSprites[9]);
									dynamites[d].status = "fuse";
									tDynamite.fuse.animTime = 0;
									tDynamite.fuse.animNr = 0;
									tDynamite.fuse.SetPos (tSprite.x-12*tSprite.direction, tSprite.y-2);
									tDynamite.fuse.SetActive (true);
									tBottom = dynamiteFrameBottom[tSprite.animNr];
									// The fuse easings run for the remaining fuse time, drifting
									// the spark along the stick while it burns.
									dynamites[d].fuseEaseX.Start(-tSprite.direction*12, -tSprite.direction*6, tDynamite.fuseTime, true, false, false);
									dynamites[d].fuseEaseY.Start(0, 5, tDynamite.fuseTime, false, false, true);
								}
							}
							dynamites[d].bounceVer ++;
							// Styles alternate per bounce, falling back to 0 (slow frames) once
							// combined speed is under 1.5.
							if (dynamites[d].bounceVer > 1 || Mathf.Abs (tSprite.speedX)+Mathf.Abs (tSprite.speedY) < 1.5f) dynamites[d].bounceVer = 0;
							dynamites[d].frameTime = dynamiteFrameSpeed[dynamites[d].bounceVer];
							tSprite.y = groundTop-tBottom;
						}
					} else if (tSprite.speedY < 0 && tDynamite.bounces > 1 && os.IsLocGround ((int)tSprite.x, (int)tSprite.y+tBottom, false)) {
						tSprite.y = ((int)( (tSprite.y+tBottom)/16))*16-tBottom;
					}								
					tSprite.UpdatePos ();
				} else if (tDynamite.status == "fuse") {
					SpriteObject tFuse = tDynamite.fuse;
					tFuse.animTime ++;
					// The spark follows the stick with the eased offsets and steps through 11
					// frames every 4 frames.
					tFuse.SetPos (tSprite.x + tDynamite.fuseEaseX.FrameEvent() + 3, tSprite.y - 2 + tDynamite.fuseEaseY.FrameEvent());
					if (tFuse.animTime%4 == 0) {
						tFuse.animNr++;
						if (tFuse.animNr >= 11) tFuse.animNr = 0;
						tFuse.SetSprite(fuseSprites[tFuse.animNr]);
					}


					// A fuse that ran out during the throw phase explodes as soon as the dynamite
					// settles, because the count is already at or below zero.
					if (dynamites[d].fuseTime <= 0) {
						os.StartBigExplosion(new Hurt.Bomb(tSprite.x, tSprite.y-15, 100, Hurt.Source.hostile, Hurt.Target.everyone, -1, true), 1, 0, 0, "Effects", true);
						tSprite.SetActive (false);
						tFuse.SetActive (false);
						dynamites[d].isActive = false;
						CheckSayHit ();
					}					
				}			
			}
		}
	}
	/// <summary>
	/// Kill checks missiles for null first, so this releases the missile sprites once.
	/// </summary>
	void KillMissiles () {
		Missile tMissile = missiles[0];
		tMissile.flame.Kill ();
		tMissile.sprite.Kill ();
		tMissile.flame = null;
		tMissile.sprite = null;
		missiles = null;		
	}

	void KillDynamites () {
		for (int d=0; d<dynamiteCount; d++) {
			Dynamite tDynamite = dynamites[d];
			tDynamite.sprite.Kill ();
			tDynamite.sprite = null;
			tDynamite.fuse.Kill ();
			tDynamite.fuse = null;
			tDynamite.fuseEaseX = null;
			tDynamite.fuseEaseY = null;
		}
		dynamites = null;
	}

	/// <summary>
	/// Switches animation and resets time; playStatus takes inPlayStatus when given, otherwise the
	/// animation name.
	/// </summary>
	protected void StartValue (string inAnim, string inPlayStatus=null) {
		if (inPlayStatus != null) {
			playStatus = inPlayStatus;
		} else {
			playStatus = inAnim;
		}
		SetAnim (inAnim);
		time = 0;
	}

	/// <summary>
	/// In stage 1 all damage goes to the shelter: a 5-frame flash while it holds, and
	/// StartEndShelter once it reaches zero, showing the boss bar full. In later stages the base
	/// class takes the damage and dropping below half health moves stage 2 to stage 3.
	/// </summary>
	protected override bool DoGetHurt (string inVer, int inVal=0, int tDir=0) {
		if (status == "killed" || status == "dying") return false;
		if (stageNr == 1) {
			shelterHealth -= inVal;
			score.AddDamage(killSource, inVal);
			if (shelterHealth > 0) {
				shelterHurt = 5;
				gfx.SetHitColor(shelter.renderer);
				gfx.SetHitColor(enemy.renderer);
				enemyHealthbar.Show (shelterHealth/(startShelterHealth*1f), x, y-healthbarY, true);
			} else {
				shelterHurt = 0;
				gfx.SetNormalColor(shelter.renderer);
				gfx.SetNormalColor(enemy.renderer);
				StartEndShelter ();
				enemyHealthbar.Show (1, x, y-healthbarY, true);
			}

		} else {
			base.DoGetHurt (inVer, inVal);
			if (stageNr == 2 && health < startHealth*.5f) {
				stageNr = 3;
			}
		}
		// Shared hurt fraction across shelter and boss: shelter 0 of 100 with health 50 of 100
		// gives 0.25.
		float hurtPercentage = ((shelterHealth+health)/((startShelterHealth+startHealth)*1f));
		os.SetBountyHurt("bounty", hurtPercentage);

	
		return true;
	}

	void CheckShelterHurt () {
		if (os.playerOnA) CheckShelterHurtPlayer (os.player);
		if (os.playerOnB) CheckShelterHurtPlayer (os.playerB);
	}

	/// <summary>
	/// Pushes away from the boss a living player who is in play, between y 157 and 224 and within
	/// 50 px of the boss horizontally.
	/// </summary>
	void CheckShelterHurtPlayer (Player inPlayer) {
		if (!inPlayer.InPlay (false, true)) return;
		if (inPlayer.health <= 0) return;
		if (inPlayer.locY > 224) return;
		if (inPlayer.locY < 157) return;
		if (inPlayer.locX < x-50) return;
		if (inPlayer.locX > x+50) return;
		inPlayer.SetHit (inPlayer.locX > x ? 1 : -1, 2, -2, 20, false, Hurt.Source.hostile, false);
	}

	/// <summary>
	/// Immune during the intro; in stage 1 only bomb, throwable and checkhit damage reaches
	/// DoGetHurt.
	/// </summary>
	public override bool CheckBeHurt (Hurt.Standard inHurt) {
		if (status == "intro") return false;
		if (stageNr == 1 && (inHurt.type != "bomb" && inHurt.type != "throwable" && inHurt.type != "checkhit")) {
			return false;
		}
		return base.CheckBeHurt (inHurt);
	}

	public override bool CheckIfShootable () {
		if (status == "intro") return false;
		if (playStatus == "cover") return false;
		return base.CheckIfShootable ();
	}

	/// <summary>
	/// The null checks let Kill run more than once without touching released pools or the shelter.
	/// </summary>
	public override void Kill () {
		if (dynamites != null) KillDynamites ();
		if (missiles != null) KillMissiles ();
		if (shelter != null) {
			shelter.Kill ();
			shelter = null;
		}
		base.Kill ();
	}

}
