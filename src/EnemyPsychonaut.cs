/*
 * Runs a boss enemy as a per-frame state machine: FrameEvent dispatches on status, and in play
 * DoPlay dispatches on playStatus, with each Start method setting a state and its Do method
 * advancing it by the shared time counter. Health thresholds in CheckNextStage and CheckStage4
 * raise stageNr from 1 to 4. Stages 1 and 2 walk, spray flames ahead, punch and jump between
 * ledges, and stage 3 adds a repeating cycle of falling rocks and debris. Stage 4 switches to a
 * burning mode that zigzags up and down fixed ledge heights while trailing flames, and its
 * gas-leak loop raises its own pitch and the boss's top speed over time. Sound loops are shared
 * with the base class through loopSource and audioLoop, and the extra scream loop is released by
 * both stop overrides.
 */
using UnityEngine;

public class EnemyPsychonaut : Enemy2 {

	private int talkNr;
	private float talkTime;
	private float punchTime;
	private int waitTime;
	private int shootDirY = 1;

	private string rocksStatus = "wait";
	/// <summary>
	/// Drop points cycled in order by DoRocksRumble; rocksPos starts at -1 so its first increment
	/// picks index 0.
	/// </summary>
	private int[] rocksPositions = new int[] { 3690, 3870, 3750, 3810, 3785 };
	private int rocksPos = -1;
	/// <summary>
	/// Horizontal offset of each rock from the drop point, indexed like rocks.
	/// </summary>
	private int[] rocksDiff = new int[] { 0, -8, 15, -15, 8 };
	private EnemyPsychonautRock[] rocks;
	private int rocksLength;
	private int rocksTime;
	private EnemyPsychonautRock[] debris;
	private int debrisLength;
	private Boing camShake;

	/// <summary>
	/// Boss phase, 1 to 4, raised only by CheckNextStage and CheckStage4.
	/// </summary>
	private int stageNr = 1;

	private Easing jumpEase;
	private Rect enemyRect;
	/// <summary>
	/// Counts consecutive landings; DoLand allows one chained hunt jump before forcing idle.
	/// </summary>
	private int fastJump;

	public bool logLandSound;
	private bool playerCommentPlayed;
	private int lastPlayerY;

	private bool doGasLeak;
	private int gasTime;
	/// <summary>
	/// -1 while the burning boss climbs ledges, 1 while it drops back down; reset to -1 on reaching
	/// the floor.
	/// </summary>
	private int fireDirY = -1;
	/// <summary>
	/// Top walking speed in stage 4, raised by DoGasLeak.
	/// </summary>
	private float maxSpeed = 1.6f;
	/// <summary>
	/// x at the previous AddFireFlamer call, used to add the boss's own motion to flame speed.
	/// </summary>
	private float lastX;
	private Sprite[] flames1Sprites;
	private Sprite[] flames2Sprites;
	private int psychoflameTime;
	private AudioSource screamLoop;
	/// <summary>
	/// Set to 1 once the first scream clip starts; DoFlames then swaps in the looping second clip
	/// when the first ends.
	/// </summary>
	private int burningNr;
	private float lastFire;

