/*
 * Runs an enemy motorbike whose rider fires a gun while the bike drives back and forth around the
 * closest player. It turns once it is a set distance past that player, when it reaches configured
 * X limits, or when a wall is just ahead. The constructor registers sounds and animations, builds
 * a separate wheel sprite and keeps one rider parked off-screen until death. Base-class hooks
 * drive the run, turn and attack phases; attacking fires timed bursts while a looping weapon sound
 * plays, and turning stops that loop. On death the rider is thrown or killed according to the
 * damage and the bike breaks into debris.
 */
using System;
using UnityEngine;

public class EnemyBike : EnemyVehicleBase
{
	public EnemyBike(Main inMain, int inX, int inY, int inEnemyVersion = 19, int inAlternative = 0, int inLeftTurnX = 0, int inRightTurnX = int.MaxValue, float inTurnDistance = 300f, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false, string inComment = null, int inCommentTime = 0)
	{
		this.SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 6, false, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, null, inHealthPickup, inNoTokenDrop, inComment, inCommentTime, null);
		this.snd.AddLevelClip("HBikeAccelerate", "Audio/Enemies/Vehicles/Harley_Accelerating");
		this.snd.AddLevelClip("HBikeIdle", "Audio/Enemies/Vehicles/Harley_Idle");
		this.snd.AddLevelClip("HBikeBreak", "Audio/Enemies/Vehicles/Harley_Inbromsning");
		this.snd.AddLevelClip("EnemyM60Loop", "Audio/Enemies/Enemies/M60Loop_Enemy");
		this.snd.AddLevelClip("EnemyM60End", "Audio/Enemies/Enemies/M60End_Enemy");
		this.snd.AddLevelClip("TireBounce", "Audio/Effects/Environment/TireBounce");
		this.accelerationSpeed = 0.05f;
		this.moveMaxSpeed = 4f;
		// The defaults (left 0, right int.MaxValue) leave CheckTurn steered by the player's
		// position alone in most places.
		this.rightLimit = inRightTurnX;
		this.leftLimit = inLeftTurnX;
		this.turnDistance = inTurnDistance;
		this.AddAnim("bikeGunIdle", new int[]
		{
			0,
			1000
		});
		this.runAnim = "bikeGunIdle";
		this.AddAnim("bikeGunFire", new int[]
		{
			12,
			3,
			901,
			1000
		});
		this.AddAnim("bikeGunTurn", new int[]
		{
			1,
			10,
			2,
			20,
			4,
			15,
			5,
			30,
			4,
			20,
			5,
			20,
			3,
			10,
			901,
			1000
		});
		this.turnAnim = "bikeGunTurn";
		this.SetHitSize(24, 24, 45, 0, true);
		this.engineRunSound = "HBikeAccelerate";
		this.engineEndSound = "HBikeBreak";
		this.healthBarOffset = -6;
		// The single rider is created at x -1000 and stays unused until StartDying moves it onto
		// the bike.
		this.riders = new EnemyRun[1];
		this.riders[0] = new EnemyRun(this.main, -1000, 0, 13, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, false, 0, false);
		this.riders[0].downTime = 41;
		// Each bike gets a random base sorting order; the body sits one step below it and the
		// wheel two below, so the wheel draws behind the body.
		this.sortingOrder = -(int)(this.os.GetRandomNumber() * 100f);
		this.enemy.SetLayer("Enemies1");
		this.enemy.SetSortingOrder(this.sortingOrder - 1);
		this.wheel = new SpriteObject(this.main, "M60BikeWheel");
		this.wheel.Start((float)this.x - 30f, (float)this.y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4, false, 1f, 1f, 480);
		this.wheel.SetSortingOrder(this.sortingOrder - 2);
		this.wheel.SetSprite(this.frames[7]);
		// The wheel stays hidden until ActivateObject or StartFromAppear shows it.
		this.wheel.SetActive(false);
		this.SetAnimPlayStatus("bikeGunTurn", "turn", false);
		this.time = 44;
		this.animFrame = 2;
		this.animTime = 1;
		this.speedY = 0f;
		// The player is picked once here; CheckTurn, DoAttack and the voice volume all measure
		// against this same player.
		this.player = this.os.GetClosestPlayer(this.x, this.y, true);
		this.SetDir(1, false);
		// Only the 20x25 size matters here; DoRun moves the rect in front of the bike every run
		// frame.
		this.hurtCollider = new Rect(0f, 0f, 20f, 25f);
		this.killValue = 0;
	}

	protected override void StartFromAppear()
	{
		base.StartFromAppear();
		this.SetAnimPlayStatus("bikeGunTurn", "turn", false);
		this.wheel.SetActive(true);
		this.UpdateAnim();
		this.EnemySetPos(this.x, this.y);
	}

	public override void ActivateObject()
	{
		base.ActivateObject();
		// While still in the appear status, the wheel stays hidden and the margin is left alone;
		// StartFromAppear shows the wheel later.
		if (this.status == "appear")
		{
			return;
		}
		// With the default 300 turn distance the margin is 500.
		this.marginX = (int)(this.turnDistance + 200f);
		this.wheel.SetActive(true);
	}

	public override void InactivateObject()
	{
		base.InactivateObject();
		this.wheel.SetActive(false);
		// The weapon loop and any voice are stopped so no sound carries on while the bike is
		// inactive.
		this.StopWeaponSoundLoop();
		if (this.voice != null)
		{
			this.voice.Stop();
		}
	}

	protected override void DoPlay()
	{
		base.DoPlay();
		if (this.playStatus == "run")
		{
			this.wheel.SetSprite(this.frames[7]);
			// The wheel sits 34 px behind the centre and 9 px up, rising one more pixel on two of
			// every three frames to look bumpy; with x 200 and dir 1 it is at 166.
			this.wheel.SetPos((float)this.x - 34f * (float)this.dir, (float)this.y - 9f + (float)((this.time % 3 != 0) ? -1 : 0));
		}
		else
		{
			this.wheel.SetSprite(null);
		}
		// commentTime only counts down while the bike is on screen and the body shows frame 0 or
		// 12.
		if (this.sayComment && this.os.IsObjectInVisibleScreenRange(this.x, this.y, 10, 10) && (this.enemy.renderer.sprite == this.frames[0] || this.enemy.renderer.sprite == this.frames[12]))
		{
			if (this.commentTime > 0)
			{
				this.commentTime--;
			}
			else
			{
				// Clearing sayComment means the line is spoken at most once, and a dead bike skips
				// it.
				this.sayComment = false;
				if (this.health > 0)
				{
					this.voice = new Voice(this.main, this.enemy.sprite, -19f, -43f, "!", null, 2);
					this.snd.PlayVoice(this.comment, this.voice, true, null);
				}
			}
		}
		if (this.voice != null && this.voice.source != null)
		{
			// Panning moves one full unit per 150 px of offset and is clamped to ±0.5, so 75 px or
			// more to the right gives 0.5.
			this.voice.source.panStereo = this.os.LimitVal(((float)this.x - this.os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
			// Volume falls linearly to zero at 400 px, with vertical distance counted double; for
			// dx 100 and dy 60 the larger is 120, giving 0.7.
			this.voice.source.volume = Mathf.Clamp((400f - Mathf.Max(Mathf.Abs((float)this.x - this.player.locX), Mathf.Abs((float)this.y - this.player.locY) * 2f)) / 400f, 0f, 1f);
		}
	}

	protected override bool CheckTurn()
	{
		// Example with the player at 1000, turnDistance 300 and default limits: going left it
		// turns below x 700, going right above x 1300. The wall probe looks 32 px ahead plus 16
		// frames of current speed, 8 px above the base.
		if ((this.dir == -1 && (float)this.x < Mathf.Max(Mathf.Min(this.player.locX - this.turnDistance, (float)this.rightLimit - this.turnDistance), (float)this.leftLimit)) || (this.dir == 1 && (float)this.x > Mathf.Min(Mathf.Max(this.player.locX + this.turnDistance, (float)this.leftLimit + this.turnDistance), (float)this.rightLimit)) || this.os.IsLocWall((float)this.x + (float)this.dir * 32f + this.speedX * 16f, (float)this.y - 8f, true, false, true))
		{
			this.SetAnimPlayStatus(this.turnAnim, "turn", false);
			this.BreakSound();
			this.StopWeaponSoundLoop();
			// Resetting shootTime makes the next attack start over with the full 20-frame wait.
			this.shootTime = 0;
			return true;
		}
		return false;
	}

	protected override void DoTurn()
	{
		base.DoTurn();
		if (this.time == 35)
		{
			this.snd.PlayLevelGameSound("HBikeIdle", (float)this.x - this.os.GetPlayerCenterX(), this.snd.GetDistanceVolume((float)this.x - this.os.GetPlayerCenterX(), 500f, 1f, 0f));
			return;
		}
		// During the turn, smoke puffs appear at these eight fixed ticks.
		if (this.time == 45 || this.time == 50 || this.time == 55 || this.time == 60 || this.time == 95 || this.time == 100 || this.time == 105 || this.time == 110)
		{
			this.os.effects.AddEffect("smoke2", 4, this.x + this.dir * 16, (float)this.y - 30f, 0.5f * (float)this.dir, -0.5f, this.dir, null, "Effects", 0, 0, null, 0, 1f, 1f);
		}
	}

	protected override void DoRun()
	{
		base.DoRun();
		// Exhaust uses different remainders of time mod 7 so the two smoke types alternate, 44 px
		// behind the centre; the burnout effect follows the sprite every 9 frames.
		if (this.time % 7 == 3)
		{
			this.os.effects.AddEffect("smoke2", UnityEngine.Random.Range(4, 7), (float)(this.x - this.dir * 44), (float)this.y - 16f + UnityEngine.Random.Range(-3f, 0f), 0.5f * (float)this.dir * UnityEngine.Random.value, UnityEngine.Random.Range(-0.02f, 0f), ((double)UnityEngine.Random.value > 0.5) ? 1 : -1, null, "Effects", 0, 0, null, 0, 1f, 1f);
		}
		if (this.time % 7 == 1)
		{
			this.os.effects.AddEffect("smoke3", UnityEngine.Random.Range(4, 7), (float)(this.x - this.dir * 44), (float)this.y - 9f + UnityEngine.Random.Range(-3f, 0f), 0.5f * (float)this.dir * UnityEngine.Random.value, UnityEngine.Random.Range(-0.5f, 0f), ((double)UnityEngine.Random.value > 0.5) ? 1 : -1, null, "Effects", 0, 0, null, 0, 1f, 1f);
		}
		if (this.time % 9 == 1)
		{
			this.os.effects.AddEffect("burnout", 3, -this.dir * 35, 0f, 0f, 0f, -this.dir, this.enemy.sprite, "Effects", 0, 0, null, 0, 1f, 1f);
		}
		// The hurt rect is centred 38 px ahead of the bike with its bottom on y; at x 200, dir 1
		// it spans 228 to 248.
		this.hurtCollider.x = (float)this.x - this.hurtCollider.width * 0.5f + (float)(this.dir * 38);
		this.hurtCollider.y = (float)this.y - this.hurtCollider.height;
		this.os.CheckRectHurtPlayers(this.hurtCollider, this.dir, 2f, -3f, 20, 2, false, false, false, Hurt.Source.hostile, false);
		// The engine sound is restarted at the first tick of a run if it has stopped.
		if (this.time == 1 && !this.engineSource.isPlaying)
		{
			this.engineSource.Play();
		}
	}

	protected override void DoAttack()
	{
		// Off screen the cycle is held at zero, so shooting restarts with the full wait once the
		// bike is visible.
		if (!this.os.IsInsideScreen(this.x, this.y))
		{
			this.shootTime = 0;
			return;
		}
		this.shootTime++;
		if (this.shootTime < 20)
		{
			return;
		}
		if (this.shootTime == 20)
		{
			// The burst starts only when the player is within 32 px vertically and no loop is
			// running; otherwise the cycle resets and waits another 20 frames.
			if (Mathf.Abs(this.player.locY - (float)this.y) < 32f && this.weaponLoopSource == null)
			{
				this.weaponLoopSource = this.snd.StartEnemyLoop("EnemyM60Loop", (float)this.x - this.os.GetPlayerCenterX(), "level", 1f, null);
				this.weaponLoopEndSound = "EnemyM60End";
				this.weaponAudioLoop = true;
			}
			else
			{
				this.shootTime = 0;
			}
		}
		if (this.weaponAudioLoop)
		{
			this.weaponLoopSource.panStereo = ((float)this.x - this.os.GetPlayerCenterX()) / 150f;
			// Shots fall on ticks 25, 33, 41 and 49; the loop stops after tick 52, giving four
			// shots per burst, and every second shot gets rotation 0.6.
			if (this.shootTime % 8 == 1)
			{
				this.SetAnim("bikeGunFire", false);
				float inRot = 0f;
				this.bulletVer++;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
					inRot = 0.6f;
				}
				// The bullet speed adds the bike's own speed to a base of 10 in the facing
				// direction.
				this.os.AddEnemyBullet(1, this.x + 28 * this.dir, (float)this.y - 28f, (float)(10 * this.dir) + this.speedX, inRot, this.dir, 1004, this.os.gameValues.GetEnemyWeaponPower("m60"), false, 1, true);
				this.os.effects.AddEffect("gunfire2", 3, 34 * this.dir, -29f, 0f, 0f, this.dir, this.enemy.sprite, "Effects", 0, 0, null, 0, 1f, 1f);
				this.os.flyingObjects.StartShell(2, (float)this.x + 12f * (float)this.dir, (float)this.y - 27f, -(1.5f + UnityEngine.Random.value * 1f) * (float)this.dir, -(1.5f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
			}
			if (this.shootTime > 52)
			{
				this.StopWeaponSoundLoop();
			}
		}
		// After tick 100 the cycle returns to zero, which sets the gap between bursts.
		if (this.shootTime > 100)
		{
			this.shootTime = 0;
		}
	}

	protected override bool CheckHurtStandard(Hurt.Standard inHurt)
	{
		if (inHurt.type == "dash")
		{
			float num = Mathf.Abs(inHurt.x - (float)this.x);
			// A dash within 28 px vertically and 40 px horizontally becomes a kick that pushes the
			// bike away from the dasher's side.
			if (Mathf.Abs(inHurt.y - (float)this.y) < 28f && num < 40f)
			{
				int inDir = -1;
				if (inHurt.x < (float)this.x)
				{
					inDir = 1;
				}
				this.os.effects.AddEffect("smoke2", 4, this.x - 10 * this.dir, (float)this.y - 20f, 0f, 0f, this.dir, null, "Effects", 0, 0, null, 0, 1f, 1f);
				this.DoGetHurt("kick", 20, inDir);
				this.snd.PlayKick();
				return true;
			}
		}
		return base.CheckHurtStandard(inHurt);
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		base.StartDying(inVer, inVal, inDir);
		this.os.StartBigExplosion((float)this.x, (float)this.y - 20f, 2, 0f, 0f, "Effects", true, 0, 0, 1f, true);
		if (this.riders != null)
		{
			for (int i = 0; i < this.riders.Length; i++)
			{
				this.riders[i].x = (float)this.x;
				this.riders[i].y = (float)this.y;
				this.os.ActivateObject(this.riders[i]);
				this.riders[i].ActivateObject();
				this.riders[i].StartEnemy();
				this.riders[i].killSource = this.killSource;
				this.riders[i].killType = this.killType;
				this.riders[i].killWeapon = this.killWeapon;
				// Damage of 130 or more kills the rider outright; weaker hits throw the rider back
				// with health set to 20.
				if (inVal >= 130)
				{
					// A bomb first tries to gore the rider, and plain dying is used only when gore
					// returns false; any other kill type goes straight to dying.
					if (inVer != "bomb" || !this.riders[i].StartEnemyGored(this.dir, -this.health))
					{
						this.riders[i].StartEnemyDying(Mathf.Abs(this.speedX) * 0.5f + 1f, 3f, "bomb", true);
					}
				}
				else
				{
					this.riders[i].health = 20;
					this.riders[i].StartEnemyThrown(this.dir, Mathf.Abs(this.speedX) * 0.5f + 1f, 3f, "throwBack");
				}
				// The helmet flies off as its own bouncing, spinning debris at the rider's head
				// height.
				this.os.flyingObjects.StartLargeDebris(this.gfx.GetLevelGfxFrames("Enemies/Enemy13_B", new int[]
				{
					33,
					34
				}), (float)this.riders[i].x, (float)this.riders[i].y - 28f, -1.5f * (float)this.dir, -3.5f, this.dir, 1000, 8, 4, 0.3f).SetAnimation(5, true, true, true).SetRotation(10, this.dir).SetBounceSound("HelmetBounce", null);
			}
			// Nulling riders keeps the rider from being released again.
			this.riders = null;
		}
		// The bike body breaks into pieces from frames 6 to 11; the frame 7 piece is the wheel and
		// reuses the tire bounce sound.
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[6]
		}, (float)this.x, (float)this.y, (this.speedX + UnityEngine.Random.value * (float)this.dir) * 0.6f, -3f, this.dir, 0, 8, 0, 0f);
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[7]
		}, (float)this.x - (float)this.dir * 34f, (float)this.y - 9f, (this.speedX + UnityEngine.Random.value * (float)this.dir) * 1.5f, -3.5f, this.dir, 1, 7, 7, 0.6f).SetBounceSound("TireBounce", "level");
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[8]
		}, (float)this.x - (float)this.dir * 5f, (float)this.y - 20f, (UnityEngine.Random.value + 0.5f) * (float)this.dir, -4f, this.dir, 0, 8, 0, 0f).SetRotation(20, 1);
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[9]
		}, (float)this.x + (float)this.dir * 5f, (float)this.y - 20f, this.speedX + UnityEngine.Random.value * (float)this.dir, -3.3f, this.dir, 1, 7, 6, 0.2f);
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[10]
		}, (float)this.x - (float)this.dir * 20f, (float)this.y - 10f, -(0.5f + UnityEngine.Random.value) * (float)this.dir, -3f, -this.dir, 0, 8, 0, 0f).SetRotation(20, -1);
		this.os.flyingObjects.StartLargeDebris(new Sprite[]
		{
			this.frames[11]
		}, (float)this.x, (float)this.y - 10f, -UnityEngine.Random.value * 2f * (float)this.dir, -3.5f, this.dir, 0, 8, 0, 0f).SetRotation(10, 1);
	}

	protected override void DoDying()
	{
		// The bike skips any dying animation and is removed at once, since StartDying already
		// produced the explosion and debris.
		this.Kill();
	}

	public override void Kill()
	{
		// The instant stop is used so no end sound plays after the bike is gone.
		this.StopWeaponSoundLoopInstant();
		this.wheel.Kill();
		this.wheel = null;
		if (this.voice != null)
		{
			this.voice.Kill();
			this.voice = null;
		}
		base.Kill();
	}

	/// <summary>
	/// The guard makes repeated calls harmless; the end sound plays at the bike's position relative
	/// to the player.
	/// </summary>
	public void StopWeaponSoundLoop()
	{
		if (!this.weaponAudioLoop)
		{
			return;
		}
		this.snd.StopEnemyLoop(this.weaponLoopSource, this.weaponLoopEndSound, (float)this.x - this.os.GetPlayerCenterX(), "level", 1f);
		this.weaponAudioLoop = false;
		this.weaponLoopSource = null;
	}

	public void StopWeaponSoundLoopInstant()
	{
		if (!this.weaponAudioLoop)
		{
			return;
		}
		this.snd.StopEnemyLoopInstant(this.weaponLoopSource, this.weaponLoopEndSound, (float)this.x - this.os.GetPlayerCenterX(), 1f);
		this.weaponAudioLoop = false;
		this.weaponLoopSource = null;
	}

	private Rect hurtCollider;

	private SpriteObject wheel;

	/// <summary>
	/// True only between the start of a burst and StopWeaponSoundLoop or
	/// StopWeaponSoundLoopInstant.
	/// </summary>
	protected bool weaponAudioLoop;

	protected AudioSource weaponLoopSource;

	protected int shootTime;

	/// <summary>
	/// Set when a burst starts, then passed as the end sound when the loop stops.
	/// </summary>
	protected string weaponLoopEndSound = "";

	private Voice voice;
}
