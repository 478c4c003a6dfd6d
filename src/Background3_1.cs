/*
 * Animates the traffic in a scrolling background. Rows of looping cars and four single cars that
 * appear one at a time are all parented to the background sprite. Each frame, FrameEvent reads the
 * background layer's offset and works out how far it moved since the last frame. It subtracts that
 * distance from every car's x, so the cars move against the scrolling layer and wrap around a
 * fixed span. The constructor must run first to build the sprites and record the starting offsets,
 * and Kill releases every sprite.
 */
using UnityEngine;
using System;

public class Background3_1:PlayObject
{
	private Gfx gfx;
	private Game game;
	private Snd snd;
	private int screenWidth;
	private int screenHeight;
	private float myRes;
	private float bgX;
	private float bgY;

	/// <summary>
	/// Holds twice as many sprites as the position table has entries, two rows that share the same
	/// x positions.
	/// </summary>
	private SpriteObject[] cars1;
	private int cars1Length;
	private SpriteObject[] cars2;
	private int cars2Length;

	private Sprite[] frames;

	private SpriteObject car3;
	private SpriteObject car4;
	private int car3Time;
	private int car4Time;

	/// <summary>
	/// Frame indices for the second-row cars; car3 and car4 also pick their random frames from this
	/// table.
	/// </summary>
	private int[] cars2V;

	private SpriteObject car5;
	private SpriteObject car6;
	private int car5Time;
	private int car6Time;
	private int[] cars5V;
	private int[] cars6V;

	public Background3_1(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		game = main.game;
		snd = main.snd;

		myRes = gfx.myRes;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area3anim");

		/* move cars first level */
		int[] xArray = new int[] { 0, 37, 60, 84, 102, 131, 154, 180, 187, 198, 217, 257, 278, 298, 313, 340, 349, 356, 363, 394, 403, 432, 468, 483, 502, 510 };
		// With 26 x positions this gives 52 sprites: the first 26 form the front row, and the last
		// 26 are the "b" row.
		cars1Length = xArray.Length * 2;
		int[] xArray2 = new int[] { 0, 46, 71, 122, 147, 174, 211, 258, 287, 356, 409, 464, 495, 0, 46, 83, 105, 128, 182, 240, 305, 332, 361, 385, 428, 475, 500 };
		cars2V = new int[] { 146, 145, 144, 143, 142, 141, 58, 44, 46, 145, 141, 44, 143, 48, 51, 53, 45, 59, 52, 51, 49, 50, 48, 54, 47, 45, 54 };
		cars2Length = xArray2.Length;


		cars1 = new SpriteObject[cars1Length];
		bool isB;

		for (int i = 0; i < cars1Length; i++) {
			// The second half (isB) sits 2 units lower, draws in sort order 2 instead of 1 and
			// moves at 0.4 instead of 0.2, so the two rows scroll at different speeds.
			isB = i >= cars1Length / 2;
			cars1[i] = new SpriteObject(main, isB?"cars1b":"cars1", frames[UnityEngine.Random.Range(55, 58)], 0, 0, null, "Background", isB?2:1, 1f, 1f, true);
			cars1[i].SetParent(gfx.bgSprite.transform, false);
			// The modulo makes both halves reuse xArray; for example, i = 30 takes xArray[4],
			// which is 102.
			cars1[i].SetPos(xArray[i%(cars1Length / 2)], 147+(isB?2:0));
			cars1[i].speedX = isB?0.4f:0.2f;

		}

		/* move cars second level */
		cars2 = new SpriteObject[cars2Length+20];
		int d;
		for (int i = 0; i < cars2Length; i++) {
			// Entries 0 to 12 use d = -1, giving a lane near y = 70 that moves right at speed 1
			// and faces right; the remaining 14 use a lane near y = 90 that moves left.
			d = (i<=12)? -1:1;
			cars2[i] = new SpriteObject(main, "cars2", frames[cars2V[i]], 0, 0, null, "Background", 10+i, 1f, 1f, true);
			cars2[i].SetParent(gfx.bgSprite.transform, false);
			cars2[i].SetPos(xArray2[i], 80+10*d + UnityEngine.Random.Range(-5f, 5f));
			cars2[i].speedX = -d;
			cars2[i].SetDir(-d, false);
		}

		// Adds 20 extra "bcar" sprites behind everything else (sort order -10), spaced 24 units
		// apart with random jitter, each drifting right at its own random speed.
		for (int i = cars2Length; i < cars2Length+20; i++) {
			cars2[i] = new SpriteObject(main, "bcar", frames[UnityEngine.Random.Range(151, 157)], 0, 0, null, "Background", -10, 1f, 1f, true);
			cars2[i].SetParent(gfx.bgSprite.transform, false);
			cars2[i].SetPos(i*24 + UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(100, 120));
			cars2[i].speedX = UnityEngine.Random.Range(0.4f, 0.8f);
		}
		// Grows the count so that FrameEvent and Kill cover the 20 extra cars as well.
		cars2Length = cars2Length+20;

		/* cars 3 */
		car3 = new SpriteObject(main, "car3", null, 0, 0, null, "Background", 100, 1f, 1f, false);
		car3.SetParent(gfx.bgSprite.transform, false);
		car3.SetDir(-1, false);
		car3Time = 60;

		car4 = new SpriteObject(main, "car4", null, 0, 0, null, "Background", 100, 1f, 1f, false);
		car4.SetParent(gfx.bgSprite.transform, false);
		car4Time = 10;

		/* cars 5 and 6 */
		car5 = new SpriteObject(main, "car5", null, 0, 0, null, "MidGround", 200, 1f, 1f, false);
		car5.SetParent(gfx.bgSprite.transform, false);
		car5.SetDir(-1, false);
		car5Time = 60;

		car6 = new SpriteObject(main, "car6", null, 0, 0, null, "MidGround", 210, 1f, 1f, false);
		car6.SetParent(gfx.bgSprite.transform, false);
		car6Time = 10;

		cars5V = new int[] { 41, 43, 37, 38 };
		cars6V = new int[] { 36, 40, 39 };

		// Records the starting scroll offsets so the first FrameEvent measures movement from here,
		// not from zero.
		bgX = -gfx.bgSprite.transform.localPosition.x/myRes;
		bgY = gfx.midSprite.transform.localPosition.y/myRes;
	}

