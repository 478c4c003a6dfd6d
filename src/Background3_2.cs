/*
 * Animates the background of a scrolling level and can optionally drive a large truck event.
 * Looping cars and a blinking zeppelin wrap across the background layer. Small fires flare one
 * after another at fixed positions. A longer sequence on the mid layer shows one fire joined by
 * two more, with a chimney and houses whose lit frames change over time. Each FrameEvent first
 * takes the background scroll distance since the last frame, which every moving sprite subtracts.
 * It then advances the fire timers and finally steps the nested BigTruck. When the truck reports
 * that it has finished, the truck is killed.
 */
using UnityEngine;
using System;

public class Background3_2:PlayObject
{
	private Gfx gfx;
	private Game game;
	private Snd snd;
	private int screenWidth;
	private int screenHeight;
	private float myRes;
	private float bgX;
	private float bgY;

	private SpriteObject[] cars1;
	private int[] cars1V;

	private int cars1Length;

	private Sprite[] frames;

	private SpriteObject zep;
	private SpriteObject car3;
	private SpriteObject car4;
	private int car3Time;
	private int car4Time;
	private int zepTime;

	private SpriteObject fire1;
	private SpriteObject fire2;
	private SpriteObject fire3;
	private SpriteObject chimney;
	private SpriteObject house1;
	private SpriteObject house2;
	private SpriteObject[] sfire;
	private int sfireLength;
	private int[] sfirePos;
	private int fireTime;
	private int[] fire1Anim;
	private int[] fire2Anim;
	private int[] fire3Anim;
	private int[] sfireAnim;

	/// <summary>
	/// Created only when the constructor's inBigTruck is true; bigTruckOn gates whether FrameEvent
	/// calls it.
	/// </summary>
	private BigTruck bigTruck;
	private bool bigTruckOn;

