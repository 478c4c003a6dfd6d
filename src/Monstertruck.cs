/*
 * Runs a scripted vehicle chase: the truck waits until the players pass activationX, plays an
 * intro that can include a camera cutscene, and then loops stuck, charge, crash and land to break
 * through five walls at fixed x positions. After the last wall it drives offscreen and activates
 * takeo. FrameEvent drives everything each frame: it dispatches on the status string, and each
 * state reads a shared time counter that is reset to 0 on every state change. After the state
 * script it runs physics, places the body and wheels, damages things and pans audio. wallIndex,
 * the debris object and the wheel pose arrays are shared by the states, and body frames must
 * change through SetBodySprite so the wheel layout follows.
 */
using UnityEngine;

public class Monstertruck : GeneralObject
{
	/// <summary>
	/// FrameEvent branches on "wait", "intro", "stuck", "charge", "crash", "land", "outro" and
	/// "done"; Kill sets "killed". A value matching no branch still gets physics and drawing but no
	/// script.
	/// </summary>
	string status = "wait";
	private SpriteObject body; 
	private SpriteObject[] wheels;
	private SpriteObject[] walls;
	private SpriteObject debris;
	private SpriteObject introWall;
	private Sprite[] frames;
	private AudioSource loopSource;
	private AudioSource voice;
	private float speedX;
	private float speedY;
	/// <summary>
	/// -1 means no camera ease-back is running. DoIntro sets it to 0 to start one and counts it up
	/// to 90.
	/// </summary>
	private int easeBackTime = -1;
	private Rect hurtCollider;
	private Rect hiddenRect;
	private const float maxSpeed = 4f;
	/// <summary>
	/// Frames left in a landing freeze, during which DoPhysics holds y still. bounceHoldStart keeps
	/// the starting count so FrameEvent can shape bodyYOffset over the hold.
	/// </summary>
	private int bounceHold;
	private int bounceHoldStart;
	private int time;
	private EnemyTakeo takeo;
	private bool onGround;
	private bool debrisAirborne;
	/// <summary>
	/// When set, wheels 1 and 3 show a fixed frame instead of spinning. It is set on reaching the
	/// debris and cleared only when DoStuck switches to charge.
	/// </summary>
	private bool wheelFrontLocked;
	private float wheelTime;
	private float wheelSpeed;
	/// <summary>
	/// Base indices into frames for each wheel; the spin adds (int)wheelTime % 3. The state scripts
	/// change only entries 0 and 1.
	/// </summary>
	private int[] wheelFrame;
	private int[] wheelYPos;
	private int[] wheelXPos;
	private int[] wheelYOffset;
	private int bodyYOffset;
	private int wallIndex;
	/// <summary>
	/// x positions that trigger a crash once the truck passes them, indexed by wallIndex.
	/// explodingWalls is offset by one because its entry 0 is the intro wall.
	/// </summary>
	private int[] wallLocations;
	private const int wheelOffset = 28;
	private ExplodingWall[] explodingWalls;
	protected Easing easeX;
	protected Easing easeY;
	protected Vector2 camPos;
	private bool shootHintPlayed;
	private bool jumpHintPlayed;
	private float activationX = 4340f;
	private bool cutscene;
	private bool complete;
	/// <summary>
	/// Level time at which the run is measured from; FrameEvent logs the difference once a player
	/// reaches the end ledge.
	/// </summary>
	private int startTime;
	
