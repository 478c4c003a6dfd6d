/*
 * Plays a one-off reaction when a dog beside an enemy first moves: a "!" emoticon above the enemy
 * and a dog sound panned right. The first frame looks up both objects at fixed points. If both are
 * found it records the dog's x and waits; otherwise it goes idle.
 */
using System;
using UnityEngine;

public class DogIntro1_3 : GeneralObject
{
	public DogIntro1_3(Main inMain)
	{
		this.SetGeneralVars(inMain, 700, 624);
		this.snd.AddLevelClip("HoodlumDogs", "Audio/Effects/Environment/HoodlumDogs");
		this.status = "find";
		this.keepActive = true;
	}

	public override void DoFrameEvent()
	{
		if (this.status == "wait")
		{
			// Any change from the recorded x triggers the reaction.
			if (Mathf.Abs(this.dog.x - this.dogX) > 0f)
			{
				this.emoticon.Start("!", this.enemy.x, this.enemy.y - 40f, 50, null);
				this.audioSource = this.snd.GetEnemyAudioSource();
				this.audioSource.clip = this.snd.levelClips["HoodlumDogs"];
				this.audioSource.panStereo = 0.5f;
				this.audioSource.Play();
				this.status = "run";
				this.time = 0;
			}
		}
		else if (this.status == "run")
		{
			this.time++;
			if (this.enemy.health > 0)
			{
				// The emoticon follows the enemy while it lives and is stopped once its health
				// reaches 0.
				this.emoticon.SetPos(this.enemy.x, this.enemy.y - 40f);
			}
			else
			{
				this.emoticon.Stop();
			}
			// After 50 frames the audio source is returned and the object stops being kept active.
			if (this.time >= 50)
			{
				if (this.audioSource != null)
				{
					this.snd.ReturnEnemyLoop(this.audioSource, true);
					this.audioSource = null;
				}
				this.status = "idle";
				this.keepActive = false;
			}
		}
		else if (this.status == "find")
		{
			this.enemy = this.os.GetObjectAtPos(814f, 560f, true);
			this.dog = this.os.GetObjectAtPos(763f, 560f, true);
			if (this.enemy != null && this.dog != null)
			{
				this.dogX = this.dog.x;
				this.emoticon = new Emoticon(this.main, this.os.hud.GetPortrait(52), 2);
				this.status = "wait";
				return;
			}
			// If either object is missing, the reaction is skipped for good.
			this.status = "idle";
			this.keepActive = false;
		}
	}

	public override void Kill()
	{
		this.enemy = null;
		this.dog = null;
		// Returns the audio source if Kill comes before the 50-frame run ends.
		if (this.audioSource != null)
		{
			this.snd.ReturnEnemyLoop(this.audioSource, true);
			this.audioSource = null;
		}
	}

	private string status;

	private int time;

	private GeneralObject enemy;

	private GeneralObject dog;

	private Emoticon emoticon;

	private float dogX;

	private AudioSource audioSource;
}
