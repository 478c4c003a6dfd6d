/*
 * Boots the game through GameRun and drives it with frames and key presses. It checks the order of
 * menus from start-up to the start menu, and what the start menu's rows and the X key do. Tests in
 * the assembly run one at a time, as set below, because the game keeps static state such as the
 * Host object lists and PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
	[Fact]
	public void BootShowsSplashVideosIntroLogoThenStartMenu()
	{
		GameRun g = new GameRun();
		List<string> seen = new List<string>();
		// Up to 40 rounds of at most 120 frames. After each round that hasn't reached StartMenu,
		// Return is pressed to skip the current splash or video. Each new menu id is recorded
		// once, and nulls are filtered out in the assertion.
		for (int i = 0; i < 40 && g.MenuId != "StartMenu"; i++)
		{
			for (int f = 0; f < 120 && g.MenuId != "StartMenu"; f++)
			{
				if (seen.LastOrDefault() != g.MenuId) seen.Add(g.MenuId);
				Host.Frame();
			}
			if (g.MenuId != "StartMenu") GameHost.Press(KeyCode.Return);
		}
		// The loop stops before it records StartMenu, so the final id is added here.
		seen.Add(g.MenuId);
		Assert.Equal(new[] { "PreLoader", "Vignettes", "Intro", "LogoMenu", "StartMenu" }, seen.Where(s => s != null).ToArray());
		Assert.Equal(1, PlayerPrefs.GetInt("screenSet"));
		Assert.Equal(1, PlayerPrefs.GetInt("VideoOK"));
	}

	[Fact]
	public void StartMenuRowsChoosePlayersAndBackReturnsToIntro()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		List<string> screen = Host.ScreenListing();
		foreach (string row in new[] { "1player", "2player", "options", "credits", "exitGame" })
			Assert.Contains(screen, l => l.Contains("sprite=" + g.main.gameText.GetString(row)));
		// The second row, "2player", is what sets players to 2. The fresh run below shows that X
		// goes back to Intro and leaves players at 1.
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "GameModeMenu"));
		Assert.Equal(2, g.main.gameData.players);

		GameRun h = new GameRun();
		h.ToStartMenu();
		h.Press(KeyCode.X);
		Assert.True(h.RunUntil(() => h.MenuId == "Intro"));
		Assert.Equal(1, h.main.gameData.players);
	}
}
