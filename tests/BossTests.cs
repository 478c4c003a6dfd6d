using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>Bounty bosses of each area (job 13): the boss part changes (GoToBoss) and the fights to their end.</summary>
public class BossTests
{
	readonly ITestOutputHelper outp;
	public BossTests(ITestOutputHelper inLog) { outp = inLog; }
	class L { public ITestOutputHelper o; public string file; public void WriteLine(string s) { o.WriteLine(s); System.IO.File.AppendAllText(file, s + "\n"); } }
	L log => new L { o = outp, file = "/tmp/art-bosses/trace-" + Environment.GetEnvironmentVariable("BOSS_TRACE") };

	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();
	static void Down(KeyCode k) { Input.HostKeyDown(k); }
	static void Up(KeyCode k) { Input.HostKeyUp(k); }

	/// <summary>A story slot with every level before <paramref name="inArea"/>-5 done, made by a new story and the game's own
	/// save (GameData.StartSaveSlot); loaded from the slot menu in a fresh start, its map engages that level.</summary>
	static GameRun AtLastLevelOf(int inArea)
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		for (int i = 0; i < 40 && !(g.MenuId == "ComputerMap" && Status(g) == "area"); i++) g.Press(KeyCode.Return, 20);
		GameData data = g.main.gameData;
		for (int a = 0; a <= inArea; a++)
		{
			data.SetAreaState(a, "open");
			data.areaData[a].briefPlayed = true;
			data.areaData[a].areaShown = true;
			for (int l = 0; l < 5; l++) data.SetLevelState(a, l, a == inArea && l == 4 ? "open" : "killed", 3600, true, true, true);
		}
		data.StartSaveSlot();
		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		for (int i = 0; i < 80 && !(h.MenuId == "LoadLevel" && h.main.game?.gameStatus == "waitplay"); i++)
		{
			if (h.MenuId == "LoadLevel") { h.RunUntil(() => h.main.game?.gameStatus == "waitplay", 60); continue; }
			h.Press(KeyCode.Return, 20);
		}
		Assert.True(h.RunUntil(() => Status(h) == "engage", 300));
		h.Press(KeyCode.Return);
		Assert.True(h.RunUntil(() => h.main.game.gameStatus == "play" && h.main.game.player.gameStatus == "play" && h.MenuId == null, 600));
		return h;
	}

	/// <summary>Good play on the way right: run, fire every few frames, jump what stops the run.</summary>
	bool Advance(GameRun g, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		float lastX = 0;
		int stuck = 0, jump = 0;
		Down(KeyCode.RightArrow);
		int f = 0;
		for (; f < inMaxFrames && !inUntil(); f++)
		{
			if (f % 8 == 0) Down(KeyCode.C); else if (f % 8 == 4) Up(KeyCode.C);
			stuck = game.player.gameStatus == "play" && Math.Abs(game.player.locX - lastX) < 0.5f ? stuck + 1 : 0;
			lastX = game.player.locX;
			if (stuck > 10 && jump == 0) { jump = 25; Down(KeyCode.V); }
			if (jump > 0 && --jump == 0) Up(KeyCode.V);
			if (f % 300 == 0) log.WriteLine($"f{f} {g.main.devLevelName} {game.gameStatus} p {game.player.gameStatus} {game.player.locX:0},{game.player.locY:0} hp {game.player.health} deaths {game.deaths}");
			Host.Frame();
		}
		Up(KeyCode.RightArrow); Up(KeyCode.C); Up(KeyCode.V);
		log.WriteLine($"advance end f{f} {g.main.devLevelName} {game.gameStatus} p {game.player.gameStatus} {game.player.locX:0},{game.player.locY:0}");
		return inUntil();
	}

	/// <summary>Good play against a boss: face it and fire, throw now and then, jump over it when it comes close.</summary>
	static float HitX(Enemy2 b) => b.x - b.xOffset + (b.hitRight - b.hitLeft) / 2;
	static float HitY(Enemy2 b) => b.y - b.yOffset + (b.hitBottom - b.hitTop) / 2;
	bool FightBoss(GameRun g, Func<Enemy2> inBoss, Func<bool> inUntil, int inMaxFrames)
	{
		Game game = g.main.game;
		int jump = 0;
		KeyCode jumpDir = KeyCode.None;
		int f = 0;
		for (; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			Enemy2 boss = inBoss();
			if (f % 300 == 0) log.WriteLine($"f{f} {g.main.devLevelName} {game.gameStatus} p {p.gameStatus} {p.locX:0},{p.locY:0} hp {p.health} deaths {game.deaths} boss {boss?.x:0},{boss?.y:0} hit {(boss == null ? 0 : HitX(boss)):0},{(boss == null ? 0 : HitY(boss)):0} hurt {boss?.canBeHurt} hp {boss?.health}");
			Up(KeyCode.LeftArrow); Up(KeyCode.RightArrow);
			if (jump > 0)
			{
				Down(jumpDir);
				if (--jump == 0) Up(KeyCode.V);
				Host.Frame();
				continue;
			}
			if (boss != null && p.gameStatus == "play")
			{
				float bx = HitX(boss), by = HitY(boss);
				int want = bx > p.locX ? 1 : -1;
				KeyCode toBoss = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				if (Math.Abs(bx - p.locX) < 50 && Math.Abs(by - p.locY) < 30) { jumpDir = toBoss; Down(KeyCode.V); Down(toBoss); jump = 30; }
				else if (p.playerDir != want) Down(toBoss);
			}
			if (f % 8 == 0) Down(KeyCode.C); else if (f % 8 == 4) Up(KeyCode.C);
			if (f % 40 == 0) Down(KeyCode.Z); else if (f % 40 == 2) Up(KeyCode.Z);
			Host.Frame();
		}
		Up(KeyCode.C); Up(KeyCode.V); Up(KeyCode.Z); Up(KeyCode.LeftArrow); Up(KeyCode.RightArrow);
		log.WriteLine($"fight end f{f} {g.main.devLevelName} {game.gameStatus} p {game.player.gameStatus} {game.player.locX:0},{game.player.locY:0} menu {g.MenuId}");
		return inUntil();
	}

	[Fact]
	public void X1_Troy()
	{
		GameRun g = AtLastLevelOf(0);
		Game game = g.main.game;
		log.WriteLine(g.main.devLevelName);
		Advance(g, () => game.gameStatus == "gotoboss", 5000);
		Assert.True(g.RunUntil(() => game.gameStatus == "play", 600));
		log.WriteLine(g.main.devLevelName);
		FightBoss(g, () => game.objectArray.OfType<TroySystem>().FirstOrDefault()?.troy, () => game.gameStatus == "levelDone" || g.MenuId != null, 9000);
	}

	[Fact]
	public void X3_Ringo()
	{
		GameRun g = AtLastLevelOf(2);
		Game game = g.main.game;
		log.WriteLine(g.main.devLevelName);
		Advance(g, () => game.gameStatus == "gotoboss", 5000);
		Assert.True(g.RunUntil(() => game.gameStatus == "play", 600));
		log.WriteLine(g.main.devLevelName);
		Advance(g, () => game.gameStatus == "levelDone" || g.MenuId != null, 6000);
	}

	[Fact]
	public void X4_Shogun()
	{
		GameRun g = AtLastLevelOf(3);
		Game game = g.main.game;
		log.WriteLine(g.main.devLevelName);
		Advance(g, () => game.gameStatus == "gotoboss", 5000);
		Assert.True(g.RunUntil(() => game.gameStatus == "play", 600));
		log.WriteLine(g.main.devLevelName);
		FightBoss(g, () => game.objectArray.OfType<EnemyShogunMechSystem>().FirstOrDefault()?.shogun, () => game.gameStatus == "gotoboss" || g.MenuId != null, 6000);
	}

	[Fact]
	public void X2_Unholy()
	{
		GameRun g = AtLastLevelOf(1);
		Game game = g.main.game;
		log.WriteLine(g.main.devLevelName);
		Advance(g, () => game.player.locX >= 3880, 5000);
		Game game2 = game;
		for (int i = 0; i < 40 && game.player.locY < 940; i++) { Down(KeyCode.DownArrow); g.Press(KeyCode.V, 20); Up(KeyCode.DownArrow); log.WriteLine($"drop {game.player.locX:0},{game.player.locY:0} {game.player.gameStatus}"); }
		g.RunUntil(() => false, 60);
		log.WriteLine($"at {game.player.locX:0},{game.player.locY:0}");
		g.Press(KeyCode.X, 10);
		Assert.True(g.RunUntil(() => game.gameStatus == "gotoboss", 2000));
		Assert.True(g.RunUntil(() => game.gameStatus == "play", 600));
		log.WriteLine(g.main.devLevelName);
		FightBoss(g, () => game.objectArray.OfType<UnholySystem>().FirstOrDefault()?.unholyGoalie, () => game.gameStatus == "levelDone" || g.MenuId != null, 6000);
	}
}
