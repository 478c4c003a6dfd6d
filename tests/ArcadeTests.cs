using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>Arcade (jobs 20 and 21): the run from the mode menu, map, levels and scoring; continues, game over, initials, highscores.</summary>
public class ArcadeTests
{
	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();

	/// <summary>Boot, 1 player, Arcade, "proceed" on the first-time question, a hunter locked, until the arcade map
	/// shows its areas; the menus seen on the way.</summary>
	static GameRun ToArcadeMap(List<string> seen, string saves = null)
	{
		GameRun g = new GameRun(saves);
		g.ToStartMenu();
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "GameModeMenu" && Status(g) == "show"));
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		seen.Add(g.MenuId);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 600));
		seen.Add(g.MenuId);
		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => { if (seen.Last() != g.MenuId) seen.Add(g.MenuId); return g.MenuId == "ComputerMap" && Status(g) == "area"; }, 600));
		g.RunUntil(() => false, 20);
		return g;
	}

	/// <summary>V on the map's area, V on its level, the loading screen's key: the level in play.</summary>
	static void EngageLevel(GameRun g)
	{
		for (int i = 0; i < 40 && g.MenuId != "LoadLevel"; i++) g.Press(KeyCode.V, 20);
		Assert.True(g.RunUntil(() => g.main.game?.gameStatus == "waitplay" && Status(g) == "engage", 900));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == null && g.main.game.player.gameStatus == "play", 600));
	}

	/// <summary>Runs right into the first enemy until the player is dead.</summary>
	static void RunIntoEnemy(GameRun g)
	{
		Input.HostKeyDown(KeyCode.RightArrow);
		bool died = g.RunUntil(() => g.main.game.player.gameStatus == "dead" || g.MenuId == "ContinueMenu", 1200);
		Input.HostKeyUp(KeyCode.RightArrow);
		Assert.True(died);
	}

	[Fact]
	public void ArcadeRunMapHighscoresLevelScoringAndNextLevel()
	{
		List<string> seen = new List<string>();
		GameRun g = ToArcadeMap(seen);
		Assert.Equal(new[] { "QuestionMenu", "ChoosePlayerMenu", "CarIntro", "ComputerMap" }, seen.ToArray());
		GameData d = g.main.gameData;
		Assert.Equal((GameMode.Arcade, 2, 4, 0), (d.gameMode, d.Difficulty, d.continues, d.totalScore));

		// Areas: Right moves to area 2; Z shows its highscores (the default table), X goes back to the map.
		g.Press(KeyCode.RightArrow);
		Assert.Equal(1, d.areaNr);
		g.RunUntil(() => false, 60);
		g.Press(KeyCode.Z);
		Assert.Equal("HighscoreMenu", g.MenuId);
		Assert.Equal(new[] { "tnt", "ted", "tax" }, d.highscoreData.areaHighscore[1].Take(3).Select(s => s.name1));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 200));
		g.Press(KeyCode.LeftArrow);
		Assert.Equal(0, d.areaNr);
		g.RunUntil(() => false, 60);

		EngageLevel(g);
		Assert.Equal((0, 0), (d.areaNr, d.levelNr));
		// 1-1 ends as its script (LevelObjects, both modes) ends it: past x 7520 Angel comes, and her death ends the level.
		Game game = g.main.game;
		Assert.True(g.Advance(() => game.atBounty, 6000), "at " + game.player.locX);
		EnemyAngel angel = (EnemyAngel)game.objectArray.Find(o => o is EnemyAngel);
		Assert.True(g.FightBoss(() => game.gameStatus == "levelDone", 9000), $"Angel {angel.health} at {angel.x}, player {game.player.locX} {game.player.gameStatus}, continues {d.continues}");
		Assert.Equal(0, angel.health);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteArcade" && Status(g) == "show", 300));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => d.GetMapStatus() == "stagecomplete", 300));
		int levelScore = d.totalScore;
		Assert.True(levelScore > 0);
		Assert.Equal(levelScore, d.highscoreData.levelTopScore[0][0]);
		Assert.Equal(("killed", "open"), (d.GetLevelState(0, 0), d.GetLevelState(0, 1)));
		Assert.True(File.Exists(Path.Combine(g.saves, "highscore")));

		// Proceed: back on the map at the next level, which loads in turn.
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "level", 300));
		Assert.Equal((0, 1), (d.areaNr, d.levelNr));
		g.RunUntil(() => false, 100);
		EngageLevel(g);
		Assert.Equal((0, 1, levelScore), (d.areaNr, d.levelNr, d.totalScore));
	}

	[Fact]
	public void CountdownRunsOutThenGameOverInitialsAndTableKeptAfterRestart()
	{
		GameRun g = ToArcadeMap(new List<string>());
		GameData d = g.main.gameData;
		g.Press(KeyCode.RightArrow);
		g.RunUntil(() => false, 60);
		EngageLevel(g);
		// As after the four continues are spent, with a score from earlier levels.
		d.continues = 0;
		d.totalScore = 123450;
		RunIntoEnemy(g);
		Assert.True(g.RunUntil(() => g.MenuId == "ContinueMenu", 600));
		Assert.Equal("gameMenu", g.main.game.gameStatus);

		// No key: the countdown runs out to the game over screen; proceed goes to initials (the score beats the table).
		Assert.True(g.RunUntil(() => g.main.game.gameStatus == "doNothing", 800));
		Assert.Equal("ContinueMenu", g.MenuId);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "SubmitScoreMenu", 120));
		Assert.Equal(123450, d.totalScore);

		// Initials: V types the letter shown, Down steps to the next letter; the third letter ends entry, V submits.
		// A blocked tag ("ass") is refused: its third letter is taken back and entry goes on ("ast").
		g.Press(KeyCode.V);
		for (int i = 0; i < 18; i++) g.Press(KeyCode.DownArrow, 2);
		g.Press(KeyCode.V);
		g.Press(KeyCode.V);
		Assert.Equal("SubmitScoreMenu", g.MenuId);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.V);
		g.Press(KeyCode.V);
		Assert.Equal("HighscoreMenu", g.MenuId);
		string[] table = d.highscoreData.areaHighscore[1].Select(s => s.name1 + s.score).ToArray();
		Assert.Equal(10, table.Length);
		Assert.Equal("ast123450", table[9]);
		Assert.DoesNotContain("wlf50000", table);
		Assert.True(SteamUserStats.GetLocalLeaderboardScore("medium", out int uploaded));
		Assert.Equal(123450, uploaded);
		// Continue leaves the table for the title; the run is reset.
		g.Press(KeyCode.Return);
		Assert.Equal("LogoMenu", g.MenuId);
		Assert.Equal((0, 4), (d.totalScore, d.continues));

		// A restart of the program on the same saves folder shows the entry in area 2's table on the map.
		GameRun h = ToArcadeMap(new List<string>(), g.saves);
		h.Press(KeyCode.RightArrow);
		h.RunUntil(() => false, 60);
		h.Press(KeyCode.Z);
		Assert.Equal("HighscoreMenu", h.MenuId);
		Assert.Equal(table, h.main.gameData.highscoreData.areaHighscore[1].Select(s => s.name1 + s.score).ToArray());
	}

	[Fact]
	public void Continues_DeathSpendsOneThenNoneLeftOpensContinueAndTonysCutRefills()
	{
		GameRun g = ToArcadeMap(new List<string>());
		GameData d = g.main.gameData;
		EngageLevel(g);
		d.continues = 1;
		d.totalScore = 123450;
		RunIntoEnemy(g);
		// With a continue left the level restarts at its start (the walk-in again) and spends it; no continue menu.
		Assert.True(g.RunUntil(() => g.main.game.player.gameStatus == "levelIntro", 600));
		Assert.True(g.RunUntil(() => g.main.game.player.gameStatus == "play", 300));
		Assert.Null(g.MenuId);
		Assert.Equal(0, d.continues);

		RunIntoEnemy(g);
		Assert.True(g.RunUntil(() => g.MenuId == "ContinueMenu", 600));
		g.RunUntil(() => false, 80);
		// Continue: Tony takes his 10% (scores x0.09, rounded up, x10), continues refill and play resumes.
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == null && g.main.game.player.gameStatus == "levelIntro", 900));
		Assert.True(g.RunUntil(() => g.main.game.player.gameStatus == "play", 300));
		Assert.Equal(111110, d.totalScore);
		// Refilled to 4, and the restart at the level start spends one, as every restart there does.
		Assert.Equal(3, d.continues);
	}

	[Fact]
	public void Initials_ControlCharsDeleteAndFinishAndTableKeepsTopTenInOrder()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		GameData d = g.main.gameData;
		d.totalScore = 600001;
		g.main.mainMenu.StartSubmitHighscore();
		g.RunUntil(() => false, 40);

		// Up from 'a' reaches the finish skull (char 3), then the delete skull (char 8): delete removes a letter.
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.V);
		g.Press(KeyCode.V);
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.V);
		// Down back to the finish skull ends entry with one letter; V submits.
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.V);
		Assert.Equal("SubmitScoreMenu", g.MenuId);
		g.Press(KeyCode.V);
		Assert.Equal("HighscoreMenu", g.MenuId);

		// The new score sits between 650000 and 600000; the lowest default (50000) falls off the ten.
		List<AreaScore> table = d.highscoreData.areaHighscore[0];
		Assert.Equal(new[] { 725000, 675000, 650000, 600001, 600000, 525000, 475000, 425000, 200000, 100000 }, table.Select(s => s.score));
		Assert.Equal("b", table[3].name1);

		// A score that beats nothing is still entered by SubmitScoreMenu, only to be cut off.
		g.Press(KeyCode.Return);
		d.totalScore = 99999;
		g.main.mainMenu.StartSubmitHighscore();
		g.RunUntil(() => false, 40);
		g.Press(KeyCode.V);
		g.Press(KeyCode.V);
		g.Press(KeyCode.V);
		g.Press(KeyCode.V);
		Assert.Equal("HighscoreMenu", g.MenuId);
		Assert.Equal(10, table.Count);
		Assert.DoesNotContain(table, s => s.name1 == "aaa");
	}
}
