/*
 * A boss that moves between eleven fixed floor positions, alternates shooting bursts with jumps,
 * takes cover, kicks at close range, does a spinning tornado attack and sends dragons across the
 * screen as its health falls. The constructor builds the sound, animation, position and jump-link
 * tables; FrameEvent then dispatches on status, and DoPlay on the playStatus string. Most
 * behaviour methods read the shared time counter, which state changes such as StartJump and
 * StartTornado reset. pathNr (the current position), jumpandshoot (shoot or jump next), jumpCount
 * (tornado after five moves) and stageNr (set in DoGetHurt, read by GoDragons) link the states
 * together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyYuudai : Enemy2
{
	/// <summary>
	/// Camera x that trails the boss; GetCamPos eases it toward x each frame and snaps it when
	/// asked to.
	/// </summary>
	private float lastX;
	private float smoothCamX;
	
	/// <summary>
	/// Index into positions and paths for where the boss now stands. It starts at 8, which no jump
	/// list leads back to, so the boss leaves 8 by its single down link to 2 and never lands there
	/// again.
	/// </summary>
	private int pathNr = 8;
	/// <summary>
	/// Frame count of a jump's flight, also used as the height of its arc. DoJump's landing frames
	/// (+8, +10) are measured from it.
	/// </summary>
	private float jumpLength = 50;
	/// <summary>
	/// Jump graph, one entry per position: same, up and down list the positions reachable on the
	/// same level, higher or lower.
	/// </summary>
	private JumpPath[] paths;
	private Vector2[] positions;
	private int[] covers;
	private Easing jumpEase;
	
	public EnemyYuudai(Main inMain)
	{
		SetEnemyVars(inMain, 7200, 256, "EnemyYuudai", null, false);
		SetHurtControl(64*2);
		SetIntroMoveIn(0, -100, 0, 0);
		
		extraIntroTime = 120;
		
		controlCam = true;
		
		//sounds
		snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip("Enemy_Autoshotgun", "Audio/Enemies/Enemies/Autoshotgun");
		for(int i=1; i<=11; i++)
		{
			// Comment and Attack clips are stored with the enemyVersion suffix, and StartDrawGun,
			// SayComment and DoCloseAttack add the same suffix when playing them; the Tornado
			// clips are not suffixed.
			snd.AddLevelClip("Comment" + i + enemyVersion, voiceAddress + "Comment" + i);
		}
		for(int i=1; i<=3; i++)
		{
			snd.AddLevelClip("Tornado" + i, voiceAddress + "Tornado" + i);
			snd.AddLevelClip("Attack" + i + enemyVersion, voiceAddress + "Attack" + i);
		}
		snd.AddLevelClip("TornadoLoadup", voiceAddress + "TornadoLoadup");
		snd.AddLevelClip("DragonLoop", voiceAddress + "DragonLoop");
		snd.AddLevelClip("Guns" + enemyVersion, voiceAddress + "Guns");
		
		SetEmoticonVars(0, -100 + 50, 200);
		
		SetPlayerStartPos(6744, 320 - 16, 1);
		
		SetHiddenRect(new Rect(6600, 0, 64, 512));
		SetEntranceRect(new Rect(6638, 0, 1000, 512));
		
		status = "waitEntrance";
		
		//Anim
		//intro
		emoPos[  0] = new Vector2(-1000, -1000);
		emoPos[  1] = new Vector2(-1000, -1000);
		emoPos[  2] = new Vector2(-1000, -1000);
		emoPos[  3] = new Vector2(-1000, -1000);
		emoPos[  4] = new Vector2(-1000, -1000);
		emoPos[  5] = new Vector2(-1000, -1000);
		//dustcircle
		emoPos[  6] = new Vector2(-4, -1*10 - 31);
		emoPos[  7] = new Vector2(-4, -1*10 - 31);
		emoPos[  8] = new Vector2(-4, -1*10 - 31);
		emoPos[  9] = new Vector2(-4, -1*10 - 31);
		emoPos[ 10] = new Vector2(-4, -1*10 - 23);
		emoPos[ 11] = new Vector2(-1, -1*10 - 15);
		//dustcircle disp
		emoPos[ 12] = new Vector2(-1, -1*10 - 14);
		emoPos[ 13] = new Vector2(-1, -1*10 - 14);
		emoPos[ 14] = new Vector2(-1, -1*10 - 14);
		emoPos[ 15] = new Vector2(-1, -1*10 - 15);
		emoPos[ 16] = new Vector2(-7, -1*10 - 26);
		//land
		//rockland
		emoPos[ 17] = new Vector2(-1000, -1000);
		emoPos[ 18] = new Vector2(-6, -1*10 - 31);
		emoPos[ 19] = new Vector2(-6, -1*10 - 31);
		emoPos[ 20] = new Vector2(-6, -1*10 - 31);
		emoPos[ 21] = new Vector2(-6, -1*10 - 31);
		//puffrising
		emoPos[ 22] = new Vector2(-1000, -1000);
		emoPos[ 23] = new Vector2(-1000, -1000);
		emoPos[ 24] = new Vector2(-1000, -1000);
		emoPos[ 25] = new Vector2(-1000, -1000);
		//cover
		emoPos[ 26] = new Vector2(0, -1*10 - 34);
		//closeattack
		emoPos[ 27] = new Vector2(-14, -1*10 - 29);
		emoPos[ 28] = new Vector2(-14, -1*10 - 29);
		emoPos[ 29] = new Vector2(-14, -1*10 - 29);
		//shootloop
		emoPos[ 30] = new Vector2(-1, -1*10 - 39);
		emoPos[ 31] = new Vector2(-1, -1*10 - 39);
		emoPos[ 32] = new Vector2(-1, -1*10 - 39);
		emoPos[ 33] = new Vector2(-1, -1*10 - 39);
		emoPos[ 34] = new Vector2(-11, -1*10 - 32);
		//dragon
		emoPos[ 35] = new Vector2(-2, -1*10 - 45);
		emoPos[ 36] = new Vector2(-1, -1*10 - 45);
		emoPos[ 37] = new Vector2(-1, -1*10 - 43);
		emoPos[ 38] = new Vector2(-1, -1*10 - 33);
		emoPos[ 39] = new Vector2(-1, -1*10 - 33);
		//idle
		emoPos[ 40] = new Vector2(0, -1*10 - 33);
		emoPos[ 41] = new Vector2(0, -1*10 - 33);
		emoPos[ 42] = new Vector2(0, -1*10 - 33);
		emoPos[ 43] = new Vector2(0, -1*10 - 33);
		emoPos[ 44] = new Vector2(0, -1*10 - 33);
		emoPos[ 45] = new Vector2(0, -1*10 - 33);
		emoPos[ 46] = new Vector2(0, -1*10 - 33);
		emoPos[ 47] = new Vector2(0, -1*10 - 33);
		emoPos[ 48] = new Vector2(0, -1*10 - 33);
		emoPos[ 49] = new Vector2(0, -1*10 - 33);
		emoPos[ 50] = new Vector2(0, -1*10 - 33);
		emoPos[ 51] = new Vector2(0, -1*10 - 33);
		//stand up
		emoPos[ 52] = new Vector2(-3, -1*10 - 33);
		
		
		// Each array is read as pairs of values. 910 and 911 match the codes that ControlFromAnim
		// turns into switches to introidle and jumploop.
		anims.Add("intro", new int[12]         {35,500, 36,10, 37,10, 38,10, 39,10,   910,1000});
		anims.Add("introidle", new int[16]     {40,10, 41,10, 42,10, 43,10, 44,10, 45,10, 46,10, 47,15});
		anims.Add("drawgun", new int[12]       {48,10, 49,10, 50,10, 51,10, 52,10,   900,1000});
		anims.Add("idle", new int[8]           {6,10, 7,10, 8,10, 9,10});
		anims.Add("jumpstart", new int[4]      {17,10,  911,1000});
		anims.Add("jumploop", new int[8]       {24,4, 25,4, 22,4, 23,4});
		anims.Add("land", new int[2]           {16,1000});//an empty frame for not switching to twoframes
		anims.Add("cover", new int[4]          {16,7,    26,1000});
		anims.Add("outcover", new int[4]       {16,7,  900,1000});
		anims.Add("closeattack", new int[10]   {3,7, 4,12, 5,26,   16,11,   900,1000});
		anims.Add("shoot", new int[12]         {18,3, 19,3,  6,3,   20,3, 21,3,  6,3});
		anims.Add("split", new int[6]          {16,10, 10,10, 11,1000});
		anims.Add("shoot2", new int[12]        {12,3, 13,3, 11,3, 14,3, 15,3, 11,3});
		anims.Add("fromsplit", new int[4]      {10,10,  16,1000});
		anims.Add("tornadostart", new int[4]   {16,7,  27,1000});
		anims.Add("tornadowait", new int[4]    {28,4, 29,4});
		anims.Add("tornadostart2", new int[2]  {3,1000});
		anims.Add("tornado", new int[8]        {30,2, 31,2, 32,2, 33,2});
		anims.Add("tornadoend", new int[4]     {5,10,   900,1000});
		
		//dying
		anims.Add("dying", new int[6]          {0,125, 1,20, 2,1000});

		
		
		SetAnim("intro", false);
		animate = true;
		SetDir(-1);
		
		enemy.SetPos(x, y);
		enemy.SetLayer("Enemies1");
		enemy.SetSortingOrder(20);
		
		//playPos
		positions = new Vector2[11];
		positions[0] = new Vector2(6834, 320 - 16);
		positions[1] = new Vector2(6959, 320 - 16);
		positions[2] = new Vector2(7091, 320 - 16);
		positions[3] = new Vector2(7240, 320 - 16);
		positions[4] = new Vector2(7346, 320 - 16);
		positions[5] = new Vector2(7438, 320 - 16);
		positions[6] = new Vector2(7604, 320 - 16);
		positions[7] = new Vector2(7124, 272 - 16);
		positions[8] = new Vector2(7200, 272 - 16);
		positions[9] = new Vector2(7278, 272 - 16);
		positions[10] = new Vector2(7678, 320 - 16);
		
		// Example: from position 3 the boss can walk to 2 or 4 on the same level or go up to 7 or
		// 9, and from 7 it can drop to 1, 2 or 3. Every entry has at least one link, so
		// MoveRandomNext's forced pass always finds a target.
		paths = new JumpPath[11];
		paths[0] = SetJumpPath(new int[] {1}, null, null);
		paths[1] = SetJumpPath(new int[] {0,2}, null, null);
		paths[2] = SetJumpPath(new int[] {1,3}, new int[] {7}, null);
		paths[3] = SetJumpPath(new int[] {2,4}, new int[] {7,9}, null);
		paths[4] = SetJumpPath(new int[] {3,5}, new int[] {9}, null);
		paths[5] = SetJumpPath(new int[] {4,6}, null, null);
		paths[6] = SetJumpPath(new int[] {5,10}, null, null);
		paths[7] = SetJumpPath(new int[] {9}, null, new int[] {1,2,3});
		paths[8] = SetJumpPath(null, null, new int[] {2});
		paths[9] = SetJumpPath(new int[] {7}, null, new int[] {3,4,5});
		paths[10] = SetJumpPath(new int[] {6}, null, null);
		
		// Idle wait lengths. StartIdle steps moveTimeNr before reading, so the first idle waits
		// 45, then 30, then 60, and so on.
		moveTimeArray = new int[3] { 60, 45, 30 };
		moveTimeNr = 0;
		moveTime = 60;
		
		// Positions where a landing can turn into cover; CheckStartCover checks these.
		covers = new int[4] { 1,5, 7, 9 };
		
		jumpEase = new Easing();
		
		//hit
		SetHitSize(10, 10, 40, 0, true);
		
		// dragonsLength is a field initializer, so it is already 12 when this loop runs. The pool
		// is reused in order by StartDragon, and i%2 alternates 0 and 1 across the slots.
		dragons = new EnemyDragon[dragonsLength];
		for(int i=0; i<dragonsLength; i++)
		{
			dragons[i] = new EnemyDragon(main, this, i, i%2);
		}
	}
	
	public override bool FrameEvent()
	{
		DoHurtControlFrameEvent();
		
		// time advances before dispatch, so a state that sets time = 0 first sees 1 on its next
		// frame.
		time++;
		
		CheckHitFlash();
		
		PanVoice();
		
		player = os.GetClosestPlayer(x, y);
		
		if(status == PLAY)
		{
			DoPlay();
			
			GoDragons();
		}
		else if(status == "startPlay")
		{
			DoStartPlay();
		}
		else if(status == "waitEntrance")
		{
			DoWaitEntrance();
		}
		else if(status == "intro")
		{
			DoIntro();
		}
		else if(status == "dying")
		{
			DoDying();
			
			GoDragons();
		}
		
		// The base FrameEvent runs after the state logic, whatever status was chosen.
		if(canBeHurt) CheckShot();
		
		return base.FrameEvent();
	}
	
	void DoStartPlay()
	{
		// Runs once: it snaps the camera with an instant GetCamPos, so play starts without a
		// camera glide.
		if(time == 1)
		{
			//xObjectMove
			os.objectMoveCam = true;
			
			camPos = GetCamPos(true);
			
			status = PLAY;
			playStatus = "waitfight";
			time = 0;
		}
		UpdateAnim();
	}
	
	void DoPlay()
	{
		if(playStatus == "idle") DoIdle();
		else if(playStatus == "jump") DoJump();
		else if(playStatus == "cover") DoCover();
		else if(playStatus == "outcover") DoOutCover();
		else if(playStatus == "shoot") DoShoot();
		else if(playStatus == "split") DoSplit();
		else if(playStatus == "fromsplit") DoFromSplit();
		else if(playStatus == "closeattack") DoCloseAttack();
		else if(playStatus == "tornado") DoTornado();
		else if(playStatus == "waitfight") DoWaitFight();
		else if(playStatus == "drawgun") DoDrawGun();
		
		DoMoveCam();
		enemy.SetPos(x, y);
		
		UpdateAnim();
		
		enemyHealthbar.BossFrameEvent();
		
		// No hitbox resizing before the fight proper starts.
		if(playStatus == "waitfight" || playStatus == "drawgun")
		{
			return;
		}
		
		// While split the third hit-size value drops from 40 to 24.
		if(split == true)
		{
			SetHitSize(10, 10, 24, 0, true);
		}
		else
		{
			SetHitSize(10, 10, 40, 0, true);
		}
	}
	
	/// <summary>
	/// Handles animation control codes: the end of the intro loops into introidle, and the end of
	/// jumpstart loops into jumploop.
	/// </summary>
	protected override void ControlFromAnim(int inNr)
	{
		if(inNr == 910)
		{
			SetAnim("introidle", false);
		}
		else if(inNr == 911)
		{
			SetAnim("jumploop", false);
		}
	}
	
	protected override void DoDying()
	{
		// Explodes and releases the whole dragon pool on the first dying frame.
		if(time == 1)
		{
			KillDragons(true);
		}
		
		base.DoDying();
	}
	
	void DoWaitFight()
	{
		// Horizontal distance only; the player's height is ignored.
		if(Mathf.Abs(player.locX - x) < 200)
		{
			StartDrawGun();
		}
	}
	
	void StartDrawGun()
	{
		SetAnimAndStatus("drawgun");
		
		PlayVoice("Guns" + enemyVersion);
	}
	
	void DoDrawGun()
	{
		// A 120-frame draw-gun pause before the first move.
		if(time >= 120)
		{
			MoveTowardsPlayer();
		}
	}
	
	protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
	{
		// A hit before the fight begins causes no damage; it only starts the draw-gun sequence
		// early.
		if(playStatus == "waitfight")
		{
			StartDrawGun();
			return false;
		}
		else
		{
			// Thresholds are tested after the base call applies damage. Below 80% and 70% one
			// flyby dragon crosses (first from the right, then from the left), below 60% stage 1
			// turns on dragon events, and below 50% the stage jumps straight to 3.
			bool inReturn = base.DoGetHurt(inVer, inVal);
			
			//dragon
			if(flyByDragons == 0 && health < startHealth*0.8f)
			{
				flyByDragons = 1;
				StartDragon(0, -1, 0, 1, "flyby");
			}
			else if(flyByDragons == 1 && health < startHealth*0.7f)
			{
				flyByDragons = 2;
				StartDragon(0, 1, 0, 1, "flyby");
			}
			if(stageNr == 0 && health < startHealth*0.60f)
			{
				stageNr = 1;
			}
			if(stageNr < 3 && health < startHealth*0.50f)
			{
				stageNr = 3;
				stayInCover = false;
			}
			if(stageNr > 0)
			{
				// Example: at 37.5% health GetDragonPart gives 0.5, so dragonSpeed = 4 - 1 = 3; at
				// or below 15% it is 4.
				dragonSpeed = 4 - GetDragonPart()*2;
			}
			
			// If this hit moved the status to dying, the looping dragon sound is released here.
			if(status == "dying" && dragonLoopOn == true)
			{
				snd.ReturnEnemyLoop(dragonLoop);
				dragonLoopOn = false;
			}
			
			return inReturn;
		}
	}
	
	protected override void ReactToShot(int[] inHurtArray) 
	{
		base.ReactToShot(inHurtArray);
		
		// Being hit in the middle of a standing burst makes the boss crouch into split, which
		// changes its muzzle offsets and hitbox.
		if(status == PLAY && playStatus == "shoot" && split == false)
		{
			StartSplit();
		}
	}
	
	void DoMoveCam()
	{
		camPos = GetCamPos();
		
		os.camX = camPos.x + os.camBoingX.FrameEvent();
		os.camY = camPos.y + os.camBoingY.FrameEvent();
	}
	
	protected override Vector2 GetCamPos(bool inInstant = false)
	{
		// lastX follows x through a limited smoothing step unless inInstant is set.
		lastX = inInstant ? x : os.LimitSmoothTo(myRes*3, lastX, x , 20f, 0.2f);
		
		camPos = os.GetCamValues(0, lastX, 380f, true, 0.4f, -1f);
		
		// A second smoothing pass is applied to the x that GetCamValues returns; y is used as is.
		smoothCamX = os.SmoothTo(smoothCamX, camPos.x, 8f, 0.2f);
		smoothCamPos.x = smoothCamX;
		smoothCamPos.y = camPos.y;
		
		// Instant mode overwrites both smoothed values, so later frames start from the current
		// target rather than an old one.
		if(inInstant == true)
		{
			lastX = x;
			smoothCamX = camPos.x;
			smoothCamPos = camPos;
		}
		
		return smoothCamPos;
	}
	
	public override void StartFromCheckpoint()
	{
		base.StartFromCheckpoint();
		// Resets the camera trail to the restart position and replays the intro animation.
		camPos = GetCamPos(true);
		SetAnim("intro", false);
	}
	
	public override void Kill()
	{
		//xObjectMove
		os.objectMoveCam = false;
		
		KillDragons();
		base.Kill();
	}
	
	
	//cover
	void DoCover()
	{
		// A close attack takes priority over every other cover rule.
		if(CheckCloseAttack(40, 26, -15))
		{
			InCover = false;
			SetAnimAndStatus("closeattack");
			return;
		}
		
		// After 90 frames in cover the boss jumps on, unless stayInCover holds it.
		if(time >= 90 && stayInCover == false)
		{
			InCover = false;
			MoveTowardsPlayer();
		}
		
		// Checked once every 60 frames (at 59, 119, ...): if the player is in sight within 180,
		// the boss leaves cover to shoot.
		if(time % 60 == 59 && stayInCover == false)
		{
			LookAtPlayer();
			if(PlayerInSight(false, 180) == true)
			{
				InCover = false;
				SetAnimAndStatus("outcover");
				return;
			}
		}
	}
	
	void DoOutCover()
	{
		LookAtPlayer();
		if(CheckCloseAttack(40, 26, -15))
		{
			InCover = false;
			SetAnimAndStatus("closeattack");
			return;
		}
		
		// After 40 frames of leaving cover, the boss starts a burst.
		if(time >= 40)
		{
			StartShoot();
			return;
		}
		
	}
	
	//jump positions
	void MoveTowardsPlayer()
	{
		// Every fifth call becomes a tornado instead of a jump, and the count restarts.
		jumpCount++;
		if(jumpCount > 4)
		{
			jumpCount = 0;
			StartTornado();
			return;
		}
		
		JumpPath curPath = paths[pathNr];
		
		int pathLength;
		List<int> pos = new List<int>();
		
		// The facing set here is what GoToPlayer filters on.
		LookAtPlayer();
		
		
		//jump upwards
		if(y > player.locY)
		{
			if(curPath.up != null)
			{
				pathLength = curPath.up.Length;
				for(int i=0; i<pathLength; i++)
				{
					if(GoToPlayer(curPath.up[i]) == true)
					{
						pos.Add(curPath.up[i]);
					}
				}
			}
		}
		//jump downwards
		else if(y < player.locY)
		{
			if(curPath.down != null)
			{
				pathLength = curPath.down.Length;
				for(int i=0; i<pathLength; i++)
				{
					if(GoToPlayer(curPath.down[i]) == true)
					{
						pos.Add(curPath.down[i]);
					}
				}
			}
		}
		//jump same
		else if(curPath.same != null)
		{
			pathLength = curPath.same.Length;
			for(int i=0; i<pathLength; i++)
			{
				if(GoToPlayer(curPath.same[i]) == true)
				{
					pos.Add(curPath.same[i]);
				}
			}
		}
		
		// Among the links on the player's level that lie ahead, one is picked at random; with
		// none, any forward link is tried instead.
		pathLength = pos.Count;
		
		if(pathLength > 0)
		{
			StartJump(pos[UnityEngine.Random.Range(0, pathLength)]);
		}
		//jump random
		else
		{
			MoveRandomNext(false);
		}
	}
	
	bool GoToPlayer(int inPos)
	{
		// Keeps only targets in the facing direction; a target at exactly x counts as lying to the
		// left.
		if(positions[inPos].x > x  &&  dir == 1)
		{
			return true;
		}
		else if(positions[inPos].x <= x  &&  dir == -1)
		{
			return true;
		}
		
		return false;
	}
	
	void MoveRandomNext(bool inForce = false)
	{
		// Gathers forward links from all three lists; with inForce every link is accepted.
		List<int> possible = new List<int>();
		
		JumpPath curPath = paths[pathNr];
		int pathLength;
		
		if(curPath.same != null)
		{
			pathLength = curPath.same.Length;
			for(int i=0; i<pathLength; i++)
			{
				if(inForce == true || GoToPlayer(curPath.same[i]) == true)
				{
					possible.Add(curPath.same[i]);
				}
			}
		}
		if(curPath.up != null)
		{
			pathLength = curPath.up.Length;
			for(int i=0; i<pathLength; i++)
			{
				if(inForce == true || GoToPlayer(curPath.up[i]) == true)
				{
					possible.Add(curPath.up[i]);
				}
			}
		}
		if(curPath.down != null)
		{
			pathLength = curPath.down.Length;
			for(int i=0; i<pathLength; i++)
			{
				if(inForce == true || GoToPlayer(curPath.down[i]) == true)
				{
					possible.Add(curPath.down[i]);
				}
			}
		}
		
		pathLength = possible.Count;
		
		// The forced retry recurses at most once, because every path entry has at least one link.
		if(pathLength == 0)
		{
			MoveRandomNext(true);
		}
		else
		{
			StartJump(possible[UnityEngine.Random.Range(0, pathLength)]);
		}
	}
	
	private int sideJump;
	private int jumpandshoot;
	
	void StartJump(int inPath)
	{
		// pathNr changes at take-off, so cover and side-jump checks on landing see the target
		// position.
		pathNr = inPath;
		playStatus = "jump";
		// The 20 negative frames are a crouch on the land frame before DoJump starts moving.
		time = -20;
		
		toX = positions[pathNr].x;
		toY = y;
		
		// Both speeds spread the whole distance over jumpLength frames. Example: from 7091 to
		// 7240, speedX = 149/50 = 2.98 per frame.
		speedX = (toX - x)/jumpLength;
		speedY = (positions[pathNr].y - y)/jumpLength;
		
		if(speedX > 0) SetDir(1);
		else SetDir(-1);
		SetAnim("land", false);
		
		jumpandshoot++;
		// Counts 1, 2, 3, 0 and repeats, so two of every four jumps allow shooting from idle and
		// the other two allow cover.
		if(jumpandshoot > 3)
		{
			jumpandshoot = 0;
		}
	}
	
	void DoJump()
	{
		if(time < 0) return;
		
		if(time == 0) SetAnim("jumpstart", false);
		
		if(time <= jumpLength/2)
		{
			// Height is a straight line from start y to target y plus an arc offset eased from 0
			// to -jumpLength over the first half and back over the second.
			y = toY + speedY*time + os.EaseOut(time, 0, -1*jumpLength, jumpLength/2);
		}
		else if(time <= jumpLength)
		{
			y = toY + speedY*time + os.EaseIn(time - (int)(jumpLength/2), -1*jumpLength, 0, jumpLength/2);
		}
		else
		{
			// After the landing snap, x keeps sliding with speed shrinking by 20% per frame.
			// Example: speedX 2 adds about 7 more units over frames 51–60.
			speedX = speedX*0.8f;
		}
		x = x + speedX;
		enemy.SetPos(x, y);
		
		if(time == jumpLength)
		{
			// Snaps exactly onto the target, removing drift from the float steps.
			x = toX;
			y = positions[pathNr].y;
			if(y == 256)
			{
				// Only the upper positions (y 256) use the Enemies2 layer.
				enemy.SetLayer("Enemies2");
			}
			else
			{
				enemy.SetLayer("Enemies1");
			}
			enemy.SetPos(x, y);
			SetAnim("land", false);
			os.AddLandEffect((int)(x - 1*10), (int)y, -1, true);
			// speedY is positive only when dropping from the upper level, so only those landings
			// shake the camera and play the landing sound.
			if(speedY > 0)
			{
				os.BounceCam(0, 5);
				snd.PlayLevelNoDuck("BountyLanding");
			}
			
			if(CheckCloseAttack(50, 30, -15))
			{
				LookAtPlayer();
				SetAnimAndStatus("closeattack");
				return;
			}
		}
		
		if(time == jumpLength + 8f)
		{
			os.AddLandEffect((int)(x + 1*10), (int)y, 1, true);
		}
		
		if(time == jumpLength + 10)
		{
			// At frame 60 the landing ends; time is reset before any follow-up state starts.
			time = 0;
			
			//after special cases to prevent endless loops
			if(pathNr == 7 || pathNr == 9)
			{
				// Counts landings on 7 or 9; from the third, if the player is past the other upper
				// platform and no lower than 256, the boss jumps straight across.
				sideJump++;
				if(sideJump > 2)
				{
					if(pathNr == 7)
					{
						if(player.locX > x  &&  player.locY <= 256)
						{
							sideJump = 0;
							StartJump(9);
							return;
						}
					}
					else if(pathNr == 9)
					{
						if(player.locX < x  &&  player.locY <= 256)
						{
							sideJump = 0;
							StartJump(7);
							return;
						}
					}
				}
			}
			else
			{
				// Any landing elsewhere clears the side-jump count.
				if(sideJump > 0)
				{
					sideJump = 0;
				}
			}
			
			//landed up, cover?
			if(CheckStartCover() == true)
			{
			}
			else
			{
				StartIdle();
			}
		}
	}
	
	private bool CheckStartCover()
	{
		// Cover is allowed only when jumpandshoot is 2 or 3, the same phase in which DoIdle
		// chooses to jump rather than shoot.
		if(jumpandshoot < 2)
		{
			return false;
		}
		if(Array.IndexOf(covers, pathNr) != -1)
		{
			LookAtPlayer();
			SetAnim("cover", false);
			playStatus = "cover";
			InCover = true;
			// Cover forces the Enemies2 layer whatever level the position is on.
			enemy.SetLayer("Enemies2");
			SayComment();
			return true;
		}
		
		return false;
	}
	
	void StartIdle()
	{
		SetAnimAndStatus("idle");
		
		// Advances the wait cycle 60/45/30, read through moveTimeNr % 3.
		moveTimeNr++;
		moveTime = moveTimeArray[moveTimeNr%3];
	}
	
	private int[] moveTimeArray;
	private int moveTimeNr;
	private int moveTime;
	private int jumpCount;
	private int shootCount;
	
	void DoIdle()
	{
		//xObjectMove retarget when playe moves behind
		if(time % 20 == 0)
		{
			// Re-faces the player every 20 frames.
			LookAtPlayer();
		}
		
		if(CheckCloseAttack(50, 30, -15))
		{
			LookAtPlayer();
			SetAnimAndStatus("closeattack");
			return;
		}
		
		if(time < 25) {}
		else if(time > moveTime && voice.IsPlaying() == false)
		{
			// Idle lasts at least 25 frames and longer than moveTime, and never ends while the
			// boss's own voice is still playing.
			if(jumpandshoot < 2)
			{
				StartShoot();
			}
			else
			{
				MoveTowardsPlayer();
			}
		}
	}
	
	private int commentNr;
	private float commentTime;
	
	void SayComment()
	{
		// A comment plays at most once every 10 seconds of game time and not over the player's
		// voice; numbers cycle 1 to 11.
		if(Time.time < commentTime + 10  ||  snd.PlayerVoiceIsPlaying() == true)
		{
			return;
		}
		
		if(voice.IsPlaying() == false)
		{
			commentNr++;
			if(commentNr > 11)
			{
				commentNr = 1;
			}
			PlayVoice("Comment" + commentNr + enemyVersion);
			commentTime = Time.time;
		}
	}
	
	void StartSplit()
	{
		LookAtPlayer();
		SetAnimAndStatus("split");
		split = true;
	}
	
	/// <summary>
	/// Set by StartSplit and cleared when a burst ends in fromsplit; it changes Shoot's offsets,
	/// the shoot animation and the hitbox.
	/// </summary>
	private bool split;
	void DoSplit()
	{
		if(time >= 30)
		{
			StartShoot();
		}
	}
	
	void DoFromSplit()
	{
		if(time >= 20)
		{
			MoveTowardsPlayer();
		}
	}
	
	private int shootLength;
	void StartShoot()
	{
		// Each shot cycle lasts 8 frames, and DoShoot fires again at frame 8.
		shootLength = 8;
		
		LookAtPlayer();
		SetAnimAndStatus("shoot");
		
		if(split == true)
		{
			SetAnim("shoot2", false);
		}
		
		Shoot(dir);
	}
	
	void DoShoot()
	{
		if(CheckCloseAttack(50, 30, -15))
		{
			SetAnimAndStatus("closeattack");
			return;
		}
		
		if(time < shootLength)
		{
			if(time%(shootLength*2+2) == 0)
			{
				LookAtPlayer();
				Shoot(dir);
			}
			if(time%(shootLength*2+2) == 9)
			{
				Shoot(dir, 4, 4);
			}
		}
		
		if(time == shootLength)
		{
			// && binds before ||, so a burst runs at least 4 cycles and up to 8 while the player
			// is in sight and not in cover.
			shootCount++;
			
			LookAtPlayer();
			//get back on player
			if(shootCount < 8 && PlayerInSight(false, 180) == true && player.PlayerInCover() == false
				||
				shootCount < 4  )
			{
				Shoot(dir);
				
				time = 0;
				return;
			}
			else
			{
				// A split burst ends by standing up first; fromsplit then jumps after 20 frames.
				if(split == true)
				{
					split = false;
					SetAnimAndStatus("fromsplit");
					return;
				}
				
				shootCount = 0;
				
				SetAnim("idle", false);
			}
		}
		
		// A normal burst ends with 30 idle frames, then a move.
		if(time >= shootLength + 30)
		{
			MoveTowardsPlayer();
		}
	}
	
	void Shoot(int inDir, int inX = 0, int inY = 0, bool inPlaySound = true)
	{
		if(split == true)
		{
			// Split moves the muzzle 9 further forward, flips the given y offset and lowers it by
			// 14.
			inX = inX + 9;
			inY = -inY + 2 + 12;
		}
		
		if(inPlaySound)
		{
			snd.PlayLevelGameSound("Enemy_Autoshotgun", x - os.GetPlayerCenterX());
		}
		
		// Ejects a shell with slightly random backward and upward speeds.
		os.flyingObjects.StartShell(5, x + (6 + inX)*inDir, y - 28 + inY, (-1.5f - UnityEngine.Random.value*1)*inDir, -2.5f - UnityEngine.Random.value*1);
		
		float tX = 10*inDir;
		float tY = 0;
		
		inX = inX + 10;
		inY = inY + 5;
		
		// Three pellets with vertical speeds -0.5, 0 and +0.5 give a narrow spread. Example:
		// unsplit with no offsets, they start at x + 10*dir, y - 23.
		os.AddEnemyBullet(1, x + inX*inDir, y-28 + inY, tX, tY-0.5f,  inDir, 1001);
		os.AddEnemyBullet(1, x + inX*inDir, y-28 + inY, tX, tY,  inDir, 1001);
		os.AddEnemyBullet(1, x + inX*inDir, y-28 + inY, tX, tY+0.5f,  inDir, 1001);
		
		os.effects.AddEffect("shotgunfire", 2, x + (1 + inX)*inDir, y - 28 + inY, 0, 0, inDir);
		
		//hurt
		os.AddEnemyBullet(24, x + (inX+48)*inDir, y-27 + inY, tX, tY+0f,  inDir, 10000, -1, true, 1, true);
	}
	
	
	private int attackNr;
	
	void DoCloseAttack()
	{
		//sound
		if(time == 1)
		{
			// The attack voice cycles through clips 1 to 3.
			attackNr++;
			if(attackNr > 3)
			{
				attackNr = 1;
			}
			PlayVoice("Attack" + attackNr + enemyVersion, false);
			
			//sound
			snd.PlayGameSound("Swoosh", x - os.GetPlayerCenterX());
		}
		
		//hit
		if(time == 10)
		{
			// Damage lands only at frame 10 and only if the player is still in range then.
			if(CheckCloseAttack(50, 30, -15))
			{
				LookAtPlayer();
				//do hit
				os.DoBeHurt(new Hurt.Melee("kick", player.locX - enemy.direction*10, player.locY - 20, 2, -2));
			}
		}
		
		// After 60 frames the boss returns to idle, or to cover if stayInCover is set and the
		// position allows it.
		if(time > 60)
		{
			if(stayInCover == true)
			{
				if(CheckStartCover() == true)
				{
					return;
				}
			}
			StartIdle();
		}
	}
	
	public bool DoingTornado()
	{
		if(playStatus == "tornado")
		{
			return true;
		}
		
		return false;
	}
	
	private int tornadoNr;
	
	void StartTornado()
	{
		LookAtPlayer();
		// On position 7 the boss is turned right and on 9 or 10 turned left, so the 200-unit dash
		// heads over the platform.
		if(pathNr == 7  &&  dir == -1)
		{
			SetDir(1);
		}
		else if(pathNr >= 9  &&  dir == 1)
		{
			SetDir(-1);
		}
		
		SetAnim("tornadostart", false);
		playStatus = "tornado";
		time = 0;
		
		// Prepares a 200-unit dash in the facing direction over 90 frames; x only starts following
		// it after frame 120.
		easeX.Start(x, (int)x + 20*10*dir, 90);
		
		if(voice.IsPlaying() == false) PlayVoice("TornadoLoadup", false);
	}

	void DoTornado()
	{
		// Frames 121–329: x follows easeX, which is restarted at 210 to carry the boss back 200
		// units.
		if(time > 120  &&  time < 330)
		{
			x = easeX.FrameEvent();
			
			if(time == 210)
			{
				easeX.Start(x, (int)x - 20*10*dir, 120);
			}
			
			if(time == 220)
			{
				tornadoNr++;
				if(tornadoNr > 3)
				{
					tornadoNr = 1;
				}
				PlayVoice("Tornado" + tornadoNr, false);
			}
			
			// Every 8 frames it fires both ways; only the right-facing shot plays the shotgun
			// sound.
			if(time%8 == 0)
			{
				Shoot(1, 15, -5);
				Shoot(-1, 15, -5, false);
			}
		}
		else
		{
			// Outside the moving window the timeline only switches animations: wait at 14, wind-up
			// at 115, spin at 120, finish at 330, idle from 335.
			if(time == 14)
			{
				SetAnim("tornadowait", false);
			}
			else if(time == 115)
			{
				SetAnim("tornadostart2", false);
			}
			else if(time == 120)
			{
				SetAnim("tornado", false);
			}
			else if(time == 330)
			{
				SetAnim("tornadoend", false);
			}
			else if(time >= 335)
			{
				StartIdle();
			}
		}
	}
	
	//start jump positions
	private JumpPath SetJumpPath(int[] inSame, int[] inUp, int[] inDown)
	{
		var path = new JumpPath();
		path.same = inSame;
		path.up = inUp;
		path.down = inDown;
		return path;
	}
	
	
	//helper
	protected float GetDragonPart()
	{
		float startPart = startHealth * 0.6f;
		float endPart   = startHealth * 0.15f;
		// Maps health from 60% of startHealth (1) down to 15% (0), clamped. Example: 37.5% gives
		// (0.375-0.15)/0.45 = 0.5.
		return Mathf.Clamp((health - endPart)/(startPart - endPart), 0, 1);
	}
	
	
	
	//dragons
	private EnemyDragon[] dragons;
	/// <summary>
	/// 0 means no dragon events, 1 and 2 are set by damage or by StartDragon, and 3 by damage below
	/// 50%; any value above 0 enables GoDragons' timer.
	/// </summary>
	public int stageNr;
	private AudioSource dragonLoop;
	private bool dragonLoopOn;
	private int flyByDragons;
	private bool stayInCover;
	private int dragonStartNr;
	private int dragonEventTime;
	private int dragonEventNr;
	private int dragonsLength = 12;
	private int dragonNr = -1;
	private float dragonSpeed = 2f;
	
	void StartDragon(int inToY, int inDir, int inDiffX = 0, float inSpeed = 1, string inVer = "enter")
	{
		dragonNr++;
		// The pool is a ring: the thirteenth start reuses slot 0, whatever that dragon is doing.
		if(dragonNr >= dragonsLength) dragonNr = 0;
		
		float inStartX;
		float inStartY;
		// Dragons moving right start 40 units left of the view, and others 40 units past its right
		// edge; inDiffX pushes them further out.
		if(inDir == 1)
		{
			inStartX = (os.camX/myRes - 40) - inDiffX;
		}
		else
		{
			inStartX = (os.camX/myRes + os.camWidth + 40) + inDiffX;
		}
		if(inVer == "enter")
		{
			inStartY = inToY - 90 + (int)(os.GetRandomNumber()*10);
			dragonStartNr++;
			// Every eighth entering dragon moves stage 1 to stage 2.
			if(dragonStartNr >= 8)
			{
				dragonStartNr = 0;
				if(stageNr == 1)
				{
					stageNr = 2;
					stayInCover = false;
				}
			}
		}
		else
		{
			inStartY = 150;
		}
		
		dragons[dragonNr].Start(inStartX, inStartY, inToY, inDir, inVer, dragonSpeed*inSpeed);
		
		// The loop sound starts with the first dragon and stays on until KillDragons or death
		// releases it.
		if(dragonLoopOn == false)
		{
			dragonLoop = snd.StartEnemyLoop("DragonLoop", 0f, "level");
			dragonLoopOn = true;
		}
	}
	
	void StartDragonEvent()
	{
		// Events cycle through four patterns: single dragons from left and right, then pairs from
		// both sides with the second offset by 60.
		switch(dragonEventNr)
		{
			case 0:
				StartDragon(280, 1);
				break;
			case 1:
				StartDragon(232, -1);
				break;
			case 2:
				StartDragon(280, 1, 60);
				StartDragon(232, -1);
				break;
			case 3:
				StartDragon(280, -1, 60);
				StartDragon(232, 1);
				break;
		}
		
		dragonEventNr++;
		if(dragonEventNr >= 4) dragonEventNr = 0;
		
		dragonEventTime = 0;
	}
	
	void GoDragons()
	{
		if(stageNr > 0)
		{
			// The timer grows by the rounded-up dragonSpeed, so events come every 1300/2 = 650
			// frames at speed 2 and 1300/4 = 325 at speed 4.
			dragonEventTime = dragonEventTime + Mathf.CeilToInt(dragonSpeed);
			if(dragonEventTime >= 20*65  &&  health > 0)
			{
				StartDragonEvent();
			}
		}
		
		if(dragonLoopOn == true)
		{
			float tDist = 100*10;
			float tVal;
			float tPlayerX = os.GetPlayerCenterX();
			float nearestX = tPlayerX;
			// Dragons are updated only while the loop sound is on. The sound is panned and scaled
			// by the active dragon nearest to the player in x, within 1000.
			for(int i=0; i<dragonsLength; i++)
			{
				if(dragons[i].FrameEvent() == true)
				{
					tVal = Mathf.Abs(tPlayerX - dragons[i].x);
					if(tVal < tDist)
					{
						tDist = tVal;
						nearestX = dragons[i].x;
					}
				}
			}
			
			// If no dragon is active, nearestX stays at the player, so pan is 0 and volume is
			// computed from a distance of 1000.
			dragonLoop.panStereo = (nearestX-tPlayerX)/150;
			dragonLoop.volume = snd.GetDistanceVolume(tDist, 250, 1, 0);
		}
	}
	
	void KillDragons(bool inExplode = false)
	{
		if(dragonLoopOn == true)
		{
			snd.ReturnEnemyLoop(dragonLoop);
			dragonLoopOn = false;
		}
		if(dragons != null)
		{
			for(int i=0; i<dragonsLength; i++)
			{
				if(inExplode == true)
				{
					dragons[i].InstantExplode();
				}
				dragons[i].Kill();
			}
			// Clearing the array makes later calls skip the pool.
			dragons = null;
		}
	}
}
