/*
 * Shared state for vehicle minigames that take over a player's movement. Subclass constructors
 * call SetGeneralVars first, then load frames and a sprite. Each frame DoFrameEvent receives the
 * input and returns isOK, and UpdatePos pushes x and y to both the sprite and the player.
 */
using UnityEngine;

// Base for special minigames where you get into a bike, mech or some other vehicle for a part of a level.

public class MinigameBase
{
	protected const string PLAY = "play"; 
	
	protected Main main;
	protected Game game;
	protected Gfx gfx;
	protected Snd snd;
	protected Player player;
	protected SpriteObject sprite;
	protected Sprite[] frames;
	protected float speedX;
	protected float speedY;
	protected float x;
	protected float y;
	protected int keyX;
	protected int keyY;
	protected int keyJump;
	protected bool keyShoot;
	protected bool keyAction;	
	protected string status;
	protected string playStatus;
	protected int time;
	protected bool isOK;
	
	public void SetGeneralVars (Main inMain, Player inPlayer)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		snd = main.snd;
		player = inPlayer;
		isOK = true;
	}

	public virtual bool DoFrameEvent (int inX, int inY, int inJump, bool inShoot, bool inAction)
	{
		// The base only reports isOK; subclasses override it to move.
		return isOK;
	}

	protected void GetKeys (int inX, int inY, int inJump, bool inShoot, bool inAction)
	{
		keyX = inX;
		keyY = inY;
		keyJump = inJump;
		keyShoot = inShoot;
		keyAction = inAction;
	}
	
	protected void UpdatePos ()
	{
		// Needs sprite to be set; the player's position and facing follow the vehicle.
		sprite.SetPos (x, y);
		player.SetPlayerPos((x), (y), (sprite.direction));
	}

	/// <summary>
	/// Frees the sprite so the minigame can be dropped.
	/// </summary>
	public virtual void Kill ()
	{
		frames = null;
		if (sprite != null) {
			sprite.Kill();
			sprite = null;
		}
	}
}
