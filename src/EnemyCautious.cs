/*
 * An EnemyHide variant whose running step adds two behaviours after the base run. With shootOnRun
 * and dual pistols on screen, it fires once each as run frames 1 and 4 begin. It stops to stand
 * facing the player after a long run or a large height gap.
 */
using UnityEngine;

public class EnemyCautious : EnemyHide {
	public EnemyCautious (Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, 
						int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, 
						int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoToken = false, string inComment = null, int inCommentTime = 0 ) :
		base(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, inGuard, inFallable, inWaitDoor,
			inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, 
			false, inHealthPickup, inNoToken, 0, false, inComment, inCommentTime
		) {}
	

	protected override void DoEnemyRun () {
		base.DoEnemyRun ();
		if (shootOnRun) {
			if (os.IsInsideScreen (x + 6 * animDir, y - 30) && gunVersion == "dualpistol") {
				if (animFrameNr == 1 || animFrameNr == 4) {
					// Fires only on the first tick of each frame, so each pistol shoots once per
					// cycle.
					if (animFrameTime == 0) {
						if (animFrameNr == 1) {
							DoDualPistolShoot(1);
						} else {
							DoDualPistolShoot(2);
						}
					}
				}
			}
		}

		// With the player more than 60 px above or below, the run ends from enemyTime 39;
		// otherwise it ends after 156.
		if ((Mathf.Abs(y - player.locY) > 60 && enemyTime >= 39) || enemyTime > 156) {
			LookAtPlayer();
			SetStand (true);	
		}
	}
}
