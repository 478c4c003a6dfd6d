/*
 * Turns Rewired input for two players into the game's key flags and menu queries, and keeps each
 * player's button remapping, rumble settings and controller assignment. GetInput is polled first
 * each frame: it reads both players' axes and remapped buttons into per-player held-state arrays
 * and switches on gamepad icons when a pad is used. GoGameControls then turns those arrays into
 * press and release edges on the Game's key flags, with lastKeys remembering what was already
 * reported, while SetGameControls only releases. Menu code reads the same state through the Do
 * methods, remapping goes through the Assign and Replace methods and can be saved to preferences,
 * and the connection callbacks refresh the cached joystick list and reset a player whose pad went
 * away. SetGame must run before GoGameControls, SetGameControls or Vibrate, since they use the
 * Game instance directly.
 */
using UnityEngine;
using Rewired;

public class GamePad
{
  /// <summary>
  /// Supplies preferences, sound, graphics, localised text and the main menu to the methods below;
  /// set once by the constructor.
  /// </summary>
  private Main main;
  /// <summary>
  /// Receives the key flags and pause calls; stays null until SetGame is called.
  /// </summary>
  private Game game;

  /// <summary>
  /// Rewired players 0 and 1 back the first and second player; every per-player wrapper below
  /// routes index 0 to player0 and any other index to player1.
  /// </summary>
  private Rewired.Player player0;
  private Rewired.Player player1;
  /// <summary>
  /// Joystick list filled in the constructor and refreshed only by the connect and disconnect
  /// callbacks; HasJoystick queries Rewired afresh instead of using it.
  /// </summary>
  private Joystick[] joysticks;

	public void SetGame (Game inGame)
	  {game = inGame;}

  /// <summary>
  /// Rumble on/off per player; SetRumble keeps each flag equal to its strength being above zero.
  /// </summary>
  public bool rumble1 = true;
  public bool rumble2 = true;

  /// <summary>
  /// Rumble strength as a factor where 1 means 100 percent; ChangeRumble lets it reach 2.
  /// </summary>
  public float rumble1Strength = 1;
  public float rumble2Strength = 1;

  /// <summary>
  /// Slot indices into each player's lastKeys row; eleven ids fill the eleven entries of a row.
  /// </summary>
  private const int idUp = 0;
  private const int idDown = 1;
  private const int idLeft = 2;
  private const int idRight = 3;
  private const int idJump = 4;
  private const int idFire1 = 5;
  private const int idFire2 = 6;
  private const int idAction = 7;
  private const int idBack = 8;
  private const int idStart = 9;
  private const int idDash = 10;

  /// <summary>
  /// Rewired action names used as the default bindings and by the menu queries; B9 is the default
  /// dash binding, and B8 to B10 are also checked by DoCheckButtons.
  /// </summary>
  public const string START = "Start";
  public const string BACK = "Back";

  public const string FIRE = "Fire";
  public const string ACTION = "Fire2";
  public const string JUMP = "Jump";
  public const string THROW = "Action";
  public const string DASH = "Dash";

  public const string BUTTON8 = "B8";
  public const string BUTTON9 = "B9";
  public const string BUTTON10 = "B10";

  /// <summary>
  /// Rewired axis names read every frame by GetInput.
  /// </summary>
  public const string MOVEX = "Move Horizontal";
  public const string MOVEY = "Move Vertical";

  /// <summary>
  /// Per-player state filled by GetInput, index 0 for the first player and 1 for the second; fire2
  /// is driven by the throw mapping and action by the action mapping, and each bool says whether
  /// that mapped button is currently held.
  /// </summary>
  private float[] moveHorizontal = new float[2];
  private float[] moveVertical = new float[2];
  private bool[] jump = new bool[2];
  private bool[] fire = new bool[2];
  private bool[] fire2 = new bool[2];
  private bool[] action = new bool[2];
  private bool[] dash = new bool[2];
  private bool[] start = new bool[2];
  private bool[] back = new bool[2];

  /// <summary>
  /// What GoGameControls and SetGameControls last reported per player and id, so a held button sets
  /// its game flag once and a release clears it once.
  /// </summary>
  private bool[][] lastKeys = {new bool[11], new bool[11]};

	/// <summary>
	/// The first player's current mapping: each field holds the Rewired action name that triggers
	/// that game action. The values match SetDefaultAssign, with dash on B9.
	/// </summary>
	string FIRE_p0 = "Fire";
	string ACTION_p0 = "Fire2";
	string JUMP_p0 = "Jump";
	string THROW_p0 = "Action";
	string DASH_p0 = "B9";
	string START_p0 = "Start";
	string BACK_p0 = "Back";


	/// <summary>
	/// The second player's mapping, with the same defaults.
	/// </summary>
	string FIRE_p1 = "Fire";
	string ACTION_p1 = "Fire2";
	string JUMP_p1 = "Jump";
	string THROW_p1 = "Action";
	string DASH_p1 = "B9";
	string START_p1 = "Start";
	string BACK_p1 = "Back";

  /// <summary>
  /// Needs Rewired initialised, since it fetches both players and the joystick list at once, then
  /// subscribes to connect and disconnect events so the cache and player assignment follow pads
  /// being plugged and unplugged.
  /// </summary>
  public GamePad(Main inMain)
	{
		main = inMain;

    player0 = ReInput.players.GetPlayer(0);
    player1 = ReInput.players.GetPlayer(1);
    joysticks = ReInput.controllers.GetJoysticks();

		ReInput.ControllerConnectedEvent += OnControllerConnected;
    ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
	}

