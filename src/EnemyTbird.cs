/*
 * Runs a jetpack boss that moves between two x positions and a column of y stops, firing a rifle
 * shot at each stop and, once damaged enough, Stinger missiles. FrameEvent runs once per frame and
 * dispatches on status; during play, DoPlay dispatches again on playStatus. Each Start method sets
 * playStatus, resets the shared time counter and starts easings, which the matching Do method then
 * advances, and StartNextPlatform is the hub that picks the next step. The states write only
 * locX/locY, and DoBoing turns these into x/y by adding bob and recoil. Remaining health sets both
 * the stage and the speedup that shortens most timings.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyTbird : Enemy2 {

	float acceleration = 0.02f;
	float maxSpeedY = 1.4f;


	bool useJet = true;
	protected LaserSight laserSight;
	int jetTime, jetNr;
	Sprite[] jetSprites;
	SpriteObject jet1, jet2, diePack;
	Boing packBoingX, packBoingY, boingX, boingY;
	Easing moveEaseX, moveEaseY;
	float locX, locY;
	int camWidth, camHeight;
	/// <summary>
	/// Index into platformX, flipped between 0 and 1 on each side change; it starts at 1, so the
	/// first side move targets 7690.
	/// </summary>
	int platformXNr=1;
	int[] platformX = new int[2] {7690, 8020}; 
	/// <summary>
	/// Starts at -1 so that the first step (dirY of 1) lands on index 0 of platformY.
	/// </summary>
	int platformYNr=-1;
	int[] platformY;
	int commentNr;

	/// <summary>
	/// Frame indices the falling jetpack cycles through while dying, advanced in DoDying.
	/// </summary>
	int[] packFrames = new int[8] {22, 23, 32, 33, 34, 35, 36, 37};
	float maxYspeed;
	
	Boing smokeX = new Boing(0.8f, 1f), smokeY = new Boing(0.9f, 1f);
	int smokeTime;
	bool recoil;
	float recoilX;
	List<Stinger> stingerIdleList, stingerUseList;
	/// <summary>
	/// Kept equal to stingerUseList.Count; every add or remove in the use list updates it.
	/// </summary>
	int stingerUseLength;
	AudioSource engineLoop;
	bool engineOn;
	float vol;
	float pan = 0.55f, pitch = 1f;
	Easing partY;
	int missileNr;
	int stageNr=1;
	/// <summary>
	/// Number of platform steps in stage 3 between missile volleys.
	/// </summary>
	int missileNext=8;
	bool kickOn;
	int kickTime, dirY=1;
	int moveSideToY = 30;

	int speedup;
	int checkDirTime;
	float lastTalk;
	
	public EnemyTbird(Main inMain) {
		SetEnemyVars(inMain, 8020, 120, "EnemyTbird", null, false, 3, 70, 0f);
		SetHurtControl(128f);
		SetIntroMoveIn(0, 200, 0, 0);
		noAim = true;


		// sound
		snd.AddLevelClip("EnemyM82", "Audio/Enemies/Enemies/Pounder");
		snd.AddLevelClip("M82", "Audio/Weapons/Pounder");
		snd.AddLevelClip("ThumperReload", "Audio/Weapons/ThumperReload");
		snd.AddLevelClip("Stinger", "Audio/Enemies/Enemies/StingerFire");
		snd.AddLevelClip("StingerLoop", "Audio/Enemies/Enemies/StingerLoop");
		snd.AddLevelClip("Jetpack", "Audio/Enemies/Jetpack/Jetpack");
		// comments
		for (int n=1; n<=8; n++) {
			// Registers Comment1 to Comment8; StartNextPlatform cycles commentNr over the same
			// range.
			snd.AddLevelClip("Comment"+n+enemyVersion, voiceAddress+"Comment"+n);
		}


		landOnDeath = false;

		SetEmoticonVars(0f, -50f, 200);
		SetPlayerStartPos(7660, 416, DirR);
		SetHiddenRect(new Rect(7516, 0, 64, 512));
		SetEntranceRect(new Rect(7516+6, 0, 1000, 512));

		// locX/locY hold the position without bob or recoil; DoBoing derives x/y from them each
		// frame.
		locX = x;
		locY = y;
		camWidth = os.camWidth/2;
		camHeight = os.camHeight/2;

		status = "waitEntrance";

		emoPos[0] = new Vector2(-1, -52);
		emoPos[1] = new Vector2(-1, -52);
		emoPos[2] = new Vector2(-1, -52);
		emoPos[3] = new Vector2(-1, -52);
		emoPos[4] = new Vector2(-1, -52);
		emoPos[5] = new Vector2(-1, -52);
		emoPos[6] = new Vector2(-1, -52);
		emoPos[7] = new Vector2(-1, -52);
		emoPos[8] = new Vector2(-1, -52);
		emoPos[9] = new Vector2(-1, -52);
		emoPos[10] = new Vector2(-1, -52);
		emoPos[11] = new Vector2(-1, -52);
		emoPos[12] = new Vector2(-1, -52);
		emoPos[13] = new Vector2(-1, -52);
		emoPos[14] = new Vector2(-1, -52);
		emoPos[15] = new Vector2(-7, -53);
		emoPos[16] = new Vector2(-7, -53);
		emoPos[17] = new Vector2(-7, -53);

		emoPos[28] = new Vector2(-1, -50);
		emoPos[29] = new Vector2(-1, -50);
		emoPos[30] = new Vector2(-1, -50);


		anims.Add("intro", new int[8] {0,8, 1,8, 2,8, 3,8} );
		anims.Add("idle", new int[8] {0,8, 1,8, 2,8, 3,8} );
		anims.Add("forward", new int[2] {4, 1000} );
		anims.Add("backward", new int[2] {5, 1000} );
		anims.Add("reload", new int[12] {8,10,9,8,10,20,9,14,8,10,0,1000} );
		anims.Add("shoot", new int[4] {6,12,7, 1000} );
		anims.Add("missileaim", new int[12] {8,10,9,8,12,8,13,8,14,8,15,1*1000} );
		anims.Add("missileshoot", new int[16] {16,8,17,8,15,20,14,8,13,8,12,8,9,8,8, 1000} );
		anims.Add("dying", new int[8] {18,8,19,8,20,8,21,8} );
		// The four frame/duration pairs add up to 36 frames (2+14+10+10), the same length DoKick
		// waits before clearing kickOn.
		anims.Add("kick", new int[10] {28,2,29,14,30,10,28,10, 900, 1000} );

		jetSprites = gfx.GetEffectFrames(new int[3] {254, 255, 256});
		jet1 = new SpriteObject(main, "jet", jetSprites[0], -2, -2, enemy.GetTransform(), "Enemies2", -100);
		jet2 = new SpriteObject(main, "jet", jetSprites[0], -7, -2, enemy.GetTransform(), "Enemies2", -90);
		jet1.SetActive(true);
		jet2.SetActive(true);
		platformY = new int[]{186, 250, 314, 380, 424};
		boingX = new Boing(0.0001f, 1f);
		boingX.Start(-16);
		boingY = new Boing(0.0005f, 1f);
		boingY.Start(8);
		partY = new Easing(0);
		partY.Start(10, 10, 1, false, false, false);
		UpdateJetPos();


		easeX = new Easing(0f);
		moveEaseX = new Easing(0f);
		moveEaseY = new Easing(0f);

		SetAnim("intro");
		animate = true;
		SetDir(DirL);

		enemy.SetPos(x, y);
		enemy.SetLayer("Enemies1");

		stingerIdleList = new List<Stinger>();
		stingerUseList = new List<Stinger>();
		// Three Stingers are created up front; StartStinger creates more only when this idle pool
		// is empty.
		for (int n=0; n<3; n++) {
			stingerIdleList.Add(new Stinger(main, new Sprite[4] {frames[24], frames[25], frames[26], frames[27]}));
		}
		smokeX.Start(-3);
		smokeY.Start(-1);

		SetHitSize(10, 10, 60);

		laserSight = new LaserSight();
		laserSight.Init(main, enemy.GetTransform(), 33, -28);
		laserSight.SetLayer("Enemies1", 2);

		diePack = new SpriteObject(main, "diepack");
		packBoingX = new Boing(0.003f, 1f);
		packBoingY = new Boing(0.005f, 1f);
		packBoingY.Start(30);
		packBoingX.Start(20);

	}
	public override bool FrameEvent() {
		DoHurtControlFrameEvent();
		time++;
		CheckHitFlash();
		PanVoice();

		// The target is re-picked every frame, before any state code reads player.
		player = os.GetClosestPlayer(x, y, true);

		if (status == PLAY) {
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
		// Runs outside the status dispatch, so missiles already in flight keep moving while the
		// boss is dying.
		DoStingers();
		
		return base.FrameEvent();
	}
	protected override void DoIntro() {
		if (!engineOn) {
			engineLoop = snd.StartEnemyLoop("Jetpack", 0, "level", 1f);
			// The loop starts silent, and GoEngine fades it in on later frames.
			engineLoop.volume = 0;
			engineOn = true;
		} else {
			GoEngine();
		}
		// Scales the horizontal bob to a tenth during the intro.
		DoBoing(0.1f);
		enemy.SetPos(x, y);
		DoJet();
		base.DoIntro();
	}

	void DoStartPlay() {
		// Acts on the first frame after status becomes startPlay, since FrameEvent increments time
		// before dispatching.
		if (time == 1) {
			if (!engineOn) {
				engineLoop = snd.StartEnemyLoop("Jetpack", 0, "level", 1f);
				engineLoop.volume = 0;
				engineOn = true;
			}
			status = PLAY;
			useJet = true;
			StartNextPlatform();
		}
		UpdateAnim();
	}
	

	void DoPlay() {

		float prevX = x;
		float prevY = y;
		if (recoil) {
			DoRecoil();
		}
		if (kickOn) {
			DoKick();
		}
		DoBoing();
		if (playStatus == "nextplatform") {
			DoNextPlatform();
		} else if (playStatus == "shoot") {
			DoShoot();
		} else if (playStatus == "hunt") {
			DoHuntPlayer();
		} else if (playStatus == "changeSideMoveUp") {
			DoChangeSideMoveUp();
		} else if (playStatus == "moveside") {
			DoMoveSide();
		} else if (playStatus == "shootMissile") {
			DoShootMissile();
		}

		// Speed is taken from the frame's change in position, because the states move locX/locY
		// through easings rather than through velocities.
		speedX = x-prevX;
		speedY = y-prevY;
		// Movement animations are skipped while a kick, a shot, a reload or a missile animation
		// has to play out.
		if (!kickOn && playStatus != "shoot" && animVer != "reload" && animVer != "missileaim" && animVer != "missileshoot") {
			if ((speedX > 0.5f && dir == DirR) || (speedX < -0.5f && dir == DirL)) {
				SetAnim("forward", false);
				UpdateJetPos();
			} else if ((speedX > 0.5f && dir == DirL) || (speedX < -0.5f && dir == DirR)) {
				SetAnim("backward", false);
				UpdateJetPos();
			} else {
				SetAnim("idle", false);
				UpdateJetPos();
			}
		}
		DoJet();
		enemy.SetPos(x, y);

		UpdateAnim();
		enemyHealthbar.BossFrameEvent();
		GoEngine();
		CheckShot();

		
		
	}
	bool CheckStartKick() {
		if (kickOn) {
			return false;
		}
		float distX = Mathf.Abs(x-player.locX);
		float distY = Mathf.Abs(y-player.locY);
		// Starts a kick only when the player is within 30 on both axes; the kickOn check above
		// keeps a running kick from being restarted.
		if (distX < 30 && distY < 30) {
			LookAtPlayer();
			StartKick();
			return true;
		}
		return false;
	}
	void StartKick() {
		kickTime = 0;
		kickOn = true;
		SetAnim("kick", false);
		snd.PlayGameSound("Swoosh", (x-os.GetPlayerCenterX()), 1f);
	}
	void DoKick() {
		kickTime++;
		// The hit is tested once, on the first kick frame, with a 35 range, a little wider than
		// the 30 that started the kick.
		if (kickTime == 1) {
			float distX = Mathf.Abs(x-player.locX);
			float distY = Mathf.Abs(y-player.locY);
			if (distX < 35 && distY < 35) {
				os.DoBeHurt(new Hurt.Melee("kick", player.locX-10f*(float)dir, y-20f, 3, -4));
				os.effects.ShowSpriteFrame(frames[31], 4, x+17f*(float)dir, y-3, 0f, 0f, dir);
			}
		}
		if (kickTime >= 36) {
			kickOn = false;
		}
	}
	void GoEngine() {
		if (engineOn) {
			// Offsets from the camera centre; the sum of the two absolute offsets is the distance
			// fed to the volume curve.
			float tX = x-(((float)os.camX/myRes)+(float)camWidth);
			float tY = y-((float)os.camY+(float)camHeight);
			float dist = Mathf.Abs(tX)+Mathf.Abs(tY);
			float tvol = snd.GetDistanceVolume(dist, 700f, 0.8f, 0);
			// Once out of range, volume drops to zero at once instead of fading.
			if (tvol <= 0) {
				vol = 0f;
			}

			float tpan = tX/400;
			// Only values beyond plus or minus 1 are cut back to plus or minus 0.6, so with tX of
			// 200 the pan is 0.5, and with tX of 500 it is 0.6.
			if (tpan > 1) {
				tpan = 0.6f;
			}
			if (tpan < -1) {
				tpan = -0.6f;
			}
			// Falling speed lowers the pitch and rising raises it: speedY of -2 gives 0.9.
			float tpitch = 0.8f+speedY*-0.05f;
			vol = os.SmoothTo(vol, tvol, 10, 0.2f);
			pitch = os.SmoothTo(pitch, tpitch, 10, 0.2f);
			pan = os.SmoothTo(pan, tpan, 10, 0.2f);
			engineLoop.pitch = pitch;
			engineLoop.volume = vol;
			engineLoop.panStereo = pan;
		}
	}
	void StartRecoil() {
		recoil = true;
		// Eases recoilX to 50 against the facing direction; DoBoing adds recoilX to x.
		easeX.Start(recoilX, 50*-dir, 20, false, false, true);
	}
	void DoRecoil() {
		recoilX = easeX.FrameEvent();
		// Uses the shared time counter, so the 20 and 120 marks count from whichever state last
		// reset time, not from the shot.
		if (time == 20) {
			easeX.Start(recoilX, 0f, 100, false, false, false);
		}
		if (time == 120) {
			recoilX = 0f;
			recoil = false;
		}
	}
	void StartMoveSide() {
		// Turns to face x 7850 if facing away from it.
		if ((dir == DirR && x > 7850) || (dir == DirL && x < 7850)) {
			SetDir(-dir);
		}
		// Above y 300 the arc first goes to smaller y (locY-50), otherwise to larger y; DoMoveSide
		// reverses it halfway.
		if (y < 300) {
			moveSideToY = 50;
		} else {
			moveSideToY = -50;
		}
		
		playStatus = "moveside";
		time = 0;
		SetAnim("forward", false);

		platformXNr++;
		if (platformXNr > 1) {
			platformXNr = 0;
		}
		moveEaseX.Start(locX, platformX[platformXNr], 150-speedup, false, false, false);
		// The y leg takes half as long as the x move, so the out-and-back arc ends as the side
		// change finishes.
		moveEaseY.Start(locY, (int)locY-moveSideToY, 75-speedup/2, false, false, true);
	}
	void DoMoveSide() {
		locX = moveEaseX.FrameEvent();
		locY = moveEaseY.FrameEvent();
		if (time == 130-speedup) {
			LookAtPlayer();
		}
		if (time == 75-speedup/2) {
			moveEaseY.Start(locY, (int)locY+moveSideToY, 75-speedup/2, false, false, true);
		}
		// Kicks are only possible in the part of the arena with y above 300.
		if (y > 300) {
			CheckStartKick();
		}
		if (moveEaseX.IsDone()) {
			// Resets the arc height to its default of 30 before moving on.
			moveSideToY = 30;
			StartNextPlatform();
		}
	}
	void StartChangeSide() {
		playStatus = "changeSideMoveUp";
		time = 0;

		platformXNr++;
		if (platformXNr > 1) {
			platformXNr = 0;
		}
		toY = 144f;
		moveEaseX.Start(locX, platformX[platformXNr], 150-speedup, false, false, false);
		moveEaseY.Start(locY, (int)toY, 200-speedup*2, false, false, false);
	}
	void DoChangeSideMoveUp() {
		CheckStartKick();
		locY = moveEaseY.FrameEvent();
		// The x ease is advanced only once locY has climbed below 200, so the boss rises before
		// crossing.
		if (locY < 200f) {
			locX = moveEaseX.FrameEvent();
			if (moveEaseX.IsDone()) {
				// Resetting to -1 makes the next step land on platformY index 0.
				platformYNr = -1;
				maxYspeed = 0f;
				StartNextPlatform();
			}
		}
	}
	void StartNextPlatform(bool inMissile = true) {
		playStatus = "nextplatform";
		time = 0;
		SetAnim("idle", false);
		
		// Speedup grows from 0 at full health to 40 at none: at half health it is 40-20 = 20, and
		// later timings subtract it.
		speedup = 40-(int)((float)health/((float)startHealth*1f)*40f);
		maxYspeed = 0f;
		// From stage 2 on, the boss may fire missiles here; a call made after a missile passes
		// inMissile false, so two volleys never run back to back.
		if (stageNr > 1 & inMissile) {
			if (stageNr == 3) {
				missileNr++;
			}
			// Stage 3 fires every missileNext steps; stage 2 fires when it is heading down the
			// list (dirY 1) from the last stop.
			if ((missileNr >= missileNext) || ((stageNr == 2) && (dirY == 1) && (platformYNr >= platformY.Length-1))) {
				missileNr = 0;
				LookAtPlayer();
				playStatus = "shootMissile";
				time = 0;
				return;
			}
		}
		// Stage 3 steps one stop toward the player's y; a lower index means a smaller y, since
		// platformY is ascending.
		if (stageNr == 3) {
			float playerDiffY = player.locY-y;
			if (platformYNr == 0) {
				platformYNr = 1;
			} else if (platformYNr >= platformY.Length) {
				platformYNr = platformY.Length-2;
			} else  if (playerDiffY < 0) {
				platformYNr--;
			} else {
				platformYNr++;	
			}
		} else {
			platformYNr+= dirY;
		}
		// Running off either end of the list flips dirY, clamps the index and triggers a side
		// change instead of a stop.
		if (platformYNr < 0) {
			platformYNr = 0;
			dirY = 1;
			StartMoveSide();
			return;
		} else if (platformYNr >= platformY.Length) {
			dirY = -1;
			platformYNr = platformY.Length-1;

			StartMoveSide();
			return;
		} else if (platformYNr < platformY.Length) {
			toY = (float)platformY[platformYNr];
			easeY.Start(locY, (int)toY, 90-speedup, false, false, false);
		} else {
			StartChangeSide();
		}
		// Talks at most every 15 seconds; if a voice is busy, lastTalk is set so the next try
		// comes 3 seconds later.
		if (Time.time-lastTalk > 15f) {
			if (!voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()) {
				lastTalk = Time.time;
				commentNr++;
				if (commentNr > 8) {
					commentNr = 1;
				}
				PlayVoice("Comment"+commentNr+enemyVersion, true, true);
			} else {
				lastTalk = Time.time-15f+3f;
			}
		}
	}

	void DoNextPlatform() {
		CheckDir();
		locY = easeY.FrameEvent();
		// With speedup 20, the reload animation starts at 6, the shell drops at 15 and the laser
		// appears at 60, while the ease lasts 70.
		if (time == 10-(int)((float)speedup/5f)) {
			SetAnim("reload", false);
		} else if (time == 20-(int)((float)speedup/4f)) {
			snd.PlayGameSound("SniperReload", (x-os.GetPlayerCenterX()), 1f);
			os.flyingObjects.StartShell(2, (x+12*dir), y-23f, -(1.5f+Random.value*1f)*dir, -(1.5f+Random.value*2f)+speedY*0.5f);
		}

		// An odd speedup gives a fractional target here, so the laser is then switched on by
		// DoShoot at its first frame.
		if (time == (90d-(double)speedup*1.5d)) {
			laserSight.SetActive(true);
		}
		if (laserSight.isActive) {
			laserSight.FrameEvent();
		}

		if (easeY.IsDone()) {
			playStatus = "shoot";
			time = 0;
			// Eases partY to 0, so the vertical bob dies down while aiming.
			partY.Start(partY.FrameEvent(), 0, 30, true, false, false);
		} else {
			CheckStartKick();
		}
	}

	void DoHuntPlayer() {
		CheckStartKick();
		if (maxYspeed < maxSpeedY) {
			// Speed grows by 0.02 per frame up to 1.4, which takes 70 frames from zero.
			maxYspeed+= acceleration;
		}
		if (time == 20) {
			snd.PlayGameSound("SniperReload", (x-os.GetPlayerCenterX()), 1f);
		}
		toY = player.locY;
		locY = os.LimitSmoothTo(maxYspeed, locY, toY, 10f, 0.2f);
		// Shoots once it has tracked the player's y to within 1 after 70 frames, or after 200
		// frames at most.
		if ((time > 70 && Mathf.Abs(locY-toY) < 1f) || time > 200) {
			playStatus = "shoot";
			time = 0;
		}
	}
	void DoShoot() {
		CheckDir();
		if (time == 1) {

			if (!laserSight.isActive) {
				laserSight.SetActive(true);
			}
		}
		if (laserSight.isActive) {
			laserSight.FrameEvent();
		}
		// The shot fires at frame 32 with no speedup and at frame 8 with speedup 40;
		// StartNextPlatform then follows at 53 minus speedup.
		if (time == 32-(int)((float)speedup*0.6f)) {
			SetAnim("shoot", false);
			playStatus = "shoot";
			StartRecoil();
			snd.PlayLevelGameSound("EnemyM82", (x-os.GetPlayerCenterX()), 1f);
			os.AddEnemyBullet(12, x+(22f*(float)dir), y-27f, 24*dir, 0f, dir, 1007, gameValues.GetEnemyWeaponPower("m82"), true, 3);
			os.effects.AddEffect("gunfire3", 3, 35*dir, -28f, 0f, 0f, dir, enemy.sprite);
			laserSight.SetActive(false);
			// Restores the full vertical bob after the shot.
			partY.Start(partY.FrameEvent(), 100f, 30, true, false, false);
		}
		if (time == 54-speedup) {
			SetAnim("idle", false);
		}
		if (time == 53-speedup) {
			StartNextPlatform();
		}

	}
	void CheckDir() {
		// Re-checks facing only every 30 frames, to avoid rapid turning.
		checkDirTime++;
		if (checkDirTime < 30) {
			return;
		}
		checkDirTime = 0;
		if (Mathf.Abs(y-player.locY) < 80) {
			LookAtPlayer();
			return;
		}
		if ((dir == DirR && x > 7850) || (dir == DirL && x < 7850)) {
			SetDir(-dir);
		}
	}
	void CheckPlayerCloseTop() {
		// If the player is above y 160, the target becomes y 70, and locY approaches it with the
		// same acceleration used in DoHuntPlayer.
		if (player.locY < 160) {
			toY = 70;
		}
		if (locY != toY) {
			if (maxYspeed < maxSpeedY) {
				maxYspeed+= acceleration;
			}
			locY = os.LimitSmoothTo(maxYspeed, locY, toY, 20f, 0.2f);
		}
	}
	void DoShootMissile() {
		// Start-up actions are keyed to time 1 because StartNextPlatform sets time to 0 and
		// FrameEvent increments it before this runs.
		if (time == 1) {
			SetAnim("missileaim", false);
			partY.Start(partY.FrameEvent(), 0, 70, true, false, false);
			snd.PlayLevelGameSound("ThumperReload", (x-os.GetPlayerCenterX()), 1f);
		}
		if (time == 72) {
			SetAnim("missileshoot", true);
			StartStinger();
			snd.PlayLevelGameSound("Stinger", (x-os.GetPlayerCenterX()), 1f);
		}
		if (time == 100) {
			partY.Start(partY.FrameEvent(), 100f, 30, true, false, false);
		}
		if (time > 145) {
			StartNextPlatform(false);
		}
	}
	void StartStinger() {
		Stinger stinger;
		if (stingerIdleList.Count == 0) {
			stinger = new Stinger(main, new Sprite[4] {frames[24], frames[25], frames[26], frames[27]});
		} else {
			stinger = stingerIdleList[0];
			stingerIdleList.RemoveAt(0);
		}
		// Launches from above the shoulder; with dir of 1 the angle is 45, and with -1 it is 135.
		stinger.Start(x+dir*15, y-53, dir*0.5f, -0.5f, 90-dir*45, false);
		stingerUseList.Add(stinger);
		stingerUseLength++;

	}
	void DoStingers() {
		Stinger stinger;
		bool deadHunter = status != "dying";
		for (int n=0; n<stingerUseLength; n++) {
			stinger = stingerUseList[n];
			if (!stinger.DoPlay()) {
				stingerIdleList.Add(stinger);
				// Stepping n back after RemoveAt keeps the element that moved into slot n from
				// being skipped.
				stingerUseList.RemoveAt(n);
				stingerUseLength--;
				n--;
				if (status == "dying" && deadHunter) {
					main.gameData.UnlockAchievement(Achievement.SukiMissile);
				}
			}
		}
	}
	void KillStingers() {
		for (int n=0; n<stingerUseLength; n++) {
			stingerUseList[n].Kill();
		}
		// Both lists are emptied after every Stinger is killed, so the pool is unusable until
		// rebuilt.
		int total = stingerIdleList.Count;
		for (int n=0; n<total; n++) {
			stingerIdleList[n].Kill();
		}
		stingerUseLength = 0;
		stingerUseList.Clear();
		stingerIdleList.Clear();
	}
	void DoBoing(float inPart = 1f) {
		float moveX = locX;
		float moveY = locY;
		// partY runs from 0 to 100 and is used as a percentage: at 100 the full vertical bob
		// applies, at 0 none does.
		x = moveX+recoilX+boingX.FrameEvent()*inPart;
		y = moveY+boingY.FrameEvent()*(partY.FrameEvent()/100);
	}

	protected void ReactFromHurt(string inVer, int inVal, int inDir = 0) {
		if (playStatus == "shoot") {
			// A hit past frame 54 of the shoot state sets time to 104.
			if (time > 54) {
				time = 54+50;
			}
		}
	}
	protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir=0) {
		bool success = base.DoGetHurt(inVer, inVal, 0);
		// The two checks run one after the other, so one hit that takes health from above 60% to
		// below 25% jumps straight to stage 3.
		if (stageNr == 1 && health <= (float)startHealth*0.6f) {
			stageNr = 2;
		}
		if (stageNr == 2 && health <= (float)startHealth*0.25) {
			stageNr = 3;
		}
		
		return success;
	}

	void StopEngine() {
		if (engineOn) {
			snd.ReturnEnemyLoop(engineLoop);
			engineLoop = null;
			engineOn = false;
		}
	}
	public override void Kill() {
		base.Kill();
		StopEngine();
		KillStingers();
		// Each part is killed once and then set to null, so repeated Kill calls skip it.
		if (jet1 != null) {
			jet1.Kill();
			jet1 = null;
		}
		if (jet2 != null) {
			jet2.Kill();
			jet2 = null;
		}
		if (laserSight != null) {
			laserSight.Kill();
			laserSight = null;
		}
		if (diePack != null) {
			diePack.Kill();
			diePack = null;
		}
	}
	void DoJet() {
		if (!useJet) {
			return;
		}
		jetTime++;
		// The flame sprite advances every second frame through the three jet sprites, and smoke is
		// added every third frame.
		if (jetTime > 1) {
			jetTime = 0;
			jetNr++;
			if (jetNr > 2) {
				jetNr = 0;
			}
			jet1.SetSprite(jetSprites[jetNr]);
			jet2.SetSprite(jetSprites[jetNr]);
		}
		smokeTime++;
		if (smokeTime == 3) {
			os.effects.AddEffect("smoke4", 4, x-10*dir+smokeX.FrameEvent(), y-15+smokeY.FrameEvent(), -dir*0.5f, 1f, 1);
			smokeTime = 0;
		}
	}
	void StopJet() {
		useJet = false;
		jet1.SetActive(false);
		jet2.SetActive(false);
	}
	void UpdateJetPos() {
		// Moves the flame offsets to match the body's tilt in the forward and backward poses.
		if (animVer == "forward") {
			jet1.SetPos(-3f, -19f);
			jet2.SetPos(-8f, -19f);

		} else if (animVer == "backward") {
			jet1.SetPos(3f, -19f);
			jet2.SetPos(-2f, -19f);

		} else {
			jet1.SetPos(-2f, -20f);
			jet2.SetPos(-7f, -20f);
		}

	}
	protected override void DoDying() {
		base.DoDying();
		// After 20 frames the body falls, with speedY growing by 0.04 each frame.
		if (time > 20) {
			speedY+= 0.04f;
			SetPos(x, y+speedY);
		}
		if (time == 1) {
			os.StartBigExplosion(x, y, 1, 0f, 0f, "Level", true, 0, 0, 1f);
			if (laserSight.isActive) {
				laserSight.SetActive(false);
			}
			StopEngine();
			StopJet();
			speedX = 0f;
			speedY = 0f;

			float modY = packBoingY.FrameEvent();
			float modX = packBoingX.FrameEvent();
			diePack.SetSprite(frames[packFrames[0]]);
			diePack.SetLayer("Enemies2");
			diePack.SetSortingOrder(-10);
			diePack.SetPos(x-modX, y-30-modY);
			diePack.SetActive(true);
			diePack.SetDir(dir);
			// The jetpack drifts 300 against the facing direction and 100 toward smaller y over
			// 180 frames, while its own bob is added on top.
			moveEaseX.Start(diePack.x, (int)diePack.x-(300*dir), 180, false, true, false);
			moveEaseY.Start(diePack.y, (int)diePack.y-100, 180, false, true, false);
		}
		if (diePack.isActive) {
			float modY = packBoingY.FrameEvent();
			float modX = packBoingX.FrameEvent();
			diePack.SetPos(moveEaseX.FrameEvent()+modX, moveEaseY.FrameEvent()+modY);
			// The amount added grows with time, so the pack spins faster as dying goes on: at time
			// 40 it adds 10 a frame and changes sprite every 5 frames.
			diePack.animTime+= (time/4);
			if (diePack.animTime >= 50) {
				diePack.animTime = 0;
				diePack.animNr++;
				if (diePack.animNr >= 8) {
					diePack.animNr = 0;
				}
				diePack.SetSprite(frames[packFrames[diePack.animNr]]);
			}
			if (time%2 == 0) {
				os.effects.AddEffect("smoke4", 4, diePack.x, diePack.y, -dir*0.5f, 1f, 1);
			}
			// Flames start only after 50 frames and then appear every 20 frames, placed relative
			// to the pack sprite.
			if (time > 50 && time%20 == 0) {
				os.effects.AddEffect("flame", 4, Random.Range(-6, 6), Random.Range(-6, 6), 0, 0, 1, diePack.sprite);
			}
		}
	}
}
