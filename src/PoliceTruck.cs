/*
 * Runs a scripted ambush for one level, driven by the `status` string that `FrameEvent` dispatches
 * on. It waits for a player to reach a trigger point, then blows open a wall and drives a truck in
 * from the left while its gunner fires. When the truck stops, it keeps shooting until the gunner
 * is shot and sent into a dying enemy. A crowd animation then reacts, and the audio is stopped
 * once a player is far to the right. Each state resets `time` to 0 when entered. A volley of ten
 * screen-crossing bullets runs alongside, under the `doBullets` flag.
 */
using UnityEngine;

public class PoliceTruck : GeneralObject
{
	private Sprite[] frames;
	private SpriteObject wheels;
	private SpriteObject car;
	private SpriteObject police1;
	private SpriteObject bullet;
	private SubAnimLoop enemy;
	/// <summary>
	/// Number of entries in `bullets`, used as the loop bound in `DoBullets` and `Kill`.
	/// </summary>
	private int bulletLength;
	private SpriteObject[] bullets;
	private bool doBullets;
	private string status;
	private int time;
	private AudioSource audioSource;
	private AudioSource m2Loop;
	private Player player;
	/// <summary>
	/// Visual sag of the truck body, applied to the body offset in `UpdatePos`.
	/// </summary>
	private float suspension;
	private float speedX;
	private float maxSpeedX = 2.4f;
	/// <summary>
	/// Vertical jitter of 0 or 0.2 that moves wheels and body in opposite directions.
	/// </summary>
	private float groundY;
	/// <summary>
	/// Position in the gunner's 12-step fire cycle; see `DoShoot`.
	/// </summary>
	private int shootTime;
	private Enemy police;
	private ExplodingWall explodingWall;
	private Emoticon emoticon;

	/// <summary>
	/// Builds every sprite and sound up front, so later states only toggle, move or start them.
	/// `SetActive(true)` is called on the truck parts in `DoWaitPlayer`.
	/// </summary>
	public PoliceTruck(Main inMain)
	{
		SetGeneralVars(inMain, 5942, 352);
		snd.AddLevelClipsFromId("m2");
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level1-1police");
		string path = "Audio/Effects/Environment/";
		snd.AddLevelClip("RiotTruck", path + "RiotTruck");
		snd.AddLevelClip("RiotTruckLoop", path + "RiotTruckLoop");
		snd.AddLevelClip("HoodlumRiot1", path + "HoodlumRiot1");
		snd.AddLevelClip("HoodlumRiot2", path + "HoodlumRiot2");
		wheels = new SpriteObject(main, "policewheels", frames[25], (int)x, (int)y, null, "Enemies3", 1, 1f, 1f, false);
		car = new SpriteObject(main, "policecar", frames[24], (int)x, (int)y, null, "Enemies3", 0, 1f, 1f, false);
		police1 = new SpriteObject(main, "police1", frames[26], 64, -63, car.GetTransform(), "Enemies3", 2, 1f, 1f, false);
		explodingWall = new ExplodingWall(main, gfx.GetLevelGfxFrames("LevelObjects/Anims/level1-1police", new int[]
		{
			31,
			32,
			33,
			34,
			35,
			36,
			37,
			38
		}), new Rect(6012f, 256f, 5f, 96f), 1, 352);
		Sprite effectFrame = gfx.GetEffectFrame(186);
		bullet = new SpriteObject(main, "policebullet", effectFrame, 6892, 262, null, "Enemies1", 0, 1f, 1f, false);
		bullet.SetDir(-1, false);
		status = "waitPlayer";
		time = 0;
		police = new EnemyStand(main, (int)x, (int)y, 29, 0, "m2", 40, 0, 0, false, false, false, 0, 0, 0, 0, 0, 0, 0, null, false, true);
		// X offset shared by the ten volley bullets, which are placed relative to the truck body.
		int num = 410;
		bulletLength = 10;
		bullets = new SpriteObject[bulletLength];
		// The last argument is a delay in frames after `doBullets` turns on. For example, bullet 3
		// starts 60 frames in, at local x 462 and y -58.
		AddBullet(effectFrame, 0, 43 + num, -50, 1);
		AddBullet(effectFrame, 1, 50 + num, -54, 20);
		AddBullet(effectFrame, 2, 46 + num, -52, 30);
		AddBullet(effectFrame, 3, 52 + num, -58, 60);
		AddBullet(effectFrame, 4, 48 + num, -56, 120);
		AddBullet(effectFrame, 5, 40 + num, -60, 170);
		AddBullet(effectFrame, 6, 50 + num, -54, 180);
		AddBullet(effectFrame, 7, 46 + num, -52, 200);
		AddBullet(effectFrame, 8, 52 + num, -58, 240);
		AddBullet(effectFrame, 9, 48 + num, -56, 250);
		emoticon = new Emoticon(main, os.hud.GetPortrait(47), 2);
		// Material 0 at start; `DoRun` switches these tiles to material 1 once the truck has
		// stopped.
		SetStandTiles(0);
	}

