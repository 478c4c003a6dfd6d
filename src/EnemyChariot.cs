/*
 * A boss that follows a separate ride object, joined to it by a towline sprite, and alternates
 * between a run phase behind the ride and a turn phase that swings to its other side. StartTurn
 * and Teleport are public and switch lanes and phases from outside. During play, DoRun schedules a
 * whip strike and gunfire, then calls DoBackUp. DoBackUp releases staged waves of pooled
 * EnemyArenaGrasshopper cars as health falls, lighting lane warning lamps beforehand. Bomb hits
 * are counted per bomb so only extra power is applied, and Kill releases every owned sprite and
 * pooled car.
 */
using UnityEngine;

public class EnemyChariot: Enemy2{

	/// <summary>
	/// The ride's x sets this enemy's x during run and turn, and its y is the floor for the bounce
	/// while dying.
	/// </summary>
	private EnemySlaveV8 ride;
	private SpriteObject towline;
	private SpriteObject whip;
	private SpriteObject muffler;
	/// <summary>
	/// A value of -1 means no reinforcement wave is running and one may start. Zero or more counts
	/// frames into the current wave. -2 is set after the last stage, so no wave ever starts again.
	/// </summary>
	private int backupTime = -1;

	/// <summary>
	/// Lamp index flashed for the ride's lane after a teleport, or -1 when none is lit.
	/// </summary>
	private int chariotLamp = -1;
	private int chariotLampTime;
	/// <summary>
	/// Per-lamp countdowns for wave warnings. The index is lane*2 plus 1 for the right side.
	/// </summary>
	private int[] lampTimes;
	private SpriteObject[] lamp;
	private Sprite[] lampSprites;
	private SpriteObject[] lights;
	private float[] lightsAlpha;

