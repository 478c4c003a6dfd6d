/*
 * Runs a scripted car-lift scene with a mechanic ("guy") under a raised car. While idle the guy
 * animates and a mechanic sound loop follows the player's distance. A shot drops the car: the guy
 * becomes a gored or dying enemy, the car bounces, and a crate is released. If the player instead
 * gets past x 2100 unshot, the guy turns into a running enemy. DoFrameEvent dispatches on the
 * status string each frame, then advances a separate dialog state machine; StopDialog is called on
 * both exits from idle.
 */
using System;
using UnityEngine;

public class CarCrush : Hurtable
{
	//Properties
	private string status = "idle";
	/// <summary>
	/// Per-status frame counter, reset to 0 on entering fall, boing and start.
	/// </summary>
	private int time = 0;
	private Easing carEase;

	private Sprite[] frames;
	private SpriteObject pillar;
	private SpriteObject car;
	private SpriteObject wheels;
	private SpriteObject guy;
	private SpriteObject panel;

	/// <summary>
	/// Tracks whether this object is still registered as hurtable, so StopBeHurt and
	/// InactivateObject unregister it only once.
	/// </summary>
	private bool beHurt = false;
	private AudioSource loop;

	private Boing boing;
	private Enemy enemy;
	private CarCrate carCrate;

	private GeneralObject enemy2;
	/// <summary>
	/// Runs beside status: "wait", "dialog", "run", "done". StopDialog jumps straight to "run" from
	/// any of these.
	/// </summary>
	private string dialogStatus = "wait";
	private int dialogTime;
	private AudioSource dialogAudio;
	private bool dialog;
	private Emoticon emoticon1;
	private Emoticon emoticon2;

	//INIT
	public CarCrush(Main inMain)
	{
		SetGeneralVars(inMain, 2180, 219);

		isHostile = true;
		SetHitSize(0, 0, 0, 0, false);
		SetBulletHitSize(0, 64, 0, 100, null, 0, false);

		snd.AddLevelClip("HeatseekerMechanic", "Audio/Effects/Environment/HeatseekerMechanic");
		snd.AddLevelClip("HeatseekerWilhelm", "Audio/Effects/Environment/HeatseekerWilhelm");

		string path = "Audio/Voices/Carshop/";
		for (int i=1; i<=3; i++)
		{
			snd.AddLevelClip("CarshopHeatseeker"+i, path+"CarshopHeatseeker"+i);
		}
		for (int i=1; i<=2; i++)
		{
			snd.AddLevelClip("CarshopMechanic"+i, path+"CarshopMechanic"+i);
		}

		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_3-1", 0, 0, 0, 0, "", false);

		panel = new SpriteObject(main, "panel", null, 2176, 274, null, "Level", 100, 1f, 1f, false);
		pillar = new SpriteObject(main, "pillar", frames[25], 2176, 304, null, "Enemies2", -90, 1f, 1f, false);
		car = new SpriteObject(main, "car", frames[41], 2169, 240, null, "Level", 99, 1f, 1f, false);
		wheels = new SpriteObject(main, "wheels", frames[42], 2171, 251, null, "Level", 98, 1f, 1f, false);
		guy = new SpriteObject(main, "guy", frames[43], 2198, 304, null, "Level", 97, 1f, 1f, false);

		carEase = new Easing(0.0f);
		
		boing = new Boing(0.04f, 0.94f);
		boing.Start(300);

		// Built off-screen at x -1000; StartEnemy later moves it onto the guy sprite.
		enemy = new EnemyRun(main, -1000, 0, 3, 3, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, false, 0, false);
		// Stays idle until DoBoing sets it to "run" and activates it.
		carCrate = new CarCrate(main, 2221, 304, 16, 0, 0, "wait");

		emoticon1 = new Emoticon(main, os.hud.GetPortrait(49), 2);
		emoticon2 = new Emoticon(main, os.hud.GetPortrait(50), 2);
	}

	//MAIN METHODS
	public override void  ActivateObject()
	{
		SetActive(true);
		if (status == "idle")
		{
			SetCanBeHurt(true);
			beHurt = true;

			StartLoop();

			enemy2 = os.GetObjectAtPos(2280, 304, true);
			// The dialog is only ticked once the object has been activated while idle.
			dialog = true;
		}
	}

	public override void  InactivateObject()
	{
		SetActive(false);
		if (beHurt)
		{
			SetCanBeHurt(false);
			beHurt = false;
		}
		StopLoop();
	}

	private void SetActive(bool inVal)
	{
		panel.SetActive(inVal);
		pillar.SetActive(inVal);
		car.SetActive(inVal);
		wheels.SetActive(inVal);
		guy.SetActive(inVal);
	}