  /// <summary>
  /// ResetPlayer takes 1-based player numbers, so 1 and 2 cover both players.
  /// </summary>
  public void Reset ()
  {
    this.ResetPlayer(1);
    this.ResetPlayer(2);
  }

  /// <summary>
  /// The player number is 1-based and shifted to an array index. Clears the held state of jump,
  /// fire, throw, action and dash plus both axes; start and back are left as they are.
  /// </summary>
  public void ResetPlayer (int inPlayer = 1)
  {
    inPlayer -= 1;

    this.jump[inPlayer] = this.fire[inPlayer] = this.fire2[inPlayer] = this.action[inPlayer] = this.dash[inPlayer] = false;
    this.moveHorizontal[inPlayer] = 0f;
    this.moveVertical[inPlayer] = 0f;
}

  /// <summary>
  /// Takes a percent; player 1 selects the first player's settings and any other number the second.
  /// Example: 150 gives strength 1.5 with rumble on, while 0 gives strength 0 with rumble off.
  /// </summary>
  public void SetRumble (int inPlayerNr, int inStrength)
  {
    if (inPlayerNr == 1)
    {
      this.rumble1Strength = ((float) inStrength) / 100f;
      this.rumble1 = inStrength > 0;
    }
    else
    {
      this.rumble2Strength = ((float) inStrength) / 100f;
      this.rumble2 = inStrength > 0;
    }
  }

  /// <summary>
  /// Steps a player's rumble percent: a positive inVal adds 10 while below 200, a negative one
  /// subtracts 10, and zero toggles between off and 100. Example: strength 1.0 reads as 100, inVal
  /// 1 makes 110 and SetRumble stores 1.1. The result is clamped to 0..200 before storing.
  /// </summary>
  public void ChangeRumble (int inPlayerNr, int inVal)
  {
    int rumble = (int) (((inPlayerNr == 1) ? (this.rumble1Strength) : (this.rumble2Strength)) * 100);

    int rumbleOld = rumble;

    if (inVal > 0)
    {
      if (rumble < 200)
        rumble += 10;
      else if (inVal == 0)
        rumble = 0;
    }
    else if (inVal < 0)
      rumble -= 10;
    else if (rumble > 0)
      rumble = 0;
    else
      rumble = 100;

    // The select sound plays only for a step that changed the value; a toggle through inVal 0 is
    // silent.
    if (rumble != rumbleOld && inVal != 0)
      main.snd.PlayMenuSound(main.mainMenu.selectSound, 1f);

    this.SetRumble(inPlayerNr, Mathf.Clamp(rumble, 0, 200));
  }

  /// <summary>
  /// Returns the percent rounded down to a multiple of 10: strength 0.57 gives (int)5.7 = 5, times
  /// 10 = 50.
  /// </summary>
  public int GetRumble (int inPlayerNr)
  {
    return (int) (((inPlayerNr == 1) ? (this.rumble1Strength) : (this.rumble2Strength)) * 10) * 10;
  }

  /// <summary>
  /// Same rounding as GetRumble, so anything under 10 percent, such as strength 0.05, becomes 0 and
  /// shows the localised "off" text; otherwise the result reads like "50%".
  /// </summary>
  public string GetRumbleString (int inPlayerNr)
  {
    int rumble = (int) (((inPlayerNr == 1) ? (this.rumble1Strength) : (this.rumble2Strength)) * 10) * 10;

    if (rumble == 0)
      return main.gameText.GetString("off");
    else
      return rumble.ToString() + "%";
  }
  
  /// <summary>
  /// Menu direction tests on the axes polled by GetInput, with a 0.4 threshold; positive vertical
  /// is up and negative horizontal is left. GoGameControls uses its own thresholds of 0.5 and 0.3.
  /// </summary>
  public bool DoLeft (bool playerOne = true)
    {return this.moveHorizontal[(playerOne) ? 0 : 1] < -0.4;}
    
  public bool DoRight (bool playerOne = true)
    {return this.moveHorizontal[(playerOne) ? 0 : 1] > 0.4;}
    
  public bool DoUp (bool playerOne = true)
    {return this.moveVertical[(playerOne) ? 0 : 1] > 0.4;}
    
  public bool DoDown (bool playerOne = true)
    {return this.moveVertical[(playerOne) ? 0 : 1] < -0.4;}

	/// <summary>
	/// Restores one player's seven mappings to the defaults, with dash on B9 rather than the Dash
	/// action. With save, each is also written to preferences under keys like "JUMP_p0"; dash is
	/// saved from the field just set, so the stored value is B9 as well.
	/// </summary>
	public void SetDefaultAssign (bool playerOne, bool save = false)
	{
		if (playerOne)
		{
			FIRE_p0 = FIRE;
			ACTION_p0 = ACTION;
			JUMP_p0 = JUMP;
			THROW_p0 = THROW;
			DASH_p0 = BUTTON9;
			START_p0 = START;
			BACK_p0 = BACK;

			if (save)
			{
				main.preferences.SetString("JUMP_p0", JUMP);
				main.preferences.SetString("FIRE_p0", FIRE);
				main.preferences.SetString("ACTION_p0", ACTION);
				main.preferences.SetString("THROW_p0", THROW);
				main.preferences.SetString("DASH_p0", DASH_p0);
				main.preferences.SetString("START_p0", START);
				main.preferences.SetString("BACK_p0", BACK);
			}
		}
		else
		{
			FIRE_p1 = FIRE;
			ACTION_p1 = ACTION;
			JUMP_p1 = JUMP;
			THROW_p1 = THROW;
			DASH_p1 = BUTTON9;
			START_p1 = START;
			BACK_p1 = BACK;

			if (save)
			{
				main.preferences.SetString("JUMP_p1", JUMP);
				main.preferences.SetString("FIRE_p1", FIRE);
				main.preferences.SetString("ACTION_p1", ACTION);
				main.preferences.SetString("THROW_p1", THROW);
				main.preferences.SetString("DASH_p1", DASH_p1);
				main.preferences.SetString("START_p1", START);
				main.preferences.SetString("BACK_p1", BACK);
			}
		}
	}

