/*
 * Reports gameplay telemetry to an HTTP analytics server from a Unity component. Init stores the
 * Main reference, makes sure a SteamManager object exists and starts the login coroutine. A
 * successful login fills the login struct, sets isOK and sends a system report. Every method that
 * sends returns early until isOK is true; otherwise it builds a WWWForm and hands it to
 * SendToServer, which adds the login credentials to the page URL and posts the form. StartLevel
 * and StartBoss reset or snapshot the time and death counters that LevelComplete splits into level
 * and boss parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using Rewired;
using UnityEngine.Networking;

public class Analytics : MonoBehaviour {

	/// <summary>
	/// Base URL for every request, taken from the GAME_ANALYTICS_URL environment variable when it
	/// is set. Paths such as "sec/" are appended directly, so the value must end with a slash.
	/// </summary>
	private string serverAddress = System.Environment.GetEnvironmentVariable("GAME_ANALYTICS_URL") ?? "https://stats.game.example/";
	private Main main;
	/// <summary>
	/// Filled from the JSON login reply. SendToServer puts userid, key and check into every request
	/// URL, and l carries the trial end level.
	/// </summary>
	public AnalyticsLogin login;
	private string ticket;
	/// <summary>
	/// Becomes true only after a non-empty, non-error login reply. The send methods do nothing
	/// while it is false.
	/// </summary>
	public bool isOK = false;
	public bool steam = false;
	/// <summary>
	/// levelTime and levelDeaths hold the game time and death count captured at StartBoss, and are
	/// zeroed by StartLevel. LevelComplete uses them to split totals into the part before the boss
	/// and the part after it.
	/// </summary>
	private int levelTime;
	private int levelDeaths;
	/// <summary>
	/// 1 after StartBoss and 0 after StartLevel; sent with every death report.
	/// </summary>
	private int boss;
	/// <summary>
	/// Never cleared, so gamepad names are reported once for the life of this component.
	/// </summary>
	private bool sentGamePads;
	
	[System.Serializable]
	public struct AnalyticsLogin {
		public string id;
		public string userid;
		public string check;
		public string key;
		public string l;
	}

	/// <summary>
	/// Must run before any report, because every send reads main. A GameObject named Steam is
	/// created only if none exists, so repeated calls don't duplicate it.
	/// </summary>
	public void Init (Main inMain) {
		main = inMain;

		if (!GameObject.Find ("Steam")) {
			GameObject tSteam = new GameObject ("Steam");
			tSteam.AddComponent<SteamManager>();
		}

		StartCoroutine (LoginWith ("steam"));
	}

	public void XboxLogin (string inId, string inName, string inHash) {
		StartCoroutine (LoginWithXbox (inId, inName, inHash));
	}

	/// <summary>
	/// Sums the codes of the characters in s that lie between 1 and 255, and places two derived
	/// values between random numbers. Example: s = "AB" gives checksum 131, so the result is
	/// R1-296-R2-480-R3, where 296 = 131*2+34, 480 = 131*3+87, and R1 to R3 are random.
	/// </summary>
	private string GetCheck (string s) {
		int len = s.Length;
		int checksum = 0;
		int bite;
		foreach (char c in s) {
			bite = c;
			if (bite > 0 && bite < 256) {
				checksum += bite;
			}
		}
		string check = 
			UnityEngine.Random.Range (1000, 9999) + "-" +
			(checksum * 2 + 34) +
			"-" +
			UnityEngine.Random.Range (100, 999) +
			"-" +
			(checksum * 3 + 87) +
			"-" +
			UnityEngine.Random.Range (10000, 999999);
		return check;
	}

	/// <summary>
	/// Sends the device id, build version, platform tag and check string as a GET to sec/. A
	/// network or HTTP error, or an empty or "error" body, leaves isOK false. Otherwise the reply
	/// becomes login, the trial end is applied, and isOK is set before SendSystem, which would
	/// return early without it.
	/// </summary>
	private IEnumerator LoginWith (string inVer = "ios") {
		string tId = SystemInfo.deviceUniqueIdentifier;
		string tCheck = GetCheck(tId + main.buildVersion + inVer);
		main.Trace ("Login with ios:");
		main.Trace ("Id:" + tId);
		main.Trace ("tCheck:" + tCheck);
		UnityWebRequest www = UnityWebRequest.Get(serverAddress + "sec/?p=" + inVer + "&v=" + main.buildVersion + "&i=" + tId + "&c=" + tCheck);
		yield return www.SendWebRequest();
		main.Trace(serverAddress + "sec/?p=" + inVer + "&v=" + main.buildVersion + "&i=" + tId + "&c=" + tCheck);
		if (www.isNetworkError || www.isHttpError || www.downloadHandler.text == "error" || www.downloadHandler.text == "") {
			Debug.LogWarning("login error");
			isOK = false;
			main.Trace(serverAddress + "sec/?p=" + inVer + "&v=" + main.buildVersion + "&i=" + tId + "&c=" + tCheck);
		} else {
			try {
				login = JsonUtility.FromJson<AnalyticsLogin>(www.downloadHandler.text);
			}		
			catch (ArgumentException) {
				main.Trace ("parse login failed.");
				isOK = false;
			}
			www.Dispose();
			main.Trace("Analytics connected; sec login id:"+login.id+ " login userid:"+login.userid + " login checksum:"+login.check);
			SetTrialEnd ();
			isOK = true;
			SendSystem ();
		}
	}

	/// <summary>
	/// Applies login.l only when it parses to 1, 2 or 3, and a null l changes nothing. Example: "2"
	/// sets trialEndLevel to 2, while "5" leaves it unchanged.
	/// </summary>
	private void SetTrialEnd () {
		if (login.l == null) {
			return;
		}
		int tTrialEnd = int.Parse (login.l);
		if (tTrialEnd > 0 && tTrialEnd < 4) {
			main.gameData.trialEndLevel = tTrialEnd;
		}
		main.Trace ("trial end:" + main.gameData.trialEndLevel);
	}

	/// <summary>
	/// Same login flow against xboxlogin/ using the legacy WWW class. The name is URL-escaped
	/// because it is free text. This path sends no check string and no system report.
	/// </summary>
	private IEnumerator LoginWithXbox (string inId, string inName, string inHash) {
		WWW www = new WWW(serverAddress+ "xboxlogin/?v=" + main.buildVersion + "&i="+inId + "&n="+WWW.EscapeURL(inName) + "&t="+inHash);
		if (!www.isDone) yield return www;
		if (www.text != "error" && www.text != "" && www.text != null) {
			login = JsonUtility.FromJson<AnalyticsLogin>(www.text);
			www.Dispose();
			SetAreaId ();
			isOK = true;
		} else {
			Debug.LogWarning("login error");
			isOK = false;
		}
	}
	
	private void SetAreaId () {
	}

	/// <summary>
	/// Runs after each successful post. If no joystick is connected, the flag stays false and a
	/// later success tries again. Once joysticks exist, each one Rewired lists is reported.
	/// </summary>
	public void CheckSendGamePads () {
		if (sentGamePads) {
			return;
		}
		if (main.gamepad.HasJoystick ()) {
			foreach (Joystick j in ReInput.controllers.GetJoysticks()) {
				SendGamePad (j.name);
			}
			sentGamePads = true;
		}
	}

	public void SendGamePad (string inName) {
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();

		tForm.AddField ("g", inName);
		StartCoroutine (SendToServer ("setgamepad", tForm));
	}

	public void SendGameCenter (string inName) {
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();

		tForm.AddField ("n", inName);
		StartCoroutine (SendToServer ("setgamecenter", tForm));
	}

	/// <summary>
	/// Maps the trigger name to a code: startMenu 1, levelComplete 2, playerDied 3, and anything
	/// else 0.
	/// </summary>
	public void SendPayWall (string inVersion) {
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();
		int tVersion = 0;
		switch (inVersion) {
		case "startMenu":
			tVersion = 1;
			break;
		case "levelComplete":
			tVersion = 2;
			break;
		case "playerDied":
			tVersion = 3;
			break;			
		}

		tForm.AddField ("v", tVersion);
		StartCoroutine (SendToServer ("setpaywall", tForm));
	}

	/// <summary>
	/// Uses the same trigger codes as SendPayWall.
	/// </summary>
	public void SendPurchase (string inVersion) {
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();
		int tVersion = 0;
		switch (inVersion) {
		case "startMenu":
			tVersion = 1;
			break;
		case "levelComplete":
			tVersion = 2;
			break;
		case "playerDied":
			tVersion = 3;
			break;			
		}

		tForm.AddField ("v", tVersion);
		StartCoroutine (SendToServer ("setpurchase", tForm));
	}

	/// <summary>
	/// Area and level go out 1-based, as in every report, while gameData counts them from 0.
	/// </summary>
	public void SendRating (int inRating) {
		if (!isOK) { return; }
		int tArea = main.gameData.areaNr + 1;
		int tLevel = main.gameData.levelNr + 1;

		WWWForm tForm = new WWWForm ();

		tForm.AddField ("a", tArea);
		tForm.AddField ("l", tLevel);
		tForm.AddField ("r", inRating);
		StartCoroutine (SendToServer ("setrating", tForm));
	}

	/// <summary>
	/// The player's position is truncated to whole units.
	/// </summary>
	public void SendInCover (Player inPlayer) {
		if (!isOK) { return; }
		int tArea = main.gameData.areaNr + 1;
		int tLevel = main.gameData.levelNr + 1;

		WWWForm tForm = new WWWForm ();

		tForm.AddField ("a", tArea);
		tForm.AddField ("l", tLevel);
		tForm.AddField ("x", (int)inPlayer.locX);
		tForm.AddField ("y", (int)inPlayer.locY);		
		StartCoroutine (SendToServer ("setincover", tForm));
	}

	/// <summary>
	/// Device and screen figures sent right after login; the description string joins CPU type, GPU
	/// name, graphics API version and OS.
	/// </summary>
	public void SendSystem () {
		if (!isOK) { return; }
		int tScW = Screen.width;
		int tScH = Screen.height;
		int tGraphics = SystemInfo.graphicsMemorySize;
		int tCores = SystemInfo.processorCount;
		int tSpeed = SystemInfo.processorFrequency;
		int tMem = SystemInfo.systemMemorySize;
		string tSystem = SystemInfo.processorType + ", " + SystemInfo.graphicsDeviceName + ", " + SystemInfo.graphicsDeviceVersion + "," + SystemInfo.operatingSystem;
		
		WWWForm tForm = new WWWForm ();

		tForm.AddField ("sw", tScW);
		tForm.AddField ("sh", tScH);
		tForm.AddField ("gr", tGraphics);
		tForm.AddField ("cc", tCores);
		tForm.AddField ("cs", tSpeed);
		tForm.AddField ("ram", tMem);
		tForm.AddField ("si", tSystem);
		StartCoroutine (SendToServer ("setsystem", tForm));
	}

	/// <summary>
	/// The checkpoint id is sent 1-based. h1 and h2 are added only for players who are present, and
	/// their sum feeds the p value.
	/// </summary>
	public void SetCheckPoint (int inX, int inY, int inCheckpointId) {
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();
		int tArea = main.gameData.areaNr + 1;
		int tLevel = main.gameData.levelNr + 1;
		int tCheckPoint = inCheckpointId + 1;
		tForm.AddField ("area", tArea);
		tForm.AddField ("level", tLevel);
		tForm.AddField ("nr", tCheckPoint);
		tForm.AddField ("players", main.gameData.players);
		int tHealths = 0;
		Player tPlayer;
		if (main.game.playerOnA) {
			tPlayer = main.game.player;
			tForm.AddField ("h1", tPlayer.health);
			tHealths += tPlayer.health;
		}
		if (main.game.playerOnB) {
			tPlayer = main.game.playerB;
			tForm.AddField ("h2", tPlayer.health);
			tHealths += tPlayer.health;
		}
		// Example: area 1, level 2, checkpoint 3 and healths 5 and 4 give 7967536 + 2000000 +
		// 400000 + 90000 + 9 = 10457545.
		int tSeed = 7967536 + tArea * 2000000 + tLevel * 200000 + tCheckPoint * 30000 + tHealths;
		tForm.AddField ("p", tSeed);
		tForm.AddField ("diff", main.gameData.Difficulty);
		tForm.AddField ("v", main.buildVersion);
		StartCoroutine (SendToServer ("setcheckpoint", tForm));
	}
	
	/// <summary>
	/// Sends the death position, loadout, running death count and time, plus the boss flag. Missing
	/// weapon or throw names are replaced by empty strings.
	/// </summary>
	public void PlayerDied (Player inPlayer, string inType) {
		if (!isOK) { return; }

		WWWForm tForm = new WWWForm ();
		int tArea = main.gameData.areaNr + 1;
		int tLevel = main.gameData.levelNr + 1;
		int tX = (int)inPlayer.locX;
		int tY = (int)inPlayer.locY;
		// Example: tArea 1, tLevel 1, x 10 and y 20 give 1967456 + 2000000 + 200000 + 30 =
		// 4167486.
		int tSeed = 1967456 + tArea * 2000000 + tLevel * 200000 + tX + tY;

		tForm.AddField ("area", tArea);
		tForm.AddField ("level", tLevel);
		tForm.AddField ("x", tX);
		tForm.AddField ("y", tY);
		tForm.AddField ("player", inPlayer.playerNr);
		tForm.AddField ("character", inPlayer.character.ToString());
		tForm.AddField ("type", inType);
		tForm.AddField ("players", main.gameData.players);
		tForm.AddField ("weapon", main.gameValues.GetWeaponName (inPlayer.weaponId) ?? "");
		tForm.AddField ("ammo", inPlayer.weaponAmmo);
		tForm.AddField ("throw", main.game.GetThrowName (inPlayer.throwId) ?? "");
		tForm.AddField ("throwammo", inPlayer.throwAmmo);
		tForm.AddField ("deaths", main.game.deaths);
		tForm.AddField ("time", main.game.gameTime);
		tForm.AddField ("p", tSeed);
		tForm.AddField ("boss", boss);
		tForm.AddField ("diff", main.gameData.Difficulty);
		tForm.AddField ("v", main.buildVersion);
		StartCoroutine (SendToServer ("setdeath", tForm));
	}

	/// <summary>
	/// ltime and ldeaths are the values snapshotted at StartBoss, and btime and bdeaths are what
	/// accrued after that. Without a StartBoss both snapshots stay 0, so the whole run counts as
	/// the boss part.
	/// </summary>
	public void LevelComplete (int pl1Kills, int pl2Kills, bool killComplete, bool continueComplete, bool surviveComplete) {
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();
		int tArea = main.gameData.areaNr + 1;
		int tLevel = main.gameData.levelNr + 1;
		// Example: tArea 2, tLevel 3, gameTime 500 and 2 deaths give 2663721 + 6000000 + 1200000 +
		// 500 + 5600 = 9869821.
		int tSeed = 2663721 + tArea * 3000000 + tLevel * 400000 + main.game.gameTime + main.game.deaths * 2800;

		tForm.AddField ("area", tArea);
		tForm.AddField ("level", tLevel);
		tForm.AddField ("players", main.gameData.players);
		tForm.AddField ("k1", pl1Kills);
		tForm.AddField ("k2", pl2Kills);
		tForm.AddField ("kill", killComplete ? 1 : 0);
		tForm.AddField ("cont", continueComplete ? 1 : 0);
		tForm.AddField ("surv", surviveComplete ? 1 : 0);
		tForm.AddField ("ltime", levelTime);
		tForm.AddField ("btime", main.game.gameTime - levelTime);
		tForm.AddField ("ldeaths", levelDeaths);
		tForm.AddField ("bdeaths", main.game.deaths - levelDeaths);
		tForm.AddField ("p", tSeed);
		if (main.game.playerOnA) {
			Player player1 = main.game.player;
			tForm.AddField ("c1", player1.character.ToString());
			tForm.AddField ("w1", main.gameValues.GetWeaponName(player1.weaponId) ?? "");
			tForm.AddField ("a1", player1.weaponAmmo);
			tForm.AddField ("t1", main.game.GetThrowName(player1.throwId) ?? "");
			tForm.AddField ("ta1", player1.throwAmmo);
			tForm.AddField ("h1", player1.health);
		}
		if (main.game.playerOnB) {
			Player player2 = main.game.playerB;
			tForm.AddField ("c2", player2.character.ToString());
			tForm.AddField ("w2", main.gameValues.GetWeaponName(player2.weaponId) ?? "");
			tForm.AddField ("a2", player2.weaponAmmo);
			tForm.AddField ("t2", main.game.GetThrowName(player2.throwId) ?? "");
			tForm.AddField ("ta2", player2.throwAmmo);
			tForm.AddField ("h2", player2.health);
		}
		tForm.AddField ("fps", main.fps30 ? 30 : 60);		
		tForm.AddField ("diff", main.gameData.Difficulty);
		tForm.AddField ("v", main.buildVersion);

		StartCoroutine (SendToServer ("setlevelcomplete", tForm));
	}

	/// <summary>
	/// Marks the boss start and sends nothing.
	/// </summary>
	public void StartBoss () {
		levelTime = main.game.gameTime;
		levelDeaths = main.game.deaths;
		boss = 1;
	}

	/// <summary>
	/// The counters are reset before the isOK check, so they are zeroed even when not logged in.
	/// Here p is random rather than derived.
	/// </summary>
	public void StartLevel () {
		levelTime = 0;
		levelDeaths = 0;
		boss = 0;
		if (!isOK) { return; }
		WWWForm tForm = new WWWForm ();
		int tArea = main.gameData.areaNr + 1;
		int tLevel = main.gameData.levelNr + 1;
		int tSeed = UnityEngine.Random.Range(1111111, 9999999);

		tForm.AddField ("area", tArea);
		tForm.AddField ("level", tLevel);
		tForm.AddField ("players", main.gameData.players);
		if (main.game.playerOnA) {
			Player player1 = main.game.player;
			tForm.AddField ("c1", player1.character.ToString());
		}
		if (main.game.playerOnB) {
			Player player2 = main.game.playerB;
			tForm.AddField ("c2", player2.character.ToString());
		}
		tForm.AddField ("p", tSeed);
		tForm.AddField ("diff", main.gameData.Difficulty);
		tForm.AddField ("v", main.buildVersion);

		StartCoroutine (SendToServer ("setstartlevel", tForm));
	}

	/// <summary>
	/// The using block disposes the request once the response arrives. Errors are only traced.
	/// SendGamePad also posts through this method, but sentGamePads is already true by the time
	/// those posts succeed, so they don't trigger another round.
	/// </summary>
	private IEnumerator SendToServer (string inPage, WWWForm f) {
		using (UnityWebRequest www = UnityWebRequest.Post(serverAddress + inPage + "/?i=" + login.userid + "&k="+login.key + "&c="+login.check, f)){
			yield return www.SendWebRequest ();
			if (www.isNetworkError || www.isHttpError) {
				main.Trace (www.error);
			} else {
				CheckSendGamePads ();
			}
		}
	}
}
