using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Developer page of cheats and switches; each private int holds the row index of its entry, and -1
/// means the row is not on the page.
/// </summary>
public class DebugMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.menuId = "DebugMenu";
		this.main = inMain;
		this.outlineEnabled = true;
		this.headlineString = "developer menu";
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		if (this.InputDenied(player) || button != 0)
		{
			return false;
		}
		// Rows are told apart by comparing the selected index with the stored row indexes, so a
		// row left at -1 is never matched.
		if (this.sf == this.godMode)
		{
			this.main.game.ToggleGodMode();
			return true;
		}
		if (this.sf == this.checkpoint)
		{
			if (this.main.game.CheatToNextCheckpoint())
			{
				this.mainMenu.CompleteResume();
			}
			return true;
		}
		if (this.sf == this.boss)
		{
			if (this.main.game.CheatToBounty())
			{
				this.mainMenu.CompleteResume();
			}
			return true;
		}
		if (this.sf == this.completeLevel)
		{
			// The reference to main is kept in a local before CompleteResume runs, then used to
			// finish the level.
			Main main = this.main;
			this.mainMenu.CompleteResume();
			main.game.StartLevelDone();
			return true;
		}
		if (this.sf == this.levelselect)
		{
			this.main.StartDevLevelList();
			this.mainMenu.Unload();
			return true;
		}
		if (this.sf == this.cinematic)
		{
			this.mainMenu.AddSubMenu(new CinematicMenu(), true);
			return true;
		}
		if (this.sf == this.renderInfo)
		{
			this.mainMenu.AddSubMenu(new RenderInfoMenu(), true);
			return true;
		}
		// Path and difficulty rows change only with left or right, so confirming them does
		// nothing.
		if (this.sf == this.levelpath)
		{
			return false;
		}
		if (this.sf == this.clearLog)
		{
			Debug.ClearDeveloperConsole();
			return true;
		}
		if (this.sf == this.achievements)
		{
			this.mainMenu.AddSubMenu(new AchievementMenu(), true);
			return true;
		}
		if (this.sf == this.difficulty)
		{
			return false;
		}
		if (this.sf == this.startWeapon)
		{
			// Steps to the next of 26 weapon ids and wraps to 0, e.g. id 25 becomes 0.
			int weaponId = this.main.gameValues.GetWeaponId(this.main.gameData.startWeapon);
			weaponId = (weaponId + 1) % 26;
			this.main.gameData.startWeapon = this.main.gameValues.GetWeaponName(weaponId);
			this.UpdateWeaponString();
			base.UpdateSelection(this.startWeapon);
			return false;
		}
		// Any row not matched above, such as a back row, acts like the back button.
		this.ClickBack(player);
		return true;
	}

	public override bool ClickBack(int player)
	{
		if (this.InputDenied(player))
		{
			return false;
		}
		base.Resume();
		return true;
	}

	public override bool ClickRight(int player)
	{
		if (this.sf == this.levelpath)
		{
			this.UpdatePathString();
			base.UpdateSelection(this.levelpath);
			return true;
		}
		if (this.sf == this.difficulty)
		{
			// Difficulty cycles through 0 to 3 in both directions, e.g. right on 3 gives 0 and
			// left on 0 gives 3.
			if (this.main.gameData.Difficulty >= 3)
			{
				this.main.gameData.Difficulty = 0;
			}
			else
			{
				this.main.gameData.Difficulty++;
			}
			this.UpdateDifficultyString();
			base.UpdateSelection(this.difficulty);
			return true;
		}
		return base.ClickRight(player);
	}

	public override bool ClickLeft(int player)
	{
		if (this.sf == this.levelpath)
		{
			this.UpdatePathString();
			base.UpdateSelection(this.levelpath);
			return true;
		}
		if (this.sf == this.difficulty)
		{
			if (this.main.gameData.Difficulty <= 0)
			{
				this.main.gameData.Difficulty = 3;
			}
			else
			{
				this.main.gameData.Difficulty--;
			}
			this.UpdateDifficultyString();
			base.UpdateSelection(this.difficulty);
			return true;
		}
		return base.ClickLeft(player);
	}

	public void UpdatePathString()
	{
		this.se[this.levelpath] = "path: ";
	}

	public void UpdateWeaponString()
	{
		this.se[this.startWeapon] = "start weapon: ";
		// The "maingun" start weapon is shown as off.
		if (this.main.gameData.startWeapon == "maingun")
		{
			this.se[this.startWeapon] += this.main.gameText.GetString("off");
			return;
		}
		// Line breaks in weapon names are turned into spaces so the label stays on one line.
		this.se[this.startWeapon] += this.main.gameText.GetWeaponName(this.main.gameData.startWeapon).Replace("\n", " ");
	}

	public void UpdateDifficultyString()
	{
		this.se[this.difficulty] = "difficulty: " + this.main.gameText.GetString("difficulty" + this.main.gameData.Difficulty);
	}

	private int godMode = -1;

	private int checkpoint = -1;

	private int boss = -1;

	private int completeLevel = -1;

	private int cinematic = -1;

	private int levelpath = -1;

	private int levelselect = -1;

	private int renderInfo = -1;

	private int clearLog = -1;

	private int achievements = -1;

	private int difficulty = -1;

	private int startWeapon = -1;
}
