/*
 * Runs a squad of six saw drones for a boss mech. The outer controller schedules when each drone
 * enters, slides sideways and launches its attack, and each inner drone runs its own movement and
 * animation state machines. The owner calls StartDrones to arm the squad and then FrameEvent once
 * per frame. Each frame the controller advances its timeline, ticks every drone, then mixes one
 * shared saw sound from the nearest drone whose sawOn flag is set. All timings are frame counts
 * multiplied by a speed value picked from the mech's health, so a more damaged mech gets shorter
 * schedules.
 */
using System;
using UnityEngine;

public class ShogunMechDrones
{
	/// <summary>
	/// Builds all six drones up front, so later attacks only reuse them. middleX is copied from the
	/// mech here and recomputed on every StartDrones.
	/// </summary>
	public ShogunMechDrones(Main inMain, ShogunMech inMech, Sprite[] inFrames)
	{
		this.main = inMain;
		this.mech = inMech;
		this.game = this.main.game;
		this.snd = this.main.snd;
		this.middleX = inMech.middleX;
		// droneLength bounds every loop over droneArray; Kill sets it to zero when it drops the
		// array.
		this.droneLength = 6;
		this.droneArray = new ShogunMechDrones.ShogunMechDrone[this.droneLength];
		for (int i = 0; i < this.droneLength; i++)
		{
			this.droneArray[i] = new ShogunMechDrones.ShogunMechDrone(this.main, this, this.mech, inFrames);
		}
		this.status = "idle";
		this.time = 0;
	}

	/// <summary>
	/// inVersion picks the pattern: after entry the status becomes "run" + version, and FrameEvent
	/// has handlers only for run1 and run2. Example: mech.middleX 400 with inDir -1 gives middleX
	/// 315.
	/// </summary>
	public void StartDrones(int inVersion, int inDir)
	{
		this.version = inVersion;
		this.status = "enter";
		this.dir = inDir;
		this.time = 0;
		this.middleX = this.mech.middleX + 85 * this.dir;
		// Below 30% health the speed is 8, below 50% it is 9, below 70% it is 10, otherwise 11.
		// Every schedule step is a multiple of speed, so DoRun1's plow step at 54*speed falls on
		// frame 432 at speed 8 but on frame 594 at speed 11.
		if ((double)this.mech.health < (double)this.mech.startHealth * 0.3)
		{
			this.speed = 8;
		}
		else if ((double)this.mech.health < (double)this.mech.startHealth * 0.5)
		{
			this.speed = 9;
		}
		else if ((double)this.mech.health < (double)this.mech.startHealth * 0.7)
		{
			this.speed = 10;
		}
		else
		{
			this.speed = 11;
		}
	}

	/// <summary>
	/// The controller's own step runs before the drones tick, so a MoveDroneX or StartRun issued
	/// this frame takes effect in the same tick. The sound is mixed last, from the positions the
	/// drones just moved to.
	/// </summary>
	public void FrameEvent()
	{
		if (this.status == "idle")
		{
			return;
		}
		// The increment happens before the handlers check the timer, so the first tick after a
		// reset sees time 1, not 0.
		this.time++;
		if (this.status == "enter")
		{
			this.DoEnter();
		}
		else if (this.status == "run1")
		{
			this.DoRun1();
		}
		else if (this.status == "run2")
		{
			this.DoRun2();
		}
		for (int i = 0; i < this.droneLength; i++)
		{
			this.droneArray[i].FrameEvent();
		}
		this.DoSawLoop();
	}

	/// <summary>
	/// Releases drones 0 to 5 five frames apart, on frames 1, 6, 11, 16, 21 and 26. On frame 100,
	/// which is not scaled by speed, it hands over to the chosen run pattern with the timer reset.
	/// </summary>
	private void DoEnter()
	{
		if (this.time == 1)
		{
			this.Enter(0);
		}
		if (this.time == 6)
		{
			this.Enter(1);
		}
		if (this.time == 11)
		{
			this.Enter(2);
		}
		if (this.time == 16)
		{
			this.Enter(3);
		}
		if (this.time == 21)
		{
			this.Enter(4);
		}
		if (this.time == 26)
		{
			this.Enter(5);
		}
		if (this.time == 100)
		{
			this.status = "run" + this.version;
			this.time = 0;
		}
	}

