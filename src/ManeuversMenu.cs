/*
 * Shows a twelve-page illustrated help screen that the player pages through with left and right
 * input or with on-screen touch arrows. Init builds a parent sprite holding a background, seven
 * content slots and two arrows, loads the page backgrounds and a character-specific sprite set,
 * then calls SetFrame(0) to fill the first page. Every page change, and every iconography change
 * for player 0 or 1, reruns SetFrame. SetFrame pulls localized text, swaps input placeholders
 * through ConvertKeyCodes and places that page's pictures. Leaving goes through ClickBack, which
 * either resumes the parent menu or completes the main menu's resume.
 */
using System;
using UnityEngine;

public class ManeuversMenu : MenuPage
{
	/// <summary>
	/// Current page, 0 to 11; the counter shows frame + 1 out of 12, and the arrows hide at either
	/// end.
	/// </summary>
	private int frame;
	/// <summary>
	/// Indexed by frame, so the HelpBackgrounds folder must hold at least 12 sprites.
	/// </summary>
	private Sprite[] backgrounds;
	/// <summary>
	/// Character-specific pictures; SetFrame reads indices up to 16, so each Help folder needs at
	/// least 17 sprites.
	/// </summary>
	private Sprite[] sprites;
	private SpriteObject parent;
	private SpriteObject background;
	/// <summary>
	/// Slots 0 to 3 hold the body text, title, description and page counter on every page; slots 4
	/// to 6 hold up to three pictures that only some pages use.
	/// </summary>
	private SpriteObject[] objects;
	/// <summary>
	/// Left and right paging arrows; each arrow's version stores the fingerId of the touch holding
	/// it, or -1 when no touch holds it.
	/// </summary>
	private SpriteObject[] arrows;
	/// <summary>
	/// True when opened from another menu, so Back resumes that menu; false shows a 'got it' option
	/// that stays hidden for the first 60 updates.
	/// </summary>
	private bool submenu;

	public ManeuversMenu(bool inSubMenu = true)
	{
		submenu = inSubMenu;
	}

	public override void Init(Main inMain)
	{
		menuId = "ManeuversMenu";
		outlineEnabled = true;
		headlineString = inMain.gameText.GetString("maneuvers");
		// There is only one option, so sf can only be 0, which is also se.Length - 1, the index
		// ClickStart checks.
		se = new string[]{ submenu ? inMain.gameText.GetString("back") : inMain.gameText.GetString("gotIt") };
		menuMinWidth = 300;
		menuMinHeight = 207;
		
		// The settings above are assigned before the base page is initialized; the code below uses
		// content, headline, selectionObjects and mainMenu from the base page.
		base.Init(inMain);

		parent = new SpriteObject(main, "HowToParent", null, 0, 13, content.transform, "Menu", 30 + orderOffset, 1.0f, 1.0f, true);
		background = new SpriteObject(main, "HowToBackground", null, 0, 0, parent.GetTransform(), "Menu", 30 + orderOffset, 1.0f, 1.0f, true);
		objects = new SpriteObject[7];
		for (int i = 0; i < objects.Length; i ++)
		{
			// Sorting order drops by one per slot, so slot 0 draws above slot 6.
			objects[i] = new SpriteObject(main, "HowToObject", null, 0, 0, parent.GetTransform(), "Menu", 40 + orderOffset - i, 1.0f, 1.0f);
		}
		arrows = new SpriteObject[2]{new SpriteObject(main, "leftHowToArrow", mainMenu.hudSprites[87], -107, 0, parent.GetTransform(), "Menu", 40 + orderOffset, 1.0f, 1.0f),
		new SpriteObject(main, "rightHowToArrow", mainMenu.hudSprites[88], 107, 0, parent.GetTransform(), "Menu", 40 + orderOffset, 1.0f, 1.0f)};

		// -1 marks each arrow as not held; SetFrame and TouchMove read it to choose between the
		// held and the plain touch sprite.
		arrows[0].version = -1;
		arrows[1].version = -1;

		backgrounds = Resources.LoadAll<Sprite>("Menu/HelpBackgrounds");
		// With no character chosen the SawJaw set is used; otherwise the folder name is Help plus
		// the enum name.
		if (main.gameData.player1Character == Character.None)
		{
			sprites = Resources.LoadAll<Sprite>("Menu/HelpSawJaw");   
		}
		else
		{
			sprites = Resources.LoadAll<Sprite>("Menu/Help" + main.gameData.player1Character.ToString());    
		}

		SetFrame(0);

		headline.SetPosY(headline.y - 10.0f);
		selectionObjects[0].SetPosY(120.0f);

		UpdateList();

		// Outside a submenu the option and the selector skull start hidden, and status 'wait' lets
		// Update reveal them after 60 ticks.
		if (!submenu)
		{
			selectionObjects[0].SetActive(false);
			mainMenu.selectorSkull.SetActive(false);
			status = "wait";
		}
	}

