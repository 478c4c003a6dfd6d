/*
 * Runs a flame jet that repeats two phases: a safe phase with a warning sound and a flickering
 * nozzle, then a burn phase that emits flames and knocks back and ignites players inside a hurt
 * box. On activation the cycle position is taken from the level clock plus startTime, so the trap
 * keeps the same phase each time it comes back on screen. DoFrameEvent then advances the cycle one
 * step per frame and wraps it at safeTime + burnTime. The direction (0, 90, 180 or 270) sets the
 * sprite rotation, the trigger point 100 px out and the orientation of the hurt box.
 */
using UnityEngine;

public class FireTrap : GeneralObject {
	//
	int direction = 90;
	//
	UnityEngine.Sprite[] frames;
	SpriteObject sprite;
	int version;
	public int time = 0;
	public int startTime = 0;
	public int safeTime = 0;
	int burnTime;
	int maxTime;
	Rect hurtRect;
	//
	public FireTrap (Main inMain, int inX, int inY, int inVersion, int inStartTime = 0, int inBurnTime = 60, int inSafeTime = 120, int inDirection = 90) {
		SetGeneralVars(inMain, inX, inY);
		//
		version = inVersion;
		safeTime = inSafeTime;
		startTime = inStartTime;
		burnTime = inBurnTime;
		// maxTime must be positive, since ActivateObject takes the level time modulo it.
		maxTime = safeTime + burnTime;
		direction = inDirection;
		//
		if (inVersion == 1) {
			frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/area3anim", new int[] {34, 35});
			snd.AddLevelClip("FlameTrap", "Audio/Effects/Environment/FlameTrap");
		}
		//
		sprite = new SpriteObject(main, "fireTrap", null, (int)x, (int)y, null, "Effects", 100, 1f, 1f, false);
		sprite.SetRotation(direction - 90);
		//
		switch (direction) {
			case 0:
				triggerX = (int)x + 100;
				triggerY = (int)y; break;
			case 90:
				triggerX = (int)x;
				triggerY = (int)y - 100; break;
			case 180:
				triggerX = (int)x - 100;
				triggerY = (int)y; break;
			case 270:
				triggerX = (int)x;
				triggerY = (int)y + 100; break;
		}
		marginX = 200; marginY = 100;
	}
	public override void Kill () {
		frames = null;
		//
		if (sprite != null) { sprite.Kill(); sprite = null; }
	}
	public override void ActivateObject() {
		// Example: safeTime 120 and burnTime 60 give maxTime 180, so at levelTime 400 with
		// startTime 0 the trap resumes at time 40, still in the safe phase.
		time = (os.levelTime + startTime) % maxTime;
		//
		switch (direction) {
			case 0: hurtRect = new Rect(x, y - 3, 100, 6); break;
			case 90: hurtRect = new Rect(x - 3, y - 100, 6, 100); break;
			case 180: hurtRect = new Rect(x - 100, y - 3, 100, 6); break;
			case 270: hurtRect = new Rect(x - 3, y, 6, 100); break;
		}
	}
	//
	public override void DoFrameEvent() {
		time++;
		int framesLeft;
		//
		if (time <= safeTime) {
			// framesLeft counts down to the burn. The sound starts at 60 and the nozzle flickers
			// from 30. At 0 the sprite hides and four flames spawn 4, 16, 28 and 40 px along the
			// jet, with spin signs that alternate.
			framesLeft = safeTime - time;
			switch (framesLeft) {
				case 0:
					sprite.SetActive(false);
					for (int i = 0; i < 4; i++) {
						os.flames.AddFlame(x + Mathf.Cos(- direction * Mathf.Deg2Rad) * (12 * i + 4), y + Mathf.Sin(- direction * Mathf.Deg2Rad) * (12 * i + 4), 1, 2, Random.Range(0.05f, 0.4f) * (1 - (i % 2) * 2), Hurt.Source.undefined, Hurt.Target.players, i * 10, direction);
					}
					break;
				case 5: sprite.SetSprite(frames[0]); sprite.SetActive(true);  break;
				case 10: sprite.SetActive(false); break;
				case 15: sprite.SetSprite(frames[1]); break;
				case 20: sprite.SetSprite(frames[0]); break;
				case 25: sprite.SetSprite(frames[1]); break;
				case 30: sprite.SetSprite(frames[0]); sprite.SetActive(true); break;
			}
			if (framesLeft == 60) {
				snd.StartTrapSound("FlameTrap", x);
			}
			// Returning here skips the hurt check, so players are only hit once time passes
			// safeTime.
			return;
		//
		} else if (time <= safeTime + 20) {
			// The jet grows 4 px per frame, from 24 at safeTime + 1 to the full 100 at safeTime +
			// 20, and keeps that last size until the cycle wraps.
			int inSize = 20 + (time - safeTime) * 4;
			switch (direction) {
				case 0: hurtRect = new Rect(x, y - 3, inSize, 6); break;
				case 90: hurtRect = new Rect(x - 3, y - inSize, 6, inSize); break;
				case 180: hurtRect = new Rect(x - inSize, y - 3, inSize, 6); break;
				case 270: hurtRect = new Rect(x - 3, y, 6, inSize); break;
			}
		}
		// Spawns a nozzle flame every 6 frames of the burn, first at safeTime + 5, then at
		// safeTime + 11, and so on.
		if ((time - (safeTime-1)) % 6 == 0) {
			os.flames.AddFlame(x + Mathf.Cos(- direction * Mathf.Deg2Rad) * 4, y + Mathf.Sin(- direction * Mathf.Deg2Rad) * 4, 1, 2, Random.Range(0.05f, 0.4f) * ((time % 14 == 0) ? -1 : 1), Hurt.Source.undefined, Hurt.Target.players, 0, direction);
		}
		if ((os.playerOnA == true && os.player.noHurt == 0 && os.player.health > 0 && os.CheckRectCollidePlayer(os.player, hurtRect))) {
			os.player.SetHit(((os.player.locX > x) ? 1 : -1), 2, -2, 20);
			os.player.ApplyEffectFlame(60);
		}
		if ((os.playerOnB == true && os.playerB.noHurt == 0 && os.playerB.health > 0 && os.CheckRectCollidePlayer(os.playerB, hurtRect))) {
			os.playerB.SetHit(((os.playerB.locX > x) ? 1 : -1), 2, -2, 20);
			os.playerB.ApplyEffectFlame(60);
		}
		if (time == maxTime) {
			time = 0;
		}
	}
	
	//
}
