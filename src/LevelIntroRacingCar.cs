/*
 * Plays one player's arrival by car: the car waits, slides in with a Boing wobble and stops. It is
 * then swapped for a CarCrate, and a frame-by-frame door script lets the player climb out before a
 * reload pose. FrameEvent runs the status chain wait, run, stopped, getout, reload. It returns
 * isOK, which turns false 45 frames into reload and tells the owning intro the car is finished.
 * time is reset as run, getout and reload begin, so scripted ticks count from the current stage.
 * One frames array, chosen by crateNr, supplies the car body, doors and door background by index.
 */
using UnityEngine;

public class LevelIntroRacingCar
{
	private Main main;
	private Game game;
	private Gfx gfx;
	private Snd snd;
	private int playerNr;
	private Player player;
	private SpriteObject car;
	private SpriteObject pdoor;
	private SpriteObject doorbg;
	private SpriteObject door;
	private int carVersion;
	private Sprite[] frames;
	public float x;
	public float y;
	private float toX;
	private string status;
	private int time;
	private int duration;
	private int crateNr;
	private int crateDiffX;
	private Boing boing;
	private int carNr;
	private float playerX;
	/// <summary>
	/// Frames before the end of waiting at which the slide sound starts: frame 110 - 20 = 90 by
	/// default, frame 1 in area 2, frame 30 in area 3.
	/// </summary>
	private int slideStartTime = 20;
	private CarCrate carCrate;
	private int carDiff;
	private int reloadTime;
	private int runStartTime;
	private float maxSpeed = 12;
	private bool isOK = true;


	public LevelIntroRacingCar(Main inMain, Character inCharacter, Player inPlayer, float inCarX, float inCarY, float inToCarX, int inPos = 1, int inArea = 1, int inLevel = 5)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		snd = main.snd;

		player = inPlayer;

		boing = new Boing(0.002f, 0.98f);
		player.camDiff = 40;
		player.lockCamDiffX = 40;
		carNr = inPos;
		float carX = inCarX;
		float carToX = inToCarX;
		snd.AddLevelClip("CarSlide" + carNr, "Audio/Effects/Effects/CarSlide" + carNr);
		string audioDir = "Audio/Effects/Environment/";
		for(int i = 1; i <= 4; i++){
			snd.AddLevelClip("CarStep" + i, audioDir + "CarStep" + i);
		}


		int diff = 120;
		if (inArea == 2){
			slideStartTime = 109;
			runStartTime = 90;
			diff = 180;
		}else if (inArea == 3){
			slideStartTime = 80;
			runStartTime = 70;
		}


		// The slot-2 car starts 140 px further left and stops diff px left of the slot-1 target
		// (120, or 180 in area 2).
		if (carNr == 2){
			carX -= 140;
			carToX -= diff;
			if (inArea == 1){
				boing.Start(-1400);
			}else{
				boing.Start(-1);
			}
		}else{
			boing.Start(-1);
		}

		x = carX;
		y = inCarY;
		duration = 110;
		// carVersion picks the animation script, crateNr the graphics set and crateDiffX the
		// crate's offset from the car. The car stops at toX = carToX + carDiff, and run keeps the
		// player at x - carDiff. With Mamba and carToX 200, the car stops at 225 and the player
		// ends at 200, which is playerX. Only Mamba and SawJaw get a door background.
		switch (inCharacter){
			case Character.Mamba:
				carVersion = 1;
				crateDiffX = 0;
				crateNr = 22;
				carDiff = 25;
				toX = carToX + carDiff;
				doorbg = new SpriteObject(main, "introdoorbg", null, 0, 0, null, "Enemies2", 10, 1f, 1f, false);
				break;

			case Character.SawJaw:
				carVersion = 2;
				crateNr = 24;
				crateDiffX = 7;
				carDiff = 17;
				toX = carToX + carDiff;
				doorbg = new SpriteObject(main, "introdoorbg", null, 0, 0, null, "Enemies2", 10, 1f, 1f, false);
				break;

			default:
				carVersion = 3;
				crateDiffX = 7;
				crateNr = 26;
				carDiff = 28;
				toX = carToX + carDiff;
				break;
		}

		frames = gfx.GetLevelGfx("LevelObjects/Crates/CarCrate" + crateNr);
		playerX = carToX;

