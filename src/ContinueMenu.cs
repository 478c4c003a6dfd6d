/*
 * Runs the continue prompt that follows a lost game, as a per-frame state machine keyed by the
 * runStatus string, with each phase counting frames in time and resetting it to 0 when it hands
 * over. Init only fades a black shade in, and after 40 frames Update calls Init2 to rebuild the
 * page with Continue and Quit, a digit countdown and an animated figure. Choosing Continue runs
 * fadeToTony, tony, lives and fadeToContinue, which cut the scores, count lives up to 5, refill
 * continues and restart from the checkpoint. A timeout or Quit builds a game-over page, and
 * confirming it fades out and resets the game.
 */
using System;
using UnityEngine;

public class ContinueMenu : MenuPage {
	private SpriteObject nrSprite;
	private SpriteObject nrShine;
	/// <summary>
	/// Starts one above the digit 9 that Init2 draws, so the first decrement changes nothing on
	/// screen; digits then update from 8 down to 0, and game over begins when the value drops below
	/// 0.
	/// </summary>
	private int countDown = 10;
	/// <summary>
	/// Frames left in a 20-frame white flash over the current digit or headline.
	/// </summary>
	private int shineFade;
	private string runStatus;
	private GameObject bg;
	private SpriteObject shade;
	private SpriteObject tony;
	private Sprite[] tonySprites;
	private int tonyFade;
	private string heroName;
	private SpriteObject totalScore;
	private SpriteObject lives;
	private SpriteObject livesShine;
	private int livesShineTime;
	private int fingerTime;
	private bool p2;
	/// <summary>
	/// Combined score before the cut; DoTony lowers it by scorepart each frame for 50 frames, which
	/// removes 10% in total.
	/// </summary>
	private float score;
	private float scorepart;
	private string scoreText;
	private string livesText;
	private int[] scoreSize;
	private GameData gameData;
	private Game game;
	private AudioSource audioSource;
	
	/// <summary>
	/// First stage only: the shade ramps to alpha 0.4 over 40 frames in the fadeIn branch before
	/// Init2 replaces the page.
	/// </summary>
	public override void Init(Main inMain) {
		menuId = "ContinueMenu";
		base.Init(inMain);
		shade = new SpriteObject(main, "shade", gfx.blackSprite, 0, 0, main.go.transform, "Menu", -4, gfx.screenWidth, gfx.screenHeight);
		shade.SetAlpha(0);
		runStatus = "fadeIn";
		mainMenu.storedGameStatus = "gameMenu";
		gameData = main.gameData;
		game = main.game;
	}
	
	/// <summary>
	/// main is copied to a local before Kill so that the same reference reaches base.Init; Kill
	/// also removes the first-stage shade, which is recreated below at alpha 0.5.
	/// </summary>
	public void Init2() {
		Main inMain = main;
		Kill();
		menuId = "ContinueMenu";
		headlineString = inMain.gameText.GetString("continue") + "?";
		se = new String[2]{inMain.gameText.GetString("continue"),inMain.gameText.GetString("quit")};
		base.Init(inMain);
		gameData = main.gameData;
		game = main.game;
		status = "show";
		selectionObjects[0].SetPosY(selectionObjects[0].y + 20);
		selectionObjects[1].SetPosY(selectionObjects[1].y + 20);
		UpdateList();
		int[] ss = gfx.GetTitleSize("9");
		// The digit sits just right of the headline, and the headline is then shifted left by half
		// the digit width so the pair stays centred.
		nrSprite = new SpriteObject(main,"countdown",gfx.GetTitleSprite("9", ss),(int)(headline.x + headline.renderer.bounds.size.x / maxRes), (int)headline.y,content.transform,"Menu",50);
		nrShine = new SpriteObject(main,"countshine",nrSprite.GetSprite(),(int)nrSprite.x,(int)nrSprite.y,content.transform,"Menu",51);
		nrShine.SetAlpha(0);
		gfx.SetWhiteColor(nrShine.renderer);
		headline.SetPosX(headline.x - ss[0] / 2);
		headline.SetPosY(headline.y + 10);
		nrShine.SetPosY(headline.y);
		nrSprite.SetPosY(headline.y);
		runStatus = "countdown";
		heroName = "MowMan";
		// heroName selects the GameOver background in StartGameOver; any character not listed
		// keeps the MowMan default.
		switch(game.player.character) {
			case Character.Mamba: heroName = "Mamba"; break;
			case Character.SawJaw: heroName = "SawJaw"; break;
		}
		snd.PauseAmbience();
		snd.PauseMusic(true);
		game.flyingObjects.ClearThrowables();
		game.StopEnemiesHuntMode();
		snd.StopTrapSound();
		snd.StopJetSound();
		game.EventCallActiveObjects("leveldone");		
		snd.PlayMusicIntroPart("GameOver");
		shade = new SpriteObject(main, "shade", gfx.blackSprite, 0, 0, main.go.transform, "Menu", -4, gfx.screenWidth, gfx.screenHeight);
		shade.SetAlpha(0.5f);
		tonySprites = Resources.LoadAll<Sprite>("GUI/ContinueAnim");
		tony = new SpriteObject(main, "tony", tonySprites[0], 0,0, content.transform, "Menu", 0);
		tony.SetAlpha(0);
	}
	
