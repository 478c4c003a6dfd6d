/*
 * Runs a boss fight made of two EnemySister characters that share one health total, one healthbar,
 * one voice AudioSource and a linked pair of score pools. Each FrameEvent ticks both sisters,
 * their score pools and the trap object, then branches on the status string. In waitEntrance it
 * waits for a player to enter the entrance rect. In intro it plays a timed cutscene, startPlay
 * releases the sisters, and play tracks them for the healthbar. SisterGetHurt moves stageNr
 * forward as combined health falls to half and then to 30 percent of startHealth.
 * StartFromCheckpoint skips the entrance and intro, and Kill hands back audio sources and tears
 * down child objects.
 */
using System;
using UnityEngine;

public class EnemySisters : GeneralObject{
	
	//General variables
	public string status = "waitEntrance";
	/// <summary>
	/// Sub-state of the cutscene: fadeOut, moveIn, bountyFound, then startBountyMusic; read only
	/// while status is "intro".
	/// </summary>
	private string introStatus;
	/// <summary>
	/// Frame counter raised once per FrameEvent and reset to 0 on each status or intro sub-state
	/// change, so every timed check counts from that change.
	/// </summary>
	public int time;
	public int checkpointId;
	/// <summary>
	/// The constructor overwrites these start values; GetX and GetY return them as the spot players
	/// are moved to during the intro.
	/// </summary>
	private float playerStartX = 1600.0f * (1 / 3.0f);
	private float playerStartY = 416.0f;
	
	//Health
	public int startHealth;
	/// <summary>
	/// Scales both sisters' HP; it differs from 1 only when the game resumes at this boss's
	/// checkpoint.
	/// </summary>
	private float healthModifier = 1f;
	protected int healthbarY = 60;
	private Player player;
	
	//Entrance rect
	protected Rect entranceRect;
	protected Vector2 entrancePoint;
	
	//Stage 1
	public int leftWallX = 7550;
	
	//Stage 2
	private Rect hiddenRect = new Rect(7467, 0, 64, 512);
	
	//Other objects
	private AudioSource audiosource;
	public BountyName bountyName;
	public EnemyHealthbar enemyHealthbar;
	public EnemySistersTrap traps;
	
	//Sounds
	protected AudioSource voice;
	/// <summary>
	/// Which sister owns the current voice line: 0 means both (centred pan), 1 the left sister, 2
	/// the right; PanVoice reads it every frame.
	/// </summary>
	private int voiceSource;
	
	/// <summary>
	/// Frames added to the late intro timings (blackbar fade, unpause, camera handoff and switch to
	/// startPlay).
	/// </summary>
	protected int extraIntroTime;
	
	//Camera
	protected Vector2 camPos, smoothCamPos;
	protected float toCamX, toCamY;
	protected Easing easeX, easeY;
	protected bool introDone;
	protected bool controlCam = false;
	private bool introPlayed = false;
	
	/// <summary>
	/// Both sisters are created together in the constructor and nulled together in Kill.
	/// </summary>
	private EnemySister enemySister1; // 1 = left, 2 = right
	private EnemySister enemySister2;
	public EnemySister lastSister;
	
	/// <summary>
	/// 0 while combined health is above half, with both healths kept equal; 1 after the split
	/// leaves one sister at 1 HP; 2 once combined health reaches 30 percent.
	/// </summary>
	private int stageNr;
	
	/// <summary>
	/// Set by IsLastDying; it makes SayComment pick rage lines instead of normal comments.
	/// </summary>
	private bool rageMode ;
	private int commentNr;
	private int rageNr;
	private float lastComment;
	/// <summary>
	/// Ten (x offset, y) pairs; entry n uses indices 2n and 2n+1. For entry 1 (264, 288), GetPosNrX
	/// gives 7984-264=7720 in round 1 and 7550+264=7814 otherwise, and GetPosNrY gives 288.
	/// </summary>
	private int[] posArray =new int[]{
		340, 154, //tower left - THE IMPOSSIBLE 3x2
		264, 288, //enemy right
		150, 288, //platform right of step
		110, 352, //in the middle high
		50, 352, //step left of stairs up
		380, 352, //platform top right
		380, 416, //under exit
		50, 416, //ground left
		0, 308, //under big step
		114, 154, //left of tower left/left of step
	};
	
