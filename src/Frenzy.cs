/*
 * Runs a timed berserk mode that stays active on its own. On creation it plays a start sound,
 * shows a title sprite and turns on unlimited ammo. FrameEvent counts frames and dispatches on
 * status. In "start" the game music fades over 20 frames and the berserk track then starts. "run"
 * lasts 480 frames. In "end" music and title fade over 20 frames, level music returns and Kill
 * runs. Every phase reapplies boosted weapon damage, blinks the title and player tint, and spawns
 * flames at random intervals. Kill restores normal damage, ammo and colour, and sets isOK false,
 * which FrameEvent returns.
 */
using System;
using UnityEngine;

public class Frenzy : GeneralObject
{
	private string status = "start";
	private int time;
	private int flameTime = 10;
	private Hud hud;
	private SpriteObject sprite;
	private int spriteBlink;
	private Game game;
	private GameValues gameValues;

	public Frenzy(Main inMain)
	{
		SetGeneralVars(inMain, 0, 0);
		game = main.game;
		gameValues = game.gameValues;
		keepActive = true;
		snd.PlayMenuLevelSound ("BerserkStart");
		hud = game.hud;
		sprite = new SpriteObject (main, "frenzy", hud.arcadeMessages [2], gfx.screenWidth / 2, (int)(gfx.screenHeight * 0.16f), main.go.transform, "GUI", 1000, myRes, myRes, true);
		main.gameData.unlimitedAmmo = true;
	}

	public override bool FrameEvent()
	{
		time ++;
		switch (status) {
		case "start":
			DoStart ();
			break;
		case "run":
			DoRun ();
			break;
		case "end":
			DoEnd ();
			break;
		}
		DoFlames ();
		return isOK;
	}

	/// <summary>
	/// Sets each in-play player's damage to base power times inVal. Base power comes from "main"
	/// plus the character for weapon 0, and from the weapon id otherwise. It runs every frame, so a
	/// weapon switch picks up the multiplier at once.
	/// </summary>
	public void GoPlayerWeapons(int inVal = 4)
	{
		if (game.playerOnA && game.player.InPlay ()) {
			if (game.player.weaponId == 0) {
				game.player.weaponDamage = gameValues.GetPlayerWeaponPower ("main" + game.player.character) * inVal;
			} else {
				game.player.weaponDamage = gameValues.GetPlayerWeaponIdPower (game.player.weaponId) * inVal;
			}
		}
		if (game.playerOnB && game.playerB.InPlay ()) {
			if (game.playerB.weaponId == 0) {
				game.playerB.weaponDamage = gameValues.GetPlayerWeaponPower ("main" + game.playerB.character) * inVal;
			} else {
				game.playerB.weaponDamage = gameValues.GetPlayerWeaponIdPower (game.playerB.weaponId) * inVal;
			}
		}
	}

	private void BlinkTitle()
	{
		// Every 10 frames the title alternates between arcadeMessages[2] and [3] and the players
		// turn red. Two frames later they return to normal, so the red flash lasts 2 of every 10
		// frames.
		if (time % 10 == 0 && sprite != null) {
			spriteBlink ++;
			if (spriteBlink > 1) {
				spriteBlink = 0;
			}
			sprite.SetSprite(hud.arcadeMessages[2 + spriteBlink]);
			if (game.playerOnA && game.player.InPlay ()) {
				game.player.avatar.SetRedColor ();
			}
			if (game.playerOnB && game.playerB.InPlay ()) {
				game.playerB.avatar.SetRedColor ();
			}
		}
		if (time % 10 == 2 && sprite != null) {
			if (game.playerOnA && game.player.InPlay ()) {
				game.player.avatar.SetNormalColor ();
			}
			if (game.playerOnB && game.playerB.InPlay ()) {
				game.playerB.avatar.SetNormalColor ();
			}
		}
	}

	private void DoFlames()
	{
		flameTime --;
		if (flameTime < 1) {
			// Random.Range with integers excludes the maximum, so the next flame check comes 6 to
			// 9 frames later.
			flameTime = 5 + UnityEngine.Random.Range (1, 5);
			if (game.playerOnA) {
				FlamePlayer (game.player);
			}
			if (game.playerOnB) {
				FlamePlayer (game.playerB);
			}
		}
	}

	private void FlamePlayer(Player p)
	{
		// Flames appear only under players on the ground who are moving faster than 1 unit per
		// frame.
		if (p.InPlay() && p.status == "ground" && Mathf.Abs(p.speedX) > 1) {
			game.effects.AddEffect("flame", 3, p.locX, p.locY + UnityEngine.Random.Range (0f, 5f));
		}
	}

	private void DoStart()
	{
		GoPlayerWeapons ();
		BlinkTitle ();
		if (time <= 20) {
			// time is already 1 on the first call, so volume steps from 0.95 down to 0 at time 20.
			snd.SetGameMusicVolume (1 - time / 20f);
		}
		// The counter is reset so that "run" measures its 480 frames from zero.
		if (time == 21) {
			time = 0;
			snd.StartGameMusicFromAddress ("Audio/Music/Berserk");
			status = "run";
		}
	}

	private void DoRun()
	{
		GoPlayerWeapons ();
		BlinkTitle ();
		if (time == 480) {
			time = 0;
			status = "end";
		}
	}

	private void DoEnd()
	{
		GoPlayerWeapons ();
		BlinkTitle ();
		if (time <= 20) {
			snd.SetGameMusicVolume (1 - time / 20f);
			sprite.SetAlpha (1 - time / 20f);
		}
		if (time == 21) {
			snd.GotoLevelMusic ();
			snd.SetGameMusicVolume (1);
			// Kill ends the mode through isOK, so there is no "done" status.
			Kill ();
		}
	}

	public override void Kill()
	{
		GoPlayerWeapons (1);
		main.gameData.unlimitedAmmo = false;
		if (game.playerOnA && game.player.InPlay ()) {
			game.player.avatar.SetNormalColor ();
		}
		if (game.playerOnB && game.playerB.InPlay ()) {
			game.playerB.avatar.SetNormalColor ();
		}
		if (sprite != null) {
			sprite.Kill ();
			sprite = null;
		}
		isOK = false;
	}
}
