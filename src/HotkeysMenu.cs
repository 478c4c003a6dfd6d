/*
 * Lets one player rebind nine keyboard actions and saves each binding both to the shared keyboard
 * settings and to preferences. Init fills the labels through SetKey, which turns each row's label
 * and key name into two text sprites each, normal and highlighted, and places them. Choosing an
 * action row opens SelectKeyMenu. Choosing "set to default" rebinds all nine keys and reopens the
 * page. AssignKey rejects reserved keys, then clears the key from every action of both players
 * before binding it, so a key belongs to at most one action. Up/down navigation is special-cased
 * for a two-column grid with a single entry in its last row.
 */
using UnityEngine;

public class HotkeysMenu : MenuPage {	
	/// <summary>
	/// Set by every accepted AssignKey; Kill reads it to decide whether to regenerate signs.
	/// </summary>
	bool changed = false;
	/// <summary>
	/// Player 1 edits the *_p0 keyboard fields and preference keys; any other value edits the *_p1
	/// ones.
	/// </summary>
	int player;
	int startSelectedNumber;
	/// <summary>
	/// Remembers which column left/right last chose, so vertical moves out of the single-entry rows
	/// land in that column.
	/// </summary>
	bool leftSide = true;
	
	protected string[] buttonStrings;
	/// <summary>
	/// Two sprites per action row: the normal key text at 2*i and the highlighted one at 2*i+1.
	/// </summary>
	protected Sprite[] buttonSprites;
	protected SpriteObject[] buttonObjects;
	
	
	/// <summary>
	/// The start index lets a page that reopens itself after a reset keep the same entry selected.
	/// </summary>
	public HotkeysMenu(int inPlayer, int inStartSelectedNr = 0) {
		player = inPlayer;
		startSelectedNumber = inStartSelectedNr;
	}
	
	public override void Init(Main inMain) {
		menuId = "HotkeysMenu";
		headlineString = inMain.gameText.GetString("keyboardSettings");
		subheading = new string[1]{"player "+player+" "+inMain.gameText.GetString("keyboard")};
		int buttonHeight = 18;
		
		outlineEnabled = true;
		menuWidth = 2;
		menuSeperationWidth = 140;
		menuSubSeperation = 9;
		menuSelectionTopSeperation = 0;
		menuMinWidth = 302;
		menuMinHeight = 118+buttonHeight*5;
		subheadingVer = 2;
		
		// Indices 0–8 are action rows that SetKey fills in later; 9 is "set to default" and 10 is
		// "back". The entry count must be set before base.Init.
		se = new string[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			inMain.gameText.GetString("setToDefault"),
			inMain.gameText.GetString("back")
		}; 		
		
		base.Init(inMain);
		
		// These are allocated only after base.Init, so the overrides below must cope with them
		// being null until this point.
		buttonStrings = new string[9];
		buttonSprites = new Sprite[9*2];
		buttonObjects = new SpriteObject[9];
		
		for(int i = 0; i < buttonObjects.Length; i++) {
			// Two actions per row, row i/2: for i=5, y = -2 + 2*18 = 34. Column x is set later in
			// UpdateSelection.
			selectionObjects[i].SetPos(0,-2+i/2*buttonHeight);
			buttonObjects[i] = new SpriteObject(main,"MenuButton"+i,null,0,-2+i/2*buttonHeight,content.transform,"Menu",40+orderOffset);
		}
		
		if(player == 1) {
			SetKey(0,inMain.keyboard.LeftKey_p0);
			SetKey(1,inMain.keyboard.ShootKey_p0);
			SetKey(2,inMain.keyboard.RightKey_p0);
			SetKey(3,inMain.keyboard.ThrowKey_p0);
			SetKey(4,inMain.keyboard.UpKey_p0);
			SetKey(5,inMain.keyboard.ActionKey_p0);
			SetKey(6,inMain.keyboard.DownKey_p0);		
			SetKey(7,inMain.keyboard.JumpKey_p0);
			SetKey(8,inMain.keyboard.DashKey_p0);
		}
		else {
			SetKey(0,inMain.keyboard.LeftKey_p1);
			SetKey(1,inMain.keyboard.ShootKey_p1);
			SetKey(2,inMain.keyboard.RightKey_p1);
			SetKey(3,inMain.keyboard.ThrowKey_p1);
			SetKey(4,inMain.keyboard.UpKey_p1);
			SetKey(5,inMain.keyboard.ActionKey_p1);
			SetKey(6,inMain.keyboard.DownKey_p1);		
			SetKey(7,inMain.keyboard.JumpKey_p1);
			SetKey(8,inMain.keyboard.DashKey_p1);
		}
		
		sf = startSelectedNumber;
		// The last two entries are centred using the width of their normal sprite and placed below
		// the five action rows (y = 1 + 18*5 = 91); "back" sits one menuSelectionSeperation lower.
		selectionObjects[se.Length-2].SetPos(-selectionSprites[(se.Length-2)*2].bounds.size.x/2,1+buttonHeight*5);
		selectionObjects[se.Length-1].SetPos(-selectionSprites[(se.Length-1)*2].bounds.size.x/2,1+menuSelectionSeperation+buttonHeight*5);
		if(player == 2) {
			
			controller = 0;
		}
		UpdateList();
	}
	