	#region control
	public override void Update(bool inUpdateControls) {
		time++;
		if (shineFade > 0) {
			shineFade--;
			nrShine.SetAlpha(shineFade / 20.0f);
		}
		if (tony != null && tonyFade < 20) {
			tonyFade++;
			tony.SetAlpha(tonyFade / 20.0f);
		}
		if (runStatus == "countdown") {
			fingerTime++;
			// Cycles the figure through frames 0, 1, 2, 1 at 6-frame steps, so one loop takes 24
			// frames.
			switch (fingerTime) {
			case 6:
				tony.SetSprite(tonySprites[1]);
				break;
			case 12:
				tony.SetSprite(tonySprites[2]);
				break;
			case 18:
				tony.SetSprite(tonySprites[1]);
				break;
			case 24:
				tony.SetSprite(tonySprites[0]);
				fingerTime = 0;
				break;
			}
			// One count step every 60 frames.
			if (time % 60 == 0) {
				countDown--;
				if (countDown < 0) {
					StartGameOver();
				} else if (countDown < 9) {
					string cds = countDown.ToString();
					int[] ss = gfx.GetTitleSize(cds);
					nrSprite.SetSprite(gfx.GetTitleSprite(cds, ss));
					nrShine.SetSprite(nrSprite.GetSprite());
					nrShine.SetAlpha(1);
					shineFade = 20;
					snd.PlayMenuLevelSound("ContinueBeep");
				}
			}
		} else if (runStatus == "gameover") {
			
		} else if (runStatus == "fadeToHighscore") {
			// Waits 30 frames, matching the 30-frame FadeIn started in ClickBack, before clearing
			// and resetting the game.
			if (time >= 30) {
				UnPauseMusic();
				snd.StopMusic();
				game.ClearForResetGame(false);
				game.restartFromCheckpoint = false;
				game.ResetGame("gameover");
			}
		} else if (runStatus == "fadeToTony") {
			// Blinks the chosen entry every 3 frames: visible on multiples of 6, hidden otherwise.
			if (time % 3 == 0)
				selectionObjects[0].SetAlpha(time % 6 == 0 ? 1 : 0);
			if (time == 14)
				snd.PlayMenuLevelSound("TonyLaugh");
			if (time <= 40) {
				headline.SetFade(1 - time / 40.0f);
				nrSprite.SetFade(1 - time / 40.0f);
			} else if (time == 41) {
				headlineString = main.gameText.GetString("tonysCut") + " 10%";
				headlineSize = gfx.GetTitleSize(headlineString);
				headline.SetSprite(gfx.GetTitleSprite(headlineString,headlineSize));
				headline.SetPosX(-headlineSize[0] / 2);
				headline.SetAlpha(1);
				selectionObjects[0].SetActive(false);
				PlayerData pd = main.gameData.GetPlayerData(0);
				PlayerData pd2 = main.gameData.GetPlayerData(1);
				score = gameData.totalScore + pd.score + pd2.score;
				// Each stored score keeps 90%, rounded up to tens: 12345 * 0.09 = 1111.05, ceil
				// gives 1112, times 10 gives 11120.
				pd.score = Mathf.CeilToInt(pd.score * 0.09f) * 10;
				pd2.score = Mathf.CeilToInt(pd2.score * 0.09f) * 10;
				gameData.totalScore = Mathf.CeilToInt(gameData.totalScore * 0.09f) * 10;
				// Spreads 10% of the combined score over 50 frames: 100000 gives 200 per frame and
				// ends the display at 90000.
				scorepart = score * 0.1f / 50;
				scoreText = main.gameText.GetString("totalScore") + ": ";
				livesText = main.gameText.GetString("lives") + ": ";
				string ss = scoreText + score.ToString("0000000");
				scoreSize = gfx.GetTextSize(ss);
				totalScore = new SpriteObject(main, "score", gfx.GetTextSprite(ss,0,scoreSize), -scoreSize[0] / 2, (int)selectionObjects[0].y, content.transform,"Menu",100);
				ss = livesText + "0";
				scoreSize = gfx.GetTextSize(ss);
				lives = new SpriteObject(main, "lives", gfx.GetTextSprite(ss,1,scoreSize), -scoreSize[0] / 2,(int)totalScore.y + 20, content.transform,"Menu",100);
				// White copy of the lives text that flashes and fades each time the count rises.
				livesShine = new SpriteObject(main, "liveshine",lives.GetSprite(),(int)lives.x, (int)lives.y,content.transform,"Menu",101, 1, 1, false);
				gfx.SetWhiteColor(livesShine.renderer);
			} else if (time >= 80) {
				runStatus = "tony";
				time = 0;
			}
		} else if (runStatus == "tony") {
			DoTony();
		} else if (runStatus == "lives") {
			DoLives();
		} else if (runStatus == "fadeToContinue") {
			// At frame 1 the music resumes at volume 0, then rises by (time - 1) / 30 each frame;
			// the reset at frame 30 and Resume end the phase.
			if (time == 1) {
				main.GetFade().FadeIn(null, 30);
				UnPauseMusic();
				snd.SetMusicVolume(0);
			}
			if (time <= 31) {
				snd.SetMusicVolume((time - 1) / 30.0f);
			}
			if (time >= 30) {
				main.game.ClearForResetGame();
				main.gameData.FillContinues();
				main.game.restartFromCheckpoint = true;
				main.game.ResetGame("gameover");
				Resume();
			}
		} else if (runStatus == "fadeIn") {
			if (time <= 40) {
				shade.SetAlpha(time / 100.0f);
			} else {
				Init2();
			}
		}
	}
	
