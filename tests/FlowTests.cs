using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Inside and around a story level: checkpoints and restarts, the pause menu, level complete, the ending, game over.</summary>
public class FlowTests
{
	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();
	static void Down(KeyCode k) { Input.HostKeyDown(k); }
	static void Up(KeyCode k) { Input.HostKeyUp(k); }

	/// <summary>From the start menu (or the map), Return on every page until the loaded level waits for its key,
	/// then that key, until the player walks in and can play.</summary>
	internal static void ToPlay(GameRun g)
	{
		for (int i = 0; i < 80 && !(g.MenuId == "LoadLevel" && g.main.game?.gameStatus == "waitplay"); i++)
		{
			if (g.MenuId == "LoadLevel") { g.RunUntil(() => g.main.game?.gameStatus == "waitplay", 60); continue; }
			g.Press(KeyCode.Return, 20);
		}
		Assert.True(g.RunUntil(() => Status(g) == "engage", 300));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.main.game.gameStatus == "play" && g.main.game.player.gameStatus == "play" && g.MenuId == null, 600));
	}

	static GameRun NewStoryInLevel(string saves = null)
	{
		GameRun g = new GameRun(saves);
		g.ToStartMenu();
		ToPlay(g);
		return g;
	}

	/// <summary>Holds right, without shooting, until the condition holds.</summary>
	static void WalkRight(GameRun g, Func<bool> until, int maxFrames)
	{
		Down(KeyCode.RightArrow);
		g.RunUntil(until, maxFrames);
		Up(KeyCode.RightArrow);
		Host.Frame();
	}

	static void Downs(GameRun g, int n)
	{
		for (int i = 0; i < n; i++) g.Press(KeyCode.DownArrow, 5);
	}

	/// <summary>1-1 from its start by play, through its enemies: past the checkpoint sign (x 3480), then on to the bounty, whose
	/// fight start is the next checkpoint.</summary>
	static void ToBounty(GameRun g)
	{
		Game game = g.main.game;
		Assert.True(g.Advance(() => game.checkpointId != -1, 3000));
		Checkpoint sign = Assert.IsType<Checkpoint>(game.checkpointList[game.checkpointId]);
		Assert.Equal(3480, (int)sign.x);
		Host.Frame(); // Advance lets go of its keys: a frame passes before they are pressed again.
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.gameStatus == "play" && game.player.gameStatus == "play", 1200));
	}

	[Fact]
	public void CheckpointsThenDeathRestartsAtTheLastOneWithTheDeathCounted()
	{
		GameRun g = NewStoryInLevel();
		Game game = g.main.game;
		Assert.Equal(-1, game.checkpointId);
		ToBounty(g);
		Assert.Equal(0, game.deaths);
		GeneralObject bountyPoint = game.checkpointList[game.checkpointId];
		Assert.IsAssignableFrom<Enemy2>(bountyPoint);
		// Standing in the bounty's attacks until the hunter dies: the fade, then the restart from that checkpoint.
		Assert.True(g.RunUntil(() => game.gameStatus == "gameover", 3000));
		Assert.True(g.RunUntil(() => game.gameStatus == "play", 600));
		Assert.Equal(1, game.deaths);
		Assert.Equal(5, game.player.health);
		// The level objects are built again; the checkpoint is the new bounty, where the hunter stands.
		GeneralObject restartPoint = game.checkpointList[game.checkpointId];
		Assert.IsType(bountyPoint.GetType(), restartPoint);
		Assert.True(game.atBounty);
		Assert.InRange(game.player.locX, restartPoint.GetX() - 20, restartPoint.GetX() + 20);
	}

	/// <summary>
	/// 1-1 ends when its bounty (1200 health) dies; a test's shooting doesn't kill it in reasonable time, so the test makes
	/// the call the bounty's death makes at the end of its outro (Game.StartLevelDone), here on a fresh 1-1; keys from there.
	/// </summary>
	[Fact]
	public void LevelDoneShowsLevelCompleteSavesAndOpensTheNextLevel()
	{
		GameRun g = NewStoryInLevel();
		Game game = g.main.game;
		GameData data = g.main.gameData;
		Assert.Equal("open", data.GetLevelState(0, 0));
		Assert.Equal("locked", data.GetLevelState(0, 1));
		g.RunUntil(() => false, 60);
		game.StartLevelDone();
		Assert.Equal("LevelCompleteStory", g.MenuId);
		Assert.Equal("levelDone", game.gameStatus);
		// Return skips the counting; the trophies are decided, the level saved, the next level opened.
		g.RunUntil(() => false, 200);
		g.Press(KeyCode.Return, 30);
		Assert.True(g.RunUntil(() => data.GetLevelState(0, 1) == "open", 600));
		Assert.Equal("killed", data.GetLevelState(0, 0));
		Assert.Equal("stagecomplete", data.GetMapStatus());
		// No death: the survival trophy; no kills or stashes: not the other two.
		Assert.True(data.areaData[0].levels[0].survive);
		Assert.False(data.areaData[0].levels[0].kills);
		Assert.False(data.areaData[0].levels[0].stash);
		Assert.True(data.areaData[0].levels[0].time > 0);
		// Proceed: back to the map's level select.
		g.RunUntil(() => false, 60);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "level", 400));

		// The slot file holds what the screen decided.
		data.SetCleanProgress();
		Assert.True(data.LoadSlot(File.ReadAllBytes(Path.Combine(g.saves, "slot0"))));
		Assert.Equal("killed", data.GetLevelState(0, 0));
		Assert.Equal("open", data.GetLevelState(0, 1));
		Assert.Equal("locked", data.GetLevelState(0, 2));
	}

	[Fact]
	public void PauseMenuResumesOpensOptionsRestartsAndQuits()
	{
		GameRun g = NewStoryInLevel();
		Game game = g.main.game;
		// Escape pauses; Back (X) resumes.
		g.Press(KeyCode.Escape, 30);
		Assert.Equal("PauseMenu", g.MenuId);
		Assert.Equal("gameMenu", game.gameStatus);
		Assert.Equal("play", g.main.mainMenu.storedGameStatus);
		g.Press(KeyCode.X, 30);
		Assert.Null(g.MenuId);
		Assert.Equal("play", game.gameStatus);
		// Escape on the pause resumes too; the game doesn't pause again on that press.
		g.Press(KeyCode.Escape, 30);
		g.Press(KeyCode.Escape, 30);
		Assert.Null(g.MenuId);
		Assert.Equal("play", game.gameStatus);

		// Story rows: resume, change hunter, join, options, restart, quit. Options opens over the pause and Back returns.
		g.Press(KeyCode.Escape, 30);
		Downs(g, 3);
		g.Press(KeyCode.Return, 30);
		Assert.Equal("OptionMenu", g.MenuId);
		g.Press(KeyCode.X, 30);
		Assert.Equal("PauseMenu", g.MenuId);

		// Restart, yes: the level loads again and starts on a key, the hunter back at its start.
		g.Press(KeyCode.X, 30);
		Assert.Equal("play", game.gameStatus);
		WalkRight(g, () => game.player.locX > 300, 400);
		g.Press(KeyCode.Escape, 30);
		Downs(g, 4);
		g.Press(KeyCode.Return, 30);
		Assert.Equal("QuestionMenu", g.MenuId);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LoadLevel", 200));
		ToPlay(g);
		Assert.Same(game, g.main.game);
		Assert.Equal(104, (int)game.player.locX);

		// Change hunter, yes: the hunter chooser opens; a hunter picked, the map comes back at level select.
		g.Press(KeyCode.Escape, 30);
		Downs(g, 1);
		g.Press(KeyCode.Return, 30);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu", 200));
		Assert.Equal("level", g.main.gameData.GetMapStatus());

		// Quit, level select, yes: to the computer map at level select.
		ToPlay(g);
		g.Press(KeyCode.Escape, 30);
		g.Press(KeyCode.UpArrow, 5);
		g.Press(KeyCode.Return, 30);
		Assert.Equal("AbandonGameMenu", g.MenuId);
		g.Press(KeyCode.Return, 30);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "level", 300));

		// Quit, exit to menu, yes: the fade, then the logo menu.
		ToPlay(g);
		g.Press(KeyCode.Escape, 30);
		g.Press(KeyCode.UpArrow, 5);
		g.Press(KeyCode.Return, 30);
		g.Press(KeyCode.DownArrow, 5);
		g.Press(KeyCode.Return, 30);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LogoMenu", 200));
		Assert.Equal("gameMenu", game.gameStatus);
	}

	/// <summary>
	/// Story deaths always restart from a checkpoint (Game.CheckGameOver sets restartFromCheckpoint), so the game over
	/// screen comes only from a ResetGame("gameover") without it (e.g. the death fade's callback landing after a boss
	/// transition cleared it). The test makes that call in a running level, as the fade would, then uses the screen's keys.
	/// </summary>
	[Fact]
	public void GameOverScreenRetriesTheLevelOrGoesBackToTheMap()
	{
		GameRun g = NewStoryInLevel();
		Game game = g.main.game;
		game.restartFromCheckpoint = false;
		game.ResetGame("gameover");
		Assert.Equal("GameOverMenu", g.MenuId);
		Assert.Equal(-1, game.checkpointId);
		Assert.True(g.RunUntil(() => Status(g) == "show", 100));
		// Retry (the first row): the level loads again.
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "LoadLevel", 100));
		ToPlay(g);

		game.restartFromCheckpoint = false;
		game.ResetGame("gameover");
		Assert.True(g.RunUntil(() => Status(g) == "show", 100));
		g.Press(KeyCode.DownArrow, 5);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap", 200));
	}

	/// <summary>A new story to the map (which makes slot 0), progress set and saved by the game's own StartSaveSlot (areas up
	/// to the last level open; each level killed, with all trophies, where done(area, level) holds, else open), then a new
	/// run on those saves at the video menu's fixed 60 fps: Story, the slot loaded, its map and Engage, until the level
	/// plays.</summary>
	static GameRun SlotInLevel(Func<int, int, bool> done)
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		for (int i = 0; i < 40 && !(g.MenuId == "ComputerMap" && Status(g) == "area"); i++) g.Press(KeyCode.Return, 20);
		GameData data = g.main.gameData;
		bool open = true;
		for (int a = 0; a < 4 && open; a++)
		{
			data.SetAreaState(a, "open");
			data.areaData[a].briefPlayed = true;
			data.areaData[a].areaShown = true;
			for (int l = 0; l < 5 && open; l++)
			{
				open = done(a, l);
				data.SetLevelState(a, l, open ? "killed" : "open", open ? 3600 : 0, open, open, open);
			}
		}
		data.StartSaveSlot();
		Assert.Equal(0, data.gameCompletion);
		BossTests.PickFixed60Fps(g);

		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		ToPlay(h);
		return h;
	}

	/// <summary>
	/// The ending from a story slot whose earlier levels are done: the slot is made on this machine by a new story and the
	/// game's own save (GameData.StartSaveSlot), then loaded from the slot menu, whose map goes straight to 4-5. All on
	/// keys: 4-5 to the mech's fight (ShogunIntro loads 4-5a), the mech until its death loads the end fight (4-5b), the
	/// end fight until the shogun's death starts the outro, then the ending.
	/// </summary>
	[Fact]
	public void LastLevelDoneRunsOutroCreditsAndUnlocksTheDifficulty()
	{
		GameRun h = SlotInLevel((a, l) => a < 3 || l < 4);
		Game game = h.main.game;
		BossTests.PlayToMechFight(h);
		Assert.True(BossTests.FightMech(h, 12000) >= 0, "mech health " + game.objectArray.OfType<EnemyShogunMechSystem>().FirstOrDefault()?.shogun?.health);
		Assert.True(h.RunUntil(() => h.main.devLevelName == "4-5b_no1_suspects" && game.gameStatus == "play" && game.objectArray.OfType<ShogunEndFightSystem>().Any(), 1200), h.main.devLevelName + " " + game.gameStatus + " " + h.MenuId);
		BossTests.PlayEndFight(h);

		// The outro's talk, then the level complete screen of the last level: the game saved as complete.
		Assert.True(h.RunUntil(() => h.MenuId == "LevelCompleteStory", 3000));
		h.RunUntil(() => false, 200);
		// The results show over their black backdrop.
		Assert.Contains(Host.ScreenListing(), l => l.Contains("/LevelComplete sprite=") && !l.Contains(",0)"));
		h.Press(KeyCode.Return, 30);
		Assert.True(h.RunUntil(() => h.main.gameData.GetMapStatus() == "gamecomplete", 600));
		Assert.Equal("killed", h.main.gameData.GetLevelState(3, 4));
		Assert.Equal(2, h.main.gameData.gameCompletion);
		Assert.True(h.main.gameData.promptUnlockedDifficulty);
		Assert.Equal(2, File.ReadAllBytes(Path.Combine(h.saves, "info"))[2]);
		h.RunUntil(() => false, 60);
		h.Press(KeyCode.Return);

		// The fall and the rescue flyby, the map's ending brief, then the credits (a key skips them).
		Assert.True(h.RunUntil(() => h.MenuId == "ComputerMap", 3000));
		Assert.True(h.RunUntil(() => h.MenuId == "Credits", 3000));
		h.RunUntil(() => false, 300);
		h.Press(KeyCode.Return);
		// First completion: the difficulty unlock notice, once; proceed goes to the main menu.
		Assert.True(h.RunUntil(() => h.MenuId == "DifficultyMenu", 300));
		Assert.IsType<DifficultyUnlocked>(h.main.mainMenu.active);
		Assert.False(h.main.gameData.promptUnlockedDifficulty);
		h.RunUntil(() => false, 80);
		h.Press(KeyCode.Return);
		Assert.True(h.RunUntil(() => h.MenuId == "LogoMenu", 200));
		// The completion is kept with the saves info: read back on the next start, it unlocks Badass.
		GameRun k = new GameRun(h.saves);
		k.ToStartMenu();
		k.main.gameData.StartLoadInfo();
		Assert.Equal(2, k.main.gameData.gameCompletion);
	}

	/// <summary>Completion counts the run of finished levels from 1-1 (2 each, +1 a trophy) and is saved with the slot's
	/// place (the first level not done); reaching 100 unlocks the cheat menu, with its message; the game's loaders read it
	/// all back from the files.</summary>
	[Fact]
	public void Rules_SlotCompletionPlaceAndCheatUnlockAreSavedAndReadBack()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		GameData data = g.main.gameData;
		data.SetCleanProgress();
		data.player1Character = Character.SawJaw;
		data.AddSaveSlot();
		for (int l = 0; l < 5; l++) data.SetLevelState(0, l, "killed", 600, l == 0, l == 0, l == 0);
		data.SetAreaState(1, "open");
		data.SetLevelState(1, 0, "open");
		// A finished level after the first unfinished one doesn't count.
		data.SetLevelState(1, 1, "killed", 600, true, true, true);
		data.StartSaveSlot();
		SaveSlot slot = data.saveSlots[0];
		Assert.Equal(5 + 4 * 2, slot.completion);
		Assert.Equal(2, slot.area);
		Assert.Equal(1, slot.level);
		Assert.False(data.CheatAllowed);
		Assert.Equal("StartMenu", g.MenuId);

		for (int a = 0; a < 4; a++)
		{
			data.SetAreaState(a, "open");
			for (int l = 0; l < 5; l++) data.SetLevelState(a, l, "killed", 600, true, true, true);
		}
		data.StartSaveSlot();
		Assert.Equal(100, data.saveSlots[0].completion);
		Assert.True(data.CheatAllowed);
		Assert.Equal("MessageMenu", g.MenuId);

		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		GameData back = h.main.gameData;
		back.StartLoadInfo();
		SaveSlot read = Assert.Single(back.saveSlots);
		Assert.Equal(100, read.completion);
		Assert.Equal(Character.SawJaw, read.player1Character);
		back.StartLoadSlot(0);
		Assert.True(back.CheatAllowed);
		Assert.Equal("open", back.GetAreaState(3));
		Assert.Equal("locked", back.GetAreaState(4));
		Assert.Equal("killed", back.GetLevelState(3, 4));
		Assert.True(back.areaData[3].levels[4].stash);
		Assert.Equal(600, back.GetLevelTime(2, 2));
	}

	/// <summary>An area's last level done (the bounty's death call, as in
	/// LevelDoneShowsLevelCompleteSavesAndOpensTheNextLevel) opens the next area, not its levels nor
	/// the area after, and the map comes back.</summary>
	[Fact]
	public void Rules_AreaEndOpensTheNextArea()
	{
		GameRun h = SlotInLevel((a, l) => a == 0 && l < 4);
		Assert.Equal("1-5_hoodlum", h.main.devLevelName);
		GameData data = h.main.gameData;
		Assert.Equal("locked", data.GetAreaState(1));
		h.main.game.StartLevelDone();
		h.RunUntil(() => false, 200);
		h.Press(KeyCode.Return, 30);
		Assert.True(h.RunUntil(() => data.GetMapStatus() == "areacomplete", 600));
		Assert.Equal("open", data.GetAreaState(1));
		Assert.Equal("killed", data.GetLevelState(0, 4));
		Assert.Equal("locked", data.GetLevelState(1, 0));
		Assert.Equal("locked", data.GetAreaState(2));
		h.RunUntil(() => false, 60);
		h.Press(KeyCode.Return);
		Assert.True(h.RunUntil(() => h.MenuId == "ComputerMap", 400));
	}
}