	public Monstertruck(Main inMain, int inX = 3930, int inY = 208)
	{
		SetGeneralVars(inMain, inX, inY);
		// takeo is registered now but activated only in DoOutro, after the truck leaves the
		// screen.
		takeo = new EnemyTakeo(main);
		os.AddLevelObject(takeo);
		snd.AddLevelClip("MonstertruckCharge", "Audio/Enemies/Vehicles/MonsterTruckAttack");
		snd.AddLevelClip("MonstertruckWall", "Audio/Enemies/Vehicles/MonsterTruckWall");
		snd.AddLevelClip("MonstertruckIntro", "Audio/Enemies/Vehicles/MonsterTruckIntro");
		snd.AddLevelClip("MonstertruckRev", "Audio/Enemies/Vehicles/MonsterTruckRev");
		snd.AddLevelClip("MonstertruckLoose", "Audio/Enemies/Vehicles/MonsterTruckLoose");
		snd.AddLevelClip("MonstertruckStuck", "Audio/Enemies/Vehicles/MonsterTruckStuck");
		snd.AddLevelClip("MonstertruckComment1", "Audio/Enemies/Vehicles/MonsterTruckComment1");
		snd.AddLevelClip("MonstertruckComment2", "Audio/Enemies/Vehicles/MonsterTruckComment2");
		// The code uses these frames as follows: 0–7 for body poses via SetBodySprite, 8 and up
		// for wheels, 20–25 for debris and 26–35 for explosion and chunk sprites.
		frames = Resources.LoadAll<Sprite>("Enemies/Monstertruck");
		
		body = new SpriteObject(main, "Monstertruck", frames[0], (int)x, (int)y, null);
		body.SetLayer("Enemies1");
		wheels = new SpriteObject[4];
		// Wheels 0 and 1 start on frame 8 and wheels 2 and 3 on frame 11.
		wheelFrame = new int[]{8, 8, 11, 11};
		wheelYPos = new int[]{28, 28, 28, 28};
		wheelYOffset = new int[]{0, 0, 0, 0};
		wheelXPos = new int[]{0, 0, 0, 0};
		for (int i = 0; i < 4; i++)
		{
			wheels[i] = new SpriteObject(main, "MonstertruckWheel" + i);
			wheels[i].Start(x, y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
			wheels[i].SetActive(false);
			// Wheels are children of the body, so the SetPosX/SetPosY calls in FrameEvent are
			// offsets from the body.
			wheels[i].SetParent(body.sprite.transform, false);
		}
		// Wheels 0 and 1 draw in front of the body and wheels 2 and 3 behind it.
		wheels[0].SetSortingOrder(2);
		wheels[1].SetSortingOrder(2);
		wheels[2].SetSortingOrder(-1);
		wheels[3].SetSortingOrder(-1);
		
		debris = new SpriteObject(main, "BlockingDebris", frames[25], 4280, inY, null, "Enemies1", 1, 1f, 1f, true);
		wallLocations = new int[]{4656, 5088, 5825, 6400, 7264};
		// Walls come in pairs: walls[2k] is a floor piece on the "Level" layer and walls[2k+1] is
		// an upper piece on "Walls". On a crash DoCharge hides the first and changes the second.
		walls = new SpriteObject[10];
		for (int i = 0; i < 10; i++)
		{
			walls[i] = new SpriteObject(main, "wall" + i % 2);
		}
		explodingWalls = new ExplodingWall[6];
		Sprite[] explosionSprites = new Sprite[]{frames[26], frames[27], frames[28], frames[29], frames[30], frames[31], frames[32], frames[33], frames[34], frames[35]};
		// Entry 0 is the wall the truck bursts through in the intro at time 96. Entries 1–5 match
		// wallLocations 0–4.
		explodingWalls[0] = new ExplodingWall(main, explosionSprites, new Rect(inX + 70, inY - 96, 5, 96), 1, inY); // Intro
		walls[0].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 13));
		walls[0].Start(wallLocations[0] - 22, 208, 0f, 0f, 0, "Level", 0, 0, 0, 4);
		walls[1].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 14));
		walls[1].Start(wallLocations[0] + 21, 57, 0f, 0f, 0, "Walls", 0, 0, 0, 4);
		explodingWalls[1] = new ExplodingWall(main, explosionSprites, new Rect(wallLocations[0], 128, 5, 80), 1, 208); // Wall 0
		walls[2].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 13));
		walls[2].Start(wallLocations[1] - 23, 208, 0f, 0f, 0, "Level", 0, 0, 0, 4);
		walls[3].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 14));
		walls[3].Start(wallLocations[1] + 20, 57, 0f, 0f, 0, "Walls", 0, 0, 0, 4);
		explodingWalls[2] = new ExplodingWall(main, explosionSprites, new Rect(wallLocations[1], 128, 5, 80), 1, 240); // Wall 1
		walls[4].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 9));
		walls[4].Start(wallLocations[2] - 22, 240, 0f, 0f, 0, "Level", 0, 0, 0, 4);
		walls[5].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 10));
		walls[5].Start(wallLocations[2] + 21, 89, 0f, 0f, 0, "Walls", 0, 0, 0, 4);
		explodingWalls[3] = new ExplodingWall(main, explosionSprites, new Rect(wallLocations[2], 160, 5, 80), 1, 272); // Wall 2
		walls[6].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 13));
		walls[6].Start(wallLocations[3] - 17, 272, 0f, 0f, 0, "Level", 0, 0, 0, 4);
		walls[7].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 14));
		walls[7].Start(wallLocations[3] + 26, 121, 0f, 0f, 0, "Walls", 0, 0, 0, 4);
		explodingWalls[4] = new ExplodingWall(main, explosionSprites, new Rect(wallLocations[3], 192, 5, 80), 1, 304); // Wall 3
		walls[8].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 15));
		walls[8].Start(wallLocations[4], 304, 0f, 0f, 0, "Level", 0, 0, 0, 4);
		// walls[9] gets no sprite here and stays hidden until the final crash gives it one and
		// shows it.
		walls[9].Start(wallLocations[4] + 30, 208, 0f, 0f, 0, "Walls", 0, 0, 0, 4);
		walls[9].SetActive(false);
		explodingWalls[5] = new ExplodingWall(main, explosionSprites, new Rect(wallLocations[4], 224, 5, 80), -1, 416); // Wall 4
		// Sets tile material on two columns just past the last wall for six tiles, from y 288
		// (i=1) up to 208 (i=6). DoOutro sets these same tiles back to 0.
		for (int i = 1; i <= 6; i++)
		{
			os.SetTileMaterialFromLoc(wallLocations[wallLocations.Length-1] + 16, 304-i*16, 6); // farthest border
			os.SetTileMaterialFromLoc(wallLocations[wallLocations.Length-1] + 32, 304-i*16, 2); // closest border
		}
		
		introWall = new SpriteObject(main, "IntroWall", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 117), 3990, 96, null, "Walls", 1, 1f, 1f, true);
		
		easeX = new Easing(0f);
		easeY = new Easing(0f);
		hurtCollider = new Rect(0f, 0f, 10f, 128f);
		keepActive = true;
		// Registered in DoIntro and removed in DoOutro or Kill. Setting it to Rect.zero marks it
		// as already removed, so the removal never runs twice.
		hiddenRect = new Rect(7344f, 128f, 64f, 192f);
	}
	
	/// <summary>
	/// While waiting, the object stays off the move list; DoWait adds it itself when the intro
	/// starts.
	/// </summary>
	public override void ActivateObject()
	{
		base.ActivateObject();
		if (status != "wait")
			os.AddMoveObject(this);
	}

	public override void InactivateObject()
	{
		base.InactivateObject();
		os.RemoveMoveObject(this);
	}
	
	/// <summary>
	/// Simple vertical physics that treats the point (x, y) as the truck's feet. x always moves by
	/// speedX, even during a landing freeze.
	/// </summary>
	protected void DoPhysics()
	{
		if (bounceHold > 0)
		{
			bounceHold--;
			if (bounceHold == 0)
				speedY = 0f;
		}
		else 
		{
			// Falling into ground snaps y to the top of its tile. Example with tileSize 16: y
			// 213.7 becomes 208.
			if (speedY > 0f && os.IsLocGround((int)x, (int)y))
			{
				y = Mathf.FloorToInt(y/ os.tileSize) * os.tileSize;
				if (speedY < 0.4f)
					speedY = 0f;
				else
				{
					// A hard landing freezes vertical motion for a while and shakes the camera.
					// Example: speedY 2 gives bounceHoldStart 20 + 8 = 28 frames and a camera
					// bounce of 6.
					bounceHoldStart = 20+ Mathf.CeilToInt(speedY * 4f);
					bounceHold = bounceHoldStart;
					os.BounceCam(0f, speedY * 3f);
				}
				onGround = true;
			} 
			else 
			{
				// Gravity of 0.1 per frame applies only while the tile one pixel below is not
				// ground.
				if (!os.IsLocGround((int)x, (int)y + 1))
				{
					speedY = speedY + 0.1f;
					onGround = false;
				}
				y = ((float)y + speedY);
			}
		}
		x = ((float)x + speedX);
	}
	
	public override bool FrameEvent()
	{
		// A finished truck does nothing at all. A waiting truck only checks whether it should
		// start.
		if (status == "done")
			return isOK;
		else if (status == "wait")
		{
			DoWait();
			return isOK;
		}
		
		// Follow up on the level start
		++ time; 
		if (status == "intro")
		{
			DoIntro();
		}
		else if (status == "stuck")
		{
			DoStuck();
		}
		else if (status == "charge")
		{
			DoCharge();
		}
		else if (status == "crash")
		{
			DoCrash();
		}
		else if (status == "land")
		{
			DoLand();
		}
		else if (status == "outro")
		{
			DoOutro();
		}
		if (voice != null) // Sound handling
		{
			if (voice.isPlaying)
				voice.panStereo = os.LimitVal((x - os.GetPlayerCenterX())/150f, -0.5f, 0.5f);
			else
			{
				// The voice source is handed back as soon as its clip ends, which lets PlayVoice
				// start another.
				snd.ReturnEnemyLoop(voice, true);
				voice = null;
			}
			
		}
		// Physics runs after the state script, so any speed a script sets takes effect in the same
		// frame.
		DoPhysics();
		
		// Placement stuff
		body.SetPos(x, y - 28 + bodyYOffset);
		if (bounceHold > 0)
		{
			// Gives a triangular dip that peaks halfway through the hold. With bounceHoldStart 28:
			// at bounceHold 28 it is 0, at 14 it is ceil(14 * 0.5) = 7, and at 1 it is ceil(0.5) =
			// 1. It is applied to the body on the next frame.
			bodyYOffset = Mathf.CeilToInt((bounceHoldStart * 0.5f - Mathf.Abs(bounceHoldStart * 0.5f - bounceHold)) * 0.5f);
		}
		for (int i = 0; i < 4; i++)
		{
			// A wheel whose contact point is inside ground gets local y 28 - bodyYOffset, which
			// cancels the body's dip so the wheel stays on the floor. Otherwise it hangs at its
			// pose height.
			if (os.IsLocGround((int)body.x + wheelXPos[i], (int)body.y + wheelYPos[i] + wheelYOffset[i]))
				wheels[i].SetPosY(28 - bodyYOffset);
			else
				wheels[i].SetPosY(Mathf.CeilToInt(wheelYPos[i] + wheelYOffset[i] - bodyYOffset));
			wheels[i].SetPosX(wheelXPos[i]);
		}
		// A 10 by 128 strip at the front bumper, with its bottom 32 px below y. Players touching
		// it are pushed with a force that grows with speedX.
		hurtCollider.x = x + 40;
		hurtCollider.y = y - hurtCollider.height + 32;
		os.CheckRectHurtPlayers(hurtCollider, 1, 3f + speedX / 2f, -3f, 40, 2, false, false, true, Hurt.Source.hostile);
		// Non-player objects at the front bumper are destroyed.
		os.DoBeHurt(x+51, y, "killcrate", Hurt.Source.hostile, Hurt.Target.nonPlayers);
		wheelTime += wheelSpeed;
		// Shots hitting the body area, within ±50 px in x and up to 70 px above y, only make a
		// ricochet and a metal sound. Nothing here lowers any health.
		int[] shotResult = os.CheckGotShot(1, body.x - 50, body.x + 50, body.y - 70, body.y, true);
		if (shotResult != null)
		{
			snd.PlayHitMetal(x - os.GetPlayerCenterX());
			os.effects.AddRichochet(shotResult[2], shotResult[3], shotResult[1]);
			// Plays the hint on the first hit, then on 10% of later hits. It counts as played only
			// if the randomly chosen player is in play.
			if (!shootHintPlayed || Random.value < 0.1f)
			{
				Player p = os.GetRandomPlayer();
				if (p.InPlay())
				{
					shootHintPlayed = true;
					snd.PlayPlayerLevelClip(p, "special", false, true, true, "Monstertruck1");
				}
			}
		}
		if (!jumpHintPlayed)
		{
			// The jump hint fires once per truck. The level-persistent value makes it alternate
			// between clips 1 and 2 across attempts; the first time it picks 1 or 2 at random,
			// since the integer Random.Range excludes its upper bound.
			Player p = os.GetClosestPlayer(7330f, 256f, true);
			if (p.locX > 7030f && p.InPlay())
			{
				jumpHintPlayed = true;
				if (!os.levelPersistentInt.ContainsKey("MoveUpMonsterTruck"))
				{
					os.SetLevelPersistentInt("MoveUpMonsterTruck", Random.Range(1,3));
				}
				else
				{
					os.SetLevelPersistentInt("MoveUpMonsterTruck", os.GetLevelPersistentInt("MoveUpMonsterTruck") == 1 ? 2 : 1);
				}
				snd.PlayPlayerLevelClip(p, "special", false, true, true, "MoveUpMonsterTruck" + os.GetLevelPersistentInt("MoveUpMonsterTruck"));
			}
		}
		if (!complete)
		{
			if ((os.playerOnA && os.player.locX > 7084 && os.player.locY <= 192) || (os.playerOnB && os.playerB.locX > 7084 && os.playerB.locY <= 192))
			{
				Debug.Log("Run time: " + ((os.levelTime - startTime) / 60f));
				complete = true;
			}
		}
		
		// Other status variables; works in all states
		wheels[0].SetSprite(frames[wheelFrame[0] + (int)wheelTime % 3]);
		wheels[2].SetSprite(frames[wheelFrame[2] + (int)wheelTime % 3]);
		if (!wheelFrontLocked)
		{
			wheels[1].SetSprite(frames[wheelFrame[1] + (int)(wheelTime + 1) % 3]);
			wheels[3].SetSprite(frames[wheelFrame[3] + (int)(wheelTime + 1) % 3]);
		}
		else
		{
			wheels[1].SetSprite(frames[wheelFrame[1]]);
			wheels[3].SetSprite(frames[wheelFrame[3]]);
		}
		if (loopSource != null) // Sound handling
		{
			// Unlike the voice pan, this pan is not clamped. The volume fades with horizontal
			// distance from the players' center.
			loopSource.panStereo = (x - os.GetPlayerCenterX())/250f;
			loopSource.volume = snd.GetDistanceVolume(x - os.GetPlayerCenterX(), 900f, 1.5f, 0f);
		}
		if (debrisAirborne)
		{
			// Thrown debris has 4.5% horizontal drag and 0.1 gravity per frame. On touching ground
			// it snaps to the 16 px grid and switches to the resting frame 20.
			debris.speedX *= 0.955f;
			debris.speedY += 0.1f;
			debris.SetPos(debris.x + debris.speedX, debris.y + debris.speedY);
			if (os.IsLocGround((int)debris.x, (int)debris.y))
			{
				debris.SetPosY((int)(debris.y / 16)*16f);
				debrisAirborne = false;
				debris.SetSprite(frames[20]);
			}
		}
		// Kicks up dust behind wheel 0 while the truck rolls on ground and is on screen.
		if (onGround && wheelSpeed > 0.5f && os.IsInsideScreen(x + wheelXPos[0], y)) // Particle handling
		{
			os.flyingObjects.StartDebris(Random.Range(4,7), x + wheelXPos[0] + Random.Range(-3f,0f), y - 5f, Random.Range(-2f,-5f), Random.Range(-1f,-3f), 0, 0);
		}
		// A player being revived at an x below x + 50 gets reviveTime cut to 1.
		if (os.revivePlayer.playerNr != 0 && os.revivePlayer.x - 50f < x && os.revivePlayer.reviveTime > 1)
			os.revivePlayer.reviveTime = 1;
		
		return isOK;
	}
	
	// Different process scripts
	private void DoStuck()
	{
		if (time == 1)
		{
			loopSource.loop = true;
			loopSource.clip = snd.levelClips["MonstertruckStuck"];
			loopSource.Play();
			wheelSpeed = 1;
		}
		switch (time % 70)
		{
			case 1:
				SetBodySprite(1);
				wheelFrame[0] = 8;
				wheelFrame[1] = 14;
				break;
			case 10:
				SetBodySprite(2);
				wheelFrame[0] = 17;
				wheelFrame[1] = 16;
				break;
			case 36:
				SetBodySprite(1);
				wheelFrame[0] = 8;
				wheelFrame[1] = 14;
				break;
			case 45:
				SetBodySprite(0);
				wheelFrame[0] = 14;
				wheelFrame[1] = 15;
				break;
		}
		os.flyingObjects.StartDebris(Random.Range(4,7), debris.x + Random.Range(-20, 5), debris.y - Random.Range(10, 24), Random.Range(1f, 4f), Random.Range(-1f,-5f), 0, 0);
		// The player comment plays only while stuck at the first wall.
		if (time == 50 && wallIndex == 0)
		{
			snd.PlayPlayerLevelClip(os.GetRandomPlayer(), "special", false, true, true, "Monstertruck2");
		}
		// Time runs out, or GetSkipLevel reports players far ahead; either way the truck breaks
		// loose with speedX 2.
		if (time >= 70 || GetSkipLevel() > 0)
		{
			debris.SetActive(false);
			speedX = 2;
			wheelFrontLocked = false;
			status = "charge";
			time = 0;
			wheelFrame[0] = 8;
			wheelFrame[1] = 8;
			loopSource.loop = false;
			loopSource.clip = snd.levelClips["MonstertruckLoose"];
			loopSource.Play();
			for (int i = 0; i < 4; i++)
				os.flyingObjects.StartLargeDebris(new Sprite[]{frames[Random.Range(29,34)]}, debris.x + Random.Range(-10,10), debris.y - Random.Range(10, 20), Random.Range(1f,3f), Random.Range(-3f, -0.5f), 1, Random.Range(1,4), 6, 0, 0.3f);
		}
		else
			debris.SetSprite(frames[20 + (int)((time / 70f) * 4f)]);
	}
	
	/// <summary>
	/// Charges toward the next wall. wheelSpeed is speedX / 4, so the top speed of 4 spins the
	/// wheels at rate 1.
	/// </summary>
	private void DoCharge()
	{
		wheelSpeed = speedX / 4f;
		switch (time)
		{
			case 1:
				SetBodySprite(5);
				break;
			case 8:
				SetBodySprite(4);
				break;
			case 16:
				SetBodySprite(3);
				break;
			case 23:
				SetBodySprite(1);
				break;
			case 40:
				SetBodySprite(7);
				break;
			case 50:
				SetBodySprite(6);
				break;
			case 55:
				wheelFrame[1] = 14;
				break;
			case 61:
				SetBodySprite(1);
				wheelFrame[1] = 8;
				break;
			case 70:
				loopSource.clip = snd.levelClips["MonstertruckCharge"];
				loopSource.Play();
				SetBodySprite(0);
				wheelFrame[0] = 14;
				break;
			case 80:
				SetBodySprite(1);
				wheelFrame[0] = 8;
				break;
			case 90:
				SetBodySprite(2);
				wheelFrame[0] = 17;
				break;
			case 107:
				SetBodySprite(1);
				wheelFrame[0] = 8;
				break;
			case 114:
				SetBodySprite(0);
				wheelFrame[0] = 14;
				break;
			case 121:
				SetBodySprite(1);
				wheelFrame[0] = 8;
				break;
			case 135:
				SetBodySprite(3);
				break;
			case 140:
				SetBodySprite(4);
				break;
			case 150:
				SetBodySprite(5);
				break;
			case 160:
				SetBodySprite(5);
				bodyYOffset = -1;
				break;
		}
		// Before time 70 the breakout speed of 2 decays by 5% per frame, to about 0.06 by time 69.
		// It then climbs by 0.05 per frame back to 4, which takes about 79 frames. A skip level of
		// 2 skips the coast, and any skip jumps straight to 4.
		if (time < 70 && GetSkipLevel() != 2)
		{
			speedX *= 0.95f;
		}
		else // engine start
		{
			wheelSpeed = 1f;
			if (speedX < 4f)
			{
				if (GetSkipLevel() > 0)
					speedX = 4f;
				else
					speedX += 0.05f;
			}
		}
		// Passing the wall halves the speed. Example: from 4, speedX drops to 2, so the thrown
		// debris gets speedX 8.
		if (x > wallLocations[wallIndex])
		{
			onGround = false;
			speedX *= 0.5f;
			walls[wallIndex * 2].SetActive(false);
			// The last wall uses the hidden walls[9] piece instead of the intact upper piece.
			if (wallIndex != 4)
				walls[wallIndex * 2 + 1].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 11));
			else
			{
				walls[wallIndex * 2 + 1].SetActive(true);
				walls[wallIndex * 2 + 1].SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 17));
			}
			os.BounceCam(-20, 20);
			explodingWalls[wallIndex+1].StartExplosion();
			loopSource.clip = snd.levelClips["MonstertruckWall"];
			loopSource.Play();
			status = "crash";
			time = 0;
			wallIndex += 1;
			// All five walls are down, so the truck goes straight to the outro and throws no
			// debris.
			if (wallIndex >= wallLocations.Length)
			{
				status = "outro";
				time = 0;
				os.BounceCam(-30, 30);
			}
			else
			{
				// Throws the debris ahead from x + 64. speedY -2 makes the truck hop, which sets
				// up the landing that DoCrash waits for.
				debrisAirborne = true;
				debris.SetActive(true);
				debris.SetPos(x + 64, y - 32);
				debris.speedX = speedX * 4;
				debris.speedY = -2;
				debris.SetSprite(frames[24]);
				speedY -= 2f;
			}
		}
	}
	
	/// <summary>
	/// Waits in the air. onGround was cleared on impact and is set again only by a landing in
	/// DoPhysics.
	/// </summary>
	private void DoCrash()
	{
		wheelSpeed = 1f;
		switch (time)
		{
			case 1:
				SetBodySprite(7);
				bodyYOffset = 0;
				break;
			case 8:
				SetBodySprite(6);
				break;
		}
		if (onGround)
		{
			status = "land";
			time = 0;
		}
	}
	
	/// <summary>
	/// Frames 1–39 settle after landing, with speed decaying 10% per frame. After that the truck
	/// revs and creeps toward the debris and returns to stuck at time 280.
	/// </summary>
	private void DoLand()
	{
		if (time < 40)
		{
			wheelSpeed = speedX/4;
			switch (time)
			{
				case 1:
					SetBodySprite(4);
					break;
				case 8:
					SetBodySprite(3);
					break;
				case 15:
					SetBodySprite(1);
					break;
			}
		}
		else
		{
			switch (time-40)
			{
				case 1:
					loopSource.clip = snd.levelClips["MonstertruckRev"];
					loopSource.Play();
					SetBodySprite(1);
					break;
				case 24:
				case 69:
					SetBodySprite(4);
					// Overrides the tilted wheel heights that SetBodySprite(4) just set, putting
					// all wheels back at 28.
					wheelYPos[0] = wheelYPos[1] = wheelYPos[2] = wheelYPos[3] = 28;
					wheelSpeed = 1f;
					break;
				case 36:
				case 81:
					wheelSpeed = 0f;
					break;
				case 54:
				case 99:
					SetBodySprite(3);
					SetBodySprite(4);
					wheelYPos[0] = wheelYPos[1] = wheelYPos[2] = wheelYPos[3] = 28;
					break;
				case 57:
				case 102:
					SetBodySprite(1);
					break;
				case 107:
					// Plays only after the third wall is broken. It is silently skipped if a voice
					// is already playing.
					if (wallIndex == 3)
						PlayVoice("MonstertruckComment2");
					break;
				case 240:
					status = "stuck";
					time = 0;
					return;
			}
			// Players far ahead cut the rev sequence short.
			if (GetSkipLevel() >= 2)
			{
				status = "stuck";
				time = 0;
				return;
			}
			// Creeps forward 1.5 px per frame until 64 px behind the debris, then locks the front
			// wheels.
			if (x < debris.x-64)
			{
				x += 1.5f;
				wheelSpeed = 1;
			}
			else
			{
				wheelFrontLocked = true;
			}
		}
		speedX *= 0.9f;
	}
	
	// Aka cut scene
	private void DoIntro()
	{
		// Setup on the first intro frame. The cutscene plays only outside Arcade mode and only the
		// first time, using a level-persistent flag.
		if(time == 1)
		{
			os.AddHiddenAreaX(hiddenRect);
			if (main.gameData.gameMode == GameMode.Arcade)
				cutscene = false;
			else
			{
				cutscene = !os.levelPersistentFlags.Contains("MonstertruckIntro");
				if (cutscene)
					os.levelPersistentFlags.Add("MonstertruckIntro");
			}
			// The loop source is obtained once and reused by every later state, until
			// RemoveSoundLoop or Kill returns it.
			if(loopSource == null)
			{
				loopSource = snd.GetEnemyAudioSource();
			}
			loopSource.loop = false;
			loopSource.clip = snd.levelClips["MonstertruckIntro"];
			loopSource.Play();
			snd.StartEpicMusic();
			startTime = os.levelTime;
			// The cutscene pauses play, takes over the camera and eases it over 90 frames to a
			// view centered 280 px ahead of the truck.
			if(cutscene)
			{
				os.ResetPlayersKeys();
				os.PauseGame(this);
				os.SetMoveOK(false, true);
				os.objectMoveCam = true;
				main.GetBlackbars().FadeIn();
				Vector2 startCamPos = os.GetCamValues(1,0,0, false);
				easeX.Start((int)os.camX, (int)((x + 280) * myRes - gfx.screenWidth/2), 90, false, false);
				easeY.Start((int)os.camY, (int)(startCamPos.y), 90, false, false);
				os.hud.skipButton.Enable();
			}
		}
		// Skipping starts the ease-back at once and restarts the run timer.
		if (os.hud.skipButton.FrameEvent())
		{
			startTime = os.levelTime;
			os.hud.skipButton.Disable();
			easeBackTime = 0;
		}
		switch(time)
		{
			// At 96 the truck bursts through the intro wall with a small hop at speedX 3.5. Body
			// and wheels were hidden until now.
			case 96:
				SetBodySprite(5);
				y -= 5;
				speedY -= 0.5f;
				speedX = 3.5f;
				explodingWalls[0].StartExplosion();
				introWall.SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-4", 118));
				body.SetActive(true);
				for (int i = 0; i < 4; i++)
					wheels[i].SetActive(true);
				break;
			case 156:
				if(cutscene)
					easeBackTime = 0;
				break;
			case 196:
				if(cutscene)
					os.objectMoveCam = false;
				return;
		}
		// The ease-back updates its end point every frame to the live camera target, so it lands
		// where normal camera control will take over. After 90 frames the camera is released.
		if(easeBackTime >= 0)
		{
			if(easeBackTime == 0)
			{
				cutscene = false;
				os.hud.skipButton.Disable();
				camPos = os.GetCamValues(1,0,0, false);
				easeX.Start((int)os.camX, (int)camPos.x, 90, false, false);
				easeY.Start((int)os.camY, (int)camPos.y, 90, false, false);
                main.GetBlackbars().FadeOut();
                os.UnPauseGame();
                os.SetMoveOK(true, true);
				startTime = os.levelTime;
			}
			camPos = os.GetCamValues(1,0,0, false);
			easeX.UpdateEndValue(camPos.x);
			easeY.UpdateEndValue(camPos.y);
			os.camX = easeX.FrameEvent() + os.camBoingX.FrameEvent();
			os.camY = easeY.FrameEvent() + os.camBoingY.FrameEvent();
			easeBackTime += 1;
			if(easeBackTime == 90)
			{
				os.objectMoveCam = false;
				easeBackTime = -1;
			}
		}
		else if(cutscene)
		{
			os.camX = easeX.FrameEvent() + os.camBoingX.FrameEvent();
			os.camY = easeY.FrameEvent() + os.camBoingY.FrameEvent();
		}
		// The breakout timeline counts from frame 96. At 85 the truck bounces back at 60% reversed
		// speed, and it stops at 101.
		if(time < 96+106)
		{
			switch(time-96)
			{
				case 1:
					SetBodySprite(5);
					break;
				case 42:
					SetBodySprite(4);
					break;
				case 48:
					SetBodySprite(3);
					break;
				case 53:
					SetBodySprite(1);
					break;
				case 60:
					SetBodySprite(6);
					speedY -= 0.5f;
					break;
				case 64:
					SetBodySprite(7);
					break;
				case 72:
					SetBodySprite(6);
					break;
				case 78:
					SetBodySprite(1);
					break;
				case 85:
					SetBodySprite(5);
					speedX = -speedX * 0.6f;
					debris.SetSprite(frames[20]);
					break;
				case 94:
					SetBodySprite(4);
					break;
				case 101:
					SetBodySprite(3);
					speedX = 0f;
					break;
				case 105:
					PlayVoice("MonstertruckComment1");
					break;
			}
			wheelSpeed = speedX / 4;
			if(time > 96+85)
			{
				speedX *= 0.95f;
			}
		}
		else
		{
			// After frame 202 the alignment creep runs with its own counter starting at 1.
			AlignToDebris(time-96-106);
		}
	}
	
	
	// Takes over from DoIntro when the Monstertruck lands in front of the debris
	private void AlignToDebris(int inTime)
	{
		switch(inTime)
		{
			case 1:
				SetBodySprite(1);
				break;
			case 27:
				SetBodySprite(6);
				wheelSpeed = 1f;
				break;
			case 39:
				wheelSpeed = 0f;
				break;
			case 57:
				SetBodySprite(1);
				break;
			case 87:
				SetBodySprite(6);
				wheelSpeed = 1f;
				break;
			case 90:
				SetBodySprite(7);
				break;
			case 99:
				wheelSpeed = 0f;
				break;
			case 109:
				SetBodySprite(6);
				break;
			case 112:
				SetBodySprite(1);
				break;
			case 132:
				SetBodySprite(6);
				wheelSpeed = 1f;
				break;
			case 146:
				wheelSpeed = 0f;
				break;
			case 157:
				SetBodySprite(1);
				break;
			case 220:
				status = "stuck";
				time = 0;
				break;
		}
		if (x < debris.x -64)
		{
			if (wheelSpeed > 0f)
				x += 0.6f;
		}
		else
		{
			wheelFrontLocked = true;
		}
	}
	
	/// <summary>
	/// Ends once the point 160 px behind the truck is off screen. The wall sprites stay in place.
	/// </summary>
	private void DoOutro()
	{
		if (!os.IsInsideScreen(x - 160, y))
		{
			status = "done";
			body.SetActive(false);
			RemoveSoundLoop();
			if (hiddenRect != Rect.zero)
			{
				os.RemoveHiddenAreaX(hiddenRect, 0);
				hiddenRect = Rect.zero;
			}
			// Outside normal play only the sound and hidden area are released. The tile reset and
			// takeo activation are skipped.
			if (os.gameStatus == "play")
			{
				takeo.EntranceActivate();
				for (int i = 1; i <= 6; i++)
				{
					os.SetTileMaterialFromLoc(wallLocations[wallLocations.Length-1] + 16, 304-i*16, 0); // farthest border
					os.SetTileMaterialFromLoc(wallLocations[wallLocations.Length-1] + 32, 304-i*16, 0); // closest border
				}
			}
		}
	}
	
	private void DoWait()
	{
		if (CheckStartAction())
		{
			status = "intro";
			os.AddMoveObject(this);
			time = 0;
			speedX = 0;
		}
	}
	
	
	private bool CheckStartAction()
	{
		// With two players both must pass activationX. Otherwise only the single active player's x
		// is checked.
		if (os.TwoActivePlayers())
        {
            if (os.player.locX > activationX && os.playerB.locX > activationX)
            {
                return true;
            }
            return false;
        }
        return os.GetSingleActivePlayer().locX > activationX;
	}
	
	/// <summary>
	/// Limits each player's move. Until the truck is past 7000 (or 7188 for a player below y 208),
	/// a player whose x is below x + 50 is shoved to the bumper at the truck's speed. The player
	/// dies with no revive if at or below the truck's y. Later, players cannot pass 24 px beyond
	/// the last wall.
	/// </summary>
	public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
		if (status == "done")
			return;
		if (x <= 7000 || inY > 208 && x <= 7188)
		{
			if (inX - 50 < x)
			{
				os.DoBeHurt(x + 51, inY, "killcrate", Hurt.Source.hostile, Hurt.Target.nonPlayers);
				inPlayer.MovePlayer(x + 51, inY, speedX, 0f);
				if (inY >= y)
				{
					inPlayer.gameStatus = "waitdie";
					inPlayer.health = 0;
					inPlayer.dontRevive = true;
				}
			}
		}
		else if (inX > wallLocations[wallLocations.Length-1] + 24)
		{
			inPlayer.MovePlayer(wallLocations[wallLocations.Length-1] + 24, inY, 0f, 0f);
		}
	}
	
	public void RemoveSoundLoop()
	{
		// Safe to call twice, because the field is nulled after the source is returned.
		if(loopSource != null)
		{
			snd.ReturnEnemyLoop(loopSource, true);
			loopSource = null;
		}
	}
	
	/// <summary>
	/// Releases sounds, the hidden area and every sprite. wheels, walls and body are nulled, so no
	/// other method here may run after Kill.
	/// </summary>
	public override void Kill()
	{
		RemoveSoundLoop();
		os.RemoveMoveObject(this);
		takeo = null;
		debris.Kill();
		if (voice != null)
		{
			snd.ReturnEnemyLoop(voice, true);
			voice = null;
		}
		if (hiddenRect != Rect.zero)
		{
			os.RemoveHiddenAreaX(hiddenRect, 0);
			hiddenRect = Rect.zero;
		}
		if (introWall != null)
		{
			introWall.Kill();
			introWall = null;
		}
		for (int i = 0; i < explodingWalls.Length; i++)
			explodingWalls[i].Kill();
		for (int i = 0; i < wheels.Length; i++)
			wheels[i].Kill();
		wheels = null;
		for (int i = 0; i < walls.Length; i++)
			walls[i].Kill();
		walls = null;
		body.Kill();
		body = null;
		isOK = false;
		status = "killed";
	}
	
	private bool PlayVoice(string inClip)
	{
		// Refuses and returns false while any player voice or this truck's own voice is playing.
		// Callers ignore the result.
		if (snd.PlayerVoiceIsPlaying() || voice != null)
    		return false;
		voice = snd.GetEnemyAudioSource();
		voice.clip = snd.levelClips[inClip];
		voice.Play();
		return true;
	}
	
	/// <summary>
	/// Every body frame change goes through here so the wheels match the pose. Frames 1, 6 and 7
	/// share one layout, and frames 3–5 tilt the wheels by giving different heights.
	/// </summary>
	public void SetBodySprite(int inFrame)
	{
		body.SetSprite(frames[inFrame]);
		switch(inFrame)
		{
			case 0:
				wheelYPos[0] = wheelYPos[1] = wheelYPos[2] = wheelYPos[3] = wheelOffset;
				wheelXPos[0] = -40;
				wheelXPos[1] = 20;
				wheelXPos[2] = -24;
				wheelXPos[3] = 40;
				break;
			case 1:
			case 6:
			case 7:
				wheelYPos[0] = wheelYPos[1] = wheelYPos[2] = wheelYPos[3] = wheelOffset;
				wheelXPos[0] = -45;
				wheelXPos[1] = 18;
				wheelXPos[2] = -22;
				wheelXPos[3] = 40;
				break;
			case 2:
				wheelYPos[0] = wheelYPos[1] = wheelYPos[2] = wheelYPos[3] = wheelOffset;
				wheelXPos[0] = -50;
				wheelXPos[1] = 16;
				wheelXPos[2] = -9;
				wheelXPos[3] = 40;
				break;
			case 3:
				wheelYPos[0] = wheelYPos[2] = 27;
				wheelYPos[1] = wheelYPos[3] = 25;
				wheelXPos[0] = -45;
				wheelXPos[1] = 18;
				wheelXPos[2] = -22;
				wheelXPos[3] = 40;
				break;
			case 4:
				wheelYPos[0] = wheelYPos[2] = 31;
				wheelYPos[1] = wheelYPos[3] = 21;
				wheelXPos[0] = -43;
				wheelXPos[1] = 19;
				wheelXPos[2] = -20;
				wheelXPos[3] = 39;
				break;
			case 5:
				wheelYPos[0] = 40;
				wheelYPos[2] = 40;
				wheelYPos[1] = 18;
				wheelYPos[3] = 12;
				wheelXPos[0] = -41;
				wheelXPos[1] = 24;
				wheelXPos[2] = -18;
				wheelXPos[3] = 50;
				break;
		}
	}
	
	/// <summary>
	/// 0 = None
	/// 1 = Start skippable
	/// 2 = End skippable
	/// </summary>
	/// <returns></returns>
	public int GetSkipLevel()
	{
		// Uses the leftmost active player, or 0 if none is active.
		float inPlayerX = 0;
		if (os.playerOnA && os.playerOnB)
			inPlayerX = Mathf.Min(os.player.locX, os.playerB.locX);
		else if (os.playerOnA)
			inPlayerX = os.player.locX;
		else if (os.playerOnB)
			inPlayerX = os.playerB.locX;
		// Example: truck at 4700 with wallIndex 1 (wall at 5088). A player at 5100 is past 4700 +
		// 360, so the result is 1. At 5200 the player is also past 5188, so the result is 2. At
		// the last wall, being past the blocker alone gives 2.
		bool hasPassedSkipBlocker = x + 360f < inPlayerX;
		if ((inPlayerX > wallLocations[wallIndex] + 100 || wallIndex == wallLocations.Length - 1) && hasPassedSkipBlocker)
			return 2;
		if (hasPassedSkipBlocker)
			return 1;
		return 0;
	}
}
