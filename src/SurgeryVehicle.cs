/*
 * Runs a checkpoint vehicle that drives in, kicks one or both players out of its door, then idles
 * with voice lines and thrown beer cans. Game calls FrameEvent each frame once ActivateObject has
 * registered it. The string in status selects which Do method runs, and each Do method counts time
 * up from zero and acts on exact frame numbers. Entry points (CheckPointReached,
 * StartFromCheckPoint, InstantShow) set position, startVersion and status, and Reset hides
 * everything and returns to "idle". While walls are on, CheckMoveObject holds players between two
 * rectangles until the kick frame removes it.
 */
using System;
using UnityEngine;

public class SurgeryVehicle : PlayObject
{
	private Game game;

	private Gfx gfx;

	private Snd snd;

	private Sprite[] frames;

	private SpriteObject vehicle;

	private SpriteObject wheels;

	private SpriteObject door;

	private SpriteObject lightBlue;

	private SpriteObject lightRed;

	private SpriteObject lightsBack;

	/// <summary>
	/// Slot in the ring of ten cans that the current drinking animation uses; it advances only
	/// after a can has settled.
	/// </summary>
	private int canIndex;

	private SpriteObject[] cans;

	/// <summary>
	/// State machine key read by FrameEvent: "idle", "movein", "waitKick", "kick" or "show".
	/// </summary>
	private string status = "idle";

	/// <summary>
	/// Frames since the current drinking line started; -1 means no can is being animated.
	/// </summary>
	private int canTime = -1;

	/// <summary>
	/// "second" kicks out only the player who is not on, "both" kicks out every player who is on;
	/// set by the entry points before the kick runs.
	/// </summary>
	private string startVersion;

	/// <summary>
	/// Frame counter for the current status; each status change resets it to 0.
	/// </summary>
	private int time;

	private int lightIndex;

	private int lightTime;

	private bool isActive;

	private float x;

	private float y;

	/// <summary>
	/// Bounce offset added to y when drawing, taken from boing and truncated to whole pixels.
	/// </summary>
	private float addY;

	private float toX;

	private float toY;

	private int dir;

	private int frameNr;

	private float camX;

	private float camY;

	private bool instant;

	/// <summary>
	/// Half the screen width in world units, used to start the drive-in off screen.
	/// </summary>
	private int offScreenX;

	/// <summary>
	/// Starts random in 0..19, so only values below 5 reach the scripted early comments in
	/// PlayKickComment.
	/// </summary>
	private int commentNr;

	private bool hailPlayer;

	private bool playIdle;

	private bool playerKickResponds;

	private int idleIndex;

	/// <summary>
	/// Index and bundle of the last kick line, so the random pick in PlayKickComment does not
	/// repeat it straight away.
	/// </summary>
	private int lastKickIndex = -1;

	private string lastKickBundle;

	private Easing easeX;

	private Easing easeY;

	private Boing boing;

	private int groundY;

	private SurgeryKick kickPlayer1;

	private SurgeryKick kickPlayer2;

	private bool kickPlayer1on;

	private bool kickPlayer2on;

	private Vector2 camPos;

	private bool camOn;

	private bool wallsOn;

	private int vehicleFrame;

	/// <summary>
	/// Side barriers used by CheckMoveObject while wallsOn; each is 100 wide and 800 tall.
	/// </summary>
	private Rect wall1;

	private Rect wall2;

	private bool kicking;

	private int areaLevel;

	private Voice voice;

	/// <summary>
	/// Time.time of the last can bounce sound, used to allow at most one every 7 seconds.
	/// </summary>
	private float canSoundTime;

	private string layer;

	public SurgeryVehicle(Main inMain, Game inGame)
	{
		main = inMain;
		game = inGame;
		gfx = main.gfx;
		snd = main.snd;
		// Must run before the can loop below, which reads frames[25] from the set InitLevel loads.
		InitLevel();
		layer = "Enemies2";
		vehicle = new SpriteObject(main, "SurgeryVehicle");
		vehicle.SetLayer(layer);
		vehicle.SetSortingOrder(-80);
		// Example: a screen width of 1920 with myRes 4 gives 240.
		offScreenX = gfx.screenWidth / gfx.myRes / 2;
		wheels = new SpriteObject(main, "SurgeryWheels");
		wheels.SetLayer(layer);
		wheels.SetSortingOrder(-81);
		door = new SpriteObject(main, "SurgeryDoor");
		door.SetLayer(layer);
		door.SetSortingOrder(-79);
		// The light sprites are parented to the vehicle transform, so their SetPos values in
		// SetFrameNr are offsets from the body.
		lightsBack = new SpriteObject(main, "SurgeryBackLights", null, 18, -51, vehicle.GetTransform(), layer, -79);
		lightBlue = new SpriteObject(main, "SurgeryRedLight", null, 0, 0, vehicle.GetTransform(), layer, -78);
		lightRed = new SpriteObject(main, "SurgeryBlueLight", null, 0, 0, vehicle.GetTransform(), layer, -79);
		voice = new Voice(main, vehicle.sprite, 6f, -52f, "P!", game.hud.GetPortrait("Tony"), 2);
		voice.asyncPath = "/audio/voices/tony/tony";
		voice.keepOnKill = true;
		easeX = new Easing();
		easeY = new Easing();
		boing = new Boing(0.15f, 0.7f);
		kickPlayer1 = new SurgeryKick(main, 1);
		kickPlayer2 = new SurgeryKick(main, 2);
		cans = new SpriteObject[10];
		for (int i = 0; i < cans.Length; i++)
		{
			// Sorting orders -78 to -69 place each can above the body at -80.
			cans[i] = new SpriteObject(main, "beerCan", frames[25], 0, 0, null, layer, -78 + i);
		}
		commentNr = UnityEngine.Random.Range(0, 20);
		lightTime = 0;
	}

