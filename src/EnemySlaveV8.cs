/*
 * Drives a V8 vehicle that carries an EnemyChariot passenger. It plays a scripted engine-start
 * intro, then races back and forth between two x limits, hurting players it touches. Movement
 * waits until the passenger is in play, or proceeds unconditionally once the passenger is marked
 * dead. Past a limit, the engine sound crossfades into a reverb version. Once the passenger is 900
 * units beyond the limit, the vehicle jumps to the next lane from path and reverses. After a
 * countdown of such tunnel trips, it instead turns around inside the arena. A four-slot flame pool
 * and a wheel sprite are children of the vehicle's transform and are animated alongside it.
 */
using UnityEngine;

public class EnemySlaveV8 : EnemyVehicleBase
{
	private EnemyChariot passenger;
	private bool passengerAlive = true;
	private Rect hurtCollider;
	private float colliderOffset;
	/// <summary>
	/// Lane indices used for teleports. The y is 288 + index * 64, giving 352, 416, 352, 288 in
	/// turn.
	/// </summary>
	public readonly static int[] path = new int[] {1, 2, 1, 0};
	public int pathIndex;
	public int turnIndex;
	
	private bool inTunnel;
	/// <summary>
	/// Tunnel trips left before an in-arena turn. It starts at 3 and is then reset alternately to 2
	/// and 3.
	/// </summary>
	private int tunnels = 3;
	/// <summary>
	/// -1 means no reverb crossfade is active. Otherwise it accumulates distance, and 300 units or
	/// more means full reverb.
	/// </summary>
	private int tunnelTime = -1;
	protected AudioSource engineReverbSource;

	private SpriteObject wheel;
	private SpriteObject[] flames;
	private int flameIndex;

	public EnemySlaveV8(Main inMain, int inX = 966 + 6944, int inY = 288, int inEnemyVersion = 30, int inAlternative = 0, int inLeftTurnX = 0, int inRightTurnX = int.MaxValue)
	{
		SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative);
		enemy.SetLayer("Enemies1");
		
		//audio
		snd.AddLevelClip("V8Accelerate", "Audio/Enemies/Vehicles/V8_accelerating");
		snd.AddLevelClip("V8AccelerateReverb", "Audio/Enemies/Vehicles/V8_accelerating_reverb");
		snd.AddLevelClip("V8Full", "Audio/Enemies/Vehicles/V8_full");
		snd.AddLevelClip("V8FullReverb", "Audio/Enemies/Vehicles/V8_full_reverb");
		snd.AddLevelClip("V8Break", "Audio/Enemies/Vehicles/V8_stopping");
		snd.AddLevelClip("V8Start", "Audio/Enemies/Vehicles/V8_start");
		snd.AddLevelClip("V8Idle", "Audio/Enemies/Vehicles/V8_idle");
		
		engineRunSound = "V8Accelerate";
		engineEndSound = "V8Break";

		//movementvalues
		accelerationSpeed = 0.05f;
		moveMaxSpeed = 6f;
		rightLimit = 1216 + 6944;
		leftLimit = 686 + 6944;
		bounce = 0.3f;

		speedY = 0;

		// The passenger spawns 120 units to the right of the vehicle and is registered as its own
		// level object.
		passenger = new EnemyChariot(main, (int)x + 120, (int)y, this, 26, 0);

		AddAnim("v8Intro", new int[] {0, 1000});
		AddAnim("v8Start", new int[] {0, 39, 13, 10, 14, 10, 13, 7, 0, 6, 13, 7, 14, 11, 13, 18, 0, 1000});
		AddAnim("v8Idle", new int[] {0, 6, 1, 6});
		AddAnim("v8Run", new int[] {0, 6, 1, 6});
		runAnim = "v8Run";
		AddAnim("v8Turn", new int[] {0, 9, 7, 10, 8, 50, 7, 20, 0, 1000});
		turnAnim = "v8Turn";
		AddAnim("v8Accelerate", new int[] {2, 10, 3, 10, 4, 30, 5, 10, 6, 1000});

		SetAnimPlayStatus("v8Intro", "intro", false);
		os.AddLevelObject(passenger);
		SetSortingOrder(0);
		
		wheel = new SpriteObject(main, "V8Wheel");
		wheel.Start(x - 20, y, 0, 0, 0, "Enemies1", 0, 0, 0, 4);
		wheel.SetSortingOrder(1);
		wheel.SetSprite(frames[9]);
		wheel.SetParent(enemy.GetTransform(), false);
		
