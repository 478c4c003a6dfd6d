/*
 * Menu page for choosing one of four difficulties. The last entry is dimmed and answered with a
 * locked message while gameCompletion is 0. Each change of selection calls Select, which plays a
 * per-difficulty clip and sets a shake length. Update turns that shake into a decaying offset of
 * the main menu background and fades the previously playing clip out over 30 frames. Confirming
 * stores sf as the difficulty and opens the player choice menu, and Kill puts the background back
 * at the position captured in Init.
 */
using UnityEngine;

public class DifficultyMenu : MenuPage {
	
	/// <summary>
	/// True while gameCompletion is 0; it keeps the last entry dimmed and turns confirming it into
	/// a message.
	/// </summary>
	bool insaneLocked = false;
	
	SpriteObject overlay;
	SpriteObject description;
	Sprite[] overlaySprites;
	
	/// <summary>
	/// Frames of shake left. Each frame it is added to shakePos and then decremented, so a start of
	/// 15 advances shakePos by 120 in total before both reset to 0.
	/// </summary>
	int shakeTime = 0;
	int shakePos = 0;
	Vector3 backgroundStartPos;
	
	AudioSource source = null;
	/// <summary>
	/// Holds the previous selection clip while Update fades it out over 30 frames; fadeSourceTime
	/// counts those frames.
	/// </summary>
	AudioSource fadeSource = null;
	int fadeSourceTime = 0;
	
	public override void Init(Main inMain) {
		
		menuId = "DifficultyMenu";
		
		containerMinWidth = 122;
		
		headlineString = inMain.gameText.GetString("selectDifficulty");
		
		// Preselects the second entry before base.Init builds the list.
		sf = 1;
		
		se = new string[4];
		se[0] = inMain.gameText.GetString("difficulty0");
		se[1] = inMain.gameText.GetString("difficulty1");
		se[2] = inMain.gameText.GetString("difficulty2");
		se[3] = inMain.gameText.GetString("difficulty3");
		
		// base.Init must run before selectionObjects and content are used below.
		base.Init(inMain);
		
		insaneLocked = (main.gameData.gameCompletion == 0);
		if (insaneLocked) {
			selectionObjects[3].SetAlpha(0.5f);
		}
		
		overlay = new SpriteObject(main, "DifficultyOverlay", null, 0, 0, content.transform, "Menu", 1, 1.0f, 1.0f, true);
		overlaySprites = Resources.LoadAll<Sprite>("Menu/DifficultyOverlay");
		
		description = new SpriteObject(main, "DifficultyDescription", null, 0, 0, content.transform, "Menu", 2, 1.0f, 1.0f, true);
		
		// Called after overlay and description exist, because UpdateList returns early while
		// overlay is null.
		UpdateList();
		
		// Captured so the shake is applied as an offset from it and Kill can restore it.
		backgroundStartPos = mainMenu.go.transform.position;
		
		snd.AddLevelClip("DifficultyNormal", "Audio/Gui/Gui/DifficultyNormal");
		snd.AddLevelClip("DifficultyHard", "Audio/Gui/Gui/DifficultyHard");
		snd.AddLevelClip("DifficultyBadass", "Audio/Gui/Gui/DifficultyBadass"); 
		main.loadManager.StartLoadLevelClipBundles();
	}
	
	public override void UpdateList() {
		
		base.UpdateList();
		
		if (overlay == null) return;
		
		if (sf <= 0) {
			overlay.SetSprite(null);
		} else {
			// sf 1 to 3 use overlay sprites 0 to 2, clamped to the loaded count; sf 0 shows no
			// overlay.
			overlay.SetSprite(overlaySprites[Mathf.Clamp(sf - 1, 0, overlaySprites.Length - 1)]);
		}
		
		if (sf < 0) {
			description.SetSprite(null);
		} else {
			// The text key is "difficultyDescription" plus sf, placed 25 units below the last
			// entry.
			description.SetSprite(gfx.GetSmallTextSpriteSplit(main.gameText.GetString("difficultyDescription" + sf), 0, "center", "default", "top", true, 5));
			description.SetPosY(-selectionObjects[selectionObjects.Length - 1].GetTransform().transform.localPosition.y + 25); 
		}
		
	}
	
	public override bool ShowSelection() { 
		return true;
	}
	
	public override bool ClickDown(int player) {
		if (InputDenied(player)) {
			return false;
		}
		// With a single entry there is nothing to move to.
		if (menuLength == 1) return false;
		
		// Select only runs when the move succeeds, so the clip and shake follow real changes.
		if (MoveSelection(menuWidth)) {
			Select();
			return true;
		}
		return false;
	}
	
	public override bool ClickUp(int player) {
		if (InputDenied(player)) {
			return false;
		}
		if (menuLength == 1) return false;
		
		if (MoveSelection(-menuWidth)) {
			Select();
			return true;		
		}
		return false;
	}
	