	/// <summary>
	/// Maps page number frame + 1 (1 to 12) to the key suffix of its text: 1 to 5 stay the same, 6
	/// and 7 become 11 and 12, and 8 to 12 become 6 to 10. For example frame 6 gives 7, which maps
	/// to 12, so that page reads howTo12, howToTitle12 and howToDesc12.
	/// </summary>
	public int GetTextIndex(int inI)
	{
		if (inI > 7)
		{
			return inI - 2;
		}
		else if (inI > 5)
		{
			return inI + 5;
		}
		else
		{
			return inI;   
		}
	}

	public void SetFrame(int inFrame)
	{
		frame = inFrame;
		background.SetSprite(backgrounds[frame]);
		background.SetRotation(frame == 5 || frame == 6 ? 270 : 0);
		// Picture slots are cleared first so that a page using fewer pictures than the previous
		// one leaves none behind; the switch below re-enables only its own.
		for (int i = 4; i < objects.Length; i ++)
		{
			objects[i].SetActive(false);
		}


		objects[0].SetActive(true);
		objects[1].SetActive(true);
		objects[2].SetActive(true);
		objects[3].SetActive(true);
		// On touch an arrow keeps its held look across a redraw while a finger still holds it;
		// other input types always get the plain arrow sprites.
		if (gfx.GetUsesIconography(1) == IconographyType.Touch)
		{
			arrows[0].SetSprite(mainMenu.hudSprites[arrows[0].version == -1 ? 113 : 115]);
			arrows[1].SetSprite(mainMenu.hudSprites[arrows[1].version == -1 ? 114 : 116]);
		}
		else
		{
			arrows[0].SetSprite(mainMenu.hudSprites[87]);
			arrows[1].SetSprite(mainMenu.hudSprites[88]);
		}
		// Hiding the left arrow on page 0 and the right arrow on page 11 matches ClickLeft and
		// ClickRight, which stop paging there.
		arrows[0].SetActive(frame > 0);
		arrows[1].SetActive(frame < 11);

		string text = main.gameText.GetString("howTo" + GetTextIndex(frame + 1));
		// For text index 6 on touch, #B# is rewritten before ConvertKeyCodes runs, so that
		// method's touch replacement for #B# no longer applies to this page.
		if (GetTextIndex(frame + 1) == 6 && main.gfx.GetUsesIconography(1) == IconographyType.Touch)
		{
			text = text.Replace("#B#", "#bF#");
		}
		text = ConvertKeyCodes(text);
		int[] size = gfx.GetSmallTextSize(text, 0, true);
		objects[0].SetSprite(gfx.GetSmallTextSprite(text, 4, size, true));
		// Subtracting half the measured width centers the text on x = 0; for example a
		// 120-pixel-wide sprite is placed at x = -60.
		objects[0].SetPos(-size[0] / 2, -31.0f);

		text = main.gameText.GetString("howToTitle" + GetTextIndex(frame + 1));
		size = gfx.GetTextSize(text, 0, true);
		objects[1].SetSprite(gfx.GetTextSprite(text, 0, size, true));
		objects[1].SetPos(-size[0] / 2, 50.0f);

		objects[2].SetSprite(gfx.GetSmallTextSpriteSplit(main.gameText.GetString("howToDesc" + GetTextIndex(frame + 1)), 0, "center", "default", "top", true, 5));
		objects[2].SetPos(0.0f, 66.0f);

		text = (frame + 1).ToString() + "/12";
		size = gfx.GetSmallTextSize(text, 0, true);
		objects[3].SetSprite(gfx.GetSmallTextSprite(text, 2, size, true));
		// Right-aligns the counter, so its right edge stays at x = 95 however wide the text is.
		objects[3].SetPos(95 - size[0], -41.0f);


		// Each page turns on its own picture slots with fixed offsets and sprites; the sprite
		// indices are not in page order, and sprites[0] is reused on pages 0, 2 and 7.
		switch (frame)
		{
			case 0:
				objects[4].SetActive(true);
				objects[4].SetPos(-44.0f, -11.0f);
				objects[4].SetSprite(sprites[0]);
				objects[5].SetActive(true);
				objects[5].SetPos(8.0f, -20.0f);
				objects[5].SetSprite(sprites[1]);
				break;
			case 1:
				objects[4].SetActive(true);
				objects[4].SetPos(-7.0f, -16.0f);
				objects[4].SetSprite(sprites[2]);
				break;
			case 2:
				objects[4].SetActive(true);
				objects[4].SetPos(-72.0f, -11.0f);
				objects[4].SetSprite(sprites[0]);
				objects[5].SetActive(true);
				objects[5].SetPos(-34.0f, -5.0f);
				objects[5].SetSprite(sprites[4]);
				objects[6].SetActive(true);
				objects[6].SetPos(8.0f, -3.0f);
				objects[6].SetSprite(sprites[5]);
				break;
			case 3: 
				objects[4].SetActive(true);
				objects[4].SetPos(-28.0f, -4.0f);
				objects[4].SetSprite(sprites[6]);
				break;
			case 4:
				objects[4].SetActive(true);
				objects[4].SetPos(-49.0f, -12.0f);
				objects[4].SetSprite(sprites[13]);
				objects[5].SetActive(true);
				objects[5].SetPos(-4.0f, -12.0f);
				objects[5].SetSprite(sprites[10]);
				break;
			case 5:
				objects[4].SetActive(true);
				objects[4].SetPos(-40.0f, 3.0f);
				objects[4].SetSprite(sprites[15]);
				break;
			case 6:
				objects[4].SetActive(true);
				objects[4].SetPos(-19.0f, -42.0f);
				objects[4].SetSprite(sprites[16]);
				break;
			case 7:
				objects[4].SetActive(true);
				objects[4].SetPos(-57.0f, -11.0f);
				objects[4].SetSprite(sprites[0]);
				objects[5].SetActive(true);
				objects[5].SetPos(25, -12.0f);
				objects[5].SetSprite(sprites[11]);
				break;
			case 8:
				objects[4].SetActive(true);
				objects[4].SetPos(-79.0f, -13.0f);
				objects[4].SetSprite(sprites[3]);
				objects[5].SetActive(true);
				objects[5].SetPos(-26.0f, -8.0f);
				objects[5].SetSprite(sprites[7]);
				objects[6].SetActive(true);
				objects[6].SetPos(40.0f, -12.0f);
				objects[6].SetSprite(sprites[8]);
				break;
			case 9:
				objects[4].SetActive(true);
				objects[4].SetPos(-69.0f, -12.0f);
				objects[4].SetSprite(sprites[14]);
				break;
			case 10:
				objects[4].SetActive(true);
				objects[4].SetPos(-32.0f, -14.0f);
				objects[4].SetSprite(sprites[9]);
				break;
			case 11:
				objects[4].SetActive(true);
				objects[4].SetPos(-67.0f, -12.0f);
				objects[4].SetSprite(sprites[12]);
				break;
		}
	}

