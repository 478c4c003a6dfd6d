/*
 * Runs a three-stage boss fight as a frame-driven state machine: a vehicle with a laser cannon
 * worked by a second character (stage 0), then a cabin the boss fires a blaster from (stage 1),
 * then the boss on foot with a chainsaw (stage 2). FrameEvent dispatches on status to DoPlay or
 * DoDying, moves the camera, drives the engine sound and copies the enemy's current material onto
 * the parts that belong to the current stage. DoPlay advances the shared time counter, which
 * schedules voice lines, car and wheel spawns, missile volleys and each stage's attack cycle;
 * UpdateAnim then plays the cannon sequence and exhaust jitter. Stage 0 ends inside DoPlay when
 * health falls below 60% of start, and stage 1 ends in DoGetHurt when the armour bar turns off,
 * which pauses play for a cutscene timed by playTime. Kill returns the audio sources and destroys
 * the sprite objects built in the constructor.
 */
using UnityEngine;

/// <summary>
/// Extends Enemy2; status, time, anims, health, hit box and the frames, snd, os and voice helpers
/// used below are not declared in this class.
/// </summary>
public class RingoRoadRage : Enemy2 {
	#region Old References
		private RingoSystem ringoSystem;
	#endregion
	#region New References
		private SpriteObject container;
		private SpriteObject cannon;
		private SpriteObject cabin;
		private SpriteObject jeff;
		private SpriteObject exhaust1;
		private SpriteObject exhaust2;
		private SpriteObject metalBars;
		private SpriteObject metalCork;
		private SpriteObject chainsaw;
		private Emoticon jeffEmoticon;
		private SpriteObject[] laser;
		private SpriteObject[] bulletHoles;
		/// <summary>
		/// Next free slot in bulletHoles; it only grows, so once all 40 holes are placed
		/// ReactToShot adds no more for the rest of the fight.
		/// </summary>
		private int bulletHoleIndex = 0;
	#endregion

	/// <summary>
	/// Either "idle" or "fire"; in stage 0 UpdateAnim reads it to choose between the crew idle loop
	/// and the 360-step firing sequence.
	/// </summary>
	string cannonState = "idle";
	/// <summary>
	/// Selects which group of three laser frames the flicker draws from: 0 gives frames 85-87, 1
	/// gives 88-90 and 2 gives 91-93.
	/// </summary>
	int laserFrameOffset = 0;
	/// <summary>
	/// Stage 2 counter: it times the cutscene while paused, then is reset to 0 on each playStatus
	/// change so every state measures its own length.
	/// </summary>
	int playTime = 0;
	/// <summary>
	/// Set to 120 when the cannon is destroyed; while above 0 the Artillery and RoadRage lines are
	/// held back, and when it reaches 0 the VortexDestroyed line plays.
	/// </summary>
	int vortexDestroyedReactionTimer = 0;
	/// <summary>
	/// Steps since the last SetCannonState or idle-loop restart; it is the case value for both
	/// switches in UpdateAnim.
	/// </summary>
	int cannonTime = 0;
	/// <summary>
	/// Incremented after each finished firing sequence; only even values let the cannon climb back
	/// toward y -39, so the raised position alternates between cycles.
	/// </summary>
	int cannonHeightIndex = 0;

	int stage = 0; //0 car, 1 cabin, 2 final boss
	/// <summary>
	/// Shared hurt box: 1000 wide for the laser beam in stage 0, replaced with a 20x15 chainsaw box
	/// when stage 2 starts; its x and y are recomputed before each use.
	/// </summary>
	Rect weaponCollider = new Rect(0, 0, 1000, 19);
	
	Sprite[] cannonFrames = null;

	/// <summary>
	/// Three car skins, each a frame array; carSprite picks one per slot.
	/// </summary>
	Sprite[][] carFrames = null;
	Rect carCollider = new Rect(0, 0, 18, 28);
	Easing[] carEaseY = null;
	/// <summary>
	/// Slots 0-2 hold cars and slots 3-5 hold wheels; DoPlay, StartCar and StartWheel split them
	/// with car.Length / 2.
	/// </summary>
	SpriteObject[] car = null;
	/// <summary>
	/// Bounce phase per slot, advanced each time that slot's ease finishes; it decides the next
	/// ease and when landing effects and the break-up happen.
	/// </summary>
	int[] carJumpIndex = new int[6];
	int[] carSprite = new int[6];

	/// <summary>
	/// Volley clock; starting above 600 makes the first DoPlay arm a volley at once by dropping it
	/// to -10.
	/// </summary>
	int missileTime = 900;
	/// <summary>
	/// Volley counter; its value mod 4 shifts the missile targets by 0, 14, 28 or 42.
	/// </summary>
	int missileFireIndex = 0;
	/// <summary>
	/// Pool slot of the next missile to launch in the current volley.
	/// </summary>
	int missileIndex = 0;

	/// <summary>
	/// Last material seen on the enemy renderer, cached so FrameEvent only copies it to the parts
	/// when it changes.
	/// </summary>
	Material material = null;
	Missile[] missiles;
	TargetMarker marker = null;
	int exhaustTime = 0;
	
	/// <summary>
	/// Rotating 1-based voice indices; each wraps with (i % n) + 1, n being the number of clips
	/// loaded for that group, so roadRageIndex 8 becomes 1.
	/// </summary>
	int lastLineIndex = 1;
	int roadRageIndex = 1;
	int reloadIndex = 1;
	int attackIndex = 1;
	int artilleryIndex = 1;

	/// <summary>
	/// DoGetHurt also uses this: on entering stage 2 health becomes startHealth times (1 - 0.8),
	/// one fifth of start.
	/// </summary>
	const float armourPercentage = 0.8f;
	const int stage0SegmentTime = 800;
	const int stage1SegmentTime = 920;
	const int stage2SegmentTime = 920;
	const int laserTime2 = 1600;
	/// <summary>
	/// Values of time that spawn cars: 530 in every stage, 800 in stages 1 and 2, 205 only in stage
	/// 2.
	/// </summary>
	const int carSpawnTime1 = 530;
	const int carSpawnTime2 = 800;
	const int carSpawnTime3 = 205;
	/// <summary>
	/// Pixels per frame that cars and wheels move left; it also seeds the debris speeds in DoPlay.
	/// </summary>
	const int carSpeed = 3;

	/// <summary>
	/// One swoosh source per car slot, taken on demand in StartCar and returned when that car
	/// breaks up or in Kill.
	/// </summary>
	AudioSource[] carSource = new AudioSource[3];
	/// <summary>
	/// Created in the init step of FrameEvent with the VortexFire clip, stopped when the cannon is
	/// destroyed and reused for the chainsaw clips in stage 2.
	/// </summary>
	AudioSource weaponSource = null;
	AudioSource engineSource = null;
	/// <summary>
	/// Spawn counter: mod 3 it picks the slot, and its parity picks a 170 or 220 rise value;
	/// StartWheel reads it without advancing it.
	/// </summary>
	int carIndex = 0;
	int fireIndex = 0;
	
	/// <summary>
	/// playedHint and hintTimer limit how often the stage 0 hint clip can repeat.
	/// </summary>
	private bool playedHint = false;
	private int hintTimer = 0;
	/// <summary>
	/// Stage 2 stamina: running adds the absolute speed each frame and jumping adds 300, idle2
	/// clears it, and above 600 the boss is sent to idle2.
	/// </summary>
	private float exhaustionMeter = 0;
	/// <summary>
	/// True during the stage 2 intro cutscene; it stops car and wheel spawns, car hurt checks and
	/// the stage 2 behaviour, and DoMoveCam then follows camEaseX and camEaseY.
	/// </summary>
	private bool paused = false;

	Easing camEaseX;
	Easing camEaseY;

