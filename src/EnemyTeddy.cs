/*
 * Runs a boss fight as a frame-driven state machine: FrameEvent dispatches on status, and during
 * play DoPlay dispatches on playStatus to paired Start and Do methods, where each Start method
 * resets the shared time counter that its Do method reads as a frame count. The fight opens with a
 * turret phase (DoTurrets) that spawns waves from a pool of turrets built in the constructor while
 * the boss is on the phone, then a backup phase, then a door-opening intro. After that the boss
 * runs, jumps, shoots and kicks across four platforms, and DoBackgroundTurrets brings in more
 * turrets as his health falls. Platform geometry is kept in three parallel arrays indexed by
 * platform number. The turret code relies on a list layout where entries from activeTurret onward
 * are live and those before it are still unused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTeddy : Enemy2
{
	/// <summary>
	/// Index into the platform arrays for the platform the boss stands on, or -1 before his first
	/// jump down; leftX and rightX mirror that platform's span through SetPlatformNr.
	/// </summary>
	private int platformNr;

	private int leftX;

	private int rightX;

	/// <summary>
	/// The player's y from the last frame they were on the ground; it is the height to reach when
	/// no target platform is set, so frames spent in the air do not change it.
	/// </summary>
	private float playerGroundY;

	private int hurtTime;

	/// <summary>
	/// While this is positive, every jump start is refused; it is counted down once per play frame.
	/// </summary>
	private int noJump;

	/// <summary>
	/// Cycles from 1 to 6 to pick the next Comment clip; nextTalk is the Time.time after which the
	/// next comment may start.
	/// </summary>
	private int talkNr;

	private float nextTalk;

	/// <summary>
	/// Alternates between 1 and 2 to choose the Attack voice clip for each kick.
	/// </summary>
	private int attackNr;

	private const int meleeDist = 30;

	private const int turretDistance = 48;

	/// <summary>
	/// Drives the visual lift (yOffset) during a jump, rising from 0 to 30 and back down.
	/// </summary>
	private Easing jumpEase;

	/// <summary>
	/// Raises the turret rig sprites from y 379 to 160 over 180 frames when the first wave starts.
	/// </summary>
	private Easing turretEase;

	private SpriteObject lever;

	private SpriteObject door;

	/// <summary>
	/// Platform and pole sprites for the left (x 6951) and right (x 7302) turret columns;
	/// turretEase moves all four together.
	/// </summary>
	private SpriteObject[] rigg;

	/// <summary>
	/// Per-platform data, indexed by platform number: floor y here, then the left and right x
	/// bounds. Platform 1 is the highest at 256, platforms 0 and 2 sit at 288 on either side of it,
	/// and platform 3 is the wide floor at 352 beneath them all.
	/// </summary>
	private int[] platformYArray = new int[]
	{
		288,
		256,
		288,
		352
	};

	private int[] leftXArray = new int[]
	{
		7008,
		7088,
		7168,
		6960
	};

	private int[] rightXArray = new int[]
	{
		7072,
		7152,
		7232,
		7280
	};

	private float maxSpeed = 2f;

	/// <summary>
	/// Wave counter for the opening phase: -1 before the first wave, then 0, 1 and 2 for waves of
	/// 2, 4 and 8 turrets; reaching 3 switches to the backup phase.
	/// </summary>
	private int turretStage;

	/// <summary>
	/// Index of the first live turret. Entries from here to the end of the list are live, and
	/// entries before it are the unused pool. Spawning lowers this index. Dead turrets are removed
	/// only from the live range, so Count equals activeTurret when none are live.
	/// </summary>
	private int activeTurret;

	/// <summary>
	/// Position of the turret that acts next, counted from activeTurret. After removals it can
	/// exceed the live count, which is why callers check it and call GetNextTurret first.
	/// </summary>
	private int turretIndex;

	/// <summary>
	/// Shells in the boss's gun; each shot uses one and a reload adds two.
	/// </summary>
	private int ammo = 2;

	/// <summary>
	/// Frames since the current wave started; negative values are the wait before the wave begins
	/// beeping, -180 for the first wave and -60 for later ones.
	/// </summary>
	private int turretStateTime;

	/// <summary>
	/// Fire-cycle frame counter: on frame 1 a turret may reposition, on frame 30 one fires, and it
	/// wraps to 0 at the cycle length.
	/// </summary>
	private int turretTime;

	private int turretCount;

	/// <summary>
	/// Kept across calls, so successive GetNextTurret calls use successive path steps.
	/// </summary>
	private int pathIndex;

	/// <summary>
	/// Pool of 30 turrets built in the constructor; dead ones are removed, so the list only
	/// shrinks.
	/// </summary>
	private List<EnemyTurret> turrets = new List<EnemyTurret>();

	/// <summary>
	/// Step sizes added to turretIndex, modulo the live count, so the firing order jumps around
	/// rather than running through the list in order.
	/// </summary>
	private int[] path = new int[]
	{
		3,
		2,
		5,
		4,
		1
	};

	/// <summary>
	/// Frames to wait after a wave is cleared before the next one spawns; it starts at 0, so the
	/// first wave comes at once, and is then set to 120.
	/// </summary>
	private int stageDelay;

	private int introTime;

	/// <summary>
	/// During the fight one pool turret is brought in each time health falls below stage/stages of
	/// 80% of start health. DoIntro2 sets both values to the pool size, and stage drops by one for
	/// each turret brought in.
	/// </summary>
	private int stage = -1;

	private int stages = 4;

	/// <summary>
	/// The platform the boss is heading for, or -1 to follow the player's height and position.
	/// </summary>
	private int targetPlatform = -1;

	/// <summary>
	/// Counts retreats from platforms 0 and 2, so that retreat alternates between platforms 3 and
	/// 1.
	/// </summary>
	private int targetPlaftormIndex;

	/// <summary>
	/// The levelTime at which the boss was last sent to the opposite platform; this happens every
	/// 780 frames.
	/// </summary>
	private int lastIdleTime;

	/// <summary>
	/// Frames since a SentryMoving sound played; the sound plays only when this is above 60. It
	/// starts at 60, so the first sound can play at once.
	/// </summary>
	private int moveSoundTime = 60;

	private float smoothCamY;

	/// <summary>
	/// Places the boss at x 7127 and starts in waitEntrance; it registers clips, animations,
	/// emoticon offsets and the player start, then builds the lever, the door, the turret pool and
	/// the rig.
	/// </summary>
	public EnemyTeddy(Main inMain)
	{
		this.SetEnemyVars(inMain, 7127, 200, "EnemyTeddy", null, false, 2, 60, 0f);
		this.SetHurtControl(128f);
		this.SetIntroMoveIn(-30, 60, 0, 0);
		this.extraIntroTime = 40;
		this.controlCam = true;
		this.snd.AddLevelClip("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		// Comment and Attack clips are keyed with enemyVersion appended, matching the names DoPlay
		// and DoCloseAttack pass to PlayVoice; Backup keys are not.
		for (int i = 1; i <= 6; i++)
		{
			this.snd.AddLevelClip("Comment" + i + this.enemyVersion, this.voiceAddress + "Comment" + i);
		}
		for (int j = 1; j <= 2; j++)
		{
			this.snd.AddLevelClip("Attack" + j + this.enemyVersion, this.voiceAddress + "Attack" + j);
		}
		for (int k = 1; k <= 6; k++)
		{
			this.snd.AddLevelClip("Backup" + k, this.voiceAddress + "Backup" + k);
		}
		this.snd.AddLevelClip("PhoneAnswer", this.voiceAddress + "PhoneAnswer");
		this.snd.AddLevelClip("PhoneIntro", this.voiceAddress + "PhoneIntro");
		this.snd.AddLevelClip("PhoneLoop", this.voiceAddress + "PhoneLoop");
		this.snd.AddLevelClip("PhoneOutro", this.voiceAddress + "PhoneOutro");
		this.snd.AddLevelClip("Intro2", this.voiceAddress + "Intro2");
		this.snd.AddLevelClip("Enemy_Sawed_Off", "Audio/Enemies/Enemies/Sawed_Off");
		this.snd.AddLevelClip("Sawed_Off_Load1", "Audio/Enemies/Enemies/Sawed_Off_Load1");
		this.snd.AddLevelClip("Sawed_Off_Load2", "Audio/Enemies/Enemies/Sawed_Off_Load2");
		string path = "Audio/Enemies/Taxman/";
		this.snd.AddLevelClip("TeddyDoor", path + "Door");
		this.snd.AddLevelClip("AlarmVault", path + "AlarmVault");
		this.snd.AddLevelClip("SentryMoving", path + "SentryMoving");
		// The emoPos indices match the frame numbers the animations below use, such as 40 to 46
		// for the phone frames; 22 to 25, the dying frames, are left unset.
		this.SetEmoticonVars(0f, -38f, 200);
		this.emoPos[0] = new Vector2(3f, -49f);
		this.emoPos[1] = new Vector2(3f, -49f);
		this.emoPos[2] = new Vector2(3f, -49f);
		this.emoPos[3] = new Vector2(3f, -49f);
		this.emoPos[4] = new Vector2(3f, -49f);
		this.emoPos[5] = new Vector2(3f, -49f);
		this.emoPos[6] = new Vector2(4f, -44f);
		this.emoPos[7] = new Vector2(3f, -44f);
		this.emoPos[8] = new Vector2(2f, -44f);
		this.emoPos[9] = new Vector2(0f, -44f);
		this.emoPos[10] = new Vector2(3f, -48f);
		this.emoPos[11] = new Vector2(3f, -44f);
		this.emoPos[12] = new Vector2(3f, -44f);
		this.emoPos[13] = new Vector2(3f, -44f);
		this.emoPos[14] = new Vector2(0f, -46f);
		this.emoPos[15] = new Vector2(-1f, -46f);
		this.emoPos[16] = new Vector2(0f, -46f);
		this.emoPos[17] = new Vector2(3f, -46f);
		this.emoPos[18] = new Vector2(1f, -50f);
		this.emoPos[19] = new Vector2(-4f, -50f);
		this.emoPos[20] = new Vector2(2f, -51f);
		this.emoPos[21] = new Vector2(1f, -45f);
		this.emoPos[26] = new Vector2(-2f, -39f);
		this.emoPos[27] = new Vector2(-2f, -39f);
		this.emoPos[28] = new Vector2(-2f, -39f);
		this.emoPos[29] = new Vector2(-2f, -39f);
		this.emoPos[30] = new Vector2(-2f, -39f);
		this.emoPos[31] = new Vector2(-2f, -39f);
		this.emoPos[32] = new Vector2(2f, -46f);
		this.emoPos[33] = new Vector2(-1f, -48f);
		this.emoPos[34] = new Vector2(-2f, -43f);
		this.emoPos[35] = new Vector2(-2f, -39f);
		this.emoPos[36] = new Vector2(-2f, -39f);
		this.emoPos[37] = new Vector2(-2f, -39f);
		this.emoPos[38] = new Vector2(-2f, -39f);
		this.emoPos[39] = new Vector2(-2f, -39f);
		this.emoPos[40] = new Vector2(-2f, -39f);
		this.emoPos[41] = new Vector2(-2f, -39f);
		this.emoPos[42] = new Vector2(-2f, -39f);
		this.emoPos[43] = new Vector2(-2f, -39f);
		this.emoPos[44] = new Vector2(-2f, -39f);
		this.emoPos[45] = new Vector2(-2f, -39f);
		this.emoPos[46] = new Vector2(-2f, -39f);
		this.SetPlayerStartPos(7040f, 352f, 1);
		this.SetHiddenRect(new Rect(6820f, 68f, 64f, 300f));
		this.SetEntranceRect(new Rect(6868f, 128f, 1000f, 256f));
		this.status = "waitEntrance";
		this.anims.Add("intro", new int[]
		{
			26,
			10,
			27,
			10,
			28,
			10,
			27,
			10
		});
		this.anims.Add("introTalk", new int[]
		{
			35,
			9,
			36,
			10,
			37,
			10,
			38,
			25,
			39,
			25,
			36,
			10,
			40,
			1000
		});
		this.anims.Add("phonePick", new int[]
		{
			40,
			10,
			41,
			10,
			42,
			10,
			43,
			10,
			44,
			1000
		});
		this.anims.Add("phoneIdle", new int[]
		{
			44,
			180,
			45,
			10,
			46,
			10,
			45,
			10
		});
		this.anims.Add("phoneBackup", new int[]
		{
			43,
			10,
			42,
			10,
			41,
			30,
			42,
			10,
			43,
			10,
			44,
			1000
		});
		this.anims.Add("phoneDrop", new int[]
		{
			43,
			10,
			42,
			10,
			41,
			10,
			40,
			1000
		});
		this.anims.Add("introstand", new int[]
		{
			26,
			10,
			27,
			10,
			28,
			10,
			27,
			10,
			29,
			9,
			30,
			9,
			31,
			1000
		});
		this.anims.Add("idle", new int[]
		{
			7,
			11,
			8,
			11,
			9,
			11,
			8,
			11,
			7,
			11,
			6,
			1000
		});
		this.anims.Add("run", new int[]
		{
			0,
			6,
			1,
			6,
			2,
			6,
			3,
			6,
			4,
			6,
			5,
			6
		});
		this.anims.Add("turn", new int[]
		{
			7,
			15,
			9,
			1000
		});
		// The jump counts 10, 20 and 20 add up to 50 before landing frame 34, which matches the
		// frame on which DoJump lands.
		this.anims.Add("jump", new int[]
		{
			34,
			10,
			10,
			20,
			21,
			20,
			34,
			1000
		});
		this.anims.Add("aim", new int[]
		{
			10,
			9,
			11,
			1000
		});
		this.anims.Add("aimed", new int[]
		{
			11,
			1000
		});
		this.anims.Add("shoot", new int[]
		{
			12,
			5,
			13,
			11,
			11,
			1000
		});
		this.anims.Add("reload", new int[]
		{
			14,
			13,
			15,
			13,
			16,
			13,
			14,
			8,
			17,
			8,
			13,
			19,
			11,
			1000
		});
		// The kick holds frame 18 for 5 counts, and DoCloseAttack applies the hit on frame 5.
		this.anims.Add("closeattack", new int[]
		{
			18,
			5,
			19,
			21,
			20,
			1000
		});
		this.anims.Add("dying", new int[]
		{
			22,
			125,
			23,
			13,
			24,
			13,
			25,
			1000
		});
		this.SetAnim("intro", false);
		this.animate = true;
		this.SetDir(-1, false);
		this.enemy.SetPos(this.x, this.y - this.yOffset);
		this.SetPlatformNr(1);
		// SetPlatformNr(1) above has already loaded platform 1's bounds. Resetting platformNr to
		// -1 keeps the first StartJumpToPlatform(1) in DoIntro2 from being refused as a jump to
		// the current platform.
		this.platformNr = -1;
		this.jumpEase = new Easing(0f);
		this.turretEase = new Easing(0f);
		this.lever = new SpriteObject(this.main, "lever", this.frames[53], 7112, 164, null, "Level", 0, -1f, 1f, false);
		this.door = new SpriteObject(this.main, "lever", this.frames[52], 7127, 201, null, "Enemies2", 2, -1f, 1f, true);
		// All turrets are created here and stay idle until a wave or DoBackgroundTurrets activates
		// them from the end of the list.
		for (int l = 0; l < 30; l++)
		{
			this.turrets.Add(new EnemyTurret(this.main, 0, 0, 35, 0, 0, 0, 0, 0, 0, 0, 0, null, false, true));
		}
		// The rig sprites reuse frames 8 and 7 of the first turret, so they must be built after
		// the pool.
		this.rigg = new SpriteObject[4];
		this.rigg[0] = new SpriteObject(this.main, "TurretPlatformLeft", this.turrets[0].frames[8], 6951, 379, null, "Level", 1, 1f, 1f, true);
		this.rigg[1] = new SpriteObject(this.main, "TurretPoleLeft", this.turrets[0].frames[7], 6951, 379, null, "Level", 0, 1f, 50f, true);
		this.rigg[2] = new SpriteObject(this.main, "TurretPlatformRight", this.turrets[0].frames[8], 7302, 379, null, "Level", 1, 1f, 1f, true);
		this.rigg[3] = new SpriteObject(this.main, "TurretPoleRight", this.turrets[0].frames[7], 7302, 379, null, "Level", 0, 1f, 50f, true);
		this.SetHitSize(10, 10, 40, 0, true);
		this.SetTellEnemiesMyHealth(false);
	}

	/// <summary>
	/// With a target platform, turns to face its midpoint unless the boss already stands inside its
	/// x span; otherwise faces the player. For example, heading for platform 2 (7168 to 7232) from
	/// x 7100 is below the midpoint of 7200, so he faces right.
	/// </summary>
	protected virtual void LookAtTarget()
	{
		if (this.targetPlatform >= 0)
		{
			if (this.x > (float)this.leftXArray[this.targetPlatform] && this.x < (float)this.rightXArray[this.targetPlatform])
			{
				return;
			}
			if (this.x > (float)((this.leftXArray[this.targetPlatform] + this.rightXArray[this.targetPlatform]) / 2))
			{
				this.SetDir(-1, false);
			}
			else
			{
				this.SetDir(1, false);
			}
		}
		else if (this.x > this.player.locX)
		{
			this.SetDir(-1, false);
		}
		else
		{
			this.SetDir(1, false);
		}
	}

	/// <summary>
	/// The height the boss tries to reach: the target platform's y, or else the player's last
	/// ground y.
	/// </summary>
	private float GetTargetY()
	{
		if (this.targetPlatform >= 0)
		{
			return (float)this.platformYArray[this.targetPlatform];
		}
		return this.playerGroundY;
	}

	/// <summary>
	/// Called when a jump, turn, shot, reload or kick ends. It checks in order: player out of play,
	/// kick range, shooting, arriving at the target platform, then a jump when the target height
	/// differs by more than 15. It returns true if it started an action and false if the caller
	/// should start a run. Arrival clears the target and reloads an empty gun, because CheckShoot
	/// does not reload while a target is set.
	/// </summary>
	private bool GetUrgentAction()
	{
		if (!this.player.InPlay(false, true))
		{
			this.StartIdle();
			return true;
		}
		if (this.CheckCloseAttack(30, 22, -20, 0))
		{
			this.StartCloseAttack();
			return true;
		}
		if (this.CheckShoot())
		{
			return true;
		}
		if (this.targetPlatform == this.platformNr)
		{
			this.targetPlatform = -1;
			if (this.ammo == 0)
			{
				this.StartReload();
				return true;
			}
			this.StartIdle();
			return true;
		}
		else if (Mathf.Abs(this.GetTargetY() - this.y) > 15f)
		{
			this.LookAtTarget();
			if (this.StartJumpToTarget())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// time is advanced before the status handlers run, so a handler that resets it to 0 sees 1 on
	/// the next frame. The closest player is fetched again every frame, so with several players the
	/// target can change between frames.
	/// </summary>
	public override bool FrameEvent()
	{
		base.DoHurtControlFrameEvent();
		this.time++;
		this.moveSoundTime++;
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
		return base.FrameEvent();
	}

	protected override void SkipIntro()
	{
		base.SkipIntro();
		this.lever.SetActive(true);
	}

	/// <summary>
	/// introTime counts frames on top of the base intro: the talk animation starts at 868, the
	/// lever appears with a sound at 923, and the intro loop returns at 968.
	/// </summary>
	protected override void DoIntro()
	{
		base.DoIntro();
		this.introTime++;
		if (this.introTime == 868)
		{
			this.SetAnim("introTalk", false);
		}
		if (this.introTime == 923)
		{
			this.lever.SetActive(true);
			this.snd.PlayGameSound("LevelPop", 0f, 1f);
		}
		if (this.introTime == 968)
		{
			this.SetAnim("intro", false);
		}
	}

	/// <summary>
	/// Requests to enable hurting are dropped in every status but PLAY, while requests to disable
	/// always pass. DoIntro2 enables hurting while the status is PLAY.
	/// </summary>
	public override void SetCanBeHurt(bool inVal)
	{
		if ((this.status != Enemy2.PLAY || this.status == "startPlay") & inVal)
		{
			return;
		}
		base.SetCanBeHurt(inVal);
	}

	/// <summary>
	/// On its first frame this takes over the camera, snaps it, enters PLAY and starts the turret
	/// phase. time is not reset, so the DoTurrets timeline carries on from here.
	/// </summary>
	private void DoStartPlay()
	{
		if (this.time == 1)
		{
			this.os.objectMoveCam = true;
			this.camPos = this.GetCamPos(true);
			this.status = Enemy2.PLAY;
			this.StartTurrets();
		}
		this.UpdateAnim();
	}

	/// <summary>
	/// The scripted phases (turrets, backup, intro2) bypass the fight logic. Every other playStatus
	/// runs background turrets, timed comments and periodic platform changes before its own
	/// handler.
	/// </summary>
	private void DoPlay()
	{
		if (this.player.status == "ground")
		{
			this.playerGroundY = this.player.locY;
		}
		if (this.playStatus == "turrets")
		{
			this.DoTurrets();
		}
		else if (this.playStatus == "backup")
		{
			this.DoBackup();
		}
		else if (this.playStatus == "intro2")
		{
			this.DoIntro2();
		}
		else if (!this.CheckShot() || this.health > 0)
		{
			this.DoBackgroundTurrets();
			// A comment is due every 5 to 10 seconds of real time. talkNr and nextTalk advance
			// even when the voice is busy, so that clip is skipped, not queued.
			if (this.playStatus != "closeattack" && Time.time > this.nextTalk && !this.snd.PlayerVoiceIsPlaying())
			{
				this.talkNr++;
				if (this.talkNr > 6)
				{
					this.talkNr = 1;
				}
				if (!this.voice.IsPlaying())
				{
					this.PlayVoice("Comment" + this.talkNr + this.enemyVersion, true, true, null);
				}
				this.nextTalk = Time.time + UnityEngine.Random.Range(5f, 10f);
			}
			// Every 780 level frames without a target, the boss is sent to the opposite platform:
			// 0 swaps with 2 and 1 with 3. 1 and 3 have no direct jump, so from 1
			// StartJumpToTarget first goes to 0 or 2 on the player's side, then drops to 3 because
			// 352 is below.
			if (this.os.levelTime > this.lastIdleTime + 780)
			{
				this.lastIdleTime = this.os.levelTime;
				if (this.targetPlatform == -1)
				{
					switch (this.platformNr)
					{
					case 0:
						this.targetPlatform = 2;
						break;
					case 1:
						this.targetPlatform = 3;
						break;
					case 2:
						this.targetPlatform = 0;
						break;
					case 3:
						this.targetPlatform = 1;
						break;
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
			else if (this.playStatus == "jump")
			{
				this.DoJump();
			}
			else if (this.playStatus == "shoot")
			{
				this.DoShoot();
			}
			else if (this.playStatus == "reload")
			{
				this.DoReload();
			}
			else if (this.playStatus == "closeattack")
			{
				this.DoCloseAttack();
			}
			if (this.hurtTime > 0)
			{
				this.hurtTime--;
			}
			if (this.noJump > 0)
			{
				this.noJump--;
			}
		}
		else
		{
			// When CheckShot is true and health is zero or below, time is wound back, so every Do
			// timer holds still for this frame.
			this.time--;
		}
		this.UpdateAnim();
		this.DoMoveCam();
		this.enemy.SetPos(this.x, this.y - this.yOffset);
		this.enemyHealthbar.BossFrameEvent();
	}

	/// <summary>
	/// Adds the camera bounce offsets to the computed position every frame.
	/// </summary>
	private void DoMoveCam()
	{
		this.camPos = this.GetCamPos(false);
		this.os.camX = this.camPos.x + this.os.camBoingX.FrameEvent();
		this.os.camY = this.camPos.y + this.os.camBoingY.FrameEvent();
	}

	/// <summary>
	/// Each call refreshes only the y of smoothCamPos. x is copied only when inInstant is true, as
	/// in DoStartPlay and StartFromCheckpoint, so the horizontal view stays where it was snapped.
	/// </summary>
	protected override Vector2 GetCamPos(bool inInstant = false)
	{
		this.camPos = this.os.GetCamValues(0, 7127 + (int)(332.8f - (float)this.gfx.screenWidth / this.myRes * 0.6f), 420f, true, 0.8f, -1f);
		this.smoothCamPos.y = this.camPos.y;
		if (inInstant)
		{
			this.smoothCamPos = this.camPos;
		}
		return this.smoothCamPos;
	}

	/// <summary>
	/// activeTurret equal to Count means no turret is live, and turretStage -1 lets the first clear
	/// check in DoTurrets advance to wave 0.
	/// </summary>
	private void StartTurrets()
	{
		this.playStatus = "turrets";
		this.turretStage = -1;
		this.activeTurret = this.turrets.Count;
	}

	/// <summary>
	/// Runs during the fight. In each fire cycle, frame 1 either brings in a pool turret or moves
	/// one live turret toward its closest player, and frame 30 makes one turret fire.
	/// </summary>
	private void DoBackgroundTurrets()
	{
		for (int i = this.turrets.Count - 1; i >= this.activeTurret; i--)
		{
			if (!this.turrets[i].IsAlive())
			{
				this.turrets.Remove(this.turrets[i]);
			}
		}
		this.turretCount = this.turrets.Count - this.activeTurret;
		this.turretTime++;
		if (this.turretTime == 1)
		{
			bool turretAdded = false;
			// Example: with 16 pool turrets, startHealth 200 and health 150, 150/160 = 0.9375 is
			// below 16/16, so one turret enters and stage becomes 15. The next needs health below
			// 15/16 of 160, which is 150, so one turret comes in for every 10 health lost.
			if (this.health / ((float)this.startHealth * 0.8f) < (float)this.stage / (float)this.stages)
			{
				bool canEnter = false;
				// Odd stages use the right column (x 7302, facing -1) and even stages the left
				// (6951, facing 1). A turret enters at the bottom slot 336 if it is free;
				// otherwise that whole side first shifts up 48, if no turret would pass 192. If
				// neither is possible, the attempt repeats next cycle.
				if (this.CanTurretEnter((this.stage % 2 != 0) ? -1 : 1))
				{
					canEnter = true;
				}
				else if (this.CanTurretsMove((this.stage % 2 != 0) ? -1 : 1, -48f))
				{
					this.DoTurretsMove((this.stage % 2 != 0) ? -1 : 1, -48f);
					canEnter = true;
				}
				if (canEnter)
				{
					this.activeTurret--;
					this.os.ActivateObject(this.turrets[this.activeTurret]);
					this.turrets[this.activeTurret].ActivateObject();
					this.turrets[this.activeTurret].Start((this.stage % 2 != 0) ? 7302 : 6951, 336, (this.stage % 2 != 0) ? -1 : 1, 60);
					if (this.moveSoundTime > 60)
					{
						this.snd.PlayLevelGameSound("SentryMoving", (float)(((this.stage % 2 != 0) ? 7302 : 6951) - this.os.GetPlayerCenterX()), 1f);
						this.moveSoundTime = 0;
					}
					this.stage--;
					turretAdded = true;
				}
			}
			// A turret moves only in cycles where none entered. It moves one 48 step toward its
			// closest player when that player's y minus 10 is at least 20 from the turret, the
			// slot is free and the turret is not already moving.
			if (!turretAdded && this.turretCount > 0)
			{
				EnemyTurret inTurret;
				if (this.turretIndex >= this.turretCount)
				{
					inTurret = this.GetNextTurret();
				}
				else
				{
					inTurret = this.turrets[this.activeTurret + this.turretIndex];
				}
				float targetY = this.os.GetClosestPlayer(inTurret.x, inTurret.y, true).locY;
				if (Mathf.Abs(targetY - 10f - inTurret.y) >= 20f)
				{
					targetY = ((targetY <= inTurret.y) ? -48f : 48f);
					if (this.CanTurretMove(inTurret, targetY) && !inTurret.IsMoving())
					{
						if (this.moveSoundTime > 60)
						{
							this.snd.PlayLevelGameSound("SentryMoving", (float)(((inTurret.GetFacing() != 1) ? 7302 : 6951) - this.os.GetPlayerCenterX()), 1f);
							this.moveSoundTime = 0;
						}
						inTurret.StartMoveRelative(targetY);
					}
				}
			}
		}
		// The chosen turret fires only if it is at y 336 or above; GetNextTurret advances either
		// way.
		if (this.turretTime == 30 && this.turretCount > 0)
		{
			if (this.turretIndex >= this.turretCount)
			{
				this.GetNextTurret();
			}
			if (this.turrets[this.activeTurret + this.turretIndex].y <= 336f)
			{
				this.turrets[this.activeTurret + this.turretIndex].StartShoot();
			}
			this.GetNextTurret();
		}
		// The cycle shortens as live turrets increase: 200 minus 10 per turret, at least 50. Five
		// turrets give 150 frames, and 15 or more give 50.
		if (this.turretTime >= Mathf.Max(200 - this.turretCount * 10, 50))
		{
			this.turretTime = 0;
		}
	}

	/// <summary>
	/// Opening phase: a timeline on time plays the phone voice and animations while waves spawn,
	/// beep one by one and then fire in a cycle, until the wave after the 8-turret one would begin.
	/// </summary>
	private void DoTurrets()
	{
		if (this.time == 180)
		{
			this.PlayVoice("PhoneAnswer", false, true, null);
			this.os.BounceCam(10f, 10f);
		}
		if (this.time == 290)
		{
			this.voice.Start(94, null);
		}
		if (this.time == 345)
		{
			this.SetAnim("phonePick", false);
		}
		if (this.time == 400)
		{
			this.PlayVoice("PhoneIntro", true, true, null);
		}
		if (this.time == 400)
		{
			this.SetAnim("phoneIdle", false);
		}
		if (this.time > 3180 && !this.voice.IsPlaying())
		{
			this.PlayVoice("PhoneLoop", true, true, null);
		}
		this.turretStateTime++;
		for (int i = this.turrets.Count - 1; i >= this.activeTurret; i--)
		{
			if (!this.turrets[i].IsAlive())
			{
				this.turrets.Remove(this.turrets[i]);
			}
		}
		// A wave is over when no live turrets remain, and the next one spawns once stageDelay runs
		// out.
		if (this.turrets.Count == this.activeTurret)
		{
			this.stageDelay--;
			if (this.stageDelay > 0)
			{
				return;
			}
			this.stageDelay = 120;
			this.turretStage++;
			this.turretTime = 0;
			this.turretStateTime = -60;
			int newTurrets = 0;
			switch (this.turretStage)
			{
			case 0:
				newTurrets = 2;
				this.turretStateTime = -180;
				this.turretEase.Start(379f, 160f, 180, false, false, true);
				this.snd.PlayLevelGameSound("AlarmVault", 0f, 1f);
				break;
			case 1:
				newTurrets = 4;
				break;
			case 2:
				newTurrets = 8;
				break;
			case 3:
				this.playStatus = "backup";
				this.time = 0;
				return;
			}
			// Wave turrets come from the end of the pool. Index parity picks the side and each
			// pair sits 48 higher, so the 8-turret wave fills 336, 288, 240 and 192 on both sides.
			// The last Start argument equals the wave's wait before beeping.
			this.activeTurret = this.turrets.Count - newTurrets;
			for (int j = this.activeTurret; j < this.turrets.Count; j++)
			{
				this.os.ActivateObject(this.turrets[j]);
				this.turrets[j].ActivateObject();
				this.turrets[j].Start(((j - this.activeTurret) % 2 != 0) ? 7302 : 6951, 336 - (j - this.activeTurret) / 2 * 48, ((j - this.activeTurret) % 2 != 0) ? -1 : 1, -this.turretStateTime);
				// Only later waves, with a wait of -60, play SentryMoving; the first wave plays
				// the alarm in its place.
				if (this.turretStateTime == -60 && this.moveSoundTime > 60)
				{
					this.snd.PlayLevelGameSound("SentryMoving", 0f, 1f);
					this.moveSoundTime = 0;
				}
			}
			this.GetNextTurret();
		}
		// While the rig rises, the camera jitters vertically by up to 1 each frame.
		if (!this.turretEase.IsDone())
		{
			this.os.BounceCam(0f, -1f + this.os.GetRandomNumber() * 2f);
			float posY = this.turretEase.FrameEvent();
			for (int k = 0; k < this.rigg.Length; k++)
			{
				this.rigg[k].SetPosY(posY);
			}
		}
		this.turretCount = this.turrets.Count - this.activeTurret;
		// After the wait, turrets beep in list order one every 10 frames; four turrets beep at 0,
		// 10, 20 and 30. Only then does the fire cycle start.
		if (this.turretCount > 0 && this.turretStateTime >= 0)
		{
			if (this.turretStateTime < this.turretCount * 10)
			{
				int beepStep = this.turretStateTime % 10;
				if (beepStep == 0)
				{
					EnemyTurret enemyTurret = this.turrets[this.activeTurret + this.turretStateTime / 10];
					enemyTurret.StartBeep();
				}
			}
			else
			{
				this.turretTime++;
				if (this.turretTime == 1)
				{
					EnemyTurret inTurret;
					if (this.turretIndex >= this.turretCount)
					{
						inTurret = this.GetNextTurret();
					}
					else
					{
						inTurret = this.turrets[this.activeTurret + this.turretIndex];
					}
					float targetY = this.os.GetClosestPlayer(inTurret.x, inTurret.y, true).locY;
					if (Mathf.Abs(targetY - 10f - inTurret.y) >= 20f)
					{
						targetY = ((targetY <= inTurret.y) ? -48f : 48f);
						// Here a whole side moves together when it can, and the single turret
						// moves only as a fallback.
						if (this.CanTurretsMove(inTurret.GetFacing(), targetY))
						{
							this.DoTurretsMove(inTurret.GetFacing(), targetY);
						}
						else if (this.CanTurretMove(inTurret, targetY))
						{
							if (this.moveSoundTime > 60)
							{
								this.snd.PlayLevelGameSound("SentryMoving", (float)(((inTurret.GetFacing() != 1) ? 7302 : 6951) - this.os.GetPlayerCenterX()), 1f);
								this.moveSoundTime = 0;
							}
							inTurret.StartMoveRelative(targetY);
						}
					}
				}
				if (this.turretTime == 30)
				{
					if (this.turretIndex >= this.turretCount)
					{
						this.GetNextTurret();
					}
					this.turrets[this.activeTurret + this.turretIndex].StartShoot();
					this.GetNextTurret();
				}
				// Cycle length is 160 minus 10 per wave number and 10 per live turret, at least
				// 50; wave 1 with 4 turrets gives 110 frames.
				if (this.turretTime >= Mathf.Max(160 - this.turretStage * 10 - this.turretCount * 10, 50))
				{
					this.turretTime = 0;
				}
			}
		}
	}

	/// <summary>
	/// Steps turretIndex through the path offsets modulo the live count. For up to 4 tries it skips
	/// turrets on the same side or at the same height as the starting one. After that it takes any
	/// turret except the starting index, and it stops after 8 tries. With 4 live turrets, index 0
	/// and pathIndex 0, the step of 3 reaches index 3, on the other side and 48 higher, so that
	/// turret is taken.
	/// </summary>
	private EnemyTurret GetNextTurret()
	{
		if (this.turretCount == 0)
		{
			return null;
		}
		int tries = 0;
		int startIndex = -1;
		int startFacing = -2;
		float startY = 0f;
		// When turretIndex is out of range, startFacing -2 matches no turret, so an early step is
		// normally accepted.
		if (this.turretIndex < this.turretCount)
		{
			startIndex = this.turretIndex;
			startFacing = this.turrets[this.activeTurret + this.turretIndex].GetFacing();
			startY = this.turrets[this.activeTurret + this.turretIndex].y;
		}
		for (;;)
		{
			this.turretIndex = (this.turretIndex + this.path[this.pathIndex]) % this.turretCount;
			this.pathIndex = (this.pathIndex + 1) % this.path.Length;
			tries++;
			if ((this.turrets[this.activeTurret + this.turretIndex].GetFacing() == startFacing || this.turrets[this.activeTurret + this.turretIndex].y == startY) && tries <= 4)
			{
				continue;
			}
			if (this.turretIndex != startIndex || tries > 8)
			{
				break;
			}
		}
		return this.turrets[this.activeTurret + this.turretIndex];
	}

	/// <summary>
	/// After the phone outro, a random Backup line plays at frame 230. From frame 440 SetBountyHurt
	/// is called every frame, and from 1040 the phase ends once no hostiles are active in the area
	/// from x 6900.
	/// </summary>
	private void DoBackup()
	{
		if (this.time == 1)
		{
			this.PlayVoice("PhoneOutro", false, true, null);
		}
		if (this.time == 160)
		{
			this.SetAnim("phoneBackup", false);
		}
		if (this.time == 230)
		{
			this.PlayVoice("Backup" + UnityEngine.Random.Range(1, 7), true, true, null);
		}
		if (this.time == 380)
		{
			this.SetAnim("phoneDrop", false);
		}
		if (this.time == 420)
		{
			this.SetAnim("intro", false);
		}
		if (this.time >= 440)
		{
			this.os.SetBountyHurt("bounty", 0.1f);
		}
		if (this.time < 1040)
		{
			return;
		}
		if (this.os.GetActiveHostilesinRect(new Rect(new Rect(6900f, 0f, 1000f, 2000f))) == 0)
		{
			this.playStatus = "intro2";
			this.time = 0;
		}
	}

	/// <summary>
	/// The door animates in 10-frame steps from frame 301 and is hidden at 351. The boss stands at
	/// 361, loads at 410, and at 469 becomes hurtable and jumps to platform 1.
	/// </summary>
	private void DoIntro2()
	{
		if (this.time == 1)
		{
			this.PlayVoice("Intro2", true, true, null);
			this.nextTalk = Time.time + UnityEngine.Random.Range(10f, 15f);
		}
		switch (this.time - 300)
		{
		case 1:
			this.snd.PlayLevelGameSound("TeddyDoor", this.x - this.os.GetPlayerCenterX(), 1f);
			this.door.SetSprite(this.frames[47]);
			break;
		case 11:
			this.door.SetSprite(this.frames[48]);
			break;
		case 21:
			this.door.SetSprite(this.frames[49]);
			break;
		case 31:
			this.door.SetSprite(this.frames[50]);
			break;
		case 41:
			this.door.SetSprite(this.frames[51]);
			break;
		case 51:
			this.door.SetActive(false);
			break;
		case 61:
			this.door.SetActive(false);
			this.SetAnim("introstand", false);
			break;
		case 110:
			this.snd.PlayLevelGameSound("Sawed_Off_Load2", this.x - this.os.GetPlayerCenterX(), 1f);
			break;
		// Once the waves are cleared only pool turrets remain in the list, so stages and stage
		// become the number DoBackgroundTurrets can still bring in.
		case 169:
			this.SetCanBeHurt(true);
			this.StartJumpToPlatform(1);
			this.stages = this.turrets.Count;
			this.stage = this.stages;
			this.enemy.SetLayer("Enemies1");
			this.lastIdleTime = this.os.levelTime;
			break;
		}
	}

	/// <summary>
	/// Returns true when no live turret on that side is at or below the entry slot 336.
	/// </summary>
	private bool CanTurretEnter(int inDir)
	{
		for (int i = this.activeTurret; i < this.turrets.Count; i++)
		{
			if (this.turrets[i].GetFacing() == inDir && this.turrets[i].y >= 336f)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true only if every live turret on that side stays within y 192 to 336 after shifting
	/// by inY.
	/// </summary>
	private bool CanTurretsMove(int inDir, float inY)
	{
		for (int i = this.activeTurret; i < this.turrets.Count; i++)
		{
			if (this.turrets[i].GetFacing() == inDir && (this.turrets[i].y + inY < 192f || this.turrets[i].y + inY > 336f))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Refuses a move above 192, or to within 43.2 of any turret on the same side. The moving
	/// turret is 48 from its new y, so it never blocks itself.
	/// </summary>
	private bool CanTurretMove(EnemyTurret inTurret, float inY)
	{
		if (inTurret.y + inY < 192f)
		{
			return false;
		}
		for (int i = this.activeTurret; i < this.turrets.Count; i++)
		{
			if (this.turrets[i].GetFacing() == inTurret.GetFacing() && Mathf.Abs(this.turrets[i].y - (inTurret.y + inY)) < 43.199997f)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Shifts every live turret that faces inDir; callers check CanTurretsMove first.
	/// </summary>
	private void DoTurretsMove(int inDir, float inY)
	{
		if (this.moveSoundTime > 60)
		{
			this.snd.PlayLevelGameSound("SentryMoving", (float)(((inDir != 1) ? 7302 : 6951) - this.os.GetPlayerCenterX()), 1f);
			this.moveSoundTime = 0;
		}
		for (int i = this.activeTurret; i < this.turrets.Count; i++)
		{
			if (this.turrets[i].GetFacing() == inDir)
			{
				this.turrets[i].StartMoveRelative(inY);
			}
		}
	}

	/// <summary>
	/// speedX is not reset here, so the run accelerates from whatever speed was left.
	/// </summary>
	private void StartRun()
	{
		this.time = 0;
		this.SetAnim("run", false);
		this.playStatus = "run";
		this.LookAtTarget();
	}

	/// <summary>
	/// Checked in order each frame: kick, shoot, turning back for a player who got behind, moving,
	/// edge jumps or turns, then jumps toward the target height or away from the player.
	/// </summary>
	private void DoRun()
	{
		if (this.CheckCloseAttack(30, 22, -20, 0))
		{
			this.StartCloseAttack();
			return;
		}
		if (this.CheckShoot())
		{
			return;
		}
		// With no target, he turns when the player is more than 50 behind. The turn slides to
		// where one more step would land, kept inside the platform.
		if (this.targetPlatform == -1 && Mathf.Abs(this.player.locX - this.x) > 50f && ((this.dir == -1 && this.x < this.player.locX) || (this.dir == 1 && this.x > this.player.locX)))
		{
			this.StartTurn((int)Mathf.Clamp(this.x + this.speedX * (float)this.dir, (float)this.leftX, (float)this.rightX));
			return;
		}
		// Speed grows by 0.1 per frame up to maxSpeed, so a run from standstill reaches 2 after 20
		// frames.
		this.speedX = (this.speedX = Mathf.Min(this.speedX + 0.1f, this.maxSpeed));
		this.x += this.speedX * (float)this.dir;
		// Within 10 of the right edge, platform 0 drops to 3 if the target height is more than 15
		// off and otherwise climbs to 1, and platform 1 drops to 2. In other cases, or if the jump
		// is refused, he turns at the edge. The left edge mirrors this.
		if (this.dir > 0 && this.x > (float)(this.rightX - 10))
		{
			if (this.platformNr == 0)
			{
				if (Mathf.Abs(this.GetTargetY() - this.y) > 15f && this.StartJumpToPlatform(3))
				{
					return;
				}
				if (this.StartJumpToPlatform(1))
				{
					return;
				}
			}
			if (this.platformNr == 1 && this.StartJumpToPlatform(2))
			{
				return;
			}
			this.StartTurn(this.rightX);
			return;
		}
		else if (this.dir < 0 && this.x < (float)(this.leftX + 10))
		{
			if (this.platformNr == 2)
			{
				if (Mathf.Abs(this.GetTargetY() - this.y) > 15f && this.StartJumpToPlatform(3))
				{
					return;
				}
				if (this.StartJumpToPlatform(1))
				{
					return;
				}
			}
			if (this.platformNr == 1 && this.StartJumpToPlatform(0))
			{
				return;
			}
			this.StartTurn(this.leftX);
			return;
		}
		// When the target height is more than 15 off, he jumps if the player is up to 120 ahead or
		// within 6 behind. When level, he jumps away if the player is more than 220 ahead or more
		// than 20 behind.
		float distX = this.player.locX - this.x;
		if (Mathf.Abs(this.GetTargetY() - this.y) > 15f)
		{
			if (this.dir == 1 && distX > -6f && distX < 120f && this.StartJumpToTarget())
			{
				return;
			}
			if (this.dir == -1 && distX < 6f && distX > -120f && this.StartJumpToTarget())
			{
				return;
			}
		}
		else
		{
			if (this.dir == 1 && distX > 220f && this.StartJumpAwayFromPlayer())
			{
				return;
			}
			if (this.dir == -1 && distX < -220f && this.StartJumpAwayFromPlayer())
			{
				return;
			}
			if (this.dir == 1 && distX < -20f && this.StartJumpAwayFromPlayer())
			{
				return;
			}
			if (this.dir == -1 && distX > 20f && this.StartJumpAwayFromPlayer())
			{
				return;
			}
		}
	}

	/// <summary>
	/// Picks a neighbouring platform toward the target height. From 0 or 2 he goes down to 3 or up
	/// to 1, and from 1 toward the player's side. From 3 he goes up to 0 or 2 depending on which
	/// side of x 7120 he is on, and he stays put if the target is not higher.
	/// </summary>
	private bool StartJumpToTarget()
	{
		if (this.noJump > 0)
		{
			return false;
		}
		if (this.platformNr == 0 || this.platformNr == 2)
		{
			if (this.GetTargetY() > this.y)
			{
				return this.StartJumpToPlatform(3);
			}
			return this.StartJumpToPlatform(1);
		}
		else if (this.platformNr == 1)
		{
			if (this.player.locX > this.x)
			{
				return this.StartJumpToPlatform(2);
			}
			return this.StartJumpToPlatform(0);
		}
		else if (this.platformNr == 3)
		{
			if (this.GetTargetY() < this.y)
			{
				if (this.x < (float)(this.rightXArray[0] + this.leftXArray[2]) / 2f)
				{
					return this.StartJumpToPlatform(0);
				}
				return this.StartJumpToPlatform(2);
			}
		}
		return false;
	}

	/// <summary>
	/// From 0 or 1 the boss always jumps to 2. From 2 he goes to 0 only when x is left of 7080,
	/// otherwise to 1. From 3 he never jumps.
	/// </summary>
	private bool StartJumpAwayFromPlayer()
	{
		if (this.noJump > 0)
		{
			return false;
		}
		if (this.platformNr == 0 || this.platformNr == 1)
		{
			return this.StartJumpToPlatform(2);
		}
		if (this.platformNr == 2)
		{
			if (this.x < (float)(this.rightXArray[0] + this.leftXArray[1]) / 2f)
			{
				return this.StartJumpToPlatform(0);
			}
			return this.StartJumpToPlatform(1);
		}
		return false;
	}

	/// <summary>
	/// Refuses the current platform and the pairs 0-2 and 1-3. The landing x is 20 ahead, clamped
	/// to 10 inside the target span, and the jump is refused unless that point is at least 10 ahead
	/// in the facing direction. Example: at x 7065 facing right toward platform 1, 7085 clamps to
	/// 7098, which is 33 ahead, so the jump starts.
	/// </summary>
	private bool StartJumpToPlatform(int inPlatformNr)
	{
		if (this.noJump > 0 || inPlatformNr == this.platformNr)
		{
			return false;
		}
		if ((inPlatformNr == 0 && this.platformNr == 2) || (inPlatformNr == 2 && this.platformNr == 0) || (inPlatformNr == 1 && this.platformNr == 3) || (inPlatformNr == 3 && this.platformNr == 1))
		{
			return false;
		}
		float targetY = (float)this.platformYArray[inPlatformNr];
		float targetX = this.x + 20f * (float)this.dir;
		if (targetX > (float)(this.rightXArray[inPlatformNr] - 10))
		{
			targetX = (float)(this.rightXArray[inPlatformNr] - 10);
		}
		else if (targetX < (float)(this.leftXArray[inPlatformNr] + 10))
		{
			targetX = (float)(this.leftXArray[inPlatformNr] + 10);
		}
		if ((targetX < this.x + 10f && this.dir == 1) || (targetX > this.x - 10f && this.dir == -1))
		{
			return false;
		}
		this.toY = targetY;
		this.toX = targetX;
		this.SetPlatformNr(inPlatformNr);
		this.jumpEase.Start(0f, 30f, 20, false, false, true);
		// These speeds cover the distance in 40 frames, the airborne part of DoJump from frame 10
		// to frame 50.
		this.speedX = Mathf.Abs((this.toX - this.x) / 40f);
		this.speedY = (this.toY - this.y) / 40f;
		this.SetAnim("jump", true);
		this.playStatus = "jump";
		this.time = 0;
		return true;
	}

	/// <summary>
	/// Frames 0 to 9 are the crouch. At frame 10 dust spawns and the lift ease restarts. The boss
	/// moves on frames 11 to 49 and is snapped to toX and toY at 50, which also covers the one step
	/// skipped. At frame 60 the next action is chosen.
	/// </summary>
	private void DoJump()
	{
		if (this.time < 10)
		{
			return;
		}
		if (this.time == 10)
		{
			this.os.AddLandEffect2((int)this.x + this.dir * 4, (int)this.y, this.dir, true, true);
			this.jumpEase.Start(0f, 30f, 20, false, false, true);
		}
		else
		{
			// yOffset only lifts the drawn sprite, while x and y move in straight lines; the lift
			// peaks at 30 on frame 30 and is back to 0 by 50.
			this.yOffset = this.jumpEase.FrameEvent();
			if (this.time == 30)
			{
				this.jumpEase.Start(30f, 0f, 20, false, true, false);
			}
			if (this.time < 50)
			{
				this.x += this.speedX * (float)this.dir;
				this.y += this.speedY;
			}
			if (this.time == 50)
			{
				this.x = this.toX;
				this.y = this.toY;
				this.speedX = 0f;
				this.yOffset = 0f;
				this.snd.PlayLevelNoDuck("BountyLanding", 1f);
				this.os.AddLandEffect2((int)this.x, (int)this.y, this.dir, true, true);
			}
			if (this.time == 60)
			{
				if (this.GetUrgentAction())
				{
					return;
				}
				this.StartRun();
				return;
			}
		}
	}

	/// <summary>
	/// toX is the point DoTurn slides to before the boss flips direction.
	/// </summary>
	private void StartTurn(int inX)
	{
		this.SetAnim("turn", false);
		this.playStatus = "turn";
		this.time = 0;
		this.toX = (float)inX;
	}

	/// <summary>
	/// Slides toward toX for 10 frames with dust every 5 frames, then stops, reverses and lets
	/// GetUrgentAction pick the next move.
	/// </summary>
	private void DoTurn()
	{
		this.x = this.os.LimitSmoothTo(this.maxSpeed, this.x, this.toX, 10f, 0.2f);
		if (this.time > 9)
		{
			this.speedX = 0f;
			this.time = 0;
			this.SetDir(-this.dir, false);
			if (this.GetUrgentAction())
			{
				return;
			}
			this.StartRun();
		}
		else if (this.time % 5 == 0)
		{
			this.os.AddSlideEffect((int)this.x + this.dir * 6, (int)this.y, -this.dir, true, true);
		}
	}

	private void StartIdle()
	{
		this.time = 0;
		this.SetAnim("idle", false);
		this.playStatus = "idle";
	}

	/// <summary>
	/// Waits 120 frames before running, unless a kick or shot becomes possible first.
	/// </summary>
	private void DoIdle()
	{
		if (this.CheckCloseAttack(30, 22, -20, 0))
		{
			this.StartCloseAttack();
			return;
		}
		if (this.CheckShoot())
		{
			return;
		}
		if (this.time >= 120)
		{
			this.StartRun();
		}
	}

	/// <summary>
	/// A hit wakes an idle boss into a run, and the hit direction is always passed on as 0.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
	{
		if (this.playStatus == "idle")
		{
			this.StartRun();
		}
		return base.DoGetHurt(inVer, inVal, 0);
	}

	/// <summary>
	/// With an empty gun he reloads, unless a target platform is set, in which case the retreat
	/// comes first. Otherwise he shoots when the player is 10 to 160 away horizontally, within 20
	/// vertically and not hidden.
	/// </summary>
	private bool CheckShoot()
	{
		if (this.ammo == 0)
		{
			if (this.targetPlatform >= 0)
			{
				return false;
			}
			this.StartReload();
			return true;
		}
		else
		{
			if (Mathf.Abs(this.x - this.player.locX) > 10f && Mathf.Abs(this.x - this.player.locX) < 160f && Mathf.Abs(this.player.locY - this.y) < 20f && this.player.hideVal == 0)
			{
				this.StartShoot();
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// From a run the full aim animation plays; from any other state he starts already aimed.
	/// </summary>
	private void StartShoot()
	{
		this.speedX = 0f;
		this.LookAtPlayer();
		if (this.playStatus == "run")
		{
			this.SetAnim("aim", false);
		}
		else
		{
			this.SetAnim("aimed", false);
		}
		this.time = 0;
		this.playStatus = "shoot";
	}

	/// <summary>
	/// At frame 35 the shot fires five pellets at speed 10 with vertical speeds 0, ±0.7 and ±1.4.
	/// It also adds a muzzle effect and one more bullet 49 further ahead with its own parameters.
	/// </summary>
	private void DoShoot()
	{
		if (this.time == 35 && this.ammo > 0)
		{
			this.snd.PlayLevelGameSound("Enemy_Sawed_Off", this.x - this.os.GetPlayerCenterX(), 1f);
			this.SetAnim("shoot", true);
			float inX = this.x + 25f * (float)this.dir;
			float inSpeedX = 10f * (float)this.dir;
			this.os.AddEnemyBullet(0, inX, this.y - 27f, inSpeedX, 0f, this.dir, 1006, 1, false, 1, true);
			this.os.AddEnemyBullet(0, inX, this.y - 27f, inSpeedX, -0.7f, this.dir, 1006, 1, false, 1, true);
			this.os.AddEnemyBullet(0, inX, this.y - 27f, inSpeedX, 0.7f, this.dir, 1006, 1, false, 1, true);
			this.os.AddEnemyBullet(0, inX, this.y - 27f, inSpeedX, -1.4f, this.dir, 1006, 1, false, 1, true);
			this.os.AddEnemyBullet(0, inX, this.y - 27f, inSpeedX, 1.4f, this.dir, 1006, 1, false, 1, true);
			this.os.effects.AddEffect("sawedofffire", 2, (float)(25 * this.dir), -27f, 0f, 0f, this.dir, this.enemy.sprite, "Effects", 0, 0, null, 1, 1f, 1f);
			this.os.AddEnemyBullet(25, inX + (float)(49 * this.dir), this.y - 27f, inSpeedX, 0f, this.dir, 10001, -1, true, 1, true);
			this.ammo--;
		}
		// At frame 45, if the gun is empty and the player is level with him, he retreats instead
		// of reloading. From 0 or 2 he alternates between 3 and 1; from 1 or 3 he goes to 0 when x
		// is at most 7120, else to 2. GetUrgentAction reloads on arrival.
		if (this.time == 45)
		{
			if (this.ammo == 0)
			{
				if (this.playerGroundY == this.y)
				{
					switch (this.platformNr)
					{
					case 0:
						this.targetPlatform = ((this.targetPlaftormIndex % 2 != 0) ? 1 : 3);
						break;
					case 2:
						this.targetPlatform = ((this.targetPlaftormIndex % 2 != 0) ? 1 : 3);
						break;
					case 1:
					case 3:
						this.targetPlatform = ((this.x <= (float)((this.rightXArray[0] + this.leftXArray[2]) / 2)) ? 0 : 2);
						break;
					}
					this.targetPlaftormIndex++;
				}
				else
				{
					this.StartReload();
					return;
				}
			}
			if (this.GetUrgentAction())
			{
				return;
			}
			this.StartRun();
		}
	}

	/// <summary>
	/// Also ejects two shells, each with random backward and upward speed plus half the current
	/// speedY.
	/// </summary>
	private void StartReload()
	{
		this.SetAnim("reload", false);
		this.playStatus = "reload";
		this.time = 0;
		this.speedX = 0f;
		this.snd.PlayLevelGameSound("Sawed_Off_Load1", this.x - this.os.GetPlayerCenterX(), 1f);
		this.os.flyingObjects.StartShell(1, this.x + 20f * (float)this.dir, this.y - 28f, -(1.5f + UnityEngine.Random.value * 1f) * (float)this.dir, -(1.5f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
		this.os.flyingObjects.StartShell(1, this.x + 23f * (float)this.dir, this.y - 28f, -(1.5f + UnityEngine.Random.value * 1f) * (float)this.dir, -(1.5f + UnityEngine.Random.value * 2f) + this.speedY * 0.5f);
	}

	/// <summary>
	/// Ammo is refilled on frame 81; the second load sound plays at frame 55.
	/// </summary>
	private void DoReload()
	{
		if (this.time > 80)
		{
			this.ammo += 2;
			if (this.GetUrgentAction())
			{
				return;
			}
			this.StartIdle();
		}
		if (this.time == 55)
		{
			this.snd.PlayLevelGameSound("Sawed_Off_Load2", this.x - this.os.GetPlayerCenterX(), 1f);
		}
	}

	private void StartCloseAttack()
	{
		this.LookAtPlayer();
		this.SetAnim("closeattack", false);
		this.playStatus = "closeattack";
		this.time = 0;
	}

	private void DoCloseAttack()
	{
		if (this.time == 1)
		{
			// Alternates the clip number: 0 gives 1, 1 gives 2, and 2 gives 1 again.
			this.attackNr = this.attackNr % 2 + 1;
			this.PlayVoice("Attack" + this.attackNr + this.enemyVersion, false, true, null);
		}
		// The hit lands only on frame 5, and only if the player is still within the slightly wider
		// 35 by 27 range.
		if (this.time == 5 && this.CheckCloseAttack(35, 27, -20, 0))
		{
			this.os.DoBeHurt(new Hurt.Melee("kick", this.player.locX - 10f * (float)this.enemy.direction, this.player.locY - 25f, 1.7f, -2.2f, null, false));
		}
		if (this.time > 60)
		{
			if (this.GetUrgentAction())
			{
				return;
			}
			this.StartRun();
		}
	}

	/// <summary>
	/// Keeps leftX and rightX in step with platformNr. Jumps call this at takeoff, so while
	/// airborne platformNr already names the destination.
	/// </summary>
	private void SetPlatformNr(int inNr)
	{
		this.platformNr = inNr;
		this.leftX = this.leftXArray[this.platformNr];
		this.rightX = this.rightXArray[this.platformNr];
	}

	/// <summary>
	/// On the first dying frame, silences every live turret and removes its laser.
	/// </summary>
	protected override void DoDying()
	{
		base.DoDying();
		if (this.time == 1)
		{
			for (int i = this.activeTurret; i < this.turrets.Count; i++)
			{
				this.turrets[i].StopWeaponSoundLoopInstant();
				this.turrets[i].RemoveLaser();
			}
		}
	}

	/// <summary>
	/// Also kills the rig, lever and door sprites and nulls them, so a second call skips them.
	/// </summary>
	public override void Kill()
	{
		base.Kill();
		if (this.rigg != null)
		{
			for (int i = 0; i < 4; i++)
			{
				this.rigg[i].Kill();
			}
			this.rigg = null;
		}
		if (this.lever != null)
		{
			this.lever.Kill();
			this.lever = null;
		}
		if (this.door != null)
		{
			this.door.Kill();
			this.door = null;
		}
	}

	/// <summary>
	/// Snaps the camera and restores the intro animation and the lever.
	/// </summary>
	public override void StartFromCheckpoint()
	{
		base.StartFromCheckpoint();
		this.camPos = this.GetCamPos(true);
		this.SetAnim("intro", false);
		this.lever.SetActive(true);
	}
}
