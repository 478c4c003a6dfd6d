/*
 * An enemy hover vehicle that tracks the player, fires a gatling gun when level with them, throws
 * grenades while turning, and crashes into debris when killed. The constructor registers its
 * sounds and attaches two child sprites to the hull's transform. Each frame DoPlay runs the run or
 * turn movement, then the gun, the throw, the wobble and audio, and the score pool. ActivateObject
 * acquires audio sources and InactivateObject, StartDying and Kill give them back. StartDying
 * starts an eased fall to groundY, and DoDying plays explosions until time passes 95, then
 * scatters debris and calls Kill.
 */
using System;
using UnityEngine;

public class EnemyHovercraft : EnemyBase
{
	private SpriteObject enemy1;

	private SpriteObject enemy2;

	private int shootTime;

	private float startX;

	private float startY;

	/// <summary>
	/// Advances only on turn frames and wraps from 481 to 0. Values below 60 drive the throw, so
	/// starting at 120 means 361 turn frames pass before the first grenade.
	/// </summary>
	private int throwTime = 120;

	private int groundY;

	private float moveSpeed = 1f;

	private float playerY;

	private Boing boing;

	private Boing boing2;

	private Easing easeX;

	private Easing easeY;

	private bool attackStatus;

	private int weaponFireTime;

	private int weaponReload;

	private Sprite[][] debris;

	private AudioSource gunSource;

	private AudioSource speakerSource;

	private AudioClip gunStart;

	private AudioClip gunLoop;

	private AudioClip gunStop;

	private AudioSource engineLoop;

	protected ScorePool score;

