/*
 * An enemy that patrols around the x where it spawned. Each frame it either idles, runs toward the
 * player, sprays flames while the player is ahead within range, or bashes at close range or when a
 * thrown object strikes its front. DoPlay picks one per-frame handler from the playStatus string.
 * The Start methods set the animation and status, and the Do handlers decide the next state. The
 * flame state (flameOn, flameLoop, flameboyTime, attackTime) is shared by run, idle and stop, and
 * StopFlame clears it before turning, bashing, dying or deactivation. Damage taken feeds a
 * ScorePool, and dying plays a timed sequence of debris, puffs, fire and explosion.
 */
using System;

using UnityEngine;

public class EnemyFlamerBoy : EnemyBase
{
	public EnemyFlamerBoy(Main inMain, int inX, int inY, int inAlternative = 0, int inDir = 1, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false)
	{
		this.SetEnemyVars(inMain, inX, inY, 39, inAlternative, 3, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, inBountyId, false, inNoTokenDrop, null, 0, null);
		base.SetHitSize(25, 25, 46, 0, true);
		// The stored facing is the negation of inDir, so the default inDir of 1 makes it face -1.
		base.SetDir(-inDir, false);
		this.healthBarOffset = -15;
		string text = "Audio/Enemies/FlamerBoy/";
		this.snd.AddLevelClip("ShieldHit", text + "ShieldHit");
		this.snd.AddLevelClip("Ignite", text + "Ignite");
		this.snd.AddLevelClip("ShieldDrop", text + "ShieldDrop");
		this.snd.AddLevelClip("FlamerStart", "Audio/Weapons/FlamerStart");
		this.snd.AddLevelClip("FlamerLoop", "Audio/Weapons/FlamerLoop");
		this.snd.AddLevelClip("FlamerEnd", "Audio/Weapons/FlamerEnd");
		// Animation arrays hold pairs; SetFlame reads the even entries as sprite indices into
		// frames.
		base.AddAnim("fbidle", new int[]
		{
			12,
			60,
			13,
			10,
			14,
			10,
			15,
			60,
			14,
			10,
			13,
			10,
			12,
			60
		});
		base.AddAnim("fbrun", new int[]
		{
			0,
			7,
			1,
			7,
			2,
			7,
			3,
			7,
			4,
			7,
			5,
			7
		});
		// Plays the fbrun frames in reverse order.
		base.AddAnim("fbrunbw", new int[]
		{
			5,
			7,
			4,
			7,
			3,
			7,
			2,
			7,
			1,
			7,
			0,
			7
		});
		base.AddAnim("fbturn", new int[]
		{
			17,
			10,
			18,
			8,
			19,
			16,
			18,
			8,
			17,
			8
		});
		base.AddAnim("fbclose", new int[]
		{
			39,
			7,
			40,
			14,
			41,
			10,
			12,
			1000
		});
		base.AddAnim("fbclosefast", new int[]
		{
			40,
			14,
			41,
			10,
			12,
			1000
		});
		base.AddAnim("fbdying", new int[]
		{
			20,
			10,
			21,
			16,
			22,
			7,
			23,
			8,
			22,
			9,
			24,
			9,
			25,
			6,
			26,
			10,
			25,
			50
		});
		base.AddAnim("fbhurt", new int[]
		{
			38,
			1000
		});
		base.AddAnim("fbstillflame", new int[]
		{
			16,
			1000
		});
		base.AddAnim("fbrunflame", new int[]
		{
			6,
			9,
			7,
			9,
			8,
			9,
			9,
			9,
			10,
			9,
			11,
			9
		});
		this.easeSpeed = new Easing(0f);
		// Smoke puff frames used by DoDying from time 60 on.
		this.puff = this.gfx.GetSpriteFrames(this.frames, new int[]
		{
			32,
			33,
			34,
			35,
			36,
			37
		});
		this.StartIdle();
		// startX and startDir anchor the patrol: idle runs back once it is more than 32 px away,
		// and a run without flames stops when it gets back near startX.
		this.startX = this.x;
		this.startDir = this.dir;
		// The pool total is startHealth rounded down to a multiple of 10, e.g. 125 gives (int)12.5
		// = 12, then 120.
		this.score = new ScorePool(this.main, (int)((float)this.startHealth / 10f) * 10, new ScorePool.ScorePopup(this.ShowScorePopup));
	}

