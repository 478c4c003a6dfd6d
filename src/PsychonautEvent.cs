/*
 * Runs a two-stage scripted scene with one flame-spraying character sprite, driven by `stageNr`
 * and `status` in `DoFrameEvent`. In stage 1 the sprite waits, walks left spraying flames and
 * stands burning. It then lights the globe, adds a `FireArea`, turns, and walks right while its
 * flame loop fades, then hides. In stage 2, once a player passes x 1400, the walls appear and the
 * sprite walks again using level frames 85–90 under a second loop. That loop is panned and faded
 * by distance before the object kills itself. `SetAnim` and `GoAnim` share the `anim*` fields and
 * move the emoticon by per-frame offsets from `emoPos`.
 */
using UnityEngine;
using System.Collections.Generic;

public class PsychonautEvent : GeneralObject
{
	private string status;
	private int time;
	private float speedX;
	private float emoX;
	private float emoY;
	private Sprite[] frames;
	private Sprite[] pFrames;
	private SpriteObject sprite;
	private SpriteObject globe;
	private SpriteObject wall1;
	private SpriteObject wall2;
	private int shootDirY = 1;
	private Emoticon emoticon;
	private AudioSource loop;
	/// <summary>
	/// Emoticon offset for each `pFrames` index. A frame with no entry leaves the emoticon where it
	/// was.
	/// </summary>
	private Dictionary<int, Vector2> emoPos = new Dictionary<int, Vector2>();
	/// <summary>
	/// Ping-pong cycle 20–23–21, so the loop returns smoothly to frame 20.
	/// </summary>
	private int[] idleFrames = new int[]
	{
		20,
		21,
		22,
		23,
		22,
		21
	};
	private int[] fireFrames = new int[]
	{
		14
	};
	private int[] turnFrames = new int[]
	{
		23,
		21,
		22,
		23
	};
	private int[] walkFrames = new int[]
	{
		0,
		1,
		2,
		3,
		4,
		5
	};
	private bool goGlobe;
	private int globeTime;
	private int animTime;
	private int animSpeed;
	private int animLength;
	private int[] animFrames;
	private int animNr;
	private bool goAnim;
	/// <summary>
	/// Selects which set of status handlers `DoFrameEvent` dispatches to.
	/// </summary>
	private int stageNr = 1;

	public PsychonautEvent(Main inMain)
	{
		SetGeneralVars(inMain, 280, 800);
		keepActive = true;
		status = "wait";
		time = 0;
		snd.AddLevelClip("PsychoLevel1", "Audio/Effects/Environment/PsychoLevel1");
		snd.AddLevelClip("PsychoLevel2", "Audio/Effects/Environment/PsychoLevel2");
		snd.AddLevelClip("FlamerStart", "Audio/Weapons/FlamerStart");
		snd.AddLevelClip("FlamerLoop", "Audio/Weapons/FlamerLoop");
		snd.AddLevelClip("FlamerEnd", "Audio/Weapons/FlamerEnd");
		frames = gfx.GetLevelGfx("LevelObjects/Anims/level_1-4");
		pFrames = gfx.GetLevelGfx("Enemies/EnemyPsychonaut");
		globe = new SpriteObject(main, "globe", frames[41], 330, 711, null, "Level", 11, 1f, 1f, true);
		sprite = new SpriteObject(main, "psycho", pFrames[20], 580, 752, null, "Level", 5, 1f, 1f, true);
		sprite.SetDir(-1, false);
		wall1 = new SpriteObject(main, "wall1", frames[93], 1477, 851, null, "Level", 20, 1f, 1f, false);
		wall2 = new SpriteObject(main, "wall2", frames[94], 1650, 851, null, "Level", 20, 1f, 1f, false);
		emoticon = new Emoticon(main, os.hud.GetPortrait(3), 2);
		emoPos[0] = new Vector2(4f, -49f);
		emoPos[1] = new Vector2(4f, -50f);
		emoPos[2] = new Vector2(4f, -48f);
		emoPos[3] = new Vector2(4f, -49f);
		emoPos[4] = new Vector2(4f, -50f);
		emoPos[5] = new Vector2(4f, -48f);
		emoPos[6] = new Vector2(-3f, -50f);
		emoPos[7] = new Vector2(2f, -49f);
		emoPos[8] = new Vector2(17f, -31f);
		emoPos[9] = new Vector2(21f, -26f);
		emoPos[10] = new Vector2(26f, -10f);
		emoPos[11] = (emoPos[12] = (emoPos[13] = new Vector2(6f, -49f)));
		emoPos[14] = new Vector2(0f, -44f);
		emoPos[15] = new Vector2(5f, -39f);
		emoPos[16] = new Vector2(3f, -49f);
		emoPos[17] = new Vector2(6f, -46f);
		emoPos[18] = new Vector2(7f, -38f);
		emoPos[19] = new Vector2(2f, -44f);
		emoPos[20] = new Vector2(-2f, -45f);
		emoPos[21] = new Vector2(-2f, -46f);
		emoPos[22] = new Vector2(-1f, -46f);
		emoPos[23] = new Vector2(0f, -46f);
		emoPos[24] = new Vector2(3f, -49f);
		emoPos[25] = new Vector2(3f, -50f);
		emoPos[26] = new Vector2(4f, -48f);
		emoPos[27] = new Vector2(3f, -50f);
		emoPos[28] = new Vector2(3f, -50f);
		emoPos[29] = new Vector2(4f, -48f);
		emoPos[30] = (emoPos[31] = new Vector2(0f, -39f));
		// The walk animation plays from construction, while the object is still in `wait`.
		SetAnim(walkFrames, 10);
		goAnim = true;
	}

