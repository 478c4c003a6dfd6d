/*
 * Runs a scripted enemy that waits until it comes on screen, idles until provoked, then follows a
 * path of waypoints toward a getaway vehicle, running, jumping, hopping crates, shooting back at a
 * chasing player and kicking anyone who gets close. FrameEvent drives everything once per frame by
 * dispatching on the enemyStatus string, and each Start method only switches that status and
 * prepares timers, easing and speeds for the matching Do method. The path is read three ints at a
 * time by StartNextPath, and a kind-4 entry ends in StartEscape, which hands control to the
 * EnemyStashVehicle until it is gone. If the enemy dies first, the vehicle is told to leave and a
 * "stash" pickup drops. Voice lines are registered up front and played in a shuffled order while
 * the chase goes on.
 */
using System;
using UnityEngine;

public class EnemyStashGuy : Enemy
{
	/// <summary>
	/// The passed inVehicleVersion and inAlternative are overwritten from the area number. For
	/// example, areaNr 1 gives vehicle version 2 and enemy version 2 (Mac10, 9 comments), while
	/// areaNr 0 gives vehicle version 1 but enemy version 0. Area 5 is forced to vehicle version 4.
	/// </summary>
	public EnemyStashGuy(Main inMain, int inX, int inY, int[] inPath, int inVehicleVersion, int inAlternative = 0, int inDir = 1, int inArmor = 0) : base()
	{
		inVehicleVersion = (inMain.gameData.areaNr + 1);
		if (inMain.gameData.areaNr == 5)
		{
			inVehicleVersion = 4;
		}
		int num;
		if (inVehicleVersion == 1)
		{
			num = 0;
		}
		else
		{
			num = inVehicleVersion;
		}
		inAlternative = num;
		this.version = inAlternative;
		base.SetEnemyVars(inMain, inX, inY, 1000, inAlternative, null, 0, 0, 0, false, false, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, false, inArmor, false, null, 0);
		this.health = this.os.gameValues.GetEnemyHP(this.enemyAlternative, true);
		this.startHealth = this.health;
		this.difficulty = this.main.gameData.areaNr;
		this.startHealth = this.health;
		this.lastHealth = this.health;
		this.runSpeed = 1.5f;
		this.shootCount = 0;
		this.easeX = new Easing(0f);
		this.easeY = new Easing(0f);
		this.easing = new Easing(0f);
		this.path = inPath;
		this.easing = new Easing(0f);
		this.StartIdle();
		this.enemyStatus = "stash_waitView";
		// The last two ints of the path are the final waypoint, used as the vehicle position and
		// in DoIdle's "player is nearer the goal" test.
		this.endX = this.path[this.path.Length - 2];
		this.endY = this.path[this.path.Length - 1];
		this.vehicle = new EnemyStashVehicle(this.main, inVehicleVersion, this.endX, this.endY, this, inDir);
		this.snd.AddLevelClip("StashVehicle", "Audio/Enemies/Enemies/StashVehicle");
		// Each version registers its weapon sound and how many voice comments it has. Version 0
		// uses the shared "EnemyPistol" sound, so it loads no weapon clip here.
		int num2 = this.version;
		if (num2 != 0)
		{
			if (num2 != 2)
			{
				if (num2 != 3)
				{
					if (num2 == 4)
					{
						this.commentCount = 8;
						this.snd.AddLevelClip("Blaster", "Audio/Weapons/Blaster");
						this.gender = 1;
					}
				}
				else
				{
					this.commentCount = 8;
					this.snd.AddLevelClip("Revolver", "Audio/Enemies/Enemies/Revolver");
				}
			}
			else
			{
				this.commentCount = 9;
				this.snd.AddLevelClip("Mac10_Short", "Audio/Enemies/Enemies/Mac10_Short");
			}
		}
		else
		{
			this.commentCount = 11;
		}
		this.commentNr = 0;
		this.voice = new Voice(this.main, this.enemy, 0f, -40f, "!", this.os.hud.GetPortrait("StashGuy"), 2);
		// The voice folder is "StashCourier/" for version 0, and the version number is appended
		// otherwise, e.g. "StashCourier2/".
		string text = "Audio/Voices/StashCourier" + ((this.version == 0) ? "/" : (this.version.ToString() + "/"));
		for (int i = 1; i <= this.commentCount; i++)
		{
			// Clip keys are built as "StashComment" + version + "_" + n, e.g. "StashComment2_1",
			// and FrameEvent rebuilds them in the same form to play them.
			this.snd.AddLevelClip(string.Concat(new object[]
			{
				"StashComment",
				this.version,
				"_",
				i
			}), text + "Comment" + i);
		}
		this.snd.AddLevelClip("StashComment" + this.version + "Escape", text + "Escape");
		// After shuffling, the loop swaps whichever entry equals 1 into slot 0, so the rotation
		// always opens with Comment1. The return only leaves the loop, because it is the
		// constructor's last statement.
		this.commentOrder = this.snd.GetMixedIntArray(this.commentCount);
		for (int j = 1; j < this.commentOrder.Length; j++)
		{
			if (this.commentOrder[j] == 1)
			{
				this.commentOrder[j] = this.commentOrder[0];
				this.commentOrder[0] = 1;
				return;
			}
		}
	}

