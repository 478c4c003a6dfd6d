using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Playing a level from the start program's keys: load and start, move and fight, HUD and score.</summary>
public class PlayTests
{
	/// <summary>Return through 1 player, Story, difficulty, hunter, car intro, area 1, brief, level 1-1 Engage, until the
	/// loading screen waits for its key; the menus seen on the way.</summary>
	static List<string> ToLoadedLevel(GameRun g)
	{
		List<string> seen = new List<string>();
		g.ToStartMenu();
		for (int i = 0; i < 80 && g.main.game?.gameStatus != "waitplay"; i++)
		{
			if (g.MenuId == "LoadLevel") { g.RunUntil(() => g.main.game?.gameStatus == "waitplay", 60); continue; }
			g.Press(KeyCode.Return, 20);
			if (seen.Count == 0 || seen[seen.Count - 1] != g.MenuId) seen.Add(g.MenuId);
		}
		return seen;
	}

	/// <summary>Level 1-1 in play, the player standing at its start after the walk-in.</summary>
	static GameRun InLevel()
	{
		GameRun g = new GameRun();
		ToLoadedLevel(g);
		g.RunUntil(() => false, 100);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.main.game.player.gameStatus == "play", 400));
		return g;
	}


	static void Down(KeyCode k) => GameRun.Down(k);
	static void Up(KeyCode k) => GameRun.Up(k);
	static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }
	static bool OnGround(Game game, Player p) => game.IsLocGround((int)p.locX, (int)p.locY + 1) && p.speedY == 0;

	[Fact]
	public void EngageLoadsLevelThatStartsOnAKey()
	{
		GameRun g = new GameRun();
		List<string> seen = ToLoadedLevel(g);
		Assert.Equal(new[] { "GameModeMenu", "DifficultyMenu", "ChoosePlayerMenu", "CarIntro", "ComputerMap", "LoadLevel" }, seen.FindAll(s => s != null && s != "StartMenu").ToArray());
		Assert.Equal("1-1_hoodlum", g.main.devLevelName);
		Game game = g.main.game;
		Assert.True(game.objectsLoaded);
		// The loading screen holds the level until a key is pressed.
		g.RunUntil(() => false, 200);
		Assert.Equal("waitplay", game.gameStatus);
		g.Press(KeyCode.V);
		Assert.Equal("play", game.gameStatus);
		Assert.True(g.RunUntil(() => game.player.gameStatus == "play", 400));
		Assert.Null(g.MenuId);
		Player p = game.player;
		Assert.Equal(104, (int)p.locX);
		Assert.Equal(368, (int)p.locY);
		Assert.True(OnGround(game, p));
		Assert.Equal(5, p.health);
	}

	/// <summary>Two players: each hunter waits at and steps out of their own car, and player 2's stops short of player 1.</summary>
	[Fact]
	public void TwoPlayersStepOutOfTheirOwnCars()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		g.Press(KeyCode.DownArrow);
		for (int i = 0; i < 80 && g.main.game?.gameStatus != "waitplay"; i++)
		{
			if (g.MenuId == "LoadLevel") { g.RunUntil(() => g.main.game?.gameStatus == "waitplay", 60); continue; }
			if (g.MenuId == "ChoosePlayerMenu") g.Press(KeyCode.R, 20);
			g.Press(KeyCode.Return, 20);
		}
		Game game = g.main.game;
		Assert.Equal(2, g.main.gameData.players);
		g.RunUntil(() => false, 200);
		g.Press(KeyCode.V, 0);
		Player a = game.player, b = game.playerB;
		Assert.True(g.RunUntil(() => a.gameStatus == "waitLevelIntro", 10));
		// Player 2's car parks 80 further left than player 1's.
		Assert.True(b.gameStatus == "waitLevelIntro" && b.locX < a.locX - 40, $"P1 {a.gameStatus} at {a.locX}, P2 {b.gameStatus} at {b.locX}");
		Assert.True(g.RunUntil(() => a.gameStatus == "play" && b.gameStatus == "play", 400));
		Assert.True(b.locX < a.locX, $"P1 at {a.locX}, P2 at {b.locX}");
	}

	[Fact]
	public void RunJumpDuckSlideDashShoot()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		float x0 = p.locX;

		Down(KeyCode.RightArrow); Frames(40); Up(KeyCode.RightArrow); Frames(20);
		Assert.True(p.locX > x0 + 40, "runs right: " + p.locX);
		Assert.Equal(1, p.playerDir);

		float y0 = p.locY;
		Down(KeyCode.V); Frames(6);
		Assert.True(p.locY < y0 - 8, "jumps: " + p.locY);
		Assert.False(OnGround(game, p));
		Up(KeyCode.V);
		Assert.True(g.RunUntil(() => OnGround(game, p), 120), "lands");
		Assert.Equal("play", p.gameStatus);

		Down(KeyCode.DownArrow); Frames(5);
		Assert.True(p.duck);
		Up(KeyCode.DownArrow); Frames(5);
		Assert.False(p.duck);

		Down(KeyCode.RightArrow); Frames(30); Down(KeyCode.DownArrow); Frames(3);
		Assert.Equal("slide", p.gameStatus);
		Up(KeyCode.DownArrow); Up(KeyCode.RightArrow);
		Assert.True(g.RunUntil(() => p.gameStatus == "play", 120));

		Frames(30);
		float x1 = p.locX;
		Down(KeyCode.B); Frames(1);
		Assert.Equal("dash", p.gameStatus);
		Up(KeyCode.B);
		Assert.True(g.RunUntil(() => p.gameStatus == "play", 60));
		Assert.True(p.locX > x1 + 4, "dashes forward: " + (p.locX - x1));

		Frames(30);
		Down(KeyCode.C); Frames(1); Up(KeyCode.C);
		Assert.True(p.playerShootTime > 0 || p.shootTime > 0, "fires");
	}

	/// <summary>
	/// Level 1-1 loaded while player 1 is on touch (a touch as the loading screen comes up) shows the touch buttons. A
	/// finger that presses shoot and slides onto the joystick lets shoot go when it is lifted there; a second finger sliding
	/// from jump onto dash leaves shoot, which the first finger still holds, pressed.
	/// </summary>
	[Fact]
	public void TouchFingerLetsGoOnlyTheButtonsItHeld()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		for (int i = 0; i < 80 && g.MenuId != "LoadLevel"; i++) g.Press(KeyCode.Return, 20);
		GameHost.Drag(new Vector2(960, 540), new Vector2(960, 540), 0);
		Assert.True(g.RunUntil(() => g.main.game?.gameStatus == "waitplay", 600));
		g.RunUntil(() => false, 100);
		GameHost.Drag(new Vector2(960, 540), new Vector2(960, 540), 0);
		Assert.True(g.RunUntil(() => g.main.game.player.gameStatus == "play", 400));
		Game game = g.main.game;
		TouchButtons touch = g.main.touchButtons;
		Assert.True(touch.visible);
		Vector2 shoot = touch.GetButton("shoot").pos, stick = touch.GetButton("joystick").pos;

		GameHost.Drag(shoot, stick, 1);
		Assert.False(game.shootKey);
		Assert.False(game.leftKey || game.rightKey || game.actionKey);

		Input.HostTouch(0, shoot, TouchPhase.Began);
		Frames(2);
		Assert.True(game.shootKey);
		Input.HostTouch(1, touch.GetButton("jump").pos, TouchPhase.Began);
		Frames(2);
		Input.HostTouch(1, touch.GetButton("dash").pos, TouchPhase.Moved);
		Frames(2);
		Assert.True(game.shootKey);
		Input.HostTouch(1, touch.GetButton("dash").pos, TouchPhase.Ended);
		Input.HostTouch(0, shoot, TouchPhase.Ended);
		Frames(2);
		Assert.False(game.shootKey);
	}

	/// <summary>
	/// 1-1's covers at tiles 171-173, row 23 stand at y 384 on their own row, one under the walk row (y 368). A drop through
	/// the floor (duck + jump) lands on that row while the hunter falls with the start's light gravity (no jump or hit yet),
	/// else on the next floor (y 416); from there a jump held 5 frames rises ~39 px, short of the walk row, and lands on
	/// the cover's row. Up there takes the cover (hideVal 3); both ways are played.
	/// </summary>
	[Fact]
	public void ReachesCoverUnderTheWalkRowAndTakesIt()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		Assert.True(g.Advance(() => p.locX >= 2752, 3000), "at " + p.locX);
		Assert.True(g.RunUntil(() => OnGround(game, p), 120));
		for (int i = 0; i < 4 && (int)p.locY != 384; i++)
		{
			if (p.locY < 384) { Down(KeyCode.DownArrow); Frames(5); Down(KeyCode.V); Frames(3); Up(KeyCode.V); Up(KeyCode.DownArrow); }
			else { Down(KeyCode.V); Frames(5); Up(KeyCode.V); }
			Frames(2);
			Assert.True(g.RunUntil(() => OnGround(game, p), 120), "lands: " + p.locY);
		}
		Assert.Equal(384, (int)p.locY);
		Assert.Equal(0, p.hideVal);
		Down(KeyCode.UpArrow); Frames(10);
		Assert.Equal(3, p.hideVal);
		Assert.Equal("play", p.gameStatus);
		Up(KeyCode.UpArrow); Frames(2);
		Assert.Equal(0, p.hideVal);
		// From the floor below (drop again) the same jump comes back up to the cover.
		Down(KeyCode.DownArrow); Frames(5); Down(KeyCode.V); Frames(3); Up(KeyCode.V); Up(KeyCode.DownArrow); Frames(2);
		Assert.True(g.RunUntil(() => OnGround(game, p), 120));
		Assert.Equal(416, (int)p.locY);
		Down(KeyCode.V); Frames(5); Up(KeyCode.V); Frames(2);
		Assert.True(g.RunUntil(() => OnGround(game, p), 120));
		Assert.Equal(384, (int)p.locY);
		Down(KeyCode.UpArrow); Frames(10);
		Assert.Equal(3, p.hideVal);
		Up(KeyCode.UpArrow);
	}

	[Fact]
	public void PickUpSwapDropWeaponThrowAndTakeStash()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		// A shotgun lies at x 440: X picks it up, a tap of X swaps back and forth, holding X drops it.
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 418, 300)); Up(KeyCode.RightArrow); Frames(20);
		g.Press(KeyCode.X);
		Assert.Equal(1, p.weaponId);
		Assert.Equal(20, p.weaponAmmo);
		Frames(70);
		g.Press(KeyCode.X);
		Assert.Equal(0, p.weaponId);
		Assert.Equal(1, p.swapWeaponId);
		Frames(70);
		g.Press(KeyCode.X);
		Assert.Equal(1, p.weaponId);
		Frames(70);
		GameHost.Hold(KeyCode.X, 40);
		Assert.Equal(0, p.weaponId);
		Assert.Equal(0, p.swapWeaponId);
		// Mamba's tomahawks (endless) kill the first goon.
		Assert.Equal(8, p.throwId);
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 790, 300)); Up(KeyCode.RightArrow);
		g.Press(KeyCode.Z, 2);
		Assert.True(p.throwing > 0);
		for (int i = 0; i < 40 && game.player1Kills == 0; i++) g.Press(KeyCode.Z, 10);
		Assert.Equal(1, game.player1Kills);
		// The first stash case (x 1512) is taken by walking over it.
		Assert.False(game.stashTaken[0]);
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => game.stashTaken[0], 500)); Up(KeyCode.RightArrow);
		Assert.InRange(p.locX, 1440, 1530);
	}

	[Fact]
	public void ATapRightAfterASwapLeavesTheNextPressASwap()
	{
		GameRun g = InLevel();
		Player p = g.main.game.player;
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 418, 300)); Up(KeyCode.RightArrow); Frames(20);
		g.Press(KeyCode.X);
		Assert.Equal(1, p.weaponId);
		Frames(70);
		GameHost.Hold(KeyCode.X, 1);
		Assert.Equal(0, p.weaponId);
		// A second tap within 0.3 s of the swap swaps nothing.
		GameHost.Hold(KeyCode.X, 10);
		Assert.Equal(0, p.weaponId);
		Frames(70);
		// A press shorter than the 30-frame hold swaps back.
		GameHost.Hold(KeyCode.X, 25);
		Assert.Equal(1, p.weaponId);
		Assert.Equal(0, p.swapWeaponId);
	}

	/// <summary>
	/// 1-1's door (x 1808) stands on the walk row: its tiles (3, a wall for people) hold the run at its face, where fire is
	/// the long door kick (aim 5, StartKick(true)); the kick breaks the door, which opens 60 frames later and lets the run on.
	/// </summary>
	[Fact]
	public void FireAtTheDoorKicksItOpen()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		Door door = (Door)game.idleObjectArray.Find(o => o is Door);
		Func<string> doorStatus = () => (string)typeof(Door).GetField("status", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(door);
		// The first goon (x 952) is shot on the way; then the run goes on to the door without firing.
		Assert.True(g.Advance(() => game.player1Kills == 1, 1500), "at " + p.locX);
		Frames(2);
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => door.KickAim(p), 900), "at " + p.locX); Frames(30); Up(KeyCode.RightArrow); Frames(5);
		Assert.InRange(p.locX, 1791, 1808);
		Assert.Equal("run", doorStatus());
		Assert.Equal(3, game.GetTileMaterial((1808 + 24) / 16, (368 - 24) / 16));
		g.Press(KeyCode.C, 2);
		Assert.Equal("kick", p.gameStatus);
		Assert.True(p.useSlowkick);
		Assert.Equal("kill", doorStatus());
		Assert.True(g.RunUntil(() => game.doorBreached == 5, 90));
		Assert.Equal(0, game.GetTileMaterial((1808 + 24) / 16, (368 - 24) / 16));
		Assert.True(g.RunUntil(() => p.gameStatus == "play", 90));
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 1808 + 80, 120), "at " + p.locX); Up(KeyCode.RightArrow);
	}

	[Fact]
	public void AngelBountyFightEndsLevel1_1()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		// Past x 7520 the bounty starts; Angel (1200 health) fights until she falls, and her death ends the level.
		Assert.True(g.Advance(() => game.player.locX >= 7600, 6000), "at " + game.player.locX);
		Assert.True(g.RunUntil(() => game.atBounty, 1500));
		EnemyAngel angel = (EnemyAngel)game.objectArray.Find(o => o is EnemyAngel);
		Assert.Equal(1200, angel.health);
		Assert.True(g.FightBoss(() => game.gameStatus == "levelDone", 9000), "Angel health " + angel.health);
		Assert.Equal(0, angel.health);
		Assert.Equal("victory", game.player.gameStatus);
		Assert.True(g.RunUntil(() => g.MenuId == "LevelCompleteStory", 600));
	}

	[Fact]
	public void SecondPlayerJoinsRevivesPartnerAndLeaves()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		// R asks to join (once the level intro has let go), R says yes, R takes the hunter shown.
		Assert.True(g.RunUntil(() => g.main.mainMenu.canChangePlayers, 200));
		g.Press(KeyCode.R, 60);
		Assert.Equal("QuestionMenu", g.MenuId);
		g.Press(KeyCode.R, 60);
		Assert.Equal("SubChoosePlayerMenu", g.MenuId);
		g.Press(KeyCode.R, 60);
		Assert.Null(g.MenuId);
		Assert.Equal(2, g.main.gameData.players);
		Assert.Equal(Character.SawJaw, g.main.gameData.player2Character);
		Assert.True(game.playerOnB);
		Player b = game.playerB;
		Assert.Equal("play", b.gameStatus);
		// P2 (J/L) waits back while P1 walks unarmed into the first goon's fire and goes down.
		Down(KeyCode.L); Assert.True(g.RunUntil(() => b.locX > 385, 300)); Up(KeyCode.L);
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 790, 400)); Up(KeyCode.RightArrow);
		Assert.True(g.RunUntil(() => p.gameStatus == "dead", 1500));
		Assert.False(game.playerOnA);
		Assert.Equal("play", game.gameStatus);
		// P2 shoots (E) the goon, walks to the body and taps its action key (W) to revive.
		Down(KeyCode.L);
		for (int i = 0; i < 120 && b.locX < p.locX - 4; i++) g.Press(KeyCode.E, 4);
		Up(KeyCode.L);
		for (int i = 0; i < 30 && !game.playerOnA; i++) g.Press(KeyCode.W, 5);
		// The revived hunter comes back as a new player object.
		Assert.True(g.RunUntil(() => game.playerOnA && game.player.gameStatus == "play", 300), $"P2 {b.gameStatus} at {b.locX}, hp {b.health}; P1 {p.gameStatus} at {p.locX}; revive time left {game.revivePlayer.reviveTime}, kills {game.player2Kills}");
		Assert.True(game.playerOnB);
		// Leaving: pause, the third row (kick player 2), yes.
		int kills = game.player1Kills + game.player2Kills;
		g.Press(KeyCode.Escape, 60);
		Assert.Equal("PauseMenu", g.MenuId);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return, 60);
		Assert.Equal("QuestionMenu", g.MenuId);
		g.Press(KeyCode.Return, 60);
		Assert.Equal(1, g.main.gameData.players);
		Assert.False(game.playerOnB);
		Assert.Equal(kills, game.player1Kills);
		Assert.Equal("play", game.gameStatus);
	}

	/// <summary>P2 walks over the downed partner as the revive time runs out: P2's action key then takes a
	/// weapon again (the shotgun at x 440).</summary>
	[Fact]
	public void PartnerRetiredWhileWalkingOverHimLeavesTheActionKeyFree()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		Assert.True(g.RunUntil(() => g.main.mainMenu.canChangePlayers, 200));
		g.Press(KeyCode.R, 60);
		g.Press(KeyCode.R, 60);
		g.Press(KeyCode.R, 60);
		Assert.True(game.playerOnB);
		Player b = game.playerB;
		Down(KeyCode.L); Assert.True(g.RunUntil(() => b.locX > 385, 300)); Up(KeyCode.L);
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 790, 400)); Up(KeyCode.RightArrow);
		Assert.True(g.RunUntil(() => p.gameStatus == "dead", 1500));
		Down(KeyCode.L);
		for (int i = 0; i < 160 && b.locX < p.locX - 30; i++) g.Press(KeyCode.E, 4);
		Up(KeyCode.L);
		// Back off, then walk over the body as the revive time runs out.
		Down(KeyCode.J); Assert.True(g.RunUntil(() => b.locX < p.locX - 60, 200)); Up(KeyCode.J);
		Assert.True(g.RunUntil(() => game.revivePlayer.reviveTime <= 30, 1500));
		Down(KeyCode.L); Assert.True(g.RunUntil(() => game.revivePlayer.reviveTime < 1, 100)); Frames(2); Up(KeyCode.L);
		Assert.True(g.RunUntil(() => b.gameStatus == "play" && Math.Abs(b.speedX) < 0.01f, 200));
		Down(KeyCode.J); Assert.True(g.RunUntil(() => b.locX < 445, 600), "at " + b.locX); Up(KeyCode.J);
		Frames(20);
		for (int i = 0; i < 5 && b.weaponAmmo <= 0; i++) g.Press(KeyCode.W, 20);
		Assert.Equal(g.main.gameValues.GetWeaponId("shotgun"), b.weaponId);
	}

	[Fact]
	public void KillAndSkullPickupScoreOnHud()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		// The first goon (x 952) comes on screen once the player is near x 800.
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => p.locX > 790, 600)); Up(KeyCode.RightArrow);
		for (int i = 0; i < 60 && game.player1Kills == 0; i++) g.Press(KeyCode.C, 8);
		Assert.Equal(1, game.player1Kills);
		Assert.Equal(0, game.player1Score);
		// The HUD's kill counter shows the kill, its health bar one piece per health point.
		List<string> screen = Host.ScreenListing();
		Assert.Contains(screen, l => l.Contains("CounterNumber0 sprite=GUI/Hud_1 "));
		Assert.Equal(p.health, screen.FindAll(l => l.Contains(" HUD_0_health") && !l.Contains("healthbar")).Count);
		// Its bounty skull pays out when walked over.
		Down(KeyCode.RightArrow); Assert.True(g.RunUntil(() => game.player1Score > 0, 300)); Up(KeyCode.RightArrow);
		Assert.Equal(250, game.player1Score);
	}

	/// <summary>1-1 in story holds the enemies its kill trophy asks (30): play on the way right earns it before the bounty.</summary>
	[Fact]
	public void LevelHoldsTheEnemiesItsKillTrophyAsks()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Assert.Equal(30, game.killsNeeded);
		Assert.True(g.Advance(() => game.killsComplete, 6000), $"kills {game.player1Kills} at {game.player.locX}");
		Assert.False(game.atBounty);
	}

	[Fact]
	public void Rules_SolidTileStopsTheRunAndDeathTileKills()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		Player p = game.player;
		int row = (int)p.locY / 16;
		// A column of solid tiles (2) six tiles ahead stops the run just before it.
		int wallX = (int)p.locX / 16 + 6;
		for (int y = row - 5; y < row; y++) game.SetTileMaterialFromXY(wallX, y, 2);
		Down(KeyCode.RightArrow); Frames(80); Up(KeyCode.RightArrow); Frames(10);
		Assert.InRange(p.locX, wallX * 16 - 16, wallX * 16 - 1);
		Assert.Equal("play", p.gameStatus);
		// With the platform under the player gone and fall-death tiles (99) below it, the fall kills and the level restarts.
		int tx = (int)p.locX / 16;
		for (int x = tx - 3; x <= tx + 3; x++) { game.SetTileMaterialFromXY(x, row, 0); game.SetTileMaterialFromXY(x, row + 1, 99); }
		Assert.True(g.RunUntil(() => p.gameStatus == "dead", 60));
		Assert.Equal("gameover", game.gameStatus);
		Assert.True(g.RunUntil(() => game.gameStatus == "play" && game.player.gameStatus == "play", 600));
		Assert.Equal(1, game.deaths);
		Assert.Equal(104, (int)game.player.locX);
		Assert.Equal(5, game.player.health);
	}

	[Fact]
	public void Rules_KillsAreCreditedAndScoreKeepsItsBonus()
	{
		GameRun g = InLevel();
		Game game = g.main.game;
		// A kill by no player counts for neither total.
		game.AddKill(0);
		Assert.Equal(1, game.unclaimedKills);
		Assert.Equal(0, game.player1Kills + game.player2Kills);
		// The level's kill goal completes once, on the kill that reaches it.
		game.killsNeeded = 3;
		game.AddKill(1, 2);
		Assert.False(game.killsComplete);
		game.AddKill(2);
		Assert.True(game.killsComplete);
		Assert.Equal(2, game.player1Kills);
		Assert.Equal(1, game.player2Kills);
		// Score with a bonus: the bonus is in the score and kept apart too.
		game.AddToGameScore(1, 100, 50);
		game.AddToGameScore(2, 10);
		Assert.Equal(150, game.player1Score);
		Assert.Equal(50, game.player1ScoreBonus);
		Assert.Equal(10, game.player2Score);
	}
}