		flames = new SpriteObject[4];
		for(int i = 0; i < flames.Length; i++)
			flames[i] = new SpriteObject(main, "V8Flame", null, 0, 0, enemy.GetTransform(), "Enemies1", 1);

		SetHitSize(48, 48, 34);
		hurtCollider = new Rect(0, 0, 30, 25);
		
		player = os.GetClosestPlayer(x, y);
		SetDir(-1, false);
		// Shifts the hurt box 15 units toward the facing side. With the initial dir of -1, the
		// offset is -15.
		colliderOffset = dir * 15;
		
		UpdateAnim();
		keepActive = true;
	}

	public override void ActivateObject()
	{
		base.ActivateObject();
		if(passenger != null)
			passenger.ActivateObject();
	}

	protected override void DoPhysics()
	{
		x += speedX;
		SetPos(x, y);
	}
	
	public void DoPlayOutro()
	{
		// Marks the passenger as dead and runs one play step, so movement no longer waits for the
		// passenger's status.
		passengerAlive = false;
		DoPlay();
	}

	protected override void DoPlay()
	{
		for(int i = 0; i < flames.Length; i++)
		{
			if(flames[i].isActive)
			{
				flames[i].time++;
				// Each flame lives four frames: it switches to sprite 12 on frame 3 and hides on
				// frame 4.
				if(flames[i].time == 3)
					flames[i].SetSprite(frames[12]);
				else if(flames[i].time == 4)
					flames[i].SetActive(false);
			}
		}
		
		if(playStatus == "intro")
			DoIntro();

		if(passenger.getStatus() == PLAY || !passengerAlive)
		{
			if(playStatus == "run")
				DoRun();
			else if(playStatus == "turn")
				DoTurn();

			DoPhysics();

			if(engineSource != null)
			{
				if(tunnelTime == -1)
				{
					engineSource.volume = snd.GetDistanceVolume(x - os.GetPlayerCenterX(), 1400, 1.3f);
					// On crossing a limit while heading out, a reverb source starts and tunnelTime
					// begins counting.
					if(dir == -1 && x < leftLimit || dir == 1 && x > rightLimit)
					{
						tunnelTime = 0;
						engineReverbSource = snd.GetEnemyAudioSource();
						engineReverbSource.clip = snd.levelClips["V8AccelerateReverb"];
						engineReverbSource.Play();
					}
				}
				else
				{
					engineReverbSource.panStereo = engineSource.panStereo;
					
					// The speed is cast to int first, so the fractional part is dropped. It counts
					// up when leaving and down after a teleport. For example, from 900 at speed 6
					// the reverb stays full for 100 frames, fades over 50, and is then released.
					tunnelTime += (int)Mathf.Abs(speedX) * (inTunnel ? -1 : 1);
					float reverbPart = Mathf.Clamp(tunnelTime / 300f, 0, 1);
					float vol = snd.GetDistanceVolume(x - os.GetPlayerCenterX(), 1000, 1.3f);
					engineSource.volume = vol * (1 - reverbPart);
					engineReverbSource.volume = vol * reverbPart;
					
					if(tunnelTime <= 0)
					{
						tunnelTime = -1;
						StopReverbSoundLoopInstant();
						inTunnel = false;
					}
				}
			}

			// A 30x25 box whose bottom edge sits at y, centred on x plus the facing offset. The
			// value 20 is passed only while the passenger is alive, and 0 afterwards.
			hurtCollider.x = x - hurtCollider.width * 0.5f + colliderOffset;
			hurtCollider.y = y - hurtCollider.height;
			os.CheckRectHurtPlayers(hurtCollider, dir, 2, -4, passengerAlive ? 20 : 0, 2);
		}
	}

	protected override bool CheckTurn()
	{
		// Turns in place only when no tunnel trips are left and the vehicle is more than 150 units
		// inside both limits.
		if(tunnels <= 0 && x > leftLimit + 150 && x < rightLimit - 150)
		{
			SetAnimPlayStatus(turnAnim, "turn", false);
			wheel.SetPos(-20, 0);
			StopSoundLoopInstant();
			
			tunnels = turnIndex % 2 + 2;
			turnIndex++;
			
			return true;
		}

		if(passengerAlive)
		{
			// Waits until the passenger, not the vehicle, is 900 units past the limit. This relies
			// on the reverb source started in DoPlay when the limit was crossed.
			if(dir == -1 && passenger.x + 900 < leftLimit || dir == 1 && passenger.x - 900 > rightLimit)
			{
				y = 288 + path[pathIndex % path.Length] * 64;
				pathIndex++;
				
				// The clamp keeps the vehicle within 900 of the limits before the speed is
				// reversed and it drives back in on the new lane.
				x = Mathf.Clamp(x, leftLimit - 900, rightLimit + 900);
				SetPos(x, y);
				passenger.Teleport(y);
				
				speedX *= -1;
				SetDir(-dir);
				tunnels--;
				// Starting at 900 with inTunnel set, the crossfade in DoPlay counts down, so the
				// vehicle comes back at full reverb.
				tunnelTime = 900;
				inTunnel = true;
				
				engineReverbSource.time = 0;
				engineReverbSource.volume = 0;
				engineReverbSource.clip = snd.levelClips["V8FullReverb"];
				engineReverbSource.Play();
				
				engineSource.volume = 0;
				engineSource.clip = snd.levelClips["V8Full"];
				engineSource.Play();
			}
		}
		
		return false;
	}

	protected override void DoTurn()
	{
		// The turn is a frame schedule. The wheel hides from frame 8 to 88, the direction flips at
		// 68, and running resumes at 160. The hurt offset is updated along the way.
		if(time == 1 && passengerAlive)
			passenger.StartTurn(speedX);

		if(time == 8)
		{
			wheel.SetActive(false);
			colliderOffset = dir * 13;
		}
		if(time == 18)
			colliderOffset = dir * 8;

		if(time == 68)
		{
			SetDir(-dir);
			colliderOffset = dir * 13;
		}

		if(time == 88)
			wheel.SetActive(true);

		if(time >= 160)
		{
			SetAnimPlayStatus(runAnim, "run", false);
			colliderOffset = dir * 18;
		}

		// Decays speed by 5% per frame. Over 160 frames that leaves about 0.03% of the starting
		// speed.
		speedX *= 0.95f;
	}

	protected void DoIntro()
	{
		switch(time)
		{
			case 60:
				snd.PlayLevelGameSound("V8Start", x - os.GetPlayerCenterX());
				SetAnim("v8Start", false);
				break;

			case 110:
				StartFlame(23, -20 - 9);
				StartFlame(11, -20 - 9);
				break;
			case 111:
				StartFlame(1, -21 - 9);
				break;
			case 112:
				StartFlame(17, -20 - 9);
				break;
			case 113:
				StartFlame(7, -21 - 9);
				break;
		}
		// Within each 6-frame cycle, only the first four steps fire flames. Frames 110 to 113 also
		// match the cases above, so those frames start extra flames in the four-slot pool.
		if(time >= 110 && time <= 126)
		{
			switch((time - 110) % 6 + 1)
			{
				case 1:
					StartFlame(23, -20 - 9);
					StartFlame(11, -20 - 9);
					break;
				case 2:
					StartFlame(1, -21 - 9);
					break;
				case 3:
					StartFlame(17, -20 - 9);
					break;
				case 4:
					StartFlame(7, -21 - 9);
					break;
			}
		}
		if(time >= 140 && time <= 156)
		{
			switch((time - 140) % 6 + 1)
			{
				case 1:
					StartFlame(23, -20 - 9);
					StartFlame(11, -20 - 9);
					break;
				case 2:
					StartFlame(1, -21 - 9);
					break;
				case 3:
					StartFlame(17, -20 - 9);
					break;
				case 4:
					StartFlame(7, -21 - 9);
					break;
			}
		}
		// From frame 150, six flames fire 4 frames apart in each 25-frame cycle.
		if(time >= 150)
		{
			switch((time - 150)% 25 + 1)
			{
				case 1:
					StartFlame(5, -22 - 9);
					break;
				case 5:
					StartFlame(17, -22 - 9);
					break;
				case 9:
					StartFlame(11, -22 - 9);
					break;
				case 13:
					StartFlame(23, -22 - 9);
					break;
				case 17:
					StartFlame(1, -22 - 9);
					break;
				case 21:
					StartFlame(17, -22 - 9);
					break;
			}
		}

		if(time == 210)
			snd.PlayLevelGameSound("V8Idle", x - os.GetPlayerCenterX());

		if(time == 247)
			SetAnim("v8Idle", false);

		if(time > 280)
			SetAnimPlayStatus(runAnim, "run", false);
	}

	protected override void DoRun()
	{
		base.DoRun();
		
		wheel.SetSprite(frames[time % 2 == 0 ? 9 : 10]);
		// Nudges the wheel's local x to follow the body's animation frame. Frames not listed keep
		// the last position.
		switch(animFrameNr)
		{
			case 0:
			case 1:
			case 2:
				wheel.SetPos(-20, 0);
				break;
			case 3:
				wheel.SetPos(-18, 0);
				break;
			case 4:
				wheel.SetPos(-12, 0);
				break;
			case 5:
				wheel.SetPos(-10, 0);
				break;
			case 6:
				wheel.SetPos(-16, 0);
				break;
		}
		
		if(time == 75)
			flameIndex = 0;
		// StartFlame advances flameIndex, so the x values cycle 5, 11, 17, 23 with one flame every
		// 30 frames.
		if(time > 75 && time % 30 == 0)
			StartFlame(5 + ((flameIndex % 4) * 6), -22 - 9);
		
		if(time == 24)
			StartFlame(8, -28 - 9);
		if(time == 28)
			StartFlame(13, -30 - 9);
		if(time == 32)
			StartFlame(19, -30 - 9);
		if(time == 36)
			StartFlame(24, -33 - 9);

		if(time == 1)
			SetAnim("v8Accelerate", false);
		if(time == 75)
			SetAnim(runAnim, false);

		if(time % 7 == 3)
			os.effects.AddEffect("smoke2", Random.Range(4, 7), x - dir * 38, y - 16 + Random.Range(-3f, 0f), 0.5f * dir * Random.value, Random.Range(-0.02f, 0), Random.value > 0.5 ? 1 : -1, null, "Level", 1000);
		if(time % 7 == 1)
			os.effects.AddEffect("smoke3", Random.Range(4, 7), x - dir * 38, y - 9 + Random.Range(-3f, 0f), 0.5f * dir * Random.value, Random.Range(-0.5f, 0), Random.value > 0.5 ? 1 : -1, null, "Level", 1000);
		if(time % 9 == 1)
			os.effects.AddEffect("burnout", 3, -dir * 29, 0, 0, 0, -dir, enemy.sprite, "Effects");

		if(time == 1 && engineSource.isPlaying == false)
			engineSource.Play();
	}

	protected override void DoDying()
	{
		Kill();
	}

	public override void Kill()
	{
		StopReverbSoundLoopInstant();
		passenger = null;
		
		wheel.Kill();
		wheel = null;
		
		if(flames != null)
		{
			for(int i = 0; i < flames.Length; i++)
				flames[i].Kill();
			flames = null;
		}

		base.Kill();
	}

	public void StopSoundLoopInstant()
	{
		if(engineSource == null)
			return;

		// The last argument starts at 1.3 and falls by 1 for every 250 units between the vehicle
		// and the players' centre.
		snd.StopEnemyLoopInstant(engineSource, engineEndSound, x - os.GetPlayerCenterX(), 1.3f - Mathf.Abs((x - os.GetPlayerCenterX()) / 250f));
		engineSource = null;
	}

	public void StopReverbSoundLoopInstant()
	{
		if(engineReverbSource == null)
			return;

		snd.ReturnEnemyLoop(engineReverbSource, true);
		engineReverbSource = null;
	}

	protected override bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0)
	{
		// Only a bomb whose damage equals the c4 power value is passed on to the passenger. All
		// other bombs return false.
		if(passenger == null || inHurt.damage != main.gameValues.GetPlayerWeaponPower("c4", 0))
			return false;
		return passenger.DoSlaveHurtBomb(inHurt, inPower, inRange);
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		// Always reports false, so ordinary hits never affect the vehicle itself.
		return false;
	}

	public float GetXSpeed()
	{
		return speedX;
	}

	public void StartFlame(int inX, int inY)
	{
		flames[flameIndex].SetActive(true);
		flames[flameIndex].SetSprite(frames[11]);
		flames[flameIndex].SetPos(inX, inY);
		flames[flameIndex].time = 0;
		// The slot index wraps, so a fifth flame restarts the oldest slot even if it is still
		// showing.
		flameIndex = (flameIndex + 1) % flames.Length;
	}
}
