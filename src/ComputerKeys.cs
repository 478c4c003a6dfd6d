/*
 * Drives six on-screen key sprites (left, right, up, down, back, enter) for a computer screen.
 * Each Clicked or Released call swaps the key's graphic and plays a menu click sound.
 * SetActiveKeys sets the active flags that those calls read, and it reads the public pressed flags
 * so that a held key stays visible even while it is being deactivated. In arcade mode the
 * constructor clears every key graphic and every later sprite swap is skipped, so only sounds,
 * visibility and the pressed flags change. Kill releases the sprites and drops the shared
 * references, so call it last.
 */
using UnityEngine;

public class ComputerKeys {
	Main main;
	Gfx gfx;
	Snd snd;
	ComputerMap computerMap;
	
	public SpriteObject leftKey;
	public SpriteObject rightKey;
	public SpriteObject upKey;
	public SpriteObject downKey;
	public SpriteObject backKey;
	public SpriteObject enterKey;
	/// <summary>
	/// Shared sprite sheet from the map, indexed by fixed frames: left 4/8, right 5/9, up 181/182,
	/// back 12/16, enter 3 up and 7 down with 187 when inactive, down 183 up and 184 down with 186
	/// when inactive.
	/// </summary>
	Sprite[] sprites;
	bool leftActive;
	bool rightActive;
	bool backActive;
	bool upActive;
	bool downActive;
	bool enterActive;
	public bool leftPressed;
	public bool rightPressed;
	public bool upPressed;
	public bool downPressed;
	public bool backPressed;
	public bool enterPressed;
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="inMain">In main.</param>
	public ComputerKeys (Main inMain, ComputerMap inComputerMap) {
		main = inMain;
		gfx = main.gfx;
		snd = main.snd;
		computerMap = inComputerMap;
		sprites = computerMap.sprites;
		Transform ts = computerMap.scene.transform;
		
		// make our sprite objects
		leftKey = new SpriteObject(main, "leftKey", sprites[4], 502, 246, ts, "Menu", 63, 1f, 1f, false);
		rightKey = new SpriteObject(main, "rightKey", sprites[5], 546, 246, ts, "Menu", 61, 1f, 1f, false);
		upKey = new SpriteObject(main, "upKey", sprites[181], 522, 234, ts, "Menu", 60, 1f, 1f, false);
		downKey = new SpriteObject(main, "downKey", sprites[186], 524, 246, ts, "Menu", 62, 1f, 1f, true);
		backKey = new SpriteObject(main, "backKey", sprites[12], 563, 234, ts, "Menu", 59, 1f, 1f, false);
		enterKey = new SpriteObject(main, "enterKey", sprites[3], 567, 246, ts, "Menu", 60, 1f, 1f, true);
		// Arcade mode blanks all six keys here, and every later SetSprite in this class is guarded
		// by the same check.
		if (computerMap.arcade) {
			leftKey.SetSprite(null);
			rightKey.SetSprite(null);
			upKey.SetSprite(null);
			downKey.SetSprite(null);
			backKey.SetSprite(null);
			enterKey.SetSprite(null);
		}
	}
	
	/// <summary>
	/// Kill this instance.
	/// </summary>
	public void Kill () {
		// Only leftKey is tested because all six are created together in the constructor; a second
		// Kill skips the sprite teardown.
		if (leftKey != null) {
			leftKey.Kill();
			leftKey = null;
			
			rightKey.Kill();
			rightKey = null;

			upKey.Kill();
			upKey = null;

			downKey.Kill();
			downKey = null;
			
			backKey.Kill();
			backKey = null;

			enterKey.Kill();
			enterKey = null;
		}
		main = null;
		gfx = null;
		snd = null;
		computerMap = null;
	}
	
	/// <summary>
	/// Play the button down sound
	/// </summary>
	void PlayButtonDown () {
		snd.PlayMenuSound("button-down", 1);
	}
	
	/// <summary>
	/// Play the button up sound
	/// </summary>
	void PlayButtonUp () {
		snd.PlayMenuSound("button-up", 1);
	}
	
