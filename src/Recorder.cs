/*
 * Records and replays both players' key input frame by frame as run-length segments. PlayFrame
 * must run once per frame. In cinematic mode it forces the inspector key flags into the game;
 * otherwise it mirrors the live keys into those flags and, during playback, overrides the game
 * keys from the loaded segments. It then appends a segment whenever a player's keys change. Save
 * writes a header and both segment lists to a binary .hrec file under the persistent data path,
 * and LoadRecording reads that exact layout back, applies the stored settings and starts the
 * level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Recorder : MonoBehaviour 
{
	//Set in editor
	public bool cinematicMode;
	/// <summary>
	/// In cinematic mode these eighteen flags are the input pushed into the game each frame.
	/// Otherwise PlayFrame overwrites them with the live keys, so the inspector mirrors play.
	/// </summary>
	public bool player1rightKey;
	public bool player1leftKey;
	public bool player1jumpKey;
	public bool player1shootKey;
	public bool player1throwKey;
	public bool player1actionKey;
	public bool player1duckKey;
	public bool player1coverKey;
	public bool player1dashKey;
	public bool player2rightKey;
	public bool player2leftKey;
	public bool player2jumpKey;
	public bool player2shootKey;
	public bool player2throwKey;
	public bool player2actionKey;
	public bool player2duckKey;
	public bool player2coverKey;
	public bool player2dashKey;

	Main main;
	Game game;

	/// <summary>
	/// The playback lists are filled only by LoadRecording. The recording lists grow in PlayFrame
	/// and are written out by Save.
	/// </summary>
	List<InputSegment> playerAPlayback = new List<InputSegment>();
	List<InputSegment> playerBPlayback = new List<InputSegment>();
	List<InputSegment> playerARecording = new List<InputSegment>();
	List<InputSegment> playerBRecording = new List<InputSegment>();
	/// <summary>
	/// Never changed in the shown code, so recording runs even while a clip plays back.
	/// </summary>
	bool recordPlayback = true;
	/// <summary>
	/// File-name stem. A new one comes from Init, from Reset, or from the name of a loaded clip.
	/// </summary>
	string id;
	[HideInInspector]
	public bool playback;
	/// <summary>
	/// Frames since the last applied segment (playback counters) or the last stored segment (record
	/// counters), kept per player.
	/// </summary>
	int playerAPlaybackTime;
	int playerBPlaybackTime;
	int playerARecordTime;
	int playerBRecordTime;
	int playerAPlaybackIndex;
	int playerBPlaybackIndex;
	/// <summary>
	/// Last applied segment. Its keys stay on the game until the next segment is due, and after the
	/// list runs out.
	/// </summary>
	InputSegment playbackInputA;
	InputSegment playbackInputB;
	/// <summary>
	/// Key state of the latest stored segment, compared each frame to detect a change.
	/// </summary>
	InputSegment recordInputA;
	InputSegment recordInputB;
	[HideInInspector]
	public int playbackTime;

	public void Init(Main inMain)
	{
		main = inMain;
		id = GetId();
	}

	public string GetId()
	{
		// Day of year, hour and minute: day 45 at 09:07 gives 45_09_07. Ids made within the same
		// minute match, and Save's FileMode.Create replaces a file with the same name.
		return DateTime.Now.DayOfYear + "_" + DateTime.Now.Hour.ToString("00") + "_" + DateTime.Now.Minute.ToString("00");
	}

	public void Reset()
	{
		Clear();
		id = GetId();
	}

	/// <summary>
	/// Resets every list, counter and held segment. The key state becomes a fresh InputSegment, so
	/// the first recorded segment appears on the first frame whose keys differ from it.
	/// </summary>
	public void Clear()
	{
		playerARecording.Clear();
		playerBRecording.Clear();
		playerAPlayback.Clear();
		playerBPlayback.Clear();
		this.playback = false;
		playerAPlaybackTime = 0;
		playerBPlaybackTime = 0;
		playerARecordTime = 0;
		playerBRecordTime = 0;
		playerAPlaybackIndex = 0;
		playerBPlaybackIndex = 0;
		playbackInputA = new InputSegment();
		playbackInputB = new InputSegment();
		recordInputA = new InputSegment();
		recordInputB = new InputSegment();
	}

	public void Update () 
	{
		if (Input.GetKeyUp(KeyCode.F9))
		{
			Save();
		}
	}

	public void PlayFrame(bool inUpdateControls = true)
	{
		// game is fetched again on every frame instead of being cached in Init.
		game = main.game;
		playbackTime++;
		if (cinematicMode)
		{
			game.rightKey = player1rightKey;
			game.leftKey = player1leftKey;
			game.jumpKey = player1jumpKey;
			game.shootKey = player1shootKey;
			game.throwKey = player1throwKey;
			game.actionKey = player1actionKey;
			game.duckKey = player1duckKey;
			game.coverKey = player1coverKey;
			game.dashKey = player1dashKey;
			game.rightKeyB = player2rightKey;
			game.leftKeyB = player2leftKey;
			game.jumpKeyB = player2jumpKey;
			game.shootKeyB = player2shootKey;
			game.throwKeyB = player2throwKey;
			game.actionKeyB = player2actionKey;
			game.duckKeyB = player2duckKey;
			game.coverKeyB = player2coverKey;
			game.dashKeyB = player2dashKey;
		}
		else
		{
			player1rightKey = game.rightKey;
			player1leftKey = game.leftKey;
			player1jumpKey = game.jumpKey;
			player1shootKey = game.shootKey;
			player1throwKey = game.throwKey;
			player1actionKey = game.actionKey;
			player1duckKey = game.duckKey;
			player1coverKey = game.coverKey;
			player1dashKey = game.dashKey;
			player2rightKey = game.rightKeyB;
			player2leftKey = game.leftKeyB;
			player2jumpKey = game.jumpKeyB;
			player2shootKey = game.shootKeyB;
			player2throwKey = game.throwKeyB;
			player2actionKey = game.actionKeyB;
			player2duckKey = game.duckKeyB;
			player2coverKey = game.coverKeyB;
			player2dashKey = game.dashKeyB;

			// Playback only acts outside cinematic mode, and the live input read above is replaced
			// by the clip.
			if (playback)
			{
				if (game.playerOnA)
				{
					//Player A
					if (playerAPlaybackIndex < playerAPlayback.Count)
					{
						InputSegment inputSegment = playerAPlayback[playerAPlaybackIndex];
						// A segment is due when the counter equals its stored time. The counter is
						// reset to 0 and then incremented, so a segment with time 5 applies five
						// frames after the previous one, which matches how recording counts.
						if (inputSegment.time == playerAPlaybackTime)
						{
							playbackInputA = inputSegment;
							playerAPlaybackIndex++;
							playerAPlaybackTime = 0;
						}
						playerAPlaybackTime++;
					}
				
					game.rightKey = playbackInputA.rightKey;
					game.leftKey = playbackInputA.leftKey;
					game.jumpKey = playbackInputA.jumpKey;
					game.shootKey = playbackInputA.shootKey;
					game.throwKey = playbackInputA.throwKey;
					game.actionKey = playbackInputA.actionKey;
					game.duckKey = playbackInputA.duckKey;
					game.coverKey = playbackInputA.coverKey;
					game.dashKey = playbackInputA.dashKey;

				}

				if (game.playerOnB)
				{
					//Player B
					if (playerBPlaybackIndex < playerBPlayback.Count)
					{
						InputSegment inputSegment = playerBPlayback[playerBPlaybackIndex];
						if (inputSegment.time == playerBPlaybackTime)
						{
							playbackInputB = inputSegment;
							playerBPlaybackIndex++;
							playerBPlaybackTime = 0;
						}
						playerBPlaybackTime++;
					}

					game.rightKeyB = playbackInputB.rightKey;
					game.leftKeyB = playbackInputB.leftKey;
					game.jumpKeyB = playbackInputB.jumpKey;
					game.shootKeyB = playbackInputB.shootKey;
					game.throwKeyB = playbackInputB.throwKey;
					game.actionKeyB = playbackInputB.actionKey;
					game.duckKeyB = playbackInputB.duckKey;
					game.coverKeyB = playbackInputB.coverKey;
					game.dashKeyB = playbackInputB.dashKey;
				}
			}
		}

		if (recordPlayback)
		{
			//Player A
			if (game.playerOnA)
			{
				// A segment is stored only when some key differs from the last stored state, with
				// time set to the frames since the previous change. Keys changing at frames 3 and
				// 8, counting the first call after Clear as frame 0, give times 3 and 5.
				if (game.rightKey != recordInputA.rightKey ||
					game.leftKey != recordInputA.leftKey ||
					game.jumpKey != recordInputA.jumpKey ||
					game.shootKey != recordInputA.shootKey ||
					game.throwKey != recordInputA.throwKey ||
					game.actionKey != recordInputA.actionKey ||
					game.duckKey != recordInputA.duckKey ||
					game.coverKey != recordInputA.coverKey ||
					game.dashKey != recordInputA.dashKey)
				{
					recordInputA.time = playerARecordTime;
					recordInputA.rightKey = game.rightKey;
					recordInputA.leftKey = game.leftKey;
					recordInputA.jumpKey = game.jumpKey;
					recordInputA.shootKey = game.shootKey;
					recordInputA.throwKey = game.throwKey;
					recordInputA.actionKey = game.actionKey;
					recordInputA.duckKey = game.duckKey;
					recordInputA.coverKey = game.coverKey;
					recordInputA.dashKey = game.dashKey;
					playerARecording.Add(recordInputA);
					playerARecordTime = 0;
				}
				playerARecordTime++;
			}

			//Player B
			if (game.playerOnB)
			{
				if (game.rightKeyB != recordInputB.rightKey ||
					game.leftKeyB != recordInputB.leftKey ||
					game.jumpKeyB != recordInputB.jumpKey ||
					game.shootKeyB != recordInputB.shootKey ||
					game.throwKeyB != recordInputB.throwKey ||
					game.actionKeyB != recordInputB.actionKey ||
					game.duckKeyB != recordInputB.duckKey ||
					game.coverKeyB != recordInputB.coverKey ||
					game.dashKeyB != recordInputB.dashKey)
				{
					recordInputB.time = playerBRecordTime;
					recordInputB.rightKey = game.rightKeyB;
					recordInputB.leftKey = game.leftKeyB;
					recordInputB.jumpKey = game.jumpKeyB;
					recordInputB.shootKey = game.shootKeyB;
					recordInputB.throwKey = game.throwKeyB;
					recordInputB.actionKey = game.actionKeyB;
					recordInputB.duckKey = game.duckKeyB;
					recordInputB.coverKey = game.coverKeyB;
					recordInputB.dashKey = game.dashKeyB;
					playerBRecording.Add(recordInputB);
					playerBRecordTime = 0;
				}
				playerBRecordTime++;
			}
		}
	}

	public void Save()
	{
		// Nothing is saved during normal playback, but a cinematic clip can be saved.
		if (playback && !cinematicMode) return;

		if (recordPlayback)
		{
			// Requires more than one player A segment; player B's list may be empty.
			if (playerARecording.Count > 1)
			{
				string levelname = Application.persistentDataPath + "/" + id;
				// The level suffix is added only when not playing back. For example, id 45_09_07
				// with areaNr 0 and levelNr 2 gives 45_09_07_1-3.hrec.
				if (!playback)
				{
					levelname += "_" + (main.gameData.areaNr + 1) + "-" + (main.gameData.levelNr + 1);
				}
				levelname += ".hrec";
				Debug.Log("Recorded:" + levelname);
				// Layout: ints for build version, view width and height, difficulty, area and
				// level; one byte per character; an int player count; a bool for auto control.
				// Then, for each player, an int count followed by an int time and nine bools per
				// segment.
				using (BinaryWriter w = new BinaryWriter(File.Open(levelname, FileMode.Create)))
				{
                    w.Write((int)main.buildVersion);
                    w.Write((int)main.gfx.viewWidth);
                    w.Write((int)main.gfx.viewHeight);
                    w.Write((int)main.gameData.Difficulty);
                    w.Write((int)main.gameData.areaNr);
					w.Write((int)main.gameData.levelNr);
					w.Write((byte)main.gameData.player1Character);
					w.Write((byte)main.gameData.player2Character);
					w.Write((int)main.gameData.players);
					w.Write((bool)main.gameData.GetAutoControl());
					w.Write((int)playerARecording.Count);
					for (int i = 0; i < playerARecording.Count; i++)
					{
						w.Write((int)playerARecording[i].time);
						w.Write((bool)playerARecording[i].rightKey);
						w.Write((bool)playerARecording[i].leftKey);
						w.Write((bool)playerARecording[i].jumpKey);
						w.Write((bool)playerARecording[i].shootKey);
						w.Write((bool)playerARecording[i].throwKey);
						w.Write((bool)playerARecording[i].actionKey);
						w.Write((bool)playerARecording[i].duckKey);
						w.Write((bool)playerARecording[i].coverKey);
						w.Write((bool)playerARecording[i].dashKey);
					}
					w.Write((int)playerBRecording.Count);
					for (int i = 0; i < playerBRecording.Count; i++)
					{
						w.Write((int)playerBRecording[i].time);
						w.Write((bool)playerBRecording[i].rightKey);
						w.Write((bool)playerBRecording[i].leftKey);
						w.Write((bool)playerBRecording[i].jumpKey);
						w.Write((bool)playerBRecording[i].shootKey);
						w.Write((bool)playerBRecording[i].throwKey);
						w.Write((bool)playerBRecording[i].actionKey);
						w.Write((bool)playerBRecording[i].duckKey);
						w.Write((bool)playerBRecording[i].coverKey);
						w.Write((bool)playerBRecording[i].dashKey);
					}
				}
			}
		}
	}

    public void LoadRecording(string inId)
    {
        Clear();
        Debug.Log("Loading recording: " + inId);
        string path = Application.persistentDataPath + "/" + inId;
        id = inId;
        this.playback = true;
        main.fps30 = false;
        main.ResetFPS(true);
        playbackTime = 0;
        using (BinaryReader r = new BinaryReader(File.Open(path + ".hrec", FileMode.Open)))
        {
            long l = r.BaseStream.Length;

            // A build mismatch only logs a warning, and the data is still read.
            if (r.ReadInt32() != main.buildVersion)
            {
                Debug.LogWarning("Playback clip being played was recorded on a different buildversion of the game.");
            }

            int viewWidth = r.ReadInt32();
            int viewheight = r.ReadInt32();
            // For a different view, a matching screen setting is looked up; a zero width or height
            // means none was found.
            if (viewWidth != main.gfx.viewWidth || viewheight != main.gfx.viewHeight)
            {
                ScreenSetting screenSetting = ScreenSettingHandler.GetScreenSettingWithView(viewWidth, viewheight);
                if (screenSetting.width == 0 || screenSetting.height == 0)
                {
                    Debug.LogError("Playback clip being played was recorded on a different game view, failed to find matching view.");
                    // Returning here ends playback with empty lists and no level load.
                    this.playback = false;
                    return;
                }
                else
                {
                    // Switches to that resolution, stores LoadClip plus the id through StoreGlobal
                    // and reloads scene 1. It returns before any settings or segments are read.
                    main.preferences.SetInt("screenMaximized", screenSetting.maximizeView ? 1 : 0);
                    Screen.SetResolution(screenSetting.width, screenSetting.height, screenSetting.fullscreen, 60);
                    main.StoreGlobal("LoadClip" + inId);
                    UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                    Debug.LogWarning("Playback clip being played was recorded on a different game view, reloading with mathcing view.");
                    return;
                }
            }
            else
            {
                // Fields are read in the order Save writes them, so any change to one method must
                // be mirrored in the other.
                main.gameData.Difficulty = r.ReadInt32();
                main.gameData.areaNr = r.ReadInt32();
                main.gameData.levelNr = r.ReadInt32();
                main.gameData.player1Character = (Character)r.ReadByte();
                main.gameData.player2Character = (Character)r.ReadByte();
                main.gameData.players = r.ReadInt32();
				main.gameData.SetAutoControl(r.ReadBoolean());

                // The level name comes from the 1-based area and level plus a suffix chosen by its
                // first character; areaNr 1 with levelNr 2 gives 2-3_misconducts. Area 6 also sets
                // areaNr to 4.
                main.devLevelName = (main.gameData.areaNr + 1) + "-" + (main.gameData.levelNr + 1);
                switch (main.devLevelName.Substring(0, 1))
                {
                    case "1":
                        main.devLevelName += "_hoodlum";
                        break;
                    case "2":
                        main.devLevelName += "_misconducts";
                        break;
                    case "3":
                        main.devLevelName += "_heatseekers";
                        break;
                    case "4":
                        main.devLevelName += "_no1_suspects";
                        break;
                    case "5":
                        main.devLevelName += "_warlords";
                        break;
                    case "6":
                        main.devLevelName += "_test";
                        main.gameData.areaNr = 4;
                        break;
                }

                // A single InputSegment variable is refilled and added for each record.
                InputSegment inputSegment = new InputSegment();
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    inputSegment.time = r.ReadInt32();
                    inputSegment.rightKey = r.ReadBoolean();
                    inputSegment.leftKey = r.ReadBoolean();
                    inputSegment.jumpKey = r.ReadBoolean();
                    inputSegment.shootKey = r.ReadBoolean();
                    inputSegment.throwKey = r.ReadBoolean();
                    inputSegment.actionKey = r.ReadBoolean();
                    inputSegment.duckKey = r.ReadBoolean();
                    inputSegment.coverKey = r.ReadBoolean();
                    inputSegment.dashKey = r.ReadBoolean();
                    playerAPlayback.Add(inputSegment);
                }
                playerAPlaybackIndex = 0;

                count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    inputSegment.time = r.ReadInt32();
                    inputSegment.rightKey = r.ReadBoolean();
                    inputSegment.leftKey = r.ReadBoolean();
                    inputSegment.jumpKey = r.ReadBoolean();
                    inputSegment.shootKey = r.ReadBoolean();
                    inputSegment.throwKey = r.ReadBoolean();
                    inputSegment.actionKey = r.ReadBoolean();
                    inputSegment.duckKey = r.ReadBoolean();
                    inputSegment.coverKey = r.ReadBoolean();
                    inputSegment.dashKey = r.ReadBoolean();
                    playerBPlayback.Add(inputSegment);
                }
                playerBPlaybackIndex = 0;
            }
        }

        // Reached only when the view matched; starts the level named above.
        main.mainMenu.ClearSession();
        main.mainMenu.StartLoadLevel(main.devLevelName);
    }

	/// <summary>
	/// Drops all four lists. The instance cannot be used afterwards, because Clear, PlayFrame and
	/// Save dereference these lists.
	/// </summary>
	public void Kill()
	{
		playerARecording.Clear();
		playerARecording = null;
		playerBRecording.Clear();
		playerBRecording = null;
		playerAPlayback.Clear();
		playerAPlayback = null;
		playerBPlayback.Clear();
		playerBPlayback = null;
	}
}
