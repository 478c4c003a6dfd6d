/*
 * Controls the walk into the arena and the elevator ride before the boss. While waiting, it
 * toggles the arena backdrop and, outside arcade, cross-fades a crowd loop against the level music
 * by player position. StartElevator switches to the ride, which outside arcade keeps the speech
 * music synced to a frame clock. A fade-in then hands over to the boss with the intro flag set.
 */
using UnityEngine;

public class UnholyToElevator : GeneralObject {
	
	private string status;
	private int time;
	
	private Player player;
	private AudioSource audioSource;
	private UnholyElevator elevator;
	private SpriteObject arena;
	
	private bool stoppedHunt;
	private bool completed;
	
	private bool arcade;
	
	public UnholyToElevator(Main inMain) {
		SetGeneralVars(inMain, 2450, 900);
		arcade = main.gameData.gameMode == GameMode.Arcade;
		if (!arcade) {
			snd.AddLevelClip("UnholyCrowd", "Audio/Enemies/UnholyGoalie/UnholyCrowd");
		}

		status = "waitElevator";
		time = 0;
		
		elevator = new UnholyElevator(main, this);
		os.AddLevelObject(elevator);
		
		// Places the arena backdrop according to camera width, clamped to 845–944. A width of 512
		// gives 844 + 122 / 1.22 = 944.
		int arenaX = (int)os.LimitVal(844 + (os.camWidth - 390) / 1.22f, 845, 944);
		arena = new SpriteObject(main, "Arena", Resources.Load<Sprite>("LevelObjects/Level2-4_ArenaBg"), arenaX, 0, gfx.midSprite.transform, "Enemies3", 0, 1f, 1f, false);
	}
	
	public override void Kill() {
		if (audioSource != null) {
			snd.ReturnEnemyLoop(audioSource, true);
			audioSource = null;
		}
		if (arena != null) {
			arena.Kill();
			arena = null;
		}
		if (!completed) {
			snd.SetMusicMixerGroup(snd.musicGroup);
		}

		player = null;
	}
	
	public override void ActivateObject() {
		if (!arcade) {
			audioSource = snd.GetEnemyAudioSource();
			audioSource.clip = snd.levelClips["UnholyCrowd"];
			audioSource.loop = true;
			audioSource.volume = 0;
			audioSource.Play();
		}
		keepActive = true;
	}
	
	public void StartElevator() {
		if (!arcade) {
			snd.SetMusicMixerGroup(snd.effectsGroup);
			snd.StartGameMusicFromAddress("Audio/Music/UnholySpeech", 1, false, false, 0f);
		}
		
		status = "doElevator";
		time = 0;
		os.StopEnemiesHuntMode();
		os.timerActive = false;
	}
	
	public override bool FrameEvent() {
		if (status == "waitElevator") {
			DoWaitElevator();
		} else if (status == "doElevator") {
			DoElevator();
		} else if (status == "fadeOut") {
			DoFadeOut();
		}
		
		return isOK;
	}
	
	private void DoWaitElevator() {
		player = os.GetClosestPlayer(4000f, 900f, true);
		// The 20-unit gap between 3460 and 3440 stops the backdrop flickering while the player
		// stands near the edge.
		if (!arena.isActive && player.locX > 3460) {
			arena.SetActive(true);
		}
		if (arena.isActive && player.locX < 3440) {
			arena.SetActive(false);
		}
		
		if (!arcade && player.locX > 2340 && player.locX < 3460) {
			// A player at x 2900 gives 0.5 for both crowd and music. The ramp is clamped, so
			// positions from 2340 to 2400 stay at 0.
			float result = os.LimitVal((player.locX - 2400) / 1000, 0, 1);
			audioSource.volume = result;
			snd.SetMusicVolume(1 - result);
		}
		if (!stoppedHunt && player.locX > 3500) {
			os.StopEnemiesHuntMode();
			stoppedHunt = true;
		}
	}
	
	private void DoElevator() {
		time++;
		if (arcade) {
			if (time >= 240) {
				time = 0;
				status = "fadeOut";
				main.GetFade().FadeIn(null, 60, 0);
			}
		} else {
			if (!snd.IsMusicPlaying()) {
				snd.StartGameMusicFromAddress("Audio/Music/UnholySpeech", 1, false, false, 0f);
			}
			if (Mathf.Abs(snd.GetMusicTime() * 60 - time) > 30) {
				snd.SetMusicTime(time / 60f);
			}
			// The ride lasts 28 seconds outside arcade and 4 seconds in arcade before the screen
			// fades.
			if (time >= 1680) {
				time = 0;
				status = "fadeOut";
				main.GetFade().FadeIn(null, 60, 0);
			}
		
			if (time <= 500) {
				// The crowd loop fades out over the first 500 frames of the ride, then stops.
				audioSource.volume = 1 - time / 500f;
				if (time == 500) {
					audioSource.Stop();
				}
			}
		}
	}
	
	private void DoFadeOut() {
		time++;
		if (arcade && time < 60) {
			snd.SetMusicVolume(1 - time / 60f);
		}
		
		// Setting completed stops Kill from moving the music back to the music mixer group, so the
		// speech stays on the effects group.
		if (time == 62) {
			completed = true;
			if (arcade) {
				snd.StopMusic();
				snd.SetMusicVolume(1f);
			}
			os.gameValues.SetBossVersion("UnholyGoalie");
			os.gameValues.playBossIntro = true;
			os.GoToBoss();
		}
	}
}
