/*
 * Lets the player pick a screen resolution and fullscreen mode, then applies them by reloading the
 * scene. ScreenSettingHandler turns the system's resolutions, plus whole multiples of 480x270,
 * into ScreenSetting entries ordered from worst to best. The ResolutionMenu constructor takes up
 * to ten of the best into a windowed list and a fullscreen list, each reordered by size. Left and
 * right cycle the selected entry or flip fullscreen, which maps the selection into the other list
 * by width and height. Apply saves screenMaximized, calls Screen.SetResolution, stores a return
 * target and loads scene 1; Back asks for confirmation when the selection differs from the current
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResolutionMenu : MenuPage
{
	private bool fullscreen;
	private List<ScreenSetting> fullscreenResolutions = new List<ScreenSetting>();
	private List<ScreenSetting> windowResolutions = new List<ScreenSetting>();
	/// <summary>
	/// Index into whichever list fullscreen selects; ToggleFullscreen remaps it whenever the list
	/// changes.
	/// </summary>
	private int selectedResNr;
	private ScreenSettingHandler settingHandler;
	private SpriteObject infoText;
	/// <summary>
	/// Set when Apply is pressed and no question is needed; the resolution is then applied on
	/// release, but only if the selection is still on Apply.
	/// </summary>
	private bool startClicked;
	/// <summary>
	/// Japanese and Chinese hide the info line under the resolution option.
	/// </summary>
	private bool skipForSpecialFonts;

	public ResolutionMenu(int inStartSelectedNr = 0)
	{
		sf = inStartSelectedNr;

		Resolution[] r = Screen.resolutions;
		settingHandler = new ScreenSettingHandler();

		// The handler's list ends with its best-ranked entry, so walking c downward visits the
		// best entries first, and the first entry taken gets rating 2, which is shown as
		// recommended.
		bool first = true;
		int maxWindowCount = 10;
		int c = settingHandler.resolutions.Count - 1;
		// Windowed list: any entry that is not maximizeView qualifies, whether or not it was added
		// as fullscreen, up to ten entries.
		while (maxWindowCount > 0 && c >= 0)
		{
			ScreenSetting res = settingHandler.resolutions[c];
			if (res.maximizeView)
			{
				c --;
				continue;
			}
			else if (maxWindowCount > 0)
			{
				maxWindowCount --;
			}
			else
			{
				c --;
				continue;
			}
			if (first)
			{
				// ScreenSetting is a struct, so the rating changes only this copy and the one
				// inserted below, not the handler's list.
				res.rating = 2;
				first = false;
			}
			else if (res.view >= 0.75f)
			{
				res.rating = 1;
			}
			// Skips past narrower entries, then past shorter ones; for example inserting 1280x720
			// into [960x540, 1920x1080] stops at index 1.
			int i = 0;
			while (i < windowResolutions.Count && res.width > windowResolutions[i].width)
			{
				i ++;
			}
			while (i < windowResolutions.Count && res.height > windowResolutions[i].height)
			{
				i ++;
			}
			windowResolutions.Insert(i, res);
			c --;
		}

		first = true;
		maxWindowCount = 10;
		c = settingHandler.resolutions.Count - 1;
		// Up to three maximizeView entries join the fullscreen list without using the ten-entry
		// limit, but the loop still ends once ten other entries are taken.
		int minFullCount = 3;
		while (maxWindowCount > 0 && c >= 0)
		{
			ScreenSetting res = settingHandler.resolutions[c];
			if (!res.fullscreen)
			{
				c --;
				continue;
			}
			else if (res.maximizeView)
			{
				if (minFullCount > 0)
				{
					minFullCount --;
				}
				else
				{
					c --;
					continue;
				}
			}
			else if (maxWindowCount > 0)
			{
				maxWindowCount --;
			}
			else
			{
				c --;
				continue;
			}
			// A maximizeView entry is never recommended, and because GetScreenInfo gives such
			// entries a view of 1.0, they always get rating 1.
			if (first && !res.maximizeView)
			{
				res.rating = 2;
				first = false;
			}
			else if (res.view >= 0.75f)
			{
				res.rating = 1;
			}
			// Inserts before the first entry that is wider or taller; for example 1600x900 into
			// [1280x720, 1920x1080] goes to index 1.
			int i = 0;
			while (i < fullscreenResolutions.Count)
			{
				if (res.width < fullscreenResolutions[i].width || res.height < fullscreenResolutions[i].height)
				{
					break;
				}
				i ++;
			}

			fullscreenResolutions.Insert(i, res);
			c --;
		}
	}

	public override void Init(Main inMain)
	{
		menuId = "ResolutionMenu";
		outlineEnabled = true;
		headlineString = inMain.gameText.GetString("resolution");
		fullscreen = Screen.fullScreen;
		if (fullscreen)
		{
			// Falls back to the last entry when no earlier one matches the current width, height
			// and maximize state; the loop stops before the last index because the fallback
			// already covers it.
			selectedResNr = fullscreenResolutions.Count - 1;
			for (int i = 0; i < fullscreenResolutions.Count - 1; i ++)
			{
				if (fullscreenResolutions[i].width == Screen.width && fullscreenResolutions[i].height == Screen.height && fullscreenResolutions[i].maximizeView == inMain.gfx.screenMaximized)
				{
					selectedResNr = i;
					break;
				}
			}
		}
		else
		{
			selectedResNr = windowResolutions.Count - 1;
			for (int i = 0; i < windowResolutions.Count - 1; i ++)
			{
				if (windowResolutions[i].width == Screen.width && windowResolutions[i].height == Screen.height && windowResolutions[i].maximizeView == inMain.gfx.screenMaximized)
				{
					selectedResNr = i;
					break;
				}
			}
		}
		// Option order matters: 0 is resolution, 1 fullscreen, 2 apply and 3 back, and the click
		// handlers test sf against these indices.
		se = new string[4]{inMain.gameText.GetString("resolution") + ": " + (fullscreen ? fullscreenResolutions[selectedResNr].width + "x" + fullscreenResolutions[selectedResNr].height : windowResolutions[selectedResNr].width + "x" + windowResolutions[selectedResNr].height),
			inMain.gameText.GetString("fullscreen") + ": " + inMain.gameText.GetString(fullscreen ? "on" : "off"),
			inMain.gameText.GetString("apply"),
			inMain.gameText.GetString("back")};
		base.Init(inMain);

		skipForSpecialFonts = main.gameText.language == "japanese" || main.gameText.language == "chinese";
		// Attached to the resolution option so that it moves with it; UpdateInfo offsets it by
		// that option's x.
		infoText = new SpriteObject(main, "resolutionInfoText", null, 0, 0, selectionObjects[0].GetTransform(), "Menu", 41 + orderOffset, 1.0f, 1.0f, true);

		UpdateInfo(GetScreenInfoString(fullscreen ? fullscreenResolutions[selectedResNr] : windowResolutions[selectedResNr]));
	}

	/// <summary>
	/// Confirm on the resolution row does nothing, since that row only changes with left and right.
	/// Apply acts only once preferences are initialized and global audio is loaded; otherwise it
	/// returns false.
	/// </summary>
	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0)
		{
			return false;
		}
		if (sf == se.Length - 1)
		{
			ClickBack(player);
			return true;
		}
		else if (sf == 0)
		{
			return false;
		}
		else if (sf == 1)
		{
			ToggleFullscreen();
			return true;
		}
		else if (sf == 2 && preferences.preferencesInitialized && main.loadManager.globalAudioLoaded)
		{
			// From the in-game pause menu, applying restarts the game or the level, so a question
			// is shown and AnswerQuestion does the work; elsewhere the change is applied on
			// release in ClickStartRelease.
			if (mainMenu.paused[0].menuId == "PauseMenu")
			{
				if (main.gameData.gameMode == GameMode.Arcade)
				{
					mainMenu.DisplayQuestion("ApplySettings", main.gameText.GetString("warningRestartGame"), new string[1]{main.gameText.GetString("areYouSureMessage")}, 1, "yes", "no");
				}
				else
				{
					mainMenu.DisplayQuestion("ApplySettings", main.gameText.GetString("levelWillRestart"), new string[1]{main.gameText.GetString("areYouSureMessage")}, 1, "yes", "no");
				}
			}
			else
			{
				startClicked = true;
			}
			return true;
		}
		return false;
	}

	public override bool ClickStartRelease(int player, int button)
	{
		// Applies only when the press began on Apply and the release is still on it; startClicked
		// is cleared afterwards in either case.
		if (sf == 2 && startClicked)
		{
			ScreenSetting res = fullscreen ? fullscreenResolutions[selectedResNr] : windowResolutions[selectedResNr];
			preferences.SetInt("screenMaximized", res.maximizeView ? 1 : 0);
			// The last argument requests a 60 Hz refresh rate.
			Screen.SetResolution(res.width, res.height, fullscreen, 60);
			// From the computer map, its state is saved first; StoreGlobal receives a different
			// menu-chain string depending on which menu is paused at index 0.
			if (mainMenu.paused[0].menuId == "ComputerMap")
			{
				main.gameData.SetMapStatus(((ComputerMap)mainMenu.paused[0]).GetCallbackState());
				main.StoreGlobal("ComputerMap-VideoMenu-ResolutionMenu");
			}
			else
			{
				main.StoreGlobal("OptionMenu-VideoMenu-ResolutionMenu");
			}
			SceneManager.LoadScene(1);
		}
		startClicked = false;
		return base.ClickStartRelease(player, button);
	}

	/// <summary>
	/// On the resolution row this steps to the next entry with wrap-around; on the fullscreen row
	/// both directions simply toggle. The back row ignores the input and plays no sound.
	/// </summary>
	public override bool ClickRight(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == se.Length - 1)
		{
			return false;
		}
		else if (sf == 0)
		{
			ChangeSelectedResolution(selectedResNr + 1);
		}
		else if (sf == 1)
		{
			ToggleFullscreen();
		}
		snd.PlayMenuSound(mainMenu.selectSound);
		return true;
	}

	public override bool ClickLeft(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		if (sf == se.Length - 1)
		{
			return false;
		}
		else if (sf == 0)
		{
			ChangeSelectedResolution(selectedResNr - 1);
		}
		else if (sf == 1)
		{
			ToggleFullscreen();
		}
		snd.PlayMenuSound(mainMenu.selectSound);
		return true;
	}

	public void ChangeSelectedResolution(int inIndex)
	{
		string info = "";
		if (fullscreen)
		{
			// Adding Count before the modulo wraps one step past either end: with five entries, -1
			// becomes 4 and 5 becomes 0.
			selectedResNr = (inIndex + fullscreenResolutions.Count) % fullscreenResolutions.Count;
			se[0] = main.gameText.GetString("resolution") + ": " + fullscreenResolutions[selectedResNr].width + "x" + fullscreenResolutions[selectedResNr].height;
			info = GetScreenInfoString(fullscreenResolutions[selectedResNr]);
		}
		else
		{
			selectedResNr = (inIndex + windowResolutions.Count) % windowResolutions.Count;
			se[0] = main.gameText.GetString("resolution") + ": " + windowResolutions[selectedResNr].width + "x" + windowResolutions[selectedResNr].height;
			info = GetScreenInfoString(windowResolutions[selectedResNr]);
		}
		UpdateSelection(0);
		UpdateInfo(info);
	}

	public void UpdateInfo(string inInfo)
	{
		// An empty info string, or a special-font language, clears the sprite instead of drawing
		// text.
		if (inInfo == "" || skipForSpecialFonts)
		{
			infoText.SetSprite(null);
			return;
		}
		int[] size = main.gfx.GetSmallTextSize(inInfo, 0, true);
		infoText.SetSprite(main.gfx.GetSmallTextSprite(inInfo, 4, size, true));
		// Offsets by the negative of the option's x and by half the text width in order to center
		// the text.
		infoText.SetPos(-selectionObjects[0].x - size[0] / 2, 10.0f);
	}

	/// <summary>
	/// Combines the localized recommended, crop and box words from the rating and GetScreenInfo. A
	/// view of 0.5 gives crop (int)(100 - 50) = 50%, and a black of 0.25 gives 25%. A view of
	/// exactly 1 with a black of exactly 0 adds nothing, which can leave the string empty.
	/// </summary>
	public string GetScreenInfoString(ScreenSetting inRes)
	{
		float[] screenInfo = ScreenSettingHandler.GetScreenInfo(inRes.width, inRes.height, inRes.maximizeView);
		string info = inRes.rating == 2 ? main.gameText.GetString("recommended") : "";
		if (screenInfo[0] != 1.0f)
		{
			if (info != "")
			{
				info += " ";
			}
			info += main.gameText.GetString("crop") + ":" + (int)(100.0f - screenInfo[0] * 100.0f) + "%";
		}
		if (screenInfo[1] != 0.0f)
		{
			if (info != "")
			{
				info += " ";
			}
			if (inRes.maximizeView)
			{
				// Maximize entries whose width is a multiple of 480 are labelled letterbox; the
				// others are labelled windowbox.
				info += inRes.width % 480 == 0 ? main.gameText.GetString("letterbox") : main.gameText.GetString("windowbox");
			}
			else
			{
				info += main.gameText.GetString("pillarbox");
			}
			info += ": " + (int)(screenInfo[1] * 100) + "%";
		}
		return info;
	}

	/// <summary>
	/// Keeps the same width and height across the switch when the other list contains them;
	/// otherwise the search stops at that list's last index, which is then used.
	/// </summary>
	private void ToggleFullscreen()
	{
		fullscreen = !fullscreen;
		if (fullscreen)
		{
			ScreenSetting res = windowResolutions[selectedResNr];
			selectedResNr = 0;
			while (selectedResNr < fullscreenResolutions.Count - 1 && (fullscreenResolutions[selectedResNr].width != res.width || fullscreenResolutions[selectedResNr].height != res.height))
			{
				selectedResNr ++;
			}
		}
		else
		{
			ScreenSetting res = fullscreenResolutions[selectedResNr];
			selectedResNr = 0;
			while (selectedResNr < windowResolutions.Count - 1 && (windowResolutions[selectedResNr].width != res.width || windowResolutions[selectedResNr].height != res.height))
			{
				selectedResNr ++;
			}
		}
		// Rebuilds the resolution label and info line for the new list.
		ChangeSelectedResolution(selectedResNr);
		se[1] = main.gameText.GetString("fullscreen") + ": " + main.gameText.GetString(fullscreen ? "on" : "off");
		UpdateSelection(1);
	}

	public override bool ClickBack(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}
		// Unapplied means the selected size or fullscreen flag differs from the current screen; in
		// that case a question is shown, and a yes answer resumes.
		if (Screen.width != (fullscreen ? fullscreenResolutions[selectedResNr].width : windowResolutions[selectedResNr].width) || Screen.height != (fullscreen ? fullscreenResolutions[selectedResNr].height : windowResolutions[selectedResNr].height) || Screen.fullScreen != fullscreen)
		{
			mainMenu.DisplayQuestion("UnappliedSettings", main.gameText.GetString("unappliedSettings"), new string[1]{main.gameText.GetString("areYouSureMessage")}, 1, "yes", "no");
		}
		else
		{
			Resume();
		}
		return true;
	}

	public override void AnswerQuestion(string inCallback, bool inAnswer)
	{
		if (inCallback == "UnappliedSettings" && inAnswer)
		{
			Resume();
		}
		if (inCallback == "ApplySettings" && inAnswer)
		{
			ScreenSetting res = fullscreen ? fullscreenResolutions[selectedResNr] : windowResolutions[selectedResNr];
			preferences.SetInt("screenMaximized", res.maximizeView ? 1 : 0);
			Screen.SetResolution(res.width, res.height, fullscreen, 60);
			// Here the level is stored as the return target, unlike the two strings used in
			// ClickStartRelease.
			main.StoreGlobal("Level");
			SceneManager.LoadScene(1);
		}
	}

	public override void Kill()
	{
		if (infoText != null)
		{
			infoText.Kill();
			infoText = null;
		}
		base.Kill();
	}

}

/// <summary>
/// One candidate display mode. view and black come from GetScreenInfo and scale from the view size;
/// maximizeView marks the second variant that AddResolution creates for fullscreen sizes. rating is
/// 0 unless ResolutionMenu sets 1 or 2 on its own copies.
/// </summary>
public struct ScreenSetting
{
	public int width;
	public int height;
	public bool fullscreen;
	public float view;
	public float black;
	public int scale;
	public bool maximizeView;
	public int rating;

	public ScreenSetting(int inWidth, int inHeight, bool inFullscreen, float inView, float inBlack, int inScale, bool inMaxView = false)
	{
		width = inWidth;
		height = inHeight;
		fullscreen = inFullscreen;
		view = inView;
		black = inBlack;
		scale = inScale;
		maximizeView = inMaxView;
		rating = 0;
	}
}

/// <summary>
/// Builds the ranked list of candidate settings on construction; the list runs from worst to best
/// because AddResolution inserts each entry after every entry it beats.
/// </summary>
public class ScreenSettingHandler : ScriptableObject
{
	public List<ScreenSetting> resolutions = new List<ScreenSetting>();

	public ScreenSettingHandler()
	{
		Init();
	}

	/// <summary>
	/// Each system resolution is added as fullscreen, then each multiple of 480x270 that fits
	/// within the largest width and height is added as windowed. Sizes already present are skipped,
	/// so a multiple the system also lists stays fullscreen only. With a 1920x1080 maximum, i runs
	/// from 1 to 4, adding 480x270, 960x540, 1440x810 and 1920x1080.
	/// </summary>
	public void Init()
	{
		resolutions.Clear();
		Resolution[] r = Screen.resolutions;
		int maxWidth = 0;
		int maxHeight = 0;
		foreach (Resolution res in r)
		{
			if (res.width > maxWidth)
			{
				maxWidth = res.width;
			}
			if (res.height > maxHeight)
			{
				maxHeight = res.height;
			}
			AddResolution(res.width, res.height);
		}
		for (int i = 1; i * 480 <= maxWidth && i * 270 <= maxHeight; i ++)
		{
			AddResolution(i * 480, i * 270, false);
		}
	}

	/// <summary>
	/// Repeated width and height pairs are ignored, so a second call for the same size adds
	/// nothing. Fullscreen sizes whose view is not exactly 1 also get a maximizeView twin of the
	/// same size, which is ranked separately.
	/// </summary>
	public void AddResolution(int inWidth, int inHeight, bool inFull = true)
	{
		for (int i = 0; i < resolutions.Count; i ++)
		{
			if (inWidth == resolutions[i].width && inHeight == resolutions[i].height)
			{
				return;
			}
		}

		float[] screenInfo = GetScreenInfo(inWidth, inHeight);
		ScreenSetting setting = new ScreenSetting(inWidth, inHeight, inFull, screenInfo[0], screenInfo[1], (int)screenInfo[2]);
		int j = 0;
		while (j < resolutions.Count && BetterRankedThanScreenSetting(setting, resolutions[j]))
		{
			j ++;
		}
		resolutions.Insert(j, setting);

		if (inFull && screenInfo[0] != 1.0f)
		{
			screenInfo = GetScreenInfo(inWidth, inHeight, true);
			setting = new ScreenSetting(inWidth, inHeight, true, screenInfo[0], screenInfo[1], (int)screenInfo[2], true);
			j = 0;
			while (j < resolutions.Count && BetterRankedThanScreenSetting(setting, resolutions[j]))
			{
				j ++;
			}
			resolutions.Insert(j, setting);
		}
	}

	/// <summary>
	/// black is the share of screen pixels outside the view: a 1600x900 view on 1920x1080 gives 1 -
	/// 1440000/2073600, about 0.31. For maximizeView the view value is fixed at 1.0; otherwise it
	/// is the view area in unscaled pixels divided by idealSize.
	/// </summary>
	public static float[] GetScreenInfo(int inWidth, int inHeight, bool inMaxView = false) // returns view, black, scale
	{
		int screenSize = inHeight * inWidth;
		int idealSize = 129600;
		int[] view = Gfx.GetViewSize(inWidth, inHeight, inMaxView);
		int scale = view[2];
		int viewWidth = view[0];
		int viewHeight = view[1];
		if (inMaxView)
		{
			float remainder = 1.0f - ((float)(viewHeight * viewWidth) / screenSize);
			return new float[]{1.0f, remainder, scale};
		}
		else
		{
			float ratioH = (float)viewHeight / scale;
			float ratioW = (float)viewWidth / scale;
			float view2 = ratioH * ratioW / idealSize;
			float remainder = 1.0f - ((float)(viewHeight * viewWidth) / screenSize);
			return new float[]{view2, remainder, scale};
		}
	}

	/// <summary>
	/// Walks from the best-ranked end and returns the first setting whose view size matches; if
	/// none matches, the result is the default struct with every field zero or false.
	/// </summary>
	public static ScreenSetting GetScreenSettingWithView(int inViewWidth = 480, int inViewHeight = 270)
	{
		ScreenSettingHandler settingHandler = new ScreenSettingHandler();
		for (int i = settingHandler.resolutions.Count - 1; i >= 0; i --)
		{
			ScreenSetting setting = settingHandler.resolutions[i];
			int[] viewSize = Gfx.GetViewSize(setting.width, setting.height, setting.maximizeView);
			if (inViewWidth == viewSize[0] && inViewHeight == viewSize[1])
			{
				return setting;
			}
		}
		return default(ScreenSetting);
	}

	/// <summary>
	/// Returns true when inNew belongs after inNext. A higher view wins, then a lower black. If
	/// both tie, a new scale of 4 beats any inNext scale other than 4, and a scale above 4 wins
	/// unless inNext is at least 4 and no larger; below 4 the larger scale wins. New 5 against next
	/// 6 gives true, and new 6 against next 5 gives false. Failing all of that, inNew still wins
	/// when inNext is maximizeView.
	/// </summary>
	private bool BetterRankedThanScreenSetting(ScreenSetting inNew, ScreenSetting inNext)
	{
		if (inNew.view > inNext.view)
		{
			return true;
		}
		else if (inNew.view == inNext.view)
		{
			if (inNew.black < inNext.black)
			{
				return true;
			}
			if (inNew.black == inNext.black)
			{
				if (inNext.scale != 4)
				{
					if (inNew.scale == 4)
					{
						return true;
					}
					else if (inNew.scale > 4)
					{
						if (inNext.scale >= 4 && inNew.scale >= inNext.scale)
						{
							return false;
						}
						return true;
					}
					else if (inNew.scale > inNext.scale)
					{
						return true;
					}
				}
				if (inNext.maximizeView)
				{
					return true;
				}
			}
		}
		return false;
	}
}