	//1 small, 2,3 diagonal platforms, 4 left/right big ledge, 5 left/right small ledge, 6 stepping stone, 7 step, 8 floor, 9 column
	private int[] posType = new int[]{0,7,1,2,1,6,8,9,4,5,2};
	
	/// <summary>
	/// Loaded from a level-persistent flag so the player's special line is not repeated after a
	/// retry.
	/// </summary>
	public bool playerCommentPlayed = false;
	
	private int playerTopPlatformTime ;
	
	/// <summary>
	/// Shared with the sisters' status checks, so "play" must match the string they use.
	/// </summary>
	private static string PLAY = "play";
	
	/******************************************
	 * 
	 * 
	 * 
	 * 
	 * Basic stuff
	 * 
	 * 
	 * 
	 * 
	 * ******************************************/
	
	public EnemySisters(Main inMain){
		
		// Shared services are copied first because every later step uses os, snd or gfx.
		main = inMain;
		os = main.game;
		snd = main.snd;
		gfx = main.gfx;
		myRes = gfx.myRes;
		
		//base code
		x = 7500.0f;
		y = 288.0f;
		
		//Playerstart
		playerStartX = 7580.0f;
		playerStartY = 416.0f;
		
		//hidden rect
		hiddenRect = new Rect(7467.0f, 0.0f, 64.0f, 64.0f*8.0f);

		//Entrance
		SetEntranceRect(new Rect(7402.0f, 0, 1000.0f, 64.0f*8.0f));
		
		//Wait till entrance
		status = "waitEntrance";
		
		// Folder prefix for the sisters' voice and movement clips.
		string ver = "Audio/Voices/EnemySisters/";
		
		//Level Sounds
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip("IntroSisters", ver+"Sister1/Intro");
		snd.AddLevelClip("DyingSisters", ver+"Sister1/Dying");
		snd.AddLevelClip("MonoKatanaSwoosh", "Audio/Weapons/MonoKatanaSwoosh");
		snd.AddLevelClip("MonoKatanaHit", "Audio/Weapons/MonoKatanaHit");
		snd.AddLevelClip("Dash", ver + "Movement/Dash");
		snd.AddLevelClip("JumpFast", ver + "Movement/JumpFast");
		
		snd.AddLevelClipsFromId("shuriken");

		// The flag survives restarts of the level, so the one-time player comment stays spent.
		playerCommentPlayed = os.levelPersistentFlags.Contains("SistersSpecialComment");

		//Healthbar
		enemyHealthbar = new EnemyHealthbar(main, 0, 0);
		
		//Checkpoint
		checkpointId = os.AddCheckpoint(this);
		// Only when the run resumes at this boss's checkpoint is HP scaled by the continue count
		// and time spent.
		if(os.checkpointId == checkpointId) healthModifier = main.gameValues.GetDynamicMultiplier(os.continueDeaths, os.continueTime);

		//Bounty nameplate
		bountyName = new BountyName(main, "the dudson twins", (int)x, (int)y - (healthbarY + 10));
		
		//Camera
		easeX = new Easing(0);
		easeY = new Easing(0);
		
		//Character init
		enemySister1 = new EnemySister(main, 1, 7760, 288, this); // 1 = left, 2 = right
		enemySister2 = new EnemySister(main, 2, 7800, 288, this);

		// Each sister starts at full HP for the same flag value UpdateMaxHp later takes from
		// AllPlayersAlive; health is set first, then recorded as the start value.
		enemySister1.health = (int) (main.gameValues.GetEnemyHP("Sister1", true) * healthModifier);
		enemySister1.SetStartHealth(enemySister1.health);
		enemySister2.health = (int) (main.gameValues.GetEnemyHP("Sister2", true) * healthModifier);
		enemySister2.SetStartHealth(enemySister2.health);
		// The boss's own health is always kept as the sum of both sisters' healths.
		health = enemySister1.health + enemySister2.health;
		startHealth = enemySister1.GetStartHealth() + enemySister2.GetStartHealth();
		
		// Integer division happens before the multiply: a startHealth of 1000 gives (1000/20)*10 =
		// 500 points per pool.
		enemySister1.score = new ScorePool(main, (int)(startHealth / 20) * 10, enemySister1.ShowScorePopup);
		enemySister2.score = new ScorePool(main, (int)(startHealth / 20) * 10, enemySister2.ShowScorePopup);
		
		// Keeps both sisters updating, since this object drives their FrameEvent itself.
		enemySister1.keepActive = true;
		enemySister2.keepActive = true;
		
		enemyHealthbar.StartBossBar(true);

		bountyName.SetBossPos(true);
		
		// The trap object is created last with a back-reference, so it can read the state that has
		// already been set up.
		traps = new EnemySistersTrap(main, this);
	}
	
