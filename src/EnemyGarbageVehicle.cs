/*
 * A boss: a hovering vehicle that waits below the screen until a player passes x 2260, rises in an
 * intro, then chases the player, firing gun bursts and throwing oil barrels that explode on the
 * ground. DoPlay runs one state method each frame, chosen by the playStatus string, and then
 * updates the barrel, the wobble and engine sound, the camera and the score pool. Each time a
 * quarter of startHealth is lost while in "run", it makes an attack sweep across the top of the
 * arena while throwing barrels. On death it eases to a resting spot, explodes over about 120
 * frames and drops pickups, and then Kill releases every sprite, sound and registration. The state
 * methods share the throw fields, so DoRun, DoBomb and DoAttack can all drive DoThrow.
 */
using UnityEngine;
using System;

public class EnemyGarbageVehicle : EnemyBase
{
	/// <summary>
	/// Overlay sprites parented to the vehicle. enemy1 shows the throw frames (8 to 10, then back
	/// to 7) and enemy2 swaps between frames 5 and 6 for the muzzle flash. Both are blanked during
	/// turns.
	/// </summary>
	private SpriteObject enemy1; 
	private SpriteObject enemy2; 
	/// <summary>
	/// One barrel sprite is reused for every throw and stays hidden while barrelOn is false.
	/// </summary>
	private SpriteObject barrel; 
	private SpriteObject wall;
	/// <summary>
	/// Registered with os in the constructor and removed in Kill.
	/// </summary>
	private Rect hiddenRect;
	/// <summary>
	/// Burst cycle counter for DoShoot: 0 to 69 is a pause and 70 to 137 is firing.
	/// </summary>
	private int shootTime;
	/// <summary>
	/// Alternates 0 and 1, so every second bullet gets an extra 0.2 added to its corr value.
	/// </summary>
	private int bulletVer;
	/// <summary>
	/// Scales the player weight passed to GetCamValues (0.6*camPart). DoAttack drops it to 0, and
	/// DoRun raises it back by 0.01 per frame.
	/// </summary>
	private float camPart = 1;
	
	private float startX;
	private int vehicleAnimNr;
	private int vehicleAnimTime;
	private Boing boing;
	private Boing boing2;
	private Easing attackEaseX;
	private Easing attackEaseY;
	private float boingX,boingY;
	/// <summary>
	/// Horizontal gap to the player, also overwritten in DoThrow with a gap to the predicted player
	/// x.
	/// </summary>
	private float distX;
	private int throwTime;
	private bool throwing;
	private int throwFrame;
	private bool barrelOn;
	private float barrelX,barrelY;
	private float barrelHitY;
	private float barrelSpeedX,barrelSpeedY;
	private int barrelTime;
	private int groundY;
	private int groundX;
	
	private float lastX;
	private float smoothCamX;
	private float smoothCamY;	
	protected Vector2 camPos;
	protected Vector2 smoothCamPos;
	/// <summary>
	/// Damage budget left before the next attack sweep.
	/// </summary>
	private int healthToAttack;
	private AudioSource loopSource;
	private bool audioLoop;
	private string loopEndSound;
	private AudioSource engineLoop;
	/// <summary>
	/// Chase speed factor. It ramps from 0 to 1 in DoRun and is reset to 0 after an attack so the
	/// return is gentle.
	/// </summary>
	private float moveSpeed;
	/// <summary>
	/// Cycles 0, 1, 2; on variation 2 the ducking-player correction is skipped.
	/// </summary>
	private int shootVariation;
	private bool goCam;
	private Easing camEaseX;
	private Easing camEaseY;
	/// <summary>
	/// Camera position smoothed toward the player's camera, used only in the short intro.
	/// </summary>
	private float camX,camY;
	private Sprite[][] debris;
	private Emoticon emoticon;
	private bool cutscene;

	/// <summary>
	/// Engine volume fade-in from 0 to 100, advanced in DoIntro after frame 30.
	/// </summary>
	private int fadeInLoop;
	
	protected ScorePool score;