	public Background3_2(Main inMain, bool inBigTruck = true)
	{
		main = inMain;

		gfx = main.gfx;
		game = main.game;
		snd = main.snd;

		myRes = gfx.myRes;

		frames = gfx.GetLevelGfx("LevelObjects/Anims/area3anim");

		/* move cars first level */
		int[] xArray = new int[] { 0, 25, 73, 138, 187, 237, 282, 330, 379, 443, 1, 46, 100, 156, 215, 265, 321, 365, 413, 450 };
		cars1V = new int[] { 131, 130, 124, 125, 126, 127, 131, 128, 129, 123, 140, 132, 139, 137, 135, 138, 136, 136, 133, 134 };
		cars1Length = xArray.Length;
		cars1 = new SpriteObject[cars1Length];
		
		bool isB;
		for (int i = 0; i < cars1Length; i++) {
			// The second half of the 20 cars forms a lane near y = 145 that moves right; the first
			// half sits near y = 125 and moves left. All of them face left.
			isB = i >= cars1Length / 2;
			cars1[i] = new SpriteObject(main, isB?"cars1b":"cars1", frames[cars1V[i]], 0, 0, null, "Background", isB?2:1, 1f, 1f, true);
			cars1[i].SetParent(gfx.bgSprite.transform, false);
			cars1[i].SetPos(xArray[i], 135 + (isB?10:-10) + UnityEngine.Random.Range(-5f, 5f));
			cars1[i].speedX = isB?0.4f:-0.4f;
			cars1[i].SetDir(-1, false);
		}

		zep = new SpriteObject(main, "zep", frames[81], 0, 0, null, "Background", 300, 1f, 1f, true);
		zep.SetParent(gfx.bgSprite.transform, false);
		zep.SetPos(UnityEngine.Random.Range(0, 100), 165);
		zep.speedX = 0.16f;

		/* cars 3 */
		car3 = new SpriteObject(main, "car3", null, 0, 0, null, "Background", 160, 1f, 1f, false);
		car3.SetParent(gfx.bgSprite.transform, false);
		car3.SetDir(-1, false);
		car3Time = 60;

		car4 = new SpriteObject(main, "car4", null, 0, 0, null, "Background", 170, 1f, 1f, false);
		car4.SetParent(gfx.bgSprite.transform, false);
		car4.SetDir(-1, false);
		car4Time = 10;

		fire1 = new SpriteObject(main, "fire1", null, 0, 0, null, "MidGround", 10, 1f, 1f, false);
		fire1.SetParent(gfx.midSprite.transform, false);

		fire2 = new SpriteObject(main, "fire2", null, 0, 0, null, "MidGround", 20, 1f, 1f, false);
		fire2.SetParent(gfx.midSprite.transform, false);

		fire3 = new SpriteObject(main, "fire3", null, 0, 0, null, "MidGround", 30, 1f, 1f, false);
		fire3.SetParent(gfx.midSprite.transform, false);

		chimney = new SpriteObject(main, "chimney", null, 0, 0, null, "MidGround", 31, 1f, 1f, false);
		chimney.SetParent(gfx.midSprite.transform, false);

		house1 = new SpriteObject(main, "house1", null, 0, 0, null, "MidGround", 31, 1f, 1f, false);
		house1.SetParent(gfx.midSprite.transform, false);

		house2 = new SpriteObject(main, "house1", null, 0, 0, null, "MidGround", 31, 1f, 1f, false);
		house2.SetParent(gfx.midSprite.transform, false);

		sfirePos = new int[] { 20, 272, 399, 250, 100, 448, 344, 281, 156, 88, 246, 322, 296, 212 };
		// sfirePos stores x,y pairs, so 14 numbers give 7 fires.
		sfireLength = sfirePos.Length / 2;
		sfire = new SpriteObject[sfireLength];
		for (int i = 0; i < sfireLength; i++) {
			sfire[i] = new SpriteObject(main, "sfire", null, 0, 0, null, "Background", -10, 1f, 1f, false);
			sfire[i].SetParent(gfx.bgSprite.transform, false);
			// Negative start times stagger the fires 25 frames apart. Version stores each fire's
			// pair index into sfirePos.
			sfire[i].time = -i*25;
			sfire[i].version = i;
		}


		// The first mid-layer fire sequence begins 100 frames after construction.
		fireTime = -100;

		fire1Anim = new int[] { 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 94, 95, 96, 97, 98, 99 };
		fire2Anim = new int[] { 72, 73, 74, 75, 76, 77, 78, 79, 94, 95, 96, 97, 98, 99 };
		fire3Anim = new int[] { 74, 75, 76, 77, 78, 79, 94, 95, 96, 97, 98, 99 };
		sfireAnim = new int[] { 100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116 };

		bgX = -gfx.bgSprite.transform.localPosition.x/myRes;
		bgY = (gfx.bgSprite.transform.localPosition.y)/myRes;

		if (inBigTruck) {
			bigTruck = new BigTruck(main);
			bigTruckOn = true;
		}
	}