	public override void ChangedPlayerNumber(int inCount) {
		UpdateMaxHp();
	}

	public virtual void UpdateMaxHp() {
		Debug.Log("Alert: " + os.AllPlayersAlive() + ", " + (main.gameData.players == 2));
		// Each sister keeps her health fraction across the rescale: 300 of 600 is 0.5, so a new
		// start of 800 gives 400.
		float pos1 = ((float)enemySister1.health / (float)enemySister1.GetStartHealth());
		float pos2 = ((float)enemySister2.health / (float)enemySister2.GetStartHealth());
		enemySister1.SetStartHealth((int)(main.gameValues.GetEnemyHP("Sister1", os.AllPlayersAlive()) * healthModifier));
		enemySister2.SetStartHealth((int)(main.gameValues.GetEnemyHP("Sister2", os.AllPlayersAlive()) * healthModifier));
		startHealth = enemySister1.GetStartHealth() + enemySister2.GetStartHealth();
		enemySister1.health = Mathf.RoundToInt(pos1 * (enemySister1.GetStartHealth()));
		enemySister2.health = Mathf.RoundToInt(pos2 * (enemySister2.GetStartHealth()));
		
		// The combined total is recomputed after both sisters are rescaled, so the healthbar ratio
		// stays correct.
		health = enemySister1.health + enemySister2.health;
	}

	
	/******************************************
	 * 
	 * 
	 * 
	 * 
	 * Sisters stuff
	 * 
	 * 
	 * 
	 * 
	 * ******************************************/
	
	//Health save
	public void SisterGetHurt(int inSisterNr, int inHurt){
		// The checks subtract inHurt from the current sum, so they project the combined total
		// after this hit.
		int health1 = enemySister1.health;
		int health2 = enemySister2.health;
		if(stageNr == 0){
			// With startHealth 1000, a total of 560 and a hit of 80 gives 480, which is at or
			// below 500. The other sister is set to 500, the hit sister drops to 1, and all
			// remaining score moves to the other sister's pool.
			if(health1 + health2 - inHurt <= startHealth / 2.0f) {
				stageNr = 1;
				EnemySister keptSister = inSisterNr == 1 ? enemySister1 : enemySister2;
				EnemySister modSister = inSisterNr == 1 ? enemySister2 : enemySister1;
				modSister.health = startHealth / 2;
				modSister.score.remainingScore = enemySister1.score.remainingScore + enemySister2.score.remainingScore;
				keptSister.health = 1;
				keptSister.score.remainingScore = 0;
				PlayVoice(inSisterNr, "Sister" + inSisterNr + "Hurt" + UnityEngine.Random.Range(1, 6), 1, false);
			} else {
				// Below the threshold, both healths are set to their integer average, so 300 and
				// 260 become 280 each; an odd sum loses 1 point.
				enemySister1.health = enemySister2.health = (health1 + health2) / 2;
			}
		} else if (stageNr == 1) {
			// With startHealth 1000, stage 2 begins once the projected total is at or below 300.
			if(health1 + health2 - inHurt <= startHealth * 0.3f) {
				stageNr = 2;
			}
		}
	}

	/*
	 * 
	 * PLAYER TIPS STUFF
	 * 
	 */

	public void TriggerPlayerVoiceline() {
		// This runs once per level, only in stage 0, below 95 percent health and with no player
		// line playing. The chance grows with continue time: 1800 gives 0.15 + 0.35*0.5 = 0.325.
		if(!playerCommentPlayed && stageNr == 0 && UnityEngine.Random.value < 0.15f + 0.35f * (os.continueTime / 3600.0f) && health / (startHealth * 1.0f) < 0.95f && !snd.PlayerVoiceIsPlaying()){
			Player pl = os.GetRandomPlayer();
			// The flag is spent as soon as the chosen player is in play, but the line is voiced
			// only when that player's gameStatus is "play".
			if(pl.InPlay(false)){
				playerCommentPlayed = true;
				os.levelPersistentFlags.Add("SistersSpecialComment");
				if(pl.gameStatus == PLAY) {
					snd.PlayPlayerLevelClip(pl, "special", false, true, true, "Twins1", null);
				}
			}
		}
	}

