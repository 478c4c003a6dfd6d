/*
 * Single-button message page. The constructor takes the headline, optional subheading lines and
 * the controller, and Init adds one OK entry. Choosing OK or pressing back closes the page through
 * Resume.
 */
using UnityEngine;

public class MessageMenu : MenuPage
{
	public MessageMenu(string inMessage, string[] inSubheading = null, int inController = 1)
	{
		headlineString = inMessage;
		subheading = inSubheading;
		controller = inController;
	}

	public override void Init(Main inMain)
	{
		menuId = "MessageMenu";
		outlineEnabled = true;
		headlineVer = 2;
		se = new string[1] { inMain.gameText.GetString("ok") };
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		// Only button 0 confirms; other buttons are ignored.
		if (InputDenied(player) || button != 0)
		{
			return false;
		}
		ClickBack(player);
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
