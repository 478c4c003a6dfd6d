/*
 * Drives a group of birds that idle in place and fly off together when a player comes near, a shot
 * lands in their box, or they are hurt. Each bird's position, speed and timer live in a BirdObj,
 * and a pooled SubAnimLoop from gfx draws it while the object is active. DoFrameEvent animates the
 * birds and plays occasional idle calls, then runs either the idle check or the flight step,
 * depending on status. CheckHurt and DoGetHurt only start the flight and return false.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bird : Hurtable
{
	List<BirdObj> birds;
	int birdLength;
	int id;
	string status;
	int time;
	int idleSoundTime;


	public Bird(Main inMain, int inDir, int inX, int inY, int inVersion, int inId = 0)
	{

		SetGeneralVars(inMain, inX, inY);

		id = inId;

		birds = new List<BirdObj>();
		birdLength = 0;
		AddBird(inDir == -1 ? -1 : 1, (int)x, (int)y, inVersion);

		status = "idle";
		time = 0;
		idleSoundTime = Random.Range(10, 60);

		for(int i = 1; i <= 3; i++)
		{
			snd.AddLevelClip("birdfly" + i, "Audio/Effects/Birds/BirdFly" + i);
			snd.AddLevelClip("birdidle" + i, "Audio/Effects/Birds/BirdIdle" + i);
		}
		snd.AddLevelClip("birdfly4", "Audio/Effects/Birds/BirdFly4");
	}

	public void AddBird(int inDir, int inX, int inY, int inVersion)
	{
		BirdObj tempBird = new BirdObj();
		tempBird.dir = inDir;
		tempBird.x = inX;
		tempBird.y = inY;
		tempBird.version = inVersion;
		tempBird.time = 0;
		tempBird.status = "idle";
		tempBird.speedX = Random.Range(1.3f, 2.3f);
		tempBird.speedY = -Random.Range(0.8f, 1.2f);
		
		birds.Add(tempBird);
		birdLength ++;
		
		// The shared hit box is symmetric around the object's x and y and grows to reach the
		// farthest bird plus 50. The first bird, placed at the object's own position, gives 50.
		int tempMargX = (int)Mathf.Abs((float)x - (float)tempBird.x) + 50;
		int tempMargY = (int)Mathf.Abs((float)y - (float)tempBird.y) + 50;
		if(tempMargX > marginX)
		{
			marginX = tempMargX;
		}
		if(tempMargY > marginY)
		{
			marginY = tempMargY;
		}
		SetHitSize(marginX, marginX, marginY, marginY, true);
	}

	public override void ActivateObject()
	{
		BirdObj tempBird;
		AnimValues.AnimData tempA = gfx.GetAnimData("birdidle1");
		SubAnimLoop tempAnim;

		int tempRand = Random.Range(0, 20);
		for(int i = 0; i < birdLength; i++)
		{
			tempBird = birds[i];
			tempAnim = gfx.GetSubAnim(tempA.anim, gfx.effectSheet, (float)tempBird.x, (float)tempBird.y,
				"Effects", 0, false, tempBird.dir, 0, 0, true, false);
			// Offsetting each bird's start frame by 5 from one random base keeps the birds from
			// animating in step.
			tempAnim.SetAnimNr(tempRand + i * 5);
			tempBird.subAnimLoop = tempAnim;
		}
		SetCanBeHurt(true);
	}

	public override void InactivateObject()
	{
		for(int i = 0; i < birdLength; i++)
		{
			if(birds[i].subAnimLoop != null)
			{
				gfx.ReturnSubAnim(birds[i].subAnimLoop);
				birds[i].subAnimLoop = null;
			}
		}
		SetCanBeHurt(false);
	}

	void DoIdleSound(float inX, float inY)
	{
		// One countdown is shared by all birds and drops once per animated bird each frame. After
		// it fires, it waits another 180 to 479 ticks.
		idleSoundTime --;
		if(idleSoundTime <= 0)
		{
			idleSoundTime = Random.Range(180, 480);
			snd.PlayBird(0, inX - os.GetPlayerCenterX(), GetVol(inX, inY));
		}
	}

	public override void DoFrameEvent()
	{
		for(int i = 0; i < birdLength; i++)
		{
			if(birds[i].subAnimLoop != null)
			{
				birds[i].subAnimLoop.FrameEvent();
				DoIdleSound(birds[i].x, birds[i].y);
			}
		}
		if(status == "idle")
		{
			DoIdle();
		}
		else if(status == "fly")
		{
			DoFly();
		}
	}

	void DoIdle()
	{
		// check for player close by
		Player tempP = os.GetClosestPlayer(x, y, true);
		// Flight starts when the closest player is within 80 units horizontally and 68 vertically.
		if(Mathf.Abs(tempP.locX - x) < 80 && Mathf.Abs(tempP.locY - y) < 68)
		{
			StartFly();
			return;
		}
		else
		{
			if(CheckShot())
			{
				StartFly();
				return;
			}
		}
	}

	protected override bool CheckShot()
	{
		if(os.CheckGotShot(-1, x - marginX, x + marginX, y - marginY, y + marginY, false, 0, false) != null)
		{
			return true;
		}
		return false;
	}
	
	protected override bool CheckHurt(Hurt.Standard inHurt)
	{
		if(status != "idle")
		{
			return false;
		}
		// Returns false in every case, and a hurt reported while idle only makes the birds fly.
		if(base.CheckHurt(inHurt))
		{
			StartFly();
		}
		return false;
	}

	protected override bool DoGetHurt(string inVer, int inDamage = 0, int inDir = 0)
	{
		if(status != "idle")
		{
			return false;
		}
		StartFly();
		return false;
	}

	void StartFly()
	{
		if(status == "fly")
		{
			return;
		}
		status = "fly";
		time = 0;
		keepActive = true;
		// Birds fly away from the player: a player left of x sends them right.
		int tempDir = (os.GetClosestPlayer(x, y, true).locX < x) ? 1 : -1;
		for(int i = 0; i < birdLength; i++)
		{
			// Staggered negative timers make bird 0 take off on the next frame and each later bird
			// 3 frames after the one before.
			birds[i].time = 0 - 1 - i * 3;
			birds[i].dir = tempDir;
			birds[i].subAnimLoop.so.SetDir(tempDir, false);
		}
		SetCanBeHurt(false);
	}

	void DoFly()
	{
		time ++;
		BirdObj tempB;
		float speedMul;
		AnimValues.AnimData tempA;
		for(int i = 0; i < birdLength; i++)
		{
			tempB = birds[i];

			tempB.time ++;
			// After 20 frames each bird keeps speeding up horizontally and climbing faster.
			if(tempB.time > 20)
			{
				tempB.speedX += 0.02f;
				tempB.speedY -= 0.01f;
			}
			if(tempB.time == 0)
			{
				snd.PlayBird(1, tempB.x - os.GetPlayerCenterX(), GetVol(tempB.x, tempB.y));
			}
			if(tempB.time > -1)
			{
				if(tempB.time == 0)
				{
					tempA = gfx.GetAnimData("birdfly3");
					tempB.subAnimLoop.SetAnimArray(tempA.anim);
				}
				else if(tempB.time == 60)
				{
					// At frame 60, every fourth bird (i mod 4 equal to 3) switches to the birdfly2
					// anim.
					if(i % 4 == 3)
					{
						tempA = gfx.GetAnimData("birdfly2");
						tempB.subAnimLoop.SetAnimArray(tempA.anim);
					}
				}
				// Speed ramps in over the first 60 frames horizontally and the first 30
				// vertically; at time 15, x moves at a quarter of its speed and y at half. Later
				// birds also get i/4 added to their vertical speed.
				speedMul = (tempB.time < 60) ? tempB.time / 60f : 1;
				tempB.x += tempB.speedX * speedMul * tempB.dir;
				speedMul = (tempB.time < 30) ? tempB.time / 30f : 1;
				tempB.y += (tempB.speedY + i / 4f) * speedMul;
				tempB.subAnimLoop.so.SetPos(tempB.x, tempB.y);
			}

		}
		// After 300 frames of flight, both keep flags are released.
		if(time >= 300)
		{
			keepActive = false;
			keepInactive = false;
		}
	}

	float GetVol(float inX, float inY)
	{
		float distX = Mathf.Abs(inX - os.GetPlayerCenterX());
		float distY = Mathf.Abs(inY - os.GetPlayerCenterY());
		// Uses the larger of the x and y distances. 1 - d/300 reaches the 0.5 bound passed to
		// LimitVal at d 150; for example, d 210 gives 0.3.
		return os.LimitVal(1 - Mathf.Max(distX, distY) / 300, 0, 0.5f);
	}

	public override void Kill()
	{
		if(birds == null)
		{
			return;
		}
		for(int i = 0; i < birdLength; i++)
		{
			if(birds[i].subAnimLoop != null)
			{
				gfx.ReturnSubAnim(birds[i].subAnimLoop);
				birds[i].subAnimLoop = null;
			}
		}
		birdLength = 0;
		birds.Clear();
		birds = null;

		SetCanBeHurt(false);
	}


	class BirdObj
	{
		public SubAnimLoop subAnimLoop;
		public float x;
		public float y;
		public int version;
		public int dir;
		/// <summary>
		/// Negative while a bird waits for its staggered takeoff, then counts flight frames from 0.
		/// </summary>
		public int time;
		public string status;
		public float speedX;
		public float speedY;
		
	}
}
