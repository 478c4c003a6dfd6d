/*
 * Runs a hatch platform that repeatedly opens and closes on a fixed timetable. The cycle phase
 * comes from the level time plus a start offset, so platforms with different offsets stay out of
 * step. ActivateObject works out the current phase and sprites, and DoFrameEvent then counts
 * frames. Near the end of each phase it clears the light, shows the moving frame and plays a
 * sound. At the boundary it swaps to the other phase and writes tile material 1 ("on") or 0
 * ("off") under the platform.
 */
using System;
using UnityEngine;

public class Platform : GeneralObject
{
	private Sprite[] frames;
	private SpriteObject sprite;
	private SpriteObject light;
	private int version;
	private string status;
	private int startTime;
	private int openedTime;
	private int closedTime;
	private int maxTime;
	private int time;
	public Platform(Main inMain, int inX, int inY, int inVersion, int inStartTime, int inOpenedTime = 90, int inClosedTime = 90):base()
	{
		SetGeneralVars(inMain, inX, inY);
		version = inVersion;
		snd.AddLevelClip("Effects/Environment/HatchOpen", "Audio/Effects/Environment/HatchOpen");
		snd.AddLevelClip("Effects/Environment/HatchClose", "Audio/Effects/Environment/HatchClose");
		if (main.gameData.GetAreaNr() + 1 == 4)
		{
			// Area 4 uses a different sheet. The frame order is closed, moving, open, on-light,
			// off-light, and both arrays follow that layout.
			frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/level_4-4", new int[]{76, 75, 74, 78, 77});
		}
		else
		{
			frames = gfx.GetLevelGfxFrames("LevelObjects/Anims/area3anim", new int[]{13, 12, 11, 15, 14});
		}
		openedTime = inOpenedTime;
		closedTime = inClosedTime;
		// Because time is still 0 here, maxTime equals openedTime + closedTime, which is 180 with
		// the defaults.
		maxTime = openedTime + closedTime + time * 4;
		startTime = inStartTime % maxTime;
		sprite = new SpriteObject(main, "platform", null, (int)x, (int)y);
		sprite.SetLayer("Level");
		// Sorting order goes down as x grows, so a platform further right draws behind one further
		// left.
		sprite.SetSortingOrder(10000 - (int)x);
		light = new SpriteObject(main, "platformlight", null, (int)x - 9, (int)y);
		light.SetLayer("Level");
		light.SetSortingOrder(10);
		marginY = 32;
	}
	public override void Kill()
	{
		frames = null;
		if (sprite != null)
		{
			sprite.Kill();
			sprite = null;
			light.Kill();
			light = null;
		}
	}
	public override void ActivateObject()
	{
		// Example: levelTime 250, startTime 0, maxTime 180 gives 70, which is at most 90, so the
		// platform starts "on" at frame 70. A value of 120 would start "off" with time 30.
		time = (os.levelTime + startTime) % maxTime;
		sprite.SetActive(true);
		light.SetActive(true);
		if (time <= openedTime)
		{
			status = "on";
			sprite.SetSprite(frames[0]);
			light.SetSprite(frames[3]);
			SetTiles(1);
		}
		else
		{
			time = time - openedTime;
			status = "off";
			sprite.SetSprite(frames[2]);
			light.SetSprite(frames[4]);
			SetTiles(0);
		}
	}
	public override void InactivateObject()
	{
		sprite.SetActive(false);
		light.SetActive(false);
	}
	private void SetTiles(int inVal)
	{
		for (int i = 0; i < 3; i++)
		{
			// Three tiles, each 16 units wide starting at x, get the value, so the platform covers
			// 48 units.
			os.SetTileMaterialFromLoc((int)x + 16 * i, (int)y, inVal);
		}
	}
	public override void DoFrameEvent()
	{
		time++;
		if (status == "on")
		{
			if (time == openedTime - 31)
			{
				light.SetSprite(null);
			}
			// The tiles are cleared 11 frames before the phase ends, while the moving frame shows,
			// so the material is already 0 before "off" begins.
			if (time == openedTime - 11)
			{
				sprite.SetSprite(frames[1]);
				SetTiles(0);
				// The sound position is the platform's horizontal distance from the player's
				// centre.
				snd.PlayLevelGameSound("Effects/Environment/HatchOpen", x - (float)os.GetPlayerCenterX(), 1f);
			}
			if (time >= openedTime)
			{
				sprite.SetSprite(frames[2]);
				light.SetSprite(frames[4]);
				status = "off";
				time = 0;
				SetTiles(0);
				return;
			}
		}
		else if (status == "off")
		{
			if (time == closedTime - 31)
			{
				light.SetSprite(null);
			}
			if (time == closedTime - 11)
			{
				sprite.SetSprite(frames[1]);
				snd.PlayLevelGameSound("Effects/Environment/HatchClose", x - (float)os.GetPlayerCenterX(), 1f);
			}
			if (time >= closedTime)
			{
				sprite.SetSprite(frames[0]);
				light.SetSprite(frames[3]);
				status = "on";
				time = 0;
				SetTiles(1);
			}
		}
	}
}