	private void DoTony() {
		if (time == 1) {
			snd.PlayMenuLevelSound("TonyCounter");
		}
		if (time <= 50) {
			score-=scorepart;
			// Displayed value is rounded up to tens, so it moves in steps of 10 even when
			// scorepart is fractional.
			int count = Mathf.CeilToInt(score * 0.1f) * 10;
			
			main.Trace(scoreText + count.ToString("0000000"));
			totalScore.SetSprite(gfx.GetTextSprite(scoreText + count.ToString("0000000")));
		}
		// After the count ends the total blinks for frames 51 to 90; frame 90 is a multiple of 6,
		// so it ends visible.
		if (time > 50 && time <= 90 && time % 3 == 0) {
			totalScore.SetAlpha(time % 6 == 0 ? 1 : 0);
		}
		if (time == 80) {
			totalScore.SetAlpha(1);
		}
		if (time == 100) {
			runStatus = "lives";
			time = 0;
		}
	}
	
	private void DoLives() {
		// Fires at frames 1, 16, 31, 46 and 61, giving c = 1 to 5; each step raises the pitch by
		// 0.025, from 1.0 up to 1.1.
		if (time % 15 == 1) {
			int c = (time / 15) + 1;
			// The menu audio source is taken once, at the first step, and handed back through
			// ReturnAudioLoop when the phase ends or in Kill.
			if (c == 1) audioSource = snd.GetMenuAudioSource();
			if (c <= 5) {
				audioSource.pitch = 1 + ((c - 1) * 0.025f);
				audioSource.clip = snd.levelClips["LifeCounter"];
				audioSource.Play();
				lives.SetSprite(gfx.GetTextSprite(livesText + c.ToString(),1));
				livesShine.SetSprite(lives.GetSprite());
				if (c == 1) livesShine.SetActive(true);
				livesShine.SetAlpha(1);
				livesShineTime = 20;
			}
		}
		if (livesShineTime > 0) {
			livesShineTime--;
			livesShine.SetAlpha(livesShineTime / 20.0f);
		}
		// Hands the audio source back before leaving, since fadeToContinue does not use it.
		if (time >= 90) {
			ReturnAudioLoop();
			runStatus = "fadeToContinue";
			time = 0;
		}
	}
	
