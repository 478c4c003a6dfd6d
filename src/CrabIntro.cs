/*
 * Drives a wooden crate that rattles with a wood-bend loop until the player nears, then cracks
 * open. After an emoticon and a comment sound, it waits 80 frames and plays a one-shot break
 * animation. If the player is high up (locY at most 80) while it waits, the crate vanishes
 * instead. status picks the handler, time counts frames per status, and crate.time is a separate
 * counter for the animations.
 */
using System;
using UnityEngine;

public class CrabIntro : Hurtable
{
	//Properties
	private string status = "waitPlayer";
	private int time = 0;
	private Player player;
	private SpriteObject crate;
	private Sprite[] frames;
	private AudioSource loop;
	private Emoticon emoticon1;

	//INIT
	public CrabIntro(Main inMain)
	{
		SetGeneralVars(inMain, 6247, 165);

		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_4-1", 0, 0, 0, 0, "", false);

		snd.AddLevelClip("WoodCrack", "Audio/Effects/Environment/WoodCrack");
		snd.AddLevelClip("WoodBend", "Audio/Effects/Environment/WoodBend");
		snd.AddLevelClip("CrabComment1", "Audio/Effects/Parts/NumberOnes/CrabComment1");

		crate = new SpriteObject(main, "crabintro", null, (int)x, (int)y, null, "Enemies1", 1000, 1f, 1f, false);
		if (os.useTint)
		{
			os.SetTint(crate.renderer, os.GetTint(x, y));
			gfx.SetNormalTintColor(crate.renderer);
		}

		emoticon1 = new Emoticon(main, null, 2);

		SetTrigger(6060, 448);
	}

	//MAIN METHODS
	public override void  ActivateObject()
	{
		crate.SetActive(true);
		if (status == "waitPlayer")
		{
			SetCanBeHurt(true);
			StartLoop();
		}
	}

	public override void  InactivateObject()
	{
		crate.SetActive(false);
		if (canBeHurt)
		{
			SetCanBeHurt(false);
		}
		StopLoop();
	}

	private void StartLoop()
	{
		if (loop != null)
		{
			return;
		}
		loop = snd.StartEnemyLoop("WoodBend");
	}

	private void StopLoop()
	{
		if (loop)
		{
			snd.ReturnEnemyLoop(loop, true);
			loop = null;
		}
	}

	//MISC
	public override void Kill()
	{
		StopLoop();
		frames = null;

		if (crate != null)
		{
			crate.Kill();
			crate = null;
		}
		if (emoticon1 != null)
		{
			emoticon1.Kill();
			emoticon1 = null;
		}
	}

	//FRAME EVENT
	public override void  DoFrameEvent()
	{
		// time is incremented before dispatch, so after a reset to 0 the next handler sees 1.
		time++;
		if (status == "waitPlayer")
		{
			DoWaitPlayer();
		}
		else if (status == "waitRelease")
		{
			DoWaitRelease();
		}
		else if (status == "run")
		{
			DoRun();
		}
	}

	private void DoWaitPlayer()
	{
		player = os.GetClosestPlayer(x, y, true);
		// A player at locY 80 or less ends the scene for good: the sprite clears and the loop
		// stops.
		if (player.locY <= 80)
		{
			status = "done";
			crate.SetSprite(null);
			StopLoop();
			return;
		}
		else //wait
		{
			AnimCrate();
		}
		// Triggers when the player is past x 6120 (6060+60) and below y 340.
		if (player.locX > 6060+60 && player.locY < 340)
		{
			emoticon1.Start("!", 6247+12, 147+15, 90);
			snd.PlayLevelGameSound("CrabComment1", 0.4f);
			status = "waitRelease";
			time = 0;
		}
	}

	private void DoWaitRelease()
	{
		AnimCrate();
		// Fires 80 frames after the trigger.
		if (time >= 80)
		{
			StopLoop();
			status = "run";
			time = 0;
			// Resets the animation counter so DoRun begins at case 1.
			crate.time = 0;
			snd.PlayLevelGameSound("WoodCrack", 0.2f);
		}
	}

	private void DoRun()
	{
		crate.time++;
		// Break frames 72 to 78 play over 46 ticks, with bounty hurt at ticks 10 and 46. Past 46
		// no case matches, so frame 78 stays.
		switch (crate.time)
		{
			case 1:
				Anim(72);
				break;
			case 10:
				Anim(73);
				os.SetBountyHurt("crabcrate", 0.5f);
				break;
			case 18:
				Anim(74);
				break;
			case 26:
				Anim(75);
				break;
			case 32:
				Anim(76);
				break;
			case 40:
				Anim(77);
				break;
			case 46:
				Anim(78);
				os.SetBountyHurt("crabcrate", 0.3f);
				break;
		}
	}

	private void AnimCrate()
	{
		crate.time++;
		// Frames 70, 71, 72, 71 repeat. The reset at 69 makes the next tick 1, giving a 69-frame
		// cycle.
		switch (crate.time)
		{
			case 1:
				Anim(70);
				break;
			case 30:
				Anim(71);
				break;
			case 40:
				Anim(72);
				break;
			case 60:
				Anim(71);
				break;
			case 69:
				crate.time = 0;
				break;
		}
		if (loop != null)
		{
			float dis = x - os.GetPlayerCenterX();
			loop.volume = os.LimitVal(1.0f - dis/500, 0.0f, 1.0f);
			loop.panStereo = os.LimitVal(dis/250, -0.5f, 0.5f);
		}
	}

	private void Anim(int f)
	{
		crate.SetSprite(frames[f]);
	}
}
