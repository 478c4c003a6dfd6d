/*
 * Shows the splash poster as the first menu page. It fades the poster in over 20 updates and then
 * starts loading global audio. It holds until four seconds after Init, then fades out over 20
 * updates and hands over to the vignettes.
 */
using UnityEngine;

public class PreLoader : MenuPage {

	private int showTime;
	private float realTime;
	private string showStatus;
	private GameObject poster;
	private SpriteRenderer posterR;
	private int loadTime;
	private string loadStatus = "run";
	private bool gameCenterStarted;

	public override void Init(Main inMain)
	{
		menuId = "PreLoader";
		requestController = false;
		
		base.Init(inMain);

		poster = gfx.MakeMenuObject("Poster", "Menu/Splash", gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -1);
		posterR = poster.GetComponent<SpriteRenderer>();
		
		// Scales the poster to cover the screen along its tighter axis: for 1920x1200, max(0.5,
		// 0.556) x 100 gives 55.6.
		float scale = Mathf.Max((float) gfx.screenWidth / 3840f, (float) gfx.screenHeight / 2160f) * 100;
		gfx.SetScale(poster, scale, scale);
		gfx.SetAlpha(posterR, 0f);
		
		showTime = 0;
		realTime = Time.time;
		showStatus = "fadein";
		
		main.preferences.InactivateCRTifEnabled();
	}

	public override void Update(bool inUpdateControls) {
		showTime++;
        if (showStatus == "fadein") {
            gfx.SetAlpha(posterR, (float) showTime / 20f);
            if (showTime >= 20) {
                showTime = 0;
                showStatus = "wait";
				
				main.loadManager.LoadGlobalAudio();
            }
        } else if (showStatus == "wait") {
            // realTime is taken in Init, so the fade-in counts toward the four seconds.
            if (Time.time > realTime + 4f) {
                showStatus = "fadeout";
                showTime = 0;
            }
        } else if (showStatus == "fadeout") {
            // StartVignette is called again on every update after the fade-out ends.
            if (showTime > 20) {
                mainMenu.StartVignette();
            } else {
                gfx.SetAlpha(posterR, 1f - (float) showTime / 20f);
            }
        }
	}

	public override void Kill()
	{
		UnityEngine.Object.Destroy(poster);
		posterR = null;

		base.Kill();
	}
}
