/*
 * Captures one key for HotkeysMenu. ClickAnykey records the first pressed key, and the next Update
 * passes it to AssignKey, plays the confirm sound and closes the page.
 */
using UnityEngine;

public class SelectKeyMenu : MenuPage
{
	HotkeysMenu hotkeysMenu;
	bool keyAssigned;
	KeyCode assignedKey;


	public SelectKeyMenu (HotkeysMenu inHotkeysMenu, string inHeadline)
	{
		hotkeysMenu = inHotkeysMenu;
		headlineString = inHeadline;
	}

	public override void Init (Main inMain)
	{
		menuId = "SelectKeyMenu";
		outlineEnabled = true;

		headlineVer = 2;
		subheading = new string[]{inMain.gameText.GetString ("presskeytoassign")};

		base.Init (inMain);
	}

	public override void Update (bool inUpdateControls)
	{
		if (keyAssigned) {
			hotkeysMenu.AssignKey (assignedKey);
			snd.PlayMenuSound (mainMenu.startSound);
			Resume ();
			return;
		}
	}

	public override bool ClickAnykey ()
	{
		// Backspace closes without assigning, so it cannot be bound here.
		if (Input.GetKeyDown (KeyCode.Backspace)) {
			ClickExit (1);
			return true;
		}

        //check if it's a joystick button, they are allowed to pass here
		for (int i = 0; i < 20; i++) {
			if (Input.GetKeyDown ((KeyCode)System.Enum.Parse (typeof(KeyCode), "JoystickButton" + i))) {
				return false;
			}
		}

		// KeyCode values are tried in enum order, and the first one down this frame wins.
		foreach (KeyCode kCode in System.Enum.GetValues(typeof(KeyCode)))
			if (Input.GetKeyDown (kCode)) {
				keyAssigned = true;
				assignedKey = kCode;
				return true;
			}

		return false;
	}

	/// <summary>
	/// Ignores the player argument and closes without touching hotkeysMenu.
	/// </summary>
	public override bool ClickExit(int player)
	{
		Resume ();
		return true;
	}
}
