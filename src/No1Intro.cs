/*
 * Plays a one-time scripted cutscene at the start of a level. On its first frame it checks the
 * persistent "levelIntro" flag. If the flag is set, it hands its crates and hidden enemies
 * straight to the level and kills itself. Otherwise it pauses the game, fixes the camera, shows
 * black bars and starts intro music, then runs a fixed frame timeline of sprite swaps and voiced
 * subtitle lines. At time 1215 it calls StartOutro, and DoOutro eases the camera back over 240
 * frames before Finish releases the held objects and calls Kill.
 */
using System;
using UnityEngine;

public class No1Intro : CineMaticBase {
	private Sprite[] frames, no1PistolFrames, no1ShotgunFrames, copFrames, copFramesB;
	/// <summary>
	/// Marlo and the shotgun figure each run a small string-keyed state machine; animTime and
	/// shotgunAnimTime count frames within the current state and are reset to 0 whenever the state
	/// changes.
	/// </summary>
	private string animState = "stomp", shotgunAnimState = "idle";
	private SpriteObject marlo, copSuitcase, copRifle1, copRifle2, copCar, no1Pistol, no1Shotgun, limo, limoDoor, sister1, sister2;
	private CarCrate[] carCrates;
	private EnemyHide[] cops;
	/// <summary>
	/// delayTimer is a 60-frame pre-roll during which time does not advance: setup runs at 60 and
	/// the music starts at 30.
	/// </summary>
	private int animTime, shotgunAnimTime, targetX, targetY, delayTimer = 60;
	private Emoticon emoticon;
	private AudioClip introClip;
	private AudioSource audioSource;

	public No1Intro(Main inMain) : base(inMain) {
		frames = gfx.GetLevelGfx("LevelObjects/Anims/area4Intro");
		no1PistolFrames = gfx.GetLevelGfxFrames("Enemies/Enemy24_2", new int[] {30, 31, 32, 33});
		no1ShotgunFrames = gfx.GetLevelGfx("Enemies/Enemy34");
		copFrames = gfx.GetLevelGfxFrames("Enemies/Enemy29", new int[] {22, 23, 24, 25});
		copFramesB = gfx.GetLevelGfxFrames("Enemies/Enemy29_B", new int[] {22, 23, 24, 25});
		
		// Registers TylerComment1 and TylerComment2, which the timeline plays at times 218 and
		// 783.
		for (int i = 1; i <= 2; i++) {
			snd.AddLevelClip("TylerComment" + i, "Audio/Voices/EnemyTyler/LevelIntro" + i);
		}

		snd.AddLevelClip("CopComment", "Audio/Voices/PoliceOfficers/Area4Intro");
		snd.AddLevelClip("CockpitOpens", "Audio/Enemies/shogunendfight/CockpitOpens");

		audioSource = snd.GetEnemyAudioSource();
		introClip = Resources.Load<AudioClip>("Audio/Music/Area4Intro");

		// Centres the camera horizontally on world x 1015 scaled by myRes; e.g. myRes 2 and
		// screenWidth 640 give 2030 - 320 = 1710. The y target is not scaled by myRes.
		targetX = 1015 * gfx.myRes - gfx.screenWidth / 2;
		targetY = 367 - os.camHeight / 2;
		// Both easers start at the target value, so the camera holds still until DoOutro starts a
		// real ease.
		camEaseX = new Easing(targetX);
		camEaseY = new Easing(targetY);

		// One emoticon is reused for all three spoken lines; the timeline swaps its portrait
		// between speakers.
		emoticon = new Emoticon(main, os.hud.GetPortrait("Tyler"), 2);

		marlo = new SpriteObject(main, "Marlo", frames[0], 1020, 416, null, "Enemies2");
		copSuitcase = new SpriteObject(main, "copSuitcase", frames[13], 987, 416, null, "Enemies2");
		copRifle1 = new SpriteObject(main, "coprifle1", copFrames[0], 860, 416, null, "Enemies2", 1);
		copRifle2 = new SpriteObject(main, "coprifle2", copFrames[0], 896, 416, null, "Enemies2", -1);
		copCar = new SpriteObject(main, "copCar", frames[17], 850, 416, null, "Enemies2");
		no1Pistol = new SpriteObject(main, "no1Pistol", no1PistolFrames[0], 1173, 416, null, "Enemies2");
		// Starts on frame 22, the first frame of the shotgun figure's idle loop.
		no1Shotgun = new SpriteObject(main, "no1Shotgun", no1ShotgunFrames[22], 1070, 416, null, "Level", 0, -1f);
		limo = new SpriteObject(main, "limo", frames[18], 1083, 416, null, "Level", 1);
		limoDoor = new SpriteObject(main, "limoCar", frames[19], 1168, 412, null, "Level", 2);
		sister1 = new SpriteObject(main, "sister1", frames[26], 1199, 416, null, "Enemies2", 1);
		sister2 = new SpriteObject(main, "sister2", frames[29], 1225, 416, null, "Enemies2");

		// The crates and cops are only constructed here, not added to the level; Finish or the
		// skip path passes them to AddLevelObject so they take part in play only after the
		// cutscene.
		carCrates = new CarCrate[] {
			new CarCrate(main, 1028, 416, 20, 5, 0, "run"),
			new CarCrate(main, 1160, 416, 20, 0, 0, "run")
		};

		cops = new EnemyHide[] {
			new EnemyHide(main, 1073, 416, 1, 3, null, 0, 0, 0, true, true, false, 7, 800, 304, 880, 112, 0, 0, null, false, false, false, 0, false, "Area4/CopAttack1", 20),
			new EnemyHide(main, 1207, 416, 29, 0, "aug", 20, 0, 0, true, true, false, 7, 938, 304, 960, 112, 0, 0, null, false, false, false, 1, false, "Area4/CopAttack2", 80)
		};
	}