	/// <summary>
	/// Finds the nearest drone whose saw is on and derives target volume and pan from it. Volume,
	/// pitch and pan then creep toward their targets by fixed steps each frame instead of jumping.
	/// </summary>
	private void DoSawLoop()
	{
		bool flag = false;
		float num = 10000f;
		int num2 = 0;
		float playerCenterX = this.game.GetPlayerCenterX();
		float playerCenterY = this.game.GetPlayerCenterY();
		for (int i = 0; i < this.droneLength; i++)
		{
			if (this.droneArray[i].sawOn)
			{
				if (!flag)
				{
					flag = true;
				}
				// The distance is the larger of the horizontal gap and three times the vertical
				// gap. A drone 100 px off vertically therefore counts as 300, which is farther
				// than one 200 px off horizontally.
				float num3 = Mathf.Max(Mathf.Abs(playerCenterX - this.droneArray[i].sprite.x), Mathf.Abs(playerCenterY - this.droneArray[i].sprite.y) * 3f);
				if (num3 < num)
				{
					num2 = i;
					num = num3;
				}
			}
		}
		if (flag)
		{
			// The target volume falls linearly to zero at 800 px: a distance of 200 gives 0.75.
			// Volume moves only 0.01 per frame, so rising from 0 to 0.75 takes 75 frames. When
			// volume already equals the target, the else branch still lowers it, so it hovers one
			// step around the target.
			float num4 = Mathf.Max(0f, 1f - num / 800f);
			if (num4 > this.sawVol)
			{
				this.sawVol += 0.01f;
			}
			else if (num4 <= this.sawVol)
			{
				this.sawVol -= 0.01f;
			}
			// Pitch follows the current volume: volume 0 gives 0.8 and volume 1 gives 1.2.
			this.sawPitch = 0.8f + this.sawVol * 0.4f;
			// The pan target is the chosen drone's horizontal offset divided by 300 and clamped to
			// ±0.6. A drone 150 px right of the player gives 0.5, and the pan moves 0.02 per frame
			// toward it.
			float num5 = Mathf.Clamp((this.droneArray[num2].sprite.x - playerCenterX) / 300f, -0.6f, 0.6f);
			if (num5 > this.sawPan)
			{
				this.sawPan += 0.02f;
			}
			else if (num5 < this.sawPan)
			{
				this.sawPan -= 0.02f;
			}
			// This flag records that the controller holds a loop. It is separate from each drone's
			// own sawOn, which only says whether that drone joins the mix.
			if (!this.sawOn)
			{
				this.StartSawLoop();
				this.sawOn = true;
			}
			// Volume, pan and pitch are applied only while a loop source is actually held.
			if (this.sawLoop != null)
			{
				this.sawLoop.volume = this.sawVol;
				this.sawLoop.panStereo = this.sawPan;
				this.sawLoop.pitch = this.sawPitch;
				return;
			}
		}
		else if (this.sawOn)
		{
			// With no saw active, volume fades by 0.02 per frame, so 0.5 takes 25 frames. The loop
			// is returned on the frame after volume reaches zero.
			if (this.sawVol > 0f)
			{
				this.sawVol -= 0.02f;
				if (this.sawVol < 0f)
				{
					this.sawVol = 0f;
				}
				if (this.sawLoop != null)
				{
					this.sawLoop.volume = this.sawVol;
				}
			}
			else
			{
				this.StopSawLoop();
				this.sawOn = false;
			}
		}
	}

	/// <summary>
	/// Launches drones from 5 down to 0, one every 6*speed frames. Two speed-units before each
	/// launch, the drones still waiting slide up one slot, so every drone launches from slot 5. The
	/// drones nearer the front get shorter move times (10*speed up to 14*speed), so they arrive
	/// first.
	/// </summary>
	private void DoRun1()
	{
		if (this.time == 1)
		{
			this.StartRun(5, 3);
		}
		if (this.time == 4 * this.speed)
		{
			this.MoveDroneX(4, 5, 10 * this.speed);
			this.MoveDroneX(3, 4, 11 * this.speed);
			this.MoveDroneX(2, 3, 12 * this.speed);
			this.MoveDroneX(1, 2, 13 * this.speed);
			this.MoveDroneX(0, 1, 14 * this.speed);
		}
		if (this.time == 6 * this.speed)
		{
			this.StartRun(4, 3);
		}
		if (this.time == 10 * this.speed)
		{
			this.MoveDroneX(3, 5, 10 * this.speed);
			this.MoveDroneX(2, 4, 11 * this.speed);
			this.MoveDroneX(1, 3, 12 * this.speed);
			this.MoveDroneX(0, 2, 13 * this.speed);
		}
		if (this.time == 12 * this.speed)
		{
			this.StartRun(3, 3);
		}
		if (this.time == 16 * this.speed)
		{
			this.MoveDroneX(2, 5, 10 * this.speed);
			this.MoveDroneX(1, 4, 11 * this.speed);
			this.MoveDroneX(0, 3, 12 * this.speed);
		}
		if (this.time == 18 * this.speed)
		{
			this.StartRun(2, 3);
		}
		if (this.time == 22 * this.speed)
		{
			this.MoveDroneX(1, 5, 10 * this.speed);
			this.MoveDroneX(0, 4, 11 * this.speed);
		}
		if (this.time == 24 * this.speed)
		{
			this.StartRun(1, 3);
		}
		if (this.time == 28 * this.speed)
		{
			this.MoveDroneX(0, 5, 10 * this.speed);
		}
		if (this.time == 30 * this.speed)
		{
			this.StartRun(0, 3);
		}
		// This step waits for the mech. Decrementing time cancels the next frame's increment, so
		// the same check repeats every frame until WaitingDrones is true, and StartPlow is then
		// called exactly once.
		if (this.time == 54 * this.speed)
		{
			if (this.mech.WaitingDrones())
			{
				this.mech.StartPlow();
			}
			else
			{
				this.time--;
			}
		}
		// Finishing needs both conditions: the timer must be past the plow step and every drone
		// must be idle again.
		if (this.time > 54 * this.speed && this.CheckDronesDone())
		{
			this.status = "idle";
			this.time = 0;
		}
	}

