/*
 * Holds the game's session and save state: save-slot summaries, per-area and per-level progress,
 * highscores, cheat flags and the current area, level, characters and difficulty. Loading, saving
 * and deleting are split into Start and Complete steps: each Start method marks an async event on
 * the main menu and hands the work to LocalStorage, and each Complete method forwards the outcome
 * to the main menu. The Buffer and Load method pairs turn that state into compact byte arrays and
 * back, so each pair must agree byte for byte on its layout. Progress lives in areaData as five
 * areas of five levels, each with the states "locked", "open" or "killed".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
	Main main;

	/// <summary>
	/// Written as the first byte of BufferInfo, BufferSlot and BufferHighscore output. LoadInfo
	/// rejects a buffer whose first byte differs from saveInfoVersion, while the slot and highscore
	/// loaders only log a warning.
	/// </summary>
	public byte saveInfoVersion;
	public byte saveSlotVersion; 
	public byte highscoreVersion; 
	public bool infoLoaded;

	public bool promptUnlockedDifficulty;
	public int gameCompletion;
	public byte secretsFound;
	public byte briefsWatched;

	/// <summary>
	/// Difficulty values, matched against the difficulty field in UpdateCurrentSlotInfo to choose
	/// which completion achievement to report.
	/// </summary>
	public const int Easy = 0;
	public const int Normal = 1;
	public const int Hard = 2;
	public const int Badass = 3;

	public bool loggedIn;
	public bool outOfSync;

	bool cheatAllowed;
	/// <summary>
	/// Turning this off also clears every cheat and resets the start weapon. A true value only
	/// permits cheats and does not switch any on.
	/// </summary>
	public bool CheatAllowed
	{
		get { return cheatAllowed; }
		set
		{
			cheatAllowed = value;
			if (!cheatAllowed)
			{
				godMode = false;
				unlimitedAmmo = false;
				hideHud = false;
				startWeapon = "maingun";
			}
		}
	}

	public void ClearCheats()
	{
		godMode = false;
		unlimitedAmmo = false;
		hideHud = false;
		startWeapon = "maingun";
	}

	public bool godMode;
	public bool unlimitedAmmo;

	bool cheatEnabled;
	/// <summary>
	/// Caches whether any cheat is active. CheatEnabled returns the cached value, so this must be
	/// called again after godMode, unlimitedAmmo or HideHud change.
	/// </summary>
	public void CheckCheatEnabled()
	{
		cheatEnabled = godMode || unlimitedAmmo || HideHud;
	}
	public bool CheatEnabled()
	{
		return cheatEnabled;
	}

	bool hideHud;
	/// <summary>
	/// The setter resets the HUD only when a game and its HUD exist, so it is safe to set from the
	/// menus.
	/// </summary>
	public bool HideHud
	{
		get
		{ return hideHud; }
		set
		{
			hideHud = value;
			if(main.game == null || main.game.hud == null) { return; }

			main.game.hud.Reset();
		}
	}

	public LocalStorage storage;
	public Achievements achievements;

	public List<SaveSlot> saveSlots;
	public List<int> playerVersions;
	public List<AreaData> areaData;
	public HighscoreData highscoreData;

	/// <summary>
	/// An index into saveSlots and that slot's stored id. -1 in both means no slot is active, which
	/// UpdateCurrentSlotInfo and ClearActiveSlot check.
	/// </summary>
	public int slotIndex = -1;
	public int slotId = -1;

	public int areaNr;
	public int levelNr;

	public int continues;
	public int totalScore;

	public int trialEndLevel = 2;

	public GameMode gameMode = GameMode.Arcade;
	public Character player1Character;
	public Character player2Character;

	int difficulty = 1;
	/// <summary>
	/// The setter updates the HUD's max health whenever a game exists, so a change made during play
	/// takes effect at once.
	/// </summary>
	public int Difficulty
	{
		get
		{
			return difficulty;
		}
		set
		{
			difficulty = value;

			if (main.game != null)
			{
				main.game.hud.UpdateMaxHealth();
			}
		}
	}

	public ProgressData progressData;
	public PlayerData[] playerData;

	public string startWeapon = "maingun";

	public int players = 1;

	//Game
	string mapStatus = "area";
	public bool autoControl;
	public bool canSkipCutscenes;

	/// <summary>
	/// The order of steps matters: areaData must exist before SetCleanProgress fills it.
	/// SetCleanProgress also runs the Difficulty setter, which reads main.game. Achievements is
	/// added as a component on main.go, so it lives on that GameObject.
	/// </summary>
	public GameData(Main inMain)
	{
		main = inMain;

		saveSlots = new List<SaveSlot>();
		areaData = new List<AreaData>();

		SetCleanHighscore();
		SetCleanProgress();

		areaNr = 0;
		levelNr = 0;

		playerVersions = new List<int>();
		// Versions for players 1 and 2. GetPlayerVersion takes a 1-based number, so
		// GetPlayerVersion(2) returns playerVersions[1].
		playerVersions.Add(1);
		playerVersions.Add(2);

		progressData = new ProgressData();

		playerData = new PlayerData[2];
		playerData[0] = new PlayerData();
		playerData[1] = new PlayerData();

		storage = new LocalStorage(main, this);

		achievements = main.go.AddComponent<Achievements>();
		achievements.Init(main);
	}

	public void StorageInitiated(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		main.mainMenu.StorageInitiated(success, returnCode);
	}

	public void StartLoadInfo()
	{
		main.mainMenu.SetAsyncEventActive(AsyncEvent.LoadInfo);

		saveSlots.Clear();
		gameCompletion = 0;
		storage.StartLoadInfo();
	}

	public void CompleteLoadInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		main.mainMenu.CompletedLoadInfo(success, returnCode);
	}

	/// <summary>
	/// Looks a slot up by its stored id, not by its position in the list. Returns false and changes
	/// nothing when no slot has that id.
	/// </summary>
	public bool StartLoadSlotFromId(int inId)
	{
		for (int a = 0; a < saveSlots.Count; a++)
		{
			if (saveSlots[a].id == inId)
			{
				StartLoadSlot(a);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Copies the slot summary (characters, difficulty and whether cheats are unlocked) before the
	/// async slot load starts. A completion of 100 or more keeps cheats allowed, and anything lower
	/// clears them through the CheatAllowed setter.
	/// </summary>
	public void StartLoadSlot(int inIndex)
	{
		slotIndex = inIndex;
		slotId = saveSlots[slotIndex].id;

		main.mainMenu.SetAsyncEventActive(AsyncEvent.LoadSlot);

		player1Character = saveSlots[inIndex].player1Character;
		player2Character = saveSlots[inIndex].player2Character;

		Difficulty = saveSlots[inIndex].difficulty;
		CheatAllowed = saveSlots[inIndex].completion >= 100;

		storage.StartLoadSlot();
	}

	public void CompleteLoadSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		main.mainMenu.CompletedLoadSlot(success, returnCode);
	}

	public void StartLoadHighscore()
	{
		main.mainMenu.SetAsyncEventActive(AsyncEvent.LoadHighscore);
		storage.StartLoadHighscore();
	}

	public void CompleteLoadHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		// Uses OR so that a failed retry never clears an earlier successful load. attemptedLoad is
		// set either way.
		highscoreData.loaded |= success;
		highscoreData.attemptedLoad = true;
		main.mainMenu.CompletedLoadHighscore(success, returnCode);
	}

	/// <summary>
	/// Picks the first free id at or above preferedId. When an id is taken, the counter goes up and
	/// the scan restarts from the first slot (a = -1 becomes 0 after a++). Example with ids {0,1,3}
	/// and preferedId 0: 0 is taken so it tries 1, 1 is taken so it tries 2, and 2 is free.
	/// slotIndex is set to the old Count, which is the index the new slot gets after Add.
	/// </summary>
	public void AddSaveSlot(int preferedId = 0)
	{
		slotIndex = saveSlots.Count;
		SaveSlot newSlot = new SaveSlot();

		int newId = preferedId;
		for (int a = 0; a < saveSlots.Count; a++)
		{
			if (newId == saveSlots[a].id)
			{
				a = -1;
				newId++;
			}
		}
		slotId = newId;
		newSlot.id = newId;

		newSlot.player1Character = Character.None;
		newSlot.player2Character = Character.None;

		newSlot.difficulty = Difficulty;
		newSlot.lastPlay = DateTime.Now;
		newSlot.area = 1;
		newSlot.level = 1;

		saveSlots.Add(newSlot);
	}

	/// <summary>
	/// Four continues plus any bonus, so FillContinues(2) gives 6.
	/// </summary>
	public void FillContinues(int inAdd = 0)
	{
		continues = 4 + inAdd;
	}

	/// <summary>
	/// Arcade setup: areas 0 to 3 open with their brief and intro marked as seen, area 4 locked,
	/// every level locked, Hard difficulty, four continues and cheats off. No slot is attached.
	/// </summary>
	public void SetCleanArcadeProgress()
	{
		slotIndex = -1;
		slotId = -1;

		FillContinues();
		totalScore = 0;

		mapStatus = "area";
		gameMode = GameMode.Arcade;

		player1Character = Character.None;
		player2Character = Character.None;

		Difficulty = 2;
		CheatAllowed = false;

		areaNr = 0;
		levelNr = 0;

		areaData.Clear();
		for (int a = 0; a < 5; a++)
		{
			AreaData newArea = new AreaData();
			newArea.state = "open";
			newArea.briefPlayed = true;
			newArea.areaShown = true;

			newArea.levels = new List<LevelData>();
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));

			areaData.Add(newArea);
		}

		areaData[4].state = "locked";
	}

	/// <summary>
	/// Four areas of highscore lists, each paired with five per-level top scores, all starting
	/// empty or at zero.
	/// </summary>
	public void SetCleanHighscore()
	{
		highscoreData = new HighscoreData();
		highscoreData.areaHighscore = new List<AreaScore>[4];
		highscoreData.levelTopScore = new int[4][];

		for (int a = 0; a < highscoreData.areaHighscore.Length; a++)
		{
			highscoreData.areaHighscore[a] = new List<AreaScore>();
			highscoreData.levelTopScore[a] = new int[5];
		}
	}

	public void ClearActiveSlot()
	{
		if (slotIndex != -1) { SetCleanProgress(); }
	}

	/// <summary>
	/// Story setup: only area 0 is open, every level is locked, no brief or intro has been seen,
	/// Normal difficulty and no continues. Unlike the arcade setup it does not change CheatAllowed.
	/// </summary>
	public void SetCleanProgress()
	{
		slotIndex = -1;
		slotId = -1;

		continues = 0;
		totalScore = 0;

		mapStatus = "area";
		gameMode = GameMode.Story;

		player1Character = Character.None;
		player2Character = Character.None;

		Difficulty = 1;

		areaNr = 0;
		levelNr = 0;

		areaData.Clear();
		for (int a = 0; a < 5; a++)
		{
			AreaData newArea = new AreaData();
			newArea.state = "locked";
			newArea.briefPlayed = false;
			newArea.areaShown = false;

			newArea.levels = new List<LevelData>();
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));
			newArea.levels.Add(AddLevel("locked"));

			areaData.Add(newArea);
		}

		areaData[0].state = "open";
	}

	/// <summary>
	/// Builds a layout with every level open and areas 0 to 3 open, leaving area 4 locked.
	/// </summary>
	void UnlockAllLevels()
	{
		areaData.Clear();
		for (int a = 0; a < 5; a++)
		{
			AreaData newArea = new AreaData();
			newArea.state = "locked";
			newArea.briefPlayed = true;
			newArea.areaShown = true;

			newArea.levels = new List<LevelData>();
			newArea.levels.Add(AddLevel("open"));
			newArea.levels.Add(AddLevel("open"));
			newArea.levels.Add(AddLevel("open"));
			newArea.levels.Add(AddLevel("open"));
			newArea.levels.Add(AddLevel("open"));

			areaData.Add(newArea);
		}

		areaData[0].state = "open";
		areaData[1].state = "open";
		areaData[2].state = "open";
		areaData[3].state = "open";
	}

	/// <summary>
	/// Walks levels in order from area 0, level 0 while each one is "killed". Each killed level
	/// adds 2 to completion, plus 1 each for kills, survive and stash. Example: level 0 killed with
	/// no bonuses gives 2, level 1 killed with kills gives 3, and level 2 is open, so the walk
	/// stops with completion 5 and saves area 1, level 3. The walk moves into the next area only if
	/// that area is "open". If it cannot move on, it stops on the last killed level.
	/// </summary>
	void UpdateCurrentSlotInfo()
	{
		//Update completion
		if (slotIndex != -1)
		{
			int curArea = 0;
			int curLevel = 0;

			int completion = 0;

			//Check if current level has been completed
			while (GetLevelState(curArea, curLevel) == "killed")
			{
				LevelData level = areaData[curArea].levels[curLevel];

				completion += 2;

				if (level.kills) { completion += 1; }
				if (level.survive) { completion += 1; }
				if (level.stash) { completion += 1; }

				//Next level
				if (curLevel + 1 < areaData[curArea].levels.Count)
				{
					curLevel++;
				}
				else if (curArea + 1 < areaData.Count && GetAreaState(curArea + 1) == "open")
				{
					curArea++;
					curLevel = 0;
				}
				else
				{
					break;
				}
			}

			// Reports the completion, clamped to 0 to 100, as the progress percentage of the
			// achievement for the current difficulty. Easy has no case here.
			switch (difficulty)
			{
				case Normal:
					UnlockAchievement(Achievement.NormalMaxed, (uint)Mathf.Clamp(completion, 0, 100));
					break;
				
				case Hard:
					UnlockAchievement(Achievement.HardMaxed, (uint)Mathf.Clamp(completion, 0, 100));
					break;
				
				case Badass:
					UnlockAchievement(Achievement.BadassMaxed, (uint)Mathf.Clamp(completion, 0, 100));
					break;
			}

			saveSlots[slotIndex].area = curArea + 1;
			saveSlots[slotIndex].level = curLevel + 1;

			saveSlots[slotIndex].player1Character = player1Character;
			saveSlots[slotIndex].player2Character = player2Character;

			saveSlots[slotIndex].lastPlay = DateTime.Now;

			saveSlots[slotIndex].completion = completion;
			// The first time completion reaches 100 while cheats are off, this pauses an active
			// game when no menu is open, shows the unlock message and allows cheats. If cheats
			// were already allowed, completion decides whether they stay on.
			if (!CheatAllowed)
			{
				if (saveSlots[slotIndex].completion >= 100)
				{
					if (main.mainMenu.active == null && main.game != null)
					{
						main.game.PauseGame(true);
					}

					main.mainMenu.AddSubMenu(new MessageMenu(main.gameText.GetString("cheatMenuUnlocked"), null, 1), true);

					CheatAllowed = true;
				}
			}
			else
			{
				CheatAllowed = saveSlots[slotIndex].completion >= 100;
			}
		}
	}

	/// <summary>
	/// Refreshes the active slot summary before writing, so the saved index shows the latest
	/// progress, characters and last-play time.
	/// </summary>
	public void StartSaveInfo()
	{
		UpdateCurrentSlotInfo();

		main.mainMenu.SetAsyncEventActive(AsyncEvent.SaveInfo);
		storage.StartSaveInfo();
	}

	public void CompleteSaveInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		main.mainMenu.CompleteSaveInfo(success, returnCode);
	}

	public void StartSaveSlot()
	{
		UpdateCurrentSlotInfo();

		main.mainMenu.SetAsyncEventActive(AsyncEvent.SaveSlot);
		storage.StartSaveSlot();
	}

	public void CompleteSaveSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		main.mainMenu.CompleteSaveSlot(success, returnCode);
	}

	public void StartSaveHighscore()
	{
		main.mainMenu.SetAsyncEventActive(AsyncEvent.SaveHighscore);
		storage.StartSaveHighscore();
	}

	public void CompleteSaveHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		main.mainMenu.CompleteSaveHighscore(success, returnCode);
	}

	public void StartDeleteSlot(int inSlotId)
	{
		main.mainMenu.SetAsyncEventActive(AsyncEvent.DeleteSlot);
		storage.StartDeleteSlot(inSlotId);
	}

	/// <summary>
	/// On success the slot is removed by id, and the info index is written again so it no longer
	/// lists that slot. The menu is told the result either way.
	/// </summary>
	public void CompleteDeleteSlot(bool success, int inId, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		if (success)
		{
			for (int a = 0; a < saveSlots.Count; a++)
			{
				if (saveSlots[a].id == inId)
				{
					saveSlots.RemoveAt(a);
					break;
				}
			}
			storage.StartSaveInfo();
		}
		main.mainMenu.CompleteDeleteSlot(success, returnCode);
	}

	LevelData AddLevel(string inState, int inTime = 0)
	{
		LevelData level = new LevelData();
		level.state = inState;
		level.time = inTime;
		return level;
	}

	public int GetPlayerVersion(int inNr)
	{
		return playerVersions[inNr - 1];
	}

	public string GetAreaState(int inAreaNr)
	{
		return areaData[inAreaNr].state;
	}

	public void SetAreaState(int inAreaNr, string inState)
	{
		areaData[inAreaNr].state = inState;
	}

	public void SetAreaNr(int inAreaNr)
	{
		areaNr = inAreaNr;
	}

	public int GetAreaNr()
	{
		return areaNr;
	}

	public void SetLevelNr(int inLevelNr)
	{
		levelNr = inLevelNr;
	}

	public int GetLevelNr()
	{
		return levelNr;
	}

	public string GetCurrentLevelState()
	{
		return areaData[areaNr].levels[levelNr].state;
	}

	/// <summary>
	/// Reads the level, changes it and writes it back into the list, so the change holds whether
	/// LevelData is a value or a reference type.
	/// </summary>
	public void SetCurrentLevelState(string inState)
	{
		LevelData level = areaData[areaNr].levels[levelNr];
		level.state = inState;
		areaData[areaNr].levels[levelNr] = level;
	}

	/// <summary>
	/// An inTime of -1 changes only the state and keeps the stored time and bonus flags. Any other
	/// value replaces all four.
	/// </summary>
	public void SetLevelState(int inAreaNr, int inLevel, string inState, int inTime = -1, bool inKills = false, bool inSurvive = false, bool inStash = false)
	{
		LevelData level = areaData[inAreaNr].levels[inLevel];
		level.state = inState;
		if (inTime != -1)
		{
			level.time = inTime;
			level.kills = inKills;
			level.survive = inSurvive;
			level.stash = inStash;
		}
		areaData[inAreaNr].levels[inLevel] = level;
	}

	/// <summary>
	/// A stored time of 0 means no time has been recorded yet. Example: stored 0 with an input of
	/// 4500 stores 4500, stored 4500 with an input of 3900 stores 3900, and an input of 0 keeps the
	/// stored time. Bonus flags are OR-ed in, so a flag that is set is never cleared here.
	/// </summary>
	public void SetBestCurrentLevelStats(int inTime, bool inKills = false, bool inSurvive = false, bool inStash = false)
	{
		LevelData level = areaData[areaNr].levels[levelNr];

		if (level.time == 0)
		{
			level.time = inTime;
		}
		else if (inTime != 0)
		{
			level.time = Mathf.Min(inTime, level.time);
		}

		level.kills |= inKills;
		level.survive |= inSurvive;
		level.stash |= inStash;

		areaData[areaNr].levels[levelNr] = level;
	}

	public void SetLevelScore(int inAreaNr, int inLevel, int inScore)
	{
		highscoreData.levelTopScore[inAreaNr][inLevel] = inScore;
	}

	/// <summary>
	/// Keeps the higher of the stored and the new score for the current area and level.
	/// </summary>
	public void SetBestCurrentLevelScore(int inScore)
	{
		if (highscoreData.levelTopScore[areaNr][levelNr] < inScore)
		{
			highscoreData.levelTopScore[areaNr][levelNr] = inScore;
		}
	}

	public string GetLevelState(int inAreaNr, int inLevel)
	{
		return areaData[inAreaNr].levels[inLevel].state;
	}

	public int GetLevelTime(int inAreaNr, int inLevel)
	{
		return areaData[inAreaNr].levels[inLevel].time;
	}

	public bool GetBriefPlayed()
	{
		return areaData[areaNr].briefPlayed;
	}

	public void SetBriefPlayed()
	{
		areaData[areaNr].briefPlayed = true;
	}

	public bool GetAreaShown()
	{
		return areaData[areaNr].areaShown;
	}

	public void SetAreaShown(bool inVal)
	{
		areaData[areaNr].areaShown = inVal;
	}

	/// <summary>
	/// Changes levelNr only when the requested level is not locked. Otherwise the current level
	/// stays as it is.
	/// </summary>
	public void SetActiveLevelIfUnlocked(int inLevelNr)
	{
		if (areaData[areaNr].levels[inLevelNr].state != "locked")
		{
			levelNr = inLevelNr;
		}
	}

	/// <summary>
	/// Returns true only when the level was locked. In that case it also becomes the current level
	/// and is marked "open" without touching its stored time or bonuses.
	/// </summary>
	public bool CheckUnlockingLevel(int inLevelNr)
	{
		if (areaData[areaNr].levels[inLevelNr].state == "locked")
		{
			levelNr = inLevelNr;
			SetLevelState(areaNr, levelNr, "open");
			SetCurrentLevelState("open");
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds a 1-based name such as "2-3" for areaNr 1 and levelNr 2. It appends "a" and/or "b"
	/// when main.devLevelName contains "a_" or "b_", so a name with both gives "2-3ab".
	/// </summary>
	public string GetLevelAssetBundleName()
	{
		string assetBundleName = (areaNr + 1) + "-" + (levelNr + 1);
		if (main.devLevelName.Contains("a_")) { assetBundleName += "a"; }
		if (main.devLevelName.Contains("b_")) { assetBundleName += "b"; }
		return assetBundleName;
	}

	public string GetMapStatus()
	{
		return mapStatus;
	}

	public void SetMapStatus(string inStatus)
	{
		mapStatus = inStatus;
	}

	/// <summary>
	/// Stores the flag and also pushes it to both player objects when a game and those players
	/// exist.
	/// </summary>
	public void SetAutoControl(bool inVer)
	{
		autoControl = inVer;

		if (main.game == null) { return; }

		if (main.game.player != null)
		{
			main.game.player.autoControl = inVer;
		}

		if(main.game.playerB != null)
		{
			main.game.playerB.autoControl = inVer;
		}
	}

	public bool GetAutoControl()
	{
		return autoControl;
	}

	public PlayerData GetPlayerData(int inPlayer)
	{
		return playerData[inPlayer];
	}

	public void UnlockAchievement(Achievement inAchievementID, uint inPercentage = 100)
	{
		if (achievements == null) { return; }
		achievements.UnlockAchievement(inAchievementID, inPercentage);
	}

	/// <summary>
	/// Layout: five header bytes (version, slot count, game completion, secrets, briefs), then 15
	/// bytes per slot. Those are id, completion, both characters, area, level and difficulty as
	/// single bytes, followed by the last-play DateTime ticks as 8 big-endian bytes. Each value is
	/// cast to a byte, so only its low 8 bits are kept.
	/// </summary>
	public byte[] BufferInfo()
	{
		byte[] data = new byte[5 + (saveSlots.Count * 15)];
		data[0] = saveInfoVersion;
		data[1] = (byte)saveSlots.Count;
		data[2] = (byte)gameCompletion;
		data[3] = secretsFound;
		data[4] = briefsWatched;

		int offset = 5;
		for (int a = 0; a < data[1]; a++)
		{
			data[offset] = (byte)saveSlots[a].id; offset += 1;
			data[offset] = (byte)saveSlots[a].completion; offset += 1;
			data[offset] = (byte)saveSlots[a].player1Character; offset += 1;
			data[offset] = (byte)saveSlots[a].player2Character; offset += 1;
			data[offset] = (byte)saveSlots[a].area; offset += 1;
			data[offset] = (byte)saveSlots[a].level; offset += 1;
			data[offset] = (byte)saveSlots[a].difficulty; offset += 1;
			Int64 ticks = saveSlots[a].lastPlay.Ticks;
			data[offset + 0] = (byte)((ticks >> 56) & ((1 << 8) - 1));
			data[offset + 1] = (byte)((ticks >> 48) & ((1 << 8) - 1));
			data[offset + 2] = (byte)((ticks >> 40) & ((1 << 8) - 1));
			data[offset + 3] = (byte)((ticks >> 32) & ((1 << 8) - 1));
			data[offset + 4] = (byte)((ticks >> 24) & ((1 << 8) - 1));
			data[offset + 5] = (byte)((ticks >> 16) & ((1 << 8) - 1));
			data[offset + 6] = (byte)((ticks >> 8) & ((1 << 8) - 1));
			data[offset + 7] = (byte)(ticks & ((1 << 8) - 1));
			offset += 8;
		}
		return data;
	}

	/// <summary>
	/// Appends slots to saveSlots without clearing it. StartLoadInfo clears the list first. Before
	/// reading each slot, it checks that the buffer holds all of its 15 bytes and returns false at
	/// the first slot that is cut short.
	/// </summary>
	public bool LoadInfo(byte[] buffer)
	{
		int offset = 5;
		if (buffer[0] != saveInfoVersion) { Debug.LogError("Error: Incompatible save version"); return false; }

		gameCompletion = buffer[2];
		secretsFound = buffer[3];
		briefsWatched = buffer[4];
		for (int a = 0; a < buffer[1]; a++)
		{
			if (buffer.Length >= 5 + ((a + 1) * 15))
			{
				SaveSlot slot = new SaveSlot();
				slot.id = buffer[offset]; offset += 1;
				slot.completion = buffer[offset]; offset += 1;
				slot.player1Character = (Character)buffer[offset]; offset += 1;
				slot.player2Character = (Character)buffer[offset]; offset += 1;

				// A player 1 value outside the Character enum becomes Mamba when player 2 is None,
				// and None otherwise. Player 2 is checked on the raw value read from the buffer.
				if (!Enum.IsDefined (typeof(Character), slot.player1Character)) { slot.player1Character = slot.player2Character == Character.None ? Character.Mamba : Character.None; }
				if (!Enum.IsDefined (typeof(Character), slot.player2Character)) { slot.player2Character = Character.None; }

				slot.area = buffer[offset]; offset += 1;
				slot.level = buffer[offset]; offset += 1;
				slot.difficulty = buffer[offset]; offset += 1;
				// Rebuilds the 8 big-endian tick bytes written by BufferInfo into one Int64.
				Int64 ticks = ((Int64)buffer[offset + 0] << 56) | ((Int64)buffer[offset + 1] << 48) | ((Int64)buffer[offset + 2] << 40) | ((Int64)buffer[offset + 3] << 32)
					| ((Int64)buffer[offset + 4] << 24) | ((Int64)buffer[offset + 5] << 16) | ((Int64)buffer[offset + 6] << 8) | (Int64)buffer[offset + 7];
				slot.lastPlay = new DateTime(ticks);
				offset += 8;

				saveSlots.Add(slot);
			}
			else
			{
				Debug.LogError("Failed to load slot " + a + " when loading info because of insufficient buffer length");
				return false;
			}
		}

		infoLoaded = true;
		return true;
	}

	/// <summary>
	/// Layout: version, continues, then one byte per area. A locked area is just 0. An open area
	/// writes 1, then briefPlayed and areaShown, then 7 bytes per level: state code, kills, stash,
	/// survive and a 3-byte big-endian time. Example: with only area 0 open and 5 levels, the size
	/// is 2 + 5 + 2 + 35 = 44 bytes.
	/// </summary>
	public byte[] BufferSlot()
	{
		int totAreas = 0;
		int totLevels = 0;
		for (int a = 0; a < areaData.Count; a++)
		{
			if (areaData[a].state == "open")
			{
				totAreas++;
				totLevels += areaData[a].levels.Count;
			}
		}

		byte[] saveData = new byte[2 + areaData.Count + totAreas * 2 + totLevels * 7];
		saveData[0] = saveSlotVersion;
		saveData[1] = (byte)continues;
		int offset = 2;

		for (int a = 0; a < areaData.Count; a++)
		{
			AreaData area = areaData[a];
			if (area.state == "open")
			{
				//Area state
				saveData[offset] = 1; offset += 1;
				//briefPlayed
				saveData[offset] = (byte)(area.briefPlayed ? 1 : 0); offset += 1;
				//areaShown
				saveData[offset] = (byte)(area.areaShown ? 1 : 0); offset += 1;

				//Levels
				for (int b = 0; b < area.levels.Count; b++)
				{
					saveData[offset] = WriteLevelState(GetLevelState(a, b)); offset += 1;
					saveData[offset] = area.levels[b].kills ? (byte)1 : (byte)0; offset += 1;
					saveData[offset] = area.levels[b].stash ? (byte)1 : (byte)0; offset += 1;
					saveData[offset] = area.levels[b].survive ? (byte)1 : (byte)0; offset += 1;
					int levelTime = area.levels[b].time;
					// Only the low 24 bits of the time are stored, so times run from 0 to
					// 16777215.
					saveData[offset] = (byte)((levelTime >> 16) & ((1 << 8) - 1));
					saveData[offset + 1] = (byte)((levelTime >> 8) & ((1 << 8) - 1));
					saveData[offset + 2] = (byte)((levelTime) & ((1 << 8) - 1));
					offset += 3;
				}
			}
			else
			{
				//Area state closed
				saveData[offset] = 0; offset += 1;
			}
		}

		return saveData;
	}

	/// <summary>
	/// The local areaNr shadows the field, so loading never changes the current area. Any byte
	/// other than 1 marks an area locked and keeps its existing level data. An open area is checked
	/// to have its two flag bytes and every 7-byte level record before any of them is read.
	/// </summary>
	public bool LoadSlot(byte[] buffer)
	{
		int offset = 2;
		int areaNr = 0;

		if (buffer[0] != saveSlotVersion) { Debug.LogWarning ("Warning: Attempting to load slot with a different save version"); }
		continues = buffer[1];

		while (areaNr < areaData.Count)
		{
			AreaData area = areaData[areaNr];

			if (offset >= buffer.Length)
			{
				Debug.LogError("Failed to check area state " + areaNr + " because of insufficient buffer length");
				return false;
			}
			area.state = buffer[offset] == 1 ? "open" : "locked"; offset += 1;

			if (area.state == "locked") { areaNr++; continue; }
			if (offset + 2 + (area.levels.Count * 7) > buffer.Length)
			{
				Debug.LogError("Failed to load area " + areaNr + " because of insufficient buffer length");
				return false;
			}

			area.briefPlayed = (buffer[offset] == 1 ? true : false); offset += 1;
			area.areaShown = (buffer[offset] == 1 ? true : false); offset += 1;

			for (int a = 0; a < area.levels.Count; a++)
			{
				byte level = buffer[offset]; offset += 1;
				bool kills = (buffer[offset] > 0 ? true : false); offset += 1;
				bool stash = (buffer[offset] > 0 ? true : false); offset += 1;
				bool survive = (buffer[offset] > 0 ? true : false); offset += 1;
				int time = (buffer[offset] * 256 * 256) + (buffer[offset + 1] * 256) + (buffer[offset + 2]); offset += 3;
				SetLevelState(areaNr, a, ReadLevelState(level), time, kills, survive, stash);
			}

			// Stops once the buffer is used up, and areas after that point keep their current
			// state.
			if (offset == buffer.Length) { break; }
			areaNr++;
		}

		return true;
	}

	/// <summary>
	/// Layout: version, continues, areaNr, levelNr and a 4-byte big-endian totalScore. Then, for
	/// each of 4 areas: an entry count, each entry's two zero-terminated names, two character bytes
	/// and a 4-byte score, and then the per-level top scores at 4 bytes each. The size is worked
	/// out first with the same rules, and each name character takes one byte.
	/// </summary>
	public byte[] BufferHighscore()
	{
		int size = 8;
		for (int a = 0; a < 4; a++)
		{
			List<AreaScore> highscoreList = highscoreData.areaHighscore[a];
			size += 1;
			for (int b = 0; b < highscoreList.Count; b++)
			{
				size += 6 + (highscoreList[b].name1.Length + 1) + (highscoreList[b].name2.Length + 1);
			}
			size += areaData[a].levels.Count * 4;
		}

		byte[] buffer = new byte[size];
		buffer[0] = highscoreVersion;
		buffer[1] = (byte)continues;
		buffer[2] = (byte)areaNr;
		buffer[3] = (byte)levelNr;
		int trueTotScore = totalScore;
		buffer[4] = (byte)((trueTotScore >> 24) & ((1 << 8) - 1));
		buffer[5] = (byte)((trueTotScore >> 16) & ((1 << 8) - 1));
		buffer[6] = (byte)((trueTotScore >> 8) & ((1 << 8) - 1));
		buffer[7] = (byte)((trueTotScore) & ((1 << 8) - 1));
		int offset = 8;

		for (int a = 0; a < 4; a++)
		{
			List<AreaScore> highscoreList = highscoreData.areaHighscore[a];

			buffer[offset] = (byte)highscoreList.Count;
			offset += 1;

			for (int b = 0; b < highscoreList.Count; b++)
			{
				string curName = highscoreList[b].name1;
				for (int i = 0; i < curName.Length; i++)
				{
					// The character is cast to a byte, so only its low 8 bits are stored, one byte
					// per character.
					buffer[offset] = (byte)curName[i];
					offset += 1;
				}
				buffer[offset] = 0;
				offset += 1;

				curName = highscoreList[b].name2;
				for (int i = 0; i < curName.Length; i++)
				{
					buffer[offset] = (byte)curName[i];
					offset += 1;
				}
				buffer[offset] = 0;
				offset += 1;

				buffer[offset] = (byte)highscoreList[b].character1; offset += 1;
				buffer[offset] = (byte)highscoreList[b].character2; offset += 1;

				int hsScore = highscoreList[b].score;
				buffer[offset] = (byte)((hsScore >> 24) & ((1 << 8) - 1));
				buffer[offset + 1] = (byte)((hsScore >> 16) & ((1 << 8) - 1));
				buffer[offset + 2] = (byte)((hsScore >> 8) & ((1 << 8) - 1));
				buffer[offset + 3] = (byte)((hsScore) & ((1 << 8) - 1));
				offset += 4;
			}

			for (int b = 0; b < highscoreData.levelTopScore[a].Length; b++)
			{
				int levelScore = highscoreData.levelTopScore[a][b];
				buffer[offset] = (byte)((levelScore >> 24) & ((1 << 8) - 1));
				buffer[offset + 1] = (byte)((levelScore >> 16) & ((1 << 8) - 1));
				buffer[offset + 2] = (byte)((levelScore >> 8) & ((1 << 8) - 1));
				buffer[offset + 3] = (byte)((levelScore) & ((1 << 8) - 1));
				offset += 4;
			}
		}

		return buffer;
	}

	/// <summary>
	/// Starts reading at offset 8, past the header bytes. Entries are appended to each area's
	/// existing list, and names are lowercased. Every read is checked against the buffer length
	/// first, and any shortfall logs an error and returns false, leaving the entries read so far in
	/// place.
	/// </summary>
	public bool LoadHighscore(byte[] buffer)
	{
		int offset = 8;
		if (buffer[0] != highscoreVersion) { Debug.LogWarning ("Warning: Attempting to load highscore with a different highscore version"); }

		for (int a = 0; a < 4; a++)
		{
			List<AreaScore> highscoreList = highscoreData.areaHighscore[a];

			int highScoreCount = buffer[offset]; offset += 1;
			for (int b = 0; b < highScoreCount; b++)
			{
				AreaScore score = new AreaScore();

				string curName = "";
				while (true)
				{
					if (offset >= buffer.Length)
					{
						Debug.LogError("Failed to load area " + a + " highscore name because of insufficient buffer length");
						return false;
					}

					if (buffer[offset] == 0) { offset += 1; break; }

					curName += ((char)buffer[offset]).ToString();
					offset += 1;
				}
				score.name1 = curName.ToLower();

				curName = "";
				while (true)
				{
					if (offset >= buffer.Length)
					{
						Debug.LogError("Failed to load area " + a + " highscore name because of insufficient buffer length");
						return false;
					}

					if (buffer[offset] == 0) { offset += 1; break; }

					curName += ((char)buffer[offset]).ToString();
					offset += 1;
				}
				score.name2 = curName.ToLower();

				if (offset + 2 > buffer.Length)
				{
					Debug.LogError("Failed to load area " + a + " charachters because of insufficient buffer length");
					return false;
				}
				score.character1 = (Character)buffer[offset]; offset += 1;
				score.character2 = (Character)buffer[offset]; offset += 1;

				if (offset + 4 > buffer.Length)
				{
					Debug.LogError("Failed to load area " + a + " highscore score because of insufficient buffer length");
					return false;
				}
				// Rebuilds the 4-byte big-endian score written by BufferHighscore.
				score.score = (buffer[offset] * 256 * 256 * 256) + (buffer[offset + 1] * 256 * 256) + (buffer[offset + 2] * 256) + (buffer[offset + 3]); offset += 4;

				highscoreList.Add(score);
			}

			AreaData area = areaData[a];
			if (offset + (area.levels.Count * 4) > buffer.Length)
			{
				Debug.LogError("Failed to load area level " + a + " highscores because of insufficient buffer length");
				return false;
			}

			for (int b = 0; b < area.levels.Count; b++)
			{
				int score = (buffer[offset] * 256 * 256 * 256) + (buffer[offset + 1] * 256 * 256) + (buffer[offset + 2] * 256) + (buffer[offset + 3]); offset += 4;
				SetLevelScore(a, b, score);
			}
		}

		highscoreData.loaded = true;
		return true;
	}

	/// <summary>
	/// Maps a saved level code back to its state: 1 is "open", 2 is "killed" and any other value is
	/// "locked". This is the reverse of WriteLevelState.
	/// </summary>
	string ReadLevelState(byte inVal)
	{
		switch (inVal)
		{
			case 1: return "open";
			case 2: return "killed";
			default: return "locked";
		}
	}

	byte WriteLevelState(string inVal)
	{
		if (inVal == "open") { return 1; }
		if (inVal == "killed") { return 2; }
		return 0;
	}

	/// <summary>
	/// Sorts the area list from highest score to lowest, which reorders the stored list itself
	/// because GetCompleteHighScoreData returns that same list. The top score is shown with at
	/// least seven digits, so 725000 becomes "0725000".
	/// </summary>
	public string GetAreaHighestScore(int inArea)
	{
		List<AreaScore> highScoreData = main.gameData.GetCompleteHighScoreData(inArea);
		if (highScoreData.Count > 0)
		{
			highScoreData.Sort(delegate(AreaScore x, AreaScore y)
			{
				// Subtracting x from y sorts the list in descending order of score.
				return y.score - x.score;
			});
			return main.gameText.GetString("highscore") + ": " + highScoreData[0].score.ToString("0000000");
		}
		return main.gameText.GetString("highscore") + ": 0000000";
	}

	public int GetAreaHighestScoreInt(int inArea)
	{
		List<AreaScore> highScoreData = main.gameData.GetCompleteHighScoreData(inArea);
		if (highScoreData.Count > 0)
		{
			highScoreData.Sort(delegate(AreaScore x, AreaScore y)
			{
				return y.score - x.score;
			});
			return highScoreData[0].score;
		}
		return 0;
	}

	/// <summary>
	/// Returns a fixed display name for areas 0 to 4, and a fallback text naming the area for any
	/// other value.
	/// </summary>
	public string GetGangName(int area)
	{
		switch (area)
		{
			case 0:
				return "шальные куклы";
				
			case 1:
				return "бунтари";
				
			case 2:
				return "торпеды";
				
			case 3:
				return "первоклассные";
				
			case 4:
				return "бароны";
		}
		return "not implimented area "+area;
	}

	/// <summary>
	/// Uses the same descending sort as the highest-score lookup, then takes the last entry.
	/// </summary>
	public int GetAreaLowestScoreInt(int inArea)
	{
		List<AreaScore> highScoreData = main.gameData.GetCompleteHighScoreData(inArea);
		if (highScoreData.Count > 0)
		{
			highScoreData.Sort(delegate(AreaScore x, AreaScore y)
			{
				return y.score - x.score;
			});
			return highScoreData[highScoreData.Count - 1].score;
		}
		return 0;
	}

	/// <summary>
	/// Pads the stored list to ten entries with preset names and scores, so the padding is saved
	/// into highscoreData. Padding always starts from the first preset. Example: a list with 3
	/// entries gains presets 0 to 6, so it reaches 10. Area 3 and any other area use the default
	/// presets.
	/// </summary>
	public List<AreaScore> GetCompleteHighScoreData(int inArea)
	{
		List<AreaScore> highscore = main.gameData.highscoreData.areaHighscore[inArea];
		if (highscore.Count < 10)
		{
			string[] names;
			int[] scores;
			switch (inArea)
			{
				case 0:
					names = new string[] { "law", "psy", "bad", "boy", "bob", "sid", "ang", "mow", "saw", "ana" };
					scores = new int[] { 725000, 675000, 650000, 600000, 525000, 475000, 425000, 200000, 100000, 50000 };
					break;

				case 1:
					names = new string[] { "tnt", "ted", "tax", "hkm", "nad", "unh", "oly", "goa", "lie", "wlf" };
					scores = new int[] { 850000, 800000, 775000, 700000, 625000, 550000, 500000, 250000, 125000, 50000 };
					break;

				case 2:
					names = new string[] { "rrr", "ove", "dan", "son", "suk", "sni", "ana", "saw", "mow", "etg" };
					scores = new int[] { 800000, 775000, 725000, 650000, 600000, 525000, 475000, 225000, 125000, 50000 };
					break;

				default:
					names = new string[] { "sho", "gun", "yuu", "dai", "twi", "cyr", "no1", "mar", "mut", "ant" };
					scores = new int[] { 999000, 975000, 925000, 850000, 750000, 675000, 600000, 300000, 150000, 75000 };
					break;
			}

			for (int a = 0; highscore.Count < 10; a++)
			{
				int newScore = scores[a];
				string newName = names[a];

				// Random.Range with int bounds excludes its upper bound, so the character cast is
				// from 0, 1 or 2.
				highscore.Add(new AreaScore(newName, (Character)(UnityEngine.Random.Range(0,3)), newScore));
			}
		}
		return main.gameData.highscoreData.areaHighscore[inArea];
	}

	/// <summary>
	/// Each of these leaderboard and achievement calls does nothing when achievements has not been
	/// set.
	/// </summary>
	public void ReportScore()
	{
		if (achievements != null)
		{
			achievements.UploadLeaderboardScore();
		}
	}

	public void ShowLeaderboardUI()
	{
		if (achievements != null)
		{
			achievements.ShowLeaderboardUI();
		}
	}

	public void ShowAchievementsUI()
	{
		if (achievements != null)
		{
			achievements.ShowAchievements();
		}
	}
}
