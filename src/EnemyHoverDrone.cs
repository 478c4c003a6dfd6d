/*
 * A hovering enemy patrols between two x bounds above a fixed ground line, alerts when a player
 * passes underneath, then tracks and rains falling bullets before returning to patrol. DoPlay
 * dispatches each frame on the playStatus string. Patrol cycles idle and move, detection runs
 * alarm, open, attack and close, then StopAttack, and a touching player triggers closeattack. The
 * states share speedX, moveDir, toX and the time counter. DoMoveToPlayer lets a negative speedX
 * stand for a coast-back after reversing. The drawn height is toY plus two summed Boing
 * oscillations, and the engine sprites step gradually toward a target pose.
 */
using UnityEngine;

public class EnemyHoverDrone : EnemyBase
{
	public EnemyHoverDrone(Main inMain, int inX, int inY, int inLeftX, int inRightX, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false)
	{
		// The body is placed 120 units above the given y while groundY keeps the original. For inY
		// = 500 the drone hovers at 380 and bullets stop near 495.
		base.SetEnemyVars(inMain, inX, inY - 120, 41, 0, 7, false, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, null, false, false, null, 0, null);
		this.leftX = inLeftX;
		this.rightX = inRightX;
		this.groundY = inY;
		this.startX = inX;
		base.SetHitSize(12, 12, 38, 0, true);
		this.healthBarOffset = -8;
		string inSFolderName = "Audio/Enemies/Drones/";
		this.snd.AddLevelClip("DroneAlert", inSFolderName + "DroneAlert");
		this.snd.AddLevelClip("DroneIdle", inSFolderName + "DroneIdle");
		this.snd.AddLevelClip("DroneAlert", inSFolderName + "DroneAlert");
		this.snd.AddLevelClip("DroneOpen", inSFolderName + "DroneOpen");
		this.snd.AddLevelClip("DroneClose", inSFolderName + "DroneClose");
		this.snd.AddLevelClip("DroneFireLoop", inSFolderName + "DroneFireLoop");
		this.snd.AddLevelClip("DroneFireEnd", inSFolderName + "DroneFireEnd");
		this.snd.AddLevelClip("DroneSearch", inSFolderName + "DroneSearch");
		this.snd.AddLevelClip("Jetpack", "Audio/Enemies/Jetpack/Jetpack");
		this.snd.AddLevelClip("ElectricBlast", "Audio/Enemies/Enemies/ElectricBlast");
		base.AddAnim("hoveridle", new int[]
		{
			10,
			18,
			11,
			3,
			10,
			24,
			12,
			3,
			10,
			8,
			12,
			3,
			10,
			18
		});
		base.AddAnim("hoveralarm", new int[]
		{
			13,
			3,
			14,
			3
		});
		base.AddAnim("hoveropen", new int[]
		{
			14,
			6,
			15,
			6,
			16,
			6,
			17,
			1000
		});
		base.AddAnim("hoverattack", new int[]
		{
			18,
			3,
			17,
			9
		});
		base.AddAnim("hoverclose", new int[]
		{
			17,
			6,
			16,
			6,
			15,
			6,
			14,
			1000
		});
		base.AddAnim("hoverdead", new int[]
		{
			35,
			1000
		});
		base.AddAnim("hovercloseattack", new int[]
		{
			49,
			4,
			50,
			4,
			49,
			4,
			48,
			4,
			47,
			1000
		});
		// The light is a child of the body, and DoPlay rewrites its local y every frame to cancel
		// the bob offset.
		this.light = new SpriteObject(this.main, "light", this.frames[19], -2, 128, this.enemy.GetTransform(), "Enemies1", -10, 1f, 1f, true);
		this.engine1 = new SpriteObject(this.main, "engine1", this.frames[0], -15, -19, this.enemy.GetTransform(), "Enemies1", 10, 1f, 1f, true);
		this.engine2 = new SpriteObject(this.main, "engine2", this.frames[5], 8, -18, this.enemy.GetTransform(), "Enemies1", 10, 1f, 1f, true);
		this.enemy.SetLayer("Enemies1");
		this.idleTime = 90 + (int)(this.os.GetRandomNumber() * 40f);
		// The two oscillators start with opposite-signed values, and DoPlay divides their sum by
		// 40 to give a small irregular vertical bob.
		this.boing = new Boing(0.001f, 1f);
		this.boing.Start(100f);
		this.boing2 = new Boing(0.001f, 1f);
		this.boing2.Start(-50f);
		this.toY = this.y;
		this.bulletLength = 4;
		// Fixed pool of four bullet sprites, reused round-robin by StartBullet, so at most four
		// can be in flight.
		this.bullets = new SpriteObject[4];
		Sprite bulletSprite = this.gfx.GetBulletSprite(1);
		for (int i = 0; i < this.bulletLength; i++)
		{
			SpriteObject spriteObject = new SpriteObject(this.main, "hoverbullet", bulletSprite, 0, 0, null, "Enemies1", 0, 1f, 1f, false);
			spriteObject.SetRotation(-90);
			this.bullets[i] = spriteObject;
		}
		this.groundHit = this.gfx.GetSpriteFrames(this.frames, new int[]
		{
			37,
			38,
			39,
			40,
			41,
			42,
			43,
			44
		});
		base.SetMargins(200, 200);
		this.killValue = 0;
		this.StartIdle();
	}

