/*
 * A parked car that serves as cover, a platform players can land on, and a target that breaks
 * apart in stages as it takes damage. Bullets, bombs, lasers and "killcrate" hurts all end in
 * DoGetHurt. DoGetHurt maps remaining health to stages 1–4, each changing the car's sprite or
 * sound, and at zero health moves to stage 5, where the car burns. DoFrameEvent runs the current
 * stage's handler, then the roof bounce, then shot checks. After burning, DoBurn explodes the car
 * and DoDying settles the wreck. The shared time counter is reset by each stage that relies on it.
 */
using UnityEngine;

public class CarCrate : Hurtable {

    /// <summary>
    /// Cover points registered with os while the car is running: an edge x, the ground y and a 1 or
    /// 2 tag.
    /// </summary>
    private int[] leftHideArray;
    private int[] rightHideArray;

    /// <summary>
    /// Extents measured from x: leftX to the left, rightX to the right. diffY is the roof's height
    /// above y and shifts with bounces and the puncture. height is the resting roof height, which
    /// the puncture lowers.
    /// </summary>
    private int leftX;
    private int rightX;
    private int diffY;
    private int height;

    /// <summary>
    /// Values used here: "run", "wait", "dying", "dead", "killed".
    /// </summary>
    public string status;

    protected Sprite[] frames;
    public SpriteObject car;
    private SpriteObject wheels;
    private int version;
    /// <summary>
    /// One frame counter shared by alarm blinking, puncture, burning and dying.
    /// </summary>
    private int time;
	
	/// <summary>
	/// "idle", "down" (a player pressed the roof) or "introdown" (CloseDoor). wheelsY is how far
	/// the car sprite sits above y. hitInt counts down the hit flash.
	/// </summary>
	private string boingStatus = "idle";
	private int wheelsY = 6;
	private int hitInt;

	/// <summary>
	/// onCar is set by CheckMoveObject on each frame a player stands on the roof and cleared by
	/// DoBoing. offCarTime counts the frames without such a landing.
	/// </summary>
	private bool onCar;
	private int offCarTime;

	/// <summary>
	/// 0 is intact, 1–4 are damage stages, and 5 is burning.
	/// </summary>
	private int stageNr;
	private int startHealth;
	private bool runOn;

	private int boingTime;

	private int metalHit;
	
	/// <summary>
	/// playerBoing is the number of the player who caused the current press (0 means none).
	/// secondHit records that a second player has already re-pressed during it.
	/// </summary>
	private int playerBoing;
	private bool secondHit;

	private int playersOnCar;
	/// <summary>
	/// Roof landings counted in stage 0; the third one starts the alarm stage.
	/// </summary>
	private int hits;
	private int alarmNr;

	public bool introCar;
	private float startY;
	private Easing easeY;

	/// <summary>
	/// Holds the alarm loop, and after ignition the burn loop, so StopAlarm ends either one.
	/// </summary>
	private AudioSource alarm;
	private bool useTint;

	private Fire[] fire;

    public CarCrate(Main inMain, int inX, int inY, int inVer, int inAlarm = 1, int inDepth = 0, string inStatus = "run")
    {

        SetGeneralVars(inMain, inX, inY);
        SetMargins(300, 100);

        startY = y;
        version = inVer;
        moveVersion = "carcrate";

		string snd_path = "Audio/Effects/Environment/";
        for (int i = 1; i <= 4; i ++){
            snd.AddLevelClip("CarStep"+i, snd_path + "CarStep" + i);
        }

		// inAlarm 0 gives a silent car. Any other value loads that numbered alarm and alarm-end
		// clip.
		if (inAlarm == 0){
			alarmNr = 0;
		} else {
			alarmNr = inAlarm;
			snd.AddLevelClip("Effects/Environment/CarAlarm" + alarmNr, snd_path + "CarAlarm" + alarmNr);
			snd.AddLevelClip("Effects/Environment/CarAlarmEnd" + alarmNr, snd_path + "CarAlarmEnd" + alarmNr);
		}
        snd.AddLevelClip("TireBounce", snd_path + "TireBounce");
        snd.AddLevelClip("Puncture", snd_path + "Puncture");
		snd.AddLevelClip("LampImpact2", "Audio/Impact/LampImpact2");
        snd.AddLevelClip("MolotovBurn", "Audio/Enemies/Enemies/Molotov_Burn");
		
		status = inStatus;
				
		frames = gfx.GetLevelGfx("LevelObjects/Crates/CarCrate" + version);
		// The car is drawn 6 px above the wheels, matching wheelsY. Its sorting order is one above
		// the wheels, so it draws in front of them.
		car = new SpriteObject(main, "car", frames[0], inX, inY - 6, null, "Enemies2", -100 + inDepth);
		wheels = new SpriteObject(main, "wheels", frames[6], inX, inY, null, "Enemies2", -101 + inDepth);

		leftX = 24;
		rightX = 38;
		height = 20;
		diffY = 18;
		
		SetHitSize(leftX, rightX, 30);
		SetBulletHitSize(leftX/2, rightX/2, 22, 0, null, 10);
		
		// Stage thresholds in DoGetHurt are fractions of startHealth.
		health = 400;
		startHealth = health;
		
		// Collision box: from x-leftX to x+rightX across, and from the roof (y-diffY) to 5 px
		// below y.
		hitRect = new Rect(x - leftX, y - diffY, leftX + rightX, diffY + 5);
		
		leftHideArray = new int[] {(int)(x - leftX), (int)y, 1};
		rightHideArray = new int[] {(int)(x + rightX), (int)y, 2};
		
		easeY = new Easing(0);
        if (os.useTint){
            useTint = true;
            int col = os.GetTint(x, y - 15);
            os.SetTint(car.renderer, col);
            os.SetTint(wheels.renderer, col);
            SetNormalColor();
        }

    }