	/// <summary>
	/// Set when a drag changed the selection, so lifting that touch is swallowed instead of
	/// confirming the new entry.
	/// </summary>
	bool touchSelectBlock = false;
	
	public override bool TouchMove(Touch touch) {
		int prevSf = sf;
		bool ret = base.TouchMove(touch);
		
		if (sf != prevSf) {
			touchSelectBlock = true;
			Select();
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
	
	public void Select() {
		AudioClip clip = null;
		
		switch (sf) {
			case (0): { 
				if (snd.audioClips.ContainsKey(mainMenu.selectSound)) {
					clip = snd.audioClips[mainMenu.selectSound]; 
				}
				break;
			}
			case (1): {
				if (snd.levelClips.ContainsKey("DifficultyNormal")) {
					clip = snd.levelClips["DifficultyNormal"]; 
				}
				shakeTime = 15;
				break;
			}
			case (2): {
				if (snd.levelClips.ContainsKey("DifficultyHard")) {
					clip = snd.levelClips["DifficultyHard"]; 
				}
				shakeTime = 20;
				break;
			}
			case (3): {
				if (snd.levelClips.ContainsKey("DifficultyBadass")) {
					clip = snd.levelClips["DifficultyBadass"]; 		
				}
				shakeTime = 25;
				break;
			}
			default: {
				if (snd.audioClips.ContainsKey(mainMenu.selectSound)) {
					clip = snd.audioClips[mainMenu.selectSound]; 
				}
				break;
			}
		}
		
		if (clip != null) {
			
			// The clip still playing is handed to fadeSource, and an older fading source is
			// returned at once, so at most two clips play together.
			if (source != null) {
				if (fadeSource != null) {
					snd.ReturnMenuLoop(fadeSource);
				}
				
				fadeSourceTime = 0;
				fadeSource = source;
			}
			source = snd.GetMenuAudioSource();
			source.clip = clip;
			source.Play();

		}
		
	}
	
	public override void Update(bool inUpdateControls) {
		
		if (shakeTime > 0) {
			// A start of 20 keeps the amplitude at full until shakeTime drops below 5, after which
			// it scales down by shakeTime/5.
			shakePos += shakeTime;
			
			shakeTime--;
			if (shakeTime == 0) {
				shakePos = 0;	
			}
		}
		 
		// The offset reaches up to 4 units sideways and 1 unit vertically with slightly different
		// periods, scaled by gfx.myRes; with shakeTime 0 it is zero.
		mainMenu.go.transform.position = backgroundStartPos + (new Vector3(Mathf.Sin(shakePos / 15.6f) * 4 * Mathf.Min(shakeTime / 5f, 1.0f), Mathf.Sin((shakePos - 5) / 14.0f) * Mathf.Min(shakeTime / 5f, 1.0f), 0f) * (float)gfx.myRes);
		
		
		if (source != null) {
			if (!source.isPlaying) {
				snd.ReturnMenuLoop(source);
				source = null;
			}
		}
		
		if (fadeSource != null) {
			fadeSourceTime++;
			// Volume falls linearly, to 0.5 after 15 frames, and the source is returned at frame
			// 30 or earlier if it stops.
			fadeSource.volume = (1f - ((float)fadeSourceTime / 30f));
			if (!fadeSource.isPlaying || fadeSourceTime == 30) {
				snd.ReturnMenuLoop(fadeSource);
				fadeSource = null;	
			}
		}
		
	}
	
	public override bool ClickStart(int player, int button) {
		if (InputDenied(player)) {
			return false;
		}
		if (button != 0) return false;
		
		// The last entry is the locked one; confirming it only shows the message and keeps this
		// menu open.
		if ((sf == se.Length - 1) && insaneLocked) {
			mainMenu.AddSubMenu(new MessageMenu("", main.gameText.GetString("insaneLocked").Split('\n'), 1));
			return true;
		}
		
		main.gameData.Difficulty = sf;
		
		mainMenu.StartChoosePlayerMenu(menuId);	
		return true;
	}
	
	public override bool ClickBack(int player) {
		if (InputDenied(player)) {
			return false;
		}
		
		// Goes to the game mode menu when there are no save slots, otherwise to the slot menu.
		if (main.gameData.saveSlots.Count == 0) {
			mainMenu.StartGameModeMenu();
		} else {
			mainMenu.StartSlotMenu();
		}
		
		return true;
	}
    public override void Kill() {
		
		mainMenu.go.transform.position = backgroundStartPos;
				
		if (source != null) {
			snd.ReturnMenuLoop(source);
			source = null;
		}
		
		if (fadeSource != null) {
			snd.ReturnMenuLoop(fadeSource);
			source = null;
		}
		
		if (overlay != null) {
			overlay.Kill();
			overlay = null;
		}
		
		if (description != null) {
			description.Kill();
			description = null;
		}

		base.Kill();
	}
}