	public void UpdateHealthbar() {
		health = enemySister1.health + enemySister2.health;
		// Health is re-summed here as well, so the bar reflects damage dealt directly to either
		// sister.
		enemyHealthbar.SetHealth(health  / (startHealth * 1.0f), true);
	}
	
	/// <summary>
	/// Round 1 mirrors the layout from the right edge (7984); any other round offsets it from the
	/// left wall (7550).
	/// </summary>
	public int GetPosNrX(int inNr, int inRoundNr) {
		if(inRoundNr == 1){
			return 7984-posArray[inNr * 2];
		}
		return 7550+posArray[inNr * 2];
	}

	public int GetPosNrY(int inNr) {
		return posArray[inNr * 2 + 1];
	}

	public int GetPosNrType(int inNr) {
		return posType[inNr];
	}
	
	/// <summary>
	/// Snaps x into the arena and sets the bounty hurt ratio; the shared voice source is fetched
	/// only once, on the first activation.
	/// </summary>
	public override void ActivateObject() {
		x = 7780.0f;
		os.SetBountyHurt("bounty", health / (startHealth * 1.0f));
		if(voice == null) voice = snd.GetEnemyAudioSource();
	}
	
	protected void SetEntranceRect(Rect inRect) {
		entranceRect = inRect;
		entrancePoint = new Vector2(0,0);
		// The trigger sits on the rect's left edge at half its height: (7402, 256) for the rect
		// set in the constructor.
		SetTrigger((int)entranceRect.x, (int)entranceRect.y + (int)entranceRect.height/2);
	}
	
	protected virtual void DoWaitEntrance() {
		// Only the player closest to the boss is tested against the entrance rect.
		player = os.GetClosestPlayer(x, y);
		entrancePoint.x = player.locX;
		entrancePoint.y = player.locY;
		// On entry, the sisters and traps are activated and the intro starts from time 0 in the
		// fadeOut sub-state.
		if(entranceRect.Contains(entrancePoint)){
			enemySister1.ActivateObject();
			enemySister2.ActivateObject(); 
			traps.ActivateObject();
			status = "intro";
			introStatus = "fadeOut";
			time = 0;
			
			//Stop other enemies
			os.StopEnemiesHuntMode();
			os.EventCallPlayObjects("thunderstop");
			
			os.revivePlayer.Kill();
			main.analytics.StartBoss();
			
			//Skip cutscene
			os.hud.skipButton.Enable();

			// Fades the screen over 100 frames while the intro camera pans.
			main.GetFade().FadeIn(null, 100 );
		}
	}
	
	public void HurtSound(int inSisterNr, float inX) {
		// Hurt lines never cut off a line already playing; this relies on ActivateObject having
		// fetched voice.
		if(!voice.isPlaying) {
			PlayVoice(inSisterNr, "Sister" + inSisterNr + "Hurt" + UnityEngine.Random.Range(1, 6), 1, false);
		}
	}

	public void SayAttack(int inSisterNr, float inX) {
		if(!voice.isPlaying) {
			PlayVoice(inSisterNr, "Sister" + inSisterNr + "Attack" + UnityEngine.Random.Range(1, 6), 1, false);
		}
	}

	public void SayComment(int inSisterNr, float inX, bool inForce = false) {
		if(!inForce){
			// Unless forced, comments wait 10 seconds since the last one and stay silent while a
			// player line plays.
			if(Time.time < lastComment + 10.0f || snd.PlayerVoiceIsPlaying()) return;
		}
		lastComment = Time.time;
		if(rageMode){
			rageNr++;
			// Rage lines cycle 1 to 7 and normal comments cycle 1 to 5, each wrapping back to 1.
			if(rageNr > 7) rageNr = 1;
			PlayVoice(inSisterNr, "Sister" + inSisterNr + "Rage" + rageNr, 1, true);
		} else {
			commentNr++;
			if(commentNr > 5) commentNr = 1;		
			PlayVoice(inSisterNr, "Sister" + inSisterNr + "Comment" + commentNr, 1, true);
		}
	}
	

