/*
 * Runs the bounty-hunter selection screen as a small state machine driven by Update: an "intro"
 * phase fades the music and brings up the projector screens, a "choose" phase lets one or two
 * players move between three characters, lock one in and test-fire it, and an "exit" phase saves
 * the choice, creates or updates the save data and hands control to the next menu. DoAnimations
 * runs every frame in every phase, so the decorative sprites and avatars keep moving whatever the
 * status. Input handlers (buttons and touch) only change selection state (selectedNr, locked,
 * selected, fireAction) and then call UpdateVisuals, which repositions and re-skins the screens,
 * markers and info text from that state. Player numbers are 1-based in the Click* handlers and
 * MoveList, but 0-based as array indices and in SetAvatarSprite and ClearGunFire.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Menu page built in Init and torn down in Kill; all SpriteObjects are children of the background
/// transform or the main menu object, so both methods must stay in step when objects are added.
/// </summary>
public class ChoosePlayerMenu : MenuPage
{
	/// <summary>
	/// Per player (index 0 and 1), six objects: legs at even indices 0, 2, 4 and the body parented
	/// to those legs at odd indices 1, 3, 5, for the three characters in slot order. Left empty in
	/// arcade mode.
	/// </summary>
	private SpriteObject[][] charachterSpriteObjects = new SpriteObject[2][];
	private GameObject background;
	private Transform parent;
	/// <summary>
	/// One blinking frame per player that sits over that player's current projector screen.
	/// </summary>
	private SpriteObject[] selectionSquare;
	private SpriteObject projectorScreenAnna, projectorScreenJaw, projectorScreenMow;
	private SpriteObject projectorLight, projectorBlue;
	private SpriteObject smoke1, smoke2, thumb, fan, hologram, player1Marker, player2Marker, player1Screen, player2Screen;
	private Sprite[] playerTextSprite;
	private SpriteObject[] gunfires;
	private SpriteObject chooseText;
	private SpriteRenderer chooseSr;
	private Sprite chooseSprite;
	private SpriteObject[] infoSprites;
	/// <summary>
	/// Active player count; starts from gameData in Init and is changed at runtime by
	/// ChangedPlayerNumber.
	/// </summary>
	private int players = 1;
	/// <summary>
	/// Slot (0 to 2) each player has highlighted; -1 means no slot yet, which is the state until
	/// the intro finishes and for player 2 in one-player mode.
	/// </summary>
	private int[] selectedNr = new int[]{-1, -1};
	private int hologramFrame;
	/// <summary>
	/// True once a player has confirmed a character; a locked player ignores moves and shooting,
	/// and the other player cannot land on that slot.
	/// </summary>
	private bool[] locked = new bool[2];
	/// <summary>
	/// Per character, which of its four select comments plays next; cycled after each reload
	/// animation.
	/// </summary>
	private int[] talkIndex = new int[3];
	private Sprite[] sprites;
	private Sprite[][] charachterSprites;
	/// <summary>
	/// Per player, x/y pairs for the legs of each character, written only for the currently
	/// selected slot in UpdateVisuals.
	/// </summary>
	private int[][] charachterLocation;
	public List<SpriteObject> menuChoices = new List<SpriteObject>();
	private SpriteObject[] touchButtons;
	private Sprite[] touchButtonSprites;
	/// <summary>
	/// Set while a touch drag has already moved the selection, so the matching TouchEnd does not
	/// also treat the release as a confirm.
	/// </summary>
	protected bool touchSelectBlock;
	/// <summary>
	/// Marker heights: index 0 is the normal row, index 1 the offset row used by whichever player
	/// moved last when both share a slot, so the two labels don't overlap.
	/// </summary>
	private int[] markerY = new int[] { -80, -72 };
	private string origin;
	/// <summary>
	/// One-player "info" view: the first confirm shows the hologram and character text instead of
	/// locking, and a second confirm locks and exits.
	/// </summary>
	private bool selected;
	/// <summary>
	/// 1 or 2; decides which marker goes to the offset row when both players share a slot.
	/// </summary>
	private int lastMovedPlayer;
	/// <summary>
	/// DoExit waits for this before leaving; it stays false while a new story save slot is still
	/// being written.
	/// </summary>
	private bool saveSlotDone;
	/// <summary>
	/// File name of the character whose reload animation finished during exit; passed to
	/// StartCarIntro.
	/// </summary>
	private string lastSelected;
	/// <summary>
	/// Swallows the first confirm after player 2 joins, so the join press does not also lock a
	/// character.
	/// </summary>
	private bool playerJustAdded;

	public SpriteObject shootButton;

	private int animTime;
	/// <summary>
	/// Per player and character, the key into playerTopAnims of the body animation now playing.
	/// </summary>
	private string[][] animsBody;
	/// <summary>
	/// Current pair index into the active playerTopAnims array; -1 means "start from pair 0 on the
	/// next step".
	/// </summary>
	private int[][] animNrs;
	private int[][] animFrameTime;
	private int[][] animFrameMax;
	/// <summary>
	/// Counts frames for the idle legs loop; each entry of playerLegsAnim is shown for two frames.
	/// </summary>
	private int[][] animLegsTimes;
	/// <summary>
	/// Each array is a list of (body sprite index, frames to hold) pairs, so an array of length n
	/// has n/2 steps. For example, "reload" shows sprite 1 for 8 frames, then 5 for 8, 6 for 6, 2
	/// for 5 and 1 for 4.
	/// </summary>
	private Dictionary<string, int[]> playerTopAnims;
	/// <summary>
	/// Brightness of the projector flash; decays by 0.2 per frame in DoAnimations, so 1 fades in 5
	/// frames and 2 in 10.
	/// </summary>
	private float blueAlpha;
	private bool arcade;

	/// <summary>
	/// Frame at which the projector screens appear; held high so the intro checks cannot fire until
	/// DoIntro sets it to 130 at frame 20.
	/// </summary>
	private int introStarTime = 9000;
	/// <summary>
	/// Frames left in the current shot's muzzle-flash sequence, per player; a new shot can start
	/// only when it reaches 0.
	/// </summary>
	private int[] fireTime = new int[2];
	/// <summary>
	/// Shoot state per player: 0 idle, 1 button held and waiting to fire, 2 shot fired. Only a
	/// release resets it to 0, so each press fires once.
	/// </summary>
	private int[] fireAction = new int[2];
	private int[] playerWeaponRate = new int[3];

	/// <summary>
	/// (x, y) body offsets for the eight run frames, added to the base offset (-26, -43) in
	/// DoAnimations.
	/// </summary>
	private readonly int[] playerPosAnim = new int[]{2, 0, 2, -1, 2, 0, 2, 0, 2, 0, 2, -1, 2, 0, 2, 0};
	/// <summary>
	/// Leg sprite indices for the idle loop; 40 entries at two frames each give an 80-frame cycle.
	/// </summary>
	private readonly int[] playerLegsAnim = new int[]{8, 8, 8, 8, 8, 8, 8, 8, 9, 9, 9, 9, 10, 10, 10, 11, 11, 11,
		12, 12, 12, 13, 13, 13, 14, 14, 14, 15, 15, 15, 14, 14, 13, 13, 12, 12, 
		11, 11, 9, 9
	};

	/// <summary>
	/// Saved run frame and timer per player and character, so a run interrupted by a shot resumes
	/// at the same point and the legs keep running while the body fires.
	/// </summary>
	private int[][] runIndex = new int[][]{new int[3], new int[3]};
	private int[][] runTime = new int[][]{new int[3], new int[3]};

	private string[] bountyHunterName = new string[] { "Mamba", "SawJaw", "MowMan" };
	private string[] bountyHunterFileName = new string[] { "mamba", "sawjaw", "mowman" };

	/// <summary>
	/// The origin names the menu that opened this page and decides where Back and the final exit go
	/// ("ComputerMap", "PauseMenu", "DifficultyMenu" or another menu).
	/// </summary>
	public ChoosePlayerMenu( string inOrigin ) {
		origin = inOrigin;
	}

	/// <summary>
	/// Loads all sprites and clips, builds every SpriteObject in their start states (mostly
	/// inactive or transparent) and starts the intro. controller and menuId are set before
	/// base.Init.
	/// </summary>
	public override void Init ( Main inMain )
	{
		menuId = "ChoosePlayerMenu";
		controller = 0;
		base.Init ( inMain );
		arcade = main.gameData.gameMode == GameMode.Arcade;
		status = "intro";
		
		if ( main.gameData.players == 2 ) {
			players = 2;
		}
		
		#region CreateSprites
		sprites = Resources.LoadAll< Sprite >( "Menu/ChooseBountyHunter" );
		// Arcade mode replaces only the background image; the other sprite indices from the sheet
		// are still used.
		if ( arcade ) {
			sprites[0] = Resources.Load<Sprite>("Menu/ArcadeCharacterSelect");
		}
		charachterSprites = new Sprite[6][];
		charachterSprites[0] = Resources.LoadAll< Sprite >( "Players/Mamba/Legs" );
		charachterSprites[1] = Resources.LoadAll< Sprite >( "Players/Mamba/MainGun" );
		charachterSprites[2] = Resources.LoadAll< Sprite >( "Players/SawJaw/Legs" );
		charachterSprites[3] = Resources.LoadAll< Sprite >( "Players/SawJaw/MainGun" );
		charachterSprites[4] = Resources.LoadAll< Sprite >( "Players/MowMan/Legs" );
		charachterSprites[5] = Resources.LoadAll< Sprite >( "Players/MowMan/MainGun" );
		#endregion
		snd.AddLevelClip("SelectPlayer", "audio/gui/chooseplayermenu/SelectPlayer");
		snd.AddLevelClip("SelectBack", "Audio/GUI/ChoosePlayerMenu/SelectBack");
		snd.AddLevelClip("SmallCPU", "Audio/GUI/ChoosePlayerMenu/SmallCPU");

		// Random.Range with int bounds excludes the upper bound, so each starts at 0 to 3,
		// matching the four comment clips.
		talkIndex[0] = Random.Range ( 0, 4 );
		talkIndex[1] = Random.Range ( 0, 4 );
		talkIndex[2] = Random.Range ( 0, 4 );
		animsBody = new string[][]{new string[]{"run", "run", "run"}, new string[]{"run", "run", "run"}};
		animNrs = new int[][]{new int[3], new int[3]};
		animFrameTime = new int[][]{new int[3], new int[3]};
		animLegsTimes = new int[][]{new int[3], new int[3]};
		animFrameMax = new int[][]{new int[3], new int[3]};
		playerTopAnims = new Dictionary<string, int[]>
		{
			{"reload", new int[]{1, 8, 5, 8, 6, 6, 2, 5, 1, 4}},
			{"turn", new int[]{1, 4, 2, 5, 9, 6, 8, 30, 9, 6, 2, 5, 1, 4, 0, 30}},
			{"stand", new int[]{0, 16, 0, 8, 0, 7, 0, 6, 0, 6, 0, 6, 0, 6, 0, 6, 0, 4, 0, 4, 0, 4, 0, 4, 0, 4}},
			{"run", new int[]{0, 3, 0, 3, 0, 3, 3, 3, 0, 3, 0, 3, 0, 3, 3, 3}},
			{"shootMowMan", new int[]{4, 3, 1, 3, 0, 3}},
			{"shootSawJaw", new int[]{4, 6, 5, 5, 6, 7, 1, 3, 0, 3}},
			{"shootMamba", new int[]{4, 12, 5, 6, 1, 8, 0, 8}},
		};

		charachterSpriteObjects[0] = new SpriteObject[6];
		charachterSpriteObjects[1] = new SpriteObject[6];
		
		charachterLocation = new int[][]{new int[6], new int[6]};
		
		playerWeaponRate[0] = main.gameValues.GetPlayerWeaponRate ( "mainMamba" );
		playerWeaponRate[1] = main.gameValues.GetPlayerWeaponRate ( "mainSawJaw" );
		playerWeaponRate[2] = main.gameValues.GetPlayerWeaponRate ( "mainMowMan" );

		#region CreateObjects
		background = gfx.MakeMenuObject( "Background", null, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -2 );
		gfx.SetSprite( background, sprites[0] );
		parent = background.transform;

		selectionSquare = new SpriteObject[2];
		// Both squares start inactive and are placed by UpdateVisuals once the choose phase
		// begins.
		selectionSquare[0] = new SpriteObject( main, "SelectedBlinkerpl1", sprites[43], -98, -92, parent, "Menu", 1, 1, 1, false );
		selectionSquare[1] = new SpriteObject( main, "SelectedBlinkerpl2", sprites[64], -98, -92, parent, "Menu", 2, 1, 1, false );
		
		projectorLight = new SpriteObject( main, "Projectorlight", sprites[30], -96, 36, parent, "Menu", -1, 1, 1, !arcade );
		// Starts at 193 units wide so it covers all three screens; ClickStart narrows it to 65
		// over one screen for a two-player lock flash, and DoAnimations restores the width when
		// the flash ends.
		projectorBlue = new SpriteObject( main, "ProjectorBluelight", sprites[54], -98, -92, parent, "Menu", 10, 193, 134, false );
		projectorBlue.SetAlpha ( 0 );
		// The three screens stay invisible (alpha 0) until DoIntro fades them in; menuChoices
		// keeps them in slot order 0, 1, 2, which is what selectedNr indexes.
		projectorScreenAnna = new SpriteObject( main, "ProjectorScreen", sprites[46], -99, -92, parent, "Menu", -1, 1, 1, true );
		menuChoices.Add( projectorScreenAnna );
		projectorScreenAnna.SetAlpha ( 0 );
		projectorScreenJaw = new SpriteObject( main, "ProjectorScreen", sprites[47], -34, -92, parent, "Menu", -1, 1, 1, true );
		menuChoices.Add( projectorScreenJaw );
		projectorScreenJaw.SetAlpha ( 0 );
		projectorScreenMow = new SpriteObject( main, "ProjectorScreen", sprites[48], 31, -92, parent, "Menu", -1, 1, 1, true );
		menuChoices.Add( projectorScreenMow );
		projectorScreenMow.SetAlpha ( 0 );
		
			// Avatars exist only outside arcade mode; DoAnimations, SetAvatarSprite, UpdateVisuals
			// and Kill all check arcade before touching them.
			if ( !arcade ) {
				for ( int i = 0; i < 2; i++ ) {
					// Each player's legs start at (-81, 35) and bodies at (0, 0) relative to the
					// legs; UpdateVisuals moves the legs and DoAnimations sets the body offset.
					charachterSpriteObjects[i][0] = new SpriteObject ( main, i+"MambaLegs", charachterSprites[0][0], -81, 35, parent, "Menu", 1, 1, 1, true );
					charachterSpriteObjects[i][1] = new SpriteObject ( main, i+"MambaBody", charachterSprites[1][0], 0, 0, parent, "Menu", 2, 1, 1, true );
					charachterSpriteObjects[i][1].SetParent( charachterSpriteObjects[i][0].GetTransform(), false );
					charachterSpriteObjects[i][2] = new SpriteObject ( main, i+"SawJawLegs", charachterSprites[2][0], -81, 35, parent, "Menu", 1, 1, 1, true );
					charachterSpriteObjects[i][3] = new SpriteObject ( main, i+"SawJawBody", charachterSprites[3][0], 0, 0, parent, "Menu", 2, 1, 1, true );
					charachterSpriteObjects[i][3].SetParent( charachterSpriteObjects[i][2].GetTransform(), false );
					charachterSpriteObjects[i][4] = new SpriteObject ( main, i+"MowManLegs", charachterSprites[4][0], -81, 35, parent, "Menu", 1, 1, 1, true );
					charachterSpriteObjects[i][5] = new SpriteObject ( main, i+"MowManBody", charachterSprites[5][0], 0, 0, parent, "Menu", 2, 1, 1, true );
					charachterSpriteObjects[i][5].SetParent( charachterSpriteObjects[i][4].GetTransform(), false );
				}
			}
		
		menuLength = 3;
		
		gunfires = new SpriteObject[2];
		gunfires[0] = new SpriteObject ( main, "gunfire", sprites[56], -115, 63, parent, "Menu", 1, 1f, 1f, false );
		gunfires[1] = new SpriteObject ( main, "gunfire", sprites[56], 148, 61, parent, "Menu", 1, 1f, 1f, false );
		
		player1Screen = new SpriteObject ( main, "Player1Screen", sprites[28], -179, 51, parent, "Menu", -1, 1, 1, false );
		player2Screen = new SpriteObject ( main, "Player2Screen", sprites[29], 105, 50, parent, "Menu", -1, 1, 1, false );
		
		hologram = new SpriteObject ( main, "Hologram", sprites[4], -76, 31, parent, "Menu", 0, 1, 1, false );
		hologramFrame = 4;
		
		playerTextSprite = new Sprite[2];
		string str = main.gameText.GetString( "player" ) + " 1";
		playerTextSprite[0] = gfx.GetSmallTextSprite( str, 0, null, true );
		player1Marker = new SpriteObject ( main, "Player1Marker", playerTextSprite[0], 0, -80, parent, "Menu", 1, 1, 1, false );
		str = main.gameText.GetString( "player" ) + " 2";
		playerTextSprite[1] = gfx.GetSmallTextSprite( str, 1, null, true );
		player2Marker = new SpriteObject ( main, "Player2Marker", playerTextSprite[1], 0, -80, parent, "Menu", 1, 1, 1, false );
		// These two languages use a different text height, so the marker rows move to -78 and -66.
		if ( main.gameText.language == "chinese" || main.gameText.language == "japanese" ) {
			markerY = new int[] { -78, -66 };
		}

		// Nine lines of character info, three per character; i % 3 * 9 stacks each group at y -76,
		// -67 and -58.
		infoSprites = new SpriteObject[9];
		for ( int i = 0; i < 9; i++ ) {
			infoSprites[i] = new SpriteObject ( main, "Player1Marker", 
				gfx.GetSmallTextSprite( main.gameText.GetString( "characterInfo" + i ), 6, null, true ), 
				-95, -76 + i % 3 * 9, parent, "Menu", 1, 1, 1, false );
		}
		
		// Gets its sprite only at intro frame 20, where it is centered by moving left by half its
		// width.
		chooseText = new SpriteObject ( main, "ChooseText", null, 0, -80, parent, "Menu", 15, 1f, 1f, false );
		chooseSr = chooseText.renderer;
		chooseSprite = gfx.GetTitleSprite( main.gameText.GetString( "characterChoose0" ), null, 0, 1 );
		chooseSr.sortingLayerName = "Menu";
		
		fan = new SpriteObject ( main, "Fan", sprites[31], 0, -133, parent, "Menu", 0, 1, 1, !arcade );
		smoke1 = new SpriteObject ( main, "Smoke1", sprites[35], 109, -2, parent, "Menu", 0, 1, 1, !arcade );
		smoke2 = new SpriteObject ( main, "Smoke2", sprites[39], -68, 97, parent, "Menu", 0, 1, 1, !arcade );
		thumb = new SpriteObject ( main, "Thumb", null, 68, 99, parent, "Menu", 0, 1, 1, !arcade );
		#endregion
		
		// Parented to the main menu object rather than the background, so it is positioned in that
		// object's space in UpdateShootButton.
		shootButton = new SpriteObject( main, "PressbuttonText", null, 0, 0, mainMenu.go.transform, "Menu", 80, 1f, 1f, false );
		UpdateShootButton ();
		
		#region MobileControl
		// Slots 0 and 1 are back and confirm (on the main menu object), 2 and 3 are the left and
		// right arrows (on the background). touchButtonSprites holds each button's normal sprite
		// at i*2 and its pressed sprite at i*2+1.
		touchButtons = new SpriteObject[4];
		touchButtonSprites = new Sprite[touchButtons.Length*2];
		for ( int i = 0; i < touchButtons.Length; i++ ) {
			touchButtons[i] = new SpriteObject( main, "touchButton"+i, null, 0, 0, i < 2 ? mainMenu.go.transform : parent, "Menu", 80, 1f, 1f, false );
			// version holds the fingerId that pressed the button; -1 means no finger owns it.
			touchButtons[i].version = -1;
		}
		
		#endregion
		// A negative start delays the intro: DoIntro reaches frame 20 after 80 updates, or 40 in
		// arcade mode.
		time = arcade ? -20 : -60;
		UpdateVisuals();
		animTime = 0;
		// From the computer map the fade runs in every mode; from other menus it is skipped in
		// arcade mode.
		if ( !arcade || origin == "ComputerMap" ) {
			main.GetFade().FadeOut ( null, 60 );			
		}

		if ( !snd.IsMusicPlaying() ) {
			if ( origin == "ComputerMap" ) {
				if ( arcade ) {
					snd.StartMusic( "Audio/Music/MainMenu_Arcade" , 1 , true );
				} else {
					snd.StartMusic( "Audio/Music/ComputerTheme" , 1 , true );
				}
			} else {
				snd.StartMenuMusic();
			}
		}

		main.loadManager.StartLoadLevelClipBundles();
	}

	/// <summary>
	/// Builds the "press to shoot" prompt at the bottom-left for the current input type of player 1
	/// and hides it for touch input. Arcade mode keeps the empty prompt.
	/// </summary>
	void UpdateShootButton()
	{
		if ( arcade ) {
			return;
		}

		string str = "";
		if ( gfx.GetUsesIconography(1) == IconographyType.KeyboardAndMouse ) {
			// The "#0#" token in the localized text is replaced with the bound key or button name.
			str = main.gameText.GetString( "pressToShootPC" ).Replace( "#0#", mainMenu.KeyCodeToString( main.keyboard.ShootKey_p0 ) );
		} else if ( gfx.GetUsesIconography(1) == IconographyType.Touch ) {
			str = null;
		} else {
			str = main.gameText.GetString( "pressToShootConsole" ).Replace( "#0#", mainMenu.StringToButtonCode( main.gamepad.GetAssignedFireButton(true, true) ) );
		}
		if ( str != null ) {
			int[] text_size = gfx.GetSmallTextSize( str, 4, true );
			shootButton.SetSprite( gfx.GetSmallTextSprite( str, 4, text_size, true ) );
		} else {
			shootButton.SetSprite( null );
		}
		// screenWidth / (maxRes*2) is half the screen in menu units, so this places the prompt 10
		// units in from the bottom-left corner.
		shootButton.SetPos (-gfx.screenWidth / (gfx.maxRes*2) + 10, -gfx.screenHeight / (gfx.maxRes*2) + 10 );
		shootButton.SetVisible ( gfx.GetUsesIconography(1) != IconographyType.Touch );
	}

	/// <summary>
	/// Rebuilds the four touch buttons; called when the choose phase starts and on language change,
	/// because the back and confirm sprites contain localized text.
	/// </summary>
	void UpdateTouchButtons()
	{
		// back
		touchButtonSprites[0] = gfx.GetTextButtonSprite( main.gameText.GetString("back"), 0 );
		touchButtonSprites[1] = gfx.GetTextButtonSprite( main.gameText.GetString("back"), 1 );
		touchButtons[0].SetSprite( touchButtonSprites[0] );
		touchButtons[0].SetPos( -gfx.screenWidth / (gfx.maxRes*2) + 12, -gfx.screenHeight / (gfx.maxRes*2) + 12 );
		
		// forward confirm
		touchButtonSprites[2] = gfx.GetTextButtonSprite( main.gameText.GetString("confirm"), 0 );
		touchButtonSprites[3] = gfx.GetTextButtonSprite( main.gameText.GetString("confirm"), 1 );
		touchButtons[1].SetSprite( touchButtonSprites[2] );
		// Subtracting the rendered width right-aligns the confirm button 12 units from the right
		// edge.
		touchButtons[1].SetPos( gfx.screenWidth / (gfx.maxRes*2) - 12 - touchButtons[1].renderer.size.x, -gfx.screenHeight / (gfx.maxRes*2) + 12 );
		
		// left
		touchButtonSprites[4] = sprites[69];
		touchButtonSprites[5] = sprites[71];
		touchButtons[2].SetSprite( touchButtonSprites[4] );
		touchButtons[2].SetPos( -110, -27 );
		
		// right
		touchButtonSprites[6] = sprites[70];
		touchButtonSprites[7] = sprites[72];
		touchButtons[3].SetSprite( touchButtonSprites[6] );
		touchButtons[3].SetPos( 110, -27 );

		// The buttons are created in every case but only active for touch input.
		foreach ( SpriteObject obj in touchButtons ) {
			obj.SetActive ( gfx.GetUsesIconography(1) == IconographyType.Touch );
		}
	}
	
	/// <summary>
	/// Returns a button to its unpressed state and hides the selector skull that TouchMove showed
	/// for it.
	/// </summary>
	public void UnselectTouchButton ( int id ) {
		touchButtons[id].version = -1;
		touchButtons[id].status = "show";
		touchButtons[id].SetSprite ( touchButtonSprites[id*2] );
		if ( main.mainMenu.selectorSkull != null ) {
			main.mainMenu.selectorSkull.SetActive( false );
		}
	}

	/// <summary>
	/// DoAnimations runs before the phase logic on every update, including during intro and exit.
	/// </summary>
	public override void Update( bool inUpdateControls )
	{
		DoAnimations();

        if (status == "intro")
        {
            DoIntro();
        }
        else if (status == "choose")
        {
            time++;
        }
        else if (status == "exit")
        {
            DoExit();
        }
	}

	/// <summary>
	/// Runs the intro timeline on the time counter: music fades from 1.0 to 0.7 over frames 0 to
	/// 20, the title and sound play at 20, the music rises back to 1.0 over frames 100 to 130, the
	/// screens appear at 130 and fade in over 40 frames, and at 170 the phase switches to "choose"
	/// with time reset to 0.
	/// </summary>
	private void DoIntro() {
		time++;

		// fade out
		if (time <= 20)
		{
			// At time 20 this gives 1 - 20 * 0.015 = 0.7, which is also where the later fade-in
			// starts.
			snd.SetMusicVolume (1f - (float)time * 0.015f);
		}

		// turn on projector
		if ( time == 20 ) {
			snd.PlaySoundFromAssetBundle ("Audio/GUI/ChoosePlayerMenu", "Choose" , 1 , true );
			// Moves the screen reveal from its unreachable start value to frame 130; the checks
			// below only start to fire after this.
			introStarTime = 130;
			chooseSr.sprite = chooseSprite;
			chooseText.SetPosX( -chooseSr.sprite.bounds.size.x/2f );
			chooseText.SetActive( true );
		}

		// music fade in
		if (time >= introStarTime - 30 && time <= introStarTime)
		{
			// Rises linearly from 0.7 at frame 100 to 1.0 at frame 130.
			snd.SetMusicVolume (1f - 0.3f * (float)(introStarTime - time) / 30f);
		}

		//screens show up
		if ( time == introStarTime ) {
			chooseText.SetActive( false );
			player1Screen.SetActive ( !arcade );
			if ( players == 2 ) {
				player2Screen.SetActive ( !arcade );
			}
			if ( snd.levelClips.ContainsKey("SmallCPU") ) {
				snd.PlayMenuSound( snd.levelClips["SmallCPU"] );
			}
		}
		if ( time > introStarTime ) {
			// Reaches 1 at frame 170, the same frame that ends the intro below.
			float alpha = (float)(time - introStarTime) / 40f;
			projectorScreenAnna.SetAlpha ( alpha );
			projectorScreenJaw.SetAlpha ( alpha );
			projectorScreenMow.SetAlpha ( alpha );
		}

		// done
		if ( time == introStarTime + 40 ) {
			time = 0;
			status = "choose";
			snd.PlaySoundFromAssetBundle ("Audio/GUI/ChoosePlayerMenu", "NextPlayer" , 1 , true );
			UpdateTouchButtons ();
			shootButton.SetActive ( true );
			selected = false;
			// Player 1 starts on their saved character; anything other than SawJaw or MowMan maps
			// to slot 0.
			selectedNr[0] = 0;
			if ( main.gameData.player1Character == Character.SawJaw ) 
				selectedNr[0] = 1;
			else if ( main.gameData.player1Character == Character.MowMan )
				selectedNr[0] = 2;
			if ( players == 2 ) {
				if ( main.gameData.player2Character == Character.Mamba ) 
					selectedNr[1] = 0;
				else if ( main.gameData.player2Character == Character.SawJaw ) 
					selectedNr[1] = 1;
				else if ( main.gameData.player2Character == Character.MowMan ) 
					selectedNr[1] = 2;
				else 
					selectedNr[1] = 1;
				// Players may not start on the same slot; player 2 is pushed one to the right with
				// wrap-around. For example, both on MowMan (2) gives (2 + 1) % 3 = 0.
				if ( selectedNr[0] == selectedNr[1] ) {
					selectedNr[1] = ( selectedNr[1] + 1 ) % 3;
				}
				player1Marker.SetActive ( true );
				player2Marker.SetActive ( true );
			}
			hologram.SetActive ( !arcade );
			projectorBlue.SetActive ( !arcade );
			UpdateVisuals ();
		}
	}
	
	/// <summary>
	/// Exit timeline: on frame 1 write the chosen characters and start saving; frames 1 to 40 fade
	/// the music to 0; from frame 40, once saveSlotDone is true, go to the next menu. It waits as
	/// long as the save is still running.
	/// </summary>
	private void DoExit() {
		time++;
		if ( time == 1 ) {
			if ( selectedNr[0] == 0 )
				main.gameData.player1Character = Character.Mamba;
			else if ( selectedNr[0] == 1 )
				main.gameData.player1Character = Character.SawJaw;
			else 
				main.gameData.player1Character = Character.MowMan;
			if ( players == 2 ) {
				if ( selectedNr[1] == 0 )
					main.gameData.player2Character = Character.Mamba;
				else if ( selectedNr[1] == 1 )
					main.gameData.player2Character = Character.SawJaw;
				else 
					main.gameData.player2Character = Character.MowMan;
			} else {
				// In one-player mode a leftover player-2 character equal to player 1's is cleared
				// so both saved players are never the same character.
				if ( main.gameData.player1Character == main.gameData.player2Character ) {
					main.gameData.player2Character = Character.None;
				}
			}
			
			if ( main.gameData.gameMode == GameMode.Story ) {
				// slotIndex -1 means no save slot yet: a new one is created at slotId (or 0), and
				// saveSlotDone stays false until CompleteSaveSlot reports back.
				if ( main.gameData.slotIndex == -1 ) {
					int slotNr;
					if ( main.gameData.slotId == -1 ) {
						slotNr = 0;
					} else {
						slotNr = main.gameData.slotId;
					}
					saveSlotDone = false;
					main.gameData.AddSaveSlot( slotNr );
					main.gameData.StartSaveSlot();
					main.mainMenu.StartSpeedrunTimer();
				}
				else {
					saveSlotDone = true;
					main.gameData.StartSaveInfo();
				}
				// Stops if main was cleared during the save calls above.
				if ( main == null ) {
					return;
				}
			} else {
				saveSlotDone = true;
			}
		}

		if ( time <= 40 ) {
			snd.SetMusicVolume (1f - (float)time / 40f );
		}

		if ( time >= 40 && saveSlotDone ) {
				if ( origin == "ComputerMap" ) {
					mainMenu.StartComputerMap ( true );
					return;
				}
				if ( origin == "PauseMenu" ) {
					mainMenu.StartLoadLevel ( -1, -1 );
					return;
				}
				// lastSelected is set in DoAnimations when the exiting character's reload
				// animation ends.
				mainMenu.StartCarIntro ( lastSelected );
		}
	}
	
	/// <summary>
	/// Advances all per-frame animation: projector light, blue flash fade, fan, smoke, thumb,
	/// selection-square blink, hologram, and, outside arcade mode, both players' avatars and muzzle
	/// flashes. It also switches each avatar's state between run, stand, turn, reload and shoot as
	/// their animations end.
	/// </summary>
	private void DoAnimations() {
		animTime++;
		// flick projector light
		projectorLight.SetVisible( animTime / 2 % 2 == 0 );
		if ( blueAlpha > 0 ) {
			blueAlpha -= 0.2f;
			projectorBlue.SetAlpha ( blueAlpha );
			// When the flash ends, the blue light returns to its normal color, position and full
			// 193-unit width, undoing any narrowing from ClickStart.
			if ( blueAlpha <= 0 ) {
				gfx.SetNormalColor ( projectorBlue.renderer );
				projectorBlue.SetPos( -98, -92 );
				projectorBlue.SetScaleX( 193 );
			}
		}
		
		// show fan
		fan.SetSprite ( sprites[31 + (animTime / 7) % 4 ] );
		// show smoke
		smoke1.SetSprite ( sprites[35 + (animTime / 10) % 4 ] );
		smoke2.SetSprite ( sprites[39 + (animTime / 10) % 4 ] );
		// show thumb
		switch ( animTime % 884 ) {
			case 0: thumb.SetSprite ( null ); break;
			case 240: thumb.SetSprite ( sprites[67] ); break;
			case 250: thumb.SetSprite ( sprites[68] ); break;
			case 270: thumb.SetSprite ( sprites[67] ); break;
			case 280: thumb.SetSprite ( null ); break;
			case 760: thumb.SetSprite ( sprites[67] ); break;
			case 770: thumb.SetSprite ( sprites[68] ); break;
			case 780: thumb.SetSprite ( sprites[67] ); break;
			case 795: thumb.SetSprite ( null ); break;
			case 807: thumb.SetSprite ( sprites[67] ); break;
			case 817: thumb.SetSprite ( sprites[68] ); break;
			case 832: thumb.SetSprite ( sprites[67] ); break;
			case 842: thumb.SetSprite ( null ); break;
			case 852: thumb.SetSprite ( sprites[67] ); break;
			case 862: thumb.SetSprite ( sprites[68] ); break;
			case 874: thumb.SetSprite ( sprites[67] ); break;
			default: break;
		}
		// blink selection squares
		if ( players == 1 ) {
			// One player: the square blinks on and off every 5 frames.
			selectionSquare[0].SetSprite( animTime / 5 % 2 == 0 ? sprites[43] : null );
		} else {
			// Two players: the square switches between two sprites every 5 frames, and a locked
			// player's square keeps the first sprite.
			selectionSquare[0].SetSprite( animTime / 5 % 2 == 0 || locked[0] ? sprites[63] : sprites[65] );
			selectionSquare[1].SetSprite( animTime / 5 % 2 == 0 || locked[1] ? sprites[64] : sprites[66] );
			// When both share a slot, player 2's square flashes 10 frames on and 10 off while both
			// are unlocked, is hidden if only player 1 is locked, and stays shown once player 2 is
			// locked.
			if ( selectedNr[0] == selectedNr[1] ) {
				if ( !locked[1] ) {
					selectionSquare[1].SetVisible( animTime % 20 < 10  && !locked[0] );
				}
				else {
					selectionSquare[1].SetVisible( true );
				}
			}
			else {
				selectionSquare[1].SetVisible( true );
			}
		}
		
		// did u know that...
		hologram.SetVisible( selected );
		// hologramFrame picks a block of 8 frames per character (4, 12 or 20), stepped every 10
		// frames.
		hologram.SetSprite ( sprites[ hologramFrame + ( animTime / 10 ) % 8 ] );

		if ( arcade ) {
			return;
		}
		
		for ( int player = 0; player < 2; player++ ) {
			for ( int i = 0; i < 3; i++ ) {
				// random turning
				if ( Random.value < 0.001f ) {
					if ( animsBody[player][i] == "stand" ) {
						SetAvatarSprite( player, i, "turn");
					}
				}
				// body animation;
				animFrameTime[player][i]++;
				// Steps the body animation when the current pair's hold time is exceeded. When the
				// last pair is passed, the animation either loops (run, stand) or changes state as
				// below.
				if ( animFrameTime[player][i] > animFrameMax[player][i] ) {
					animFrameTime[player][i] = 0;
					animNrs[player][i]++;
					// Length / 2 is the number of (sprite, hold) pairs; "reload" has 10 values and
					// so 5 steps.
					if ( animNrs[player][i] >= playerTopAnims[animsBody[player][i]].Length / 2 ) {
						animNrs[player][i] = 0;
						if ( animsBody[player][i] == "turn" ) {
							animsBody[player][i] = "stand";
						} else if ( animsBody[player][i] == "reload" ) {
							animsBody[player][i] = "stand";
							talkIndex[i] = ( talkIndex[i] + 1 ) % 4;
							// During exit the finished reload records the character for the car
							// intro instead of playing a comment.
							if ( status == "exit" ) {
								lastSelected = bountyHunterFileName[ i ];
							} else {
								snd.PlaySoundFromAssetBundle ("Audio/Player/" + bountyHunterFileName[i] + "/Comments/CharacterSelect", "CharacterSelect" + (talkIndex[i]+1) , 1 , true );
							}
						}
						else if ( animsBody[player][i] == "shootMowMan" || animsBody[player][i] == "shootMamba" || animsBody[player][i] == "shootSawJaw" ) {
							// After a shot, the character this player has locked in goes back to
							// standing; any other resumes its run from the saved frame and timer.
							if ( selectedNr[player] == i && locked[player] ) {
								animsBody[player][i] = "stand";
							} else {
								animsBody[player][i] = "run";
								animNrs[player][i] = runIndex[player][i];
								animFrameTime[player][i] = runTime[player][i];
							}
						}
					}
					// Reads the hold time for the new step; the sprite index for the same step is
					// two values earlier in the array (index * 2).
					animFrameMax[player][i] = playerTopAnims[animsBody[player][i]][animNrs[player][i] * 2 + 1];

					charachterSpriteObjects[player][i*2+1].SetSprite( charachterSprites[i*2+1][playerTopAnims[animsBody[player][i]][animNrs[player][i] * 2]] );
				}

				// update sprites
				if ( animsBody[player][i] == "run" ) {
					// Saved so a shot can later resume the run from here.
					runIndex[player][i] = animNrs[player][i];
					runTime[player][i] = animFrameTime[player][i];
					charachterSpriteObjects[player][i*2].SetSprite ( charachterSprites[i*2][animNrs[player][i]] );
					charachterSpriteObjects[player][i*2+1].SetPos ( playerPosAnim[animNrs[player][i] * 2] - 26, playerPosAnim[animNrs[player][i] * 2 + 1] - 43 );
				} else if ( animsBody[player][i] == "stand" || animsBody[player][i] == "turn" || animsBody[player][i] == "reload" ) {
					// Idle states: legs play the slower breathing loop, animLegsTimes / 2 giving
					// two frames per entry, with the body at the fixed offset.
					charachterSpriteObjects[player][i*2].SetSprite ( charachterSprites[i*2][playerLegsAnim[animLegsTimes[player][i] / 2]] );
					animLegsTimes[player][i]++;
					if ( animLegsTimes[player][i] >= playerLegsAnim.Length * 2 ) {
						animLegsTimes[player][i] = 0;
					}
					charachterSpriteObjects[player][i*2+1].SetPos ( - 26, - 43 );
				} else {
					// Shooting: the body plays the shoot frames while the legs keep running on
					// their own timer, one step every 4 frames, wrapping at 8.
					runTime[player][i]++;
					if ( runTime[player][i] > 3 ) {
						runIndex[player][i] = ( runIndex[player][i] + 1 ) % 8;
						runTime[player][i] = 0;
					}
					charachterSpriteObjects[player][i*2].SetSprite ( charachterSprites[i*2][runIndex[player][i]] );
					charachterSpriteObjects[player][i*2+1].SetPos ( - 25, - 43 );
				}
			}
			
			// shoot
			if ( fireAction[player] == 1 && fireTime[player] == 0 && selectedNr[player] == 0 ) {
				fireTime[player] = playerWeaponRate[0];
				fireAction[player] = 2;
				SetAvatarSprite ( player, 0, "shootMamba" );
				snd.PlayMenuSound ( "MainMamba" );
			}
			if ( fireAction[player] == 1 && fireTime[player] == 0 && selectedNr[player] == 1 ) {
				fireTime[player] = playerWeaponRate[1];
				fireAction[player] = 2;
				SetAvatarSprite ( player, 1, "shootSawJaw" );
				snd.PlayMenuSound ( "MainSawJaw" );
			}
			if ( fireAction[player] == 1 && fireTime[player] == 0 && selectedNr[player] == 2 ) {
				fireTime[player] = playerWeaponRate[2];
				fireAction[player] = 2;
				SetAvatarSprite ( player, 2, "shootMowMan" );
				snd.PlayMenuSound ( "MainMowMan" );
			}
			
			// gunfire
			if ( fireTime[player] > 0 ) {
				if ( selectedNr[player] == 0 ) {
					switch ( playerWeaponRate[0] - fireTime[player] ) {
						case 0: gunfires[player].SetSprite ( sprites[56] ); if ( player == 0 ) gunfires[player].SetActive( true ); break;
						case 2: gunfires[player].SetSprite ( sprites[57] ); break;
						case 4: gunfires[player].SetSprite ( sprites[58] ); break;
						case 6: gunfires[player].SetSprite ( sprites[56] ); break;
						case 8: gunfires[player].SetSprite ( sprites[57] ); break;
						case 10: gunfires[player].SetSprite ( sprites[58] ); break;
						case 12: gunfires[player].SetSprite ( sprites[56] ); break;
						case 14: gunfires[player].SetSprite ( sprites[57] ); break;
						case 16: gunfires[player].SetSprite ( sprites[58] ); break;
						case 18: gunfires[player].SetActive( false ); break;
						default : break;
					}
				}
				if ( selectedNr[player] == 1 ) {
					switch ( playerWeaponRate[1] - fireTime[player] ) {
						case 0: gunfires[player].SetSprite ( sprites[56] ); if ( player == 0 ) gunfires[player].SetActive( true ); break;
						case 3: gunfires[player].SetSprite ( sprites[57] ); break;
						case 6: gunfires[player].SetSprite ( sprites[59] ); break;
						case 9: gunfires[player].SetSprite ( sprites[60] ); break;
						case 12: gunfires[player].SetSprite ( sprites[61] ); break;
						case 15: gunfires[player].SetSprite ( sprites[62] ); break;
						case 18: gunfires[player].SetActive( false ); break;
						default : break;
					}
				}
				if ( selectedNr[player] == 2 ) {
					switch ( playerWeaponRate[2] - fireTime[player] ) {
						case 0: gunfires[player].SetSprite ( sprites[56] ); if ( player == 0 ) gunfires[player].SetActive( true ); break;
						case 2: gunfires[player].SetSprite ( sprites[57] ); break;
						case 4: gunfires[player].SetSprite ( sprites[58] ); break;
						case 6: gunfires[player].SetActive( false ); break;
						default : break;
					}
				}
				fireTime[player]--;
			}
			
			// Only the highlighted character's legs and body are active for each player; with
			// selectedNr at -1 none are.
			charachterSpriteObjects[player][0].SetActive ( selectedNr[player] == 0 );
			charachterSpriteObjects[player][1].SetActive ( selectedNr[player] == 0 );
			charachterSpriteObjects[player][2].SetActive ( selectedNr[player] == 1 );
			charachterSpriteObjects[player][3].SetActive ( selectedNr[player] == 1 );
			charachterSpriteObjects[player][4].SetActive ( selectedNr[player] == 2 );
			charachterSpriteObjects[player][5].SetActive ( selectedNr[player] == 2 );
		}
	}
	
	#region input
	/// <summary>
	/// Moves a player's highlight by inVal slots with wrap-around and returns whether it moved. In
	/// two-player mode the loop skips the slot the other player has locked: for example, player 1
	/// at 0 moving right with player 2 locked on 1 ends on 2.
	/// </summary>
	protected bool MoveList ( int player, int inVal ) {
		if ( status != "choose" || locked[player-1] ) {
			return false;
		}

		// In the one-player info view, any move re-triggers the full-width blue flash.
		if ( selected ) {
			blueAlpha = 1f;
		}
		
		do {
			selectedNr[player-1] += inVal;
			if ( selectedNr[player-1] >= menuLength ) {
				selectedNr[player-1] = 0;
			} else if ( selectedNr[player-1] < 0 ) {
				selectedNr[player-1] = menuLength - 1;
			}
		} while ( players == 2 && locked[player==1?1:0] && selectedNr[player-1] == selectedNr[player==1?1:0] );
		lastMovedPlayer = player;
		UpdateVisuals();

		// Switching character cancels any shot in progress for the player who moved.
		ClearGunFire( player - 1 );
		
		if ( snd.levelClips.ContainsKey("SelectPlayer") ) {
			snd.PlayMenuSound( snd.levelClips["SelectPlayer"] );
		}
		return true;
	}
	
	/// <summary>
	/// Handles button 0 (confirm) and button 1 (shoot) and returns true when the input was used.
	/// Confirm in one-player mode first opens the info view; the next confirm locks the character.
	/// Once every active player is locked, the page switches to "exit".
	/// </summary>
	public override bool ClickStart( int player, int button ) {
		if ( status != "choose" || (players == 1 && player == 2 ) ) {
			return false;
		}
		if ( button == 0 && !locked[player-1] ) { 
			// A confirm is refused while this player's slot is the one the other player has
			// locked.
			if ( selectedNr[0] != selectedNr[1] || !locked[player==1?1:0] ) {	//varify player char choice
				ClearGunFire( player - 1 );
				if ( playerJustAdded ) {
					playerJustAdded = false;
					return false;
				}
				if ( !selected && players == 1 && player == 1 ) {
					selected = true;
					if ( snd.levelClips.ContainsKey("SelectPlayer") ) {
						snd.PlayMenuSound( snd.levelClips["SelectPlayer"] );
					}
					UpdateVisuals();
					return false;
				}
				int anim = selectedNr[player-1];
				projectorBlue.SetActive ( true );
				blueAlpha = 1;
				gfx.SetWhiteColor( projectorBlue.renderer );
				// Two-player locks flash only the chosen screen: the light is narrowed to 65 units
				// over that screen and starts at alpha 2, so it lasts twice as long as the
				// full-width flash.
				if ( !selected ) {
					blueAlpha = 2f;
					projectorBlue.SetPosX ( menuChoices[ selectedNr[player-1] ].x );
					projectorBlue.SetScaleX ( 65 );
				}
				SetAvatarSprite( player - 1, anim, "reload" );
				snd.PlayMenuSound ( "Reload" + bountyHunterName[ anim ] );
				locked[player-1] = true;
				if ( player == 2 ) {
					mainMenu.RemovePlayerTwoPrompt();
				}
				// The first condition is always true here since locked was just set; the exit
				// starts when the other player is locked too, or at once in one-player mode.
				if ( locked[player-1] && ( locked[player==1?1:0] || players == 1 ) ) {
					if ( players == 1 ) {
						selected = true;
					}
					mainMenu.RemovePlayerTwoPrompt();
					status = "exit";
					time = 0;
					shootButton.SetActive( false );
					UpdateVisuals();
					return true;
				}
				// Both can only share a slot here if the other player is unlocked, so they are
				// pushed one slot right and the wrap skips the newly locked slot.
				if ( selectedNr[0] == selectedNr[1] ) {
					MoveList ( player == 1 ? 2 : 1, 1 );
				}
				return false;
			}
		}
		// Shoot only starts from idle; a locked player cannot shoot.
		if ( button == 1 && fireAction[player-1] == 0 && !locked[player-1] ) {
			fireAction[player-1] = 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Releasing the shoot button returns the player to idle so the next press can fire again.
	/// </summary>
	public override bool ClickStartRelease( int player, int button ) {
		if ( status != "choose" || (players == 1 && player == 2 ) ) {
			return false;
		}
		if ( button == 1 ) { // shoot
			if ( fireAction[player-1] == 2 || fireAction[player-1] == 1 ) {
				fireAction[player-1] = 0;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Back steps undo the latest stage: close player 1's info view, then unlock this player's
	/// character, and only then does player 1 leave to the origin menu. A player-2 back with
	/// nothing to undo asks whether they want to leave.
	/// </summary>
	public override bool ClickBack( int player ) {
		if ( status != "choose" || (players == 1 && player == 2 ) ) {
			return false;
		}
		if ( selected && player == 1 ) {
			selected = false;
			if ( snd.levelClips.ContainsKey("SelectBack") ) {
				snd.PlayMenuSound( snd.levelClips["SelectBack"] );
			}
			UpdateVisuals();
			ClearGunFire ( 0 );
			return true;
		}
		if ( locked[player-1] ) {
			locked[player-1] = false;
			if ( player == 2 ) {
				mainMenu.PromptPlayerTwo( true );
			}
			SetAvatarSprite( player - 1, selectedNr[player-1], "run");
			return true;
		}
		if ( player == 1 ) {
			if ( origin == "ComputerMap" ) {
				// Returning to the computer map with a second player who never had a character
				// drops the game back to one player.
				if ( players == 2 && main.gameData.player2Character == Character.None ) {
					main.gameData.players = 1;
				}
				mainMenu.StartComputerMap ( true );
			} else if ( origin == "DifficultyMenu" ) {
				mainMenu.StartDifficultyMenu();
			} else if ( origin == "PauseMenu" ) {
				mainMenu.StartLoadLevel ( -1, -1 );
			} else {
				if ( main.gameData.saveSlots.Count == 0 || main.gameData.gameMode == GameMode.Arcade ) {
					mainMenu.StartGameModeMenu();
				} else {
					mainMenu.StartSlotMenu();
				}
			}
			return true;
		}
		if ( player == 2 && main.gameData.players == 2 ) {
			mainMenu.QuestionLeave ( false );
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds the screen layout from the selection state. It handles two layouts: the one-player
	/// info view (stacked screens, hologram, info text) and the normal row of three screens with
	/// markers and selection squares. It is safe to call before the touch buttons exist, which is
	/// why touchButtons is checked.
	/// </summary>
	private void UpdateVisuals() {
		if ( touchButtons != null ) {
			// The left arrow is hidden on the first slot and the right arrow on the last, because
			// MoveList would wrap instead.
			if ( selectedNr[0] == 0 ) {
				touchButtons[2].SetVisible( false );
			} else {
				touchButtons[2].SetVisible( true );
			}
			if ( selectedNr[0] == 2 ) {
				touchButtons[3].SetVisible( false );
			} else {
				touchButtons[3].SetVisible( true );
			}
		}
		
		if ( selected ) {
			if ( selectedNr[0] == 0 ) 
				hologramFrame = 4;
			else if ( selectedNr[0] == 1 ) 
				hologramFrame = 12;
			else
				hologramFrame = 20;
		}
		if ( status == "choose" ) {
			// Only the highlighted slot's legs are given player 1's (or player 2's) stand
			// position; the other avatars are inactive anyway.
			charachterLocation[0][selectedNr[0] * 2] = -137; charachterLocation[0][selectedNr[0] * 2 + 1] = 94;
			if ( players == 2 ) {
				charachterLocation[1][selectedNr[1] * 2] = 126; charachterLocation[1][selectedNr[1] * 2 + 1] = 92; 
			}
		}
		if ( !arcade ) {
			for ( int i = 0; i < 3; i++ ) {
				charachterSpriteObjects[0][i*2].SetPos ( charachterLocation[0][i*2], charachterLocation[0][i*2 + 1] );
				if ( players == 2 ) {
					charachterSpriteObjects[1][i*2].SetPos ( charachterLocation[1][i*2], charachterLocation[1][i*2 + 1] );
				}
			}
		}
		
		if ( selected ) {
			selectionSquare[0].SetActive ( false );
			for ( int i = 0; i < 9; i++ ) {
				infoSprites[i].SetActive ( false );
			}
			// The info view stacks all three screens at x -99 behind everything (sorting order -1)
			// and brings the selected one to the front, so only its image shows.
			projectorScreenAnna.SetSprite ( sprites[1] );
			projectorScreenAnna.SetSortingOrder( -1 );
			projectorScreenAnna.SetPosX ( -99 );
			projectorScreenJaw.SetSprite ( sprites[2] );
			projectorScreenJaw.SetSortingOrder( -1 );
			projectorScreenJaw.SetPosX ( -99 );
			projectorScreenMow.SetSprite ( sprites[3] );
			projectorScreenMow.SetSortingOrder( -1 );
			projectorScreenMow.SetPosX ( -99 );
			menuChoices[ selectedNr[0] ].SetSortingOrder( 0 );
			if ( selectedNr[0] == 0 ) {
				infoSprites[0].SetActive ( true );
				infoSprites[1].SetActive ( true );
				infoSprites[2].SetActive ( true );
			} 
			else if ( selectedNr[0] == 1 ) {
				infoSprites[3].SetActive ( true );
				infoSprites[4].SetActive ( true );
				infoSprites[5].SetActive ( true );
			} else {
				infoSprites[6].SetActive ( true );
				infoSprites[7].SetActive ( true );
				infoSprites[8].SetActive ( true );
			}
		} else {
			for ( int i = 0; i < 9; i++ ) {
				infoSprites[i].SetActive ( false );
			}
			// A screen uses its lit sprite (46 to 48) if either player is on it and its dim sprite
			// (51 to 53) otherwise; the lit one is drawn in front.
			bool selectedOnScreen = ( selectedNr[0] == 0 || selectedNr[1] == 0 );
			projectorScreenAnna.SetSprite ( sprites[ ( selectedOnScreen ? 46 : 51 ) ] );
			projectorScreenAnna.SetSortingOrder( selectedOnScreen ? 0 : -1 );
			selectedOnScreen = ( selectedNr[0] == 1 || selectedNr[1] == 1 );
			projectorScreenJaw.SetSprite ( sprites[ ( selectedOnScreen ? 47 : 52 ) ] );
			projectorScreenJaw.SetSortingOrder( selectedOnScreen ? 0 : -1 );
			selectedOnScreen = ( selectedNr[0] == 2 || selectedNr[1] == 2 );
			projectorScreenMow.SetSprite ( sprites[ ( selectedOnScreen ? 48 : 53 ) ] );
			projectorScreenMow.SetSortingOrder( selectedOnScreen ? 0 : -1 );
			if ( players == 2 ) {
				projectorScreenAnna.SetPosX ( -99 );
				projectorScreenJaw.SetPosX ( -34 );
				projectorScreenMow.SetPosX ( 31 );
			} else {
				projectorScreenAnna.SetPosX ( -98 );
				projectorScreenJaw.SetPosX ( -34 );
				projectorScreenMow.SetPosX ( 30 );
			}
			
			if ( status == "choose" ) {
				// Slot s has its left edge at -99 + 65s and is about 64 units wide, so adding 32
				// and subtracting half the label width centers the label. For slot 1: -99 + 65 +
				// 32 = -2, minus half the label.
				player1Marker.SetPos(-99 + 65 * selectedNr[0] + 32 - (int)( player1Marker.renderer.size.x * .5f ), lastMovedPlayer == 1 && selectedNr[0] == selectedNr[1] ? markerY[1] : markerY[0] );
				player2Marker.SetPos(-99 + 65 * selectedNr[1] + 32 - (int)( player2Marker.renderer.size.x * .5f ), lastMovedPlayer == 2 && selectedNr[0] == selectedNr[1] ? markerY[1] : markerY[0] );
				selectionSquare[0].SetPosX( menuChoices[ selectedNr[0] ].x );
				selectionSquare[0].SetActive ( true );
				if ( players == 2 ) {
					selectionSquare[1].SetPosX( menuChoices[ selectedNr[1] ].x );
				selectionSquare[1].SetActive ( true );
				} else {
					selectionSquare[1].SetActive ( false );
				}
			} else {
				selectionSquare[0].SetActive ( false );
				selectionSquare[1].SetActive ( false );
			}
		}
	}
	
	/// <summary>
	/// Destroys every object made in Init and drops the references, then clears the player-prefixed
	/// level clips before the base teardown. Avatar objects are only killed outside arcade mode,
	/// because they are only created there.
	/// </summary>
	public override void Kill() {
		Object.Destroy( background );
		background = null;
		parent = null;
		shootButton.Kill();
		shootButton = null;
		if ( selectionSquare != null ) {
			for ( int i = 0; i < selectionSquare.Length; i++ ) {
				selectionSquare[i].Kill();
			}
			selectionSquare = null;
		}
		snd.ClearPlayerLevelClips( "P1_" );
		snd.ClearPlayerLevelClips( "P2_" );
		projectorScreenAnna.Kill();
		projectorScreenAnna = null;
		projectorScreenJaw.Kill();
		projectorScreenJaw = null;
		projectorScreenMow.Kill();
		projectorScreenMow = null;
		smoke1.Kill();
		smoke1 = null;
		smoke2.Kill();
		smoke2 = null;
		thumb.Kill();
		thumb = null;
		projectorLight.Kill();
		projectorLight = null;
		projectorBlue.Kill();
		projectorBlue = null;
		player1Marker.Kill();
		player1Marker = null;
		player2Marker.Kill();
		player2Marker = null;
		fan.Kill();
		fan = null;
		hologram.Kill();
		hologram = null;
		menuChoices.Clear();
		player1Screen.Kill();
		player1Screen = null;
		player2Screen.Kill();
		player2Screen = null;
		playerTextSprite = null;
		chooseText.Kill();
		chooseText = null;
		chooseSr = null;
		chooseSprite = null;
		for ( int i = 0; i < gunfires.Length; i++ ) {
			gunfires[i].Kill();
		}
		gunfires = null;
		if ( !arcade ) {
			for ( int i = 0; i < charachterSpriteObjects[0].Length; i++ ) {
				charachterSpriteObjects[0][i].Kill();
			}
			for ( int i = 0; i < charachterSpriteObjects[1].Length; i++ ) {
				charachterSpriteObjects[1][i].Kill();
			}
		}
		charachterSpriteObjects = null;
		for ( int i = 0; i < infoSprites.Length; i++ ) {
			infoSprites[i].Kill();
		}
		infoSprites = null;
		if ( touchButtons != null ) {
			for ( int i = 0; i < touchButtons.Length; i++ ) {
				touchButtons[i].Kill();
			}
			touchButtons = null;
		}
		touchButtonSprites = null;
		sprites = null;
		playerTopAnims.Clear();
		playerTopAnims = null;
		animsBody = null;
		animNrs = null;
		animFrameTime = null;
		animLegsTimes = null;
		charachterSprites = null;
		charachterLocation = null;
		base.Kill();
	}
	
	/// <summary>
	/// Starts an avatar body animation from its beginning (outside arcade mode only). Non-run
	/// animations start at step -1, so the next step in DoAnimations advances to pair 0, reading
	/// its sprite and hold time.
	/// </summary>
	private void SetAvatarSprite ( int inPlayer, int inIndex, string inSprite ) {
		if ( arcade ) {
			return;
		}

		animsBody[inPlayer][inIndex] = inSprite;
		animNrs[inPlayer][inIndex] = inSprite == "run" ? 0 : -1;
		animFrameTime[inPlayer][inIndex] = 0;
	}

	/// <summary>
	/// Hides the player's muzzle flash and resets both shot counters, so the next press fires at
	/// once.
	/// </summary>
	private void ClearGunFire ( int player ) {
		gunfires[player].SetActive( false );
		fireTime[player] = 0;
		fireAction[player] = 0;	
	}

	/// <summary>
	/// Right and left both go through MoveList, which handles locked players and wrap-around.
	/// </summary>
	public override bool ClickRight( int player ) {
		if ( status != "choose" || (players == 1 && player == 2 ) ) {
			return false;
		}
		return MoveList ( player, 1 );
	}
	
	public override bool ClickLeft( int player ) {
		if ( status != "choose" || (players == 1 && player == 2 ) ) {
			return false;
		}
		return MoveList ( player, -1 );
	}
	
	public override bool ClickUp( int player ) {
		return false;
	}


	public override bool ClickDown( int player ) {
		return false;
	}
	#endregion
	#region Mobile
	
	/// <summary>
	/// Runs for a moving touch. It first updates the four touch buttons: a button becomes held
	/// (owned by this finger) if the touch is near it, with a 10-unit margin, and a held button is
	/// released once the finger leaves it. Then, in the normal choose view, a touch below the blue
	/// light starts shooting, and a touch on another screen moves player 1's highlight there.
	/// </summary>
	public override bool TouchMove( Touch touch ) {
		for ( int i = 0; i < touchButtons.Length; i++ ) {
			bool moveLeft = false;
			float x = touch.position.x / gfx.maxRes;
			// Wide tap zones: a touch more than 100 units left of center and above the blue
			// light's bottom edge counts as the left arrow, and one more than 100 right of center
			// as the right arrow, unless the back or confirm button is already held.
			if ( i == 2 && selectedNr[0] > 0 && touchButtons[0].status != "hold" && x < gfx.screenWidth / 2 / gfx.maxRes - 100 ) {
				if ( ((Renderer) projectorBlue.renderer).bounds.center.y - ((Renderer) projectorBlue.renderer).bounds.extents.y < touch.position.y ) {
					moveLeft = true;
				}
			}
			if ( i == 3 && selectedNr[0] < 2 && touchButtons[1].status != "hold" && x > gfx.screenWidth / 2 / gfx.maxRes + 100 ) {
				moveLeft = true;
			}
			if ( moveLeft || Mathf.Abs( ((Renderer) touchButtons[i].renderer ).bounds.center.x - touch.position.x ) < ( ((Renderer) touchButtons[i].renderer ).bounds.extents.x + gfx.maxRes * 10 ) &&
				Mathf.Abs( ((Renderer) touchButtons[i].renderer ).bounds.center.y - touch.position.y ) < ( ((Renderer) touchButtons[i].renderer ).bounds.extents.y + gfx.maxRes * 10 ) ) {
				if ( touchButtons[i].isActive && touchButtons[i].status != "fade" ) {
					// Arrows cannot be pressed at the end they point past, matching the arrows
					// UpdateVisuals hides.
					if ( ( i != 2 || selectedNr[0] > 0 ) && ( i != 3 || selectedNr[0] < 2 ) ) {
						touchButtons[i].version = touch.fingerId;
						touchButtons[i].status = "hold";
						touchButtons[i].SetSprite( touchButtonSprites[i * 2 + 1] );
						if ( i < 2 ) {
							// Back and confirm show the selector skull beside them; the arrows do
							// not.
							mainMenu.SetSkullPosition ( (int)touchButtons[i].x - 8, (int)touchButtons[i].y - 3, mainMenu.go.transform );
						}
					}
				}
			} else if ( touchButtons[i].status == "hold" ) {
				UnselectTouchButton ( i );
			}
		}
		
		if ( status != "choose" || menuChoices == null || selected || locked[0] ) {
			return false;
		}
		
		// The area below the bottom edge of the blue light counts as a shoot button for player 1.
		if ( ((Renderer) projectorBlue.renderer).bounds.center.y - ((Renderer) projectorBlue.renderer).bounds.extents.y > touch.position.y && fireAction[0] == 0 && !locked[0] ) {
			fireAction[0] = 1;
			return false;
		}
		
		int newPos = -1;
		for ( int i = 0; i < menuChoices.Count; i++ ) {
			// A slot player 2 has locked cannot be picked by touch.
			if ( locked[1] && i == selectedNr[1] ) {
				continue;
			}
			if ( Mathf.Abs( ((Renderer) menuChoices[i].renderer).bounds.center.x - touch.position.x ) < ((Renderer) menuChoices[i].renderer).bounds.extents.x ) {
				if ( Mathf.Abs( ((Renderer) menuChoices[i].renderer).bounds.center.y - touch.position.y ) < ((Renderer) menuChoices[i].renderer).bounds.extents.y ) {
					newPos = i;
				}
			}
		}
		if ( newPos == -1 || selectedNr[0] == newPos ) {
			return false;
		}
		// Steps right one slot at a time until the target is reached, using the same path as
		// button input; touchSelectBlock keeps the release of this drag from confirming.
		while ( selectedNr[0] != newPos ) {
			MoveList ( 1, 1 );
			touchSelectBlock = true;
		}
		UpdateList();
		return true;
	}
	
	/// <summary>
	/// Moves player 1 by the difference to slot inNr; with slots 0 to 2 the difference is between
	/// -2 and 2, so one wrap check in MoveList is enough.
	/// </summary>
	private void TouchTab ( int inNr ) {
		int dif = inNr - selectedNr[0];
		MoveList( 1, dif );
	}
	
	/// <summary>
	/// Handles a lifted finger in this order: in the one-player info view, taps on the three tab
	/// areas switch character; a finger that owned a touch button fires that button's action; a
	/// finger that was shooting stops; otherwise a tap on player 1's current screen confirms it,
	/// unless a drag just moved the selection.
	/// </summary>
	public override bool TouchEnd( Touch touch ) {
		if ( selected && players == 1 ) {
			// Converts the touch to menu units centered on the screen; the tabs are a band with y
			// between -100 and -70, split into three x ranges.
			int x = (int) (touch.position.x / gfx.myRes - gfx.screenWidth / gfx.myRes / 2);
			int y = (int) (-touch.position.y / gfx.myRes + gfx.screenHeight / gfx.myRes / 2);
			if ( y > -100 && y < -70 ) {
				if ( x > -106 && x < -32 ) {
					if ( selectedNr[0] != 0 ) {
						TouchTab( 0 );
						return true;
					}
				} else if ( x > -33 && x < 33 ) {
					if ( selectedNr[0] != 1 ) {
						TouchTab( 1 );
						return true;
					}
				} else if ( x > 32 && x < 106 ) {
					if ( selectedNr[0] != 2 ) {
						TouchTab( 2 );
						return true;
					}
				}
			}			
		}
		
		for ( int i = 0; i < touchButtons.Length; i++ ) {
			if ( touchButtons[i].version == touch.fingerId ) {
				touchButtons[i].version = -1;
				touchButtons[i].SetSprite ( touchButtonSprites[i*2] );
				if ( main.mainMenu.selectorSkull != null ) {
					main.mainMenu.selectorSkull.SetActive( false );
				}
				switch ( i ) {
					case 0:
						return ClickBack( 1 );
					case 1:
						bool retVal = ClickStart( 1, 0 );
						if ( retVal && status != "kill" ) {
							ClickStartRelease ( 1, 0 );
						}
						return retVal;
					case 2: 
							return ClickLeft( 1 );
					case 3: 
							return ClickRight( 1 );
					default: break;
				}
				return true;
			}
		}
		
		if ( status != "choose" || menuChoices == null ) {
			return false;
		}
		
		if ( fireAction[0] == 2 || fireAction[0] == 1 ) {
			fireAction[0] = 0;
			return false;
		}
		// A drag selection already used this touch, so only the flag is cleared.
		if ( touchSelectBlock ) {
			touchSelectBlock = false;
		} else if ( Mathf.Abs( ((Renderer) menuChoices[ selectedNr[0] ].renderer).bounds.center.x - touch.position.x ) < ((Renderer) menuChoices[ selectedNr[0] ].renderer).bounds.extents.x ) {
			if ( Mathf.Abs( ((Renderer) menuChoices[ selectedNr[0] ].renderer).bounds.center.y - touch.position.y ) < ((Renderer) menuChoices[ selectedNr[0] ].renderer).bounds.extents.y ) {
				return ClickStart( 1, 0 );
			}
		}
		return false;
	}
	#endregion
	#region PlayerNumberChange

	/// <summary>
	/// Called when a second player joins or leaves. On join during "choose", player 2 starts
	/// unlocked, running, on slot 1 (or slot 0 if player 1 is there), and the next confirm is
	/// swallowed. On leave, player 2's slot is cleared and player 1 is unlocked, leaving any info
	/// view to UpdateVisuals.
	/// </summary>
	public override bool ChangedPlayerNumber()
	{
		mainMenu.PromptPlayerTwo( true );
		if ( main.gameData.players == 2 ) {
			players = 2;
			selected = false;
			ClearGunFire( 0 );
			ClearGunFire ( 1 );
			if ( status == "choose" ) {
				playerJustAdded = true;
				player2Screen.SetActive( !arcade );
				if ( snd.levelClips.ContainsKey("SmallCPU") ) {
					snd.PlayMenuSound( snd.levelClips["SmallCPU"] );
				}
				if ( selectedNr[0] == 0 ) {
					selectedNr[1] = 1;
				} else {
					selectedNr[1] = 0;
				}
				locked[1] = false;
				SetAvatarSprite(1, selectedNr[1], "run" );
				player1Marker.SetActive( true );
				player2Marker.SetActive( true );
			}
		} else {
			players = 1;
			selectedNr[1] = -1;
			player2Screen.SetActive ( false );
			locked[0] = false;
			if ( selectedNr[0] != -1 ) {
				SetAvatarSprite(0, selectedNr[0], "run" );
			}
			player1Marker.SetActive( false );
			player2Marker.SetActive( false );
		}
		UpdateVisuals();
		return false;
	}

	/// <summary>
	/// A failed save info write only clears the fade; saveSlotDone is already true for that path.
	/// </summary>
	public override void CompleteSaveInfo ( bool success, AsyncReturnCode returnCode = AsyncReturnCode.None ) {
		if ( !success ) {
			main.GetFade().InstantFadeOut();
		}
	}

	/// <summary>
	/// Lets DoExit leave once the new save slot has been written, whether or not it succeeded.
	/// </summary>
	public override void CompleteSaveSlot ( bool success, AsyncReturnCode returnCode = AsyncReturnCode.None ) {
		saveSlotDone = true;
		if ( !success ) {
			main.GetFade().InstantFadeOut();
		}
	}
	#endregion

	/// <summary>
	/// No list to refresh on this page; it only hides the selector skull.
	/// </summary>
	public override void UpdateList() {
		if ( mainMenu.selectorSkull != null ) {
			mainMenu.selectorSkull.SetActive( false );
		}
	}
	
	/// <summary>
	/// Only player 1's input type affects the prompt, so updates for higher player numbers skip it,
	/// while touch button visibility follows player 1 in every case.
	/// </summary>
	public override void IconographyUpdated ( int inPlayer ) {
		if ( inPlayer <= 1 ) {
			UpdateShootButton();
		}
		for ( int i = 0; i < touchButtons.Length; i++ ) {
			touchButtons[i].SetActive( gfx.GetUsesIconography(1) == IconographyType.Touch );
		}
	}

	/// <summary>
	/// Both the shoot prompt and the back and confirm buttons contain localized text, so both are
	/// rebuilt.
	/// </summary>
	public override void LanguageUpdated() {
		UpdateShootButton();
		UpdateTouchButtons ();
	}
}
