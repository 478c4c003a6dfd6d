/*
 * Boots the program and runs its frame pacing. On first launch Start may switch to a fullscreen
 * resolution and reload the scene. Otherwise it picks vSync and frame rate from the display and
 * stored preferences, builds the shared data objects and adds subsystem components to a new
 * GameObject named "Main". The Start/End and Get/End pairs add or destroy one component on that
 * object and set or clear the matching field, so other code reaches subsystems through these
 * fields. StoreGlobal and GetStoredGlobal carry game state and audio across a scene reload, and
 * ReinstantiateState uses that state to reopen a level, map or menu.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class Main : MonoBehaviour {

	public UserData userData;

	public Keyboard keyboard;
	public GamePad gamepad;
	public TouchButtons touchButtons;
	public Game game;
	public GameData gameData;
	public GameText gameText;
	public Gfx gfx;
	public Snd snd;
	public Camera cam;
	public GameObject go;
	public MainMenu mainMenu;
	public DemoSelect demoSelect;
	public Fade fade;
	public BlackBars blackbars;
	public DevLoader devLoader;
	public DevLevelList devLevelList;
	public RestartFromCheckpoint restartFromCheckpoint;
	public GoToBoss gotoBoss;
	public GameValues gameValues;
	public LoadManager loadManager;
	public Preferences preferences;
	public Analytics analytics;

	public bool fullscreen;
	public bool devMode;
	public Enemy devEnemy;

	public int levelNr;
	public string devLevelName;
	public int buildVersion;
	public string buildDate;
	public bool loadLevelsOnline;
	float deltaTime;
	public bool fps30;
	public bool fpsAuto;
	public float fps;
	/// <summary>
	/// Count of slow frames that Update adds to and decays; when it passes 90, auto mode drops to
	/// 30 fps.
	/// </summary>
	int badFps;
	float currentFrameTime;
	/// <summary>
	/// Target seconds per frame for WaitForNextFrame: about 0.0167 at 60 fps and about 0.0333 once
	/// fps30 is set.
	/// </summary>
	public float rate = 1.000f / 60.000f;

	public string serveraddress;

	void Start () {
		
		//screen setting: maximized view
		if(!PlayerPrefs.HasKey("screenSet")) {
			// The key is set before the resolution switch, so the reloaded scene skips this block.
			PlayerPrefs.SetInt("screenSet", 1);
			ScreenSettingHandler sh = new ScreenSettingHandler();
			// Scans from the end of the list and stops at the first fullscreen entry without
			// maximizeView; only a size different from the current screen triggers the switch.
			for(int i = sh.resolutions.Count - 1; i >= 0; i --) {
				ScreenSetting s = sh.resolutions[i];
				if(!s.fullscreen) continue;
				if(s.maximizeView) continue;
				if(s.width != Screen.width || s.height != Screen.height) {
					Screen.SetResolution(s.width, s.height, true, 60);
					SceneManager.LoadScene(1);
					// Returning here leaves this instance uninitialised because scene 1 is
					// loading.
					return;
				}
				break;
			}
		}

		levelNr = 1;
		devMode = true;
		buildVersion = 278;
		buildDate = "2021-00-00 00:00";

		loadLevelsOnline = false;

		// Any multiple of 60 gets one sync per 60 Hz, e.g. 120 Hz gives 2; other rates get 1 until
		// the branches below override it.
		if(Screen.currentResolution.refreshRate % 60 == 0) QualitySettings.vSyncCount = Screen.currentResolution.refreshRate / 60;
		else QualitySettings.vSyncCount = 1;

		if(Screen.currentResolution.refreshRate == 60) {
			QualitySettings.vSyncCount = 1;
			Trace("vSync: 1");
		}

		else if(Screen.currentResolution.refreshRate == 120) {
			QualitySettings.vSyncCount = 2;
			Trace("vSync: 2");
		}

		else if(Screen.currentResolution.refreshRate == 30) {
			// At 30 Hz only the flags change here; rate keeps its 60 fps value.
			fpsAuto = false;
            fps30 = true;
			if(game != null) game.fps30 = fps30;
			Application.targetFrameRate = 30;
		}

		else {
			QualitySettings.vSyncCount = 0;
			// With vSync off, the effectively unlimited target leaves frame timing to
			// WaitForNextFrame.
			Application.targetFrameRate = 9999;
			Trace("vSync: 0, fps: 9999");
	    }

		ResetFrameTimer();
		// Started once and runs for the life of this component.
		StartCoroutine("WaitForNextFrame");

		fullscreen = Screen.fullScreen;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Trace("current refresh rate:" + Screen.currentResolution.refreshRate);

		Cursor.visible = false;

		cam = this.GetComponent<Camera>();

		go = new GameObject("Main");
		gameData = new GameData(this);
		gameValues = new GameValues(this);
		StartGfx();
		gameText = new GameText(this);
		
		preferences = new Preferences(this);

		StartAnalytics();
		StartKeyboard();
		StartGamePad();
		StartTouchButtons();
		StartSnd();
		StartLoadManager();
		// The menu must exist before ReinstantiateState, which calls into it.
		InitMainMenu();

        // Whatever vSync the refresh-rate branches chose is replaced here, either by the stored
        // preference or by 0.
        if(preferences.HasKey("vsync")) {
            QualitySettings.vSyncCount = preferences.GetInt("vsync");
		}
        else {
            QualitySettings.vSyncCount = 0;
		}
        
        // Any stored fps turns auto mode off; only the value 30 switches pacing to 30 fps.
        if(preferences.HasKey("fps")) {
            fpsAuto = false;
			if(preferences.GetInt("fps") == 30) {
               fps30 = true;
			   rate = 1.000f / 30.000f;
			}
		}
        else fpsAuto = true;

        // When a stored state was reopened, the preloader is skipped.
        if(ReinstantiateState()) {
            return;
		}
        mainMenu.StartPreloader();
	}

	public void Trace(string inString) {
		Debug.Log("Trace:" + inString);
	}

	void StartLoadManager() {
		loadManager = go.AddComponent<LoadManager>();
		loadManager.Init(this);
	}

	void StartGfx() {
		gfx = go.AddComponent<Gfx>();
		gfx.Init(this);
	}

	public void StartGame() {
		// An existing Game is restarted in place instead of adding a second component.
		if(game != null) {
			game.RestartGame();
			game.ResetLevelProgress();
			return;
		}

		game = go.AddComponent<Game>();
		game.Init(this);
	}

	public void EndGame() {
		Destroy(go.GetComponent<Game>());
		game = null;
	}

	public void StartKeyboard() {
		keyboard = new Keyboard(this);
	}

	public void StartGamePad() {
		gamepad = new GamePad(this);
	}

	public void StartTouchButtons() {
		touchButtons = go.AddComponent<TouchButtons>();
		touchButtons.Init(this);
	}

	public void StartAnalytics() {
		analytics = go.AddComponent<Analytics>();
		analytics.Init(this);
	}

	public void StartMainMenu() {
		ResetFPS();
		if(mainMenu == null) {
			mainMenu = go.AddComponent<MainMenu>();
			mainMenu.Init(this);
		}
		else mainMenu.Reset();
	}

	public void InitMainMenu() {
		if(mainMenu == null) {
			mainMenu = go.AddComponent<MainMenu>();
			mainMenu.Init(this, false);
		}
	}

	public void EndMainMenu() {
		Destroy(go.GetComponent<MainMenu>());
		mainMenu = null;
	}

	public void StartDemoSelect() {
		demoSelect = go.AddComponent<DemoSelect>();
		demoSelect.Init(this);
	}

	public void EndDemoSelect() {
		Destroy(go.GetComponent<DemoSelect>());
		demoSelect = null;
	}

	public void StartDevLoader() {
		devLoader = go.AddComponent<DevLoader>();
		devLoader.Init(this);
	}

	public void EndDevLoader() {
		Destroy(go.GetComponent<DevLoader>());
		devLoader = null;
	}

	public void StartDevLevelList() {
		devLevelList = go.AddComponent<DevLevelList>();
		devLevelList.Init(this);
	}

	public void EndDevLevelList() {
		Destroy(go.GetComponent<DevLevelList>());
		devLevelList = null;
	}

	public void StartSnd() {
		snd = go.AddComponent<Snd>();
		snd.Init(this);
	}

	public void StartGoToBoss() {
		gotoBoss = go.AddComponent<GoToBoss>();
		gotoBoss.Init(this);
	}

	public void EndGoToBoss() {
		Destroy(go.GetComponent<GoToBoss>());
		gotoBoss = null;
	}

	public void StartRestartFromCheckPoint() {
		restartFromCheckpoint = go.AddComponent<RestartFromCheckpoint>();
		restartFromCheckpoint.Init(this);
	}

	public void EndRestartFromCheckPoint() {
		Destroy(go.GetComponent<RestartFromCheckpoint>());
		restartFromCheckpoint = null;
	}

	public bool HasFade() {
		return fade != null;
	}

	public Fade GetFade() {
		// A Unity component that has been destroyed tests false, so this also recreates a Fade
		// that was destroyed elsewhere.
		if(!fade) {
			fade = go.AddComponent<Fade>();
			fade.Init(this);
		}
		return fade;
	}

	public void EndFade() {
		Destroy(go.GetComponent<Fade>());
		fade = null;
	}

	public BlackBars GetBlackbars(){
		if(!blackbars) {
			blackbars = go.AddComponent<BlackBars>();
			blackbars.Init(this);
		}
		return blackbars;
	}
	
	public void EndBlackbars() {
		Destroy(go.GetComponent<BlackBars>());
		blackbars = null;
	}

	//do kill from outside this class, else you might destroy some other blackbars! (end fade = destroy)
	public void KillBlackbars() {
		if(blackbars) blackbars.Kill();
	}

	public void DestroyGameObject(GameObject inObj) {
		Destroy(inObj);
	}

	/// <summary>
	/// The "Global" object survives the scene load and carries the callback string that
	/// ReinstantiateState matches against.
	/// </summary>
	public void StoreGlobal(string inCallback) {
		GameObject go = new GameObject("Global");
		DontDestroyOnLoad(go);
        StoreGlobal sg = (StoreGlobal)go.AddComponent(typeof(StoreGlobal));
       	sg.reinstantiateCall = inCallback;
		sg.mapStatus = gameData.GetMapStatus();
		sg.areaNr = gameData.areaNr;
		sg.levelNr = gameData.levelNr;
		sg.players = gameData.players;
		sg.slotId = gameData.slotId;
		sg.StoreGlobalAudio(snd.audioClips);
	}

	/// <summary>
	/// Returns "none" when there is nothing to restore; otherwise it copies the state back and
	/// destroys the carrier so the restore happens only once.
	/// </summary>
	public string GetStoredGlobal() {
		GameObject go = GameObject.Find("Global");
		if(go == null) return "none";
		StoreGlobal sg = go.GetComponent<StoreGlobal>();
		if(sg == null) return "none";
		string inCallback = sg.reinstantiateCall;
		gameData.SetMapStatus(sg.mapStatus);
		gameData.areaNr = sg.areaNr;
		gameData.levelNr = sg.levelNr;
		gameData.players = sg.players;
		gameData.slotId = sg.slotId;
		snd.audioClips = sg.GetGlobalAudio();
		loadManager.globalAudioLoaded = true;
		Destroy(go);
		return inCallback;
	}

	public void ResetFrameTimer() {
		currentFrameTime = Time.realtimeSinceStartup;
	}

	//0: auto, 30, 60
	public void SetFPS(int inNr = 0) {
		fpsAuto = false;
		fps30 = false;
		rate = 1.000f / 60.000f;
		fpsAuto = false;
		if(inNr == 0) {
			fpsAuto = true;
			ResetFPS();
		}
		else if(inNr == 30) {
			fps30 = true;
			rate = 1.000f / 30.000f;
		}
		ResetFrameTimer();
		if(game != null) game.fps30 = fps30;
	}

	public void Update() {
		if(!fps30 && fpsAuto) {
			// A moving average weighted 0.1, e.g. an average of 0.0167 s and a 0.0333 s frame give
			// 0.0183 s, about 54.6 fps.
			deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
			fps = 1.0f / deltaTime;
			// Frames under 50 fps add 1 and frames under 40 add 2, so at a steady 35 fps the
			// switch comes after 46 frames.
			if(fps < 50) {
				badFps ++;
				if(fps < 40) badFps ++;
				if(badFps > 90) {
					rate = 1.000f / 30.000f;
					fps30 = true;
					ResetFrameTimer();
					if(game != null) game.fps30 = true;
				}
			}
		}
		else if(badFps > 0) badFps --;

		if(fullscreen != Screen.fullScreen) {
			fullscreen = Screen.fullScreen;
			// A fullscreen toggle forces auto mode back to 60 fps, which is then measured again.
			ResetFPS(true);
		}
	}

	void OnApplicationFocus(bool hasFocus) {
		if(hasFocus) ResetFPS();
		else {
			// Focus loss pauses only a game that is in "play" with okMove set.
			if (game != null && game.gameStatus == "play" && game.okMove) {
				game.PauseGame();
			}
		}
	}

	/// <summary>
	/// Always clears the slow-frame count; it returns to 60 fps with vSync 1 only in auto mode and
	/// only when currently at 30 or when forced.
	/// </summary>
	public void ResetFPS(bool inForce = false) {
		badFps = 0;
		ResetFrameTimer();
		if(fpsAuto && (fps30 || inForce)) {
			fps30 = false;
			if(game != null) game.fps30 = false;
			fps30 = false;
			rate = 1.000f / 60.000f;
			QualitySettings.vSyncCount = 1;
			ResetFrameTimer();
		}
	}
	
	/// <summary>
	/// Matches the stored callback by substring, so one string can ask for a screen and for
	/// sub-menus on top of it.
	/// </summary>
	public bool ReinstantiateState() {
		string s = GetStoredGlobal();
		if(s == "none") return false;
        //prevent menu map from restarting level on reapplication screen setting
        if(s.Contains("LoadClip")) return false;
		if(gameData.slotId != -1) {
			gameData.StartLoadInfo();
			// If the slot loads but the string names neither a level nor the computer map, control
			// falls through to the option-menu check.
			if(gameData.StartLoadSlotFromId(gameData.slotId)) {
				if(!gameData.GetBriefPlayed()) {
					gameData.SetBriefPlayed();
					gameData.SetAreaShown(true);
				}
				if(s.Contains("Level")) {
					gameData.CheckUnlockingLevel(gameData.levelNr);
					mainMenu.StartLoadLevel(gameData.areaNr, gameData.levelNr); return true;
				}
				if(s.Contains("ComputerMap")) {
					mainMenu.StartComputerMap(true);
					snd.StartMenuMusic(1.0f);
                    if(s.Contains("VideoMenu")) {
                        mainMenu.AddSubMenu(new SubOptionMenu());
                        mainMenu.AddSubMenu(new VideoMenu());
                        mainMenu.AddSubMenu(new ResolutionMenu(2));
					}
					return true;
				}
			}
			else {
				// Returning false makes Start show the preloader instead.
				Debug.LogError("Failed to find slot from id");
				return false;
			}
		}
		
		if(s.Contains("OptionMenu")) {
			mainMenu.StartOptionMenu();
			snd.StartMenuMusic(1.0f);
			if(s.Contains("ResolutionMenu")) {
                mainMenu.AddSubMenu(new VideoMenu());
                mainMenu.AddSubMenu(new ResolutionMenu(2));
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves the target time forward by rate each frame, sleeps until 10 ms before the target and
	/// spins for the rest. E.g. at 60 fps, 5 ms after the last target, sleepTime is 0.0017 s, so it
	/// sleeps 1 ms. A late frame skips both waits, and the target keeps advancing from its old
	/// value, so later frames wait less until the schedule is caught up.
	/// </summary>
	IEnumerator WaitForNextFrame() {
		while(true) {
			yield return new WaitForEndOfFrame();
			currentFrameTime += rate;
			float t = Time.realtimeSinceStartup;
			float sleepTime = currentFrameTime - t - 0.01f;
			if(sleepTime > 0) System.Threading.Thread.Sleep((int)(sleepTime * 1000));
			while(t < currentFrameTime) t = Time.realtimeSinceStartup;
		}
	}
}
