/*
 * Runs a boss laser cannon frame by frame: it slides between fixed x targets, pauses, and fires a
 * timed beam. DoPlay dispatches on status ("startup", "wait" or "move"). The shot runs alongside
 * these states through the doShoot flag. UpdatePos then copies x and cannonY onto the arm, cannon,
 * cannon2 and aim sprites. SetSpeed scales move and pause lengths, and SetPositions only picks the
 * move sound.
 */
using UnityEngine;
public class NatashaLaser
{
	private Main main;

	private Game game;

	private Gfx gfx;

	private Snd snd;

	private EnemyNatasha natasha;

	private SpriteObject arm;

	private SpriteObject cannon;

	private SpriteObject cannon2;

	private SpriteObject aim;

	private Sprite[] frames;

	private float x;

	private int time;

	private Easing easeX;

	private Easing easeY;

	private int round;

	private int moveVer;

	private int aimTime;

	private bool doShoot;

	private int shootTime;

	public string status = "idle";

	private float cannonY = 78f;

	private int[] positions = new int[6]
	{
		6500,
		6600,
		6700,
		6800,
		6900,
		7000
	};

	/// <summary>
	/// Offset added to the chosen position, indexed by round; round advances each time position
	/// bounces off either end of positions.
	/// </summary>
	private int[] rounds = new int[6]
	{
		0,
		25,
		50,
		75,
		50,
		25
	};

	/// <summary>
	/// Starts at the last index with dir -1, so the first StartMove targets positions[4] = 6900
	/// plus rounds[0].
	/// </summary>
	private int position = 5;

	private int speedX = 120;

	private int maxSpeedX = 120;

	private int waitTime = 60;

	private int dir = -1;

	/// <summary>
	/// Frame indices cannon2 shows, one entry every 4 shot ticks starting at tick 6.
	/// </summary>
	private int[] cannon2Sprites = new int[11]
	{
		34,
		35,
		36,
		35,
		36,
		35,
		36,
		36,
		36,
		35,
		34
	};

	private Sprite[] laserSprites;

