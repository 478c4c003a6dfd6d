/*
 * Gamepad settings page for one player. The top rows are button bindings laid out two per row,
 * each with a label and a button glyph, followed by single rows for vibration, defaults,
 * controller assignment and back. Init sizes se from the controller's button set, builds the glyph
 * objects and loads the current bindings through SetButton. Choosing a binding row opens
 * SelectButtonMenu with this page; AssignButton writes a new binding to GamePad and relabels any
 * row ReplaceButton reports. Defaults and controller changes reopen a fresh GamePadMenu, and
 * changed makes Kill regenerate signs.
 */
using UnityEngine;

public class GamePadMenu : MenuPage
{
    /// <summary>
    /// Set by any binding or default change and read by Kill.
    /// </summary>
    private bool changed    = false;
	private int player;
	private int startSelectedNumber;
	
	//buttons
	protected string[] buttonStrings;
	protected Sprite[] buttonSprites;
	protected SpriteObject[] buttonObjects;

    /// <summary>
    /// Column last chosen with Left or Right. It picks the step size when moving between the
    /// binding grid and the single rows.
    /// </summary>
    private bool leftSide = true;
    private string rumbleTerminology = "vibration";

    private bool additionalButtons;
    private int buttonCount;
    string buttonsVersion;

    public GamePadMenu(int inPlayer, int inStartSelectedNr = 0)
	{
		player = inPlayer;
		startSelectedNumber = inStartSelectedNr;
	}
	
	
	public override void Init(Main inMain)
	{
		menuId								= "GamePadMenu";	
		headlineString						= inMain.gameText.GetString("gamepadSettings");
        subheading                          = new string[]{inMain.gameText.GetString("player")+" "+player+" "+inMain.gameText.GetString("gamepad")};

        // Pixel height of one row of bindings.
        int addHeight = 18;

        outlineEnabled = true;
		menuWidth							= 2;
        menuSeperationWidth                 = 140;
		menuSubSeperation					= 9;
		menuSelectionTopSeperation			= 0;
        menuMinWidth = 302;
        menuMinHeight = 156 + addHeight * 2;
        subheadingVer = 2;
        
        // Unknown controllers also get Start and Back rows, giving 7 bindings instead of 5. The
        // extra row adds (7-5)/2*18 = 18 to the minimum height.
        additionalButtons                   = inMain.gfx.controllerButtonsVersion[player - 1] == "ButtonsUnknown"; 
        buttonCount                         = additionalButtons ? 7 : 5;
        menuMinHeight += (buttonCount-5) / 2 * 18;

		// Layout of se: bindings 0..buttonCount-1, then rumble, set default, assign and back.
		// These last rows are indexed from the end so they follow whatever buttonCount is.
		se = new string[buttonCount+4];
        
		se[se.Length - 4] = inMain.gameText.GetString(rumbleTerminology) + ": " + inMain.gamepad.GetRumbleString(player);
		
		for(int i = 0; i < buttonCount; i++)
		{
			// Binding labels start blank; SetButton fills them after base.Init.
			se[i]							= "";
		}
		
		se[se.Length - 3] = inMain.gameText.GetString("setToDefault");
		se[se.Length - 2] = inMain.gameText.GetString("assignGamepad");
		se[se.Length - 1] = inMain.gameText.GetString("back"        );
		
		base.Init(inMain);
		
		buttonStrings					= new string[buttonCount];
		// Holds two sprites per binding: i*2 is normal and i*2+1 is selected, matching
		// selectionSprites.
		buttonSprites					= new Sprite[buttonCount*2];
		buttonObjects					= new SpriteObject[buttonCount];
		for(int i = 0; i < buttonObjects.Length; i++)
		{
			// i/2 places two bindings per row: 0 and 1 at y -2, 2 and 3 at 16, and 4 at 34. The x
			// positions are set later in UpdateSelection.
			selectionObjects[i].SetPos(0,-2+i/2*addHeight);
			buttonObjects[i]	= new SpriteObject(main, "MenuButton"+i, null, 0, -2+i/2*addHeight, content.transform, "Menu", 40+orderOffset, 1.0F, 1.0F, true);
		}
		
		//set the buttons
		gfx.SetPlayerButtonTexture(player);
		
		// The bool argument is true for player 1's bindings and false for the other set.
		if(player == 1)
		{
			SetButton(0, inMain.gamepad.GetAssignedJumpButton  (true));
			SetButton(1, inMain.gamepad.GetAssignedFireButton  (true));
			SetButton(2, inMain.gamepad.GetAssignedActionButton(true));
			SetButton(3, inMain.gamepad.GetAssignedThrowButton (true));
			SetButton(4, inMain.gamepad.GetAssignedDashButton  (true));

            if (additionalButtons)
            {
                SetButton(5, inMain.gamepad.GetAssignedStartButton(true));
                SetButton(6, inMain.gamepad.GetAssignedBackButton(true));
            }
        }
		else
		{
            SetButton(0, inMain.gamepad.GetAssignedJumpButton(false));
            SetButton(1, inMain.gamepad.GetAssignedFireButton(false));
            SetButton(2, inMain.gamepad.GetAssignedActionButton(false));
            SetButton(3, inMain.gamepad.GetAssignedThrowButton(false));
            SetButton(4, inMain.gamepad.GetAssignedDashButton(false));

            if (additionalButtons)
            {
                SetButton(5, inMain.gamepad.GetAssignedStartButton(false));
                SetButton(6, inMain.gamepad.GetAssignedBackButton(false));
            }
        }
		
		gfx.ResetButtonTexture();
		
		for(int i = buttonObjects.Length; i < se.Length; i++)
		{
			// Rows after the bindings are centered horizontally below the grid. With 5 bindings
			// the rumble row sits at 19+36 = 55, and each later row is menuSelectionSeperation
			// lower.
			selectionObjects[i].SetPos(-(selectionSprites[i*2].bounds.size.x)/2, 19+addHeight*2+(buttonCount-5)/2*18+(i-buttonObjects.Length)*menuSelectionSeperation);
		}
		
		sf = startSelectedNumber;
		
		//set second player to keyboard default, because we don't know any better right?
		if(player == 2)
		{
			controller = 0;
		}

        // Stored so Update can detect a controller type change.
        buttonsVersion = main.gfx.controllerButtonsVersion[player - 1];
        UpdateList();
	}