	/******************************************
	 * 
	 * 
	 * 
	 * 
	 * Frame Event
	 * 
	 * 
	 * 
	 * 
	 * ******************************************/
	
	public override bool FrameEvent(){
		
		// Time is raised before any status handler runs, so the first frame after a reset sees
		// time == 1.
		time++; //Time goes up
		
		enemySister1.FrameEvent();
		enemySister2.FrameEvent();
		
		// In stage 0, each pool advances on half the shared health, then the remaining scores are
		// pooled and split; an odd total of 501 gives 250 to sister 1 and 251 to sister 2.
		if(stageNr == 0) {
			enemySister1.score.FrameEvent(health/2);
			enemySister2.score.FrameEvent(health/2);
			int totalScore = enemySister1.score.remainingScore + enemySister2.score.remainingScore;
			enemySister1.score.remainingScore = totalScore / 2;
			enemySister2.score.remainingScore = totalScore - enemySister1.score.remainingScore;
		} else {
			enemySister1.score.FrameEvent(health);
			enemySister2.score.FrameEvent(health);
		}
		
		// Traps tick every frame whatever the status is.
		traps.DoFrameEvent();
		
		if(stageNr > 1) {
			CheckPlayerTopPlatform();
		}
		
		// Only one status handler runs per frame, and a status change takes effect on the next
		// frame.
		if(status == PLAY){
			DoPlay();
		}
		else if(status == "startPlay"){
			DoStartPlay();
		}
		else if(status == "waitEntrance"){
			DoWaitEntrance();
		}
		else if(status == "intro"){
			DoIntro();
		}
		// The voice is re-panned every frame so it follows the speaking sister as she moves.
		PanVoice();
		return isOK;
	}
	
	private void CheckPlayerTopPlatform(){
		
	}
	
	private void DoPlay(){
		
		//Health
		if(time % 2 == 0 && enemySister1.status != "dead"){
			y = enemySister1.y;
			x = enemySister1.x;
		} else if (enemySister2.status != "dead") {
			y = enemySister2.y;
			x = enemySister2.x;
		}
		
		enemyHealthbar.BossFrameEvent();
		
	}
	
	public bool IsLastDying(EnemySister inSister) {
		// Returns true when the other sister is no longer in "play", meaning this was the last one
		// standing. Otherwise it enrages the survivor and returns false; in both cases rage
		// comments are switched on.
		rageMode = true;
		if(enemySister1 != inSister){
			if(enemySister1.status != PLAY) return true; 
			enemySister1.StartRage();
		} else {
			if(enemySister2.status != PLAY) return true;	
			enemySister2.StartRage();
		}
		return false;
	}

	public void StartTraps(EnemySister inLastSister) {
		// Stores the surviving sister for the trap object to use, then starts the traps.
		lastSister = inLastSister;
		traps.StartTraps();
	}
	
	private void DoStartPlay(){
		// Runs once, on the first frame after the reset. The sisters start 60 and 90 frames later,
		// so their first moves are staggered.
		if(time == 1){
			
			os.EventCallPlayObjects("thunderstop");
			
			//Start characters
			enemySister1.StartPlayWait(1*60);
			enemySister2.StartPlayWait(90);
			status = PLAY;
			
		}
	}
	
	/******************************************
	 * 
	 * 
	 * 
	 * 
	 * Misc methods
	 * 
	 * 
	 * 
	 * 
	 * ******************************************/
	
