/*
 * Plays the level's opening police arrival once the players' projected position passes a trigger.
 * Two police cars drive in, brake, open doors and release three police NPCs, with animated sirens
 * and lights and car sounds that follow the players' position. After the lieutenant goes idle, a
 * timed chain of lieutenant lines runs, with crowd laughs and occasional player replies, until any
 * active player does a slow kick. The constructor also registers a checkpoint and reorders shared
 * voice clip order tables once per level-persistent flag. StartFromCheckpoint prepares the area
 * when play resumes here.
 */
using UnityEngine;

public class TutorialIntro : GeneralObject
{
	private SpriteObject[] cars;

	private SpriteObject[] sirens;

	private SpriteObject[] lights;

	private Easing[] carEase;

	private PoliceNpc[] police;

	private Sprite[] frames;

	private UnityEngine.AudioSource[] carSource = new AudioSource[2];

	private AudioSource crowdSource;

	private Emoticon emoticon;

	private string status;

	private int time;

	private int laughTime = -1;

	private int responseTime = -1;

	private Rect hiddenRect = Rect.zero;

	private bool tutorialComplete;

	private int tutorialState;

	private float tutorialTime;

	private int laughIndex;

	private int checkpointId;

	public const int lockWallX = 1792;

	public TutorialIntro(Main inMain)
	{
		SetGeneralVars(inMain, 1880, 432);
		keepActive = true;
		// In the order listed, frames 0 to 9 are car poses, 10 to 13 light flashes and 14 to 19
		// the six siren frames.
		frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level1-1police", 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 12, 13, 14, 15, 16, 17);
		snd.AddLevelClip("CopBraking1", "Audio/Effects/Environment/CopBraking1");
		snd.AddLevelClip("CopBraking2", "Audio/Effects/Environment/CopBraking2");
		snd.AddLevelClip("CopDoor1", "Audio/Effects/Environment/CopDoor1");
		snd.AddLevelClip("CopDoor2", "Audio/Effects/Environment/CopDoor2");
		snd.AddLevelClip("CopSiren", "Audio/Effects/Environment/CopSiren");
		emoticon = new Emoticon(main, null, 2);
		for (int i = 1; i <= 3; i++)
		{
			snd.AddLevelClip("CopLaughing" + i, "Audio/Voices/PoliceOfficers/Laughing" + i);
		}
		for (int j = 1; j <= 9; j++)
		{
			snd.AddLevelClip("CopLieutenant" + j, "Audio/Voices/PoliceOfficers/Lieutenant" + j);
		}
		cars = new SpriteObject[2];
		cars[0] = new SpriteObject(main, "policecar1", frames[0], 0, (int)y, null, "Level", 0, 1f, 1f, false);
		cars[1] = new SpriteObject(main, "policecar2", frames[0], 0, (int)y, null, "Walls", -50, 1f, 1f, false);
		sirens = new SpriteObject[2];
		sirens[0] = new SpriteObject(main, "alarm1", frames[12], 0, 0, cars[0].GetTransform(), "Level", 1, 1f, 1f, true);
		sirens[1] = new SpriteObject(main, "alarm2", frames[12], 0, 0, cars[1].GetTransform(), "Walls", -49, 1f, 1f, true);
		lights = new SpriteObject[2];
		lights[0] = new SpriteObject(main, "light1", null, -5, -29, cars[0].GetTransform(), "Level", 1, 1f, 1f, true);
		lights[1] = new SpriteObject(main, "light2", null, -5, -29, cars[1].GetTransform(), "Walls", -49, 1f, 1f, true);
		police = new PoliceNpc[3];
		police[0] = new PoliceNpc(main, "29_B", 1924, 432, 1, "none", "exitCar0", 42);
		police[1] = new PoliceNpc(main, "29_B", 2031, 432, 1, "none", "exitCar1", 40);
		police[2] = new PoliceNpc(main, "1_3", 2014, 432, 1, "none", "exitCar2", 40);
		police[0].SetRunVersion(enable: true, 1.1f);
		police[1].SetRunVersion(enable: true, 1.1f);
		police[2].SetRunVersion(enable: true, 1.1f);
		police[0].voice.SetPortrait(null);
		police[1].voice.SetPortrait(null);
		carEase = new Easing[2];
		carEase[0] = new Easing(0f);
		carEase[1] = new Easing(0f);
		SetCarSprite(0, 0);
		SetCarSprite(1, 0);
		status = "waitPlayer";
		time = 0;
		checkpointId = os.AddCheckpoint(this);
		// For indexes 0 to 2 of six voice categories, swaps values 1 to 5 into the first five
		// slots in order; e.g. {3,1,2,5,4} becomes {1,3,2,5,4}, then {1,2,3,5,4}, then
		// {1,2,3,4,5}. A missing value leaves its slot unchanged, and the flag stops a second
		// pass.
		if (!os.levelPersistentFlags.Contains("SortedVoicelines"))
		{
			os.levelPersistentFlags.Add("SortedVoicelines");
			string[] array = new string[6] { "BreachingDoor", "FindingBigGuns", "SuccessfulKill", "DamageEnemy", "ThrowingSpecial", "KillStreak" };
			for (int k = 0; k < 3; k++)
			{
				for (int l = 0; l < array.Length; l++)
				{
					int[] array2 = snd.voiceClipOrder[array[l]][k];
					for (int m = 0; m < 5; m++)
					{
						for (int n = m; n < array2.Length; n++)
						{
							if (array2[n] == m + 1)
							{
								array2[n] = array2[m];
								array2[m] = m + 1;
								break;
							}
						}
					}
				}
			}
		}
	}

