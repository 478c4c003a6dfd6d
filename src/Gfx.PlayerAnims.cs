using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's animation tables. Legs and top lists are (frame, duration) pairs into the legs
/// sheet and the weapon's top sheet; a duration of 999 or more holds the frame. The position lists
/// give an (x, y) offset per legs frame, the shoot position lists one per top frame of a shoot
/// animation. Top lists end in Player.UpdateTopAnim's command frames (900 stand or low cover, 912 the
/// shoot end's cover check, 913 stand or low cover), or they loop. The top "run" has as many frames
/// as the legs "run", because the top is synced with the legs while running.
/// </summary>
public partial class Gfx {
	Dictionary<string, int[]> playerLegsAnims;
	Dictionary<string, int[]> playerTopAnims;
	Dictionary<string, int[]> playerPosAnims;
	Dictionary<string, int[]> shootPosAnims;

	void InitPlayerAnims() {
		playerLegsAnims = new Dictionary<string, int[]> {
			{"stand", new int[]{0, 1000}},
			{"machinegun", new int[]{0, 1000}},
			{"run", new int[]{1, 3, 2, 3, 3, 3, 4, 3, 5, 3, 6, 3, 7, 3, 8, 3}},
			{"turn", new int[]{9, 4, 10, 4}},
			{"duck", new int[]{11, 3, 901, 1}},
			{"duckturn", new int[]{13, 4, 12, 1000}},
			{"ducktostand", new int[]{11, 3, 0, 1000}},
			{"jump", new int[]{14, 4, 15, 1000}},
			{"midair", new int[]{15, 1000}},
			{"fall", new int[]{16, 1000}},
			// Frames 46 and 47 lower the legs, see PlayerAvatar.SetLegsFrame.
			{"land", new int[]{46, 3, 47, 3, 0, 1000}},
			{"dash", new int[]{17, 3, 18, 3, 19, 1000}},
			{"dashdiag", new int[]{20, 3, 21, 1000}},
			{"dashdown", new int[]{22, 3, 23, 1000}},
			{"dashground", new int[]{24, 3, 25, 3, 26, 1000}},
			{"slide", new int[]{27, 1000}},
			{"instaslide", new int[]{27, 1000}},
			{"slidetorun", new int[]{28, 3, 1, 3}},
			{"cover", new int[]{29, 1000}},
			{"coverslide", new int[]{30, 1000}},
			{"coverducktostand", new int[]{31, 3, 29, 1000}},
			{"duckincover", new int[]{31, 3, 32, 1000}},
			{"duckincoverinstant", new int[]{32, 1000}},
			{"ducktostandincover", new int[]{31, 3, 29, 1000}},
			{"kick", new int[]{33, 3, 34, 6, 33, 3}},
			{"kick2", new int[]{35, 3, 36, 6, 35, 3}},
			{"longkick", new int[]{33, 3, 34, 12, 33, 3}},
			{"jumpkick", new int[]{37, 1000}},
			{"jumpkickland", new int[]{38, 4, 0, 1000}},
			{"dogattack", new int[]{39, 4, 40, 4}},
			{"dogkick", new int[]{33, 3, 34, 6}},
			{"frontdieup", new int[]{41, 1000}},
			{"frontdieground", new int[]{42, 1000}},
			{"frontdiedown", new int[]{43, 1000}},
			{"backdieup", new int[]{41, 1000}},
			{"backdieground", new int[]{44, 1000}},
			{"backdiedown", new int[]{43, 1000}},
			{"getbackup", new int[]{44, 6, 11, 6, 0, 1000}},
			{"revstart", new int[]{45, 1000}},
			{"revduck", new int[]{12, 1000}},
			{"revend", new int[]{0, 1000}}
		};

		playerTopAnims = new Dictionary<string, int[]> {
			{"stand", new int[]{0, 16, 0, 8, 0, 7, 0, 6, 0, 6, 0, 6, 0, 6, 0, 6, 0, 4, 0, 4, 0, 4, 0, 4, 0, 4}},
			{"run", new int[]{0, 3, 0, 3, 0, 3, 3, 3, 0, 3, 0, 3, 0, 3, 3, 3}},
			{"turn", new int[]{1, 4, 2, 5, 9, 6, 8, 30, 9, 6, 2, 5, 1, 4, 0, 30}},
			{"reload", new int[]{1, 8, 5, 8, 6, 6, 2, 5, 1, 4, 900, 0}},
			{"shootMowMan", new int[]{4, 3, 1, 3, 912, 0, 0, 3, 913, 0}},
			{"shootSawJaw", new int[]{4, 6, 5, 5, 6, 7, 1, 3, 912, 0, 0, 3, 913, 0}},
			{"shootMamba", new int[]{4, 12, 5, 6, 1, 8, 912, 0, 0, 8, 913, 0}},
			{"shoot", new int[]{4, 3, 1, 3, 912, 0, 0, 3, 913, 0}},
			{"shoot1", new int[]{4, 2, 1, 2, 912, 0, 0, 2, 913, 0}},
			{"shoot2", new int[]{4, 3, 5, 3, 1, 3, 912, 0, 0, 3, 913, 0}},
			{"shoot3", new int[]{4, 4, 5, 4, 1, 4, 912, 0, 0, 4, 913, 0}},
			{"shoot4", new int[]{4, 6, 5, 6, 6, 6, 1, 4, 912, 0, 0, 4, 913, 0}},
			{"shoot9", new int[]{4, 2, 5, 2}},
			{"shoot10", new int[]{10, 3, 11, 3, 12, 4, 13, 4, 912, 0, 0, 3, 913, 0}},
			{"shoot10b", new int[]{14, 3, 15, 3, 16, 4, 13, 4, 912, 0, 0, 3, 913, 0}},
			{"shoot10last", new int[]{10, 3, 11, 3, 12, 6, 13, 6, 912, 0, 0, 3, 913, 0}},
			{"katana1", new int[]{10, 2, 11, 2, 12, 4, 13, 4, 912, 0, 0, 3, 913, 0}},
			{"katana1b", new int[]{14, 2, 15, 2, 16, 4, 13, 4, 912, 0, 0, 3, 913, 0}},
			{"katana1last", new int[]{10, 2, 11, 2, 12, 6, 13, 6, 912, 0, 0, 3, 913, 0}},
			{"shoot11", new int[]{4, 3, 5, 3, 1, 3, 912, 0, 0, 3, 913, 0}},
			{"shoot12", new int[]{4, 8, 5, 8, 1, 6, 912, 0, 0, 6, 913, 0}},
			{"shoot18", new int[]{4, 4, 5, 4, 6, 4, 912, 0, 0, 4, 913, 0}},
			{"shoot21", new int[]{4, 5, 5, 5, 1, 5, 912, 0, 0, 5, 913, 0}},
			{"reload0", new int[]{1, 8, 5, 8, 6, 6, 2, 5, 1, 4, 900, 0}},
			{"reload1", new int[]{1, 6, 5, 8, 6, 6, 2, 5, 1, 4, 900, 0}},
			{"reload2", new int[]{1, 8, 5, 10, 6, 8, 2, 5, 1, 4, 900, 0}},
			{"reload3", new int[]{1, 8, 5, 12, 6, 10, 2, 5, 1, 4, 900, 0}},
			{"reload4", new int[]{1, 10, 5, 14, 6, 10, 2, 6, 1, 4, 900, 0}},
			{"reload5", new int[]{1, 6, 5, 6, 2, 5, 1, 4, 900, 0}},
			{"reload10", new int[]{1, 4, 0, 4, 900, 0}},
			{"reload12", new int[]{1, 12, 5, 16, 6, 12, 2, 6, 1, 4, 900, 0}},
			{"reload15", new int[]{1, 8, 5, 8, 6, 8, 2, 5, 1, 4, 900, 0}},
			{"reload21", new int[]{1, 10, 5, 10, 6, 10, 2, 5, 1, 4, 900, 0}},
			{"cover", new int[]{17, 1000}},
			{"maincover", new int[]{17, 1000}},
			{"coverturn", new int[]{18, 4, 17, 1000}},
			{"coverduck", new int[]{19, 1000}},
			{"ducktocover", new int[]{19, 3, 17, 1000}},
			{"coverreload1", new int[]{20, 8, 21, 8, 20, 6, 17, 4, 900, 0}},
			{"coverreload5", new int[]{20, 6, 21, 6, 17, 4, 900, 0}},
			{"coverreload15", new int[]{20, 8, 21, 10, 20, 8, 17, 4, 900, 0}},
			{"coverduckreload1", new int[]{22, 8, 23, 8, 22, 6, 19, 4, 900, 0}},
			{"coverduckreload5", new int[]{22, 6, 23, 6, 19, 4, 900, 0}},
			{"coverslide", new int[]{24, 1000}},
			{"slide", new int[]{24, 1000}},
			{"instaslide", new int[]{24, 1000}},
			{"slidetorun", new int[]{25, 3, 0, 3}},
			{"throw", new int[]{26, 4, 27, 6, 28, 4, 0, 4, 913, 0}},
			{"throwfast", new int[]{27, 3, 28, 3, 0, 3, 913, 0}},
			{"dash", new int[]{29, 1000}},
			{"dashdiag", new int[]{29, 1000}},
			{"dashdown", new int[]{30, 1000}},
			{"dashground", new int[]{30, 3, 0, 1000}},
			{"duckturn", new int[]{8, 4, 0, 1000}},
			{"kick", new int[]{31, 3, 32, 6, 31, 3}},
			{"longkick", new int[]{31, 3, 32, 12, 31, 3}},
			{"jumpkick", new int[]{32, 1000}},
			{"jumpkickland", new int[]{31, 4, 0, 1000}},
			{"wallstand", new int[]{33, 1000}},
			{"victory", new int[]{34, 8, 35, 1000}},
			{"lookback", new int[]{36, 1000}},
			{"prepareswing", new int[]{10, 4, 11, 1000}},
			{"blasterCharging", new int[]{4, 2, 0, 2}},
			{"blasterCharged", new int[]{4, 1000}},
			{"gatlingstop", new int[]{4, 4, 5, 4, 0, 1000}},
			{"minigunstop", new int[]{4, 4, 5, 4, 0, 1000}},
			{"frontdieup", new int[]{37, 1000}}
		};

		// The top also plays the legs animation's name when nothing else is set (cover, deaths...).
		foreach (KeyValuePair<string, int[]> legs in playerLegsAnims) {
			if (!playerTopAnims.ContainsKey(legs.Key)) playerTopAnims.Add(legs.Key, new int[]{0, 1000});
		}
		// Main guns shoot with "shoot" and the character's name.
		foreach (Character c in System.Enum.GetValues(typeof(Character))) {
			if (!playerTopAnims.ContainsKey("shoot" + c)) playerTopAnims.Add("shoot" + c, playerTopAnims["shootMamba"]);
		}

		playerPosAnims = new Dictionary<string, int[]>();
		foreach (KeyValuePair<string, int[]> legs in playerLegsAnims) {
			playerPosAnims.Add(legs.Key, new int[legs.Value.Length]);
		}

		shootPosAnims = new Dictionary<string, int[]>();
		foreach (KeyValuePair<string, int[]> top in playerTopAnims) {
			if (top.Key.StartsWith("shoot") || top.Key.StartsWith("katana")) {
				// Also as long as the top "run": SyncTopWithLegs runs the top on the legs' frames with the shoot positions.
				shootPosAnims.Add(top.Key, new int[Mathf.Max(top.Value.Length, playerTopAnims["run"].Length)]);
			}
		}
	}

	public Dictionary<string, int[]> GetPlayerLegsAnims() {
		return playerLegsAnims;
	}

	public Dictionary<string, int[]> GetPlayerTopAnims() {
		return playerTopAnims;
	}

	public Dictionary<string, int[]> GetPlayerPosAnims() {
		return playerPosAnims;
	}

	public Dictionary<string, int[]> GetShootPosAnims() {
		return shootPosAnims;
	}
}