	public override void DoFrameEvent()
	{
		if (stageNr == 1)
		{
			if (status == "burn")
			{
				DoBurn();
			}
			else if (status == "walk")
			{
				DoWalk();
			}
			else if (status == "turn")
			{
				DoTurn();
			}
			else if (status == "wait")
			{
				DoWait();
			}
			else if (status == "start")
			{
				DoStart();
			}
			// Runs after the stage-1 handler, so its distance-based volume overwrites any volume
			// that handler set on the same frame.
			if (loop != null)
			{
				GoFlameLoop();
			}
		}
		else if (stageNr == 2)
		{
			if (status == "wait2")
			{
				DoWait2();
			}
			else if (status == "walk2")
			{
				DoWalk2();
			}
			else if (status == "fade")
			{
				DoFadeOut();
			}
		}
		if (goGlobe)
		{
			GoGlobe();
		}
		if (goAnim)
		{
			GoAnim();
		}
	}

	/// <summary>
	/// Flames are emitted 5 px lower. The emoticon shows at frame 20, the globe and `FireArea`
	/// start at 60, and the turn begins at 120.
	/// </summary>
	private void DoBurn()
	{
		time++;
		if (time == 20)
		{
			emoticon.Start("!", sprite.sprite, emoX, emoY, 200, null);
		}
		if (time == 60)
		{
			goGlobe = true;
			os.AddLevelObject(new FireArea(main, 340, 752, 1));
		}
		else if (time >= 120)
		{
			SetAnim(idleFrames, 10);
			status = "turn";
			time = 0;
			StopFlameLoop();
		}
		GoFlames(5);
	}

	private void DoWait()
	{
		time++;
		// Starts after 140 frames or earlier if the player closest to (400, 880) is past x 240.
		if (time >= 140 || os.GetClosestPlayer(400f, 880f, true).locX > 240f)
		{
			snd.PlayLevelGameSound("PsychoLevel1", 0.3f, 1f);
			status = "start";
			time = 0;
			StartFlameLoop();
			loop.volume = 0f;
		}
	}

	private void DoStart()
	{
		time++;
		// Step sound every 16 frames, at 1, 17, 33 and so on.
		if (time % 16 == 1)
		{
			snd.PlayEnemyStep((x - os.GetPlayerCenterX()) / 50f, 0.1f, false);
		}
		// Walks left 0.8 px per frame from 580 to 427, roughly 191 frames.
		sprite.SetPosX(sprite.x - 0.8f);
		if (time < 60)
		{
			loop.volume = (float)time / 60f;
		}
		GoFlames(0, 2.5f);
		if (sprite.x <= 427f)
		{
			sprite.SetPosX(427f);
			SetAnim(fireFrames, 60);
			status = "burn";
			time = 0;
		}
	}

