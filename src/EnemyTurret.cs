/*
 * A sentry turret rises into place, can beep, can slide vertically and fires a timed burst. Start
 * must run before DoPlay, IsMoving or StartMoveRelative, because it creates the yEase they read.
 * Each frame DoPlay advances that ease and runs the beep or shooting timeline, both keyed on the
 * shared time counter. StartShoot hands control to DoShoot, which drives the laser sight, the
 * looping gun sound and the bullets, then returns to idle. Dying spawns an explosion and debris,
 * and Kill releases the laser sight and the loop sound.
 */
using UnityEngine;

public class EnemyTurret : EnemyBase {

	AudioSource weaponLoopSource;
	Easing yEase;
	bool dead;
	LaserSight laserSight;
	int muzzle;
	public EnemyTurret (Main inMain, int inX, int inY, int inEnemyVersion = 35, int inAlternative = 0, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = true) {
		healthMultiplier = true;
		SetEnemyVars (inMain, inX, inY, inEnemyVersion, inAlternative, 7, false, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, null, inHealthPickup, inNoTokenDrop);
		AddAnim("turretSlide", new int[]{0, 7, 1, 9, 2, 10, 1, 9, 0, 7, 3, 9, 4, 10, 3, 9});
		AddAnim("turretBeep", new int[]{5, 1000});
		AddAnim("turretIdle", new int[]{0, 7, 1, 9, 2, 10, 1, 9, 0, 7, 3, 9, 4, 10, 3, 9});
		AddAnim("turretLoad", new int[]{5, 8, 0, 3, 5, 8, 0, 3, 5, 8, 0, 3, 5, 8, 0, 1000});
		AddAnim("turretFire", new int[]{0, 2, 6, 2});
		snd.AddLevelClip("SentryLoop", "Audio/Weapons/SentryLoop");
		snd.AddLevelClip("SentryEnd", "Audio/Weapons/SentryEnd");
		snd.AddLevelClip("SentryAlert", "Audio/Weapons/SentryAlert");
		snd.AddLevelClip("SentryArmed", "Audio/Enemies/Taxman/SentryArmed");
		SetHitSize(15, 15, 28, 0, true);
		healthBarOffset = -4;
		enemy.SetLayer("Enemies1");
		enemy.SetSortingOrder(1);
		killValue = 0;
		keepActive = true;
		laserSight = new LaserSight();
		laserSight.Init(main, enemy.GetTransform(), 12, -16);
	}

	public void Start(int inX, int inY, int inDir = 1, int time = 60) {
		SetAnimPlayStatus("turretIdle");
		yEase = new Easing(0f);
		// The turret begins 219 units below inY and eases up to inY over time frames, 60 by
		// default.
		yEase.Start(inY+219, inY, time);
		SetPos(inX, inY+219);
		SetDir(inDir);
	}

	public int GetFacing() {
		return dir;
	}

	public bool IsMoving() {
		return !(yEase.IsDone());
	}

	protected override void DoPlay() {
		base.DoPlay();
		switch (playStatus) {
		case "turretBeep":
			// The beep status lasts 5 frames before falling back to idle.
			if (time == 5) {
				SetAnimPlayStatus("turretIdle");
			}
			break;
		case "turretLoad":
			DoShoot();
			break;
		}
		// Position follows the ease each frame. When the ease finishes, only the slide animation
		// is swapped back to idle; other animations are left alone.
		if (!(yEase.IsDone())) {
			SetPos(x, yEase.FrameEvent());
			if (yEase.IsDone()) {
				if (animVer == "turretSlide") {
					SetAnimPlayStatus("turretIdle");
				}
			}
		}
	}

	public bool IsAlive() {
		return !(dead);
	}

	public void StartBeep() {
		snd.PlayLevelGameSound("SentryArmed", x-os.GetPlayerCenterX());
		SetAnimPlayStatus("turretBeep");
	}

	public void StartShoot() {
		// Ignoring repeat calls keeps an active burst from restarting its timeline.
		if (playStatus == "turretLoad") {
			return;
		}
		SetAnimPlayStatus("turretLoad");
	}

	public void StartMoveRelative(float inY) {
		if (animVer == "turretIdle") {
			SetAnim("turretSlide", false);
		}
		// The turret moves by inY relative to its current y over 60 frames, and the target is
		// truncated to an int.
		yEase.Start(y, (int)(y+inY), 60);
	}