	/// <summary>
	/// Replaces the placeholders #U#, #N#, #R#, #L#, #A#, #B#, #C#, #D# and #E# with symbols for
	/// player 1's current input type. Keyboard gets the names of player 0's bound keys, touch gets
	/// fixed #b..# tokens, and any other type gets gamepad button codes built from the assigned
	/// buttons. On touch the token for #D# also depends on the chosen character.
	/// </summary>
	public string ConvertKeyCodes(string inString)
	{
		if (main.gfx.GetUsesIconography(1) == IconographyType.Keyboard)
		{
			return inString.Replace("#U#", main.mainMenu.KeyCodeToString(main.keyboard.UpKey_p0)).Replace("#N#", main.mainMenu.KeyCodeToString(main.keyboard.DownKey_p0)).Replace("#R#", main.mainMenu.KeyCodeToString(main.keyboard.RightKey_p0)).Replace("#L#", main.mainMenu.KeyCodeToString(main.keyboard.LeftKey_p0)).Replace("#A#", main.mainMenu.KeyCodeToString(main.keyboard.JumpKey_p0)).Replace("#B#", main.mainMenu.KeyCodeToString(main.keyboard.ActionKey_p0)).Replace("#C#", main.mainMenu.KeyCodeToString(main.keyboard.ShootKey_p0)).Replace("#D#", main.mainMenu.KeyCodeToString(main.keyboard.ThrowKey_p0)).Replace("#E#", main.mainMenu.KeyCodeToString(main.keyboard.DashKey_p0));
		}
		else if (gfx.GetUsesIconography(1) == IconographyType.Touch)
		{
			return inString.Replace("#U#", "#b↑#").Replace("#N#", "#b↓#").Replace("#R#", "#b→#").Replace("#L#", "#b←#").Replace("#A#", "#bA#").Replace("#B#", "#bD#").Replace("#C#", "#bB#").Replace("#E#", "#bE#").Replace("#D#", main.gameData.player1Character == Character.SawJaw ? "#bH#" : main.gameData.player1Character == Character.MowMan ? "#bG#" : "#bC#");
		}
		else
		{
			return inString.Replace("#U#", "#b↑#").Replace("#N#", "#b↓#").Replace("#R#", "#b→#").Replace("#L#", "#b←#").Replace("#A#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedJumpButton(true))).Replace("#B#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedActionButton(true))).Replace("#C#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedFireButton(true))).Replace("#D#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedThrowButton(true))).Replace("#E#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedDashButton(true)));
		}
	}

	/// <summary>
	/// Only players 0 and 1 affect this menu; redrawing the current page refreshes the arrow
	/// sprites and button symbols for the new input type.
	/// </summary>
	public override void IconographyUpdated(int inPlayer)
	{
		if (inPlayer <= 1)
		{
			SetFrame(frame);
		}
	}

	public override void SetVisible(bool inVisible)
	{
		// These fields are null before Init creates them and after Kill clears them, hence the
		// checks.
		base.SetVisible(inVisible);
		if (background != null)
		{
			background.SetVisible(inVisible);
		}
		if (objects != null)
		{
			for (int i = 0; i < objects.Length; i ++)
			{
				objects[i].SetVisible(inVisible);
			}
		}
		if (arrows != null)
		{
			for (int i = 0; i < arrows.Length; i ++)
			{
				arrows[i].SetVisible(inVisible);
			}
		}
	}

	public override void Update(bool inUpdateControls)
	{
		// time counts calls to Update; once it reaches 60, the hidden option is shown a single
		// time and status moves to 'show' so this branch does not run again.
		time ++;
		if (status == "wait" && time >= 60)
		{
			mainMenu.selectorSkull.SetActive(true);
			selectionObjects[0].SetActive(true);
			status = "show";
		}
	}

	/// <summary>
	/// Pages forward until the last page, after which the input goes to the base page instead.
	/// </summary>
	public override bool ClickRight(int player)
	{
		if (frame < 11)
		{
			SetFrame(++ frame);
			return true;
		}
		else
		{
			return base.ClickRight(player);
		}
	}

	public override bool ClickLeft(int player)
	{
		if (frame > 0)
		{
			SetFrame(-- frame);
			return true;
		}
		else
		{
			return base.ClickLeft(player);
		}
	}

	/// <summary>
	/// Only button 0 on the single option closes the menu, taking the same path as Back.
	/// </summary>
	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0)
		{
			return false;
		}

