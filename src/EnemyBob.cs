/*
 * Drives a wrestling-cage boss, one instance per fight, stepped once per frame through FrameEvent,
 * which dispatches on status and, during play, on playStatus. While the closest player is outside
 * the x range 2910 to 3104, the boss idles, walks, bangs his shield and throws barrels from a pool
 * of five sprites that DoBarrels then flies, bounces off the end walls and explodes. Once a player
 * enters that range, inCage switches him to a scripted sequence of rope runs, rolls, fence jumps,
 * swooshes and lobbed throws taken from moveOrder. The handlers share time, dir, speedX, x and y,
 * so each Start method sets the state that the matching Do method then reads frame by frame.
 * Health below 60% raises stageNr, which widens the barrel pool and allows barrel bursts, and
 * health below 40% switches to the second move script.
 */
using UnityEngine;


public class EnemyBob : Enemy2 {

	/// <summary>
	/// Set true whenever a kick is dealt.
	/// </summary>
	bool hitPlayer=false;
	/// <summary>
	/// Pool reused round-robin by StartThrow; a barrel is in flight only while its status is "run".
	/// </summary>
	SpriteObject [] barrels;
	SpriteObject currentBarrel;
	int barrelLength=5;
	/// <summary>
	/// Counted up by StartCover and reset by each StartThrow.
	/// </summary>
	int hideTimes=0;
	/// <summary>
	/// Time.time of the last comment; StartComment waits at least 5 seconds after it.
	/// </summary>
	float talkTime=0; 
	
	/// <summary>
	/// DoIdle starts the shield bang on the frame where time equals this value.
	/// </summary>
	int waitTime=0;
	/// <summary>
	/// Starts at -1 so the first StartThrow increments it to barrel 0.
	/// </summary>
	int barrelNr=-1;
	/// <summary>
	/// Direction of walking steps, kept apart from the facing dir so he can step backwards while
	/// still facing the player.
	/// </summary>
	int walkDir=-1;
	int talkNr=0;
	int throwNr=0;
	/// <summary>
	/// 1 until ReactFromHurt sees health under 60%; stage 1 throws only barrels 0 to 2, which all
	/// have version 0.
	/// </summary>
	int stageNr=1;
	/// <summary>
	/// Damage budget: CheckShot subtracts each health loss from it, and CheckCover only reacts once
	/// it is at or below 0; StartCover resets it to startHealth/15, so startHealth 150 gives 10.
	/// </summary>
	int hurtToShield;
	
	/// <summary>
	/// Frames spent in DoWalk since the last reset; at 200 the walk ends in a shield bang.
	/// </summary>
	int walkTime=0;
	/// <summary>
	/// Throws in the current burst outside the cage; its parity also decides when StartThrow turns
	/// toward the second player.
	/// </summary>
	int throwTimes=0;
	float lastThrowX=0;
	bool throwPlayer2=false;
	int slideAttack=0;
	bool toSlideAttack=false;
	/// <summary>
	/// True while the closest player is inside the cage range; DoPlay uses it to choose which
	/// playStatus switch runs.
	/// </summary>
	bool inCage=false;
	/// <summary>
	/// os.gameTime when he last entered play or left the cage; DoPlay measures the out-of-cage
	/// delay from it.
	/// </summary>
	int exitCageTime=0;
	
	/// <summary>
	/// Rope sprite at x 3088; only moves facing right (dir 1) swap it to frames 37 and 38, and
	/// StartRopeBoing plays its wobble.
	/// </summary>
	SpriteObject rope;
	bool doRope=false;
	int ropeTime=0;
	/// <summary>
	/// When set, the next fence cling ends in "fencetorope" instead of a fence jump; DoJumpToFence
	/// clears it.
	/// </summary>
	bool fenceToRope=false;
	
	/// <summary>
	/// Two move scripts: moveNr picks the script and moveOrderNr indexes into it, and NextMove
	/// wraps the index back to 0.
	/// </summary>
	string [][] moveOrder;
	int moveNr=0;
	int moveOrderNr=0;
	/// <summary>
	/// Persistent count that lengthens the out-of-cage delay in DoPlay: (10+index*10)*60 frames, so
	/// 1 gives 1200 and 2 gives 1800.
	/// </summary>
	int moveBobIndex=1;
	
	/// <summary>
	/// Time.time of each player's last fence bounce, so a player gets at most one bounce per
	/// second.
	/// </summary>
	float lastFenceBounce1=0;
	float lastFenceBounce2=0;
	
