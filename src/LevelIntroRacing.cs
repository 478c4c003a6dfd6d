/*
 * Plays the racing-car level intro, with one LevelIntroRacingCar per player built in the
 * constructor. DoFrameEvent ticks each car until its FrameEvent returns false. Meanwhile it moves
 * the camera itself: an ease for the first 120 frames, then a pan whose speed ramps up.
 * Area-specific enemies, crabs and a crate are placed at construction, and each is tied to a car
 * through GetCar. Once both cars are done it opens the level to play. It then waits in "cover"
 * until the players walk clear of their cars, or ends at once when auto-control is on.
 */
using UnityEngine;

public class LevelIntroRacing : GeneralObject
{
	
	private const string RUN = "run";

	private bool easeInCam = true;
	private string status;
	private int time;
	private LevelIntroRacingCar car1;
	private LevelIntroRacingCar car2;
	protected Easing camEaseX;
	protected Easing camEaseY;
	private float camSpeedX;
	private bool car1on;
	private bool car2on;
	private bool car2first;
	private SpriteObject crate;
	private float maxCamSpeed;
	private int explosion;
	private int area;

	public LevelIntroRacing(Main inMain, float inX, float inY, int inArea, int inLevel) 
	{
		SetGeneralVars(inMain, (int)inX, (int)inY);
		keepActive = true;

		snd.AddLevelClip("CarHit", "Audio/Effects/Effects/CarHit");

		// Dev level names containing "evnelia" always play the area 4, level 5 intro.
		if (main.devLevelName.Contains("evnelia")) { inArea = 4; inLevel = 5; }

		area = inArea;

		if (main.gameData.players == 2){

			Character c1 = main.gameData.player1Character;
			Character c2 = main.gameData.player2Character;
			int nr1, nr2;

			// Slot 2, the car placed further left, goes first to a MowMan player, then to player 1
			// if SawJaw, and otherwise to player 2. For example, SawJaw with Mamba gives player 1
			// slot 2 and player 2 slot 1, so car2first is true.
			if (c1 == Character.MowMan){
				nr1 = 2;
				nr2 = 1;
			}else if (c2 == Character.MowMan){
				nr1 = 1;
				nr2 = 2;
			}else if (c1 == Character.SawJaw){
				nr1 = 2;
				nr2 = 1;
			}else{
				nr1 = 1;
				nr2 = 2;
			}

			car1 = new LevelIntroRacingCar(main, main.gameData.player1Character, os.player, -64, y, x, nr1, inArea, inLevel);
			car2 = new LevelIntroRacingCar(main, main.gameData.player2Character, os.playerB, -64, y, x, nr2, inArea, inLevel);
			car1on = true;
			car2on = true;
			car2first = nr2 == 1;
			maxCamSpeed = 11;
		}else{
			car1 = new LevelIntroRacingCar(main, main.gameData.player1Character, os.player, -64, y, x, 1, inArea, inLevel);
			car1on = true;
			maxCamSpeed = 12;
		}
		status = RUN;
		time = 0;

		// The 120 passed to Start matches the window in which DoFrameEvent reads camEaseX (time <=
		// 120).
		camEaseX = new Easing(80 * myRes);
		camEaseX.Start(camEaseX.endVal, 0, 120 );
		camEaseY = new Easing(os.GetCamValues(1, 0, 0).y);

		os.objectMoveCam = true;


		AddEnemiesAndObjects(inArea, inLevel);

		if (inArea == 2) explosion = 2;

		// easeInCam only gates the minimum-speed clamp in DoFrameEvent, so with two players the
		// camera takes GetCamValues' x unclamped after frame 120.
		if (main.gameData.players == 2) easeInCam = false;
	}