	public EnemyHovercraft(Main inMain, int inX, int inY, int inGroundY)
	{
		healthMultiplier = true;
		SetEnemyVars(inMain, inX, inY, 32, 0, 6, false, 0, 0, 0, 0, 0, 0, 0, null, null, 0, null, false, false, null, 0, null);
		snd.AddLevelClip("GarbageVehicle", "Audio/Enemies/Enemies/GarbageVehicle");
		snd.AddLevelClip("GarbageDamage", "Audio/Enemies/Enemies/GarbageDamage");
		snd.AddLevelClip("GarbageCrash", "Audio/Enemies/Enemies/GarbageCrash");
		snd.AddLevelClip("AutoblasterStart", "Audio/Enemies/Enemies/AutoblasterStart");
		snd.AddLevelClip("AutoblasterLoop", "Audio/Enemies/Enemies/AutoblasterLoop");
		snd.AddLevelClip("AutoblasterStop", "Audio/Enemies/Enemies/AutoblasterStop");
		snd.AddLevelClip("AutoblasterIdle", "Audio/Enemies/Enemies/AutoblasterIdle");
		snd.AddLevelClip("RobotScratch", "Audio/Enemies/Enemies/RobotScratch");
		snd.AddLevelClipsFromId("gatlinglaser");
		startX = inX;
		startY = inY;
		playerY = inY;
		groundY = inGroundY;
		AddAnim("hovercraft_idle", new int[]
		{
			0,
			10,
			1,
			10,
			2,
			10
		});
		AddAnim("hovercraft_turn", new int[]
		{
			3,
			11,
			4,
			12,
			3,
			11
		});
		SetSortingOrder(-10);
		SetLayer("Enemies1");
		enemy1 = new SpriteObject(main, "vehicle_enemy1");
		// Offsets are relative to the hull. Parenting makes the child sprites follow it.
		enemy1.Start(x + 9f, y - 31f, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
		enemy1.SetSortingOrder(-11);
		enemy1.SetSprite(frames[5]);
		enemy1.SetParent(enemy.GetTransform());
		enemy2 = new SpriteObject(main, "vehicle_enemy2");
		enemy2.Start(x - 30f, y - 25f, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
		enemy2.SetSortingOrder(-9);
		enemy2.SetSprite(frames[11]);
		enemy2.SetParent(enemy.GetTransform());
		easeX = new Easing();
		easeY = new Easing();
		// The two Boing instances feed the yOffset and xOffset wobble computed in UpdateFx.
		boing = new Boing(0.002f, 1f);
		boing.Start(20f);
		boing2 = new Boing(1E-05f, 1f);
		boing2.Start(900f);
		SetDir(-1);
		SetAnimPlayStatus("hovercraft_idle", "run");
		SetHitSize(68, 68, 58);
		SetBulletHitSize(30, 30, 58);
		debris = new Sprite[][]
		{
			new Sprite[]
			{
				frames[19],
				frames[20],
				frames[21],
				frames[22],
				frames[23],
				frames[24],
				frames[25],
				frames[26]
			},
			new Sprite[]
			{
				frames[27],
				frames[28],
				frames[29],
				frames[30],
				frames[31],
				frames[32],
				frames[33]
			},
			new Sprite[]
			{
				frames[34],
				frames[35],
				frames[36],
				frames[37],
				frames[38],
				frames[39],
				frames[40],
				frames[41]
			}
		};
		killValue = 4;
		// Pool size is startHealth rounded down to a multiple of 10. For example, 257 gives
		// (int)25.7 = 25, which becomes 250.
		score = new ScorePool(main, (int)((float)startHealth / 10f) * 10, ShowScorePopup);
	}

	protected virtual void ShowScorePopup(int inVal)
	{
		os.ShowScorePopup(inVal.ToString(), x, y - 60f, 1, true);
	}

	/// <summary>
	/// Damage is credited to the score pool only when the hull is hurtable, and before the base
	/// class applies it.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		if (!CheckIfHurtable())
		{
			return false;
		}
		score.AddDamage(killSource, inVal);
		return base.DoGetHurt(inVer, inVal, inDir);
	}

	/// <summary>
	/// Each resource is fetched only while null, so repeated activation reuses what it has. The
	/// speaker loop starts only in PLAY status and is seeked to the music position modulo its own
	/// length so it stays in sync.
	/// </summary>
	public override void ActivateObject()
	{
		base.ActivateObject();
		if (gunStart == null)
		{
			gunStart = snd.levelClips["AutoblasterStart"];
			gunLoop = snd.levelClips["AutoblasterLoop"];
			gunStop = snd.levelClips["AutoblasterStop"];
		}
		if (engineLoop == null)
		{
			engineLoop = snd.StartEnemyLoop("GarbageVehicle", 0f, "level");
		}
		if (status == PLAY && speakerSource == null)
		{
			speakerSource = snd.GetEnemyAudioSource();
			speakerSource.clip = snd.levelClips["RobotScratch"];
			speakerSource.time = snd.GetMusicTime() % speakerSource.clip.length;
			speakerSource.loop = true;
			speakerSource.panStereo = (x - os.GetPlayerCenterX()) / 250f;
			speakerSource.Play();
		}
		if (gunSource == null)
		{
			gunSource = snd.GetEnemyAudioSource();
		}
	}

	/// <summary>
	/// gunSource is kept here and released only in Kill.
	/// </summary>
	public override void InactivateObject()
	{
		base.InactivateObject();
		StopWeaponSound();
		snd.ReturnEnemyLoop(speakerSource, true);
		speakerSource = null;
		if (engineLoop != null)
		{
			snd.StopEnemyLoopInstant(engineLoop);
			engineLoop = null;
		}
	}

	protected override void DoPlay()
	{
		if ((playStatus == "run"))
		{
			DoRun();
		}
		else if ((playStatus == "turn"))
		{
			DoTurn();
		}
		DoGatlingGun();
		DoThrow();
		UpdateFx();
		score.FrameEvent(inHealth: health);
	}

	/// <summary>
	/// Timed on time: at 1 the child sprites hide, at 23 the facing flips, and at 30 they reappear
	/// and the run state resumes.
	/// </summary>
	private void DoTurn()
	{
		if (time == 1)
		{
			enemy1.SetSprite(null);
			enemy2.SetSprite(null);
		}
		if (time == 23)
		{
			SetDir(-dir);
		}
		if (time == 30)
		{
			enemy1.SetSprite(frames[7]);
			enemy2.SetSprite(frames[11]);
			SetAnimPlayStatus("hovercraft_idle", "run");
		}
		y = os.LimitSmoothTo(0.5f, y, toY, 50f);
	}

	private void DoRun()
	{
		if ((player.status == "ground"))
		{
			// playerY follows the player only while they stand on ground, capped at groundY.
			playerY = Mathf.Min(a: player.locY + 10f, b: groundY);
		}
		// Lift above playerY grows as the horizontal gap shrinks. A gap of 200 gives 50-80,
		// clamped to 0, and a gap of 100 gives 20. At about 62.5 or less the lift reaches the 80
		// cap, and a zero gap gives infinity, which also clamps to 80.
		toY = playerY - Mathf.Clamp(value: 10000f / Mathf.Abs(f: x - player.locX) - 80f, min: 0f, max: 80f);
		// Vertical tracking slows to 0.6x while the gun is firing.
		y = os.LimitSmoothTo(moveSpeed * ((!attackStatus) ? 1f : 0.6f), y, toY, 30f);
		// Aims 30 frames ahead of the player's speed and 190 units in front on the facing side,
		// limited to 150 either side of startX. For example, player 1000, speedX 2, dir -1 gives
		// 1250.
		toX = Mathf.Clamp(player.locX + player.speedX * 30f + (float)(190 * -dir), startX - 150f, startX + 150f);
		x = os.LimitSmoothTo(moveSpeed, x, toX, 80f);
		// Turns once the player is behind the facing side, but only after 60 frames in the current
		// state.
		if ((x < player.locX && dir == -1 || x > player.locX && dir == 1) && time > 60)
		{
			SetAnimPlayStatus("hovercraft_turn", "turn");
		}
	}

	/// <summary>
	/// A 0..185 cycle. On reaching 70, it falls back to 60 while in attack status or while the
	/// muzzle point is off screen.
	/// </summary>
	private void DoShoot()
	{
		shootTime++;
		if (shootTime == 70)
		{
			if (status == "attack" || !os.IsInsideScreen(inX: x + 4 * dir, inY: y - 28f))
			{
				shootTime = 60;
			}
		}
		if (shootTime > 185)
		{
			shootTime = 0;
		}
	}

	public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
		if (hitRect.Contains(new Vector2(inX, inY)))
		{
			// The player is moved to the hit rectangle's x, keeping inY and zeroing speed.
			inPlayer.MovePlayer(hitRect.x, inY, 0f, 0f);
		}
	}