	/// <summary>
	/// Builds the overlay, barrel and wall sprites, the sounds and animations. It also registers a
	/// wall rectangle that stops players at x 3152 while the boss lives.
	/// </summary>
	public EnemyGarbageVehicle(Main inMain)
	{
		healthMultiplier = true;
		SetEnemyVars(inMain,2800,384,33,0,6,false,0,0,0,0,0,0,0);
		healthBarOffset = -20;
		groundX = 2766;
		groundY = 432;
		snd.AddLevelClip("GarbageVehicle","Audio/Enemies/Enemies/GarbageVehicle");
		snd.AddLevelClip("GarbageDamage","Audio/Enemies/Enemies/GarbageDamage");
		snd.AddLevelClip("GarbageCrash","Audio/Enemies/Enemies/GarbageCrash");
		snd.AddLevelClip("OilBarrel","Audio/Enemies/Enemies/OilBarrel");
		snd.AddLevelClip("EnemyM2Loop","Audio/Enemies/Enemies/EnemyM2Loop");
		snd.AddLevelClip("EnemyM2End","Audio/Enemies/Enemies/EnemyM2End");
		snd.AddLevelClipsFromId("m2");
		snd.AddLevelClip("GarbageVehicleVoice", "Audio/Enemies/Enemies/GarbageVehicleVoice");
		startX = groundX;
		AddAnim("hovercraft_idle",new int[]{0,10,1,10,2,10});
		AddAnim("hovercraft_turn",new int[]{3,11,4,12,3,11});
		SetSortingOrder(-1);
		SetLayer("Enemies1");
		enemy1 = new SpriteObject(main,"vehicle_enemy1");
		enemy1.Start(x-36,y-53,0,0,0,"Enemies1",0,0,0,4);
		enemy1.SetSortingOrder(10);
		enemy1.SetSprite(frames[7]);
		enemy1.SetParent(enemy.GetTransform());
		enemy2 = new SpriteObject(main,"vehicle_enemy2");
		enemy2.Start(x-48,y-45,0,0,0,"Enemies1",0,0,0,4);
		enemy2.SetSortingOrder(12);
		enemy2.SetSprite(frames[5]);
		enemy2.SetParent(enemy.GetTransform());
		barrel = new SpriteObject(main,"vehicle_barrel");
		// The barrel is parked off screen and inactive until DoThrow launches it.
		barrel.Start(-100,-100,0,0,0,"Enemies1",0,0,0,4);
		barrel.SetSortingOrder(11);
		barrel.SetSprite(frames[11]);
		barrel.SetActive(false);
		
		// For example, a startHealth of 2000 gives a budget of 500. This is computed before
		// DoWaitPlayer may rescale startHealth, and later resets use the new value.
		healthToAttack = (startHealth/4);
		attackEaseX = new Easing();
		attackEaseY = new Easing();
		boing = new Boing(0.002f,1);
		boing.Start(20);
		boing2 = new Boing(0.00001f,1);
		boing2.Start(900);		
		SetDir(-1);
		keepActive = true;

		wall = new SpriteObject(main,"GarbageWall");
		wall.Start(3092,432,0,0,0,"Level",0,0,0,4);
		wall.SetSprite(gfx.GetLevelGfxFrame("LevelObjects/Anims/Level_2-4",0));
		// As a move object it gets CheckMoveObject calls, which let hitRect act as a wall at x
		// 3152.
		os.AddMoveObject(this);
		hiddenRect = new Rect(3200,0,32,512);
		hitRect = new Rect(3152,0,32,512);
		os.AddHiddenAreaX(hiddenRect);
		// The boss stays parked in "waitPlayer" until a player passes x 2260.
		SetAnimPlayStatus("hovercraft_idle","waitPlayer");
		toX = 0;	
		SetHitSize(77,77,55,0,true);
		bulletCollider.hitLeft = 55;
		bulletCollider.hitRight = 55;
		camEaseX = new Easing();
		camEaseY = new Easing();
		killValue = 3;
		// Four debris sprite sets. StartDying uses the first two; DoDying cycles through all four.
		debris = new Sprite[4][];	
		debris[0] = new Sprite[7]{frames[13],frames[14],frames[15],frames[16],frames[17],frames[18],frames[19]};
		debris[1] = new Sprite[6]{frames[20],frames[21],frames[22],frames[23],frames[24],frames[25]};
		debris[2] = new Sprite[7]{frames[26],frames[27],frames[28],frames[29],frames[30],frames[31],frames[32]};
		debris[3] = new Sprite[8]{frames[33],frames[34],frames[35],frames[36],frames[37],frames[38],frames[39],frames[40]};
		emoticon = new Emoticon(main,os.hud.GetPortrait("GarbageVehicle"),2);
		marginX = 200;	
		// The score total is startHealth rounded down to tens: 2805 gives (int)280.5 = 280, times
		// 10 = 2800.
		score = new ScorePool(main, (int)(startHealth/10f)*10, ShowScorePopup);
	}

	protected virtual void ShowScorePopup(int inVal)
	{
		os.ShowScorePopup(inVal.ToString(),x,y-60,1,true);
	}
	