	private void UnPauseMusic() {
		snd.ResumeMusic();
		snd.ResumeAmbience();
	}
	
	/// <summary>
	/// The old headline is set to the game-over text before Kill and base.Init rebuild the page
	/// with a single proceed entry; sf is set to 0 so that entry is selected.
	/// </summary>
	private void StartGameOver() {
		runStatus = "gameover";
		time = 0;
		headlineString = main.gameText.GetString("gameover");
		headlineSize = gfx.GetTitleSize(headlineString);
		headline.SetSprite(gfx.GetTitleSprite(headlineString,headlineSize));
		headline.SetPosX(-(headlineSize[0] / 2));
		nrSprite.SetActive(false);
		Main inMain = main;
		Kill();
		
		headlineString = inMain.gameText.GetString("gameover");
		se = new String[1]{inMain.gameText.GetString("proceed")};
		sf = 0;
		base.Init(inMain);
		status = "show";
		selectionObjects[0].SetPosY(selectionObjects[0].y + 30);
		UpdateList();
		bg = gfx.MakeMenuObject("GameOverMenu", "Menu/GameOver" + heroName, gfx.screenWidth / 2f, gfx.screenHeight / 2f, main.go.transform, "Menu", 0);
		// nrShine is reused as a fading white flash over the new headline.
		nrShine = new SpriteObject(main,"countshine",headline.GetSprite(),(int)headline.x,(int)headline.y,content.transform,"Menu",51);
		nrShine.SetAlpha(1);
		gfx.SetWhiteColor(nrShine.renderer);
		shineFade = 20;
		snd.PlayMenuLevelSound("GameOverVoice");
		// Stops game updates and clears level objects while the game-over page is shown.
		main.game.gameStatus = "doNothing";
		main.game.ClearLevelObjects();
	}
	
	/// <summary>
	/// Only button 0 is handled; in countdown the first entry starts the continue sequence and the
	/// last entry gives up, and on the game-over page the press is passed to ClickBack.
	/// </summary>
	public override bool ClickStart(int player, int button) {
		if (InputDenied(player)) return false;
		if (button != 0) return false;
		if (runStatus == "countdown") {
			if (sf == 0) {
				status = "noshow";
				runStatus = "fadeToTony";
				tony.SetSprite(tonySprites[3]);
				time = 0;
				snd.PlayMenuSound(mainMenu.startSound);
				if (mainMenu.selectorSkull != null)
					mainMenu.selectorSkull.SetActive(false);
				selectionObjects[1].SetActive(false);
				nrShine.SetActive(false);
			} else if (sf == se.Length - 1) {
				StartGameOver();
			}
		} else if (runStatus == "gameover") {
			return ClickBack(player);
		}
		return false;
	}
	
	/// <summary>
	/// Works in every phase, including countdown, and starts the 30-frame fade that fadeToHighscore
	/// waits for.
	/// </summary>
	public override bool ClickBack(int player) {
		if (InputDenied(player)) return false;
		main.GetFade().FadeIn(null, 30);
		runStatus = "fadeToHighscore";
		time = 0;
		return true;
	}
	
	/// <summary>
	/// Each owned sprite and object is killed and nulled so a later Kill or Init2 does not touch it
	/// again.
	/// </summary>
	public override void Kill() {
		if (nrSprite != null) { nrSprite.Kill(); nrSprite = null; }
		if (nrShine != null) { nrShine.Kill(); nrShine = null; }
		if (bg != null) { UnityEngine.Object.Destroy(bg); bg = null; }
		if (shade != null) { shade.Kill(); shade = null; }
		if (tony != null){ tony.Kill();  tony = null; tonySprites = null; }
		if (totalScore != null) { totalScore.Kill(); totalScore = null; }
		if (lives != null) { lives.Kill(); lives = null; }
		if (livesShine != null) { livesShine.Kill(); livesShine = null; }
		ReturnAudioLoop();
		base.Kill();
	}
	
	private void ReturnAudioLoop() {
		if (audioSource != null) {
			snd.ReturnMenuLoop(audioSource);
		}
	}
	
	#endregion
	
	
}