	public override bool ClickStart(int inPayer, int button) {
		// Only button 0 confirms; any other button is ignored without consuming the input.
		if(InputDenied(player) || button != 0) {
			return false;
		}
		
		// Each AssignKey also clears the same key from the other player, so a reset can unbind the
		// other player's conflicting keys.
		if(sf == se.Length-2) {
			if(player == 1) {
				AssignKey(KeyCode.LeftArrow,0);
				AssignKey(KeyCode.C,1);
				AssignKey(KeyCode.RightArrow,2);
				AssignKey(KeyCode.Z,3);
				AssignKey(KeyCode.UpArrow,4);
				AssignKey(KeyCode.X,5);
				AssignKey(KeyCode.DownArrow,6);
				AssignKey(KeyCode.V,7);
				AssignKey(KeyCode.B,8);
			}
			else {
				AssignKey(KeyCode.J,0);
				AssignKey(KeyCode.E,1);
				AssignKey(KeyCode.L,2);
				AssignKey(KeyCode.Q,3);
				AssignKey(KeyCode.I,4);
				AssignKey(KeyCode.W,5);
				AssignKey(KeyCode.K,6);
				AssignKey(KeyCode.R,7);
				AssignKey(KeyCode.F,8);	
			}
			
			// mainMenu is read into a local before Resume, and the page is rebuilt as a new
			// HotkeysMenu at the same selection.
			MainMenu addMenu = mainMenu;
			Resume();
			addMenu.AddSubMenu(new HotkeysMenu(player,sf),true);
			return true;
		}
		else if(sf == se.Length-1) {
			Resume();
			return true;
		}
		else {
			if(mainMenu.selectorSkull != null) {
				mainMenu.selectorSkull.SetActive(false);
			}
			
			// The selected row's label is passed on, and the selector skull is hidden while the
			// key prompt is open.
			mainMenu.AddSubMenu(new SelectKeyMenu(this,se[sf]),true);
			return true;
		}	
	}
	
	public override bool ClickBack(int inPayer) {
		if(InputDenied(player)) {
			return false;
		}
		Resume();
		return true;
	}
	
	/// <summary>
	/// Binds to whichever row is currently selected (sf).
	/// </summary>
	public void AssignKey(KeyCode inKey) {
		AssignKey(inKey,sf);
	}
	
