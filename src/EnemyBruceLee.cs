/*
 * An enemy run as a per-frame state machine: DoPlay picks a handler from playStatus, and each
 * Start method sets speeds and calls SetAnimPlayStatus to switch state. While running it checks
 * for a close attack, a jump kick, a jump to the player's platform or over a gap, and turns at
 * walls and ledges. Melee, dash and kick hits are dodged with Avoid while dodge charges remain;
 * otherwise they throw the enemy. Dying reuses the thrown physics until landing calls SetDead.
 * toX, toY, jumpLength and successfulHit carry data from a Start method to its Do method.
 */
using UnityEngine;

public class EnemyBruceLee : EnemyBase {
	float runSpeed = 0.8f;
	string startStatus;
	int startDir;
	float jumpLength;
	bool rotate;
	int pause;
	int pauseTime;
	int hurtTime;
	/// <summary>
	/// Dodge charges. Avoid spends one and starts the 90-frame avoidTime, and DoPlay gives one back
	/// when that timer ends, never above 2.
	/// </summary>
	int avoids = 2;
	int avoidTime;
	bool backFall;
	bool successfulHit;
	int attackIndex;
	/// <summary>
	/// Game time in milliseconds of the last accepted wall bounce. IsWallBounceOK uses it to keep
	/// bounces at least 200 ms apart.
	/// </summary>
	float wallBounceTime;
	/// <summary>
	/// Each shot adds 0.6 times its knockback value. At 10 or more, the total turns into a throw
	/// and resets to zero.
	/// </summary>
	float knockbackStack;
	/// <summary>
	/// Static, so all instances share it: the avoid yelp plays at most once every 2 seconds across
	/// every enemy of this type.
	/// </summary>
	static float lastYelp ;
	/// <summary>
	/// Horizontal jump distances in 16-px tiles, indexed by the loop counters of CheckJumpToPlayer
	/// and CheckJumpOverGap. For example, upward jumps try only indices 0 and 1, which are 3 and 2
	/// tiles.
	/// </summary>
	int[] jumpXorder = new int[] {3,2,1, 4,5,6,7,8, 9, 10, 11, 12, 13, 14, 15,16};

	public EnemyBruceLee(Main inMain, int inX, int inY, int inDir, int inEnemyVersion = 31, int inAlternative = 0, string inStartStatus = "wheel", string inWeapon = null, int inAmmo = 0, bool inWaitDoor = false, 
						int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, 
						int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false ) {
		SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 3, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, 
						inBountyHurt, inBountyId, inWeapon, inAmmo, null, inHealthPickup, inNoTokenDrop); 	
		AddAnim("bruce_idle", new int[]{35,8,36,8,37,8,38,8,29,8,30,8,31,8,32,8,33,8,34,8});		
		AddAnim("bruce_attack1", new int[]{15,8,16,10,17,1000});
		AddAnim("bruce_attack2", new int[]{18,29,19,10,20,1000});
		AddAnim("bruce_walk", new int[]{25,10,26,10,27,10,28,10});		
		AddAnim("bruce_startjump", new int[]{22,9,23,1000});
		AddAnim("bruce_land", new int[]{23,8,22,10,900,1000});
		AddAnim("bruce_backflip", new int[]{0,4,1,4,2,4,3,4,4,4,5,4});
		AddAnim("bruce_jumpkick", new int[]{21,1000});
		AddAnim("bruce_landkick", new int[]{24,1000});
		AddAnim("bruce_fall", new int[]{24,1000});
		AddAnim("bruce_roll", new int[]{24,1000});
		AddAnim("bruce_throwBack", new int[]{6,1000});
		AddAnim("bruce_throwFront", new int[]{10,1000});
		AddAnim("bruce_dyingFront", new int[]{11,6,12,5,12,1000});
		AddAnim("bruce_dyingBack", new int[]{7,6,8,5,8,1000});
		AddAnim("bruce_deadFront", new int[]{13,1000});
		AddAnim("bruce_deadBack", new int[]{9,1000});

