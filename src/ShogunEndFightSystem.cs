/*
 * Runs the final boss fight as a sequence of intro, play and outro states, ticking only the object
 * for the current status each frame. Position and health are not copied each frame; they are
 * pushed in through SetSentryInfo. Killing the intro or outro also sets the status to "killed", so
 * nothing runs until another state is set.
 */
using UnityEngine;

public class ShogunEndFightSystem: GeneralObject {

	private static string PLAY = "play";

	public ShogunEndFightIntro intro;
	public ShogunEndFight shogun;
	public ShogunEndFightOutro outro;

	private string status;


	public ShogunEndFightSystem(Main inMain) {
		SetGeneralVars(inMain, 0, 0);
		keepActive = true;
		shogun = new ShogunEndFight(main, this);
		status = PLAY;
		snd.playingBountyMusic = true;

	}


	public override void ChangedPlayerNumber(int inCount) {
		shogun.ChangedPlayerNumber(inCount);
	}

	public override void Kill() {

		KillIntro ();
		KillOutro ();
		if (shogun != null) {
			shogun.Kill();
		}
		status = "killed";
	}


	public void KillIntro() {

		if (intro != null) {
			intro.Kill();
			intro = null;
			// EndIntro depends on resetting the status to play right after this call.
			status = "killed";
		}
	}


	public void KillOutro() {

		if (outro != null) {
			outro.Kill();
			outro = null;
			status = "killed";
		}
	}

	public void StartIntro(bool inContinue = false) {
		intro = new ShogunEndFightIntro(main, this, inContinue);
		status = "intro";
		os.hud.ShowGameTime(false);
	}

	public void StartOutro() {
		outro = new ShogunEndFightOutro(main, this);
		status = "outro";
		os.hud.ShowGameTime(false);
		// Stops the game timer as well as hiding its display.
		os.timerActive = false;
	}

	public void EndIntro() {
		KillIntro();
		status = PLAY;		
	}


	public override bool FrameEvent() {

		if (status == PLAY) {
			shogun.FrameEvent();
		} else if (status == "intro") {
			intro.FrameEvent();
		} else if (status == "outro") {
			outro.FrameEvent();
		}
		return isOK;
	}


	public void SetSentryInfo(float inX, float inY, int inHealth) {
		health = inHealth;
		x = inX;
		y = inY;
	}


	public override bool EventCall(string inVer, params float [] inVal) {		
		if (inVer == "p2added" && shogun != null && shogun.bountyName != null) {
			shogun.bountyName.SetAlpha(0);
		}
		// Returns false even when p2added was handled.
		return false;
	}


}