    public void SetPosX(float inX){
        car.SetPosX(inX);
        wheels.SetPosX(inX);
    }

    public override void Kill ()
    {
		// These run first because both use os, which is cleared below.
		RemoveRun();
		
		StopAlarm();
		
        if (car != null){
            car.Kill ();
            car = null;
        	
            leftHideArray = null;
            rightHideArray = null;
			frames = null;
			main = null;
			os = null;
			gfx = null;
            status = "killed";
        }
        if (wheels != null) {
            wheels.Kill ();
            wheels = null;
        }
		fire = null;
    }

    public override void ActivateObject ()
    {
        // A waiting car stays hidden and unregistered until its status changes.
        if (status == "wait"){
            return;
        }
        car.SetActive(true);
        wheels.SetActive(true);
		if (status == "run"){
        	runOn = true;
			os.AddMoveObject(this);
			os.AddHidePosition(leftHideArray);
			os.AddHidePosition(rightHideArray);
			SetCanBeHurt(true);
			// InactivateObject stops the alarm loop, so this restarts it if the car is still in
			// the alarm stage.
			if (stageNr == 1) {
				StartAlarm();
			}
		}
    }

    public override void InactivateObject ()
    {
        car.SetActive(false);
        wheels.SetActive(false);
		if (status == "run"){
			RemoveRun();
		}
		if (alarm){
			StopAlarm();
		}
    }
	
	private void RemoveRun(){
		// runOn guards against unregistering twice, since Kill, InactivateObject and DoBurn can
		// all call this.
		if (runOn){

        	runOn = false;
			SetCanBeHurt(false);
			os.RemoveMoveObject(this);			
			os.RemoveHidePosition(leftHideArray);
			os.RemoveHidePosition(rightHideArray);
		}
	}

    protected void SetNormalColor(){
        if (useTint) {
            gfx.SetNormalTintColor(car.renderer);
            gfx.SetNormalTintColor(wheels.renderer);
        } else {
            gfx.SetNormalColor(car.renderer);
            gfx.SetNormalColor(wheels.renderer);
        }
    }

    public override void DoFrameEvent(){
		if (status == "dying") {
			DoDying();
			return;
		} else if (status == "dead") {
			return;
		}
		// A hit sets hitInt to 6 and the colour is restored when it reaches 3, so the flash lasts
		// three frames.
		if (hitInt > 0){
			hitInt--;
			if (hitInt == 3){
                SetNormalColor();
			}
		}
		if (stageNr == 1){
			DoAlarm();
		} else if (stageNr == 3){
			DoPuncture();
		} else if (stageNr == 5){
			DoBurn();
		}
        DoBoing();
        if (canBeHurt){
            CheckShot();
        }
    }
	