	public override bool FrameEvent()
	{
		float lastBgX = -gfx.bgSprite.transform.localPosition.x/myRes;
		float lastMidX = -gfx.midSprite.transform.localPosition.x/myRes;
		float lastBgXDif = lastBgX - bgX;
		bgX = lastBgX;

		float lastBgY = (gfx.bgSprite.transform.localPosition.y)/myRes;
		bgY = lastBgY;

		SpriteObject pSprite;

		float xx;

		for (int i = 0; i < cars1Length; i++) {
			pSprite = cars1[i];

			xx = pSprite.x + pSprite.speedX - lastBgXDif;
			if (xx - bgX > 522f) xx -= 532;
			else if (xx - bgX < -10f) xx += 532;
			pSprite.SetPosX(xx);
		}


		xx = zep.x + zep.speedX - lastBgXDif;
		// The zeppelin wraps over a 552-unit span, from -20 to 532 past bgX.
		if (xx - bgX > 532f) xx -= 552;
		else if (xx - bgX < -20f) xx += 552;
		zep.SetPosX(xx);

		// Every 23 frames the zeppelin shows a random frame from 147 to 150 for 3 frames and then
		// returns to frame 81.
		zepTime++;
		if (zepTime == 20) zep.SetSprite(frames[UnityEngine.Random.Range(147, 151)]);
		else if (zepTime == 23) {
			zep.SetSprite(frames[81]);
			zepTime = 0;
		}


		if (car3Time > 0) {
			car3Time--;
			if (car3Time == 0) {
				car3.SetActive(true);
				// The integer Random.Range excludes its maximum, so the y value falls between 90
				// and 129.
				car3.SetPos(bgX+540, UnityEngine.Random.Range(90, 130));
				car3.speedX = -UnityEngine.Random.Range(1f, 1.5f);
				car3.SetSprite(frames[UnityEngine.Random.Range(132, 135)]);
			}
		} else {
			car3.SetPosX(car3.x + car3.speedX - lastBgXDif);
			if (car3.x - bgX < -50) {
				car3.SetActive(false);
				car3Time = UnityEngine.Random.Range(100, 200);
			}
		}

		if (car4Time > 0) {
			car4Time--;
			if (car4Time == 0) {
				car4.SetActive(true);
				car4.SetPos(bgX-30, UnityEngine.Random.Range(135, 160));
				car4.speedX = UnityEngine.Random.Range(1f, 1.5f);
				car4.SetSprite(frames[UnityEngine.Random.Range(129, 132)]);
			}
		} else {
			car4.SetPosX(car4.x + car4.speedX - lastBgXDif);
			if (car4.x - bgX > 550) {
				car4.SetActive(false);
				car4Time = UnityEngine.Random.Range(100, 200);
			}
		}

		SpriteObject sObj;
		for (int i = 0; i < sfireLength; i++) {
			sObj = sfire[i];
			// Each fire runs in a cycle. When time reaches 0 it is placed and shown. Every 8
			// frames it advances one sfireAnim frame, up to index 15 at time 120. At 125 it hides
			// and waits 80 frames before starting again.
			sObj.time++;
			if (sObj.time == 0) {
				int xx2 = sfirePos[sObj.version*2];
				int yy2 = sfirePos[sObj.version*2+1]-122;
				// Picks the 512-wide tile that puts the fire between bgX and bgX + 512. With bgX =
				// 600 and x = 20, floor(1092 / 512) = 2, so the fire goes to 1044.
				int xMod = Mathf.FloorToInt((bgX+(512-xx2))/512)*512;
				sObj.SetPos(xMod+xx2, yy2);
				sObj.SetSprite(frames[100]);
				sObj.SetActive(true);
			}
			if (sObj.time >= 0 && sObj.time <= 125) {
				if (sObj.time % 8 == 0) {
					sObj.SetSprite(frames[sfireAnim[sObj.time/8]]);
				}
				if (sObj.time == 125) {
					sObj.SetActive(false);
					sObj.time = -80;
				}
			}
		}

		fireTime++;
		if (fireTime == 0) {
			// Uses the same tiling on the mid layer: the group lands between lastMidX + 1 and
			// lastMidX + 513. At lastMidX = 400, floor(560 / 512) = 1, so fire1 goes to 865.
			int xMod = Mathf.FloorToInt((lastMidX+160)/512)*512;
			fire1.SetPos(xMod+353, 210);
			fire1.SetSprite(frames[69]);
			fire1.SetActive(true);

			// The chimney and houses are placed relative to fire1, so they follow whichever tile
			// fire1 chose.
			chimney.SetPos(fire1.x-8, fire1.y+26);
			chimney.SetSprite(frames[68]);
			chimney.SetActive(true);

			house1.SetPos(fire1.x-59, fire1.y-17);
			house1.SetSprite(frames[117]);
			house1.SetActive(true);

			house2.SetPos(fire1.x+55, fire1.y-56);
			house2.SetSprite(frames[120]);
			house2.SetActive(true);
		}

		// fire2 and fire3 start 38 and 68 frames after fire1, stacked higher above it.
		if (fireTime == 38) {
			fire2.SetPos(fire1.x, fire1.y-14);
			fire2.SetSprite(frames[72]);
			fire2.SetActive(true);
		}
		if (fireTime == 68) {
			fire3.SetPos(fire1.x, fire1.y-25);
			fire3.SetSprite(frames[74]);
			fire3.SetActive(true);
		}

		// Each fire advances one frame every 8 ticks from its own start. The upper bounds (128,
		// 142 and 156) keep the indices within the arrays: 16, 13 and 11 are the last entries.
		if (fireTime >= 0 && fireTime <= 128 && fireTime%8 == 0) {
			fire1.SetSprite(frames[fire1Anim[fireTime/8]]);
		}

		if (fireTime >= 38 && fireTime <= 142 && (fireTime-38)%8 == 0) {
			fire2.SetSprite(frames[fire2Anim[(fireTime-38)/8]]);
		}

		if (fireTime >= 68 && fireTime <= 156 && (fireTime-68)%8 == 0) {
			fire3.SetSprite(frames[fire3Anim[(fireTime-68)/8]]);
		}

		if (fireTime == 33*4+1) fire1.SetActive(false);
		if (fireTime == 147) fire2.SetActive(false);
		if (fireTime == 161) fire3.SetActive(false);
		// After frame 210 the timer goes back to -30, so the next fire sequence begins 30 frames
		// later.
		if (fireTime > (5*42)) fireTime = -30;

		// At these times the chimney and houses switch between lit frames, and at 86 they hide.
		switch (fireTime) {
		case 2:
			FireShine(67, 118, 121);
			break;
		case 6:
			FireShine(66, 119, 122);
			break;
		case 66:
			FireShine(67, 118, 121);
			break;
		case 76:
			FireShine(68, 117, 120);
			break;
		case 86:
			chimney.SetActive(false);
			house1.SetActive(false);
			house2.SetActive(false);
			break;
		}

		if (bigTruckOn) {
			// A false return from BigTruck means it has no stages left, so it is killed here and
			// not stepped again.
			if (!bigTruck.FrameEvent()) {
				KillBigTruck();
			}
		}

		return true;
	}

