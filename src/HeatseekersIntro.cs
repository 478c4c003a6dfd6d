/*
 * Plays a scripted level-intro cutscene one tick per FrameEvent call. The constructor loads sprite
 * sets and audio clips, builds the characters, vehicles and their child wheels at fixed level
 * positions, and points the camera easings at a fixed target. FrameEvent first spends a 60-tick
 * delay that either skips the intro (if the level flag is already set) or pauses the game, places
 * the camera and starts the intro music. It then runs looping per-object animations keyed by
 * strings in animState and a master timeline keyed by time. At tick 2159 StartOutro hands over to
 * DoOutro, which eases the camera back over 180 ticks and then calls Finish, and Finish calls
 * Kill.
 */
using UnityEngine;

public class HeatseekersIntro : CineMaticBase {
	/// <summary>
	/// Jagged array of sprite sets; SetSprite picks the set through animSpriteArray[id] and then
	/// the frame index within it.
	/// </summary>
	Sprite[][] frames;

	SpriteObject[] objects;
	/// <summary>
	/// Child sprites parented to vehicle bodies; entries 0–3 belong to car1, 4–6 to bike1..bike3
	/// and 7–10 to car2, so bike object index i (3, 4, 5) maps to wheels[i+1].
	/// </summary>
	SpriteObject[] wheels;
	/// <summary>
	/// Parallel to animTime and animSpriteArray; all three hold 8 entries, so only objects 0–7
	/// (dean through car2) run the per-tick animation loop, while bag and bike are moved directly.
	/// </summary>
	string[] animState;
	int[] animTime;
	int[] animSpriteArray;
	/// <summary>
	/// Added to the bike's Y each tick; stepped 3, 5, 3, 2, 1, 0 between ticks 1765 and 1810 so the
	/// bike dips when Dean lands on it and then settles.
	/// </summary>
	int bikeYOffset = 0;
	
	/// <summary>
	/// Reused: from tick 1590 they drive the thrown bag, and from 1740 they are restarted to drive
	/// Dean's jump.
	/// </summary>
	Easing easeX;
	Easing easeY;

	Emoticon emoticon;
	Emoticon emoticon2;

	AudioClip introClip;
	AudioSource audioSource;
	AudioSource bikeSource;

	/// <summary>
	/// Counts down 60 ticks before the timeline starts; setup runs at 60 and the intro music starts
	/// at 30.
	/// </summary>
	int delayTimer = 60;

	/// <summary>
	/// Indices into objects and, for values below 8, into the parallel animation arrays.
	/// </summary>
	const int dean = 0;
	const int zoey = 1;
	const int car1 = 2;
	const int bike1 = 3;
	const int bike2 = 4;
	const int bike3 = 5;
	const int dude = 6;
	const int car2 = 7;
	const int bag = 8;
	const int bike = 9;

	int targetX, targetY;

	FireArea fire;