	public override bool FrameEvent()
	{
		float lastBgX = -gfx.bgSprite.transform.localPosition.x/myRes;
		// Scroll distance since the last frame. Subtracting it from a car's x cancels the layer's
		// scroll, so only the car's own speedX shows as motion.
		float lastBgXDif = lastBgX - bgX;
		bgX = lastBgX;

		float lastBgY = (gfx.midSprite.transform.localPosition.y)/myRes;
		float mLastBgXDif = lastBgY - bgY;
		bgY = lastBgY;

		SpriteObject pSprite;

		float xx;

		for (int i = 0; i < cars1Length; i++) {
			pSprite = cars1[i];

			xx = pSprite.x + pSprite.speedX - lastBgXDif;
			// Wraps within a 532-unit span measured from the left edge: at bgX = 0, x = 522.5
			// becomes -9.5. A car that drifts below -10 jumps forward by the same amount.
			if (xx - bgX > 522f) xx -= 532;
			else if (xx - bgX < -10f) xx += 532;
			pSprite.SetPosX(xx);
		}

		for (int i = 0; i < cars2Length; i++) {
			pSprite = cars2[i];
			
			xx = pSprite.x + pSprite.speedX - lastBgXDif;
			// The second rows wrap over a wider span of 552 units, from -20 to 532 past bgX.
			if (xx - bgX > 532f) xx -= (532+20);
			else if (xx - bgX < -20f) xx += (532+20);
			pSprite.SetPosX(xx);
		}

		/* one fast car duo level */
		if (car3Time > 0) {
			car3Time--;
			if (car3Time == 0) {
				car3.SetActive(true);
				// Adding to version and resetting it above 1 makes consecutive spawns alternate
				// between the lane near y = 56 and the lane near y = 100.
				car3.version++;
				if (car3.version > 1) {
					car3.SetPos(bgX+540, 100 + UnityEngine.Random.Range(-5, 5));
					car3.version = 0;
				} else {
					car3.SetPos(bgX+540, 56 + UnityEngine.Random.Range(-5, 5));
				}
				car3.speedX = -UnityEngine.Random.Range(1f, 2.5f);
				// The integer Random.Range excludes its maximum, so this picks from cars2V entries
				// 13 to 25, the frames of the lower row.
				car3.SetSprite(frames[cars2V[UnityEngine.Random.Range(13, 26)]]);
			}
		} else {
			car3.SetPosX(car3.x + car3.speedX - lastBgXDif);
			if (car3.x - bgX < -50) {
				car3.SetActive(false);
				car3Time = UnityEngine.Random.Range(100, 200);
			}
		}

		/* one fast car left level */
		if (car4Time > 0) {
			car4Time--;
			if (car4Time == 0) {
				car4.SetActive(true);
				car4.version++;
				if (car4.version > 1) {
					car4.SetPos(bgX-30, 110 + UnityEngine.Random.Range(-5, 5));
					car4.version = 0;
				} else {
					car4.SetPos(bgX-30, 60 + UnityEngine.Random.Range(-5, 5));
				}
				car4.speedX = UnityEngine.Random.Range(1f, 2.5f);
				// Indices 0 to 13 of cars2V, the frames of the upper row. This car enters from the
				// left and hides 550 units past bgX.
				car4.SetSprite(frames[cars2V[UnityEngine.Random.Range(0, 14)]]);
			}
		} else {
			car4.SetPosX(car4.x + car4.speedX - lastBgXDif);
			if (car4.x - bgX > 550) {
				car4.SetActive(false);
				car4Time = UnityEngine.Random.Range(100, 200);
			}
		}

		// car5 and car6 are faster (3 to 3.5 units per frame) and wait 200 to 599 frames between
		// passes.
		if (car5Time > 0) {
			car5Time--;
			if (car5Time == 0) {
				car5.SetActive(true);
				car5.SetPos(bgX+600, UnityEngine.Random.Range(80, 180));
				car5.speedX = -UnityEngine.Random.Range(3f, 3.5f);
				car5.SetSprite(frames[cars5V[UnityEngine.Random.Range(0, 4)]]);
			}
		} else {
			car5.SetPosX(car5.x + car5.speedX - lastBgXDif);
			// Also subtracts the mid layer's vertical movement, so these cars keep their place
			// against vertical scrolling.
			car5.SetPosY(car5.y - mLastBgXDif);
			if (car5.x - bgX < -200) {
				car5.SetActive(false);
				car5Time = UnityEngine.Random.Range(200, 600);
			}
		}

		if (car6Time > 0) {
			car6Time--;
			if (car6Time == 0) {
				car6.SetActive(true);
				car6.version++;
				car6.SetPos(bgX-100, UnityEngine.Random.Range(80, 180));
				car6.speedX = UnityEngine.Random.Range(3f, 3.5f);
				car6.SetSprite(frames[cars6V[UnityEngine.Random.Range(0, 3)]]);
			}
		} else {
			car6.SetPosX(car6.x + car6.speedX - lastBgXDif);
			car6.SetPosY(car6.y - mLastBgXDif);
			if (car6.x - bgX > 700) {
				car6.SetActive(false);
				car6Time = UnityEngine.Random.Range(200, 600);
			}
		}

		return true;
	}

	public override void Kill()
	{
		// The null checks make a second call to Kill do nothing.
		if (cars1 != null) {
			for (int i = 0; i < cars1Length; i++) {
				cars1[i].Kill();
			}
			cars1 = null;
		}

		if (cars2 != null) {
			for (int i = 0; i < cars2Length; i++) {
				cars2[i].Kill();
			}
			cars2 = null;
		}

		if (car3 != null) {
			car3.Kill();
			car3 = null;
		}

		if (car4 != null) {
			car4.Kill();
			car4 = null;
		}
		if (car5 != null) {
			car5.Kill();
			car5 = null;
		}

		if (car6 != null) {
			car6.Kill();
			car6 = null;
		}
	}

}
