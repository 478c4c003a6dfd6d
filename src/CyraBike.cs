/*
 * Runs a scripted boss pass. A bike rider waits in the background, drops into the level and fires
 * forward shots. It then drives left spraying downward bullets until it leaves, and a row of
 * arcade cabinets is wrecked as its bullets land past them. FrameEvent dispatches on a string
 * state through SetStatus, which resets the shared frame counter time so each Do method keys its
 * timing on frames since entering its state. Each frame the cabinets update first with the
 * previous frame's shootX, then the bullet pool moves and may lower shootX, then the current state
 * runs. While camOn is set, GoCam pulls the camera toward the bike and later hands it back.
 */
using System;
using UnityEngine;

public class CyraBike : GeneralObject
{
	private SpriteObject sprite;

	private UnityEngine.Sprite[] frames;

	/// <summary>
	/// Current state name. FrameEvent dispatches on it, and "idle" stops every later update,
	/// including cabinets, bullets and camera.
	/// </summary>
	private string status;

	/// <summary>
	/// Frames since the last SetStatus. FrameEvent increments it before dispatch, so the first
	/// frame a state handles sees 1.
	/// </summary>
	private int time;

	private Player player;

	private Boing vBoingX;

	private Boing vBoingY;

	private Easing easeX;

	private Easing easeY;

	private SpriteObject glass;

	/// <summary>
	/// The cabinet row, ordered from east (x 2432) to west (x 1488). arcadeLength must match its
	/// size, because DoArcade and Kill loop over that count.
	/// </summary>
	private CyraBike.Arcade[] arcade;

	private int arcadeLength;

	private float camX;

	private float camY;

	/// <summary>
	/// Camera target last returned by GetCamValues; only its x is applied to the camera.
	/// </summary>
	private Vector2 camPos;

	/// <summary>
	/// Camera follow weight in 0..200. It climbs by one per frame while following and falls by one
	/// per frame once endCam is set; GetCamValues receives camPart/200.
	/// </summary>
	private int camPart;

	private int weaponPower;

	/// <summary>
	/// Set when the player triggers the entrance. While true GoCam runs every frame, and GoCam
	/// clears it when the hand-back ends.
	/// </summary>
	private bool camOn;

	/// <summary>
	/// Frame of the shoot state at which the forward volley ends. At 69, shots fire at frames 10,
	/// 20, 30, 40, 50 and 60.
	/// </summary>
	private int shootTime;

	/// <summary>
	/// X of the most recently grounded bullet, handed to every cabinet; a cabinet in testkill
	/// wrecks once this is at or below its x.
	/// </summary>
	private float shootX;

	private UnityEngine.Sprite[] diagFlame;

	private UnityEngine.Sprite[] diagHit;

	/// <summary>
	/// Pixels per frame, applied along sprite.direction only while moveX is true.
	/// </summary>
	private float speedX;

	/// <summary>
	/// Switches MoveBike from following easeX to stepping by speedX; it is set at frame 10 of
	/// vshoot.
	/// </summary>
	private bool moveX;

	/// <summary>
	/// Pool size. StartBullet reuses slots round-robin, so an eleventh bullet takes the oldest slot
	/// even if it is still flying.
	/// </summary>
	private int bulletLength = 10;

	private SpriteObject[] bullets;

	/// <summary>
	/// Next pool slot StartBullet will overwrite.
	/// </summary>
	private int bulletNr;

	private Easing maxSpeedEase;

	/// <summary>
	/// Frames left of braking after a bullet hits a player east of x 1800. While it is positive,
	/// DoVShoot slows the bike instead of steering toward its target speed.
	/// </summary>
	private int breakTime;

	/// <summary>
	/// Once true, GoCam counts camPart down to release the camera instead of up.
	/// </summary>
	private bool endCam;

	/// <summary>
	/// Share of the distance to the camera center by which UpdateBackPos shifts the waiting sprite.
	/// </summary>
	private float backPart = 0.2f;

	private bool arcadeMode;

	/// <summary>
	/// Countdown in frames to the next random throttle sound; the first sound comes after 200
	/// DoBikeThrottle calls.
	/// </summary>
	private int bikeThrottleTime = 200;

	/// <summary>
	/// Pooled loop owned here until StopLaser returns it. It is nulled on return, so extra stops do
	/// nothing.
	/// </summary>
	private AudioSource laserLoop;

	/// <summary>
	/// Pooled voice source. It is obtained in DoVShoot, repanned each frame in FrameEvent, and
	/// returned by StopVoice.
	/// </summary>
	private AudioSource voice;

