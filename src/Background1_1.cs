using UnityEngine;

/// <summary>
/// Area 1 street backdrop: a lane of distant cars driving along the background road, wrapped
/// around a 532-unit band past the view edge and offset each frame by how far the background
/// layer scrolled, so they keep their own speed on screen.
/// </summary>
public class Background1_1:PlayObject
{
	private Gfx gfx;
	private float myRes;
	private float bgX;

	private Sprite[] frames;
	private SpriteObject[] cars;
	private int carsLength;

	public Background1_1(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		myRes = gfx.myRes;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area1anim");

		// Cars at odd spacings so the lane doesn't look regular; odd entries drive left.
		int[] xArray = new int[] { 0, 58, 97, 160, 211, 274, 330, 371, 426, 489 };
		carsLength = xArray.Length;
		cars = new SpriteObject[carsLength];
		for (int i = 0; i < carsLength; i++) {
			int d = i % 2 == 0 ? 1 : -1;
			cars[i] = new SpriteObject(main, "bgcar", frames[UnityEngine.Random.Range(100, 104)], 0, 0, null, "Background", 10 + i, 1f, 1f, true);
			cars[i].SetParent(gfx.bgSprite.transform, false);
			cars[i].SetPos(xArray[i], 150 + (d == 1 ? 0 : 4));
			cars[i].speedX = d * UnityEngine.Random.Range(0.3f, 0.6f);
			cars[i].SetDir(d, false);
		}

		// The starting scroll position makes the first frame's delta zero.
		bgX = -gfx.bgSprite.transform.localPosition.x/myRes;
	}

	public override bool FrameEvent()
	{
		float lastBgX = -gfx.bgSprite.transform.localPosition.x/myRes;
		float lastBgXDif = lastBgX - bgX;
		bgX = lastBgX;

		for (int i = 0; i < carsLength; i++) {
			SpriteObject pSprite = cars[i];
			float xx = pSprite.x + pSprite.speedX - lastBgXDif;
			if (xx - bgX > 522f) xx -= 532;
			else if (xx - bgX < -10f) xx += 532;
			pSprite.SetPosX(xx);
		}

		return isOK;
	}

	public override void Kill()
	{
		if (cars != null) {
			for (int i = 0; i < carsLength; i++) {
				cars[i].Kill();
			}
			cars = null;
		}
		isOK = false;
	}
}
