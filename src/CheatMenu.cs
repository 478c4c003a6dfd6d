/*
 * Presents story-mode cheats (god mode, unlimited ammo, hidden HUD and a start weapon), all stored
 * on the game data. Init gives each entry the next slot index in order and builds its label
 * through UpdateSelectionString. UpdateSelection calls that same method before the base refresh,
 * so a label is rebuilt from the flag it shows. Left and right cycle the start weapon through a
 * fixed list and wrap at both ends. On Kill, a non-default start weapon picked while a game is
 * active has its level clips queued and loaded.
 */
using UnityEngine;

public class CheatMenu : MenuPage
{
	/// <summary>
	/// Slot indices into se; -1 means the entry is absent, and no selection index matches it.
	/// </summary>
	private int godMode = -1;

	private int ammo = -1;

	private int hud = -1;

	private int startWeapon = -1;

	private int back = -1;

	private readonly string[] cheatWeapons = new string[11]
	{
		"maingun", "sawedoff", "flamer", "minigun", "howitzer", "grenadelauncher", "blaster", "gatlinglaser", "stratocaster", "katanamono",
		"wallgun"
	};

	public override void Init(Main inMain)
	{
		menuId = "CheatMenu";
		main = inMain;
		outlineEnabled = true;
		headlineString = main.gameText.GetString("cheatMenu");
		subheading = new string[1] { main.gameText.GetString("storyModeOnly") };
		subheadingVer = 2;
		menuSubSeperation = 9;
		// Each entry takes the next index, giving 0 god mode, 1 ammo, 2 HUD, 3 start weapon and 4
		// back, so se gets exactly num slots.
		int num = 0;
		godMode = num++;
		ammo = num++;
		hud = num++;
		menuMinWidth = 302;
		startWeapon = num++;
		back = num++;
		se = new string[num];
		if (godMode != -1)
		{
			UpdateSelectionString(godMode);
		}
		if (ammo != -1)
		{
			UpdateSelectionString(ammo);
		}
		if (hud != -1)
		{
			UpdateSelectionString(hud);
		}
		if (startWeapon != -1)
		{
			UpdateSelectionString(startWeapon);
		}
		if (back != -1)
		{
			se[back] = main.gameText.GetString("back");
		}
		base.Init(inMain);
	}

	private void UpdateSelectionString(int inIndex)
	{
		if (inIndex == godMode)
		{
			se[godMode] = main.gameText.GetString("godmode") + ": " + main.gameText.GetString(main.gameData.godMode ? "on" : "off");
		}
		if (inIndex == ammo)
		{
			se[ammo] = main.gameText.GetString("unlimitedAmmo") + ": " + main.gameText.GetString(main.gameData.unlimitedAmmo ? "on" : "off");
		}
		if (inIndex == hud)
		{
			se[hud] = main.gameText.GetString("hideHud") + ": " + main.gameText.GetString(main.gameData.HideHud ? "on" : "off");
		}
		if (inIndex == startWeapon)
		{
			// The label reads "off" for "maingun", the first weapon in the list; other names have
			// line breaks replaced by spaces so the label stays on one line.
			se[startWeapon] = main.gameText.GetString("startWeapon") + ": " + ((!(main.gameData.startWeapon == "maingun")) ? main.gameText.GetWeaponName(main.gameData.startWeapon).Replace("\n", " ") : main.gameText.GetString("off"));
		}
	}

	protected override void UpdateSelection(int inIndex)
	{
		UpdateSelectionString(inIndex);
		base.UpdateSelection(inIndex);
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0)
		{
			return false;
		}
		if (sf == godMode)
		{
			main.gameData.godMode = !main.gameData.godMode;
			UpdateSelection(sf);
			// CheckCheatEnabled runs after every toggle so the game data re-evaluates its cheat
			// state.
			main.gameData.CheckCheatEnabled();
			return true;
		}
		if (sf == ammo)
		{
			main.gameData.unlimitedAmmo = !main.gameData.unlimitedAmmo;
			UpdateSelection(sf);
			main.gameData.CheckCheatEnabled();
			return true;
		}
		if (sf == hud)
		{
			main.gameData.HideHud = !main.gameData.HideHud;
			UpdateSelection(sf);
			main.gameData.CheckCheatEnabled();
			return true;
		}
		if (sf == startWeapon)
		{
			// Start on the weapon entry advances the weapon like a right press.
			ClickRight(player);
			return false;
		}
		ClickBack(player);
		return true;
	}

	public override bool ClickLeftRelease(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == startWeapon)
		{
			int num = GetListId(main.gameData.startWeapon);
			// Adding the length first keeps the value non-negative: from index 0 it gives (11 + 0
			// - 1) % 11 = 10, the last weapon.
			num = (cheatWeapons.Length + num - 1) % cheatWeapons.Length;
			main.gameData.startWeapon = cheatWeapons[num];
			UpdateSelection(startWeapon);
			return false;
		}
		return base.ClickLeftRelease(player);
	}

	public override bool ClickRight(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == startWeapon)
		{
			int num = GetListId(main.gameData.startWeapon);
			// From the last index, 10, it gives (10 + 1) % 11 = 0, back to "maingun".
			num = (num + 1) % cheatWeapons.Length;
			main.gameData.startWeapon = cheatWeapons[num];
			UpdateSelection(startWeapon);
			return false;
		}
		return base.ClickRight(player);
	}

	/// <summary>
	/// Returns the weapon's position, or 0 when the name is not in the list, so an unknown weapon
	/// steps as if it were "maingun".
	/// </summary>
	public int GetListId(string inWeaponName)
	{
		for (int i = 0; i < cheatWeapons.Length; i++)
		{
			if (inWeaponName == cheatWeapons[i])
			{
				return i;
			}
		}
		return 0;
	}

	public override void Kill()
	{
		// Weapon clips are queued only when a game exists and is active.
		if (main.gameData.startWeapon != "maingun" && main.game != null && main.game.IsActive())
		{
			main.snd.AddLevelClipsFromId(main.gameData.startWeapon);
			main.loadManager.StartLoadLevelClipBundles();
		}
		base.Kill();
	}

	public override bool ClickBack(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		Resume();
		return true;
	}
}
