/*
 * Waits while level sound clips load, then completes the main menu's resume once the load manager
 * reports them loaded; the gamepad start button is ignored.
 */
using UnityEngine;

public class LoadingResources : MenuPage
{
	public override void Init(Main inMain)
	{
		menuId = "LoadingResources";
		outlineEnabled = true;
		headlineVer = 0;
		headlineString = inMain.gameText.GetString("loadingResources");
		subheading = new string[1] { inMain.gameText.GetString("pleaseWait") };
		base.Init(inMain);
	}

	public override void Update(bool inUpdateControls)
	{
		if (main.loadManager.IsLevelClipsLoaded())
		{
			mainMenu.CompleteResume();
		}
	}

	public override bool ClickGamepadStart(int player)
	{
		return false;
	}
}
