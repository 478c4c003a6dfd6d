/*
 * A player-owned turret that unfolds, watches its floor level for enemy-type objects, turns toward
 * them and fires until its 75 rounds are spent or it is destroyed. DoFrameEvent runs the handler
 * for the current status string, then applies gravity, animation, the ammo sign and gunshot
 * damage. Each Start method sets the animation and status and resets time, which the Do methods
 * use to schedule their steps. The ammo sign and the hurt registration are created together at
 * frame 100 of the start sequence, and every removal path checks signOn before undoing them. The
 * looping fire sound is guarded by loopOn, so start and stop can be called repeatedly.
 */
using System.Collections.Generic;
using UnityEngine;

public class SentryGun : GeneralObject {

	private Sprite[] frames;
	private string status;
	/// <summary>
	/// Frames since the last state change; every Start method resets it to 0.
	/// </summary>
	private int time;
	private SpriteObjectAnim sprite;
	private int dir;
	private AudioSource weaponSnd;
	/// <summary>
	/// Guards the enemy loop so it is never started twice or returned twice.
	/// </summary>
	private bool loopOn;
	private PickupSign sign;
	private bool signOn;
	/// <summary>
	/// Frames of hit flash left; while above zero, gunshots are not polled, which gives a short
	/// window in which bullets do not register.
	/// </summary>
	private int hitInt;
	private int ammo = 75;
	private float speedY;
	protected Rect moveRect;
	protected bool doMoveRect;
	/// <summary>
	/// Alternates 0 and 1 per shot, moving the bullet and flash down by 0 or 3 units.
	/// </summary>
	private int muzzle;
	private Player owner;
	private bool specialCase;
	private string specialCaseVersion;
	
	public SentryGun(Main inMain, int inX, int inY, int inDir, Player inOwner) {
		SetGeneralVars(inMain, inX, inY);
		owner = inOwner;
		health = 100;
		frames = gfx.GetLevelGfx("LevelObjects/Sentrygun");
		status = "start";
		time = 0;
		sprite = new SpriteObjectAnim(main, "sentry", frames[0], inX, inY, frames, null, "Enemies2");
		// Named animation tables, stored in the level store so SetAnim can fetch them by name.
		gfx.AddLevelIntArray("sentry_start", new int[] {0, 3, 1, 37, 2, 4, 3, 4, 4, 2, 5, 2, 6, 31, 7, 3, 8, 50});
		gfx.AddLevelIntArray("sentry_lookout", new int[] {8, 9, 9, 9, 10, 9, 9, 9, 8, 9, 11, 9, 12, 9, 11, 9});
		gfx.AddLevelIntArray("sentry_aim", new int[] {13, 7, 8, 4, 13, 7, 8, 4, 13, 7, 8, 4, 13, 1000});
		gfx.AddLevelIntArray("sentry_shoot", new int[] {14, 2, 13, 2});
		gfx.AddLevelIntArray("sentry_noammo", new int[] {15, 1000});
		gfx.AddLevelIntArray("sentry_turn", new int[] {8, 8, 11, 8, 12, 16, 11, 1000});
		gfx.AddLevelIntArray("sentry_dead", new int[] {18, 1000});
		
		SetDir(inDir);
		SetAnim("sentry_start");
	}
	
	private void SetDir(int inDir) {
		dir = inDir;
		sprite.SetDir(dir, false);
	}
	
	private void SetAnim(string inName) {
		sprite.SetAnim(gfx.GetLevelIntArray(inName));	
	}
	
	/// <summary>
	/// Hurt registration is undone only when a sign exists, because both are set up together at
	/// start frame 100.
	/// </summary>
	public override void Kill() {
		frames = null;
		if (sprite != null) {
			sprite.Kill();
			sprite = null;
		}
		if (sign != null) {
			sign.Kill();
			signOn = false;
			os.RemoveCanBeHurt(this);
		}
		StopAudioLoop();
	}
	
