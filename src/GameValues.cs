/*
 * Holds the game's fixed tuning tables and serves them through small getters. The constructor
 * fills dictionaries keyed by weapon name, weapon id, enemy id and Popup type. Some getters return
 * a default for a missing key, while others index directly and throw KeyNotFoundException. Player
 * weapon power and knockback are stored as StatFunction delegates, so a value can fall off with
 * distance or depend on main.game.GetRandomNumber() at call time. Enemy HP is scaled by difficulty
 * and player count read from main.gameData. The class also keeps a little mutable state: a
 * health-pickup counter, the boss version string and some boss flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameValues {
	/// <summary>
	/// Shape of every per-weapon stat formula. The int is whatever the caller passes as time or
	/// dist, and it defaults to 0, so a formula called without it is read at its shortest range.
	/// </summary>
	public delegate int StatFunction(int dist = 0);
	/// <summary>
	/// Read each time a lambda or getter runs, not only in the constructor, so main.game and
	/// main.gameData must be usable whenever those are called.
	/// </summary>
	private Main main;
	private const int GARBAGE = 3;
	private const int HOVERCRAFT = 4;
	/// <summary>
	/// Enemy id to skull reward. GetBountyValue treats a missing id as BronzeSkull, which differs
	/// from an explicit None entry.
	/// </summary>
	private Dictionary<string, ScoreType> bounties;
	/// <summary>
	/// Weapon name to its static properties. Ids run 0 to 27 with no repeats, which lets
	/// GetWeaponName map an id back to one name.
	/// </summary>
	private Dictionary<string, WeaponInfo> weaponInfo;
	private Dictionary<string, int> enemyWeaponPower;
	/// <summary>
	/// Distance-aware damage per weapon name, including the per-character "main..." guns and thrown
	/// weapons that have no WeaponInfo entry.
	/// </summary>
	private Dictionary<string, StatFunction> playerWeaponPower;
	private Dictionary<string, int> playerWeaponRate;
	private Dictionary<string, StatFunction> playerWeaponKnockBack;
	private Dictionary<string, int> enemyHP;
	private Dictionary<string, int> enemyArmor;
	private Dictionary<string, float> enemyHPMultiplier;
	/// <summary>
	/// Keyed by weapon id, not by name. Every melee id (10, 11, 12, 20, 22, 23, 24) is absent, so
	/// GetPlayerWeaponShake gives those 0.
	/// </summary>
	private Dictionary<int, float> playerWeaponShake;
	private Dictionary<string, int> hitHeights;
	/// <summary>
	/// Flat score added for each Popup kind; kinds not listed here score 0 through GetBonusScore.
	/// </summary>
	private Dictionary<Popup, int> bonusScore;
	public GameValues(Main inMain) {
		main = inMain;
		weaponInfo = new Dictionary<string, WeaponInfo>();
		// Each entry is built by chaining WeaponInfo setters on a new instance, so any setter left
		// out keeps the default declared in WeaponInfo.
		weaponInfo["maingun"] = new WeaponInfo(0).BulletWeapon(46, false);
		weaponInfo["shotgun"] = new WeaponInfo(1).BulletWeapon(43, false);
		weaponInfo["uzi"] = new WeaponInfo(2).BulletWeapon(39, true).SwapSortingOrder(1);
		weaponInfo["m60"] = new WeaponInfo(3).BulletWeapon(49, true).VoiceTrigger(2, 2);
		weaponInfo["ak47"] = new WeaponInfo(4).BulletWeapon(46, true).VoiceTrigger(1, 3);
		weaponInfo["m2"] = new WeaponInfo(5).BulletWeapon(57, true).VoiceTrigger(5, 5);
		weaponInfo["sawedoff"] = new WeaponInfo(6).BulletWeapon(43, false).SwapSortingOrder(1);
		weaponInfo["law"] = new WeaponInfo(7).BulletWeapon(39, false).VoiceTrigger(2, 4);
		weaponInfo["flamer"] = new WeaponInfo(8).BulletWeapon(20, true).VoiceTrigger(1, 9).SwapSortingOrder(1);
		weaponInfo["thumper"] = new WeaponInfo(9).BulletWeapon(43, false).VoiceTrigger(1, 9).SwapSortingOrder(1);
		// Melee weapons take an ammo count instead of a width. They keep width 10 and switch the
		// swap animation to start at frame 11.
		weaponInfo["baseball"] = new WeaponInfo(10).MeleeWeapon(4).SwapStartFrame(11);
		weaponInfo["crowbar"] = new WeaponInfo(11).MeleeWeapon(6).SwapStartFrame(11).SwapSortingOrder(1);
		weaponInfo["hockeystick"] = new WeaponInfo(12).MeleeWeapon(4).SwapStartFrame(11);
		weaponInfo["minigun"] = new WeaponInfo(13).BulletWeapon(53, true).VoiceTrigger(3, 3);
		weaponInfo["aug"] = new WeaponInfo(14).BulletWeapon(48, true);
		weaponInfo["pounder"] = new WeaponInfo(15).BulletWeapon(56, false).VoiceTrigger(3, 2);
		weaponInfo["howitzer"] = new WeaponInfo(16).BulletWeapon(36, false).VoiceTrigger(5, 5);
		weaponInfo["grenadelauncher"] = new WeaponInfo(17).BulletWeapon(45, true).SwapSortingOrder(1);
		weaponInfo["blaster"] = new WeaponInfo(18).BulletWeapon(50, true).SwapSortingOrder(1);
		weaponInfo["gatlinglaser"] = new WeaponInfo(19).BulletWeapon(48, true);
		weaponInfo["wrench"] = new WeaponInfo(20).MeleeWeapon(6).SwapStartFrame(11).SwapSortingOrder(1);
		weaponInfo["autoshotgun"] = new WeaponInfo(21).BulletWeapon(48, true);
		weaponInfo["stratocaster"] = new WeaponInfo(22).MeleeWeapon(4).SwapStartFrame(11).SwapSortingOrder(1);
		weaponInfo["katana"] = new WeaponInfo(23).MeleeWeapon(6).SwapStartFrame(11);
		// MeleeWeapon(1000) sets maxAmmo to 1000, above the 999 default that bullet weapons keep.
		weaponInfo["katanamono"] = new WeaponInfo(24).MeleeWeapon(1000).SwapStartFrame(11);
		weaponInfo["wallgun"] = new WeaponInfo(25).BulletWeapon(62, false).VoiceTrigger(4, 3);
		weaponInfo["mac"] = new WeaponInfo(26).BulletWeapon(46, true).SwapSortingOrder(1);
		weaponInfo["arcadegun"] = new WeaponInfo(27).BulletWeapon(52, true);
		playerWeaponPower = new Dictionary<string, StatFunction>();
		// The main gun has one power formula per hero, keyed "main" plus the character name. No
		// plain "maingun" entry exists, so GetPlayerWeaponIdPower(0) throws.
		playerWeaponPower["mainMamba"] = (int dist) => 10;
		playerWeaponPower["mainSawJaw"] = (int dist) => 35;
		playerWeaponPower["mainMowMan"] = (int dist) => 10;
		// Mathf.Lerp clamps its fraction to 0..1, so damage is 28 up to distance 7 and 5 from
		// distance 19 on. At distance 13 the fraction is 0.5, giving 16.5, which the cast
		// truncates to 16.
		playerWeaponPower["shotgun"] = (int dist) => (int)Mathf.Lerp(28, 5, (dist - 7) / 12f);
		playerWeaponPower["uzi"] = (int dist) => 5;
		playerWeaponPower["m60"] = (int dist) => 15;
		playerWeaponPower["ak47"] = (int dist) => 10;
		playerWeaponPower["m2"] = (int dist) => 30;
		// Falls from 45 at distance 6 or less to 5 at distance 12 or more. Distance 9 gives 25.
		playerWeaponPower["sawedoff"] = (int dist) => (int)Mathf.Lerp(45, 5, (dist - 6) / 6f);
		playerWeaponPower["law"] = (int dist) => 70;
		playerWeaponPower["flamer"] = (int dist) => 25;
		playerWeaponPower["thumper"] = (int dist) => 40;
		playerWeaponPower["minigun"] = (int dist) => 7;
		playerWeaponPower["aug"] = (int dist) => 14;
		playerWeaponPower["pounder"] = (int dist) => 170;
		playerWeaponPower["howitzer"] = (int dist) => 170;
		playerWeaponPower["grenadelauncher"] = (int dist) => 25;
		playerWeaponPower["blaster"] = (int dist) => 20;
		playerWeaponPower["gatlinglaser"] = (int dist) => 15;
		// From 20 at distance 7 down to 5 at distance 16. Distance 10 gives 20 - 15 * (1/3) = 15.
		playerWeaponPower["autoshotgun"] = (int dist) => (int)Mathf.Lerp(20, 5, (dist - 7) / 9f);
		playerWeaponPower["wallgun"] = (int dist) => 170;
		playerWeaponPower["mac"] = (int dist) => 5;
		playerWeaponPower["arcadegun"] = (int dist) => 20;
		playerWeaponPower["baseball"] = (int dist) => 40;
		playerWeaponPower["hockeystick"] = (int dist) => 50;
		playerWeaponPower["stratocaster"] = (int dist) => 70;
		playerWeaponPower["crowbar"] = (int dist) => 70;
		playerWeaponPower["wrench"] = (int dist) => 80;
		playerWeaponPower["katana"] = (int dist) => 100;
		playerWeaponPower["katanamono"] = (int dist) => 110;
		// Thrown weapons have power entries but no WeaponInfo or rate entries. For them
		// GetWeaponId returns -1 and GetPlayerWeaponRate throws.
		playerWeaponPower["shuriken"] = (int dist) => 110;
		playerWeaponPower["tomahawk"] = (int dist) => 100;	
		playerWeaponPower["boomerang"] = (int dist) => 40;
		playerWeaponPower["knife"] = (int dist) => 25;
		playerWeaponPower["c4"] = (int dist) => 200;
		// Plain per-weapon numbers that don't depend on distance. The thrown weapons and c4 are
		// left out.
		playerWeaponRate = new Dictionary<string, int>();
		playerWeaponRate["mainMamba"] = 26;
		playerWeaponRate["mainSawJaw"] = 30;
		playerWeaponRate["mainMowMan"] = 8;
		playerWeaponRate["shotgun"] = 66;
		playerWeaponRate["uzi"] = 4;
		playerWeaponRate["m60"] = 8;
		playerWeaponRate["ak47"] = 8;
		playerWeaponRate["m2"] = 12;
		playerWeaponRate["sawedoff"] = 66;
		playerWeaponRate["law"] = 92;
		playerWeaponRate["flamer"] = 7;
		playerWeaponRate["thumper"] = 92;
		playerWeaponRate["minigun"] = 1;
		playerWeaponRate["aug"] = 7;
		playerWeaponRate["pounder"] = 92;
		playerWeaponRate["howitzer"] = 60;
		playerWeaponRate["grenadelauncher"] = 30;
		playerWeaponRate["blaster"] = 1;
		playerWeaponRate["gatlinglaser"] = 1;
		playerWeaponRate["autoshotgun"] = 20;
		playerWeaponRate["wallgun"] = 92;
		playerWeaponRate["mac"] = 5;
		playerWeaponRate["arcadegun"] = 8;
		playerWeaponRate["baseball"] = 20;
		playerWeaponRate["hockeystick"] = 25;
		playerWeaponRate["stratocaster"] = 30;
		playerWeaponRate["crowbar"] = 30;
		playerWeaponRate["wrench"] = 35;
		playerWeaponRate["katana"] = 20;
		playerWeaponRate["katanamono"] = 20;
		// No entries exist for flamer, the melee weapons or c4, so GetPlayerWeaponKnockBack throws
		// for those names.
		playerWeaponKnockBack = new Dictionary<string, StatFunction>();
		playerWeaponKnockBack["mainMamba"] = (int dist) => 0;
		// Knockback of 4 only when dist is below 5, else 0.
		playerWeaponKnockBack["mainSawJaw"] = (int dist) => dist >= 5 ? 0 : 4;
		playerWeaponKnockBack["mainMowMan"] = (int dist) => 0;
		// Nested conditional. Up to distance 5 it is 10, from 6 to 10 it is 15 - dist (9 down to
		// 5), and beyond 10 it is 0.
		playerWeaponKnockBack["shotgun"] = (int dist) => dist > 5 ? dist > 10 ? 0 : 15 - dist : 10;
		// Draws a new random number on every call, so the same distance can give 4 or 0. Past
		// distance 8 the threshold drops by dynamicHealthTimeAdd (0.04) per unit: distance 10
		// needs a roll below 0.25, and from about distance 16.25 the threshold is at or below 0.
		playerWeaponKnockBack["uzi"] = (int dist) => {
			if (dist < 8) {
				if (main.game.GetRandomNumber() < 0.33f) {
					return 4;
				}
			} else {
				if (main.game.GetRandomNumber() < 0.33f - (dist - 8f) * dynamicHealthTimeAdd) {
					return 4;
				}
			}
			return 0;
		};
		playerWeaponKnockBack["m60"] = (int dist) => dist >= 15 ? 0 : 6;
		playerWeaponKnockBack["ak47"] = (int dist) => dist >= 15 ? 0 : 4;
		playerWeaponKnockBack["m2"] = (int dist) => 7;
		// Stays 12 up to distance 8, then loses 2 per unit (10, 8, 6, 4 for 9 to 12), and is 0
		// past 12.
		playerWeaponKnockBack["sawedoff"] = (int dist) => dist > 8 ? dist > 12 ? 0 : 12 - (dist - 8) * 2 : 12;
		playerWeaponKnockBack["law"] = (int dist) => 0;
		playerWeaponKnockBack["thumper"] = (int dist) => 0;
		playerWeaponKnockBack["grenadelauncher"] = (int dist) => 0;
		playerWeaponKnockBack["minigun"] = (int dist) => 5;
		playerWeaponKnockBack["aug"] = (int dist) => dist >= 15 ? 0 : 5;
		playerWeaponKnockBack["pounder"] = (int dist) => 20;
		playerWeaponKnockBack["howitzer"] = (int dist) => 0;
		playerWeaponKnockBack["blaster"] = (int dist) => 0;
		playerWeaponKnockBack["gatlinglaser"] = (int dist) => 10;
		playerWeaponKnockBack["autoshotgun"] = (int dist) => dist > 5 ? dist > 10 ? 0 : 15 - dist : 10;
		playerWeaponKnockBack["wallgun"] = (int dist) => 20;
		// Ignores distance and gives 4 when the random draw is below 0.33, otherwise 0.
		playerWeaponKnockBack["mac"] = (int dist) => main.game.GetRandomNumber() < 0.33f ? 4 : 0;
		playerWeaponKnockBack["arcadegun"] = (int dist) => dist >= 15 ? 0 : 6;
		playerWeaponKnockBack["shuriken"] = (int dist) => 20;
		playerWeaponKnockBack["boomerang"] = (int dist) => 25;
		playerWeaponKnockBack["knife"] = (int dist) => 20;
		playerWeaponKnockBack["tomahawk"] = (int dist) => 30;
		// Flat damage per enemy weapon. The shotgun and sawed-off split into _1, _2 and _3
		// variants at 60, 40 and 20, and two entries are negative, which the getter returns
		// unchanged.
		enemyWeaponPower = new Dictionary<string, int>();
		enemyWeaponPower["pistol"] = 20;
		enemyWeaponPower["shotgun_1"] = 60;
		enemyWeaponPower["shotgun_2"] = 40;
		enemyWeaponPower["shotgun_3"] = 20;
		enemyWeaponPower["uzi"] = 20;
		enemyWeaponPower["sawedoff_1"] = 60;
		enemyWeaponPower["sawedoff_2"] = 40;
		enemyWeaponPower["sawedoff_3"] = 20;
		enemyWeaponPower["dualpistol"] = 20;
		enemyWeaponPower["revolver"] = 20;
		enemyWeaponPower["kg9"] = 20;
		enemyWeaponPower["m82"] = 90;
		enemyWeaponPower["m60"] = 20;
		enemyWeaponPower["m16"] = 20;
		enemyWeaponPower["m2"] = 20;
		enemyWeaponPower["aug"] = 20;
		enemyWeaponPower["minigun"] = 20;
		enemyWeaponPower["grenadelauncher"] = -10;
		enemyWeaponPower["automag"] = 20;
		enemyWeaponPower["law"] = -10;
		enemyWeaponPower["shuriken"] = 40;
		enemyWeaponPower["blaster"] = 20;
		enemyWeaponPower["shogunminigun"] = 40;
		playerWeaponShake = new Dictionary<int, float>();
		playerWeaponShake[0] = 0.5f;
		playerWeaponShake[1] = 3.0f;
		playerWeaponShake[2] = 0.5f;
		playerWeaponShake[3] = 1.0f;
		playerWeaponShake[4] = 0.5f;
		playerWeaponShake[5] = 1.0f;
		playerWeaponShake[6] = 6.0f;
		playerWeaponShake[7] = 6.0f;
		playerWeaponShake[8] = 0.0f;
		playerWeaponShake[9] = 0.0f;
		playerWeaponShake[13] = 0.0f;
		playerWeaponShake[14] = 1.0f;
		playerWeaponShake[15] = 2.0f;
		playerWeaponShake[16] = 2.0f;
		playerWeaponShake[17] = 0.0f;
		playerWeaponShake[18] = 0.0f;
		playerWeaponShake[19] = 0.0f;
		playerWeaponShake[21] = 2.5f;
		playerWeaponShake[25] = 2.0f;
		playerWeaponShake[26] = 0.5f;
		playerWeaponShake[27] = 1.0f;
		// Base hit points per enemy id before the scaling in GetEnemyHP. Ids with a suffix such as
		// "_2" are separate keys with their own values.
		enemyHP = new Dictionary<string, int>();
		enemyHP["1"] = 30;
		enemyHP["1_2"] = 30;
		enemyHP["1_3"] = 70;
		enemyHP["2"] = 50;
		enemyHP["2_2"] = 50;
		enemyHP["3"] = 50;
		enemyHP["3_2"] = 50;
		enemyHP["3_3"] = 60;
		enemyHP["4"] = 50;
		enemyHP["4_2"] = 50;
		enemyHP["6"] = 50;
		enemyHP["6_2"] = 50;
		enemyHP["7"] = 30;
		enemyHP["7_2"] = 30;
		enemyHP["7_3"] = 40;
		enemyHP["7_4"] = 30;
		enemyHP["7_5"] = 30;
		enemyHP["7_6"] = 40;
		enemyHP["7_7"] = 30;
		enemyHP["7_8"] = 30;
		enemyHP["8"] = 60;
		enemyHP["8_2"] = 60;
		enemyHP["8_3"] = 60;
		enemyHP["8_4"] = 60;
		enemyHP["9"] = 30;
		enemyHP["9_2"] = 30;
		enemyHP["10"] = 60;
		enemyHP["10_2"] = 60;
		enemyHP["11"] = 40;
		enemyHP["11_2"] = 40;
		enemyHP["12"] = 60;
		enemyHP["12_2"] = 60;
		enemyHP["13"] = 60;
		enemyHP["14"] = 80;
		enemyHP["15"] = 60;
		enemyHP["16"] = 70;
		enemyHP["17"] = 70;
		enemyHP["18"] = 70;
		enemyHP["18_2"] = 70;
		enemyHP["19"] = 200;
		enemyHP["20"] = 80;
		enemyHP["21"] = 200;
		enemyHP["21_2"] = 160;
		enemyHP["22"] = 90;
		enemyHP["22_2"] = 60;
		enemyHP["23"] = 90;
		enemyHP["23_2"] = 60;
		enemyHP["24"] = 50;
		enemyHP["24_2"] = 50;
		enemyHP["25"] = 700;
		enemyHP["25_2"] = 820;
		enemyHP["26"] = 230;
		enemyHP["26_2"] = 230;
		enemyHP["27"] = 500;
		enemyHP["28"] = 60;
		enemyHP["29"] = 60;
		enemyHP["30"] = int.MaxValue;
		enemyHP["31"] = 80;
		enemyHP["32"] = 600;
		enemyHP["33"] = 1400;
		enemyHP["34"] = 60;
		enemyHP["35"] = 60;
		enemyHP["36"] = 60;
		enemyHP["37"] = 50;
		enemyHP["37_2"] = 50;
		enemyHP["37_3"] = 50;
		enemyHP["37_4"] = 50;
		enemyHP["38"] = 240;
		enemyHP["39"] = 240;
		enemyHP["40"] = 70;
		enemyHP["41"] = 90;
		enemyHP["42"] = 400;
		enemyHP["43"] = 70;
		enemyHP["1000"] = 130;
		enemyHP["1000_2"] = 150;
		enemyHP["1000_3"] = 180;
		enemyHP["1000_4"] = 200;
		enemyHP["Wakeboard"] = 100;
		enemyHP["Dragon"] = 50;
		enemyHP["Angel"] = 1200;
		enemyHP["Sid"] = 800;
		enemyHP["Bob"] = 1500;
		enemyHP["Psychonaut"] = 1400;
		enemyHP["Randy"] = 1400;
		enemyHP["RandyShelter"] = 1400;
		enemyHP["Natasha"] = 2200;
		enemyHP["Murdoch"] = 1900;
		enemyHP["Teddy"] = 1100;
		enemyHP["Dean"] = 2200;
		enemyHP["Tbird"] = 1750;
		enemyHP["TheCenturion"] = 2000;
		enemyHP["Takeo"] = 2600;
		enemyHP["Sister1"] = 1200;
		enemyHP["Sister2"] = 1200;
		enemyHP["Tyler"] = 1700;
		enemyHP["TylerHeli"] = 2800;
		enemyHP["Yuudai"] = 2000;
		enemyHP["Cyra"] = 2000;
		enemyHP["TroyLawman"] = 1070;
		enemyHP["TroyShield"] = 850;
		enemyHP["UnholyGoalie"] = 3000;
		enemyHP["Ringo"] = 7000;
		enemyHP["ShogunMech"] = 6000;
		enemyHP["ShogunEndFight"] = 1000;
		// Only these ids have armor. GetEnemyArmor indexes directly, so any other id throws.
		enemyArmor = new Dictionary<string, int>();
		enemyArmor["3"] = 50;
		enemyArmor["3_2"] = 50;
		enemyArmor["7_3"] = 90;
		enemyArmor["7_5"] = 90;
		enemyArmor["7_6"] = 90;
		enemyArmor["8_3"] = 80;
		enemyArmor["11_2"] = 70;
		enemyArmor["12"] = 105;
		enemyArmor["13"] = 80;
		enemyArmor["14"] = 120;
		enemyArmor["17"] = 105;
		enemyArmor["20"] = 120;
		enemyArmor["23"] = 105;
		enemyArmor["23_2"] = 80;
		enemyArmor["24"] = 80;
		enemyArmor["24_2"] = 80;
		enemyArmor["29"] = 90;
		// For these bosses in two-player games, this factor replaces multiplayerHealthMultiplier.
		enemyHPMultiplier = new Dictionary<string, float>();
		enemyHPMultiplier["Sid"] = 1.35f;
		enemyHPMultiplier["Bob"] = 1.2f;
		enemyHPMultiplier["Dean"] = 1.1f;
		enemyHPMultiplier["Murdoch"] = 1.25f;
		bounties = new Dictionary<string, ScoreType>();
		bounties["1_3"] = ScoreType.SilverSkull;
		bounties["2"] = ScoreType.SilverSkull;
		bounties["2_2"] = ScoreType.SilverSkull;
		bounties["3"] = ScoreType.SilverSkull;
		bounties["3_2"] = ScoreType.SilverSkull;
		bounties["3_3"] = ScoreType.SilverSkull;
		bounties["4"] = ScoreType.SilverSkull;
		bounties["4_2"] = ScoreType.SilverSkull;
		bounties["7_3"] = ScoreType.SilverSkull;
		bounties["7_5"] = ScoreType.SilverSkull;
		bounties["7_6"] = ScoreType.SilverSkull;
		bounties["7_8"] = ScoreType.SilverSkull;
		bounties["8"] = ScoreType.SilverSkull;
		bounties["8_2"] = ScoreType.SilverSkull;
		bounties["8_3"] = ScoreType.SilverSkull;
		bounties["8_4"] = ScoreType.SilverSkull;
		bounties["10"] = ScoreType.SilverSkull;
		bounties["10_2"] = ScoreType.SilverSkull;
		bounties["11"] = ScoreType.SilverSkull;
		bounties["11_2"] = ScoreType.SilverSkull;
		bounties["12"] = ScoreType.SilverSkull;
		bounties["12_2"] = ScoreType.SilverSkull;
		bounties["13"] = ScoreType.SilverSkull;
		bounties["14"] = ScoreType.GoldSkull;
		bounties["16"] = ScoreType.SilverSkull;
		bounties["17"] = ScoreType.GoldSkull;
		bounties["18"] = ScoreType.SilverSkull;
		bounties["18_2"] = ScoreType.SilverSkull;
		bounties["19"] = ScoreType.None;
		bounties["20"] = ScoreType.GoldSkull;
		bounties["21"] = ScoreType.None;
		bounties["21_2"] = ScoreType.None;
		bounties["22"] = ScoreType.GoldSkull;
		bounties["22_2"] = ScoreType.SilverSkull;
		bounties["23"] = ScoreType.GoldSkull;
		bounties["23_2"] = ScoreType.GoldSkull;
		bounties["24"] = ScoreType.SilverSkull;
		bounties["24_2"] = ScoreType.SilverSkull;
		bounties["25"] = ScoreType.GoldSkull;
		bounties["25_2"] = ScoreType.GoldSkull;
		bounties["26"] = ScoreType.SilverSkull;
		bounties["26_2"] = ScoreType.SilverSkull;
		bounties["27"] = ScoreType.None;
		bounties["28"] = ScoreType.SilverSkull;
		bounties["29"] = ScoreType.GoldSkull;
		bounties["30"] = ScoreType.SilverSkull;
		bounties["31"] = ScoreType.GoldSkull;
		bounties["32"] = ScoreType.GoldSkull;
		bounties["33"] = ScoreType.GoldSkull;
		bounties["34"] = ScoreType.SilverSkull;
		bounties["35"] = ScoreType.None;
		bounties["36"] = ScoreType.SilverSkull;
		bounties["37"] = ScoreType.None;
		bounties["37_2"] = ScoreType.None;
		bounties["37_3"] = ScoreType.None;
		bounties["37_4"] = ScoreType.None;
		bounties["38"] = ScoreType.GoldSkull;
		bounties["39"] = ScoreType.GoldSkull;
		bounties["40"] = ScoreType.None;
		bounties["41"] = ScoreType.None;
		bounties["42"] = ScoreType.SilverSkull;
		bounties["43"] = ScoreType.GoldSkull;
		bounties["1000"] = ScoreType.SilverSkull;
		bounties["1000_2"] = ScoreType.SilverSkull;
		bounties["1000_3"] = ScoreType.GoldSkull;
		bounties["1000_4"] = ScoreType.GoldSkull;
		bounties["Sister1"] = ScoreType.None;
		bounties["Sister2"] = ScoreType.None;
		// Overrides for GetHitHeight; every other name gets 19.
		hitHeights = new Dictionary<string, int>();
		hitHeights["EnemyDog"] = 10;
		bonusScore = new Dictionary<Popup, int>();
		bonusScore[Popup.BarrelKick] = 750;
		bonusScore[Popup.KickShot] = 250;
		bonusScore[Popup.ExplosionKill] = 500;
		bonusScore[Popup.FireKill] = 250;
		bonusScore[Popup.HotSwap] = 3000;
		bonusScore[Popup.KickShaft] = 500;
		bonusScore[Popup.MeleeKill] = 2500;
	}
	
	/// <summary>
	/// Missing Popup kinds return 0 rather than throwing.
	/// </summary>
	public int GetBonusScore(Popup inPopup) {
		if (!bonusScore.ContainsKey(inPopup)) {
			return 0;
		}
		return bonusScore[inPopup];
	}
	
	/// <summary>
	/// Returns 19 for any name not in hitHeights, so only "EnemyDog" differs (10).
	/// </summary>
	public int GetHitHeight(string inName) {
		if (!hitHeights.ContainsKey(inName)) {
			return 19;
		}
		return hitHeights[inName];
	}
	
	/// <summary>
	/// The null check comes first because Dictionary.ContainsKey throws on a null key. Unknown or
	/// null names give -1.
	/// </summary>
	public int GetWeaponId(string inName) {
		if (inName == null || !weaponInfo.ContainsKey(inName)) {
			return -1;
		}
		return weaponInfo[inName].id;
	}
	
	/// <summary>
	/// Linear search over weaponInfo that returns the first name whose id matches, or null when
	/// none does.
	/// </summary>
	public string GetWeaponName(int inId) {
		foreach (KeyValuePair<string, WeaponInfo> pair in weaponInfo) {
			if (pair.Value.id == inId) {
				return pair.Key;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Throws for names without a WeaponInfo entry. Bullet weapons report the 999 default, and
	/// melee weapons report the count given to MeleeWeapon.
	/// </summary>
	public int GetWeaponAmmo(string inId) {
		return weaponInfo[inId].maxAmmo;
	}
	
	public bool GetWeaponAutomatic(string inId) {
		return weaponInfo[inId].automatic;
	}
	
	/// <summary>
	/// Melee weapons never call BulletWeapon, so they report the default 10.
	/// </summary>
	public int GetWeaponWidth(string inId) {
		return weaponInfo[inId].width;
	}
	
	/// <summary>
	/// Unlike the neighbouring getters, this one returns false for unknown names instead of
	/// throwing.
	/// </summary>
	public bool GetWeaponIsMelee(string inId) {
		if (!weaponInfo.ContainsKey(inId)) {
			return false;
		}
		return weaponInfo[inId].melee;
	}
	
	/// <summary>
	/// 0 when VoiceTrigger was never called for the weapon, otherwise area * 10 + level.
	/// </summary>
	public int GetWeaponPickupTrigger(string inId) {
		return weaponInfo[inId].pickupTrigger;
	}
	
	public int GetSwapWeaponStartFrame(string inId) {
		return weaponInfo[inId].swapStartFrame;
	}
	
	public int GetSwapWeaponSortingOrder(string inId) {
		return weaponInfo[inId].swapSortingOrder;
	}
	
	/// <summary>
	/// The time argument is passed straight into the weapon's StatFunction as its distance.
	/// Omitting it gives the value at distance 0.
	/// </summary>
	public int GetPlayerWeaponPower(string inName, int time = 0) {
		return playerWeaponPower[inName](time);
	}
	
	/// <summary>
	/// Goes id to name to formula. An unknown id yields a null name, which the dictionary indexer
	/// rejects with ArgumentNullException, and a name without a power entry throws
	/// KeyNotFoundException.
	/// </summary>
	public int GetPlayerWeaponIdPower(int inId, int time = 0) {
		return playerWeaponPower[GetWeaponName(inId)](time);
	}
	
	public bool HasPlayerWeaponPowerFunction(string inId) {
		return playerWeaponPower.ContainsKey(inId);
	}
	
	/// <summary>
	/// Hands back the delegate itself, so a caller can evaluate it later at several distances.
	/// Check HasPlayerWeaponPowerFunction first to avoid a throw.
	/// </summary>
	public StatFunction GetPlayerWeaponPowerFunction(string inId) {
		return playerWeaponPower[inId];
	}
	
	public int GetPlayerWeaponRate(string inId) {
		return playerWeaponRate[inId];
	}
	
	public int GetEnemyWeaponPower(string inId) {
		return enemyWeaponPower[inId];
	}
	
	/// <summary>
	/// Falls back to 0 for ids without a shake entry.
	/// </summary>
	public float GetPlayerWeaponShake(int inId) {
		if (playerWeaponShake.ContainsKey(inId)) {
			return playerWeaponShake[inId];
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Player 1 uses player1Character, and any other number uses player2Character. The key is
	/// "main" plus the character's ToString(), so it must match one of mainMamba, mainSawJaw or
	/// mainMowMan.
	/// </summary>
	public int GetPlayerWeaponMainKnockBack(int inPlayer, int time = 0) {
		Character heroCharacter = inPlayer == 1 ? main.gameData.player1Character : main.gameData.player2Character;
		return playerWeaponKnockBack["main" + heroCharacter.ToString()](time);
	}
	
	public int GetPlayerWeaponKnockBack(string inId, int time = 0) {
		return playerWeaponKnockBack[inId](time);
	}
	
	/// <summary>
	/// Kill counts indexed [area][level], five areas by five levels. The fifth row is all zeros.
	/// </summary>
	public readonly int[][] levelKillsStory = {
		new int[] {30, 50, 45, 55, 60},
		new int[] {40, 80, 30, 70, 60},
		new int[] {45, 50, 65, 42, 80},
		new int[] {48, 32, 82, 50, 99},
		new int[] {00, 00, 00, 00, 00}
	};
	public readonly int[][] levelKillsArcade = {
		new int[] {70, 90, 65, 60, 90},
		new int[] {55, 99, 30, 80, 85},
		new int[] {70, 60, 80, 60, 80},
		new int[] {85, 80, 70, 60, 99},
		new int[] {00, 00, 00, 00, 00}
	};
	
	/// <summary>
	/// Indexes are 0-based, and values outside 0..4 throw IndexOutOfRangeException.
	/// </summary>
	public int GetLevelKills(int inArea, int inLevel, bool inArcade) {
		if (inArcade) {
			return levelKillsArcade[inArea][inLevel];
		}
		return levelKillsStory[inArea][inLevel];
	}
	
	/// <summary>
	/// Same [area][level] layout as the kill tables. The class has no getter for it, so callers
	/// read the field directly.
	/// </summary>
	public readonly int[][] levelTime = {
		new int[] {190, 200, 200, 220, 260},
		new int[] {220, 280, 240, 300, 300},
		new int[] {270, 320, 280, 290, 480},
		new int[] {260, 280, 340, 360, 690},
		new int[] {600, 600, 600, 600, 600},
	};
	
	/// <summary>
	/// Same [area][level] layout, with every cell set to 1.
	/// </summary>
	public readonly int[][] reverbDefault = {
		new int[] {1, 1, 1, 1, 1},
		new int[] {1, 1, 1, 1, 1},
		new int[] {1, 1, 1, 1, 1},
		new int[] {1, 1, 1, 1, 1},
		new int[] {1, 1, 1, 1, 1},
	};
	
	/// <summary>
	/// Returns exactly 1 for two deaths or fewer. Past that, the loss grows with deaths and with
	/// inTime / 3600 and is capped when the modifier reaches 1.
	/// </summary>
	public float GetDynamicMultiplier(int inDeaths = 0, float inTime = 0f) {
		if (inDeaths <= 2) {
			return 1f;
		}
		// Example with 5 deaths and inTime 1800: 5 * 0.03 + 0.5 * 0.04 - 0 = 0.17, inside the
		// clamp.
		float modifier = Mathf.Clamp((inDeaths * dynamicHealthDeathsAdd) + ((inTime / 3600) * dynamicHealthTimeAdd) - dynamicHealthStartBuffer, 0, 1);
		// m * m * (1.5 - m) * 2 is 0 at m = 0 and 1 at m = 1. With m = 0.17 it is about 0.0769;
		// times 0.35 gives 0.973, or times 0.45 on easy gives 0.965. At m = 1 the result bottoms
		// out at 0.65, or 0.55 on easy.
		return 1f - ((modifier * modifier * (1.5f - modifier)) * 2 * (main.gameData.Difficulty == 0 ? dynamicHealthLossEasy : dynamicHealthLoss));
	}
	
	/// <summary>
	/// Default two-player HP factor, used for any enemy without its own entry in enemyHPMultiplier.
	/// </summary>
	public const float multiplayerHealthMultiplier = 1.3f;
	public const float easyModeHealthMultiplier = 0.95f;
	private const float dynamicHealthLoss = 0.35f;
	private const float dynamicHealthLossEasy = 0.45f;
	private const float dynamicHealthDeathsAdd = 0.03f;
	private const float dynamicHealthTimeAdd = 0.04f;
	private const float dynamicHealthStartBuffer = 0f;
	
	public int GetEnemyHP(string inId, bool inMultiplier = true) {
		// The scaling applies only with two players and inMultiplier set. Example: "Sid" becomes
		// 800 * 1.35 = 1080, while "1" becomes 30 * 1.3 = 39.
		if (main.gameData.Difficulty != 0) {// hard/normal mode
            if (main.gameData.players == 2 && inMultiplier) {
				if (enemyHPMultiplier.ContainsKey(inId)) {
					return (int)(enemyHP[inId] * enemyHPMultiplier[inId]);
				}
				return (int)(enemyHP[inId] * multiplayerHealthMultiplier);
            }
			return enemyHP[inId];
		}
		// Easy mode
		if (main.gameData.players == 2 && inMultiplier) {
			if (enemyHPMultiplier.ContainsKey(inId)) {
				return (int)(enemyHP[inId] * enemyHPMultiplier[inId] * easyModeHealthMultiplier);
			}
			return (int)(enemyHP[inId] * multiplayerHealthMultiplier * easyModeHealthMultiplier);
		}
		// Easy mode always applies 0.95, even with one player, and the float result is truncated.
		// For example, 30 becomes 28.
		return (int)(enemyHP[inId] * easyModeHealthMultiplier);
	}
	
	/// <summary>
	/// Only ids listed in enemyArmor are valid here.
	/// </summary>
	public int GetEnemyArmor(string inId) {
		return enemyArmor[inId];
	}
	
	/// <summary>
	/// An id with no entry gets BronzeSkull, while ids mapped to None explicitly get None.
	/// </summary>
	public ScoreType GetBountyValue(string inId) {
		if (!bounties.ContainsKey(inId)) {
			return ScoreType.BronzeSkull;
		}
		return bounties[inId];
	}
	
	/// <summary>
	/// Counts calls and returns true on every fourth one after a reset: calls one to three return
	/// false, and the fourth returns true and sets the count back to 0.
	/// </summary>
	public bool GetHealthPickup() {
		healthPickupNr++;
		if (healthPickupNr > 3) {
			healthPickupNr = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Restarts the four-call cycle, so the next true comes on the fourth call after this.
	/// </summary>
	public void ResetHealthPickup() {
		healthPickupNr = 0;
	}

	/// <summary>
	/// This class only stores these three flags and never reads or changes them.
	/// </summary>
	public bool DEV_simulateWaitBossIntro;
	public bool playBossIntro = false;
	public bool introPlayed=false;
	/// <summary>
	/// State for GetHealthPickup, starting at 0.
	/// </summary>
	int healthPickupNr;
	/// <summary>
	/// Null until SetBossVersion is called, so GetBossVersion can return null.
	/// </summary>
	string bossVersion;
	bool isBossLevel;
	
	public string GetBossVersion() {
		return bossVersion;
	}
	
	public void SetBossVersion(string inName) {
		bossVersion = inName;
	}
	
	/// <summary>
	/// Maps the stored boss version to a level name by exact string match. A null or unmatched
	/// version gives an empty string.
	/// </summary>
	public string GetBossLevel() {
		if(bossVersion=="Hoodlum") {
			return "1-5a_hoodlum";  
		}
		if(bossVersion=="UnholyGoalie") {
			return "2-5a_misconducts";  
		}
		if(bossVersion=="Heatseekers") {
			return "3-5a_heatseekers";  
		}
		if(bossVersion=="No1_Suspects") {
			return "4-5a_no1_suspects";  
		}
		if(bossVersion=="ShogunEndFight") {
			return "4-5b_no1_suspects";  
		}
		return "";
	}
	
	/// <summary>
	/// Plain stored flag, false until SetIsBossLevel sets it.
	/// </summary>
	public bool GetIsBossLevel() {
		return isBossLevel;
	}
	
	public void SetIsBossLevel(bool inVal) {
		isBossLevel = inVal;
	}
	/// <summary>
	/// Per-weapon record filled by chaining. Each setter changes this instance and returns it, so
	/// calls can be strung together in the constructor, and fields no setter touches keep the
	/// defaults below.
	/// </summary>
	private class WeaponInfo {
		public int id = -1;
		public bool melee = false;
		public bool automatic = false;
		/// <summary>
		/// The width and maxAmmo defaults survive for melee and bullet weapons respectively,
		/// because each builder sets only one of the two.
		/// </summary>
		public int width = 10;
		public int maxAmmo = 999;
		public int pickupTrigger;
		public int swapStartFrame = 9;
		public int swapSortingOrder = -1;
		public WeaponInfo(int id) {
			this.id = id;
		}
		/// <summary>
		/// Sets the ammo count and marks the weapon melee. It leaves automatic false and width at
		/// its default.
		/// </summary>
		public WeaponInfo MeleeWeapon(int ammo) {
			maxAmmo = ammo;
			melee = true;
			return this;
		}
		/// <summary>
		/// Records width and the automatic flag only, so maxAmmo stays 999.
		/// </summary>
		public WeaponInfo BulletWeapon(int width, bool automatic) {
			this.width = width;
			this.automatic = automatic;
			return this;
		}
		/// <summary>
		/// Packs area and level into one number. For example, VoiceTrigger(2, 4) stores 24.
		/// </summary>
		public WeaponInfo VoiceTrigger(int area, int level) {
			this.pickupTrigger = area * 10 + level;
			return this;
		}
		public WeaponInfo SwapStartFrame(int frame) {
			this.swapStartFrame = frame;
			return this;
		}
		public WeaponInfo SwapSortingOrder(int inNr) {
			this.swapSortingOrder = inNr;
			return this;
		}
	}
}
