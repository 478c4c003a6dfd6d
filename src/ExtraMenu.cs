/*
 * Menu pages shown over the main menu: a second-player character picker, an options page that
 * backs out to its caller, a three-character initials entry that puts the run's total score into
 * the area's top-ten list, an exit dialog that confirms each choice with a yes/no question, and
 * two pages that wait for player one's or player two's gamepad. Each page sets its headline,
 * subheading and entry strings (se) before base.Init and builds its own sprites after it. Each
 * page with its own sprites kills them in Kill before base.Kill. Input arrives through the Click
 * overrides with a 1-based player number. Returning true marks the input as handled, and Resume is
 * called to leave a page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets player two pick a character from the two that player one did not take; avatars, names and
/// text share slots 0 and 1, and selected indexes all three.
/// </summary>
public class SubChoosePlayerMenu : MenuPage 
{
	private SpriteObject[] avatars;
	private SpriteObject selector;
	/// <summary>
	/// Characters in slot order, filled in Init with the two characters other than
	/// player1Character, so names[i] matches avatars[i] and text[i].
	/// </summary>
	private Character[] names;
	private SpriteObject[] text;
	
	/// <summary>
	/// Portrait sheet: UpdateAvatars uses frames 0 to 2 as the plain Mamba, SawJaw and MowMan
	/// portraits and 3 to 5 as their highlighted ones.
	/// </summary>
	private Sprite[] avatarFrames;
	/// <summary>
	/// Two frames per slot: index i*2 is the plain name (style 0) and i*2+1 the highlighted one
	/// (style 1).
	/// </summary>
	private Sprite[] textFrames;

	/// <summary>
	/// Slot, 0 or 1, that player two currently points at.
	/// </summary>
	private int selected = 0;
	
	/// <summary>
	/// Fields read by base.Init are set before calling it; the sprites below are parented to
	/// content, so they are made after it.
	/// </summary>
	public override void Init (Main inMain)
	{
		this.menuId = "SubChoosePlayerMenu";
		outlineEnabled = true;
		this.headlineString = inMain.gameText.GetString("addPlayer2");
		this.subheading = new string[]{inMain.gameText.GetString("characterChoose0")};
		subheadingVer = 2;
		this.menuSubSeperation = 7;
		this.se = new string[]{inMain.gameText.GetString("cancel")};
		this.menuMinHeight = 174;
		base.Init(inMain);
		
		avatarFrames = Resources.LoadAll<Sprite>("GUI/PlayerPortraits");
		avatars = new SpriteObject[]
		{
			new SpriteObject(main, "Avatar1", null, 0, 0, content.transform, "Menu", 30 + orderOffset, 1.0f, 1.0f),
			new SpriteObject(main, "Avatar2", null, 0, 0, content.transform, "Menu", 30 + orderOffset, 1.0f, 1.0f),
		};
		// Any player1Character other than SawJaw or Mamba, MowMan included, leaves Mamba and
		// SawJaw to choose from.
		if(main.gameData.player1Character == Character.SawJaw)
			names = new Character[]{Character.Mamba, Character.MowMan,};
		else if(main.gameData.player1Character == Character.Mamba)
			names = new Character[]{Character.SawJaw, Character.MowMan,};
		else
			names = new Character[]{Character.Mamba, Character.SawJaw,};
		selector = new SpriteObject(main, "Selector", gfx.GetTextSprite("p2", 1, null, true), 0, 0, content.transform,  "Menu", 35 + orderOffset, 1.0f, 1.0f) ;
		text = new SpriteObject[]
		{
			new SpriteObject(main, "Name1", null, 0, 0, content.transform, "Menu", 30 + orderOffset, 1.0f, 1.0f),
			new SpriteObject(main, "Name2", null, 0, 0, content.transform, "Menu", 30 + orderOffset, 1.0f, 1.0f),
		};
		// Four frames: a plain and a highlighted name for each of the two slots.
		textFrames = new Sprite[4];
		
		this.avatars[0].SetPos(-62, -5);
		this.avatars[1].SetPos(13, -5);
		// Each name is centred under its avatar: x is the avatar's x plus 24 minus half the text
		// width, so a 40-wide name under the avatar at -62 starts at -62 + 24 - 20 = -58, and y is
		// the avatar's y plus 57.
		for(int i=0;i<2;++i)
		{
			string nameString = names[i] == Character.Mamba?"анна конда":(names[i] == Character.SawJaw?"джон резчик":"косильщик");
			
			int[] tsize = gfx.GetSmallTextSize(nameString, 0, true);
			this.textFrames[i * 2]	   = gfx.GetSmallTextSprite(nameString, 0, tsize, true);
			this.textFrames[i * 2 + 1] = gfx.GetSmallTextSprite(nameString, 1, tsize, true);
			this.text[i].SetPos(this.avatars[i].x + 12 * 2 - tsize[0]/2, this.avatars[i].y + 64 - 7);
		}
		this.selectionObjects[0].SetPosY(83);
		
		// Draws the starting state, with slot 0 highlighted.
		UpdateAvatars();
	}
	
	public void SwapAvatar()
	{
		// With only two slots, stepping in either direction toggles between 0 and 1.
		selected = (selected + 1) % 2;
		UpdateAvatars();
	}
	
	/// <summary>
	/// Picks each slot's portrait by its character, taking the highlighted frame (plain index + 3)
	/// for the selected slot, switches the name to its highlighted frame, and puts the selector 3
	/// units past the chosen avatar's x and y.
	/// </summary>
	public void UpdateAvatars()
	{
		for(int i=0;i<this.avatars.Length;++i)
		{
			switch(names[i])
			{
			case Character.Mamba: this.avatars[i].SetSprite(avatarFrames[selected==i?3:0]); break;
			case Character.SawJaw: this.avatars[i].SetSprite(avatarFrames[selected==i?4:1]); break;
			case Character.MowMan: this.avatars[i].SetSprite(avatarFrames[selected==i?5:2]); break;
			}
			this.text[i].SetSprite(textFrames[i * 2 + (selected==i?1:0)]);
		}
		this.selector.SetPos(this.avatars[selected].x + 3, this.avatars[selected].y + 3);
	}
	
	/// <summary>
	/// The null checks cover calls made before Init has built the arrays or after Kill has nulled
	/// them.
	/// </summary>
	public override void SetVisible (bool inVisible)
	{
		base.SetVisible (inVisible);
		if(this.avatars != null)
		{
			for(int i=0;i<this.avatars.Length;++i)
			{
				this.avatars[i].SetVisible(inVisible);
			}
		}
		if(this.text != null)
		{
			for(int i=0;i<this.text.Length;++i)
			{
				this.text[i].SetVisible(inVisible);
			}
		}
	}
	
	public override void Update (bool inUpdateControls)
	{
	}
	
	/// <summary>
	/// Left or right from player two toggles the choice and plays the select sound; other players
	/// fall through to the base handling.
	/// </summary>
	public override bool ClickLeft(int player)
	{
		if(player == 2)
		{
			SwapAvatar();
			snd.PlayMenuSound(this.mainMenu.selectSound);
			return true;
		}
		return base.ClickLeft(player);
	}
	
	public override bool ClickRight(int player)
	{
		if(player == 2)
		{
			SwapAvatar();
			snd.PlayMenuSound(this.mainMenu.selectSound);
			return true;
		}
		return base.ClickRight(player);
	}
	
	/// <summary>
	/// Player two confirms: the chosen character is stored, and the menu reference is copied into a
	/// local before Resume so that ChangePlayerNumber(2) is called on it afterwards.
	/// </summary>
	public override bool ClickStart(int player, int button)
	{
		if(player == 2)
		{
			main.gameData.player2Character = names[selected];
			MainMenu menu = this.mainMenu;
			Resume();
			menu.ChangePlayerNumber(2);
			return true;
		}
		// Other players can only press button 0 on the last entry, which here is the single cancel
		// entry, and that closes the page like back.
		if(this.InputDenied(player) || button != 0)
			return false;
		return sf == se.Length - 1 && ClickBack(player);
	}
	
	public override bool ClickBack(int player)
	{
		// Player two can always back out; other players only when their input is not denied.
		if(player == 2 || !this.InputDenied(player))
		{
			Resume();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Kills the page's own sprites and nulls the arrays before base.Kill, which the null checks in
	/// SetVisible rely on.
	/// </summary>
	public override void Kill ()
	{
		if(this.avatars != null)
		{
			for(int i=0;i<this.avatars.Length;++i)
			{
				this.avatars[i].Kill();
			}
			this.avatars = null;
		}
		if(this.text != null)
		{
			for(int i=0;i<this.text.Length;++i)
			{
				this.text[i].Kill();
			}
			this.text = null;
		}
		if(this.selector != null)
		{
			this.selector.Kill();
			this.selector = null;
		}
		avatarFrames = null;
		textFrames = null;
		base.Kill ();
	}
}

/// <summary>
/// OptionMenu built with true and drawn with an outline; back calls Resume when the player's input
/// is not denied.
/// </summary>
public class SubOptionMenu : OptionMenu 
{
	public SubOptionMenu():base(true)
	{
	}
	
	public override void Init (Main inMain)
	{
		outlineEnabled = true;
		base.Init(inMain);
	}
	
	public override bool ClickBack(int player)
	{
		if(InputDenied(player))
			return false;
		
		Resume();
		return true;
	}
}
/// <summary>
/// Three-character initials entry for a finished run. Each player turns a character wheel with the
/// arrows and commits with start. Two extra wheel entries, char 3 and char 8, end entry and delete.
/// Once player one has finished, another start adds the score to the area's list, saves it and
/// opens the highscore page.
/// </summary>
public class SubmitScoreMenu : MenuPage 
{
	/// <summary>
	/// Highscore list length; also used as the skullSprites index for the char 8 selector.
	/// </summary>
	private const int ListMaxCount = 10;
	
	/// <summary>
	/// Rank the new score would take, set in Init to the first listed entry with a lower score;
	/// stays -1 when no entry is lower.
	/// </summary>
	int listPos = -1;
	List<AreaScore> highscore;
	
	/// <summary>
	/// Players entering initials: 1 gives a single centred tag, any other value gives two tags side
	/// by side.
	/// </summary>
	int players = 1;
	
	/// <summary>
	/// Holds the final score, the prompts and the typed initials; UpdateTag redraws its bottom
	/// 8-pixel strip and rebuilds textSprite from it.
	/// </summary>
	protected Texture2D tex;
	protected SpriteObject textSprite;
	protected SpriteObject[] selector = new SpriteObject[2];
	/// <summary>
	/// Current wheel character per player; going right it runs a to z, 0 to 9, '.', char 8, char 3,
	/// and then back to a.
	/// </summary>
	private char[] selectedChar = new char[]{'a', 'a'};
	/// <summary>
	/// Committed initials per player, at most three characters; an empty second tag makes the
	/// submitted entry a one-player one.
	/// </summary>
	private string[] writtenTag = new string[]{"", ""};
	/// <summary>
	/// True per player once the tag is complete; the arrow handlers ignore that player while it is
	/// set.
	/// </summary>
	private bool[] finished = new bool[]{false, false};
	
	string[] names = new string[]{"a.r", "t.g", "m.j", "s.a", "o.e", "c.m", "dog", "fox", "ape", "2n", "ace", "osb", "guc", "mle", "mkl", "snk", "0ne", "4vr", "h8r", "ark", "aaa", "3lt", "404", "2op"};
	/// <summary>
	/// Tags that start refuses when typed.
	/// </summary>
	string[] blocked = new string[]{"ass", "but", "dck"};
	/// <summary>
	/// Left x in tex of each player's first character cell; the cells are 9 pixels apart.
	/// </summary>
	private int[] writePos;
	
	/// <summary>
	/// Player one's finished state; it switches the entry label and which controls are shown.
	/// </summary>
	private bool done = false;
	
	private SpriteObject[] touchButtons;
	protected bool touchSelectBlock;
	
	private Sprite[] skullSprites;
	
	public override void Init(Main inMain)
	{
		this.menuId = "SubmitScoreMenu";
		this.headlineString = inMain.gameText.GetString("submitScoreTitle");
		this.menuSubSeperation = 7;
		string[] subheading = new string[1];
		subheading[0] = inMain.gameData.GetGangName(inMain.gameData.areaNr);
		this.subheading = subheading;
		subheadingVer = 2;
		skullSprites = Resources.LoadAll<Sprite>("Menu/SelectionSkull");
		
		this.main = inMain;
			
		// The area's list is cut to ten and sorted high to low before searching it for the
		// insertion point.
		highscore = main.gameData.GetCompleteHighScoreData(main.gameData.areaNr);
		GeneratedScoreList();
		// With scores 900, 500 and 200 and a total of 600, the first lower entry is index 1, so
		// listPos becomes 1.
		for(int i=0;i < Mathf.Min(ListMaxCount, highscore.Count);i++)
		{
			if(main.gameData.totalScore > highscore[i].score)
			{
				listPos = i;
				break;
			}
		}		
		
		this.se = new string[]{inMain.gameText.GetString("confirm")};
		int[] t1 = main.gfx.GetSmallTextSize(main.gameText.GetString("finalScore"), 0, true);
		int[] t2 = main.gfx.GetSmallTextSize(main.gameText.GetString("enterInitials"), 0, true);
		
		// Width is the largest of both prompt widths, 49 and 90, and height is 64; point filtering
		// draws the pixel text without smoothing.
		tex = new Texture2D(Mathf.Max(new int[]{t1[0], t2[0], 49, 90}), 64, TextureFormat.ARGB32, false, false);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		
		// Leaves room above the selection entries for the texture plus a 25-unit gap.
		menuSelectionTopSeperation += tex.height + 25;
		base.Init(inMain);
		
		tex.SetPixels(gfx.GetClearPixels(tex.width, tex.height, Color.clear));
		
		gfx.AddSmallText(tex, main.gameText.GetString("finalScore"), tex.width/2, tex.height - 6, 2, "center", t1, true);
		// The score is padded to seven digits, so 4250 is drawn as 0004250.
		gfx.AddText(tex, inMain.gameData.totalScore.ToString("0000000"), tex.width/2, tex.height - 22, 1, "center", null, true);
		
		gfx.AddSmallText(tex, main.gameText.GetString("enterInitials"), tex.width/2, 16, 2, "center", t2, true);
		
		tex.Apply();
		// Centred by starting at minus half the texture width; the selectors below are its
		// children, so writePos values place them over the drawn character cells.
		this.textSprite = new SpriteObject(main, "TextTexture", null, -(tex.width) / 2, -1, content.transform, "Menu", 2, 1.0f, 1.0f);
		
		this.selector[0] = new SpriteObject(main, "initialSelectorP1", null, 0, 0, textSprite.GetTransform(), "Menu", 3, 1.0f, 1.0f);
		this.selector[1] = new SpriteObject(main, "initialSelectorP2", null, 0, 0, textSprite.GetTransform(), "Menu", 3, 1.0f, 1.0f);
		
		if(players == 1)
		{
			// One player: three 9-pixel cells centred 13 left of the middle, so a 90-wide texture
			// puts the tag at x 32.
			this.writePos = new int[]{tex.width/2 - 13, 0};
		}
		else
		{
			// Two players: the same cells shifted 32 left and right, so a 90-wide texture puts the
			// tags at x 0 and 64.
			this.writePos = new int[]{tex.width/2 - 13 - 24 - 8, tex.width/2 - 13 + 24 + 8};
			UpdateSelector(2);
			controller = 0;
			UpdateTag(2, "");
		}
		UpdateTag(1, "");
		selector[0].SetPos(writePos[0], tex.height - 8);
		selector[1].SetPos(writePos[1], tex.height - 8);
		UpdateSelector(1);
		
		touchButtons = new SpriteObject[2];
		// Arrow buttons for touch input; version holds the id of the finger pressing a button, or
		// -1 when none is.
		touchButtons[0] = new SpriteObject(main, "touchButtonLeft", null, 0, 0, content.transform, "Menu", 80, 1f, 1f, false);
		touchButtons[0].version = -1;
		touchButtons[1] = new SpriteObject(main, "touchButtonRight", null, 0, 0, content.transform, "Menu", 80, 1f, 1f, false);
		touchButtons[1].version = -1;
		
		// Labels the entry "select" and hides it unless touch controls are in use.
		SetDone(false);
		
		UpdateTouchButtons();
		main.GetFade().FadeOut(null, 40);
	}
	
	/// <summary>
	/// Resets the arrows to their unpressed sprites (hudSprites 113 and 114) at x -80 and 80. It
	/// shows them only while entry is open on touch, and shows the confirm entry once done or on
	/// touch.
	/// </summary>
	private void UpdateTouchButtons()
	{
		touchButtons[0].SetSprite(this.mainMenu.hudSprites[113]);
		touchButtons[0].SetPos(-80f, 60f);
		touchButtons[1].SetSprite(this.mainMenu.hudSprites[114]);
		touchButtons[1].SetPos(80f, 60f);
		for(int i=0;i<touchButtons.Length;++i)
		{
			touchButtons[i].SetActive(!done && gfx.GetUsesIconography(1) == IconographyType.Touch);
		}
		
		selectionObjects[0].SetActive(done || gfx.GetUsesIconography(1) == IconographyType.Touch);
	}
	
	/// <summary>
	/// Cuts the list to its first ten entries, then sorts them by score, highest first.
	/// </summary>
	public void GeneratedScoreList()
	{
		if(highscore.Count > ListMaxCount)
			highscore.RemoveRange(ListMaxCount, highscore.Count - ListMaxCount);
		
		highscore.Sort(delegate(AreaScore x, AreaScore y) 
		{
			return y.score - x.score;
		});
	}

	/// <summary>
	/// While entry is open, puts the menu's selection skull 8 left of player one's first cell, at
	/// tex.height - 11 within textSprite.
	/// </summary>
	public override void UpdateList()
	{
		base.UpdateList();
		if(!this.done && selector[0] != null)
			mainMenu.SetSkullPosition(writePos[0]-8, tex.height - 11, this.textSprite.GetTransform());
	}
	
	/// <summary>
	/// Blinks each selector for 120 frames after its time is reset, visible for 15 frames of every
	/// 30; at time 120 it is visible, so it stays shown after that.
	/// </summary>
	public override void Update (bool inUpdateControls)
	{
		for(int i=0;i<selector.Length;++i)
		{
			selector[i].time++;
			if(selector[i].time <= 120)
			{
				selector[i].SetVisible(selector[i].time % 30 < 15);
			}
		}
	}

	/// <summary>
	/// Hides the player's selector while that player is complete and records the state; only player
	/// one's change updates done.
	/// </summary>
	public void SetComplete(int inPlayer, bool inComplete)
	{
		selector[inPlayer - 1].SetActive(!inComplete);
		finished[inPlayer - 1] = inComplete;
		if(inPlayer == 1 && done != inComplete)
		{
			SetDone(inComplete);
		}
	}
	
	/// <summary>
	/// Moves the skull through UpdateList, toggles the touch buttons and the entry as
	/// UpdateTouchButtons does, and relabels the single entry "continue" or "select" before
	/// redrawing it.
	/// </summary>
	public void SetDone(bool inDone)
	{
		done = inDone;
		UpdateList();
		
		for(int i=0;i<touchButtons.Length;++i)
		{
			touchButtons[i].SetActive(!done && gfx.GetUsesIconography(1) == IconographyType.Touch);
		}
		
		selectionObjects[0].SetActive(done || gfx.GetUsesIconography(1) == IconographyType.Touch);
		
		se[0] = main.gameText.GetString(done?"continue":"select");
		
		UpdateSelection(0);
	}
	
	/// <summary>
	/// Steps the wheel backwards: a goes to char 3, char 3 to char 8, char 8 to '.', '.' to '9',
	/// '0' to 'z', and any other character down by one code.
	/// </summary>
	public void ChangeLeft(int inPlayer)
	{
		inPlayer -= 1;
		
		if(selectedChar[inPlayer] == '0') selectedChar[inPlayer] = 'z';
		else if(selectedChar[inPlayer] == '.') selectedChar[inPlayer] = '9';
		else if(selectedChar[inPlayer] == (char)(8)) selectedChar[inPlayer] = '.';
		else if(selectedChar[inPlayer] == (char)(3)) selectedChar[inPlayer] = (char)(8);
		else if(selectedChar[inPlayer] == 'a') selectedChar[inPlayer] = (char)(3);
		else selectedChar[inPlayer] -= (char)1;
		
		UpdateSelector(inPlayer + 1);
		snd.PlayMenuLevelSound("LetterType", 1f);
	}
	
	/// <summary>
	/// Exact reverse of ChangeLeft's order.
	/// </summary>
	public void ChangeRight(int inPlayer)
	{
		inPlayer -= 1;
		
		if(selectedChar[inPlayer] == 'z') selectedChar[inPlayer] = '0';
		else if(selectedChar[inPlayer] == '9') selectedChar[inPlayer] = '.';
		else if(selectedChar[inPlayer] == '.') selectedChar[inPlayer] = (char)(8);
		else if(selectedChar[inPlayer] == (char)(8)) selectedChar[inPlayer] = (char)(3);
		else if(selectedChar[inPlayer] == (char)(3)) selectedChar[inPlayer] = 'a';
		else selectedChar[inPlayer] += (char)1;
		
		UpdateSelector(inPlayer + 1);
		snd.PlayMenuLevelSound("LetterType", 1f);
	}
	
	/// <summary>
	/// The two special wheel entries show skull frames (index ListMaxCount for char 8, index 8 for
	/// char 3); other characters show a text sprite of the character.
	/// </summary>
	public void UpdateSelector(int inPlayer)
	{
		if(selectedChar[inPlayer - 1] == (char)(8))
			selector[inPlayer - 1].SetSprite(skullSprites[ListMaxCount]);
		else if(selectedChar[inPlayer - 1] == (char)(3))
			selector[inPlayer - 1].SetSprite(skullSprites[8]);
		else
			selector[inPlayer - 1].SetSprite(gfx.GetTextSprite(selectedChar[inPlayer - 1].ToString(), 4, null, true));
	}
	
	/// <summary>
	/// Clears the player's 27 by 8 strip, then fills the three cells with the typed characters and
	/// underscores, leaving the cell at the cursor (index == tag length) empty for the selector.
	/// For "a", it draws 'a', skips cell 1 and draws '_' in cell 2. The sprite is rebuilt from the
	/// texture with a top-left pivot.
	/// </summary>
	public void UpdateTag(int inPlayer, string inText)
	{
		this.writtenTag[inPlayer - 1] = inText;
		
		this.tex.SetPixels(writePos[inPlayer - 1], 0, 27, 8, this.gfx.GetClearPixels(27, 8, Color.clear));
		
		for(int i=0;i<3;++i)
		{
			char currentChar = '_';
			if(i < this.writtenTag[inPlayer - 1].Length)
				currentChar = this.writtenTag[inPlayer - 1][i];
			
			if(i != this.writtenTag[inPlayer - 1].Length)
				this.gfx.AddText(tex, currentChar.ToString(), writePos[inPlayer - 1] + i * 9, 0, 1, "left", null, true);
		}

		tex.Apply();
		textSprite.SetSprite(Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0, 1), 1.0f));
	}
	
	public override bool ClickStart(int player, int button)
	{
		if(InputDenied(player) || button != 0)
			return false;
		
		// After player one has finished, start submits. A non-empty second tag makes a two-player
		// entry. The list is resorted, cut back to ten and saved, and the highscore page opens
		// with listPos, or -1 when that is not below ten.
		if(done && player == 1)
		{
			if(this.writtenTag[1] != "")
				highscore.Add(new AreaScore(this.writtenTag[0], main.gameData.player1Character, this.writtenTag[1], main.gameData.player2Character, main.gameData.totalScore));
			else
				highscore.Add(new AreaScore(this.writtenTag[0], main.gameData.player1Character, main.gameData.totalScore));
			
			highscore.Sort(delegate(AreaScore x, AreaScore y) 
			{
				return y.score - x.score;
			});
			if(highscore.Count > ListMaxCount)
				highscore.RemoveRange(ListMaxCount, highscore.Count - ListMaxCount);
			
			main.gameData.StartSaveHighscore();
			
			// The area number is read before the map status and arcade progress are changed, and
			// that value is passed on.
			int tempAreaNr = main.gameData.areaNr;
			main.gameData.SetMapStatus("area");
			main.gameData.SetCleanArcadeProgress();
			
			mainMenu.StartHighscore(tempAreaNr, listPos < ListMaxCount?listPos:-1);
			
			return true;
		}
		else if(selectedChar[player - 1] == (char)(3))
		{
			// Start on char 3 ends entry with the tag as typed, even if it holds fewer than three
			// characters.
			SetComplete(player, true);
			return true;
		}
		else if(selectedChar[player - 1] == (char)(8))
		{
			// Start on char 8 acts as back and removes the last character.
			ClickBack(player);
			return true;
		}
		// Appends the wheel character. A third character completes the tag; otherwise the selector
		// moves one cell right and restarts its blink.
		if(writtenTag[player - 1].Length < 3)
		{
			UpdateTag(player, writtenTag[player - 1] + selectedChar[player - 1].ToString());
			// A blocked tag is refused: its last character is taken back and entry stays open.
			if(System.Array.IndexOf(blocked, writtenTag[player - 1]) != -1)
			{
				UpdateTag(player, writtenTag[player - 1].Substring(0, 2));
				return true;
			}
			if(this.writtenTag[player - 1].Length >= 3)
			{
				SetComplete(player, true);
				return true;
			}
			selector[player - 1].SetPosX(selector[player - 1].x+9);
			selector[player - 1].time = 0;
			return true;
		}
		
		// Reached only when the tag already holds three characters.
		return false;
	}
		
	public override bool ClickRight(int player)
	{
		if(InputDenied(player) || finished[player - 1])
			return false;
		
		ChangeRight(player);
		return true;
	}
	
	public override bool ClickLeft(int player)
	{
		if(InputDenied(player) || finished[player - 1])
			return false;
		
		ChangeLeft(player);
		return true;
	}
	
	/// <summary>
	/// Up and down turn the wheel the same way as left and right.
	/// </summary>
	public override bool ClickUp(int player)
	{
		if(InputDenied(player) || finished[player - 1])
			return false;
		
		ChangeLeft(player);
		return true;
	}
	
	public override bool ClickDown(int player)
	{
		if(InputDenied(player) || finished[player - 1])
			return false;
		
		ChangeRight(player);
		return true;
	}
		
	public override bool ClickBack(int player)
	{
		if(InputDenied(player))
			return false;
		
		// Reopening a complete tag first moves the selector one cell right, and the deletion below
		// moves it back: with "abc" it goes from cell 2 to 3, then back to 2 as 'c' is removed.
		if(finished[player - 1])
		{
			selector[player - 1].SetPosX(selector[player - 1].x + 9);
			SetComplete(player, false);
		}
		if(writtenTag[player - 1].Length > 0)
		{
			UpdateTag(player, writtenTag[player - 1].Substring(0, writtenTag[player - 1].Length - 1));
			selector[player - 1].SetPosX(selector[player - 1].x - 9);
			selector[player - 1].time = 0;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The hit area is the renderer bounds widened by 30 times maxRes on each side. The first
	/// active button hit stores the finger id, shows its pressed sprite (115 or 116) and returns at
	/// once; buttons checked before it are reset to unpressed.
	/// </summary>
	public override bool TouchMove(Touch touch)
	{
		for(int i=0;i<touchButtons.Length;++i)
		{
			if(touchButtons[i].isActive)
			if(Mathf.Abs(touchButtons[i].renderer.bounds.center.x - touch.position.x) < touchButtons[i].renderer.bounds.extents.x + gfx.maxRes * 30 &&
			   Mathf.Abs(touchButtons[i].renderer.bounds.center.y - touch.position.y) < touchButtons[i].renderer.bounds.extents.y + gfx.maxRes * 30)
			{
				touchButtons[i].version = touch.fingerId;
				touchButtons[i].SetSprite(this.mainMenu.hudSprites[115 + i]);
				return true;
			}
			touchButtons[i].version = -1;
			touchButtons[i].SetSprite(this.mainMenu.hudSprites[113 + i]);
		}
		return base.TouchMove(touch);
	}
	
	/// <summary>
	/// Lifting the finger that holds a button restores its sprite and acts as left or right for
	/// player one.
	/// </summary>
	public override bool TouchEnd(Touch touch)
	{
		for(int i=0;i<touchButtons.Length;++i)
		{
			if(touchButtons[i].version == touch.fingerId)
			{
				touchButtons[i].version = -1;
				touchButtons[i].SetSprite(this.mainMenu.hudSprites[113 + i]);
				if(i == 0)
					return ClickLeft(1);
				else
					return ClickRight(1);
			}
		}
		return base.TouchEnd(touch);
	}
	
	/// <summary>
	/// Kills the texture sprite, both selectors and the touch buttons before base.Kill.
	/// </summary>
	public override void Kill ()
	{
		tex = null;
		if(textSprite != null)
		{
			textSprite.Kill();
			textSprite = null;
		}
		if(selector != null)
		{
			for(int i=0;i<selector.Length;++i)
			{
				selector[i].Kill();
			}
			selector = null;
		}
		if(touchButtons != null)
		{
			for(int i=0;i<touchButtons.Length;++i)
			{
				touchButtons[i].Kill();
			}
			touchButtons = null;
		}
		base.Kill();
		skullSprites = null;
	}
	
	/// <summary>
	/// Refreshes the touch buttons only for player 1 or lower, the player whose iconography
	/// UpdateTouchButtons checks.
	/// </summary>
	public override void IconographyUpdated(int inPlayer)
	{
		if(inPlayer <= 1)
		{
			UpdateTouchButtons();
		}
	}
}

public class AbandonGameMenu : MenuPage 
{
	/// <summary>
	/// Option indices into se, given out in order; -1 marks an absent option. Outside arcade mode
	/// they are 0 to 3, and in arcade mode level select is absent and cancel is 2.
	/// </summary>
	private int levelSelect = -1;
	private int exitToMenu = -1;
	private int exitToDesktop = -1;
	private int cancel = -1;
	
	private GameObject background;
	
	public override void Init (Main inMain)
	{
		this.menuId = "AbandonGameMenu";
		this.headlineString = inMain.gameText.GetString("exitGameMessage");
		
		int count = 0;
		if(inMain.gameData.gameMode != GameMode.Arcade)
			levelSelect = count++;
		exitToMenu = count++;
		exitToDesktop = count++;
		cancel = count++;
		
		this.se = new string[count];
		if(levelSelect != -1)
			this.se[levelSelect] = inMain.gameText.GetString("levelSelect");
		if(exitToMenu != -1)
			this.se[exitToMenu] = inMain.gameText.GetString("exitToMenu");
		if(exitToDesktop != -1)
			this.se[exitToDesktop] = inMain.gameText.GetString("exitToDesktop");
		if(cancel != -1)
			this.se[cancel] = inMain.gameText.GetString("cancel");
		
		base.Init (inMain);
		
		// The background is chosen by the active player's character and scaled to cover the
		// screen: 1920 by 1080 gives max(3.75, 4) = 4.
		background = gfx.MakeMenuObject("ExitBackground", "Menu/GameOver" + main.game.GetSingleActivePlayer().character, gfx.screenWidth/2, gfx.screenHeight/2, main.go.transform, "Menu", 99);
		float scale = Mathf.Max(gfx.screenWidth/512f, gfx.screenHeight/270f);
		gfx.SetScale(background, scale, scale);
		
		// When the scaled image is taller than the screen, its y is reduced by half the overflow,
		// so 100 extra units shift it 50 from the centre value.
		float currentHeight = background.GetComponent<SpriteRenderer>().bounds.size.y;
		if(currentHeight > gfx.screenHeight)
		{
			gfx.SetPosY(background, gfx.screenHeight/2 - (currentHeight - gfx.screenHeight) * 0.5f);
			main.Trace("test");
		}
	}
	
	public override bool UseFade()
	{
		return true;
	}
	
	public override bool ClickStart(int player, int button)
	{
		if(InputDenied(player))
			return false;
		
		// Each exit option asks a yes/no question, and AnswerQuestion handles the reply; sf still
		// holds the chosen option when the answer comes back.
		if(this.sf == levelSelect)
		{
			this.mainMenu.DisplayQuestion("ExitGame", main.gameText.GetString("returnToMapGameMessage"), new string[]{main.gameText.GetString("areYouSureMessage")}, 1, "yes", "no");
			return true;
		}
		else if(this.sf == exitToMenu)
		{
			this.mainMenu.DisplayQuestion("ExitGame", main.gameText.GetString("exitMapMessage"), new string[]{main.gameText.GetString("areYouSureMessage")}, 1, "yes", "no");
			return true;
		}
		else if(this.sf == exitToDesktop)
		{
			this.mainMenu.DisplayQuestion("ExitApplication", main.gameText.GetString("exitToDesktop"), new string[]{main.gameText.GetString("areYouSureMessage")}, 1, "yes", "no");
			return true;
		}
		else if(this.sf == cancel)
		{
			// Cancel sets the menu fade alpha to 0.7 before resuming.
			this.mainMenu.SetFadeAlpha(0.7f);
			Resume();
			return true;
		}
		return false;
	}
	
	public override bool ClickBack(int player)
	{
		if(InputDenied(player))
			return false;
		
		Resume();
		return true;
	}
	
	public override void AnswerQuestion(string inCallback, bool inAnswer)
	{
		// Only a yes answer acts. ExitGame reads sf again to tell level select from exit to menu:
		// level select sets the map status to level unless the game is complete and opens the
		// computer map. Exit to menu resets the game and sets status to fade.
		if(!inAnswer)
			return;
		
		if(inCallback == "ExitGame")
		{
			main.GetBlackbars().HideBars();
			
			if(this.sf == levelSelect)
			{
				if(main.gameData.GetMapStatus() != "gamecomplete")
					main.gameData.SetMapStatus("level");
				
				main.game.ContinueLevelComplete(true);
				
				this.mainMenu.StartComputerMap(true);
			}
			else
			{
				main.game.gameStatus = "play";
				snd.StopWeaponLoops();
				main.game.ClickResetGame();
				mainMenu.CompleteResume();
				this.status = "fade";
			}
		}
		if(inCallback == "ExitApplication")
		{
			Application.Quit();
		}
	}
	
	public override void Kill ()
	{
		UnityEngine.Object.Destroy(background);
		base.Kill ();
	}
}

/// <summary>
/// Waits for player one's gamepad. Update sets found when a controller is found (or, when forced,
/// is already present), and on the next update with controls it assigns gamepad 1 and resumes.
/// Start and back are ignored while forced or once found.
/// </summary>
public class ConnectController : MenuPage 
{
	private bool found;
	private bool force;
	
	private bool reactivateSkull;
	
	public ConnectController(bool inForce = false)
	{
		force = inForce;
	}
	
	private SpriteObject cancelButton;
	public override void Init (Main inMain)
	{
		this.menuId = "ConnectController";
		// Raises this page's sorting order by 1200 above its base offset.
		this.orderOffset += 1200;
		this.requestController = false;
		
		this.outlineEnabled = true;
		
		this.headlineVer = 2;
		this.headlineString = inMain.gameText.GetString("connectController");
		
		string cancelString = null;
		
		this.subheading = new string[]{inMain.gameText.GetString("pressAnyButton")};
		// The cancel line shows the key bound to ActionKey_p0.
		cancelString = inMain.gameText.GetString("cancel") + ": " + inMain.mainMenu.KeyCodeToString(inMain.keyboard.ActionKey_p0);
		
		
		base.Init (inMain);
		
		if(!string.IsNullOrEmpty(cancelString))
		{
			int[] size = gfx.GetSmallTextSize(cancelString, 4);
			// Centred at the bottom: x is minus half the text width, and y is half the screen
			// height divided by maxRes, less 15.
			cancelButton = new SpriteObject(main, "cancelButton", gfx.GetSmallTextSprite(cancelString, 4, size), 
								-size[0]/2, gfx.screenHeight/(gfx.maxRes*2)-15, 
								mainMenu.go.transform, "Menu", 80 + orderOffset);
		}
	}
	
	public override void SetVisible (bool inVisible)
	{
		if(cancelButton != null) cancelButton.SetActive(inVisible);
		base.SetVisible(inVisible);
	}
	
	public override void Update (bool inUpdateControls)
	{
		if(!inUpdateControls)
			return;
		
		if(found)
		{
			mainMenu.SetGamepad(1);
			Resume();
		}
		else if(main.gamepad.SearchForPlayerController(0, true) || (force && main.gamepad.GetPlayerHasController(0)))
		{
			found = true;
		}
	}
	
	public override void Kill ()
	{
		if(reactivateSkull && mainMenu.selectorSkull != null)
			mainMenu.selectorSkull.SetActive(true);
		if(cancelButton != null)
		{
			cancelButton.Kill();
			cancelButton = null;
		}
		base.Kill ();
	}
	
	/// <summary>
	/// Only player one's button 0 cancels.
	/// </summary>
	public override bool ClickStart(int player, int button)
	{
		if(found || force)
			return false;
		
		if(player == 1 && button == 0)
		{
			Resume();
			return true;
		}
		return false;
	}
	
	public override bool ClickBack(int player)
	{
		if(found || force)
			return false;
		
		Resume();
		return true;
	}
	
	public override bool ClickGamepadStart(int player)
	{
		return false;
	}
}

/// <summary>
/// Same flow for player two's gamepad: controller index 1 is searched, it is assigned as gamepad 2,
/// and controller is set to 0 after base.Init.
/// </summary>
public class ConnectController2 : MenuPage 
{
	private bool found;
	private bool force;
	
	public ConnectController2(bool inForce = false)
	{
		force = inForce;
	}
	
	public SpriteObject cancelButton;
	public override void Init (Main inMain)
	{
		this.menuId = "ConnectController2";
		this.requestController = false;
		
		this.orderOffset += 1200;
		
		this.outlineEnabled = true;
		
		this.headlineVer = 2;
		this.headlineString = inMain.gameText.GetString("connectController2");
		
		string cancelString = null;
		
		this.subheading = new string[]{inMain.gameText.GetString("pressAnyButton")};
		cancelString = inMain.gameText.GetString("cancel") + ": " + inMain.mainMenu.KeyCodeToString(inMain.keyboard.ActionKey_p0);
		
		base.Init (inMain);
		
		if(!string.IsNullOrEmpty(cancelString))
		{
			int[] size = gfx.GetSmallTextSize(cancelString, 4);
			cancelButton = new SpriteObject(main, "cancelButton", gfx.GetSmallTextSprite(cancelString, 4, size), 
												-size[0]/2, gfx.screenHeight/(gfx.maxRes*2)-15, 
												mainMenu.go.transform, "Menu", 80 + orderOffset);
		}
		
		this.controller = 0;
	}
	
	public override void SetVisible (bool inVisible)
	{
		if(cancelButton != null) cancelButton.SetActive(inVisible);
		base.SetVisible(inVisible);
	}
	
	public override void Kill ()
	{
		if(cancelButton != null)
		{
			cancelButton.Kill();
			cancelButton = null;
		}
		base.Kill ();
	}
	
	public override void Update (bool inUpdateControls)
	{
		if(!inUpdateControls)
			return;
		
		if(found)
		{
			mainMenu.SetGamepad(2);
			Resume();
		}
		else if(main.gamepad.SearchForPlayerController(1, true) || (force && main.gamepad.GetPlayerHasController(1)))
		{
			found = true;
		}
	}
	
	public override bool ClickStart(int player, int button)
	{
		if(found || force)
			return false;
		
		// Button 0 from any player cancels through ClickBack.
		if(button == 0)
		{
			ClickBack(player);
			return true;
		}
		return false;
	}
	
	public override bool ClickBack(int player)
	{
		// When forced, player two cannot back out but player one can. If two players are set and
		// player two still has no controller, the player count drops to one. main is copied to a
		// local before Resume and used after it.
		if(found || (force && player == 2))
			return false;
		
		Main localMain = main;
		this.Resume();
		
		if(force && localMain.gameData.players == 2 && !localMain.gamepad.GetPlayerHasController(1))
			localMain.mainMenu.ChangePlayerNumber(1);
		
		return true;
	}
	
	public override bool ClickGamepadStart(int player)
	{
		return false;
	}
}