	//Clean garbage when level is done
	public override void Kill(){
		// Clean garbage when level is done
		os.RemoveCanBeHurt(this);
		
		if(traps != null) {
			traps.Kill();
			traps = null;
		}
		
		//Special
		if(hiddenRect != Rect.zero){
			os.RemoveHiddenAreaX(hiddenRect);
			hiddenRect = Rect.zero;
			hitRect = Rect.zero;
		}
		
		//Camera
		easeX = null;
		easeY = null;
		
		//Bounty nameplate
		if(bountyName != null) {
			bountyName.Kill();
			bountyName = null;
		}
		
		if(enemyHealthbar != null) {
			enemyHealthbar.Kill();
			enemyHealthbar = null;
		}
		
		if(voice != null){
			snd.ReturnEnemyLoop(voice, true);
			voice = null;
		}
		
		// The sisters are always set and cleared together, so checking one covers both.
		if(enemySister1 != null){
			enemySister1.Kill();
			enemySister2.Kill();
			enemySister1 = null;
			enemySister2 = null;
		}
		
		lastSister = null;
		
		if(audiosource != null){
			snd.ReturnEnemyLoop(audiosource, true);
			audiosource = null;
		}
	}
	
	/******************************************
	 * 
	 * 
	 * 
	 * 
	 * Intro stuff
	 * 
	 * 
	 * 
	 * 
	 * ******************************************/

	protected virtual void DoIntro() {
		// Music fades linearly over 120 frames, so at time 60 the volume is 0.5.
		if(introStatus == "fadeOut"){
			
			if(time == 1) IntroStart();
			if(time < 120) snd.SetMusicVolume(1 - (time / 120.0f));
			
			if(time == 120){
				// The target is clamped to the level's right edge. The ease starts 30*myRes left
				// and 60 pixels below the target and ends 30 pixels below it, over 200 frames.
				float newCamX = Mathf.Min((int)(x * myRes - gfx.screenWidth / 2), gfx.levelWidth * myRes - gfx.screenWidth);
				float newCamY = y - 48.0f - os.camHeight / 2;
				easeX.Start(newCamX - 30 * myRes, (int)newCamX, 200);
				easeY.Start(newCamY + 60, (int)newCamY + 30, 200);
				
				os.CheckStartDeadSecondPlayer();
				os.CheckpointFullHealth();
				
				//Move the character to the side
				if(os.playerOnA) {
					os.player.MoveToPoint(GetX()+10, GetY(), GetDir());
					os.player.gameStatus = Player.PLAY;
				}
				if(os.playerOnB) {
					os.playerB.MoveToPoint(GetX()-10, GetY(), GetDir());
					os.playerB.gameStatus = Player.PLAY;
				}
				// The game pauses here and is unpaused at frame 500 + extraIntroTime.
				os.PauseGame(this as GeneralObject, false);
				main.GetBlackbars().ShowBars();
				
				AddStartWall();
				
				os.SetCheckpoint(checkpointId, true, true);
				
				//Fade out
				main.GetFade().FadeOut(null, 120);
				
				introStatus = "moveIn";
				time = 0;
				
				// The first eased camera step is applied on the same frame the ease starts.
				os.camX = easeX.FrameEvent();
				os.camY = easeY.FrameEvent();
			}
		} else if(introStatus == "moveIn"){
			
			os.camX = easeX.FrameEvent();
			os.camY = easeY.FrameEvent();
			
			// After 140 frames the bounty intro music starts on the audiosource fetched in
			// IntroStart.
			if (time >= 140) {
				IntroStartBountyFound(main.gameData.GetAreaNr() + 1);
				introStatus = "bountyFound";
				time = 0;
			}
			
		} else if(introStatus == "bountyFound"){
			
			os.camX = easeX.FrameEvent();
			os.camY = easeY.FrameEvent();
			
			// Waits until the intro music has played for one second before showing the message.
			if(audiosource.time >= 1.0f) {
				os.showMessage.Show("BountyFound", 0);
				introStatus = "startBountyMusic";
				time = 0;
			}
			
		} else if(introStatus == "startBountyMusic"){
			
			if(time == 29)  {
				snd.PlayMenuSound("BountyFound", 1f);
				
			}
			if(time == 120) {
				bountyName.StartMessage();
			}
			if(time == 180) {
				enemyHealthbar.Show(0, x, y - healthbarY, false);
				enemyHealthbar.SetAlpha(0);
			}
			// Alpha rises from 0.1 to 1.0 over frames 181 to 190. The bar then fills every 4
			// frames from 190 to 270, so frame 230 sets 0.5.
			if(time > 180 && time < 180 + 11) enemyHealthbar.SetAlpha((time-180) / 10.0f);
			if(time == 180 + 11) {
				snd.PlayGameSound("HealthBoost", 0, 1f);
			}
			if(time > 180 + 10 && time < 180 + 10 + 80 + 1 && (time-190) % 4 == 0) enemyHealthbar.SetPart((time-190)/(80.0f), 25);
			
			//Update healthbarxy
			bountyName.FrameEvent();
			enemyHealthbar.BossFrameEvent();
			if(time == 310){
				PlayVoice(0, "IntroSisters", 1f, true, main.gameText.GetSubtitle("bounty4-1"));
			}
			if(time == 470 + extraIntroTime){
				main.GetBlackbars().FadeOut(null, 30);
				if(main.gameData.gameMode == GameMode.Arcade && os.TwoActivePlayers())
					bountyName.StartFadeOut();
			}
			if(time == 500 + extraIntroTime){

				os.UnPauseGame();

				// After unpausing, the camera eases over 80 frames to the gameplay position, and
				// the end point is refreshed every later frame.
				camPos = GetCamPos(true);
				smoothCamPos = camPos;
				easeX.Start((int)os.camX, (int)camPos.x, 80);
				easeY.Start((int)os.camY, (int)camPos.y, 80);
			}
			if(time > 500 + extraIntroTime) {
				camPos = GetCamPos(true);
				easeX.UpdateEndValue(camPos.x);
				easeY.UpdateEndValue(camPos.y);
				os.camX = easeX.FrameEvent();
				os.camY = easeY.FrameEvent();
			}
			// The intro counts as done once the music reaches 9 seconds, or has stopped after
			// frame 400. The bounty loop then starts and the intro source is handed back.
			if(introDone == false && (audiosource.time >= 9.0f || (time > 400 && !audiosource.isPlaying))){
				introDone = true;
				snd.StartBountyMusic();
				snd.ReturnEnemyLoop(audiosource, true);
				audiosource = null;
			}
			// Play begins only when both the timer has passed and the music handoff is done.
			if(time > 580 + extraIntroTime) {
				if(introDone){
					os.objectMoveCam = controlCam;
					status = "startPlay";
					time = 0;
					appear = false;
					enemySister1.emoticon.SetPortrait("Sister1", 2);
					enemySister2.emoticon.SetPortrait("Sister2", 2);
				}
			}
		}
	}
	
