/*
 * Gives the hiding enemy an M82 attack with a laser sight on the enemy transform, appearing in
 * attack with a ReturnAttack callback. Each frame outside attack hides the sight. During the
 * attack, frame 64 sets loaded and frames 100 to 129 draw the sight. Kill releases the sight
 * before the base cleanup.
 */
using UnityEngine;

public class EnemySniperStand : EnemyHide
{
	public EnemySniperStand(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inJumpable = false, bool inHealthPickup = false, bool inNoTokenDrop = false) : base(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inJumpable, inHealthPickup, inNoTokenDrop, 0, false, null, 0)
	{
		this.laserSight = new LaserSight();
		this.laserSight.Init(this.main, this.enemy.transform, 9, -25);
		this.SetupAppear("attack");
		this.callback = "ReturnAttack";
	}

	public override void DoFrameEvent()
	{
		base.DoFrameEvent();
		if (this.laserSight != null && this.enemyStatus != "attack")
		{
			this.laserSight.SetActive(false);
		}
	}

	public override void DoEnemyAttackM82()
	{
		// A loaded attack skips its opening: the pose switches to an aim variant, the enemy faces
		// the player, and enemyTime becomes 84 before the base update.
		if (this.enemyTime == 1 && this.loaded)
		{
			this.animCurrent = "change";
			if (this.animNew == "hide")
			{
				this.animNew = "hidetoaim1";
			}
			else if (this.animNew == "duck")
			{
				this.animNew = "ducktoaim";
			}
			else
			{
				this.animNew = "aim";
			}
			this.LookAtPlayer();
			this.enemyTime = 84;
		}
		base.DoEnemyAttackM82();
		if (this.enemyTime == 64)
		{
			this.loaded = true;
		}
		if (this.enemyTime == 100)
		{
			this.laserSight.SetActive(true);
		}
		// Attack frame 130 ends the sight and clears loaded, so an unloaded attack starts over
		// from frame 1.
		if (this.enemyTime >= 100 && this.enemyTime < 130)
		{
			this.laserSight.FrameEvent();
		}
		if (this.enemyTime == 130)
		{
			this.laserSight.SetActive(false);
			this.loaded = false;
		}
	}

	public override void Kill()
	{
		if (this.laserSight != null)
		{
			this.laserSight.Kill();
			this.laserSight = null;
		}
		base.Kill();
	}

	protected LaserSight laserSight;

	private bool loaded;
}