	public EnemyPsychonaut(Main inMain) {
		SetEnemyVars(inMain, 3796, 256, "EnemyPsychonaut", null, false, 2, 60);
		SetHurtControl(113);
		SetIntroMoveIn(0, 130, 0, 64);
		snd.AddLevelClip("GasLeak", "Audio/Enemies/Enemies/GasLeak");
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip("FlamerStart", "Audio/Weapons/FlamerStart");
		snd.AddLevelClip("FlamerLoop", "Audio/Weapons/FlamerLoop");
		snd.AddLevelClip("FlamerEnd", "Audio/Weapons/FlamerEnd");
		snd.AddLevelClip("FireHouseLogs", "Audio/Effects/Environment/FireHouseLogs");
		snd.AddLevelClip("FireHouseRumble", "Audio/Effects/Environment/FireHouseRumble");
		snd.AddLevelClip("Burning1", voiceAddress + "Burning1");
		snd.AddLevelClip("Burning2", voiceAddress + "Burning2");
		snd.AddLevelClip("Attack1" + enemyVersion, voiceAddress + "Attack1");
		for(int i = 1; i <= 4; i++) {
			snd.AddLevelClip("Comment" + i + enemyVersion, voiceAddress + "Comment" + i);
		}
		SetEmoticonVars(0f, -50f, 200);
		emoPos[0] = new Vector2(2f, -50f);
		emoPos[1] = new Vector2(2f, -50f);
		emoPos[2] = new Vector2(2f, -50f);
		emoPos[3] = new Vector2(2f, -50f);
		emoPos[4] = new Vector2(2f, -50f);
		emoPos[5] = new Vector2(2f, -50f);
		emoPos[6] = new Vector2(-3f, -51f);
		emoPos[7] = new Vector2(2f, -50f);
		emoPos[8] = new Vector2(17f, -32f);
		emoPos[9] = new Vector2(21f, -27f);
		emoPos[10] = new Vector2(26f, -11f);
		emoPos[11] = new Vector2(4f, -51f);
		emoPos[12] = new Vector2(4f, -51f);
		emoPos[13] = new Vector2(4f, -51f);
		emoPos[14] = new Vector2(-1f, -45f);
		emoPos[15] = new Vector2(4f, -40f);
		emoPos[16] = new Vector2(2f, -50f);
		emoPos[17] = new Vector2(-7f, -47f);
		emoPos[18] = new Vector2(6f, -41f);
		emoPos[19] = new Vector2(-1f, -47f);
		emoPos[20] = new Vector2(-1f, -47f);
		emoPos[21] = new Vector2(-1f, -47f);
		emoPos[22] = new Vector2(-1f, -47f);
		emoPos[23] = new Vector2(-1f, -47f);
		emoPos[24] = new Vector2(1f, -52f);
		emoPos[25] = new Vector2(1f, -52f);
		emoPos[26] = new Vector2(1f, -52f);
		emoPos[27] = new Vector2(1f, -52f);
		emoPos[28] = new Vector2(1f, -52f);
		emoPos[29] = new Vector2(1f, -52f);
		emoPos[30] = new Vector2(-2f, -43f);
		emoPos[31] = new Vector2(-2f, -43f);
		SetPlayerStartPos(3648, 432, 1);
		SetHiddenRect(new Rect(3488, 0, 64, 440));
		SetEntranceRect(new Rect(3536, 330, 1000, 128));
		status = "waitEntrance";
		//Animations
		anims.Add("intro", new int[] { 20, 10, 21, 10, 22, 10, 23, 10, 22, 10, 21, 10 });
		anims.Add("idle", new int[] { 20, 10, 21, 10, 22, 10, 23, 10, 22, 10, 21, 10 });
		anims.Add("walk", new int[] { 0, 7, 1, 7, 2, 7, 3, 7, 4, 7, 5, 7 });
		anims.Add("turn", new int[] { 23, 10, 21, 10, 22, 10, 23, 1000 });
		anims.Add("getup", new int[] { 19, 1000 });
		anims.Add("jump", new int[] { 15, 8, 16, 1000 });
		anims.Add("land", new int[] { 15, 1000 });
		anims.Add("attack", new int[] { 17, 10, 18, 10, 19, 10, 20, 1000 });
		anims.Add("dying", new int[] { 6, 125, 7, 10, 8, 10, 9, 10, 10, 1000 });
		anims.Add("firewalk", new int[] { 24, 6, 25, 6, 26, 6, 27, 6, 28, 6, 29, 6 });
		anims.Add("firejump", new int[] { 11, 6, 12, 6, 13, 6 });
		anims.Add("fireland", new int[] { 30, 5, 31, 5 });
		SetAnim("intro", false);
		animate = true;
		SetDir(-1, false);
		enemy.SetPos(x, y - yOffset);
		jumpEase = new Easing(0);
		enemy.SetLayer("Enemies1");
		SetHitSize(10, 10, 40, 0, true);
		enemyRect = new Rect(3616, 164, 359, 272);

		rocksLength = 5;
		rocks = new EnemyPsychonautRock[rocksLength];
		for(int i = 0; i < rocksLength; i++) {
			// Rocks alternate kind 0 and 1; debris below cycles kinds 2, 3 and 4.
			rocks[i] = new EnemyPsychonautRock(main, this, i % 2, 160, 432);
		}
		debrisLength = 8;
		debris = new EnemyPsychonautRock[debrisLength];
		for(int i = 0; i < debrisLength; i++) {
			debris[i] = new EnemyPsychonautRock(main, this, 2 + i % 3, 160, 432);
		}
		camShake = new Boing(0.6f, 1f);
		camShake.Start(3f);
		flames1Sprites = gfx.GetLevelGfxFrames("Enemies/EnemyPsychonaut", new int[] { 32, 33, 34, 35, 36, 37, 38 });
		flames2Sprites = gfx.GetLevelGfxFrames("Enemies/EnemyPsychonaut", new int[] { 39, 40, 41, 42, 43, 44, 45 });
		fireImmune = true;
		// Reading the persistent flag keeps the special player comment to one play per level even
		// when the boss is created again.
		playerCommentPlayed = os.levelPersistentFlags.Contains("PsychonautSpecialComment");
	}

	public override bool FrameEvent() {
		DoHurtControlFrameEvent();
		time++;
		CheckHitFlash();
		PanVoice();
		// Targets the closest player each frame; the attack and hit checks below read this field.
		player = os.GetClosestPlayer(x, y, true);
		if(status == Enemy2.PLAY) {
			DoPlay();
		} else if(status == "startPlay") {
			DoStartPlay();
		} else if(status == "waitEntrance") {
			DoWaitEntrance();
		} else if(status == "intro") {
			DoIntro();
		} else if(status == "dying") {
			DoDying();
		}
		return base.FrameEvent();
	}

