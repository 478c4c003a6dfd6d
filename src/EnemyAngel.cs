/*
 * Runs a boss fight across two platforms and the scripted cutscene that brings the boss in.
 * FrameEvent increments a shared time counter and then dispatches on status. The intro steps
 * through fadeOut, waitWindowCrash, windowCrash and wallCrash, driving the police, a thrown
 * bystander, a door and camera eases. Play dispatches on playStatus to run, turn, idle, cover,
 * jump, melee and knife-throw handlers. Each Start method resets time to 0 and sets playStatus,
 * and most handlers end their timeline through CheckAction. The fields rangedDistance, findCover
 * and hurtSinceCover carry state between handlers to choose between melee, knives and cover, while
 * four pooled knives fly on their own regardless of the boss state.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Boss built on Enemy2. Every timed step counts frames in the inherited time field.
/// </summary>
public class EnemyAngel : Enemy2
{
	/// <summary>
	/// Index into platformYArray, leftXArray and rightXArray. 0 is the platform at y 288 and 1 is
	/// the one at y 352. It is changed by SetPlatformNr and by StartJumpToPlatform.
	/// </summary>
	private int platformNr;

	/// <summary>
	/// Walkable x range of the current platform, copied from the arrays whenever platformNr
	/// changes. Runs, turns and attack slides clamp to it.
	/// </summary>
	private int leftX;

	private int rightX;

	/// <summary>
	/// Last y at which the tracked player stood on the ground. It is updated only while that
	/// player's status is ground, so a player in mid-air does not trigger platform jumps. It is
	/// compared to y with a 15 px tolerance.
	/// </summary>
	private float playerGroundY;

	private int hurtTime;

	/// <summary>
	/// Frames during which CheckAction may not start a jump. It is set to 60 after each landing and
	/// counted down in DoPlay.
	/// </summary>
	private int noJump;

	/// <summary>
	/// Countdown to the next spoken comment, armed at 10 to 19 when a run starts. It only ticks
	/// while no voice is playing.
	/// </summary>
	private int talkInt;

	/// <summary>
	/// Number of the comment played last, cycling 1 to 4.
	/// </summary>
	private int talkNr;

	/// <summary>
	/// Picks the ChainIdle clip DoIdle plays next; it is advanced with idleNr % 2 + 1.
	/// </summary>
	private int idleNr;

	/// <summary>
	/// Damage summed by DoGetHurt since cover was last taken or given up. At 150 the boss seeks
	/// cover, and at 100 an idle boss starts running.
	/// </summary>
	private int hurtSinceCover;

	/// <summary>
	/// Set when the boss should head for a cover zone. CheckCover acts on it during runs and clears
	/// it on arrival or once rangedDistance is 0.
	/// </summary>
	private bool findCover;

	/// <summary>
	/// Time.time when a comment countdown was last armed. It keeps comments at least 10 seconds
	/// apart.
	/// </summary>
	private float lastTalk;

	/// <summary>
	/// Drives yOffset, the visual height above y, during jumps.
	/// </summary>
	private Easing jumpEase;

	/// <summary>
	/// Length of one idle loop in frames. DoIdle uses the same value as the literal 36.
	/// </summary>
	private const int idleLoopTime = 36;

	/// <summary>
	/// Length of one run loop in frames. DoRun re-evaluates its target every 43 frames.
	/// </summary>
	private const int runLoopTime = 43;

	/// <summary>
	/// Pool of four knife sprites, thrown in turn by DoRangedAttack and moved by DoPlay.
	/// </summary>
	private SpriteObject[] knives;

	/// <summary>
	/// Per-knife counter, refilled to 10 while the knife is over a crate and decremented otherwise.
	/// While it is above 0, the knife's hurt check passes that flag argument as true.
	/// </summary>
	private int[] knivesDisable;

	/// <summary>
	/// Next pool slot to throw. It wraps modulo 4, so the fifth throw reuses the first knife.
	/// </summary>
	private int knifeIndex;

	/// <summary>
	/// Wall sprite shown once the intro blows the wall open, and at checkpoint start.
	/// </summary>
	private SpriteObject window1;

	/// <summary>
	/// Three scripted police figures that appear only in the cutscene.
	/// </summary>
	private EnemyHide police1;

	private EnemyHide police2;

	private EnemyHide police3;

	/// <summary>
	/// Window-smash animation played in the windowCrash step.
	/// </summary>
	private AnimObject window2;

	/// <summary>
	/// Bystander thrown through the window in DoWindowCrash. The last of its four dudeFrames is
	/// used after it lands and at checkpoint start.
	/// </summary>
	private SpriteObject dude;

	private Sprite[] dudeFrames;

	/// <summary>
	/// Bodies created only by StartFromCheckpoint, so they can be null when Kill runs.
	/// </summary>
	private SpriteObject deadPolice1;

	private SpriteObject deadPolice2;

	private SpriteObject deadPolice3;

	/// <summary>
	/// Created only by StartFromCheckpoint.
	/// </summary>
	private SpriteObject brokenWindow2;

	/// <summary>
	/// Door stepped through doorFrames in DoWindowCrash. Frame 4 is its final look, which
	/// checkpoint start reuses.
	/// </summary>
	private SpriteObject door;

	private Sprite[] doorFrames;

	/// <summary>
	/// Ground y of each platform. Larger y is lower on screen, so platform 1 lies 64 px below
	/// platform 0.
	/// </summary>
	private int[] platformYArray = new int[]
	{
		288,
		352
	};

	/// <summary>
	/// Left end of each platform's span. Platform 1 reaches further both ways, 7564..8158 against
	/// 7712..8064.
	/// </summary>
	private int[] leftXArray = new int[]
	{
		7712,
		7564
	};

	/// <summary>
	/// Right end of each platform. Runs turn within 10 px of an end, and jumps land no closer than
	/// 5 px to it.
	/// </summary>
	private int[] rightXArray = new int[]
	{
		8064,
		8158
	};

	/// <summary>
	/// Two x ranges that count as cover, 7792..7840 and 7952..8000, both exclusive. Only x is
	/// tested, not the platform.
	/// </summary>
	private int[] leftXCover = new int[]
	{
		7792,
		7952
	};

	private int[] rightXCover = new int[]
	{
		7840,
		8000
	};

	/// <summary>
	/// Top run speed in px per frame, reached after 16 frames of 0.1 acceleration. It also caps the
	/// turn slide.
	/// </summary>
	private float maxSpeed = 1.6f;

	/// <summary>
	/// Swaps between 1 and 2 on each melee. It starts at 1, so the first attack plays attack2.
	/// </summary>
	private int attackNr = 1;

	/// <summary>
	/// Balance between melee and knives, kept within 0..10. Each melee adds 1, and each throw or
	/// cover jump subtracts 1. Above 8 the boss may throw during runs. At 10 the in-run area test
	/// no longer starts melee unless it is seeking cover. At 0 cover seeking is dropped.
	/// </summary>
	private float rangedDistance = 5f;

	/// <summary>
	/// ChainIdle variant PlayChainSound played last, cycling 1 and 2.
	/// </summary>
	private int chainVer = 1;

	/// <summary>
	/// Places the boss at x 7821 on platform 0 in waitEntrance, registers its animations and clips,
	/// and builds the cutscene props.
	/// </summary>
	public EnemyAngel(Main inMain)
	{
		this.SetEnemyVars(inMain, 7821, 288, "EnemyAngel", null, false, 2, 60, 0f);
		this.SetEmoticonVars(0f, -54f, 200);
		this.SetHurtControl(110f);
		// Emoticon offsets. The indices are the sprite frame numbers that appear in the animation
		// lists below.
		this.emoPos[0] = new Vector2(1f, -53f);
		this.emoPos[1] = new Vector2(1f, -53f);
		this.emoPos[2] = new Vector2(-1f, -51f);
		this.emoPos[3] = new Vector2(1f, -53f);
		this.emoPos[4] = new Vector2(3f, -54f);
		this.emoPos[5] = new Vector2(5f, -52f);
		this.emoPos[6] = new Vector2(8f, -46f);
		this.emoPos[7] = new Vector2(-18f, -38f);
		this.emoPos[8] = new Vector2(-20f, -21f);
		this.emoPos[9] = new Vector2(-13f, -12f);
		this.emoPos[14] = new Vector2(-1f, -54f);
		this.emoPos[15] = new Vector2(-5f, -53f);
		this.emoPos[16] = new Vector2(8f, -52f);
		this.emoPos[17] = new Vector2(0f, -53f);
		this.emoPos[18] = new Vector2(-1f, -53f);
		this.emoPos[19] = new Vector2(9f, -40f);
		this.emoPos[20] = new Vector2(3f, -49f);
		this.emoPos[21] = new Vector2(-6f, -51f);
		this.emoPos[22] = new Vector2(0f, -53f);
		this.emoPos[23] = new Vector2(-1f, -54f);
		this.emoPos[24] = new Vector2(0f, -55f);
		this.emoPos[25] = new Vector2(1f, -54f);
		this.emoPos[26] = new Vector2(5f, -55f);
		this.emoPos[27] = new Vector2(4f, -46f);
		this.emoPos[28] = new Vector2(1f, -46f);
		this.emoPos[29] = new Vector2(2f, -39f);
		this.emoPos[30] = new Vector2(7f, -50f);
		this.emoPos[31] = new Vector2(-2f, -52f);
		this.emoPos[32] = new Vector2(-8f, -50f);
		this.emoPos[33] = new Vector2(-6f, -51f);
		this.emoPos[34] = new Vector2(9f, -41f);
		this.emoPos[44] = new Vector2(5f, -50f);
		this.emoPos[45] = new Vector2(0f, -40f);
		this.emoPos[46] = new Vector2(0f, -42f);
		this.emoPos[47] = new Vector2(0f, -43f);
		this.emoPos[48] = new Vector2(1f, -44f);
		this.emoPos[49] = new Vector2(-1f, -46f);
		this.emoPos[50] = new Vector2(-1f, -47f);
		this.emoPos[51] = new Vector2(0f, -48f);
		this.emoPos[52] = new Vector2(0f, -52f);
		// Start point at the lower platform's height. The intro puts player A 10 px right of it
		// and player B 10 px left.
		this.SetPlayerStartPos(7592f, 352f, 1);
		this.SetHiddenRect(new Rect(7488f, 128f, 64f, 256f));
		this.SetEntranceRect(new Rect(7520f, 0f, 1000f, 400f));
		this.status = "waitEntrance";
		this.anims.Add("intro", new int[]
		{
			22,
			10,
			23,
			10,
			24,
			10,
			25,
			10
		});
		this.anims.Add("idle", new int[]
		{
			22,
			9,
			23,
			9,
			24,
			9,
			25,
			9
		});
		this.anims.Add("run", new int[]
		{
			0,
			5,
			1,
			7,
			2,
			9,
			3,
			5,
			4,
			7,
			5,
			10
		});
		this.anims.Add("turn", new int[]
		{
			21,
			21,
			20,
			11,
			14,
			1000
		});
		this.anims.Add("jump", new int[]
		{
			28,
			12,
			26,
			20,
			27,
			20,
			29,
			12,
			28,
			1000
		});
		this.anims.Add("attack1", new int[]
		{
			14,
			14,
			15,
			24,
			16,
			6,
			31,
			15,
			17,
			10,
			21,
			1000
		});
		this.anims.Add("attack2", new int[]
		{
			14,
			14,
			18,
			24,
			30,
			6,
			19,
			6,
			20,
			9,
			21,
			1000
		});
		this.anims.Add("hide", new int[]
		{
			20,
			9,
			21,
			10,
			44,
			1000
		});
		this.anims.Add("throw", new int[]
		{
			20,
			11,
			21,
			10,
			32,
			10,
			33,
			30,
			34,
			10,
			20
		});
		this.anims.Add("start1", new int[]
		{
			45,
			1000
		});
		this.anims.Add("start2", new int[]
		{
			46,
			10,
			47,
			10,
			48,
			10,
			49,
			10,
			50,
			10,
			51,
			10,
			52,
			10,
			900,
			1000
		});
		this.anims.Add("dying", new int[]
		{
			6,
			125,
			7,
			11,
			8,
			11,
			9,
			1000
		});
		this.snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		// Voice clips are keyed with enemyVersion appended, matching the names built in DoRun and
		// DoCloseAttack.
		for (int i = 1; i <= 4; i++)
		{
			this.snd.AddLevelClip("Comment" + i + this.enemyVersion, this.voiceAddress + "Comment" + i);
		}
		for (int j = 1; j <= 2; j++)
		{
			this.snd.AddLevelClip("Attack" + j + this.enemyVersion, this.voiceAddress + "Attack" + j);
		}
		for (int k = 1; k <= 2; k++)
		{
			this.snd.AddLevelClip("ChainIdle" + k, "Audio/Enemies/Angel/ChainIdle" + k);
		}
		for (int l = 1; l <= 2; l++)
		{
			this.snd.AddLevelClip("ChainWhip" + l, "Audio/Enemies/Angel/ChainWhip" + l);
		}
		this.snd.AddLevelClip("KnifeThrow", "Audio/Enemies/Enemies/KnifeThrow");
		this.snd.AddLevelClip("KnifeWoodWall", "Audio/Effects/Effects/KnifeWoodWall");
		this.snd.AddLevelClip("CopScream", "Audio/Enemies/Angel/CopScream");
		this.snd.AddLevelClip("KnifeFlesh", "Audio/Enemies/Angel/KnifeFlesh");
		this.snd.AddLevelClip("BarBrawl", "Audio/Enemies/Angel/BarBrawl");
		// start1 is the waiting pose; DoWallCrash sets it again before start2.
		this.SetAnim("start1", false);
		this.animate = true;
		this.SetDir(-1, false);
		// The sprite is drawn yOffset above the logical y, and DoPlay repeats this every frame so
		// jump arcs show.
		this.enemy.SetPos(this.x, this.y - (float)this.yOffset);
		this.SetPlatformNr(0);
		this.jumpEase = new Easing(0f);
		// Four knives allow several to be in flight or stuck in the walls at once.
		this.knives = new SpriteObject[4];
		this.knivesDisable = new int[this.knives.Length];
		for (int m = 0; m < this.knives.Length; m++)
		{
			this.knives[m] = new SpriteObject(this.main, "knife", null, 0, 0, null, "Enemies1", 0, 1f, 1f, false);
		}
		this.enemy.SetLayer("Enemies1");
		this.enemy.SetSortingOrder(120);
		this.SetHitSize(10, 10, 50, 0, true);
		this.window1 = new SpriteObject(this.main, "window1", this.gfx.GetLevelGfxFrame("LevelObjects/Anims/level_1-1", 34), 7778, 232, null, "Level", 10, 1f, 1f, false);
		// The police stand at the upper ground height (288) inside the stretch of wall that
		// DoWallCrash blows open.
		this.police1 = new EnemyHide(this.main, 7778, 288, 29, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, true, 1, false, null, 0);
		this.police2 = new EnemyHide(this.main, 7808, 288, 29, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, true, 1, false, null, 0);
		this.police3 = new EnemyHide(this.main, 7837, 288, 29, 0, null, 0, 0, 0, false, true, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, true, 1, false, null, 0);
		this.police1.killClaimed = true;
		this.police2.killClaimed = true;
		this.police3.killClaimed = true;
		this.window2 = new AnimObject(this.main, "area1angelintro2", 7932, 231, 0, 0, 0, 0, 0, 0, null, 0, null, 1, "", null, 0, 0, null);
		this.dudeFrames = this.gfx.GetLevelGfxFrames("LevelObjects/Anims/level_1-1", new int[]
		{
			63,
			64,
			65,
			66
		});
		// The bystander starts behind the window at 7980,265, and DoWindowCrash throws it out.
		this.dude = new SpriteObject(this.main, "dude", this.dudeFrames[0], 7980, 265, null, "Enemies2", -20, 1f, 1f, false);
		this.doorFrames = this.gfx.GetLevelGfxFrames("LevelObjects/Anims/level_1-1", new int[]
		{
			67,
			68,
			69,
			70,
			71,
			72
		});
		this.door = new SpriteObject(this.main, "door", this.doorFrames[0], 7890, 244, null, "Level", 10, 1f, 1f, false);
	}

	/// <summary>
	/// Rebuilds the end state of the cutscene without playing it. The bystander lies at 8050 with
	/// blood, the broken window and wall are shown, three police bodies are placed, and the door is
	/// on its final frame.
	/// </summary>
	public override void StartFromCheckpoint()
	{
		base.StartFromCheckpoint();
		this.brokenWindow2 = new SpriteObject(this.main, "window2", this.gfx.GetLevelGfxFrame("LevelObjects/Anims/level_1-1", 35), 7936, 234, null, "Level", 10, 1f, 1f, false);
		this.dude.SetSprite(this.dudeFrames[3]);
		this.dude.SetPos(8050f, 294f);
		this.dude.SetActive(true);
		this.os.StartGroundBlood(this.dude.x, 288f);
		this.window1.SetActive(true);
		this.brokenWindow2.SetActive(true);
		this.deadPolice1 = new SpriteObject(this.main, "deadpolice1", this.gfx.GetLevelGfxFrame("Enemies/Enemy29", 13), 7608, 358, null, "Enemies2", -10, 1f, 1f, true);
		this.deadPolice2 = new SpriteObject(this.main, "deadpolice2", this.gfx.GetLevelGfxFrame("Enemies/Enemy29", 13), 8012, 294, null, "Enemies2", -11, 1f, 1f, true);
		this.deadPolice3 = new SpriteObject(this.main, "deadpolice3", this.gfx.GetLevelGfxFrame("Enemies/Enemy29", 9), 7654, 358, null, "Enemies2", -12, 1f, 1f, true);
		this.door.SetSprite(this.doorFrames[4]);
		this.door.SetActive(true);
		this.os.StartGroundBlood(this.deadPolice2.x, 288f);
	}

	/// <summary>
	/// time is incremented before any handler runs, so a state just reset to 0 first sees time 1.
	/// That is why many steps test time == 1. The closest player is re-picked every frame, and
	/// CheckShot runs only while canBeHurt.
	/// </summary>
	public override bool FrameEvent()
	{
		base.DoHurtControlFrameEvent();
		this.time++;
		this.CheckHitFlash();
		this.PanVoice();
		this.player = this.os.GetClosestPlayer(this.x, this.y, true);
		if (this.status == Enemy2.PLAY)
		{
			this.DoPlay();
		}
		else if (this.status == "startPlay")
		{
			this.DoStartPlay();
		}
		else if (this.status == "waitEntrance")
		{
			this.DoWaitEntrance();
		}
		else if (this.status == "intro")
		{
			this.DoIntro();
		}
		else if (this.status == "dying")
		{
			this.DoDying();
		}
		if (this.canBeHurt)
		{
			this.CheckShot();
		}
		return base.FrameEvent();
	}

	/// <summary>
	/// On the first frame of startPlay it switches to play and idles. The talk timer is reset here,
	/// so no comment is armed within the first 10 seconds.
	/// </summary>
	private void DoStartPlay()
	{
		if (this.time == 1)
		{
			this.lastTalk = Time.time;
			this.status = Enemy2.PLAY;
			this.StartIdle();
		}
		this.UpdateAnim();
	}

	private void DoPlay()
	{
		if (this.player.status == "ground")
		{
			this.playerGroundY = this.player.locY;
		}
		// Knives are updated here whatever playStatus is, so thrown knives keep flying while the
		// boss acts.
		for (int i = 0; i < this.knives.Length; i++)
		{
			if (this.knives[i].isActive)
			{
				// A knife already at or past a wall (x <= 7570 or >= 8142) stays active as a stuck
				// knife. It only shows frame 43 and neither moves nor hurts.
				if (this.knives[i].x <= 7570f || this.knives[i].x >= 8142f)
				{
					this.knives[i].SetSprite(this.frames[43]);
					this.knivesDisable[i] = 0;
				}
				else
				{
					this.knives[i].time++;
					// The spin frame changes every 2 frames through 35..42. For example, knife
					// time 9 gives 35 + 4 % 8 = 39.
					this.knives[i].SetSprite(this.frames[35 + this.knives[i].time / 2 % 8]);
					// Knives move 6 px per frame. One thrown from x 7821 facing left starts at
					// 7792 and reaches 7570 on its 37th frame.
					this.knives[i].SetPosX(this.knives[i].x + 6f * (float)this.knives[i].direction);
					// The hurt box is 20x20 and centred on the knife.
					if (this.os.CheckRectHurtPlayers(new Rect(this.knives[i].x - 10f, this.knives[i].y - 10f, 20f, 20f), this.knives[i].direction, 3f, -2f, 20, 0, true, this.knivesDisable[i] > 0, false, Hurt.Source.hostile, true))
					{
						this.snd.PlayLevelGameSound("KnifeFlesh", this.knives[i].x - this.os.GetPlayerCenterX(), 1f);
						// A knife that hits a player is removed rather than left stuck.
						this.knives[i].SetActive(false);
					}
					else if (this.knives[i].x <= 7570f || this.knives[i].x >= 8142f)
					{
						this.snd.PlayLevelNoDuck("KnifeWoodWall", 1f);
						this.os.flyingObjects.StartDebrisExplosion(2, this.knives[i].x + 5f * (float)this.knives[i].direction, this.knives[i].x + 15f * (float)this.knives[i].direction, this.knives[i].y - 10f, this.knives[i].y - 10f, 0, -this.knives[i].direction, false, 0.2f, 1f);
						this.os.flyingObjects.StartDebris(6, this.knives[i].x - 12f + UnityEngine.Random.value * 24f, this.knives[i].y - 6f + UnityEngine.Random.value * 16f, this.knives[i].direction * (-0.2f - UnityEngine.Random.value * 3f), -3f + UnityEngine.Random.value * 3f, 0, 0, 480);
						this.os.flyingObjects.StartDebris(5, this.knives[i].x - 12f + UnityEngine.Random.value * 24f, this.knives[i].y - 6f + UnityEngine.Random.value * 16f, this.knives[i].direction * (-0.2f - UnityEngine.Random.value * 3f), -3f + UnityEngine.Random.value * 3f, 0, 0, 480);
						this.os.flyingObjects.StartDebris(6, this.knives[i].x - 12f + UnityEngine.Random.value * 24f, this.knives[i].y - 6f + UnityEngine.Random.value * 16f, this.knives[i].direction * (-0.2f - UnityEngine.Random.value * 3f), -3f + UnityEngine.Random.value * 3f, 0, 0, 480);
						this.os.effects.AddEffect("smoke2", 4, this.knives[i].x, this.knives[i].y - 17f, (float)(-(float)this.knives[i].direction), 0f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f);
					}
					else if (this.os.GetMoveObjectType(this.knives[i].x, this.knives[i].y) == "crate")
					{
						// Refilled while over a crate, so the flag stays on for about 10 frames
						// after the knife leaves it.
						this.knivesDisable[i] = 10;
					}
					else
					{
						this.knivesDisable[i]--;
					}
				}
			}
		}
		if (this.playStatus == "run")
		{
			this.DoRun();
		}
		else if (this.playStatus == "turn")
		{
			this.DoTurn();
		}
		else if (this.playStatus == "idle")
		{
			this.DoIdle();
		}
		else if (this.playStatus == "cover")
		{
			this.DoCover();
		}
		else if (this.playStatus == "jump")
		{
			this.DoJump();
		}
		else if (this.playStatus == "smalljump")
		{
			this.DoSmallJump();
		}
		else if (this.playStatus == "attack")
		{
			this.DoCloseAttack();
		}
		else if (this.playStatus == "ranged")
		{
			this.DoRangedAttack();
		}
		// hurtTime and noJump only count down to 0.
		if (this.hurtTime > 0)
		{
			this.hurtTime--;
		}
		if (this.noJump > 0)
		{
			this.noJump--;
		}
		this.UpdateAnim();
		this.PlayChainSound();
		this.enemy.SetPos(this.x, this.y - (float)this.yOffset);
		this.enemyHealthbar.BossFrameEvent();
	}

	private void StartRun()
	{
		this.time = 0;
		this.SetAnim("run", false);
		this.playStatus = "run";
		// A new comment countdown is armed only if more than 10 seconds have passed since the last
		// one was armed.
		if (Time.time - this.lastTalk > 10f)
		{
			this.lastTalk = Time.time;
			this.talkInt = UnityEngine.Random.Range(10, 20);
		}
		this.speedX = 0f;
		this.SetDir(this.dir, true);
	}

	/// <summary>
	/// Each run frame first checks melee and a crate ahead, then ticks the comment countdown and
	/// accelerates. At platform ends, and once per 43-frame loop, it decides whether to jump, turn,
	/// throw or seek cover.
	/// </summary>
	private void DoRun()
	{
		// The area check here does not start the attack itself; the range test decides whether
		// this branch is taken.
		if (this.CheckCloseAttack(60, 30, -15, 0) && (this.rangedDistance < 10f || this.findCover))
		{
			this.StartCloseAttack();
		}
		else if (this.os.GetMoveObjectType(this.x + (float)(this.dir * 10), this.y) == "crate")
		{
			this.StartCloseAttack();
		}
		else
		{
			if (this.talkInt > 0 && !this.snd.PlayerVoiceIsPlaying() && !this.voice.IsPlaying())
			{
				this.talkInt--;
				if (this.talkInt == 0)
				{
					this.talkNr++;
					if (this.talkNr > 4)
					{
						this.talkNr = 1;
					}
					this.PlayVoice("Comment" + this.talkNr + this.enemyVersion, true, true, null);
				}
			}
			// Speed grows by 0.1 per frame from 0, so 1.6 is reached on the 16th frame.
			this.speedX = Mathf.Min(this.speedX + 0.1f, this.maxSpeed);
			this.x += this.speedX * (float)this.dir;
			// Within 10 px of the platform end ahead, a platform jump is tried only if the
			// player's ground is more than 15 px higher or lower. Otherwise the boss turns.
			if ((this.dir == -1 && this.x < (float)(this.leftXArray[this.platformNr] + 10)) || (this.dir == 1 && this.x > (float)(this.rightXArray[this.platformNr] - 10)))
			{
				if (Mathf.Abs(this.playerGroundY - this.y) > 15f && this.StartJumpToPlayer())
				{
					return;
				}
				// The turn target is the next step's x clamped to the platform, so the slide in
				// DoTurn cannot leave it.
				this.StartTurn((int)Mathf.Clamp(this.x + this.speedX * (float)this.dir, (float)this.leftX, (float)this.rightX));
			}
			else if (!this.findCover)
			{
				// This holds at time 1, 44, 87 and so on, once per run loop. The throw branch also
				// needs time > 10, so its first chance is at 44.
				if ((this.time - 1) % 43 == 0)
				{
					// Running away from the player leads to a jump toward the player's platform or
					// to a turn.
					if ((this.dir == -1 && this.x < this.player.locX) || (this.dir == 1 && this.x > this.player.locX))
					{
						if (Mathf.Abs(this.playerGroundY - this.y) > 15f && this.StartJumpToPlayer())
						{
							return;
						}
						this.StartTurn((int)Mathf.Clamp(this.x + this.speedX * (float)this.dir, (float)this.leftX, (float)this.rightX));
					}
					else if (this.time > 10 && this.rangedDistance > 8f && this.y == this.playerGroundY && Mathf.Abs(this.x - this.player.locX) > 50f)
					{
						// Knives are thrown only when rangedDistance is above 8, boss and player
						// share exactly the same ground y, and they are more than 50 px apart.
						this.StartRangedAttack();
					}
				}
			}
			else
			{
				// While seeking cover, the loop checks are skipped, and CheckCover tests every
				// frame whether a zone has been reached.
				this.CheckCover();
			}
		}
	}

	private void StartIdle()
	{
		this.time = 0;
		this.SetAnim("idle", false);
		this.playStatus = "idle";
	}

	private void DoIdle()
	{
		if (this.CheckCloseAttack())
		{
			this.StartCloseAttack();
		}
		else
		{
			// Fires at time 20, 56, 92 and so on, once per idle loop. idleNr then moves to the
			// other clip.
			if ((this.time - 1) % 36 == 19)
			{
				this.snd.PlayLevelNoDuck("ChainIdle" + this.idleNr, 1f);
				this.idleNr = this.idleNr % 2 + 1;
			}
			// The left side parses as ((time - 1) % 36) * 2, which is 0 only when (time - 1) % 36
			// is 0. Since that already holds at time 1, idle ends on its first frame: either
			// CheckAction starts a state or a run begins.
			if ((this.time - 1) % 36 * 2 == 0 && !this.CheckAction())
			{
				this.StartRun();
			}
		}
	}

	/// <summary>
	/// Returns true only when it has started cover. While seeking, a rangedDistance of 0 ends the
	/// search. Inside a zone, a player within 15 px horizontally also ends it instead of hiding.
	/// </summary>
	private bool CheckCover()
	{
		if (this.findCover)
		{
			if (this.rangedDistance == 0f)
			{
				this.findCover = false;
				this.hurtSinceCover = 0;
			}
			else if ((this.x > (float)this.leftXCover[0] && this.x < (float)this.rightXCover[0]) || (this.x > (float)this.leftXCover[1] && this.x < (float)this.rightXCover[1]))
			{
				if (Mathf.Abs(this.player.locX - this.x) > 15f)
				{
					this.StartCover();
					return true;
				}
				this.findCover = false;
				this.hurtSinceCover = 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns away and plays hide; DoCover turns back at frame 18.
	/// </summary>
	private void StartCover()
	{
		this.time = 0;
		this.SetAnim("hide", false);
		this.SetDir(-this.dir, false);
		this.playStatus = "cover";
		this.hurtSinceCover = 0;
		this.speedX = 0f;
		this.findCover = false;
	}

	private void DoCover()
	{
		// At frame 18 the boss faces its original way again and becomes InCover, which CoverChange
		// uses to move it behind the scenery.
		if (this.time == 18)
		{
			this.SetDir(-this.dir, false);
			this.InCover = true;
		}
		if (this.time > 18)
		{
			if (this.CheckCloseAttack())
			{
				this.InCover = false;
				return;
			}
			// Re-faces the player every 30 frames.
			if (this.time % 30 == 0)
			{
				this.LookAtPlayer();
			}
			// After 65 frames it first tries a jump to the player's platform. A successful jump
			// costs one rangedDistance point and keeps findCover set for after landing.
			if (this.time > 65 && this.StartJumpToPlayer())
			{
				this.rangedDistance -= 1f;
				if (this.rangedDistance < 0f)
				{
					this.rangedDistance = 0f;
				}
				this.InCover = false;
				this.findCover = true;
				return;
			}
			if (this.time > 65)
			{
				this.InCover = false;
				// Otherwise it leaves cover and throws. It seeks cover again if 20 *
				// rangedDistance^1.5 exceeds the horizontal distance to the player. For example, 4
				// gives 160, so a player more than 160 px away causes no re-seeking. The value is
				// read before StartRangedAttack lowers it.
				if (Mathf.Pow(this.rangedDistance, 1.5f) * 20f > Mathf.Abs(this.player.locX - this.x))
				{
					this.findCover = true;
				}
				this.StartRangedAttack();
			}
		}
	}

	/// <summary>
	/// Passes 0 as the direction to the base handler, then adds the damage to hurtSinceCover. For
	/// example, two 80-point hits reach 160 and set findCover, and an idle boss at 100 or more
	/// starts running.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
	{
		bool result = base.DoGetHurt(inVer, inVal, 0);
		this.hurtSinceCover += inVal;
		if (this.hurtSinceCover >= 150)
		{
			this.findCover = true;
		}
		if (this.status == Enemy2.PLAY && this.playStatus == "idle" && this.hurtSinceCover >= 100)
		{
			this.StartRun();
		}
		return result;
	}

	/// <summary>
	/// Jumps only toward the player: down to platform 1 when the player's ground y is larger, or up
	/// to platform 0 when it is smaller. Returns false when no jump starts.
	/// </summary>
	private bool StartJumpToPlayer()
	{
		if (this.platformNr == 0)
		{
			if (this.playerGroundY > this.y)
			{
				return this.StartJumpToPlatform(1);
			}
		}
		else if (this.platformNr == 1 && this.playerGroundY < this.y)
		{
			return this.StartJumpToPlatform(0);
		}
		return false;
	}

	/// <summary>
	/// Tries the other platform regardless of where the player is.
	/// </summary>
	private bool StartJumpAway()
	{
		if (this.platformNr == 0)
		{
			return this.StartJumpToPlatform(1);
		}
		return this.platformNr == 1 && this.StartJumpToPlatform(0);
	}

	/// <summary>
	/// Plans a 40-frame jump. The landing x is where the current speed would carry the boss in 40
	/// frames. If that passes the target platform's end, it is pulled to 5 px inside when the gap
	/// to that end plus the 64 px height difference is at most 90, and the jump is refused
	/// otherwise. Example: on platform 1 at 8050 running right at 1.6, toX is 8114, past 8059. Then
	/// 14 + 64 = 78, so toX becomes 8059 and the jump starts.
	/// </summary>
	private bool StartJumpToPlatform(int inPlatformNr)
	{
		this.toY = (float)this.platformYArray[inPlatformNr];
		this.toX = this.x + this.speedX * 40f * (float)this.dir;
		if (this.toX > (float)(this.rightXArray[inPlatformNr] - 5))
		{
			if (Mathf.Abs(this.x - (float)this.rightXArray[inPlatformNr]) + Mathf.Abs((float)(this.platformYArray[this.platformNr] - this.platformYArray[inPlatformNr])) <= 90f)
			{
				this.toX = (float)(this.rightXArray[inPlatformNr] - 5);
			}
			else
			{
				return false;
			}
		}
		else if (this.toX < (float)(this.leftXArray[inPlatformNr] + 5))
		{
			if (Mathf.Abs(this.x - (float)this.leftXArray[inPlatformNr]) + Mathf.Abs((float)(this.platformYArray[this.platformNr] - this.platformYArray[inPlatformNr])) <= 90f)
			{
				this.toX = (float)(this.leftXArray[inPlatformNr] + 5);
			}
			else
			{
				return false;
			}
		}
		// Refuses landing points more than 5 px behind the facing direction, because DoJump moves
		// x only along dir.
		if ((this.toX < this.x - 5f && this.dir == 1) || (this.toX > this.x + 5f && this.dir == -1))
		{
			return false;
		}
		this.platformNr = inPlatformNr;
		this.leftX = this.leftXArray[inPlatformNr];
		this.rightX = this.rightXArray[inPlatformNr];
		// Spreads the move over 40 frames; DoJump snaps to toX and toY at the end.
		this.speedX = Mathf.Abs((this.toX - this.x) / 40f);
		this.speedY = (this.toY - this.y) / 40f;
		this.SetAnim("jump", false);
		this.playStatus = "jump";
		this.time = 0;
		return true;
	}

	private void DoJump()
	{
		// Frames 1 to 11 wind up in place.
		if (this.time < 12)
		{
			return;
		}
		// At takeoff, dust appears and yOffset rises to 30 over 20 frames.
		if (this.time == 12)
		{
			this.os.AddLandEffect2((int)this.x + this.dir * 4, (int)this.y, this.dir, true, true);
			this.jumpEase.Start(0f, 30f, 20, false, false, true);
			return;
		}
		this.yOffset = this.jumpEase.FrameEvent();
		if (this.time == 32)
		{
			// Falls back from 30 to 0 over the next 20 frames.
			this.jumpEase.Start(30f, 0f, 20, false, true, false);
		}
		// x and y follow the planned line on frames 13 to 51.
		if (this.time < 52)
		{
			this.x += this.speedX * (float)this.dir;
			this.y += this.speedY;
		}
		if (this.time == 52)
		{
			// Snapping removes any drift, so the boss lands exactly on the target platform.
			this.x = this.toX;
			this.y = this.toY;
			this.speedX = 0f;
			this.yOffset = 0;
			this.os.AddLandEffect2((int)this.x, (int)this.y, this.dir, true, true);
			this.snd.PlayLevelNoDuck("BountyLanding", 1f);
		}
		if (this.time == 74)
		{
			// Another jump is blocked for 60 frames before the next action is picked.
			this.noJump = 60;
			if (!this.CheckAction())
			{
				this.StartRun();
			}
		}
	}

	/// <summary>
	/// True when any active player is ahead in the facing direction. With two players, either one
	/// counts.
	/// </summary>
	private bool CheckPlayerInfront()
	{
		return (this.os.TwoActivePlayers() && ((this.dir == 1 && (this.os.player.locX > this.x || this.os.playerB.locX > this.x)) || (this.dir == -1 && (this.os.player.locX < this.x || this.os.playerB.locX < this.x)))) || (!this.os.TwoActivePlayers() && ((this.dir == 1 && this.os.GetSingleActivePlayer().locX > this.x) || (this.dir == -1 && this.os.GetSingleActivePlayer().locX < this.x)));
	}

	/// <summary>
	/// Decision point shared by states as they end. It tries melee if in range, then cover. If the
	/// boss faces away from the player, it tries a platform jump (not within noJump, and only past
	/// 15 px of height difference) and otherwise turns. Returns true whenever it started a new
	/// state.
	/// </summary>
	private bool CheckAction()
	{
		if (this.CheckCloseAttack())
		{
			return true;
		}
		if (this.CheckCover())
		{
			return true;
		}
		if ((this.dir == -1 && this.x < this.player.locX) || (this.dir == 1 && this.x > this.player.locX))
		{
			if (this.noJump == 0 && Mathf.Abs(this.playerGroundY - this.y) > 15f && this.StartJumpToPlayer())
			{
				return true;
			}
			this.StartTurn((int)Mathf.Clamp(this.x + this.speedX * (float)this.dir, (float)this.leftX, (float)this.rightX));
			return true;
		}
		return false;
	}

	/// <summary>
	/// yOffset follows jumpEase every frame. At 20 the ease restarts to fall from 50 to 0 over 20
	/// frames, and at 40 the boss lands and runs. x moves at speedX the whole time.
	/// </summary>
	private void DoSmallJump()
	{
		this.yOffset = this.jumpEase.FrameEvent();
		if (this.time == 20)
		{
			this.jumpEase.Start(50f, 0f, 20, false, true, false);
		}
		this.x += this.speedX * (float)this.dir;
		if (this.time == 40)
		{
			this.yOffset = 0;
			this.StartRun();
			this.os.AddLandEffect((int)this.x, (int)this.y, this.dir, true, true);
			this.snd.PlayLevelNoDuck("BountyLanding", 0.6f);
		}
	}

	private void StartTurn(int inX)
	{
		this.SetAnim("turn", false);
		this.playStatus = "turn";
		this.time = 0;
		this.toX = (float)Mathf.Clamp(inX, this.leftX, this.rightX);
	}

	/// <summary>
	/// x eases toward toX through LimitSmoothTo, capped at maxSpeed. At 31 the facing flips with
	/// slide dust and speed is zeroed, and from 38 the next action is picked.
	/// </summary>
	private void DoTurn()
	{
		this.x = this.os.LimitSmoothTo(this.maxSpeed, this.x, this.toX, 10f, 0.2f);
		if (this.time == 31)
		{
			this.os.AddSlideEffect((int)this.x + this.dir * 6, (int)this.y, -this.dir, true, true);
			this.speedX = 0f;
			this.SetDir(-this.dir, false);
		}
		if (this.time >= 38)
		{
			this.time = 0;
			if (!this.CheckAction())
			{
				this.StartRun();
			}
		}
	}

	/// <summary>
	/// Runs the base area test with fixed values and starts the attack when it passes.
	/// </summary>
	private bool CheckCloseAttack()
	{
		if (this.CheckCloseAttack(60, 30, -15, 0))
		{
			this.StartCloseAttack();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each melee raises rangedDistance by 1 up to 10 (9 becomes 10, 10 stays 10) and swaps between
	/// attack1 and attack2.
	/// </summary>
	private void StartCloseAttack()
	{
		this.rangedDistance += 1f;
		if (this.rangedDistance > 10f)
		{
			this.rangedDistance = 10f;
		}
		this.attackNr = this.attackNr % 2 + 1;
		this.SetAnim("attack" + this.attackNr, false);
		this.playStatus = "attack";
		this.time = 0;
	}

	private void DoCloseAttack()
	{
		if (this.time == 1)
		{
			// Faces the player on the attack's first frame.
			this.LookAtPlayer();
		}
		// The attack line plays only if nothing else is being voiced.
		if (this.time == 30 && !this.voice.IsPlaying())
		{
			this.PlayVoice("Attack" + this.attackNr + this.enemyVersion, false, true, null);
		}
		// The strike lands on frame 38. It throws five chain debris pieces 40 px ahead and plays
		// the whip sound. A narrower area test shifted 20 px forward sends a kick at the targeted
		// player with dir * 2 and -2, and a killcrate hit 10 px ahead targets non-player objects.
		if (this.time == 38)
		{
			for (int i = 0; i < 5; i++)
			{
				float num = UnityEngine.Random.Range(-3f, 3f);
				this.os.flyingObjects.StartDebris(12, this.x + (float)this.dir * 40f + num * 2f, this.y + UnityEngine.Random.Range(-2f, 2f) - 10f, num, UnityEngine.Random.Range(-2.5f, 0.5f), 10, i * 2, 80);
			}
			this.snd.PlayLevelNoDuck("ChainWhip" + this.attackNr, 1f);
			if (this.CheckCloseAttack(50, 30, -15, 20 * this.dir))
			{
				this.os.DoBeHurt(new Hurt.Melee("kick", this.player.locX, this.player.locY - 20f, (float)this.dir * 2f, -2f, null, false));
			}
			this.os.DoBeHurt(this.x + (float)(this.dir * 10), this.y - 10f, "killcrate", Hurt.Source.hostile, Hurt.Target.nonPlayers, false, null);
		}
		if (this.time > 38)
		{
			// Slides forward (60 - time) / 10 px per frame, clamped to the platform. That is 2.1
			// px at 39, falling to 0 at 60, about 23 px in total.
			this.x = Mathf.Clamp(this.x + (float)(this.dir * (60 - this.time)) / 10f, (float)this.leftX, (float)this.rightX);
		}
		// From frame 61 the next action, or idle, follows.
		if (this.time > 60 && !this.CheckAction())
		{
			this.StartIdle();
		}
	}

	/// <summary>
	/// After an attack animation, sets the animation for the listed playStatus values; other
	/// statuses keep the current one.
	/// </summary>
	protected override void ReturnFromAttackAnim()
	{
		if (this.playStatus == "rush")
		{
			this.SetAnim("idle", false);
		}
		if (this.playStatus == "jump")
		{
			this.SetAnim("jump", false);
		}
		if (this.playStatus == "smalljump")
		{
			this.SetAnim("jump", false);
		}
	}

	private void StartRangedAttack()
	{
		// Each throw lowers rangedDistance by 1, floored at 0.
		this.rangedDistance -= 1f;
		if (this.rangedDistance < 0f)
		{
			this.rangedDistance = 0f;
		}
		this.SetAnim("throw", false);
		this.playStatus = "ranged";
		this.time = 0;
	}

	private void DoRangedAttack()
	{
		// The knife leaves on frame 60 in the facing direction, 29 px ahead and 20 px above y.
		if (this.time == 60)
		{
			this.snd.PlayLevelNoDuck("KnifeThrow", 1f);
			this.knives[this.knifeIndex].SetActive(true);
			this.knives[this.knifeIndex].SetDir(this.dir, false);
			this.knives[this.knifeIndex].SetPos(this.x + (float)(this.dir * 29), this.y - 20f);
			this.knifeIndex = (this.knifeIndex + 1) % 4;
		}
		// At 71 the next action, or idle, follows.
		if (this.time == 71 && !this.CheckAction())
		{
			this.StartIdle();
		}
	}

	/// <summary>
	/// Keeps platformNr and the leftX/rightX bounds in step.
	/// </summary>
	private void SetPlatformNr(int inNr)
	{
		this.platformNr = inNr;
		this.leftX = this.leftXArray[this.platformNr];
		this.rightX = this.rightXArray[this.platformNr];
	}

	/// <summary>
	/// Kills each owned sprite behind a null guard, so objects made only at checkpoint start are
	/// skipped when absent. window2 is released together with window1.
	/// </summary>
	public override void Kill()
	{
		base.Kill();
		if (this.knives != null)
		{
			for (int i = 0; i < this.knives.Length; i++)
			{
				this.knives[i].Kill();
			}
			this.knives = null;
		}
		if (this.window1 != null)
		{
			this.window1.Kill();
			this.window2.Kill();
			this.window1 = null;
			this.window2 = null;
		}
		if (this.police1 != null)
		{
			this.police1.Kill();
			this.police1 = null;
		}
		if (this.police2 != null)
		{
			this.police2.Kill();
			this.police2 = null;
		}
		if (this.police3 != null)
		{
			this.police3.Kill();
			this.police3 = null;
		}
		if (this.dude != null)
		{
			this.dude.Kill();
			this.dude = null;
			this.dudeFrames = null;
		}
		if (this.deadPolice1 != null)
		{
			this.deadPolice1.Kill();
			this.deadPolice1 = null;
		}
		if (this.deadPolice2 != null)
		{
			this.deadPolice2.Kill();
			this.deadPolice2 = null;
		}
		if (this.deadPolice3 != null)
		{
			this.deadPolice3.Kill();
			this.deadPolice3 = null;
		}
		if (this.brokenWindow2 != null)
		{
			this.brokenWindow2.Kill();
			this.brokenWindow2 = null;
		}
		if (this.door != null)
		{
			this.door.Kill();
			this.door = null;
			this.doorFrames = null;
		}
	}

	private void PlayChainSound()
	{
		// Rattles when the animation is on frame 23 or 3 at animTime 5. It alternates the two
		// clips, starting with ChainIdle2 since chainVer starts at 1, panned by the offset from
		// the players' centre.
		if ((this.animFrameNr == 23 || this.animFrameNr == 3) && this.animTime == 5)
		{
			this.chainVer++;
			if (this.chainVer > 2)
			{
				this.chainVer = 1;
			}
			this.snd.PlayLevelGameSound("ChainIdle" + this.chainVer, this.x - this.os.GetPlayerCenterX(), 1f);
		}
	}

	/// <summary>
	/// Jumps to the after-cutscene look: police hidden, boss and broken wall shown, and the window
	/// animation removed.
	/// </summary>
	protected override void SkipIntro()
	{
		base.SkipIntro();
		this.police1.InactivateObject();
		this.police2.InactivateObject();
		this.police3.InactivateObject();
		this.enemy.SetActive(true);
		this.window1.SetActive(true);
		this.window2.InactivateObject();
	}

	/// <summary>
	/// Handles the boss's own intro steps. It hands every other introStatus to the base intro,
	/// including fadeOut outside frame 120 and the startBountyMusic step set by DoWallCrash.
	/// </summary>
	protected override void DoIntro()
	{
		this.PlayChainSound();
		// The police are ticked in every intro step, base ones included.
		this.DoPolice();
		if (this.introStatus == "fadeOut" && this.time == 120)
		{
			this.StartAngelIntro();
		}
		else if (this.introStatus == "waitWindowCrash")
		{
			this.DoWaitWindowCrash();
		}
		else if (this.introStatus == "windowCrash")
		{
			this.DoWindowCrash();
		}
		else if (this.introStatus == "wallCrash")
		{
			this.DoWallCrash();
		}
		else
		{
			if (this.introStatus == "fadeOut" && this.time == 1)
			{
				this.snd.PlayLevelGameSound("BarBrawl", 0f, 1f);
			}
			base.DoIntro();
			return;
		}
		if (this.animate)
		{
			this.UpdateAnim();
		}
		// Only the custom steps poll the skip button here.
		if (this.main.gameData.canSkipCutscenes && this.os.hud.skipButton.FrameEvent(false))
		{
			this.SkipIntro();
		}
		this.DoIntroMoveCam();
	}

	/// <summary>
	/// Prepares the cutscene. The three police get distinct poses facing right and the boss is
	/// hidden. The camera eases over 50 frames toward x 7960, clamped to the level's right edge,
	/// and y 240. Three tiles at x 7552 get material 2, and paused players are placed 10 px either
	/// side of the start point.
	/// </summary>
	protected override void IntroStart()
	{
		base.IntroStart();
		this.police1.ActivateObject();
		this.police1.animNew = "hide";
		this.police1.enemyStatus = "angel";
		this.police1.SetDir(1);
		this.police2.ActivateObject();
		this.police2.animNew = "idlewatch";
		this.police2.enemyStatus = "angel";
		this.police2.SetDir(1);
		this.police3.ActivateObject();
		this.police3.animNew = "aim";
		this.police3.enemyStatus = "angel";
		this.police3.SetDir(1);
		this.enemy.SetActive(false);
		this.easeX.Start((int)this.os.camX, Mathf.Min(7960 * this.myRes - gfx.screenWidth / 2, gfx.levelWidth * this.myRes - gfx.screenWidth), 50, false, false, false);
		this.easeY.Start((int)this.os.camY, 240 - this.os.camHeight / 2, 50, false, false, false);
		this.os.SetTileMaterialFromLoc(7552, 304, 2);
		this.os.SetTileMaterialFromLoc(7552, 320, 2);
		this.os.SetTileMaterialFromLoc(7552, 336, 2);
		if (this.os.playerOnA)
		{
			this.os.player.MovePausedPlayerToPoint(this.playerStartX + 10f, this.playerStartY, this.playerStartDir);
		}
		if (this.os.playerOnB)
		{
			this.os.playerB.MovePausedPlayerToPoint(this.playerStartX - 10f, this.playerStartY, this.playerStartDir);
		}
	}

	private void StartAngelIntro()
	{
		// The camera snaps to 100 level px right of a view centred on the boss and clamped to the
		// level. Vertically it centres the point 48 px above the boss. Both eases start and end on
		// the same value, so they hold it.
		float num = Mathf.Min((int)(this.x * this.myRes - gfx.screenWidth / 2), gfx.levelWidth * this.myRes - gfx.screenWidth) + 100 * this.myRes;
		float num2 = this.y - 48f - this.os.camHeight / 2;
		this.easeX.Start(num, (int)num, 10, false, false, false);
		this.easeY.Start(num2, (int)num2, 10, false, false, false);
		if (this.os.playerOnA)
		{
			this.os.player.gameStatus = "play";
		}
		if (this.os.playerOnB)
		{
			this.os.playerB.gameStatus = "play";
		}
		// Unpauses play, shows the black bars, sets up players and wall, starts a 30-frame
		// FadeOut, and moves on to waitWindowCrash.
		this.os.PauseGame(this, false);
		this.os.camX = num;
		this.os.camY = num2;
		this.main.GetBlackbars().ShowBars();
		this.SetupPlayersAndWall();
		this.main.GetFade().FadeOut(null, 30, 0);
		this.introStatus = "waitWindowCrash";
		this.time = 0;
	}

	private void DoWaitWindowCrash()
	{
		if (this.time == 1)
		{
			// A slow 400-frame pan toward x 7820 starts. It keeps running through DoIntroMoveCam
			// after this step ends.
			this.easeX.Start((int)this.os.camX, Mathf.Min(7820 * this.myRes - gfx.screenWidth / 2, gfx.levelWidth * this.myRes - gfx.screenWidth), 400, false, false, false);
			if (this.os.playerOnA)
			{
				this.os.player.MoveToPoint(this.GetX() + 10f, this.GetY(), this.GetDir());
			}
			if (this.os.playerOnB)
			{
				this.os.playerB.MoveToPoint(this.GetX() - 10f, this.GetY(), this.GetDir());
			}
		}
		// After 60 frames the window crash starts.
		if (this.time == 60)
		{
			this.introStatus = "windowCrash";
			this.time = 0;
		}
	}

	private void DoWindowCrash()
	{
		if (this.time == 1)
		{
			this.window2.ActivateObject();
		}
		// At 23 the glass bursts, the camera bounces, and the bystander is launched at 1.6 px
		// right and 1 up.
		if (this.time == 23)
		{
			this.os.flyingObjects.StartDebrisExplosion(7, 7936f, 8020f, 232f, 287f, 2, 0, true, 0.4f, 1f);
			this.os.flyingObjects.StartDebrisExplosion(8, 7936f, 8020f, 234f, 287f, 6, 0, true, 0.4f, 1f);
			this.os.BounceCam(4f, 10f);
		}
		if (this.time == 23)
		{
			this.dude.SetActive(true);
			this.dude.speedX = 1.6f;
			this.dude.speedY = -1f;
			this.dude.status = "air";
		}
		if (this.time == 32)
		{
			this.dude.SetSprite(this.dudeFrames[1]);
		}
		if (this.time == 42)
		{
			this.dude.SetSprite(this.dudeFrames[2]);
		}
		// The bystander falls with 0.1 px gravity per frame. From 265 it reaches 294 about 36
		// frames after launch, near x 8038. It then slides with speed dropping 0.1 per frame for
		// roughly 12 px more, stopping near the 8050 used by StartFromCheckpoint, where blood is
		// added.
		if (this.time > 23)
		{
			if (this.dude.status == "air")
			{
				this.dude.speedY += 0.1f;
				this.dude.y += this.dude.speedY;
				this.dude.x += this.dude.speedX;
				if (this.dude.y >= 294f)
				{
					this.dude.y = 294f;
					this.dude.status = "ground";
					this.dude.SetSprite(this.dudeFrames[3]);
					this.os.AddLandEffect((int)this.dude.x - 12, 288, 1, true, true);
					this.os.AddLandEffect((int)this.dude.x, 288, 1, true, true);
					this.os.AddLandEffect((int)this.dude.x + 12, 288, 1, true, true);
				}
				this.dude.UpdatePos();
			}
			else if (this.dude.status == "ground")
			{
				if (this.dude.speedX > 0f)
				{
					this.dude.speedX -= 0.1f;
					this.dude.x += this.dude.speedX;
					this.dude.UpdatePos();
				}
				else
				{
					this.dude.status = "done";
					this.os.StartGroundBlood(this.dude.x, 288f);
				}
			}
		}
		// The door bursts at 120 with debris and blood.
		if (this.time == 120)
		{
			this.door.SetActive(true);
			this.os.flyingObjects.StartDebrisExplosion(10, 7890f, 7907f, 244f, 261f, 0, 0, true, 0.3f, 1f);
			this.os.StartBlood(7898f, 252f, 1, 100, 1000, false);
		}
		// Door frames 1, 2, 3, 4, 5 and 4 show at 126, 133, 142, 151, 160 and 169.
		if (this.time > 120)
		{
			if (this.time != 126)
			{
				if (this.time != 133)
				{
					if (this.time != 142)
					{
						if (this.time != 151)
						{
							if (this.time != 160)
							{
								if (this.time == 169)
								{
									this.door.SetSprite(this.doorFrames[4]);
								}
							}
							else
							{
								this.door.SetSprite(this.doorFrames[5]);
							}
						}
						else
						{
							this.door.SetSprite(this.doorFrames[4]);
						}
					}
					else
					{
						this.door.SetSprite(this.doorFrames[3]);
					}
				}
				else
				{
					this.door.SetSprite(this.doorFrames[2]);
				}
			}
			else
			{
				this.door.SetSprite(this.doorFrames[1]);
			}
		}
		if (this.time == 240)
		{
			this.introStatus = "wallCrash";
			this.time = 0;
		}
		// window2's animation is advanced by hand on every frame of this step.
		if (this.window2 != null)
		{
			this.window2.DoFrameEvent();
		}
	}

	private void DoWallCrash()
	{
		// At frame 1 the wall explodes, the police are blown away and the boss appears facing
		// right. The banner, name, health bar and the strike on police2 follow at fixed frames.
		if (this.time == 1)
		{
			this.window1.SetActive(true);
			this.os.StartBigExplosion(7818f, 260f, 2, 0f, 0f, "Effects", true, 0, 0, 1f, true);
			this.os.flyingObjects.StartDebrisExplosion(3, 7778f, 7855f, 232f, 287f, 1, 0, true, 1f, 1f);
			this.os.flyingObjects.StartDebrisExplosion(2, 7778f, 7855f, 232f, 287f, 4, 0, true, 1f, 1f);
			this.os.flyingObjects.StartDebrisExplosion(8, 7778f, 7855f, 232f, 287f, 2, 0, true, 1f, 1f);
			this.os.BounceCam(5f, 16f);
			this.police1.StartEnemyDying(-2f, -3f, "bomb", true);
			this.police2.StartEnemyDying(-0.9f, -2f, "bomb", true);
			this.police3.StartEnemyDying(3f, -4f, "bomb", true);
			// police2 stays in the scene: armour here, its angel status restored at 28, and
			// landing dust at 33, 37 and 42.
			this.police2.AddArmor();
			this.SetAnim("start1", false);
			this.SetDir(1, false);
			this.enemy.SetActive(true);
		}
		else if (this.time == 15)
		{
			this.IntroStartBountyFound(this.main.gameData.GetAreaNr() + 1);
		}
		else if (this.time == 28)
		{
			this.police2.enemyStatus = "angel";
		}
		else if (this.time == 33)
		{
			this.os.AddLandEffect((int)this.police2.x, 288, 1, true, true);
		}
		else if (this.time == 37)
		{
			this.os.AddLandEffect((int)this.police2.x - 15, 288, 1, true, true);
		}
		else if (this.time == 42)
		{
			this.os.AddLandEffect((int)this.police2.x + 15, 288, 1, true, true);
		}
		if (this.time == 60)
		{
			this.os.showMessage.Show("BountyFound", 0);
			this.animate = true;
		}
		if (this.time == 120)
		{
			this.SetAnim("start2", false);
			this.bountyName.StartMessage();
		}
		if (this.time == 130)
		{
			this.police2.animNew = "angelpolice";
			this.snd.PlayLevelGameSound("CopScream", 0f, 1f);
		}
		if (this.time == 180)
		{
			this.enemyHealthbar.Show(0f, this.x, this.y - (float)this.healthbarY, false);
			this.enemyHealthbar.SetAlpha(0f);
		}
		if (this.time == 190)
		{
			this.enemy.SetDir(-1, false);
		}
		// The health bar fades in over frames 181 to 190, with alpha 0.1 to 1.0.
		if (this.time > 180 && this.time < 191)
		{
			this.enemyHealthbar.SetAlpha((float)(this.time - 180) / 10f);
		}
		if (this.time == 191)
		{
			this.StartHealthBoostSound();
		}
		// The bar then fills in 20 steps every 4 frames from 194 to 270, where (time - 190) / 80
		// gives 0.05 up to 1.0.
		if (this.time > 190 && this.time < 271 && (this.time - 190) % 4 == 0)
		{
			this.enemyHealthbar.SetPart((float)(this.time - 190) / 80f, 25, true);
		}
		if (this.time == 260)
		{
			this.SetAnim("attack1", false);
		}
		if (this.time == 297)
		{
			this.police2.animNew = "killBack";
		}
		// The attack1 started at 260 reaches police2 here. It is knocked back dying with blood and
		// a small camera bounce, and a blood trail follows it on odd frames.
		if (this.time == 298)
		{
			this.police2.hitGround = false;
			this.police2.StartEnemyDying(-3f, -5f, "bomb", true);
			this.police2.animNew = "killBack";
			this.os.StartBlood(this.police2.x, this.police2.y - 15f, -1, 1000, 1000, false);
			this.os.StartBlood(this.police2.x, this.police2.y - 10f, -1, 1000, 1000, false);
			this.os.StartBlood(this.police2.x, this.police2.y - 5f, -1, 1000, 1000, false);
			this.os.BounceCam(2f, 6f);
		}
		if (this.time > 298 && this.time % 2 == 1)
		{
			this.os.effects.AddEffect("bloodtrail", 4, this.police2.x, this.police2.y - 7f + UnityEngine.Random.Range(0f, 6f), 0f, 0f, 1, null, "Effects", 9900, 0, null, 0, 1f, 1f);
		}
		if (this.time == 300)
		{
			this.SetAnim("idle", false);
		}
		// Hands over to the base startBountyMusic step, with time set back to 309 and
		// extraIntroTime at -40.
		if (this.time == 330)
		{
			this.introStatus = "startBountyMusic";
			this.time = 309;
			this.extraIntroTime = -40;
		}
		this.bountyName.FrameEvent();
		this.enemyHealthbar.BossFrameEvent();
	}

	protected override void CoverChange()
	{
		base.CoverChange();
		// In cover the sprite moves to Enemies2 at order -10. Otherwise it returns to Enemies1 at
		// 120, as set in the constructor.
		if (this.InCover)
		{
			this.enemy.SetLayer("Enemies2");
			this.enemy.SetSortingOrder(-10);
		}
		else
		{
			this.enemy.SetLayer("Enemies1");
			this.enemy.SetSortingOrder(120);
		}
	}

	private void DoPolice()
	{
		if (this.police1 != null)
		{
			this.police1.DoFrameEvent();
		}
		if (this.police2 != null)
		{
			this.police2.DoFrameEvent();
		}
		if (this.police3 != null)
		{
			this.police3.DoFrameEvent();
		}
	}

	/// <summary>
	/// The camera is the eased target plus the bounce offsets started by BounceCam.
	/// </summary>
	private void DoIntroMoveCam()
	{
		this.os.camX = this.easeX.FrameEvent() + this.os.camBoingX.FrameEvent();
		this.os.camY = this.easeY.FrameEvent() + this.os.camBoingY.FrameEvent();
	}
}
