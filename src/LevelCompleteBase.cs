/*
 * Builds and runs the results screen shown when a level ends, as a menu page that subclasses fill
 * with their own goal text and reveal animation. DetermineBaseInfo must run before Init, because
 * Init reads the gameComplete, areaComplete, areaBackground and showKills flags it sets. Init
 * calls CalculateResults, picks a background, then draws every label into one off-screen texture
 * shown as a sprite, with the GUI sprites parented to it; SetDisplayText and PrintStartText are
 * the hooks where a subclass supplies that text. Update advances the shared time counter and
 * dispatches on status through "fadein", "show" and "fadeout". Kill tears everything down and
 * hands the score audio source back.
 */
using UnityEngine;
using System.IO;
using System;

public class LevelCompleteBase : MenuPage
{
	protected GameData gameData;
	protected GameObject background;
	protected Sprite[] sprites;

	protected LevelData levelData;
	protected Character player1Char;
	protected Character player2Char;

	protected bool gameComplete;
	protected bool areaComplete;
	protected bool areaBackground;

	protected bool muteAudio;
	protected bool animateBounty = true;
	protected AudioSource scoreSource;
	protected bool showKills = true;

	protected int displayLine;
	protected int topY;

	protected BountyPortraitAnimatior bountyAnimator;
	protected Sprite[] bountySprite;

	protected SpriteObject cars;
	protected SpriteObject player1;
	protected SpriteObject player2;
	protected SpriteObject[] guiObjects;
	protected SpriteObject[] trophies;
	protected SpriteObject fade;

	protected class Trophy {
		public const int none = -1;
		public const int kills = 0;
		public const int stash = 1;
		public const int survive = 2;
	}
	protected bool[] animateTrophy = new bool[3];
	protected Vector2Int[] trophyPos = new Vector2Int[3];

	protected Texture2D tex;
	protected SpriteObject textSprite;

	protected string[] displayText;
	protected int[][] displayTextSize;
	protected int displayTextX = 117;
	protected int displayTextWidth;
	protected int glimmerTime;
	protected SpriteObject[] glimmer;

	protected int pl1Kills;
	protected int pl2Kills;
	protected int killsNeeded;
	protected int stashes;
	protected int deaths;
	protected float timeAchieved = 0;

	protected bool killComplete;
	protected bool stashComplete;
	protected bool surviveComplete;

	protected int texHeight = 100;
	protected int minTexWidth = 199;

	protected int timeFrameCount = -1;