	override public void ActivateObject()
	{
		base.ActivateObject();
		// The null check keeps a repeated activation from starting a second engine loop.
		if (engineLoop==null) engineLoop = snd.StartEnemyLoop("GarbageVehicle",0,"level",1);
	}
	
	override public void InactivateObject() 
	{ 
		base.InactivateObject();
		// Stops the gun loop with its end sound, then cuts the engine instantly.
		StopSoundLoop();
		if (engineLoop!=null) {snd.StopEnemyLoopInstant(engineLoop);engineLoop=null;}
	}
	
	protected override bool DoGetHurt(string inVer,int inVal=0,int inDir=0) {
		// Damage is credited to the score pool per source only when the hit can land, before the
		// base class applies it.
		if (!CheckIfHurtable()) return false;
		score.AddDamage(killSource, inVal);
		return base.DoGetHurt(inVer,inVal,inDir);
	}
	
	protected override void DoPlay()
	{
		if (playStatus=="run")
			DoRun();
		else if (playStatus=="bomb")
			DoBomb();
		else if (playStatus=="turn")
			DoTurn();
		else if (playStatus=="attack")
			DoAttack();
		else if (playStatus=="intro")
			DoIntro();
		else if (playStatus=="waitPlayer")
			DoWaitPlayer();
		// The barrel moves independently of the state, so a barrel in flight keeps falling after a
		// state change.
		if (barrelOn) DoBarrel();
		UpdateFx();
		if (goCam) GoCam();
		score.FrameEvent(health);
	}

	private void DoTurn()
	{
		// A 30-frame turn: the overlays are hidden, the direction flips at frame 23, and at frame
		// 30 the sprites return and the state goes back to "run".
		if (time==1)
		{
			enemy1.SetSprite(null);
			enemy2.SetSprite(null);
		}

		if (time==23)
			SetDir(-dir);
		if (time==30)
		{
			enemy1.SetSprite(frames[7]);
			enemy2.SetSprite(frames[5]);
			SetAnimPlayStatus("hovercraft_idle","run");
		}
		// Height keeps easing toward toY during the turn.
		y = os.LimitSmoothTo(0.5f,y,toY,50,0.2f);
		SetPos(x,y);
	}

	private void DoWaitPlayer()
	{
		// Held far below the screen until the intro raises it.
		y = 600;
		if (CheckStartAction(2260))
		{
			playStatus = "intro";
			time = 0;
			// The full cutscene plays only on the first encounter recorded in
			// levelPersistentFlags. On later tries health is scaled instead, by a multiplier from
			// continue deaths and time.
			cutscene = !os.levelPersistentFlags.Contains("GarbageVehicleIntro");
			if (cutscene) 
			{
				os.levelPersistentFlags.Add("GarbageVehicleIntro");
			}
			else
			{
				float healthMulti = main.gameValues.GetDynamicMultiplier(os.continueDeaths, os.continueTime);
				startHealth = (int)(startHealth*healthMulti);
				health = startHealth;
				Debug.Log("GarbageVehicle health modified: "+healthMulti);
			}
		}
	}
	
	private bool CheckStartAction(float inX)
	{
		// True when any active player is past inX.
		if (os.TwoActivePlayers())
		{
			if (os.player.locX>inX || os.playerB.locX>inX) return true;
		}
		else
		{
			return os.GetSingleActivePlayer().locX>inX;
		}
		return false;
	}
	