	public CyraBike(Main inMain)
	{
		this.SetGeneralVars(inMain, 2864, 550);
		this.frames = this.gfx.GetLevelGfx("Enemies/EnemyCyra");
		this.sprite = new SpriteObject(this.main, "cyrabike", this.frames[80], 0, 0, null, "Level", -10, 1f, 1f, false);
		this.sprite.SetDir(-1, false);
		this.status = "waitPlayer";
		this.time = 0;
		// Until a bullet lands, shootX holds the object's own x, so only cabinets at or east of
		// that x could wreck.
		this.shootX = this.x;
		// Two springs with different settings. UpdatePos and UpdateBackPos add their values, the x
		// spring divided by 10 and the y spring by 3.
		this.vBoingY = new Boing(0.001f, 1f);
		this.vBoingY.Start(9f);
		this.vBoingX = new Boing(0.0003f, 1f);
		this.vBoingX.Start(40f);
		this.easeX = new Easing(0f);
		this.easeY = new Easing(0f);
		this.glass = new SpriteObject(this.main, "glass", this.gfx.GetLevelGfxFrame("LevelObjects/Anims/level_4-4", 42), 2551, 514, null, "Level", 0, 1f, 1f, false);
		this.arcadeMode = (this.main.gameData.gameMode == GameMode.Arcade);
		this.arcadeLength = 20;
		this.arcade = new CyraBike.Arcade[this.arcadeLength];
		// The last argument enables hit checks on the three front cabinets, in Arcade mode
		// only. All other cabinets wreck only when a landed bullet's x reaches their x.
		this.arcade[0] = new CyraBike.Arcade(this.main, 2432, 592, 1, 1, this.arcadeMode);
		this.arcade[1] = new CyraBike.Arcade(this.main, 2400, 592, 2, 2, this.arcadeMode);
		this.arcade[2] = new CyraBike.Arcade(this.main, 2368, 592, 3, 3, this.arcadeMode);
		this.arcade[3] = new CyraBike.Arcade(this.main, 2304, 592, 3, 4, false);
		this.arcade[4] = new CyraBike.Arcade(this.main, 2272, 592, 4, 3, false);
		this.arcade[5] = new CyraBike.Arcade(this.main, 2192, 592, 4, 4, false);
		this.arcade[6] = new CyraBike.Arcade(this.main, 2160, 592, 5, 1, false);
		this.arcade[7] = new CyraBike.Arcade(this.main, 2128, 592, 6, 3, false);
		this.arcade[8] = new CyraBike.Arcade(this.main, 2096, 592, 7, 2, false);
		this.arcade[9] = new CyraBike.Arcade(this.main, 1984, 592, 8, 3, false);
		this.arcade[10] = new CyraBike.Arcade(this.main, 1952, 592, 9, 4, false);
		this.arcade[11] = new CyraBike.Arcade(this.main, 1920, 592, 10, 2, false);
		this.arcade[12] = new CyraBike.Arcade(this.main, 1808, 592, 11, 1, false);
		this.arcade[13] = new CyraBike.Arcade(this.main, 1776, 592, 12, 3, false);
		this.arcade[14] = new CyraBike.Arcade(this.main, 1744, 592, 13, 2, false);
		this.arcade[15] = new CyraBike.Arcade(this.main, 1680, 592, 14, 1, false);
		this.arcade[16] = new CyraBike.Arcade(this.main, 1648, 592, 15, 3, false);
		this.arcade[17] = new CyraBike.Arcade(this.main, 1552, 592, 14, 2, false);
		this.arcade[18] = new CyraBike.Arcade(this.main, 1520, 592, 15, 4, false);
		this.arcade[19] = new CyraBike.Arcade(this.main, 1488, 592, 16, 3, false);
		// Clears the ten tiles of column 165 to material 0; DoWaitPlayer sets them to 3 when the
		// encounter starts.
		this.SetTileLimit(0);
		this.weaponPower = this.main.gameValues.GetEnemyWeaponPower("dualpistol");
		this.diagFlame = this.gfx.GetLevelGfxFrames("Enemies/EnemyCyra", new int[]
		{
			86,
			87
		});
		this.diagHit = this.gfx.GetLevelGfxFrames("Enemies/EnemyCyra", new int[]
		{
			89,
			90,
			91
		});
		// Bullets are created once, inactive, and then recycled by StartBullet.
		this.bullets = new SpriteObject[this.bulletLength];
		for (int i = 0; i < this.bulletLength; i++)
		{
			this.bullets[i] = new SpriteObject(this.main, "cyrabullet", this.frames[88], 0, 0, null, "Enemies1", 0, 1f, 1f, false);
		}
		this.maxSpeedEase = new Easing(0f);
	}

	public override void ActivateObject()
	{
		// In Arcade mode the sprite stays hidden, and since DoWaitPlayer returns early there, the
		// state never leaves waitPlayer.
		this.x = 2660f;
		this.y = 500f;
		if (!this.arcadeMode)
		{
			this.sprite.SetActive(true);
		}
		this.UpdatePos();
	}