	/// <summary>
	/// Health fraction for each stage at or below which that stage's wave may start. For example,
	/// stage 7 waits until health is at 70% or less.
	/// </summary>
	private float[] backupTrigger = new float[]{0.9f, 0.9f, 0.9f, 0.9f, 0.9f, 0.9f, 0.9f, 0.7f, 0.7f, 0.7f, 0.5f, 0.5f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f};
	/// <summary>
	/// backupY, backupDir and backupTimes are parallel [stage][car] tables, and their rows must
	/// have equal lengths. The lane value gives y = 288 + lane*64.
	/// </summary>
	private int[][] backupY = new int[][]{
		new int[]{0}, new int[]{2}, new int[]{1}, new int[]{0, 2}, new int[]{0, 2}, new int[]{0, 1, 2}, new int[]{2, 1, 0},
		new int[]{2, 2, 2}, new int[]{2, 2, 0, 0}, new int[]{1, 1, 1, 0, 0}, new int[]{2, 1, 0}, new int[]{0, 1, 2}, new int[]{2, 1, 0, 1, 2},
		new int[]{0, 2, 1}, new int[]{0, 2, 1}, new int[]{2, 0, 1}, new int[]{0, 1, 2, 0, 1}, new int[]{0, 0, 2, 2, 1}, new int[]{0, 1, 2, 1, 0}, new int[]{2, 2, 1, 1, 0}, new int[]{0, 0, 1, 1, 2}, new int[]{1, 1, 1, 1, 1}, new int[]{0, 2, 1}, new int[]{0, 2, 1}, new int[]{2, 0, 1}
	};
	/// <summary>
	/// A direction of -1 spawns the car at x 8215 on the right side; 1 spawns it at 7575 on the
	/// left.
	/// </summary>
	private int[][] backupDir = new int[][]{
		new int[]{-1}, new int[]{1}, new int[]{-1}, new int[]{1, 1}, new int[]{-1, 1}, new int[]{1, 1, 1}, new int[]{-1, -1, -1},
		new int[]{-1, -1, -1}, new int[]{1, 1, 1, 1},  new int[]{-1, -1, -1, -1, -1}, new int[]{1, 1, 1}, new int[]{-1, -1, -1}, new int[]{1, 1, 1, 1, 1}, 
		new int[]{-1, -1, -1}, new int[]{1, 1, -1}, new int[]{-1, -1, 1}, new int[]{1, 1, 1, 1, 1}, new int[]{-1, -1, 1, 1, -1}, new int[]{1, 1, 1, 1, 1}, new int[]{-1, -1, -1, -1, -1}, new int[]{1, 1, 1, 1, 1}, new int[]{ -1, -1, -1, -1, -1}, new int[]{-1, -1, -1}, new int[]{1, 1, -1}, new int[]{-1, -1, 1}
	};
	/// <summary>
	/// Frame offsets within a wave. The wave ends at the row's last entry plus lampTime, so that
	/// entry must be the largest or later cars never spawn.
	/// </summary>
	private int[][] backupTimes = new int[][]{
		new int[]{40}, new int[]{40}, new int[]{40}, new int[]{10, 70}, new int[]{40, 40}, new int[]{0, 60, 120}, new int[]{0, 60, 120}, 
		new int[]{40, 80, 120}, new int[]{20, 100, 60, 140}, new int[]{0, 20, 40, 80, 100}, new int[]{0, 40, 80}, new int[]{60, 90, 120}, new int[]{0, 30, 60, 90, 120},
		new int[]{40, 40, 100}, new int[]{40, 60, 80}, new int[]{20, 20, 120}, new int[]{0, 40, 80, 120, 140}, new int[]{0, 70, 0, 70, 140}, new int[]{0, 30, 60, 90, 120}, new int[]{0, 30, 60, 90, 120}, new int[]{0, 30, 60, 90, 120}, new int[]{0, 30, 80, 110, 140},
		new int[]{40, 40, 100}, new int[]{40, 60, 80}, new int[]{40, 40, 100}
	};
	private int backupStage;
	/// <summary>
	/// The pool holds one car per table entry across all stages. carIndex moves forward once per
	/// spawn and never wraps.
	/// </summary>
	private EnemyArenaGrasshopper[] backup;
	private int carIndex;
	/// <summary>
	/// A lamp warns for this many frames before its car appears, and the teleport lamp lasts the
	/// same time.
	/// </summary>
	private const int lampTime = 90;

	/// <summary>
	/// Counts frames since the last Teleport; DoBackUp lights the lane lamp when it reaches 40.
	/// </summary>
	private int teleportTime = int.MaxValue;
	private int mineTime = 1;
	private Rect hurtCollider;
	private Rect whipCollider;
	public const int rightLimit = 8160;
	public const int leftLimit = 7630;
	public const int followDist = 120;
	public const int explosionTime = 330;
	private bool waveBlock;
	private int whipFrame;
	private int bulletVer;
	private int commentIndex;
	private int[] commentArray;
	private int whipTime;
	private int jumpTime;
	/// <summary>
	/// Game time of the last bomb hit or bomb hint, used to time the next hint in DoPlay.
	/// </summary>
	private int lastC4Hit;
	private int c4VoiceIndex;
	/// <summary>
	/// Causes the first shoot opportunity in DoRun to be skipped.
	/// </summary>
	private bool blockShoot = true;
	private Hurt.Bomb lastBomb;
	/// <summary>
	/// The largest power already applied from lastBomb.
	/// </summary>
	private float lastBombHurt;
	public int carsKilled;


