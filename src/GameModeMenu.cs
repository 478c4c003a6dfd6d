/*
 * Mode selection page for story and arcade, drawn over a full-screen poster whose sprite follows
 * the selected entry. The page stays hidden with status "waitAsync" until game info is loaded,
 * either already at Init or through CompletedLoadInfo, and then StartShow reveals it. Confirming
 * story sets status "toStory". Arcade either asks first when gameCompletion is 0 or calls
 * ContinueToArcade, which resets arcade progress and highscore and waits for
 * CompletedLoadHighscore to set "toArcade". Update then runs a frame-counted transition that hides
 * the GUI, fades an overlay poster in and out, and at frame 200 opens the next menu.
 */
using UnityEngine;

public class GameModeMenu : MenuPage {
    bool arcadeLocked = true;
    bool bossRunLocked = true;
    bool fullGame = true;
	SpriteObject description;
	
	/// <summary>
	/// Background poster on layer 0, showing bgSprites[sf] for the highlighted entry.
	/// </summary>
	GameObject bg;
    SpriteRenderer bgR;
    /// <summary>
    /// Indices 0 and 1 back the two entries; 2, 3 and 4 are overlay images used by the arcade and
    /// story transitions.
    /// </summary>
    Sprite[] bgSprites;
	
	/// <summary>
	/// Overlay poster on layer 1, kept inactive and fully transparent until a transition starts.
	/// </summary>
	GameObject sel;
	SpriteRenderer selR;
	
