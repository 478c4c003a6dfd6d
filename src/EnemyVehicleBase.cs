/*
 * Shared behaviour for ground vehicles. DoPlay runs the run or turn state, then DoPhysics, then
 * pans the engine sound and scales it by distance to the player. It returns the audio source once
 * the non-looping clip ends. Subclasses supply CheckTurn, DoAttack, animation and sound names, and
 * speed limits. The base provides gravity, wall stops, landing bounces, fall-out death, dash kicks
 * and bomb knockback. Kill and InactivateObject release the engine source, and Kill also kills any
 * riders.
 */
using UnityEngine;

public class EnemyVehicleBase : EnemyBase {

	protected string engineRunSound = "";
	protected string engineEndSound = "";
	protected AudioSource engineSource;
	protected float accelerationSpeed;
	protected float moveMaxSpeed;
	protected float rightLimit;
	protected float leftLimit;
	protected float turnDistance;
	protected int targetTime;
	protected int bulletVer;
	protected int sortingOrder;
	protected string turnAnim;
	protected string runAnim;
	protected string fallAnim;
	protected string landAnim;
	protected string landSound;
	protected string jumpSound;
	protected float bounce = 0.4f;
	protected int bounceHold;
	protected int bounceHoldTime = 4;
	protected EnemyRun[] riders;

	public EnemyVehicleBase () {
		fireDamage = 2;
		fireMaxTime = 90;
	}

	public override void InactivateObject() {
		base.InactivateObject();
		triggerOn = false;
		if (engineSource != null) {
			snd.ReturnEnemyLoop(engineSource);
			engineSource = null;
		}
	}

	protected override void DoPlay () {
		if (playStatus == "run") {
			DoRun();
		}else if (playStatus == "turn") {
			DoTurn();
		}
		DoPhysics();
		if (engineSource != null) {
			if (engineSource.isPlaying) {
				engineSource.panStereo = (x-os.GetPlayerCenterX())/250;
				engineSource.volume = snd.GetDistanceVolume(x-os.GetPlayerCenterX(), 400, 1.3f, 0);
			}else {
				snd.ReturnEnemyLoop(engineSource);
				engineSource = null;
			}
		}
	}

	protected virtual void DoPhysics () {
		// The probe looks 24 units ahead in the facing direction plus this frame's move. A wall
		// there zeroes horizontal speed instead of moving the vehicle.
		if (!os.IsLocWall(x+dir*24+speedX, y-8, true, false, true)) {
			x += speedX;
		}else {
			speedX = 0;
		}
		// While bounceHold counts down, y stays put. At zero the stored fall speed flips upward,
		// scaled by bounce; for example, landing at 3 with bounce 0.4 waits 4 frames, then speedY
		// becomes -1.2.
		if (bounceHold > 0) {
			bounceHold--;
			if (bounceHold == 0) {
				speedY = -speedY*bounce;
			}
		}else {
			if (speedY > -0.1f && os.IsLocGround((int)x, (int)y)) {
				// Feet snap to the top of the tile row. Landings slower than 0.2 just stop, faster
				// ones bounce, and landings over 2 also play landSound.
				y = Mathf.FloorToInt(y/os.tileSize)*os.tileSize;
				if (speedY < 0.2f) {
					speedY = 0;
				}else {
					bounceHold = bounceHoldTime;
					if (speedY > 2f && landSound != null) {
						snd.PlayLevelGameSound(landSound, x-os.GetPlayerCenterX());
					}
				}
			}else {
				speedY += 0.1f;
				// speedY equals 0.1 only on the first frame of falling from rest, so jumpSound
				// plays once on leaving ground with no floor 16 units below.
				if (speedY == 0.1f) {
					if (jumpSound != null && !os.IsLocGround((int)x, (int)(y+16))) {
						snd.PlayLevelGameSound(jumpSound, x-os.GetPlayerCenterX());
					}
				}
			}
			y += speedY;
		}
		SetPos(x, y);
	}