	/// <summary>
	/// Matching order decides ties: "Sony" (case-sensitive) or "dualshock" in any case gives the
	/// PS4 set, then "XInput" or "Xbox" gives Xbox One, then "Joy-Con" gives Switch; any other name
	/// falls back to Xbox One.
	/// </summary>
	public static string GetJoystickButtons (string inName)
	// figure out which button icons we need
	{
		if (inName.Contains("Sony") || inName.ToLower().Contains("dualshock"))
			return "ButtonsPS4";

		if (inName.Contains("XInput") || inName.Contains("Xbox"))
			return "ButtonsXboxOne";

		if (inName.Contains("Joy-Con"))
			return "ButtonsSwitch";

		return "ButtonsXboxOne";
	}

	/// <summary>
	/// Finds the first of jump, fire, action, throw, dash, start and back, in that order, whose raw
	/// mapping equals inTarget, rebinds only that one to inReplacement and returns its position 0
	/// to 6, or -1 if none matches. Mappings are read with inMenu false so the real remapped names
	/// are compared. Saving defaults to true here, unlike the Assign methods.
	/// </summary>
	public int ReplaceButton (bool playerOne, string inTarget, string inReplacement, bool save = true)
	{
		if (this.GetAssignedJumpButton(playerOne, false) == inTarget)
		{
			this.AssignJumpButton(playerOne, inReplacement, save);
			return 0;
		}
		if (this.GetAssignedFireButton(playerOne, false) == inTarget)
		{
			this.AssignFireButton(playerOne, inReplacement, save);
			return 1;
		}
		if (this.GetAssignedActionButton(playerOne, false) == inTarget)
		{
			this.AssignActionButton(playerOne, inReplacement, save);
			return 2;
		}
		if (this.GetAssignedThrowButton(playerOne, false) == inTarget)
		{
			this.AssignThrowButton(playerOne, inReplacement, save);
			return 3;
		}
		if (this.GetAssignedDashButton(playerOne, false) == inTarget)
		{
			this.AssignDashButton(playerOne, inReplacement, save);
			return 4;
		}
		if (this.GetAssignedStartButton(playerOne, false) == inTarget)
		{
			this.AssignStartButton(playerOne, inReplacement, save);
			return 5;
		}
		if (this.GetAssignedBackButton(playerOne, false) == inTarget)
		{
			this.AssignBackButton(playerOne, inReplacement, save);
			return 6;
		}

		return -1;
	}

	/// <summary>
	/// Each Assign method sets the chosen player's mapping and, when save is set, writes it to
	/// preferences under the mapping name plus _p0 or _p1, the same keys SetDefaultAssign uses.
	/// </summary>
	public void AssignFireButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.FIRE_p0 = inButton;

