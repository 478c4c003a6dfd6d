/*
 * A hovering enemy patrols a fixed horizontal span, dodges incoming shots, swoops down to ground
 * level in a staff attack, and flies to the far end of the span before turning. Each frame its
 * position is the value of two Easing tracks plus a small Boing wobble divided by 20. The state
 * methods only restart those tracks at set values of the inherited time counter, and the position
 * is applied after them. speedX and speedY come from each frame's change in position and drive the
 * hover loop's pitch and the dying fall. The hover loop and scream audio sources are fetched
 * lazily, then returned to the pool and nulled on stop, kill, deactivation or instant death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHoverboard : EnemyBase {
	
	private int leftX;
	private int rightX;
	private int groundY;
	private Boing boingX;
	private Boing boingY;
	private Easing easeX;
	private Easing easeY;
	private float startY;
	private float startX;
	private float lengthX;
	/// <summary>
	/// Sprite frame numbers during which the staff overlay is shown. DoStaff gives each one its own
	/// offset.
	/// </summary>
	private List<int> staffOnFrames = new List<int>() {12, 13, 14, 26, 27};
	private SpriteObject staff;
	private bool staffOn;
	/// <summary>
	/// Cycles 1 to 6. It swaps the staff sprite at 1, 3 and 5 and resets at 6, so the spin repeats
	/// every six frames.
	/// </summary>
	private int staffTime;
	/// <summary>
	/// Counts attacks and dodges since the last move across the span. Once it reaches 2,
	/// StartAttackOrMoveSide forces a move, which resets it.
	/// </summary>
	private int attackCount;
	private bool dead;
	private AudioSource audioSource;
	private AudioSource scream;
	private int screamNr;
	private float lastLaugh;
	private int laughNr;
	private bool hoverOn;
	private int hoverVol;
	
	public EnemyHoverboard(Main inMain, int inX, int inY, int inMoveToX, int inAppear = 0, int inAppearX = 0,
			int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
			int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false) {
		SetEnemyVars(inMain, inX, inY, 43, 0, 1, false, inAppear, inAppearX, inAppearY, inAppearWidth,
				inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, inBountyId, false,
				inNoTokenDrop);
		
		startY = y;
		startX = x;
		// The span is the distance to the move-to point, and the enemy faces toward that point.
		// For example, x=100 and inMoveToX=300 give lengthX=200 and dir=1.
		lengthX = Mathf.Abs(x - inMoveToX);
		if (inMoveToX < x) {
			SetDir(-1);
		} else {
			SetDir(1);
		}
		
		SetHitSize(16, 16, 50);
		healthBarOffset = -12;
		noAim = true;
		
		string path = "Audio/Enemies/HoverBoard/";
		snd.AddLevelClip("hbattack1", path + "AttackLong1");
		snd.AddLevelClip("hbattack2", path + "AttackLong2");
		snd.AddLevelClip("hbdying", path + "Dying");
		snd.AddLevelClip("hbloop", path + "HoverBoardLoop");
		snd.AddLevelClip("hbstaff", path + "Spin");
		snd.AddLevelClip("hbappear", path + "Appear");
		for (int i = 1; i <= 4; i++) {
			snd.AddLevelClip("hbidle" + i, path + "Idle" + i);
		}
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		
		AddAnim("hbidle", new int[] {0,5,1,5,2,5,3,5,2,5,1,5});
		AddAnim("hbup", new int[] {9,1000});
		AddAnim("hbupend", new int[] {8,1000});
		AddAnim("hbdown", new int[] {10,8,11,1000});
		AddAnim("hbdownend", new int[] {10,5,8,5,9,20,8,1000});
		AddAnim("hbforward", new int[] {4,5,5,1000});
		AddAnim("hbbreak", new int[] {4,5,0,5,6,5,7,1000});
		AddAnim("hbbackward", new int[] {6,5,7,1000});
		AddAnim("hbbackend", new int[] {6,5,0,1000});
		AddAnim("hbstill", new int[] {0,1000});
		AddAnim("hbturn", new int[] {28,5,27,5,26,5,27,5,28,1000});
		AddAnim("hbattack1", new int[] {4,6,5,6,12,6,13,6,14,6,18,18,19,8,20,8,21,8,22,1000});
		AddAnim("hbattack1end", new int[] {23,8,24,8,25,6,26,6,27,6,28,1000});
		AddAnim("hbattack2", new int[] {4,6,5,6,12,6,13,6,14,6,20,6,21,6,22,1000});
		AddAnim("hbattack2end", new int[] {23,6,24,6,25,6,26,6,27,6,28,1000});
		AddAnim("hbdie", new int[] {33,8,34,8,35,1000});
		AddAnim("hbdead", new int[] {36,1000});
		AddAnim("hbgored", new int[] {-1,1000});
		
		enemy.SetLayer("Enemies1");
		SetMargins(200, 200);
		
		boingX = new Boing(0.001f, 1f);
		boingX.Start(100);
		boingY = new Boing(0.002f, 1f);
		boingY.Start(-50);
		easeX = new Easing(x);
		easeY = new Easing(y);
		
		// Must run after lengthX and the direction are set, because it probes the ground at the
		// middle of the span.
		SetGroundY();
		
		// Created as a child of the enemy transform, so the SetPos calls in DoStaff are offsets
		// from the enemy.
		staff = new SpriteObject(main, "staff", frames[15], 0, 0, enemy.GetTransform(), "Enemies1", -10, 1, 1, false);
		
		// A non-appearing enemy starts idle at once without a laugh. ActivateObject then starts
		// the hover loop because hoverOn is set.
		if (!appear) {
			hoverOn = true;
			StartIdle(0, false);
		}
		
		type = Hurtable.Type.Human;
	}
	
	protected override void StartFromAppear() {
		if (appearVersion == 1) {
			StartAppearFromGround();
		} else if (appearVersion == 6 || appearVersion == 8) {
			StartIdle(40);
			base.StartFromAppear();
			UpdateAnim();
			EnemySetPos(x, y);
		}
		// Resets the counter for every appear version, including the idle time set just above.
		time = 0;
	}
	
	public override void ActivateObject() {
		if (hoverOn) {
			StartHoverLoop();
		}
		base.ActivateObject();
	}
	
	public override void InactivateObject() {
		StopHoverSound();
		StopScream();
		base.InactivateObject();
	}
	
	private void StartHoverLoop() {
		if (audioSource == null) {
			audioSource = snd.StartEnemyLoop("hbloop", 0, "level");
		}
	}
	
	protected override void DoFrame(string inStatus) {
		float lastX = x;
		float lastY = y;
		if (inStatus == "appearFromGround") {
			DoAppearFromGround();
		}
		// Speeds are measured from the frame's movement rather than set directly, so the hover
		// pitch follows the rise from the ground.
		speedX = x - lastX;
		speedY = y - lastY;
		DoSoundLoops();
	}
	
	private void StartAppearFromGround() {
		status = "appearFromGround";
		time = 0;
		// Starts 120 px below the probed ground and eases up to the spawn height over 90 frames.
		// During the rise it is drawn on another layer and can't be hurt.
		SetPos(x, groundY + 120);
		easeY.Start(groundY + 120,  (int)startY, 90, false);
		SetAnim("hbup", false);
		SetLayer("Enemies3");
		hoverOn = true;
		StartHoverLoop();
		canBeHurt = false;
	}
	
	private void DoAppearFromGround() {
		SetPos(easeX.FrameEvent() + boingX.FrameEvent() / 20, easeY.FrameEvent() + boingY.FrameEvent() / 20);
		UpdateAnim();
		if (time == 10) {
			snd.PlayLevelGameSound("hbappear", x - os.GetPlayerCenterX());
		} else if (time == 40) {
			PlayLaugh();
		} else if (time >= 90) {
			StartIdle(0);
			status = EnemyBase.PLAY;
			SetLayer("Enemies1");
			canBeHurt = true;
		}
	}
	
	protected override void DoPlay() {
		float lastX = x;
		float lastY = y;
		if (playStatus == "idle") {
			DoIdle();
		} else if (playStatus == "attack1") {
			DoAttack1();
		} else if (playStatus == "moveside") {
			DoMoveToOtherSide();
		} else if (playStatus == "turn") {
			DoTurn();
		} else if (playStatus == "avoidhit") {
			DoAvoidHit();
		}
		
		// Applied after the state handler, so an easing restarted this frame moves the enemy on
		// the same frame.
		SetPos(easeX.FrameEvent() + boingX.FrameEvent() / 20, easeY.FrameEvent() + boingY.FrameEvent() / 20);
		speedX = x - lastX;
		speedY = y - lastY;
		DoStaff();
		DoSoundLoops();

		// Contact damage: the player is knocked away in the enemy's facing direction.
		if (player.InPlay() && CheckCloseAttack(24, 30, -14, 0, 0, false)) {
			player.SetHit(dir, 4, -4, 20, false, Hurt.Source.hostile, false);
			player.ApplyEffectBzz();
			os.AddLandEffect((int)x + 30 * dir, (int)y, 1);
		}
	}
	
	private void StartIdle(int inTime = 0, bool inLaugh = true) {
		SetAnimPlayStatus("hbidle", "idle", false);
		time = inTime;
		if (inLaugh) {
			PlayLaugh();
		}
	}
	
	private void DoIdle() {
		// A shot up to 160 px to either side, between 50 above and 10 below, triggers a dodge.
		// This is checked before the 40-frame wait, so dodging works from the first idle frame.
		if (os.CheckGotShot(bulletCollider.targetVer, x - 160, x + 160, y - 50, y + 10, false) != null) {
			StartAvoidHit();
		} else if (time < 40) {
			return;
		} else if (dir == 1 && player.locX < x || dir == -1 && player.locX > x) {
			StartMoveToOtherSide();
		} else if (Mathf.Abs(player.locX - x) < lengthX * 0.7f) {
			StartAttackOrMoveSide();
		}
	}
	
	private void StartAttackOrMoveSide() {
		if (attackCount < 2) {
			StartAttack1();
		} else {
			StartMoveToOtherSide();
		}
	}
	
	protected override void ReactToShot(int[] inHurtArray) {
		os.StartBlood(x, inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000);
		// Being hit while idle makes it answer at once instead of waiting out the idle delay.
		if (playStatus == "idle") {
			StartAttackOrMoveSide();
		}
	}
	
	public override bool CheckBeHurt(Hurt.Standard inHurt) {
		if (playStatus == "appearFromGround" || playStatus == null) {
			return false;
		}
		// A thrown object near the body centre, about 20 px above y, triggers a dodge. That sets
		// playStatus to avoidhit, so the check below rejects this same hit.
		if (playStatus == "idle" && inHurt.type == "throwable" && Mathf.Abs(inHurt.x - x) < 100 && Mathf.Abs(inHurt.y - (y - 20)) < 50) {
			StartAvoidHit();
		}
		if (playStatus == "avoidhit") {
			return false;
		}
		return base.CheckBeHurt(inHurt);
	}
	
	/// <summary>
	/// Reuses the attack start with a higher lift of 40 px over 30 frames, then relabels the status
	/// so DoAttack1's swoop does not run. The dodge still raises attackCount.
	/// </summary>
	private void StartAvoidHit() {
		if (attackCount < 2) {
			StartAttack1(40, 30, 6);
			playStatus = "avoidhit";
		} else {
			StartMoveToOtherSide();
		}
	}
	
	private void DoAvoidHit() {
		if (time == 24) {
			SetAnim("hbupend", false);
		}
		if (time == 40) {
			// At frame 40 the dodge chains into a real attack, or into a move if two attacks have
			// already been used.
			StartAttackOrMoveSide();
			return;
		}
		if (time == 65) {
			SetAnim("hbdownend", false);
		}
		if (time == 100) {
			StartIdle(0, true);
		}
	}

	private void StartMoveToOtherSide() {
		SetAnimPlayStatus("hbforward", "moveside", false);
		// Glides lengthX in the facing direction over 100 frames while rising 20 px.
		// DoMoveToOtherSide then eases y back to startY and ends with a turn at frame 100.
		easeX.Start(x, (int)(x + lengthX * dir), 100, false);
		easeY.Start(y, (int)y - 20, 40, false);
		attackCount = 0;
	}

	private void DoMoveToOtherSide() {
		switch(time) {
			case 40:
				easeY.Start(y, (int)startY + 4, 40, false);
				break;
			case 50:
				SetAnim("hbbreak", false);
				easeY.Start(y, (int)startY, 50, false);
				break;
			case 80:
				easeY.Start(y, (int)startY, 20, false);
				break;
			case 85:
				SetAnim("hbbackend", false);
				break;
			case 100:
				StartTurn();
				break;
		}
	}
	
	private void StartTurn() {
		SetAnimPlayStatus("hbturn", "turn", false);
	}
	
	private void DoTurn() {
		// After the 25-frame turn animation, the facing flips and idling resumes.
		if (time >= 25) {
			SetDir(-dir);
			StartIdle(0, true);
		}
	}
	
	private void StartAttack1(int upVal = 20, int moveUpTime = 24, int addTime = 6) {
		SetAnimPlayStatus("hbattack1", "attack1", false);
		easeY.Start(y, (int)y - upVal, moveUpTime, false);
		// Holds the current x so any earlier horizontal glide stops.
		easeX.Start(x, (int)x, 1, false);
		// Moves the counter forward by addTime, which shifts where DoAttack1's fixed frame checks
		// fall.
		time += addTime;
		attackCount++;
		// A single scream source is kept while attacking. The clip alternates between hbattack1
		// and hbattack2 on each attack.
		if (scream == null) {
			scream = snd.GetEnemyAudioSource();
		}
		screamNr++;
		if (screamNr > 2) {
			screamNr = 1;
		}
		scream.clip = snd.levelClips["hbattack" + screamNr];
		scream.Play();
	}
	
	private void DoAttack1() {
		// Timeline: at frame 36 it dives to groundY over 44 frames, at 40 it dashes lengthX
		// forward over 80, and at 80 it climbs back to startY. At 120 it faces back, having ended
		// at the other end of the span.
		if (time == 36) {
			easeY.Start(y, groundY, 44, false);
		}
		if (time == 40) {
			easeX.Start(x, (int)(x + lengthX * dir), 80, false);
		}
		if (time == 80) {
			easeY.Start(y, (int)startY, 40, false);
			SetAnim("hbattack1end", false);
		}
		if (time >= 120) {
			StopScream();
			StartIdle(0, true);
			SetDir(-dir);
		}
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0) {
		base.StartDying(inVer, inVal, inDir);
		
		speedY = -1.5f;
		// speedX is kept as a non-negative magnitude of at least 1.5, because DoDying applies the
		// direction through dir.
		speedX = Mathf.Max(Mathf.Abs(speedX / 2), 1.5f);
		os.flyingObjects.StartLargeDebris(gfx.GetSpriteFrames(frames, new int[] {37, 38, 39, 40, 41, 42}), x, y, speedX * dir, -2, dir, 0, 8).SetAnimation(4);
		if (!dead) {
			SetAnim("hbdie", false);
		}
		StopHoverSound();
		StopScream();
		snd.PlayLevelGameSound("hbdying", x - os.GetPlayerCenterX());
		hoverOn = false;
		CheckScore();
	}
	
	protected override void DoDying() {
		DoStaff();
		if (dead) {
			status = "dead";
		} else {
			float lastX = x;
			speedY += 0.15f;
			speedX *= 0.99f;
			x += speedX * dir;
			// A wall 16 px ahead undoes the step and reverses, so the body bounces off walls while
			// falling.
			if (os.IsLocWall(x + 16 * dir, y, true)) {
				x = lastX;
				SetDir(-dir);
			}
			y += speedY;
			if (os.IsLocGround((int)x, (int)y, true)) {
				// Snaps down to the 16 px tile edge; for example, y=100.7 becomes 96.
				y = (int)(y / 16) * 16;
				status = "dead";
				os.AddLandEffect((int)x - 12, (int)y, 1);
				os.AddLandEffect((int)x + 12, (int)y, 1);
				SetAnim("hbdead", false);
				os.StartGroundBlood(x, y);
				os.BounceCam(0, 5);
				snd.PlayLevelGameSound("BountyLanding", x - os.GetPlayerCenterX(), GetVol());
			}
			SetPos(x, y);
			UpdateAnim();
		}
	}
	
	public override float GetVol(float inY = -1.0f) {
		// Ignores the argument and always uses the current y.
		return base.GetVol(y);
	}

	private void DoStaff() {
		// Shows and moves the staff only on the listed frames. The spin sound plays once each time
		// the staff turns on.
		if (staffOnFrames.Contains(animFrameNr)) {
			switch (animFrameNr) {
				case 12:
					staff.SetPos(-20, -13);
					break;
				case 13:
					staff.SetPos(-19, -18);
					break;
				case 14:
					staff.SetPos(-19, -22);
					break;
				case 26:
					staff.SetPos(5, -22);
					break;
				case 27:
					staff.SetPos(-15, -12);
					break;
			}
			staffTime++;
			switch (staffTime) {
				case 1:
					staff.SetSprite(frames[15]);
					break;
				case 3:
					staff.SetSprite(frames[16]);
					break;
				case 5:
					staff.SetSprite(frames[17]);
					break;
				case 6:
					staffTime = 0;
					break;
			}
			if (!staffOn) {
				staffOn = true;
				staff.SetActive(true);
				snd.PlayLevelGameSound("hbstaff", x - os.GetPlayerCenterX(), GetVol());
			}
		} else {
			if (staffOn) {
				staffOn = false;
				staff.SetActive(false);
			}
		}
	}

	private void PlayLaugh() {
		// Laughs at most once every 4 seconds of game time. The clip cycles through hbidle1 to
		// hbidle4.
		if (Time.time < lastLaugh + 4) {
			return;
		}
		lastLaugh = Time.time;
		laughNr++;
		if (laughNr > 4) {
			laughNr = 1;
		}
		snd.PlayLevelGameSound("hbidle" + laughNr, x - os.GetPlayerCenterX(), GetVol());
	}
	
	private void DoSoundLoops() {
		// Pan is the offset from the player divided by 300, clamped to ±0.6. For example, 150 px
		// to the right gives 0.5.
		float pan = os.LimitVal((x - os.GetPlayerCenterX()) / 300, -0.6f, 0.6f);
		float vol = GetVol();
		if (scream != null) {
			scream.panStereo = pan;
			scream.volume = vol;
		}
		if (audioSource != null) {
			// Fades the hover loop in by 2% per call, reaching full volume after 50 calls.
			if (hoverVol < 100) {
				hoverVol += 2;
			}
			audioSource.panStereo = pan;
			audioSource.volume = vol * (hoverVol / 100f);
			// Faster motion raises the pitch; speeds of 2 and 2 give 1.1.
			float pitch = 1 + (Mathf.Abs(speedY) + Mathf.Abs(speedX)) / 40f;
			audioSource.pitch = pitch;
		}
	}
	
	private void SetGroundY() {
		// Scans down one 16 px tile at a time, up to 8 tiles, from the tile at y. For y=100 the
		// first probe is at 112+8. If no ground is found, groundY ends 128 px below the starting
		// tile.
		int tempY = (int)(y / 16) * 16;
		int tempX = (int)(x + lengthX / 2 * dir);
		for (int i = 1; i < 9; i++) {
			tempY += 16;
			if (os.IsLocGround(tempX, tempY + 8, true)) {
				break;
			}
		}
		groundY = tempY;
	}

	private void StopScream() {
		if (scream != null) {
			// Nulled so the next attack fetches a fresh source from the pool.
			snd.ReturnEnemyLoop(scream, true);
			scream = null;
		}
	}

	private void StopHoverSound() {
		if (audioSource != null) {
			snd.ReturnEnemyLoop(audioSource, true);
			audioSource = null;
		}
	}

	public override void Kill() {
		StopHoverSound();
		StopScream();
		if (staff != null) {
			staff.Kill();
			staff = null;
			staffOn = false;
		}
		base.Kill();
	}
	
	/// <summary>
	/// Used by deaths that skip StartDying: it silences both sounds and hides the staff.
	/// </summary>
	private void DoInstaKill() {
		StopHoverSound();
		StopScream();
		if (staffOn) {
			staffOn = false;
			staff.SetActive(false);
		}
	}

	protected override void StartLaserDisintegrated(int inDir) {
		base.StartLaserDisintegrated(inDir);
		DoInstaKill();
	}

	protected override void StartDisintegrated() {
		base.StartDisintegrated();
		DoInstaKill();
	}

	protected override void StartGored(int inDir, int inDamage) {
		base.StartGored(inDir, inDamage);
		DoInstaKill();
	}
}
