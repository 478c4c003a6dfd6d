using UnityEngine;

/// <summary>
/// Area 2 underground backdrop: warning lights on the background layer that blink on a shared
/// beat, each with its own phase, and scroll with the background sprite they are children of.
/// </summary>
public class Background2_2:PlayObject
{
	private Gfx gfx;

	private Sprite[] frames;
	private SpriteObject[] lights;
	private int lightsLength;
	private int time;

	public Background2_2(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area2anim");

		int[] xArray = new int[] { 40, 168, 296, 424 };
		lightsLength = xArray.Length;
		lights = new SpriteObject[lightsLength];
		for (int i = 0; i < lightsLength; i++) {
			lights[i] = new SpriteObject(main, "bglight", frames[140], 0, 0, null, "Background", 30 + i, 1f, 1f, true);
			lights[i].SetParent(gfx.bgSprite.transform, false);
			lights[i].SetPos(xArray[i], 72);
			// Phases 0, 15, 30 and 45 of the 60-frame beat.
			lights[i].version = i * 15;
		}
	}

	public override bool FrameEvent()
	{
		time++;
		for (int i = 0; i < lightsLength; i++) {
			// Lit for the first 30 frames of each 60-frame beat.
			lights[i].SetVisible((time + lights[i].version) % 60 < 30);
		}

		return isOK;
	}

	public override void Kill()
	{
		if (lights != null) {
			for (int i = 0; i < lightsLength; i++) {
				lights[i].Kill();
			}
			lights = null;
		}
		isOK = false;
	}
}
