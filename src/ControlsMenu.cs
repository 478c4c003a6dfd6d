/*
 * Lists control-configuration submenus, several of them included only in some setups, so their
 * positions vary. Init counts the enabled entries, sizes se to match and records the index of each
 * entry it includes. Absent entries keep -1. ClickStart compares the selection with those recorded
 * positions to open the matching submenu.
 */
using UnityEngine;

public class ControlsMenu : MenuPage
{
	private int touch1Pos = -1;

	private int hotkey1Pos = -1;

	private int hotkey2Pos = -1;

	private int gamepad1Pos = -1;

	private int gamepad2Pos = -1;

	public override void Init(Main inMain)
	{
		menuId = "ControlsMenu";
		outlineEnabled = true;
		headlineString = inMain.gameText.GetString("controls");
		// The touch entry appears when touch buttons are active or player 1 uses touch
		// iconography.
		bool flag = inMain.touchButtons.active || inMain.gfx.GetUsesIconography(1) == IconographyType.Touch;
		bool flag2 = true;
		// Second-player entries appear in two-player games or when slotId is -1.
		bool flag3 = inMain.gameData.players == 2 || inMain.gameData.slotId == -1;
		bool flag4 = true;
		bool flag5 = inMain.gameData.players == 2 || inMain.gameData.slotId == -1;
		// The base count of 2 covers maneuvers, always at index 0, and back, always last.
		int num = 2;
		if (flag)
		{
			num++;
		}
		if (flag2)
		{
			num++;
		}
		if (flag3)
		{
			num++;
		}
		if (flag4)
		{
			num++;
		}
		if (flag5)
		{
			num++;
		}
		se = new string[num];
		int num2 = 0;
		se[num2] = inMain.gameText.GetString("maneuvers");
		num2++;
		if (flag)
		{
			touch1Pos = num2++;
			se[touch1Pos] = inMain.gameText.GetString("p1touch");
		}
		if (flag2)
		{
			hotkey1Pos = num2++;
			se[hotkey1Pos] = inMain.gameText.GetString("p1keyboard");
		}
		if (flag3)
		{
			hotkey2Pos = num2++;
			se[hotkey2Pos] = inMain.gameText.GetString("p2keyboard");
		}
		if (flag4)
		{
			gamepad1Pos = num2++;
			se[gamepad1Pos] = inMain.gameText.GetString("p1gamepad");
		}
		if (flag5)
		{
			gamepad2Pos = num2++;
			se[gamepad2Pos] = inMain.gameText.GetString("p2gamepad");
		}
		se[num2++] = inMain.gameText.GetString("back");
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0)
		{
			return false;
		}
		if (sf == 0)
		{
			mainMenu.AddSubMenu(new ManeuversMenu(true));
			return true;
		}
		if (sf == touch1Pos)
		{
			mainMenu.AddSubMenu(new TouchMenu());
			return true;
		}
		if (sf == hotkey1Pos)
		{
			mainMenu.AddSubMenu(new HotkeysMenu(1));
			return true;
		}
		if (sf == hotkey2Pos)
		{
			mainMenu.AddSubMenu(new HotkeysMenu(2));
			return true;
		}
		if (sf == gamepad1Pos)
		{
			if (main.gamepad.GetPlayerHasController(0))
			{
				// If player 1's buttons are shown as touch icons, the iconography switches to
				// gamepad before the gamepad menu opens.
				if (gfx.controllerButtonsVersion[0] == "ButtonsTouch")
				{
					main.gfx.SetUsesIconography(1, IconographyType.Gamepad);
				}
				mainMenu.AddSubMenu(new GamePadMenu(1, 0));
			}
			else
			{
				// With no controller for this player, a connect-controller page opens instead.
				mainMenu.AddSubMenu(new ConnectController(false));
			}
			return true;
		}
		if (sf == gamepad2Pos)
		{
			if (main.gamepad.GetPlayerHasController(1))
			{
				if (gfx.controllerButtonsVersion[1] == "ButtonsTouch")
				{
					main.gfx.SetUsesIconography(2, IconographyType.Gamepad);
				}
				mainMenu.AddSubMenu(new GamePadMenu(2, 0));
			}
			else
			{
				mainMenu.AddSubMenu(new ConnectController2(false));
			}
			return true;
		}
		// Back is found by position because it is always the final slot.
		if (sf == se.Length - 1)
		{
			ClickBack(player);
			return true;
		}
		return false;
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