	/// <summary>
	/// Binds a key to action index 0–8 for this page's player. A rejected key returns silently,
	/// leaving bindings, the display and changed untouched.
	/// </summary>
	public void AssignKey(KeyCode inKey,int inIndex) {
		//For reserved keys:
		if(inKey == KeyCode.LeftArrow && inIndex != 0) return;
		// Each arrow key is accepted only for its own direction: left 0, right 2, up 4, down 6.
		if(inKey == KeyCode.RightArrow && inIndex != 2) return;
		if(inKey == KeyCode.UpArrow && inIndex != 4) return;
		if(inKey == KeyCode.DownArrow && inIndex != 6) return;
		if(inKey == KeyCode.Escape || inKey == KeyCode.Backspace || inKey == KeyCode.Return) return;
		// Rejects JoystickButton0 to JoystickButton19, looked up by enum name.
		for(int i = 0; i < 20; i++) {
			if(inKey == (KeyCode)System.Enum.Parse(typeof(KeyCode),"JoystickButton"+i)) return;
		}
		// Only player 2 also rejects Mouse0 to Mouse6.
		if(player == 2) {
			for(int i = 0; i < 7; i++) {
				if(inKey == (KeyCode)System.Enum.Parse(typeof(KeyCode),"Mouse"+i)) return;
			}
		}
			
		
		// Clearing first keeps each key unique across all eighteen bindings, including those of
		// the other player.
		RemoveKeycode(inKey);
		
		// Each preference key matches the name of the keyboard field it mirrors, and the value is
		// the KeyCode name.
		if(player == 1) {
			switch(inIndex) {
				case 0:	
					main.keyboard.LeftKey_p0 = inKey;
					preferences.SetString("LeftKey_p0",inKey.ToString());
					break;
				case 1:
					main.keyboard.ShootKey_p0 = inKey;
					preferences.SetString("ShootKey_p0",inKey.ToString());
					break;
				case 2:
					main.keyboard.RightKey_p0 = inKey;
					preferences.SetString("RightKey_p0",inKey.ToString());
					break;
				case 3:
					main.keyboard.ThrowKey_p0 = inKey;
					preferences.SetString("ThrowKey_p0",inKey.ToString());
					break;
				case 4:
					main.keyboard.UpKey_p0 = inKey;
					preferences.SetString("UpKey_p0",inKey.ToString());
					break;
				case 5:
					main.keyboard.ActionKey_p0 = inKey;
					preferences.SetString("ActionKey_p0",inKey.ToString());
					break;
				case 6:
					main.keyboard.DownKey_p0 = inKey;
					preferences.SetString("DownKey_p0",inKey.ToString());
					break;
				case 7:
					main.keyboard.JumpKey_p0 = inKey;
					preferences.SetString("JumpKey_p0",inKey.ToString());
					break;
				case 8:
					main.keyboard.DashKey_p0 = inKey;
					preferences.SetString("DashKey_p0",inKey.ToString());
					break;
			}
		}
		else {
			switch(inIndex) {
				case 0:	
					main.keyboard.LeftKey_p1 = inKey;
					preferences.SetString("LeftKey_p1",inKey.ToString());
					break;
				case 1:
					main.keyboard.ShootKey_p1 = inKey;
					preferences.SetString("ShootKey_p1",inKey.ToString());
					break;
				case 2:
					main.keyboard.RightKey_p1 = inKey;
					preferences.SetString("RightKey_p1",inKey.ToString());
					break;
				case 3:
					main.keyboard.ThrowKey_p1 = inKey;
					preferences.SetString("ThrowKey_p1",inKey.ToString());
					break;
				case 4:
					main.keyboard.UpKey_p1 = inKey;
					preferences.SetString("UpKey_p1",inKey.ToString());
					break;
				case 5:
					main.keyboard.ActionKey_p1 = inKey;
					preferences.SetString("ActionKey_p1",inKey.ToString());
					break;
				case 6:
					main.keyboard.DownKey_p1 = inKey;
					preferences.SetString("DownKey_p1",inKey.ToString());
					break;
				case 7:
					main.keyboard.JumpKey_p1 = inKey;
					preferences.SetString("JumpKey_p1",inKey.ToString());
					break;
				case 8:
					main.keyboard.DashKey_p1 = inKey;
					preferences.SetString("DashKey_p1",inKey.ToString());
					break;
			}
		}
		// The label and sprites are refreshed only after storage, so the display shows the stored
		// key.
		SetKey(inIndex,inKey);
		UpdateList();
		changed = true;
	}
	
