/*
 * Builds a scrolling background layer with several parts: a house sprite on the mid layer carrying
 * six looping sub-animations, a ship on the back layer carrying two more, a moving light, and 36
 * car sprites. Each FrameEvent advances the sub-animations and shifts every car by its speed
 * against the back layer's scroll, wrapping it inside a 532-unit window. DoHouse then moves the
 * house at two scroll thresholds and steps the light along. Kill returns the sub-animations to gfx
 * and kills the sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background4_3 : PlayObject
{
	Gfx gfx;
	Game game;

	int screenWidth;
	int screenHeight;
	float myRes;

	float midX;
	float midY;

	float bgX;
	float bgY;

	Sprite[] frames;

	SpriteObject container;

	SpriteObject container2;

	SpriteObject light;

	List<SubAnimLoop> anims;
	int animLength;

	int houseNr;
	int lightTime;

	SpriteObject[] cars;
	int[] carsV;
	int carsLength;

	public Background4_3(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		game = main.game;

		//------ RES -------

		myRes = gfx.myRes;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area4anim");

		container = new SpriteObject(main, "house", null, 5, 57, gfx.midSprite.transform, "Background", 10, 1f, 1f, true);

		anims = new List<SubAnimLoop>();

		// Anims added before container2 exists must use inVer 1, because AddAnim parents any other
		// version to container2.
		AddAnim(258, 156, new int[]{28,10,29,10,30,40,-1,20}, 1);
		AddAnim(249, 154, new int[]{35,60,-1,10,35,10,-1,10,35,10,-1,10,35,10,-1,10}, 1);
		AddAnim(253, 146, new int[]{34,60,-1,60}, 1);
		AddAnim(313, 172, new int[]{33,10,-1,10,33,10,-1,10,33,10,-1,10,33,60,-1,10}, 1);
		AddAnim(292, 137, new int[]{32,30,-1,10,32,10,-1,10,32,10,-1,50}, 1);
		AddAnim(306, 159, new int[]{31,30,-1,30}, 1);

		container2 = new SpriteObject(main, "ship", frames[27], 325, 128, gfx.bgSprite.transform, "Background", 1, 1f, 1f, true);

		AddAnim(0, 2, new int[]{25,2,24,2,-1,2}, 2);
		AddAnim(16, 2, new int[]{25,2,24,2,-1,2}, 2);

		animLength = anims.Count;

		light = new SpriteObject(main, "light", frames[26], 297, 149, gfx.bgSprite.transform, "Background", 3, 1f, 1f, true);

		//------ CARS ------


		carsV = new int[]{37, 37, 40, 38, 40, 37, 40, 39, 38, 40, 37,
							38, 40, 41, 38, 36, 40, 37, 37, 40, 38,
							40, 37, 40, 39, 38, 40, 37, 38, 40, 41,
							38, 36, 40};
		carsLength = carsV.Length;
		// Two extra slots hold the fast cars created after the loop, giving 36 sprites for the 34
		// entries in carsV.
		cars = new SpriteObject[carsLength + 2];
		bool outer;
		int i = 0;
		for(; i < carsLength; i++)
		{
			// The first 17 cars form the inner lane and the last 17 the outer lane. The lanes
			// differ in name, sort order, direction and y.
			outer = (i >= carsLength / 2);
			cars[i] = new SpriteObject(main, outer ? "cars1b" : "cars1", frames[carsV[i]], 0, 0, null, "Background", outer ? 2 : 1, 1f, 1f, true);
			cars[i].SetParent(gfx.bgSprite.transform, false);
			// 510 / 17 is 30 in integer division, so cars sit 30 units apart: car 16 at 480, car
			// 17 at 510, car 33 at 990.
			float tempX = i * (510 / (carsLength / 2));
			// Inner cars land near y 40 and outer cars near y 60, each jittered by up to 5.
			float tempY = 50 + (outer ? 1 : -1) * 10 + Random.Range(-5f, 5f);
			// Cars using frames 39 and 36 keep their exact slot x; all others are jittered by up
			// to 10.
			if(carsV[i] == 39 || carsV[i] == 36)
			{
				cars[i].SetPos(tempX, tempY);
			}
			else
			{
				cars[i].SetPos(tempX + Random.Range(-10, 10), tempY);
			}
			cars[i].speedX = ((float)(outer ? 0.8f : -0.8f));
			cars[i].SetDir(outer ? 1 : -1, false);
		}
		cars[i] = new SpriteObject(main, "cars1", frames[40], 0, 0, null, "Background", 3, 1f, 1f, true);
		cars[i].SetParent(gfx.bgSprite.transform, false);
		cars[i].SetPos(0, 70);
		cars[i].speedX = 1.2f;
		i++;
		cars[i] = new SpriteObject(main, "cars1", frames[40], 0, 0, null, "Background", 3, 1f, 1f, true);
		cars[i].SetParent(gfx.bgSprite.transform, false);
		cars[i].SetPos(0, 47);
		cars[i].speedX = -1.2f;
		cars[i].SetDir(-1, false);
		// From here carsLength counts all 36 sprites, so FrameEvent and Kill include the two fast
		// cars.
		carsLength = cars.Length;

		isOK = true;
	}

	void AddAnim(int inX, int inY, int[] inAnim, int inVer = 1)
	{
		// Version 1 anims sort in MidGround and follow the house container; any other version
		// sorts in Background and follows container2. So inX and inY are offsets within that
		// parent.
		SubAnimLoop tempAnim = gfx.GetSubAnim(inAnim, frames, 0, 0, (inVer == 1) ? "MidGround" : "Background", 2, false, 1, 0, 2, false, false);
		tempAnim.so.SetParent((inVer == 1) ? container.GetTransform() : container2.GetTransform(), false);
		tempAnim.so.SetPos(inX, inY);
		anims.Add(tempAnim);
	}

	public override bool FrameEvent()
	{
		foreach(SubAnimLoop tempAnim in anims)
		{
			tempAnim.FrameEvent();
		}
		// Converts the back layer's scroll to world units; moveX is how far it moved since the
		// previous frame, and bgX is the left reference for wrapping.
		float tempX = -gfx.bgSprite.transform.localPosition.x / myRes;
		float moveX = tempX - bgX;
		bgX = tempX;
		float tempY = gfx.bgSprite.transform.localPosition.y / myRes;
		float moveY = tempY - bgY;
		bgY = tempY;

		float tempX2;
		for(int i = 0; i < carsLength; i++)
		{
			tempX2 = cars[i].x + cars[i].speedX - moveX;
			// Cars are kept between bgX-10 and bgX+522, and 532 is that window's width, so a car
			// at bgX+523 reappears at bgX-9.
			if(tempX2 - bgX > 522)
			{
				tempX2 -= 532;
			}
			else if(tempX2 - bgX < -10)
			{
				tempX2 += 532;
			}
			cars[i].SetPosX(tempX2);
		}

		DoHouse();
		return isOK;
	}

	void DoHouse()
	{
		float myX = -gfx.midSprite.transform.localPosition.x / myRes;

		// The checks run in sequence, so jumping past 1180 in one frame runs both steps. The house
		// only moves forward, first to (1024,114) and then to (1536,50).
		if(houseNr == 0)
		{
			if(myX > 590)
			{
				SetHouseNr(1, 1024, 114);
			}
		}
		if(houseNr == 1)
		{
			if(myX > 1180)
			{
				SetHouseNr(2, 1536, 50);
			}
		}

		// lightTime cycles 0 to 47, and on each multiple of 7 the light jumps 20 units, giving x
		// 297, 317 up to 417; for example 21 gives 357.
		lightTime++;
		if(lightTime >= 48)
		{
			lightTime = 0;
		}
		if(lightTime % 7 == 0)
		{
			light.SetPosX(297 + (lightTime / 7) * 20);
		}
	}

	void SetHouseNr(int inNr, int inX, int inY)
	{
		houseNr = inNr;
		container.SetPos(inX, inY);
	}

	public override void Kill()
	{
		// The container null check stops a second Kill from returning the anims again.
		if(container != null)
		{
			foreach(SubAnimLoop tempAnim in anims)
			{
				gfx.ReturnSubAnim(tempAnim);
			}
			anims.Clear();
			anims = null;
			container.Kill();
			container = null;
			container2.Kill();
			container2 = null;
			light.Clear();
			light.Kill();
		}
		if(cars != null)
		{
			for(int i = 0; i < carsLength; i++)
			{
				cars[i].Kill();
			}
			cars = null;
			carsV = null;
		}
		isOK = false;
	}
	
}