	public override bool FrameEvent()
	{
		// Once idle, nothing below runs again, including cabinet, bullet and camera updates.
		if (this.status == "idle")
		{
			return this.isOK;
		}
		// Cabinets read shootX before GoBullets changes it, so a cabinet reacts one frame after
		// the bullet lands.
		this.DoArcade();
		this.GoBullets();
		this.time++;
		// Closest player to a point east of the arena at the bike's height; DoWaitPlayer and
		// DoVShoot read it.
		this.player = this.os.GetClosestPlayer(3250f, this.y, true);
		if (this.status == "waitPlayer")
		{
			this.DoWaitPlayer();
		}
		else if (this.status == "movein")
		{
			this.DoMoveIn();
		}
		else if (this.status == "start")
		{
			this.DoStart();
		}
		else if (this.status == "shoot")
		{
			this.DoShoot();
		}
		else if (this.status == "vshoot")
		{
			this.DoVShoot();
		}
		else if (this.status == "away")
		{
			this.DoAway();
		}
		else if (this.status == "moveplatform")
		{
			this.DoMovePlatform();
		}
		if (this.camOn)
		{
			this.GoCam();
		}
		if (this.voice != null && this.voice.isPlaying)
		{
			// Pans the voice by the bike's offset from the player. For example, 100 pixels to the
			// right gives 0.5, and larger offsets clamp to ±0.5.
			this.voice.panStereo = Mathf.Clamp((this.x - this.os.GetPlayerCenterX()) / 200f, -0.5f, 0.5f);
		}
		return this.isOK;
	}

	private void SetTileLimit(int inVal)
	{
		// Sets column 165, rows 39 down to 30, to the given material.
		for (int i = 0; i < 10; i++)
		{
			this.os.SetTileMaterialFromXY(165, 39 - i, inVal);
		}
	}

	private void DoWaitPlayer()
	{
		if (this.arcadeMode)
		{
			return;
		}
		this.UpdateBackPos();
		// Alternates frames 80 and 81 every 14 frames.
		int animStep = this.time % 28;
		if (animStep == 0)
		{
			this.sprite.SetSprite(this.frames[80]);
		}
		if (animStep == 14)
		{
			this.sprite.SetSprite(this.frames[81]);
		}
		// Triggers only while a player stands between x 2400 and 2550 with locY under 650.
		if (this.player.locX < 2550f && this.player.locX > 2400f && this.player.locY < 650f)
		{
			this.SetTileLimit(3);
			this.SetStatus("movein");
			// Both eases start from the drawn position, which includes UpdateBackPos's shift, so
			// the bike does not jump when MoveBike takes over. It reaches x 2600 after 100 frames
			// and y 638 after 120.
			this.easeX.Start(this.sprite.x, 2600f, 100, false, false, false);
			this.easeY.Start(this.sprite.y, 638f, 120, false, false, false);
			this.camPos = this.os.GetCamValues(1, this.sprite.x, this.sprite.y, true, 0f, -1f);
			this.os.objectMoveCam = true;
			this.os.camX = this.os.SmoothTo(this.os.camX, this.camPos.x, 10f, 0.2f);
			this.camOn = true;
			this.keepActive = true;
		}
	}

	private void DoMoveIn()
	{
		// Keyframed entrance. The first handled frame is 1 because FrameEvent increments time
		// before dispatch.
		if (this.time == 1)
		{
			this.snd.PlayLevelGameSound("BikeIntro", 0f, 1f);
			this.sprite.SetSprite(this.frames[95]);
		}
		else if (this.time == 10)
		{
			this.Anim(96);
		}
		else if (this.time == 20)
		{
			this.Anim(97);
		}
		else if (this.time == 30)
		{
			this.Anim(98);
		}
		else if (this.time == 40)
		{
			this.Anim(97);
		}
		else if (this.time == 50)
		{
			this.Anim(99);
		}
		else if (this.time == 55)
		{
			this.Anim(100);
		}
		else if (this.time == 60)
		{
			// At frame 60 the bike moves to the enemy layer, debris bursts over x 2550 to 2650,
			// and the glass sprite is shown.
			this.Anim(101);
			this.sprite.SetLayer("Enemies1");
			this.os.flyingObjects.StartDebrisExplosion(8, 2550f, 2650f, 512f, 614f, 3, 0, true, 0.8f, 1f);
			this.glass.SetActive(true);
		}
		else if (this.time == 65)
		{
			// Frames 65 and 70 each flip the facing, so the two flips cancel. Frame 80 still
			// forces -1 before entering start.
			this.Anim(93);
			this.sprite.SetDir(-this.sprite.direction, false);
		}
		else if (this.time == 70)
		{
			this.Anim(82);
			this.sprite.SetDir(-this.sprite.direction, false);
		}
		if (this.time <= 70)
		{
			this.backPart = 0.2f - this.os.EaseIn(this.time, 0f, 0.2f, 70f);
		}
		this.MoveBike();
		if (this.time == 80)
		{
			this.sprite.SetDir(-1, false);
			this.Anim(66);
			this.SetStatus("start");
		}
		// Contact damage applies only from frame 61, after the layer change.
		if (this.time > 60)
		{
			this.CheckBikeHitPlayers();
		}
	}

	private void CheckBikeHitPlayers()
	{
		if (this.os.playerOnA)
		{
			this.CheckBikeHitPlayers(this.os.player);
		}
		if (this.os.playerOnB)
		{
			this.CheckBikeHitPlayers(this.os.playerB);
		}
	}

