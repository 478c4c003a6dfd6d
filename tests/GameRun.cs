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

	public GameRun(string saveDir = null, string analyticsUrl = "http://127.0.0.1:9/", [CallerFilePath] string here = "")
	{
		// The project's StreamingAssets/, wherever the build's output lies.
		Application.streamingAssetsPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "StreamingAssets"));
		// Analytics goes to this machine: by default where no server answers, so the code's own error path runs.
		Environment.SetEnvironmentVariable("GAME_ANALYTICS_URL", analyticsUrl);
		saves = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		GameHost.Boot(saves);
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
}