		car = new SpriteObject(main, "introcar", frames[1], (int)x, (int)y, null, "Enemies1", 100, 1f, 1f, true);
		pdoor = new SpriteObject(main, "introgetout", null, 0, 0, null, "Enemies2", 90, 1f, 1f, false);
		door = new SpriteObject(main, "introdoor", null, 0, 0, null, "Enemies2", 101, 1f, 1f, false);

		if (game.useTint){
			if (doorbg != null) gfx.SetNormalTintColor(doorbg.renderer);
			gfx.SetNormalTintColor(car.renderer);
			gfx.SetNormalTintColor(pdoor.renderer);
			gfx.SetNormalTintColor(door.renderer);
		}

		status = "wait";
	}

	public bool FrameEvent()
	{
		time++;
		// In "wait", frame 1 starts the player's intro at playerX, and the slide clip plays at
		// duration - slideStartTime if loaded. At duration, run begins with time set to
		// runStartTime (0, 90 in area 2, 70 in area 3), which shifts every later SlideCar tick.
		if (status == "wait") {
			if (time == 1) player.StartLevelIntro(playerX, -1);
			if (time == duration - slideStartTime){
				if (snd.levelClips.ContainsKey("CarSlide" + carNr)){
					snd.PlayLevelNoDuck("CarSlide" + carNr, 1);
				}
			}
			if (time >= duration){
				time = runStartTime;
				status = "run";
			}
			return isOK;
		} else if (status == "getout"){
			DoGetOut();
			return isOK;
		} else if (status == "reload"){
			DoReload();
			return isOK;
		} else if (status == "run"){
			float fromX = x;
			// LimitSmoothTo moves x toward toX, capped by maxSpeed. Once a frame moves less than
			// 0.5 px the car counts as stopped, and the effects and tint below end.
			x = game.LimitSmoothTo(maxSpeed, x, toX, 20, 0.2f);
			float boingY = boing.FrameEvent() / 30;
			car.SetPosX(x + boingY);
			player.MoveToPoint(x - carDiff, player.locY, 1);
			if (Mathf.Abs(fromX - x) < 0.5f) status = "stopped";

			// Slide puffs come every third frame from 61 to 219, at scale 2 at frame 60 shrinking
			// to 1 at frame 160. Smoke comes every even frame before 180, at scale 8 - 9*t/180,
			// for example 3.5 at frame 90.
			if (time > 60 && time < 220){
				if (time % 3 == 0)
					game.effects.AddEffect("slide", 5, x + Random.Range(-30, 30), y, 2f - 2.0f * ((float)(time - 60) / 200), 0, 1);
			}
			if (time < 180){
				if (time % 2 == 0)
					game.effects.AddEffect("smoke2", 4, x - 20, y + Random.Range(-20, -12), 8f - 9.0f * ((float)(time) / 180), Random.Range(-0.5f, 0), 1, null, "Level", 100);
			}

			if (game.useTint){
				int tint = game.GetTint((int)x + crateDiffX, (int)y - 15);
				game.SetTint(car.renderer, tint);
				game.SetTint(pdoor.renderer, tint);
				game.SetTint(door.renderer, tint);
				if (doorbg != null) game.SetTint(doorbg.renderer, tint);

			}
		}

		// Reached only in run and stopped, because the other statuses return earlier.
		SlideCar(time - 20);
		return isOK;
	}

	/// <summary>
	/// Sets car frames at fixed ticks per version; version 1 in area 1 shows Anim(2) at time 61.
	/// Frames keep stepping while stopped. The crate takes over once stopped and time has reached
	/// 206, 160 or 158, depending on version.
	/// </summary>
	private void SlideCar(int t)
	{
		if (carVersion == 1){
			switch (t) {
				case 41: Anim(2); break;
				case 51: Anim(3); break;
				case 59: Anim(4); break;
				case 68: Anim(5); break;
				case 91: Anim(5); break;
				case 175: Anim(7); break;
				case 182: Anim(8); break;
			}
			if (time >= 206 && status == "stopped") StartCrate();
		}else if (carVersion == 2){
			switch (t) {
				case 61: Anim(2); break;
				case 70: Anim(3); break;
				case 79: Anim(4); break;
				case 88: Anim(5); break;
				case 97: Anim(7); break;
				case 106: Anim(8); break;
			}
			if (time >= 160 && status == "stopped") StartCrate();
		}else if (carVersion == 3){
			switch (t) {
				case 45: Anim(2); break;
				case 55: Anim(3); break;
				case 63: Anim(4); break;
				case 71: Anim(5); break;
				case 79: Anim(7); break;
				case 87: Anim(9); break;
				case 100: Anim(8); break;
				case 158: Anim(9); break;
			}
			if (time >= 158 && status == "stopped") StartCrate();
		}
	}

	private void Anim(int inNr)
	{
		car.SetSprite(frames[inNr]);
	}

	void Door(int inNr)
	{
		door.SetSprite(frames[inNr]);
	}

	void DoorPos(float inX, float inY)
	{
		door.SetPos(inX, inY);
	}

	void PDoor(int inNr)
	{
		pdoor.SetSprite(frames[inNr]);
	}

	void PDoorPos(float inX, float inY)
	{
		pdoor.SetPos(inX, inY);
	}

	/// <summary>
	/// Car 2 enters getout at time -20, so its door script lags car 1 by 20 frames. The door
	/// sprites are parented to the crate's car transform, which is why DoGetOut places them with
	/// small offsets.
	/// </summary>
	void StartCrate(){
		carCrate = new CarCrate(main, (int)car.x + crateDiffX, (int)y, crateNr, 0, 0, "introwait");
		carCrate.SetPosX(car.x + crateDiffX);
		carCrate.introCar = true;
		game.ActivateObject(carCrate);
		carCrate.ActivateObject();
		car.SetActive(false);
		status = "getout";
		time = carNr == 1 ? 0 : -20;
		Transform crateT = carCrate.car.GetTransform();
		pdoor.SetParent(crateT, false);
		door.SetParent(crateT, false);
		if (doorbg != null) doorbg.SetParent(crateT, false);
	}
    
	/// <summary>
	/// Each version runs a tick script. Tick 19 puts the player under auto-control and opens the
	/// door. Door frames 9 to 13 and exit-sprite frames 15 to 20 then step. At 70 (67 for version
	/// 3) the exit sprite hides and the real player returns. At 80 (75 for version 2) the door
	/// closes and reload starts. lockCamDiffX eases up from its base of 40. Version 3 has no doorbg
	/// and never touches it.
	/// </summary>
	private void DoGetOut(){
		if (carVersion == 1){
			player.lockCamDiffX = 40 + (int)game.EaseInOut(time, 0, 60, 80);
			
			switch (time){
				case 19:
					StartTakeCover();
					snd.PlayGameSound("CarDoorOpen", 0);
					Door(9); DoorPos(-19, -5);
					door.SetActive(true);
					doorbg.SetActive(true);
					doorbg.SetSprite(frames[14]);
					doorbg.SetPos(-21, -2);
				break;
				case 24: Door(10); DoorPos(-19, -7); break;
				case 29: Door(11); DoorPos(-17, -12); PDoor(15); PDoorPos(-33, -12); pdoor.SetActive(true); break;
				case 35: Door(12); DoorPos(-15, -14); PDoor(16); PDoorPos(-35, -15); break;
				case 41: Door(13); DoorPos(-13, -13); PDoor(17); PDoorPos(-36, -28); break;
				case 49: PDoor(18); PDoorPos(-39, -30); break;
				case 58: Door(12); DoorPos(-15, -14); PDoor(19); PDoorPos(-42, -33); door.SetSortingOrder(20); break;
				case 64: Door(11); DoorPos(-17, -12); PDoor(20); PDoorPos(-36, -34); break;
				case 70: Door(10); DoorPos(-19, -7); pdoor.SetActive(false); StartPlayer(); break;
				case 75: Door(9); DoorPos(-19, -5); break;
				case 80:
					snd.PlayGameSound("CarDoorClose" + carNr, 0);
					carCrate.CloseDoor();
					door.SetActive(false);
					doorbg.SetActive(false);
					StartReload();
					break;
			}
		}else if (carVersion == 2){
			player.lockCamDiffX = 40 + (int)game.EaseInOut(time, 0, 60, 75);
			switch (time) {
				case 19:
					StartTakeCover();
					snd.PlayGameSound("CarDoorOpen", 0);
					PDoor(15); PDoorPos(-40, -20);
					pdoor.SetActive(true);
					Door(9); DoorPos(-20, 0);
					door.SetActive(true);
					doorbg.SetActive(true);
					doorbg.SetSprite(frames[14]);
					doorbg.SetPos(-29, -11);
					break;
				case 24: Door(10); DoorPos(-27, 1); break;
				case 30: Door(11); DoorPos(-34, 1); break;
				case 35: Door(12); DoorPos(-38, 2); PDoor(16); PDoorPos(-36, -20); break;
				case 41: Door(13); DoorPos(-38, 1); PDoor(17); PDoorPos(-34, -22); break;
				case 49: PDoor(18); PDoorPos(-37, -28); break;
				case 58: PDoor(19); PDoorPos(-41, -33); Door(12); DoorPos(-38, 2); break;
				case 64: PDoor(20); PDoorPos(-38, -29); Door(11); DoorPos(-34, 1); break;
				case 70: Door(10); DoorPos(-27, 1); pdoor.SetActive(false); StartPlayer(); break;
				case 72:
					carCrate.CloseDoor();
					break;
				case 75:
					main.snd.PlayGameSound("CarDoorClose" + carNr, 0);
					doorbg.SetActive(false); 
					door.SetActive(false);
					StartReload();
					break;
			}
		}else if (carVersion == 3){
			player.lockCamDiffX = 40 + (int)game.EaseInOut(time, 0, 60, 80);
			switch (time) {
				case 19:
					StartTakeCover();
					snd.PlayGameSound("CarDoorOpen", 0);
					Door(10); DoorPos(-36, -12);
					door.SetActive(true);
				break;
				case 24: Door(11); DoorPos(-30, -18); break;
				case 29: Door(12); DoorPos(-10, -18); break;
				// pdoor sort order is -200 while climbing out and becomes 120 at tick 55.
				case 35: Door(13); DoorPos(-9, -19); PDoor(15); PDoorPos(-32, -10); pdoor.SetSortingOrder(-200); pdoor.SetActive(true); break;
				case 40: PDoor(16); PDoorPos(-32, -9); break;
				case 45: PDoor(17); PDoorPos(-34, -6); break;
				case 50: PDoor(18); PDoorPos(-36, -4); break;
				case 55: PDoor(19); PDoorPos(-35, 6); pdoor.SetSortingOrder(120); break;
				case 61: PDoor(20); PDoorPos(-30, 6); break;
				case 64: Door(12); DoorPos(-10, -18); break;
				case 67: pdoor.SetActive(false); StartPlayer(); break;
				case 70: Door(11); DoorPos(-30, -18); break;
				case 75: Door(10); DoorPos(-36, -12); break;
				case 80:
					snd.PlayGameSound("CarDoorClose" + carNr, 0);
					carCrate.CloseDoor();
					door.SetActive(false);
					StartReload();
					break;
			}
		}
	}

	private void StartPlayer(){
		player.IntroStartPlay(false, false);
		game.SetMoveOK(false, false);
		reloadTime = time;
	}

	private void StartTakeCover(){
		carCrate.status = "run";
		carCrate.ActivateObject();
		player.autoControl = true;
	}

	private void StartReload(){
		status = "reload";
		time = 0;
	}

	/// <summary>
	/// Reload pose and gun sound play at tick 20. At tick 45 isOK is cleared, so FrameEvent returns
	/// false.
	/// </summary>
	private void DoReload(){
		switch (time){
			case 20:
				player.StartReloadAnim();
				snd.PlayClaimGun(0, player.character.ToString());
				break;
			case 45:
				GetOutDone();
			break;
		}
	}

	private void GetOutDone()
	{
		isOK = false;
	}

	/// <summary>
	/// Compares against the car sprite's x, which nothing in this class changes after run, even
	/// though the sprite is hidden from StartCrate on.
	/// </summary>
	public bool CheckLeaveCover()
	{
		if (player.locX > car.x + 20) return true;
		return false;
	}

	/// <summary>
	/// carCrate is dropped without Kill, since StartCrate registered it with game.ActivateObject.
	/// </summary>
	public void Kill()
	{
		frames = null;
		if (car != null){
			car.Kill();
			car = null;
		}
		carCrate = null;
		if (door != null){
			door.Kill();
			door = null;
		}
		if (pdoor != null){
			pdoor.Kill();
			pdoor = null;
		}
		if (doorbg != null){
			doorbg.Kill();
			doorbg = null;
		}
	}
}