	/// <summary>
	/// Lefts the clicked.
	/// </summary>
	public void LeftClicked () {
		leftPressed = true;
		if (!computerMap.arcade) {
			leftKey.SetSprite(sprites[8]);
		}
		if (leftActive) {
			PlayButtonDown();
		}
	}
	
	/// <summary>
	/// Lefts the released.
	/// </summary>
	public void LeftReleased () {
		leftPressed = false;
		if (!computerMap.arcade) {
			leftKey.SetSprite(sprites[4]);
		}
		if (leftActive) {
			PlayButtonUp();
		}
		// Visibility is applied on release, not on click. A key deactivated while held stays shown
		// until it is released, and then it hides here.
		leftKey.SetActive(leftActive);
	}

	/// <summary>
	/// Rights the clicked.
	/// </summary>
	public void RightClicked () {
		rightPressed = true;
		if (!computerMap.arcade) {
			rightKey.SetSprite(sprites[9]);
		}
		if (rightActive) {
			PlayButtonDown();
		}
	}
	
	/// <summary>
	/// Rights the released.
	/// </summary>
	public void RightReleased () {
		rightPressed = false;
		if (!computerMap.arcade) {
			rightKey.SetSprite(sprites[5]);
		}
		if (rightActive) {
			PlayButtonUp();
		}
		rightKey.SetActive(rightActive);
	}

	/// <summary>
	/// Ups the clicked.
	/// </summary>
	public void UpClicked () {
		upPressed = true;
		if (!computerMap.arcade) {
			upKey.SetSprite(sprites[182]);
		}
		if (upActive) {
			PlayButtonDown();
		}
	}
	
	/// <summary>
	/// Ups the released.
	/// </summary>
	public void UpReleased () {
		upPressed = false;
		if (!computerMap.arcade) {
			upKey.SetSprite(sprites[181]);
		}
		if (upActive) {
			PlayButtonUp();
		}
		upKey.SetActive(upActive);
	}

	/// <summary>
	/// Downs the clicked.
	/// </summary>
	public void DownClicked () {
		downPressed = true;
		if (downActive) {
			PlayButtonDown();
			if (!computerMap.arcade) {
				downKey.SetSprite(sprites[184]);
			}
		} else {
			if (!computerMap.arcade) {
				downKey.SetSprite(sprites[186]);
			}
		}
	}
	
	/// <summary>
	/// down released.
	/// </summary>
	public void DownReleased () {
		downPressed = false;
		// The release acts only when the key shows pressed frame 184. After a click while the key
		// was inactive (frame 186), or in arcade mode (null sprite), only the flag is cleared. The
		// down key's visibility is never changed here.
		if (downKey.GetSprite() == sprites[184]) {
			if (downActive) {
				PlayButtonUp();
				if (!computerMap.arcade) {
					downKey.SetSprite(sprites[183]);
				}
			} else {
				if (!computerMap.arcade) {
					downKey.SetSprite(sprites[186]);
				}
			}
		}
	}
			
	/// <summary>
	/// Back clicked
	/// </summary>
	public void BackClicked () {
		backPressed = true;
		if (!computerMap.arcade) {
			backKey.SetSprite(sprites[16]);
		}
		if (!computerMap.arcade) {
			backKey.SetSprite(sprites[16]);
		}
		if (backActive) {
			PlayButtonDown();
		}
	}

	/// <summary>
	/// Back Released
	/// </summary>
	public void BackReleased () {
		backPressed = false;
		if (!computerMap.arcade) {
			backKey.SetSprite(sprites[12]);
		}
		if (backActive) {
			PlayButtonUp();
		}
		backKey.SetActive(backActive);
	}

	/// <summary>
	/// Enters the clicked.
	/// </summary>
	public void EnterClicked () {
		enterPressed = true;
		if (enterActive) {
			PlayButtonDown();
			if (!computerMap.arcade) {
				enterKey.SetSprite(sprites[7]);
			}
		} else {
			if (!computerMap.arcade) {
				enterKey.SetSprite(sprites[187]);
			}
		}
	}
	
