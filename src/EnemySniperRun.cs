/*
 * Adds a laser sight to the running enemy's M82 attack. The sight is built on the enemy transform,
 * the enemy appears in attack with a ReturnRun callback, and the sight is hidden on any frame
 * outside attack. A loaded flag, set at attack frame 64, lets the next attack skip ahead to frame
 * 84 in an aim pose. Kill releases the sight before the base cleanup.
 */
using UnityEngine;

public class EnemySniperRun : EnemyRun
{
	public EnemySniperRun(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inJumpable = false, bool inHealthPickup = false, bool inNoTokenDrop = false) : base(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inJumpable, inHealthPickup, inNoTokenDrop, 0, false)
	{
		this.laserSight = new LaserSight();
		this.laserSight.Init(this.main, this.enemy.transform, 9, -25);
		this.SetupAppear("attack");
		this.callback = "ReturnRun";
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
		// On the first frame of a loaded attack, the animation switches to the aim variant for the
		// current pose. enemyTime then jumps to 84 before the base attack runs.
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
		// The sight is shown for frames 100 to 129 and hidden at 130. Frame 130 also clears
		// loaded, so the next attack starts from frame 1.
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