    public override void Update(bool inUpdateControls)
    {
        // Row count and glyphs depend on the controller type. So when it changes, a new page is
        // opened for the new type (except touch) and this one calls Resume.
        if (buttonsVersion != main.gfx.controllerButtonsVersion[player - 1])
        {
            if(main.gfx.controllerButtonsVersion[player-1] != "ButtonsTouch")
                main.mainMenu.AddSubMenu(new GamePadMenu(player), true);
            Resume();
        }
        else base.Update(inUpdateControls);
    }


    /// <summary>
    /// inVal goes to GamePad.ChangeRumble and the result is saved per player. The row is
    /// re-centered and the skull moved, because the text width can change.
    /// </summary>
    void ChangeRumble(int inVal)
    {
        main.gamepad.ChangeRumble(player, inVal);
        preferences.SetInt("rumble" + player, main.gamepad.GetRumble(player));
        se[se.Length - 4] = main.gameText.GetString(rumbleTerminology) + ": " + main.gamepad.GetRumbleString(player);
        UpdateSelection(se.Length - 4);
        selectionObjects[sf].SetPosX(-(selectionSprites[sf*2].bounds.size.x)/2);
        main.mainMenu.SetSkullPosition((int)selectionObjects[sf].x - 8, (int)selectionObjects[sf].y - 3, content.transform);
    }

    public override bool ClickStart(int inPlayer, int button)
	{
        if (InputDenied(inPlayer)) return false;

		if (button != 0) return false;

        if (sf == se.Length - 4)
        {
            //Rumble something and change it.
            ChangeRumble(0);
            return true;
        }
		
		// Resets vibration to 100 and restores the default bindings. It then reopens the page at
		// the same row so every label is rebuilt.
		if(sf == se.Length-3)//set default
		{
			main.gamepad.SetRumble(player, 100);
            preferences.SetInt("rumble" + player, main.gamepad.GetRumble(player));
			
		    if (player == 1)
				main.gamepad.SetDefaultAssign(true, true);
			else
				main.gamepad.SetDefaultAssign(false, true);
			
			changed = true;
			
            main.mainMenu.AddSubMenu(new GamePadMenu(player, sf), true);
			Resume();	
			return true;
		}
		else if(sf == se.Length-2)//assign controller
		{
			if(player == 1)
				main.mainMenu.AddSubMenu(new ConnectController(), true);
			else
                main.mainMenu.AddSubMenu(new ConnectController2(), true);
			return true;
		}
		else if (sf == se.Length - 1)//back
		{
			Resume();
			return true;
		}
		else
		{
            // A binding row opens the button picker only for player 1's input, or when player 1
            // has a controller. The skull is hidden while the picker is open.
            if (inPlayer == 1 || main.gamepad.GetPlayerHasController(1))
            {
                if (main.mainMenu.selectorSkull != null)
                    main.mainMenu.selectorSkull.SetActive(false);
                main.mainMenu.AddSubMenu(new SelectButtonMenu(this, se[sf], player), true);
                return true;
            }

            return false;
		}
	}
	