	public void DetermineBaseInfo (Main inMain)
	{
		main = inMain;
		gameData = main.gameData;

		// Only area 3, level 4 counts as the end of the game, while level 4 of any area ends that
		// area; so areaBackground holds for the last level of areas 0 to 2 and for nothing else.
		if (gameData.GetAreaNr()==3 && gameData.levelNr==4) {
			gameComplete = true;
		}
		if (gameData.levelNr == 4) {
			areaComplete = true;
		}
		areaBackground = areaComplete && !gameComplete;
		// The kills row and the 10 extra texture rows it needs only appear with more than one
		// player.
		showKills = gameData.players>1;
	}
	public override void Init (Main inMain)
	{
		headlineString = areaComplete ? inMain.gameText.GetString ("areaComplete") : inMain.gameText.GetString ("levelComplete");
		// A subclass may have filled this list before calling base.Init; the single proceed entry
		// is only the fallback.
		if (se == null) {
			se = new string[1]{inMain.gameText.GetString ("proceed")};
		}

		base.Init (inMain);

		// Must come before SetDisplayText and the kill labels below, which read the counts and
		// characters it loads.
		CalculateResults ();

		sprites = Resources.LoadAll<Sprite> ("Menu/StageComplete");

		// the bounty animations are in a level specific folder
		int f = gameData.levelNr*5;
		// Each level owns five consecutive frames; for example levelNr 2 uses frames 10 to 14 from
		// the folder numbered areaNr+1.
		bountySprite = gfx.GetLevelGfxFrames ("Menu/ComputerMap/FacesArea" +(gameData.areaNr+1), new int[]{f,f+1,f+2,f+3,f+4});
		// also create a reference to the audiosource
		scoreSource = snd.GetMenuAudioSource ();

		// set the background
		if (areaBackground) {
			// The default "bg1" name is replaced for specific area and level pairs; for example
			// areaNr 1 with levelNr 4 gives "area2bg3".
			string backgroundName = "area"+(gameData.areaNr+1)+"bg1";
			if (gameData.areaNr == 0 && (gameData.levelNr == 0 || gameData.levelNr == 4)) {
				backgroundName = "area1bg2";
			} else if (gameData.areaNr == 1 && (gameData.levelNr == 2 || gameData.levelNr == 3)) {
				backgroundName = "area2bg2";
			} else if (gameData.areaNr == 1 && gameData.levelNr == 4) {
				backgroundName = "area2bg3";
			} else if (gameData.areaNr == 2 && (gameData.levelNr == 2 || gameData.levelNr == 3)) {
				backgroundName = "area3bg2";
			} else if (gameData.areaNr == 2 && gameData.levelNr == 4) {
				backgroundName = "area3bg3";
			} else if (gameData.areaNr == 3 && gameData.levelNr == 2) {
				backgroundName = "area4bg2";
			} else if (gameData.areaNr == 3 && gameData.levelNr == 4) {
				backgroundName = "area4bg3";
			}
			background = gfx.MakeMenuObject ("LevelComplete","Menu/StageCompleteBG/"+backgroundName, gfx.screenWidth/2, gfx.screenHeight/2, main.go.transform, "Menu",-2);
			// sprite objects for the GUI
			cars = new SpriteObject(main, "Cars", null, 0, 71, background.transform, "Menu", -1);
			// One player picks sprite 3, 4 or 5 by character. Two players pick 6 when the pair
			// holds Mamba and SawJaw, 7 when it holds Mamba without SawJaw, and 8 when neither is
			// Mamba.
			if (gameData.players==1) {
				if (player1Char == Character.Mamba) {
					cars.SetSprite (sprites [3]);
				} else if (player1Char == Character.SawJaw) {
					cars.SetSprite (sprites [4]);
				} else if (player1Char == Character.MowMan) {
					cars.SetSprite (sprites [5]);
				}
			} else if (player1Char == Character.Mamba || player2Char == Character.Mamba) {
				if (player1Char == Character.SawJaw || player2Char == Character.SawJaw) {
					cars.SetSprite (sprites [6]);
				} else {
					cars.SetSprite (sprites [7]);
				}
			} else {
				cars.SetSprite (sprites [8]);
			}

			player1 = new SpriteObject(main, "Player1Avatar", null, -256, 0, background.transform, "Menu", 1);
			if (player1Char == Character.Mamba) {
				player1.SetSprite (sprites [0]);
			} else if (player1Char == Character.SawJaw) {
				player1.SetSprite (sprites [1]);
			} else if (player1Char == Character.MowMan) {
				player1.SetSprite (sprites [2]);
			}
			// This avatar only gets a sprite in multiplayer; with one player it stays empty.
			player2 = new SpriteObject(main, "Player2Avatar", null, 256, 0, background.transform, "Menu", 1, -1);
			if (gameData.players > 1) {
				if (player2Char == Character.Mamba) {
					player2.SetSprite (sprites [0]);
				} else if (player2Char == Character.SawJaw) {
					player2.SetSprite (sprites [1]);
				} else if (player2Char == Character.MowMan) {
					player2.SetSprite (sprites [2]);
				}
			}
			// Offsetting by half the screen size in menu units lets the overlay span the whole
			// screen, and alpha 0.4 dims the background behind the text.
			fade = new SpriteObject(main, "Fade", sprites[41], -(gfx.screenWidth/gfx.myRes)/2, -(gfx.screenHeight/gfx.myRes)/2, background.transform, "Menu", 0, (gfx.screenWidth/gfx.myRes)/8, (gfx.screenHeight/gfx.myRes)/8);
			fade.SetAlpha(0.4f);
		} else {
			background = gfx.MakeMenuObject ("LevelComplete","Menu/Black", gfx.screenWidth/2, gfx.screenHeight/2, main.go.transform, "Menu",-2);
			// The black background starts fully transparent and DoFadeIn raises it; topY moves the
			// content down 10 when the kills row is drawn.
			gfx.SetMenuObjectFade(background, 0);
			topY = showKills ? 24:14;
		}
		// Taking the larger ratio makes the 512x270 background cover the screen; for example
		// 1920x1080 gives max(3.75, 4) = 4.
		float scale = Mathf.Max(gfx.screenWidth/512f, gfx.screenHeight/270f);
		gfx.SetScale (background, scale, scale);
		// Kept hidden until the first DoFadeIn update.
		background.SetActive (false);

		SetDisplayText ();

		// The widest entry sets the texture width, never below minTexWidth; for example a widest
		// entry of 100 gives max(199, 117+100) = 217.
		for (int i=0; i<displayTextSize.Length; i++) {
			if (displayTextSize[i][0]>displayTextWidth) {
				displayTextWidth = displayTextSize[i][0];
			}
		}

		tex = new Texture2D (Mathf.Max(minTexWidth, displayTextX+displayTextWidth), texHeight+(showKills?10:0), TextureFormat.ARGB32, false, false);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;

		textSprite = new SpriteObject(main, "TextTexture", null, -99, -78+topY, background.transform, "Menu", 2);
		// The pivot (0,1) anchors the sprite at its top-left corner, at one pixel per unit, and
		// the pixels are cleared to transparent before any text is drawn.
		textSprite.renderer.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0, 1), 1f);
		tex.SetPixels (gfx.GetClearPixels (tex.width, tex.height, Color.clear));

		// These sprites are children of textSprite so they move with it, and their y offsets grow
		// by 10 when the kills row is shown.
		guiObjects = new SpriteObject[7];
		guiObjects[0] = new SpriteObject(main, "TopLine", sprites[15], 0, -3, textSprite.GetTransform(), "Menu", 3);
		guiObjects[1] = new SpriteObject(main, "Timer", null, 0, showKills?68:58, textSprite.GetTransform (), "Menu", 3);
		guiObjects[2] = new SpriteObject(main, "AvaBorder", sprites[16], 0, showKills?16:6, textSprite.GetTransform (), "Menu", 3);
		guiObjects[3] = new SpriteObject(main, "Avatar", null, 25, showKills?65:55, textSprite.GetTransform (), "Menu", 2);
		guiObjects[4] = new SpriteObject(main, "SkullPl1", sprites[40], 0, -1, textSprite.GetTransform (), "Menu", 3);
		guiObjects[5] = new SpriteObject(main, "SkullPl2", sprites[40], 0, -1, textSprite.GetTransform (), "Menu", 3);
		// The difficulty underlay only gets a sprite, 40+Difficulty, above difficulty 1 outside
		// arcade mode.
		guiObjects[6] = new SpriteObject(main,"DiffUnderlay", gameData.Difficulty>1&&gameData.gameMode!= GameMode.Arcade?sprites[40+gameData.Difficulty]:null, 27, 93, textSprite.GetTransform (),"Menu",1);

		// The animator drives the Avatar object with the five bounty frames loaded above.
		bountyAnimator = new BountyPortraitAnimatior (guiObjects [3], bountySprite, gameData.areaNr, gameData.levelNr);
		bountyAnimator.SetAnim ();

		trophies = new SpriteObject[3];
		// trophyPos must already be filled by the subclass before base.Init runs.
		trophies[0] = new SpriteObject(main, "SkullTrophy", sprites[17], trophyPos[0].x, trophyPos[0].y, textSprite.GetTransform (), "Menu", 2);
		trophies[1] = new SpriteObject(main, "StashTrophy", sprites[33], trophyPos[1].x, trophyPos[1].y, textSprite.GetTransform (), "Menu", 2);
		trophies[2] = new SpriteObject(main, "SurviveTrophy", sprites[27], trophyPos[2].x, trophyPos[2].y, textSprite.GetTransform (), "Menu", 2);

		if (gameData.gameMode != GameMode.Arcade) {
			gfx.AddSmallText (tex, main.gameText.GetString ("difficulty"+gameData.Difficulty), 0, 11, 0, "left");
			gfx.AddSmallText (tex, main.gameText.GetString ("difficulty"), 0, 3, 0, "left");
		}

		// The kills row sits in the 10 extra rows at the bottom of the texture. Player 1 reads
		// label, skull, count from the left; player 2 is right-aligned at x 200. For example a
		// count 10 wide is drawn at 190, its skull at 181, and a label 60 wide at 200-(60+23) =
		// 117.
		if (showKills) {
			string s;
			if (player1Char == Character.Mamba) {
				s = "анна конда:";
			} else if (player1Char == Character.SawJaw) {
				s = "джон резчик:";
			} else if (player1Char == Character.MowMan) {
				s = "косильщик:";
			} else {
				s = "?:";
			}

			int[] size = gfx.GetSmallTextSize (s, 0);
			gfx.AddSmallText (tex, s, 0, tex.height-6, 0, "left");
			gfx.AddSmallText (tex, pl1Kills.ToString (), size[0]+13, tex.height-6, 0, "left");
			guiObjects [4].SetPosX (size [0]+4);

			if (gameData.players > 1) {
				s = pl2Kills.ToString ();
				size = gfx.GetSmallTextSize (s, 0);
				gfx.AddSmallText (tex, s, 200 - size[0], tex.height-6, 0, "left");
				guiObjects [5].SetPosX (200-size[0]-9);
				int xStart = size[0] + 13;

				if (player2Char == Character.Mamba) {
					s = "анна конда:";
				} else if (player2Char == Character.SawJaw) {
					s = "джон резчик:";
				} else if (player2Char == Character.MowMan) {
					s = "косильщик:";
				} else {
					s = "no one:";
				}
				size = gfx.GetSmallTextSize (s, 0);
				gfx.AddSmallText (tex, s, 200 - (size[0] + xStart), tex.height-6, 0, "left");
			} else {
				guiObjects [5].SetVisible (false);
			}
		} else {
			guiObjects [4].SetVisible (false);
			guiObjects [5].SetVisible (false);
		}

		// The subclass draws its goal rows here, before Apply uploads the pixels.
		PrintStartText ();

		tex.Apply ();

		// bottomY places the selection entries below the text. A camera shorter than 270 raises
		// them by up to 60; for example camHeight 210 gives (60/60)*25 = 25, so 163 becomes 138.
		// They never come closer than 8 below the text sprite's height.
		float bottomYMul = 0.8f; 
		float bottomY = 163f;
		if (!areaBackground) {
			bottomYMul = 0.7f;
			bottomY = showKills ? 156 : 148;
		}
		if (main.game.camHeight<270) {
			bottomY-=main.game.LimitInt((int)((270-main.game.camHeight)/60f*25f),0,60);
		}
		if (bottomY < textSprite.renderer.size[1] + 8) {
			bottomY = textSprite.renderer.size[1] + 8;
		}
		for (int i=0;i<selectionObjects.Length; i++) {
			selectionObjects [i].SetPosY ((int)Mathf.Max(gfx.screenHeight/(gfx.myRes*2) * bottomYMul - 10, textSprite.y + bottomY));
			// Entries stay hidden until the reveal finishes.
			selectionObjects [i].SetActive (false);
		}
			
		if (this.se.Length != 1) {
			// With more than one entry they sit side by side rather than centred.
			selectionObjects [0].SetPosX (-114);
			selectionObjects [1].SetPosX (59);
		}

		// Reparenting the headline to the background makes it hide and scale with it.
		headline.SetParent(background.transform,false);
		headline.SetPosY (-108 + topY - headlineSize[3]);

		UpdateList ();

		if (mainMenu.selectorSkull != null) {
			mainMenu.selectorSkull.SetActive (false);
		}

		glimmer = new SpriteObject[3];
		for (int i=0; i<glimmer.Length; i++) {
			// Three glimmers start at random points within the headline bounds, on frames 9, 11
			// and 13.
			glimmer [i] = new SpriteObject (main, "TextGlimmer", sprites [9+i*2], (int) (headline.x + UnityEngine.Random.value * headlineSize [0]), (int)(headline.y + UnityEngine.Random.value * headlineSize [1]), background.transform, "Menu", 51);
		}

		status = "fadein";
		time = 0;

		// Reports the results computed by CalculateResults.
		main.analytics.LevelComplete(pl1Kills,pl2Kills,killComplete,stashComplete,surviveComplete);
	}
	public virtual void CalculateResults () {
		levelData = gameData.areaData[gameData.areaNr].levels[gameData.levelNr];
		player1Char = gameData.player1Character;
		player2Char = gameData.player2Character;

		// load level stats
		pl1Kills = main.game.player1Kills;
		pl2Kills = main.game.player2Kills;
		killsNeeded = main.gameValues.GetLevelKills (gameData.areaNr, gameData.levelNr,main.gameData.gameMode == GameMode.Arcade);
		deaths = main.game.deaths;
		stashes = 0;
		for (int i=0;i<main.game.stashTaken.Length;i++) {
			if (main.game.stashTaken [i]) {
				stashes++;
			}
		}

		// count the success
		killComplete  = pl1Kills+pl2Kills>=killsNeeded;
		// The stash goal needs at least three taken stashes, and survival needs zero deaths.
		stashComplete = stashes<3?false:true;
		surviveComplete = deaths<1;

		// convert frames of play to time
		timeFrameCount = main.game.gameTime;
		// For example 5400 frames gives 90 seconds.
		timeAchieved = timeFrameCount/60f;
	}

	/// <summary>
	/// Init reads displayTextSize right after this call, so an override must fill displayText and
	/// displayTextSize.
	/// </summary>
	public virtual void SetDisplayText () {}

	public virtual void PrintStartText() {}
	public virtual void PrintLineText(int inRow, int inVer) {}

	/// <summary>
	/// Shows or hides every GUI object and trophy together.
	/// </summary>
	public virtual void SetGuiActive (bool inActive) {
		for (int i=0;i<guiObjects.Length; i++) {
			guiObjects [i].SetActive (inActive);
		}
		for (int i=0;i<trophies.Length; i++) {
			trophies [i].SetActive (inActive);
		}
	}

	public override void Update (bool inUpdateControls)
	{
		// Every 5 updates each glimmer steps through six frames, with i*2 keeping the three
		// glimmers two frames apart. For example at glimmerTime 20 the glimmers show frames 4, 0
		// and 2, and the one on frame 0 jumps to a new random spot.
		glimmerTime += 1;
		for (int i=0; i<glimmer.Length; i++) {
			if (glimmerTime % 5 == 0) {
				int gFrame = (glimmerTime/5+i*2) % 6;
				glimmer [i].SetSprite (sprites [9 + gFrame]);
				if (gFrame == 0) {
					glimmer [i].SetPos ((int) (headline.x + UnityEngine.Random.value * headlineSize [0]), (int)(headline.y + UnityEngine.Random.value * headlineSize [1]));
				}
			}
		}


		time += 1;

		// Any other status only advances time.
		switch (status) {
		case "fadein": 
			DoFadeIn ();
			break;
		case "show": 
			DoShow ();
			break;
		case "fadeout": 
			DoFadeOut ();
			break; 
		}
	}

	protected virtual void DoFadeIn () {

		if (time == 1) {
			// On the area background the screen fade lifts over 40 updates and play continues
			// behind the menu; otherwise the victory animation is tried at updates 1, 30 and 120
			// unless the game is complete.
			if (areaBackground) {
				main.GetFade().FadeOut(null, 40, 0);
				// allow walking and gameplaying
				main.game.ContinueLevelComplete (true);
				main.game.gameStatus = "gameMenu";
			} else if (!gameComplete) {
				main.game.TryStartVictoryAnim ();
			}
			// make the bg object visible
			background.SetActive (true);
			if (areaComplete) {
				snd.PlayMenuSound (snd.audioClips["AreaComplete"]);
			} else {
				snd.PlayMenuSound (snd.audioClips["StageComplete"]);
			}
			snd.StopMusic ();
		}
		if (time == 30 && !areaBackground && !gameComplete) {
			main.game.TryStartVictoryAnim ();
		}
		// Only for the black background: it fades in over 50 updates, from 90 to 140.
		// From update 120 on, time is reset to 0.
		if (time > 90 && !areaBackground) {
			gfx.SetMenuObjectFade (background, (time-90)/50f);
		}
		if (time == 120) {
			if (!areaBackground && !gameComplete) {
				main.game.TryStartVictoryAnim ();
			}
			// From here the text and GUI are visible; resetting time lets DoShow count from 0.
			textSprite.SetActive (true);
			SetGuiActive (true);
			// play the score music
			snd.StartMusic ("Audio/Music/StageComplete",1f,true);

			time = 0;
			status = "show";
		}
	}

	protected virtual void DoShow () {
		// animate the trophies
		if (animateTrophy [0]) {
			// Frames change every 9 updates; for example at time 40 the kill trophy shows sprite
			// 19+4 = 23, looping over 8 frames while the other two loop over 4.
			trophies [0].SetSprite (sprites [19 + time / 9 % 8 ]);
		}
		if (animateTrophy [1]) {
			trophies [1].SetSprite (sprites [35 + time / 9 % 4 ]);
		}
		if (animateTrophy [2]) {
			trophies [2].SetSprite (sprites [29 + time / 9 % 4 ]);
		}
		// animate the bounty
		if (animateBounty) {
			bountyAnimator.Animate ();
		}
	}

	protected virtual void ShowFinish () {}

	protected virtual void DoFadeOut() {
		
		// The entry at selectionObjects[sf] flickers on a 4-update cycle until update 30, off at 2
		// mod 4 and on at 0 mod 4.
		if (time <= 30) {
			// flicker
			if (time % 4 == 2) {
				selectionObjects [sf].SetActive (false);
			}
			if (time % 4 == 0) {
				selectionObjects [sf].SetActive (true);
			}
		}
		if (time <= 20) {
			// fade others
			float fadeVal = 1 - (time / 20f);
			for (int i = 0; i < selectionObjects.Length; i++) {
				if (i != sf) {
					selectionObjects [i].SetAlpha (fadeVal);
				}
			}
			FadeButtonFrames (fadeVal);

			// fade out other gui texts
			if (textSprite != null) {
				textSprite.SetFade (fadeVal);
			}
			if (headline != null) {
				headline.SetFade (fadeVal);
			}
			// fade out gui Objects
			if (guiObjects != null) {
				for (int i = 0; i < guiObjects.Length; i++) {
					guiObjects [i].SetFade (fadeVal);
				}
			}
						
			if (trophies != null) {
				for (int i = 0; i < trophies.Length; i++) {
					trophies [i].SetFade (fadeVal);
				}
			}
		}
		if (time == 1 && mainMenu.selectorSkull != null) {
			mainMenu.selectorSkull.SetActive (false);
		}
		if (time == 10) {
			HideGlimmer ();
		}
		// At game end the background fades over 30 updates and everything is hidden; returning
		// here skips the screen fade and the page change below.
		if (gameComplete) {
			if (time <= 30) {
				gfx.SetMenuObjectFade(background, 1 - (time / 30f));
			}
			if (time == 30) {
				if (mainMenu.selectorSkull != null) {
					mainMenu.selectorSkull.SetActive (false);
				}
				background.SetActive (false);
				headline.SetActive (false);
				textSprite.SetActive (false);
				for (int i = 0; i < selectionObjects.Length; i++) {
					selectionObjects [i].SetActive (false);
				}
				SetGuiActive (false);
			}
			return;
		}

		// fade to black in steps and leave in steps
		if (time == 13) {
			// The screen fades over 40 updates, and at update 54 arcade mode leaves for highscore
			// submission after an area, while every other case goes to the computer map.
			main.GetFade().FadeIn(null, 40, 0);
		}
		if (time == 54) {
			// move to "level start"
			if (areaComplete && main.gameData.gameMode == GameMode.Arcade) {
				main.mainMenu.StartSubmitHighscore ();
				return;
			}
			mainMenu.StartComputerMap (true); 
		}
	}
	void HideGlimmer ()
	{
		for (int i=0; i<glimmer.Length; i++) {
			glimmer [i].SetActive (false);
		}
	}
		
	public override bool ClickLeft (int player)
	{
		// Input is ignored until selectionObjects[sf] is active; left and right are routed to the
		// base up and down handling.
		if (!selectionObjects [this.sf].isActive) {
			return false;
		}
		return base.ClickUp(player);
	}

	public override bool ClickRight (int player)
	{
		if (!selectionObjects [this.sf].isActive) {
			return false;
		}
		return base.ClickDown(player);
	}

	public override bool ClickUp (int player)
	{
		if (!selectionObjects [this.sf].isActive) {
			return false;
		}
		return base.ClickUp(player);
	}

	public override bool ClickDown (int player)
	{
		if (!selectionObjects [this.sf].isActive) {
			return false;
		}
		return base.ClickDown(player);
	}

	protected void SetTrophyScale (int inIndex, int inScale) {
		// Each scale step above 1 raises the trophy by 16 so it grows upward; for example scale 3
		// gives y-32. While enlarged, sorting order 70 draws it above the rest.
		trophies [inIndex].SetPosY (trophyPos [inIndex].y - (inScale-1)*16);
		trophies [inIndex].SetScale (inScale);
		trophies [inIndex].SetSortingOrder (inScale == 1 ? 2 : 70);
	}
	protected void SetTrophySprite (int inIndex, int inSprite) {
		// Adds the trophy's base sprite index, so trophy 1 with offset 2 shows sprite 35, the
		// first frame of its loop; an unknown index does nothing.
		if (inIndex == 0) {
			inSprite += 17;
		} else if (inIndex == 1) {
			inSprite += 33;
		} else if (inIndex == 2) {
			inSprite += 27;
		} else { 
			return;
		}
		trophies [inIndex].SetSprite (sprites [inSprite]);
	}

	public override void Kill ()
	{
		// With the area background, play was already resumed in DoFadeIn.
		if (!areaBackground) {
			// allow walking and gameplaying
			main.game.ContinueLevelComplete(false);
			main.game.gameStatus = "gameMenu";
		}

		UnityEngine.Object.Destroy (background);

		if (cars != null) {
			cars.Kill ();
			cars = null;
		}
		if (player1 != null) {
			player1.Kill ();
			player1 = null;
		}
		if (player2 != null) {
			player2.Kill ();
			player2 = null;
		}
		if (textSprite != null) {
			textSprite.Kill ();
			textSprite = null;
		}
		tex = null;
		sprites = null;
		bountySprite = null;
		for (int i=0;i<guiObjects.Length;i++) {
			guiObjects [i].Kill ();
		}
		guiObjects = null;
		for (int i=0;i<3;i++) {
			trophies [i].Kill ();
		}
		trophies = null;
		for (int i=0; i<3; i++) {
			glimmer [i].Kill ();
		}
		glimmer = null;
		// Returns the audio source obtained in Init.
		snd.ReturnMenuLoop (scoreSource);
		scoreSource = null;

		displayText = null;

		gameData = null;
		base.Kill ();
	}
}
