/*
 * Holds the keyboard bindings for two players, player 0 (fields ending _p0) and player 1 (fields
 * ending _p1), each with nine actions. The field initializers set the defaults. The constructor
 * then replaces any binding that has a stored preference under the same name as the field. SetGame
 * only stores a Game reference for later use.
 */
using System;
using UnityEngine;

public class Keyboard
{
	/// <summary>
	/// Read in the constructor to reach the preferences store.
	/// </summary>
	private Main main;
	/// <summary>
	/// Null until SetGame is called after construction.
	/// </summary>
	private Game game;
	public void SetGame(Game inGame)
	{
		game = inGame;
	}

    /// <summary>
    /// Field initializers run before the constructor body, so these defaults survive only when no
    /// stored preference with the same name exists.
    /// </summary>
    public KeyCode UpKey_p0 = KeyCode.UpArrow;

    public KeyCode DownKey_p0 = KeyCode.DownArrow;

    public KeyCode LeftKey_p0 = KeyCode.LeftArrow;

    public KeyCode RightKey_p0 = KeyCode.RightArrow;

    public KeyCode JumpKey_p0 = KeyCode.V;

    public KeyCode ShootKey_p0 = KeyCode.C;

    public KeyCode ThrowKey_p0 = KeyCode.Z;

    public KeyCode ActionKey_p0 = KeyCode.X;

    public KeyCode DashKey_p0 = KeyCode.B;

    /// <summary>
    /// Player 1 uses a separate letter cluster so both players can share one keyboard.
    /// </summary>
    public KeyCode UpKey_p1 = KeyCode.I;

    public KeyCode DownKey_p1 = KeyCode.K;

    public KeyCode LeftKey_p1 = KeyCode.J;

    public KeyCode RightKey_p1 = KeyCode.L;

    public KeyCode JumpKey_p1 = KeyCode.R;

    public KeyCode ShootKey_p1 = KeyCode.E;

    public KeyCode ThrowKey_p1 = KeyCode.Q;

    public KeyCode ActionKey_p1 = KeyCode.W;

    public KeyCode DashKey_p1 = KeyCode.F;
    
    /// <summary>
    /// The caller must pass a Main whose preferences are already available, because every binding
    /// is read here.
    /// </summary>
    public Keyboard(Main inMain)
    {
        main = inMain;
		// Each preference key is exactly the field name. Enum.Parse accepts a KeyCode member name
		// or its number. Any other text throws, and the keys after it then keep their defaults.
		if (main.preferences.HasKey("UpKey_p0"))
		{
			UpKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("UpKey_p0"));
		}
		if (main.preferences.HasKey("DownKey_p0"))
		{
			DownKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("DownKey_p0"));
		}
		if (main.preferences.HasKey("LeftKey_p0"))
		{
			LeftKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("LeftKey_p0"));
		}
		if (main.preferences.HasKey("RightKey_p0"))
		{
			RightKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("RightKey_p0"));
		}
		if (main.preferences.HasKey("JumpKey_p0"))
		{
			JumpKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("JumpKey_p0"));
		}
		if (main.preferences.HasKey("ShootKey_p0"))
		{
			ShootKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("ShootKey_p0"));
		}
		if (main.preferences.HasKey("ThrowKey_p0"))
		{
			ThrowKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("ThrowKey_p0"));
		}
		if (main.preferences.HasKey("ActionKey_p0"))
		{
			ActionKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("ActionKey_p0"));
		}
		if (main.preferences.HasKey("DashKey_p0"))
		{
			DashKey_p0 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("DashKey_p0"));
		}
		// The player-1 block repeats the same pattern with the _p1 suffix.
		if (main.preferences.HasKey("UpKey_p1"))
		{
			UpKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("UpKey_p1"));
		}
		if (main.preferences.HasKey("DownKey_p1"))
		{
			DownKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("DownKey_p1"));
		}
		if (main.preferences.HasKey("LeftKey_p1"))
		{
			LeftKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("LeftKey_p1"));
		}
		if (main.preferences.HasKey("RightKey_p1"))
		{
			RightKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("RightKey_p1"));
		}
		if (main.preferences.HasKey("JumpKey_p1"))
		{
			JumpKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("JumpKey_p1"));
		}
		if (main.preferences.HasKey("ShootKey_p1"))
		{
			ShootKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("ShootKey_p1"));
		}
		if (main.preferences.HasKey("ThrowKey_p1"))
		{
			ThrowKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("ThrowKey_p1"));
		}
		if (main.preferences.HasKey("ActionKey_p1"))
		{
			ActionKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("ActionKey_p1"));
		}
		if (main.preferences.HasKey("DashKey_p1"))
		{
			DashKey_p1 = (KeyCode) Enum.Parse(typeof(KeyCode), main.preferences.GetString("DashKey_p1"));
		}
    }
}
