/*
 * Waits for one gamepad button, hands it to the owning GamePadMenu through AssignButton, then
 * closes. Capture starts only after ClickStartRelease sets active. An exit press only sets the
 * cancel flag, and Update acts on that flag, so confirming and cancelling both run in Update's
 * per-frame flow.
 */
using UnityEngine;

public class SelectButtonMenu : MenuPage
{
	GamePadMenu gamePadMenu;
	int player;
	bool active;
	bool cancel;


	public SelectButtonMenu (GamePadMenu inGamepadMenu, string inHeadline, int inPlayer)
	{
		gamePadMenu = inGamepadMenu;
		headlineString = inHeadline;
		player = inPlayer;
	}

	public override void Init (Main inMain)
	{
		menuId = "SelectButtonMenu";
		outlineEnabled = true;

		headlineVer = 2;
		subheading = new string[]{inMain.gameText.GetString ("pressbuttontoassign")};

		base.Init (inMain);
	}

	public override void Update (bool inUpdateControls)
	{
		if (!inUpdateControls)
			return;

		// Until the confirm that opened this page is released, nothing is captured; only a pending
		// cancel can close it.
		if (!active) {
			if (cancel) {
				Cancel ();
			}
			return;
		}
	
		string button;
		// With controller 0, both bool arguments are tried: first player != 1 here, then player ==
		// 1 below.
		if (controller == 0) {
			button = main.gamepad.DoCheckButtons (player != 1);
			if (button != "") {
				// Start and Back cancel instead of being assigned, unless that pad's layout is
				// ButtonsUnknown.
				if (gfx.controllerButtonsVersion [player == 1 ? 1 : 0] != "ButtonsUnknown") {
					if (button == "Start" || button == "Back") {
						Cancel ();
						return;
					}
				}
				snd.PlayMenuSound (mainMenu.startSound);
				gamePadMenu.AssignButton (button);
				Resume ();
				return;
			}
		}

		button = main.gamepad.DoCheckButtons (player == 1);
		if (button == "") {
			// A true DoExit result clears the pending cancel, so Cancel runs only when each DoExit
			// call made here returns false.
			if (controller <= 1) {
				if (main.gamepad.DoExit (true)) {
					cancel = false;
				}
			}
			if (controller == 0 || controller == 2) {
				if (main.gamepad.DoExit (false)) {
					cancel = false;
				}
			}

			if (cancel) {
				Cancel ();
			}
			return;
		}

		if (gfx.controllerButtonsVersion [player == 1 ? 0 : 1] != "ButtonsUnknown") {
			if (button == "Start" || button == "Back") {
				Cancel ();
				return;
			}
		}

		snd.PlayMenuSound (mainMenu.startSound);
		gamePadMenu.AssignButton (button);
		Resume ();
	}

	public void Cancel()
	{
		Resume ();
	}


	public override bool ClickStartRelease(int inPlayer, int button)
	{
		// With controller 0 a release from any player is accepted; otherwise only this page's
		// player counts.
		if ((player != inPlayer && controller != 0) || button != 0)
			return false;

		active = true;
		return true;
	}

	public override bool ClickExit(int player)
	{
		if (InputDenied (player))
			return false;

		cancel = true;
		return true;
	}
}
