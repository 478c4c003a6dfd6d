/*
 * Drives the approach to the Hoodlum boss fight. A trigger spawns a fixed enemy wave. Each frame,
 * the riot loop fades in against the music as the player nears the end, and then a screen fade
 * leads into GoToBoss. ActivateObject must run before FrameEvent, which uses the audio source it
 * creates.
 */
using UnityEngine;

public class TroyToRiot : GeneralObject
{
	private Player player;
	private AudioSource audioSource;
	private string status;
	private int time;

	public TroyToRiot(Main inMain)
	{
		SetGeneralVars(inMain, 7360, 208);
		snd.AddLevelClip("Riot", "Audio/Effects/Environment/Riot");

		os.AddLevelObject(new Trigger(main,
			Trigger.EnemiesDead(4932, 128, 498, 300),
			Trigger.PlayerEnter(5430, 128, 32, 96),
			Trigger.PlayerEnter(4580, 128, 32, 300),
			Trigger.EnemiesDead(4300, 128, 600, 300),
			Trigger.ExecuteCode((trigger) => {
				// Spawns only when the whole view lies between 4382 and 4902. For example, with
				// camWidth 400 the left edge must be at least 4382 and below 4502; otherwise false
				// is returned.
				if (main.game.camX / myRes >= 4382 && main.game.camX / myRes + os.camWidth < 4902)
				{
					os.AddLevelObject(new EnemyHammer(main, 4360, 304, 0, -1, false, 0, 0, 0, 0, 0, 0, 0));
					os.AddLevelObject(new EnemyTaxi(main, 4938, 304, 27, 0, 4600));
					os.AddLevelObject(new EnemyHammer(main, 4964, 304, 0, 1, false, 0, 0, 0, 0, 0, 0, 0));
					return true;
				}
				return false;
			})
		));


	}

	public override void Kill()
	{
		if (audioSource != null) {
			snd.ReturnEnemyLoop(audioSource);
			audioSource = null;
		}
	}

	public override void ActivateObject()
	{
		audioSource = snd.GetEnemyAudioSource();
		audioSource.clip = snd.levelClips["Riot"];
		audioSource.loop = true;
		audioSource.volume = 0;
		audioSource.Play();

		keepActive = true;
		status = "run";
	}

	public override bool FrameEvent()
	{
		// Volume and the exit test follow the player closest to 8200, while the camera limit
		// follows the players' centre.
		player = os.GetClosestPlayer(8200, 208, true);
		float x = player.locX;
		float playerX = os.GetPlayerCenterX();

		if (playerX > 7200) {
			os.camTopLimit = (int)os.EaseInOut(playerX - 7180, 0, -200, 1000);
		}
		else {
			os.camTopLimit = 0;
		}

		if (status == "run") 
		{
			if (x > 7360 && x <= 8000)
			{
				// The crossfade spans 500 units: x 7610 gives riot 0.5 and music 0.5, and from
				// 7860 up the riot plays at full volume.
				float vol = os.LimitVal((x - 7360) / 500f, 0f, 1f);
				audioSource.volume = vol;
				snd.SetMusicVolume(1f - vol);
			}

			if (x > 8100)
			{
				status = "fadeout";
				time = 0;
				main.GetFade().FadeIn(null, 40);
			}
		}
		else if (status == "fadeout")
		{
			time++;
			audioSource.volume = 1f - (time / 50f);

			// Fires once, at frame 50, when the loop has faded to zero.
			if (time == 50)
			{
				os.gameValues.SetBossVersion("Hoodlum");
				os.gameValues.playBossIntro = true;
				os.GoToBoss();
				snd.StopMusic();
				snd.SetMusicVolume(1);
			}
		}
		
		return isOK;
	}
}
