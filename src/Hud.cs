/*
 * Builds and drives the in-game heads-up display: two PlayerHud panels, a shared score bar with
 * continue, time and score counters, a talking portrait with timed subtitles, and in arcade mode a
 * kill-multiplier badge and popups. The constructor creates the common objects, and
 * InitilizeArcade creates the arcade-only ones once; the arcade fields stay null until it has run.
 * FrameEvent is meant to be called once per frame at 60 fps and advances every timer (portrait,
 * subtitles, flashes, kill badge, fade) before forwarding to both panels. UpdateHud re-lays out
 * the bar for the current mode and player count.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hud {
	private Main main;
	private Game game;
	private Gfx gfx;
	private bool fadeOn;
	/// <summary>
	/// Integer pixel scale copied from gfx; offsets written in sprite pixels are multiplied by it.
	/// </summary>
	private readonly int myRes;
	private readonly Vector3 myResVector;
	/// <summary>
	/// Set by InitilizeArcade so it runs once, and read by UpdateHud to know whether the kill badge
	/// objects exist.
	/// </summary>
	private bool arcadeInitialized;
	
	//Sprites
	private readonly Sprite[] gfxArray;
	private readonly Sprite[] avatars;
	private readonly Sprite[] portraits;
	/// <summary>
	/// Filled only by InitilizeArcade; null before arcade mode has been initialized.
	/// </summary>
	public Sprite[] arcadeMessages;
	/// <summary>
	/// Two sets of ten digit sprites: set 0 is used for multipliers below 10, set 1 for 10 and
	/// above.
	/// </summary>
	public Sprite[][] arcadeNumbers;
	
	//Elements
	private readonly PlayerHud[] playerHud;
	public readonly SkipButton skipButton;
	private SpriteObject pauseButton;
	/// <summary>
	/// Eases the whole HUD alpha on a 0–100 scale; DoFade divides by 100.
	/// </summary>
	private readonly Easing fadeEase;
	
	// Portraits
	private GameObject portraitObj;
	private SpriteRenderer portraitR;
	private GameObject subtitleObj;
	private SpriteRenderer subtitleR;
	/// <summary>
	/// Also multiplies the subtitle alpha, so the subtitle can never be more visible than its
	/// portrait.
	/// </summary>
	private float portraitAlpha;
	private bool portraitActive;
	/// <summary>
	/// Frames the main portrait stays fully visible before it starts fading.
	/// </summary>
	private int portraitTime;
	private bool portraitPlayer;
	/// <summary>
	/// Subtitle queue of the current main portrait; null when there is none or when an empty array
	/// was given.
	/// </summary>
	private GameText.Subtitle[] subtitles;
	/// <summary>
	/// Index of the next subtitle to show, not of the one on screen.
	/// </summary>
	private int subtitleIndex;
	/// <summary>
	/// Frames counted since the main portrait started; compared against startTime seconds times 60.
	/// </summary>
	private int subtitleTime;
	/// <summary>
	/// Frame count at which the visible subtitle begins to fade out.
	/// </summary>
	private int subtitleEndTime;
	private float subtitleAlpha;

	// Sprites
	private readonly SpriteObject scoreBackground;
	private readonly SpriteObject[] scoreBackgroundSides;
	
	// Counters
	private int lifeTimer;
	private Counter continueCounter;
	private Counter[] timeCounter;
	private Counter[] scoreCounter;
	/// <summary>
	/// Per player, frames left before the score counter returns from pickup color to normal.
	/// </summary>
	private readonly int[] scoreCounterTimer = new int[2];
	/// <summary>
	/// Frames left for the multiplier badge; ShowKillCounter sets 300 and the last 180 frames
	/// blink.
	/// </summary>
	private int killCounterTime;
	private Counter killCounter;
	
	// Misc
	private SpriteObject killText;
	private SpriteObject killBackground;
	private SpriteObject killBackgroundFire;
	private int killBackgroundFireTime;
	private bool useKillBackgroundFire;
	/// <summary>
	/// Holds one x,y pair per multiplier value from 0 to 99, so a value v uses entries 2v and 2v+1.
	/// </summary>
	private int[] killCounterPos;
	private Boing killCounterBoing;
	/// <summary>
	/// Either 1 or -1; flips the vertical direction of the bounce so odd and even multipliers
	/// bounce opposite ways.
	/// </summary>
	private int killCounterBoingYVer;
	/// <summary>
	/// One HudPopup per Popup value except ExtraKills, which lives in extraKillPopup instead.
	/// </summary>
	private System.Collections.Generic.Dictionary<Popup, HudPopup> popups;
	private HudPopupExtraKills extraKillPopup;
	/// <summary>
	/// Starts at -1 so the first UpdateMaxHealth call always differs and pushes the value out.
	/// </summary>
	private int maxHealth = -1;
	/// <summary>
	/// Occupancy of popup screen slots, sized to the popups dictionary, so ExtraKills adds no slot.
	/// </summary>
	private bool[] popupPosTaken;

	/// <summary>
	/// Order matters: scoreBackground must exist before its side pieces and counters attach to its
	/// transform, and both renderers must exist before SetPortraitFade, which also touches the
	/// subtitle renderer.
	/// </summary>
	public Hud(Main inMain) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;
		myResVector = gfx.myResVector;

		gfxArray = main.mainMenu.hudSprites;
		avatars = Resources.LoadAll<Sprite>("GUI/Avatar");
		portraits = Resources.LoadAll<Sprite>("GUI/Portraits");

		fadeEase = new Easing(100);

		playerHud = new PlayerHud[2];
		playerHud[0] = new PlayerHud(main, this, 0);
		playerHud[1] = new PlayerHud(main, this, 1);
		skipButton = new SkipButton(main);
		
		// Sprites
		scoreBackground = new SpriteObject(main, "ScoreBackground", null, 0, 0, null, "GUI", -3);
		scoreBackground.SetParent(null, false);
		scoreBackground.SetScale(myRes);
		scoreBackgroundSides = new SpriteObject[2];
		// Both sides share one sprite; the right side gets the negated value, so with viewWidth
		// 320 they receive 32 and -32.
		scoreBackgroundSides[0] = new SpriteObject(main, "scoreBackgroundLeft", gfxArray[30], 0, 0, scoreBackground.GetTransform(), "GUI", -4, (gfx.viewWidth - 256) / 2, 1);
		scoreBackgroundSides[1] = new SpriteObject(main, "scoreBackgroundRight", gfxArray[30], 256, 0, scoreBackground.GetTransform(), "GUI", -4, -(gfx.viewWidth - 256) / 2, 1);
		
		// Counters
		continueCounter = new Counter(main, 2, 4);
		continueCounter.cullZero = false;
		continueCounter.SetActive(true);
		continueCounter.Attach(scoreBackground.GetTransform(), 0, 0);
		
		timeCounter = new Counter[2];
		for (int i = 0; i < timeCounter.Length; i++) {
			timeCounter[i] = new Counter(main, 2, 2);
			timeCounter[i].cullZero = false;
			timeCounter[i].Attach(scoreBackground.GetTransform(), 0, 0);
			timeCounter[i].SetActive(true);
		}
		// Minutes are shown without leading zeros, seconds keep them.
		timeCounter[0].fillZero = false;
		
		scoreCounter = new Counter[2];
		for (int i = 0; i < scoreCounter.Length; i++) {
			scoreCounter[i] = new Counter(main, 7, 3);
			scoreCounter[i].cullZero = false;
			scoreCounter[i].Attach(scoreBackground.GetTransform(), 0, 0);
		}
		// Only player 1's score starts visible; UpdateHud turns on the second one for two-player
		// arcade games.
		scoreCounter[0].SetActive(true);
		
		// Misc
		portraitObj = MakeHud("portrait", 0, 0, "mainPortrait");
		portraitR = portraitObj.GetComponent<SpriteRenderer>();
		subtitleObj = MakeHud("subtitle", 0, 0, "subtitle");
		subtitleR = subtitleObj.GetComponent<SpriteRenderer>();
		// The portrait starts fully transparent until ShowMainPortrait fades it in.
		SetPortraitFade(0);
		
		playerHud[0].StartHealth(0, 0);
		playerHud[1].StartHealth(gfx.screenWidth, 0);
		// Panels need StartHealth before UpdateMaxHealth, because it forwards to their own
		// UpdateMaxHealth.
		UpdateMaxHealth();
		ShowHealth(1, 100);
		ShowHealth(2, 100);
		
		// Arcade objects are only built when the game starts in arcade mode; other modes leave
		// them null.
		if (main.gameData.gameMode == GameMode.Arcade) InitilizeArcade();
		
		// Kill counter offsets per multiplier value (x, y pairs)
		killCounterPos = new int[] {0,0,
			0,13,0,11,0,11,0,9,0,11,0,11,0,11,0,11,0,9,0,9,
			4,16,2,11,3,12,0,10,3,13,3,12,3,14,2,12,2,12,
			-5,9,-1,16,-3,11,-2,12,-4,10,-3,13,-3,12,-3,14,-3,12,-4,12,
			-5,9,0,16,-3,11,-3,12,-5,10,-2,13,-2,12,-2,14,-3,12,-3,12,
			-6,9,-2,16,-4,11,-3,12,-5,10,-3,13,-3,12,-3,14,-4,12,-4,12,
			-4,9,0,16,-2,11,-1,12,-4,10,-1,13,-1,12,-1,14,-2,12,-2,12,
			-5,9,-1,16,-3,11,-2,12,-5,10,-2,13,-2,12,-2,14,-3,12,-3,12,
			-2,9,3,16,1,11,1,12,0,10,1,13,1,12,1,14,0,12,0,12,
			-5,9,0,16,-3,11,-2,12,-5,10,-2,13,-2,12,-2,14,-3,12,-3,12,
			-5,9,0,16,-3,11,-2,12,-5,10,-2,13,-2,12,-2,14,-3,12,-3,12};

		killCounterBoing = new Boing(0.8f, 0.6f);
	}
	
	// Gfx
	public Sprite GetGfx (string inVer) {
		// Maps a name to a fixed slot of the shared HUD sprite sheet; any other name returns null.
		switch (inVer) {
			case "zero0": 		return gfxArray[20];
			case "zero1": 		return gfxArray[22];
			case "eternal": 	return gfxArray[21];
			
			case "armorbar": 	return gfxArray[42];
			case "armorbg": 	return gfxArray[44];
			
			case "bossbg":		return gfxArray[53];
			
			case "playerbg":	return gfxArray[144];
			case "playerpoint":	return gfxArray[145];
			
			case "playerbar": 	return gfxArray[67];
			case "playerfront": return gfxArray[68];
			
			case "Mamba": 		return gfxArray[54];
			case "SawJaw": 		return gfxArray[55];
			case "MowMan":		return gfxArray[56];
			case "MambaD": 		return gfxArray[73];
			case "SawJawD": 	return gfxArray[74];
			case "MowManD":		return gfxArray[75];
			
			case "revivebtn1":	return gfxArray[45];
			case "revivebtn2":	return gfxArray[46];
			case "revivebar":	return gfxArray[36];
			
			case "arrowup":		return gfxArray[76];
			case "arrowdown":	return gfxArray[77];
			
			case "criticalA":	return gfxArray[85];
			case "criticalB":	return gfxArray[86];
			
			default:			return null;
		}
	}
	
	/// <summary>
	/// Returns an array of the same length; entries given as -1 stay null instead of reading the
	/// sheet.
	/// </summary>
	public Sprite [] GetGfxFrames(params int [] inFrames) {
		Sprite [] frames = new Sprite[inFrames.Length];
		
		for (int i = 0; i < inFrames.Length; i++) {
			if (inFrames[i] != -1) frames[i] = gfxArray[inFrames[i]];
		}
		return frames;
	}
	
	public Sprite GetGfxFrame (int inFrame) {
		return gfxArray[inFrame];
	}
	
	public Sprite GetAvatarFrame (int inFrame) {
		return avatars[inFrame];
	}
	
	public Sprite GetPortrait (int inframe) {
		return portraits[inframe];
	}
	
	public Sprite GetPortrait (string name) {
		switch (name) {
			case "Mamba":			return portraits[25];
			case "SawJaw":			return portraits[26];
			case "MowMan":			return portraits[27];
			case "Tony":			return portraits[29];
			case "1_3":				return portraits[37];
			case "1_3S":			return portraits[38];
			case "6_2":				return portraits[53];
			case "29":				return portraits[39];
			case "29_B":			return portraits[39];
			case "Police":			return portraits[40];
			case "2":				return portraits[32];
			case "Teddy":			return portraits[8];
			case "8":				return portraits[30];
			case "9_2":				return portraits[45];
			case "GarbageVehicle":	return portraits[31];
			case "Dean":			return portraits[10];
			case "Zoe":				return portraits[36];
			case "Sonny":			return portraits[13];
			case "SonnyMelted":		return portraits[35];
			case "Ringo":			return portraits[14];
			case "Jeff":			return portraits[34];
			case "Sisters":			return portraits[15];
			case "Sister1":			return portraits[42];
			case "Sister2":			return portraits[43];
			case "Tyler":			return portraits[16];
			case "Pilot":			return portraits[41];
			case "Shogun":			return portraits[19];
			case "PoliceMech":		return portraits[46];
			case "Drunk":			return portraits[48];
			case "StashGuy":		return portraits[33];
			default:				return null;
		}
	}
	
	public Sprite GetNumberGfx (int inVal, int inVer = 0) {
		// Digits sit in runs of ten on the sheet and inVer picks the run, so inVal 3 with inVer 1
		// reads slot 13; inVal outside 0–9 lands in a neighbouring run.
		return gfxArray[inVer * 10 + inVal];
	}
	
	public Sprite GetHealthbar (int inVersion) {
		// Versions 0 and 4 share a bar sprite; every unlisted version falls back to slot 41.
		switch (inVersion) {
			case 0:			return gfxArray[51];
			case 4:			return gfxArray[51];
			case 6:			return gfxArray[72];
			case 7:			return gfxArray[42];
			case 8:			return gfxArray[78];
			default: 		return gfxArray[41];
		}
	}
	
	public Sprite GetHealthbarBg (int inVersion) {
		switch (inVersion) {
			case 0:			return gfxArray[50];
			case 4:			return gfxArray[39];
			case 6:			return gfxArray[71];
			case 7:			return gfxArray[44];
			default: 		return gfxArray[40];
		}
	}
	
	public Sprite GetArmorBg (int inVersion) {
		// Matches GetHealthbarBg for versions 0 and 4, but every other version uses the armor
		// background.
		if (inVersion == 0) return gfxArray[50];
		else if (inVersion == 4) return gfxArray[39];
		return gfxArray[44];
	}
	
	public int GetHealthbarWidth(int inVersion) {
		switch (inVersion) {
			case 0:		return 60;
			case 4:		return 35;
			case 6:		return 60;
			default: 	return 15;
		}
	}
	
	public int GetHealthbarHeight(int inVersion) {
		if (inVersion == 4) return 5;
		return 4;
	}

	public int GetMaxHp() {
		return maxHealth;
	}
	
	/// <summary>
	/// Maps difficulty to starting health: 0 or 1 gives 5, 2 gives 3, 3 gives 1, and any other
	/// value gives -1.
	/// </summary>
	public void UpdateMaxHealth() {
		int val = -1;
		switch (main.gameData.Difficulty) {
		// Easy
		case 0:
		case 1:
			val = 5;
			break;
		// Normal
		case 2:
			val = 3;
			break;
		// Hard
		case 3:
			val = 1;
			break;
		}
		// When the value is unchanged nothing is pushed, so repeated calls are cheap.
		if (val == maxHealth) return;
		
		maxHealth = val;
		
		playerHud[0].UpdateMaxHealth();
		playerHud[1].UpdateMaxHealth();
		
		// Players that already exist get the new start health; later players are not touched here.
		if(game.player != null) game.player.startHealth = maxHealth;
		if(game.playerB != null) game.playerB.startHealth = maxHealth;
	}
	
	public void ShowGameKills(int inPlayerNr, bool inFlash = false) {
		// The kill count is clamped to 0–99 for display, and the second argument is 1 once
		// game.killsComplete is set.
		playerHud[(inPlayerNr - 1)].ShowKills(Mathf.Clamp(inPlayerNr == 1 ? game.player1Kills : game.player2Kills, 0, 99), game.killsComplete ? 1 : 0);
		if (inFlash) playerHud[(inPlayerNr - 1)].FlashAddKill();
	}
	
	// Scorez
	public void ShowGameScore(int inPlayerNr, int inScore, bool inFlash = false) {
		scoreCounter[(inPlayerNr - 1)].SetValue(inScore);
		if (inFlash) {
			// The pickup color lasts 5 frames; FrameEvent counts this down and restores the normal
			// color.
			scoreCounterTimer[(inPlayerNr - 1)] = 5;
			scoreCounter[(inPlayerNr - 1)].SetPickupColor();
		}
	}
	
	// Kill Multiplier
	public void ShowKillCounter(bool inFlash = false) {
		// The badge objects exist only after InitilizeArcade, so other modes return before
		// touching them.
		if (main.gameData.gameMode != GameMode.Arcade) return;

		killCounterBoing.Start(100);
		// Example: multiplier 6 is even, so the value is 1; multiplier 7 gives -1.
		killCounterBoingYVer = game.scoreMultiplier % 2 == 1 ? -1 : 1;
		killBackground.SetActive(game.scoreMultiplier > 1);
		// The fire layer appears only above a multiplier of 8.
		useKillBackgroundFire = game.scoreMultiplier > 8;
		killBackgroundFire.SetActive(useKillBackgroundFire);
		
		// Both layers flash in pickup color; FrameEvent restores the normal color at frame 295,
		// five frames later.
		gfx.SetPickupColor(killBackground.renderer);
		gfx.SetPickupColor(killBackgroundFire.renderer);

		if (game.scoreMultiplier > 1) {
			killCounterTime = 300;
			int val = Mathf.Clamp(game.scoreMultiplier, 0, 99);
			// Multipliers of 10 and more switch to the second digit set.
			int ver = game.scoreMultiplier < 10 ? 0 : 1;
			killCounter.SetSprites(arcadeNumbers[ver]);
			killCounter.SetPosition(-24, -8);
			// Example: multiplier 6 reads entries 12 and 13, the pair 0,11.
			killCounter.SetKillCounterPosX(killCounterPos[val * 2], killCounterPos[val * 2 + 1]);
			killCounter.SetValue(game.scoreMultiplier);
			
			// Text sprite by multiplier: 2–4 uses slot 24, 5–8 slot 35, 9 and up slot 50.
			int index = 24;
			if (val > 8) index = 50;
			else if (val > 4) index = 35;
			killText.SetSprite(arcadeMessages[index]);
		} else {
			// A multiplier of 1 or less clears the timer, so FrameEvent stops animating the badge.
			killCounterTime = 0;
		}
	}
	
	public void StartPopup(Popup inVer) {
		if (main.gameData.gameMode != GameMode.Arcade) return;

		// ExtraKills has no entry in the dictionary; it is started through StartMultikillPopup.
		popups[inVer].Start();
	}
	
	public void StartMultikillPopup(int inKills, int inPlayerNr) {
		if (main.gameData.gameMode != GameMode.Arcade) return;
		
		extraKillPopup.StartExtraKills(inKills, inPlayerNr);
	}
	
	public void FlashCritical(int inPlayerNr) {
		playerHud[inPlayerNr - 1].FlashCritical();
	}
	
	public void ShowGameTime(bool inVal) {
	}
	
	public void ShowContinues(bool inShow = false) {
		if (main.gameData.gameMode != GameMode.Arcade) return;
		
		// Shows the count plus one; inShow starts a 49-frame blink handled in FrameEvent.
		continueCounter.SetValue(main.gameData.continues + 1);
		if (inShow) lifeTimer = 49;
	}
	
	public void DefaultThrowableGfx(int inPlayerNr, string inThrow) {
		playerHud[inPlayerNr - 1].DefaultThrowableGfx(inThrow);
	}
	
	public void SetThrowableGfx(int inPlayerNr, Sprite inGfx) {
		playerHud[inPlayerNr - 1].SetThrowableGfx(inGfx);
	}
	
	public void ShowWeapon(int inPlayerNr, string inWeapon, int inAmmo) {
		playerHud[inPlayerNr - 1].ShowWeapon(inWeapon, inAmmo);
	}
	
	public void ShowAmmo(int inPlayerNr, int inAmmo) {
		playerHud[inPlayerNr - 1].ShowAmmo(inAmmo);
	}
	
	public void ShowThrowable(int inPlayerNr, string inThrow, int inThrowAmmo) {
		playerHud[inPlayerNr - 1].ShowThrowable(inThrow, inThrowAmmo);
	}
	
	public void ShowThrowAmmo(int inPlayerNr, int inThrowAmmo) {
		playerHud[inPlayerNr - 1].ShowThrowAmmo(inThrowAmmo);
	}

	public void FrameEvent() {
		// Portrait
		if (portraitActive) {
			portraitTime--;
			if (portraitTime <= 0) {
				SetPortraitFade(portraitAlpha - 0.1f);
				if (portraitAlpha <= 0) portraitActive = false;
			}
		}
	
		// Subtitles
		if (subtitles != null && subtitleIndex < subtitles.Length) {
			subtitleTime++;
			// startTime is in seconds and subtitleTime in frames, hence the division by 60;
			// ShowSubtitle advances the index, so each subtitle is shown once.
			if (subtitleTime / 60f >= subtitles[subtitleIndex].startTime)
				ShowSubtitle(subtitles[subtitleIndex]);
			
			// Fade out
			if (subtitleTime >= subtitleEndTime && subtitleAlpha > 0) {
				SetSubtitleFade(subtitleAlpha - 0.1f);
			}
		}
		
		// Game time
		// 60 fps
		if (game != null) {
			// gameTime counts frames; example 3725 frames gives 62 whole seconds, so 1 minute and
			// 2 seconds.
			int seconds = (main.game.gameTime / 60) % 60;
			int minutes = (main.game.gameTime / 3600);
			// Display is capped at 60:00
			if (minutes >= 60) {
				timeCounter[0].SetValue(60);
				timeCounter[1].fillPreZero = true;
				timeCounter[1].SetValue(0);
			} else {
				timeCounter[0].SetValue(minutes);
				// Seconds get a leading zero only when minutes are shown, giving 1:02 but a bare 2
				// under a minute.
				timeCounter[1].fillPreZero = minutes > 0;
				timeCounter[1].SetValue(seconds);
			}
		}
		
		for (int i = 0; i < scoreCounterTimer.Length; i++) {
			if (scoreCounterTimer[i] > 0) {
				scoreCounterTimer[i]--;
				if (scoreCounterTimer[i] == 0) scoreCounter[i].SetNormalColor();
			}
		}
		
		// Blink: multiples of 8 set normal color, other multiples of 4 set hit color, so starting
		// at 49 the counter toggles every 4 frames and ends normal at 0.
		if (lifeTimer > 0) {
			lifeTimer--;
			if (lifeTimer == 0) {
				continueCounter.SetNormalColor();
			} else if (lifeTimer % 4 == 0) {
				if (lifeTimer % 8 == 0) continueCounter.SetNormalColor();
				else continueCounter.SetHitColor();
			}
		}
		
		if (killCounterTime > 0) {
			killCounterTime--;
			// The badge blinks faster as time runs out: one hidden frame in 12 below 180, in 8
			// below 120 and in 4 below 60; at 0 the remainder is 0, so it ends hidden.
			if (killCounterTime < 60) {
				killBackground.SetActive(killCounterTime % 4 >= 1);
				killBackgroundFire.SetActive(useKillBackgroundFire && killBackground.isActive);	
			} else if (killCounterTime < 120) {
				killBackground.SetActive(killCounterTime % 8 >= 1);
				killBackgroundFire.SetActive(useKillBackgroundFire && killBackground.isActive);
			} else if (killCounterTime < 180) {
				killBackground.SetActive(killCounterTime % 12 >= 1);
				killBackgroundFire.SetActive(useKillBackgroundFire && killBackground.isActive);
			} else if (killCounterTime == 295) {
				gfx.SetNormalColor(killBackground.renderer);
				gfx.SetNormalColor(killBackgroundFire.renderer);
			}
			
			// Animate background fire
			if (useKillBackgroundFire) {
				killBackgroundFireTime++;
				switch(killBackgroundFireTime) {
				case 8:
					killBackgroundFire.SetSprite(arcadeMessages[47]);
					break;
				case 16:
					killBackgroundFire.SetSprite(arcadeMessages[48]);
					break;
				case 24:
					killBackgroundFire.SetSprite(arcadeMessages[49]);
					killBackgroundFireTime = 0;
					break;
				}
			}
			
			// The bounce value scaled by 1/30 moves the counter and the text in opposite diagonal
			// directions.
			float val = killCounterBoing.FrameEvent() / 30;
			killCounter.SetBoingPosition(-val, val * killCounterBoingYVer);
			killText.SetPos(-8 + val, -4 - val * killCounterBoingYVer);
		}
		
		// popups and extraKillPopup are null outside arcade mode, so they are only updated there.
		if (main.gameData.gameMode == GameMode.Arcade) {
			foreach(KeyValuePair<Popup, HudPopup> entry in popups) {
				if (entry.Value.isActive) entry.Value.FrameEvent();
			}
			if (extraKillPopup.isActive) extraKillPopup.FrameEvent();
		}
		
		if (fadeOn) DoFade();
		
		// Player HP
		playerHud[0].FrameEvent();
		playerHud[1].FrameEvent();
	}
	
	/// <summary>
	/// inTo is a 0–100 percentage and inTime a frame count; both panels stop flashing so their
	/// colors do not fight the fade.
	/// </summary>
	public void StartFade(int inTo = 100, int inTime = 30) {
		playerHud[0].StopFlash();
		playerHud[1].StopFlash();
		
		// A fade already running only gets a new target and keeps its timing.
		if (fadeOn) {
			fadeEase.endVal = inTo;
			return;
		}
		fadeOn = true;
		// Starts from the current eased value, so a new fade continues from wherever the last one
		// stopped.
		fadeEase.Start(fadeEase.FrameEvent(), inTo, inTime);
	}
	
	public void SetFade(float inFade = 1) {
		scoreBackground.SetFade(inFade);
		scoreBackgroundSides[0].SetFade(inFade);
		scoreBackgroundSides[1].SetFade(inFade);
		continueCounter.SetFade(inFade);
		for (int i = 0; i < timeCounter.Length; i++) timeCounter[i].SetFade(inFade);
		for (int i = 0; i < scoreCounter.Length; i++) scoreCounter[i].SetFade(inFade);
		playerHud[0].SetHudFade(inFade);
		playerHud[1].SetHudFade(inFade);
	}
	
	private void DoFade() {
		float val = fadeEase.FrameEvent() / 100f;
		SetFade(val);
		
		if (fadeEase.IsDone()) fadeOn = false;
	}
	
	// Portraits
	public void SetPortraitFade(float inVal) {
		portraitAlpha = inVal;
		Color newColor = portraitR.color;
		newColor.a = inVal;
		portraitR.color = newColor;
		// Reapplies the subtitle alpha so it follows the new portrait alpha.
		SetSubtitleFade(subtitleAlpha);
	}
	
	public void SetSubtitleFade(float inVal) {
		subtitleAlpha = inVal;
		Color newColor = subtitleR.color;
		// Visible alpha is the product of both, e.g. 0.5 subtitle under a 0.4 portrait gives 0.2.
		newColor.a = inVal * portraitAlpha;
		subtitleR.color = newColor;
	}

	public void ClearPortraits() {
		playerHud[0].ClearPortrait();
		playerHud[1].ClearPortrait();
		ClearPortrait();
	}
	
	public void ShowPortrait(int inPlayerNr, string inName, int inTime, GameText.Subtitle[] inSubtitle = null) {
		// Does nothing while the subtitle setting is off.
		if (!main.gameText.subtitles) return;
		
		// Player 2 or any subtitle list goes to the shared main portrait; otherwise the portrait
		// goes to a player panel.
		if (inPlayerNr == 2 || inSubtitle != null)
			ShowMainPortrait(inPlayerNr, GetPortrait(inName), inTime, inSubtitle);
		else
			playerHud[inPlayerNr].ShowPortrait(GetPortrait(inName), inTime);
	}
	
	public void ShowPortrait(int inPlayerNr, int inFrame, int inTime, GameText.Subtitle[] inSubtitle = null) {
		if (!main.gameText.subtitles) return;
		
		if (inPlayerNr == 2 || inSubtitle != null)
			ShowMainPortrait(inPlayerNr, portraits[inFrame], inTime, inSubtitle);
		else
			playerHud[inPlayerNr].ShowPortrait(portraits[inFrame], inTime);
	}
	
	public void ShowPortrait(int inPlayerNr, Sprite inSprite, int inTime, GameText.Subtitle[] inSubtitle = null) {
		if (!main.gameText.subtitles) return;
		
		if (inPlayerNr == 2 || inSubtitle != null)
			ShowMainPortrait(inPlayerNr, inSprite, inTime, inSubtitle);
		else
			playerHud[inPlayerNr].ShowPortrait(inSprite, inTime);
	}
	
	public void ShowMainPortrait(int inPlayerNr, Sprite inPortrait, int inTime, GameText.Subtitle[] inSubtitle = null) {
		// Without a subtitle array the call is ignored, so a main portrait always comes with
		// subtitles.
		if (inSubtitle == null) return;
		
		portraitActive = true;
		portraitPlayer = inPlayerNr != 2;
		portraitR.sprite = inPortrait;
		portraitTime = inTime;
		SetPortraitFade(1);
		
		subtitles = inSubtitle;
		if (inSubtitle != null) {
			subtitleIndex = 0;
			subtitleTime = 0;
			// An empty array is dropped, leaving the portrait without subtitles.
			if (subtitles.Length == 0) {
				subtitles = null;
			} else if (subtitles[0].startTime == 0) {
				ShowSubtitle(subtitles[0]);
			} else {
				subtitleEndTime--;
				subtitleObj.SetActive(false);
			}
		}
		
		// Position - add distance to bottom if below screen height limit
		int bounds = 8;
		// If a sixth of the screen height exceeds the portrait height plus 4, the margin centres
		// the portrait in that strip; e.g. a strip of 60 and a height of 48 gives a margin of 6,
		// else 8.
		if (gfx.screenHeight / gfx.myRes / 6 > portraitR.bounds.size.y / myRes + 4)
			bounds = (int)((gfx.screenHeight / gfx.myRes / 6 - portraitR.bounds.size.y / myRes) / 2);
		gfx.SetPos(subtitleObj, gfx.screenWidth / 2f - 50 * myRes, gfx.screenHeight - (bounds + 8) * myRes);
		// The portrait sits left of the subtitle by 8 scaled pixels plus its own width, with its
		// bottom at the margin.
		gfx.SetPos(portraitObj, subtitleObj.transform.position.x - 8 * myRes - portraitR.bounds.size.x, gfx.screenHeight - portraitR.bounds.size.y - bounds * myRes);
	}
	
	public void ShowSubtitle(GameText.Subtitle inSubtitle) {
		// Display time in seconds becomes frames; example 2.5 seconds shown at frame 30 starts
		// fading at frame 180.
		subtitleEndTime = subtitleTime + (int)(inSubtitle.displayTime * 60);
		subtitleR.sprite = gfx.GetSubtitleSprite(inSubtitle, "left", "bottom");
		subtitleObj.SetActive(main.gameText.subtitles && inSubtitle != null);
		SetSubtitleFade(1);
		
		subtitleIndex++;
	}

	public void ClearPortrait() {
		portraitActive = false;
		portraitR.sprite = null;
		portraitTime = 0;
		SetPortraitFade(0);
	}
	
	/// <summary>
	/// Each player is in one of three states: playing, waiting for revive with the score kept, or
	/// out, which shows the character avatar with a D suffix.
	/// </summary>
	public void UpdateHud() {
		bool showHud = !main.gameData.HideHud;
		
		// Player 1
		if (game.playerOnA) {
			playerHud[0].ResetHud(true);
			ShowHealth(1, game.player.health);
			ShowGameScore(1, game.player1Score);
		} else if (game.revivePlayer.playerNr == 1 && game.revivePlayer.isOK) {
			playerHud[0].ResetHud(true);
			ShowHealth(1, 0);
			ShowGameScore(1, game.revivePlayer.score);
		} else {
			playerHud[0].ResetHud(true);
			ShowHealth(1, 0);
			SetAvatar(1, main.gameData.player1Character + "D");
		}

		// Player 2
		if (game.playerOnB) {
			playerHud[1].ResetHud(true);
			ShowHealth(2, game.playerB.health);
			ShowGameScore(2, game.player2Score);
		} else if (game.revivePlayer.playerNr == 2 && game.revivePlayer.isOK) {
			playerHud[1].ResetHud(true);
			ShowHealth(2, 0);
			ShowGameScore(2, game.revivePlayer.score);
		} else if (main.gameData.players == 2) {
			playerHud[1].ResetHud(true);
			ShowHealth(2, 0);
			SetAvatar(2, main.gameData.player2Character + "D");
		} else {
			// In a one-player game the second panel is hidden entirely.
			playerHud[1].ResetHud(false);
			SetAvatar(2, "none");
		}
		
		ShowGameKills(1);
		if (main.gameData.players == 2) ShowGameKills(2);
		
		// Score, kills, total 
		bool isArcade = main.gameData.gameMode == GameMode.Arcade;
		scoreBackground.SetActive(isArcade && showHud);
		
		if (isArcade) {
			// One player puts a narrow bar at the right edge; two players centre a 256-pixel bar
			// with side fillers and a second score counter.
			if (main.gameData.players == 1) {
				scoreBackground.SetSprite(gfxArray[132]);
				scoreBackground.SetPos(gfx.screenWidth - 124 * myRes, 0);
				scoreBackgroundSides[0].SetActive(false);
				scoreBackgroundSides[1].SetActive(false);
				continueCounter.SetPosition(101, 8);
				timeCounter[0].SetPosition(64, 8);
				timeCounter[1].SetPosition(78, 8);
				scoreCounter[0].SetPosition(10, 8);
				scoreCounter[1].SetActive(false);
			} else {
				scoreBackground.SetSprite(gfxArray[131]);
				scoreBackground.SetPos(gfx.screenWidth / 2 - 128 * myRes, 0);
				scoreBackgroundSides[0].SetActive(showHud);
				scoreBackgroundSides[1].SetActive(showHud);
				continueCounter.SetPosition(138, 6);
				timeCounter[0].SetPosition(104, 6);
				timeCounter[1].SetPosition(118, 6);
				scoreCounter[0].SetPosition(51, 6);
				scoreCounter[1].SetActive(showHud);
				scoreCounter[1].SetPosition(163, 6);
			}
		} else if (arcadeInitialized) {
			killBackground.SetActive(false);
			killBackgroundFire.SetActive(false);
			useKillBackgroundFire = false;
		}
		
		UpdateTouchPauseButton();
	}
	
	/// <summary>
	/// Creates a new object on the GUI sorting layer scaled by myRes; an unknown inVer leaves no
	/// sprite and sorting order 0.
	/// </summary>
	public GameObject MakeHud(string inVer, int inX, int inY, string inName) {
		GameObject prefab = new GameObject(inName);
		SpriteRenderer r = prefab.AddComponent<SpriteRenderer>();
		
		switch (inVer) {
			case "kill": 		r.sprite = GetNumberGfx(0); break;
			case "ammo": 		r.sprite = GetNumberGfx(0); break;
			case "background": 	r.sprite = gfxArray[81]; r.sortingOrder = -2; break;
			case "backgroundSide": 		r.sprite = gfxArray[82]; r.sortingOrder = -1; break;
			case "healthbg":	r.sprite = gfxArray[23]; break;
			case "health": 		r.sortingOrder = 10; break;
			case "healthtop":	r.sprite = gfxArray[49]; r.sortingOrder = 11; break;
			case "bullet": 		r.sprite = gfx.GetEffectFrame(178); r.sortingOrder = 1; break;
			case "throw": 		r.sprite = null; r.sortingOrder = -1; break;
			case "throwmask": 	r.sprite = null; r.sortingOrder = 5; break;
			case "stash":		r.sprite = gfxArray[31]; break;
			case "bounty":		r.sprite = gfxArray[32]; break;
			case "continue":	r.sprite = gfxArray[52]; break;
			case "timex":		r.sprite = gfxArray[20]; break;
			case "multiplier":	r.sprite = gfxArray[91]; break;
			case "skull0":		r.sprite = gfxArray[29]; break;
			case "skull1":		r.sprite = gfxArray[28]; break;
			case "critical":	r.sortingOrder = 12; break;
			case "portrait":	r.sortingOrder = 1100; break;
			// The subtitle starts inactive until ShowSubtitle turns it on.
			case "subtitle":	r.sortingOrder = 1100; prefab.SetActive(false); break;
		}
		
		r.sortingLayerName = "GUI";
		prefab.transform.localScale = myResVector;
		
		Vector3 newPos = prefab.transform.localPosition;
		// The y value is negated, so positive inY moves the object down the screen.
		newPos.y = -inY;
		newPos.x = inX;
		prefab.transform.localPosition = newPos;

		return prefab;
	}
	
	public Sprite [] GetPopupSprites(Popup inVer) {
		switch (inVer) {
			case Popup.ExtraKills:
				return new Sprite[] { arcadeMessages[4], arcadeMessages[5], arcadeMessages[6], arcadeMessages[7], arcadeMessages[8], arcadeMessages[9] };
			case Popup.KickShot:
				return new Sprite[] { arcadeMessages[16], arcadeMessages[17] };
			case Popup.HotSwap:
				return new Sprite[] { arcadeMessages[20], arcadeMessages[21], arcadeMessages[54], arcadeMessages[55], arcadeMessages[56], arcadeMessages[57] };
			case Popup.BarrelKick:
				return new Sprite[] { arcadeMessages[12], arcadeMessages[13] };
			case Popup.FireKill:
				return new Sprite[] { arcadeMessages[10], arcadeMessages[11], arcadeMessages[52], arcadeMessages[53] };
			case Popup.ExplosionKill:
				return new Sprite[] { arcadeMessages[51], arcadeMessages[14], arcadeMessages[15] };
			case Popup.KickShaft:
				return new Sprite[] { arcadeMessages[22], arcadeMessages[23] };
			case Popup.MeleeKill:
				return new Sprite[] { arcadeMessages[18], arcadeMessages[19] };
			default:
				// Any unlisted popup logs a warning and returns null.
				Debug.LogWarning("Trying to get popup sprites for undefined popup:" + inVer);
				return null;
		}
	}
	
	public void SetAvatar(int inPlayerNr, string inCharachter) {
		playerHud[inPlayerNr - 1].SetCharachter(inCharachter);
	}
	
	public void ShowHealth(int inPlayerNr, int inVal) {
		playerHud[inPlayerNr - 1].ShowHealth(inVal);
	}
	
	public void ShowRemoveHealth(int inPlayerNr, int inVal) {
		// Sets the value first, then flashes the panel in hurt color.
		ShowHealth(inPlayerNr, inVal);
		playerHud[inPlayerNr - 1].FlashHurt();
	}
	
	public void SetHealth(int inPlayerNr, int inVal) {
		ShowHealth(inPlayerNr, inVal);
	}

	public void ShowAddHealth(int inPlayerNr, int inVal) {
		ShowHealth(inPlayerNr, inVal);
		FlashAddHealth(inPlayerNr);
	}
	
	public void FlashAddHealth(int inPlayerNr) {
		playerHud[inPlayerNr - 1].FlashAddHealth();
	}
	
	public void FlashHurt(int inPlayerNr) {
		playerHud[inPlayerNr - 1].FlashHurt();
	}
	
	public void FlashWeapon(int inPlayerNr) {
		playerHud[inPlayerNr - 1].FlashWeapon();
	}
	
	public void FlashThrowable(int inPlayerNr) {
		playerHud[inPlayerNr - 1].FlashThrowable();
	}
	
	public void StopFlash(int inPlayerNr) {
		playerHud[inPlayerNr - 1].StopFlash();
		// Also clears any continue counter flash, not only the player's.
		continueCounter.SetNormalColor();
	}
	
	public void FlashContinue() {
		continueCounter.SetPickupColor();
	}
	
	public void HideKills() {
	}
	
	private void SetPos(GameObject inG, float inX, float inY) {
		Vector3 newPos = inG.transform.localPosition;
		newPos.x = inX;
		newPos.y = -inY;
		inG.transform.localPosition = newPos;
	}
	
	public void Reset() {
		// Ends popups before the rebuild so nothing from the last state stays on screen.
		ResetPopups();
		UpdateHud();
	}
	
	public void ResetPopups() {
		if (main.gameData.gameMode == GameMode.Arcade) {
			killBackground.SetActive(false);
			killBackgroundFire.SetActive(false);
			useKillBackgroundFire = false;
			killCounterTime = 0;

			foreach(KeyValuePair<Popup, HudPopup> entry in popups) {
				// Only active popups are ended.
				if (entry.Value.isActive) entry.Value.End();
			}
			if (extraKillPopup.isActive) extraKillPopup.End();
		}
	}
	
	public void UpdateKills() {
		ShowGameKills(1);
		// Updates both panels even in a one-player game.
		ShowGameKills(2);
	}

	public void SetCoolDown(int inPlayerNr, float inVal) {
		playerHud[inPlayerNr - 1].SetCoolDown(inVal);
	}
	
	// Arcade mode
	public void InitilizeArcade() {
		// Runs once; later calls return at once.
		if (arcadeInitialized) return;
		
		arcadeMessages = Resources.LoadAll<Sprite>("GUI/ArcadeMessages");
		
		arcadeNumbers = new Sprite[2][];
		for (int i = 0; i < arcadeNumbers.Length; i++) {
			arcadeNumbers[i] = new Sprite[10];
		}
		// Digit sets are slots 25–34 and 36–45 of the arcade sheet, so digit 7 is slot 32 or slot
		// 43.
		for (int i = 0; i < 10; i++) {
			arcadeNumbers[0][i] = arcadeMessages[25 + i];
			arcadeNumbers[1][i] = arcadeMessages[36 + i];
		}

		killBackground = new SpriteObject(main, "killBackground", arcadeMessages[46], 30 * myRes, 40 * myRes, main.go.transform, "GUI", 0, myRes, myRes);
		killBackgroundFire = new SpriteObject(main, "killBackgroundFire", arcadeMessages[47], 12 * myRes, 21 * myRes, main.go.transform, "GUI", 0, myRes, myRes);
		killText = new SpriteObject(main, "killText", arcadeMessages[24], -8, -4, killBackground.GetTransform(), "GUI", 52, 1, 1, true);
		
		killCounter = new Counter(main, 2, arcadeNumbers[0]);
		killCounter.Attach(killBackground.GetTransform(), -22, 0);
		killCounter.SetKillCounterPosX(0, 0);
		
		// Init Popups
		popups = new Dictionary<Popup, HudPopup>();
		// Every Popup value gets an object; ExtraKills gets its own class outside the dictionary.
		foreach (Popup popup in System.Enum.GetValues(typeof(Popup))) {
			if (popup == Popup.ExtraKills) {
				extraKillPopup = new HudPopupExtraKills(main, this);
			} else {
				popups.Add(popup, new HudPopup(main, this, popup));
			}
		}
		// Slots are counted after the loop, so there is one per dictionary entry.
		popupPosTaken = new bool[popups.Count];
		
		arcadeInitialized = true;
	}
	
	public int GetPopupPos () {
		// Returns the first free slot and marks it taken, or -1 when every slot is in use.
		for (int i = 0; i < popupPosTaken.Length; i++) {
			if (popupPosTaken[i]) continue;
			
			popupPosTaken[i] = true;
			return i;
		}
		return -1;
	}
	
	public void ReturnPopupPos (int index) {
		// The caller must hand back the index it got from GetPopupPos; -1 is not a valid slot
		// here.
		popupPosTaken[index] = false;
	}
	
	public void UpdateTouchPauseButton() {
		// Shown only outside arcade mode with touch input and fewer than two active players.
		if (main.gameData.gameMode != GameMode.Arcade && game.camPoi.touchOn && !game.TwoActivePlayers()) {
			if (pauseButton == null) {
				// Built on first need at half opacity, then only shown or hidden.
				pauseButton = new SpriteObject(main, "pause", gfxArray[24], gfx.screenWidth - 22 * myRes, 8 * myRes, main.go.transform, "GUI", 0, myRes, myRes, true);
				pauseButton.SetAlpha(0.5f);
			} else
				pauseButton.SetActive(true);
		} else if (pauseButton != null) {
			pauseButton.SetActive(false);
		}
	}
	
	public void HidePauseButton() {
		if (pauseButton != null)
			pauseButton.SetActive(false);
	}
}
