/*
 * Offers resolution, CRT filter, vsync and frame-rate settings, plus a reset to defaults. The
 * const indices match the order of se, and ClickStart, ClickLeft and ClickRight dispatch on them.
 * Each toggle applies its setting, stores it in preferences, rewrites its label and redraws that
 * entry through UpdateSelection.
 */
using UnityEngine;

public class VideoMenu : MenuPage
{
	StandaloneCRTEffect CRT;

	/// <summary>
	/// Indices into se; changing the entry order in Init means changing these too.
	/// </summary>
	const int resolution = 0;
	const int filter = 1;
	const int vsync = 2;
	const int framerate = 3;
	const int setToDefault = 4;
	const int back = 5;

	public override void Init (Main inMain)
	{
		menuId = "VideoMenu";
		outlineEnabled = true;
		headlineString = inMain.gameText.GetString ("videoSettings");

		main = inMain;
		CRT = inMain.GetComponent<StandaloneCRTEffect> ();

		// Vsync reads as on only when the stored value is 1; a missing key reads as off.
		se = new string[]{inMain.gameText.GetString ("resolution"), inMain.gameText.GetString ("crtFilter") + ": " + inMain.gameText.GetString (CRT.enabled ? "on" : "off"), inMain.gameText.GetString ("vsync") + ": " + inMain.gameText.GetString (inMain.preferences.HasKey ("vsync") && inMain.preferences.GetInt ("vsync") == 1 ? "on" : "off"), inMain.gameText.GetString ("framerate") + ": " + GetFrameRate (), inMain.gameText.GetString ("setToDefault"), inMain.gameText.GetString ("back") };

		base.Init (inMain);
	}

	string GetFrameRate ()
	{
		// No fps key means automatic; a stored 30 shows 30, and any other value shows 60.
		return PlayerPrefs.HasKey ("fps") ? (PlayerPrefs.GetInt ("fps") == 30 ? "30 " :  "60 ") + main.gameText.GetString ("fps") : main.gameText.GetString ("auto");
	}

	public override bool ClickStart (int player, int button)
	{
		if (InputDenied (player) || button != 0) {
			return false;
		}
		
		if (sf == filter) {
			ToggleCRT ();
			return true;
		} else if (sf == resolution) {
			// Resolution opens its own submenu and has no left or right behaviour.
			mainMenu.AddSubMenu (new ResolutionMenu (0));
			return true;
		} else if (sf == vsync) {
			ToggleVsync ();
			return true;
		} else if (sf == framerate) {
			ToggleFrameRate ();
			return true;
		} else if (sf == setToDefault) {
			SetToDefault ();
			return true;
		} else if (sf == back) {
			ClickBack (player);
			return true;
		}
		return false;
	}

	public override bool ClickRight (int player)
	{
		if (InputDenied (player)) {
			return false;
		}
		
		// Left and right act only on the three toggles; the other entries return false.
		if (sf == filter) {
			snd.PlayMenuSound (mainMenu.selectSound);
			ToggleCRT ();
			return true;
		} else if (sf == vsync) {
			snd.PlayMenuSound (mainMenu.selectSound);
			ToggleVsync ();
			return true;
		} else if (sf == framerate) {
			snd.PlayMenuSound (mainMenu.selectSound);
			ToggleFrameRate (1);
			return true;
		}
		return false;
	}

	public override bool ClickLeft (int player)
	{
		if (InputDenied (player)) {
			return false;
		}
		
		if (sf == filter) {
			snd.PlayMenuSound (mainMenu.selectSound);
			ToggleCRT ();
			return true;
		} else if (sf == vsync) {
			snd.PlayMenuSound (mainMenu.selectSound);
			ToggleVsync ();
			return true;
		} else if (sf == framerate) {
			snd.PlayMenuSound (mainMenu.selectSound);
			ToggleFrameRate (-1);
			return true;
		}
		return false;
	}

	void ToggleVsync ()
	{
		// A missing key counts as off, so the first toggle turns vsync on.
		if (main.preferences.HasKey ("vsync") && main.preferences.GetInt ("vsync") == 1) {
			QualitySettings.vSyncCount = 0;
			preferences.SetInt("vsync", 0);
		} else {
			QualitySettings.vSyncCount = 1;
			preferences.SetInt("vsync", 1);
		}
		se [vsync] = main.gameText.GetString ("vsync") + ": " + main.gameText.GetString (main.preferences.GetInt ("vsync") == 1 ? "on" : "off");

		UpdateSelection (vsync);
	}

	void ToggleFrameRate (int inDir = 1)
	{
		// Forward cycles auto, 60, 30, auto; backward cycles auto, 30, 60, auto. Auto deletes the
		// key and passes 0 to SetFPS.
		if (inDir == 1) {
			if (!main.preferences.HasKey ("fps")) {
				main.preferences.SetInt ("fps", 60);
				main.SetFPS (60);
			} else if (main.preferences.GetInt ("fps") == 60) {
				main.preferences.SetInt ("fps", 30);
				main.SetFPS (30);
			} else {
				main.preferences.DeleteKey ("fps");
				main.SetFPS (0);
			}
		} else {
			if (!main.preferences.HasKey ("fps")) {
				main.preferences.SetInt ("fps", 30);
				main.SetFPS (30);
			} else if (main.preferences.GetInt ("fps") == 30) {
				main.preferences.SetInt ("fps", 60);
				main.SetFPS (60);
			} else {
				main.preferences.DeleteKey ("fps");
				main.SetFPS (0);
			}
		}
		se [framerate] = main.gameText.GetString ("framerate") + ": " + GetFrameRate (); 

		UpdateSelection (framerate);
	}

	void ToggleCRT ()
	{
		// Flips the filter; turning it on also opens a performance warning message.
		SetCRT (!CRT.enabled);
		if (CRT.enabled) {
			mainMenu.AddSubMenu (new MessageMenu (main.gameText.GetString ("performanceWarning"), null, controller));
		}
	}

	void SetCRT (bool inVal)
	{
		CRT.enabled = inVal;
		se [filter] = main.gameText.GetString ("crtFilter") + ": " + main.gameText.GetString (CRT.enabled ? "on" : "off");

		UpdateSelection (filter);
		// Stored as 1 or 0 after the label is redrawn.
		preferences.SetInt ("crtEnabled", CRT.enabled ? 1 : 0);
	}

	void SetToDefault ()
	{
		// Defaults are filter off, vsync off stored as 0, and frame rate auto with the key
		// removed.
		SetCRT (false);
		QualitySettings.vSyncCount = 0;
		preferences.SetInt ("vsync", 0);
		se [vsync] = main.gameText.GetString ("vsync") + ": " + main.gameText.GetString (main.preferences.GetInt ("vsync") == 1 ? "on" : "off");
		UpdateSelection (vsync);

		main.preferences.DeleteKey ("fps");
		main.SetFPS (0);
		se [framerate] = main.gameText.GetString ("framerate") + ": " + GetFrameRate (); 
		UpdateSelection (framerate);
	}


	public override bool ClickBack (int player)
	{
		if (InputDenied (player))
			return false;

		Resume ();
		return true;
	}
}
