/*
 * Runs a dog enemy as a per-frame state machine keyed on the playStatus string. Each frame DoPlay
 * picks a target, which is the nearest grenade in a box around the dog or else the closer player,
 * and then calls the Do method for the current state. The Start methods switch state, animation
 * and bullet hit box. Three Easing objects are shared by jumps, brakes and turns: one for x, one
 * for base y, and one for a jump arc added on top of y. A jump that reaches a player hands them to
 * StartDogAttack and keeps positioning them until their gameStatus leaves "dogattack". Hurts,
 * kicks and death go through StartFall, DoFall and DoLand before the dog runs again.
 */
using UnityEngine;

public class EnemyDog : EnemyBase
{
	private Easing easeX;

	private Easing easeY;

	/// <summary>
	/// Vertical offset added to easeY during a jump. It rises toward -20 (or -30 over crates) for
	/// the first half of jumpSpeed, and DoJump restarts it back to 0 for the second half.
	/// </summary>
	private Easing easeJumpY;

	/// <summary>
	/// Set when DoRun has planned a gap jump through CheckJumpGap. The jump launches once x comes
	/// within speedX * 10 of toX.
	/// </summary>
	private bool toJump;

	/// <summary>
	/// Frames after a turn (20) or a landing (16) during which DoRun will not turn toward the
	/// target again. DoRun counts it down.
	/// </summary>
	private int waitTurn;

	private int landWait;

	private int reactionTime;

	private int breakReact;

	private float runSpeed = 5f;

	private int idleTime;

	private int jumpSpeed = 30;

	private bool noSpaceLeft;

	private bool noSpaceRight;

	private bool silent;

	/// <summary>
	/// The player held in the dog's jaws. While it is non-null, a finished jump ends in the
	/// "attack" state instead of running.
	/// </summary>
	private Player attackedPlayer;

	private bool controlAttack;

	/// <summary>
	/// True for a jump at a player who is already in "dogattack". The ease end points follow that
	/// player each frame, and landing does not start a new ground attack or tearing loop.
	/// </summary>
	private bool joinAttack;

	private AudioSource tearLoop;

	/// <summary>
	/// Suffix 1 to 3 that picks the idle animation set: 2 when the target is more than 32 px above,
	/// 3 when more than 32 px below, 1 otherwise.
	/// </summary>
	private int idleDir = 1;

	private bool targetGrenade;

	private float targetX;

	private float targetY;

	/// <summary>
	/// 1 when the dog is built with inJump. It widens the vertical search in CheckJumpGap and the
	/// height gap CheckBreak allows, and is cleared after the first gap jump is found.
	/// </summary>
	private int jumpDown;

	private ThrowableBase grenade;

	private bool inPlay;

	/// <summary>
	/// Time.time of the last grenade voice comment. CheckPlayComment allows at most one every 10
	/// seconds.
	/// </summary>
	private float playerCommentTime;

