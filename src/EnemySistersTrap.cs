/*
 * Runs a timed trap sequence for the sisters fight: after a short start delay it fires arrows from
 * a wall, then switches to launching slicer dolls while counting rounds and telling the last
 * sister when to resume. DoFrameEvent picks the phase routine from the status string, then always
 * advances every arrow and doll so that projectiles already in flight finish even after the phase
 * changes. Arrows and dolls come from fixed pools that are reused round-robin. Two looping trap
 * sounds fade in through their own small status machines. The class also meters out medkit drops
 * based on how much health the players are missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySistersTrap : GeneralObject
{
	private Effects effects;
	private EnemySisters enemySisters;
	
	/// <summary>
	/// Row index per arrow shot (0..2). The spawn y is 277 + row * 64, so the rows are 277, 341 and
	/// 405.
	/// </summary>
	private int[] arrowPosY = new int[] {0, 1, 2, 0, 2, 1, 2};
	private string status;
	private int time;
	private SpriteObject[] arrows;
	private int arrowLength;
	private int arrowNr;
	private int arrowTime;
	private int arrowPosNr;
	private Sprite[] frames;
	
	private string loopTrapMoveStatus = "idle";
	private int loopTrapMoveTime;
	private AudioSource loopTrapMove;
	private string loopTrapSpinStatus = "idle";
	private int loopTrapSpinTime;
	private AudioSource loopTrapSpin;
	
	private int dollNr = -1;
	private EnemySlicerDoll[] dolls;
	private bool runStage;
	/// <summary>
	/// Pairs of (x offset, y) per doll slot: slot i reads entries 2i and 2i+1. For example, slot 1
	/// starts at x 606 + 6944 + 352 with y 416.
	/// </summary>
	private int[] dollPos = new int[] {112, 1216 - 864, 1200 - 864, 1280 - 864, 112, 1280 - 864, 1200 - 864, 1216 - 864};
	private int dollLength;
	private int dollTime;
	private int rounds;
	private bool canBeHurt;
	/// <summary>
	/// Countdown in GetHealthPickup calls. It starts at 0, so the first call already checks for a
	/// drop.
	/// </summary>
	private int nextHealthDrop;
	private int droppedHealth;
	private List<Pickup> activeHealth = new List<Pickup>();
	
	public EnemySistersTrap(Main inMain, EnemySisters inSisters)
	{
		main = inMain;
		os = main.game;
		gfx = main.gfx;
		snd = main.snd;
		effects = os.effects;
		enemySisters = inSisters;
		frames = gfx.GetLevelGfx("Enemies/EnemySister2");
		
		arrowLength = 4;
		arrows = new SpriteObject[arrowLength];
		for(int i = 0; i < arrowLength; i++)
			arrows[i] = new SpriteObject(main, "arrow");
		
		string f = "Audio/Voices/EnemySisters/Traps/";
		snd.AddLevelClip("ArrowAppear", f + "ArrowAppear");
		snd.AddLevelClip("ArrowHit", f + "ArrowHit");
		snd.AddLevelClip("ArrowShot", f + "ArrowShot");
		snd.AddLevelClip("ArrowWallHit", f + "ArrowWallHit");
		snd.AddLevelClip("TrapMove", f + "TrapMove");
		snd.AddLevelClip("TrapSpinLoop", f + "TrapSpinLoop");
		snd.AddLevelClip("Butterfly_attack", "Audio/Enemies/Enemies/Butterfly_attack");
		
		arrowTime = 0;
		dollLength = 4;
		dolls = new EnemySlicerDoll[dollLength];
		for(int i = 0; i < dollLength; i++)
			dolls[i] = new EnemySlicerDoll(main, frames, this);
		
		status = "idle";
	}
	
	public override void ActivateObject()
	{
		SetCanBeHurt(true);
	}
	
	/// <summary>
	/// Returns early when nothing changes, so the object is never added to or removed from the
	/// game's hurt and aim lists twice.
	/// </summary>
	protected void SetCanBeHurt(bool inVal)
	{
		if(inVal == canBeHurt)
			return;
		
		canBeHurt = inVal;
		if(canBeHurt)
		{
			os.AddCanBeHurt(this);
			os.AddAimObject(this);
		}
		else
		{
			os.RemoveCanBeHurt(this);
			os.RemoveAimObject(this);
		}
	}
	
	public void StartTraps()
	{
		rounds = 0;
		status = "start";
		time = 0;
	}
	
	public void StartArrows()
	{
		status = "arrows";
		// At 70, the first arrow comes 10 frames later instead of the 80 that DoArrows waits
		// otherwise.
		arrowTime = 70;
	}
	
	public override void DoFrameEvent()
	{
		if(status == "arrows")
			DoArrows();
		else if(status == "dolls")
			DoDolls();
		else if(status == "start")
			DoStart();
		
		// These run outside the status checks, so arrows and dolls keep moving during every phase,
		// including idle.
		GoArrows();
		GoDolls();
	}
	
	private void DoStart()
	{
		time++;
		if(time >= 10)
		{
			status = "arrows";
			time = 0;
		}
	}
	
	public void SistersKilled()
	{
		TrapSoundEvent("StopMove");
		StopLoopTrapSpin();
		status = "idle";
	}
	
	private void DoArrows()
	{
		arrowTime++;
		// One arrow every 80 frames. After six shots, or on any shot once two doll rounds have
		// passed, the sequence moves to the doll phase.
		if(arrowTime == 80)
		{
			StartArrow();
			
			arrowPosNr++;
			arrowTime = 0;
			if(arrowPosNr >= 6 || rounds >= 2)
			{
				if(arrowPosNr >= 6)
					arrowPosNr = 0;
				
				StartDoll();
				status = "dolls";
				time = 0;
				// Resetting to row 0 means the single arrow fired during the doll phase always
				// uses arrowPosY[0].
				arrowPosNr = 0;
				if(rounds >= 2)
					enemySisters.lastSister.StartAfterTraps();
			}
		}
	}
	
	private void StartArrow()
	{
		// The pool index wraps round-robin, so a fifth arrow reuses the oldest slot even if that
		// arrow is still flying.
		arrows[arrowNr].time = 0;
		arrows[arrowNr].status = "start";
		arrows[arrowNr].SetSprite(frames[55]);
		arrows[arrowNr].SetActive(true);
		arrows[arrowNr].SetPos(1028 + 6944, 277 + arrowPosY[arrowPosNr] * 64);
		snd.PlayLevelGameSound("ArrowAppear", 250, 1);
		
		arrowNr++;
		if(arrowNr >= arrowLength)
			arrowNr = 0;
	}
	
	private void GoArrows()
	{
		for(int i = 0; i < arrowLength; i++)
		{
			if(arrows[i].isActive == false)
				continue;
			
			arrows[i].time++;
			int t = arrows[i].time;
			switch(arrows[i].status)
			{
				case "start":
					if(t == 5)
						arrows[i].SetSprite(frames[56]);
					else if(t == 10)
						arrows[i].SetSprite(frames[57]);
					else if(t == 15)
						arrows[i].SetSprite(frames[58]);
					else if(t == 35)
					{
						arrows[i].status = "out";
						// Set to -1 so the increment on the next frame makes it 0, which is when
						// the "out" case fires the shot.
						arrows[i].time = -1;
					}
					break;
				
				case "out":
					if(t == 0)
					{
						snd.PlayLevelGameSound("ArrowShot", 250, 1);
						arrows[i].SetSprite(frames[59]);
						arrows[i].SetPosX(1035 + 6944);
						
						float y = arrows[i].y;
						// Six iterations: two debris pieces (n = 0 and 3), six smoke puffs and six
						// concrete hits spread randomly around the arrow's row.
						for(int n = 0; n < 6; n++)
						{
							if(n % 3 == 0)
								os.flyingObjects.StartDebris(6, 1020 + 6944, y - Random.Range(10, 40), -0.2f - Random.value * 3, -3 + Random.value * 3, 0, 0, 480);
							
							effects.AddEffect("smoke2", 4, 998 + 6944 + Random.Range(0, 20), -10 + y - Random.Range(0, 40), -1, 0, 1, null, "Enemies1", 0);
							effects.AddEffect("hitconcrete", 4, 1006 + 6944 + Random.Range(0, 20), y - Random.Range(0, 40), 0, 0, -1, null, "Effects", 0);
						}
					}
					else if(t == 4)
						arrows[i].SetSprite(frames[60]);
					else if(t == 8)
						arrows[i].SetSprite(frames[61]);
					else if(t == 12)
					{
						arrows[i].SetSprite(frames[62]);
						arrows[i].SetPosX(990 + 6944);
						arrows[i].time = 0;
						arrows[i].status = "run";
					}
					// Uses the time read at the start of this frame, so the switch to "run" at t
					// == 12 still checks for a hit on that same frame.
					if(t > 4)
						ArrowHurt(arrows[i].x, arrows[i].y);
					break;
				
				case "run":
					arrows[i].SetPosX(arrows[i].x - 10);
					ArrowHurt(arrows[i].x, arrows[i].y);
					// Deactivated once it has travelled left past x 520 + 6944, which is 47 frames
					// at 10 units per frame from 990 + 6944.
					if(arrows[i].x < 520 + 6944)
					{
						snd.PlayLevelGameSound("ArrowWallHit", -250, 1);
						arrows[i].SetActive(false);
					}
					break;
			}
		}
	}
	
	private void ArrowHurt(float tx, float ty)
	{
		Player player = os.GetClosestPlayer(tx, ty);
		// Tests only the player closest to the arrow, using a box 32 wide that spans from 36 above
		// to 20 below the arrow's y.
		if(player.health > 0 && player.InPlay() && player.locX <= tx + 16 && player.locX >= tx - 16 && player.locY >= ty - 36 && player.locY <= ty + 20)
		{
			os.effects.AddEffect("smoke2", 4, player.locX, player.locY - 24, 0, 0, 1, null, "Effects", 0);
			player.SetHit(-1, 8.0f, -2, 20, false, Hurt.Source.undefined, false);
			snd.PlayLevelGameSound("Butterfly_attack", tx - player.locX, 1);
		}
	}
	
	private void DoDolls()
	{
		dollTime++;
		// A doll starts when dollTime is 299, and the counter wraps on the next frame, so a doll
		// spawns every 300 frames.
		if(dollTime % 300 == 299)
			StartDoll();
		
		arrowTime++;
		// arrowTime is not reset during this phase, so this fires only once per entry into the
		// doll phase.
		if(arrowTime == 300)
			StartArrow();
		
		if(dollTime >= 300)
		{
			dollTime = 0;
			rounds++;
			// Only the first completed doll round sends StartAfterTraps from here. Later rounds
			// make DoArrows exit early and call it there.
			if(rounds == 1)
				enemySisters.lastSister.StartAfterTraps();
		}
	}
	
	private void StartDoll()
	{
		bool foundDoll = false;
		// Searches from the slot after the last one used, at most once around the pool. If every
		// doll is active, nothing spawns.
		for(int i = 0; i < dollLength; i++)
		{
			dollNr++;
			if(dollNr >= dollLength)
				dollNr = 0;
			
			if(dolls[dollNr].isActive == false)
			{
				foundDoll = true;
				break;
			}
		}
		
		if(foundDoll == false)
			return;
		
		dolls[dollNr].Start(578f + 6944, 606 + 6944 + dollPos[dollNr * 2], dollPos[dollNr * 2 + 1]);
		StartLoopTrapMove();
	}
	
	public bool CheckSentryAim(float inX, float inY, int inDir)
	{
		if(dolls != null)
			for(int i = 0; i < dollLength; i++)
			{
				// Only dolls whose top is "up" or "run" count. A doll counts when it is within 30
				// vertically and lies in the facing direction.
				if(dolls[i].top.status == "up" || dolls[i].top.status == "run")
				{
					if(Mathf.Abs(inY - dolls[i].y) < 30)
						if(inDir == 1 && dolls[i].x > inX || inDir == -1 && dolls[i].x < inX)
							return true;
				}
			}
		return false;
	}
	
	public bool CheckSentryTurn(float inX, float inY, int inDir)
	{
		if(dolls != null)
			for(int i = 0; i < dollLength; i++)
			{
				if(dolls[i].top.status == "up" || dolls[i].top.status == "run")
				{
					// Same test as CheckSentryAim with the direction reversed, so it reports a
					// doll behind the sentry.
					if(Mathf.Abs(inY - dolls[i].y) < 30)
						if(inDir == -1 && dolls[i].x > inX || inDir == 1 && dolls[i].x < inX)
							return true;
				}
			}
		return false;
	}

	private void GoDolls()
	{
		for(int i = 0; i < dollLength; i++)
		{
			dolls[i].FrameEvent();
		}
		
		if(loopTrapMoveStatus != "idle")
		{
			if(loopTrapMoveStatus == "fadein")
			{
				loopTrapMoveTime++;
				// Linear fade over 20 frames: the volume rises by 0.05 per frame until the loop
				// reaches "run".
				if(loopTrapMoveTime >= 20)
				{
					loopTrapMoveTime = 20;
					loopTrapMoveStatus = "run";
				}
				loopTrapMove.volume = loopTrapMoveTime / 20f;
			}
			else if(loopTrapMoveStatus == "fadeout")
				StopLoopTrapMove();
		}
		if(loopTrapSpinStatus != "idle")
		{
			if(loopTrapSpinStatus == "fadein")
			{
				loopTrapSpinTime++;
				if(loopTrapSpinTime >= 20)
				{
					loopTrapSpinTime = 20;
					loopTrapSpinStatus = "run";
				}
				loopTrapSpin.volume = loopTrapSpinTime / 20f;
			}
			else if(loopTrapSpinStatus == "fadeout")
				StopLoopTrapSpin();
		}
	}
	
	public void StopTrapSound()
	{
		StopLoopTrapMove();
		StopLoopTrapSpin();
	}
	
	private void StartLoopTrapMove()
	{
		// An already running loop is left alone. An existing source is reused, and the fade
		// resumes from the stored time, which StopLoopTrapMove resets to 0.
		if(loopTrapMoveStatus != "run")
		{
			if(loopTrapMove == null)
			{
				loopTrapMove = snd.StartEnemyLoop("TrapMove");
			}
			loopTrapMoveStatus = "fadein";
		}
	}
	
	private void StopLoopTrapMove()
	{
		if(loopTrapMove != null)
		{
			loopTrapMoveTime = 0;
			snd.ReturnEnemyLoop(loopTrapMove, true);
			loopTrapMove = null;
			loopTrapMoveStatus = "idle";
		}
	}
	
	private void StartLoopTrapSpin()
	{
		if(loopTrapSpin == null)
		{
			loopTrapSpinTime = 0;
			loopTrapSpin = snd.StartEnemyLoop("TrapSpinLoop");
		}
		loopTrapSpinStatus = "fadein";
	}
	
	private void StopLoopTrapSpin(bool inForce = false)
	{
		if(loopTrapSpin != null)
		{
			loopTrapSpinTime = 0;
			snd.ReturnEnemyLoop(loopTrapSpin, true);
			loopTrapSpin = null;
			loopTrapSpinStatus = "idle";
		}
	}

	public void TrapSoundEvent(string id)
	{
		switch(id)
		{
			// The move loop keeps playing while any doll top is still "run". The spin loop below
			// also holds while any top is "wait".
			case "StopMove":
				for(int i = 0; i < dollLength; i++)
				{
					if(dolls[i].top.status == "run")
						return;
				}
				if(loopTrapMove == null)
					return;
				StopLoopTrapMove();
				break;
			
			case "StartSpin":
				if(loopTrapSpinStatus != "run")
					StartLoopTrapSpin();
				break;
			
			case "StopSpin":
				for(int i = 0; i < dollLength; i++)
				{
					if(dolls[i].top.status == "run" || dolls[i].top.status == "wait")
						return;
				}
				if(loopTrapSpin == null)
					return;
				StopLoopTrapSpin();
				break;
		}
	}
	
	public void GetHealthPickup(int inX, int inY)
	{
		// Drops pickups that are gone or no longer OK, so the count below only includes medkits
		// still in the level.
		for(int i = activeHealth.Count - 1; i >= 0; i--)
		{
			if(activeHealth[i] == null || activeHealth[i].isOK == false)
				activeHealth.RemoveAt(i);
		}
		
		nextHealthDrop--;
		if(nextHealthDrop <= 0)
		{
			float neededHealth = 0;
			if(os.playerOnA)
				neededHealth += os.player.startHealth - os.player.health;
			if(os.playerOnB)
				neededHealth += os.playerB.startHealth - os.playerB.health;
			
			// A medkit drops only while the players' missing health is greater than the number of
			// medkits already lying around.
			if(neededHealth > activeHealth.Count)
			{
				// The gap grows with each drop. On difficulty 2 or higher the gaps are 5, 7, 9...;
				// below that they are 4, 5, 6.... When no medkit is needed, it retries after 4 or
				// 3 calls.
				nextHealthDrop = main.gameData.Difficulty >= 2 ? 5 + droppedHealth * 2 : 4 + droppedHealth;
				activeHealth.Add(gfx.GetPickup("medkitmini", inX, inY));
				droppedHealth++;
			}
			else
				nextHealthDrop = main.gameData.Difficulty >= 2 ? 4 : 3;
		}
	}
	
	public override void Kill()
	{
		StopTrapSound();
		enemySisters = null;
		if(arrows != null)
		{
			foreach(SpriteObject arrow in arrows)
				arrow.Kill();
			arrows = null;
		}
		if(dolls != null)
		{
			for(int i = 0; i < dollLength; i++)
				dolls[i].Kill();
			dolls = null;
		}
	}
}