	private void CheckBikeHitPlayers(Player p)
	{
		// The hit box spans 36 pixels either side of x and from 48 above to 20 below y. Dead
		// players are skipped, and hit players also get a 60-frame Bzz effect.
		if (p.health <= 0)
		{
			return;
		}
		if (p.locX < this.x - 36f)
		{
			return;
		}
		if (p.locX > this.x + 36f)
		{
			return;
		}
		if (p.locY > this.y + 20f)
		{
			return;
		}
		if (p.locY < this.y - 48f)
		{
			return;
		}
		p.SetHit(-1, 5f, -4f, 10, false, Hurt.Source.hostile, false);
		p.ApplyEffectBzz(60, 0);
	}

	private void MoveBike()
	{
		// x follows easeX until moveX is set, then steps by speedX in the facing direction. With
		// direction -1, a positive speed moves left. y always follows easeY.
		if (this.moveX)
		{
			this.x += this.speedX * this.sprite.direction;
		}
		else
		{
			this.x = this.easeX.FrameEvent();
		}
		this.y = this.easeY.FrameEvent();
		this.UpdatePos();
	}

	private void StartVShoot()
	{
		this.SetStatus("vshoot");
		// Raises the bike toward y 496 over 80 frames, starting from easeY's current value.
		this.easeY.Start(this.easeY.FrameEvent(), 496f, 80, false, false, false);
		this.snd.PlayLevelGameSound("BikeSweep", 0.4f, 1f);
	}

	private void StartShoot()
	{
		this.shootTime = 69;
		this.Anim(73);
		this.SetStatus("shoot");
		this.StartLaser();
	}

	private void DoStart()
	{
		this.MoveBike();
		this.CheckBikeHitPlayers();
		// Holds for ten frames, then begins the forward volley.
		if (this.time >= 10)
		{
			this.StartShoot();
			this.snd.PlayLevelGameSound("BikeAccelerate1", 0.6f, 1f);
		}
	}

	private void DoShoot()
	{
		if (this.time >= 10)
		{
			if (this.time % 10 == 0)
			{
				this.Anim(75);
				// Muzzle offset alternates: frames 10, 30 and 50 fire from 54 pixels ahead, frames
				// 20, 40 and 60 from 48. Frame 74 shows at each half step.
				this.StartVehicleShot((this.time % 20 == 10) ? 54 : 48);
			}
			else if (this.time % 10 == 5)
			{
				this.Anim(74);
			}
		}
		if (this.time >= this.shootTime)
		{
			this.StopLaser();
			this.snd.PlayLevelGameSound("BikeLaserEnd", this.x - this.os.GetPlayerCenterX(), 1f);
			// MoveBike still runs below on this frame, now under the vshoot ease.
			this.StartVShoot();
		}
		this.MoveBike();
		this.CheckBikeHitPlayers();
	}

	private void DoVShoot()
	{
		if (this.time == 20)
		{
			// The voice source is obtained at frame 20. The x < 1630 branch reuses it and relies
			// on this having happened first.
			this.voice = this.snd.GetVoicesAudioSource();
			this.voice.clip = this.snd.levelClips["CommentBike1"];
			this.voice.Play();
		}
		if (this.time >= 10 && this.time <= 40 && this.time % 10 == 0)
		{
			// Frames 10, 20, 30 and 40 show frames 82 to 85.
			this.Anim(82 + (this.time - 10) / 10);
		}
		if (this.time == 10)
		{
			// speedX is still zero here, so the bike starts from rest and is ramped up below.
			this.moveX = true;
		}
		if (this.time == 40)
		{
			if (!this.endCam)
			{
				this.endCam = true;
			}
			this.StartLaser();
		}
		// From frame 40 a downward bullet fires every 6 frames, alternating muzzle points 37 and
		// 44 pixels ahead. Each bullet is carried forward at 10 plus the bike's speed.
		if (this.time >= 40)
		{
			if (this.time % 12 == 0)
			{
				this.os.effects.AddEffect(this.diagFlame, 3, this.sprite.x + 33 * this.sprite.direction, this.sprite.y + 24f, this.speedX * this.sprite.direction, 0f, this.sprite.direction, null, "Effects", 0, 0, null, 0, 1f, 1f);
				this.StartBullet(this.sprite.x + 37 * this.sprite.direction, this.y + 26f, (10f + this.speedX) * this.sprite.direction);
			}
			else if (this.time % 12 == 6)
			{
				this.os.effects.AddEffect(this.diagFlame, 3, this.sprite.x + 40 * this.sprite.direction, this.sprite.y + 23f, this.speedX * this.sprite.direction, 0f, this.sprite.direction, null, "Effects", 0, 0, null, 0, 1f, 1f);
				this.StartBullet(this.sprite.x + 44 * this.sprite.direction, this.y + 25f, (10f + this.speedX) * this.sprite.direction);
			}
			if (this.breakTime > 0)
			{
				// Braking takes 0.2 off per frame while speed is above 1, for the 60 frames of
				// breakTime.
				if (this.speedX > 1f)
				{
					this.speedX -= 0.2f;
				}
				this.breakTime--;
			}
			else
			{
				// The target is 3 once the bike is west of x 1880; otherwise it is 2.5 if the
				// player is over 220 pixels to its west, else 1.8. Steps of 0.1 mean going from
				// 1.8 to 3 takes 12 frames, and the speed can hover around the target.
				float targetSpeed = 1.8f;
				if (this.x < 1880f)
				{
					targetSpeed = 3f;
				}
				else if (this.player.locX < this.x - 220f)
				{
					targetSpeed = 2.5f;
				}
				if (this.speedX < targetSpeed)
				{
					this.speedX += 0.1f;
				}
				else if (this.speedX > targetSpeed)
				{
					this.speedX -= 0.1f;
				}
			}
		}
		this.DoBikeThrottle();
		// Past x 1630 the bike plays its second voice line, stops the laser and switches to away.
		if (this.x < 1630f)
		{
			this.voice.clip = this.snd.levelClips["CommentBike2"];
			this.voice.Play();
			this.SetStatus("away");
			this.StopLaser();
			this.snd.PlayLevelGameSound("BikeLaserEnd", this.x - this.os.GetPlayerCenterX(), 1f);
		}
		this.MoveBike();
		this.CheckBikeHitPlayers();
	}