	public EnemyDog(Main inMain, int inX, int inY, int inAlternative = 0, int inDir = 1, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inNoTokenDrop = false, bool inJump = false)
	{
		SetEnemyVars(inMain, inX, inY, 37, inAlternative, 3, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, null, false, inNoTokenDrop);
		SetHitSize(16, 16, 25);
		// Facing is set to the opposite of inDir.
		SetDir(-inDir);
		healthBarOffset = -8;
		string arg = "Audio/Enemies/Dog/";
		snd.AddLevelClip("DogAttack", arg + "Attack");
		snd.AddLevelClip("DogBark1", arg + "Bark1");
		snd.AddLevelClip("DogBark2", arg + "Bark2");
		snd.AddLevelClip("DogBark3", arg + "Bark3");
		snd.AddLevelClip("DogBrake", arg + "Brake");
		snd.AddLevelClip("DogDie", arg + "Die");
		snd.AddLevelClip("DogFireDamage", arg + "FireDamage");
		snd.AddLevelClip("DogGrowl1", arg + "Growl1");
		snd.AddLevelClip("DogGrowl2", arg + "Growl2");
		snd.AddLevelClip("DogGrowl3", arg + "Growl3");
		snd.AddLevelClip("DogHurt", arg + "Hurt");
		snd.AddLevelClip("DogTearing", arg + "Tearing");
		// Run clips 1 to 7 match the Random.Range(1, 8) picks used when the footstep sounds play.
		for (int i = 1; i <= 7; i++)
		{
			snd.AddLevelClip("DogRun" + i, arg + "Run" + i);
		}
		// Frame offsets for the three idle sets. For example, "dogidle0-2" uses frame 17 + 6 = 23,
		// and the sets are chosen by idleDir.
		int[] array = new int[3] { 0, 6, 18 };
		for (int j = 0; j < 3; j++)
		{
			int num = array[j];
			AddAnim("dogidle0-" + (j + 1), new int[] { 17 + num, 1000 });
			AddAnim("dogidle1-" + (j + 1), new int[] { 18 + num, 3, 20 + num, 4, 21 + num, 4, 19 + num, 5, 17 + num, 1000 });
			AddAnim("dogidle2-" + (j + 1), new int[] { 18 + num, 2, 20 + num, 4, 21 + num, 9, 19 + num, 30, 18 + num, 20, 17 + num, 1000 });
			AddAnim("dogidle3-" + (j + 1), new int[] { 18 + num, 10, 20 + num, 4, 21 + num, 4, 19 + num, 5, 17 + num, 5, 20 + num, 4, 21 + num, 4, 19 + num, 20, 18 + num, 20, 17 + num, 1000 });
			AddAnim("dogidle4-" + (j + 1), new int[] { 18 + num, 3, 19 + num, 57, 18 + num, 24, 17 + num, 1000 });
		}
		AddAnim("dogidleturn", new int[] { 6, 5, 7, 1000 });
		AddAnim("dogbark", new int[] { 18, 10, 19, 100, 18, 10, 17, 5, 20, 4, 21, 4, 19, 5, 17, 5, 20, 4, 21, 4, 19, 4, 17, 1000 });
		AddAnim("dogrun", new int[] { 0, 3, 1, 3, 2, 3, 3, 3, 4, 3, 5, 3 });
		AddAnim("dogslowrun", new int[] { 0, 6, 1, 6, 2, 6, 3, 6, 4, 6, 5, 6 });
		AddAnim("dogturn", new int[] { 6, 7, 7, 6, 8, 5, 9, 5, 10, 1000 });
		AddAnim("dogjump", new int[] { 11, 7, 12, 7, 13, 7, 14, 1000 });
		AddAnim("dogland", new int[] { 15, 1000 });
		AddAnim("doggetup", new int[] { 16, 1000 });
		AddAnim("dogchew", new int[] { 29, 4, 30, 4, 29, 4, 28, 4, 29, 4, 30, 4, 29, 4, 28, 10, 29, 4, 30, 6, 29, 4, 28, 10 });
		AddAnim("dogbreak", new int[] { 16, 4, 30, 1000 });
		AddAnim("dogendbreak", new int[] { 16, 1000 });
		AddAnim("dogfall", new int[] { 31, 10, 32, 10, 33, 1000 });
		AddAnim("dogdown", new int[] { 34, 1000 });
		easeX = new Easing(0f);
		easeY = new Easing(0f);
		easeJumpY = new Easing(0f);
		// Jump duration in frames. With a random value of 0.5 it is (14 + 2) * 2 = 32, and the
		// result is always even, so jumpSpeed / 2 splits the arc evenly.
		jumpSpeed = (14 + (int)(os.GetRandomNumber() * 4f)) * 2;
		landWait = 10 + (int)(os.GetRandomNumber() * 30f);
		reactionTime = (int)(os.GetRandomNumber() * 30f);
		breakReact = (int)(os.GetRandomNumber() * 12f);
		type = Hurtable.Type.Dog;
		killValue = 0;
		jumpDown = (inJump ? 1 : 0);
		// A dog that appears later starts running from StartFromAppear instead.
		if (!appear)
		{
			StartRun();
		}
	}

	public override void StopHuntMode()
	{
		// Only a dog in play goes quiet and idle. silent mutes most of its sounds until a jump
		// attack clears it.
		if (status == PLAY)
		{
			silent = true;
			StartIdle();
		}
	}

	protected override void StartFromAppear()
	{
		switch (appearVersion)
		{
		// Appear versions 6 and 8 start the dog running at its current position. Every other
		// version only resets time.
		case 6:
		case 8:
			base.StartFromAppear();
			StartRun();
			UpdateAnim();
			EnemySetPos(x, y);
			break;
		case 1:
			break;
		}
		time = 0;
	}

	public override void ActivateObject()
	{
		base.ActivateObject();
		marginX = (marginY = 200);
	}

	private void StartRun()
	{
		SetAnimPlayStatus("dogrun", "run");
		SetBulletHitSize(16, 16, 21, 0);
	}

	private void CheckPlayComment()
	{
		// Speaks at most once per 10 seconds. Only the grenade owner's voice plays, and only if
		// that player slot is on.
		if (!(Time.time > playerCommentTime + 10f))
		{
			return;
		}
		playerCommentTime = Time.time;
		switch (grenade.owner)
		{
		case Hurt.Source.player1:
			if (os.playerOnA)
			{
				snd.PlayPlayerLevelClip(os.player, "GrenadeDog");
			}
			break;
		case Hurt.Source.player2:
			if (os.playerOnB)
			{
				snd.PlayPlayerLevelClip(os.playerB, "GrenadeDog");
			}
			break;
		}
	}