	/// <summary>
	/// Enter released.
	/// </summary>
	public void EnterReleased () {
		enterPressed = false;
		// Same pattern as DownReleased: only pressed frame 7 triggers the sound and restores frame
		// 3. Otherwise the current graphic is left unchanged.
		if (enterKey.GetSprite() == sprites[7]) {
			if (enterActive) {
				PlayButtonUp();
				if (!computerMap.arcade) {
					enterKey.SetSprite(sprites[3]);
				}
			} else {
				if (!computerMap.arcade) {
					enterKey.SetSprite(sprites[187]);
				}
			}
		}
	}
	
	/// <summary>
	/// The argument is ignored. The call just replays a back release, restoring the back graphic
	/// and setting its visibility to backActive.
	/// </summary>
	public void SetExitButton (bool inVal) {
		BackReleased();
	}
	
	/// <summary>
	/// Inactivate the buttons
	/// </summary>
	public void InActivateKeys () {
		SetActiveKeys(false, false, false, false);
	}
	
	/// <summary>
	/// Set which keys are active
	/// </summary>
	public void SetActiveKeys (bool inLeft = true, bool inRight = true, bool inBack = true, bool inEnter = true, bool inUp = false, bool inDown = false) {
		// During the "brief" and "toBrief" statuses, interact buttons 0 and 1 are hidden whatever
		// the flags say.
		bool isBrief = computerMap.GetStatus() == "brief" || computerMap.GetStatus() == "toBrief";
		leftActive = inLeft;
		// A held key is kept visible. Its Released method later applies the new active flag.
		if (leftPressed) {
			leftKey.SetActive(true);
		} else {
			leftKey.SetActive(inLeft);
		}
		rightActive = inRight;
		if (rightPressed) {
			rightKey.SetActive(true);
		} else {
			rightKey.SetActive(inRight);
		}
		upActive = inUp;
		if (upPressed) {
			upKey.SetActive(true);
		} else {
			upKey.SetActive(inUp);
		}
		
		downActive = inDown;
		// The down key is never hidden by this method. When it is inactive and not held, it shows
		// frame 186; when it is active, it shows frame 183, or frame 184 if held.
		if (downActive && !computerMap.arcade) {
			if (downPressed) {
				// In arcade mode the down key keeps its blank graphic, like the other keys.
				downKey.SetSprite(sprites[184]);
			} else {
				downKey.SetSprite(sprites[183]);
			}
		} else {
			if (!downPressed && !computerMap.arcade) {
				downKey.SetSprite(sprites[186]);
			}
		}
		
		backActive = inBack;
		// Interact button 0 follows back and button 1 follows enter; button 2 is always hidden.
		// For example, SetActiveKeys(true, true, true, true) while the status is "brief" leaves
		// both buttons hidden.
		if (backActive && !isBrief) {
			computerMap.interactButtons[0].SetActive(true);
		} else {
			computerMap.interactButtons[0].SetActive(false);
		}
		if (backPressed) {
			backKey.SetActive(true);
		} else {
			backKey.SetActive(inBack);
		}
		enterActive = inEnter;
		if (enterActive && !isBrief) {
			computerMap.interactButtons[1].SetActive(true);
		} else {
			computerMap.interactButtons[1].SetActive(false);
		}
		computerMap.interactButtons[2].SetActive(false);
		// Enter, like down, keeps its visibility. When it is inactive but held, it keeps its
		// current frame until EnterReleased, which restores 187 if the key showed frame 7.
		if (enterActive) {
			if (enterPressed) {
				if (!computerMap.arcade) {
					enterKey.SetSprite(sprites[7]);
				}
			} else {
				if (!computerMap.arcade) {
					enterKey.SetSprite(sprites[3]);
				}
			}
		} else {
			if (!computerMap.arcade && !enterPressed) {
				enterKey.SetSprite(sprites[187]);
			}
		}
	}
}