	public NatashaLaser(Main inMain, EnemyNatasha inNatasha)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		snd = main.snd;
		natasha = inNatasha;
		frames = natasha.frames2;
		x = 6950f;
		arm = new SpriteObject(main, "arm", frames[25], (int)x - 18, 0, null, "Enemies1", 1000, 1f, 1f, false);
		cannon = new SpriteObject(main, "cannon", frames[27], (int)x, 0, null, "Enemies1", 1001, 1f, 1f, false);
		cannon2 = new SpriteObject(main, "cannon2", frames[34], (int)x, 0, null, "Enemies1", 1002, 1f, 1f, false);
		aim = new SpriteObject(main, "aim", null, 0, 112, null, "Enemies1", 999, 1f, 1f, false);
		aim.SetAlpha(0.8f);
		easeX = new Easing(0f);
		easeY = new Easing(0f);
		laserSprites = gfx.GetLevelGfxFrames("Enemies/EnemyNatasha2", 30, 31, 38, 32, -1, 37, 39, 40);
	}

	public void ActivateObject()
	{
		arm.SetActive(true);
		status = "idle";
	}

	private void UpdatePos()
	{
		arm.SetPosX(x + 15f);
		cannon.SetPos(x, (int)cannonY);
		cannon2.SetPos(x + 1f, (int)cannonY + 10);
		aim.SetPosX(x + 2f);
	}

	public void Kill()
	{
		arm.Kill();
		arm = null;
		aim.Kill();
		aim = null;
		cannon.Kill();
		cannon = null;
		cannon2.Kill();
		cannon2 = null;
		frames = null;
		natasha = null;
		main = null;
		game = null;
	}

	public void DoPlay()
	{
		if (!(status == "idle"))
		{
			if (status == "startup")
			{
				DoStartUp();
			}
			else if (status == "wait")
			{
				DoWait();
			}
			else if (status == "move")
			{
				DoMove();
			}
			// Checked outside the status branches, so a shot started late in a move keeps running
			// through the following wait.
			if (doShoot)
			{
				DoShoot();
			}
			UpdatePos();
		}
	}

	public void StartStartUp()
	{
		status = "startup";
		time = 0;
	}

	private void DoStartUp()
	{
		time++;
		if (time == 1)
		{
			arm.SetSprite(frames[26]);
			cannon.SetActive(true);
			easeY.Start(78f, 80f, 4);
			aim.SetActive(true);
		}
		// Eases the cannon from 78 to 80 over 4 frames, then moves on time 5.
		cannonY = easeY.FrameEvent();
		if (time > 4)
		{
			StartMove();
		}
	}

	private void StartShoot()
	{
		doShoot = true;
		shootTime = 0;
	}

	private void DoShoot()
	{
		shootTime++;
		if (shootTime == 1)
		{
			cannon.SetSprite(frames[28]);
			snd.PlayLevelNoDuck("WelderAttack");
		}
		if (shootTime == 6)
		{
			cannon.SetSprite(frames[29]);
			cannon2.SetActive(true);
		}
		// num = (shootTime - 6) / 4. Ticks 6 to 46 step through the 11 cannon2 frames, tick 50
		// (num 11) hides cannon2, and tick 58 (num 13) restores the idle cannon and ends the shot.
		if (shootTime > 5 && (shootTime - 6) % 4 == 0)
		{
			int num = (int)((float)(shootTime - 6) / 4f);
			if (num <= 10)
			{
				cannon2.SetSprite(frames[cannon2Sprites[num]]);
			}
			else if (num == 11)
			{
				cannon2.SetActive(false);
				cannon.SetSprite(frames[28]);
			}
			else if (num == 13)
			{
				cannon.SetSprite(frames[27]);
				doShoot = false;
			}
		}
		if (shootTime < 30)
		{
			DoAim();
		}
		if (shootTime == 30)
		{
			StopAim();
		}
		// The damage window covers ticks 35 to 49, just after the beam effect spawns at tick 34.
		if (shootTime > 34 && shootTime < 50)
		{
			if (game.playerOnA)
			{
				CheckHitPlayer(game.player);
			}
			if (game.playerOnB)
			{
				CheckHitPlayer(game.playerB);
			}
		}
		if (shootTime == 34)
		{
			game.effects.AddEffect(laserSprites, 3, x + 5f, cannonY + 41f);
			game.BounceCam(3f, 6f);
		}
		if (shootTime != 42)
		{
			return;
		}
		// The integer overload excludes the maximum, so 4 to 15 debris pieces are spawned.
		int num2 = Random.Range(4, 16);
		for (int i = 0; i < num2; i++)
		{
			game.flyingObjects.StartDebris(12, x + 5f, 255f, Random.Range(-1f, 1f), Random.Range(-1.2f, -0.6f), 10, i / 2);
			if (x > 6560f && x < 7007f)
			{
				game.flyingObjects.StartDebris(12, x + 5f, 191f, Random.Range(-1f, 1f), Random.Range(-1.2f, 2f), 5, i / 2);
			}
		}
	}

	private void CheckHitPlayer(Player tPlayer)
	{
		if (tPlayer.InPlay() && tPlayer.locX > x - 15f && tPlayer.locX < x + 15f && !tPlayer.PlayerInCover())
		{
			// Knockback direction flips depending on whether the player is below y 208.
			int inDir = ((tPlayer.locY > 208f) ? 1 : (-1));
			tPlayer.SetHit(inDir, 4f, -3f, 20);
			tPlayer.ApplyEffectBzz();
		}
	}

	private void StartWait()
	{
		time = 0;
		status = "wait";
	}

	private void DoWait()
	{
		time++;
		if (time >= waitTime)
		{
			StartMove();
		}
	}

	private void StartMove()
	{
		// Bounces at the ends. For example, index 0 with dir -1 becomes -1, which resets to 1 with
		// dir 1 and advances round.
		position += dir;
		if (position < 0)
		{
			position = 1;
			dir = 1;
			round++;
		}
		else if (position >= positions.Length)
		{
			position = positions.Length - 2;
			dir = -1;
			round++;
		}
		if (round > 5)
		{
			round = 0;
		}
		int targetIn = game.LimitInt(positions[position] + rounds[round], 6500, 7050);
		// speedX is the ease length in frames. With maxSpeedX 120, a 100 px move gives 120, a 200
		// px move gives 120 + 100 * 0.6 = 180, and a 20 px move gives 72. Results are floored at
		// 24.
		speedX = (int)((float)maxSpeedX + (Mathf.Abs((float)targetIn - x) - 100f) * ((float)maxSpeedX / 100f * 0.5f));
		if (speedX < 24)
		{
			speedX = 24;
		}
		easeX.Start(x, targetIn, speedX);
		time = 0;
		status = "move";
		// The cannon dips toward 76 over the first half of the move; DoMove then eases it back to
		// 80 for the second half.
		easeY.Start(cannonY, 76f, speedX / 2);
		if (moveVer == 0)
		{
			snd.PlayLevelNoDuck("WelderLong");
		}
		else
		{
			snd.PlayLevelNoDuck("WelderShort");
		}
	}

	private void DoMove()
	{
		time++;
		x = easeX.FrameEvent();
		cannonY = easeY.FrameEvent();
		if (time == speedX / 2)
		{
			easeY.Start(cannonY, 80f, speedX / 2);
		}
		if (easeX.IsDone())
		{
			cannonY = 80f;
			StartWait();
		}
		// Aiming begins 36 frames and shooting 20 frames before time reaches speedX.
		if (time > speedX - 36)
		{
			DoAim();
		}
		if (time == speedX - 20)
		{
			StartShoot();
		}
	}

	private void DoAim()
	{
		aimTime++;
		if (aimTime < 36)
		{
			if (aimTime % 4 == 0)
			{
				// During the first 36 ticks, every 4th tick advances through frames 54 to 61.
				// After that it loops through frames 60, 61 and 62.
				aim.SetSprite(frames[54 + aimTime / 4 - 1]);
			}
		}
		else if (aimTime % 4 == 0)
		{
			aim.SetSprite(frames[60 + (aimTime / 4 % 3)]);
		}
	}

	private void StopAim()
	{
		aim.SetSprite(null);
		aimTime = 0;
	}

	public void SetPositions(int inNr)
	{
		moveVer = inNr;
	}

	public void SetSpeed(float inPart)
	{
		// Both values are rounded down to even numbers. inPart 0 gives speed 40 and wait 30, while
		// inPart 1 gives 120 and 60.
		maxSpeedX = (int)((40f + inPart * 80f) / 2f) * 2;
		waitTime = (int)((30f + inPart * 30f) / 2f) * 2;
	}
}
