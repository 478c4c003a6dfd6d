/// <summary>
/// Holds an enemy in full hide from construction until the player comes near, then hands it to the
/// normal hiding behaviour of EnemyHide.
/// </summary>
public class EnemyHideControlled : EnemyHide
{
	public bool controlled = true;

	public EnemyHideControlled(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inJumpable = false, bool inHealthPickup = false, bool inNoTokenDrop = false, int inArmor = 0, bool inCoop = false)
		: base(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inJumpable, inHealthPickup, inNoTokenDrop, inArmor, inCoop)
	{
		SetHide(3);
	}

	protected override void DoEnemyHide()
	{
		if (controlled)
		{
			enemyTime++;
			// Release happens once the player passes x - 16; before that, it attacks only after
			// 180 ticks with the player past x - 160.
			if (player.locX > (float)(x - 16))
			{
				controlled = false;
			}
			else
			{
				if (player.locX > (float)(x - 160) && enemyTime > 180)
				{
					StartAttack();
				}
				return;
			}
		}
		base.DoEnemyHide();
	}
}