	public override void DoFrameEvent()
	{
		if (status == RUN){
		
			time++;
			if (explosion > 0) DoExplosion();
			if (time <= 120) os.camX = camEaseX.FrameEvent();

			if (car1on){
				if (!car1.FrameEvent()) {
                    car1on = false;
				}
			}
			
			if (car2on){
				if (!car2.FrameEvent()) {
                    car2on = false;
				}
			}

			// From frame 121, camSpeedX grows by 0.4 a frame while below the cap. A single player
			// reaches 12 about 30 frames later, near frame 150. With two players it stops at about
			// 11.2, since the check runs before the add.
			if (time > 120){
				if (camSpeedX < maxCamSpeed) camSpeedX += 0.4f;
				
				float camX = os.GetCamValues(1, 0, 0).x;
				
				// During frames 121 to 159 in single player, the camera must advance at least
				// camSpeedX past its previous x. At frame 130 that is at least 4 px even if the
				// target lags. Afterwards it takes the target x directly.
				if (easeInCam && time < 160) if (camX < os.camX + camSpeedX) camX = os.camX + camSpeedX;
				os.camX = camX + os.camBoingX.FrameEvent();
			}
			
			os.camY = camEaseY.FrameEvent() + os.camBoingY.FrameEvent();
			if (crate != null) GoCrate();

			if (!car1on && !car2on){
				if (area != 2) {
					// Outside area 2, a 30-by-300 hidden area is added just left of the camera; cX
					// is camX scaled back by myRes, minus 30. Tile material 3 is then set on two
					// 16 px columns for 11 rows rising from this object's y.
					float cX = os.camX / myRes - 30;
					Rect r = new Rect(cX, os.camY, 30, 300);
					os.AddHiddenAreaX(r);
					for(int i = 0; i <= 10; i++){
						os.SetTileMaterialFromLoc((int)cX, (int)y - 16 * i, 3);
						os.SetTileMaterialFromLoc((int)cX + 16, (int)y - 16 * i, 3);
					}
				}
				os.SetMoveOK(true, true);
				if (area == 4) os.AddHiddenAreaX(new Rect(1200, 0, 30, 600));
				if (os.player != null) os.player.lockCamDiffX = 0;
				if (os.playerB != null) os.playerB.lockCamDiffX =0;
				os.showMessage.Show("EngageMessage");
				os.objectMoveCam = false;

				// With auto-control the cover wait is skipped and levelIntro is cleared here. The
				// cover branch never touches levelIntro.
				if (!main.gameData.GetAutoControl()) {
					status = "cover";
				} else {
					status = "done";
					os.levelIntro = false;
				}
			}

		} else if (status == "cover") {

			// Returns each frame until every car's player stands more than 20 px right of that
			// car; car 2 is only checked while two players are active. Then both players'
			// autoControl takes the game's auto-control setting.
			if (car1 != null && !car1.CheckLeaveCover()) return;
			if (os.TwoActivePlayers() && car2 != null && !car2.CheckLeaveCover()) return;
			bool overGive = main.gameData.GetAutoControl();
			if (os.player != null) os.player.autoControl = overGive;
			if (os.playerB != null) os.playerB.autoControl = overGive;
			status = "done";
		}
	}

	private void AddEnemiesAndObjects(int inArea, int inLevel)
	{
		if (inArea == 1) {
			AddEnemy(300, 368, 2, 0, "introrun", GetCar(1), "fall");
			AddEnemy(360, 368, 7, 0, "introstand", GetCar(2), "gore");
			AddEnemy(690, 368, 1, 0, "introrun", GetCar(1), "fall");
			AddEnemy(800, 368, 3, 0, "introstand", GetCar(1), "gore");
			crate = new SpriteObject(main, "introcrate", gfx.GetLevelGfx("LevelObjects/Crates/CratesArea1")[0], 100, 368, null, null, 10, 1f, 1f, true);
		} else if (inArea == 3) {
			AddEnemy(215, 32, 15, 0, "introstand", GetCar(1), "fall");
			AddEnemy(640, 32, 7, 4, "introrun", GetCar(2), "gore");
			AddEnemy(482, 32, 3, 3, "introstand", GetCar(1), "gore");
			crate = new SpriteObject(main, "introcrate", gfx.GetLevelGfx("LevelObjects/Crates/CratesArea3")[0], 282, 32, null, null, 10, 1f, 1f, true);
		} else if (inArea == 4) {
			AddEnemy(360, 416, 8, 4, "introrun", GetCar(1), "gore");
			
			AddCrab(324, 416, -1, 0, 2);
			AddCrab(155, 416, 1, 20, 1);
			AddCrab(612, 416, -1, 35, 2);
			AddCrab(732, 416, 1, 30, 1);
			AddCrab(1050, 416, -1, 45, 1);
			crate = new SpriteObject(main, "introcrate", gfx.GetLevelGfx("LevelObjects/Crates/CratesArea4")[0], 1196, 416, null, null, 10, 1f, 1f, true);
		}
	}