	/// <summary>
	/// Idles until frame 60, plays the turn until 70, faces right at 70 and starts walking at 99.
	/// </summary>
	private void DoTurn()
	{
		time++;
		if (time == 60)
		{
			SetAnim(turnFrames, 10);
		}
		if (time == 70)
		{
			sprite.SetDir(1, false);
		}
		if (time >= 99)
		{
			SetAnim(walkFrames, 7);
			status = "walk";
			time = 0;
			StartFlameLoop();
		}
	}

	private void DoWalk()
	{
		time++;
		if (time % 16 == 1)
		{
			snd.PlayEnemyStep((x - os.GetPlayerCenterX()) / 50f, 0.1f, false);
		}
		// Accelerates by 0.1 per frame until the speed is at least 0.8.
		if (speedX < 0.8f)
		{
			speedX += 0.1f;
		}
		sprite.SetPosX(sprite.x + speedX);
		if (time < 60)
		{
			GoFlames(0, 2.5f);
		}
		if (loop != null)
		{
			loop.volume = 1f - (float)time / 120f;
		}
		// After 120 frames the sprite hides and stage 2 begins; stage 1 handlers no longer run.
		if (time >= 120)
		{
			sprite.SetActive(false);
			status = "wait2";
			time = 0;
			stageNr = 2;
			StopFlameLoop();
		}
	}

	private void GoFlameLoop()
	{
		// Pans by up to ±0.5 at 200 px or more, and fades to silence at 400 px. For example, at
		// 100 px the pan is 0.5 and the volume 0.75.
		float num = sprite.x - os.GetPlayerCenterX();
		loop.panStereo = os.LimitVal(num / 200f, -0.5f, 0.5f);
		loop.volume = 1f - os.LimitVal(Mathf.Abs(num / 400f), 0f, 1f);
	}

	/// <summary>
	/// Emits one flame every fifth frame (`time % 5 == 1`), flipping the vertical sign each time.
	/// On frame 1 it adds a burst of four more, 12 px apart; facing left from x 580, they appear at
	/// 558, 546, 534 and 522.
	/// </summary>
	private void GoFlames(int addY = 0, float inSpeedX = 1.5f)
	{
		if (time % 5 != 1)
		{
			return;
		}
		if (shootDirY == -1)
		{
			shootDirY = 1;
		}
		else
		{
			shootDirY = -1;
		}
		float inSpeedY = Random.Range(0.05f, 0.4f) * (float)shootDirY;
		os.flames.AddFlame(sprite.x + (float)(sprite.direction * 22), sprite.y - 27f + (float)addY, sprite.direction, inSpeedX * (float)sprite.direction, inSpeedY, Hurt.Source.hostile, Hurt.Target.everyone, 0, 0, true);
		if (time == 1)
		{
			for (int i = 0; i < 4; i++)
			{
				if (shootDirY == -1)
				{
					shootDirY = 1;
				}
				else
				{
					shootDirY = -1;
				}
				inSpeedY = Random.Range(0.05f, 0.4f) * (float)shootDirY;
				os.flames.AddFlame(sprite.x + (float)(sprite.direction * (22 + i * 12)), sprite.y - 27f + (float)addY, sprite.direction, inSpeedX * (float)sprite.direction, inSpeedY, Hurt.Source.hostile, Hurt.Target.everyone, i * 10, 0, true);
			}
		}
	}

	private void StartFlameLoop()
	{
		// Only one flame loop is held at a time; a repeat call keeps the existing one.
		if (loop == null)
		{
			loop = snd.StartEnemyLoop("FlamerLoop", 0.3f, "level", 1f, "FlamerStart");
		}
	}

	private void StopFlameLoop()
	{
		if (loop != null)
		{
			snd.StopEnemyLoopInstant(loop, "FlamerEnd");
			loop = null;
		}
	}

	/// <summary>
	/// Hides the globe, stops the `pFrames` animation and parks the emoticon off-screen before the
	/// second walk. The flame loop is swapped for the stage-2 loop.
	/// </summary>
	private void DoWait2()
	{
		if (os.GetClosestPlayer(1500f, 944f, true).locX > 1400f)
		{
			globe.SetActive(false);
			wall1.SetActive(true);
			wall2.SetActive(true);
			goGlobe = false;
			goAnim = false;
			status = "walk2";
			time = 0;
			sprite.SetActive(true);
			sprite.SetSprite(frames[85]);
			emoX = -1000f;
			emoY = -1000f;
			emoticon.SetPos(emoX, emoY);
			sprite.SetPos(1500f, 916f);
			animNr = 0;
			animTime = 0;
			animSpeed = 7;
			StopFlameLoop();
			loop = snd.StartEnemyLoop("PsychoLevel2", 0.3f, "level", 1f, null);
		}
	}

