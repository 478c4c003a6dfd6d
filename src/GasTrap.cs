/*
 * Runs a steam jet with two phases. In the safe phase the nozzle sprite plays a cool-down and then
 * a wind-up with a warning sound; in the hurt phase a fixed 95 px box damages players every frame.
 * As with the flame trap, the phase comes from the level clock plus startTime on activation and
 * wraps at safeTime + hurtTime. The sprite is hidden when the trap is inactivated and cleared when
 * it is activated, so the next scheduled frame fills it.
 */
using UnityEngine;

public class GasTrap : GeneralObject {
	//
	int direction = 90;
	//
	UnityEngine.Sprite[] frames;
	SpriteObject sprite;
	int version;
	int time = 0;
	int safeTime = 0;
	int startTime = 0;
	int hurtTime = 0;
	int maxTime = 0;
	Rect hurtRect;
	//
	public GasTrap (Main inMain, int inX, int inY, int inVersion, int inStartTime = 0, int inHurtTime = 60, int inSafeTime = 120, int inDirection = 90) {
		SetGeneralVars(inMain, inX, inY);
		//
		version = inVersion;
		safeTime = inSafeTime;
		startTime = inStartTime;
		hurtTime = inHurtTime;
		maxTime = safeTime + hurtTime;
		direction = inDirection;
		//
		if (inVersion == 1) {
			frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/area2anim", new int [] {144, 145, 146, 147, 148, 149, 150, 151, 152, 153, 154, 155, 156, 157, 158});
			snd.AddLevelClip("SteamTrap", "Audio/Effects/Environment/SteamTrap1");
		}
		//
		sprite = new SpriteObject(main, "GasTrap", null, (int)x, (int)y);
		sprite.SetLayer("Effects");
		sprite.SetSortingOrder(-1000);
		// The rotation is offset by +90 here, while the flame trap uses -90.
		sprite.SetRotation(inDirection + 90);
		triggerOn = true;
		switch (direction) {
			case 0:
				hurtRect = new Rect(x, y - 5, 95, 10);
				triggerX = (int)x + 95;
				triggerY = (int)y; break;
			case 90:
				hurtRect = new Rect(x - 5, y - 95, 10, 95);
				triggerX = (int)x;
				triggerY = (int)y - 95; break;
			case 180:
				hurtRect = new Rect(x - 95, y - 5, 95, 10);
				triggerX = (int)x - 95;
				triggerY = (int)y; break;
			case 270:
				hurtRect = new Rect(x - 5, y, 10, 95);
				triggerX = (int)x;
				triggerY = (int)y + 95; break;
		}
		marginX = 200; marginY = 100;
	}
	public override void Kill () {
		frames = null;
		//
		if (sprite != null) { sprite.Kill(); sprite = null; }
	}
	public override void ActivateObject() {
		time = (os.levelTime + startTime) % maxTime;
		sprite.SetActive(true);
		sprite.SetSprite(null);
	}
	public override void InactivateObject() {
		sprite.SetActive(false);
	}
	public override void DoFrameEvent() {
		time++;
		
		if (time < safeTime) {
			switch (time) {
				case 1: sprite.SetSprite(frames[4]); break;
				case 6: sprite.SetSprite(frames[5]); break;
				case 11: sprite.SetSprite(frames[6]); break;
				case 16: sprite.SetSprite(frames[7]); break;
				case 21: sprite.SetSprite(null); break;
			}
			// framesLeft is negative until safeTime. This second switch runs after the first one,
			// so where the two schedules meet, its frame wins. Example with safeTime 120: the
			// sound starts at time 60 and frame 0 shows at time 115.
			int framesLeft = time - safeTime;
			switch (framesLeft) {
				case -60: sprite.SetSprite(frames[8]); snd.StartTrapSound("SteamTrap", x); break;
				case -55: sprite.SetSprite(frames[9]); break;
				case -50: sprite.SetSprite(frames[10]); break;
				case -45: sprite.SetSprite(frames[11]); break;
				case -39: sprite.SetSprite(frames[12]); break;
				case -33: sprite.SetSprite(frames[13]); break;
				case -27: sprite.SetSprite(frames[14]); break;
				case -21: sprite.SetSprite(null); break;
				case -5: sprite.SetSprite(frames[0]); break;
			}
		} else {
			// Cycles through frames 1 to 3, five game frames each. At time 127, 127 / 5 = 25 and
			// 25 % 3 = 1, which gives frames[2].
			sprite.SetSprite(frames[1 + (int)(time/5) % 3]);
			// Knockback points right for the upward and rightward jets, left for every other direction.
			os.CheckRectHurtPlayers(hurtRect, ((direction == 90 || direction == 0) ? 1 : -1), 2, -2, 20, 2);
			if (time == maxTime) {
				time = 0;
			}
		}
	}
	
	//
}