	/// <summary>
	/// Scans every action of both players. Each match is set to None in the keyboard settings and
	/// preferences, and its row on this page is redrawn.
	/// </summary>
	public void RemoveKeycode(KeyCode inKey) {
		if(main.keyboard.LeftKey_p0 == inKey) {
			main.keyboard.LeftKey_p0 = KeyCode.None;
			preferences.SetString("LeftKey_p0",KeyCode.None.ToString());
			SetKey(0,KeyCode.None);
		}
		if(main.keyboard.ShootKey_p0 == inKey) {
			main.keyboard.ShootKey_p0 = KeyCode.None;
			preferences.SetString("ShootKey_p0",KeyCode.None.ToString());
			SetKey(1,KeyCode.None);
		}
		if(main.keyboard.RightKey_p0 == inKey) {
			main.keyboard.RightKey_p0 = KeyCode.None;
			preferences.SetString("RightKey_p0",KeyCode.None.ToString());
			SetKey(2,KeyCode.None);
		}
		if(main.keyboard.ThrowKey_p0 == inKey) {
			main.keyboard.ThrowKey_p0 = KeyCode.None;
			preferences.SetString("ThrowKey_p0",KeyCode.None.ToString());
			SetKey(3,KeyCode.None);
		}
		if(main.keyboard.UpKey_p0 == inKey) {
			main.keyboard.UpKey_p0 = KeyCode.None;
			preferences.SetString("UpKey_p0",KeyCode.None.ToString());
			SetKey(4,KeyCode.None);
		}
		if(main.keyboard.ActionKey_p0 == inKey) {
			main.keyboard.ActionKey_p0 = KeyCode.None;
			preferences.SetString("ActionKey_p0",KeyCode.None.ToString());
			SetKey(5,KeyCode.None);
		}
		if(main.keyboard.DownKey_p0 == inKey) {
			main.keyboard.DownKey_p0 = KeyCode.None;
			preferences.SetString("DownKey_p0",KeyCode.None.ToString());
			SetKey(6,KeyCode.None);
		}
		if(main.keyboard.JumpKey_p0 == inKey) {
			main.keyboard.JumpKey_p0 = KeyCode.None;
			preferences.SetString("JumpKey_p0",KeyCode.None.ToString());
			SetKey(7,KeyCode.None);
		}
		if(main.keyboard.DashKey_p0 == inKey) {
			main.keyboard.DashKey_p0 = KeyCode.None;
			preferences.SetString("DashKey_p0",KeyCode.None.ToString());
			SetKey(8,KeyCode.None);
		}
		if(main.keyboard.LeftKey_p1 == inKey) {
			main.keyboard.LeftKey_p1 = KeyCode.None;
			preferences.SetString("LeftKey_p1",KeyCode.None.ToString());
			SetKey(0,KeyCode.None);
		}
		if(main.keyboard.ShootKey_p1 == inKey) {
			main.keyboard.ShootKey_p1 = KeyCode.None;
			preferences.SetString("ShootKey_p1",KeyCode.None.ToString());
			SetKey(1,KeyCode.None);
		}
		if(main.keyboard.RightKey_p1 == inKey) {
			main.keyboard.RightKey_p1 = KeyCode.None;
			preferences.SetString("RightKey_p1",KeyCode.None.ToString());
			SetKey(2,KeyCode.None);
		}
		if(main.keyboard.ThrowKey_p1 == inKey) {
			main.keyboard.ThrowKey_p1 = KeyCode.None;
			preferences.SetString("ThrowKey_p1",KeyCode.None.ToString());
			SetKey(3,KeyCode.None);
		}
		if(main.keyboard.UpKey_p1 == inKey) {
			main.keyboard.UpKey_p1 = KeyCode.None;
			preferences.SetString("UpKey_p1",KeyCode.None.ToString());
			SetKey(4,KeyCode.None);
		}
		if(main.keyboard.ActionKey_p1 == inKey) {
			main.keyboard.ActionKey_p1 = KeyCode.None;
			preferences.SetString("ActionKey_p1",KeyCode.None.ToString());
			SetKey(5,KeyCode.None);
		}
		if(main.keyboard.DownKey_p1 == inKey) {
			main.keyboard.DownKey_p1 = KeyCode.None;
			preferences.SetString("DownKey_p1",KeyCode.None.ToString());
			SetKey(6,KeyCode.None);
		}
		if(main.keyboard.JumpKey_p1 == inKey) {
			main.keyboard.JumpKey_p1 = KeyCode.None;
			preferences.SetString("JumpKey_p1",KeyCode.None.ToString());
			SetKey(7,KeyCode.None);
		}
		if(main.keyboard.DashKey_p1 == inKey) {
			main.keyboard.DashKey_p1 = KeyCode.None;
			preferences.SetString("DashKey_p1",KeyCode.None.ToString());
			SetKey(8,KeyCode.None);
		}
	}
	
	
	/// <summary>
	/// Rewrites both the localized action label and the key text for a row, then rebuilds that
	/// row's sprites. Rows outside 0–8 get no label.
	/// </summary>
	public void SetKey(int number, KeyCode inKey) {
		switch(number) {
			case 0:	
				se[number] = main.gameText.GetString("left");
				break;
			case 1:
				se[number] = main.gameText.GetString("shoot");
				break;
			case 2:
				se[number] = main.gameText.GetString("right");
				break;
			case 3:
				se[number] = main.gameText.GetString("throw");
				break;
			case 4:
				se[number] = main.gameText.GetString("cover");
				break;
			case 5:
				se[number] = main.gameText.GetString("action");
				break;
			case 6:
				se[number] = main.gameText.GetString("duck");
				break;
			case 7:
				se[number] = main.gameText.GetString("jump");
				break;
			case 8:
				se[number] = main.gameText.GetString("dash");
				break;
		}
		
		// mainMenu turns the KeyCode into its display text, which is kept until UpdateSelection
		// renders it.
		string keyCodeString = mainMenu.KeyCodeToString(inKey);				
		buttonStrings[number] = keyCodeString;
		UpdateSelection(number);
	}
	