		// Registers variants 1 to 3 of each clip. These match the Random.Range(1,4) picks later,
		// because the integer overload excludes its upper bound.
		for (int i=1;i<=3;i++) {	
			snd.AddLevelClip ("JumpKick" + i, "Audio/Enemies/BruceLee/JumpKick" + i); 
			snd.AddLevelClip ("OneInch" + i, "Audio/Enemies/BruceLee/OneInch" + i); 	
			snd.AddLevelClip ("RoundKick" + i, "Audio/Enemies/BruceLee/RoundKick" + i); 
		}
		
		startStatus = inStartStatus;
		startDir = -inDir;

		// An appearing enemy sets its direction and starting state later, in StartFromAppear.
		if (!appear) {
			SetDir(startDir);
			if (startStatus == "stand") StartRun();
			else StartWheel();
		}

		SetHitSize(12, 12, 40);
		healthBarOffset = -5;

		// A random threshold from 0 up to 24. It sets how many qualifying checks CheckJumpOK lets
		// pass before it takes a non-forced jump, and it lengthens every jump through jumpLength =
		// 50 + pause.
		pause = (int)(os.GetRandomNumber() * 24);
		pauseTime = 0;

		// A random parity, so the first attack may be either the round kick or the punch.
		attackIndex = os.GetRandomNumber() > 0.5f ? 0 : 1;

