using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TestGreetingMenu : MenuPage
{
	public override void Init(Main inMain)
	{
		this.menuId = "TestGreetingMenu";
		base.Init(inMain);
		this.background = this.gfx.MakeMenuObject("Background", "Menu/HuntdownBeta", this.gfx.screenWidth / 2, this.gfx.screenHeight / 2, null, "Menu", -2);
		float num = 1f;
		// Scales the splash by screen height against 1080 or 680 limits, e.g. a 2160 high screen
		// gives 2.0 and a 600 high screen about 0.88; heights in between stay at 1.
		if (this.gfx.screenHeight > 1080)
		{
			num = (float)this.gfx.screenHeight / 1080f;
		}
		else if (this.gfx.screenHeight < 680)
		{
			num = (float)this.gfx.screenHeight / 680f;
		}
		this.gfx.SetScale(this.background, num, num);
	}

	public override void Update(bool inUpdateControls)
	{
		this.time++;
		// Waits 40 frames after fading starts, matching the 40 frame fade, before moving to the
		// intro.
		if (this.status == "fadeOut" && this.time >= 40)
		{
			this.mainMenu.StartIntro();
		}
	}

	public override bool ClickAnykey()
	{
		// Key presses are ignored for the first 60 frames shown, so the splash cannot be skipped
		// at once.
		if (this.status == "show" && this.time > 60)
		{
			this.status = "fadeOut";
			this.time = 0;
			this.main.GetFade().FadeIn(null, 40, 0);
		}
		return true;
	}

	public override void Kill()
	{
		UnityEngine.Object.Destroy(this.background);
		this.background = null;
		base.Kill();
	}

	private GameObject background;
}
