/*
 * Runs a breakable trap doll built from a top sprite and a bottom sprite, with its phase stored in
 * top.status. Start places the doll and gives it 60 health. FrameEvent then slides it to toX,
 * waits 30 frames, plays a pop-up sequence, and swings it around toX with easeX, knocking back the
 * closest player caught in its box and hitting objects. DoGetHurt flashes the top, or at zero
 * health ExplodeDoll scatters debris and deactivates the doll. Every call to the controller is
 * skipped when the controller is null.
 */
using System;
using UnityEngine;

public class EnemySlicerDoll : Hurtable
{
	public EnemySlicerDoll(Main inMain, Sprite[] inFrames, EnemySistersTrap inConTroller)
	{
		base.SetGeneralVars(inMain, 0, 0);
		this.frames = inFrames;
		this.controller = inConTroller;
		// Only the top gets a randomized sort value above 50; the bottom stays at 1.
		this.top = new SpriteObject(this.main, "dolltop", null, 0, 0, null, "Level", 50 + (int)(this.os.GetRandomNumber() * 10f), 1f, 1f, false);
		this.bottom = new SpriteObject(this.main, "dollbottom", this.frames[53], 0, 0, null, "Level", 1, 1f, 1f, false);
		this.easeX = new Easing(0f);
		// Builds seven single-frame debris arrays from frames 47 to 53. ExplodeDoll throws the
		// first six from the doll and the seventh from the bottom's position.
		this.debris = new Sprite[7][];
		for (int i = 0; i < 7; i++)
		{
			this.debris[i] = new Sprite[]
			{
				this.frames[47 + i]
			};
		}
		string path = "Audio/Voices/EnemySisters/Traps/";
		base.snd.AddLevelClip("TrapStart", path + "TrapStart");
		base.snd.AddLevelClip("TrapHit", path + "TrapHit");
		base.snd.AddLevelClip("TrapDestruct", path + "TrapDestruct");
		base.SetHitSize(22, 22, 48, 4, true);
		base.SetBulletHitSize(12, 12, 46, 4, null, 0, false);
	}

	/// <summary>
	/// Reactivates the doll: it resets health, the hurt flash and the status timer and shows both
	/// sprites. Nothing in FrameEvent happens until this sets isActive.
	/// </summary>
	public void Start(float inX, int inToX, float inY)
	{
		this.isActive = true;
		this.x = inX;
		this.y = inY;
		this.toX = inToX;
		this.health = 60;
		this.hurtInt = 0;
		this.top.time = 0;
		this.top.status = "start";
		this.top.SetSprite(this.frames[54]);
		this.top.SetActive(true);
		this.top.SetPos(this.x + 12f, this.y + 21f);
		this.top.SetLayer("Level");
		this.bottom.SetPos(this.x, this.y + 17f);
		this.bottom.SetActive(true);
		this.bottom.SetLayer("Level");
		this.top.time = 0;
		this.gfx.SetNormalColor(this.top.renderer);
		this.SetCanBeHurt(true);
	}