	protected override void DoHurtShot(int[] inHurtArray)
	{
		// Only the first qualifying shot counts; once status leaves idle, further hits are
		// ignored.
		if (status != "idle")
		{
			return;
		}
		if ((int)killSource >= 3)
		{
			return;
		}
		snd.PlayGameSound("Metal1", x - os.GetPlayerCenterX());
		os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
		panel.SetSprite(frames[49]);
		os.flyingObjects.PlayEffectFromAnim(10001, 2178, 280, true, true);

		status = "fall";
		time = 0;
		// Eases from the car's current y toward 277 (274+3); DoFall only starts applying it after
		// frame 10.
		carEase.Start(car.y, 274+3, 25, false, true, false);
		
		// Both exits from idle call StopDialog and StopBeHurt, which cut the dialog over to its
		// closing line and make the object unshootable.
		StopDialog();
		StopBeHurt();
		snd.PlayLevelGameSound("HeatseekerWilhelm", x - os.GetPlayerCenterX());
	}

	//FRAME EVENT
	public override void  DoFrameEvent()
	{
		if (status == "idle")
		{
			DoIdle();
		}
		else if  (status == "fall")
		{
			DoFall();
		}
		else if  (status == "boing")
		{
			DoBoing();
		}
		else if  (status == "start")
		{
			DoStart();
		}
		else if  (status == "sparkle")
		{
			DoSparkle();
		}


		// Dialog runs after the status handler, whatever the status.
		if (dialog)
		{
			DoDialog();
		}
	}

	private void DoIdle()
	{
		time++;
		// Example: time 30 gives 30 % 40 / 10 = 3, so frame 44. The cycle 43, 44, 45, 44 repeats
		// every 40 frames.
		if (time % 10 == 0)
		{
			switch (time % 40 / 10)
			{
				case 0:
					guy.SetSprite(frames[43]);
					break;
				case 1:
					guy.SetSprite(frames[44]);
					break;
				case 2:
					guy.SetSprite(frames[45]);
					break;
				case 3:
					guy.SetSprite(frames[44]);
					break;
			}
		}
		if (loop != null)
		{
			float dis = x - os.GetPlayerCenterX();
			// dis is positive when the object is right of the player. dis 250 gives volume 0.5,
			// dis 500 or more is silent, and dis 0 or less is full. Pan is dis/250 clamped: dis
			// 100 gives 0.4.
			loop.volume = os.LimitVal(1.0f - dis/500, 0.0f, 1.0f);
			loop.panStereo = os.LimitVal(dis/250, -0.5f, 0.5f);
		}

		// Reached only if CheckShot reports false. The guy then escapes as a running enemy instead
		// of being crushed.
		if (!CheckShot() && os.GetClosestPlayer(x, y, true).locX > 2100)
		{
			status = "start";
			time = 0;
			StopBeHurt();
			StopDialog();
		}
	}

	private void StopBeHurt()
	{
		if (beHurt)
		{
			os.RemoveCanBeHurt(this);
			beHurt = false;
			isHostile = false;
			StopLoop();
		}
	}

	private void DoFall()
	{
		time++;
		if (time > 10)
		{
			car.SetPosY(carEase.FrameEvent());
			// Wheels follow 12 below the car but are capped at 283 (274+9), so they stop once the
			// car passes 271.
			wheels.SetPosY(os.LimitVal(car.y + 12, 0, 274+9));
		}
		if (time == 30)
		{
			guy.SetSprite(null);
			// On frame 30 the crushed enemy appears 10 below the guy. If StartEnemyGored returns
			// false, it falls back to dying.
			if (enemy != null)
			{
				StartEnemy(10);
				if (!enemy.StartEnemyGored(0, 10))
				{
					enemy.StartEnemyDying(2.0f, -2.0f, "dying", true);
				}
			}
			os.StartGroundBlood(guy.x, 304);
		}
		if (time == 35)
		{
			os.AddLandEffect2(2177, 304, -1, true, true);
			os.AddLandEffect2(2246, 304, 1, true, true);
			status = "boing";
			time = 0;
		}
	}

	private void StartEnemy(int inAddY=0)
	{
		enemy.x = guy.x;
		enemy.y = guy.y + inAddY;
		os.ActivateObject(enemy);
		enemy.StartEnemy();
		// Kill fields are copied from this object, so the spawned enemy carries the cause of the
		// shot that dropped the car.
		enemy.killSource = killSource;
		enemy.killType = killType;
		enemy.killWeapon = killWeapon;
		enemy.ActivateObject();
	}

	private void DoBoing()
	{
		time++;
		// Bounces for at most 19 frames, or less if boing finishes first. The boing value is
		// divided by 100 into a y offset from 274.
		if (!boing.IsDone() && time < 20)
		{
			car.SetPosY( (274 + (int)(boing.FrameEvent()/100f)) );
			return;
		}
		car.SetSprite(null);
		wheels.SetSprite(null);
		// Nulling carCrate makes the release happen once, even though status stays "boing" and
		// this runs every frame.
		if (carCrate != null)
		{
			carCrate.status = "run";
			os.ActivateObject(carCrate);
			carCrate.ActivateObject();
			carCrate = null;
		}
	}