	protected override void DoPlay()
	{
		player = GetClosestPlayer(x, y);
		// The previous grenade is kept so that the first frame a grenade is picked up can be
		// detected.
		ThrowableBase throwableBase = grenade;
		// Grenades are searched 200 px to each side, 200 px above and 30 px below the dog.
		grenade = os.flyingObjects.GetClosestGrenade(x, y, x - 200f, x + 200f, y - 200f, y + 30f);
		if (grenade != null)
		{
			if (throwableBase == null)
			{
				CheckPlayComment();
				// A newly spotted grenade gets its time set to -120. While the time stays at or
				// below -90, targetY is the dog's own y, so only the grenade's x steers the dog.
				grenade.time = -120;
			}
			targetX = grenade.x;
			if (grenade.time <= -90)
			{
				targetY = y;
			}
			else
			{
				targetY = grenade.y;
			}
			inPlay = true;
			targetGrenade = true;
		}
		else
		{
			// With no grenade, the closer player is the target, and inPlay follows that player.
			targetX = player.locX;
			targetY = player.locY;
			inPlay = player.InPlay();
			targetGrenade = false;
		}
		switch (playStatus)
		{
		case "run":
			DoRun();
			break;
		case "turn":
			DoTurn();
			break;
		case "jump":
			DoJump();
			break;
		case "idle":
			DoIdle();
			break;
		case "break":
			DoBreak();
			break;
		case "attack":
			DoAttack();
			break;
		case "fall":
			DoFall();
			break;
		case "land":
			DoLand();
			break;
		case "idleturn":
			DoIdleTurn();
			break;
		case "waitreact":
			DoWaitReact();
			break;
		}
		// A grenade within 16 px horizontally and 40 px vertically of the dog has its time set to
		// 120.
		if (grenade != null && Mathf.Abs(x - grenade.x) < 16f && Mathf.Abs(y - grenade.y) < 40f)
		{
			grenade.time = 120;
		}
	}

	public override float GetVol(float inY = -1f)
	{
		// The inY argument is ignored, and the volume always uses the dog's own y.
		return base.GetVol(y);
	}

	private void DoRun()
	{
		if (speedX < runSpeed)
		{
			// Accelerates by runSpeed / 90 per frame, so a dog at rest reaches 5 px per frame
			// after 90 frames.
			speedX += runSpeed / 90f;
		}
		if (time % 100 == 1 && !silent)
		{
			snd.PlayLevelGameSound("DogBark" + Random.Range(1, 4), x - os.GetPlayerCenterX(), GetVol());
		}
		if (time % 20 == 0)
		{
			os.effects.AddEffect("smoke2", 4, x - (float)(12 * dir), y - 14f, (float)(-dir) * 0.2f, 0f, dir);
		}
		if (waitTurn > 0)
		{
			waitTurn--;
		}
		x += (float)dir * speedX;
		// The two longest jump attacks are only tried above 40% of runSpeed (2 px per frame).
		if (speedX > runSpeed * 0.4f && (CheckJumpAttack(120) || CheckJumpAttack(90)))
		{
			return;
		}
		if ((CheckJumpAttack(60) || CheckJumpAttack(30) || CheckJumpAttack(0)) || CheckJumpCrate())
		{
			return;
		}
		// Number of 16 px tiles to scan ahead. At speedX 5 it is ceil(154 / 16) = 10, and at
		// speedX 0 it is 1.
		int num2 = Mathf.CeilToInt((speedX * 30f + 4f) / 16f);
		if (player.gameStatus == "dogattack" && CheckJoinAttack())
		{
			return;
		}
		if (toJump)
		{
			// Launches the planned gap jump a little before toX. The x ease is restarted from the
			// current x, while easeY keeps the height set by CheckJumpGap.
			if ((dir == 1 && x >= toX - speedX * 10f) || (dir == -1 && x <= toX + speedX * 10f))
			{
				easeX.Start(x, (int)easeX.endVal, jumpSpeed);
				toJump = false;
				easeJumpY.Start(0f, -20f, jumpSpeed / 2, inEaseOut: false);
				SetAnimPlayStatus("dogjump", "jump");
				SetBulletHitSize(16, 16, 24, 2);
				if (!silent)
				{
					snd.PlayLevelGameSound("DogRun" + Random.Range(1, 8), x - os.GetPlayerCenterX(), GetVol());
					snd.PlayLevelGameSound("DogBark" + Random.Range(1, 4), x - os.GetPlayerCenterX(), GetVol());
				}
			}
			return;
		}
		// Stops at the first tile ahead with a wall or no ground, and sets toX one tile before it.
		// If the target is ahead and a landing spot exists, the dog jumps. If the target is behind
		// and the next tile has ground, it brakes. Otherwise it turns.
		for (int i = 0; i < num2; i++)
		{
			if (os.IsLocWall(x + (float)(i * 16 * dir), y - 8f) || !os.IsLocGround((int)x + i * 16 * dir, (int)y + 8))
			{
				toX = x + (float)((i - 1) * 16 * dir);
				if (((dir == 1 && targetX > x) || (dir == -1 && targetX < x)) && CheckJumpGap(toX, y))
				{
					toJump = true;
					return;
				}
				if (((dir == -1 && targetX > x) || (dir == 1 && targetX < x)) && os.IsLocGround((int)x + 16 * dir, (int)y + 8))
				{
					StartBreak();
					return;
				}
				StartTurn();
				return;
			}
		}
		// Turns toward a target behind it once waitTurn has run out. Otherwise it may brake, and
		// every 30 frames it plays a footstep.
		if (waitTurn == 0 && (inPlay || player.gameStatus == "dogattack") && ((dir == 1 && targetX < x) || (dir == -1 && targetX > x)))
		{
			toX = x + (float)((num2 - 1) * 16 * dir);
			StartTurn();
		}
		else if (!CheckBreak() && !silent && time % 30 == 1)
		{
			snd.PlayLevelGameSound("DogRun" + Random.Range(1, 8), x - os.GetPlayerCenterX(), GetVol());
		}
	}

