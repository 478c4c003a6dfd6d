/*
 * Scrolls a looping cloud band made of two layers, each drawn with two copies of a 512-unit
 * sprite, drifting at different speeds relative to the level's offset. Each frame it advances the
 * drift and places the copies to cover the view. It also shows or hides all four sprites as the
 * band enters or leaves the view vertically. When position triples are given, the band's height
 * eases toward a target whenever the view's x falls inside a listed range.
 */
using UnityEngine;

public class Clouds : PlayObject
{
	private Game game;

	private Gfx gfx;

	private int time;

	private float x;

	private float x2;

	private float y;

	private float speedX;

	private int myRes;

	private int camHeight;

	private bool isActive;

	private GameObject level;

	private SpriteObject[] sprites;

	private bool checkPos;

	private int[] posArray;

	private int posLength;

	private int posNr;

	private int posYNr;

	private Easing easeY;

	public Clouds(Main inMain, int inVer, int inY, bool inFront = false, int[] inPositions = null)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;
		Sprite sprite = Resources.Load<Sprite>("LevelObjects/Anims/CloudLoop" + inVer);
		level = gfx.levelSprite;
		y = (float)inY;
		sprites = new SpriteObject[4];
		string inLayer = "Enemies3";
		if (inFront)
		{
			inLayer = "Walls";
		}
		sprites[0] = new SpriteObject(main, "cloud", sprite, 0, (int)y, null, inLayer);
		sprites[1] = new SpriteObject(main, "cloud", sprite, 512, (int)y, null, inLayer);
		sprites[2] = new SpriteObject(main, "cloud", sprite, 0, (int)y + 20, null, inLayer, 100);
		sprites[3] = new SpriteObject(main, "cloud", sprite, 512, (int)y + 20, null, inLayer, 100);
		// View height in level units, plus a margin of 10.
		camHeight = gfx.screenHeight / myRes + 10;
		if (inPositions != null)
		{
			checkPos = true;
			posArray = inPositions;
			// The array is read as triples of minimum x, maximum x and target y; any leftover
			// entries are ignored.
			posLength = posArray.Length / 3;
			posNr = 0;
			posYNr = 0;
			easeY = new Easing();
			easeY.Start(y, (int)y, 30);
		}
	}

	public override bool FrameEvent()
	{
		x += 0.5f;
		if (x > 512f)
		{
			x -= 512f;
		}
		x2 += 1f;
		if (x2 > 512f)
		{
			x2 -= 512f;
		}
		Vector3 localPosition = level.transform.localPosition;
		float num = (0f - localPosition.x) / (float)myRes;
		float num2 = localPosition.y / (float)myRes;
		// Aligns the tile to a 512 grid shifted by the drift. For example, num=700 and x=100 gives
		// 700 - (800 % 512) = 412, so the second copy lands at 924.
		float num3 = num - (num + x) % 512f;
		float num4 = num - (num + x2) % 512f;
		sprites[0].SetPosX(num3);
		sprites[2].SetPosX(num4);
		// The second copy goes on whichever side would otherwise leave a gap.
		if (num3 - num < 0f)
		{
			sprites[1].SetPosX(num3 + 512f);
		}
		else
		{
			sprites[1].SetPosX(num3 - 512f);
		}
		if (num4 - num < 0f)
		{
			sprites[3].SetPosX(num4 + 512f);
		}
		else
		{
			sprites[3].SetPosX(num4 - 512f);
		}
		if (isActive)
		{
			if (num2 + (float)camHeight < y)
			{
				isActive = false;
				sprites[0].SetActive(false);
				sprites[1].SetActive(false);
				sprites[2].SetActive(false);
				sprites[3].SetActive(false);
			}
		}
		else if (num2 + (float)camHeight >= y)
		{
			isActive = true;
			sprites[0].SetActive(true);
			sprites[1].SetActive(true);
			sprites[2].SetActive(true);
			sprites[3].SetActive(true);
		}
		if (checkPos)
		{
			// Tests one triple per frame in turn and skips the one that set the current target, so
			// its ease is not restarted.
			posNr++;
			if (posYNr == posNr)
			{
				posNr++;
			}
			if (posNr >= posLength)
			{
				posNr = 0;
			}
			if (num > (float)posArray[posNr * 3] && num < (float)posArray[posNr * 3 + 1])
			{
				posYNr = posNr;
				easeY.Start(y, posArray[posNr * 3 + 2], 60, true);
			}
			y = easeY.FrameEvent();
			sprites[0].SetPosY(y);
			sprites[1].SetPosY(y);
			sprites[2].SetPosY(y + 20f);
			sprites[3].SetPosY(y + 20f);
		}
		return isOK;
	}

	public override void Kill()
	{
		if (sprites != null)
		{
			sprites[0].Kill();
			sprites[1].Kill();
			sprites[2].Kill();
			sprites[3].Kill();
			sprites = null;
		}
	}
}