	public override void Kill() {
		// Sends thunderstart, pairing with the thunderstop sent when the cutscene starts.
		os.EventCallPlayObjects("thunderstart");

		if (emoticon != null) {
			emoticon.Kill();
			emoticon = null;
		}

		marlo.Kill();
		marlo = null;
		copSuitcase.Kill();
		copSuitcase = null;
		copRifle1.Kill();
		copRifle1 = null;
		copRifle2.Kill();
		copRifle2 = null;
		copCar.Kill();
		copCar = null;
		no1Pistol.Kill();
		no1Pistol = null;
		no1Shotgun.Kill();
		no1Shotgun = null;
		limo.Kill();
		limo = null;
		limoDoor.Kill();
		limoDoor = null;
		sister1.Kill();
		sister1 = null;
		sister2.Kill();
		sister2 = null;

		frames = null;
		no1PistolFrames = null;
		no1ShotgunFrames = null;
		copFrames = null;
		copFramesB = null;

		introClip = null;
		snd.ReturnEnemyLoop(audioSource, true);
		audioSource = null;

		// If the arrays were already handed to the level, they are null here, so those objects
		// survive; only objects never handed over are killed.
		if (carCrates != null) {
			for (int i = 0; i < carCrates.Length; i++) {
				carCrates[i].Kill();
			}
			carCrates = null;
		}

		if (cops != null) {
			for (int i = 0; i < cops.Length; i++) {
				cops[i].Kill();
			}
			cops = null;
		}

		base.Kill();
		// Cleared after base.Kill so FrameEvent and Finish report the cutscene as ended.
		isOK = false;
	}

