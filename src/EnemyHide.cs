/*
 * Drives an enemy that takes cover and pops out to attack, using a string-keyed state machine:
 * DoEnemy dispatches each tick on enemyStatus to one handler, and the handlers move it between
 * waiting off screen, hiding or ducking at the cover HideOK reports, standing in the open and
 * attacking. ReturnAttack is routed to ReturnHide, so after attacking the enemy looks for cover
 * again. An optional comment is shown through a Voice, delayed by commentTime or until the player
 * enters appearRect. The counters enemyTime, hideTime and waitHideTime pace the states, scaled by
 * reactionTime.
 */
using UnityEngine;
public class EnemyHide : Enemy
{
	/// <summary>
	/// Tick at which the waitinopen state ends, 80 - reactionTime*40; for example reactionTime 0.5
	/// gives 60.
	/// </summary>
	private int inOpenTime;

	/// <summary>
	/// Ticks spent in waithide before ReturnAttack may run; a larger reactionTime shortens it, for
	/// example 0.25 gives 15.
	/// </summary>
	private int maxWaitTime;

	/// <summary>
	/// Countdown in DoEnemyHide; when it hits exactly 0 the enemy leaves cover and runs, and it is
	/// reset to 160 to 199.
	/// </summary>
	private int waitHideTime;

	/// <summary>
	/// When false, the comment states check for shots only while HideOK returns 0.
	/// </summary>
	public bool canBeShotDuringComment;

	public EnemyHide(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inJumpable = false, bool inHealthPickup = false, bool inNoTokenDrop = false, int inArmor = 0, bool inCoop = false, string inComment = null, int inCommentTime = 0)
	{
		SetEnemyVars(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inJumpable, inHealthPickup, inNoTokenDrop, inArmor, inCoop, inComment, inCommentTime);
		checkHide = true;
		maxWaitTime = 20 - (int)(reactionTime * 20f);
		if (!CheckWaitDoor())
		{
			enemyStatus = "waithide";
			// This countdown starts with a random extra of up to 40 ticks.
			waitHideTime = 160 + (int)(os.GetRandomNumber() * 40f);
			SetupAppear("hidefromappear");
		}
	}

	protected override void CheckInstantHide()
	{
		int num = HideOK();
		// A full hide (3) is taken at once only while still in waithide; instant skips the
		// transition animation, and enemyTime is preset so part of the hide time counts as already
		// spent.
		if (enemyStatus == "waithide" && num == 3)
		{
			SetHide(num, instant: true);
			enemyTime = (int)((float)hideTime * reactionTime);
			DoFrameEvent();
		}
	}

	/// <summary>
	/// A status not listed here gets no action from this method.
	/// </summary>
	protected override void DoEnemy()
	{
		if (enemyStatus == "hide")
		{
			DoEnemyHide();
		}
		else if (enemyStatus == "duck")
		{
			DoEnemyDuck();
		}
		else if (enemyStatus == "stand")
		{
			DoEnemyStand();
		}
		else if (enemyStatus == "waithide")
		{
			DoEnemyWaitHide();
		}
		else if (enemyStatus == "waitinopen")
		{
			DoEnemyWaitInOpen();
		}
		else if (enemyStatus == "hidefromappear")
		{
			DoHideFromAppear();
		}
		else if (enemyStatus == "waithidecomment")
		{
			DoWaitHideComment();
		}
		else if (enemyStatus == "waitCommentTime")
		{
			DoWaitCommentTime();
		}
		else if (enemyStatus == "waitCommentRect")
		{
			DoWaitCommentRect();
		}
	}

	protected void DoEnemyWaitHide()
	{
		if (CheckShot())
		{
			return;
		}
		waitTime++;
		// ReturnAttack goes to ReturnHide; if that left the enemy hidden, enemyTime is preset as
		// in CheckInstantHide.
		if (waitTime > maxWaitTime && os.IsObjectInScreenRange(x, y) && !os.IsPlayerReviving())
		{
			ReturnAttack();
			if (hide)
			{
				enemyTime = (int)((float)hideTime * reactionTime);
			}
		}
		float num = Mathf.Abs(x - player.locX);
		// A player within 20 units vertically and longDist + 50 horizontally starts an attack,
		// however long the enemy has waited.
		if (Mathf.Abs(y - player.locY) < 20f && num < (float)(longDist + 50) && !os.IsPlayerReviving())
		{
			StartAttack();
		}
	}

