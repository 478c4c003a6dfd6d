/*
 * Plays a scripted wall explosion. StartExplosion hands the object to the game, and each
 * FrameEvent call then advances a tick counter. At ticks 1, 5, 7, 8 and 14 it fires explosions,
 * eight flying stones and debris, scattered at random points inside explodeRect and thrown in
 * direction dir. The stones are built in the constructor, and FrameEvent later launches them in
 * two waves.
 */
using System;
using UnityEngine;

public class ExplodingWall : PlayObject
{
	public ExplodingWall(Main inMain, Sprite[] inFrames, Rect inRect, int inDir, int inGroundY)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		frames = inFrames;
		explodeRect = inRect;
		dir = inDir;
		groundY = inGroundY;
		// Eight stones, where even indices take frames 3 to 5 and odd indices frames 0 to 2;
		// FrameEvent also reads frames 6 and 7, so frames needs at least eight sprites.
		wallStones = new WallStone[8];
		for (int i = 0; i < 4; i++)
		{
			wallStones[i * 2] = new WallStone(main, i * 2, new Sprite[]
			{
				frames[3],
				frames[4],
				frames[5]
			});
			wallStones[i * 2 + 1] = new WallStone(main, i * 2 + 1, new Sprite[]
			{
				frames[0],
				frames[1],
				frames[2]
			});
		}
	}

	public void StartExplosion()
	{
		game.ActivatePlayObject(this);
	}

	private float GetWallX()
	{
		// The float overload of Random.Range can return either bound, so spawn points may fall on
		// the rect's edges.
		return UnityEngine.Random.Range(explodeRect.x, explodeRect.xMax);
	}

	private float GetWallY()
	{
		return UnityEngine.Random.Range(explodeRect.y, explodeRect.yMax);
	}

	public override bool FrameEvent()
	{
		time++;
		// time only ever increases, so each tick block runs once; stones 0, 1, 4 and 5 launch
		// here, and 2, 3, 6 and 7 at tick 8.
		if (time == 1)
		{
			wallStones[5].Start(GetWallX(), GetWallY(), groundY, dir, 4f, -2f);
			wallStones[4].Start(GetWallX(), GetWallY(), groundY, dir, 6f, -2f);
			wallStones[1].Start(GetWallX(), GetWallY(), groundY, dir, 5.7f, -2f);
			wallStones[0].Start(GetWallX(), GetWallY(), groundY, dir, 4.5f, -2f);
			game.StartBigExplosion(explodeRect.center.x, explodeRect.center.y, 1, (float)dir, 0f, "Effects", true, 90 * dir, 0, 1f, true);
			Sprite[] largeDebrisFrames = new Sprite[]
			{
				frames[6]
			};
			Sprite[] largeDebrisFrames2 = new Sprite[]
			{
				frames[7]
			};
			for (int i = 0; i < 8; i++)
			{
				// The int overload excludes its upper bound, giving 4, 5 or 6; horizontal speed is
				// dir times 3 to 11.
				game.flyingObjects.StartDebris(UnityEngine.Random.Range(4, 7), GetWallX(), GetWallY(), (float)dir * (3f + UnityEngine.Random.value * 8f), -2f - UnityEngine.Random.value * 3f, 0, 0, 480);
				// The x velocity here is always negative (3 to 8, negated), with dir passed as a
				// separate argument.
				game.flyingObjects.StartLargeDebris(largeDebrisFrames, GetWallX(), GetWallY(), -UnityEngine.Random.Range(3f, 8f), UnityEngine.Random.Range(-4f, -1f), dir, 3, 12, 12, 0.5f).SetRotation(10, dir);
				game.flyingObjects.StartLargeDebris(largeDebrisFrames2, GetWallX(), GetWallY(), -UnityEngine.Random.Range(3f, 8f), UnityEngine.Random.Range(-4f, -1f), dir, 3, 6, 6, 0.5f).SetRotation(10, dir);
			}
		}
		if (time == 5)
		{
			game.StartBigExplosion(explodeRect.center.x + 20f, explodeRect.center.y - 10f, 1, (float)dir, 0f, "Effects", false, 90 * dir, 0, 1f, true);
		}
		if (time == 7)
		{
			game.StartBigExplosion(explodeRect.center.x + 20f, explodeRect.center.y + 10f, 1, (float)dir, 0f, "Effects", false, 90 * dir, 0, 1f, true);
		}
		if (time == 8)
		{
			// Uses fixed coordinates instead of explodeRect, and passes 0 where the other
			// explosions pass 1.
			game.StartBigExplosion(780f, 1666f, 0, (float)dir, 0f, "Effects", false, 90 * dir, 0, 1f, true);
			wallStones[2].Start(GetWallX(), GetWallY(), groundY, dir, 3f, -3f);
			wallStones[3].Start(GetWallX(), GetWallY(), groundY, dir, 3f, -1.5f);
			wallStones[6].Start(GetWallX(), GetWallY(), groundY, dir, 5.5f, -3f);
			wallStones[7].Start(GetWallX(), GetWallY(), groundY, dir, 7f, -1.5f);
			for (int j = 0; j < 8; j++)
			{
				game.flyingObjects.StartDebris(UnityEngine.Random.Range(4, 7), GetWallX(), GetWallY(), (float)dir * (3f + UnityEngine.Random.value * 6f), -2f - UnityEngine.Random.value * 3f, 0, 0, 480);
			}
		}
		if (time == 14)
		{
			game.StartBigExplosion(explodeRect.center.x - 16f, explodeRect.center.y + 14f, 1, (float)dir, 0f, "Effects", false, 90 * dir, 0, 1f, true);
		}
		// Returns the inherited isOK flag; nothing in this class changes it.
		return isOK;
	}

	public override void Kill()
	{
		// Only the shared frame array is released; each stone keeps the arrays it was given.
		frames = null;
	}

	private Game game;
	private Gfx gfx;
	private Sprite[] frames;
	/// <summary>
	/// Starts at zero, so the first FrameEvent call sees 1.
	/// </summary>
	private int time;
	private Rect explodeRect;
	private int dir;
	private int groundY;
	private WallStone[] wallStones;
}