	//return to previous menu
	public override bool ClickBack(int inPlayer)
	{
        if (InputDenied(inPlayer)) return false;

		Resume();

		return true;
	}
	
	public void AssignButton(string inButton)
	{
		AssignButton(sf, inButton);
	}
	
	public void AssignButton(int inIndex, string inButton)
	{
        // Does nothing until preferences are initialized.
        if (!preferences.preferencesInitialized) return;
        
        int cg = -1;
		string old = "";
		GamePad gp = main.gamepad;
	    switch(inIndex)
		{
		    case 0: old = gp.GetAssignedJumpButton(player == 1); break;
		    case 1: old = gp.GetAssignedFireButton(player == 1); break;
		    case 2: old = gp.GetAssignedActionButton(player == 1); break;
		    case 3: old = gp.GetAssignedThrowButton(player == 1); break;
		    case 4: old = gp.GetAssignedDashButton(player == 1); break;
		    case 5: old = gp.GetAssignedStartButton(player == 1); break;
		    case 6: old = gp.GetAssignedBackButton(player == 1); break;
		}
		// When the row held a different key, ReplaceButton is called with the new and old keys. A
		// non-negative result is the row that then gets labeled with the old key.
		if(!string.IsNullOrEmpty(old) && old != inButton)
		    cg = gp.ReplaceButton(player == 1, inButton, old);

        switch (inIndex)
        {
            case 0: gp.AssignJumpButton  (player == 1, inButton, true); break;
            case 1: gp.AssignFireButton  (player == 1, inButton, true); break;
            case 2: gp.AssignActionButton(player == 1, inButton, true); break;
            case 3: gp.AssignThrowButton (player == 1, inButton, true); break;
            case 4: gp.AssignDashButton (player == 1, inButton, true); break;
            case 5: gp.AssignStartButton(player == 1, inButton, true); break;
            case 6: gp.AssignBackButton(player == 1, inButton, true); break;
        }
		SetButton(inIndex, inButton);
		if(cg >= 0)
		    SetButton(cg, old);

        UpdateList();
		changed = true;
	}

    /// <summary>
    /// Sets the label from inIndex and the glyph text via StringToButtonCode. inIndex must be below
    /// buttonCount, the length of buttonStrings.
    /// </summary>
    public void SetButton(int inIndex, string inKey)
	{
		switch(inIndex)
		{
			case  0: se[0] = main.gameText.GetString("jump"   ); break;
			case  1: se[1] = main.gameText.GetString("shoot"  ); break;
			case  2: se[2] = main.gameText.GetString("action" ); break;
			case  3: se[3] = main.gameText.GetString("throw"  ); break;
			case  4: se[4] = main.gameText.GetString("dash" ); break;
		    case  5: se[5] = main.gameText.GetString("start"); break;
		    case  6: se[6] = main.gameText.GetString("back"); break;
		}
		buttonStrings[inIndex]			= main.mainMenu.StringToButtonCode(inKey);
		
		UpdateSelection(inIndex);
	}
	
	public override void UpdateList()
	{
		base.UpdateList();
		// This guard covers calls made before Init allocates buttonObjects and after Kill clears
		// it.
		if(buttonObjects == null) return;
		if(ShowSelection())
		{
			for(int i = 0; i < buttonObjects.Length; i++)
			{
				// The selected binding shows its highlighted glyph, from the odd slot.
				buttonObjects[i].SetSprite(buttonSprites[i*2 + (sf == i ? 1 : 0)]);
			}
            // For binding rows the skull goes 8 px left of the glyph rather than the label.
            if (sf < buttonObjects.Length)
                main.mainMenu.SetSkullPosition((int)buttonObjects[sf].x - 8, (int)selectionObjects[sf].y - 3, content.transform);
		}
		else
		{
			for(int i = 0; i < buttonObjects.Length; i++)
			{
				buttonObjects[i].SetSprite(buttonSprites[i*2]);
			}
		}
	}
	
