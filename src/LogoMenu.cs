/*
 * Plays the animated title sequence frame by frame, then waits for any input before handing over
 * to the start menu. Init builds every sprite and 128 looping ash particles. Update advances a
 * shared frame counter, time, whose value picks each step of the logo reveal, the music fades and
 * the prompt blinking. The status string selects the phase: "show" runs the reveal and prompt,
 * ClickAnykey switches to "toLoader" once the prompt is visible, which fades everything and calls
 * StartStartMenu 75 frames later, and "nameFlash" blinks the userId sprite.
 */
using UnityEngine;
using System;

public class LogoMenu:MenuPage
{
	/// <summary>
	/// When set, Init starts the counter at 447, so the reveal is skipped and the prompt appears on
	/// the next update.
	/// </summary>
	private bool fast;
	private GameObject build;
	private SpriteObject pressAnyButton;
	private Sprite anyButtonSprite;
	/// <summary>
	/// Position within the prompt's blink cycle; reset to 0 each time the cycle wraps.
	/// </summary>
	private int buttonTime;

	private SpriteObject logo;
	private SpriteObject logoBackground;
	private SpriteObject logoBackgroundOverlay;
	private SpriteObject flash;
	private SpriteObject shoot;
	private SpriteObject background;
	private SpriteObject manhole;
	private SpriteObject profiles;
	private SpriteObject easyText;
	private SpriteObject userId;
	private Sprite[] sprites;

	private int ashLength;
	private SpriteObject[] ash;
	/// <summary>
	/// Upper bound for the random x at which a recycled ash particle re-enters; lowered to 80 at
	/// frame 600 or in fast mode.
	/// </summary>
	private int ashStart = 280;
	private Sprite[] ashFrames;
	/// <summary>
	/// Pairs of (frame index into ashFrames, duration in updates); ashAnimLength is the number of
	/// pairs, 26 here.
	/// </summary>
	private int[] ashAnim;
	private int ashAnimLength;

	public LogoMenu(bool inFast = false){
		fast = inFast;
	}