	public EnemyBob(Main inMain): base(){
		// Registers the boss, the voice clips, emoticon offsets, animation tables, the barrel pool
		// and the rope, then waits in "waitEntrance".
		SetEnemyVars(inMain, 3055, 896, "EnemyBob", null, false, 3, 60);
		SetHurtControl(113);
		SetIntroMoveIn(-30, -30, 0, 0);
		snd.AddLevelClip("Enemy100Shield", "Audio/Enemies/Enemies/Enemy100Shield");
		// The loop bounds are exclusive, so this loads Comment1 to Comment13, matching the 1 to 13
		// cycle in StartComment; the Attack, Jump and Throw loops below likewise match
		// Random.Range(1,3), Random.Range(1,6) and the 1 to 10 cycle of throwNr.
		for(int i=1; i<14; i++){
			snd.AddLevelClip("Comment"+i+enemyVersion, voiceAddress+"Comment"+i);
		}
		for(int i=1; i<3; i++){
			snd.AddLevelClip("Attack"+i+enemyVersion, voiceAddress+"Attack"+i);
		}
		for(int i=1; i<6; i++){
			snd.AddLevelClip("Jump"+i+enemyVersion, voiceAddress+"Jump"+i);
		}
		for(int i=1; i<11; i++){
			snd.AddLevelClip("Throw"+i+enemyVersion, voiceAddress+"Throw"+i);
		}
		for(int i=1; i<3; i++){
			snd.AddLevelClip("WrestlingFence"+i, voiceAddress+"WrestlingFence"+i);
		}
		for(int i=1; i<4; i++){
			snd.AddLevelClip("WrestlingRopes"+i, voiceAddress+"WrestlingRopes"+i);
		}
		snd.AddLevelClip("WrestlingLand", voiceAddress+"WrestlingLand");
		snd.AddLevelClip("WrestlingRoll", voiceAddress+"WrestlingRoll");
		snd.AddLevelClip("BarrelBounce", voiceAddress+"BarrelBounce");
		snd.AddLevelClip("MolotovBurn", "Audio/Enemies/Enemies/Molotov_Burn");
		
		SetEmoticonVars(0, -50, 200);
		// stand, fire, rolleyes, grin, fist, observe 
		emoPos[0] = new Vector2(0, -47);
		emoPos[1] = new Vector2(3, -46);
		emoPos[2] = new Vector2(3, -46);
		emoPos[3] = new Vector2(2, -48);
		emoPos[4] = new Vector2(8, -46);
		emoPos[5] = new Vector2(-1, -51);
		// intro1, intro2, intro3
		emoPos[6] = new Vector2(0, -47);
		emoPos[7] = new Vector2(4, -49);
		emoPos[8] = new Vector2(5, -49);
		// shoot
		emoPos[9] = new Vector2(-9, -40);
		//dying
		emoPos[10] = new Vector2(5, -52);
		// falling
		emoPos[11] = new Vector2(22, -32);
		emoPos[12] = new Vector2(18, -25);
		emoPos[13] = new Vector2(23, -9);
		
		emoPos[14] = new Vector2(0, -42);
		emoPos[15] = new Vector2(0, -35);
		emoPos[16] = new Vector2(1, -36);
		emoPos[17] = new Vector2(0, -39);
		emoPos[18] = new Vector2(5, -52);
		emoPos[19] = new Vector2(1, -51);
		emoPos[20] = new Vector2(-1, -47);
		emoPos[21] = new Vector2(0, -47);
		emoPos[22] = new Vector2(2, -46);
		
		emoPos[23] = new Vector2(0, -47);
		emoPos[24] = new Vector2(0, -46);
		emoPos[25] = new Vector2(0, -45);
		
		emoPos[27] = new Vector2(4, -47);
		emoPos[28] = new Vector2(4, -48);
		emoPos[29] = new Vector2(4, -49);
		
		// frames 30-33 are barrel
		emoPos[34] = new Vector2(18, -31);
		emoPos[35] = new Vector2(3, -48);
		
		emoPos[39] = new Vector2(4, -50);
		emoPos[40] = new Vector2(11, -47);
		emoPos[41] = new Vector2(11, -45);
		emoPos[42] = new Vector2(6, -47);
		emoPos[43] = new Vector2(7, -48);
		emoPos[44] = new Vector2(9, -47);
		
		emoPos[45] = new Vector2(20, -33);
		// Frames 46 to 53 are the frames of the "roll" animation; their emoticon offset lies far
		// outside the arena.
		emoPos[46] = new Vector2(-1000, -1000);
		emoPos[47] = new Vector2(-1000, -1000);
		emoPos[48] = new Vector2(-1000, -1000);
		emoPos[49] = new Vector2(-1000, -1000);
		emoPos[50] = new Vector2(-1000, -1000);
		emoPos[51] = new Vector2(-1000, -1000);
		emoPos[52] = new Vector2(-1000, -1000);
		emoPos[53] = new Vector2(-1000, -1000);
		emoPos[54] = new Vector2(7, -49);
		emoPos[55] = new Vector2(-2, -49);
		emoPos[56] = new Vector2(-4, -50);
		emoPos[57] = new Vector2(-4, -49);
		emoPos[58] = new Vector2(15, -40);
		emoPos[59] = new Vector2(16, -21);
		emoPos[60] = new Vector2(19, -17);
		emoPos[61] = new Vector2(19, -16);
		emoPos[62] = new Vector2(19, -21);
		emoPos[63] = new Vector2(16, -31);
		emoPos[64] = new Vector2(7, -35);
		
		
		SetPlayerStartPos(2784, 912, 1);
		SetHiddenRect(new Rect (2704, 688, 64, 300));
		SetEntranceRect(new Rect (2688, 736, 1000, 256));
		status="waitEntrance";
		
		anims.Add("intro", new int[]{20, 18, 21, 10, 22, 18, 21, 10});
		anims.Add("run", new int[]{7, 6,8, 7, 35, 6, 27, 6, 28, 7, 29, 6});
		anims.Add("runattack", new int[]{14, 5, 17, 5, 9, 5, 18, 5, 19, 18 , 18, 6, 900, 1000});
		
		anims.Add("rope", new int[]{5, 8, 39, 6, 40, 6, 41, 6, 42, 6, 43, 6, 44, 1000});
		
		anims.Add("rollstart", new int[]{45, 1000});
		anims.Add("roll", new int[]{46, 2, 47, 2, 48, 2, 49, 2, 50, 2,51, 2, 53, 2});
		anims.Add("rollropebounce", new int[]{54, 6, 40, 6, 41, 6, 42, 6, 43, 8, 44, 1000});
		
		anims.Add("break", new int[]{2, 8, 6, 1000});
		anims.Add("moveback", new int[]{6, 5, 2, 5, 1, 5, 22, 5, 21, 5, 20, 5});
		anims.Add("moveforward", new int[]{1, 5,2, 5, 6, 5, 20, 5, 21, 5, 22,5});
		anims.Add("jump", new int[]{39, 7, 5, 12, 55, 1000});
		anims.Add("tofence", new int[]{56, 10, 57, 10, 56, 1000});
		anims.Add("fencejump", new int[]{40, 18, 58, 10, 59, 1000});
		anims.Add("fencetorope", new int[]{40, 30, 41, 1000});
		
		anims.Add("ropefromfence", new int[]{42, 6, 43, 6, 44,1000});
		anims.Add("fenceland", new int[]{60, 5, 61, 1000});
		anims.Add("fencebounce", new int[]{59, 1000});
		anims.Add("getup", new int[]{62, 8, 63, 8, 64, 8, 17, 8, 900, 1000});

		anims.Add("swoosh", new int[]{9,6, 34, 1000});
		anims.Add("swooshattack", new int[]{18, 4,19, 1000});
		anims.Add("attackfromrun", new int[]{14, 4, 17, 4, 9, 4, 18, 4, 19,1000});

		anims.Add("idle", new int[]{0, 15, 20, 10, 21, 10, 22,20});
		anims.Add("walk", new int[]{2, 10, 1, 10, 0, 20});
		anims.Add("bangshield", new int[]{24, 5, 23, 6, 25, 12, 24, 5, 21, 1000});
		
		anims.Add("startcover", new int[]{14, 5, 16, 1000});
		anims.Add("hitshield", new int[]{15, 3, 16, 1000});
		anims.Add("endcover", new int[]{14, 8, 21, 1000});
	
		anims.Add("startattack", new int[]{14, 8, 17, 1000});
		anims.Add("attack", new int[]{19, 40, 18, 8, 17, 10, 14, 10, 21, 1000});
		anims.Add("throw", new int[]{18, 6, 3, 12, 4, 6, 5, 12, 18, 6, 0, 1000});
		
		anims.Add("dying", new int[]{10, 125, 11, 10, 12, 10, 13, 1000});
		
		anims.Add("slideattackstart", new int[]{14, 4, 17, 4, 9, 12, 34, 1000});
		anims.Add("slideattack", new int[]{19, 20, 900, 1000});
		
		// Script 0 runs from the start; StartRun switches to script 1 once health falls below 40%.
		moveOrder=new string[][]{new string[]{"runtorope", "roll", "runtostand", "runtofence", "runtorope", "roll", "roll", "roll", "runtofence", "runtofence"},
			new string[]{"runtostand", "throw", "runtofence", "swoosh" , "runtostand", "throw", "runtofence", "runtostand", "throw", "runtofence", "swoosh" ,"swoosh" ,"runtostand", "throw", "runtofence"}};
		moveNr=0;
		moveOrderNr=0;
		
		SetAnim("intro");
		animate=true;
		
		SetDir(-1);
		enemy.SetPos(x, y-yOffset);
		enemy.SetLayer("Enemies1");
		
		hurtToShield=(int)(startHealth/15f);
		
		barrels=new SpriteObject[barrelLength];
		for(int i=0; i<barrelLength; i++){
			barrels[i]=new SpriteObject(main, "barrel", null, 0, 0, gfx.levelSprite.transform, "Enemies2", 0, -1, 1);
			// Only barrel 3 is version 1: ExplodeBarrel adds molotov fire for it, DoThrow draws it
			// with frames 32 and 33, and its wall bounce keeps full speed (factor 0.8+0.2).
			barrels[i].version=i==3 ? 1 : 0;
		}
		SetHitSize(10, 10, 40, 0, true);
		
		rope=new SpriteObject(main, "rope", frames[36], 3088, 896, null, "Level", 10, 1, 1, true);
		
		// On the first visit the count is created at 1; on later visits the stored value is read
		// back, so the delay in DoPlay keeps growing across retries of the level.
		if(!os.levelPersistentInt.ContainsKey("MoveBob")){
			os.SetLevelPersistentInt("MoveBob", 1);
			moveBobIndex=1;
		} else {
			moveBobIndex=os.GetLevelPersistentInt("MoveBob");
		}
	}
	