	protected override void UpdateSelection(int inIndex)
	{
        if (inIndex < buttonCount)
        {
            // Label x is -76 for the even, left column and 53 for the odd, right column.
            const int kWidth = 76;

            //horizontal look
            gfx.SetPlayerButtonTexture(player);
            int[] si0 = gfx.GetSmallTextSize(se[inIndex], 0, true);
            selectionSprites[inIndex * 2] = gfx.GetSmallTextSprite(se[inIndex], 0, si0, true);
            selectionObjects[inIndex].SetPosX(inIndex % 2 == 0 ? -kWidth : 53);
            selectionSprites[inIndex * 2 + 1] = gfx.GetSmallTextSprite(se[inIndex], 1, si0, true);
            int[] si = gfx.GetSmallTextSize(buttonStrings[inIndex], 0, true);
            buttonSprites[inIndex * 2] = gfx.GetSmallTextSprite(buttonStrings[inIndex], 0, si, true);
            // The glyph's right edge is at -84 or 45 minus its width, so it sits left of its
            // label. A 10 px glyph on row 0 lands at -94.
            buttonObjects[inIndex].SetPosX((inIndex % 2 == 0 ? -84 : 45) - si[0]);
            buttonSprites[inIndex * 2 + 1] = gfx.GetSmallTextSprite(buttonStrings[inIndex], 1, si, true);

            gfx.ResetButtonTexture();
            UpdateList();
        }
        else
        {
            base.UpdateSelection(inIndex);
            // The rumble text changes width, so that row is re-centered.
            if (inIndex == se.Length - 4)
            {
                selectionObjects[inIndex].SetPosX(-(selectionSprites[inIndex * 2].bounds.size.x) / 2);
            }
        }
	}
	
	public override void SetVisible(bool inVisible)
	{
		base.SetVisible(inVisible);
		if(buttonObjects == null) return;
		for(int i = 0; i < buttonObjects.Length; i++)
		{
			buttonObjects[i].SetVisible(inVisible);
		}
	}

    public override bool ClickUp(int inPlayer)
    {
        if (InputDenied(inPlayer)) return false;

            // From the rumble row with the right column remembered, a step of 2 lands on the last
            // right-column binding: index 3 with 5 bindings, 5 with 7.
            if (sf == 0 && MoveSelection(-1))
            {
                snd.PlayMenuSound(mainMenu.selectSound, 1);
                return true;
            }
            else if (sf == buttonCount && !leftSide && MoveSelection(-2))
            {
                snd.PlayMenuSound(mainMenu.selectSound, 1);
                return true;
            }
            else if (sf >= buttonCount && MoveSelection(-1))
            {
                snd.PlayMenuSound(mainMenu.selectSound, 1);
                return true;
            }
        return base.ClickUp(inPlayer);
    }

    public override bool ClickDown(int inPlayer)
    {
        if (InputDenied(inPlayer)) return false;

            // From back, the step is 1 or 2 depending on leftSide.
            if (sf == se.Length - 1)
            {
            if (MoveSelection(leftSide ? 1 : 2))
                {
                    snd.PlayMenuSound(mainMenu.selectSound, 1);
                    return true;
                }
            }
            // The last binding and every row below it move one step at a time.
            if (sf >= buttonCount - 1 && MoveSelection(1))
            {
                snd.PlayMenuSound(mainMenu.selectSound, 1);
                return true;
            }
        return base.ClickDown(inPlayer);
    }

    public override bool ClickLeft(int inPlayer)
    { 
        // There is no InputDenied check here. The rumble row lowers by 1 through ChangeRumble.
        if (sf == se.Length - 4)
        {
            ChangeRumble(-1);
            return true;
        }

        leftSide = true;
        // leftSide is recorded even from the single rows. From the last binding down, Left does
        // nothing and returns false.
        if (sf >= buttonCount - 1) return false;

        return base.ClickLeft(inPlayer);
    }

    public override bool ClickRight(int inPlayer)
    {
        if (sf == se.Length - 4)
        {
            ChangeRumble(1);
            return true;
        }

        leftSide = false;
        // Same as ClickLeft: the right column is recorded, and single rows ignore Right.
        if (sf >= buttonCount - 1) return false;

        return base.ClickRight(inPlayer);
    }
	
	public override void Kill()
	{
		buttonStrings = null;
		buttonSprites = null;
		
		if(buttonObjects != null)
		{
			for(int i = 0; i < buttonObjects.Length; i++)
				buttonObjects[i].Kill();
			buttonObjects = null;
		}

        // gfx is read into a local before base.Kill, so ReGenerateSigns is called on that local
        // afterwards.
        var g = gfx;

		base.Kill();

        if (changed)
            g.ReGenerateSigns();
	}
}
