/*
 * Runs an arena variant of the grasshopper enemy that an EnemyChariot hands itself to through
 * SetCreator. The constructor keeps the enemy active and caps its speed at 5, and SetStartDir then
 * sends it off at full speed in a fixed direction. DoPhysics moves it by speedX every frame and
 * applies its own gravity and bounce. FrameEvent retires it once it leaves the x range 7330 to
 * 8460. StartDying adds one to the creator's count before running the base death.
 */
using UnityEngine;

public class EnemyArenaGrasshopper : EnemyGrasshopper
{
	private EnemyChariot creator;

	public EnemyArenaGrasshopper(Main inMain, int inX, int inY, int inEnemyVersion = 26, int inAlternative = 0, bool inPassenger = false, bool inRiderSurvive = false,
	                             int inLeftTurnX = 0, int inRightTurnX = System.Int32.MaxValue, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0,
	                             int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = true) 
		: base(inMain, inX, inY, inEnemyVersion, inAlternative, inPassenger, inRiderSurvive,
	          inLeftTurnX, inRightTurnX, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight,
	          inAppearTime, inBountyHurt, inBountyId, inHealthPickup, inNoTokenDrop)
	{
		keepActive = true;
		moveMaxSpeed = 5;
	}

	public void SetCreator(EnemyChariot inCreator)
	{
		creator = inCreator;
	}

	public void SetStartDir(int inDir)
	{
		SetDir(inDir, false);
		wheels[0].SetDir(dir, false);
		wheels[1].SetDir(dir, false);
		// The collider offset follows the facing: dir -1 gives -13 and dir 1 gives 13.
		colliderOffset = dir * 13;
		speedX = dir * moveMaxSpeed;
	}

	protected override void DoPhysics()
	{
		x += speedX;

		if(bounceHold > 0)
		{
			bounceHold--;
			// When the hold runs out, the landing speed flips and is scaled by bounce; with a
			// bounce of 0.5, a speedY of 3 becomes -1.5.
			if(bounceHold == 0) speedY *= -bounce;
		}
		else
		{
			if(speedY > -0.1f && os.IsLocGround((int)x, (int)y))
			{
				// Snaps the feet onto the tile top; with a tileSize of 16, a y of 37.4 becomes 32.
				y = Mathf.FloorToInt(y / os.tileSize) * os.tileSize;
				if(speedY < 0.2f)
				{
					speedY = 0;
				}
				else
				{
					bounceHold = bounceHoldTime;
					if(speedY > 2 && landSound != null) snd.PlayLevelGameSound(landSound, (x - os.GetPlayerCenterX()), 1);
				}
			}
			else
			{
				speedY += 0.1f;
				// speedY equals 0.1 only on the first frame of a fall from rest, so the jump sound
				// plays once, and only when there is no ground 16 px below.
				if(speedY == 0.1f && jumpSound != null && !os.IsLocGround((int)x, (int)(y + 16))) snd.PlayLevelGameSound(jumpSound, (x - os.GetPlayerCenterX()), 1);
			}
			y += speedY;
		}

		SetPos(x, y);
	}

	public override bool FrameEvent()
	{
		/*
		 * Remove the Grasshopper after going too far away
		 */
		bool returnvalue = base.FrameEvent();
		if(returnvalue && (x < 7330 || x > 8460))
		{
			keepActive = false;
			keepInactive = true;
			activated = false;
			InactivateObject();
			os.InactivateObject(this);
			return false;
		}
		return returnvalue;
	}

	protected override bool CheckTurn()
	{
		// && binds tighter than ||, so each side pairs a direction with its own limit; carrying a
		// passenger makes the turn 90 px earlier.
		if(dir == -1 && x < leftLimit + (passenger != null ? 90 : 0) || dir == 1 && x > rightLimit - (passenger != null ? 90 : 0))
		{
			SetAnimPlayStatus(turnAnim, "turn");
			BreakSound();
			return true;
		}
		return false;
	}

	protected override void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		if(creator != null)
		{
			creator.carsKilled++;
			if(creator.carsKilled == 5) main.gameData.UnlockAchievement(Achievement.CarsDestroyed);
			// Clearing the creator means this kill is counted only once, even if StartDying runs
			// again.
			creator = null;
		}
		base.StartDying(inVer, inVal, inDir);
	}
}