	/// <summary>
	/// Writes one material to nine fixed tiles: columns 403–407 on row 18 and 408–411 on row 17.
	/// </summary>
	private void SetStandTiles(int inMat)
	{
		os.SetTileMaterialFromXY(403, 18, inMat);
		os.SetTileMaterialFromXY(404, 18, inMat);
		os.SetTileMaterialFromXY(405, 18, inMat);
		os.SetTileMaterialFromXY(406, 18, inMat);
		os.SetTileMaterialFromXY(407, 18, inMat);
		os.SetTileMaterialFromXY(408, 17, inMat);
		os.SetTileMaterialFromXY(409, 17, inMat);
		os.SetTileMaterialFromXY(410, 17, inMat);
		os.SetTileMaterialFromXY(411, 17, inMat);
	}

	/// <summary>
	/// Stores the delay as a negative `time`. `DoBullets` counts it up and fires the bullet when it
	/// reaches 0.
	/// </summary>
	private void AddBullet(Sprite inSprite, int inNr, int inX, int inY, int waitTime)
	{
		bullets[inNr] = new SpriteObject(main, "bullet", inSprite, inX, inY, null, null, 0, 1f, 1f, false);
		bullets[inNr].time = -waitTime;
		bullets[inNr].status = "run";
		// Parented to the car, so the bullet's x and y are local. `DoBullets` adds `car.x` and
		// `car.y` to get world coordinates.
		bullets[inNr].SetParent(car.GetTransform(), false);
		bullets[inNr].SetDir(-1, false);
	}

	public override void Kill()
	{
		frames = null;
		StopAudio();
		// The four sprites are created together, so one null check guards all of them. Nulling the
		// fields keeps a second `Kill` from killing them again.
		if (wheels != null)
		{
			wheels.Kill();
			wheels = null;
			car.Kill();
			car = null;
			police1.Kill();
			police1 = null;
			bullet.Kill();
			bullet = null;
		}
		if (bullets != null)
		{
			for (int i = 0; i < bulletLength; i++)
			{
				bullets[i].Kill();
			}
			bullets = null;
		}
		if (explodingWall != null)
		{
			explodingWall.Kill();
			explodingWall = null;
		}
		if (enemy != null)
		{
			gfx.ReturnSubAnim(enemy);
			enemy = null;
		}
		if (emoticon != null)
		{
			emoticon.Kill();
			emoticon = null;
		}
	}

	public override bool FrameEvent()
	{
		if (status == "idle")
		{
			return isOK;
		}
		// Incremented before dispatch, so a handler entered with `time` reset to 0 first sees
		// `time == 1`.
		time++;
		if (os.TwoActivePlayers())
		{
			// With two players, the target is the one furthest right; a tie picks `os.player`.
			if (os.player.locX >= os.playerB.locX)
			{
				player = os.player;
			}
			else
			{
				player = os.playerB;
			}
		}
		else
		{
			player = os.GetSingleActivePlayer();
		}
		// The volley is updated before the state handler and independently of `status`.
		if (doBullets)
		{
			DoBullets();
		}
		if (enemy != null)
		{
			enemy.FrameEvent();
		}
		if (status == "run")
		{
			DoRun();
		}
		else if (status == "shootout")
		{
			DoShootOut();
		}
		else if (status == "getshot")
		{
			DoGetShot();
		}
		else if (status == "enemy")
		{
			DoEnemy();
		}
		else if (status == "waitPlayer")
		{
			DoWaitPlayer();
		}
		else if (status == "fadeout")
		{
			DoFadeOut();
		}
		return isOK;
	}

