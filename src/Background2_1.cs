using UnityEngine;

/// <summary>
/// Area 2 city backdrop: two lanes of background traffic, the near lane driving right and the far
/// lane driving left. Each car is offset every frame by how far the background layer scrolled and
/// wraps around a 552-unit band past the view edge.
/// </summary>
public class Background2_1:PlayObject
{
	private Gfx gfx;
	private float myRes;
	private float bgX;

	private Sprite[] frames;
	private SpriteObject[] cars;
	private int carsLength;

	public Background2_1(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		myRes = gfx.myRes;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area2anim");

		int[] xArray = new int[] { 0, 49, 112, 168, 203, 259, 318, 376, 421, 487, 26, 90, 141, 230, 287, 344, 399, 458 };
		carsLength = xArray.Length;
		cars = new SpriteObject[carsLength];
		for (int i = 0; i < carsLength; i++) {
			// Entries 0 to 9 are the near lane (d = 1), the rest the far lane 16 units higher.
			int d = i < 10 ? 1 : -1;
			cars[i] = new SpriteObject(main, "bgcar", frames[UnityEngine.Random.Range(120, 126)], 0, 0, null, "Background", d == 1 ? 20 + i : i, 1f, 1f, true);
			cars[i].SetParent(gfx.bgSprite.transform, false);
			cars[i].SetPos(xArray[i], (d == 1 ? 140 : 124) + UnityEngine.Random.Range(-2f, 2f));
			cars[i].speedX = d * UnityEngine.Random.Range(0.6f, 1.2f);
			cars[i].SetDir(d, false);
		}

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
			if (xx - bgX > 532f) xx -= 552;
			else if (xx - bgX < -20f) xx += 552;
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
