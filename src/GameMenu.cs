/*
 * Game settings page: each entry of se is a localized label with its current value, and the click
 * handlers change the setting through small setters. Each setter updates the setting, redraws that
 * row through UpdateSelection and stores the value in preferences. Start cycles a value and wraps
 * around, while Right and Left step it and stop at the ends. Init must run first, because it sets
 * main and fills se before base.Init.
 */
using UnityEngine;

public class GameMenu : MenuPage
{
    /// <summary>
    /// Camera shake in percent, kept within 0 to 500. Init reads it from gfx.cameraShake, so 0.75
    /// becomes 75, with the int cast truncating any fraction.
    /// </summary>
    private int cameraShake = 100;

	/// <summary>
	/// Row indices into se, compared against sf. filter is -1, so it has no entry in se.
	/// </summary>
	private const int cover		= 0;
	private const int shake		= 1;
	private const int subtitles	= 2;
	private const int gore		= 3;

	private const int filter	= -1;

	private const int setDefault= 4;
	private const int back		= 5;


	public override void Init(Main inMain)
	{
		menuId					= "GameMenu";
		outlineEnabled			= true;
		headlineString			= inMain.gameText.GetString("gameSettings");
		
		cameraShake				= (int)(inMain.gfx.cameraShake*100);
		
		// Six entries, indexed by the constants above.
		se						= new string[6];
		
		main					= inMain;

		se[cover]     = main.gameText.GetString("autoCover")+    ": "+inMain.gameText.GetString(inMain.gameData.GetAutoControl() ? "on" : "off");
		se[subtitles] = main.gameText.GetString("subtitles")+    ": "+inMain.gameText.GetString(inMain.gameText.subtitles ? "on" : "off");
		se[shake]     = main.gameText.GetString("cameraShake")+  ": "+cameraShake+"%";
		se[gore]	  = GetGoreString();

		se[setDefault]= main.gameText.GetString("setToDefault");
		se[back]      = main.gameText.GetString("back");

		// base.Init runs last, after main is set and every se entry is filled.
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player)) return false;

		if (button != 0) return false;

		switch (sf)
		{
            // Start raises the value by a step that grows with it and wraps from 500 to 0. For
            // example, 125 goes to 150 (+25), 150 to 200 (+50), 300 to 400 (+100) and 500 to 0.
            case shake:
                {
                    if (cameraShake < 150)
                    {
                        ChangeCameraShake(25);
                    }
                    else if (cameraShake < 300)
                    {
                        ChangeCameraShake(50);
                    }
                    else if (cameraShake < 500)
                    {
                        ChangeCameraShake(100);
                    }
                    else
                    {
                        SetCameraShake(0);
                    }

                    return true;
                }
			case subtitles:
                {
                    SetSubtitles(!main.gameText.subtitles);
                    return true;
                }
			case cover:
                {
                    ToggleCover();
                    return true;
                }
            case gore:
                {
                    // Cycles through 0, 1 and 2, then back to 0.
                    SetGore((main.gfx.gore + 1) % 3);
                    return true;
                }
            case filter:
                {
                    ToggleCRT();
                    return true;
                }

			// Restores the defaults: 100% shake, subtitles on, high gore and auto cover off. Cover
			// is toggled only when it is currently on, so it always ends off.
			case setDefault:
                {
                    SetCameraShake(100);
                    SetSubtitles(true);
                    if(main.gameData.GetAutoControl())
                        ToggleCover();
                    SetGore(2);
                    return true;
                }
			case back:
				{
                    ClickBack(player);
					return true;
				} 
		}

		return false;
	}

	public override bool ClickRight(int player)
	{
        if (InputDenied(player)) return false;

		switch (sf)
		{
            // Uses the same steps as Start but never wraps. At 500 no branch matches, so the value
            // stays put while the sound still plays.
            case shake:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    if (cameraShake < 150)
                    {
                        ChangeCameraShake(25);
                    }
                    else if (cameraShake < 300)
                    {
                        ChangeCameraShake(50);
                    }
                    else if (cameraShake < 500)
                    {
                        ChangeCameraShake(100);
                    }
                    return true;
                }
			case subtitles:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    SetSubtitles(!main.gameText.subtitles);
                    return true;
                }
			case cover:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    ToggleCover();
                    return true;
                }
            case gore:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    // SetGore clamps, so Right stops at 2 and Left stops at 0 instead of wrapping.
                    SetGore(main.gfx.gore + 1);
                    return true;
                }
            case filter:
                {
                    ToggleCRT();
                    return true;
                }
		}

		return false;
	}

	public override bool ClickLeft(int player)
	{
        if (InputDenied(player)) return false;

		switch (sf)
		{
            // Uses <= so the downward steps retrace the upward ones: 200 goes to 150 (-50), 150 to
            // 125 (-25) and 400 to 300 (-100). At 0 the clamp keeps it at 0.
            case shake:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    if (cameraShake <= 150)
                    {
                        ChangeCameraShake(-25);
                    }
                    else if (cameraShake <= 300)
                    {
                        ChangeCameraShake(-50);
                    }
                    else
                    {
                        ChangeCameraShake(-100);
                    }
                    return true;
                }
			case subtitles:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    SetSubtitles(!main.gameText.subtitles);
                    return true;
                }
			case cover:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    ToggleCover();
                    return true;
                }
            case gore:
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    SetGore(main.gfx.gore - 1);
                    return true;
                }
            case filter:
                {
                    ToggleCRT();
                    return true;
                }
		}

		return false;
	}

    void ChangeCameraShake(int inChange)
    {
        // Clamps to 0..500 before storing.
        cameraShake = Mathf.Clamp(cameraShake + inChange, 0, 500);
        SetCameraShake(cameraShake);
    }
    /// <summary>
    /// Writes the percent, the row label and gfx.cameraShake as a fraction (125 becomes 1.25). The
    /// preference is written only once preferences are initialized.
    /// </summary>
    void SetCameraShake(int inVal)
    {
        cameraShake = inVal;
        se[shake] = main.gameText.GetString("cameraShake") + ": " + cameraShake + "%";
        UpdateSelection(shake);
        gfx.cameraShake = cameraShake / 100f;
        if ( preferences.preferencesInitialized )
            preferences.SetFloat("cameraShake", gfx.cameraShake);
    }
    void SetSubtitles(bool inSubtitles)
    {
        // When the value is unchanged it returns early, so there is no redraw and no preference
        // write.
        if (inSubtitles == main.gameText.subtitles) return;

        main.gameText.subtitles = inSubtitles;
        se[subtitles] = main.gameText.GetString("subtitles") + ": " + main.gameText.GetString(inSubtitles ? "on" : "off");
        UpdateSelection(subtitles);
        preferences.SetInt("subtitles", inSubtitles ? 1 : 0);
    }
    void ToggleCover()
    {
        // Flips the setting, then reads it back through GetAutoControl for both the label and the
        // saved value.
        main.gameData.SetAutoControl(!main.gameData.GetAutoControl());
        se[cover] = main.gameText.GetString("autoCover") + ": " + main.gameText.GetString(main.gameData.GetAutoControl() ? "on" : "off");
        UpdateSelection(cover);
        preferences.SetInt("AutoCover", main.gameData.GetAutoControl() ? 1 : 0);
    }
    void SetGore(int inVal)
    {
        // Clamped to 0..2, the three levels that GetGoreString names.
        main.gfx.gore = Mathf.Clamp(inVal, 0, 2);
        se[gore] = GetGoreString();
        UpdateSelection(gore);

        preferences.SetInt("gore", main.gfx.gore);
    }
    string GetGoreString()
    {
        string rv = main.gameText.GetString("gore") + ": ";
        if (main.gfx.gore == 2) return rv + main.gameText.GetString("high");
        if (main.gfx.gore == 1) return rv + main.gameText.GetString("medium");
        return rv + main.gameText.GetString("low");
    }

    void ToggleCRT()
    {
    }

	public override bool ClickBack(int player)
	{
        if (InputDenied(player)) return false;

		Resume();

		return true;
	}
}