	private void DoRun()
	{
		if (time == 1)
		{
			// The crowd animation is created once, on the first run frame, and kept in `enemy`
			// until `Kill` returns it.
			enemy = gfx.GetSubAnim(gfx.GetAnimData("riotshoutidle").anim, gfx.GetLevelGfx("LevelObjects/Anims/area1anim"), 6707f, 221f, "Level", 100, false, 1, 0, 0, true, false);
		}
		if (time == 180)
		{
			snd.PlayLevelGameSound("HoodlumRiot1", 0.5f, 1f);
			emoticon.Start("!", 6695f, 196f, 100, null);
		}
		if (time == 160)
		{
			m2Loop = snd.StartEnemyLoop("M2Loop", 0f, "level", 1f, null);
		}
		// `LimitSmoothTo` yields the next x easing toward 6512; the difference from the current x
		// becomes this frame's speed.
		speedX = os.LimitSmoothTo(maxSpeedX, x, 6512f, 10f, 0.2f) - x;
		x += speedX;
		// The body sags as the truck slows. At the full 2.4 the sag is 0; at 0.4 it is (2.4 - 0.4)
		// * 1.4 = 2.8.
		suspension = (maxSpeedX - speedX) * 1.4f;
		if (time % 4 == 0)
		{
			if (os.GetRandomNumber() > 0.499f)
			{
				groundY = 0.2f;
			}
			else
			{
				groundY = 0f;
			}
		}
		UpdatePos();
		if (time >= 160)
		{
			DoShoot();
		}
		if (time == 100)
		{
			doBullets = true;
		}
		// The truck counts as stopped below 0.1 px per frame. Setting `time` to -60 makes
		// `DoShootOut` wait 81 frames before its `time > 20` test can pass.
		if (speedX < 0.1f)
		{
			SetStandTiles(1);
			time = -60;
			status = "shootout";
			// Set again here because the truck may stop before run frame 100.
			doBullets = true;
		}
	}

	/// <summary>
	/// Runs a 12-call cycle. On count 1 it fires a bullet, shows the muzzle flash and ejects a
	/// shell. On count 6 the gunner's sprite reverts, and at 12 the count resets, so the next call
	/// fires again.
	/// </summary>
	private void DoShoot()
	{
		shootTime++;
		if (shootTime == 1)
		{
			police1.SetSprite(frames[27]);
			Bullet bullet = gfx.GetBullet();
			// Bullet speed is the truck's speed plus 10, aimed at the closest player.
			bullet.Start(1, x + 111f, y - 87f, speedX + 10f, 0f, 1, 0, main.gameValues.GetPlayerWeaponPower("m2", 0), os.GetClosestPlayer(x, y, true), 5, 300, 1, 0, 0, true);
			os.bulletArray.Add(bullet);
			os.bulletLength++;
			os.effects.AddEffect("gunfire3", 3, x + 40f, y - 24f, 0f, 0f, 1, police1.sprite, "Enemies1", 4, 0, null, 0, 1f, 1f);
			os.flyingObjects.StartShell(2, x + 78f, y - 88f, -(1f + Random.value * 2f), -0.5f - Random.value * 2f);
		}
		else if (shootTime == 6)
		{
			police1.SetSprite(frames[26]);
		}
		else if (shootTime >= 12)
		{
			shootTime = 0;
		}
	}

	private void DoWaitPlayer()
	{
		// Triggers when the chosen player is past x 6052 and is either lower than y 320 or past x
		// 6100.
		if (player.locX > 6052f)
		{
			if (player.locY > 320f || player.locX > 6100f)
			{
				snd.PlayLevelGameSound("RiotTruck", 0f, 1f);
				status = "run";
				time = 0;
				explodingWall.StartExplosion();
				car.SetActive(true);
				wheels.SetActive(true);
				police1.SetActive(true);
				UpdatePos();
			}
		}
	}

	private void DoShootOut()
	{
		DoShoot();
		// Eases the body's sag back to 0 while the parked truck keeps firing.
		suspension = os.LimitSmoothTo(0.2f, suspension, 0f, 4f, 0.2f);
		UpdatePos();
		// Fire count 9 falls after the sprite revert at 6, so the gunner leaves this state in its
		// idle frame.
		if (shootTime == 9 && time > 20)
		{
			status = "getshot";
			time = 0;
			snd.StopEnemyLoop(m2Loop, "M2End");
			m2Loop = null;
		}
	}

	/// <summary>
	/// The killing bullet appears at `time` 10 from x 6892 and moves 10 px per frame. It passes
	/// 6562 after 33 more frames, which makes the gunner die.
	/// </summary>
	private void DoGetShot()
	{
		if (time == 10)
		{
			bullet.SetActive(true);
			snd.PlayGameSound("EnemyPistol", 1f, 1f);
		}
		if (time > 10)
		{
			bullet.SetPosX(bullet.x - 10f);
		}
		if (bullet.x < 6562f)
		{
			bullet.SetActive(false);
			police1.SetActive(false);
			police.x = x + 50f;
			police.y = y - 70f;
			os.ActivateObject(police);
			police.StartEnemy();
			police.SetDir(1);
			police.StartEnemyDying(-1.8f, -3f, "bomb", true);
			// `police` is handed to the level as a live enemy, and the field is cleared.
			police = null;
			os.StartBlood(x + 50f, y - 80f, -1, 100, 1000, false);
			status = "enemy";
			time = 0;
		}
	}

