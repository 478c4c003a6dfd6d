/*
 * Drives a falling rock. Start places it on frame 30 and enters play, where it speeds up downward
 * until y reaches 352. There it adds smoke, a sound and debris and switches to bounce, a small
 * upward hop that falls away while cycling frames. Below 430 it is hidden and goes idle, and
 * FrameEvent returns true only while the rock moves.
 */
using UnityEngine;

public class EnemyDeanRock {
	private SpriteObject sprite;
	public float x;
	public float y;
	public float speedY;
	private Main main;
	public string status;
	private int time;
	Sprite[] frames;
	
	public EnemyDeanRock(Main inMain, Sprite[] inFrames) {
		main = inMain;
		sprite = new SpriteObject(main, "rock");
		status = "idle";
		frames = inFrames;
	}
	
	public void Start(float inX, float inY) {
		x = inX;
		y = inY;
		sprite.SetPos(x, y);
		sprite.SetSprite(frames[30]);
		sprite.SetActive(true);
		speedY = 0f;
		status = "play";
	}
	
	public void StartHit(float inX, float inY) {
		Start(inX, inY);
		// The same as Start, but the rock is drawn on the Enemies3 layer.
		sprite.SetLayer("Enemies3");
	}
	
	public bool FrameEvent(float inSpeedpart) {
		if (status == "idle") {
			return false;
		}
		if (status == "play") {
			DoPlay(inSpeedpart);
			return true;
		}
		if (status == "bounce") {
			DoBounce(inSpeedpart);
			return true;			
		}
		return false;
	}
	
	private void DoPlay(float inSpeedpart) {
		time++;
		// Fall speed grows by 0.05 per frame and stops growing once it reaches 12.
		if (speedY < 12f) {
			speedY += 0.05f;
		}
		y += speedY;
		sprite.SetPosY(y);
		if (y >= 352f) {
			status = "bounce";
			speedY = -0.6f;
			time = 0;
			main.game.effects.AddEffect("smoke3", 4, x, y, 0f, -0.5f, 1);
			// The integer Random.Range excludes its maximum, so one of three sounds plays,
			// positioned by the rock's offset from the player.
			main.snd.PlayLevelGameSound("Rocks" + Random.Range(1, 4), x - main.game.GetPlayerCenterX(), 1f);
			main.game.flyingObjects.StartDebrisExplosion(9, x - 16, x + 16, 348f, 356f, 0, 0, true, 0.2f, 1f);
		}
	}
	
	private void DoBounce(float inSpeedpart) {
		time++;
		if (speedY < 12f) {
			speedY += 0.05f;
		}
		y += speedY;
		sprite.SetPosY(y);
		if (time % 3 == 0) {
			// D cycles through 0 to 4: time 3 gives 1, time 12 gives 4 and time 15 gives 0, so
			// frames 30 to 34 loop every 15 frames.
			int d = (int)((time % 15) / 3);
			sprite.SetSprite(frames[30 + d]);
		}
		// Starting at -0.6 and gaining 0.05 per frame, the rock rises for 12 frames before falling
		// past 430.
		if (y > 430f) {
			sprite.SetActive(false);
			status = "idle";
		}
	}
	
	public void Kill() {
		frames = null;
		if (sprite != null) {
			sprite.Kill();
			sprite = null;
		}
	}
}