	private void DoIntro()
	{
		if (time>30 && fadeInLoop<100) fadeInLoop++;
		// The long cutscene is skipped in Arcade mode even on the first encounter.
		if (cutscene && main.gameData.gameMode!=GameMode.Arcade)
		{
			if (time==1)
			{
				camPart = 1;
				camPos = os.GetCamValues( 1 );
				y = 600;
				os.ResetPlayersKeys();
				// Timeline: at frame 1 the game pauses and the black bars fade in, at 220 the
				// voice and emoticon play, at 320 the camera eases to the fight view, at 420 play
				// resumes, and at 440 the chase begins.
				os.PauseGame(this,true);
				os.SetMoveOK(false,true);
				os.objectMoveCam = true;
				main.GetBlackbars().FadeIn(null,30);
				snd.StartEpicMusic(true);
				// Centres the boss on screen, capped so the view never passes the level's right
				// edge. With screenWidth 640 and myRes 1, x 2800 targets 2480 unless that exceeds
				// levelWidth minus 640.
				camEaseX.Start((int)os.camX,(int)Mathf.Min((int)(x*myRes-gfx.screenWidth/2),(gfx.levelWidth*myRes)-gfx.screenWidth),200);
				camEaseY.Start((int)os.camY,(int)(270-os.camHeight/2),200);
			}
			os.camX = camEaseX.FrameEvent()+os.camBoingX.FrameEvent();
			os.camY = camEaseY.FrameEvent()+os.camBoingY.FrameEvent();
			toY = 300;
			// Rises from 600 toward y 300.
			y = os.LimitSmoothTo(1.5f,y,toY,30,0.2f);
			if (time==220)
			{
				snd.PlayLevelGameSound("GarbageVehicleVoice",x-os.GetPlayerCenterX());
				emoticon.Start("!",enemy.sprite,-34,-40,160,main.gameText.GetSubtitle("intro2-3Garbage") );
			}
			if (time==320)
			{
				camPart = 1;
				// The instant flag snaps the smoothed camera state so the handoff starts from the
				// boss's current position.
				camPos = GetCam(true);
				camEaseX.Start((int)os.camX,(int)camPos.x,120);
				camEaseY.Start((int)os.camY,(int)camPos.y,120);
			}
			if (time>320)
			{
				camPos = GetCam(true);
				camEaseX.UpdateEndValue(camPos.x);
				camEaseY.UpdateEndValue(camPos.y);
			}
			if (time==420)
			{
				os.UnPauseGame();
				os.SetMoveOK(true,true);
				main.GetBlackbars().FadeOut(null,30);
			}
			if (time==440)
			{
				playStatus = "run";
				time = 0;
				toX = x;	
				goCam = true;
				os.GetRandomPlayer().StartVoiceDelayed("special", "EncounterGarbageVehicle", 60,true,0,0.5f);
			}
		}
		else
		{
			// Short intro: for 120 frames the ease start follows a smoothed player camera while
			// its end follows the boss camera, blending the two views.
			if (time==1)
			{
				camX = os.camX;
				camY = os.camY;
				camPart = 1;
				os.objectMoveCam = true;
				camPos = GetCam(true);
				camEaseX.Start(os.camX,(int)camPos.x,120);
				y = 600;
				snd.StartEpicMusic(true);
			}
			os.camX = camEaseX.FrameEvent()+os.camBoingX.FrameEvent();
			os.camY = camEaseY.FrameEvent()+os.camBoingY.FrameEvent();
			toY = 300;
			y = os.LimitSmoothTo(1.5f,y,toY,30,0.2f);
			if (time<=120) 
			{
				camPos = os.GetCamValues(1,0,0,false,1,-1);
				camX = os.SmoothTo(camX,camPos.x,8,0.2f);
				camEaseX.UpdateStartValue(camX);
				camPos = GetCam();
				camEaseX.UpdateEndValue(camPos.x);
				camY = os.SmoothTo(camY,camPos.y,8,0.2f);
				os.camX = camEaseX.FrameEvent();
				os.camY = camY;				
			}
			if (time==120) goCam = true;
			// The chase starts as soon as the boss has risen to y 300.
			if (y<301)
			{
				playStatus = "run";
				time = 0;
				toX = x;		
			}
		}
	}
	
	private void DoRun()
	{
		if (camPart<1) camPart += 0.01f;
		if (moveSpeed<1) moveSpeed += 0.01f;
		distX = x-player.locX;

		// Height only follows the player while the player is on the ground, capped at groundY-3
		// (429).
		if(player.status == "ground"){
			toY = player.locY;
			if (toY>groundY-3) toY = groundY-3;
		}

		y = os.LimitSmoothTo(moveSpeed,y,toY,30,0.2f);
		// Keeps 150 px from the player on its own side, with the target clamped to startX±100
		// (2666 to 2866). A player at 2600 with the boss to the right gives toX 2750.
		if (x>player.locX)
		{
			toX = player.locX+150;
			if (toX<startX-100)
				toX = startX-100;
			x = os.LimitSmoothTo(moveSpeed*0.8f,x,toX,80,0.2f);
		}
		else
		{
			toX = player.locX-150;
			if (toX>startX+100)
				toX = startX+100;
			x = os.LimitSmoothTo(moveSpeed*0.8f,x,toX,80,0.2f);
		}
		// Turns once the player is behind it. The turn state takes over, so nothing else runs this
		// frame.
		if (x>player.locX && dir==1)
		{
			SetAnimPlayStatus("hovercraft_turn","turn");
			return;
		}
		else if (x<player.locX && dir==-1)
		{
			SetAnimPlayStatus("hovercraft_turn","turn");
			return;
		}
		if (throwing)
		{
			DoThrow();
		}
		else
		{
			// Within 120 px it switches to "bomb" and descends toward groundY-130 (302).
			if (Mathf.Abs(distX)<120)
			{
				playStatus = "bomb";
				time = 0;
				toY = groundY-130;
				return;
			}
			// throwTime is only advanced in DoBomb and DoAttack.
			if (throwTime>1000 && !barrelOn)
			{
				throwTime = 0;
				throwing = true;
			}	
		}
		DoShoot();
		Animate();
		SetPos(x,y);
	}
	