	private void DoBikeThrottle()
	{
		this.bikeThrottleTime--;
		if (this.bikeThrottleTime <= 0)
		{
			// Random.Range with int bounds excludes the upper bound, so this picks BikeThrottle1
			// to 3 and a next delay of 30 to 59 frames.
			this.snd.PlayLevelGameSound("BikeThrottle" + UnityEngine.Random.Range(1, 4), this.x - this.os.GetPlayerCenterX(), 1f);
			this.bikeThrottleTime = UnityEngine.Random.Range(30, 60);
		}
	}

	private void DoAway()
	{
		// Speed grows by 0.1 per frame with no cap while driving off.
		this.speedX += 0.1f;
		if (this.time == 10)
		{
			this.Anim(83);
		}
		if (this.time == 20)
		{
			this.Anim(82);
		}
		if (this.time == 30)
		{
			this.Anim(68);
		}
		// After 90 frames it waits for the voice line to end before hiding and going idle.
		if (this.time >= 90)
		{
			if (this.voice == null || !this.voice.isPlaying)
			{
				this.status = "idle";
				this.sprite.SetActive(false);
				this.StopVoice();
				return;
			}
		}
		this.MoveBike();
		this.DoBikeThrottle();
	}

	private void StartMovePlatform()
	{
		this.Anim(73);
		this.SetStatus("moveplatform");
		// Moves to the other of two heights: from y above 610 to 590, otherwise to 638, over 30
		// frames.
		this.easeY.Start(this.easeY.FrameEvent(), (this.y > 610f) ? 590 : 638, 30, false, false, false);
	}

	private void DoMovePlatform()
	{
		if (this.time >= 5)
		{
			// From frame 5, frames 66 to 69 show every five frames in a 20-frame cycle; at frame
			// 20 the shoot state begins.
			int animStep = this.time % 20;
			if (animStep % 5 == 0)
			{
				this.Anim(66 + animStep / 5);
			}
		}
		this.MoveBike();
		if (this.time >= 20)
		{
			this.StartShoot();
		}
	}

	private void StartVehicleShot(float inX)
	{
		// inX is the muzzle distance ahead along the facing. The bullet leaves 19 above the
		// sprite's y at 12 pixels per frame, with a vertical speed of -0.15 plus 0.3 times a
		// random number.
		this.os.AddEnemyBullet(18, this.sprite.x + inX * this.sprite.direction, this.sprite.y - 19f, 12 * this.sprite.direction, -0.15f + this.os.GetRandomNumber() * 0.3f, this.sprite.direction, 1000, this.weaponPower, true, 3, true);
		this.os.effects.AddEffect("blasterfire2", 3, this.sprite.x + inX * this.sprite.direction, this.sprite.y - 19f, 0f, 0f, this.sprite.direction, null, "Effects", 0, 0, null, 0, 1f, 1f);
	}

	private void UpdateBackPos()
	{
		// Camera center in world units, from the camera corner plus half the screen, divided by
		// myRes.
		float camCenterX = (this.os.camX + this.gfx.screenWidth / 2) / (this.myRes * 1f);
		float camCenterY = (this.os.camY + this.gfx.screenHeight / 2) / (this.myRes * 1f);
		// Draws the sprite backPart of the way toward the camera center horizontally and the same
		// share away from it vertically. With backPart 0.2, x 2660 and a center at 2460, it is
		// drawn at 2620.
		float backX = this.x + (camCenterX - this.x) * this.backPart;
		float backY = this.y - (camCenterY - this.y) * this.backPart;
		this.sprite.SetPos(backX + this.vBoingX.FrameEvent() / 10f, backY + this.vBoingY.FrameEvent() / 3f);
	}

	private void UpdatePos()
	{
		this.sprite.SetPos(this.x + this.vBoingX.FrameEvent() / 10f, this.y + this.vBoingY.FrameEvent() / 3f);
	}