	public EnemyChariot(Main inMain, int inX, int inY, EnemySlaveV8 inRide, int inEnemyVersion = 26, int inAlternative = 0){
		SetEnemyVars(inMain, inX, inY, "EnemyTheCenturion", null, false, 3, 60, 0);

		SetHurtControl(128f);
		SetIntroMoveIn(-40, -30);
		snd.AddLevelClip("Mac10_Short", "Audio/Enemies/Enemies/Mac10_Short");
		// Loads seven comment clips, keyed by number plus enemyVersion.
		for(int i = 1; i <= 7; i++){
			snd.AddLevelClip("Comment" + i + enemyVersion, voiceAddress + "Comment" + i);
		}
		// Sets the order in which DoTurn plays the comment clips.
		commentArray = snd.GetSortedIntArray(7);
		snd.AddLevelClip("Attack1" + enemyVersion, voiceAddress + "Attack1");
		snd.AddLevelClip("Slave1", voiceAddress + "Slave1");
		snd.AddLevelClip("Slave2", voiceAddress + "Slave2");
		ride = inRide;
		
		speedY = 0;
		health = startHealth;

		SetEmoticonVars(4f,-52f, 200);
		emoPos[2] = new Vector2(-9f, -53f);
		emoPos[3] = new Vector2(-9f, -52f);
		emoPos[4] = new Vector2(-9f, -52f);
		emoPos[7] = new Vector2(-9f, -52f);
		emoPos[8] = new Vector2(-2f, -42f);
		emoPos[9] = new Vector2(-11f, -51f);
		emoPos[10] = new Vector2(-20f, -42f);
		emoPos[11] = new Vector2(-20f, -42f);
		emoPos[12] = new Vector2(-1f, -52f);
		emoPos[13] = new Vector2(-5f, -42f);
		emoPos[14] = new Vector2(8f, -48f);
		emoPos[25] = new Vector2(7f, -52f);

		SetPlayerStartPos(7680f, 288f, 1);
		SetHiddenRect(new Rect(7536f, 68f, 64f, 300f));
		SetEntranceRect(new Rect(7560f, 0f, 1000f, 256f));
		status = "waitEntrance";
		anims.Add("intro", new int[]{4, 8, 900, 1000});
		anims.Add("idle", new int[]{2, 8, 3, 8, 4, 8});
		anims.Add("turn", new int[]{12, 20, 13, 20, 14, 1000});
		anims.Add("whip", new int[]{5, 1000});
		anims.Add("shoot", new int[]{7, 8, 9, 8, 10, 20, 11, 2, 10, 2, 11, 2, 10, 2, 11, 2, 10, 8, 9, 8, 900, 1000});
		anims.Add("mine", new int[]{7, 4, 8, 10, 7, 4, 900, 1000});
		anims.Add("damage", new int[]{25, 30, 900, 1000});
		anims.Add("dying", new int[]{15, 1000});
		anims.Add("falling", new int[]{16, 1000});
		anims.Add("dead", new int[]{17, 1000});

		SetAnim("idle", false);

		// The towline is not parented and is placed by hand each frame. The whip and muffler are
		// parented to the enemy, so their positions are local offsets.
		towline = new SpriteObject(main, "ChariotTowline");
		towline.Start(x - 30, y, 0, 0, 0, "Enemies1", 0, 0, 0, 4);
		towline.SetSprite(frames[1]);
		towline.SetSortingOrder(-3);
		
		whip = new SpriteObject(main, "CenturionWhip");
		whip.Start(x - 62, y - 16, 0, 0, 0, "Enemies1", 0, 0, 0, 4);
		whip.SetSprite(frames[18]);
		whip.SetSortingOrder(-1);
		whip.SetParent(enemy.GetTransform(), false);
		whip.SetActive(false);

		muffler = new SpriteObject(main, "CenturionMuffler");
		muffler.Start(x, y, 0, 0, 0, "Enemies1", 0, 0, 0, 4);
		muffler.SetSprite(frames[0]);
		muffler.SetSortingOrder(-1);
		muffler.SetParent(enemy.GetTransform(), false);

		lampTimes = new int[6];
		lampSprites = gfx.GetLevelGfxFrames("LevelObjects/anims/level_3-3", new int[]{33, 34});

		lamp = new SpriteObject[6];
		for(int i = 0; i < lamp.Length; i++){
			// Even indices form the left column at x 7688 and odd indices the right column at
			// 8042. Row i/2 sits at y 241 + row*64, giving three lanes that match the lampTimes
			// index.
			lamp[i] = new SpriteObject(main, "WarningLamp", null, i%2 == 0 ? 7688 : 8042, 241 + i/2*64, null, "Level", 2);
		}

		// The pool size is the total number of cars over all stages, so every spawn has its own
		// object.
		int size = 0;
		for(int i = 0; i < backupTimes.Length; i++){
			size += backupTimes[i].Length;
		}
		backup = new EnemyArenaGrasshopper[size];
		for(int i = 0; i < backup.Length; i++){
			backup[i] = new EnemyArenaGrasshopper(main, 0, 0, 26, Random.value < 0.5f ? 0 : 2);
		}
		backupStage = 0;
		animate = true;
		
		SetDir(-1, false);
		enemy.SetPos(x, y-yOffset);	
		enemy.SetLayer("Enemies1");
		enemy.SetSortingOrder(-2);
		towline.SetPos(x + 10*dir, y - 21);
		// This uses integer arithmetic. With dir -1, -110/16 truncates to -6.
		towline.SetScaleX(dir*110/16);

		hurtCollider = new Rect(0, 0, 26, 26);
		whipCollider = new Rect(0, 0, 160, 20);
		keepActive = true;
		SetHitSize(10, 10, 40, 0, true);

		Sprite[] levelSprites = gfx.GetLevelGfx("LevelObjects/anims/level_3-3");
		// Lights use the same index scheme as the lamps: even indices are the left lights near x
		// 7632 and odd indices the right lights near 7907.
		lights = new SpriteObject[6];
		lights[0] = LightSprite(levelSprites[52], 7632, 227);
		lights[2] = LightSprite(levelSprites[53], 7632, 301);
		lights[4] = LightSprite(levelSprites[54], 7632, 366);
		lights[1] = LightSprite(levelSprites[55], 7906, 227);
		lights[3] = LightSprite(levelSprites[56], 7907, 302);
		lights[5] = LightSprite(levelSprites[57], 7907, 366);
		lightsAlpha = new float[6];

		landOnDeath = false;

		// The counter is created as 1 if it is missing. Larger values lengthen the wait before the
		// bomb hint in DoPlay.
		if(!os.levelPersistentInt.ContainsKey("RemoteBombs")){
			os.SetLevelPersistentInt("RemoteBombs", 1);
			c4VoiceIndex = 1;
		}else{
			c4VoiceIndex = os.GetLevelPersistentInt("RemoteBombs");
		}

	}
	private SpriteObject LightSprite(Sprite inSprite, int inX, int inY){
		SpriteObject light = new SpriteObject(main, "light", inSprite, inX, inY, null, "Level", 1);
		light.SetAlpha(0);
		return light;
	}
	protected override void IntroStart(){
		// Sets the material of four stacked tiles at x 7616, from y 112 to 160 in steps of 16.
		base.IntroStart();
		os.SetTileMaterialFromLoc(7616, 112, 2);
		os.SetTileMaterialFromLoc(7616, 128, 2);
		os.SetTileMaterialFromLoc(7616, 144, 2);
		os.SetTileMaterialFromLoc(7616, 160, 2);
	}
	public override void ActivateObject(){
		base.ActivateObject();
		// The towline is not a child of the enemy, so it is shown and hidden explicitly.
		towline.SetActive(true);
	}
	public override void InactivateObject(){
		base.InactivateObject();
		towline.SetActive(false);
	}
		
