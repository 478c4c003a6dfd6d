/*
 * Owns the boss encounter's goalie, crowd, ice and club, all built in the constructor. The status
 * decides what runs each frame. During the intro, only the intro, the goalie animation, the crowd
 * and the ice tick; once the intro calls EndIntro, all four parts run. From the game-values flags,
 * the constructor chooses a full intro, a continue or a dev-only wait, clearing the intro flag so
 * a later load continues instead.
 */
using UnityEngine;

public class UnholySystem : GeneralObject {
	
	public UnholyIntro intro;
	private static string PLAY = "play";
	
	private string status;
	
	public UnholyGoalie unholyGoalie;
	public UnholyCrowd crowd;
	public UnholyIce ice;
	public UnholyClub club;
	
	private int time;
	
	public UnholySystem(Main inMain) {
		SetGeneralVars(inMain, 0, 0);
		
		keepActive = true;
		
		unholyGoalie = new UnholyGoalie(main, this);
		crowd = new UnholyCrowd(main);
		ice = new UnholyIce(main, this);
		club = new UnholyClub(main, this);
		
		os.timerActive = false;
		
		if (main.gameData.gameMode == GameMode.Arcade) {
			// Arcade always builds an intro, and it is the full one only when the flag was set.
			StartIntro(!os.gameValues.playBossIntro);
			if (os.gameValues.playBossIntro) {
				os.gameValues.playBossIntro = false;
			}
		} else {
			if (os.gameValues.playBossIntro) {
				os.gameValues.playBossIntro = false;
				StartIntro(false);
			} else if (os.gameValues.DEV_simulateWaitBossIntro) {
				os.gameValues.DEV_simulateWaitBossIntro = false;
				status = "devwaitintro";
				time = 0;
			} else {
				StartIntro(true);
			}
		}
	}
	
	
	public override void Kill() {
		// Moves the music back to the music mixer group, since the speech plays on the effects
		// group.
		snd.SetMusicMixerGroup(snd.musicGroup);
		KillIntro();
		
		if (crowd != null) {
			crowd.Kill();
			crowd = null;
		}
		if (unholyGoalie != null) {
			unholyGoalie.Kill();
			unholyGoalie = null;
		}
		if (ice != null) {
			ice.Kill();
			ice = null;
		}
		if (club != null) {
			club.Kill();
			club = null;
		}
		
		status = "killed";
		isOK = false;
	}
	
	public override void ChangedPlayerNumber(int inCount) {
		unholyGoalie.ChangedPlayerNumber(inCount);
	}
	
	public void KillIntro() {
		if (intro != null) {
			intro.Kill();
			intro = null;
		}
	}
	
	private void StartIntro(bool inContinue=false) {
		intro = new UnholyIntro(main, this, inContinue);
		status = "intro";
		time = 0;
		os.hud.ShowGameTime(false);
	}
	
	public void EndIntro() {
		KillIntro();
		status = PLAY;
	}
	
	public override bool FrameEvent() {
		if (status == PLAY) {
			unholyGoalie.FrameEvent();
			crowd.FrameEvent();
			ice.FrameEvent();
			club.FrameEvent();
			
		} else if (status == "intro") {
			intro.FrameEvent();
			unholyGoalie.UpdateAnim();
			crowd.FrameEvent();
			ice.FrameEvent();
			
		} else if (status == "devwaitintro") {
			time++;
			if (time == 60) {
				main.GetFade().FadeOut(null, 40, 0);
				snd.SetMusicMixerGroup(snd.effectsGroup);
				snd.StartGameMusicFromAddress("Audio/Music/UnholySpeech", 1, false, true, 0f);
				// Seeking to 30 s makes DoIntro start its clock at 1800, the first animation cue.
				snd.SetMusicTime(30f);
				StartIntro(false);
			}
			
		}
		
		// Returns false once Kill has run.
		return isOK;
	}
	
	public override bool EventCall(string inVer, params float[] inVal) {
		if (inVer == "p2added") {
			if (unholyGoalie != null && unholyGoalie.bountyName != null)
				unholyGoalie.bountyName.SetAlpha(0);
		}
		return false;
	}
}