	/// <summary>
	/// Launches drones alternately from the two outer ends inward: 5, 0, 4, 1, 3, 2. The right-hand
	/// drones get drone run version 1 and the left-hand ones version 2, with gaps of 11 or 10
	/// speed-units and no sideways shifts.
	/// </summary>
	private void DoRun2()
	{
		if (this.time == 1)
		{
			this.StartRun(5, 1);
		}
		if (this.time == 11 * this.speed)
		{
			this.StartRun(0, 2);
		}
		if (this.time == 22 * this.speed)
		{
			this.StartRun(4, 1);
		}
		if (this.time == 33 * this.speed)
		{
			this.StartRun(1, 2);
		}
		if (this.time == 43 * this.speed)
		{
			this.StartRun(3, 1);
		}
		if (this.time == 53 * this.speed)
		{
			this.StartRun(2, 2);
		}
		if (this.time == 100 * this.speed)
		{
			if (this.mech.WaitingDrones())
			{
				this.mech.StartPlow();
			}
			else
			{
				this.time--;
			}
		}
		if (this.time > 100 * this.speed && this.CheckDronesDone())
		{
			this.status = "idle";
			this.time = 0;
		}
	}

	/// <summary>
	/// A drone counts as done only when its status is back to idle. An empty squad returns true.
	/// </summary>
	private bool CheckDronesDone()
	{
		for (int i = 0; i < this.droneLength; i++)
		{
			if (!this.droneArray[i].IsDone())
			{
				return false;
			}
		}
		return true;
	}

	private void StartRun(int inNr, int inVer)
	{
		this.droneArray[inNr].StartRun(inVer);
	}

	/// <summary>
	/// Computes a slot's x position: middleX + (-170 + 64*pos) * dir. Example: middleX 485, dir 1,
	/// pos 5 gives 485 + 150 = 635. inTime is the ease length in frames.
	/// </summary>
	private void MoveDroneX(int inNr, int inPos, int inTime)
	{
		int inX = this.middleX + (-170 + inPos * 64) * this.dir;
		this.droneArray[inNr].MoveDroneX(inX, inTime);
	}

	private void Enter(int inNr)
	{
		// Entry slots use -160 rather than the -170 of MoveDroneX, so entry positions sit 10 px
		// toward +dir of the run slots with the same index.
		float inX = (float)this.middleX + (-160f + (float)inNr * 64f) * (float)this.dir;
		this.droneArray[inNr].Enter(this.dir, inX, inNr, this.speed);
	}

	private void StopSawLoop()
	{
		if (this.sawLoop != null)
		{
			this.snd.ReturnEnemyLoop(this.sawLoop, true);
			this.sawLoop = null;
		}
	}

	/// <summary>
	/// Requests a loop only when none is held. Volume is reset to zero so the loop starts silent
	/// and DoSawLoop fades it in.
	/// </summary>
	private void StartSawLoop()
	{
		if (this.sawLoop == null)
		{
			this.sawLoop = this.snd.StartEnemyLoop("SawDroneLoop", this.sawPan, "level", 0f, null);
			this.sawVol = 0f;
			this.sawPitch = 1f;
			this.sawPitch = 0f;
		}
	}

	/// <summary>
	/// Only drones that are still active puff smoke and are destroyed; idle drones are left as they
	/// are. Setting the controller idle makes FrameEvent return at once from then on.
	/// </summary>
	public void ShogunDying()
	{
		if (this.droneArray != null)
		{
			for (int i = 0; i < this.droneLength; i++)
			{
				this.droneArray[i].ShogunDying();
			}
		}
		this.StopSawLoop();
		this.sawOn = false;
		this.status = "idle";
	}

	/// <summary>
	/// Full teardown: stops the shared loop, kills every drone and drops all references, including
	/// the drone array.
	/// </summary>
	public void Kill()
	{
		this.StopSawLoop();
		if (this.droneArray != null)
		{
			for (int i = 0; i < this.droneLength; i++)
			{
				this.droneArray[i].Kill();
			}
			this.droneArray = null;
			this.droneLength = 0;
		}
		this.main = null;
		this.game = null;
		this.mech = null;
		this.snd = null;
	}

	private Main main;

	private Snd snd;

	private Game game;

	private ShogunMech mech;

	private ShogunMechDrones.ShogunMechDrone[] droneArray;

	private int droneLength;

	/// <summary>
	/// Holds "idle", "enter", "run1" or "run2"; FrameEvent dispatches on it.
	/// </summary>
	private string status;

	/// <summary>
	/// Counts frames since the last state change. The run schedules compare it against multiples of
	/// speed.
	/// </summary>
	private int time;

	/// <summary>
	/// A frame multiplier used by every schedule. The default is replaced by StartDrones.
	/// </summary>
	private int speed = 10;

	private int version;

	/// <summary>
	/// Sign multiplier applied to every horizontal offset, which mirrors the whole formation. The
	/// drones copy it when they enter.
	/// </summary>
	public int dir;

	/// <summary>
	/// Horizontal anchor of the formation. The drones read it directly to pick their run targets.
	/// </summary>
	public int middleX;

	private AudioSource sawLoop;

	private bool sawOn;

	private float sawPan;

	private float sawPitch = 1f;

	private float sawVol;