	private void GoCam()
	{
		if (this.endCam)
		{
			// Hand-back: camPart falls one per frame, lowering the follow weight and the SmoothTo
			// argument from 11 at camPart 200 toward 1. At 1 or below, the camera is released.
			this.camPart--;
			this.camPos = this.os.GetCamValues(1, this.sprite.x, this.sprite.y, true, this.camPart / 200f, -1f);
			this.os.camX = this.os.SmoothTo(this.os.camX, this.camPos.x, 1f + this.camPart / 20f, 0.2f);
			if (this.camPart <= 1)
			{
				this.camOn = false;
				this.os.objectMoveCam = false;
				return;
			}
		}
		else
		{
			// Follow: the weight climbs to 1 over 200 frames.
			if (this.camPart < 200)
			{
				this.camPart++;
			}
			this.camPos = this.os.GetCamValues(1, this.sprite.x, this.sprite.y, true, this.camPart / 200f, -1f);
			this.os.camX = this.os.SmoothTo(this.os.camX, this.camPos.x, 10f, 0.2f);
		}
	}

	private void Anim(int inNr)
	{
		this.sprite.SetSprite(this.frames[inNr]);
	}

	private void SetStatus(string inStatus)
	{
		// Every state change restarts time at 0, which every Do method uses for its keyframes.
		this.status = inStatus;
		this.time = 0;
	}

	private void DoArcade()
	{
		for (int i = 0; i < this.arcadeLength; i++)
		{
			this.arcade[i].FrameEvent(this.shootX);
		}
	}

	private void StartBullet(float inX, float inY, float inSpeedX)
	{
		// Reuses the slot at bulletNr even if it is still active, then advances the index,
		// wrapping at bulletLength.
		this.bullets[this.bulletNr].SetPos(inX, inY);
		this.bullets[this.bulletNr].SetDir(this.sprite.direction, false);
		this.bullets[this.bulletNr].SetActive(true);
		this.bullets[this.bulletNr].speedX = inSpeedX;
		this.bulletNr++;
		if (this.bulletNr >= this.bulletLength)
		{
			this.bulletNr = 0;
		}
	}

	private void GoBullets()
	{
		for (int i = 0; i < this.bulletLength; i++)
		{
			if (this.bullets[i].isActive)
			{
				// Bullets move by their own speedX and fall 10 pixels per frame.
				this.bullets[i].SetPos(this.bullets[i].x + this.bullets[i].speedX, this.bullets[i].y + 10f);
				if (this.os.playerOnA && this.os.player.health > 0 && !this.os.player.PlayerInCover() && this.CheckBulletHitPlayer(this.os.player, this.bullets[i]))
				{
					// Moving a bullet that hit a player to y 1000 makes the ground test below
					// retire it the same frame. It still spawns the ground effect and updates
					// shootX.
					this.bullets[i].y = 1000f;
				}
				if (this.os.playerOnB && this.os.playerB.health > 0 && !this.os.playerB.PlayerInCover() && this.CheckBulletHitPlayer(this.os.playerB, this.bullets[i]))
				{
					this.bullets[i].y = 1000f;
				}
				// A bullet lands when y plus 6 reaches 640; its x becomes shootX, which the
				// cabinets read next frame.
				if (this.bullets[i].y + 6f >= 640f)
				{
					this.bullets[i].SetActive(false);
					this.os.effects.AddEffect(this.diagHit, 3, this.bullets[i].x + 6 * this.bullets[i].direction, 640f, 0f, 0f, this.sprite.direction, null, "Effects", 0, 0, null, 0, 1f, 1f);
					this.shootX = this.bullets[i].x;
				}
			}
		}
	}

	private bool CheckBulletHitPlayer(Player inP, SpriteObject inB)
	{
		// Hit box is 5 pixels either side and from 5 above to 40 below the bullet. Hitting a
		// player east of x 1800 starts 60 frames of braking.
		if (this.os.CheckHitPlayer(inP, inB.x - 5f, inB.x + 5f, inB.y - 5f, inB.y + 40f, inB.direction, 5f, -3f, 80, false, false, true))
		{
			if (inP.locX > 1800f)
			{
				this.breakTime = 60;
			}
			inP.ApplyEffectBzz(60, 0);
			return true;
		}
		return false;
	}

	private void StartLaser()
	{
		this.laserLoop = this.snd.StartEnemyLoop("BikeLaserLoop", 0.6f, "level", 1f, null);
	}

	private void StopLaser()
	{
		if (this.laserLoop != null)
		{
			this.snd.ReturnEnemyLoop(this.laserLoop, true);
			this.laserLoop = null;
		}
	}

	private void StopVoice()
	{
		if (this.voice != null)
		{
			this.snd.ReturnVoicesLoop(this.voice, true);
			this.voice = null;
		}
	}

