/*
 * A free-floating bike steered on both axes, with momentum, a bobbing drift, bounces off walls,
 * tilt from acceleration and automatic fire. Each frame DoPlay turns input into speed, adds the
 * Boing offsets, undoes any move that hits a wall, then updates the sprite and player. It then
 * sets the tilt and fires.
 */
using UnityEngine;

// The special bike level.

public class PlayerBike : MinigameBase
{
	private float maxSpeedX = 2f;
	private float maxSpeedY = 2f;
	private Boing boingX;
	private Boing boingY;
	private float smoothForceX;
	private float forceX;
	private int bounceTimeX;
	private int bounceTimeY;
	private int shootTime;

	public PlayerBike (Main inMain, Player inPlayer)
	{
		SetGeneralVars (inMain, inPlayer);
		x = player.locX;
		y = player.locY-20;
		
		frames = gfx.GetLevelGfx("P" + player.playerNr + "_bike");
		sprite = new SpriteObject(main, "PlayerBike", frames[0], (int)x, (int)y, null, "Player", 10 + player.playerNr);
		player.avatar.PlayerShow(false);
		player.gameStatus = "ground";
		
		// Boing output is scaled by /400 and /200 in DoPlay, so it adds only a small sway.
		boingX = new Boing(0.001f, 1f);
		boingX.Start (100);
		boingY = new Boing(0.002f, 1f);
		boingY.Start (-50);
		
		status = PLAY;
	}
	
	public override bool DoFrameEvent (int inX, int inY, int inJump, bool inShoot, bool inAction)
	{
		if (status == PLAY) {
			DoPlay(inX, inY, inJump, inShoot);
		}
		return isOK;
	}

	private void DoPlay (int inX, int inY, int inJump, bool inShoot)
	{
		// After a wall bounce, input on that axis is ignored for 10 frames.
		if (bounceTimeX > 0) {
			bounceTimeX--;
			inX = 0;
		}
		if (bounceTimeY > 0) {
			bounceTimeY--;
			inY = 0;
		}
		
		float oldSpeedX = speedX;
		
		float oldX = x;
		float oldY = y;

		// X brakes by 0.05 per frame and accelerates by 0.1 up to 2, e.g. 0.12 → 0.07 → 0.02 → 0.
		if (inX == 0) {
			if (speedX > .05f) {
				speedX -= 0.05f;
			} else if (speedX < -.05f) {
				speedX += .05f;
			} else if (speedX != 0) {
				speedX = 0f;
			}
		} else {
			speedX += inX * .1f;
			if (speedX > maxSpeedX) {
				speedX = maxSpeedX;
			} else if (speedX < -maxSpeedX) {
				speedX = -maxSpeedX;
			}
		}
		
		if (inY == 0) {
			// Y brakes by 0.01 but snaps to 0 below 0.005, e.g. 0.013 → 0.003 → 0.
			if (speedY > .005f) {
				speedY -= 0.01f;
			} else if (speedY < -.005f) {
				speedY += .01f;
			} else if (speedY != 0) {
				speedY = 0f;
			}
		} else {
			speedY += inY * .05f;
			if (speedY > maxSpeedY) {
				speedY = maxSpeedY;
			} else if (speedY < -maxSpeedY) {
				speedY = -maxSpeedY;
			}
		}

		x += speedX + (float)boingX.FrameEvent()/400f;
		y += speedY + (float)boingY.FrameEvent()/200f;

		if (inX < 0 && sprite.direction != -1) {
			sprite.SetDir(-1);
		} else if (inX > 0 && sprite.direction != 1) {
			sprite.SetDir(1);
		}
		
		// Wall probes sit 24 px to each side, and 12 px below and 20 to 24 px above; a hit
		// restores the old position and reverses speed at 80%.
		if (game.IsLocWall(x+24f, y, true) || game.IsLocWall(x-24f, y, true)) {
			x = oldX;
			speedX = -speedX*.8f;
			bounceTimeX = 10;
		}
		if (game.IsLocWall(x, y+12f,true) || game.IsLocWall(x-24f, y+12f,true) || game.IsLocWall(x+24f, y+12f,true) || game.IsLocWall(x, y-24f,true) || game.IsLocWall(x-24f, y-24f,true) || game.IsLocWall(x+24f, y-24f,true)) {
			bounceTimeY = 10;
			y = oldY;
			speedY = -speedY*.8f;
		}
		if (game.IsLocWall(x+24f, y+12f,true) || game.IsLocWall(x-24f, y+12f,true) || game.IsLocWall(x+24f, y-20,true) || game.IsLocWall(x-24f, y-20,true)) {
			x = oldX;
			speedX = -speedX*.8f;
			bounceTimeX = 10;
		}

		UpdatePos();
		
		// forceX adds up changes in speed and eases back to 0 when speed is steady; the tilt is
		// smoothed toward twice speed plus force, e.g. speed 2 and force 0 aim at 4.
		float diffSpeedX = speedX - oldSpeedX;
		if (diffSpeedX == 0) {
			forceX = game.LimitSmoothTo(.1f, forceX, 0f, 10f, .2f);
		} else {
			forceX += diffSpeedX;
		}
		smoothForceX = game.SmoothTo(smoothForceX, ((speedX + forceX)*2f), 4f, 0.2f);
		sprite.SetRotation((int)smoothForceX);
		
		if (inShoot) {
			shootTime++;
			// While shoot is held, it fires on every 5th frame; the counter is never reset.
			if (shootTime % 5 == 0) {
				DoShoot();
			}
		}
	}

	private void DoShoot ()
	{
		Bullet newBullet = gfx.GetBullet();
		// The bullet speed is 10 plus the bike's current speed, in the facing direction.
		newBullet.Start(0, x, y, (10f + Mathf.Abs(speedX)) * sprite.direction, 0, sprite.direction, 0, 10, player, 2);
		game.bulletArray.Add(newBullet);
		game.bulletLength++;
		game.effects.AddEffect("gunfire1", 2, 10 * sprite.direction, 0f, 0f, 0f, sprite.direction, sprite.sprite, "Effects");
	}
	
	public override void Kill ()
	{
		base.Kill();
	}
}