	//Start intro
	protected void IntroStart() {
		// The audio source is fetched here and used again by IntroStartBountyFound and the later
		// intro checks.
		audiosource = snd.GetEnemyAudioSource();
		
		if(os.playerOnA) os.player.gameStatus = "tobounty";
		if(os.playerOnB) os.playerB.gameStatus = "tobounty";
		os.objectMoveCam = true;
		
		toCamX = os.camX;
		toCamY = os.camY;
		//Ease
		easeX.Start((int)os.camX, Mathf.Min((int)(x * myRes - gfx.screenWidth / 2), gfx.levelWidth * myRes - gfx.screenWidth), 50 );
		easeY.Start((int)os.camY, (int)(y - 48.0f - os.camHeight / 2), 50);
		
	}
	
	//Move in camera
	protected void IntroMoveInCamera() {
		// Slows the music linearly with time: at time 25 the speed is 0.5.
		snd.SetMusicSpeed(1.0f - time / 50.0f);
		
		os.camX = easeX.FrameEvent();
		os.camY = easeY.FrameEvent();
	}
	
	//Start Bounty found music
	protected void IntroStartBountyFound(int inVer) {
		// The guard makes the intro music start only once.
		if (introPlayed) return;
		introPlayed = true;
		snd.PreloadBountyMusic(inVer);
		AudioClip clip = Resources.Load<AudioClip>("Audio/Music/BountyArea" + inVer + "/BountyIntro");
		audiosource.clip = clip;
		audiosource.volume = snd.GetBaseMusicVolume();
		audiosource.Play();
	}
	
	private void AddStartWall(){
		// The wall is added only while hiddenRect is non-zero, which Kill uses to mark it as
		// removed.
		if(hiddenRect != Rect.zero) os.AddHiddenAreaX(hiddenRect);
	}
 	
