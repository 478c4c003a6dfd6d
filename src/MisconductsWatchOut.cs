using System;
using UnityEngine;

public class MisconductsWatchOut : GeneralObject
{
	private EnemyHide[] enemies;
	private bool[] started = new bool[2];
	private int[] time = new int[2];

	public MisconductsWatchOut(Main inMain)
	{
		SetGeneralVars(inMain, 1600, 272);
		snd.AddLevelClip("WatchOut", "Audio/Effects/Environment/WatchOut");
		snd.AddLevelClip("MisconductFoe1", "Audio/Effects/Environment/MisconductFoe1");
		enemies = new EnemyHide[2];
		enemies[0] = new EnemyHide(main, 1576, 208, 9, 2, null, 0, 0, 0, false, true);
		enemies[1] = new EnemyHide(main, 1826, 272, 8, 0, null, 0, 0, 0, false, true);
		enemies[0].enemyStatus = "controlled";
		enemies[0].animNew = "watchout1";
		for (int e = 0; e < enemies.Length; e++) {
			// Gives each enemy a Voice showing "!" and the portrait for its enemyAlternative.
			enemies[e].voice = new Voice(main, enemies[e].enemy, 0, -35, "!", os.hud.GetPortrait(enemies[e].enemyAlternative), 2);
		}
		marginX = 130;
	}

	public override void Kill()
	{
		if (enemies != null) {
			for (int e = 0; e < enemies.Length; e++) {
				if (enemies[e] != null) {
					enemies[e].Kill();
				}
			}
			enemies = null;
		}
		base.Kill();
	}

	public override void DoFrameEvent()
	{
		for (int e = 0; e < started.Length; e++) {
			// An enemy is started only once, the first frame its position is on screen.
			if (!started[e] && os.IsInsideScreen(enemies[e].x, enemies[e].y)) {
				started[e] = true;
				os.ActivateObject(enemies[e]);
				enemies[e].StartEnemy();
				enemies[e].ActivateObject();
			}
		}
		if (started[0] && enemies[0] != null) {
			time[0] ++;
			// Direction is re-set every frame while controlled, so enemy 0 keeps facing 1 until
			// frame 120 releases it.
			if (enemies[0].enemyStatus == "controlled") {
				enemies[0].SetDir(1);
				if (time[0] == 1) {
					enemies[0].PlayVoice("WatchOut");
				}
				if (time[0] == 120) {
					enemies[0].animNew = "run";
					enemies[0].enemyStatus = "run";
					enemies[0].SetDir(-1);
				}
			}
		}
		if (started[1] && enemies[1] != null) {
			time[1] ++;
			if (time[1] == 60) {
				enemies[1].PlayVoice("MisconductFoe1");
			}
		}
	}

	private bool CheckStartSkip(float inX)
	{
		// With two active players, either passing inX returns true. Otherwise the single active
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
