/*
 * Full-screen announcement of an unlocked difficulty, driven by a status string moving from fadeIn
 * to show to fadeOut. Init builds the page with its text hidden, starts a 60-frame screen fade and
 * queues the jingle clip. DoFadeIn reveals everything and plays the jingle at frame 72. Show
 * blinks the last line. Start switches to fadeOut, which lowers game music over 30 frames and
 * opens the main menu at frame 60.
 */
using UnityEngine;

public class DifficultyUnlocked : MenuPage
{
	private SpriteObject overlay;

	public override void Init(Main inMain)
	{
		menuId = "DifficultyMenu";
		headlineString = inMain.gameText.GetString("difficultyUnlocked");
		subheadingVer = 0;
		subheading = new string[4]
		{
			inMain.gameText.GetString("difficulty0"),
			inMain.gameText.GetString("difficulty1"),
			inMain.gameText.GetString("difficulty2"),
			inMain.gameText.GetString("difficulty3")
		};
		se = new string[1] { inMain.gameText.GetString("proceed") };
		base.Init(inMain);
		overlay = new SpriteObject(main, "DifficultyOverlay", Resources.LoadAll<Sprite>("Menu/DifficultyOverlay")[2], 0, 0, content.transform, "Menu", 1);
		UpdateList();
		headline.SetActive(true);
		for (int i = 0; i < subheadingObjects.Length; i++)
		{
			subheadingObjects[i].SetActive(false);
			// Earlier difficulty lines are drawn at half alpha and the last one at full.
			subheadingObjects[i].SetAlpha((i != subheadingObjects.Length - 1) ? 0.5f : 1f);
		}
		selectionObjects[0].SetActive(false);
		if (mainMenu.selectorSkull != null)
		{
			mainMenu.selectorSkull.SetActive(false);
		}
		main.GetFade().FadeOut(null, 60);
		status = "fadeIn";
		snd.AddLevelClip("DifficultyUnlocked", "Audio/Gui/Gui/DifficultyUnlocked");
		main.loadManager.StartLoadLevelClipBundles();
		if (main.game != null)
		{
			main.game.hud.SetFade(0f);
		}
	}

	public override void Update(bool inUpdateControls)
	{
		if (status == "fadeIn")
		{
			DoFadeIn();
		}
		else if (status == "show")
		{
			time++;
			// Blinks on a 24-frame period: visible while time % 24 is 0 to 11, hidden from 12 to
			// 23.
			subheadingObjects[3].SetActive(time % 24 < 12);
		}
		else if (status == "fadeOut")
		{
			DoFadeOut();
		}
	}

	private void DoFadeOut()
	{
		time++;
		if (time <= 30)
		{
			snd.SetGameMusicVolume(1f - (float)time / 30f);
		}
		if (time == 60)
		{
			main.StartMainMenu();
		}
	}

	private void DoFadeIn()
	{
		time++;
		if (time == 72)
		{
			headline.SetActive(true);
			for (int i = 0; i < subheadingObjects.Length; i++)
			{
				subheadingObjects[i].SetActive(true);
			}
			selectionObjects[0].SetActive(true);
			if (mainMenu.selectorSkull != null)
			{
				mainMenu.selectorSkull.SetActive(true);
			}
			// The jingle plays only if its clip finished loading; otherwise the reveal is silent.
			if (snd.levelClips.ContainsKey("DifficultyUnlocked"))
			{
				snd.PlayMenuSound(snd.levelClips["DifficultyUnlocked"], 1f);
			}
			status = "show";
			time = 0;
		}
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0)
		{
			return false;
		}
		status = "fadeOut";
		time = 0;
		main.GetFade().FadeIn(null, 60);
		return true;
	}

	public override void Kill()
	{
		if (overlay != null)
		{
			overlay.Kill();
			overlay = null;
		}
		base.Kill();
	}
}