	public override bool FrameEvent(){
		DoHurtControlFrameEvent();
		time++;
		CheckHitFlash();
		PanVoice();
		// The closest player is refreshed before any handler runs, and the handlers read
		// player.locX and player.locY from it.
		player=os.GetClosestPlayer(x, y);
		// Barrels and the rope animate every frame, whatever the boss's status is.
		DoBarrels();
		if(doRope){
			DoRope();
		}
		
	
		if(status==Enemy2.PLAY){
			DoPlay();
		
		} else if(status=="startPlay"){
			DoStartPlay();
		
		} else if(status=="waitEntrance"){
			DoWaitEntrance();
		
		} else if(status=="intro"){
			DoIntro();
		
		} else if(status=="dying"){
			DoDying ();
		}
		
		return base.FrameEvent();
	}
	
	void DoStartPlay(){
		// FrameEvent has already incremented time, so this fires on the first frame of the state:
		// it re-enables movement, starts the comment timer and enters play.
		if(time==1){
			exitCageTime=os.gameTime;
			os.SetMoveOK(true, true);
			talkTime=Time.time;
			status=Enemy2.PLAY;
			StartWaitPlayer();
		}
		UpdateAnim();
	}
	
	void DoPlay(){
		// A shot that kills him undoes this frame's time increment and skips the AI; hits that do
		// not kill fall through to the normal update.
		if(CheckShot() && health<=0){
			time--;
		} else {
			
			// Both "stand" and "cover" run DoStand, so cover ends on DoStand's 60-frame timer.
			if(inCage){
				switch(playStatus){
					case "runtorope":
						DoRunToRope();
						break;
					case "runtofence":
						DoRunToFence();
						break;
					case "runtostand":
						DoRunToStand();
						break;
					case "rope":
						DoToRope();
						break;
					case "toroll":
						DoToRoll();
						break;
					case "roll":
						DoRoll();
						break;
					case "tofence":
						DoJumpToFence();
						break;
					case "fencejump":
						DoFenceJump();
						break;
					case "getup":
						DoGetUp();
						break;
					case "break":
						DoBreak();
						break;
					case "stand":
						DoStand();
						break;
					case "cover":
						DoStand();
						break;
					case "swoosh":
						DoSwoosh();
						break;
					case "swooshattack":
						DoSwooshAttack();
						break;
					case "waitplayer":
						DoWaitPlayer();
						break;
					case "throw":
						DoThrow();
						break;
					case "fencetorope":
						DoFenceToRope();
						break;
				}
				
			} else {
				
				
				switch(playStatus){
					case "idle":
						DoIdle();
						break;
					case "walk":
						DoWalk();
						break;
					case "bangshield":
						DoBangShield();
						break;
					case "throw":
						DoThrow();
						break;
					case "break":
						DoBreak();
						break;
					case "waitplayer":
						DoWaitPlayer();
						break;
				}
				// After the delay, the player furthest away says the "MoveBob" line if in play;
				// the stored count and moveBobIndex then rise, so the next delay is 10 seconds
				// longer.
				if(os.gameTime-exitCageTime>(10+(moveBobIndex)*10)*60){
					Player testPlayer=os.GetFurthestPlayer(x, y);
					if(testPlayer.InPlay()){
						exitCageTime=os.gameTime;
						snd.PlayPlayerLevelClip(testPlayer, "special", false, true, true, "MoveBob");
						os.AddLevelPersistentInt("MoveBob", 1);
						moveBobIndex=os.GetLevelPersistentInt("MoveBob");
					}
				}
			}
			
			UpdateAnim();
		}
			
		// The sprite is placed yOffset above the logical foot position.
		enemy.SetPos(x, y-yOffset);
		enemyHealthbar.BossFrameEvent();
	}
	
	void StartWaitPlayer(){
		SetAnim("idle");
		playStatus="waitplayer";
		time=0;
	}
	
	void DoWaitPlayer(){
		bool pass=false;
		// Waiting ends when the closest player comes within 230 px horizontally or after 120
		// frames.
		if(Mathf.Abs(x-player.locX) < 230){
			pass=true;
		}
		if(time>120){
			pass=true;
		}
		if(pass){
			if(inCage){
				// The first run in the cage is always to the rope; the increment moves the script
				// index on from entry 0.
				StartRun ("runtorope");
				moveOrderNr++;
			} else {
				StartIdle();
			}
		}
	}
	
	void StartRun(string inStatus="runtorope", float inSpeedX=0){
		StartComment();
		// Happens at most once: the first call under 40% health sets moveNr 1 and starts script 1
		// from entry 0, replacing the requested run.
		if(moveNr==0 && health<startHealth*0.4f){
			moveNr=1;
			moveOrderNr=0;
			NextMove(false);
		} else {
			// Every run except "runtostand" turns him away from the player, toward the far rope or
			// fence.
			if(inStatus!="runtostand"){
				LookAwayFromPlayer();
			}
			SetAnimAndStatus("run", inStatus);
			speedX=inSpeedX;
		}
	}
	
	void DoRunToStand(){
		if(!DoRun()){
			return;
		}
		// Braking starts past x 2940 when running right or x 3070 when running left.
		if((dir==1 && x>=2940) || (dir==-1 && x<=3070)){
			StartBreak ();
		}
	}
	
	void DoRunToFence(){
		if(!DoRun()){
			return;
		}
		
		if((dir==1 && x>=3060) || (dir==-1 && x<=2950)){
			StartToFence ();
		}
	}
	