	protected void DoHideFromAppear()
	{
		LookAtPlayer();
		int num = HideOK();
		if (num > 0)
		{
			SetHide(num);
			enemyTime = (int)((float)hideTime * reactionTime);
			if (sayComment)
			{
				StartHideComment();
			}
		}
		else
		{
			ReturnHide();
		}
	}

	public void StartHideComment()
	{
		// A positive commentTime defers the comment: DoWaitCommentTime counts it down and calls
		// back here.
		if (commentTime > 0)
		{
			enemyStatus = "waitCommentTime";
			return;
		}
		sayComment = false;
		// The bubble sits above the head at duck height if the duck animation is playing, and
		// clearing sayComment makes the comment play once.
		voice = new Voice(main, x, y - gfx.GetCommentHeight((animCurrent == "duck") ? 1 : 0, enemyVersion, enemyAlternative), "!", null, 2);
		PlayVoice(comment, inTop: true);
		enemyStatus = "waithidecomment";
	}

	protected void DoWaitCommentTime()
	{
		commentTime--;
		if (commentTime < 1)
		{
			StartHideComment();
		}
		if (canBeShotDuringComment || HideOK() == 0)
		{
			CheckShot();
		}
	}

	protected void DoWaitHideComment()
	{
		if (voice == null || !voice.IsPlaying())
		{
			ReturnHide();
			// Setting waitTime to maxWaitTime lets a later waithide state attack after one more
			// tick, unless ReturnHide zeroed it off screen.
			waitTime = maxWaitTime;
		}
		if (canBeShotDuringComment || HideOK() == 0)
		{
			CheckShot();
		}
	}

	protected void DoWaitCommentRect()
	{
		player = os.GetClosestPlayer(appearRect.center.x, appearRect.center.y);
		appearCheckPos.x = player.locX;
		appearCheckPos.y = player.locY;
		// A hit that leaves the enemy alive starts the comment early; otherwise the closest player
		// stepping into appearRect starts it.
		if ((canBeShotDuringComment || HideOK() == 0) && CheckShot())
		{
			if (health > 0)
			{
				StartHideComment();
			}
		}
		else if (appearRect.Contains(appearCheckPos))
		{
			StartHideComment();
		}
		else if (canBeShotDuringComment || HideOK() == 0)
		{
			CheckShot();
		}
	}

	protected void DoEnemyDuck()
	{
		DoEnemyHide();
	}

	protected virtual void DoEnemyHide()
	{
		// A pending comment with appearVersion 7 waits for the player to enter appearRect.
		if (sayComment && appearVersion == 7)
		{
			enemyStatus = "waitCommentRect";
			enemyTime = 0;
			return;
		}
		enemyTime++;
		if (CheckShot())
		{
			if (health > 0)
			{
				StartAttack();
			}
			return;
		}
		float num = Mathf.Abs(x - player.locX);
		float num2 = Mathf.Abs(y - player.locY);
		// The level checks act only when the player is within 26 units vertically and the enemy is
		// on screen.
		if (num2 < 26f && OnScreen())
		{
			if (sayComment)
			{
				StartHideComment();
				return;
			}
			waitHideTime--;
			if (waitHideTime == 0 || (num < 60f && player.hideVal != 0))
			{
				ReturnRun();
				waitHideTime = 160 + (int)(os.GetRandomNumber() * 40f);
				return;
			}
			if (num < 30f && closeAttack && player.InPlay())
			{
				StartCloseAttack("ReturnAttack");
				return;
			}
			// After 50 ticks with the player in cover, enemyTime jumps past hideTime so the check
			// below attacks.
			if (enemyTime > 50 && player.PlayerInCover())
			{
				enemyTime = hideTime + 1;
			}
			// Attack early if cover is lost, or once hideTime is passed; at enemyTime equal to
			// hideTime neither holds.
			if ((enemyTime < hideTime && HideOK() == 0) || (enemyTime > hideTime && !os.IsPlayerReviving()))
			{
				StartAttack();
			}
		}
		else if (num < 60f && num2 < 26f)
		{
			SetRun(inFollow: false);
		}
		else if (enemyTime % 60 == 0)
		{
			ReturnAttack();
		}
	}

