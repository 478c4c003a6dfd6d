/*
 * Overlay telling the user they signed out, offering sign in or exit to the menu. The sign-in
 * result is ignored here. The page closes only when storage starts successfully.
 */
using UnityEngine;

public class UserSignedOut : MenuPage
{
	private int timer;

	public override void Init(Main inMain)
	{
		menuId = "UserSignedOut";
		orderOffset += 1200;
		outlineEnabled = true;
		headlineVer = 0;
		headlineString = inMain.gameText.GetString("signedoutMessage");
		subheading = new string[1] { inMain.gameText.GetString("signBackIn") };
		se = new string[2]
		{
			inMain.gameText.GetString("signIn"),
			inMain.gameText.GetString("exitToMenu")
		};
		controller = 1;
		base.Init(inMain);
	}

	public override void UserSignIn(bool success)
	{
	}

	public override void Update(bool inUpdateControls)
	{
		timer++;
		base.Update(inUpdateControls);
	}

	public override void StorageInitiated(bool success)
	{
		if (success)
		{
			Resume();
		}
	}

	public override bool ClickStart(int player, int button)
	{
		// Start is ignored until timer, counted per update, reaches 30.
		if (InputDenied(player) || button != 0 || timer < 30)
		{
			return false;
		}
		if (sf == 0)
		{
			// The sign-in entry accepts the press but takes no further action here.
			return true;
		}
		if (sf == 1)
		{
			// Exit resets a running game, or opens the main menu when no game exists.
			if (main.game != null)
			{
				main.game.ForceResetGame();
			}
			else
			{
				main.StartMainMenu();
			}
			return true;
		}
		return false;
	}

	public override void Kill()
	{
		base.Kill();
	}

	public override bool ClickGamepadStart(int player)
	{
		return false;
	}
}