	void DoGetUp(){
		// Restores the 40-high hitbox that the fence landing reduced to 25.
		if(time==20){
			SetHitSize(10, 10, 40, 0, true);
		}
		if(time>=32){
			SetAnimAndStatus("idle", "stand");
			LookAtPlayer();
		}
	}
	
	void StartBreak(){
		SetAnimAndStatus("break");
	}
	
	void DoBreak(){
		// Slows by 0.2 per frame with dust every 4 frames, so a run at 1.4 stops after 7 frames.
		if(speedX>0){
			speedX-=0.2f;
			if(speedX<0){
				speedX=0;
			}
			x+=speedX*dir;
			if(time%4==0){
				os.AddLandEffect2((int)x, (int)y, dir, false, true);
			}
		} else {
			// Outside the cage, StartOutOfCage runs again once he has stopped; because speedX is 0
			// by then, it picks a shield bang or a walk.
			if(inCage){
				SetAnimAndStatus("idle", "stand");
				StartComment();
			} else {
				StartOutOfCage();
			}
		}
	}
	
	void DoStand(){
		if(time%10==0){
			LookAtPlayer();
		}
		// Leaving the cage comes first, then a close attack, then cover; only a plain "stand" can
		// turn into cover.
		if(CheckOutOfCage()){
			return;
		}
		if(CheckCloseAttack()){
			return;
		}
		if(playStatus=="stand" && os.CheckBulletComing(x, y, 50)){
			SetAnim("startcover");
			playStatus="cover";
		}
		if(time>=60){
			NextMove(true);
		}
	}
	
	void DoRunToRope(){
		if(!DoRun()){
			return;
		}
		if((dir==1 && x>=3060) || (dir==-1 && x<=2950)){
			StartToRope();
		}
	}
	
	bool DoRun(){
		// Accelerates 0.2 per frame until speedX is at least 1.4.
		if(speedX<1.4f){
			speedX+=0.2f;
		}
		x+=speedX*dir;
		// The first 16 frames of a run ignore the out-of-cage check. A false return means another
		// state has taken over, so the caller must stop.
		if(time>16){
			if(CheckOutOfCage()){
				return false;
			}
		}
		if(CheckCloseAttack()){
			return false;
		}
		return true;
	}
	
	bool CheckCloseAttack(){
		// Fires only for a player on the floor (locY above 880) who is ahead of him and within 40
		// px.
		if(player.locY>880 && ((dir==1 && player.locX>x) || (dir==-1 && player.locX<x))){
			if(Mathf.Abs(x-player.locX)<=40){
				SetAnimAndStatus("attackfromrun", "swooshattack");
				// The negative time delays DoSwooshAttack's kick on frame 3 by 15 frames; the
				// slide at speed 4 loses 0.5 per frame and stops after 8 frames.
				time=-12;
				speedX=4;
				return true;
			}
		}
		return false;
	}
	
	void StartToFence(){
		if(!voice.IsPlaying()){
			PlayVoice("Jump" + Random.Range(1,6) + enemyVersion, false, true);
		}
		SetAnimAndStatus("jump", "tofence");
		// Aims at the fence post on the side he faces; the y ease rises to 10 px above 850, and
		// DoJumpToFence drops it to 850 on frame 25.
		toX=dir==1 ? 3102 : 2918;
		toY=850;
		easeX.Start(x, (int)toX, 40);
		easeY.Start(y, (int)toY-10, 25, false, false, true);
	}
	
	void DoJumpToFence(){
		// A 40-frame flight that can hit a player, then he clings to the fence until frame 80.
		if(time<=40){
			if(time==25){
				easeY.Start(y, (int)toY, 15, false, true, false);
			} 
			x=easeX.FrameEvent();
			y=easeY.FrameEvent();
			if(time==40){
				SetAnim("tofence");
				snd.PlayLevelGameSound("WrestlingFence1", x-os.GetPlayerCenterX());
			}
			CheckHitPlayer(x, y-10, 3, -3);
		} else if (time>=80){
			snd.PlayLevelGameSound("WrestlingFence2", x-os.GetPlayerCenterX());
			if(!voice.IsPlaying()){
				PlayVoice("Attack" + Random.Range(1,3) + enemyVersion, false, true);
			}
			// Script 1 in the cage, or the flag set by StartSwoosh or DoThrow, turns the cling
			// into a leap to the opposite rope instead of a landing in the ring.
			if(fenceToRope || (moveNr==1 && inCage)){
				SetDir(-dir);
				fenceToRope=false;
				SetAnimAndStatus("fencetorope");
				toX=dir==1?3096:2922;
				toY=896;
				easeX.Start(x, (int)toX, 60);
				easeY.Start(y, (int)y-30, 30, false, false, true);
			} else {
				SetDir(-dir);
				SetAnimAndStatus("fencejump"); // 40, 18, 58, 10, 59
				toX=dir==1?3045:2960;
				toY=896;
				easeX.Start(x, (int)toX, 60);
				easeY.Start(y, (int)y-30, 25, false, false, true);
			}
			
			
		}
	}
	
	void DoFenceToRope(){
		if(time<=60){
			// Same eases as the fence jump, but he lands at the rope on frame 60 and only that
			// frame can hit.
			if(time==30){
				easeY.Start(y, (int)toY, 30, false, true, false);
			} else if(time==50 && dir==1){
				rope.SetSprite(frames[37]);
			} else if(time==58 && dir==1){
				rope.SetSprite(frames[38]);
			}
			if(time==60){
				SetAnim("ropefromfence");
			}
			x=easeX.FrameEvent();
			y=easeY.FrameEvent();
			if(time==60){
				CheckHitPlayer(x, y-10, 3, -3);
			}
		} else {
			// Drift after landing: 0.175 px forward on frame 61, zero at frame 68, and 0.3 px back
			// by frame 80.
			x+=(0.2f-(time-60)/40f)*dir;
		}
		if(time>=80){
			if(dir==1){
				StartRopeBoing();
			}
			SetDir(-dir);
			// playStatus is still "fencetorope" here, so StartSwoosh starts the slide instead of a
			// detour.
			StartSwoosh();
		}
	}
	
	void DoFenceJump(){
		if(time<=60){
			// 40, 18, 58, 10, 59, 1000
			if(time==30){
				easeY.Start(y, (int)toY, 30, false, true, false);
			} 
			// The landing reduces the hitbox to 25 high, spawns three dust puffs 10 px apart and
			// eases 16 px on; DoGetUp restores the hitbox.
			if(time==60){
				snd.PlayLevelGameSound("WrestlingLand", x-os.GetPlayerCenterX());
				SetAnim("fenceland");
				easeX.Start(x, (int)x+16*dir, 30, false, false, true);
				SetHitSize(10, 10, 25, 0, true);
				os.AddLandEffect((int)x-10, (int)y-4, dir, false, true);
				os.AddLandEffect((int)x, (int)y-4, dir, false, true);
				os.AddLandEffect((int)x+10, (int)y-4, dir, false, true);
			}
		} else {
			// A small 4 px bounce at frames 64 to 76, then "getup" at 100; players are hit only
			// during frames 60 to 64.
			if(time==64){
				SetAnim("fencebounce");
				easeY.Start(y, (int)y-4, 6, false, false, true);
			} else if(time==70){
				easeY.Start(y, 896, 6, false, true, false);
			} else if(time==76){
				SetAnim("fenceland");
			} else if(time==100){
				SetAnimAndStatus("getup");
				return;
			}
		}
		if(time>=60 && time<=64){
			CheckHitPlayer(x, y-10, 3, -3);
		}
		if(time<=100){
			x=easeX.FrameEvent();
			y=easeY.FrameEvent();
		}
		
	}
	
