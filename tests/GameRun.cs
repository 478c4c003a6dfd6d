using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>Starts the game the way start/ does, in a fresh saves folder, and drives it by frames and keys.</summary>
public class GameRun
{
	public readonly string saves;
	public Main main => GameHost.main;
	public string MenuId => main.mainMenu?.active?.menuId;

	/// <summary>Unless paced, frames run back to back (Host.unpaced); a test that waits on a server's reply keeps the game's own pace.</summary>
	public GameRun(string saveDir = null, string analyticsUrl = "http://127.0.0.1:9/", bool paced = false, [CallerFilePath] string here = "")
	{
		// The project's StreamingAssets/, wherever the build's output lies.
		Application.streamingAssetsPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "StreamingAssets"));
		// Analytics goes to this machine: by default where no server answers, so the code's own error path runs.
		Environment.SetEnvironmentVariable("GAME_ANALYTICS_URL", analyticsUrl);
		saves = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		GameHost.Boot(saves);
		Host.unpaced = !paced;
	}

	/// <summary>Runs frames until the condition holds; false if it didn't within maxFrames.</summary>
	public bool RunUntil(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			Host.Frame();
		}
		return condition();
	}

	public void Press(KeyCode key, int settle = 10)
	{
		GameHost.Press(key);
		GameHost.Run(settle);
	}

	/// <summary>Boot, skipping what the code lets a key skip, until the start menu shows.</summary>
	public void ToStartMenu()
	{
		for (int i = 0; i < 40 && MenuId != "StartMenu"; i++)
		{
			RunUntil(() => MenuId == "StartMenu", 120);
			if (MenuId != "StartMenu") GameHost.Press(KeyCode.Return);
		}
	}

	/// <summary>Good play on the way right: run, fire every few frames, hold the run while a live enemy stands close ahead
	/// on the player's row, jump what stops the run.</summary>
	public bool Advance(Func<bool> inUntil, int inMaxFrames)
	{
		Game game = main.game;
		float lastX = 0;
		int stuck = 0, jump = 0;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			bool foe = game.objectArray.Exists(o => o is Enemy e && e.canBeHurt && e.x > p.locX && e.x - p.locX < 160 && Math.Abs(e.y - p.locY) < 24);
			if (foe) Up(KeyCode.RightArrow); else Down(KeyCode.RightArrow);
			if (f % 8 == 0) Down(KeyCode.C); else if (f % 8 == 4) Up(KeyCode.C);
			stuck = !foe && p.gameStatus == "play" && Math.Abs(p.locX - lastX) < 0.5f ? stuck + 1 : 0;
			lastX = p.locX;
			if (stuck > 10 && jump == 0) { jump = 25; Down(KeyCode.V); }
			if (jump > 0 && --jump == 0) Up(KeyCode.V);
			Host.Frame();
		}
		Up(KeyCode.RightArrow); Up(KeyCode.C); Up(KeyCode.V);
		return inUntil();
	}

	/// <summary>Good play against a boss: face it and fire, throw now and then, jump over it when it comes close.</summary>
	public bool FightBoss(Func<bool> inUntil, int inMaxFrames)
	{
		Game game = main.game;
		int jump = 0;
		KeyCode jumpDir = KeyCode.None;
		for (int f = 0; f < inMaxFrames && !inUntil(); f++)
		{
			Player p = game.player;
			GeneralObject boss = game.objectArray.Find(o => o is Enemy2);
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
				int want = boss.x > p.locX ? 1 : -1;
				KeyCode toBoss = want == 1 ? KeyCode.RightArrow : KeyCode.LeftArrow;
				if (Math.Abs(boss.x - p.locX) < 50 && Math.Abs(boss.y - p.locY) < 30) { jumpDir = toBoss; Down(KeyCode.V); Down(toBoss); jump = 30; }
				else if (p.playerDir != want) Down(toBoss);
			}
			if (f % 8 == 0) Down(KeyCode.C); else if (f % 8 == 4) Up(KeyCode.C);
			if (f % 40 == 0) Down(KeyCode.Z); else if (f % 40 == 2) Up(KeyCode.Z);
			Host.Frame();
		}
		Up(KeyCode.C); Up(KeyCode.V); Up(KeyCode.Z); Up(KeyCode.LeftArrow); Up(KeyCode.RightArrow);
		return inUntil();
	}

	public static void Down(KeyCode k) { Input.HostKeyDown(k); }
	public static void Up(KeyCode k) { Input.HostKeyUp(k); }
}
