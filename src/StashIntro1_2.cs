/*
 * Runs a one-time cutscene for a level. When the closest player moves past this object's x, it
 * pauses the game and eases the camera to a stash area. It then plays a frame-timed sequence of
 * sounds, animations and subtitles, and eases the camera back to the player. A string status
 * drives the flow: "wait", then "cam", "run", "return" and finally "idle". DoFrameEvent dispatches
 * on it, and time counts frames within the current state. A persistent level flag is added when
 * the scene starts, so later construction skips straight to a finished "done" state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StashIntro1_2 : GeneralObject
{
	string status;
	int time;
	GeneralObject stashGuy;
	Sprite[] frames;
	SubAnimLoop stashAnim;
	SubAnimLoop table;
	Player player;

	int stashX = 1969;
	int stashY = 336;

	Easing easeX;
	Easing easeY;
	float toCamX;
	float toCamY;
	Vector2 camPos;

	Emoticon emoticon;
	Emoticon emoticon2;

	public
	StashIntro1_2(Main inMain)
	{
		SetGeneralVars(inMain, 1600, 400);
		snd.AddLevelClip("TableRollOver", "Audio/Effects/Environment/TableRollOver");
		snd.AddLevelClip("Stash_Intro", "Audio/Messages/Stash_Intro");
		string voicePath = "Audio/Voices/StashCourier/";
		snd.AddLevelClip("HoodlumShotgun", voicePath + "HoodlumShotgun");
		snd.AddLevelClip("StashTheyAreHere", voicePath + "Intro");

		// Both sub-animations are created hidden and are only shown once the player sets off the
		// scene in DoWait.
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_1-2");
		var tDat = gfx.GetAnimData("area1stashintro");
		stashAnim = gfx.GetSubAnim(tDat.anim, frames, stashX, stashY, "Enemies2", -20, false);
		stashAnim.so.SetActive(false);
		tDat = gfx.GetAnimData("area1table");
		table = gfx.GetSubAnim(tDat.anim, frames, 1949, stashY, "Enemies1", 200, true);
		table.so.SetActive(false);

		//1.Set up default values
		status = "wait";
		time = 0;
		keepActive = true;

		easeX = new Easing(0);
		easeY = new Easing(0);

		emoticon = new Emoticon(main, os.hud.GetPortrait("StashGuy"), 2);
		emoticon2 = new Emoticon(main, os.hud.GetPortrait("2"), 2);

		// The scene has already played, so the table is placed in a fixed frame sequence. Status
		// becomes "done", which DoFrameEvent does not handle, so the object then does nothing per
		// frame.
		if (os.levelPersistentFlags.Contains("stash1-2") == true)
		{
			table.Start(new int[] { 46, 1000 }, frames, 1930, stashY, "Level", 100, false);
			table.FrameEvent();

			status = "done";
			time = 0;
		}
	}

	/// <summary>
	/// Scans the live object list for any object whose runtime type name is "EnemyStashGuy" and
	/// hides it. If several match, the last one is kept. DoMoveCam calls this every frame until one
	/// is found.
	/// </summary>
	void GetStash()
	{
		List<GeneralObject> goa = os.objectArray;

		int i = 0, n = goa.Count;
		GeneralObject go;
		for (; i < n; i++)
		{
			go = goa[i];
			if (go.GetType().ToString() == "EnemyStashGuy")
			{
				stashGuy = go;
				stashGuy.EventCall("hide");
			}
		}
	}

	public override void DoFrameEvent()
	{
		if (status == "run")
		{
			DoRun();

			return;
		}

		if (status == "wait")
		{
			DoWait();

			return;
		}

		if (status == "cam")
		{
			DoMoveCam();

			return;
		}

		if (status == "return")
		{
			DoReturnToGame();

			return;
		}
	}

	void DoWait()
	{
		player = os.GetClosestPlayer(1620, y, true);
		// Nothing happens until the player's locX is strictly greater than this object's x.
		if (player.locX <= x)
		{
			return;
		}

		camPos = os.GetCamValues(
			1,
			0, 0,
			false,
			1.0f, -1.0f
		);
		main.GetBlackbars().FadeIn();
		os.PauseGame(this);
		os.objectMoveCam = true;

		toCamX = os.camX;
		toCamY = os.camY;

		// The target x centres stashX on screen but is clamped so the view never passes the
		// level's right edge. For example, with myRes 1, screenWidth 400 and levelWidth 2200,
		// Min(1969 - 200, 2200 - 400) gives 1769.
		easeX.Start((int)os.camX, Mathf.Min(stashX * myRes - gfx.screenWidth / 2, gfx.levelWidth * myRes - gfx.screenWidth), 100);
		easeY.Start((int)os.camY, stashY - 48 - os.camHeight / 2, 100);

		status = "cam";
		time = 0;

		snd.PlayLevelGameSound("Stash_Intro");
		os.EventCallActiveObjects("setidle");

		table.so.SetActive(true);
		table.FrameEvent();
		stashAnim.so.SetActive(true);

		// Recorded immediately, so the constructor's skip branch applies on any later construction
		// even if the scene is cut short.
		os.levelPersistentFlags.Add("stash1-2");
	}

	void UpdateEnemyAnims()
	{
		os.EventCallActiveObjects("updateanim");
	}

	void DoMoveCam()
	{
		UpdateEnemyAnims();

		time++;
		stashAnim.FrameEvent();

		// Music slows linearly from 0.99 at time 1 to a stop at time 100, matching the 100-frame
		// camera eases.
		snd.SetMusicSpeed(1 - time / 100.0f);

		os.camX = easeX.FrameEvent();
		os.camY = easeY.FrameEvent();

		if (stashGuy == null)
		{
			GetStash();
		}

		if (time == 100)
		{
			os.EventCallActiveObjects("setidle");
			status = "run";
			// Starting at -50 holds the camera for 50 frames, so the first cue at time 20 lands 70
			// frames after this switch.
			time = -50;

		}
	}

	void DoRun()
	{
		time++;

		UpdateEnemyAnims();

		stashAnim.FrameEvent();
		table.FrameEvent();

		if (time == 20)
		{
			snd.PlayLevelGameSound("HoodlumShotgun");

			// Clip length in seconds times 60 gives the bubble duration in frames. For example, a
			// 2.5 s clip shows for 150 frames.
			emoticon2.Start("!", 1892, 295,
				(int)(snd.GetLevelClipLength("HoodlumShotgun") * 60),
				main.gameText.GetSubtitle("stashIntro-Shotgun")
			);
		}
		if (time == 154)
		{
			snd.PlayLevelGameSound("TableRollOver", 0.0f, 1);
		}
		if (time == 170)
		{
			snd.PlayLevelGameSound("StashTheyAreHere");
			stashAnim.SetAnimArray(gfx.GetAnimData("area1stashtrigger").anim);
			table.SetAnimArray(gfx.GetAnimData("area1tableflip").anim);

			emoticon.Start("!", 1980, 303, 50,
				main.gameText.GetSubtitle("stashIntro-Stash")
			);
		}
		if (time == 182)
		{
			emoticon.SetPos(1976, 304);
		}
		if (time == 183)
		{
			// Three landing effects 16 px apart, at x 1930, 1946 and 1962.
			os.AddLandEffect(1930, 338, 1);
			os.AddLandEffect(1930 + 16, 338, 1);
			os.AddLandEffect(1930 + 16 + 16, 338, 1);
		}
		if (time == 194)
		{
			emoticon.SetPos(1980, stashY - 32 - 1);
		}
		if (time == 206)
		{
			emoticon.SetPos(1990, stashY - 32 - 3);
		}
		if (time == 216)
		{
			emoticon.SetPos(1994, 298);
			stashAnim.so.SetActive(false);

			if (stashGuy != null)
			{
				stashGuy.EventCall("unhide");
			}
		}
		// From frame 216 the revealed stash object is ticked by this scene each frame until
		// EndIntro at 260.
		if (time > 215)
		{
			stashGuy.FrameEvent();
		}
		if (time == 260)
		{
			EndIntro();
		}
	}

	/// <summary>
	/// Unpauses the game and starts 60-frame eases from the current camera back to the player's
	/// camera position. Setting time to -20 holds the view for 20 frames first.
	/// </summary>
	void EndIntro()
	{
		os.UnPauseGame();
		os.EventCallActiveObjects("unsetidle");

		camPos = os.GetCamValues(1, 0, 0, false, 1.0f, -1.0f);
		easeX.Start((int)os.camX, (int)camPos.x, 60);
		easeY.Start((int)os.camY, (int)camPos.y, 60);
		main.GetBlackbars().FadeOut();

		status = "return";
		time = -20;
	}

	void DoReturnToGame()
	{
		time++;

		if (time < 0)
		{
			return;
		}

		camPos = os.GetCamValues(1, 0, 0, false, 1.0f, -1.0f);

		// The player can move again after the unpause, so the ease target follows the live camera
		// position every frame.
		easeX.UpdateEndValue(camPos.x);
		easeY.UpdateEndValue(camPos.y);

		if (time <= 40)
		{
			// Music ramps back from a stop to full speed over the first 40 frames.
			snd.SetMusicSpeed(time / 40.0f);
		}

		os.camX = easeX.FrameEvent();
		os.camY = easeY.FrameEvent();

		// Hands the camera back to the game and parks this object in "idle", a status DoFrameEvent
		// ignores.
		if (time == 60)
		{
			os.objectMoveCam = false;

			keepActive = false;
			keepInactive = true;
			status = "idle";
			time = 0;

			table.so.SetLayer("Level");
		}
	}

	/// <summary>
	/// Returns both sub-animations to gfx and kills both emoticons. Each field is nulled, so a
	/// second call skips the releases.
	/// </summary>
	public override void Kill()
	{
		easeX = null;
		easeY = null;
		stashGuy = null;
		frames = null;

		if (stashAnim != null)
		{
			gfx.ReturnSubAnim(stashAnim);
			stashAnim = null;
		}

		if (table != null)
		{
			gfx.ReturnSubAnim(table);
			table = null;
		}

		if (emoticon != null)
		{
			emoticon.Kill();
			emoticon = null;
		}

		if (emoticon2 != null)
		{
			emoticon2.Kill();
			emoticon2 = null;
		}
	}
}