	private bool CheckJumpAttack(int inAttackLength)
	{
		if (!inPlay)
		{
			return false;
		}
		// Predicts where the target will be after jumpSpeed frames, using the player's speedX even
		// when the target is a grenade. For example, with dir 1, x 100, length 90, targetX 160 and
		// speedX 0, the prediction 160 is within 190 and the gap of 60 is within 72, so the
		// horizontal test passes.
		float num = targetX + player.speedX * (float)jumpSpeed;
		if (dir == 1)
		{
			if (targetX < x || num > x + (float)inAttackLength)
			{
				return false;
			}
		}
		else if (dir == -1 && (targetX > x || num < x - (float)inAttackLength))
		{
			return false;
		}
		if (Mathf.Abs(targetX - x) > (float)inAttackLength * 0.8f)
		{
			return false;
		}
		// y grows downward, so the target must be level with or below the dog. A target more than
		// 30 px lower is only allowed when the player is not on the ground.
		if (targetY < y)
		{
			return false;
		}
		if (y - targetY > 64f)
		{
			return false;
		}
		if (targetY - y > 30f && player.status == "ground")
		{
			return false;
		}
		// The landing point is inAttackLength ahead. It needs ground 10 px back from it, no wall
		// at it, and no wall in between.
		int num2 = (int)x + dir * inAttackLength;
		if (os.IsLocGround(num2 - 10 * dir, (int)y + 8) && !os.IsLocWall(num2, y - 8f) && !os.CheckWallBetweenPoints(x, y, num2, y))
		{
			if (!os.IsLocGround(num2 - 10 * dir, (int)y + 8))
			{
				num2 -= 10 * dir;
			}
			toJump = false;
			easeX.Start(x, num2, jumpSpeed);
			// The base height stays at y, so easeJumpY alone makes the arc.
			easeY.Start(y, (int)y, jumpSpeed);
			easeJumpY.Start(0f, -20f, jumpSpeed / 2, inEaseOut: false);
			SetAnimPlayStatus("dogjump", "jump");
			SetBulletHitSize(16, 16, 24, 2);
			snd.PlayLevelGameSound("DogAttack", x - os.GetPlayerCenterX(), GetVol());
			if (silent)
			{
				silent = false;
			}
			return true;
		}
		return false;
	}

	protected override void ReactFromHurt(string inVer, int inVal, int inDir = 0)
	{
		noSpaceLeft = (noSpaceRight = false);
		// Melee and kick hits knock the dog into a fall in the hit direction, unless it is already
		// falling.
		if ((inVer == "melee" || inVer == "kick") && playStatus != "fall")
		{
			StartFall((float)inDir * (os.GetRandomNumber() * 2f + 2f), 0f - (1.5f + os.GetRandomNumber() * 1f));
		}
	}

	private bool CheckJumpCrate()
	{
		// Crates are only jumped at 2 px per frame or faster.
		if (speedX < 2f)
		{
			return false;
		}
		// The landing point is jumpSpeed * speedX ahead, and the crate probe is 0.3 of that
		// distance, 4 px up. With jumpSpeed 30 and speedX 4, the probe is 36 px ahead and the
		// landing 120 px ahead.
		int num = (int)(x + (float)jumpSpeed * speedX * (float)dir);
		string moveObjectType = os.GetMoveObjectType(x + (float)jumpSpeed * 0.3f * speedX * (float)dir, y - 4f);
		if (moveObjectType != "crate" && moveObjectType != "carcrate")
		{
			return false;
		}
		if (!os.IsLocGround(num, (int)y + 8))
		{
			return false;
		}
		if (os.IsLocWall(num, y - 8f))
		{
			return false;
		}
		toJump = false;
		easeX.Start(x, num, jumpSpeed);
		easeY.Start(y, (int)y, jumpSpeed);
		easeJumpY.Start(0f, -30f, jumpSpeed / 2, inEaseOut: false);
		SetAnimPlayStatus("dogjump", "jump");
		SetBulletHitSize(16, 16, 24, 2);
		if (!silent)
		{
			snd.PlayLevelGameSound("DogAttack", x - os.GetPlayerCenterX(), GetVol());
		}
		return true;
	}