	private void AttackTurn(int inTime)
	{
		if (inTime==1)
		{
			enemy1.SetSprite(null);
			enemy2.SetSprite(null);
		}

		if (inTime==22)
			SetDir(-dir);
		if (inTime==30)
		{
			enemy1.SetSprite(frames[7]);
			enemy2.SetSprite(frames[5]);
			SetAnim("hovercraft_idle");
		}
	}
	
	private void DoAttack()
	{
		// Over the first 100 frames camPart drops from 1 to 0, so the camera stops following the
		// player during the sweep.
		if (time<=100) camPart = 1-(time/100f);
		y = attackEaseY.FrameEvent();
		x = attackEaseX.FrameEvent();
		// Timeline: it eases to (2400,140) by frame 180 and turns during 150 to 180. It then
		// sweeps to 3080, turns at 530 to 560, and returns to groundX by 740, after which it goes
		// back to "run" once any throw ends.
		if (time==150)
		{
			SetAnim("hovercraft_turn");
		}
		if (time>=150 && time<=180)
		{
			AttackTurn(time-150);
		}	
		if (time==180)
		{
			attackEaseX.Start(x,3080,380);
		}
		// Between frames 180 and 620 it throws again whenever no barrel is in flight.
		if (time>180 && time<620 && !throwing && !barrelOn)
		{
			throwTime = 0;
			throwing = true;
		}
		if (time==530)
		{
			SetAnim("hovercraft_turn");
		}
		if (time>=530 && time<=560)
		{
			AttackTurn(time-530);
		}	
		if (time==560)
		{
			attackEaseX.Start(x,groundX,180);
		}
		if (time>740 && !throwing)
		{
			playStatus = "run";
			time = 0;
			moveSpeed = 0;
			toX = x;
		}
		SetPos(x,y);
		if (throwing)
		{
			throwTime++;
			DoThrow();
		}
	}
	
	private void DoShoot()
	{
		// Per cycle: at 70 the gun loop starts, bullets fire at 72, 84, 96, 108, 120 and 132 (six
		// shots), the flash clears 4 frames after each, and at 138 the loop stops.
		shootTime++;
		if (shootTime==70)
		{
			// While attacking or off screen, the counter drops back to 60 and retries 10 frames
			// later.
			if (playStatus=="attack" || !os.IsInsideScreen(x+(4*dir),y-28) )
			{
				shootTime = 60;
				return;
			}
			loopSource = snd.StartEnemyLoop("EnemyM2Loop",x-os.GetPlayerCenterX(),"level");
			loopEndSound = "EnemyM2End";
			audioLoop = true;		
		}
		if (shootTime>69) 
		{
			if (shootTime%12==0)
			{
				enemy2.SetSprite(frames[6]);
				float corr = 0;
				shootVariation++;
				if (shootVariation>2) shootVariation = 0;
				// Below y 412 the corr is 0.4; if the player is ducking it is 0.6. For example, a
				// boss at y 420 on its second bullet gets 0.4+0.2 = 0.6.
				if (y>groundY-20)
					corr = 0.4f;
				else if (player.animCurrent=="duckturn" && shootVariation!=2)
					corr = 0.6f;
				bulletVer++;
				if (bulletVer==2) 
				{
					bulletVer = 0;
					corr += 0.2f;
				}
				// If the boss leaves the screen mid-burst, the loop stops and the cycle restarts
				// from 0.
				if (!os.IsInsideScreen(x+(4*dir),y-28))
				{
					StopSoundLoop();
					shootTime = 0;
					return;
				}
				os.AddEnemyBullet(1,x+(4*dir),y-28,10*dir,corr,dir,1004,main.gameValues.GetEnemyWeaponPower("m60"),false,1,true);
				os.effects.AddEffect("gunfire2",2,x+(0*dir),y-28,0,0,dir);
				os.flyingObjects.StartShell(2,x+(6*dir),y-28,-(1.5f+UnityEngine.Random.value*1)*dir,-(1.5f+UnityEngine.Random.value*2)+(speedY*0.5f));
			}
			if (shootTime%12==4)
			{
				enemy2.SetSprite(frames[5]);
			}
		}
		if (shootTime>137) 
		{
			StopSoundLoop();
			shootTime = 0;	
		}
	}
	