	/// <summary>
	/// Packs area and level into two digits, both read as 1-based. Example: areaNr 2, levelNr 1
	/// gives 32, which loads CheckpointArea3. Values outside 42..49, 32..39 and 23..29, such as 41
	/// or 31, load the default set.
	/// </summary>
	public void InitLevel()
	{
		areaLevel = (main.gameData.areaNr + 1) * 10 + (main.gameData.levelNr + 1);
		if (areaLevel >= 42 && areaLevel < 50)
		{
			frames = gfx.GetLevelGfx("LevelObjects/Anims/CheckpointArea4");
		}
		else if (areaLevel >= 32 && areaLevel < 40)
		{
			frames = gfx.GetLevelGfx("LevelObjects/Anims/CheckpointArea3");
		}
		else if (areaLevel >= 23 && areaLevel < 30)
		{
			frames = gfx.GetLevelGfx("LevelObjects/Anims/CheckpointArea2");
		}
		else
		{
			frames = gfx.GetLevelGfx("LevelObjects/Anims/Checkpoint");
		}
	}

	/// <summary>
	/// Hides every part and clears kick state. Clearing isActive lets a later ActivateObject
	/// register the object with the game again.
	/// </summary>
	public void Reset()
	{
		voice.Stop();
		vehicle.SetSprite(null);
		vehicle.SetActive(false);
		door.SetSprite(null);
		door.SetActive(false);
		wheels.SetSprite(null);
		wheels.SetActive(false);
		lightsBack.SetSprite(null);
		lightsBack.SetActive(false);
		lightBlue.SetSprite(null);
		lightBlue.SetActive(false);
		lightRed.SetSprite(null);
		lightRed.SetActive(false);
		kickPlayer1.Reset();
		kickPlayer2.Reset();
		kickPlayer1on = false;
		kickPlayer2on = false;
		for (int i = 0; i < cans.Length; i++)
		{
			cans[i].SetActive(false);
		}
		vehicleFrame = 0;
		isActive = false;
		status = "idle";
	}

	/// <summary>
	/// Area 0 level 1 (areaLevel 12) draws on "Enemies3"; every other level uses "Enemies2". The
	/// cans keep the layer set at construction.
	/// </summary>
	private void UpdateLayer()
	{
		layer = "Enemies2";
		if (main.gameData.areaNr == 0 && main.gameData.levelNr == 1)
		{
			layer = "Enemies3";
		}
		vehicle.SetLayer(layer);
		wheels.SetLayer(layer);
		door.SetLayer(layer);
		lightsBack.SetLayer(layer);
		lightBlue.SetLayer(layer);
		lightRed.SetLayer(layer);
	}

	/// <summary>
	/// With startVersion fixed to "second", an instant checkpoint waits to kick only when
	/// CheckStartSecondPlayer is true; otherwise Tony just shows and hails. Walls are computed
	/// after StartMoveInVehicle so they use its new toX.
	/// </summary>
	public void CheckPointReached(Checkpoint inCheckpoint)
	{
		startVersion = "second";
		if (inCheckpoint.instant)
		{
			toX = x;
			toY = y;
			if (startVersion == "both" || (startVersion == "second" && CheckStartSecondPlayer()))
			{
				status = "waitKick";
			}
			else
			{
				status = "show";
				hailPlayer = true;
				playIdle = true;
			}
			time = 0;
		}
		else
		{
			StartMoveInVehicle(inCheckpoint);
		}
		if (CheckStartSecondPlayer())
		{
			wallsOn = true;
			if (dir == 1)
			{
				// With dir 1 and toX 1000, players are kept between x 900 (right edge of wall1)
				// and x 1120 (left edge of wall2); for any other dir the gap ends at x 1200.
				wall1 = new Rect(toX - 200f, y - 500f, 100f, 800f);
				wall2 = new Rect(toX + 120f, y - 500f, 100f, 800f);
			}
			else
			{
				wall1 = new Rect(toX - 200f, y - 500f, 100f, 800f);
				wall2 = new Rect(toX + 200f, y - 500f, 100f, 800f);
			}
			// Registers for CheckMoveObject calls; DoKick removes it on frame 6, when the door
			// opens.
			game.AddMovePlayObject(this);
		}
		// Tested against x as left by the code above, which after StartMoveInVehicle is the
		// off-screen start position.
		if (areaLevel == 42 && x > 4096f)
		{
			snd.SetPlayingSpecialMusic(false);
		}
	}