	/// <summary>
	/// A single drone. It owns a body sprite plus a shine overlay and a ground-hit effect, both
	/// parented to the body so they follow it. Its x and y come from two Easing instances, and y
	/// gets an extra offset of mech.Curl(droneNr) scaled by curlPart. Its status state machine
	/// drives movement, and a separate animStatus table drives its frames.
	/// </summary>
	private class ShogunMechDrone
	{
		public ShogunMechDrone(Main inMain, ShogunMechDrones inDrones, ShogunMech inMech, Sprite[] inFrames)
		{
			this.main = inMain;
			this.snd = this.main.snd;
			this.game = this.main.game;
			this.gfx = this.main.gfx;
			this.mech = inMech;
			this.drones = inDrones;
			this.frames = inFrames;
			this.groundHitFrames = this.mech.groundHitFrames;
			this.sprite = new SpriteObject(this.main, "drone", this.frames[74], UnityEngine.Random.Range(420, 700), UnityEngine.Random.Range(-120, 30), null, "Enemies2", 10, 1f, 1f, false);
			this.shine = new SpriteObject(this.main, "shine", this.frames[99], 0, 0, this.sprite.GetTransform(), "Enemies2", 11, 1f, 1f, false);
			this.groundHit = new SpriteObject(this.main, "groundhit", this.groundHitFrames[0], 34, 0, this.sprite.GetTransform(), "Effects", 10, -1f, 1f, false);
			this.easeX = new Easing(0f);
			this.easeY = new Easing(0f);
			this.status = "idle";
		}

		/// <summary>
		/// The position is saved before this frame's move so DoSaw can measure per-frame
		/// displacement. Collision checks therefore use the position from the end of the previous
		/// frame.
		/// </summary>
		public void FrameEvent()
		{
			if (this.status == "idle")
			{
				return;
			}
			this.lastX = this.sprite.x;
			this.lastY = this.sprite.y;
			if (this.sprite.isActive)
			{
				this.CheckShot();
				this.CheckHurtPlayer();
			}
			this.time++;
			if (this.status == "enter")
			{
				this.DoEnter();
			}
			else if (this.status == "activate")
			{
				this.DoActivate();
			}
			else if (this.status == "run1")
			{
				this.DoRun1();
			}
			else if (this.status == "run2")
			{
				this.DoRun2();
			}
			else if (this.status == "run3")
			{
				this.DoRun3();
			}
			else if (this.status == "run4")
			{
				this.DoRun4();
			}
			else if (this.status == "tospin")
			{
				this.DoToSpin();
			}
			else if (this.status == "spin")
			{
				this.DoSpin();
			}
			this.DoAnim();
			if (this.sawOn)
			{
				this.DoSaw();
			}
		}

		/// <summary>
		/// The hit box is 32 px wide and runs from 8 px above the sprite y to 48 px below it, or to
		/// 20 px while the player ducks or slides. Knockback points away from the drone's x.
		/// </summary>
		private bool CheckHurtPlayer()
		{
			Player closestPlayer = this.game.GetClosestPlayer(this.sprite.x, this.sprite.y, true);
			if (closestPlayer.health > 0 && closestPlayer.InPlay(true, true))
			{
				float num = 48f;
				if (closestPlayer.IsDucking() || closestPlayer.IsSliding())
				{
					num = 20f;
				}
				if (closestPlayer.locX <= this.sprite.x + 16f && closestPlayer.locX >= this.sprite.x - 16f && closestPlayer.locY >= this.sprite.y - 8f && closestPlayer.locY <= this.sprite.y + num)
				{
					this.game.effects.AddEffect("smoke2", 4, closestPlayer.locX, closestPlayer.locY - 24f, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
					int inDir;
					if (closestPlayer.locX < this.sprite.x)
					{
						inDir = -1;
					}
					else
					{
						inDir = 1;
					}
					closestPlayer.SetHit(inDir, 2f, -4f, 20, false, Hurt.Source.hostile, false);
					this.snd.PlayLevelGameSound("SawDroneHit", this.sprite.x - this.game.GetPlayerCenterX(), 1f);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The shot box is 32 px wide with a half-height of 12, widened to 28 while the drone is
		/// spinning or about to spin. Any hit result is passed straight to the ricochet effect.
		/// </summary>
		private bool CheckShot()
		{
			float num = 12f;
			if (this.status == "spin" || this.status == "tospin")
			{
				num = 28f;
			}
			int[] array = this.game.CheckGotShot(1, this.sprite.x - 16f, this.sprite.x + 16f, this.sprite.y - num, this.sprite.y + num, true, 0, false);
			if (array != null)
			{
				this.game.effects.ShowMetalRicochet(array[2] - 4, array[3], array[1]);
				this.snd.PlayRicochet(this.sprite.x - this.game.GetPlayerCenterX());
				return true;
			}
			return false;
		}

		public bool IsDone()
		{
			return this.status == "idle";
		}

		/// <summary>
		/// The start x is offset by (droneNr - 2) * 50 * dir from the target. With dir 1, drone 0
		/// starts 100 px short of its target and drone 5 starts 150 px past it, then eases in over
		/// 8*speed frames while y drops from -200 to -100 over 6*speed frames.
		/// </summary>
		public void Enter(int inDir, float inX, int inDroneNr, int inSpeed)
		{
			this.dir = inDir;
			this.droneNr = inDroneNr;
			float inStart = inX + (float)(-2 + inDroneNr) * 50f * (float)this.dir;
			this.speed = inSpeed;
			this.easeX.Start(inStart, (int)inX, 8 * this.speed, false, false, false);
			this.easeY.Start(-200f, -100f, 6 * this.speed, false, false, false);
			this.status = "enter";
			this.time = 0;
			this.sprite.SetPos(inStart, -200f);
			this.sprite.SetDir(this.dir, false);
			this.sprite.SetActive(true);
			this.SetAnim("idle");
			// SetAnim has just shown the idle cycle's first frame. Rewinding by 5 frames per index
			// then restarts each drone's idle cycle, including its beep, staggered by index.
			this.animTime = -inDroneNr * 5;
			this.shine.SetActive(false);
		}

		/// <summary>
		/// The vertical curl term is curlPart times the mech's per-drone curl value. curlPart
		/// starts at 10 and shrinks once a run is under way.
		/// </summary>
		private void DoMove()
		{
			this.sprite.SetPos(this.easeX.FrameEvent(), this.easeY.FrameEvent() + this.mech.Curl(this.droneNr) * this.curlPart);
		}

		private void DoSmoke()
		{
			// Emits a smoke puff every second frame, and only while the drone is visible.
			if (this.time % 2 == 0 && this.sprite.isActive)
			{
				this.game.effects.AddEffect("smoke4", 3, this.sprite.x, this.sprite.y, UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.6f, 0f), 1, null, "Level", 10, 0, null, 0, 1f, 1f);
			}
		}

		private void DoEnter()
		{
			// Once the first drop has run its 6*speed frames, a second ease settles the drone at
			// -120.
			if (this.time == 6 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), -120f, 3 * this.speed, false, false, false);
			}
			this.DoMove();
		}

		public void MoveDroneX(int inX, int inTime)
		{
			// Restarts the ease from the current eased x, so a move issued mid-flight continues
			// from where the drone is.
			this.easeX.Start(this.easeX.FrameEvent(), (float)inX, inTime, false, false, false);
		}

		/// <summary>
		/// lastX and lastY are reset so DoSaw measures from the current spot. Setting sawOn makes
		/// the controller include this drone in the saw mix.
		/// </summary>
		public void StartRun(int inVersion)
		{
			this.version = inVersion;
			this.SetAnim("activate");
			this.status = "activate";
			this.time = 0;
			this.speedX = 0f;
			this.speedY = 0f;
			this.lastX = this.sprite.x;
			this.lastY = this.sprite.y;
			this.sawOn = true;
		}

		/// <summary>
		/// The drone hovers for 6*speed frames, then descends toward -70 and enters its run state.
		/// The "uptodown" animation replaces whatever activation frame is showing at that moment.
		/// </summary>
		private void DoActivate()
		{
			this.DoMove();
			this.DoSmoke();
			if (this.time == 6 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), -70f, 6 * this.speed, false, false, false);
				this.status = "run" + this.version;
				this.time = 0;
				this.SetAnim("uptodown");
			}
		}