	public override void ActivateObject()
	{
		base.ActivateObject();
		// With the jet disabled, as after death, neither the jet sound nor the engine sprites are
		// re-enabled.
		if (!this.useJet)
		{
			return;
		}
		if (!this.appear)
		{
			this.snd.AddJetObject("Jetpack", this);
		}
		this.engine1.SetActive(true);
		this.engine2.SetActive(true);
	}

	public override void InactivateObject()
	{
		base.InactivateObject();
		if (!this.useJet)
		{
			return;
		}
		this.snd.RemoveJetObject(this);
		this.engine1.SetActive(false);
		this.engine2.SetActive(false);
	}

	protected override void DoPlay()
	{
		// The target player is re-chosen every frame, so the drone can switch targets mid-attack.
		this.player = this.GetClosestPlayer(this.x);
		// Captured before the state step so jetPitch reflects this frame's horizontal travel.
		float previousX = this.x;
		if (this.playStatus == "move")
		{
			this.DoMove();
		}
		else if (this.playStatus == "idle")
		{
			this.DoIdle();
		}
		else if (this.playStatus == "attack")
		{
			this.DoAttack();
		}
		else if (this.playStatus == "alarm")
		{
			this.DoAlarm();
		}
		else if (this.playStatus == "open")
		{
			this.DoOpen();
		}
		else if (this.playStatus == "close")
		{
			this.DoClose();
		}
		else if (this.playStatus == "closeattack")
		{
			this.DoCloseAttack();
		}
		else if (this.playStatus == "intro")
		{
			// The intro supplies a synthetic previous x, so the jet pitches up during the scripted
			// entry even though x barely moves.
			previousX = this.DoIntro();
		}
		// These run after the state step regardless of state. A close attack can therefore
		// interrupt any other state except intro and closeattack.
		this.GoBullets();
		this.GoBeep();
		this.CheckCloseAttack();
		this.y = this.toY + (this.boing.FrameEvent() + this.boing2.FrameEvent()) / 40f;
		this.light.SetPosY(this.toY - this.y + 120f);
		this.GoEngine();
		// For example, moving 1.5 units in a frame gives a pitch of 1.075, and standing still
		// gives 1.
		this.jetPitch = 1f + Mathf.Abs(this.x - previousX) / 20f;
	}

	public override float GetVol(float inY = -1f)
	{
		// Volume is judged from 80 units below the body, near the light and the ground.
		return base.GetVol(this.y + 80f);
	}

