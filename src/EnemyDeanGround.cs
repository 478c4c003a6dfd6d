/*
 * Removes a section of ground tiles on cue, with a brief flash and debris. The constructor picks
 * tile indices, position and sprite by version and sets those tiles to material 7. Start arms a
 * countdown, and FrameEvent then steps a string-state machine once per frame. It flashes the
 * sprite, then hides it, sets the tiles to material 0 and clears blood and debris over that span.
 */
using UnityEngine;

public class EnemyDeanGround
{
	private Sprite[] frames;
	private SpriteObject sprite;
	public float x;
	public float y;
	public float speedY;
	private Main main;
	private Game game;
	private Gfx gfx;
	private int time;
	private int[] tiles;
	private int version;
	/// <summary>
	/// While idle, FrameEvent returns false; any other state makes it return true, so the caller
	/// can tell the ground is still animating.
	/// </summary>
	private string status = "idle";
	private int spriteStart;
	
	public EnemyDeanGround(Main inMain, Sprite[] inFrames, int inVer)
	{
		main = inMain;
		game = main.game;
		frames = inFrames;
		gfx = main.gfx;
		version = inVer;
		y = 404f;
		// Version 2 covers four tiles, sits lower and uses frames from index 3; the other versions
		// cover two tiles from frame 0.
		if (version == 0)
		{
			tiles = new int[]{477, 478};
			x = 7622f;
		}
		else if (version == 2) 
		{
			tiles = new int[]{483, 484, 485, 486};
			x = 7723f;
			y = 416f;
			spriteStart = 3;
		}
		else 
		{
			tiles = new int[]{491, 492};
			x = 7846f;
		}
		sprite = new SpriteObject (main, "ground" + inVer, frames[spriteStart], (int)x, (int)y, null, "Level");
		SetTiles(7);
	}
	
	private void SetTiles(int inMaterial)
	{
		foreach (int i in tiles)
		{
			// Each tile index is paired with row 22.
			game.SetTileMaterialFromXY(i, 22, inMaterial);
		}
	}
	
	public bool FrameEvent()
	{
		if (status == "idle")
		{
			return false;
		}
		if (status == "start")
		{
			DoStart();
		}
		else if (status == "blink") 
		{
			DoBlink();
		}
		else if (status == "break")
		{
			DoBreak();
		}
		return true;
	}
	
	public void Start(int inWaitTime)
	{
		status = "start";
		time = inWaitTime;
	}
	
	private void DoStart()
	{
		// A wait of 0 or 1 ends the countdown on the first frame; Start(3) reaches blink on the
		// third frame.
		time--;
		if (time < 1)
		{
			time = 0;
			status = "blink";
			gfx.SetHitColor(sprite.renderer);
			game.effects.AddEffect("smoke3", 4, x, y, 0f, -0.5f, 1);
			game.flyingObjects.StartDebrisExplosion(1, x - 6f, x + (tiles.Length * 18), 344f, 424f, 2, 0, true, 0.1f, 1f);
		}
	}
	
	private void DoBlink()
	{
		time++;
		// Time was reset to 0 on entering blink, so the hit colour shows for four frames before
		// the ground vanishes.
		if (time == 4)
		{
			status = "idle";
			time = 0;
			gfx.SetNormalColor(sprite.renderer);
			sprite.SetSprite(null);
			// Material 0 undoes the material 7 that the constructor set on the same tiles.
			SetTiles(0);
			// Version 2 spans 74 units right of x and the others 44, matching their four- and
			// two-tile widths.
			game.flyingObjects.ClearBloodBetween(x, x + (version == 2 ? 74 : 44));
			game.flyingObjects.GroundChange(x, x + (version == 2 ? 74 : 44));
			game.flyingObjects.StartDebrisExplosion(1, x - 6f, x + (tiles.Length * 18), 344f, 424f, 2, 0, true, 0.2f);
		}
	}
	
	private void DoBreak() 
	{
		time++;
		if (time == 1)
		{
			sprite.SetSprite(frames[spriteStart + 1]);
		}
		if (time == 5)
		{
			SetTiles(0);
		}
		if (time == 10)
		{
			sprite.SetSprite(frames[spriteStart + 2]);
			status = "idle";
		}
	}
	
	public void Kill()
	{
		if (sprite != null)
		{
			sprite.Kill();
			sprite = null;
		}
	}
}
