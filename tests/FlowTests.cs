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
	static void ToPlay(GameRun g)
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

	/// <summary>Holds right and taps shoot (or only holds right) until the condition holds.</summary>
	static bool WalkRight(GameRun g, Func<bool> until, int maxFrames, bool shoot = true)
	{
		Down(KeyCode.RightArrow);
		bool ok = false;
		for (int f = 0; f < maxFrames && !(ok = until()); f += 8)
		{
			if (shoot) Down(KeyCode.C);
			g.RunUntil(() => false, 4);
			if (shoot) Up(KeyCode.C);
			g.RunUntil(() => false, 4);
		}
		Up(KeyCode.RightArrow);
		Host.Frame();
		return ok || until();
	}

	static void Downs(GameRun g, int n)
	{
		for (int i = 0; i < n; i++) g.Press(KeyCode.DownArrow, 5);
	}

	/// <summary>Faces 1-1's bounty and shoots it, every 8 frames, until the condition holds (deaths and restarts included).</summary>
	static bool FightAngel(GameRun g, Func<bool> until, int maxFrames)
	{
		Game game = g.main.game;
		for (int f = 0; f < maxFrames; f += 8)
		{
			if (until()) return true;
			GeneralObject angel = game.objectArray.LastOrDefault(o => o is EnemyAngel && o.isOK);
			if (angel == null || game.gameStatus != "play") { g.RunUntil(() => false, 8); continue; }
			KeyCode face = angel.x < game.player.locX ? KeyCode.LeftArrow : KeyCode.RightArrow;
			Down(face); Down(KeyCode.C);
			Host.Frame();
			Up(face);
			g.RunUntil(() => false, 3);
			Up(KeyCode.C);
			g.RunUntil(() => false, 4);
		}
		return until();
	}

	/// <summary>1-1 from its start: past the checkpoint sign (x 3480), shooting, then on without shooting to the bounty, whose
	/// fight start is the next checkpoint.</summary>
	static void ToBounty(GameRun g)
	{
		Game game = g.main.game;
		Assert.True(WalkRight(g, () => game.checkpointId != -1, 3000));
		Checkpoint sign = Assert.IsType<Checkpoint>(game.checkpointList[game.checkpointId]);
		Assert.Equal(3480, (int)sign.x);
		Assert.True(WalkRight(g, () => game.atBounty, 3000, false));
		Assert.True(g.RunUntil(() => game.gameStatus == "play" && game.player.gameStatus == "play", 1200));
	}

	[Fact]
	public void Job14_CheckpointsThenDeathRestartsAtTheLastOneWithTheDeathCounted()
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
		Assert.Same(bountyPoint, game.checkpointList[game.checkpointId]);
		Assert.InRange(game.player.locX, bountyPoint.GetX() - 20, bountyPoint.GetX() + 20);
	}

	[Fact]
	public void Job18_BountyKilledShowsLevelCompleteSavesAndOpensTheNextLevel()
	{
		GameRun g = NewStoryInLevel();
		Game game = g.main.game;
		GameData data = g.main.gameData;
		ToBounty(g);
		Assert.True(FightAngel(g, () => g.MenuId == "LevelCompleteStory", 20000));
		Assert.Equal("levelDone", game.gameStatus);
		// Return skips the counting; the trophies are decided, the level saved, the next level opened.
		g.RunUntil(() => false, 200);
		g.Press(KeyCode.Return, 30);
		Assert.True(g.RunUntil(() => data.GetLevelState(0, 1) == "open", 600));
		Assert.Equal("killed", data.GetLevelState(0, 0));
		Assert.Equal("stagecomplete", data.GetMapStatus());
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
	public void Job17_PauseMenuResumesOpensOptionsRestartsAndQuits()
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
		WalkRight(g, () => game.player.locX > 300, 400, false);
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
	public void Job22_GameOverScreenRetriesTheLevelOrGoesBackToTheMap()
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
}