	private bool CheckBreak()
	{
		// Brakes when no target is in play and the player is neither in "dogattack" nor
		// "explosion", or when a grounded target is 64 px or more away vertically (80 px with
		// jumpDown). breakReact delays the brake by that many calls, then is rerolled.
		if ((!inPlay && player.gameStatus != "dogattack" && player.gameStatus != "explosion") || (Mathf.Abs(targetY - y) >= (float)(64 + jumpDown * 16) && player.status == "ground"))
		{
			if (breakReact > 0)
			{
				breakReact--;
				return false;
			}
			breakReact = (int)(os.GetRandomNumber() * 12f);
			StartBreak();
			return true;
		}
		return false;
	}

	private void StartBreak()
	{
		// Below runSpeed / 10 (0.5) the dog goes straight to idle.
		if (speedX < runSpeed / 10f)
		{
			StartIdle();
			return;
		}
		int num = 12;
		// Tries the farthest stop point first (10 + 12 * speedX ahead) and moves closer until it
		// finds ground without a wall. If none is found, toX ends at x + 10.
		for (int i = 0; i <= num; i++)
		{
			toX = x + (10f + (float)(num - i) * speedX * (float)dir);
			if (os.IsLocGround((int)toX, (int)y + 8) && !os.IsLocWall(toX, y - 8f))
			{
				break;
			}
		}
		// A longer brake at higher speed: speedX 5 gives 30 + 10 * 2 = 50 frames.
		int inDur = 30 + (int)(speedX * 2f) * 2;
		easeX.Start(x, (int)toX, inDur, inEaseOut: false);
		SetAnimPlayStatus("dogbreak", "break");
		SetBulletHitSize(16, 16, 19, 0);
		if (!silent)
		{
			snd.PlayLevelGameSound("DogBrake", x - os.GetPlayerCenterX(), GetVol());
		}
	}

	private void DoBreak()
	{
		x = easeX.FrameEvent();
		if (time % 24 == 1)
		{
			os.AddLandEffect((int)x + 10 * dir, (int)y, dir);
		}
		else if (time % 6 == 0)
		{
			os.effects.AddEffect("smoke2", 4, x - (float)(6 * dir), y - 14f, (float)(-dir) * 0.2f, 0f, dir);
		}
		// The end-brake pose is shown for the last 5 frames of the ease.
		if (time == easeX.duration - 5)
		{
			SetAnim("dogendbreak");
		}
		if (easeX.IsDone())
		{
			StartIdle();
		}
	}

	private void StartIdleTurn()
	{
		SetAnimPlayStatus("dogidleturn", "idleturn");
		SetBulletHitSize(16, 16, 21, 0);
	}

	private void DoIdleTurn()
	{
		// The turn in place lasts 10 frames before the facing flips.
		if (time >= 10)
		{
			SetDir(-dir);
			StartIdle();
		}
	}

	private void StartTurn()
	{
		SetAnimPlayStatus("dogturn", "turn");
		SetBulletHitSize(16, 16, 21, 0);
		// Turn duration is speedX * 12, limited to 40 to 60 frames. speedX 2 gives 40, and speedX
		// 5 gives 60.
		int inDur = os.LimitInt((int)(speedX * 12f), 40, 60);
		easeX.Start(x, (int)toX, inDur, inEaseOut: false);
		waitTurn = 20;
	}

	private void DoTurn()
	{
		if (!silent && time % 12 == 1)
		{
			snd.PlayLevelGameSound("DogRun" + Random.Range(1, 8), x - os.GetPlayerCenterX(), GetVol());
		}
		if (time % 24 == 0)
		{
			os.AddLandEffect((int)x, (int)y, dir);
		}
		else if (time % 6 == 0)
		{
			os.effects.AddEffect("smoke2", 4, x - (float)(12 * dir), y - 14f, (float)(-dir) * 0.2f, 0f, dir);
		}
		// For its first 20 frames a turn can still become a jump attack or a brake.
		if (time < 20 && (CheckJumpAttack(90) || CheckJumpAttack(30) || CheckJumpAttack(0) || CheckBreak()))
		{
			return;
		}
		// The facing flips at frame 28, part way through the slide.
		if (time == 28)
		{
			SetAnim("dogslowrun");
			SetDir(-dir);
		}
		x = easeX.FrameEvent();
		if (easeX.IsDone())
		{
			// The run animation is reset directly, and speedX starts from 0 so DoRun accelerates
			// from rest in the new direction.
			animVer = "dogrun";
			animArray = gfx.GetLevelIntArray(animVer);
			speedX = 0f;
			StartRun();
		}
	}

	private void StartIdle()
	{
		SetIdleDir();
		SetAnimPlayStatus("dogidle0-" + idleDir, "idle");
		SetBulletHitSize(16, 16, 28, 0);
		speedX = 0f;
		idleTime = 10 + Random.Range(0, 40);
		noSpaceLeft = (noSpaceRight = false);
		// Checks for ground 64 px to the left first, so at most one of the two flags is set.
		if (!os.IsLocGround((int)x - 64, (int)y + 8))
		{
			noSpaceLeft = true;
		}
		else if (!os.IsLocGround((int)x + 64, (int)y + 8))
		{
			noSpaceRight = true;
		}
	}

