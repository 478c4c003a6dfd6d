/*
 * Plays a looping frame table on its own SpriteObject. A plain table holds pairs of sprite index
 * and duration; a move table holds groups of four, adding x and y offsets, with x mirrored by dir.
 * Sprite −1 hides the sprite, −2 ends playback when FrameEvent returns false, and values above
 * 10000 play an effect and are skipped. A duration of 1000 holds the frame forever. A wait count
 * can delay and hide the start.
 */
using UnityEngine;

public class SubAnimLoop {
	
	private Main main;
	private Gfx gfx;
	public SpriteObject so;
	private Sprite[] frames;
	private int frameLength;
	private string status;
	private int[] animArray;
	private int time;
	private float x;
	private float y;
	private int dir;
	private int waitTime;
	private bool firstTime;
	private bool useTint;
	
	public SubAnimLoop(Main inMain, string inName = "subAnimLoop") {
		main = inMain;
		gfx = main.gfx;
		so = new SpriteObject(main, inName);
	}
	
	public void Kill() {
		Clear();
	}
	
	public void Clear() {
		if (useTint) {
			gfx.ClearTint(so.renderer);
			useTint = false;
		}
		frames = null;
		animArray = null;
		so.Clear();
		status = "idle";
	}
	
	public void Start(int[] inAnimArray, Sprite[] inFrames, float inX, float inY, string inLayerName, int inLayerOrder = 0, bool inMove = false, int inDir = 1, int inWait = 0, int inSorting = 0, bool inFirstTime = true, bool inUseTint = false) {
		animArray = inAnimArray;
		frames = inFrames;
		waitTime = inWait;
		time = 0;
		firstTime = inFirstTime;
		useTint = inUseTint;
		x = inX;
		y = inY;
		dir = inDir;
		so.Start(x, y, 0, 0, 0, inLayerName, 0, 0, 0, 4);
		so.SetDir(dir);
		// −1 means the first advance shows entry 0.
		so.animNr = -1;
		if (inSorting != 0) {
			so.SetSortingOrder(inSorting);
		}
		if (waitTime > 0) {
			so.SetActive(false);
		}
		if (inMove) {
			status = "moveanim";
			frameLength = animArray.Length / 4;
		} else {
			status = "anim";
			frameLength = animArray.Length / 2;
		}
		if (useTint) {
			gfx.SetNormalTintColor(so.renderer);
			main.game.SetTint(so.renderer, main.game.GetTint(x, y));
		}
		if (!firstTime) {
			// When not the first time and the table ends on a held entry, starting from the
			// second-to-last entry makes the first advance land on the held last frame: {3, 5, 4,
			// 1000} shows sprite 4 at once.
			if ((inMove && animArray[animArray.Length - 3] == 1000) || (!inMove && animArray[animArray.Length - 1] == 1000)) {
				so.animNr = frameLength - 2;
			}
		}
	}
	
	public bool FrameEvent() {
		// During the wait the sprite stays hidden; it reappears on the frame the count reaches 0,
		// and animation runs on that same frame.
		if (waitTime > 0) {
			waitTime--;
			if (waitTime == 0) {
				so.SetActive(true);	
			} else {
				return true;
			}
		}
		if (status == "anim") {
			time++;
			if (time >= so.animTime && so.animTime != 1000) {
				time = 0;
				so.animNr++;
				if (so.animNr >= frameLength) {
					so.animNr = 0;
				}
				int spriteNr = animArray[so.animNr * 2];
				// Consecutive effect entries are all played before a sprite entry is shown.
				while (spriteNr > 10000) {
					// Effect
					main.game.flyingObjects.PlayEffectFromAnim(spriteNr, x, y, firstTime);
					so.animNr++;
					if (so.animNr >= frameLength) {
						so.animNr = 0;
					}
					spriteNr = animArray[so.animNr * 2];
				}
				so.animTime = animArray[so.animNr * 2 + 1];
				if (spriteNr == -1) {
					so.SetSprite(null);
				} else if (spriteNr == -2) {
					// DIE
					return false;
				} else {
					so.SetSprite(frames[spriteNr]);
				}
			}
		} else if (status == "moveanim") {
			time++;
			if (time >= so.animTime && so.animTime != 1000) {
				time = 0;
				so.animNr++;
				if (so.animNr >= frameLength) {
					so.animNr = 0;
				}
				int spriteNr = animArray[so.animNr * 4];
				// In move mode, a single effect entry is skipped per advance.
				if (spriteNr > 10000) {
					// Effect
					main.game.flyingObjects.PlayEffectFromAnim(spriteNr, x, y, firstTime);
					so.animNr++;
					if (so.animNr >= frameLength) {
						so.animNr = 0;
					}
					spriteNr = animArray[so.animNr * 4];
				}
				so.animTime = animArray[so.animNr * 4 + 1];
				if (spriteNr == -1) {
					so.SetSprite(null);
				} else if (spriteNr == -2) {
					// DIE
					return false;
				} else {
					so.SetSprite(frames[spriteNr]);
					so.SetPos(x + animArray[so.animNr * 4 + 2] * dir, y + animArray[so.animNr * 4 + 3]);
				}
			}
		}
		return true;
	}
	
	public void SetAnimNr(int inAnimNr) {
		// Wraps out-of-range indices; frameLength 5 and inAnimNr 7 gives entry 2. Setting one
		// below the target with animTime 0 makes the FrameEvent call advance straight to it.
		if (inAnimNr >= frameLength) {
			inAnimNr = inAnimNr % frameLength;
		}
		so.animNr = inAnimNr - 1;
		so.animTime = 0;
		FrameEvent();
	}
	
	public void SetAnimArray(int[] inAnimArray) {
		animArray = inAnimArray;
		// Keeps the current mode and restarts the new table from its first entry.
		frameLength = status == "moveanim" ? animArray.Length / 4 : animArray.Length / 2;
		time = 0;
		so.animTime = 0;
		so.animNr = -1;
		FrameEvent();
	}

}
