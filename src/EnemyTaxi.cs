/*
 * An enemy vehicle that drives toward a target x and stops when a player or revive player comes
 * near, while mounted riders on child sprites attack on their own frame counters. DoPlay runs once
 * per frame and does the work in order: score and rider bookkeeping, the bat, uzi, shotgun and
 * pistol cycles, rider drops as health falls, idle or run movement, cosmetic offsets, audio
 * panning and the camera. The three gun cycles restart at fixed points of a shared 210-frame
 * weaponTime clock, so they fire one after another. The camera moves through "off", "start",
 * "active" and "end", and os.objectMoveCam is held from ActivateCam until the end ease finishes.
 * On death the riders still inside are thrown out or killed at once, and Kill returns the audio
 * loops and kills every child sprite.
 */
using UnityEngine;
// Behaviour: Starts on the street driving (to a target in clips), when approaches the player stops and shoots the player until he leaves or dies.

public class EnemyTaxi : EnemyBase {

	private AudioSource uziSource;
	private AudioSource engineSource;
	private AudioSource screamSource;
	private SpriteObject wheelsFront;
	private SpriteObject wheelsBack;
	private SpriteObject taxiSign;
	private SpriteObject lights;
	private SpriteObject driver;
	private SpriteObject riderBat;
	private SpriteObject riderUzi;
	private SpriteObject riderPistol;
	private SpriteObject riderHeadbang;
	private SpriteObject riderShotgun;
	private SpriteObject riderAppear;
	/// <summary>
	/// Pool of eight runners parked at x -1000. They are dropped from the end of the array
	/// backwards, so riders[ridersLeft] onward have already left the taxi.
	/// </summary>
	protected EnemyRun[] riders;
	/// <summary>
	/// Riders still inside. It is also the index boundary used by the drop code and by
	/// DroppedAlive.
	/// </summary>
	private int ridersLeft;
	private int ridersAlive;
	/// <summary>
	/// Frames since the last drop. Once it passes 300 (10 s at 30 fps), DroppedAlive stops counting
	/// the rider as alive.
	/// </summary>
	private int ridersAliveTimer;
	private int statusDropping;
	private int statusBat;
	/// <summary>
	/// The start values lie past each weapon's firing frames, so no gun fires before its first
	/// reset on the weaponTime clock. For example, the uzi starts at 46 and its next case is 49,
	/// which only sets an aim sprite.
	/// </summary>
	private int statusPistol = 60;
	private int statusUzi = 46;
	private int statusShotgun = 70;
	/// <summary>
	/// Alternates uzi shots between two vertical trajectories.
	/// </summary>
	private int bulletVer;
	/// <summary>
	/// Set once targetX is reached. After that DoIdle never switches back to "run".
	/// </summary>
	private bool permanentlyStopped;
	private readonly int targetX;
	private int weaponTime;
	/// <summary>
	/// Frames from an uzi reset to its first shot. Every uzi case label is built from it, so the
	/// labels must stay distinct constants.
	/// </summary>
	private const int aimDelay = 30;
	private int camTime;
	/// <summary>
	/// Rate-limited copy of x that the camera follows, so camera jumps are smoothed.
	/// </summary>
	private float lastX;
	private float smoothCamX;
	private float smoothCamY;
	protected Vector2 camPos;
	protected Vector2 smoothCamPos;
	private Easing camEaseX;
	private Easing camEaseY;
	private float camX;
	private float camY;
	/// <summary>
	/// One of "off", "start", "active" or "end". It is switched in DoPlay, ActivateCam, DisableCam
	/// and GoCam.
	/// </summary>
	private string camState = "off";
	protected ScorePool score;