	void StartToRope(){
		SetAnimAndStatus("rope");
		toX=dir==1?3096:2922;
		// toY equals the current y, so the hop peaks 10 px up and comes back down to the same
		// floor height.
		toY=y;
		easeX.Start(x, (int)toX, 40);
		easeY.Start(y, (int)y-10, 20, false, false, true);
	}
	
	void DoToRope(){
		if(time<=40){
			if(time==20){
				easeY.Start(y, (int)toY, 20, false, true, false);
			} else if(time==30 && dir==1){
				rope.SetSprite(frames[37]);
			} else if(time==38 && dir==1){
				rope.SetSprite(frames[38]);
			}
			if(time==30){
				snd.PlayLevelGameSound("WrestlingRopes1", x-os.GetPlayerCenterX());
			}
			x=easeX.FrameEvent();
			y=easeY.FrameEvent();
			CheckHitPlayer(x, y, 5, -3);
		} else {
			// The same drift as in DoFenceToRope, counted from frame 40.
			x+=(0.2f-(time-40)/40f)*dir;
		}
		if(time>=60){
			if(dir==1){
				StartRopeBoing();
			}
			SetDir(-dir);
			NextMove(true);
			// The rope sound plays only when the next scripted move is a run.
			if(playStatus.Contains("run")){
				snd.PlayLevelGameSound("WrestlingRopes3", x-os.GetPlayerCenterX());
			}
		}
	}
	
	void NextMove(bool inNext=false){
		// With inNext the index advances and wraps, so in the 15-entry script 1, entry 14 goes
		// back to 0; without it the current entry runs again.
		if(inNext){
			moveOrderNr++;
			if(moveOrderNr>=moveOrder[moveNr].Length){
				moveOrderNr=0;
			}
		}
		switch(moveOrder[moveNr][moveOrderNr]){
		
			case "runtorope":
				StartRun("runtorope");
				break;
			case "runtostand":
				StartRun("runtostand", 1);
				break;
			case "runtofence":
				StartRun("runtofence");
				break;
			case "roll":
				StartToRoll();
				break;
			case "swoosh":
				StartSwoosh();
				break;
			case "throw":
				StartThrow();
				break;
		}
	}
	
	void StartToRoll(){
		snd.PlayLevelGameSound("WrestlingRopes2", x-os.GetPlayerCenterX());
		SetAnimAndStatus("rollstart", "toroll");
		// An 8 px shove off the rope before the roll starts.
		x+=8*dir;
	}
	
	void DoToRoll(){
		// Four frames at 1.8 px, then a roll at 3 px per frame with a 30-high hitbox.
		x+=1.8f*dir;
		if(time>=4){
			speedX=3;
			SetAnimAndStatus("roll");
			SetHitSize(10, 10, 30, 0, true);
			snd.PlayLevelGameSound("WrestlingRoll", x-os.GetPlayerCenterX());
		}
	}
	
	void DoRoll(){
		// Passes true as InPlay's argument, unlike the other moves.
		CheckHitPlayer(x, y, 6, -3, true);
		if(time%4==1){
			os.AddSlideEffect((int)(x+Random.Range(-3f, 3f)), (int)y, dir, false, true);
		}
		x+=speedX*dir;
		// Ends at the same edges as the rope run, restoring the 40-high hitbox before bouncing off
		// the rope.
		if((dir==1 && x>=3060) || (dir==-1 && x<=2950)){
			SetHitSize(10, 10, 40, 0, true);
			StartToRope();
		}
	}
	
	void StartSwoosh(){
		// A swoosh can start only from a rope bounce. From anywhere else the index steps back one
		// and he runs to the fence with fenceToRope set; after the fence-to-rope leap and the
		// swoosh that follows it, NextMove(true) on the rope lands on this swoosh entry again.
		if(playStatus!="fencetorope" && playStatus!="rope"){
			moveOrderNr--;
			fenceToRope=true;
			StartRun("runtofence");
		} else {
			if(!voice.IsPlaying()){
				PlayVoice("Jump" + Random.Range(1,6) + enemyVersion, false, true);
			}
			snd.PlayLevelGameSound("WrestlingRopes2", x-os.GetPlayerCenterX());
			SetAnimAndStatus("swoosh");
			speedX=0;
			
			x+=8*dir;
		}
	}
	
	void DoSwoosh(){ // 9, 6, 34, 1000
		if(time>10){
			if(CheckOutOfCage()){
				return;
			}
		}
		// Adds 1 to speed on each of the first frames, then steps back 16 px on frame 5; after
		// frame 15 speed drops 0.01 per frame down to 1.
		if(time<5){
			speedX++;
		}
		x+=speedX*dir;
		if(time==5){
			x-=16*dir;
		}
		if(time%4==0){
			os.AddSlideEffect((int)(x+Random.Range(-3f, 3f)), (int)y, dir, false, true);
		}
		if(time>15 && speedX>1){
			speedX-=0.01f;
		}
		// Same reach test as CheckCloseAttack, but it keeps the current speed.
		if(player.locY>880 && ((dir==1 && player.locX>x) || (dir==-1 && player.locX<x))){
			if(Mathf.Abs(x-player.locX)<=40){
				SetAnimAndStatus("swooshattack");
				return;
			}
		}
		// Stops short of the rope runs' edges, at 3030 going right or 2980 going left.
		if((dir==1 && x>=3030) || (dir==-1 && x<=2980)){
			StartToRope();
		}
	}
	