	public override void Init(Main inMain) {
		
		menuId = "GameModeMenu";
		
		headlineString = inMain.gameText.GetString("selectMode");
		
		se = new string[2];
		se[0] = inMain.gameText.GetString("storyMode");
		se[1] = inMain.gameText.GetString("arcadeMode");
	
		bgSprites = new Sprite[5];
		bgSprites[0] = Resources.Load<Sprite>("Menu/GameModeStory");
		bgSprites[1] = Resources.Load<Sprite>("Menu/GameModeArcade");
		bgSprites[2] = Resources.Load<Sprite>("Menu/GameModeArcade_1");
        bgSprites[3] = Resources.Load<Sprite>("Menu/ArcadeCharacterSelect");
        bgSprites[4] = Resources.Load<Sprite>("Menu/GameModeStory_1");
        sf = 0;
		
		base.Init(inMain);
		
		// Holds the page until info is available; Update only acts on "toArcade" and "toStory".
		status = "waitAsync";
		
		description = new SpriteObject(main, "DifficultyDescription", null, 0, 0, content.transform, "Menu", 2, 1.0f, 1.0f, true);
		
        	
		SetVisible(false);
		
		// Both posters are parented to main.go rather than content, so Kill destroys them
		// explicitly.
		bg = gfx.MakeMenuObject("Poster", null, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", 0); 
		bgR = bg.GetComponent<SpriteRenderer>();
		
		sel = gfx.MakeMenuObject("PosterSel", null, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", 1); 
		selR = sel.GetComponent<SpriteRenderer>();
		gfx.SetAlpha(selR, 0);
		sel.SetActive(false);
		
		snd.AddLevelClip("SelectStory", "Audio/Gui/Gui/SelectStory");
		snd.AddLevelClip("SelectArcade", "Audio/Gui/Gui/SelectArcade");
		main.loadManager.StartLoadLevelClipBundles();
		
		main.GetFade().FadeOut(null, 30);
		
		if (main.gameData.infoLoaded) {
			StartShow();
		} else {
			main.gameData.StartLoadInfo();
		}
	}
	
	public override void CompletedLoadInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None) { 
		StartShow();
	}
	
	private void StartShow() {
		SetVisible(true);
		
        arcadeLocked = false;
        if (arcadeLocked) {
			selectionObjects[1].SetAlpha(0.5f);
		}
		
		// Runs after SetVisible so the description and poster match sf once the page is shown.
		UpdateList();
		
		status = "show";
	}
	
	public override bool ShowSelection() { 
		return true;
	}
	
	public override void UpdateList() {
		base.UpdateList();
		
		if (description != null) {
			description.SetSprite(gfx.GetSmallTextSpriteSplit(main.gameText.GetString("gameModeDescription" + sf), 0, "center", "default", "top", true, 5));
			// Places the text 25 units plus twice the entry spacing past the last entry. With the
			// last two entries at local y -20 and -10, the spacing is 10 and the text lands at 65.
			description.SetPosY(-(selectionObjects[selectionObjects.Length - 1].GetTransform().transform.localPosition.y - (2 * (Mathf.Abs(selectionObjects[selectionObjects.Length - 1].GetTransform().transform.localPosition.y - selectionObjects[selectionObjects.Length - 2].GetTransform().transform.localPosition.y)))) + 25); 
			
			// sf is -1 when nothing is highlighted, which would index outside bgSprites.
			if (sf > -1) {
				bgR.sprite = bgSprites[sf];
			}
		}
	}
	
	public override void CompletedLoadHighscore(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None) { 
		// Starts the arcade transition once the highscore load ends, whether it succeeded or not.
		status = "toArcade";
		time = 0;
	}
	
	/// <summary>
	/// Set when a drag changed the selection so lifting that touch does not confirm it; unlike
	/// DifficultyMenu, no sound plays on the change.
	/// </summary>
	bool touchSelectBlock = false;
	
	public override bool TouchMove(Touch touch) {
		int prevSf = sf;
		bool ret = base.TouchMove(touch);
		
		if (sf != prevSf) {
			touchSelectBlock = true;
		}
		
		return ret;
	}
	
	public override bool TouchEnd(Touch touch) {
		if (touchSelectBlock) {
			touchSelectBlock = false;
			return false;
		}
		
		return base.TouchEnd(touch);
	}
	
	public override bool ClickStart(int player, int button) {
		if (InputDenied(player)) {
			return false;
		}
		
		if (button != 0) return false;
		
		switch (sf) { 
			case (0): {
				
				status = "toStory";
				time = 0;
				return true;
			}
			case (1): {
				
				if (!fullGame) {
					mainMenu.AddSubMenu(new MessageMenu("", main.gameText.GetString("noFreeArcade").Split('\n'), 1));
					return true;
				} else if (!arcadeLocked)  {
					
					// Players with no completion are asked first, and AnswerQuestion continues
					// only on a yes.
					if (main.gameData.gameCompletion == 0) {
						mainMenu.DisplayQuestion("ArcadeMode", "", main.gameText.GetString("arcadeAsk").Split('\n'), 1, "proceed", "back");
					} else {
						ContinueToArcade();
					}
					
					return true;
				}
				return false;
			}
			case (2): {
				if (!bossRunLocked)  {
					mainMenu.StartDifficultyMenu();
					return true;
				} 
				return false;
			}
			// Any other selection acts as back.
			default: return ClickBack(player); 
		}
		
	}
	
	public override void AnswerQuestion(string inCallback, bool inAnswer) {
		if (inCallback == "ArcadeMode") {
			
			if (inAnswer) {
				ContinueToArcade();
			}
			
		}
	}

	void ContinueToArcade() {
		
		// Resets arcade progress and highscore before loading, and the "waitAsync" status holds
		// the page until CompletedLoadHighscore.
		main.gameData.SetCleanArcadeProgress();
		
		status = "waitAsync";
		time = 0;
		main.gameData.SetCleanHighscore();
		main.gameData.StartLoadHighscore();
	}
	
	public override void Update(bool inUpdateControls) {
		
		if (status == "toArcade") {
			DoToArcade();
			return;
		}
		
		if (status == "toStory") {
			DoToStory();
			return;
		}
		
	}
	
	void DoToStory() {
		
		time++;
		
		// Frame 1 sets the overlay image, plays the clip and tears down the GUI. The overlay then
		// fades in over frames 1 to 59 and out over frames 121 to 180.
		if (time == 1) {
			selR.sprite = bgSprites[4];
			
			if (snd.levelClips.ContainsKey("SelectStory")) {
				snd.PlayMenuSound(snd.levelClips["SelectStory"], 1f);
			}
			
			HIdeGUIandMusic();
		}
		
		if (time < 60) {
			gfx.SetAlpha(selR, time / 60f);
		}
		
		if (time > 120 && time <= 180) {
			gfx.SetAlpha(selR, 1f - ((time-120) / 60f));
		}
		
		// The screen fade starts at frame 170, 30 frames before the menu switch at 200.
		if (time == 170) {
			main.GetFade().FadeIn(null, 30);
		}
		
		if (time > 160 && time <= 200) {
			snd.SetMusicVolume(0.5f + 0.5f * ((time-180) / 40f));
		}
		
		if (time == 200) {
			
			// Without save slots, a clean progress is set and the difficulty menu opens; otherwise
			// story mode is set and the slot menu picks a save.
			if (main.gameData.saveSlots.Count == 0) {
				
				main.GetFade().FadeOut(null, 30);
				main.gameData.SetCleanProgress();
				
				mainMenu.StartDifficultyMenu();
			} else {
								
				main.gameData.gameMode = GameMode.Story;
				
				mainMenu.StartSlotMenu();
			}
		}
		
	}
	
	void DoToArcade() {
		
		time++;
		
		if (time == 1) {
			selR.sprite = bgSprites[2];
			
			if (snd.levelClips.ContainsKey("SelectArcade")) {
				snd.PlayMenuSound(snd.levelClips["SelectArcade"], 1f);
			}
			
			HIdeGUIandMusic();
			main.gameData.ClearCheats();
		}
		
		if (time < 60) {
			gfx.SetAlpha(selR, time / 60f);
		}
		
		if (time > 120 && time <= 180) {
			gfx.SetAlpha(selR, 1f - ((time-120) / 60f));
		}
		
		// At frame 180 the overlay switches to the character select image, which fades in over the
		// last 20 frames while the music climbs from 0.5 back to 1.
		if (time == 180) {
			selR.sprite = bgSprites[3];
		}
		
		if (time > 180 && time <= 200) {
			gfx.SetAlpha(selR, (time-180) / 20f);
			snd.SetMusicVolume(0.5f + 0.5f * ((time-180) / 20f));
		}
		
		if (time == 200) {
			
			main.gameData.gameMode = GameMode.Arcade;
			
			// Arcade always uses difficulty 2.
			main.gameData.Difficulty = 2;
			
			// Arcade graphics are only started here if the game graphics already exist.
			if (gfx.gameGfxInitiated) {
				gfx.StartArcadeGfx();
			}
			
			mainMenu.StartChoosePlayerMenu(menuId);
			
		}
		
	}
	
	/// <summary>
	/// Halves the music volume, activates the overlay, kills the headline and every selection
	/// object, and hides the skull selector and the description. The arrays are nulled because
	/// their objects are destroyed.
	/// </summary>
	void HIdeGUIandMusic() {
		snd.SetMusicVolume(0.5f);
		sel.SetActive(true);
		
		if (headline != null) {
			headline.Kill();
			headline = null;
		}
		
		if (selectionObjects != null) {
			for (int i = 0; i < selectionObjects.Length; i++) {
					selectionObjects[i].Kill();
			}
			
			selectionObjects = null;
			selectionSprites = null;
		}
		
		if (mainMenu.selectorSkull != null) {
			mainMenu.selectorSkull.SetActive(false);
		}
		
		if (description != null) {
			description.SetActive(false);
		}
	}
	
	public override bool ClickBack(int player) {
		if (InputDenied(player)) {
			return false;
		}
		
		main.GetFade().FadeOut(null, 30);
		
		mainMenu.StartStartMenu();
		return true;
	}
	
	public override void Kill() {
		if (description != null) {
			description.Kill();
			description = null;		
		}
		
		if (bg != null) {
			main.DestroyGameObject(bg);
			bgR = null;
			bg = null;
		}
		
		if (sel != null) {
			main.DestroyGameObject(sel);
			selR = null;
			sel = null;
		}
		bgSprites = null;
		
		base.Kill();
	}
	
}
