/*
 * Blocking loading page raised 1200 in draw order while storage starts up; start buttons do
 * nothing. When storage starts it closes; on failure it resets the running game, or opens the main
 * menu if there is none.
 */
using UnityEngine;

public class StorageDisconnected : MenuPage
{
	public override void Init(Main inMain)
	{
		menuId = "StorageDisconnected";
		orderOffset += 1200;
		outlineEnabled = true;
		headlineVer = 0;
		headlineString = inMain.gameText.GetString("loading");
		controller = 1;
		base.Init(inMain);
	}

	public override void Update(bool inUpdateControls)
	{
		time++;
		base.Update(inUpdateControls);
	}

	public override void StorageInitiated(bool success)
	{
		// Failure with no game in progress falls through to the main menu.
		if (success)
		{
			Resume();
		}
		else if (main.game != null)
		{
			main.game.ForceResetGame();
		}
		else
		{
			main.StartMainMenu();
		}
	}

	public override bool ClickStart(int player, int button)
	{
		return false;
	}

	public override bool ClickGamepadStart(int player)
	{
		return false;
	}
}
