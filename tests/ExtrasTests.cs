using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();

	/// <summary>Story from the start menu with a new slot, a hunter and the car intro, to the computer map's area screen.</summary>
	static GameRun ToComputerMap(GameRun g, KeyCode? difficultyKey = null)
	{
		g.ToStartMenu();
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "GameModeMenu" && Status(g) == "show"));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "DifficultyMenu", 400));
		if (difficultyKey != null) g.Press(difficultyKey.Value);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 400));
		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "CarIntro", 400));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 400));
		return g;
	}

	/// <summary>A sprite (menu rows and text sprites are named after their text) drawn with some alpha.</summary>
	static bool Shown(string sprite) => Host.ScreenListing().Any(l => l.Contains(" sprite=" + sprite + " pos=") && !l.EndsWith(",0)"));

	[Fact]
	public void CreditsFromStartMenuRunAndReturnToTitle()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		for (int i = 0; i < 3; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "Credits", 120));
		// The logo part, then the lines scroll up (first line: the first studio's name).
		Assert.True(g.RunUntil(() => Status(g) == "show", 300));
		Assert.True(g.RunUntil(() => Shown("dalsatra"), 600));
		// Any key skips to the fade-out; then the game starts over at the title logo.
		g.Press(KeyCode.X);
		Assert.Equal("fadeout", Status(g));
		Assert.True(g.RunUntil(() => g.MenuId == "LogoMenu", 120));
	}

	// Reaching 100 % by play means finishing areas 1-4 with every extra (kills, survive, stash), hours of play:
	// the slot is brought there through GameData's own level-result and save methods, as level complete uses them.
	[Fact]
	public void CheatMenuOpensOnMapPauseOnlyAt100PercentAndTogglesCheats()
	{
		GameRun g = ToComputerMap(new GameRun(), KeyCode.DownArrow);
		GameData data = g.main.gameData;
		Assert.Equal(GameData.Hard, data.Difficulty);
		for (int a = 0; a < 4; a++) data.SetAreaState(a, "open");
		for (int n = 0; n < 19; n++) data.SetLevelState(n / 5, n % 5, "killed", 3000, true, true, true);
		data.StartSaveSlot();
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && !g.main.mainMenu.GetSaveActive(), 300));
		Assert.Equal(95, data.saveSlots[data.slotIndex].completion);
		g.Press(KeyCode.Escape);
		Assert.True(g.RunUntil(() => g.MenuId == "MapPauseMenu", 60));
		Assert.False(Shown(g.main.gameText.GetString("cheatMenu")));
		g.Press(KeyCode.Escape);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap", 60));

		data.SetLevelState(3, 4, "killed", 3000, true, true, true);
		data.StartSaveSlot();
		Assert.True(g.RunUntil(() => g.MenuId == "MessageMenu", 60));
		Assert.True(Shown(g.main.gameText.GetString("cheatMenuUnlocked")));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 60));
		g.Press(KeyCode.Escape);
		Assert.True(g.RunUntil(() => g.MenuId == "MapPauseMenu", 60));
		Assert.True(Shown(g.main.gameText.GetString("cheatMenu")));
		for (int i = 0; i < 4; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "CheatMenu", 60));
		g.Press(KeyCode.Return);
		Assert.True(data.godMode);
		Assert.True(data.CheatEnabled());
		Assert.True(Shown(g.main.gameText.GetString("godmode") + ": " + g.main.gameText.GetString("on")));
		for (int i = 0; i < 3; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.RightArrow);
		Assert.Equal("sawedoff", data.startWeapon);

		// The slot went to disk in the game's own save format: a fresh start loads it at 100 % and allows cheats.
		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		h.Press(KeyCode.Return);
		Assert.True(h.RunUntil(() => h.MenuId == "GameModeMenu" && Status(h) == "show"));
		h.Press(KeyCode.Return);
		Assert.True(h.RunUntil(() => h.MenuId == "SlotMenu", 400));
		h.Press(KeyCode.Return);
		Assert.True(h.RunUntil(() => h.MenuId == "ComputerMap", 600));
		Assert.True(h.main.gameData.CheatAllowed);
	}

	// Achievements that play unlocks in a level need a level finished (no weapon grabbed) or a boss fought: out of
	// this test's reach. The completion achievement of the difficulty is unlocked by the slot save that level complete
	// runs, reached here as in CheatMenuOpensOnMapPauseOnlyAt100PercentAndTogglesCheats through GameData's own
	// level-result and save methods.
	[Fact]
	public void AreaLeaderboardGetsTheScoreAndCompletionAchievementWaitsFor100Percent()
	{
		List<string> log = CaptureLog();
		try
		{
			Steamworks.SteamUserStats.GetAchievement("mercenary", out bool earnedBefore);
			GameRun g = ToComputerMap(new GameRun());
			GameData data = g.main.gameData;
			Assert.Equal(GameData.Normal, data.Difficulty);
			// Entering the area screen uploads the total score to the board of the area (area 1: "easy"); Steam keeps
			// the best score of the account, and answers the upload a frame later.
			int best = -1;
			Assert.True(g.RunUntil(() => Steamworks.SteamUserStats.GetLocalLeaderboardScore("easy", out best), 60));
			Assert.True(best >= data.totalScore);

			for (int a = 0; a < 4; a++) data.SetAreaState(a, "open");
			for (int n = 0; n < 19; n++) data.SetLevelState(n / 5, n % 5, "killed", 3000, true, true, true);
			data.StartSaveSlot();
			Assert.True(g.RunUntil(() => !g.main.mainMenu.GetSaveActive(), 300));
			lock (log) Assert.Contains("Trace:Unlock Achievement: NormalMaxed: 95", log);
			Steamworks.SteamUserStats.GetAchievement("mercenary", out bool achieved);
			// The Steam stand-in is one account for the whole test process: another test's ending may have earned it.
			Assert.Equal(earnedBefore, achieved);

			data.SetLevelState(3, 4, "killed", 3000, true, true, true);
			data.StartSaveSlot();
			Assert.True(g.RunUntil(() => !g.main.mainMenu.GetSaveActive(), 300));
			Steamworks.SteamUserStats.GetAchievement("mercenary", out achieved);
			Assert.True(achieved);
		}
		finally { Host.log = Console.WriteLine; }
	}

	// The dev tools have no way in from the running game (pause menus never give their "developer menu" row an
	// index, DebugMenu fills no rows, Main.loadLevelsOnline is fixed to false): the dev level list is opened here
	// the way DebugMenu's level-select row does it (Main.StartDevLevelList, then MainMenu.Unload), and driven by keys.
	[Fact]
	public void DevLevelListFromMainsEntryStartsTheChosenLevel()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		g.main.StartDevLevelList();
		g.main.mainMenu.Unload();
		GameHost.Run(50);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("1-3_hoodlum", g.main.devLevelName);
		Assert.Equal(0, g.main.gameData.areaNr);
		Assert.Equal(2, g.main.gameData.levelNr);
		Assert.Null(g.main.devLevelList);
		Assert.Equal("LoadLevel", g.MenuId);
	}

	// The list's warlords entries load area 5 (DevLevelList.ClickStart, as MainMenu.StartLoadLevel maps them): 5-1's
	// script is the bounty rider alone, who starts as the player enters x 256..1256; his death ends the level. The list
	// is opened from a new story's map, where a hunter is chosen.
	[Fact]
	public void DevListWarlordsEntryLoadsArea5AndTheRidersDeathEndsIt()
	{
		GameRun g = ToComputerMap(new GameRun());
		g.main.StartDevLevelList();
		g.main.mainMenu.Unload();
		GameHost.Run(50);
		for (int i = 0; i < 25; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("5-1_warlords", g.main.devLevelName);
		Assert.Equal(4, g.main.gameData.areaNr);
		Assert.True(g.RunUntil(() => Status(g) == "engage", 1200));
		g.Press(KeyCode.Return);
		Game game = g.main.game;
		Assert.True(g.RunUntil(() => game.gameStatus == "play" && game.player.gameStatus == "play", 600));
		Assert.True(g.Advance(() => game.atBounty, 2000));
		Assert.True(g.FightBoss(() => game.gameStatus == "levelDone", 6000));
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	// No code attaches the Recorder or calls MainMenu.StartReplayList: the replay list is opened here through
	// MainMenu's own entry and lists the *.hrec files in the saves folder.
	[Fact]
	public void ReplayListShowsRecordingsInTheSavesFolderAndBackGoesToStartMenu()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		File.WriteAllBytes(Path.Combine(g.saves, "200_10_05_1-2.hrec"), new byte[0]);
		g.main.mainMenu.StartReplayList();
		Assert.Equal("DevReplayList", g.MenuId);
		GameHost.Run(20);
		Assert.True(Shown("200_10_05_1-2"));
		Assert.True(Shown("back"));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "StartMenu", 60));
	}

	// 1-1 played to its end, its bounty beaten, without picking up the shotgun on the way.
	[Fact]
	public void FinishingALevelWithoutAPickedWeaponUnlocksItsAchievementAndReportsTheLevel()
	{
		using AnalyticsServer server = new AnalyticsServer();
		GameRun g = ToComputerMap(new GameRun(null, server.url, true));
		PlayFirstLevel(g);
		Game game = g.main.game;
		Assert.True(g.Advance(() => game.player.locX >= 7600, 6000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty, 1500));
		Assert.True(g.FightBoss(() => game.gameStatus == "levelDone", 12000));
		Assert.True(g.RunUntil(() => server.Pages().Contains("setlevelcomplete"), 600));
		System.Text.Json.JsonElement done = server.Reports().Last().GetProperty("fields");
		Assert.Equal("1", done.GetProperty("area").GetString());
		Assert.Equal(game.player1Kills.ToString(), done.GetProperty("k1").GetString());
		Assert.Equal("Mamba", done.GetProperty("c1").GetString());
		Assert.True(int.Parse(done.GetProperty("btime").GetString()) > 0);
		Assert.DoesNotContain("WeaponGrabbed", game.levelPersistentFlags);
		// The results count up; the achievement comes with the last line.
		List<string> log = CaptureLog();
		try
		{
			for (int i = 0; i < 60; i++)
			{
				lock (log) if (log.Contains("Trace:Unlock Achievement: NoWeapons: 100")) break;
				g.Press(KeyCode.Return, 20);
			}
			lock (log) Assert.Contains("Trace:Unlock Achievement: NoWeapons: 100", log);
		}
		finally { Host.log = Console.WriteLine; }
		Steamworks.SteamUserStats.GetAchievement("thisismyboomstick", out bool achieved);
		Assert.True(achieved);
	}

	/// <summary>The stand-in analytics server (stubs/AnalyticsServer), started for one test; its address and its reports file.</summary>
	sealed class AnalyticsServer : IDisposable
	{
		public readonly string url, reports = Path.GetTempFileName();
		readonly System.Diagnostics.Process process;

		public AnalyticsServer([System.Runtime.CompilerServices.CallerFilePath] string here = "")
		{
			string script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "stubs", "AnalyticsServer", "analytics_server.py"));
			process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("python3", $"\"{script}\" --port 0 --out \"{reports}\"") { RedirectStandardOutput = true });
			url = process.StandardOutput.ReadLine();
		}

		/// <summary>The reports kept so far, in order (page, userid, fields).</summary>
		public List<System.Text.Json.JsonElement> Reports() => File.ReadAllLines(reports).Select(l => System.Text.Json.JsonDocument.Parse(l).RootElement).ToList();

		public List<string> Pages() => Reports().Select(r => r.GetProperty("page").GetString()).ToList();

		public void Dispose() { process.Kill(); process.WaitForExit(); }
	}

	/// <summary>From the computer map's area screen: area 1, brief skipped, engage 1-1, start: until the level plays.</summary>
	static void PlayFirstLevel(GameRun g)
	{
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => Status(g) == "brief", 120));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => Status(g) == "level", 200));
		GameHost.Run(120);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LoadLevel" && Status(g) == "engage", 600));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.main.game != null && g.main.game.gameStatus == "play" && g.main.game.player.gameStatus == "play", 900));
	}

	/// <summary>Debug lines while a test runs (the stand-in's log goes to the console otherwise).</summary>
	static List<string> CaptureLog()
	{
		List<string> lines = new List<string>();
		Host.log = l => { lock (lines) lines.Add(l); };
		return lines;
	}

	[Fact]
	public void AnalyticsLogsInAtStartAndReportsTheSystem()
	{
		using AnalyticsServer server = new AnalyticsServer();
		GameRun g = new GameRun(null, server.url, true);
		Assert.True(g.RunUntil(() => g.main.analytics != null && g.main.analytics.isOK && server.Pages().Count > 0, 300));
		Analytics.AnalyticsLogin login = g.main.analytics.login;
		Assert.False(string.IsNullOrEmpty(login.userid));
		System.Text.Json.JsonElement report = server.Reports().Single();
		Assert.Equal("setsystem", report.GetProperty("page").GetString());
		Assert.Equal(login.userid, report.GetProperty("userid").GetString());
		Assert.Equal(Screen.width.ToString(), report.GetProperty("fields").GetProperty("sw").GetString());
	}

	[Fact]
	public void WithoutAServerLoginFailsAndTheGameGoesOn()
	{
		List<string> log = CaptureLog();
		try
		{
			GameRun g = new GameRun(paced: true);
			Assert.True(g.RunUntil(() => { lock (log) return log.Contains("Warning: login error"); }, 300));
			Assert.False(g.main.analytics.isOK);
			Assert.Null(g.main.analytics.login.userid);
			g.ToStartMenu();
			Assert.Equal("StartMenu", g.MenuId);
		}
		finally { Host.log = Console.WriteLine; }
	}

	// The level-complete report needs 1-1's boss beaten: it is left out here.
	/// <summary>Shoots every 20 frames while the held keys move the hunter, until the condition holds.</summary>
	static void WalkAndShoot(Func<bool> until, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !until(); i += 20)
		{
			GameHost.Press(KeyCode.C);
			GameHost.Run(18);
		}
		Assert.True(until());
	}

	[Fact]
	public void AnalyticsReportsLevelStartDeathCoverAndCheckpoint()
	{
		using AnalyticsServer server = new AnalyticsServer();
		GameRun g = ToComputerMap(new GameRun(null, server.url, true));
		PlayFirstLevel(g);
		Assert.Equal(new[] { "setsystem", "setstartlevel" }, server.Pages());
		System.Text.Json.JsonElement start = server.Reports()[1].GetProperty("fields");
		Assert.Equal("1", start.GetProperty("area").GetString());
		Assert.Equal("1", start.GetProperty("level").GetString());
		Assert.Equal("Mamba", start.GetProperty("c1").GetString());

		// Walk right without shooting but for the one shot that kicks the door open: the enemies past it kill the hunter.
		Player p = g.main.game.player;
		Input.HostKeyDown(KeyCode.RightArrow);
		Assert.True(g.RunUntil(() => p.locX >= 1800, 1500));
		g.Press(KeyCode.C);
		Assert.True(g.RunUntil(() => p.health == 0, 1500));
		Input.HostKeyUp(KeyCode.RightArrow);
		Assert.True(g.RunUntil(() => server.Pages().Contains("setdeath"), 60));
		System.Text.Json.JsonElement death = server.Reports().Last().GetProperty("fields");
		Assert.Equal(((int)p.locX).ToString(), death.GetProperty("x").GetString());
		Assert.Equal("1", death.GetProperty("player").GetString());

		// Back at the start: walk and shoot to the low platform under the first tall cover, drop down to it and take
		// cover (up) for a second, then on to the checkpoint sign.
		Assert.True(g.RunUntil(() => g.main.game.player.gameStatus == "play" && g.main.game.gameStatus == "play", 600));
		p = g.main.game.player;
		Input.HostKeyDown(KeyCode.RightArrow);
		WalkAndShoot(() => p.locX > 2600, 2400);
		Input.HostKeyDown(KeyCode.DownArrow);
		Host.Frame();
		GameHost.Press(KeyCode.V);
		Input.HostKeyUp(KeyCode.DownArrow);
		Assert.True(g.RunUntil(() => p.locX > 2736, 120));
		Input.HostKeyUp(KeyCode.RightArrow);
		Assert.Equal(384, p.locY);
		Input.HostKeyDown(KeyCode.UpArrow);
		Assert.True(g.RunUntil(() => server.Pages().Contains("setincover"), 120));
		Input.HostKeyUp(KeyCode.UpArrow);
		System.Text.Json.JsonElement cover = server.Reports().Last().GetProperty("fields");
		Assert.Equal("384", cover.GetProperty("y").GetString());
		Input.HostKeyDown(KeyCode.RightArrow);
		WalkAndShoot(() => server.Pages().Contains("setcheckpoint"), 600);
		Input.HostKeyUp(KeyCode.RightArrow);
		System.Text.Json.JsonElement checkpoint = server.Reports().Last().GetProperty("fields");
		Assert.Equal("1", checkpoint.GetProperty("area").GetString());
		Assert.Equal("1", checkpoint.GetProperty("level").GetString());
		// The report carries the health the hunter came with; the checkpoint then refills it (story).
		Assert.InRange(int.Parse(checkpoint.GetProperty("h1").GetString()), 1, p.health);
		Assert.Equal(new[] { "setsystem", "setstartlevel", "setdeath", "setincover", "setcheckpoint" }, server.Pages());
	}
}