	protected virtual void ShowScorePopup(int inVal)
	{
		this.os.ShowScorePopup(inVal.ToString(), this.x, this.y - 60f, 1, true, null, 10000);
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		// Damage is added to the score pool only when the hit is accepted, so ignored hits score
		// nothing.
		if (!this.CheckIfHurtable())
		{
			return false;
		}
		this.score.AddDamage(base.killSource, inVal);
		return base.DoGetHurt(inVer, inVal, inDir);
	}

	protected override void StartFromAppear()
	{
		base.StartFromAppear();
		base.UpdateAnim();
		this.enemy.SetPos(this.x, this.y);
	}

	protected override void DoPlay()
	{
		if (this.playStatus == "run")
		{
			this.DoRun();
		}
		else if (this.playStatus == "idle")
		{
			this.DoIdle();
		}
		else if (this.playStatus == "turn")
		{
			this.DoTurn();
		}
		else if (this.playStatus == "stop")
		{
			this.DoStop();
		}
		else if (this.playStatus == "close")
		{
			this.DoCloseAttack();
		}
		// Runs every frame whatever the state, so the pool always sees the current health.
		this.score.FrameEvent(this.health);
	}

	private void StartRun()
	{
		base.SetAnimPlayStatus("fbrun", "run", false);
		// Eases from the current speed up to runSpeed, so a run started mid-slide speeds up
		// smoothly.
		this.easeSpeed.Start((float)this.speedX, (float)this.runSpeed, 20, true, false, false);
	}

	private bool CheckHitThrowable()
	{
		// The probe box is 30 px wide on the facing side: from x to x+30 when facing right, from
		// x-30 to x when facing left, with its top 45 px above y.
		float inX;
		if (this.dir == 1)
		{
			inX = this.x;
		}
		else
		{
			inX = this.x - 30f;
		}
		if (this.os.flyingObjects.CheckHitThrowable(this.dir, inX, this.y - 45f, 30f, 40f, (float)(5 * this.dir), -4f, Hurt.Source.hostile, true))
		{
			// A throwable hit starts the fast bash, which skips the windup.
			this.StartCloseAttack(true);
			return true;
		}
		return false;
	}