	private void DoStartPlay() {
		//Begin spelen, eerste keer
		if(time == 1) {
			status = Enemy2.PLAY;
			StartWalk();
			// time is set after StartWalk, so the first DoWalk frame sees 59: the vertical hunt
			// check (time % 60 == 59) runs at once and the time == 1 burst of extra flames is
			// skipped.
			time = 58;
		}
		UpdateAnim();
	}

	protected override void CommentHurt(string inVer, int inVal) {
		// Hurt comments are muted once stage 4 begins.
		if(stageNr < 4) {
			base.CommentHurt(inVer, inVal);
		}
	}

	private void DoPlay() {
		// Do rocks
		if(stageNr > 2) DoRocks();
		// Check shot
		if(!CheckShot() || health > 0) {
			// Kijk of volgende fase
			if(stageNr < 4) {
				// Stage 4 can also begin mid-walk here, except during a jump; the early return
				// ends this frame before UpdateAnim and the position update.
				if(stageNr == 3 && playStatus != "jump" && CheckStage4()) return;
				if(playStatus == "idle") {
					DoIdle();
				} else if(playStatus == "walk") {
					DoWalk();
				} else if(playStatus == "turn") {
					DoTurn();
				} else if(playStatus == "jump") {
					DoJump();
				} else if(playStatus == "land") {
					DoLand();
				} else if(playStatus == "attack") {
					DoPunch();
				}
			} else {
				// Stage 4 runs contact damage and flame effects every frame before the movement
				// state.
				DoFireAttack();
				DoFlames();
				if(playStatus == "firewalk") {
					DoFireWalk();
				} else if(playStatus == "firewalkground") {
					DoFireWalkGround();
				} else if(playStatus == "firefallturn") {
					DoFireFallTurn();
				} else if(playStatus == "firejumpturn") {
					DoFireJumpTurn();
				} else if(playStatus == "fireland") {
					DoFireLand();
				} else if(playStatus == "fireturn") {
					DoFireTurn();
				} else if(playStatus == "firejumpup") {
					DoFireJumpUp();
				} else if(playStatus == "firefall") {
					DoFireFall();
				}
			}
			UpdateAnim();
		} else {
			// Reached only when CheckShot reports a hit and health is at or below zero; undoing
			// the increment from FrameEvent holds time still.
			time--;
		}
		enemy.SetPos(x, y - yOffset);
		enemyHealthbar.BossFrameEvent();
		if(doGasLeak) DoGasLeak();
	}

	private void StartGasLeak() {
		// Stops the flamer loop and voice first so the gas leak takes over the shared loop slot;
		// loopEndSound is cleared, replacing the FlamerEnd name that StartWalk sets.
		StopSoundLoopInstant(true);
		loopSource = snd.StartEnemyLoop("GasLeak", 0, "level", 1);
		loopEndSound = null;
		audioLoop = true;
		doGasLeak = true;
	}

	public override void StopSoundLoopInstant(bool inStopVoice = true) {
		// The scream loop is held here rather than by the base class, so both stop paths release
		// it before the base loop.
		if(screamLoop != null) {
			snd.StopEnemyLoopInstant(screamLoop, "", 0f, 1f);
			screamLoop = null;
		}
		base.StopSoundLoopInstant(inStopVoice);
	}

	public override void StopSoundLoop() {
		if(screamLoop != null) {
			snd.StopEnemyLoop(screamLoop, "", 0f, "level", 1f);
			screamLoop = null;
		}
		base.StopSoundLoop();
	}

	private void DoGasLeak() {
		// Once loopSource is cleared, the leak effect stops for good.
		if(loopSource == null) {
			doGasLeak = false;
			return;
		}
		gasTime++;
		// Pitch climbs 0.0005 per frame: 1.3 after 600 frames, 2.0 after 2000.
		loopSource.pitch = 1f + (float)gasTime / 2000;
		// Every 60 frames the stage 4 top speed grows by 0.04, from 1.6 to about 2.4 after roughly
		// 20 steps (1200 frames).
		if(gasTime % 60 == 0 && maxSpeed < 2.4f) { maxSpeed += 0.04f; } 
	}

	/// <summary>
	/// Stage changes are checked first; if stage 4 starts, the burning state replaces idle.
	/// </summary>
	protected void StartIdle() {
		//Om bewegigswissels wat vloeiender te laten verlopen
		if(CheckNextStage()) return;
		SetAnimAndStatus("idle");
		waitTime = 30 + (int)(os.GetRandomNumber() * 30);
		// Plays once, when health drops below 55% and neither the boss nor a player is speaking;
		// the furthest player says the line, and the flag is stored in the level's persistent
		// flags.
		if(!playerCommentPlayed && (float)health / (float)startHealth < 0.55f && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()) {
			Player playerCommenter = os.GetFurthestPlayer(x, y);
			if(playerCommenter.InPlay(false, true)) {
				playerCommentPlayed = true;
				os.levelPersistentFlags.Add("PsychonautSpecialComment");
				snd.PlayPlayerLevelClip(playerCommenter, "special", false, true, true, "Psychonaut1");
			}
		}
	}