	void DoSwooshAttack(){ // 18, 4,19, 1000
		if(time==1 && !voice.IsPlaying()){
			PlayVoice("Attack" + Random.Range(1,3) + enemyVersion, false, true);
		}
		if(time==3){
			os.effects.ShowSpriteFrame(frames[26], 12, x+16*dir, y, 0, 0, dir, "Effects");
			player=os.GetClosestPlayer(x, y);
			if(Mathf.Abs(x-player.locX)<50 && Mathf.Abs(y-player.locY)<50){
				// Knockback grows with the distance from x 3008: a player at 2960 gets 4+48/48 =
				// 5. The upward push is halved to -3 when health is 1 or less.
				float val1=4+Mathf.Abs(player.locX-3008)/48;
				float val2=-6;
				if(player.health<=1){
					val2=-3;
				}
				os.DoBeHurt(new Hurt.Melee("kick", player.locX-dir, player.locY-20, val1, val2));
				hitPlayer=true;
			}
		}
		if(speedX>0){
			speedX-=0.5f;
			if(speedX<0){
				speedX=0;
			}
			x+=speedX*dir;
		}
		// NextMove without advancing repeats the current script entry.
		if(time>=70){
			if(CheckOutOfCage()){
				return;
			}
			NextMove();
		}
		// Runs on every frame of the attack, so players thrown by explosions near the fence can be
		// bounced back.
		CheckFenceBounce();
	}

	
	void CheckHitPlayer(float inX, float inY, float inSpeedX, float inSpeedY, bool inHurtable=false){
		// Picks the player closest to a point 100 px below, and ignores anyone above y 870.
		player=os.GetClosestPlayer(inX, inY+100f, true);
		if(player.locY<870){
			return;
		}
		float hitHeight=30;
		// Ducking, sliding, reviving or dashing players have only 18 px of vertical reach instead
		// of 30.
		if(player.IsDucking() || player.IsSliding() || player.IsReviving() || player.IsDashing()){
			hitHeight=18;
		}
		if(player.InPlay(inHurtable) && Mathf.Abs(inX-player.locX)<16 && Mathf.Abs(inY-player.locY)<hitHeight){
			os.DoBeHurt(new Hurt.Melee("kick", player.locX-dir, player.locY-20, inSpeedX, inSpeedY));
			hitPlayer=true;
		}
	}
	
	void StartRopeBoing(){
		doRope=true;
		ropeTime=0;
		rope.SetSprite(frames[36]);
	}
	
	void DoRope(){
		ropeTime++;
		// Scripted wobble over 72 frames, cycling frames 38, 37 and 36 with fading gaps, then the
		// rope stops animating.
		if(ropeTime==4 || ropeTime==17 || ropeTime==31 || ropeTime==57){
			rope.SetSprite(frames[38]);
		} else if(ropeTime==7 || ropeTime==14 || ropeTime==19 || ropeTime==26 || ropeTime==37 || ropeTime==52 || ropeTime==63){
			rope.SetSprite(frames[37]);
		} else if(ropeTime==10 || ropeTime==22 || ropeTime==45 || ropeTime==71){
			rope.SetSprite(frames[36]);
		} else if(ropeTime==72){
			doRope=false;
		}
	}
	
	void DoBangShield(){
		if(time==10){
			snd.PlayLevelGameSound("Enemy100Shield", x-os.GetPlayerCenterX());
		}
		// After 40 frames he either enters the cage script, if a player is inside, or throws at
		// the closest player.
		if(time>40){
			if(CheckInCage ()){
				return;
			}
			LookAtPlayer();
			throwPlayer2=false;
			StartThrow();
		}
	}
	
	void StartComment(){
		// At most one comment every 5 seconds, and only while no player voice is playing; talkNr
		// cycles 1 to 13 even when his own voice blocks the clip.
		if(Time.time>talkTime+5 && !snd.PlayerVoiceIsPlaying()){
			talkTime=Time.time;
			talkNr++;
			if(talkNr>13){
				talkNr=1;
			}
			if(!voice.IsPlaying()){
				PlayVoice("Comment"+talkNr+enemyVersion, true, true);
			}
		}
	}
	
	void StartThrow(){
		time=0;
		LookAtPlayer();
		// On odd throws of a burst, with throwPlayer2 set by Player2BehindYou, he turns away to
		// throw at the other player.
		if(throwPlayer2 && (throwTimes%2)==1){
			SetDir(-dir);
		} else {
			throwPlayer2=false;
		}
		SetAnimAndStatus("throw", "throw", true);
		barrelNr++;
		// Stage 1 cycles barrels 0, 1, 2; stage 2 cycles all five.
		if(barrelNr>2 && stageNr==1){
			barrelNr=0;
		}
		if(barrelNr>=barrelLength){
			barrelNr=0;
		}
		currentBarrel=barrels[barrelNr];
		// A barrel that is still flying is taken over: its "throw" status removes it from
		// DoBarrels' update.
		currentBarrel.status="throw";
		hideTimes=0;
	}
	
	void DoIdle(){
		if(CheckInCage()){
			return;
		}
		// waitTime is 20, set by StartIdle.
		if(time==waitTime){
			StartBangShield();
		}
	}
	
	bool CheckInCage(bool inStart=true){
		// The bounds are exclusive. With inStart false it only tests; otherwise it enters the cage
		// and replays the current script entry.
		if(player.locX>2910 && player.locX<3104){
			if(inStart){
				inCage=true;
				NextMove();
			}
			return true;
		}
		return false;
	}
	
	bool CheckOutOfCage(){
		if(player.locX<=2910 || player.locX>=3104){
			StartOutOfCage();
			return true;
		}
		return false;
	}
	
	void StartOutOfCage(){
		inCage=false;
		exitCageTime=os.gameTime;
		// A fast exit brakes first, and DoBreak comes back here once he has stopped; in the middle
		// (2970 to 3062) he bangs his shield, otherwise he walks.
		if(speedX>1){
			StartBreak ();
		} else if(x>2970 && x<3062){
			LookAtPlayer();
			StartBangShield();
		} else {
			
			LookAtPlayer();
			StartWalk();
		}
	}
	
	void CheckFenceBounce(){
		if(os.playerOnA){
			if(lastFenceBounce1<Time.time-1 && CheckFenceBouncePlayer(os.player)){
				lastFenceBounce1=Time.time;
			}
		}
		if(os.playerOnB){
			if(lastFenceBounce2<Time.time-1 && CheckFenceBouncePlayer(os.playerB)){
				lastFenceBounce2=Time.time;
			}
		}
	}
	
	bool CheckFenceBouncePlayer(Player p){
		if(p.gameStatus=="explosion"){
			// Only a player in the "explosion" state who is flying toward the fence, 2880 to 2930
			// moving right or 3080 to 3140 moving left, while the closest player's health is above
			// 0.
			if((p.speedX>0 && p.locX<2930 && p.locX >2880) || (p.speedX<0 && p.locX>3080 && p.locX<3140)){
				if(Mathf.Abs(p.speedX)<5.5f && player.health>0){
					p.speedX=5.5f * (p.speedX>0?1:-1);
					// Sets horizontal speed to 5.5 and an upward push that weakens with height: -6
					// at y 896, -5 at y 846.
					p.speedY=-6+(896-p.locY)/50;
					snd.PlayLevelGameSound("WrestlingFence1", p.locX>3020?-0.5f:0.5f);
					return true;
				}
			}
		}
		return false;
	}
	