	/// <summary>
	/// Runs the base list update, then chooses which key-text sprite each action row shows.
	/// </summary>
	public override void UpdateList() {
		base.UpdateList();
		
		// The arrays are null before Init allocates them and after Kill clears them.
		if(buttonObjects == null) return;
		
		if(ShowSelection()) {			
			for(int i = 0; i < buttonObjects.Length; i++) {
				// Only the selected row uses its highlighted variant: with sf=3, row 3 shows
				// buttonSprites[7] and the others show buttonSprites[2*i].
				buttonObjects[i].SetSprite(buttonSprites[i*2+(sf == i ? 1 : 0)]);
			}
			if(sf < buttonObjects.Length) {
				// For action rows the skull goes 8 px left of the key text and 3 px above the row;
				// the base positions it for entries 9 and 10.
				mainMenu.SetSkullPosition((int)buttonObjects[sf].x-8,(int)selectionObjects[sf].y-3,content.transform);
			}
		}
		else {
			for(int i = 0; i < buttonObjects.Length; i++) {
				buttonObjects[i].SetSprite(buttonSprites[i*2]);
			}
		}
		
	}
	
	/// <summary>
	/// For action rows it builds normal and highlighted sprites for the label and the key text,
	/// then places them in the left or right column.
	/// </summary>
	protected override void UpdateSelection(int inIndex) {
		if(inIndex < 9) {
			int[] buttonSizeArray = gfx.GetSmallTextSize(se[inIndex],0,true);
			selectionSprites[inIndex*2] = gfx.GetSmallTextSprite(se[inIndex],0,buttonSizeArray,true);
			selectionSprites[inIndex*2+1] = gfx.GetSmallTextSprite(se[inIndex],1,buttonSizeArray,true);
			// Even rows except 8 go in the left column; odd rows and row 8 go in the right column.
			selectionObjects[inIndex].SetPosX(inIndex%2 == 0 && inIndex != 8 ? -76 : 53);
			
			int[] textSizeArray = gfx.GetSmallTextSize(buttonStrings[inIndex],0,true);
			buttonSprites[inIndex*2] = gfx.GetSmallTextSprite(buttonStrings[inIndex],0,textSizeArray,true);	
			buttonSprites[inIndex*2+1] = gfx.GetSmallTextSprite(buttonStrings[inIndex],1,textSizeArray,true);
			// The key text is right-aligned so it ends at -84 or 45: a 20 px wide text in the left
			// column is placed at x = -104.
			buttonObjects[inIndex].SetPosX((inIndex%2 == 0 && inIndex != 8 ? -84 : 45)-textSizeArray[0]);
			
			UpdateList();
		}
		else {
			// Entries 9 and 10 keep the base rendering.
			base.UpdateSelection(inIndex);
		}
		
	}
	
	
	public override void SetVisible(bool inVisible) {
		base.SetVisible(inVisible);
		if(buttonObjects != null) {
			for(int i = 0; i < buttonObjects.Length; i++) {
				buttonObjects[i].SetVisible(inVisible);
			}
		}
	}
	