	private bool CheckFixSpaceOkay()
	{
		// Keeps the dog idle instead of reacting to a player who is off the ground, more than 20
		// px away, on a side that has no floor.
		if (noSpaceLeft && player.locX < x && Mathf.Abs(player.locX - x) > 20f && player.status != "ground")
		{
			return false;
		}
		if (noSpaceRight && player.locX > x && Mathf.Abs(player.locX - x) > 20f && player.status != "ground")
		{
			return false;
		}
		return true;
	}

	private void SetIdleDir()
	{
		if (targetY < y - 32f)
		{
			idleDir = 2;
		}
		else if (targetY > y + 32f)
		{
			idleDir = 3;
		}
		else
		{
			idleDir = 1;
		}
	}

	private void DoIdle()
	{
		// Reacts at once to a player who is in play or being attacked, is within 32 px vertically,
		// and passes the space check.
		if ((player.InPlay() || player.gameStatus == "dogattack") && Mathf.Abs(targetY - y) < 32f && CheckFixSpaceOkay())
		{
			playStatus = "waitreact";
			time = 0;
			return;
		}
		idleTime--;
		if (idleTime <= 0)
		{
			if ((dir == 1 && targetX < x) || (dir == -1 && targetX > x))
			{
				StartIdleTurn();
				return;
			}
			SetIdleDir();
			// Idle variant 1 to 4. Variant 4 growls, and 1 to 3 play the bark with the same
			// number.
			int num = Random.Range(1, 5);
			SetAnim("dogidle" + num + "-" + idleDir, true);
			if (!silent)
			{
				if (num == 4)
				{
					snd.PlayLevelGameSound("DogGrowl" + Random.Range(1, 4), x - os.GetPlayerCenterX(), GetVol());
				}
				else
				{
					snd.PlayLevelGameSound("DogBark" + num, x - os.GetPlayerCenterX(), GetVol());
				}
			}
			idleTime = 120 + Random.Range(0, 60);
		}
	}

	private void DoWaitReact()
	{
		if (time < reactionTime)
		{
			return;
		}
		if ((dir == 1 && targetX < x) || (dir == -1 && targetX > x))
		{
			// toX = x makes the turn an ease in place.
			toX = x;
			StartTurn();
		}
		else
		{
			StartRun();
		}
	}

	private bool CheckJoinAttack()
	{
		// Joins only when the target is ahead, within 32 px vertically and within 80 px
		// horizontally. The dog lands up to 7 px short on its own side.
		if ((dir == 1 && targetX < x) || (dir == -1 && targetX > x))
		{
			return false;
		}
		if (Mathf.Abs(y - targetY) > 32f)
		{
			return false;
		}
		if (Mathf.Abs(x - targetX) > 80f)
		{
			return false;
		}
		int inEnd = (int)targetX - Random.Range(0, 8) * dir;
		toJump = false;
		easeX.Start(x, inEnd, jumpSpeed);
		easeY.Start(y, (int)targetY, jumpSpeed);
		easeJumpY.Start(0f, -20f, jumpSpeed / 2, inEaseOut: false);
		SetAnimPlayStatus("dogjump", "jump");
		SetBulletHitSize(16, 16, 24, 2);
		snd.PlayLevelGameSound("DogAttack", x - os.GetPlayerCenterX(), GetVol());
		joinAttack = true;
		attackedPlayer = player;
		SetLayer("Enemies1");
		return true;
	}

	private void DoJump()
	{
		if (time == jumpSpeed / 2)
		{
			// At half time the arc is restarted from its current offset back to 0, so the dog
			// comes down.
			easeJumpY.Start(easeJumpY.FrameEvent(), 0f, jumpSpeed / 2, inEaseOut: false);
		}
		if (joinAttack)
		{
			easeY.UpdateEndValue(attackedPlayer.locY);
			easeX.UpdateEndValue(attackedPlayer.locX);
		}
		x = easeX.FrameEvent();
		y = easeY.FrameEvent() + easeJumpY.FrameEvent();
		if (easeX.IsDone() && easeY.IsDone() && easeJumpY.IsDone())
		{
			// Snaps to the base height and halves the speed left over when landing.
			y = easeY.endVal;
			speedX *= 0.5f;
			if (attackedPlayer != null)
			{
				SetAnimPlayStatus("dogchew", "attack");
				SetBulletHitSize(16, 16, 20, 0);
				if (!joinAttack)
				{
					UpdateAttackedPlayerPos();
					attackedPlayer.StartDogAttackGround(x + (float)(10 * dir), y);
					tearLoop = snd.StartEnemyLoop("DogTearing");
				}
				joinAttack = false;
			}
			else
			{
				StartRun();
			}
			os.AddLandEffect((int)x + 10, (int)y, dir);
			os.AddLandEffect((int)x - 10, (int)y, dir);
		}
		else
		{
			if (joinAttack)
			{
				return;
			}
			// While airborne the dog drags a held player, or catches a player whose locX is within
			// 18 px of its mouth point (10 px ahead) and whose locY is between y - 5 and y + 36.
			if (attackedPlayer != null && attackedPlayer.avatar != null)
			{
				UpdateAttackedPlayerPos();
			}
			else if (player.InPlay(false, false) && Mathf.Abs(player.locX - (x + (float)(10 * dir))) < 18f && player.locY > y - 5f && player.locY < y + 36f)
			{
				attackedPlayer = player;
				if (os.IsLocWall(x + (float)(10 * dir), y))
				{
					x = attackedPlayer.locX - (float)(10 * dir);
				}
				attackedPlayer.StartDogAttack(-dir, x + (float)(10 * dir), os.SmoothTo(attackedPlayer.locY, y, 4f, 0.2f));
				SetLayer("Enemies1");
			}
		}
	}