	/// <summary>
	/// Restart path: places the vehicle at once beside the checkpoint and goes straight to
	/// "waitKick" with startVersion "both", so every player who is on gets kicked out.
	/// </summary>
	public void StartFromCheckPoint(Checkpoint inCheckpoint)
	{
		startVersion = "both";
		game.RemoveContinue();
		instant = inCheckpoint.instant;
		dir = inCheckpoint.vehicleDir;
		groundY = (int)inCheckpoint.y;
		// Vehicle sits 34 units from the checkpoint in its facing direction and 4 above the
		// ground.
		x = inCheckpoint.x + 34 * dir;
		y = groundY - 4;
		ActivateObject();
		kicking = true;
		ActivateVehicle();
		status = "waitKick";
		time = 0;
	}

	/// <summary>
	/// Shows a parked vehicle without a kick. It returns early when a kick is pending, so an active
	/// "waitKick" is not replaced by "show".
	/// </summary>
	public void InstantShow(Checkpoint inCheckpoint)
	{
		if (status == "waitKick" && isActive)
		{
			return;
		}
		instant = true;
		groundY = (int)inCheckpoint.y;
		dir = inCheckpoint.vehicleDir;
		x = inCheckpoint.x + 34 * dir;
		y = groundY - 4;
		ActivateObject();
		kicking = true;
		ActivateVehicle();
		status = "show";
		playIdle = false;
	}

	/// <summary>
	/// Frame 5 faces right and frame 6 is the mirrored frame for any other dir.
	/// </summary>
	private void ActivateVehicle()
	{
		SetFrameNr((dir == 1) ? 5 : 6);
		lightsBack.SetActive(true);
		lightRed.SetActive(true);
		lightBlue.SetActive(true);
		vehicle.SetActive(true);
		door.SetActive(false);
		UpdatePos();
		vehicle.SetDir(dir);
		ActivateObject();
	}

	public void InstantHide(Checkpoint inCheckpoint)
	{
	}

	/// <summary>
	/// Starts the drive-in (offScreenX + 120) units beyond the target on the dir side and 80 above
	/// it. Example: offScreenX 240, dir 1, toX 1000 gives start x 1360.
	/// </summary>
	private void StartMoveInVehicle(Checkpoint inCheckpoint)
	{
		dir = inCheckpoint.dir;
		groundY = (int)inCheckpoint.y;
		toX = inCheckpoint.x + 34 * dir;
		toY = groundY - 4;
		x = toX + (offScreenX + 120) * dir;
		y = toY - 80f;
		// The 250 and 170 arguments match DoMoveIn, which reads easeX every frame but easeY only
		// while time is at most 170.
		easeX.Start(x, (int)toX, 250, false, false, true);
		easeY.Start(y, (int)toY, 170, false, true, false);
		vehicle.SetDir(dir);
		SetFrameNr(1);
		vehicle.SetActive(true);
		wheels.SetActive(false);
		door.SetActive(false);
		lightsBack.SetActive(true);
		lightRed.SetActive(true);
		lightBlue.SetActive(true);
		UpdatePos();
		status = "movein";
		time = 0;
		addY = 4f;
		// After easeY is done, DoMoveIn switches y motion to this bounce.
		boing.Start(400f);
		ActivateObject();
		snd.PlaySoundfx("SurgeryVehicleEnter");
		kicking = false;
	}