	private void DoSparkle()
	{
		time++;
		if (time % 120 == (120/4))
		{
			os.flyingObjects.PlayEffectFromAnim(10001, 2178, 280, true, true);
		}
	}

	private void DoStart()
	{
		time++;
		// Frames 46, 47 and 48 show at ticks 1, 5 and 9. At tick 13 the enemy spawns at the guy's
		// position with no offset, and "done" matches no DoFrameEvent branch.
		switch (time)
		{
			case 1:
				guy.SetSprite(frames[46]);
				break;
			case 5:
				guy.SetSprite(frames[47]);
				break;
			case 9:
				guy.SetSprite(frames[48]);
				break;
			case 13:
				guy.SetSprite(null);
				StartEnemy();
				status = "done";
				break;
		}
	}

	private void StartLoop()
	{
		// Prevents a reactivation from starting a second loop.
		if (loop != null)
		{
			return;
		}
		loop = snd.StartEnemyLoop("HeatseekerMechanic");
	}

	private void StopLoop()
	{
		// Uses UnityEngine.Object's bool conversion, which is false for null or destroyed sources.
		if (loop)
		{
			snd.ReturnEnemyLoop(loop, true);
			loop = null;
		}
	}

	private void DoDialog()
	{
		if (dialogStatus == "wait")
		{
			// The dialog starts once the closest player passes x 1950 (2280-330).
			if (os.GetClosestPlayer(2280, 304, true).locX > 2280-330)
			{
				dialogStatus = "dialog";
				dialogTime = 0;
				dialogAudio = snd.GetEnemyAudioSource();
			}
		}
		else if (dialogStatus == "dialog")
		{
			dialogTime++;
			if (dialogAudio != null)
			{
				dialogAudio.panStereo = 2280-130 - os.GetPlayerCenterX();
			}
			// Lines play at ticks 1, 90, 240 and 410, each with an emoticon over its speaker.
			if (dialogTime == 1)
			{
				PlayDialog("CarshopHeatseeker1");
				emoticon1.Start("!", 2280, 264, 60);
			}
			else if (dialogTime == 90)
			{
				PlayDialog("CarshopMechanic1");
				emoticon2.Start("!", 2280-87, 304-43, 120);
			}
			else if (dialogTime == 90+150)
			{
				PlayDialog("CarshopHeatseeker2");
				emoticon1.Start("!", 2280, 264, 140);
			}
			else if (dialogTime == 320+90)
			{
				PlayDialog("CarshopMechanic2");
				emoticon2.Start("!", 2280-87, 304-43, 90);
			}
		}
		else if (dialogStatus == "run")
		{
			dialogTime++;
			// The emoticon drifts left half a pixel per frame, reaching x 2250 at tick 60, when
			// the dialog ends.
			emoticon1.SetPos(2280-1 * (int)(dialogTime/2f), 264);
			if (dialogTime >= 60)
			{
				dialogStatus = "done";
				dialog = false;
				if (dialogAudio != null)
				{
					snd.ReturnEnemyLoop(dialogAudio, true);
					dialogAudio = null;
				}
			}
		}
	}

	private void PlayDialog(string inName)
	{
		// Does nothing without an audio source, e.g. when StopDialog fires before the player
		// reached dialog range.
		if (dialogAudio == null)
		{
			return;
		}
		if (dialogAudio.isPlaying)
		{
			dialogAudio.Stop();
		}
		dialogAudio.clip = snd.levelClips[inName];
		dialogAudio.panStereo = 2280-130 - os.GetPlayerCenterX();
		dialogAudio.Play();
	}

	private void StopDialog()
	{
		if (dialogAudio != null)
		{
			if (dialogAudio.isPlaying)
			{
				dialogAudio.Stop();
			}
		}
		emoticon2.Stop();
		emoticon1.Start("!", 2280, 264, 40);
		PlayDialog("CarshopHeatseeker3");
		dialogStatus = "run";
		dialogTime = 0;
	}

	//MISC
	public override void Kill()
	{
		frames = null;
		if (beHurt)
		{
			StopBeHurt();
		}
		StopLoop();
		if (pillar != null)
		{
			pillar.Kill();
			pillar = null;
		}
		if (panel != null)
		{
			panel.Kill();
			panel = null;
		}
		if (car != null)
		{
			car.Kill();
			car = null;
		}
		if (wheels != null)
		{
			wheels.Kill();
			wheels = null;
		}
		if (guy != null)
		{
			guy.Kill();
			guy = null;
		}
		carEase = null;
		// The crate is only killed here if DoBoing has not already handed it off.
		if (carCrate != null)
		{
			carCrate.Kill();
			carCrate = null;
		}
		if (dialogAudio != null)
		{
			snd.ReturnEnemyLoop(dialogAudio, true);
			dialogAudio = null;
		}
	}
}