	private void UpdateAttackedPlayerPos()
	{
		float num = x + (float)(10 * dir);
		// If a wall lies 10 px past the mouth point, the point is stepped back 8 px at a time, up
		// to 8 steps (64 px). The dog is then placed 10 px behind it.
		if (os.IsLocWall(num + (float)(10 * dir), y - 8f))
		{
			for (int i = 0; i < 8; i++)
			{
				num -= (float)(8 * dir);
				if (!os.IsLocWall(num + (float)(10 * dir), y - 8f))
				{
					break;
				}
			}
		}
		attackedPlayer.SetPlayerPos(num, os.SmoothTo(attackedPlayer.locY, y, 4f, 0.2f));
		x = num - (float)(10 * dir);
	}

	private void DoAttack()
	{
		string gameStatus = attackedPlayer.gameStatus;
		// Releases the player once their gameStatus leaves "dogattack". A kick knocks the dog back
		// against its facing. Any other change sends it to waitreact.
		if (!(gameStatus == "dogattack"))
		{
			StopTearLoop();
			attackedPlayer = null;
			SetLayer("Enemies2");
			if (gameStatus == "kickdog")
			{
				StartFall((float)(-dir) * (os.GetRandomNumber() * 2f + 2f), 0f - (1.5f + os.GetRandomNumber() * 1f));
			}
			else
			{
				playStatus = "waitreact";
				time = 0;
			}
		}
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		player = os.GetClosestPlayer(x, y, inPlay: false);
		// A player still held by the dog is released through StartKickDog before the dog falls.
		if (player != null && player.gameStatus == "dogattack")
		{
			player.StartKickDog();
		}
		StopTearLoop();
		CheckScore();
		CheckLeaveHealthPickup();
		StartFall(inDir * 2, -3f, hurtSound: false);
		if (inVer == "fire" || inVer == "firepuff" || inVer == "flame")
		{
			snd.PlayLevelGameSound("DogFireDamage", x - os.GetPlayerCenterX(), 1f);
		}
		else
		{
			snd.PlayLevelGameSound("DogDie", x - os.GetPlayerCenterX(), 1f);
		}
		// The achievement is granted only for a bomb death while the dog was chasing a grenade.
		if (inVer == "bomb" && targetGrenade)
        {
            main.gameData.UnlockAchievement(Achievement.GrenadeDog, 100u);
            targetGrenade = false;
        }
        base.StartDying(inVer, inVal, inDir);
	}

	protected override void DoDying()
	{
		DoFall();
		// Dying runs the fall physics, and the dog becomes dead on the frame it lands.
		if (playStatus == "land")
		{
			status = "dead";
			CheckScore();
			CheckLeaveHealthPickup();
			os.StartGroundBlood(x, y);
			if (killSource == Hurt.Source.player1 || killSource == Hurt.Source.player2)
			{
				// The killer comments only when they are not in danger, and this replaces a
				// pending "SuccessfulKill" line.
				if (!os.GetPlayerInDanger((int)killSource))
				{
					Player playerFromNr = os.GetPlayerFromNr((int)killSource);
					playerFromNr.ClearVoiceDelayedIfVoiceline("SuccessfulKill");
					playerFromNr.StartVoiceDelayed("KillingDog", 30, false, 7f, 0.5f);
				}
			}
		}
		EnemySetPos(x, y - yOffset);
		UpdateAnim();
	}

	private void StartFall(float inSpeedX, float inSpeedY, bool hurtSound = true)
	{
		SetAnimPlayStatus("dogfall", "fall");
		// The dog faces against the knockback, so positive speedX gives dir -1. It cannot be hurt
		// until DoLand makes it vulnerable again.
		SetDir(inSpeedX > 0f ? (-1) : 1);
		speedX = inSpeedX;
		speedY = inSpeedY;
		SetCanBeHurt(inCanBeHurt: false);
		if (hurtSound)
		{
			snd.PlayLevelGameSound("DogHurt", x - os.GetPlayerCenterX(), 1f);
		}
	}