	private void DoEnemy()
	{
		if (time == 20)
		{
			// The shout is panned by the crowd's x (6695) minus the players' center x.
			snd.PlayLevelGameSound("HoodlumRiot2", 6695f - os.GetPlayerCenterX(), 1f);
			enemy.SetAnimArray(gfx.GetAnimData("riotshoutactive").anim);
			// Emoticon duration is the clip length multiplied by 50.
			emoticon.Start("!", 6695f, 196f, (int)(snd.GetLevelClipLength("HoodlumRiot2") * 50f), null);
		}
		if (time == 260)
		{
			os.SetBountyHurt("riotshout", 0.5f);
			status = "fadeout";
			time = 0;
			enemy.so.SetActive(false);
		}
	}

	private void DoFadeOut()
	{
		// Checked every frame while in `fadeout`. Repeat calls to `StopAudio` do nothing once its
		// fields are null.
		if (os.GetClosestPlayer(x, y, true).locX > 7152f)
		{
			StopAudio();
		}
	}

	/// <summary>
	/// Returns each held loop and nulls its field, so calling this more than once has no effect.
	/// </summary>
	private void StopAudio()
	{
		if (audioSource != null)
		{
			snd.ReturnEnemyLoop(audioSource, true);
			audioSource = null;
		}
		if (m2Loop != null)
		{
			snd.ReturnEnemyLoop(m2Loop, true);
			m2Loop = null;
		}
	}

	private void UpdatePos()
	{
		// Wheels rise by `groundY` while the body drops by it, on top of the body's fixed offset
		// of +14, -17 plus the sag.
		wheels.SetPos(x, y - groundY);
		car.SetPos(x + 14f + suspension, y - 17f + suspension * 0.8f + groundY);
	}

	private void CheckHurtPlayer(Player inP, float inX, float inY)
	{
		// Hit box is 16 px wide centred on the player and 35 px tall, ending at the player's
		// `locY`.
		if (inX > inP.locX - 8f && inX < inP.locX + 8f && inY > inP.locY - 35f && inY < inP.locY)
		{
			inP.SetHit(-1, 2f, -1f, 20, false, Hurt.Source.hostile, false);
		}
	}

	/// <summary>
	/// Advances every volley bullet by one frame. `flag` stays true while any bullet is still
	/// waiting (negative `time`) or in flight (0–39); when none is, `doBullets` turns off.
	/// </summary>
	private void DoBullets()
	{
		bool flag = false;
		int i = 0;
		while (i < bulletLength)
		{
			SpriteObject spriteObject = bullets[i];
			spriteObject.time++;
			if (spriteObject.time >= 0)
			{
				if (spriteObject.time == 0)
				{
					// A bullet whose world x is left of the camera's right edge at launch is
					// skipped. It jumps to 40 and is never shown or moved.
					if (spriteObject.x + car.x < (float)(os.camX / myRes + os.camWidth))
					{
						spriteObject.time = 40;
					}
					else
					{
						snd.PlayGameSound("EnemyPistol", 1f, 1f);
						spriteObject.SetActive(true);
					}
				}
				if (spriteObject.time <= 39)
				{
					// Moves 10 px left per frame for 40 frames and hurts players at its world
					// position each frame.
					spriteObject.SetPosX(spriteObject.x - 10f);
					os.DoBeHurt(new Hurt.Bullet(new int[]
					{
						20,
						-1,
						(int)(spriteObject.x + car.x),
						(int)(spriteObject.y + car.y),
						-1,
						spriteObject.time,
						1000,
						0,
						3,
						0,
						0
					}, Hurt.Target.players, Hurt.Source.hostile));
					// On its last flight frame the bullet hides and leaves a ricochet effect and
					// sound at its world position.
					if (spriteObject.time == 39)
					{
						spriteObject.SetActive(false);
						os.effects.AddRichochet((int)(car.x + spriteObject.x), (int)(car.y + spriteObject.y), -1);
						snd.PlayRicochet(car.x + spriteObject.x - os.GetPlayerCenterX());
					}
					if (!flag)
					{
						flag = true;
					}
				}
			}
			else
			{
				flag = true;
			}
			i++;
		}
		if (!flag)
		{
			doBullets = false;
		}
	}
}
