// The host's part of Unity's player, and no more: it builds the first scene (a camera object holding
// Camera, the CRT effect that Preferences and VideoMenu find on it, and Main), runs frames through the engine stand-in's loop and feeds it keys,
// pads (Rewired stand-in) and touches.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	public static Main main;

	/// <summary>Pads 1 and 2 as the host attached them (null while detached).</summary>
	static readonly Rewired.Joystick[] pads = new Rewired.Joystick[2];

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

	public static void PadHold(Rewired.Joystick pad, int button, int frames)
	{
		pad.SetButton(button, true);
		Run(Math.Max(1, frames));
		pad.SetButton(button, false);
		Host.Frame();
	}

	/// <summary>A finger down at one point, moved over frames to another (none if frames is 0), and lifted there; positions in pixels from the bottom left.</summary>
	public static void Drag(Vector2 from, Vector2 to, int frames)
	{
		Input.HostTouch(0, from, TouchPhase.Began);
		Host.Frame();
		for (int i = 1; i <= frames; i++)
		{
			Input.HostTouch(0, Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved);
			Host.Frame();
		}
		Input.HostTouch(0, to, TouchPhase.Ended);
		Host.Frame();
	}

	/// <summary>One line of the start program's input; false on quit.</summary>
	public static bool Command(string line, TextWriter output)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		switch (w[0])
		{
			case "press": Hold(Key(w[1]), 1); break;
			case "hold": Hold(Key(w[1]), w.Length > 2 ? int.Parse(w[2]) : 1); break;
			case "down": Input.HostKeyDown(Key(w[1])); Host.Frame(); break;
			case "up": Input.HostKeyUp(Key(w[1])); Host.Frame(); break;
			case "wait": Run(w.Length > 1 ? int.Parse(w[1]) : 1); break;
			case "attach": pads[Pad(w[1])] ??= Rewired.ReInput.AttachJoystick("Xbox One Controller " + w[1]); Host.Frame(); break;
			case "detach": Rewired.ReInput.DetachJoystick(pads[Pad(w[1])]); pads[Pad(w[1])] = null; Host.Frame(); break;
			case "padpress": PadHold(pads[Pad(w[1])], Button(w[2]), 1); break;
			case "padhold": PadHold(pads[Pad(w[1])], Button(w[2]), w.Length > 3 ? int.Parse(w[3]) : 1); break;
			case "stick": pads[Pad(w[1])].SetAxis(0, float.Parse(w[2])); pads[Pad(w[1])].SetAxis(1, float.Parse(w[3])); Host.Frame(); break;
			case "touch": Drag(Point(w, 1), Point(w, 1), 0); break;
			case "drag": Drag(Point(w, 1), Point(w, 3), int.Parse(w[5])); break;
			case "screen": foreach (string s in Host.ScreenListing()) output.WriteLine(s); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + line); break;
		}
		return !Application.hostQuitRequested;
	}

	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

	static int Pad(string number) => int.Parse(number) - 1;

	/// <summary>A pad button by the action Rewired's map gives it (Jump, Fire, Fire2, Action, Dash, Back, Start, B8-B10) or by index.</summary>
	static int Button(string name) => int.TryParse(name, out int index) ? index : Rewired.ActionMap.buttons[name];

	static Vector2 Point(string[] w, int at) => new Vector2(float.Parse(w[at]), float.Parse(w[at + 1]));
}
