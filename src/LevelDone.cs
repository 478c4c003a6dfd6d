using UnityEngine;

/// <summary>
/// Level exit at (x, y): shows the "LevelDone" sign anim and ends the level (Game.StartLevelDone)
/// the first time a player walks past it.
/// </summary>
public class LevelDone : GeneralObject {
	private SubAnimLoop sign;
	private Rect exitRect;
	private bool done;

	public LevelDone(Main inMain, int inX, int inY) {
		SetGeneralVars(inMain, inX, inY);
		// Reaches from the sign to the right and 96 px up, so a jumping player is caught too.
		exitRect = new Rect(inX, inY - 96, 2000, 112);
		SetMargins(100, 100);
	}

	public override void ActivateObject() {
		if (sign == null) {
			AnimValues.AnimData animData = gfx.GetAnimData("LevelDone");
			sign = gfx.GetSubAnim(animData.anim, gfx.GetLevelGfx("LevelObjects/Anims/" + animData.gfxName), x, y, animData.layer, animData.sorting, animData.move, 1, 0, animData.sorting);
		}
	}

	public override void InactivateObject() {
		if (sign != null) {
			gfx.ReturnSubAnim(sign);
			sign = null;
		}
	}

	public override void DoFrameEvent() {
		if (sign != null && !sign.FrameEvent()) {
			gfx.ReturnSubAnim(sign);
			sign = null;
		}
		if (!done && os.CheckPlayersHitRect(exitRect)) {
			done = true;
			os.StartLevelDone();
		}
	}

	public override void Kill() {
		InactivateObject();
		keepInactive = false;
		isOK = false;
	}
}