	public override void Init(Main inMain){
		menuId = "LogoMenu";
		requestController = false;
		base.Init(inMain);
		// Raised after base.Init so the logo layers created below, at orderOffset plus 1 to 50,
		// sort 1000 orders higher.
		orderOffset += 1000;

		sprites = mainMenu.sprites;

		// The y is capped at 72: a half-height (screenHeight / (maxRes*2)) of 180 gives min(72,
		// 139) = 72, and only half-heights under 113 use half-height minus 41 instead.
		pressAnyButton = new SpriteObject(main, "PressbuttonText",null, 0, Mathf.Min(72, gfx.screenHeight / (gfx.maxRes * 2) - 41), mainMenu.go.transform, "Menu", 80, 1, 1, false);
		// Must follow the creation above, since it sets this object's sprite and x position.
		UpdatePressAnyKey();

		string tempString = "© example studio";
		int[] tempSize = gfx.GetSmallTextSize(tempString, 0);
		// Centred by offsetting x by half the measured width; starts at alpha 0 and fades in
		// between frames 301 and 360.
		easyText = new SpriteObject(main, "StudioCopyright",gfx.GetSmallTextSprite(tempString, 0, tempSize), -tempSize[0] / 2, gfx.screenHeight / (gfx.maxRes * 2) - 20, mainMenu.go.transform, "Menu", 2000, 1, 1, true);
		easyText.SetAlpha(0);

		main.GetFade().InstantFadeIn();

		buttonTime = 0;
		// The reveal begins at 280, so its first step (frame 285) comes five updates after the
		// page starts showing.
		time = 280;

		logoBackground = new SpriteObject(main, "LogoBackground",sprites[30], -139, -25, mainMenu.background.transform, "Menu", orderOffset+1);
		// Logo and flash are parented to logoBackground, so they follow its slide and shake.
		logo = new SpriteObject(main, "Logo",sprites[31], 0, -8, logoBackground.GetTransform(), "Menu", orderOffset+3);
		logoBackgroundOverlay = new SpriteObject(main, "LogoBackgroundOverlay",sprites[87], -139, -25, mainMenu.background.transform, "Menu", orderOffset+4);
		flash = new SpriteObject(main, "flash",sprites[53], 24, -37, logoBackground.GetTransform(), "Menu", orderOffset+4);
		background = new SpriteObject(main, "LitBackground",sprites[1], 0, 0, mainMenu.background.transform, "Menu", -2, 1, 1, true);
		manhole = new SpriteObject(main, "LitManhole",sprites[16], -156, 72, mainMenu.background.transform, "Menu", 0, 1, 1, true);
		profiles = new SpriteObject(main, "CharachterProfiles",sprites[2], -47, 54, mainMenu.background.transform, "Menu", -1, 1, 1, true);
		shoot = new SpriteObject(main, "shoot",null, -47, 56, mainMenu.background.transform, "Menu", orderOffset + 4, 1, 1, true);

		ashLength = 128;
		ash = new SpriteObject[ashLength];
		ashFrames = Resources.LoadAll<Sprite>("Effects/Ash");
		ashAnim = new int[] {
			2, 20,
			3, 8,
			4, 9,
			5, 10,
			6, 9,
			7, 8,
			0, 5,
			1, 8,
			16, 4,
			15, 20,
			14, 5,
			13, 5,
			12, 5,
			11, 20,
			10, 20,
			9, 20,
			8, 20,
			16, 4,
			15, 20,
			14, 60,
			13, 5,
			12, 5,
			11, 20,
			10, 20,
			9, 10,
			8, 40,
		};
		ashAnimLength = ashAnim.Length / 2;
		// Each particle starts at step i % 26 with a random remaining duration below that step's
		// length, so the particles run out of phase; e.g. particle 27 starts at step 1, frame 3,
		// with 1 to 7 updates left.
		for(int i = 0; i < ashLength; i++) {
			int d = i % ashAnimLength;
			int a = ashAnim[d*2];
			SpriteObject tempSpriteObject = new SpriteObject(main, "ash", ashFrames [a], UnityEngine.Random.Range(0, 400), UnityEngine.Random.Range(0, -80), logo.GetTransform(), "Menu", orderOffset+50, 1.2f, 1.2f);
			tempSpriteObject.animNr = a;
			tempSpriteObject.time = UnityEngine.Random.Range(1, ashAnim[d*2 + 1]);
			tempSpriteObject.speedX = UnityEngine.Random.Range(150f, 400f);
			tempSpriteObject.speedY = UnityEngine.Random.Range(0f, 100f);
			ash [i] = tempSpriteObject;
		}

		// Jumps to the finished logo and starts the screen fade without loading the impact clip,
		// so frame 294, which waits for that clip, is never reached.
		if(fast){
			time = 447;
			ashStart = 80;
			logoBackground.SetPos(-139, -25);
			logoBackground.SetAlpha(1);
			logoBackground.SetActive(true);
			logo.SetActive(true);
			main.GetFade().FadeOut(null, 90);
		}else{
			// Frame 294 in Update stalls until this clip shows up in snd.levelClips.
			snd.AddLevelClip("TitleImpact", "Audio/Gui/Gui/TitleImpact");
			main.loadManager.StartLoadLevelClipBundles();
		}

		if(main.game != null){
			main.game.hud.HidePauseButton();
		}
	}

