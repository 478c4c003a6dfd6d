/*
 * Turns the standing enemy into a launcher of one homing-style Stinger projectile at a time, using
 * version 17 art by default. It replaces cover and gun logic: CheckHiding never hides, CheckAttack
 * fires only when no Stinger is active, and DoStillAttack launches the projectile and scatters
 * flames behind the shooter. The Stinger object is stepped from DoFrameEvent, and it is stopped or
 * removed when hunt mode ends or the enemy is killed.
 */
using UnityEngine;

public class EnemyStinger : EnemyStill
{
	private Stinger stinger;

	public EnemyStinger(Main inMain, int inX, int inY, int inVersion = 17, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, bool inWaitDoor = false,
						int inTriggerX = 0, int inTriggerY = 0, int inAppear = 0, int inAppearX = 0, int inAppearY = 0,
						int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
						int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false, int inArmor = 0)
		: base(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inWaitDoor, inTriggerX, inTriggerY, inAppear, inAppearX, inAppearY,
						inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inHealthPickup, inNoTokenDrop, inArmor)
	{
		snd.AddLevelClip("Stinger", "Audio/Enemies/Enemies/StingerFire");
		stinger = new Stinger(main, gfxArray[24], gfxArray[25], gfxArray[26], gfxArray[27]);
	}

	public override bool CheckIfShootable()
	{
		// This replaces the base rule, so frames 3 to 5 can be hit here. Only the listed death,
		// hiding and invulnerable cases block hits.
		if ((enemyStatus=="dead") || (enemyStatus=="killFall") || (enemyStatus == "hide") || (enemyStatus =="dying" && enemyTime <= 0) || noHurtTime > 0)
		{
			return false;
		}

		return true; 
	}

	public override void DoFrameEvent()
	{
		base.DoFrameEvent();

		if (stinger.active)
		{
			// The enemy stays active for as long as its Stinger reports that it is still playing.
			keepActive = stinger.DoPlay();
		}
	}

	protected override void StartAppear()
	{
		SetAnimFrame(5); // Jump on player.
		UpdatePos();
		appear = false;
		// Appearing restores the status stored in callbackStatus and then clears it.
		enemyStatus = callbackStatus;
		callbackStatus = null;
	}

	protected override bool CheckHiding()
	{
		return false;
	}

	protected override bool CheckAttack()
	{
		if (player.PlayerInCover() && os.CheckCeaseFire(0f)) { return false; }

		float distY = Mathf.Abs((float)y - player.locY);		

		// An attack needs at least 120 frames in the current state, the player within 112 px
		// vertically, the enemy on screen or already damaged, and no Stinger in flight.
		if ((enemyTime < 120) || (distY > 112) || (!os.IsActiveObjectInScreenRange(x, y, -100, 0) && health == startHealth) || stinger.active) { return false; }

		LookAtPlayer();
		StartValue("still_attackStinger", "still_attack");
		return true;
	}

	protected override void DoStillAttack()
	{
		if (CheckCloseAttack()) { return; }

		if (enemyTime == 42)
		{
			snd.PlayLevelGameSound("Stinger", x - os.GetPlayerCenterX());
			keepActive = true;
			stinger.Start(x + animDir * 15f, y - 45f, animDir * 0.5f, -0.5f, 90 - (animDir * 45), false);

			// In level 1, a random player who is in play comments on the first Stinger encounter.
			// The persistent flag keeps this from repeating.
			if (main.gameData.levelNr == 1 && !os.levelPersistentFlags.Contains("EncounterStinger"))
			{
				Player clipPlayer = os.GetRandomPlayer();
				if (clipPlayer.InPlay(false, true))
				{
					snd.PlayPlayerLevelClip(clipPlayer, "special", false, true, true, "EncounterStinger");
					os.levelPersistentFlags.Add("EncounterStinger");
				}
			}
		}

		// From frame 42, every 8 frames a flame appears on the ground about 30 px behind the
		// shooter, randomly mirrored.
		if ((enemyTime >= 42) && ((enemyTime - 42) % 8 == 0))
		{
			float newX = x + Random.Range(-8, 8) - animDir * 30;
			if (os.IsLocGround((int)newX, (int)y, false))
			{
				os.effects.AddEffect("flame", 3, newX, y - Random.Range(-1f, 2f), 0f, Random.Range(-0.2f, 0f), (Random.Range(0, 2) == 1) ? -1 : 1, null, "Effects", 100, 0);
			}
		}

		if (enemyTime >= 200)
		{
			StartStand(false);
		}
	}

	public override void Kill()
	{
		stinger.Kill();
		stinger = null;
		base.Kill();
		isOK = false;	
	}

	public override void StopHuntMode()
	{
		if (stinger.active) { stinger.StopStinger(); }
		base.StopHuntMode();
		// No DoEnemy branch handles "still_done", so after hunt mode ends the enemy takes no
		// further actions.
		enemyStatus = "still_done";
	}
}