	protected override void ReactToShot(int[] inHurtArray)
	{
		// Index 3 holds the hit's y. Hits above y-38 take the normal reaction, and lower hits
		// ricochet off the hull with a metal sound.
		if ((float)inHurtArray[3] < y - 38f)
		{
			base.ReactToShot(inHurtArray: inHurtArray);
			return;
		}
		snd.PlayHitMetal(inPan: x - os.GetPlayerCenterX());
		os.effects.AddRichochet(inX: inHurtArray[2], inY: inHurtArray[3], inDir: inHurtArray[1]);
	}

	private void DoThrow()
	{
		if ((playStatus != "turn"))
		{
			return;
		}
		throwTime++;
		if (throwTime > 480)
		{
			throwTime = 0;
		}
		if (throwTime < 60)
		{
			switch (throwTime)
			{
				case 0:
				{
					enemy2.SetSprite(frames[14]);
					break;
				}
				case 10:
				{
					enemy2.SetSprite(frames[15]);
					break;
				}
				case 20:
				{
					enemy2.SetSprite(frames[16]);
					// The grenade launches from 30 units behind the facing side, moving backward
					// at 2.5 and upward at 4.
					os.flyingObjects.StartEnemyThrowable("grenade", (int)x - dir * 30, (int)y - 25, 2.5f * (float)dir, -4f);
					break;
				}
				case 40:
				{
					enemy2.SetSprite(frames[17]);
					break;
				}
			}
		}
		else
		{
			// Outside the throw window, frames 11 to 13 cycle every 10 frames.
			enemy2.SetSprite(frames[11 + time / 10 % 3]);
		}
		// Copies the hull's material so the child sprite renders the same way.
		enemy2.renderer.material = enemy.renderer.material;
	}

	private void UpdateFx()
	{
		xOffset = boing2.FrameEvent() / 100f;
		yOffset = boing.FrameEvent() / 10f;
		if (speakerSource != null)
		{
			speakerSource.panStereo = (x - os.GetPlayerCenterX()) / 250f;
		}
		if (engineLoop != null)
		{
			float num = x - player.locX;
			float value = num / 400f;
			if (value > 1f)
			{
				value = 1f;
			}
			if (value < -1f)
			{
				value = -1f;
			}
			// Pitch rises as the craft climbs. At y equal to startY it is 0.9, and 100 units
			// higher it is 1.1.
			float pitch = 0.7f + (startY + 100f - y) / 500f;
			engineLoop.pitch = pitch;
			engineLoop.volume = snd.GetDistanceVolume(num, 700f, 1.2f);
			engineLoop.panStereo = value;
		}
	}

