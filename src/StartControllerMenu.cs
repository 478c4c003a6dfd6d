/*
 * Overlay asking for a controller, raised 1200 in draw order. It closes once any controller is
 * available or on start or back. An optional host page keeps updating beneath it every frame.
 */
using UnityEngine;

public class StartControllerMenu : MenuPage
{
	private bool reactivateSkull;

	private MenuPage host;

	public StartControllerMenu(MenuPage inHost = null)
	{
		host = inHost;
	}

	public override void Init(Main inMain)
	{
		menuId = "ConnectControllerMenu";
		orderOffset += 1200;
		requestController = false;
		outlineEnabled = true;
		headlineVer = 2;
		headlineString = inMain.gameText.GetString("connectController");
		base.Init(inMain);
		headline.SetPosY(headline.y + 15f);
	}

	public override void Update(bool inUpdateControls)
	{
		if (host != null)
		{
			host.Update(inUpdateControls);
		}
		// The controller check runs only when controls are being updated in this frame.
		if (inUpdateControls && main.gamepad.AvailableControllerCount(false) > 0)
		{
			Resume();
		}
	}

	public override void Kill()
	{
		host = null;
		if (reactivateSkull && mainMenu.selectorSkull != null)
		{
			mainMenu.selectorSkull.SetActive(true);
		}
		base.Kill();
	}

	public override bool ClickStart(int player, int button)
	{
		Resume();
		return true;
	}

	public override bool ClickBack(int player)
	{
		Resume();
		return true;
	}
}