		/// <summary>
		/// Runs one pass across and back. First it heads to middleX - 130*dir and dips to 8 at
		/// 13*speed, then at 17*speed it reverses toward middleX + 130*dir with the sprite flipped,
		/// and at 23*speed it begins its dive.
		/// </summary>
		private void DoRun1()
		{
			if (this.time == 3 * this.speed)
			{
				this.easeX.Start(this.easeX.FrameEvent(), (float)(this.drones.middleX - 130 * this.dir), 14 * this.speed, false, false, false);
				this.SetAnim("toforward");
			}
			if (this.time == 6 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), -80f, 6 * this.speed, false, false, false);
			}
			if (this.time == 13 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), 8f, 6 * this.speed, false, false, false);
				this.SetAnim("forwardtodown");
			}
			if (this.time == 17 * this.speed)
			{
				this.easeX.Start(this.easeX.FrameEvent(), (float)(this.drones.middleX + 130 * this.dir), 14 * this.speed, false, false, false);
				this.SetAnim("toforward");
				this.sprite.SetDir(-this.sprite.direction, false);
			}
			if (this.time == 23 * this.speed)
			{
				this.StartToSpin();
			}
			// curlPart loses 0.05 per frame after 12*speed. At speed 10 that spans frames 121 to
			// 230, taking curlPart from 10 down to 4.5 before StartToSpin.
			if (this.time > 12 * this.speed && this.curlPart > 0f)
			{
				this.curlPart -= 0.05f;
			}
			this.DoMove();
			this.DoSmoke();
		}

		/// <summary>
		/// Mirror of DoRun1: it heads out to middleX + 130*dir first, then reverses to middleX -
		/// 150*dir. Its drop to 8 starts one speed-unit earlier and lasts 8*speed frames.
		/// </summary>
		private void DoRun2()
		{
			if (this.time == 3 * this.speed)
			{
				this.easeX.Start(this.easeX.FrameEvent(), (float)(this.drones.middleX + 130 * this.dir), 14 * this.speed, false, false, false);
				this.SetAnim("toforward");
			}
			if (this.time == 6 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), -80f, 6 * this.speed, false, false, false);
			}
			if (this.time == 12 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), 8f, 8 * this.speed, false, false, false);
				this.SetAnim("forwardtodown");
			}
			if (this.time == 17 * this.speed)
			{
				this.easeX.Start(this.easeX.FrameEvent(), (float)(this.drones.middleX - 150 * this.dir), 14 * this.speed, false, false, false);
				this.SetAnim("toforward");
				this.sprite.SetDir(-this.sprite.direction, false);
			}
			if (this.time == 23 * this.speed)
			{
				this.StartToSpin();
			}
			if (this.time > 12 * this.speed && this.curlPart > 0f)
			{
				this.curlPart -= 0.05f;
			}
			this.DoMove();
			this.DoSmoke();
		}

		/// <summary>
		/// A direct attack. The drone sinks to 30 over 9*speed - 1 frames, slides to middleX -
		/// 150*dir, then rises toward -80 and switches straight to "tospin" without StartToSpin's
		/// own vertical ease.
		/// </summary>
		private void DoRun3()
		{
			if (this.time == 1)
			{
				this.easeY.Start(this.easeY.FrameEvent(), 30f, 9 * this.speed - 1, false, false, false);
			}
			else if (this.time == 5 * this.speed)
			{
				this.easeX.Start(this.easeX.FrameEvent(), (float)(this.drones.middleX - 150 * this.dir), 10 * this.speed, false, false, false);
			}
			else if (this.time == 11 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), -80f, 6 * this.speed, false, false, false);
				this.status = "tospin";
				this.time = 0;
			}
			else if (this.time > 12 * this.speed && this.curlPart > 0f)
			{
				this.curlPart -= 0.05f;
			}
			this.DoMove();
			this.DoSmoke();
		}

		/// <summary>
		/// Mirror of DoRun3, sliding to middleX + 150*dir instead.
		/// </summary>
		private void DoRun4()
		{
			if (this.time == 1)
			{
				this.easeY.Start(this.easeY.FrameEvent(), 30f, 9 * this.speed - 1, false, false, false);
			}
			else if (this.time == 5 * this.speed)
			{
				this.easeX.Start(this.easeX.FrameEvent(), (float)(this.drones.middleX + 150 * this.dir), 10 * this.speed, false, false, false);
			}
			else if (this.time == 11 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), -80f, 6 * this.speed, false, false, false);
				this.status = "tospin";
				this.time = 0;
			}
			else if (this.time > 12 * this.speed && this.curlPart > 0f)
			{
				this.curlPart -= 0.05f;
			}
			this.DoMove();
			this.DoSmoke();
		}

		/// <summary>
		/// Resets the timer for DoToSpin and lifts the drone toward -60 while it turns.
		/// </summary>
		private void StartToSpin()
		{
			this.status = "tospin";
			this.time = 0;
			this.easeY.Start(this.easeY.FrameEvent(), -60f, 8 * this.speed, false, false, false);
		}

		/// <summary>
		/// Winds up and dives. At 6*speed the drone faces the mech's middle. At 8*speed it plunges
		/// to 50 over 3*speed frames, nudges 10 px forward and starts its one-shot ground sound. At
		/// 11*speed it hits the ground.
		/// </summary>
		private void DoToSpin()
		{
			if (this.time == this.speed)
			{
				this.SetAnim("downtoup");
			}
			if (this.time == 6 * this.speed)
			{
				if (this.sprite.x < (float)this.mech.middleX)
				{
					this.sprite.SetDir(1, false);
				}
				else
				{
					this.sprite.SetDir(-1, false);
				}
				this.SetAnim("tospin");
			}
			if (this.time == 8 * this.speed)
			{
				this.easeY.Start(this.easeY.FrameEvent(), 50f, 3 * this.speed, false, true, false);
				this.easeX.Start(this.sprite.x, (int)this.sprite.x + 10 * this.sprite.direction, 3 * this.speed, false, false, false);
				this.StartAudioLoop("SawDroneGround");
				float inPan;
				// Pans the dive sound by which side of x 490 the drone is on.
				if (this.sprite.x > 490f)
				{
					inPan = 0.6f;
				}
				else
				{
					inPan = -6f;
				}
				this.snd.PlayLevelGameSound("SawDroneDive", inPan, 1f);
			}
			if (this.time == 11 * this.speed)
			{
				// Clearing sawOn drops this drone from the controller's saw mix. Zeroing curlPart
				// removes the curl offset for the slide, and curlPart is never raised again
				// anywhere.
				this.sawOn = false;
				this.curlPart = 0f;
				this.game.BounceCam(0f, 10f);
				this.status = "spin";
				this.time = 0;
				this.shine.SetActive(true);
				this.shine.SetAlpha(0f);
				// Slides 300 px in the facing direction over 10*speed frames.
				this.easeX.Start(this.sprite.x, (int)this.sprite.x + 300 * this.sprite.direction, 10 * this.speed, false, true, false);
				this.groundHit.SetActive(true);
				float inPan2;
				if (this.sprite.x > 490f)
				{
					inPan2 = 0.6f;
				}
				else
				{
					inPan2 = -6f;
				}
				this.snd.PlayLevelGameSound("SawDroneHit", inPan2, 1f);
			}
			this.DoAudioLoop();
			this.DoMove();
			this.DoSmoke();
		}

		/// <summary>
		/// Runs the ground slide and self-destruct on a schedule of speed-units. The shine fades in
		/// twice, the spin animations step forward, an explosion plays at 8*speed and the drone
		/// hides at 9*speed. The drone then waits for its ground sound to finish.
		/// </summary>
		private void DoSpin()
		{
			if (this.time % 3 == 0)
			{
				// Switches the ground-hit frame every 3 frames, cycling through 7 frames: time %
				// 21 / 3 runs 0 to 6.
				this.groundHit.SetSprite(this.groundHitFrames[this.time % 21 / 3]);
			}
			// Throws debris on frames 1, 11, 21 and so on while the drone is visible.
			if (this.time % 10 == 1 && this.sprite.isActive)
			{
				this.game.flyingObjects.StartDebrisGroup(this.dir * 2, this.sprite.x - 20f, this.sprite.x + 20f, this.sprite.y - 10f, this.sprite.y, 1, new int[]
				{
					2,
					4,
					5,
					7,
					14,
					15
				});
			}
			if (this.time >= 2 * this.speed && this.time <= 4 * this.speed)
			{
				// Alpha ramps from 0 to 1 between 2*speed and 4*speed: at speed 10, time 30 gives
				// 0.5. The shine frame changes when time % 5 is 0, 2 or 4.
				this.shine.SetAlpha((float)(this.time - 2 * this.speed) / (2f * (float)this.speed));
				int num = this.time % 5;
				if (num != 0)
				{
					if (num != 2)
					{
						if (num == 4)
						{
							this.shine.SetSprite(this.frames[100]);
						}
					}
					else
					{
						this.shine.SetSprite(this.frames[99]);
					}
				}
				else
				{
					this.shine.SetSprite(this.frames[98]);
				}
			}
			// At 4*speed both fade blocks run; this one sets alpha to 0, and the block below also
			// computes 0, so the second fade starts from empty.
			if (this.time == 4 * this.speed)
			{
				this.shine.SetAlpha(0f);
				this.SetAnim("spin2");
				this.shine.SetSprite(this.frames[102]);
			}
			if (this.time >= 4 * this.speed && this.time <= 6 * this.speed)
			{
				this.shine.SetAlpha((float)(this.time - 4 * this.speed) / (2f * (float)this.speed));
				int num2 = this.time % 5;
				if (num2 != 0)
				{
					if (num2 != 2)
					{
						if (num2 == 4)
						{
							this.shine.SetSprite(this.frames[103]);
						}
					}
					else
					{
						this.shine.SetSprite(this.frames[102]);
					}
				}
				else
				{
					this.shine.SetSprite(this.frames[101]);
				}
			}
			if (this.time == 6 * this.speed)
			{
				this.SetAnim("spin3");
				this.shine.SetActive(false);
			}
			if (this.time == 7 * this.speed)
			{
				this.SetAnim("spin4");
			}
			if (this.time == 8 * this.speed)
			{
				this.SetAnim("spin5");
				this.game.StartBigExplosion(this.sprite.x, this.sprite.y - 16f, 2, 2.5f * (float)this.sprite.direction, 0f, "Effects", false, 0, 0, 0.2f, true);
			}
			if (this.time == 9 * this.speed)
			{
				this.sprite.SetActive(false);
				this.groundHit.SetActive(false);
			}
			// After 10*speed the drone waits for the one-shot ground sound to stop playing before
			// going idle and returning the audio source.
			if (this.time > 10 * this.speed && !this.audioLoop.isPlaying)
			{
				this.status = "idle";
				this.time = 0;
				this.StopAudioLoop();
			}
			this.DoAudioLoop();
			this.DoMove();
			this.DoSmoke();
		}

		/// <summary>
		/// Because lastX and lastY were saved before this frame's move, these fields hold the
		/// absolute distance moved in this frame.
		/// </summary>
		private void DoSaw()
		{
			this.speedX = Mathf.Abs(this.lastX - this.sprite.x);
			this.speedY = Mathf.Abs(this.lastY - this.sprite.y);
		}

		/// <summary>
		/// Replaces any held source. Looping is turned off so the sound plays once and isPlaying
		/// drops when it ends, which DoSpin waits for.
		/// </summary>
		private void StartAudioLoop(string inAudio)
		{
			if (this.audioLoop != null)
			{
				this.StopAudioLoop();
			}
			this.audioLoop = this.snd.StartEnemyLoop(inAudio, 0f, "level", 0f, null);
			this.audioLoop.loop = false;
		}

		private void StopAudioLoop()
		{
			if (this.audioLoop != null)
			{
				this.snd.ReturnEnemyLoop(this.audioLoop, true);
				this.audioLoop = null;
			}
		}

		private void DoAudioLoop()
		{
			if (this.audioLoop != null)
			{
				// Pan is the offset from the player divided by 200 and clamped to ±0.6, so a drone
				// 100 px to the right gives 0.5.
				this.audioLoop.panStereo = Mathf.Clamp((this.sprite.x - this.game.GetPlayerCenterX()) / 200f, -0.6f, 0.6f);
			}
		}

		/// <summary>
		/// Sets animTime to -1 and runs DoAnim at once, so the new animation's first frame shows
		/// this same frame. Calls made from inside DoAnim chain one animation into the next.
		/// </summary>
		private void SetAnim(string inAnim)
		{
			this.animStatus = inAnim;
			this.animTime = -1;
			this.DoAnim();
		}

		private void SetFrame(int inNr)
		{
			this.sprite.SetSprite(this.frames[inNr]);
		}

		private void PlayBeep()
		{
			// Pan is the offset from the player divided by 200 without clamping.
			this.snd.PlayLevelGameSound("SawDroneIdle", (this.sprite.x - this.game.GetPlayerCenterX()) / 200f, 1f);
		}

		/// <summary>
		/// Each animStatus is a keyframe table keyed on animTime. Looping animations set animTime
		/// to -1 on their last tick so the next increment lands on 0. The three-frame loops repeat
		/// every 6 frames and the idle cycle every 41 frames. One-shot animations end by calling
		/// SetAnim to chain into the next.
		/// </summary>
		private void DoAnim()
		{
			this.animTime++;
			string text = this.animStatus;
			switch (text)
			{
			case "idle":
				switch (this.animTime)
				{
				case 0:
					this.SetFrame(75);
					this.PlayBeep();
					return;
				case 4:
					this.SetFrame(74);
					return;
				case 20:
					this.SetFrame(76);
					return;
				case 22:
					this.SetFrame(74);
					return;
				case 27:
					this.SetFrame(77);
					return;
				case 29:
					this.SetFrame(74);
					return;
				case 34:
					this.SetFrame(78);
					return;
				case 36:
					this.SetFrame(74);
					return;
				case 40:
					this.animTime = -1;
					return;
				default:
					return;
				}
			// The activate animation alternates two frames every 2 frames until 16, holds two more
			// frames, then hands over to "up" at 35.
			case "activate":
				switch (this.animTime)
				{
				case 0:
				case 4:
				case 8:
				case 12:
				case 16:
					this.SetFrame(79);
					return;
				case 2:
				case 6:
				case 10:
				case 14:
					this.SetFrame(74);
					return;
				case 18:
					this.SetFrame(80);
					return;
				case 30:
					this.SetFrame(81);
					return;
				case 35:
					this.SetAnim("up");
					return;
				default:
					return;
				}
			case "up":
				if (this.animTime == 0)
				{
					this.SetFrame(82);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(83);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(84);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "uptodown":
				if (this.animTime == 0)
				{
					this.SetFrame(85);
				}
				else if (this.animTime == 3)
				{
					this.SetFrame(86);
				}
				else if (this.animTime == 6)
				{
					this.SetAnim("down");
				}
				return;
			case "down":
				if (this.animTime == 0)
				{
					this.SetFrame(87);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(88);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(89);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "toforward":
				if (this.animTime == 0)
				{
					this.SetFrame(90);
				}
				else if (this.animTime == 3)
				{
					this.SetAnim("forward");
				}
				return;
			case "forward":
				if (this.animTime == 0)
				{
					this.SetFrame(91);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(92);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(93);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "forwardtodown":
				if (this.animTime == 0)
				{
					this.SetFrame(90);
				}
				else if (this.animTime == 3)
				{
					this.SetAnim("down");
				}
				return;
			case "downtoup":
				if (this.animTime == 0)
				{
					this.SetFrame(86);
				}
				else if (this.animTime == 3)
				{
					this.SetFrame(85);
				}
				else if (this.animTime == 6)
				{
					this.SetAnim("up");
				}
				return;
			case "tospin":
				if (this.animTime == 0)
				{
					this.SetFrame(85);
				}
				else if (this.animTime == 3)
				{
					this.SetFrame(86);
				}
				else if (this.animTime == 6)
				{
					this.SetFrame(87);
				}
				else if (this.animTime == 9)
				{
					this.SetFrame(94);
				}
				else if (this.animTime == 12)
				{
					this.SetAnim("spin");
				}
				return;
			case "spin":
				if (this.animTime == 0)
				{
					this.SetFrame(95);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(96);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(97);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "spin2":
				if (this.animTime == 0)
				{
					this.SetFrame(98);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(99);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(100);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "spin3":
				if (this.animTime == 0)
				{
					this.SetFrame(101);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(102);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(103);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "spin4":
				if (this.animTime == 0)
				{
					this.SetFrame(104);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(105);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(106);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			case "spin5":
				if (this.animTime == 0)
				{
					this.SetFrame(107);
				}
				else if (this.animTime == 2)
				{
					this.SetFrame(108);
				}
				else if (this.animTime == 4)
				{
					this.SetFrame(109);
				}
				else if (this.animTime == 5)
				{
					this.animTime = -1;
				}
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Only active drones puff smoke and are destroyed. Kill leaves the sprites null, so a
		/// drone handled here cannot be entered again.
		/// </summary>
		public void ShogunDying()
		{
			if (this.status == "idle")
			{
				return;
			}
			this.game.effects.AddEffect("smoke3", 4, this.sprite.x, this.sprite.y - 15f, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
			this.Kill();
		}

		/// <summary>
		/// Returns the audio source and kills the body, shine and ground-hit sprites, then drops
		/// every reference.
		/// </summary>
		public void Kill()
		{
			this.StopAudioLoop();
			if (this.sprite != null)
			{
				this.sprite.Kill();
				this.sprite = null;
			}
			if (this.shine != null)
			{
				this.shine.Kill();
				this.shine = null;
			}
			if (this.groundHit != null)
			{
				this.groundHit.Kill();
				this.groundHit = null;
			}
			this.groundHitFrames = null;
			this.frames = null;
			this.drones = null;
			this.mech = null;
			this.gfx = null;
			this.game = null;
			this.main = null;
		}

		private Main main;

		private Snd snd;

		private Game game;

		private Gfx gfx;

		private ShogunMech mech;

		private ShogunMechDrones drones;

		private Sprite[] frames;

		public SpriteObject sprite;

		private SpriteObject shine;

		private Sprite[] groundHitFrames;

		private SpriteObject groundHit;

		private AudioSource audioLoop;

		/// <summary>
		/// Selects which keyframe table DoAnim follows. It is independent of status.
		/// </summary>
		private string animStatus = "idle";

		private Easing easeX;

		private Easing easeY;

		private int droneNr;

		private string status;

		private int time;

		private int dir;

		private int speed;

		private int animTime;

		private int version;

		/// <summary>
		/// Scales the mech-driven curl offset in DoMove. It starts at 10 and is lowered in runs and
		/// zeroed at impact.
		/// </summary>
		private float curlPart = 10f;

		public float speedY;

		public float speedX;

		private float lastX;

		private float lastY;

		/// <summary>
		/// Set by StartRun and cleared at ground impact. While it is set, DoSaw updates speedX and
		/// speedY, and the controller counts this drone in its saw sound.
		/// </summary>
		public bool sawOn;
	}
}
