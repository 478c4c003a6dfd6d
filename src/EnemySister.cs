/*
 * Drives one of the two sister bosses as a per-tick state machine keyed on the playStatus string.
 * DoPlay dispatches to a Do* handler, and each handler counts the shared time field to stage
 * moves, hit checks, sounds and the next state. The sister follows a route of nine numbered
 * positions that the owning EnemySisters describes: SetNextPos advances posNr, reads that
 * position's type and target, and starts the state that gets there. DoRun breaks off into slices,
 * jump attacks or dashes when a player comes near. StartPlay or StartPlayWait leaves the intro,
 * StartRage switches to faster rage behaviour, and the dying path hands the last sister's death to
 * a paused camera-and-victory sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemySister : EnemyBase
{
	/// <summary>
	/// inVer selects the voice folder, the run speed and the starting route. The name passed to
	/// SetEnemyVars is "Sister" followed by that number, e.g. "Sister2".
	/// </summary>
	public EnemySister(Main inMain, int inVer, int inX, int inY, EnemySisters inEnemySisters)
	{
		this.enemySisters = inEnemySisters;
		this.version = inVer;
		// leftWallX is copied once here. Every arena x used later, such as slice end points,
		// big-jump landings and player range boxes, is an offset from it.
		this.leftWallX = this.enemySisters.leftWallX;
		this.voiceAddress = "Audio/Voices/EnemySisters/Sister1/";
		if (this.version == 2)
		{
			this.voiceAddress = "Audio/Voices/EnemySisters/Sister2/";
		}
		base.SetEnemyVars(inMain, inX, inY, 0, 0, 0, false, 0, 0, 0, 0, 0, 0, 0, null, null, 0, null, false, false, null, 0, "Sister" + this.version);
		base.SetHitSize(20, 20, 45, 0, true);
		this.emoticon = new Emoticon(this.main, this.os.hud.GetPortrait("Sisters"), 2);
		// Emoticon offset for each animation frame, keyed by the frame numbers used in the AddAnim
		// tables below. UpdateAnim applies the entry for the frame now shown, so a frame without a
		// key keeps the last offset.
		this.emoPos = new Dictionary<int, Vector2>();
		this.emoPos[0] = new Vector2(2f, -42f);
		this.emoPos[1] = new Vector2(2f, -42f);
		this.emoPos[2] = new Vector2(2f, -42f);
		this.emoPos[3] = new Vector2(2f, -42f);
		this.emoPos[4] = new Vector2(2f, -42f);
		this.emoPos[5] = new Vector2(2f, -42f);
		this.emoPos[6] = new Vector2(2f, -42f);
		this.emoPos[7] = new Vector2(2f, -42f);
		this.emoPos[8] = new Vector2(2f, -42f);
		this.emoPos[9] = new Vector2(2f, -42f);
		this.emoPos[10] = new Vector2(-2f, -43f);
		this.emoPos[11] = new Vector2(-11f, -49f);
		this.emoPos[12] = new Vector2(2f, -40f);
		this.emoPos[13] = new Vector2(6f, -49f);
		this.emoPos[14] = new Vector2(13f, -49f);
		this.emoPos[15] = new Vector2(2f, -38f);
		this.emoPos[16] = new Vector2(2f, -46f);
		this.emoPos[17] = new Vector2(0f, -40f);
		this.emoPos[18] = new Vector2(21f, -36f);
		this.emoPos[19] = new Vector2(3f, -48f);
		this.emoPos[20] = new Vector2(3f, -48f);
		this.emoPos[21] = new Vector2(3f, -48f);
		this.emoPos[22] = new Vector2(3f, -48f);
		this.emoPos[23] = new Vector2(3f, -42f);
		this.emoPos[24] = new Vector2(10f, -23f);
		this.emoPos[25] = new Vector2(11f, -31f);
		this.emoPos[26] = new Vector2(-7f, -39f);
		this.emoPos[27] = new Vector2(2f, -32f);
		this.emoPos[28] = new Vector2(2f, -32f);
		this.emoPos[29] = new Vector2(2f, -32f);
		this.emoPos[30] = new Vector2(-2f, -42f);
		this.emoPos[31] = new Vector2(4f, -42f);
		this.emoPos[32] = new Vector2(8f, -34f);
		this.emoPos[33] = new Vector2(16f, -31f);
		// Frames 34 to 36 use offsets of -1000 on both axes, far outside the range of every other
		// entry.
		this.emoPos[34] = new Vector2(-1000f, -1000f);
		this.emoPos[35] = new Vector2(-1000f, -1000f);
		this.emoPos[36] = new Vector2(-1000f, -1000f);
		this.emoPos[37] = new Vector2(2f, -42f);
		this.emoPos[38] = new Vector2(-7f, -43f);
		this.emoPos[39] = new Vector2(-13f, -32f);
		this.emoPos[40] = new Vector2(-18f, -11f);
		// Each table alternates a frame number, which is a key of emoPos, with a second value for
		// that frame. Tables ending in 1000 put that large value on their last frame.
		this.AddAnim("intro", new int[]
		{
			6,
			12,
			7,
			12,
			8,
			12,
			7,
			12,
			6,
			12,
			7,
			12,
			8,
			12,
			9,
			12,
			10,
			10,
			11,
			60,
			10,
			10,
			9,
			12
		});
		this.AddAnim("idle", new int[]
		{
			6,
			12,
			7,
			12,
			8,
			12,
			7,
			12
		});
		this.AddAnim("run", new int[]
		{
			0,
			4,
			1,
			4,
			2,
			4,
			3,
			4,
			4,
			4,
			5,
			4
		});
		this.AddAnim("dash01enter", new int[]
		{
			12,
			6,
			13,
			5,
			34,
			1000
		});
		this.AddAnim("dash01exit", new int[]
		{
			14,
			4,
			13,
			4,
			15,
			6,
			16,
			1000
		});
		this.AddAnim("dash02enter", new int[]
		{
			12,
			8,
			15,
			6,
			16,
			6,
			35,
			1000
		});
		this.AddAnim("dash02exit", new int[]
		{
			16,
			6,
			24,
			6,
			25,
			1000
		});
		this.AddAnim("jumpattack", new int[]
		{
			19,
			12,
			20,
			12,
			21,
			4,
			22,
			4,
			23,
			4,
			25,
			1000
		});
		this.AddAnim("walljump", new int[]
		{
			18,
			1000
		});
		this.AddAnim("hidden", new int[]
		{
			27,
			10,
			28,
			10,
			29,
			10,
			28,
			10
		});
		this.AddAnim("fall", new int[]
		{
			15,
			4,
			16,
			1000
		});
		this.AddAnim("jump", new int[]
		{
			14,
			9,
			13,
			9,
			15,
			9,
			16,
			1000
		});
		this.AddAnim("landing", new int[]
		{
			25,
			1000
		});
		this.AddAnim("turn", new int[]
		{
			26,
			1000
		});
		this.AddAnim("slice", new int[]
		{
			30,
			20,
			31,
			3,
			32,
			3,
			36,
			1000
		});
		this.AddAnim("endslice", new int[]
		{
			33,
			1000
		});
		this.AddAnim("dying", new int[]
		{
			37,
			125,
			38,
			10,
			39,
			10,
			40,
			1000
		});
		this.AddAnim("quickdying", new int[]
		{
			37,
			6,
			38,
			8,
			39,
			10,
			40,
			1000
		});
		this.AddAnim("dashup", new int[]
		{
			12,
			6,
			13,
			6,
			34,
			4,
			14,
			6,
			13,
			6,
			15,
			6,
			16,
			6,
			25,
			1000
		});
		this.AddAnim("quickslice", new int[]
		{
			30,
			10,
			31,
			4,
			32,
			4,
			33,
			1000
		});
		this.AddAnim("bigjumpattack", new int[]
		{
			14,
			4,
			13,
			4,
			19,
			6,
			20,
			1000
		});
		this.AddAnim("hitbig", new int[]
		{
			21,
			4,
			23,
			4,
			24,
			4,
			25,
			1000
		});
		// The states share these three easings. easeX and easeY carry the body along a path, and
		// jumpEase adds a vertical arc on top; in the fall state jumpEase holds the absolute y
		// instead.
		this.jumpEase = new Easing(0f);
		this.easeX = new Easing(0f);
		this.easeY = new Easing(0f);
		// Version 1 runs at 3 and any other version at 3.5, and StartRage later raises either to
		// 4.5. DoRun adds 0.2 per tick while below this value, so the top speed can pass it by
		// less than 0.2.
		this.runSpeed = ((this.version != 1) ? 3.5f : 3f);
		// Registers voice clips under keys built from the version. For example, version 2 gets the
		// key "Sister2Rage3", loaded from Rage3 in the Sister2 folder.
		for (int i = 1; i <= 5; i++)
		{
			this.snd.AddLevelClip("Sister" + this.version + "Comment" + i, this.voiceAddress + "Comment" + i);
		}
		for (int j = 1; j <= 7; j++)
		{
			this.snd.AddLevelClip("Sister" + this.version + "Rage" + j, this.voiceAddress + "Rage" + j);
		}
		for (int k = 1; k <= 5; k++)
		{
			this.snd.AddLevelClip("Sister" + this.version + "Attack" + k, this.voiceAddress + "Attack" + k);
		}
		for (int l = 1; l <= 5; l++)
		{
			this.snd.AddLevelClip("Sister" + this.version + "Hurt" + l, this.voiceAddress + "Hurt" + l);
		}
		this.healthBarOffset = -10030;
		this.killValue = 0;
		// Starts facing left in the intro animation. DoPlay has no branch for "intro", so the
		// sister stays there until StartPlay or StartPlayWait sets a handled state.
		this.SetDir(-1, true);
		this.SetAnimPlayStatus("intro", "intro", false);
	}

	/// <summary>
	/// After the base advances the animation, this moves the emoticon to the offset stored for the
	/// frame now shown. emoX and emoY keep that offset so ShowScorePopup can place popups at the
	/// same spot.
	/// </summary>
	public override void UpdateAnim()
	{
		base.UpdateAnim();
		if (this.emoPos.ContainsKey(this.animFrameNr))
		{
			this.emoX = this.emoPos[this.animFrameNr].x;
			this.emoY = this.emoPos[this.animFrameNr].y;
			this.emoticon.SetPos(this.emoX, this.emoY);
		}
	}

	/// <summary>
	/// The emoticon is a separate object, so it is killed before the base removes the sister.
	/// </summary>
	public override void Kill()
	{
		if (this.emoticon != null)
		{
			this.emoticon.Kill();
		}
		base.Kill();
	}

	public override void ActivateObject()
	{
		base.ActivateObject();
	}

	public override void InactivateObject()
	{
		base.InactivateObject();
	}

	/// <summary>
	/// Counts hurtTime down, then runs the handler for the current playStatus. A status without a
	/// branch, such as intro, does nothing this tick.
	/// </summary>
	protected override void DoPlay()
	{
		// A non-bullet hit sets hurtTime to 60 and each call lowers it by one. DoRun's test for 50
		// therefore matches ten decrements after such a hit.
		if (this.hurtTime > 0)
		{
			this.hurtTime--;
		}
		if (this.playStatus == "run")
		{
			this.DoRun();
		}
		else if (this.playStatus == "jumpdown")
		{
			this.DoJumpDown();
		}
		else if (this.playStatus == "falldown")
		{
			this.DoFallDown();
		}
		else if (this.playStatus == "quickturn")
		{
			this.DoQuickTurn();
		}
		else if (this.playStatus == "bigjumpattack")
		{
			this.DoBigJumpAttack();
		}
		else if (this.playStatus == "dashup")
		{
			this.DoDashUp();
		}
		else if (this.playStatus == "dashdown")
		{
			this.DoDashDown();
		}
		else if (this.playStatus == "turn")
		{
			this.DoTurn();
		}
		else if (this.playStatus == "jumptowall")
		{
			this.DoJumpToWall();
		}
		else if (this.playStatus == "jumptoroof")
		{
			this.DoJumpToRoof();
		}
		else if (this.playStatus == "roofwait")
		{
			this.DoRoofWait();
		}
		else if (this.playStatus == "fall")
		{
			this.DoFall();
		}
		else if (this.playStatus == "slice")
		{
			this.DoSlice();
		}
		else if (this.playStatus == "jumpattack")
		{
			this.DoJumpAttack();
		}
		else if (this.playStatus == "quickslice")
		{
			this.DoQuickSlice();
		}
		else if (this.playStatus == "enemyrage")
		{
			this.DoEnemyRage();
		}
		else if (this.playStatus == "waitplay")
		{
			this.DoWaitPlay();
		}
	}

	/// <summary>
	/// Delays the start by storing a negative time. With inTime 90 the sister waits in waitplay
	/// until time has climbed from -90 to 0, and then DoWaitPlay calls StartPlay.
	/// </summary>
	public void StartPlayWait(int inTime)
	{
		this.playStatus = "waitplay";
		this.time = -inTime;
	}

	private void DoWaitPlay()
	{
		if (this.time >= 0)
		{
			this.StartPlay();
		}
	}

	/// <summary>
	/// Version 1 faces left on round 0, and the other version faces right on round 1. Both head for
	/// position 1. roundNr is passed to GetPosNrX, so the two sisters can be given different x
	/// targets for the same position number.
	/// </summary>
	public void StartPlay()
	{
		if (this.version == 1)
		{
			this.SetDir(-1, true);
			this.posNr = 1;
			this.posType = 1;
			this.roundNr = 0;
		}
		else
		{
			this.SetDir(1, true);
			this.posNr = 1;
			this.posType = 1;
			this.roundNr = 1;
		}
		this.toX = (float)this.enemySisters.GetPosNrX(this.posNr, this.roundNr);
		this.toY = (float)this.enemySisters.GetPosNrY(this.posNr);
		this.time = 0;
		this.speedX = 0f;
		this.speedY = 0f;
		this.SetAnimPlayStatus("run", null, false);
	}

	/// <summary>
	/// Checks for shots in a box 100 px wide centred on x - xOffset, reaching from the collider's
	/// hitTop above to its hitBottom below. The result is kept in hurtArray, which DoRun treats as
	/// "shot this tick" when it is non-null. The base check runs afterwards.
	/// </summary>
	protected override bool CheckShot()
	{
		this.hurtArray = this.os.CheckGotShot(1, this.x - this.xOffset - 50f, this.x - this.xOffset + 50f, this.y - this.yOffset - this.bulletCollider.hitTop, this.y - this.yOffset + this.bulletCollider.hitBottom, false, 0, false);
		return base.CheckShot();
	}

	/// <summary>
	/// Only non-bullet damage starts the 60-tick hurtTime, which blocks most attacks until it
	/// reaches 0. Every hurt, bullets included, plays a hurt voice through EnemySisters.
	/// </summary>
	protected override void ReactFromHurt(string inVer, int inVal, int inDir = 0)
	{
		if (inVer != "bullet")
		{
			this.hurtTime = 60;
		}
		this.enemySisters.HurtSound(this.version, this.x);
	}

	/// <summary>
	/// Runs toward toX and checks, in this order: escape with a dash, long slice, quickslice, big
	/// jump attack, jump attack, and finally arrival at the target, which moves on to the next
	/// position. Each branch returns, so at most one transition happens per tick.
	/// </summary>
	private void DoRun()
	{
		// Plays a footstep every 20 ticks (time 1, 21, 41 and so on), panned by the offset from
		// the player centre. A single comment voice plays at tick 20.
		if (this.time % 20 == 1)
		{
			this.snd.PlayEnemyStep(this.x - (float)this.os.GetPlayerCenterX(), this.y - (float)this.os.GetPlayerCenterY(), false);
		}
		if (this.time == 20)
		{
			this.enemySisters.SayComment(this.version, this.x, false);
		}
		if (this.speedX < this.runSpeed)
		{
			this.speedX += 0.2f;
		}
		this.SetPos(this.x + this.speedX * (float)this.dir, this.y);
		// Escape case: the player is behind her, and she was either shot this tick or took a
		// non-bullet hit ten ticks ago. If more than 100 px remain to toX, she dashes up a level
		// when low (y above 370, since y grows downward) or down a level otherwise.
		if ((this.dir == 1 && this.player.locX < this.x) || (this.dir == -1 && this.player.locX > this.x))
		{
			if (this.hurtArray != null || this.hurtTime == 50)
			{
				if (Mathf.Abs(this.toX - this.x) > 100f)
				{
					if (this.y > 370f)
					{
						this.playStatus = "dashup";
						this.time = 0;
						this.snd.PlayLevelGameSound("JumpFast", this.x - (float)this.os.GetPlayerCenterX(), 1f);
					}
					else
					{
						this.playStatus = "dashdown";
						this.time = 0;
						this.snd.PlayLevelGameSound("JumpFast", this.x - (float)this.os.GetPlayerCenterX(), 1f);
					}
					return;
				}
			}
		}
		// num is the vertical and num2 the horizontal distance to the player. Both attacks below
		// need the player on the same level (within 50 px), hurtTime at 0, and time past 2, so a
		// fresh run does not strike on its first ticks.
		float num = this.player.locY - this.y;
		float num2 = this.player.locX - this.x;
		if (this.hurtTime == 0 && Mathf.Abs(num) < 50f && this.time > 2)
		{
			// The long slice needs more than 210 px left to toX and the player 20 to 180 px ahead,
			// for example facing right with the player 100 px to the right. DoSlice then dashes to
			// a fixed point set from leftWallX.
			if (Mathf.Abs(this.toX - this.x) > 210f && Mathf.Abs(num2) < 180f)
			{
				if ((this.dir == 1 && num2 > 20f) || (this.dir == -1 && num2 < -20f))
				{
					this.SetAnimPlayStatus("slice", null, false);
					return;
				}
			}
			// Quickslice for a player less than 50 px ahead. slices limits chained quickslices to
			// three per route leg, since only SetNextPos resets it.
			if (this.slices < 3 && Mathf.Abs(num2) < 50f)
			{
				if ((this.dir == -1 && this.player.locX < this.x) || (this.dir == 1 && this.player.locX > this.x))
				{
					if (this.player.InPlay(true, true))
					{
						this.SetAnimPlayStatus("quickslice", null, false);
						return;
					}
				}
			}
		}
		// Big jump attacks from positions 5 and 7, once the run is past 40 ticks. Each test checks
		// that she is still short of a set x and that a player (either one, via AnyPlayerAtRange)
		// stands in a box. Example: at position 5, round 0, x below leftWallX + 330, and a player
		// at leftWallX + 400 with y 200, she jumps to leftWallX + 410 at her own height.
		if (this.time > 40 && this.posNr == 5)
		{
			if ((this.roundNr == 0 && this.x < (float)(this.leftWallX + 330) && this.AnyPlayerAtRange((float)(this.leftWallX + 370), (float)(this.leftWallX + 480), 100f, 360f)) || (this.roundNr == 1 && this.x > (float)(this.leftWallX + 120) && this.AnyPlayerAtRange((float)(this.leftWallX - 10), (float)(this.leftWallX + 70), 100f, 360f)))
			{
				this.StartBigJumpAttack((float)((this.roundNr != 0) ? 30 : 410), (int)this.y);
				return;
			}
			// This second position-5 case lands 64 px higher than her current y. toY still holds
			// her old y, so DoBigJumpAttack afterwards finds her off that level and falls back
			// down.
			if ((this.roundNr == 0 && this.x < (float)(this.leftWallX + 200) && this.AnyPlayerAtRange((float)(this.leftWallX + 255), (float)(this.leftWallX + 310), 0f, 295f)) || (this.roundNr == 1 && this.x > (float)(this.leftWallX + 250) && this.AnyPlayerAtRange((float)(this.leftWallX + 140), (float)(this.leftWallX + 200), 0f, 295f)))
			{
				this.StartBigJumpAttack((float)((this.roundNr != 0) ? 170 : 280), (int)this.y - 64);
				return;
			}
		}
		// Position 7 swaps the rounds. Round 1 checks the right-hand box and lands at leftWallX +
		// 410; round 0 checks the left-hand box and lands at leftWallX + 30.
		if (this.time > 40 && this.posNr == 7 && ((this.roundNr == 1 && this.x < (float)(this.leftWallX + 330) && this.AnyPlayerAtRange((float)(this.leftWallX + 370), (float)(this.leftWallX + 480), 360f, 500f)) || (this.roundNr == 0 && this.x > (float)(this.leftWallX + 120) && this.AnyPlayerAtRange((float)(this.leftWallX - 10), (float)(this.leftWallX + 70), 360f, 500f))))
		{
			this.StartBigJumpAttack((float)((this.roundNr != 1) ? 30 : 410), (int)this.y);
			return;
		}
		// Jump attack for a player 20 to 80 px ahead who is either level with her, or exactly 64
		// px above or below while below y 288. She eases over 36 ticks to the player's y and 70 px
		// forward, with an 18-tick rise of 30 px that DoJumpAttack later reverses.
		if (this.hurtTime == 0 && Mathf.Abs(this.toX - this.x) > 70f && ((this.dir == 1 && num2 > 20f) || (this.dir == -1 && num2 < -20f)) && Mathf.Abs(num2) < 80f && ((Mathf.Abs(this.y - this.player.locY) == 64f && this.player.locY > 288f) || this.y == this.player.locY))
		{
			this.easeY.Start(this.y, (int)this.player.locY, 36, true, false, false);
			this.easeX.Start(this.x, (float)((int)this.x + 70 * this.dir), 36, true, false, false);
			this.jumpEase.Start(0f, -30f, 18, false, false, true);
			this.SetAnimPlayStatus("jumpattack", null, false);
			return;
		}
		else if (this.dir == 1 && this.x >= this.toX)
		{
			// Reaching or passing toX in the facing direction ends this leg of the route. The
			// check below covers facing left.
			this.SetNextPos();
			return;
		}
		if (this.dir == -1 && this.x <= this.toX)
		{
			this.SetNextPos();
			return;
		}
	}

	/// <summary>
	/// True when an active player A or B is inside the box. Most other checks in this class only
	/// look at this.player.
	/// </summary>
	private bool AnyPlayerAtRange(float inX1, float inX2, float inY1, float inY2)
	{
		return (this.os.playerOnA && this.PlayerAtRange(this.os.player, inX1, inX2, inY1, inY2)) || (this.os.playerOnB && this.PlayerAtRange(this.os.playerB, inX1, inX2, inY1, inY2));
	}

	/// <summary>
	/// Inclusive box test on the player's location: inX1 ≤ x ≤ inX2 and inY1 ≤ y ≤ inY2.
	/// </summary>
	private bool PlayerAtRange(Player p, float inX1, float inX2, float inY1, float inY2)
	{
		float locX = p.locX;
		float locY = p.locY;
		return locX >= inX1 && locX <= inX2 && locY >= inY1 && locY <= inY2;
	}

	/// <summary>
	/// Position comes from the three easings while time is below 37. The arc turns downward at tick
	/// 18. If she is unhurt, the player can be hit on ticks 25 to 40. At tick 40 she lands and
	/// returns to running.
	/// </summary>
	private void DoJumpAttack()
	{
		if (this.time == 10)
		{
			this.enemySisters.SayAttack(this.version, this.x);
		}
		if (this.time < 37)
		{
			this.SetPos(this.easeX.FrameEvent(), this.easeY.FrameEvent() + this.jumpEase.FrameEvent());
		}
		if (this.time == 18)
		{
			// This is the second half of the arc: 18 ticks from -30 back to 0. Rise and fall
			// together match the 36 ticks of the x and y easings.
			this.jumpEase.Start(-30f, 0f, 18, false, true, false);
			this.snd.PlayLevelGameSound("MonoKatanaSwoosh", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time > 24 && this.time < 41 && this.hurtTime == 0 && this.CheckCloseAttack(40, 30, -15, 20 * this.dir, 0, false) && this.player.InPlay(true, false))
		{
			this.SetPlayerHit();
		}
		if (this.time >= 40)
		{
			this.os.AddLandEffect2((int)this.x, (int)this.y, this.dir, true, true);
			this.snd.PlayLevelGameSound("BountyLanding", this.x - (float)this.os.GetPlayerCenterX(), 1f);
			this.SetAnimPlayStatus("run", null, false);
		}
	}

	/// <summary>
	/// Fall used for position type 7. jumpEase holds the absolute y from her old height to toY over
	/// 30 ticks, while x drifts by speedX = (toX - x) / 30. After landing at tick 30, speedX is
	/// multiplied by 0.8 each tick, so she slides to a stop.
	/// </summary>
	private void DoFall()
	{
		this.SetPos(this.x + this.speedX, this.jumpEase.FrameEvent());
		if (this.time > 30)
		{
			this.speedX *= 0.8f;
		}
		if (this.time == 30)
		{
			this.SetAnim("landing", false);
			this.os.AddLandEffect2((int)this.x, (int)this.y, this.dir, true, true);
			this.snd.PlayLevelGameSound("BountyLanding", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time >= 40)
		{
			if (this.hurtTime == 0 && this.CheckCloseAttack(50, 30, -15, 20 * this.dir, 0, false) && ((this.dir == 1 && this.player.locX > this.x) || (this.dir == -1 && this.player.locX < this.x)) && this.player.InPlay(true, true))
			{
				this.SetAnimPlayStatus("quickslice", null, false);
			}
			else
			{
				this.SetNextPos();
			}
		}
	}

	/// <summary>
	/// Short strike: attack voice at tick 1, dash sound at tick 10, and a single hit check at tick
	/// 16. From tick 29 on, it decides each tick whether to chain, wait or leave.
	/// </summary>
	private void DoQuickSlice()
	{
		if (this.time == 1)
		{
			this.enemySisters.SayAttack(this.version, this.x);
		}
		if (this.time == 16 && this.hurtTime == 0 && this.CheckCloseAttack(50, 30, -15, 20 * this.dir, 0, false) && this.player.InPlay(true, false))
		{
			this.SetPlayerHit();
		}
		if (this.time == 10)
		{
			this.snd.PlayLevelGameSound("Dash", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time > 28)
		{
			float num = Mathf.Abs(this.player.locY - this.y);
			float num2 = this.player.locX - this.x;
			// If the player is still within 50 px ahead and vertically within 50 px, another
			// quickslice follows while slices is under three. If the player is in the air within
			// 90 px, she stays in this state and checks again next tick. Any other case ends with
			// dust and a return to running.
			if (this.slices < 3 && this.hurtTime == 0 && Mathf.Abs(num2) < 50f && ((this.dir == -1 && this.player.locX < this.x) || (this.dir == 1 && this.player.locX > this.x)) && this.player.InPlay(true, true))
			{
				if (num < 50f)
				{
					this.slices++;
					this.SetAnimPlayStatus("quickslice", null, true);
					return;
				}
				if (this.player.status == "air" && num < 90f)
				{
					return;
				}
			}
			this.os.AddLandEffect2((int)this.x, (int)this.y, this.dir, true, true);
			this.SetAnimPlayStatus("run", null, false);
		}
	}

	/// <summary>
	/// At tick 10 easeX is aimed at a fixed point, leftWallX + 380 when facing right or + 70
	/// otherwise, over 20 ticks. Ticks 25 to 45 follow that easing and check for a hit every tick.
	/// She then slides out and moves on at tick 100.
	/// </summary>
	private void DoSlice()
	{
		if (this.time == 10)
		{
			this.enemySisters.SayAttack(this.version, this.x);
			this.easeX.Start(this.x, (float)(this.leftWallX + ((this.dir != 1) ? 70 : 380)), 0x14, false, false, false);
			this.speedX = 2f;
		}
		if (this.time == 25)
		{
			this.snd.PlayLevelGameSound("Dash", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time >= 25 && this.time <= 45)
		{
			this.SetPos(this.easeX.FrameEvent(), this.y);
			if (this.CheckCloseAttack(20, 20, -15, 0, 0, false) && this.player.InPlay(true, false))
			{
				this.SetPlayerHit();
			}
		}
		if (this.time == 45)
		{
			this.SetAnim("endslice", false);
			// Showing the endslice pose also asks EnemySisters to play a player voice line.
			this.enemySisters.TriggerPlayerVoiceline();
		}
		// speedX, set to 2 at tick 10, is multiplied by 0.9 each tick from tick 46, giving about
		// 0.7 after ten ticks.
		if (this.time > 45 && this.time < 100)
		{
			this.speedX *= 0.9f;
			this.SetPos(this.x + this.speedX * (float)this.dir, this.y);
			this.DoSlideSmoke();
		}
		if (this.time >= 100)
		{
			this.SetNextPos();
		}
	}

	/// <summary>
	/// Adds dust while speedX is above 0.1: one puff 4 to 11 px left of x when time % 8 is 0, and
	/// one 4 to 11 px right when it is 3. Starting from 2 and multiplied by 0.9 each tick, speedX
	/// stays above 0.1 for about 28 ticks.
	/// </summary>
	private void DoSlideSmoke()
	{
		if (this.speedX > 0.1f)
		{
			if (this.time % 8 == 0)
			{
				this.os.AddLandEffect((int)this.x - UnityEngine.Random.Range(4, 12), (int)this.y, this.dir, false, true);
			}
			if (this.time % 8 == 3)
			{
				this.os.AddLandEffect((int)this.x + UnityEngine.Random.Range(4, 12), (int)this.y, this.dir, false, true);
			}
		}
	}

	/// <summary>
	/// Every sister attack uses this hit: it strikes this.player in her facing direction, adds the
	/// buzz effect and plays the katana hit sound.
	/// </summary>
	private void SetPlayerHit()
	{
		this.player.SetHit(this.dir, 2f, 2f, 20, false, Hurt.Source.hostile, false);
		this.player.ApplyEffectBzz(30, 0);
		this.snd.PlayLevelGameSound("MonoKatanaHit", this.x - (float)this.os.GetPlayerCenterX(), 1f);
	}

	/// <summary>
	/// Entered from position type 2. It steps through DoDashDown's keyed moves each tick and adds
	/// its own landing check at tick 29.
	/// </summary>
	private void DoJumpDown()
	{
		this.DoDashDown();
		if (this.time == 29)
		{
			this.os.AddLandEffect2((int)this.x, (int)this.y, this.dir, true, true);
			this.snd.PlayLevelGameSound("BountyLanding", this.x - (float)this.os.GetPlayerCenterX(), 1f);
			if (this.hurtTime == 0 && this.CheckCloseAttack(50, 30, -15, 20 * this.dir, 0, false) && ((this.dir == 1 && this.player.locX > this.x) || (this.dir == -1 && this.player.locX < this.x)) && this.player.InPlay(true, true))
			{
				this.SetAnimPlayStatus("quickslice", null, false);
			}
			else
			{
				this.SetNextPos();
			}
		}
	}

	/// <summary>
	/// Drop to a lower level, used for position type 8 and after a big jump. The caller starts a
	/// 15-tick rise of 30 px along with 30-tick x and y easings. At tick 15 the arc turns back
	/// down, so the body lands as the easings end. The landing pose shows at tick 30, and the route
	/// moves on at tick 40.
	/// </summary>
	private void DoFallDown()
	{
		if (this.time == 15)
		{
			this.jumpEase.Start(-30f, 0f, 15, false, true, false);
		}
		this.SetPos(this.easeX.FrameEvent(), this.easeY.FrameEvent() + this.jumpEase.FrameEvent());
		if (this.time == 30)
		{
			this.SetAnim("landing", false);
			this.snd.PlayLevelGameSound("BountyLanding", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time >= 40)
		{
			this.SetNextPos();
		}
	}

	/// <summary>
	/// After six ticks, flips her facing and resumes running from rest.
	/// </summary>
	private void DoQuickTurn()
	{
		if (this.time >= 6)
		{
			this.SetDir(-this.dir, false);
			this.SetAnimPlayStatus("run", null, false);
			this.speedX = 0f;
			this.speedY = 0f;
		}
	}

	/// <summary>
	/// Stores the current y as toY, the level to come back to, and sets toX to leftWallX + inX. x
	/// and y ease to the target over 60 ticks, while jumpEase lifts her 90 px over the first 30.
	/// </summary>
	private void StartBigJumpAttack(float inX, int inY = 0)
	{
		this.toX = (float)this.leftWallX + inX;
		this.toY = this.y;
		this.jumpEase.Start(0f, -90f, 30, false, false, true);
		this.easeX.Start(this.x, (int)this.toX, 60, true, false, false);
		this.easeY.Start(this.y, (float)inY, 60, true, false, false);
		this.SetAnimPlayStatus("bigjumpattack", null, false);
	}

	/// <summary>
	/// Ticks 30 to 60 bring the arc back down. Tick 52 shows the strike pose, tick 54 checks for a
	/// hit 30 px ahead, and tick 60 shakes the camera with dust on both sides. At tick 120 (62 in
	/// rage mode) she either falls back to toY with 60 px of forward travel, if she ended more than
	/// 1 px off it, or moves on.
	/// </summary>
	private void DoBigJumpAttack()
	{
		if (this.time == 30)
		{
			this.jumpEase.Start(-90f, 0f, 30, false, true, false);
		}
		if (this.time == 52)
		{
			this.SetAnim("hitbig", false);
			this.snd.PlayLevelGameSound("MonoKatanaSwoosh", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		if (this.time == 60)
		{
			this.os.BounceCam(3f, 8f);
			this.os.AddLandEffect((int)this.x - UnityEngine.Random.Range(4, 12), (int)this.y, this.dir, true, true);
			this.os.AddLandEffect((int)this.x + UnityEngine.Random.Range(4, 12), (int)this.y, this.dir, true, true);
		}
		this.SetPos(this.easeX.FrameEvent(), this.easeY.FrameEvent() + this.jumpEase.FrameEvent());
		if (this.time == 54 && this.CheckCloseAttack(40, 30, -15, 30 * this.dir, 0, false) && this.player.InPlay(true, false))
		{
			this.SetPlayerHit();
		}
		if (this.time >= ((!this.rageMode) ? 120 : 62))
		{
			if (Mathf.Abs(this.toY - this.y) > 1f)
			{
				this.easeX.Start(this.x, (int)this.x + 60 * this.dir, 30, true, false, false);
				this.easeY.Start(this.y, (int)this.toY, 30, true, false, false);
				this.jumpEase.Start(0f, -30f, 15, false, false, true);
				this.SetAnimPlayStatus("fall", "falldown", false);
			}
			else
			{
				this.SetNextPos();
			}
		}
	}

	/// <summary>
	/// Hand-keyed climb: on fixed ticks she jumps by set offsets and shows a set frame. The offsets
	/// add up to 122 px forward and 64 px up, one level. The last move is at tick 20, and she
	/// returns to running at tick 30.
	/// </summary>
	private void DoDashUp()
	{
		int num = this.time;
		switch (num)
		{
		case 1:
			this.SetAnimFrame(12, 1000);
			break;
		default:
			switch (num)
			{
			case 5:
				this.SetPos(this.x + 18f * (float)this.dir, this.y - 2f);
				this.SetAnimFrame(13, 1000);
				break;
			case 8:
				this.SetPos(this.x + 37f * (float)this.dir, this.y - 19f);
				this.SetAnimFrame(34, 1000);
				break;
			default:
				if (num != 11)
				{
					switch (num)
					{
					case 14:
						this.SetPos(this.x + 16f * (float)this.dir, this.y - 16f);
						this.SetAnimFrame(13, 1000);
						break;
					case 16:
						this.SetPos(this.x + 18f * (float)this.dir, this.y - 15f);
						this.SetAnimFrame(15, 1000);
						break;
					case 18:
						this.SetPos(this.x + 4f * (float)this.dir, this.y + 9f);
						this.SetAnimFrame(16, 1000);
						break;
					case 20:
						this.SetPos(this.x + 17f * (float)this.dir, this.y + 5f);
						this.SetAnimFrame(25, 1000);
						break;
					case 30:
						this.SetAnimPlayStatus("run", null, false);
						break;
					}
				}
				else
				{
					this.SetPos(this.x + 12f * (float)this.dir, this.y - 26f);
					this.SetAnimFrame(14, 1000);
				}
				break;
			}
			break;
		// Ticks 6, 7, 9 and 10, like any tick without a case, change nothing.
		case 6:
		case 7:
		case 9:
		case 10:
			break;
		}
	}

	/// <summary>
	/// Same keyed scheme going down: the offsets on ticks 1, 5, 8 and 11 add up to 82 px forward
	/// and 64 px down. After that, a speedX of 2 is multiplied by 0.8 per tick as a slide. At tick
	/// 26 a close player ahead gets a quickslice; otherwise she runs.
	/// </summary>
	private void DoDashDown()
	{
		int num = this.time;
		switch (num)
		{
		case 1:
			this.SetPos(this.x + 12f * (float)this.dir, this.y + 18f);
			this.SetAnimFrame(17, 1000);
			break;
		default:
			if (num != 5)
			{
				if (num != 8)
				{
					if (num != 11)
					{
						if (num == 26)
						{
							if (this.hurtTime == 0 && this.CheckCloseAttack(50, 30, -15, 20 * this.dir, 0, false) && ((this.dir == 1 && this.player.locX > this.x) || (this.dir == -1 && this.player.locX < this.x)) && this.player.InPlay(true, true))
							{
								this.SetAnimPlayStatus("quickslice", null, false);
							}
							else
							{
								this.SetAnimPlayStatus("run", null, false);
							}
						}
					}
					else
					{
						this.SetPos(this.x + 22f * (float)this.dir, this.y);
						this.SetAnimFrame(24, 1000);
						this.speedX = 2f;
					}
				}
				else
				{
					this.SetPos(this.x + 15f * (float)this.dir, this.y + 12f);
					this.SetAnimFrame(17, 1000);
				}
			}
			else
			{
				this.SetPos(this.x + 33f * (float)this.dir, this.y + 34f);
				this.SetAnimFrame(35, 1000);
			}
			break;
		case 6:
		case 7:
		case 9:
		case 10:
			break;
		}
		if (this.time > 11)
		{
			this.speedX *= 0.8f;
			this.SetPos(this.x + this.speedX * (float)this.dir, this.y);
		}
	}

	/// <summary>
	/// Jump for position type 4, set up in SetNextPos. locY moves in a straight line by speedY,
	/// while jumpEase adds a 40 px arc, up for 20 ticks and down for 20. At tick 50 the route moves
	/// on.
	/// </summary>
	private void DoJumpToWall()
	{
		if (this.time == 20)
		{
			this.jumpEase.Start(-40f, 0f, 20, false, true, false);
		}
		if (this.time < 41)
		{
			this.locY += this.speedY;
			this.SetPos(this.x + this.speedX * (float)this.dir, this.locY + this.jumpEase.FrameEvent());
		}
		// At tick 40 she snaps to exactly toX and toY, takes the wall pose and turns around. The
		// snap covers the distance the steps leave out: speedX was (distance - 20) / 40, so with
		// 200 px to go the 40 steps cover 180 px and the last 20 px are closed here.
		if (this.time == 40)
		{
			this.SetPos(this.toX, this.toY);
			this.SetAnim("walljump", false);
			this.SetDir(-this.dir, false);
		}
		if (this.time == 50)
		{
			this.SetNextPos();
			this.snd.PlayLevelGameSound("JumpFast", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
	}

	/// <summary>
	/// Climb for position type 5, built from keyed offsets. By tick 24 they add up to 186 px
	/// forward and 154 px up, ending in the hidden pose. From tick 24, rage mode starts the trap
	/// phase; otherwise she waits on the roof.
	/// </summary>
	private void DoJumpToRoof()
	{
		int num = this.time;
		switch (num)
		{
		case 1:
			this.SetPos(this.x + 32f * (float)this.dir, this.y - 14f);
			this.SetAnimFrame(13, 1000);
			break;
		case 2:
		case 3:
		case 5:
		case 6:
		case 8:
		case 9:
		case 11:
		case 12:
		case 14:
		case 15:
		case 17:
		case 18:
		case 19:
		case 21:
		case 22:
		case 23:
			break;
		case 4:
			this.SetPos(this.x + 21f * (float)this.dir, this.y - 23f);
			this.SetAnimFrame(14, 1000);
			break;
		case 7:
			this.SetPos(this.x + 39f * (float)this.dir, this.y - 20f);
			this.SetAnimFrame(34, 1000);
			break;
		case 10:
			this.SetPos(this.x + 32f * (float)this.dir, this.y - 50f);
			this.SetAnimFrame(14, 1000);
			break;
		case 13:
			this.SetPos(this.x + 22f * (float)this.dir, this.y - 25f);
			this.SetAnimFrame(13, 1000);
			break;
		case 16:
			this.SetPos(this.x + 24f * (float)this.dir, this.y - 30f);
			this.SetAnimFrame(15, 1000);
			break;
		case 20:
			this.SetPos(this.x + 8f * (float)this.dir, this.y + 8f);
			this.SetAnimFrame(16, 1000);
			break;
		case 24:
			this.SetPos(this.x + 8f * (float)this.dir, this.y);
			this.SetAnim("hidden", false);
			break;
		default:
			break;
		}
		if (this.time >= 24)
		{
			// The first rage climb sets enemyRage, starts the traps through EnemySisters and plays
			// a rage comment. Later climbs only restart the arrows.
			if (this.rageMode)
			{
				if (!this.enemyRage)
				{
					this.enemyRage = true;
					this.enemySisters.StartTraps(this);
					this.SetAnimPlayStatus("hidden", "enemyrage", false);
					this.enemySisters.SayComment(this.version, this.x, true);
				}
				else
				{
					this.SetAnimPlayStatus("hidden", "enemyrage", false);
					this.enemySisters.traps.StartArrows();
				}
			}
			else
			{
				this.StartRoofWait();
			}
		}
	}

	private void DoTurn()
	{
		this.speedX *= 0.8f;
		this.SetPos(this.x + this.speedX, this.y);
		if (this.time > 10)
		{
			this.SetDir(-this.dir, false);
			this.SetAnimPlayStatus("run", null, false);
			this.speedX = 0f;
			this.speedY = 0f;
		}
	}

	private void StartRoofWait()
	{
		this.SetAnimPlayStatus("hidden", "roofwait", false);
	}

	private void DoRoofWait()
	{
		if (this.time > 60)
		{
			this.SetNextPos();
		}
	}

	/// <summary>
	/// Setting time to 3540 leaves 60 ticks before DoEnemyRage reaches 3600 and resumes the route.
	/// In any other state this does nothing.
	/// </summary>
	public void StartAfterTraps()
	{
		if (this.playStatus == "enemyrage")
		{
			this.time = 3540;
		}
	}

	/// <summary>
	/// Hidden trap phase lasting up to 3600 ticks. It calls SetBountyHurt on its first tick and
	/// plays a comment every 400 ticks (1, 401, 801 and so on).
	/// </summary>
	private void DoEnemyRage()
	{
		if (this.time == 1)
		{
			this.os.SetBountyHurt("bounty", 0.5f);
		}
		if (this.time % 400 == 1)
		{
			this.enemySisters.SayComment(this.version, this.x, false);
		}
		if (this.time >= 3600)
		{
			this.SetNextPos();
		}
	}

	/// <summary>
	/// Gets the next position's type from EnemySisters. After position 9 it wraps to 1, switches
	/// roundNr between 0 and 1, and forces type 7. It then resets the slice count, looks up the new
	/// target, and starts the state for that type. Types without a branch here, such as 3, leave
	/// the current state as it is.
	/// </summary>
	private void SetNextPos()
	{
		this.posNr++;
		this.posType = this.enemySisters.GetPosNrType(this.posNr);
		if (this.posNr > 9)
		{
			this.roundNr++;
			if (this.roundNr > 1)
			{
				this.roundNr = 0;
			}
			this.posNr = 1;
			this.posType = 7;
		}
		this.slices = 0;
		this.toX = (float)this.enemySisters.GetPosNrX(this.posNr, this.roundNr);
		this.toY = (float)this.enemySisters.GetPosNrY(this.posNr);
		// Type 9 stays a quick turn only straight after falldown; otherwise it becomes an ordinary
		// type-6 turn.
		if (this.posType == 9 && this.playStatus != "falldown")
		{
			this.posType = 6;
		}
		if (this.posType == 1)
		{
			this.speedX = 0f;
			this.speedY = 0f;
			this.SetAnimPlayStatus("run", null, false);
		}
		else if (this.posType == 2)
		{
			// Type 2 drops a level with the jumpdown dash only when y is at most 390; lower than
			// that she just runs.
			if (this.y > 390f)
			{
				this.SetAnimPlayStatus("run", null, false);
			}
			else
			{
				this.speedX = 6f;
				this.speedY = 6f;
				this.SetAnimPlayStatus("dash02enter", "jumpdown", false);
				this.snd.PlayLevelGameSound("JumpFast", this.x - (float)this.os.GetPlayerCenterX(), 1f);
			}
		}
		else if (this.posType == 4)
		{
			// Spreads the jump over 40 ticks. For example, 200 px across and 128 px up gives
			// speedX 4.5 and speedY -3.2, and DoJumpToWall snaps the remainder at tick 40.
			this.speedX = (Mathf.Abs(this.toX - this.x) - 20f) / 40f;
			this.speedY = (this.toY - this.y) / 40f;
			this.SetAnimPlayStatus("jump", "jumptowall", false);
			this.jumpEase.Start(0f, -40f, 20, false, false, true);
			this.locY = this.y;
			this.snd.PlayLevelGameSound("JumpFast", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		else if (this.posType == 5)
		{
			// Diagonal jump: the forward distance is set equal to the height to climb, so a 150 px
			// climb aims 150 px ahead.
			float num = this.y - this.toY;
			this.toX = this.x + num * (float)this.dir;
			this.playStatus = "jumptoroof";
			this.time = 0;
			this.easeX.Start(this.x, (int)this.toX, 20, false, false, false);
			this.easeY.Start(this.y, (int)this.toY, 20, false, false, false);
			this.snd.PlayLevelGameSound("JumpFast", this.x - (float)this.os.GetPlayerCenterX(), 1f);
		}
		else if (this.posType == 6)
		{
			this.SetAnimPlayStatus("turn", null, false);
			// speedX is signed by dir here because DoTurn adds it without multiplying by dir.
			this.speedX = 2f * (float)this.dir;
			this.speedY = 0f;
		}
		else if (this.posType == 7)
		{
			this.SetAnimPlayStatus("fall", null, false);
			this.speedX = (this.toX - this.x) / 30f;
			this.jumpEase.Start(this.y, (int)this.toY, 30, false, true, false);
		}
		else if (this.posType == 8)
		{
			// Type 8 falls only from y at most 390. Lower down nothing is started and the current
			// state carries on.
			if (this.y <= 390f)
			{
				this.easeX.Start(this.x, (float)((int)this.toX + 30 * this.dir), 30, true, false, false);
				this.easeY.Start(this.y, (int)this.toY, 30, true, false, false);
				this.jumpEase.Start(0f, -30f, 15, false, false, true);
				this.SetAnimPlayStatus("fall", "falldown", false);
			}
		}
		else if (this.posType == 9)
		{
			this.SetAnimPlayStatus("turn", "quickturn", false);
		}
	}

	/// <summary>
	/// She cannot be hurt while waiting on the roof, during the trap phase, or while status is
	/// dashup before tick 30 or dashdown before tick 20. Otherwise the base decides.
	/// </summary>
	public override bool CheckIfHurtable()
	{
		return !(this.playStatus == "roofwait") && !(this.playStatus == "enemyrage") && ((!(this.status == "dashup") && !(this.status == "dashdown")) || ((this.status != "dashup" || this.time >= 30) && (this.status != "dashdown" || this.time >= 20))) && base.CheckIfHurtable();
	}

	/// <summary>
	/// Rage means faster running, a shorter big-jump recovery and traps at the roof climb. If she
	/// is still before position 7, she skips ahead by facing and big-jumping toward her own half:
	/// to leftWallX + 40 when x is below leftWallX + 215, otherwise to + 410, landing at y 352.
	/// </summary>
	public void StartRage()
	{
		this.rageMode = true;
		this.runSpeed = 4.5f;
		if (this.posNr < 7)
		{
			this.posNr = 7;
			if (this.x < (float)(this.leftWallX + 215))
			{
				this.roundNr = 0;
				this.SetDir(-1, false);
				this.StartBigJumpAttack(40f, 352);
				// toY is overwritten with the landing height 352, so DoBigJumpAttack ends with
				// SetNextPos instead of falling back to her old level.
				this.toY = 352f;
			}
			else
			{
				this.roundNr = 1;
				this.SetDir(1, false);
				this.StartBigJumpAttack(410f, 352);
				this.toY = 352f;
			}
		}
	}

	/// <summary>
	/// Switches to the dying frames and stops the emoticon after the base starts dying.
	/// </summary>
	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		base.StartDying(inVer, inVal, inDir);
		this.SetAnim("dying", false);
		this.emoticon.Stop();
	}

	/// <summary>
	/// On the first tick, x is clamped into 7554–7980. The last sister to die stops voices and trap
	/// sound, tells the traps the sisters are killed, and runs DoLastDying every tick. The other
	/// plays the quick dying animation, falls under gravity (0.2 per tick, up to 4), and is marked
	/// dead once on ground after tick 30.
	/// </summary>
	protected override void DoDying()
	{
		if (this.time == 1)
		{
			if (this.x > 7980f)
			{
				this.x = 7980f;
			}
			else if (this.x < 7554f)
			{
				this.x = 7554f;
			}
		}
		if (this.time == 1 && this.enemySisters.IsLastDying(this))
		{
			this.enemySisters.StopVoice();
			this.lastDying = true;
			this.enemySisters.traps.StopTrapSound();
			this.enemySisters.traps.SistersKilled();
		}
		if (this.lastDying)
		{
			this.DoLastDying();
			return;
		}
		if (this.time == 1)
		{
			if (this.enemySisters.IsLastDying(this))
			{
				this.lastDying = true;
				this.SetAnim("dying", false);
				this.enemySisters.traps.StopTrapSound();
			}
			else
			{
				this.SetAnim("quickdying", false);
			}
		}
		if (this.lastDying)
		{
			this.DoLastDying();
			return;
		}
		this.UpdateAnim();
		if (this.speedY < 4f)
		{
			this.speedY += 0.2f;
		}
		this.y += this.speedY;
		if (this.os.IsLocGround((int)this.x, (int)this.y, false))
		{
			// Snaps down to the 16 px grid; for example, y 203.5 becomes 192.
			this.y = Mathf.Floor(this.y / 16f) * 16f;
			this.speedY = 0f;
			if (this.time > 30)
			{
				this.status = "dead";
			}
		}
		this.SetPos(this.x, this.y);
	}

	/// <summary>
	/// Pauses the game, stops music and hunt mode, and starts easings from the camera position
	/// toward her. She flashes for the first 100 ticks and then falls. The victory sound plays at
	/// tick 145, the HUD fades from tick 196, and the level finishes at tick 225.
	/// </summary>
	protected virtual void DoLastDying()
	{
		if (this.time == 1)
		{
			this.snd.PlayMenuSound(this.snd.levelClips["DyingSisters"], 1f);
			this.os.PauseGame(this, true);
			this.easeX.Start((int)this.os.camX, (int)(this.x * this.myRes - (float)(this.gfx.screenWidth / 2)), 40, false, false, false);
			this.easeY.Start((int)this.os.camY, (int)(this.y - (float)(this.os.camHeight / 2)), 40, false, false, false);
			this.SetAnim("dying", false);
			this.os.StopEnemiesHuntMode();
			this.snd.StopMusic();
			// The achievement needs the kill source to be an active player who has exactly 1
			// health left.
			if ((this.killSource == Hurt.Source.player1 && this.os.playerOnA && this.os.player.health == 1) || (this.killSource == Hurt.Source.player2 && this.os.playerOnB && this.os.playerB.health == 1))
			{
				this.main.gameData.UnlockAchievement(Achievement.BossLastLife, 100u);
			}
		}
		if (this.time < 100)
		{
			// Hit colour at ticks 1, 11, 21 and so on, normal colour at 5, 15, 25 and so on,
			// giving a flash.
			if (this.time % 10 == 1)
			{
				this.gfx.SetHitColor(this.enemy.renderer);
			}
			if (this.time % 10 == 5)
			{
				this.gfx.SetNormalColor(this.enemy.renderer);
			}
		}
		if (this.time == 145)
		{
			this.snd.PlayMenuSound(this.snd.audioClips["Victory"], 1f);
		}
		if (this.time == 196)
		{
			this.os.hud.StartFade(0, 30);
		}
		if (this.time > 195 && this.time <= 225)
		{
			// Alpha falls linearly over 30 ticks: about 0.97 at tick 196, 0.5 at 210 and 0 at 225.
			float alpha = 1f - (float)(this.time - 195) / 30f;
			this.enemySisters.enemyHealthbar.SetAlpha(alpha);
			this.enemySisters.bountyName.SetAlpha(alpha);
		}
		if (this.time == 225)
		{
			this.os.StartLevelDone();
			this.os.objectMoveCam = false;
		}
		if (this.time > 100)
		{
			// Any upward speed is cleared, so she only falls.
			if (this.speedY < 0f)
			{
				this.speedY = 0f;
			}
			if (this.speedY < 4f)
			{
				this.speedY += 0.2f;
			}
			this.y += this.speedY;
			if (this.os.IsLocGround((int)this.x, (int)this.y, false))
			{
				this.y = Mathf.Floor(this.y / 16f) * 16f;
				this.speedY = 0f;
			}
			this.SetPos(this.x, this.y);
		}
		this.UpdateAnim();
	}

	/// <summary>
	/// Reports the hit to EnemySisters and credits the damage to killSource before the base applies
	/// it. The shared health bar is refreshed afterwards, so it shows the new value.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		this.enemySisters.SisterGetHurt(this.version, inVal);
		this.score.AddDamage(this.killSource, inVal);
		bool result = base.DoGetHurt(inVer, inVal, inDir);
		this.enemySisters.UpdateHealthbar();
		return result;
	}

	public int GetStartHealth()
	{
		return this.startHealth;
	}

	public void SetStartHealth(int inValue)
	{
		this.startHealth = inValue;
	}

	/// <summary>
	/// Shows the number at the emoticon's offset, shifted by a random -5 to 4 px in x.
	/// </summary>
	public virtual void ShowScorePopup(int inVal)
	{
		this.os.ShowScorePopup(string.Empty + inVal, this.x + this.emoX + (float)UnityEngine.Random.Range(-5, 5), this.y + this.emoY, 1, false, null, 10000);
	}

	private EnemySisters enemySisters;

	private string voiceAddress;

	private int version;

	/// <summary>
	/// Route position from 1 to 9; SetNextPos wraps it back to 1.
	/// </summary>
	private int posNr;

	/// <summary>
	/// Movement type of the current position, as given by EnemySisters, or 7 after a wrap.
	/// SetNextPos branches on it.
	/// </summary>
	private int posType;

	/// <summary>
	/// Either 0 or 1, switched on each wrap and passed to GetPosNrX. It also picks the mirrored
	/// boxes in DoRun's big-jump tests.
	/// </summary>
	private int roundNr;

	private Easing jumpEase;

	private Easing easeX;

	private Easing easeY;

	/// <summary>
	/// Straight-line y for DoJumpToWall, kept separate from the arc offset added on top.
	/// </summary>
	private float locY;

	/// <summary>
	/// Result of the last CheckShot; non-null means a shot landed in the box.
	/// </summary>
	private int[] hurtArray;

	/// <summary>
	/// Set to 60 by non-bullet hurts and lowered by one per DoPlay call. Most attacks need it at 0.
	/// </summary>
	private int hurtTime;

	private bool lastDying;

	/// <summary>
	/// Set by StartRage; nothing in this class clears it.
	/// </summary>
	private bool rageMode;

	/// <summary>
	/// Records that the traps have been started once, so later rage climbs only restart the arrows.
	/// </summary>
	private bool enemyRage;

	private int leftWallX;

	/// <summary>
	/// Number of chained quickslices in the current route leg, reset in SetNextPos.
	/// </summary>
	private int slices;

	private float runSpeed;

	public float emoY = -40f;

	public Emoticon emoticon;

	public float emoX;

	/// <summary>
	/// Frame number to emoticon offset, filled in the constructor and read by UpdateAnim.
	/// </summary>
	protected Dictionary<int, Vector2> emoPos;

	public ScorePool score;
}
