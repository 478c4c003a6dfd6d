/*
 * Drives one ninja enemy from its entrance to its death. The constructor loads sounds and
 * animations and rolls a per-instance run speed and `pause`. Entrances are a rappel, a smoke puff,
 * or the base entrance; each is stepped by DoFrame or handled in StartFromAppear and ends in PLAY
 * status with StartRun. In play, DoPlay picks a handler from the `playStatus` string each frame,
 * and each handler counts `time` to schedule its steps. Start* and Check* methods choose the next
 * action by writing `toX`, `toY`, `jumpLength` and speeds, which the Do* handlers then read.
 * Vanishing teleports the ninja next to the player, and it comes back through the puff entrance.
 */
using UnityEngine;

public class EnemyNinja : EnemyBase
{
	/// <summary>
	/// Frame count of the current jump or jump kick. CheckJumpOK sets it to inLength+pause,
	/// CheckJumpBack to 36+pause and StartJumpKick to 60. DoJump and DoJumpKick divide by it and
	/// split the arc at its half.
	/// </summary>
	private float jumpLength;

	private bool rotate;

	/// <summary>
	/// Per-instance delay, at least 1, so the `time % pause` tests never divide by zero. It
	/// throttles jumps, spaces attacks and offsets several end times.
	/// </summary>
	private int pause;

	/// <summary>
	/// Counts qualifying non-forced jump chances in CheckJumpOK; only every pause-th one actually
	/// jumps.
	/// </summary>
	private int pauseTime;

	/// <summary>
	/// Set to 50 by a melee hit and counted down in DoPlay. While it is above zero, jumping at the
	/// player, close attacks, kicks and timed throws are blocked.
	/// </summary>
	private int hurtTime;

	/// <summary>
	/// True when the last hit came from a direction other than the facing one; it selects the
	/// "_back" fall, bounce and dead animations.
	/// </summary>
	private bool backFall;

	private float groundY;

	/// <summary>
	/// Makes the half-health knockdown happen only once per ninja.
	/// </summary>
	private bool hasFallen;

	private bool toPuff;

	/// <summary>
	/// Cooldown in run frames before another sword attack; StartSwordAttack's caller sets it to 30.
	/// </summary>
	private int closeAttackTime;

	/// <summary>
	/// Rope sprite shown during the rappel entrance. DoRappell or Kill removes it.
	/// </summary>
	private SpriteObject rope;

	/// <summary>
	/// Turns since the last reappearance. Once it exceeds 1, the next turn request makes the ninja
	/// vanish instead. DoDisappear resets it to 0.
	/// </summary>
	private int turnTimes;

	/// <summary>
	/// Copy of inAlternative. 0 picks the mono-katana sounds and the buzz effect on sword hits, and
	/// 2 disables the swosh dash.
	/// </summary>
	private int version;

	/// <summary>
	/// Jump kicks since the last swosh; it starts at pause % 2, so 0 or 1. A swosh is only tried
	/// once it exceeds 1.
	/// </summary>
	private int kicks;

	/// <summary>
	/// Height where DoFall began. Landing counts only at or below it, so the upward pop at the
	/// start of a fall is not taken as a landing.
	/// </summary>
	private float fallY;

	/// <summary>
	/// Only "hunt" lets DoRun try CheckJumpToPlayer.
	/// </summary>
	private string runStatus = "hunt";

	private float runSpeed = 2f;

	/// <summary>
	/// Horizontal tile distances tried by CheckJumpOK, by index. Index 0 means 3 tiles, 48 px.
	/// Putting 3 before 2 and 1 makes the first choice a longer hop.
	/// </summary>
	private int[] jumpXorder = new int[16]
	{
		3,
		2,
		1,
		4,
		5,
		6,
		7,
		8,
		9,
		10,
		11,
		12,
		13,
		14,
		15,
		16
	};

	/// <summary>
	/// Set by StopHuntMode. It makes DoDisappear clear playStatus after the vanish, so the ninja
	/// does not teleport back.
	/// </summary>
	private bool dontappear;