	protected override void ReturnAttack()
	{
		ReturnHide();
	}

	private void ReturnHide(bool inDirect = false)
	{
		if (!os.IsObjectInScreenRange(x, y))
		{
			enemyStatus = "waithide";
			waitTime = 0;
			return;
		}
		player = os.GetClosestPlayer(x, y, true);
		LookAtPlayer();
		int num = HideOK();
		if (num != 0)
		{
			// A player in cover makes the enemy stand in the open first; DoEnemyWaitInOpen later
			// calls with inDirect true, so that pass hides.
			if (!inDirect && player.PlayerInCover())
			{
				SetStandAnim();
				enemyStatus = "waitinopen";
				SetStandardHitBox();
				inOpenTime = 80 - (int)(reactionTime * 40f);
				enemyTime = 0;
			}
			else
			{
				SetHide(num);
			}
			return;
		}
		// Without cover it runs if active, otherwise it attacks from where it stands.
		canDuck = true;
		if (isActive)
		{
			SetRun(inFollow: false);
		}
		else
		{
			StartAttack();
		}
	}

	private void DoEnemyWaitInOpen()
	{
		enemyTime++;
		if (enemyTime == 30)
		{
			SetStandAnim();
		}
		// The timer keeps counting but nothing else happens while the player is in cover during a
		// cease fire.
		if (!player.PlayerInCover() || !os.CheckCeaseFire())
		{
			// Being shot cuts the wait to 20 ticks: with inOpenTime 60, a hit at tick 10 sets
			// enemyTime to 40.
			if (CheckShot() && enemyTime < inOpenTime - 20 && enemyStatus == "waitinopen")
			{
				enemyTime = inOpenTime - 20;
			}
			if (enemyTime == inOpenTime)
			{
				ReturnHide(inDirect: true);
			}
			else if (enemyTime > inOpenTime)
			{
				StartAttack();
			}
		}
	}

	private void DoEnemyStand()
	{
		// hideTime is reused here as a counter; a hit sets it to 40, past the threshold 40 -
		// reactionTime*30, so the next aligned tick returns to cover.
		enemyTime++;
		if (CheckShot())
		{
			hideTime = 40;
		}
		if (Mathf.Abs(y - player.locY) < 17f && Mathf.Abs(x - player.locX) < 250f)
		{
			hideTime++;
			if (hideTime > 40 - (int)(reactionTime * 30f))
			{
				hideTime = 0;
				ReturnAttack();
			}
		}
	}

	protected void SetHide(int hideVal, bool instant = false)
	{
		// Status defaults to duck: 3 gives a full hide with no aim, 1 or 2 a cover hitbox with
		// ducking off, any other value a duck hitbox.
		enemyTime = 0;
		enemyStatus = "duck";
		animNew = "duck";
		SetSortingOrder(os.GetCoverSorting());
		if (hideVal == 3)
		{
			SetStandardHitBox();
			enemyStatus = "hide";
			animNew = "hide";
			noAim = true;
			if (!instant && animCurrent != "hide")
			{
				// The hide transition animation varies by enemyVersion and is skipped when instant
				// or already hiding.
				if (enemyVersion == 1 || enemyVersion == 3 || enemyVersion == 10 || enemyVersion == 24)
				{
					animNew = "hide3";
				}
				else if (enemyVersion == 2)
				{
					animNew = "hide2";
				}
			}
			hide = true;
			hideTime = 120 - (int)(reactionTime * 60f);
		}
		else if (hideVal == 1 || hideVal == 2)
		{
			SetCoverHitBox();
			canDuck = false;
		}
		else
		{
			SetDuckHitBox();
		}
	}
}