	/// <summary>
	/// Single-player and out-of-play cases are settled first. Then a player above the drone
	/// (smaller y) is passed over in favour of the other. Only then does horizontal distance
	/// decide, and ties go to the main player.
	/// </summary>
	public Player GetClosestPlayer(float inX)
	{
		if (!this.os.playerOnB)
		{
			return this.os.player;
		}
		if (!this.os.playerOnA)
		{
			return this.os.playerB;
		}
		if (!this.os.playerB.InPlay(false, true))
		{
			return this.os.player;
		}
		if (!this.os.player.InPlay(false, true))
		{
			return this.os.playerB;
		}
		if (this.os.playerB.locY < this.y)
		{
			return this.os.player;
		}
		if (this.os.player.locY < this.y)
		{
			return this.os.playerB;
		}
		if (Mathf.Abs(this.os.player.locX - inX) > Mathf.Abs(this.os.playerB.locX - inX))
		{
			return this.os.playerB;
		}
		return this.os.player;
	}

	private void GoBeep()
	{
		// Frame 11 is one of the idle animation frames, so the beep only sounds while that frame
		// shows, at most once per half second.
		if (this.animFrameNr != 11)
		{
			return;
		}
		if (Time.time <= this.idleBeepTime + 0.5f)
		{
			return;
		}
		this.snd.PlayLevelGameSound("DroneIdle", this.x - this.os.GetPlayerCenterX(), this.GetVol(-1f));
		this.idleBeepTime = Time.time;
	}

	private void SetEnginePos(int inDir)
	{
		// Maps a direction to an index in the engine rotation tables: -1 to 0, 0 to 2 (level), and
		// anything else to 4.
		if (inDir == -1)
		{
			this.engineToPos = 0;
			return;
		}
		if (inDir == 0)
		{
			this.engineToPos = 2;
			return;
		}
		this.engineToPos = 4;
	}

	private void GoEngine()
	{
		if (this.status == "dead")
		{
			return;
		}
		if (this.enginePos == this.engineToPos)
		{
			return;
		}
		// The engine moves one index per 5 frames, so swinging from 0 to 4 takes 20 frames.
		this.engineTime++;
		if (this.engineTime >= 5)
		{
			this.engineTime = 0;
			if (this.enginePos < this.engineToPos)
			{
				this.enginePos++;
			}
			else
			{
				this.enginePos--;
			}
			this.engine1.SetSprite(this.frames[this.engine1Rot[this.enginePos]]);
			this.engine2.SetSprite(this.frames[this.engine2Rot[this.enginePos]]);
		}
	}

	public override bool CheckIfShootable()
	{
		return this.playStatus != "intro";
	}

	protected override void StartFromAppear()
	{
		base.StartFromAppear();
		// Appear version 1 runs a scripted entry from a fixed spot on the Level layer. The drone
		// cannot be hurt until DoIntro finishes.
		if (this.appearVersion == 1)
		{
			base.SetCanBeHurt(false);
			this.playStatus = "intro";
			this.x = 1988f;
			this.y = 368f;
			this.toY = 368f;
			this.light.SetSprite(null);
			this.enemy.SetLayer("Level");
			this.engine1.SetLayer("Level");
			this.engine2.SetLayer("Level");
		}
	}

	private float DoIntro()
	{
		// Over 100 ticks x eases 8 units right and toY rises 120 units. This ends at the usual
		// hover height above the entry point.
		this.x = 1988f + this.os.EaseInOut((float)this.time, 0f, 8f, 100f);
		this.toY = 368f - this.os.EaseInOut((float)this.time, 0f, 120f, 100f);
		if (this.time == 100)
		{
			this.playStatus = "idle";
			this.time = 0;
			this.light.SetSprite(this.frames[19]);
			this.enemy.SetLayer("Enemies1");
			this.engine1.SetLayer("Enemies1");
			this.engine2.SetLayer("Enemies1");
			base.SetCanBeHurt(true);
		}
		// The returned value gives a travel of 10 - time/10, so the jet pitch falls from 1.5 at
		// time 0 to 1 at time 100.
		return this.x + (10f - (float)this.time / 10f);
	}

	private void StartMove()
	{
		this.speedX = 0f;
		this.playStatus = "move";
		this.time = 0;
		this.SetEnginePos(this.moveDir);
	}