	public override bool FrameEvent(){
		DoHurtControlFrameEvent();
		time ++;
		CheckHitFlash();
		PanVoice();

		player = os.GetClosestPlayer(x, y, true);
		if(whip.isActive){
			whipTime++;
			// The whip frame advances every 3 frames for frames 0 to 3, then every 10 frames.
			// Frame 1 plays the attack sound. Frame 4 hurts players in a 160x20 box in front,
			// between 40 and 20 px above y. Frames 5 and 7 play sounds, and frame 7 hides the whip
			// and returns to idle.
			if((whipTime > 2 && whipFrame < 4) || whipTime > 9){
				whipTime = 0;
				whipFrame++;
				if(whipFrame == 1){
					snd.PlayLevelGameSound("Attack1" + enemyVersion, x - os.GetPlayerCenterX(), 1f);
				}else if(whipFrame == 4){
					// When facing left (dir -1), the box spans from x-160 to x; otherwise it spans
					// from x to x+160.
					whipCollider.x = x - (dir == -1 ? whipCollider.width : 0);
					whipCollider.y = y - whipCollider.height - 20;
					os.CheckRectHurtPlayers(whipCollider, dir, 2f, -3f, 20, 2, false, false, false);
				}else if(whipFrame == 5){
					snd.PlayLevelGameSound("Slave1", x - os.GetPlayerCenterX(), 1f);
				}else if(whipFrame == 7){
					whip.SetActive(false);
					whipFrame = 0;
					SetAnim("idle", false);
					snd.PlayLevelGameSound("Slave2", x - os.GetPlayerCenterX(), 1f);
				}
				whip.SetSprite(frames[18 + whipFrame]);
			}
		}

		if(status == Enemy2.PLAY){
			DoPlay();
		}else if(status == "startPlay"){
			DoStartPlay();		
		}else if(status == "waitEntrance"){
			DoWaitEntrance();
		}else if(status == "intro"){
			DoIntro();
		}else if(status == "dying"){
			DoDying();
		}
		return base.FrameEvent();
	}
	private void DoStartPlay(){
		status = Enemy2.PLAY;
		// Starts the bomb-hint timer from the start of play.
		lastC4Hit = os.gameTime;
		StartRun();
		UpdateAnim();
	}
	public void DoPlay(){
		teleportTime++;
		triggerOn = true;
		triggerX = (int)player.locX;
		triggerY = (int)player.locY;
		CheckHitFlash();
		if(playStatus == "run"){
			DoRun();
		}else if(playStatus == "turn"){
			DoTurn();
		}
		CheckShot();
		// Fires once on the first tick of shoot frame 11. bulletVer alternates, so every second
		// bullet gets a vertical speed of 0.3.
		if(animVer == "shoot" && animFrameNr == 11 && animTime == 1){
			bulletVer++;
			float speedVer = 0;
			if(bulletVer == 2){
				bulletVer = 0;
				speedVer = 0.3f;
			}
			if(animFrame == 3){
				snd.PlayLevelGameSound("Mac10_Short", x-os.GetPlayerCenterX(), 1);
			}
			// The bullet starts 46 px ahead on the -dir side and moves 10 px per frame in that
			// direction.
			os.AddEnemyBullet(21, x + 46*-dir, y - 25, 10*-dir, speedVer, -dir, 1002, gameValues.GetEnemyWeaponPower("dualpistol"), false, 1, true);
			os.effects.AddEffect("gunfire1", 3, 43*-dir, -28f, 0, 0, -dir, enemy.sprite, "Effects", 0);
			os.flyingObjects.StartShell(2, x + 41*-dir, y - 26, -(1.5f + Random.value*1f)*-dir, -(2 + Random.value*2f) + speedY*0.5f);
		}

		if(jumpTime > 0){
			jumpTime--;
			// jumpTime counts down from 40 after a bomb hit. At 20, sin(20/π/4) ≈ sin(1.59) ≈ 1,
			// giving a 20 px lift; at 0 the lift returns to 0.
			yOffset = Mathf.Sin(jumpTime/Mathf.PI/4)*20;
		}

		// With c4VoiceIndex 1, the wait is (15 + 10)*60 = 1500 frames. Each hint raises the
		// persistent counter, so the next wait grows by 600 frames. The furthest player speaks one
		// of clips 1 to 3, since Random.Range excludes 4.
		if(os.gameTime - lastC4Hit > (15 + c4VoiceIndex*10)*60){
			Player player = os.GetFurthestPlayer(x, y);
			if(player.InPlay(false, true)){
				lastC4Hit = os.gameTime;
				snd.PlayPlayerLevelClip(player, "special", false, true, true, "RemoteBombs" + Random.Range(1, 4));
				os.AddLevelPersistentInt("RemoteBombs", 1);
				c4VoiceIndex = os.GetLevelPersistentInt("RemoteBombs");
			}
		}
		enemy.SetPos(x, y-yOffset);
		UpdateAnim();
		enemyHealthbar.BossFrameEvent();
	}
	public void StartTurn(float inSpeedX){
		speedX = inSpeedX;
		playStatus = "turn";
		time = 0;
	}
	public void Teleport(float inY){
		// Moves the enemy to a new lane and reverses its facing. teleportTime restarts so the lane
		// lamp lights 40 frames later.
		y = inY;
		SetPos(x, y);
		SetDir(-dir, false);
		teleportTime = 0;
	}
	protected void DoTurn(){
		// The turn animation starts at frame 40 and the comment at 60, and only if no voice is
		// playing.
		if(time == 40){
			SetAnim("turn", false);
			muffler.SetActive(false);
		}
		if(time == 60 && !voice.IsPlaying() && !snd.PlayerVoiceIsPlaying()){
			PlayVoice("Comment" + commentArray[commentIndex] + enemyVersion);
			// With 7 entries, the index runs 1 to 6, then wraps to 1. Entry 0 plays only on the
			// first turn.
			commentIndex = (commentIndex % (commentArray.Length-1)) + 1;
		}
		// The target is on the far side of the ride. Beyond 20 px, the enemy moves at least 2 px
		// per frame, or |speedX| if larger. Closer in, it eases 1/11 of the gap per frame; for
		// example, 11 px becomes 10 px.
		float followX = ride.x+dir*followDist;
		int posDif = (int)(x - followX);
		if(Mathf.Abs(posDif) > 20){
			x -= Mathf.Sign(posDif) * Mathf.Max(Mathf.Abs(speedX), 2);
		}else{
			x = (followX + x*10)/11;
		}
		speedX *= 0.99f;
		DoCollisionhurt();
		float hardDif = Mathf.Abs(x-ride.x);
		int hardDir = (int)Mathf.Sign(x - ride.x);
		// Towline length in 16 px units. For an enemy 120 px right of the ride, (120 - 7)/16 = 7,
		// so the scale is -7.
		int screws = (int)((hardDif - hardDir*7)/16);
		towline.SetPos(x - dir*(animFrameNr == 20 ? 12 : 5), y - 21);
		towline.SetScaleX(-screws*hardDir);
		// When the enemy reaches its target, it faces the other way and run resumes. The run
		// position then matches this target.
		if(Mathf.Abs(followX - x) < 1){
			SetDir(-dir, false);
			StartRun();
		}
	}
	protected override void CommentHurt(string inVer, int inVal){
		// No hurt comment is played while turning; the turn has its own comment at time 60.
		if(playStatus == "turn"){
			return;
		}
		base.CommentHurt(inVer, inVal);
	}
	public void StartRun(){
		time = 0;
		SetAnim("idle", false);
		playStatus = "run";

		whip.SetActive(false);
		muffler.SetActive(true);
	}
	protected void DoRun(){
		if(time == 1){
			whip.SetActive(true);
			whipFrame = 0;
			whip.SetSprite(frames[18]);
			SetAnim("whip", false);
		}
		// At frame 120 it shoots only between x 7670 and 8120 while idle or laying a mine. The
		// first such chance only clears blockShoot.
		if(time == 120){
			if(x > 7670 && x < 8120 && (animVer == "idle" || animVer == "mine")){
				if(blockShoot){
					blockShoot = false;
				}else{
					SetAnim("shoot", false);
				}
				
			}
		}
		DoBackUp();
		float followX = ride.x-dir*followDist;
		// x was snapped to this target on the last frame, so the gap is normally how far the ride
		// moved since. Players are hurt only when that gap exceeds 1 px.
		if(Mathf.Abs(x - followX) > 1){
			DoCollisionhurt();
		}
		x = followX;
		towline.SetPos(x + 10*dir, y - 21);
		towline.SetScaleX(dir*110/16);
		// The muffler bobs: 3 frames at -1, then 3 frames at 0.
		muffler.SetPos(0, time%6 < 3 ? -1 : 0);
	}
	public override void Kill(){
		ride = null;
		towline.Kill();
		towline = null;
		whip.Kill();
		whip = null;
		muffler.Kill();
		muffler = null;
		if(lamp != null){
			for(int i = 0; i < lamp.Length; i++){
				lamp[i].Kill();
			}
			lamp = null;
		}
		lampSprites = null;
		if(backup != null){
			for(int i = 0; i < backup.Length; i++){
				backup[i].Kill();
			}
			backup = null;
		}
		if(lights != null){
			for(int i = 0; i < 6; i++){
				lights[i].Kill();
			}
			lights = null;
			lightsAlpha = null;
		}
		base.Kill();
	}
	public string getStatus(){
		return status;
	}
	
