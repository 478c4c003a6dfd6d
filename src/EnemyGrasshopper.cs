/*
 * A wheeled enemy vehicle that drives back and forth between two x limits, carrying one hidden
 * rider and optionally a wakeboard passenger. The constructor sets up physics, animations and four
 * separate wheel sprites, and DoPlay places those wheels every tick from the body's animation
 * frame and facing. CheckTurn starts the turn animation near a limit or wall. DoTurn then runs a
 * sequence timed by the tick counter: it swaps wheel sprites, flips direction at tick 88 and
 * returns to running at tick 100. StartDying releases the rider, tosses the passenger and spawns
 * debris, and Kill tears down the voice, passenger and wheels before the base cleanup.
 */
using System;
using UnityEngine;

public class EnemyGrasshopper : EnemyVehicleBase
{
	/// <summary>
	/// The default right limit is int.MaxValue, so the right-hand limit test in CheckTurn can never
	/// pass unless a value is given; walls can still force a turn.
	/// </summary>
	public EnemyGrasshopper(Main inMain, int inX, int inY, int inEnemyVersion = 26, int inAlternative = 0, bool inPassenger = false, bool inRiderSurvive = true, int inLeftTurnX = 0, int inRightTurnX = 2147483647, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false, string inComment = null, int inCommentTime = 0)
	{
		this.SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 6, false, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, null, inHealthPickup, inNoTokenDrop, inComment, inCommentTime, null);
		this.snd.AddLevelClip("GrasshopperAccelerate", "Audio/Enemies/Vehicles/grasshopper_accelerating");
		this.snd.AddLevelClip("GrasshopperBreak", "Audio/Enemies/Vehicles/grasshopper_stopping");
		this.snd.AddLevelClip("TireBounce", "Audio/Effects/Environment/TireBounce");
		this.accelerationSpeed = 0.05f;
		this.moveMaxSpeed = 8f;
		this.rightLimit = inRightTurnX;
		this.leftLimit = inLeftTurnX;
		this.bounce = 0.3f;
		this.speedY = 0f;
		this.healthBarOffset = -10;
		this.AddAnim("grasshopperRun", new int[]
		{
			0,
			1000
		});
		this.runAnim = "grasshopperRun";
		this.AddAnim("grasshopperTurn", new int[]
		{
			0,
			9,
			1,
			10,
			2,
			70,
			1,
			1000
		});
		this.turnAnim = "grasshopperTurn";
		this.AddAnim("grasshopperFall", new int[]
		{
			4,
			4,
			3,
			1000
		});
		this.fallAnim = "grasshopperFall";
		this.AddAnim("grasshopperLand", new int[]
		{
			4,
			4,
			0,
			8,
			4,
			20,
			901,
			1000
		});
		this.landAnim = "grasshopperLand";
		this.SetAnimPlayStatus(this.runAnim, "run", false);
		this.engineRunSound = "GrasshopperAccelerate";
		this.engineEndSound = "GrasshopperBreak";
		this.riderSurvive = inRiderSurvive;
		this.riders = new EnemyRun[1];
		// The rider is built far off to the left at x -1000 and stays out of play until StartDying
		// moves it to the vehicle's position and activates it.
		this.riders[0] = new EnemyRun(this.main, -1000, 0, 3, 3, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, false, 0, false);
		// This copies the flag after SetEnemyVars has set it, so the rider follows this vehicle's
		// token-drop setting.
		this.riders[0].noTokenDrop = this.noTokenDrop;
		this.riders[0].downTime = 41;
		if (inPassenger)
		{
			this.passenger = new EnemyWakeboard(this.main, (int)this.x, (int)this.y, this, 26, 0);
			this.os.AddLevelObject(this.passenger);
		}
		// The body gets a random negative sorting base at -2. Front wheel A and back wheel A sit
		// at -1, in front of the body, and both B wheels at -4, behind it, so the layering holds
		// whatever random base is drawn.
		this.sortingOrder = -(int)(this.os.GetRandomNumber() * 100f);
		this.SetSortingOrder(this.sortingOrder - 2);
		this.SetLayer("Enemies1");
		this.wheels = new SpriteObject[4];
		this.wheels[0] = new SpriteObject(this.main, "GrashopperFrontWheelA");
		this.wheels[0].Start(this.x - 30f, this.y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4, false, 1f, 1f, 480);
		this.wheels[0].SetSortingOrder(this.sortingOrder - 1);
		this.wheels[0].SetSprite(this.frames[9]);
		this.wheels[0].SetActive(false);
		this.wheels[1] = new SpriteObject(this.main, "GrashopperBackWheelA");
		this.wheels[1].Start(this.x + 30f, this.y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4, false, 1f, 1f, 480);
		this.wheels[1].SetSortingOrder(this.sortingOrder - 1);
		this.wheels[1].SetSprite(this.frames[8]);
		this.wheels[1].SetActive(false);
		this.wheels[2] = new SpriteObject(this.main, "GrashopperBackWheelB");
		this.wheels[2].Start(this.x + 30f, this.y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4, false, 1f, 1f, 480);
		this.wheels[2].SetSortingOrder(this.sortingOrder - 4);
		this.wheels[2].SetSprite(this.frames[7]);
		this.wheels[2].SetActive(false);
		this.wheels[3] = new SpriteObject(this.main, "GrashopperBackWheelB");
		this.wheels[3].Start(this.x + 30f, this.y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4, false, 1f, 1f, 480);
		this.wheels[3].SetSortingOrder(this.sortingOrder - 4);
		this.wheels[3].SetSprite(this.frames[7]);
		this.wheels[3].SetActive(false);
		this.SetHitSize(45, 45, 40, 0, true);
		this.hurtCollider = new Rect(0f, 0f, 30f, 25f);
		this.player = this.os.GetClosestPlayer(this.x, this.y, true);
		this.SetDir(-1, false);
		// The collider is pushed 18 units toward the facing side. DoTurn moves it to 13, then 8,
		// then 13 after the flip, and back to 18 when running resumes.
		this.colliderOffset = (float)(this.dir * 18);
		this.killValue = 0;
	}

	public override void ActivateObject()
	{
		base.ActivateObject();
		this.marginX = 600;
		if (this.passenger != null)
		{
			this.passenger.ActivateObject();
		}
		// A vehicle that is dying or dead keeps its wheels hidden when it is reactivated.
		if (this.status == "dying" || this.status == "dead")
		{
			return;
		}
		// While the appear flag is set, the wheels stay hidden; DoPlay shows them on the first
		// tick that clears the flag.
		if (!this.appear)
		{
			for (int i = 0; i < 4; i++)
			{
				this.wheels[i].SetActive(true);
			}
		}
	}

	public override void InactivateObject()
	{
		base.InactivateObject();
		if (this.passenger != null)
		{
			this.passenger.InactivateObject();
		}
		for (int i = 0; i < 4; i++)
		{
			this.wheels[i].SetActive(false);
		}
		// The voice is stopped so a spoken comment does not go on while the vehicle is inactive.
		if (this.voice != null)
		{
			this.voice.Stop();
		}
	}

	protected override void DoPlay()
	{
		base.DoPlay();
		if (this.appear)
		{
			this.appear = false;
			for (int i = 0; i < 4; i++)
			{
				this.wheels[i].SetActive(true);
			}
		}
		// Frames 3 and 4 get their own wheel offsets, and every other frame uses the default set.
		// Each x offset is multiplied by dir to mirror it: with dir -1 and x 100, wheel 0 goes to
		// 66.
		if (this.animFrameNr == 3)
		{
			this.wheels[0].SetPos(this.x + (float)(34 * this.dir), this.y - 21f);
			this.wheels[2].SetPos(this.x + (float)(36 * this.dir), this.y - 9f);
			this.wheels[3].SetPos(this.x - (float)(24 * this.dir), this.y - 10f);
		}
		else if (this.animFrameNr == 4)
		{
			this.wheels[0].SetPos(this.x + (float)(34 * this.dir), this.y - 13f);
			this.wheels[2].SetPos(this.x + (float)(37 * this.dir), this.y - 8f);
			this.wheels[3].SetPos(this.x - (float)(22 * this.dir), this.y - 10f);
		}
		else
		{
			this.wheels[0].SetPos(this.x + (float)(34 * this.dir), this.y - 9f);
			this.wheels[2].SetPos(this.x + (float)(31 * this.dir), this.y - 10f);
			this.wheels[3].SetPos(this.x - (float)(26 * this.dir), this.y - 10f);
		}
		// Wheel 1 sits one unit higher on two of every three ticks, which gives it a small jitter.
		this.wheels[1].SetPos(this.x - (float)(30 * this.dir), this.y - 10f + (float)((this.time % 3 == 0) ? 0 : -1));
		// The hurt box is centred on x, shifted by colliderOffset, and its bottom edge sits at y.
		// For example, with width 30, x 100 and offset -18, its left edge is at 67.
		this.hurtCollider.x = this.x - this.hurtCollider.width * 0.5f + this.colliderOffset;
		this.hurtCollider.y = this.y - this.hurtCollider.height;
		this.os.CheckRectHurtPlayers(this.hurtCollider, this.dir, 2f, -4f, 20, 2, false, false, false, Hurt.Source.hostile, false);
		if (this.passenger != null)
		{
			this.passenger.UpdateLocation();
		}
		// The comment countdown only runs while the vehicle is on screen. The comment is spoken
		// once, and only if the vehicle still has health.
		if (this.sayComment && this.os.IsObjectInVisibleScreenRange(this.x, this.y, 10, 10))
		{
			if (this.commentTime > 0)
			{
				this.commentTime--;
			}
			else
			{
				this.sayComment = false;
				if (this.health > 0)
				{
					this.voice = new Voice(this.main, this.enemy.sprite, 0f, -40f, "!", null, 2);
					this.snd.PlayVoice(this.comment, this.voice, true, null);
				}
			}
		}
		if (this.voice != null && this.voice.source != null)
		{
			// Pan is the horizontal distance to the player's centre divided by 150, clamped to
			// ±0.5. Volume falls linearly to zero at 400 units, and vertical distance counts
			// double: with dx 100 and dy 100 the distance is max(100, 200) = 200, giving volume
			// 0.5.
			this.voice.source.panStereo = this.os.LimitVal((this.x - this.os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
			this.voice.source.volume = Mathf.Clamp((400f - Mathf.Max(Mathf.Abs(this.x - (float)this.player.locX), Mathf.Abs(this.y - (float)this.player.locY) * 2f)) / 400f, 0f, 1f);
		}
	}

	protected override bool CheckTurn()
	{
		// The margin ahead is 30, or 120 with a passenger, plus speedX*56 of look-ahead. Moving
		// left (dir -1, speedX -8) with no passenger, the turn starts once x < leftLimit + 30 +
		// 448. The wall probe tests the same look-ahead point at y-8.
		if ((this.dir == -1 && this.x < (float)this.leftLimit + ((this.passenger == null) ? 30f : 120f) - this.speedX * 56f) || (this.dir == 1 && this.x > (float)this.rightLimit - ((this.passenger == null) ? 30f : 120f) - this.speedX * 56f) || this.os.IsLocWall(this.x + (float)this.dir * ((this.passenger == null) ? 30f : 120f) + this.speedX * 56f, this.y - 8f, true, false, true))
		{
			this.SetAnimPlayStatus(this.turnAnim, "turn", false);
			this.BreakSound();
			return true;
		}
		return false;
	}

	protected override void DoTurn()
	{
		// Smoke puffs come out every 7 ticks, alternating two kinds. Their x sweeps back and forth
		// from 0 to 38 units behind the vehicle.
		if (this.time % 7 == 3)
		{
			this.os.effects.AddEffect("smoke2", UnityEngine.Random.Range(4, 6), this.x - (float)this.dir * Mathf.PingPong((float)this.time * 0.76f, 38f), this.y - 16f + UnityEngine.Random.Range(-3f, 0f), UnityEngine.Random.Range(0f, 0.2f) * (float)this.dir, UnityEngine.Random.Range(-0.02f, -0.01f), (UnityEngine.Random.value > 0.5) ? 1 : -1, null, "Level", 0, 0, null, UnityEngine.Random.Range(0, 2), 1f, 1f);
		}
		if (this.time % 7 == 1)
		{
			this.os.effects.AddEffect("smoke3", UnityEngine.Random.Range(4, 6), this.x - (float)this.dir * Mathf.PingPong((float)this.time * 0.76f, 38f), this.y - 9f + UnityEngine.Random.Range(-3f, 0f), UnityEngine.Random.Range(0f, 0.2f) * (float)this.dir, UnityEngine.Random.Range(-0.5f, -0.05f), (UnityEngine.Random.value > 0.5) ? 1 : -1, null, "Level", 0, 0, null, UnityEngine.Random.Range(0, 2), 1f, 1f);
		}
		// The passenger is told to turn only once, on the first turn tick, using the current
		// speed.
		if (this.time == 1 && this.passenger != null)
		{
			this.passenger.StartTurn(this.speedX);
		}
		if (this.time == 5)
		{
			this.wheels[0].SetSprite(this.frames[10]);
			this.wheels[2].SetSprite(null);
		}
		// From tick 9, wheels 0, 1 and 3 are drawn empty, and wheel 2 has been empty since tick 5,
		// so only the body sprite shows the turn.
		if (this.time == 9)
		{
			this.wheels[0].SetSprite(null);
			this.wheels[1].SetSprite(null);
			this.wheels[3].SetSprite(null);
			this.colliderOffset = (float)(this.dir * 13);
		}
		if (this.time == 19)
		{
			this.colliderOffset = (float)(this.dir * 8);
		}
		// Direction flips here, partway through the turn, and only wheels 0 and 1 are mirrored
		// with it.
		if (this.time == 88)
		{
			this.SetDir(-this.dir, false);
			this.wheels[0].SetDir(this.dir, false);
			this.wheels[1].SetDir(this.dir, false);
			this.colliderOffset = (float)(this.dir * 13);
		}
		// From tick 100 the run animation is set again, and all four wheel sprites and the
		// collider offset are restored to their starting values.
		if (this.time >= 100)
		{
			this.SetAnimPlayStatus(this.runAnim, "run", false);
			this.colliderOffset = (float)(this.dir * 18);
			this.wheels[0].SetSprite(this.frames[9]);
			this.wheels[1].SetSprite(this.frames[8]);
			this.wheels[2].SetSprite(this.frames[7]);
			this.wheels[3].SetSprite(this.frames[7]);
		}
		// After tick 40 the speed decays by 7% per tick, so the vehicle slows through the second
		// half of the turn.
		if (this.time > 40)
		{
			this.speedX *= 0.93f;
		}
	}

	protected override void DoRun()
	{
		base.DoRun();
		if (this.time % 8 == 3)
		{
			this.os.effects.AddEffect("smoke2", 4, this.x - (float)this.dir * 38f, this.y - 16f, 0.2f * (float)this.dir, 0f, (float)this.dir, null, "Level", 1000, 0, null, 0, 1f, 1f);
		}
		if (this.time % 8 == 1)
		{
			this.os.effects.AddEffect("smoke3", 4, this.x - (float)this.dir * 38f, this.y - 9f, 0.2f * (float)this.dir, -0.5f, (UnityEngine.Random.value > 0.5) ? 1 : -1, null, "Level", 1000, 0, null, 0, 1f, 1f);
		}
		if (this.time % 9 == 1)
		{
			this.os.effects.AddEffect("burnout", 3, (float)(-(float)this.dir * 29), 0f, 0f, 0f, (float)(-(float)this.dir), this.enemy.sprite, "Enemies1", 0, 0, null, 0, 1f, 1f);
		}
		// The engine loop starts on the first run tick unless it is already playing.
		if (this.time == 1 && !this.engineSource.isPlaying)
		{
			this.engineSource.Play();
		}
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		base.StartDying(inVer, inVal, inDir);
		this.os.StartBigExplosion(this.x, this.y - 20f, UnityEngine.Random.Range(1, 3), 0f, 0f, "Effects", true, 0, 0, 1f, true);
		this.CheckLeaveHealthPickup();
		if (this.riders != null)
		{
			for (int i = 0; i < this.riders.Length; i++)
			{
				this.riders[i].x = this.x;
				this.riders[i].y = this.y;
				this.os.ActivateObject(this.riders[i]);
				this.riders[i].ActivateObject();
				this.riders[i].StartEnemy();
				this.riders[i].killSource = this.killSource;
				this.riders[i].killType = this.killType;
				this.riders[i].killWeapon = this.killWeapon;
				// The rider dies if it was set not to survive, or if the hit value is 130 or more.
				// For a bomb, gore is tried first, and the normal dying path is the fallback when
				// StartEnemyGored returns false.
				if (!this.riderSurvive || inVal >= 130)
				{
					if (!(inVer == "bomb") || !this.riders[i].StartEnemyGored(this.dir, -this.health))
					{
						this.riders[i].StartEnemyDying(Mathf.Abs(this.speedX) * 0.5f + 1f, 3f, "bomb", true);
					}
				}
				else
				{
					// A surviving rider is thrown with 20 health, using the same speed-based
					// launch as the dying path.
					this.riders[i].health = 20;
					this.riders[i].StartEnemyThrown(this.dir, Mathf.Abs(this.speedX) * 0.5f + 1f, 3f, "throwBack");
				}
				// Each released rider also drops a spinning piece of debris with the HelmetBounce
				// sound, starting 28 units above the rider.
				this.os.flyingObjects.StartLargeDebris(this.gfx.GetLevelGfxFrames("Enemies/Enemy13_B", new int[]
				{
					33,
					34
				}), this.riders[i].x, this.riders[i].y - 28f, -1.5f * (float)this.dir, -3.5f, this.dir, 1000, 8, 4, 0.3f).SetAnimation(5, true, true, true).SetRotation(10, this.dir).SetBounceSound("HelmetBounce", null);
			}
			// Clearing the array stops any later call from releasing the rider again.
			this.riders = null;
		}
		if (this.passenger != null)
		{
			this.passenger.Toss(this.speedX);
			// The passenger is dropped after Toss, so Kill does not destroy it along with the
			// vehicle.
			this.passenger = null;
		}
		// The body debris keeps 0.5 to 1.5 times the vehicle's horizontal speed.
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[5],
			this.frames[6]
		}, this.x, this.y - 6f, this.speedX * (0.5f + UnityEngine.Random.value), (float)this.speedY * 0.2f - 2.2f, this.dir, 1000, 30, 0, 0.2f).SetAnimation(30, false, false, true);
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[8]
		}, this.wheels[0].x, this.wheels[0].y, (this.speedX + UnityEngine.Random.value * (float)this.dir) * 2f, -3.5f, this.dir, 1, 10, 10, 0.6f).SetBounceSound("TireBounce", "level");
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[9]
		}, this.wheels[1].x, this.wheels[1].y, this.speedX + UnityEngine.Random.value * (float)this.dir, -2f, -this.dir, 0, 8, 0, 0f);
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[11]
		}, this.x + 30f, this.y - 6f, -(UnityEngine.Random.value + 0.5f) * (float)this.dir, -3.5f, this.dir, 0, 8, 0, 0f).SetRotation(10, 1);
	}

	protected override void DoDying()
	{
		// The dying phase ends at once, because StartDying already spawned all the effects.
		this.Kill();
	}

	public override void Kill()
	{
		// The voice, the passenger and the wheel sprites are separate objects, so each is killed
		// and cleared here before base.Kill.
		if (this.voice != null)
		{
			this.voice.Kill();
			this.voice = null;
		}
		if (this.passenger != null)
		{
			this.passenger.Kill();
		}
		this.passenger = null;
		if (this.wheels != null)
		{
			for (int i = 0; i < this.wheels.Length; i++)
			{
				this.wheels[i].Kill();
			}
			// Nulling the array means a repeated Kill skips the wheel loop.
			this.wheels = null;
		}
		base.Kill();
	}

	public void RemovePassenger()
	{
		// This only drops the reference, so Kill and StartDying no longer act on the former
		// passenger.
		this.passenger = null;
	}

	/// <summary>
	/// When false, the rider always dies with the vehicle; when true, the rider only dies on hits
	/// of value 130 or more.
	/// </summary>
	protected bool riderSurvive = true;

	/// <summary>
	/// The four wheels: front A at index 0, back A at 1, and two back B wheels at 2 and 3. They are
	/// positioned by DoPlay and hidden during turns.
	/// </summary>
	protected SpriteObject[] wheels;

	protected EnemyWakeboard passenger;

	/// <summary>
	/// This is the box that hurts players on contact, rebuilt every tick in DoPlay.
	/// </summary>
	protected Rect hurtCollider;

	/// <summary>
	/// The horizontal shift of the hurt box toward the facing side, changed during turns.
	/// </summary>
	protected float colliderOffset;

	/// <summary>
	/// The voice for the one-time spoken comment, whose pan and volume are updated each tick in
	/// DoPlay.
	/// </summary>
	private Voice voice;
}