	/// <summary>
	/// weaponFireTime spins up from 0 to 41. Past 41 it fires each frame until over 120, which sets
	/// a 120-frame reload. When not attacking, it winds back down from at most 41.
	/// </summary>
	private void DoGatlingGun()
	{
		weaponReload--;
		// If neither branch matches, attackStatus keeps its previous value.
		if ((playStatus == "turn") || weaponReload > 0)
		{
			attackStatus = false;
		}
		else if (Mathf.Abs(f: player.locY - (y + 16f)) < 32f)
		{
			attackStatus = true;
			if (weaponFireTime <= 41 && (!((UnityEngine.Object)gunSource.clip == (UnityEngine.Object)gunStart) || !gunSource.isPlaying))
			{
				gunSource.loop = false;
				gunSource.clip = gunStart;
				// Seeks into the start clip in proportion to spin-up, so resuming at 20 of 41
				// starts near its middle. The clamp keeps the seek 0.1 seconds short of the end.
				gunSource.time = Mathf.Clamp(weaponFireTime / 41f * gunStart.length, 0f, gunStart.length - 0.1f);
				gunSource.Play();
			}
		}
		if (attackStatus)
		{
			weaponFireTime++;
			if (weaponFireTime > 41)
			{
				if (!((UnityEngine.Object)gunSource.clip == (UnityEngine.Object)gunLoop) || !gunSource.isPlaying)
				{
					gunSource.loop = true;
					gunSource.clip = gunLoop;
					gunSource.time = 0f;
					gunSource.Play();
				}
				enemy1.SetSprite(frames[9 + weaponFireTime % 2]);
				int num = 1;
				int num2 = 0;
				// The vertical direction flips every 4 frames over an 8-frame cycle, and every
				// fourth shot carries value 20 together with a muzzle flash.
				if ((weaponFireTime - 2) % 8 >= 4)
				{
					num = -1;
				}
				if ((weaponFireTime - 2) % 4 == 0)
				{
					num2 = 20;
				}
				if (num2 != 0)
				{
					os.effects.AddEffect("blasterfire1", 2, 26 * dir, -37f, 0f, 0f, dir, enemy.sprite, "Effects");
				}
				// The bullet type cycles 14 to 17. The spawn point subtracts the wobble offsets so
				// shots leave from the drawn gun.
				os.AddEnemyBullet(14 + (weaponFireTime - 2) % 4, x + 28f * (float)dir - xOffset, y - 37f - yOffset, 7 * dir, num, dir, 1011, num2);
				if (weaponFireTime > 120)
				{
					weaponReload = 120;
				}
			}
		}
		else if (weaponFireTime > 0)
		{
			enemy1.SetSprite(frames[15]);
			// Capping at 41 means wind-down never takes more than 41 frames.
			if (weaponFireTime > 41)
			{
				weaponFireTime = 41;
			}
			StopWeaponSound();
			weaponFireTime--;
		}
		enemy1.renderer.material = enemy.renderer.material;
		if (weaponFireTime <= 0)
		{
			enemy1.SetSprite(frames[5 + time / 12 % 3]);
		}
		else if (weaponFireTime <= 40)
		{
			// For weaponFireTime from 1 to 40 the index runs 39 down to 0 into the shared body
			// table, and each step selects a frame 3 apart.
			enemy1.SetSprite(frames[5 + EnemyMech.bodyAnim[40 - weaponFireTime] * 3]);
		}
	}