	public override bool FrameEvent() {
		int i;

		if (delayTimer > 0) {
			if (delayTimer == 60) {
				// The flag is set on the first run below, so later runs take this path: objects
				// are added to the level and the arrays nulled so that Kill does not destroy them.
				if (os.levelPersistentFlags.Contains("levelIntro")) {
					isOK = false;

					if (carCrates != null) {
						for (i = 0; i < carCrates.Length; i++) {
							os.AddLevelObject(carCrates[i]);
						}
						carCrates = null;
					}

					if (cops != null) {
						for (i = 0; i < cops.Length; i++) {
							os.AddLevelObject(cops[i]);
						}
						cops = null;
					}

					Kill();
					return false;
				}

				// First-run setup: the flag is set before anything plays, so a later restart of
				// the level skips the cutscene.
				os.EventCallPlayObjects("thunderstop");
				os.levelPersistentFlags.Add("levelIntro");
				main.gameValues.introPlayed = true;
				os.ResetPlayersKeys();
				os.PauseGame(this);
				os.objectMoveCam = true;
				main.GetBlackbars().ShowBars();
				main.GetFade().InstantFadeIn();
				// Snaps the camera to the target immediately, matching the easers' starting value
				// so nothing jumps on the first timeline frame.
				os.camX = targetX;
				os.camY = targetY;
			}

			// 30 frames into the pre-roll, the music starts on its own source routed to the music
			// mixer group, separate from audioSource, which carries the voices.
			if (delayTimer == 30) {
				introSource = snd.GetEnemyAudioSource();
				introSource.clip = introClip;
				introSource.outputAudioMixerGroup = snd.musicGroup;
				introSource.Play();
			}

			delayTimer--;

			// Returns early during the pre-roll, so none of the timeline or loops below run until
			// delayTimer reaches 0.
			return isOK;
		}

		time++;

		// Keeps the level music paused for the first 29 timeline frames; Finish resumes it.
		if (time < 30 && snd.IsMusicPlaying()) {
			snd.PauseMusic();
		}

		// Main timeline in frames. Clip length × 60 converts seconds to frames, so a 2.5 s clip
		// keeps its subtitle up for 150 frames.
		switch (time) {
			case 1:
				main.GetFade().FadeOut(null, 60, 0);
				break;
			case 200:
				SetMarloAnim("idle");
				break;
			case 218:
				audioSource.PlayOneShot(snd.levelClips["TylerComment1"]);
				emoticon.Start("!", marlo.sprite, 0f, -50f, (int) (snd.levelClips["TylerComment1"].length * 60), main.gameText.GetSubtitle("intro4-1Tyler1"));
				emoticon.SetPos();
				break;
			case 318:
				SetMarloAnim("look");
				break;
			case 480:
				SetMarloAnim("stomp");
				break;
			case 680:
				SetMarloAnim("idle");
				break;
			case 698:
				audioSource.PlayOneShot(snd.levelClips["CopComment"]);
				emoticon.SetPortrait("1_3");
				emoticon.Start("!", copSuitcase.sprite, 4f, -38f, (int) (snd.levelClips["CopComment"].length * 60), main.gameText.GetSubtitle("intro4-1Cop1"));
				emoticon.SetPos();
				break;
			case 783:
				audioSource.PlayOneShot(snd.levelClips["TylerComment2"]);
				emoticon.SetPortrait("Tyler");
				emoticon.Start("!", marlo.sprite, 0f, -50f, (int) (snd.levelClips["TylerComment2"].length * 60), main.gameText.GetSubtitle("intro4-1Tyler2"));
				emoticon.SetPos();
				break;
			// The limo door steps through frames 20–23 at 10-frame intervals, with Marlo's frames
			// interleaved one frame after each door step.
			case 1045:
				limoDoor.SetSprite(frames[20]);
				audioSource.PlayOneShot(snd.levelClips["CockpitOpens"]);
				break;
			case 1055:
				limoDoor.SetSprite(frames[21]);
				break;
			case 1056:
				marlo.SetSprite(frames[4]);
				break;
			case 1065:
				limoDoor.SetSprite(frames[22]);
				break;
			case 1066:
				marlo.SetSprite(frames[5]);
				break;
			case 1075:
				limoDoor.SetSprite(frames[23]);
				break;
			case 1076:
				marlo.SetSprite(frames[6]);
				break;
			case 1086:
				marlo.SetSprite(frames[24]);
				break;
			case 1096:
				marlo.SetSprite(frames[25]);
				break;
			case 1106:
				SetMarloAnim("walk");
				break;
			case 1136:
				shotgunAnimState = "turn";
				shotgunAnimTime = 0;
				break;
			case 1215:
				// The timeline ends here, and control of the camera passes to the outro easing in
				// DoOutro.
				StartOutro();
				break;
		}

		// Background loops run off time modulo a period, independent of the timeline. For the
		// suitcase cop, time 282 gives 282 % 281 = 1 and restores frame 13, restarting its cycle.
		switch (time % 281) {
			case 1:
				copSuitcase.SetSprite(frames[13]);
				break;
			case 181:
				copSuitcase.SetSprite(frames[14]);
				break;
			case 191:
				copSuitcase.SetSprite(frames[15]);
				break;
			case 201:
				copSuitcase.SetSprite(frames[16]);
				break;
			case 261:
				copSuitcase.SetSprite(frames[15]);
				break;
			case 271:
				copSuitcase.SetSprite(frames[14]);
				break;
		}

		// Both rifle cops share a 180-frame period but use different offsets and frame sets, so
		// they do not move in step.
		switch (time % 180) {
			case 1:
				copRifle1.SetSprite(copFramesB[0]);
				break;
			case 60:
				copRifle1.SetSprite(copFramesB[1]);
				break;
			case 70:
				copRifle1.SetSprite(copFramesB[2]);
				break;
			case 120:
				copRifle1.SetSprite(copFramesB[1]);
				break;
			case 130:
				copRifle1.SetSprite(copFramesB[0]);
				break;
			case 140:
				copRifle1.SetSprite(copFramesB[3]);
				break;
		}

		switch (time % 180) {
			case 1:
				copRifle2.SetSprite(copFrames[2]);
				break;
			case 51:
				copRifle2.SetSprite(copFrames[1]);
				break;
			case 61:
				copRifle2.SetSprite(copFrames[0]);
				break;
			case 71:
				copRifle2.SetSprite(copFrames[3]);
				break;
			case 111:
				copRifle2.SetSprite(copFrames[0]);
				break;
			case 170:
				copRifle2.SetSprite(copFrames[1]);
				break;
		}

		switch (time % 300) {
			case 1:
				no1Pistol.SetSprite(no1PistolFrames[0]);
				break;
			case 181:
				no1Pistol.SetSprite(no1PistolFrames[1]);
				break;
			case 190:
				no1Pistol.SetSprite(no1PistolFrames[2]);
				break;
			case 199:
				no1Pistol.SetSprite(no1PistolFrames[3]);
				break;
			case 282:
				no1Pistol.SetSprite(no1PistolFrames[2]);
				break;
			case 291:
				no1Pistol.SetSprite(no1PistolFrames[1]);
				break;
		}

		// Sister1's 923-frame cycle makes several blinks, and each pair ends back on frame 26, so
		// the sprite rests on its starting frame between them.
		switch (time % 923) {
			case 180:
				sister1.SetSprite(frames[27]);
				break;
			case 189:
				sister1.SetSprite(frames[28]);
				break;
			case 241:
				sister1.SetSprite(frames[27]);
				break;
			case 250:
				sister1.SetSprite(frames[26]);
				break;
			case 360:
				sister1.SetSprite(frames[27]);
				break;
			case 369:
				sister1.SetSprite(frames[28]);
				break;
			case 474:
				sister1.SetSprite(frames[27]);
				break;
			case 483:
				sister1.SetSprite(frames[26]);
				break;
			case 684:
				sister1.SetSprite(frames[27]);
				break;
			case 693:
				sister1.SetSprite(frames[28]);
				break;
			case 714:
				sister1.SetSprite(frames[27]);
				break;
			case 723:
				sister1.SetSprite(frames[26]);
				break;
		}

		switch (time % 180) {
			case 77:
				sister2.SetSprite(frames[30]);
				break;
			case 87:
				sister2.SetSprite(frames[31]);
				break;
			case 97:
				sister2.SetSprite(frames[32]);
				break;
			case 137:
				sister2.SetSprite(frames[29]);
				break;
		}

		// The shotgun figure idles until the timeline sets "turn" at time 1136. It then faces
		// direction 1, switches to frame 16 at step 9, and enters "walk" at step 18.
		switch (shotgunAnimState) {
			case "idle":
				shotgunAnimTime++;
				switch (shotgunAnimTime) {
					case 1:
						no1Shotgun.SetSprite(no1ShotgunFrames[22]);
						break;
					case 181:
						no1Shotgun.SetSprite(no1ShotgunFrames[23]);
						break;
					case 191:
						no1Shotgun.SetSprite(no1ShotgunFrames[24]);
						break;
					case 201:
						no1Shotgun.SetSprite(no1ShotgunFrames[25]);
						break;
					case 282:
						no1Shotgun.SetSprite(no1ShotgunFrames[24]);
						break;
					case 292:
						no1Shotgun.SetSprite(no1ShotgunFrames[23]);
						break;
					case 302:
						no1Shotgun.SetSprite(no1ShotgunFrames[22]);
						break;
					case 480:
						// Resetting to 0 makes the next frame step 1, restarting the idle cycle
						// every 480 frames.
						shotgunAnimTime = 0;
						break;
				}
				break;
			case "turn":
				shotgunAnimTime++;
				switch (shotgunAnimTime) {
					case 1:
						no1Shotgun.SetDir(1);
						break;
					case 9:
						no1Shotgun.SetSprite(no1ShotgunFrames[16]);
						break;
					case 18:
						shotgunAnimState = "walk";
						shotgunAnimTime = 0;
						break;
				}
				break;
			case "walk":
				shotgunAnimTime++;
				switch (shotgunAnimTime) {
					case 1:
						no1Shotgun.SetSprite(no1ShotgunFrames[0]);
						break;
					case 11:
						no1Shotgun.SetSprite(no1ShotgunFrames[1]);
						break;
					case 21:
						no1Shotgun.SetSprite(no1ShotgunFrames[2]);
						break;
					case 31:
						no1Shotgun.SetSprite(no1ShotgunFrames[3]);
						break;
					case 41:
						no1Shotgun.SetSprite(no1ShotgunFrames[4]);
						break;
					case 51:
						no1Shotgun.SetSprite(no1ShotgunFrames[5]);
						break;
					case 61:
						shotgunAnimTime = 0;
						break;
				}
				// Advances 0.7 units per frame while walking; this is the same speed as Marlo
				// below, so the two move together.
				no1Shotgun.SetPosX(no1Shotgun.x + 0.7f);
				break;
		}

		// animTime is incremented before the switch. When SetMarloAnim runs in the timeline above,
		// the new state's step 1 fires on that same frame. "idle" has no case and simply holds the
		// frame SetMarloAnim set.
		animTime++;
		switch (animState) {
			case "stomp":
				switch (animTime) {
					case 1:
						marlo.SetSprite(frames[0]);
						break;
					case 11:
						marlo.SetSprite(frames[3]);
						break;
					case 21:
						marlo.SetSprite(frames[2]);
						break;
					case 31:
						marlo.SetSprite(frames[0]);
						break;
					case 41:
						marlo.SetSprite(frames[1]);
						break;
					case 50:
						animTime = 0;
						break;
				}
				break;
			case "look":
				// "look" has no step-1 case because SetMarloAnim already shows frame 4; at step 77
				// it returns to idle by itself.
				switch (animTime) {
					case 11:
						marlo.SetSprite(frames[5]);
						break;
					case 21:
						marlo.SetSprite(frames[6]);
						break;
					case 57:
						marlo.SetSprite(frames[5]);
						break;
					case 61:
						marlo.SetSprite(frames[4]);
						break;
					case 77:
						SetMarloAnim("idle");
						break;
				}
				break;
			case "walk":
				switch (animTime) {
					case 1:
						marlo.SetSprite(frames[7]);
						break;
					case 11:
						marlo.SetSprite(frames[8]);
						break;
					case 21:
						marlo.SetSprite(frames[9]);
						break;
					case 31:
						marlo.SetSprite(frames[10]);
						break;
					case 41:
						marlo.SetSprite(frames[11]);
						break;
					case 51:
						marlo.SetSprite(frames[12]);
						break;
					case 60:
						animTime = 0;
						break;
				}
				break;
		}

		// Marlo walks right only after the walk state starts at time 1106.
		if (time > 1106) {
			marlo.SetPosX(marlo.x + 0.7f);
		}

		// The camera follows the easers every frame; before the outro they return the fixed
		// target.
		os.camX = camEaseX.FrameEvent();
		os.camY = camEaseY.FrameEvent();

		base.FrameEvent();

		return isOK;
	}

