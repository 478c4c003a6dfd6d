/*
 * A one-off level scene plays as a string-keyed state machine. It waits until the closest player
 * passes x 3560, then plays a timed avatar animation. It then releases a bird that speeds up,
 * climbs and flaps away, and finally goes idle. DoFrameEvent dispatches on status each frame, and
 * time counts frames within the current state, reset at each transition. "done" matches no branch,
 * so nothing happens after the bird leaves.
 */
using UnityEngine;

public class BladeRunner : GeneralObject {
	
	Sprite[] frames;
	SpriteObject avatar;
	SpriteObject bird;
	string status;
	int time;
	Player player;

	public BladeRunner(Main inMain) {
		SetGeneralVars(inMain, 3850, 401);
		snd.AddLevelClip("birdfly2", "Audio/Effects/Birds/BirdFly2");
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_4-4");
		avatar = new SpriteObject(main, "avatar", frames[31], 3850, 401, null, "Level", 100);
		bird = new SpriteObject(main, "bird", frames[37], 3858, 384, null, "Level", 110);
		// The scene starts in the waiting state, and nothing moves until DoWaitPlayer sees a
		// player past the threshold.
		status = "waitPlayer";
		time = 0;
	}

	public override void Kill() {
		frames = null;
		if (avatar != null) {
			avatar.Kill();
			avatar = null;
		}
		if (bird != null) {
			bird.Kill();
			bird = null;
		}
	}

	public override void ActivateObject() {
		avatar.SetActive(true);
	}

	public override void InactivateObject() {
		avatar.SetActive(false);
	}

	public override void DoFrameEvent () {
		if (status == "run") {
			DoRun();
		}else if (status == "bird") {
			DoBird();
		}else if (status == "waitPlayer") {
			DoWaitPlayer();
		}
	}

	void DoBird () {
		time++;
		bird.speedX += 0.02f;
		// Horizontal speed grows by 0.02 every frame, and after the first 10 frames the bird also
		// gains upward speed each frame.
		if (time > 10) {
			//fly up
			bird.speedY -= 0.02f;
		}
		bird.SetPos(bird.x+bird.speedX, bird.y+bird.speedY);
		//bird anim
		if (time%2 == 0) {
			// time%10/2 cycles through 0 to 4, so the bird shows frames 37 to 41; for example,
			// time 14 gives 4/2 = 2, which is frames[39].
			int nr = time%10/2;
			bird.SetSprite(frames[37+nr]);
		}
		if (time == 150) {
			Player inPlayer = os.GetRandomPlayer();
			if (inPlayer.InPlay()) {
				inPlayer.StartVoiceDelayed("special", "EasterEgg4", 20, false, 10f, 0.5f);
			}
		}
		if (time >= 240) {//4 sec kin kivul
			bird.SetActive(false);
			keepActive = false;
			status = "done";
			time = 0;
		}
	}

	void DoRun () {
		time++;
		switch (time) {
		case 10:
			Avatar(32);
			break;
		case 26:
			Avatar(33);
			break;
		case 38:
			Avatar(34);
			break;
		case 48:
			Avatar(35);
			break;
		case 64:
			Avatar(36);
			bird.SetActive(true);
			status = "bird";
			snd.PlayLevelGameSound("birdfly2", 0);
			time = 0;
			keepActive = false;
			break;
		}
	}

	void Avatar(int inNr) {
		avatar.SetSprite(frames[inNr]);
	}

	void DoWaitPlayer () {
		player = os.GetClosestPlayer(x, y);
		if (player.locX > 3560) {
			status = "run";
			// Starting at -90 delays the first avatar change, at time 10, by 100 frames after the
			// trigger.
			time = -90;
			keepActive = true;
		}
	}
}