	public override void ActivateObject() {
		sprite.SetActive(true);
		if (status == "shoot") {
			StartAudioLoop();
		}
		if (signOn) {
			// The sign shows only while ammo remains, matching DoShoot hiding it at zero.
			if (ammo > 0) {
				sign.activateObject();
				sign.SetNumber(ammo);
			}
			os.AddCanBeHurt(this);
		}
	}
	
	public override void InactivateObject() {		
		sprite.SetActive(false);
		StopAudioLoop();
		if (signOn) {
			sign.InactivateObject();
			os.RemoveCanBeHurt(this);
		}
	}
	
	public override void DoFrameEvent() {
		time++;
		if (status == "lookout") {
			DoLookOut();
		} else if (status == "aim") {
			DoAim();
		} else if (status == "shoot") {
			DoShoot();
		} else if (status == "turn") {
			DoTurn();
		} else if (status == "start") {
			DoStart();
		} else if (status == "noammo") {
			DoNoAmmo();
		}
		// Physics, animation, the sign and damage polling run only while isOK is true.
		if (isOK == true) {
			CheckGround();
			sprite.Animate();
			if (signOn) {
				sign.DoSign(false);
				sign.SetPos(x, y - 36);	
			}
			if (hitInt > 0) {
				hitInt--;
				if (hitInt == 0) {
					gfx.SetNormalColor(sprite.renderer);	
				}
			} else if (status != "dead") {
				// Polls a box 32 units wide and 27 tall above the feet; each detected shot deals
				// 10, so 10 hits destroy a full-health turret.
				int[] damageArray = os.CheckGotShot(3, x - 16, x + 16, y - 27, y, true);
				if (damageArray != null) {
					GetHurt(10, damageArray[1]);
				}
			}
		}
		
	}
	
	private void CheckGround() {
		// Gravity adds 0.15 per frame. On a ground tile, y snaps down to the tile's top: with
		// tileSize 20, y 47.3 becomes 40.
		speedY += 0.15f;
		y += speedY;
		moveRect = os.GetMoveObjectRect(x, y, 5);
		if (moveRect == os.nullRect) {
			doMoveRect = false;
		} else {
			doMoveRect = true;
		}
		if (os.IsLocGround((int)x, (int)y) == true) {
			y = (int)(y / os.tileSize) * os.tileSize;
			speedY = 0;
		}
		// This runs after the tile snap, so a moving-object rect overrides it and places the
		// turret on that rect's top.
		if (doMoveRect == true) {
			y = moveRect.yMin;
			doMoveRect = false;
			speedY = 0;
		}
		sprite.SetPos(x, y);
	}
	
	public override bool EventCall(string inVer, params float[] inVal) {
		if (status == "dead" || status == "start") {
			return false;
		}
		// inVal holds xMin, xMax, yMin and yMax of a box, plus a direction in inVal[4]; 1000
		// damage exceeds the starting health of 100, so a hit destroys the turret.
		if (inVer == "hitobject" && inVal[0] <= x && inVal[1] >= x && inVal[2] <= y && inVal[3] >= y) {
			GetHurt(1000, (int)inVal[4]);
			return true;
		}
		return false; 
	}
	
	public override bool CheckBeHurt(Hurt.Standard inHurt) {
		if (status == "dead" || status == "start") {
			return false;
		}
		int hurtVal = 0;
		if (inHurt.type == "bomb") {
			Hurt.Bomb bomb = (Hurt.Bomb)inHurt;
			float dist = Mathf.Sqrt(Mathf.Pow(inHurt.x - x, 2) + Mathf.Pow(inHurt.y - (y - 20), 2));
			if (dist < bomb.range) {
				// Damage falls off linearly and rounds up to a multiple of 10: damage 50, range
				// 100, distance 25 gives 50 × 0.75 = 37.5, then 3.75 rounds up to 4, so 40.
				hurtVal = Mathf.CeilToInt((bomb.damage * os.LimitVal(1 - (dist / bomb.range * 1), 0, 1)) / 10f) * 10; 
				GetHurt(hurtVal, inHurt.x > x ? -1 : 1);
				return true;
			}
			return false;
		} else if (inHurt.type == "flame") {
			// Flames deal a flat 10 when within 20 units on both axes.
			if (Mathf.Abs(inHurt.y - y) < 20 && Mathf.Abs(inHurt.x - x) < 20) {
				hurtVal = 10;
			}
		}
		if (hurtVal > 0) {
			// The knock direction points away from the hurt source.
			int dir = 1;
			if (inHurt.x > x) {
				dir = -1;
			} 
			GetHurt(hurtVal, dir);
			return true;
		}
		return false;
	}
	