	private void UpdatePressAnyKey(){
		string tempString;
		// The text follows the iconography of index 1: keyboard, touch, or else a gamepad string
		// whose #0# placeholder becomes the assigned jump button.
		if(gfx.GetUsesIconography(1) == IconographyType.Keyboard){
			tempString = main.gameText.GetString("pressAnyKey");
		}else if(gfx.GetUsesIconography(1) == IconographyType.Touch){
			tempString = main.gameText.GetString("tapToPlay");
		}else{
			tempString = main.gameText.GetString("pressAButton").Replace("#0#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedJumpButton(true, true)));
		}
		int[] size = gfx.GetTextSize(tempString, 1);
		// Cached so the blink in Update can restore it after hiding it; re-centred because a new
		// language or button changes the width.
		anyButtonSprite = gfx.GetTextSprite(tempString, 1, size);
		pressAnyButton.SetSprite(anyButtonSprite);
		pressAnyButton.SetPosX(-size[0] / 2);
	}

	public override void Kill(){
		if(build != null){
			main.DestroyGameObject(build);
			build = null;
		}

		for(int i = 0; i < ashLength; i++) {
			ash [i].Kill();
		}
		ash = null;
		ashAnim = null;
		ashFrames = null;

		flash.Kill();
		flash = null;

		logo.Kill();
		logo = null;

		logoBackground.Kill();
		logoBackground = null;

		logoBackgroundOverlay.Kill();
		logoBackgroundOverlay = null;

		background.Kill();
		background = null;

		manhole.Kill();
		manhole = null;

		profiles.Kill();
		profiles = null;

		shoot.Kill();
		shoot = null;

		// userId is killed only when it exists.
		if(userId != null){
			userId.Kill();
			userId = null;
		}

		easyText.Kill();
		easyText = null;

		pressAnyButton.Kill();
		pressAnyButton = null;
		anyButtonSprite = null;

		sprites = null;

		base.Kill();
	}

	public override void Update(bool inUpdateControls){
		// Runs in every phase: manhole cycles sprites 16 to 22 every 7 ticks of mainMenu.animTime,
		// profiles 2 to 8 every 8 ticks.
		manhole.SetSprite(sprites[16 + (mainMenu.animTime / 7) % 7]);
		profiles.SetSprite(sprites[2 + (mainMenu.animTime / 8) % 7]);

		if(status == "show"){
			time += 1;

			if(inUpdateControls){
				main.gamepad.SearchForPlayerController(0, false);
			}

			// Fades the playing music over frames 286 to 315; at 300 the volume is 1 - 15/30 =
			// 0.5.
			if(time > 285 && time < 316 && snd.IsMusicPlaying()){
				snd.SetMusicVolume(1 - (time-285) / 30f);
			}

			if(time == 432){
				snd.StartMenuMusic(0);
			}
			// Ramps the new music from 0.01 at frame 433 to 0.99 at 531.
			if(time > 432 && time < 532){
				snd.SetMusicVolume((time-432) / 100f);
			}

			if(time > 410){
				DoAsh();
			}
			if(time == 600){
				ashStart = 80;
			}

			// n1 reaches 1 at frame 298 and about 1.08 at 299; Mathf.Lerp clamps, so the slide
			// from y -100 ends exactly at -25.
			if(time >= 285 && time <= 299){
				float n1 = (time-285) / 13f;
				logoBackground.SetAlpha(n1);
				logoBackground.SetPosY((int)(Mathf.Lerp(-100,-25,n1)));
			}

			// Damped shake: sin(t)/(t - π) shrinks as t grows, so the vertical offset of up to 12
			// times it dies out while x wobbles by up to 3; frame 325 snaps back to rest.
			if(time >= 300 && time < 325){
				float n1 = Mathf.Sin(time - 300) / ((time-300) - Mathf.PI);
				logoBackground.SetPos((int)(-139 + Mathf.Cos(time - 300)*3), (int)(-25 + n1 * 12));
			}

			if(time > 300 && time <= 360){
				easyText.SetAlpha((time-300)/60f);
			}

			if(time == 285){
				logoBackground.SetActive(true);
			}else if(time == 294){
				// If the clip has not loaded, undoing the increment holds time at 294, so the
				// whole timeline waits and this check repeats each update.
				if(snd.levelClips.ContainsKey("TitleImpact")){
					snd.PlayMenuSound(snd.levelClips["TitleImpact"], 1);
				}else{
					time -= 1;
				}
			}else if(time == 299){
				gfx.SetWhiteColor(logoBackground.renderer);
			}else if(time == 305){
				gfx.SetNormalColor(logoBackground.renderer);
			}else if(time == 325){
				logoBackground.SetPos(-139, -25);
				logoBackground.SetAlpha(1);
			}else if(time == 356){
				// Frames 356 to 408 step the logo through sprites 32 to 42 while flash jumps to
				// new spots with sprite 53, 54 or 55 (int Random.Range excludes 56) and shoot
				// cycles 77 to 86. Each branch matches one exact frame, so their order in the
				// chain does not matter.
				logo.SetActive(true);
				flash.SetActive(true);
				shoot.SetSprite(sprites[77]);
			}else if(time == 359){
				shoot.SetSprite(sprites[78]);
			}else if(time == 360){
				logo.SetSprite(sprites[32]);
				flash.SetActive(true);
				flash.SetPos(35, -43);
			}else if(time == 361){
				shoot.SetSprite(null);
			}else if(time == 364){
				logo.SetSprite(sprites[33]);
				flash.SetActive(true);
				flash.SetPos(62, -34);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 363){
				shoot.SetSprite(sprites[79]);
				flash.SetActive(false);
			}else if(time == 366){
				shoot.SetSprite(sprites[80]);
			}else if(time == 367){
				flash.SetActive(false);
			}else if(time == 368){
				logo.SetSprite(sprites[34]);
				flash.SetActive(true);
				flash.SetPos(97, -36);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
				shoot.SetSprite(null);
			}else if(time == 370){
				shoot.SetSprite(sprites[77]);
			}else if(time == 371){
				flash.SetActive(false);
			}else if(time == 372){
				logo.SetSprite(sprites[35]);
				flash.SetActive(true);
				flash.SetPos(133, -48);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 373){
				shoot.SetSprite(sprites[81]);
			}else if(time == 375){
				shoot.SetSprite(sprites[82]);
				flash.SetActive(false);
			}else if(time == 376){
				logo.SetSprite(sprites[36]);
				flash.SetActive(true);
				flash.SetPos(151, -34);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 377){
				shoot.SetSprite(null);
			}else if(time == 378){
				shoot.SetSprite(sprites[83]);
			}else if(time == 380){
				shoot.SetSprite(sprites[84]);
				flash.SetActive(false);
			}else if(time == 381){
				logo.SetSprite(sprites[37]);
				flash.SetActive(true);
				flash.SetPos(166, -44);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 382){
				shoot.SetSprite(sprites[86]);
			}else if(time == 384){
				shoot.SetSprite(sprites[85]);
				flash.SetActive(false);
			}else if(time == 386){
				logo.SetSprite(sprites[38]);
				flash.SetActive(true);
				flash.SetPos(180, -47);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
				shoot.SetSprite(sprites[82]);
			}else if(time == 387){
				shoot.SetSprite(null);
			}else if(time == 388){
				shoot.SetSprite(sprites[77]);
			}else if(time == 389){
				logo.SetSprite(sprites[39]);
				flash.SetActive(true);
				flash.SetPos(214, -43);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 391){
				shoot.SetSprite(sprites[78]);
			}else if(time == 393){
				logo.SetSprite(sprites[40]);
				flash.SetActive(true);
				flash.SetPos(233, -47);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
				shoot.SetSprite(null);
			}else if(time == 395){
				shoot.SetSprite(sprites[79]);
			}else if(time == 396){
				logo.SetSprite(sprites[41]);
				flash.SetActive(true);
				flash.SetPos(249, -34);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 397){
				shoot.SetSprite(sprites[80]);
			}else if(time == 399){
				flash.SetActive(true);
				flash.SetPos(262, -38);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
				shoot.SetSprite(null);
			}else if(time == 401){
				shoot.SetSprite(sprites[77]);
			}else if(time == 403){
				logo.SetSprite(sprites[42]);
				flash.SetActive(true);
				flash.SetPos(269, -42);
				flash.SetSprite(sprites[UnityEngine.Random.Range(53,56)]);
			}else if(time == 404){
				shoot.SetSprite(sprites[81]);
			}else if(time == 405){
				flash.SetActive(false);
			}else if(time == 406){
				shoot.SetSprite(sprites[82]);
			}else if(time == 408){
				shoot.SetSprite(null);
			}else if(time == 420){
				gfx.SetHitColor(logoBackground.renderer);
				logoBackgroundOverlay.SetActive(true);
			}else if(time == 445){
				main.GetFade().FadeOut(null, 90);
			}else if(time == 448){
				pressAnyButton.SetActive(true);
			}

			// From 420 the logo loops sprites 43 to 52, one every 7 frames, and it and the overlay
			// fade in over 90 frames to alpha 1 at 510; in fast mode the first frame here is 448,
			// so they start near 0.31.
			if(time >= 420){
				logo.SetSprite(mainMenu.sprites[43 + (time / 7) %10]);
				logo.SetAlpha((time - 420) / 90f);
				logoBackgroundOverlay.SetAlpha((time - 420) / 90f);
			}

			// 60-frame blink: hidden at buttonTime 30, shown again and reset at 60.
			if(time >= 448){
				buttonTime++;
				if(buttonTime == 30){
					pressAnyButton.SetSprite(null);
				}else if(buttonTime == 60){
					buttonTime = 0;
					pressAnyButton.SetSprite(anyButtonSprite);
				}
			}
		}else if(status == "toLoader"){
			time++;

			// Faster blink: hidden at 2, shown and reset once past 4. buttonTime carries over from
			// "show", so a value already above 4 resets on the first tick.
			buttonTime += 1;
			if(buttonTime == 2){
				pressAnyButton.SetSprite(null);
			}else if(buttonTime > 4){
				buttonTime = 0;
				pressAnyButton.SetSprite(anyButtonSprite);
			}

			// Everything but the prompt fades with alpha 1 - time/30, reaching 0 at 30, when the
			// prompt is switched off.
			if(time <= 30){
				float tempAlpha = 1 - time/30f;
				logoBackground.SetAlpha(tempAlpha);
				background.SetAlpha(tempAlpha);
				manhole.SetAlpha(tempAlpha);
				logo.SetAlpha(tempAlpha);
				profiles.SetAlpha(tempAlpha);
				easyText.SetAlpha(tempAlpha);
				DoFadeOutAsh(tempAlpha);
			}
			if(time == 30){
				pressAnyButton.SetActive(false);
			}

			if(time == 75){
				mainMenu.StartStartMenu();
			}
		}else if(status == "nameFlash"){
			time += 1;

			// userId shows with a white flash for frames 1 to 3, toggles every two frames from 43,
			// ends hidden at 63, and the start menu opens at 70.
			if(time == 1){
				userId.SetActive(true);
				gfx.SetWhiteColor(userId.renderer);
				status = "nameFlash";
			}else if(time == 4){
				gfx.SetNormalColor(userId.renderer);
			}else if(time == 43 || time == 47 || time == 51 || time == 55 || time == 59 || time == 63){
				userId.SetActive(false);
			}else if(time == 45 || time == 49 || time == 53 || time == 57 || time == 61){
				userId.SetActive(true);
			}else if(time == 70){
				status = "done";
				mainMenu.StartStartMenu();
			}
		}
	}

	private void DoAsh(){
		for(int i = 0; i < ashLength; i++) {
			SpriteObject tempAsh = ash [i];
			// Moves right by speedX/500 per update (0.3 to 0.8 for speeds 150 to 400) and in y by
			// speedY/400 minus a term that grows the further x lies left of 400.
			tempAsh.SetPos(tempAsh.x + tempAsh.speedX / 500f, tempAsh.y + tempAsh.speedY / 400f - (400 - tempAsh.x)/400 * 0.3f);
			// Past x 400 a particle re-enters at a random y between -48 and 0 and x in 0 to
			// ashStart, pushed right by |y|/48 * 20; e.g. y -24 adds 10.
			if(tempAsh.x > 400){
				tempAsh.y = UnityEngine.Random.Range(0, -48);
				float d = Mathf.Abs(tempAsh.y) / 48 * 20;
				tempAsh.x = UnityEngine.Random.Range(0, ashStart) + d;
				if(!tempAsh.isActive){
					tempAsh.SetActive(true);
				}
			}
			// Counts down the current step; on expiry it advances to the next pair, wrapping after
			// step 25, and loads that frame and duration.
			tempAsh.time--;
			if(tempAsh.time < 1){
				tempAsh.animNr++;
				if(tempAsh.animNr >= ashAnimLength){ tempAsh.animNr = 0; }
				tempAsh.time = ashAnim[tempAsh.animNr*2 + 1];
				tempAsh.SetSprite(ashFrames[ashAnim[tempAsh.animNr*2]]);
			}
		}
	}

	private void DoFadeOutAsh(float inAlpha){
		for(int i = 0; i < ashLength; i++) {
			SpriteObject tempAsh = ash [i];
			tempAsh.SetAlpha(inAlpha);
		}
	}

	public override bool ClickAnykey(){
		// Accepted only in "show" once the prompt is up at frame 448; otherwise returns false.
		if(status == "show" && time >= 448){
			snd.PlayMenuSound(mainMenu.startSound, 1);
			StartGame();
			return true;
		}
		return false;
	}

	private void StartGame(){
		// Before frame 516 music is started here at full volume; StartToLoader then starts it or
		// sets volume 1 either way.
		if(time < 516){
			snd.StartMenuMusic(1);
		}

		// Clears the hit color and completes the logo fade, so "toLoader" fades out from fully
		// visible.
		gfx.SetNormalColor(logoBackground.renderer);
		logo.SetAlpha(1);
		logoBackgroundOverlay.SetActive(false);

		StartToLoader();
	}

	private void StartToLoader(){
		status = "toLoader";
		time = 0;
		if(!snd.IsMusicPlaying()){
			snd.StartMenuMusic(1f);
		}else{
			snd.SetMusicVolume(1f);
		}
	}

	public override void IconographyUpdated(int inPlayer){
		// Only indices 0 and 1 rebuild the prompt.
		if(inPlayer > 1)
			return;

		UpdatePressAnyKey();
	}

	public override void LanguageUpdated(){
		UpdatePressAnyKey();
	}
}