	//Play voice
	public void PlayVoice(int inSource, string inAudio, float inVolume = 1.0f, bool showEmoji = true, GameText.Subtitle[] inSubtitles = null) {
		// The clip must be registered in snd.levelClips under this name. Emoticons last
		// clip.length*60 frames, and source 0 shows them on both sisters.
		AudioClip clip = snd.levelClips[inAudio];
		
		voice.clip = clip;
		voice.volume = inVolume;
		
		if(showEmoji) {
			if(inSource == 0 || inSource == 1) enemySister1.emoticon.Start("!", enemySister1.enemy.sprite, enemySister1.emoX, enemySister1.emoY, (int)(clip.length * 60), inSubtitles);
			if(inSource == 0 || inSource == 2) enemySister2.emoticon.Start("!", enemySister2.enemy.sprite, enemySister2.emoX, enemySister2.emoY, (int)(clip.length * 60), inSubtitles);
		} else {
			enemySister1.emoticon.Stop();
			enemySister2.emoticon.Stop();
		}
		
		voiceSource = inSource;
		PanVoice();
		// The cast applies to the length before the multiply, so a 2.7-second clip ducks music for
		// 2*60 = 120 frames.
		snd.DuckMusic((int)voice.clip.length * 60);
		voice.Play();
	}
	
	//Panning voice depending on position of the sister
	public void PanVoice() {
		if(voice.isPlaying == true){
			// Pan is the speaking sister's x minus the players' centre, divided by 150 and clamped
			// to ±0.5; 75 pixels to the right already gives 0.5.
			if(voiceSource == 0) voice.panStereo = 0.0f;
			else voice.panStereo = os.LimitVal((((voiceSource == 1 ? enemySister1.x : enemySister2.x) - os.GetPlayerCenterX()) / 150.0f), -0.5f, 0.5f);
		}
	}

	public void StopVoice() {
		if(voice != null) {
			voice.Stop();
		}
	}
	
	//ToCamPos
	protected virtual Vector2 GetCamPos(bool inInstant = false) {
		// Gameplay camera target; the intro uses it for the handoff from the cutscene camera.
		return os.GetCamValues(1);
	}
	
	/******************************************
	 * 
	 * 
	 * 
	 * 
	 * Saving
	 * 
	 * 
	 * 
	 * 
	 * ******************************************/
	
	//Start from checkpoint
	public override void StartFromCheckpoint(){
		
		//Start
		status = "startPlay";
		// A checkpoint restart skips waitEntrance and the intro and goes straight to startPlay.
		time = 0;
		
		//Stage 1
		AddStartWall();
		
		//Stage 2
		enemySister1.ActivateObject();
		enemySister2.ActivateObject();
		traps.ActivateObject();
		
		//UI
		os.RemoveContinue();
		snd.SetGameMusicVolume(1);
		
		os.InstantCamWalls();
		
		//Health
		enemyHealthbar.StartBossBar(false);

		//Name
		bountyName.SetBossPos(false);
		bountyName.StartMessageInstant();
		bountyName.SetBossPos(false);
		
		// The bar is set to full, since the sisters start again with their full HP.
		enemyHealthbar.SetHealth(1, false);
		enemySister1.emoticon.SetPortrait("Sister1", 2);
		enemySister2.emoticon.SetPortrait("Sister2", 2);
		
		main.mainMenu.canChangePlayers = true;
		os.timerActive = true;
		
		//fix for arcade second player join
		if(main.gameData.gameMode == GameMode.Arcade && os.TwoActivePlayers()){
			bountyName.SetAlpha(0);
		}
	}
	
	//Get player location
	public override float GetX(){
		return playerStartX;
	}

	public override float GetY(){
		return playerStartY;
	}
	
	//Event calling
	public override bool EventCall(string inVer, params float[] inVal){
		// p2added hides the nameplate. Sentry queries are passed to the traps as (x, y, integer
		// value) and return false once traps are gone.
		if(inVer == "p2added") {
			if(bountyName != null) {
				bountyName.SetAlpha(0);
			}
			return true;
		}

		if (inVer == "sentryaim" && traps != null) 
			return traps.CheckSentryAim(inVal[0], inVal[1], (int)inVal[2]);
		if (inVer == "sentryturn" && traps != null)
			return traps.CheckSentryTurn(inVal[0], inVal[1], (int)inVal[2]);
		
		return false;
	}

	public override void StopHuntMode() {
		// Stopping hunt mode only silences the trap sound.
		if(traps != null) {
			traps.StopTrapSound();
		}
	}
}