	private void FireShine(int inChimney, int inHouse1, int inHouse2) {
		chimney.SetSprite(frames[inChimney]);
		house1.SetSprite(frames[inHouse1]);
		house2.SetSprite(frames[inHouse2]);
	}

	private void KillBigTruck() {
		if (bigTruck != null) {
			bigTruck.Kill();
			bigTruck = null;
			bigTruckOn = false;
		}
	}
	
	public override void Kill()
	{
		KillBigTruck();

		if (cars1 != null) {
			for (int i = 0; i < cars1Length; i++) {
				cars1[i].Kill();
			}
			cars1 = null;
			cars1V = null;
		}

		if (zep != null) {
			zep.Kill();
			zep = null;
		}

		if (car3 != null) {
			car3.Kill();
			car3 = null;
		}
		if (car4 != null) {
			car4.Kill();
			car4 = null;
		}

		if (fire1 != null) {
			fire1.Kill();
			fire1 = null;
			fire2.Kill();
			fire2 = null;
			fire3.Kill();
			fire3 = null;
			chimney.Kill();
			chimney = null;
			house1.Kill();
			house1 = null;
			house2.Kill();
			house2 = null;
		}
		if (sfire != null) {
			for (int i = 0; i < sfireLength; i++) {
				sfire[i].Kill();
			}
			sfire = null;
		}

	}

	/// <summary>
	/// Runs a truck through a list of stages. Each stage waits until the nearest player reaches the
	/// trigger x in xArray, then starts the truck 500 units ahead. The truck moves left while it
	/// shakes the camera and plays a looping sound. Once the last stage ends, FrameEvent returns
	/// false.
	/// </summary>
	private class BigTruck
	{
		private Main main;
		private Gfx gfx;
		private Game game;
		private Snd snd;
		private SpriteObject sprite;
		private bool isOK = true;
		private string status;
		private int time;
		private int stageNr;
		private int[] xArray = new int[]{2800, 6060};
		private int[] yArray = new int[]{264, 310};

