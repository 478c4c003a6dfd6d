using UnityEngine;

public class AudioMenu : MenuPage
{
	private int soundVolume;

	private int musicVolume;

	public override void Init(Main inMain)
	{
		menuId = "AudioMenu";
		outlineEnabled = true;
		// Base volumes are fractions, so 0.75 becomes 75 here, and right-steps then go 85, 95 and
		// clamp at 100.
		soundVolume = Mathf.RoundToInt(inMain.snd.GetBaseSoundVolume() * 100f);
		musicVolume = Mathf.RoundToInt(inMain.snd.GetBaseMusicVolume() * 100f);
		headlineString = inMain.gameText.GetString("audioSettings");
		se = new string[5]
		{
			inMain.gameText.GetString("sound") + ": " + soundVolume + "%",
			inMain.gameText.GetString("music") + ": " + musicVolume + "%",
			inMain.gameText.GetString("playcopyrightedmusic") + ": " + inMain.gameText.GetString((!inMain.snd.copyrightedMusic) ? "off" : "on"),
			inMain.gameText.GetString("setToDefault"),
			inMain.gameText.GetString("back")
		};
		base.Init(inMain);
	}

	public override bool ClickRight(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == 0)
		{
			snd.PlayMenuSound(mainMenu.selectSound, 1f);
			// Right clamps at 100 and left clamps at 0, so pressing past either end just
			// re-applies the limit.
			SetSoundVolume(Mathf.Min(soundVolume + 10, 100));
			return true;
		}
		if (sf == 1)
		{
			snd.PlayMenuSound(mainMenu.selectSound, 1f);
			SetMusicVolume(Mathf.Min(musicVolume + 10, 100));
			return true;
		}
		return false;
	}

	public override bool ClickLeft(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == 0)
		{
			snd.PlayMenuSound(mainMenu.selectSound, 1f);
			SetSoundVolume(Mathf.Max(soundVolume - 10, 0));
			return true;
		}
		if (sf == 1)
		{
			snd.PlayMenuSound(mainMenu.selectSound, 1f);
			SetMusicVolume(Mathf.Max(musicVolume - 10, 0));
			return true;
		}
		return false;
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == 0)
		{
			// Start wraps instead of clamping: from 100 it computes 110 % 110 = 0, so a full
			// volume drops to silent.
			SetSoundVolume((soundVolume + 10) % 110);
			return true;
		}
		if (sf == 1)
		{
			SetMusicVolume((musicVolume + 10) % 110);
			return true;
		}
		if (sf == 2)
		{
			SetCopyrightedMusic(!snd.copyrightedMusic);
			return true;
		}
		if (sf == 3)
		{
			SetSoundVolume(100);
			SetMusicVolume(100);
			SetCopyrightedMusic(true);
			return true;
		}
		if (sf == se.Length - 1)
		{
			ClickBack(player);
			return true;
		}
		return true;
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

	public void SetSoundVolume(int inVolume)
	{
		soundVolume = inVolume;
		se[0] = main.gameText.GetString("sound") + ": " + soundVolume + "%";
		UpdateSelection(0);
		// Converts the percentage back to the fraction the sound manager uses, e.g. 70 becomes
		// 0.7.
		snd.SetBaseSoundVolume((float)soundVolume / 100f);
	}

	public void SetMusicVolume(int inVolume)
	{
		musicVolume = inVolume;
		se[1] = main.gameText.GetString("music") + ": " + musicVolume + "%";
		UpdateSelection(1);
		snd.SetBaseMusicVolume((float)musicVolume / 100f);
	}

	public void SetCopyrightedMusic(bool inOn)
	{
		snd.copyrightedMusic = inOn;
		se[2] = main.gameText.GetString("playcopyrightedmusic") + ": " + main.gameText.GetString(main.snd.copyrightedMusic ? "on" : "off");
		UpdateSelection(2);
		// The toggle is stored as 1 or 0 under the same key as its label text.
		main.preferences.SetInt("playcopyrightedmusic", inOn ? 1 : 0);
	}
}
