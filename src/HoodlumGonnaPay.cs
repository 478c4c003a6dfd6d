/*
 * Plays a one-off whistle and threat when a player first moves right of x 900. If a player is
 * already beyond 1300 when checked, the event is skipped entirely. During "run" it sets the "pay"
 * bounty and whistles on frame 1, then plays the voice and shows a 174-frame portrait on frame 54.
 */
using System;
using UnityEngine;

public class HoodlumGonnaPay : GeneralObject
{
	private string status;
	private int time;
	private const int activationX = 900;

	public HoodlumGonnaPay(Main inMain, int inX, int inY)
	{
		SetGeneralVars(inMain, inX, inY);
		snd.AddLevelClip ("GonnaPay", "Audio/Effects/Environment/GonnaPay");
		snd.AddLevelClip ("Effects/Environment/Whistle", "Audio/Effects/Environment/Whistle");
		status = "waitPlayer";
	}

	public override void DoFrameEvent()
	{
		if (status == "waitPlayer") {
			DoWaitPlayer ();
		} else if (status == "run") {
			DoRun ();
		}
	}

	private void DoWaitPlayer()
	{
		// The 1300 test comes first, so a player who is already well past the start point skips
		// the scene.
		if (CheckStartAction (1300)) {
			status = "skipped";
			time = 0;
			return;
		}
		if (CheckStartAction (activationX)) {
			status = "run";
			time = 0;
		}
	}

	private void DoRun()
	{
		time ++;
		switch (time) {
		case 1:
			os.SetBountyHurt ("pay", 0.5f);
			snd.PlayLevelGameSound ("Effects/Environment/Whistle", 0);
			break;
		case 54:
			snd.PlayLevelGameSound ("GonnaPay", 0);
			os.hud.ShowPortrait (2, "2", 174);
			status = "done";
			break;
		}
	}

	private bool CheckStartAction(float inX)
	{
		// With two active players, either one passing inX counts. Otherwise the single active
		// player is tested.
		if (os.TwoActivePlayers ()) {
			if (os.player.locX > inX || os.playerB.locX > inX) {
				return true;
			}
		} else {
			return os.GetSingleActivePlayer().locX > inX;
		}
		return false;
	}
}