	private void DoRun()
	{
		this.speedX = this.easeSpeed.FrameEvent();
		// speedX is scaled by 0.1, so full runSpeed 7 moves 0.7 px per frame.
		this.x += (float)this.dir * this.speedX * 0.1f;
		if (this.time % 25 == 1)
		{
			this.snd.PlayEnemyStep(this.x - this.os.GetPlayerCenterX(), this.y - this.os.GetPlayerCenterY(), true);
		}
		// Order matters: throwables and close attacks override everything, then ledge, wall and
		// flame logic.
		if (this.CheckHitThrowable())
		{
			return;
		}
		if (this.CheckCloseAttack(40, 30, -15, 10 * this.dir, 0, true))
		{
			this.StartCloseAttack(false);
			return;
		}
		// The ground probe sits 20 px ahead and 8 px below the feet; at a ledge it brakes into
		// stop and keeps the flame pose if flaming, since DoStop keeps emitting flames.
		if (!this.os.IsLocGround((int)this.x + 20 * this.dir, (int)this.y + 8, false))
		{
			this.easeSpeed.Start((float)this.speedX, 0f, 10, true, false, false);
			if (this.flameOn)
			{
				base.SetAnimPlayStatus("fbstillflame", "stop", false);
				return;
			}
			base.SetAnimPlayStatus("fbidle", "stop", false);
			return;
		}
		else
		{
			// A wall 80 px or 20 px ahead ends the flame and stops the run.
			if (this.os.IsLocWall(this.x + 80f * (float)this.dir, this.y - 8f, true, false, true) || this.os.IsLocWall(this.x + 20f * (float)this.dir, this.y - 8f, true, false, true))
			{
				this.StopFlame();
				this.easeSpeed.Start((float)this.speedX, 0f, 10, true, false, false);
				base.SetAnimPlayStatus("fbidle", "stop", false);
				return;
			}
			if (!this.flameOn)
			{
				// Back at the start: after 20 frames, within speedX*2 of startX (14 px at speed
				// 7). It stops if already facing its original way, otherwise it turns to face it.
				if (this.time > 20 && (double)Mathf.Abs(this.x - this.startX) < (double)((float)this.speedX * 2f))
				{
					if (this.startDir == this.dir)
					{
						this.easeSpeed.Start((float)this.speedX, 0f, 10, true, false, false);
						base.SetAnimPlayStatus("fbidle", "stop", false);
					}
					else
					{
						this.StartTurn();
					}
					return;
				}
				if (this.PlayerInFlameRange())
				{
					this.SetFlame(true, "fbrunflame");
					// attackTime restarts so the flame lasts at least 240 frames (see DoFlames).
					this.attackTime = 0;
					return;
				}
			}
			else if (!this.DoFlames())
			{
				// When DoFlames ends the burst, the animation swaps back to fbrun in step.
				this.StopFlame();
				this.SetFlame(false, "fbrun");
				return;
			}
			if (this.CheckTurnFromReaction())
			{
				return;
			}
			// A player within 16 px vertically and up to 70 px behind starts the reaction timer,
			// which CheckTurnFromReaction advances.
			if ((double)Mathf.Abs(this.player.locY - this.y) < 16.0 && ((this.dir == 1 && this.player.locX < this.x && this.player.locX > this.x - 70f) || (this.dir == -1 && this.player.locX > this.x && this.player.locX < this.x + 70f)) && this.reactionTime == 0)
			{
				this.reactionTime = 1;
			}
			return;
		}
	}

	private bool CheckTurnFromReaction()
	{
		// reactionTime 0 means inactive. Each call adds one, and past 120 it resets and turns only
		// if the player is still behind. Otherwise the timer simply lapses.
		if (this.reactionTime > 0)
		{
			this.reactionTime++;
			if (this.reactionTime > 120)
			{
				this.reactionTime = 0;
				if ((this.dir == 1 && this.player.locX < this.x) || (this.dir == -1 && this.player.locX > this.x))
				{
					this.StartTurn();
					return true;
				}
			}
		}
		return false;
	}