	void DoWalk(){
		walkTime++;
		if(time==20){
			os.AddLandEffect((int)x, (int)y, 1, true, true);
		}
		if(time<=20 || (time>40 && time<=60)){
			x+=((dir==-1 && x<3010) || (dir==1 && x>2980) ?1:0.6f)*walkDir;
		}
		
		if(time==20 || time==60){
			// At each step end he reverses walking direction at the 2940 and 3050 limits.
			if((walkDir==-1 && x<=2940) || (walkDir==1 && x>=3050)){
				walkDir=-walkDir;
			}
		}
		if(time==60){
			SetAnim("idle");
		}
		if(time==70){
			
			// On frame 70 he walks on if he is still past that line; otherwise the walk ends in a
			// shield bang.
			if((dir==-1 && x<3010) || (dir==1 && x>2980)){
				SetAnimAndStatus("walk", null, true);
				time=0;
			} else {
				
				walkTime=0;
				StartBangShield();
				return;
			}
		}
		if(time==120){
			SetAnimAndStatus("walk");
		}
		if(CheckInCage()){
			return;
		}
		// after walking, check for input
		if(walkTime>=200){
			walkTime=0;
			StartBangShield();
		}
	}
	
	void DoThrow(){
		// Frame 5 shows the barrel in hand, frame 17 raises it, and frame 23 releases it from 17
		// px ahead and 37 px up.
		if(time==5){
			throwNr++;
			if(throwNr>10){
				throwNr=1;
			}
			if(!voice.IsPlaying()){
				PlayVoice("Throw"+throwNr+enemyVersion, false, true);
			}
			currentBarrel.SetDir(dir);
			currentBarrel.SetPos(x-9*dir, y-18);
			currentBarrel.SetSprite(frames[30+currentBarrel.version*2]);
			currentBarrel.SetActive(true);
		} else if (time==17){
			currentBarrel.SetPos(x-7*dir, y-22);
		} else if (time==23){
			currentBarrel.SetSprite(frames[31+currentBarrel.version*2]);
			currentBarrel.time=0;
			currentBarrel.SetPos(x+17*dir, y-37);
			currentBarrel.status="run";
			if(inCage){
				// In the cage the barrel is only a short lob of 1 px per frame.
				currentBarrel.speedX=1*dir;
				currentBarrel.speedY=-4;
			} else {
				float speed;
				if(!throwPlayer2){
					float playerDist=Mathf.Abs(player.locX-x);
					// Against an airborne target, liveTime 0 makes the barrel explode on any
					// ground; otherwise it only explodes low down.
					if(player.locY<880){
						speed=playerDist/90;
						currentBarrel.liveTime=0;
					} else {
						currentBarrel.liveTime=1;
						// Aims for a bounce off the end wall: facing right from x 3000 at a player
						// at 3100, the distance 248 gives (95+248)/90 = 3.8, clamped to 1.5 to 4.
						if(dir==1 && player.locX<3195){ // after last barrel
							playerDist=Mathf.Abs(x-3248);
							speed=os.LimitVal((3195-player.locX+playerDist)/90, 1.5f, 4);
						} else if(dir==-1 && player.locX>2830){
							playerDist=Mathf.Abs(x-2784);
							speed=os.LimitVal((player.locX-2830+playerDist)/90, 1.5f, 4);
						} else {
							speed=os.LimitVal((playerDist)/90, 1.5f, 4);
						}
					}
					if(CheckInCage(false)){
						speed=3;
					}
				} else {
					// Throws at the second player vary: throwTimes 0, 1, 2, 3 give speeds 1.8,
					// 2.4, 3.0, 1.2.
					speed=1.2f+((throwTimes+1)%4)*0.6f;
				}
				currentBarrel.speedX=speed*dir;
				currentBarrel.speedY=-4.5f;
				slideAttack=0;
			}
		}
		if(inCage){
			if(time>40){
				// After 40 frames the next scripted move follows, and its fence cling becomes a
				// leap to the rope.
				fenceToRope=true;
				NextMove (true);
			}
		} else if(time>60){
			throwTimes++;
			if(CheckInCage()){
				return;
			}
			// Stage 2 throws up to three in a row; Player2BehindYou, which also sets throwPlayer2,
			// is checked only when that test fails and allows up to five.
			if((stageNr==2 && throwTimes<3) || (Player2BehindYou() && throwTimes<5)){
				StartThrow();
			} else {
				throwTimes=0;
				StartWalk();
			}
		}
	}
	

	
	// barrels
	
	void DoBarrels(){
		foreach(SpriteObject bar in barrels){
			if(bar.status=="run"){
				// Gravity adds 0.1 per frame.
				bar.speedY+=0.1f;
				bar.SetPos(bar.x+bar.speedX, bar.y+bar.speedY);
				bar.time++;
				if(bar.direction==-1 && bar.x<2780){
					bar.SetDir(1);
					// The wall bounce reverses and scales speed by 0.8 (1.0 for version 1) and
					// keeps 30% of vertical speed.
					bar.speedX=bar.speedX*-(0.8f+bar.version*0.2f);
					bar.speedY*=0.3f;
					bar.SetPosX(2780);
					os.AddLandEffect(2784, (int)bar.y-20, 1, true, true);
					snd.PlayLevelGameSound("BarrelBounce", bar.x-os.GetPlayerCenterX());
				} 
				if(bar.direction==1 && bar.x>3248){
					bar.SetDir(-1);
					bar.speedX=bar.speedX*-(0.8f+bar.version*0.2f);
					bar.speedY*=0.3f;
					bar.SetPosX(3248);
					os.AddLandEffect(3250, (int)bar.y-20, 1, true, true);
					snd.PlayLevelGameSound("BarrelBounce", bar.x-os.GetPlayerCenterX());
				}
				// Explodes on any ground when liveTime is 0; otherwise at floor y 928, at y 912
				// inside x 2900 to 3100, or simply vanishes after 400 frames.
				if(bar.liveTime==0 && os.IsLocGround((int)bar.x, (int)bar.y)){
					ExplodeBarrel(bar);
					ResetBarrel(bar);
				} else if(bar.y>=928 || (bar.x>2900 && bar.x<3100 && bar.y>=912)){
					ExplodeBarrel(bar);
					ResetBarrel(bar);
				} else if(bar.time>400){
					ResetBarrel(bar);
				}
			}
		}
	}
	
	void ResetBarrel(SpriteObject inBarrel){
		inBarrel.time=0;
		inBarrel.SetActive(false);
		inBarrel.status="idle";
	}
	
	void ExplodeBarrel(SpriteObject inBarrel){
		os.StartBigExplosion(new Hurt.Bomb(inBarrel.x, inBarrel.y, 100, Hurt.Source.hostile), 1, 0, 0, "Walls");
		if(inBarrel.version==1){
			// The fire is placed on the floor line, whatever height the barrel exploded at.
			os.StartMolotovFire(inBarrel.x, 928, Hurt.Source.hostile);
		}
	}
	
	void DoSlideAttack(){
		if(time>20){
			x+=4*dir;
			if(time%4==1){
				os.AddLandEffect((int)x, (int)y-4, dir, true, true);
				
			}
		}
		if(x<2920 && dir==-1){
			StartBatonAttack();
		} else if(x>3080 && dir==1){
			StartBatonAttack();
		} else if(time>40){
			StartBatonAttack();
		}
	}
	