	public override bool FrameEvent()
	{
		// The invulnerability counter runs down every frame, including while the enemy is waiting
		// to be seen.
		if (this.noHurtTime > 0)
		{
			this.noHurtTime--;
		}
		// Until the enemy is inside the visible screen range (with 50 and 30 margins), nothing
		// else runs: no AI, no animation, no voice. enemyTime is reset so the idle timers start
		// fresh.
		if (this.enemyStatus == "stash_waitView")
		{
			if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 50, 30))
			{
				this.enemyStatus = "stash_idle";
				this.enemyTime = 0;
			}
			return this.enemyOK;
		}
		this.player = this.os.GetClosestPlayer(this.x, this.y, true);
		base.DoEnemyEffects();
		this.enemyTime++;
		if (this.enemyStatus == "stash_idle")
		{
			this.DoIdle();
		}
		else if (this.enemyStatus == "stash_shootfront")
		{
			this.DoShootFront();
		}
		else if (this.enemyStatus == "stash_closeattack")
		{
			this.DoCloseAttack();
		}
		else if (this.enemyStatus == "stash_jumpup")
		{
			this.DoJumpUp();
		}
		else if (this.enemyStatus == "stash_jumpcrate")
		{
			this.DoJumpCrate();
		}
		else if (this.enemyStatus == "stash_jumpdown")
		{
			this.DoJumpDown();
		}
		else if (this.enemyStatus == "stash_run")
		{
			this.DoRun();
		}
		else
		{
			// Escape returns early, so the hidden enemy skips animation, position, health bar and
			// voice updates while the vehicle drives off.
			if (this.enemyStatus == "stash_escape")
			{
				this.DoEscape();
				return this.enemyOK;
			}
			if (this.enemyStatus == "disintegrated")
			{
				this.DoEnemyDisintegrated();
				base.DoHealthbar();
				return this.enemyOK;
			}
			if (this.enemyStatus == "laserdisintegrated")
			{
				this.DoEnemyLaserDisintegrated();
				base.DoHealthbar();
				return this.enemyOK;
			}
			if (this.enemyStatus == "dying")
			{
				this.DoEnemyDying();
				// vehicleOn makes sure the vehicle is sent away only once, even though the dying
				// branch runs every frame. The gored and disintegrated paths clear the same flag.
				if (this.vehicleOn)
				{
					this.vehicleOn = false;
					this.vehicle.StartWaitLeave();
				}
			}
		}
		if (this.enemyStatus != "dead")
		{
			base.UpdatePlayerAnim();
			base.UpdatePos();
		}
		base.DoHealthbar();
		if (this.voice != null)
		{
			// A comment is tried about every 151 frames while the enemy is active and alive. It
			// only plays when the player is within 140 px vertically, and commentNr only advances
			// when a line actually plays, wrapping at commentCount.
			if (this.enemyStatus != "stash_idle" && this.enemyStatus != "stash_escape" && this.health > 0)
			{
				this.stashCommentTime++;
				if (this.stashCommentTime > 150)
				{
					this.stashCommentTime = 0;
					if (Mathf.Abs(this.y - this.os.GetPlayerCenterY()) < 140f)
					{
						base.PlayVoice(string.Concat(new object[]
						{
							"StashComment",
							this.version,
							"_",
							this.commentOrder[this.commentNr]
						}), true, null);
						this.commentNr++;
						if (this.commentNr >= this.commentCount)
						{
							this.commentNr = 0;
						}
					}
				}
			}
			this.voice.FrameEvent();
			if (this.voice.source != null)
			{
				// Stereo pan follows the horizontal offset from the player's centre, scaled by 150
				// and clamped to ±0.5. For example, 75 px to the right gives 0.5, and 30 px to the
				// left gives -0.2.
				this.voice.source.panStereo = this.os.LimitVal((this.x - (float)this.os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
			}
		}
		return this.enemyOK;
	}

	protected void StartIdle()
	{
		base.StartValue("stash_idle", null);
	}

	/// <summary>
	/// Faces the waypoint first, so toSpeedX is ±1 in the running direction. DoRun multiplies it by
	/// runSpeed.
	/// </summary>
	protected void StartRun()
	{
		base.StartValue("stash_run", null);
		if (this.toX > this.x && this.animDir == -1)
		{
			base.SetDir(1);
		}
		else if (this.toX < this.x && this.animDir == 1)
		{
			base.SetDir(-1);
		}
		this.toSpeedX = (float)this.animDir;
	}

	/// <summary>
	/// Picks one of three jump shapes from where the target lies. With jumpSpeed 30 and
	/// jumpDownPart 0.4, a climb of more than 16 px rises for 30 frames and falls for 12, so speedX
	/// covers the gap over 42 frames. A level or exit jump rises 20 or 30 px above toY and spreads
	/// speedX over 60 frames. A drop goes straight to a 30-frame fall.
	/// </summary>
	protected void StartJump()
	{
		this.crawlUp = false;
		if (this.inWater)
		{
			base.SetInWater(false, true);
		}
		else
		{
			this.os.AddLandEffect((int)this.x, (int)this.y, this.animDir, true, true);
		}
		if (this.toY <= this.y || this.toExit)
		{
			if (this.toY < this.y - 16f)
			{
				this.crawlUp = true;
				base.StartValue("stash_jumpup", null);
				this.easing.Start(this.y, (float)((int)this.toY - 10), this.jumpSpeed, false, false, true);
				this.speedX = (this.toX - this.x) / (float)(this.jumpSpeed + (int)((float)this.jumpSpeed * this.jumpDownPart));
			}
			else
			{
				base.StartValue("stash_jumpup", null);
				int num = 20;
				if (this.toExit)
				{
					num = 30;
				}
				this.easing.Start(this.y, (float)((int)this.toY - num), this.jumpSpeed, false, false, true);
				this.speedX = (this.toX - this.x) / (float)(this.jumpSpeed * 2);
			}
		}
		else
		{
			base.StartValue("stash_jumpdown", null);
			this.easing.Start(this.y, (float)((int)this.toY), this.jumpSpeed, false, true, false);
			this.speedX = (this.toX - this.x) / (float)this.jumpSpeed;
		}
	}

	protected void StartCloseAttack()
	{
		base.StartValue("stash_closeattack", null);
	}

	protected void StartFrontAttack()
	{
		base.StartValue("stash_shootfront", null);
	}

	/// <summary>
	/// Returns at once if CheckShot reports a hit. Otherwise it gathers several triggers into one
	/// flag: taking damage, a shot landing in a 40x40 box at the body, the player being close (the
	/// ranges grow by 10 px per difficulty step), or the player being nearer the end point than the
	/// enemy (compared as squared distances).
	/// </summary>
	protected void DoIdle()
	{
		if (base.CheckShot())
		{
			return;
		}
		bool flag = false;
		// lastHealth is only updated here, so damage taken while idle counts once as a trigger.
		if (this.health < this.lastHealth)
		{
			this.lastHealth = this.health;
			flag = true;
		}
		if (this.os.CheckGotShot(1, this.x - 20f, this.x + 20f, this.y - 40f, this.y, false, 0, false) != null)
		{
			flag = true;
		}
		if ((Mathf.Abs(this.player.locY - this.y) <= 16f && Mathf.Abs(this.player.locX - this.x) < 160f + (float)this.difficulty * 10f) || (Mathf.Abs(this.player.locY - this.y) <= 64f && Mathf.Abs(this.player.locX - this.x) < 120f + (float)this.difficulty * 10f) || Mathf.Pow(this.player.locX - (float)this.endX, 2f) + Mathf.Pow(this.player.locY - (float)this.endY, 2f) < Mathf.Pow(this.x - (float)this.endX, 2f) + Mathf.Pow(this.y - (float)this.endY, 2f))
		{
			flag = true;
		}
		if (this.OnScreen())
		{
			this.visibleIdleTime++;
		}
		else
		{
			this.visibleIdleTime = 0;
		}
		// The on-screen idle limit is max(120, 420 - 40*difficulty) frames: 420 at difficulty 0,
		// 300 at difficulty 3, and 120 from difficulty 8 up.
		if (this.visibleIdleTime >= Mathf.Max(120, 420 - this.difficulty * 40))
		{
			flag = true;
			this.visibleIdleTime = 0;
		}
		string interactiveObject = this.GetInteractiveObject();
		if (interactiveObject == "crate" || interactiveObject == "carcrate")
		{
			flag = true;
		}
		if (flag)
		{
			this.runTime = 0;
			// A player roughly level (within 32 px) but at least 48 px away is shot at once. After
			// the shot, StartNextPath advances from pathNr -1 to the first waypoint. Otherwise the
			// enemy starts running with doShoot set, so its first back-shot check ignores the
			// vertical range.
			if (Mathf.Abs(this.player.locY - this.y) <= 32f && Mathf.Abs(this.player.locX - this.x) >= 48f)
			{
				base.StartValue("stash_shootfront", null);
				this.LookAtPlayer();
			}
			else
			{
				// Setting enemyTime to 20 shifts the run's frame counters, so the first %30
				// shooting check comes after 10 frames.
				this.enemyTime = 20;
				this.shootCount = 0;
				this.doShoot = true;
				this.StartNextPath();
			}
		}
	}

	/// <summary>
	/// Fires only for a player in play, on the same level (16 px), within 50 px and not
	/// invulnerable. continuePath makes the next StartNextPath resume the current leg instead of
	/// skipping to the next waypoint.
	/// </summary>
	protected bool CheckCloseAttack()
	{
		if (!this.player.InPlay(false, true))
		{
			return false;
		}
		if (Mathf.Abs(this.player.locY - this.y) <= 16f && Mathf.Abs(this.player.locX - this.x) < 50f && this.player.noHurt == 0)
		{
			this.continuePath = true;
			this.StartCloseAttack();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Switches to the front attack once the current state has lasted more than 60 frames.
	/// </summary>
	protected void DoSeePlayer()
	{
		if (this.enemyTime > 60)
		{
			this.StartFrontAttack();
			this.LookAtPlayer();
		}
	}

	/// <summary>
	/// Each version fires on fixed frames of the state: one shot at frame 29, or for version 2 a
	/// burst at 29, 33 and 37 with the sound only on the first. Bullets, flashes and shells are
	/// only spawned when the enemy is in visible range.
	/// </summary>
	protected void DoShootFront()
	{
		switch (this.version)
		{
		case 0:
			if (this.enemyTime == 29)
			{
				this.bulletVer++;
				float num = 0f;
				// bulletVer toggles 1,0,1,0…; for the uzi every second bullet gets a 0.6 vertical
				// speed, which spreads the burst.
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(0, this.x + (float)(15 * this.animDir), this.y - 30f, (float)(10 * this.animDir), num, this.animDir, 1000, this.gameValues.GetEnemyWeaponPower("pistol"), false, 1, true);
					this.os.effects.AddEffect("gunfire1", 3, (float)(24 * this.animDir), -28f, 0f, 0f, this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.os.flyingObjects.StartShell(2, this.x + (float)(22 * this.animDir), this.y - 26f, -(1.5f + UnityEngine.Random.value * 1f) * (float)this.animDir, -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
					this.snd.PlayGameSound("EnemyPistol", this.x - (float)this.os.GetPlayerCenterX(), 1f);
				}
			}
			break;
		case 2:
			if (this.enemyTime == 29 || this.enemyTime == 33 || this.enemyTime == 37)
			{
				this.bulletVer++;
				float num2 = 0f;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
					num2 = 0.6f;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(0, this.x + (float)(15 * this.animDir), this.y - 30f, (float)(10 * this.animDir), num2, this.animDir, 1002, this.gameValues.GetEnemyWeaponPower("uzi"), false, 1, true);
					this.os.effects.AddEffect("gunfire1", 3, (float)(24 * this.animDir), -28f, 0f, 0f, this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.os.flyingObjects.StartShell(2, this.x + (float)(22 * this.animDir), this.y - 26f, -(1.5f + UnityEngine.Random.value * 1f) * (float)this.animDir, -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
					if (this.enemyTime == 29)
					{
						this.snd.PlayLevelGameSound("Mac10_Short", this.x - (float)this.os.GetPlayerCenterX(), 1f);
					}
				}
			}
			break;
		case 3:
			if (this.enemyTime == 29)
			{
				this.bulletVer++;
				float num3 = 0f;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(20, this.x + (float)(16 * this.animDir), this.y - 29f, (float)(10 * this.animDir), num3, this.animDir, 1005, this.gameValues.GetEnemyWeaponPower("revolver"), false, 1, true);
					this.os.effects.AddEffect("gunfire2", 3, (float)(25 * this.animDir), -27f, 0f, 0f, this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.os.flyingObjects.StartShell(2, this.x + (float)(22 * this.animDir), this.y - 26f, -(1.5f + UnityEngine.Random.value * 1f) * (float)this.animDir, -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
					this.snd.PlayLevelGameSound("Revolver", this.x - (float)this.os.GetPlayerCenterX(), 1f);
				}
			}
			break;
		case 4:
			if (this.enemyTime == 29)
			{
				this.bulletVer++;
				float num4 = 0f;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(18, this.x + (float)(51 * this.animDir), this.y - 28f, (float)(10 * this.animDir), num4, this.animDir, 18, this.gameValues.GetEnemyWeaponPower("blaster"), false, 1, true);
					this.os.effects.AddEffect("blasterfire2", 3, (float)(43 * this.animDir), -28f, 0f, 0f, this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.snd.PlayLevelGameSound("Blaster", this.x - (float)this.os.GetPlayerCenterX(), 1f);
				}
			}
			break;
		}
		// The shot lasts 56 frames, then the path resumes. The leg is kept if continuePath was
		// set, and advanced otherwise.
		if (this.enemyTime > 55)
		{
			this.StartNextPath();
		}
		else
		{
			base.CheckShot();
		}
	}

	/// <summary>
	/// Turns at frame 5 and lands the kick at frame 7, but only if the player is still within the
	/// close range. A player who stepped away is not hit.
	/// </summary>
	protected void DoCloseAttack()
	{
		if (this.enemyTime == 5)
		{
			this.LookAtPlayer();
		}
		if (this.enemyTime == 7 && Mathf.Abs(this.player.locY - this.y) <= 16f && Mathf.Abs(this.player.locX - this.x) < 50f)
		{
			this.os.DoBeHurt(new Hurt.Melee("kick", this.player.locX - (float)(10 * this.animDir), this.player.locY - 20f, 2f, -3f, null, true));
		}
		if (this.enemyTime > 50)
		{
			this.shootCount = 0;
			this.StartNextPath();
		}
		else
		{
			base.CheckShot();
		}
	}

	protected void DoRun()
	{
		// Speed is smoothed toward toSpeedX * runSpeed (±1.5) rather than set, so turns and starts
		// ease in.
		this.speedX = this.os.SmoothTo(this.speedX, this.toSpeedX * this.runSpeed, 20f, 0.2f);
		this.x += this.speedX;
		if (this.CheckCloseAttack())
		{
			return;
		}
		this.runTime++;
		// Gives up the chase when it has run more than 120 + 15*difficulty frames and the player
		// is farther than 200 + 15*difficulty px. Decrementing pathNr makes the next StartNextPath
		// repeat the same leg after idling.
		if (this.runTime > 120 + this.difficulty * 15 && Mathf.Sqrt(Mathf.Pow(this.x - this.player.locX, 2f) + Mathf.Pow(this.y - this.player.locY, 2f)) > 200f + (float)this.difficulty * 15f)
		{
			this.pathNr--;
			this.LookAtPlayer();
			this.StartIdle();
			this.runTime = 0;
			return;
		}
		string interactiveObject = this.GetInteractiveObject();
		if (this.inWater)
		{
			base.DoEnemyRunInWater();
		}
		// A crate in the way starts a hop: 30 frames up by 40 px, after which DoJumpCrate counts
		// jumpTime and brings it back down to toY, the current height.
		if (interactiveObject == "crate" || interactiveObject == "carcrate")
		{
			this.easing.Start(this.y, (float)((int)this.y - 40), 30, false, false, true);
			base.StartValue("stash_jumpup", "stash_jumpcrate");
			this.speedX = (float)this.animDir;
			this.toY = this.y;
			this.jumpTime = 0;
			return;
		}
		if (this.enemyTime % 12 == 1)
		{
			this.snd.PlayEnemyStep(this.x - (float)this.os.GetPlayerCenterX(), this.y - (float)this.os.GetPlayerCenterY(), this.armor);
		}
		// Every 30 frames the enemy decides whether to fire backward. The player must be behind it
		// and either within 65 px vertically or doShoot must be pending. The leg must still have
		// more than 30 frames of running left (distance divided by |toSpeedX|, which is 1). At
		// most two shots are taken (shoot1, then shoot2) before shootCount resets.
		if (this.enemyTime % 30 == 0)
		{
			if ((Mathf.Abs(this.player.locY - this.y) <= 65f || this.doShoot) && ((this.animDir == -1 && this.player.locX > this.x) || (this.animDir == 1 && this.player.locX < this.x)))
			{
				if (Mathf.Abs(this.toX - this.x) / Mathf.Abs(this.toSpeedX) > 30f && this.shootCount < 2)
				{
					if (this.shootCount == 0)
					{
						this.animNew = "stash_shoot1";
					}
					else
					{
						this.animNew = "stash_shoot2";
					}
					this.shootCount++;
					if (this.doShoot)
					{
						this.doShoot = false;
					}
				}
				else if (this.shootCount > 0)
				{
					this.shootCount = 0;
					this.animNew = "stash_run";
				}
			}
			else if (this.shootCount > 0)
			{
				this.shootCount = 0;
				this.animNew = "stash_run";
			}
		}
		else if (this.enemyTime > 59 && this.player.InPlay(false, true) && Mathf.Abs(this.player.locY - this.y) <= 16f && ((this.animDir == 1 && this.player.locX > this.x) || (this.animDir == -1 && this.player.locX < this.x)))
		{
			this.continuePath = true;
			base.StartValue("stash_shootfront", null);
			this.speedX = 0f;
		}
		// Backward shots fire 15 frames after the %30 check that raised shootCount. Offsets and
		// directions are mirrored with -animDir because the gun points behind the runner.
		switch (this.version)
		{
		case 0:
			if (this.enemyTime % 30 == 15 && this.shootCount > 0)
			{
				this.bulletVer++;
				float num = 0f;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(0, this.x - (float)(15 * this.animDir), this.y - 30f, (float)(-(float)(10 * this.animDir)), num, -this.animDir, 1000, this.gameValues.GetEnemyWeaponPower("pistol"), true, 1, true);
					this.os.effects.AddEffect("gunfire1", 3, (float)(-15 * this.animDir), -28f, 0f, 0f, -this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.os.flyingObjects.StartShell(2, this.x + (float)(12 * -this.animDir), this.y - 29f, -(1.5f + UnityEngine.Random.value * 1f) * (float)(-(float)this.animDir), -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
					this.snd.PlayGameSound("EnemyPistol", this.x - (float)this.os.GetPlayerCenterX(), 1f);
				}
			}
			break;
		case 2:
			if (this.shootCount > 0)
			{
				if (this.enemyTime % 30 == 15)
				{
					this.bulletVer++;
					float num2 = 0f;
					if (this.bulletVer == 2)
					{
						this.bulletVer = 0;
						num2 = 0.6f;
					}
					if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
					{
						this.os.AddEnemyBullet(0, this.x - (float)(15 * this.animDir), this.y - 31f, (float)(-(float)(10 * this.animDir)), num2, -this.animDir, 0, this.gameValues.GetEnemyWeaponPower("uzi"), true, 1, true);
						this.os.effects.AddEffect("gunfire1", 3, (float)(-15 * this.animDir), -31f, 0f, 0f, -this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
						this.os.flyingObjects.StartShell(2, this.x + (float)(12 * -this.animDir), this.y - 31f, -(1.5f + UnityEngine.Random.value * 1f) * (float)(-(float)this.animDir), -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
						this.snd.PlayLevelGameSound("Mac10_Short", this.x - (float)this.os.GetPlayerCenterX(), 1f);
					}
					this.animNew = "stash_shoot2";
				}
				// The uzi adds two more rounds at phases 19 and 24 without a sound, making a
				// three-round burst per cycle.
				if (this.enemyTime % 30 == 19 || this.enemyTime % 30 == 24)
				{
					this.bulletVer++;
					float num3 = 0f;
					if (this.bulletVer == 2)
					{
						this.bulletVer = 0;
						num3 = 0.6f;
					}
					if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
					{
						this.os.AddEnemyBullet(0, this.x - (float)(15 * this.animDir), this.y - 31f, (float)(-(float)(10 * this.animDir)), num3, -this.animDir, 0, this.gameValues.GetEnemyWeaponPower("uzi"), true, 1, true);
						this.os.effects.AddEffect("gunfire1", 3, (float)(-15 * this.animDir), -31f, 0f, 0f, -this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
						this.os.flyingObjects.StartShell(2, this.x + (float)(12 * -this.animDir), this.y - 31f, -(1.5f + UnityEngine.Random.value * 1f) * (float)(-(float)this.animDir), -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
					}
					this.animNew = "stash_shoot2";
				}
			}
			break;
		case 3:
			if (this.enemyTime % 30 == 15 && this.shootCount > 0)
			{
				this.bulletVer++;
				float num4 = 0f;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(20, this.x - (float)(16 * this.animDir), this.y - 29f, (float)(-(float)(10 * this.animDir)), num4, -this.animDir, 0, this.gameValues.GetEnemyWeaponPower("revolver"), true, 1, true);
					this.os.effects.AddEffect("gunfire2", 3, (float)(-16 * this.animDir), -27f, 0f, 0f, -this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.os.flyingObjects.StartShell(2, this.x + (float)(12 * -this.animDir), this.y - 29f, -(1.5f + UnityEngine.Random.value * 1f) * (float)(-(float)this.animDir), -(2f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
					this.snd.PlayLevelGameSound("Revolver", this.x - (float)this.os.GetPlayerCenterX(), 1f);
				}
			}
			break;
		case 4:
			if (this.enemyTime % 30 == 15 && this.shootCount > 0)
			{
				this.bulletVer++;
				float num5 = 0f;
				if (this.bulletVer == 2)
				{
					this.bulletVer = 0;
				}
				if (this.os.IsObjectInVisibleScreenRange(this.x, this.y, 30, 50))
				{
					this.os.AddEnemyBullet(18, this.x - (float)(42 * this.animDir), this.y - 30f, (float)(-(float)(10 * this.animDir)), num5, -this.animDir, 18, this.gameValues.GetEnemyWeaponPower("blaster"), true, 1, true);
					this.os.effects.AddEffect("blasterfire2", 3, (float)(-30 * this.animDir), -30f, 0f, 0f, -this.animDir, this.enemy, "Effects", 0, 0, null, 0, 1f, 1f);
					this.snd.PlayLevelGameSound("Blaster", this.x - (float)this.os.GetPlayerCenterX(), 1f);
				}
			}
			break;
		}
		// A leg ends when toX is within two frames of movement. At full speed 1.5, that means
		// within 3 px.
		if (Mathf.Abs(this.toX - this.x) <= Mathf.Abs(this.speedX) * 2f)
		{
			this.StartNextPath();
		}
		else
		{
			base.CheckShot();
		}
	}

	protected void DoJumpUp()
	{
		this.x += this.speedX;
		// The rise lasts jumpSpeed frames. The fall then eases to toY over 30 frames, or over 12
		// frames after a climb (crawlUp), matching the speedX spread chosen in StartJump.
		if (this.enemyTime <= this.jumpSpeed)
		{
			this.y = (float)this.easing.FrameEvent();
			base.CheckShot();
		}
		else
		{
			base.StartValue("stash_jumpdown", null);
			int time = this.jumpSpeed;
			if (this.crawlUp)
			{
				time = (int)((float)this.jumpSpeed * this.jumpDownPart);
			}
			this.easing.Start(this.y, (float)((int)this.toY), time, false, true, false);
		}
	}

	protected void DoJumpDown()
	{
		this.x += this.speedX;
		int num = this.jumpSpeed;
		if (this.crawlUp)
		{
			num = (int)((float)this.jumpSpeed * this.jumpDownPart);
		}
		if (this.enemyTime <= num)
		{
			this.y = (float)this.easing.FrameEvent();
			base.CheckShot();
			// Water is checked two frames before landing so SetInWater can take over the landing,
			// and the return skips the dry-land handling.
			if (this.enemyTime == num - 2 && !this.inWater && this.os.IsLocWater(this.x, this.y))
			{
				base.SetInWater(true, true);
				return;
			}
		}
		else
		{
			// A jump to the exit waypoint ends in the escape instead of another leg.
			if (this.toExit)
			{
				this.StartEscape();
				return;
			}
			if (!this.inWater)
			{
				this.os.AddLandEffect((int)this.x, (int)this.y, this.animDir, true, true);
			}
			this.StartNextPath();
		}
	}

	/// <summary>
	/// jumpTime runs 0–29 on the rise started in DoRun. At 30 it starts a 30-frame fall back to
	/// toY, and at 60 it snaps y and resumes running on the same leg.
	/// </summary>
	protected void DoJumpCrate()
	{
		if (base.CheckShot())
		{
			return;
		}
		this.jumpTime++;
		if (this.jumpTime == 30)
		{
			this.easing.Start(this.y, (float)((int)this.toY), 30, false, true, false);
		}
		if (this.jumpTime >= 60)
		{
			this.y = this.toY;
			base.StartValue("stash_run", null);
		}
		else
		{
			this.y = (float)this.easing.FrameEvent();
			this.x += this.speedX;
		}
	}

	protected void StartEscape()
	{
		// The speech bubble is attached to the vehicle's object with an offset that depends on the
		// version, since the enemy itself is hidden next.
		switch (this.version)
		{
		case 0:
			this.voice.Start("!", this.vehicle.go, -12f, -53f, 60, null);
			break;
		case 2:
			this.voice.Start("!", this.vehicle.go, 22f, -45f, 60, null);
			break;
		case 3:
			this.voice.Start("!", this.vehicle.go, 0f, -46f, 60, null);
			break;
		case 4:
			this.voice.Start("!", this.vehicle.go, -6f, -40f, 60, null);
			break;
		}
		// The escape line uses the same 140 px vertical range as the running comments.
		if (Mathf.Abs(this.y - this.os.GetPlayerCenterY()) < 140f)
		{
			base.PlayVoice("StashComment" + this.version + "Escape", true, null);
		}
		this.enemy.SetActive(false);
		base.HideHealthbar();
		this.SetCanBeHurt(false);
		this.isHostile = false;
		this.vehicle.StartEscape();
		this.enemyStatus = "stash_escape";
	}

	/// <summary>
	/// The enemy stays in the escape state until the vehicle is missing or reports not OK. Then
	/// FrameEvent returns false through enemyOK.
	/// </summary>
	public void DoEscape()
	{
		if (this.vehicle == null || !this.vehicle.isOK)
		{
			this.enemyOK = false;
			base.Kill();
			this.enemyStatus = "dead";
		}
	}

	public override void SetDead()
	{
		// Throws the stash pickup in the facing direction unless one was already dropped by a gore
		// or disintegration death.
		if (!this.stashDropped)
		{
			this.gfx.GetPickup("stash", this.x, this.y, ScoreType.None, "throw", 0, 1, (float)this.animDir * 0.25f);
		}
		this.isHostile = false;
		base.CheckLeaveSkullAndScore();
		base.ClaimKillAndPlayerResponse();
		this.enemyStatus = "dead";
		this.animCurrent = "dead";
		base.UpdatePlayerAnim();
		base.UpdatePos();
	}

	protected override bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0f)
	{
		// The damage factor is 1 while inPower is at most a third of the range, and falls linearly
		// to 0 at the full range. Damage is floored to tens: damage 100 at factor 0.55 gives 55,
		// then 50.
		float num = this.os.LimitVal(1.5f - inPower / (float)inHurt.range * 1.5f, 0f, 1f);
		this.health -= Mathf.FloorToInt((float)inHurt.damage * num / 10f) * 10;
		if (this.health > 0)
		{
			this.gfx.SetHitColor(this.renderer);
			this.hitInt = 3;
			base.ShowHealthbar();
		}
		else
		{
			int inDir = 1;
			// The death launch points away from the blast and grows with the scaled damage.
			if (inHurt.x - this.x > 0f)
			{
				inDir = -1;
			}
			float num2 = num * (float)inHurt.damage / 100f;
			base.StartEnemyDying((float)inDir * (2f + 0.5f * num2), -2f - 1.5f * num2, "dying", true);
			base.HideHealthbar();
		}
		return true;
	}

	protected override bool DoHurtMelee(Hurt.Melee inHurt, int inDir)
	{
		// A direction of 0 is not counted as a hit, and the false result reports this to the
		// caller.
		if (inDir == 0)
		{
			return false;
		}
		this.os.effects.AddEffect("smoke2", 4, this.x - (float)inDir * 6f, this.y - 24f, -(float)inDir * 0.3f, 0f, inDir, null, "Effects", 0, 0, null, 0, 1f, 1f);
		this.os.StartBlood(this.x, this.y - 24f, inDir, 30, 1000, false);
		this.os.StartBlood(this.x + (float)inDir * 4f, this.y - 30f, inDir, 30, 1000, false);
		this.health -= inHurt.player.GetMeleeHitEnemy(true);
		if (this.health > 0)
		{
			base.ShowHealthbar();
		}
		else
		{
			base.StartEnemyDying((float)(2 * inDir), -2f, inHurt.type, true);
			base.HideHealthbar();
		}
		return true;
	}

	protected override bool DoHurtLaser(Hurt.Laser inHurt)
	{
		this.health -= inHurt.damage;
		if (this.health > 0)
		{
			this.gfx.SetHitColor(this.renderer);
			this.hitInt = 3;
			base.ShowHealthbar();
		}
		else
		{
			int inDir = 1;
			if (inHurt.x - this.x > 0f)
			{
				inDir = -1;
			}
			base.StartEnemyDying((float)inDir * 2f, -2f, "dying", true);
			base.HideHealthbar();
		}
		// The buzz effect runs on every laser hit, whether or not it kills.
		base.StartBzz(0);
		return true;
	}

	protected override bool CheckHurtStandard(Hurt.Standard inHurt)
	{
		// A dash within 28 px vertically and 40 px horizontally is claimed as a hit. It only deals
		// 30 damage when closer than 30 px, so a grazing dash between 30 and 40 px is absorbed
		// without damage.
		if (inHurt.type == "dash")
		{
			float num = Mathf.Abs(inHurt.x - this.x);
			if ((double)Mathf.Abs(inHurt.y - this.y) < 28.0 && (double)num < 40.0)
			{
				int inDir = -1;
				// The death direction points away from the dasher.
				if ((double)inHurt.x < (double)this.x)
				{
					inDir = 1;
				}
				if ((double)num < 30.0)
				{
					this.health -= 30;
				}
				if (this.health > 0)
				{
					base.ShowHealthbar();
				}
				else
				{
					base.StartEnemyDying((float)(2 * inDir), -2f, "kick", true);
					base.HideHealthbar();
				}
				return true;
			}
		}
		else if (inHurt.type == "kick")
		{
			// Kicks use their own hit box (46 by 34 around the body) and deal a flat 30 damage. A
			// direction of 0 means a miss, and false is returned.
			int hitEnemyDir = this.os.GetHitEnemyDir(this.x, this.y - 20f, inHurt.x, inHurt.y, ((Hurt.Melee)inHurt).player, 46f, 34f);
			if (hitEnemyDir != 0)
			{
				this.os.effects.AddEffect("smoke2", 4, this.x - (float)(hitEnemyDir * 6), this.y - 24f, (float)(-(float)hitEnemyDir) * 0.3f, 0f, hitEnemyDir, null, "Effects", 0, 0, null, 0, 1f, 1f);
				this.health -= 30;
				if (this.health > 0)
				{
					base.ShowHealthbar();
				}
				else
				{
					base.StartEnemyDying((float)(2 * hitEnemyDir), -2f, inHurt.type, true);
					base.HideHealthbar();
				}
				this.snd.PlayKick();
				return true;
			}
			return false;
		}
		return base.CheckHurtStandard(inHurt);
	}

	/// <summary>
	/// The first time a leg starts while the enemy is alive, a random in-play player says the chase
	/// line once, unless a player voice is already playing.
	/// </summary>
	protected void StartNextPath()
	{
		if (this.health > 0 && !this.playerNotice && !this.snd.PlayerVoiceIsPlaying())
		{
			Player randomPlayer = this.os.GetRandomPlayer();
			if (randomPlayer.InPlay(false, true))
			{
				this.snd.PlayPlayerLevelClip(randomPlayer, "ChasingStash", false, true, true, null, null);
				this.playerNotice = true;
			}
		}
		this.shootCount = 0;
		// continuePath re-reads the current waypoint after an interruption. Otherwise pathNr
		// advances, from -1 to 0 on the first call.
		if (this.continuePath)
		{
			this.continuePath = false;
		}
		else
		{
			this.pathNr++;
		}
		// Each waypoint is three ints: kind, x and y. Kind 1 runs, 2 jumps, and 4 jumps and then
		// escapes. Other kinds start nothing, and the status is left as it was. The path must
		// reach a kind-4 entry before it runs out, since reading past the array's end throws.
		this.pathVersion = this.path[this.pathNr * 3];
		this.toX = (float)this.path[this.pathNr * 3 + 1];
		this.toY = (float)this.path[this.pathNr * 3 + 2];
		if (this.pathVersion == 1)
		{
			this.StartRun();
		}
		if (this.pathVersion == 2)
		{
			this.StartJump();
		}
		if (this.pathVersion == 4)
		{
			this.toExit = true;
			this.StartJump();
		}
	}

	/// <summary>
	/// The fire death sound plays only if the enemy was not already dying. gender is 1 only for
	/// version 4.
	/// </summary>
	public override void StartFireDeath()
	{
		if (this.enemyStatus != "dying")
		{
			this.snd.PlayDeathFromFire(this.gender, this.x - (float)this.os.GetPlayerCenterX());
		}
		base.StartEnemyDying((float)this.animDir * 2f, -2f, "dying", true);
	}

	public override bool StartEnemyGored(int inDir, int inDamage)
	{
		// Drops the stash and releases the vehicle, each at most once, before the base death
		// handling. The two disintegrate overrides below repeat this.
		if (!this.stashDropped)
		{
			this.gfx.GetPickup("stash", this.x, this.y, ScoreType.None, string.Empty, 0, 1, 1f);
			this.stashDropped = true;
		}
		if (this.vehicleOn)
		{
			this.vehicleOn = false;
			this.vehicle.StartWaitLeave();
		}
		return base.StartEnemyGored(inDir, inDamage);
	}

	public override bool StartEnemyLaserDisintegrated(int inDir)
	{
		if (!this.stashDropped)
		{
			this.gfx.GetPickup("stash", this.x, this.y, ScoreType.None, string.Empty, 0, 1, 1f);
			this.stashDropped = true;
		}
		if (this.vehicleOn)
		{
			this.vehicleOn = false;
			this.vehicle.StartWaitLeave();
		}
		return base.StartEnemyLaserDisintegrated(inDir);
	}

	public override bool StartEnemyDisintegrated(int inDir)
	{
		if (!this.stashDropped)
		{
			this.gfx.GetPickup("stash", this.x, this.y, ScoreType.None, string.Empty, 0, 1, 1f);
			this.stashDropped = true;
		}
		if (this.vehicleOn)
		{
			this.vehicleOn = false;
			this.vehicle.StartWaitLeave();
		}
		return base.StartEnemyDisintegrated(inDir);
	}

	/// <summary>
	/// "hide" only deactivates the object. "unhide" also starts the path the same way a provoked
	/// idle does. The call always returns false.
	/// </summary>
	public override bool EventCall(string inVer, params float[] inVal)
	{
		if (inVer == "hide")
		{
			this.enemy.SetActive(false);
		}
		else if (inVer == "unhide")
		{
			this.enemy.SetActive(true);
			this.enemyTime = 20;
			this.shootCount = 0;
			this.doShoot = true;
			this.StartNextPath();
		}
		return false;
	}

	/// <summary>
	/// Returned from FrameEvent; false once the escape has finished.
	/// </summary>
	protected bool enemyOK = true;

	/// <summary>
	/// Flat list of kind, x, y triplets, read by StartNextPath.
	/// </summary>
	protected int[] path;

	/// <summary>
	/// Starts at -1 so the first StartNextPath reads triplet 0.
	/// </summary>
	protected int pathNr = -1;

	protected int pathVersion;

	protected float toSpeedX;

	/// <summary>
	/// Set by interruptions (kick, front shot while running) so the next StartNextPath repeats the
	/// current waypoint.
	/// </summary>
	protected bool continuePath;

	protected bool crawlUp;

	protected int jumpTime;

	protected Easing easing;

	protected bool toExit;

	protected EnemyStashVehicle vehicle;

	/// <summary>
	/// Frames for the rise of a jump and for a normal fall.
	/// </summary>
	protected int jumpSpeed = 30;

	/// <summary>
	/// Fraction of jumpSpeed used for the fall after a climb: 0.4 × 30 = 12 frames.
	/// </summary>
	protected float jumpDownPart = 0.4f;

	/// <summary>
	/// Health seen at the last idle check, used to detect damage while idling.
	/// </summary>
	protected int lastHealth;

	private float toCamX;

	private float toCamY;

	private Easing easeX;

	private Easing easeY;

	/// <summary>
	/// Set by the gore and disintegrate deaths so the stash pickup is spawned only once.
	/// </summary>
	private bool stashDropped;

	/// <summary>
	/// Makes the first back-shot check of a run ignore the vertical range; it is cleared once a
	/// shot is taken.
	/// </summary>
	private bool doShoot;

	/// <summary>
	/// Ensures the player chase line plays only once.
	/// </summary>
	private bool playerNotice;

	/// <summary>
	/// Enemy variant 0, 2, 3 or 4, which selects weapon, sounds, voice folder and bubble offset.
	/// </summary>
	private int version;

	private int difficulty;

	private int endX;

	private int endY;

	private int visibleIdleTime;

	private int runTime;

	private int commentCount;

	private int commentNr;

	/// <summary>
	/// Shuffled comment numbers with 1 moved to the front; commentNr walks it cyclically.
	/// </summary>
	private int[] commentOrder;

	private int stashCommentTime;

	/// <summary>
	/// Cleared when the vehicle is sent away after a death, so it is only sent once.
	/// </summary>
	protected bool vehicleOn = true;
}