	private void DoMove()
	{
		if (this.CheckAttack())
		{
			return;
		}
		if (this.speedX < this.maxSpeed)
		{
			// Speed grows by 0.01 per frame, so reaching maxSpeed 1.5 from rest takes about 150
			// frames.
			this.speedX += 0.01f;
		}
		this.x = this.os.LimitSmoothTo(this.speedX, this.x, this.toX, 20f, 0.2f);
		// Within 50 units of the target the engines level out ahead of arrival.
		if (this.engineToPos != 2 && Mathf.Abs(this.toX - this.x) < 50f)
		{
			this.SetEnginePos(0);
		}
		// On arrival the patrol direction flips, so the next idle heads for the opposite bound.
		if (Mathf.Abs(this.toX - this.x) < 0.4f)
		{
			this.moveDir = -this.moveDir;
			this.SetEnginePos(0);
			this.StartIdle();
		}
	}

	private void StartIdle()
	{
		base.SetAnimPlayStatus("hoveridle", "idle", false);
	}

	private void DoIdle()
	{
		if (this.CheckAttack())
		{
			return;
		}
		// Each idle pause lasts at least 20 ticks, and a player below can still trigger an attack
		// during it.
		if (this.time < 20)
		{
			return;
		}
		// moveDir starts at 0, so the very first patrol heads toward the player's side.
		if (this.moveDir == 0)
		{
			this.moveDir = ((this.player.locX >= this.x) ? 1 : -1);
		}
		this.toX = ((this.moveDir != 1) ? ((float)this.leftX) : ((float)this.rightX));
		this.StartMove();
	}

	private bool CheckCloseAttack()
	{
		// Skipping these states stops the close attack retriggering on itself and keeps the drone
		// harmless during its intro.
		if (this.playStatus == "closeattack")
		{
			return false;
		}
		if (this.playStatus == "intro")
		{
			return false;
		}
		if (base.CheckCloseAttack(20, 25, -15, 0, 0, false))
		{
			base.SetAnimPlayStatus("hovercloseattack", "closeattack", false);
			this.light.SetSprite(null);
			this.snd.PlayLevelGameSound("ElectricBlast", this.x - this.os.GetPlayerCenterX(), 1f);
			this.StopWeaponLoop();
			return true;
		}
		return false;
	}

	private void DoCloseAttack()
	{
		this.DoMoveToPlayer(false);
		// Damage is checked once, at tick 4, with a slightly larger box than the trigger, and only
		// against a player still in play.
		if (this.time == 4 && base.CheckCloseAttack(24, 30, -15, 0, 0, false) && this.player.InPlay(false, true))
		{
			int hitDir = (this.x >= (float)this.player.locX) ? -1 : 1;
			this.player.SetHit(hitDir, 3f, -3f, 40, false, Hurt.Source.hostile, false);
			this.player.ApplyEffectBzz(30, 0);
			this.os.AddLandEffect((int)this.x + 30 * hitDir, (int)this.y, 1, true, true);
		}
		if (this.time >= 20)
		{
			this.StopAttack();
		}
	}

	private bool CheckAttack()
	{
		// Detection needs the player between the drone's height and 140 units below it, within 20
		// units horizontally, in play, and with hideVal not 3.
		if (this.player.locY <= this.y + 140f && this.player.locY >= this.y && Mathf.Abs(this.player.locX - this.x) <= 20f && this.player.InPlay(false, true) && this.player.hideVal != 3)
		{
			this.StartAttack();
			return true;
		}
		return false;
	}

	private void StartAttack()
	{
		// If the drone was moving away from the player, speed is flipped to 90% negative.
		// DoMoveToPlayer then coasts it back: a speed of 1.5 becomes -1.35 and takes 14 frames to
		// recover at 0.1 per frame.
		if (((this.moveDir == -1 && (float)this.player.locX > this.x) || (this.moveDir == 1 && (float)this.player.locX < this.x)) && this.speedX != 0f)
		{
			this.speedX = -this.speedX * 0.9f;
		}
		this.snd.PlayLevelGameSound("DroneAlert", this.x - this.os.GetPlayerCenterX(), this.GetVol(-1f));
		base.SetAnimPlayStatus("hoveralarm", "alarm", false);
		this.light.SetSprite(this.frames[20]);
		this.attacking = true;
	}