	private void DoFall()
	{
		float num = x;
		// Horizontal speed decays by 1% per frame. If a wall lies 10 px in the direction of
		// travel, the x step is undone.
		speedX *= 0.99f;
		x += speedX;
		if (os.IsLocWall(x + (float)(10 * -dir), y))
		{
			x = num;
		}
		speedY += 0.15f;
		y += speedY;
		if (os.IsLocGround((int)x, (int)y))
		{
			speedX = 0f;
			speedY = 0f;
			// Snaps down to a tile boundary. With a tileSize of 16, y 37.4 becomes 32.
			y = (int)(y / (float)os.tileSize) * os.tileSize;
			SetAnimPlayStatus("dogdown", "land");
			os.AddLandEffect((int)x + 10, (int)y, dir);
			os.AddLandEffect((int)x - 10, (int)y, dir);
		}
	}

	public void StartDown()
	{
		SetAnimPlayStatus("dogdown", "land");
		SetCanBeHurt(inCanBeHurt: false);
	}

	private void DoLand()
	{
		// Example with landWait 20: the dog flips and shows the landed pose at 20, becomes
		// hurtable and gets up at 30, and runs at 40.
		if (time == landWait)
		{
			SetDir(-dir);
			SetAnim("dogland");
		}
		if (time == landWait + 10)
		{
			SetCanBeHurt(inCanBeHurt: true);
			SetAnim("doggetup");
			SetBulletHitSize(16, 16, 19, 0);
		}
		if (time >= landWait + 20)
		{
			waitTurn = 16;
			StartRun();
		}
	}

	private bool CheckJumpGap(float inFromX, float inFromY)
	{
		// Tries vertical offsets 0, 16 and 32 px (up to 64 px with jumpDown), upward before
		// downward, and horizontal distances 16 to 80 px. The first clear landing spot sets both
		// eases.
		for (int i = 0; i <= 2 + jumpDown * 2; i++)
		{
			for (int j = 0; j <= 1; j++)
			{
				int num = -1 + j * 2;
				int num2 = i * 16 * num;
				for (int k = 1; k <= 5; k++)
				{
					int num3 = k * 16;
					if (CheckJumpOK(inFromX, inFromY, inFromX + (float)(num3 * dir), inFromY + (float)num2))
					{
						easeX.Start(inFromX, (int)inFromX + num3 * dir, jumpSpeed);
						easeY.Start(inFromY, (int)inFromY + num2, jumpSpeed);
						if (jumpDown == 1)
						{
							jumpDown = 0;
						}
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool CheckJumpOK(float inFromX, float inFromY, float inX, float inY)
	{
		// A spot is valid with ground 8 px below, no wall 8 px above, and no wall on the straight
		// line from the start.
		if (os.IsLocGround((int)inX, (int)inY + 8) && !os.IsLocWall(inX, inY - 8f))
		{
			if (os.CheckWallBetweenPoints(inFromX, inFromY, inX, inY))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	private void StopTearLoop()
	{
		if (tearLoop != null)
		{
			// Nulling the field lets StopTearLoop run again without effect, so it can be called
			// from DoAttack, StartDying and Kill.
			snd.ReturnEnemyLoop(tearLoop, true);
			tearLoop = null;
		}
    }

	public override void Kill()
	{
		StopTearLoop();
		base.Kill();
    }

	private Player GetClosestPlayer(float inX, float inY)
	{
		if (!os.playerOnB)
		{
			return os.player;
		}
		if (!os.playerOnA)
		{
			return os.playerB;
		}
		// A player who is neither in play nor held is skipped, unless the other slot is off.
		if (!os.playerB.InPlay() && os.playerB.gameStatus != "dogattack")
		{
			return os.player;
		}
		if (!os.player.InPlay() && os.player.gameStatus != "dogattack")
		{
			return os.playerB;
		}
		// Vertical distance counts four times as much. A player 40 px across and 10 px up scores
		// 80 and beats one 100 px across on the same level, and ties go to os.player.
		if (Mathf.Abs(os.player.locX - inX) + Mathf.Abs(os.player.locY - inY) * 4f > Mathf.Abs(os.playerB.locX - inX) + Mathf.Abs(os.playerB.locY - inY) * 4f)
		{
			return os.playerB;
		}
		return os.player;
	}

	protected override bool CheckHurtStandard(Hurt.Standard inHurt)
	{
		if (inHurt.type == "dash")
		{
			float num = Mathf.Abs(inHurt.x - x);
			// A dash within 28 px vertically and 40 px horizontally counts as a kick for 20,
			// pushing the dog away from the dasher.
			if (Mathf.Abs(inHurt.y - y) < 28f && num < 40f)
			{
				int inDir = -1;
				if (inHurt.x < x)
				{
					inDir = 1;
				}
				os.effects.AddEffect("smoke2", 4, x - (float)(10 * dir), y - 20f, 0f, 0f, dir);
				DoGetHurt("kick", 20, inDir);
				snd.PlayKick();
				return true;
			}
		}
		return base.CheckHurtStandard(inHurt);
	}

	protected override bool DoHurtLaser(Hurt.Laser inHurt)
	{
		// A laser always disintegrates the dog, pushing it away from the laser's x.
		int inDir = ((!(inHurt.x - x > 0f)) ? 1 : (-1));
		StartLaserDisintegrated(inDir);
		return true;
	}
}