	public void DoCollisionhurt(){
		hurtCollider.x = x - hurtCollider.width*0.5f;
		hurtCollider.y = y - hurtCollider.height;
		// A 26x26 box centred on x and standing on y. Knockback points away from the ride, toward
		// the player.
		os.CheckRectHurtPlayers(hurtCollider, (int)Mathf.Sign(player.locX - ride.x), 2f, -3f, 20, 2, false, false, false);
	}

	protected override void DoDying(){
		if(time == 1){
			// On the first dying frame, two debris pieces are thrown from the muffler. The body is
			// launched up at -3.5 with half of the ride's speed plus dir.
			os.flyingObjects.StartLargeDebris(new Sprite[]{frames[0]}, x + muffler.x, y + muffler.y, -dir*0.5f, -2.5f, dir).SetLayer("Enemies1", 14);
			os.flyingObjects.StartLargeDebris(new Sprite[]{frames[6]}, x + muffler.x, y + muffler.y, dir*1.5f, -3f, dir).SetLayer("Enemies1", -3);
			speedX = (ride.GetXSpeed() + dir)*0.5f;
			speedY = -3.5f;
			y -= 10 + yOffset;
			muffler.SetActive(false);
			towline.SetActive(false);
		}
		// The body bounces off the arena edges at x 7632 and 8150.
		if(x < 7632 && speedX < 0 || x > 8150 && speedX > 0){
			speedX *= -1;
		}
		// On landing, the body rebounds at -0.55 times its speed; for example, 2 becomes -1.1.
		// Once the landing speed falls below 0.2, it settles and shows the dead frame.
		if(y >= ride.y + speedY){
			y = ride.y;
			if(speedY >= 0.2f){
				speedY *= -0.55f;
			}else{
				speedY = 0;
				SetAnim("dead", false);
			}
			speedX *= 0.9f;
		}else{
			speedY += 0.1f;
			if(speedY >= 0){
				SetAnim("falling", false);
			}
			speedX *= 0.99f;
		}
		SetPos(x+speedX, y+speedY);
		ride.DoPlayOutro();
		base.DoDying();
	}
	public bool DoSlaveHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0){
		// Lets other objects reach the protected bomb handling.
		return DoHurtBomb(inHurt, inPower, inRange);
	}
	protected override bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0){
		// A repeated hit from the same bomb applies only its extra power. For example, hits of 5,
		// 8 and 6 apply 5, then 3, and the third is ignored and returns false.
		if(lastBomb == inHurt){
			if(inPower > lastBombHurt){
				inPower -= lastBombHurt;
				lastBombHurt += inPower;
			}else{
				return false;
			}
		}else{
			lastBomb = inHurt;
			lastBombHurt = inPower;
		}
		if(animVer != "turn" && animVer != "whip"){
			SetAnim("damage", false);
		}
		// Starts the 40-frame hop and resets the bomb-hint timer.
		jumpTime = 40;
		lastC4Hit = os.gameTime;
		return base.DoHurtBomb(inHurt, inPower, inRange);
	}

	private void DoBackUp(){
		// Chasing means the ride is past x 7630 heading left or past 8160 heading right. waveBlock
		// is cleared only when not chasing, so at most one wave starts per excursion.
		bool doChase = ride.x < 7630 && dir == -1 || ride.x > 8160 && dir == 1;
		if(!doChase && waveBlock){
			waveBlock = false;
		}else if(backupTime == -1 && !waveBlock && ((float)health/startHealth <= backupTrigger[backupStage] && doChase)){
			backupTime = 0;
			waveBlock = true;
		}
		if(backupTime >= 0){
			for(int i = 0; i < backupTimes[backupStage].Length; i++){
				// A car spawns lampTime frames after its lamp starts, at the edge set by its
				// direction and in its lane.
				if(backupTime == backupTimes[backupStage][i]+lampTime){
					backup[carIndex].SetCreator(this);
					backup[carIndex].x = backupDir[backupStage][i] == -1 ? 8215 : 7575;
					backup[carIndex].SetStartDir(backupDir[backupStage][i]);
					backup[carIndex].y = 288 + backupY[backupStage][i]*64;
					os.ActivateObject(backup[carIndex]);
					backup[carIndex].ActivateObject();
					carIndex++;
				}
			}
			for(int i = 0; i < backupTimes[backupStage].Length; i++){
				if(backupTime == backupTimes[backupStage][i]){
					// The lamp index is lane*2 plus 1 for a right-side car (dir -1).
					lampTimes[backupY[backupStage][i]*2 + (backupDir[backupStage][i] == -1 ? 1 : 0)] = lampTime;
				}
			}
			if(backupTime == backupTimes[backupStage][backupTimes[backupStage].Length-1]+lampTime){
				// After the last stage, -2 is set. Both wave checks need backupTime to be -1 or at
				// least 0, so a backupStage past the last row is never read.
				backupTime = backupStage == backupTimes.Length-1 ? -2 : -1;
				backupStage++;
			}else{
				backupTime++;
			}
		}
		if(chariotLampTime > 0){
			chariotLampTime--;
			if(chariotLampTime == 0){
				lamp[chariotLamp].SetSprite(null);
				chariotLamp = -1;
			}
		}else if(teleportTime == 40){
			// Lamp for the ride's lane: row (ride.y - 288)/64, plus 1 when x is past 7630. For
			// example, ride.y 352 and x 8000 give index 3.
			chariotLamp = (((int)ride.y) - 288)/64*2 + (x > 7630 ? 1 : 0);
			chariotLampTime = lampTime;
		}

		for(int i = 0; i < lamp.Length; i++){
			if(lampTimes[i] >= 0){
				// The lamp sprite alternates between two frames every 10 frames.
				lamp[i].SetSprite(lampSprites[((backupTime-1)/10)%2]);
				lampTimes[i]--;
			}else if(chariotLamp == i){
				lamp[i].SetSprite(lampSprites[((chariotLampTime)/10)%2]);
			}else{
				lamp[i].SetSprite(null);
			}
			if(chariotLamp == i || lampTimes[i] > 0){
				// Lights fade in or out by 0.02 per frame, taking 50 frames for a full change.
				if(lightsAlpha[i] < 1){
					lightsAlpha[i] += 0.02f;
					lights[i].SetAlpha(lightsAlpha[i]);
				}
			}else if(lightsAlpha[i] > 0){
				lightsAlpha[i] -= 0.02f;
				lights[i].SetAlpha(lightsAlpha[i]);
			}
		}
	}

}