	/// <summary>
	/// The grid is rows 0|1, 2|3, 4|5, 6|7, then 8 alone on the right, then 9 and 10 stacked. The
	/// cases below cover moves the base step would get wrong; sound plays only when MoveSelection
	/// succeeds.
	/// </summary>
	public override bool ClickUp(int player) {
		if(InputDenied(player)) {
			return false;
		}
		
		if(sf == 0 && MoveSelection(-1)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		// From 8 (right column) up to 7, the entry directly above it.
		if(sf == 8 && MoveSelection(-1)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		// From "set to default" in the left column, up to 6, skipping 8 which has no left-column
		// cell.
		if(sf == 9 && leftSide && MoveSelection(-3)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		// From 9 or 10, one step up: 9→8 and 10→9.
		if(sf >= 9 && MoveSelection(-1)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		
		return base.ClickUp(player);
	}		
	
	public override bool ClickDown(int player) {
		if(InputDenied(player)) {
			return false;
		}
		
		// From "back", the step is 1 if the left column was last chosen, otherwise 2.
		if(sf == se.Length-1 && MoveSelection(leftSide ? 1 : 2)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		// 6 has nothing below it in the left column, so it jumps to 9.
		if(sf == 6 && MoveSelection(3)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		// One step down: 7→8, 8→9 and 9→10.
		if(sf >= 7 && MoveSelection(1)) {
			snd.PlayMenuSound(mainMenu.selectSound,1f);
			return true;
		}
		
		return base.ClickDown(player);
	}
	
	/// <summary>
	/// leftSide is recorded even when no move happens. Entries 8 and above have no horizontal
	/// neighbour, so the input is refused.
	/// </summary>
	public override bool ClickLeft(int player) {
		leftSide = true;
		if(sf >= 8) return false;
		return base.ClickLeft(player);
	}
	
	public override bool ClickRight(int player) {
		leftSide = false;
		if(sf >= 8) return false;
		return base.ClickRight(player);
	}
	
	/// <summary>
	/// Signs are regenerated only when a binding changed while the page was open. Button objects
	/// are killed before the base page.
	/// </summary>
	public override void Kill() {
		if(changed) {
			gfx.ReGenerateSigns();
		}
		
		buttonStrings = null;
		buttonSprites = null;
		if(buttonObjects != null) {
			for(int i = 0; i < buttonObjects.Length; i++) {
				buttonObjects[i].Kill();
			}
			buttonObjects = null;
		}
		
		base.Kill();
	}
}