	public override void Kill()
	{
		frames = null;
		// Everything built together in the constructor is released together; audio sources are
		// handed back with ReturnEnemyLoop.
		if (cars != null)
		{
			for (int i = 0; i < cars.Length; i++)
			{
				cars[i].Kill();
			}
			cars = null;
			for (int j = 0; j < sirens.Length; j++)
			{
				sirens[j].Kill();
			}
			sirens = null;
			for (int k = 0; k < lights.Length; k++)
			{
				lights[k].Kill();
			}
			lights = null;
			for (int l = 0; l < police.Length; l++)
			{
				police[l].Kill();
			}
			police = null;
		}
		if (emoticon != null)
		{
			emoticon.Kill();
			emoticon = null;
		}
		if (crowdSource != null)
		{
			snd.ReturnEnemyLoop(crowdSource);
			crowdSource = null;
		}
		for (int m = 0; m < 2; m++)
		{
			if ((bool)carSource[m])
			{
				snd.ReturnEnemyLoop(carSource[m]);
				carSource[m] = null;
			}
		}
	}

	public override bool FrameEvent()
	{
		time++;
		// In the "skipped" status neither branch runs, so the scene stays idle.
		if (status == "waitPlayer")
		{
			DoWaitPlayer();
		}
		else if (status == "run")
		{
			DoRun();
		}
		return isOK;
	}