	public override void DoOutro() {
		base.DoOutro();

		// On the first outro frame, the camera eases from its current position to camPos over 240
		// frames. At 241, Finish runs and the method returns, so the volume below is not touched
		// again.
		switch (outroTime) {
			case 1:
				camEaseX.Start(os.camX, (int) camPos.x, 240);
				camEaseY.Start(os.camY, (int) camPos.y, 240);
				break;
			case 241:
				Finish();
				return;
		}

		// The end value is refreshed every frame, so the ease tracks camPos if it changes during
		// the outro.
		camEaseX.UpdateEndValue(camPos.x);
		camEaseY.UpdateEndValue(camPos.y);
		// Fades the voice source linearly: outroTime 120 gives 0.5 and 240 gives 0.
		audioSource.volume = (240 - outroTime) / 240f;
	}

	public override void Finish() {
		base.Finish();

		// Hands the held objects to the level and nulls the arrays, so the Kill call at the end
		// leaves them alive.
		if (carCrates != null) {
			for (int i = 0; i < carCrates.Length; i++) {
				os.AddLevelObject(carCrates[i]);
			}
			carCrates = null;
		}

		if (cops != null) {
			for (int i = 0; i < cops.Length; i++) {
				os.AddLevelObject(cops[i]);
			}
			cops = null;
		}

		snd.ResumeMusic();

		// When skipped, the bars vanish at once; otherwise they fade over 30 frames.
		if (skip) {
			main.GetBlackbars().HideBars();
		} else {
			main.GetBlackbars().FadeOut(null, 30);
		}

		os.objectMoveCam = false;
		// objectMoveCam is cleared first, so InstantCam snaps the camera back under normal
		// control.
		os.InstantCam();
		isOK = false;
		Kill();
	}

	/// <summary>
	/// Switches Marlo's state and restarts its frame count. "idle" and "look" set their first frame
	/// here, while "stomp" and "walk" set theirs at step 1 in FrameEvent.
	/// </summary>
	private void SetMarloAnim(string inAnim) {
		animState = inAnim;
		animTime = 0;

		switch (inAnim) {
			case "idle":
				marlo.SetSprite(frames[1]);
				break;
			case "look":
				marlo.SetSprite(frames[4]);
				break;
		}
	}
}