	public HeatseekersIntro(Main inMain) : base (inMain) {
		frames = new Sprite[7][];

		frames[0] = gfx.GetLevelGfx("LevelObjects/Anims/area3Intro");
		frames[1] = gfx.GetLevelGfx("Enemies/Enemy26");
		frames[2] = gfx.GetLevelGfx("Enemies/Enemy26_2");
		frames[3] = gfx.GetLevelGfx("Enemies/Enemy19");
		frames[4] = gfx.GetLevelGfx("Enemies/Enemy15");
		frames[6] = gfx.GetEffectFrames(36,37,38,39,40,41,42,43,44,45);


		for (int i = 1; i <= 4; i++) {
			snd.AddLevelClip("DeanComment" + i, "Audio/Voices/EnemyDean/LevelIntro" + i);
		}
		for (int i = 1; i <= 3; i++) {
			snd.AddLevelClip("ZoeyComment" + i, "Audio/Voices/EnemyDean/ZoeyLevelIntro" + i);
		}
		snd.AddLevelClip("BagImpact", "Audio/Voices/EnemyDean/BagImpact");
		
		snd.AddLevelClip("DeanLand", "Audio/Enemies/Dean/Landing");
		snd.AddLevelClip("DeanThrottle", "Audio/Enemies/Dean/DeanThrottle");
		snd.AddLevelClip("DeanThrottleIntro", "Audio/Enemies/Dean/DeanThrottleIntro");
		snd.AddLevelClip("DeanAttack", "Audio/Enemies/Dean/DeanAttack");

		snd.AddLevelClip("BikeIdle","Audio/Enemies/Dean/ChopperIdle");
		snd.AddLevelClip("HBikeIdle", "Audio/Enemies/Vehicles/Harley_Idle");
		snd.AddLevelClip("GrasshopperAccelerate", "Audio/Enemies/Vehicles/grasshopper_accelerating");
		snd.AddLevelClip("HBikeAccelerate", "Audio/Enemies/Vehicles/Harley_Accelerating");
		
		introClip = Resources.Load<AudioClip>("Audio/Music/Area3Intro");
		audioSource = snd.GetEnemyAudioSource();

		// Camera X is scaled by gfx.myRes while Y is not; for example, with myRes 2 and
		// screenWidth 1280 the target is 1780 - 640 = 1140.
		targetX = (890*gfx.myRes)-gfx.screenWidth/2;
		targetY = 306 - os.camHeight/2;

		// Both easings start at the target, so the camera holds still until DoOutro restarts them.
		camEaseX = new Easing(targetX);
		camEaseY = new Easing(targetY);
		easeX = new Easing(0);
		easeY = new Easing(0);

		emoticon = new Emoticon(main, os.hud.GetPortrait("Dean"), 2);
		emoticon2 = new Emoticon(main, os.hud.GetPortrait("Zoe"), 2);

		objects = new SpriteObject[10];
		animState = new string[8];
		animTime = new int[8];
		animSpriteArray = new int[8];

		wheels = new SpriteObject[11];




		objects[dean] = new SpriteObject(main, "Dean", null, 918, 304, null, "Enemies2", 100);
		animSpriteArray[dean] = 0;
		animState[dean] = "deanIdle1";
		// Frame 12 of set 0 is the first frame of deanIdle1, so the opening state and sprite
		// agree.
		SetSprite(dean, 12);


		// Placed at 0,0 because it is reparented to the bike below and given a local offset there.
		objects[zoey] = new SpriteObject(main, "Zoey", null, 0, 0, null, "Enemies2", 80);
		animSpriteArray[zoey] = 0;
		animState[zoey] = "zoeyIdle";
		SetSprite(zoey, 25);

		objects[car1] = new SpriteObject(main, "Car1", null, 0, 0, null, "Enemies2", 50);
		animSpriteArray[car1] = 1;
		animState[car1] = "carRevv";
		SetSprite(car1, 0);
		objects[car1].SetPos(640+29+29.5f, 384-16);

		// All four car1 wheels take frames from set 1 and are positioned in car1's local space
		// once parented.
		wheels[0] = new SpriteObject(main, "Car1WA", frames[1][8], 0, 0, null, "Enemies2", 51);
		wheels[0].SetParent(objects[car1].GetTransform(), false);
		wheels[0].SetPos(-26.5f, -10);
		wheels[1] = new SpriteObject(main, "Car1WB", frames[1][9], 0, 0, null, "Enemies2", 51);
		wheels[1].SetParent(objects[car1].GetTransform(), false);
		wheels[1].SetPos(35.5f, -9);
		wheels[2] = new SpriteObject(main, "Car1WC", frames[1][7], 0, 0, null, "Enemies2", 49);
		wheels[2].SetParent(objects[car1].GetTransform(), false);
		wheels[2].SetPos(32, -9);
		wheels[3] = new SpriteObject(main, "Car1WD", frames[1][7], 0, 0, null, "Enemies2", 49);
		wheels[3].SetParent(objects[car1].GetTransform(), false);
		wheels[3].SetPos(-19, -9);

		objects[bike1] = new SpriteObject(main, "Bike1", null, 817, 368, null, "Enemies2", 40);
		animSpriteArray[bike1] = 3;
		animState[bike1] = "bikeIdle";
		SetSprite(bike1, 0);
		wheels[4] = new SpriteObject(main, "Bike1W", frames[3][7], 0, 0, null, "Enemies2", 39);
		wheels[4].SetParent(objects[bike1].GetTransform(), false);
		wheels[4].SetPos(-34, -9);

		// The extra -1 argument pairs with the SetDir(1, false) call at tick 2086, when this bike
		// turns to leave.
		objects[bike2] = new SpriteObject(main, "Bike2", null, 1050, 368, null, "Enemies2", 30, -1);
		animSpriteArray[bike2] = 3;
		animState[bike2]  = "bikeRevv";
		SetSprite(bike2, 4);
		// Built with a trailing false and only switched on by SetActive(true) at tick 2086; car2's
		// wheels are handled the same way at 2159.
		wheels[5] = new SpriteObject(main, "Bike2W", frames[3][7], 0, 0, null, "Enemies2", 29, -1, 1, false);
		wheels[5].SetParent(objects[bike2].GetTransform(), false);
		wheels[5].SetPos(-34, -9);

		objects[bike3] = new SpriteObject(main, "Bike3", null, 1128, 368, null, "Enemies2", 20);
		animSpriteArray[bike3] = 3;
		animState[bike3] = "bikeIdle";
		SetSprite(bike3, 0);
		wheels[6] = new SpriteObject(main, "Bike3W", frames[3][7], 0, 0, null, "Enemies2", 19);
		wheels[6].SetParent(objects[bike3].GetTransform(), false);
		wheels[6].SetPos(-34, -9);
		
		
		// Sits on the "Level" layer; its carRun smoke passes "Level" and 2 explicitly to match.
		objects[car2] = new SpriteObject(main, "Car2", null, 0, 0, null, "Level", 0);
		animSpriteArray[car2] = 2;
		animState[car2] = "carIdle";
		SetSprite(car2, 1);
		objects[car2].SetPos(640 + 90 + 31.5f, 384-16);

		wheels[7] = new SpriteObject(main, "Car2WA", frames[1][8], 0, 0, null, "Level", 1, 1, 1, false);
		wheels[7].SetParent(objects[car2].GetTransform(), false);
		wheels[7].SetPos(-26.5f, -10);
		wheels[8] = new SpriteObject(main, "Car2WB", frames[1][9], 0, 0, null, "Level", 1, 1, 1, false);
		wheels[8].SetParent(objects[car2].GetTransform(), false);
		wheels[8].SetPos(35.5f, -9);
		wheels[9] = new SpriteObject(main, "Car2WC", frames[1][7], 0, 0, null, "Level", -1, 1, 1, false);
		wheels[9].SetParent(objects[car2].GetTransform(), false);
		wheels[9].SetPos(32, -9);
		wheels[10] = new SpriteObject(main, "Car2WD", frames[1][7], 0, 0, null, "Level", -1, 1, 1, false);
		wheels[10].SetParent(objects[car2].GetTransform(), false);
		wheels[10].SetPos(-19, -9);
		
		objects[dude] = new SpriteObject(main, "Dude", null, 1008, 368, null, "Enemies2", 10, -1);
		animSpriteArray[dude] = 4;
		animState[dude] = "dude";
		SetSprite(dude, 22);



		// Uses a fixed frame from set 0 rather than an animation state; its Y is recomputed every
		// tick in FrameEvent.
		objects[bike] = new SpriteObject(main, "Bike", frames[0][33], 828, 361, null, "Enemies2", 70);
		
		objects[zoey].SetParent(objects[bike].GetTransform(), false);
		objects[zoey].SetPos(26, -50);


		objects[bag] = new SpriteObject(main, "Bag", frames[0][32], 907, 304, null, "Enemies2", 90);

		// Created here but registered with os only on the first delay tick, and only if the intro
		// is not skipped.
		fire = new FireArea(main, 960, 368, 1);
	}