	private bool DoFlames()
	{
		this.flameboyTime++;
		this.attackTime++;
		if (this.flameLoop != null)
		{
			// Pan follows horizontal offset / 150, clamped to ±0.5, e.g. 300 px right gives 2,
			// clamped to 0.5.
			this.flameLoop.panStereo = this.os.LimitVal((this.x - (float)this.os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
		}
		// One flame every 7 frames (flameboyTime 1, 8, 15, ...), spawned 22 px ahead and 28 px up.
		// Its vertical speed is random from 0.05 to 0.4 and alternates in sign.
		if (this.flameboyTime % 7 == 1)
		{
			if (this.shootDirY == -1)
			{
				this.shootDirY = 1;
			}
			else
			{
				this.shootDirY = -1;
			}
			float inSpeedY = UnityEngine.Random.Range(0.05f, 0.4f) * (float)this.shootDirY;
			this.os.flames.AddFlame(this.x + (float)this.dir * 22f, this.y - 28f, this.dir, 2.5f * (float)this.dir, inSpeedY, Hurt.Source.hostile, Hurt.Target.everyone, 0, 0, true, null);
			// Only on the first emission after SetFlame: four more flames at 22, 34, 46 and 58 px
			// ahead, passing i*10 (0 to 30) in the argument after Target.
			if (this.flameboyTime == 1)
			{
				for (int i = 0; i < 4; i++)
				{
					if (this.shootDirY == -1)
					{
						this.shootDirY = 1;
					}
					else
					{
						this.shootDirY = -1;
					}
					inSpeedY = UnityEngine.Random.Range(0.05f, 0.4f) * (float)this.shootDirY;
					this.os.flames.AddFlame(this.x + (float)(this.dir * (22 + i * 12)), this.y - 28f, this.dir, 2.5f * (float)this.dir, inSpeedY, Hurt.Source.hostile, Hurt.Target.everyone, i * 10, 0, true, null);
				}
			}
		}
		// During the first 240 frames the flame keeps going even if the player leaves range. After
		// that it stops as soon as the player is out of range.
		if (this.attackTime > 240 && !this.PlayerInFlameRange())
		{
			this.attackTime = 0;
			return false;
		}
		return true;
	}

	private bool PlayerInFlameRange()
	{
		// In range means the player's locY lies between y-78 and y+32, and the player is 0 to 200
		// px ahead in the facing direction.
		return this.y > this.player.locY - 32f && this.y < this.player.locY + 78f && ((this.dir == 1 && this.x < this.player.locX && this.x > this.player.locX - 200f) || (this.dir == -1 && this.x > this.player.locX && this.x < this.player.locX + 200f));
	}

	private void StopFlame()
	{
		this.flameOn = false;
		// With no loop running this only clears flameOn, so the end sound plays only once per
		// burst.
		if (this.flameLoop != null)
		{
			this.snd.ReturnEnemyLoop(this.flameLoop, true);
			this.snd.PlayLevelGameSound("FlamerEnd", this.x - this.os.GetPlayerCenterX(), 1f);
			this.flameLoop = null;
		}
	}

	private void SetFlame(bool inFlameOn, string inVer)
	{
		this.reactionTime = 0;
		// Resetting flameboyTime makes the next DoFlames call count 1, which fires the opening
		// burst.
		this.flameboyTime = 0;
		this.flameOn = inFlameOn;
		this.animVer = inVer;
		// The animation is swapped in place, keeping animFrame and setting the sprite at once.
		// This keeps fbrun and fbrunflame (six pairs each) in step instead of restarting the
		// cycle.
		this.animArray = this.gfx.GetLevelIntArray(inVer);
		this.animFrameNr = this.animArray[this.animFrame * 2];
		this.enemy.SetSprite(this.frames[this.animFrameNr]);
		// The loop starts only if none is held, so repeated SetFlame(true) calls do not stack
		// audio sources.
		if (this.flameOn && this.flameLoop == null)
		{
			this.flameLoop = this.snd.StartEnemyLoop("FlamerLoop", 0f, "level", 1f, null);
			this.snd.PlayLevelGameSound("FlamerStart", this.x - this.os.GetPlayerCenterX(), 1f);
		}
	}

	private void StartIdle()
	{
		base.SetAnimPlayStatus(this.flameOn ? "fbstillflame" : "fbidle", "idle", false);
	}

	private void DoIdle()
	{
		// The flame also continues while idle, ending through the same DoFlames rule.
		if (this.flameOn && !this.DoFlames())
		{
			this.StopFlame();
			this.SetFlame(false, "fbidle");
		}
		if (this.CheckHitThrowable())
		{
			return;
		}
		if (this.CheckCloseAttack(40, 30, -15, 10 * this.dir, 0, true))
		{
			this.StartCloseAttack(false);
			return;
		}
		// If it has drifted more than 32 px from startX, it turns when facing away from startX,
		// otherwise it runs back toward it.
		if ((double)Mathf.Abs(this.x - this.startX) > 32.0)
		{
			if ((this.dir == 1 && this.startX < this.x) || (this.dir == -1 && this.startX > this.x))
			{
				this.StartTurn();
				return;
			}
			this.StartRun();
			return;
		}
		else
		{
			if (this.CheckTurnFromReaction())
			{
				return;
			}
			// A player within 32 px vertically draws it: it runs forward only if there is ground
			// and no wall 18 px ahead, and it turns at once if the player is behind.
			if ((double)Mathf.Abs(this.player.locY - this.y) < 32.0)
			{
				if ((this.dir == 1 && this.player.locX > this.x) || (this.dir == -1 && this.player.locX < this.x))
				{
					if (this.os.IsLocGround((int)this.x + 18 * this.dir, (int)this.y + 8, false) && !this.os.IsLocWall(this.x + 18f * (float)this.dir, this.y - 8f, true, false, false))
					{
						this.StartRun();
						return;
					}
				}
				else
				{
					this.StartTurn();
				}
			}
			return;
		}
	}

	private void StartCloseAttack(bool inFast = false)
	{
		this.StopFlame();
		if (inFast)
		{
			this.snd.PlayLevelGameSound("ShieldHit", this.x - this.os.GetPlayerCenterX(), 1f);
			base.SetAnimPlayStatus("fbclosefast", "close", false);
			// time is set after the status change so DoCloseAttack starts inside its 8 to 22
			// window. fbclosefast lacks fbclose's first pair to match.
			this.time = 8;
			return;
		}
		base.SetAnimPlayStatus("fbclose", "close", false);
	}

	private void DoCloseAttack()
	{
		// During frames 8 to 22 it lunges 2 px per frame (up to 30 px) while ground and no wall
		// lie 16 px ahead. The player hit check runs on each of those frames.
		if (this.time >= 8 && this.time <= 22)
		{
			if (this.os.IsLocGround((int)this.x + 16 * this.dir, (int)this.y + 8, false) && !this.os.IsLocWall(this.x + 16f * (float)this.dir, this.y - 8f, true, false, false))
			{
				this.SetPos(this.x + 2f * (float)this.dir, this.y);
				if (this.time % 6 == 0)
				{
					this.os.AddLandEffect((int)this.x + 16 * this.dir, (int)this.y, 1, false, true);
				}
			}
			if (this.player.InPlay(false, false) && this.CheckCloseAttack(40, 30, -15, 10 * this.dir, 0, false))
			{
				this.snd.PlayLevelGameSound("ShieldHit", this.x - this.os.GetPlayerCenterX(), 1f);
				this.player.SetHit(this.dir, 3f, -3f, 40, false, Hurt.Source.hostile, false);
				this.os.AddLandEffect((int)this.x + 30 * this.dir, (int)this.y, 1, true, true);
			}
		}
		// Returns to idle at frame 31; the flame was already stopped, so StartIdle picks fbidle.
		if (this.time >= 31)
		{
			this.StartIdle();
		}
	}

	private void StartTurn()
	{
		this.StopFlame();
		this.easeSpeed.Start((float)this.speedX, 0f, 10, true, false, false);
		base.SetAnimPlayStatus("fbturn", "turn", false);
	}

	private void DoTurn()
	{
		// The slide continues while decelerating, and x is restored if the step would leave ground
		// or enter a wall 10 px ahead.
		this.speedX = this.easeSpeed.FrameEvent();
		float num2 = this.x;
		this.x += (float)this.dir * this.speedX * 0.1f;
		if (!this.os.IsLocGround((int)this.x + 10 * this.dir, (int)this.y + 8, false) || this.os.IsLocWall(this.x + 10f * (float)this.dir, this.y - 8f, true, false, false))
		{
			this.x = num2;
		}
		// Facing flips partway through fbturn, at frame 17 of 24.
		if (this.time == 17)
		{
			base.SetDir(-this.dir, false);
		}
		if (this.time >= 24)
		{
			if ((double)Mathf.Abs(this.x - this.startX) > 32.0)
			{
				this.StartRun();
				return;
			}
			this.StartIdle();
		}
	}

	private bool CheckStartAttack()
	{
		// Needs the player within 30 px vertically and in play, and within 60 px horizontally
		// either now or at a position projected 40 speed steps ahead (speedX 1 projects 40 px).
		if ((double)Mathf.Abs(this.player.locY - this.y) > 30.0)
		{
			return false;
		}
		if (!this.player.InPlay(false, true))
		{
			return false;
		}
		float num = this.player.locX + this.player.speedX * 40f;
		return (double)Mathf.Abs(this.player.locX - this.x) <= 60.0 || (double)Mathf.Abs(num - this.x) <= 60.0;
	}

	/// <summary>
	/// Braking slide like DoTurn, but it still reacts to throwables, bashes and the reaction timer,
	/// and idles once the easing finishes.
	/// </summary>
	private void DoStop()
	{
		this.speedX = this.easeSpeed.FrameEvent();
		float num2 = this.x;
		this.x += (float)this.dir * this.speedX * 0.1f;
		if (!this.os.IsLocGround((int)this.x + 10 * this.dir, (int)this.y + 8, false) || this.os.IsLocWall(this.x + 10f * (float)this.dir, this.y - 8f, true, false, false))
		{
			this.x = num2;
		}
		if (this.CheckHitThrowable())
		{
			return;
		}
		if (this.CheckCloseAttack(40, 30, -15, 10 * this.dir, 0, true))
		{
			this.StartCloseAttack(false);
			return;
		}
		if (this.flameOn && !this.DoFlames())
		{
			this.StopFlame();
			this.SetFlame(false, "fbidle");
		}
		if (this.CheckTurnFromReaction())
		{
			return;
		}
		if (this.easeSpeed.IsDone())
		{
			this.StartIdle();
		}
	}

	public override void InactivateObject()
	{
		// Stops the flame so the loop is returned before deactivation.
		this.StopFlame();
		base.InactivateObject();
	}

	public override void Kill()
	{
		// Returns the loop without playing FlamerEnd.
		if (this.flameLoop != null)
		{
			this.snd.ReturnEnemyLoop(this.flameLoop, true);
			this.flameLoop = null;
		}
		base.Kill();
	}

	protected override bool CheckHurtStandard(Hurt.Standard inHurt)
	{
		// A dash within 28 px vertically and 40 px horizontally counts as a 20-point kick. The
		// push direction points away from the dasher (1 when the dash came from the left), and
		// returning true skips the base check.
		if (inHurt.type == "dash")
		{
			float num = Mathf.Abs(inHurt.x - this.x);
			if ((double)Mathf.Abs(inHurt.y - this.y) < 28.0 && (double)num < 40.0)
			{
				int inDir = -1;
				if (inHurt.x < this.x)
				{
					inDir = 1;
				}
				this.os.effects.AddEffect("smoke2", 4, this.x - (float)(10 * this.dir), this.y - 20f, 0f, 0f, this.dir, null, "Effects", 0, 0, null, 0, 1f, 1f, null, null);
				this.DoGetHurt("kick", 20, inDir);
				this.snd.PlayKick();
				return true;
			}
		}
		return base.CheckHurtStandard(inHurt);
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		this.CheckScore();
		this.CheckLeaveHealthPickup();
		this.StopFlame();
		this.SetAnim("fbdying", false);
		// keepInactive is cleared so the dying sequence can run to completion.
		this.keepInactive = false;
		base.StartDying(inVer, inVal, inDir);
	}

	protected override void DoDying()
	{
		// Dying timeline: at frame 1 debris is thrown, at 60 the ignite sound plays, from 60 on
		// puffs appear at frames ≡0 and ≡6 mod 15, and at 123 it ends in fire and an explosion.
		if (this.time == 1)
		{
			Sprite[] spriteFrames = this.gfx.GetSpriteFrames(this.frames, new int[]
			{
				27,
				28,
				29,
				30,
				31
			});
			this.os.flyingObjects.StartLargeDebris(spriteFrames, this.x + (float)(10 * this.dir), this.y - 10f, this.dir, -2f, this.dir, 1000, 24, 0, 0.2f).SetAnimation(7, false, false, false).SetLayer("Enemies1", 0).SetBounceEffect("smoke1").SetBounceSound("ShieldDrop", "level");
		}
		if (this.time == 60)
		{
			this.snd.PlayLevelGameSound("Ignite", this.x - this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time > 59)
		{
			if (this.time % 15 == 0)
			{
				this.os.effects.AddEffect(this.puff, 3, this.x - (float)(5 * this.dir), this.y - 20f, 0f, 0f, this.dir, null, "Effects", 0, 0, null, 0, 1f, 1f, null, null);
			}
			if (this.time % 15 == 6)
			{
				this.os.effects.AddEffect(this.puff, 3, this.x - (float)this.dir, this.y - 26f, 0f, 0f, this.dir, null, "Effects", 0, 0, null, 0, 1f, 1f, null, null);
			}
		}
		this.enemy.SetPos(this.x, this.y - this.yOffset);
		base.UpdateAnim();
		if (this.time >= 123)
		{
			// The molotov fire receives 240, the same number the flame bursts and the flash
			// rocket's ground fires use.
			this.os.StartMolotovFire(this.x, this.y, Hurt.Source.hostile, 0, 240, true, false);
			if (this.gfx.gore >= 2)
			{
				this.os.StartGore(this.x, this.y - 20f, 1f, 3f);
			}
			this.os.StartBigExplosion(this.x, this.y - 20f, 1, 0f, -2f, "Walls", true, 0, 0, 1f, true);
			this.Kill();
		}
	}

	protected override void DoHurtShot(int[] inHurtArray)
	{
		// Hits whose direction entry differs from the facing ricochet off as metal and do no
		// damage. Other hits also start the reaction timer, so the enemy may turn toward a shooter
		// behind it.
		if (inHurtArray[1] != this.dir)
		{
			this.snd.PlayHitMetal(this.x - this.os.GetPlayerCenterX());
			this.os.effects.AddRichochet((int)(this.x + UnityEngine.Random.Range(16f, 26f) * (float)this.dir), inHurtArray[3], inHurtArray[1]);
			return;
		}
		if (this.reactionTime == 0)
		{
			this.reactionTime = 1;
		}
		base.DoHurtShot(inHurtArray);
	}

	public override bool CheckBeHurt(Hurt.Standard inHurt)
	{
		// Rejects hurts more than 24 px ahead of the facing side, e.g. facing right at x 100, a
		// hurt at 130 is ignored while one at 120 goes to the base check.
		return (this.dir != 1 || (double)inHurt.x <= (double)this.x + 24.0) && (this.dir != -1 || (double)inHurt.x >= (double)this.x - 24.0) && base.CheckBeHurt(inHurt);
	}

	/// <summary>
	/// Shared by run, turn and stop; StartRun eases it up and the stop or turn paths ease it down
	/// to 0.
	/// </summary>
	private Easing easeSpeed;

	private int runSpeed = 7;

	private bool flameOn;

	/// <summary>
	/// Counts frames since SetFlame; it drives the 7-frame emission and the opening burst.
	/// </summary>
	private int flameboyTime;

	private int reactionTime;

	/// <summary>
	/// Counts flame frames and enforces the 240-frame minimum burst.
	/// </summary>
	private int attackTime;

	/// <summary>
	/// Alternates between 1 and -1 with each flame so the spray fans up and down.
	/// </summary>
	private int shootDirY = 1;

	/// <summary>
	/// Non-null only while a flame burst holds a looping sound.
	/// </summary>
	private AudioSource flameLoop;

	private float startX;

	private int startDir;

	private Sprite[] puff;

	protected ScorePool score;
}