	public override bool FrameEvent()
	{
		if (!this.isActive)
		{
			return false;
		}
		this.top.time++;
		// i is the frame count within the current status. Every transition resets top.time to 0,
		// so a new status starts counting at 1.
		int i = this.top.time;
		if (this.hurtInt > 0)
		{
			this.hurtInt--;
			if (this.hurtInt == 0)
			{
				this.gfx.SetNormalColor(this.top.renderer);
			}
		}
		string status = this.top.status;
		if (status != null)
		{
			if (status == "start")
			{
				// Eases x toward toX. Within half a unit, the doll switches to wait and sends
				// StopMove to the controller.
				this.x = this.os.LimitSmoothTo(1f, this.x, (float)this.toX, 2f, 0.2f);
				this.top.SetPosX(this.x);
				this.bottom.SetPosX(this.x);
				if (Mathf.Abs(this.x - (float)this.toX) < 0.5f)
				{
					this.top.status = "wait";
					this.top.time = 0;
					if (this.controller != null)
					{
						this.controller.TrapSoundEvent("StopMove");
					}
				}
			}
			else if (status == "wait")
			{
				// After 30 frames the doll rises. The start sound is panned by its offset from
				// GetPlayerCenterX.
				if (i >= 30)
				{
					this.top.status = "up";
					this.top.time = 0;
					this.snd.PlayLevelGameSound("TrapStart", this.x - this.os.GetPlayerCenterX(), 1f);
				}
			}
			else if (status == "up")
			{
				// The pop-up is keyed to frames: smoke, debris and a camera bounce on frame 1,
				// sprite swaps from frame 4 to frame 48, and the swing starts on frame 50.
				if (i == 1)
				{
					this.top.SetSprite(this.frames[63]);
					this.top.SetPos(this.x, this.y);
					this.os.effects.AddEffect("smoke1", 4, this.x, this.y - 4f, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
					this.os.flyingObjects.StartDebrisExplosion(2, this.x - 14f, this.x + 14f, this.y - 20f, this.y, 1, 0, true, 1f, 1f);
					this.os.BounceCam(2f, 4f);
				}
				else if (i == 4)
				{
					this.top.SetSprite(this.frames[41]);
					this.top.SetPos(this.x, this.y - 1f);
				}
				else if (i == 8)
				{
					this.top.SetPos(this.x, this.y);
				}
				else if (i == 30)
				{
					this.top.SetSprite(this.frames[42]);
				}
				else if (i == 36)
				{
					this.top.SetSprite(this.frames[43]);
				}
				else if (i == 41)
				{
					this.top.SetSprite(this.frames[41]);
				}
				else if (i == 45)
				{
					this.top.SetSprite(this.frames[42]);
				}
				else if (i == 48)
				{
					this.top.SetSprite(this.frames[43]);
				}
				else if (i == 50)
				{
					this.top.status = "run";
					if (this.controller != null)
					{
						this.controller.TrapSoundEvent("StartSpin");
					}
					this.top.time = 0;
					// easeX starts at 0 and heads to +100 when toX is below 7768, otherwise to
					// -100.
					this.easeX.Start(0f, (this.toX < 7768) ? 100 : -100, 100, false, false, false);
					this.top.SetSprite(this.frames[44]);
				}
			}
			else if (status == "run")
			{
				// Position is toX plus the eased offset, so the doll swings around its stop point.
				this.x = (float)this.toX + this.easeX.FrameEvent();
				this.top.SetPosX((int)this.x);
				this.bottom.SetPosX((int)this.x);
				if (this.easeX.IsDone())
				{
					Easing easeX = this.easeX;
					float num = this.easeX.endVal;
                    int end;
					// Each finished ease restarts from its end value toward the opposite side, for
					// example +100 to -100, using 200 instead of 100 as its third argument.
					if (this.easeX.endVal < 0)
					{
						end = 100;
					}
					else
					{
						end = -100;
					}
					easeX.Start(num, end, 200, false, false, false);
				}
				// The spin cycles frames 44, 45 and 46, changing every two ticks within each
				// six-tick period.
				if (i % 6 == 0)
				{
					this.top.SetSprite(this.frames[44]);
				}
				if (i % 6 == 2)
				{
					this.top.SetSprite(this.frames[45]);
				}
				if (i % 6 == 4)
				{
					this.top.SetSprite(this.frames[46]);
				}
				Player player = this.os.GetClosestPlayer(this.x, this.y, true);
				// The hit box reaches 16 units either side of x and from 44 above y down to y. The
				// player is pushed away from the doll's centre.
				if (player.health > 0 && player.InPlay(true, true) && (float)player.locX <= this.x + 16f && (float)player.locX >= this.x - 16f && (float)player.locY >= this.y - 44f && (float)player.locY <= this.y)
				{
					this.os.effects.AddEffect("smoke2", 4, (float)player.locX, (float)player.locY - 24f, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
					int dir = ((float)player.locX < this.x) ? -1 : 1;
					player.SetHit(dir, 8f, -4f, 20, false, Hurt.Source.undefined, false);
					this.snd.PlayLevelGameSound("TrapHit", this.x - this.os.GetPlayerCenterX(), 1f);
				}
				// On every tenth run frame, active objects receive a hitobject event for a box 30
				// wide and 50 tall.
				if (i % 10 == 0 && this.os.EventCallActiveObjects("hitobject", new float[]
				{
					this.x - 15f,
					this.x + 15f,
					this.y - 40f,
					this.y + 10f,
					1f
				}))
				{
					this.os.effects.AddEffect("smoke2", 4, (float)player.locX, (float)player.locY - 24f, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
					this.snd.PlayLevelGameSound("TrapHit", this.x - this.os.GetPlayerCenterX(), 1f);
				}
			}
		}
		// CheckShot runs on every active frame; CheckIfShootable decides when a shot counts.
		this.CheckShot();
		return true;
	}

	public override bool CheckIfShootable()
	{
		// The doll is shootable while running, or from the second frame of rising; CheckIfHurtable
		// allows the whole rise.
		return this.top.status == "run" || (this.top.status == "up" && this.top.time >= 2);
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		// Example: from 60 health, three 20-point hits destroy it. Smaller totals flash the top
		// for 5 frames, and FrameEvent clears the flash through hurtInt.
		this.health -= inVal;
		if (this.health <= 0)
		{
			this.ExplodeDoll();
		}
		else
		{
			this.gfx.SetHitColor(this.top.renderer);
			this.hurtInt = 5;
		}
		return true;
	}

	public override bool CheckIfHurtable()
	{
		return this.top.status == "run" || this.top.status == "up";
	}

	/// <summary>
	/// Requests the pickup and sound first, then throws debris from the current position. It then
	/// hides both sprites and sets status to idle, so FrameEvent stops and Start can reuse the
	/// doll.
	/// </summary>
	private void ExplodeDoll()
	{
		if (this.controller != null)
		{
			this.controller.GetHealthPickup((int)this.x, (int)this.y);
		}
		this.snd.PlayLevelGameSound("TrapDestruct", this.x - this.os.GetPlayerCenterX(), 1f);
		this.os.flyingObjects.StartDebrisExplosion(2, this.x - 20f, this.x + 20f, this.y - 40f, this.y, 1, 0, true, 1f, 1f);
		for (int i = 0; i < 5; i++)
		{
			float offX = (float)UnityEngine.Random.Range(-10, 10);
			int dir = (offX < 0f) ? -1 : 1;
			this.os.flyingObjects.StartDebris(11, this.x + offX, this.y - (float)UnityEngine.Random.Range(10, 40), UnityEngine.Random.Range(1f, 4f) * (float)dir, -UnityEngine.Random.Range(1f, 4f), 3, 0, 480);
			this.os.flyingObjects.StartDebris(14, this.x + offX, this.y - (float)UnityEngine.Random.Range(10, 40), UnityEngine.Random.Range(1f, 4f) * (float)dir, -UnityEngine.Random.Range(1f, 4f), 3, 0, 480);
		}
		for (int j = 0; j < 6; j++)
		{
			float offX2 = (float)UnityEngine.Random.Range(-10, 10);
			int dir2 = (offX2 < 0f) ? -1 : 1;
			this.os.flyingObjects.StartLargeDebris(this.debris[j], this.x + offX2, this.y - (float)UnityEngine.Random.Range(10, 40), UnityEngine.Random.Range(1f, 4f) * (float)dir2, -UnityEngine.Random.Range(1f, 4f), dir2, 0, 8, 0, 0f);
		}
		this.os.flyingObjects.StartLargeDebris(this.debris[6], this.bottom.x, this.bottom.y, 1f, -1f, 1, 0, 8, 0, 0f);
		this.os.effects.AddEffect("smoke1", 4, this.x + (float)UnityEngine.Random.Range(-10, 10), this.y - 10f, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
		this.os.effects.AddEffect("smoke1", 4, this.x + (float)UnityEngine.Random.Range(-10, 10), this.y - 30f, 0f, 0f, 1, null, "Effects", 0, 0, null, 6, 1f, 1f);
		this.top.SetActive(false);
		this.bottom.SetActive(false);
		this.isActive = false;
		this.top.status = "idle";
		this.SetCanBeHurt(false);
		if (this.controller != null)
		{
			this.controller.TrapSoundEvent("StopSpin");
		}
	}

	public override void SetCanBeHurt(bool inVal)
	{
		// isHostile follows hurtability, so a destroyed or killed doll is neither.
		this.isHostile = inVal;
		base.SetCanBeHurt(inVal);
	}

	public override void Kill()
	{
		// After Kill, top and bottom are null, so Start can no longer be used.
		this.frames = null;
		if (this.top != null)
		{
			this.top.Kill();
			this.top = null;
		}
		if (this.bottom != null)
		{
			this.bottom.Kill();
			this.bottom = null;
		}
		this.easeX = null;
		this.frames = null;
		this.debris = null;
		this.isActive = false;
		this.SetCanBeHurt(false);
	}

	public bool isActive;

	public SpriteObject top;

	public SpriteObject bottom;

	public Sprite[] frames;

	private EnemySistersTrap controller;

	private Sprite[][] debris;

	public Easing easeX;

	/// <summary>
	/// toX is where the start phase stops and the centre of the run swing.
	/// </summary>
	public int toX;

	/// <summary>
	/// hurtInt holds the frames left of the hit flash.
	/// </summary>
	public int hurtInt;

	public delegate void TrapSoundEvent(string id);
}