			if (save)
				main.preferences.SetString("FIRE_p0", inButton);
		}
		else
		{
			this.FIRE_p1 = inButton;

			if (save)
				main.preferences.SetString("FIRE_p1", inButton);
		}
	}


	public void AssignActionButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.ACTION_p0 = inButton;

			if (save)
				main.preferences.SetString("ACTION_p0", inButton);
		}
		else
		{
			this.ACTION_p1 = inButton;

			if (save)
				main.preferences.SetString("ACTION_p1", inButton);
		}
	}


	public void AssignJumpButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.JUMP_p0 = inButton;

			if (save)
				main.preferences.SetString("JUMP_p0", inButton);
		}
		else
		{
			this.JUMP_p1 = inButton;

			if (save)
				main.preferences.SetString("JUMP_p1", inButton);
		}
	}


	public void AssignThrowButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.THROW_p0 = inButton;

			if (save)
				main.preferences.SetString("THROW_p0", inButton);
		}
		else
		{
			this.THROW_p1 = inButton;

			if (save)
				main.preferences.SetString("THROW_p1", inButton);
		}
	}


	public void AssignDashButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.DASH_p0 = inButton;

			if (save)
				main.preferences.SetString("DASH_p0", inButton);
		}
		else
		{
			this.DASH_p1 = inButton;

			if (save)
				main.preferences.SetString("DASH_p1", inButton);
		}
	}


	public void AssignStartButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.START_p0 = inButton;

			if (save)
				main.preferences.SetString("START_p0", inButton);
		}
		else
		{
			this.START_p1 = inButton;

			if (save)
				main.preferences.SetString("START_p1", inButton);
		}
	}


	public void AssignBackButton (bool playerOne, string inButton, bool save = false)
	{
		if (playerOne)
		{
			this.BACK_p0 = inButton;

			if (save)
				main.preferences.SetString("BACK_p0", inButton);
		}
		else
		{
			this.BACK_p1 = inButton;

			if (save)
				main.preferences.SetString("BACK_p1", inButton);
		}
	}


	/// <summary>
	/// Each GetAssigned method follows this rule: with inMenu set and an icon set other than
	/// "ButtonsUnknown" for that player, the fixed default action name is returned so menus use
	/// standard buttons; otherwise the player's current mapping is returned.
	/// </summary>
	public string GetAssignedFireButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return FIRE;

		if (playerOne)
			return this.FIRE_p0;
		else
			return this.FIRE_p1;
	}
    
	public string GetAssignedActionButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return ACTION;

		if (playerOne)
			return this.ACTION_p0;
		else
			return this.ACTION_p1;
	}
    
	public string GetAssignedJumpButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return JUMP;

		if (playerOne)
			return this.JUMP_p0;
		else
			return this.JUMP_p1;
	}
    
	public string GetAssignedThrowButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return THROW;

		if (playerOne)
			return this.THROW_p0;
		else
			return this.THROW_p1;
	}

	public string GetAssignedDashButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return DASH;

		if (playerOne)
			return this.DASH_p0;
		else
			return this.DASH_p1;
	}
    
	public string GetAssignedStartButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return START;

		if (playerOne)
			return this.START_p0;
		else
			return this.START_p1;
	}
    
	public string GetAssignedBackButton (bool playerOne = true, bool inMenu = false)
	{
		if (inMenu)
			if (main.gfx.controllerButtonsVersion[(playerOne ? 0 : 1)] != "ButtonsUnknown")
				return BACK;

		if (playerOne)
			return this.BACK_p0;
		else
			return this.BACK_p1;
	}

  /// <summary>
  /// The Do methods are menu queries that report whether a button is held, not a fresh press. With
  /// the "ButtonsUnknown" icon set they use GetInput's remapped state, otherwise they ask Rewired
  /// for the default action. DoStart reads jump/JUMP; likewise DoAction1 uses fire/FIRE, DoAction2
  /// fire2/THROW, DoBack action/ACTION, DoEnter start/START and DoExit back/BACK.
  /// </summary>
  public bool DoStart (bool playerOne = true)
    {
      if (main.gfx.controllerButtonsVersion[(playerOne) ? 0 : 1] == "ButtonsUnknown")
        return this.jump[(playerOne) ? 0 : 1];
      else if (playerOne)
        return GetButton(0, JUMP);
      else
        return GetButton(1, JUMP);
    }
    
  public bool DoAction1 (bool playerOne = true)
    {
      if (main.gfx.controllerButtonsVersion[(playerOne) ? 0 : 1] == "ButtonsUnknown")
        return this.fire[(playerOne) ? 0 : 1];
      else if (playerOne)
        return GetButton(0, FIRE);
      else
        return GetButton(1, FIRE);
    }
    
  public bool DoAction2 (bool playerOne = true)
    {
      if (main.gfx.controllerButtonsVersion[(playerOne) ? 0 : 1] == "ButtonsUnknown")
        return this.fire2[(playerOne) ? 0 : 1];
      else if (playerOne)
        return GetButton(0, THROW);
      else
        return GetButton(1, THROW);
    }

	public bool DoBack (bool playerOne = true)
	  {
    	if (main.gfx.controllerButtonsVersion[(playerOne) ? 0 : 1] == "ButtonsUnknown")
			  return this.action[(playerOne) ? 0 : 1];
		  else if (playerOne)
			  return GetButton(0, ACTION);
		  else
			  return GetButton(1, ACTION);
    }
    
  public bool DoEnter (bool playerOne = true)
    {
      if (main.gfx.controllerButtonsVersion[(playerOne) ? 0 : 1] == "ButtonsUnknown")
        return this.start[(playerOne) ? 0 : 1];
      else if (playerOne)
        return GetButton(0, START);
      else
        return GetButton(1, START);
    }
    
  public bool DoExit (bool playerOne = true)
    {
      if (main.gfx.controllerButtonsVersion[(playerOne) ? 0 : 1] == "ButtonsUnknown")
        return this.back[(playerOne) ? 0 : 1];
      else if (playerOne)
        return GetButton(0, BACK);
      else
        return GetButton(1, BACK);
    }
    
  /// <summary>
  /// Release-only counterpart of GoGameControls: it records held buttons in lastKeys and clears the
  /// game's flag when one is let go, but never sets a flag. Because held buttons are recorded,
  /// switching to GoGameControls while one is still down does not count it as a new press.
  /// </summary>
  public void SetGameControls ()
  {
    for (int i = 0; i < 2; i++)
    {
      if (this.jump[i])
        this.lastKeys[i][idJump] = true;
      else if (this.lastKeys[i][idJump])
      {
        this.lastKeys[i][idJump] = false;

        if (i == 0)
          this.game.jumpKey = false;
        else
          this.game.jumpKeyB = false;
      }

      if (this.fire[i])
        this.lastKeys[i][idFire1] = true;
      else if (this.lastKeys[i][idFire1])
      {
        this.lastKeys[i][idFire1] = false;

        if (i == 0)
          this.game.shootKey = false;
        else
          this.game.shootKeyB = false;
      }

      if (this.fire2[i])
        this.lastKeys[i][idFire2] = true;
      else if (this.lastKeys[i][idFire2])
      {
        this.lastKeys[i][idFire2] = false;

        if (i == 0)
          this.game.throwKey = false;
        else
          this.game.throwKeyB = false;
      }

      if (this.action[i])
        this.lastKeys[i][idAction] = true;
      else if (this.lastKeys[i][idAction])
      {
        this.lastKeys[i][idAction] = false;

        if (i == 0)
          this.game.actionKey = false;
        else
          this.game.actionKeyB = false;
      }

      if (this.dash[i])
        this.lastKeys[i][idDash] = true;
      else if (this.lastKeys[i][idDash])
      {
        this.lastKeys[i][idDash] = false;

        if (i == 0)
          this.game.dashKey = false;
        else
          this.game.dashKeyB = false;
      }

      // Back and start mirror the held state so that a pause button already down when
      // GoGameControls resumes does not pause again straight away.
      this.lastKeys[i][idBack] = this.back[i];
      this.lastKeys[i][idStart] = this.start[i];
    }
  }

  /// <summary>
  /// Runs after GetInput each frame for both players. Axis flags stay set while past a threshold;
  /// button flags are set only on the frame lastKeys goes from false to true and cleared only when
  /// it goes back, so game code that clears a flag itself will not see it again until the button is
  /// released and pressed again.
  /// </summary>
  public void GoGameControls ()
  {
    for (int i = 0; i < 2; i++)
    {
      // Down past -0.5 sets duck and drops an earlier cover flag reported for up.
      if (this.moveVertical[i] < -0.5)
      {
        if (i == 0)
          this.game.duckKey = true;
        else
          this.game.duckKeyB = true;

        this.lastKeys[i][idDown] = true;

        if (this.lastKeys[i][idUp])
        {
          if (i == 0)
            this.game.coverKey = false;
          else
            this.game.coverKeyB = false;

          this.lastKeys[i][idUp] = false;
        }
      }
      else if (this.moveVertical[i] > 0.5)
      {
        // Up sets cover only when clearly vertical: above 0.7, or with horizontal smaller than 0.5
        // in size. Example: vertical 0.6 with horizontal 0.8 passes neither test, and since 0.6 is
        // outside the neutral band the earlier duck or cover state is kept.
        if (this.moveVertical[i] > 0.7 || Mathf.Abs(this.moveHorizontal[i]) < 0.5f)
        {
          if (i == 0)
            this.game.coverKey = true;
          else
            this.game.coverKeyB = true;

          this.lastKeys[i][idUp] = true;

          if (this.lastKeys[i][idDown])
          {
            if (i == 0)
              this.game.duckKey = false;
            else
              this.game.duckKeyB = false;

            this.lastKeys[i][idDown] = false;
          }
        }
      }

      // Only a vertical strictly between -0.5 and 0.5 releases duck and cover; a value of exactly
      // -0.5 or 0.5 changes nothing.
      if (this.moveVertical[i] > -0.5 && this.moveVertical[i] < 0.5)
      {
        if (this.lastKeys[i][idDown])
        {
          if (i == 0)
            this.game.duckKey = false;
          else
            this.game.duckKeyB = false;

          this.lastKeys[i][idDown] = false;
        }

        if (this.lastKeys[i][idUp])
        {
          if (i == 0)
            this.game.coverKey = false;
          else
            this.game.coverKeyB = false;

          this.lastKeys[i][idUp] = false;
        }
      }

      // Horizontal uses 0.3: beyond it sets right or left and releases the opposite side; strictly
      // inside ±0.3 releases both.
      if (this.moveHorizontal[i] > 0.3)
      {
        if (i == 0)
          this.game.rightKey = true;
        else
          this.game.rightKeyB = true;

        this.lastKeys[i][idRight] = true;

        if (this.lastKeys[i][idLeft])
        {
          if (i == 0)
            this.game.leftKey = false;
          else
            this.game.leftKeyB = false;
          
          this.lastKeys[i][idLeft] = false;
        }
      }
      else if (this.moveHorizontal[i] < -0.3)
      {
        if (i == 0)
          this.game.leftKey = true;
        else
          this.game.leftKeyB = true;

        this.lastKeys[i][idLeft] = true;
        
        if (this.lastKeys[i][idRight])
        {
          if (i == 0)
            this.game.rightKey = false;
          else
            this.game.rightKeyB = false;
          
          this.lastKeys[i][idRight] = false;
        }
      }

      if (this.moveHorizontal[i] > -0.3 && this.moveHorizontal[i] < 0.3)
      {
        if (this.lastKeys[i][idRight])
        {
          if (i == 0)
            this.game.rightKey = false;
          else
            this.game.rightKeyB = false;
          
          this.lastKeys[i][idRight] = false;
        }

        if (this.lastKeys[i][idLeft])
        {
          if (i == 0)
            this.game.leftKey = false;
          else
            this.game.leftKeyB = false;
          
          this.lastKeys[i][idLeft] = false;
        }
      }

      if (this.jump[i])
      {
        if (!this.lastKeys[i][idJump])
        {
          this.lastKeys[i][idJump] = true;

          if (i == 0)
            this.game.jumpKey = true;
          else
            this.game.jumpKeyB = true;
        }
      }
      else if (this.lastKeys[i][idJump])
      {
        this.lastKeys[i][idJump] = false;

        if (i == 0)
          this.game.jumpKey = false;
        else
          this.game.jumpKeyB = false;
      }

      if (this.fire[i])
      {
        if (!this.lastKeys[i][idFire1])
        {
          this.lastKeys[i][idFire1] = true;

          if (i == 0)
            this.game.shootKey = true;
          else
            this.game.shootKeyB = true;
        }
      }
      else if (this.lastKeys[i][idFire1])
      {
        this.lastKeys[i][idFire1] = false;

        if (i == 0)
          this.game.shootKey = false;
        else
          this.game.shootKeyB = false;
      }

      if (this.fire2[i])
      {
        if (!this.lastKeys[i][idFire2])
        {
          this.lastKeys[i][idFire2] = true;

          if (i == 0)
            this.game.throwKey = true;
          else
            this.game.throwKeyB = true;
        }
      }
      else if (this.lastKeys[i][idFire2])
      {
        this.lastKeys[i][idFire2] = false;

        if (i == 0)
          this.game.throwKey = false;
        else
          this.game.throwKeyB = false;
      }

      if (this.action[i])
      {
        if (!this.lastKeys[i][idAction])
        {
          this.lastKeys[i][idAction] = true;

          if (i == 0)
            this.game.actionKey = true;
          else
            this.game.actionKeyB = true;
        }
      }
      else if (this.lastKeys[i][idAction])
      {
        this.lastKeys[i][idAction] = false;

        if (i == 0)
          this.game.actionKey = false;
        else
          this.game.actionKeyB = false;
      }

      if (this.dash[i])
      {
        if (!this.lastKeys[i][idDash])
        {
          this.lastKeys[i][idDash] = true;

          if (i == 0)
            this.game.dashKey = true;
          else
            this.game.dashKeyB = true;
        }
      }
      else if (this.lastKeys[i][idDash])
      {
        this.lastKeys[i][idDash] = false;

        if (i == 0)
          this.game.dashKey = false;
        else
          this.game.dashKeyB = false;
      }

      // Back and start both call PauseGame(false) once per press and keep no game flag of their
      // own.
      if (this.back[i])
      {
        if (!this.lastKeys[i][idBack])
        {
          this.lastKeys[i][idBack] = true;
          this.game.PauseGame(false);
        }
      }
      else
        this.lastKeys[i][idBack] = false;

      if (this.start[i])
      {
        if (!this.lastKeys[i][idStart])
        {
          this.game.PauseGame(false);
          this.lastKeys[i][idStart] = true;
        }
      }
      else
        this.lastKeys[i][idStart] = false;
    }
  }

	/// <summary>
	/// Used when capturing a button to rebind: returns the first action name, in the order checked
	/// here, that the player released this frame, or an empty string if none. It checks the default
	/// action names and B8 to B10 rather than the player's mapping, so the result can be passed
	/// straight to the Assign methods.
	/// </summary>
	public string DoCheckButtons (bool playerOne = true)
	{
		if (playerOne)
		{
			if (this.GetButtonUp(0, JUMP))
				return JUMP;
			
			if (this.GetButtonUp(0, FIRE))
				return FIRE;
			
			if (this.GetButtonUp(0, THROW))
				return THROW;
			
			if (this.GetButtonUp(0, ACTION))
				return ACTION;
			
			if (this.GetButtonUp(0, DASH))
				return DASH;
			
			if (this.GetButtonUp(0, START))
				return START;
			
			if (this.GetButtonUp(0, BACK))
				return BACK;
			
			if (this.GetButtonUp(0, BUTTON8))
				return BUTTON8;
			
			if (this.GetButtonUp(0, BUTTON9))
				return BUTTON9;
			
			if (this.GetButtonUp(0, BUTTON10))
				return BUTTON10;
		}
		else
		{
			if (this.GetButtonUp(1, JUMP))
				return JUMP;
			
			if (this.GetButtonUp(1, FIRE))
				return FIRE;
			
			if (this.GetButtonUp(1, THROW))
				return THROW;
			
			if (this.GetButtonUp(1, ACTION))
				return ACTION;
			
			if (this.GetButtonUp(1, DASH))
				return DASH;
			
			if (this.GetButtonUp(1, START))
				return START;
			
			if (this.GetButtonUp(1, BACK))
				return BACK;
			
			if (this.GetButtonUp(1, BUTTON8))
				return BUTTON8;
			
			if (this.GetButtonUp(1, BUTTON9))
				return BUTTON9;
			
			if (this.GetButtonUp(1, BUTTON10))
				return BUTTON10;
		}
		
		return "";
	}

  /// <summary>
  /// Does nothing until Rewired is ready. Axis values are stored raw, and any axis beyond 0.2
  /// switches that player's icons to gamepad; the icon calls number players 1 and 2.
  /// </summary>
  public void GetInput ()
  {
    if (!ReInput.isReady) return;

    for (int i = 0; i < 2; i++)
    {
      this.moveHorizontal[i] = this.GetAxis(i, MOVEX);
      if (Mathf.Abs(this.moveHorizontal[i]) > 0.2f)
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);
      this.moveVertical[i] = this.GetAxis(i, MOVEY);
      if (Mathf.Abs(this.moveVertical[i]) > 0.2f)
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);

			// Held state is latched from down and up events on the player's mapped action rather
			// than read with GetButton, so it stays set until an up event arrives or ResetPlayer
			// clears it. Start and back do not switch icons.
			if (GetButtonDown(i, (i == 0) ? JUMP_p0 : JUMP_p1))
			{
				jump[i] = true;
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);
			}
			if (GetButtonUp(i, (i == 0) ? JUMP_p0 : JUMP_p1))
				jump[i] = false;

			if (GetButtonDown(i, (i == 0) ? FIRE_p0 : FIRE_p1))
			{
				fire[i] = true;
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);
			}
			if (GetButtonUp(i, (i == 0) ? FIRE_p0 : FIRE_p1))
				fire[i] = false;

			if (GetButtonDown(i, (i == 0) ? THROW_p0 : THROW_p1))
			{
				fire2[i] = true;
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);
			}
			if (GetButtonUp(i, (i == 0) ? THROW_p0 : THROW_p1))
				fire2[i] = false;

			if (GetButtonDown(i, (i == 0) ? ACTION_p0 : ACTION_p1))
			{
				action[i] = true;
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);
			}
			if (GetButtonUp(i, (i == 0) ? ACTION_p0 : ACTION_p1))
				action[i] = false;

			if (GetButtonDown(i, (i == 0) ? DASH_p0 : DASH_p1))
			{
				dash[i] = true;
        main.gfx.SetUsesIconography(i + 1, IconographyType.Gamepad);
			}
			if (GetButtonUp(i, (i == 0) ? DASH_p0 : DASH_p1))
				dash[i] = false;

			if (GetButtonDown(i, (i == 0) ? START_p0 : START_p1))
				start[i] = true;
			if (GetButtonUp(i, (i == 0) ? START_p0 : START_p1))
				start[i] = false;

			if (GetButtonDown(i, (i == 0) ? BACK_p0 : BACK_p1))
				back[i] = true;
			if (GetButtonUp(i, (i == 0) ? BACK_p0 : BACK_p1))
				back[i] = false;
		}
  }

  /// <summary>
  /// Refreshes the cached joystick list and notifies the main menu; a null argument is only logged.
  /// </summary>
  private void OnControllerConnected (ControllerStatusChangedEventArgs args)
	{
		if (args == null)
			Debug.LogError("A controller was connected! with no arguments");
		else
			Debug.Log("A controller was connected! Name = " + (string.IsNullOrEmpty(args.name) ? "undefined" : args.name) + " Id = " + args.controllerId + " Type = " + args.controllerType);

    joysticks = ReInput.controllers.GetJoysticks();

		main.mainMenu.GamepadChange();
	}

	/// <summary>
	/// Each player left with no joystick falls back to keyboard icons if gamepad ones were showing
	/// and has held input cleared, so latched buttons from the lost pad do not stay held. The cache
	/// and menu are then refreshed, and a game in "play" status is paused.
	/// </summary>
	private void OnControllerDisconnected (ControllerStatusChangedEventArgs args)
	{
		if (args == null)
			Debug.LogError("A controller was disconnected! with no arguments!");
		else
		{
			Debug.Log("A controller was disconnected! Name = " + (string.IsNullOrEmpty(args.name) ? "undefined" : args.name) + " Id = " + args.controllerId + " Type = " + args.controllerType);
			
			// GetPlayerHasController takes 0-based players while ResetPlayer and the icon calls
			// take 1-based ones.
			if (!this.GetPlayerHasController(0))
			{
        if (main.gfx.GetUsesIconography(1) == IconographyType.Gamepad)
          main.gfx.SetUsesIconography(1, IconographyType.Keyboard);
          
				this.ResetPlayer(1);
			}
			if (!this.GetPlayerHasController(1))
			{
        if (main.gfx.GetUsesIconography(2) == IconographyType.Gamepad)
          main.gfx.SetUsesIconography(2, IconographyType.Keyboard);
          
				this.ResetPlayer(2);
			}
		}

    joysticks = ReInput.controllers.GetJoysticks();

		main.mainMenu.GamepadChange();

    if (this.game != null && this.game.gameStatus == "play")
      this.game.PauseGame(false);
	}

  /// <summary>
  /// Asks Rewired directly rather than using the cache; false before Rewired is ready, on a null
  /// list, or when no joystick is connected.
  /// </summary>
  public bool HasJoystick ()
  {
    if (!ReInput.isReady) return false;

    Joystick[] joysticksTest = ReInput.controllers.GetJoysticks();

    if (joysticksTest == null)
      return false;
    else if (joysticksTest.Length > 0)
      return true;
    else
      return false;
  }

  /// <summary>
  /// 0 is the first player and any other value the second; true when Rewired has at least one
  /// joystick assigned to that player.
  /// </summary>
  public bool GetPlayerHasController (int inPlayer = 0)
  {
    if (inPlayer == 0)
      return this.player0.controllers.joystickCount > 0;
    else
      return this.player1.controllers.joystickCount > 0;
  }

  /// <summary>
  /// Hands the first cached joystick with a button pressed this frame to the given player, 0 for
  /// the first and any other value for the second, skipping joysticks already assigned unless
  /// inSteal is set. Returns true after one assignment, false if nothing qualifies.
  /// </summary>
  public bool SearchForPlayerController (int inPlayer = 0, bool inSteal = false)
  // figure out the button icons we need to use
  {
    if (joysticks == null)
      return false;

    for (int i = 0; i < joysticks.Length; i++)
    {
      if (joysticks[i].GetAnyButtonDown())
      {
        if (inSteal || !ReInput.controllers.IsControllerAssigned(joysticks[i].type, joysticks[i]))
        {
          if (inPlayer == 0)
          {
            // If the chosen pad is the other player's first joystick, that player's controllers
            // are cleared; the target player's are cleared too before the pad is added, so it ends
            // up with just this pad.
            if (this.player1.controllers.joystickCount > 0 && player1.controllers.Joysticks[0] == joysticks[i])
              this.player1.controllers.ClearAllControllers();

            this.player0.controllers.ClearAllControllers();
            this.player0.controllers.AddController(joysticks[i], true);

            string buttons = GetJoystickButtons(joysticks[i].name);

            main.gfx.SetUsesIconography(1, IconographyType.Gamepad);
            main.gfx.ChangeControllerButtonsSprite(buttons, 0);

            // With a known icon set, start and back are forced onto the START and BACK actions.
            // The swap first moves whichever action holds START onto the old start button: with
            // start mapped to B8 and jump to Start, jump becomes B8 and start becomes Start, both
            // saved.
            if (buttons != "ButtonsUnknown")
            {
              if (this.GetAssignedStartButton(true) != START)
              {
                this.ReplaceButton(true, START, this.GetAssignedStartButton(true));
                this.AssignStartButton(true, START, true);
              }
              if (this.GetAssignedBackButton(true) != BACK)
              {
                this.ReplaceButton(true, BACK, this.GetAssignedBackButton(true));
                this.AssignBackButton(true, BACK, true);
              }
            }
          }
          else
          {
            if (this.player0.controllers.joystickCount > 0 && player0.controllers.Joysticks[0] == joysticks[i])
              this.player0.controllers.ClearAllControllers();

            this.player1.controllers.ClearAllControllers();
            this.player1.controllers.AddController(joysticks[i], true);

            string buttons = GetJoystickButtons(joysticks[i].name);

            main.gfx.SetUsesIconography(2, IconographyType.Gamepad);
            main.gfx.ChangeControllerButtonsSprite(buttons, 1);

            if (buttons != "ButtonsUnknown")
            {
              if (this.GetAssignedStartButton(false) != START)
              {
                this.ReplaceButton(false, START, this.GetAssignedStartButton(false));
                this.AssignStartButton(false, START, true);
              }
              if (this.GetAssignedBackButton(false) != BACK)
              {
                this.ReplaceButton(false, BACK, this.GetAssignedBackButton(false));
                this.AssignBackButton(false, BACK, true);
              }
            }
          }
          
          return true;
        }
      }
    }

    return false;
  }

  /// <summary>
  /// Icon set name for a player's first joystick; with none assigned it falls back to the first
  /// cached joystick, and with none cached to "ButtonsXboxOne".
  /// </summary>
  public string GetGamepadButtonsSprite (int inPlayer = 0)
  {
    if (inPlayer == 0)
    {
      if (this.player0.controllers.joystickCount <= 0)
      {
        if (joysticks == null || joysticks.Length == 0)
          return "ButtonsXboxOne";
        else
          return GetJoystickButtons(this.joysticks[0].name);
      }

      return GetJoystickButtons(this.player0.controllers.Joysticks[0].name);
    }
    else
    {
      if (this.player1.controllers.joystickCount <= 0)
      {
        if (joysticks == null || joysticks.Length == 0)
          return "ButtonsXboxOne";
        else
          return GetJoystickButtons(this.joysticks[0].name);
      }

      return GetJoystickButtons(this.player1.controllers.Joysticks[0].name);
    }
  }

  /// <summary>
  /// Counts cached joysticks, all of them or, with ignoreAssigned, only those Rewired reports as
  /// unassigned, tracing each name; 0 when the cache is null.
  /// </summary>
  public int AvailableControllerCount (bool ignoreAssigned = false)
  {
    if (joysticks == null)
      return 0;
    else
    {
      int count = 0;
      
      for (int i = 0; i < joysticks.Length; i++)
      {
        main.Trace("Joystick: " + joysticks[i].name);

        if (!ignoreAssigned || !ReInput.controllers.IsControllerAssigned(joysticks[i].type, joysticks[i]))
          count += 1;
      }
      
      return count;
    }
  }

  /// <summary>
  /// Unassigns every controller from both players; held input and game flags are not touched.
  /// </summary>
  public void ClearAssignedControllers ()
  {
    this.player0.controllers.ClearAllControllers();
    this.player1.controllers.ClearAllControllers();
  }

  /// <summary>
  /// For the second player, ResetPlayerKeys(1) is called on the game first when one is set; the
  /// first player gets no such call.
  /// </summary>
  public void ClearAssignedController (int inPlayer = 0)
  {
    if (inPlayer == 0)
      this.player0.controllers.ClearAllControllers();
    else
    {
      if (game != null)
        this.game.ResetPlayerKeys(1);

      this.player1.controllers.ClearAllControllers();
    }
  }

  /// <summary>
  /// inPlayer 1 or 2 picks a player and 0 vibrates both. Strength is scaled by that player's rumble
  /// setting and capped at 1 for motors 0 and 1, so 0.8 with strength 1.5 gives 1.0. The first
  /// player also needs game.playerOnA and the second game.playerOnB.
  /// </summary>
  public void Vibrate (int inPlayer = 1, float inStrength = 1, float inDuration = 0.01f)
  {
    if (inPlayer == 1 || inPlayer == 0)
    {
 			if (this.rumble1 && this.game.playerOnA)
      {
        this.player0.SetVibration(0, Mathf.Min((inStrength * this.rumble1Strength), 1), inDuration, false);
        this.player0.SetVibration(1, Mathf.Min((inStrength * this.rumble1Strength), 1), inDuration, false);
      }
    }

    if (inPlayer == 2 || inPlayer == 0)
    {
      // Returning here only skips the second player's vibration, since that block is last.
      if (!this.rumble2) return;

 			if (this.game.playerOnB)
      {
        this.player1.SetVibration(0, Mathf.Min((inStrength * this.rumble2Strength), 1), inDuration, false);
        this.player1.SetVibration(1, Mathf.Min((inStrength * this.rumble2Strength), 1), inDuration, false);
      }
    }
  }

  /// <summary>
  /// These wrappers route index 0 to player0 and any other index to player1, passing the action
  /// name to Rewired unchanged.
  /// </summary>
  public bool GetAnyButton (int inPlayer = 0)
    {
      if (inPlayer == 0)
        return this.player0.GetAnyButton();
      else
        return this.player1.GetAnyButton();
    }

  public bool GetButton (int inPlayer = 0, string inButton = "")
  {
  	if (inPlayer == 0)
      return this.player0.GetButton(inButton);
    else
      return this.player1.GetButton(inButton);
  }

  public bool GetButtonUp (int inPlayer = 0, string inButton = "")
  {
  	if (inPlayer == 0)
      return this.player0.GetButtonUp(inButton);
    else
      return this.player1.GetButtonUp(inButton);
  }

  public bool GetButtonDown (int inPlayer = 0, string inButton = "")
  {
  	if (inPlayer == 0)
      return this.player0.GetButtonDown(inButton);
    else
      return this.player1.GetButtonDown(inButton);
  }

  public float GetAxis (int inPlayer = 0, string inButton = "")
  {
  	if (inPlayer == 0)
      return this.player0.GetAxis(inButton);
    else
      return this.player1.GetAxis(inButton);
  }

  public void PrintAssignedJoystick (RenderInfo ri)
  {
  }

  public void PrintJoysticks (RenderInfo ri)
  {
  }
}