	private void DoBomb()
	{
		// Descends toward the toY set by DoRun, throws at frame 20, keeps shooting, and returns to
		// "run" at frame 90.
		y = os.LimitSmoothTo(0.6f,y,toY,60,0.2f);
		if (time==20)
		{			
			throwTime = 0;
			throwing = true;
		}
		throwTime++;
		if (throwing) DoThrow();
		if (time>=90)
		{
			time = 0;
			playStatus = "run";
		}
		DoShoot();
		Animate();
		SetPos(x,y);
	}

	public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer) 
	{
		// Any player point inside hitRect is pushed back to its left edge.
		if (hitRect.Contains(new Vector2(inX,inY))) inPlayer.MovePlayer(hitRect.x,inY);
	}

	protected override void StartDying(string inVer="",int inVal=0, int inDir=0)
	{
		base.StartDying(inVer,inVal,inDir);
		// A barrel still in flight is detonated at once rather than left hanging.
		if (barrelOn) 
		{
			os.StartBigExplosion((float)((int)barrelX),(float)((int)(barrelY)-20),1);
			ResetBarrel();
		}
		if (audioLoop)
		{
			snd.StopEnemyLoopInstant(loopSource,loopEndSound,x-os.GetPlayerCenterX());
			audioLoop = false;
			loopSource = null;
		}
		snd.PlayLevelGameSound("GarbageCrash",x-os.GetPlayerCenterX());
		// The resting spot is 40 px ahead, clamped to 2414 to 3128, at y 464. If a player is past
		// 2976 it moves to 3118,432; a spot between 2700 and 2890 snaps to 2788,432. Example: x
		// 2750 facing left gives 2710, then 2788,432.
		int destX = Mathf.Clamp((int)x+(40*dir),2414,3128);
		int destY = 464;
		if (CheckStartAction(2976))
		{
			destX = 3118; destY = 432;
		}
		else if (destX>2700 && destX<2890)
		{
			destX = 2788; destY = 432;
		}
		attackEaseX.Start(x,destX,120,false,true);
		attackEaseY.Start(y,destY,120,false,true);
		os.flyingObjects.StartLargeDebris(debris[0],x+(12*dir),y-38,dir*3,-2.5f,1,3,8,4,0.6f).SetAnimation(5);
		os.flyingObjects.StartLargeDebris(debris[1],x,y-38,-dir*2,-2.5f,1,2,8,4,0.6f).SetAnimation(5);
	}
	
	protected override void DoDying()
	{
		// Position comes from the fall eases started in StartDying.
		y = attackEaseY.FrameEvent();
		x = attackEaseX.FrameEvent();	
		UpdateFx();
		enemy.SetPos(x-xOffset,y-yOffset);		
		// For 91 frames the camera eases back to the player view, and camera control is released
		// at frame 92.
		if (time==1)
		{
			goCam = false;
			camPos = os.GetCamValues( 1 );
			camEaseX.Start(os.camX,(int)camPos.x,90);
		}
		if (time<=91)
		{
			camPos = os.GetCamValues( 1 );
			camEaseX.UpdateEndValue(camPos.x);
			os.camX = camEaseX.FrameEvent()+os.camBoingX.FrameEvent();
			os.camY = os.SmoothTo(os.camY,camPos.y,8,0.2f)+os.camBoingY.FrameEvent();
		}
		if (time==92) os.objectMoveCam = false;
		// Music fades linearly: time 1 gives 1.0, and time 120 gives about 0.008.
		snd.SetMusicVolume((121-time)/120f);
		// Explosions fire at frames 1, 21, 41, 61 and 81, every 4 frames from 89 to 117, and at
		// 120.
		if ((time<85 && time%20==1) || (time>85 && time<120 && time%4==1) || time==120)
		{
			os.StartBigExplosion((float)((int)(x-77+(UnityEngine.Random.value*154))),(float)((int)(y-10+(UnityEngine.Random.value*55))),2, 0, 0, "Walls", false);
		}
		// The first frame after 120 is the final blast: pickups, debris and the music change, then
		// Kill.
		if (time>120)
		{
			os.BounceCam(8,20);
			os.StartBigExplosion(x,y,3, 0, 0, "Walls", false);
			os.StartBigExplosion(3117,420,1);
			gfx.GetPickup("m2",x,y,ScoreType.None,"",24);

			if (main.gameData.gameMode==GameMode.Arcade)
			{
				if (pickupScore!=0)
				{
					gfx.GetPickup("score",x-(20*dir),y,ScoreType.BronzeSkull);
					gfx.GetPickup("score",x-(40*dir),y,ScoreType.SilverSkull);
					os.AddToGameScore((int)killSource,300);
					os.ShowScorePopup(100.ToString(),x-(10*dir),y-40,1,false);
					os.ShowScorePopup(100.ToString(),x-(25*dir),y-36,1,false);
				}
				CheckScore();
				gfx.GetCashExplosion(x+(30*dir),y,5,new ScoreType[]{ScoreType.BronzeCash,ScoreType.BronzeCash,ScoreType.SilverCoins,ScoreType.BronzeCash,ScoreType.BronzeCash});
			}
			os.flyingObjects.StartLargeDebris(new Sprite[1]{frames[12]},x,y-20,0,0,dir,1000,90,20,0).SetLayer("Level",10);
			os.AddLevelObject(new AnimObject(main,"globalspark2",(int)x-14*dir,(int)y-38));
			// 16 pieces, cycling the four debris sets, four of each.
			for (int i=0;i<16;i++)
			{
				os.flyingObjects.StartLargeDebris(debris[i%4],x+UnityEngine.Random.Range(-40,40),y-UnityEngine.Random.Range(0,30),UnityEngine.Random.Range(-3f,3f),UnityEngine.Random.Range(-1f,-3f),1,3,8,4,0.6f);
			}
			snd.StopMusic();
			snd.StartGameMusic(false);
			Kill();
		}
	}
	
	void StartAttack()
	{
		playStatus = "attack";
		time = 0;
		// Heads to the top left (2400,140) over 180 frames and ends any gun burst.
		attackEaseY.Start(y,140,180);
		attackEaseX.Start(x,2400,180);
		StopSoundLoop();
		shootTime = 0;			
	}

	override protected void ReactFromHurt(string inVer,int inVal,int inDir=0)
	{
		base.ReactFromHurt(inVer,inVal,inDir);
		healthToAttack -= inVal;
		// Damage taken in other states still lowers the budget, so the first hit after returning
		// to "run" can start the next attack.
		if (healthToAttack<0 && playStatus=="run")
		{
			snd.PlayLevelGameSound("GarbageDamage",x-os.GetPlayerCenterX());
			healthToAttack = (startHealth/4);
			StartAttack();
		}
	}
	
	override protected void ReactToShot(int[] inHurtArray)
	{
		snd.PlayHitMetal(x-os.GetPlayerCenterX());
		os.effects.AddRichochet(inHurtArray[2],inHurtArray[3],inHurtArray[1]);
	}
	
	private void DoThrow()
	{
		// Steps at throwTime 1, 13, 25 and 37. The third step launches the barrel and the fourth
		// ends the throw and restores frame 7.
		if (throwTime%12==1)
		{
			snd.PlayLevelGameSound("OilBarrel",x-os.GetPlayerCenterX());
			throwFrame++;
		 	if (throwFrame==3)
			{
				barrel.SetDir(dir);
				barrelTime = 0;
				barrelX = x+(10*dir);
				barrelY = y-26;
				barrelSpeedX = (1.6f)*dir;
				// The player is predicted 10 frames ahead. If that point is within 30 px, or the
				// boss is in the attack sweep, the barrel drops straight down.
				float playerTargetX = player.locX+(player.speedX*10);
				// The barrel will not explode on ground above the player's current height.
				barrelHitY = player.locY;
				distX = x-playerTargetX;
				if (Mathf.Abs(distX)<30 || playStatus=="attack") barrelSpeedX = 0;
				barrelSpeedY = 0.4f;
				barrel.SetActive(true);
				barrelOn = true;
			}
			if (throwFrame>=4)
			{
				throwFrame = 0;
				throwTime = 0;
				throwing = false;
			}
			enemy1.SetSprite(frames[7+throwFrame]);
		}
	}

	private void DoBarrel()
	{
		// Gravity adds 0.1 per frame. The starting speed of 0.4 downward reaches about 2.4 after
		// 20 frames.
		barrelSpeedY += 0.1f;
		barrelX += barrelSpeedX;
		barrelY += barrelSpeedY;
		barrel.SetPos(barrelX,barrelY);
		barrelTime++;
		if (os.IsLocGround((int)barrelX,(int)barrelY) && barrelY>=barrelHitY)
		{
			ExplodeBarrel();
			ResetBarrel();
			return;
		}
		// After 400 frames without hitting ground, the barrel is removed without exploding.
		if (barrelTime>(100*4))
		{
			ResetBarrel();
			return;
		}
	}
	
	private void ResetBarrel()
	{
		barrelTime = 0;
		barrel.SetActive(false);
		barrelOn = false;
	}

	protected void ExplodeBarrel()
	{
		os.StartBigExplosion(new Hurt.Bomb(barrelX,barrelY-20,100,Hurt.Source.hostile), 1);
	}
	
	private void Animate()
	{
		// Cycles frames 0 to 2, one step every 9 frames.
		vehicleAnimTime++;
		if (vehicleAnimTime>=9)
		{
			vehicleAnimTime = 0;
			vehicleAnimNr++;
			if (vehicleAnimNr>2) vehicleAnimNr = 0;
			enemy.SetSprite(frames[vehicleAnimNr]);
		}
	}

	private void UpdateFx()
	{
		// The two boing springs supply the small wobble offsets.
		xOffset = boing2.FrameEvent()/100;
		yOffset = boing.FrameEvent()/10;
		enemy.SetPos(boingX,boingY);
		float distX = x-player.locX;
		// Pan clamps to -1 to 1: a boss 200 px right of the player gives 0.5.
		float panVol = distX/400;
		if(panVol>1) panVol = 1; if(panVol<-1) panVol = -1;

		// Engine pitch rises with height: y 300 gives 0.7 + 132/500 = 0.964.
		float dist = (groundY-y)/500;
		float pitch = 0.7f+dist;
		engineLoop.pitch = pitch;
		engineLoop.volume = snd.GetDistanceVolume(distX,700,1.2f)*(fadeInLoop/100f);
		engineLoop.panStereo = panVol;
	}
	
	public void StopSoundLoop()
	{
		// Fades the gun loop out with its end sound; does nothing when no burst is playing.
		if (!audioLoop) return;
		snd.StopEnemyLoop(loopSource,loopEndSound,x-os.GetPlayerCenterX());
		audioLoop = false;
		loopSource = null;
	}
	
	public void StopSoundLoopInstant()
	{
		if (audioLoop)
		{
			snd.StopEnemyLoopInstant(loopSource,loopEndSound,x-os.GetPlayerCenterX());
			audioLoop = false;
			loopSource = null;
		}
		if (engineLoop!=null) {snd.StopEnemyLoopInstant(engineLoop);engineLoop=null;}
	}
	
	override public void Kill()
	{
		// Restores the volume that DoDying faded out.
		if (status=="dying") snd.SetMusicVolume(1);
		StopSoundLoopInstant();
		os.RemoveMoveObject(this);
		if (hiddenRect!=Rect.zero) os.RemoveHiddenAreaX(hiddenRect);
		if (emoticon!=null) emoticon.Kill();emoticon = null;
		// Every sprite reference is cleared here, so no frame method may run after Kill.
		frames = null;
		enemy.Kill();enemy = null;
		enemy1.Kill();enemy1 = null;
		enemy2.Kill();enemy2 = null;
		barrel.Kill();barrel = null;
		barrelOn = false;
		wall.Kill();wall = null;
		debris = null;
		base.Kill();
	}
	
	//Cam
	private void GoCam(bool inInstant=false)
	{
		// Fight camera, applied each frame once goCam is set, plus the bounce offsets.
		camPos = GetCam();
		os.camX = camPos.x+os.camBoingX.FrameEvent();
		os.camY = camPos.y+os.camBoingY.FrameEvent();
	}
	
	private Vector2 GetCam(bool inInstant=false)
	{
		// lastX follows x at a limited speed. The camera weighs the point (lastX,500) against the
		// player by 0.6*camPart, and both axes are then smoothed.
		lastX = os.LimitSmoothTo(3*myRes,lastX,x,20,0.2f);

		camPos = os.GetCamValues(0,lastX,500,false,0.6f*camPart,0);
		smoothCamX = os.SmoothTo(smoothCamX,camPos.x,8,0.2f);
		smoothCamY = os.SmoothTo(smoothCamY,camPos.y,8,0.2f);
		smoothCamPos.x = smoothCamX;
		smoothCamPos.y = smoothCamY;
		// Instant mode discards the smoothing and snaps to the current target.
		if (inInstant)
		{
			lastX = x;
			camPos = os.GetCamValues(0,lastX,500,false,0.6f*camPart,0);
			smoothCamX = camPos.x;
			smoothCamY = camPos.y;
			smoothCamPos = camPos;
		}
		return smoothCamPos;
	}
}
