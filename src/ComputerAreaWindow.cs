/*
 * Runs the small info window for one area on the computer map, with two layouts picked by
 * computerMap.arcade. Start builds the child sprites once, and Show fills them for a chosen area
 * and arms the animation. FrameEvent must then be called every frame. In story mode it plays a
 * short noise animation and then reveals the gang name, location and completion. In arcade mode it
 * sets up the gang title and highscore prompt once, blinks the difficulty text and fades the parts
 * in. Hide only deactivates the sprites, while Stop and Kill destroy them.
 */
using UnityEngine;

// Token: 0x02000075 RID: 117
public class ComputerAreaWindow
{
	// Token: 0x060004C4 RID: 1220 RVA: 0x000432C4 File Offset: 0x000414C4
	public ComputerAreaWindow(Main inMain, ComputerMap inComputerMap)
	{
		// Only references are stored here; no sprites exist until Start is called.
		this.main = inMain;
		this.gfx = this.main.gfx;
		this.snd = this.main.snd;
		this.computerMap = inComputerMap;
		this.sprites = this.computerMap.sprites;
		this.parent = this.computerMap.screen.transform;
		// Read as (frame, duration) pairs: the even entry indexes into frames and the odd entry is
		// how many FrameEvent calls that frame stays up.
		this.anims = new int[]
		{
			0,
			1,
			1,
			2,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			2,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			1,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			1,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			1,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			2,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			1,
			2,
			1,
			3,
			2,
			0,
			1,
			1,
			1,
			2,
			1,
			3,
			2
		};
		// Counts pairs rather than entries: 64 values give 32 pairs.
		this.animLength = this.anims.Length / 2;
		// Sprite indices for the noise overlay, chosen by the first value of each anims pair.
		this.frames = new int[]
		{
			47,
			48,
			49,
			50
		};
	}