		private int playerX;
		private int startX;
		private int startY;
		private AudioSource audioSource;
		private bool audioOn;
		private Boing camShake;

		public BigTruck(Main inMain)
		{
			main = inMain;
			game = main.game;
			gfx = main.gfx;
			snd = main.snd;

			snd.AddLevelClip("HoverTruck", "Audio/Effects/Environment/HoverTruck");

			// The starting position matches stage 0: trigger at 2800, start at 2800 + 500.
			sprite = new SpriteObject(main, "bigtruck", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-3", 58), 3300, 264, null, "Enemies3", 0, 1f, 1f, false);
			status = "waitPlayer";
			time = 0;
			playerX = 2800;
			startX = 3300;
			startY = 264;
			camShake = new Boing(0.6f, 1);
			camShake.Start(1);
		}

		private void SetNextStage() {
			stageNr++;
			// After the last entry, isOK goes false, which ends the truck through FrameEvent's
			// return value.
			if (stageNr >= xArray.Length) {
				isOK = false;
				return;
			}
			playerX = xArray[stageNr];
			startX = playerX + 500;
			startY = yArray[stageNr];

			// Each stage stops the sound, hides the sprite and waits for the player again.
			StopAudio();
			status = "waitPlayer";
			time = 0;
			sprite.SetActive(false);
		}

		private void StopAudio() {
			if (audioSource != null) {
				snd.ReturnEnemyLoop(audioSource, true);
				audioSource = null;
			}
			audioOn = false;
		}

		public void Kill() {
			StopAudio();
			if (sprite != null) {
				sprite.Kill();
				sprite = null;
			}
			main = null;
			game = null;
			gfx = null;
			snd = null;

			// Any status other than "run" or "waitPlayer" makes FrameEvent do nothing.
			status = "killed";
		}

		public bool FrameEvent() {
			if (status == "run") DoRun();
			else if (status == "waitPlayer") DoWaitPlayer();

			return isOK;
		}

		private void DoRun() {
			time++;

			sprite.SetPosX(sprite.x-0.6f);


			float dist = Mathf.Abs(game.GetClosestPlayer(sprite.x, sprite.y, true).locX - sprite.x);
			if (dist < 250) {
				// Camera shake grows as the player gets closer and stops beyond 250 units. At 100
				// units pDist is 0.6.
				float pDist = 1-(dist/250f);
				game.BounceCam(0, camShake.FrameEvent()*pDist);
			}

			if (audioOn) {
				float xx = game.GetPlayerCenterX();
				// Volume fades to zero at 400 units from the player's center. Panning reaches its
				// limit of ±0.6 at 120 units.
				audioSource.volume = 1-Mathf.Clamp(Mathf.Abs(xx-sprite.x)/400f, 0, 1);
				audioSource.panStereo = Mathf.Clamp((sprite.x-xx)/200f, -0.6f, 0.6f);
			}

			// The stage ends once the truck has moved 800 units left of its start, or when the
			// nearest player is more than 500 units away.
			if (sprite.x < startX-800 || dist > 500) SetNextStage();
		}

		private void DoWaitPlayer() {
			Player player = game.GetClosestPlayer(playerX, startY, true);
			if (player.locX >= playerX) {
				// A player who is already past the truck's start point skips the stage and does
				// not trigger it.
				if (player.locX > startX) {
					SetNextStage();
				} else {
					status = "run";
					time = 0;
					sprite.SetPos(startX, startY);
					sprite.SetActive(true);
					audioSource = snd.StartEnemyLoop("HoverTruck", 0, "level", 0, null);
					audioOn = true;
				}
			}

		}
	}
}
