/*
 * Drives an enemy whose default behaviour is running, with each frame's reaction chosen from the
 * enemyStatus string. The constructor copies the shared enemy settings, stops early on a door
 * wait, and otherwise starts a stand for a molotov weapon or a run for anything else. DoEnemy
 * reacts to being shot while running, then hands guard and dying states to their handlers.
 * ReturnAttack picks the state after an attack, and CheckHurtFire either takes a fire hit or stops
 * the runner when fire lands just ahead.
 */
using UnityEngine;

public class EnemyRun : Enemy
{
	public EnemyRun(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inJumpable = false, bool inHealthPickup = false, bool inNoTokenDrop = false, int inArmor = 0, bool inCoop = false)
	{
		base.SetEnemyVars(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inJumpable, inHealthPickup, inNoTokenDrop, inArmor, inCoop, null, 0);
		// When CheckWaitDoor is true, the constructor returns before choosing stand or run and
		// before SetupAppear runs.
		if (this.CheckWaitDoor())
		{
			return;
		}
		// The status set here becomes enemyStatus, and that is the value SetupAppear receives.
		if (this.gunVersion == "molotov")
		{
			this.SetStand(true);
		}
		else
		{
			this.SetRun(true);
		}
		this.SetupAppear(this.enemyStatus);
	}

	protected override void DoEnemy()
	{
		bool shot = this.CheckShot();
		// A hit matters only while running with a non-molotov weapon. With longAttack the enemy
		// starts an attack that calls back into ReturnAttack; without it, the enemy just turns to
		// the player.
		if (shot && this.enemyStatus == "run" && this.gunVersion != "molotov")
		{
			if (this.longAttack)
			{
				this.StartEnemyAttack("ReturnAttack");
			}
			else
			{
				this.LookAtPlayer();
			}
		}
		if (this.enemyStatus == "guard")
		{
			this.DoEnemyGuard(shot);
		}
		else if (this.enemyStatus == "dying")
		{
			this.DoEnemyDying();
		}
	}

	protected virtual void DoEnemyGuard(bool inGetShot)
	{
		if (inGetShot)
		{
			this.enemyTime = 0;
			this.LookAtPlayer();
			this.SetRun(false);
			return;
		}
		this.enemyTime++;
		// enemyTime counts guard frames and resets once past 20, so a guarding enemy turns toward
		// the player about every 21 frames.
		if (this.enemyTime > 20)
		{
			this.enemyTime = 0;
			this.LookAtPlayer();
		}
		float distX = Mathf.Abs(this.x - (float)this.player.locX);
		// Example: a player 200 units to the side and 10 above ends the guard with a run, while a
		// player 260 units away does not.
		if (Mathf.Abs(this.y - (float)this.player.locY) < 20f && distX < 240f)
		{
			this.enemyTime = 0;
			this.LookAtPlayer();
			this.SetRun(false);
		}
	}

	protected override void ReturnAttack()
	{
		// A close attack is chosen only when closeAttack is set and the player is within closeDist
		// horizontally and 46 vertically while InPlay(false, true) holds.
		if (Mathf.Abs(this.x - (float)this.player.locX) < this.closeDist && Mathf.Abs(this.y - (float)this.player.locY) < 46f && this.closeAttack && this.player.InPlay(false, true))
		{
			this.StartCloseAttack("ReturnAttack");
			return;
		}
		if (this.gunVersion == "molotov")
		{
			this.LookAwayFromPlayer();
		}
		else
		{
			this.LookAtPlayer();
		}
		if (this.longAttack)
		{
			if (this.player.PlayerInCover() && this.os.CheckCeaseFire(0f))
			{
				this.SetStand(true);
				return;
			}
			// If the player is in cover at nearly the same height, waitRun counts returns: 1 and 2
			// stand, 3 resets to 0 and runs.
			if (Mathf.Abs((float)this.player.locY - this.y) < 32f && this.player.PlayerInCover())
			{
				this.waitRun++;
				if (this.waitRun > 2)
				{
					this.waitRun = 0;
				}
				else
				{
					this.SetStand(true);
					return;
				}
			}
		}
		this.SetRun(false);
	}

	protected override bool CheckHurtFire(Hurt.Standard inHurt)
	{
		// Only a fire hurt at the exact adjusted height and inside the hit box counts as a hit and
		// returns true.
		if (inHurt.y == this.y - this.yOffset && inHurt.x > (float)(this.x - this.xOffset - this.hitLeft) && inHurt.x < (float)(this.x - this.xOffset + this.hitRight))
		{
			this.DoHurtFire(inHurt);
			return true;
		}
		// Fire within 30 units on the side the enemy faces does no damage, but it stops a runner
		// and sets noStartRun to 12.
		if (inHurt.y == this.y - this.yOffset && Mathf.Abs(inHurt.x - ((float)this.x - (float)this.xOffset)) < 30f && ((this.animDir == 1 && inHurt.x > (float)this.x - (float)this.xOffset) || (this.animDir == -1 && inHurt.x < (float)this.x - (float)this.xOffset)))
		{
			if (this.enemyStatus == "run")
			{
				this.SetStand(true);
			}
			this.noStartRun = 12;
		}
		return false;
	}
}