	void DoAttack(){
		if(time==1){
			os.effects.ShowSpriteFrame(frames[26], 12, x+16*dir, y, 0, 0, dir, "Effects");
		}
		if(time==2){
			player=os.GetClosestPlayer(x, y);
			if(Mathf.Abs(x-player.locX)<50 && Mathf.Abs(y-player.locY)<50){
				os.DoBeHurt(new Hurt.Melee("kick", player.locX-10*dir, player.locY-20, 3.7f, -4.8f));
				hitPlayer=true;
			}
		}
		if(time>70){
			if(hitPlayer){
				hitPlayer=false;
			}
			LookAtPlayer();
			throwPlayer2=false;
			StartThrow();
		}
	}
	
	void DoCover(){
		if(time%4==0){
			LookAtPlayer();
		}
		if(time>90){
			if(!os.CheckBulletComing(x, y, 50) || time>120){
				StartEndCover();
			}
		}
	}
	
	void DoEndCover(){
		if(time>15){
			LookAtPlayer();
			throwPlayer2=false;
			StartThrow();
		}
	}
	
	bool CheckCover(){
		if(os.CheckBulletComing(x, y, 50) && hurtToShield<=0){
			if(hideTimes>1 && playStatus!="throw"){
				StartThrow();
				return true;
			} else {
				StartCover();
				return true;
			}
		}
		return false;
	}
	
	void ReturnAttack(){
		StartIdle();
	}
	
	void StartIdle(){
		StartComment();
		SetAnimAndStatus("idle");
		waitTime=20;
	}
	
	void StartWalk(){
		SetAnimAndStatus("walk");
		if(dir==-1){
			// The walk target lies up to 30 times GetRandomNumber from 3070 or 2920; it only sets
			// walkDir.
			toX = 3070-os.GetRandomNumber()*30;
		} else {
			toX = 2920+os.GetRandomNumber()*30;
		}
		if(toX>x){
			walkDir=1;
		} else {
			walkDir=-1;
		}
	}
	
	void StartSlideAttack(){
		slideAttack++;
		SetAnimAndStatus("slideattackstart", "slideattack");
	}
	
	void StartBatonAttack(){
		SetAnimAndStatus("attack");
		if(!voice.IsPlaying()){
			PlayVoice("Attack"+Random.Range(1, 3)+enemyVersion, false, true);
		}
		
	}
	
	void StartBangShield(){
		SetAnimAndStatus("bangshield");
	}
	
	void StartCover(){
		hurtToShield=(int)(startHealth/15f);
		SetAnimAndStatus("startcover");
		hideTimes++;
		walkTime=0;
	}
	
	void StartEndCover(){
		SetAnimAndStatus("endcover");
	}
	
	protected override void ReactFromHurt(string inVer, int inVal){
		// The stage changes once health is under 60%: 59 of 100 qualifies, 60 does not.
		if(stageNr==1 && (health/(startHealth*1f)<0.6f)){
			stageNr=2;
		}
		
	}
	
	
	
	public override void Kill(){
		base.Kill();
		// The null checks let Kill run more than once.
		if(rope!=null){
			rope.Kill();
			rope=null;
		}
		KillBarrels();
	}
	
	void KillBarrels(){
		if(barrels==null){
			return;
		}
		foreach(SpriteObject b in barrels){
			b.Kill();
		}
		barrels=null;
		currentBarrel=null;
	}
	
	protected override bool CheckShot(){
		bool closeShot=true;
		// Full damage applies unless he is covering; even then, a shot whose shotInfo[1] has the
		// same sign as dir is treated as close.
		if(playStatus=="cover"){
			closeShot=false;
		}
		int[] shotInfo=os.CheckGotShot(1, x-10, x+10, y-45, y, false, 0);
		if(shotInfo!=null){
			if(shotInfo[1]>0 && dir==1){ // hit from front
				closeShot=true;
			} else if (shotInfo[1]<0 && dir==-1){
				closeShot=true;
			}
		}
		
		if(closeShot){
			
			// Applies every shot that hits the body box this frame, lowers hurtToShield by the
			// health lost, and returns at once on death.
			do{
				shotInfo=os.CheckGotShot(1, x-xOffset-bulletCollider.hitLeft, x-xOffset+bulletCollider.hitRight, y-yOffset-bulletCollider.hitTop, y-yOffset+bulletCollider.hitBottom, true, 0);
				if(shotInfo!=null){
					lastBulletOwner=shotInfo[8];
					int preHealth=health;
					killSource=(Hurt.Source)shotInfo[8];
					killType="bullet";
					killWeapon=shotInfo[6];
					bulletCollider.reactionAction(shotInfo);
					hurtToShield-=(preHealth-health);
					if(health<=0){
						return true;
					}
				} else {
					break;
				}
			} while(shotInfo!=null);
			
			return true;
		}
		
		
		// Other hits strike the narrow shield box: a ricochet shows at most 14 px above the feet,
		// and he is pushed 2 px while staying inside 2920 to 3070.
		shotInfo=os.CheckGotShot(1, x-10, x+10, y-30, y, true, 0);
		if(shotInfo!=null){
			float bulletY=shotInfo[3];
			if(bulletY>y-14){
				bulletY=(y-14);
			}
			float dx=x+(8 + UnityEngine.Random.value * 10)*dir;
			os.effects.AddRichochet((int)dx, (int)bulletY, shotInfo[1]);
			snd.PlayRicochet(x-os.GetPlayerCenterX());
			SetAnim("hitshield", true);
			if(shotInfo[1]==1 && x<3070){ // & back from shield
				SetPos(x+2, y);
			} if(shotInfo[1]==-1 && x>2920){
				SetPos(x-2, y);
			}
			return true;
		}
		
		return false;
	}
	
	protected override void AddStartWall (){
		base.AddStartWall ();
		// Adds a second hidden area beyond the right wall at x 3296.
		os.AddHiddenAreaX(new Rect(3296, 736, 64, 256));
	}
	
	protected override void DoIntro (){
		base.DoIntro ();
		// On the first frame of "bountyFound" both players are moved to their start points and
		// walk in; SetMoveOK(false, true) stays until DoStartPlay calls SetMoveOK(true, true).
		if(introStatus=="bountyFound" && time==0){
			if(os.playerOnA){
				os.player.MovePausedPlayerToPoint(2790, playerStartY, playerStartDir);
				os.player.UnPause();
				os.player.GoPlayer(1, 0, 0, 0);
				os.SetMoveOK(false, true);
			}
			if(os.playerOnB){
				os.playerB.MovePausedPlayerToPoint(2780, playerStartY, playerStartDir);
				os.playerB.UnPause();
				os.playerB.GoPlayer(1, 0, 0, 0);
			}
		}
	}
	
	bool Player2BehindYou(){
		throwPlayer2=false;
		// True only when both players are in the game and standing on opposite sides of him.
		if(os.playerOnB && os.playerOnA){
			if(os.player.locX>x && os.playerB.locX<x){
				throwPlayer2=true;
				return true;
			}
			else if(os.player.locX<x && os.playerB.locX>x){
				throwPlayer2=true;
				return true;
			}
		}
		return false;
	}
	
}