	/// <summary>
	/// Builds every part at offsets from the start x and y, loads clips, fills the missile, car and
	/// bullet-hole pools and registers with os as a move object; Kill releases what is made here.
	/// </summary>
	public RingoRoadRage(Main inMain, RingoSystem inRingoSystem)
	{
		SetHurtControl(180);
		SetEnemyVars(inMain, 3563, 234, "EnemyRingo", "ринго лихач", true, 3, 60, armourPercentage);
		ringoSystem = inRingoSystem;
		SetPlayerStartPos(3180, 256, 1);

		cannonFrames = gfx.GetLevelGfx("Enemies/EnemyRingoCannon");
		//New Intro
		anims.Add("idle", new int[] { 18, 8, 19, 8, 20, 8, 19, 8 });
		anims.Add("turning", new int[] { 21, 8, 22, 8, 23, 1000 });
		anims.Add("turningBack", new int[] { 22, 8, 21, 8, 900, 1000 });
		anims.Add("honk", new int[] { 17, 60, 900, 1000 });

		anims.Add("callAirStrike", new int[] { 24, 180, 900, 1000 });

		anims.Add("turningFire", new int[] { 25, 8, 26, 8, 27, 8, 28, 8, 29, 8, 30, 1000 });
		anims.Add("revolverFire", new int[] { 96, 60, 31, 6, 32, 8, 30, 16, 96, 60, 33, 6, 34, 8, 30, 16 });
		anims.Add("turningBackFire", new int[] { 29, 8, 28, 8, 27, 8, 26, 8, 25, 8, 900, 1000 });
		
		// Set by DoGetHurt when stage 2 begins, while the fight is paused for the cutscene.
		anims.Add("intro", new int[] { 107, 263, 108, 10, 109, 10, 110, 10, 111, 10, 112, 24, 113, 10, 114, 10, 112, 39, 113, 10, 114, 10, 112, 1000 });
		
		// The stage 2 anims use frames 0-6 and 97-106, exactly the cases the chainsaw switch in
		// DoPlay positions the saw for.
		anims.Add("idle2", new int[] { 6, 12, 97, 7, 98, 7, 99, 12, 98, 7, 97, 7 });
		anims.Add("run", new int[] { 0, 5, 1, 5, 2, 5, 3, 5, 4, 5, 5, 5 });
		anims.Add("jump", new int[] { 102, 5, 103, 5, 104, 4, 105, 14, 106, 11, 105, 12, 104, 8, 102, 5, 103, 5, 102, 1000 });
		anims.Add("turn", new int[] { 100, 16, 101, 1000 });
		anims.Add("dying", new int[] { 10, 125, 11, 8, 12, 8, 13, 8, 14, 8, 15, 8, 16, 1000 });
		SetAnim("idle");
		animate = true;

		SetDir(1);
		// The sprite y subtracts yOffset, which the stage 2 jump arc changes.
		enemy.SetPos(x, y - yOffset);
		enemy.SetActive(true);
		enemy.SetLayer("Enemies2");

		// "init" lets the first FrameEvent create the engine and weapon sources before switching
		// to play.
		status = "init";
		playStatus = "none";
		time = 0;

		camEaseX = new Easing(0);
		camEaseY = new Easing(0);

		snd.AddLevelClip("Effects/Effects/RingoEngines", "Audio/Effects/Effects/RingoEngines");
		string soundPath = "Audio/Enemies/RingoRoadRage/";
		snd.AddLevelClip("BlasterRingo", soundPath + "BlasterRingo");
		snd.AddLevelClip("ChainsawAttack", soundPath + "ChainsawAttack");
		snd.AddLevelClip("ChainsawKickstart", soundPath + "ChainsawKickstart");
		snd.AddLevelClip("EnemySawIdle", soundPath + "ChainsawIdle");
		snd.AddLevelClip("EnemySawStart", "Audio/Enemies/Enemies/chainsaw_start");
		snd.AddLevelClip("EnemySawLoop", "Audio/Enemies/Enemies/chainsaw_loop");
		snd.AddLevelClip("EnemySawStop", "Audio/Enemies/Enemies/chainsaw_end");
		snd.AddLevelClip("VortexAppear", soundPath + "VortexAppear");
		snd.AddLevelClip("VortexFire", soundPath + "VortexFire");
		snd.AddLevelClip("VortexReload", soundPath + "VortexReload");

		snd.AddLevelClip("JeffReload1", voiceAddress + "JeffReload1");
		snd.AddLevelClip("JeffReload2", voiceAddress + "JeffReload2");
		
		snd.AddLevelClip("RingoHonk", soundPath + "Horn");
		snd.AddLevelClip("RingoCarBounce", soundPath + "CarBounce");
		snd.AddLevelClip("RingoCarSwoosh", soundPath + "CarSwoosh");
		snd.AddLevelClip("RingoCarHorns", soundPath + "CarHorns");

		// With two players, two extra weapon pickups are placed in the arena.
		if(main.gameData.players==2)
		{
			gfx.GetPickup("ak47", 2943, 180, ScoreType.None, "", 90);
			gfx.GetPickup("uzi", 3095, 240, ScoreType.None, "", 150);
		}
		
		// Keys built with enemyVersion must be requested with the same suffix: the Intro2, Attack,
		// Fire and Reload lookups add it, while Artillery, LastLines, RoadRage, CabinDestroyed and
		// VortexDestroyed do not.
		snd.AddLevelClip("Intro2"+enemyVersion, voiceAddress + "Intro2");
		snd.AddLevelClip("CabinDestroyed", voiceAddress + "CabinDestroyed");
		snd.AddLevelClip("VortexDestroyed", voiceAddress + "VortexDestroyed");
		// Each loop's count matches the modulus of the index that rotates through it in DoPlay (3,
		// 5, 3, 3, 3 and 8).
		for(int i = 1; i <= 3; i ++)
		{
			snd.AddLevelClip("Artillery" + i, voiceAddress + "Artillery" + i);
		}
		for(int i = 1; i <= 5; i ++)
		{
			snd.AddLevelClip("Attack" + i + enemyVersion, voiceAddress + "Attack" + i);
		}
		for(int i = 1; i <= 3; i ++)
		{
			snd.AddLevelClip("Fire" + i + enemyVersion, voiceAddress + "Fire" + i);
		}
		for(int i = 1; i <= 3; i ++)
		{
			snd.AddLevelClip("LastLines" + i, voiceAddress + "LastLines" + i);
		}
		for(int i = 1; i <= 3; i ++)
		{
			snd.AddLevelClip("Reload" + i + enemyVersion, voiceAddress + "Reload" + i);
		}
		for(int i = 1; i <= 8; i ++)
		{
			snd.AddLevelClip("RoadRage" + i, voiceAddress + "RoadRage" + i);
		}

		// Pool of holes stamped on the cabin in stage 1 by ReactToShot and hidden when the cabin
		// is destroyed.
		bulletHoles = new SpriteObject[40];
		for(int i = 0; i < bulletHoles.Length; i ++)
		{
			// 378 + i % 3 cycles three effect frames, so holes 0, 3, 6 and so on share a look.
			bulletHoles[i] = new SpriteObject(main, "RingoBulletHole" + i, gfx.GetEffectFrame(378 + i % 3), 0, 0, null, "Enemies2", -1);
		}
		// Replaces the array from the field initializer with a new empty one of the same size.
		carSource = new AudioSource[3];
		
		// emoPos holds the emoticon offset per sprite frame number, so the emoticon follows the
		// boss through the anims above.
		SetEmoticonVars(-10, -28);
		emoPos[0] = new Vector2(6, -49);
		emoPos[1] = new Vector2(6, -49);
		emoPos[2] = new Vector2(6, -49);
		emoPos[3] = new Vector2(6, -49);
		emoPos[4] = new Vector2(6, -49);
		emoPos[5] = new Vector2(6, -49);
		emoPos[6] = new Vector2(-4, -49);
		emoPos[10] = new Vector2(8, -46);
		emoPos[11] = new Vector2(7, -54);
		emoPos[12] = new Vector2(18, -45);
		emoPos[13] = new Vector2(22, -20);
		emoPos[17] = new Vector2(-12, -27);
		emoPos[18] = new Vector2(-9, -27);
		emoPos[19] = new Vector2(-8, -27);
		emoPos[20] = new Vector2(-8, -26);
		emoPos[21] = new Vector2(-9, -27);
		emoPos[22] = new Vector2(-10, -26);
		emoPos[23] = new Vector2(-11, -25);
		emoPos[24] = new Vector2(-9, -27);
		emoPos[25] = new Vector2(-12, -28);
		emoPos[26] = new Vector2(-9, -27);
		emoPos[27] = new Vector2(-8, -27);
		emoPos[28] = new Vector2(-4, -28);
		emoPos[29] = new Vector2(-3, -27);
		emoPos[30] = new Vector2(-3, -24);
		emoPos[31] = new Vector2(-2, -24);
		emoPos[32] = new Vector2(-2, -24);
		emoPos[33] = new Vector2(-3, -24);
		emoPos[34] = new Vector2(-3, -24);
		emoPos[35] = new Vector2(-8, -25);
		emoPos[36] = new Vector2(-5, -27);
		emoPos[37] = new Vector2(-4, -26);
		emoPos[38] = new Vector2(-3, -28);
		emoPos[39] = new Vector2(-3, -27);
		emoPos[40] = new Vector2(-3, -27);
		emoPos[96] = new Vector2(-3, -24);
		emoPos[97] = new Vector2(-2, -48);
		emoPos[98] = new Vector2(-1, -48);
		emoPos[99] = new Vector2(0, -46);
		emoPos[100] = new Vector2(-9, -49);
		emoPos[101] = new Vector2(-5, -51);
		emoPos[102] = new Vector2(-5, -43);
		emoPos[103] = new Vector2(-5, -41);
		emoPos[104] = new Vector2(-11, -47);
		emoPos[105] = new Vector2(-10, -55);
		emoPos[106] = new Vector2(-1, -54);
		emoPos[107] = new Vector2(-3, -51);
		emoPos[108] = new Vector2(-4, -48);
		emoPos[109] = new Vector2(-6, -42);
		emoPos[110] = new Vector2(-6, -40);
		emoPos[111] = new Vector2(-6, -42);
		emoPos[112] = new Vector2(-5, -50);
		emoPos[113] = new Vector2(-5, -50);
		emoPos[114] = new Vector2(-5, -50);
		
		// Container, cannon and bars are parented in a chain (cork to cannon, cannon to
		// container), so moving the cannon in UpdateAnim carries the cork, and laser positions are
		// computed from container plus cannon.
		container = new SpriteObject(main, "container", cannonFrames[0], (int)x - 88, (int)y + 30, gfx.levelSprite.transform, "Enemies2", 1);
		cannon = new SpriteObject(main, "cannon", frames[8], -26, -19, container.GetTransform(), "Enemies2", 2);
		metalBars = new SpriteObject(main, "metalbars", cannonFrames[7], 8, -8, container.GetTransform(), "Enemies2", 3);
		metalCork = new SpriteObject(main, "metalCork", frames[70], 26, -13, cannon.GetTransform(), "Enemies2", 4);
		// Parented to the enemy transform, so the offsets set by the chainsaw switch in DoPlay are
		// local to the boss.
		chainsaw = new SpriteObject(main, "chainsaw", frames[61], 0, 0, this.enemy.GetTransform(), "Enemies1", 1);

		weaponCollider = new Rect(0, 0, 1000, 19);

		// Cabin, crew and exhausts hang on the level sprite, not on the boss, so UpdateAnim
		// repositions the exhausts from x and y itself.
		cabin = new SpriteObject(main, "cabin", frames[9], (int)x - 18, (int)y + 22, gfx.levelSprite.transform, "Enemies2", -2);
		jeff = new SpriteObject(main, "Jeff", frames[41], (int)x - 46, (int)y + 11, gfx.levelSprite.transform, "Enemies2", -1);
		jeffEmoticon = new Emoticon(main, os.hud.GetPortrait("Jeff"), 2);
		exhaust1 = new SpriteObject(main, "exhaust1", frames[59], (int)x - 24, (int)y - 43, gfx.levelSprite.transform, "Enemies2", -2);
		exhaust2 = new SpriteObject(main, "exhaust2", frames[60], (int)x - 45, (int)y - 42, gfx.levelSprite.transform, "Enemies2", -2);
		
		carFrames = new Sprite[3][];
		carFrames[0] = gfx.GetLevelGfx("LevelObjects/CarCrate");
		carFrames[1] = gfx.GetLevelGfx("LevelObjects/CarCrate_1");
		carFrames[2] = gfx.GetLevelGfx("LevelObjects/CarCrate_2");
		car = new SpriteObject[6];
		car[0] = new SpriteObject(main, "car", carFrames[0][8], (int)x - 45, 256, gfx.levelSprite.transform, "Enemies2", 1, 1f, 1f, false);
		car[1] = new SpriteObject(main, "car", carFrames[0][8], (int)x - 45, 256, gfx.levelSprite.transform, "Enemies2", 1, 1f, 1f, false);
		car[2] = new SpriteObject(main, "car", carFrames[0][8], (int)x - 45, 256, gfx.levelSprite.transform, "Enemies2", 1, 1f, 1f, false);
		car[3] = new SpriteObject(main, "wheel", carFrames[0][19], 0, 0, gfx.levelSprite.transform, "Enemies2", 1, 1f, 1f, false);
		car[4] = new SpriteObject(main, "wheel", carFrames[0][19], 0, 0, gfx.levelSprite.transform, "Enemies2", 1, 1f, 1f, false);
		car[5] = new SpriteObject(main, "wheel", carFrames[0][19], 0, 0, gfx.levelSprite.transform, "Enemies2", 1, 1f, 1f, false);
		carCollider = new Rect(0, 0, 18, 28);
		// One ease per slot gives the vertical offset added to the road height 262.
		carEaseY = new Easing[6] { new Easing(0), new Easing(0), new Easing(0), new Easing(0), new Easing(0), new Easing(0) };
		
		// Eight reusable missiles; missileIndex wraps over them, and DoPlay updates all of them
		// every frame.
		missiles = new Missile[8];
		for(int i = 0; i < missiles.Length; i ++)
		{
			missiles[i] = new Missile(main);
		}

		// Registration as a move object is what routes player movement through CheckMoveObject,
		// and Kill undoes it.
		keepActive = true;
		os.AddMoveObject(this);

		// Play starts with time already at 50, so the first stage 0 cycle reaches its events 50
		// frames sooner than later cycles.
		time = 50;
		SetHitSize(100, 15, 64, 16);

		// 39 segments spaced 22 px leftward from 38 px left of the cannon, about 858 px of beam;
		// they stay hidden until the firing sequence switches them on.
		laser = new SpriteObject[39];
		for(int i = 0; i < laser.Length; i ++)
		{
			laser[i] = new SpriteObject(main, "laserPart" + i, null, (int)(container.x + cannon.x) - 38 - i * 22, 0, gfx.levelSprite.transform, "Enemies2", 3);
		}
	}

