/*
 * Runs the Troy boss stage as a state machine keyed on status. The constructor creates the
 * TroyLawman and chooses how the intro starts. FrameEvent then passes each frame to the intro or
 * to troy, and EndIntro moves the stage into play. Kill releases both parts and makes FrameEvent
 * return false.
 */
using UnityEngine;

public class TroySystem : GeneralObject
{
	public TroyIntro intro;
	public TroyLawman troy;

	private static string PLAY = "play";

	private string status;
	private int time;

	public TroySystem(Main inMain)
	{
		SetGeneralVars(inMain, 0, 0);
		keepActive = true;

		troy = new TroyLawman(main, this);
		os.timerActive = false;
		
		// TroyToRiot sets this one-shot flag before calling GoToBoss. It is cleared here, so a
		// later construction falls through to StartIntro(true).
		if (os.gameValues.playBossIntro)
		{
			os.gameValues.playBossIntro = false;
			StartIntro(false);
			return;
		}

		if (os.gameValues.DEV_simulateWaitBossIntro)
		{
			os.gameValues.DEV_simulateWaitBossIntro = false;
			status = "devwaitintro";
			time = 0;
			return;
		}

		StartIntro(true);
	}

	public override void ChangedPlayerNumber(int inCount)
	{
		troy.ChangedPlayerNumber(inCount);
	}

	public override void Kill()
	{
		KillIntro();
		if (troy != null) {
			troy.Kill();
			troy = null;
		}
		status = "killed";
		isOK = false;
	}

	public void KillIntro()
	{
		if (intro != null) {
			intro.Kill();
			intro = null;
		}
	}

	private void StartIntro(bool inContinue = false)
	{
		intro = new TroyIntro(main, this, inContinue);
		status = "intro";
		time = 0;
		os.hud.ShowGameTime(false);
	}

	public void EndIntro()
	{
		KillIntro();
		status = PLAY;
		troy.StartPlayCam();
	}

	public override bool FrameEvent()
	{
		if (status == PLAY) {
			troy.FrameEvent();
		}
		else if (status == "intro") {
			intro.FrameEvent();
			// During the intro troy is only animated; its play logic runs only after EndIntro sets
			// PLAY.
			troy.UpdateAnim();
		}
		else if (status == "devwaitintro") {
			time++;
			// The == check fires once, because StartIntro switches status away from devwaitintro.
			if (time == 60) {
				main.GetFade().FadeOut(null, 40);
				StartIntro(false);
			}
		}

		return isOK;
	}

	public override bool EventCall(string inVer, params float[] inVal)
	{
		if (inVer == "p2added") {
			if (troy != null && troy.bountyName != null) {
				troy.bountyName.SetAlpha(0);
			}
		}

		return false;
	}
}
