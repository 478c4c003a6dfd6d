/*
 * Hangs an explosive barrel from a padlocked rope, driven by a status string. While idle, a shot
 * on the lock, or any hurt that reaches DoGetHurt, breaks the lock; the barrel then falls under
 * gravity until it lands and explodes. A shot on the barrel itself explodes it in place. Both
 * paths play the rope animation and end in "done", after which only the lock and rope reappear on
 * reactivation.
 */
using UnityEngine;

public class HangingCrate : Hurtable {
	//
	string status = "idle";
	int time = 0;
	float speedY = 0;
	//
	UnityEngine.Sprite[] frames;
	SpriteObject barrelSprite;
	SpriteObject lockSprite;
	SpriteObject ropeSprite;
	//
	int version;
	//
	Rect lockRect;
	Rect explodeRect;
	//
	int barrelTime;
	//
	public HangingCrate (Main inMain, int inX, int inY, int inVersion) {
		SetGeneralVars(inMain, inX, inY);
		//
		status = "idle";
		time = 0;
		version = inVersion;
		//
		main.snd.AddLevelClip("PadLockBreak", "Audio/Effects/Effects/PadLockBreak");
		//
		frames = gfx.GetLevelGfx("LevelObjects/Crates/HangingBarrel1");
		barrelSprite = new SpriteObject(main, "hangingcrate", frames[2], inX + 24, inY + 17, null, "Enemies1", 10);
		lockSprite = new SpriteObject(main, "lock", frames[3], inX + 17, inY + 0, null, "Enemies1", 11);
		ropeSprite = new SpriteObject(main, "rope", frames[13], inX + 29, inY + 17, null, "Enemies1", 12);
		//
		SetHitSize(-15, 15, 4, 68);
		SetMargins(200, 200);
		//
		lockRect = new Rect(x + 15, y - 4, 15, 36);
		explodeRect = new Rect(x + 15, y + 32, 17, 32);
	}
	public override void ActivateObject() {
		if (status == "idle") {
			barrelSprite.SetActive(true);
			SetCanBeHurt(true);
		}
		if (status == "done" || status == "shot") {
			ropeSprite.SetActive(true);
		}
		lockSprite.SetActive(true);
	}
	public override void InactivateObject() {
		if (status == "idle") {
			SetCanBeHurt(false);
		}
		barrelSprite.SetActive(false);
		lockSprite.SetActive(false);
		ropeSprite.SetActive(false);
	}
	public override void DoFrameEvent () {
		if (status == "idle") {
			DoIdle();
		} else if (status == "shot") {
			DoShot();
		} else if (status == "explode") {
			DoExplode();
		}
	}
	
	//
	// doHurt ----------------
	protected override bool DoGetHurt (string inVer, int inVal, int inDir = 0) {
		//
		StartHitLock(inDir);
		//
		return true;
	}
	
	//
	// idle ----------------
	private void DoIdle () {
		//
		int[] gotHit;
		//
		gotHit = os.CheckGotShot(-1, lockRect.x, lockRect.xMax, lockRect.y, lockRect.yMax, true, 0);
		if (gotHit != null) {
			os.effects.AddRichochet(gotHit[2], gotHit[3], gotHit[1]);
			//
			StartHitLock(gotHit[1]);
			return;
		}
		gotHit = os.CheckGotShot(-1, explodeRect.x, explodeRect.xMax, explodeRect.y, explodeRect.yMax, true, 0);
		if (gotHit != null) {
			StartExplode();
			return;
		}
		//
		barrelTime++;
		switch (barrelTime) {
			case 1: barrelSprite.SetSprite(frames[2]); break;
			case 42: barrelSprite.SetSprite(frames[1]); break;
			case 60: barrelSprite.SetSprite(frames[0]); break;
			case 96: barrelSprite.SetSprite(frames[1]); break;
			case 113: barrelTime = 0; break;
		}
	}
	private void StartHitLock(int inHit) {
		// keepActive keeps the object running while the barrel falls, even off screen. It is
		// cleared when the barrel lands.
		keepActive = true;
		SetCanBeHurt(false);
		status = "shot";
		time = 0;
		barrelSprite.SetSprite(frames[7]);
		barrelSprite.SetPosY(barrelSprite.y + 7);
		lockSprite.SetSprite(frames[6]);
		ropeSprite.SetActive(true);
		gfx.SetHitColor(lockSprite.renderer);
		os.flyingObjects.StartLargeDebris(gfx.GetSpriteFrames(frames, new int [] {8, 9, 10, 11}), x + 19, y + 13, 4 * inHit, -2, inHit, 1000, 2, 0, 0.4f).SetAnimation(3, true, false, true);
		snd.PlayLevelGameSound("PadLockBreak", (x - os.GetPlayerCenterX()), 1);
	}
	// die ------------
	private void DoShot () {
		time++;
		DoRope();
		if (barrelSprite.isActive) {
			// Gravity adds 0.2 per frame while the speed is below 16, so the fall speed tops out
			// near 16 after about 80 frames.
			if (barrelSprite.speedY < 16) {
				barrelSprite.speedY += 0.2f;
			}
			barrelSprite.SetPosY(barrelSprite.y + barrelSprite.speedY);
			// The ground test samples 40 px below the sprite's y. After landing, the next frame
			// sees the barrel inactive and sets "done".
			if (os.IsLocGround((int)barrelSprite.x, (int)barrelSprite.y + 40)) {
				barrelSprite.SetActive(false);
				ExplodeBarrels();
				keepActive = false;
			}
		} else {
			status = "done";
		}
	}
	private void ExplodeBarrels () {
		// Snaps the blast to the 16 px row of the landing point. Example: a barrel at y 250 tests
		// 290, and 290 / 16 truncates to 18, which gives 288.
		int landY = ((int)((barrelSprite.y + 40)/16))*16;
		main.snd.PlayExplosion("bigexplosion", (barrelSprite.x - os.GetPlayerCenterX()) / 2, 1);
		os.StartBigExplosion(new Hurt.Bomb(barrelSprite.x, landY, main.gameValues.GetPlayerWeaponPower ("c4", 0), killSource, Hurt.Target.everyone),
				3, 0, 0, "Effects", true);
	}
	private void StartExplode () {
		SetCanBeHurt(false);
		ExplodeBarrels();
		barrelSprite.SetActive(false);
		lockSprite.SetSprite(frames[6]);
		ropeSprite.SetActive(true);
		status = "explode";
		time = 0;
	}
	private void DoExplode () {
		time++;
		DoRope();
		if (time >= 20) {
			status = "done";
		}
	}
	private void DoRope() {
		// Both start methods reset time to 0, so on either path the lock's hit color clears at 4
		// and the rope frame changes at 5, 11 and 17.
		switch (time) {
			case 4: gfx.SetNormalColor(lockSprite.renderer); break;
			case 5: ropeSprite.SetSprite(frames[14]); break;
			case 11: ropeSprite.SetSprite(frames[15]); break;
			case 17: ropeSprite.SetSprite(frames[12]); break;
		}
	}

	//
	public override void Kill () {
		if (barrelSprite != null) {barrelSprite.Kill(); barrelSprite=null;}
		if (lockSprite != null) {lockSprite.Kill(); lockSprite=null;}
		if (ropeSprite != null) {ropeSprite.Kill(); ropeSprite=null;}
		frames = null;
		// Setting isOK false makes the next FrameEvent return false.
		isOK = false;
	}
}