	public void DoShoot() {
		// Timeline: at frame 1 the alert plays and the laser turns on, and the laser tracks until
		// frame 59. At frame 60 the laser turns off and the loop sound starts. A bullet fires
		// every third frame from 60 to 87, ten shots in all, and frame 90 ends the burst before
		// any further firing.
		switch (time) {
		case 1:
			snd.PlayLevelGameSound("SentryAlert", x-os.GetPlayerCenterX());
			laserSight.SetActive(true);
			break;
		case 60:
			laserSight.SetActive(false);
			SetAnim("turretFire", false);
			weaponLoopSource = snd.StartEnemyLoop("SentryLoop", x-os.GetPlayerCenterX(), "level");
			break;
		case 90:
			StopWeaponSoundLoop();
			SetAnimPlayStatus("turretIdle");
			return;
		}
		if (time < 60) {
			laserSight.FrameEvent();
		}else if (time%3==0) {
			// muzzle toggles between 0 and 1, so shots and flashes alternate between y-16 and
			// y-13.
			muzzle++;
			if (muzzle > 1) {
				muzzle = 0;
			}
			os.AddEnemyBullet(0, x+32*dir, y-16+muzzle*3, 16*dir, os.GetRandomNumber()*0.4f, dir, 1000, 20, false, 1, true);
			os.effects.AddEffect("gunfire1", 2, x+dir*29, y-16+muzzle*3, 0, 0, dir);
			os.flyingObjects.StartShell(0, x+10*dir, y-16, -(1f+(Random.value*1.5f))*dir, -1.5f-(Random.value*2));
		}
	}

	protected override void ReactToShot (int[] inHurtArray) {
		snd.PlayHitMetal(x-os.GetPlayerCenterX());
		os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
	}

	protected override void StartDying (string inVer = "", int inVal = 0, int inDir = 0) {
		// In arcade mode, 100 points go to the kill source before the base dying logic runs.
		if (main.gameData.gameMode == GameMode.Arcade) {
			os.AddToGameScore((int)killSource, 100);
			os.ShowScorePopup("100", x, y-20, 1, false, null, 10000);
		}
		base.StartDying(inVer, inVal, inDir);
		dead = true;
		os.StartBigExplosion(x, y-20, 2, 0, 0, "Effects");
		// Seven debris pieces from frames 9 to 18 scatter relative to facing. The last piece
		// animates through four frames and spins in a random direction.
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[9]},
			x+dir*5, y-10,
			(Random.value+0.5f)*dir, -(2+Random.value), dir
		);
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[10]},
			x-dir*5, y-15,
			(Random.value+1f)*-dir, -(2+Random.value), dir
		);
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[11]},
			x, y+16,
			Random.Range(-1, 1+1)*dir, -(4f+Random.value), dir
		);
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[12]},
			x, y,
			Random.Range(-1, 1+1)*dir*0.6f, -Random.value, dir
		);
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[13]},
			x+dir*12, y-20,
			(0.5f+Random.value)*dir*0.6f, -Random.value, dir
		);
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[14]},
			x+dir*10, y-17,
			(0.3f+Random.value)*dir*0.6f, -Random.value, dir
		);
		os.flyingObjects.StartLargeDebris(
			new Sprite[]{frames[15],frames[16],frames[17],frames[18]},
			x+dir*14, y-15,
			(0.3f+Random.value)*dir*0.6f, -Random.value, dir
		).SetAnimation(6, true, true, true).SetRotation(4, Random.value<0.5f?1:-1);
	}

	public void RemoveLaser() {
		laserSight.SetActive(false);
	}

	protected override void DoDying () {
		Kill();
	}

	public override void Kill () {
		// The instant variant passes no end clip, unlike StopWeaponSoundLoop, which finishes with
		// SentryEnd.
		StopWeaponSoundLoopInstant();
		if (laserSight != null) {
			laserSight.Kill();
			laserSight = null;
		}
		base.Kill();
	}

	public void StopWeaponSoundLoop() {
		// The null check makes these calls harmless when no loop is running, and clearing the
		// field keeps a second call from touching the returned source.
		if (weaponLoopSource == null) {
			return;
		}
		snd.StopEnemyLoop(weaponLoopSource, "SentryEnd");
		weaponLoopSource = null;
	}

	public void StopWeaponSoundLoopInstant() {
		if (weaponLoopSource == null) {
			return;
		}
		snd.StopEnemyLoopInstant(weaponLoopSource, "", 0f, 1f);
		weaponLoopSource = null;
	}

}