	/// <summary>
	/// Each group is null-checked and then nulled, so the second call is harmless when Kill is
	/// reached from both the skip path and Finish. The loops assume every slot in objects and
	/// wheels was filled by the constructor.
	/// </summary>
	public override void Kill() {
		if (emoticon != null) {
			emoticon.Kill();
			emoticon = null;
		}
		if (emoticon2 != null) {
			emoticon2.Kill();
			emoticon2 = null;
		}
		if (fire != null) {
			fire.Kill();
			fire = null;
		}

		if (objects != null) {
			for (int i = 0; i < objects.Length; i++) {
				objects[i].Kill();
			}
			objects = null;
		}
		if (wheels != null) {
			for (int i = 0; i < wheels.Length; i++) {
				wheels[i].Kill();
			}
			wheels = null;
		}
		
		snd.ReturnEnemyLoop(audioSource, true);
		audioSource = null;
		if (bikeSource != null) {
			snd.ReturnEnemyLoop(bikeSource, true);
			bikeSource = null;
		}

		frames = null;
		introClip = null;

		base.Kill();

		isOK = false;
	}

	public override bool FrameEvent() {
		// While the delay runs, time does not advance, so the tick after the 60 delay ticks is
		// time 1.
		if (delayTimer > 0) {
			if (delayTimer == 60) {
				// A flag already present means the intro ran before in this level, so it is torn
				// down at once and false is returned.
				if (os.levelPersistentFlags.Contains("levelIntro")) {
					isOK = false;
					Kill();
					return false;
				}
				// Setting the flag here makes any later construction of this intro take the skip
				// branch above.
				os.levelPersistentFlags.Add("levelIntro");
				main.gameValues.introPlayed = true;
				os.ResetPlayersKeys();
				os.PauseGame(this, false);
				os.objectMoveCam = true;
				main.GetBlackbars().ShowBars();
				main.GetFade().InstantFadeIn();

				if (fire != null)
					os.AddLevelObject(fire);

				// The camera jumps straight to the target, matching where camEaseX and camEaseY
				// already sit.
				os.camX = targetX;
				os.camY = targetY;
			}
			if (delayTimer == 30) {
				// introSource is a base-class member; the clip goes through the music mixer group
				// rather than the effects group.
				introSource = snd.GetEnemyAudioSource();
				introSource.clip = introClip;
				introSource.outputAudioMixerGroup = snd.musicGroup;
				introSource.Play();
			}
			delayTimer--;
			return isOK;
		} else
			time++;

		// animTime is incremented before the switch, so a state entered through SetAnim (which
		// zeroes it) sees 1 on its first tick. Resetting to 0 at the end makes the next tick 1
		// again; deanIdle1 therefore shows frames 12, 13, 14 for 10 ticks each in a 30-tick loop.
		for (int i = 0; i < animState.Length; i++) {
			animTime[i]++;
			switch (animState[i]) {
				case "none":
					break;
				case "deanIdle1":
					switch (animTime[i]) {
						case 1:
							SetSprite(i, 12);
							break;
						case 11:
							SetSprite(i, 13);
							break;
						case 21:
							SetSprite(i, 14);
							break;
						case 31:
							animTime[i] = 0;
							break;
					}
					break;
				case "deanIdle2":
					switch (animTime[i]) {
						case 1:
							SetSprite(i, 0);
							break;
						case 11:
							SetSprite(i, 1);
							break;
						case 21:
							SetSprite(i, 2);
							break;
						case 31:
							SetSprite(i, 3);
							break;
						case 41:
							SetSprite(i, 2);
							break;
						case 51:
							SetSprite(i, 1);
							break;
						// Resetting at 60 rather than 61 makes this a 60-tick cycle in which the
						// final frame 1 holds for 9 ticks.
						case 60:
							animTime[i] = 0;
							break;
					}
					break;
				case "deanIdle3":
					switch (animTime[i]) {
						case 1:
							SetSprite(i, 5);
							break;
						case 61:
							SetSprite(i, 6);
							break;
						case 71:
							SetSprite(i, 7);
							break;
						// Frame 7 is held for 100 ticks (71–170), making this a 180-tick cycle.
						case 171:
							SetSprite(i, 6);
							break;
						case 180:
							animTime[i] = 0;
							break;
					}
					break;
				case "zoeyIdle":
					// An 848-tick cycle holding frame 25 with three gesture runs through frames
					// 26–29 and back, starting at ticks 271, 420 and 769.
					switch (animTime[i]) {
						case 1:
						case 351:
						case 500:
							SetSprite(i, 25);
							break;
						case 271:
						case 420:
						case 769:
							SetSprite(i, 26);
							break;
						case 281:
						case 430:
						case 779:
							SetSprite(i, 27);
							break;
						case 291:
						case 440:
						case 789:
							SetSprite(i, 28);
							break;
						case 301:
						case 450:
						case 799:
							SetSprite(i, 29);
							break;
						case 321:
						case 470:
						case 818:
							SetSprite(i, 28);
							break;
						case 331:
						case 480:
						case 828:
							SetSprite(i, 27);
							break;
						case 341:
						case 490:
						case 838:
							SetSprite(i, 26);
							break;
						case 848:
							animTime[i] = 0;
							break;
					}
					break;
				case "bikeIdle":
					switch(animTime[i]){
						case 1:
							// A smoke puff behind the bike every 9 ticks.
							os.effects.AddEffect ("smoke2", 5, objects [i].x - 53, objects [i].y - 16, -0.75f, 0);
							break;
						case 9:
							animTime[i] = 0;
							break;
					}
					break;
				case "bikeRevv":
					switch(animTime[i]){
					case 45:
						// The second argument is the bike's horizontal offset from the player
						// centre.
						snd.PlayLevelGameSound("HBikeIdle", objects[i].x - os.GetPlayerCenterX(), 1);
							break;
						// Three rev bursts at 54, 104 and 147 switch to frame 5, puff smoke every
						// 5 ticks and return to frame 4, inside a 240-tick loop.
						case 54:
						case 104:
						case 147:
							SetSprite (i, 5);
							break;
						case 55:
						case 60:
						case 65:
						case 70:
						case 105:
						case 110:
						case 115:
						case 120:
						case 148:
						case 153:
							// x +- 16 evaluates as x - 16.
							os.effects.AddEffect ("smoke2", 4, objects [i].x +- 16, objects [i].y - 30, -0.5f, -0.5f, -1);
							break;
						case 69:
						case 119:
						case 152:
							SetSprite (i, 4);
							break;
						case 240:
							animTime[i] = 0;
							break;
					
					}
					break;
				// Speed grows by 0.05 per tick and reaches the cap of 5 at tick 100. The wheel
				// offset animTime/2 % 2 gives 0, 1, 1, 0, 0, 1… so the wheel bobs one pixel every
				// two ticks. Indexing wheels[i+1] works only for the bike slots 3–5.
				case "bikeRun":
				if (animTime[i] == 1) {
					audioSource.PlayOneShot(snd.levelClips["HBikeAccelerate"]);
				}
				if(animTime[i] % 9 == 1)
						os.effects.AddEffect("burnout", 3, -35, 0, 0, 0, -1, objects[i].sprite);
					if (animTime [i] % 8 == 3)
						os.effects.AddEffect ("smoke2", 4, objects [i].x - 44, objects [i].y - 16, 0.2f, 0, 1);
					if(animTime[i] % 8 == 1)
						os.effects.AddEffect("smoke3", 4, objects[i].x - 44, objects[i].y - 9, 0.2f, -0.5f, Random.value > 0.5f ? 1 : -1);
					objects[i].SetPosX(objects[i].x + Mathf.Min(0.05f * animTime[i], 5));
					wheels[i+1].SetPos(-34, -9 - (animTime[i]/2 % 2));
					break;
				case "dude":
					switch (animTime[i]){
						case 1:
							SetSprite (i, 22);
							break;
						case 11:
							SetSprite (i, 23);
							break;
						case 21:
							SetSprite (i, 24);
							break;
						case 31:
							SetSprite (i, 25);
							break;
						case 41:
							SetSprite (i, 24);
							break;
						case 51:
							SetSprite (i, 23);
							break;
						case 60:
							animTime[i] = 0;
							break;
					}
					break;
				case "carRevv":
					switch(animTime[i]){
						case 1:
							os.effects.AddEffect ("smoke2", 5, objects [i].x - 22, objects [i].y - 24, -0.5f, -0.5f, 1);
							os.effects.AddEffect ("smoke2", 5, objects [i].x - 12, objects [i].y - 24, -0.5f, -0.5f, 1);
							break;
						case 9:
							animTime[i] = 0;
							break;
					}
					break;
				// Same scheme as bikeRun, with the speed capped at 4 (reached at tick 80), no
				// wheel bob, and smoke placed on the "Level" layer.
				case "carRun":
				if (animTime[i] == 1) {
					audioSource.PlayOneShot(snd.levelClips["GrasshopperAccelerate"]);
				}
				if(animTime[i] % 9 == 1)
						os.effects.AddEffect("burnout", 3, -29, 0, 0, 0, -1, objects[i].sprite);
					if (animTime [i] % 8 == 3)
						os.effects.AddEffect ("smoke2", 4, objects [i].x - 38, objects [i].y - 16, 0.2f, 0, 1, null, "Level", 2);
					if(animTime[i] % 8 == 1)
						os.effects.AddEffect("smoke3", 4, objects[i].x - 38, objects[i].y - 9, 0.2f, -0.5f, Random.value > 0.5f ? 1 : -1, null, "Level", 2);
					objects[i].SetPosX(objects[i].x + Mathf.Min(0.05f * animTime[i], 4));
					break;
			}
		}
		// A cosine of time/30 gives a one-pixel bob with a period of about 188 ticks, plus the
		// landing offset.
		objects[bike].SetPosY(361+Mathf.Cos(time/30f)+bikeYOffset);
		if (time > 2005) {
			// Speed rises linearly without a cap: 0.14 at tick 2006 and 0.7 at tick 2014.
			objects[bike].SetPosX(objects[bike].x + (0.07f * (time-2004)));
		}
		// For the first 29 ticks, any game music that is still playing is paused.
		if (time < 30 && snd.IsMusicPlaying()) {
			snd.PauseMusic(false);
		}

		// Each emoticon duration is the clip length in seconds times 60, treating 60 ticks as a
		// second; a 2.5 s clip shows for 150 ticks.
		switch (time) {		
			case 1:
				main.GetFade().FadeOut(null, 60);
				bikeSource = snd.StartEnemyLoop("BikeIdle", 0, "level");
				break;
			case 180:
				audioSource.PlayOneShot(snd.levelClips["DeanComment1"]);
				emoticon.Start("!", objects[dean].sprite, -4, -44, (int)(snd.levelClips["DeanComment1"].length * 60), main.gameText.GetSubtitle("intro3-1Dean1"));
				emoticon.SetPos();
				break;
			case 320:
				SetStillSprite(dean, 15);
				emoticon.posX = -3;
				emoticon.posY = -47;
				emoticon.SetPos();
				break;
			case 330:
				emoticon.posX = -2;
				emoticon.posY = -50;
				emoticon.SetPos();
				SetAnim(dean, "deanIdle2");
				break;
			case 420:
				SetStillSprite(dean, 4);
				break;
			case 430:
				SetAnim(dean, "deanIdle3");
				break;
			case 540:
				audioSource.PlayOneShot(snd.levelClips["ZoeyComment1"]);
				// Zoey is a child of the bike, so her bubble anchors to the bike sprite using her
				// local position plus 8.
				emoticon2.Start("!", objects[bike].sprite, objects[zoey].x + 8, objects[zoey].y,
					(int)(snd.levelClips["ZoeyComment1"].length * 60), main.gameText.GetSubtitle("intro3-1Zoey1"));
				emoticon2.SetPos();
				break;
			case 720:
				audioSource.PlayOneShot(snd.levelClips["DeanComment2"]);
				emoticon.Start("!", objects[dean].sprite, 0, -51, (int)(snd.levelClips["DeanComment2"].length * 60), main.gameText.GetSubtitle("intro3-1Dean2"));
				emoticon.SetPos();
				SetStillSprite(dean, 8);
				break;
			case 730:
				SetStillSprite(dean, 9);
				break;
			case 840:
				SetStillSprite(dean, 11);
				break;
			case 850:
				SetStillSprite(dean, 10);
				break;
			case 855:
				audioSource.PlayOneShot(snd.levelClips["ZoeyComment2"]);
				emoticon2.Start("!", objects[bike].sprite, objects [zoey].x + 8, objects [zoey].y,
					(int)(snd.levelClips["ZoeyComment2"].length * 60), main.gameText.GetSubtitle("intro3-1Zoey2"));
				emoticon2.SetPos();
				break;
			case 1120:
				SetStillSprite(dean, 11);
				break;
			case 1130:
				SetStillSprite(dean, 4);
				break;
			case 1140:
				audioSource.PlayOneShot(snd.levelClips["DeanComment3"]);
				emoticon.Start("!", objects[dean].sprite, -2, -50, (int)(snd.levelClips["DeanComment3"].length * 60), main.gameText.GetSubtitle("intro3-1Dean3"));
				emoticon.SetPos();
				SetAnim(dean, "deanIdle2");
				break;
			case 1260:
				audioSource.PlayOneShot(snd.levelClips["ZoeyComment3"]);
				emoticon2.Start("!", objects[bike].sprite, objects [zoey].x + 8, objects [zoey].y,
					(int)(snd.levelClips["ZoeyComment3"].length * 60), main.gameText.GetSubtitle("intro3-1Zoey3"));
				emoticon2.SetPos();
				break;
			case 1380:
				SetStillSprite(dean, 1);
				break;
			case 1450:
				SetStillSprite(dean, 16);
				break;
			case 1460:
				SetStillSprite(dean, 17);
				break;
			case 1470:
				SetStillSprite(dean, 18);
				// The bag is hidden while Dean holds it, shown again at 1590 for the throw, and
				// hidden at 1620 after the impact sound at 1610.
				objects[bag].SetActive(false);
				break;
			case 1500:
				audioSource.PlayOneShot(snd.levelClips["DeanComment4"]);
				emoticon.Start("!", objects[dean].sprite, -2, -49, (int)(snd.levelClips["DeanComment4"].length * 60), main.gameText.GetSubtitle("intro3-1Dean4"));
				emoticon.SetPos();
				break;
			case 1590:
				SetStillSprite(dean, 19);
				objects[bag].SetActive(true);
				// Over 30 ticks the bag travels from (899, 294) to (872, 331); positions are
				// applied further down in FrameEvent.
				easeX.Start(899, 872, 30, true);
				easeY.Start(294, 331, 30, false, true);
				break;
			case 1610:
				audioSource.PlayOneShot(snd.levelClips["BagImpact"]);
				break;
			case 1620:
				SetAnim(dean, "deanIdle2");
				SetStillSprite(zoey, 30);
				objects[bag].SetActive(false);
				break;
			case 1635:
				SetStillSprite(zoey, 31);
				break;
			case 1730:
				SetStillSprite(dean, 4);
				break;
			case 1740:
				SetStillSprite(dean, 20);
				// Dean leaps from his starting spot (918, 304) to (891, 350) over 25 ticks, before
				// being reparented at 1765.
				easeX.Start(918, 891, 25, true);
				easeY.Start(304, 350, 25, false, true);
				break;
			case 1762:
				SetStillSprite(dean, 21);
				break;
			case 1765:
				bikeYOffset = 3;
				SetStillSprite(dean, 23);
				// From here Dean is a bike child at local (76, -11), and easing output stops at
				// 1765 so it no longer overwrites this position.
				objects[dean].SetParent(objects[bike].GetTransform(), false);
				objects[dean].SetPos(76, -11);
				emoticon.posX = -23;
				emoticon.posY = -39;
				// Re-anchoring to the bike keeps Dean's bubble attached now that he rides it.
				emoticon.gameobject = objects[bike].sprite;
				emoticon.SetPos();
				audioSource.PlayOneShot(snd.levelClips["DeanLand"]);
				break;
			case 1770:
				bikeYOffset = 5;
				break;
			case 1775:
				SetStillSprite(dean, 24);
				break;
			case 1780:
				bikeYOffset = 3;
				break;
			case 1785:
				SetStillSprite(dean, 22);
				audioSource.PlayOneShot(snd.levelClips["DeanThrottleIntro"]);
				break;
			case 1790:
				bikeYOffset = 2;
				break;
			case 1795:
				SetStillSprite(dean, 24);
				break;
			case 1800:
				bikeYOffset = 1;
				break;
			case 1805:
				SetStillSprite(dean, 23);
				break;
			case 1810:
				bikeYOffset = 0;
				break;
			case 1920:
				SetStillSprite(dean, 24);
				// Music paused at the start is brought back at tick 1920 if nothing is playing.
				if (!snd.IsMusicPlaying()) {
					snd.ResumeMusic();
				}
				break;
			case 1925:
				SetStillSprite(dean, 22);
				break;
			case 1935:
				SetStillSprite(dean, 24);
				audioSource.PlayOneShot(snd.levelClips["DeanThrottle"]);
				break;
			case 1953:
				SetStillSprite(dean, 22);
				break;
			case 1963:
				SetStillSprite(dean, 24);
				break;
			case 1980:
				// Departures are staggered: bike3 at 1980, bike1 at 2040, bike2 turns at
				// 2075–2086, car1 at 2100 and car2 at 2159, which also starts the outro.
				SetAnim(bike3, "bikeRun");
				break;
			case 2005: 
				audioSource.PlayOneShot(snd.levelClips["DeanAttack"]);
				break;
			case 2010:
				SetStillSprite(dean, 22);
				break;
			case 2040:
				SetAnim(bike1, "bikeRun");
				break;
			case 2075:
				SetStillSprite(bike2, 3);
				break;
			case 2086:
				objects[bike2].SetDir(1, false);
				SetSprite(bike2, 0);
				SetAnim(bike2, "bikeRun");
				wheels[5].SetActive(true);
				break;
			case 2100:
				SetAnim(car1, "carRun");
				break;
			case 2159:
				SetSprite(car2, 0);
				SetAnim(car2, "carRun");
				wheels[7].SetActive(true);
				wheels[8].SetActive(true);
				wheels[9].SetActive(true);
				wheels[10].SetActive(true);
				StartOutro();
				break;
		}


		// From tick 1935, exhaust puffs every 10 ticks on ticks ending in 5. The second puff needs
		// time % 70 <= 40: for 1935 that is 45 (skipped) and for 1965 it is 5 (emitted).
		if (time >= 1935 && time % 10 == 5) {
			os.effects.AddEffect("smoke2", 4, objects[bike].x - 10, objects[bike].y - 36, -0.5f, -0.5f, 1);
			if (time % 70 <= 40){
				os.effects.AddEffect("smoke2", 4, objects[bike].x - 10, objects[bike].y - 26, -0.75f, 0, 1);
			}
		}

		if (time > 0 && time <= 60 && !outro) {
			// Fades the effects source in over the first 60 ticks; at tick 30 the volume is 0.5.
			audioSource.volume = time/60f;
		}

		// Routes easing output by phase: the bag from 1590 to 1739 and Dean from 1740 to 1764.
		if (time < 1765) {
			if (time >= 1740) {
				objects[dean].SetPos(easeX.FrameEvent(), easeY.FrameEvent());

			} else if (time >= 1590) {
				objects[bag].SetPos(easeX.FrameEvent(), easeY.FrameEvent());

			}
		}
		// Applied every tick, including during the outro, where DoOutro restarts these easings.
		os.camX = camEaseX.FrameEvent();
		os.camY = camEaseY.FrameEvent();

		base.FrameEvent();
		return isOK;
	}