		type = Hurtable.Type.Human;
	}

	protected override void StartFromAppear () {
		base.StartFromAppear ();
		SetDir(startDir);
		if (startStatus == "stand" || appearVersion == 8) StartRun();
		else StartWheel();
		UpdateAnim();
		EnemySetPos(x, y);
		time = 0;
	}

	protected override void ReactFromHurt(string inVer, int inVal, int inDir = 0) { 
		// hurtTime blocks attacks, jump kicks and platform jumps in DoRun while it counts down.
		// Melee always sets 50; otherwise damage above 10 sets 20.
		if (inVal > 10) {
			hurtTime = 20;
		}
		if (inVer == "melee") {
			hurtTime = 50;
		}
	}

	protected override void ReactToShot(int[] inHurtArray) { 
		base.ReactToShot(inHurtArray);
		// Index 9 carries knockback and index 1 direction. Example: three shots of knockback 6 add
		// 3.6 each, giving 10.8, which throws with speedX 1.08 and speedY min(2.16, 2) = 2.
		if (inHurtArray[9] > 0) knockbackStack += inHurtArray[9] * 0.6f ;
		if (health > 0 && knockbackStack >= 10 && (speedX < knockbackStack/5 || dir != inHurtArray[1])) {
			// The stack is not consumed during jumps, so it keeps growing until a later shot lands
			// outside them.
			if (playStatus != "jumpkick" && playStatus != "jump") {
				StartThrown(inHurtArray[1], knockbackStack/10, Mathf.Min(knockbackStack/5, 2), true);
				knockbackStack = 0;
			}
		}
	}

	public void StartThrown(int inDir, float inSpeedX=2.0f, float inSpeedY=2.0f, bool inBackFall=true) {

		// Upward speed is set only when not already thrown, so being re-thrown in mid-air keeps
		// the current vertical velocity.
		if (status != "thrown") speedY = -inSpeedY;
		enemy.SetRotation (0);

		backFall = inBackFall;

		SetAnimPlayStatus(backFall ? "bruce_throwBack" : "bruce_throwFront", "thrown");
		speedX = inDir * inSpeedX;
	}

	protected void DoThrown () {
		triggerX = (int)player.locX;
		triggerY = (int)player.locY;
		triggerOn = true;

		// Gravity adds 0.15 px per frame to the fall speed.
		speedY += 0.15f;
		y += speedY;
		x += speedX;

		CheckFallOnObjects ();

		if (os.IsLocGround((int)x, (int)y)) {

			// Snaps y down onto the tile boundary. A dying enemy then becomes a corpse; a living
			// one gets up and runs.
			y = ((int)(y / os.tileSize)) * os.tileSize;

			if (status == "dying") {
				SetDead();
			}

			else StartRun();

		} else {
	
			int dirSpeed = (int)Mathf.Sign(speedX);

			if (dirSpeed != 0) {
				// Looks at the tile 10 px ahead and 2 px above the feet, clamped to the level
				// bounds. It reads the material from a row-major array with tileLengthX tiles per
				// row.
				int tileX = os.LimitInt((int)(x + dirSpeed * 10)/os.tileSize, 0, os.maxX);
				float checkLocY = y -2;
				int tileY = os.LimitInt((int)checkLocY/os.tileSize, 0, os.maxY);

				int tileNr = (tileY * os.level.tileLengthX) + tileX;
				int mat = player.levelMaterial[tileNr];

				if (os.IsWall(mat) && IsWallBounceOK ()) {
					// Moves the body to 12 px short of the wall tile's centre and reverses
					// horizontal speed, capped at magnitude 1. It adds a small hop and flips
					// backFall so the pose matches the new direction.
					x = (tileX + 0.5f) * os.tileSize - dirSpeed * 12;
					
	               	os.effects.AddEffect("smoke1", 4, x, y - 8, 0, 0, 1);
					speedX = Mathf.Clamp(-dirSpeed * Mathf.Abs(speedX), -1 , 1);
					speedY = -1.0f;
	               	backFall = !backFall;
	
					if (status == "dying") SetAnim(backFall ? "bruce_dyingBack" : "bruce_dyingFront");
					else SetAnim(backFall ? "bruce_throwBack" : "bruce_throwFront");
				}
			}
		}
	}

	protected void CheckFallOnObjects () {
		// Probes 10 px below the feet, so a thrown or dying body breaks a crate it falls onto.
		float blockY = y + 10;
		string objType = os.GetMoveObjectType(x, blockY);

		if (objType == null) {
			return;
		} 

		else if (objType == "crate") {
			os.DoBeHurt(x, blockY, "killcrate", Hurt.Source.hostile, Hurt.Target.nonPlayers, false);
		}
	}

	protected bool IsWallBounceOK() {
		float playTimeMS = (Time.time * 1000);
	               	
		// Debounce: rejects any bounce within 200 ms of the last one and records the time only
		// when accepting, which stops the body bouncing between walls every frame.
		if (playTimeMS - wallBounceTime < 200) {
			return false;
		}
		else {
			wallBounceTime = playTimeMS;
			return true;
		}
	}

	public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false) {
		// Returns 0 when the attacker's position is more than 10 px past this enemy on the side it
		// faces, or when the enemy is dying or dead. It returns 3 within 17 px vertically and 40
		// px horizontally when the attacker is higher, or 32 px otherwise, and 1 in all other
		// cases.
		if (inDir == 1 && inX - 10 > x) return 0;
		else if (inDir == -1 && inX + 10 < x) return 0;
		else if (status == "dying" || status == "dead") return 0;
		else if (Mathf.Abs(inY - y) < 17)
		{
			if (inY < y && Mathf.Abs(inX - x) < 40) return 3;
			else if (Mathf.Abs(inX - x) < 32) return 3;
		} 
		return 1;
	}

	void Avoid() {
		avoids--;
		avoidTime = 90;
		// Turns to face the player, then reverses and backflips, so the dodge carries the enemy
		// away from the player.
		LookAtPlayer();
		SetDir(-dir);
		StartWheel();
		if (Time.time - lastYelp > 2.0f) {
			snd.PlayLevelGameSound("JumpKick2", x - os.GetPlayerCenterX());
			lastYelp = Time.time;
		}
	}

	protected override bool CheckHurtMelee (Hurt.Melee inHurt) { 
		// Melee never hurts the enemy during a backflip. While running, idle or punching, a hit
		// that would land spends a dodge charge instead.
		if (playStatus == "wheel") return false;
		else if (playStatus == "run" || playStatus == "idle" || playStatus == "punch") {
			if (avoids > 0 && CheckHitMelee(inHurt) != 0) {
				Avoid();
				return false;
			}
		}

		return base.CheckHurtMelee(inHurt);
	}

	protected override bool CheckHurtStandard (Hurt.Standard inHurt) { 
		//dash
		if (inHurt.type == "dash") {
			// A dash counts only within 40 px horizontally and 28 px vertically; outside that it
			// falls through to the base handling.
			float enemyDistance = Mathf.Abs(inHurt.x -x); 
			if (Mathf.Abs(inHurt.y - y) < 28 && enemyDistance < 40) {
				// Throws the enemy away from the hit: a source to its left gives +1.
				int kickDir = -1;
				if (inHurt.x < x) kickDir = 1;

				if (playStatus == "wheel") return false;
				else if (playStatus == "run" || playStatus == "idle" || playStatus == "punch") {
					if (avoids > 0) {
						Avoid();
						return false;
					}
				}

               	os.effects.AddEffect("smoke2", 4, x - kickDir*6, y - 24, -kickDir * 0.3f, 0, kickDir);
				DoGetHurt(inHurt.type, 10);				
				snd.PlayKick ();
				// Uses the default throw speeds of 2 horizontally and 2 upward, falling backwards.
				StartThrown(kickDir);
				return true;
			}
		} 
		//kick
		else if (inHurt.type == "kick") {
			Hurt.Melee inMeleeHurt = (Hurt.Melee)inHurt;
			// 0 means the kick missed, and the base handling then runs.
			int kickDir = os.GetHitEnemyDir (x, y - 20, inHurt.x, inHurt.y, inMeleeHurt.player, 46, 34);
			if (kickDir != 0) {
				if (playStatus == "wheel") return false;
				else if (playStatus == "run" || playStatus == "idle" || playStatus == "punch") {
					if (avoids > 0) {
						Avoid();
						return false;
					}
				}

               	os.effects.AddEffect("smoke2", 4, x - kickDir*6, y - 24, -kickDir * 0.3f, 0, kickDir);
				DoGetHurt(inHurt.type, 10);			
				snd.PlayKick ();
				StartThrown(kickDir);
				return true;
			}
		}

		return base.CheckHurtStandard(inHurt);
	}

	protected override void DoPlay () {
		if (hurtTime > 0) hurtTime--;
		if (avoidTime > 0) {
			avoidTime--;
			// Gives back one dodge charge when avoidTime expires, clamped so it never exceeds 2.
			if (avoidTime == 0) avoids = Mathf.Clamp(avoids + 1, 0 , 2);
		}
		if (playStatus == "run") DoRun ();
		else if (playStatus == "wheel") DoWheel();
		else if (playStatus == "idle") DoIdle();
		else if (playStatus == "jump") DoJump();
		else if (playStatus == "jumpkick") DoJumpKick();
		else if (playStatus == "attack") DoAttack();
		else if (playStatus == "punch") DoPunch();
		else if (playStatus == "thrown") DoThrown();

		// Restores the standing hit box whenever a hitBottom is set outside a jump, since DoJump
		// temporarily shrinks the hit box.
		if (hitBottom > 0 && playStatus != "jump") {
			SetHitSize(12, 12, 40);
		}

		// Falling more than 2 tiles below the level, plus hitTop, kills the enemy unless dontDie
		// is set.
		if (y > (os.maxY + 2) * os.tileSize + hitTop && !dontDie) {
			snd.PlayDeathFromFall(gender, x - os.GetPlayerCenterX());
			StartDying("outside", 0, dir);
		}
	}
		
	void StartIdle() {
		speedY = 0;
		speedX = 0;
		LookAtPlayer();
		SetAnimPlayStatus("bruce_idle", "idle");
	}

	void DoIdle() {
		// Idle ends on the next frame where time is a multiple of 80.
		if (time % 80 == 0) {
			StartRun();
			return;
		}
	}

	void StartWheel() { 
		speedY = 0;
		// Backflips move at 2.5 times runSpeed, which is 2 px per frame.
		speedX = runSpeed * 2.5f;
		SetAnimPlayStatus("bruce_backflip","wheel");
	}


	void DoWheel() { 
		float xPos = x ;
		float yPos = y ;
 
		x += dir * speedX;

		// Measures against where the player will be 30 frames from now at the current speed.
		float playerDifX = Mathf.Abs(x - (player.locX + player.speedX*30));
		float playerDifY = Mathf.Abs(y - 8 - player.locY);

		if (os.IsLocWall(x + 24 * dir, (y-8), true, false, true)) {
			StartRun();
			return;
		} else if (!os.IsLocGround((int)x + 8 * dir, (int)y)) {
			// At a ledge with the player more than 30 px away, a forced gap jump is tried; failing
			// that, running takes over and turns at the edge.
			if (playerDifX > 30 && CheckJumpOverGap()) {
				return;
			}
			StartRun();
			return;
		} else if (time % 24 == 0) {
			if (playerDifX < 140) {
				StartRun();
				return;
			} else if ((dir == 1 && player.locX < x ) || (dir == -1 && player.locX > x )) {
				if (playerDifX > 150) {
					StartIdle();
					return;
				}				
			}
		}
	}

	void StartRun () {
		speedY = 0;
		speedX = runSpeed;
		SetAnimPlayStatus("bruce_walk","run");
	}

	void DoRun () { 
		float xPos = x ;
		float yPos = y ;

		// Eases speed a quarter of the way toward runSpeed each frame. Example: after a backflip
		// at 2.0, it goes (6 + 0.8) / 4 = 1.7, then 1.475.
		speedX = (speedX* 3 + runSpeed)*0.25f;
		x += dir * speedX;

		float playerDifX = Mathf.Abs(x - (player.locX + player.speedX*30));
		float playerDifY = Mathf.Abs(y - 8 - player.locY);

		if (hurtTime == 0 && CheckCloseAttack(30, 20, -15) && PlayerNotHurt() && flameLength == 0) {
			StartAttack();
			return;
		}
		
		//jump kick
		if (hurtTime == 0 && y <= player.locY && PlayerNotHurt() && playerDifY < 40 && playerDifX > 85 && playerDifX < 90 && (
			(dir == 1 && player.locX > x ) || (dir == -1 && player.locX < x ))) { 
			// The kick lands 100 px ahead, so that spot needs ground and no wall up to 112 px
			// ahead.
			if (!os.IsLocWall(x + 112 * dir, (y-8), true, false, true) && os.IsLocGround((int) x + 100 * dir , (int) y + 8 ) && flameLength == 0) {
				StartJumpKick();
				return;
			}
		}

		//jump to platform
		if (hurtTime == 0 && CheckJumpToPlayer()) {
			return;
		}

		//wall ahead
		if (os.IsLocWall(x + 24 * dir, (y -8), true, false, true)) {
			// At a wall, a forced jump is tried first, and only if none fits does the enemy turn
			// back.
			if (CheckJumpOverGap()) {
				return;
			}
			StartTurn();
			return;

		} else if (!os.IsLocGround((int)x + 8 * dir, (int)y)) {
			if (CheckJumpOverGap()) {
				return;
			}

			StartTurn();
			return;

		}
	
		else if (time % 30 == 0) { //else look at player
			// Every 30 frames the enemy turns if it is running away from the player.
			if ((dir == 1 && player.locX < x) || (dir == -1 && player.locX > x)) {
				StartTurn();
				return;
			}
		} 

		// Every 60 frames, if the player is over 120 px away and facing away from the enemy, the
		// enemy closes in with a backflip.
		if (time % 60 == 0 && playerDifX > 120) {
			if ((player.playerDir == 1 && player.locX > x) || (player.playerDir == -1 && player.locX < x)) {
				StartWheel();
			}
		} 

	}

	void StartAttack() {
		LookAtPlayer();
			
		// Alternates on attackIndex parity. "attack" is the round kick and "punch" the one-inch
		// punch; DoPlay maps each status to its own timing.
		if (attackIndex %2 == 0) {
			SetAnimPlayStatus("bruce_attack1", "attack");
			snd.PlayLevelGameSound("RoundKick" + Random.Range(1,4), x - os.GetPlayerCenterX());
		} else {
			SetAnimPlayStatus("bruce_attack2", "punch");
			snd.PlayLevelGameSound("OneInch" + Random.Range(1,4), x - os.GetPlayerCenterX());
		}

		attackIndex++;
	}

	void DoAttack() {
		// The round kick checks for a hit on frame 8 and ends on frame 40. A hit leads into an
		// idle pause, while a miss keeps the enemy running.
		if (time == 8) {
			successfulHit = CheckCloseAttack(35, 25, -15);
			if (successfulHit) {
				player.SetHit(dir, 1.5f, -3, 20);
				snd.PlayPunch();
			} else {
				snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX());
			}
		}

		if (time >= 40) {
			if (successfulHit) {
					StartIdle();
			} else {
				StartRun();
			}

			return;
		}
	}

	void DoPunch() {
		// The punch checks on frame 30, steps 1 px forward on each of frames 30 to 39, and ends on
		// frame 60.
		if (time == 30) {
			successfulHit = CheckCloseAttack(35, 20, -15);
			if (successfulHit) {
				player.SetHit(dir, 4, -3, 20);
				snd.PlayPunch();
			} else {
				snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX());
			}
		}
		if (time >= 30 && time < 40 ) {
			x+=dir;
		}

		if (time >= 60) {
			if (successfulHit) {
					StartIdle();
			} else {
				StartRun();
			}

			return;
		}
	}

	void StartJumpKick() {
		// Targets 100 px ahead at the same height over 40 frames. DoJumpKick turns this into 100 /
		// 40 = 2.5 px per frame on its first frame.
		toX = x + 100 * dir;
		toY = y;
		jumpLength = 40f;
		speedY = 0;

		SetAnimPlayStatus("bruce_jumpkick", "jumpkick");

		os.effects.AddEffect("smoke2", 4, x - 8, y - 10, 0, 0, 1);
		snd.PlayLevelGameSound("JumpKick" + Random.Range(1,4), x - os.GetPlayerCenterX());
	}

	void DoJumpKick() {

		if (time == 1) { 
			speedX = (toX - x) / jumpLength;		
		}

		x += speedX;

		if ((float) time <= jumpLength/2) {
			// A 20-px arc: the enemy eases up over the first 20 frames and eases back down over
			// the last 20.
			y = toY + os.EaseOut(time, 0, - 20, jumpLength/2);

		} else if ((float) time > jumpLength/2 && (float) time <= jumpLength ){
			y = toY + os.EaseIn(time - (int)(jumpLength/2), -20, 0, jumpLength/2);
		}

		if (time == (int) (jumpLength - 11)) {
			SetAnim("bruce_landkick");
		}

		if (time == (int) (jumpLength )) {
	               os.AddLandEffect ((int) x, (int) y, dir);

			speedX = runSpeed;
			StartRun();
		} 

		// Hit checks run on frames 3 to 29 and stop once the landing pose starts on frame 29. They
		// are skipped while hurtTime runs.
		if (time > 2 && time < (jumpLength - 10) && hurtTime == 0) {
			CheckJumpKickHit();
		}
	}

	bool CheckJumpKickHit() {
		if (PlayerNotHurt() && CheckPlayerHit(x + 12 * dir, y, 20, 20)) {
			snd.PlayPunch();
			player.SetHit(dir, 3, -3, 20);
			return true;
		}
		return false;
	}

	protected void DoJump () {
		if (time == 1) { 
			speedX = (toX - x) / jumpLength;
		}
		x += speedX;
		if ((float) time <= jumpLength/2) {
			// speedY * time shifts the baseline linearly toward the target height over the jump,
			// and a 50-px eased arc is added on top.
			y = toY + speedY * time + os.EaseOut(time, 0, - 50, jumpLength/2);

		} else if ((float) time > jumpLength/2 && (float) time <= jumpLength ){
			y = toY + speedY * time + os.EaseIn(time - (int)(jumpLength/2), -50, 0, jumpLength/2);
		} 
		if (time >= 8 && time < jumpLength - 7) {
			// On frames 8 up to jumpLength - 8, the sprite is raised 24 px with a shorter hit box.
			// When rotating, integer division turns it a quarter turn about every 2.5 frames: time
			// 12 gives 108 / 90 = 1 step, or 90 degrees, against the facing.
			y -= 24;
			SetHitSize(12, 12, 16, 24);
			if (rotate) enemy.SetRotation((int)((time - 9)*36/90) * 90 * -dir);
		}

		if (time == (int) (jumpLength - 14)) {
			SetAnim("bruce_land");
			enemy.SetRotation(0);
			rotate = false;
		}
		if (time == (int) (jumpLength - 7)) {
			SetHitSize(12, 12, 40);
		}
		if (time == (int) (jumpLength)) {
	               os.AddLandEffect ((int) x, (int) y, dir);
			
			// Snaps onto the tile boundary so rounding in the arc leaves the enemy standing
			// exactly on ground.
			y = ((int) (y/os.tileSize)) * os.tileSize;
			StartRun();
		} 
	}
		
	bool CheckJumpToPlayer() {
		if (player.status != "ground") return false; //wait till player touch ground
		if (player.locY == y) return false;

		int checkY;
		int checkDir = (int) x + dir * 8;

		//jump up
		if (player.locY < y) { 
			// Upward jumps try 3 or 2 tiles across and 5 down to 1 tile up. Downward jumps try
			// indices 0 to 5 (3, 2, 1, 4, 5, 6 tiles) and 6 down to 1 tile down.
			for (int i=0; i< 2; i++) {
				for (int h=0; h< 5; h++) {
					checkY = -5 + h; 
					if (CheckJumpOK(i, checkDir, checkY, true, false)) {
						return true;
					}
				}
			} 

		//jump down
		} else {
			for (int i=0; i< 6; i++) {
				for (int h=0; h< 6; h++) {
					checkY = 6 - h; 
					if (CheckJumpOK(i, checkDir, checkY, false, false)) {
						return true;
					}
				}
			}
		}
		return false;
	}


	bool CheckJumpOK(int i, int inX, int inY, bool inRotate = false, bool inForce = false) {
		int checkX = jumpXorder[i ] * 16 * dir;
		int checkY = inY * 16;
		// A landing spot needs ground at the target and no ground one tile above it, so there is
		// room to stand.
		if (os.IsLocGround(inX + checkX, (int) y + checkY) && !os.IsLocGround(inX + checkX, (int) y + (inY-1) * 16)) {

			// Unforced jumps are throttled: only every pause-th qualifying check goes ahead. With
			// pause 5, the fifth one jumps; with pause 0, every check does.
			if (inForce == false) {
				pauseTime++;
				if (pauseTime >= pause) {
					pauseTime = 0;
				} else {
					return false;
				}
			}
			//check for obstacles
			toX = inX + checkX;
			toY = ((int) (y/16f)) * 16;
			int endY = (int) toY + checkY;
			jumpLength = 50 + pause;

			// Samples evenly spaced midpoints along the line to the target, 20 px above foot
			// level, and cancels the jump if any point is inside a wall.
			int checks = Mathf.CeilToInt(Mathf.Sqrt(Mathf.Pow(Mathf.Abs(x-toX)/16f,2) + Mathf.Pow(Mathf.Abs(y-checkY)/16f,2)));
			for (int i2 = 0; i2 < checks; i2++) {
				float checkF = (i2 + 0.5f)/ checks;
				if (os.IsLocWall((int) Mathf.Lerp(x, toX, checkF), (int)Mathf.Lerp(y - 20, endY - 20, checkF), true, false, true)) return false;
			}

			// Vertical drift per frame: inY tiles times 16 over the jump length. Example: inY -3
			// with pause 10 gives -48 / 60 = -0.8.
			speedY = (y + inY * 16 - y)/jumpLength;

			SetAnimPlayStatus("bruce_startjump","jump");		            

			os.effects.AddEffect("smoke2", 4, x - 8, y - 10, 0, 0, 1);

			// Only rotation-enabled jumps spin, and then in about 60% of cases.
			rotate =  inRotate && Random.value > 0.4f;
			
			return true;
		}

		return false;
	}

	void StartTurn() {
		os.effects.AddEffect("smoke2", 4, x, y - 8, dir, 0, dir);
		SetDir(-dir);
		StartRun();
	}

	bool CheckJumpOverGap () {
		int j;
		int checkX = (int) x + dir * 8;
		// Tries 16 heights from enemyJumpYArray and, for each, indices 1 to 9 of jumpXorder (2, 1,
		// 4 to 10 tiles). It forces the jump so the pause throttle does not apply.
		for (int i=0; i < 16; i++) {
			j = os.enemyJumpYArray[i];
			for (int h=1; h< 10; h++) {
				if (CheckJumpOK(h, checkX, j, true, true)) {
					return true;
				}
			}
		} 

		return false;
	}

	protected override void StartDying (string inVer = "", int inVal = 0, int inDir = 0) {
		CheckScore();
		CheckLeaveHealthPickup();

		enemy.SetRotation(0);
		// The enemy falls backwards when the killing direction differs from its facing. It
		// launches at least 2 px per frame upward and drifts in that direction.
		backFall = dir != inDir;
		SetAnim(backFall ? "bruce_dyingBack" : "bruce_dyingFront");
		if (speedY > -2) speedY = -2;
		speedX = inDir;

		snd.PlayDeath(2, x - os.GetPlayerCenterX());

		base.StartDying (inVer, inVal, inDir);
	}

	protected override void DoDying () {
		// Reuses the thrown physics. Its landing branch calls SetDead because status is "dying".
		DoThrown ();
		UpdateAnim();
		EnemySetPos(x, y);
	}

	void SetDead () {
		speedY = 0;
		speedX = 0;
		enemy.SetRotation(0);
		enemy.SetSortingOrder(Random.Range(0, 100));
		os.AddLandEffect((int) x, (int)y, dir);
		os.AddLandEffect((int) x-10, (int)y - 1, dir);
		os.AddLandEffect((int) x+8, (int)y + 1, dir);
		snd.PlayAudioNoDuck("EnemyBodyFall");


		if (backFall) SetAnim("bruce_deadBack");
		else SetAnim("bruce_deadFront");

		status = "dead";
		os.StartGroundBlood(x, y);
		// Overrides the earlier random order with a value looked up from x, so each corpse's draw
		// order follows its position.
		int rndInt = - (int) (os.rnd [(int)Mathf.Abs (x) % 100 ] * 100);
		SetSortingOrder( rndInt );
		// A corpse resting on a wall tile moves to the "Enemies1" layer.
		if (os.IsLocWall(x, y + 8, true)) enemy.SetLayer("Enemies1");
	}

	protected override bool DoHurtLaser (Hurt.Laser inHurt) {
		if (!CheckIfHurtable()) return false;
		// Disintegrates away from the laser's source: a source to the right gives -1.
		int blowDir = inHurt.x - x > 0 ? -1 : 1;

		StartLaserDisintegrated(blowDir);
		return true;
	}
}