	public override void Kill()
	{
		// Returns the pooled sounds before dropping references. Setting isOK false makes
		// FrameEvent return false from then on.
		this.StopLaser();
		this.StopVoice();
		this.frames = null;
		this.player = null;
		if (this.bullets != null)
		{
			for (int i = 0; i < this.bulletLength; i++)
			{
				this.bullets[i].Kill();
			}
			this.bullets = null;
		}
		if (this.sprite != null)
		{
			this.sprite.Kill();
			this.sprite = null;
		}
		if (this.glass != null)
		{
			this.glass.Kill();
			this.glass = null;
		}
		if (this.arcade != null)
		{
			for (int j = 0; j < this.arcadeLength; j++)
			{
				this.arcade[j].Kill();
			}
			this.arcade = null;
		}
		this.status = "dead";
		this.isOK = false;
	}

	/// <summary>
	/// One cabinet. It blocks two tiles until destroyed, then plays one of four keyframed wreck
	/// animations chosen by its version.
	/// </summary>
	private class Arcade
	{
		private Main main;

		private Game game;

		private Gfx gfx;

		private Snd snd;

		private SpriteObject sprite;

		private UnityEngine.Sprite[] frames;

		private string status;

		private int time;

		private int version;

		private float x;

		private float y;

		private int nr;

		private float shootX;

		private Easing easeX;

		private Easing easeY;

		/// <summary>
		/// When true, player shots are tested each frame, and a second hit wrecks the cabinet.
		/// </summary>
		private bool checkShot;

		private int hits;

		public Arcade(Main inMain, int inX, int inY, int inNr, int inVersion, bool inCheckGotShot = false)
		{
			this.main = inMain;
			this.game = this.main.game;
			this.gfx = this.main.gfx;
			this.snd = this.main.snd;
			this.frames = this.gfx.GetLevelGfx("LevelObjects/Anims/level_4-4");
			this.version = inVersion;
			this.checkShot = inCheckGotShot;
			this.x = (float)inX;
			this.y = (float)inY;
			this.nr = inNr;
			this.sprite = new SpriteObject(this.main, "arcade", this.frames[82], inX, inY, null, "Level", 10000 + this.nr, 1f, 1f, true);
			this.easeX = new Easing(0f);
			this.easeY = new Easing(0f);
			this.status = "testkill";
			this.time = 0;
			// Marks the tile at the cabinet's x and the one 16 pixels right as material 1;
			// StartDying resets both to 0.
			this.game.SetTileMaterialFromLoc((int)this.x, (int)this.y, 1);
			this.game.SetTileMaterialFromLoc((int)this.x + 16, (int)this.y, 1);
		}

		public void FrameEvent(float inShootX)
		{
			if (this.status == "dead")
			{
				return;
			}
			this.shootX = inShootX;
			if (this.checkShot && this.CheckGotShot())
			{
				return;
			}
			if (this.status == "testkill")
			{
				// Wrecks once the last landed bullet is at or below the cabinet's x.
				if (this.shootX <= this.x)
				{
					this.StartDying();
					return;
				}
			}
			else if (this.status == "dying1")
			{
				this.DoDying1();
				return;
			}
			else if (this.status == "dying2")
			{
				this.DoDying2();
				return;
			}
			else if (this.status == "dying3")
			{
				this.DoDying3();
				return;
			}
			else if (this.status == "dying4")
			{
				this.DoDying4();
			}
		}

		private bool CheckGotShot()
		{
			// Tests a 32 by 48 box from (x, y). array[2] and array[3] give the spot used for the
			// effects.
			int[] array = this.game.CheckGotShot(3, this.x, this.x + 32f, this.y, this.y + 48f, true, 0, false);
			if (array != null)
			{
				this.hits++;
				// The first hit only smokes and sparkles, with the smoke randomly mirrored. The
				// second hit starts the wreck and turns off further shot checks.
				if (this.hits > 1)
				{
					this.StartDying();
					this.checkShot = false;
					return true;
				}
				this.game.effects.AddEffect("blueSmoke", 4, (float)(array[2] - 6), (float)array[3], 0f, 0f, -1, null, "Effects", 0, 0, null, 0, 1f, (float)((UnityEngine.Random.value <= 0.5f) ? 1 : -1));
				this.game.StartBigSparkle(array[2], array[3], -1, 4, "Effects", 1000, true);
			}
			return false;
		}

		private void StartDying()
		{
			this.game.StartBigSparkle(this.x + 16f, this.y + 10f, -1, 0, "Effects", 1000, true);
			this.game.StartBigSparkle(this.x + 16f, this.y + 30f, 1, 8, "Effects", 1000, true);
			this.game.StartBigSparkle(this.x + 16f, this.y + 40f, -1, 13, "Effects", 1000, true);
			// "dying" plus version selects DoDying1 to DoDying4, so only versions 1 to 4 reach a
			// wreck animation.
			this.status = "dying" + this.version;
			// Starting at -1 makes the first DoDying increment land on 0, which runs the setup
			// branch.
			this.time = -1;
			this.game.SetTileMaterialFromLoc((int)this.x, (int)this.y, 0);
			this.game.SetTileMaterialFromLoc((int)this.x + 16, (int)this.y, 0);
			this.game.StartBigExplosion(this.x + 16f, this.y + 20f, 2, 0f, -0.2f, "Level", true, 0, 0, 1f, true);
		}