	/// <summary>
	/// Maps slot 1, the front car, and slot 2, the car behind, to actual cars, using car2first.
	/// While car2on is false, in single player or after car 2 has finished, every slot resolves to
	/// car1.
	/// </summary>
	private LevelIntroRacingCar GetCar(int inNr)
	{
		if (!car2on) return car1;
		if (inNr == 1){
			if (!car2first) return car1;
			return car2;
		}else{
			if (!car2first) return car2;
			return car1;
		}
	}

	private void AddCrab(int inX, int inY, int inDir, int inTime, int inCar)
	{
		EnemyCrabIntro enemy = new EnemyCrabIntro(main, inX, inY, inDir, inTime);
		enemy.ActivateObject();
		os.ActivateObject(enemy);
		enemy.SetCar(GetCar(inCar));
	}

	private void AddEnemy(float inX, float inY, int inVer, int inAlt, string inStatus, LevelIntroRacingCar inCar, string inKillVersion)
	{
		EnemyIntro enemy = new EnemyIntro(main, (int)inX, (int)inY, inVer, inAlt, inStatus);
		enemy.SetCarAndKillVersion(inCar, inKillVersion);
		enemy.StartEnemy();
		enemy.ActivateObject();
		enemy.noTokenDrop = true;
		os.ActivateObject(enemy);
	}

	/// <summary>
	/// Runs each frame while the crate exists. Once the crate is within 60 px ahead of the slot-1
	/// car, it bursts into debris 14 px either side and 20 px above its base. It is then nulled, so
	/// DoFrameEvent stops calling this.
	/// </summary>
	private void GoCrate(){
		if (crate.x <= GetCar(1).x + 60){
			os.flyingObjects.StartDebrisExplosion(2, crate.x - 14, crate.x + 14, crate.y - 20, crate.y, 4, 1, true, 2, 1);
			crate.Kill();
			crate = null;
		}
	}

	private void DoExplosion(){
		if (explosion == 2){
			// The offset makes case 1 fire at frame 110 and case 10 at frame 119.
			switch (time - 109){
				case 1:
					os.StartBigExplosion(0f, 140f, 1, 1f, 0f, "Effects", true, 90, 0, 1f, true);
					os.flyingObjects.StartDebrisExplosion(3, 16, 20, 128, 184, 2, 1, true, 2, 0.5f);
					os.flyingObjects.StartDebrisExplosion(4, 16, 20, 128, 184, 2, 1, false, 2, 0.5f);
					os.flyingObjects.StartDebrisExplosion(9, 16, 20, 128, 184, 2, 1, true, 3, 0.5f);
				break;
				case 10:
					os.flyingObjects.StartDebrisExplosion(3, 16, 20, 128, 184, 2, 1, false, 4, 0.5f);
					os.flyingObjects.StartDebrisExplosion(4, 16, 20, 128, 184, 2, 1, true, 4, 0.5f);
				break;
			}

		}
	}

	public override void Kill()
	{
		if (car1 != null){
			car1.Kill();
			car1 = null;
		}

		if (car2 != null){
			car2.Kill();
			car2 = null;
		}

		if (crate != null){
			crate.Kill();
			crate = null;
		}

		camEaseX = null;
		camEaseY = null;
	}

}