	public EnemyNinja(Main inMain, int inX, int inY, int inEnemyVersion = 22, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false)
	{
		SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 3, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inWeapon, inAmmo, null, inHealthPickup, inNoTokenDrop);
		snd.AddLevelClipsFromId("shuriken");
		snd.AddLevelClipsFromId("katanamono");
		snd.AddLevelClip("KatanaHit", "Audio/Weapons/KatanaHit");
		gender = 2;
		string audioPath = "Audio/Enemies/Ninja/";
		// The loop bound is inclusive, so it loads NinjaAttack0 to NinjaAttack6. Clip 0 opens a
		// jump kick, clip 6 starts the swosh, and Random.Range(1, 6) picks among 1 to 5 because
		// its integer maximum is exclusive.
		for (int i = 0; i <= 6; i++)
		{
			snd.AddLevelClip("NinjaAttack" + i, audioPath + "NinjaAttack" + i);
		}
		snd.AddLevelClip("NinjaAppear", audioPath + "NinjaAppear");
		snd.AddLevelClip("NinjaDisappear", audioPath + "NinjaDisappear");
		snd.AddLevelClip("NinjaPreAttack", audioPath + "NinjaPreAttack");
		// The clip set loaded here must match the names DoSwordAttack plays for the same version.
		if (inAlternative == 0)
		{
			snd.AddLevelClip("MonoKatanaHit", "Audio/Weapons/MonoKatanaHit");
			snd.AddLevelClip("MonoKatanaSwoosh", "Audio/Weapons/MonoKatanaSwoosh");
		}
		else
		{
			snd.AddLevelClip("KatanaHitEnemies", "Audio/Enemies/Enemies/KatanaHitEnemies");
			snd.AddLevelClip("KatanaSwooshEnemies", "Audio/Enemies/Enemies/KatanaSwooshEnemies");
		}
		version = inAlternative;
		AddAnim("ninja_idle", new int[2] { 14, 1000 });
		AddAnim("ninja_run", new int[12]
		{
			0, 6, 1, 4, 2, 5, 3, 6, 4, 4,
			5, 5
		});
		AddAnim("ninja_turn", new int[2] { 21, 1000 });
		AddAnim("ninja_endturn", new int[2] { 23, 1000 });
		AddAnim("ninja_startjump", new int[4] { 23, 8, 22, 1000 });
		AddAnim("ninja_backjump", new int[2] { 22, 1000 });
		AddAnim("ninja_rotate", new int[2] { 26, 1000 });
		AddAnim("ninja_land", new int[4] { 22, 10, 27, 1000 });
		AddAnim("ninja_jumpkick", new int[8] { 23, 6, 22, 6, 24, 18, 25, 1000 });
		AddAnim("ninja_attack1", new int[18]
		{
			14, 6, 15, 4, 48, 4, 49, 4, 50, 4,
			49, 4, 48, 4, 16, 15, 15, 1000
		});
		AddAnim("ninja_throw", new int[8] { 18, 6, 19, 16, 20, 12, 18, 1000 });
		AddAnim("ninja_attack2", new int[16]
		{
			14, 6, 15, 4, 48, 4, 49, 4, 50, 4,
			49, 4, 48, 4, 17, 1000
		});
		AddAnim("ninja_swosh", new int[2] { 17, 1000 });
		AddAnim("ninja_endattack2", new int[4] { 25, 10, 27, 1000 });
		AddAnim("ninja_disappear", new int[6] { 18, 10, 30, 10, 31, 1000 });
		AddAnim("ninja_rappell", new int[2] { 28, 1000 });
		AddAnim("ninja_kickback", new int[2] { 0, 1000 });
		AddAnim("ninja_fall", new int[6] { 10, 20, 11, 20, 12, 1000 });
		AddAnim("ninja_dead", new int[2] { 13, 1000 });
		AddAnim("ninja_bounce", new int[2] { 12, 1000 });
		AddAnim("ninja_fall_back", new int[6] { 6, 20, 7, 20, 8, 1000 });
		AddAnim("ninja_bounce_back", new int[2] { 8, 1000 });
		AddAnim("ninja_dead_back", new int[2] { 9, 1000 });
		AddAnim("ninja_rollover", new int[4] { 12, 10, 9, 1000 });
		AddAnim("ninja_getup", new int[8] { 43, 10, 44, 6, 45, 6, 46, 1000 });
		AddAnim("ninja_puffappear", new int[2] { 32, 1000 });
		// Each ninja gets a slightly different top speed; a random fraction in [0,1) gives 1.7 up
		// to 2.3.
		runSpeed = 1.7f + os.GetRandomNumber() * 0.6f;
		// Without an entrance the ninja runs at once; otherwise StartFromAppear starts it later.
		if (!appear)
		{
			status = PLAY;
			StartRun();
		}
		// A random fraction in [0,1) gives 1 to 24. For example, 0.4 gives 9 + 1 = 10.
		pause = (int)(os.GetRandomNumber() * 24f) + 1;
		pauseTime = 0;
		kicks = pause % 2;
		type = Type.Human;
		// Standard standing hit box. DoJump shrinks it while spinning, and DoPlay restores it once
		// grounded outside a jump.
		SetHitSize(12, 12, 40, 0, inCanHurtPlayer: true);
	}

	/// <summary>
	/// appearVersion 1 lowers the ninja on a rope and 2 makes it puff in; both park the sprite at
	/// -1000 while x and y keep the landing spot that DoRappell and DoPuffEnter place it at.
	/// Versions 6 and 8 use the base entrance and then run. Zeroing time makes the entrance timings
	/// start from 0.
	/// </summary>
	protected override void StartFromAppear()
	{
		if (appearVersion == 1)
		{
			SetAnim("ninja_rappell", inForce: false);
			status = "rappell";
			EnemySetPos(x, -1000f);
			gfx.SetAppearColor(enemy.renderer);
			rope = new SpriteObject(main, "rope", base.frames[47], (int)x, -1000, null, "Level", 10, 1f, 400f, true);
			noAim = true;
		}
		else if (appearVersion == 2)
		{
			SetAnim("ninja_puffappear", inForce: false);
			status = "puff";
			EnemySetPos(x, -1000f);
			os.effects.AddEffect(gfx.GetSpriteFrames(frames, 33, 34, 35, 36, 37, 38, 39, 40, 41), 4, (int)x, (int)y);
			snd.PlayLevelGameSound("NinjaAppear", x - os.GetPlayerCenterX());
		}
		else if (appearVersion == 6 || appearVersion == 8)
		{
			base.StartFromAppear();
			StartRun();
			UpdateAnim();
			EnemySetPos(x, y);
		}
		time = 0;
	}

	/// <summary>
	/// If a vanish has already started, the ninja is hidden at once; otherwise a vanish is started.
	/// Either way `dontappear` keeps it from coming back.
	/// </summary>
	public override void StopHuntMode()
	{
		if (status == PLAY)
		{
			if (playStatus == "disappear")
			{
				enemy.SetActive(false);
				playStatus = "";
			}
			else
			{
				SetAnimPlayStatus("ninja_disappear", "disappear", inForce: false);
				toPuff = false;
			}
			dontappear = true;
		}
	}

	public override void Kill()
	{
		base.Kill();
		if (rope != null)
		{
			rope.Kill();
		}
	}

	/// <summary>
	/// The knockdown fires the first time health reaches half of startHealth, using integer
	/// division. With startHealth 100, it fires at 50 or less.
	/// </summary>
	protected override void ReactFromHurt(string inVer, int inVal, int inDir = 0)
	{
		if (inVer == "melee")
		{
			hurtTime = 50;
		}
		if (!hasFallen && health <= startHealth / 2)
		{
			hasFallen = true;
			StartFall(inVer, inVal, inDir);
		}
	}

	/// <summary>
	/// Score, pickup, fall and death sound come before base.StartDying, so the fall state is
	/// already set when the base class runs.
	/// </summary>
	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		CheckScore();
		CheckLeaveHealthPickup();
		StartFall(inVer, inVal, inDir);
		snd.PlayDeath(2, x - os.GetPlayerCenterX());
		base.StartDying(inVer, inVal, inDir);
	}

	/// <summary>
	/// inVal is capped at 50. DoFall moves by speedX*dir, and dir*dir is 1, so the push each frame
	/// is inDir*inVal/10. For example, inVal 30, dir 1 and inDir -1 give speedX -3, a leftward
	/// slide of 3 px a frame, with speedY -3 lifting the body.
	/// </summary>
	private void StartFall(string inVer, int inVal, int inDir)
	{
		backFall = inDir != dir;
		if (inVal > 50)
		{
			inVal = 50;
		}
		speedX = (float)dir * (float)inDir * ((float)inVal / 10f);
		speedY = (float)(-inVal) / 10f;
		enemy.SetRotation(0);
		groundY = y;
		if (backFall)
		{
			SetAnimPlayStatus("ninja_fall_back", "fall", inForce: false);
		}
		else
		{
			SetAnimPlayStatus("ninja_fall", "fall", inForce: false);
		}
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
	/// Steps the entrance statuses that are not PLAY.
	/// </summary>
	protected override void DoFrame(string inStatus)
	{
		if (inStatus == "rappell")
		{
			DoRappell();
		}
		else if (inStatus == "puff")
		{
			DoPuffEnter();
		}
	}

	/// <summary>
	/// For time 0 to 100 the body drops from 210 px above y to 10 px above it, because the offset
	/// is 10 + (200 - 2*time). The rope top trails 400 px above. At 101 the ninja lands and can be
	/// hurt. From 101 to 110 the rope scale shrinks from 361 to 1 in steps of 40. From 112 on it
	/// plays.
	/// </summary>
	private void DoRappell()
	{
		if (time <= 100)
		{
			EnemySetPos(x, y - 10f - (float)(200 - time * 2));
			if (rope != null)
			{
				rope.SetPosY(enemy.y - 400f);
			}
		}
		else if (time == 101)
		{
			SetNormalColor();
			SetAnim("ninja_land", inForce: false);
			EnemySetPos(x, y);
			SetCanBeHurt(inCanBeHurt: true);
		}
		else if (time >= 112)
		{
			noAim = false;
			status = PLAY;
			StartRun();
			if (rope != null)
			{
				rope.Kill();
				rope = null;
			}
		}
		if (time > 100 && time <= 110 && rope != null)
		{
			rope.SetScaleY(401 - (time - 100) * 40);
		}
	}

	/// <summary>
	/// The sprite is placed at frame 16 while the puff effect plays, and play starts at frame 20
	/// with time reset.
	/// </summary>
	private void DoPuffEnter()
	{
		if (time == 16)
		{
			EnemySetPos(x, y);
		}
		if (time == 20)
		{
			status = PLAY;
			StartRun();
			time = 0;
			UpdateAnim();
			EnemySetPos(x, y);
		}
	}

	/// <summary>
	/// A 45% chance to throw when the player is within 50 px vertically, more than 50 px away
	/// horizontally, and the ninja is not burning.
	/// </summary>
	private bool CheckRandomThrow()
	{
		if (os.GetRandomNumber() < 0.45f && Mathf.Abs(player.locY - y) < 50f && Mathf.Abs(player.locX - x) > 50f && flameLength == 0)
		{
			StartThrow();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The hit box restore depends on hitBottom, so it waits until a jump has ended. Falling more
	/// than two tiles below the map, with the hitTop margin, counts as a death unless dontDie is
	/// set.
	/// </summary>
	protected override void DoPlay()
	{
		if (hurtTime > 0)
		{
			hurtTime--;
		}
		if (playStatus == "run")
		{
			DoRun();
		}
		else if (playStatus == "jump")
		{
			DoJump();
		}
		else if (playStatus == "turn")
		{
			DoTurn();
		}
		else if (playStatus == "jumpkick")
		{
			DoJumpKick();
		}
		else if (playStatus == "throw")
		{
			DoThrow();
		}
		else if (playStatus == "swordattack")
		{
			DoSwordAttack();
		}
		else if (playStatus == "swoshattack")
		{
			DoSwoshAttack();
		}
		else if (playStatus == "fall")
		{
			DoHurtFall();
		}
		else if (playStatus == "getup")
		{
			DoGetUp();
		}
		else if (playStatus == "disappear")
		{
			DoDisappear();
		}
		if (hitBottom > 0 && playStatus != "jump")
		{
			SetHitSize(12, 12, 40, 0, inCanHurtPlayer: true);
		}
		if (y > (float)((os.maxY + 2) * os.tileSize) + hitTop && !dontDie)
		{
			snd.PlayDeathFromFall(gender, x - os.GetPlayerCenterX());
			StartDying("outside", 0, dir);
		}
	}

	/// <summary>
	/// Checks run in a fixed order: the throw roll at frame 10, then the bullet dodge, then moving.
	/// Every branch that begins another action puts x back to startX, so the tentative step is
	/// undone.
	/// </summary>
	private void DoRun()
	{
		if (time == 10 && CheckRandomThrow())
		{
			return;
		}
		if (CheckJumpAwayFromBullet())
		{
			return;
		}
		// StartRun sets the speed to a fifth of runSpeed. Adding a tenth each frame reaches full
		// speed after about 8 frames.
		if (speedX < runSpeed)
		{
			speedX += runSpeed / 10f;
		}
		float startX = x;
		x += (float)dir * speedX;
		// Distance to where the player will be in about 30 frames at the current speed.
		float distX = Mathf.Abs(x - (player.locX + player.speedX * 30f));
		float distY = Mathf.Abs(y - 8f - player.locY);
		if (runStatus == "hunt" && hurtTime == 0 && CheckJumpToPlayer())
		{
			x = startX;
		}
		else if (os.IsLocWall(x + (float)(24 * dir), y - 8f, true, false, true) || os.IsLocWall(x + (float)(4 * dir), y - 8f, true, false, true))
		{
			x = startX;
			if (!CheckJumpOverGap())
			{
				if (time < 3 || turnTimes > 1)
				{
					SetAnimPlayStatus("ninja_disappear", "disappear", inForce: false);
					toPuff = false;
				}
				else
				{
					StartTurn();
				}
			}
		}
		else if (!os.IsLocGround((int)x + 20 * dir, (int)y))
		{
			x = startX;
			if (!CheckJumpOverGap())
			{
				SetAnimPlayStatus("ninja_disappear", "disappear", inForce: false);
				toPuff = false;
			}
		}
		else
		{
			if (closeAttackTime > 0)
			{
				closeAttackTime--;
			}
			if (closeAttackTime == 0 && hurtTime == 0 && CheckCloseAttack(50, 30, -15, 32 * dir) && os.player.InPlay() && flameLength == 0)
			{
				x = startX;
				StartSwordAttack();
				closeAttackTime = 30;
			}
			else
			{
				// Every 30 frames with the player behind: the ninja vanishes if the player is more
				// than 70 px off vertically or 290 px away, or after two turns. Otherwise it
				// turns.
				if (time % 30 == 0 && ((dir == 1 && player.locX < x) || (dir == -1 && player.locX > x)))
				{
					if (Mathf.Abs(player.locY - y) > 70f || Mathf.Abs(player.locX - x) > 290f || turnTimes > 1)
					{
						SetAnimPlayStatus("ninja_disappear", "disappear", inForce: false);
						toPuff = false;
					}
					else
					{
						x = startX;
						StartTurn();
					}
				}
				else if (hurtTime == 0 && y <= player.locY && distY < 40f && distX < 120f && ((dir == 1 && player.locX > x) || (dir == -1 && player.locX < x && Mathf.Abs(player.locX - x) > 40f)) && !os.IsLocWall(x + (float)(132 * dir), y - 8f, true, false, true) && os.IsLocGround((int)x + 120 * dir, (int)y + 8) && player.InPlay() && flameLength == 0 && time % pause == 0)
				{
					// A 35% chance to throw. Otherwise, after at least two kicks, a 40% chance to
					// try a swosh. Otherwise a jump kick, which increments kicks.
					if (os.GetRandomNumber() < 0.35f)
					{
						StartThrow();
					}
					else if (kicks > 1 && os.GetRandomNumber() < 0.4f && CheckStartSwoshAttack())
					{
						kicks = 0;
					}
					else
					{
						kicks++;
						x = startX;
						StartJumpKick();
					}
				}
				else if (hurtTime == 0 && time > 120 + pause && Mathf.Abs(player.locY - y) < 30f)
				{
					time = 0;
					if (flameLength == 0)
					{
						x = startX;
						StartThrow();
					}
				}
			}
		}
	}

	/// <summary>
	/// Dashes 180 px ahead in 50 frames, so speedX carries the sign: 180/50 = 3.6 px a frame. The
	/// target must be ground with free space above, and there must be no wall in between. inQuick
	/// sets time to 20, cutting the windup before the dash starts at 31.
	/// </summary>
	private bool CheckStartSwoshAttack(bool inQuick = false)
	{
		if (version == 2)
		{
			return false;
		}
		if (Mathf.Abs(player.locY - y) < 32f && ((dir == 1 && player.locX > x) || (dir == -1 && player.locX < x)) && Mathf.Abs(player.locX - x) <= 120f && os.IsLocGround((int)x + 180 * dir, (int)y + 8) && !os.IsLocGround((int)x + 180 * dir, (int)y - 8) && !os.CheckWallBetweenPoints(x, y, x + (float)(180 * dir), y))
		{
			SetAnimPlayStatus("ninja_attack2", "swoshattack", inForce: false);
			toX = x + (float)(180 * dir);
			speedX = (toX - x) / 50f;
			if (inQuick)
			{
				time = 20;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The dash moves from frame 31 to 79: 49 frames at 3.6 px, about 176 px. The hit test repeats
	/// on every dash frame, and the run resumes at 100+pause.
	/// </summary>
	private void DoSwoshAttack()
	{
		if (time == 1)
		{
			snd.PlayLevelGameSound("NinjaPreAttack", x - os.GetPlayerCenterX());
		}
		if (time == 31)
		{
			SetAnim("ninja_swosh", inForce: false);
			snd.PlayLevelGameSound("NinjaAttack6", x - os.GetPlayerCenterX());
		}
		if (time > 30 && time < 80)
		{
			x += speedX;
			EnemySetPos(x, y);
			if (CheckCloseAttack(50, 30, -15, 32 * dir) && os.player.InPlay())
			{
				player.SetHit(dir, 3f, -3f, 20, false, Hurt.Source.hostile);
				player.ApplyEffectBzz(60, 0);
				snd.PlayLevelGameSound("MonoKatanaHit", x - os.GetPlayerCenterX());
			}
		}
		if (time == 80)
		{
			SetAnim("ninja_endattack2", inForce: false);
		}
		if (time >= 100 + pause)
		{
			StartRun();
		}
	}

	/// <summary>
	/// speedX is a magnitude along dir. Negating it when LookAtPlayer flips dir keeps SlowDown
	/// sliding the same way in the world.
	/// </summary>
	private void StartSwordAttack()
	{
		int oldDir = dir;
		LookAtPlayer();
		if (oldDir != dir)
		{
			speedX = 0f - speedX;
		}
		SetAnimPlayStatus("ninja_attack1", "swordattack", inForce: false);
	}

	/// <summary>
	/// Friction of 0.1 a frame toward zero, clamped so the speed never crosses zero. A step that
	/// would leave the ground is undone. Dust puffs appear at frames 0 and 3 of every 8, 4 to 11 px
	/// behind or ahead.
	/// </summary>
	private void SlowDown()
	{
		if (speedX > 0f)
		{
			speedX -= 0.1f;
			if (speedX < 0f)
			{
				speedX = 0f;
			}
		}
		else if (speedX < 0f)
		{
			speedX += 0.1f;
			if (speedX > 0f)
			{
				speedX = 0f;
			}
		}
		if (speedX != 0f)
		{
			float oldX = x;
			x += (float)dir * speedX;
			if (!os.IsLocGround((int)x, (int)y))
			{
				x = oldX;
			}
			if (time % 8 == 0)
			{
				os.AddLandEffect((int)x - Random.Range(4, 12), (int)y, dir);
			}
			if (time % 8 == 3)
			{
				os.AddLandEffect((int)x + Random.Range(4, 12), (int)y, dir);
			}
		}
	}

	/// <summary>
	/// The only hit test is at frame 30, right after the swing sound at 26. A bullet dodge can cut
	/// the attack short, and the run resumes at 76.
	/// </summary>
	private void DoSwordAttack()
	{
		SlowDown();
		if (CheckJumpAwayFromBullet())
		{
			return;
		}
		if (time == 1)
		{
			snd.PlayLevelGameSound("NinjaPreAttack", x - os.GetPlayerCenterX());
		}
		if (time == 26)
		{
			snd.PlayLevelGameSound("NinjaAttack" + Random.Range(1, 6), x - os.GetPlayerCenterX());
		}
		if (time == 30)
		{
			if (CheckCloseAttack(50, 30, -15, 32 * dir) && os.player.InPlay())
			{
				int damage = 20;
				if (version == 0)
				{
					player.ApplyEffectBzz(60, 0);
					damage = 20;
					snd.PlayLevelGameSound("MonoKatanaHit", x - os.GetPlayerCenterX());
				}
				else
				{
					snd.PlayLevelGameSound("KatanaHitEnemies", x - os.GetPlayerCenterX());
				}
				player.SetHit(dir, 3f, -3f, damage, false, Hurt.Source.hostile);
			}
			else if (version == 0)
			{
				snd.PlayLevelGameSound("MonoKatanaSwoosh", x - os.GetPlayerCenterX());
			}
			else
			{
				snd.PlayLevelGameSound("KatanaSwooshEnemies", x - os.GetPlayerCenterX());
			}
		}
		if (time >= 76)
		{
			StartRun();
		}
	}

	/// <summary>
	/// With StartJumpKick's values, speedX = 120*dir/60 = 2*dir. Before frame 31 the ninja moves at
	/// 0.6×. After that it moves at 1.4× plus a fading 0.8× boost, about 2.2× at 31 and 1.4× at 60.
	/// The height eases up 30 px by frame 30 and back down by 60.
	/// </summary>
	private void DoJumpKick()
	{
		if (time == 1)
		{
			speedX = (toX - x) / jumpLength;
			snd.PlayLevelGameSound("NinjaAttack0", x - os.GetPlayerCenterX());
		}
		if (time == 30)
		{
			snd.PlayLevelGameSound("NinjaAttack" + Random.Range(1, 6), x - os.GetPlayerCenterX());
		}
		float oldX = x;
		float moveX;
		if (time < 31)
		{
			moveX = speedX * 0.6f;
		}
		else
		{
			float slowFactor = 1f - (float)(time - 30) / 30f;
			moveX = speedX * 1.4f + slowFactor * (speedX * 0.8f);
		}
		if (time == 30 || time == 33)
		{
			os.effects.AddEffect("smoke2", 4, x - (float)(12 * dir), y - 20f, 0f, 0f, dir);
		}
		x += moveX;
		if (os.IsLocWall(x, y, true, false, true))
		{
			x = oldX;
		}
		if ((float)time <= jumpLength / 2f)
		{
			y = toY + os.EaseOut(time, 0f, -30f, jumpLength / 2f);
		}
		else if ((float)time > jumpLength / 2f && (float)time <= jumpLength)
		{
			y = toY + os.EaseIn(time - (int)(jumpLength / 2f), -30f, 0f, jumpLength / 2f);
		}
		// Landing pose at frame 52; the final frame snaps back into the run at full speed.
		if (time == (int)jumpLength - 8)
		{
			x = oldX;
			SetAnim("ninja_land", inForce: false);
		}
		if (time == (int)jumpLength)
		{
			x = oldX;
			os.AddLandEffect((int)x, (int)y, dir);
			speedX = runSpeed;
			SetAnimPlayStatus("ninja_run", "run", inForce: false);
		}
		// The kick can hit only at frames 40 and 50, and not while the ninja itself is recovering
		// from a hurt.
		if (time > 30 && (float)time < jumpLength - 7f && time % 10 == 0 && hurtTime == 0)
		{
			CheckJumpKickHit();
		}
	}

	private bool CheckJumpKickHit()
	{
		if (os.player.InPlay() && CheckPlayerHit(x + (float)(14 * dir), y, 30f, 26f))
		{
			snd.PlayPunch();
			player.SetHit(dir, 3f, -3f, 20, false, Hurt.Source.hostile);
			return true;
		}
		return false;
	}

	/// <summary>
	/// speedY*jumpLength equals the target's height offset, so y follows a straight line toward the
	/// target plus an arc rising jumpLength px at the midpoint. For example, pause 10 with the
	/// default 46 gives a 56-frame jump peaking 56 px high.
	/// </summary>
	protected void DoJump()
	{
		if (time == 1)
		{
			speedX = (toX - x) / jumpLength;
			snd.PlayLevelGameSound("NinjaAttack" + Random.Range(1, 6), x - os.GetPlayerCenterX());
		}
		float oldX = x;
		x += speedX;
		if (os.IsLocWall(x, y, true, false, true))
		{
			x = oldX;
		}
		if ((float)time <= jumpLength / 2f)
		{
			y = toY + speedY * (float)time + os.EaseOut(time, 0f, 0f - jumpLength, jumpLength / 2f);
		}
		else if ((float)time > jumpLength / 2f && (float)time <= jumpLength)
		{
			y = toY + speedY * (float)time + os.EaseIn(time - (int)(jumpLength / 2f), 0f - jumpLength, 0f, jumpLength / 2f);
		}
		// Only rotating jumps between frame 5 and jumpLength-15 spin. The sprite is lifted 18 px
		// with a shorter box. The angle snaps to quarter turns, one every 2.5 frames: at frame 14,
		// (int)(5*0.4) = 2, which is 180 degrees.
		if ((float)time <= 4f || !((float)time < jumpLength - 14f) || !rotate)
		{
			SetHitSize(12, 12, 40, 0, inCanHurtPlayer: true);
		}
		else
		{
			y -= 18f;
			SetHitSize(12, 12, 22, 18, inCanHurtPlayer: true);
			enemy.SetRotation((int)((float)(time - 9) * 36f / 90f) * 90 * -dir);
		}
		if (time == 4 && rotate)
		{
			SetAnim("ninja_rotate", inForce: false);
		}
		else if (time == (int)jumpLength - 14)
		{
			x = oldX;
			SetAnim("ninja_land", inForce: false);
			enemy.SetRotation(0);
		}
		// y snaps to the 16 px grid on landing, so the feet rest on a tile edge.
		if (time == (int)jumpLength)
		{
			y = (int)(y / 16f) * 16;
			x = oldX;
			os.AddLandEffect((int)x, (int)y, dir);
			StartRun();
			if ((dir > 0 && player.locX < x) || (dir < 0 && player.locX > x))
			{
				player.InPlay();
			}
		}
	}

	/// <summary>
	/// Over frames 0 to 19 the speed eases to zero. The ninja holds still through 29, flips
	/// direction at 24, and eases back up from 30 to reach speedX at 50. dir is multiplied in, so
	/// after the flip it moves the new way.
	/// </summary>
	protected void DoTurn()
	{
		float moveX = 0f;
		if (time < 20)
		{
			moveX = speedX * (1f - (float)time / 20f);
		}
		else if (time >= 30)
		{
			moveX = speedX * (float)(time - 30) / 20f;
		}
		if (os.IsLocWall(x + (float)dir * moveX, y - 8f, true, false, true))
		{
			moveX = 0f;
		}
		else
		{
			_ = os.IsLocGround((int)x, (int)y + 8);
		}
		x += (float)dir * moveX;
		if (time == 6)
		{
			os.effects.AddEffect("smoke2", 4, x, y - 8f, dir, 0f, dir);
		}
		if (time == 24)
		{
			SetDir(-dir, false);
			SetAnim("ninja_endturn", inForce: false);
			snd.PlayLevelGameSound("NinjaAttack" + Random.Range(1, 6), x - os.GetPlayerCenterX());
		}
		if (time == 32)
		{
			SetAnim("ninja_run", inForce: false);
		}
		if (time == 50)
		{
			playStatus = "run";
			time = 0;
		}
	}

	/// <summary>
	/// Used only when the player stands on ground at a different height. For a player above, it
	/// tries rises of 5 down to 1 tiles with spinning jumps. For a player below, it tries drops of
	/// 6 down to 1. Each height is tried at every jumpXorder distance.
	/// </summary>
	private bool CheckJumpToPlayer()
	{
		if (player.status != "ground")
		{
			return false;
		}
		if ((float)player.locY == y)
		{
			return false;
		}
		int inX = (int)x + dir * 8;
		if ((float)player.locY < y)
		{
			for (int i = 0; i < 6; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					int inY = -5 + j;
					if (CheckJumpOK(i, inX, inY, inRotate: true))
					{
						return true;
					}
				}
			}
		}
		else
		{
			for (int k = 0; k < 6; k++)
			{
				for (int l = 0; l < 6; l++)
				{
					int inY = 6 - l;
					if (CheckJumpOK(k, inX, inY))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Succeeds when the tile at the target is ground, the tile above it is free, and no wall lies
	/// between. For example, i 0, inY -2 and dir 1 aim 48 px ahead and 32 px up. Unforced calls
	/// also pass the pauseTime throttle. toY snaps to the grid, and speedY reduces to
	/// inY*16/jumpLength.
	/// </summary>
	private bool CheckJumpOK(int i, int inX, int inY, bool inRotate = false, bool inForce = false, int inFront = 1, int inLength = 46)
	{
		int offsetX = jumpXorder[i] * 16 * dir * inFront;
		int offsetY = inY * 16;
		if (os.IsLocGround(inX + offsetX, (int)y + offsetY) && !os.IsLocGround(inX + offsetX, (int)y + (inY - 1) * 16))
		{
			if (os.CheckWallBetweenPoints(x, y, inX + offsetX, (int)y + (inY - 1) * 16))
			{
				return false;
			}
			if (!inForce)
			{
				pauseTime++;
				if (pauseTime >= pause)
				{
					pauseTime = 0;
				}
				else
				{
					return false;
				}
			}
			toX = inX + offsetX;
			toY = (int)(y / 16f) * 16;
			jumpLength = inLength + pause;
			speedY = (float)(toY + inY * 16 - toY) / jumpLength;
			SetAnimPlayStatus("ninja_startjump", "jump", inForce: false);
			os.effects.AddEffect("smoke2", 4, x - 8f, y - 10f);
			rotate = inRotate;
			return true;
		}
		return false;
	}

	private void StartTurn()
	{
		turnTimes++;
		SetAnimPlayStatus("ninja_turn", "turn", inForce: false);
	}

	/// <summary>
	/// Dodges by a spinning, level jump 100 px backwards, lasting 36+pause frames, when that spot
	/// is standable and no wall blocks it.
	/// </summary>
	private bool CheckJumpBack()
	{
		int targetX = (int)x - 100 * dir;
		if (os.IsLocGround(targetX, (int)y) && !os.IsLocGround(targetX, (int)y - 8))
		{
			if (os.CheckWallBetweenPoints(x, y, targetX, (int)y))
			{
				return false;
			}
			toX = targetX;
			toY = y;
			jumpLength = 36 + pause;
			speedY = 0f;
			SetAnimPlayStatus("ninja_backjump", "jump", inForce: false);
			os.effects.AddEffect("smoke2", 4, x - 8f, y - 10f);
			rotate = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Jumps here are forced, so they skip the pauseTime throttle. Heights come from
	/// os.enemyJumpYArray[yStart..yTiles-1]. Distances start at jumpXorder[xStart], so the default
	/// skips the 3-tile entry. If no jump fits and toPuff is set, the ninja vanishes.
	/// </summary>
	private bool CheckJumpOverGap(int inFront = 1, int xTiles = 8, int yTiles = 12, int xStart = 1, int yStart = 0, int inJumpSpeed = 46)
	{
		int inX = (int)x + dir * 8 * inFront;
		for (int i = yStart; i < yTiles; i++)
		{
			int inY = os.enemyJumpYArray[i];
			for (int j = xStart; j < xTiles; j++)
			{
				if (CheckJumpOK(j, inX, inY, inRotate: true, inForce: true, inFront, inJumpSpeed))
				{
					return true;
				}
			}
		}
		if (toPuff)
		{
			SetAnimPlayStatus("ninja_disappear", "disappear", inForce: false);
			toPuff = false;
		}
		return false;
	}

	/// <summary>
	/// Restarts slowly, at a fifth of runSpeed, facing the player; DoRun accelerates from there.
	/// </summary>
	private void StartRun()
	{
		speedY = 0f;
		speedX = runSpeed / 5f;
		LookAtPlayer();
		SetAnimPlayStatus("ninja_run", "run", inForce: false);
	}

	private void StartJumpKick()
	{
		toX = x + (float)(120 * dir);
		toY = y;
		jumpLength = 60f;
		speedY = 0f;
		SetAnimPlayStatus("ninja_jumpkick", "jumpkick", inForce: false);
		os.effects.AddEffect("smoke2", 4, x - 8f, y - 10f);
	}

	private void StartThrow()
	{
		LookAtPlayer();
		SetAnimPlayStatus("ninja_throw", "throw", inForce: false);
	}

	/// <summary>
	/// At frame 16 a shuriken flies from 30 px above the feet at 5 px a frame in the facing
	/// direction. The run resumes at 40.
	/// </summary>
	private void DoThrow()
	{
		if (CheckJumpAwayFromBullet())
		{
			return;
		}
		if (time == 16)
		{
			os.flyingObjects.StartEnemyThrowable("shuriken", (int)x, (int)y - 30, 5 * dir, 0f);
			snd.PlayLevelGameSound("NinjaAttack" + Random.Range(1, 6), x - os.GetPlayerCenterX());
		}
		if (time >= 40)
		{
			StartRun();
		}
	}

	/// <summary>
	/// Frame 1 pops the body up at -3 and lifts it 1 px, so it does not land at once. Gravity is
	/// 0.15 a frame, capped at ±12, with 2% horizontal drag. Hitting a wall reverses the push,
	/// capped at 3, and flips between the front and back fall.
	/// </summary>
	private bool DoFall()
	{
		if (time == 1)
		{
			fallY = y;
			enemy.SetRotation(0);
			if (backFall)
			{
				SetAnim("ninja_fall_back", inForce: false);
			}
			else
			{
				SetAnim("ninja_fall", inForce: false);
			}
			speedY = -3f;
			y -= 1f;
		}
		speedY = os.LimitVal(speedY + 0.15f, -12f, 12f);
		speedX *= 0.98f;
		float oldX = x;
		x += speedX * (float)dir;
		if (os.IsLocWall((float)(int)x + (float)dir * speedX, (int)y - 8, true, false, true))
		{
			x = oldX;
			speedX = Mathf.Clamp(0f - speedX, -3f, 3f);
			animVer = "change";
			backFall = !backFall;
			if (backFall)
			{
				SetAnim("ninja_fall_back", inForce: false);
			}
			else
			{
				SetAnim("ninja_fall", inForce: false);
			}
		}
		y += speedY;
		// On landing the body snaps to a tile and rebounds at 20%. It settles and returns true
		// once the rebound is weaker than 0.5. For example, landing at 5 bounces at -1, while
		// landing at 2 gives -0.4 and stops.
		if (speedY > 0f && ((os.IsLocGround((int)x, (int)y) && y >= fallY) || os.IsLocWall((int)x, (int)y, true, false, true)))
		{
			SetCanBeHurt(inCanBeHurt: false);
			x = oldX;
			y = (int)(y / (float)os.tileSize) * os.tileSize;
			speedY = (0f - speedY) * 0.2f;
			if ((double)speedY > -0.5)
			{
				y = (int)(y / (float)os.tileSize) * os.tileSize;
				speedX = 0f;
				speedY = 0f;
				return true;
			}
			if (backFall)
			{
				SetAnim("ninja_bounce_back", inForce: false);
			}
			else
			{
				SetAnim("ninja_bounce", inForce: false);
			}
			os.AddLandEffect((int)x, (int)y, dir);
			os.AddLandEffect((int)x - 10, (int)y - 1, dir);
			os.AddLandEffect((int)x + 8, (int)y + 1, dir);
			snd.PlayAudioNoDuck("EnemyBodyFall");
		}
		return false;
	}

	/// <summary>
	/// A back fall starts the get-up at 0. A front fall starts at -30, leaving room for DoGetUp's
	/// rollover.
	/// </summary>
	private void DoHurtFall()
	{
		if (DoFall())
		{
			enemy.SetRotation(0);
			if (backFall)
			{
				SetAnim("ninja_dead_back", inForce: false);
				time = 0;
			}
			else
			{
				SetAnim("ninja_dead", inForce: false);
				time = -30;
			}
			playStatus = "getup";
		}
	}

	/// <summary>
	/// Keeps falling until the body rests, then becomes a corpse. The sprite is placed every frame
	/// with yOffset.
	/// </summary>
	protected override void DoDying()
	{
		if (DoFall())
		{
			SetDead();
		}
		EnemySetPos(x, y - yOffset);
		UpdateAnim();
	}

	/// <summary>
	/// A ninja lying face down rolls over at -10 and, at -1, turns around and counts as lying on
	/// its back. Every ninja starts standing at 10, can be hurt again at 31 and runs at 50.
	/// </summary>
	private void DoGetUp()
	{
		if (!backFall)
		{
			if (time == -10)
			{
				SetAnim("ninja_rollover", inForce: false);
			}
			if (time == -1)
			{
				SetDir(-dir, false);
				backFall = true;
			}
		}
		if (time == 10)
		{
			SetAnim("ninja_getup", inForce: false);
		}
		if (time == 31)
		{
			SetCanBeHurt(inCanBeHurt: true);
			os.AddLandEffect2((int)x, (int)y, dir);
		}
		if (time >= 50)
		{
			StartRun();
		}
	}

	/// <summary>
	/// Slides to a stop and cannot be hurt while the smoke builds. At 25 it is hidden, and with
	/// `dontappear` set it stops there, because clearing playStatus ends the dispatch. From 26 to
	/// 79 it shadows the player unseen.
	/// </summary>
	private void DoDisappear()
	{
		if (time < 25)
		{
			SlowDown();
		}
		if (time == 1)
		{
			SetCanBeHurt(inCanBeHurt: false);
		}
		if (time == 25)
		{
			snd.PlayLevelGameSound("NinjaDisappear", x - os.GetPlayerCenterX());
			os.effects.AddEffect(gfx.GetSpriteFrames(frames, 33, 34, 35, 36, 37, 38, 39, 40, 41), 4, (int)x, (int)y);
			enemy.SetActive(false);
			if (dontappear)
			{
				enemy.SetActive(false);
				playStatus = "";
			}
		}
		if (time > 25 && time < 80)
		{
			x = player.locX;
			y = player.locY;
		}
		// If the player is not standing, time is set back to 79 and this check repeats each frame.
		// Otherwise it tries 60+pause px in the player's facing direction, then 30+pause px
		// behind, then the player's own spot; if none is standable it waits the same way.
		if (time == 80)
		{
			if (player.status == "ground")
			{
				x = player.locX;
				y = player.locY;
				if (os.IsLocGround((int)x + (60 + pause) * player.playerDir, (int)y + 1) && !os.IsLocGround((int)x + (60 + pause) * player.playerDir, (int)y - 1))
				{
					x += (60 + pause) * player.playerDir;
				}
				else if (os.IsLocGround((int)x - (30 + pause) * player.playerDir, (int)y + 1) && !os.IsLocGround((int)x - (30 + pause) * player.playerDir, (int)y - 1))
				{
					x -= (30 + pause) * player.playerDir;
				}
				else if (!os.IsLocGround((int)x, (int)y + 1) || os.IsLocGround((int)x, (int)y - 1))
				{
					time = 79;
					return;
				}
				os.effects.AddEffect(gfx.GetSpriteFrames(frames, 33, 34, 35, 36, 37, 38, 39, 40, 41), 4, (int)x, (int)y);
				enemy.SetActive(false);
				snd.PlayLevelGameSound("NinjaAppear", x - os.GetPlayerCenterX());
			}
			else
			{
				time = 79;
			}
		}
		// Reappears through the puff entrance 16+pause frames after the time-80 placement, with
		// turns reset.
		if (time == 96 + pause)
		{
			enemy.SetActive(true);
			SetCanBeHurt(inCanBeHurt: true);
			SetAnim("ninja_puffappear", inForce: false);
			status = "puff";
			time = 0;
			turnTimes = 0;
		}
	}

	/// <summary>
	/// Returns 0 for a shooter placed more than 20 px away on the side it faces, more than 60 px
	/// off vertically, or aiming during death, entrances, get-up, spins or swoshes. Returns 3 when
	/// within 30 px vertically and close horizontally, and 1 otherwise.
	/// </summary>
	public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false)
	{
		if (inDir == 1 && inX > x + 20f)
		{
			return 0;
		}
		if (inDir == -1 && inX < x - 20f)
		{
			return 0;
		}
		if (Mathf.Abs(inY - y) > 60f)
		{
			return 0;
		}
		if (status == "dying" || status == "dead" || status == "appear" || status == "rappell" || status == "puff" || playStatus == "getup" || animVer == "ninja_rotate" || animVer == "ninja_swosh")
		{
			return 0;
		}
		if (Mathf.Abs(inY - y) < 30f)
		{
			if (inY < y && Mathf.Abs(inX - x) < 40f)
			{
				return 3;
			}
			if (Mathf.Abs(inX - x) < 32f)
			{
				return 3;
			}
		}
		return 1;
	}

	/// <summary>
	/// Immune to harm during entrances, spinning jumps and the swosh dash.
	/// </summary>
	public override bool CheckIfHurtable()
	{
		if (status == "appear" || status == "rappell" || status == "puff" || animVer == "ninja_rotate" || animVer == "ninja_swosh")
		{
			return false;
		}
		return base.CheckIfHurtable();
	}

	/// <summary>
	/// A dash within 28 px vertically and 40 px horizontally is first dodged with a back jump; if
	/// the dodge happens, handling falls through to the base class. Otherwise the ninja takes a
	/// 20-point kick pushed away from the source: a source on the left gives hurtDir 1, a push to
	/// the right.
	/// </summary>
	protected override bool CheckHurtStandard(Hurt.Standard inHurt)
	{
		if (inHurt.type == "dash")
		{
			if (Mathf.Abs(inHurt.y - y) < 28f && Mathf.Abs(inHurt.x - x) < 40f)
			{
				int hurtDir = -1;
				if (inHurt.x < x)
				{
					hurtDir = 1;
				}
				if (!CheckJumpBack())
				{
					os.effects.AddEffect("smoke2", 4, x - (float)(10 * dir), y - 20f, 0f, 0f, dir);
					DoGetHurt("kick", 20, hurtDir);
					snd.PlayKick();
					return true;
				}
			}
		}
		else if (inHurt.type == "kick")
		{
			// A kick that is dodged, or that misses, returns false here without consulting the
			// base class.
			Hurt.Melee melee = (Hurt.Melee)inHurt;
			int hitEnemyDir = os.GetHitEnemyDir(x, y - 20f, inHurt.x, inHurt.y, melee.player, 46f, 34f);
			if (hitEnemyDir != 0 && !CheckJumpBack())
			{
				snd.PlayKick();
				os.effects.AddEffect("smoke2", 4, x - (float)(10 * dir), y - 20f, 0f, 0f, dir);
				DoGetHurt(inHurt.type, 30, hitEnemyDir);
				return true;
			}
			return false;
		}
		return base.CheckHurtStandard(inHurt);
	}

	protected override bool DoHurtLaser(Hurt.Laser inHurt)
	{
		if (!CheckIfHurtable())
		{
			return false;
		}
		// The disintegration direction points away from the laser source, so a source on the right
		// gives -1.
		int inDir = ((!((float)inHurt.x - x > 0f)) ? 1 : (-1));
		StartLaserDisintegrated(inDir);
		return true;
	}

	/// <summary>
	/// Watches a band 20 to 70 px ahead, from 50 px above to 10 px below the feet. It answers a
	/// shot with a quick swosh if one fits, or else a short forced jump of 26+pause frames.
	/// </summary>
	private bool CheckJumpAwayFromBullet()
	{
		float minX;
		float maxX;
		if (dir == 1)
		{
			minX = x + 20f;
			maxX = x + 70f;
		}
		else
		{
			minX = x - 70f;
			maxX = x - 20f;
		}
		if (os.CheckGotShot(1, minX, maxX, y - 50f, y + 10f, false) != null)
		{
			if (CheckStartSwoshAttack(inQuick: true))
			{
				return true;
			}
			if (CheckJumpOverGap(1, 8, 12, 1, 0, 26))
			{
				return true;
			}
		}
		return false;
	}

	private void SetDead()
	{
		enemy.SetRotation(0);
		if (backFall)
		{
			SetAnim("ninja_dead_back", inForce: false);
		}
		else
		{
			SetAnim("ninja_dead", inForce: false);
		}
		status = "dead";
		UpdateAnim();
		EnemySetPos(x, y);
		CheckScore();
		CheckLeaveHealthPickup();
		os.StartGroundBlood(x, y);
		// Draw order comes from os.rnd indexed by |x| % 100, so corpses at different positions
		// stack in varied order.
		int sortingOrder = -(int)(os.rnd[(int)Mathf.Abs(x) % 100] * 100f);
		SetSortingOrder(sortingOrder);
		if (os.IsLocWall(x, y + 8f, true, false, false))
		{
			enemy.SetLayer("Enemies1");
		}
	}

	/// <summary>
	/// Unlike CheckIfHurtable, this also refuses hits while the ninja is tumbling in a fall.
	/// </summary>
	public override bool CheckIfShootable()
	{
		if (status == "appear" || status == "rappell" || status == "puff" || playStatus == "fall" || animVer == "ninja_rotate" || animVer == "ninja_swosh")
		{
			return false;
		}
		return base.CheckIfShootable();
	}
}