	// Token: 0x060004C5 RID: 1221 RVA: 0x000433E0 File Offset: 0x000415E0
	public void Start()
	{
		// For Chinese and Japanese text, the location and completion rows move 4 pixels lower (18
		// and 27 instead of 14 and 23).
		bool flag = this.main.gameText.language == "chinese" || this.main.gameText.language == "japanese";
		this.window = new SpriteObject(this.main, "window", null, 18, 29, this.parent, "Menu", 60, 1f, 1f, false);
		if (this.computerMap.arcade)
		{
			int num = 0;
			// The screen height is divided in integers before the float cast. For example, 480 / 2
			// gives 240.
			float num2 = (float)(this.gfx.screenHeight / this.gfx.maxRes);
			if (num2 < 270f)
			{
				// With 240, 270 - 4 = 266, which is capped to 18, so the window moves from y 29 to
				// 47.
				num = Mathf.Min((int)(270f - num2 / 60f), 18);
				this.window.SetPosY((float)(29 + num));
			}
			if (this.gfx.GetUsesIconography(1) == IconographyType.Touch)
			{
				// Added to any height offset already set, so the second SetPosY replaces the
				// first. For example, 18 + 10 places the window at y 57.
				num += 10;
				this.window.SetPosY((float)(29 + num));
			}
			this.line = new SpriteObject(this.main, "lineSeperator", this.sprites[185], 53, 10, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
			this.gang = new SpriteObject(this.main, "gangText", null, 100, 0, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
			this.location = new SpriteObject(this.main, "locationText", null, 100, (!flag) ? 14 : 18, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
			// Parented to the main menu rather than the window, and drawn above it at order 101.
			// The y value is half the screen height in pixels below the centre, plus 10.
			this.highscore = new SpriteObject(this.main, "ScoreText", null, 0, -this.gfx.screenHeight / (this.gfx.maxRes * 2) + 10, this.computerMap.mainMenu.go.transform, "Menu", 101, 1f, 1f, false);
		}
		else
		{
			this.image = new SpriteObject(this.main, "AreaImage", null, 0, 0, this.window.sprite.transform, "Menu", 61, 1f, 1f, false);
			this.noise = new SpriteObject(this.main, "SmalNoise", this.sprites[this.frames[0]], 0, 0, this.window.sprite.transform, "Menu", 62, 77f, 1f, false);
			this.gang = new SpriteObject(this.main, "gangText", null, 86, 0, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
			this.line = new SpriteObject(this.main, "lineSeperator", this.sprites[185], 86, 10, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
			this.location = new SpriteObject(this.main, "locationText", null, 86, (!flag) ? 14 : 18, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
			this.completion = new SpriteObject(this.main, "completionText", null, 86, (!flag) ? 23 : 27, this.window.sprite.transform, "Menu", 62, 1f, 1f, false);
		}
		// Both resets run in either layout, so the window stays inert until Show sets isOK.
		this.diffFlash = 0;
		this.isOK = false;
	}

	// Token: 0x060004C6 RID: 1222 RVA: 0x00043748 File Offset: 0x00041948
	public void ShowAreaHighScore()
	{
		string text = this.main.gameText.GetString("highscoreTitle");
		// The prompt ends with the current throw key or gamepad button. Touch instead gets a
		// ready-made button sprite and returns before the shared text path.
		if (this.gfx.GetUsesIconography(1) == IconographyType.Keyboard)
		{
			text = text + ": " + this.main.mainMenu.KeyCodeToString(this.main.keyboard.ThrowKey_p0);
		}
		else if (this.gfx.GetUsesIconography(1) == IconographyType.Touch)
		{
			this.highscore.SetSprite(this.gfx.GetSmallTouchButton(this.main.gameText.GetString("highscoreTitle")));
			// Places the button's centre half its height, converted by maxRes, plus 5 above the
			// lower screen edge, so its bottom sits about 5 pixels up.
			this.highscore.SetPos(0f, (float)(-this.gfx.screenHeight / (this.gfx.maxRes * 2)) + (this.highscore.renderer.bounds.size.y / this.gfx.maxRes / 2f + 5f));
			this.highscore.SetActive(true);
			return;
		}
		else
		{
			text = text + ": " + this.main.mainMenu.StringToButtonCode(this.main.gamepad.GetAssignedThrowButton(true, true));
		}
		int[] smallTextSize = this.gfx.GetSmallTextSize(text, 4, true);
		this.highscore.SetSprite(this.gfx.GetSmallTextSprite(text, 4, smallTextSize, true));
		// A negative half width centres the text horizontally. For example, a width of 60 gives x
		// = -30.
		this.highscore.SetPos((float)(-smallTextSize[0] / 2), (float)(-this.gfx.screenHeight / (this.gfx.maxRes * 2) + 10));
		this.highscore.SetActive(true);
	}

	// Token: 0x060004C7 RID: 1223 RVA: 0x00043988 File Offset: 0x00041B88
	public void Stop()
	{
		// Every part is destroyed and nulled, so a later Stop, Hide or Kill skips parts that are
		// already gone. Parts one layout never created are simply null.
		if (this.image != null)
		{
			this.image.Kill();
			this.image = null;
		}
		if (this.window != null)
		{
			this.window.Kill();
			this.window = null;
		}
		if (this.noise != null)
		{
			this.noise.Kill();
			this.noise = null;
		}
		if (this.gang != null)
		{
			this.gang.Kill();
			this.gang = null;
		}
		if (this.line != null)
		{
			this.line.Kill();
			this.line = null;
		}
		if (this.location != null)
		{
			this.location.Kill();
			this.location = null;
		}
		if (this.completion != null)
		{
			this.completion.Kill();
			this.completion = null;
		}
		if (this.highscore != null)
		{
			this.highscore.Kill();
			this.highscore = null;
		}
	}

	// Token: 0x060004C8 RID: 1224 RVA: 0x00043AA4 File Offset: 0x00041CA4
	public void Show(int inArea, bool inLocked)
	{
		this.locked = inLocked;
		this.area = inArea;
		// Requires Start to have run first, because window and the other parts are used without
		// null checks.
		this.window.SetActive(true);
		// Clears any gang name left from the area shown before, which is printed again once the
		// animation ends.
		this.gang.SetSprite(null);
		this.isOK = true;
		// animNr 0 with animTime 1 makes the next FrameEvent advance straight to the first pair it
		// uses. In arcade mode, animTime >= 0 instead tells DoArcadeFrameEvent to run its one-time
		// setup.
		this.animNr = 0;
		this.animTime = 1;
		if (this.computerMap.arcade)
		{
			string arcadeDifficultyString = this.GetArcadeDifficultyString();
			int[] smallTextSize = this.gfx.GetSmallTextSize(arcadeDifficultyString, 4, true);
			this.location.SetSprite(this.gfx.GetSmallTextSprite(arcadeDifficultyString, 4, null, true));
			// Centres the text on x 147 inside the window. For example, a width of 40 gives x 127.
			this.location.SetPosX((float)(147 - smallTextSize[0] / 2));
			this.diffFlash = 0;
		}
		else
		{
			this.noise.SetActive(true);
			this.snd.PlayMenuSound("InterferenceShort", 1f);
			// Window frames and area images are consecutive sprite runs indexed by area, starting
			// at 31 and 36.
			this.window.SetSprite(this.sprites[31 + inArea]);
			this.image.SetSprite(this.sprites[36 + inArea]);
			this.location.SetSprite(this.gfx.GetSmallTextSprite(this.main.gameText.GetString("turf-" + (inArea + 1)), 3, null, true));
			int num = 0;
			// Each level with a nonzero time adds 8 percent, plus 4 each for kills, survive and
			// stash, up to 20 per level. For example, one level with time and kills (12) and one
			// with time only (8) give 20%.
			for (int i = 0; i < this.main.gameData.areaData[inArea].levels.Count; i++)
			{
				LevelData levelData = this.main.gameData.areaData[inArea].levels[i];
				if (levelData.time != 0)
				{
					num += 8;
					if (levelData.kills)
					{
						num += 4;
					}
					if (levelData.survive)
					{
						num += 4;
					}
					if (levelData.stash)
					{
						num += 4;
					}
				}
			}
			// A total of 0 shows no text at all, rather than "0%".
			if (num != 0)
			{
				this.completion.SetSprite(this.gfx.GetSmallTextSprite(num + "% " + this.main.gameText.GetString("complete"), 5, null, true));
			}
			else
			{
				this.completion.SetSprite(null);
			}
		}
	}

	// Token: 0x060004C9 RID: 1225 RVA: 0x00043CD0 File Offset: 0x00041ED0
	private string GetArcadeDifficultyString()
	{
		// Uses a 1-based key: area 0 reads scoreSubheading1.
		return this.main.gameText.GetString("scoreSubheading" + (this.area + 1));
	}

	// Token: 0x060004CA RID: 1226 RVA: 0x00043D10 File Offset: 0x00041F10
	public void Hide()
	{
		if (this.window != null)
		{
			this.window.SetActive(false);
		}
		if (this.image != null)
		{
			this.image.SetActive(false);
		}
		if (this.noise != null)
		{
			this.noise.SetActive(false);
		}
		if (this.gang != null)
		{
			this.gang.SetActive(false);
		}
		if (this.line != null)
		{
			this.line.SetActive(false);
		}
		if (this.location != null)
		{
			this.location.SetActive(false);
		}
		if (this.completion != null)
		{
			this.completion.SetActive(false);
		}
		if (this.highscore != null)
		{
			this.highscore.SetActive(false);
		}
		if (this.computerMap.arcadeHeadline != null)
		{
			this.computerMap.arcadeHeadline.SetActive(false);
		}
		// Resetting the fade counter makes the next arcade Show fade in from zero again.
		this.arcadeFadeUp = 0;
		this.isOK = false;
	}

	// Token: 0x060004CB RID: 1227 RVA: 0x00043E08 File Offset: 0x00042008
	public bool FrameEvent()
	{
		// Returns true only while the story animation is running. It returns false when nothing is
		// shown or once the reveal has happened.
		if (!this.isOK)
		{
			return false;
		}
		if (this.computerMap.arcade)
		{
			return this.DoArcadeFrameEvent();
		}
		this.animTime--;
		if (this.animTime < 1)
		{
			// Steps three pairs at a time, so from Show it uses pairs 3, 6, ... 30, and the step
			// to 33 reaches animLength (32) and ends. The first pair used (3) shows frames[3] for
			// 2 calls.
			this.animNr += 3;
			if (this.animNr >= this.animLength)
			{
				// In this layout the area image stays hidden for a locked area, while the text
				// parts are still revealed.
				this.image.SetActive(!this.locked);
				this.gang.SetActive(true);
				string gangName = this.main.gameData.GetGangName(this.area);
				// Passes the gang name to computerMap.StartPrint, and isOK false stops further
				// FrameEvent work until the next Show.
				this.computerMap.StartPrint(this.gang, gangName, true);
				this.line.SetActive(true);
				this.location.SetActive(true);
				this.completion.SetActive(true);
				this.noise.SetActive(false);
				this.isOK = false;
				return false;
			}
			this.noise.SetSprite(this.sprites[this.frames[this.anims[this.animNr * 2]]]);
			this.animTime = this.anims[this.animNr * 2 + 1];
		}
		return true;
	}

	// Token: 0x060004CC RID: 1228 RVA: 0x00043F7C File Offset: 0x0004217C
	private bool DoArcadeFrameEvent()
	{
		// Show leaves animTime at 1, so this block runs on the first call only. Setting it to -1
		// stops it from repeating until the next Show.
		if (this.animTime >= 0)
		{
			this.animTime = -1;
			string text;
			switch (this.area)
			{
			case 0:
				text = "шальные куклы";  // Wild Dolls
				break;
			case 1:
				text = "бунтари";  // Rebels
				break;
			case 2:
				text = "торпеды";  // Torpedoes
				break;
			case 3:
				text = "первоклассные";  // First Class
				break;
			case 4:
				text = "бароны";  // Barons
				break;
			default:
				text = "not implimented area, " + this.area;
				break;
			}
			int[] textSize = this.gfx.GetTextSize(text, 2, true);
			this.gang.SetSprite(this.gfx.GetTextSprite(text, 2, null, true));
			// Centres the title on x 147, the same centre as the difficulty text.
			this.gang.SetPosX(147f - (float)textSize[0] / 2f);
			this.gang.SetActive(true);
			this.line.SetActive(true);
			this.location.SetActive(true);
			if (this.computerMap.arcadeHeadline != null)
			{
				this.computerMap.arcadeHeadline.SetActive(true);
			}
			this.ShowAreaHighScore();
		}
		this.diffFlash++;
		// Blinks in a 40-call cycle: the location is hidden at call 20 and shown again at call 40,
		// when the counter wraps to 0.
		if (this.diffFlash == 20)
		{
			if (this.location != null)
			{
				this.location.SetActive(false);
			}
		}
		else if (this.diffFlash >= 40)
		{
			this.diffFlash = 0;
			if (this.location != null)
			{
				this.location.SetActive(true);
			}
		}
		// Fades in over 10 calls, with alpha stepping 0.1, 0.2, ... 1.0, and then stays fully
		// visible.
		if (this.arcadeFadeUp < 10)
		{
			this.arcadeFadeUp++;
			this.gang.SetAlpha((float)this.arcadeFadeUp / 10f);
			this.line.SetAlpha((float)this.arcadeFadeUp / 10f);
			this.location.SetAlpha((float)this.arcadeFadeUp / 10f);
			this.highscore.SetAlpha((float)this.arcadeFadeUp / 10f);
			this.computerMap.arcadeHeadline.SetAlpha((float)this.arcadeFadeUp / 10f);
		}
		// isOK stays true from Show until Hide, so arcade mode keeps reporting activity every
		// frame.
		return this.isOK;
	}

	// Token: 0x060004CD RID: 1229 RVA: 0x000441D5 File Offset: 0x000423D5
	public void Kill()
	{
		// A null window means Stop has already run, so only the arrays are released here.
		if (this.window != null)
		{
			this.Stop();
		}
		this.anims = null;
		this.frames = null;
		this.sprites = null;
	}

	// Token: 0x04000548 RID: 1352
	private Main main;

	// Token: 0x04000549 RID: 1353
	private ComputerMap computerMap;

	// Token: 0x0400054A RID: 1354
	private Gfx gfx;

	// Token: 0x0400054B RID: 1355
	private Snd snd;

	// Token: 0x0400054C RID: 1356
	private SpriteObject window;

	// Token: 0x0400054D RID: 1357
	private SpriteObject image;

	// Token: 0x0400054E RID: 1358
	private SpriteObject noise;

	// Token: 0x0400054F RID: 1359
	private SpriteObject gang;

	// Token: 0x04000550 RID: 1360
	private SpriteObject line;

	// Token: 0x04000551 RID: 1361
	private SpriteObject location;

	// Token: 0x04000552 RID: 1362
	private SpriteObject completion;

	// Token: 0x04000553 RID: 1363
	private SpriteObject highscore;

	// Token: 0x04000554 RID: 1364
	private Sprite[] sprites;

	// Token: 0x04000555 RID: 1365
	private Transform parent;

	// Token: 0x04000556 RID: 1366
	private int animTime;

	// Token: 0x04000557 RID: 1367
	private int animNr;

	// Token: 0x04000558 RID: 1368
	private int[] anims;

	// Token: 0x04000559 RID: 1369
	private int animLength;

	// Token: 0x0400055A RID: 1370
	private int[] frames;

	// Token: 0x0400055B RID: 1371
	private bool isOK;

	// Token: 0x0400055C RID: 1372
	private bool locked;

	// Token: 0x0400055D RID: 1373
	private int area;

	// Token: 0x0400055E RID: 1374
	private int diffFlash;

	// Token: 0x0400055F RID: 1375
	private int arcadeFadeUp;
}