	/// <summary>
	/// After the base reacts to the new player count, the attack health value is set again to 120.
	/// </summary>
	public override void ChangedPlayerNumber(int inCount)
	{
		base.ChangedPlayerNumber(inCount);
		SetHealthToAttack(120);
	}

	/// <summary>
	/// Hands the camera to this object and snaps camPos through the instant branch of GetCamPos so
	/// the first DoMoveCam starts from the current position.
	/// </summary>
	public void StartCamera()
	{
		os.objectMoveCam = true;
		camPos = GetCamPos(true);
	}

	public override bool FrameEvent()
	{
		DoHurtControlFrameEvent();
		if(status == Enemy2.PLAY)
		{
			DoPlay();
		}
		else if(status == "dying")
		{
			DoDying();
		}
		else if(status == "init")
		{
			StartEngineSound();
			weaponSource = snd.GetEnemyAudioSource();
			weaponSource.clip = snd.levelClips["VortexFire"];
			status = Enemy2.PLAY;
		}
		// The camera is left alone while dying.
		if(status != "dying")
		{
			DoMoveCam();
		}
		// Only when the enemy's material changes is it copied, and only to the parts shown in the
		// current stage, so they render the same as the boss body.
		if(enemy.renderer.material != material)
		{
			material = enemy.renderer.material;
			if(stage == 0)
			{
				cannon.renderer.material = material;
				metalCork.renderer.material = material;
			}
			else if(stage == 1)
			{
				cabin.renderer.material = material;
				exhaust1.renderer.material = material;
				exhaust2.renderer.material = material;
				for(int i = 0; i < bulletHoles.Length; i ++)
				{
					bulletHoles[i].renderer.material = material;
				}
			}
			else
			{
				chainsaw.renderer.material = material;
			}
		}
		DoEngineSound();
		return base.FrameEvent();
	}

