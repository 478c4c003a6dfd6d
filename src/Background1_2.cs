using UnityEngine;

/// <summary>
/// Area 1 house backdrop: windows on the background layer that switch their lights on and off on
/// their own random timers. They are children of the background sprite, so they scroll with it.
/// </summary>
public class Background1_2:PlayObject
{
	private Gfx gfx;

	private Sprite[] frames;
	private SpriteObject[] windows;
	private int windowsLength;

	public Background1_2(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area1anim");

		int[] xArray = new int[] { 24, 71, 118, 190, 236, 301, 357, 402, 461, 497 };
		int[] yArray = new int[] { 96, 110, 88, 104, 92, 114, 98, 86, 108, 94 };
		windowsLength = xArray.Length;
		windows = new SpriteObject[windowsLength];
		for (int i = 0; i < windowsLength; i++) {
			windows[i] = new SpriteObject(main, "bgwindow", frames[110], 0, 0, null, "Background", 20 + i, 1f, 1f, true);
			windows[i].SetParent(gfx.bgSprite.transform, false);
			windows[i].SetPos(xArray[i], yArray[i]);
			// version 1 is lit; time counts down to the next switch.
			windows[i].version = UnityEngine.Random.Range(0, 2);
			windows[i].SetVisible(windows[i].version == 1);
			windows[i].time = UnityEngine.Random.Range(60, 600);
		}
	}

	public override bool FrameEvent()
	{
		for (int i = 0; i < windowsLength; i++) {
			SpriteObject window = windows[i];
			window.time--;
			if (window.time <= 0) {
				window.version = 1 - window.version;
				window.SetVisible(window.version == 1);
				window.time = UnityEngine.Random.Range(120, 900);
			}
		}

		return isOK;
	}

	public override void Kill()
	{
		if (windows != null) {
			for (int i = 0; i < windowsLength; i++) {
				windows[i].Kill();
			}
			windows = null;
		}
		isOK = false;
	}
}
