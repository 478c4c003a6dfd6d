// The host's part of Unity's player, and no more: it builds the first scene (a camera object holding
// Camera, the CRT effect that Preferences and VideoMenu find on it, and Main), runs frames through the engine stand-in's loop and feeds it keys.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	public static Main main;

	public static void Boot(string saveDir)
	{
		Host.Reset();
		if (saveDir != null) Application.persistentDataPath = saveDir;
		SceneManager.hostSceneBuilder = BuildScene;
		BuildScene();
	}

	static void BuildScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<StandaloneCRTEffect>();
		main = camera.AddComponent<Main>();
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++) Host.Frame();
	}

	public static void Hold(KeyCode key, int frames)
	{
		Input.HostKeyDown(key);
		Run(Math.Max(1, frames));
		Input.HostKeyUp(key);
		Host.Frame();
	}

	public static void Press(KeyCode key) => Hold(key, 1);

	/// <summary>One line of the start program's input; false on quit.</summary>
	public static bool Command(string line, TextWriter output)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		int n = w.Length > 2 ? int.Parse(w[2]) : 1;
		switch (w[0])
		{
			case "press": Hold(Key(w[1]), 1); break;
			case "hold": Hold(Key(w[1]), n); break;
			case "down": Input.HostKeyDown(Key(w[1])); Host.Frame(); break;
			case "up": Input.HostKeyUp(Key(w[1])); Host.Frame(); break;
			case "wait": Run(w.Length > 1 ? int.Parse(w[1]) : 1); break;
			case "screen": foreach (string s in Host.ScreenListing()) output.WriteLine(s); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + line); break;
		}
		return !Application.hostQuitRequested;
	}

	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
}