	void DoPlay()
	{
		time ++;
		CheckHitFlash();
		// Stage 2 turns, jumps and the hint checks use this closest active player.
		player = os.GetClosestPlayer(x, y, true);

		//Cars
		for(int i = 0; i < car.Length; i ++)
		{
			if(car[i].isActive)
			{
				bool reverse = i >= car.Length/2;
				car[i].time ++;
				// Moves 3 px left per frame; the ease value is a negative offset above road height
				// 262.
				car[i].SetPos(car[i].x - carSpeed, 262 + carEaseY[i].FrameEvent());
				if(!reverse)
				{
					// Cars show frames 13 down to 8, stepping every 8 frames during the first two
					// bounce phases and every 4 after; at carJumpIndex 0 and car time 16, 16 / 8 =
					// 2 and 2 % 6 = 2 gives frame 11.
					car[i].SetSprite(carFrames[carSprite[i]][13 - ((car[i].time / (carJumpIndex[i] < 2 ? 8 : 4)) % 6)]);
					// Pan reaches full at 250 px from the players' centre; a car 125 px to the
					// right pans 0.5.
					carSource[i].panStereo = (car[i].x - os.GetPlayerCenterX()) / 250f;
					carSource[i].volume = snd.GetDistanceVolume(car[i].x - os.GetPlayerCenterX(), 400, 1.3f, 0);
					if(car[i].time % 8 == 0)
					{
						os.effects.AddEffect("smoke3", 4, car[i].x, car[i].y - 20, 0, 0, UnityEngine.Random.value > 0.5f ? 1 : -1, null, "Level", 1);
					}
					// Random per-frame debris: 15% chance of a small piece, 1% of a larger one.
					if(Random.value < 0.15f)
					{
						os.flyingObjects.StartLargeDebris(new Sprite[7] {
							carFrames[carSprite[i]][35],
							carFrames[carSprite[i]][36],
							carFrames[carSprite[i]][37],
							carFrames[carSprite[i]][38],
							carFrames[carSprite[i]][39],
							carFrames[carSprite[i]][40],
							carFrames[carSprite[i]][41]
						}, car[i].x, car[i].y, -carSpeed + UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-4f, 0f)).SetAnimation(3, true, true);
					}
					if(Random.value < 0.01f)
					{
						os.flyingObjects.StartLargeDebris(new Sprite[7] {
							carFrames[carSprite[i]][28],
							carFrames[carSprite[i]][29],
							carFrames[carSprite[i]][30],
							carFrames[carSprite[i]][31],
							carFrames[carSprite[i]][32],
							carFrames[carSprite[i]][33],
							carFrames[carSprite[i]][34]
						}, car[i].x, car[i].y, -carSpeed + UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-3f, 0f)).SetAnimation(3, true, true);
					}
				}
				else
				{
					// Wheels cycle frames 19-21 from the global time, since StartWheel never
					// resets their own time.
					car[i].SetSprite(carFrames[0][19 + (time / 8) % 3]);
				}
				// Bounce trace for a car: StartCar rises 0 to -110; phase 0 falls back; phase 1
				// lands with debris, sound and camera bounce and rises to -75; phase 2 falls;
				// phase 3 breaks the car up and deactivates it.
				if(carEaseY[i].IsDone() && carJumpIndex[i] < 10)
				{
					// The third ease argument shrinks per phase: 53, 45 and 36 for phases 0, 1 and
					// 2; heights are -110 for phase 0 and -75 for phases 1 and 2.
					int framesPerPixel = (160 - carJumpIndex[i] * 25) / 3;
					int jumpHeight = -(110 - (carJumpIndex[i] + 1) / 2 * 35);
					if(carJumpIndex[i] % 2 == 0)
					{
						carEaseY[i].Start(jumpHeight, 0, framesPerPixel, false, true);
					}
					else if(carJumpIndex[i] >= 2)
					{
						// Phase 3 onward: the wheel or car becomes loose debris and the slot is
						// freed.
						if(reverse)
						{
							//reverse landing sound is handled through spriteobject's SetBounceEffect
							os.flyingObjects.StartLargeDebris(new Sprite[1] { car[i].GetSprite() }, car[i].x, car[i].y, -carSpeed, carSpeed).SetAnimation(2, true).SetLayer("Walls");
						}
						else
						{
							// The car's audio source is returned and the slot cleared, so the next
							// StartCar in this slot takes a fresh one.
							snd.ReturnEnemyLoop(carSource[i], true);
							carSource[i] = null;
							//actual explode sound is handled through spriteobject's SetBounceEffect
							os.flyingObjects.StartLargeDebris(new Sprite[6] {
								carFrames[carSprite[i]][8],
								carFrames[carSprite[i]][9],
								carFrames[carSprite[i]][10],
								carFrames[carSprite[i]][11],
								carFrames[carSprite[i]][12],
								carFrames[carSprite[i]][13]
							}, car[i].x, car[i].y, -carSpeed, carSpeed).SetAnimation(2, true).SetLayer("Walls");
						}
						car[i].SetActive(false);
					}
					else
					{
						if(reverse)
						{
							os.effects.AddEffect("smoke1", 4, car[i].x, car[i].y);
						}
						else
						{
							// Only the first landing sheds parts; later landings only give smoke,
							// sound and a camera bounce.
							if(carJumpIndex[i] == 1)
							{
								os.flyingObjects.StartLargeDebris(new Sprite[3] {
									carFrames[carSprite[i]][19],
									carFrames[carSprite[i]][20],
									carFrames[carSprite[i]][21]
								}, car[i].x, car[i].y, -carSpeed, -carSpeed + 1).SetAnimation(20, true, true).SetLayer("Walls");
								int startIndex;
								// Range with ints excludes the maximum, so 1 to 3 pieces, each
								// playing frames 22-27 from a random starting frame so they do not
								// spin in step.
								for(int k = 0, max = UnityEngine.Random.Range(1, 4); k < max; k ++)
								{
									startIndex = UnityEngine.Random.Range(0, 6);
									os.flyingObjects.StartLargeDebris(new Sprite[6] {
										carFrames[carSprite[i]][22 + startIndex],
										carFrames[carSprite[i]][22 + (startIndex + 1) % 6],
										carFrames[carSprite[i]][22 + (startIndex + 2) % 6],
										carFrames[carSprite[i]][22 + (startIndex + 3) % 6],
										carFrames[carSprite[i]][22 + (startIndex + 4) % 6],
										carFrames[carSprite[i]][22 + (startIndex + 5) % 6]
									}, car[i].x, car[i].y, UnityEngine.Random.Range(-carSpeed - 1f, carSpeed), UnityEngine.Random.Range(1f, carSpeed + 2), 1, UnityEngine.Random.Range(1, 3), 11, 0, 0.6f).SetAnimation(20, true).SetLayer("Walls").SetBounceEffect("smoke1");
								}
								os.flyingObjects.StartLargeDebris(new Sprite[4] {
									carFrames[carSprite[i]][15],
									carFrames[carSprite[i]][16],
									carFrames[carSprite[i]][17],
									carFrames[carSprite[i]][18]
								}, car[i].x, car[i].y, UnityEngine.Random.Range(-carSpeed + 1f, carSpeed - 1f), UnityEngine.Random.Range(1f, carSpeed + 1)).SetAnimation(20, true, true).SetLayer("Walls");
							}
							os.effects.AddEffect("smoke3", 4, car[i].x, car[i].y - 20, 0, 0, 1);
							// Replays the swoosh on each landing of a car.
							carSource[i].Play();
							os.BounceCam(carSpeed + 2, carSpeed + 4);
							snd.PlayLevelGameSound("RingoCarBounce", x - os.GetPlayerCenterX());
						}
						carEaseY[i].Start(0, jumpHeight, framesPerPixel, false, false, true);
					}
					carJumpIndex[i] ++;
				}
				// Only cars hurt players, and not during the cutscene; the 18x28 box is centred on
				// the car and stands on its y.
				if(!reverse && !paused)
				{
					carCollider.x = car[i].x - carCollider.width * 0.5f;
					carCollider.y = car[i].y - carCollider.height;
					os.CheckRectHurtPlayers(carCollider, -1, carSpeed, -1, 20, 2);
				}
			}
		}
		// Volley cycle outside stage 2: once missileTime passes 600 it drops to -10 and a new
		// volley is counted.
		if(missileTime > 600 && stage != 2)
		{
			missileTime = -10;
			missileFireIndex ++;
		}
		// While missileTime is negative and every present player is forecast (20 frames ahead)
		// right of 3080 + stage * 70, the clock is pushed back to 601 and then -10 again, so no
		// volley starts; otherwise it counts up.
		if(missileTime < 0 && (os.playerOnA == false || os.player.locX + os.player.speedX * 20 > 3080 + stage * 70) && (os.playerOnB == false || os.playerB.locX + os.playerB.speedX * 20 > 3080 + stage * 70))
		{
			if(stage != 2)
			{
				missileTime = 600 + 1;
			}
			else
			{
				// In stage 2 nothing resets the clock after 600, so a held negative value stays at
				// most -5 and no new volley is armed.
				missileTime = Mathf.Min(missileTime, -5);
			}
		}
		else
		{
			missileTime ++;
		}
		// At 0 the boss calls the strike (only from idle) and the missile slot restarts.
		if(missileTime == 0 && stage != 2)
		{
			if(animVer == "idle")
			{
				SetAnim("callAirStrike");
			}
			if(!voice.IsPlaying() && vortexDestroyedReactionTimer <= 0)
			{
				PlayVoice("Artillery" + artilleryIndex, true, true);
				artilleryIndex = (artilleryIndex % 3) + 1;
			}
			missileIndex = 0;
		}
		// Launches one missile every 30 frames from 60; stage 0 stops after 7 (at 240), stage 1
		// also launches the eighth at 270 and wraps the slot to 0.
		if(missileTime == 30 * missileIndex + 60)
		{
			if(missileIndex < 7 || stage == 1)
			{
				// Example: volley 2, missile 3 starts with 178 and 2800 + 180 + 28 = 3008.
				missiles[missileIndex].Start(100 + missileIndex * 26, 2800 + missileIndex * 60 + (missileFireIndex % 4 * 14));
				missileIndex = (missileIndex + 1) % missiles.Length;
			}
		}
		// 30% chance the player furthest away, if left of 3150, calls out the incoming strike.
		if(missileTime == 160)
		{
			if(UnityEngine.Random.value < 0.3f)
			{
				Player temp = os.GetFurthestPlayer(x, y);
				if(temp.locX < 3150)
				{
					snd.PlayPlayerLevelClip(temp, "special", false, true, true, "Incoming" + Random.Range(1, 4));
				}
			}
		}
		for(int i = 0; i < missiles.Length; i ++)
		{
			missiles[i].DoPlay(paused);
		}

		//Phases
		if(!paused)
		{
			// Outside the cutscene, time 530 spawns a car in every stage.
			if(time == carSpawnTime1)
			{
				StartCar();
			}
			// Stage 2 schedule over its 920-frame cycle: wheels at 145, 470 and 740, cars at 205,
			// 530 and 800.
			if(stage == 2)
			{
				if(time == 470 || time == 740 || time == 145)
				{
					snd.PlayLevelGameSound("RingoCarHorns", x - os.GetPlayerCenterX());
					StartWheel();
				}
				if(time == carSpawnTime2)
				{
					StartCar();
				}
				if(time == carSpawnTime3)
				{
					StartCar();
				}
			}
			else
			{
				// Stages 0 and 1 share a taunt at 530, a honk at 450 and a wheel at 470; stage 1
				// repeats the set at 800, 720 and 740 with a second car.
				if(time == carSpawnTime1)
				{
					if(!voice.IsPlaying() && vortexDestroyedReactionTimer <= 0)
					{
						PlayVoice("RoadRage" + roadRageIndex, true, true);
						roadRageIndex = (roadRageIndex % 8) + 1;
					}
				}
				else if(time == 450)
				{
					SetAnim("honk");
					snd.PlayLevelGameSound("RingoHonk", x - os.GetPlayerCenterX());
				}
				else if(time == 470)
				{
					snd.PlayLevelGameSound("RingoCarHorns", x - os.GetPlayerCenterX());
					StartWheel();
				}
				
				if(stage == 1)
				{
					if(time == carSpawnTime2)
					{
						if(!voice.IsPlaying() && vortexDestroyedReactionTimer <= 0)
						{
							PlayVoice("RoadRage" + roadRageIndex, true, true);
							roadRageIndex = (roadRageIndex % 8) + 1;
						}
					}
					else if(time == 720)
					{
						SetAnim("honk");
						snd.PlayLevelGameSound("RingoHonk", x - os.GetPlayerCenterX());
					}
					else if(time == 740)
					{
						snd.PlayLevelGameSound("RingoCarHorns", x - os.GetPlayerCenterX());
						StartWheel();
					}
					if(time == carSpawnTime2)
					{
						StartCar();
					}
				}
			}
		}
		// Runs even while paused, so the reaction line follows 120 frames after the cannon is
		// lost.
		if(vortexDestroyedReactionTimer > 0)
		{
			vortexDestroyedReactionTimer --;
			if(vortexDestroyedReactionTimer == 0)
			{
				PlayVoice("VortexDestroyed", true, true);
			}
		}
		switch(stage)
		{
			//Car (800 cycle time)
			#region case 0
				case 0:
					// fireIndex starts at 0, so the first chance plays nothing and only moves it
					// to 1; it then cycles 1, 2, 3.
					if(time == 80 || time == 1680)
					{
						if(!voice.IsPlaying())
						{
							if(fireIndex != 0)
								PlayVoice("Fire" + fireIndex + enemyVersion, true, true);
							fireIndex = (fireIndex % 3) + 1;
						}
					}
					if(time == 690 || time == 1490)
					{
						if(!voice.IsPlaying())
						{
							PlayVoice("Reload" + reloadIndex + enemyVersion, true, true);
							reloadIndex = (reloadIndex % 3) + 1;
						}
					}
					// Ten frames before the cycle ends the crew shows an alert and a reload clip,
					// 1 or 2 (Range excludes 3).
					if(time == 790 || time == 1590)
					{
						jeffEmoticon.Start("!", jeff.sprite, 0, -32);
						snd.PlayLevelGameSound("JeffReload" + Random.Range(1, 3), x - os.GetPlayerCenterX());
					}
					if(time == 1600)
					{
						SetCannonState("fire");
					}
					// The 800-frame stage 0 cycle ends by starting the cannon firing sequence in
					// UpdateAnim and restarting time.
					if(time >= 800)
					{
						SetCannonState("fire");
						time = 0;
					}

					//Hint
					if(!playedHint)
					{
						// Hint: a 0.3% per-frame chance while a present player has weaponId 0, if
						// the furthest player is within 300 px and in play.
						if(Random.value < 0.003f && ((os.playerOnA && os.player.weaponId == 0) || (os.playerOnB && os.playerB.weaponId == 0)))
						{
							Player temp = os.GetFurthestPlayer(x, y);
							if(Mathf.Abs(x - temp.locX) < 300 && temp.InPlay(false, true))
							{
								playedHint = true;
								snd.PlayPlayerLevelClip(temp, "special", false, true, true, "Ringo2");
								hintTimer = 0;
							}
						}
					}
					else if((os.playerOnA && os.player.weaponId == 0) || (os.playerOnB && os.playerB.weaponId == 0))
					{
						// After the hint, each frame some player still has weaponId 0 counts; past
						// 1200 frames the hint may play again.
						hintTimer ++;
						if(hintTimer > 20 * 60)
						{
							playedHint = false;
						}
					}

					// Cannon destroyed at 60% health: debris, hidden cannon parts, stage 1 hit
					// box, laser segments killed and the weapon sound stopped; time keeps running
					// into the stage 1 cycle.
					if(health < startHealth * 0.6f)
					{
						vortexDestroyedReactionTimer = 120;
						//Bolts
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[67] }, container.x + cannon.x, container.y + cannon.y, -3, -2).SetLayer("Walls");
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[68] }, x - 80, y - 35, -1, -4).SetLayer("Walls");
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[69] }, x - 100, y + 24, -4, 0).SetLayer("Walls");
						
						//Body
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[70] }, container.x + cannon.x + metalCork.x, container.y + cannon.y + metalCork.y, 1, -1).SetLayer("Walls");
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[71] }, x - 70, y - 10, -3, -2).SetLayer("Walls");
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[72] }, x - 80, y + 10, -3, 0).SetLayer("Walls");
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[73] }, x - 80, y, -2, -4).SetLayer("Walls");
						
						//Jeff
						os.flyingObjects.StartLargeDebris(new Sprite[1] { frames[115] }, jeff.x, jeff.y, -1, -1.5f).SetLayer("Walls");
						
						container.SetActive(false);
						cannon.SetActive(false);
						metalBars.SetActive(false);
						metalCork.SetActive(false);
						jeff.SetActive(false);

						stage ++;
						os.StartBigExplosion(x - 95, y, 1);
						os.StartBigExplosion(x - 60, y, 2);
						SetHitSize(50, 15, 42, 22);
						// laser is nulled here so Kill skips it; UpdateAnim only touches laser in
						// stage 0.
						if(laser != null)
						{
							for(int i = 0; i < laser.Length; i ++)
							{
								laser[i].Kill();
							}
							laser = null;
						}
						weaponSource.Stop();
					}
					break;
			#endregion
			//Cabin (920 cycle time)
			#region case 1
				case 1:
					//Idle time
					//Turning back to boss to be able to shoot him
					//Shoot in a certain cycle
					
					if(time >= 920)
					{
						// Stage 1 runs a 920-frame cycle; shooting needs the camera's right edge,
						// in world units, past 3420.
						time = 0;
					}
					else if(time == 5 && (os.camX/myRes)+os.camWidth > 3420)
					{
						SetAnim("turningFire");
					}
					else if(time == 65 && animVer == "turningFire")
					{
						SetAnim("revolverFire");
					}
					else if(time > 360 || (os.camX/myRes)+os.camWidth < 3420)
					{
						// After 360 frames, or once the camera pulls back, the turn back only
						// starts when animFrame is 6 and animTime is 1, a fixed point in the
						// revolverFire loop.
						if(animTime == 1 && animFrame == 6 && animVer == "revolverFire")
						{
							SetAnim("turningBackFire");
						}
					}

					if(animVer == "revolverFire")
					{
						// Two shots per 180 frames: charge at 0, sparks every 3 frames from 10 to
						// 58, fire at 60; the second shot repeats this at 90, 100-148 and 150;
						// time 215 gives 150, the second bullet.
						int specTime = (time - 65) % 180;
						if(specTime == 0)
						{
							snd.PlayLevelGameSound("BlasterRingo", x - os.GetPlayerCenterX());
							os.effects.AddEffect("blasterCharge", 2, -46, -14, 0, 0, -1, enemy.sprite);
						}
						// When time wraps to 0 during revolverFire, time - 65 is negative and C#
						// modulo keeps it negative, so no shot fires until time reaches 65 again.
						if(specTime >= 10 && specTime < 60 && (specTime - 10) % 3 == 0)
						{
							os.effects.AddEffect("blasterCharged", 2, -46, -14, 0, 0, -1, enemy.sprite);
						}
						if(specTime == 60)
						{
							os.AddEnemyBullet(19, x - 43, y - 14, -12, 0, -1, 1014, 10, true, 3, true);
						}

						if((time - 65) % 180 == 90)
						{
							snd.PlayLevelGameSound("BlasterRingo", x - os.GetPlayerCenterX());
							os.effects.AddEffect("blasterCharge", 2, -39, -3, 0, 0, -1, enemy.sprite);
						}
						if(specTime >= 100 && specTime < 150 && (specTime - 100) % 3 == 0)
						{
							os.effects.AddEffect("blasterCharged", 2, -39, -3, 0, 0, -1, enemy.sprite);
						}
						if(specTime == 150)
						{
							os.AddEnemyBullet(19, x - 37, y - 4, -12, 0, -1, 1014, 10, true, 3, true);
						}
						//Do fire
					}
					break;
			#endregion
			//Ringo (920 cycle time)
			#region case 2
				case 2:
					// Only stage 2 advances playTime, so it is still 0 when DoGetHurt starts the
					// cutscene.
					playTime ++;
					//Idle time
					//Play anim according to status
					//Move chainsaw accoring to status
					//Play sound accoding to status
					if(paused)
					{
						// Cutscene script by playTime: voice at 90, kickstart at 329, camera ease
						// at 405, saw start at 429, bars fading at 435, fight resumes at 466.
						if(playTime == 329)
						{
							weaponSource.clip = snd.levelClips["ChainsawKickstart"];
							weaponSource.Play();
						}
						else if(playTime == 405)
						{
							// Eases from the current camera to the boss view over 60 frames; from
							// 406 to 465 the end value is refreshed so it tracks the boss.
							camPos = GetCamPos(true);
							camEaseX.Start((int)os.camX, (int)camPos.x, 60);
							camEaseY.Start((int)os.camY, (int)camPos.y, 60);
						}
						else if(playTime == 435)
						{
							main.GetBlackbars().FadeOut(null, 30);
						}
						else if(playTime == 429)
						{
							weaponSource.clip = snd.levelClips["EnemySawStart"];
							weaponSource.Play();
						}
						else if(playTime == 466)
						{
							// Resume: looping saw, boss bar back in place, players free to move,
							// chainsaw box, boss facing left and running.
							weaponSource.loop = true;
							weaponSource.clip = snd.levelClips["EnemySawLoop"];
							weaponSource.Play();
							camToPart = 1;
							enemyHealthbar.SetBossBarTop(false);
							bountyName.SetBossPos(false);
							os.SetMoveOK(true, true);
							paused = false;
							weaponCollider = new Rect(0, 0, 20, 15);
							enemy.SetLayer("Enemies1");
							SetDir(-1);
							SetAnim("run");
							playStatus = "run";
							playTime = 0;
							voice.posX = 0;
							chainsaw.SetActive(true);
						}
						else if(playTime == 90)
						{
							PlayVoice("CabinDestroyed", true, true);
						}
						if(playTime > 405 && playTime <= 465)
						{
							camPos = GetCamPos(true);
							camEaseX.UpdateEndValue(camPos.x);
							camEaseY.UpdateEndValue(camPos.y);
						}
					}
					else
					{
						// Stage 2 cycle is 920 frames; it only times taunts and wheel or car
						// spawns, while behaviour follows playStatus.
						if(time >= 920)
						{
							time = 0;
						}
						
						if(time == 220 || time == 680)
						{
							if(!voice.IsPlaying())
							{
								PlayVoice("LastLines" + lastLineIndex, true, true);
								lastLineIndex = (lastLineIndex % 3) + 1;
							}
						}
						
						switch(playStatus)
						{
							case "run":
								// Accelerates 0.05 per frame toward dir, capped at 2, so from
								// standstill to full speed takes 40 frames.
								speedX = Mathf.Clamp(speedX + dir * 0.05f, -2, 2);
								if(playTime % 8 == 1)
								{
									os.effects.AddEffect("slide", 5, x + dir * 5, y, 0, 0, dir);
								}
								if(playTime % 4 == 1)
								{
									os.effects.AddEffect("smoke2", 4, x + 17 * dir - 4, y - 23, -dir, 1);
								}
								if(playTime == 1)
								{
									if(weaponSource.clip != snd.levelClips["EnemySawLoop"])
									{
										weaponSource.loop = false;
										weaponSource.clip = snd.levelClips["EnemySawStart"];
										weaponSource.Play();
									}
								}
								// When the start clip ends, the looping clip takes over.
								if(!weaponSource.isPlaying && weaponSource.clip == snd.levelClips["EnemySawStart"])
								{
									weaponSource.loop = true;
									weaponSource.clip = snd.levelClips["EnemySawLoop"];
									weaponSource.Play();
								}
								// Turns when the player is more than 40 px behind, or at the arena
								// ends 3556 and 2806.
								if((dir == 1 && (player.locX < x - 40 || x > 3556)) || (dir == -1 && (player.locX > x + 40 || x < 2806)))
								{
									SetAnim("turn");
									playStatus = "turn";
									playTime = 0;
								}
								else if(Mathf.Abs(x - (player.locX + player.speedX * 10)) < 30 && player.locY < y - 40)
								{
									// Jumps when the player, forecast 10 frames ahead, is within
									// 30 px and more than 40 px above.
									SetAnim("jump");
									playStatus = "jump";
									playTime = 0;
								}
								else
								{
									// At full speed 2 the meter passes 600 after 300 frames of
									// running.
									exhaustionMeter += Mathf.Abs(speedX);
									if(exhaustionMeter > 10 * 60)
									{
										SetAnim("idle2");
										playStatus = "idle2";
										playTime = 0;
									}
								}
								// Box centred 30 px ahead of the boss, its bottom 15 px above his
								// feet.
								weaponCollider.x = x + dir * (20 + 10) - weaponCollider.width * 0.5f;
								weaponCollider.y = y - 15 - weaponCollider.height;
								break;
							case "jump":
								speedX *= 0.93f;
								// Each jump frame adds 300, so a jump takes the meter past the 600
								// limit within two frames.
								exhaustionMeter += 5 * 60;
								float ratio = 0;
								// ratio follows half a sine from playTime 15 to 50; at 32,
								// sin(17/35 pi) is about 1, so the boss is about 22 px up.
								if(playTime >= 15 && playTime <= 50)
								{
									ratio = Mathf.Sin((playTime - 15) / 35f * Mathf.PI);
								}
								yOffset = -ratio * 22;
								if(ratio != 0 && playTime % 4 == 0)
								{
									os.effects.AddEffect("smoke2", 4, x + (1 - ratio) * 17 * dir - 4, y + yOffset - 23, 0, 0, 1);
								}
								if(playTime == 1 && !voice.IsPlaying())
								{
									PlayVoice("Attack" + attackIndex + enemyVersion, false, true);
									attackIndex = (attackIndex % 5) + 1;
								}
								if(playTime == 1)
								{
									weaponSource.Stop();
									weaponSource.PlayOneShot(snd.levelClips["ChainsawAttack"]);
								}
								if(playTime == 38)
								{
									// Direction flips mid-air at 38, so he lands facing the other
									// way.
									SetDir(-dir);
								}
								// At 72 the jump ends, with idle2 when the meter is over 600 or
								// another jump otherwise.
								if(playTime == 72)
								{
									if(exhaustionMeter > 10 * 60)
									{
										SetAnim("idle2");
										playStatus = "idle2";
										playTime = 0;
									}
									else
									{
										SetAnim("jump", true);
										playStatus = "jump";
										playTime = 0;
									}
								}
								// During the arc the box moves from 30 px ahead to above the boss,
								// up to 46 px higher at the peak.
								weaponCollider.x = x + (1 - ratio) * dir * 30 - weaponCollider.width * 0.5f;
								weaponCollider.y = y - 15 - ratio * 46 - weaponCollider.height;
								break;
							case "turn":
								speedX *= 0.9f;
								//Turn sound
								if(playTime == 1)
								{
									if(weaponSource.isPlaying && weaponSource.clip != snd.levelClips["EnemySawStop"])
									{
										weaponSource.loop = false;
										weaponSource.clip = snd.levelClips["EnemySawStop"];
										weaponSource.Play();
									}
								}
								// A turn lasts 23 frames and ends in a run the other way.
								if(playTime == 23)
								{
									SetDir(-dir);
									SetAnim("run");
									playStatus = "run";
									playTime = 0;
								}
								break;
							case "idle2":
								if(weaponSource.clip == snd.levelClips["EnemySawIdle"])
								{
									weaponSource.loop = true;
									weaponSource.clip = snd.levelClips["EnemySawIdle"];
									weaponSource.Play();
								}
								speedX *= 0.93f;
								// Resting clears the meter; after 104 frames he stops and jumps if
								// the player is within 40 px and over 30 px above, otherwise runs.
								exhaustionMeter = 0;
								if(playTime == 1)
								{
									if(weaponSource.isPlaying && weaponSource.clip != snd.levelClips["EnemySawStop"])
									{
										weaponSource.loop = false;
										weaponSource.clip = snd.levelClips["EnemySawStop"];
										weaponSource.Play();
									}
								}
								if(playTime % 20 == 0)
								{
									os.effects.AddEffect("smoke2", 4, x + 17 * dir - 4, y - 23, dir, 1);
								}
								if(playTime == 104)
								{
									speedX = 0;
									string nextState = "run";
									if(Mathf.Abs(x - player.locX) < 40 && player.locY < y - 30)
									{
										nextState = "jump";
									}
									SetAnim(nextState);
									playStatus = nextState;
									playTime = 0;
								}
								break;
							default:
								break;
						}
						//chainsaw anim
						switch(animFrameNr)
						{
							// Places and flips the saw for each sprite frame number; frame numbers
							// with no case keep the last position.
							case 0:
								chainsaw.SetPos(29, -18);
								chainsaw.SetSprite(frames[61]);
								chainsaw.SetDir(1);
								break;
							case 1:
								chainsaw.SetPos(29, -20);
								break;
							case 2:
								chainsaw.SetPos(28, -19);
								break;
							case 3:
								chainsaw.SetPos(29, -18);
								break;
							case 4:
								chainsaw.SetPos(30, -20);
								break;
							case 5:
								chainsaw.SetPos(30, -19);
								break;
							case 6:
								chainsaw.SetPos(23, -20);
								chainsaw.SetSprite(frames[62]);
								break;
							case 97:
								chainsaw.SetPos(23, -19);
								break;
							case 98:
								chainsaw.SetPos(23, -18);
								break;
							case 99:
								chainsaw.SetPos(23, -17);
								break;
							case 100:
								chainsaw.SetPos(19, -28);
								chainsaw.SetSprite(frames[62]);
								break;
							case 101:
								chainsaw.SetPos(-28, -33);
								chainsaw.SetSprite(frames[63]);
								chainsaw.SetDir(-1);
								break;
							case 102:
								chainsaw.SetPos(22, -12);
								chainsaw.SetSprite(frames[61]);
								break;
							case 103:
								chainsaw.SetPos(22, -11);
								chainsaw.SetSprite(frames[61]);
								break;
							case 104:
								chainsaw.SetPos(23, -23);
								chainsaw.SetSprite(frames[62]);
								break;
							case 105:
								chainsaw.SetPos(16, -37);
								chainsaw.SetSprite(frames[63]);
								break;
							case 106:
								chainsaw.SetPos(-6, -54);
								chainsaw.SetSprite(frames[64]);
								break;
							default:
								break;
						}
						// Keeps the boss between 2796 and 3566 and applies the jump offset to road
						// height 256.
						SetPos(Mathf.Clamp(x + speedX, 2796, 3566), 256 + yOffset);
						// The saw hurts only outside idle2; it blinks every 2 frames when active
						// and every 6 when resting.
						if(playStatus != "idle2")
						{
							os.CheckRectHurtPlayers(weaponCollider, dir, 2, -2, 20, 2);
							chainsaw.SetVisible(time/2 % 2 == 0);
						}
						else
						{
							chainsaw.SetVisible(time/6 % 2 == 0);
						}
					}
					if(weaponSource.isPlaying)
					{
						weaponSource.panStereo = (x - os.GetPlayerCenterX()) / 250f;
					}
					break;
			#endregion
		}
		
		// Shots, anims and the boss bar update every DoPlay, after the stage logic.
		CheckShot();
		UpdateAnim();
		enemyHealthbar.BossFrameEvent();
	}

	/// <summary>
	/// Shows the given container frame; frame 6 also shows cannon, bars and cork.
	/// </summary>
	public void SetVortexFrame(int inFrame)
	{
		container.SetSprite(cannonFrames[inFrame]);
		if(inFrame == 6)
		{
			cannon.SetActive(true);
			metalBars.SetActive(true);
			metalCork.SetActive(true);
		}
	}

	/// <summary>
	/// Resetting cannonTime restarts the UpdateAnim switch at step 1.
	/// </summary>
	public void SetCannonState(string state)
	{
		cannonState = state;
		cannonTime = 0;
	}
	
	/// <summary>
	/// Player right limit per stage: x 3390 in stage 0 and 3518 in stage 1, with speed cleared;
	/// stage 2 has no limit here.
	/// </summary>
	public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
		if(stage == 0)
		{
			if(inX > 3390)
			{
				inX = 3390;
				inPlayer.MovePlayer(inX, inY, 0, 0);
			}
		}
		else if(stage == 1)
		{
			if(inX > 3518)
			{
				inX = 3518;
				inPlayer.MovePlayer(inX, inY, 0, 0);
			}
		}
	}

	/// <summary>
	/// Starts the engine loop only once.
	/// </summary>
	public void StartEngineSound()
	{
		if(engineSource == null)
		{
			engineSource = snd.StartEnemyLoop("Effects/Effects/RingoEngines", 0.6f);
		}
	}
	public void DoEngineSound()
	{
		if(engineSource != null)
		{
			// Distance from the camera centre in world units to x 3600 sets volume (500 range) and
			// pan (full at 250).
			float xDist = 3600 - ((os.camX + gfx.screenWidth / 2f) / myRes);
			engineSource.volume = snd.GetDistanceVolume(xDist, 500, 1, 0);
			engineSource.panStereo = xDist / 250f;
		}
	}
	/// <summary>
	/// Returns the loop to the sound pool and clears it so later calls do nothing.
	/// </summary>
	void StopEngineSound()
	{
		if(engineSource != null)
		{
			snd.ReturnEnemyLoop(engineSource, true);
			engineSource = null;
		}
	}
	/// <summary>
	/// Each part is nulled after Kill so a repeated call skips it.
	/// </summary>
	public override void Kill()
	{
		base.Kill();
		StopEngineSound();
		os.RemoveMoveObject(this);
		ringoSystem = null;
		if(missiles != null)
		{
			for(int i = 0; i < missiles.Length; i ++)
			{
				missiles[i].Kill();
			}
			missiles = null;
		}
		// Loops over the three car slots; empty slots were never taken or were already returned.
		if(carSource != null)
		{
			for(int i = 0; i < 3; i ++)
			{
				if(carSource[i] != null)
				{
					snd.ReturnEnemyLoop(carSource[i], true);
				}
			}
			carSource = null;
		}
		if(weaponSource != null)
		{
			snd.ReturnEnemyLoop(weaponSource, true);
			weaponSource = null;
		}
		if(container != null)
		{
			container.Kill();
			container = null;
		}
		cannonFrames = null;
		if(cannon != null)
		{
			cannon.Kill();
			cannon = null;
		}
		if(metalBars != null)
		{
			metalBars.Kill();
			metalBars = null;
		}
		if(metalCork != null)
		{
			metalCork.Kill();
			metalCork = null;
		}
		if(chainsaw != null)
		{
			chainsaw.Kill();
			chainsaw = null;
		}
		if(laser != null)
		{
			for(int i = 0; i < laser.Length; i ++)
			{
				laser[i].Kill();
			}
			laser = null;
		}
		if(bulletHoles != null)
		{
			for(int i = 0; i < bulletHoles.Length; i ++)
			{
				bulletHoles[i].Kill();
			}
			bulletHoles = null;
		}
		carFrames = null;
		if(car != null)
		{
			for(int i = 0; i < car.Length; i ++)
			{
				car[i].Kill();
			}
			car = null;
		}
		carEaseY = null;
		if(cabin != null)
		{
			cabin.Kill();
			cabin = null;
		}
		if(jeff != null)
		{
			jeff.Kill();
			jeff = null;
		}
		if(exhaust1 != null)
		{
			exhaust1.Kill();
			exhaust1 = null;
		}
		if(exhaust2 != null)
		{
			exhaust2.Kill();
			exhaust2 = null;
		}
	}

	/// <summary>
	/// Runs after base anim each DoPlay; in stage 0 it plays the firing sequence or crew idle, and
	/// in every stage it jitters the exhausts.
	/// </summary>
	public override void UpdateAnim()
	{
		base.UpdateAnim();
		cannonTime ++;
		if(stage == 0)
		{
			if(cannonState == "fire")
			{
				// Before step 90 the cannon moves 1 px every other frame toward y -19; after 90 it
				// climbs back toward -39, only on even cannonHeightIndex.
				if(cannonTime < 90 && cannon.y < -19 && time % 2 == 0)
				{
					cannon.SetPosY(cannon.y + 1);
				}
				if(cannonTime > 90 && cannon.y > -39 && cannonHeightIndex % 2 == 0 && time % 2 == 0)
				{
					cannon.SetPosY(cannon.y - 1);
				}
				// Hit box follows the cannon: at y -19 the size is 34 high with 10, at y -39 it is
				// 54 with -10.
				SetHitSize(120, -70, 44 - (int)(cannon.y + 29), (int)(cannon.y + 29));
				switch(cannonTime)
				{
					//action4
					case 1:
						jeff.SetSprite(frames[45]);
						jeffEmoticon.SetPos(-4, -31);
						break;
					case 9:
						jeff.SetSprite(frames[46]);
						jeffEmoticon.SetPos(-6, -24);
						break;
					case 17:
						jeff.SetSprite(frames[47]);
						jeffEmoticon.SetPos(-6, -21);
						break;
					case 25:
						jeff.SetSprite(frames[48]);
						jeffEmoticon.SetPos(-6, -20);
						break;
					case 41:
						jeff.SetSprite(frames[49]);
						jeffEmoticon.SetPos(-7, -24);
						break;
					case 49:
						jeff.SetSprite(frames[50]);
						jeffEmoticon.SetPos(-11, -33);
						break;
					//action5
					case 57:
						jeff.SetSprite(frames[51]);
						jeffEmoticon.SetPos(-14, -33);
						break;
					case 69:
						jeff.SetSprite(frames[52]);
						jeffEmoticon.SetPos(-13, -32);
						snd.PlayLevelGameSound("VortexReload", x - os.GetPlayerCenterX());
						break;
					case 77:
						jeff.SetSprite(frames[53]);
						jeffEmoticon.SetPos(-17, -32);
						break;
					case 90:
						jeff.SetSprite(frames[54]);
						jeffEmoticon.SetPos(-11, -30);
						break;
					case 98:
						jeff.SetSprite(frames[55]);
						break;
					case 106:
						jeff.SetSprite(frames[56]);
						break;
					case 116:
						jeff.SetSprite(frames[57]);
						break;
					//WaitBeforeAction
					case 209:
						// Beam start: sound, segments on, first flicker group.
						weaponSource.Play();
						for(int i = 0; i < laser.Length; i ++)
						{
							laserFrameOffset = 0;
							laser[i].SetActive(true);
						}
						break;
					case 232:
						laserFrameOffset = 1;
						break;
					case 265:
						laserFrameOffset = 2;
						break;
					// The segments collapse into segment 0 stretched 500 times at the muzzle.
					case 285:
						cannon.SetSprite(frames[7]);
						for(int i = 1; i < laser.Length; i ++)
						{
							laser[i].SetActive(false);
						}
						laser[0].SetSprite(frames[94]);
						laser[0].SetScaleX(500);
						laser[0].SetPosX((int)(container.x + cannon.x) - 40);
						break;
					case 311:
						cannon.SetSprite(frames[83]);
						jeff.SetSprite(frames[58]);
						laser[0].SetSprite(frames[95]);
						laser[0].SetPosX((int)(container.x + cannon.x) - 38);
						break;
					// Case order in a switch does not matter; 309 still runs before 311.
					case 309:
						cannon.SetSprite(frames[8]);
						laser[0].SetSprite(null);
						break;
					case 332:
						jeff.SetSprite(frames[57]);
						break;
					case 338:
						jeff.SetSprite(frames[56]);
						break;
					case 339:
						cannon.SetSprite(frames[84]);
						laser[0].SetActive(false);
						laser[0].SetScaleX(1);
						break;
					case 345:
						jeff.SetSprite(frames[55]);
						break;
					case 351:
						cannon.SetSprite(frames[8]);
						break;
					case 353:
						jeff.SetSprite(frames[45]);
						jeffEmoticon.SetPos(-4, -31);
						break;
					case 360:
						// Back to idle; the next stage 0 cycle calls SetCannonState again.
						cannonState = "idle";
						cannonTime = 0;
						cannonHeightIndex ++;
						break;
				}
				// Segments follow the cannon's height every firing step.
				for(int i = 0; i < laser.Length; i ++)
				{
					laser[i].SetPosY((int)(container.y + cannon.y) - 20);
				}
				// From step 209 to 284, every 3 steps the camera shakes, each segment picks a
				// random frame from its group (Range excludes the top) and the cannon cycles
				// frames 79-82.
				if(cannonTime >= 209 && cannonTime < 285 && (cannonTime - 209) % 3 == 0)
				{
					os.BounceCam(0, -2 + os.GetRandomNumber() * 4);
					for(int i = 0; i < laser.Length; i ++)
					{
						laser[i].SetSprite(frames[UnityEngine.Random.Range(85 + laserFrameOffset * 3, 88 + laserFrameOffset * 3)]);
					}
					cannon.SetSprite(frames[79 + ((cannonTime - 209) / 3) % 4]);
				}
				else if(cannonTime > 310 && cannonTime < 338)
				{
					// Steps 311-337 are the damaging beam, with a stronger shake.
					os.BounceCam(0, -10 + os.GetRandomNumber() * 20);
					// The 1000-wide box ends at the beam start and sits 10 px lower than its top.
					weaponCollider.x = laser[0].x - weaponCollider.width;
					weaponCollider.y = laser[0].y - weaponCollider.height + 10;
					// Each present player not in hurt cooldown and alive is hit and stunned for
					// 30.
					if(os.playerOnA && os.player.noHurt == 0 && os.player.health > 0 && os.CheckRectCollidePlayer(os.player, weaponCollider) == true)
					{
						os.player.SetHit(-1, 2, -4, 40, false, Hurt.Source.hostile);
						os.player.ApplyEffectBzz(30);
					}
					if(os.playerOnB && os.playerB.noHurt == 0 && os.playerB.health > 0 && os.CheckRectCollidePlayer(os.playerB, weaponCollider) == true)
					{
						os.playerB.SetHit(-1, 2, -4, 40, false, Hurt.Source.hostile);
						os.playerB.ApplyEffectBzz(30);
					}
				}
			}
			else
			{
				// Crew idle: four frames, 8 steps each; the reset at 25 makes the next call step
				// 1.
				switch(cannonTime)
				{
					case 1:
						jeff.SetSprite(frames[41]);
						jeffEmoticon.SetPos(0, -34);
						break;
					case 9:
						jeff.SetSprite(frames[42]);
						jeffEmoticon.SetPos(0, -33);
						break;
					case 17:
						jeff.SetSprite(frames[43]);
						jeffEmoticon.SetPos(0, -32);
						break;
					case 25:
						jeff.SetSprite(frames[44]);
						jeffEmoticon.SetPos(0, -34);
						cannonTime = 0;
						break;
				}
			}
		}
		// Exhausts swap between two 1 px offsets every 2 frames, in every stage.
		exhaustTime ++;
		if((exhaustTime / 2) % 2 == 0)
		{
			exhaust1.SetPos((int)x - 24, (int)y - 43);
			exhaust2.SetPos((int)x - 45, (int)y - 42);
		}
		else
		{
			exhaust1.SetPos((int)x - 24, (int)y - 42);
			exhaust2.SetPos((int)x - 45, (int)y - 43);
		}
	}

	/// <summary>
	/// Hurt comments only in stage 2, where the boss himself is hit.
	/// </summary>
	protected override void CommentHurt(string inVer, int inVal)
	{
		if(stage != 2)
		{
			return;
		}
		
		base.CommentHurt(inVer, inVal);
	}

	/// <summary>
	/// camToPart is the target and camPart moves toward it by 0.01 per frame, so a full change
	/// takes 100 frames; camPart scales the 0.8 weight passed to GetCamValues.
	/// </summary>
	int camToPart = 1;
	float camPart = 1;
	public void DoMoveCam()
	{
		// In the cutscene only the eases move the camera, with no bounce.
		if(paused)
		{
			os.camX = camEaseX.FrameEvent();
			os.camY = camEaseY.FrameEvent();
			return;
		}
		if(camToPart == 0)
		{
			if(Mathf.Abs(os.GetFurthestPlayer(x, y).locX - x) < 300)
			{
				camToPart = 1;
			}
		}
		else
		{
			// Switches the target to 0 in stage 2 or when the closest player is over 400 px away;
			// back to 1 when the furthest player is within 300 px.
			if(stage == 2 || Mathf.Abs(os.GetClosestPlayer(x, y, true).locX - x) > 400)
			{
				camToPart = 0;
			}
		}
		if(camToPart == 0 && camPart > 0)
		{
			camPart -= (1/10f) / 10f;
		}
		if(camToPart == 1 && camPart < 1)
		{
			camPart += (1/10f) / 10f;
		}
		
		// The bounce eases are added after the smoothed position.
		camPos = GetCamPos(false);
		os.camX = camPos.x + os.camBoingX.FrameEvent();
		os.camY = camPos.y + os.camBoingY.FrameEvent();
	}

	/// <summary>
	/// Returns the stored camPos; the protected GetCamPos overload is the one that recomputes it.
	/// </summary>
	public Vector2 GetCamPos()
	{
		return camPos;
	}
	public void SetCamPos(Vector2 setPos) { camPos = setPos; }

	float lastX = 0;
	float smoothCamX = 0;
	float smoothCamY = 0;
	/// <summary>
	/// lastX chases x at a limited rate, GetCamValues turns it into a camera position, and
	/// smoothCamX and smoothCamY ease toward that; instant mode snaps all three to the current x.
	/// </summary>
	protected override Vector2 GetCamPos(bool inInstant = false)
	{
		lastX = os.LimitSmoothTo(3 * myRes, lastX, x, 20, 0.2f);
		camPos = os.GetCamValues(0, lastX, 500, false, 0.8f * camPart);
		smoothCamX = os.SmoothTo(smoothCamX, camPos.x, 8, 0.2f);
		smoothCamY = os.SmoothTo(smoothCamY, camPos.y, 8, 0.2f);
		smoothCamPos.x = smoothCamX;
		smoothCamPos.y = smoothCamY;
		// Without the snap the camera would ease in from old values after a jump cut.
		if(inInstant)
		{
			lastX = x;
			camPos = os.GetCamValues(0, lastX, 500, false, 0.8f * camPart);
			smoothCamX = camPos.x;
			smoothCamY = camPos.y;
			smoothCamPos = camPos;
		}

		return smoothCamPos;
	}
	
	/// <summary>
	/// Wheels use slot 3 + carIndex % 3 without advancing carIndex, so a wheel shares the index of
	/// the next car; the local time shadows the field.
	/// </summary>
	void StartWheel()
	{
		if(paused)
		{
			return;
		}
		int time;
		if(carIndex % 2 == 0)
		{
			time = 170;
		}
		else
		{
			time = 220;
		}
		// A rise of 170 or 220 gives a third ease argument of 56 or 73.
		int start = car.Length / 2;
		int setIndex = start + (carIndex % (car.Length / 2));
		car[setIndex].SetActive(true);
		carJumpIndex[setIndex] = 0;
		// Spawns at 3672 in stage 0 and 3800 later, off the right side.
		car[setIndex].SetPos(stage == 0 ? 3672 : 3800, 262);
		carEaseY[setIndex].Start(0, -110, time / 3, false, false, true);
	}
	/// <summary>
	/// Slots are reused round-robin: the fourth car restarts slot 0 even if its previous car is
	/// still on screen.
	/// </summary>
	void StartCar()
	{
		if(paused)
		{
			return;
		}
		int time;
		if(carIndex % 2 == 0)
		{
			time = 170;
		}
		else
		{
			time = 220;
		}
		os.BounceCam(10, 10);
		// Car slots 0-2; carIndex 4 gives slot 1.
		int setIndex = carIndex % (car.Length / 2);
		car[setIndex].SetActive(true);
		carSprite[setIndex] = UnityEngine.Random.Range(0, 3);
		carJumpIndex[setIndex] = 0;
		car[setIndex].time = 0;
		car[setIndex].SetPos(stage == 0 ? 3672 : 3800, 262);
		carEaseY[setIndex].Start(0, -110, time / 3, false, false, true);
		// Sources are only taken when a slot has none, and reused after that.
		if(carSource[setIndex] == null)
		{
			carSource[setIndex] = snd.GetEnemyAudioSource();
			carSource[setIndex].clip = snd.levelClips["RingoCarSwoosh"];
		}
		carSource[setIndex].Play();
		carIndex ++;
	}

	/// <summary>
	/// Runs once when time reaches 1: stops the engine, returns the weapon source and hides the
	/// saw; the null check also keeps Kill from returning it again.
	/// </summary>
	protected override void DoDying()
	{
		time ++;
		if(time == 1)
		{
			if(weaponSource != null)
			{
				StopEngineSound();
				snd.ReturnEnemyLoop(weaponSource, true);
				weaponSource = null;
				chainsaw.SetActive(false);
			}
		}
		base.DoDying();
	}

	/// <summary>
	/// Stage 2 uses the normal reaction; stages 0 and 1 ricochet off metal, and stage 1 also stamps
	/// holes.
	/// </summary>
	protected override void ReactToShot(int[] inHurtArray)
	{
		if(stage == 2)
		{
			base.ReactToShot(inHurtArray);
			return;
		}
		if(stage == 1)
		{
			if(bulletHoleIndex < bulletHoles.Length)
			{
				// Range with ints excludes the top: x jitter -5..8, y jitter -2..2; these locals
				// shadow x and y only inside this block, so the metal sound below uses the boss x.
				int x = inHurtArray[2] + UnityEngine.Random.Range(-5, 9);
				int y = inHurtArray[3] + UnityEngine.Random.Range(-2, 3);
				bool canPlace = true;
				// A hole is rejected when its x + y sum is within 1 of an existing hole's.
				for(int i = 0; i < bulletHoleIndex; i ++)
				{
					//Prevent stacking
					if(Mathf.Abs((x + y) - (bulletHoles[i].x + bulletHoles[i].y)) < 1)
					{
						canPlace = false;
						break;
					}
				}
				if(canPlace)
				{
					// Holes only land on the cabin, at or below y 198 and left of 3531, except a
					// door area between 3511-3521 and 209-219.
					if(y >= 198 && x <= 3530)
					{
						if(x > 3511 && x < 3521 && y > 209 && y < 219)
						{
							//bullet hole on door, don't place
						}
						else
						{
							bulletHoles[bulletHoleIndex].SetPos(x, y);
							bulletHoles[bulletHoleIndex].SetActive(true);
							bulletHoleIndex ++;
						}
					}
				}
			}
		}
		snd.PlayHitMetal(x - os.GetPlayerCenterX());
		os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
	}

	/// <summary>
	/// Always passes direction 0 to the base; stage 1 ends here once the armour bar turns off.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		bool temp = base.DoGetHurt(inVer, inVal, 0);
		if(stage == 1 && enemyHealthbar.armorOn == false)
		{
			paused = true;
			SetEmoticonVars(-4, -50);
			os.SetMoveOK(false, true);
			main.GetBlackbars().FadeIn(null, 30);
			camPos = os.GetCamValues(1, 0, 0, false, 1, -1);
			// Camera eases over 120 frames to centre on the boss; DoMoveCam follows these while
			// paused.
			camEaseX.Start(os.camX, (int)((x * myRes) - gfx.screenWidth / 2), 120);
			camEaseY.Start(os.camY, (int)(y - os.camHeight / 2), 120);
			enemyHealthbar.SetBossBarTop(true);
			bountyName.SetBossPos(true);
			stage ++;
			SetAnim("intro", false);
			SetPos(x - 4, y + 22);
			SetHitSize(24, 24, 46, 0);
			// Health becomes one fifth of start for stage 2.
			health = (int)(startHealth * (1 - armourPercentage));
			os.flyingObjects.StartLargeDebris(new Sprite[] { frames[59] }, exhaust1.x, exhaust1.y, -3, -3).SetLayer("Walls");
			os.flyingObjects.StartLargeDebris(new Sprite[] { frames[60] }, exhaust2.x, exhaust2.y, -4, -2);
			os.flyingObjects.StartLargeDebris(new Sprite[] { frames[75] }, x, y, -3, -1).SetLayer("Walls");
			os.flyingObjects.StartLargeDebris(new Sprite[] { frames[76] }, x, y - 10, -3, -4).SetLayer("Walls");
			os.StartBigExplosion(x, y, 1);
			for(int i = 0; i < bulletHoles.Length; i ++)
			{
				bulletHoles[i].SetActive(false);
			}
			cabin.SetActive(false);
			exhaust1.SetActive(false);
			exhaust2.SetActive(false);
		}
		return temp;
	}
	
	/// <summary>
	/// The checkpoint start does nothing for this boss.
	/// </summary>
	public override void StartFromCheckpoint(){ }
}