	public override void StartOutro(bool skipUnpauseGame = false) {
		// Music is stopped before the base outro begins; Finish restarts game music later.
		snd.StopMusic();
		base.StartOutro(skipUnpauseGame);
	}

	public override void DoOutro() {
		base.DoOutro();
		switch (outroTime) {
			case 1:
				// At the first outro tick, a 180-tick pan begins from the current camera to
				// camPos.
				camEaseX.Start(os.camX, (int)camPos.x, 180);
				camEaseY.Start(os.camY, (int)camPos.y, 180);
				break;
			case 181:
				// Returns at once so the audio code below does not touch sources that Kill has
				// already returned.
				Finish();
				return;
		}

		// Refreshing the end value each tick lets the pan follow camPos if it moves during the
		// outro.
		camEaseX.UpdateEndValue(camPos.x);
		camEaseY.UpdateEndValue(camPos.y);

		if (audioSource) {
			// Volume falls linearly (0.5 at outroTime 90) while pan drifts right by 0.01 per tick
			// up to 0.75; bikeSource copies both values.
			audioSource.volume = (180 - outroTime) / 180f;
			audioSource.panStereo += 0.01f;
			audioSource.panStereo = Mathf.Clamp(audioSource.panStereo, -0.75f, 0.75f);
			bikeSource.panStereo = audioSource.panStereo;
			bikeSource.volume = audioSource.volume;
		}
	}

	public override void Finish() {
		base.Finish();
		snd.StartGameMusic(false);
		// A skipped intro removes the black bars at once; otherwise they fade over 30 ticks.
		if (skip) {
			main.GetBlackbars().HideBars();
		} else {
			main.GetBlackbars().FadeOut(null, 30);
		}
		// Hands the camera back to normal control and snaps it into place before teardown.
		os.objectMoveCam = false;
		os.InstantCam();
		isOK = false;
		Kill();
	}

	private void SetStillSprite(int id, int frame) {
		// State "none" stops the animation loop from replacing the frame set below.
		SetAnim(id, "none");
		SetSprite(id, frame);
	}

	private void SetAnim(int id, string inAnim) {
		// Zeroing the counter makes the new state start at tick 1 on the next FrameEvent.
		animState[id] = inAnim;
		animTime[id] = 0;
	}

	private void SetSprite(int id, int frame) {
		// Two-level lookup: for example, bike2 frame 4 resolves to frames[3][4].
		objects[id].SetSprite(frames[animSpriteArray[id]][frame]);
	}
}