	private void DoRun()
	{
		// Car 0 timeline, counted from time 89: easing toward 1924 starts at time 90, brake and
		// door poses follow, police[0] is released at time 252, and the sound source is handed
		// back at time 689.
		switch (time - 89)
		{
		case 1:
			carEase[0].Start(cars[0].x, 1924f, 150, inEaseOut: true);
			if (carSource[0] != null)
			{
				carSource[0].PlayOneShot(snd.levelClips["CopBraking1"]);
			}
			break;
		case 75:
			SetCarSprite(0, 1);
			break;
		case 135:
			SetCarSprite(0, 0);
			break;
		case 163:
			SetCarSprite(0, 2);
			os.ActivateObject(police[0]);
			police[0].ActivateObject();
			if (carSource[0] != null)
			{
				carSource[0].PlayOneShot(snd.levelClips["CopDoor2"]);
			}
			break;
		case 170:
			SetCarSprite(0, 3);
			break;
		case 600:
			if ((bool)carSource[0])
			{
				snd.ReturnEnemyLoop(carSource[0]);
				carSource[0] = null;
			}
			break;
		}
		if (time % 4 == 0)
		{
			if (time <= 80)
			{
				os.effects.AddEffect("smoke2", 4, cars[0].x - 48f, y - 16f, -0.5f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
			}
			else if (time <= 100)
			{
				os.effects.AddEffect("smoke2", 4, cars[0].x + 10f, y - 16f, -0.5f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
			}
		}
		if (time > 89)
		{
			cars[0].SetPosX(carEase[0].FrameEvent());
		}
		else
		{
			// Before the ease starts, car 0 slides 7 pixels a frame, from 920 at time 0 to 1543 at
			// time 89, where the ease picks it up.
			cars[0].SetPosX(1543f + (float)(time - 89) * 7f);
		}
		// Car 1 timeline, counted from time 80: it eases to 2028 over 90 frames, runs brake and
		// door poses with smoke, and releases police[1] and police[2] at times 225 and 234.
		switch (time - 80)
		{
		case 1:
			carEase[1].Start(cars[1].x, 2028f, 90, inEaseOut: true);
			break;
		case 30:
			SetCarSprite(1, 1);
			if (carSource[1] != null)
			{
				carSource[1].PlayOneShot(snd.levelClips["CopBraking2"]);
			}
			break;
		case 45:
			SetCarSprite(1, 0);
			break;
		case 55:
			SetCarSprite(1, 4);
			os.effects.AddEffect("smoke2", 4, cars[1].x, y - 8f, -0.5f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
			break;
		case 61:
			os.effects.AddEffect("smoke2", 4, cars[1].x, y - 8f, -0.5f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
			break;
		case 65:
			// The light moves with the door-open pose, and from time 65 car 1 flashes frames 10
			// and 11 instead of 12 and 13.
			lights[1].SetPos(1f, -31f);
			SetCarSprite(1, 5);
			os.effects.AddEffect("smoke2", 4, cars[1].x + 40f, y - 16f, 1f, -1f, 1, null, "Enemies1", -1, 0, null, 0, 1f, 1f);
			os.effects.AddEffect("smoke2", 4, cars[1].x + 40f, y - 16f, 2f, 0f, 1, null, "Enemies1", -1, 0, null, 0, 1f, 1f);
			break;
		case 120:
			SetCarSprite(1, 6);
			if (carSource[1] != null)
			{
				carSource[1].PlayOneShot(snd.levelClips["CopDoor2"]);
			}
			break;
		case 127:
			SetCarSprite(1, 7);
			break;
		case 145:
			os.ActivateObject(police[1]);
			police[1].ActivateObject();
			break;
		case 154:
			SetCarSprite(1, 8);
			os.ActivateObject(police[2]);
			police[2].ActivateObject();
			break;
		case 161:
			SetCarSprite(1, 9);
			break;
		case 600:
			if ((bool)carSource[1])
			{
				snd.ReturnEnemyLoop(carSource[1]);
				carSource[1] = null;
			}
			break;
		}
		if (time <= 65 && time % 4 == 0)
		{
			os.effects.AddEffect("smoke2", 4, cars[1].x - 48f, y - 16f, -0.5f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
		}
		if (time > 80)
		{
			cars[1].SetPosX(carEase[1].FrameEvent());
		}
		else
		{
			// Car 1 slides 8.5 pixels a frame, from 912 at time 0 to 1592 at time 80.
			cars[1].SetPosX(1592f + (float)(time - 80) * 8.5f);
		}
		// Sirens step through six frames every 7 ticks; car 1 runs 27 ticks ahead, so the two cars
		// flash out of step.
		sirens[0].SetSprite(frames[14 + time / 7 % 6]);
		sirens[1].SetSprite(frames[14 + (time + 27) / 7 % 6]);
		// Each light is on twice in a 42-tick cycle, for ticks 8 to 14 and 29 to 35.
		switch (time % 42)
		{
		case 8:
			lights[0].SetSprite(frames[12]);
			break;
		case 15:
			lights[0].SetSprite(null);
			break;
		case 29:
			lights[0].SetSprite(frames[13]);
			break;
		case 36:
			lights[0].SetSprite(null);
			break;
		}
		switch ((time + 27) % 42)
		{
		case 8:
			lights[1].SetSprite((time >= 65) ? frames[10] : frames[12]);
			break;
		case 15:
			lights[1].SetSprite(null);
			break;
		case 29:
			lights[1].SetSprite((time >= 65) ? frames[11] : frames[13]);
			break;
		case 36:
			lights[1].SetSprite(null);
			break;
		}
		if (carSource[0] != null)
		{
			// Pan is the car's horizontal offset from the players' centre divided by 250 pixels.
			carSource[0].panStereo = (cars[0].x - os.GetPlayerCenterX()) / 250f;
			carSource[0].volume = snd.GetDistanceVolume(cars[0].x - os.GetPlayerCenterX(), 500f, 1.3f);
		}
		if (carSource[1] != null)
		{
			carSource[1].panStereo = (cars[1].x - os.GetPlayerCenterX()) / 250f;
			carSource[1].volume = snd.GetDistanceVolume(cars[1].x - os.GetPlayerCenterX(), 500f, 1.3f);
		}
		if (tutorialComplete)
		{
			return;
		}
		// The first slow kick ends the tutorial, and from then on the rest of this method is
		// skipped.
		if (CheckEndTutorial())
		{
			tutorialComplete = true;
			return;
		}
		// Idle counters are reset every frame until the tutorial ends.
		if (os.playerOnA)
		{
			os.player.idleTime = 0;
		}
		if (os.playerOnB)
		{
			os.playerB.idleTime = 0;
		}
		// State 0 waits for the lieutenant, police[2], to go idle, then allows 10 seconds before
		// the first line.
		if (tutorialState == 0)
		{
			if (police[2].aiStatus == "idle")
			{
				tutorialTime = Time.time + 10f;
				tutorialState = 1;
			}
		}
		else if (tutorialState == 1)
		{
			Player closestPlayer = os.GetClosestPlayer(0f, y);
			// The first line comes early if the closest player walks left while still left of x
			// 2100.
			if ((Time.time >= tutorialTime || (closestPlayer.speedX < 0f && closestPlayer.locX < 2100f)) && snd.CheckAnyCommentTime(0.25f))
			{
				police[2].PlayVoice("CopLieutenant1", checkTime: true);
				tutorialTime = Time.time + snd.levelClips["CopLieutenant1"].length + 3.75f;
				tutorialState = 2;
			}
		}
		else if (Time.time >= tutorialTime && snd.CheckAnyCommentTime(0.5f) && os.IsObjectInVisibleScreenRange(police[2].x, police[2].y, 20, 40))
		{
			// Later lines need the timer to have run out, a free comment slot and the lieutenant
			// on screen; each then waits for its clip length plus 3.75 seconds.
			police[2].PlayVoice("CopLieutenant" + tutorialState, checkTime: true);
			if (tutorialState >= 5)
			{
				tutorialTime = float.MaxValue;
				laughTime = (int)(snd.levelClips["CopLieutenant" + tutorialState].length * 60f) - 40;
			}
			else
			{
				tutorialTime = Time.time + snd.levelClips["CopLieutenant" + tutorialState].length + 3.75f;
			}
			tutorialState++;
			// The state is capped at 9, so CopLieutenant9 repeats after each laugh.
			if (tutorialState > 9)
			{
				tutorialState = 9;
			}
		}
		if (laughTime > 0)
		{
			laughTime--;
			if (laughTime == 0)
			{
				if (crowdSource == null)
				{
					crowdSource = snd.GetEnemyAudioSource();
				}
				// Laughs cycle 1, 2, 3, 1 and so on.
				laughIndex = laughIndex % 3 + 1;
				crowdSource.clip = snd.levelClips["CopLaughing" + laughIndex];
				crowdSource.Play();
				// A player reply is queued for 50 frames later, always after CopLieutenant7 (the
				// state has already moved to 8) and otherwise one time in four, but only while the
				// players' centre is past x 1860.
				if ((tutorialState == 8 || UnityEngine.Random.value < 0.25f) && os.GetPlayerCenterX() > 1860f)
				{
					responseTime = 50;
				}
				// The next line waits for the laugh plus 0.25 seconds, or 4 seconds once the lines
				// repeat at state 9.
				tutorialTime = Time.time + crowdSource.clip.length + ((tutorialState == 9) ? 4f : 0.25f);
				police[0].voice.Start((int)(crowdSource.clip.length * 60f));
				police[1].voice.Start((int)(crowdSource.clip.length * 60f));
				emoticon.Start("P!", 2100f, 400f, (int)(crowdSource.clip.length * 60f));
			}
		}
		if (responseTime > 0)
		{
			responseTime--;
			if (responseTime == 0)
			{
				snd.PlayPlayerLevelClip(os.GetRandomPlayer(), "special", false, true, true, "PoliceIntro" + UnityEngine.Random.Range(1, 3));
			}
		}
		if (!(crowdSource != null))
		{
			return;
		}
		// The crowd source is handed back when its clip stops; while it plays, its volume and pan
		// follow a fixed point at x 2200.
		if (!crowdSource.isPlaying)
		{
			snd.ReturnEnemyLoop(crowdSource);
			crowdSource = null;
		}
		else
		{
			crowdSource.volume = snd.GetDistanceVolume(2200f - os.GetPlayerCenterX(), 500f, 1.2f);
			crowdSource.panStereo = (2200f - os.GetPlayerCenterX()) / 250f;
		}
	}

	private void SetCarSprite(int inCar, int inSprite)
	{
		// Places the siren for each car pose; poses 5 to 9 sit it two pixels higher.
		switch (inSprite)
		{
		case 0:
			sirens[inCar].SetPos(-13f, -34f);
			break;
		case 1:
			sirens[inCar].SetPos(-11f, -34f);
			break;
		case 2:
			sirens[inCar].SetPos(-13f, -34f);
			break;
		case 3:
			sirens[inCar].SetPos(-13f, -34f);
			break;
		case 4:
			sirens[inCar].SetPos(-12f, -34f);
			break;
		case 5:
			sirens[inCar].SetPos(-11f, -36f);
			break;
		case 6:
			sirens[inCar].SetPos(-11f, -36f);
			break;
		case 7:
			sirens[inCar].SetPos(-11f, -36f);
			break;
		case 8:
			sirens[inCar].SetPos(-11f, -36f);
			break;
		case 9:
			sirens[inCar].SetPos(-11f, -36f);
			break;
		}
		cars[inCar].SetSprite(frames[inSprite]);
	}

	private void DoWaitPlayer()
	{
		// Passing a point 400 pixels beyond the trigger skips the scene; passing the trigger
		// itself starts it, turns on both cars and the siren sound, and sets the checkpoint.
		if (CheckStartAction(x + 400f))
		{
			status = "skipped";
			time = 0;
		}
		else if (CheckStartAction(x))
		{
			status = "run";
			time = 0;
			cars[0].SetActive(true);
			cars[1].SetActive(true);
			carSource[0] = snd.GetEnemyAudioSource();
			carSource[1] = snd.GetEnemyAudioSource();
			carSource[1].PlayOneShot(snd.levelClips["CopSiren"]);
			os.SetCheckpoint(checkpointId, false, false);
		}
	}

	private bool CheckStartAction(float inX)
	{
		// Positions are projected 50 frames ahead from speed; with two players, their average is
		// used.
		if (os.TwoActivePlayers())
		{
			if ((os.player.locX + os.player.speedX * 50f + os.playerB.locX + os.playerB.speedX * 50f) / 2f > inX)
			{
				return true;
			}
		}
		else if (os.GetSingleActivePlayer().locX + os.player.speedX * 50f > inX)
		{
			return true;
		}
		return false;
	}

	private bool CheckEndTutorial()
	{
		if (os.TwoActivePlayers())
		{
			// With two active players either one's slow kick counts; otherwise only the single
			// active player is checked.
			if ((os.player.gameStatus == "kick" && os.player.useSlowkick) || (os.playerB.gameStatus == "kick" && os.playerB.useSlowkick))
			{
				return true;
			}
		}
		else
		{
			Player singleActivePlayer = os.GetSingleActivePlayer();
			return singleActivePlayer.gameStatus == "kick" && singleActivePlayer.useSlowkick;
		}
		return false;
	}

	public override void StartFromCheckpoint()
	{
		// Resuming here in arcade mode costs a continue; the hidden area is added and the tile
		// column at lockWallX is set for ten 16-pixel tiles upward from y.
		if (main.gameData.gameMode == GameMode.Arcade)
		{
			os.RemoveContinue();
		}
		hiddenRect = new Rect(1728f, GetY() - 160f, 64f, 180f);
		os.AddHiddenAreaX(hiddenRect);
		main.mainMenu.canChangePlayers = true;
		os.timerActive = true;
		for (int i = 0; i < 10; i++)
		{
			os.SetTileMaterialFromLoc(lockWallX, (int)GetY() - 16 * i, 3);
			os.SetTileMaterialFromLoc(lockWallX, (int)GetY() - 16 * i, 3);
		}
	}

	public override float GetX()
	{
		return 2295f;
	}

	public override float GetY()
	{
		return 432f;
	}
}