	/// <summary>
	/// Pushes a player found inside a wall to its inner edge: out of wall1 to its right side, out
	/// of wall2 to its left side. Walls stop holding players once status is "killed", or "kill"
	/// past frame 59.
	/// </summary>
	public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
		if (!(status == "killed") && (!(status == "kill") || time <= 59))
		{
			if (wall1.Contains(new Vector2(inX, inY)))
			{
				inPlayer.MovePlayer(wall1.max.x, inY);
			}
			if (wall2.Contains(new Vector2(inX, inY)))
			{
				inPlayer.MovePlayer(wall2.x, inY);
			}
		}
	}

	/// <summary>
	/// Guards against registering twice with the game; the layer is also refreshed for the current
	/// level.
	/// </summary>
	private void ActivateObject()
	{
		if (!isActive)
		{
			isActive = true;
			game.ActivatePlayObject(this);
			UpdateLayer();
		}
	}

	public override bool FrameEvent()
	{
		DoLights();
		if (status == "movein")
		{
			DoMoveIn();
		}
		else if (status == "waitKick")
		{
			DoWaitKick();
		}
		else if (status == "kick")
		{
			DoKick();
		}
		else if (status == "show")
		{
			DoShow();
		}
		if (kickPlayer1on)
		{
			kickPlayer1.FrameEvent();
		}
		if (kickPlayer2on)
		{
			kickPlayer2.FrameEvent();
		}
		if (camOn)
		{
			DoCam();
		}
		// Pan is the horizontal distance divided by 250, e.g. a vehicle 125 right of the players
		// gives 0.5.
		if (voice != null && voice.IsPlaying())
		{
			voice.source.volume = snd.GetDistanceVolume(x - game.GetPlayerCenterX(), 400f, 1.5f, 0f);
			voice.source.panStereo = (x - game.GetPlayerCenterX()) / 250f;
		}
		return isOK;
	}

	/// <summary>
	/// Drive-in timeline: body frames 2 to 5 at frames 100 to 130, smoke every third frame up to
	/// 200, comments at 100 and 160, and at 290 the switch to "kick" or "show".
	/// </summary>
	private void DoMoveIn()
	{
		time++;
		x = easeX.FrameEvent();
		if (time <= 170)
		{
			if (time == 100)
			{
				SetFrameNr(2);
			}
			if (time == 110)
			{
				SetFrameNr(3);
			}
			if (time == 120)
			{
				SetFrameNr(4);
			}
			if (time == 130)
			{
				SetFrameNr(5);
			}
			y = (int)easeY.FrameEvent();
		}
		else
		{
			addY = (int)(boing.FrameEvent() / 100f);
		}
		if (time <= 200 && time % 3 == 0)
		{
			// Smoke comes from 50 units ahead of the body, or 40 once frame 5 is shown at time
			// 130.
			game.effects.AddEffect("smoke4", 3, x + ((time >= 130) ? 40 : 50) * dir, y + addY, 1 * dir, UnityEngine.Random.Range(-0.2f, 0.4f), 1, null, layer, 10);
		}
		// The hail line is skipped when a second-player kick is coming, since the kick line at 160
		// is played then instead.
		if (time == 100 && (startVersion != "second" || !CheckStartSecondPlayer()))
		{
			PlayHailComment();
		}
		if (time == 160 && (startVersion == "both" || (startVersion == "second" && CheckStartSecondPlayer())))
		{
			kicking = true;
			PlayKickComment();
		}
		if (time == 280 && kicking)
		{
			snd.PlaySoundfx("TonyKickOut");
		}
		if (time == 290)
		{
			if (kicking)
			{
				status = "kick";
			}
			else
			{
				status = "show";
				hailPlayer = false;
				playIdle = true;
				playerKickResponds = false;
			}
			time = 0;
		}
		UpdatePos();
	}

	/// <summary>
	/// Picks a hail line from areaLevel and the level's "checkpoint" count; combinations not listed
	/// play nothing. Area 5 levels play their line whatever the count is.
	/// </summary>
	private void PlayHailComment()
	{
		int num = game.GetLevelPersistentInt("checkpoint");
		switch (areaLevel)
		{
		case 11:
			if (num == 2)
			{
				PlayVoiceAsync("TonyIntro");
			}
			break;
		case 13:
			switch (num)
			{
			case 1:
				PlayVoiceAsync("TonyHail1-3A");
				break;
			case 2:
				PlayVoiceAsync("TonyHail1-3B");
				break;
			case 3:
				PlayVoiceAsync("TonyHail1-3C");
				break;
			}
			break;
		case 14:
			switch (num)
			{
			case 1:
				PlayVoiceAsync("TonyHail1-4A");
				break;
			case 2:
				PlayVoiceAsync("TonyHail1-4B");
				break;
			case 3:
				PlayVoiceAsync("TonyHail1-4C");
				break;
			}
			break;
		case 15:
			switch (num)
			{
			case 1:
				PlayVoiceAsync("TonyHail1-5A");
				break;
			case 2:
				PlayVoiceAsync("TonyHail1-5B");
				break;
			}
			break;
		case 21:
			if (num == 1)
			{
				PlayVoiceAsync("TonyHail2-1A");
			}
			break;
		case 22:
			if (num == 2)
			{
				PlayVoiceAsync("TonyHail2-2A");
			}
			break;
		case 23:
			if (num == 2)
			{
				PlayVoiceAsync("TonyHail2-3B");
			}
			break;
		case 24:
			if (num == 1)
			{
				PlayVoiceAsync("TonyHail2-4A");
			}
			break;
		case 25:
			if (num == 1)
			{
				PlayVoiceAsync("TonyHail2-5A");
			}
			break;
		case 31:
			if (num == 1)
			{
				PlayVoiceAsync("TonyHail3-1A");
			}
			break;
		case 32:
			switch (num)
			{
			case 1:
				PlayVoiceAsync("TonyHail3-2A");
				break;
			case 3:
				PlayVoiceAsync("TonyHail3-2B");
				break;
			}
			break;
		case 35:
			switch (num)
			{
			case 1:
				PlayVoiceAsync("TonyHail4-5B");
				break;
			case 2:
				PlayVoiceAsync("TonyHail3-5A");
				break;
			case 3:
				PlayVoiceAsync("TonyHail2-3A");
				break;
			}
			break;
		case 41:
			if (num == 1)
			{
				PlayVoiceAsync("TonyHail4-1A");
			}
			break;
		case 42:
			if (num == 1)
			{
				PlayVoiceAsync("TonyHail4-2A");
			}
			break;
		case 44:
			switch (num)
			{
			case 1:
				PlayVoiceAsync("TonyHail4-4A");
				break;
			case 2:
				PlayVoiceAsync("TonyHail4-4B");
				break;
			}
			break;
		case 45:
			if (num == 1 && main.devLevelName.Contains("4-5a"))
			{
				PlayVoiceAsync("TonyHail4-5A");
			}
			break;
		case 51:
			PlayVoiceAsync("TonyHail5-1A");
			break;
		case 52:
			PlayVoiceAsync("TonyHail5-2A");
			break;
		case 53:
			PlayVoiceAsync("TonyHail5-3A");
			break;
		}
	}

	/// <summary>
	/// Sets the body sprite and matching light and voice offsets for the drive-in frames 1 to 4.
	/// Frames 5 and 6 share offsets; 6 uses frames[37] flipped and reversed wheels. Every frame
	/// except 6 clears flipX.
	/// </summary>
	private void SetFrameNr(int inNr)
	{
		vehicleFrame = inNr;
		if (inNr != 6)
		{
			vehicle.renderer.flipX = false;
		}
		switch (inNr)
		{
		case 1:
			voice.posX = 3f;
			vehicle.SetSprite(frames[14]);
			lightBlue.SetPos(-3f, -51f);
			lightRed.SetPos(9f, -51f);
			break;
		case 2:
			voice.posX = 4f;
			vehicle.SetSprite(frames[23]);
			lightBlue.SetPos(0.5f, -51f);
			lightRed.SetPos(6.5f, -51f);
			break;
		case 3:
			voice.posX = 1f;
			vehicle.SetSprite(frames[24]);
			lightBlue.SetPos(1.5f, -50f);
			lightRed.SetPos(1.5f, -50f);
			break;
		case 4:
			voice.posX = 2f;
			vehicle.SetSprite(frames[15]);
			lightBlue.SetPos(5f, -50f);
			lightRed.SetPos(-2f, -50f);
			break;
		case 5:
		case 6:
			voice.posX = -2f;
			vehicle.SetSprite(frames[(inNr == 5) ? 8 : 37]);
			lightBlue.SetPos(6f, -50f);
			lightRed.SetPos(-9f, -50f);
			wheels.SetSprite(frames[16]);
			wheels.SetActive(true);
			vehicle.renderer.flipX = (inNr == 6);
			wheels.SetDir((inNr == 6) ? (-1) : 1);
			break;
		}
		voice.SetPos();
	}

	/// <summary>
	/// True only in a two-player game where at least one of playerOnA and playerOnB is false.
	/// </summary>
	private bool CheckStartSecondPlayer()
	{
		if (main.gameData.players == 1)
		{
			return false;
		}
		if (game.playerOnA && game.playerOnB)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Short lead-in for a vehicle already parked: kick line on frame 1, kick-out sound at 120,
	/// door sequence from 130.
	/// </summary>
	private void DoWaitKick()
	{
		time++;
		if (time == 1)
		{
			PlayKickComment();
		}
		if (time == 120)
		{
			snd.PlaySoundfx("TonyKickOut");
		}
		if (time == 130)
		{
			status = "kick";
			time = 0;
		}
	}

	/// <summary>
	/// Door sequence keyed to exact frames: it opens on 6, where players are launched, walls drop
	/// and the body recoils. The door closes with its sound at 60 and is gone by 127, when the
	/// vehicle switches to "show".
	/// </summary>
	private void DoKick()
	{
		time++;
		addY = (int)(boing.FrameEvent() / 100f);
		switch (time)
		{
		case 1:
			door.SetSprite(frames[9]);
			door.SetActive(true);
			door.SetDir(dir);
			break;
		case 6:
			door.SetSprite(frames[10]);
			boing.StartVeloc(-60f, 10f);
			if (startVersion == "second")
			{
				StartKickSecondPlayer();
			}
			else if (startVersion == "both")
			{
				StartKickBothPlayers();
			}
			if (wallsOn)
			{
				game.RemoveMovePlayObject(this);
			}
			break;
		case 14:
			door.SetSprite(frames[11]);
			break;
		case 37:
			door.SetSprite(frames[12]);
			break;
		case 47:
			door.SetSprite(frames[13]);
			break;
		case 60:
			snd.PlaySoundfx("TonyCloseDoor");
			// Exact comparison, so the achievement fires only on the restart with five continue
			// deaths.
			if (main.game.continueDeaths == 5)
			{
				main.gameData.UnlockAchievement(Achievement.TonyDeath, 100u);
			}
			break;
		case 117:
			door.SetSprite(frames[9]);
			break;
		case 127:
			door.SetSprite(null);
			door.SetActive(false);
			status = "show";
			hailPlayer = false;
			playIdle = true;
			playerKickResponds = false;
			time = 0;
			if (startVersion == "both")
			{
				game.showMessage.Show("EngageMessage");
				// From the second continue death on, DoShow lets a player voice a reply once the
				// message is gone.
				if (game.continueDeaths >= 2)
				{
					playerKickResponds = true;
				}
			}
			break;
		}
		UpdatePos();
	}

	/// <summary>
	/// Kicks the player who is not on: player 1's slot when playerOnA is false, otherwise player
	/// 2's.
	/// </summary>
	private void StartKickSecondPlayer()
	{
		if (!game.playerOnA)
		{
			kickPlayer1.Start(startVersion, x + 62 * dir, y - 9f, x + 100 * dir, groundY);
			kickPlayer1on = true;
		}
		else
		{
			kickPlayer2.Start(startVersion, x + 62 * dir, y - 9f, x + 100 * dir, groundY);
			kickPlayer2on = true;
		}
	}

	private void StartKickBothPlayers()
	{
		if (game.playerOnA)
		{
			kickPlayer1.Start(startVersion, x + 62 * dir, y - 9f, x + 100 * dir, groundY);
			kickPlayer1on = true;
		}
		if (game.playerOnB)
		{
			// Player 2 lands 80 units out instead of player 1's 100.
			kickPlayer2.Start(startVersion, x + 62 * dir, y - 9f, x + 80 * dir, groundY);
			kickPlayer2on = true;
		}
	}

	/// <summary>
	/// Box test around the players' centre: 250 by 120 scaled by distance, e.g. 0.8 gives 200 by
	/// 96.
	/// </summary>
	public bool CloseToCamera(float distance = 1f)
	{
		if (Mathf.Abs(x - game.GetPlayerCenterX()) < 250f * distance && Mathf.Abs(y - game.GetPlayerCenterY()) < 120f * distance)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Idle behaviour: optional reply to the kick, a delayed hail, then timed idle lines. After a
	/// drinking line it throws a can and animates it.
	/// </summary>
	private void DoShow()
	{
		time++;
		if (playerKickResponds && !game.showMessageOn && snd.CheckAnyCommentTime(0.25f))
		{
			if (CloseToCamera(0.8f))
			{
				snd.PlayPlayerLevelClip(game.GetRandomPlayer(), "RestartTony");
			}
			playerKickResponds = false;
		}
		if (hailPlayer)
		{
			if (time == 100)
			{
				PlayHailComment();
				hailPlayer = false;
			}
		}
		else if (playIdle && !voice.IsPlaying())
		{
			if (areaLevel == 11 && time == 360 && CloseToCamera())
			{
				PlayVoiceAsync("TonyIntro2");
			}
			else if (areaLevel == 45 && game.GetLevelPersistentInt("TonyLast") < 3 && main.game.GetLevelPersistentInt("checkpoint") == 4)
			{
				if (time % 480 == 0 && CloseToCamera())
				{
					game.AddLevelPersistentInt("TonyLast", 1);
					PlayVoiceAsync("TonyLast" + game.GetLevelPersistentInt("TonyLast"));
				}
			}
			else if (time % 800 == 750 && CloseToCamera(0.8f))
			{
				if (areaLevel == 42 && !game.levelPersistentFlags.Contains("TonyIdle4-2"))
				{
					PlayVoiceAsync("TonyIdle4-2");
					game.levelPersistentFlags.Add("TonyIdle4-2");
				}
				else if (time > 1800 && idleIndex % 2 == 0)
				{
					PlayVoiceAsync("TonyIdle" + UnityEngine.Random.Range(1, 5));
				}
				else
				{
					PlayVoiceAsync("TonyDrinking", inShowEmoji: false);
					canTime = 0;
				}
				idleIndex++;
			}
		}
		// The can leaves about 385 frames after the drinking line starts. Gravity adds 0.08 per
		// frame, and each bounce reverses speedY at 40%. A fall slower than 0.5 settles it, with
		// friction 0.9.
		if (canTime >= 0)
		{
			canTime++;
			if (canTime == 385)
			{
				cans[canIndex].SetSprite(frames[25]);
				cans[canIndex].SetActive(true);
				cans[canIndex].SetPos(x - 21 * dir, y - 35f);
				cans[canIndex].speedX = (0f - UnityEngine.Random.Range(0.4f, 1.1f)) * (float)dir;
			}
			if (canTime > 385)
			{
				cans[canIndex].speedY += 0.08f;
				cans[canIndex].SetPos(cans[canIndex].x + cans[canIndex].speedX, cans[canIndex].y + cans[canIndex].speedY);
			}
			if (cans[canIndex].y >= (float)groundY)
			{
				if ((double)cans[canIndex].speedY < 0.5)
				{
					cans[canIndex].speedY = 0f;
					cans[canIndex].SetPosY(groundY);
					cans[canIndex].speedX *= 0.9f;
					// The settled can stays on the ground; the next slot in the ring is prepared
					// and canTime returns to -1.
					if (canTime > 790)
					{
						canIndex = (canIndex + 1) % cans.Length;
						canTime = -1;
						cans[canIndex].speedX = 0f;
						cans[canIndex].SetDir(1);
					}
				}
				else
				{
					if (Time.time - canSoundTime > 7f)
					{
						// The bounce sound only plays when the can is visible, but the 7 second
						// timer restarts either way.
						if (game.IsObjectInVisibleScreenRange(cans[canIndex].x, cans[canIndex].y, 4, 4))
						{
							snd.PlayGameSound("BeerCan", x - game.GetPlayerCenterX());
						}
						canSoundTime = Time.time;
					}
					cans[canIndex].SetPosY(groundY);
					cans[canIndex].speedY *= -0.4f;
					if (UnityEngine.Random.value < 0.35f)
					{
						cans[canIndex].speedX *= -1f;
						cans[canIndex].SetDir(-cans[canIndex].direction);
					}
				}
			}
			// Can sprite sequence over the first 150 frames after the throw, with frames 26 to 31
			// shown twice.
			switch (canTime - 385)
			{
			case 15:
				cans[canIndex].SetSprite(frames[26]);
				break;
			case 30:
				cans[canIndex].SetSprite(frames[27]);
				break;
			case 37:
				cans[canIndex].SetSprite(frames[28]);
				break;
			case 45:
				cans[canIndex].SetSprite(frames[29]);
				break;
			case 53:
				cans[canIndex].SetSprite(frames[30]);
				break;
			case 60:
				cans[canIndex].SetSprite(frames[31]);
				break;
			case 67:
				cans[canIndex].SetSprite(frames[26]);
				break;
			case 74:
				cans[canIndex].SetSprite(frames[27]);
				break;
			case 81:
				cans[canIndex].SetSprite(frames[28]);
				break;
			case 88:
				cans[canIndex].SetSprite(frames[29]);
				break;
			case 95:
				cans[canIndex].SetSprite(frames[30]);
				break;
			case 102:
				cans[canIndex].SetSprite(frames[31]);
				break;
			case 110:
				cans[canIndex].SetSprite(frames[32]);
				break;
			case 120:
				cans[canIndex].SetSprite(frames[33]);
				break;
			case 130:
				cans[canIndex].SetSprite(frames[34]);
				break;
			case 140:
				cans[canIndex].SetSprite(frames[35]);
				break;
			case 150:
				cans[canIndex].SetSprite(frames[36]);
				break;
			}
		}
	}

	/// <summary>
	/// Repeats every 25 frames with changes on frames 0, 4, 8, 12 and 16. The back lights are only
	/// shown on body frame 5.
	/// </summary>
	private void DoLights()
	{
		lightTime++;
		if (lightTime >= 25)
		{
			lightTime -= 25;
		}
		switch (lightTime)
		{
		case 0:
			if (vehicleFrame == 5)
			{
				lightsBack.SetSprite(frames[17]);
			}
			lightBlue.SetSprite(null);
			lightRed.SetSprite(frames[21]);
			break;
		case 4:
			lightsBack.SetSprite(null);
			break;
		case 8:
			lightBlue.SetSprite(frames[19]);
			lightRed.SetSprite(frames[22]);
			break;
		case 12:
			if (vehicleFrame == 5)
			{
				lightsBack.SetSprite(frames[18]);
			}
			break;
		case 16:
			lightsBack.SetSprite(null);
			lightBlue.SetSprite(frames[20]);
			lightRed.SetSprite(null);
			break;
		}
	}

	private void UpdatePos()
	{
		vehicle.SetPos(x, y + addY);
		door.SetPos(x + 52 * dir, y + addY - 5f);
		// Wheels sit 10 below the body but not below the ground. Example: y at groundY - 4 would
		// give groundY + 6, clamped to groundY.
		float y2 = y + 10f;
		if (y2 > (float)groundY)
		{
			y2 = groundY;
		}
		wheels.SetPos(x - dir, y2);
	}

	/// <summary>
	/// Early levels 1-1 to 1-4 play scripted lines while commentNr is below 5. Example: commentNr 1
	/// in 1-2 becomes 2, then max(3, 2) gives Tony3 and commentNr 3. Level 1-4 sets 5, which ends
	/// the scripted path.
	/// </summary>
	public void PlayKickComment()
	{
		int num = 0;
		if (commentNr < 5)
		{
			commentNr++;
			if (areaLevel == 11)
			{
				num = Mathf.Max(1, commentNr);
			}
			else if (areaLevel == 12)
			{
				num = Mathf.Max(3, commentNr);
			}
			else if (areaLevel == 13)
			{
				num = Mathf.Max(4, commentNr);
			}
			else if (areaLevel == 14)
			{
				num = 5;
			}
		}
		if (num != 0)
		{
			commentNr = num;
			PlayVoiceAsync("Tony" + commentNr);
			lastKickBundle = "tony";
			lastKickIndex = commentNr;
			return;
		}
		// flag checks the character of the player who would be kicked, matching
		// StartKickSecondPlayer; when neither is on, a MowMan player gives only a 20% chance.
		bool flag = false;
		if (main.gameData.players == 1)
		{
			if (main.gameData.player1Character == Character.MowMan)
			{
				flag = true;
			}
		}
		else if (!game.playerOnA && !game.playerOnB)
		{
			if ((main.gameData.player1Character == Character.MowMan || main.gameData.player2Character == Character.MowMan) && UnityEngine.Random.value > 0.8f)
			{
				flag = true;
			}
		}
		else if (game.playerOnA)
		{
			if (main.gameData.player2Character == Character.MowMan)
			{
				flag = true;
			}
		}
		else if (main.gameData.player1Character == Character.MowMan)
		{
			flag = true;
		}
		// About 30% of picks come from a character bundle (1-5 or 1-20), the rest from the main
		// pool of 35. A pick equal to the last line of the same bundle draws again.
		while (true)
		{
			if (UnityEngine.Random.value > 0.7f)
			{
				if (flag)
				{
					int num2 = UnityEngine.Random.Range(1, 6);
					if (lastKickIndex == num2 && lastKickBundle == "mowman")
					{
						continue;
					}
					PlayVoiceAsync("Tony" + num2, inShowEmoji: true, "audio/voices/tony/mowman");
					lastKickBundle = "mowman";
					lastKickIndex = num2;
				}
				else
				{
					int num3 = UnityEngine.Random.Range(1, 21);
					if (lastKickIndex == num3 && lastKickBundle == "notmowman")
					{
						continue;
					}
					PlayVoiceAsync("Tony" + num3, inShowEmoji: true, "audio/voices/tony/notmowman");
					lastKickBundle = "notmowman";
					lastKickIndex = num3;
				}
			}
			else
			{
				int num4 = UnityEngine.Random.Range(1, 36);
				if (lastKickIndex == num4 && lastKickBundle == "tony")
				{
					continue;
				}
				PlayVoiceAsync("Tony" + num4);
				lastKickBundle = "tony";
				lastKickIndex = num4;
			}
			break;
		}
	}

	public void SetPlayerSprite(int inNr, Sprite[] inFrames)
	{
		if (inNr == 1)
		{
			kickPlayer1.SetSprites(inFrames);
		}
		if (inNr == 2)
		{
			kickPlayer2.SetSprites(inFrames);
		}
	}

	private void DoCam()
	{
		camPos = game.GetCamValues(1);
		game.camX = camPos.x;
		game.camY = camPos.y;
	}

	/// <summary>
	/// Points the shared voice at the given bundle path with a leading slash before snd starts
	/// playback.
	/// </summary>
	public bool PlayVoiceAsync(string inName, bool inShowEmoji = true, string inAsyncPath = "audio/voices/tony/tony", GameText.Subtitle[] inSubtitle = null)
	{
		voice.asyncPath = "/" + inAsyncPath;
		return snd.PlayVoiceAsync(inName, voice, inShowEmoji, inSubtitle);
	}
}