	//****************************************************************************
	// Init
	//****************************************************************************
	public EnemyTaxi (Main inMain, int inX, int inY, int inEnemyVersion = 27, int inAlternative = 0, int inTargetX = 0) {
		healthMultiplier = true;
		SetEnemyVars (inMain, inX, inY, inEnemyVersion, inAlternative);
		healthBarOffset = -20;
		// Sounds
		snd.AddLevelClip ("TaxiAccelerating", "Audio/Enemies/Vehicles/EnemyTaxiAccelerating");
		snd.AddLevelClip ("TaxiBraking", "Audio/Enemies/Vehicles/EnemyTaxiBraking");
		snd.AddLevelClip ("TaxiIdle", "Audio/Enemies/Vehicles/EnemyTaxiIdle");
		snd.AddLevelClip ("TaxiScream", "Audio/Enemies/Enemies/TaxiMob");
		snd.AddLevelClip ("Shotgun_attack", "Audio/Enemies/Enemies/Enemy3Shotgun");
		snd.AddLevelClip ("EnemyUziLoop", "Audio/Enemies/Enemies/Enemy_Uzi_Loop");
		snd.AddLevelClip ("EnemyUziEnd", "Audio/Enemies/Enemies/Enemy_Uzi_End");

		enemy.SetSortingOrder (-3);

		AddAnim ("taxi_idle",	new[] { 0, 1000 });
		wheelsFront = new SpriteObject (main, "TaxiFrontWheels");
		// The start offsets match the small values DoPlay later passes to SetPos (for example -33
		// for the front wheels), so those later calls place children relative to the taxi body.
		// Wheels are drawn at -4, behind the body at -3.
		wheelsFront.Start (x + -33, y + 4, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		wheelsFront.SetSortingOrder (-4);
		wheelsFront.SetSprite (frames [2]);
		wheelsFront.SetParent (enemy.GetTransform (), false);
		wheelsBack = new SpriteObject (main, "TaxiBackWheels");
		wheelsBack.Start (x + 33, y + 4, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		wheelsBack.SetSortingOrder (-4);
		wheelsBack.SetSprite (frames [2]);
		wheelsBack.SetParent (enemy.GetTransform (), false);
		taxiSign = new SpriteObject (main, "TaxiSign");
		taxiSign.Start (x + 40, y - 14, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		taxiSign.SetSortingOrder (-2);
		taxiSign.SetSprite (frames [4]);
		taxiSign.SetParent (enemy.GetTransform (), false);
		lights = new SpriteObject (main, "TaxiLights");
		lights.Start (x + -16, y - 46, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		lights.SetSortingOrder (-2);
		lights.SetSprite (frames [5]);
		lights.SetParent (enemy.GetTransform (), false);
		driver = new SpriteObject (main, "taxiDriver");
		driver.Start (x + -18, y - 28, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		driver.SetSortingOrder (-2);
		driver.SetSprite (frames [23]);
		driver.SetParent (enemy.GetTransform (), false);
		riderBat = new SpriteObject (main, "riderBat");
		riderBat.Start (x + -2, y - 38, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		riderBat.SetSortingOrder (-2);
		riderBat.SetSprite (frames [6]);
		riderBat.SetParent (enemy.GetTransform (), false);
		riderUzi = new SpriteObject (main, "riderUzi");
		riderUzi.Start (x + 35, y - 46, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		riderUzi.SetSortingOrder (-2);
		riderUzi.SetSprite (frames [18]);
		riderUzi.SetParent (enemy.GetTransform (), false);
		riderPistol = new SpriteObject (main, "riderPistol");
		riderPistol.Start (x + 42, y - 26, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		riderPistol.SetSortingOrder (-1);
		riderPistol.SetSprite (frames [12]);
		riderPistol.SetParent (enemy.GetTransform (), false);
		riderHeadbang = new SpriteObject (main, "riderHeadbang");
		riderHeadbang.Start (x + 16, y - 44, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		riderHeadbang.SetSortingOrder (-3);
		riderHeadbang.SetSprite (frames [24]);
		riderHeadbang.SetParent (enemy.GetTransform (), false);
		riderShotgun = new SpriteObject (main, "riderShotgun");
		riderShotgun.Start (x + 4, y - 7, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		riderShotgun.SetSortingOrder (-1);
		riderShotgun.SetSprite (frames [30]);
		riderShotgun.SetParent (enemy.GetTransform (), false);
		riderAppear = new SpriteObject (main, "riderAppear");
		riderAppear.Start (x + 16, y - 14, 0, 0, 0, "Enemies2", 0, 0, 0, 4, false, 1.0f, 1.0f, 480);
		riderAppear.SetSortingOrder (-2);
		// Stays empty except during a drop sequence in DoPlay.
		riderAppear.SetSprite (null);
		riderAppear.SetParent (enemy.GetTransform (), false);
		// Eight runners with differing versions. With the thresholds in DoPlay, at most three drop
		// during the fight (indices 7, 6, 5), and the other five spill out in StartDying.
		riders = new[] { new EnemyRun (main, -1000, 0, 7), new EnemyRun (main, -1000, 0, 3), new EnemyRun (main, -1000, 0, 1),
						new EnemyRun (main, -1000, 0, 2), new EnemyRun (main, -1000, 0, 3, 2), new EnemyRun (main, -1000, 0, 6),
						new EnemyRun (main, -1000, 0, 7, 2), new EnemyRun (main, -1000, 0, 6, 2) };
		riders [0].downTime = 31;
		riders [2].downTime = 41;
		riders [3].downTime = 21;
		ridersLeft = riders.Length;
		targetX = inTargetX;
		// Faces toward the target. If the target equals x, or is left at 0 while x is positive,
		// the taxi faces -1.
		if (inTargetX > x)
			SetDir (1, false);
		else
			SetDir (-1, false);
		SetPos (x, y);
		SetAnimPlayStatus ("taxi_idle", "run", false);
		taxiSign.SetDir (-dir, false);
		yOffset = 4;
		SetHitSize (56, 56, 55, 20, true);
		fireDamage = 2;
		fireMaxTime = 90;
		keepActive = true;
		killValue = 0;
		camEaseX = new Easing (0f);
		camEaseY = new Easing (0f);
		// The score pool gets startHealth rounded down to a multiple of 10. For example, 1234
		// gives (int)123.4 * 10 = 1230.
		score = new ScorePool (main, (int)(startHealth / 10f) * 10, ShowScorePopup);
	}

	// Score popup display
	protected virtual void ShowScorePopup (int inVal) {
		os.ShowScorePopup (inVal.ToString (), x, y - 60, 1);
	}

	//****************************************************************************
	// Activate / Inactivate
	//****************************************************************************

	// Activate when coming into camera range, but if dir is one way, won't activate unless already in the screen centre or past it
	public override bool IdleEvent () {
		// Returns true while it keeps waiting and false once it is active. Activation needs the
		// taxi to be in screen range and on the near side of screen centre for its direction. With
		// camX 0, screen width 640 and myRes 1, the centre is 320: a taxi with dir 1 at x 300
		// activates, one at x 400 does not.
		if (!activated) {
			if (os.IsObjectInScreenRange (x, y, marginX, marginY)) {
				if ( (dir == 1 && x < (os.camX + gfx.screenWidth / 2) / myRes ) || 
					 (dir == -1 && x > (os.camX + gfx.screenWidth / 2) / myRes) ) {
					if (!activated) {
						activated = true;
						os.ActivateObject (this);
						ActivateObject ();
					}
					return false;
				}
			}
			return true;
		} else {
			return false;
		}

	}

	// Add to list of move objects
	public override void ActivateObject () {
		base.ActivateObject ();
		// The engine clip matches the current state. DoIdle and DoRun swap it later on their first
		// frame.
		engineSource = snd.StartEnemyLoop (playStatus == "run" ? "TaxiAccelerating" : "TaxiIdle", x - os.GetPlayerCenterX(), "level", 1);
		screamSource = snd.StartEnemyLoop ("TaxiScream", x - os.GetPlayerCenterX(), "level", 1);
		os.AddMoveObject (this);
	}

	// Remove from MoveObject list
	public override void InactivateObject () {
		base.InactivateObject ();
		os.RemoveMoveObject (this);
		// All three loops are handed back and cleared, so DoPlay must not run again before
		// ActivateObject recreates them.
		snd.ReturnEnemyLoop (uziSource);
		uziSource = null;
		snd.ReturnEnemyLoop (engineSource);
		engineSource = null;
		snd.ReturnEnemyLoop (screamSource);
		screamSource = null;
	}

	protected override bool DoGetHurt (string inVer, int inVal = 0, int inDir = 0) {
		// Damage only counts toward the score pool when the taxi can be hurt, and it is recorded
		// before the base class applies it.
		if (!CheckIfHurtable ())
			return false;
		score.AddDamage (killSource, inVal);
		return base.DoGetHurt (inVer, inVal, inDir);
	}

	//****************************************************************************
	// Helpers
	//****************************************************************************

	// Move head up and down
	public override void SetPos(float inX, float inY) {
		base.SetPos (inX, inY);
		// time/10%2 alternates 0 and 1 every 10 frames, so the body bobs between y-4 and y-3.
		enemy.SetPosY (y - 4 + time / 10 % 2);
	}

	// Use enemy.sprite dir when frontface
	public override void SetDir(int inDir, bool inForce = false) {
		base.SetDir (inDir, inForce);
		// The body sprite is drawn facing opposite to dir.
		enemy.SetDir (-dir);
	}

	//****************************************************************************
	// Main
	//****************************************************************************

	protected override void DoPlay () {
		score.FrameEvent (health);
		// DroppedAlive also drops dead or timed-out riders from ridersAlive as a side effect.
		if (DroppedAlive())
			ridersAliveTimer++;
		// Shared clock. Each gun restarts when weaponTime % 210 hits its own value: 40 for the
		// uzi, 110 for the shotgun, 170 for the pistol.
		weaponTime++;
		if (statusBat == 0) {
			riderBat.SetSprite (frames [6 + time / 10 % 2]);
			// Only `player` is checked. The hit zone is 40 px either side and 50 px around a point
			// 40 px above the taxi. A hit starts a 40-frame swing (sprites at 10, 20 and 30, then
			// reset at 40), and no new hit can land during the swing.
			if (Mathf.Abs (player.locX - x) < 40 && Mathf.Abs (player.locY - (y - 40)) < 50) { // Melee conflict!
				statusBat = 1;
				riderBat.SetSprite (frames [8]);
				os.DoBeHurt(new Hurt.Melee ("kick", player.locX, player.locY - 20, 0f, 0f));
			}
		} else {
			switch (++statusBat) {
			case 10:
				riderBat.SetSprite (frames [9]);
				break;
			case 20:
				riderBat.SetSprite (frames [10]);
				break;
			case 30:
				riderBat.SetSprite (frames [11]);
				break;
			case 40:
				statusBat = 0;
				break;
			}
		}

		// The burst runs while statusUzi ≤ 76. After a reset, frame 1 aims, shots fire at 30, 38
		// and 46 with aim sprites between them, and the loop sound stops at 50. The counter then
		// idles until the next reset.
		if (statusUzi <= aimDelay + 3 * 15 + 1) {
			switch (++statusUzi) {
			case 1:
			case aimDelay + 3:
			case aimDelay + 11:
			case aimDelay + 19:
				riderUzi.SetSprite (frames [20]);
				break;
			case aimDelay:
			case aimDelay + 8:
			case aimDelay + 16:
				// The loop starts only on the first shot of a burst and is reused for the next
				// two.
				if (uziSource == null)
					uziSource = snd.StartEnemyLoop ("EnemyUziLoop", x - os.GetPlayerCenterX(), "level", 1);
				riderUzi.SetSprite (frames [21]);
				float currBulletTraStart = 0;
				// bulletVer cycles 1, 0, so successive shots use trajectories -0.4 and then 0.2.
				bulletVer++;
				if (bulletVer == 2) {
					bulletVer = 0;
					currBulletTraStart = 0.6f;
				}
				// The muzzle sits at -19 along dir and 57 px up, matching the effect offset just
				// below.
				os.AddEnemyBullet (0, x + (-19) * dir, y + -57, 10 * dir, currBulletTraStart - 0.4f, dir, 1002, os.gameValues.GetEnemyWeaponPower ("uzi"));
				os.flyingObjects.StartShell (2, x + (-21) * dir, y + -57, -(1.5f + Random.value * 1f) * dir, -(1.5f + Random.value * 2) + speedY * 0.5f);
				os.effects.AddEffect ("gunfire1", 2, (-21) * dir, -55, 0, 0, dir, enemy.sprite, "Effects");
				break;
			case aimDelay + 20:
				snd.StopEnemyLoop (uziSource, "EnemyUziEnd", x - os.GetPlayerCenterX());
				uziSource = null;
				break;
			}
		} else {
			statusUzi++;
			riderUzi.SetSprite (frames [18 + time / 10 % 2]);
			// At a reset weaponTime % 210 equals 40, which is aimDelay + 10, so the burst fires at
			// clock values 70, 78 and 86.
			if (weaponTime % 210 == aimDelay + 10) {
				statusUzi = 0;
			}
		}

		// Cycle of 90 frames: aim at 1, fire at 30, pump sprites at 44, 50 and 60, eject a shell
		// at 70, back to rest by 90.
		if (statusShotgun <= 3 * 30) {
			switch (++statusShotgun) {
			case 1:
				riderShotgun.SetSprite (frames [31]);
				break;
			case 15 + 15:
				riderShotgun.SetSprite (frames [32]);
				float currX = x + 8 * dir;
				float currBulletTraStart = 0;
				// Three pellets fan out at trajectory offsets -0.5, 0 and +0.5 from the same
				// muzzle point.
				os.AddEnemyBullet (0, currX, y + -25, dir * 10, currBulletTraStart - 0.5f, dir, 1001, 1, false, 1, false);
				os.AddEnemyBullet (0, currX, y + -25, dir * 10, currBulletTraStart, dir, 1001, 1, false, 1, false);
				os.AddEnemyBullet (0, currX, y + -25, dir * 10, currBulletTraStart + 0.5f, dir, 1001, 1, false, 1, false);
				snd.PlayLevelGameSound ("Shotgun_attack", x - os.GetPlayerCenterX());
				os.effects.AddEffect ("shotgunfire", 2, 14 * dir, -24, 0, 0, dir, enemy.sprite, "Effects", 0, 0, null, 1);
				// A fourth bullet of another type starts 49 px further ahead with its own
				// arguments.
				os.AddEnemyBullet (24, currX + 49 * dir, y + -25, dir * 10, currBulletTraStart,
					dir, 10000, -1, true, 1, true);
				break;
			case 44:
				riderShotgun.SetSprite (frames [34]);
				break;
			case 50:
				riderShotgun.SetSprite (frames [33]);
				break;
			case 60:
				riderShotgun.SetSprite (frames [31]);
				break;
			case 70:
				riderShotgun.SetSprite (frames [35]);
				os.flyingObjects.StartShell (1, x + 4 * dir, y + -24, -(1.5f + Random.value * 1f) * dir, -(1.5f + Random.value * 2f) + speedY * 0.5f);
				break;
			case 80:
				riderShotgun.SetSprite (frames [31]);
				break;
			case 90:
				riderShotgun.SetSprite (frames [30]);
				break;
			}
		} else {
			statusShotgun++;
			if (weaponTime % 210 == 110)
				statusShotgun = 0;
		}

		// Cycle of 72 frames: aim at 1 and 10, a single shot at 40, recover at 44 and 50, then
		// idle sprites until the clock hits 170.
		if (statusPistol <= 71) {
			switch (++statusPistol) {
			case 1:
				riderPistol.SetSprite (frames [17]);
				break;
			case 10:
				riderPistol.SetSprite (frames [14]);
				break;
			case 40:
				riderPistol.SetSprite (frames [15]);
				float currBulletTraStart = 0.6f;
				os.AddEnemyBullet (0, x + (-18) * dir, y + -44, dir * 10, currBulletTraStart, dir, 1000, os.gameValues.GetEnemyWeaponPower ("pistol"));
				os.flyingObjects.StartShell (2, x + (-22) * dir, y + -44, -(1.5f + Random.value * 1f) * dir, -(1.5f + Random.value * 2) + speedY * 0.5f);
				os.effects.AddEffect ("gunfire1", 3, (-22) * dir, -42, 0, 0, dir, enemy.sprite, "Effects");
				snd.PlayGameSound ("EnemyPistol", x - os.GetPlayerCenterX());
				break;
			case 44:
				riderPistol.SetSprite (frames [16]);
				break;
			case 50:
				riderPistol.SetSprite (frames [17]);
				break;
			}
		} else {
			riderPistol.SetSprite (frames [12 + time / 10 % 2]);
			statusPistol++;
			if (weaponTime % 210 == 170)
				statusPistol = 0;
		}

		// Drop sequence of 57 frames: appear sprites at 10 and 20, the rider is released at 30,
		// and the counter is cleared at 57 so another drop can begin.
		if (statusDropping > 0) {
			switch (++statusDropping) {
			case 10:
				riderAppear.SetSprite (frames [28]);
				break;
			case 20:
				riderAppear.SetSprite (frames [29]);
				break;
			case 30:
				riderAppear.SetSprite (null);
				// Decrement first, then index. With 8 riders the first drop releases riders[7], 10
				// px behind the taxi. The kill attribution is copied so credit for the rider
				// follows the taxi's.
				ridersLeft--;
				riders [ridersLeft].x = x - dir * 10;
				riders [ridersLeft].y = y;
				os.ActivateObject (riders [ridersLeft]);
				riders [ridersLeft].StartEnemy ();
				riders [ridersLeft].killSource = killSource;
				riders [ridersLeft].killType = killType;
				riders [ridersLeft].killWeapon = killWeapon;
				riders [ridersLeft].ActivateObject ();
				ridersAlive++;
				ridersAliveTimer = 0;
				break;
			case 10 + 30 + 17:
				statusDropping = 0;
				break;
			}
		}
		// A drop starts when the health fraction falls below (ridersLeft-5)/5. With 8 inside that
		// is below 0.6, with 7 below 0.4, with 6 below 0.2; at 5 the check stops.
		if (ridersLeft > 5 && statusDropping == 0 && (float)health / (float)startHealth < (ridersLeft - 5f) / 5f) {
			statusDropping = 1;
			riderAppear.SetSprite (frames [27]);
		}
		if (playStatus == "idle") {
			DoIdle ();
		} else if (playStatus == "run") {
			DoRun ();
		}
		// Reapplied after movement so the bob in SetPos uses the new x.
		SetPos (x, y);
		// Idle: braking
		if (time < 30 * 1.5f && playStatus == "idle") {
			switch (time) {
			case 1:
				xOffset = -1;
				yOffset = 3;
				os.effects.AddEffect ("smoke1", 4, x - dir * 38, y - 13, -speedX);
				os.effects.AddEffect ("smoke2", 4, x + 8, y - 15);
				break;
			case 11:
				yOffset = 2;
				xOffset = -2;
				break;
			case 13:
				os.effects.AddEffect ("smoke2", 4, x + 8, y - 15);
				break;
			case 35:
				yOffset = 3;
				xOffset = -1;
				break;
			}
		} else {
			// Outside braking, the wheel offset bobs between 4 and 3 in step with the body.
			yOffset = 4 - time / 10 % 2;
			// Running: acceleration
			if (time < 20 * 1.8f && playStatus == "run") {
				switch (time) {
				case 1:
					xOffset = 1;
					os.effects.AddEffect ("smoke1", 4, x - dir * 38, y - 13, -speedX);
					break;
				case 11:
					xOffset = 2;
					os.effects.AddEffect ("smoke2", 4, x - dir * 53 + 8, y - 15, -speedX);
					break;
				case 21:
					xOffset = 1;
					os.effects.AddEffect ("smoke2", 4, x - dir * 53 + 8, y - 15, -speedX);
					break;
				case 35:
					xOffset = 0;
					os.effects.AddEffect ("smoke2", 4, x - dir * 53 + 8, y - 15, -speedX);
					break;
				}
			} else {
				xOffset = 0;
			}
		}
		// The +5 shifts the driver's bob half a phase from the body's.
		driver.SetPos (-18, -28 + (time + 5) / 10 % 2);
		// Wheels move opposite to xOffset, so the body appears to lean against them.
		wheelsFront.SetPos (-33 - xOffset, yOffset);
		wheelsBack.SetPos (33 - xOffset, yOffset);
		// Blink lights and headbang
		switch (time % 20) {
		case 0:
			lights.SetSprite (frames [5]);
			riderHeadbang.SetSprite (frames [24]);
			break;
		case 4:
			lights.SetSprite (null);
			break;
		case 5:
			riderHeadbang.SetSprite (frames [25]);
			break;
		case 6:
			lights.SetSprite (frames [5]);
			break;
		case 8:
			lights.SetSprite (null);
			break;
		case 10:
			lights.SetSprite (frames [5]);
			riderHeadbang.SetSprite (frames [24]);
			break;
		case 12:
			lights.SetSprite (null);
			break;
		case 13:
			lights.SetSprite (frames [5]);
			break;
		case 15:
			riderHeadbang.SetSprite (frames [26]);
			break;
		case 18:
			lights.SetSprite (null);
			break;
		}
		//Sounds
		engineSource.panStereo = screamSource.panStereo = Mathf.Clamp ((x - os.GetPlayerCenterX())/500, -0.9f, 0.9f);
		engineSource.volume = screamSource.volume = snd.GetDistanceVolume (x - os.GetPlayerCenterX());

		//Cam
		Player currFurthestPlayer = os.GetFurthestPlayer (x, y);
		// A player counts as behind once it is already past the taxi in the direction that player
		// faces.
		bool bFurthestPlayerBehind = (currFurthestPlayer.playerDir == 1 && currFurthestPlayer.locX > x) || (currFurthestPlayer.playerDir == -1 && currFurthestPlayer.locX < x);
		// Takeover needs the taxi on screen, no player past it, and no other object holding
		// os.objectMoveCam. Release happens when a point 32 px ahead of the furthest player, along
		// the taxi's dir, leaves the screen.
		if (camState == "off" && os.IsInsideScreen (x, y - 10) && !bFurthestPlayerBehind && !os.objectMoveCam) {
			ActivateCam ();
		} else if (camState == "active" && !os.IsInsideScreen (currFurthestPlayer.locX + dir * 32, currFurthestPlayer.locY)) {
			DisableCam ();
		}
		GoCam ();
	}

	//****************************************************************************
	// Cam work
	//****************************************************************************
	private void ActivateCam () {
		// Resets the smoothing state to the taxi's current x, claims os.objectMoveCam, then eases
		// from the present camera over 60 frames.
		camState = "start";
		camTime = 0;
		camPos = GetCam (true);
		const int camEaseTime = 60;
		os.objectMoveCam = true;
		camEaseX.Start ((int)os.camX, (int)camPos.x, camEaseTime);
		camEaseY.Start ((int)os.camY, (int)camPos.y, camEaseTime);
	}

	/// <summary>
	/// os.objectMoveCam stays set here. GoCam clears it only after the 60-frame "end" ease, so
	/// other objects cannot grab the camera mid-ease.
	/// </summary>
	private void DisableCam () {
		camState = "end";
		camTime = 0;
		camPos = os.GetCamValues (1);
		const int camEaseTime = 60;
		camEaseX.Start ((int)os.camX, (int)camPos.x, camEaseTime);
		camEaseY.Start ((int)os.camY, (int)camPos.y, camEaseTime);
	}

	private void GoCam (bool inInstant = false) {
		camTime++;
		switch (camState) {
		case "start":
			// The end value is retargeted every frame because the taxi keeps moving during the
			// ease. The shake offsets are added on top.
			camPos = GetCam (true);
			camEaseX.UpdateEndValue (camPos.x);
			camEaseY.UpdateEndValue (camPos.y);
			os.camX = camEaseX.FrameEvent () + os.camBoingX.FrameEvent ();
			os.camY = camEaseY.FrameEvent () + os.camBoingY.FrameEvent ();
			const int camEaseTime = 60;
			// After 60 frames the camera follows GetCam directly, with no ease.
			if (camTime >= camEaseTime) {
				camState = "active";
				camTime = 0;
			}
			break;
		case "active":
			camPos = GetCam ();
			os.camX = camPos.x + os.camBoingX.FrameEvent ();
			os.camY = camPos.y + os.camBoingY.FrameEvent ();
			break;
		case "end":
			camPos = os.GetCamValues (1);
			camEaseX.UpdateEndValue (camPos.x);
			camEaseY.UpdateEndValue (camPos.y);
			os.camX = camEaseX.FrameEvent () + os.camBoingX.FrameEvent ();
			os.camY = camEaseY.FrameEvent () + os.camBoingY.FrameEvent ();
			if (camTime >= 60) {
				os.objectMoveCam = false;
				camState = "off";
				camTime = 0;
			}
			break;
		}
	}

	private Vector2 GetCam (bool inInstant = false) {
		// lastX is moved toward x in limited steps before camera values are computed, and the
		// result is then smoothed again by SmoothTo.
		lastX = os.LimitSmoothTo (3 * myRes, lastX, x, 20);
		camPos = os.GetCamValues (0, lastX, 500);
		smoothCamX = os.SmoothTo (smoothCamX, camPos.x, 8);
		smoothCamY = os.SmoothTo (smoothCamY, camPos.y, 8);
		smoothCamPos.x = smoothCamX;
		smoothCamPos.y = smoothCamY;
		// The instant path overwrites all smoothing state with values for the current x, so the
		// first target has no lag from old state.
		if (inInstant) {
			lastX = x;
			camPos = os.GetCamValues (0, lastX, 500);
			smoothCamX = camPos.x;
			smoothCamY = camPos.y;
			smoothCamPos = camPos;
			return smoothCamPos;
		}
		return smoothCamPos;
	}


	private void DoIdle () {
		if (time == 1) {
			// The braking clip plays once now, and the idle loop is scheduled to start right after
			// it, using the braking clip's length as the delay.
			engineSource.clip = snd.levelClips ["TaxiIdle"];
			engineSource.PlayDelayed (snd.levelClips ["TaxiBraking"].length);
			engineSource.PlayOneShot (snd.levelClips["TaxiBraking"], engineSource.volume);
		}
		// Speed decays 5% per frame and snaps to 0 below 0.1. From 1 px/frame it takes about 45
		// frames (0.95^45 ≈ 0.099).
		speedX *= 0.95f;
		if (Mathf.Abs (speedX) < 0.1f) {
			speedX = 0;
		}
		if (!permanentlyStopped) { // First stop: Slow with conditions, if player is away
			// Resuming needs every present player and any revive player more than 230 px away, and
			// no dropped rider still alive. DoRun stops at 200 or 220 px, so the gap between the
			// thresholds keeps the taxi from switching state every frame.
			if ( (!os.playerOnB || Mathf.Abs (os.playerB.locX - x) > 230) &&  // Player B
				 (!os.playerOnA || Mathf.Abs (os.player.locX - x) > 230) &&  // Player A
				 (os.revivePlayer.playerNr == 0 || Mathf.Abs (os.revivePlayer.x - x) > 230) ) { // Revive player
				if (ridersAlive == 0)
					SetAnimPlayStatus ("taxi_idle", "run", false);
			}
		}
	}

	private void DoRun () {
		if (time == 1) {
			engineSource.clip = snd.levelClips ["TaxiAccelerating"];
			engineSource.Play ();
		}
		// Set speed
		speedX = dir * 1;
		// Add speed
		x += speedX;
		// A hurt of kind "killcrate" 50 px ahead hits only non-players.
		os.DoBeHurt (x + dir * 50, y, "killcrate", Hurt.Source.hostile, Hurt.Target.nonPlayers, false, null);
		// Check if target reached
		if (dir == 1 && x >= targetX || dir == -1 && x <= targetX) {
			permanentlyStopped = true;
			SetAnimPlayStatus ("taxi_idle", "idle", false);
		} else { // Have to stop if player is very near
			// Stops for player A within 200 px, a revive player within 220 px, or any dropped
			// rider still counted alive.
			if ( Mathf.Abs (player.locX - x) < 200 ||  // Player A
				(os.revivePlayer.playerNr != 0 && Mathf.Abs (os.revivePlayer.x - x) < 220) || // Revive player
				ridersAlive > 0) {
				SetAnimPlayStatus ("taxi_idle", "idle", false);
			}
		}
	}

	//****************************************************************************
	// Move object
	//****************************************************************************
	public override void CheckMoveObject (float inTempX, float inTempY, float inX, float inY, Player inPlayer) {
		// Applies only when the player is no lower than y+32. The player is kept on the dir side
		// of the taxi: with dir 1 and x 500, a player at 480 is moved to 520.
		if (inPlayer.locY <= y + 32) {
			if (dir == 1) {
				if (inPlayer.locX <= x + 20)
					inPlayer.MovePlayer (x + 20, inY);
			} else {
				if (inPlayer.locX >= x - 20)
					inPlayer.MovePlayer (x - 20, inY);
			}
		}
	}

	//****************************************************************************
	// Death
	//****************************************************************************
	protected override void StartDying (string inVer = "", int inVal = 0, int inDir = 0) {
		base.StartDying (inVer, inVal, inDir);
		// The camera flag is released here because GoCam no longer runs to finish its "end" state.
		os.objectMoveCam = false;
		os.RemoveMoveObject (this);
		wheelsFront.SetActive (false);
		wheelsBack.SetActive (false);
		taxiSign.SetActive (false);
		lights.SetActive (false);
		driver.SetActive (false);
		riderBat.SetActive (false);
		riderUzi.SetActive (false);
		riderPistol.SetActive (false);
		riderHeadbang.SetActive (false);
		riderShotgun.SetActive (false);
		riderAppear.SetActive (false);
		snd.PlayDeath (gender, x - os.GetPlayerCenterX());
		os.StartBigExplosion (x, y - 20, 3);
		// set enemy run position and active them
		if (riders != null) {
			// Only riders still inside are used; dropped ones live on by themselves. currXMove =
			// i-3 spreads them out: i=0 leaves at x speed -3 and y value 2.5, i=3 at 0 and 4.
			// Riders 1 and 4 die at once as "bomb" and the others are thrown.
			for (int i = 0; i < ridersLeft; i++) {
				if (riders [i] != null) {
					riders [i].x = x;
					riders [i].y = y;
					os.ActivateObject (riders [i]);
					riders [i].ActivateObject ();
					riders [i].StartEnemy ();
					riders [i].health = 20;
					riders [i].killSource = killSource;
					riders [i].killType = killType;
					riders [i].killWeapon = killWeapon;
					float currXMove = -3 + i;
					if (i == 1 || i == 4) {
						riders [i].StartEnemyDying (Mathf.Sign (currXMove) * 0.5f, 4 - (Mathf.Abs (currXMove) * 0.5f), "bomb", true);
					} else {
						riders [i].StartEnemyThrown (dir, currXMove, (4 - Mathf.Abs(currXMove) * 0.5f), "throwBack");
					}
				}
			}
			// Cleared so Kill does not kill the riders just released.
			riders = null;
		}

		os.flyingObjects.StartLargeDebris (new[] { frames [3] }, x, y - 8, dir * (1 + Random.value), -4.5f, dir, 2, 16).SetRotation (7, 1);
		os.flyingObjects.StartLargeDebris (new[] { frames [3] }, x, y - 8, -dir * (1 + Random.value), -4, -dir, 1, 16).SetRotation (7, -1);
		os.flyingObjects.StartLargeDebris (new[] { frames [1] }, x, y - 8, speedX, -3, dir, 1000, 56, 0, 0.2f);

	}

	/// <summary>
	/// No dying animation: the taxi is marked dead and removed in the same frame.
	/// </summary>
	protected override void DoDying () {
		status = "dead";
		Kill ();
	}

	public override void Kill () {
		snd.ReturnEnemyLoop (uziSource);
		uziSource = null;
		snd.ReturnEnemyLoop (engineSource);
		engineSource = null;
		snd.ReturnEnemyLoop (screamSource);
		screamSource = null;
		wheelsFront.Kill ();
		wheelsFront = null;
		wheelsBack.Kill ();
		wheelsBack = null;
		taxiSign.Kill ();
		taxiSign = null;
		lights.Kill ();
		lights = null;
		driver.Kill ();
		driver = null;
		riderBat.Kill ();
		riderBat = null;
		riderUzi.Kill ();
		riderUzi = null;
		riderPistol.Kill ();
		riderPistol = null;
		riderHeadbang.Kill ();
		riderHeadbang = null;
		riderShotgun.Kill ();
		riderShotgun = null;
		riderAppear.Kill ();
		riderAppear = null;
		// riders is still set only if the taxi is killed without StartDying. In that case every
		// rider in the pool, dropped or not, is killed with it.
		if (riders != null) {
			for (int i = 0; i < riders.Length; i++) {
				if (riders [i] != null) {
					riders [i].Kill ();
				} 
			}
			riders = null;
		}
		os.RemoveMoveObject (this);
		base.Kill ();
	}

	// Whether a dropped rider is still alive
	private bool DroppedAlive () {
		// Checks the earliest-dropped counted rider first, at riders[ridersLeft-1+ridersAlive],
		// and removes it from the count while it is dead, dying or past the 300-frame timer. For
		// example, with ridersLeft 6 and ridersAlive 2 it checks riders[7] and then riders[6].
		while (ridersAlive > 0) {
			// If rider dead, dying or out for more than 10 seconds, stop counting it
			if (riders [ridersLeft - 1 + ridersAlive].enemyStatus == "dead" || riders [ridersLeft - 1 + ridersAlive].enemyStatus == "dying" || ridersAliveTimer > 10 * 30) {
				ridersAlive--;
			} else {
				return true;
			}
		}
		return false;
	}

	//****************************************************************************
	// Hit response
	//****************************************************************************
	protected override void ReactToShot (int[] inHurtArray) {
		snd.PlayHitMetal (x - os.GetPlayerCenterX());
		os.effects.AddRichochet (inHurtArray [2], inHurtArray [3], inHurtArray [1]);
	}

	// 120% damage from explosions
	protected override bool DoHurtBomb (Hurt.Bomb inHurt, float inPower, float inRange = 0) {
		// For example, a blast of power 50 is applied as 60.
		return base.DoHurtBomb (inHurt, inPower * 1.2f, inRange);
	}
}
