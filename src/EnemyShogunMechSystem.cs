/*
 * Runs a boss encounter as a small state machine keyed on a status string. In "intro" it ticks the
 * intro object and only the mech's animation, in "play" it ticks the mech itself, and after Kill
 * neither runs. StartIntro and EndIntro switch between the two states, and EndIntro disposes of
 * the intro first.
 */
using UnityEngine;

public class EnemyShogunMechSystem: GeneralObject {

	private static string PLAY = "play";

	public ShogunMechIntro intro;
	public ShogunMech shogun;

	private string status;

	public EnemyShogunMechSystem(Main inMain) {
		SetGeneralVars(inMain, 0, 0);
		keepActive = true;
		shogun = new ShogunMech(main, this);
		status = PLAY;
	}


	public override void ChangedPlayerNumber(int inCount) {
		shogun.ChangedPlayerNumber(inCount);
	}

	public override void Kill() {
		KillIntro();
		if (shogun != null) {
			shogun.Kill();
		}
		status = "killed";
	}
	

	public void KillIntro() {
		if (intro != null) {
			intro.Kill();
			intro = null;
		}
	}
		

	public void StartIntro(bool inContinue = false) {
		intro = new ShogunMechIntro(main, this, inContinue);
		status = "intro";
		os.hud.ShowGameTime(false);
	}


	public void EndIntro() {
		KillIntro();
		status = PLAY;
	}


	public override bool FrameEvent() {

		if (status == PLAY) {
			shogun.FrameEvent();
			// Copies the mech's position and health onto this object, so anything reading this
			// system sees the live boss values.
			x = shogun.x;
			y = shogun.y;
			health = shogun.health;
		} else if (status == "intro") {
			intro.FrameEvent();
			shogun.UpdateAnim();
		}
		return isOK;
	}
		

    public override bool EventCall(string inVer, params float [] inVal) {
		if (inVer == "p2added") {
			if (shogun != null && shogun.bountyName != null) {
				shogun.bountyName.SetAlpha(0);
			}
			return true;
		} else if (inVer == "cheat") {
			shogun.Cheat();
			return true;
		}
		return false;
	}

}