	private void StopWeaponSound()
	{
		// Switches to the stop clip only while something is playing and the stop clip is not
		// already set.
		if (!((UnityEngine.Object)gunSource.clip == (UnityEngine.Object)gunStop) && gunSource.isPlaying)
		{
			gunSource.loop = false;
			gunSource.clip = gunStop;
			if ((UnityEngine.Object)gunSource.clip == (UnityEngine.Object)gunStart)
			{
				gunSource.time = Mathf.Clamp(gunStop.length - gunSource.time, 0f, gunStop.length - 0.1f);
			}
			else
			{
				gunSource.time = 0f;
			}
			gunSource.Play();
		}
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		snd.SetGenericCommentTime(96);
		base.StartDying(inVer: inVer, inVal: inVal, inDir: inDir);
		snd.PlayLevelGameSound("GarbageCrash", x - os.GetPlayerCenterX());
		snd.ReturnEnemyLoop(speakerSource, true);
		speakerSource = null;
		enemy1.SetSprite(frames[5]);
		enemy2.SetSprite(frames[14]);
		StopWeaponSound();
		// Both axes ease over 95 frames. x drifts 32 units toward the facing side, kept within 300
		// of startX.
		easeY.Start(y, groundY, 95, false, true);
		easeX.Start(x, (int)Mathf.Clamp(x + 32 * dir, startX - 300f, startX + 300f), 95, false, true);
		os.flyingObjects.StartLargeDebris(debris[0], x + 12 * dir, y - 38f, (float)(dir * 3), -2.5f, 1, 3, 8, 4, 0.6f).SetAnimation(5, true);
		os.flyingObjects.StartLargeDebris(debris[1], x, y - 38f, (float)(-dir * 2), -2.5f, 1, 2, 8, 4, 0.6f).SetAnimation(5, true);
	}

	protected override void DoDying()
	{
		y = easeY.FrameEvent();
		x = easeX.FrameEvent();
		UpdateFx();
		EnemySetPos(x - xOffset, y - yOffset);
		// Explosions fire at time 1, 41, 81, 89, 93 and 95.
		if ((time < 85 && time % 40 == 1) || (time > 85 && time < 95 && time % 4 == 1) || time == 95)
		{
			os.StartBigExplosion((int)(x - 30f + UnityEngine.Random.value * 60f), (int)(y - UnityEngine.Random.value * 40f), UnityEngine.Random.Range(1, 3));
		}
		if (!(time > 95))
		{
			return;
		}
		os.flyingObjects.StartLargeDebris(new Sprite[1]
		{
			frames[18]
		}, x, y, 0f, 0f, dir);
		for (int i = 0; i < 8; i++)
		{
			os.flyingObjects.StartLargeDebris(debris[i % 3], UnityEngine.Random.Range(-40, 40) + x, y - UnityEngine.Random.Range(0, 30), UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-1f, -3f), 1, 3, 8, 4, 0.6f).SetAnimation(5, true);
		}
		snd.PlayPlayerLevelClip(os.GetRandomPlayer(), "special", false, true, true, "EncounterNO1Suspects");
		if (main.gameData.gameMode == GameMode.Arcade)
		{
			// Skulls and 300 points appear only when pickupScore is nonzero, with the points shown
			// as three popups of 100.
			if (pickupScore != 0)
			{
				gfx.GetPickup("score", x - 20 * dir, y, ScoreType.BronzeSkull);
				gfx.GetPickup("score", x - 40 * dir, y, ScoreType.SilverSkull);
				gfx.GetPickup("score", x - 55 * dir, y, ScoreType.BronzeSkull);
				os.AddToGameScore((int)killSource, 300);
				os.ShowScorePopup(100.ToString(), x - 10 * dir, y - 40f, 1, false);
				os.ShowScorePopup(100.ToString(), x - 25 * dir, y - 36f, 1, false);
				os.ShowScorePopup(100.ToString(), x - 40 * dir, y - 32f, 1, false);
			}
			CheckScore();
			gfx.GetCashExplosion(x + 30 * dir, y, 5, new ScoreType[5]
			{
				ScoreType.BronzeCash,
				ScoreType.SilverDollar,
				ScoreType.GoldDonkey,
				ScoreType.SilverCoins,
				ScoreType.BronzeCash
			});
		}
		Kill();
	}

	/// <summary>
	/// Clears the clips and returns both audio sources before killing the child sprites, since they
	/// are parented to the hull.
	/// </summary>
	public override void Kill()
	{
		gunStart = null;
		gunLoop = null;
		gunStop = null;
		snd.ReturnEnemyLoop(gunSource, true);
		snd.ReturnEnemyLoop(speakerSource, true);
		gunSource = null;
		speakerSource = null;
		if (engineLoop != null)
		{
			snd.StopEnemyLoopInstant(engineLoop);
			engineLoop = null;
		}
		enemy1.Kill();
		enemy1 = null;
		enemy2.Kill();
		enemy2 = null;
		base.Kill();
	}
}