	private void DoAlarm()
	{
		this.DoMoveToPlayer(false);
		// The light goes out at tick 32, and the weapon starts opening at 38.
		if (this.time == 32)
		{
			this.light.SetSprite(null);
		}
		if (this.time == 38)
		{
			base.SetAnimPlayStatus("hoveropen", "open", false);
			this.snd.PlayLevelGameSound("DroneOpen", this.x - this.os.GetPlayerCenterX(), this.GetVol(-1f));
		}
	}

	private void DoOpen()
	{
		this.DoMoveToPlayer(false);
		if (this.time == 34)
		{
			this.weaponLoop = this.snd.StartEnemyLoop("DroneFireLoop", this.x - this.os.GetPlayerCenterX(), "level", 1f, null);
			base.SetAnimPlayStatus("hoverattack", "attack", false);
		}
	}

	private void DoAttack()
	{
		this.DoMoveToPlayer(true);
		// Fires at ticks 1, 13, 25 and so on, one bullet every 12 frames. The shell's speed
		// includes the drone's own motion.
		if (this.time % 12 == 1)
		{
			this.StartBullet();
			this.os.effects.AddEffect("gunfire2", 2, -1f, 0f, 0f, 0f, this.dir, this.enemy.sprite, "Effects", 0, -90, null, 0, 1f, 1f);
			this.os.flyingObjects.StartShell(2, this.x - 6f, this.y - 20f, 1.5f + Random.value * 1f + this.speedX * (float)this.moveDir, -(1f + Random.value * 1f));
		}
		// Losing the target jumps the timer to 1160 rather than closing at once. This leaves 40
		// frames of fire before the close at 1200, which is also the cap for a full attack.
		if (this.time < 1160 && (Mathf.Abs(this.player.locX - this.x) > 160f || this.player.locY > this.y + 130f || this.player.locY < this.y || (this.player.hideVal == 3 && Mathf.Abs(this.player.locX - this.x) < 8f) || !this.player.InPlay(false, true)))
		{
			this.time = 1160;
		}
		if (this.weaponLoop != null)
		{
			this.weaponLoop.volume = this.GetVol(-1f);
			// Pan follows the offset from the players' centre. At 125 units right it is 0.5,
			// clamped to ±0.8.
			this.weaponLoop.panStereo = this.os.LimitVal((this.x - this.os.GetPlayerCenterX()) / 250f, -0.8f, 0.8f);
		}
		if (this.time >= 1200)
		{
			this.snd.StopEnemyLoop(this.weaponLoop, "DroneFireEnd", this.x - this.os.GetPlayerCenterX(), "level", this.GetVol(-1f));
			this.weaponLoop = null;
			base.SetAnimPlayStatus("hoverclose", "close", false);
			this.snd.PlayLevelGameSound("DroneClose", this.x - this.os.GetPlayerCenterX(), this.GetVol(-1f));
		}
	}

	private void StartBullet()
	{
		// Spread is ±0.2 plus the drone's signed velocity, so bullets inherit its motion.
		this.bullets[this.bulletNr].speedX = -0.2f + this.os.GetRandomNumber() * 0.4f + this.speedX * (float)this.moveDir;
		this.bullets[this.bulletNr].SetPos(this.x - 2f + this.os.GetRandomNumber() * 2f, this.y);
		this.bullets[this.bulletNr].SetActive(true);
		// The index wraps after four, so a fifth shot recycles the oldest bullet even if it is
		// still falling.
		this.bulletNr++;
		if (this.bulletNr >= this.bulletLength)
		{
			this.bulletNr = 0;
		}
	}