	private void GetHurt(int inVal, int inDir) {
		health -= inVal;
		if (health <= 0) {
			health = 0;
			SetDead(inDir);
		} else {
			gfx.SetHitColor(sprite.renderer);
			hitInt = 4;
		}
	}

	/// <summary>
	/// Start timeline: fold sound and special-case check at frame 1, landing effect, debris and a
	/// small Hurt.Bomb against non-players at 12, sign and hurt registration at 100, lookout at
	/// 120.
	/// </summary>
	private void DoStart() {
		if (time == 1) {
			snd.PlayLevelGameSound("SentryFoldUp", x - os.GetPlayerCenterX());
			CheckStartSpecialCase();
		}
		if (time == 12) {
			os.AddLandEffect((int)x, (int)y - 10, dir);
			os.flyingObjects.StartLargeDebris(new Sprite[] {frames[19], frames[20]}, x, y - 10, -1 * dir, -2, -dir, 1000, 6).SetAnimation(30, false, false, true);
			os.DoBeHurt(new Hurt.Bomb(x, y, 5, (Hurt.Source)owner.playerNr, Hurt.Target.nonPlayers, 20, false, false));
		}
		if (time == 100) {
			sign = new PickupSign(main);
			sign.Start(ammo, 1);
			sign.SetPos(x, y - 36);
			signOn = true;
			os.AddCanBeHurt(this);	
		}
		if (time == 120) {
			StartLookOut();
		}
	}
	
	private void CheckStartSpecialCase() {
		specialCase = false;
		// areaNr and levelNr are stored from zero, so 1 is added before comparing.
		int area = main.gameData.areaNr + 1;
		int level = main.gameData.levelNr + 1;
		if (area == 4 && level == 1 && x > 7520) {
			specialCase = true;
			specialCaseVersion = "sisters";
		}
	}
	
	private bool CheckSpecialCase() {
		if (specialCaseVersion == "sisters") {
			// Other active objects decide through these event calls; aiming wins over turning, as
			// in the normal scan.
			if (os.EventCallActiveObjects("sentryaim", x, y, dir)) {
				if (status != "shoot") {
					StartAim();
				}
				return true;
			}
			if (os.EventCallActiveObjects("sentryturn", x, y, dir)) {
				StartTurn();
				return true;
			}
		}
		return false;
	}
	
	private void StartTurn() {
		StopAudioLoop();
		SetAnim("sentry_turn");
		status = "turn";
		time = 0;	
	}
	
	private void DoTurn() {
		// The sprite flips at frame 24, and lookout resumes at frame 41.
		if (time == 24) {
			SetDir(-dir);
		} else if (time > 40) {
			StartLookOut();
		}	
	}
	
	private void StartLookOut() {
		SetAnim("sentry_lookout");
		status = "lookout";
		time = 0;	
	}
	
	private void DoLookOut() {
		CheckEnemiesInRange();
	}
	
	private void StartAim() {
		SetAnim("sentry_aim");
		status = "aim";
		time = 0;
		snd.PlayLevelGameSound("SentryAlert", x - os.GetPlayerCenterX());
	}
	
	private void DoAim() {
		// Aiming lasts 41 frames before firing starts.
		if (time > 40) {
			StartShoot();
		}
	}
	
	private void StartShoot() {
		SetAnim("sentry_shoot");
		status = "shoot";
		time = 0;
		StartAudioLoop();
	}
	
	private void StartAudioLoop() {
		if (loopOn == true) {
			return;
		}
		weaponSnd = snd.StartEnemyLoop("SentryLoop", x - os.GetPlayerCenterX());
		loopOn = true;
	}
	
