/*
 * Drives the options pages of a booted game with simulated keys, a gamepad and touches. It then
 * checks each setting where it lands: on Main's objects, in the audio mixer, in QualitySettings
 * and Screen, and in PlayerPrefs. Several tests start a second GameRun over the first one's saves
 * folder to show that a setting is read back on restart. The helpers wait for a page by its menu
 * id and the active page's status "show", within a frame limit, instead of counting frames. Cursor
 * moves are counted in rows, so a change to a page's row order changes the arrow presses these
 * tests need.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Options from the start menu (jobs 23-30): audio, video, game, keyboard, gamepad, maneuvers, language.</summary>
public class OptionsTests
{
	/// <summary>
	/// With no active page this gives null, so a wait for "show" keeps running instead of throwing.
	/// </summary>
	static string Status(GameRun g) => g.main.mainMenu.active?.GetStatus();

	/// <summary>
	/// The trailing " pos=" makes this match the whole sprite text, so "Sound: 90%" doesn't match a
	/// longer label that begins with it.
	/// </summary>
	static bool Shows(string text) => Host.ScreenListing().Any(l => l.Contains("sprite=" + text + " pos="));

	/// <summary>Boot (in saves, or a fresh folder), then start menu → options.</summary>
	static GameRun ToOptions(string saves = null)
	{
		GameRun g = new GameRun(saves);
		g.ToStartMenu();
		// The start menu rows are 1player, 2player, options, ..., so two downs put the cursor on
		// options.
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "OptionMenu" && Status(g) == "show", 200));
		return g;
	}

	/// <summary>Moves the cursor down, confirms, and waits for the page.</summary>
	static void Open(GameRun g, int downs, string menuId)
	{
		for (int i = 0; i < downs; i++) g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == menuId && Status(g) == "show", 200), "expected " + menuId + ", at " + g.MenuId);
	}

	static void Back(GameRun g, string menuId)
	{
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == menuId && Status(g) == "show", 200), "expected " + menuId + ", at " + g.MenuId);
	}

	/// <summary>A mixer parameter as Snd last set it.</summary>
	static float Mixer(GameRun g, string name) =>
		((Dictionary<string, float>)typeof(UnityEngine.Audio.AudioMixer).GetField("parameters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(g.main.snd.masterMixer))[name];

	/// <summary>
	/// The button is held for 2 frames and released for 8, so the menu sees one press and has
	/// settled before the next step.
	/// </summary>
	static void Pad(Rewired.Joystick pad, int button)
	{
		pad.SetButton(button, true);
		GameHost.Run(2);
		pad.SetButton(button, false);
		GameHost.Run(8);
	}

	[Fact]
	public void AudioVolumesGoToMixerAndPreferences()
	{
		GameRun g = ToOptions();
		Open(g, 0, "AudioMenu");
		// Each Left lowers a volume by 10%: one on sound gives 100 to 90, and two on music give
		// 100 to 80.
		g.Press(KeyCode.LeftArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.LeftArrow);
		g.Press(KeyCode.LeftArrow);
		Snd snd = g.main.snd;
		Assert.True(Shows(g.main.gameText.GetString("sound") + ": 90%"));
		Assert.True(Shows(g.main.gameText.GetString("music") + ": 80%"));
		Assert.Equal(0.9f, snd.GetBaseSoundVolume(), 3);
		Assert.Equal(0.8f, snd.GetBaseMusicVolume(), 3);
		Assert.Equal(snd.GetAudioVol(0.9f), Mixer(g, "menuVolume"), 3);
		Assert.Equal(snd.GetAudioVol(0.8f), Mixer(g, "musicVolume"), 3);
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("SoundVolume"), 3);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		// licensed music off, then "set to default" puts all three back
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.False(snd.copyrightedMusic);
		Assert.Equal(0, PlayerPrefs.GetInt("playcopyrightedmusic"));
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		// "Set to default" puts both volumes back to full and licensed music back on.
		Assert.Equal((1f, 1f, true), (snd.GetBaseSoundVolume(), snd.GetBaseMusicVolume(), snd.copyrightedMusic));
		Assert.Equal(0f, Mixer(g, "musicVolume"), 3);
		Back(g, "OptionMenu");
	}

	[Fact]
	public void VideoCrtVsyncFpsThenResolutionReloadsSceneBackToSameMenu()
	{
		GameRun g = ToOptions();
		Open(g, 1, "VideoMenu");
		Main first = g.main;
		// The CRT effect is on by default. Its Main is kept as first so that the reload later can
		// be detected by Main changing.
		Assert.True(first.GetComponent<StandaloneCRTEffect>().enabled);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // crt off
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // vsync on
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.LeftArrow);                // frame rate auto -> 30
		Assert.False(first.GetComponent<StandaloneCRTEffect>().enabled);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.True(first.fps30 && !first.fpsAuto);
		Assert.Equal((0, 1, 30), (PlayerPrefs.GetInt("crtEnabled"), PlayerPrefs.GetInt("vsync"), PlayerPrefs.GetInt("fps")));

		// Three ups lead back from frame rate to the resolution row at the top of the video page.
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.UpArrow);
		Open(g, 0, "ResolutionMenu");
		Assert.True(Screen.fullScreen);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // fullscreen off
		g.Press(KeyCode.UpArrow);
		g.Press(KeyCode.LeftArrow);                // 1920x1080 -> 1440x810 in the window list
		Assert.True(Shows(g.main.gameText.GetString("resolution") + ": 1440x810"));
		// leaving unapplied asks first; "no" stays
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "QuestionMenu" && Status(g) == "show", 100));
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "ResolutionMenu" && Status(g) == "show", 100));

		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // apply: StoreGlobal, LoadScene(1)
		// Apply reloads the scene, so this waits for a new Main that shows the same page again.
		Assert.True(g.RunUntil(() => g.main != first && g.MenuId == "ResolutionMenu" && Status(g) == "show", 300));
		Assert.Equal((1440, 810, false), (Screen.width, Screen.height, Screen.fullScreen));
		// The pages underneath the active one are rebuilt in their old order, so X still walks
		// back through video and options.
		Assert.Equal(new[] { "OptionMenu", "VideoMenu" }, g.main.mainMenu.paused.Select(p => p.menuId).ToArray());
		Assert.Null(GameObject.Find("Global"));
		Assert.True(g.main.loadManager.globalAudioLoaded);
		// the new scene's camera and Main took the settings back from preferences
		Assert.False(g.main.GetComponent<StandaloneCRTEffect>().enabled);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.True(g.main.fps30);
		Back(g, "VideoMenu");
		Back(g, "OptionMenu");
	}

	[Fact]
	public void GameOptionsAutoCoverShakeSubtitlesGore()
	{
		GameRun g = ToOptions();
		Open(g, 2, "GameMenu");
		g.Press(KeyCode.Return);                   // auto cover on
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.RightArrow);               // shake 125%
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // subtitles off
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.LeftArrow);                // gore medium
		// Shake starts at 100%, so one Right gives 1.25. Gore starts at 2, so one Left gives 1.
		// Both defaults are asserted after "set to default".
		Main m = g.main;
		Assert.True(m.gameData.GetAutoControl());
		Assert.Equal(1.25f, m.gfx.cameraShake, 3);
		Assert.False(m.gameText.subtitles);
		Assert.Equal(1, m.gfx.gore);
		Assert.True(Shows(m.gameText.GetString("gore") + ": " + m.gameText.GetString("medium")));
		Assert.Equal((1, 1.25f, 0, 1), (PlayerPrefs.GetInt("AutoCover"), PlayerPrefs.GetFloat("cameraShake"), PlayerPrefs.GetInt("subtitles"), PlayerPrefs.GetInt("gore")));
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // set to default
		Assert.Equal((false, 1f, true, 2), (m.gameData.GetAutoControl(), m.gfx.cameraShake, m.gameText.subtitles, m.gfx.gore));
		Back(g, "OptionMenu");
	}

	[Fact]
	public void RebindKeysForBothPlayersWorksInMenusAndSurvivesRestart()
	{
		GameRun g = ToOptions();
		Open(g, 3, "ControlsMenu");
		Open(g, 1, "HotkeysMenu");                 // player 1 keyboard
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.RightArrow);               // jump
		// V, player 1's default jump key, confirms in menus and opens the key picker. After the
		// rebind, that role moves to N.
		g.Press(KeyCode.V);
		Assert.True(g.RunUntil(() => g.MenuId == "SelectKeyMenu", 60));
		g.Press(KeyCode.N);
		Assert.True(g.RunUntil(() => g.MenuId == "HotkeysMenu", 60));
		Assert.Equal(KeyCode.N, g.main.keyboard.JumpKey_p0);
		Assert.Equal("N", PlayerPrefs.GetString("JumpKey_p0"));
		Back(g, "ControlsMenu");
		// N now confirms for player 1, and V no longer does
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.V);
		Assert.Equal("ControlsMenu", g.MenuId);
		g.Press(KeyCode.N);
		Assert.True(g.RunUntil(() => g.MenuId == "HotkeysMenu" && Status(g) == "show", 100));
		// that opened player 2's keys: shoot E -> U
		Assert.True(Shows("player 2 " + g.main.gameText.GetString("keyboard")));
		g.Press(KeyCode.RightArrow);
		// N is still player 1's jump key and confirms on player 2's page too.
		g.Press(KeyCode.N);
		Assert.True(g.RunUntil(() => g.MenuId == "SelectKeyMenu", 60));
		g.Press(KeyCode.U);
		Assert.True(g.RunUntil(() => g.MenuId == "HotkeysMenu", 60));
		Assert.Equal(KeyCode.U, g.main.keyboard.ShootKey_p1);
		Back(g, "ControlsMenu");

		// A second run over the same saves must read both keys back. N then confirms "options" on
		// its start menu.
		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		Assert.Equal((KeyCode.N, KeyCode.U), (h.main.keyboard.JumpKey_p0, h.main.keyboard.ShootKey_p1));
		h.Press(KeyCode.DownArrow);
		h.Press(KeyCode.DownArrow);
		h.Press(KeyCode.N);
		Assert.True(h.RunUntil(() => h.MenuId == "OptionMenu", 200));
	}

	[Fact]
	public void GamepadAssignRemapRumbleSurviveRestartAndWorkInALevel()
	{
		// The pad is attached to static input state, so the finally block detaches it even when an
		// assertion fails, and later tests never see it.
		Rewired.Joystick pad = Rewired.ReInput.AttachJoystick("Xbox One Controller");
		try
		{
			GameRun g = ToOptions();
			Open(g, 3, "ControlsMenu");
			Assert.False(g.main.gamepad.GetPlayerHasController(0));
			Open(g, 3, "ConnectController");       // player 1 gamepad, none assigned yet
			// While ConnectController waits, button 3 claims this pad for player 1 and returns to
			// ControlsMenu.
			Pad(pad, 3);
			Assert.True(g.RunUntil(() => g.MenuId == "ControlsMenu", 60));
			Assert.True(g.main.gamepad.GetPlayerHasController(0));
			Assert.Equal("ButtonsXboxOne", g.main.gfx.controllerButtonsVersion[0]);
			Pad(pad, 0);                           // the pad's A confirms the same row now
			Assert.True(g.RunUntil(() => g.MenuId == "GamePadMenu" && Status(g) == "show", 100));

			// remap jump to the Fire button: fire takes the old Jump button
			Pad(pad, 0);
			Assert.True(g.RunUntil(() => g.MenuId == "SelectButtonMenu", 60));
			// Button 2 is the Fire button. Choosing it for jump moves fire to button 0, the old
			// jump button, as asserted next.
			Pad(pad, 2);
			Assert.True(g.RunUntil(() => g.MenuId == "GamePadMenu", 60));
			Assert.Equal(("Fire", "Jump"), (g.main.gamepad.GetAssignedJumpButton(true), g.main.gamepad.GetAssignedFireButton(true)));

			// vibration row: down three times with the stick, left five times
			for (int i = 0; i < 3; i++) { pad.SetAxis(1, -1f); GameHost.Run(2); pad.SetAxis(1, 0f); GameHost.Run(6); }
			// Each Left lowers rumble by 10 points, so five take 100 down to 50.
			for (int i = 0; i < 5; i++) g.Press(KeyCode.LeftArrow);
			Assert.Equal(50, g.main.gamepad.GetRumble(1));
			Assert.True(Shows(g.main.gameText.GetString("vibration") + ": 50%"));
			Assert.Equal(50, PlayerPrefs.GetInt("rumble1"));
			Back(g, "ControlsMenu");

			// after a restart the remap and the rumble are read back, and work in a level
			GameRun h = new GameRun(g.saves);
			h.ToStartMenu();
			Assert.Equal(("Fire", "Jump"), (h.main.gamepad.GetAssignedJumpButton(true), h.main.gamepad.GetAssignedFireButton(true)));
			Assert.Equal(50, h.main.gamepad.GetRumble(1));
			// Return goes through the menus, waiting 20 frames each time, until the level reaches
			// "waitplay". During LoadLevel the loop only waits for the load.
			for (int i = 0; i < 80 && h.main.game?.gameStatus != "waitplay"; i++)
			{
				if (h.MenuId == "LoadLevel") h.RunUntil(() => h.main.game?.gameStatus == "waitplay", 60);
				else h.Press(KeyCode.Return, 20);
			}
			// A condition that is never true just runs 100 frames to let the level settle before
			// Return starts play.
			h.RunUntil(() => false, 100);
			h.Press(KeyCode.Return);
			Player p = h.main.game.player;
			Assert.True(h.RunUntil(() => p.gameStatus == "play", 400));
			float y0 = p.locY;
			pad.SetButton(2, true);                // Fire button: now jump
			GameHost.Run(6);
			// locY falls as the player rises, so a jump shows as locY going below y0 - 5.
			Assert.True(p.locY < y0 - 5, "jumps: " + p.locY);
			pad.SetButton(2, false);
			GameHost.Run(60);
			pad.SetButton(0, true);                // Jump button: now shoot, the blaster's 0.3 rumble at 50%
			float most = 0f;
			// The test keeps the highest motor 0 level over 40 frames, so the check doesn't depend
			// on the frame of the shot. With a 0.3 rumble at 50%, that level is 0.15.
			for (int i = 0; i < 40; i++) { Host.Frame(); most = Mathf.Max(most, pad.GetVibration(0)); }
			pad.SetButton(0, false);
			Assert.Equal(0.15f, most, 3);
		}
		finally
		{
			Rewired.ReInput.DetachJoystick(pad);
		}
	}

	/// <summary>Touches at screen pixels (from the bottom left): on the options page the controls row, then the touch row it shows.</summary>
	static void ToTouchMenu(GameRun g)
	{
		// A drag whose ends match and whose last argument is 0 acts as a tap. These pixel spots
		// depend on the page layout.
		GameHost.Drag(new Vector2(940, 440), new Vector2(940, 440), 0);
		Assert.True(g.RunUntil(() => g.MenuId == "ControlsMenu" && Status(g) == "show", 200));
		Assert.True(Shows(g.main.gameText.GetString("p1touch")));
		GameHost.Drag(new Vector2(940, 652), new Vector2(940, 652), 0);
		Assert.True(g.RunUntil(() => g.MenuId == "TouchMenu" && Status(g) == "show", 200));
	}

	[Fact]
	public void ATouchShowsTheTouchLayoutWhereAMovedButtonIsKept()
	{
		GameRun g = ToOptions();
		ToTouchMenu(g);
		// The jump button is dragged from wherever it is now to (1500, 300). The second run checks
		// it stays within 0.1 pixel of that point.
		GameHost.Drag(g.main.touchButtons.GetButton("jump").pos, new Vector2(1500, 300), 30);
		GameHost.Drag(new Vector2(1740, 864), new Vector2(1740, 864), 0);       // confirm
		Assert.True(g.RunUntil(() => g.MenuId == "ControlsMenu", 200));

		GameRun h = ToOptions(g.saves);
		ToTouchMenu(h);
		Assert.True(Vector2.Distance(new Vector2(1500, 300), h.main.touchButtons.GetButton("jump").pos) < 0.1f);
	}

	[Fact]
	public void ManeuversPagesShowPlayerKeys()
	{
		GameRun g = ToOptions();
		Open(g, 3, "ControlsMenu");
		Open(g, 0, "ManeuversMenu");
		// There are twelve pages. Right stops at 12/12 instead of wrapping, and Left then steps
		// back to 11/12.
		Assert.True(Shows("1/12"));
		for (int i = 0; i < 11; i++) g.Press(KeyCode.RightArrow);
		Assert.True(Shows("12/12"));
		Assert.True(Shows("#kx#"));       // the pick-up page names player 1's action key
		g.Press(KeyCode.RightArrow);
		Assert.True(Shows("12/12"));
		g.Press(KeyCode.LeftArrow);
		Assert.True(Shows("11/12"));
		Back(g, "ControlsMenu");
	}

	[Fact]
	public void LanguageChangesFontAndIsKeptInPreferences()
	{
		GameRun g = ToOptions();
		// Two kanji. The first GetTextSize value is 0 before the switch and above 0 after it, and
		// that is how the test sees the font change.
		const string japanese = "\u65e5\u672c";
		Assert.Equal(0, g.main.gfx.GetTextSize(japanese)[0]);
		Open(g, 4, "LanguageMenu");
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);                // japanese (left column, fourth row)
		MenuPage before = g.main.mainMenu.active;
		g.Press(KeyCode.Return);
		// Choosing a language rebuilds the page, so the test waits for a LanguageMenu page other
		// than before.
		Assert.True(g.RunUntil(() => g.MenuId == "LanguageMenu" && g.main.mainMenu.active != before && Status(g) == "show", 200));
		Assert.Equal("OptionMenu", g.main.mainMenu.paused.Single().menuId);
		Assert.Equal("japanese", g.main.gameText.language);
		Assert.Equal("japanese", PlayerPrefs.GetString("Language"));
		Assert.True(g.main.gfx.GetTextSize(japanese)[0] > 0);
		Back(g, "OptionMenu");

		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		Assert.Equal("japanese", h.main.gameText.language);
		Assert.True(h.main.gfx.GetTextSize(japanese)[0] > 0);
	}

	[Fact]
	public void Rules_KeyConflictsClearTheOtherBindingReservedKeysAreRefusedDefaultsPerPlayer()
	{
		GameRun g = ToOptions();
		Open(g, 3, "ControlsMenu");
		Open(g, 1, "HotkeysMenu");
		Keyboard k = g.main.keyboard;
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.RightArrow);               // jump
		void Rebind(KeyCode key)
		{
			g.Press(KeyCode.Return);
			Assert.True(g.RunUntil(() => g.MenuId == "SelectKeyMenu", 60));
			g.Press(key);
			Assert.True(g.RunUntil(() => g.MenuId == "HotkeysMenu" && Status(g) == "show", 60));
		}
		// player 2's shoot key taken by player 1's jump: player 2 loses it
		Rebind(KeyCode.E);
		// E was player 2's shoot key, so taking it for player 1's jump leaves player 2's shoot key
		// at None, and that is saved too.
		Assert.Equal((KeyCode.E, KeyCode.None), (k.JumpKey_p0, k.ShootKey_p1));
		Assert.Equal("None", PlayerPrefs.GetString("ShootKey_p1"));
		// an arrow key only binds to its own direction; Escape and Return never bind
		Rebind(KeyCode.LeftArrow);
		Rebind(KeyCode.Escape);
		Rebind(KeyCode.Return);
		// LeftArrow, Escape and Return are all refused for jump, so jump stays E and LeftArrow
		// stays on the left slot.
		Assert.Equal((KeyCode.E, KeyCode.LeftArrow), (k.JumpKey_p0, k.LeftKey_p0));
		// a key of this player's own moves: the old slot is emptied
		Rebind(KeyCode.C);
		// C was player 1's shoot key, so moving it to jump empties shoot.
		Assert.Equal((KeyCode.C, KeyCode.None), (k.JumpKey_p0, k.ShootKey_p0));
		// "set to default" restores this player's keys only
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "HotkeysMenu" && Status(g) == "show", 60));
		// The defaults give back V and C for player 1, but player 2's cleared shoot key stays
		// None.
		Assert.Equal((KeyCode.V, KeyCode.C, KeyCode.None), (k.JumpKey_p0, k.ShootKey_p0, k.ShootKey_p1));
		Assert.Equal("V", PlayerPrefs.GetString("JumpKey_p0"));
	}

	[Fact]
	public void Rules_AudioGameAndVideoSettingsComeBackAfterRestart()
	{
		GameRun g = ToOptions();
		Open(g, 0, "AudioMenu");
		g.Press(KeyCode.LeftArrow);                // sound 90%
		g.Press(KeyCode.DownArrow);
		// Two downs skip the music row and reach licensed music.
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // licensed music off
		Back(g, "OptionMenu");
		Open(g, 2, "GameMenu");
		g.Press(KeyCode.Return);                   // auto cover on
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.LeftArrow);                // shake 75%
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // subtitles off
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.LeftArrow);
		// Two Lefts take gore from 2 to 0, which is low. One Left on shake gave 0.75.
		g.Press(KeyCode.LeftArrow);                // gore low
		Back(g, "OptionMenu");
		// Back leaves the cursor on the game row, so one up reaches video.
		g.Press(KeyCode.UpArrow);
		Open(g, 0, "VideoMenu");
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.RightArrow);               // crt off
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.RightArrow);               // vsync on
		g.Press(KeyCode.DownArrow);
		// On this row Right gives 60, where Left gave 30 in the video test. 60 shows as neither
		// fpsAuto nor fps30.
		g.Press(KeyCode.RightArrow);               // frame rate 60
		Back(g, "OptionMenu");

		GameRun h = new GameRun(g.saves);
		h.ToStartMenu();
		Main m = h.main;
		Assert.Equal(0.9f, m.snd.GetBaseSoundVolume(), 3);
		Assert.Equal(m.snd.GetAudioVol(0.9f), Mixer(h, "menuVolume"), 3);
		Assert.False(m.snd.copyrightedMusic);
		Assert.Equal((true, 0.75f, false, 0), (m.gameData.GetAutoControl(), m.gfx.cameraShake, m.gameText.subtitles, m.gfx.gore));
		Assert.False(m.GetComponent<StandaloneCRTEffect>().enabled);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.False(m.fpsAuto || m.fps30);
	}

	[Fact]
	public void Rules_ResolutionFromTheMapReloadsToTheMapWithTheSlotKept()
	{
		GameRun g = new GameRun();
		g.ToStartMenu();
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "GameModeMenu" && Status(g) == "show", 200));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "DifficultyMenu", 300));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ChoosePlayerMenu" && Status(g) == "choose", 300));
		// Two Returns at the choose page, then CarIntro, lead to the computer map with a save slot
		// taken, so slotId is no longer -1.
		g.Press(KeyCode.Return);
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "CarIntro", 200));
		g.Press(KeyCode.Return);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 300));
		int slot = g.main.gameData.slotId;
		Assert.NotEqual(-1, slot);
		// Escape opens the map's pause menu, whose fourth row is options.
		g.Press(KeyCode.Escape);
		Open(g, 3, "OptionMenu");                  // map pause: options
		Open(g, 1, "VideoMenu");
		Open(g, 0, "ResolutionMenu");
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // fullscreen off
		Main first = g.main;
		g.Press(KeyCode.DownArrow);
		g.Press(KeyCode.Return);                   // apply
		Assert.True(g.RunUntil(() => g.main != first && g.MenuId == "ResolutionMenu" && Status(g) == "show", 300));
		Assert.False(Screen.fullScreen);
		// After the reload the map is kept under the options pages. The three Backs at the end
		// walk back down to it in its "area" state.
		Assert.Equal(new[] { "ComputerMap", "OptionMenu", "VideoMenu" }, g.main.mainMenu.paused.Select(p => p.menuId).ToArray());
		Assert.Equal((slot, "area", 1), (g.main.gameData.slotId, g.main.gameData.GetMapStatus(), g.main.gameData.players));
		Back(g, "VideoMenu");
		Back(g, "OptionMenu");
		g.Press(KeyCode.X);
		Assert.True(g.RunUntil(() => g.MenuId == "ComputerMap" && Status(g) == "area", 100));
	}
}
