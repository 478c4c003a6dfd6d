/*
 * Drives the game through its story menus with simulated key presses and checks the results on
 * menu ids, page statuses, drawn sprite text, GameData fields and the bytes of the save files.
 * Helpers are chained to reach deeper screens: ToModeMenu boots to the mode menu,
 * StoryToDifficulty and DifficultyToCarIntro go on from there, and NewStoryOnMap joins all three
 * and skips the car intro to reach the computer map. The later tests use Booted to stop after one
 * host frame and call GameData's save and load methods directly. A slot written by one GameRun is
 * read back by a new GameRun built on the same saves folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Story menus (jobs 3-9 and 33): mode, slots, difficulty, hunters, car intro, computer map, map pause, save errors.</summary>
public class StoryMenuTests
{
	/// <summary>
	/// The null-conditional gives null when no page is active, so a status check in a RunUntil
	/// predicate is false rather than throwing.
	/// </summary>
	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();

	/// <summary>True when a drawn text shows the first line of the game's string for key.</summary>
	static bool Shows(GameRun g, string key)
	{
		// Only the first line of the string is matched, because each drawn text shows up in the
		// screen listing as a "sprite=" entry and a multi-line string is not one entry.
		string text = g.main.gameText.GetString(key).Split('\n')[0];
		return Host.ScreenListing().Any(l => l.Contains("sprite=" + text));
	}

	/// <summary>Boot, then 1P (or 2P) from the start menu, until the mode menu shows its rows.</summary>
	static GameRun ToModeMenu(string saves = null, bool twoPlayers = false)
	{
		// A null saves argument is passed on to GameRun as given; Booted's callers later read that
		// run's files from Application.persistentDataPath.
		GameRun g = new GameRun(saves);
		g.ToStartMenu();
		// One DownArrow moves the start menu from the 1P row to the 2P row.
		if (twoPlayers) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "GameModeMenu" && Status(g) == "show"));
		return g;
	}

	/// <summary>Story on a saves folder with no slots: the poster, then the difficulty menu.</summary>
	static void StoryToDifficulty(GameRun g)
	{
		// This only reaches the difficulty menu when the folder has no slots; with slots the same
		// confirm opens SlotMenu, as the slot test shows.
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "DifficultyMenu", 300));
	}

	/// <summary>Difficulty confirmed as it stands, one hunter locked (confirm opens the info view, confirm again locks).</summary>
	static void DifficultyToCarIntro(GameRun g)
	{
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 300));
		// The first confirm opens the hunter's info view and the second locks it, which starts the
		// car intro.
		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "CarIntro", 200));
	}

	/// <summary>A new one-player story from boot to the computer map, the car intro skipped.</summary>
	static GameRun NewStoryOnMap()
	{
		GameRun g = ToModeMenu();
		StoryToDifficulty(g);
		DifficultyToCarIntro(g);
		g.Press(KeyCode.Return);
		// The Return above skips the car intro; the map then passes through its entry state before
		// it settles on "area".
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 120));
		return g;
	}

	/// <summary>
	/// Arcade asks a question first: X declines and returns to the mode menu, while confirming
	/// twice starts an arcade run with difficulty 2. Backing out and choosing Story with no slots
	/// leads straight to difficulty.
	/// </summary>
	[Fact]
	public void ArcadeAsksFirstAndStoryWithoutSlotsGoesToDifficulty()
	{
		GameRun g = ToModeMenu();
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("QuestionMenu", g.MenuId);
		Assert.True(Shows(g, "arcadeAsk"));
		g.Press(KeyCode.X);
		Assert.Equal("GameModeMenu", g.MenuId);
		Assert.Equal("show", Status(g));

		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu", 300));
		Assert.Equal(GameMode.Arcade, g.main.gameData.gameMode);
		Assert.Equal(2, g.main.gameData.Difficulty);
		Assert.True(g.RunUntil(() => Status(g) == "choose", 300));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "GameModeMenu" && Status(g) == "show"));

		StoryToDifficulty(g);
		Assert.Equal(GameMode.Story, g.main.gameData.gameMode);
		Assert.Empty(g.main.gameData.saveSlots);
	}

	/// <summary>
	/// Three GameRuns share one saves folder. The first creates slot0, the second lists it and then
	/// loads it, and the third deletes it.
	/// </summary>
	[Fact]
	public void SlotsSurviveRestartNewLoadAndDelete()
	{
		GameRun a = ToModeMenu();
		StoryToDifficulty(a);
		a.Press(KeyCode.DownArrow);
		DifficultyToCarIntro(a);
		string saves = a.saves;
		Assert.True(File.Exists(Path.Combine(saves, "slot0")));

		// Restart: the slot menu lists slot 0; the empty row below starts a new game in slot 1.
		GameRun b = ToModeMenu(saves);
		b.Press(KeyCode.Return);
		Assert.True(b.RunUntil(() => b.MenuId == "SlotMenu" && Status(b) == "show", 300));
		SaveSlot slot = Assert.Single(b.main.gameData.saveSlots);
		Assert.Equal((0, 2, Character.Mamba), (slot.id, slot.difficulty, slot.player1Character));
		Assert.True(Shows(b, "newGame"));
		b.Press(KeyCode.DownArrow);
		b.Press(KeyCode.Return);
		Assert.Equal("DifficultyMenu", b.MenuId);
		// The new game takes slot id 1 because id 0 is used, and its index stays -1 until the slot
		// is created.
		Assert.Equal((1, -1), (b.main.gameData.slotId, b.main.gameData.slotIndex));
		b.Press(KeyCode.X);
		Assert.True(b.RunUntil(() => b.MenuId == "SlotMenu" && Status(b) == "show"));
		b.Press(KeyCode.Return);
		Assert.True(b.RunUntil(() => b.MenuId == "CarIntro"));
		Assert.Equal((0, 0, 2, Character.Mamba), (b.main.gameData.slotIndex, b.main.gameData.slotId, b.main.gameData.Difficulty, b.main.gameData.player1Character));

		// Restart again: delete slot 0 (Z, then yes); with no slot left the story goes to difficulty.
		GameRun c = ToModeMenu(saves);
		c.Press(KeyCode.Return);
		Assert.True(c.RunUntil(() => c.MenuId == "SlotMenu" && Status(c) == "show", 300));
		Assert.Contains(Host.ScreenListing(), l => l.Contains("sprite=press #kz# to delete slot"));
		c.Press(KeyCode.Z);
		Assert.Equal("QuestionMenu", c.MenuId);
		Assert.True(Shows(c, "deleteSlotMessage"));
		c.Press(KeyCode.Return);
		Assert.True(c.RunUntil(() => c.MenuId == "DifficultyMenu"));
		Assert.False(File.Exists(Path.Combine(saves, "slot0")));
		Assert.Empty(c.main.gameData.saveSlots);
		// Byte 1 of the info goes back to 0 after the only slot is deleted; after the first slot
		// is created it is 1, as the two-player test shows.
		Assert.Equal(0, File.ReadAllBytes(Path.Combine(saves, "info"))[1]);
	}

	/// <summary>
	/// Badass is the third difficulty row. It stays locked, showing a message, until the info
	/// records a completed game. After a restart the same row is taken.
	/// </summary>
	[Fact]
	public void BadassLockedUntilACompletion()
	{
		GameRun g = ToModeMenu();
		StoryToDifficulty(g);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("MessageMenu", g.MenuId);
		Assert.True(Shows(g, "insaneLocked"));
		g.Press(KeyCode.Return);
		Assert.Equal("DifficultyMenu", g.MenuId);
		Assert.Equal(GameData.Normal, g.main.gameData.Difficulty);
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("ChoosePlayerMenu", g.MenuId);
		Assert.Equal(GameData.Hard, g.main.gameData.Difficulty);

		// A completed game is kept in the info; after a restart Badass can be chosen.
		g.main.gameData.gameCompletion = 1;
		g.main.gameData.StartSaveInfo();
		GameRun h = ToModeMenu(g.saves);
		StoryToDifficulty(h);
		h.Press(KeyCode.DownArrow);
		h.Press(KeyCode.DownArrow);
		h.Press(KeyCode.Return);
		Assert.Equal("ChoosePlayerMenu", h.MenuId);
		Assert.Equal(GameData.Badass, h.main.gameData.Difficulty);
	}

	/// <summary>
	/// P1 moves right to the next hunter and confirms, and P2 locks with R. Since P1 took the
	/// hunter that was P2's, P2 ends on MowMan.
	/// </summary>
	[Fact]
	public void TwoPlayersChooseHuntersAndCreateTheSlot()
	{
		GameRun g = ToModeMenu(twoPlayers: true);
		StoryToDifficulty(g);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 300));
		g.Press(KeyCode.RightArrow);
		g.Press(KeyCode.Return);
		g.Press(KeyCode.R);
		Assert.True(g.RunUntil(() => g.MenuId == "CarIntro", 200));
		// P1 moved onto P2's hunter and locked it: P2 is pushed on to the next one.
		Assert.Equal((Character.SawJaw, Character.MowMan), (g.main.gameData.player1Character, g.main.gameData.player2Character));
		Assert.True(g.main.mainMenu.speedrunTimerActive);
		byte[] info = File.ReadAllBytes(Path.Combine(g.saves, "info"));
		Assert.Equal(1, info[1]);
		// Bytes 5 to 11 of the info are compared with the hunters and the difficulty chosen here.
		Assert.Equal(new byte[] { 0, 0, (byte)Character.SawJaw, (byte)Character.MowMan, 1, 1, GameData.Normal }, info.Skip(5).Take(7).ToArray());
		Assert.True(File.Exists(Path.Combine(g.saves, "slot0")));
	}

	/// <summary>
	/// Left alone, the car intro runs for under 560 frames and hands over to the map in its "intro"
	/// state. Skipped with confirm, the map opens in "toArea" instead.
	/// </summary>
	[Fact]
	public void CarIntroPlaysToTheMapBootOrIsSkipped()
	{
		GameRun g = ToModeMenu();
		StoryToDifficulty(g);
		DifficultyToCarIntro(g);
		Assert.True(g.RunUntil(() => g.MenuId != "CarIntro", 560));
		Assert.Equal("ComputerMap", g.MenuId);
		Assert.Equal("intro", Status(g));
		Assert.True(g.RunUntil(() => Status(g) == "area", 600));

		GameRun h = ToModeMenu();
		StoryToDifficulty(h);
		DifficultyToCarIntro(h);
		h.Press(KeyCode.Return);
		Assert.Equal("ComputerMap", h.MenuId);
		Assert.Equal("toArea", Status(h));
	}

	/// <summary>The story's car intro and map play the computer theme, not the arcade's music.</summary>
	[Fact]
	public void StoryCarIntroAndMapPlayTheComputerTheme()
	{
		GameRun g = ToModeMenu();
		StoryToDifficulty(g);
		DifficultyToCarIntro(g);
		// The whole intro and map entry are allowed up to 1200 frames before the music check.
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 1200));
		Assert.Contains(Resources.FindObjectsOfTypeAll<AudioSource>(), s => s.isPlaying && s.clip?.name == "Audio/Music/ComputerTheme");
	}

	/// <summary>
	/// Walks the map: a denied locked area, then the first area's brief and level select, then
	/// intel, and finally engaging the first level.
	/// </summary>
	[Fact]
	public void MapAreaBriefLevelIntelEngage()
	{
		GameRun g = NewStoryOnMap();
		GameData gd = g.main.gameData;
		Assert.Equal(0, gd.areaNr);
		// Area 2 is locked: its access is denied.
		g.Press(KeyCode.RightArrow);
		// The predicate is never true, so this just runs 60 frames for the map to move to the next
		// area; the result is ignored.
		g.RunUntil(() => false, 60);
		Assert.Equal(1, gd.areaNr);
		g.Press(KeyCode.Return);
		g.RunUntil(() => false, 30);
		Assert.Equal("area", Status(g));
		Assert.False(gd.GetBriefPlayed());
		g.Press(KeyCode.LeftArrow);
		g.RunUntil(() => false, 60);
		Assert.Equal(0, gd.areaNr);

		// First visit of area 1: the brief, skipped with confirm, then the level select.
		Assert.False(gd.GetBriefPlayed());
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => Status(g) == "brief", 120));
		Assert.Equal(0, gd.areaNr);
		Assert.True(gd.GetBriefPlayed());
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => Status(g) == "level", 120));
		Assert.True(g.RunUntil(() => gd.GetLevelState(0, 0) == "open", 300));
		// The bounty shows after the map pans to it: Z (intel) is heeded from then on.
		for (int i = 0; i < 30 && !Shows(g, "objectives"); i++) g.Press(KeyCode.Z);
		Assert.True(Shows(g, "objectives"));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => !Shows(g, "objectives"), 120));

		// Back to the areas; the second visit goes straight to the level select, and engage loads the level.
		for (int i = 0; i < 30 && Status(g) == "level"; i++) g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => Status(g) == "area", 60));
		g.Press(KeyCode.Return);
		Assert.Equal("toLevel", Status(g));
		Assert.True(g.RunUntil(() => Status(g) == "level", 60));
		// Engage may take more than one confirm while the map is still moving, so Return is
		// repeated until the menu changes.
		for (int i = 0; i < 30 && g.MenuId == "ComputerMap"; i++) g.Press(KeyCode.Return);
		Assert.Equal("LoadLevel", g.MenuId);
		Assert.Equal((0, 0), (gd.areaNr, gd.levelNr));
	}

	// A pad's Start pauses the map while the intel panel still fades in; quitting then stops the panel before its page
	// is built.
	[Fact]
	public void QuitFromMapPauseWhileIntelFadesIn()
	{
		// A pad is attached for the Start button. The finally block detaches it even if an assert
		// fails.
		Rewired.Joystick pad = Rewired.ReInput.AttachJoystick("Xbox One Controller");
		try
		{
			GameRun g = NewStoryOnMap();
			g.Press(KeyCode.Return);
			Assert.True(g.RunUntil(() => Status(g) == "brief", 120));
			g.Press(KeyCode.Return);
			Assert.True(g.RunUntil(() => Status(g) == "level", 120));
			// The level view is a private field of ComputerMap and is read by reflection from the
			// active page so its status can be watched.
			ComputerLevel level = (ComputerLevel)typeof(ComputerMap).GetField("computerLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(g.main.mainMenu.active);
			for (int i = 0; i < 60 && level.status != "info"; i++) g.Press(KeyCode.Z, 1);
			Assert.Equal("info", level.status);
			// Start is held across one GameHost.Run call and released across another, so the pause
			// menu opens on a full press and release.
			pad.SetButton(Rewired.ActionMap.buttons["Start"], true);
			GameHost.Run(2);
			pad.SetButton(Rewired.ActionMap.buttons["Start"], false);
			GameHost.Run(2);
			Assert.Equal("MapPauseMenu", g.MenuId);
			// Four downs reach the quit row of the map pause menu; the question that follows is
			// confirmed.
			for (int i = 0; i < 4; i++) g.Press(KeyCode.DownArrow);
			g.Press(KeyCode.Return);
			Assert.Equal("QuestionMenu", g.MenuId);
			g.Press(KeyCode.Return);
			Assert.True(g.RunUntil(() => g.MenuId == "LogoMenu", 200));
		}
		finally { Rewired.ReInput.DetachJoystick(pad); }
	}

	/// <summary>
	/// Selects the locked second area, switches the language through map pause, options and
	/// language, then checks that the rebuilt map still denies that area.
	/// </summary>
	[Fact]
	public void LockedAreaStaysDeniedAfterALanguageChangeRebuildsTheMap()
	{
		GameRun g = NewStoryOnMap();
		GameData gd = g.main.gameData;
		g.Press(KeyCode.RightArrow);
		g.RunUntil(() => false, 60);
		Assert.Equal(1, gd.areaNr);
		// Map pause: options, language, japanese; the map is built again at the locked area.
		g.Press(KeyCode.Escape);
		for (int i = 0; i < 3; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "OptionMenu" && Status(g) == "show", 200));
		for (int i = 0; i < 4; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LanguageMenu" && Status(g) == "show", 200));
		// The page is kept so the wait below can tell that the language change has built a new
		// LanguageMenu.
		MenuPage before = g.main.mainMenu.active;
		for (int i = 0; i < 3; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LanguageMenu" && g.main.mainMenu.active != before && Status(g) == "show", 200));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "OptionMenu" && Status(g) == "show", 200));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 200));
		Assert.Equal(1, gd.areaNr);
		// Sixty frames pass before confirm, so the denial is tested on a settled map and not
		// during the rebuild.
		g.RunUntil(() => false, 60);
		g.Press(KeyCode.Return);
		g.RunUntil(() => false, 30);
		Assert.Equal("area", Status(g));
		Assert.False(gd.GetBriefPlayed());
	}

	/// <summary>
	/// Checks each map pause row in turn: resume, change hunter, join player 2 (after which the row
	/// reads kickPlayer2), options, and quit to the logo menu.
	/// </summary>
	[Fact]
	public void MapPauseResumeChangeHunterJoinOptionsQuit()
	{
		GameRun g = NewStoryOnMap();
		g.Press(KeyCode.Escape);
		Assert.Equal("MapPauseMenu", g.MenuId);
		foreach (string row in new[] { "resume", "changeCharacter", "joinPlayer2", "options", "quit" })
			Assert.True(Shows(g, row), row);
		g.Press(KeyCode.Return);
		Assert.Equal("ComputerMap", g.MenuId);

		// Change hunter: SawJaw is kept and saved to the slot's info.
		g.Press(KeyCode.Escape);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 300));
		g.Press(KeyCode.RightArrow);
		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 300));
		Assert.Equal(Character.SawJaw, g.main.gameData.player1Character);
		// Byte 7 of the info holds player 1's hunter after the change; byte 8 holds player 2's
		// after the join below.
		Assert.Equal((byte)Character.SawJaw, File.ReadAllBytes(Path.Combine(g.saves, "info"))[7]);

		// Join player 2: yes, then P2 (R) locks the next free hunter; the map comes back with two players.
		g.Press(KeyCode.Escape);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("QuestionMenu", g.MenuId);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 300));
		g.Press(KeyCode.Return);
		g.Press(KeyCode.R);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 300));
		Assert.Equal((2, Character.MowMan), (g.main.gameData.players, g.main.gameData.player2Character));
		Assert.Equal((byte)Character.MowMan, File.ReadAllBytes(Path.Combine(g.saves, "info"))[8]);

		g.Press(KeyCode.Escape);
		Assert.True(Shows(g, "kickPlayer2"));
		for (int i = 0; i < 3; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("OptionMenu", g.MenuId);
		g.Press(KeyCode.X);
		Assert.Equal("MapPauseMenu", g.MenuId);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.Equal("QuestionMenu", g.MenuId);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LogoMenu", 200));
	}

	/// <summary>
	/// A corrupt info shows its message at the first story confirm. A folder named slot0 then makes
	/// the slot write fail, and the retry succeeds once the folder is deleted.
	/// </summary>
	[Fact]
	public void CorruptInfoAndUnwritableSlotShowTheirDialogs()
	{
		// Each run gets its own temporary folder, so files from other tests can't affect it.
		string saves = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		File.WriteAllBytes(Path.Combine(saves, "info"), new byte[] { 99, 0, 0, 0, 0 });
		// A folder where the slot file should go: the slot can't be written.
		Directory.CreateDirectory(Path.Combine(saves, "slot0"));

		GameRun g = new GameRun(saves);
		g.ToStartMenu();
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "MessageMenu"));
		Assert.True(Shows(g, "failedLoadCorruptData"));
		g.Press(KeyCode.Return);
		Assert.Equal("GameModeMenu", g.MenuId);

		StoryToDifficulty(g);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 300));
		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		// A failed slot write leads to RetryMessageMenu and not to the car intro.
		Assert.True(g.RunUntil(() => g.MenuId == "RetryMessageMenu", 100));
		Assert.True(Shows(g, "failedSaveSlot"));

		// Removing the folder before confirming lets the retried write create the slot file.
		Directory.Delete(Path.Combine(saves, "slot0"));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "CarIntro", 200));
		Assert.True(File.Exists(Path.Combine(saves, "slot0")));
	}

	/// <summary>An info whose slot holds a date out of range is damaged data: the message shows at once.</summary>
	[Fact]
	public void InfoWithABadDateShowsTheDamagedDataMessageAtOnce()
	{
		string saves = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		File.WriteAllBytes(Path.Combine(saves, "info"), new byte[] { 0, 1, 0, 0, 0, 0, 10, 0, 255, 1, 1, 2, 255, 255, 255, 255, 255, 255, 255, 255 });

		GameRun g = new GameRun(saves);
		g.ToStartMenu();
		g.Press(KeyCode.Return);
		// The menu is checked right after the press, without RunUntil, because the message must
		// show in the same step.
		Assert.Equal("MessageMenu", g.MenuId);
		Assert.True(Shows(g, "failedLoadCorruptData"));
	}

	/// <summary>Boots only as far as Main.Start (GameData, LocalStorage and the menus exist).</summary>
	static GameData Booted(string saves = null)
	{
		GameRun g = new GameRun(saves);
		// One host frame is enough to run Main.Start.
		Host.Frame();
		return g.main.gameData;
	}

	/// <summary>
	/// Writes a slot with hand-set states, then boots again on persistentDataPath and reads the
	/// info summary and the slot back.
	/// </summary>
	[Fact]
	public void SlotAndInfoBytesReadBackAfterRestart()
	{
		GameData gd = Booted();
		gd.Difficulty = GameData.Hard;
		gd.AddSaveSlot(2);
		gd.player1Character = Character.MowMan;
		gd.continues = 3;
		// The three bools are read back as kills, survive, stash in that order: true, false, true
		// gives kills and stash with no survive.
		gd.SetLevelState(0, 0, "killed", 1234, true, false, true);
		gd.SetLevelState(0, 1, "killed", 70000, false, true, false);
		gd.SetLevelState(0, 2, "open");
		gd.SetBriefPlayed();
		gd.SetAreaState(1, "open");
		gd.StartSaveSlot();
		DateTime lastPlay = gd.saveSlots[0].lastPlay;

		GameData hd = Booted(Application.persistentDataPath);
		hd.StartLoadInfo();
		SaveSlot slot = Assert.Single(hd.saveSlots);
		// Completion: 2 a killed level, +1 each for kills, stash, survive; the walk stops at the first unkilled level (1-3).
		Assert.Equal((2, 7, Character.MowMan, Character.None, 1, 3, GameData.Hard, lastPlay),
			(slot.id, slot.completion, slot.player1Character, slot.player2Character, slot.area, slot.level, slot.difficulty, slot.lastPlay));

		hd.StartLoadSlot(0);
		Assert.Equal((3, GameData.Hard, Character.MowMan), (hd.continues, hd.Difficulty, hd.player1Character));
		Assert.Equal(new[] { "open", "open", "locked", "locked", "locked" }, hd.areaData.Select(a => a.state));
		Assert.Equal(new[] { "killed", "killed", "open", "locked", "locked" }, hd.areaData[0].levels.Select(l => l.state));
		Assert.True(hd.areaData[0].briefPlayed);
		Assert.False(hd.areaData[1].briefPlayed);
		LevelData l0 = hd.areaData[0].levels[0], l1 = hd.areaData[0].levels[1];
		Assert.Equal((1234, true, true, false), (l0.time, l0.kills, l0.stash, l0.survive));
		Assert.Equal((70000, false, false, true), (l1.time, l1.kills, l1.stash, l1.survive));
		Assert.Equal("locked", hd.GetLevelState(1, 0));
	}

	/// <summary>
	/// Every level of areas 1 to 4 is killed with all three bonuses, worth 5 each, so each fully
	/// counted area adds 25.
	/// </summary>
	[Fact]
	public void CompletionWalksAreasInOrderAndUnlocksCheatsAt100()
	{
		GameData gd = Booted();
		gd.AddSaveSlot();
		for (int a = 0; a < 4; a++)
			for (int l = 0; l < 5; l++)
				gd.SetLevelState(a, l, "killed", 100, true, true, true);
		// Area 2 still locked: only area 1 counts.
		gd.StartSaveSlot();
		// Area 2 is locked, so the walk stops after area 1: 5 levels times 5 is 25, at area 1,
		// level 5.
		Assert.Equal((25, 1, 5), (gd.saveSlots[0].completion, gd.saveSlots[0].area, gd.saveSlots[0].level));
		Assert.False(gd.CheatAllowed);

		gd.SetAreaState(1, "open");
		gd.SetAreaState(2, "open");
		gd.SetLevelState(2, 0, "open");
		gd.StartSaveSlot();
		// Areas 1 and 2 make 50, and area 3's first level is only open, so the walk stops at area
		// 3, level 1.
		Assert.Equal((50, 3, 1), (gd.saveSlots[0].completion, gd.saveSlots[0].area, gd.saveSlots[0].level));
		Assert.False(gd.CheatAllowed);

		gd.SetLevelState(2, 0, "killed", 100, true, true, true);
		gd.SetAreaState(3, "open");
		gd.StartSaveSlot();
		// All four areas are now counted, 4 times 25 is 100, which allows cheats, shows a message
		// and stores 100 in byte 6 of the info.
		Assert.Equal(100, gd.saveSlots[0].completion);
		Assert.True(gd.CheatAllowed);
		Assert.Equal("MessageMenu", GameHost.main.mainMenu.active.menuId);
		Assert.Equal(100, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "info"))[6]);
	}

	/// <summary>
	/// A level is opened only from "locked", and a new slot takes the first id not in use.
	/// </summary>
	[Fact]
	public void LevelUnlocksOnlyFromLockedAndNewSlotTakesAFreeId()
	{
		GameData gd = Booted();
		gd.SetLevelNr(0);
		// Level 2 is locked, so this leaves levelNr at 0.
		gd.SetActiveLevelIfUnlocked(1);
		Assert.Equal(0, gd.levelNr);
		Assert.True(gd.CheckUnlockingLevel(1));
		Assert.Equal((1, "open"), (gd.levelNr, gd.GetLevelState(0, 1)));
		gd.SetLevelState(0, 1, "killed");
		// A killed level is not unlocked again, and its state stays "killed".
		Assert.False(gd.CheckUnlockingLevel(1));
		Assert.Equal("killed", gd.GetLevelState(0, 1));

		gd.AddSaveSlot(1);
		gd.AddSaveSlot(0);
		gd.AddSaveSlot(0);
		// The second request for id 0 finds it taken and gets 2, the lowest free id; it is the
		// third entry, so slotIndex is 2.
		Assert.Equal(new[] { 1, 0, 2 }, gd.saveSlots.Select(x => x.id));
		Assert.Equal((2, 2), (gd.slotIndex, gd.slotId));
	}

	[Fact]
	public void LoadErrorsCorruptSlotShowsMessageMissingSlotDoesNot()
	{
		GameData gd = Booted();
		gd.AddSaveSlot(0);
		gd.AddSaveSlot(1);
		gd.StartSaveSlot();
		// Slot 1's file is replaced by three bytes, which is too short to load.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "slot1"), new byte[] { 0, 0, 1 });
		MainMenu menu = GameHost.main.mainMenu;
		// The current page is kept so the test can show that loading the missing slot0 opens no
		// page.
		string first = menu.active?.menuId;

		gd.StartLoadInfo();
		Assert.Equal(2, gd.saveSlots.Count);
		// slot0 was never written: not found, no message.
		gd.StartLoadSlot(0);
		Assert.Equal(first, menu.active?.menuId);
		// slot1 is cut short: corrupt data.
		gd.StartLoadSlot(1);
		Assert.Equal("MessageMenu", menu.active.menuId);
		Assert.Contains(Host.ScreenListing(), l => l.Contains("sprite=" + GameHost.main.gameText.GetString("failedLoadCorruptData").Split('\n')[0]));
	}
}