		if (sf == se.Length - 1)
		{
			return ClickBack(player);
		}
		return false;
	}

	public override bool ClickBack(int player)
	{
		if (InputDenied(player))
		{
			return false;
		}

		if (submenu)
		{
			Resume();
			return true;
		}
		else
		{
			mainMenu.CompleteResume();
			return true;
		}
	}

	/// <summary>
	/// A touch counts as over an arrow when it lies within the arrow's renderer bounds plus a
	/// margin of gfx.maxRes * 30 on each axis. The first arrow hit records the fingerId, shows the
	/// held sprite and returns at once, so any arrow after it keeps its state. An arrow checked
	/// before it that was not hit is reset to plain.
	/// </summary>
	public override bool TouchMove(UnityEngine.Touch touch)
	{
		for (int i = 0; i < arrows.Length; i ++)
		{
			if (Mathf.Abs(arrows[i].renderer.bounds.center.x - touch.position.x) < arrows[i].renderer.bounds.extents.x + (gfx.maxRes * 30))
			{
				if (Mathf.Abs(arrows[i].renderer.bounds.center.y - touch.position.y) < arrows[i].renderer.bounds.extents.y + (gfx.maxRes * 30))
				{
					arrows[i].version = touch.fingerId;
					arrows[i].SetSprite(mainMenu.hudSprites[115 + i]);
					return true;
				}
			}
			arrows[i].version = -1;
			arrows[i].SetSprite(mainMenu.hudSprites[113 + i]);
		}
		return base.TouchMove(touch);
	}

	/// <summary>
	/// Lifting the finger that holds an arrow turns a page, always as player 1; a release anywhere
	/// else goes to the base page.
	/// </summary>
	public override bool TouchEnd(UnityEngine.Touch touch)
	{
		for (int i = 0; i < arrows.Length; i ++)
		{
			if (arrows[i].version == touch.fingerId)
			{
				arrows[i].version = -1;
				arrows[i].SetSprite(mainMenu.hudSprites[113 + i]);

				if (i == 0)
				{
					return ClickLeft(1);
				}
				else
				{
					return ClickRight(1);
				}
			}
		}
		return base.TouchEnd(touch);
	}

	/// <summary>
	/// Child sprites are killed before the parent they are attached to, and every field is nulled
	/// so that SetVisible skips them afterwards.
	/// </summary>
	public override void Kill()
	{
		if (arrows != null)
		{
			for (int i = 0; i < arrows.Length; i ++)
			{
				arrows[i].Kill();
			}
			arrows = null;
		}
		if (objects != null)
		{
			for (int i = 0; i < objects.Length; i ++)
			{
				objects[i].Kill();
			}
			objects = null;
		}
		if (background != null)
		{
			background.Kill();
			background = null;
		}
		if (parent != null)
		{
			parent.Kill();
			parent = null;
		}
		base.Kill();
	}

}