	private void StopAudioLoop() {
		if (loopOn == false) {
			return;
		}
		snd.StopEnemyLoopInstant(weaponSnd, "SentryEnd");
		weaponSnd = null;
		loopOn = false;
	}
	
	private void DoShoot() {
		// For the first 32 frames, firing is unconditional. After that the scan runs every frame,
		// and it may itself switch to turn, resetting time to 0 so no shot fires that frame.
		if (time > 32 && CheckEnemiesInRange() == false) {
			StopAudioLoop();
			StartLookOut();
		} else {
			// Shots fall on frames 1, 7, 13 and so on, one every 6 frames.
			if (time % 6 == 1) {
				muzzle++;
				if (muzzle > 1) {
					muzzle = 0;
				}
				Bullet bullet = gfx.GetBullet();
				bullet.Start(0, x + (18 * dir), y - 29 + (muzzle * 3), 10 * dir, os.GetRandomNumber() * 0.4f, dir, 0, 10, owner, 0, 300, 1, 0, 0, true);
				os.bulletArray.Add(bullet);
				os.bulletLength++;
				os.effects.AddEffect("gunfire1", 2, x + (dir * 15), y - 29 + (muzzle * 3));
				os.flyingObjects.StartShell(0, x + (2 * dir), y - 27, -(1 + UnityEngine.Random.value * 1.5f) * dir, -1.5f - (UnityEngine.Random.value * 2));
				if (ammo > 0) {
					ammo--;
					sign.SetNumber(ammo);
					// The last round ends firing, stops the loop and hides the sign.
					if (ammo == 0) {
						StopAudioLoop();
						StartNoAmmo();
						sign.InactivateObject();
					}
				}
			}
		}
	}

	private void StartNoAmmo() {
		SetAnim("sentry_noammo");
		status = "noammo";
	}
	
	private void DoNoAmmo() {
		
	}
	
	/// <summary>
	/// inShow false skips the landing effect and debris but still shows the dead frame and tears
	/// down the sign and hurt registration.
	/// </summary>
	private void SetDead(int inHitDir = -1, bool inShow = true) {
		SetAnim("sentry_dead");
		time = 0;
		status = "dead";
		if (inShow) {
			os.AddLandEffect((int)x, (int)y - 20, dir);
			os.flyingObjects.StartLargeDebris(new Sprite[] {frames[17], frames[16]}, x, y - 18, inHitDir, -1, dir).SetAnimation(20, false, false, true);
		}
		if (signOn) {
			sign.Kill();
			sign = null;
			signOn = false;
			os.RemoveCanBeHurt(this);
		}
		StopAudioLoop();
	}
	
	private bool CheckEnemiesInRange() {
		List<GeneralObject> objects = os.objectArray;
		int length = os.objectLength;
		GeneralObject go;
		bool checkTurn = false;
		bool checkAim = false;
		for (int i = 0; i < length; i++) {
			go = objects[i];
			// Candidates must have appear false, health left and a vertical gap under 20, and must
			// not report hiding; only class names containing "Enemy" or "Shogun" count.
			if (go.appear == false && go.health > 0 && Mathf.Abs(y - go.y) < 20 && go.EventCall("isHiding") == false) {
				string objectName = go.GetType().ToString();
				if (objectName.Contains("Enemy") || objectName.Contains("Shogun")) {
					if ((dir == 1 && x < go.x) || (dir == -1 && x > go.x)) {
						checkAim = true;
					} else {
						checkTurn = true;
					}
				}				
			}
		}
		// Any target ahead means aim, even if others are behind; while already shooting, the state
		// is kept so fire continues.
		if (checkAim == true) {
			if (status != "shoot") {
				StartAim();
			}
			return true;
		} else if (checkTurn) {
			StartTurn();	
			return true;
		}
		// With no enemy found, the special case can still trigger aim or turn.
		if (specialCase) {
			return CheckSpecialCase();
		}
		return false;
	}
	
	/// <summary>
	/// Destroys the turret quietly unless it is already dead.
	/// </summary>
	public override void StopHuntMode() {
		if (status != "dead") {
			SetDead(dir, false);
		}
	}
	
	protected static string PLAY = "play";
	
}