	/// <summary>
	/// While "down", the car sits 4 px above y (with wheelsY 6). After 10 frames it rises to 5 px
	/// and the roof to height-1. Once no player has landed for more than 4 frames, everything
	/// returns to idle (car 6 px up, roof at height-2). While players stay on, onCar and
	/// playersOnCar are cleared each frame and rebuilt by CheckMoveObject. secondHit is dropped
	/// once fewer than two players stand there.
	/// </summary>
	private void DoBoing(){
		if (boingStatus == "down"){
			if (boingTime < 10){
				boingTime++;
				if (boingTime == 10){
					diffY = height - 1;
					hitRect.y = y - diffY;
	        		car.SetPosY(y - (wheelsY - 1));
				}
			}
			if (!onCar){
				offCarTime++;
				if (offCarTime > 4){
					playerBoing = 0;
					secondHit = false;
					playersOnCar = 0;
	                onCar = false;
	                boingStatus = "idle";
	                boingTime = 0;
	                car.SetPosY(y - (wheelsY - 0));
	                diffY = height - 2;
	                hitRect.y = y - diffY;
					
				}
			} else {
				onCar = false;
				if (secondHit && playersOnCar < 2){
					secondHit = false;
				}
				playersOnCar = 0;
			}
		} else if (boingStatus == "introdown"){
			// CloseDoor sets boingTime to -5, so the car stays 1 px low for five frames before
			// returning.
			if (boingTime < 0){
				boingTime++;
			} else {
				boingStatus = "idle";
   				car.SetPosY(y - wheelsY);
			}
		}
	}

    public void CloseDoor(){
        car.SetPosY(y - (wheelsY - 1));
        boingStatus = "introdown";
		boingTime = -5;
    }

    public override void PlayerSlideToCover(Player inPlayer, float inX, float inY){
        // The slide effect and sound only play for a slide at ground level within the car's
        // extents.
        if (inY != y){
            return;
        }
        if (inX < x - leftX || inX > x + rightX){
            return;
        }
        os.AddLandEffect((int)inX + 8 * inPlayer.playerDir, (int)y - 5, 1, false);
        os.AddLandEffect2((int)x, (int)y, 1, true);
		snd.PlayAudioNoDuck("SlideCrate", 1);
    }

