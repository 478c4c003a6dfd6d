/*
 * Full-screen page asking for a game controller, drawn over a looping slideshow of background
 * images that fade in and slowly shrink. Update advances the slideshow every frame. As soon as any
 * controller is available, it starts the main menu intro. Two background sprites alternate on a
 * 660-frame cycle beneath a 60% black overlay, and Kill releases all three.
 */
using UnityEngine;

public class ConnectControllerAppleTV : MenuPage
{
	private Sprite[] backgroundSprites;
	private SpriteObject[] background;
	private SpriteObject black;

	private int bgTime = -1;

	private int bgNr = -1;

	private float toScale;

	public override void Init(Main inMain)
	{
		requestController = false;
		menuId = "LoadingResources";
		outlineEnabled = true;
		headlineVer = 0;
		headlineString = inMain.gameText.GetString("controllerRequiredTitle");
		subheading = inMain.gameText.GetString("controllerRequired").Split('\n');
		base.Init(inMain);
		// The larger of the width and height ratios to a 512 by 270 reference is used so the
		// background covers the whole screen.
		toScale = gfx.screenWidth / maxRes / 512f;
		if (gfx.screenHeight / maxRes / 270f > toScale)
		{
			toScale = gfx.screenHeight / maxRes / 270f;
		}
		backgroundSprites = Resources.LoadAll<Sprite>("Menu/PaywallScreens");
		background = new SpriteObject[2];
		background[0] = new SpriteObject(main, "bg0", null, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -2, maxRes * toScale, maxRes * toScale, true);
		background[1] = new SpriteObject(main, "bg1", null, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -3, maxRes * toScale, maxRes * toScale, true);
		black = new SpriteObject(main, "blackbg", gfx.blackSprite, 0, 0, main.go.transform, "Menu", -1, gfx.screenWidth, gfx.screenHeight, true);
		black.SetAlpha(0.6f);
	}

	public override void Update(bool inUpdateControls)
	{
		DoBackground();
		if (main.gamepad.AvailableControllerCount(false) != 0)
		{
			mainMenu.StartIntro();
		}
	}

	public override bool ClickGamepadStart(int player)
	{
		return false;
	}

	private void SetBackground(int inNr)
	{
		// Steps through eight images, wrapping from 7 back to 0; setting time to 360 restarts that
		// sprite's zoom.
		bgNr++;
		if (bgNr > 7)
		{
			bgNr = 0;
		}
		background[inNr].SetSprite(backgroundSprites[bgNr]);
		background[inNr].time = 360;
	}

	private void DoBackground()
	{
		if (background == null)
		{
			return;
		}
		// Over one 660-frame cycle, frame 0 puts a new image in bg0 and fades it in over 60
		// frames. Frame 300 loads the next image into bg1, which sits beneath at order -3. From
		// 301 to 360 bg0 fades out to reveal it.
		bgTime++;
		if (bgTime == 660)
		{
			bgTime = 0;
		}
		if (bgTime == 0)
		{
			SetBackground(0);
		}
		if (bgTime <= 60)
		{
			background[0].SetAlpha((float)bgTime / 60f);
		}
		if (bgTime == 300)
		{
			SetBackground(1);
		}
		if (bgTime > 300 && bgTime <= 360)
		{
			background[0].SetAlpha(1f - (float)(bgTime - 300) / 60f);
		}
		for (int i = 0; i < 2; i++)
		{
			background[i].time--;
			// Scale is 1.3 times base when time is 360 and shrinks by 0.3/360 per frame, reaching
			// base scale at time 0.
			background[i].SetScale((float)maxRes * toScale * (1f + 0.3f * ((float)background[i].time / 360f)));
		}
	}

	public override void Kill()
	{
		if (background != null)
		{
			for (int i = 0; i < background.Length; i++)
			{
				background[i].Kill();
			}
			background = null;
		}
		backgroundSprites = null;
		if (black != null)
		{
			black.Kill();
			black = null;
		}
		base.Kill();
	}
}