	private void DoWalk2()
	{
		time++;
		if (time % 16 == 1)
		{
			snd.PlayEnemyStep((x - os.GetPlayerCenterX()) / 50f, 0.1f, false);
		}
		animTime++;
		// Cycles level frames 85–90, one step every 7 frames.
		if (animTime >= animSpeed)
		{
			animTime = 0;
			animNr++;
			if (animNr >= 6)
			{
				animNr = 0;
			}
			int num = 85 + animNr;
			sprite.SetSprite(frames[num]);
			emoX = -1000f;
			emoY = -1000f;
			emoticon.SetPos(emoX, emoY);
		}
		// Walks 0.5 px per frame from 1500 until past 1673, about 347 frames.
		sprite.SetPosX(sprite.x + 0.5f);
		float num2 = sprite.x - os.GetPlayerCenterX();
		loop.panStereo = os.LimitVal(num2 / 200f, -0.5f, 0.5f);
		loop.volume = 1f - os.LimitVal(Mathf.Abs(num2) / 400f, 0f, 1f);
		if (sprite.x > 1673f)
		{
			status = "fade";
			time = 0;
			sprite.SetActive(false);
		}
	}

	private void DoFadeOut()
	{
		time++;
		if (time % 16 == 1)
		{
			snd.PlayEnemyStep((x - os.GetPlayerCenterX()) / 10f, 0.1f, false);
		}
		float num = sprite.x - os.GetPlayerCenterX();
		loop.panStereo = os.LimitVal(num / 200f, -0.5f, 0.5f);
		// Distance volume is scaled by a linear fade over 180 frames; at frame 90 it is halved.
		// The loop is then returned and the object killed.
		float num2 = 1f - (float)time / 180f;
		loop.volume = (1f - os.LimitVal(Mathf.Abs(num / 400f), 0f, 1f)) * num2;
		if (time >= 180)
		{
			snd.ReturnEnemyLoop(loop, true);
			loop = null;
			Kill();
		}
	}

	/// <summary>
	/// Setting `animTime` to the speed and `animNr` to -1 makes the next `GoAnim` show the first
	/// frame immediately.
	/// </summary>
	private void SetAnim(int[] inFrames, int inSpeed)
	{
		animFrames = inFrames;
		animLength = animFrames.Length;
		animSpeed = inSpeed;
		animTime = animSpeed;
		animNr = -1;
	}

	private void GoAnim()
	{
		animTime++;
		if (animTime >= animSpeed)
		{
			animTime = 0;
			animNr++;
			if (animNr >= animLength)
			{
				animNr = 0;
			}
			int num = animFrames[animNr];
			sprite.SetSprite(pFrames[num]);
			if (emoPos.ContainsKey(num))
			{
				emoX = (float)emoPos[num].x;
				emoY = (float)emoPos[num].y;
				emoticon.SetPos(emoX, emoY);
			}
		}
	}

	/// <summary>
	/// Switches to frame 91 at tick 8 and frame 92 at tick 16, then restarts, giving a 16-frame
	/// flicker.
	/// </summary>
	private void GoGlobe()
	{
		globeTime++;
		if (globeTime == 8)
		{
			globe.SetSprite(frames[91]);
		}
		else if (globeTime == 16)
		{
			globe.SetSprite(frames[92]);
			globeTime = 0;
		}
	}

	public override void Kill()
	{
		StopFlameLoop();
		frames = null;
		if (globe != null)
		{
			globe.Kill();
			globe = null;
		}
		if (sprite != null)
		{
			sprite.Kill();
			sprite = null;
		}
		// The two walls are created together, so one check covers both.
		if (wall1 != null)
		{
			wall1.Kill();
			wall1 = null;
			wall2.Kill();
			wall2 = null;
		}
		status = "killed";
		isOK = false;
	}
}