	private void GoBullets()
	{
		if (this.bullets == null)
		{
			return;
		}
		// A 6 by 6 hit box, recentred on each bullet before the player check.
		Rect rect = new Rect(0f, 0f, 6f, 6f);
		for (int i = 0; i < this.bulletLength; i++)
		{
			if (this.bullets[i].isActive)
			{
				// Bullets fall 10 units per frame.
				this.bullets[i].SetPos(this.bullets[i].x + this.bullets[i].speedX, this.bullets[i].y + 10f);
				if (this.bullets[i].y >= (float)(this.groundY - 5))
				{
					this.bullets[i].SetActive(false);
					this.os.effects.AddEffect(this.groundHit, 2, this.bullets[i].x, (float)this.groundY, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
				}
				rect.x = this.bullets[i].x - 3f;
				rect.y = this.bullets[i].y - 3f;
				if (this.os.CheckRectHurtPlayers(rect, this.dir, 2f, -2f, 20, 2, false, false, false, Hurt.Source.hostile, true))
				{
					this.os.effects.AddEffect("smoke1", 4, this.bullets[i].x, this.bullets[i].y, 0f, 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
					this.bullets[i].SetActive(false);
				}
			}
		}
	}

	private void DoClose()
	{
		// After the attack the drone coasts to a stop, losing 0.05 speed per frame.
		if (this.speedX > 0f)
		{
			this.speedX -= 0.05f;
			if (this.speedX < 0f)
			{
				this.speedX = 0f;
			}
			this.x += this.speedX * (float)this.moveDir;
		}
		if (this.time >= 24)
		{
			this.StopAttack();
		}
	}

	private void StopAttack()
	{
		// The next patrol leg heads back toward the spawn x.
		this.moveDir = (((float)this.startX <= this.x) ? -1 : 1);
		this.StartIdle();
		this.light.SetSprite(this.frames[19]);
		this.snd.PlayLevelGameSound("DroneSearch", this.x - this.os.GetPlayerCenterX(), this.GetVol(-1f));
		this.attacking = false;
	}

	private void DoMoveToPlayer(bool inAttack = false)
	{
		// Negative speed means a coast in the direction opposite moveDir. No target tracking
		// happens until the speed climbs back to zero.
		if (this.speedX < 0f)
		{
			this.x += this.speedX * (float)(-(float)this.moveDir);
			this.speedX += 0.1f;
			return;
		}
		this.toX = (float)this.player.locX;
		if (this.speedX < this.alertSpeed)
		{
			this.speedX += 0.01f;
		}
		int previousDir = this.moveDir;
		this.moveDir = ((this.toX <= this.x) ? -1 : 1);
		if (previousDir != this.moveDir)
		{
			// Changing direction resets speed, so the drone must accelerate again at 0.01 per
			// frame.
			this.speedX = 0f;
		}
		// maxRightX starts at 10000 and maxLeftX at 0, so until a probe finds an obstacle the only
		// limits are effectively open.
		if (this.toX > (float)this.maxRightX)
		{
			this.toX = (float)this.maxRightX;
		}
		else if (this.toX < (float)this.maxLeftX)
		{
			this.toX = (float)this.maxLeftX;
		}
		else
		{
			// Probes at 0, 8, 16 and 24 units ahead. A wall at body height sets the limit 16 units
			// back, and a ground gap or low wall sets it 8 units back. The first hit ends the
			// scan.
			for (int i = 0; i < 4; i++)
			{
				if (this.os.IsLocWall((int)this.x + i * 8 * this.moveDir, (int)this.y - 4, true, false, true))
				{
					if (this.moveDir == 1)
					{
						this.maxRightX = (int)this.x + i * 8 * this.moveDir - 16 * this.dir;
					}
					else
					{
						this.maxLeftX = (int)this.x + i * 8 * this.moveDir + 16 * this.dir;
					}
					break;
				}
				else if (!this.os.IsLocGround((int)this.x + i * 8 * this.moveDir, this.groundY + 4, false) || this.os.IsLocWall((int)this.x + i * 8 * this.moveDir, this.groundY - 4, true, false, true))
				{
					if (this.moveDir == 1)
					{
						this.maxRightX = (int)this.x + i * 8 * this.moveDir - 8 * this.dir;
					}
					else
					{
						this.maxLeftX = (int)this.x + i * 8 * this.moveDir + 8 * this.dir;
					}
					break;
				}
			}
		}
		if (inAttack && this.time < 1160)
		{
			// Pinned against a limit with the player beyond it, the attack winds down the same way
			// as losing the target.
			bool atRightEdge = this.x > (float)(this.maxRightX - 1) && (float)this.player.locX > this.x;
			bool atLeftEdge = this.x < (float)(this.maxLeftX + 1) && (float)this.player.locX < this.x;
			if (atRightEdge || atLeftEdge)
			{
				this.time = 1160;
			}
		}
		float newX = this.os.LimitSmoothTo(this.speedX, this.x, this.toX, 20f, 0.2f);
		float moved = Mathf.Abs(newX - this.x);
		// If the step fell short of speedX, for example while easing into toX, speed is reduced to
		// the real movement and the engines level out.
		if (moved < this.speedX)
		{
			this.speedX = moved;
			if (this.engineToPos != 2)
			{
				this.SetEnginePos(0);
			}
		}
		else
		{
			this.SetEnginePos(this.moveDir);
		}
		this.x = newX;
	}

	protected override bool DoHurtFlame(Hurt.Flame inHurt)
	{
		// Any hurt received while not already attacking provokes an attack.
		if (!this.attacking)
		{
			this.StartAttack();
		}
		return true;
	}

	protected override void DoHurtShot(int[] inHurtArray)
	{
		this.snd.PlayHitMetal(this.x - this.os.GetPlayerCenterX());
		this.os.effects.AddRichochet(inHurtArray[2], inHurtArray[3], inHurtArray[1]);
		if (!this.attacking)
		{
			this.StartAttack();
		}
	}

	protected override bool DoHurtLaser(Hurt.Laser inHurt)
	{
		this.snd.PlayHitMetal(this.x - this.os.GetPlayerCenterX());
		if (!this.attacking)
		{
			this.StartAttack();
		}
		return true;
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		if (inVer == "bullet")
		{
			this.snd.PlayHitMetal(this.x - this.os.GetPlayerCenterX());
			this.os.effects.AddRichochet((int)this.x + Random.Range(-8, 8), (int)this.y - Random.Range(10, 20), inDir);
		}
		if (!this.attacking)
		{
			this.StartAttack();
		}
		return false;
	}

	protected override void ReactToShot(int[] inHurtArray)
	{
	}

	protected override void DoDying()
	{
		// All death work runs once, on tick 1, and then the status is set to dead.
		if (this.time != 1)
		{
			return;
		}
		this.SetAnim("hoverdead", false);
		this.enemy.SetSprite(null);
		this.light.SetSprite(null);
		this.engine1.SetSprite(null);
		this.engine2.SetSprite(null);
		this.KillBullets();
		this.os.StartBigExplosion(this.x, this.y - 16f, 2, 0f, 0f, "Effects", true, 0, 0, 1f, true);
		if (this.useJet)
		{
			this.snd.RemoveJetObject(this);
			this.useJet = false;
		}
		this.StopWeaponLoop();
		Sprite[] spriteFrames = this.gfx.GetSpriteFrames(this.frames, new int[]
		{
			22,
			23,
			24,
			25,
			26,
			27,
			28
		});
		for (int i = 0; i < 4; i++)
		{
			int dirBase = -1;
			int dirStep;
			// Even iterations throw debris right and odd ones left, so each set of four splits two
			// and two.
			if (i % 2 == 0)
			{
				dirStep = 1;
			}
			else
			{
				dirStep = 0;
			}
			int debrisDir = dirBase + dirStep * 2;
			// With i from 0 to 3, only i = 0 gets 1 for this argument.
			this.os.flyingObjects.StartLargeDebris(spriteFrames, this.x + Random.Range(-10f, 10f), this.y - (float)Random.Range(4, 16), Random.Range(1f, 3f) * (float)debrisDir, -Random.Range(2f, 3f), debrisDir, (i % 5 != 0) ? 0 : 1, 4, 4, 0.6f).SetAnimation(Random.Range(3, 7), true, false, false);
		}
		spriteFrames = this.gfx.GetSpriteFrames(this.frames, new int[]
		{
			29,
			30,
			31,
			32,
			33,
			34,
			35,
			36
		});
		for (int j = 0; j < 4; j++)
		{
			int dirBase2 = -1;
			int dirStep2;
			if (j % 2 == 0)
			{
				dirStep2 = 1;
			}
			else
			{
				dirStep2 = 0;
			}
			int debrisDir2 = dirBase2 + dirStep2 * 2;
			this.os.flyingObjects.StartLargeDebris(spriteFrames, this.x + Random.Range(-10f, 10f), this.y - (float)Random.Range(4, 16), Random.Range(1f, 3f) * (float)debrisDir2, -Random.Range(2f, 3f), debrisDir2, (j % 5 != 0) ? 0 : 1, 4, 4, 0.6f).SetAnimation(Random.Range(3, 7), true, false, false);
		}
		int dir;
		// The final piece, frame 21, is thrown away from the target player.
		if (this.player.locX > this.x)
		{
			dir = -1;
		}
		else
		{
			dir = 1;
		}
		this.os.flyingObjects.StartLargeDebris(this.gfx.GetSpriteFrames(this.frames, new int[]
		{
			21
		}), this.x, this.y - 10f, (float)dir * 2f, -1f, 1, 0, 8, 0, 0f);
		this.status = "dead";
	}

	public override bool EventCall(string inVer, params float[] inVal)
	{
		if (inVer == "jetpitch")
		{
			this.snd.SetJetPitch(this.jetPitch);
			if (this.y > (float)this.player.locY)
			{
				// The jet fades as the drone drops below the player. At 32 units below the volume
				// is halved, and at 64 or more it is silent.
				float volumeMultiplier = 1f - Mathf.Clamp((this.y - (float)this.player.locY) / 64f, 0f, 1f);
				this.snd.SetJetVolume(inVal[0] * volumeMultiplier);
			}
		}
		return true;
	}

	private void KillBullets()
	{
		if (this.bullets == null)
		{
			return;
		}
		for (int i = 0; i < this.bulletLength; i++)
		{
			this.bullets[i].Kill();
		}
		// Nulling the pool makes GoBullets and later KillBullets calls return early.
		this.bullets = null;
	}

	private void StopWeaponLoop()
	{
		if (this.weaponLoop == null)
		{
			return;
		}
		this.snd.ReturnEnemyLoop(this.weaponLoop, true);
		this.weaponLoop = null;
	}

	public override void Kill()
	{
		// The weapon loop and jet registration are released before the sprites, and base.Kill runs
		// last.
		this.StopWeaponLoop();
		if (this.useJet)
		{
			this.snd.RemoveJetObject(this);
			this.useJet = false;
		}
		if (this.light != null)
		{
			this.light.Kill();
			this.light = null;
		}
		if (this.engine1 != null)
		{
			this.engine1.Kill();
			this.engine1 = null;
		}
		if (this.engine2 != null)
		{
			this.engine2.Kill();
			this.engine2 = null;
		}
		this.KillBullets();
		if (this.groundHit != null)
		{
			this.groundHit = null;
		}
		base.Kill();
	}

	private SpriteObject light;

	private SpriteObject engine1;

	private SpriteObject engine2;

	/// <summary>
	/// Frame numbers for each engine pose index from 0 to 4. Index 2 is the level pose, matching
	/// the initial enginePos.
	/// </summary>
	private int[] engine1Rot = new int[]
	{
		2,
		1,
		0,
		3,
		4
	};

	private int[] engine2Rot = new int[]
	{
		7,
		6,
		5,
		8,
		9
	};

	private int engineTime;

	/// <summary>
	/// The current and target indices start equal, so GoEngine does nothing until SetEnginePos
	/// changes the target.
	/// </summary>
	private int enginePos = 2;

	private int engineToPos = 2;

	private int moveDir;

	private int idleTime;

	private int rightX;

	private int leftX;

	private int maxLeftX;

	private float maxSpeed = 1.5f;

	private float alertSpeed = 1.5f;

	private int maxRightX = 10000;

	private int groundY;

	private int startX;

	private Boing boing;

	private Boing boing2;

	private SpriteObject[] bullets;

	private int bulletLength;

	private int bulletNr;

	/// <summary>
	/// Set by StartAttack and cleared by StopAttack. Hurt handlers use it so damage does not
	/// restart an attack already under way.
	/// </summary>
	private bool attacking;

	private float lastSpeed;

	private Sprite[] groundHit;

	private bool useJet = true;

	private float jetPitch = 1f;

	/// <summary>
	/// Non-null only between DoOpen starting the fire loop and its stop in DoAttack, StopWeaponLoop
	/// or Kill.
	/// </summary>
	private AudioSource weaponLoop;

	private float idleBeepTime;
}
