/*
 * Runs an enemy that stays put. It sets waitTime to 40 and stands before the door-wait check, so
 * even a waiting enemy is already standing. Every ReturnAttack returns it to standing rather than
 * running.
 */
using UnityEngine;

public class EnemyStand : Enemy
{
	public EnemyStand(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false)
	{
		base.SetEnemyVars(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, false, inHealthPickup, inNoTokenDrop, 0, false, null, 0);
		this.waitTime = 40;
		this.SetStand(true);
		if (this.CheckWaitDoor())
		{
			return;
		}
		// SetupAppear receives the stand status set above.
		this.SetupAppear(this.enemyStatus);
	}

	protected override void ReturnAttack()
	{
		this.SetStand(true);
	}
}
