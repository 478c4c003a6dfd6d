/*
 * A mech walker that moves in fixed steps through a state machine of stand, walk, turn, jump and
 * land. DoPlay increments time each frame, and each Start method resets time so the Do method can
 * act on exact frame counts. Easings produce x and y, which UpdatePos then applies to the sprite
 * and player.
 */
using UnityEngine;

// The mech walker minigame.

public class PlayerMech : MinigameBase
{
	private Easing jumpEase;
	private Easing walkEase;
	private Easing easeY;
	private float toX;
	private float toY;
	private bool startJump;

	public PlayerMech (Main inMain, Player inPlayer)
	{
		SetGeneralVars (inMain, inPlayer);
		x = player.locX;
		y = player.locY;
		
		frames = gfx.GetLevelGfx("P" + inPlayer.playerNr + "_mech");
		sprite = new SpriteObject(main, "PlayerMech", frames[0], (int)x, (int)y, null, "Player", 10 + player.playerNr);
		player.avatar.PlayerShow(false);
		
		jumpEase = new Easing(0f);
		walkEase = new Easing(0f);
		
		status = PLAY;
		playStatus = "stand";
	}
	
	public override bool DoFrameEvent (int inX, int inY, int inJump, bool inShoot, bool inAction)
	{
		GetKeys(inX, inY, inJump, inShoot, inAction);
		
		if (status == PLAY) {
			DoPlay();
		}
		return isOK;
	}

	private void DoPlay ()
	{
		time++;
		// A jump request is latched until StartLand clears it.
		if (keyJump == 1) {
			startJump = true;
		}
		if (playStatus == "stand") {
			DoStand();
		} else if (playStatus == "walk") {
			DoWalk();
		} else if (playStatus == "turn") {
			DoTurn();
		} else if (playStatus == "jump") {
			DoJump();
		} else if (playStatus == "land") {
			DoLand();
		} 
		UpdatePos();
	}
	
	private void StartStand ()
	{
		playStatus = "stand";
		time = 0;
	}

	private void DoStand ()
	{
		// Direction is ±1, so no key does nothing; turning wins over jumping, and jumping over
		// walking.
		if (sprite.direction == -keyX) {
			StartTurn();
			return;
		} else if (startJump) {
			StartJump();
			return;
		} else if (sprite.direction == keyX) {
			StartWalk();
			return;
		}
	}
	
	private void StartWalk ()
	{
		// A step moves 20 px over 30 frames, bobbing up 4 px and back down from frame 15.
		walkEase.Start(x, (int)x + 20 * sprite.direction, 30);
		jumpEase.Start(y, (int)y - 4, 15, false, false, true);	
		playStatus = "walk";
		time = 0;
	}
	
	private void DoWalk ()
	{
		x = walkEase.FrameEvent();
		y = jumpEase.FrameEvent();
		if (time == 15) {
			jumpEase.Start(y, (int)y + 4, 15, false, true, false);
		} else if (time == 30) {
			game.BounceCam(0f, 4f);
		}
		if (walkEase.IsDone() && time >= 30) {
			StartStand();
		}
	}
	
	private void StartJump ()
	{
		// A jump goes 40 px forward plus 40 px per held direction over 80 frames; it rises 64 px
		// over 40 frames and then falls back to toY.
		walkEase.Start(x, (int)x + 40 * sprite.direction + keyX * 40, 80, true);
		jumpEase.Start(y, (int)y - 64, 40, false, false, true);
		playStatus = "jump";
		// Starting at -20 makes DoJump wait about 20 frames in a squashed crouch before moving.
		time = -20;
		toY = y;
		sprite.SetScaleY(.8f);
	}

	private void DoJump ()
	{
		if (time < 1) {
			return;
		} else if (time == 1) {
			sprite.SetScaleY(1f);
			game.BounceCam(0f, 10f);
		}
		x = walkEase.FrameEvent();
		y = jumpEase.FrameEvent();
		if (time == 40) {
			jumpEase.Start(y, (int)toY, 40, false, true, false);
		}
		if (walkEase.IsDone()) {
			StartLand();
		}
	}
	
	private void StartLand ()
	{
		game.BounceCam(0f, 15f);
		sprite.SetScaleY(.8f);
		playStatus = "land";
		time = 0;
		startJump = false;
	}

	private void DoLand ()
	{
		if (time == 20) {
			sprite.SetScaleY(1f);
		}
		if (time >= 30) {
			StartStand();
		}
	}

	private void StartTurn ()
	{
		playStatus = "turn";
		time = 0;
	}

	private void DoTurn ()
	{
		if (time == 8) {
			sprite.SetDir(-sprite.direction);
			player.SetPlayerDir(sprite.direction);
		}
		if (time < 8) {
			// The sprite narrows from 1 to 0.5 over frames 0-7, flips at 8 and widens back to 1 by
			// 16, e.g. time 4 gives 0.75.
			sprite.SetScaleX((1f-time/16f)*sprite.direction);
		} else {
			sprite.SetScaleX((.5f+(time-8)/16f)*sprite.direction);
		}
		if (time >= 16) {
			StartStand();
		}
	}
	
	public override void Kill ()
	{
		base.Kill();
		jumpEase = null;
	}
}
