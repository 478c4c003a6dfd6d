/*
 * Runs a platform that dips when a player lands on it. Versions 1 and 2 also hang from a line and
 * sway sideways. CheckMoveObject is called for each player's move: it snaps a landing player onto
 * the top and starts the dip. DoFrameEvent plays the dip offsets, resets the platform once no
 * player has stood on it for a few frames, and moves the sprite by the sway value. The onPlatform
 * and playersOnPlatform fields are shared between the two calls, set by the first and cleared by
 * the second.
 */
using System;
using UnityEngine;

public class PlatformBounce : GeneralObject
{
	private SpriteObject sprite;
	private SpriteObject line;
	private int version;
	private string status;
	private int time;
	private int startX;
	private int startY;
	private int width;
	private string bounceSound;
	private bool runOn;
	private Boing boingX;
	private float addY;
	private float addX;
	private float speedX;
	private int boingTime;
	private int playersOnPlatform;
	private bool onPlatform;
	private int offPlatformTime;
	private int playerBoing;
	private bool secondHit;
	private bool lineOn;
	private string boingStatus = "idle";
	public PlatformBounce(Main inMain, int inX, int inY, int inVersion, string inGfxName = null, int inFrameNr = 0, int inStartX = 0, int inStartY = 0, int inWidth = 0, string inBounceSound = null, string inLayer = "Level"):base()
	{
		if (inVersion == 1)
		{
			// Versions 1 and 2 use fixed graphics, hit offsets and widths. Any other version takes
			// the values passed in.
			Start(inMain, inX, inY, "area3anim", 167, 0, 53, 80, 1, null, "Level");
		}
		else if (inVersion == 2)
		{
			Start(inMain, inX, inY, "area3anim", 168, 0, 53, 48, 2, null, "Level");
		}
		else
		{
			Start(inMain, inX, inY, inGfxName, inFrameNr, inStartX, inStartY, inWidth, inVersion, inBounceSound, inLayer);
		}
		string inPath = "Audio/Effects/Environment/";
		// Four step clips are loaded to match the random pick of 1 to 4 when a player lands.
		for (int i = 1; i <= 4; i++)
		{
			snd.AddLevelClip("CarStep" + i, inPath + "CarStep" + i);
		}
	}
	public void Start(Main inMain, int inX, int inY, string inGfxName, int inFrameNr, int inStartX, int inStartY, int inWidth, int inVersion, string inBounceSound, string inLayer = "Level")
	{
		SetGeneralVars(inMain, inX, inY);
		// The hit zone is widened by 5 units on each side. For example, width 80 from startX 0
		// becomes -5 to 85.
		startX = inStartX - 5;
		startY = inStartY;
		width = inWidth + 10;
		SetMargins(120, 120);
		bounceSound = inBounceSound;
		version = inVersion;
		Sprite inData = gfx.GetLevelGfxFrame("LevelObjects/Anims/" + inGfxName, inFrameNr);
		sprite = new SpriteObject(main, "platformBounce", inData, (int)x, (int)y, null, inLayer, 10);
		hitRect = new Rect(x + (float)startX, y + (float)startY, (float)width, 16f);
		if (version == 1 || version == 2)
		{
			inData = gfx.GetLevelGfxFrame("LevelObjects/Anims/area3anim", 166);
			line = new SpriteObject(main, "line", inData, (version==1?40:24), 2, sprite.GetTransform(), inLayer, 9);
			// The sway is driven by a Boing value with slightly randomised parameters per
			// platform, so hanging platforms don't move in step.
			boingX = new Boing((1.5f + os.GetRandomNumber() * 1f) * 0.001f, 1f);
			boingX.Start((5f + os.GetRandomNumber() * 1f));
			lineOn = true;
		}
	}
	public override void Kill()
	{
		if (sprite != null)
		{
			sprite.Kill();
			sprite = null;
		}
		if (line != null)
		{
			line.Kill();
			line = null;
		}
	}
	public override void ActivateObject()
	{
		sprite.SetActive(true);
		// The runOn flag keeps the platform from being added to, or removed from, the move-object
		// list twice.
		if (!runOn)
		{
			runOn = true;
			os.AddMoveObject(this);
		}
		if (line != null)
		{
			line.SetActive(true);
		}
	}
	public override void InactivateObject()
	{
		sprite.SetActive(false);
		if (runOn)
		{
			runOn = false;
			os.RemoveMoveObject(this);
		}
		if (line != null)
		{
			line.SetActive(false);
		}
	}
	public override void DoFrameEvent()
	{
		if (boingStatus == "down")
		{
			// The landing dip goes 2 units at once, then 3 at frame 2, 2 at frame 10 and 1 from
			// frame 12 on. The last offset holds until the reset.
			if (boingTime < 12)
			{
				boingTime++;
				if (boingTime == 2)
				{
					sprite.SetPosY(y + 3f);
					addY = 3f;
				}
				if (boingTime == 10)
				{
					sprite.SetPosY(y + 2f);
					addY = 2f;
				}
				if (boingTime == 12)
				{
					sprite.SetPosY(y + 1f);
					addY = 1f;
				}
			}
			if (!onPlatform)
			{
				offPlatformTime++;
				// With no landing reported for more than 4 frames, every landing counter is
				// cleared and the sprite returns to its rest height.
				if (offPlatformTime > 4)
				{
					playerBoing = 0;
					secondHit = false;
					playersOnPlatform = 0;
					onPlatform = false;
					boingStatus = "idle";
					boingTime = 0;
					sprite.SetPosY(y);
				}
			}
			else
			{
				onPlatform = false;
				// The second-hit state only lasts while two players are landing in the same frame.
				if (secondHit && playersOnPlatform < 2)
				{
					secondHit = false;
				}
				playersOnPlatform = 0;
			}
		}
		if (lineOn)
		{
			float num = addX;
			addX = boingX.FrameEvent();
			// The per-frame change in sway is kept so that a standing player can be carried along
			// with it.
			speedX = addX - num;
			sprite.SetPosX(x + addX);
		}
	}
	public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
		float num = y + (float)startY + addY;
		float num2 = x + (float)startX;
		// The move is ignored unless the new position is inside the hit rectangle and the player
		// is not moving up.
		if (!hitRect.Contains(new Vector2(inX, inY)) || (int)inY < (int)inTempY)
		{
			return;
		}
		if (inX >= num2 && inX <= num2 + (float)width)
		{
			// The player is only caught if the previous y was above the top surface plus 8. The
			// top includes the current dip offset.
			if (inTempY < num + 8f)
			{
				inY = num;
				// A player with no horizontal speed of their own is moved by the platform's sway
				// for this frame.
				inPlayer.MovePlayer(inX + ((inPlayer.speedX == 0f)?speedX:0f), inY, 0f, 0f);
				onPlatform = true;
				offPlatformTime = 0;
				playersOnPlatform++;
				// A new dip starts when the platform is idle, or when a different player lands
				// before any second hit. Example: player 1 lands (playerBoing 0 becomes 1), then
				// player 2 lands, which sets secondHit and restarts the dip. If player 1 lands
				// again, only the else-branch runs.
				if (boingStatus != "down" || (playerBoing != inPlayer.playerNr && !secondHit))
				{
					if (playerBoing != 0)
					{
						secondHit = true;
					}
					playerBoing = inPlayer.playerNr;
					boingStatus = "down";
					boingTime = 0;
					sprite.SetPosY(y + 2f);
					addY = 2f;
					os.AddLandEffect2((int)inX, (int)inY, inPlayer.playerDir, false, true);
					snd.PlayLevelGameSound("CarStep" + UnityEngine.Random.Range(1, 5), x - (float)os.GetPlayerCenterX(), 1f);
				}
				else if (playerBoing != inPlayer.playerNr)
				{
					playerBoing = inPlayer.playerNr;
				}
			}
		}
	}
}