    public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer){
        if (!hitRect.Contains(new Vector2(inX, inY))){
            return;
        }
        // Nothing happens when the player is moving upward, because smaller y is higher up.
        if ((int)inY < (int)inTempY){
            return;
        }
        // Landing needs the previous position above the roof (8 px of tolerance) and x inside the
        // extents, inset by 8 px on the left and 4 px on the right. The player is snapped onto the
        // roof at y-diffY.
        if (inTempY < (y - (diffY - 8)) && inX >= (x - (leftX - 8)) && inX <= (x + (rightX - 4))){
            inY = y - diffY;
            inPlayer.MovePlayer(inX, inY);
			onCar = true;
			offCarTime = 0;
			
			playersOnCar++;
			
			// A new press happens when idle, or when a different player lands and no second press
			// has happened yet. That lets two players each bounce the car once per press.
			if (boingStatus != "down" || (playerBoing != inPlayer.playerNr && !secondHit)){
				if (playerBoing != 0){
					secondHit = true;
				}
				playerBoing = inPlayer.playerNr;
				boingStatus = "down";
                boingTime = 0;
				car.SetPosY(y - (wheelsY - 2));
				os.AddLandEffect2((int)inX, (int)y - diffY - 1, inPlayer.playerDir, false);
				snd.PlayLevelGameSound("CarStep" + Random.Range(1, 5), x - os.GetPlayerCenterX());
				if (stageNr == 0){
					hits++;
					if (hits == 3){
						SetStage(1);
					}
				}
			} else if (playerBoing != inPlayer.playerNr) {
				playerBoing = inPlayer.playerNr;
			}
            return;
        }
        // Side contact. A player on the left half who is not moving away is pushed 1 px left per
        // frame, or clamped to x-leftX when within 1 px of it. The right half mirrors this.
        if (inX < x){
            if ((inTempX - inX) <= 0){
                if ((inX - (x - leftX)) < 1){
                    inX = x - leftX;
                } else {
                    inX -= 1;
                }
                inPlayer.MovePlayer(inX, inY);
                return;
            }
        } else {
            if ((inTempX - inX) >= 0){
                if (((x + rightX) - inX) < 1){
                    inX = x + rightX;
                } else {
                    inX += 1;
                }
                inPlayer.MovePlayer(inX, inY);
            }
        }
    }

    public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false){
        // Returns 0 when the car is behind the facing direction, more than 32 px off vertically,
        // closer than 60 px when inNotClose is set, or not running. Otherwise it returns 1 for the
        // intro car and 2 for other cars.
        if ((inDir == 1) && (inX > x)){
            return 0;
        }
        if ((inDir == -1) && (inX < x)){
            return 0;
        }
        if (Mathf.Abs(inY - y) > 32){
            return 0;
        }
         if (inNotClose && Mathf.Abs(inX - x) < 60){
            return 0;
        }
        if (status != "run"){
            return 0;
        }
		if (introCar){
			return 1;
		} else {
			return 2;
		}
    }
	
	protected override void DoHurtShot(int[] inHurtArray){
		// Cycles the Metal1 to Metal4 sounds. Non-hostile shots deal double damage. Hostile shots
		// no longer hurt once the car is burning.
		metalHit++;
		if (metalHit > 4){
			metalHit = 1;
		}
		snd.PlayGameSound("Metal" + metalHit, x - os.GetPlayerCenterX(), GetVol());
		os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);

		if (stageNr == 5 && killSource == Hurt.Source.hostile){
			return;
		}
		DoGetHurt("bullet", inHurtArray[0] * (killSource == Hurt.Source.hostile ? 1 : 2), inHurtArray[1]);
    }
	
	public override bool CheckIfHurtable(){
		if (status != "run"){
			return false;
		}
		return true;
	}

	protected override bool CheckHurtStandard(Hurt.Standard inHurt){
		if (inHurt.type == "killcrate"){
			// A killcrate hurt within 32 px on both axes deals a full startHealth of damage.
			if (Mathf.Abs(inHurt.x - x) < 32 && Mathf.Abs(inHurt.y - y) < 32){
				DoGetHurt("killcrate", startHealth);
				return true;
			}
			return false;
		}
		return base.CheckHurtStandard(inHurt);
	}
    protected override bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0){
		// Non-hostile bombs have their power doubled, matching the doubling for bullets.
		return base.DoHurtBomb(inHurt, inPower * (inHurt.source == Hurt.Source.hostile ? 1 : 2), inRange);
    }
	
	protected override bool DoGetHurt(string inVer, int inVal, int inDir = 0){
	
		// The intro car reports every hit as taken but never loses health.
		if (introCar){
			return true;
		}
		// While burning, health keeps falling. Once it drops below -startHealth/4 (-100 at 400),
		// the fires are removed and time jumps to 149, so DoBurn explodes the car on the next
		// frame.
		if (stageNr == 5){
			health -= inVal;
			if (health < -startHealth / 4f && time < 149){
				if (fire != null){
					foreach (Fire f in fire){
						f.Kill();
						fire = null;
					}
				}
				time = 149;
			} else {
                gfx.SetHitColor(car.renderer);
				gfx.SetHitColor(wheels.renderer);
				hitInt = 6;
			}
			return true;
		}
		if (health <= 0){
			return false;
		}
		
		health -= inVal;

		// Fire sets health to 0 once health is below startHealth-10, so any fire damage over 10 in
		// total ignites the car.
		if (inVer == "fire" && health < (startHealth - 10)){
			health = 0;
		}

		if (health <= 0){
			health = 0;
			stageNr = 5;
			time = 0;
			car.SetSprite(frames[5]);
			fire = new Fire[3];
			fire[0] = os.effects.GetFire((int)x, (int)y - height, Hurt.Source.undefined, 0, 0, false, 120, 0);
			fire[1] = os.effects.GetFire((int)x, (int)y - height, Hurt.Source.undefined, 0, (int)x - 12, false, 120, 0);
			fire[2] = os.effects.GetFire((int)x, (int)y - height, Hurt.Source.undefined, 0, (int)x + 12, false, 120, 0);
            SetNormalColor();
			for (int i = 0; i < 30; i++){
				// dir alternates -1, 1, -1, and so on. Each of the 30 passes throws two pieces of
				// debris, and the first throw uses type 3 instead of 2 after i passes 12.
				int dir = -1 + (i % 2) * 2;
				os.flyingObjects.StartDebris(2 + (i > 12 ? 1 : 0), x - 8 * dir + Random.value * 16 * dir, y - 15 - (Random.value * 5), dir * (0.2f + Random.value * 3), -3 + Random.value * 3, 0, 0, 480);
				os.flyingObjects.StartDebris(3, x - 8 * dir + Random.value * 16 * dir, y - 15 - (Random.value * 5), dir * (0.2f + Random.value * 3), -3 + Random.value * 3, 0, 0, 480);
			}
			snd.PlayGameSound("GlassDoorSmash", x - os.GetPlayerCenterX(), GetVol());
			
			if (alarm){
				StopAlarm();
			}
			// The burn loop is stored in alarm so DoBurn can pan it and StopAlarm can end it.
			alarm = snd.StartEnemyLoop("MolotovBurn", x - os.GetPlayerCenterX(), "level", GetVol());
			
			return true;
		}
		// Stage is 4 minus the health quarter, truncated. With startHealth 400: health 399–300
		// gives stage 1, 299–200 stage 2, 199–100 stage 3, and 99–1 stage 4. For example,
		// 250/400×4 = 2.5 truncates to 2, giving stage 2.
		int newStage = 4 - (int)((health / (startHealth * 1f)) * 4);
		if (stageNr != newStage){
			SetStage(newStage);
		}
        gfx.SetHitColor(car.renderer);
		gfx.SetHitColor(wheels.renderer);
		hitInt = 6;
		return true;
	}
	
	private void SetStage(int inStageNr){
	
		if (stageNr == 1 && alarmNr > 0){
			StopAlarm();
			snd.PlayLevelGameSound("Effects/Environment/CarAlarmEnd" + alarmNr, x - os.GetPlayerCenterX(), GetVol());
		}
		
		stageNr = inStageNr;
		switch (stageNr){
			case 1:
				StartAlarm();
				break;
			case 2:
				car.SetSprite(frames[2]);
                break;
			case 3:
				car.SetSprite(frames[3]);
				snd.PlayLevelGameSound("Puncture", x - os.GetPlayerCenterX());
				os.AddLandEffect((int)x - 13, (int)y, -1, false);
				time = 0;
				break;
			case 4:
				car.SetSprite(frames[4]);
				snd.PlayLevelGameSound("LampImpact2", x - os.GetPlayerCenterX());
                break;
			default:
				return;
		}
	}
	
	private void DoPuncture(){
		// On frames 1, 2 and 10 after stage 3 starts, the roof, rest height and car offset each
		// drop 1 px, so the car settles 3 px in total.
		time++;
		if (time == 1 || time == 2 || time == 10){
			height--;
			diffY--;
			wheelsY--;
			car.SetPosY(car.y += 1);
		}
	}
	
	protected override bool DoHurtLaser(Hurt.Laser inHurt){
		// A laser ignites the car at once and pushes time to at least 150, so the next DoBurn
		// explodes it. Debris flies away from the side the laser came from.
		if (introCar){
			return true;
		}
		health = 0;
		stageNr = 5;
		int dir = inHurt.x < (x - xOffset) ? 1 : -1;
		if (time < 150){
			time = 150;
		}
		for (int i = 0; i < 15; i++){
			os.flyingObjects.StartDebris(19, x , y - 18, 2 * dir + Random.Range(-5.0f, 5.0f), Random.Range(-5.0f, 2.0f), 0, 0, 480);
		}
		return true;
	}
	
	private void DoBurn(){
		time++;
			
		if (alarm){
			alarm.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 200, -6, 6);
			alarm.volume = GetVol();
		}
			
		// The car burns for 150 frames after ignition unless DoGetHurt or DoHurtLaser shortens
		// that.
		if (time >= 150){
			bulletCollider.targetVer = 1;

            SetNormalColor();
			StopAlarm();
			
			status = "dying";
			time = 0;
			os.StartBigExplosion(new Hurt.Bomb(x, startY - 26, 100, killSource), 1, 0, 0, "Effects");

			car.SetSprite(frames[7]);
			car.SetLayer("Level");
			car.SetSortingOrder(400);
			wheels.SetSprite(null);
			wheels.SetActive(false);

			// The wreck is lifted from startY-6 to startY-12 over 30 frames. DoDying then brings
			// it down.
			easeY.Start(startY - 6, (int)startY - 12, 30, false, false, true);

			RemoveRun();

			Sprite[] newFrames = gfx.GetSpriteFrames(frames, 8, 9, 10, 11);
			os.flyingObjects.StartLargeDebris(newFrames, x + rightX / 3f, y - 20, 3, -2, 1, 1, 5, 6, 0.6f).SetAnimation(7, true, false, false);
			os.flyingObjects.StartLargeDebris(newFrames, x - leftX / 2f, y - 20, -3.1f, -2.4f, -1, 1, 5, 6, 0.6f).SetAnimation(6, true, false, false);
			
			newFrames = gfx.GetSpriteFrames(frames, 12, 13, 14);
			os.flyingObjects.StartLargeDebris(newFrames, x + rightX / 3f, y - 6, 4, -1, 1, 2, 8, 6, 1).SetAnimation(4, true, false, true);;
			os.flyingObjects.StartLargeDebris(newFrames, x - leftX / 3f, y - 6, -4, -1, 1, 2, 8, 6, 1).SetAnimation(5, true, false, true);
			os.flyingObjects.StartLargeDebris(newFrames, x - leftX / 2f, y - 6, -1, -4, 1, 1, 8, 6, 1).SetAnimation(5, true, false, true).SetBounceSound("TireBounce", "level");
			
			newFrames = gfx.GetSpriteFrames(frames, 15, 16, 17, 18, 19, 20);
			os.flyingObjects.StartLargeDebris(newFrames, x, y - 20, 3, -3, 1, 0, 8, 8, 0).SetAnimation(8, true, false, true);
			os.flyingObjects.StartLargeDebris(newFrames, x - 10, y - 24, -2, -3, -1, 0, 8, 8, 0).SetAnimation(6, true, false, true);
			
			newFrames = gfx.GetSpriteFrames(frames, 21, 22, 23, 24, 25, 26, 27);
			for (int i = 0; i < 8; i++){
				// dir is 1 for even i and -1 for odd i. The flag argument is 1 only for i = 0 and
				// 5.
				int dir = -1 + ((i % 2 == 0) ? 1 : 0) * 2;
				os.flyingObjects.StartLargeDebris(newFrames, x + Random.Range(-10.0f, 10.0f), y - Random.Range(4, 16), Random.Range(1.0f, 5.0f) * dir, -Random.Range(2.0f, 4.0f), dir, (i % 5 == 0) ? 1 : 0, 4, 4, 0.6f).SetAnimation(Random.Range(3, 7));
			}
			newFrames = gfx.GetSpriteFrames(frames, 28, 29, 30, 31, 32, 33, 34, 35);
			for (int i = 0; i < 8; i++){
				int dir = -1 + ((i % 2 == 0) ? 1 : 0) * 2;
				os.flyingObjects.StartLargeDebris(newFrames, x + Random.Range(-10.0f, 10.0f), y - Random.Range(4, 16), Random.Range(1.0f, 5.0f) * dir, -Random.Range(2.0f, 4.0f), dir, (i % 5 == 0) ? 1 : 0, 4, 4, 0.6f).SetAnimation(Random.Range(3, 7));
			}

		}
	}
	
	private void DoDying(){
		time++;
		// Ten frames in, the debris sound plays. At frame 40 the wreck eases from its current
		// height down to startY over 10 frames. It counts as dead once frame 50 is reached and the
		// ease is done.
		if (time == 10){
			snd.PlayGameSound("DebrisMetal", x - os.GetPlayerCenterX());
		}
		if (time == 40){
			easeY.Start(easeY.FrameEvent(), (int)startY, 10, false, true, false);
		}
	    car.SetPosY(easeY.FrameEvent());
		if (time >= 50 && easeY.IsDone()){
			status = "dead";
			time = 0;
			os.AddLandEffect((int)x - 10, (int)startY, -1, true);
			os.AddLandEffect((int)x + 10, (int)startY, 1, true);
			car.y = startY;
		}
	}
	
	private void DoAlarm(){
		if (alarmNr == 0){
			return;
		}
		time++;
		// Swaps between frames 1 and 0 every 10 frames, a 20-frame blink.
		if (time % 20 == 10){	
			car.SetSprite(frames[1]);
		} else if (time % 20 == 0){
			car.SetSprite(frames[0]);
		}
	
		if (alarm){
			alarm.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 200, -6, 6);
			alarm.volume = GetVol();
		}
	}
	
	private void StartAlarm(){
		// Does nothing if a loop is already playing or the car has no alarm.
		if (alarm == null && alarmNr > 0){
			alarm = snd.StartEnemyLoop("Effects/Environment/CarAlarm" + alarmNr, x - os.GetPlayerCenterX(), "level", GetVol());
		}
	}
	
	private float GetVol(){
		// Volume falls linearly with horizontal distance to the player centre: 1 at 0, 0.5 at 150,
		// and 0 beyond 300.
		float dist = Mathf.Abs(x  - os.GetPlayerCenterX());
		if (dist > 300){
			return 0;
		}
		return (1 - ((dist / 300f)));
	}
	
	private void StopAlarm(){
		if (alarm != null){
			snd.ReturnEnemyLoop(alarm);
			alarm = null;
		}
	}
	
	public override void StopHuntMode(){
		StopAlarm();
	}
	
}
