/*
 * Drops a timed cascade of burning logs and debris onto a floor below, repeating every maxTime
 * frames in step with the level clock. Logs that touch a player hurt them, and a landing starts a
 * fire at the floor. ActivateObject sets the phase, and DoFrameEvent counts frames to the warnings
 * and the start of a run. DoRun then moves the logs until none is left running, and schedules the
 * next cycle. FireArea keeps a row of fire effects alive while it is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class FallingFireLogs : GeneralObject
{
	private SpriteObject[] logs;

	private SpriteObject[] debris;

	private int logsLength = 10;

	private Sprite[] frames;

	private int startTime;

	private string status;

	private int time;

	private int maxTime = 300;

	private int startY;

	private int endY;

	private int[] logsDiff = new int[5] { 0, -8, 15, -15, 8 };

	private int waitFireTime;

	private float fireTime;

	private bool doRumble;

	private int rumbleTime;

	private Boing camShake;

	public FallingFireLogs(Main inMain, int inX, int inY, int inStartTime)
	{
		SetGeneralVars(inMain, inX, inY + 64);
		snd.AddLevelClip("FireHouseLogs", "Audio/Effects/Environment/FireHouseLogs");
		snd.AddLevelClip("FireHouseRumble", "Audio/Effects/Environment/FireHouseRumble");
		startTime = inStartTime;
		startY = inY;
		endY = startY + 160;
		// Scans in 16-pixel steps below the object for a wall; the first hit sets the landing
		// line, e.g. a wall at i = 2 gives endY = y + 64; with no wall endY stays 160 below
		// startY.
		for (int i = 0; i < 20; i++)
		{
			if (os.IsLocWall(x, y + 34f + (float)(i * 16)))
			{
				endY = (int)y + 32 + i * 16;
				break;
			}
		}
		camShake = new Boing(0.6f, 1f);
		camShake.Start(3f);
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_1-4");
		logs = new SpriteObject[logsLength];
		for (int j = 0; j < logsLength; j++)
		{
			logs[j] = new SpriteObject(main, "logs", null, (int)x, (int)y, null, "Effects", 10 + j);
		}
		status = "wait";
		time = 0;
	}

	public override void ActivateObject()
	{
		status = "wait";
		// Aligns the cycle to the level clock. With startTime 100, levelTime 1250 gives phase 50,
		// so time = 50 and the logs fall 50 frames later; levelTime 1450 gives phase 250, so time
		// = -50 and counts up through the rest of the cycle first.
		int num = os.levelTime % maxTime;
		if (num < startTime)
		{
			time = num;
		}
		else
		{
			time = -(maxTime - num);
		}
	}

	public override void InactivateObject()
	{
		for (int i = 0; i < logsLength; i++)
		{
			logs[i].SetActive(false);
		}
	}

	private void StartRumble()
	{
		doRumble = true;
		rumbleTime = 0;
	}

	public override void DoFrameEvent()
	{
		time++;
		if (doRumble)
		{
			rumbleTime++;
			os.BounceCam(0f, camShake.FrameEvent() * ((float)rumbleTime / 30f));
			if (rumbleTime >= 30)
			{
				doRumble = false;
			}
		}
		// Warnings precede the drop: the rumble sound 80 frames before startTime, and the camera
		// shake 50 frames before it, only when on screen; the shake ramps up over 30 frames.
		if (time == startTime - 80)
		{
			snd.PlayLevelGameSound("FireHouseRumble");
		}
		if (status == "wait" && time == startTime - 50 && os.IsInsideScreen(x, y))
		{
			StartRumble();
		}
		if (status == "wait" && time >= startTime)
		{
			StartRun();
		}
		else if (status == "run")
		{
			DoRun();
		}
		if (waitFireTime > 0)
		{
			waitFireTime--;
			if (waitFireTime == 16)
			{
				os.StartMolotovFire(x, endY, Hurt.Source.undefined);
				snd.PlayLevelGameSound("FireHouseLogs", x - os.GetPlayerCenterX());
			}
			if (waitFireTime == 0 && os.IsInsideScreen(x, y))
			{
				os.BounceCam(0f, 10f);
			}
		}
	}

	private void StartRun()
	{
		// Five burning logs start high above the object, about 15 pixels apart, with versions
		// alternating 0 and 1; the other five are version 3 debris near the object, using a random
		// sprite from frames 23 to 25.
		for (int i = 0; i < 5; i++)
		{
			logs[i].Start(x + (float)logsDiff[i] + os.GetRandomNumber() * 10f - 5f, y - 64f - 240f - (float)(i * 15) + os.GetRandomNumber() * 2f, 0f, 0f, i % 2);
			logs[i].speedY = 3f + os.GetRandomNumber() * 2f;
		}
		for (int j = 5; j < logsLength; j++)
		{
			logs[j].Start(x + UnityEngine.Random.Range(-15f, 15f), y - (float)(j * 10) + UnityEngine.Random.Range(-2f, 2f), 0f, 0f, 3);
			logs[j].SetSprite(frames[UnityEngine.Random.Range(23, 26)]);
			logs[j].speedY = 3f + os.GetRandomNumber() * 2f;
		}
		status = "run";
	}

	private void DoRun()
	{
		bool flag = false;
		for (int i = 0; i < logsLength; i++)
		{
			if (logs[i].status != "run")
			{
				continue;
			}
			if (!flag)
			{
				flag = true;
			}
			if (logs[i].y < startY)
			{
				logs[i].SetPosY(logs[i].y + 5f);
			}
			else
			{
				logs[i].SetPosY(logs[i].y + logs[i].speedY);
			}
			// A burning log nearing the floor starts the fire countdown, at most once per 3
			// seconds of real time.
			if (waitFireTime == 0 && logs[i].version < 3 && logs[i].y >= (float)(endY - 32) && Time.time > fireTime + 3f)
			{
				fireTime = Time.time;
				waitFireTime = 20;
			}
			if (logs[i].y >= (float)endY)
			{
				logs[i].SetActive(false);
				logs[i].status = "wait";
			}
			if (logs[i].version < 3)
			{
				CheckPlayerHit(logs[i].x, logs[i].y, 16f, 16f, inCheckInPlay: true);
				logs[i].animTime++;
				// Sprite index is 4 + version * 4 + animNr, stepping every 5 ticks through three
				// frames: version 1 uses 8, 9 and 10.
				if (logs[i].animTime > 4)
				{
					logs[i].animTime = 0;
					logs[i].animNr++;
					if (logs[i].animNr >= 3)
					{
						logs[i].animNr = 0;
					}
					logs[i].SetSprite(frames[4 + logs[i].version * 4 + logs[i].animNr]);
				}
			}
		}
		if (!flag)
		{
			status = "wait";
			// Keeps the 300-frame period: a run starts at time = startTime and ends t frames
			// later, so time becomes -(300 - startTime - t), which reaches startTime again exactly
			// 300 frames after the previous start.
			time = -(maxTime - time);
		}
	}

	private void CheckPlayerHit(float inX, float inY, float inDistX, float inDistY, bool inCheckInPlay = false)
	{
		Player closestPlayer = os.GetClosestPlayer(inX, inY);
		if (inCheckInPlay && !closestPlayer.InPlay())
		{
			return;
		}
		float num = Mathf.Abs(inX - closestPlayer.locX);
		// The hit box is centred 15 pixels above the player's feet; the kick comes from the log's
		// side, and the effects play only if CheckBeHurt accepts it.
		if (!(Mathf.Abs(inY - (closestPlayer.locY - 15f)) > inDistY) && !(num > inDistX))
		{
			float dirX = ((!(closestPlayer.locX > inX)) ? (-1f) : 1f);
			Hurt.Standard standard = new Hurt.Melee("kick", closestPlayer.locX - 10f * dirX, closestPlayer.locY - 20f, 2f, -2f, null, false);
			if (closestPlayer.CheckBeHurt(standard))
			{
				os.DoBeHurt(standard);
				os.effects.AddEffect("smoke3", 4, closestPlayer.locX - 16f, closestPlayer.locY - 24f);
				os.AddLandEffect((int)inX, (int)inY, 1);
			}
		}
	}

	public override void Kill()
	{
		frames = null;
		for (int i = 0; i < logsLength; i++)
		{
			logs[i].Kill();
		}
		logs = null;
		logsLength = 0;
	}
}
public class FireArea : GeneralObject
{
	private int length;

	private List<Fire> fire;

	private Effects effects;

	private bool isOn;

	public FireArea(Main inMain, int inX, int inY, int inLength)
	{
		SetGeneralVars(inMain, inX, inY);
		length = inLength;
		effects = os.effects;
		fire = new List<Fire>();
	}

	private void StartFire()
	{
		if (!isOK)
		{
			EndFire();
		}
		else
		{
			// isOn keeps a second activation from adding a duplicate row.
			if (isOn)
			{
				return;
			}
			// Pieces go every 14 pixels: a start cap, length middle pieces, then an end cap, so
			// the list holds length + 2 entries, which EndFire's loop relies on.
			int num = 14;
			fire.Add(effects.GetFire(x, y, Hurt.Source.undefined, 0, 0f, critical: false, 1000, 1));
			for (int i = 0; i < length; i++)
			{
				fire.Add(effects.GetFire(x + (float)num, y, Hurt.Source.undefined, 0, 0f, critical: false, 1000, 0));
				num += 14;
			}
			fire.Add(effects.GetFire(x + (float)num, y, Hurt.Source.undefined, 0, 0f, critical: false, 1000, 2));
			isOn = true;
		}
	}

	private void EndFire()
	{
		if (!isOn)
		{
			return;
		}
		for (int i = 0; i < length + 2; i++)
		{
			fire[i].Kill();
		}
		fire.Clear();
		isOn = false;
	}

	public override void ActivateObject()
	{
		StartFire();
	}

	public override void InactivateObject()
	{
		EndFire();
	}

	public override void Kill()
	{
		EndFire();
		keepInactive = false;
		keepActive = false;
		isOK = false;
		effects = null;
	}
}