		private void DoDying1()
		{
			// Pops up 10 pixels over 10 frames while sliding 4 left over 20. It drops back at 10,
			// bounces 3 up at 25 and down at 30, and is marked dead at 40. Each ease starts from
			// the current y, so it ends at its starting height.
			this.time++;
			if (this.time == 0)
			{
				this.easeX.Start(this.x, (float)((int)this.x - 4), 20, false, false, true);
				this.easeY.Start(this.y, (float)((int)this.y - 10), 10, false, false, true);
				this.sprite.SetSprite(this.frames[85]);
				this.game.flyingObjects.PlayEffectFromAnim(10007, this.x + 16f, this.y + 16f, true, true);
			}
			else if (this.time == 10)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 10), 15, false, true, false);
				this.sprite.SetSprite(this.frames[86]);
			}
			else if (this.time == 25)
			{
				this.easeY.Start(this.y, (float)((int)this.y - 3), 5, false, false, true);
			}
			else if (this.time == 30)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 3), 5, false, true, false);
			}
			this.x = this.easeX.FrameEvent();
			this.y = this.easeY.FrameEvent();
			this.sprite.SetPos(this.x, this.y);
			if (this.time == 40)
			{
				this.status = "dead";
			}
		}

		private void DoDying2()
		{
			// Same timing and motion as DoDying1, with frames 83 and 84 and a different effect.
			this.time++;
			if (this.time == 0)
			{
				this.easeX.Start(this.x, (float)((int)this.x - 4), 20, false, false, true);
				this.easeY.Start(this.y, (float)((int)this.y - 10), 10, false, false, true);
				this.sprite.SetSprite(this.frames[83]);
				this.game.flyingObjects.PlayEffectFromAnim(10001, this.x + 16f, this.y + 16f, true, true);
			}
			else if (this.time == 10)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 10), 15, false, true, false);
				this.sprite.SetSprite(this.frames[84]);
			}
			else if (this.time == 25)
			{
				this.easeY.Start(this.y, (float)((int)this.y - 3), 5, false, false, true);
			}
			else if (this.time == 30)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 3), 5, false, true, false);
			}
			this.x = this.easeX.FrameEvent();
			this.y = this.easeY.FrameEvent();
			this.sprite.SetPos(this.x, this.y);
			if (this.time == 40)
			{
				this.status = "dead";
			}
		}

		private void DoDying3()
		{
			// Slides 8 left over 30 frames with a 5-pixel and then a 2-pixel bounce.
			this.time++;
			if (this.time == 0)
			{
				this.easeX.Start(this.x, (float)((int)this.x - 8), 30, false, false, true);
				this.easeY.Start(this.y, (float)((int)this.y - 5), 10, false, false, true);
				this.sprite.SetSprite(this.frames[89]);
				this.game.flyingObjects.PlayEffectFromAnim(10007, this.x + 16f, this.y + 16f, true, true);
			}
			else if (this.time == 10)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 5), 15, false, true, false);
				this.sprite.SetSprite(this.frames[90]);
			}
			else if (this.time == 25)
			{
				this.easeY.Start(this.y, (float)((int)this.y - 2), 5, false, false, true);
			}
			else if (this.time == 30)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 2), 5, false, true, false);
			}
			this.x = this.easeX.FrameEvent();
			this.y = this.easeY.FrameEvent();
			this.sprite.SetPos(this.x, this.y);
			if (this.time == 40)
			{
				this.status = "dead";
			}
		}

		private void DoDying4()
		{
			// Slides 5 right, bounces 7 and then 3 pixels, and throws one large debris piece from
			// frame 91.
			this.time++;
			if (this.time == 0)
			{
				this.easeX.Start(this.x, (float)((int)this.x + 5), 20, false, false, true);
				this.easeY.Start(this.y, (float)((int)this.y - 7), 10, false, false, true);
				this.sprite.SetSprite(this.frames[87]);
				this.game.flyingObjects.PlayEffectFromAnim(10001, this.x + 16f, this.y + 16f, true, true);
				this.game.flyingObjects.StartLargeDebris(this.gfx.GetSpriteFrames(this.frames, new int[]
				{
					91
				}), this.x, this.y, -1f, -1f, 1, 0, 8, 0, 0f);
			}
			else if (this.time == 10)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 7), 15, false, true, false);
				this.sprite.SetSprite(this.frames[88]);
			}
			else if (this.time == 25)
			{
				this.easeY.Start(this.y, (float)((int)this.y - 3), 5, false, false, true);
			}
			else if (this.time == 30)
			{
				this.easeY.Start(this.y, (float)((int)this.y + 3), 5, false, true, false);
			}
			this.x = this.easeX.FrameEvent();
			this.y = this.easeY.FrameEvent();
			this.sprite.SetPos(this.x, this.y);
			if (this.time == 40)
			{
				this.status = "dead";
			}
		}

		public void Kill()
		{
			if (this.sprite != null)
			{
				this.sprite.Kill();
			}
			this.frames = null;
			this.easeX = null;
			this.easeY = null;
			this.main = null;
			this.game = null;
			this.gfx = null;
			this.snd = null;
		}
	}
}
