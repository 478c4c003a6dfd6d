/*
 * An enemy for the level intro that either runs left or stands still until the racing car's x
 * comes within 70 units of it, then plays the hit sound and dies or is gored. SetCarAndKillVersion
 * must be called before the first DoEnemy tick, because CheckCarHit reads car.x.
 */
using UnityEngine;


public class EnemyIntro : Enemy
{

	private LevelIntroRacingCar car;

	private string killVersion;

	public EnemyIntro(Main inMain, int inX, int inY, int inVersion, int inAlternative, string inStatus)
	{
		SetEnemyVars(inMain, inX, inY, inVersion, inAlternative, null, 0, inX, inY, false, false, false, 0, 0, 0, 0, 0, 0, 0, null, false, false, true, 0, false, null, 0);
		animNew = "stand";
		this.speedX = this.runSpeed;
		this.enemyStatus = inStatus;
		this.SetDir(-1);
		this.keepActive = true;
	}

	public void SetCarAndKillVersion(LevelIntroRacingCar inCar, string inKill)
	{
		this.car = inCar;
		this.killVersion = inKill;
	}

	protected override void DoEnemy()
	{
		this.enemyTime++;
		if (this.enemyStatus == "introrun")
		{
			this.DoEnemyIntroRun();
		}
		else if (this.enemyStatus == "introstand")
		{
			this.DoEnemyIntroStand();
		}
	}

	private void DoEnemyIntroRun()
	{
		if (this.enemyTime == 1)
		{
			this.animNew = "run";
			this.SetDir(-1);
		}
		this.x += this.speedX * (float)this.animDir;
		this.CheckCarHit();
	}

	private void DoEnemyIntroStand()
	{
		if (this.enemyTime == 1)
		{
			this.SetStandAnim();
			this.SetDir(-1);
		}
		this.CheckCarHit();
	}

	private void CheckCarHit()
	{
		if (this.x < this.car.x + 70f)
		{
			this.snd.PlayLevelGameSound("CarHit", 0f, 1f);
			// Gore happens only for the "gore" version when StartEnemyGored succeeds. Otherwise
			// the enemy falls dying with a blood trail.
			if (this.killVersion != "gore" || !this.StartEnemyGored(1, 100))
			{
				this.StartEnemyDying(10f, -4f, "dying", true);
				this.os.effects.AddEffect("bloodtrail", 4, this.x, this.y - 20f, 5f, 0f, 1, (GameObject)null, "Effects", 9900);
			}
		}
	}
}