	protected void DoIdle() {
		//Attack
		if(CheckCloseAttack()) return;
		//Bewegen
		if(time > 20) {
			// With no attack in range, idle lasts just over 20 frames before walking again.
			StartWalk();
		}
	}

	private void DoFireAttack() {
		// Contact damage every 8 frames, only after the first 60 burning frames counted by
		// DoFlames; range is 40 horizontally and 30 vertically.
		if(time % 8 == 5 && psychoflameTime > 60) { 
			float difX = Mathf.Abs(x - player.locX);
			float difY = Mathf.Abs(y - player.locY);
			if(difX < 40 && difY < 30) {
				os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * dir, y - 20, 4, -3));
			}
		}
	}

	private void AddFireFlamer(int inDur = 5) {
		// Spawns one trailing flame every inDur frames, alternating its vertical drift up and
		// down.
		if(time % inDur == 1) {
			if(shootDirY == -1) {
				shootDirY = 1;
			} else {
				shootDirY = -1;
			}
			// difX is the boss's movement since the last call, so flames inherit its motion:
			// walking right at 1.6 gives a horizontal flame speed of -1.5 + 1.6 = 0.1.
			float difX = x - lastX;
			float yspeed = UnityEngine.Random.Range(0.05f, 0.4f) * shootDirY;
			os.flames.AddFlame(x - dir * 16, y - 27, -dir, -dir * 1.5f + difX, yspeed + speedY * 0.8f, Hurt.Source.hostile, Hurt.Target.everyone);
		}
		if(time % 5 == 0) {
			os.effects.AddEffect("flame", 3, x + UnityEngine.Random.Range(-8, 10), y + UnityEngine.Random.Range(2, 4));
		}
		// Updated each call; CheckStage4 also seeds it so the first difX is zero.
		lastX = x;
	}

	private void StartFireWalk() {
		// Below y 420 counts as the floor, which uses its own state and restarts the climb
		// direction.
		if(y > 420) {
			SetAnimAndStatus("firewalk", "firewalkground");
			fireDirY = -1;
		} else {
			SetAnimAndStatus("firewalk");
		}
	}

	private void DoFireWalkFrame(bool accelerate = true) {
		// Speeds up by 0.1 per frame to maxSpeed; turns pass false to coast while braking.
		if(accelerate && speedX < maxSpeed) { speedX += 0.1f; }
		x += speedX * dir;
		AddFireFlamer();
		if(time % 8 == 1) {
			// A small flame effect attached to the boss sprite every 8 frames.
			os.effects.AddEffect("flame", 3, UnityEngine.Random.Range(-16, 16), UnityEngine.Random.Range(-36,0), 0, 0, 1, enemy.sprite, "Effects");
		}
		// Only ground-status positions are kept, so a jumping player doesn't change the choice in
		// DoFireWalkGround.
		if(player.status == "ground") lastPlayerY = (int)player.locY;
	}

	private void DoFireWalk() {
		DoFireWalkFrame(true);
		// At the ledge ends the boss moves to the next ledge: climbing from the floor goes 432,
		// 384, 320, 256, and once at 256 fireDirY turns to 1 and drops go 320, 384, 432.
		if((dir == 1 && x >= 3870) || (dir == -1 && x <= 3700)) {
			if(y == 256 || fireDirY == 1) {
				if(fireDirY != 1) fireDirY = 1;
				StartFireFallTurn();
			} else {
				StartFireJumpTurn();
			}
		}
	}

	private void DoFireWalkGround() {
		DoFireWalkFrame(true);
		// On the floor the boss turns at 3920 and 3640.
		if(dir == 1 && x >= 3920) {
			StartFireTurn();
		} else if(dir == -1 && x <= 3640) {
			StartFireTurn();
		} else if(lastPlayerY > 384) {
			// When the player was last on ground lower than 384, the boss stays on the floor and
			// checks once every 60 frames whether to turn toward them.
			if(time % 60 == 0) {
				if(dir == 1 && player.locX < x) {
					StartFireTurn();
				} else if(dir == -1 && player.locX > x) {
					StartFireTurn();
				}
			}
		} else if(x > 3740 && x < 3840) {
			// Otherwise, in the middle band it leaves the floor: a forward jump up if the player
			// is more than 20 ahead, else a jump up with a turn.
			if((dir == 1 && player.locX > x + 20) || (dir == -1 && player.locX < x - 20)) {
				StartFireJumpUp();
			} else {
				StartFireJumpTurn();
			}
		}
	}

	private void StartFireTurn() {
		// toX is reused to hold the speed at the start of the turn.
		toX = speedX;
		time = 0;
		playStatus = "fireturn";
	}

	private void DoFireTurn() {
		// Braking runs for time 1 to 19, removing toX/20 each frame, so a turn from speed 2.0
		// leaves 0.1 when the direction flips and walking speeds up from there.
		if(time < 20) speedX -= toX / 20;
		DoFireWalkFrame(false);
		if(time == 20) {
			SetDir(-dir, false);
			StartFireWalk();
		}
	}

	private void StartFireFall() {
		// Drops 48 from the 384 ledge to the floor and 64 from any other ledge, eased over 26
		// frames while speed falls by 0.02 per frame.
		if(y == 384) toY = y + 48; else toY = y + 64;
		easeY.Start(y, (int)toY, 26, false, true, false);
		playStatus = "firefall";
		time = 0;
	}

	private void DoFireFall() {
		speedX -= 0.02f;
		x += speedX * dir;
		y = easeY.FrameEvent();
		AddFireFlamer(3);
		if(time >= 26) {
			y = toY;
			SetAnimAndStatus("fireland");
		}
	}

	private void StartFireFallTurn() {
		// toX keeps the start x; x eases 10 pixels forward over 13 frames, then back over the next
		// 13, while y drops to the next ledge, so the boss turns in place.
		toX = x;
		if(y == 384) toY = y + 48; else toY = y + 64;
		easeY.Start(y, (int)toY, 26, false, true, false);
		easeX.Start(x, (int)x + 10 * dir, 13, false, false, true);
		playStatus = "firefallturn";
		time = 0;
	}

	private void DoFireFallTurn() {
		x = easeX.FrameEvent();
		y = easeY.FrameEvent();
		AddFireFlamer(3);
		if(time == 4) {
			// Facing flips early, on frame 4, while x is still moving forward.
			SetDir(-dir);
		}
		if(time == 13) {
			easeX.Start(x, (int)toX, 13, false, true, false);
		}
		if(time >= 26) {
			// Snapping to the targets removes any easing remainder so the exact ledge tests (y ==
			// 256, y == 384, y == 432) still match.
			x = toX;
			y = toY;
			SetAnimAndStatus("fireland");
		}
	}

	private void StartFireJumpUp() {
		// Rises 48 from the floor at 432 and 64 from higher ledges; the first ease overshoots 10
		// pixels above the target.
		if(y == 432) toY = y - 48; else toY = y - 64;
		easeY.Start(y, (int)toY - 10, 30, false, false, true);
		// Horizontal speed is cut to 80% for the leap.
		speedX *= 0.8f;
		SetAnimAndStatus("firejump", "firejumpup");
	}

	private void DoFireJumpUp() {
		x += speedX * dir;
		y = easeY.FrameEvent();
		AddFireFlamer(3);
		if(time == 30) {
			// At frame 30 a second ease settles the 10-pixel overshoot onto the ledge over 10
			// frames.
			easeY.Start(y, (int)toY, 10, false, true, false);
		}
		if(time >= 40) {
			y = toY;
			SetAnimAndStatus("fireland");
		}
	}

	private void StartFireJumpTurn() {
		// Same vertical path as StartFireJumpUp, but x eases 10 forward for 20 frames and back to
		// the start for 20, with the facing flipped at frame 5.
		toX = x;
		if(y == 432) toY = y - 48; else toY = y - 64;
		easeY.Start(y, (int)toY - 10, 30, false, false, true);
		easeX.Start(x, (int)x + 10 * dir, 20, false, false, true);
		SetAnimAndStatus("firejump", "firejumpturn");
	}

	private void DoFireJumpTurn() {
		x = easeX.FrameEvent();
		y = easeY.FrameEvent();
		AddFireFlamer(3);
		if(time == 5) {
			SetDir(-dir);
		}
		if(time == 20) {
			easeX.Start(x, (int)toX, 20, false, true, false);
		}
		if(time == 30) {
			easeY.Start(y, (int)toY, 10, false, true, false);
		}
		if(time >= 40) {
			x = toX;
			y = toY;
			SetAnimAndStatus("fireland");
		}
	}

	private void DoFireLand() {
		// Keeps sliding at the current speed for nine frames before walking resumes.
		x += speedX * dir;
		AddFireFlamer();
		if(time == 9) StartFireWalk();
	}

	private void StartWalk() {
		SetAnimAndStatus("walk");
		// Only one loop runs at a time: if one is already active, no flamer loop or comment
		// starts.
		if(!audioLoop) {
			loopSource = snd.StartEnemyLoop("FlamerLoop", 0, "level", 1);
			loopEndSound = "FlamerEnd";
			audioLoop = true;
			snd.PlayLevelGameSound("FlamerStart");
			// Comments are spaced at least 2 seconds apart; 55% of the time the next of Comment1
			// to Comment4 plays in turn, wrapping from 4 to 1, otherwise Comment1.
			if(Time.time > talkTime + 2 && ! snd.PlayerVoiceIsPlaying()) {
				talkTime = Time.time;
				if(!voice.IsPlaying()) {
					if(Random.value > 0.45f) {
						talkNr++;
						if(talkNr > 4) talkNr = 1;
						PlayVoice("Comment" + talkNr + enemyVersion);
					} else {
						PlayVoice("Comment1" + enemyVersion);
					}
				}
			}
		}
	}
		
	/// <summary>
	/// One flame forward every 7 frames with alternating vertical drift; at time 1 four more
	/// follow, 12 pixels apart, each given i * 10 as its last argument.
	/// </summary>
	protected void DoWalk() {
		//Attack
		if(CheckCloseAttack()) return;
		//Flamer
		if(time % 7 == 1) {
			if(shootDirY == -1) {
				shootDirY = 1;
			} else {
				shootDirY = -1;
			}
			float yspeed = UnityEngine.Random.Range(0.05f, 0.4f) * shootDirY;
			os.flames.AddFlame(x + dir * 22, y - 27, dir, 1.8f * dir, yspeed, Hurt.Source.hostile, Hurt.Target.everyone);			
			if(time == 1) {
				for(int i = 0; i < 4; i++) {
					if(shootDirY == -1) {
						shootDirY = 1;
					} else {
						shootDirY = -1;
					}
					yspeed = UnityEngine.Random.Range(0.05f, 0.4f) * shootDirY;
					os.flames.AddFlame(x + dir * (22 + i * 12), y - 27, dir, 1.8f * dir, yspeed, Hurt.Source.hostile, Hurt.Target.everyone, i * 10);
				}
			}
		}
		//Bewegen
		if(speedX < 0.8f) { speedX += 0.1f; }
		x += speedX * dir;
		//Aan het eind van plateau?
		bool walkEnd = true;
		// Aan de grond onder hem?
		if(!os.IsLocGround((int)x + dir * 20, (int)y + 10)) {
			walkEnd = false;

		} else if(os.IsLocWall((int)x + dir * 50, (int)y - 10, true)) {
			walkEnd = false;
		} else if(dir == -1 && x < 3640) {
			walkEnd = false;
		}
		// walkEnd false means a turn: no ground 20 ahead, a wall 50 ahead, or heading left past x
		// 3640.
		if(!walkEnd) {
			StartTurn();
		} else {
			// While walking freely, a vertical hunt is tried once every 60 frames.
			if(time % 60 == 59) {
				CheckHuntVertical();
			}
		}
	}

	protected bool CheckHuntVertical() {
		// Only acts when the player is more than 30 above or below.
		if(player.locY < y - 30) {
			if(CheckStartJumpUp()) return true;
		} else if(player.locY > y + 30) {
			if(CheckStartFallDown()) return true;
		}
		return false;
	}

	protected bool CheckStartFallDown() {
		// Probes 20 ahead at four depths for a floor top, ground at y+42+16i with air 16 above it;
		// at i = 0 that lands the boss at y+32.
		for(int i = 0; i < 4; i++) {
			if(os.IsLocGround((int)x + dir * 20, (int)y + 42 + i * 16)
					&& ! os.IsLocGround((int)x + dir * 20, (int)y + 26 + i * 16)) {
				StartJump((int)y + 32 + i * 16);
				return true;
			}
		}
		return false;
	}

	public bool CheckStartJumpUp() {
		// Probes y-28, y-44 and y-60; the first ground found sets a target 4 above it, y-32 for i
		// = 0.
		for(int i = 0; i < 3; i++) {
			if(os.IsLocGround((int)x + dir * 20, (int)y - 28 - i * 16)) {
				StartJump((int)y - 32 - i * 16);
				return true;
			}
		}
		return false;
	}

	protected void StartJump(int inY) {
		// The jump is a straight line over 40 frames, 20 forward (0.5 per frame); the arc is only
		// visual, with yOffset easing 0 to 30 and back and subtracted from y in SetPos.
		toX = x + dir * 20;
		toY = inY;
		speedY = ((float)toY - y) / 40;
		speedX = ((float)toX - x) / 40;
		jumpEase.Start(0, 30, 20, false, false, true);
		// Stops the flamer loop but keeps any voice playing.
		StopSoundLoopInstant(false);
		SetAnimAndStatus("jump");
	}

	protected void DoJump() {
		yOffset = jumpEase.FrameEvent();
		if(time == 20) jumpEase.Start(30, 0, 20, false, true, false);

		x += speedX;
		y += speedY;
		if(time >= 40) {
			// Landing effects, camera bounce and sound only for downward jumps.
			if(speedY > 0) {
				os.AddLandEffect2((int)x, (int)y, -1, true, true);
				os.BounceCam(0f, 5);
				snd.PlayLevelNoDuck("BountyLanding");
			}
			// Snapping to the target cancels float drift from the per-frame steps.
			y = toY;
			x = toX;
			speedY = 0;
			speedX = 0;
			yOffset = 0;
			// A stage change checked on landing can start stage 4 instead of the land state.
			if(CheckNextStage()) return;
			SetAnimAndStatus("land", null, false);
		}
	}

	private bool CheckStage4() {
		// Below 30% health the burning mode starts: the boss moves to the Effects layer, the gas
		// leak loop replaces the flamer, and the first scream plays once before DoFlames swaps it.
		if(health / ((float)startHealth * 1f) < 0.3f) {
			stageNr = 4;
			enemy.SetLayer("Effects");
			SetAnimAndStatus("firewalk");
			StartGasLeak();
			lastX = x;
			os.StartBigExplosion(x, y - 20, 1, 0, 0, "Enemies2", true);
			screamLoop = snd.StartEnemyLoop("Burning1", 0, "level", 1f);
			screamLoop.loop = false;
			burningNr = 1;
			return true;
		}
		return false;
	}

	protected void DoLand() {
		//Attack
		if(CheckCloseAttack()) return;
		if(time >= 20) {
			LookAtPlayer();
			fastJump++;
			// From stage 2 a landing may chain one hunt jump: fastJump is 1 after the first
			// landing and 2 after the second, which forces idle, so at most two jumps run back to
			// back.
			if(stageNr < 2 || fastJump > 1 || !CheckHuntVertical()) {
				fastJump = 0;
				StartIdle();
			}
		}
	}
	private bool CheckNextStage() {
		// One step per call: at startHealth 100 and health 58 on stage 1, the first call gives
		// stage 2 and the next gives stage 3; only the stage 4 step returns true.
		if(stageNr == 1 && health / ((float)startHealth * 1f) < 0.75f) {
			stageNr = 2;
		} else if(stageNr == 2 && health / ((float)startHealth * 1f) < 0.6f) {
			stageNr = 3;
		} else if(stageNr == 3 && CheckStage4()) {
			return true;
		}
		return false;
	}

	protected void StartTurn() {
		if(CheckNextStage()) return;
		speedX = 0;
		// The flamer loop stops for the turn; StartWalk restarts it.
		StopSoundLoopInstant(false);
		SetAnimAndStatus("turn");
	}

	protected void DoTurn() {
		//Attac
		if(CheckCloseAttack()) return;
		// Facing flips 7 frames in; after 40, a boss with lastBulletOwner above zero tries to
		// follow the player vertically first.
		if(time == 7) {
			SetDir(-dir);
		}
		if(time >= 40) {
			if(lastBulletOwner > 0 && CheckHuntVertical()) return;
			StartIdle();
		}
	}

	private void DoFlames() {
		psychoflameTime++;
		// The two flame sprite sets alternate every 2 frames, drifting up and away from the facing
		// direction.
		if(psychoflameTime % 4 == 0) {
			os.effects.AddEffect(flames1Sprites, 5, x + UnityEngine.Random.Range(-10f, 10f),
				y - UnityEngine.Random.Range(0, 56), -dir * 0.4f, -0.4f, dir, null, "Effects");
		} else if(psychoflameTime % 4 == 2) {
			os.effects.AddEffect(flames2Sprites, 5, x + UnityEngine.Random.Range(-10f, 10f), 
				y - UnityEngine.Random.Range(0, 56), -dir * 0.4f, -0.4f, dir, null, "Effects");
		}
		// After 100 burning frames, once the non-looping first scream ends, the second clip loops
		// on the same source.
		if(burningNr == 1 && psychoflameTime > 100 && !screamLoop.isPlaying) {
			screamLoop.clip = snd.levelClips["Burning2"];
			screamLoop.loop = true;
			screamLoop.Play();
		}
	}

	protected void StartPunch() {
		StopSoundLoopInstant(false);
		SetAnimAndStatus("idle", "attack");
		// Negative time gives a 20-frame wind-up in the idle animation before the attack frames at
		// 0.
		time = -20;
	}

	protected void DoPunch() {

		//Wind up
		if(time < 0) return;
		if(time == 0) {
			SetAnim("attack");
			snd.PlayLevelGameSound("Attack" + 1 + enemyVersion);
		}

		//Hit
		if(time == 10) {
			// The target is fetched again so the hit uses the current closest player; the hit box
			// sits 10 ahead of the boss.
			player = os.GetClosestPlayer(x, y, true);
			float difX = Mathf.Abs(x + dir * 10 - player.locX);
			float difY = Mathf.Abs(y - player.locY);
			if(difX < 30 && difY < 30) {
				os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * dir, y - 20, 4, -3));
			}
		}
		//Wind down
		if(time >= 41) {
			StartIdle();
		}
		//Move forward during attack
		if(time > 10 && time < 31) {
			// Lunges 2.4 per frame for time 11 to 30, up to 48 pixels, stepping back on a wall or
			// missing ground.
			float savedX = x;
			x += 2.4f * dir;
			if(os.IsLocWall(x, y - 10, true)) {
				x = savedX;
			} else if(!os.IsLocGround((int)x, (int)y + 10)) {
				x = savedX;
			}
		}
	}

	protected bool CheckCloseAttack() {
		float difX = Mathf.Abs(x - player.locX);
		// Range is 30 both ways, with a 2-second real-time cooldown between punches.
		if(Mathf.Abs(y - player.locY) > 30) return false;
		if(difX < 30) {
			if(Time.time < punchTime + 2) return false;
			punchTime = Time.time;
			LookAtPlayer();
			StartPunch();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rocks cycle wait (120 frames), rumble (100) and run (300) on rocksTime; only rocks hurt
	/// players, debris just moves.
	/// </summary>
	private void DoRocks() {
		rocksTime++;
		if(rocksStatus == "wait") {
			DoRocksWait();
		} else if(rocksStatus == "rumble") {
			DoRocksRumble();
		} else if(rocksStatus == "run") {
			DoRocksRun();
		}
		foreach(EnemyPsychonautRock r in rocks) {
			if(r.FrameEvent() && CheckPlayerHit(r.x, r.y, 16, 16, true)) {
				float pdir;
				// Knockback points away from the rock.
				if(player.locX > r.x) pdir = 1; else pdir = -1;
				Hurt.Standard ho = new Hurt.Melee("kick", player.locX - 10 * pdir, player.locY - 20, 2, -2);
				if(player.CheckBeHurt(ho)) {
					os.DoBeHurt(ho);
					os.effects.AddEffect("smoke3", 4, player.locX - 16f, player.locY -24f, 0, 0, 1, null, "Effects");
					os.AddLandEffect((int)r.x, (int)r.y, 1, true, true);
				}
			}
		}
		foreach(EnemyPsychonautRock d in debris) {
			d.FrameEvent();
		}
	}

	private void DoRocksWait() {
		if(rocksTime >= 120) {
			if(os.IsAnyEnemyInRect(enemyRect, this)) {
				// Another enemy inside enemyRect delays the drop, retrying every 30 frames.
				rocksTime = 90;
			} else {
				rocksTime = 0;
				rocksStatus = "rumble";
				// Arms the one-shot log sound that PlayLogLandSound consumes.
				logLandSound = true;
				snd.PlayLevelGameSound("FireHouseRumble");
			}
		}
	}

	private void DoRocksRumble() {
		// Shake strength grows with rocksTime, full at 100.
		os.BounceCam(0f, camShake.FrameEvent() * (rocksTime/ 100f));
		if(rocksTime == 40) {
			// At frame 40 everything drops at the next drop point.
			rocksPos++;
			if(rocksPos >= rocksPositions.Length) rocksPos = 0;
			float tox = rocksPositions[rocksPos];
			// In stage 4 a player left of 3694 or right of 3870 becomes the target, picked at
			// random if both apply; the players closest to each end are checked.
			if(stageNr >= 4) {
				Player pl01 = os.GetClosestPlayer(3616, 432, true), pl02 = os.GetClosestPlayer(3965, 432, true);
				if(pl01.locX < 3694 && pl02.locX > 3870f) {
					tox = (os.GetRandomNumber() > 0.5f) ? pl01.locX : pl02.locX;
				} else if(pl01.locX < 3694) {
					tox = pl01.locX;
				} else if(pl02.locX > 3870) {
					tox = pl02.locX;
				}
			}
			for(int p = 0; p < debrisLength; p++) {
				// Debris starts at 100 and 15 higher per piece, rocks at -60 and 10 higher per
				// rock, so rocks fall from further up.
				debris[p].Start(tox + UnityEngine.Random.Range(-15f, 15f), 100 - p * 15 + UnityEngine.Random.Range(0f, 4f), 1);
			}
			for(int p = 0; p < rocksLength; p++) {
				rocks[p].Start(tox + rocksDiff[p], -60 - p * 10 + os.GetRandomNumber() * 2, 1);
			}
		}
		if(rocksTime >= 100) {
			rocksStatus = "run";
			rocksTime = 0;
		}
	}

	public void PlayLogLandSound() {
		// Plays once per rumble, however many calls arrive.
		if(logLandSound) {
			snd.PlayLevelGameSound("FireHouseLogs");
			logLandSound = false;
		}
	}

	private void DoRocksRun() {
		// Shake fades out over the first 100 frames of the run.
		if(rocksTime <= 100) {
			os.BounceCam(0f, camShake.FrameEvent() * (1f - rocksTime / 100f));
		}
		if(rocksTime >= 300) {
			rocksTime = 0;
			rocksStatus = "wait";
		}
	}

	public void StartFire(float inX) {
		// At most one fire every 5 seconds, placed on the floor at y 432.
		if(Time.time > lastFire + 5) {
			lastFire = Time.time;
			os.StartMolotovFire(inX, 432, Hurt.Source.undefined, 0, 380);
		}
	}

	public override void Kill() {
		// Kills every rock and debris piece before dropping the arrays.
		base.Kill();
		foreach(EnemyPsychonautRock r in rocks) {
			r.Kill();
		}
		foreach(EnemyPsychonautRock d in debris) {
			d.Kill();
		}
		rocks = null;
		debris = null;
	}
}