	protected virtual bool CheckTurn () {
		return false;
	}

	protected virtual void DoTurn () {
		speedX *= 0.95f;
	}

	protected virtual void DoRun () {
		if (time == 1) {
			AccelerateSound();
		}
		// For example, with accelerationSpeed 0.1 and moveMaxSpeed 3, speed climbs 0.1 per frame
		// toward 3 in the facing direction.
		speedX = Mathf.Clamp(speedX+accelerationSpeed*dir, -moveMaxSpeed, moveMaxSpeed);
		// A true result ends this frame's run logic, skipping the animation, attack and fall-out
		// checks.
		if (CheckTurn()) {
			return;
		}
		if (fallAnim != null) {
			if (speedY > 0.3f) {
				if (os.IsLocGround((int)x, (int)(y+speedY)) && speedY > 0.5f) {
					SetAnim(landAnim, false);
				}else {
					SetAnim(fallAnim, false);
				}
			}else {
				if (speedY == 0) {
					if (animVer == fallAnim || animVer == landAnim) {
						SetAnim(runAnim, false);
					}
				}
			}
		}
		DoAttack();
		// Falling more than two tiles below the map's last row, plus hitTop, kills the vehicle
		// unless dontDie is set.
		if (y > (os.maxY+2)*os.tileSize+hitTop && !dontDie) {
			snd.PlayDeathFromFall(gender, x-os.GetPlayerCenterX());
			StartDying("outside", 0, dir);
		}
	}

	protected virtual void DoAttack () {

	}

	protected override void ActionFromAnimationFrame (int inFrame) {
		// Any animation-frame action ends the current animation. After a turn the facing flips,
		// and then the vehicle resumes running.
		if (animVer == turnAnim) {
			SetDir(-dir);
		}
		SetAnimPlayStatus(runAnim, "run");
	}

	protected override void ReactToShot (int[] inHurtArray) {
		snd.PlayHitMetal(x-os.GetPlayerCenterX());
		os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
	}

	protected override bool CheckHurtStandard (Hurt.Standard inHurt) {
		if (inHurt.type == "dash") {
			float dif = Mathf.Abs(inHurt.x-x);
			// A dash within 28 units vertically and 40 horizontally kicks the vehicle away from
			// the dasher for 20 damage and consumes the hit.
			if (Mathf.Abs(inHurt.y-y) < 28 && dif < 40) {
				int kickDir = -1;
				if (inHurt.x < x) {
					kickDir = 1;
				}
				os.effects.AddEffect("smoke2", 4, x-10*dir, y-20, 0, 0, dir);
				DoGetHurt("kick", 20, kickDir);
				snd.PlayKick();
				return true;
			}
		}
		return base.CheckHurtStandard(inHurt);
	}

	public override void Kill () {
		if (engineSource != null) {
			snd.ReturnEnemyLoop(engineSource);
			engineSource = null;
		}
		if (riders != null) {
			for(int i = 0; i<riders.Length; i++) {
				riders[i].Kill();
			}
			riders = null;
		}
		base.Kill();
	}

	public void AccelerateSound() {
		if (engineSource == null) {
			engineSource = snd.GetEnemyAudioSource();
		}
		engineSource.clip = snd.levelClips[engineRunSound];
		engineSource.loop = false;
		engineSource.Play();
	}

	public void BreakSound() {
		if (engineSource == null) {
			engineSource = snd.GetEnemyAudioSource();
		}
		engineSource.clip = snd.levelClips[engineEndSound];
		engineSource.loop = false;
		engineSource.Play();
	}

	protected override bool DoHurtBomb (Hurt.Bomb inHurt, float inPower, float inRange = 0) {
		// A blast lifts the vehicle: power 1 with damage 100 lowers speedY by 1. The base then
		// receives 1.2 times the power.
		speedY -= inPower*2*inHurt.damage/200;
		return base.DoHurtBomb(inHurt, inPower*1.2f, inRange);
	}

}
